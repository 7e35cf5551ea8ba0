/*
 * Static helpers for patching the installation folder: the running application domain's base
 * directory, plus file delete and overwriting copy that report failure as false instead of
 * throwing. Deleting a file that does not exist counts as success.
 */
using System;
using System.IO;

namespace Elredor.UpdateManager
{
    /// <summary>
    /// Operaciones sobre los ficheros del directorio de instalación al aplicar parches.
    /// </summary>
    public static class Installer
    {
        public static string GetInstalationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static bool DeleteFile(string file_name)
        {
            try
            {
                if (File.Exists(file_name))
                {
                    File.Delete(file_name);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CopyFile(string source, string destination)
        {
            try
            {
                // Passing true overwrites an existing destination file instead of failing.
                File.Copy(source, destination, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
