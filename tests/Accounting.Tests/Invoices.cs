/*
 * Builds the XML of an invoice's semantic fields in memory and loads it into a
 * SemanticRegionCollection. The header fields are fixed apart from the total. Each string array
 * passed in becomes one Row element whose values fill the tax-base field names in order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Elredor.ContamaticaUtils;

namespace Accounting.Tests
{
    /// <summary>
    /// Semantic fields ("imagedata" XML) of an invoice from ContextData.ThirdParty to the company: one
    /// tax-base group per entry of groups (base, VAT rate, VAT amount, withholding rate, amount).
    /// </summary>
    internal static class Invoices
    {
        private static string Field(string name, string value)
        {
            // The same text goes in Value, OcrValue and ValidatorValue, with a fixed confidence of
            // 90 and a fixed zone, so every source of a field agrees.
            return "<Field><Name>" + name + "</Name><Value>" + value + "</Value><OcrValue>" + value + "</OcrValue><ValidatorValue>" + value
                + "</ValidatorValue><Confidence>90</Confidence><Zone>10 10 50 10</Zone></Field>";
        }

        internal static SemanticRegionCollection Create(string total, params string[][] groups)
        {
            StringBuilder xml = new StringBuilder("<imagedata><fields>");
            xml.Append(Field("InvoiceDate", "15/03/2024")).Append(Field("InvoiceNumber", "F-12")).Append(Field("TotalAmount", total));
            xml.Append(Field("InvoiceVendorVATID", ContextData.ThirdParty)).Append(Field("InvoiceRecipientVATID", ContextData.Company));
            // Values map to these names by position. A group of three, such as 100.00, 21, 21.00,
            // gives only NetAmount, VatRate and VatAmount, and a group longer than five throws
            // IndexOutOfRangeException.
            string[] names = { "NetAmount", "VatRate", "VatAmount", "DiscountRate", "DiscountAmount" };
            foreach (string[] group in groups)
            {
                xml.Append("<Row>");
                for (int i = 0; i < group.Length; i++)
                    xml.Append(Field(names[i], group[i]));
                xml.Append("</Row>");
            }
            xml.Append("</fields><ocrfields/><imageinf/></imagedata>");
            // The XML is encoded as UTF-8 and read from a new MemoryStream.
            return new SemanticRegionCollection(new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString())));
        }
    }
}
