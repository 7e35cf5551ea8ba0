/*
 * Keeps a per-user file store on disk under the application's base folder: a folder of user files
 * plus two trays (entrada and salida) of lot folders, with methods to write, read, move and delete
 * files between them. Each public method builds its path through CombinarRuta, which returns null
 * for a name that resolves outside its base folder, then works on the file under one lock object
 * per instance. Errors are caught and reported as false or null instead of being thrown. Asking
 * for a lot folder's path creates that folder, so moves into a tray find their target folder
 * already there.
 */
using Elredor.ContamaticaUtils;
using System;
using System.IO;
namespace Elredor.Contamatica
{
    public class Repositorio
    {
        /// <summary>
        /// User id placed in the path of the user-files folder, so each instance works in its own
        /// subfolder.
        /// </summary>
        private string m_idUsuario;
        /// <summary>
        /// Lock object shared by all methods that change files or folders; it orders those
        /// operations within this instance only.
        /// </summary>
        private Object m_objetoSincronizador;

        /// <summary>
        /// Folder names are read from StringCache when the object is built and are used as path
        /// segments below.
        /// </summary>
        private string m_sNombreCarpetaFicherosUsuarios = StringCache.i(-876863830);
        private string m_sNombreCarpetaLotesBandejaEntrada = StringCache.i(-876863816);
        private string m_sNombreCarpetaLotesBandejaSalida = StringCache.i(-876863871);

        /// <summary>
        /// Creates the repository root, the entrada lots folder and the user-files folder if they
        /// are missing; the salida lots folder is created later, on first use of
        /// ObtenerPathBandejaSalidaLotes.
        /// </summary>
        public Repositorio(string idUsuario)
        {
            m_objetoSincronizador = new Object();
            m_idUsuario = idUsuario;
            //Creamos la carpeta principal
            if (!Directory.Exists(ObtenerPathCarpetaRepositorio()))
            {
                Directory.CreateDirectory(ObtenerPathCarpetaRepositorio());
            }
            //Creamos la carpeta de lotesBandejaEntrada
            if (!Directory.Exists(ObtenerPathBandejaEntradaLotes()))
            {
                Directory.CreateDirectory(ObtenerPathBandejaEntradaLotes());
            }
            //Creamos la carpeta FicherosUsuarios
            if (!Directory.Exists(ObtenerPathFicherosUsuario()))
            {
                Directory.CreateDirectory(ObtenerPathFicherosUsuario());
            }
        }

        public bool EscribirFicheroUsuario(string nombre, Stream contenido)
        {
            // When CombinarRuta rejects the name the path is null, and EscribirFichero then ends
            // in its catch and returns false.
            string sPathFicheroUsuario = CombinarRuta(ObtenerPathFicherosUsuario(), nombre);

            return EscribirFichero(sPathFicheroUsuario, contenido);
        }

        public bool LeerFicheroUsuario(string nombre, System.IO.Stream contenido)
        {
            string sPathFicheroUsuario = CombinarRuta(ObtenerPathFicherosUsuario(), nombre);
            return ObtenerFichero(sPathFicheroUsuario, contenido);
        }

        public bool EliminarFicheroUsuario(string nombre)
        {
            string sPathFicheroUsuario = CombinarRuta(ObtenerPathFicherosUsuario(), nombre);
            // File.Delete does not throw for a missing file, so deleting a name that does not
            // exist still returns true.
            bool resultado = true;

            lock (m_objetoSincronizador)
            {
                try
                {
                    File.Delete(sPathFicheroUsuario);
                }
                catch
                {
                    resultado = false;
                }
            }

            return resultado;
        }

        public bool MoverFicheroUsuarioABandejaSalida(string idLote, string nombre)
        {
            bool resultado = true;

            string sPathFicheroUsuario = CombinarRuta(ObtenerPathFicherosUsuario(), nombre);
            // Getting the salida lot path creates the lot folder, so File.Move has a folder to
            // write into.
            string sPathFicheroBandejaSalida = CombinarRuta(ObtenerPathBandejaSalidaLote(idLote), nombre);

            lock (m_objetoSincronizador)
            {
                try
                {
                    if (File.Exists(sPathFicheroUsuario))
                    {
                        // File.Move throws if the destination file already exists, which is
                        // reported as false, leaving the user file in place.
                        File.Move(sPathFicheroUsuario, sPathFicheroBandejaSalida);
                    }
                    else
                    {
                        // A missing source file gives false without touching the destination.
                        resultado = false;
                    }
                }
                catch
                {
                    resultado = false;
                }
            }
            return resultado;
        }

