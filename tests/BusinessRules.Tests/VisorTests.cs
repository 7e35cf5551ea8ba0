/*
 * Drives the navigator and thumbnail controls with documents built through DocumentWraper, each
 * with a fresh guid and one page. One test paints two documents with the second named as active,
 * then checks the active guid list, the ActiveDocument property, the selection event and what
 * deletion leaves behind. The other loads a page into a thumbnail and rotates it without the
 * thumbnail ever being painted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Elredor.Controls;
using Elredor.NavegaDoc.Data;
using Xunit;

namespace BusinessRules.Tests
{
    /// <summary>The document navigator (044 xVisor) as the screens fill and select it.</summary>
    public class VisorTests
    {
        /// <summary>
        /// Every call makes a new guid, so two calls give two documents the navigator can tell
        /// apart by guid.
        /// </summary>
        static XElement Document()
        {
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", "user", 1, "doc", DateTime.Today);
            // Page 1 carries a Guid, an empty Image and an OCR element; the thumbnail test loads
            // this page.
            DocumentWraper.AddPage(document, new XElement(DocumentWraper.XN_PAGE, new XElement("Guid", Guid.NewGuid().ToString()), new XElement("Image"), new XElement(DocumentWraper.XN_OCR)));
            return document;
        }

        [Fact]
        public void PaintDocuments_ActivatesTheNamedDocument_AndDeletingItClearsTheSelection()
        {
            List<XElement> documents = new List<XElement> { Document(), Document() };
            string second = DocumentWraper.GetGuid(documents[1]);
            using (xVisor visor = new xVisor())
            {
                List<XElement> selected = new List<XElement>();
                // The handler is attached before painting, so the selection raised while painting
                // is recorded.
                visor.DocumentSelectionChange += (sender, e) => selected.Add(e.document);

                // Naming the second guid makes that document the active one, even though it is not
                // first in the list.
                visor.PaintDocuments(documents, second);

                Assert.Equal(new[] { second }, visor.GetActiveGUIDDocumentList());
                Assert.Same(documents[1], visor.ActiveDocument);
                Assert.Contains(documents[1], selected);

                // Only the second document is selected, so deleting the selection leaves
                // documents[0] and clears both the active list and ActiveDocument.
                visor.DeleteSelectedDocuments();
                Assert.Empty(visor.GetActiveGUIDDocumentList());
                Assert.Null(visor.ActiveDocument);
                Assert.Equal(new[] { documents[0] }, visor.GetAllDocuments());
            }
        }

        [Fact]
        public void RotateImage_TurnsAThumbnailThatWasNeverPainted()
        {
            XElement document = Document();
            using (xThumb thumb = new xThumb())
            {
                thumb.SetImage(DocumentWraper.GetPage(document, 1), document);

                // The check expects the quarter turn to leave the thumbnail wider than it is tall.
                thumb.RotateImage(System.Drawing.RotateFlipType.Rotate90FlipNone);

                Assert.True(thumb.Width > thumb.Height);
            }
        }
    }
}
