/*
 * Shows a grid of exported documents next to a document viewer, and lets the user change their
 * export state or reload the list. It is driven through IModuleContract: SetWorkingBussinesRule
 * must supply the ContamaticaBR before SetFilter, RefreshData or any selection work, because every
 * load goes through that object's asynchronous Invoke. Each request is tagged with an id string,
 * and the matching result comes back through ProcessFinish, which is marshalled to the UI thread
 * and dispatched by id in OnProcessFinished. Changing the grid selection rebuilds the viewer, and
 * selected_document_guid carries the current document across reloads so that it can be selected
 * again.
 */
namespace Elredor.IUNavegadoc
{
    using C1.Win.C1Command;
    using C1.Win.C1FlexGrid;
    using Elredor.Common.Controls;
    using Elredor.Controls;
    using Elredor.NavegaDoc.BusinessRules;
    using Elredor.NavegaDoc.Data;
    using static Elredor.NavegaDoc.Data.DocumentEnums;
    using Elredor.NavegaDoc.Utils;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using AsyncInvoker = Elredor.NavegaDoc.Utils.AsyncInvoker;
    using MessageBox = System.Windows.Forms.MessageBox;
    using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
    using Multilenguaje = Multilenguaje.Multilenguaje;
    using Resources = Elredor.IUNavegadoc.Properties.Resources;
    using VisualStyle = C1.Win.C1Command.VisualStyle;
    using Utils = Elredor.NavegaDoc.Utils.Utils;

    public partial class BoxContamaticaExported : UserControl, IModuleContract
    {
        /// <summary>
        /// Given in the constructor and used only to request document counters after a manual
        /// refresh.
        /// </summary>
        private CompanyPeriodBR CompanyPeriodBR;
        /// <summary>
        /// Set by SetWorkingBussinesRule; every grid load, viewer load and state change runs
        /// through its Invoke and comes back via ProcessFinish.
        /// </summary>
        private ContamaticaBR ContamaticaBR;
        /// <summary>
        /// Last filter passed to SetFilter; while it is null, RefreshData does nothing.
        /// </summary>
        private XElement currentFilter;
        private UserProfile UserProfile;
        /// <summary>
        /// GUID of the document to select again after the grid is rebound; null when nothing is
        /// selected.
        /// </summary>
        private string selected_document_guid;
        /// <summary>
        /// Export states sent with every list request; it holds the caller's list reference, not a
        /// copy.
        /// </summary>
        private List<ExportState> exportStateFilterControl;
        /// <summary>
        /// Built once in CreateCustomizedPopup and shown on a right click over the grid.
        /// </summary>
        private C1ContextMenu c1ContextMenu;

        public BoxContamaticaExported(CompanyPeriodBR companyperiod_br)
        {
            // The designer must create the grid and panels before InitGrid and the handlers below
            // can use them.
            InitializeComponent();
            this.exportStateFilterControl = new List<ExportState>();
            this.CompanyPeriodBR = companyperiod_br;
            // Columns are set up before any data arrives; OnLoadData runs InitGrid again after
            // every rebind.
            InitGrid();
            CreateCustomizedPopup();
            this.UserProfile = null;
            this.collapsablePanelDocuments.SetTitle(Multilenguaje.GetString("IUNavegadocExp_ExportedDocuments"));
            this.collapsablePanelPreview.SetTitle(Multilenguaje.GetString("IUNavegadocExp_Preview"));
            this.FlexInvoicesHeader.SelChange += this.OnSelChangeDocumentsHeader;
            this.FlexInvoicesHeader.OwnerDrawCell += this.OwnerDrawExportState;
            this.FlexInvoicesHeader.MouseUp += this.OnMouseUpDocumentsHeader;
            // By default the list asks for Accepted, Pending and ExportedOk documents until
            // AplicarFiltroBuzonExportados replaces the list.
            this.exportStateFilterControl.Add(ExportState.Accepted);
            this.exportStateFilterControl.Add(ExportState.Pending);
            this.exportStateFilterControl.Add(ExportState.ExportedOk);
            this.selected_document_guid = null;
        }

        #region Events and Delegates

        /// <summary>
        /// Raised with the control and a title whenever an asynchronous request starts, and with
        /// the control alone when a handled result arrives; the host uses them to show or hide a
        /// progress indicator.
        /// </summary>
        public event BeginProcess onBeginProcess;
        public event EndProcess onEndProcess;

