using System.Data;
using System.Windows.Forms;

namespace Elredor.DTS
{
    /// <summary>
    /// Alta o edición de una empresa de A3 y de sus ejercicios: las vistas llegan filtradas por la empresa y se editan en su sitio.
    /// </summary>
    public class frmCompanyDetail : Form
    {
        private A3Accounting a3;

        public frmCompanyDetail(DataView companyView, DataView periodView, A3Accounting localA3)
        {
            this.a3 = localA3;
            this.Text = "Empresa";
            this.Width = 640;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            DataGridView gridCompany = new DataGridView { DataSource = companyView, Dock = DockStyle.Top, Height = 150 };
            DataGridView gridPeriods = new DataGridView { DataSource = periodView, Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Aceptar", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            this.Controls.Add(gridPeriods);
            this.Controls.Add(gridCompany);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }
    }
}
