/*
 * Runs AccountingEntryGenerator.GenerateEntriesContamatica on the ContextData fixture and an
 * invoice the company issues, then checks the entry XML it writes: which AGRUPACION groups appear,
 * the APUNTE type and COD_SUBCTA of each line, and the TipoOperacion and FECHA_OP attributes. The
 * withholding's base passed to Metadata decides whether the withholding joins the 1000 output tax
 * or forms a third group. Book-account and Contamatica streams, when given, override the suggested
 * accounts and the operation data.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Xunit;

namespace Accounting.Tests
{
    public class AccountingEntryGeneratorTests
    {
        /// <summary>An invoice the company issues to ContextData.ThirdParty.</summary>
        private static Stream Metadata(string withheldBase)
        {
            string xml = "<accountingMetadata>"
                + "<invoice><date>2024-03-15</date><concept>Servicios</concept><documentNumber>F-12</documentNumber><serie>A</serie>"
                + "<totalAmount>1280</totalAmount><vendorVATID>" + ContextData.Company + "</vendorVATID><recipientVATID>" + ContextData.ThirdParty + "</recipientVATID></invoice>"
                + "<taxOutput><tax><TaxableBase>1000</TaxableBase><TaxRate>21</TaxRate><TaxAmount>210</TaxAmount></tax>"
                + "<tax><TaxableBase>200</TaxableBase><TaxRate>10</TaxRate><TaxAmount>20</TaxAmount></tax></taxOutput>"
                + "<taxWithHeld><tax><TaxableBase>" + withheldBase + "</TaxableBase><TaxRate>15</TaxRate><TaxAmount>150</TaxAmount></tax></taxWithHeld>"
                + "</accountingMetadata>";
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        /// <summary>
        /// Each child becomes "name:account", e.g. "APUNTE000:709300000", in document order.
        /// </summary>
        private static string[] Codes(XElement group)
        {
            return group.Elements().Select(e => e.Name.LocalName + ":" + (string)e.Attribute("COD_SUBCTA")).ToArray();
        }

        [Fact]
        public void InvoiceWithTwoVatRatesAndWithholdingBecomesEntryXml()
        {
            MemoryStream output = new MemoryStream();
            // No book accounts, OCR or Contamatica streams are passed, so every account comes from
            // the context's suggestions.
            bool done = new AccountingEntryGenerator().GenerateEntriesContamatica(output, ContextData.Create(), Metadata("1000"), null, null, null);

            Assert.True(done);
            output.Position = 0;
            XElement entries = XElement.Load(output);
            XElement[] groups = entries.Elements("AGRUPACION").ToArray();
            Assert.Equal(2, groups.Length);
            // A withholding on base 1000 matches the first tax, so its 333 line sits in group 0
            // and only two groups exist.
            Assert.Equal(new[] { "APUNTE000:709300000", "APUNTE111:477000021", "APUNTE333:475100015" }, Codes(groups[0]));
            Assert.Equal(new[] { "APUNTE000:709300000", "APUNTE111:477000010" }, Codes(groups[1]));
            Assert.Equal(new[] { "0", "1" }, groups.Select(g => (string)g.Attribute("ORIGEN")));
            Assert.Equal(new[] { "APUNTE444:430000001" }, Codes(entries.Element("APUNTES")));
            Assert.Equal("17", (string)entries.Attribute("TipoOperacion"));
        }

        [Fact]
        public void VatLineTakesOneOfTheAccountsOfItsRate()
        {
            InvoiceContextData context = ContextData.Create();
            // Adds a second 21% VAT account next to the fixture's one.
            context.SUBCTAIMPUESTO.Rows.Add("472000021", 1, 21m);
            MemoryStream output = new MemoryStream();
            new AccountingEntryGenerator().GenerateEntriesContamatica(output, context, Metadata("1000"), null, null, null);

            output.Position = 0;
            // Both 21% accounts are offered alike, so either may be taken, but no account outside them.
            Assert.Contains(Codes(XElement.Load(output).Element("AGRUPACION"))[1], new[] { "APUNTE111:477000021", "APUNTE111:472000021" });
        }

        [Fact]
        public void WithholdingOnABaseOfItsOwnGoesToAWithholdingAccount()
        {
            MemoryStream output = new MemoryStream();
            new AccountingEntryGenerator().GenerateEntriesContamatica(output, ContextData.Create(), Metadata("500"), null, null, null);

            output.Position = 0;
            // A withholding on base 500 matches neither tax, so it forms the third group, index 2.
            Assert.Contains("APUNTE333:475100015", Codes(XElement.Load(output).Elements("AGRUPACION").ElementAt(2)));
        }

        [Fact]
        public void ContamaticaEntryWithoutDatesGivesItsOperationType()
        {
            string contamatica = "<EntriesDS><ASIENTO><TIPOBIEN>1</TIPOBIEN><TIPOOPERACION>3</TIPOOPERACION><INCL_347_349>0</INCL_347_349><INCL_340>1</INCL_340></ASIENTO></EntriesDS>";
            MemoryStream output = new MemoryStream();
            // The Contamatica entry gives TIPOOPERACION but no dates, so FECHA_OP comes out empty.
            new AccountingEntryGenerator().GenerateEntriesContamatica(output, ContextData.Create(), Metadata("1000"), null, null, new MemoryStream(Encoding.UTF8.GetBytes(contamatica)));

            output.Position = 0;
            XElement entries = XElement.Load(output);
            Assert.Equal("3", (string)entries.Attribute("TipoOperacion"));
            Assert.Equal(string.Empty, (string)entries.Attribute("FECHA_OP"));
        }

        [Fact]
        public void ThirdPartyAccountsOfGroup4SuitTheirInvoiceType()
        {
            // A 430 account suits an issued invoice and a 410 account a received one.
            Assert.True(AccountingEntryGenerator.checkNaturalezaTerceroCuentaCoherente("430000001", AccountingExpert.InvoiceType.emitida));
            Assert.True(AccountingEntryGenerator.checkNaturalezaTerceroCuentaCoherente("410000002", AccountingExpert.InvoiceType.recibida));
        }

        [Fact]
        public void BookAccountsGivenForTheEntryTakeThePlaceOfTheSuggestions()
        {
            // TIPO_APUNTE 4 takes the total line, 0 the VAT line and 1 the base line, as the
            // assertions below check; contraCta gives the withholding account.
            string book = "<NewDataSet>"
                + "<asientoCpto><TIPO_APUNTE>4</TIPO_APUNTE><COD_SUBCTA>430000002</COD_SUBCTA><IDSUBCTA>5</IDSUBCTA>"
                + "<TipoBien>1</TipoBien><TipoOperacion>3</TipoOperacion><INCL_347_349>0</INCL_347_349><INCL_340>1</INCL_340><FECHA_OP/><FECHA_EX/></asientoCpto>"
                + "<asientoCpto><TIPO_APUNTE>0</TIPO_APUNTE><COD_SUBCTA>477000099</COD_SUBCTA><IDSUBCTA>6</IDSUBCTA></asientoCpto>"
                + "<asientoCpto><TIPO_APUNTE>1</TIPO_APUNTE><COD_SUBCTA>705000000</COD_SUBCTA><IDSUBCTA>7</IDSUBCTA></asientoCpto>"
                + "<contraCta><COD_SUBCTA>473000000</COD_SUBCTA><IDSUBCTA>8</IDSUBCTA></contraCta>"
                + "</NewDataSet>";
            MemoryStream output = new MemoryStream();
            // The withholding's base (500) matches no output tax, so it forms a group of its own, on the contraCta account.
            new AccountingEntryGenerator().GenerateEntriesContamatica(output, ContextData.Create(), Metadata("500"),
                new MemoryStream(Encoding.UTF8.GetBytes(book)), null, null);

            output.Position = 0;
            XElement entries = XElement.Load(output);
            XElement[] groups = entries.Elements("AGRUPACION").ToArray();
            // Two tax groups plus the own-base withholding group.
            Assert.Equal(3, groups.Length);
            Assert.Equal(new[] { "APUNTE000:705000000", "APUNTE111:477000099" }, Codes(groups[0]));
            Assert.Contains("APUNTE333:473000000", Codes(groups[2]));
            Assert.Equal(new[] { "APUNTE444:430000002" }, Codes(entries.Element("APUNTES")));
            Assert.Equal("3", (string)entries.Attribute("TipoOperacion"));
        }
    }
}
