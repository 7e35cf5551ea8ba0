/*
 * Signs a user in and then registers the chosen licence tier, using the same accept button for
 * both rounds. The first press calls Login on the shared session. Its Login event comes back
 * through Session_StatusUpdater, which, after an online sign-in, runs ProcessLogin again to send
 * the licence choice through the web service client. That client's status event closes the form on
 * success or shows the returned message otherwise. Both handlers may arrive off the UI thread, so
 * each re-posts itself with BeginInvoke before touching any control.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Ribbon;
using Elredor.NavegaDoc.Utils;
using Elredor.JalveZo;

public sealed class LoginForm3 : C1RibbonForm
{
    private System.ComponentModel.IContainer components = null;
    private Button acceptButton;
    private RadioButton eliteRadioButton;
    private RadioButton basicRadioButton;
    private RadioButton professionalRadioButton;
    private Panel loginPanel;
    private Label loginTitleLabel;
    private LinkLabel credentialsLinkLabel;
    private Label userLabel;
    private Label passwordLabel;
    private LinkLabel forgotPasswordLinkLabel;
    private TextBox passwordTextBox;
    private TextBox userTextBox;
    private Label extraLabel;
    private Label licenseLabel;
    private TextBox extraTextBox;
    private Panel licensePanel;
    private Label licenseTitleLabel;
    private LinkLabel moreInfoLinkLabel;
    private WebServiceClient webServiceClient;
    /// <summary>
    /// The application-wide session from AppGlobals, which this form does not own. The form only
    /// listens to its StatusUpdater event and may fill in its user and password.
    /// </summary>
    private Session session;

    public LoginForm3(string serviceAddress)
    {
        InitializeComponent();
        webServiceClient = new WebServiceClient(serviceAddress);
        webServiceClient.RegisterStatusHandler(new EventHandler<StatusEventArgs>(WebServiceClient_Status));
        session = AppGlobals.Session;
        session.StatusUpdater += new Session.StatusUpdaterEvent(Session_StatusUpdater);
        // The session outlives the form, so the handler is removed on close; without this, later
        // session events would still call into the closed form.
        FormClosed += (s, e) => session.StatusUpdater -= Session_StatusUpdater;
        NavegadocProfile profile = new NavegadocProfile();
        Icon = profile.GetProductIcon();
        AppState.ApplyStyle(this);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the login panel, with a user box capped at 50 characters and a masked password box,
    /// and the licence panel, with three radio buttons of which basic starts checked. Layout stays
    /// suspended on both panels and on the form until the end, so all positions are applied in one
    /// pass. The extra label and text box start hidden.
    /// </summary>
    private void InitializeComponent()
    {
        acceptButton = new Button();
        eliteRadioButton = new RadioButton();
        basicRadioButton = new RadioButton();
        professionalRadioButton = new RadioButton();
        loginPanel = new Panel();
        loginTitleLabel = new Label();
        forgotPasswordLinkLabel = new LinkLabel();
        passwordTextBox = new TextBox();
        passwordLabel = new Label();
        userLabel = new Label();
        userTextBox = new TextBox();
        credentialsLinkLabel = new LinkLabel();
        extraLabel = new Label();
        licenseLabel = new Label();
        extraTextBox = new TextBox();
        licensePanel = new Panel();
        moreInfoLinkLabel = new LinkLabel();
        licenseTitleLabel = new Label();
        loginPanel.SuspendLayout();
        licensePanel.SuspendLayout();
        SuspendLayout();
        //
        // acceptButton
        //
        acceptButton.Location = new Point(307, 350);
        acceptButton.Name = StringResolver.GetString(-406591093);
        acceptButton.Size = new Size(75, 25);
        acceptButton.TabIndex = 120;
        acceptButton.Text = StringResolver.GetString(-406591042);
        acceptButton.UseVisualStyleBackColor = true;
        acceptButton.Click += new EventHandler(acceptButton_Click);
        //
        // eliteRadioButton
        //
        eliteRadioButton.AutoSize = true;
        eliteRadioButton.Location = new Point(115, 89);
        eliteRadioButton.Name = StringResolver.GetString(-406608821);
        eliteRadioButton.Size = new Size(47, 17);
        eliteRadioButton.TabIndex = 2;
        eliteRadioButton.Text = StringResolver.GetString(-406608779);
        eliteRadioButton.UseVisualStyleBackColor = true;
        //
        // basicRadioButton
        //
        basicRadioButton.AutoSize = true;
        basicRadioButton.Checked = true;
        basicRadioButton.Location = new Point(115, 43);
        basicRadioButton.Name = StringResolver.GetString(-406608799);
        basicRadioButton.Size = new Size(102, 17);
        basicRadioButton.TabIndex = 0;
        basicRadioButton.TabStop = true;
        basicRadioButton.Text = StringResolver.GetString(-406608496);
        basicRadioButton.UseVisualStyleBackColor = true;
        //
        // professionalRadioButton
        //
        professionalRadioButton.AutoSize = true;
        professionalRadioButton.Location = new Point(115, 66);
        professionalRadioButton.Name = StringResolver.GetString(-406608502);
        professionalRadioButton.Size = new Size(83, 17);
        professionalRadioButton.TabIndex = 1;
        professionalRadioButton.Text = StringResolver.GetString(-406608450);
        professionalRadioButton.UseVisualStyleBackColor = true;
        //
        // loginPanel
        //
        loginPanel.BackColor = Color.FromArgb(239, 243, 255);
        loginPanel.BorderStyle = BorderStyle.FixedSingle;
        loginPanel.Controls.Add(loginTitleLabel);
        loginPanel.Controls.Add(forgotPasswordLinkLabel);
        loginPanel.Controls.Add(passwordTextBox);
        loginPanel.Controls.Add(passwordLabel);
        loginPanel.Controls.Add(userLabel);
        loginPanel.Controls.Add(userTextBox);
        loginPanel.Controls.Add(credentialsLinkLabel);
        loginPanel.Location = new Point(24, 26);
        loginPanel.Name = StringResolver.GetString(-406608468);
        loginPanel.Size = new Size(355, 138);
        loginPanel.TabIndex = 118;
        //
        // loginTitleLabel
        //
        loginTitleLabel.AutoSize = true;
        loginTitleLabel.Font = new Font(StringResolver.GetString(-406591190), 9f, FontStyle.Bold);
        loginTitleLabel.ForeColor = SystemColors.ControlText;
        loginTitleLabel.Location = new Point(11, 15);
        loginTitleLabel.MaximumSize = new Size(752, 0);
        loginTitleLabel.Name = StringResolver.GetString(-406591147);
        loginTitleLabel.Size = new Size(104, 15);
        loginTitleLabel.TabIndex = 98;
        loginTitleLabel.Text = StringResolver.GetString(-406608423);
        //
        // forgotPasswordLinkLabel
        //
        forgotPasswordLinkLabel.AutoSize = true;
        forgotPasswordLinkLabel.Location = new Point(11, 111);
        forgotPasswordLinkLabel.Name = StringResolver.GetString(-406591106);
        forgotPasswordLinkLabel.Size = new Size(126, 13);
        forgotPasswordLinkLabel.TabIndex = 97;
        forgotPasswordLinkLabel.TabStop = true;
        forgotPasswordLinkLabel.Text = StringResolver.GetString(-406591851);
        forgotPasswordLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(forgotPasswordLinkLabel_LinkClicked);
        //
        // passwordTextBox
        //
        passwordTextBox.Location = new Point(82, 72);
        passwordTextBox.Name = StringResolver.GetString(-406591818);
        passwordTextBox.Size = new Size(240, 22);
        passwordTextBox.TabIndex = 108;
        passwordTextBox.UseSystemPasswordChar = true;
        //
        // passwordLabel
        //
        passwordLabel.Location = new Point(11, 75);
        passwordLabel.Name = StringResolver.GetString(-406608400);
        passwordLabel.Size = new Size(70, 19);
        passwordLabel.TabIndex = 81;
        passwordLabel.Text = StringResolver.GetString(-406608414);
        //
        // userLabel
        //
        userLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        userLabel.AutoSize = true;
        userLabel.Location = new Point(11, 45);
        userLabel.Name = StringResolver.GetString(-406591787);
        userLabel.Size = new Size(38, 13);
        userLabel.TabIndex = 78;
        userLabel.Text = StringResolver.GetString(-406593908);
        //
        // userTextBox
        //
        userTextBox.Location = new Point(82, 42);
        userTextBox.MaxLength = 50;
        userTextBox.Name = StringResolver.GetString(-406591801);
        userTextBox.Size = new Size(240, 22);
        userTextBox.TabIndex = 107;
        //
        // credentialsLinkLabel
        //
        credentialsLinkLabel.AutoSize = true;
        credentialsLinkLabel.Location = new Point(246, 111);
        credentialsLinkLabel.Name = StringResolver.GetString(-406608621);
        credentialsLinkLabel.Size = new Size(82, 13);
        credentialsLinkLabel.TabIndex = 106;
        credentialsLinkLabel.TabStop = true;
        credentialsLinkLabel.Text = StringResolver.GetString(-406608639);
        credentialsLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(credentialsLinkLabel_LinkClicked);
        //
        // extraLabel
        //
        extraLabel.Location = new Point(3, 356);
        extraLabel.Name = StringResolver.GetString(-406593923);
        extraLabel.Size = new Size(113, 19);
        extraLabel.TabIndex = 122;
        extraLabel.Text = StringResolver.GetString(-406608587);
        extraLabel.Visible = false;
        //
        // licenseLabel
        //
        licenseLabel.AutoSize = true;
        licenseLabel.Location = new Point(11, 45);
        licenseLabel.Name = StringResolver.GetString(-406596453);
        licenseLabel.Size = new Size(93, 13);
        licenseLabel.TabIndex = 123;
        licenseLabel.Text = StringResolver.GetString(-406608596);
        //
        // extraTextBox
        //
        extraTextBox.Location = new Point(120, 355);
        extraTextBox.Name = StringResolver.GetString(-406608572);
        extraTextBox.Size = new Size(188, 22);
        extraTextBox.TabIndex = 124;
        extraTextBox.Visible = false;
        //
        // licensePanel
        //
        licensePanel.BackColor = Color.FromArgb(239, 243, 255);
        licensePanel.BorderStyle = BorderStyle.FixedSingle;
        licensePanel.Controls.Add(moreInfoLinkLabel);
        licensePanel.Controls.Add(eliteRadioButton);
        licensePanel.Controls.Add(licenseTitleLabel);
        licensePanel.Controls.Add(basicRadioButton);
        licensePanel.Controls.Add(professionalRadioButton);
        licensePanel.Controls.Add(licenseLabel);
        licensePanel.Location = new Point(27, 184);
        licensePanel.Name = StringResolver.GetString(-406593963);
        licensePanel.Size = new Size(355, 149);
        licensePanel.TabIndex = 120;
        //
        // moreInfoLinkLabel
        //
        moreInfoLinkLabel.AutoSize = true;
        moreInfoLinkLabel.Location = new Point(8, 123);
        moreInfoLinkLabel.Name = StringResolver.GetString(-406608514);
        moreInfoLinkLabel.Size = new Size(119, 13);
        moreInfoLinkLabel.TabIndex = 109;
        moreInfoLinkLabel.TabStop = true;
        moreInfoLinkLabel.Text = StringResolver.GetString(-406609256);
        moreInfoLinkLabel.TextAlign = ContentAlignment.MiddleCenter;
        moreInfoLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(moreInfoLinkLabel_LinkClicked);
        //
        // licenseTitleLabel
        //
        licenseTitleLabel.AutoSize = true;
        licenseTitleLabel.Font = new Font(StringResolver.GetString(-406591190), 9f, FontStyle.Bold);
        licenseTitleLabel.ForeColor = SystemColors.ControlText;
        licenseTitleLabel.Location = new Point(11, 15);
        licenseTitleLabel.MaximumSize = new Size(752, 0);
        licenseTitleLabel.Name = StringResolver.GetString(-406595768);
        licenseTitleLabel.Size = new Size(86, 15);
        licenseTitleLabel.TabIndex = 110;
        licenseTitleLabel.Text = StringResolver.GetString(-406609227);
        //
        // LoginForm3
        //
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackgroundColor = Color.White;
        ClientSize = new Size(409, 389);
        Controls.Add(licensePanel);
        Controls.Add(acceptButton);
        Controls.Add(loginPanel);
        Controls.Add(extraTextBox);
        Controls.Add(extraLabel);
        Font = new Font(StringResolver.GetString(-406591190), 8.25f);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResolver.GetString(-406609234);
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = StringResolver.GetString(-406609211);
        FormClosing += new FormClosingEventHandler(LoginForm3_FormClosing);
        loginPanel.ResumeLayout(false);
        loginPanel.PerformLayout();
        licensePanel.ResumeLayout(false);
        licensePanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private void ProcessLogin()
    {
        LicenseManager.LicenseType licenseType;
        // Reached from the button on the UI thread and from Session_StatusUpdater; on any other
        // thread it queues itself on the UI thread and returns at once.
        if (InvokeRequired)
        {
            BeginInvoke(new MethodInvoker(() => ProcessLogin()));
            return;
        }
        // Not signed in yet: the button stays disabled until the session answers, and the Login
        // event then calls back here for the second step.
        if (!session.isLogged && !session.logginOffLine)
        {
            acceptButton.Enabled = false;
            session.Login(userTextBox.Text, passwordTextBox.Text);
            return;
        }
        // Signed in online, so map the checked radio button to a licence type. An offline sign-in
        // matches neither branch and does nothing here.
        if (session.isLogged && !session.logginOffLine)
        {
            licenseType = LicenseManager.LicenseType.No_Registrada;
            if (basicRadioButton.Checked)
            {
                licenseType = LicenseManager.LicenseType.Basica;
            }
            if (professionalRadioButton.Checked)
            {
                licenseType = LicenseManager.LicenseType.Profesional;
            }
            if (eliteRadioButton.Checked)
            {
                licenseType = LicenseManager.LicenseType.Elite;
            }
            // No_Registrada remains only when no radio button is checked; in that case a message
            // is shown and no request is sent.
            if (licenseType != LicenseManager.LicenseType.No_Registrada)
            {
                acceptButton.Enabled = false;
                webServiceClient.RegisterLicense(session, licenseType);
                return;
            }
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406609182)), Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406590943)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }

    private void WebServiceClient_Status(object sender, StatusEventArgs e)
    {
        if (InvokeRequired)
        {
            BeginInvoke(new MethodInvoker(() => WebServiceClient_Status(sender, e)));
            return;
        }
        // Re-enabled on every answer, so after a failure the user can press accept again.
        acceptButton.Enabled = true;
        if (e.IsSuccess())
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406590954)), Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406590943)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            Close();
            return;
        }
        MessageBox.Show(Multilenguaje.Multilenguaje.GetString(e.GetMessage()), Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406590943)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    private void Session_StatusUpdater(Session sender, Session.EventType eventType, string message)
    {
        if (InvokeRequired)
        {
            BeginInvoke(new MethodInvoker(() => Session_StatusUpdater(sender, eventType, message)));
            return;
        }
        acceptButton.Enabled = true;
        switch (eventType)
        {
            case Session.EventType.Login:
                if (session.isLogged && !session.logginOffLine)
                {
                    ProcessLogin();
                    return;
                }
                // An offline sign-in (a user of the offline file) has no licence to register: it is done.
                if (session.isLogged)
                {
                    Close();
                    return;
                }
                // Not signed in: the session's message is translated and shown, and the form stays
                // open for another try.
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString(message), Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406590943)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            case Session.EventType.ResetPassword:
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406591332)), Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406590943)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
        }
    }

    private void acceptButton_Click(object sender, EventArgs e)
    {
        ProcessLogin();
    }

    private void forgotPasswordLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // A password reset needs a user name, so an empty box shows a prompt and sends nothing.
        if (string.IsNullOrEmpty(userTextBox.Text))
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406591258)), Multilenguaje.Multilenguaje.GetString(StringResolver.GetString(-406590943)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
        }
        session.ResetPassword(userTextBox.Text);
    }

    private void credentialsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Only blank session values are filled from the boxes, and existing ones are kept. The
        // dialog starts from the box contents and writes back only when closed with OK.
        if (session != null && string.IsNullOrEmpty(session.User))
        {
            session.User = userTextBox.Text;
        }
        if (session != null && string.IsNullOrEmpty(session.password))
        {
            session.password = passwordTextBox.Text;
        }
        CredentialsDialog dialog = new CredentialsDialog();
        dialog.UserName = userTextBox.Text;
        dialog.Password = passwordTextBox.Text;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            userTextBox.Text = dialog.UserName;
            passwordTextBox.Text = dialog.Password;
        }
    }

    private void moreInfoLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        Process.Start(StringResolver.GetString(-406609348));
    }

    private void LoginForm3_FormClosing(object sender, FormClosingEventArgs e)
    {
        // The user is asked only when AppState.CanClose is false, and the close is cancelled
        // exactly when the answer is Yes.
        if (!AppState.CanClose())
        {
            e.Cancel = MessageBox.Show(StringResolver.GetString(-406591454), StringResolver.GetString(-406590943), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
