using System.Windows.Forms;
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
}
