/*
 * First step of a Contanet import. The user chooses between importing new companies and updating
 * imported ones, and can edit the data folder, which is prefilled with activeDirectory. After the
 * dialog closes, the caller reads the choice through tipoOperacion and the folder through
 * activeDirectory.
 */
using System.Windows.Forms;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Primer paso de la importación: importar empresas nuevas o actualizar las ya importadas, y la carpeta de datos de Contanet.
    /// </summary>
    public class frmTipoImportacion : Form
    {
        private ContanetBR contanet;
        private RadioButton rbImportar;
        private RadioButton rbActualizar;
        private TextBox txtDirectory;

        public frmTipoImportacion(ContanetBR contanetBR, IWin32Window parent, string activeDirectory)
        {
            this.contanet = contanetBR;
            this.Text = Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title");
            this.Width = 480;
            this.Height = 190;
            this.StartPosition = FormStartPosition.CenterParent;
            rbImportar = new RadioButton { Text = Multilenguaje.Multilenguaje.GetString("Importar"), Dock = DockStyle.Top, Checked = true };
            rbActualizar = new RadioButton { Text = Multilenguaje.Multilenguaje.GetString("Actualizar"), Dock = DockStyle.Top };
            txtDirectory = new TextBox { Dock = DockStyle.Top, Text = activeDirectory };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            // Both buttons carry a DialogResult, so either click closes the modal form. Enter and
            // Esc map to them through AcceptButton and CancelButton.
            Button btnOk = new Button { Text = "Siguiente", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            // These are added in reverse because top docking lays out the last added control
            // first. This puts rbImportar at the top, then rbActualizar, then the folder box.
            this.Controls.Add(txtDirectory);
            this.Controls.Add(rbActualizar);
            this.Controls.Add(rbImportar);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public Contanet.TipoOperacionImportar tipoOperacion
        {
            // Importar is the default; only a checked rbActualizar yields actualizar.
            get { return rbActualizar.Checked ? Contanet.TipoOperacionImportar.actualizar : Contanet.TipoOperacionImportar.importar; }
        }

        public string activeDirectory
        {
            get { return txtDirectory.Text.Trim(); }
        }
    }
}
