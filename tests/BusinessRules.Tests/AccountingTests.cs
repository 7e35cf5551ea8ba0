/*
 * Runs integration tests of AccountingExpertBR and ContamaticaBR against the shared database
 * reached through Database. Each test instance picks a random period and a new document GUID, and
 * Dispose deletes the SUBCTA and ASIENTO_DOCUMENTO rows keyed by them. The entry test first has
 * AccountingEntryGenerator turn a metadata XML into entries, then stores them through
 * UpdateEntries and reads them back with GetAccountingEntries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Xunit;

namespace BusinessRules.Tests
{
    /// <summary>Book accounts and the entry lines of a document through AccountingExpertBR, as ContamaticaBR stores them.</summary>
    public class AccountingTests : IDisposable
    {
        /// <summary>
        /// The period falls between 100000 and 899999, since the upper bound of Next is exclusive.
        /// It keys the SUBCTA rows that Dispose removes.
        /// </summary>
        readonly int period = new Random().Next(100000, 900000);
        readonly string document_guid = Guid.NewGuid().ToString();

        public void Dispose()
        {
            // xUnit disposes each test's instance, so this cleanup runs after every test,
            // including failed ones.
            Database.Execute("DELETE FROM SUBCTA WHERE IDEJERCICIO = ?", period);
            Database.Execute("DELETE FROM ASIENTO_DOCUMENTO WHERE ID_DOCUMENTO = ?", document_guid);
        }

        /// <summary>
        /// The returned stream is at position 0, so readers start at the beginning of the XML.
        /// </summary>
        static MemoryStream Stream(string xml)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        [Fact]
        public void GenerateBookAccounts_AddsOnlyTheMissingAccountsOfThePeriod()
        {
            InvoiceContextData context = new InvoiceContextData();
            foreach (string code in new[] { "4000001", "6000000" })
            {
                InvoiceContextData.SUBCTARow row = context.SUBCTA.NewSUBCTARow();
                row["COD_SUBCTA"] = code;
                row["DESCRIPCION"] = "Cuenta " + code;
                context.SUBCTA.Rows.Add(row);
            }
            using (AccountingExpertBR expert = new AccountingExpertBR(Database.Parameters, null))
            {
                Assert.True(expert.GenerateBookAccounts(context, period));
                // A second call with the same context must also succeed; the count of 2 checked
                // after the using block shows it added no duplicates.
                Assert.True(expert.GenerateBookAccounts(context, period));
                Assert.True(expert.ExistAccount("6000000", period));
                // An account exists only in the period it was generated for.
                Assert.False(expert.ExistAccount("6000000", period + 1));
            }
            Assert.Equal(2L, Convert.ToInt64(Database.Query("SELECT COUNT(*) FROM SUBCTA WHERE IDEJERCICIO = ?", period).Rows[0][0]));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UpdateEntries_StoresTheGeneratedEntryWithEachAmountOnItsLineAndSide(bool received)
        {
            InvoiceContextData context = new InvoiceContextData();
            InvoiceContextData.LstArchivosRow company = context.LstArchivos.NewLstArchivosRow();
            company.TipoArchivo = 1;
            company.VALOR_PARAMETRO = "A22222222";
            context.LstArchivos.AddLstArchivosRow(company);
            // Worked numbers: 100 base + 21 VAT + 5.20 surcharge - 15 withholding = 111.20 total.
            // A second withholding of 15 on a base of 40 adds 6, so the withholding lines sum to
            // 21.
            string metadata = "<accountingMetadata><invoice><totalAmount>111.20</totalAmount><vendorVATID>" + (received ? "B11111111" : "A22222222")
                + "</vendorVATID><recipientVATID>" + (received ? "A22222222" : "B11111111") + "</recipientVATID></invoice>"
                + "<taxOutput><tax><TaxableBase>100</TaxableBase><TaxRate>21</TaxRate><TaxAmount>21</TaxAmount><TaxRateRecargo>5.2</TaxRateRecargo><TaxAmountRecargo>5.20</TaxAmountRecargo></tax></taxOutput>"
                + "<taxWithHeld><tax><TaxableBase>100</TaxableBase><TaxRate>15</TaxRate><TaxAmount>15</TaxAmount></tax><tax><TaxableBase>40</TaxableBase><TaxRate>15</TaxRate><TaxAmount>6</TaxAmount></tax></taxWithHeld></accountingMetadata>";
            MemoryStream entries = new MemoryStream();
            Assert.True(new AccountingEntryGenerator().GenerateEntriesContamatica(entries, context, Stream(metadata), null, null, null));
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, document_guid, "cabinet", "master", "user", 1, "factura", DateTime.Today);
            using (AccountingExpertBR expert = new AccountingExpertBR(Database.Parameters, null))
            {
                Assert.True(expert.UpdateEntries(document, entries, context, Stream(metadata), period, null));
                DataTable lines = expert.GetAccountingEntries(null, new List<string> { document_guid });

                // Debit minus credit of each kind of line, 000 base, 111 VAT, 222 surcharge, 333 withholding, 444 total;
                // the withholding of a base of its own (40) comes with its base.
                decimal sign = received ? 1m : -1m;
                Assert.Equal(new[] { "000", "000", "111", "222", "333", "333", "444" }, lines.Rows.Cast<DataRow>().Select(r => (string)r["TIPO_APUNTE"]).OrderBy(t => t));
                // Grouping by TIPO_APUNTE and ordering by key lines the sums up with 000, 111,
                // 222, 333 and 444. For example, the 000 lines are the two bases, 100 + 40 = 140.
                Assert.Equal(new[] { 140m, 21m, 5.2m, -21m, -111.2m }.Select(a => a * sign), lines.Rows.Cast<DataRow>().GroupBy(r => (string)r["TIPO_APUNTE"]).OrderBy(g => g.Key)
                    .Select(g => g.Sum(r => Convert.ToDecimal(r[AccountingExpertBR.AMOUNT_DEBIT_FIELD]) - Convert.ToDecimal(r[AccountingExpertBR.AMOUNT_CREDIT_FIELD]))));
            }
        }

        [Fact]
        public void UpdateDataFromExported_TakesTheInvoiceExportersResult()
        {
            // The Excel exporter (036) answers with Result/ExportState, neither NAVEGADOC_RESULT nor LOG.
            MemoryStream result = Stream("<ExportDataWithoutAccount><Result><ExportState>OK</ExportState></Result></ExportDataWithoutAccount>");

            // Only the database parameters are given, with no repository.
            Assert.True(new ContamaticaBR(null, null, Database.Parameters).UpdateDataFromExported(result, new List<string> { document_guid }));
        }
    }
}
