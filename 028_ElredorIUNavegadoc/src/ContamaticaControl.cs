/*
 * Runs the Contamatica document workflow in a split panel, with a filter tree on the left and, on
 * the right, one box control per Contamatica status (prepared, processing, processed, exported).
 * The box shown is picked from the ESTADO_CONTAMATICA attribute of the filter's first box node.
 * Boxes are built lazily and cached by status name, and their begin/end notifications are
 * forwarded through this control's onBeginProcess/onEndProcess. Long operations are queued on the
 * ContamaticaBR under a string id; its ProcessFinish event is marshalled to the UI thread, where
 * that id decides whether the view is refreshed. When the batch manager reports a finished batch,
 * the results are imported document by document under a batch lock, along an OCR path or a
 * per-document path chosen from the batch's period data.
 */
namespace Elredor.IUNavegadoc
{
    using C1.Win.C1Command;
    using Elredor.Common.Controls;
    using Elredor.ContamaticaUtils;
    using Elredor.Import_Export;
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
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Este control se encarga de gestionar todos los aspectos relacionados con la gestion de los contadores y los documentos enviados o que se van a enviar al servidor de contamatica
    /// </summary>
    public partial class ContamaticaControl : CollapsablePanelContainer, INavegable, INavegaDocControl
    {
        #region Attributes

        private System.ComponentModel.IContainer components = null;
        private CollapsableSplitter collapsableSplitter;
        /// <summary>
        ///  Este control representa el arbol de filtrado para los documentos contamatica
        /// </summary>
        private ContamaticaFilter contamaticaFilter;
        /// <summary>
        /// Backing delegate for onBeginProcess. It is raised with a localized message when this
        /// control or one of its boxes starts work.
        /// </summary>
        private BeginProcess beginProcess;
        /// <summary>
        /// Backing delegate for onEndProcess. It is raised when a queued operation finishes, when a
        /// box reports completion or when a batch import ends.
        /// </summary>
        private EndProcess endProcess;
        private Session userSession;
        private ContamaticaBR contamaticaBR;
        private CompanyPeriodBR companyPeriodBR;
		private ContabilizadorQDocs contabilizadorQDocsBR;
        /// <summary>
        /// Cache of box controls keyed by the status enum name; for example, the PROCESSED box is
        /// stored under "PROCESSED". Each status has at most one box, and
        /// BuildNewFilterControlsForPath throws if asked to build a key that already exists.
        /// </summary>
        private Dictionary<string, IboxContamatica> boxContamaticaDictionary;
		/// <summary>
		/// Source of finished-batch notifications and of result files. It is also handed to the
		/// processing and validation boxes at the moment they are built.
		/// </summary>
		private IBatchManager batchManager;
		/// <summary>
		/// While false, filter changes still swap the visible box but do not push the filter into
		/// it, and RefreshData does nothing.
		/// </summary>
		private bool activated;
		private NavegadocProfile appProfile;
        private UserProfile currentUserProfile;
        private EventHandler onChangeFilter;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor por defecto
        /// No debe utilizarse ya que solo sirve para que el diseñador pueda mostrar el control, en este caso se muestra una excepción
        /// </summary>
        public ContamaticaControl()
            : base()
        {
            InitializeComponent();
            

            // Only the designer may use this constructor; at run time it throws after the visual
            // tree has been built.
            if (DesignMode == false) throw new Exception("No se puede abrir el control ya que el contructor por defecto no es valido");
        }
        /// <summary>
        /// Constructor principal
        /// </summary>
        /// <param name="contamatica_br">Regla de negocio contamatica</param>
        /// <param name="contabilizador_qdocs_business_rule">Regla de negocio para decomponer el cpip de respuesta para poder importar los resultados en elredor </param>
        /// <param name="companyperiod_br">Regla de negocio para gestionar los filtros propios de empresa / ejercicio / periodos </param>
        /// <param name="userSession">Abstraccion del usuario elredor </param>
        public ContamaticaControl(ContamaticaBR contamatica_br, ContabilizadorQDocs contabilizador_qdocs_business_rule, CompanyPeriodBR companyperiod_br, Session userSession, NavegadocProfile appProfile)
            : base()
        {
            InitializeComponent();

            this.userSession = userSession;

            currentUserProfile = null;

            // Cleared before SetWorkingBussinesRule runs, so that method finds no previous rule to
            // unsubscribe from.
            contamaticaBR = null;
            batchManager = null;
            boxContamaticaDictionary = new Dictionary<string, IboxContamatica>();

            // Every change in the filter tree goes through HandleRefreshFilters, which switches
            // the visible box and re-raises ChangeFilter.
            contamaticaFilter.ChangeFilter += new EventHandler(HandleRefreshFilters);

            activated = false;

            SetWorkingBussinesRule(contamatica_br);

            this.companyPeriodBR = companyperiod_br;
            // The filter tree receives the same company/period rule that is later passed to the
            // validation and exported boxes.
            this.contamaticaFilter.SetWorkingBR(companyperiod_br);
            
            this.contabilizadorQDocsBR = contabilizador_qdocs_business_rule;

            this.appProfile = appProfile;
        }
        #endregion

        #region Destructors

