/*
 * Shows the documents that match a filter in a grid grouped by title, with a viewer panel that
 * displays the selected documents, and sends chosen documents on through a business-rule object.
 * SetWorkingBussinesRule must run before any filtering, selection or sending. Each background
 * request goes through _MBR.Invoke under a string id, and its result returns through the
 * ProcessFinish event to filterDocumentsBRInvoke(AsyncInvokerEventArgs), which moves to the UI
 * thread and hands off to getData. getData acts on that id: filter results rebind the grid,
 * document lookups paint the viewer, and send or refresh ids reload the list. Progress display is
 * left to onBeginProcess and onEndProcess subscribers, and the batch manager's FinProcesoLote
 * event also triggers a reload.
 */
namespace Elredor.IUNavegadoc
{
    using C1.Win.C1FlexGrid;
    using Elredor.Common.Controls;
    using Elredor.Controls;
    using Elredor.Interfaces.IBatchManager;
    using Elredor.NavegaDoc.BusinessRules;
    using Elredor.NavegaDoc.Data;
    using Elredor.NavegaDoc.Utils;
    using Elredor.JalveZo;
    using AsyncInvoker = Elredor.NavegaDoc.Utils.AsyncInvoker;
    using AsyncInvokerEventArgs = Elredor.NavegaDoc.Utils.AsyncInvokerEventArgs;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;

    public class BoxContamaticaProcessing : UserControl, IboxContamatica
    {
        private CollapsableSplitter contamaticaSplitContainer;
        private C1FlexGrid _docGrid;
        private IContainer components;
        private EventHandler DataLoadedHandler;
        private EventHandler DataSelectedDocuments;
        /// <summary>
        /// Filter last given to the control; RefreshData reruns it, and the send paths read its
        /// first periodata ID and its filtered document type.
        /// </summary>
        private XElement _current_filter;
        /// <summary>
        /// XML from the last successful getFilteredDocumentsGUID call; title lookups for node rows
        /// search this cache, not the grid.
        /// </summary>
        private XElement _element_known_as_box_documents;
        private IBatchManager _IBatchManager;
        /// <summary>
        /// Null until SetWorkingBussinesRule runs; every path that invokes work or fetches
        /// documents dereferences it.
        /// </summary>
        private ContamaticaBR _MBR;
        private UserProfile _user_profile;
        private NavegadocProfile navProfile;
        private xVisor _visorImage;
        private CollapsablePanel panelImagen;
        private BeginProcess processBeginProcessFunctionDelegate;
        private EndProcess processEndProcessFunctionDelegate;
        private CollapsablePanel tablePanel;

        /// <summary>
        /// Signature that lets RefreshData be passed to Control.Invoke when the batch event arrives
        /// off the UI thread.
        /// </summary>
        private delegate bool RefreshDataHandler();

        /// <summary>
        /// Add and remove replace the delegate field in a compare-exchange loop: each pass builds a
        /// new list from a snapshot and retries if another thread changed the field meanwhile, so
        /// concurrent subscriptions are not lost; the three events below use the same loop.
        /// </summary>
        public event EventHandler ChangeSelectedDocuments
        {
            add
            {
                EventHandler handler = this.DataSelectedDocuments;
                while (true)
                {
                    EventHandler a = handler;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(a, value);
                    // CompareExchange returns the value it found, so a match with the snapshot
                    // means this write took effect.
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.DataSelectedDocuments, handler3, a);
                    if (ReferenceEquals(handler, a))
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler handler = this.DataSelectedDocuments;
                while (true)
                {
                    EventHandler a = handler;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(a, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.DataSelectedDocuments, handler3, a);
                    if (ReferenceEquals(handler, a))
                    {
                        return;
                    }
                }
            }
        }

        public event EventHandler DataLoaded
        {
            add
            {
                EventHandler handler = this.DataLoadedHandler;
                while (true)
                {
                    EventHandler a = handler;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(a, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.DataLoadedHandler, handler3, a);
                    if (ReferenceEquals(handler, a))
                    {
                        return;
                    }
                }
            }
            remove
            {
                EventHandler handler = this.DataLoadedHandler;
                while (true)
                {
                    EventHandler a = handler;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(a, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.DataLoadedHandler, handler3, a);
                    if (ReferenceEquals(handler, a))
                    {
                        return;
                    }
                }
            }
        }
    
