/*
 * Integration tests that run the fiscal import against a live database, using the connection
 * parameters and the Execute helper of AccountingLinkTests. MadeImport builds an in-memory import
 * dataset of two companies, each with one period, under a single instance id. Each test imports
 * that dataset, either through the progress form or by calling DoImport directly, and then checks
 * what the database or another business rule returns. Remove deletes the imported rows by NIF and
 * instance in a finally block. The last test skips the import and writes and reads per-document
 * fiscal values instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using Elredor.Import_Export.ImportingWizard;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.Neutral_BBDD;
using Xunit;

namespace ImportExport.Tests
{
    public class FiscalImportTests
    {
        // Two named companies of made NIFs under one instance, each with one period, imported from the given package.
        static ImportDataFiscal MadeImport(string software_guid, string path)
        {
            ImportDataFiscal data = new ImportDataFiscal();
            ImportDataFiscal.SoftwareFiscalRow software = data.SoftwareFiscal.NewSoftwareFiscalRow();
            software.GUIDSoftware = software_guid;
            data.SoftwareFiscal.AddSoftwareFiscalRow(software);
            string instance = Guid.NewGuid().ToString();
            // Ids 7 and 8 serve both as Company_Id, which links each period row to its company,
            // and as Codigo, which the first test orders the stored names by.
            for (int id = 7; id <= 8; id++)
            {
                ImportDataFiscal.EmpresaRow company = data.Empresa.NewEmpresaRow();
                // The NIF is "T" plus the first nine hex digits of a new GUID, upper-cased: ten
                // characters that differ on every run, so rows left by another run are not matched
                // by Remove or the queries.
                company.NIF = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
                company.Codigo = id.ToString();
                company["Nombre"] = "Empresa " + id;
                company.Company_Id = id;
                // Both companies share one instance id, so Remove clears the empresadataimport row
                // with a single delete keyed on the first company's value.
                company.Guid_InstanceSWG = instance;
                company.PATHINSWG = path;
                data.Empresa.AddEmpresaRow(company);
                ImportDataFiscal.EjercicioActividadRow period = data.EjercicioActividad.NewEjercicioActividadRow();
                period.Anyo = "2026";
                period.CodActividad = 1;
                // The period's Company_Id must equal its company's, because that is the only link
                // between the two rows in the dataset.
                period.Company_Id = id;
                period.DescripcionActividad = "Actividad";
                data.EjercicioActividad.AddEjercicioActividadRow(period);
            }
            return data;
        }

        static void Remove(ImportDataFiscal data)
        {
            foreach (ImportDataFiscal.EmpresaRow company in data.Empresa)
            {
                // Periods go first because this delete reaches them only through a join on Empresa
                // by NIF; once the company row is gone they can no longer be found this way.
                AccountingLinkTests.Execute("DELETE p FROM EjercicioActividad p JOIN Empresa e ON p.GuidEmpresa = e.GuidEmpresa WHERE e.NIF = ?", company.NIF);
                AccountingLinkTests.Execute("DELETE FROM Empresa WHERE NIF = ?", company.NIF);
            }
            AccountingLinkTests.Execute("DELETE FROM empresadataimport WHERE Guid_InstanceSWG = ?", data.Empresa[0].Guid_InstanceSWG);
        }

        [Fact]
        public void TheProgressFormRunsTheFiscalImportAndClosesWhenItEnds()
        {
            // The plug-in's result as ImportFiscalData hands it on: its XML read into a new dataset.
            MemoryStream result = new MemoryStream();
            // Writing the dataset to XML and reading it into a fresh one reproduces the form's
            // input; the path holds backslashes so the stored value can be compared later.
            MadeImport(Guid.NewGuid().ToString(), @"C:\FJ13\71").WriteXml(result);
            // Without rewinding, ReadXml would start at the end of the stream that WriteXml left
            // behind.
            result.Seek(0, SeekOrigin.Begin);
            ImportDataFiscal data = new ImportDataFiscal();
            data.ReadXml(result);

            try
            {
                // Application.Run shows the form and pumps messages until it closes. The form is
                // expected to close when the import ends; otherwise the one-minute timer (60000
                // ms) closes it, so a stuck import ends the test.
                using (FrmImportandoDatosFiscales form = new FrmImportandoDatosFiscales(new ImportFiscalBR(AccountingLinkTests.Parameters, null), data))
                using (Timer limit = new Timer { Interval = 60000 })
                {
                    limit.Tick += (s, e) => form.Close();
                    limit.Start();
                    Application.Run(form);
                }

                // The import fills GuidPeriod into the same dataset it was given, so a value here
                // shows it got as far as the periods.
                Assert.False(string.IsNullOrEmpty(data.EjercicioActividad[0].GuidPeriod));
                // The given SQL writes the path into its text; the server keeps backslashes as they are.
                using (Neutral_BBDD db = new Neutral_BBDD())
                {
                    db.connectDataBase(AccountingLinkTests.Parameters);
                    System.Data.DataTable stored = new System.Data.DataTable();
                    db.consulta("SELECT PATHINSWG FROM empresadataimport WHERE Guid_InstanceSWG = ?", stored, new System.Collections.Generic.List<object> { data.Empresa[0].Guid_InstanceSWG });
                    Assert.Equal(@"C:\FJ13\71", stored.Rows[0][0]);
                    System.Data.DataTable names = new System.Data.DataTable();
                    db.consulta("SELECT NOMBRE FROM Empresa WHERE NIF IN (?, ?) ORDER BY Codigo", names, new System.Collections.Generic.List<object> { data.Empresa[0].NIF, data.Empresa[1].NIF });
                    // Ordering by Codigo ("7" then "8") returns the names in the order MadeImport
                    // set them through the Nombre indexer.
                    Assert.Equal(new object[] { "Empresa 7", "Empresa 8" }, names.Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the random companies do not pile up in the
                // database.
                Remove(data);
            }
        }

        [Fact]
        public void AFiscalPeriodsFilterNamesThePackageOfItsImport()
        {
            // An empty path, with the package GUID constant as the software id; the filter helpers
            // must recover both the source type and the software from the stored period alone.
            ImportDataFiscal data = MadeImport(FiscalEnums.GUID_ALRITRA, "");
            try
            {
                // DoImport writes GuidPeriod back into data, which GetPeriod then looks up.
                new ImportFiscalBR(AccountingLinkTests.Parameters, null).DoImport(data);

                // The period row as the company/period tree puts it into the filter: one attribute per column.
                System.Data.DataRow row = new CompanyPeriodBR(AccountingLinkTests.Parameters, null, null).GetPeriod(data.EjercicioActividad[0].GuidPeriod);
                // Builds filters/selection/Period with one attribute per column, named as the
                // column and holding its value.
                XElement filter = new XElement("filters", new XElement("selection", new XElement("Period", row.Table.Columns.Cast<System.Data.DataColumn>().Select(c => new XAttribute(c.ColumnName, row[c])))));
                Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Instance, FiltersHelper.GetImportSourceTypeFromFilter(filter));
                Assert.Equal(NavegaDocEnums.SoftwareGestion.Alritra, FiltersHelper.GetSoftwareSourceFromfilter(filter));
            }
            finally
            {
                Remove(data);
            }
        }

        [Fact]
        public void TheEcaEditorReadsTheThirdPartiesOfItsPeriodsCompanyWithTheCompanyAsHolder()
        {
            ImportDataFiscal data = MadeImport(FiscalEnums.GUID_ECA, "");
            // Starts at zero, so the cleanup delete still runs, with zero, if the import throws
            // before the id is read.
            int company = 0;
            try
            {
                new ImportFiscalBR(AccountingLinkTests.Parameters, null).DoImport(data);
                // The period row becomes the filter's period attributes; the ECA editor reads ICompanyID there.
                company = Convert.ToInt32(new CompanyPeriodBR(AccountingLinkTests.Parameters, null, null).GetPeriod(data.EjercicioActividad[0].GuidPeriod)["ICompanyID"]);
                // Two rows for the company: the first carries the company id and the company's own
                // NIF, the second company + 1 and a fixed supplier NIF. The third placeholder of
                // each is the company, which the cleanup deletes by id_empresa; e.g. company 40
                // gives rows 40 and 41, both with 40 there.
                AccountingLinkTests.Execute("INSERT INTO NS_TERCEROS VALUES (?, 'EMPRESA', ?, ?, 1), (?, 'PROVEEDOR', 'B11111111', ?, 1)", company, data.Empresa[0].NIF, company, company + 1, company);

                System.Data.DataTable parties = new FiscalBR(AccountingLinkTests.Parameters, null).GetEntitiesForFiscal(company, TerceroBR.TipoNombreTabla.Nombre, NavegaDocEnums.SoftwareGestion.Contamatica);

                Assert.Equal(2, parties.Rows.Count);
                // Select throws unless exactly one row is marked as holder, and that row's NIF
                // must be the company's.
                Assert.Equal(data.Empresa[0].NIF, parties.Select("ESTITULAR = 1").Single()["NIF"]);
            }
            finally
            {
                AccountingLinkTests.Execute("DELETE FROM NS_TERCEROS WHERE id_empresa = ?", company);
                Remove(data);
            }
        }

        [Fact]
        public void AlritraFiscalValuesSavedByTheEditorsSaveAreLoadedAgain()
        {
            // A fresh document GUID keeps this run's row apart from others, and the cleanup
            // deletes only that row.
            string document = Guid.NewGuid().ToString();
            FiscalInvoiceData.AlritraInvoiceValuesDataTable values = new FiscalInvoiceData.AlritraInvoiceValuesDataTable();
            FiscalInvoiceData.AlritraInvoiceValuesRow row = values.NewAlritraInvoiceValuesRow();
            row.DOCUMENTGUID = document;
            row.FECHAIMPUTACION = new DateTime(2026, 3, 15);
            row.IMPORTEMETALICO = 150m;
            values.AddAlritraInvoiceValuesRow(row);
            try
            {
                // The given save writes [NVDOC__ALRITRA_FISCAL_VALUES]; with no holder among the third parties its tax settings are not saved.
                new FiscalBR(AccountingLinkTests.Parameters, null).SaveDocumentFiscalData(document, new Elredor.ContamaticaUtils.SemanticRegionCollection(), row, new Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable());

                FiscalInvoiceData.AlritraInvoiceValuesDataTable loaded = new FiscalInvoiceData.AlritraInvoiceValuesDataTable();
                // The getter returns true and fills the given table; the 150 written above must
                // come back unchanged.
                Assert.True(new FiscalBR(AccountingLinkTests.Parameters, null).GetDocumentFiscalData(document, loaded, NavegaDocEnums.SoftwareGestion.Alritra));
                Assert.Equal(150m, loaded.Single().IMPORTEMETALICO);
            }
            finally
            {
                AccountingLinkTests.Execute("DELETE FROM NVDOC__ALRITRA_FISCAL_VALUES WHERE DOCUMENTGUID = ?", document);
            }
        }
    }
}
