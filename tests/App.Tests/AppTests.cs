using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;
using Elredor.Neutral_BBDD;
using Xunit;

namespace App.Tests
{
    public class LicenceTests
    {
        // With no licence files beside the program the check refuses, the edition is none and the
        // classifier takes no documents (scan and import gate).
        [Fact]
        public void CheckRefusesWithoutLicenceFiles()
        {
            Assert.False(AppState.CheckLicense());
            Assert.Equal(LicenseManager.LicenseType.No_Registrada, AppGlobals.BusinessService);
            Assert.False(AppState.arm(0));
        }

        // Files that do not carry this computer's check code and signature are refused.
        [Fact]
        public void ValidationRefusesFilesNotBoundToThisComputer()
        {
            LicenseManager manager = new LicenseManager();
            string key = "1234-5678-9ABC-DEF0";
            ExecutableLocator locator = new ExecutableLocator(key);
            Assert.Equal(LicenseManager.LicenseType.No_Registrada, manager.ValidateLicense("serial", key, "00000000000000000000000000000000", "X"));
            Assert.Equal(LicenseManager.LicenseType.No_Registrada, manager.ValidateLicense("serial", key, locator.cs(), "X"));
        }
    }

    public class SettingsTests
    {
        // The eight database keys of app.config make the MariaDB connection.
        [Fact]
        public void ConnectionParametersComeFromAppConfig()
        {
            Estructuras.ParametrosConexion p = AppGlobals.GetConnectionParameters();
            Assert.Equal("TRAZABILIDADDB", p.baseDatos);
            Assert.Equal("127.0.0.1", p.servidor);
            Assert.Equal("3306", p.puerto);
            Assert.Equal("elredor", p.usuario);
            Assert.Equal("utf8mb4", p.charset);
            Assert.Equal(Enumerados.TipoServidorBBDD.MYSQL, p.tipoServidorBBDD);
        }
    }

    public class ThirdPartyTests
    {
        // A third party added in the list opened from a view is saved under the company selected in
        // the view's filter.
        [Fact]
        public void ThirdPartyIsSavedUnderTheSelectedCompany()
        {
            int company = 900000 + new Random().Next(99999);
            string nif = "T" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
            TerceroBR rules = new TerceroBR(AppGlobals.GetConnectionParameters(), null);
            XElement filter = new XElement("filters", new XElement("CompanyPeriodSelection", new XElement("Company", new XAttribute("EMPRESA_ID", company), new XAttribute("NAME", "Empresa"))));
            using (TerceroListForm form = new TerceroListForm(filter, rules, new NavegadocProfile()))
            {
                DataTable table = (DataTable)typeof(TerceroListForm).GetProperty("DataTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                table.Rows.Add(nif, "Proveedor", 0);
                typeof(TerceroListForm).GetMethod("PrcGuardarDatos", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
            }
            DataTable saved = rules.GetTerceros(company, TerceroBR.TipoNombreTabla.TNORMAL);
            Assert.Equal(nif, saved.Rows[0]["ThirdPartyCode"]);
            rules.DeleteTercero(saved.Rows[0], company);
        }
    }

    public class MainWindowTests
    {
        // Behind the licence check: the main window builds its rules on MariaDB, its three pages
        // (tied to the ribbon tabs) and its window. Showing it would start the sign-in.
        [Fact]
        public void MainWindowOpens()
        {
            using (MainForm2 form = new MainForm2())
            {
                Assert.NotEqual(System.IntPtr.Zero, form.Handle);
                C1.Win.C1Ribbon.C1Ribbon ribbon = (C1.Win.C1Ribbon.C1Ribbon)form.Controls.Find("op", true)[0];
                Assert.Equal("Inicio", ribbon.Tabs[Elredor.NavegaDoc.Utils.Constantes.s_TAB_INICIO_RAPIDO].Tag);
                Assert.Equal("Contamatica", ribbon.Tabs[Elredor.NavegaDoc.Utils.Constantes.s_TAB_CONTAMATICA].Tag);
                Assert.Equal("DocumentsManager", ribbon.Tabs[Elredor.NavegaDoc.Utils.Constantes.s_TAB_BACKEND].Tag);
            }
        }
    }
}
