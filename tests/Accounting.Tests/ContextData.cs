/*
 * Builds a fresh accounting context of one company and one third party, used by every accounting
 * test. It creates eleven accounts, three links from the third party to accounts, three tax
 * accounts, two entity rows and two LstArchivos rows naming the two parties. Each call returns a
 * new, independent data set, so tests can add rows or let lookups write ranks without affecting
 * each other.
 */
using System.Data;
using Elredor.ContamaticaUtils.Data;

namespace Accounting.Tests
{
    /// <summary>
    /// Accounting context of a company (A22222222) with one customer/supplier (B11111111).
    /// </summary>
    internal static class ContextData
    {
        internal const string Company = "A22222222";
        internal const string ThirdParty = "B11111111";

        internal static InvoiceContextData Create()
        {
            InvoiceContextData data = new InvoiceContextData();
            foreach (string code in new[] { "430000001", "430000002", "400000001", "410000002", "400000009", "700000000", "477000021", "477000010", "475100015", "472000021", "709300000" })
                AddAccount(data, code, Elredor.ContamaticaUtils.EntliPlanCta.TIPOEPIASO.iva);
            // Only these three accounts are linked to the third party; 430000002 and 400000009
            // stay unlinked, and the ranking assertions rely on that difference.
            AddLink(data, ThirdParty, "430000001");
            AddLink(data, ThirdParty, "400000001");
            AddLink(data, ThirdParty, "410000002");
            // 472000021 is an account here but has no tax row; one test adds that row itself to
            // get two VAT accounts at rate 21.
            AddTaxAccount(data, "477000021", 1, 21);
            AddTaxAccount(data, "477000010", 1, 10);
            AddTaxAccount(data, "475100015", 2, 15);
            InvoiceContextData.ENTIDADRow owner = data.ENTIDAD.NewENTIDADRow();
            owner.NIF = Company;
            // ESTITULAR is 1 for the company and 0 for the third party.
            owner.ESTITULAR = 1;
            owner.IDEJERCICIO = 2024;
            data.ENTIDAD.AddENTIDADRow(owner);
            InvoiceContextData.ENTIDADRow third = data.ENTIDAD.NewENTIDADRow();
            third.NIF = ThirdParty;
            third.ESTITULAR = 0;
            third.IDEJERCICIO = 2024;
            data.ENTIDAD.AddENTIDADRow(third);
            InvoiceContextData.LstArchivosRow file = data.LstArchivos.NewLstArchivosRow();
            // The type 1 row carries the company's id in VALOR_PARAMETRO, and the type 2 row
            // carries the third party's id in COD_OPCONTRA.
            file.TipoArchivo = 1;
            file.VALOR_PARAMETRO = Company;
            data.LstArchivos.AddLstArchivosRow(file);
            file = data.LstArchivos.NewLstArchivosRow();
            file.TipoArchivo = 2;
            file.COD_OPCONTRA = ThirdParty;
            data.LstArchivos.AddLstArchivosRow(file);
            return data;
        }

        private static void AddAccount(InvoiceContextData data, string code, Elredor.ContamaticaUtils.EntliPlanCta.TIPOEPIASO heading)
        {
            InvoiceContextData.SUBCTARow row = data.SUBCTA.NewSUBCTARow();
            row.CODIGO = code;
            // The three code columns get the same value, so a lookup by any of them finds the same
            // row.
            row.CODIGOSUBCUENTA = code;
            row.COD_SUBCTA = code;
            row.TIPO_EPIGRAFE = (int)heading;
            data.SUBCTA.AddSUBCTARow(row);
        }

        private static void AddLink(InvoiceContextData data, string nif, string code)
        {
            InvoiceContextData.SUBCTA_ENTIDADRow row = data.SUBCTA_ENTIDAD.NewSUBCTA_ENTIDADRow();
            row.CODIGOENTIDAD = nif;
            row.CODIGOSUBCTA = code;
            // NIF and CUENTA are set by column name to the same values as CODIGOENTIDAD and
            // CODIGOSUBCTA.
            row["NIF"] = nif;
            row["CUENTA"] = code;
            row.INCLUIRSUGERENCIA = "S";
            data.SUBCTA_ENTIDAD.AddSUBCTA_ENTIDADRow(row);
        }

        private static void AddTaxAccount(InvoiceContextData data, string code, int kind, decimal rate)
        {
            InvoiceContextData.SUBCTAIMPUESTORow row = data.SUBCTAIMPUESTO.NewSUBCTAIMPUESTORow();
            row.CODIGO = code;
            // Create uses kind 1 for the VAT accounts and kind 2 for the withholding account; the
            // rate is a percentage, such as 21.
            row.TIPOIMPOSITIVO = kind;
            row.PORCENTAJEIMPUESTO = rate;
            data.SUBCTAIMPUESTO.AddSUBCTAIMPUESTORow(row);
        }
    }
}
