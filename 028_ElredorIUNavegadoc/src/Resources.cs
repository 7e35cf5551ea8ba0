using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
internal sealed partial class Resources
{
	internal Resources()
	{
	}

	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;
}
