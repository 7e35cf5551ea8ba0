/*
 * Shows one scanned invoice page with its OCR regions and fiscal values, lets the user review and
 * edit them, saves them, and can then move on to the next pending document. LoadDocument gets the
 * page image, the OCR XML, the fiscal values and the third-party table through the business rule
 * and hands them to semanticViewer. Saving starts from the Validar button or Ctrl+S: the regions
 * are written back into the document XML and the save runs asynchronously. The business rule's
 * ProcessFinish event comes back through InvokeBR, which closes the form with OK or, when
 * auto-validation is pressed, fetches the document list and loads the next unread document. The
 * ribbon check boxes start from the user's profile options and write every change back to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using static Elredor.NavegaDoc.Data.FiscalInvoiceData;
using Elredor.Common.Controls;
using Elredor.ContamaticaUtils;
using static Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData;
using Elredor.IUContamatica;
using C1.Win.C1Ribbon;
using Elredor.NavegaDoc.BusinessRules;

namespace Elredor.IUNavegadoc
{
    public class FrmFiscalAlritraDocumentEditor : C1RibbonForm
    {
        #region Controls

        private System.ComponentModel.IContainer components = null;
        private C1.Win.C1Ribbon.C1Ribbon c1Ribbon1;
        private C1.Win.C1Ribbon.RibbonApplicationMenu RBtnApplicationMenu;
        private C1.Win.C1Ribbon.RibbonConfigToolBar RBtnConfigToolBar;
        private C1.Win.C1Ribbon.RibbonQat RBtnQat;
        private C1.Win.C1Ribbon.RibbonTab tabEditor;
        private C1.Win.C1Ribbon.RibbonGroup grpView1;
        private C1.Win.C1Ribbon.RibbonToolBar grptb_Validacion;
        private C1.Win.C1Ribbon.RibbonButton rbtnValidar;
        private C1.Win.C1Ribbon.RibbonButton rbtnCancelar;
        private C1.Win.C1Ribbon.RibbonGroup grpView;
        private C1.Win.C1Ribbon.RibbonToggleButton rbtnShowAllRegions;
        private C1.Win.C1Ribbon.RibbonToggleButton rbtnMuestraControlesAutocompletar;
        private C1.Win.C1Ribbon.RibbonGroup grpRotate;
        private C1.Win.C1Ribbon.RibbonButton rbtnAjustarPorAlto;
        private C1.Win.C1Ribbon.RibbonButton rbtnAjustarPorAncho;
        private C1.Win.C1Ribbon.RibbonButton rbtnZoomIn;
        private C1.Win.C1Ribbon.RibbonButton rbtnZoomOut;
        private C1.Win.C1Ribbon.C1StatusBar stbPanelGeneral;
        private C1.Win.C1Ribbon.RibbonLabel rLbl1;
        private C1.Win.C1Ribbon.RibbonButton rBtnInited;
        private C1.Win.C1Ribbon.RibbonGroup grpDatos;
        private C1.Win.C1Ribbon.RibbonButton rbtnSwapDocType;
        private C1.Win.C1Ribbon.RibbonButton rbtnColocarFoco;
        private C1.Win.C1Ribbon.RibbonButton rbtnMarcarControl;
        private C1.Win.C1Ribbon.RibbonButton rbtnBorrarLineaImpuesto;
        private C1.Win.C1Ribbon.RibbonGroup rgrpHelp;
        private C1.Win.C1Ribbon.RibbonToolBar grptb_Zoom;
        private C1.Win.C1Ribbon.RibbonToolBar grptb_Ajustar;
        private C1.Win.C1Ribbon.RibbonLabel rLblAjustar;
        private C1.Win.C1Ribbon.RibbonLabel rLblZoom;
        private C1.Win.C1Ribbon.RibbonToggleButton rbtnAutoValidation;
        private C1.Win.C1Ribbon.RibbonGroup grp_Conf_Parametros;
        private C1.Win.C1Ribbon.RibbonButton rbtnSplitRetencion;
        private C1.Win.C1Ribbon.RibbonCheckBox chkSugerirImporte;
        private C1.Win.C1Ribbon.RibbonCheckBox chkSugerirPorcentajeImpuesto;
        private C1.Win.C1Ribbon.RibbonCheckBox chkCambioEnNifError;
        private C1.Win.C1Ribbon.RibbonLabel rLblConfParametros;
        private C1.Win.C1Ribbon.RibbonButton rbtnRotateClockwise;
        private C1.Win.C1Ribbon.RibbonButton rbtnRotateCounterclockwise;
        private IUFiscal.SemanticDocumentViewerAlritra semanticViewer;
        private C1.Win.C1Ribbon.RibbonSeparator rSep;
        private C1.Win.C1Ribbon.RibbonCheckBox chkUseRecargo;
        private C1.Win.C1Ribbon.RibbonCheckBox chkUseRetencion;
        private C1.Win.C1Ribbon.RibbonLabel ribbonLabel1;
        private C1.Win.C1Ribbon.RibbonGroup grpConcepto;
        private C1.Win.C1Ribbon.RibbonButton rbtnConcepto;
        private C1.Win.C1Ribbon.RibbonCheckBox chkRecalculoAutomatico;
        private C1.Win.C1Ribbon.RibbonLabel rLblConcepto;
        private C1.Win.C1Ribbon.RibbonSplitButton rbtnAyuda;
        private C1.Win.C1Ribbon.RibbonButton rbtnTeclaRapida;
        private C1.Win.C1Ribbon.RibbonButton rbtnAyudaTecla;

        #endregion

        #region Class Attributes

        /// <summary>
        /// Makes LoadDocument calls run one at a time; a Mutex belongs to its owning thread, so the
        /// same thread can enter it again.
        /// </summary>
        private Mutex _load_document_mutex = new Mutex();
        /// <summary>
        /// Row number of the focused tax-group control, or 0 when the focused control is not a tax
        /// row; a value of 0 turns off tax-line deletion.
        /// </summary>
        private int _actual_control_index;
        /// <summary>
        /// Replaced on each LoadDocument; SaveToDocumentLocal only saves its first row.
        /// </summary>
        private AlritraInvoiceValuesDataTable _fiscal_data;
        private ENTIDAD_ALRITRADataTable _fiscal_other;
        /// <summary>
        /// Regions parsed from the page's OCR data; the viewer edits them and SaveToDocumentLocal
        /// serializes them back into the document.
        /// </summary>
        private SemanticRegionCollection _semmantic_regions;
        /// <summary>
        /// GUIDs of documents saved in this session or that failed to load; InvokeBR(DataTable)
        /// skips them so the same document is not offered again.
        /// </summary>
        private List<string> _ids_pendientes_grabar = new List<string>();
        /// <summary>
        /// While visible, saving and keyboard shortcuts are ignored; it is hidden when the document
        /// list request finishes.
        /// </summary>
        private ShieldProgressBar _splash;
        private UserProfile _user_profile = null;
        /// <summary>
        /// Source of the company offset, the software source used for the user level, and the query
        /// for the next documents.
        /// </summary>
        private XElement _filter_to_process = null;
        private Elredor.NavegaDoc.BusinessRules.ContamaticaBR _contamatica_business_rule = null;
        /// <summary>
        /// Last document passed to LoadDocument; SaveToDocumentLocal writes to this document.
        /// </summary>
        private XElement _current_document;
        /// <summary>
        /// Option set read from the user profile section; SetOptions reads from it and the check
        /// box handlers write into it.
        /// </summary>
        private ContamaticaUserProfileOptions _contamatica_profile;
        private NavegadocProfile _app_profile;

        #endregion


        #region Constructor


        public FrmFiscalAlritraDocumentEditor(XElement filter, Elredor.NavegaDoc.BusinessRules.ContamaticaBR contamatica_business_rule, NavegadocProfile app_profile, UserProfile current_user_profile)
        {
            // The controls must exist before SetOptions and RegisterEvents touch them.
            InitializeComponent();
            _contamatica_business_rule = contamatica_business_rule;
            FiltersHelper.GetCompanyPeriodInfo(filter);

            _app_profile = app_profile;
            _user_profile = current_user_profile;
            _filter_to_process = filter;
            // The options come from the profile section named by
            // ContamaticaUserProfileOptions.Name.
            _contamatica_profile = new ContamaticaUserProfileOptions(current_user_profile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));

            // Runs before RegisterEvents, so setting Checked here does not fire the handlers that
            // write the same values back to the profile.
            SetOptions();

            RegisterEvents();
            NavegadocProfile np = new NavegadocProfile();
            this.Icon = np.GetProductIcon();

            Utils.SetMultiLanguage(this );
            _splash = new ShieldProgressBar(this);

            // Save and list results arrive through this event; Dispose removes the handler.
            _contamatica_business_rule.ProcessFinish += InvokeBR;
            this.semanticViewer.SetUserProfile(_contamatica_profile);            
        }

        #endregion
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The business rule is the validation page's: its later completions must not reach a disposed form.
            if (disposing)
                _contamatica_business_rule.ProcessFinish -= InvokeBR;
            base.Dispose(disposing);
        }


        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFiscalAlritraDocumentEditor));
            this.c1Ribbon1 = new C1.Win.C1Ribbon.C1Ribbon();
            this.RBtnApplicationMenu = new C1.Win.C1Ribbon.RibbonApplicationMenu();
            this.RBtnConfigToolBar = new C1.Win.C1Ribbon.RibbonConfigToolBar();
            this.RBtnQat = new C1.Win.C1Ribbon.RibbonQat();
            this.tabEditor = new C1.Win.C1Ribbon.RibbonTab();
            this.grpView1 = new C1.Win.C1Ribbon.RibbonGroup();
            this.grptb_Validacion = new C1.Win.C1Ribbon.RibbonToolBar();
            this.rbtnValidar = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnCancelar = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnAutoValidation = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.grpDatos = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnSwapDocType = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnColocarFoco = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnMarcarControl = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnBorrarLineaImpuesto = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnSplitRetencion = new C1.Win.C1Ribbon.RibbonButton();
            this.grpConcepto = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnConcepto = new C1.Win.C1Ribbon.RibbonButton();
            this.chkRecalculoAutomatico = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rLblConcepto = new C1.Win.C1Ribbon.RibbonLabel();
            this.grpView = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnShowAllRegions = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.rbtnMuestraControlesAutocompletar = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.grp_Conf_Parametros = new C1.Win.C1Ribbon.RibbonGroup();
            this.chkSugerirImporte = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.chkSugerirPorcentajeImpuesto = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.chkCambioEnNifError = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rLblConfParametros = new C1.Win.C1Ribbon.RibbonLabel();
            this.rSep = new C1.Win.C1Ribbon.RibbonSeparator();
            this.chkUseRecargo = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.chkUseRetencion = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.ribbonLabel1 = new C1.Win.C1Ribbon.RibbonLabel();
            this.grpRotate = new C1.Win.C1Ribbon.RibbonGroup();
            this.grptb_Ajustar = new C1.Win.C1Ribbon.RibbonToolBar();
            this.rLblAjustar = new C1.Win.C1Ribbon.RibbonLabel();
            this.rbtnAjustarPorAlto = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnAjustarPorAncho = new C1.Win.C1Ribbon.RibbonButton();
            this.grptb_Zoom = new C1.Win.C1Ribbon.RibbonToolBar();
            this.rLblZoom = new C1.Win.C1Ribbon.RibbonLabel();
            this.rbtnZoomIn = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnZoomOut = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnRotateClockwise = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnRotateCounterclockwise = new C1.Win.C1Ribbon.RibbonButton();
            this.rgrpHelp = new C1.Win.C1Ribbon.RibbonGroup();
            this.stbPanelGeneral = new C1.Win.C1Ribbon.C1StatusBar();
            this.rLbl1 = new C1.Win.C1Ribbon.RibbonLabel();
            this.rBtnInited = new C1.Win.C1Ribbon.RibbonButton();
            this.semanticViewer = new IUFiscal.SemanticDocumentViewerAlritra();
            this.rbtnAyuda = new C1.Win.C1Ribbon.RibbonSplitButton();
            this.rbtnTeclaRapida = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnAyudaTecla = new C1.Win.C1Ribbon.RibbonButton();
            ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stbPanelGeneral)).BeginInit();
            this.SuspendLayout();
            // 
            // c1Ribbon1
            // 
            this.c1Ribbon1.AllowDrop = true;
            this.c1Ribbon1.ApplicationMenuHolder = this.RBtnApplicationMenu;
            this.c1Ribbon1.ConfigToolBarHolder = this.RBtnConfigToolBar;
            this.c1Ribbon1.Name = "c1Ribbon1";
            this.c1Ribbon1.QatHolder = this.RBtnQat;
            this.c1Ribbon1.Tabs.Add(this.tabEditor);
            // 
            // RBtnApplicationMenu
            // 
            this.RBtnApplicationMenu.LargeImage = ((System.Drawing.Image)(resources.GetObject("RBtnApplicationMenu.LargeImage")));
            this.RBtnApplicationMenu.Name = "RBtnApplicationMenu";
            // 
            // RBtnConfigToolBar
            // 
            this.RBtnConfigToolBar.Name = "RBtnConfigToolBar";
            // 
            // RBtnQat
            // 
            this.RBtnQat.Name = "RBtnQat";
            this.RBtnQat.Visible = false;
            // 
            // tabEditor
            // 
            this.tabEditor.Groups.Add(this.grpView1);
            this.tabEditor.Groups.Add(this.grpDatos);
            this.tabEditor.Groups.Add(this.grpConcepto);
            this.tabEditor.Groups.Add(this.grpView);
            this.tabEditor.Groups.Add(this.grp_Conf_Parametros);
            this.tabEditor.Groups.Add(this.grpRotate);
            this.tabEditor.Groups.Add(this.rgrpHelp);
            this.tabEditor.Name = "tabEditor";
            this.tabEditor.Text = "Documento";
            // 
            // grpView1
            // 
            this.grpView1.Items.Add(this.grptb_Validacion);
            this.grpView1.Items.Add(this.rbtnValidar);
            this.grpView1.Items.Add(this.rbtnCancelar);
            this.grpView1.Items.Add(this.rbtnAutoValidation);
            this.grpView1.Name = "grpView1";
            this.grpView1.Text = "Validación";
            // 
            // grptb_Validacion
            // 
            this.grptb_Validacion.Name = "grptb_Validacion";
            // 
            // rbtnValidar
            // 
            this.rbtnValidar.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnValidar.LargeImage")));
            this.rbtnValidar.Name = "rbtnValidar";
            this.rbtnValidar.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnValidar.SmallImage")));
            this.rbtnValidar.Text = "Validar";
            // 
            // rbtnCancelar
            // 
            this.rbtnCancelar.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnCancelar.LargeImage")));
            this.rbtnCancelar.Name = "rbtnCancelar";
            this.rbtnCancelar.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnCancelar.SmallImage")));
            this.rbtnCancelar.Text = "Cancelar";
            this.rbtnCancelar.Visible = false;
            // 
            // rbtnAutoValidation
            // 
            this.rbtnAutoValidation.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnAutoValidation.LargeImage")));
            this.rbtnAutoValidation.Name = "rbtnAutoValidation";
            this.rbtnAutoValidation.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnAutoValidation.SmallImage")));
            this.rbtnAutoValidation.Text = "Validación automatica";
            // 
            // grpDatos
            // 
            this.grpDatos.Items.Add(this.rbtnSwapDocType);
            this.grpDatos.Items.Add(this.rbtnColocarFoco);
            this.grpDatos.Items.Add(this.rbtnMarcarControl);
            this.grpDatos.Items.Add(this.rbtnBorrarLineaImpuesto);
            this.grpDatos.Items.Add(this.rbtnSplitRetencion);
            this.grpDatos.Name = "grpDatos";
            this.grpDatos.Text = "Datos fiscales";
            // 
            // rbtnSwapDocType
            // 
            this.rbtnSwapDocType.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnSwapDocType.LargeImage")));
            this.rbtnSwapDocType.Name = "rbtnSwapDocType";
            this.rbtnSwapDocType.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnSwapDocType.SmallImage")));
            this.rbtnSwapDocType.Text = "Invertir receptor/emisor";
            // 
            // rbtnColocarFoco
            // 
            this.rbtnColocarFoco.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnColocarFoco.LargeImage")));
            this.rbtnColocarFoco.Name = "rbtnColocarFoco";
            this.rbtnColocarFoco.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnColocarFoco.SmallImage")));
            this.rbtnColocarFoco.Text = "Marcar emisor";
            // 
            // rbtnMarcarControl
            // 
            this.rbtnMarcarControl.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnMarcarControl.LargeImage")));
            this.rbtnMarcarControl.Name = "rbtnMarcarControl";
            this.rbtnMarcarControl.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnMarcarControl.SmallImage")));
            this.rbtnMarcarControl.Text = "Marcar receptor";
            // 
            // rbtnBorrarLineaImpuesto
            // 
            this.rbtnBorrarLineaImpuesto.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnBorrarLineaImpuesto.LargeImage")));
            this.rbtnBorrarLineaImpuesto.Name = "rbtnBorrarLineaImpuesto";
            this.rbtnBorrarLineaImpuesto.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnBorrarLineaImpuesto.SmallImage")));
            this.rbtnBorrarLineaImpuesto.Text = "Borrar línea de impuesto";
            // 
            // rbtnSplitRetencion
            // 
            this.rbtnSplitRetencion.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnSplitRetencion.LargeImage")));
            this.rbtnSplitRetencion.Name = "rbtnSplitRetencion";
            this.rbtnSplitRetencion.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnSplitRetencion.SmallImage")));
            this.rbtnSplitRetencion.Text = "Retención";
            this.rbtnSplitRetencion.Visible = false;
            // 
            // grpConcepto
            // 
            this.grpConcepto.Items.Add(this.rbtnConcepto);
            this.grpConcepto.Items.Add(this.chkRecalculoAutomatico);
            this.grpConcepto.Items.Add(this.rLblConcepto);
            this.grpConcepto.Name = "grpConcepto";
            this.grpConcepto.Text = "Concepto";
            // 
            // rbtnConcepto
            // 
            this.rbtnConcepto.Name = "rbtnConcepto";
            this.rbtnConcepto.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnConcepto.SmallImage")));
            this.rbtnConcepto.Text = "Concepto";
            // 
            // chkRecalculoAutomatico
            // 
            this.chkRecalculoAutomatico.Name = "chkRecalculoAutomatico";
            this.chkRecalculoAutomatico.Text = "Recalcular concepto";
            // 
            // rLblConcepto
            // 
            this.rLblConcepto.Name = "rLblConcepto";
            // 
            // grpView
            // 
            this.grpView.Items.Add(this.rbtnShowAllRegions);
            this.grpView.Items.Add(this.rbtnMuestraControlesAutocompletar);
            this.grpView.Name = "grpView";
            this.grpView.Text = "Vista";
            // 
            // rbtnShowAllRegions
            // 
            this.rbtnShowAllRegions.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnShowAllRegions.LargeImage")));
            this.rbtnShowAllRegions.Name = "rbtnShowAllRegions";
            this.rbtnShowAllRegions.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnShowAllRegions.SmallImage")));
            this.rbtnShowAllRegions.Text = "Mostrar regiones detectadas";
            // 
            // rbtnMuestraControlesAutocompletar
            // 
            this.rbtnMuestraControlesAutocompletar.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnMuestraControlesAutocompletar.LargeImage")));
            this.rbtnMuestraControlesAutocompletar.Name = "rbtnMuestraControlesAutocompletar";
            this.rbtnMuestraControlesAutocompletar.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnMuestraControlesAutocompletar.SmallImage")));
            this.rbtnMuestraControlesAutocompletar.Text = "Mostrar controles autocompletar";
            // 
            // grp_Conf_Parametros
            // 
            this.grp_Conf_Parametros.Items.Add(this.chkSugerirImporte);
            this.grp_Conf_Parametros.Items.Add(this.chkSugerirPorcentajeImpuesto);
            this.grp_Conf_Parametros.Items.Add(this.chkCambioEnNifError);
            this.grp_Conf_Parametros.Items.Add(this.rLblConfParametros);
            this.grp_Conf_Parametros.Items.Add(this.rSep);
            this.grp_Conf_Parametros.Items.Add(this.chkUseRecargo);
            this.grp_Conf_Parametros.Items.Add(this.chkUseRetencion);
            this.grp_Conf_Parametros.Items.Add(this.ribbonLabel1);
            this.grp_Conf_Parametros.Name = "grp_Conf_Parametros";
            this.grp_Conf_Parametros.Text = "Parámetros";
            // 
            // chkSugerirImporte
            // 
            this.chkSugerirImporte.Name = "chkSugerirImporte";
            this.chkSugerirImporte.Text = "Sugerir importe";
            // 
            // chkSugerirPorcentajeImpuesto
            // 
            this.chkSugerirPorcentajeImpuesto.Name = "chkSugerirPorcentajeImpuesto";
            this.chkSugerirPorcentajeImpuesto.Text = "Verificar % IVA";
            // 
            // chkCambioEnNifError
            // 
            this.chkCambioEnNifError.Name = "chkCambioEnNifError";
            this.chkCambioEnNifError.Text = "Alertar en NIF/CIF inválido";
            // 
            // rLblConfParametros
            // 
            this.rLblConfParametros.Name = "rLblConfParametros";
            // 
            // rSep
            // 
            this.rSep.Name = "rSep";
            // 
            // chkUseRecargo
            // 
            this.chkUseRecargo.Name = "chkUseRecargo";
            this.chkUseRecargo.Text = "Usar recargo";
            // 
            // chkUseRetencion
            // 
            this.chkUseRetencion.Name = "chkUseRetencion";
            this.chkUseRetencion.Text = "Usar retencion";
            // 
            // ribbonLabel1
            // 
            this.ribbonLabel1.Name = "ribbonLabel1";
            // 
            // grpRotate
            // 
            this.grpRotate.Items.Add(this.grptb_Ajustar);
            this.grpRotate.Items.Add(this.grptb_Zoom);
            this.grpRotate.Items.Add(this.rbtnRotateClockwise);
            this.grpRotate.Items.Add(this.rbtnRotateCounterclockwise);
            this.grpRotate.Name = "grpRotate";
            this.grpRotate.Text = "Ajustar vista";
            // 
            // grptb_Ajustar
            // 
            this.grptb_Ajustar.Items.Add(this.rLblAjustar);
            this.grptb_Ajustar.Items.Add(this.rbtnAjustarPorAlto);
            this.grptb_Ajustar.Items.Add(this.rbtnAjustarPorAncho);
            this.grptb_Ajustar.Name = "grptb_Ajustar";
            // 
            // rLblAjustar
            // 
            this.rLblAjustar.Name = "rLblAjustar";
            this.rLblAjustar.Text = "Ajustar";
            // 
            // rbtnAjustarPorAlto
            // 
            this.rbtnAjustarPorAlto.Name = "rbtnAjustarPorAlto";
            this.rbtnAjustarPorAlto.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnAjustarPorAlto.SmallImage")));
            this.rbtnAjustarPorAlto.ToolTip = "Ajustar por alto";
            // 
            // rbtnAjustarPorAncho
            // 
            this.rbtnAjustarPorAncho.Name = "rbtnAjustarPorAncho";
            this.rbtnAjustarPorAncho.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnAjustarPorAncho.SmallImage")));
            this.rbtnAjustarPorAncho.ToolTip = "Ajustar por ancho";
            // 
            // grptb_Zoom
            // 
            this.grptb_Zoom.Items.Add(this.rLblZoom);
            this.grptb_Zoom.Items.Add(this.rbtnZoomIn);
            this.grptb_Zoom.Items.Add(this.rbtnZoomOut);
            this.grptb_Zoom.Name = "grptb_Zoom";
            // 
            // rLblZoom
            // 
            this.rLblZoom.Name = "rLblZoom";
            this.rLblZoom.Text = "Zoom";
            // 
            // rbtnZoomIn
            // 
            this.rbtnZoomIn.Name = "rbtnZoomIn";
            this.rbtnZoomIn.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnZoomIn.SmallImage")));
            this.rbtnZoomIn.ToolTip = "Acercar";
            // 
            // rbtnZoomOut
            // 
            this.rbtnZoomOut.Name = "rbtnZoomOut";
            this.rbtnZoomOut.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnZoomOut.SmallImage")));
            this.rbtnZoomOut.ToolTip = "Alejar";
            // 
            // rbtnRotateClockwise
            // 
            this.rbtnRotateClockwise.Name = "rbtnRotateClockwise";
            this.rbtnRotateClockwise.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnRotateClockwise.SmallImage")));
            this.rbtnRotateClockwise.Text = "Girar a Derecha";
            this.rbtnRotateClockwise.Visible = false;
            this.rbtnRotateClockwise.Click += new System.EventHandler(this.rbtnRotateRight_Click);
            // 
            // rbtnRotateCounterclockwise
            // 
            this.rbtnRotateCounterclockwise.Name = "rbtnRotateCounterclockwise";
            this.rbtnRotateCounterclockwise.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnRotateCounterclockwise.SmallImage")));
            this.rbtnRotateCounterclockwise.Text = "Girar a Izquierda";
            this.rbtnRotateCounterclockwise.Visible = false;
            this.rbtnRotateCounterclockwise.Click += new System.EventHandler(this.rbtnRotateLeft_Click);
            // 
            // rgrpHelp
            // 
            this.rgrpHelp.Items.Add(this.rbtnAyuda);
            this.rgrpHelp.Name = "rgrpHelp";
            this.rgrpHelp.Text = "Ayuda";
            // 
            // stbPanelGeneral
            // 
            this.stbPanelGeneral.LeftPaneItems.Add(this.rLbl1);
            this.stbPanelGeneral.LeftPaneItems.Add(this.rBtnInited);
            this.stbPanelGeneral.Name = "stbPanelGeneral";
            this.stbPanelGeneral.SizingGrip = false;
            // 
            // rLbl1
            // 
            this.rLbl1.Name = "rLbl1";
            // 
            // rBtnInited
            // 
            this.rBtnInited.Name = "rBtnInited";
            // 
            // semanticViewer
            // 
            this.semanticViewer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.semanticViewer.BGColorDisabledField = System.Drawing.Color.Empty;
            this.semanticViewer.BGColorNormalField = System.Drawing.Color.White;
            this.semanticViewer.BGColorSelectedField = System.Drawing.Color.Orange;
            this.semanticViewer.BGColorSuggestedField = System.Drawing.Color.YellowGreen;
            this.semanticViewer.BGColorWrongField = System.Drawing.Color.Red;
            this.semanticViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.semanticViewer.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.semanticViewer.Location = new System.Drawing.Point(0, 156);
            this.semanticViewer.Name = "semanticViewer";
            this.semanticViewer.ShowAllRegions = false;
            this.semanticViewer.Size = new System.Drawing.Size(1076, 704);
            this.semanticViewer.TabIndex = 9;
            this.semanticViewer.UseOCRRegions = true;
            // 
            // rbtnAyuda
            // 
            this.rbtnAyuda.Items.Add(this.rbtnTeclaRapida);
            this.rbtnAyuda.Items.Add(this.rbtnAyudaTecla);
            this.rbtnAyuda.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnAyuda.LargeImage")));
            this.rbtnAyuda.Name = "rbtnAyuda";
            this.rbtnAyuda.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnAyuda.SmallImage")));
            // 
            // rbtnTeclaRapida
            // 
            this.rbtnTeclaRapida.Name = "rbtnTeclaRapida";
            this.rbtnTeclaRapida.Text = "Teclas rápidas";
            // 
            // rbtnAyudaTecla
            // 
            this.rbtnAyudaTecla.Name = "rbtnAyudaTecla";
            this.rbtnAyudaTecla.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnAyudaTecla.SmallImage")));
            this.rbtnAyudaTecla.Text = "Ayuda";
            // 
            // FrmFiscalAlritraDocumentEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1076, 882);
            this.Controls.Add(this.semanticViewer);
            this.Controls.Add(this.stbPanelGeneral);
            this.Controls.Add(this.c1Ribbon1);
            this.Name = "FrmFiscalAlritraDocumentEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Revisión del documento";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stbPanelGeneral)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Methods

        #region Form Methods

        /// <summary>
        /// Returns true only when page 1 exists and the viewer accepts the data. It returns false
        /// when there is no page 1, and also on any exception, which is logged. Only page 1 of the
        /// document is read.
        /// </summary>
        public bool LoadDocument(XElement document)
        {
            bool result = false;
            // Held until the finally block releases it, so a failure cannot leave it locked.
            _load_document_mutex.WaitOne();
            try
            {
                _current_document = document;
                
                Stream document_image_buffer = null;
                MemoryStream document_ocr_buffer = new MemoryStream();
                
                // Gives -1 when there is no filter; this offset selects the company's third
                // parties below.
                int file_initial_offset = GetCompanyInitialOffset(); 
                
                XElement page = DocumentWraper.GetPage(document, 1);
                // When there is no first page, the viewer is left unchanged and the method returns
                // false.
                if (page != null)
                {
                    string document_guid = DocumentWraper.GetGuid(document);
                    string document_page_guid = DocumentPageWrapper.GetGuid(page);


                    document_image_buffer = _contamatica_business_rule.GetDocumentImage(document_guid, document_page_guid);
                    
                    XElement pageOCR = DocumentWraper.GetOCRData(document, 1);
                    Elredor.NavegaDoc.Utils.Utils.XElementToStream(pageOCR, document_ocr_buffer);

                    // Both streams are rewound so the readers below start at byte 0.
                    document_image_buffer.Seek(0, SeekOrigin.Begin);
                    document_ocr_buffer.Seek(0, SeekOrigin.Begin);


                    _fiscal_data = new AlritraInvoiceValuesDataTable();
                    _semmantic_regions = new SemanticRegionCollection();
                    
                    // When the OCR data cannot be parsed, the code falls back to an empty region
                    // set, so the image can still be shown and edited.
                    try
                    {
                        _semmantic_regions.Load(document_ocr_buffer);
                    }
                    catch
                    {
                        _semmantic_regions.LoadEmpty();
                    }

                    // Fills _fiscal_data with the stored fiscal values for this document GUID.
                    _contamatica_business_rule.ObtenerDatosFiscalesDocumento(document_guid, _fiscal_data, NavegaDocEnums.SoftwareGestion.Alritra);
                    DataTable tbl_other = _contamatica_business_rule.ObtenerTercerosFiscales(file_initial_offset, TerceroBR.TipoNombreTabla.RECIBIDA, NavegaDocEnums.SoftwareGestion.Alritra);
                    // The 'as' cast gives null when the table has another type, and that null is
                    // passed on to the viewer.
                    _fiscal_other = tbl_other as ENTIDAD_ALRITRADataTable;


                    DataSet tablasEmpresaPeriodo = _contamatica_business_rule.GetCompanyPeriodData(false);
                    String month = DocumentWraper.GetPeriod(document);
                    // The document holds its period's GUID. If no row matches, a null period row goes to
                    // the viewer.
                    DataRow[] periodos = tablasEmpresaPeriodo.Tables[Tablenames.PERIOD].Select(String.Format("GUID='{0}'", month));
                    DataRow periodoDr = null;
                    if (periodos.Length > 0)
                    {
                        periodoDr = periodos[0];
                    }
                    
                    // The user level decides what the viewer lets the user edit; see GetUserLevel.
                    result = semanticViewer.SetDocument(document_image_buffer, _semmantic_regions, _fiscal_other, _fiscal_data, GetUserLevel(), periodoDr);

                }
            }
            catch (Exception ex)
            {
                result = false;
                _contamatica_business_rule.WriteLog(ex);
            }
            finally
            {
                _load_document_mutex.ReleaseMutex();
            }

            return result;
        }

        /// <summary>
        /// Queues an asynchronous save of the current document. The form stays open until the save
        /// result comes back through InvokeBR.
        /// </summary>
        private void SaveToDocumentLocal()
        {
            if (_splash.Visible) return;
            
            // Valido el control que este en el foco para que tome el ultimo valor cargado
            semanticViewer.Validate(false);
            // When there is no fiscal row, nothing is saved and no callback follows, so the form
            // stays open.
            if (_fiscal_data != null && _fiscal_data.Rows.Count > 0)
            {
                // The local copy keeps the save bound to this document even if _current_document
                // changes before the worker runs.
                XElement current_document = _current_document;
                string document_guid = DocumentWraper.GetGuid(current_document);
                ContamaticaUtils.Data.InvoiceContextData stateContext = new ContamaticaUtils.Data.InvoiceContextData();

                // The regions are serialized, rewound, parsed again and stored as page 1's OCR
                // data, so the XML in memory matches what is saved.
                MemoryStream buffer = new MemoryStream();
                _semmantic_regions.SaveXml(buffer);
                buffer.Seek(0, SeekOrigin.Begin);
                XElement xData = XElement.Load(XmlReader.Create(buffer));
                DocumentWraper.SetOCRData(current_document, 1, xData);
                
                // Added before the save starts, so a list refresh cannot load this document again;
                // InvokeBR removes it again when the save fails.
                _ids_pendientes_grabar.Add(document_guid);
                // The invoke id must match the "SaveFiscalContextToDocument" case in InvokeBR.
                _contamatica_business_rule.Invoke(new AsyncInvoker.MethodInvoker(() => _contamatica_business_rule.SaveDocumentFiscalData(current_document, _fiscal_data[0], buffer, _fiscal_other, _user_profile)), "SaveFiscalContextToDocument");
            }
        }

        /// <summary>
        /// The level starts as User and becomes Supervisor when the caller is Unity or the filter's
        /// software source is Gescon or Sage. For example, a non-Unity caller with a Sage filter
        /// gets Supervisor, and any other source stays User.
        /// </summary>
        private int GetUserLevel()
        {
            int userlevel = (int)NavegaDocEnums.UserLevel.User;
            if (_app_profile.callerId == NavegadocProfile.CallerId.Unity)
                userlevel = (int)NavegaDocEnums.UserLevel.Supervisor;
            else
            {
                NavegaDocEnums.SoftwareGestion software_source = FiltersHelper.GetSoftwareSourceFromfilter(_filter_to_process);
                switch (software_source)
                {
                    case NavegaDocEnums.SoftwareGestion.Gescon:
                    case NavegaDocEnums.SoftwareGestion.Sage:
                        userlevel = (int)NavegaDocEnums.UserLevel.Supervisor;
                        break;
                    default:
                        break;
                }
            }
            return userlevel;
        }

        /// <summary>
        /// ProcessFinish can be raised off the UI thread. Invoke runs the handler on the UI thread
        /// and waits for it, so the form and its controls are only touched from the UI thread.
        /// </summary>
        private void InvokeBR(AsyncInvokerEventArgs e)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker x;
                x = delegate
                {
                    InvokeBR(e.Result, e.InvokeId, e.Error);
                };
                this.Invoke(x);
            }
            else InvokeBR(e.Result, e.InvokeId, e.Error);
        }
        
        #endregion
        #region Register events

        /// <summary>
        /// The rotate buttons are wired in InitializeComponent, not here.
        /// </summary>
        private void RegisterEvents()
        {
            semanticViewer.FocusInvoiceControl += new System.EventHandler<FocusInvoiceControlArgs>(SemanticEditor_FocusInvoiceControl);
            rbtnShowAllRegions.Click += rbtnShowAllRegions_Click;
            rbtnMuestraControlesAutocompletar.Click += new EventHandler(rbtnMuestraControlesAutocompletar_Click);
            this.rbtnAjustarPorAlto.Click += new System.EventHandler(this.rbtnAjustarPorAlto_Click);
            this.rbtnAjustarPorAncho.Click += new System.EventHandler(this.rbtnAjustarPorAncho_Click);
            this.rbtnZoomIn.Click += new System.EventHandler(this.rbtnZoomIn_Click);
            this.rbtnZoomOut.Click += new System.EventHandler(this.rbtnZoomOut_Click);
            this.rbtnValidar.Click += new System.EventHandler(this.rbtnBuscarMatcher_Click);
            this.rbtnCancelar.Click += new System.EventHandler(this.rbtnCancelar_Click);
            this.rbtnBorrarLineaImpuesto.Click += new System.EventHandler(this.btnDesmarcarControl_Click);
            this.rbtnColocarFoco.Click += new System.EventHandler(this.rColocarFoco_Click);
            this.rbtnMarcarControl.Click += new System.EventHandler(this.btnMarcarControl_Click);
            this.rbtnSwapDocType.Click += new System.EventHandler(this.rbtnSwapDocType_Click);
            this.rbtnTeclaRapida.Click += new System.EventHandler(this.rbtnTeclaRapida_Click);
            this.rbtnAyudaTecla.Click += new System.EventHandler(this.rbtnAyudaTecla_Click);
            this.chkSugerirPorcentajeImpuesto.CheckedChanged += new System.EventHandler(this.chkSugerirPorcentajeImpuesto_Click);
            this.chkSugerirImporte.CheckedChanged += new System.EventHandler(this.chkSugerirImporte_Click);
            // The NIF alert check box uses a handler that stores the WarmOnNifErrors option.
            this.chkCambioEnNifError.CheckedChanged += new System.EventHandler(this.rbtnGirarAutoValidacion_Click);
            this.chkUseRecargo.CheckedChanged+=new EventHandler(chkUseRecargo_CheckedChanged);
            this.chkUseRetencion.CheckedChanged += new EventHandler(chkUseRetencion_CheckedChanged);
            this.chkRecalculoAutomatico.CheckedChanged += new EventHandler(chkRecalculoAutomatico_CheckedChanged);
            rbtnAutoValidation.Click += new EventHandler(rbtnAutoValidation_Click);
            this.Load += new System.EventHandler(this.FormLoad);
            this.rbtnAyuda.Click += new System.EventHandler(this.rbtnAyuda_Click);
            // The retention button's Enabled state is set only once, here, from the profile;
            // changing chkUseRetencion later updates only the profile.
            toggleRetentionCount();
        }

        #endregion

        #region Set Options

        private void SetOptions()
        {
            this.chkSugerirPorcentajeImpuesto.Checked = _contamatica_profile.GetCheckTaxPercent();
            this.chkSugerirImporte.Checked = _contamatica_profile.GetAllowAmountSugestions();
            this.chkCambioEnNifError.Checked = _contamatica_profile.GetWarmOnNifErrors();
            this.chkUseRecargo.Checked = _contamatica_profile.GetUseRecargo();
            this.chkUseRetencion.Checked = _contamatica_profile.GetUseRetencion();
            this.chkRecalculoAutomatico.Checked = _contamatica_profile.GetRecalculateConcepto();
            this.rbtnAutoValidation.Pressed = _contamatica_profile.GetValidateNextDocumentAutomatically();
            
        }
        #endregion

        #region Context Menu Events
        /// <summary>
        /// The button is hidden in the designer; when it is used, it closes the form with Cancel
        /// and saves nothing.
        /// </summary>
        void rbtnCancelar_Click(object sender, EventArgs e) 
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion
        #region Tool Bar Events
        /// <summary>
        /// The Validar button saves; closing or loading the next document waits for the save
        /// callback.
        /// </summary>
        void rbtnBuscarMatcher_Click(object sender, EventArgs e)
        {
            SaveToDocumentLocal();
        }
        #endregion

        void toggleRetentionCount()
        {
            rbtnSplitRetencion.Enabled = _contamatica_profile.GetUseRetencion();
        }

        void rbtnShowAllRegions_Click(object sender, EventArgs e)
        {
            // Each click switches the viewer between showing all detected regions and hiding them.
            semanticViewer.ShowAllRegions = !semanticViewer.ShowAllRegions;
        }


        void rbtnMuestraControlesAutocompletar_Click(object sender, EventArgs e)
        {
            // Each click switches whether the viewer uses the OCR regions.
            semanticViewer.UseOCRRegions = !semanticViewer.UseOCRRegions;
        }

        void rbtnAjustarPorAlto_Click(object sender, EventArgs e)
        {
            semanticViewer.AdjustToAvailableWidth();
        }

        void rbtnAjustarPorAncho_Click(object sender, EventArgs e)
        {
            semanticViewer.AdjustToAvailableHeight();
        }

        void rbtnZoomIn_Click(object sender, EventArgs e)
        {
            semanticViewer.ZoomIn();
        }

        void rbtnZoomOut_Click(object sender, EventArgs e)
        {
            semanticViewer.ZoomOut();
        }

        void FormLoad(object sender, EventArgs e)
        {
        }

        void rbtnSwapDocType_Click(object sender, EventArgs e)
        {
            semanticViewer.SwapVendorRecipient();
        }

        void semanticViewer_ValidationError(object sender, ChangeValidationArgs e)
        {
        }


        void rbtnGirarAutoValidacion_Click(object sender, EventArgs e)
        {
            // Stores whether to alert on an invalid NIF/CIF.
            _contamatica_profile.SetWarmOnNifErrors(this.chkCambioEnNifError.Checked);
        }


        void rbtnAutoValidation_Click(object sender, EventArgs e)
        {
            // When pressed, a successful save loads the next document instead of closing the form.
            _contamatica_profile.SetValidateNextDocumentAutomatically(rbtnAutoValidation.Pressed);
        }

        void chkSugerirImporte_Click(object sender, EventArgs e)
        {
            _contamatica_profile.SetAllowAmountSugestions(this.chkSugerirImporte.Checked);
        }

        void chkSugerirPorcentajeImpuesto_Click(object sender, EventArgs e)
        {
            _contamatica_profile.SetCheckTaxPercent(this.chkSugerirPorcentajeImpuesto.Checked);
        }

        void chkUseRetencion_CheckedChanged(object sender, EventArgs e)
        {
            _contamatica_profile.SetUseRetencion(this.chkUseRetencion.Checked);
        }

        void chkRecalculoAutomatico_CheckedChanged(object sender, EventArgs e)
        {
            _contamatica_profile.SetRecalcularConcepto(this.chkRecalculoAutomatico.Checked);
        }

 
        void chkUseRecargo_CheckedChanged(object sender, EventArgs e)
        {
            _contamatica_profile.SetUseRecargo(this.chkUseRecargo.Checked);
        }

        #region ProcessCmdKey

        /// <summary>
        /// Handles the editor's keyboard shortcuts. While the splash is visible, every key goes to
        /// the base class. When a key is handled, the method returns true so no other control
        /// receives it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (_splash.Visible) return base.ProcessCmdKey(ref msg, keyData);
            switch (keyData)
            {
                #region Movimiento de Scrolls
                case Keys.Left | Keys.Alt:
                    Movimiento(SemanticDocumentViewer.ScrollMovement.HorizontalIzquierda);
                    break;
                case Keys.Right | Keys.Alt:
                    Movimiento(SemanticDocumentViewer.ScrollMovement.HorizontalDerecha);
                    break;
                case Keys.Up | Keys.Alt:
                    Movimiento(SemanticDocumentViewer.ScrollMovement.VerticalArriba);
                    break;
                case Keys.Down | Keys.Alt:
                    Movimiento(SemanticDocumentViewer.ScrollMovement.VerticalAbajo);
                    break;
                case Keys.Home | Keys.Alt:
                    Movimiento(SemanticDocumentViewer.ScrollMovement.PagPrevia);
                    break;
                case Keys.End | Keys.Alt:
                    Movimiento(SemanticDocumentViewer.ScrollMovement.PagSiguiente);
                    break;
                #endregion
                // Alt+PageUp rotates right and Alt+PageDown rotates left.
                case Keys.PageUp | Keys.Alt:
                    girarDerechaSemantica();
                    break;
                case Keys.PageDown | Keys.Alt:
                    girarIzquierdaSemantica();
                    break;
                case Keys.Add | Keys.Alt:
                    this.semanticViewer.ZoomIn();
                    break;
                case Keys.Subtract | Keys.Alt:
                    this.semanticViewer.ZoomOut();
                    break;
                // Ctrl+S does the same as the Validar button.
                case Keys.S | Keys.Control:
                    SaveToDocumentLocal();
                    break;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }

            return true;
        }

        #endregion


        #region menos importantes

        public void Movimiento(SemanticDocumentViewer.ScrollMovement tipo_moviemiento)
        {
            semanticViewer.DoScroll(tipo_moviemiento);
        }

        /// <summary>
        /// Layout is suspended during the zoom and then resumed with a layout pass, so the form
        /// lays out once.
        /// </summary>
        private void AjustarIncrementarSemantica()
        {
            this.SuspendLayout();
            semanticViewer.ZoomIn();
            this.ResumeLayout(true);
        }

        private void AjustarDecrementarSemantica()
        {
            this.SuspendLayout();
            semanticViewer.ZoomOut();
            this.ResumeLayout(true);

        }

        void girarIzquierdaSemantica()
        {
            semanticViewer.RotateLeft();
        }

        void girarDerechaSemantica()
        {
            semanticViewer.RotateRight();
        }

        private void rColocarFoco_Click(object sender, EventArgs e)
        {
            semanticViewer.SetHolderAsVendor();
        }

        private void btnMarcarControl_Click(object sender, EventArgs e)
        {
            semanticViewer.SetHolderAsRecipient();
        }

        private void btnDesmarcarControl_Click(object sender, EventArgs e)
        {
            AppDeleteRegion();
        }

        /// <summary>
        /// Only tax-group controls pass on their row number; every other control maps to 0. For
        /// example, tax row 2 gives 2 and enables deletion, while the vendor field gives 0 and
        /// disables it.
        /// </summary>
        private void SemanticEditor_FocusInvoiceControl(object sender, FocusInvoiceControlArgs e)
        {
            int row = e.IsTaxGroupControl?e.RowNum:0;
            SemanticEditor_FocusInvoiceControl(row);
        }

        private void rbtnRotateLeft_Click(object sender, EventArgs e)
        {
            semanticViewer.RotateLeft();
        }

        private void rbtnRotateRight_Click(object sender, EventArgs e)
        {
            semanticViewer.RotateRight();
        }
              
        #endregion

        #endregion

        #region events

        #region RequestAction
        

        /// <summary>
        /// Reads COMPANY_INIT from the filter's first period. With no filter the result is -1. If
        /// the value cannot be parsed, TryParse sets the result to 0. For example, "3" gives 3 and
        /// "abc" gives 0.
        /// </summary>
        private int GetCompanyInitialOffset()
        {
            int result = -1;
            if (_filter_to_process != null)
            {
                XElement firstPeriodata = FiltersHelper.GetFirstPeriodata(_filter_to_process);
                Int32.TryParse(firstPeriodata.Attribute("COMPANY_INIT").Value, out result);
            }
            return result;
        }


        /// <summary>
        /// Deletes only when a tax row has focus; 0 means the focused control is not a tax line.
        /// </summary>
        void AppDeleteRegion()
        {
            if (_actual_control_index > 0)
            {
                semanticViewer.DeleteTaxLine(_actual_control_index);
            }
        }

        #endregion

        private void SemanticEditor_FocusInvoiceControl(int index)
        {
            _actual_control_index = index;
            // Keeps the delete button in step with the index that AppDeleteRegion checks.
            rbtnBorrarLineaImpuesto.Enabled = index > 0;
        }

        /// <summary>
        /// The result comes back through InvokeBR under the id "ListaDocumentos".
        /// </summary>
        private void CargaDataSourceAsync()
        {
            _contamatica_business_rule.Invoke(new AsyncInvoker.MethodInvoker(() => _contamatica_business_rule.GetDocumentsToValidate(_filter_to_process, _user_profile)), "ListaDocumentos");
        }

        #region Invoke BR Methodos
        
        /// <summary>
        /// Loads the first row that can be loaded and returns, leaving the form open. A row is
        /// skipped when its state is Readed or its id is already in _ids_pendientes_grabar. If the
        /// table is null or no row loads, the form closes with OK. Any exception, such as an
        /// unknown state name from Enum.Parse, is shown and logged, and the form also closes with
        /// OK.
        /// </summary>
        private void InvokeBR(DataTable dts)
        {
            try
            {
                if (dts != null)
                {
                    foreach (DataRow dr in dts.Rows)
                    {
                        // An empty metadata_state counts as Pending, so a document with no state
                        // is offered.
                        string doc_state_str = String.IsNullOrEmpty(dr["metadata_state"].ToString()) ? DocumentEnums.MetadataState.Pending.ToString() : dr["metadata_state"].ToString();
                        DocumentEnums.MetadataState doc_state = (DocumentEnums.MetadataState)Enum.Parse(typeof(DocumentEnums.MetadataState), doc_state_str);
                        if (doc_state != DocumentEnums.MetadataState.Readed && !_ids_pendientes_grabar.Contains(dr["iddocumento"].ToString()))
                        {
                            string res_document_id = dr["iddocumento"].ToString();
                            XElement res_document_to_edit = _contamatica_business_rule.GetXDocument(res_document_id);
                            bool loaded = LoadDocument(res_document_to_edit);
                            // A document that fails to load joins the skip list, so the loop and
                            // later refreshes do not try it again.
                            if (!loaded)
                                _ids_pendientes_grabar.Add(dr["iddocumento"].ToString());
                            else
                                return;
                            
                        }
                    }    
                }
                
                DialogResult = DialogResult.OK;
                this.Close();
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Multilenguaje.Multilenguaje.GetString("NavegaDoc"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                _contamatica_business_rule.WriteLog(ex);
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        #endregion

        /// <summary>
        /// Runs on the UI thread. callerId is the id given to Invoke ("ListaDocumentos" or
        /// "SaveFiscalContextToDocument"). Results are dropped once the form is hidden, and a
        /// failed call is reported to the user and otherwise leaves the form as it is.
        /// </summary>
        private void InvokeBR(object result, string callerId, Exception error)
        {
            // Results from the worker are ignored once the form is no longer visible.
            if (!this.Visible) return;
            if (error != null)
            {
                MessageBox.Show(this, error.Message, Multilenguaje.Multilenguaje.GetString("NavegaDoc"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                _contamatica_business_rule.WriteLog(error);
                // A failed save must not keep the document on the skip list, so it can be saved again.
                if (callerId == "SaveFiscalContextToDocument" && _current_document != null)
                    _ids_pendientes_grabar.Remove(DocumentWraper.GetGuid(_current_document));
                // The splash is hidden here so the shortcuts and saving work again after a failed
                // list request.
                if (callerId == "ListaDocumentos")
                    _splash.Hide();
                return;
            }
            switch (callerId)
            {
                case "ListaDocumentos":
                    
                    DataTable dts = result as DataTable;
                    InvokeBR(dts);
                    // Runs after InvokeBR(dts), which may already have loaded a document or closed
                    // the form.
                    _splash.Hide();
                    break;

                case "SaveFiscalContextToDocument":
                    // With auto-validation pressed, the form asks for the document list instead of
                    // closing, and the next unread document is loaded.
                    if (rbtnAutoValidation.Pressed)
                    {
                        CargaDataSourceAsync();
                        return;
                    }
                    DialogResult = DialogResult.OK;
                    this.Close();
                    break;
                
                default:
                    break;
            }
        }

        private void rbtnAyuda_Click(object sender, EventArgs e)
        {
            // Assumes the sender is the split button; each click opens or closes its drop-down.
            RibbonSplitButton rs = sender as RibbonSplitButton;
            rs.DroppedDown = !rs.DroppedDown;
        }

        void rbtnAyudaTecla_Click(object sender, EventArgs e)
        {
            // The help address comes from the app profile; when there is none, an information
            // message is shown instead.
            Uri helpUri = _app_profile.GetHelp(NavegadocProfile.HelpIndex.Sematica);
            if (helpUri != null)
            {
                System.Diagnostics.Process.Start(helpUri.ToString());    
            }
            else
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("AyudaPro216"), Multilenguaje.Multilenguaje.GetString("NavegaDoc"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            
        }
        void rbtnTeclaRapida_Click(object sender, EventArgs e)
        {
            // Each click opens a new non-modal shortcut-help window.
            FormAyudaTeclasRapidasSemantic frm_tecla_rapida = new FormAyudaTeclasRapidasSemantic();
            frm_tecla_rapida.Show();

        }

        #endregion
    }
}
