/*
 * Finds the Access databases of an ECA installation and turns ECA numeric codes into display text.
 * GetDatabasePath is the hub: it maps an installation folder and an optional company code to a
 * file under the DATOS subfolder. ValidateAppPath, GetEcaPathToImport and GetBBDDConection all
 * build on it. PathWithHostName rewrites a local path into a host-qualified one, after asking
 * Windows through WNetGetConnection whether the drive letter is a mapped network share. The
 * ToString helpers return an empty string for any code they do not list.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Enumerados;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.NavegaDoc.Data;
using System.Net;
using Elredor.NavegaDoc.Utils;

namespace Elredor.DTS.ECA
{
    class ECACommon
    {
        #region Constants

        internal const string DEFAULT_ECA_APP_PATH = "C:\\INTERWEB";
        /// <summary>
        /// Subfolder of the installation folder that holds every .MDB file resolved by
        /// GetDatabasePath.
        /// </summary>
        internal const string DEFAULT_ECA_DATA_PATH = "DATOS";
        /// <summary>
        /// Despite the name, this is the file name of the master database, not a table;
        /// GetDatabasePath falls back to it when no company code is given.
        /// </summary>
        internal const string MASTER_BBDD_TABLE = "EMPRESAS.MDB";
        #endregion

        /// <summary>
        /// Win32 call from mpr.dll. For a drive such as "Z:" it writes the remote name of the
        /// network connection into remoteName and returns 0. A nonzero return means the drive is
        /// not a mapped connection or the buffer of length characters was too small.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection(
                    [MarshalAs(UnmanagedType.LPTStr)] string localName,
                    [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);

        /// <summary>
        /// Recupera la ruta de la BBDD dado el path de la instalación y el código de empresa
        /// Si no encontramos código de empresa devuelve la ruta de la BBDD maestra
        /// </summary>
        /// <param name="app_path"></param>
        /// <param name="company_code"></param>
        /// <returns></returns>
        internal static string GetDatabasePath(string app_path, string company_code)
        {
            string db_file_name = string.Empty;
            // Null and empty codes both select the master database; for code "01" the file name
            // becomes E01GE.MDB.
            if (string.IsNullOrEmpty(company_code))
            {
                db_file_name = ECACommon.MASTER_BBDD_TABLE;
            }
            else
            {
                db_file_name = string.Format("E{0}GE.MDB", company_code);
            }
            // Path.Combine throws on a null app_path, and on older frameworks on illegal path
            // characters; callers then receive null, which File.Exists treats as absent. Example:
            // "C:\INTERWEB" with "01" gives C:\INTERWEB\DATOS\E01GE.MDB.
            try
            {
                return Path.Combine(app_path, string.Format("{0}\\{1}", ECACommon.DEFAULT_ECA_DATA_PATH, db_file_name));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// An installation folder counts as valid only when its master database DATOS\EMPRESAS.MDB
        /// exists; company databases are not checked here.
        /// </summary>
        internal static bool ValidateAppPath(string app_path)
        {
            string tab_database_path = ECACommon.GetDatabasePath(app_path, null);
            return File.Exists(tab_database_path);
        }

        internal static string GetEcaPathToImport()
        {
            // GetDirectoryName is applied twice to the base directory. When BaseDirectory ends in
            // a separator, as it usually does, the first call for C:\INTERWEB\DTS\ only drops that
            // separator, so the candidate is C:\INTERWEB.
            string test_path = Path.GetDirectoryName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
            if (ECACommon.ValidateAppPath(test_path))
            {
                return test_path;
            }
            // An empty string, not null, signals that no installation was found next to the
            // running program.
            return string.Empty;
        }

        internal static ParametrosConexion GetBBDDConection(string eca_app_path, string company_code)
        {
            // Every ECA database is opened as Access; an empty company code yields connection
            // parameters for the master database.
            ParametrosConexion param = new ParametrosConexion()
            {
                tipoServidorBBDD = TipoServidorBBDD.ACCESS,
                baseDatos = ECACommon.GetDatabasePath(eca_app_path, company_code)
            };
            return param;
        }
        /// <summary>
        /// Devuelve la descripción de la actividad
        /// </summary>
        /// <param name="ejercicio_actividad">Datos de actividad y ejercicio</param>
        /// <returns></returns>
        public static string ObtenerDescripcionActividad(ImportDataFiscal.EjercicioActividadRow ejercicio_actividad)
        {
            // CodActividad is padded to two digits, so activity 3 of type 2 under IRPF regime 1
            // reads "- 03 - Empresarial Estimación Objetiva". Unknown type or regime codes leave
            // empty text between the separators.
            string descripcion_actividad = string.Format("- {0} - {1} {2}", ejercicio_actividad.CodActividad.ToString("D2"),
                                                                    ECACommon.TipoActividadToString(ejercicio_actividad.TipoActividad),
                                                                    ECACommon.RegimenIRPFToString(ejercicio_actividad.RegimenIRPF));
            return descripcion_actividad;
        }

        #region Enumerations ToString

        public static string RegimenIVAToString(int regimen_iva)
        {
            string regimen_IVA_result = string.Empty;
            // Codes outside 1 to 5, including 0, match no case and return an empty string.
            switch (regimen_iva)
            {
                case 1:
                    regimen_IVA_result = "General [BASE]";
                    break;
                case 2:
                    regimen_IVA_result = "Simplificado [BASE]";
                    break;
                case 3:
                    regimen_IVA_result = "Rec. Equivalencia [BASE+IVA+REC]";
                    break;
                case 4:
                    regimen_IVA_result = "Exento [BASE+IVA+REC]";
                    break;
                case 5:
                    regimen_IVA_result = "Agrario [BASE+IVA+REC]";
                    break;
            }
            return regimen_IVA_result;
        }

        public static string RegimenIRPFToString(int regimen_irpf)
        {
            string regimen_IRPF_result = string.Empty;
            // Only codes 1 to 3 are known; any other regime shows as an empty string in the
            // activity description.
            switch (regimen_irpf)
            {
                case 1:
                    regimen_IRPF_result = "Estimación Objetiva";
                    break;
                case 2:
                    regimen_IRPF_result = "Estimación Directa Simplificada";
                    break;
                case 3:
                    regimen_IRPF_result = "Estimación Directa Profesionales";
                    break;
            }
            return regimen_IRPF_result;
        }

        public static string RamoActividadToString(int ramo_actividad)
        {
            string ramo_actividad_result = string.Empty;
            // Codes outside 1 to 4 return an empty string.
            switch (ramo_actividad)
            {
                case 1:
                    ramo_actividad_result = "Industriales, de fabricación, y Mineras";
                    break;
                case 2:
                    ramo_actividad_result = "Comercial y servicios";
                    break;
                case 3:
                    ramo_actividad_result = "Profesionales y artísticos";
                    break;
                case 4:
                    ramo_actividad_result = "Agrícolas, ganaderas, Forestales y Pesqueras";
                    break;
            }
            return ramo_actividad_result;
        }

        public static string TipoActividadToString(int tipo_actividad)
        {
            string tipo_actividad_result = string.Empty;
            // Codes outside 1 to 4 return an empty string, which also blanks the type part of the
            // activity description.
            switch (tipo_actividad)
            {
                case 1:
                    tipo_actividad_result = "Profesional";
                    break;
                case 2:
                    tipo_actividad_result = "Empresarial";
                    break;
                case 3:
                    tipo_actividad_result = "Agraria";
                    break;
                case 4:
                    tipo_actividad_result = "Artistica";
                    break;
            }
            return tipo_actividad_result;
        }
        #endregion

        internal enum ImportOperationEnum
        {
            ImportNewData,
            UpdateCurrentData
        }

        /// <summary>
        /// ObtenerDatosEmpresas stores this host-qualified form of the installation path as the
        /// PATHINSWG of every company row.
        /// </summary>
        public static string TransformPhisicalPathToNavegadocPath(string phisicalPath)
        {
            return ECACommon.PathWithHostName(phisicalPath);
        }
        /// <summary>
        /// Obtiene el path con el nombre de host
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal static string PathWithHostName(string path)
        {
            // The path is resolved to UNC first, then upper-cased and trimmed of whitespace, so
            // c:\interweb and C:\INTERWEB give the same result.
            string fullpath = ECACommon.GetUNCPath(path).ToUpper().Trim();
            string[] parts = fullpath.Split('\\');
            // This branch runs only when the path still starts with a drive letter, meaning the
            // drive is local or unmapped. Its drive part is replaced by the host name and a
            // leading backslash is added. A UNC result has an empty first segment and passes
            // through unchanged.
            if (parts[0].IndexOf(':') != -1)
            {
                fullpath = @"\" + fullpath.Replace(parts[0], ECACommon.GetHostLocalName());
            }
            return fullpath;
        }
        /// <summary>
        /// Obtiene el path UNC correspondiente dado un path local (HOST\\fichero)
        /// </summary>
        /// <param name="originalPath"></param>
        /// <returns></returns>
        internal static string GetUNCPath(string originalPath)
        {
            // The buffer holds 512 characters; size is passed by reference and may be updated by
            // the call.
            StringBuilder sb = new StringBuilder(512);
            int size = sb.Capacity;

            // look for the {LETTER}: combination ...
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                // don't use char.IsLetter here - as that can be misleading
                // the only valid drive letters are a-z && A-Z.
                char c = originalPath[0];
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    // Only the two-character drive such as "Z:" is passed. A nonzero result, as
                    // for a local disk or an unmapped drive, leaves the path untouched.
                    int error = WNetGetConnection(originalPath.Substring(0, 2),
                                                      sb, ref size);
                    if (error == 0)
                    {
                        // The part after the root is kept. For "Z:\INTERWEB" with Z: mapped to
                        // \\SRV\APPS, the root "Z:\" is cut off and the result is
                        // \\SRV\APPS\INTERWEB. TrimEnd strips trailing whitespace from the
                        // returned share name.
                        string path = Path.GetFullPath(originalPath).Substring(Path.GetPathRoot(originalPath).Length);
                        return Path.Combine(sb.ToString().TrimEnd(), path);
                    }
                }
            }

            // The path is returned as given when it is shorter than three characters, has no drive
            // letter, or is on an unmapped drive.
            return originalPath;
        }

        private static string GetHostLocalName()
        {
            // Dns.GetHostName gives the local computer name, which becomes the first segment of
            // rewritten paths.
            return Dns.GetHostName();
        }
    }
}
