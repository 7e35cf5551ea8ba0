/*
 * Modal dialog that shows a company name for editing; after OK the caller reads the edited name
 * from TheCompanyName.
 */
using System.Windows.Forms;

namespace Elredor.DTS.CPlus
{
    /// <summary>
    /// Cambio del nombre con el que se importa una empresa de ContaPlus.
    /// </summary>
    public class frmCompanyData : Form
    {
        private TextBox txtName;

        public frmCompanyData(string companyName)
        {
            this.Text = Multilenguaje.Multilenguaje.GetString("Empresa");
            this.Width = 420;
            this.Height = 110;
            this.StartPosition = FormStartPosition.CenterParent;
            txtName = new TextBox { Dock = DockStyle.Top, Text = companyName };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Aceptar", DialogResult = DialogResult.OK };
            // The flow runs right to left, so Cancel, added first, sits at the far right with
            // Aceptar to its left.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            this.Controls.Add(txtName);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public string TheCompanyName
        {
            // Trimmed on every read: " Empresa 1 " comes back as "Empresa 1", and a blank box
            // gives an empty string.
            get { return txtName.Text.Trim(); }
        }
    }
}
