using System;
using System.IO;

namespace Elredor.Import_Export
{
    /// <summary>
    /// Where the import/export files live: DestinoDatos.xml and the plug-in assemblies it names sit in
    /// the application folder.
    /// </summary>
    public static class Import
    {
        /// <summary>
        /// The application folder, ending in a separator, so that a file name can be appended.
        /// </summary>
        public static string getExePath()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
