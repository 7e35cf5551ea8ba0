/*
 * Checks that ExportBR.GenerateUniversalInvoiceXML keeps a supplier header field that has a value
 * and drops one that has no value element. The document is parsed from an inline XML string
 * instead of being loaded from a repository, and the output is written to memory, rewound and
 * reloaded to read its labels.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Elredor.NavegaDoc.BusinessRules;
using Xunit;

namespace BusinessRules.Tests
{
    /// <summary>The document export (ExportBR) of documents already loaded.</summary>
    public class ExportTests
    {
        [Fact]
        public void UniversalInvoiceXML_DropsAHeaderFieldWithoutAValue_AndWritesTheOthers()
        {
            // The second Field, labelled Albarán, has a type and a label but no
            // SECTION_HEAD_SUPPLIER_FIELD_VALUE element.
            XElement document = XDocument.Parse(
                "<DOC><SECTION_HEADER><SECTION_HEAD_><SECTION_HEAD_SUPPLIER_HEADER_FIELD_LIST><SECTION_HEAD_SUPPLIER_HEADER_FIELD>" +
                "<Field><SECTION_HEAD_SUPPLIER_FIELD_TYPE>text</SECTION_HEAD_SUPPLIER_FIELD_TYPE><SECTION_HEAD_SUPPLIER_FIELD_LABEL>Pedido</SECTION_HEAD_SUPPLIER_FIELD_LABEL><SECTION_HEAD_SUPPLIER_FIELD_VALUE>P-1</SECTION_HEAD_SUPPLIER_FIELD_VALUE></Field>" +
                "<Field><SECTION_HEAD_SUPPLIER_FIELD_TYPE>text</SECTION_HEAD_SUPPLIER_FIELD_TYPE><SECTION_HEAD_SUPPLIER_FIELD_LABEL>Albarán</SECTION_HEAD_SUPPLIER_FIELD_LABEL></Field>" +
                "</SECTION_HEAD_SUPPLIER_HEADER_FIELD></SECTION_HEAD_SUPPLIER_HEADER_FIELD_LIST></SECTION_HEAD_></SECTION_HEADER></DOC>").Root;
            MemoryStream output = new MemoryStream();

            Assert.True(ExportBR.GenerateUniversalInvoiceXML(new List<XElement> { document }, output));

            // Writing leaves the stream at its end, so it is rewound before XElement.Load reads
            // it.
            output.Position = 0;
            Assert.Equal(new[] { "Pedido" }, XElement.Load(output).Descendants("SECTION_HEAD_SUPPLIER_FIELD_LABEL").Select(e => e.Value));
        }
    }
}
