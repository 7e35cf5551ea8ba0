/*
 * Checks how AccountingExpert picks and ranks accounts from the context that ContextData.Create
 * builds. It covers third-party accounts by invoice type, VAT and withholding accounts by rate and
 * kind, income and expense accounts by group prefix, and entity lookups by role. Every test builds
 * its own context, because a lookup can write rank values into context.SUBCTA and a test may add
 * rows. Results come back as DataViews, which are read through Codes.
 */
using System.Data;
using System.Linq;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Xunit;

namespace Accounting.Tests
{
    public class AccountingExpertTests
    {
        /// <summary>
        /// Reads CODIGO from each row in the view's own order. Assertions that depend on ranking
        /// compare this order directly, while those that only check membership sort it first with
        /// OrderBy.
        /// </summary>
        private static string[] Codes(DataView view)
        {
            return view.Cast<DataRowView>().Select(r => (string)r["CODIGO"]).ToArray();
        }

        [Fact]
        public void VendorAccountsRankTheLinkedOnesFirst()
        {
            AccountingExpert expert = new AccountingExpert(ContextData.Create());

            // ThirdParty is linked in ContextData to 430000001, 400000001 and 410000002, so both
            // calls rank linked accounts above the unlinked ones of the same kind.
            string[] received = Codes(expert.getCuentaTercero(ContextData.ThirdParty, AccountingExpert.InvoiceType.recibida));
            string[] issued = Codes(expert.getCuentaTercero(ContextData.ThirdParty, AccountingExpert.InvoiceType.emitida));

            // Two linked supplier accounts share rank 20000; the unlinked one keeps 200000.
            Assert.Equal(3, received.Length);
            // The two linked supplier accounts tie on rank, so their relative order is not fixed;
            // sorting the first two makes the check independent of it, while the unlinked account
            // must still come third.
            Assert.Equal(new[] { "400000001", "410000002" }, received.Take(2).OrderBy(c => c));
            Assert.Equal("400000009", received[2]);
            // A single linked customer account gets 100000, ahead of the other customer account.
            Assert.Equal(new[] { "430000001", "430000002" }, issued);
            // With no invoice type, all three linked accounts come first.
            Assert.Equal(new[] { "400000001", "410000002", "430000001" }, Codes(expert.getCuentaTercero(ContextData.ThirdParty, AccountingExpert.InvoiceType.non_defined)).Take(3).OrderBy(c => c));
        }

        [Fact]
        public void TaxAccountsFollowTheRateAndKind()
        {
            AccountingExpert expert = new AccountingExpert(ContextData.Create());

            // 477000010 is the only kind 1 tax account at rate 10 and 475100015 the only kind 2
            // account at rate 15, so each view holds exactly one row.
            Assert.Equal(new[] { "477000010" }, Codes(expert.getCuentaIVA("430000001", 10, AccountingExpert.InvoiceType.emitida)));
            Assert.Equal(new[] { "475100015" }, Codes(expert.getCuentaRetencion("430000001", 15, AccountingExpert.InvoiceType.emitida)));
        }

        [Fact]
        public void TwoVatAccountsAtOneRateAreBothOffered()
        {
            InvoiceContextData context = ContextData.Create();
            // The new row is a second kind 1 account at rate 21, beside 477000021 from
            // ContextData; it is added to SUBCTAIMPUESTO before the AccountingExpert is built on
            // the context.
            InvoiceContextData.SUBCTAIMPUESTORow tax = context.SUBCTAIMPUESTO.NewSUBCTAIMPUESTORow();
            tax.CODIGO = "472000021";
            tax.TIPOIMPOSITIVO = 1;
            tax.PORCENTAJEIMPUESTO = 21;
            context.SUBCTAIMPUESTO.AddSUBCTAIMPUESTORow(tax);

            // No SUBCTA_SUBCTA link decides, so the view lists both accounts of the rate.
            Assert.Equal(new[] { "472000021", "477000021" }, Codes(new AccountingExpert(context).getCuentaIVA("430000001", 21, AccountingExpert.InvoiceType.emitida)).OrderBy(c => c));
        }

        [Fact]
        public void IncomeAndExpenseLookupParsesForEveryInvoiceType()
        {
            AccountingExpert expert = new AccountingExpert(ContextData.Create());

            // Only checks that a view comes back for received invoices and for the undefined type,
            // not what it contains.
            Assert.NotNull(expert.getCuentaIngresoGasto("400000001", AccountingExpert.InvoiceType.recibida));
            Assert.NotNull(expert.getCuentaIngresoGasto("400000001", AccountingExpert.InvoiceType.non_defined));
        }

        [Fact]
        public void IncomeAndExpenseAccountsAreThoseStartingWithAListedGroup()
        {
            AccountingExpert expert = new AccountingExpert(ContextData.Create());

            // Received invoices list the groups 60, 70, 32 and 322: both 70 accounts qualify.
            Assert.Equal(new[] { "700000000", "709300000" }, Codes(expert.getCuentaIngresoGasto("400000001", AccountingExpert.InvoiceType.recibida)).OrderBy(c => c));
        }

        [Fact]
        public void IncomeAndExpenseRankingBoostsOnlyTheListedGroups()
        {
            InvoiceContextData context = ContextData.Create();
            // The returned view is discarded. The assertion reads the ranks this call wrote into
            // the same context's SUBCTA table, so the context must be kept rather than created
            // again.
            new AccountingExpert(context).getCuentaIngresoGasto("430000001", AccountingExpert.InvoiceType.emitida);

            // Issued invoices list 7093 but not 70, so 700000000 keeps the neutral rank.
            Assert.Equal(new[] { "709300000" }, context.SUBCTA.Select("ORDENSUGERENCIA < 200000").Select(r => (string)r["CODIGO"]));
        }

        [Fact]
        public void EntityAccountsAreFoundByRole()
        {
            AccountingExpert expert = new AccountingExpert(ContextData.Create());

            // ThirdParty has linked customer and supplier accounts, so it is found in both roles;
            // C33333333 has neither an entity row nor a link.
            Assert.True(expert.ExistsAccountEntity(ContextData.ThirdParty, AccountingExpert.TerceroType.emisor));
            Assert.True(expert.ExistsAccountEntity(ContextData.ThirdParty, AccountingExpert.TerceroType.receptor));
            Assert.False(expert.ExistsAccountEntity("C33333333", AccountingExpert.TerceroType.emisor));
        }

        [Fact]
        public void NewAccountOfAnEntityIsSuggestedForIt()
        {
            InvoiceContextData context = ContextData.Create();
            AccountingExpert expert = new AccountingExpert(context);
            // Both rows are created but never added to their tables before AddAccount receives
            // them.
            InvoiceContextData.SUBCTARow account = context.SUBCTA.NewSUBCTARow();
            account.CODIGO = "400000077";
            InvoiceContextData.ENTIDADRow entity = context.ENTIDAD.NewENTIDADRow();
            entity.NIF = "C33333333";

            // After the call the entity is flagged as a supplier, and the new account becomes the
            // first suggestion for its NIF on received invoices, ahead of any other account.
            expert.AddAccount(account, entity);

            Assert.Equal("S", entity.ESPROVEEDOR);
            Assert.Equal("400000077", Codes(expert.getCuentaTercero("C33333333", AccountingExpert.InvoiceType.recibida))[0]);
        }
    }
}