        /// <summary>
        /// Evento que se dispara cuando termina de cargar los datos.
        /// </summary>
        public event EventHandler DataLoaded;

        public struct ItemMenuContextual
        {
            public string Name;  //nombre del comando
            public string Text;  // Texto a mostrar en el botón
            public ClickEventHandler Click;  // Evento que se dispara al pulsar en el control
            public System.Drawing.Image Imagen;  //imagen a mostrar
        }

        /// <summary>
        /// Evento que se dispara cuando se cambian los documentos seleccionados.
        /// </summary>
        public event EventHandler ChangeSelectedDocuments;
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds a menu with two top-level entries: a refresh command and a submenu of three state
        /// commands. Each command is named after an ExportState so that OnContextMenuCommandClick
        /// can dispatch on Name. The submenu entry has no Click handler; only its children act.
        /// </summary>
        private void CreateCustomizedPopup()
        {
            this.c1ContextMenu = new C1ContextMenu();
            this.c1ContextMenu.VisualStyle = VisualStyle.Office2007Blue;
            this.c1ContextMenu.CloseOnItemClick = true;
            this.c1ContextMenu.VisualStyle = VisualStyle.Office2007Blue;


            C1CommandMenu refreshLists = new C1CommandMenu();
            refreshLists.Name = "RefreshLists";
            refreshLists.Text = Multilenguaje.GetString("IUNavegadocExp_MenuRowActions");
            refreshLists.Image = Resources.actualizar_24x24;
            refreshLists.Click += OnContextMenuCommandClick;
            this.c1ContextMenu.CommandLinks.Add(new C1CommandLink(refreshLists));

            C1CommandMenu selectExportState = new C1CommandMenu();
            selectExportState.Name = "SET_STATE_MENU";
            selectExportState.Text = Multilenguaje.GetString("IUNavegadocExp_MenuState");
            selectExportState.Image = Resources.ico_estado_16_x_16;
            this.c1ContextMenu.CommandLinks.Add(new C1CommandLink(selectExportState));

            C1CommandMenu contextMenuItem = new C1CommandMenu();
            contextMenuItem.Name = ExportState.Accepted.ToString();
            // The caption is looked up with the enum name as its resource key, for example
            // "Pending".
            contextMenuItem.Text = Multilenguaje.GetString(contextMenuItem.Name);
            contextMenuItem.Image = Resources.correcto_16;
            contextMenuItem.Click += OnContextMenuCommandClick;
            C1CommandLink contextMenuItem2 = new C1CommandLink();
            contextMenuItem2.Command = contextMenuItem;
            selectExportState.CommandLinks.Add(contextMenuItem2);

            contextMenuItem = new C1CommandMenu();
            contextMenuItem.Name = ExportState.Pending.ToString();
            contextMenuItem.Text = Multilenguaje.GetString(contextMenuItem.Name);
            contextMenuItem.Image = Resources.Warning16;
            contextMenuItem.Click += OnContextMenuCommandClick;
            contextMenuItem2 = new C1CommandLink();
            contextMenuItem2.Command = contextMenuItem;
            selectExportState.CommandLinks.Add(contextMenuItem2);

            contextMenuItem = new C1CommandMenu();
            contextMenuItem.Name = ExportState.ExportedOk.ToString();
            contextMenuItem.Text = Multilenguaje.GetString(contextMenuItem.Name);
            contextMenuItem.Image = Resources.Error16;
            contextMenuItem.Click += OnContextMenuCommandClick;
            contextMenuItem2 = new C1CommandLink();
            contextMenuItem2.Command = contextMenuItem;
            selectExportState.CommandLinks.Add(contextMenuItem2);
        }
        #endregion

        #region Miembros de IModuleContract

