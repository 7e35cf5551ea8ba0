/*
 * Modal window that shows the per-entry results of an export to Contanet in an ExportResult
 * control. ShowExportResult fills that control from the export data and then opens the dialog,
 * which the single Close button ends.
 */
using System.Windows.Forms;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Resultado de la exportación a Contanet, asiento por asiento.
    /// </summary>
    public class FormExportResult : Form
    {
        private ContanetBR contanet;
        private ExportResult exportResult;

        public FormExportResult(ContanetBR contanetBR)
        {
            this.contanet = contanetBR;
            this.Text = Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title");
            this.Width = 640;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            exportResult = new ExportResult { Dock = DockStyle.Fill };
            Button btnClose = new Button { Text = "Cerrar", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(exportResult);
            this.Controls.Add(btnClose);
            this.AcceptButton = btnClose;
        }

        public void ShowExportResult(MAESTROCONTABLE exportData, IWin32Window parent)
        {
            // The results are loaded before ShowDialog, because ShowDialog blocks until the window
            // closes.
            exportResult.ShowResults(exportData);
            this.ShowDialog(parent);
        }
    }
}
