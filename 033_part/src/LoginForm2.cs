/*
 * Sign-in window tied to the shared AppGlobals.Session. OK hands the typed credentials to
 * Session.Login. The form learns the outcome only through the session's StatusUpdater event, and
 * it closes itself once a Login event finds the user signed in.
 */
using System.Drawing;
using System.Windows.Forms;
using Elredor.JalveZo;
using Elredor.NavegaDoc.Utils;

/// <summary>
/// Sign-in of the web caller (CallerId.WEBIU): signs the application's session in with JalveZo
/// and closes once it is signed in.
/// </summary>
internal sealed class LoginForm2 : Form
{
    private readonly TextBox userTextBox = new TextBox();
    private readonly TextBox passwordTextBox = new TextBox();
    private readonly Button acceptButton = new Button();
    private readonly string serviceAddress;

    public LoginForm2(string serviceAddress)
    {
        this.serviceAddress = serviceAddress;
        Text = Multilenguaje.Multilenguaje.GetString(NavegadocUtils.Consts.NAVEGADOC_NAME);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        StartPosition = FormStartPosition.CenterScreen;
        MaximizeBox = false;
        MinimizeBox = false;
        ClientSize = new Size(300, 110);
        userTextBox.Bounds = new Rectangle(10, 10, 280, 20);
        passwordTextBox.Bounds = new Rectangle(10, 40, 280, 20);
        passwordTextBox.UseSystemPasswordChar = true;
        acceptButton.Text = "OK";
        acceptButton.Bounds = new Rectangle(215, 75, 75, 25);
        // The button stays disabled until the session's next status event turns it back on, so a
        // second Login cannot start while one is in progress.
        acceptButton.Click += (s, e) => { acceptButton.Enabled = false; AppGlobals.Session.Login(userTextBox.Text, passwordTextBox.Text); };
        Controls.AddRange(new Control[] { userTextBox, passwordTextBox, acceptButton });
        AcceptButton = acceptButton;
        Icon = new NavegadocProfile().GetProductIcon();
        // The session is shared, so the handler is removed when the form closes; without that, a
        // closed form would keep getting events.
        AppGlobals.Session.StatusUpdater += Session_StatusUpdater;
        FormClosed += (s, e) => AppGlobals.Session.StatusUpdater -= Session_StatusUpdater;
    }

    private void Session_StatusUpdater(Session sender, Session.EventType eventType, string message)
    {
        // Status events may be raised off the UI thread; BeginInvoke runs this same handler again
        // on the form's thread before any control is touched.
        if (InvokeRequired)
        {
            BeginInvoke(new MethodInvoker(() => Session_StatusUpdater(sender, eventType, message)));
            return;
        }
        acceptButton.Enabled = true;
        // Any event turns the button back on, but only Login events decide whether to close or to
        // show the message.
        if (eventType != Session.EventType.Login)
        {
            return;
        }
        if (AppState.IsLoggedIn())
        {
            Close();
            return;
        }
        // The session's message is used as a resource key and shown in the user's language; the
        // form stays open for another try.
        MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString(message), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }
}
