using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data;
using Elredor.ContamaticaUtils;
using Elredor.JalveZo;
using static Elredor.Interfaces.IBatchManager.Enumerados;
using Elredor.Multilenguaje;
using Elredor.Interfaces.IBatchManager;

namespace Elredor.Contamatica.ContamaticaWebClient
{
    /// <summary>
    /// Manages the user's batches: builds them, stores them in the local repository, resumes
    /// pending ones on construction and republishes every status change as CambioLote and every
    /// finished batch as FinProcesoLote.
    /// </summary>
    public class GestorLotes : IBatchManager
    {
        /// <summary>
        /// Repositorio de datos
        /// </summary>
        private Repositorio repositorio;

        /// <summary>
        /// Form de estados lotes
        /// </summary>
        private FormInformacionProgresoLotes form_info;


        private BatchMonitor buzon_control;

        private RepositoryAccessor control_errores;
        /// <summary>
        /// Session de cliente
        /// </summary>
        private Session session;

        /// <summary>
        /// Usuario
        /// </summary>
        private string user_id;

        /// <summary>
        /// Evento de cambio en un lote
        /// </summary>
        public event EventHandler<ArgumentosGestorLoteCambioLote> CambioLote;

        /// <summary>
        /// Evento de finalización del proceso en un lote
        /// </summary>
        public event EventHandler<ArgumentosGestorLoteCambioLote> FinProcesoLote;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <param name="active_session"></param>
        public GestorLotes(string idUsuario, Session active_session)
        {
            // The session must be assigned before RevisarLotesPendientes runs at the end of the
            // constructor, because that check dereferences it.
            session = active_session;
            repositorio = new Repositorio(idUsuario);
            control_errores = new RepositoryAccessor(repositorio);
            // The monitor and the accessor share the same repository instance, so both see the
            // files written through this class.
            buzon_control = new BatchMonitor(repositorio, active_session);
            form_info = null;
            user_id = idUsuario;
            // The progress window has to exist before pending batches are resumed, because
            // resuming raises change events the window is subscribed to.
            InicializarFormInformaciones();
            // Resuming runs inside the constructor, so pending batches raise CambioLote before any
            // caller has had a chance to subscribe.
            RevisarLotesPendientes();
        }

        /// <summary>
        /// Destructor. Cierra el formulario de informaciones de progreso
        /// </summary>
        ~GestorLotes()
        {
            // A finalizer runs on the finalizer thread, not on the thread that created the form;
            // at the program's end the window system is already gone and the form goes with it.
            if (form_info != null && !Environment.HasShutdownStarted)
            {
                form_info.Close();
            }
        }

        /// <summary>
        /// Añade un fichero al repositorio de ficheros temporales
        /// </summary>
        /// <param name="contenido">contenido que se almacena en el repositorio</param>
        /// <param name="nombre">nombre a usar para almacenar el fichero</param>
        /// <returns>La correcta llamada a esta operación</returns>
        public bool AddFicheroTemporal(Stream contenido, string nombre)
        {
            // The result is always true; a failed write surfaces as an exception from the
            // repository rather than as false.
            bool resultado = true;
            repositorio.EscribirFicheroUsuario(nombre, contenido);
            return resultado;
        }

        /// <summary>
        /// Añade un lote a la divisa de entrada provenientes de la cola de lotes de salida por parte del sistema
        /// </summary>
        /// <param name="entities_xml"></param>
        /// <param name="image_path_list"></param>
        /// <param name="encryption_key"></param>
        /// <param name="use_client_validation"></param>
        /// <returns></returns>
        public string AddLote(Stream entities_xml, string[] image_path_list, string encryption_key, bool use_client_validation, string empresa, string ejercicio)
        {
            string resultado = string.Empty;
            // Without a valid or logged-in session nothing is built and the caller gets an empty
            // string instead of a batch id.
            if (session.checkSession() || session.isLogged)
            {
                MemoryStream tmp_zip = new MemoryStream();
                // CrearLote writes the built index into tmp_zip; the overload called next rewinds
                // it before copying, so the write position left here does not matter.
                CrearLote(image_path_list, tmp_zip, encryption_key, use_client_validation);
                resultado = AddLote(tmp_zip, entities_xml, empresa, ejercicio);
                tmp_zip.Close();
                tmp_zip.Dispose();
            }

            return resultado;
        }

