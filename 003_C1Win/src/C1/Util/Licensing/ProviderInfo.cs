/*
 * Decides whether a licensed type may be used and how the user is reminded when it may not.
 * Validate picks design-time or runtime checking from the current LicenseContext. At design time
 * an installed license is looked up and its runtime key saved into the context; at runtime that
 * saved key is searched for in the entry assembly and then in other loaded assemblies. A failed
 * check may show the about form as a nag, limited by a process-wide flag and, after design-time
 * showings, by a per-day registry marker.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Win32;
using System.Security;
using System.Windows.Forms;
using System.Security.Permissions;

#pragma warning disable 1591

namespace C1.Util.Licensing
{
    internal class ProviderInfo
    {
        /// <summary>
        /// Process-wide flag: once any Validate call sets it, later failed checks in this process
        /// neither show a nag nor set ShouldNag.
        /// </summary>
        private static bool _nagged;

        #region internal methods

        internal static LicenseInfo Validate(Type type, System.Object instance)
        {
            return Validate(type, instance, true);
        }
        /// <summary>
        /// A failure is silenced when the designer renders in runtime usage mode, or at runtime
        /// when the request URL is local. Otherwise the first failure in the process either reaches
        /// the nag path or, if no dialog can be attempted, is marked with ShouldNag.
        /// </summary>
        internal static LicenseInfo Validate(Type type, System.Object instance, bool showNagDialog)
        {
            LicenseContext context = LicenseManager.CurrentContext;
            bool designMode = IsDesignMode(context);
            LicenseInfo licInfo =
                designMode ? ValidateDesigntime(type, context) : ValidateRuntime(type, context);
            if (!licInfo.IsValid)
            {
                // silent while rendering in VS 2010 for all licensing errors
                if (designMode && context.UsageMode == LicenseUsageMode.Runtime)
                {
                    _nagged = true;
                }

                if (!designMode && IsLocalHostMode(instance))
                {
                    _nagged = true;
                    licInfo.IsLocalHost = true;
                }
            }
            if (!licInfo.IsValid && !_nagged)
            {
                // The dialog is tried only in interactive sessions. If showing it throws, _nagged
                // stays false, so the fallback below sets ShouldNag instead.
                if (showNagDialog && Environment.UserInteractive) 
                {
                    try
                    {
                        ShowNagAtMostOncePerDay(type, licInfo, designMode);
                        _nagged = true;
                    }
                    catch 
                    {
                    }
                }

                if (!_nagged)
                {
                    licInfo.ShouldNag = true;
                    _nagged = true;
                }
            }
            return licInfo;
        }

        /// <summary>
        /// Skips the dialog when the registry already holds today's marker for the type and fewer
        /// than 30 evaluation days have passed; Unlicensed yields -1 days, which is always under
        /// 30. Only design time writes the marker, so runtime showings are never recorded.
        /// </summary>
        private static void ShowNagAtMostOncePerDay(Type type, LicenseInfo licInfo, bool designMode)
        {
            const string subkeyName = @"Software\VelteNor\UsageData";

            string nagKey = string.Format("nag_{0}", (type));
            string keyName = nagKey.GetHashCode().ToString();
            // Both the value name and the stored value are hash texts. A new day gives a different
            // date hash, so the stored marker no longer matches and the dialog shows again.
            string keyValue = DateTime.Today.ToShortDateString().GetHashCode().ToString();

            // With 30 or more elapsed days the marker is not consulted, so the dialog shows on
            // every call that reaches here.
            if (licInfo.EvaluationDaysElapsed < 30)
            {
                try
                {
                    RegistryKey rkey = Registry.CurrentUser.CreateSubKey(subkeyName);
                    if (rkey != null)
                    {
                        if (rkey.GetValue(keyName) as string == keyValue)
                        {
                            return;
                        }
                    }
                }
                catch
                {
                }
            }

            ShowNagDialog(type, licInfo);

            if (designMode)
            {
                try
                {
                    RegistryKey rkey = Registry.CurrentUser.CreateSubKey(subkeyName);
                    if (rkey != null)
                    {
                        rkey.SetValue(keyName, keyValue);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The calling assembly must carry a product-info attribute, matched by name. Then the
        /// key's product code must equal the ProductCode of some C1ProductInfoAttribute on the
        /// type's own assembly. Any exception ends as Unlicensed.
        /// </summary>
        internal static LicenseInfo Validate(Type type, System.Object instance, System.Reflection.Assembly callingAsm, string runtimeKey)
        {
            if (!HasC1AttributesIndicatingProductRequiresLicensing(callingAsm))
            {
                return new LicenseInfo(type, LicenseStatus.Unlicensed);
            }

            ProductLicense productLic;
            try
            {
                productLic = new ProductLicense();
                productLic.RuntimeKey = runtimeKey;
                Assembly asm = type.Assembly;
                object[] attrs = asm.GetCustomAttributes(typeof(C1ProductInfoAttribute), true);
                foreach (C1ProductInfoAttribute attr in attrs)
                {
                    if (attr.ProductCode == productLic.ProductCode)
                    {
                        return new LicenseInfo(type, LicenseStatus.Valid, productLic);
                    }
                }
            }
            catch
            {
            }
            // if type->assembly doesn't contain our attribute, or if runtimeKey is null, or if it doesn't match, or if anything fails, not licensed.
            return new LicenseInfo(type, LicenseStatus.Unlicensed);
        }

        /// <summary>
        /// Returns Unlicensed with no installed license, Expired with the expired license, or Valid
        /// after saving the runtime key into the context for later runtime lookup.
        /// </summary>
        internal static LicenseInfo ValidateDesigntime(Type type, LicenseContext context)
        {
            // use LicenseProvider mechanism at design time to allow granular "full" licensing for each given C1 component.
            ProductLicense productLic = ProductLicense.GetInstalledLicense(type);

            if (productLic == null)
            {
                // No license installed on this machine
                // Unlicensed - nag!
                return new LicenseInfo(type, LicenseStatus.Unlicensed);
            }

            if (productLic.IsExpired)
                return new LicenseInfo(type, LicenseStatus.Expired, productLic);

            // Save key so it can be retrieved during runtime execution.
            if (context != null)
            {
                context.SetSavedLicenseKey(type, productLic.RuntimeKey);
            }

			return new LicenseInfo(type, LicenseStatus.Valid, productLic);
		}

        /// <summary>
        /// The search stops at the first key found, trying other assemblies in reverse load order.
        /// Any non-null key is accepted as Valid without comparing product codes; only an exception
        /// while building the license gives Unlicensed.
        /// </summary>
        internal static LicenseInfo ValidateRuntime(Type type, LicenseContext context)
        {
            //At Runtime use LicenseProvider mechanism to retrieve the design time license. 
            Assembly executingAssembly = Assembly.GetEntryAssembly();

            string runtimeKey = SafeLicenseContext.GetSavedLicenseKey(context, type, executingAssembly);
            if (runtimeKey == null)
            {
                // Check other assemblies for individual C1 licenses.
                Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                Array.Reverse(asms);
                foreach (Assembly asm in asms)
                {
                    if (!(executingAssembly is AssemblyBuilder))
                    {
                        runtimeKey = SafeLicenseContext.GetSavedLicenseKey(context, type, asm);
                        if (runtimeKey != null)
                            break;
                    }
                }
            }
            if (runtimeKey == null)
            {
                return new LicenseInfo(type, LicenseStatus.Unlicensed);
            }
            else
            {
                ProductLicense productLic;
                try
                {
                    productLic = new ProductLicense();
                    productLic.RuntimeKey = runtimeKey as string;
                    return new LicenseInfo(type, LicenseStatus.Valid, productLic);
                }
                catch
                {
                }
            }
            return new LicenseInfo(type, LicenseStatus.Unlicensed);
        }
        #endregion

        #region ShowAboutBox

        internal static void ShowAboutBox(object instance)
        {
            // Nothing is shown when no type in the instance's hierarchy belongs to a licensed
            // assembly.
            Type c1Type = GetC1Type(instance);
            if (c1Type != null)
            {
                ShowAboutBox(c1Type, null);
            }
        }

        /// <summary>
        /// A null licInfo shows the form as a plain about box, while ShowNagDialog passes the
        /// failed result. The using block disposes the modal form after it closes.
        /// </summary>
        private static void ShowAboutBox(Type type, LicenseInfo licInfo)
        {
            using (AboutForm form = new AboutForm(type, licInfo))
            {
                form.ShowDialog();
            }
        }

        private static void ShowNagDialog(Type type, LicenseInfo licInfo)
        {
            ShowAboutBox(type, licInfo);
        }

        #endregion

        //---- internal utility functions
        internal static Type GetC1Type(Object instance)
        {
            // Returns the most derived type whose assembly carries a product-info attribute, or
            // null. System.Object itself is never tested.
            for (Type type = instance.GetType();
                 type != null && type != typeof(Object);
                 type = type.BaseType)
            {
                if (HasC1AttributesIndicatingProductRequiresLicensing(type.Assembly))
                    return type;
            }
            return null;
        }

        /// <summary>
        /// Determines whether the specified assembly has product-related attributes indicating
        /// that it requires licensing. In other words: is it worth our while to continue licensing checks on types 
        /// in the specified assembly? If false, then go ahead and assume that nothing else needs licensing, so conclude
        /// early instead. 
        /// </summary>
        /// <param name="assembly">The assembly to check for certain product-related attributes.</param>
        /// <returns><c>true</c> assembly defines any product-related attributes indicating</returns>
        private static bool HasC1AttributesIndicatingProductRequiresLicensing(System.Reflection.Assembly assembly)
        {
            // Because the match is by simple type name, a same-named attribute from any assembly
            // also counts, and one match is enough.
            foreach (System.Attribute attr in assembly.GetCustomAttributes(false))
            {
                // This test has to be done by name
                if (attr.GetType().Name == "C1ProductInfoAttribute")
                    return true;
            }
            return false;
        }

        /// <summary>Returns true if the instance's request URL points to localhost.</summary>
        private static bool IsLocalHostMode(object instance)
        {
            // Reflection runs only when ControlDomainPolicy is granted; otherwise the result is
            // false. The loop follows Context, then Request, then Url through public or non-public
            // instance properties. A missing step keeps the current object, so the final text test
            // decides.
            if (SecurityManager.IsGranted(new SecurityPermission(SecurityPermissionFlag.ControlDomainPolicy)))
            {
                BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                string urlExpr = "Context.Request.Url";

                foreach (string propName in urlExpr.Split('.'))
                {
                    if (instance != null)
                    {
                        PropertyInfo pi = instance.GetType().GetProperty(propName, bindingFlags);
                        if (pi != null)
                        {
                            instance = pi.GetValue(instance, null);
                        }
                    }
                }

                if (instance != null)
                {
                    string url = instance.ToString();
                    return url.StartsWith("http://localhost", StringComparison.OrdinalIgnoreCase);
                }
            }

            return false;
        }

        private static bool IsDesignMode(LicenseContext context)
        {
            // Design time also includes running inside the Visual Studio app domain when
            // ControlDomainPolicy is granted. A SecurityException from that probe counts as
            // runtime.
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                return true;
            }
            if (SecurityManager.IsGranted(new SecurityPermission(SecurityPermissionFlag.ControlDomainPolicy)))
            {
                try
                {
                    return IsVsAppDomain();
                }
                catch (SecurityException)
                {
                    // testing CrossDomain config
                }
            }
            return false;
        }

        private static bool IsVsAppDomain()
        {
            // The check compares the DomainManager's ToString text with a fixed type name.
            // Runtimes below major version 2 always give false.
            if (Environment.Version.Major >= 2)
            {
                AppDomain domain = AppDomain.CurrentDomain;
                return domain.DomainManager != null
                    && domain.DomainManager.ToString() == "Microsoft.VisualStudio.CommonIDE.VsAppDomainManager";
            }
            return false;
        }
    }
}
