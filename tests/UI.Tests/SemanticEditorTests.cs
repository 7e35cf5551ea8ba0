/*
 * Runs the invoice editor against an in-memory invoice XML and a blank page image, then checks
 * what its boxes show and what it saves. The nested Editor subclass exposes three boxes and
 * replays typing and key presses through the editor's own validation and key handlers. Invoice
 * builds the metadata stream and Image builds the picture; each test passes both to SetDocument
 * before touching any box.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Elredor.ContamaticaUtils;
using Elredor.IUContamatica;
using Xunit;

namespace UI.Tests
{
    public class SemanticEditorTests
    {
        /// <summary>The editor with its invoice boxes and validation at hand.</summary>
        private class Editor : SemanticDocumentEditor
        {
            /// <summary>
            /// Builds the editor and applies a user profile before any document is loaded.
            /// </summary>
            public Editor()
            {
                ContamaticaUserProfileOptions profile = new ContamaticaUserProfileOptions();
                // The profile is adjusted before SetUserProfile is called, so the editor receives
                // it with this option already off.
                profile.SetWarmOnNifErrors(false);
                SetUserProfile(profile);
            }
            public Control Number { get { return txtNumFra; } }
            public Control Total { get { return txtImporte_Factura; } }
            public Control Vat1 { get { return txtTotalImp1; } }
            /// <summary>
            /// Setting Text alone does not validate, so ValidateControl is called right after, as
            /// if the user had left the box.
            /// </summary>
            public void Type(Control box, string text) { box.Text = text; ValidateControl(box); }
            /// <summary>
            /// Calls the key handler directly with a synthetic KeyEventArgs, so no window or focus
            /// is needed.
            /// </summary>
            public void Press(Control box, Keys key) { Control_KeyDown(box, new KeyEventArgs(key)); }
        }

        private static string Field(string name, string value)
        {
            // Each field carries the same value as its value, OCR value and validator value, with
            // a fixed confidence of 90 and a fixed zone.
            return "<Field><Name>" + name + "</Name><Value>" + value + "</Value><OcrValue>" + value + "</OcrValue><ValidatorValue>" + value
                + "</ValidatorValue><Confidence>90</Confidence><Zone>10 10 50 10</Zone></Field>";
        }

        internal static Stream Invoice(string total)
        {
            // Only the total varies, and the single row holds net 100 and VAT 21, so a total of
            // 121 is consistent and any other total is not.
            string xml = "<imagedata><fields>" + Field("InvoiceDate", "15/03/2024") + Field("InvoiceNumber", "F-12")
                + Field("TotalAmount", total) + Field("InvoiceVendorVATID", "B11111111") + Field("InvoiceRecipientVATID", "A22222222")
                + "<Row>" + Field("NetAmount", "100") + Field("VatRate", "21") + Field("VatAmount", "21") + "</Row>"
                + "</fields><ocrfields/><imageinf/></imagedata>";
            // The stream starts at position 0, so it can be read as soon as it is returned.
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        internal static Stream Image()
        {
            MemoryStream image = new MemoryStream();
            // A blank 300x400 bitmap saved as PNG is enough for the editor to show a page.
            using (Bitmap page = new Bitmap(300, 400))
                page.Save(image, ImageFormat.Png);
            // Rewinds after the save, which leaves the stream positioned at its end.
            image.Position = 0;
            return image;
        }

        [Fact]
        public void ShowsTheOcrFieldsAndSavesTheEditedOnes()
        {
            using (Editor editor = new Editor())
            {
                editor.SetDocument(Image(), Invoice("121"));
                Assert.Equal("F-12", editor.Number.Text);
                Assert.Equal("21", editor.Vat1.Text);

                editor.Type(editor.Number, "F-13");
                MemoryStream saved = new MemoryStream();
                // SaveMetaData reports success as a bool, and the stream is read back through
                // SemanticRegionCollection to find the edited field.
                Assert.True(editor.SaveMetaData(saved));
                saved.Position = 0;
                Assert.Equal("F-13", new SemanticRegionCollection(saved).FindByName("InvoiceNumber").Value);
            }
        }

        [Fact]
        public void AWrongTotalGetsTheComputedOneAsSuggestion()
        {
            using (Editor editor = new Editor())
            {
                editor.SetDocument(Image(), Invoice("150"));
                // Net 100 plus VAT 21 gives 121, which replaces the OCR value of 150; only the
                // part before '.' is compared, so decimals in the formatting do not matter.
                Assert.Equal("121", editor.Total.Text.Split('.')[0]);
                Assert.Equal(editor.BGColorSuggestedField, editor.Total.BackColor);
            }
        }

        // A total typed with the digit keys above the letters is the user's own, so the computed
        // suggestion no longer replaces it.
        [Fact]
        public void ATotalTypedWithTheDigitKeysKeepsItsValue()
        {
            using (Editor editor = new Editor())
            {
                editor.SetDocument(Image(), Invoice("121"));
                editor.Press(editor.Total, Keys.D1);
                // With the invoice at 121, typing 150 leaves a total that differs from the
                // computed one, and after the D1 press the test expects 150 to survive validation.
                editor.Type(editor.Total, "150");
                Assert.Equal("150", editor.Total.Text.Split('.')[0]);
            }
        }
    }
}
