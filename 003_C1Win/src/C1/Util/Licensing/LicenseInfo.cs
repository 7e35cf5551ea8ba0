/*
 * Carries the outcome of one licensing check for a type: its status, the license object when one
 * was found, and flags set by the validator. The status drives IsValid and IsExpired.
 * EvaluationDaysElapsed reads or records a first-use date in the current user's registry to count
 * evaluation days.
 */
using System;
using Microsoft.Win32;
using System.Security;
using System.Windows.Forms;

#pragma warning disable 1591

namespace C1.Util.Licensing
{
    internal class LicenseInfo
    {
        private LicenseStatus _licenseStatus;
        private ProductLicense _license;
        private Type _type;
        private bool _shouldNag;
        private bool _localHost;

        internal LicenseInfo(Type type, LicenseStatus licenseStatus, ProductLicense license)
        {
            this.Type = type;
            this.LicenseStatus = licenseStatus;
            this.License = license;
        }

        internal LicenseInfo(Type type, LicenseStatus licenseStatus)
            : this(type, licenseStatus, null)
        {
        }

        internal LicenseStatus LicenseStatus
        {
            get { return _licenseStatus; }
            set { _licenseStatus = value; }
        }

        internal ProductLicense License
        {
            get { return _license; }
            set { _license = value; }
        }

        internal Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Returns -1 for Unlicensed status. For any other status, the first call for a type stores
        /// today's date and yields 0, and later calls count whole days since the stored date. Any
        /// registry or parse failure is swallowed, and the count falls back to 0 because firstUsage
        /// stays at today.
        /// </summary>
        internal int EvaluationDaysElapsed
        {
            get
            {
                if (this.LicenseStatus == LicenseStatus.Unlicensed)
                    return -1;

                DateTime firstUsage = DateTime.Today;
                try
                {
                    RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\VelteNor\UsageData");
                    if (key != null)
                    {
                        // The value name is the decimal text of the type name's hash code, so it
                        // is shared by all LicenseInfo objects for the same type.
                        string keyName = this.Type.ToString().GetHashCode().ToString();
                        object keyValue = key.GetValue(keyName);
                        if (keyValue == null)
                        {
                            key.SetValue(keyName, DateTime.Today.ToBinary().ToString());
                        }
                        else if (keyValue is String)
                        {
                            // Stored values are DateTime.ToBinary output written as decimal text.
                            // A value of any other kind leaves firstUsage at today.
                            firstUsage = DateTime.FromBinary(long.Parse((string)keyValue));
                        }
                    }
                }
                catch
                {
                }
                return (int)DateTime.Today.Subtract(firstUsage).TotalDays;
            }
        }

        /// <summary>
        /// Set by ProviderInfo.Validate on the process's first unsilenced failure when no nag
        /// dialog was shown, so the caller can do the nagging itself.
        /// </summary>
        internal bool ShouldNag
        {
            get { return _shouldNag; }
            set { _shouldNag = value; }
        }

        internal bool IsValid
        {
            get { return LicenseStatus == LicenseStatus.Valid; }
        }
        internal bool IsExpired
        {
            get { return LicenseStatus == LicenseStatus.Expired; }
        }

        internal bool IsLocalHost
        {
            get { return _localHost; }
            set { _localHost = value; }
        }

        [Obsolete("Use 'IsValid' or 'LicenseStatus' instead.")]
        internal bool Full
        {
            get { return IsValid; }
        }

        [Obsolete("Use 'IsExpired' or 'LicenseStatus' instead.")]
        internal bool Expired
        {
            get { return IsExpired; }
        }
    }
}