        /// <summary>
        /// Establece qué documento está seleccionado mediante su GUID.
        /// </summary>
        /// <param name="selected_document_guid"></param>
        public void SetSelectedDocument(string selected_document_guid)
        {
            // The loop starts at row 0, the fixed header row, and compares its GUID cell as well;
            // a match selects that row and keeps the GUID.
            bool found = false;
            if (!string.IsNullOrEmpty(selected_document_guid))
            {
                for (int i = 0; i < this.FlexInvoicesHeader.Rows.Count; i++)
                {
                    Row row = this.FlexInvoicesHeader.Rows[i];
                    string documentGuid = (string)row["GUID"];
                    if (selected_document_guid == documentGuid)
                    {
                        found = true;
                        this.FlexInvoicesHeader.Select(i, 0);
                        break;
                    }
                }
            }

            // When the GUID is missing or not in the grid, the first data row (row 1) is selected
            // if there is one. The change then reaches NotifySelectedDocument through the
            // SelChange handler. With only the header row left, NotifySelectedDocument is called
            // directly, so the viewer is still brought in line with the empty grid.
            if (found)
            {
                this.selected_document_guid = selected_document_guid;
            }
            else
            {
                this.selected_document_guid = null;
                if (this.FlexInvoicesHeader.Rows.Count > 1)
                {
                    this.FlexInvoicesHeader.Select(1, 0);
                }
                else
                {
                    this.NotifySelectedDocument();
                }
            }
            

        }

        /// <summary>
        /// Devuelve el control asociado al modulo de interface concreto
        /// </summary>
        /// <returns></returns>
        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// Stores the filter and starts the asynchronous "DocumentList" load; it returns true
        /// before any data has arrived.
        /// </summary>
        public bool SetFilter(XElement filters)
        {
            this.currentFilter = filters;
            this.OnLoadData(this.currentFilter, this.exportStateFilterControl);
            return true;
        }


        /// <summary>
        /// Connects the viewer's image source to the same object and subscribes to its results.
        /// Calling this again with the same instance adds a second subscription, so each result
        /// would be handled twice.
        /// </summary>
        public bool SetWorkingBussinesRule(ContamaticaBR contamatica_business_rule)
        {
            this.ContamaticaBR = contamatica_business_rule;
            this.documentNavigator.SetIDocumentImagesBR(contamatica_business_rule);
            this.ContamaticaBR.ProcessFinish += OnContamaticaBR_ProcessFinish;
            return true;
        }

        /// <summary>
        /// Replaces the export-state filter and reloads; before SetFilter has run, RefreshData
        /// makes this a no-op apart from storing the list.
        /// </summary>
        public void AplicarFiltroBuzonExportados(List<ExportState> documentExportStateFilter)
        {
            this.exportStateFilterControl = documentExportStateFilter;

            this.RefreshData();
        }

        /// <summary>
        /// Refresca la vista del modulo con la información actual.
        /// </summary>
        /// <returns></returns>
        public bool RefreshData()
        {
            // Without a filter there is nothing to query, so the call still returns true and the
            // grid keeps its current rows.
            if (this.currentFilter != null)
            {
                this.OnLoadData(this.currentFilter, this.exportStateFilterControl);
            }
            return true;
        }

        /// <summary>
        /// Devuelve una lista con el GUID de las filas seleccionadas.
        /// </summary>
        /// <returns></returns>
        public List<string> GetSelectedDocumentsGUID()
        {
            // GUIDs come from the documents painted in the viewer, not from the grid selection, so
            // they follow only after the "GetDocument" load has finished.
            List<string> selected_guid_docs = new List<string>();

            List<XElement> selected_docs = this.documentNavigator.GetAllDocuments();
            foreach (XElement xel in selected_docs)
            {
                selected_guid_docs.Add(DocumentWraper.GetGuid(xel));
            }

            return selected_guid_docs;
        }



        /// <summary>
        /// Devuelve un XML con los documentos seleccionados
        /// </summary>
        /// <returns></returns>
        public XElement GetSelectedDocuments()
        {
            // Each document is fetched from ContamaticaBR one GUID at a time on the calling
            // thread; any GUID that yields null is skipped, so the <Documents> element can hold
            // fewer children than there are GUIDs.
            List<string> selected_docs = this.GetSelectedDocumentsGUID();
            XElement result = new XElement("Documents");
            foreach (string selected_doc_guid in selected_docs)
            {
                XElement document = this.ContamaticaBR.GetXDocument(selected_doc_guid);
                if (document != null) result.Add(document);
            }
            return result;
        }

        /// <summary>
        /// Devuelve una lista con el GUID de las filas obtenidas filtradas por los criterios definidos en el control.
        /// </summary>
        /// <returns></returns>
        public List<string> GetFilteredDocumentsGUID()
        {
            // Uses only currentFilter; the export-state list is not passed here.
            return this.ContamaticaBR.GetFilteredDocumentsGUID(this.currentFilter);
        }

