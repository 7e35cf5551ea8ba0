/*
 * Modal dialog that collects a user name and a password. Labels are looked up by resource key
 * through Multilenguaje, and the values are read through properties once the dialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks for the access data (user and password) of the sign-in forms.
/// </summary>
internal sealed class CredentialsDialog : Form
{
    /// <summary>
    /// Created with the form and read directly by the User and Password properties.
    /// </summary>
    private readonly TextBox userTextBox = new TextBox();
    private readonly TextBox passwordTextBox = new TextBox();

    public CredentialsDialog()
    {
        Text = Multilenguaje.Multilenguaje.GetString("lbl_credentials");
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MaximizeBox = false;
        MinimizeBox = false;
        ClientSize = new Size(300, 110);
        Label userLabel = new Label { Text = Multilenguaje.Multilenguaje.GetString("lbl_user"), Bounds = new Rectangle(10, 12, 80, 20) };
        Label passwordLabel = new Label { Text = Multilenguaje.Multilenguaje.GetString("lbl_password"), Bounds = new Rectangle(10, 42, 80, 20) };
        userTextBox.Bounds = new Rectangle(95, 10, 195, 20);
        passwordTextBox.Bounds = new Rectangle(95, 40, 195, 20);
        // Masks the typed characters on screen only; Password still returns the plain text.
        passwordTextBox.UseSystemPasswordChar = true;
        // Setting DialogResult on the buttons makes either one close the modal dialog and return
        // its result, with no click handler needed.
        Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(134, 75, 75, 25) };
        Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(215, 75, 75, 25) };
        Controls.AddRange(new Control[] { userLabel, userTextBox, passwordLabel, passwordTextBox, okButton, cancelButton });
        // Enter presses OK and Escape presses Cancel.
        AcceptButton = okButton;
        CancelButton = cancelButton;
    }

    public string User
    {
        get { return userTextBox.Text; }
        set { userTextBox.Text = value; }
    }

    /// <summary>
    /// Another name for User that reads and writes the same text box.
    /// </summary>
    public string UserName
    {
        get { return User; }
        set { User = value; }
    }

    public string Password
    {
        get { return passwordTextBox.Text; }
        set { passwordTextBox.Text = value; }
    }
}
