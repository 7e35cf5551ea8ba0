/*
 * Gives the partial AccountingEntryLinker a parameterless constructor, and declares a resource
 * class holding a static resource manager and culture, with an empty internal constructor.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

internal sealed partial class AccountingEntryLinker
{
    public AccountingEntryLinker()
    {
    }
}

[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class StringResources
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal StringResources()
    {
    }
}