        /// <summary>
        /// Libera los recursos del control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();                
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Metodo que inicializa los componentes visuales de la clase
        /// </summary>
        private void InitializeComponent()
        {
            this.collapsableSplitter = new Elredor.Common.Controls.CollapsableSplitter();
            this.contamaticaFilter = new ContamaticaFilter();
            this.panelContent.SuspendLayout();
            this.collapsableSplitter.Panel1.SuspendLayout();
            this.collapsableSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.collapsableSplitter);
            this.panelContent.Size = new System.Drawing.Size(1200, 674);
            // 
            // collapsableSplitter
            // 
            this.collapsableSplitter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.collapsableSplitter.Location = new System.Drawing.Point(0, 0);
            this.collapsableSplitter.Name = "collapsableSplitter";
            // 
            // collapsableSplitter.Panel1
            // 
            this.collapsableSplitter.Panel1.Controls.Add(this.contamaticaFilter);
            this.collapsableSplitter.Size = new System.Drawing.Size(1200, 674);
            this.collapsableSplitter.SplitterDistance = 260;
            this.collapsableSplitter.SplitterWidth = 3;
            this.collapsableSplitter.TabIndex = 1;
            // 
            // contamaticaFilter
            // 
            this.contamaticaFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.contamaticaFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contamaticaFilter.Location = new System.Drawing.Point(0, 0);
            this.contamaticaFilter.Name = "contamaticaFilter";
            this.contamaticaFilter.Size = new System.Drawing.Size(260, 674);
            this.contamaticaFilter.TabIndex = 0;
            // 
            // Contamatica
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ContamaticaControl";
            this.Size = new System.Drawing.Size(1200, 700);
            this.panelContent.ResumeLayout(false);
            this.collapsableSplitter.Panel1.ResumeLayout(false);
            this.collapsableSplitter.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Indica que la llamada asincrona ha comenzado
        /// </summary>
        public event BeginProcess onBeginProcess
        {
            // The custom accessors keep the delegate in a field, so the control can null-check it
            // and raise it directly.
            add
            {
                beginProcess = (BeginProcess)Delegate.Combine(beginProcess, value);
            }
            remove
            {
                beginProcess = (BeginProcess)Delegate.Remove(beginProcess, value);
            }
        }
        /// <summary>
        /// Indica que la llamada asincrona ha terminado
        /// </summary>
        public event EndProcess onEndProcess
        {
            add
            {
                endProcess = (EndProcess)Delegate.Combine(endProcess, value);
            }
            remove
            {
                endProcess = (EndProcess)Delegate.Remove(endProcess, value);
            }
        }

		/// <summary>
		/// Detaches the previous manager's CambioLote handler, so a finished batch is not imported
		/// once per manager. A null argument leaves the current manager in place, and the method
		/// returns true in every case. Boxes built earlier keep the manager they were created with,
		/// so call this before the processing or validation boxes are built.
		/// </summary>
		public bool UseBatchManager(IBatchManager new_batch_manager)
        {
            if (new_batch_manager != null)
            {
                if (batchManager != null)
                {
                    batchManager.CambioLote -= ManejadorDeEventosLoteCambioLote;
                }
                batchManager = new_batch_manager;
                batchManager.CambioLote += ManejadorDeEventosLoteCambioLote;
            }

            return true;
        }

        /// <summary>
        /// Localized title, looked up by resource key.
        /// </summary>
        public string GetTitleBar()
        {
            return Multilenguaje.Multilenguaje.GetString("MensajeDocumentosContamatica");
        }
		/// <summary>
		/// Only one instance of this control is allowed at a time.
		/// </summary>
		public bool CanHaveMultipleInstances()
        {
            return false;
        }
		public bool CanCloseNow()
        {
            return true;
        }
		/// <summary>
		/// Activating pushes the current filter into the current box through RefreshData;
		/// deactivating only stops later filter pushes.
		/// </summary>
		public void SetActive(bool is_active)
        {
            activated = is_active;
            if (activated)
            {
                RefreshData();
            }
        }
		public event EventHandler ChangeFilter
        {
            add
            {
                onChangeFilter = (EventHandler)Delegate.Combine(onChangeFilter, value);
            }
            remove
            {
                onChangeFilter = (EventHandler)Delegate.Remove(onChangeFilter, value);
            }
        }
        /// <summary>
        /// The filter state is owned by the tree. A filter read here can be fed back through
        /// SetFilterValues.
        /// </summary>
        public XElement GetCurrentFilter()
        {
            return contamaticaFilter.GetCurrentFilter();
        }
		public bool SetFilterValues(XElement filter_values)
        {
            return contamaticaFilter.SetFilterValues(filter_values);
        }
        /// <summary>
        /// The selection comes from the box for the status in the current filter. When that status
        /// maps to no box (UNKNOWN or an unhandled status), an empty list is returned instead of
        /// null.
        /// </summary>
        public List<string> GetCurrentSelectedDocumentGUIDs()
        {
            List<string> documents = null;
            IboxContamatica imagenActual = GetCurrentbox();
            if (imagenActual != null)
            {
                documents = imagenActual.GetSelectedDocumentsGUID();
            }
            else
            {
                documents = new List<string>();
            }
            return documents;
        }
        /// <summary>
        /// Returns false when inactive or when no box exists for the current status; otherwise it
        /// returns what the box's SetFilter reports. GetCurrentbox may build the box here, but only
        /// ApplyFilterToBox places it on screen.
        /// </summary>
        public bool RefreshData()
        {
            bool result = false;
            if (activated)
            {
                IboxContamatica buzon = GetCurrentbox();
                if (buzon != null)
                {
                    XElement filter = GetCurrentFilter();
                    result = buzon.SetFilter(filter);

                }
            }
            return result;
        }
        /// <summary>
        /// The profile is only stored here. Boxes built afterwards receive it, and batch imports
        /// read it to build the Contamatica options, so an import fails without it.
        /// </summary>
        public bool SetUserProfile(UserProfile current_user_profile)
        {
            currentUserProfile = current_user_profile;
            return true;
        }

