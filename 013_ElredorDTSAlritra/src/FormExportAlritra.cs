using System.Data;
using System.IO;
using System.Windows.Forms;
using Elredor.Import_Export.Data;

namespace Elredor.DTS.Alritra
{
    /// <summary>
    /// Exportación a Alritra: muestra los documentos recibidos. El conector no tiene código que los escriba en
    /// Alritra, así que el resultado es KO.
    /// </summary>
    internal class FormExportAlritra : Form
    {
        private DataSet data = new DataSet();
        private DataGridView grid;

        public FormExportAlritra()
        {
            this.Text = "Exportar a Alritra";
            this.Width = 640;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true };
            Button btnClose = new Button { Text = "Cerrar", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            this.Controls.Add(grid);
            this.Controls.Add(btnClose);
            this.CancelButton = btnClose;
        }

        public void setXmltoExpot(Stream xml)
        {
            if (xml.CanSeek)
                xml.Seek(0, SeekOrigin.Begin);
            data.ReadXml(xml);
            if (data.Tables.Count > 0)
                grid.DataSource = data.Tables[0];
        }

        public DataSet GetResult()
        {
            ExportDataWithoutAccount result = new ExportDataWithoutAccount();
            ExportDataWithoutAccount.ResultRow row = result.Result.NewResultRow();
            row.ExportState = "KO";
            result.Result.AddResultRow(row);
            return result;
        }
    }
}
