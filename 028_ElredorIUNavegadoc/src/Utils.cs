/*
 * Static UI helpers that keep no state between calls. One checks an ECA licence balance by loading
 * a separate assembly through reflection. Another finds the validation type in a file beside the
 * executable, or else asks through a dialog. The rest translate control and ribbon texts through
 * Multilenguaje: SetMultiLanguage walks the control tree, and for a C1Ribbon it passes each
 * group's items to the RecorrerRibbonItems overloads, which recurse into split buttons and
 * toolbars.
 */
using System;
using System.Windows.Forms;
using C1.Win.C1Ribbon;
using C1.Win.C1FlexGrid;
using Multilenguaje;
using Elredor.IUJalveZo;
using Elredor.JalveZo;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;

namespace Elredor.IUNavegadoc
{
    public static class Utils
    {
        /// <summary>
        /// Comprobar saldo ECA
        /// </summary>
        /// <param name="period_id">Identificador de periodo actual</param>
        /// <param name="invoices_count">Número de facturas a comprobar en saldo ECA</param>
        /// <returns>Saldo ECA disponible</returns>
        public static bool ComprobarSaldoECA(string period_id, int invoices_count)
        {
            object object_securityECA;
            Type type_securityECA;
            MethodInfo method_comprobarSaldoECA;

            object[] parameters_ComprobarSaldoECA = new object[2];

            try
            {
                // The DLL is loaded from the application's base directory, so it must sit beside
                // the executable; if it is missing, the load throws and the method returns false.
                Assembly assembly = Assembly.LoadFile(AppDomain.CurrentDomain.BaseDirectory + @"ECALicense.dll", new System.Security.Policy.Evidence(Assembly.GetExecutingAssembly().Evidence));
                object_securityECA = assembly.CreateInstance(@"Security.clsSecurityECA");
                type_securityECA = assembly.GetType(@"Security.clsSecurityECA");

                // The overload is matched exactly on (string, int); if no method matches,
                // GetMethod returns null and the Invoke below throws, which also yields false.
                method_comprobarSaldoECA = type_securityECA.GetMethod(@"ComprobarSaldoECA", new Type[2] { typeof(string), typeof(int) });

                parameters_ComprobarSaldoECA[0] = period_id;
                parameters_ComprobarSaldoECA[1] = invoices_count;

                // The boxed result is unboxed to bool; any other return type throws and is caught.
                return (bool)method_comprobarSaldoECA.Invoke(object_securityECA, parameters_ComprobarSaldoECA);
            }
            catch
            {
                // A failure to load, create, find or invoke gives the same result as an
                // insufficient balance, so callers cannot tell the two apart.
                return false;
            }
        }

        /// <summary>
        /// Returns the validation.cla text if that file exists, otherwise the type chosen in the
        /// dialog, or null if the dialog closes without OK.
        /// </summary>
        public static string GetValidationType(int documentToSend, Session session)
        {
            string validationType;
            // The file's text is returned verbatim, including any trailing newline, and the dialog
            // is never shown.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "validation.cla"))
                validationType = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "validation.cla");
            else
            {
                frmTipoValidacion TipoValidacionWindows = new frmTipoValidacion(documentToSend, session);
                if (TipoValidacionWindows.ShowDialog() == DialogResult.OK)
                    validationType = (Convert.ToString(TipoValidacionWindows.validationType));
                else
                    return null;
            }
            return validationType;
        }

        /// <summary>
        /// Translates this control's Text and then recurses depth-first into its child controls; a
        /// null control ends that branch.
        /// </summary>
        public static void SetMultiLanguage(Control control)
        {
            if (control == null)
                return;

            // A control whose runtime type name is AxInfopagoOCX keeps its Text, but its children
            // are still visited below.
            if (control.GetType().Name != "AxInfopagoOCX")
            {
                control.Text = Multilenguaje.Multilenguaje.GetString(control.Text);
            }

            foreach (Control controlPadre in control.Controls)
                Utils.SetMultiLanguage(controlPadre);

            // A C1Ribbon also gets its tabs, their groups and every item under each group
            // translated.
            if (control as C1Ribbon != null)
            {
                foreach (RibbonTab ribbonTab in ((C1Ribbon)control).Tabs)
                {
                    ribbonTab.Text = Multilenguaje.Multilenguaje.GetString(ribbonTab.Text);
                    foreach (RibbonGroup group in ribbonTab.Groups)
                    {
                        group.Text = Multilenguaje.Multilenguaje.GetString(group.Text);
                        RecorrerRibbonItems(group.Items);
                    }
                }
            }
        }

        /// <summary>
        /// Sends each item in the collection to the single-item overload; the two overloads call
        /// each other to reach nested collections.
        /// </summary>
        private static void RecorrerRibbonItems(RibbonItemCollection items)
        {
            foreach (RibbonItem item in items)
                RecorrerRibbonItems(item);
        }

        private static void RecorrerRibbonItems(RibbonItem item)
        {
            RibbonButton ribbonButton;
            RibbonLabel ribbonLabel;
            RibbonSeparator ribbonSeparator;
            RibbonSplitButton ribbonSplitButton;
            RibbonToolBar ribbonToolBar;

            // Matching is on the exact runtime type name, so subclasses and any unlisted item
            // types fall through with nothing translated.
            switch (item.GetType().Name)
            {
                case "RibbonButton":
                    ribbonButton = item as RibbonButton;
                    if (ribbonButton != null)
                    {
                        ribbonButton.Text = Multilenguaje.Multilenguaje.GetString(ribbonButton.Text);
                        ribbonButton.ToolTip = Multilenguaje.Multilenguaje.GetString(ribbonButton.ToolTip);
                    }
                    break;
                case "RibbonLabel":
                    ribbonLabel = item as RibbonLabel;
                    if (ribbonLabel != null)
                    {
                        ribbonLabel.Text = Multilenguaje.Multilenguaje.GetString(ribbonLabel.Text);
                        ribbonLabel.ToolTip = Multilenguaje.Multilenguaje.GetString(ribbonLabel.ToolTip);
                    }
                    break;
                case "RibbonSeparator":
                    ribbonSeparator = item as RibbonSeparator;
                    if (ribbonSeparator != null)
                    {
                        // A separator has no Text to translate, only its tooltip.
                        ribbonSeparator.ToolTip = Multilenguaje.Multilenguaje.GetString(ribbonSeparator.ToolTip);
                    }
                    break;
                case "RibbonSplitButton":
                    ribbonSplitButton = item as RibbonSplitButton;
                    if (ribbonSplitButton != null)
                    {
                        ribbonSplitButton.Text = Multilenguaje.Multilenguaje.GetString(ribbonSplitButton.Text);
                        ribbonSplitButton.ToolTip = Multilenguaje.Multilenguaje.GetString(ribbonSplitButton.ToolTip);
                        // A split button's own item collection is translated recursively through
                        // the collection overload.
                        RecorrerRibbonItems(ribbonSplitButton.Items);
                    }
                    break;
                case "RibbonToolBar":
                    ribbonToolBar = item as RibbonToolBar;
                    if (ribbonToolBar != null)
                        RecorrerRibbonItems(ribbonToolBar.Items);
                    break;
            }
        }
    }
}
