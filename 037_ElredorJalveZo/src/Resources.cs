/*
 * Gives typed access to the strings of the embedded resource Elredor.JalveZo.Resources. One
 * ResourceManager, created on first use, looks up each key by the property's own name. The
 * query-signing code joins several of these fragments into request queries.
 */
using System.Resources;

namespace Elredor.JalveZo
{
    /// <summary>
    /// Acceso a Resources.resx: textos y fragmentos de las direcciones de los servicios.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access and then reused, so every property shares one manager
                // and its resource cache.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Elredor.JalveZo.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Each lookup uses the current UI culture. GetString returns null when the key is missing,
        /// so a renamed key shows up as null rather than as an exception.
        /// </summary>
        internal static string REFERRAL_INVALIDTOKEN { get { return ResourceManager.GetString("REFERRAL_INVALIDTOKEN"); } }
        internal static string REFERRAL_URLREFERRAL { get { return ResourceManager.GetString("REFERRAL_URLREFERRAL"); } }
        internal static string REFERRAL_RESULTID { get { return ResourceManager.GetString("REFERRAL_RESULTID"); } }
        internal static string REFERRAL_RESULTDESC { get { return ResourceManager.GetString("REFERRAL_RESULTDESC"); } }
        internal static string URLTOKEN { get { return ResourceManager.GetString("URLTOKEN"); } }
        internal static string URLTIME { get { return ResourceManager.GetString("URLTIME"); } }
        internal static string URLSIGNATURE { get { return ResourceManager.GetString("URLSIGNATURE"); } }
        internal static string RESELLERVALIDATE { get { return ResourceManager.GetString("RESELLERVALIDATE"); } }
        internal static string RESELLERWEBSERVICEURL { get { return ResourceManager.GetString("RESELLERWEBSERVICEURL"); } }
        internal static string LEXREPORT_ERRORLEX { get { return ResourceManager.GetString("LEXREPORT_ERRORLEX"); } }
        internal static string TOKEN_ERROR_CONTENIDO { get { return ResourceManager.GetString("TOKEN_ERROR_CONTENIDO"); } }
    }
}
