namespace Elredor.NavegaDoc.Utils
{
    /// <summary>
    /// Names the application shares: setting keys, database, tab and ribbon names, paths and the
    /// keys of its messages in Multilenguaje.
    /// </summary>
    public class Constantes
    {
        /// <summary>
        /// appSettings keys of the main database connection (033 AppGlobals); a missing key throws.
        /// </summary>
        public class BBDD_CONNECTION_STRING_PARAMS
        {
            public const string HOST_SERVER = "HOST_SERVER";
            public const string IP_SERVER = "IP_SERVER";
            public const string DOMAIN = "DOMAIN";
            public const string NAME_BBDD = "NAME_BBDD";
            public const string USER = "USER";
            public const string PASSWORD = "PASSWORD";
            public const string PORT = "PORT";
            public const string CHARSET_BBDD = "CHARSET_BBDD";
        }

        public const string TRAZABILIDADDB = "TRAZABILIDADDB";
        public const string NAVEGADOC_ROOT = @"C:\NavegaDoc";
        public const string SEPARATOR_TITLE_PRODUCT = " - ";

        // Section of the user profile (an XML element name) that holds the culture name.
        public const string s_COD_USER_PROFILE_LANGUAGE = "Language";
        // {0} is the application directory.
        public const string s_DASHBOARD_PLUGINREFRESH_LOCKFILE = @"{0}temp\dashboard_pluginrefresh.lock";
        // The Lanrato client assembly (042), beside the application, and the type 033 creates.
        public const string s_IU_LANRATO_PATH = "Elredor.LanratoClient.dll";
        public const string s_TYPE_GET_LANRATO_INSTANCE = "Elredor.LanratoClient.LanratoClient";
        public const string s_METHOD_GET_DOCUMENT_COUNTERS = "GetDocumentCounters";
        // {0} is the client account id.
        public const string s_UBYQUOCLIENT_STOREDB = "STORE_{0}";
        public const string s_XML_ATTRIBUTE_IDREPOSITORYOBJECT = "id";

        public const string s_MSG_ELREDORDOCS_ERROR = "ElredorDocs - Error";
        public const string s_MSG_UPDATE_AVAILABLE = "MSG_UPDATE_AVAILABLE";
        public const string s_MSG_UPDATE_DOWNLOADED = "MSG_UPDATE_DOWNLOADED";
        public const string s_MSG_UPDATE_REQUIRED = "MSG_UPDATE_REQUIRED";
        public const string s_MSG_YOU_CAN_NOT_START_APPLICATION = "MSG_YOU_CAN_NOT_START_APPLICATION";

        // The repository of a client account is this prefix followed by the account id.
        public const string s_RUTA_REPOSITORIOCLIENTE = "Cliente";
        public const string s_RUTA_ESQUEMARELATIONSHIPS = @"Schemas\Relationships.xsd";
        // Batch folders, under the application directory.
        public const string s_RUTA_DESKTOP_LININGUARDA = @"Lotes\Desktop\";
        public const string s_RUTA_WEB_LININGUARDA = @"Lotes\Web\";

        // Names of the main ribbon's tabs (MainForm2's designer names them).
        public const string s_TAB_INICIO_RAPIDO = "ou";
        public const string s_TAB_CONTAMATICA = "pt";
        public const string s_TAB_BACKEND = "pg";

        public const string s_TITULO_ACTUALIZACION = "TITULO_ACTUALIZACION";
        public const string s_TITULO_INICIO = "TITULO_INICIO";
        public const string s_TITULO_MENSAJES_ELREDORDOCS = "TITULO_MENSAJES_ELREDORDOCS";
    }
}

namespace Elredor.INavegaDoc.Utils
{
    /// <summary>
    /// The same constants under the namespace 033 AppGlobals imports.
    /// </summary>
    public class Constantes : Elredor.NavegaDoc.Utils.Constantes
    {
    }
}
