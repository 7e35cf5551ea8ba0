using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using C1.Win.C1Ribbon;
using Elredor.DocumentRepository;
using Elredor.IUJalveZo;
using Elredor.NavegaDoc.Utils;

/// <summary>
/// State and services of the running application: licence state and limits, the sign-in, the
/// protected licence files and the look and texts of its forms.
/// </summary>
internal static class AppState
{
    /// <summary>
    /// Address of the licence service used by the sign-in forms (LoginForm2, LoginForm3).
    /// </summary>
    internal static string LoginData = System.Configuration.ConfigurationManager.AppSettings["LicenseServiceUrl"] ?? "https://licencias.example/servicio/";

    /// <summary>
    /// Documents each edition may hold; 0 is no limit. An edition not listed holds none.
    /// </summary>
    private static readonly Dictionary<LicenseManager.LicenseType, int> DocumentLimits = new Dictionary<LicenseManager.LicenseType, int>
    {
        { LicenseManager.LicenseType.Basica, 500 },
        { LicenseManager.LicenseType.Profesional, 5000 },
        { LicenseManager.LicenseType.Elite, 0 },
    };

    // Designer text (a key) of each control and ribbon item, kept for a later change of language.
    private static readonly Dictionary<object, string> TextKeys = new Dictionary<object, string>();