        /// <summary>
        /// Añade un lote a la divisa de entrada proveninetes de la lista de imágenes manualmente aportadas
        /// </summary>
        /// <param name="entities_xml"></param>
        /// <param name="images_list"></param>
        /// <param name="encryption_key"></param>
        /// <param name="use_client_validation"></param>
        /// <returns></returns>
        public string AddLote(Stream entities_xml, System.Collections.Generic.List<System.IO.Stream> images_list, string encryption_key, bool use_client_validation, string empresa, string ejercicio)
        {
            string resultado = string.Empty;
            if (session.checkSession() || session.isLogged)
            {
                MemoryStream tmp_zip = new MemoryStream();

                // CrearLote closes every stream in images_list, so the caller cannot reuse them
                // after this call.
                CrearLote(images_list, tmp_zip, encryption_key, use_client_validation);
                resultado = AddLote(tmp_zip, entities_xml, empresa, ejercicio);
                tmp_zip.Close();
                tmp_zip.Dispose();
            }

            return resultado;
        }

        /// <summary>
        /// Accede a la divisa de entrada para añadir un nuevo lote
        /// </summary>
        /// <param name="index_xml">xml indice del lote</param>
        /// <param name="entities_xml">xml de las entidades del lote</param>
        /// <returns>Indentificador del lote añadido</returns>
        /// <exception cref="Exception">Imagenes incorrectas</exception>
        public string AddLote(Stream index_xml, Stream entities_xml, string empresa, string ejercicio)
        {
            // Streams that cannot seek are copied from their current position, so a partly read
            // non-seekable stream loses its beginning.
            if (index_xml.CanSeek)
            {
                index_xml.Seek(0, SeekOrigin.Begin);
            }
            MemoryStream index_xml_copy = new MemoryStream();
            // Working copies let the caller's streams be closed or reused independently of the
            // batch's lifetime.
            StreamHelper.CopyStream(index_xml, index_xml_copy);

            if (entities_xml.CanSeek)
            {
                entities_xml.Seek(0, SeekOrigin.Begin);
            }
            MemoryStream entiteis_xml_copy = new MemoryStream();
            StreamHelper.CopyStream(entities_xml, entiteis_xml_copy);
            //Genera un id para el nuevo lote
            string new_id = Guid.NewGuid().ToString();
            // Any failure in the constructor, including missing images, leaves lote null; the
            // exception is swallowed here and replaced by the one thrown below, once the copies
            // are disposed.
            ContamaticaTransfer lote = null;
            try
            {
                // En este constructor se comprueba que todas las imagenes existan
                lote = new ContamaticaTransfer(new_id, index_xml_copy, entiteis_xml_copy, empresa, ejercicio);
            }
            catch { }
            if (lote != null)
            {
                //arranca el proceso del lote
                if (index_xml_copy.CanSeek)
                {
                    // Both copies were read by the constructor and must be rewound before they are
                    // stored, or an empty or truncated file would be written.
                    index_xml_copy.Seek(0, SeekOrigin.Begin);
                }
                if (entiteis_xml_copy.CanSeek)
                {
                    entiteis_xml_copy.Seek(0, SeekOrigin.Begin);
                }
                // The batch is persisted before the monitor is notified and before subscribing, so
                // its files are on disk before any state change can arrive.
                this.control_errores.AddLoteDivisaEntrada(lote, index_xml_copy, entiteis_xml_copy);
                //Se envia un formulario de manejo de lote
                this.buzon_control.EnviarFormularioLoteAEntrada(lote);
                //Se suscribe al evento de cambio de lote
                lote.SuscribirCambioLote(new EventHandler<ArgumentoCambioLote>(LoteCambiado));
            }
            index_xml_copy.Close();
            index_xml_copy.Dispose();
            entiteis_xml_copy.Close();
            entiteis_xml_copy.Dispose();

            if (lote == null)
            {
                // Thrown only after the copies are released, so a failed batch leaves no open
                // memory streams behind.
                throw new Exception(StringLookup.Get(377974097));
            }

            return new_id;
        }

        /// <summary>
        /// Se obtiene un fichero pedido por un lote de la divisa de entrada
        /// </summary>
        /// <param name="id_lote">id del lote del que se pide el fichero</param>
        /// <param name="nombre_fichero">nombre del fichero pedido</param>
        /// <param name="contenido">contenido que de vuelve </param>
        /// <returns></returns>
        public bool ObtenerFicheroDeLoteTerminado(string id_lote, string nombre_fichero, Stream contenido)
        {
            return repositorio.ObtenerFicheroBandejaEntrada(id_lote, nombre_fichero, contenido);
        }

