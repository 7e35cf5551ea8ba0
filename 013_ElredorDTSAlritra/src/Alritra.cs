/*
 * Implements the fiscal import and export entry points. Import shows a type-selection dialog; on
 * OK it reads the incoming XML into an ImportedData set and opens a company dialog that works on
 * an empty ImportDataFiscal set, and that set is serialized only when the second dialog also
 * returns OK. Export gives the input stream to an export form and returns the form's DataSet as
 * XML. Both methods return a new MemoryStream, which a cancelled or otherwise unconfirmed import
 * leaves empty.
 */
using Elredor.DTS.Alritra.Properties;
using static Elredor.Import_Export.Interfaces;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Elredor.Multilenguaje;

namespace Elredor.DTS.Alritra
{
    public class Alritra : IImportacionFiscal, IExportacionFiscal
    {
        public Stream Import(IWin32Window parent, Stream imported_data_stream)
        {
            
            ImportDataFiscal importedData = new ImportDataFiscal();
            AlritraImportBR importBR = new AlritraImportBR();
            
            FrmTipoImportacion frmtipoimportacion = new FrmTipoImportacion(importBR);
            
            DialogResult result = frmtipoimportacion.ShowDialog(parent);

            // Rewinds the input so that ReadXml starts from the first byte, whatever the stream's
            // current position is.
            imported_data_stream.Seek(0, SeekOrigin.Begin);

            if (result == DialogResult.OK)
            {
                //cargar contabilidad
                ImportedData data = new ImportedData();
                data.ReadXml(imported_data_stream);

                string alritraAppPath = frmtipoimportacion.AlritraAppPath;

                // The second dialog's result replaces the first one, so the switch below acts on
                // the company dialog's outcome.
                FrmCompanies frmcompanies = new FrmCompanies(importBR, importedData, data, alritraAppPath);
                result = frmcompanies.ShowDialog(parent);
            }

            MemoryStream ms = new MemoryStream();

            // Only Cancel and OK are handled; any other dialog result returns the stream empty and
            // shows no message.
            switch (result)
            {
                case DialogResult.Cancel:
                    MessageBox.Show(Multilenguaje.Multilenguaje.GetString("Importación cancelada"), Multilenguaje.Multilenguaje.GetString("Atención"));
                    break;

                case DialogResult.OK:
                    // write the xml of the result
                    importedData.WriteXml(ms);
                    // Rewinds so the caller reads the serialized set from its start.
                    ms.Seek(0, SeekOrigin.Begin);

                    break;
            }

            return ms;
        }

        public Stream Export(IWin32Window parent, Stream Data)
        {
            FormExportAlritra frm = new FormExportAlritra();
            frm.setXmltoExpot(Data);
            frm.ShowDialog(parent);
            // The result is written whatever way the form was closed, and the stream is
            // rewound so the caller reads the XML from the start.
            MemoryStream ms = new MemoryStream();
            DataSet ds = frm.GetResult();
            ds.WriteXml(ms);
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }
    }
}
