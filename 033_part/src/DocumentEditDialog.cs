/*
 * Hosts a ClasificadorControl inside a ribbon dialog and turns ribbon clicks into calls on that
 * control, choosing which ribbon groups and buttons are usable from the document type and filters
 * found in the current filter XElement. The constructor copies the incoming filter, builds the
 * control with the same business objects the form listens to, and wires the events. OnShown docks
 * the control and pushes the filter into it. Each ChangeFilter from the control pulls the filter
 * back and re-evaluates the ribbon. Long operations report through beginProcess/endProcess and the
 * ProcessFinish events, which show and hide a shield and a cycling progress bar; while the shield
 * is visible, Escape does not close the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using C1.Win.C1Ribbon;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.IUNavegadoc;
using Elredor.Common.Controls;
using Elredor.JalveZo;
using AsyncInvoker = Elredor.NavegaDoc.Utils.AsyncInvoker;
using AsyncInvokerEventArgs = Elredor.NavegaDoc.Utils.AsyncInvokerEventArgs;

public sealed partial class DocumentEditDialog : C1RibbonForm
{
	#region Clasificador
	/// <summary>
	/// Shared with clasificadorControl. Its ProcessFinish event is subscribed in wireEvents and
	/// removed in both OnClosed and Dispose; its document count gates scanning and importing.
	/// </summary>
	private ClassifierBR _classifierBR;
	/// <summary>
	/// Also given to the control and to RecycleBinForm. Emptying the bin runs through its Invoke,
	/// and completion comes back through its ProcessFinish event.
	/// </summary>
	private RecycleBinBR _recycleBinBR;
	/// <summary>
	/// Created in the constructor but only added to pnlClasificador in OnShown, so Dispose disposes
	/// it explicitly.
	/// </summary>
	private ClasificadorControl clasificadorControl;
	/// <summary>
	/// Its Visible flag is the form's busy state: onCloseCmdKey and displayEndMessage both read it.
	/// </summary>
	private ShieldProgressBar _shieldProgressBar;
	/// <summary>
	/// Stays null until the first displayStartMessage creates it.
	/// </summary>
	private Timer _timerProgressBar;
	private Elredor.Interfaces.IBatchManager.IBatchManager _batchManager;
	private NavegadocProfile _navegadocProfile;

	/// <summary>
	/// Holds a deep copy of the caller's filter with one child removed; refreshFilter later
	/// replaces it with the control's current filter.
	/// </summary>
	private XElement _filterData;
	private XElement _filterDataOld;
	private Elredor.JalveZo.Session _session;
	#endregion

	#region Constructores

	/// <summary>
	/// Order matters: InitializeComponent must build the designer fields before anything touches
	/// them, and clasificadorControl must exist before wireEvents subscribes to its events.
	/// _navegadocProfile is assigned before the icons are read from it.
	/// </summary>
	public DocumentEditDialog(XElement filterData, ClassifierBR classifierBR, Elredor.JalveZo.Session session, Elredor.Interfaces.IBatchManager.IBatchManager batchManager, RecycleBinBR recycleBinBR, CompanyPeriodBR companyPeriodBR, NavegadocProfile navegadocProfile)
	{
		//
		// Necesario para admitir el Diseñador de Windows Forms
		//
		InitializeComponent();

		_classifierBR = classifierBR;
		this._batchManager = batchManager;
		SessionFilter = session;
		//------<clasificador>-----
		_recycleBinBR = recycleBinBR;

		// The control receives the same ClassifierBR and RecycleBinBR instances the form
		// subscribes to, so a ProcessFinish raised for work the control starts also reaches this
		// form.
		clasificadorControl = new ClasificadorControl(
				this._classifierBR
				, this._batchManager
				, this._recycleBinBR
				, companyPeriodBR);

		setFilterData(filterData);
		//------</clasificador>-----
		wireEvents();
		_shieldProgressBar = new ShieldProgressBar(this);
		_navegadocProfile = navegadocProfile;
		AppState.arm(this);
		this.Icon = _navegadocProfile.GetCompanyIcon();
		Icon iconContamatica = _navegadocProfile.GetContamaticaIcon();

		//load icono 
		ribRibBotSplitContamatica.LargeImage = iconContamatica.ToBitmap();
		// The same Contamatica icon feeds both images; the small one is scaled to 16x16 with
		// ApplicationProfile.resizeImage.
		ribRibBotSplitContamatica.SmallImage = ApplicationProfile.resizeImage(iconContamatica.ToBitmap(), new Size(16, 16));
	}

	/// <summary>
	/// Only setFilterData and refreshFilter assign it, through the private setter.
	/// </summary>
	public XElement FilterData
	{
		private set { _filterData = value; }
		get { return _filterData; }
	}


	public XElement FilterDataOld
	{
		private set { _filterDataOld = value; }
		get { return _filterDataOld; }
	}

	/// <summary>
	/// Set once in the constructor, then passed to each send-to-server call.
	/// </summary>
	public Elredor.JalveZo.Session SessionFilter
	{
		private set { _session = value; }
		get { return _session; }
	}
	#endregion

	/// <summary>
	/// The control is attached only once the form is shown. It is activated before the filter
	/// values are pushed, and the ribbon is refreshed last so it matches the filter's document
	/// type.
	/// </summary>
	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		clasificadorControl.Dock = DockStyle.Fill;
		this.pnlClasificador.Controls.Add(clasificadorControl);
		clasificadorControl.SetActive(true);
		clasificadorControl.SetFilterValues(FilterData);
		refreshRibbon();
	}


	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);
		// Removes the classifier handler when the form closes. The recycle bin handler stays until
		// Dispose, which removes both; removing a delegate that is not subscribed leaves the event
		// unchanged.
		_classifierBR.ProcessFinish -= new AsyncInvoker.ProcessFinishHandler(eventProcessFinish);
	}
	private void setReferenceLabel(XElement filterData)
	{
		// The status bar's left label shows whatever AppState.arm returns for this filter.
		lblReferencia.Text = AppState.arm(filterData);
	}

	private void setFilterData(XElement filterData)
	{
		// The XElement copy constructor makes a deep copy, so removing the child below does not
		// change the element the caller passed in.
		XElement filterCopy = new XElement(filterData);
		// Element returns the first child with that name, and only that child is removed.
		XElement removedElement = filterCopy.Element(StringResolver.aru(-406609533));
		removedElement.Remove();
		FilterData = filterCopy;
	}

	/// <summary>
	/// Returns the type attribute of the first box in the filter, or an empty string when there is
	/// no filter or no box data.
	/// </summary>
	private string getDocumentTypeName()
	{
		string typeName = string.Empty;
		if (FilterData != null)
		{
			XElement boxData = FiltersHelper.GetFirstBoxData(FilterData);
			if (boxData != null)
			{
				typeName = boxData.Attribute(StringResolver.aru(-406592285)).Value;
			}
		}
		return typeName;
	}

	private DocumentEnums.Type getCurrentDocumentType()
	{
		string typeName = getDocumentTypeName();
		DocumentEnums.Type type = DocumentEnums.Type.Ninguno;
		if (!string.IsNullOrEmpty(typeName))
		{
			// Enum.Parse is called with ignoreCase true, so "recibo" yields Type.Recibo. A name
			// that matches no member throws ArgumentException. An empty name skips parsing and
			// leaves Ninguno.
			type = (DocumentEnums.Type)Enum.Parse(typeof(DocumentEnums.Type), typeName, true);
		}
		return type;
	}

	private void refreshFilter()
	{
		// The control's filter replaces the form's copy. The ribbon is updated before the
		// reference label, and both read the new value.
		FilterData = clasificadorControl.GetCurrentFilter();
		refreshRibbon();
		setReferenceLabel(FilterData);
	}

	/// <summary>
	/// With type Ninguno the whole ribbon is disabled. Otherwise, each type button is disabled only
	/// for the type already shown. For example, with a FacturaRecibida filtered by period, the
	/// FacturaRecibida button is off and the other period buttons are on. The Documentos group
	/// works only for Documento, and returning to documents works only for other types.
	/// </summary>
	private void updateRibbonState()
	{
		DocumentEnums.Type type = getCurrentDocumentType();
		if (type != DocumentEnums.Type.Ninguno)
		{
			c1Ribbon1.Enabled = true;
			bool filteredByCompany = FiltersHelper.IsFilteredByCompany(FilterData);
			bool filteredByPeriod = FiltersHelper.IsFilteredByPeriod(FilterData);
			documentsGroup.Enabled = type == DocumentEnums.Type.Documento;
			ribRibBotDevolverDocumentos.Enabled = type != DocumentEnums.Type.Documento;
			// When the filter has no period, the period group is hidden and its buttons keep
			// whatever Enabled values they last had.
			if (filteredByPeriod)
			{
				periodGroup.Visible = true;
				ribRibBotSplitTickets.Enabled = type != DocumentEnums.Type.TicketCompra;
				ribRibBotSplitRecibos.Enabled = type != DocumentEnums.Type.Recibo;
				// Contamatica sending is offered only for Recibo or TicketCompra, and only under a
				// period filter; the else branch turns it off too.
				ribRibBotSplitContamatica.Enabled = type == DocumentEnums.Type.Recibo || type == DocumentEnums.Type.TicketCompra;
				ribRibBotFacturaRecibida.Enabled = type != DocumentEnums.Type.FacturaRecibida;
				ribRibBotFacturaEmitida.Enabled = type != DocumentEnums.Type.FacturaEmitida;
				ribRibBotFacturaTransportista.Enabled = type != DocumentEnums.Type.FacturaTransportista;
				ribRibBotFacturaVarios.Enabled = type != DocumentEnums.Type.FacturaVarios;
				ribRibBotNotaCredito.Enabled = type != DocumentEnums.Type.NotaCredito;
				ribRibBotFacturaSimplificada.Enabled = type != DocumentEnums.Type.FacturaSimplificada;
				ribRibBotOtrosPeriodo.Enabled = type != DocumentEnums.Type.OtrosPeriodo;
				ribRibBotExtracto.Enabled = type != DocumentEnums.Type.Extracto;
			}
			else
			{
				periodGroup.Visible = false;
				ribRibBotSplitContamatica.Enabled = false;
			}
			if (filteredByCompany)
			{
				companyGroup.Visible = true;
				ribRibBotContrato.Enabled = type != DocumentEnums.Type.Contrato;
				ribRibBotNomina.Enabled = type != DocumentEnums.Type.Nomina;
				ribRibBotSeguro.Enabled = type != DocumentEnums.Type.Seguro;
				ribRibBotImpuesto.Enabled = type != DocumentEnums.Type.Impuesto;
				ribRibBotEscritura.Enabled = type != DocumentEnums.Type.Escritura;
				ribRibBotCertificado.Enabled = type != DocumentEnums.Type.Certificado;
				ribRibBotPoliza.Enabled = type != DocumentEnums.Type.Poliza;
				ribRibBotActa.Enabled = type != DocumentEnums.Type.Acta;
				ribRibBotLicencia.Enabled = type != DocumentEnums.Type.Licencia;
				ribRibBotOtrosEmpresa.Enabled = type != DocumentEnums.Type.OtrosEmpresa;
				ribRibBotCorrespondencia.Enabled = type != DocumentEnums.Type.Correspondencia;
				// Both company branches return, so the statement that disables the ribbon runs
				// only for Ninguno.
				return;
			}
			companyGroup.Visible = false;
			return;
		}
		c1Ribbon1.Enabled = false;
	}

	private void refreshRibbon()
	{
		updateRibbonState();
	}

	/// <summary>
	/// Subscribes the clicks that the designer does not wire; the designer already wires Extracto,
	/// OtrosPeriodo, Juntar, Separar and Ayuda. Subscribing again here would run those handlers
	/// twice.
	/// </summary>
	private void wireEvents()
	{
		ribRibBotSplitRecibos.Click += new EventHandler(recibosSplitHandler);
		ribRibBotSplitTickets.Click += new EventHandler(ticketsSplitHandler);
		ribRibBotSplitContamatica.Click += new EventHandler(contamaticaSplitHandler);
		ribRibBotReciboCambiarTipo.Click += new EventHandler(reciboCambiarTipoHandler);
		ribRibBotReciboEnviarServidor.Click += new EventHandler(reciboEnviarServidorHandler);
		ribRibBotReciboValidar.Click += new EventHandler(reciboValidarHandler);
		ribRibBotReciboContabilizado.Click += new EventHandler(reciboContabilizadoHandler);
		ribRibBotTicketCambiarTipo.Click += new EventHandler(ticketCambiarTipoHandler);
		ribRibBotTicketEnviarServidor.Click += new EventHandler(ticketEnviarServidorHandler);
		ribRibBotTicketValidar.Click += new EventHandler(ticketValidarHandler);
		ribRibBotTicketContabilizado.Click += new EventHandler(ticketContabilizadoHandler);
		ribRibBotEnviarFlujo.Click += new EventHandler(enviarFlujoHandler);
		ribRibBotEnviarServidor.Click += new EventHandler(enviarServidorHandler);
		ribRibBotEnviarValidar.Click += new EventHandler(enviarValidarHandler);
		ribRibBotSplitEscaner.Click += new EventHandler(escanerSplitHandler);
		ribRibBotSeleccionarEscaner.Click += new EventHandler(seleccionarEscanerHandler);
		ribRibBotConfigurarEscaner.Click += new EventHandler(configurarEscanerHandler);
		ribRibBotEscanear.Click += new EventHandler(escanearHandler);
		Btn_ImportarImagenes.Click += new EventHandler(importarImagenesHandler);
		Btn_ImportarDocumentos.Click += new EventHandler(importarDocumentosHandler);
		ribRibBotEliminar.Click += new EventHandler(eliminarHandler);
		ribRibBotDevolverDocumentos.Click += new EventHandler(devolverDocumentosHandler);
		// The recycle bin split button opens the bin on a direct click, while the other split
		// buttons only toggle their drop-down.
		ribRibBotSplitPapelera.Click += new EventHandler(verPapeleraHandler);
		ribRibBotVerPapelera.Click += new EventHandler(verPapeleraHandler);
		ribRibBotVaciarPapelera.Click += new EventHandler(vaciarPapeleraHandler);
		ribRibBotContabilizar.Click += new EventHandler(contabilizarHandler);
		// Each filter change in the control flows back through refreshFilter to the ribbon and the
		// reference label.
		clasificadorControl.ChangeFilter += new EventHandler(filterChangedHandler);
		_classifierBR.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(eventProcessFinish);
		// The control's own begin and end notifications drive the same shield and progress bar as
		// the business objects' finish events.
		clasificadorControl.onBeginProcess += new BeginProcess(beginProcess);
		clasificadorControl.onEndProcess += new EndProcess(endProcess);
		_recycleBinBR.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(eventProcessFinishRecycleBin);
		ribRibBotFacturaEmitida.Click += new EventHandler(facturaEmitidaHandler);
		ribRibBotNotaCredito.Click += new EventHandler(notaCreditoHandler);
		ribRibBotFacturaRecibida.Click += new EventHandler(facturaRecibidaHandler);
		ribRibBotFacturaVarios.Click += new EventHandler(facturaVariosHandler);
		ribRibBotFacturaTransportista.Click += new EventHandler(facturaTransportistaHandler);
		ribRibBotFacturaSimplificada.Click += new EventHandler(facturaSimplificadaHandler);
		ribRibBotContrato.Click += new EventHandler(contratoHandler);
		ribRibBotNomina.Click += new EventHandler(nominaHandler);
		ribRibBotSeguro.Click += new EventHandler(seguroHandler);
		ribRibBotImpuesto.Click += new EventHandler(impuestoHandler);
		ribRibBotEscritura.Click += new EventHandler(escrituraHandler);
		ribRibBotCertificado.Click += new EventHandler(certificadoHandler);
		ribRibBotPoliza.Click += new EventHandler(polizaHandler);
		ribRibBotActa.Click += new EventHandler(actaHandler);
		ribRibBotLicencia.Click += new EventHandler(licenciaHandler);
		ribRibBotOtrosEmpresa.Click += new EventHandler(otrosEmpresaHandler);
		ribRibBotCorrespondencia.Click += new EventHandler(correspondenciaHandler);
	}

	#region Escaner
	/// <summary>
	/// When AppState.arm rejects the document count, an "empty_directory" message is shown and the
	/// scanner is not opened. The first argument is true unless the caller is Contamatica, and the
	/// scanner profile goes through Convert.ToInt32.
	/// </summary>
	private void showScannerSettings()
	{
		int countDocuments = _classifierBR.GetDocumentsCount();
		if (!AppState.arm(countDocuments))
		{
			MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("empty_directory"), Multilenguaje.Multilenguaje.GetString("capture_process"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}
		// Opacity 0 followed by DoEvents lets the form actually vanish before the scanner call
		// blocks the UI thread. The finally block restores the cursor and opacity even if the call
		// throws.
		this.Opacity = 0d;
		Application.DoEvents();
		this.Cursor = Cursors.WaitCursor;
		try
		{
			clasificadorControl.ScannerSettings(_navegadocProfile.callerId != NavegadocProfile.CallerId.Contamatica, Convert.ToInt32(_navegadocProfile.GetScannerProfile()));
		}
		finally
		{
			this.Cursor = Cursors.Default;
			this.Opacity = 1d;
		}
		this.Invalidate();
		Application.DoEvents();
	}

	/// <summary>
	/// Follows the same guard, hide and restore sequence as showScannerSettings, but starts a scan
	/// instead of opening the settings.
	/// </summary>
	private void startScanner()
	{
		int countDocuments = _classifierBR.GetDocumentsCount();
		if (!AppState.arm(countDocuments))
		{
			MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("empty_directory"), Multilenguaje.Multilenguaje.GetString("capture_process"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			return;
		}
		this.Opacity = 0d;
		Application.DoEvents();
		this.Cursor = Cursors.WaitCursor;
		try
		{
			clasificadorControl.StartScanner(_navegadocProfile.callerId != NavegadocProfile.CallerId.Contamatica, Convert.ToInt32(_navegadocProfile.GetScannerProfile()));
		}
		finally
		{
			this.Cursor = Cursors.Default;
			this.Opacity = 1d;
		}
		this.Invalidate();
		Application.DoEvents();
	}
	#endregion

	#region Fin de procesos
	private void eventProcessFinish(AsyncInvokerEventArgs e)
	{
		if (this.InvokeRequired)
		{
			// Invoke runs processFinished on the UI thread and blocks the raising thread until it
			// returns.
			this.Invoke(new MethodInvoker(delegate { processFinished(e.Result, e.InvokeId, e.Error); }));
			return;
		}
		processFinished(e.Result, e.InvokeId, e.Error);
	}

	/// <summary>
	/// Without an error, only one specific invokeId ends the busy state; any other id leaves the
	/// shield up for a later notification. With an error, the message is shown and endProcess
	/// always runs.
	/// </summary>
	private void processFinished(object result, string invokeId, Exception error)
	{
		bool finished = true;
		if (error == null)
		{
			if (invokeId != StringResolver.aru(-406586058))
			{
				finished = false;
			}
		}
		else
		{
			MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString(StringResolver.aru(-406609422)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		if (finished)
		{
			endProcess(this);
		}
	}

	private void eventProcessFinishRecycleBin(AsyncInvokerEventArgs e)
	{
		if (this.InvokeRequired)
		{
			this.Invoke(new MethodInvoker(delegate { recycleBinProcessFinished(e.Result, e.InvokeId, e.Error); }));
			return;
		}
		recycleBinProcessFinished(e.Result, e.InvokeId, e.Error);
	}

	private void recycleBinProcessFinished(object result, string invokeId, Exception error)
	{
		bool finished = true;
		if (error == null)
		{
			// Two ids end the busy state here; one of them is the id emptyRecycleBinRequest uses.
			if (invokeId != StringResolver.aru(-406609436) && invokeId != StringResolver.aru(-406585922))
			{
				finished = false;
			}
		}
		else
		{
			MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString(StringResolver.aru(-406609658)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		if (finished)
		{
			endProcess(this);
		}
	}
	#endregion

	#region Documentos
	private void sendSelectedDocumentsToServer()
	{
		clasificadorControl.SendSelectedDocumentsToContamaticaServer(SessionFilter);
	}

	/// <summary>
	/// Control.ModifierKeys reads the keyboard at click time, so holding Ctrl while clicking picks
	/// the variant that also joins pages.
	/// </summary>
	private void sendNonClassifiedDocumentsToServer(DocumentEnums.Type type)
	{
		if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
		{
			clasificadorControl.SendNonClassifiedDocumentsToSeverAndJoinPages(SessionFilter, type);
			return;
		}
		clasificadorControl.SendNonClassifiedDocumentsToSever(SessionFilter, type);
	}

	private void createDocumentToValidate(DocumentEnums.Type type)
	{
		// Holding Ctrl while clicking passes joinPages as true.
		bool joinPages = (Control.ModifierKeys & Keys.Control) == Keys.Control;
		clasificadorControl.CreateSelectedNonClassifiedDocumentToValidate(type, joinPages);
	}

	private void deleteSelectedDocuments()
	{
		clasificadorControl.DeleteSelectedDocuments();
	}

	private void returnToDocuments()
	{
		// Sends the selection back to the plain Documento type, which is why updateRibbonState
		// disables this button when Documento is already shown.
		clasificadorControl.ChangeEff2TypeForSelectedDocuments(DocumentEnums.Type.Documento);
	}

	private void showRecycleBin()
	{
		// Shown modally and disposed once closed. RefreshData(true) then reloads the control so
		// the list reflects whatever was done in the bin form.
		RecycleBinForm recycleBinForm = new RecycleBinForm(_recycleBinBR);
		recycleBinForm.ShowDialog(this);
		recycleBinForm.Dispose();
		clasificadorControl.RefreshData(true);
	}

	private void emptyRecycleBinRequest()
	{
		DialogResult choice = MessageBox.Show(
			Multilenguaje.Multilenguaje.GetString("mensaje_EmptyRecycle"),
			Multilenguaje.Multilenguaje.GetString("titulo_emptyRecycle"),
			MessageBoxButtons.YesNo,
			MessageBoxIcon.Information);

		if (choice == DialogResult.Yes)
		{
			// The async call is started before beginProcess shows the shield. A completion raised
			// on another thread is marshalled with this.Invoke and cannot run until this handler
			// returns, so endProcess never precedes the shield.
			_recycleBinBR.Invoke(new AsyncInvoker.MethodInvoker(emptyRecycleBin), StringResolver.aru(-406585922));
			this.beginProcess(this, Multilenguaje.Multilenguaje.GetString("classifier_deleting_edoc"));
		}
	}

	private void sendSelectedDocumentsToFlow()
	{
		clasificadorControl.SendSelectedDocumentsToContamaticaFlow();
	}

	private void joinDocuments()
	{
		clasificadorControl.JoinDocuments();
	}

	private void disJoinDocuments()
	{
		clasificadorControl.DisJoinDocuments();
	}

	private void changeDocumentType(DocumentEnums.Type type)
	{
		// Ctrl held: the selection becomes one multi-page document of the type instead of each
		// page being retyped.
		if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
		{
			clasificadorControl.CreateMultiPageEDoc(type);
			return;
		}
		clasificadorControl.ChangeEff2TypeForSelectedDocuments(type);
	}

	/// <summary>
	/// Wraps EmptyRecycleBin in the object-returning shape that AsyncInvoker.MethodInvoker expects.
	/// </summary>
	private object emptyRecycleBin()
	{
		return _recycleBinBR.EmptyRecycleBin();
	}
	#endregion

	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		Keys hidden_field = keyData;
		// Escape triggers the close attempt, but the key still reaches the base class, whose
		// result is returned.
		if (hidden_field == Keys.Escape)
		{
			this.onCloseCmdKey();
		}

		return base.ProcessCmdKey(ref msg, keyData);
	}

	private void onCloseCmdKey()
	{
		// While a process shows the shield, Escape does nothing, so the form cannot close
		// mid-operation.
		if (!_shieldProgressBar.Visible)
		{
			this.Close();
		}
	}


	#region Barra de progreso

	private void beginProcess(object sender, string message)
	{
		if (this.InvokeRequired)
		{
			this.Invoke(new MethodInvoker(delegate { displayStartMessage(message); }));
			return;
		}
		this.displayStartMessage(message);
	}

	private void displayStartMessage(string displayMessage)
	{
		// The timer is built and hooked once with a 1 ms interval; later calls only restart it.
		if (_timerProgressBar == null)
		{
			_timerProgressBar = new Timer();
			_timerProgressBar.Interval = 1;
			_timerProgressBar.Tick += new EventHandler(tickTimeOutDataProgressBar);
		}
		_timerProgressBar.Enabled = true;
		_timerProgressBar.Start();
		lblContenedor.Text = displayMessage;
		// Each process starts the bar at Minimum, and the label and bar become visible alongside
		// the shield.
		ribProgressBar.Value = ribProgressBar.Minimum;
		ribProgressBar.Visible = true;
		lblContenedor.Visible = true;
		_shieldProgressBar.Show();
	}

	private void tickTimeOutDataProgressBar(object sender, EventArgs e)
	{
		// The value wraps: at Maximum it drops to Minimum and the next line makes it Minimum+1.
		// The bar therefore cycles continuously without ever exceeding Maximum.
		if (ribProgressBar.Value >= ribProgressBar.Maximum)
		{
			ribProgressBar.Value = ribProgressBar.Minimum;
		}
		ribProgressBar.Value += 1;
	}

	private void endProcess(object sender)
	{
		if (this.InvokeRequired)
		{
			this.Invoke(new MethodInvoker(delegate { displayEndMessage(sender); }));
			return;
		}
		this.displayEndMessage(sender);
	}

	private void displayEndMessage(object sender)
	{
		// Hides the shield, then mirrors its Visible state into the timer, the bar and the label.
		// The IsDisposed checks cover a call that arrives while the form is being torn down.
		_shieldProgressBar.Hide();
		_timerProgressBar.Enabled = _shieldProgressBar.Visible;
		if (!_timerProgressBar.Enabled)
		{
			_timerProgressBar.Stop();
		}
		if (!ribProgressBar.IsDisposed)
		{
			ribProgressBar.Visible = _shieldProgressBar.Visible;
		}
		if (!lblContenedor.IsDisposed)
		{
			lblContenedor.Visible = _shieldProgressBar.Visible;
		}
	}
	#endregion

	private void pulsarAyuda(NavegadocProfile.HelpIndex helpIndex)
	{
		// With a Uri, Process.Start opens it with the system's default handler. Without one, a
		// message is shown.
		Uri helpUri = _navegadocProfile.GetHelp(helpIndex);
		if (helpUri != null)
		{
			Process.Start(helpUri.ToString());
			return;
		}
		MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString(StringResolver.aru(-406586944)), Multilenguaje.Multilenguaje.GetString("capture_process"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
	}

	protected override void Dispose(bool disposing)
	{
		// Runs whatever the disposing flag is. Both ProcessFinish handlers are removed, so the
		// shared business objects stop calling into a disposed form.
		_recycleBinBR.ProcessFinish -= new AsyncInvoker.ProcessFinishHandler(eventProcessFinishRecycleBin);
		_classifierBR.ProcessFinish -= new AsyncInvoker.ProcessFinishHandler(eventProcessFinish);
		// Needed because the control may never have joined pnlClasificador if the form was not
		// shown.
		clasificadorControl.Dispose();
		if (_timerProgressBar != null)
		{
			_timerProgressBar.Tick -= new EventHandler(tickTimeOutDataProgressBar);
			_timerProgressBar.Stop();
		}
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	// Botón de llamada a la ayuda
	private void btnHelp_Click(object sender, EventArgs e)
	{
		this.pulsarAyuda(NavegadocProfile.HelpIndex.Historico);
	}


	#region Eventos de botón

	#region Desplegables
	private void contamaticaSplitHandler(object sender, EventArgs e)
	{
		// The same sequence appears in each split handler: the sender is cast with as and its
		// drop-down state is flipped, opening it if closed and closing it if open.
		RibbonSplitButton currentMenu = sender as RibbonSplitButton;
		currentMenu.DroppedDown = !currentMenu.DroppedDown;
	}

	private void ticketsSplitHandler(object sender, EventArgs e)
	{
		RibbonSplitButton currentMenu = sender as RibbonSplitButton;
		currentMenu.DroppedDown = !currentMenu.DroppedDown;
	}

	private void recibosSplitHandler(object sender, EventArgs e)
	{
		RibbonSplitButton currentMenu = sender as RibbonSplitButton;
		currentMenu.DroppedDown = !currentMenu.DroppedDown;
	}

	private void escanerSplitHandler(object sender, EventArgs e)
	{
		RibbonSplitButton currentMenu = sender as RibbonSplitButton;
		currentMenu.DroppedDown = !currentMenu.DroppedDown;
	}
	#endregion

	#region Tickets y recibos
	private void ticketCambiarTipoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.TicketCompra);
	}

	private void ticketContabilizadoHandler(object sender, EventArgs e)
	{
		// Ctrl held joins the pages. The new TicketCompra is marked Contabilizado with a Manual
		// source.
		bool joinPages = (Control.ModifierKeys & Keys.Control) == Keys.Control;
		clasificadorControl.CreateSelectedNonClassifiedDocumentAndSetContabilizado(DocumentEnums.Type.TicketCompra, joinPages, DocumentEnums.AccountingStatus.Contabilizado, DocumentEnums.AccountingStatusSrc.Manual);
	}

	private void ticketValidarHandler(object sender, EventArgs e)
	{
		createDocumentToValidate(DocumentEnums.Type.TicketCompra);
	}

	private void ticketEnviarServidorHandler(object sender, EventArgs e)
	{
		sendNonClassifiedDocumentsToServer(DocumentEnums.Type.TicketCompra);
	}

	private void reciboCambiarTipoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Recibo);
	}

	private void reciboValidarHandler(object sender, EventArgs e)
	{
		createDocumentToValidate(DocumentEnums.Type.Recibo);
	}

	private void reciboContabilizadoHandler(object sender, EventArgs e)
	{
		// The Recibo counterpart of ticketContabilizadoHandler, with the same Ctrl and status
		// rules.
		bool joinPages = (Control.ModifierKeys & Keys.Control) == Keys.Control;
		clasificadorControl.CreateSelectedNonClassifiedDocumentAndSetContabilizado(DocumentEnums.Type.Recibo, joinPages, DocumentEnums.AccountingStatus.Contabilizado, DocumentEnums.AccountingStatusSrc.Manual);
	}

	private void reciboEnviarServidorHandler(object sender, EventArgs e)
	{
		sendNonClassifiedDocumentsToServer(DocumentEnums.Type.Recibo);
	}
	#endregion

	#region Contamatica
	private void enviarFlujoHandler(object sender, EventArgs e)
	{
		sendSelectedDocumentsToFlow();
	}

	private void enviarServidorHandler(object sender, EventArgs e)
	{
		sendSelectedDocumentsToServer();
	}

	private void enviarValidarHandler(object sender, EventArgs e)
	{
		clasificadorControl.SendSelectedNonClassifiedDocumentToValidate();
	}

	private void contabilizarHandler(object sender, EventArgs e)
	{
		// Unlike the other buttons, this one uses the type read from the current filter; a Ninguno
		// filter has already disabled the ribbon.
		DocumentEnums.Type type = getCurrentDocumentType();
		clasificadorControl.CreateSelectedNonClassifiedDocumentToAccountingStatus(type, DocumentEnums.AccountingStatus.Contabilizado, DocumentEnums.AccountingStatusSrc.Manual);
	}
	#endregion

	#region Edicion
	private void juntarHandler(object sender, EventArgs e)
	{
		joinDocuments();
	}

	private void separarHandler(object sender, EventArgs e)
	{
		disJoinDocuments();
	}

	private void filterChangedHandler(object sender, EventArgs e)
	{
		refreshFilter();
	}

	private void eliminarHandler(object sender, EventArgs e)
	{
		deleteSelectedDocuments();
	}

	private void devolverDocumentosHandler(object sender, EventArgs e)
	{
		returnToDocuments();
	}

	private void verPapeleraHandler(object sender, EventArgs e)
	{
		showRecycleBin();
	}

	private void vaciarPapeleraHandler(object sender, EventArgs e)
	{
		emptyRecycleBinRequest();
	}
	#endregion

	#region Tipos de empresa
	private void correspondenciaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Correspondencia);
	}

	private void licenciaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Licencia);
	}

	private void actaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Acta);
	}

	private void polizaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Poliza);
	}

	private void certificadoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Certificado);
	}

	private void seguroHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Seguro);
	}

	private void nominaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Nomina);
	}

	private void contratoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Contrato);
	}

	private void otrosEmpresaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.OtrosEmpresa);
	}

	private void escrituraHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Escritura);
	}

	private void impuestoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Impuesto);
	}
	#endregion

	#region Tipos de periodo
	private void notaCreditoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.NotaCredito);
	}

	private void facturaEmitidaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.FacturaEmitida);
	}

	private void facturaRecibidaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.FacturaRecibida);
	}

	private void facturaVariosHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.FacturaVarios);
	}

	private void facturaTransportistaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.FacturaTransportista);
	}

	private void facturaSimplificadaHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.FacturaSimplificada);
	}

	private void otrosPeriodoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.OtrosPeriodo);
	}

	private void extractoHandler(object sender, EventArgs e)
	{
		changeDocumentType(DocumentEnums.Type.Extracto);
	}
	#endregion

	#region Importaciones
	private void importarImagenesHandler(object sender, EventArgs e)
	{
		// Imports only when AppState.arm accepts the document count; otherwise it shows the same
		// "empty_directory" message as the scanner methods.
		int countDocuments = _classifierBR.GetDocumentsCount();
		if (AppState.arm(countDocuments))
		{
			clasificadorControl.ImportImages();
		}
		else
		{
			MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("empty_directory"), Multilenguaje.Multilenguaje.GetString("capture_process"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}

	// Botón Importar Documentos
	private void importarDocumentosHandler(object sender, System.EventArgs e)
	{
		// Follows the same count guard as importarImagenesHandler, but imports documents.
		int countDocuments = _classifierBR.GetDocumentsCount();
		if (AppState.arm(countDocuments))
		{
			clasificadorControl.ImportDocuments();
		}
		else
		{
			MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("empty_directory"), Multilenguaje.Multilenguaje.GetString("capture_process"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}

	private void seleccionarEscanerHandler(object sender, EventArgs e)
	{
		clasificadorControl.ScannerSelection();
	}

	private void configurarEscanerHandler(object sender, EventArgs e)
	{
		showScannerSettings();
	}

	private void escanearHandler(object sender, EventArgs e)
	{
		startScanner();
	}
	#endregion

	#endregion
}