        /// <summary>
        /// Añade un lote a la divisa de entrada proveniente de la divisa de salida encargado de manetener el estado con respecto a la parte cliente de los lotes generados
        /// por el servidor
        /// </summary>
        /// <param name="e">datos del elemento lote a însertar</param>
        private void AddLoteDivisaEntrada(Stream e)
        {
            // Rebuilds a batch saved in the outbox and restarts it; any exception propagates to
            // RevisarLotesPendientes, which reports it as a generation error.
            ContamaticaTransfer lote = new ContamaticaTransfer(e);
            //Arranca el procesado del lote
            lote.ProcesarLote();
            //Envia un formulario de control de la finalización del lote
            buzon_control.EnviarFormularioLoteAEntrada(lote);
            //Se queda a la espera de las modificaciones del lote
            lote.SuscribirCambioLote(new System.EventHandler<ArgumentoCambioLote>(LoteCambiado));
            //Lanza el evento del cambio d lote
            EnviarInformacionCambioLote(lote.ObtenerId(), lote.ObtenerEmpresa(), lote.ObtenerEjercicio(), lote.ObtenerEstado(), lote.ObtenerDatosLote(), (DataRow)null, lote.ObtenerProgreso(), lote.ObtenerFechaCreacion(), lote.ObtenerFechaUltimoCambio(), (DataRow[])null, (DataRow[])null);
        }