        public bool MoverFicheroBandejaSalidaABandejaEntrada(string idLote, string nombre)
        {
            bool resultado = true;

            string sPathFicheroBandejaSalida = CombinarRuta(ObtenerPathBandejaSalidaLote(idLote), nombre);
            string sPathFicheroBandejaEntrada = CombinarRuta(ObtenerPathBandejaEntradaLote(idLote), nombre);

            lock (m_objetoSincronizador)
            {
                try
                {
                    if (File.Exists(sPathFicheroBandejaSalida))
                    {
                        // Same rules as the user-to-salida move: missing source or existing
                        // destination gives false, and the entrada lot folder is created by its
                        // path getter before the move.
                        File.Move(sPathFicheroBandejaSalida, sPathFicheroBandejaEntrada);
                    }
                    else
                    {
                        resultado = false;
                    }
                }
                catch
                {
                    resultado = false;
                }
            }

            return resultado;
        }


        public bool EscribirFicheroBandejaSalida(string idLote, string nombre, System.IO.Stream contenido)
        {
            string sPathFicheroBandejaSalida = CombinarRuta(ObtenerPathBandejaSalidaLote(idLote), nombre);

            return EscribirFichero(sPathFicheroBandejaSalida, contenido);
        }

        public bool ObtenerFicheroBandejaSalida(string idLote, string nombre, System.IO.Stream contenido)
        {
            string sPathFicheroBandejaSalida = CombinarRuta(ObtenerPathBandejaSalidaLote(idLote), nombre);

            return ObtenerFichero(sPathFicheroBandejaSalida, contenido);
        }

        public bool EscribirFicheroBandejaEntrada(string idLote, string nombre, System.IO.Stream contenido)
        {
            string sPathFicheroBandejaEntrada = CombinarRuta(ObtenerPathBandejaEntradaLote(idLote), nombre);

            return EscribirFichero(sPathFicheroBandejaEntrada, contenido);
        }

        public bool ObtenerFicheroBandejaEntrada(string idLote, string nombre, System.IO.Stream contenido)
        {
            string sPathFicheroBandejaEntrada = CombinarRuta(ObtenerPathBandejaEntradaLote(idLote), nombre);

            return ObtenerFichero(sPathFicheroBandejaEntrada, contenido);
        }

        public bool EliminarLoteBandejaSalida(string idLote)
        {
            bool resultado = true;
            lock (m_objetoSincronizador)
            {

                try
                {
                    // ObtenerPathBandejaSalidaLote creates the folder if it is missing before it
                    // is deleted, so an unknown lot id still returns true.
                    Directory.Delete(ObtenerPathBandejaSalidaLote(idLote), true);
                }
                catch
                {
                    resultado = false;
                }

            }
            return resultado;
        }


        public bool EliminarLoteBandejaEntrada(string idLote)
        {
            bool resultado = true;

            lock (m_objetoSincronizador)
            {

                try
                {
                    // As with salida, the path getter creates a missing lot folder first, so
                    // deletion of an unknown lot succeeds.
                    Directory.Delete(ObtenerPathBandejaEntradaLote(idLote), true);
                }
                catch
                {
                    resultado = false;
                }

            }

            return resultado;
        }

        public string[] ObtenerLotesBandejaSalida()
        {
            string[] resultado = null;

            lock (m_objetoSincronizador)
            {
                try
                {
                    // Returns full folder paths, not bare lot ids; callers must take the last
                    // segment to get the id. Stays null if listing fails.
                    resultado = Directory.GetDirectories(ObtenerPathBandejaSalidaLotes());
                }
                catch
                {

                }

            }

            return resultado;
        }

        public string[] ObtenerLotesBandejaEntrada()
        {
            string[] resultado = null;

            lock (m_objetoSincronizador)
            {
                try
                {
                    // The entrada lots folder is only created by the constructor, so if it is
                    // removed later this listing fails and null is returned.
                    resultado = Directory.GetDirectories(ObtenerPathBandejaEntradaLotes());
                }
                catch
                {

                }

            }
            return resultado;
        }