        public XElement GetFilteredDocuments()
        {
            return null;
        }
        /// <summary>
        /// Establece el perfil de usuario acutal.
        /// </summary>
        /// <param name="current_user_profile"></param>
        /// <returns></returns>
        public bool SetUserProfile(UserProfile current_user_profile)
        {
            this.UserProfile = current_user_profile;
            return true;
        }
        #endregion

        #region Miembros Protected

        /// <summary>
        /// Raises DataLoaded with this control as the sender.
        /// </summary>
        public virtual void OnDataLoaded(EventArgs e)
        {
            if (DataLoaded != null)
                DataLoaded(this, e);
        }
        /// <summary>
        /// Se ha producido un cambio en los documentos seleccionados.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnChangeSelectedDocuments(EventArgs e)
        {
            if (this.ChangeSelectedDocuments != null)
                this.ChangeSelectedDocuments(this, e);
        }

        /// <summary>
        /// Reads the GUIDs of the selected grid rows and starts an asynchronous "SetState" request,
        /// whose result triggers RefreshData in OnProcessFinished. With no rows selected, it shows
        /// a warning and sends nothing.
        /// </summary>
        public void SetSelectedExportState(ExportState exportState)
        {
            List<DataRow> selectedRows = this.GetGridSelectedRows();
            List<string> selectedGuids = new List<string>();
            if (selectedRows.Count == 0)
            {
                MessageBox.Show(Multilenguaje.GetString("IUNavegadocExp_ErrorDocumentNotSelected"), Multilenguaje.GetString("IUNavegadocExp_Warning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            foreach (DataRow row in selectedRows)
            {
                selectedGuids.Add(row["GUID"].ToString());
            }

            // ExportErrorDuplicateDocument is stored as Ready; every other state is passed through
            // as given.
            if (exportState == ExportState.ExportErrorDuplicateDocument)
                this.ContamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(delegate { return this.ContamaticaBR.SetExportState(selectedGuids, ExportState.Ready); }), "SetState");
            else if (exportState == ExportState.Accepted)
                this.ContamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(delegate { return this.ContamaticaBR.SetExportState(selectedGuids, ExportState.Accepted); }), "SetState");
            else
                this.ContamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(delegate { return this.ContamaticaBR.SetExportState(selectedGuids, exportState); }), "SetState");


            this.ShowProgressBar(Multilenguaje.GetString("IUNavegadocExp_Loading"));
        }


        /// <summary>
        /// Sends the GUIDs of all selected grid rows in one "MasivePDF" request; when it finishes,
        /// OnProcessFinished reloads the list.
        /// </summary>
        private void GenerateMasivelyDocuments()
        {
            List<DataRow> selectedRows = this.GetGridSelectedRows();

            List<string> selectedGuids = new List<string>();
            foreach (DataRow row in selectedRows)
            {
                selectedGuids.Add(row["GUID"].ToString());
            }

            this.ContamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(delegate { return this.ContamaticaBR.GenerateMasivelyDocuments(selectedGuids); }), "MasivePDF");
            this.ShowProgressBar(Multilenguaje.GetString(string.Empty));
        }

