/*
 * Tests the invoice accounts editor. It loads an image, an invoice, the XML of the invoice's
 * accounting entries and a context table of entities. It shows the entries' subaccounts in named
 * boxes, and it saves the typed accounts and the third party back. The Editor subclass turns off
 * NIF warnings and lets the tests find and fill boxes by name.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.IUContamatica;
using Xunit;

namespace UI.Tests
{
    public class ClientEditorTests
    {
        private class Editor : SemanticDocumentClientEditor
        {
            public Editor()
            {
                ContamaticaUserProfileOptions profile = new ContamaticaUserProfileOptions();
                profile.SetWarmOnNifErrors(false);
                SetUserProfile(profile);
            }
            /// <summary>
            /// Searches the whole control tree by name and takes the first match.
            /// </summary>
            public Control Account(string name) { return Controls.Find(name, true)[0]; }
            /// <summary>
            /// ValidateControl runs the box's validation as leaving the box would, so the typed
            /// value reaches the editor's data.
            /// </summary>
            public void Type(Control box, string text) { box.Text = text; ValidateControl(box); }
        }

        /// <summary>
        /// One entry with a total on subaccount 400000001 and one tax base line (BI_Id 0) on
        /// 600000000, and no VAT subaccount row.
        /// </summary>
        private const string Entries = "<InvoiceEntries><ASIENTO><ASIENTO_Id>0</ASIENTO_Id></ASIENTO>"
            + "<TOTAL><TOTAL_Id>0</TOTAL_Id><ASIENTO_Id>0</ASIENTO_Id></TOTAL><SUBCUENTATOTAL><COD_SUBCTA>400000001</COD_SUBCTA><TOTAL_Id>0</TOTAL_Id></SUBCUENTATOTAL>"
            + "<BI><BI_Id>0</BI_Id><NUM_LINEA>0</NUM_LINEA><ASIENTO_Id>0</ASIENTO_Id></BI>"
            + "<SUBCUENTABASEIMPONIBLE><COD_SUBCTA>600000000</COD_SUBCTA><BI_Id>0</BI_Id></SUBCUENTABASEIMPONIBLE></InvoiceEntries>";

        private static InvoiceContextData Context()
        {
            // The context holds only the company itself (ESTITULAR 1), with NIF A22222222.
            InvoiceContextData context = new InvoiceContextData();
            InvoiceContextData.ENTIDADRow holder = context.ENTIDAD.NewENTIDADRow();
            holder["ID"] = 1;
            holder.NIF = "A22222222";
            holder.NOMBRE = "EMPRESA";
            holder.ESTITULAR = 1;
            holder.IDESTADOREGISTRO = 1;
            holder.IDEJERCICIO = 2024;
            context.ENTIDAD.AddENTIDADRow(holder);
            return context;
        }

        [Fact]
        public void ShowsTheEntryAccountsAndSavesTheTypedOnesPerTaxLine()
        {
            using (Editor editor = new Editor())
            {
                InvoiceContextData context = Context();
                editor.SetDocument(SemanticEditorTests.Image(), SemanticEditorTests.Invoice("121"), new MemoryStream(Encoding.UTF8.GetBytes(Entries)), context, 9, 4);
                Assert.Equal("400000001", editor.Account("txtSubctaTercero").Text);
                Assert.Equal("600000000", editor.Account("txtSubctaImporte1").Text);

                // The first VAT box belongs to base line BI_Id 0, so saving writes a SUBCUENTAIVA
                // row for that line with the typed account.
                editor.Type(editor.Account("txtSubctaIva1"), "472000021");
                MemoryStream saved = new MemoryStream();
                Assert.True(editor.SaveAsientos(saved));
                saved.Position = 0;
                InvoiceEntries entries = new InvoiceEntries();
                entries.ReadXml(saved);
                Assert.Equal("472000021", entries.SUBCUENTAIVA.Select("BI_Id = 0")[0]["COD_SUBCTA"]);
            }
        }

        [Fact]
        public void ANewVendorOfAPurchaseIsSavedAsSupplier()
        {
            using (Editor editor = new Editor())
            {
                InvoiceContextData context = Context();
                editor.SetDocument(SemanticEditorTests.Image(), SemanticEditorTests.Invoice("121"), new MemoryStream(Encoding.UTF8.GetBytes(Entries)), context, 9, 4);
                // The vendor with NIF B11111111 was not in the context, so saving adds it with
                // ESPROVEEDOR "S" and ESCLIENTE "N".
                Assert.True(editor.SaveThirdParty());
                InvoiceContextData.ENTIDADRow vendor = (InvoiceContextData.ENTIDADRow)context.ENTIDAD.Select("NIF = 'B11111111'")[0];
                Assert.Equal("S", vendor.ESPROVEEDOR);
                Assert.Equal("N", vendor.ESCLIENTE);
            }
        }
    }
}
