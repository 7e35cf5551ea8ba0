using System.Configuration;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace App.Tests
{
    /// <summary>
    /// FirebirdClient reads System.Web's HostingEnvironment on each Open when System.Web is loaded (the xunit adapter loads it).
    /// Under Mono that first read hands ConfigurationManager over to System.Web's configuration, which outside a web host
    /// does not read the test domain's config file, so App.config's appSettings vanish. Let that happen here, before any test,
    /// and give the test domain its own configuration back.
    /// </summary>
    static class MonoConfiguration
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Keep()
        {
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object own = field == null ? null : field.GetValue(null);
            string unused = System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath;
            if (own != null)
                field.SetValue(null, own);
        }
    }
}
