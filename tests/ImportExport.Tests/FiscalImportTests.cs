using System;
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
        [Fact]
        public void TheProgressFormRunsTheFiscalImportAndClosesWhenItEnds()
        {
            string nif = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
            ImportDataFiscal data = new ImportDataFiscal();
            ImportDataFiscal.SoftwareFiscalRow software = data.SoftwareFiscal.NewSoftwareFiscalRow();
            software.GUIDSoftware = Guid.NewGuid().ToString();
            data.SoftwareFiscal.AddSoftwareFiscalRow(software);
            ImportDataFiscal.EmpresaRow company = data.Empresa.NewEmpresaRow();
            company.NIF = nif;
            company.Codigo = "1";
            company.Company_Id = 7;
            company.Guid_InstanceSWG = Guid.NewGuid().ToString();
            company.PATHINSWG = @"C:\FJ13\71";
            data.Empresa.AddEmpresaRow(company);
            ImportDataFiscal.EjercicioActividadRow period = data.EjercicioActividad.NewEjercicioActividadRow();
            period.Anyo = "2026";
            period.CodActividad = 1;
            period.Company_Id = 7;
            period.DescripcionActividad = "Actividad";
            data.EjercicioActividad.AddEjercicioActividadRow(period);

            try
            {
                using (FrmImportandoDatosFiscales form = new FrmImportandoDatosFiscales(new ImportFiscalBR(AccountingLinkTests.Parameters, null), data))
                using (Timer limit = new Timer { Interval = 60000 })
                {
                    limit.Tick += (s, e) => form.Close();
                    limit.Start();
                    Application.Run(form);
                }

                Assert.False(string.IsNullOrEmpty(data.EjercicioActividad[0].GuidPeriod));
                // The given SQL writes the path into its text; the server keeps backslashes as they are.
                using (Neutral_BBDD db = new Neutral_BBDD())
                {
                    db.connectDataBase(AccountingLinkTests.Parameters);
                    System.Data.DataTable stored = new System.Data.DataTable();
                    db.consulta("SELECT PATHINSWG FROM empresadataimport WHERE Guid_InstanceSWG = ?", stored, new System.Collections.Generic.List<object> { company.Guid_InstanceSWG });
                    Assert.Equal(@"C:\FJ13\71", stored.Rows[0][0]);
                }
            }
            finally
            {
                AccountingLinkTests.Execute("DELETE p FROM EjercicioActividad p JOIN Empresa e ON p.GuidEmpresa = e.GuidEmpresa WHERE e.NIF = ?", nif);
                AccountingLinkTests.Execute("DELETE FROM Empresa WHERE NIF = ?", nif);
                AccountingLinkTests.Execute("DELETE FROM empresadataimport WHERE Guid_InstanceSWG = ?", company.Guid_InstanceSWG);
            }
        }

        [Fact]
        public void AFiscalPeriodsFilterNamesThePackageOfItsImport()
        {
            string nif = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
            ImportDataFiscal data = new ImportDataFiscal();
            ImportDataFiscal.SoftwareFiscalRow software = data.SoftwareFiscal.NewSoftwareFiscalRow();
            software.GUIDSoftware = FiscalEnums.GUID_ALRITRA;
            data.SoftwareFiscal.AddSoftwareFiscalRow(software);
            ImportDataFiscal.EmpresaRow company = data.Empresa.NewEmpresaRow();
            company.NIF = nif;
            company.Codigo = "1";
            company.Company_Id = 7;
            company.Guid_InstanceSWG = Guid.NewGuid().ToString();
            company.PATHINSWG = "";
            data.Empresa.AddEmpresaRow(company);
            ImportDataFiscal.EjercicioActividadRow period = data.EjercicioActividad.NewEjercicioActividadRow();
            period.Anyo = "2026";
            period.CodActividad = 1;
            period.Company_Id = 7;
            period.DescripcionActividad = "Actividad";
            data.EjercicioActividad.AddEjercicioActividadRow(period);
            try
            {
                new ImportFiscalBR(AccountingLinkTests.Parameters, null).DoImport(data);

                // The period row as the company/period tree puts it into the filter: one attribute per column.
                System.Data.DataRow row = new CompanyPeriodBR(AccountingLinkTests.Parameters, null, null).GetPeriod(data.EjercicioActividad[0].GuidPeriod);
                XElement filter = new XElement("filters", new XElement("selection", new XElement("Period", row.Table.Columns.Cast<System.Data.DataColumn>().Select(c => new XAttribute(c.ColumnName, row[c])))));
                Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Instance, FiltersHelper.GetImportSourceTypeFromFilter(filter));
                Assert.Equal(NavegaDocEnums.SoftwareGestion.Alritra, FiltersHelper.GetSoftwareSourceFromfilter(filter));
            }
            finally
            {
                AccountingLinkTests.Execute("DELETE p FROM EjercicioActividad p JOIN Empresa e ON p.GuidEmpresa = e.GuidEmpresa WHERE e.NIF = ?", nif);
                AccountingLinkTests.Execute("DELETE FROM Empresa WHERE NIF = ?", nif);
                AccountingLinkTests.Execute("DELETE FROM empresadataimport WHERE Guid_InstanceSWG = ?", company.Guid_InstanceSWG);
            }
        }
    }
}