    /// <summary>
    /// True when the host answers on the port within two seconds.
    /// </summary>
    internal static bool PingHost(string host, int port)
    {
        try
        {
            using (TcpClient client = new TcpClient())
            {
                IAsyncResult result = client.BeginConnect(host, port, null, null);
                bool connected = result.AsyncWaitHandle.WaitOne(2000) && client.Connected;
                if (connected)
                {
                    client.EndConnect(result);
                }
                return connected;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Reads the licence of this installation and keeps its edition in AppGlobals.BusinessService.
    /// </summary>
    internal static bool CheckLicense()
    {
        AppGlobals.BusinessService = new LicenseManager().CheckLicense(Application.ExecutablePath);
        return AppGlobals.BusinessService != LicenseManager.LicenseType.No_Registrada;
    }

    internal static bool IsLoggedIn()
    {
        return AppGlobals.Session != null && AppGlobals.Session.isLogged;
    }

    /// <summary>
    /// True when the forms run inside another program rather than in ElredorDocs.exe.
    /// </summary>
    internal static bool IsDLL()
    {
        return Assembly.GetEntryAssembly() != typeof(AppState).Assembly;
    }

    /// <summary>
    /// The sign-in form closes without asking once the user is signed in.
    /// </summary>
    internal static bool CanClose()
    {
        return IsLoggedIn();
    }

    internal static void UpdateCursor(Form form)
    {
        ApplyStyle(form);
    }

    internal static void ApplyStyle(Form form)
    {
        form.Cursor = Cursors.Default;
        new ApplicationProfileHelper().Customize(form);
    }

    /// <summary>
    /// Shows the form's texts in the language of Multilenguaje.culture.
    /// </summary>
    internal static void LoadTextsFromUserLanguage(Form form)
    {
        Translate(form);
    }

    /// <summary>
    /// Shows the form's texts again after a change of language.
    /// </summary>
    internal static void WaitToExport(Form form)
    {
        Translate(form);
    }

    private static void Translate(Control control)
    {
        string text = Multilenguaje.Multilenguaje.GetString(KeyOf(control, control.Text));
        if (text != control.Text)
        {
            control.Text = text;
        }
        C1Ribbon ribbon = control as C1Ribbon;
        if (ribbon != null)
        {
            foreach (RibbonTab tab in ribbon.Tabs)
            {
                Translate(tab);
                foreach (RibbonGroup group in tab.Groups)
                {
                    Translate(group);
                    Translate(group.Items);
                }
            }
        }
        foreach (Control child in control.Controls)
        {
            Translate(child);
        }
    }

    private static void Translate(IEnumerable<RibbonItem> items)
    {
        foreach (RibbonItem item in items)
        {
            Translate(item);
            if (item is RibbonSplitButton) Translate(((RibbonSplitButton)item).Items);
            if (item is RibbonToolBar) Translate(((RibbonToolBar)item).Items);
        }
    }

    private static void Translate(RibbonItem item)
    {
        item.Text = Multilenguaje.Multilenguaje.GetString(KeyOf(item, item.Text));
    }

    private static string KeyOf(object target, string text)
    {
        string key;
        if (!TextKeys.TryGetValue(target, out key))
        {
            key = text;
            TextKeys[target] = key;
        }
        return key;
    }

    /// <summary>
    /// Company and period of the filter, as the title of the documents it shows.
    /// </summary>
    internal static string HeaderGenerator(XElement filter)
    {
        string companyName = null, vatId = null, companyGuid = null, periodName = null, periodGuid = null;
        FiltersHelper.GetCompanyPeriodDataFromFilter(filter, ref companyName, ref vatId, ref companyGuid, ref periodName, ref periodGuid);
        if (string.IsNullOrEmpty(periodName))
        {
            return companyName ?? string.Empty;
        }
        return companyName + Constantes.SEPARATOR_TITLE_PRODUCT + periodName;
    }

    internal static string getDocumentRepositoryVersion()
    {
        return typeof(RepositoryHelper).Assembly.GetName().Version.ToString();
    }

    /// <summary>
    /// Documents the licensed edition may hold (0 = no limit).
    /// </summary>
    internal static int GetNavegadocIcon()
    {
        int limit;
        return DocumentLimits.TryGetValue(AppGlobals.BusinessService, out limit) ? limit : 0;
    }

    /// <summary>
    /// True while the licensed edition may take more documents than it holds.
    /// </summary>
    internal static bool arm(int documentsCount)
    {
        int limit;
        if (!DocumentLimits.TryGetValue(AppGlobals.BusinessService, out limit))
        {
            return false;
        }
        return limit == 0 || documentsCount < limit;
    }

    /// <summary>
    /// Creates the folder, granting everyone the given rights on it.
    /// </summary>
    internal static void arm(string directory, FileSystemRights rights)
    {
        DirectoryInfo folder = Directory.CreateDirectory(directory);
        try
        {
            DirectorySecurity security = folder.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), rights,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            folder.SetAccessControl(security);
        }
        catch (PlatformNotSupportedException)
        {
            // No ACLs here (Mono): the folder keeps the rights of its parent.
        }
    }

    /// <summary>
    /// File name part of a Windows path.
    /// </summary>
    internal static string arm(string path)
    {
        return path.Substring(path.LastIndexOf("\\") + 1);
    }

    /// <summary>
    /// Writes the value to the file, encrypted with the key.
    /// </summary>
    internal static void arm(string value, string file, string key)
    {
        using (SymmetricAlgorithm aes = CreateCipher(key))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] data = Encoding.UTF8.GetBytes(value);
            File.WriteAllText(file, Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length)));
        }
    }

    /// <summary>
    /// Reads a value written by arm(value, file, key) with the same key.
    /// </summary>
    internal static string arm(string file, string key)
    {
        using (SymmetricAlgorithm aes = CreateCipher(key))
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            byte[] data = Convert.FromBase64String(File.ReadAllText(file));
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }

    private static SymmetricAlgorithm CreateCipher(string key)
    {
        byte[] secret = Encoding.UTF8.GetBytes(key);
        SymmetricAlgorithm aes = Aes.Create();
        aes.Key = SHA256.Create().ComputeHash(secret);
        aes.IV = MD5.Create().ComputeHash(secret);
        return aes;
    }

    /// <summary>
    /// Gives the form the product's look.
    /// </summary>
    internal static void arm(Form form)
    {
        ApplyStyle(form);
    }

    /// <summary>
    /// Reference of the filtered documents, as the title of the classifier.
    /// </summary>
    internal static string arm(XElement filter)
    {
        return HeaderGenerator(filter);
    }
}
