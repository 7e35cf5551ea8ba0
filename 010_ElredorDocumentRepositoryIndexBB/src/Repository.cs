using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Drawing.Imaging;

using Elredor.DocumentRepository.Interfaces;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
    /// <summary>
    /// Repository backed by document folders on disk plus an index database reached through
    /// IBBDDHelper. Every public operation delegates to a private method that does the work, logs
    /// it and raises DocumentChanged.
    /// </summary>
    public class Repository : IDocumentRepository
    {
        private IBBDDHelper database_helper;        
        private string repository_name;
        private BehaviorHelper behavior;
        private string computer_id;
        private string process_id;
        private string user_id;

        /// <summary>
        /// Machine name and current process id are captured once here and sent with every lock,
        /// unlock and log call, so a lock is recorded against user, process and machine.
        /// </summary>
        internal Repository(IBBDDHelper database_helper, string repository_name, string user_id, BehaviorHelper behavior)
        {
            this.database_helper = database_helper;
            this.repository_name = repository_name;
            this.behavior = behavior;
            Process current_process = Process.GetCurrentProcess();
            computer_id = Environment.MachineName;
            process_id = current_process.Id.ToString();
            this.user_id = user_id;
        }

        #region implementacion de la interface pública
        /// <summary>
        /// Añade un nuevo documento al repositorio, devolviendo un código, GUID, que identficará de manera unívoca
        /// al documento dentro del repositorio. Esto implica la creación de carpetas y el movimiento de ficheros
        /// correspondientes a las imágenes del documento.
        /// </summary>
        /// <param name="document">Parámetro con el documento en formato XML.</param>
        /// <returns>Devuelve true si la operación se ha realizado correctamente o false en caso contrario.</returns>
        public bool Add(XElement document)
        {
            return AddDocument(document);
        }

        /// <summary>
        /// Recupera un documento a partir de su identificador. El formato de recuperación contendrá rutas a las
        /// imágenes que se pueden recuperar a través del método GetDocumentImage.
        /// </summary>
        /// <param name="document_id">Identificación para el documento.</param>
        /// <returns>Devuelve el documento recuperado.</returns>
        public XElement Get(string document_id)
        {
            return GetDocument(document_id);
        }

        /// <summary>
        /// Recupera un conjunto de documentos según el criterio de la query.
        /// </summary>
        /// <param name="query">Criterio de recuperación.</param>
        /// <returns>Devuelve los documentos recuperados.</returns>
        public XElement Get(XElement query)
        {
            return ExecQuery(query);
        }

        /// <summary>
        /// Recupera una imagen concreta de un documento.
        /// </summary>
        /// <param name="document_id">Identificador del documento.</param>
        /// <param name="image_id">Identificador de la imagen dentro del documento.</param>
        /// <param name="image_quality">Calidad de la imagen devuelta.</param>
        /// <returns>Devuelve un Stream con los datos de la imagen.</returns>
        public System.IO.Stream GetDocumentImage(string document_id, string image_id, ImageQuality image_quality)
        {
            return GetDocumentImageType(document_id, image_id, image_quality);
        }

        /// <summary>
        /// Recupera los datos del conjunto de hashes del documento.
        /// </summary>
        /// <param name="document_id">Identificador del documento.</param>
        /// <returns>Devuelve la sección de los metadatos que corresponde a los hashes de las imágenes.</returns>
        public XElement GetDocumentHash(string document_id)
        {
            return GetDocumentXMLHash(document_id);
        }

        /// <summary>
        /// Recupera un documento a partir de su identificador. El formato de recuperación contendrá los datos binarios
        /// codificados en base64.
        /// </summary>
        /// <param name="document_id">Identificador del documento.</param>
        /// <returns>Devuelve el documento recuperado a partir de su identificador.</returns>
        public XElement GetDocumentWithImages(string document_id, ImageQuality image_quality)
        {
            return GetFullDocument(document_id, image_quality);
        }

        /// <summary>
        /// Comprueba la existencia de un documento a partir de su identificador.
        /// </summary>
        /// <param name="document_id">Identificador del documento.</param>
        /// <returns>Devuelve true o false en función de la existencia del documento.</returns>
        public bool ExistsDocument(string document_id)
        {
            return CheckExistsDocument(document_id);
        }

        /// <summary>
        /// Recupera el número de documentos del repositorio.
        /// </summary>
        /// <returns>Devuelve el número de documentos del repositorio.</returns>
        public int GetDocumentsCount()
        {
            return GetDocumentsCountByIndexCount();
        }

        /// <summary>
        /// Recupera el número de documentos del repositorio en función del criterio de agrupación expresado en la query.
        /// </summary>
        /// <param name="group_query">Criterio de agrupación.</param>
        /// <returns>Devuelve el agregado de documentos en función de la key de acumulación y el criterio de agrupación.</returns>
        public XElement GetDocumentsCount(XElement group_query)
        {
            return GetDocumentsCountByIndexCount(group_query);
        }

        /// <summary>
        /// Actualiza los datos de un documento asociado a un identificador.
        /// </summary>
        /// <param name="document">Documento.</param>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool Update(XElement document)
        {
            return UpdateDocument(document);
        }

        /// <summary>
        /// Borra un documento del repositorio a partir del propio documento.
        /// </summary>
        /// <param name="document">Documento</param>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool Delete(XElement document)
        {
            return DeleteDocument(document);
        }

        /// <summary>
        /// Borra un documento del repositorio a partir de su identificador.
        /// </summary>
        /// <param name="document_id">Identificador del documento.</param>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool Delete(string document_id)
        {
            return DeleteDocument(document_id);
        }

        /// <summary>
        /// Recupera un documento borrado mediante la operación Delete a partir del ID.
        /// </summary>
        /// <param name="document_id">ID del documento.</param>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool RestoreDeleted(string document_id)
        {
            return RestoreDeletedDocument(document_id);
        }

        /// <summary>
        /// Recupera documentos borrado mediante la operación Delete en un determinado periodo de tiempo.
        /// </summary>
        /// <param name="from_time">Tiempo desde.</param>
        /// <param name="to_time">Tiempo hasta.</param>
        /// <returns>Los documentos borrado con anterioridad en el rango especificado.</returns>
        public XElement GetDeleted(DateTime from_time, DateTime to_time)
        {
            return GetDeletedDocuments(from_time, to_time);
        }

        /// <summary>
        /// Recupera un documento borrado mediante la operación Delete a partir del ID.
        /// </summary>
        /// <param name="document_id">ID del documento.</param>
        /// <returns>Devuelve el documento borrado con el ID dado.</returns>
        public XElement GetDeleted(string document_id)
        {
            return GetDeletedDocuments(document_id);
        }

        /// <summary>
        /// Elimina definitivamente de la papelera un documento borrado con anterioridad mediante el ID.
        /// La diferencia con la operación Delete es que en este caso se destruyen los datos físicos del documento en filesystem.
        /// </summary>
        /// <param name="document_id">ID del documento</param>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool RemoveDefinitely(string document_id)
        {
            return RemoveDocumentDefinitely(document_id);
        }

        /// <summary>
        /// Elimina definitivamente de la papelera todos los documentos borrados con anterioridad mediante el ID.
        /// La diferencia con la operación Delete es que en este caso se destruyen los datos físicos del documento en filesystem.
        /// </summary>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool RemoveDefinitelyAllDeleted()
        {
            return RemoveDefinitelyAllDeletedDocuments();
        }

        /// <summary>
        /// Inicializa y reindexa todos los documentos existentes.
        /// </summary>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool ReIndex()
        {
            return ReIndexAllDocuments();
        }

        /// <summary>
        /// Si existe el documento, carga en la base de datos de índices el tipo, los valores y los hash que contenga e indique el documento, excluyendo los que sean imágenes. 
        /// </summary>
        /// <param name="document">Documento</param>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool ReIndex(XElement document)
        {
            return ReindexDocument(document);
        }

        /// <summary>
        /// Bloquea un documento para ser modificado por otro proceso, habilitando así evitar modificaciones en un documento por más de un proceso.
        /// </summary>
        /// <param name="id_doc">Documento</param>
        /// <returns>Devuelve true o false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool Lock(string id_doc)
        {
            return LockDocument(id_doc);
        }

        public bool Lock(XElement document)
        {
            DocumentHelper doc_helper = new DocumentHelper(document, behavior );
            return LockDocument(doc_helper);
        }

        /// <summary>
        /// Desbloquea un documento.
        /// </summary>
        /// <param name="id_doc">Documento</param>
        /// <returns>Devuelve true or false en función de si la operación se ha podido realizar correctamente.</returns>
        public bool UnLock(string id_doc)
        {
            return UnLockDocument(id_doc);
        }

        public bool UnLock(XElement document)
        {
            DocumentHelper doc_helper = new DocumentHelper(document, behavior );
            return UnLockDocument(doc_helper);
        }
        #endregion

        #region eventos por operacion
    
        public event EventHandler<RepositoryOperation> DocumentChanged;

        /// <summary>
        /// Subscriber exceptions are caught and logged under "EVENT CAPTURE" so a failing handler
        /// never changes the result of an operation that already completed.
        /// </summary>
        protected virtual void OnDocumentChanged(RepositoryOperation arg)
        {
            // Copying the delegate first means a handler removed on another thread after the null
            // check cannot cause a null call.
            EventHandler<RepositoryOperation> document_changed = DocumentChanged;
            if (document_changed != null)
            {
                try
                {
                    document_changed(this, arg);
                }
                catch (Exception ex)
                {
                    database_helper.LogEvent(user_id, computer_id, "EVENT CAPTURE", String.Empty, ex.Message);
                }
            }
        }
        #endregion
        #region operaciones
        /// <summary>
        /// Folder and files are written first and the index row is added only if that succeeded.
        /// Logging and metadata still run when an exception occurs; the event fires only while res
        /// is true, so a failed add returns false and is not announced.
        /// </summary>
        private bool AddDocument(XElement document)
        {
            bool res = true;
            String message = String.Empty;
            DocumentHelper doc_helper = new DocumentHelper(document, behavior );
            RepositoryOperation current_operation = new RepositoryOperation(doc_helper.GetId(), String.Empty, user_id, computer_id, RepositoryOperationTargetEnum.Document, RepositoryOperationEnum.Add);

            try
            {
                res = SaveNewDocument(doc_helper, current_operation);

                if (res)
                {
                    database_helper.AddDocumentIndex(doc_helper);
                }
            }
            catch (Exception ex)
            {
                res = false;
                message = ex.Message;
                current_operation.Error = ex;
            }
            finally
            {
                database_helper.LogEvent(user_id, computer_id, "ADD", doc_helper.GetXmlStringDocumentExtractWithoutImages(), message);
                DocumentMetadata.SaveMetadata(repository_name, doc_helper, current_operation);

                if (res)
                {
                    OnDocumentChanged(current_operation);
                }
            }
            return res;
        }

        /// <summary>
        /// The lock is taken before any write and released in finally only if it was acquired. A
        /// failure in the save or index step sets res to false, and the exception is swallowed.
        /// </summary>
        private bool UpdateDocument(XElement document)
        {
            bool res = true;
            String message = String.Empty;
            DocumentHelper doc_helper = new DocumentHelper(document, behavior );
            RepositoryOperation current_operation = new RepositoryOperation(doc_helper.GetId(), String.Empty, user_id, computer_id, RepositoryOperationTargetEnum.Document, RepositoryOperationEnum.Edit);
            bool is_locked = false;
            String id_doc = doc_helper.GetId();

            try
            {
                // The save goes ahead even when the lock call returns false; is_locked only
                // decides whether to unlock afterwards.
                is_locked = database_helper.LockDocument(id_doc, user_id, process_id, computer_id);
                res = SaveDocument(doc_helper, current_operation);

                if (res)
                {
                    res = database_helper.UpdateDocumentIndex(doc_helper);
                }
            }
            catch (Exception ex)
            {
                res = false;
                message = ex.Message;
            }
            finally
            {
                if (is_locked)
                {
                    database_helper.UnLockDocument(id_doc, user_id, process_id, computer_id);
                }

                // Metadata is saved after the unlock in the same order whether or not the update
                // succeeded.
                DocumentMetadata.SaveMetadata(repository_name, doc_helper, current_operation);
                database_helper.LogEvent(user_id, computer_id, "UPDATE", doc_helper.GetXmlStringDocumentExtractWithoutImages(), message);

                if (res)
                {
                    OnDocumentChanged(current_operation);
                }
            }
            return res;
        }

        private bool DeleteDocument(XElement document)
        {
            DocumentHelper doc_helper = new DocumentHelper(document, behavior );
            string document_id = doc_helper.GetId();

            return DeleteDocument(document_id);
        }

        /// <summary>
        /// Delete is a soft delete: the folder moves to the recycle bin and the index entry is
        /// removed, and the files are kept. An exception is rethrown after the finally block has
        /// unlocked, logged and skipped the event.
        /// </summary>
        public bool DeleteDocument(string document_id)
        {
            bool is_locked = false;
            bool res = true;
            String message = String.Empty;

            RepositoryOperation current_operation = new RepositoryOperation(document_id, String.Empty, user_id, computer_id, RepositoryOperationTargetEnum.Document, RepositoryOperationEnum.Delete);

            try
            {
                is_locked = database_helper.LockDocument(document_id, user_id, process_id, computer_id);
                // The second argument is the starting retry count for MoveFileToRecycleBin, which
                // doubles it on each failure.
                res = MoveFileToRecycleBin(document_id, 1);

                if (res)
                {
                    // The index entry is removed only when the folder move succeeded, so a failed
                    // move leaves the document both on disk and indexed.
                    res = database_helper.DeleteDocumentIndex(document_id);
                }


            }
            catch (Exception ex)
            {
                res = false;
                message = ex.Message;
                current_operation.Error = ex;
                throw ex;
            }
            finally
            {
                if (is_locked)
                {
                    database_helper.UnLockDocument(document_id, user_id, process_id, computer_id);
                }

                database_helper.LogEvent(user_id, computer_id, "DELETE", document_id, message);

                if (res)
                {
                    OnDocumentChanged(current_operation);
                }
            }

            return res;
        }

        /// <summary>
        /// The index record is removed under lock first. The files are deleted only after the
        /// finally block, and only if the index removal succeeded.
        /// </summary>
        private bool RemoveDocumentDefinitely(string document_id)
        {
            bool is_locked = false;
            bool res = true;
            String message = String.Empty;

            RepositoryOperation current_operation = new RepositoryOperation(document_id, String.Empty, user_id, computer_id, RepositoryOperationTargetEnum.Document, RepositoryOperationEnum.DeleteDefinitely);

            try
            {
                is_locked = database_helper.LockDocument(document_id, user_id, process_id, computer_id);
                res = database_helper.RemoveDocument(document_id);
            }
            catch (Exception ex)
            {
                res = false;
                message = ex.Message;
                current_operation.Error = ex;
                throw ex;
            }
            finally
            {
                if( is_locked )
                {
                    database_helper.UnLockDocument(document_id, user_id, process_id, computer_id);
                }
                
                database_helper.LogEvent(user_id, computer_id, "DELETE DEFINITELY", document_id, message);

                if (res)
                {
                    OnDocumentChanged(current_operation);
                }
            }

            // This runs outside the lock, so the files are removed after the document has already
            // been unlocked.
            res = res && RemoveDocument(document_id);

            return res;
        }

        /// <summary>
        /// Covers every deletion date by using MinValue and MaxValue. Individual failures are not
        /// collected and the result is always true; an exception from one document stops the loop.
        /// </summary>
        private bool RemoveDefinitelyAllDeletedDocuments()
        {
            bool res = true;
            XElement deleted_documents = database_helper.GetDeletedDocuments( DateTime.MinValue, DateTime.MaxValue );

            foreach( XElement id_element in deleted_documents.XPathSelectElements("descendant::ID_DOC") )
            {
                string id_doc = id_element.Value;
                RemoveDocumentDefinitely( id_doc );
            }

            return res;
        }

        /// <summary>
        /// The folder is moved back first, then the document is reloaded and its index restored. If
        /// the XML cannot be reloaded the result is false, but the folder stays in the live area.
        /// </summary>
        private bool RestoreDeletedDocument(string document_id)
        {
            bool res = true;
            RepositoryOperation current_operation = new RepositoryOperation(document_id, String.Empty, user_id, computer_id, RepositoryOperationTargetEnum.Document, RepositoryOperationEnum.RestoreDeleted);

            res = RestoreDocumentFromRecycleBin(document_id);

            if (res)
            {
                XElement doc = GetDocument(document_id);

                if (doc != null)
                {
                    DocumentHelper doc_helper = new DocumentHelper(doc, behavior);
                    res = database_helper.RestoreDocument(doc_helper);

                    if (res)
                    {
                        // The operation object is passed to GetMetadata before it is published.
                        DocumentMetadata.GetMetadata(repository_name, document_id, current_operation);

                        OnDocumentChanged(current_operation);
                    }
                }
                else
                {
                    res = false;
                }
            }

            return res;
        }

        /// <summary>
        /// Rebuilds the index from the file system. Each live folder holding a file named after the
        /// folder is refreshed; each recycle bin folder marks its id as deleted, stamped with the
        /// file's last write time. Errors on single documents are ignored.
        /// </summary>
        private bool ReIndexAllDocuments()
        {
            bool res = true;

            string[] documents_in_repository = Directory.GetDirectories(Common.GetRepositoryDocumentsDir(repository_name));
            string[] documents_in_recycle_bin = Directory.GetDirectories(Common.GetRepositoryDocumentsRecycleBinDir(repository_name));

            foreach (string document_from_originals in documents_in_repository)
            {
                // The document file is expected to be named after its folder with any extension,
                // for example folder X holds X.xml.
                string[] document_data = Directory.GetFiles(document_from_originals, String.Format("{0}.*", Path.GetFileNameWithoutExtension(document_from_originals)));
                if (document_data.Length > 0)
                {
                    string document_path = Path.Combine(document_from_originals, document_data[0]);

                    try
                    {
                        DocumentHelper doc_helper = new DocumentHelper(document_path, behavior);
                        // res takes only the last document's result.
                        res = ReindexDocument(doc_helper);
                    }
                    catch { }
                }
            }

            foreach (string document_from_recyceled in documents_in_recycle_bin)
            {
                string[] document_data = Directory.GetFiles(document_from_recyceled, String.Format("{0}.*", Path.GetFileNameWithoutExtension(document_from_recyceled)));

                if (document_data.Length > 0)
                {
                    string document_path = Path.Combine(document_from_recyceled, document_data[0]);
                    FileInfo fi = new FileInfo(document_path);
                    DateTime last_write = fi.LastWriteTime;

                    try
                    {
                        string id_doc = Path.GetFileNameWithoutExtension(document_path);
                        database_helper.DeleteDocumentIndex(id_doc, last_write);
                    }
                    catch { }
                }
            }

            return res;
        }

        private bool ReindexDocument(DocumentHelper document_data)
        {
            bool res = true;
            database_helper.RefreshDocumentIndex(document_data);

            return res;
        }

        private bool ReindexDocument(XElement document)
        {
            DocumentHelper doc_helper = new DocumentHelper(document, behavior );
            return ReindexDocument(doc_helper);
        }

        private bool LockDocument(string doc_id)
        {
            bool res = true;
            String message = string.Empty;

            try
            {
                res = database_helper.LockDocument(doc_id, user_id, process_id, computer_id);
            }
            catch (Exception ex)
            {
                res = false;
                message = ex.Message;
                throw ex;
            }
            finally
            {
                database_helper.LogEvent(user_id, computer_id, "LOCK", doc_id, message);
            }
            return res;
        }

        private bool LockDocument(DocumentHelper document_data)
        {
            String doc_id = document_data.GetId();
            return LockDocument(doc_id);
        }

        private bool UnLockDocument(string doc_id)
        {
            bool res = true;
            String message = string.Empty;

            try
            {
                res = database_helper.UnLockDocument(doc_id, user_id, process_id, computer_id);
            }
            catch (Exception ex)
            {
                res = false;
                message = ex.Message;
                throw ex;
            }
            finally
            {
                database_helper.LogEvent(user_id, computer_id, "UNLOCK", doc_id, message);
            }
            return res;
        }

        private bool UnLockDocument(DocumentHelper document_data)
        {
            String doc_id = document_data.GetId();
            return UnLockDocument(doc_id);
        }

        private XElement GetDeletedDocuments(string document_id)
        {
            XElement deleted_doc = GetDocumentFromRecycleBin(document_id);

            return deleted_doc;
        }

        private XElement GetDeletedDocuments(DateTime from_time, DateTime to_time)
        {
            XElement deleted_docs = database_helper.GetDeletedDocuments( from_time, to_time );
            XElement result = new XElement("DeltedDocuments");

            foreach (XElement id_element in deleted_docs.XPathSelectElements("descendant::ID_DOC"))
            {
                string id_doc = id_element.Value;
                XElement xml = GetDocumentFromRecycleBin( id_doc );

                if (xml != null)
                {
                    result.Add( xml );
                }
            }

            return result;
        }

        private string GetDocumentsDirPath(string document_id, bool original)
        {
            String dir = (original)? Common.GetRepositoryOriginalsDir(repository_name): Common.GetRepositoryDocumentsDir(repository_name);

            return dir;
        }

        /// <summary>
        /// Returns null when the folder is missing, holds no matching file or holds more than one,
        /// or when the XML fails to load.
        /// </summary>
        private XElement GetDocumentFromRecycleBin(string document_id)
        {
            XElement doc = null;
            string dir_path = Common.GetRepositoryDocumentInRecycleBinDir(repository_name, document_id);
            string file_pattern = document_id + ".*";

            //Si se borró con anterioridad se fue a la papelera
            if (Directory.Exists(dir_path))
            {
                string[] doc_files = Directory.GetFiles(dir_path, file_pattern);
                
                if (doc_files.Count() == 1)
                {
                    doc = LoadXmlDocument(doc_files[0]);
                }
            }

            return doc;
        }

        /// <summary>
        /// Unlike CheckExistsDocument, this does not check that the folder exists;
        /// Directory.GetFiles throws on a missing folder.
        /// </summary>
        private XElement GetDocument(string document_id)
        {
            XElement doc = null;
            string dir_path = Common.GetRepositoryDocumentDir(repository_name, document_id);
            string file_pattern = document_id + ".*";
            string[] doc_files = Directory.GetFiles(dir_path, file_pattern);

            // Exactly one file named id.* must exist; zero or several matches give null.
            if (doc_files.Count() == 1)
            {
                doc = LoadXmlDocument(doc_files[0]);
            }

            return doc;
        }

        /// <summary>
        /// Puts each image's bytes into its element as base64 text. An element that is null in the
        /// dictionary is skipped and left as it is.
        /// </summary>
        private XElement GetFullDocument(string document_id, ImageQuality image_quality)
        {
            XElement doc = GetDocument(document_id);

            if (doc != null)
            {
                DocumentHelper dh = new DocumentHelper(doc, behavior);
                Dictionary<string, XElement> doc_images_references = dh.GetAllImages();

                foreach (string image_id in doc_images_references.Keys)
                {
                    XElement image_element = doc_images_references[image_id];
                    if (image_element != null)
                    {
                        Stream image_source_raw = ImageHelper.GetDocumentImage(repository_name, document_id, image_id, image_quality);
                        // Reads the whole stream in one Read call and casts its length to int, so
                        // an image must fit in a single array.
                        Byte[] raw = new Byte[image_source_raw.Length];
                        image_source_raw.Read(raw, 0, (int)image_source_raw.Length);
                        image_source_raw.Close();
                        image_source_raw.Dispose();
                        image_element.Value = Convert.ToBase64String(raw);
                        raw = null;
                    }
                }
            }

            return doc;
        }

        private Stream GetDocumentImageType(string document_id, string image_id, ImageQuality image_quality)
        {
            return ImageHelper.GetDocumentImage(repository_name, document_id, image_id, image_quality);
        }

        private XElement GetDocumentXMLHash(string document_id)
        {
            return DocumentMetadata.GetMetadata(repository_name, document_id, DocumentMetadata.DocumentMetadataType.hash);
        }

        private int GetDocumentsCountByIndexCount()
        {
            // The ungrouped count returns an element whose text is the number. Unparsable text or
            // a null result gives 0.
            XElement docs = database_helper.GetDocumentsCount(null);
            int count = 0;

            if (docs != null)
            {
                Int32.TryParse(docs.Value, out count);
            }

            return count;
        }

        private XElement GetDocumentsCountByIndexCount(XElement group_query)
        {
            QueryHelper q = new QueryHelper(group_query);
            XElement docs = database_helper.GetDocumentsCount(q);

            return docs;
        }

        private bool CheckExistsDocument(string document_id)
        {
            string dir_path = Common.GetRepositoryDocumentDir(repository_name, document_id);

            if (!Directory.Exists(dir_path))
            {
                return false;
            }

            string file_pattern = document_id + ".*";
            string[] doc_files = Directory.GetFiles(dir_path, file_pattern);

            return (doc_files.Count() == 1);
        }

        /// <summary>
        /// For the Index result type the raw index rows are returned. For any other type each row's
        /// ID_DOC is replaced with the full document from disk; a document that fails to load is
        /// added as null, which XElement.Add ignores.
        /// </summary>
        private XElement ExecQuery(XElement query)
        {
            XElement qr = null;

            QueryHelper q = new QueryHelper(query);
            XElement query_result = database_helper.GetDocuments(q);

            QueryHelper.ResultType rt = q.GetResultType();
            if( rt != QueryHelper.ResultType.Index )
            {
                if (query_result != null)
                {
                    XElement docs = new XElement("Documents");

                    foreach (XElement doc in query_result.Elements())
                    {
                        XElement doc_id = doc.Element("ID_DOC");
                        string id_doc = doc_id.Value;
                        XElement one_doc = GetDocument(id_doc);

                        docs.Add(one_doc);
                    }

                    qr = docs;
                }
            }
            else
            {
                qr = query_result;
            }

            database_helper.LogEvent(user_id, computer_id, "QUERY", query.ToString(), String.Empty);

            return qr;
        }

        private XElement LoadXmlDocument(string xmlPath)
        {
            XElement doc = null;

            try
            {
                // DTDs are parsed, but with no resolver so external entities are not fetched. A
                // load error is logged and null is returned instead of throwing.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(xmlPath, settings))
                {
                    // Whitespace is kept so the loaded document matches the stored file text.
                    doc = XElement.Load(reader, LoadOptions.PreserveWhitespace);
                }
            }
            catch (Exception ex)
            {
                database_helper.LogEvent(user_id, computer_id, "LOADXML", xmlPath, ex.Message);
            }

            return doc;
        }

        private bool SaveNewDocument(DocumentHelper document_data, RepositoryOperation current_operation)
        {
            String dir = Common.GetRepositoryDocumentDir( repository_name, document_data.GetId() );

            if( !Directory.Exists( dir ) )
            {
                Directory.CreateDirectory(dir );
            }

            bool res = SaveDocument(document_data, current_operation);

            return res;
        }

        /// <summary>
        /// Images are saved before the XML, and the hash is taken over the document without images.
        /// The path is built as dir\id.type, so the extension comes from the document type.
        /// </summary>
        private bool SaveDocument(DocumentHelper document_data, RepositoryOperation current_operation)
        {
            bool res = true;

            String doc_id = document_data.GetId();
            String doc_format = document_data.GetDocumentType();
            String current_document_path = String.Format("{0}\\{1}.{2}", Common.GetRepositoryDocumentDir( repository_name, doc_id ), doc_id, doc_format);

            res = SaveDocumentImages( document_data, current_operation );

            XElement doc_without_images = document_data.GetXmlDocumentWithoutImages();
            current_operation.Hash = Common.GetHash( doc_without_images );

            // FileMode.Create overwrites an existing document file entirely.
            FileStream fs = new FileStream(current_document_path, FileMode.Create, FileAccess.Write);
            Common.XElementToStream(doc_without_images, fs);
            fs.Flush();
            fs.Close();
            fs.Dispose();

            return res;
        }

        /// <summary>
        /// Any image already stored but not named in the document is deleted afterwards. An image
        /// named with empty content is kept on disk and logs no operation.
        /// </summary>
        private bool SaveDocumentImages(DocumentHelper document, RepositoryOperation document_operations)
        {
            bool res = true;

            List<String> deleted = ImageHelper.GetDocumentImagesList( repository_name, document.GetId() );
            Dictionary<string, XElement> all_images = document.GetAllImages();

            foreach (string image_id in all_images.Keys)
            {
                XElement image_element = all_images[image_id];
                string hash = String.Empty;
                if (image_element != null)
                {
                    string image_64 = image_element.Value;
                    if (!String.IsNullOrEmpty(image_64))
                    {
                        bool is_edit = ImageHelper.ExistsImage(repository_name, document, image_id);
                        hash = SaveDocumentImage(document, image_id, image_64);
                        RepositoryOperationEnum op = ((is_edit)?RepositoryOperationEnum.Edit:RepositoryOperationEnum.Add);

                        RepositoryOperation image_operation = new RepositoryOperation(image_id, hash, user_id, computer_id, RepositoryOperationTargetEnum.Image, op);
                        document_operations.AddChildOperation(image_operation);
                    }
                }

                // Removing a listed id here is what leaves only the images to delete in the list.
                if (deleted.Contains(image_id))
                {
                    deleted.Remove(image_id);
                }
            }

            foreach (string image_id in deleted)
            {
                DeleteDocumentImage(document, image_id);
                RepositoryOperation image_operation = new RepositoryOperation(image_id, String.Empty, user_id, computer_id, RepositoryOperationTargetEnum.Image, RepositoryOperationEnum.Delete);
                document_operations.AddChildOperation(image_operation);
            }

            return res;
        }

        private bool DeleteDocumentImage(DocumentHelper document, string image_deleted)
        {
            return ImageHelper.DeleteImage(repository_name, document, image_deleted);
        }

        /// <summary>
        /// Returns null for empty decoded data or a failed save; invalid base64 throws
        /// FormatException.
        /// </summary>
        private string SaveDocumentImage(DocumentHelper document, string image_id, string image_content_base64)
        {
            String res = null;
            bool is_ok = true;

            byte[] raw_data = Convert.FromBase64String(image_content_base64);

            if (raw_data.Length > 0)
            {
                is_ok = ImageHelper.SaveImage(repository_name, document, image_id, raw_data);
                if (is_ok)
                {
                    res = ImageHelper.GetImageHash(repository_name, document.GetId(), image_id);
                }
            }

            return res;
        }

        /// <summary>
        /// Any failure, including an existing live folder with the same id, gives false without an
        /// exception.
        /// </summary>
        private bool RestoreDocumentFromRecycleBin(string document_guid)
        {
            bool res = true;

            string document_original_path = Common.GetRepositoryDocumentDir( repository_name, document_guid );
            string document_dir = Common.GetRepositoryDocumentInRecycleBinDir(repository_name, document_guid);

            try
            {
                Directory.Move(document_dir, document_original_path);
            }
            catch
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// The retry count doubles on each failed move (1, 2, 4, ...) until it exceeds
        /// MAX_OP_RETRIES, so there are fewer attempts than MAX_OP_RETRIES suggests. A missing
        /// source folder gives false without a retry.
        /// </summary>
        private bool MoveFileToRecycleBin(string document_guid, int retries)
        {
            bool res = true;

            string document_original_path = Common.GetRepositoryDocumentDir( repository_name, document_guid );
            string document_dir = Common.GetRepositoryDocumentInRecycleBinDir( repository_name, document_guid );

            try
            {
                if (Directory.Exists(document_original_path))
                {
                    Directory.Move(document_original_path, document_dir);
                }
                else
                {
                    res = false;
                }
            }
            catch
            {
                if (retries <= Common.MAX_OP_RETRIES)
                {
                    retries += retries;
                    res = MoveFileToRecycleBin(document_guid, retries);
                }
                else
                {
                    res = false;
                }
            }

            return res;
        }

        /// <summary>
        /// Deletes the recycle bin folder if it exists. Otherwise it deletes the live folder,
        /// trying up to MAX_OP_RETRIES + 1 times.
        /// </summary>
        private bool RemoveDocument(string document_guid)
        {
            bool res = true;
            try
            {
                string document_dir = Common.GetRepositoryDocumentInRecycleBinDir( repository_name, document_guid );

                if (Directory.Exists(document_dir))
                {
                    Directory.Delete(document_dir, true);
                }
                else
                {
                    string document_path = Common.GetRepositoryDocumentDir( repository_name, document_guid );

                    if (Directory.Exists(document_path))
                    {
                        res = false;

                        for (int counter = 0; !res && counter <= Common.MAX_OP_RETRIES; counter++)
                        {
                            try
                            {
                                Directory.Delete(document_path, true);
                                res = true;
                            }
                            catch
                            {
                                res = false;
                            }
                        }
                    }
                }
            }
            catch
            {
                res = false;
            }

            return res;
        }
        #endregion

    }
}
