/*
 * Holds three optional address strings for an assembly or class. The type is marked obsolete with
 * the error flag set, so any use of it fails to compile.
 */
using System;

#pragma warning disable 1591

namespace C1.Util.Licensing
{
    [Obsolete("This is no longer used, just remove it.", true)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal class C1ProductSupportAttribute : Attribute
    {
        internal readonly string SupportURL;
        internal readonly string NewsgroupURL;
        internal readonly string UpdatesURL;

        public C1ProductSupportAttribute(string supportURL, string newsgroupURL, string updatesURL)
        {
            // Null or empty arguments are stored as String.Empty, so no field is null after
            // construction.
            SupportURL = (String.IsNullOrEmpty(supportURL)) ? String.Empty : supportURL;
            NewsgroupURL = (String.IsNullOrEmpty(newsgroupURL)) ? String.Empty : newsgroupURL;
            UpdatesURL = (String.IsNullOrEmpty(updatesURL)) ? String.Empty : updatesURL;
        }
    }
}
