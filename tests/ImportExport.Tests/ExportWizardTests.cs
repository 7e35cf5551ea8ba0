/*
 * Covers the export wizard and the Excel plug-in. The first test runs frmExportacion under a real
 * WinForms message loop; a timer acts as the user, answering the save dialog and closing the
 * message that follows. It then reads the result stream and the saved .xls file. The second test
 * checks that DestinoDatos.xml offers only one destination for a given package GUID. The third
 * calls the plug-in's private FillSheet directly on a C1 sheet.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Elredor.Import_Export;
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
            // The save dialog opens in the working folder, under the name the plug-in proposes.
            string folder = Path.Combine(Path.GetTempPath(), "ImportExport.Tests." + Guid.NewGuid().ToString("N"));
            // The working directory is switched to a new folder so the save dialog opens there; it
            // is restored before the file is read.
            Directory.CreateDirectory(folder);
            string previousFolder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            // _x0020_ is XML's encoding of a space, so the DataSet column becomes "Pedido Venta",
            // the header checked in the sheet.
            MemoryStream invoice = Xml("<Facturas><Invoice><Id>1</Id></Invoice><Factura><Linea>1</Linea>"
                + "<Pedido_x0020_Venta>2026-03-01</Pedido_x0020_Venta><Albarán_x0020_Venta>ALB-7</Albarán_x0020_Venta>"
                + "<TotalLinea>12.5</TotalLinea></Factura></Facturas>");
            MemoryStream result = new MemoryStream();
            bool dialogAnswered = false;
            int ticks = 0;
            // A WinForms Timer ticks on the UI thread, so its handler can touch the dialog's
            // controls, including while a modal dialog is running its own loop.
            using (frmExportacion wizard = new frmExportacion(invoice, new NavegadocProfile(), result))
            using (Timer user = new Timer { Interval = 300 })
            {
                // Plays the user: picks the file in the save dialog, then closes the message that follows.
                user.Tick += (s, e) =>
                {
                    // After 100 ticks, about 30 seconds at 300 ms each, the wizard is closed so a
                    // stuck dialog cannot hang the run.
                    if (++ticks > 100)
                        wizard.Close();
                    // The forms are copied into a list first, because closing a form changes
                    // Application.OpenForms while it is being enumerated.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != wizard).ToList())
                    {
                        // The Save button is searched for across the whole control tree, with the
                        // '&' mnemonic marker removed. The first form that has one is answered
                        // once, and any form without one is closed.
                        Button save = Controls(open).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
                        if (save != null && !dialogAnswered)
                        {
                            dialogAnswered = true;
                            save.PerformClick();
                        }
                        else if (save == null)
                            open.Close();
                    }
                };
                // The timer starts only once the wizard is shown, and clicking Next starts the
                // export that opens the save dialog.
                wizard.Shown += (s, e) =>
                {
                    user.Start();
                    ((Button)wizard.Controls.Find("btnSiguiente", true)[0]).PerformClick();
                };
                // Blocks until the wizard closes; the timer handler does the rest in the meantime.
                Application.Run(wizard);
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }

            result.Position = 0;
            DataSet state = new DataSet();
            state.ReadXml(result);
            Assert.Equal("OK", state.Tables["Result"].Rows[0]["ExportState"]);
            Environment.CurrentDirectory = previousFolder;
            // Single fails unless the export wrote exactly one .xls file to the folder.
            using (FileStream xls = File.OpenRead(Directory.GetFiles(folder, "*.xls").Single()))
            {
                ISheet sheet = new HSSFWorkbook(xls).GetSheetAt(0);
                // Row 1 holds the headers and row 2 the first invoice line; TotalLinea lands in
                // column 10 as a number.
                Assert.Equal("Pedido Venta", sheet.GetRow(1).GetCell(0).StringCellValue);
                Assert.Equal("ALB-7", sheet.GetRow(2).GetCell(1).StringCellValue);
                Assert.Equal(12.5, sheet.GetRow(2).GetCell(10).NumericCellValue);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AccountingDataIsOfferedOnlyToThePackageItCameFrom()
        {
            // The GUID inside COMPANYOWNER is surrounded by spaces, while the lookup below uses it
            // without them.
            MemoryStream entries = Xml("<MAESTROCONTABLE><COMPANYOWNER><GUID_SWG> CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13 </GUID_SWG></COMPANYOWNER>"
                + "<ASIENTO><NUMASIENTO>1</NUMASIENTO></ASIENTO></MAESTROCONTABLE>");
            using (frmExportacion wizard = new frmExportacion(entries, new NavegadocProfile(), new MemoryStream()))
            {
                // Reads DestinoDatos.xml from the executable's folder, filtered to the package
                // GUID; exactly one destination, DTS.dll, matches.
                DataView destinations = wizard.controller.readXMLDestinoDatos(Import.getExePath() + "DestinoDatos.xml", "CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13");

                Assert.Equal(1, destinations.Count);
                Assert.Equal("DTS.dll", destinations[0]["Assembly"]);
                Assert.True(File.Exists(Import.getExePath() + "DestinoDatos.xml"));
            }
        }

        [Fact]
        public void TheExcelPlugInWritesTheOrderNumberAddressAndRemarksAsText()
        {
            DataTable invoices = new DataTable();
            invoices.Columns.Add("Pedido Venta");
            invoices.Columns.Add("Dirección Autofactura");
            invoices.Columns.Add("Observaciones Autofactura");
            invoices.Rows.Add("PV-12", "Calle Mayor 1", "Entregar por la tarde");
            C1.C1Excel.C1XLBook book = new C1.C1Excel.C1XLBook();
            C1.C1Excel.XLSheet sheet = book.Sheets[0];

            // FillSheet is private, so it is reached by reflection; the false flag is passed
            // unchanged.
            typeof(Elredor.Exporter.SelriNix).GetMethod("FillSheet", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new Elredor.Exporter.SelriNix(), new object[] { invoices, sheet, false, book });

            // The data start on row 2: the order number goes in column 0, and the address and
            // remarks go in columns 8 and 9, stored as text.
            Assert.Equal("PV-12", sheet[2, 0].Value);
            Assert.Equal("Calle Mayor 1", sheet[2, 8].Value);
            Assert.Equal("Entregar por la tarde", sheet[2, 9].Value);
        }

        /// <summary>
        /// Walks the control tree depth first, returning each child before its own descendants.
        /// </summary>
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
