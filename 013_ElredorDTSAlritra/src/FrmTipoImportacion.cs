/*
 * Dialog that asks for the Alritra installation folder, prefilled from
 * AlritraCommon.GetAlritraPathToImport. It closes with OK only after AlritraCommon.ValidateAppPath
 * accepts the trimmed path.
 */
using System.Windows.Forms;

namespace Elredor.DTS.Alritra
{
    /// <summary>
    /// Primer paso de la importación: la carpeta de la instalación de Alritra (por defecto la del registro).
    /// Aceptar solo cierra con una instalación válida.
    /// </summary>
    internal class FrmTipoImportacion : Form
    {
        private AlritraImportBR importBR;
        private TextBox txtPath;

        public FrmTipoImportacion(AlritraImportBR importBR)
        {
            this.importBR = importBR;
            this.Text = "Importar desde Alritra";
            this.Width = 520;
            this.Height = 140;
            this.StartPosition = FormStartPosition.CenterParent;
            txtPath = new TextBox { Dock = DockStyle.Top, Text = AlritraCommon.GetAlritraPathToImport() };
            Button btnBrowse = new Button { Text = "...", Dock = DockStyle.Top };
            btnBrowse.Click += delegate
            {
                // The browser opens at whatever the text box holds, and the using block disposes
                // it either way. Cancelling leaves the text unchanged.
                using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = txtPath.Text })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        txtPath.Text = dlg.SelectedPath;
                }
            };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            // This button has no DialogResult, so a click never closes the form by itself. Only
            // the handler below closes it, by setting the form's DialogResult.
            Button btnOk = new Button { Text = "Siguiente" };
            btnOk.Click += delegate
            {
                // Checks AlritraAppPath, which is the trimmed text. Any result other than ninguno
                // keeps the dialog open and shows the localized message whose key is the enum
                // name.
                AlritraCommon.TipoErrorAlritraAppPath error = AlritraCommon.ValidateAppPath(AlritraAppPath);
                if (error == AlritraCommon.TipoErrorAlritraAppPath.ninguno)
                    this.DialogResult = DialogResult.OK;
                else
                    MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString(error.ToString()), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            // Top-docked controls added later are laid out first, so the path box ends up above
            // the browse button, with the button row at the bottom.
            this.Controls.Add(btnBrowse);
            this.Controls.Add(txtPath);
            this.Controls.Add(buttons);
            this.CancelButton = btnCancel;
        }

        public string AlritraAppPath
        {
            get { return txtPath.Text.Trim(); }
        }
    }
}
