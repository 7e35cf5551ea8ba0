/*
 * Runs a license activation wizard that signs in or registers a user, asks the license web service
 * for a license and stores what comes back, and can also deregister the local license. Each Next
 * click calls ProcessStep, which only fires an asynchronous request; the step moves forward later,
 * when OnWebCallback gets the XML reply on the UI thread and hands it to ProcessLoginResponse or
 * ProcessActivationResponse. A successful login saves _activationCode and jumps to the activation
 * step, which sends its request as soon as it is shown. Every request carries a timestamp and a
 * signature made by Sign from selected fields, the timestamp and a fixed salt.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ComponentModel;
using C1.Win.C1Ribbon;
using C1.Win.C1Command;


public sealed partial class LicenseActivationForm : C1RibbonForm
{
    #region DefinicionCampos

    #region eventos
    /// <summary>
    /// Matches OnWebCallback so a callback raised on a worker thread can be re-run on the form's
    /// thread through Invoke.
    /// </summary>
    private delegate void WebRequestProgressHandler(object sender, Elredor.WebHelper.ArgumentoProgresoPeticionWebService e);

    /// <summary>
    /// Tags each asynchronous request; the value goes out with the call and comes back in the
    /// callback's Pedidor so the reply can be routed to its handler.
    /// </summary>
    private enum RequestKind : int
    {
        Login = 0,
        Activate = 1,
        Unactivate = 2,
        Register = 3,
    }
    #endregion


    #region Constantes
    private const string DefaultServiceBaseUrl = "https://licencias.example/servicio/";
    /// <summary>
    /// Appended after the value and timestamp in Sign; any change makes every signature differ from
    /// what the service computes.
    /// </summary>
    private const string SignatureSalt = "<SIGNATURE_SALT>";
    private const string PathSeparator = "\\";
    #endregion


    #region Propiedades
    private IContainer components;
    private System.Windows.Forms.Button finishButton;
    private System.Windows.Forms.Button nextButton;
    private System.Windows.Forms.Button backButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.ToolStrip toolStripHeader;
    private System.Windows.Forms.ToolStripLabel toolStripLabelTitle;
    private System.Windows.Forms.ToolStripLabel toolStripLabelStep;
    private C1.Win.C1Command.C1DockingTab registTab;
    private C1.Win.C1Command.C1DockingTabPage registerTab;
    private C1.Win.C1Command.C1DockingTabPage loginTab;
    private System.Windows.Forms.Panel panelLoginMain;
    private System.Windows.Forms.Label lblErrorMessageRegistration;
    private System.Windows.Forms.ToolStrip toolStripLogin;
    private System.Windows.Forms.ToolStripLabel toolStripLabelLogin;
    private System.Windows.Forms.ToolStrip toolStripLoginOptional;
    private System.Windows.Forms.ToolStripLabel toolStripLabelLoginOptional;
    private C1.Win.C1Command.C1DockingTabPage finishTab;
    private System.Windows.Forms.Panel panelFinishMain;
    private System.Windows.Forms.ToolStrip toolStripFinish;
    private System.Windows.Forms.ToolStripLabel toolStripLabelFinish;
    private System.Windows.Forms.Panel panelWizard;
    private System.Windows.Forms.Panel panelButtons;
    private System.Windows.Forms.TextBox firstNameTextBox;
    private System.Windows.Forms.Label firstNameLabel;
    private System.Windows.Forms.Label lastNameLabel;
    private System.Windows.Forms.TextBox lastNameTextBox;
    private System.Windows.Forms.TextBox accountUserTextBox;
    private System.Windows.Forms.MaskedTextBox taxIdTextBox;
    private System.Windows.Forms.Label accountUserLabel;
    private System.Windows.Forms.Label taxIdLabel;
    private System.Windows.Forms.Label accountInfoLabel;
    private System.Windows.Forms.Label finishMessage1Label;
    private System.Windows.Forms.Label finishTitleLabel;
    private System.Windows.Forms.Label finishMessage2Label;
    private C1.Win.C1Command.C1DockingTabPage activationTab;
    private System.Windows.Forms.Label activationMessageLabel;
    private System.Windows.Forms.Label activationNoteLabel;
    private System.Windows.Forms.Label activationNoteTitleLabel;
    private System.Windows.Forms.Label versionLabel;
    private System.Windows.Forms.Label activationTitleLabel;
    private System.Windows.Forms.Label phoneLabel;
    private System.Windows.Forms.Label emailLabel;
    private System.Windows.Forms.TextBox emailTextBox;
    private System.Windows.Forms.TextBox phoneTextBox;
    private System.Windows.Forms.MaskedTextBox cityTextBox;
    private System.Windows.Forms.Label cityLabel;
    private System.Windows.Forms.MaskedTextBox provinceTextBox;
    private System.Windows.Forms.Label provinceLabel;
    private System.Windows.Forms.Label mobileLabel;
    private System.Windows.Forms.TextBox accountPasswordTextBox;
    private System.Windows.Forms.Label accountPasswordLabel;
    private System.Windows.Forms.MaskedTextBox postalCodeTextBox;
    private System.Windows.Forms.Label postalCodeLabel;
    private System.Windows.Forms.CheckBox chbPeticionSMSPRO;
    private System.Windows.Forms.ComboBox cbxProfile;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.TextBox loginUserTextBox;
    private System.Windows.Forms.Label loginUserLabel;
    private System.Windows.Forms.Label loginMessageLabel;
    private System.Windows.Forms.Label finishSubtitleLabel;
    private System.Windows.Forms.Panel accountPanel;
    private System.Windows.Forms.Label accountTitleLabel;
    private System.Windows.Forms.Panel loginPanel;
    private System.Windows.Forms.Label loginTitleLabel;
    private System.Windows.Forms.Label loginPasswordLabel;
    private System.Windows.Forms.TextBox loginPasswordTextBox;
    private System.Windows.Forms.TextBox mobileTextBox;
    private System.Windows.Forms.RadioButton optionThreeRadioButton;
    private System.Windows.Forms.RadioButton optionTwoRadioButton;
    private System.Windows.Forms.RadioButton optionOneRadioButton;
    private System.Windows.Forms.LinkLabel passwordReminderLinkLabel;
    private System.Windows.Forms.Label registerQuestionLabel;
    private System.Windows.Forms.Label newUserTitleLabel;
    private System.Windows.Forms.Label loginPanelTitleLabel;
    private System.Windows.Forms.LinkLabel registerLinkLabel;
    private System.Windows.Forms.Label registerTitleLabel;
    private System.Windows.Forms.Label contactTitleLabel;
    private System.Windows.Forms.Label accountInfoImageLabel;
    private System.Windows.Forms.Panel activationOptionsPanel;
    private System.Windows.Forms.Label activationInfoLabel;

    /// <summary>
    /// Drives which tab is shown; UpdateWizardView uses its numeric value as the tab index and
    /// compares it against Login and Finished.
    /// </summary>
    private WizardStep _currentStep;
    private string _appPath;
    /// <summary>
    /// Set only from a successful login reply and read by RequestActivation, so activation needs a
    /// login first.
    /// </summary>
    private string _activationCode;
    /// <summary>
    /// Shared by all requests; its progress event is wired to OnWebCallback in the constructor.
    /// </summary>
    private Elredor.WebHelper.WebWrapper _webWrapper;

    // Direccion base del servicio de licencias
    private string _jalveZoBaseUrl = DefaultServiceBaseUrl;
    // Atributos de la respuesta del servicio
    private string _resultAttribute = "resultado";
    /// <summary>
    /// XML attribute names read from service replies; they must match the service's reply exactly.
    /// </summary>
    private string _messageAttribute = "mensaje";
    private string _licenseAttribute = "licencia";
    private string _machineAttribute = "equipo";
    private string _dataAttribute = "datos";
    // Parametros de las peticiones
    private string _emailKey = "email";
    /// <summary>
    /// Form field names sent in request bodies; casing differs between keys and must stay as the
    /// service expects.
    /// </summary>
    private string _firstNameKey = "Nombre";
    private string _lastNameKey = "Apellidos";
    private string _phoneKey = "telefono";
    private string _mobileKey = "movil";
    private string _taxIdKey = "nif";
    private string _provinceKey = "provincia";
    private string _cityKey = "Localidad";
    private string _postalCodeKey = "cp";
    private string _userKey = "usuario";
    private string _accountKey = "cuenta";
    private string _passwordKey = "clave";
    private string _profileKey = "perfil";
    private string _smsKey = "sms";
    private string _locatorPath = string.Empty;
    #endregion


    #region constructor
    /// <summary>
    /// appPath is the folder that LicenseManager reads, validates and saves license files in.
    /// </summary>
    public LicenseActivationForm(string appPath)
    {
        InitializeComponent();
        _appPath = appPath;

        // UpdateWizardView runs before the web wrapper exists; that is only possible because it
        // touches controls and nothing else.
        CenterToParent();
        // Mostrar el panel de botones por encima del asistente
        panelButtons.BringToFront();
        // Mostrar el paso actual del asistente
        UpdateWizardView();
        // Version de la aplicacion
        versionLabel.Text += AppState.getDocumentRepositoryVersion();

        // An app setting named LicenseServiceUrl overrides the built-in base address; if the
        // setting is missing, the default is used.
        _jalveZoBaseUrl = System.Configuration.ConfigurationManager.AppSettings["LicenseServiceUrl"] ?? DefaultServiceBaseUrl;
        _webWrapper = new Elredor.WebHelper.WebWrapper(_jalveZoBaseUrl);
        // Without this subscription no reply reaches the wizard and it stays on the current step
        // with buttons disabled.
        _webWrapper.OnCambioPeticion += (OnWebCallback);
    }

    #endregion
    #endregion

    /// <summary>
    /// Liberar los recurso que se esten usando
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // components holds designer-created components and may be null when none were created.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Metodos

    #region Funciones publicas

    /// <summary>
    /// Da de baja la licencia en el servicio y elimina los ficheros de licencia locales
    /// </summary>
    public void ApplyUpdate()
    {
        // Everything up to and including the last backslash of the executable path gives the
        // folder of the license files deleted below.
        string executablePath = Application.ExecutablePath;
        int lastSeparator = executablePath.LastIndexOf(PathSeparator);
        string appFolder = executablePath.Substring(0, lastSeparator + 1);
        LicenseManager licenseManager = new LicenseManager();
        string licenseKey = null;
        string machineId = null;
        string licenseData = null;
        // Reads key, machine id and data through the ref arguments; deregistration goes ahead only
        // if the read succeeds and ValidateLicense returns a non-default type.
        bool filesRead = licenseManager.TryReadLicenseFiles(_appPath, ref licenseKey, ref machineId, ref licenseData);
        if (filesRead && licenseManager.ValidateLicense(_appPath, licenseKey, machineId, licenseData) != default(LicenseManager.LicenseType))
        {
            string licenseHash = licenseManager.ReadLicenseHash(_appPath);
            // An empty stored hash skips the service call and keeps the local files.
            if (licenseHash.Length != 0)
            {
                // The same timestamp string goes out as fecha and is part of the signature, so
                // both must come from this one value.
                string timestamp = DateTime.Now.ToString();
                string signature = Sign(licenseKey, timestamp);
                Uri requestUri = new Uri(_jalveZoBaseUrl + "licencias/baja?licencia=" + licenseKey
                    + "&equipo=" + machineId
                    + "&datos=" + licenseData
                    + "&hash=" + licenseHash
                    + "&fecha=" + timestamp
                    + "&firma=" + signature);
                MemoryStream response = new MemoryStream();
                // Synchronous DELETE; the response stream is filled but not inspected, and the
                // files are deleted after the call returns.
                _webWrapper.InvocarSincrono(requestUri, Elredor.WebHelper.Acciones.Delete, response);
                FileInfo licenseFile = new FileInfo(appFolder + PathSeparator + licenseManager.dataFolder + PathSeparator + licenseManager.licenseFileName);
                FileInfo backupFile = new FileInfo(appFolder + PathSeparator + licenseManager.dataFolder + PathSeparator + licenseManager.backupFileName);
                // Removes both the license file and its backup, so the license is no longer found
                // locally.
                licenseFile.Delete();
                backupFile.Delete();
                response.Close();
                response.Dispose();
            }
        }
    }

    #endregion

    #region Funciones privadas

    /// <summary>
    /// Construcción del formulario proveniente del designador
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseActivationForm));
        this.finishButton = new System.Windows.Forms.Button();
        this.nextButton = new System.Windows.Forms.Button();
        this.backButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.toolStripHeader = new System.Windows.Forms.ToolStrip();
        this.toolStripLabelTitle = new System.Windows.Forms.ToolStripLabel();
        this.toolStripLabelStep = new System.Windows.Forms.ToolStripLabel();
        this.panelWizard = new System.Windows.Forms.Panel();
        this.registTab = new C1.Win.C1Command.C1DockingTab();
        this.loginTab = new C1.Win.C1Command.C1DockingTabPage();
        this.panelLoginMain = new System.Windows.Forms.Panel();
        this.registerLinkLabel = new System.Windows.Forms.LinkLabel();
        this.registerQuestionLabel = new System.Windows.Forms.Label();
        this.newUserTitleLabel = new System.Windows.Forms.Label();
        this.loginPanel = new System.Windows.Forms.Panel();
        this.loginPanelTitleLabel = new System.Windows.Forms.Label();
        this.loginPasswordTextBox = new System.Windows.Forms.TextBox();
        this.loginUserLabel = new System.Windows.Forms.Label();
        this.loginPasswordLabel = new System.Windows.Forms.Label();
        this.passwordReminderLinkLabel = new System.Windows.Forms.LinkLabel();
        this.loginUserTextBox = new System.Windows.Forms.TextBox();
        this.loginMessageLabel = new System.Windows.Forms.Label();
        this.lblErrorMessageRegistration = new System.Windows.Forms.Label();
        this.loginTitleLabel = new System.Windows.Forms.Label();
        this.toolStripLogin = new System.Windows.Forms.ToolStrip();
        this.toolStripLabelLogin = new System.Windows.Forms.ToolStripLabel();
        this.toolStripLoginOptional = new System.Windows.Forms.ToolStrip();
        this.toolStripLabelLoginOptional = new System.Windows.Forms.ToolStripLabel();
        this.registerTab = new C1.Win.C1Command.C1DockingTabPage();
        this.contactTitleLabel = new System.Windows.Forms.Label();
        this.registerTitleLabel = new System.Windows.Forms.Label();
        this.mobileTextBox = new System.Windows.Forms.TextBox();
        this.accountPanel = new System.Windows.Forms.Panel();
        this.accountInfoImageLabel = new System.Windows.Forms.Label();
        this.accountTitleLabel = new System.Windows.Forms.Label();
        this.accountUserTextBox = new System.Windows.Forms.TextBox();
        this.accountUserLabel = new System.Windows.Forms.Label();
        this.accountPasswordTextBox = new System.Windows.Forms.TextBox();
        this.accountInfoLabel = new System.Windows.Forms.Label();
        this.accountPasswordLabel = new System.Windows.Forms.Label();
        this.chbPeticionSMSPRO = new System.Windows.Forms.CheckBox();
        this.cbxProfile = new System.Windows.Forms.ComboBox();
        this.postalCodeTextBox = new System.Windows.Forms.MaskedTextBox();
        this.postalCodeLabel = new System.Windows.Forms.Label();
        this.cityTextBox = new System.Windows.Forms.MaskedTextBox();
        this.cityLabel = new System.Windows.Forms.Label();
        this.provinceTextBox = new System.Windows.Forms.MaskedTextBox();
        this.provinceLabel = new System.Windows.Forms.Label();
        this.mobileLabel = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.phoneTextBox = new System.Windows.Forms.TextBox();
        this.phoneLabel = new System.Windows.Forms.Label();
        this.emailLabel = new System.Windows.Forms.Label();
        this.emailTextBox = new System.Windows.Forms.TextBox();
        this.taxIdTextBox = new System.Windows.Forms.MaskedTextBox();
        this.lastNameLabel = new System.Windows.Forms.Label();
        this.taxIdLabel = new System.Windows.Forms.Label();
        this.firstNameTextBox = new System.Windows.Forms.TextBox();
        this.lastNameTextBox = new System.Windows.Forms.TextBox();
        this.firstNameLabel = new System.Windows.Forms.Label();
        this.activationTab = new C1.Win.C1Command.C1DockingTabPage();
        this.activationInfoLabel = new System.Windows.Forms.Label();
        this.activationOptionsPanel = new System.Windows.Forms.Panel();
        this.optionThreeRadioButton = new System.Windows.Forms.RadioButton();
        this.optionOneRadioButton = new System.Windows.Forms.RadioButton();
        this.optionTwoRadioButton = new System.Windows.Forms.RadioButton();
        this.versionLabel = new System.Windows.Forms.Label();
        this.activationTitleLabel = new System.Windows.Forms.Label();
        this.activationNoteLabel = new System.Windows.Forms.Label();
        this.activationNoteTitleLabel = new System.Windows.Forms.Label();
        this.activationMessageLabel = new System.Windows.Forms.Label();
        this.finishTab = new C1.Win.C1Command.C1DockingTabPage();
        this.panelFinishMain = new System.Windows.Forms.Panel();
        this.finishSubtitleLabel = new System.Windows.Forms.Label();
        this.finishMessage2Label = new System.Windows.Forms.Label();
        this.finishMessage1Label = new System.Windows.Forms.Label();
        this.finishTitleLabel = new System.Windows.Forms.Label();
        this.toolStripFinish = new System.Windows.Forms.ToolStrip();
        this.toolStripLabelFinish = new System.Windows.Forms.ToolStripLabel();
        this.panelButtons = new System.Windows.Forms.Panel();
        this.toolStripHeader.SuspendLayout();
        this.panelWizard.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.registTab)).BeginInit();
        this.registTab.SuspendLayout();
        this.loginTab.SuspendLayout();
        this.panelLoginMain.SuspendLayout();
        this.loginPanel.SuspendLayout();
        this.toolStripLogin.SuspendLayout();
        this.toolStripLoginOptional.SuspendLayout();
        this.registerTab.SuspendLayout();
        this.accountPanel.SuspendLayout();
        this.activationTab.SuspendLayout();
        this.activationOptionsPanel.SuspendLayout();
        this.finishTab.SuspendLayout();
        this.panelFinishMain.SuspendLayout();
        this.toolStripFinish.SuspendLayout();
        this.panelButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // finishButton
        // 
        this.finishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.finishButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.finishButton.Location = new System.Drawing.Point(545, 11);
        this.finishButton.Name = "finishButton";
        this.finishButton.Size = new System.Drawing.Size(75, 25);
        this.finishButton.TabIndex = 3;
        this.finishButton.Text = "Finalizar";
        this.finishButton.UseVisualStyleBackColor = true;
        this.finishButton.Click += new System.EventHandler(this.finishButton_Click);
        // 
        // nextButton
        // 
        this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.nextButton.Location = new System.Drawing.Point(464, 11);
        this.nextButton.Name = "nextButton";
        this.nextButton.Size = new System.Drawing.Size(75, 25);
        this.nextButton.TabIndex = 2;
        this.nextButton.Text = "Siguiente";
        this.nextButton.UseVisualStyleBackColor = true;
        this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
        // 
        // backButton
        // 
        this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.backButton.Enabled = false;
        this.backButton.Location = new System.Drawing.Point(383, 11);
        this.backButton.Name = "backButton";
        this.backButton.Size = new System.Drawing.Size(75, 25);
        this.backButton.TabIndex = 99;
        this.backButton.Text = "Atrás";
        this.backButton.UseVisualStyleBackColor = true;
        this.backButton.Click += new System.EventHandler(this.backButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(545, 11);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 25);
        this.cancelButton.TabIndex = 76;
        this.cancelButton.Text = "Cancelar";
        this.cancelButton.UseVisualStyleBackColor = true;
        // 
        // toolStripHeader
        // 
        this.toolStripHeader.AutoSize = false;
        this.toolStripHeader.BackColor = System.Drawing.Color.White;
        this.toolStripHeader.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.toolStripHeader.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.toolStripHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripLabelTitle,
        this.toolStripLabelStep});
        this.toolStripHeader.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
        this.toolStripHeader.Location = new System.Drawing.Point(0, 0);
        this.toolStripHeader.Name = "toolStripHeader";
        this.toolStripHeader.Size = new System.Drawing.Size(625, 28);
        this.toolStripHeader.TabIndex = 80;
        this.toolStripHeader.Text = "toolStripHeader";
        // 
        // toolStripLabelTitle
        // 
        this.toolStripLabelTitle.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.toolStripLabelTitle.ForeColor = System.Drawing.Color.MidnightBlue;
        this.toolStripLabelTitle.Name = "toolStripLabelTitle";
        this.toolStripLabelTitle.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        this.toolStripLabelTitle.Size = new System.Drawing.Size(211, 25);
        this.toolStripLabelTitle.Text = "Activación de la licencia";
        // 
        // toolStripLabelStep
        // 
        this.toolStripLabelStep.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
        this.toolStripLabelStep.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.toolStripLabelStep.ForeColor = System.Drawing.Color.MidnightBlue;
        this.toolStripLabelStep.Name = "toolStripLabelStep";
        this.toolStripLabelStep.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        this.toolStripLabelStep.Size = new System.Drawing.Size(96, 25);
        this.toolStripLabelStep.Text = "Paso 1 de 3";
        this.toolStripLabelStep.Visible = false;
        // 
        // panelWizard
        // 
        this.panelWizard.BackColor = System.Drawing.Color.FromArgb(234, 241, 250);
        this.panelWizard.Controls.Add(this.toolStripHeader);
        this.panelWizard.Controls.Add(this.registTab);
        this.panelWizard.Location = new System.Drawing.Point(4, 11);
        this.panelWizard.Name = "panelWizard";
        this.panelWizard.Size = new System.Drawing.Size(625, 516);
        this.panelWizard.TabIndex = 82;
        // 
        // registTab
        // 
        this.registTab.AcceptsCtrlTab = false;
        this.registTab.Alignment = System.Windows.Forms.TabAlignment.Bottom;
        this.registTab.BackColor = System.Drawing.Color.White;
        this.registTab.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.registTab.Controls.Add(this.loginTab);
        this.registTab.Controls.Add(this.registerTab);
        this.registTab.Controls.Add(this.activationTab);
        this.registTab.Controls.Add(this.finishTab);
        this.registTab.Dock = System.Windows.Forms.DockStyle.Fill;
        this.registTab.Location = new System.Drawing.Point(0, 0);
        this.registTab.Name = "registTab";
        this.registTab.SelectedIndex = 4;
        this.registTab.ShowSingleTab = false;
        this.registTab.Size = new System.Drawing.Size(625, 516);
        this.registTab.TabIndex = 81;
        this.registTab.TabsCanFocus = false;
        this.registTab.TabsSpacing = 5;
        this.registTab.TabStyle = C1.Win.C1Command.TabStyleEnum.Office2010;
        this.registTab.TextDirection = C1.Win.C1Command.TabTextDirectionEnum.Horizontal;
        this.registTab.VisualStyle = C1.Win.C1Command.VisualStyle.Custom;
        this.registTab.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2010Blue;
        // 
        // loginTab
        // 
        this.loginTab.Controls.Add(this.panelLoginMain);
        this.loginTab.Location = new System.Drawing.Point(0, 0);
        this.loginTab.Name = "loginTab";
        this.loginTab.Size = new System.Drawing.Size(625, 492);
        this.loginTab.TabIndex = 4;
        this.loginTab.Text = "loginTab";
        // 
        // panelLoginMain
        // 
        this.panelLoginMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.panelLoginMain.BackColor = System.Drawing.Color.White;
        this.panelLoginMain.Controls.Add(this.registerLinkLabel);
        this.panelLoginMain.Controls.Add(this.registerQuestionLabel);
        this.panelLoginMain.Controls.Add(this.newUserTitleLabel);
        this.panelLoginMain.Controls.Add(this.loginPanel);
        this.panelLoginMain.Controls.Add(this.loginMessageLabel);
        this.panelLoginMain.Controls.Add(this.lblErrorMessageRegistration);
        this.panelLoginMain.Controls.Add(this.loginTitleLabel);
        this.panelLoginMain.Controls.Add(this.toolStripLogin);
        this.panelLoginMain.Controls.Add(this.toolStripLoginOptional);
        this.panelLoginMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.panelLoginMain.Location = new System.Drawing.Point(0, 0);
        this.panelLoginMain.Name = "panelLoginMain";
        this.panelLoginMain.Size = new System.Drawing.Size(625, 494);
        this.panelLoginMain.TabIndex = 74;
        // 
        // registerLinkLabel
        // 
        this.registerLinkLabel.AutoSize = true;
        this.registerLinkLabel.Font = new System.Drawing.Font("Segoe UI Light", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.registerLinkLabel.Location = new System.Drawing.Point(54, 351);
        this.registerLinkLabel.Name = "registerLinkLabel";
        this.registerLinkLabel.Size = new System.Drawing.Size(31, 14);
        this.registerLinkLabel.TabIndex = 0;
        this.registerLinkLabel.TabStop = true;
        this.registerLinkLabel.Text = "aquí";
        this.registerLinkLabel.Click += new System.EventHandler(this.registerLinkLabel_Click);
        // 
        // registerQuestionLabel
        // 
        this.registerQuestionLabel.AutoSize = true;
        this.registerQuestionLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.registerQuestionLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.registerQuestionLabel.Location = new System.Drawing.Point(22, 350);
        this.registerQuestionLabel.MaximumSize = new System.Drawing.Size(550, 0);
        this.registerQuestionLabel.Name = "registerQuestionLabel";
        this.registerQuestionLabel.Size = new System.Drawing.Size(358, 15);
        this.registerQuestionLabel.TabIndex = 98;
        this.registerQuestionLabel.Text = "Pulse           para registrarse como nuevo usuario.";
        // 
        // newUserTitleLabel
        // 
        this.newUserTitleLabel.AutoSize = true;
        this.newUserTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.newUserTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.newUserTitleLabel.Location = new System.Drawing.Point(22, 312);
        this.newUserTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.newUserTitleLabel.Name = "newUserTitleLabel";
        this.newUserTitleLabel.Size = new System.Drawing.Size(205, 18);
        this.newUserTitleLabel.TabIndex = 99;
        this.newUserTitleLabel.Text = "¿Aún no está registrado?";
        // 
        // loginPanel
        // 
        this.loginPanel.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
        this.loginPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.loginPanel.Controls.Add(this.loginPanelTitleLabel);
        this.loginPanel.Controls.Add(this.loginPasswordTextBox);
        this.loginPanel.Controls.Add(this.loginUserLabel);
        this.loginPanel.Controls.Add(this.loginPasswordLabel);
        this.loginPanel.Controls.Add(this.passwordReminderLinkLabel);
        this.loginPanel.Controls.Add(this.loginUserTextBox);
        this.loginPanel.Location = new System.Drawing.Point(135, 123);
        this.loginPanel.Name = "loginPanel";
        this.loginPanel.Size = new System.Drawing.Size(356, 146);
        this.loginPanel.TabIndex = 94;
        // 
        // loginPanelTitleLabel
        // 
        this.loginPanelTitleLabel.AutoSize = true;
        this.loginPanelTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.loginPanelTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.loginPanelTitleLabel.Location = new System.Drawing.Point(18, 14);
        this.loginPanelTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.loginPanelTitleLabel.Name = "loginPanelTitleLabel";
        this.loginPanelTitleLabel.Size = new System.Drawing.Size(112, 18);
        this.loginPanelTitleLabel.TabIndex = 98;
        this.loginPanelTitleLabel.Text = "Datos de acceso";
        // 
        // loginPasswordTextBox
        // 
        this.loginPasswordTextBox.Location = new System.Drawing.Point(92, 81);
        this.loginPasswordTextBox.Name = "loginPasswordTextBox";
        this.loginPasswordTextBox.Size = new System.Drawing.Size(240, 21);
        this.loginPasswordTextBox.TabIndex = 5;
        this.loginPasswordTextBox.UseSystemPasswordChar = true;
        // 
        // loginUserLabel
        // 
        this.loginUserLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.loginUserLabel.AutoSize = true;
        this.loginUserLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.loginUserLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.loginUserLabel.Location = new System.Drawing.Point(18, 49);
        this.loginUserLabel.Name = "loginUserLabel";
        this.loginUserLabel.Size = new System.Drawing.Size(41, 15);
        this.loginUserLabel.TabIndex = 78;
        this.loginUserLabel.Text = "Usuario";
        // 
        // loginPasswordLabel
        // 
        this.loginPasswordLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.loginPasswordLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.loginPasswordLabel.Location = new System.Drawing.Point(18, 83);
        this.loginPasswordLabel.Name = "loginPasswordLabel";
        this.loginPasswordLabel.Size = new System.Drawing.Size(68, 19);
        this.loginPasswordLabel.TabIndex = 81;
        this.loginPasswordLabel.Text = "Contraseña";
        // 
        // passwordReminderLinkLabel
        // 
        this.passwordReminderLinkLabel.AutoSize = true;
        this.passwordReminderLinkLabel.Font = new System.Drawing.Font("Segoe UI Light", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.passwordReminderLinkLabel.Location = new System.Drawing.Point(18, 120);
        this.passwordReminderLinkLabel.Name = "passwordReminderLinkLabel";
        this.passwordReminderLinkLabel.Size = new System.Drawing.Size(134, 14);
        this.passwordReminderLinkLabel.TabIndex = 0;
        this.passwordReminderLinkLabel.TabStop = true;
        this.passwordReminderLinkLabel.Text = "¿Ha olvidado su contraseña?";
        this.passwordReminderLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.passwordReminderLinkLabel_LinkClicked);
        // 
        // loginUserTextBox
        // 
        this.loginUserTextBox.Location = new System.Drawing.Point(92, 47);
        this.loginUserTextBox.MaxLength = 50;
        this.loginUserTextBox.Name = "loginUserTextBox";
        this.loginUserTextBox.Size = new System.Drawing.Size(240, 21);
        this.loginUserTextBox.TabIndex = 4;
        // 
        // loginMessageLabel
        // 
        this.loginMessageLabel.AutoSize = true;
        this.loginMessageLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.loginMessageLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.loginMessageLabel.Location = new System.Drawing.Point(22, 80);
        this.loginMessageLabel.MaximumSize = new System.Drawing.Size(550, 0);
        this.loginMessageLabel.Name = "loginMessageLabel";
        this.loginMessageLabel.Size = new System.Drawing.Size(433, 15);
        this.loginMessageLabel.TabIndex = 76;
        this.loginMessageLabel.Text = "Introduzca sus datos de acceso para activar la licencia.";
        // 
        // lblErrorMessageRegistration
        // 
        this.lblErrorMessageRegistration.AutoSize = true;
        this.lblErrorMessageRegistration.Location = new System.Drawing.Point(21, 451);
        this.lblErrorMessageRegistration.Name = "lblErrorMessageRegistration";
        this.lblErrorMessageRegistration.Size = new System.Drawing.Size(0, 13);
        this.lblErrorMessageRegistration.TabIndex = 56;
        // 
        // loginTitleLabel
        // 
        this.loginTitleLabel.AutoSize = true;
        this.loginTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.loginTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.loginTitleLabel.Location = new System.Drawing.Point(22, 44);
        this.loginTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.loginTitleLabel.Name = "loginTitleLabel";
        this.loginTitleLabel.Size = new System.Drawing.Size(205, 18);
        this.loginTitleLabel.TabIndex = 92;
        this.loginTitleLabel.Text = "Identificación de usuario";
        // 
        // toolStripLogin
        // 
        this.toolStripLogin.AutoSize = false;
        this.toolStripLogin.BackColor = System.Drawing.Color.FromArgb(35, 121, 226);
        this.toolStripLogin.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.toolStripLogin.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.toolStripLogin.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripLabelLogin});
        this.toolStripLogin.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
        this.toolStripLogin.Location = new System.Drawing.Point(0, 0);
        this.toolStripLogin.MinimumSize = new System.Drawing.Size(0, 28);
        this.toolStripLogin.Name = "toolStripLogin";
        this.toolStripLogin.Size = new System.Drawing.Size(625, 28);
        this.toolStripLogin.TabIndex = 2;
        // 
        // toolStripLabelLogin
        // 
        this.toolStripLabelLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.toolStripLabelLogin.ForeColor = System.Drawing.Color.White;
        this.toolStripLabelLogin.Name = "toolStripLabelLogin";
        this.toolStripLabelLogin.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        this.toolStripLabelLogin.Size = new System.Drawing.Size(138, 25);
        this.toolStripLabelLogin.Text = "Identificación";
        // 
        // toolStripLoginOptional
        // 
        this.toolStripLoginOptional.BackColor = System.Drawing.Color.FromArgb(13, 203, 216);
        this.toolStripLoginOptional.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.toolStripLoginOptional.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.toolStripLoginOptional.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.toolStripLoginOptional.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripLabelLoginOptional});
        this.toolStripLoginOptional.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
        this.toolStripLoginOptional.Location = new System.Drawing.Point(0, 0);
        this.toolStripLoginOptional.MinimumSize = new System.Drawing.Size(0, 28);
        this.toolStripLoginOptional.Name = "toolStripLoginOptional";
        this.toolStripLoginOptional.Size = new System.Drawing.Size(510, 28);
        this.toolStripLoginOptional.TabIndex = 0;
        this.toolStripLoginOptional.Text = "toolStripLoginOptional";
        this.toolStripLoginOptional.Visible = false;
        // 
        // toolStripLabelLoginOptional
        // 
        this.toolStripLabelLoginOptional.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.toolStripLabelLoginOptional.ForeColor = System.Drawing.Color.White;
        this.toolStripLabelLoginOptional.Name = "toolStripLabelLoginOptional";
        this.toolStripLabelLoginOptional.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
        this.toolStripLabelLoginOptional.Size = new System.Drawing.Size(157, 25);
        this.toolStripLabelLoginOptional.Text = "toolStripLabelOptional";
        // 
        // registerTab
        // 
        this.registerTab.Controls.Add(this.contactTitleLabel);
        this.registerTab.Controls.Add(this.registerTitleLabel);
        this.registerTab.Controls.Add(this.mobileTextBox);
        this.registerTab.Controls.Add(this.accountPanel);
        this.registerTab.Controls.Add(this.chbPeticionSMSPRO);
        this.registerTab.Controls.Add(this.cbxProfile);
        this.registerTab.Controls.Add(this.postalCodeTextBox);
        this.registerTab.Controls.Add(this.postalCodeLabel);
        this.registerTab.Controls.Add(this.cityTextBox);
        this.registerTab.Controls.Add(this.cityLabel);
        this.registerTab.Controls.Add(this.provinceTextBox);
        this.registerTab.Controls.Add(this.provinceLabel);
        this.registerTab.Controls.Add(this.mobileLabel);
        this.registerTab.Controls.Add(this.label8);
        this.registerTab.Controls.Add(this.phoneTextBox);
        this.registerTab.Controls.Add(this.phoneLabel);
        this.registerTab.Controls.Add(this.emailLabel);
        this.registerTab.Controls.Add(this.emailTextBox);
        this.registerTab.Controls.Add(this.taxIdTextBox);
        this.registerTab.Controls.Add(this.lastNameLabel);
        this.registerTab.Controls.Add(this.taxIdLabel);
        this.registerTab.Controls.Add(this.firstNameTextBox);
        this.registerTab.Controls.Add(this.lastNameTextBox);
        this.registerTab.Controls.Add(this.firstNameLabel);
        this.registerTab.Location = new System.Drawing.Point(0, 0);
        this.registerTab.Name = "registerTab";
        this.registerTab.Size = new System.Drawing.Size(625, 492);
        this.registerTab.TabIndex = 2;
        this.registerTab.Text = "registerTab";
        // 
        // contactTitleLabel
        // 
        this.contactTitleLabel.AutoSize = true;
        this.contactTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.contactTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.contactTitleLabel.Location = new System.Drawing.Point(24, 241);
        this.contactTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.contactTitleLabel.Name = "contactTitleLabel";
        this.contactTitleLabel.Size = new System.Drawing.Size(153, 18);
        this.contactTitleLabel.TabIndex = 94;
        this.contactTitleLabel.Text = "Datos de contacto";
        // 
        // registerTitleLabel
        // 
        this.registerTitleLabel.AutoSize = true;
        this.registerTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.registerTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.registerTitleLabel.Location = new System.Drawing.Point(24, 44);
        this.registerTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.registerTitleLabel.Name = "registerTitleLabel";
        this.registerTitleLabel.Size = new System.Drawing.Size(198, 18);
        this.registerTitleLabel.TabIndex = 93;
        this.registerTitleLabel.Text = "Registro de nuevo usuario";
        // 
        // mobileTextBox
        // 
        this.mobileTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.mobileTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.mobileTextBox.Location = new System.Drawing.Point(91, 305);
        this.mobileTextBox.MaxLength = 20;
        this.mobileTextBox.Name = "mobileTextBox";
        this.mobileTextBox.Size = new System.Drawing.Size(499, 21);
        this.mobileTextBox.TabIndex = 3;
        // 
        // accountPanel
        // 
        this.accountPanel.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
        this.accountPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.accountPanel.Controls.Add(this.accountInfoImageLabel);
        this.accountPanel.Controls.Add(this.accountTitleLabel);
        this.accountPanel.Controls.Add(this.accountUserTextBox);
        this.accountPanel.Controls.Add(this.accountUserLabel);
        this.accountPanel.Controls.Add(this.accountPasswordTextBox);
        this.accountPanel.Controls.Add(this.accountInfoLabel);
        this.accountPanel.Controls.Add(this.accountPasswordLabel);
        this.accountPanel.Location = new System.Drawing.Point(27, 115);
        this.accountPanel.Name = "accountPanel";
        this.accountPanel.Size = new System.Drawing.Size(562, 119);
        this.accountPanel.TabIndex = 93;
        // 
        // accountInfoImageLabel
        // 
        this.accountInfoImageLabel.Font = new System.Drawing.Font("Segoe UI Light", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.accountInfoImageLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.accountInfoImageLabel.Image = ((System.Drawing.Image)(resources.GetObject("accountInfoImageLabel.Image")));
        this.accountInfoImageLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.accountInfoImageLabel.Location = new System.Drawing.Point(335, 47);
        this.accountInfoImageLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.accountInfoImageLabel.Name = "accountInfoImageLabel";
        this.accountInfoImageLabel.Size = new System.Drawing.Size(20, 0);
        this.accountInfoImageLabel.TabIndex = 93;
        // 
        // accountTitleLabel
        // 
        this.accountTitleLabel.AutoSize = true;
        this.accountTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.accountTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.accountTitleLabel.Location = new System.Drawing.Point(18, 14);
        this.accountTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.accountTitleLabel.Name = "accountTitleLabel";
        this.accountTitleLabel.Size = new System.Drawing.Size(112, 18);
        this.accountTitleLabel.TabIndex = 92;
        this.accountTitleLabel.Text = "Datos de acceso";
        // 
        // accountUserTextBox
        // 
        this.accountUserTextBox.Location = new System.Drawing.Point(92, 47);
        this.accountUserTextBox.MaxLength = 50;
        this.accountUserTextBox.Name = "accountUserTextBox";
        this.accountUserTextBox.Size = new System.Drawing.Size(240, 20);
        this.accountUserTextBox.TabIndex = 0;
        // 
        // accountUserLabel
        // 
        this.accountUserLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.accountUserLabel.AutoSize = true;
        this.accountUserLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.accountUserLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.accountUserLabel.Location = new System.Drawing.Point(18, 49);
        this.accountUserLabel.Name = "accountUserLabel";
        this.accountUserLabel.Size = new System.Drawing.Size(50, 15);
        this.accountUserLabel.TabIndex = 55;
        this.accountUserLabel.Text = "Usuario *";
        // 
        // accountPasswordTextBox
        // 
        this.accountPasswordTextBox.Location = new System.Drawing.Point(92, 81);
        this.accountPasswordTextBox.MaxLength = 50;
        this.accountPasswordTextBox.Name = "accountPasswordTextBox";
        this.accountPasswordTextBox.Size = new System.Drawing.Size(240, 20);
        this.accountPasswordTextBox.TabIndex = 1;
        // 
        // accountInfoLabel
        // 
        this.accountInfoLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.accountInfoLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.accountInfoLabel.Location = new System.Drawing.Point(338, 47);
        this.accountInfoLabel.Name = "accountInfoLabel";
        this.accountInfoLabel.Size = new System.Drawing.Size(219, 55);
        this.accountInfoLabel.TabIndex = 72;
        this.accountInfoLabel.Text = "Con este usuario y contraseña podrá activar la licencia en el futuro.";
        // 
        // accountPasswordLabel
        // 
        this.accountPasswordLabel.AutoSize = true;
        this.accountPasswordLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.accountPasswordLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.accountPasswordLabel.Location = new System.Drawing.Point(18, 83);
        this.accountPasswordLabel.Name = "accountPasswordLabel";
        this.accountPasswordLabel.Size = new System.Drawing.Size(76, 15);
        this.accountPasswordLabel.TabIndex = 81;
        this.accountPasswordLabel.Text = "Contraseña *";
        // 
        // chbPeticionSMSPRO
        // 
        this.chbPeticionSMSPRO.AutoSize = true;
        this.chbPeticionSMSPRO.Location = new System.Drawing.Point(49, 447);
        this.chbPeticionSMSPRO.Name = "chbPeticionSMSPRO";
        this.chbPeticionSMSPRO.Size = new System.Drawing.Size(477, 17);
        this.chbPeticionSMSPRO.TabIndex = 14;
        this.chbPeticionSMSPRO.Text = "Deseo poder registrarme con un SMS nacional PRO asumiendo sus costes de facturació" +
"n asociados";
        this.chbPeticionSMSPRO.UseVisualStyleBackColor = true;
        // 
        // cbxProfile
        // 
        this.cbxProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbxProfile.FormattingEnabled = true;
        this.cbxProfile.Items.AddRange(new object[] {
        "Particular",
        "Pyme",
        "Administración",
        "Entidad",
        "Otro"});
        this.cbxProfile.Location = new System.Drawing.Point(149, 405);
        this.cbxProfile.Name = "cbxProfile";
        this.cbxProfile.Size = new System.Drawing.Size(148, 21);
        this.cbxProfile.TabIndex = 13;
        // 
        // postalCodeTextBox
        // 
        this.postalCodeTextBox.Location = new System.Drawing.Point(491, 339);
        this.postalCodeTextBox.Mask = "00000";
        this.postalCodeTextBox.Name = "postalCodeTextBox";
        this.postalCodeTextBox.PromptChar = ' ';
        this.postalCodeTextBox.Size = new System.Drawing.Size(98, 20);
        this.postalCodeTextBox.TabIndex = 10;
        this.postalCodeTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
        // 
        // postalCodeLabel
        // 
        this.postalCodeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.postalCodeLabel.AutoSize = true;
        this.postalCodeLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.postalCodeLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.postalCodeLabel.Location = new System.Drawing.Point(418, 341);
        this.postalCodeLabel.Name = "postalCodeLabel";
        this.postalCodeLabel.Size = new System.Drawing.Size(67, 15);
        this.postalCodeLabel.TabIndex = 91;
        this.postalCodeLabel.Text = "C. Postal";
        // 
        // cityTextBox
        // 
        this.cityTextBox.Location = new System.Drawing.Point(91, 372);
        this.cityTextBox.Name = "cityTextBox";
        this.cityTextBox.PromptChar = ' ';
        this.cityTextBox.Size = new System.Drawing.Size(206, 20);
        this.cityTextBox.TabIndex = 11;
        this.cityTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
        // 
        // cityLabel
        // 
        this.cityLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.cityLabel.AutoSize = true;
        this.cityLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.cityLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.cityLabel.Location = new System.Drawing.Point(24, 373);
        this.cityLabel.Name = "cityLabel";
        this.cityLabel.Size = new System.Drawing.Size(44, 15);
        this.cityLabel.TabIndex = 89;
        this.cityLabel.Text = "Localidad";
        // 
        // provinceTextBox
        // 
        this.provinceTextBox.Location = new System.Drawing.Point(409, 371);
        this.provinceTextBox.Name = "provinceTextBox";
        this.provinceTextBox.PromptChar = ' ';
        this.provinceTextBox.Size = new System.Drawing.Size(180, 20);
        this.provinceTextBox.TabIndex = 12;
        this.provinceTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
        // 
        // provinceLabel
        // 
        this.provinceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.provinceLabel.AutoSize = true;
        this.provinceLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.provinceLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.provinceLabel.Location = new System.Drawing.Point(305, 374);
        this.provinceLabel.Name = "provinceLabel";
        this.provinceLabel.Size = new System.Drawing.Size(98, 15);
        this.provinceLabel.TabIndex = 87;
        this.provinceLabel.Text = "Provincia";
        // 
        // mobileLabel
        // 
        this.mobileLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.mobileLabel.AutoSize = true;
        this.mobileLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.mobileLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.mobileLabel.Location = new System.Drawing.Point(24, 307);
        this.mobileLabel.Name = "mobileLabel";
        this.mobileLabel.Size = new System.Drawing.Size(57, 15);
        this.mobileLabel.TabIndex = 83;
        this.mobileLabel.Text = "Móvil";
        // 
        // label8
        // 
        this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.label8.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label8.ForeColor = System.Drawing.Color.MidnightBlue;
        this.label8.Location = new System.Drawing.Point(24, 409);
        this.label8.Name = "label8";
        this.label8.Size = new System.Drawing.Size(144, 35);
        this.label8.TabIndex = 81;
        this.label8.Text = "Elija un perfil";
        // 
        // phoneTextBox
        // 
        this.phoneTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.phoneTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.phoneTextBox.Location = new System.Drawing.Point(471, 272);
        this.phoneTextBox.MaxLength = 20;
        this.phoneTextBox.Name = "phoneTextBox";
        this.phoneTextBox.Size = new System.Drawing.Size(119, 21);
        this.phoneTextBox.TabIndex = 6;
        // 
        // phoneLabel
        // 
        this.phoneLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.phoneLabel.AutoSize = true;
        this.phoneLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.phoneLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.phoneLabel.Location = new System.Drawing.Point(418, 274);
        this.phoneLabel.Name = "phoneLabel";
        this.phoneLabel.Size = new System.Drawing.Size(47, 15);
        this.phoneLabel.TabIndex = 78;
        this.phoneLabel.Text = "Teléfono";
        // 
        // emailLabel
        // 
        this.emailLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.emailLabel.AutoSize = true;
        this.emailLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.emailLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.emailLabel.Location = new System.Drawing.Point(24, 274);
        this.emailLabel.Name = "emailLabel";
        this.emailLabel.Size = new System.Drawing.Size(54, 15);
        this.emailLabel.TabIndex = 77;
        this.emailLabel.Text = "Email";
        // 
        // emailTextBox
        // 
        this.emailTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.emailTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.emailTextBox.Location = new System.Drawing.Point(91, 272);
        this.emailTextBox.MaxLength = 100;
        this.emailTextBox.Name = "emailTextBox";
        this.emailTextBox.Size = new System.Drawing.Size(320, 21);
        this.emailTextBox.TabIndex = 2;
        // 
        // taxIdTextBox
        // 
        this.taxIdTextBox.Location = new System.Drawing.Point(91, 339);
        this.taxIdTextBox.Name = "taxIdTextBox";
        this.taxIdTextBox.PromptChar = ' ';
        this.taxIdTextBox.Size = new System.Drawing.Size(319, 20);
        this.taxIdTextBox.TabIndex = 9;
        this.taxIdTextBox.Text = "";
        this.taxIdTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
        // 
        // lastNameLabel
        // 
        this.lastNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lastNameLabel.AutoSize = true;
        this.lastNameLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lastNameLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.lastNameLabel.Location = new System.Drawing.Point(240, 78);
        this.lastNameLabel.Name = "lastNameLabel";
        this.lastNameLabel.Size = new System.Drawing.Size(66, 15);
        this.lastNameLabel.TabIndex = 61;
        this.lastNameLabel.Text = "Apellidos *";
        // 
        // taxIdLabel
        // 
        this.taxIdLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.taxIdLabel.AutoSize = true;
        this.taxIdLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.taxIdLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.taxIdLabel.Location = new System.Drawing.Point(24, 341);
        this.taxIdLabel.Name = "taxIdLabel";
        this.taxIdLabel.Size = new System.Drawing.Size(28, 15);
        this.taxIdLabel.TabIndex = 56;
        this.taxIdLabel.Text = "NIF";
        // 
        // firstNameTextBox
        // 
        this.firstNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.firstNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.firstNameTextBox.Location = new System.Drawing.Point(91, 76);
        this.firstNameTextBox.MaxLength = 50;
        this.firstNameTextBox.Name = "firstNameTextBox";
        this.firstNameTextBox.Size = new System.Drawing.Size(141, 21);
        this.firstNameTextBox.TabIndex = 0;
        // 
        // lastNameTextBox
        // 
        this.lastNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lastNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lastNameTextBox.Location = new System.Drawing.Point(308, 76);
        this.lastNameTextBox.MaxLength = 100;
        this.lastNameTextBox.Name = "lastNameTextBox";
        this.lastNameTextBox.Size = new System.Drawing.Size(282, 21);
        this.lastNameTextBox.TabIndex = 1;
        // 
        // firstNameLabel
        // 
        this.firstNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.firstNameLabel.AutoSize = true;
        this.firstNameLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.firstNameLabel.ForeColor = System.Drawing.Color.MidnightBlue;
        this.firstNameLabel.Location = new System.Drawing.Point(24, 79);
        this.firstNameLabel.Name = "firstNameLabel";
        this.firstNameLabel.Size = new System.Drawing.Size(62, 15);
        this.firstNameLabel.TabIndex = 60;
        this.firstNameLabel.Text = "Nombre *";
        // 
        // activationTab
        // 
        this.activationTab.Controls.Add(this.activationInfoLabel);
        this.activationTab.Controls.Add(this.activationOptionsPanel);
        this.activationTab.Controls.Add(this.versionLabel);
        this.activationTab.Controls.Add(this.activationTitleLabel);
        this.activationTab.Controls.Add(this.activationNoteLabel);
        this.activationTab.Controls.Add(this.activationNoteTitleLabel);
        this.activationTab.Controls.Add(this.activationMessageLabel);
        this.activationTab.Location = new System.Drawing.Point(0, 0);
        this.activationTab.Name = "activationTab";
        this.activationTab.Size = new System.Drawing.Size(625, 492);
        this.activationTab.TabIndex = 6;
        this.activationTab.Text = "activationTab";
        // 
        // activationInfoLabel
        // 
        this.activationInfoLabel.AutoSize = true;
        this.activationInfoLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.activationInfoLabel.Location = new System.Drawing.Point(28, 90);
        this.activationInfoLabel.Name = "activationInfoLabel";
        this.activationInfoLabel.Size = new System.Drawing.Size(132, 15);
        this.activationInfoLabel.TabIndex = 68;
        this.activationInfoLabel.Text = "Activando la licencia...";
        // 
        // activationOptionsPanel
        // 
        this.activationOptionsPanel.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
        this.activationOptionsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.activationOptionsPanel.Controls.Add(this.optionThreeRadioButton);
        this.activationOptionsPanel.Controls.Add(this.optionOneRadioButton);
        this.activationOptionsPanel.Controls.Add(this.optionTwoRadioButton);
        this.activationOptionsPanel.Location = new System.Drawing.Point(41, 357);
        this.activationOptionsPanel.Name = "activationOptionsPanel";
        this.activationOptionsPanel.Size = new System.Drawing.Size(291, 94);
        this.activationOptionsPanel.TabIndex = 67;
        this.activationOptionsPanel.Visible = false;
        // 
        // optionThreeRadioButton
        // 
        this.optionThreeRadioButton.AutoSize = true;
        this.optionThreeRadioButton.Font = new System.Drawing.Font("Segoe UI Light", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.optionThreeRadioButton.Location = new System.Drawing.Point(13, 60);
        this.optionThreeRadioButton.Name = "optionThreeRadioButton";
        this.optionThreeRadioButton.Size = new System.Drawing.Size(251, 18);
        this.optionThreeRadioButton.TabIndex = 2;
        this.optionThreeRadioButton.TabStop = true;
        this.optionThreeRadioButton.Text = "Opción 3";
        this.optionThreeRadioButton.UseVisualStyleBackColor = true;
        // 
        // optionOneRadioButton
        // 
        this.optionOneRadioButton.AutoSize = true;
        this.optionOneRadioButton.Font = new System.Drawing.Font("Segoe UI Light", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.optionOneRadioButton.Location = new System.Drawing.Point(13, 14);
        this.optionOneRadioButton.Name = "optionOneRadioButton";
        this.optionOneRadioButton.Size = new System.Drawing.Size(233, 18);
        this.optionOneRadioButton.TabIndex = 0;
        this.optionOneRadioButton.TabStop = true;
        this.optionOneRadioButton.Text = "Opción 1";
        this.optionOneRadioButton.UseVisualStyleBackColor = true;
        // 
        // optionTwoRadioButton
        // 
        this.optionTwoRadioButton.AutoSize = true;
        this.optionTwoRadioButton.Font = new System.Drawing.Font("Segoe UI Light", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.optionTwoRadioButton.Location = new System.Drawing.Point(13, 37);
        this.optionTwoRadioButton.Name = "optionTwoRadioButton";
        this.optionTwoRadioButton.Size = new System.Drawing.Size(266, 18);
        this.optionTwoRadioButton.TabIndex = 1;
        this.optionTwoRadioButton.TabStop = true;
        this.optionTwoRadioButton.Text = "Opción 2";
        this.optionTwoRadioButton.UseVisualStyleBackColor = true;
        // 
        // versionLabel
        // 
        this.versionLabel.AutoSize = true;
        this.versionLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.versionLabel.Location = new System.Drawing.Point(28, 120);
        this.versionLabel.Name = "versionLabel";
        this.versionLabel.Size = new System.Drawing.Size(55, 15);
        this.versionLabel.TabIndex = 65;
        this.versionLabel.Text = "Versión ";
        // 
        // activationTitleLabel
        // 
        this.activationTitleLabel.AutoSize = true;
        this.activationTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.activationTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.activationTitleLabel.Location = new System.Drawing.Point(28, 53);
        this.activationTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.activationTitleLabel.Name = "activationTitleLabel";
        this.activationTitleLabel.Size = new System.Drawing.Size(181, 18);
        this.activationTitleLabel.TabIndex = 64;
        this.activationTitleLabel.Text = "Activación de la licencia";
        // 
        // activationNoteLabel
        // 
        this.activationNoteLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.activationNoteLabel.Location = new System.Drawing.Point(38, 325);
        this.activationNoteLabel.Name = "activationNoteLabel";
        this.activationNoteLabel.Size = new System.Drawing.Size(574, 29);
        this.activationNoteLabel.TabIndex = 56;
        this.activationNoteLabel.Text = "activationNoteLabel";
        this.activationNoteLabel.Visible = false;
        // 
        // activationNoteTitleLabel
        // 
        this.activationNoteTitleLabel.AutoSize = true;
        this.activationNoteTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.activationNoteTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.activationNoteTitleLabel.Location = new System.Drawing.Point(38, 288);
        this.activationNoteTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.activationNoteTitleLabel.Name = "activationNoteTitleLabel";
        this.activationNoteTitleLabel.Size = new System.Drawing.Size(146, 18);
        this.activationNoteTitleLabel.TabIndex = 55;
        this.activationNoteTitleLabel.Text = "activationNoteTitleLabel";
        this.activationNoteTitleLabel.Visible = false;
        // 
        // activationMessageLabel
        // 
        this.activationMessageLabel.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.activationMessageLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.activationMessageLabel.Location = new System.Drawing.Point(17, 53);
        this.activationMessageLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.activationMessageLabel.Name = "activationMessageLabel";
        this.activationMessageLabel.Size = new System.Drawing.Size(594, 0);
        this.activationMessageLabel.TabIndex = 50;
        this.activationMessageLabel.Text = "activationMessageLabel";
        this.activationMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // finishTab
        // 
        this.finishTab.Controls.Add(this.panelFinishMain);
        this.finishTab.Location = new System.Drawing.Point(0, 0);
        this.finishTab.Name = "finishTab";
        this.finishTab.Size = new System.Drawing.Size(625, 492);
        this.finishTab.TabIndex = 5;
        this.finishTab.Text = "finishTab";
        // 
        // panelFinishMain
        // 
        this.panelFinishMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.panelFinishMain.BackColor = System.Drawing.Color.White;
        this.panelFinishMain.Controls.Add(this.finishSubtitleLabel);
        this.panelFinishMain.Controls.Add(this.finishMessage2Label);
        this.panelFinishMain.Controls.Add(this.finishMessage1Label);
        this.panelFinishMain.Controls.Add(this.finishTitleLabel);
        this.panelFinishMain.Controls.Add(this.toolStripFinish);
        this.panelFinishMain.Location = new System.Drawing.Point(0, 0);
        this.panelFinishMain.Name = "panelFinishMain";
        this.panelFinishMain.Size = new System.Drawing.Size(629, 547);
        this.panelFinishMain.TabIndex = 75;
        // 
        // finishSubtitleLabel
        // 
        this.finishSubtitleLabel.AutoSize = true;
        this.finishSubtitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.finishSubtitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.finishSubtitleLabel.Location = new System.Drawing.Point(24, 156);
        this.finishSubtitleLabel.MaximumSize = new System.Drawing.Size(550, 0);
        this.finishSubtitleLabel.Name = "finishSubtitleLabel";
        this.finishSubtitleLabel.Size = new System.Drawing.Size(213, 18);
        this.finishSubtitleLabel.TabIndex = 79;
        this.finishSubtitleLabel.Text = "Ya puede usar la aplicación";
        // 
        // finishMessage2Label
        // 
        this.finishMessage2Label.AutoSize = true;
        this.finishMessage2Label.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.finishMessage2Label.ForeColor = System.Drawing.SystemColors.ControlText;
        this.finishMessage2Label.Location = new System.Drawing.Point(24, 119);
        this.finishMessage2Label.MaximumSize = new System.Drawing.Size(550, 0);
        this.finishMessage2Label.Name = "finishMessage2Label";
        this.finishMessage2Label.Size = new System.Drawing.Size(321, 15);
        this.finishMessage2Label.TabIndex = 78;
        this.finishMessage2Label.Text = "Pulse Finalizar para cerrar el asistente.";
        // 
        // finishMessage1Label
        // 
        this.finishMessage1Label.AutoSize = true;
        this.finishMessage1Label.Font = new System.Drawing.Font("Segoe UI Light", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.finishMessage1Label.ForeColor = System.Drawing.SystemColors.ControlText;
        this.finishMessage1Label.Location = new System.Drawing.Point(24, 81);
        this.finishMessage1Label.MaximumSize = new System.Drawing.Size(550, 0);
        this.finishMessage1Label.Name = "finishMessage1Label";
        this.finishMessage1Label.Size = new System.Drawing.Size(424, 15);
        this.finishMessage1Label.TabIndex = 77;
        this.finishMessage1Label.Text = "La licencia se ha activado correctamente en este equipo.";
        // 
        // finishTitleLabel
        // 
        this.finishTitleLabel.AutoSize = true;
        this.finishTitleLabel.Font = new System.Drawing.Font("Segoe UI Light", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.finishTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.finishTitleLabel.Location = new System.Drawing.Point(24, 44);
        this.finishTitleLabel.MaximumSize = new System.Drawing.Size(752, 0);
        this.finishTitleLabel.Name = "finishTitleLabel";
        this.finishTitleLabel.Size = new System.Drawing.Size(100, 18);
        this.finishTitleLabel.TabIndex = 76;
        this.finishTitleLabel.Text = "Enhorabuena";
        // 
        // toolStripFinish
        // 
        this.toolStripFinish.AutoSize = false;
        this.toolStripFinish.BackColor = System.Drawing.Color.FromArgb(35, 121, 226);
        this.toolStripFinish.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.toolStripFinish.ImageScalingSize = new System.Drawing.Size(24, 24);
        this.toolStripFinish.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripLabelFinish});
        this.toolStripFinish.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
        this.toolStripFinish.Location = new System.Drawing.Point(0, 0);
        this.toolStripFinish.Name = "toolStripFinish";
        this.toolStripFinish.Size = new System.Drawing.Size(629, 28);
        this.toolStripFinish.TabIndex = 0;
        this.toolStripFinish.Text = "toolStripFinish";
        // 
        // toolStripLabelFinish
        // 
        this.toolStripLabelFinish.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.toolStripLabelFinish.ForeColor = System.Drawing.Color.White;
        this.toolStripLabelFinish.Name = "toolStripLabelFinish";
        this.toolStripLabelFinish.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
        this.toolStripLabelFinish.Size = new System.Drawing.Size(118, 25);
        this.toolStripLabelFinish.Text = "Licencia activada";
        // 
        // panelButtons
        // 
        this.panelButtons.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
        this.panelButtons.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.panelButtons.Controls.Add(this.backButton);
        this.panelButtons.Controls.Add(this.finishButton);
        this.panelButtons.Controls.Add(this.cancelButton);
        this.panelButtons.Controls.Add(this.nextButton);
        this.panelButtons.Location = new System.Drawing.Point(0, 501);
        this.panelButtons.Name = "panelButtons";
        this.panelButtons.Size = new System.Drawing.Size(635, 51);
        this.panelButtons.TabIndex = 83;
        // 
        // LicenseActivationForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(633, 551);
        this.Controls.Add(this.panelWizard);
        this.Controls.Add(this.panelButtons);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LicenseActivationForm";
        this.Text = "Registro";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LicenseActivationForm_FormClosing);
        this.toolStripHeader.ResumeLayout(false);
        this.toolStripHeader.PerformLayout();
        this.panelWizard.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.registTab)).EndInit();
        this.registTab.ResumeLayout(false);
        this.loginTab.ResumeLayout(false);
        this.panelLoginMain.ResumeLayout(false);
        this.panelLoginMain.PerformLayout();
        this.loginPanel.ResumeLayout(false);
        this.loginPanel.PerformLayout();
        this.toolStripLogin.ResumeLayout(false);
        this.toolStripLogin.PerformLayout();
        this.toolStripLoginOptional.ResumeLayout(false);
        this.toolStripLoginOptional.PerformLayout();
        this.registerTab.ResumeLayout(false);
        this.registerTab.PerformLayout();
        this.accountPanel.ResumeLayout(false);
        this.accountPanel.PerformLayout();
        this.activationTab.ResumeLayout(false);
        this.activationTab.PerformLayout();
        this.activationOptionsPanel.ResumeLayout(false);
        this.activationOptionsPanel.PerformLayout();
        this.finishTab.ResumeLayout(false);
        this.panelFinishMain.ResumeLayout(false);
        this.panelFinishMain.PerformLayout();
        this.toolStripFinish.ResumeLayout(false);
        this.toolStripFinish.PerformLayout();
        this.panelButtons.ResumeLayout(false);
        this.ResumeLayout(false);
    }


    /// <summary>
    /// Muestra la pagina y los botones que corresponden al paso actual del asistente
    /// </summary>
    private void UpdateWizardView()
    {
        // Number of numbered steps shown in the header.
        int totalSteps = 3;
        // Steps outside the Login..Finished range hide the step label.
        if (_currentStep < WizardStep.Login || _currentStep > WizardStep.Finished)
        {
            toolStripLabelStep.Visible = false;
        }
        else
        {
            toolStripLabelStep.Visible = true;
            if (_currentStep == WizardStep.Register)
            {
                toolStripLabelStep.Text = string.Format("Registro ({0} pasos)", totalSteps);
            }
            else
            {
                // Numbering is the enum value plus one, e.g. an enum value of 2 shows "Paso 3 de
                // 3".
                toolStripLabelStep.Text = string.Format("Paso {0} de {1}", (int)_currentStep + 1, totalSteps);
            }
        }
        registTab.ShowCaption = false;
        // Back is offered only between Login and Finished; Cancel and Next are hidden on Finished,
        // where only Finish is enabled.
        backButton.Visible = backButton.Enabled = _currentStep < WizardStep.Finished && _currentStep > WizardStep.Login;
        nextButton.Visible = _currentStep < WizardStep.Finished;
        cancelButton.Visible = cancelButton.Enabled = _currentStep < WizardStep.Finished;
        finishButton.Visible = finishButton.Enabled = _currentStep == WizardStep.Finished;
        // The tab index is taken straight from the step value, so the enum order must match the
        // order the four tab pages were added: login, register, activation, finish.
        registTab.SelectedIndex = (int)_currentStep;
    }

    /// <summary>
    /// Cambia al paso indicado; el paso de activacion lanza la peticion al servicio
    /// </summary>
    private void ShowStep(WizardStep step)
    {
        // Entering the activation step sends its request at once through GoNext, so no Next click
        // is needed there.
        _currentStep = step;
        UpdateWizardView();
        if (step == WizardStep.Activate)
        {
            GoNext();
        }
    }

    private void GoNext()
    {
        // ProcessStep returns false on every path, so this never advances by itself; only reply
        // handlers move the wizard by calling ShowStep.
        if (_currentStep < WizardStep.Finished && ProcessStep(_currentStep))
        {
            _currentStep = _currentStep + 1;
            ShowStep(_currentStep);
        }
    }

    /// <summary>
    /// Lanza la peticion del paso; el avance se produce al recibir la respuesta del servicio
    /// </summary>
    private bool ProcessStep(WizardStep step)
    {
        // Each step sends its own request; Finished and other values do nothing.
        switch (step)
        {
            case WizardStep.Login:
                RequestLogin();
                break;
            case WizardStep.Register:
                RequestRegistration();
                break;
            case WizardStep.Activate:
                RequestActivation();
                break;
        }
        return false;
    }

    private bool RequestActivation()
    {
        // Activation always requests the basic license type, sent as its integer value in tipo.
        LicenseManager.LicenseType licenseType = LicenseManager.LicenseType.Basica;
        string timestamp = DateTime.Now.ToString();
        // Signed over the activation code and timestamp; the query sends the trimmed code.
        string signature = Sign(_activationCode, timestamp);
        ExecutableLocator locator = new ExecutableLocator(_locatorPath);
        string machineId = locator.Locate();
        nextButton.Enabled = false;
        backButton.Enabled = false;
        string query = "?codigo=" + _activationCode.Trim()
            + "&tipo=" + ((int)licenseType).ToString()
            + "&equipo=" + machineId
            + "&fecha=" + timestamp
            + "&firma=" + signature;
        // GET against the licencias resource; the reply is routed to ProcessActivationResponse by
        // the Activate tag.
        _webWrapper.InvocarAsincrono(Elredor.WebHelper.Acciones.Get, "licencias", query, null, Elredor.WebHelper.ContentType.FormUrlEncoded, RequestKind.Activate);
        return true;
    }

    private void ProcessLoginResponse(XmlDocument response)
    {
        // valido="1" marks an accepted login; the reply's codigo becomes the activation code and
        // the wizard moves to activation.
        string result = response.DocumentElement.GetAttribute("valido");
        if (result == "1")
        {
            _activationCode = response.DocumentElement.GetAttribute("codigo");
            ShowStep(WizardStep.Activate);
            return;
        }
        // recordatorio="1" marks a reply to a password reminder request, which also uses the Login
        // tag.
        string reminder = response.DocumentElement.GetAttribute("recordatorio");
        if (reminder == "1")
        {
            MessageBox.Show("Se le ha enviado un correo con sus datos de acceso.", Multilenguaje.Multilenguaje.GetString("registTitulo"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
        }
        // Any other reply shows the service's mensaje attribute, which is empty if the reply has
        // none.
        MessageBox.Show(response.DocumentElement.GetAttribute(_messageAttribute), Multilenguaje.Multilenguaje.GetString("registTitulo"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    private bool RequestRegistration()
    {
        // Required fields are checked in order (user, password, first name, last name); the first
        // empty one shows a warning and stops the request.
        if (string.IsNullOrEmpty(accountUserTextBox.Text))
        {
            MessageBox.Show("Debe indicar el usuario.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        if (string.IsNullOrEmpty(accountPasswordTextBox.Text))
        {
            MessageBox.Show("Debe indicar la contraseña.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        if (string.IsNullOrEmpty(firstNameTextBox.Text))
        {
            MessageBox.Show("Debe indicar el nombre.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        if (string.IsNullOrEmpty(lastNameTextBox.Text))
        {
            MessageBox.Show("Debe indicar los apellidos.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        string timestamp = DateTime.Now.ToString();
        // Signature covers the trimmed user followed by the untrimmed password, then the
        // timestamp.
        string signature = Sign(accountUserTextBox.Text.Trim() + accountPasswordTextBox.Text, timestamp);
        // Profile is sent as the list index, which is -1 if nothing was chosen; the SMS checkbox
        // is sent as 1 or 0.
        string body = _userKey + "=" + accountUserTextBox.Text.Trim() + "&fecha=" + timestamp + "&firma=" + signature
            + "&" + _emailKey + "=" + emailTextBox.Text
            + "&" + _firstNameKey + "=" + firstNameTextBox.Text
            + "&" + _lastNameKey + "=" + lastNameTextBox.Text
            + "&" + _phoneKey + "=" + phoneTextBox.Text
            + "&" + _mobileKey + "=" + mobileTextBox.Text
            + "&" + _taxIdKey + "=" + taxIdTextBox.Text
            + "&" + _provinceKey + "=" + provinceTextBox.Text
            + "&" + _cityKey + "=" + cityTextBox.Text
            + "&" + _postalCodeKey + "=" + postalCodeTextBox.Text
            + "&" + _accountKey + "=" + accountUserTextBox.Text
            + "&" + _passwordKey + "=" + accountPasswordTextBox.Text
            + "&" + _profileKey + "=" + cbxProfile.SelectedIndex
            + "&" + _smsKey + "=" + (chbPeticionSMSPRO.Checked ? "1" : "0");
        // Buttons stay disabled until OnWebCallback sees the request finish or fail.
        nextButton.Enabled = false;
        backButton.Enabled = false;
        // POST to licencias tagged Register; its reply is handled by the same code as a login
        // reply.
        _webWrapper.InvocarAsincrono(Elredor.WebHelper.Acciones.Post, "licencias", body, null, Elredor.WebHelper.ContentType.FormUrlEncoded, RequestKind.Register);
        return true;
    }

    private bool RequestLogin()
    {
        if (string.IsNullOrEmpty(loginUserTextBox.Text))
        {
            MessageBox.Show("Debe indicar el usuario.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        if (string.IsNullOrEmpty(loginPasswordTextBox.Text))
        {
            MessageBox.Show("Debe indicar la contraseña.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        string user = loginUserTextBox.Text;
        string password = loginPasswordTextBox.Text;
        string timestamp = DateTime.Now.ToString();
        // Signature input is user plus password as typed; only the sent user name is trimmed.
        string signature = Sign(user + password, timestamp);
        nextButton.Enabled = false;
        backButton.Enabled = false;
        string body = _userKey + "=" + user.Trim()
            + "&" + _passwordKey + "=" + password
            + "&fecha=" + timestamp
            + "&firma=" + signature;
        // POST to usuarios tagged Login; a valid reply starts activation.
        _webWrapper.InvocarAsincrono(Elredor.WebHelper.Acciones.Post, "usuarios", body, null, Elredor.WebHelper.ContentType.FormUrlEncoded, RequestKind.Login);
        return true;
    }

    /// <summary>
    /// Solicita al servicio el envio de los datos de acceso del usuario
    /// </summary>
    private bool RequestPasswordReminder()
    {
        if (string.IsNullOrEmpty(loginUserTextBox.Text))
        {
            MessageBox.Show("Debe indicar el usuario.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        string user = loginUserTextBox.Text;
        string timestamp = DateTime.Now.ToString();
        string signature = Sign(user, timestamp);
        nextButton.Enabled = false;
        backButton.Enabled = false;
        string query = _userKey + "=" + user.Trim()
            + "&fecha=" + timestamp
            + "&firma=" + signature;
        // Same resource as login but with GET and no password; the reply is read by
        // ProcessLoginResponse and recognised by its recordatorio attribute.
        _webWrapper.InvocarAsincrono(Elredor.WebHelper.Acciones.Get, "usuarios", query, null, Elredor.WebHelper.ContentType.FormUrlEncoded, RequestKind.Login);
        return true;
    }

    private string Sign(string value, string timestamp)
    {
        // Hashes value, then timestamp, then salt as one string; the order must match on the
        // service side.
        return ComputeHash(value + timestamp + SignatureSalt);
    }

    /// <summary>
    /// Turns a SHA-1 digest into a 32-character lowercase hex string.
    /// </summary>
    private string ComputeHash(string text)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] data = encoding.GetBytes(text);
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] hash = sha1.ComputeHash(data);
        string hex = string.Empty;
        for (int i = 0; i < hash.Length; i++)
        {
            // Each byte becomes two hex digits, e.g. 0x0a gives "0a"; the 20-byte digest gives 40
            // characters.
            hex += Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }
        // With 40 characters the padding has no effect; Substring(4, 32) keeps characters 4 to 35,
        // dropping the first four and last four.
        return hex.PadLeft(32, '0').Substring(4, 32);
    }

    private void GoBack()
    {
        // Login, Register and Activate all go back to Login; any other step goes to the previous
        // enum value.
        switch (_currentStep)
        {
            case WizardStep.Login:
            case WizardStep.Register:
            case WizardStep.Activate:
                _currentStep = WizardStep.Login;
                break;
            default:
                _currentStep = _currentStep - 1;
                break;
        }
        ShowStep(_currentStep);
    }

    /// <summary>
    /// Guarda la licencia recibida del servicio
    /// </summary>
    private bool StoreLicense(string licenseKey)
    {
        // A null key is treated as a failed save with no message.
        if (licenseKey == null)
        {
            return false;
        }
        LicenseManager licenseManager = new LicenseManager();
        // The key is saved under _appPath; a failed save shows an error and returns false.
        if (!licenseManager.SaveLicense(licenseKey.ToString(), _appPath))
        {
            MessageBox.Show("No se ha podido guardar la licencia.", "Licencia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }
        return true;
    }

    private void ProcessActivationResponse(XmlDocument response)
    {
        // A reply with no root element is ignored with no message and no change of step.
        if (response.DocumentElement == null)
        {
            return;
        }
        string result = response.DocumentElement.GetAttribute(_resultAttribute);
        string licenseKey = response.DocumentElement.GetAttribute(_licenseAttribute);
        string machineId = response.DocumentElement.GetAttribute(_machineAttribute);
        string licenseData = response.DocumentElement.GetAttribute(_dataAttribute);
        // resultado="0" is a refusal; its message is shown only when present, and nothing is
        // stored.
        if (result == "0")
        {
            string message = response.DocumentElement.GetAttribute(_messageAttribute);
            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(message, "Licencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return;
        }
        // Stores the key, then validates it with the machine id and data from the same reply
        // before writing the backup file.
        StoreLicense(licenseKey);
        LicenseManager licenseManager = new LicenseManager();
        LicenseManager.LicenseType licenseType = licenseManager.ValidateLicense(_appPath, licenseKey, machineId, licenseData);
        licenseManager.WriteBackupFile(machineId, licenseData, _appPath);
        // Only a basic license completes the wizard; any other result shows the invalid-license
        // message and stays on the step.
        if (licenseType == LicenseManager.LicenseType.Basica)
        {
            ShowStep(WizardStep.Finished);
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString("registLicenciaActivada"), Multilenguaje.Multilenguaje.GetString("registTituloLicencia"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            AppState.CheckLicense();
            return;
        }
        MessageBox.Show(Multilenguaje.Multilenguaje.GetString("registLicenciaNoValida"), Multilenguaje.Multilenguaje.GetString("registTituloLicencia"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    #endregion

    #region Eventos

    private void LicenseActivationForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (!AppState.CheckLicense())
        {
            // When the license still fails the check, answering Yes cancels the close so the
            // wizard stays open.
            e.Cancel = MessageBox.Show("La licencia no está activada. ¿Desea continuar con la activación?", Multilenguaje.Multilenguaje.GetString("registTitulo"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }

    private void finishButton_Click(object sender, EventArgs e)
    {
        // Setting OK before Close lets the caller tell a finished activation from a cancel.
        DialogResult = DialogResult.OK;
        Close();
    }

    private void nextButton_Click(object sender, EventArgs e)
    {
        GoNext();
    }

    private void backButton_Click(object sender, EventArgs e)
    {
        GoBack();
    }

    /// <summary>
    /// Respuesta de las peticiones al servicio de licencias
    /// </summary>
    private void OnWebCallback(object sender, Elredor.WebHelper.ArgumentoProgresoPeticionWebService e)
    {
        // Replies arrive off the UI thread; the handler re-enters itself through Invoke and
        // returns, so the code below runs only on the form's thread.
        if (InvokeRequired)
        {
            WebRequestProgressHandler handler = new WebRequestProgressHandler(OnWebCallback);
            Invoke(handler, new object[] { sender, e });
            return;
        }
        bool showError = false;
        try
        {
            // Only a finished state with IsAllDone parses the reply and re-enables the buttons;
            // other progress states pass through.
            if (e.Estado == Elredor.WebHelper.EstadoPeticion.Finalizada && e.IsAllDone)
            {
                nextButton.Enabled = true;
                backButton.Enabled = true;
                XmlDocument response = new XmlDocument();
                // A null resolver stops the document from fetching external resources while
                // loading.
                response.XmlResolver = null;
                response.Load(e.Resultado);
                // Turns the tag given at request time back into a RequestKind; Login and Register
                // share one reply handler.
                RequestKind requestKind = (RequestKind)e.Pedidor;
                switch (requestKind)
                {
                    case RequestKind.Login:
                    case RequestKind.Register:
                        ProcessLoginResponse(response);
                        break;
                    case RequestKind.Activate:
                        ProcessActivationResponse(response);
                        break;
                }
            }
            // A failed request re-enables the buttons and ends with the connection error message.
            if (e.Estado == Elredor.WebHelper.EstadoPeticion.Error)
            {
                nextButton.Enabled = true;
                backButton.Enabled = true;
                showError = true;
            }
        }
        catch (Exception ex)
        {
            // If the reply is not valid XML, the raw response is rewound and shown as text instead
            // of the connection error.
            if (ex.Source == "System.Xml")
            {
                e.Resultado.Seek(0L, SeekOrigin.Begin);
                StreamReader reader = new StreamReader(e.Resultado);
                MessageBox.Show(reader.ReadToEnd(), "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                showError = true;
            }
        }
        if (showError)
        {
            MessageBox.Show("No se ha podido conectar con el servicio de licencias.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    private void registerLinkLabel_Click(object sender, EventArgs e)
    {
        // Moves straight to the registration page without sending a request.
        ShowStep(WizardStep.Register);
    }

    private void passwordReminderLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // The return value is ignored; a missing user name only shows the warning inside.
        RequestPasswordReminder();
    }

    #endregion

    #endregion
}
