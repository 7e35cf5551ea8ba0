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
        private class Viewer : SemanticDocumentViewerECA
        {
            public void Choose(string combo_name, int index)
            {
                ComboBox combo = (ComboBox)Controls.Find(combo_name, true)[0];
                combo.SelectedIndex = index;
                // Changing the index alone is not enough; ValidateControl makes the viewer copy
                // the choice into its values table.
                ValidateControl(combo);
            }
        }

        [Fact]
        public void TheFiscalChoicesAndStatusGoIntoTheInvoiceFiscalRow()
        {
            InvoiceFiscalContextData.ENTIDAD_ECADataTable entities = new InvoiceFiscalContextData.ENTIDAD_ECADataTable();
            InvoiceFiscalContextData.ENTIDAD_ECARow holder = entities.NewENTIDAD_ECARow();
            holder["ID"] = 1;
            // IDTERCERO is set as well as ID. The NIF A22222222 is the invoice's recipient, so
            // this row is the holder.
            holder["IDTERCERO"] = 1;
            holder["NIF"] = "A22222222";
            holder["NOMBRE"] = "EMPRESA";
            holder["ESTITULAR"] = 1;
            entities.AddENTIDAD_ECARow(holder);
            FiscalInvoiceData.ECAInvoiceValuesDataTable values = new FiscalInvoiceData.ECAInvoiceValuesDataTable();

            using (Viewer viewer = new Viewer())
            {
                ContamaticaUserProfileOptions profile = new ContamaticaUserProfileOptions();
                profile.SetWarmOnNifErrors(false);
                viewer.SetUserProfile(profile);
                viewer.SetDocument(SemanticEditorTests.Image(), new SemanticRegionCollection(SemanticEditorTests.Invoice("121")), entities, values);

                // SetDocument itself creates the single fiscal row and fills its status.
                Assert.Equal(1, values.Rows.Count);
                Assert.False(values[0].IsFISCALSTATUSNull());
                viewer.Choose("comboBoxTipoGasto", 1);
                // This ties index 1 of comboBoxTipoGasto to TIPOGASTO 1.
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
                viewer.SetDocument(SemanticEditorTests.Image(), new SemanticRegionCollection(SemanticEditorTests.Invoice("121")), entities, values, 0, null);

                // The vendor B11111111 is new: it is added as a provisional third party and the
                // purchase keys get its defaults.
                Assert.Equal(2, entities.Rows.Count);
                // For a purchase the expense keys take the validator's defaults and the income key
                // stays null.
                Assert.Equal(InvoiceAlritraValidator.DEFAULT_TIPO_GASTO, values[0]["TIPOGASTO"]);
                Assert.Equal(InvoiceAlritraValidator.DEFAULT_CLAVE_OPERACION, values[0]["CLAVEOPERACIONGASTO"]);
                Assert.True(values[0].IsNull("TIPOOPERACIONINGRESO"));
            }
        }
    }
}
