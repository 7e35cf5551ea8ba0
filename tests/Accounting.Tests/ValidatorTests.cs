/*
 * Tests the invoice field collection and three validators: the metadata validator (amount
 * arithmetic and tax-id checks), the Alritra validator (operation type) and the accounting
 * validator (entered accounts against AccountingExpert's suggestions). Invoices.Create takes a
 * total and groups of base, rate and amount, optionally followed by withholding rate and amount.
 * ContextData supplies the accounting context. Amounts are compared as strings.
 */
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Xunit;

namespace Accounting.Tests
{
    public class ValidatorTests
    {
        public ValidatorTests()
        {
            // xUnit creates a new instance for each test, so every test runs with the invariant
            // culture; amounts such as "1280" and "210" are then parsed and written the same way
            // on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void SemanticFieldsAreReadByNameAndRowAndFieldsCanBeAdded()
        {
            // Worked numbers: a base of 1000 at 21 gives 210 VAT, and a 15 withholding on it gives
            // 150. The total is 1000 + 210 - 150 = 1060.
            SemanticRegionCollection fields = Invoices.Create("1060", new[] { "1000", "21", "210", "15", "150" });

            Assert.Equal("F-12", fields.FindField(SemanticRegionCollection.InvoiceFields.InvoiceNumber).Value);
            Assert.Equal("21", fields.FindField(SemanticRegionCollection.InvoiceFields.VatRate, 1).Value);
            // AddField makes the field reachable through FindField and also appends exactly one
            // Field node with that name to IndexFields.
            FieldInfo added = fields.AddField("InvoiceSerial", "A", new System.Drawing.Rectangle(1, 2, 3, 4));
            Assert.Same(added, fields.FindField(SemanticRegionCollection.InvoiceFields.InvoiceSerial));
            Assert.Equal(1, fields.IndexFields.SelectNodes("Field[Name='InvoiceSerial']").Count);
            // The other names callers give to the vendor's id and the withholding amount.
            Assert.Equal(ContextData.ThirdParty, fields.FindField(SemanticRegionCollection.InvoiceFields.VendorVATID).Value);
            Assert.Equal(ContextData.Company, fields.FindField(SemanticRegionCollection.InvoiceFields.VATIDReceiptParty).Value);
            Assert.Equal("150", fields.FindField(SemanticRegionCollection.InvoiceFields.Retention, 1).Value);
        }

        [Fact]
        public void FieldNamesWithUnderscoresKeepTheirWholeNameAndTheirRow()
        {
            string name;
            int row;
            // The trailing _2 is taken as the row, and everything before it, inner underscores
            // included, as the name; GetIndexFieldName rebuilds the same string from the two
            // parts.
            FieldInfo.GetRealFieldName("Receipt_000_ReceiptNumber_2", out name, out row);

            Assert.Equal("Receipt_000_ReceiptNumber", name);
            Assert.Equal(2, row);
            Assert.Equal("Receipt_000_ReceiptNumber_2", FieldInfo.GetIndexFieldName(name, row));
        }

        [Fact]
        public void MetadataValidatorAcceptsABalancedInvoiceAndSuggestsTheTotalOfAnUnbalancedOne()
        {
            ContamaticaUserProfileOptions options = new ContamaticaUserProfileOptions();
            string[] group1 = { "1000", "21", "210", "15", "150" };
            string[] group2 = { "200", "10", "20" };

            // Group 1 totals 1060, as above, and group 2 totals 200 + 20 = 220, so 1280 balances;
            // 1430 is off by 150.
            ValidationResult balanced = InvoiceMetatadaValidator.Validate(Invoices.Create("1280", group1, group2), null, options);
            ValidationResult unbalanced = InvoiceMetatadaValidator.Validate(Invoices.Create("1430", group1, group2), null, options);

            Assert.True(balanced.AllRight);
            Assert.Empty(balanced.ErrorList);
            Assert.Equal(90, balanced.MinConfidence);
            Assert.False(unbalanced.AllRight);
            ValidationResult.Error error = Assert.Single(unbalanced.ErrorList);
            Assert.Equal(ValidationResult.ErrorType.GenericWrongField, error.Type);
            Assert.Equal(new[] { "TotalAmount" }, error.RelatedFields);
            // The suggested total is the computed 1280, not the entered 1430.
            Assert.Equal("1280", unbalanced.SuggestedValues["TotalAmount"]);
        }

        [Fact]
        public void MetadataValidatorReportsAVatAmountThatIsNotBaseTimesRate()
        {
            // A base of 1000 at 21 gives 210, not 250. The errors come in the order VatAmount_1,
            // then TotalAmount.
            ValidationResult result = InvoiceMetatadaValidator.Validate(Invoices.Create("1250", new[] { "1000", "21", "250" }), null, new ContamaticaUserProfileOptions());

            Assert.Equal(new[] { "VatAmount_1", "TotalAmount" }, result.ErrorList.Select(e => e.RelatedFields[0]));
            Assert.Equal("210", result.SuggestedValues["VatAmount_1"]);
        }

        [Theory]
        [InlineData("12345678Z", true, true)]
        [InlineData("12345678A", true, false)]
        [InlineData("X1234567L", true, true)]
        [InlineData("B11111111", true, false)]
        [InlineData("A58818501", true, true)]
        [InlineData("1234", false, false)]
        public void TaxIdentifiersAreCheckedByFormAndControlCharacter(string cif, bool valid, bool strictly)
        {
            // "1234" fails both checks. 12345678A and B11111111 pass the form check but not the
            // strict one, and the other three pass both.
            Assert.Equal(valid, InvoiceMetatadaValidator.ValidateCIF(cif));
            Assert.Equal(strictly, InvoiceMetatadaValidator.ValidateCIFStrictly(cif));
        }

        [Fact]
        public void AlritraValidatorSuggestsTheSimplifiedRegimeOperationTypeForASimplifiedPeriod()
        {
            DataTable values = new DataTable();
            // The values row passed to the validator has only these six columns, all left empty.
            foreach (string c in new[] { "TIPOINGRESO", "REGTERAPLICABLEINGRESO", "TIPOOPERACIONINGRESO", "CLAVEOPERACIONINGRESO", "PORCENTAJERETGARANTIA", "IMPORTERETGARANTIA" })
                values.Columns.Add(c);
            InvoiceFiscalContextData fiscal = new InvoiceFiscalContextData();
            DataRow period = fiscal.PERIODO_ENTIDAD.NewRow();
            // The period row is never added to its table; only its tipo of 2 is set, and the test
            // treats that as a simplified period.
            period["tipo"] = 2;
            InvoiceFiscalContextData.ENTIDAD_ALRITRARow customer = fiscal.ENTIDAD_ALRITRA.NewENTIDAD_ALRITRARow();
            customer.NIF = ContextData.ThirdParty;

            // The customer row is likewise left detached from its table, and the invoice is
            // validated as issued.
            ValidationResult result = InvoiceAlritraValidator.Validate(period, Invoices.Create("1210", new[] { "1000", "21", "210" }), values.Rows.Add(), customer, AccountingExpert.InvoiceType.emitida);

            // The simplified regime's code for sales, as 2310 is for purchases (the general regime's are 1210 and 2210).
            Assert.Equal("1310", result.SuggestedValues["TIPOOPERACIONINGRESO"]);
        }

        /// <summary>
        /// Builds one total entry, one base entry and one VAT entry. The last two use BI_Id 0,
        /// which the validator reports as row 1 of the invoice's tax groups, for example
        /// CuentaIva_1.
        /// </summary>
        private static InvoiceEntries Entries(string total, string net, string vat)
        {
            InvoiceEntries entries = new InvoiceEntries();
            InvoiceEntries.SUBCUENTATOTALRow totalRow = entries.SUBCUENTATOTAL.NewSUBCUENTATOTALRow();
            totalRow.COD_SUBCTA = total;
            entries.SUBCUENTATOTAL.AddSUBCUENTATOTALRow(totalRow);
            InvoiceEntries.SUBCUENTABASEIMPONIBLERow netRow = entries.SUBCUENTABASEIMPONIBLE.NewSUBCUENTABASEIMPONIBLERow();
            netRow.COD_SUBCTA = net;
            netRow.BI_Id = 0;
            entries.SUBCUENTABASEIMPONIBLE.AddSUBCUENTABASEIMPONIBLERow(netRow);
            InvoiceEntries.SUBCUENTAIVARow vatRow = entries.SUBCUENTAIVA.NewSUBCUENTAIVARow();
            vatRow.COD_SUBCTA = vat;
            vatRow.BI_Id = 0;
            entries.SUBCUENTAIVA.AddSUBCUENTAIVARow(vatRow);
            return entries;
        }

        [Fact]
        public void AccountingValidatorAcceptsTheSuggestedAccountsAndReportsAWrongVatAccount()
        {
            InvoiceContextData context = ContextData.Create();
            AccountingExpert expert = new AccountingExpert(context);
            DataRow vendor = context.ENTIDAD.Select("NIF = '" + ContextData.ThirdParty + "'")[0];
            SemanticRegionCollection fields = Invoices.Create("1210", new[] { "1000", "21", "210" });

            // 430000001 is the third party's linked customer account, 709300000 is in a group
            // listed for issued invoices, and 477000021 is the rate 21 VAT account. The second run
            // swaps in the rate 10 account.
            ValidationResult right = InvoiceAccountingValidator.Validate(fields, context, Entries("430000001", "709300000", "477000021"), vendor, AccountingExpert.InvoiceType.emitida, expert);
            ValidationResult wrong = InvoiceAccountingValidator.Validate(fields, context, Entries("430000001", "709300000", "477000010"), vendor, AccountingExpert.InvoiceType.emitida, expert);

            Assert.True(right.AllRight);
            Assert.Empty(right.ErrorList);
            ValidationResult.Error error = Assert.Single(wrong.ErrorList);
            Assert.Equal(ValidationResult.ErrorType.AccountWrong, error.Type);
            Assert.Equal("CuentaIva_1", error.RelatedFields[0]);
            // The suggestion is the rate 21 account, under the row 1 field name that stands for
            // BI_Id 0.
            Assert.Equal("477000021", wrong.SuggestedValues["CuentaIva_1"]);
        }

        [Fact]
        public void AccountingValidatorReportsAnAccountEnteredForATaxGroupTheInvoiceLacks()
        {
            InvoiceContextData context = ContextData.Create();
            AccountingExpert expert = new AccountingExpert(context);
            DataRow vendor = context.ENTIDAD.Select("NIF = '" + ContextData.ThirdParty + "'")[0];
            SemanticRegionCollection fields = Invoices.Create("1210", new[] { "1000", "21", "210" });
            InvoiceEntries entries = Entries("430000001", "709300000", "477000021");
            // A second base entry with BI_Id 1 maps to row 2, but the invoice has only one tax
            // group. The only error is therefore MissingTaxs on CuentaBaseImponible_2, while the
            // row 1 accounts still pass.
            InvoiceEntries.SUBCUENTABASEIMPONIBLERow second = entries.SUBCUENTABASEIMPONIBLE.NewSUBCUENTABASEIMPONIBLERow();
            second.COD_SUBCTA = "709300000";
            second.BI_Id = 1;
            entries.SUBCUENTABASEIMPONIBLE.AddSUBCUENTABASEIMPONIBLERow(second);

            ValidationResult result = InvoiceAccountingValidator.Validate(fields, context, entries, vendor, AccountingExpert.InvoiceType.emitida, expert);

            ValidationResult.Error error = Assert.Single(result.ErrorList);
            Assert.Equal(ValidationResult.ErrorType.MissingTaxs, error.Type);
            Assert.Equal("CuentaBaseImponible_2", error.RelatedFields[0]);
        }
    }
}