        /// <summary>
        /// Revisa si en la divisa de salida quedan lotes previo paso al cierre de la aplicación
        /// </summary>
        private void RevisarLotesPendientes()
        {
            //Obtiene la lista de lotes
            string[] lotes = control_errores.ObtenerLotesDivisaSalida();
            //Si la hubera procesa lote a lote
            if (lotes.Length > 0)
            {
                // Pending batches are resumed only with a valid session; otherwise they stay in
                // the outbox until a later instance checks again.
                if (session.checkSession() || session.isLogged)
                {
                    foreach (string id_lote in lotes)
                    {
                        try
                        {
                            MemoryStream e = new MemoryStream();
                            bool resultado = control_errores.ObtenerLoteDivisaSalida(id_lote, e);
                            // An empty or unreadable entry cannot be rebuilt, so it is removed
                            // from the outbox rather than retried on every start.
                            if (resultado && e.Length > 0)
                            {
                                e.Seek(0, SeekOrigin.Begin);
                                AddLoteDivisaEntrada(e);
                            }
                            else
                            {
                                //Si el retorno no ha sido válido se elimina el lote de la bandeja de salida
                                repositorio.EliminarLoteBandejaSalida(id_lote);
                            }
                            e.Close();
                            e.Dispose();
                        }
                        catch (Exception)
                        {
                            // The failure is reported as complete (progress 100) with a generation
                            // error state and no company or year, since those could not be read.
                            EnviarInformacionCambioLote(id_lote, string.Empty, string.Empty, EstadosLote.ErrorGenerandoElemento, (DataRow)null, (DataRow)null,100, DateTime.Now, DateTime.Now, (DataRow[])null, (DataRow[])null);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acciones posibles tomando en cuenta el cambio de estado producido en el lote
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProcesarCambioLote(ContamaticaTransfer sender, ArgumentoCambioLote e)
        {
            // The element change is persisted before listeners are told, so a handler reading the
            // repository sees the new state.
            control_errores.ActualizarElementoLote(sender, e.DatosElementoLote, e.Elemento);
            DateTime fecha_creacion = e.FechaCreacion;
            DateTime fecha_actualizacion = e.FechaActualizacion;
            EnviarInformacionCambioLote(sender.ObtenerId(), sender.ObtenerEmpresa(), sender.ObtenerEjercicio(), e.EstadoLote, e.DatosLote, e.DatosElementoLote, e.ProgresoLote, fecha_creacion, fecha_actualizacion, e.ProcesadosOK, e.ProcesadoERROR);
            // SinDatosGestionarPorApp is the only state treated as the end of processing; it
            // raises the change event and then the finish event for the same change.
            if (e.EstadoLote == EstadosLote.SinDatosGestionarPorApp)
            {
                EnviarInformacionFinProceso(sender.ObtenerId(), sender.ObtenerEmpresa(), sender.ObtenerEjercicio(), e.EstadoLote, e.DatosLote, e.DatosElementoLote, e.ProgresoLote, fecha_creacion, fecha_actualizacion, e.ProcesadosOK, e.ProcesadoERROR);
            }
        }

        /// <summary>
        /// Envia información de final de proceso en un lote
        /// </summary>
        /// <param name="id_lote"> identificador del lote</param>
        /// <param name="empresa">Empresa</param>
        /// <param name="ejercicio">Ejercicio</param>
        /// <param name="estado_nuevo">Estado individual del elemento</param>
        /// <param name="datos_lote">Datos del lote</param>
        /// <param name="datos_elemento">Datos del elemento</param>
        /// <param name="progreso_lote">Progreso del lote</param>
        /// <param name="fecha_creacion">Fecha de creación del lote</param>
        /// <param name="fecha_actualizacion">Fecha de actualización de dicho lote</param>
        private void EnviarInformacionFinProceso(string id_lote, string empresa, string ejercicio, EstadosLote estado_nuevo, DataRow datos_lote, DataRow datos_elemento, long progreso_lote, DateTime fecha_creacion, DateTime fecha_actualizacion, DataRow[] lote_procesado_ok, DataRow[] lote_procesado_error)
        {
            ArgumentosGestorLoteCambioLote argumentos = new ArgumentosGestorLoteCambioLote();
            argumentos.ProgresoLote = progreso_lote;
            argumentos.Empresa = empresa;
            argumentos.Ejercicio = ejercicio;
            argumentos.IdLote = id_lote;
            argumentos.ProgresoLote = progreso_lote;
            argumentos.FechaCreacion = fecha_creacion;
            argumentos.FechaUltimoCambio = fecha_actualizacion;
            argumentos.DatosLote = datos_lote;
            argumentos.DatosElemento = datos_elemento;
            argumentos.EstadoLote = estado_nuevo;
            argumentos.ElementosTerminadosERROR = lote_procesado_error;
            argumentos.ElementosTerminadosOK = lote_procesado_ok;
            // The finish event always carries the batch's inbox folder, where the results can be
            // fetched with ObtenerFicheroDeLoteTerminado.
            argumentos.PathLoteTerminado = this.repositorio.ObtenerPathBandejaEntradaLote(id_lote);
            OnFinProcesoLote(argumentos);
        }

        /// <summary>
        /// Envia información de cambio de estada en un lote
        /// </summary>
        /// <param name="id_lote">identificador del lote</param>
        /// <param name="empresa">Empresa</param>
        /// <param name="ejercicio">Ejercicio</param>
        /// <param name="estado_nuevo">Estado del elemento</param>
        /// <param name="datos_lote">Datos del lote</param>
        /// <param name="datos_elemento">Datos del elemento</param>
        /// <param name="progreso_lote">Progreso del lote</param>
        /// <param name="fecha_creacion">Fecha de creaciaón del lote</param>
        /// <param name="fecha_actualizacion">Fecha de actualización del lote</param>
        /// <param name="procesados_ok">Lista de elementos procesados sin problemas</param>
        /// <param name="procesados_error">Lista de elementos que han generado error</param>
        private void EnviarInformacionCambioLote(string id_lote, string empresa, string ejercicio, EstadosLote estado_nuevo, DataRow datos_lote, DataRow datos_elemento, long progreso_lote, DateTime fecha_creacion, DateTime fecha_actualizacion, DataRow[] procesados_ok, DataRow[] procesados_error)
        {
            ArgumentosGestorLoteCambioLote argumentos = new ArgumentosGestorLoteCambioLote();
            argumentos.ProgresoLote = progreso_lote;
            argumentos.Empresa = empresa;
            argumentos.Ejercicio = ejercicio;
            argumentos.IdLote = id_lote;
            argumentos.ProgresoLote = progreso_lote;
            argumentos.FechaCreacion = fecha_creacion;
            argumentos.FechaUltimoCambio = fecha_actualizacion;
            argumentos.DatosLote = datos_lote;
            argumentos.DatosElemento = datos_elemento;
            argumentos.EstadoLote = estado_nuevo;
            argumentos.ElementosTerminadosERROR = procesados_error;
            argumentos.ElementosTerminadosOK = procesados_ok;
            // The result folder is filled in only for the finishing state; for every other state
            // listeners get an empty path.
            argumentos.PathLoteTerminado = estado_nuevo == EstadosLote.SinDatosGestionarPorApp ? repositorio.ObtenerPathBandejaEntradaLote(id_lote) : string.Empty;
            OnCambioLote(argumentos);
        }

        /// <summary>
        /// Se inicializa el formulario de información
        /// </summary>
        private void InicializarFormInformaciones()
        {
            if (form_info == null)
            {
                // The form is shown and then hidden at once, so it is created and ready to be
                // brought up later without appearing at startup.
                form_info = new FormInformacionProgresoLotes();
                form_info.Use(this);
                form_info.Show();
                form_info.OcultarVentana();
            }
        }

        /// <summary>
        /// Dada una serie de imagenes este método almacena las mismas en un fichero zip y su índice en un tipo sender pasado por parámetro
        /// </summary>
        /// <param name="images"></param>
        /// <param name="tmp_zip"></param>
        /// <param name="use_client_validation"></param>
        /// <param name="encryption_key"></param>
        private void CrearLote(List<System.IO.Stream> images, Stream tmp_zip, string encryption_key, bool use_client_validation)
        {
            // Accumulates one index entry per image; with no images it stays empty and the final
            // index holds only the key and the validation flag.
            string index_0_imag = string.Empty;
            foreach (Stream image in images)
            {
                //recompone el xml índice
                if (image.CanSeek)
                {
                    image.Seek(0, SeekOrigin.Begin);
                }
                long len = image.Length;
                // Each image gets fresh GUIDs for itself and for its entity file, so names never
                // collide between images or batches.
                Guid xml_0_id_img = Guid.NewGuid();
                string xml_0_id_img_value = xml_0_id_img.ToString();
                string xml_0_id_img_filename = xml_0_id_img_value + StringLookup.Get(377974141);
                string xml_0_id_ent = Guid.NewGuid().ToString();
                string xml_0_id_ent_filename = xml_0_id_ent + StringLookup.Get(377974121);
                // Unconditional seek: a non-seekable image stream throws here even though the
                // check above was skipped.
                image.Seek(0, SeekOrigin.Begin);
                index_0_imag += string.Format(StringLookup.Get(377974037), xml_0_id_ent, xml_0_id_ent_filename);
                index_0_imag += string.Format(StringLookup.Get(377974076), xml_0_id_img_value, xml_0_id_img_filename);
                index_0_imag += string.Format(StringLookup.Get(377974217));
                len = image.Length;
                // The image is saved under its GUID-based name, the same name written into the
                // index entry above.
                repositorio.EscribirFicheroUsuario(xml_0_id_img_value + StringLookup.Get(377974141), image);
                image.Close();
                image.Dispose();
            }
            // The validation flag is inverted: true becomes 0 and false becomes 1.
            string index_0_fin = string.Format(StringLookup.Get(377974263), encryption_key, use_client_validation ? 0 : 1, index_0_imag);
            StreamHelper.AppendStringToStream(tmp_zip, index_0_fin);
        }


        /// <summary>
        /// Dada una serie de imagenes este método almacena las mismas en un fichero zip y su índice en un tipo sender pasado por parámetro
        /// </summary>
        /// <param name="image_path_list"></param>
        /// <param name="tmp_zip"></param>
        /// <param name="use_client_validation"></param>
        /// <param name="encryption_key"></param>
        private void CrearLote(string[] image_path_list, Stream tmp_zip, string encryption_key, bool use_client_validation)
        {
            List<System.IO.Stream> images = new List<Stream>();
            System.IO.FileStream filestream;
            foreach (string path in image_path_list)
            {
                // Every file is opened before any is processed; if one path fails, files already
                // opened are not closed by this method.
                filestream = new FileStream(path, FileMode.Open, FileAccess.Read);
                images.Add(filestream);
            }
            CrearLote(images, tmp_zip, encryption_key, use_client_validation);
            foreach (Stream image in images)
            {
                // The inner overload has already closed these streams; closing again is harmless
                // for FileStream.
                image.Close();
                image.Dispose();
            }
        }


        /// <summary>
        /// Adapter from the batch's event signature; the sender is always the ContamaticaTransfer
        /// that raised it.
        /// </summary>
        private void LoteCambiado(object sender, ArgumentoCambioLote e)
        {
            ContamaticaTransfer lote = (ContamaticaTransfer)sender;
            ProcesarCambioLote(lote, e);
        }

        /// <summary>
        /// Se dispara cuando se produce un cambio de estado en el lote
        /// </summary>
        /// <param name="e">Información del cambio de lote</param>
        protected virtual void OnCambioLote(ArgumentosGestorLoteCambioLote e)
        {
            // The local copy keeps a handler unsubscribing between the null check and the call
            // from causing a null reference.
            EventHandler<ArgumentosGestorLoteCambioLote> temp = CambioLote;
            if (temp != null)
            {
                try
                {
                    // Exceptions from subscribers are swallowed, so one faulty handler cannot stop
                    // batch processing; later handlers in the chain are skipped.
                    temp(this, e);
                }
                catch { }
            }
        }

        /// <summary>
        /// Se dispara cuando se produce una finalización del lote
        /// </summary>
        /// <param name="e">Información de finalización de lote</param>
        protected virtual void OnFinProcesoLote(ArgumentosGestorLoteCambioLote e)
        {
            EventHandler<ArgumentosGestorLoteCambioLote> temp = FinProcesoLote;
            if (temp != null)
            {
                try
                {
                    temp(this, e);
                }
                catch { }
            }
        }
    }
}
