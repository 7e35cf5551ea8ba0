/*
 * Checks an update server for a newer build of the target executable and downloads either a full
 * installer or individual patch files into a .TmpUpd folder beside it. Each download is verified
 * by MD5 before it is installed. CheckForNewVersions either reloads a saved update.dat.xml or
 * sends an asynchronous GET whose reply passes through web_helper_OnCambioPeticion,
 * SetInfoDataNewUpdate and SendNewDataToInterface, which set product_status. The download and
 * install methods read current_update_xml, so a check must finish first. Progress goes through the
 * OnProgreso overloads, which raise UpdateDataChanged carrying status and product_status, and
 * steps write to one daily log stream opened by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Text;

using Elredor.WebHelper;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Reflection;

namespace Elredor.UpdateManager
{
    /// <summary>
    /// Phase of the updater kept in status; it is copied into each CheckUpdateData and sent as the
    /// request tag, so web_helper_OnCambioPeticion can tell a version-check reply from a download
    /// reply.
    /// </summary>
    public enum CheckStatus
    {
        Initialized,
        CheckingVersion,
        DownloadingNewVersion,
        NewVersionDownloaded,
        ReadyForInstall,

        // Nombre con el que lo lee la aplicación: la comprobación ha terminado con una respuesta.
        NewVersionFound = CheckingVersion
    }

    /// <summary>
    /// Result of comparing the server description with the installed build, set by
    /// SendNewDataToInterface and copied into each CheckUpdateData; the aliases below share values
    /// with the members, so a switch cannot list both names of one value.
    /// </summary>
    public enum ProductStatus
    {
        Unknown,
        UpToDate,
        UpdatePending,
        UpdateMandatory,
        PatchPending,

        // Nombres con los que los lee la aplicación: una versión nueva se ofrece al usuario, un
        // parche se instala sin preguntar.
        PendingUpdate = PatchPending,
        UpdateRequired = UpdateMandatory,
        UpdateAvailable = UpdatePending
    }


    public partial class Updater
    {
        /// <summary>
        /// Retry limit. DownloadNewVersion increments before testing with &gt;=, so its third call
        /// on one instance stops and only two attempts run; DownloadPatch counts from a stored node
        /// that starts at 0, so each patch gets three attempts (0, 1, 2) and the fourth is refused.
        /// </summary>
        private static int NUMERO_MAXIMO_INTENTOS = 3;
        /// <summary>
        /// Shared by DownloadNewVersion and DownloadPatch; DownloadPatch resets it and reloads it
        /// from the patch element, so a patch download also changes the count left for the
        /// full-version download.
        /// </summary>
        private int numero_intentos_descarga = 0;
        /// <summary>
        /// Read once from the UpdateServerUrl application setting when the type is initialised,
        /// falling back to the literal when the key is absent; every WebWrapper here is built on
        /// it.
        /// </summary>
        private static string SERVER_URL_UPDATE = System.Configuration.ConfigurationManager.AppSettings["UpdateServerUrl"] ?? "https://updates.example/";
        /// <summary>
        /// Working folder created beside the target executable; it holds the daily log, the saved
        /// update description and every download.
        /// </summary>
        private static string NOMBRE_DIRECTORIO_TEMPORAL = ".TmpUpd";
        /// <summary>
        /// Saved copy of the update description; its presence is what IsThereAVersionReadyToInstall
        /// treats as a finished download.
        /// </summary>
        private static string FICHERO_XML_LEER_UPDATES = "update.dat.xml";
        private static string EXT_LOG = "log";
        private static string UPDATE_EXE_FILENAME = "Update.exe";

        /// <summary>
        /// Path of the executable that IsClosedParentProcess checks; the one-argument constructor
        /// takes it from the running program.
        /// </summary>
        private string process_to_update = null;
        private string product_name = null;
        /// <summary>
        /// Source of the product version sent to the server and of the directory that
        /// GetUpgradePath, and so every local path, is built on.
        /// </summary>
        private FileVersionInfo process_info = null;
        private WebWrapper web_helper = null;
        private CheckStatus status = CheckStatus.Initialized;
        private ProductStatus product_status = ProductStatus.Unknown;

        /// <summary>
        /// Update description from the server or from the saved copy; null until a check completes,
        /// and DownloadNewVersion, InstallNewVersion and GetUpdateLocalPath read it.
        /// </summary>
        private XElement current_update_xml = null;

        /// <summary>
        /// Reads the running executable's version data before opening the log, because
        /// GetLogFilename derives its folder from process_info; an empty name falls back to the
        /// executable path and the result is upper-cased.
        /// </summary>
        public Updater(string product_name)
        {
            process_info = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            process_to_update = process_info.FileName;
            current_update_xml = null;

            status = CheckStatus.Initialized;
            product_status = ProductStatus.Unknown;
            if (string.IsNullOrEmpty(product_name))
            {
                product_name = process_to_update;
            }
            this.product_name = product_name.ToUpper();
            // Creamos el objeto de access y nos suscribimos a los eventos
            web_helper = new WebWrapper(SERVER_URL_UPDATE);
            web_helper.OnCambioPeticion += new EventHandler<ArgumentoProgresoPeticionWebService>(web_helper_OnCambioPeticion);

            // Opened for append with ReadWrite sharing, so this handle does not block other
            // handles to the same daily file that also allow sharing.
            log_file = new FileStream(GetLogFilename(), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
        }


        /// <summary>
        /// Runs the one-argument constructor first, so the log is opened under the running
        /// program's .TmpUpd folder; afterwards process_info is replaced, so later paths use the
        /// given executable's folder. Unlike that constructor, the name kept here is not
        /// upper-cased.
        /// </summary>
        public Updater(string process_to_update, string product_name, FileVersionInfo process_info)
            : this(product_name)
        {
            this.process_info = process_info;
            if (string.IsNullOrEmpty(product_name))
            {
                product_name = process_to_update;
            }
            this.product_name = product_name;
            this.process_to_update = process_to_update;
        }


        // Este método mira si existe en local la descarga de una nueva versión
        // devuelve TRUE si existe, FALSE si no existe.
        public bool IsThereAVersionReadyToInstall()
        {
            Log("Comprobando si hay alguna versión descargada e instalable.");
            bool existe = false;
            string xml_update = GetUpdateDataLocalPath();
            if (File.Exists(xml_update))
            {
                existe = true;
            }
            return existe;
        }


        //Tries to run the installer as a new process
        public bool CheckForNewVersionsInNewProcess()
        {
            Log("CheckForNewVersionsInNewProcess");
            if (string.IsNullOrEmpty(product_name))
            {
                product_name = process_info.FileName;
            }
            string arguments = string.Format("\"{1}\" \"{0}\"", process_info.FileName, product_name);
            Log(string.Format("Iniciando instalador: {0} {1}", UPDATE_EXE_FILENAME, arguments));
            log_file.Close();

            // Update.exe is beside the program; Mono finds a bare file name only among executable files.
            ProcessHelper.ExecProcess(Path.Combine(Installer.GetInstalationPath(), UPDATE_EXE_FILENAME), arguments, false, false);
            return true;
        }

        public bool CheckForNewVersions()
        {
            if (IsThereAVersionReadyToInstall())
            {
                Log("Ya existe una versión descargada.");
                string local_path = GetUpdateDataLocalPath();
                current_update_xml = XElement.Load(local_path);
                SendNewDataToInterface();
                // Set after SendNewDataToInterface and before OnProgreso so the event carries
                // ReadyForInstall.
                status = CheckStatus.ReadyForInstall;
                OnProgreso(100, false);
            }
            else
            {
                Log("Comprobando si existe nueva versión en el servidor.");
                status = CheckStatus.CheckingVersion;
                string filename = string.Format( FILENAME_MASK, Path.GetFileNameWithoutExtension(product_name) , process_info.ProductVersion.Substring(0, Math.Min(8, process_info.ProductVersion.Length)));
                Log(filename);
                // status goes with the request as its tag; the callback casts it back to route the
                // reply to SetInfoDataNewUpdate.
                web_helper.InvocarAsincrono(Acciones.GET, FILE_SERVER_PATH, filename, (Stream)null, ContentType.XML, status);
            }

            return true;
        }


        /// <summary>
        /// Downloads the full installer into a .TMP file; completion and progress come back through
        /// web_helper_OnCambioPeticion, and a hash mismatch calls this method again until the retry
        /// limit makes it return false.
        /// </summary>
        public bool DownloadNewVersion()
        {
            numero_intentos_descarga++;
            if (numero_intentos_descarga >= NUMERO_MAXIMO_INTENTOS)
            {
                Log("No se pudo descargar el update después de varios intentos");
                return false;
            }
            // When XML_PATCH equals XML_OK the update is made of patch files, which
            // DownloadPatches handles, so nothing is downloaded and no event is raised here.
            bool no_existe = current_update_xml.Element(XML_PATCH).Value == XML_OK;
            if (!no_existe)
            {
                string localfilename = GetUpdateLocalPath();
                // An installer already renamed from .TMP is reported through OnProgreso with a
                // null stream, which skips the hash check and goes straight to saving the
                // description.
                if (File.Exists(localfilename))
                {
                    Log("Ya existe descargada la última versión.");
                    OnProgreso(null, false);
                }
                else
                {
                    Log("Empezando la descarga.");
                    status = CheckStatus.DownloadingNewVersion;
                    // Abrimos el fichero
                    FileStream file = null;
                    // Any failure to create the .TMP file leaves file null and is reported in the
                    // else branch as an error event at 0 percent.
                    try
                    {
                        string local_filepart = GetFileDownload();
                        file = new FileStream(local_filepart,FileMode.OpenOrCreate,FileAccess.Write);
                    }
                    catch
                    {
                    }

                    if (file != null)
                    {
                        // XML_FILENAME must hold an absolute URI, since Uri throws on a relative
                        // string; status, now DownloadingNewVersion, goes with the request so the
                        // callback passes the finished stream to OnProgreso(FileStream, bool).
                        Uri filename = new Uri(current_update_xml.Element(XML_FILENAME).Value);
                        Log(filename.ToString());
                        // Mandamos la petición
                        web_helper.DescargarFichero(filename, file, status);
                    }
                    else
                    {
                        Log("No se pudo crear el fichero temporal");
                        OnProgreso(0, true);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Starts one download for each element selected by XML_XPATH_PATCHES; the return values
        /// are ignored, so a patch that reached its retry limit shows only in the log.
        /// </summary>
        public void DownloadPatches()
        {
            IEnumerable<XElement> patches = current_update_xml.XPathSelectElements(XML_XPATH_PATCHES);
            foreach (XElement patch in patches)
            {
                DownloadPatch(patch);
            }
        }

        /// <summary>
        /// The retry count lives in the patch element under XML_PATCH_RETRY_COUNT, so it survives
        /// in current_update_xml and in the saved description; a missing node is created with 0,
        /// otherwise the stored value is parsed and increased, an unparsable value counting as 0
        /// and so becoming 1.
        /// </summary>
        public bool DownloadPatch(XElement patch_data)
        {
            numero_intentos_descarga = 0;

            //Buscamos el número de intentos
            var retry_node = patch_data.Element(XML_PATCH_RETRY_COUNT);
            if (retry_node == null)
            {
                patch_data.Add(new XElement(XML_PATCH_RETRY_COUNT, numero_intentos_descarga));
            }
            else
            {
                int.TryParse(retry_node.Value, out numero_intentos_descarga);
                numero_intentos_descarga++;
                retry_node.Value = numero_intentos_descarga.ToString();
            }
            if (numero_intentos_descarga >= NUMERO_MAXIMO_INTENTOS)
            {
                Log(patch_data.ToString());
                Log("No se pudo descargar el update después de varios intentos");
                return false;
            }

            // A file already at its final name skips the download and goes straight to the
            // completion check.
            string localfilename = GetPatchCompleteFilename(patch_data);
            if (File.Exists(localfilename))
            {
                Log("Ya existe descargada la última versión.");
                OnProgreso(null, patch_data, false);
            }
            else
            {
                Log("Empezando la descarga.");
                status = CheckStatus.DownloadingNewVersion;
                // Abrimos el fichero
                FileStream file = null;
                try
                {
                    string local_filepart = GetPatchFilenameDownload(patch_data);
                    file = new FileStream(local_filepart, FileMode.OpenOrCreate, FileAccess.Write);
                }
                catch
                {
                }

                if (file != null)
                {
                    // The flag is set to "False" before each attempt; only a matching hash turns
                    // it to "True", which the completion query built from
                    // XML_PATCHES_NOT_DOWNLOADED_XPATH reads.
                    var file_downloaded_ok=patch_data.Attribute(XML_ATT_FILE_DOWNLOAD_OK);
                    if (file_downloaded_ok == null)
                    {
                        file_downloaded_ok = new XAttribute(XML_ATT_FILE_DOWNLOAD_OK, string.Empty);
                        patch_data.Add(file_downloaded_ok);
                    }
                    file_downloaded_ok.Value = false.ToString();

                    Uri filename = new Uri (patch_data.Element(XML_FILENAME).Value);
                    Log(filename.ToString());
                    // Mandamos la petición
                    WebWrapper wrapper = new WebWrapper(SERVER_URL_UPDATE);
                    wrapper.OnCambioPeticion += new EventHandler<ArgumentoProgresoPeticionWebService>(wrapper_OnCambioPeticion);
                    wrapper.DescargarFichero(filename, file, patch_data);

                }
                else
                {
                    Log("No se pudo crear el fichero temporal");
                    OnProgreso(0, true);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when no target path is set; otherwise true only if the target process check
        /// passes and RestartOutlook then also reports closed.
        /// </summary>
        public bool IsClosedParentProcess()
        {
            bool closed = true;
            if (process_to_update!=null)
            {
                closed = ProcessHelper.IsClosedProcess(process_to_update);
                if (closed)
                {
                    closed = RestartOutlook();
                }
            }

            return closed;
        }

        /// <summary>
        /// Writes two empty marker files into the base directory, checks the two named processes in
        /// order (the second only when the first is closed), then deletes the markers. Failures
        /// writing or deleting RESTORE.CMD are ignored, while an exception from any other step
        /// makes the result false.
        /// </summary>
        private bool RestartOutlook()
        {
            bool closed = true;
            try
            {
                try
                {
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "RESTORE.CMD", string.Empty);
                }
                catch 
                {
                }
                
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "BAJAR-COM.CMD", string.Empty);
                //Esperamos a que se cierren outlook y excel
                closed = ProcessHelper.IsClosedProcess("outlook.exe");
                if (closed)
                {
                    closed = ProcessHelper.IsClosedProcess("excel.exe");
                }
                Installer.DeleteFile(AppDomain.CurrentDomain.BaseDirectory +  "BAJAR-COM.CMD");
                try
                {
                    Installer.DeleteFile(AppDomain.CurrentDomain.BaseDirectory + "RESTORE.CMD");
                }
                catch
                {
                }
            }
            catch
            {
                closed = false;
            }

            return closed;
        }

        /// <summary>
        /// A missing XML_PATCH element or the value XML_NEW_VERSION means a full installer, which
        /// is started if present, and the result is true. Otherwise patch files are copied, which
        /// needs administrator rights; without them IsUAcActive starts an elevated copy of this
        /// program and this call returns false. A patch description without XML_PATCH_FILES leaves
        /// the result true.
        /// </summary>
        public bool InstallNewVersion()
        {
            bool sucess = true;
            Log("Update empezada la instalación de la nueva versión.");
            IsClosedParentProcess();
            if (current_update_xml.Element(XML_PATCH)==null ||  current_update_xml.Element(XML_PATCH).Value == XML_NEW_VERSION)
            {
                string local_filename = GetUpdateLocalPath();
                if (File.Exists(local_filename) )
                {
                    Log("Descomprimiendo la nueva versión.");
                    ProcessHelper.ExecProcess(local_filename, string.Empty, false, false);
                }
                else
                {
                    Log("No se encuenta el fichero a instalar.");
                }
                // Borramos los ficheros temporales
                string xml_update = GetUpdateDataLocalPath();
                // Deleted even when the installer file was missing, so
                // IsThereAVersionReadyToInstall turns false either way.
                File.Delete(xml_update);
                sucess = true;
            }
            else
            {
                if (IsUAcActive())
                {
                    XElement files = current_update_xml.Element(XML_PATCH_FILES);
                    if (files != null)
                    {
                        sucess = InstallerFiles(files);
                    }
                }
                else
                {
                    // El product_status no es valido.
                    sucess = false;
                }
            }
            return sucess;
        }

        /// <summary>
        /// Replaces every listed file, stopping at the first failure because &amp;&amp; skips later
        /// calls once sucess is false. Success removes the backups; failure copies each existing
        /// backup back over its file. The saved description is deleted in both cases, so the update
        /// is no longer reported as ready.
        /// </summary>
        private bool InstallerFiles(XElement files_xml)
        {
            bool sucess = true;
            foreach (var xml_data in files_xml.Elements(XML_PATCH_FILE))
            {
                sucess = sucess && InstallerFile(xml_data);
            }

            if (sucess)
            {
                Log("Borrando backup existente");
                foreach (var xml_data in files_xml.Elements(XML_PATCH_FILE))
                {
                    string filename = xml_data.Element(XML_PATCH_FILE_NAME).Value;
                    string path = xml_data.Element(XML_PATCH_FILE_PATH).Value;

                    // The target is the install folder, then XML_PATCH_FILE_NAME, then
                    // XML_PATCH_FILE_PATH: install C:\App, name bin and path lib.dll give
                    // C:\App\bin\lib.dll. A rooted value makes Path.Combine drop the earlier
                    // parts, and any result outside the folder is skipped.
                    string file_path = Path.Combine(Installer.GetInstalationPath(), filename);
                    file_path = Path.Combine(file_path, path);
                    if (!IsInsideInstallationPath(file_path))
                    {
                        continue;
                    }
                    // Backup name is the target path plus filename_extension_old, the same name
                    // InstallerFile created.
                    string fullfilename = file_path + filename_extension_old;
                    Installer.DeleteFile(fullfilename);
                }
            }
            else
            {
                Log("Error al actualizar la aplicación");
                //Recuperamos los backups
                foreach (var xml_data in files_xml.Elements(XML_PATCH_FILE))
                {
                    string filename = xml_data.Element(XML_PATCH_FILE_NAME).Value;
                    string path = xml_data.Element(XML_PATCH_FILE_PATH).Value;

                    string file_path = Path.Combine(Installer.GetInstalationPath(), filename);
                    file_path = Path.Combine(file_path, path);
                    if (!IsInsideInstallationPath(file_path))
                    {
                        continue;
                    }
                    string file_path_backup = file_path + filename_extension_old;
                    // Only files that have a backup are restored; the current file is deleted
                    // first so the copy lands on an empty name.
                    if (File.Exists(file_path_backup))
                    {
                        Installer.DeleteFile(file_path);
                        Installer.CopyFile(file_path_backup, file_path);                            
                    }
                }
            }

            string xml_update = GetUpdateDataLocalPath();
            File.Delete(xml_update);

            return sucess;
        }

        /// <summary>
        /// Copies one downloaded patch over its target. An old backup is removed, the current file
        /// is copied to the backup name, and then the download at GetPatchCompleteFilename is
        /// copied in. Each step runs only if the previous one succeeded, and a target outside the
        /// installation folder fails at once without touching anything.
        /// </summary>
        private bool InstallerFile(XElement file_xml)
        {
            bool sucess = true;
            string filename_new = GetPatchCompleteFilename(file_xml);
            string filename = file_xml.Element(XML_PATCH_FILE_NAME).Value;
            string path = file_xml.Element(XML_PATCH_FILE_PATH).Value;

            string file_path = Path.Combine(Installer.GetInstalationPath(), filename);
            file_path = Path.Combine(file_path, path);
            if (!IsInsideInstallationPath(file_path))
            {
                Log(string.Format("Ruta fuera del directorio de instalación: {0}", file_path));
                return false;
            }
            string file_path_backup = file_path + filename_extension_old;
            
            if (File.Exists(file_path_backup))
            {
                sucess = Installer.DeleteFile(file_path_backup);
            }
            if (sucess)
            {
                sucess = Installer.CopyFile(file_path, file_path_backup);
            }
            // Copiamos el fichero
            if (sucess)
            {
                sucess =Installer.CopyFile(filename_new, file_path);
            }

            return sucess;
        }

        /// <summary>
        /// Both paths are made absolute and the base gets a trailing separator, so C:\App accepts
        /// C:\App\bin\lib.dll but rejects C:\AppData\lib.dll and C:\App itself. The comparison
        /// ignores case; an empty installation path falls back to the current directory.
        /// </summary>
        private static bool IsInsideInstallationPath(string file_path)
        {
            string installation_path = Installer.GetInstalationPath();
            string base_path = string.IsNullOrEmpty(installation_path)
                ? Directory.GetCurrentDirectory()
                : Path.GetFullPath(installation_path);
            if (!base_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                base_path += Path.DirectorySeparatorChar;
            }
            string full_path = Path.GetFullPath(file_path);
            return full_path.StartsWith(base_path, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true when this process may copy patch files itself: on any non-NT platform, on
        /// NT before major version 6, or when the process is already in the Administrators role.
        /// Otherwise it asks ProcessHelper to restart the executable with more privileges and the
        /// same arguments, then returns false.
        /// </summary>
        private bool IsUAcActive()
        {
            OperatingSystem os = Environment.OSVersion;
            Version vs = os.Version;

            // NT major version 6 and later are the releases with UAC.
            bool uac_active = os.Platform == PlatformID.Win32NT && vs.Major >= 6 ;
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            bool is_admin = principal.IsInRole(WindowsBuiltInRole.Administrator);

            if (uac_active && !is_admin)
            {
                string returnValue = string.Empty;
                string arguments = string.Empty;
                foreach (var arg in Environment.GetCommandLineArgs())
                {
                    // Skips the program path; the comparison is by value, so a later argument
                    // equal to it is dropped too. For app.exe APP C:\App the arguments become
                    // "APP" "C:\App" with a trailing space.
                    if ( arg == Environment.GetCommandLineArgs()[0] )
                    {
                        //No lo añadimos
                    }
                    else
                    {
                        arguments += string.Format("\"{0}\" ", arg);
                    }
                }
                Log("Invocamos al mismo proceso con mas privilegios");
                ProcessHelper.ExecProcess(Application.ExecutablePath, arguments, false, false, true,ref returnValue);
                return false;
            }
            else
            {
                Log("Ya somos administradores");
                return true;
            }

        }

        /// <summary>
        /// Returns the hash as upper-case hex without separators (bytes 0A 1B give "0A1B"); callers
        /// compare it with == against the server value, so that value must use the same case.
        /// </summary>
        public string GetMD5HashFromFile(string file_name)
        {
            FileStream file = new FileStream(file_name, System.IO.FileMode.Open);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            return BitConverter.ToString(retVal).Replace("-", ""); // hex string
        }


        /// <summary>
        /// Handles replies for the version check and the full download. An aborted request deletes
        /// the full-version temporaries and raises an error event before anything else. Otherwise,
        /// on completion, the CheckStatus tag picks the handler, and while the request runs only
        /// downloads forward their percentage.
        /// </summary>
        void web_helper_OnCambioPeticion(object sender, ArgumentoProgresoPeticionWebService peticion)
        {
            // Lo primero que hacemos es comprobar si ha existido un error en la descarga
            if (peticion.Estado == EstadoPeticion.Aborted)
            {
                Log("Error en la descarga");
                RemoveTemporalFiles();
                OnProgreso(0, true);
                return;
            }

            CheckStatus status = (CheckStatus)peticion.Pedidor;
            if (peticion.IsAllDone)
            {
                switch (status)
                {
                    case CheckStatus.CheckingVersion:
                        SetInfoDataNewUpdate(peticion.Resultado);
                        break;
                    case CheckStatus.DownloadingNewVersion:
                        bool error = peticion.Estado == EstadoPeticion.Aborted;
                        OnProgreso((FileStream)peticion.Resultado, error);
                        break;
                }
            }
            else
            {
                if (status == CheckStatus.DownloadingNewVersion)
                {
                    OnProgreso(peticion.Porcentaje, false);
                }
            }
        }

        /// <summary>
        /// Same pattern for patch downloads, with the patch element as the tag. The forwarded
        /// percentage belongs to one patch, not to all patches together.
        /// </summary>
        void wrapper_OnCambioPeticion(object sender, ArgumentoProgresoPeticionWebService peticion)
        {
            // Lo primero que hacemos es comprobar si ha existido un error en la descarga
            if (peticion.Estado == EstadoPeticion.Aborted)
            {
                Log("Error en la descarga");
                RemoveTemporalFiles();
                OnProgreso(0, true);
                return;
            }

            XElement patch = (XElement)peticion.Pedidor;

            if (peticion.IsAllDone)
            {
                bool error = peticion.Estado == EstadoPeticion.Aborted;
                OnProgreso((FileStream)peticion.Resultado, patch, error);
            }
            else
            {
                OnProgreso(peticion.Porcentaje, false);
            }

        }

        /// <summary>
        /// Parses the reply. A parse failure or a root named XML_ROOT, for which
        /// SendNewDataToInterface returns true, becomes an error event. The 0 percent event with
        /// status CheckingVersion ends the check.
        /// </summary>
        private void SetInfoDataNewUpdate(Stream xml_stream)
        {
            bool error=false;
            try
            {
                current_update_xml = XElement.Load(XmlReader.Create(xml_stream));
            }
            catch
            {
                error = true;
            }

            if (!error)
            {
                error = SendNewDataToInterface();
            }
            OnProgreso(0, error);
        }

        #region Access_Interface

        /// <summary>
        /// Completes the full-version download. The stream is flushed and closed before hashing so
        /// all bytes are on disk. A matching MD5 renames the .TMP to the final installer name; a
        /// mismatch deletes it and restarts the download, or raises an error event once retries run
        /// out. The description is saved only after the installer is in place.
        /// </summary>
        private void OnProgreso(FileStream file,bool error)
        {
            if (error)
            {
                OnProgreso(100, true);
                return;
            }
            if (file != null)
            {
                file.Flush();
                file.Close();

                string server_md5_update = current_update_xml.Element(XML_MD5).Value;
                string file_part_downloaded = GetFileDownload();
                string local_md5_file = GetMD5HashFromFile(file_part_downloaded);
                if (server_md5_update == local_md5_file)
                {
                    //Todo OK
                    File.Move(file_part_downloaded, GetUpdateLocalPath());
                }
                else
                {
                    // Volvemos a descargar el fichero, o si no existe continuamos
                    Log("Fichero corrupto, descartándolo.");
                    File.Delete(file_part_downloaded);
                    bool ok=DownloadNewVersion();
                    if (!ok)
                    {
                        OnProgreso(100, true);
                    }
                    return;
                }
            }

            Log("Update todo descargado.");
            status = CheckStatus.NewVersionDownloaded;
            string local_path = GetUpdateDataLocalPath();
            current_update_xml.Save(local_path);
            OnProgreso(100, false);
        }

        /// <summary>
        /// Completes one patch download with the same hash check and then marks the patch as
        /// downloaded. An error or a mismatch deletes the .TMP and retries this patch, giving up
        /// with an error event when DownloadPatch refuses. The description is saved and the 100
        /// percent event raised only when no undownloaded patch remains, so only the last patch to
        /// finish reports completion.
        /// </summary>
        private void OnProgreso(FileStream file, XElement patch , bool error)
        {
            if (error)
            {
                string file_path_part = GetPatchFilenameDownload(patch);
                Log("Fichero corrupto, procediendo de nuevo con la descarga.");
                File.Delete(file_path_part);
                bool ok = DownloadPatch(patch);
                if (!ok)
                {
                    OnProgreso(100, true);
                }
                return;
            }
            if (file != null)
            {
                file.Flush();
                file.Close();

                string server_md5 = patch.Element(XML_MD5).Value;
                string file_path_part = GetPatchFilenameDownload(patch);
                string local_md5_file = GetMD5HashFromFile(file_path_part);
                if (server_md5 == local_md5_file)
                {
                    //Todo OK
                    string file_path = GetPatchCompleteFilename(patch);
                    File.Move(file_path_part,file_path);
                    var file_downloaded_ok = patch.Attribute(XML_ATT_FILE_DOWNLOAD_OK);
                    if (file_downloaded_ok == null)
                    {
                        file_downloaded_ok = new XAttribute(XML_ATT_FILE_DOWNLOAD_OK, string.Empty);
                        patch.Add(file_downloaded_ok);
                    }
                    // Stored as "True"; the completion query is formatted with true, which
                    // string.Format also renders as "True", so the two match.
                    file_downloaded_ok.Value = true.ToString();
                }
                else
                {
                    // Volvemos a descargar el fichero, o si no existe continuamos
                    Log("Fichero corrupto, procediendo de nuevo con la descarga.");
                    File.Delete(file_path_part);
                    bool ok = DownloadPatch(patch);
                    if (!ok)
                    {
                        OnProgreso(100, true);
                    }
                    return;
                }
            }


            // Seleccionamos los no descargados (file_download_ok falso), no descargados o no
            string xpathQueryString = string.Format(XML_PATCHES_NOT_DOWNLOADED_XPATH, true);
            // MoveNext returning false means the query matched nothing.
            IEnumerable<XElement> not_downloaded = current_update_xml.XPathSelectElements(xpathQueryString);
            if ( !not_downloaded.GetEnumerator().MoveNext())
            {
                Log("Update todo descargado.");
                status = CheckStatus.NewVersionDownloaded;
                string local_path = GetUpdateDataLocalPath();
                current_update_xml.Save(local_path);
                OnProgreso(100, false);
            }
        }

        public event EventHandler<CheckUpdateData> UpdateDataChanged;

        /// <summary>
        /// Copies the delegate to a local first so an unsubscribe between the null test and the
        /// call cannot make it null.
        /// </summary>
        protected virtual void OnUpdateDataChanged(CheckUpdateData e)
        {
            EventHandler<CheckUpdateData> handler = UpdateDataChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Every event passes through here, carrying the current status and product_status. Version
        /// fields are filled only when there is no error, since error paths can occur before any
        /// description is loaded.
        /// </summary>
        private void OnProgreso(int progress, bool error)
        {
            CheckUpdateData eventargs = new CheckUpdateData();
            eventargs.CurrentCheckStatus = status;
            eventargs.CurrentProductStatus = product_status;
            eventargs.Progress = progress;
            eventargs.Error = error;
            if (!error)
            {
                eventargs.VersionInstalada = current_update_xml.Element(XML_PRODUCT_VERSION).Value;
                eventargs.Version = current_update_xml.Element(XML_VERSION).Value;
            }

            OnUpdateDataChanged(eventargs);
        }

        /// <summary>
        /// Deletes only the full-version .TMP and installer; patch files and the saved description
        /// stay. Name lookups need current_update_xml, and any exception, including one from those
        /// lookups, is logged and swallowed.
        /// </summary>
        private void RemoveTemporalFiles()
        {
            Log("Removiendo archivos temporales del directorio temporal.");
            try
            {
                string local_filename = GetFileDownload();
                string local_update = GetUpdateLocalPath();
                if (File.Exists(local_filename))
                {
                    File.Delete(local_filename);
                }

                if (File.Exists(local_update))
                {
                    File.Delete(local_update);
                }
            }
            catch
            {
                Log("Error al remover los archivos temporales.");
            }
        }

        #endregion



        #region Soporte_Funciones

        // Lee o escribe en el fichero de log del updater
        private FileStream log_file = null;

        /// <summary>
        /// Appends one line of local time, text and newline encoded in UTF-8, flushing each write
        /// so the file stays current. It writes to the stream the constructor opened, which
        /// CheckForNewVersionsInNewProcess closes.
        /// </summary>
        private void Log(string text)
        {
            string new_text = string.Format("{0} - {1}{2}", DateTime.Now, text, Environment.NewLine);

            UTF8Encoding encoding = new UTF8Encoding();
            byte[] text_to_log = encoding.GetBytes(new_text);

            log_file.Write(text_to_log, 0, text_to_log.Length);
            log_file.Flush();
        }

        /// <summary>
        /// One log per day, named yyyyMMdd.log, inside the working folder.
        /// </summary>
        private string GetLogFilename()
        {
            return Path.Combine(GetUpgradePath(), string.Format("{0}.{1}", DateTime.Now.ToString("yyyyMMdd"), EXT_LOG));
        }

        private string GetUpdateDataLocalPath()
        {
            return Path.Combine(GetUpgradePath(), FICHERO_XML_LEER_UPDATES);
        }

        /// <summary>
        /// Every path helper goes through here, so the working folder exists before any file in it
        /// is created.
        /// </summary>
        private string GetUpgradePath()
        {
            String local_path = Path.Combine(Path.GetDirectoryName(process_info.FileName), NOMBRE_DIRECTORIO_TEMPORAL);
            if (!Directory.Exists(local_path))
            {
                Directory.CreateDirectory(local_path);
            }
            return local_path;
        }

        /// <summary>
        /// Final installer name: the file name from XML_FILENAME with the version inserted, e.g. a
        /// name ending in setup.exe with version 2.1 gives setup_2.1.exe.
        /// </summary>
        private string GetUpdateLocalPath()
        {
            string upgrade_path = GetUpgradePath();
            string version = current_update_xml.Element(XML_VERSION).Value;
            string filename = current_update_xml.Element(XML_FILENAME).Value;
            string localfilename = Path.Combine(upgrade_path, string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(filename), version, Path.GetExtension(filename)));
            return localfilename;
        }

        /// <summary>
        /// Final patch name built from the last part of XML_PATCH_FILE_PATH and the patch version,
        /// e.g. lib.dll and 1.0.5 give lib_1.0.5.dll; two patches with the same file name and
        /// version map to the same file.
        /// </summary>
        private string GetPatchCompleteFilename(XElement patch)
        {
            string upgrade_path = GetUpgradePath();
            string file_path = patch.Element(XML_PATCH_FILE_PATH).Value;
            string version = patch.Element(XML_VERSION).Value;
            string localfilename = Path.Combine(upgrade_path, string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(file_path), version, Path.GetExtension(file_path)));
            return localfilename;
        }

        /// <summary>
        /// Partial installer name, e.g. setup.exe at 2.1 gives setup_2.1.TMP; it is renamed only
        /// after the hash matches.
        /// </summary>
        private string GetFileDownload()
        {
            string upgrade_path = GetUpgradePath();
            string version = current_update_xml.Element(XML_VERSION).Value;
            string filename = current_update_xml.Element(XML_FILENAME).Value;
            string localfilename = Path.Combine(upgrade_path, string.Format("{0}_{1}.TMP", Path.GetFileNameWithoutExtension(filename), version));

            return localfilename;
        }

        /// <summary>
        /// Partial patch name, e.g. lib.dll at 1.0.5 gives lib_1.0.5.TMP; unlike the final name, it
        /// drops the original extension.
        /// </summary>
        private string GetPatchFilenameDownload(XElement patch)
        {
            string upgrade_path = GetUpgradePath();
            string file_path = patch.Element(XML_PATCH_FILE_PATH).Value;
            string version = patch.Element(XML_VERSION).Value;
            string localfilename = Path.Combine(upgrade_path, string.Format("{0}_{1}.TMP", Path.GetFileNameWithoutExtension(file_path), version));

            return localfilename;
        }

        private string GetProcessPID()
        {
            return string.Empty;
        }


        /// <summary>
        /// Logs the whole description, then sets product_status from it. It returns true only for a
        /// root named XML_ROOT, which callers treat as an error. XML_PATCH equal to XML_OK means a
        /// patch list; otherwise XML_MANDATORY decides between a required and an optional full
        /// update.
        /// </summary>
        private bool SendNewDataToInterface()
        {
            bool sucess = false;
            // Escribimos en el Logger
            TextWriter tw = new StringWriter();
            current_update_xml.Save(tw);
            string buffer = tw.ToString();
            Log(buffer);
            
            if (current_update_xml.Name != XML_ROOT)
            {
                bool is_normal_patch = current_update_xml.Element(XML_PATCH).Value == XML_OK;
                if (is_normal_patch)
                {
                    if (current_update_xml.Element(XML_PATCH_FILES) != null)
                    {
                        bool update_necessary = false;
                        // Works on a copy whose file list is emptied, re-adds only files newer
                        // than the installed ones and then replaces current_update_xml with it, so
                        // later downloads and installs see only the needed files.
                        XElement current_update_xml_filtered = new XElement(current_update_xml);
                        current_update_xml_filtered.Elements(XML_PATCH_FILES).Elements().Remove();

                        var all_files = current_update_xml.XPathSelectElements(XML_XPATH_PATCHES);
                        foreach (var file in all_files)
                        {
                            var file_name = file.Element(XML_PATCH_FILE_NAME).Value;
                            var file_path = file.Element(XML_PATCH_FILE_PATH).Value;
                            var file_version = file.Element(XML_VERSION).Value;
                            // new Version throws on a malformed string and nothing here catches
                            // it. Missing components count as lower, so a server "1.2" is not
                            // newer than a local 1.2.0.0.
                            Version version = new Version(file_version);

                            string file_path_string = Path.Combine(Installer.GetInstalationPath(), file_name);
                            file_path_string = Path.Combine(file_path_string, file_path);
                            Version local_version = GetLocalFileVersion(file_path_string);

                            if (version > local_version)
                            {
                                update_necessary = true;
                                // The local version is added to the original element before the
                                // element is added to the copy; because it already has a parent,
                                // Add clones it, and the clone includes the new child.
                                file.Add(new XElement(XML_PATCH_FILE_VERSION_MACHINE, local_version.ToString()));
                                //Si alguno necesita la actualización, ponemos informamos de que hay una actualización disponible.
                                current_update_xml_filtered.Element(XML_PATCH_FILES).Add(file);
                            }
                        }
                        current_update_xml = new XElement(current_update_xml_filtered);
                        product_status = update_necessary ? ProductStatus.PatchPending : ProductStatus.UpToDate;
                    }
                    else
                    {
                        Log("No hay actualizaciones parciales disponibles.");
                        product_status = ProductStatus.UpToDate;
                    }
                }
                else
                {
                    bool is_mandatory = current_update_xml.Element(XML_MANDATORY).Value == XML_OK;
                    Log("Hay actualización disponible.");
                    product_status = is_mandatory ? ProductStatus.UpdateMandatory : ProductStatus.UpdatePending;
                }

            }
            else
            {
                sucess= true;
            }
            return sucess;
        }

        private Version GetLocalFileVersion(string file_path)
        {
            try
            {
                AssemblyName file_name = AssemblyName.GetAssemblyName(file_path);
                return file_name.Version;
            }
            catch (FileNotFoundException)
            {
                return new Version(0, 0, 0, 0);
            }
            catch (BadImageFormatException)
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(file_path);
                return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
            }
        }
        #endregion

    }
}
