/*
 * Dialog for a Contanet update. A pair of radio buttons picks the TipoActualizacion, quick by
 * default, and a text box takes the Contanet data folder. After OK the caller reads both through
 * getUpdatingParams and getContanetPath.
 */
using System.Data;
using System.Windows.Forms;
using static Elredor.Import_Export.Interfaces;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Opciones de la actualización (rápida o completa) y carpeta de datos de Contanet.
    /// </summary>
    public class frmActualizador : Form
    {
        private RadioButton rbRapida;
        private TextBox txtPath;

        public frmActualizador(DataTable companies, DataTable periods)
        {
            this.Text = Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title");
            this.Width = 480;
            this.Height = 190;
            this.StartPosition = FormStartPosition.CenterParent;
            // The captions are the enum member names. Both radios share the form as parent, so
            // checking one unchecks the other.
            rbRapida = new RadioButton { Text = TipoActualizacion.rapida.ToString(), Dock = DockStyle.Top, Checked = true };
            RadioButton rbCompleta = new RadioButton { Text = TipoActualizacion.completa.ToString(), Dock = DockStyle.Top };
            txtPath = new TextBox { Dock = DockStyle.Top };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Actualizar", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            // Top-docked controls are laid out from the last one added, so this order puts
            // rbRapida at the top, then rbCompleta, then the path box.
            this.Controls.Add(txtPath);
            this.Controls.Add(rbCompleta);
            this.Controls.Add(rbRapida);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public TipoActualizacion getUpdatingParams()
        {
            // Any state other than rbRapida checked counts as completa.
            return rbRapida.Checked ? TipoActualizacion.rapida : TipoActualizacion.completa;
        }

        public string getContanetPath()
        {
            return txtPath.Text.Trim();
        }
    }
}