        /// <summary>
        /// Handles results by the id given to Invoke, so a new request id must also get a case
        /// here. Ids it does not know leave the progress indicator open. An error shows a message
        /// and still closes it.
        /// </summary>
        private void OnProcessFinished(object Result, string InvokeId, Exception Error)
        {
            bool closeProgressBar = true;
            if (Error == null)
            {
                switch (InvokeId)
                {
                    case "DocumentList":
                        XElement rs_collection = Result as XElement;
                        if (rs_collection != null)
                        {
                            // Rebinding resets the grid selection, so the saved GUID is applied
                            // again; if it is gone, the first row is selected instead.
                            OnLoadData(rs_collection);
                            this.SetSelectedDocument(this.selected_document_guid);
                        }
                        break;
                    case "GetDocument":
                        List<XElement> xdocument = Result as List<XElement>;
                        if (xdocument != null && xdocument.Count > 0)
                        {
                            // The first returned document becomes the one shown, by its GUID.
                            this.documentNavigator.PaintDocuments(xdocument, DocumentWraper.GetGuid(xdocument[0]));
                        }
                        break;
                    case "MasivePDF":
                    case "SetState":
                        // RefreshData raises onBeginProcess for the reload before this handler
                        // raises onEndProcess below.
                        RefreshData();
                        break;
                    default:
                        closeProgressBar = false;
                        break;
                }
            }
            else
            {
                MessageBox.Show(Error.Message, Multilenguaje.GetString("IUNavegadocExp_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (closeProgressBar)
            {
                this.CloseProgressBar();
            }
        }


        /// <summary>
        /// Runs both at construction and after every rebind. AddGridColumn reuses columns that
        /// already exist by name, so repeated calls change settings but add no duplicates. The
        /// column names match the DataTable columns built in OnLoadData(XElement).
        /// </summary>
        private void InitGrid()
        {
            this.FlexInvoicesHeader.DrawMode = DrawModeEnum.OwnerDraw;
            // ListBox mode allows several rows to be selected, which GetGridSelectedRows and the
            // state commands act on.
            this.FlexInvoicesHeader.SelectionMode = SelectionModeEnum.ListBox;

            this.FlexInvoicesHeader.AutoGenerateColumns = false;

            this.FlexInvoicesHeader.Styles["Normal"].BackColor = Color.FromArgb(255, 234, 241, 250);
            this.FlexInvoicesHeader.Styles["Normal"].ForeColor = SystemColors.ControlText;
            this.FlexInvoicesHeader.Styles["Normal"].Border.Style = BorderStyleEnum.Flat;
            this.FlexInvoicesHeader.Styles["Normal"].Border.Color = SystemColors.GradientInactiveCaption;
            this.FlexInvoicesHeader.Styles["Normal"].TextAlign = TextAlignEnum.CenterCenter;
            this.FlexInvoicesHeader.Rows.MinSize = 20;
            this.FlexInvoicesHeader.ExtendLastCol = false;
            this.FlexInvoicesHeader.FocusRect = FocusRectEnum.None;

            this.FlexInvoicesHeader.AllowSorting = AllowSortingEnum.Free;
            this.FlexInvoicesHeader.ShowSort = true;
            this.FlexInvoicesHeader.HighLight = HighLightEnum.Always;
            this.FlexInvoicesHeader.Styles["Highlight"].BackColor = Color.FromArgb(255, 255, 186, 16);

            // Hidden columns such as GUID keep values the code reads from the rows without showing
            // them.
            AddGridColumn("GUID", false);
            AddGridColumn("Level", false);
            AddGridColumn("EXPORT_STATE", true, TextAlignEnum.CenterCenter, string.Empty);
            AddGridColumn("Issue_Date", true, TextAlignEnum.CenterCenter, "dd/MM/yyyy");
            AddGridColumn("XmlCode", true, TextAlignEnum.LeftCenter, string.Empty);
            AddGridColumn("BatchId", true, TextAlignEnum.LeftCenter, string.Empty);
            AddGridColumn("Operation_Date", true, TextAlignEnum.CenterCenter, string.Empty);

            AddGridColumn("Responsable", false);
            AddGridColumn("Origin", true);
            AddGridColumn("OriginRule", false);
            AddGridColumn("HISTORY_STATE", true);
            AddGridColumn("CompanyCode", true);
            AddGridColumn("CODIGO_EMISOR", false);

            // "C2" formats amounts as currency with two decimals.
            AddGridColumn("TotalAmount", true, TextAlignEnum.RightCenter, "C2");
            AddGridColumn("TotalTaxAmount", true, TextAlignEnum.RightCenter, "C2");
            AddGridColumn("TotalRetencionIRPF", true, TextAlignEnum.RightCenter, "C2");
            AddGridColumn("TotalExpensesAmount", true, TextAlignEnum.RightCenter, "C2");

            // These fixed widths override the widths AutoSizeCols sets just before InitGrid is
            // called again.
            this.FlexInvoicesHeader.Cols["EXPORT_STATE"].Width = 25;
            this.FlexInvoicesHeader.Cols["Issue_Date"].Width = 100;
            this.FlexInvoicesHeader.Cols["XmlCode"].Width = 45;
            this.FlexInvoicesHeader.Cols["BatchId"].Width = 45;
            this.FlexInvoicesHeader.Cols["Operation_Date"].Width = 65;

            this.FlexInvoicesHeader.Cols["Origin"].Width = 100;
            this.FlexInvoicesHeader.Cols["HISTORY_STATE"].Width = 100;
            this.FlexInvoicesHeader.Cols["CompanyCode"].Width = 70;
            this.FlexInvoicesHeader.Cols["TotalAmount"].Width = 60;
            this.FlexInvoicesHeader.Cols["TotalTaxAmount"].Width = 50;
            this.FlexInvoicesHeader.Cols["TotalRetencionIRPF"].Width = 50;
            this.FlexInvoicesHeader.Cols["TotalExpensesAmount"].Width = 60;

            // Moves BatchId to column index 5 on every InitGrid call.
            this.FlexInvoicesHeader.Cols["BatchId"].Move(5);

        }

        private void AddGridColumn(string rowName, bool Visibility)
        {
            AddGridColumn(rowName, Visibility, TextAlignEnum.LeftCenter, string.Empty);
        }

        private void AddGridColumn(string rowName, bool Visibility, TextAlignEnum alignment, string format)
        {
            // Looks the column up by name first, so a second call updates the existing column.
            Column lColumn = this.FlexInvoicesHeader.Cols[rowName];
            if (lColumn == null)
            {
                lColumn = this.FlexInvoicesHeader.Cols.Add();
            }

            lColumn.Name = rowName;
            // The caption key is built from the name, for example "TotalAmount" gives
            // "IUNavegadocExp_Header_TotalAmount".
            lColumn.Caption = Multilenguaje.GetString(string.Format("IUNavegadocExp_Header_{0}", rowName));
            lColumn.AllowDragging = lColumn.AllowEditing = lColumn.AllowMerging = false;
            lColumn.Visible = Visibility;
            lColumn.TextAlign = alignment;
            lColumn.Format = format;
        }

        /// <summary>
        /// Requests the list with the currentFilter and exportStateFilterControl fields, not with
        /// the arguments, and tags the request "DocumentList".
        /// </summary>
        private void OnLoadData(XElement filter, List<ExportState> exportStateFilterControl)
        {
            this.ContamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(() => this.ContamaticaBR.GetDocumentListByFilter(this.currentFilter, this.exportStateFilterControl)), "DocumentList");
            this.ShowProgressBar(Multilenguaje.GetString("IUNavegadocExp_Loading"));
        }

        /// <summary>
        /// Copies the XML rows into a typed table and binds it to the grid, so dates and amounts
        /// sort and format by type rather than as text.
        /// </summary>
        private bool OnLoadData(XElement xel)
        {
            DataTable header = new DataTable();
            header.Columns.Add("GUID", typeof(string));
            header.Columns.Add("Level", typeof(string));
            header.Columns.Add("EXPORT_STATE", typeof(string));
            header.Columns.Add("Issue_Date", typeof(DateTime));
            header.Columns.Add("XmlCode", typeof(string));
            header.Columns.Add("BatchId", typeof(string));
            header.Columns.Add("Operation_Date", typeof(DateTime));
            header.Columns.Add("Responsable", typeof(string));
            header.Columns.Add("Origin", typeof(string));
            header.Columns.Add("OriginRule", typeof(string));
            header.Columns.Add("HISTORY_STATE", typeof(string));
            header.Columns.Add("CompanyCode", typeof(string));
            header.Columns.Add("CODIGO_EMISOR", typeof(string));
            header.Columns.Add("TotalAmount", typeof(decimal));
            header.Columns.Add("TotalTaxAmount", typeof(decimal));
            header.Columns.Add("TotalRetencionIRPF", typeof(decimal));
            header.Columns.Add("TotalExpensesAmount", typeof(decimal));
            Elredor.NavegaDoc.Utils.Utils.XElementToDataTable(xel, header);

            // The handler is detached so that rebinding the grid does not reach
            // NotifySelectedDocument and clear the remembered GUID; the GUID is saved here and
            // written back after the handler is attached again.
            this.FlexInvoicesHeader.SelChange -= OnSelChangeDocumentsHeader;
            string selectedGuid = this.selected_document_guid;
            this.FlexInvoicesHeader.DataSource = header;
            this.FlexInvoicesHeader.AutoSizeCols();
            this.InitGrid();
            this.FlexInvoicesHeader.SelChange += OnSelChangeDocumentsHeader;
            this.selected_document_guid = selectedGuid;
            return true;
        }

        /// <summary>
        /// Collects the GUIDs of the selected rows and passes them to the viewer loader.
        /// selected_document_guid ends up as the last row in the list: with rows A and B selected,
        /// it is B and the list is [A, B]. With no selection it becomes null and an empty list is
        /// sent.
        /// </summary>
        private void NotifySelectedDocument()
        {
            List<string> selectedGuids = new List<string>();
            List<DataRow> selectedRows = this.GetGridSelectedRows();
            if (selectedRows.Count == 0)
            {
                this.selected_document_guid = null;
            }

            foreach (DataRow row in selectedRows)
            {
                string documentGuid = (string)row["GUID"];
                this.selected_document_guid = documentGuid;
                selectedGuids.Add(documentGuid);
            }

            this.OnLoadData(selectedGuids);
        }

        /// <summary>
        /// Reloads only when the set shown would change: the viewer showing [A, B] with [B, A]
        /// requested loads nothing, while [A] forces a reload. Order is ignored, and the check
        /// counts GUIDs without removing duplicates.
        /// </summary>
        private void OnLoadData(List<string> guid_to_paint)
        {
            bool load_guids = false;
            List<XElement> painted_documents = this.documentNavigator.GetAllDocuments();

            if (painted_documents.Count == guid_to_paint.Count)
            {
                List<string> painted_guids = new List<string>();
                foreach (XElement x in painted_documents) painted_guids.Add(DocumentWraper.GetGuid(x));

                foreach (string guid in guid_to_paint)
                {
                    if (!painted_guids.Contains(guid))
                    {
                        load_guids = true;
                        break;
                    }
                }
            }
            else
            {
                load_guids = true;
            }


            if (load_guids)
            {
            // The viewer is cleared before the "GetDocument" request so old documents are not
            // shown while the new ones load.
            this.documentNavigator.Clean();
            this.ContamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(() => this.ContamaticaBR.GetDocumentsById(guid_to_paint)), "GetDocument");
                this.ShowProgressBar(Multilenguaje.GetString("IUNavegadocExp_Loading"));
            }
        }

        private void OnSelChangeDocumentsHeader(object sender, EventArgs e)
        {
            NotifySelectedDocument();
        }

        private void OnMouseUpDocumentsHeader(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The menu opens at the mouse position relative to the grid.
                this.c1ContextMenu.ShowContextMenu(sender as Control, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Dispatches on the command Name given in CreateCustomizedPopup; the ifs are independent,
        /// so each click is checked against every name.
        /// </summary>
        private void OnContextMenuCommandClick(object sender, ClickEventArgs e)
        {
            C1.Win.C1Command.C1Command command = (C1.Win.C1Command.C1Command)sender;
            if (command.Name == ExportState.Accepted.ToString())
            {
                this.SetSelectedExportState(ExportState.Accepted);
            }


            if (command.Name == ExportState.Pending.ToString())
            {
                this.SetSelectedExportState(ExportState.Pending);
            }


            if (command.Name == ExportState.ExportedOk.ToString())
            {
                this.SetSelectedExportState(ExportState.ExportedOk);
            }

            if (command.Name == "ACCEPT_INVOICES")
            {
                this.GenerateMasivelyDocuments();
            }


            if (command.Name == "RefreshLists")
            {
                this.RefreshData();
                // Besides reloading the grid, asks CompanyPeriodBR for document counters under the
                // id "CompanyPeriodFilter".
                this.RefreshFilter();
            }
        }

        private void RefreshFilter()
        {
            this.CompanyPeriodBR.Invoke(new AsyncInvoker.MethodInvoker(() => this.CompanyPeriodBR.GetDocuemntsCounters()), "CompanyPeriodFilter");
        }

        /// <summary>
        /// Devuelve las filas seleccionadas del grid.
        /// </summary>
        /// <returns></returns>
        public List<DataRow> GetGridSelectedRows()
        {
            // When the grid reports no selected rows, it falls back to the cursor row RowSel. The
            // header row has no DataSource, so a cursor there yields an empty list. Rows without a
            // bound DataRowView are skipped.
            List<DataRow> rows = new List<DataRow>();
            if (this.FlexInvoicesHeader.Rows.Selected.Count == 0)
            {
                if (this.FlexInvoicesHeader.RowSel >= 0)
                {
                    DataRowView rowView = (DataRowView)this.FlexInvoicesHeader.Rows[this.FlexInvoicesHeader.RowSel].DataSource;
                    if (rowView != null)
                        rows.Add(rowView.Row);
                }

            }
            else
            {
                foreach (Row row in this.FlexInvoicesHeader.Rows.Selected)
                {
                    if (row.DataSource != null)
                        rows.Add(((DataRowView)row.DataSource).Row);
                }
            }
            return rows;
        }

        /// <summary>
        /// Turns the EXPORT_STATE text into an icon in data rows; row 0 keeps its header text.
        /// Every other column is reset to normal display.
        /// </summary>
        private void OwnerDrawExportState(object sender, OwnerDrawCellEventArgs e)
        {
            C1FlexGrid grid = (C1FlexGrid)sender;
            if (grid.Cols[e.Col].Name == "EXPORT_STATE")
            {
                if (e.Row > 0)
                {
                    e.Style.ImageAlign = ImageAlignEnum.CenterCenter;
                    e.Style.Display = DisplayEnum.ImageOnly;

                    // The cell text must be an ExportState name, such as "Accepted".
                    // Enum.IsDefined with a string matches names case-sensitively, so "accepted"
                    // or a numeric "1" falls back to the default icon. Defined states other than
                    // the three handled get no image set here.
                    if (Enum.IsDefined(typeof(ExportState), e.Text))
                    {

                        ExportState x = (ExportState)Enum.Parse(typeof(ExportState), e.Text);
                        switch (x)
                        {
                            case ExportState.Pending:
                                e.Image = Resources.pulgar_arriba;
                                break;
                            case ExportState.Accepted:
                                e.Image = Resources.correcto_16;
                                break;
                            case ExportState.ExportedOk:
                                e.Image = Resources.Error16;
                                break;
                        }
                    }
                    else
                    {
                        e.Image = Resources.pulgar_arriba;
                    }
                }
            }
            else
            {
                e.Style.Display = DisplayEnum.Normal;
            }
        }

        /// <summary>
        /// Results can arrive on a worker thread, and grid or viewer calls must run on the UI
        /// thread, so the call is passed through Control.Invoke when needed.
        /// </summary>
        private void OnContamaticaBR_ProcessFinish(AsyncInvokerEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Windows.Forms.MethodInvoker(() => this.OnProcessFinished(e.Result, e.InvokeId, e.Error)));
                return;
            }

            this.OnProcessFinished(e.Result, e.InvokeId, e.Error);
        }

        #region progress_bar_utils
        /// <summary>
        /// Raises onEndProcess only if the host has subscribed.
        /// </summary>
        public void CloseProgressBar()
        {
            if (this.onEndProcess != null)
                this.onEndProcess(this);
        }

        public void ShowProgressBar(string title)
        {
            if (this.onBeginProcess != null)
                this.onBeginProcess(this, title);
        }

        /// <summary>
        /// Raises onBeginProcess with an empty title.
        /// </summary>
        public void ShowProgressBar()
        {
            this.ShowProgressBar(string.Empty);
        }
        #endregion

        /// <summary>
        /// Opens the import-error dialog only when the current filter carries company-period info.
        /// Without an ImportInfo element, the count passed to the dialog stays 0; when ImportInfo
        /// is present, it must have a totalWithErrors attribute holding an integer. The list is
        /// reloaded only if the dialog returns OK, and the dialog is disposed either way.
        /// </summary>
        public void ProcessImportingErrors()
        {
            int totalWithErrors = 0;
            XElement filter = this.currentFilter;
            if (filter != null)
            {
                XElement CompanyPeriodInfo = FiltersHelper.GetCompanyPeriodInfo(filter);
                if (CompanyPeriodInfo != null)
                {
                    XElement importInfo = CompanyPeriodInfo.Element("ImportInfo");
                    if (importInfo != null)
                    {
                        totalWithErrors = Convert.ToInt32(importInfo.Attribute("totalWithErrors").Value);
                    }

                    FrmImportError frmImport = new FrmImportError(this.ContamaticaBR, totalWithErrors);
                    if (frmImport.ShowDialog() == DialogResult.OK)
                    {
                        this.RefreshData();
                    }

                    frmImport.Dispose();
                }
            }
        }

        #endregion
    }
}
