/*
 * Tests that import fiscal data into TRAZABILIDADDB through ImportFiscalBR and read it back
 * through the company/period and third-party rules. Each instance makes a unique NIF. FiscalData
 * builds a dataset with one software row, one company, one period and optional suppliers, all
 * linked by Company_Id 7. After DoImport the tests read database ids and GUIDs from the dataset
 * rows and query with them. Dispose deletes third parties, periods and then the company found by
 * the NIF, and tests that touch other tables clean those up themselves.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Elredor.ContamaticaUtils.Data;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Xunit;

namespace BusinessRules.Tests
{
    /// <summary>Companies, periods and third parties in TRAZABILIDADDB through CompanyPeriodBR, TerceroBR and ImportFiscalBR.</summary>
    public class CompanyPeriodTests : IDisposable
    {
        /// <summary>
        /// "T" plus nine upper-case hex characters gives a 10-character NIF that is new for each
        /// test.
        /// </summary>
        readonly string nif = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();

        public void Dispose()
        {
            // Third parties and periods are found through a join on Empresa, so they are deleted
            // before the company; deleting Empresa first would leave them unmatched.
            Database.Execute("DELETE t FROM Tercero t JOIN Empresa e ON t.IDEMPRESA = e.Id WHERE e.NIF = ?", nif);
            Database.Execute("DELETE p FROM EjercicioActividad p JOIN Empresa e ON p.GuidEmpresa = e.GuidEmpresa WHERE e.NIF = ?", nif);
            Database.Execute("DELETE FROM Empresa WHERE NIF = ?", nif);
        }

        /// <summary>
        /// Company_Id 7 links the dataset's rows to each other; the company's database id is read
        /// later from Empresa[0].Id.
        /// </summary>
        static ImportDataFiscal FiscalData(string nif, params string[] third_parties)
        {
            ImportDataFiscal data = new ImportDataFiscal();
            ImportDataFiscal.SoftwareFiscalRow software = data.SoftwareFiscal.NewSoftwareFiscalRow();
            // Each call takes a new software GUID and a new Guid_InstanceSWG, so two calls with
            // the same NIF look like two separate software instances.
            software.GUIDSoftware = Guid.NewGuid().ToString();
            data.SoftwareFiscal.AddSoftwareFiscalRow(software);
            ImportDataFiscal.EmpresaRow company = data.Empresa.NewEmpresaRow();
            company.NIF = nif;
            company.Codigo = "1";
            company.Company_Id = 7;
            company.Guid_InstanceSWG = Guid.NewGuid().ToString();
            company.PATHINSWG = "C:\\datos";
            data.Empresa.AddEmpresaRow(company);
            ImportDataFiscal.EjercicioActividadRow period = data.EjercicioActividad.NewEjercicioActividadRow();
            period.Anyo = "2024";
            period.CodActividad = 1;
            period.Company_Id = 7;
            period.DescripcionActividad = "Actividad";
            data.EjercicioActividad.AddEjercicioActividadRow(period);
            // Each NIF given becomes a supplier of the company.
            foreach (string third_party in third_parties)
            {
                ImportDataFiscal.TerceroRow row = data.Tercero.NewTerceroRow();
                row.NIF = third_party;
                row.NOMBRE = "Proveedor " + third_party;
                row.ESPROVEEDOR = true;
                row.Company_Id = 7;
                data.Tercero.AddTerceroRow(row);
            }
            return data;
        }

        [Fact]
        public void FiscalImport_CreatesTheCompanyPeriodAndThirdParties_AndThePeriodIsFiscal()
        {
            ImportDataFiscal data = FiscalData(nif, "B11111111");
            new ImportFiscalBR(Database.Parameters, null).DoImport(data);

            string guid_period = data.EjercicioActividad[0].GuidPeriod;
            // The import writes the period's GUID back onto the dataset row.
            Assert.False(string.IsNullOrEmpty(guid_period));
            using (CompanyPeriodBR br = new CompanyPeriodBR(Database.Parameters, null, null))
            {
                DataRow period = br.GetPeriod(guid_period);
                Assert.NotNull(period);
                // The stored period points at the company's database id.
                Assert.Equal(data.Empresa[0].Id, (int)period[CompanyPeriodBR.COMPANY_BD_COL_ID]);
                Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Fiscal, ContamaticaBR.ObtenerTipoOrigenFromPeriodData(period));
                // GetCompanyPeriod(true) lists periods in a Period table; Single requires exactly
                // one listed entry with this GUID.
                DataRow listed = br.GetCompanyPeriod(true).Tables["Period"].Rows.Cast<DataRow>().Single(r => r["GUID"].ToString() == guid_period);
                // The company/period screen and the filter helpers read these as strings.
                Assert.Equal(period[CompanyPeriodBR.PERIOD_BD_COL_ID].ToString(), (string)listed["period_id"]);
                Assert.Equal(data.Empresa[0].Id.ToString(), (string)listed["company_id"]);
            }
            DataTable third_parties = new TerceroBR(Database.Parameters, null).GetTerceros(data.Empresa[0].Id, TerceroBR.TipoNombreTabla.empresa);
            // The company's own NIF is among its third parties. Sorting puts it first, so the
            // check does not depend on the order of the rows.
            Assert.Equal(new[] { nif, "B11111111" }, third_parties.Rows.Cast<DataRow>().Select(r => r["NIF"].ToString()).OrderBy(n => n == nif ? 0 : 1));
            DataRow supplier = third_parties.Rows.Cast<DataRow>().Single(r => r["NIF"].ToString() == "B11111111");
            // The role flags come back as "S"/"N" strings; ESCLIENTE, never set in the dataset,
            // reads "N".
            Assert.Equal("S", supplier["ESPROVEEDOR"]);
            Assert.Equal("N", supplier["ESCLIENTE"]);
        }

        [Fact]
        public void FiscalImport_GivesEachSoftwareInstanceItsOwnImportId()
        {
            ImportDataFiscal first = FiscalData(nif);
            ImportDataFiscal second = FiscalData(nif);
            new ImportFiscalBR(Database.Parameters, null).DoImport(first);
            // Two imports with the same NIF but different instance GUIDs must get different
            // IdInSWG values and two EMPRESADATAIMPORT rows.
            new ImportFiscalBR(Database.Parameters, null).DoImport(second);

            Assert.NotEqual(first.Empresa[0].IdInSWG, second.Empresa[0].IdInSWG);
            Assert.Equal(2, Database.Query("SELECT * FROM EMPRESADATAIMPORT WHERE GUID_INSTANCESWG IN (?, ?)", first.Empresa[0].Guid_InstanceSWG, second.Empresa[0].Guid_InstanceSWG).Rows.Count);
            // Dispose does not touch EMPRESADATAIMPORT, so its rows are removed here.
            Database.Execute("DELETE FROM EMPRESADATAIMPORT WHERE GUID_INSTANCESWG IN (?, ?)", first.Empresa[0].Guid_InstanceSWG, second.Empresa[0].Guid_InstanceSWG);
        }

        [Fact]
        public void FiscalImport_StoresThePurchaseSettingsOfEachThirdParty()
        {
            ImportDataFiscal data = FiscalData(nif, "B33333333");
            data.SoftwareFiscal[0].GUIDSoftware = NavegaDocEnums.ObtenerSoftwareGestionGuid(NavegaDocEnums.SoftwareGestion.dbcontaplus);
            // The purchase row is tied to the supplier by NIF and Company_Id.
            ImportDataFiscal.DatosComprasRow purchases = data.DatosCompras.NewDatosComprasRow();
            purchases.NIF = "B33333333";
            purchases.Company_Id = 7;
            purchases.TipoGasto = 4;
            purchases.OrigenGasto = 2;
            data.DatosCompras.AddDatosComprasRow(purchases);

            new ImportFiscalBR(Database.Parameters, null).DoImport(data);

            // IDTERCERO is read from the dataset row after the import. The row is deleted before
            // the assertions, so a failing assertion still leaves the table clean.
            DataTable stored = Database.Query("SELECT TIPOGASTO, ORIGENGASTO FROM TABLE_DATOSCOMPRAS WHERE IDTERCERO = ?", data.Tercero[0].IDTERCERO);
            Database.Execute("DELETE FROM TABLE_DATOSCOMPRAS WHERE IDTERCERO = ?", data.Tercero[0].IDTERCERO);
            Assert.Equal(1, stored.Rows.Count);
            Assert.Equal(4, Convert.ToInt32(stored.Rows[0]["TIPOGASTO"]));
            Assert.Equal(2, Convert.ToInt32(stored.Rows[0]["ORIGENGASTO"]));
        }

        [Fact]
        public void EntitiesContext_OfACompany_HoldsItsThirdPartiesForValidation()
        {
            ImportDataFiscal data = FiscalData(nif, "B44444444");
            new ImportFiscalBR(Database.Parameters, null).DoImport(data);
            MemoryStream stream = new MemoryStream();

            // The context is written as XML into the stream, with an ENTIDAD row for the company
            // and one for its supplier.
            Assert.True(new ContamaticaBR(null, null, Database.Parameters).GetEntitiesContextData(data.Empresa[0].Id, TerceroBR.TipoNombreTabla.empresa, stream));

            // Rewinds the stream before ReadXml.
            stream.Seek(0, SeekOrigin.Begin);
            DataSet context = new DataSet();
            context.ReadXml(stream);
            Assert.Equal(new[] { nif, "B44444444" }, context.Tables["ENTIDAD"].Rows.Cast<DataRow>().Select(r => r["NIF"].ToString()).OrderBy(n => n == nif ? 0 : 1));
        }

        [Fact]
        public void ValidationContext_IsCachedUntilCleared()
        {
            ImportDataFiscal data = FiscalData(nif);
            new ImportFiscalBR(Database.Parameters, null).DoImport(data);
            // The period's database id is passed as a string, as the validation-stream and cache
            // calls take it.
            string period_id = data.EjercicioActividad[0].Id.ToString();

            Func<InvoiceContextData> context = () =>
            {
                // Each call builds a fresh stream and dataset, so every read shows what the call
                // returns at that moment.
                MemoryStream stream = new MemoryStream();
                CompanyPeriodBR.SaveValidationStreamFromIdPeriod(Database.Parameters, period_id, stream);
                stream.Seek(0, SeekOrigin.Begin);
                InvoiceContextData result = new InvoiceContextData();
                result.ReadXml(stream);
                return result;
            };
            // At first the context holds only the company's own entity.
            Assert.Single(context().ENTIDAD.Rows);

            DataTable row = new DataTable();
            row.Columns.Add("NIF");
            row.Columns.Add("ESCLIENTE");
            row.Rows.Add("A22222222", "S");
            // A one-row table with only NIF and ESCLIENTE is enough for InsertTercero, which
            // stores A22222222 as a client at period level.
            Assert.True(new TerceroBR(Database.Parameters, null).InsertTercero(row.Rows[0], period_id, TerceroBR.TipoNombreTabla.ejercicio));
            // Still one row: the earlier context is returned from the cache.
            Assert.Single(context().ENTIDAD.Rows);

            CompanyPeriodBR.ClearAccountingDataCache(period_id);
            // Clearing the cache for this period makes the next read include the new third party.
            Assert.Equal(2, context().ENTIDAD.Rows.Count);
            // The third party inserted by period id is removed here.
            Database.Execute("DELETE FROM Tercero WHERE IDEJERCICIO = ?", data.EjercicioActividad[0].Id);
        }

        [Fact]
        public void NormalizeNIF_KeepsOnlyLettersAndDigitsInUpperCase()
        {
            // Spaces, hyphens and dots are dropped and letters upper-cased: " es b-12.345.678 "
            // becomes "ESB12345678".
            Assert.Equal("ESB12345678", TerceroBR.NormalizeNIF(" es b-12.345.678 "));
            Assert.Equal(TerceroBR.NormalizeNIF("b12345678"), TerceroBR.NormalizeNIF("B-12345678"));
        }
    }
}
