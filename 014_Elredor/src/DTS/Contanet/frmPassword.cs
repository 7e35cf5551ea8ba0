/*
 * Password prompt for a protected Contanet company. The OK button tries to open the company at
 * companyPath with the typed text. It closes the dialog only if ContanetBR.OpenCompany succeeds;
 * otherwise it stays open for another try.
 */
using System.Windows.Forms;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Contraseña de una empresa protegida de Contanet; Aceptar sólo cierra si la empresa se abre con ella.
    /// </summary>
    public class frmPassword : Form
    {
        private TextBox txtPassword;

        public frmPassword(string companyPath, ContanetBR contanetBR)
        {
            this.Text = companyPath;
            this.Width = 420;
            this.Height = 110;
            this.StartPosition = FormStartPosition.CenterParent;
            txtPassword = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Aceptar" };
            btnOk.Click += delegate
            {
                // A property cannot be passed by ref, so the text is copied to a local first.
                string pwd = password;
                if (contanetBR.OpenCompany(companyPath, ref pwd))
                    this.DialogResult = DialogResult.OK;
                else
                    txtPassword.SelectAll();
            };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            this.Controls.Add(txtPassword);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public string password
        {
            // The text is returned untrimmed, unlike the path boxes of the other dialogs.
            get { return txtPassword.Text; }
        }
    }
}
