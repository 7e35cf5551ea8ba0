using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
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

        // Choosing the DocumentsManager ribbon tab shows the documents page, whose view becomes the
        // active document control.
        [Fact]
        public void DocumentsManagerTabShowsDocumentsPage()
        {
            using (MainForm2 form = new MainForm2())
            {
                C1.Win.C1Ribbon.C1Ribbon ribbon = (C1.Win.C1Ribbon.C1Ribbon)form.Controls.Find("op", true)[0];
                // Not shown (showing starts the sign-in): the ribbon's controls get their handles as on screen.
                Assert.NotEqual(System.IntPtr.Zero, ribbon.Handle);
                foreach (Control c in ribbon.Controls) Assert.NotEqual(System.IntPtr.Zero, c.Handle);
                Elredor.Common.Controls.GenericTabs tabs = (Elredor.Common.Controls.GenericTabs)form.Controls.Find("rm", true)[0];
                ribbon.SelectedTab = ribbon.Tabs[Elredor.NavegaDoc.Utils.Constantes.s_TAB_BACKEND];
                Assert.Equal("DocumentsManager", tabs.SelectedTab.Name);
                Assert.IsType<Elredor.IUNavegadoc.DocumentsManagerControl>(tabs.GetSelectedTabControl());
                Assert.Same(tabs.GetSelectedTabControl(), typeof(MainForm2).GetField("navegaDocView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form));
            }
        }
    }

    public class AccountDatabaseTests
    {
        // The session load switches the rules to the account's database: on MariaDB the server's
        // one, made from the configured database when missing, and only then (what the account
        // holds survives the next load).
        [Fact]
        public void SessionLoadCreatesTheAccountDatabaseOnce()
        {
            const BindingFlags ALL = BindingFlags.NonPublic | BindingFlags.Instance;
            MethodInfo switchDatabase = typeof(MainForm2).GetMethod("SwitchUserDatabase", ALL);
            string company = "Test company " + Guid.NewGuid().ToString("N");
            using (MainForm2 form = new MainForm2())
            {
                Assert.True((bool)switchDatabase.Invoke(form, new object[] { "913013" }));
                Estructuras.ParametrosConexion account = (Estructuras.ParametrosConexion)typeof(MainForm2).GetField("connectionParams", ALL).GetValue(form);
                try
                {
                    using (Neutral_BBDD db = new Neutral_BBDD())
                    {
                        Assert.True(db.connectDataBase(account));
                        DataTable row = new DataTable();
                        row.Columns.Add("NOMBRE");
                        CompanyPeriodBR.InsertCompany(row.Rows.Add(company), "", db, null);
                        db.disconnectDataBase();
                    }
                    Assert.True((bool)switchDatabase.Invoke(form, new object[] { "913013" }));
                    CompanyPeriodBR rules = (CompanyPeriodBR)typeof(MainForm2).GetField("companyPeriodRules", ALL).GetValue(form);
                    Assert.Contains(rules.GetCompanyPeriod(true).Tables[CompanyPeriodBR.COMPANY_TABLE].Rows.Cast<DataRow>(), r => r["NAME"].ToString() == company);
                    // The next session's account lists its own companies, not those read before.
                    Assert.True((bool)switchDatabase.Invoke(form, new object[] { "913014" }));
                    Assert.DoesNotContain(rules.GetCompanyPeriod().Tables[CompanyPeriodBR.COMPANY_TABLE].Rows.Cast<DataRow>(), r => r["NAME"].ToString() == company);
                }
                finally
                {
                    using (Neutral_BBDD db = new Neutral_BBDD())
                    {
                        db.connectDataBase(AppGlobals.GetConnectionParameters());
                        db.ejecutaCommando("DROP DATABASE IF EXISTS `" + account.baseDatos + "`");
                        db.ejecutaCommando("DROP DATABASE IF EXISTS `" + account.baseDatos.Replace("913013", "913014") + "`");
                        db.disconnectDataBase();
                    }
                }
            }
        }
    }
}
