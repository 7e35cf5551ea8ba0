/*
 * Imports images, multi-page TIFF files and PDFs into the document repository as XML documents,
 * either one repository document per page or one document holding every page of a file. When a
 * multi-page file is imported as one document, only the first page gets its image at once: the
 * other pages get empty placeholders, the document is stored as pending page processing, and
 * EnqueueImportProccess writes a control.xml and a copy of the source into a per-document temp
 * folder before starting a separate executable. A later pass through
 * CompleteDocumentImport(document_id) fills each placeholder under a repository lock, records each
 * saved page in the control file, marks the document imported through FinishImport, and deletes
 * the folder. The temp folders sit under an "invokes" folder and are named by document id;
 * GetProcessingImports and GetConfigFile read them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Imaging;
using O2S.Components.PDFRender4NET;
using Elredor.NavegaDoc.Utils;
using Elredor.NavegaDoc.Data;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Import logic over one repository helper; it inherits WriteLog from AsyncInvoker, which
    /// GetPDFPageBitmap uses to log the last rendering failure of a page.
    /// </summary>
    public class DocumentsImportBR : Utils.AsyncInvoker
    {
        /// <summary>
        /// Every store, query, lock and update of documents in this class goes through this helper,
        /// which is supplied by the constructor.
        /// </summary>
        private DocumentRepository.RepositoryHelper WorkingRepository;
        /// <summary>
        /// Format passed by CompleteDocumentImport to CompletePageImport and by the two-argument
        /// AddPageImage overload to the three-argument one.
        /// </summary>
        private ImageFormat default_image_format = ImageFormat.Jpeg;

        public DocumentsImportBR(DocumentRepository.RepositoryHelper working_repository)
        {
            WorkingRepository = working_repository;
        }

        /*************************************************************************************
        * Importación de documentos desde el cliente
        ***************
        * Antiguo método de importación síncrona
        * */
        public bool ImportDocumentQuickly(string document_image_path, XElement current_filters, DateTime creation_date, int import_order, bool import_as_document, string document_description, string cabinet_guid, string guid_accounting_master, string customer_account_id, string user_id)
        {
            bool result = true;
            // Scales the caller's order into blocks of 1000 so that the per-page offsets added
            // below stay in the same block: from order 3 the block starts at 3000. Because the
            // offsets add up (0, 1, 2, ...), the first 45 pages stay below the next block
            // (0+1+...+44 = 990).
            import_order *= 1000;
            try
            {
                // A missing file is not an error: nothing is imported and the method returns true.
                if (File.Exists(document_image_path))
                {
                    FileInfo file_info = new FileInfo(document_image_path);
                    // The extension is upper-cased, so ".jpg" and ".JPG" take the same branch; any
                    // other extension falls to default and also returns true without importing
                    // anything.
                    switch(file_info.Extension.ToUpper())
                    {
                        case ".JPG":
                        case ".JPEG":
                        case ".GIF":
                        case ".PNG":
                        case ".BMP":
                            // A single-image file always becomes one document with one page; the
                            // bitmap is disposed after ImportSimpleDocument returns.
                            using (Bitmap document_image = (Bitmap)Bitmap.FromFile(document_image_path))
                                result = ImportSimpleDocument(document_image, current_filters, creation_date, import_order, document_description, cabinet_guid, guid_accounting_master, customer_account_id, user_id);
                            break;
                        case ".TIF":
                        case ".TIFF":
                            #region TIFF Files
                            using (Image document_image = Image.FromFile(document_image_path))
                            {
                                // The first frame dimension of a multi-page TIFF is the one whose
                                // frame count gives its page count, and it is used both to count
                                // frames and to select them.
                                Guid current_document_guid = document_image.FrameDimensionsList[0];
                                FrameDimension current_document_frames = new FrameDimension(current_document_guid);
                                int document_counter = 0;
                                // One document for the whole file: only frame 0 is stored with its
                                // image now, and the rest are left to the background pass.
                                if (import_as_document)
                                {
                                    string new_document_id = Guid.NewGuid().ToString();
                                    XElement new_document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, new_document_id, cabinet_guid, guid_accounting_master, user_id, import_order, document_description, creation_date);
                                    //Documentos animados con frames***************************************
                                    int animated_document_counter = document_image.GetFrameCount(current_document_frames);
                                    if (animated_document_counter > 0)
                                    {
                                        // Frame 0 must be the active frame before the Image is
                                        // cast to a Bitmap, so that the first page holds the first
                                        // frame.
                                        document_image.SelectActiveFrame(current_document_frames, 0);
                                        //Copiar la imagen primera del documento
                                        AddPageImage(new_document, (Bitmap)document_image);
                                        // Frames 1 to n-1 get pages without an image;
                                        // CompletePageImport later fills them by position, so
                                        // their number and order must match the frames.
                                        for (int i = 1; i < animated_document_counter; i++)
                                            AddPageImage(new_document, null);
                                    }
                                    //Marcar el documento como "Con procesamiento de páginas pendiente"
                                    if (animated_document_counter > 1)
                                        DocumentWraper.SetImportState(new_document, DocumentEnums.ImportState.PendingPageProcessing);
                                    else
                                        DocumentWraper.SetImportState(new_document, DocumentEnums.ImportState.Imported);
                                    // For a file with more than one frame, this result is replaced
                                    // by the result of EnqueueImportProccess, so the method then
                                    // reports whether the background process could be started.
                                    result = WorkingRepository.AddDocument(new_document);
                                    // The XML is emptied once the repository call has returned,
                                    // and the local reference is dropped; the stored document is
                                    // not affected by the in-memory element any more.
                                    new_document.RemoveAll();
                                    new_document = null;
                                    //Encolar el procesamiento de la importación adicional, cuando haya más de una imagen en el TIFF
                                    if(animated_document_counter > 1)
                                        result = EnqueueImportProccess(customer_account_id, user_id, new_document_id, document_image_path);
                                }
                                else
                                {
                                    //Documentos animados sin frames***************************************
                                    for (int animated_page_counter = 0; animated_page_counter < document_image.GetFrameCount(current_document_frames); animated_page_counter++)
                                    {
                                        // Each frame becomes its own document, each with its own
                                        // new id.
                                        document_image.SelectActiveFrame(current_document_frames, animated_page_counter);
                                        // The offset adds up from one frame to the next: from 3000
                                        // the frames get orders 3000, 3001, 3003 and 3006.
                                        import_order += document_counter;
                                        // Each page overwrites result, so the method returns only
                                        // the outcome of the last page.
                                        result = ImportSimpleDocument((Bitmap)document_image, current_filters, creation_date, import_order, document_description, cabinet_guid, guid_accounting_master, customer_account_id, user_id);
                                        document_counter++;
                                    }
                                }
                            }
                            #endregion
                            break;
                        case ".PDF":
                            #region Documentos PDF
                            using (FileStream temp_file = new FileStream(document_image_path, FileMode.Open, FileAccess.Read))
                            using (PDFFile pdf_file = global::Utils.CreatePDFFile(temp_file))
                            {

                                if (import_as_document)
                                {
                                    string new_document_id = Guid.NewGuid().ToString();
                                    XElement new_document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, new_document_id, cabinet_guid, guid_accounting_master, user_id, import_order, document_description, creation_date);
                                    //Documentos PDF multipágina ********************************************
                                    int animated_document_counter = pdf_file.PageCount;
                                    if (animated_document_counter > 0)
                                    {
                                        //Copiar la imagen primera del documento
                                        Bitmap page_bmp = null;
                                        // Renders page 0 at 300 dpi; GetPDFPageBitmap retries up
                                        // to four times and returns null if every try throws.
                                        page_bmp = GetPDFPageBitmap(pdf_file, 0, 300);
                                        // If page 0 could not be rendered, no page element is
                                        // added for it, but placeholders are still added for pages
                                        // 1 to n-1.
                                        if (page_bmp != null)
                                        {
                                            AddPageImage(new_document, page_bmp);
                                            page_bmp.Dispose();
                                        }
                                        // One empty placeholder per remaining PDF page, filled
                                        // later in page order by the background pass.
                                        for (int i = 1; i < animated_document_counter; i++)
                                            AddPageImage(new_document, null);
                                    }
                                    //Marcar el documento como "Con procesamiento de páginas pendiente"
                                    if (animated_document_counter > 1)
                                        DocumentWraper.SetImportState(new_document, DocumentEnums.ImportState.PendingPageProcessing);
                                    else
                                        DocumentWraper.SetImportState(new_document, DocumentEnums.ImportState.Imported);
                                    result = WorkingRepository.AddDocument(new_document);
                                    new_document.RemoveAll();
                                    new_document = null;
                                    //Encolar el procesamiento de la importación adicional, cuando haya más de una página en el PDF
                                    if(animated_document_counter > 1)
                                        result = EnqueueImportProccess(customer_account_id, user_id,  new_document_id, document_image_path);
                                }
                                else
                                {
                                    // One document per page; a page that returns null from
                                    // GetPDFPageBitmap is skipped without a document and without
                                    // moving import_order.
                                    for (int pdf_i = 0; pdf_i < pdf_file.PageCount; pdf_i++)
                                    {
                                        //Documentos PDF multipágina ********************************************
                                        Bitmap page_bmp = null;
                                        page_bmp = GetPDFPageBitmap(pdf_file, pdf_i, 300);

                                        if (page_bmp != null)
                                        {
                                            // Same adding-up offset as the TIFF branch, but keyed
                                            // on the page index: pages 0, 1 and 2 from 3000 give
                                            // 3000, 3001 and 3003.
                                            import_order += pdf_i;
                                            result = ImportSimpleDocument(page_bmp, current_filters, creation_date, import_order, document_description, cabinet_guid, guid_accounting_master, customer_account_id, user_id);
                                            page_bmp.Dispose();
                                        }
                                        //************************************************************************
                                    }
                                }
                                pdf_file.Dispose();
                                temp_file.Close();
                                temp_file.Dispose();
                            }
                            #endregion
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (SystemException ex)
            {
                // Sets the result to false and rethrows, so the caller gets the exception, not a
                // false return; exceptions outside SystemException skip this block.
                result = false;
                throw ex;
            }
            return result;
        }

        /*************************************************************************************
        * Importación de documentos desde el cliente
        ***************
        * Antiguo método de importación síncrona
        * */
        public List<string> ImportOneDocumentQuickly(string document_image_path, XElement current_filters, DateTime creation_date, int import_order, bool import_as_document, string document_description, string cabinet_guid, string guid_accounting_master, string customer_account_id, string user_id)
        {
            // Collects the ids of the documents created, in creation order; it stays empty for a
            // missing file or an unsupported extension.
            List<string> document_ids = new List<string>();
            // Same 1000 scaling as ImportDocumentQuickly, so page offsets stay in the file's
            // block.
            import_order *= 1000;
            try
            {
                if (File.Exists(document_image_path))
                {
                    FileInfo file_info = new FileInfo(document_image_path);
                    switch(file_info.Extension.ToUpper())
                    {
                        case ".JPG":
                        case ".JPEG":
                        case ".GIF":
                        case ".PNG":
                        case ".BMP":
                            // A single image gives exactly one id in the list.
                            using (Bitmap document_image = (Bitmap)Bitmap.FromFile(document_image_path))
                                document_ids.Add(ImportOneSimpleDocument(document_image, current_filters, creation_date, import_order, document_description, cabinet_guid, guid_accounting_master, customer_account_id, user_id));
                            break;
                        case ".TIF":
                        case ".TIFF":
                            using (Image document_image = Image.FromFile(document_image_path))
                            {
                                Guid current_document_guid = document_image.FrameDimensionsList[0];
                                FrameDimension current_document_frames = new FrameDimension(current_document_guid);
                                int document_counter = 0;
                                if (import_as_document)
                                {
                                    // Becomes true only when the TIFF has a frame beyond the
                                    // first, which decides both the import state and whether a
                                    // background task is queued.
                                    bool create_import_task = false;
                                    string new_document_id = Guid.NewGuid().ToString();
                                    XElement new_document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, new_document_id, cabinet_guid, guid_accounting_master, user_id, import_order, document_description, creation_date);
                                    //Documentos animados con frames***************************************
                                    int animated_document_counter = document_image.GetFrameCount(current_document_frames);
                                    if (animated_document_counter > 0)
                                    {
                                        // Frame 0 gets its image; every later frame adds an empty
                                        // placeholder and sets the task flag, so a one-frame TIFF
                                        // is stored straight away as Imported.
                                        for (int i = 0; i < animated_document_counter; i++)
                                        {
                                            if (i == 0)
                                            {
                                                document_image.SelectActiveFrame(current_document_frames, i);
                                                //Copiar la imagen primera del documento
                                                AddPageImage(new_document, (Bitmap)document_image);
                                            }
                                            else
                                            {
                                                create_import_task = true;
                                                AddPageImage(new_document, null);
                                            }
                                        }
                                    }
                                    //Marcar el documento como "Con procesamiento de páginas pendiente"

                                    DocumentWraper.SetImportState(new_document, create_import_task ? DocumentEnums.ImportState.PendingPageProcessing : DocumentEnums.ImportState.Imported);

                                    // The AddDocument result is not checked: the new id is added
                                    // to the list and the task is queued whatever the repository
                                    // reports.
                                    WorkingRepository.AddDocument(new_document);
                                    document_ids.Add(new_document_id);
                                    new_document.RemoveAll();
                                    new_document = null;


                                    //Encolar el procesamiento de la importación adicional, cuando haya más de una imagen en el TIFF
                                    if (create_import_task)
                                        EnqueueImportProccess(customer_account_id, user_id, new_document_id, document_image_path);
                                }
                                else
                                {
                                    //Documentos animados sin frames***************************************
                                    for (int animated_page_counter = 0; animated_page_counter < document_image.GetFrameCount(current_document_frames); animated_page_counter++)
                                    {
                                        document_image.SelectActiveFrame(current_document_frames, animated_page_counter);
                                        // The same adding-up offset as in ImportDocumentQuickly:
                                        // orders 3000, 3001, 3003 for three frames.
                                        import_order += document_counter;
                                        // One id per frame, appended in frame order.
                                        document_ids.Add(ImportOneSimpleDocument((Bitmap)document_image, current_filters, creation_date, import_order, document_description, cabinet_guid, guid_accounting_master, customer_account_id, user_id));
                                        document_counter++;
                                    }
                                }
                            }
                            break;
                        case ".PDF":
                            using (FileStream temp_file = new FileStream(document_image_path, FileMode.Open, FileAccess.Read))
                            using (PDFFile pdf_file = global::Utils.CreatePDFFile(temp_file))
                            {

                                // Turns a rendering error the library reports through this event
                                // into an exception, through pdf_file_PageRenderingError.
                                pdf_file.PageRenderingError += new EventHandler<PageRenderingErrorEventArgs>(pdf_file_PageRenderingError);
                                
                                if (import_as_document)
                                {
                                    // Set only when the PDF has more than one page; it drives the
                                    // import state and the background task the same way as in the
                                    // TIFF branch.
                                    bool create_import_task = false;
                                    string new_document_id = Guid.NewGuid().ToString();
                                    XElement new_document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, new_document_id, cabinet_guid, guid_accounting_master, user_id, import_order, document_description, creation_date);
                                    //Documentos PDF multipágina ********************************************
                                    int animated_document_counter = pdf_file.PageCount;
                                    if (animated_document_counter > 0)
                                    {
                                        // Page 0 is rendered; each later page only adds a
                                        // placeholder and sets the task flag.
                                        for (int i = 0; i < animated_document_counter; i++)
                                        {
                                            if (i == 0)
                                            {
                                                //Copiar la imagen primera del documento
                                                Bitmap page_bmp = null;
                                                page_bmp = GetPDFPageBitmap(pdf_file, 0, 300);
                                                if (page_bmp != null)
                                                {

                                                    // The rendered bitmap is disposed right after it is
                                                    // set on the page.
                                                    AddPageImage(new_document, page_bmp);
                                                    page_bmp.Dispose();
                                                }
                                            }
                                            else
                                            {
                                                create_import_task = true;
                                                AddPageImage(new_document, null);
                                            }
                                        }
                                    }

                                    //Marcar el documento como "Con procesamiento de páginas pendiente"
                                    DocumentWraper.SetImportState(new_document, create_import_task ? DocumentEnums.ImportState.PendingPageProcessing : DocumentEnums.ImportState.Imported);
                                    // Here the background task is queued before the XML is cleared
                                    // and the id is added, but the repository gets the document
                                    // first in both branches, so the document exists before the
                                    // background process starts.
                                    WorkingRepository.AddDocument(new_document);

                                    //Encolar el procesamiento de la importación adicional, cuando haya más de una página en el PDF
                                    if (create_import_task)
                                        EnqueueImportProccess(customer_account_id, user_id, new_document_id, document_image_path);

                                    new_document.RemoveAll();
                                    new_document = null;
                                    document_ids.Add(new_document_id);

                                }
                                else
                                {
                                    // One document per rendered page; pages that fail to render
                                    // add no id, so the list can be shorter than PageCount.
                                    for (int pdf_i = 0; pdf_i < pdf_file.PageCount; pdf_i++)
                                    {
                                        //Documentos PDF multipágina ********************************************
                                        Bitmap page_bmp = null;
                                        page_bmp = GetPDFPageBitmap(pdf_file, pdf_i, 300);

                                        if (page_bmp != null)
                                        {
                                            // Adds the page index to the running order, as in
                                            // ImportDocumentQuickly.
                                            import_order += pdf_i;
                                            document_ids.Add(ImportOneSimpleDocument(page_bmp, current_filters, creation_date, import_order, document_description, cabinet_guid, guid_accounting_master, customer_account_id, user_id));
                                            page_bmp.Dispose();
                                        }
                                        //************************************************************************
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (SystemException ex)
            {
                // Rethrows any SystemException; the ids of pages already imported are not returned
                // in that case.
                throw ex;
            }
            return document_ids;
        }

        /// <summary>
        /// Renders one PDF page, giving the library up to four tries, and returns null if all of
        /// them throw.
        /// </summary>
        private Bitmap GetPDFPageBitmap(PDFFile pdf, int page_i, float pdf_resolution)
        {
            Bitmap result = null;
            int error_count = 0;
            Exception is_error = null;
            
            // The loop stops at the first non-null image or after four caught exceptions: a
            // failure on tries 1 and 2 followed by success on try 3 returns the image from try 3.
            for (int max_tries = 4; result == null && error_count < max_tries; error_count++)
            {
                try
                {
                    result = pdf.GetPageImage(page_i, pdf_resolution);
                    // A success clears the last error, so a page that renders after earlier
                    // failures is not logged.
                    is_error = null;
                }
                catch (Exception exc) 
                {
                    if(error_count < max_tries -1)
                        result = null;
                    is_error = exc; 
                }
            }
            // Only the exception of the last failed try is logged, and only when every try failed.
            if (is_error != null)
            {
                base.WriteLog(is_error);
            }
            return result;
        }

        /// <summary>
        /// Subscribed in ImportOneDocumentQuickly; it throws with the library's error message.
        /// </summary>
        private void pdf_file_PageRenderingError(object sender, PageRenderingErrorEventArgs e)
        {
            throw new Exception(e.ErrorMessage);
        }

        /*************************************************************************************
        * Importación de documentos desde el cliente
        ***************
        * 
        * */
        public bool ImportSimpleDocument(Bitmap document_bitmap, XElement current_filters, DateTime creation_date, int import_order, string document_description, string cabinet_guid, string guid_accounting_master, string customer_account_id, string user_id)
        {
            // Imports one bitmap as a new document with a single page that is marked Imported
            // straight away.
            bool result = true;
            try
            {
                string new_document_id = Guid.NewGuid().ToString();
                // Each call creates a new document id, so calling twice with the same bitmap gives
                // two documents.
                XElement new_document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, new_document_id, cabinet_guid, guid_accounting_master, user_id, import_order, document_description, creation_date);
                //Document page********************************************************************
                AddPageImage(new_document, document_bitmap);
                //Marcar el documento como "Importado"
                DocumentWraper.SetImportState(new_document, DocumentEnums.ImportState.Imported);
                // Returns what the repository reports for the store; exceptions from any step are
                // rethrown.
                result = WorkingRepository.AddDocument(new_document);
                new_document.RemoveAll();
                new_document = null;
            }
            catch (SystemException ex)
            {
                throw ex;
            }
            return result;
        }

        /*************************************************************************************
        * Importación de documentos desde el cliente
        ***************
        * 
        * */
        public string ImportOneSimpleDocument(Bitmap document_bitmap, XElement current_filters, DateTime creation_date, int import_order, string document_description, string cabinet_guid, string guid_accounting_master, string customer_account_id, string user_id)
        {
            // The id is made before the try, so it can be returned once the document has been
            // stored.
            string new_document_id = Guid.NewGuid().ToString();
            XElement new_document;
            try
            {
                new_document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, new_document_id, cabinet_guid, guid_accounting_master, user_id, import_order, document_description, creation_date);
                //Document page********************************************************************
                AddPageImage(new_document, document_bitmap);
                //Marcar el documento como "Importado"
                DocumentWraper.SetImportState(new_document, DocumentEnums.ImportState.Imported);
                // The repository's return value is not checked: the id is returned whenever no
                // exception was thrown.
                WorkingRepository.AddDocument(new_document);
                new_document.RemoveAll();
                new_document = null;
            }
            catch (SystemException ex)
            {
                throw ex;
            }
            return new_document_id;
        }


        /// <summary>
        /// Stream overload: decodes the stream into a bitmap, imports it as one single-page
        /// document dated now, and returns its id.
        /// </summary>
        public string ImportOneSimpleDocument(Stream bitmap_stream, XElement current_filters, string document_description, string cabinet_guid, string guid_accounting_master, string customer_account_id, string user_id)
        {
            string result = string.Empty;
            DateTime creation_date = DateTime.Now;
            // Documents imported this way all get order -1, with no 1000 scaling.
            int import_order = -1;
            // The bitmap is disposed after the import; the stream is not closed here and stays
            // with the caller.
            using (Bitmap document_bitmap = (Bitmap)Bitmap.FromStream(bitmap_stream))
            {
                result = ImportOneSimpleDocument(document_bitmap, current_filters, creation_date, import_order, document_description, cabinet_guid, guid_accounting_master, customer_account_id, user_id);
            }
            return result;
        }
        /******************************************************************************
        //********************IMPORTACION EN 2º PLANO**************************
        ******************************************************************************/
        /*
        * Para completar la importación de un documento durante el second-pass de aceptación bloqueo el documento, busco la página afectada y no lo libero hasta que no he guardado el documento
        * */
        public bool CompletePageImport(string document_id, int page_number, Bitmap image, ImageFormat image_format)
        {
            // Fills the image of one placeholder page of a stored document; returns false when the
            // document or page is not found.
            bool result = false;
            bool is_locked = false;
            try
            {
                // The lock is held from the query to the update, so no other locked update can
                // happen between reading the XML and saving it.
                is_locked = WorkingRepository.LockDocument(document_id);
                XElement new_document = WorkingRepository.Query(document_id);
                if (new_document != null)
                {
                    // page_number is the zero-based frame or page index of the source file, and
                    // page 1 already holds index 0, so the +1 maps index 1 to page number 2, index
                    // 2 to page number 3, and so on.
                    XElement current_document_page = DocumentWraper.GetPage(new_document, page_number + 1);
                    if (current_document_page != null)
                    {
                        // Replaces the placeholder's empty content with the rendered image, in the
                        // XML just read.
                        DocumentPageWrapper.SetImage(current_document_page, image);
                        DocumentWraper.GetType(new_document);
                        // The result is what the repository reports for the update of the whole
                        // document.
                        result = WorkingRepository.UpdateDocument(new_document);
                        new_document.RemoveAll();
                        new_document = null;
                    }
                }
            }
            finally
            {
                // Unlocks only when LockDocument reported success; exceptions from the body are
                // not caught here and pass to the caller.
                if (is_locked)
                    WorkingRepository.UnLockDocument(document_id);
            }
            return result;
        }

        /* Termina la importación de documentos externos, retirando una página
         * */
        public bool CompleteDocumentImport(string document_id, int page_number, Bitmap image)
        {
            // Wraps CompletePageImport with the default format and turns any exception into false,
            // which is what the page loops check.
            bool result = true;
            try
            {
                result = CompletePageImport(document_id, page_number, image, default_image_format);
            }
            catch
            {
                // Any failure, including a lock failure, becomes false, so the caller's retry
                // count applies.
                result = false;
            }
            return result;
        }

        /* Complete document import, número de páginas completado=completar carétula
         * */
        public ProcessImportResult FinishImport(string document_id)
        {
            // Done is returned only when the document exists and the lock, query and update did
            // not throw.
            ProcessImportResult result = ProcessImportResult.Done;
            if (WorkingRepository.ExistsDocument(document_id))
            {
                bool is_locked = false;
                try
                {
                    // The state is updated under the lock, so it cannot race with
                    // CompletePageImport on the same document.
                    is_locked = WorkingRepository.LockDocument(document_id);
                    XElement current_document = WorkingRepository.Query(document_id);
                    DocumentWraper.SetImportState(current_document, DocumentEnums.ImportState.Imported);
                    WorkingRepository.UpdateDocument(current_document);
                    current_document.RemoveAll();
                    current_document = null;
                }
                catch
                {
                    // Any exception is reported as DocumentLocked, which the page loops retry up
                    // to three times in all.
                    result = ProcessImportResult.DocumentLocked;
                }
                finally
                {
                    if (is_locked)
                        WorkingRepository.UnLockDocument(document_id);
                }
            }
            else
            {
                // A document deleted during the import gives DocumentMissing, and nothing is
                // written to the repository.
                result = ProcessImportResult.DocumentMissing;
            }
            return result;
        }

        /* Completa la una importación en segundo plano
         * del procesamiento de documentos, paginando el documento 
         * */
        public bool CompleteDocumentImport(string document_id)
        {
            // Background pass for one document: reads its control.xml, stores pages 1 to n-1 of
            // the copied source file, records each saved page, then marks the document imported.
            bool result = true;
            Exception exception = null;
            // Resolving the folder creates it when missing, so the control-file path below always
            // has a parent folder.
            string temp_current_path = GetTempDocumentDir(document_id);
            string control_file_path = DocumentsImportBR.GetControlFilePath(document_id);
            FileStream control_xml_file = null;
            // The control file is opened for read and write with FileShare.None, so a second pass
            // for the same document cannot open it while this one runs; the open failing for any
            // reason is ignored.
            try{ control_xml_file = new FileStream(control_file_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None); }catch{}
            // When the control file could not be opened, nothing is done and true is returned.
            if (control_xml_file != null)
            {
                // The XML is loaded from the same stream that stays open, so the exclusive hold is
                // kept through every later rewrite.
                XElement control_xml_content = XElement.Load(XmlReader.Create(control_xml_file));
                // EnqueueImportProccess builds the history element with a single status child;
                // page records are added beside the status.
                XElement control_xml_history = control_xml_content.Element("history");
                XElement control_xml_history_status = control_xml_history.Element("status");
                try
                {
                    // current_file_path holds only the file name, set by EnqueueImportProccess; it
                    // is joined to the document's temp folder, where the source copy lives.
                    string document_path = control_xml_content.XPathSelectElement(@"configuration/current_file_path").Value;
                    string current_image_path = string.Format(@"{0}\{1}", temp_current_path, document_path);
                    // The branch is chosen by the upper-cased extension of the copied file; any
                    // other extension does nothing and the folder is still deleted below.
                    string opt_ext = Path.GetExtension(document_path).ToUpper();
                    
                    switch (opt_ext)
                    {
                        case ".TIF":
                        case ".TIFF":
                            #region TIFF DOCUMENTS
                            using (System.Drawing.Image image = global::System.Drawing.Image.FromFile(current_image_path))
                            {
                                Guid current_document_guid = image.FrameDimensionsList[0];
                                FrameDimension current_document_frames = new FrameDimension(current_document_guid);
                                // Same first frame dimension as the import, so frame indexes match
                                // the placeholders created then.
                                int current_document_pages = image.GetFrameCount(current_document_frames);
                                // A one-frame file has no placeholders, so nothing is written to
                                // the control file or the repository.
                                if(current_document_pages > 1)
                                {
                                    ProcessImportResult import_result = ProcessImportResult.Processing;
                                    int page_failures = 0;
                                    // Starts at 1 because frame 0 was stored during the import
                                    // itself.
                                    for (int i = 1; i < current_document_pages; i++)
                                    {
                                        // The document is looked up again before every frame, so a
                                        // deletion part way through stops the loop with
                                        // DocumentMissing.
                                        if (WorkingRepository.ExistsDocument(document_id))
                                        {
                                            image.SelectActiveFrame(current_document_frames, i);

                                            // The frame must be active before the Image is cast to
                                            // a Bitmap for this call.
                                            bool res = this.CompleteDocumentImport(document_id, i, (Bitmap)image);
                                            if (res)//O(1)
                                            {
                                                // The failure count is for consecutive failures of
                                                // one page and starts over after each success.
                                                page_failures = 0;
                                                // Adds an element such as page_3 with value
                                                // COMPLETED, so the control file shows how far the
                                                // import got.
                                                control_xml_history.Add(new XElement(string.Format("page_{0}", i),"COMPLETED"));//i -> O(1)
                                                // The whole control file is rewritten after every
                                                // page.
                                                DocumentsImportBR.WriteControlFile(control_xml_content, control_xml_file);//(n-1) -> O(n)
                                            }
                                            else
                                            {
                                                // Repeats the same page when it fails, up to 3
                                                // tries; then the import fails in the error block below.
                                                if (++page_failures >= 3)
                                                    throw new Exception(string.Format("Error al guardar la página {0} del documento {1}", i, document_id));
                                                i -= 1;
                                            }
                                        }
                                        else//O(1)
                                        {
                                            // Leaves the loop without calling FinishImport; the
                                            // status written below is DocumentMissing.
                                            import_result = ProcessImportResult.DocumentMissing;
                                            break;
                                        }
                                    }
                                    //Ya no hay páginas que guardar. Comprobar si ya se ha completado la carátula del documento, que depende de la época en la que se ha importado
                                    if (import_result == ProcessImportResult.Processing)
                                    {
                                        // FinishImport is called at most three times, and again
                                        // only while it returns DocumentLocked: Locked, Locked,
                                        // Done ends on Done; three Locked results end with
                                        // DocumentLocked as the status.
                                        int retry = 3;
                                        do
                                        {
                                            import_result = this.FinishImport(document_id);
                                            retry--;
                                        }
                                        while (retry > 0 && import_result == ProcessImportResult.DocumentLocked);
                                    }
                                    // The status element gets the enum name, such as Done or
                                    // DocumentMissing.
                                    control_xml_history_status.Value = import_result.ToString();
                                    DocumentsImportBR.WriteControlFile(control_xml_content, control_xml_file);//O(n)
                                }
                            }
                            #endregion
                            break;
                        case ".PDF":
                            #region PDF DOCUMENTS
                            {
                                // The copied PDF is opened read-only.
                                FileStream temp_file = new FileStream(current_image_path, FileMode.Open, FileAccess.Read);
                                PDFFile pdf_file = global::Utils.CreatePDFFile(temp_file);
                                //Documentos PDF multipágina ********************************************
                                int current_document_pages = pdf_file.PageCount;
                                    
                                if(current_document_pages > 1)
                                {
                                    ProcessImportResult import_result = ProcessImportResult.Processing;
                                    int page_failures = 0;
                                    // As in the TIFF branch, page 0 was stored at import time and
                                    // pages 1 to n-1 are filled here.
                                    for (int i = 1; i < current_document_pages; i++)
                                    {
                                        if (WorkingRepository.ExistsDocument(document_id))
                                        {
                                            // Renders at 300 dpi without the retries of
                                            // GetPDFPageBitmap, so an exception here goes to the
                                            // catch block below and marks the whole import as
                                            // Error.
                                            Bitmap current_bitmap = pdf_file.GetPageImage(i, 300.0f);
                                            bool res = this.CompleteDocumentImport(document_id, i, current_bitmap);
                                            // The bitmap is disposed before the result is checked,
                                            // since CompletePageImport has already used it.
                                            current_bitmap.Dispose();
                                            current_bitmap = null;
                                            if (res)
                                            {
                                                page_failures = 0;
                                                control_xml_history.Add(new XElement(string.Format("page_{0}", i),"COMPLETED"));
                                                DocumentsImportBR.WriteControlFile(control_xml_content, control_xml_file);//O(n)
                                            }
                                            else
                                            {
                                                // Same rule as the TIFF branch: three consecutive
                                                // failures of one page throw, and i -= 1 makes the
                                                // loop repeat the same page.
                                                if (++page_failures >= 3)
                                                    throw new Exception(string.Format("Error al guardar la página {0} del documento {1}", i, document_id));
                                                i -= 1;
                                            }
                                        }
                                        else
                                        {
                                            import_result = ProcessImportResult.DocumentMissing;
                                            break;
                                        }
                                    }
                                    temp_file.Dispose();
                                    //Ya no hay páginas que guardar. Comprobar si ya se ha completado la carátula del documento, que depende de la época en la que se ha importado. Probar 3 veces antes de dar error
                                    if (import_result == ProcessImportResult.Processing)
                                    {
                                        int retry = 3;
                                        do
                                        {
                                            // Same limit of three calls while DocumentLocked comes
                                            // back.
                                            import_result = this.FinishImport(document_id);
                                            retry--;
                                        }
                                        while (retry > 0 && import_result == ProcessImportResult.DocumentLocked);
                                    }
                                    // Records the final outcome before the file is closed.
                                    control_xml_history_status.Value = import_result.ToString();
                                    DocumentsImportBR.WriteControlFile(control_xml_content, control_xml_file);
                                }
                            }
                            #endregion
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from either branch marks the import as failed here and is
                    // rethrown after cleanup.
                    result = false;
                    exception = ex;
                    // The status is set to the Error import state and the exception is added as
                    // XML, so the control file keeps the cause.
                    control_xml_history_status.Value = DocumentEnums.ImportState.Error.ToString();
                    control_xml_content.Add(global::Utils.ExceptionToXElement(ex));
                    // Written through the still-open stream, so the failure record reaches the
                    // file before it is closed.
                    DocumentsImportBR.WriteControlFile(control_xml_content, control_xml_file);
                }
                finally
                {
                    // Closing the control file ends the exclusive hold, letting another pass open
                    // it.
                    control_xml_file.Close();
                    control_xml_file.Dispose();
                    // Forces a full collection and waits for finalizers, releasing the GDI+ and
                    // PDF objects of the pass.
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                    GC.WaitForPendingFinalizers();
                }
                // The exception is rethrown only after the control file is closed, so the caller
                // sees it.
                if (exception != null)
                {
                    // Because of this throw, a failed import keeps its temp folder, control.xml
                    // and source copy.
                    throw exception;
                }
                // Reached only after success: removes the folder with the control file and the
                // source copy.
                DocumentsImportBR.CleanDocumentDir(document_id);
            }
            return result;
        }

        /// <summary>
        /// Lists the names of the subfolders of the invokes folder; each is named by the document
        /// id given to GetTempDocumentDir.
        /// </summary>
        public static string[] GetProcessingImports()
        {
            // Creates the invokes folder when missing, so an empty array is returned rather than
            // an exception for a missing folder.
            string invokes_folder = GetInvokesDir();
            string[] result = Directory.GetDirectories(invokes_folder);
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Path.GetFileName(result[i]);
            }
            return result;
        }

        /// <summary>
        /// Loads a document's control.xml, or returns null when loading fails for any reason.
        /// </summary>
        public static XElement GetConfigFile(string document_id)
        {
            XElement result = null;
            try
            {
                // Resolving the path creates the document's temp folder when it does not exist.
                result = XElement.Load(DocumentsImportBR.GetControlFilePath(document_id));
            }
            catch { };
            return result;
        }

        /// <summary>
        /// Replaces the contents of the open control file with the given XML and keeps the same
        /// stream and its exclusive hold.
        /// </summary>
        private static bool WriteControlFile(XElement control_xml_content, FileStream control_xml_file)
        {
            // Writing starts at the beginning, overwriting the previous XML in place.
            control_xml_file.Seek(0, SeekOrigin.Begin);
            Utils.Utils.XElementToStream(control_xml_content, control_xml_file);
            // Cuts off whatever the previous, longer XML left past the new end, so no stale text
            // stays after the root element.
            control_xml_file.SetLength(control_xml_file.Position);
            control_xml_file.Flush();
            // Always returns true; a failed write shows only as an exception.
            return true;
        }

        /* Cuando se completa una página se eleiminan las imágenes de la carpeta temporal
         * */
        private static bool CleanDocumentDir(string document_id)
        {
            // The path is resolved through GetTempDocumentDir, which creates the folder when
            // missing, so the delete always has a folder to remove.
            string document_path = GetTempDocumentDir(document_id);
            // Deletes recursively, removing the control file and the copied source together.
            Directory.Delete(document_path, true);
            return true;
        }

        /// <summary>
        /// Prepares the background import of a stored multi-page document and starts the process
        /// that runs it; returns what ExecProcess reports.
        /// </summary>
        private bool EnqueueImportProccess(string customer_account_id, string user_id, string new_document_id, string current_document_path)
        {
            // The folder is named by the new document id, so each queued import has its own
            // control file and source copy.
            string temp_current_path = DocumentsImportBR.GetTempDocumentDir(new_document_id);
            string document_name = Path.GetFileName(current_document_path);
            string control_file_path = DocumentsImportBR.GetControlFilePath(new_document_id);

            #region Construir el fichero de control de tareas pendientes

            //El control file es un xml donde escribo los datos del procesamiento
            //Invoco el program Elredor.NavegaDoc.DeferredProcess para la importación de paginas de document_name.tif en document_id.

            XElement control_xml_content = new XElement("file");
            // Layout read back by CompleteDocumentImport: file/history/status and
            // file/configuration/current_file_path.
            XElement control_xml_history = new XElement("history");
            // The status starts as PendingPageProcessing; the background pass replaces it with an
            // outcome or Error.
            XElement control_xml_history_status = new XElement("status", DocumentEnums.ImportState.PendingPageProcessing);
            control_xml_history.Add(control_xml_history_status);
            control_xml_content.Add(control_xml_history);
            XElement configuration = new XElement("configuration");
            control_xml_content.Add(configuration);
            configuration.Add(new XElement("account_id", customer_account_id));
            configuration.Add(new XElement("user_id", user_id));
            configuration.Add(new XElement("document_id", new_document_id));
            // Only the file name is stored; the background pass joins it to the same temp folder.
            configuration.Add(new XElement("current_file_path", document_name));

            // The control file is saved before the copy and before the process starts, so it is
            // there when the background process starts.
            control_xml_content.Save(control_file_path);
            #endregion

            #region Copiar el fichero original en el directorio temporal

            // File.Copy without overwrite throws if a file of that name is already in the folder.
            File.Copy(current_document_path, string.Format(@"{0}\{1}", temp_current_path, document_name));
            #endregion

            #region Invocar el motor de tareas en background

            string working_exe = @"Elredor.NavegaDoc.DeferredProcess.exe";
            // The arguments are the account id, the user id and the document id, joined with
            // commas and no spaces.
            string working_exe_args = string.Format(@"{0},{1},{2}", customer_account_id, user_id, new_document_id);
            string working_log = string.Empty;
            bool result = global::Utils.ExecProcess(working_exe, working_exe_args, false, false, ref working_log);

            return result;
            #endregion
        }

        #region Métodos que me sirven a mi
        /// <summary>
        /// The control file of a document is control.xml in its temp folder; building the path also
        /// creates that folder.
        /// </summary>
        public static string GetControlFilePath(string document_id)
        {
            string temp_path = GetTempDocumentDir(document_id);
            return string.Format(@"{0}\{1}", temp_path, "control.xml");
        }
        /// <summary>
        /// Returns the invokes folder under the temp folder from Utils.GetTempDir, creating it when
        /// missing.
        /// </summary>
        private static string GetInvokesDir()
        {
            string temp_path = global::Utils.GetTempDir();
            string result = string.Format(@"{0}\invokes", temp_path);
            if (!Directory.Exists(result))
                Directory.CreateDirectory(result);
            return result;
        }
        /// <summary>
        /// Returns invokes\&lt;document_id&gt;, creating it when missing, so every caller can write
        /// into it at once.
        /// </summary>
        private static string GetTempDocumentDir(string document_id)
        {
            string invokes_folder = GetInvokesDir();
            //Crear csrpeta de temporal del documento
            string result = string.Format(@"{0}\{1}", invokes_folder, document_id);
            if (!Directory.Exists(result))
                Directory.CreateDirectory(result);
            return result;
        }
        #endregion
        /*************************************************************************************
        * Agregar imagen a la página de un documento NAVEGADOC
        * (clonado y reparado de DocumentPageWrapper.AddPage)
        * */
        private bool AddPageImage(XElement document, Bitmap first_page_bitmap)
        {
            // Uses default_image_format; a null bitmap gives a placeholder page without an image.
            return AddPageImage(document, first_page_bitmap, default_image_format);
        }
        /// <summary>
        /// Adds one page with a new GUID to the end of the document; any exception gives false, and
        /// no callers shown here check the result.
        /// </summary>
        private bool AddPageImage(XElement document, Bitmap first_page_bitmap, ImageFormat input_format_document)
        {
            bool result = true;
            try
            {
                string new_page_guid = System.Guid.NewGuid().ToString();
                // Each page gets its own GUID, so placeholders are told apart by id and found by
                // position.
                XElement first_page = DocumentPageWrapper.CreatePage(new_page_guid, null);
                // With a null bitmap no image is set, which is how the placeholders filled later
                // by CompletePageImport are made.
                if (first_page_bitmap != null)
                    DocumentPageWrapper.SetImage(first_page, first_page_bitmap);
                DocumentWraper.AddPage(document, first_page);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Outcome of a background page import; its name is written to the status of the control
        /// file. Processing means pages are still being stored, and FinishImport returns Done,
        /// DocumentLocked or DocumentMissing.
        /// </summary>
        public enum ProcessImportResult
        {
            Done,
            DocumentLocked,
            DocumentMissing,
            Error,
            Processing
        }
    }
}
