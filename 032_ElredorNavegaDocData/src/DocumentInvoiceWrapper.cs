/*
 * Reads and writes invoice fields and tax lists held in an accountingMetadata element. Every
 * accessor finds the first accountingMetadata at or below the element it is given, so a whole
 * document, a page's OCR data or the metadata itself all work. Getters then read a named child of
 * its invoice element and return an empty string for anything missing. Setters create the metadata
 * (under page 1's OCR) and the invoice element when they are absent. Tax lists come back as the
 * list element, or as a detached empty one.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The invoice values of a document's accounting metadata (006 AccountingMetaDataSchema:
    /// accountingMetadata with invoice/{date, concept, documentNumber, serie, totalAmount}, the
    /// parties and taxOutput/taxWithHeld lists of tax). Each accessor takes the document or the
    /// metadata itself and looks the value up below it; a setter adds what is missing.
    /// </summary>
    public static class DocumentInvoiceWrapper
    {
        private const string METADATA = "accountingMetadata";
        private const string INVOICE = "invoice";

        /// <summary>
        /// The kind of the invoice is the document's type.
        /// </summary>
        public static DocumentEnums.Type GetInvoiceType(XElement document) { return DocumentWraper.GetType(document); }

        public static string GetInvoiceDate(XElement source) { return Get(source, "date"); }
        public static void SetInvoiceDate(XElement source, string date) { Set(source, "date", date); }
        public static string GetInvoiceNumber(XElement source) { return Get(source, "documentNumber"); }
        public static void SetInvoiceNumber(XElement source, string number) { Set(source, "documentNumber", number); }
        public static string GetInvoiceSerie(XElement source) { return Get(source, "serie"); }
        public static string GetInvoiceTotal(XElement source) { return Get(source, "totalAmount"); }
        public static string GetInvoiceConcepto(XElement source) { return Get(source, "concept"); }
        public static void SetInvoiceConcepto(XElement source, string concept) { Set(source, "concept", concept); }
        /// <summary>
        /// The concepts are joined with a comma and a space, so A and B are stored as "A, B"; an
        /// empty list stores an empty concept.
        /// </summary>
        public static void SetInvoiceConcepto(XElement source, List<string> concepts) { Set(source, "concept", String.Join(", ", concepts)); }

        /// <summary>
        /// These party fields live inside invoice, apart from the Titular and Tercero elements
        /// DocumentWraper keeps at document level.
        /// </summary>
        public static string GetTitularPartyVatId(XElement source) { return Get(source, "titularVATID"); }
        public static void SetTitularPartyVatId(XElement source, string vat_id) { Set(source, "titularVATID", vat_id); }
        public static string GetTitularPartyName(XElement source) { return Get(source, "titularName"); }
        public static void SetTitularPartyName(XElement source, string name) { Set(source, "titularName", name); }
        public static string GetTerceroPartyVatId(XElement source) { return Get(source, "terceroVATID"); }
        public static void SetTerceroPartyVatId(XElement source, string vat_id) { Set(source, "terceroVATID", vat_id); }
        public static string GetTerceroPartyName(XElement source) { return Get(source, "terceroName"); }
        public static void SetTerceroPartyName(XElement source, string name) { Set(source, "terceroName", name); }

        /// <summary>
        /// The list of output taxes (its tax elements), or an empty list.
        /// </summary>
        public static XElement GetTaxesOutputs(XElement source) { return List(source, "taxOutput"); }
        public static XElement GetTaxesWithheld(XElement source) { return List(source, "taxWithHeld"); }

        /// <summary>
        /// These read from one tax element of a list, not from the document; an absent value reads
        /// as an empty string.
        /// </summary>
        public static string GetTaxableBase(XElement tax) { return Value(tax, "TaxableBase"); }
        public static string GetTaxRate(XElement tax) { return Value(tax, "TaxRate"); }
        public static string GetTaxAmount(XElement tax) { return Value(tax, "TaxAmount"); }
        public static string GetTaxRecRate(XElement tax) { return Value(tax, "TaxRateRecargo"); }
        public static string GetTaxRecAmount(XElement tax) { return Value(tax, "TaxAmountRecargo"); }

        private static XElement Metadata(XElement source)
        {
            // DescendantsAndSelf takes the first match in document order, so when several pages
            // carry metadata, the earliest page's is used.
            return source == null ? null : source.DescendantsAndSelf(METADATA).FirstOrDefault();
        }

        private static string Get(XElement source, string name)
        {
            XElement metadata = Metadata(source);
            XElement invoice = metadata == null ? null : metadata.Element(INVOICE);
            return Value(invoice, name);
        }

        private static void Set(XElement source, string name, string value)
        {
            XElement metadata = Metadata(source);
            if (metadata == null)
            {
                // A document without metadata gets it on its first page's OCR data.
                XElement page = DocumentWraper.GetPage(source, 1);
                // The metadata goes directly under OCR, so when OCR was empty,
                // DocumentWraper.GetOCRData returns this element and GetAccountingMetadata still
                // finds it.
                XElement ocr = page.Element(DocumentWraper.XN_OCR);
                if (ocr == null)
                {
                    ocr = new XElement(DocumentWraper.XN_OCR);
                    page.Add(ocr);
                }
                metadata = new XElement(METADATA);
                ocr.Add(metadata);
            }
            XElement invoice = metadata.Element(INVOICE);
            if (invoice == null)
            {
                invoice = new XElement(INVOICE);
                metadata.Add(invoice);
            }
            // A null value is stored as an empty string because SetElementValue with null removes
            // the child instead of clearing it.
            invoice.SetElementValue(name, value ?? String.Empty);
        }

        private static XElement List(XElement source, string name)
        {
            XElement metadata = Metadata(source);
            XElement list = metadata == null ? null : metadata.Element(name);
            // A missing list yields a new element that is not attached to the document, so callers
            // can enumerate it without a null check; anything added to it is not kept.
            return list ?? new XElement(name);
        }

        private static string Value(XElement parent, string name)
        {
            XElement element = parent == null ? null : parent.Element(name);
            // Value joins all text below the element, so a child with nested elements reads as
            // their concatenated text.
            return element == null ? String.Empty : element.Value;
        }
    }
}
