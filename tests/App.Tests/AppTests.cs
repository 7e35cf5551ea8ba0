using System.Windows.Forms;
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