        public event BeginProcess onBeginProcess
        {
            add
            {
                BeginProcess process = this.processBeginProcessFunctionDelegate;
                while (true)
                {
                    BeginProcess processA = process;
                    BeginProcess processB = (BeginProcess) Delegate.Combine(processA, value);
                    process = Interlocked.CompareExchange<BeginProcess>(ref this.processBeginProcessFunctionDelegate, processB, processA);
                    if (ReferenceEquals(process, processA))
                    {
                        return;
                    }
                }
            }
            remove
            {
                BeginProcess process = this.processBeginProcessFunctionDelegate;
                while (true)
                {
                    BeginProcess processA = process;
                    BeginProcess processB = (BeginProcess) Delegate.Remove(processA, value);
                    process = Interlocked.CompareExchange<BeginProcess>(ref this.processBeginProcessFunctionDelegate, processB, processA);
                    if (ReferenceEquals(process, processA))
                    {
                        return;
                    }
                }
            }
        }

        public event EndProcess onEndProcess
        {
            add
            {
                EndProcess process = this.processEndProcessFunctionDelegate;
                while (true)
                {
                    EndProcess processA = process;
                    EndProcess processB = (EndProcess) Delegate.Combine(processA, value);
                    process = Interlocked.CompareExchange<EndProcess>(ref this.processEndProcessFunctionDelegate, processB, processA);
                    if (ReferenceEquals(process, processA))
                    {
                        return;
                    }
                }
            }
            remove
            {
                EndProcess process = this.processEndProcessFunctionDelegate;
                while (true)
                {
                    EndProcess processA = process;
                    EndProcess processB = (EndProcess) Delegate.Remove(processA, value);
                    process = Interlocked.CompareExchange<EndProcess>(ref this.processEndProcessFunctionDelegate, processB, processA);
                    if (ReferenceEquals(process, processA))
                    {
                        return;
                    }
                }
            }
        }
    
        /// <summary>
        /// Automatic column generation is off, so the grid shows only the four columns defined
        /// here; the table bound in fillGridTable must supply fields with these names, which is why
        /// it adds description.
        /// </summary>
        public BoxContamaticaProcessing(IBatchManager contamatica_batch_manager, XElement current_filter)
        {
            this.InitializeComponent();
            this.tablePanel.SetTitle(Multilenguaje.Multilenguaje.GetString("lbl_listado"));
            this.panelImagen.SetTitle(Multilenguaje.Multilenguaje.GetString("lbl_visor"));
            this._user_profile = null;
            this._IBatchManager = contamatica_batch_manager;
            // With no batch manager there is no automatic reload when a batch finishes.
            if (this._IBatchManager != null)
            {
                this._IBatchManager.FinProcesoLote += new EventHandler<ArgumentosGestorLoteCambioLote>(this.batchManager_FinProcesoLote);
            }
            this._current_filter = current_filter;
            this.navProfile = new NavegadocProfile();
            this._docGrid.AutoGenerateColumns = false;
            this._docGrid.SelectionMode = SelectionModeEnum.Row;
            // Hidden, but Subtotal groups on it and node rows read it for their caption and for
            // title lookups.
            Column column1 = this._docGrid.Cols.Add();
            column1.Name = "title";
            column1.Caption = Multilenguaje.Multilenguaje.GetString("title");
            column1.AllowDragging = column1.AllowEditing = column1.AllowMerging = column1.AllowSorting = false;
            column1.DataType = typeof(string);
            column1.Width = 150;
            column1.Visible = false;
            Column column2 = this._docGrid.Cols.Add();
            column2.Name = "description";
            column2.Caption = Multilenguaje.Multilenguaje.GetString("description");
            column2.AllowDragging = column2.AllowEditing = column2.AllowMerging = column2.AllowSorting = false;
            column2.DataType = typeof(string);
            column2.Visible = true;
            Column column3 = this._docGrid.Cols.Add();
            // Hidden key read by getSelectedDocumentsGUID for leaf rows.
            column3.Name = "documentGUID";
            column3.Caption = Multilenguaje.Multilenguaje.GetString("documentGUID");
            column3.AllowDragging = column3.AllowEditing = column3.AllowMerging = column3.AllowSorting = false;
            column3.DataType = typeof(string);
            column3.Visible = false;
            Column column4 = this._docGrid.Cols.Add();
            // Hidden value shown in leaf row descriptions.
            column4.Name = "GUID";
            column4.Caption = Multilenguaje.Multilenguaje.GetString("GUID");
            column4.AllowDragging = column4.AllowEditing = column4.AllowMerging = column4.AllowSorting = false;
            column4.DataType = typeof(string);
            column4.Visible = false;
            // Selecting a row starts a download of its documents into the viewer.
            this._docGrid.SelChange += new EventHandler(this.gridDOC_SelChange);
        }

