using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Elredor.ContamaticaUtils.Data;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Xunit;

namespace BusinessRules.Tests
{
    /// <summary>Book accounts and the entry lines of a document through AccountingExpertBR, as ContamaticaBR stores them.</summary>
    public class AccountingTests : IDisposable
    {
        readonly int period = new Random().Next(100000, 900000);
        readonly string document_guid = Guid.NewGuid().ToString();

        public void Dispose()
        {
            Database.Execute("DELETE FROM SUBCTA WHERE IDEJERCICIO = ?", period);
            Database.Execute("DELETE FROM ASIENTO_DOCUMENTO WHERE ID_DOCUMENTO = ?", document_guid);
        }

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
                Assert.True(expert.GenerateBookAccounts(context, period));
                Assert.True(expert.ExistAccount("6000000", period));
                Assert.False(expert.ExistAccount("6000000", period + 1));
            }
            Assert.Equal(2L, Convert.ToInt64(Database.Query("SELECT COUNT(*) FROM SUBCTA WHERE IDEJERCICIO = ?", period).Rows[0][0]));
        }

        [Fact]
        public void UpdateEntries_StoresBalancedLinesWithTheMetadataAmounts_ReplacingTheOldOnes()
        {
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, document_guid, "cabinet", "master", "user", 1, "factura", DateTime.Today);
            string entries = "<ASIENTOS><AGRUPACION ORIGEN=\"1\"><APUNTE000 COD_SUBCTA=\"4000001\"/><APUNTE111 COD_SUBCTA=\"6000000\"/><APUNTE222 COD_SUBCTA=\"4720021\"/></AGRUPACION></ASIENTOS>";
            string metadata = "<metadata><invoice><totalAmount>121.00</totalAmount><taxOutput><tax><TaxableBase>100.00</TaxableBase><TaxRate>21</TaxRate><TaxAmount>21.00</TaxAmount></tax></taxOutput></invoice></metadata>";
            using (AccountingExpertBR expert = new AccountingExpertBR(Database.Parameters, null))
            {
                Assert.True(expert.UpdateEntries(document, Stream(entries), new InvoiceContextData(), Stream(metadata), period, null));
                Assert.True(expert.UpdateEntries(document, Stream(entries), new InvoiceContextData(), Stream(metadata), period, null));
                DataTable lines = expert.GetAccountingEntries(null, new List<string> { document_guid });

                Assert.Equal(3, lines.Rows.Count);
                decimal debit = lines.Rows.Cast<DataRow>().Sum(r => Convert.ToDecimal(r[AccountingExpertBR.AMOUNT_DEBIT_FIELD]));
                decimal credit = lines.Rows.Cast<DataRow>().Sum(r => Convert.ToDecimal(r[AccountingExpertBR.AMOUNT_CREDIT_FIELD]));
                Assert.Equal(121m, debit);
                Assert.Equal(121m, credit);
                Assert.All(lines.Rows.Cast<DataRow>(), r => Assert.Equal(period, Convert.ToInt32(r[CompanyPeriodBR.PERIOD_BD_COL_ID])));
            }
        }

        [Fact]
        public void UpdateDataFromExported_TakesTheInvoiceExportersResult()
        {
            // The Excel exporter (036) answers with Result/ExportState, neither NAVEGADOC_RESULT nor LOG.
            MemoryStream result = Stream("<ExportDataWithoutAccount><Result><ExportState>OK</ExportState></Result></ExportDataWithoutAccount>");

            Assert.True(new ContamaticaBR(null, null, Database.Parameters).UpdateDataFromExported(result, new List<string> { document_guid }));
        }
    }
}
