namespace Elredor.UpdateManager
{
    /// <summary>
    /// Nombres del fichero pedido al servidor de actualizaciones y de los elementos de su respuesta:
    /// &lt;update&gt;&lt;producto/&gt;&lt;version/&gt;&lt;versionInstalada/&gt;&lt;estado/&gt;&lt;patch/&gt;&lt;obligatoria/&gt;&lt;filename/&gt;&lt;md5/&gt;
    /// &lt;ficheros&gt;&lt;fichero&gt;&lt;nombre/&gt;&lt;ruta/&gt;&lt;version/&gt;&lt;filename/&gt;&lt;md5/&gt;&lt;/fichero&gt;&lt;/ficheros&gt;&lt;/update&gt;
    /// </summary>
    public partial class Updater
    {
        // {0} producto, {1} versión instalada
        private static string FILENAME_MASK = "{0}_{1}.xml";
        private static string FILE_SERVER_PATH = "update";

        // Raíz de la respuesta del servidor cuando no tiene datos del producto
        private static string XML_ROOT = "root";
        private static string XML_VERSION = "version";
        private static string XML_PRODUCT_VERSION = "versionInstalada";
        private static string XML_PATCH = "patch";
        private static string XML_MANDATORY = "obligatoria";
        private static string XML_FILENAME = "filename";
        private static string XML_MD5 = "md5";
        private static string XML_OK = "OK";
        private static string XML_NEW_VERSION = "NEW_VERSION";

        private static string XML_PATCH_FILES = "ficheros";
        private static string XML_PATCH_FILE = "fichero";
        private static string XML_PATCH_FILE_NAME = "nombre";
        private static string XML_PATCH_FILE_PATH = "ruta";
        private static string XML_PATCH_FILE_VERSION_MACHINE = "versionLocal";
        private static string XML_PATCH_RETRY_COUNT = "intentos";
        private static string XML_ATT_FILE_DOWNLOAD_OK = "descargado";
        private static string XML_XPATH_PATCHES = "ficheros/fichero";
        // {0}: valor de XML_ATT_FILE_DOWNLOAD_OK de los ya descargados
        private static string XML_PATCHES_NOT_DOWNLOADED_XPATH = "ficheros/fichero[not(@descargado) or @descargado!='{0}']";

        private static string filename_extension_old = ".old";
    }
}
