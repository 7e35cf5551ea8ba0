using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
internal sealed class ImageResources
{
    private static ResourceManager resourceManager;
    private static CultureInfo resourceCulture;

    internal ImageResources()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (ReferenceEquals(resourceManager, null))
        {
            ResourceManager manager = new ResourceManager(StringResolver.aru(-406609740), typeof(ImageResources).Assembly);
            resourceManager = manager;
        }
        return resourceManager;
    }

    internal static CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(CultureInfo culture)
    {
        resourceCulture = culture;
    }

    internal static Bitmap GetBitmapFirst()
    {
        object obj = GetResourceManager().GetObject(StringResolver.aru(-406609722), resourceCulture);
        return (Bitmap) obj;
    }

    internal static Bitmap GetBitmapSecond()
    {
        object obj = GetResourceManager().GetObject(StringResolver.aru(-406609693), resourceCulture);
        return (Bitmap) obj;
    }

    internal static Bitmap GetBitmapThird()
    {
        object obj = GetResourceManager().GetObject(StringResolver.aru(-406609918), resourceCulture);
        return (Bitmap) obj;
    }

    internal static Icon GetIconFirst()
    {
        object obj = GetResourceManager().GetObject(StringResolver.aru(-406609862), resourceCulture);
        return (Icon) obj;
    }

    internal static Icon GetIconSecond()
    {
        object obj = GetResourceManager().GetObject(StringResolver.aru(-406609830), resourceCulture);
        return (Icon) obj;
    }

    internal static Icon GetIconThird()
    {
        object obj = GetResourceManager().GetObject(StringResolver.aru(-406609844), resourceCulture);
        return (Icon) obj;
    }

    internal static Icon GetIconFourth()
    {
        object obj = GetResourceManager().GetObject(StringResolver.aru(-406609819), resourceCulture);
        return (Icon) obj;
    }
}