        /// <summary>
        /// The delegate is copied to a local, so a subscriber removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        public virtual void OnChangeFilter(EventArgs e)
        {
            EventHandler handler = onChangeFilter;
			if (handler != null)
				handler(this, e);
        }

        /// <summary>
        /// Excluye los documentos seleccionados del flujo contamatica de manera asincrona
        /// </summary>
        /// <param name="exportState">Estado de exportacion para los documentos seleccionados</param>
        public void ExcludeSelectedDocumentsFromContamaticaFlow(DocumentEnums.ExportState exportState)
        {
            // When the processing box is the selected status, exclusion is refused without any
            // message.
            DocumentEnums.ContamaticaStatus buzon = GetSelectedContamaticaFilter();
            if (buzon != DocumentEnums.ContamaticaStatus.PROCESSING)
            {
                List<string> documents = GetCurrentSelectedDocumentGUIDs();

                // An empty selection returns before anything is queued, so neither onBeginProcess
                // nor the later completion handling fires.
                if (documents.Count == 0)
                    return;

                // The id string must match a case in HandleProcessContamaticaFinish, which
                // refreshes the box when the rule reports completion. beginProcess is raised after
                // queuing, on the calling thread.
                contamaticaBR.Invoke(delegate { ChangeContamaticaState(exportState, documents); return null; }, "ExcludeSelectedDocumentsFromContamaticaFlow");
                if (beginProcess != null)
                    beginProcess(this, Multilenguaje.Multilenguaje.GetString("MensajePreparandoEnvio"));
            }
        }
        public void AddDocumentsToContamaticaFlow(List<string> documents_guids_list)
        {
            // Follows the same pattern as the exclusion: an empty list returns at once; otherwise
            // the work is queued under an id that triggers a refresh on completion.
            if (documents_guids_list.Count == 0)
                return;

            contamaticaBR.Invoke(delegate { AddDocumentsToContamatica(documents_guids_list); return null; }, "AddDocumentsToContamaticaFlow");
			if (beginProcess != null)
				beginProcess(this, Multilenguaje.Multilenguaje.GetString("MensajePreparandoEnvio"));
        }
        /// <summary>
        /// Unlike the list overload, there is no emptiness check: the filter and document type go
        /// to the queued call as they are, and the method returns true.
        /// </summary>
        public bool AddDocumentsToContamaticaFlow(XElement filters, string document_type)
        {
            contamaticaBR.Invoke(delegate { AddDocumentsToContamatica(filters, document_type); return null; }, "AddDocumentsToContamaticaFlow");
        	if (beginProcess != null)
				beginProcess(this, Multilenguaje.Multilenguaje.GetString("MensajePreparandoEnvio"));
            return true;
        }
        /// <summary>
        /// Solicitar el envio de todos los documentos añadidos a contamatica a servidor contamatica
        /// </summary>
        public bool SendAllDocumentsToContamaticaServer(string document_type)
        {
            // The GUIDs come from the business rule applied to the current tree filter, not from
            // the on-screen selection. They are sent through the processing box, and its result is
            // not passed back.
            XElement filter = GetCurrentFilter();

            List<string> documents_in_server = contamaticaBR.GetEff2GUIDFromFilter(filter, document_type, "");

			SendSelectedDocumentsToContamaticaServer(documents_in_server);

            return true;
        }
        public bool SendNonClassifiedDocumentsToSever(List<string> documents)
        {
            // The processing box is built on first use if needed. It is reached through an as
            // cast, so PROCESSING must keep mapping to BoxContamaticaProcessing in
            // BuildNewFilterControlsForPath.
            IboxContamatica buzon = FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus.PROCESSING);
            BoxContamaticaProcessing processingBox = buzon as BoxContamaticaProcessing;
            processingBox.CreateDocumentsAndSendToContamaticaServer(documents, userSession);
            return true;
        }
        public bool SendNonClassifiedDocumentsToSeverAndJoinPages(List<string> documents, XElement context_data, string eff2Type)
        {
            IboxContamatica buzon = FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus.PROCESSING);
            BoxContamaticaProcessing processingBox = buzon as BoxContamaticaProcessing;
            // Same flow as SendNonClassifiedDocumentsToSever, except that the processing box also
            // joins pages before sending.
            processingBox.CreateDocumentsJoinPagesAndSendToContamaticaServer(documents, userSession);
            return true;
        }
		public bool SendSelectedDocumentsToContamatica()
        {
            bool result = false;

            // The selection is read from the prepared box, while sending goes through the
            // processing box. Both are built on demand, so this works even if neither has been
            // shown.
            IboxContamatica ejercicios = FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus.PREPARED);
            IboxContamatica processing = FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus.PROCESSING);
            BoxContamaticaProcessing processingBox = processing as BoxContamaticaProcessing;
            if (processingBox != null && ejercicios != null)
            {
                List<string> elements_in_ejercicios = ejercicios.GetSelectedDocumentsGUID();
				processingBox.SendToContamatica(elements_in_ejercicios, userSession);
            }
            return result;
        }
        /// <summary>
        /// Atiende el fin de un proceso asincrono en el hilo de la interfaz
        /// </summary>
        /// <param name="e"></param>
        private void ManejadorDeEventosLoteProcesadoContamatica(AsyncInvokerEventArgs e)
        {
            // Completion may arrive on a worker thread. Invoke re-enters this method on the UI
            // thread, so HandleProcessContamaticaFinish only runs where it can touch controls and
            // show message boxes.
            if (InvokeRequired)
            {
                MethodInvoker d = delegate { this.ManejadorDeEventosLoteProcesadoContamatica(e); };
                Invoke(d);
            }
            else
            {
                this.HandleProcessContamaticaFinish(e.Result, e.InvokeId, e.Error);
            }
        }
		public bool SendSelectedDocumentsToContamaticaServer(List<string> documentsGUID)
        {
			IboxContamatica buzon = FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus.PROCESSING);
			BoxContamaticaProcessing processingBox = buzon as BoxContamaticaProcessing;
			// Returns the processing box's own result.
			return processingBox.SendToContamatica(documentsGUID, userSession);
        }

		public void ProcessImportingErrors()
		{
			// Builds the exported box if it is missing before asking it to handle import errors.
			IboxContamatica buzon = FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus.EXPORTED);
			BoxContamaticaExported exportedBox = buzon as BoxContamaticaExported;
			exportedBox.ProcessImportingErrors();
		}

		public void RefreshFilters()
        {
            contamaticaFilter.RefreshFilters();
        }
        /// <summary>
        /// The counters XML is passed straight to the filter tree.
        /// </summary>
        public void SetCountersData(XElement counters_data)
        {
            contamaticaFilter.SetCompanyPeriodCounters(counters_data);
        }

		/// <summary>
		/// contamatica_br must not be null, because it is subscribed to at once. Detaching from the
		/// previous rule first keeps a single completion handler; cached boxes keep the rule they
		/// were given when built.
		/// </summary>
		public bool SetWorkingBussinesRule(ContamaticaBR contamatica_br)
        {
            if (contamaticaBR != null)
            {
				contamaticaBR.ProcessFinish -= ManejadorDeEventosFinProcesoContamatica;
            }

			contamaticaBR = contamatica_br;
			contamaticaBR.ProcessFinish += ManejadorDeEventosFinProcesoContamatica;

            return true;
        }
		/// <summary>
		/// Imports the results of a finished batch. A handler exception from onBeginProcess is
		/// swallowed so a failing listener cannot stop the import. The batch stays locked for the
		/// whole import and is unlocked in finally. onEndProcess follows the finally block, so it
		/// is raised only when no exception escapes.
		/// </summary>
		private void ManejadorDeEventosLoteProcesadoContamatica(string guidLote, DataRow[] documentosConResultadoOK, DataRow[] documentosConResultadoERROR)
        {
            if (beginProcess != null)
            {
                try
                {
                    beginProcess(this, Multilenguaje.Multilenguaje.GetString("MensajeImportandoResultados"));
                }
                catch { }
            }

            // The returned FileStream is the lock handle and must reach UnLockBatch.
            FileStream lockFile = contamaticaBR.LockBatch(guidLote);
            try
            {
            this.contamaticaBR.WriteLog(string.Format("Se comienza a importar el lote del servidor de contamatica Guid -> {0}" + Environment.NewLine, guidLote));
            DataRow documentosDataEj = null;
            try
            {

                // Needs SetUserProfile to have been called. An exception before the period is read
                // sends the whole batch to the OCR import path; one raised later is logged and the
                // rows not yet processed stay in progress for the recovery of downloaded batches.
                ContamaticaUserProfileOptions cpo = new ContamaticaUserProfileOptions(this.currentUserProfile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));

                int ejercicio = 0;
                // A null row means no period is recorded for the batch, which sends the batch down
                // the OCR import path below.
                documentosDataEj = contamaticaBR.GetEjercicioDataFromGUIDBatch(guidLote);

                if (documentosDataEj != null)
                {
                    // The period id read from the row is the key used for the accounting cache
                    // below.
                    ejercicio = Convert.ToInt32(documentosDataEj[CompanyPeriodBR.PERIOD_BD_COL_ID]);
                    // The period's import origin chooses the path. OCR_CONTAMATICA re-reads each
                    // result file from the batch; any other origin processes each document through
                    // ProcessContamaticaResult.
                    NavegaDocEnums.TipoOrigenImportacion eDocumentosTipoOrigen = ObtenerTipoOrigenDocumentosFromPeriod(documentosDataEj);

                    if (eDocumentosTipoOrigen == NavegaDocEnums.TipoOrigenImportacion.OCR_CONTAMATICA)
                    {
                        this.contamaticaBR.WriteLog(string.Format("Importando lote de documento OCR Contamatica -> {0}" + Environment.NewLine, guidLote));
                        ImportarResultadosLoteOCRContamatica(guidLote, documentosConResultadoOK, documentosConResultadoERROR);
                    }
                    else
                    {
                        if (eDocumentosTipoOrigen == NavegaDocEnums.TipoOrigenImportacion.APLICACION_CONTABLE)
                        {
                            // For documents that come from an accounting application, the cached
                            // accounting data for this period is cleared before results are
                            // applied; for example, period 12 clears the cache entry for "12".
                            this.contamaticaBR.ClearAccountingDataCache(ejercicio.ToString());
                        }

                        // OK rows and ERROR rows go through the identical call, with the OK rows
                        // first.
                        foreach (DataRow documentoResultadoOK in documentosConResultadoOK)
                        {
                            string guidDocumento = (string)documentoResultadoOK["Documents_GUID"];
                            this.contamaticaBR.WriteLog(string.Format("Se comienza a procesar el resultado del documento Contamatica Documents_GUID -> {0} Lote_GUID-> {1}" + Environment.NewLine, guidDocumento, guidLote));
                            this.contamaticaBR.ProcessContamaticaResult(guidLote, guidDocumento, documentosDataEj, cpo, userSession.User);
                            this.contamaticaBR.WriteLog(string.Format("Se finaliza el procesamiento del  documento Contamatica Documents_GUID -> {0} Lote_GUID-> {1}" + Environment.NewLine, guidDocumento, guidLote));
                        }

                        foreach (DataRow documentoResultadoERROR in documentosConResultadoERROR)
                        {
                            string guidDocumento = (string)documentoResultadoERROR["Documents_GUID"];
                            this.contamaticaBR.WriteLog(string.Format("Se comienza a procesar el resultado del documento Contamatica Documents_GUID -> {0} Lote_GUID-> {1}" + Environment.NewLine, guidDocumento, guidLote));
                            this.contamaticaBR.ProcessContamaticaResult(guidLote, guidDocumento, documentosDataEj, cpo, userSession.User);
                            this.contamaticaBR.WriteLog(string.Format("Se finaliza el procesamiento del  documento Contamatica Documents_GUID -> {0} Lote_GUID-> {1}" + Environment.NewLine, guidDocumento, guidLote));
                        }
                    }
                }
                else
                {
                    this.contamaticaBR.WriteLog(string.Format("No se ha encontrado el periodo del lote Lote_GUID-> {0}" + Environment.NewLine, guidLote));
                    ImportarResultadosLoteOCRContamatica(guidLote, documentosConResultadoOK, documentosConResultadoERROR);
                }
            }
            catch (Exception ex)
            {
                this.contamaticaBR.WriteLog(ex);
                if (documentosDataEj == null)
                    ImportarResultadosLoteOCRContamatica(guidLote, documentosConResultadoOK, documentosConResultadoERROR);
            }

            // Statistics are recorded whether or not the import failed, with a null period row if
            // none was found. For example, 3 OK rows and 2 ERROR rows pass totals of 5, 3 and 2.
            this.contamaticaBR.GenerateRecivedOCRStadistics(documentosDataEj, guidLote, documentosConResultadoOK.Length + documentosConResultadoERROR.Length, documentosConResultadoOK.Length, documentosConResultadoERROR.Length);

            this.contamaticaBR.WriteLog(string.Format("Finalizada la importacion del lote Guid-> {0}" + Environment.NewLine, guidLote));
            }
            finally
            {
                contamaticaBR.UnLockBatch(lockFile);
            }

            if (endProcess != null)
            {
                endProcess(this);
            }
        }
		/// <summary>
		/// Treats OK and ERROR rows alike: each row's result file is fetched from the finished
		/// batch, parsed and stored with status PROCESSED. This needs both the batch manager and
		/// the user profile to be set.
		/// </summary>
		private void ImportarResultadosLoteOCRContamatica(string guidLote, DataRow[] documentosConResultadoOK, DataRow[] documentosConResultadoERROR)
		{
			List<DataRow> todosLosDocumentos = new List<DataRow>();
			todosLosDocumentos.AddRange(documentosConResultadoOK);
			todosLosDocumentos.AddRange(documentosConResultadoERROR);

			foreach (DataRow documentoResultado in todosLosDocumentos)
			{
				string guidDocumento = (string)documentoResultado["Documents_GUID"];
				// For example, document GUID abc maps to result file abc.eff2o.xml inside the
				// batch.
				string nombreFicheroResultado = string.Format("{0}.eff2o.xml", guidDocumento);
				MemoryStream cpipResultados = new MemoryStream();
				batchManager.ObtenerFicheroDeLoteTerminado(guidLote, nombreFicheroResultado, cpipResultados);
				// The batch manager writes into the stream, which leaves the position after the
				// data. Rewinding lets the XML reader start at the first byte.
				cpipResultados.Seek(0, SeekOrigin.Begin);
				XElement cpip = XElement.Load(XmlReader.Create(cpipResultados));
				cpipResultados.Close();
				cpipResultados.Dispose();
                // The options are rebuilt from the user profile for each document.
                ContamaticaUserProfileOptions cpo = new ContamaticaUserProfileOptions(this.currentUserProfile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
                contamaticaBR.UpdateDocumentFromContamaticaResult(guidDocumento, cpip, DocumentEnums.ContamaticaStatus.PROCESSED, cpo);
			}
		}
        /// <summary>
        /// Thin wrappers over static ContamaticaBR helpers that read the period row.
        /// </summary>
        private NavegaDocEnums.TipoOrigenImportacion ObtenerTipoOrigenDocumentosFromPeriod(DataRow documentosDataEj)
        {
            return ContamaticaBR.ObtenerTipoOrigenFromPeriodData(documentosDataEj);
        }
        private NavegaDocEnums.SoftwareGestion GetAccountingSoftware(DataRow documentosDataEj)
        {
            return ContamaticaBR.ObtenerOrigenFromPeriodData(documentosDataEj);
        }
        /// <summary>
        /// The status is derived from the current filter on every call, so the box follows the tree
        /// selection; the call may build and cache a box.
        /// </summary>
        private IboxContamatica GetCurrentbox()
        {
            XElement currentFilter = GetCurrentFilter();
            DocumentEnums.ContamaticaStatus estadoDocumentos = GetSelectedContamaticaFilter(currentFilter);
            return FindOrCreateboxContamaticaByStatus(estadoDocumentos);
        }
        /// <summary>
        /// Returns the cached box or builds one. For statuses without a box type,
        /// BuildNewFilterControlsForPath returns null and caches nothing, so later calls try again.
        /// </summary>
        private IboxContamatica FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus estadoDocumentos)
        {
			IboxContamatica contamaticaBox = null;

			if (boxContamaticaDictionary.ContainsKey(estadoDocumentos.ToString()))
			{
                contamaticaBox = boxContamaticaDictionary[estadoDocumentos.ToString()];
			}
			else
			{
				contamaticaBox = BuildNewFilterControlsForPath(estadoDocumentos);
			}

            return contamaticaBox;
        }
        private DocumentEnums.ContamaticaStatus GetSelectedContamaticaFilter()
        {
            XElement filter = GetCurrentFilter();
            return GetSelectedContamaticaFilter(filter);
        }
        private DocumentEnums.ContamaticaStatus GetSelectedContamaticaFilter(XElement filter)
        {
            // Only the first box node of the filter counts, and missing box data gives UNKNOWN. A
            // box node without ESTADO_CONTAMATICA makes Value throw NullReferenceException, and a
            // value Enum.Parse cannot match throws ArgumentException.
            XElement boxContamaticaData = FiltersHelper.GetFirstBoxData(filter);
            DocumentEnums.ContamaticaStatus estadoContamatica = DocumentEnums.ContamaticaStatus.UNKNOWN;
            if (boxContamaticaData != null)
            {
                string contamaticaStatusString = boxContamaticaData.Attribute("ESTADO_CONTAMATICA").Value;
                estadoContamatica = (DocumentEnums.ContamaticaStatus)Enum.Parse(typeof(DocumentEnums.ContamaticaStatus), contamaticaStatusString);
            }

            return estadoContamatica;
        }
        /// <summary>
        /// The order matters: the box is switched and filtered before ChangeFilter listeners run,
        /// so they see the new box when they query the selection or call RefreshData.
        /// </summary>
        private void HandleFilterChange()
        {
            XElement filter = contamaticaFilter.GetCurrentFilter();
            ApplyFilterToBox(filter);
            OnChangeFilter(new EventArgs());
        }

        private void ApplyFilterToBox(XElement filter)
        {
            DocumentEnums.ContamaticaStatus estadoDocumentos = GetSelectedContamaticaFilter(filter);

            // An UNKNOWN status leaves whatever box is on screen.
            if (estadoDocumentos != DocumentEnums.ContamaticaStatus.UNKNOWN)
            {
                IboxContamatica buzon = FindOrCreateboxContamaticaByStatus(estadoDocumentos);

                if (buzon != null)
                {
                    // Panel2 holds a single box. Clearing removes the previous box control without
                    // disposing it, so the cached instance can be shown again later with its
                    // state.
                    if (!collapsableSplitter.Panel2.Controls.Contains(buzon.GetControl()))
                    {
                        collapsableSplitter.Panel2.Controls.Clear();
                        collapsableSplitter.Panel2.Controls.Add(buzon.GetControl());
                    }
                    // When inactive, the filter is not applied now; SetActive(true) applies it
                    // later through RefreshData.
                    if (this.activated)
                    {
                        buzon.SetFilter(filter);
                    }
                }

            }
        }
        /// <summary>
        /// Creates the box for one status, wires its begin/end events to this control's forwarders,
        /// gives it the user profile and business rule current at this moment, and caches it. The
        /// current filter is used only as the processing box's initial filter.
        /// </summary>
        private IboxContamatica BuildNewFilterControlsForPath(DocumentEnums.ContamaticaStatus estadoDocumentos)
        {
            IboxContamatica contamaticaBox = null;

			DocumentEnums.ContamaticaStatus estadoFichero = estadoDocumentos;
            string lotePath = estadoFichero.ToString();
            XElement filter = GetCurrentFilter();

            if (!boxContamaticaDictionary.ContainsKey(lotePath))
            {
				switch (estadoFichero)
				{
					case DocumentEnums.ContamaticaStatus.PREPARED:
						BoxContamaticaPrepared prepared = new BoxContamaticaPrepared();
						prepared.Dock = DockStyle.Fill;
                        prepared.onBeginProcess += new BeginProcess(HandleBeginProcessPreparedMessage);
                        prepared.onEndProcess += new EndProcess(HandleEndProcessPreparedMessage);
						contamaticaBox = prepared;
						break;
					case DocumentEnums.ContamaticaStatus.PROCESSING:
						BoxContamaticaProcessing processing = new BoxContamaticaProcessing(batchManager, filter);
						processing.Dock = DockStyle.Fill;
						processing.onBeginProcess += new BeginProcess(HandleBeginProcessExportedMessage);
						processing.onEndProcess += new EndProcess(HandleEndProcessExportedMessage);
						contamaticaBox = processing;
						break;
					case DocumentEnums.ContamaticaStatus.PROCESSED:
                        BoxContamaticaValidation validation = new BoxContamaticaValidation(batchManager, this.companyPeriodBR, this.contabilizadorQDocsBR, appProfile);
						validation.Dock = DockStyle.Fill;
                        validation.onBeginProcess += new BeginProcess(HandleBeginProcessValidationMessage);
                        validation.onEndProcess += new EndProcess(HandleEndProcessValidationMessage);
						contamaticaBox = validation;
						break;
					case DocumentEnums.ContamaticaStatus.EXPORTED:
                        BoxContamaticaExported exported = new BoxContamaticaExported(this.companyPeriodBR);
						exported.Dock = DockStyle.Fill;
                        exported.onBeginProcess += new BeginProcess(HandleBeginProcessExportedMessage2);
                        exported.onEndProcess += new EndProcess(HandleEndProcessExportedMessage2);
						contamaticaBox = exported;
						break;
					// Any other status, including UNKNOWN, yields null and is not cached.
					default:
						break;
				}

                if (contamaticaBox != null)
                {
                    contamaticaBox.SetUserProfile(currentUserProfile);
                    contamaticaBox.SetWorkingBussinesRule(contamaticaBR);
                    contamaticaBox.DataLoaded += new EventHandler(HandleDataLoaded);
                    boxContamaticaDictionary[lotePath] = contamaticaBox;
                }
            }
            else
            {
                // Callers check the cache first, so reaching this means a second box was requested
                // for the same status.
                throw new Exception(string.Format("Intentando crear un filtro para una ruta que ya existia {0}", estadoFichero.ToString()));
            }

            return contamaticaBox;
        }
        /// <summary>
        /// Runs on the UI thread. A known id without error either refreshes the current box (add,
        /// exclude, non-classified and send-selected ids) or does nothing more (the two server-send
        /// ids), then raises onEndProcess. An error shows a message box and still raises
        /// onEndProcess. An unknown id without error raises nothing.
        /// </summary>
        private void HandleProcessContamaticaFinish(object result, string invokeId, Exception error)
        {

			bool refresh = true;

            if (error == null)
            {
                switch (invokeId)
                {
					case "ExcludeSelectedDocumentsFromContamaticaFlow":
                    case "AddDocumentsToContamaticaFlow":
						RefreshData();
                        break;
					case "SendSelectedDocumentsToContamaticaServer":
					case "SendAllDocumentsToContamaticaServer":
						break;
					case "SendNonClassifiedDocumentsToSever":
					case "SendNonClassifiedDocumentsToSeverAndJoinPages":
					case "SendSelectedDocumentsToContamatica":
						RefreshData();
						break;
					default:
						refresh = false;
                        break;
                }
            }
            else
            {
                MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString("MensajeError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (refresh)
            {
                if (endProcess != null)
                {
                    endProcess(this);
                }
            }
        }
        /// <summary>
        /// The forwarders re-raise a box's begin and end events as this control's own, with this
        /// control as sender.
        /// </summary>
        private void HandleBeginProcessExportedMessage(object sender, string e)
        {
            if (beginProcess != null)
            {
                beginProcess(this, e);
            }
        }
        private void HandleEndProcessExportedMessage(object sender)
        {
            if (endProcess != null)
            {
                endProcess(this);
            }
        }
        /// <summary>
        /// Keeps the validation box as the sender, unlike the other begin forwarders.
        /// </summary>
        private void HandleBeginProcessValidationMessage(object sender, string e)
        {
            if (beginProcess != null)
            {
                beginProcess(sender, e);
            }
        }
        private void HandleEndProcessValidationMessage(object sender)
        {
            if (endProcess != null)
            {
                endProcess(this);
            }
        }
        private void HandleBeginProcessExportedMessage2(object sender, string e)
        {
            if (beginProcess != null)
            {
                beginProcess(this, e);
            }
        }
        private void HandleEndProcessExportedMessage2(object sender)
        {
            if (endProcess != null)
            {
                endProcess(this);
            }
        }
        private void HandleBeginProcessPreparedMessage(object sender, string e)
        {
            if (beginProcess != null)
            {
                beginProcess(this, e);
            }
        }
        private void HandleEndProcessPreparedMessage(object sender)
        {
            if (endProcess != null)
            {
                endProcess(this);
            }
        }
        /// <summary>
        /// ProcessFinish may be raised off the UI thread. This method marshals it with a blocking
        /// Invoke before the completion is handled.
        /// </summary>
        private void ManejadorDeEventosFinProcesoContamatica(AsyncInvokerEventArgs e)
        {
            if (InvokeRequired)
            {
                MethodInvoker d = delegate { this.ManejadorDeEventosFinProcesoContamatica(e); };
                Invoke(d);
            }
            else
            {
                this.HandleProcessContamaticaFinish(e.Result, e.InvokeId, e.Error);
            }
        }
        private void ManejadorDeEventosLoteCambioLote(Object sender, ArgumentosGestorLoteCambioLote e)
        {
            // Only the TERMINADO state triggers an import; other batch state changes are ignored.
            // The import, including its begin and end events, runs on whatever thread raised
            // CambioLote.
            if (e.EstadoLote == Enumerados.EstadosLote.TERMINADO)
            {
                ManejadorDeEventosLoteProcesadoContamatica(e.IdLote, e.ElementosTerminadosOK, e.ElementosTerminadosERROR);
            }
        }

        private void HandleDataLoaded(object sender, EventArgs e)
        {

        }
        
        /// <summary>
        /// The filter tree may raise ChangeFilter off the UI thread. In that case
        /// FireOnChangeFilter is invoked on the UI thread; both paths end in HandleFilterChange.
        /// </summary>
        private void HandleRefreshFilters(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                MethodInvoker d = new MethodInvoker(FireOnChangeFilter);
                Invoke(d);
            }
            else
            {
                HandleFilterChange();
            }
        }

		/// <summary>
		/// This and the other validation commands act only on a PROCESSED box that has already been
		/// built. If none exists yet, they do nothing.
		/// </summary>
		public void ValidarEDocSeleccionado()
		{
            if (boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.PROCESSED.ToString()))
            {
				BoxContamaticaValidation validationBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.PROCESSED.ToString()] as BoxContamaticaValidation;
				validationBox.ValidarEDocSeleccionado();
			}
		}

		public void ProcesarEDocsValidos()
		{
            if (boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.PROCESSED.ToString()))
            {
				BoxContamaticaValidation validationBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.PROCESSED.ToString()] as BoxContamaticaValidation;
				validationBox.ProcesarEDocsValidos();
			}
		}

		public void VerificarEDocsSeleccionados()
		{
            if (boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.PROCESSED.ToString()))
            {
				BoxContamaticaValidation validationBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.PROCESSED.ToString()] as BoxContamaticaValidation;
				validationBox.VerificarEDocsSeleccionados();
			}
		}

		public void ExportarAsientosDeDocumentosSeleccionados()
        {
            if (boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.PROCESSED.ToString()))
            {

				BoxContamaticaValidation validationBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.PROCESSED.ToString()] as BoxContamaticaValidation;
				validationBox.ExportarDocumentosSeleccionados();
			}      
        }
        public void ExportarTodosAsientos()
        {
            if (boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.PROCESSED.ToString()))
            {

                BoxContamaticaValidation validationBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.PROCESSED.ToString()] as BoxContamaticaValidation;
                validationBox.ExportarTodosDocumentos();
            }
        }

		/// <summary>
		/// Unlike the validation commands, this builds the exported box if it is missing, so the
		/// state is always applied.
		/// </summary>
		public void SetSelectedExportState(DocumentEnums.ExportState exportState)
		{
            if (!boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.EXPORTED.ToString()))
            {
				BuildNewFilterControlsForPath(DocumentEnums.ContamaticaStatus.EXPORTED);
			}

            BoxContamaticaExported exportedBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.EXPORTED.ToString()] as BoxContamaticaExported;
			exportedBox.SetSelectedExportState(exportState);
		}


        /// <summary>
        /// Builds the validation box if needed. The as cast yields null if the PROCESSED entry is
        /// not a validation box, and then nothing happens.
        /// </summary>
        public void SetSelectedContamaticaState(List<string> selectedGuidDocuments, DocumentEnums.ContamaticaStatus contamaticaStatus)
        {
            BoxContamaticaValidation box = FindOrCreateboxContamaticaByStatus(DocumentEnums.ContamaticaStatus.PROCESSED) as BoxContamaticaValidation;
            if (box != null)
            {
                box.SetSelectedContamaticaState(selectedGuidDocuments, contamaticaStatus);
            }
        }

		/// <summary>
		/// Builds the exported box on demand, like SetSelectedExportState.
		/// </summary>
		public void AplicarFiltroBuzonExportados(List<DocumentEnums.ExportState> documentExportStateFilter)
		{
			if (!boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.EXPORTED.ToString()))
			{
				BuildNewFilterControlsForPath(DocumentEnums.ContamaticaStatus.EXPORTED);
			}

			BoxContamaticaExported exportedBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.EXPORTED.ToString()] as BoxContamaticaExported;
			exportedBox.AplicarFiltroBuzonExportados(documentExportStateFilter);
		}

		public void QuitarMarcaVerificadoEDocsSeleccionados()
		{
			if (boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.PROCESSED.ToString()))
			{

				BoxContamaticaValidation validationBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.PROCESSED.ToString()] as BoxContamaticaValidation;
				validationBox.QuitarMarcaVerificadoEDocsSeleccionados();
			}
		}

		public void QuitarMarcaVerificadoEDocsVerificados()
        {
            if (boxContamaticaDictionary.ContainsKey(DocumentEnums.ContamaticaStatus.PROCESSED.ToString()))
            {

                BoxContamaticaValidation validationBox = boxContamaticaDictionary[DocumentEnums.ContamaticaStatus.PROCESSED.ToString()] as BoxContamaticaValidation;
                validationBox.QuitarMarcaVerificadoEDocsVerificados();
            }
        }
        #endregion
        #region Delegates
        /// <summary>
        /// Target for the Invoke in HandleRefreshFilters, which needs a parameterless
        /// MethodInvoker.
        /// </summary>
        private void FireOnChangeFilter()
        {
            HandleFilterChange();
        }

        #endregion

    }
}
