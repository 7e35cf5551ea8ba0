/*
 * Shows a dialog that signs the user in through a session object and then asks a web service
 * client for a summary, using either a license type or an API key. A click on the button runs
 * STOResOptimizationElredor. If the session is not logged in, that method starts a login. The
 * session's Login event reaches SessionEvent, which calls STOResOptimizationElredor again to send
 * the request. The client then answers through ResumenEvent or ResumenError. Every handler
 * re-posts itself to the UI thread, and each reply re-enables the button that was disabled while a
 * call was pending.
 */
using Multilenguaje;
using System;
using System.Drawing;
using System.Windows.Forms;
using Elredor.NavegaDoc.Utils;
using C1.Win.C1Ribbon;
using JalveZo = Elredor.JalveZo;

/// <summary>
/// Permite iniciar sesión y solicitar el resumen
/// </summary>
public sealed class LoginForm : C1RibbonForm
{
    private System.ComponentModel.IContainer components;
    private Button btnClose;
    private RadioButton rbMethodClassic;
    private RadioButton rbMethodOAuth;
    private Panel pnlAccountData;
    private Label lblContrasenia;
    private LinkLabel linkOlvidoContrasenia;
    private LinkLabel linkDatosAcceso;
    private Label lblNavegadocAccount;
    private Label lblUser;
    private TextBox txtPassword;
    private TextBox txtEmail;
    private Label lblPassword;
    private Label lblEmail;
    private TextBox txtApiKey;
    private Panel pnlOAuth2;
    private Label lblWhereUsed;
    private LinkLabel lblNewApyKey;
    /// <summary>
    /// Client built from the constructor token; the constructor registers both its result handler
    /// and its error handler.
    /// </summary>
    private WebServiceClient _resumenElredor;
    /// <summary>
    /// Session given by the caller, or a new one from the one-argument constructor; its
    /// StatusUpdater events are handled by SessionEvent.
    /// </summary>
    private JalveZo.Session Session;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="_token">The token.</param>
    public LoginForm(string _token, JalveZo.Session _session)
    {
        // Must run first, because every following step sets properties on controls that
        // InitializeComponent creates.
        InitializeComponent();
        // Get resumen
        _resumenElredor = new WebServiceClient(_token);
        // The two EvResumen calls differ only by delegate type: StatusEventArgs carries the
        // request result and MessageEventArgs carries an error.
        _resumenElredor.EvResumen(new EventHandler<StatusEventArgs>(ResumenEvent));
        _resumenElredor.EvResumen(new EventHandler<MessageEventArgs>(ResumenError));

        Session = _session;
        Session.StatusUpdater += new JalveZo.Session.StatusUpdaterEvent(SessionEvent);
        NavegadocProfile product = new NavegadocProfile();
        this.Icon = product.GetProductIcon();
        AppState.UpdateCursor(this);

        // Disable if dll
        if (AppState.IsDLL())
        {
            // In DLL mode only the API key method is available; checking rbMethodOAuth raises
            // CheckedChanged, so DisplayMethodData shows the key field.
            rbMethodClassic.Enabled = false;
            rbMethodOAuth.Checked = true;
        }
        
        // Fill data
        if (Session.isLogged && !Session.logginOffLine)
        {
            // An online session is shown as read-only, with a fixed mask as the password;
            // STOResOptimizationElredor then skips the login step and goes straight to the summary
            // request.
            pnlAccountData.Enabled = false;
            txtEmail.Text = Session.User.ToString();
            txtPassword.Text = "********";
        }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="_token">The token.</param>
    public LoginForm(string _token) : this(_token, new JalveZo.Session())
    {
    }

    /// <summary>
    /// Cleans up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // Standard designer pattern: managed components are released only on an explicit dispose,
        // and the base class always runs.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
        this.btnClose = new System.Windows.Forms.Button();
        this.rbMethodClassic = new System.Windows.Forms.RadioButton();
        this.rbMethodOAuth = new System.Windows.Forms.RadioButton();
        this.pnlAccountData = new System.Windows.Forms.Panel();
        this.lblContrasenia = new System.Windows.Forms.Label();
        this.linkOlvidoContrasenia = new System.Windows.Forms.LinkLabel();
        this.lblNavegadocAccount = new System.Windows.Forms.Label();
        this.lblUser = new System.Windows.Forms.Label();
        this.lblPassword = new System.Windows.Forms.Label();
        this.txtPassword = new System.Windows.Forms.TextBox();
        this.txtEmail = new System.Windows.Forms.TextBox();
        this.linkDatosAcceso = new System.Windows.Forms.LinkLabel();
        this.lblEmail = new System.Windows.Forms.Label();
        this.pnlOAuth2 = new System.Windows.Forms.Panel();
        this.lblWhereUsed = new System.Windows.Forms.Label();
        this.lblNewApyKey = new System.Windows.Forms.LinkLabel();
        this.txtApiKey = new System.Windows.Forms.TextBox();
        this.pnlAccountData.SuspendLayout();
        this.pnlOAuth2.SuspendLayout();
        this.SuspendLayout();
        // 
        // btnClose
        // 
        this.btnClose.Location = new System.Drawing.Point(307, 416);
        this.btnClose.Name = "btnClose";
        this.btnClose.Size = new System.Drawing.Size(75, 25);
        this.btnClose.TabIndex = 120;
        this.btnClose.Text = "Cerrar";
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new System.EventHandler(this.btnEnviar_Click);
        // 
        // rbMethodClassic
        // 
        this.rbMethodClassic.AutoSize = true;
        this.rbMethodClassic.Checked = true;
        this.rbMethodClassic.Location = new System.Drawing.Point(21, 70);
        this.rbMethodClassic.Name = "rbMethodClassic";
        this.rbMethodClassic.Size = new System.Drawing.Size(243, 17);
        this.rbMethodClassic.TabIndex = 0;
        this.rbMethodClassic.TabStop = true;
        this.rbMethodClassic.Text = "Utilizar cuenta Navegadoc";
        this.rbMethodClassic.UseVisualStyleBackColor = true;
        this.rbMethodClassic.CheckedChanged += new System.EventHandler(DisplayMethodData);
        // 
        // rbMethodOAuth
        // 
        this.rbMethodOAuth.AutoSize = true;
        this.rbMethodOAuth.Location = new System.Drawing.Point(21, 100);
        this.rbMethodOAuth.Name = "rbMethodOAuth";
        this.rbMethodOAuth.Size = new System.Drawing.Size(160, 17);
        this.rbMethodOAuth.TabIndex = 2;
        this.rbMethodOAuth.Text = "Utilizar api key de Elredor.com";
        this.rbMethodOAuth.UseVisualStyleBackColor = true;
        this.rbMethodOAuth.CheckedChanged += new System.EventHandler(DisplayMethodData);
        // 
        // pnlAccountData
        // 
        this.pnlAccountData.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
        this.pnlAccountData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlAccountData.Controls.Add(this.lblContrasenia);
        this.pnlAccountData.Controls.Add(this.linkOlvidoContrasenia);
        this.pnlAccountData.Controls.Add(this.txtPassword);
        this.pnlAccountData.Controls.Add(this.lblUser);
        this.pnlAccountData.Controls.Add(this.lblNavegadocAccount);
        this.pnlAccountData.Controls.Add(this.txtEmail);
        this.pnlAccountData.Controls.Add(this.linkDatosAcceso);
        this.pnlAccountData.Location = new System.Drawing.Point(24, 26);
        this.pnlAccountData.Name = "pnlAccountData";
        this.pnlAccountData.Size = new System.Drawing.Size(355, 140);
        this.pnlAccountData.TabIndex = 118;
        // 
        // lblContrasenia
        // 
        this.lblContrasenia.AutoSize = true;
        this.lblContrasenia.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.lblContrasenia.ForeColor = System.Drawing.SystemColors.ControlText;
        this.lblContrasenia.Location = new System.Drawing.Point(11, 15);
        this.lblContrasenia.MaximumSize = new System.Drawing.Size(752, 0);
        this.lblContrasenia.Name = "lblContrasenia";
        this.lblContrasenia.Size = new System.Drawing.Size(104, 15);
        this.lblContrasenia.TabIndex = 98;
        this.lblContrasenia.Text = "Seleccione un método de acceso";
        // 
        // linkOlvidoContrasenia
        // 
        this.linkOlvidoContrasenia.AutoSize = true;
        this.linkOlvidoContrasenia.Location = new System.Drawing.Point(11, 111);
        this.linkOlvidoContrasenia.Name = "linkOlvidoContrasenia";
        this.linkOlvidoContrasenia.Size = new System.Drawing.Size(126, 13);
        this.linkOlvidoContrasenia.TabIndex = 97;
        this.linkOlvidoContrasenia.TabStop = true;
        this.linkOlvidoContrasenia.Text = "http://www.proveedor.example";
        this.linkOlvidoContrasenia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUrl_Clicked);
        // 
        // txtPassword
        // 
        this.txtPassword.Location = new System.Drawing.Point(92, 72);
        this.txtPassword.Name = "txtPassword";
        this.txtPassword.Size = new System.Drawing.Size(240, 22);
        this.txtPassword.TabIndex = 108;
        this.txtPassword.UseSystemPasswordChar = true;
        // 
        // lblNavegadocAccount
        // 
        this.lblNavegadocAccount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lblNavegadocAccount.AutoSize = true;
        this.lblNavegadocAccount.Location = new System.Drawing.Point(11, 45);
        this.lblNavegadocAccount.Name = "lblNavegadocAccount";
        this.lblNavegadocAccount.Size = new System.Drawing.Size(38, 13);
        this.lblNavegadocAccount.TabIndex = 78;
        this.lblNavegadocAccount.Text = "Los datos suministrados por Navegadoc";
        // 
        // lblUser
        // 
        this.lblUser.Location = new System.Drawing.Point(11, 75);
        this.lblUser.Name = "lblUser";
        this.lblUser.Size = new System.Drawing.Size(70, 19);
        this.lblUser.TabIndex = 81;
        this.lblUser.Text = "Contraseña:";
        // 
        // lblPassword
        // 
        this.lblPassword.AutoSize = true;
        this.lblPassword.Location = new System.Drawing.Point(11, 45);
        this.lblPassword.Name = "lblPassword";
        this.lblPassword.Size = new System.Drawing.Size(93, 13);
        this.lblPassword.TabIndex = 123;
        this.lblPassword.Text = "Nº Suscripción/Email:";
        // 
        // txtEmail
        // 
        this.txtEmail.Location = new System.Drawing.Point(92, 42);
        this.txtEmail.MaxLength = 50;
        this.txtEmail.Name = "txtEmail";
        this.txtEmail.Size = new System.Drawing.Size(240, 22);
        this.txtEmail.TabIndex = 107;
        // 
        // linkDatosAcceso
        // 
        this.linkDatosAcceso.AutoSize = true;
        this.linkDatosAcceso.Location = new System.Drawing.Point(256, 111);
        this.linkDatosAcceso.Name = "linkDatosAcceso";
        this.linkDatosAcceso.Size = new System.Drawing.Size(82, 13);
        this.linkDatosAcceso.TabIndex = 106;
        this.linkDatosAcceso.TabStop = true;
        this.linkDatosAcceso.Text = "Datos de acceso";
        this.linkDatosAcceso.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDatosAcceso_LinkClicked);
        // 
        // lblEmail
        // 
        this.lblEmail.AutoSize = true;
        this.lblEmail.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.lblEmail.ForeColor = System.Drawing.SystemColors.ControlText;
        this.lblEmail.Location = new System.Drawing.Point(11, 15);
        this.lblEmail.MaximumSize = new System.Drawing.Size(752, 0);
        this.lblEmail.Name = "lblEmail";
        this.lblEmail.Size = new System.Drawing.Size(86, 15);
        this.lblEmail.TabIndex = 110;
        this.lblEmail.Text = "Si no dispone aún de cuenta en Elredor.com puede solicitarlo en www.proveedor.example, y" +
    " luego cumplimentar en este formulario los datos de acceso.";
        // 
        // pnlOAuth2
        // 
        this.pnlOAuth2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
        this.pnlOAuth2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlOAuth2.Controls.Add(this.lblNewApyKey);
        this.pnlOAuth2.Controls.Add(this.rbMethodOAuth);
        this.pnlOAuth2.Controls.Add(this.lblEmail);
        this.pnlOAuth2.Controls.Add(this.rbMethodClassic);
        this.pnlOAuth2.Controls.Add(this.lblWhereUsed);
        this.pnlOAuth2.Controls.Add(this.lblPassword);
        this.pnlOAuth2.Controls.Add(this.txtApiKey);
        this.pnlOAuth2.Location = new System.Drawing.Point(24, 182);
        this.pnlOAuth2.Name = "pnlOAuth2";
        this.pnlOAuth2.Size = new System.Drawing.Size(355, 220);
        this.pnlOAuth2.TabIndex = 120;
        // 
        // lblWhereUsed
        // 
        this.lblWhereUsed.AutoSize = true;
        this.lblWhereUsed.Location = new System.Drawing.Point(11, 130);
        this.lblWhereUsed.Name = "lblWhereUsed";
        this.lblWhereUsed.Size = new System.Drawing.Size(94, 13);
        this.lblWhereUsed.TabIndex = 122;
        this.lblWhereUsed.Text = "Introduzca el api key y pulse el botón verde en Elredor";
        this.lblWhereUsed.Visible = false;
        // 
        // lblNewApyKey
        // 
        this.lblNewApyKey.AutoSize = true;
        this.lblNewApyKey.Location = new System.Drawing.Point(11, 190);
        this.lblNewApyKey.Name = "lblNewApyKey";
        this.lblNewApyKey.Size = new System.Drawing.Size(119, 13);
        this.lblNewApyKey.TabIndex = 109;
        this.lblNewApyKey.TabStop = true;
        this.lblNewApyKey.Text = "Nuevo api key";
        this.lblNewApyKey.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.lblNewApyKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblNewApyKey_LinkClicked);
        // 
        // txtApiKey
        // 
        this.txtApiKey.Location = new System.Drawing.Point(11, 155);
        this.txtApiKey.Name = "txtApiKey";
        this.txtApiKey.Size = new System.Drawing.Size(311, 22);
        this.txtApiKey.TabIndex = 124;
        this.txtApiKey.Visible = false;
        // 
        // LoginForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(409, 458);
        this.Controls.Add(this.pnlOAuth2);
        this.Controls.Add(this.btnClose);
        this.Controls.Add(this.pnlAccountData);
        this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ResumenElredor";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Solicitar número de consumos Elredor";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Elredor_FormClosing);
        this.pnlAccountData.ResumeLayout(false);
        this.pnlAccountData.PerformLayout();
        this.pnlOAuth2.ResumeLayout(false);
        this.pnlOAuth2.PerformLayout();
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Handles the events received from the session.
    /// </summary>
    /// <param name="sessionEvent"></param>
    /// <param name="eventType"></param>
    /// <param name="message"></param>
    private void SessionEvent(JalveZo.Session sessionEvent, JalveZo.Session.EventType eventType, string message)
    {
        // Session events may come from another thread; BeginInvoke queues the same call on the UI
        // thread and returns, so the code below only touches controls on that thread.
        if (this.InvokeRequired)
        {
            this.BeginInvoke((MethodInvoker) delegate { SessionEvent(sessionEvent, eventType, message); });
            return;
        }

        // Re-enables the button that STOResOptimizationElredor disabled before calling Login.
        btnClose.Enabled = true;
        switch (eventType)
        {
            case JalveZo.Session.EventType.Login:
                // An online login goes straight on to the summary request; a failed login or an
                // offline one shows the session's message after translation.
                if (Session.isLogged && !Session.logginOffLine)
                {
                    STOResOptimizationElredor();
                }
                else
                {
                    MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString(message), Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                break;
            // Reply to the reset requested in linkUrl_Clicked.
            case JalveZo.Session.EventType.ResetPassword:
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString(NavegadocUtils.UINavegadocStrings.NAVEGADOC_RESET_PASSWORD), Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Information);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Evento que se dispara cuando recibimos un error.
    ///
    /// </summary>
    /// <param name="source">El evento.</param>
    /// <param name="e">MessageEventArgs.</param>
    private void ResumenError(object source, MessageEventArgs e)
    {
        // Same UI-thread marshalling as in SessionEvent.
        if (this.InvokeRequired)
        {
            this.BeginInvoke((MethodInvoker) delegate { ResumenError(source, e); });
            return;
        }

        btnClose.Enabled = true;
        MessageBox.Show(Multilenguaje.Multilenguaje.GetString(e.GetMessage()), Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Evento que se dispara cuando recibimos el resultado de la solicitud.
    /// </summary>
    /// <param name="source">El evento.</param>
    /// <param name="e">StatusEventArgs.</param>
    private void ResumenEvent(object source, StatusEventArgs e)
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke((MethodInvoker) delegate { ResumenEvent(source, e); });
            return;
        }

        btnClose.Enabled = true;
        // On success the confirmation is shown and the form closes. That close still passes
        // through Elredor_FormClosing.
        if (e.isOk())
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(NavegadocUtils.UINavegadocStrings.NAVEGADOC_ERROR_8), Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.Close();
        }
        else
        {
            // The error text from the client is translated before it is shown; the form stays open
            // so the user can try again.
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(e.GetError()), Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>
    /// Inicia sesión o solicita el resumen según el método de acceso
    /// </summary>
    private void STOResOptimizationElredor()
    {
        // Marshalled so that it can be called safely from the session event path as well as from
        // the button.
        if (this.InvokeRequired)
        {
            this.BeginInvoke((MethodInvoker) delegate { STOResOptimizationElredor(); });
            return;
        }

        // First pass: start the login with the typed credentials and leave. The outcome comes back
        // through SessionEvent, which calls this method again, and the second pass takes the
        // logged-in branch below.
        if (!Session.isLogged && !Session.logginOffLine)
        {
            btnClose.Enabled = false;
            Session.Login(txtEmail.Text, txtPassword.Text);
            return;
        }

        // A session that is offline matches neither branch, so nothing happens on the click.
        if (Session.isLogged && !Session.logginOffLine)
        {
            // Reached only when no access method is selected.
            if (!rbMethodOAuth.Checked && !rbMethodClassic.Checked)
            {
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString(NavegadocUtils.UINavegadocStrings.NAVEGADOC_ERROR_7),
                            Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // The Navegadoc account method asks for the summary with the Basica license type
                // from the session.
                if (rbMethodClassic.Checked)
                {
                    btnClose.Enabled = false;
                    _resumenElredor.GetResumen(Session, LicenseManager.LicenseType.Basica);
                }
                else if (!string.IsNullOrEmpty(txtApiKey.Text) && rbMethodOAuth.Checked)
                {
                    btnClose.Enabled = false;
                    // The emptiness test uses the untrimmed text, so a key made only of spaces is
                    // sent as an empty string.
                    string apiKeyCheck = txtApiKey.Text.Trim();
                    _resumenElredor.GetResumen(Session, apiKeyCheck);
                }
                else
                {
                    // API key method chosen but no key typed: the button stays usable and the user
                    // is told to enter one.
                    btnClose.Enabled = true;
                    MessageBox.Show(Multilenguaje.Multilenguaje.GetString(NavegadocUtils.UINavegadocStrings.NAVEGADOC_ERROR_12),
                        Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
    }

    /// <summary>
    /// Evento que se dispara al hacer click en el enlace.
    ///
    /// </summary>
    /// <param name="sender">El evento.</param>
    /// <param name="e">LinkLabelLinkClickedEventArgs.</param>
    private void linkUrl_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // A reset needs the subscription number or email. Its confirmation comes back as a
        // ResetPassword session event.
        if (string.IsNullOrEmpty(txtEmail.Text))
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(NavegadocUtils.UINavegadocStrings.NAVEGADOC_ERROR_13),
                                                        Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        // Uses the raw text box value as the account to reset.
        Session.ResetPassword(txtEmail.Text);
    }

    /// <summary>
    /// Evento que se dispara al hacer click en el enlace de datos de acceso.
    /// </summary>
    /// <param name="sender">El evento.</param>
    /// <param name="e">LinkLabelLinkClickedEventArgs.</param>
    private void linkDatosAcceso_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Copies the typed values into the session only where its fields are empty, so values the
        // session already holds are kept.
        if (Session != null && string.IsNullOrEmpty(Session.User))
        {
            Session.User = txtEmail.Text;
        }
        if (Session != null && string.IsNullOrEmpty(Session.password))
        {
            Session.password = txtPassword.Text;
        }

        // The dialog opens with the current text, and accepted values go back to the text boxes
        // only, not to the session.
        CredentialsDialog dialog = new CredentialsDialog();
        dialog.User = txtEmail.Text;
        dialog.Password = txtPassword.Text;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            txtEmail.Text = dialog.User;
            txtPassword.Text = dialog.Password;
        }
    }

    /// <summary>
    /// Evento que se dispara al hacer click en el botón enviar.
    ///
    /// </summary>
    /// <param name="sender">El evento.</param>
    /// <param name="e">EventArgs.</param>
    private void btnEnviar_Click(object sender, EventArgs e)
    {
        // The only caller from the UI; all login and request logic lives in
        // STOResOptimizationElredor.
        STOResOptimizationElredor();
    }

    /// <summary>
    /// Evento que se dispara al hacer click en el enlace nueva ApiKey.
    ///
    /// </summary>
    /// <param name="sender">El evento.</param>
    /// <param name="e">LinkLabelLinkClickedEventArgs.</param>
    private void lblNewApyKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        NavegadocProfile product = new NavegadocProfile();
        // The store URL is used as a format string, and the session token fills its {0}
        // placeholder before the default browser opens it.
        String urlApiKey = String.Format(product.GetStoreURL(), Session.Token);
        System.Diagnostics.Process.Start(urlApiKey);
    }

    /// <summary>
    /// Evento que se dispara con el cierre del formulario.
    /// </summary>
    /// <param name="sender">El evento.</param>
    /// <param name="e">FormClosingEventArgs.</param>
    private void Elredor_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Don't ask on DLL
        if (!AppState.IsDLL())
        {
            // Outside DLL mode every close, including the one after a successful summary, asks
            // first. The close is cancelled when the answer is Yes and goes ahead on No.
            e.Cancel = (MessageBox.Show(NavegadocUtils.UINavegadocStrings.NAVEGADOC_ERROR_18,
                               Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME),
                               MessageBoxButtons.YesNo,
                               MessageBoxIcon.Question) == DialogResult.Yes);
        }
    }

    /// <summary>
    /// Evento que se produce al cambiar el método de acceso.
    /// </summary>
    /// <param name="sender">El evento.</param>
    /// <param name="e">EventArgs.</param>
    private void DisplayMethodData(object sender, EventArgs e)
    {
        // Both radio buttons call this handler, so one switch runs it twice with the same result:
        // the key field and its hint follow the API key option.
        lblWhereUsed.Visible = rbMethodOAuth.Checked;
        txtApiKey.Visible = rbMethodOAuth.Checked;
    }

}