        /// <summary>
        /// The event may be raised on another thread; Invoke blocks until RefreshData has run on
        /// the UI thread.
        /// </summary>
        private void batchManager_FinProcesoLote(object sender, ArgumentosGestorLoteCambioLote e)
        {
            if (this.InvokeRequired)
            {
                RefreshDataHandler method = new RefreshDataHandler(this.RefreshData);
                this.Invoke(method);
            }
            else
            {
                this.RefreshData();
            }
        }

        /// <summary>
        /// Without onEndProcess subscribers this does nothing.
        /// </summary>
        public void CloseProgressBar()
        {
            if (this.processEndProcessFunctionDelegate != null)
            {
                this.processEndProcessFunctionDelegate(this);
            }
        }

        /// <summary>
        /// Runs a check sized by the document count before queuing: from ECONTA the first periodata
        /// ID goes to ComprobarSaldoECA, otherwise GetValidationType must return a non-empty string
        /// that is passed on to the send. Returns false only when that check fails; true means the
        /// work was queued, not finished, and an empty list passes the check but queues nothing.
        /// </summary>
        public bool CreateDocumentsAndSendToContamaticaServer(List<string> selected_documents_to_send, Session session)
        {
            string infoString = "";
            if (this.navProfile.callerId == NavegadocProfile.CallerId.FROM_ECONTA)
            {
                // The filter must carry a periodata with an ID attribute on this path.
                string idPeriodata = FiltersHelper.GetFirstPeriodata(this._current_filter).Attribute("ID").Value;
                if (!Utils.ComprobarSaldoECA(idPeriodata, selected_documents_to_send.Count))
                {
                    return false;
                }
            }
            else
            {
                infoString = Utils.GetValidationType(selected_documents_to_send.Count, session);
                if (string.IsNullOrEmpty(infoString))
                {
                    return false;
                }
            }
            if (selected_documents_to_send.Count > 0)
            {
                // On completion ProcessFinish reports id generateQueue, for which getData only
                // closes the progress display and does not reload.
                AsyncInvoker.MethodInvoker processDelegate = delegate
                {
                    return this._MBR.SendDocumentsToContamaticaServer(selected_documents_to_send, this._IBatchManager, infoString);
                };
                this._MBR.Invoke(processDelegate, "generateQueue");
                this.ShowProgressBar(Multilenguaje.Multilenguaje.GetString("lbl_create_queue"));
                // Sent documents leave the viewer at once, without waiting for the send to
                // complete.
                _visorImage.DeleteDocuments(selected_documents_to_send);
            }
            return true;
        }

