/*
 * A tab control that pairs a filter panel with a document viewer and runs each repository
 * operation in the background through documentsBR.Invoke, tagged with an id string. Run queues the
 * work and raises onBeginProcess with a localized message. HandleProcessFinish, subscribed to
 * documentsBR.ProcessFinish, moves to the UI thread and reports errors. For "LoadDocuments" it
 * repaints the viewer; for any other id it raises onEndProcess and reloads. A filter change calls
 * RefreshData, which queues a "LoadDocuments" run, so each queued change that finishes without
 * error ends with the viewer rebuilt from the current filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.Controls;
using Elredor.Import_Export;
using Elredor.Interfaces.IBatchManager;
using Elredor.JalveZo;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using AsyncInvokerEventArgs = Elredor.NavegaDoc.Utils.AsyncInvokerEventArgs;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Pestaña del gestor de documentos: filtro de empresas, ejercicios y buzones
    /// (DocumentsManagerFilter) y visor de los documentos filtrados (xVisor). El trabajo corre en
    /// DocumentsManagerBR.Invoke; el resultado vuelve por ProcessFinish con el id de cada orden.
    /// </summary>
    public class DocumentsManagerControl : UserControl, INavegaDocControl
    {
        private readonly DocumentsManagerBR documentsBR;
        private readonly CompanyPeriodBR companyPeriodBR;
        private readonly Session session;
        private readonly NavegadocProfile appProfile;
        /// <summary>
        /// Not readonly: SetBatchManager can replace it after construction.
        /// </summary>
        private IBatchManager batchManager;
        private UserProfile currentUserProfile;

        private readonly DocumentsManagerFilter documentsFilter = new DocumentsManagerFilter();
        private readonly xVisor visor = new xVisor();

        /// <summary>
        /// Backing delegates for the three events below; this class raises them itself, with this
        /// control as sender.
        /// </summary>
        private EventHandler onChangeFilter;
        private BeginProcess beginProcess;
        private EndProcess endProcess;

        public DocumentsManagerControl(DocumentsManagerBR documents_br, ContabilizadorQDocs contabilizador_qdocs_business_rule, CompanyPeriodBR companyperiod_br, IBatchManager batch_manager, Session user_session, NavegadocProfile app_profile, bool allow_multiselect)
        {
            Name = "DocumentsManagerControl";
            documentsBR = documents_br;
            companyPeriodBR = companyperiod_br;
            batchManager = batch_manager;
            session = user_session;
            appProfile = app_profile;

            // Panel1 keeps its width when the control is resized, so only the viewer grows.
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 330, FixedPanel = FixedPanel.Panel1 };
            documentsFilter.Dock = DockStyle.Fill;
            visor.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(documentsFilter);
            split.Panel2.Controls.Add(visor);
            Controls.Add(split);

            documentsFilter.AllowMultiselect = allow_multiselect;
            documentsFilter.SetWorkingBR(companyperiod_br);
            documentsFilter.ChangeFilter += HandleFilterChange;
            visor.SetIDocumentImagesBR(documents_br);
            // Each finished background run of documentsBR comes back through HandleProcessFinish,
            // whichever method queued it.
            documentsBR.ProcessFinish += new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(HandleProcessFinish);
        }

        #region INavegaDocControl

        public event EventHandler ChangeFilter
        {
            add { onChangeFilter += value; }
            remove { onChangeFilter -= value; }
        }

        public event BeginProcess onBeginProcess
        {
            add { beginProcess += value; }
            remove { beginProcess -= value; }
        }

        public event EndProcess onEndProcess
        {
            add { endProcess += value; }
            remove { endProcess -= value; }
        }

        public XElement GetCurrentFilter()
        {
            return documentsFilter.GetCurrentFilter();
        }

        public bool SetFilterValues(XElement filter_values)
        {
            // The reload is queued even when the filter rejects the values, so the viewer follows
            // whatever filter is now current.
            bool result = documentsFilter.SetFilterValues(filter_values);
            RefreshData();
            return result;
        }

        public List<string> GetCurrentSelectedDocumentGUIDs()
        {
            return visor.GetActiveGUIDDocumentList();
        }

        /// <summary>Vuelve a leer los documentos del filtro actual.</summary>
        public bool RefreshData()
        {
            // A deep copy of the filter is captured, so later edits to the filter on the UI thread
            // don't reach the query while it runs in the background.
            XElement filter = new XElement(GetCurrentFilter());
            Run(() => LoadDocuments(documentsBR.GetDocumentsByFilter(filter)), "LoadDocuments", "IUNavegaDoc_LoadingDocuments");
            // Returns true as soon as the load is queued; the documents arrive later through
            // HandleProcessFinish.
            return true;
        }

        public bool SetUserProfile(UserProfile current_user_profile)
        {
            currentUserProfile = current_user_profile;
            return true;
        }

        #endregion

        public void RefreshFilters()
        {
            documentsFilter.RefreshFilters();
        }

        public void SetCountersData(XElement counters_data)
        {
            documentsFilter.SetCompanyPeriodCounters(counters_data);
        }

        public void SetBatchManager(IBatchManager batch_manager)
        {
            batchManager = batch_manager;
        }

        public void ShowOrigenDatos()
        {
            documentsFilter.ShowOrigenData();
        }

        public void AddDocumentsToContamaticaFlow(List<string> documents_guids_list)
        {
            // An empty list queues nothing and raises no onBeginProcess.
            if (documents_guids_list.Count == 0)
                return;
            Run(() => documentsBR.AddDocumentsToContamaticaFlow(documents_guids_list), "AddDocumentsToContamaticaFlow", "MensajePreparandoEnvio");
        }

        public bool AddDocumentsToContamaticaFlow(XElement filters, string document_type)
        {
            Run(() => documentsBR.AddDocumentsToContamaticaFlow(filters, document_type), "AddDocumentsToContamaticaFlow", "MensajePreparandoEnvio");
            return true;
        }

        /// <summary>
        /// Envía los documentos seleccionados al servidor Contamatica con el tipo de validación que
        /// elige el usuario (Utils.GetValidationType); sin tipo elegido no se envía nada.
        /// </summary>
        public bool SendSelectedDocumentsToContamaticaServer()
        {
            List<string> documents = GetCurrentSelectedDocumentGUIDs();
            if (documents.Count == 0)
                return false;
            string validationType = Utils.GetValidationType(documents.Count, session);
            if (string.IsNullOrEmpty(validationType))
                return false;
            // The current manager is copied to a local, so a SetBatchManager call made before the
            // queued work runs doesn't change which manager it uses.
            IBatchManager manager = batchManager;
            Run(() => documentsBR.SendDocumentsToContamaticaServer(documents, manager, validationType), "SendDocumentsToContamaticaServer", "MensajePreparandoEnvio");
            // The documents leave the viewer right away, without waiting for the send; the reload
            // that follows it rebuilds the list from the filter.
            visor.DeleteDocuments(documents);
            return true;
        }

        public void SetContamaticaState(List<string> documents_guids, DocumentEnums.ContamaticaStatus contamatica_status)
        {
            if (documents_guids.Count == 0)
                return;
            Run(() =>
            {
                // &= does not short-circuit, so every document is updated even after one fails,
                // and the work returns false if any update did.
                bool ok = true;
                foreach (XElement document in documentsBR.GetDocuments(documents_guids))
                {
                    DocumentWraper.SetContamaticaState(document, contamatica_status);
                    ok &= documentsBR.UpdateDocument(document);
                }
                return ok;
            }, "SetContamaticaState", "IUNavegaDoc_UpdatingDocuments");
        }

        public void ChangeTypeAndAccountingStatusForSelectedDocuments(DocumentEnums.Type document_type, DocumentEnums.AccountingStatus accounting_status, DocumentEnums.AccountingStatusSrc accounting_status_src)
        {
            List<string> documents = GetCurrentSelectedDocumentGUIDs();
            if (documents.Count == 0)
                return;
            XElement filter = new XElement(GetCurrentFilter());
            Run(() => documentsBR.ChangeDocumentsAndAccountingStatus(documents, document_type, accounting_status, accounting_status_src, filter), "ChangeDocumentsAndAccountingStatus", "IUNavegaDoc_UpdatingDocuments");
        }

        /// <summary>
        /// Edita fecha, referencia, comentario y estado contable de los documentos seleccionados
        /// (BasicMetadataEditor); al aceptar, los datos se copian a todos ellos y se guardan.
        /// </summary>
        public void EditSelectedDocuments()
        {
            List<XElement> documents = visor.GetSelectedDocuments();
            if (documents.Count == 0)
                return;
            using (Form dialog = new Form())
            {
                BasicMetadataEditor editor = new BasicMetadataEditor { Dock = DockStyle.Fill };
                editor.SetIDocumentImagesBR(documentsBR);
                editor.SetDocument(documents);
                Button btnOk = new Button { Text = Multilenguaje.Multilenguaje.GetString("Aceptar"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                dialog.Text = Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_EditDocuments");
                dialog.Size = new Size(900, 650);
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.Controls.Add(editor);
                dialog.Controls.Add(btnOk);
                dialog.AcceptButton = btnOk;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Edited values are copied into each element while the dialog, and the editor it
                // owns, are still alive; a cancel returns before this and queues nothing.
                foreach (XElement document in documents)
                    editor.GetDocument(document);
            }
            // All stops at the first call that returns false, so the remaining elements are not
            // given to UpdateBasicMetadata.
            Run(() => documents.All(d => documentsBR.UpdateBasicMetadata(documents, d)), "UpdateBasicMetadata", "IUNavegaDoc_UpdatingDocuments");
        }

        public void SearchDocuments(string search_expression)
        {
            XElement filter = new XElement(GetCurrentFilter());
            Run(() => LoadDocuments(documentsBR.SearchDocuments(filter, search_expression, new List<DocumentEnums.AccountingStatus>())), "LoadDocuments", "IUNavegaDoc_LoadingDocuments");
        }

        /// <summary>Une los documentos seleccionados en un PDF que el usuario guarda.</summary>
        public void CombineDocuments()
        {
            List<XElement> documents = visor.GetSelectedDocuments();
            if (documents.Count == 0)
                return;
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "PDF|*.pdf", DefaultExt = "pdf" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // The combined stream is copied into the chosen file, and both streams are
                // disposed when the copy ends or fails.
                using (Stream combined = documentsBR.CombineDocuments(documents))
                using (FileStream file = File.Create(dialog.FileName))
                    combined.CopyTo(file);
            }
        }

        /// <summary>
        /// Une los documentos seleccionados en un PDF temporal y abre un correo nuevo que lo cita
        /// (mailto no admite adjuntos).
        /// </summary>
        public void MailDocuments()
        {
            List<XElement> documents = visor.GetSelectedDocuments();
            if (documents.Count == 0)
                return;
            string path = documentsBR.CombineDocuments(Path.GetTempPath(), documents);
            // Both parts go through EscapeDataString, so spaces, colons and backslashes in the
            // path can't break the URI; for example, a space becomes %20 and a backslash becomes
            // %5C.
            Process.Start("mailto:?subject=" + Uri.EscapeDataString(Path.GetFileName(path)) + "&body=" + Uri.EscapeDataString(path));
        }

        /// <summary>Imprime las páginas de los documentos seleccionados, una imagen por hoja.</summary>
        public void PrintDocuments()
        {
            List<XElement> documents = visor.GetSelectedDocuments();
            List<KeyValuePair<string, string>> pages = new List<KeyValuePair<string, string>>();
            foreach (XElement document in documents)
            {
                // Pages are numbered from 1 up to GetPageCount, and each becomes a pair of
                // document GUID and page GUID, so a document without pages adds nothing.
                for (int i = 1; i <= DocumentWraper.GetPageCount(document); i++)
                    pages.Add(new KeyValuePair<string, string>(DocumentWraper.GetGuid(document), DocumentPageWrapper.GetGuid(DocumentWraper.GetPage(document, i))));
            }
            if (pages.Count == 0)
                return;
            using (PrintDialog dialog = new PrintDialog())
            using (PrintDocument print = new PrintDocument())
            {
                dialog.Document = print;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Index into pages shared by every PrintPage call; each call prints pages[next]
                // and then moves it on.
                int next = 0;
                print.PrintPage += (s, e) =>
                {
                    using (Stream stream = documentsBR.GetDocumentImage(pages[next].Key, pages[next].Value))
                    using (Image image = Image.FromStream(stream))
                    {
                        Rectangle area = e.MarginBounds;
                        // Fits the image inside the margins without distortion. With margins 650
                        // wide and 900 high and an image of 1300 by 1700, scale = min(0.5, 0.53) =
                        // 0.5, so it is drawn at 650 by 850 from the top-left margin corner.
                        float scale = Math.Min((float)area.Width / image.Width, (float)area.Height / image.Height);
                        e.Graphics.DrawImage(image, area.X, area.Y, image.Width * scale, image.Height * scale);
                    }
                    next++;
                    // Turns false once the last pair has been printed, which ends the job.
                    e.HasMorePages = next < pages.Count;
                };
                print.Print();
            }
        }

        private List<XElement> LoadDocuments(XElement query_result)
        {
            // Distinct keeps each GUID once, so a document matched several times in the query
            // result is loaded only once; a null result gives no GUIDs.
            List<string> guids = query_result == null ? new List<string>() :
                query_result.XPathSelectElements("descendant-or-self::" + DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE).Select(e => e.Value).Distinct().ToList();
            // With no GUIDs, GetDocuments is not called and an empty list becomes the run's
            // result.
            return guids.Count == 0 ? new List<XElement>() : documentsBR.GetDocuments(guids);
        }

        private void Run(Func<object> work, string invoke_id, string message_key)
        {
            // The work is queued first and onBeginProcess is raised after it; invoke_id is what
            // HandleProcessFinish matches to decide what to do with the result.
            documentsBR.Invoke(() => work(), invoke_id);
            if (beginProcess != null)
                beginProcess(this, Multilenguaje.Multilenguaje.GetString(message_key));
        }

        private void HandleFilterChange(object sender, EventArgs e)
        {
            // ChangeFilter listeners are told after the reload is queued, with this control as
            // sender rather than the filter panel.
            RefreshData();
            if (onChangeFilter != null)
                onChangeFilter(this, e);
        }

        private void HandleProcessFinish(AsyncInvokerEventArgs e)
        {
            // A page not shown yet has no window of its own: its form's thread runs the outcome.
            Control target = IsHandleCreated ? this : (Control)FindForm();
            // With neither a handle nor a form there is no thread to move to, and the outcome runs
            // on the calling thread.
            if (target != null && target.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has handled the outcome.
                target.Invoke((MethodInvoker)(() => HandleProcessFinish(e)));
                return;
            }
            if (e.Error != null)
            {
                // After an error nothing is reloaded; control falls through to raise onEndProcess
                // once.
                MessageBox.Show(this, e.Error.Message, Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Warning"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.InvokeId == "LoadDocuments")
            {
                List<XElement> documents = e.Result as List<XElement>;
                // The viewer is cleared even when the result is empty or not a list, and the first
                // document becomes the active one when there is any.
                visor.Clean();
                if (documents != null && documents.Count > 0)
                    visor.PaintDocuments(documents, DocumentWraper.GetGuid(documents[0]));
            }
            else
            {
                if (endProcess != null)
                    endProcess(this);
                // Any other finished operation reloads from the current filter, which queues a new
                // "LoadDocuments" run and raises onBeginProcess again.
                RefreshData();
                // Returns here because onEndProcess was just raised; falling through would raise
                // it a second time.
                return;
            }
            if (endProcess != null)
                endProcess(this);
        }
    }
}
