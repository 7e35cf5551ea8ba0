using System;
using System.Configuration;
using System.Drawing;
using System.IO;

namespace Elredor.NavegaDoc.Utils
{
    /// <summary>
    /// The product profile the application runs under: who started it (appSetting "CallerId",
    /// Desktop when unset), its name, icons, web addresses, help pages and scanner profile.
    /// </summary>
    public class NavegadocProfile
    {
        public enum CallerId
        {
            Desktop,
            DesktopContamatica,
            Web,
            WEBIU,
            Contamatica,
            ECA,
            FROM_ECONTA,
            Unity,
            SINVINCULACION,
            NORMAL
        }

        /// <summary>
        /// Help pages, one file per index: Help\&lt;index&gt;.htm beside the application.
        /// </summary>
        public enum HelpIndex
        {
            Cs_ImportarEmpresas,
            DTSEntidades,
            FiscalVisor,
            HelpingImportExportGeneric,
            Historico,
            IE_EXPORTAR,
            ImportingWizard,
            MANU_CONFIGURE_3_COMPANIES_SELECTION,
            Sematica,
            ThirdManagment
        }

        public CallerId callerId = CallerId.Desktop;

        public NavegadocProfile()
        {
            string caller = ConfigurationManager.AppSettings["CallerId"];
            if (!String.IsNullOrEmpty(caller))
                callerId = (CallerId)Enum.Parse(typeof(CallerId), caller, true);
        }

        public string GetProductName()
        {
            return callerId == CallerId.Contamatica || callerId == CallerId.DesktopContamatica ? "ElredorDocs" : "NavegaDoc";
        }

        public Icon GetProductIcon()
        {
            return BlankIcon();
        }

        public Icon GetCompanyIcon()
        {
            return BlankIcon();
        }

        public Icon GetContamaticaIcon()
        {
            return BlankIcon();
        }

        /// <summary>
        /// Null when the page of that index is not installed; callers then tell the user.
        /// </summary>
        public Uri GetHelp(HelpIndex index)
        {
            string file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help"), index.ToString() + ".htm");
            return File.Exists(file) ? new Uri(file) : null;
        }

        public string GetApplicationURL()
        {
            return Setting("ApplicationURL", "http://127.0.0.1/");
        }

        /// <summary>
        /// {0} is the session token.
        /// </summary>
        public string GetStoreURL()
        {
            return Setting("StoreURL", "http://127.0.0.1/store?token={0}");
        }

        public string GetLanratoStoreURL()
        {
            return Setting("LanratoStoreURL", "http://127.0.0.1/lanrato/store");
        }

        public int GetScannerProfile()
        {
            return Convert.ToInt32(Setting("ScannerProfile", "0"));
        }

        private static string Setting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return String.IsNullOrEmpty(value) ? defaultValue : value;
        }

        // The product's icons are not in the tree: a blank one stands in for each.
        private static Icon BlankIcon()
        {
            using (Bitmap bitmap = new Bitmap(32, 32))
                return Icon.FromHandle(bitmap.GetHicon());
        }
    }

    /// <summary>
    /// Shared images code of the profile.
    /// </summary>
    public static class ApplicationProfile
    {
        public static Image resizeImage(Image image, Size size)
        {
            return new Bitmap(image, size);
        }
    }

    /// <summary>
    /// Gives a form the profile's look.
    /// </summary>
    public static class FormAppProfile
    {
        public static void Customize(System.Windows.Forms.Form form)
        {
            form.Icon = new NavegadocProfile().GetProductIcon();
        }
    }

    /// <summary>
    /// Keys of the login window's texts in Multilenguaje (033 LoginForm).
    /// </summary>
    public static class NavegadocUtils
    {
        public static class Consts
        {
            public const string NAVEGADOC_NAME = "NavegaDoc";
        }

        public static class UINavegadocStrings
        {
            public const string NAVEGADOC_ERROR_7 = "NAVEGADOC_ERROR_7";
            public const string NAVEGADOC_ERROR_8 = "NAVEGADOC_ERROR_8";
            public const string NAVEGADOC_ERROR_12 = "NAVEGADOC_ERROR_12";
            public const string NAVEGADOC_ERROR_13 = "NAVEGADOC_ERROR_13";
            // Shown as it is, not looked up.
            public const string NAVEGADOC_ERROR_18 = "¿Desea cancelar el cierre de la ventana?";
            public const string NAVEGADOC_RESET_PASSWORD = "NAVEGADOC_RESET_PASSWORD";
        }
    }
}
