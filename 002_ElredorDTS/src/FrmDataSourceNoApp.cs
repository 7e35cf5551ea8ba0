/*
 * Modal form with two grids bound to the company and period views it is given. Edits go into the
 * rows behind those views, and the form itself does not reject them on Cancel.
 */
using System.Data;
using System.Windows.Forms;

namespace Elredor.DTS
{
    /// <summary>
    /// Alta o edición de una entidad y sus periodos: las vistas llegan filtradas por la entidad y se editan en su sitio.
    /// </summary>
    public class FrmDataSourceNoApp : Form
    {
        private DTS_Elredor dts;

        public FrmDataSourceNoApp(DataView companyView, DataView periodView, DTS_Elredor controller)
        {
            this.dts = controller;
            this.Text = "Entidad";
            this.Width = 640;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            DataGridView gridCompany = new DataGridView { DataSource = companyView, Dock = DockStyle.Top, Height = 150 };
            DataGridView gridPeriods = new DataGridView { DataSource = periodView, Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Aceptar", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            // Order matters for docking: the Fill grid, added first, is laid out last and takes
            // only the space that the Top grid and the Bottom buttons leave.
            this.Controls.Add(gridPeriods);
            this.Controls.Add(gridCompany);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }
    }
}