        /// <summary>
        /// Same check and queuing as CreateDocumentsAndSendToContamaticaServer, except the business
        /// rule also receives the filtered document type and the whole filter.
        /// </summary>
        public bool CreateDocumentsJoinPagesAndSendToContamaticaServer(List<string> selected_documents_to_send, Session session)
        {
            string infoString = "";
            if (this.navProfile.callerId == NavegadocProfile.CallerId.FROM_ECONTA)
            {
                string idPeriodata = FiltersHelper.GetFirstPeriodata(this._current_filter).Attribute("ID").Value;
                if (!Utils.ComprobarSaldoECA(idPeriodata, selected_documents_to_send.Count))
                {
                    return false;
                }
            }
            else
            {
                infoString = Utils.GetValidationType(selected_documents_to_send.Count, session);
                if (string.IsNullOrEmpty(infoString))
                {
                    return false;
                }
            }
            if (selected_documents_to_send.Count > 0)
            {
                AsyncInvoker.MethodInvoker processDelegate = delegate
                {
                    return this._MBR.CreateDocumentJoinAndSendDocumentToContamaticaServer(selected_documents_to_send, this._IBatchManager, infoString, FiltersHelper.GetFilteredDocumentType(this._current_filter), this._current_filter);
                };
                this._MBR.Invoke(processDelegate, "generateQueue");
                ShowProgressBar(Multilenguaje.Multilenguaje.GetString("lbl_create_queue"));
                _visorImage.DeleteDocuments(selected_documents_to_send);
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// closeProgressBar starts true, so an error or any known id closes progress; an unknown id
        /// leaves it open. On error the message box is shown and the result is ignored. For
        /// example, id xDocumentsOnBox with a List&lt;XElement&gt; paints the viewer and then
        /// closes progress.
        /// </summary>
        void getData(object resultado, string id, Exception error)
        {
            bool closeProgressBar = true;
            if (error == null)
            {
                switch (id)
                {
                    case "generateQueue":
                        break;

                    case "filterDocumentsBRPostInvoke":
                    case "filterDocumentsBRInvoke":
                    case "documentsChangedInvoke":
                        // These ids reload the list by starting a new getFilteredDocumentsGUID
                        // request through RefreshData.
                        this.RefreshData();
                        break;

                    case "xDocumentsOnBox":
                        this.fillGridDocuments(resultado as List<XElement>);
                        break;

                    case "getFilteredDocumentsGUIDInvoke":
                    {
                        // A result that is not an XElement leaves both the grid and the cached XML
                        // as they were.
                        XElement documents = resultado as XElement;
                        if (documents != null)
                        {
                            this._element_known_as_box_documents = documents;
                            this.fillGridTable(documents);
                        }
                        break;
                    }

                    default:
                        closeProgressBar = false;
                        break;
                }
            }
            else
            {
                MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString("lbl_warning"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            if (closeProgressBar)
            {
                this.CloseProgressBar();
            }
        }

        /// <summary>
        /// Styles the grid, then turns flat rows into a tree: Subtotal inserts a node row at each
        /// change of title, and the loop writes each row's description. Nodes get a running number
        /// and their title, leaves get their GUID. Rows titled A, A, B become node 1 A with two
        /// leaves, then node 2 B with one leaf.
        /// </summary>
        private void fillGridDocuments()
        {
            // With no columns, Subtotal and the named-column writes below would have nothing to
            // work on.
            if (this._docGrid.Cols.Count == 0)
            {
                return;
            }
            this._docGrid.Styles["Header"].BackColor = Color.FromArgb(0xff, 0xea, 0xf1, 0xfa);
            this._docGrid.Styles["Header"].ForeColor = SystemColors.ControlText;
            this._docGrid.Styles["Header"].Border.Style = BorderStyleEnum.Flat;
            this._docGrid.Styles["Header"].Border.Color = SystemColors.GradientInactiveCaption;
            this._docGrid.Styles["Header"].Font = new System.Drawing.Font(this._docGrid.Styles["Header"].Font, System.Drawing.FontStyle.Bold);
            this._docGrid.Styles["Header"].TextAlign = TextAlignEnum.CenterCenter;
            this._docGrid.Rows.MinSize = 20;
            this._docGrid.ExtendLastCol = true;
            this._docGrid.FocusRect = FocusRectEnum.None;
            this._docGrid.AllowSorting = AllowSortingEnum.Free;
            this._docGrid.ShowSort = false;
            this._docGrid.HighLight = HighLightEnum.Always;
            this._docGrid.Styles["Highlight"].BackColor = Color.FromArgb(0xff, 0xff, 0xba, 0x10);
            this._docGrid.AllowSorting = AllowSortingEnum.None;
            this._docGrid.Styles["AltRow"].BackColor = Color.FromArgb(0xff, 0x29, 0x41, 0x52);
            this._docGrid.Styles["AltRow"].Font = new System.Drawing.Font(this._docGrid.Font, System.Drawing.FontStyle.Bold);
            this._docGrid.ExtendLastCol = true;
            // Row 0 is the header, so more than one row means at least one data row to group.
            if (this._docGrid.Rows.Count > 1)
            {
                this._docGrid.Tree.Style = TreeStyleFlags.Lines | TreeStyleFlags.Symbols | TreeStyleFlags.ButtonBar;
                this._docGrid.Tree.Show(0);
                this._docGrid.Subtotal(AggregateEnum.Max, 0, this._docGrid.Cols.IndexOf("title"), this._docGrid.Cols.IndexOf("description"));
            }
            // Counts only node rows, so numbering runs 1, 2, 3 across groups whatever their leaf
            // counts.
            int i = 1;
            for (int indice = 1; indice <= (this._docGrid.Rows.Count - 1); indice++)
            {
                string description = string.Empty;
                if (this._docGrid.Rows[indice].IsNode)
                {
                    description = string.Format("{0} {1} - {2}", Multilenguaje.Multilenguaje.GetString("lbl_right_envio"), i, this._docGrid.Rows[indice]["title"] as string);
                    i++;
                }
                else
                {
                    description = string.Format("{0} {1}", Multilenguaje.Multilenguaje.GetString("lbl_document"), this._docGrid.Rows[indice]["GUID"] as string);
                }
                this._docGrid[indice, "description"] = description;
            }
            this._docGrid.AutoSizeCols();
        }

        /// <summary>
        /// Clears the viewer, then paints the list with the first document's GUID as the active
        /// one; a null or empty list leaves the viewer empty.
        /// </summary>
        private void fillGridDocuments(List<XElement> documents)
        {
            this._visorImage.Clean();
            if (documents != null && documents.Count > 0)
            {
                this._visorImage.PaintDocuments(documents, DocumentWraper.GetGuid(documents[0]));
            }
        }

        /// <summary>
        /// Converts the XML to a table, adds the description field the grid column needs, rebinds,
        /// then regroups through fillGridDocuments; always returns true.
        /// </summary>
        bool fillGridTable(XElement documents)
        {
            DataTable dataTable = Elredor.NavegaDoc.Utils.Utils.XElementToDataTable(documents);
            dataTable.Columns.Add("description", typeof(string));
            // SelChange is detached while the data source changes so selection moves caused by
            // rebinding do not start document downloads.
            this._docGrid.SelChange -= new EventHandler(this.gridDOC_SelChange);
            this._docGrid.DataSource = dataTable;
            this._docGrid.SelChange += new EventHandler(this.gridDOC_SelChange);
            this.fillGridDocuments();
            return true;
        }

        /// <summary>
        /// Does nothing while the control has no parent, so filters applied before it is placed
        /// request nothing until the next reload.
        /// </summary>
        private void filterDocumentsBRInvoke(XElement filter)
        {
            if (this.Parent != null)
            {
                this._visorImage.Clean();
                AsyncInvoker.MethodInvoker processDelegate = delegate
                {
                    return this._MBR.getFilteredDocumentsGUID(filter);
                };
                this._MBR.Invoke(processDelegate, "getFilteredDocumentsGUIDInvoke");
                this.ShowProgressBar(Multilenguaje.Multilenguaje.GetString("lbl_download_image"));
            }
        }

        /// <summary>
        /// Handler for ProcessFinish, which may fire on another thread; Invoke runs getData
        /// synchronously on the UI thread.
        /// </summary>
        void filterDocumentsBRInvoke(AsyncInvokerEventArgs e)
        {
            MethodInvoker processDelegate = null;
            if (this.InvokeRequired)
            {
                if (processDelegate == null)
                {
                    processDelegate = delegate
                    {
                        this.getData(e.Result, e.InvokeId, e.Error);
                    };
                }
                this.Invoke(processDelegate);
            }
            else
            {
                this.getData(e.Result, e.InvokeId, e.Error);
            }
        }
        
        public List<string> GetFilteredDocumentsGUID()
        {
            return this._MBR.GetFilteredDocumentsGUID(this._current_filter);
        }

        /// <summary>
        /// A node row yields the documentGUID of every cached document with that title; a leaf row
        /// yields its own documentGUID. With no selection the list is empty.
        /// </summary>
        private List<string> getSelectedDocumentsGUID()
        {
            List<string> list = new List<string>();
            if (this._docGrid.RowSel >= 0)
            {
                Row documentRow = this._docGrid.Rows[this._docGrid.RowSel];
                if (documentRow.IsNode)
                {
                    string title = (string) documentRow["title"];
                    this.getSelectedDocumentsGUIDByTitle(title, list);
                }
                else
                {
                    string documentGUID = (string) documentRow["documentGUID"];
                    list.Add(documentGUID);
                }
            }
            return list;
        }

        /// <summary>
        /// Clears the list first, so it ends with only the matches. Matches documentTag children
        /// whose title text equals the given title; entries without a documentGUID element are
        /// skipped.
        /// </summary>
        private void getSelectedDocumentsGUIDByTitle(string title, List<string> guids)
        {
            guids.Clear();
            if (this._element_known_as_box_documents != null)
            {
                foreach (XElement element in this._element_known_as_box_documents.XPathSelectElements(string.Format("documentTag[title/text()=\"{0}\"]", title)))
                {
                    XElement element2 = element.Element("documentGUID");
                    if (element2 != null)
                    {
                        guids.Add(element2.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches each selected document one by one through GetXDocument and drops nulls, so the
        /// Documents root may be empty.
        /// </summary>
        public XElement GetSelectedDocuments()
        {
            List<string> guids = this.getSelectedDocumentsGUID();
            XElement outputDocuments = new XElement("Documents");
            foreach (string guid in guids)
            {
                XElement outputDocument = this._MBR.GetXDocument(guid);
                if (outputDocument != null)
                {
                    outputDocuments.Add(outputDocument);
                }
            }
            return outputDocuments;
        }

        public List<string> GetSelectedDocumentsGUID()
        {
            return this.getSelectedDocumentsGUID();
        }

        public XElement GetFilteredDocuments()
        {
            throw new NotSupportedException();
        }

        private void getSelectedXdocument()
        {
            List<string> guids = this.getSelectedDocumentsGUID();
            this.getSelectedXdocumentFromGUIDS(guids);
        }

        /// <summary>
        /// The viewer is cleared before the request so old images disappear during the download;
        /// the result comes back under id xDocumentsOnBox.
        /// </summary>
        private void getSelectedXdocumentFromGUIDS(List<string> selected_guid_documents_to_get)
        {
            AsyncInvoker.MethodInvoker processDelegate = delegate
            {
                return this._MBR.GetDocumentsById(selected_guid_documents_to_get);
            };
            this._visorImage.Clean();
            this._MBR.Invoke(processDelegate, "xDocumentsOnBox");
            this.ShowProgressBar(Multilenguaje.Multilenguaje.GetString("lbl_download_image"));
        }

        /// <summary>
        /// Same check as the other send paths, but the id filterDocumentsBRInvoke makes getData
        /// reload the list after sending, and the viewer is left as it is.
        /// </summary>
        private bool getSelectedXdocumentsFromGUIDSANDSendToCoh(List<string> selected_guid_documents_to_send, Session session)
        {
            string infoString = "";
            if (this.navProfile.callerId == NavegadocProfile.CallerId.FROM_ECONTA)
            {
                string idPeriodata = FiltersHelper.GetFirstPeriodata(this._current_filter).Attribute("ID").Value;
                if (!Utils.ComprobarSaldoECA(idPeriodata, selected_guid_documents_to_send.Count))
                {
                    return false;
                }
            }
            else
            {
                infoString = Utils.GetValidationType(selected_guid_documents_to_send.Count, session);
                if (string.IsNullOrEmpty(infoString))
                {
                    return false;
                }
            }
            if (selected_guid_documents_to_send.Count > 0)
            {
                AsyncInvoker.MethodInvoker processDelegate = delegate
                {
                    return this._MBR.SendDocumentsToContamaticaServer(selected_guid_documents_to_send, this._IBatchManager, infoString);
                };
                this._MBR.Invoke(processDelegate, "filterDocumentsBRInvoke");
                this.ShowProgressBar(Multilenguaje.Multilenguaje.GetString("lbl_create_queue"));
            }
            return true;
        }

        /// <summary>
        /// Fires for node rows too, which fetch every document in the group.
        /// </summary>
        private void gridDOC_SelChange(object sender, EventArgs e)
        {
            this.getSelectedXdocument();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(BoxContamaticaProcessing));
            this.contamaticaSplitContainer = new CollapsableSplitter();
            this.tablePanel = new CollapsablePanel();
            this._docGrid = new C1FlexGrid();
            this.panelImagen = new CollapsablePanel();
            this._visorImage = new xVisor();
            this.contamaticaSplitContainer.Panel1.SuspendLayout();
            this.contamaticaSplitContainer.Panel2.SuspendLayout();
            this.contamaticaSplitContainer.SuspendLayout();
            this.tablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) this._docGrid).BeginInit();
            this.panelImagen.SuspendLayout();
            base.SuspendLayout();
            this.contamaticaSplitContainer.Dock = DockStyle.Fill;
            this.contamaticaSplitContainer.Location = new Point(0, 0);
            this.contamaticaSplitContainer.Name = "contamaticaSplitContainer";
            this.contamaticaSplitContainer.Panel1.Controls.Add(this.tablePanel);
            this.contamaticaSplitContainer.Panel2.Controls.Add(this.panelImagen);
            this.contamaticaSplitContainer.Size = new Size(0x363, 650);
            this.contamaticaSplitContainer.SplitterDistance = 150;
            this.contamaticaSplitContainer.SplitterWidth = 3;
            this.contamaticaSplitContainer.TabIndex = 0;
            this.tablePanel.BackColor = Color.FromArgb(0xa4, 0xc3, 0xeb);
            this.tablePanel.Controls.Add(this._docGrid);
            this.tablePanel.Dock = DockStyle.Fill;
            this.tablePanel.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.tablePanel.Location = new Point(0, 0);
            this.tablePanel.Name = "tablePanel";
            this.tablePanel.Size = new Size(150, 650);
            this.tablePanel.TabIndex = 0;
            this._docGrid.BackColor = Color.White;
            this._docGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this._docGrid.ColumnInfo = "10,1,0,0,0,109,Columns:";
            this._docGrid.Dock = DockStyle.Fill;
            this._docGrid.ExtendLastCol = true;
            this._docGrid.Location = new Point(0, 0);
            this._docGrid.Name = "_docGrid";
            this._docGrid.Rows.Count = 1;
            this._docGrid.Rows.DefaultSize = 18;
            this._docGrid.Rows.MinSize = 0x16;
            this._docGrid.Size = new Size(150, 650);
            this._docGrid.StyleInfo = manager.GetString("_docGrid.StyleInfo");
            this._docGrid.TabIndex = 0;
            this.panelImagen.BackColor = Color.FromArgb(0xa4, 0xc3, 0xeb);
            this.panelImagen.Controls.Add(this._visorImage);
            this.panelImagen.Dock = DockStyle.Fill;
            this.panelImagen.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.panelImagen.Location = new Point(0, 0);
            this.panelImagen.Name = "panelImagen";
            this.panelImagen.Size = new Size(0x2d2, 650);
            this.panelImagen.TabIndex = 0;
            this._visorImage.ActiveDocument = null;
            this._visorImage.BackColor = Color.FromArgb(0xa4, 0xc3, 0xeb);
            this._visorImage.Dock = DockStyle.Fill;
            this._visorImage.eDocSplitterHeight = 140;
            this._visorImage.Location = new Point(0, 0);
            this._visorImage.Margin = new Padding(2, 3, 2, 3);
            this._visorImage.Name = "_visorImage";
            this._visorImage.pagesSplitterHeight = 140;
            this._visorImage.Size = new Size(0x2d2, 650);
            this._visorImage.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(0xa4, 0xc3, 0xeb);
            base.Controls.Add(this.contamaticaSplitContainer);
            this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            base.Name = "BoxContamaticaDSM";
            base.Size = new Size(0x363, 650);
            this.contamaticaSplitContainer.Panel1.ResumeLayout(false);
            this.contamaticaSplitContainer.Panel2.ResumeLayout(false);
            this.contamaticaSplitContainer.ResumeLayout(false);
            this.tablePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) this._docGrid).EndInit();
            this.panelImagen.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Without a filter nothing is requested; the result is always true.
        /// </summary>
        public bool RefreshData()
        {
            if (this._current_filter != null)
            {
                this.filterDocumentsBRInvoke(this._current_filter);
            }
            return true;
        }

        /// <summary>
        /// Raises ChangeSelectedDocuments on the calling thread; no subscribers means no call.
        /// </summary>
        public virtual void OnChangeSelectedDocuments(EventArgs e)
        {
            if (this.DataSelectedDocuments != null)
            {
                this.DataSelectedDocuments(this, e);
            }
        }
        
        /// <summary>
        /// Raises DataLoaded on the calling thread; no subscribers means no call.
        /// </summary>
        public virtual void OnDataLoaded(EventArgs e)
        {
            if (this.DataLoadedHandler != null)
            {
                this.DataLoadedHandler(this, e);
            }
        }

        /// <summary>
        /// Returns false only when the send path's check fails.
        /// </summary>
        public bool SendToContamatica(List<string> selected_guid_documents_to_send, Session session)
        {
            bool resultado = true;
            resultado = this.getSelectedXdocumentsFromGUIDSANDSendToCoh(selected_guid_documents_to_send, session);
            return resultado;
        }

        /// <summary>
        /// Stores the filter before loading, so later RefreshData calls and the send paths use it.
        /// </summary>
        public bool SetFilter(XElement filters)
        {
            this._current_filter = filters;
            this.filterDocumentsBRInvoke(this._current_filter);
            return true;
        }

        public bool SetUserProfile(UserProfile current_user_profile)
        {
            this._user_profile = current_user_profile;
            return true;
        }

        /// <summary>
        /// Each call adds another ProcessFinish subscription, and a business rule set earlier keeps
        /// its own, so both can deliver results here.
        /// </summary>
        public bool SetWorkingBussinesRule(ContamaticaBR contamatica_business_rule)
        {
            this._MBR = contamatica_business_rule;
            this._visorImage.SetIDocumentImagesBR(contamatica_business_rule);
            this._MBR.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(this.filterDocumentsBRInvoke);
            return true;
        }

        /// <summary>
        /// Starts progress with an empty title.
        /// </summary>
        public void ShowProgressBar()
        {
            this.ShowProgressBar(string.Empty);
        }

        /// <summary>
        /// Without onBeginProcess subscribers nothing is shown.
        /// </summary>
        public void ShowProgressBar(string title)
        {
            if (this.processBeginProcessFunctionDelegate != null)
            {
                this.processBeginProcessFunctionDelegate(this, title);
            }
        }

        /// <summary>
        /// Flush pushes the buffered XML into the stream and leaves the stream open for the caller;
        /// always returns true.
        /// </summary>
        bool writeXDocXMLtoStream(XElement xDocument, Stream destinationStream)
        {
            XmlWriter xDocumentWriter = XmlWriter.Create(destinationStream);
            xDocument.WriteTo(xDocumentWriter);
            xDocumentWriter.Flush();
            return true;
        }

        /// <summary>
        /// Returns this control so a host can place it through the interface.
        /// </summary>
        public System.Windows.Forms.Control GetControl()
        {
            return this;
        }
    }
}
