/*
 * Dialog that lists Contanet companies in a grid bound to its own companies table. After OK,
 * SaveData hands copies of its company and period tables to the caller.
 */
using System.Data;
using System.Windows.Forms;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Elección de las empresas y ejercicios de Contanet que se importan. La lista la da el servidor OLE de Contanet;
    /// sin él queda vacía.
    /// </summary>
    public class frmCompanies : Form
    {
        private ContanetBR contanet;
        private DataTable companies = new DataTable("Companies");
        private DataTable periods = new DataTable("Periods");

        public frmCompanies(ContanetBR contanetBR, DataTable periodsInNavegadoc, string dataPath, DataTable companiesInNavegadoc)
        {
            this.contanet = contanetBR;
            // The window title shows the data folder passed in.
            this.Text = dataPath;
            this.Width = 640;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill, DataSource = companies };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Siguiente", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            // The Fill grid is added before the bottom row so that docking gives the row its space
            // first and the grid takes the rest.
            this.Controls.Add(grid);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public void SaveData(ref DataTable companiesSelected, ref DataTable periodsSelected)
        {
            // Copy duplicates schema and rows, so later edits in the grid never reach the caller's
            // tables. Both ref arguments are replaced, not filled.
            companiesSelected = companies.Copy();
            periodsSelected = periods.Copy();
        }
    }
}
