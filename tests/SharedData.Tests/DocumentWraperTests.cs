/*
 * Exercises the static helpers that build and read a document element: the page list, the OCR data
 * of each page, the accounting metadata that holds invoice values, and the defaults that unset
 * state fields read as. Each test creates its own document, so the tests share no state.
 */
using System;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;
using Xunit;

namespace SharedData.Tests
{
    public class DocumentWraperTests
    {
        [Fact]
        public void Pages_AreCountedFromOneAndHoldTheirOCRData()
        {
            // A document made with no cabinet, user or name data starts with zero pages, and
            // asking for the OCR data of a page that does not exist gives null instead of failing.
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.INVOICE, "doc-2", null, null, null, 0, null, DateTime.Now);
            Assert.Equal(0, DocumentWraper.GetPageCount(document));
            Assert.Null(DocumentWraper.GetOCRData(document, 1));

            DocumentWraper.AddPage(document, DocumentPageWrapper.CreatePage("p1", null));
            DocumentWraper.AddPage(document, DocumentPageWrapper.CreatePage("p2", null));
            Assert.Equal(2, DocumentWraper.GetPageCount(document));
            // Pages are numbered from 1 in the order they were added. PAGE_1 and the plain number
            // 2 both address a page, and page 3 is past the two pages, so it reads as null.
            Assert.Equal("p1", DocumentPageWrapper.GetGuid(DocumentWraper.GetPage(document, DocumentEnums.Page.PAGE_1)));
            Assert.Equal("p2", DocumentPageWrapper.GetGuid(DocumentWraper.GetPage(document, 2)));
            Assert.Null(DocumentWraper.GetPage(document, 3));

            // OCR data is set on page 2 alone, so page 1 still reads null. Page 5 is past the page
            // count, so setting it returns false.
            Assert.True(DocumentWraper.SetOCRData(document, 2, new XElement("Factura", new XElement("Numero", "F-7"))));
            Assert.Null(DocumentWraper.GetOCRData(document, 1));
            Assert.Equal("F-7", DocumentWraper.GetOCRData(document, 2).Element("Numero").Value);
            Assert.False(DocumentWraper.SetOCRData(document, 5, new XElement("x")));

            DocumentWraper.CleanAllPages(document);
            Assert.Equal(0, DocumentWraper.GetPageCount(document));
        }

        [Fact]
        public void InvoiceValues_AreKeptInTheAccountingMetadataOfThePageOne()
        {
            XElement document = DocumentWraper.CreateEmptyDocument();
            Assert.Null(DocumentWraper.GetAccountingMetadata(document));

            DocumentInvoiceWrapper.SetInvoiceNumber(document, "F-9");
            // Setting the invoice number is what creates the accounting metadata, which read as
            // null just before.
            XElement metadata = DocumentWraper.GetAccountingMetadata(document);
            Assert.Equal("F-9", DocumentInvoiceWrapper.GetInvoiceNumber(metadata));

            // The tax row is added straight to the returned metadata and is then found through the
            // document, so the returned element is the one the document holds.
            metadata.Add(new XElement("taxOutput", new XElement("tax", new XElement("TaxRate", "21"))));
            XElement tax = DocumentInvoiceWrapper.GetTaxesOutputs(document).Element("tax");
            Assert.Equal("21", DocumentInvoiceWrapper.GetTaxRate(tax));
            // A missing TaxAmount reads as an empty string, and a document without withheld taxes
            // still yields an element, only one with no children.
            Assert.Equal(string.Empty, DocumentInvoiceWrapper.GetTaxAmount(tax));
            Assert.False(DocumentInvoiceWrapper.GetTaxesWithheld(document).HasElements);
        }

        [Fact]
        public void States_MissingOrUnknown_ReadAsTheirDefaults()
        {
            XElement document = DocumentWraper.CreateEmptyDocument();
            Assert.Equal(DocumentEnums.Verified.No, DocumentWraper.GetVerified(document));
            Assert.Equal(DocumentEnums.AccountingStatus.NOT_ASSIGNED, DocumentWraper.GetAccountingStatus(document));
            Assert.Equal(DateTime.MinValue, DocumentWraper.GetDocumentDate(document));

            // Names that differ only in case keep their own value.
            DocumentWraper.SetVerified(document, DocumentEnums.Verified.NO);
            Assert.Equal(DocumentEnums.Verified.NO, DocumentWraper.GetVerified(document));
        }

        [Fact]
        public void ObtenerSoftwareGestionFromGuid_GivesTheNamesCallersCompare()
        {
            // Callers (005, 034) compare the result with these other names of the packages.
            Assert.Equal(NavegaDocEnums.SoftwareGestion.ECA, NavegaDocEnums.ObtenerSoftwareGestionFromGuid(FiscalEnums.GUID_ECA));
            Assert.Equal(NavegaDocEnums.SoftwareGestion.ALRITRA, NavegaDocEnums.ObtenerSoftwareGestionFromGuid(FiscalEnums.GUID_ALRITRA));
            Assert.Equal(NavegaDocEnums.SoftwareGestion.Desconocido, NavegaDocEnums.ObtenerSoftwareGestionFromGuid("other"));
        }
    }
}
