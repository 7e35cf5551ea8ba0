using System;

#pragma warning disable 1591

namespace C1.Util.Licensing
{
    /// <summary>
    /// Mark each C1 component for obfuscators and inspection tools
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    internal class C1AboutNameAttribute : Attribute
    {
        string _aboutName;

        /// <summary>
        /// Create the attribute.
        /// </summary>
        public C1AboutNameAttribute(string aboutName)
        {
            _aboutName = aboutName;
        }

        /// <summary>
        /// Returns the AboutName passed to the constructor.
        /// </summary>
        public string AboutName
        {
            get { return _aboutName; }
        }
    }
}
