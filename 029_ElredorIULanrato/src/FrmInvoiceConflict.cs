/*
 * Shows the local and server copies of a document caught in a sync conflict on two tabs and
 * resolves the conflict with the version or deletion the user picks. When the form is shown, the
 * local copy is read through the client and the server copy is parsed from the operation's stream.
 * Which copies exist decides the conflict type, and the type decides which ribbon tabs and delete
 * buttons are visible. A button click runs `worker`, which resolves the operation itself and then
 * each page of the chosen document. Selecting a ribbon tab switches the docking tab with the same
 * index.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using C1.Win.C1Ribbon;

using Elredor.IUContamatica;

using Elredor.Interfaces.ILanratoClient;

using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;

using C1.Win.C1Command;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.ContamaticaUtils;

namespace Elredor.IULanrato
{
    public partial class FrmInvoiceConflict : C1RibbonForm
    {
        /// <summary>
        /// Set in FrmInvoiceConflict_Shown: Standard when both copies exist,
        /// Update_Server_Delete_Client when the local copy is missing, Update_Client_Delete_Server
        /// when the server stream is null or empty.
        /// </summary>
        private enum ConflicType { Standard, Update_Server_Delete_Client, Update_Client_Delete_Server };
        #region Private members
        IDocumentImagesBR iDocumentImagesBR;
        ILanratoClient lanrato_client;
        LanratoOperation lanratoOperation;
        string document_id;
        UserProfile user_profile;
        /// <summary>
        /// Runs the conflict resolution; `server_data_worker` only fetches the server page image.
        /// </summary>
        BackgroundWorker worker;
        BackgroundWorker server_data_worker;
        /// <summary>
        /// Null when the client has no local copy.
        /// </summary>
        XElement local_document;
        /// <summary>
        /// Null when the operation carries no server XML or that XML fails to parse.
        /// </summary>
        XElement server_document;
        ConflicType conflict_type;
        #endregion

        #region Constructors

        public FrmInvoiceConflict(ILanratoClient lanrato_client, LanratoOperation lanratoOperation, IDocumentImagesBR iDocumentImagesBR, UserProfile user_profile)
        {
            InitializeComponent();

            this.lanrato_client = lanrato_client;
            this.lanratoOperation = lanratoOperation;
            this.user_profile = user_profile;
            this.iDocumentImagesBR = iDocumentImagesBR;

            worker = new BackgroundWorker();
            server_data_worker = new BackgroundWorker();

            // When the operation refers to a page, the conflict is handled on its parent document,
            // so document_id is the parent's id.
            this.document_id = String.IsNullOrEmpty(this.lanratoOperation.ParentId) ? this.lanratoOperation.Id : this.lanratoOperation.ParentId;

            AsociateEvents();
        }
        #endregion

        #region IU Events
        private void ShowDocument(SemanticInvoiceEditor semanticInvoiceEditor, XElement document)
        {
            ShowDocument(semanticInvoiceEditor, document, null);
        }

        /// <summary>
        /// Always shows page 1: its image and OCR data go to the editor, followed by the document's
        /// accounting status, description and entries. The method closes and disposes image_stream,
        /// so callers must not reuse a stream they pass in.
        /// </summary>
        private void ShowDocument(SemanticInvoiceEditor semanticInvoiceEditor, XElement document, Stream image_stream)
        {
            String doc_id = DocumentWraper.GetGuid(document);
            XElement page = DocumentWraper.GetPage(document, 1);
            String guid = DocumentPageWrapper.GetGuid(page);

            // With no stream supplied, the page image is read from the local copy through the
            // client.
            if (image_stream == null) {
                image_stream = lanrato_client.GetElement(guid, doc_id, Elredor.Interfaces.ILanratoClient.SourceLocation.Local);
            }

            // With no OCR data for page 1 the editor gets an empty stream; the seek rewinds the
            // stream after writing so the editor reads from its start.
            MemoryStream ocr_stream = new MemoryStream();
            XElement ocr_data = DocumentWraper.GetOCRData(document, 1);
            if (ocr_data != null)
                Elredor.NavegaDoc.Utils.Utils.XElementToStream(ocr_data, ocr_stream);
            ocr_stream.Seek(0, SeekOrigin.Begin);

            semanticInvoiceEditor.SetDocument(image_stream, ocr_stream);

            DocumentEnums.AccountingStatus accountingStatus = DocumentWraper.GetAccountingStatus(document);

            String description = DocumentWraper.GetDescription(document);
            String accountingEntries = DocumentWraper.GetAccountingEntries(document);
            semanticInvoiceEditor.SetAccountingData(accountingStatus, description, accountingEntries);
            semanticInvoiceEditor.ShowAccountingFields = true;

            if (image_stream != null) {
                image_stream.Close();
                image_stream.Dispose();
            }
        }

        private void SetState()
        {
            // Standard shows both tabs; each delete type shows only the tab of the copy that still
            // exists, along with that tab's delete button.
            ribbonTabLocal.Visible = conflict_type == ConflicType.Standard || conflict_type == ConflicType.Update_Client_Delete_Server;
            ribbonTabServer.Visible = conflict_type == ConflicType.Standard || conflict_type == ConflicType.Update_Server_Delete_Client;

            rbtnDeleteLocal.Visible = conflict_type == ConflicType.Update_Client_Delete_Server;
            rbtnDeleteServer.Visible = conflict_type == ConflicType.Update_Server_Delete_Client;
        }

        private void ShowTips()
        {
            // The FrmFondo form stays open behind the modal tips dialog and is closed once the
            // dialog returns.
            FrmFondo frm = new FrmFondo();
            frm.Show(this);
            FrmInfoConflicto modalDocAux = new FrmInfoConflicto(user_profile);
            modalDocAux.ShowDialog(this);
            frm.Close();
        }
        #endregion

        #region Asocated Events
        void AsociateEvents()
        {
            this.Shown += new System.EventHandler(this.FrmInvoiceConflict_Shown);
            this.c1Ribbon.SelectedTabChanged += new System.EventHandler(this.c1Ribbon_SelectedTabChanged);
            this.rbtnUseLocal.Click += new System.EventHandler(this.rbtnUseLocal_Click);
            rbtnUseServer.Click += new EventHandler(rbtnUseServer_Click);
            this.rbtnDeleteLocal.Click += new EventHandler(rbtnDeleteLocal_Click);
            rbtnDeleteServer.Click += new EventHandler(rbtnDeleteServer_Click);


            // The click handlers disable every action button before `worker` can be started again,
            // because a BackgroundWorker that is still busy throws on a second RunWorkerAsync.
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);

            server_data_worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.server_data_worker_DoWork);
            server_data_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(server_data_worker_RunWorkerCompleted);
        }


        /// <summary>
        /// e.Result is the stream from GetDocumentImage; if it is not a Stream, ShowDocument falls
        /// back to reading the image through the client.
        /// </summary>
        void server_data_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lblDescargando.Visible = false;
            ProgressBar.Visible = false;
            ShowDocument(semanticInvoiceEditorServidor, server_document, e.Result as Stream);
        }

        void server_data_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            String doc_id = DocumentWraper.GetGuid(server_document);
            XElement page = DocumentWraper.GetPage(server_document, 1);
            String guid = DocumentPageWrapper.GetGuid(page);

            e.Result = iDocumentImagesBR.GetDocumentImage(doc_id, guid);
        }

        /// <summary>
        /// e.Argument is the flag passed by the button: true from "use server" and "delete local",
        /// false from "use local" and "delete server". The flag is forwarded unchanged to every
        /// ResolveConflict call.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool use_local_version = true;

            if (bool.TryParse(Convert.ToString(e.Argument), out use_local_version)) {
                lanrato_client.ResolveConflict(this.lanratoOperation.Id, this.lanratoOperation, use_local_version);

                // True takes the page list from server_document and false from local_document. On
                // the delete paths the chosen copy is the missing one, so it is null and only the
                // top-level operation is resolved.
                XElement correct_document = use_local_version? server_document : local_document;

                // For Document operations, each page gets its own Update operation parented to
                // document_id, numbered 1 to page_count. A page count of 0 resolves no pages.
                if (correct_document != null && this.lanratoOperation.objectType == ObjectType.Document) {

                    int page_count = DocumentWraper.GetPageCount(correct_document);
                    for (int i = 1; i <= page_count; i++) {

                        XElement page = DocumentWraper.GetPage(correct_document, i);
                        String page_id = DocumentPageWrapper.GetGuid(page);
                        LanratoOperation page_lanrato_operation = new LanratoOperation(page_id, ObjectType.Document_Page, Operation.Update, Elredor.Interfaces.ILanratoClient.Source.Lanrato );
                        page_lanrato_operation.ParentId = this.document_id;

                        lanrato_client.ResolveConflict(page_id, page_lanrato_operation, use_local_version);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. The form closes once the resolution has succeeded.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            rbtnUseServer.Enabled = true;
            rbtnUseLocal.Enabled = true;
            rbtnDeleteServer.Enabled = true;
            rbtnDeleteLocal.Enabled = true;
            // On failure the buttons are already re-enabled and the form stays open, so the user
            // can try again.
            if (e.Error != null)
            {
                MessageBox.Show(this, e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            this.Close();
        }


        void rbtnUseServer_Click(object sender, EventArgs e)
        {
            worker.RunWorkerAsync(true);

            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }

        void rbtnUseLocal_Click(object sender, EventArgs e)
        {
            worker.RunWorkerAsync(false);

            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }

        void rbtnDeleteServer_Click(object sender, EventArgs e)
        {
            worker.RunWorkerAsync(false);

            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }

        void rbtnDeleteLocal_Click(object sender, EventArgs e)
        {
            worker.RunWorkerAsync(true);

            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }

        private void c1Ribbon_SelectedTabChanged(object sender, EventArgs e)
        {
            // Assumes ribbon tab N matches docking tab N: local first, server second.
            this.tabs.SelectedIndex = this.c1Ribbon.SelectedTabIndex;
        }
        
        private void FrmInvoiceConflict_Shown(object sender, System.EventArgs e)
        {
            XElement needShowTips = user_profile.GetUserProfileSectionValue("ShowTipsConflicto");
            // A missing profile entry means no tips; any value other than "0" shows them.
            if (needShowTips != null && Convert.ToString(needShowTips.Value) != "0") {
                ShowTips();
            }
            // Assignments below override this default; when both copies are missing, the later
            // Update_Client_Delete_Server wins.
            conflict_type = ConflicType.Standard;
            local_document = lanrato_client.GetElement(document_id, Elredor.Interfaces.ILanratoClient.SourceLocation.Local);
            if (local_document != null) {
                ShowDocument(semanticInvoiceEditorLocal, local_document);
            } else {
                conflict_type = ConflicType.Update_Server_Delete_Client;
            }

            Stream xml_stream = null;

            // A top-level operation carries the server XML in element_stream. A page operation
            // carries its parent's XML in parent_element_stream, and its element_stream holds the
            // page image.
            if (String.IsNullOrEmpty(this.lanratoOperation.ParentId))
            {
                xml_stream = this.lanratoOperation.element_stream;
            }
            else
            {
                xml_stream = this.lanratoOperation.parent_element_stream;
            }

            if (xml_stream != null && xml_stream.Length > 0)
            {
                try {
                    // If parsing throws, server_document stays null, and the catch rewinds the
                    // stream and reads it to the end.
                    server_document = XElement.Load(XmlReader.Create(xml_stream));
                } catch {
                    xml_stream.Seek(0, SeekOrigin.Begin);
                    StreamReader stream = new StreamReader(xml_stream);
                    stream.ReadToEnd();
                }

                // For a top-level document the page image is fetched on server_data_worker while
                // the downloading label and progress bar are shown; its completion handler hides
                // them again.
                if (String.IsNullOrEmpty(this.lanratoOperation.ParentId))
                {
                    lblDescargando.Visible = true;
                    ProgressBar.Visible = true;
                    server_data_worker.RunWorkerAsync();
                }
                else
                {
                    // The page image is copied first because ShowDocument closes the stream it
                    // receives, and this keeps the operation's own element_stream open.
                    Stream image_stream = new MemoryStream();
                    StreamHelper.CopyStream(this.lanratoOperation.element_stream, image_stream);
                    image_stream.Seek(0, SeekOrigin.Begin);

                    ShowDocument(semanticInvoiceEditorServidor, server_document, image_stream);
                }
            }
            else
            {
                conflict_type = ConflicType.Update_Client_Delete_Server;
            }

            SetState();

            // Puts focus on the zero-width text box so that neither editor starts out focused.
            dummyTextBox.Focus();
        }

        #endregion       
    }
}
