/*
 * Read-only dialog that shows the companies and periods tables in two grids, one above the other.
 * Importar closes it with OK and Cancelar with Cancel; the form itself imports nothing.
 */
using System.Data;
using System.Windows.Forms;

namespace Elredor.DTS
{
    /// <summary>
    /// Resumen de las empresas y ejercicios de A3 que se van a importar; Aceptar sigue con la importación.
    /// </summary>
    public class frmResumen : Form
    {
        public frmResumen(DataTable companies, DataTable periods)
        {
            this.Text = "Resumen de la importación";
            this.Width = 640;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            // ReadOnly blocks edits in the grid, so the tables reach the caller as they were
            // passed in.
            DataGridView gridCompanies = new DataGridView { DataSource = companies, Dock = DockStyle.Top, Height = 150, ReadOnly = true };
            DataGridView gridPeriods = new DataGridView { DataSource = periods, Dock = DockStyle.Fill, ReadOnly = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Importar", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            // Controls are added Fill first, then Top, then Bottom, because docking is laid out in
            // reverse order of addition; the buttons and the company grid keep their strips, and
            // the periods grid fills the space between them.
            this.Controls.Add(gridPeriods);
            this.Controls.Add(gridCompanies);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }
    }
}
