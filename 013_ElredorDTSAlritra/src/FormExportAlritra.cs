using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.Multilenguaje;

namespace Elredor.DTS.Alritra
{
    /// <summary>
    /// Exportación a Alritra: muestra los documentos recibidos y "Exportar" escribe cada fila de sus tablas en la
    /// tabla del mismo nombre del fichero de Alritra (KF_A2000.mdb, por Neutral_BBDD/JET_BBDD) en una transacción.
    /// El resultado es OK si todo se escribe, KO si falla y Cancelled si se cierra sin exportar.
    /// </summary>
    internal class FormExportAlritra : Form
    {
        private DataSet data = new DataSet();
        private DataGridView grid;
        private string exportState = "Cancelled";

        public FormExportAlritra()
        {
            this.Text = "Exportar a Alritra";
            this.Width = 640;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true };
            Button btnClose = new Button { Text = "Cerrar", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Button btnExport = new Button { Text = "Exportar", Dock = DockStyle.Bottom };
            btnExport.Click += delegate
            {
                exportState = Export(AlritraCommon.GetAlritraPathToImport()) ? "OK" : "KO";
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString(exportState == "OK" ? "Exportación realizada" : "Error en la exportación"), this.Text);
                this.DialogResult = DialogResult.OK;
            };
            this.Controls.Add(grid);
            this.Controls.Add(btnExport);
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

        /// <summary>
        /// Writes the rows into the Alritra database of the path, with parameters; false (and the
        /// error in the log) when the path is not a valid Alritra installation or a write fails.
        /// </summary>
        internal bool Export(string alritraAppPath)
        {
            AsyncInvoker invoker = new AsyncInvoker();
            Elredor.Neutral_BBDD.Neutral_BBDD bbdd = new Elredor.Neutral_BBDD.Neutral_BBDD();
            try
            {
                if (AlritraCommon.ValidateAppPath(alritraAppPath) != AlritraCommon.TipoErrorAlritraAppPath.ninguno)
                    return false;
                bbdd.connectDataBase(AlritraCommon.GetBBDDConection(alritraAppPath));
                bbdd.startTransaction();
                foreach (DataTable table in data.Tables)
                {
                    List<DataColumn> columns = table.Columns.Cast<DataColumn>().Where(c => c.ColumnMapping != MappingType.Hidden).ToList();
                    string sql = "INSERT INTO " + table.TableName + " (" + string.Join(", ", columns.Select(c => c.ColumnName)) + ") VALUES (" + string.Join(", ", columns.Select(c => "?")) + ")";
                    foreach (DataRow row in table.Rows)
                    {
                        if (!bbdd.ejecutaCommando(sql, columns.Select(c => row[c]).ToList()))
                        {
                            invoker.WriteLog(sql);
                            bbdd.rollbackTransaction();
                            return false;
                        }
                    }
                }
                return bbdd.commitTransaction();
            }
            catch (Exception ex)
            {
                invoker.WriteLog(ex);
                return false;
            }
            finally
            {
                bbdd.disconnectDataBase();
            }
        }

        public DataSet GetResult()
        {
            ExportDataWithoutAccount result = new ExportDataWithoutAccount();
            ExportDataWithoutAccount.ResultRow row = result.Result.NewResultRow();
            row.ExportState = exportState;
            result.Result.AddResultRow(row);
            return result;
        }
    }
}
