using System;

#pragma warning disable 1591

namespace C1.Util.Licensing
{
    // Used to provide an assembly level GUID for those assemblies that don't specify their GUID in each individual distributable type.

    /// <summary>
    /// Backwards compatatibility for the 1.x ZenleRenKeyAttribute.
    /// So 1.0.x control can be replaced by 1.1 control and retain license.
    /// </summary>
    [Obsolete("Replace with a C1ProductInfoAttribute.", true)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal class ZenleRenKeyAttribute : C1ProductInfoAttribute
    {
        public ZenleRenKeyAttribute(String studioGUID)
            : base(null, studioGUID)
        {
        }
    }

    /// <summary>
    /// Backwards compatatibility for the 1.x C1ProductExtraCodeAttribute.
    /// </summary>
    [Obsolete("Replace with a C1ProductInfoAttribute.", true)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal class C1ProductExtraCodeAttribute : C1ProductInfoAttribute
    {
        public C1ProductExtraCodeAttribute(string code, string guid)
            : base(code, guid)
        {
        }
    }
}
