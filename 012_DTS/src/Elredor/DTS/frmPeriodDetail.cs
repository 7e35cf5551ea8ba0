/*
 * Dialog that shows the given period view in an editable grid, titled with the company's EMPRESA
 * value. Edits go straight into the view's rows, and Aceptar and Cancelar only set the
 * DialogResult, so keeping or rejecting the changes is up to the caller.
 */
using System.Data;
using System.Windows.Forms;

namespace Elredor.DTS
{
    /// <summary>
    /// Edición de los ejercicios de la empresa seleccionada: la vista llega filtrada por la empresa y se edita en su sitio.
    /// </summary>
    public class frmPeriodDetail : Form
    {
        private DataRow company;

        public frmPeriodDetail(DataRow companyRow, DataView periodView)
        {
            this.company = companyRow;
            // The DataRow indexer throws if the row's table has no EMPRESA column.
            this.Text = "Ejercicios " + companyRow["EMPRESA"];
            this.Width = 640;
            this.Height = 360;
            this.StartPosition = FormStartPosition.CenterParent;
            DataGridView gridPeriods = new DataGridView { DataSource = periodView, Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Aceptar", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            // The Fill grid is added before the bottom panel because docking is laid out in
            // reverse order of addition; this way the panel keeps its strip and the grid takes the
            // rest.
            this.Controls.Add(gridPeriods);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }
    }
}