        public string ObtenerPathBandejaSalidaLotes()
        {
            // Built under the user-files folder, not the repository root, then created if missing;
            // a failed creation is ignored and the path is still returned.
            string sPath = String.Format(StringCache.i(-876863767), ObtenerPathFicherosUsuario(), m_sNombreCarpetaLotesBandejaSalida);

            lock (m_objetoSincronizador)
            {
                try
                {
                    if (!Directory.Exists(sPath))
                    {
                        Directory.CreateDirectory(sPath);
                    }
                }
                catch
                {

                }
            }
            return sPath;
        }

        public string ObtenerPathBandejaSalidaLote(string idLote)
        {
            // Each call creates the lot folder if needed, so merely computing a path for reading
            // also leaves an empty folder behind.
            string sPath = CombinarRuta(ObtenerPathBandejaSalidaLotes(), idLote);

            lock (m_objetoSincronizador)
            {
                try
                {
                    if (!Directory.Exists(sPath))
                    {
                        Directory.CreateDirectory(sPath);
                    }
                }
                catch
                {

                }
            }
            return sPath;
        }

        public string ObtenerPathBandejaEntradaLotes()
        {
            // Unlike the salida getter, this one does not create the folder; it relies on the
            // constructor having done so.
            return String.Format(StringCache.i(-876863767), ObtenerPathCarpetaRepositorio(), m_sNombreCarpetaLotesBandejaEntrada);

        }

        public string ObtenerPathBandejaEntradaLote(string idLote)
        {
            string sPath = CombinarRuta(ObtenerPathBandejaEntradaLotes(), idLote);

            lock (m_objetoSincronizador)
            {
                try
                {
                    if (!Directory.Exists(sPath))
                    {
                        Directory.CreateDirectory(sPath);
                    }
                }
                catch
                {

                }
            }
            return sPath;

        }

        private string ObtenerPathCarpetaRepositorio()
        {
            // Root sits under the AppDomain's ApplicationBase folder.
            return String.Format(StringCache.i(-876863749), AppDomain.CurrentDomain.SetupInformation.ApplicationBase, m_sNombreCarpetaFicherosUsuarios);
        }

        private static string CombinarRuta(string sPathBase, string nombre)
        {
            try
            {
                string sPath = String.Format(StringCache.i(-876863767), sPathBase, nombre);
                string sBase = Path.GetFullPath(sPathBase).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (Path.GetFullPath(sPath).StartsWith(sBase, StringComparison.OrdinalIgnoreCase))
                {
                    return sPath;
                }
            }
            catch
            {

            }
            // Null is returned both for a rejected name and for any exception from GetFullPath or
            // formatting, such as invalid path characters.
            return null;
        }

        private string ObtenerPathFicherosUsuario()
        {
            // Joined with the format string directly rather than through CombinarRuta, so the user
            // id is not checked against the repository root.
            return String.Format(StringCache.i(-876863767), ObtenerPathCarpetaRepositorio(), m_idUsuario);
        }

        //--------------------------- METODOS BASICOS ------------------------------------

        private bool EscribirFichero(string sPathFichero, System.IO.Stream contenido)
        {
            // Overwrites an existing file by truncating it, otherwise creates it, then copies the
            // caller's stream in; the caller keeps ownership of contenido.
            FileStream fs = null;
            lock (m_objetoSincronizador)
            {
                try
                {
                    if (File.Exists(sPathFichero))
                    {
                        fs = new FileStream(sPathFichero, FileMode.Truncate, FileAccess.Write);

                    }
                    else
                    {
                        fs = new FileStream(sPathFichero, FileMode.Create, FileAccess.Write);
                    }

                    // A null path from CombinarRuta makes File.Exists return false and the
                    // FileStream constructor throw, so rejected names end as false here.
                    StreamHelper.CopyStream(contenido, fs);

                    fs.Flush();
                    fs.Close();


                }
                catch
                {
                    return false;
                }
            }
            // Errors while opening or copying give false, so callers can tell whether the file
            // was written.
            return true;
        }

        /// <summary>
        /// Copies a file into the caller's stream and returns true only if the file existed and the
        /// copy completed; a missing file or null path gives false, and contenido is left open for
        /// the caller.
        /// </summary>
        private bool ObtenerFichero(string sPathFichero, System.IO.Stream contenido)
        {
            bool resultado = false;

            try
            {
                if (File.Exists(sPathFichero))
                {
                    FileStream fs = new FileStream(sPathFichero, FileMode.Open, FileAccess.Read);
                    StreamHelper.CopyStream(fs, contenido);

                    fs.Flush();
                    fs.Close();
                    resultado = true;
                }
            }
            catch
            {

            }
            return resultado;
        }
    }
}
