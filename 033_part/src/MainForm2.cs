/*
 * Main ribbon window of the document application: it builds the business-rule objects, puts three
 * pages into a tab control whose headers are hidden, and attaches the ribbon items to their
 * actions. The constructor runs first. It creates the session and repository in AppGlobals and a
 * connection copy aimed at the traceability database, and every rule object shares that copy.
 * LoadUserSession then sets the user's language and database, opens the repository, and starts the
 * batch manager, the optional Lanrato client and the saved filters. Asynchronous results come back
 * through ProcessFinish handlers, and the sessionReady flag keeps the session setup from running
 * twice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using C1.Win.C1Command;
using C1.Win.C1Ribbon;
using Elredor.Common.Controls;
using Elredor.ContamaticaUtils;
using Elredor.DocumentRepository;
using Elredor.Import_Export;
using Elredor.IUNavegadoc;
using Elredor.IUJalveZo;
using Elredor.IULanrato;
using Elredor.Interfaces.IBatchManager;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.JalveZo;
using Elredor.UpdateManager;

public sealed partial class MainForm2 : C1RibbonForm
{
  #region Attributes

  /// <summary>
  /// Profile of the running product; its callerId decides the tray icon, the batch manager path and
  /// whether Lanrato starts.
  /// </summary>
  private NavegadocProfile profile;
  /// <summary>
  /// Stays null until LoadUserSession builds it from the session user.
  /// </summary>
  private UserProfile userProfile;
  private ContamaticaControl contamaticaView;
  private DocumentsManagerControl documentsView;
  private InicioRapidoPage quickStartPage;
  /// <summary>
  /// Set to true only at the end of a successful session setup. A failed setup leaves it false, so
  /// the next LoadUserSession call tries again.
  /// </summary>
  private Boolean sessionReady;
  /// <summary>
  /// Created in the constructor with this form as its owner.
  /// </summary>
  private ShieldProgressBar progressBar;
  private Timer refreshTimer;
  /// <summary>
  /// Created only when callerId is not DesktopContamatica. LoadUserSession gives it a context menu
  /// and icon under the same condition.
  /// </summary>
  private NotifyIcon trayIcon;
  private object lockObject = new object();
  /// <summary>
  /// Created in LoadUserSession when the Lanrato client loads; its Tick runs SynchronizeOnTimer.
  /// </summary>
  private Timer syncTimer;

  /// <summary>
  /// Left unassigned in the code shown; the rule objects receive a local connection copy instead.
  /// </summary>
  private ParametrosConexion connectionParams;
  private ContamaticaBR contamaticaRules;
  private ClassifierBR classifierRules;
  private AccountingExpertBR accountingRules;
  private CompanyPeriodBR companyPeriodRules;
  private RecycleBinBR recycleBinRules;
  private DocumentsManagerBR documentsRules;
  private StadisticsBR statisticsRules;
  private TerceroBR thirdPartyRules;

  /// <summary>
  /// Created in the constructor and handed to both the Contamatica and the documents manager views,
  /// which share this one instance.
  /// </summary>
  private ContabilizadorQDocs accountingImporter;

  private Lanrato lanratoService;

  /// <summary>
  /// Built in LoadUserSession from the current session.
  /// </summary>
  private ElredorUser loggedUser;

  private INavegaDocControl navegaDocView;

  /// <summary>
  /// Read by GetFirstBoxValue; while it is null that method returns an empty id.
  /// </summary>
  private System.Xml.Linq.XElement filterData;

  private Dictionary<string, bool> screenFlags = new Dictionary<string, bool>();

  /// <summary>
  /// Created the first time CheckForUpdates runs and reused after that.
  /// </summary>
  private Updater appUpdater;

  #endregion

  #region Controls

  private IContainer components;
  private C1StatusBar statusBar;
  private C1CommandHolder commandHolder;
  private C1Command command;
  private C1CommandControl commandControl;
  private RibbonTrackBar ribbonTrackBar1;
  private RibbonToggleButton ribbonToggle2;
  private RibbonToggleButton ribbonToggle3;
  private RibbonToggleButton ribbonToggle4;
  private RibbonLabel ribbonLabel5;
  private RibbonLabel ribbonLabel6;
  private C1Ribbon ribbon;
  private RibbonApplicationMenu ribbonApplicationMenu8;
  private RibbonConfigToolBar ribbonConfigToolBar9;
  private RibbonQat ribbonQat10;
  private RibbonTab ribbonTab11;
  private RibbonGroup ribbonGroup12;
  private RibbonButton ribbonButton13;
  private RibbonButton ribbonButton14;
  private RibbonButton ribbonButton15;
  private RibbonProgressBar ribbonProgressBar16;
  private RibbonLabel ribbonLabel17;
  private RibbonLabel ribbonLabel18;
  private C1DockingTabPage dockingTabPage19;
  private RibbonGroup ribbonGroup20;
  private RibbonLabel ribbonLabel21;
  private RibbonButton ribbonButton22;
  private RibbonTab ribbonTab23;
  private RibbonGroup ribbonGroup24;
  private RibbonGroup ribbonGroup25;
  private RibbonGroup ribbonGroup26;
  private RibbonSplitButton ribbonSplitButton27;
  private RibbonButton ribbonButton28;
  private RibbonButton ribbonButton29;
  private RibbonButton ribbonButton30;
  private RibbonGroup ribbonGroup31;
  private RibbonButton ribbonButton32;
  private RibbonButton ribbonButton33;
  private RibbonGroup ribbonGroup34;
  private RibbonTextBox ribbonTextBox35;
  private RibbonTab ribbonTab36;
  private RibbonGroup ribbonGroup37;
  private RibbonLabel ribbonLabel38;
  private RibbonSeparator ribbonSeparator39;
  private RibbonButton ribbonButton40;
  private RibbonButton ribbonButton41;
  private RibbonSplitButton ribbonSplitButton42;
  private RibbonButton ribbonButton43;
  private RibbonButton ribbonButton44;
  private RibbonGroup ribbonGroup45;
  private RibbonButton ribbonButton46;
  private RibbonButton ribbonButton47;
  private RibbonButton ribbonButton48;
  private RibbonSplitButton ribbonSplitButton49;
  private RibbonButton ribbonButton50;
  private RibbonButton ribbonButton51;
  private RibbonGroup ribbonGroup52;
  private RibbonButton ribbonButton53;
  private RibbonGroup ribbonGroup54;
  private RibbonButton ribbonButton55;
  private RibbonButton ribbonButton56;
  private RibbonSplitButton ribbonSplitButton57;
  private RibbonButton ribbonButton58;
  private RibbonButton ribbonButton59;
  private RibbonSplitButton ribbonSplitButton60;
  private RibbonButton ribbonButton61;
  private RibbonButton ribbonButton62;
  private RibbonGroup ribbonGroup63;
  private RibbonButton ribbonButton64;
  private RibbonButton ribbonButton65;
  private RibbonGroup ribbonGroup66;
  private RibbonButton ribbonButton67;
  private RibbonButton ribbonButton68;
  private RibbonButton ribbonButton69;
  private RibbonButton ribbonButton70;
  private RibbonButton ribbonButton71;
  private RibbonGroup ribbonGroup72;
  private RibbonButton ribbonButton73;
  private RibbonGroup ribbonGroup74;
  private RibbonGroup ribbonGroup75;
  private RibbonSplitButton ribbonSplitButton76;
  private RibbonButton ribbonButton77;
  private RibbonButton ribbonButton78;
  private RibbonButton ribbonButton79;
  private RibbonButton ribbonButton80;
  private GenericTabs tabs;
  private RibbonLabel ribbonLabel82;
  private RibbonGroup ribbonGroup83;
  private RibbonButton ribbonButton84;
  private RibbonGroup ribbonGroup85;
  private RibbonButton ribbonButton86;
  private RibbonButton ribbonButton87;
  private RibbonButton ribbonButton88;
  private RibbonSeparator ribbonSeparator89;
  private RibbonGroup ribbonGroup90;
  private RibbonSplitButton ribbonSplitButton91;
  private RibbonButton ribbonButton92;
  private RibbonButton ribbonButton93;
  private RibbonButton ribbonButton94;
  private RibbonButton ribbonButton95;
  private RibbonLabel ribbonLabel96;
  private RibbonGroup ribbonGroup97;
  private RibbonSplitButton ribbonSplitButton98;
  private RibbonButton ribbonButton99;
  private RibbonButton ribbonButton100;
  private RibbonButton ribbonButton101;
  private RibbonSplitButton ribbonSplitButton102;
  private RibbonButton ribbonButton103;
  private RibbonButton ribbonButton104;
  private RibbonButton ribbonButton105;
  private RibbonSplitButton ribbonSplitButton106;
  private RibbonButton ribbonButton107;
  private RibbonButton ribbonButton108;
  private RibbonButton ribbonButton109;
  private RibbonSeparator ribbonSeparator110;
  private RibbonGroup ribbonGroup111;
  private RibbonGroup ribbonGroup112;
  private RibbonSplitButton ribbonSplitButton113;
  private RibbonButton ribbonButton114;
  private RibbonButton ribbonButton115;
  private RibbonLabel ribbonLabel116;
  private RibbonToolBar ribbonToolBar117;
  private RibbonToggleButton ribbonToggle118;
  private RibbonToggleButton ribbonToggle119;
  private RibbonToggleButton ribbonToggle120;
  private RibbonToggleButton ribbonToggle121;
  private RibbonToggleButton ribbonToggle122;
  private RibbonButton ribbonButton123;
  private RibbonSeparator ribbonSeparator124;
  private RibbonButton ribbonButton125;
  private RibbonLabel ribbonLabel126;
  private RibbonGroup ribbonGroup127;
  private RibbonSplitButton ribbonSplitButton128;
  private RibbonButton ribbonButton129;
  private RibbonButton ribbonButton130;
  private RibbonButton ribbonButton131;
  private RibbonToolBar ribbonToolBar132;
  private RibbonLabel ribbonLabel133;
  private RibbonToggleButton ribbonToggle134;
  private RibbonToggleButton ribbonToggle135;
  private RibbonToggleButton ribbonToggle136;
  private RibbonToggleButton ribbonToggle137;
  private RibbonToggleButton ribbonToggle138;
  private RibbonToolBar ribbonToolBar139;
  private RibbonButton ribbonButton140;
  private RibbonGroup ribbonGroup141;
  private RibbonToggleButton ribbonToggle142;
  private RibbonButton ribbonButton143;
  private RibbonButton ribbonButton144;
  private RibbonButton ribbonButton145;
  private RibbonSplitButton ribbonSplitButton146;
  private RibbonButton ribbonButton147;
  private RibbonButton ribbonButton148;
  private RibbonButton ribbonButton149;
  private RibbonButton ribbonButton150;
  private RibbonSplitButton ribbonSplitButton151;
  private RibbonButton ribbonButton152;
  private RibbonButton ribbonButton153;
  private RibbonButton ribbonButton154;
  private RibbonButton ribbonButton155;
  private RibbonGroup ribbonGroup156;
  private RibbonButton ribbonButton157;
  private RibbonButton ribbonButton158;
  private RibbonButton ribbonButton159;
  private RibbonButton ribbonButton160;
  private RibbonSeparator ribbonSeparator161;
  private RibbonSplitButton ribbonSplitButton162;
  private RibbonButton ribbonButton163;
  private RibbonSeparator ribbonSeparator164;
  private RibbonButton ribbonButton165;
  private RibbonGroup ribbonGroup166;
  private RibbonButton ribbonButton167;
  private RibbonSplitButton ribbonSplitButton168;
  private RibbonToggleButton ribbonToggle169;
  private RibbonToggleButton ribbonToggle170;
  private RibbonSplitButton ribbonSplitButton171;
  private RibbonButton ribbonButton172;
  private RibbonButton ribbonButton173;
  private RibbonGroup ribbonGroup174;
  private RibbonSplitButton ribbonSplitButton175;
  private RibbonButton ribbonButton176;
  private RibbonButton ribbonButton177;

  #endregion

  #region Constructores

  /// <summary>
  /// Builds the rule objects and pages and wires the ribbon; the user-specific setup is left to
  /// LoadUserSession.
  /// </summary>
  public MainForm2()
  {
    // Must run first, because the ribbon, tabs and buttons used below are created here.
    InitializeComponent();

    sessionReady = false;

    // Pages and the ribbon are not ready at this point, so userProfile stays null until a session
    // is loaded.
    progressBar = new ShieldProgressBar(this);
    profile = new NavegadocProfile();
    userProfile = null;

    tabs.TabsHeadersVisible = false;

    // Starts from the operating system's UI culture. LoadUserSession may replace it with the
    // language saved in the user profile.
    Multilenguaje.Multilenguaje.culture = System.Globalization.CultureInfo.CurrentUICulture;

    // The session and repository go into AppGlobals before any rule object is built, since each
    // rule object receives these instances.
    AppGlobals.Session = new Session();
    AppGlobals.DocumentRepository = new RepositoryHelper();

    ParametrosConexion enlace = AppGlobals.GetConnectionParameters();

    // ChangeDatabaseNeutral fills conexionNeutral from enlace through the ref argument. The
    // database name is then replaced with TRAZABILIDADDB, so every rule object below talks to that
    // database.
    ParametrosConexion conexionNeutral = new ParametrosConexion();
    ChangeDatabaseNeutral(enlace, ref conexionNeutral);
    conexionNeutral.baseDatos = Constantes.TRAZABILIDADDB;


    contamaticaRules = new ContamaticaBR(AppGlobals.DocumentRepository, AppGlobals.Session, conexionNeutral);

    classifierRules = new ClassifierBR(AppGlobals.DocumentRepository, AppGlobals.Session, conexionNeutral);

    accountingRules = new AccountingExpertBR(conexionNeutral, AppGlobals.DocumentRepository);
    companyPeriodRules = new CompanyPeriodBR(conexionNeutral, AppGlobals.DocumentRepository, AppGlobals.Session);
    recycleBinRules = new RecycleBinBR(AppGlobals.DocumentRepository, conexionNeutral, AppGlobals.Session);
    documentsRules = new DocumentsManagerBR(AppGlobals.DocumentRepository, AppGlobals.Session, conexionNeutral);
    thirdPartyRules = new TerceroBR(conexionNeutral, AppGlobals.DocumentRepository);
    statisticsRules = new StadisticsBR(AppGlobals.DocumentRepository, AppGlobals.Session, conexionNeutral);
    // The rules report their asynchronous calls back to this form by invoke id.
    contamaticaRules.ProcessFinish += new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(DispatchAsyncOutcome);
    companyPeriodRules.ProcessFinish += new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(DispatchAsyncOutcome);
    // The recycle bin's completions go to DispatchAsyncResult, the same handler lanratoService
    // uses later, rather than to DispatchAsyncOutcome.
    recycleBinRules.ProcessFinish += new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(DispatchAsyncResult);

    accountingImporter = new ContabilizadorQDocs(conexionNeutral, String.Empty);

    // The height is fixed once, from the form's height at construction: a form 900 pixels high
    // gives tabs 685.
    tabs.Height = this.Height - 215;
    tabs.TabsHeadersVisible = false;
    // addTab returns the new page's index, which is used to set its text. Each page key is a
    // DocumentType name, and the same name goes into the matching ribbon tab's Tag.
    Int32 iIndex = 0;

    // Primera pestaña.
    quickStartPage = new InicioRapidoPage();
    // The quick start page fills its tab. The ribbon tab is looked up by the s_TAB_INICIO_RAPIDO
    // key and tagged with the same name as the page.
    quickStartPage.Dock = DockStyle.Fill;
    ribbon.Tabs[Constantes.s_TAB_INICIO_RAPIDO].Tag = DocumentType.Inicio.ToString();
    iIndex = tabs.addTab(DocumentType.Inicio.ToString(), quickStartPage);
    tabs.TabsPages[iIndex].Text = DocumentType.Inicio.ToString();

    // Segunda pestaña.
    ribbon.Tabs[Constantes.s_TAB_CONTAMATICA].Tag = DocumentType.Contamatica.ToString();
    // The view shares the form's profile instance and the same importer and company-period rules
    // that the documents view also receives.
    contamaticaView = new ContamaticaControl(contamaticaRules, accountingImporter, companyPeriodRules, AppGlobals.Session, profile);
    iIndex = tabs.addTab(DocumentType.Contamatica.ToString(), contamaticaView);
    tabs.TabsPages[iIndex].Text = DocumentType.Contamatica.ToString();

    // Tercera pestaña.
    ribbon.Tabs[Constantes.s_TAB_BACKEND].Tag = DocumentType.DocumentsManager.ToString();
    // Receives AppGlobals.BatchManager as it stands during construction; LoadUserSession assigns a
    // new batch manager later and passes it only to contamaticaView.
    documentsView = new DocumentsManagerControl(documentsRules, accountingImporter, companyPeriodRules, AppGlobals.BatchManager, AppGlobals.Session, profile, false);
    iIndex = tabs.addTab(DocumentType.DocumentsManager.ToString(), documentsView);
    tabs.TabsPages[iIndex].Text = DocumentType.DocumentsManager.ToString();

    // Choosing a ribbon tab shows the page named by its Tag; the ribbon's items run the actions of
    // their tab (ribbonButton131/95/93/94 are joined in the Designer).
    ribbon.SelectedTabChanged += new EventHandler(ribbon_SelectedTabChanged);
    // Several buttons share a handler: four buttons run SendSelectedDocumentsAsync, and two run
    // DeleteSelectedDocuments.
    ribbonButton22.Click += new EventHandler(OnSynchronizeClick);
    ribbonToggle170.Click += new EventHandler(OnFirstLanguageClick);
    ribbonToggle169.Click += new EventHandler(OnSecondLanguageClick);
    ribbonButton160.Click += new EventHandler(OnRefreshPeriodDataClick);
    ribbonButton92.Click += new EventHandler(OnSignOutClick);
    ribbonButton114.Click += (s, e) => OpenDocumentEditor();
    ribbonButton115.Click += (s, e) => DeleteSelectedDocuments();
    ribbonSplitButton162.Click += (s, e) => OpenRecycleBinDialog();
    ribbonButton163.Click += (s, e) => EmptyRecycleBin();
    ribbonButton172.Click += new EventHandler(OnRestrictedActionClick);
    ribbonButton30.Click += (s, e) => DeleteSelectedDocuments();
    ribbonButton80.Click += (s, e) => MailSelectedDocuments();
    ribbonButton88.Click += (s, e) => CombineSelectedDocuments();
    ribbonButton87.Click += (s, e) => PrintSelectedDocuments();
    ribbonButton144.Click += (s, e) => SendSelectedDocumentsAsync();
    ribbonButton143.Click += (s, e) => SendSelectedDocumentsAsync();
    ribbonButton145.Click += (s, e) => SendSelectedDocumentsAsync();
    ribbonButton155.Click += (s, e) => SendSelectedDocumentsAsync();
    ribbonButton152.Click += (s, e) => AddSelectedDocumentsToFlow();
    ribbonButton153.Click += (s, e) => AddFilteredDocumentsToFlow();
    ribbonButton176.Click += (s, e) => OnEditDocumentsClick();
    ribbonButton177.Click += (s, e) => ChangeSelectedDocumentsTypeAndStatus();
    // Each status or export-state action passes its target enum value here, so one method serves
    // several buttons.
    ribbonButton32.Click += (s, e) => SetSelectedContamaticaStatus(Elredor.NavegaDoc.Data.DocumentEnums.ContamaticaStatus.NotSent);
    ribbonButton86.Click += (s, e) => ShowDataSource();
    ribbonButton55.Click += (s, e) => ApplyContamaticaStatus(Elredor.NavegaDoc.Data.DocumentEnums.ContamaticaStatus.Doubtful);
    ribbonButton58.Click += (s, e) => ExcludeSelectedFromExportFlow(Elredor.NavegaDoc.Data.DocumentEnums.ExportState.Processed);
    ribbonButton100.Click += (s, e) => SendSelectedDocuments();
    ribbonButton101.Click += (s, e) => SendAllDocumentsToServer();
    ribbonButton84.Click += (s, e) => ProcessImportErrors();

    #region Inicializar valores iniciales.

    // The tray icon starts with the second icon and shows the start title as its tooltip. Clicking
    // the icon or its balloon goes to the two tray handlers.
    if (profile.callerId != NavegadocProfile.CallerId.DesktopContamatica)
    {
      trayIcon = new NotifyIcon();
      trayIcon.Icon = ImageResources.GetIconSecond();
      trayIcon.Visible = true;
      trayIcon.Text = Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_INICIO);
      trayIcon.MouseClick += new MouseEventHandler(TrayIcon_MouseClick);
      trayIcon.BalloonTipClicked += new EventHandler(TrayIcon_BalloonTipClicked);
    }
    // Status bar data and icons are loaded last, once the pages they may touch exist.
    LoadStatusBarData();
    RefreshIcons();

    #endregion
  }

  #endregion

  #region Generic methods.
  /// <summary>
  /// Takes every icon from the profile, so the product profile alone decides the window, menu and
  /// button images.
  /// </summary>
  private void RefreshIcons()
  {
    System.Drawing.Icon oApplicationIcon = profile.GetProductIcon();
    System.Drawing.Icon oElredorDocsIcon = profile.GetContamaticaIcon();

    this.Icon = oApplicationIcon;
    ribbonApplicationMenu8.LargeImage = oApplicationIcon.ToBitmap();
    ribbonApplicationMenu8.SmallImage = oApplicationIcon.ToBitmap();

    // GetCompanyIcon is called twice, once for each image size.
    ribbonButton155.LargeImage = profile.GetCompanyIcon().ToBitmap();
    ribbonButton155.SmallImage = profile.GetCompanyIcon().ToBitmap();

    Image imgql = oElredorDocsIcon.ToBitmap();
    // The Contamatica icon goes into the large images at full size, and a 16 by 16 copy goes into
    // the small images of both split buttons.
    Image imgqlIcon = ApplicationProfile.resizeImage(imgql, new Size(16, 16));

    ribbonSplitButton151.LargeImage = imgql;
    ribbonSplitButton98.SmallImage = imgqlIcon;
    ribbonSplitButton151.SmallImage = imgqlIcon;
    ribbonSplitButton98.SmallImage = imgqlIcon;

    String sURLLogotipoAplicacion = profile.GetApplicationURL();
    // With no application URL, the quick start page keeps whatever URL it already has.
    if (!String.IsNullOrEmpty(sURLLogotipoAplicacion))
    {
      quickStartPage.Url = sURLLogotipoAplicacion;
    }

  }

  /// <summary>
  /// Starts GetDocumentCounters through companyPeriodRules under the s_METHOD_GET_DOCUMENT_COUNTERS
  /// id, and returns without waiting. The completion arrives through
  /// companyPeriodRules.ProcessFinish, which the constructor joined to DispatchAsyncOutcome.
  /// </summary>
  private void RunAsyncLoad()
  {
    companyPeriodRules.Invoke(new Elredor.NavegaDoc.Utils.AsyncInvoker.MethodInvoker(GetDocumentCounters), Constantes.s_METHOD_GET_DOCUMENT_COUNTERS);
  }

  /// <summary>
  /// Both views get the same XElement, so their counters come from one snapshot.
  /// </summary>
  private void RefreshCounters(XElement xCountersData)
  {
    documentsView.SetCountersData(xCountersData);
    contamaticaView.SetCountersData(xCountersData);
  }

  /// <summary>
  /// Returns the repository-object id of the first box in the current filter, or an empty string
  /// when there is no filter data or no first box. A box returned by GetFirstBoxData is expected to
  /// carry the id attribute.
  /// </summary>
  private String GetFirstBoxValue()
  {
    String sIdObjeto = String.Empty;
    if (filterData != null)
    {
      XElement xBoxData = FiltersHelper.GetFirstBoxData(filterData);
      if (xBoxData != null)
      {
        sIdObjeto = xBoxData.Attribute(Constantes.s_XML_ATTRIBUTE_IDREPOSITORYOBJECT).Value;
      }
    }
    return sIdObjeto;
  }

  /// <summary>
  /// When no company period is found for the user's permission, it shows an error, closes the form
  /// and returns false; callers should stop on false.
  /// </summary>
  private Boolean VerifyLicenseOrClose()
  {

    if (!ExistsCompanyPeriodForPermission())
    {
      String sMessage = Multilenguaje.Multilenguaje.GetString(Constantes.s_MSG_YOU_CAN_NOT_START_APPLICATION);
      System.Windows.Forms.MessageBox.Show(sMessage, Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_MENSAJES_ELREDORDOCS), MessageBoxButtons.OK, MessageBoxIcon.Error);
      this.Close();
      return false;
    }

    return true;
  }

  /// <summary>
  /// Crea el gestor de actualizaciones si no existe y busca nuevas versiones.
  /// </summary>
  private void CheckForUpdates()
  {
    // A new profile instance is built only to read the product name given to the updater.
    NavegadocProfile currentProfile = new NavegadocProfile();
    String sProductName = currentProfile.GetProductName();
    // The updater is created and subscribed only once. Repeated checks reuse it and do not add
    // another UpdateDataChanged subscription.
    if (appUpdater == null)
    {
      appUpdater = new Updater(sProductName);
      appUpdater.UpdateDataChanged += new EventHandler<CheckUpdateData>(Updater_UpdateDataChanged);
    }
    appUpdater.CheckForNewVersions();
  }

  /// <summary>
  /// Actúa según el estado del producto devuelto por el gestor de actualizaciones.
  /// </summary>
  /// <param name="updateData"></param>
  private void HandleUpdateStatus(CheckUpdateData updateData)
  {
    // Statuses not listed fall through without action. Only PendingUpdate acts regardless of the
    // check status.
    switch (updateData.CurrentProductStatus)
    {
      case ProductStatus.PendingUpdate:
        appUpdater.CheckForNewVersionsInNewProcess();
        break;

      // A required update acts only when a new version was found: the user is told, the update
      // process starts, and this form closes.
      case ProductStatus.UpdateRequired:
        if (updateData.CurrentCheckStatus == CheckStatus.NewVersionFound)
        {
          System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString(Constantes.s_MSG_UPDATE_REQUIRED), Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_ACTUALIZACION), MessageBoxButtons.OK, MessageBoxIcon.Information);
          appUpdater.CheckForNewVersionsInNewProcess();
          this.Close();
        }
        break;

      // An available update asks the user twice over its life, once when it is found and once when
      // it has been downloaded. Answering No leaves the application running on the current
      // version.
      case ProductStatus.UpdateAvailable:
        if (updateData.CurrentCheckStatus == CheckStatus.NewVersionFound)
        {
          DialogResult oAnswer = System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString(Constantes.s_MSG_UPDATE_AVAILABLE), Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_ACTUALIZACION), MessageBoxButtons.YesNo, MessageBoxIcon.Information);
          if (oAnswer == DialogResult.Yes)
          {
            appUpdater.CheckForNewVersionsInNewProcess();
          }
        }
        if (updateData.CurrentCheckStatus == CheckStatus.NewVersionDownloaded)
        {
          DialogResult oAnswer = System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString(Constantes.s_MSG_UPDATE_DOWNLOADED), Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_ACTUALIZACION), MessageBoxButtons.YesNo, MessageBoxIcon.Information);
          if (oAnswer == DialogResult.Yes)
          {
            appUpdater.CheckForNewVersionsInNewProcess();
          }
        }
        break;
    }
  }
  #endregion

  #region Events.

  /// <summary>
  /// Carga la sesión del usuario e inicializa los diferentes controles.
  /// </summary>
  private void LoadUserSession()
  {
    // Everything inside the guard runs at most once per form. The calls after the guard run on
    // every call.
    if (!sessionReady)
    { //Control para que no lo ejecute más de una vez
      try
      {
        // The profile wraps the session user, so AppGlobals.Session.User must be set before this
        // runs.
        userProfile = new UserProfile(AppGlobals.Session.User);

        //Antes de iniciar consulta el parámetro de lenguaje de usuario y carga textos.

        SaveUserName(AppGlobals.Session.IdCuentaCliente);
        // The language entry is read three times. Its text, for example "es-ES", becomes the
        // culture, and the form's texts are then reloaded in that language.
        if ((userProfile.GetUserProfileSectionValue(Constantes.s_COD_USER_PROFILE_LANGUAGE) != null) && (userProfile.GetUserProfileSectionValue(Constantes.s_COD_USER_PROFILE_LANGUAGE).Value != null))
        {
          Multilenguaje.Multilenguaje.culture = System.Globalization.CultureInfo.GetCultureInfo(userProfile.GetUserProfileSectionValue(Constantes.s_COD_USER_PROFILE_LANGUAGE).Value);
          AppState.LoadTextsFromUserLanguage(this);
        }

        // The language buttons are refreshed after the culture may have changed, so they show the
        // active language.
        RefreshLanguageButtons();
        // The user's database is switched before the repository opens. The repository path is the
        // client-repository prefix followed by the client account id.
        SwitchUserDatabase(AppGlobals.Session.IdCuentaCliente);

        AppGlobals.DocumentRepository.OpenRepository(Constantes.s_RUTA_REPOSITORIOCLIENTE + AppGlobals.Session.IdCuentaCliente, AppGlobals.Session.User, Constantes.s_RUTA_ESQUEMARELATIONSHIPS);

        // The login statistics count the documents of the repository just opened. This copy has
        // no licence, so the serial number, fingerprint and activation key go empty.
        LoginStatisticsContext loginStatistics = new LoginStatisticsContext();
        loginStatistics.Owner = this;
        loginStatistics.VersionType = AppGlobals.BusinessService.ToString();
        loginStatistics.UserId = AppGlobals.Session.UserId;
        loginStatistics.Version = Application.ProductVersion;
        loginStatistics.Product = (int)profile.callerId;
        loginStatistics.SerialNumber = string.Empty;
        loginStatistics.Fingerprint = string.Empty;
        loginStatistics.ActivationKey = string.Empty;
        loginStatistics.FinalCompany = AppGlobals.Session.IdCuentaCliente;
        // Runs through statisticsRules as an asynchronous call named after LoginStatisticsContext.
        statisticsRules.Invoke(new Elredor.JalveZo.AsyncInvoker.MethodInvoker(loginStatistics.GenerateLoginStatistics), nameof(LoginStatisticsContext));

        // Inicializa el planificador de lotes, que llevara el control de tareas pendientes (importar, exportar, etc.)
        if (profile.callerId == NavegadocProfile.CallerId.Desktop)
        {
          AppGlobals.BatchManager = Bootstrap.Helper.GetBatchManagerInstance(AppGlobals.Session.User, AppGlobals.Session, AppDomain.CurrentDomain.BaseDirectory + Constantes.s_RUTA_DESKTOP_LININGUARDA);
        }
        else
        {
          AppGlobals.BatchManager = Bootstrap.Helper.GetBatchManagerInstance(AppGlobals.Session.User, AppGlobals.Session, AppDomain.CurrentDomain.BaseDirectory + Constantes.s_RUTA_WEB_LININGUARDA);
        }
        // FinProcesoLote is attached to the instance just created, so each new batch manager needs
        // this subscription again.
        AppGlobals.BatchManager.FinProcesoLote += new EventHandler<ArgumentosGestorLoteCambioLote>(m_oBatchManager_FinProcesoLote);

        //Inicializa Lanrato para usuarios con Navegación con Lanrato.
        if (profile.callerId != NavegadocProfile.CallerId.DesktopContamatica)
        {
          // A null type means the client assembly or type was not found. Lanrato setup is then
          // skipped and AppGlobals.LanratoClient is not assigned here.
          Type tLanratoClient = Elredor.NavegaDoc.Utils.Utils.GetTypeFromAssembly(AppDomain.CurrentDomain.BaseDirectory + Constantes.s_IU_LANRATO_PATH, Constantes.s_TYPE_GET_LANRATO_INSTANCE);

          if (tLanratoClient != null)
          {
            // A fresh connection copy is pointed at the client's store database, named by
            // formatting s_UBYQUOCLIENT_STOREDB with the client account id.
            ParametrosConexion enlace = AppGlobals.GetConnectionParameters();
            enlace.baseDatos = String.Format(Constantes.s_UBYQUOCLIENT_STOREDB, AppGlobals.Session.IdCuentaCliente);
            // The client is built by reflection from the type found above. Its constructor must
            // accept the session, the repository and the connection, in that order.
            AppGlobals.LanratoClient = (Elredor.Interfaces.ILanratoClient.ILanratoClient)Activator.CreateInstance(tLanratoClient, AppGlobals.Session, AppGlobals.DocumentRepository, enlace);
            AppGlobals.LanratoClient.DocumentChanged += new EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>(s_lanrato_DocumentChanged);
            AppGlobals.LanratoClient.DocumentBeginSynchronize += new EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>(s_lanrato_DocumentSynchronizeBegin);
            AppGlobals.LanratoClient.DocumentSynchronizeFailed += new EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>(s_lanrato_DocumentSynchronizeError);
            AppGlobals.LanratoClient.DocumentSynchronizeConflict += new EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>(s_lanrato_DocumentSynchronizeConflict);
            AppGlobals.LanratoClient.SynchronizeBegin += new EventHandler(s_lanrato_SynchronizeBegin);
            AppGlobals.LanratoClient.SynchronizeFinish += new EventHandler(s_lanrato_SynchronizeEnd);
            AppGlobals.LanratoClient.LicenseError += new EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError>(s_lanrato_LicenseError);

            // The first synchronization starts right away, after all event handlers are attached,
            // so its events reach this form.
            AppGlobals.LanratoClient.Synchronize();

            // trayIcon was created in the constructor under the same callerId condition as this
            // block.
            trayIcon.ContextMenu = CreateMenuSystray();

            // The second icon shows an online login, and the first shows an offline or missing
            // login.
            trayIcon.Icon = (AppGlobals.Session.isLogged && !AppGlobals.Session.logginOffLine) ? ImageResources.GetIconSecond() : ImageResources.GetIconFirst();

            syncTimer = new Timer();
            syncTimer.Tick += new EventHandler(SynchronizeOnTimer);
            // 10 × 60 × 1000 gives 600,000 ms, a tick every ten minutes.
            syncTimer.Interval = 10 * 60 * 1000;

          }
        }
        #region Inicialización de los diferentes controles.

        // Each view receives the user profile before its saved filter values are applied further
        // down.
        contamaticaView.SetUserProfile(userProfile);
        // contamaticaView gets the batch manager created above, the one whose FinProcesoLote is
        // handled here.
        contamaticaView.UseBatchManager(AppGlobals.BatchManager);
        contamaticaView.ChangeFilter += new EventHandler(m_oContamaticaControl_ChangeFilter);
        documentsView.ChangeFilter += new EventHandler(m_oDocumentsManagerControl_ChangeFilter);

        contamaticaView.onBeginProcess += new BeginProcess(Control_onBeginProcess);
        contamaticaView.onEndProcess += new EndProcess(Control_onEndProcess);

        documentsView.SetUserProfile(userProfile);
        documentsView.onBeginProcess += new BeginProcess(Control_onBeginProcess);
        documentsView.onEndProcess += new EndProcess(Control_onEndProcess);

        // Saved filter sections are looked up by each view's control Name, so renaming a view
        // changes which saved section it reads.
        System.Xml.Linq.XElement xContamaticaData = userProfile.GetUserProfileSectionValue(contamaticaView.Name);
        System.Xml.Linq.XElement xDocumentsManagerData = userProfile.GetUserProfileSectionValue(documentsView.Name);

        // Only the Web caller fills the quick start page with session data, the service name, the
        // document count and the icon.
        if (profile.callerId == NavegadocProfile.CallerId.Web)
        {
          quickStartPage.SetData(AppGlobals.Session, Multilenguaje.Multilenguaje.GetString(AppGlobals.BusinessService.ToString()), AppGlobals.DocumentRepository.GetDocumentsCount(), AppState.GetNavegadocIcon());
        }
        #endregion

        // Orphan downloaded batches are recovered using the user's Contamatica options before the
        // downloaded batches are deleted; swapping the two calls would delete them before
        // recovery.
        ContamaticaUserProfileOptions options = new ContamaticaUserProfileOptions(userProfile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
        contamaticaRules.RecuperarLotesHuerfanosDescargados(AppGlobals.Session.User, options);
        contamaticaRules.DeleteLotesDescargados(AppGlobals.Session.User);

        #region JalveZo
        lanratoService = new Lanrato(AppGlobals.Session);
        // Lanrato completions go to DispatchAsyncResult, the handler the recycle bin also uses.
        lanratoService.ProcessFinish += new Elredor.JalveZo.AsyncInvoker.ProcessFinishHandler(DispatchAsyncResult);
        loggedUser = new Elredor.JalveZo.ElredorUser(AppGlobals.Session);
        #endregion

        // Filter values are applied after the ChangeFilter handlers were attached.
        contamaticaView.SetFilterValues(xContamaticaData);
        documentsView.SetFilterValues(xDocumentsManagerData);

        // The counter load starts last, once the repository is open and both views are set up to
        // receive counters.
        RunAsyncLoad();
        // Reached only when every step above succeeded, so this flag marks a complete setup.
        sessionReady = true;

      }
      catch (Exception exc)
      {
        // Shows the message and stack trace under a fixed, untranslated title; sessionReady stays
        // false.
        System.Windows.Forms.MessageBox.Show(exc.Message + Environment.NewLine + exc.StackTrace, Constantes.s_MSG_ELREDORDOCS_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Stop);
      }
    }

    // These three calls run on every call, even when the setup was skipped or failed.
    ApplyUserSettings(this);
    FilterResetButtons();
    LoadRibbonTextBoxByDashBoardSection();
  }


  #region Control people events
  /// <summary>
  /// Sincroniza con Lanrato si han pasado al menos 10 minutos desde la última sincronización.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void SynchronizeOnTimer(object sender, EventArgs e)
  {
    // The lock file path comes from formatting s_DASHBOARD_PLUGINREFRESH_LOCKFILE with the base
    // directory. The file holds a DateTime.ToBinary value as text, so any process writing it can
    // delay this sync.
    string filename = String.Format(Constantes.s_DASHBOARD_PLUGINREFRESH_LOCKFILE, AppDomain.CurrentDomain.BaseDirectory);
    if (File.Exists(filename))
    {
      string s = File.ReadAllText(filename);
      Int64 i = 0;
      // Text that does not parse leaves i at 0, so FromBinary gives DateTime.MinValue and the gap
      // is far over ten minutes, so the sync goes ahead. When the file was written 4 minutes ago,
      // 4 < 10 and the tick returns.
      Int64.TryParse(s.Trim(), out i);
      DateTime previousUpdateDateTime = DateTime.FromBinary(i);
      if ((DateTime.Now - previousUpdateDateTime).TotalMinutes < 10)
      {
        return;
      }
    }

    // The timestamp is written only after Synchronize returns, so a sync that throws does not
    // delay the next one.
    AppGlobals.LanratoClient.Synchronize();

    File.WriteAllText(filename, Convert.ToString(DateTime.Now.ToBinary()));
  }

  #endregion

  /// <summary>
  /// Abre la administración de usuarios.
  /// </summary>
  private void OpenUserAdmin()
  {
    // Gathers the permitted company periods and the repository's document count first, because the
    // overview and admin form are built from them.
    System.Data.DataTable oCompanyPeriods = companyPeriodRules.GetCompaniesPeriodForPermission();
    int countDocs = AppGlobals.DocumentRepository.GetDocumentsCount();

    OverviewLanrato overViewLanrato = new OverviewLanrato(AppGlobals.Session);
    overViewLanrato.Tag = Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_INICIO);
    // The overview gets the current Lanrato client and the store URL from the profile.
    overViewLanrato.Setup(countDocs, AppGlobals.LanratoClient, profile.GetLanratoStoreURL());

    FrmUserAdmin userAdmin = new FrmUserAdmin(AppGlobals.Session, overViewLanrato, oCompanyPeriods);
    // The dimensions screen is hidden and the users screen selected before the form is shown.
    userAdmin.TabVisitility(FrmUserAdmin.Screens.Dimensions, false);
    userAdmin.SelectScreen(FrmUserAdmin.Screens.Users);
    // Shown modeless with this form as owner; AddUser then runs with the userAdmin role straight
    // after Show returns.
    userAdmin.Show(this);
    userAdmin.AddUser(ElredorUser.Rol.userAdmin);
  }
  #endregion

}
