/*
 * Drives the fiscal invoice viewers through their controls and checks what they write back into
 * the entity and invoice-value tables passed to them. Open seeds an entity table with one holder
 * row, turns off NIF warnings in a user profile, and loads a sample image with the regions of
 * invoice "121". The tests keep the same table objects, so every assertion sees the rows the
 * viewer added or changed in place. Choose and Type set a named control, then validate it, so the
 * viewer acts on the edit before the test reads the tables.
 */
using System.Windows.Forms;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.NavegaDoc.Data;
using IUFiscal;
using Xunit;

namespace UI.Tests
{
    public class FiscalViewerTests
    {
        /// <summary>
        /// Test subclass with two helpers that set a named control and then validate it, the way a
        /// finished user edit would.
        /// </summary>
        private class Viewer : SemanticDocumentViewerECA
        {
            public void Choose(string combo_name, int index)
            {
                // Find with true searches nested containers too; indexing [0] throws
                // IndexOutOfRangeException when no control has that name, which fails the test at
                // once.
                ComboBox combo = (ComboBox)Controls.Find(combo_name, true)[0];
                combo.SelectedIndex = index;
                ValidateControl(combo);
            }

            public void Type(string box_name, string text)
            {
                // Typed as Control, so any control with a Text property works here, not only a
                // TextBox.
                Control box = Controls.Find(box_name, true)[0];
                box.Text = text;
                ValidateControl(box);
            }
        }

        /// <summary>The holder A22222222 and a viewer showing its purchase from B11111111.</summary>
        private static Viewer Open(InvoiceFiscalContextData.ENTIDAD_ECADataTable entities, FiscalInvoiceData.ECAInvoiceValuesDataTable values)
        {
            // With only this holder row in the table, a vendor the viewer adds becomes row 1,
            // which the first test relies on.
            InvoiceFiscalContextData.ENTIDAD_ECARow holder = entities.NewENTIDAD_ECARow();
            holder["ID"] = 1;
            holder["IDTERCERO"] = 1;
            holder["NIF"] = "A22222222";
            holder["NOMBRE"] = "EMPRESA";
            holder["ESTITULAR"] = 1;
            entities.AddENTIDAD_ECARow(holder);
            Viewer viewer = new Viewer();
            ContamaticaUserProfileOptions profile = new ContamaticaUserProfileOptions();
            profile.SetWarmOnNifErrors(false);
            viewer.SetUserProfile(profile);
            // The viewer gets the caller's own tables; by these tests, invoice "121" is a purchase
            // from vendor B11111111.
            viewer.SetDocument(SemanticEditorTests.Image(), new SemanticRegionCollection(SemanticEditorTests.Invoice("121")), entities, values);
            return viewer;
        }

        // The vendor of a purchase, not in the entity list, is one provisional third party that
        // follows its NIF as the user corrects it.
        [Fact]
        public void ANewVendorStaysOneProvisionalThirdPartyWhileItsNifIsEdited()
        {
            InvoiceFiscalContextData.ENTIDAD_ECADataTable entities = new InvoiceFiscalContextData.ENTIDAD_ECADataTable();
            using (Viewer viewer = Open(entities, new FiscalInvoiceData.ECAInvoiceValuesDataTable()))
            {
                // Right after loading, the last entity row is the vendor read from the invoice,
                // added after the holder.
                Assert.Equal("B11111111", entities[entities.Rows.Count - 1].NIF);
                viewer.Type("txtNifEmisor", "B33333333");
                // Still two rows: the edit changes the provisional row's NIF instead of adding a
                // third party for B33333333.
                Assert.Equal(2, entities.Rows.Count);
                Assert.Equal("B33333333", entities[1].NIF);
            }
        }

        // A cash amount that reads as no number (a lone separator, which the box takes) is left empty.
        [Fact]
        public void ACashAmountThatIsNoNumberIsLeftEmpty()
        {
            FiscalInvoiceData.ECAInvoiceValuesDataTable values = new FiscalInvoiceData.ECAInvoiceValuesDataTable();
            using (Viewer viewer = Open(new InvoiceFiscalContextData.ENTIDAD_ECADataTable(), values))
            {
                viewer.Type("txtImporte_Metalico", "12");
                Assert.Equal(12m, values[0].IMPORTEMETALICO);
                // A lone comma is accepted by the box but parses to no amount, so IMPORTEMETALICO
                // goes back to null rather than keeping 12.
                viewer.Type("txtImporte_Metalico", ",");
                Assert.True(values[0].IsIMPORTEMETALICONull());
            }
        }

        [Fact]
        public void TheFiscalChoicesAndStatusGoIntoTheInvoiceFiscalRow()
        {
            FiscalInvoiceData.ECAInvoiceValuesDataTable values = new FiscalInvoiceData.ECAInvoiceValuesDataTable();

            using (Viewer viewer = Open(new InvoiceFiscalContextData.ENTIDAD_ECADataTable(), values))
            {
                // Loading alone creates exactly one invoice-value row, with FISCALSTATUS already
                // set before any user choice.
                Assert.Equal(1, values.Rows.Count);
                Assert.False(values[0].IsFISCALSTATUSNull());
                // For this entry the combo index and the stored code match: index 1 is saved as
                // TIPOGASTO 1.
                viewer.Choose("comboBoxTipoGasto", 1);
                Assert.Equal(1, values[0].TIPOGASTO);
            }
        }
            [Fact]
        public void AlritraSuggestsTheThirdPartyFiscalKeysForAPurchase()
        {
            InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable entities = new InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable();
            InvoiceFiscalContextData.ENTIDAD_ALRITRARow holder = entities.NewENTIDAD_ALRITRARow();
            holder["ID"] = 1;
            holder["NIF"] = "A22222222";
            holder["NOMBRE"] = "EMPRESA";
            holder["ESTITULAR"] = 1;
            entities.AddENTIDAD_ALRITRARow(holder);
            FiscalInvoiceData.AlritraInvoiceValuesDataTable values = new FiscalInvoiceData.AlritraInvoiceValuesDataTable();

            using (SemanticDocumentViewerAlritra viewer = new SemanticDocumentViewerAlritra())
            {
                // The Alritra viewer takes its own entity and value table types and no user
                // profile; the two extra arguments are 0 and null here.
                viewer.SetDocument(SemanticEditorTests.Image(), new SemanticRegionCollection(SemanticEditorTests.Invoice("121")), entities, values, 0, null);

                // The vendor B11111111 is new: it is added as a provisional third party and the
                // purchase keys get its defaults.
                Assert.Equal(2, entities.Rows.Count);
                // The income operation type stays null because the document is a purchase, while
                // the purchase keys take the validator's defaults.
                Assert.Equal(InvoiceAlritraValidator.DEFAULT_TIPO_GASTO, values[0]["TIPOGASTO"]);
                Assert.Equal(InvoiceAlritraValidator.DEFAULT_CLAVE_OPERACION, values[0]["CLAVEOPERACIONGASTO"]);
                Assert.True(values[0].IsNull("TIPOOPERACIONINGRESO"));
            }
        }
    }
}
