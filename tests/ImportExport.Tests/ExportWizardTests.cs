using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Elredor.Import_Export.Wizard;
using Elredor.NavegaDoc.Utils;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace ImportExport.Tests
{
    public class ExportWizardTests
    {
        private static MemoryStream Xml(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void AnInvoiceGoesThroughTheWizardToTheExcelPlugInNamedInDestinoDatos()
        {
            string file = Path.Combine(Path.GetTempPath(), "h15_export_" + Guid.NewGuid().ToString("N") + ".xls");
            MemoryStream invoice = Xml("<Facturas><Invoice><Id>1</Id></Invoice><Factura><Linea>1</Linea>"
                + "<Pedido_x0020_Venta>2026-03-01</Pedido_x0020_Venta><Albarán_x0020_Venta>ALB-7</Albarán_x0020_Venta>"
                + "<TotalLinea>12.5</TotalLinea></Factura></Facturas>");
            MemoryStream result = new MemoryStream();
            bool dialogAnswered = false;

            using (frmExportacion wizard = new frmExportacion(invoice, new NavegadocProfile(), result))
            using (Timer user = new Timer { Interval = 300 })
            {
                // Plays the user: picks the file in the save dialog, then closes the message that follows.
                user.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != wizard).ToList())
                    {
                        ComboBox name = Controls(open).OfType<ComboBox>().LastOrDefault();
                        if (name != null && !dialogAnswered)
                        {
                            dialogAnswered = true;
                            name.Text = file;
                            Controls(open).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                        }
                        else if (name == null)
                            open.Close();
                    }
                };
                wizard.Shown += (s, e) =>
                {
                    user.Start();
                    ((Button)wizard.Controls.Find("btnSiguiente", true)[0]).PerformClick();
                };
                Application.Run(wizard);
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }

            result.Position = 0;
            DataSet state = new DataSet();
            state.ReadXml(result);
            Assert.Equal("OK", state.Tables["Result"].Rows[0]["ExportState"]);
            using (FileStream xls = File.OpenRead(file))
            {
                ISheet sheet = new HSSFWorkbook(xls).GetSheetAt(0);
                Assert.Equal("Pedido Venta", sheet.GetRow(1).GetCell(0).StringCellValue);
                Assert.Equal("ALB-7", sheet.GetRow(2).GetCell(1).StringCellValue);
                Assert.Equal(12.5, sheet.GetRow(2).GetCell(10).NumericCellValue);
            }
            File.Delete(file);
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                    yield return grandChild;
            }
        }
    }
}
