/*
 * Shared helpers that find the external fiscal application's data folder, build the OleDb
 * connection to its master .mdb, check that the database has the expected version table, and
 * obtain an instance GUID. The folder comes from a registry value or from a default directory. The
 * other helpers take that folder and open the database through AlritraImportBR.ExecuteQuery. The
 * instance GUID is looked up in an Empresa.gui file, then in the DBVersion table. When that table
 * has no GUID_BD column, a GUID is created and written to the file.
 */
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Enumerados;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.NavegaDoc.Utils;
using System;
using System.IO;
using System.Data;
using System.Linq;
using Microsoft.Win32;

namespace Elredor.DTS.Alritra
{
    class AlritraCommon
    {
        /// <summary>
        /// Used only when the registry key is absent and this directory exists.
        /// </summary>
        internal const string DEFAULT_ALRITRA_APP_PATH = @"C:\ApKeyfis\Key2000\GestionFiscal";
        /// <summary>
        /// The master database's file name: it is appended to the folder for the connection and
        /// stripped from the registry value.
        /// </summary>
        internal const string MASTER_BBDD_TABLE = "KF_A2000.mdb";

        /// <summary>
        /// The registry value holds the full .mdb path; GetAlritraPathToImport strips the file name
        /// from it.
        /// </summary>
        internal const string REGISTRY_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Keyfis2000GestionFiscal.exe";
        /// <summary>
        /// Value name read under REGISTRY_KEY in HKEY_LOCAL_MACHINE.
        /// </summary>
        internal const string REGISTRY_VALUE = "IniRutaBD";

        public enum TipoErrorAlritraAppPath { ninguno, path_incorrecto, app_no_instalada, verion_alritra_no_valida };

        /// <summary>
        /// A null or empty path maps to app_no_instalada. Any other path is valid only if the
        /// DBVersion query succeeds and its result has a GUID_BD column, so the database must open
        /// as well.
        /// </summary>
        internal static TipoErrorAlritraAppPath ValidateAppPath(string appPath)
        {
            if (string.IsNullOrEmpty(appPath))
            {
                return TipoErrorAlritraAppPath.app_no_instalada;
            }

            if(!isValidAppVersion(appPath))
            {
                return TipoErrorAlritraAppPath.verion_alritra_no_valida;
            }

            return TipoErrorAlritraAppPath.ninguno;
        }

        /// <summary>
        /// Example: folder C:\Data gives baseDatos C:\Data\KF_A2000.mdb, opened through the OleDb
        /// server type.
        /// </summary>
        internal static ParametrosConexion GetBBDDConection(string alritraAppPath)
        {
            return new ParametrosConexion()
            {
                tipoServidorBBDD = TipoServidorBBDD.OleDb,
                baseDatos = alritraAppPath + "\\" + MASTER_BBDD_TABLE
            };
        }

        /// <summary>
        /// Lookup order: a non-empty first line of Empresa.gui wins. Otherwise GUID_BD is taken
        /// from the first DBVersion row. If the table lacks that column, the GUID comes from
        /// manageGUIDInstanceFromFile, which creates one. The result is empty when the query fails,
        /// or when the column exists but the table has no rows.
        /// </summary>
        internal static string getGUIDInstanceSWG(string alritraAppPath)
        {
            string guidInstanceSWG = getGuidInstanceFromFile(alritraAppPath);

            if (!string.IsNullOrEmpty(guidInstanceSWG))
            {
                return guidInstanceSWG;
            }
            else
            {
                DataTable resultVersion = new DataTable();
                bool salidaVersion = AlritraImportBR.ExecuteQuery("SELECT * FROM DBVersion", alritraAppPath, resultVersion);

                if (salidaVersion)
                {
                    if (resultVersion.Columns.Contains("GUID_BD"))
                    {
                        if (resultVersion.Rows.Count > 0)
                        {
                            guidInstanceSWG = resultVersion.Rows[0]["GUID_BD"].ToString();
                        }
                    }
                    else
                    {
                        guidInstanceSWG = manageGUIDInstanceFromFile(alritraAppPath);
                    }
                }
            }

            return guidInstanceSWG;
        }

        /// <summary>
        /// Returns the first line of Empresa.gui as read, or empty when the file is missing or has
        /// no lines.
        /// </summary>
        private static string getGuidInstanceFromFile(string alritraAppPath)
        {
            string result = string.Empty;

            string fileIdEmpresa = alritraAppPath + "\\Empresa.gui";
            FileInfo infoFileEmpresa = new FileInfo(fileIdEmpresa);
            if (infoFileEmpresa.Exists)
            {
                StreamReader reader = new StreamReader(fileIdEmpresa);
                string idEmpresa = string.Empty;
                idEmpresa = reader.ReadLine();
                if (idEmpresa != null)
                {
                    result = idEmpresa;
                }
                reader.Close();
                reader.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Reuses the GUID stored in Empresa.gui, or creates a new one and tries to write it. The
        /// new GUID is returned even when writing fails, so a later call could produce a different
        /// one.
        /// </summary>
        internal static string manageGUIDInstanceFromFile(string alritraAppPath)
        {
            string result;
            string fileIdEmpresa = alritraAppPath + "\\" + "Empresa.gui";

            result = getGuidInstanceFromFile(alritraAppPath);

            if (string.IsNullOrEmpty(result))
            {
                result = Guid.NewGuid().ToString();

                generateIdFile(result, alritraAppPath);
            }

            return result;
        }

        private static void generateIdFile(string guidInstance, string alritraAppPath)
        {
            string fileIdEmpresa = alritraAppPath + "\\Empresa.gui";
            // Any write error is caught and ignored, so callers cannot tell whether the file now
            // exists.
            try
            {
                StreamWriter swEmpresa = new StreamWriter(fileIdEmpresa);
                swEmpresa.WriteLine(guidInstance);
                swEmpresa.Flush();
                swEmpresa.Close();
                swEmpresa.Dispose();
                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the same DBVersion query as getGUIDInstanceSWG. It returns true only when the query
        /// succeeds and GUID_BD is among the result columns; the row count is not considered.
        /// </summary>
        private static bool isValidAppVersion(string alritraAppPath)
        {
            DataTable resultVersion = new DataTable();
            bool salidaVersion = AlritraImportBR.ExecuteQuery("SELECT * FROM DBVersion", alritraAppPath, resultVersion);
            if (salidaVersion)
            {
                if (resultVersion.Columns.Contains("GUID_BD"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With the registry key present, the folder is its IniRutaBD value minus \KF_A2000.mdb,
        /// e.g. C:\Data\KF_A2000.mdb gives C:\Data. With the key absent, the folder is the default
        /// directory if it exists, otherwise empty, which ValidateAppPath reports as
        /// app_no_instalada.
        /// </summary>
        public static string GetAlritraPathToImport()
        {
            RegistryKey alritraPath = Registry.LocalMachine.OpenSubKey(REGISTRY_KEY);

            string alritraAppPath = string.Empty;

            if (alritraPath == null)
            {
                if (System.IO.Directory.Exists(DEFAULT_ALRITRA_APP_PATH))
                {
                    alritraAppPath = DEFAULT_ALRITRA_APP_PATH;
                }
            }
            else
            {
                alritraAppPath = alritraPath.GetValue(REGISTRY_VALUE).ToString().Replace(@"\" + MASTER_BBDD_TABLE, string.Empty);
            }
            return alritraAppPath;
        }
    }
}
