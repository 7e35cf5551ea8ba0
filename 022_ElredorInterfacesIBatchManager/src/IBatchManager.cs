using System;
using System.IO;
using System.Data;
using System.Collections.Generic;

using Elredor.Interfaces.IBatchManager;

namespace Elredor.Interfaces.IBatchManager
{
    #region Clases públicas        
    /// <summary>
    /// Event data for CambioLote and FinProcesoLote. Every property is publicly settable and
    /// unvalidated, so any property the raiser does not set keeps its default.
    /// </summary>
    public class ArgumentosGestorLoteCambioLote : System.EventArgs
    {
        public string IdLote {get; set;}
        public string Empresa {get; set;}
        public string Ejercicio {get; set;}
        public Enumerados.EstadosLote EstadoLote {get; set;}
        public Int64 ProgresoLote {get; set;}
        /// <summary>
        /// If unset this is DateTime.MinValue, not the real creation time.
        /// </summary>
        public DateTime FechaCreacion {get; set;}
        public DateTime FechaUltimoCambio {get; set;}
        public DataRow DatosLote {get; set;}
        public DataRow DatosElemento {get; set;}
        public string PathLoteTerminado {get; set;}
        /// <summary>
        /// If unassigned this is null rather than an empty array, so check it before iterating.
        /// </summary>
        public DataRow[] ElementosTerminadosOK {get; set;}
        public DataRow[] ElementosTerminadosERROR {get; set;}
    }

    // contiene todos los metodos y eventos de la clase principal GestorLoteManager
    public interface IBatchManager
    {   
        /// <summary>
        /// Metodo utilizado para aplicar un EFF2 a un xml-entidades
        /// </summary>
        /// <param name="entities_xml">stream al documento xml de entidades</param>
        /// <param name="image_path_list">Array con los path de los contenidos y sus texturas, el primero de ellos será el contenido y el resto sus texturas</param>
        /// <param name="encryption_key">Password a utilizar en la encriptación</param>
        /// <param name="use_client_validation">True: se valida el xml y el EFF3 generado indica que el xml fue validado y confiado.
        ///                                     False: se valida el xml y el EFF3 geenrado indica que el xml no pudo ser validado :- (  </param>
        /// <returns></returns>
        string AddLote(Stream entities_xml, string[] image_path_list, string encryption_key, bool use_client_validation, string empresa, string ejercicio);

        /// <summary>
        /// Metodo utilizado para aplicar un EFF2 a un xml-entidades
        /// </summary>
        /// <param name="entities_xml">stream al documento xml de entidades</param>
        /// <param name="images_list">Array de streams con los contenidos y sus texturas, el primero de ellos será el contenido y el resto sus texturas</param>
        /// <param name="encryption_key">Password a utilizar en la encriptación</param>
        /// <param name="use_client_validation">True: se valida el xml y el EFF3 generado indica que el xml fue validado y confiado.
        ///                                     False: se valida el xml y el EFF3 geenrado indica que el xml no pudo ser validado :- ( </param>
        /// <returns></returns>
        string AddLote(Stream entities_xml, List<Stream> images_list, string encryption_key, bool use_client_validation, string empresa, string ejercicio);

        /// <summary>
        /// Metodo utilizado para sellar un EFF3-fuente con un EFF3-firma.
        /// </summary>
        /// <param name="index_xml">Stream al documento xml a firmar</param>
        /// <param name="entities_xml">Stream al documento de firma</param>
        string AddLote(Stream index_xml, Stream entities_xml, string empresa, string ejercicio);

        /// <summary>
        /// Añade un fichero en el almacenamiento temporal necesario para la generacion del lote (contenido adicional en un eff2)
        /// </summary>
        /// <param name="contenido">Contenido del fichero a añadir en el lote</param>
        /// <param name="nombre">Nombre del fichero</param>
        /// <returns></returns>
        bool AddFicheroTemporal(Stream contenido, string nombre);
        
        /// <summary>
        /// Obtiene el contenido de un fichero incluido en un lote terminado
        /// </summary>
        /// <param name="id_lote">Identificador del lote</param>
        /// <param name="nombre_fichero">Nombre del fichero a obtener</param>
        /// <param name="contenido">Contenido del fichero de salida</param>
        /// <returns></returns>
        bool ObtenerFicheroDeLoteTerminado(string id_lote, string nombre_fichero, Stream contenido);

        event EventHandler<ArgumentosGestorLoteCambioLote> CambioLote;
        event EventHandler<ArgumentosGestorLoteCambioLote> FinProcesoLote;
    }

    public interface IBatchManagerFactory
    {
        /// <summary>
        /// The session is typed as object, so the compiler does not check what is passed.
        /// </summary>
        IBatchManager CreateBatchManager(string user_id, object session);
    }

    /// <summary>
    /// Contiene todos los enums del organismo
    /// </summary>
    public class Enumerados
    {
        /// <summary>
        /// Enumerado que contiene los tipo de elementos de un lote
        /// </summary>
        public enum TipoElementoLote
        {
            /// <summary>
            /// Entrada is 0, so an unassigned TipoElementoLote reads as Entrada.
            /// </summary>
            Entrada,
            Adicional_Entrada,
            Indice,
            Salida,
            Adicional_Salida,
            InternoSinProceso
        }

        /// <summary>
        /// Enumerado que contiene todos los estados de un lote
        /// </summary>
        public enum EstadosLote
        {
            /// <summary>
            /// Error is the first member, so its value is 0. It is therefore the default of any
            /// unassigned EstadosLote, including EstadoLote on a new
            /// ArgumentosGestorLoteCambioLote. Inserting or reordering members changes the numeric
            /// value of every later member.
            /// </summary>
            Error,
            Creado,
            Enviando,
            Enviado,
            EnviandoIndice,
            IndiceEnviado,
            Procesando,
            Procesado,
            Recibiendo,
            Recibido,
            Finalizando,
            Terminado,
            NoExiste,
            EnCola,
            EnProgreso,
            Finalizado,
            VisualizandoResultado,
            EnPausa,
            Inactivo,
            Interrumpiendo,
            LoteInterrumpido,
            SinElementos,
            NoDisponible,
            FinalizandoLote,
            LoteTerminado,
            ErrorGenerandoElemento,
            SinDatosGestionarPorApp,
            /// <summary>
            /// An alias with the same underlying value as LoteTerminado, not a separate state. A
            /// switch cannot have case labels for both, and ToString on that value may return
            /// either name.
            /// </summary>
            TERMINADO = LoteTerminado
        }

        public enum TipoContenidoElemento
        {
            /// <summary>
            /// EFF2 is 0, so an unassigned TipoContenidoElemento reads as EFF2.
            /// </summary>
            EFF2,
            EFF3,
            XML,
            INDICE,
            ZIP
        }

        public enum EstadoElementosLote
        {
            /// <summary>
            /// Error is 0 and is the default of an unassigned EstadoElementosLote. Reordering
            /// members changes the numeric values of the later ones.
            /// </summary>
            Error,
            Creado,
            Enviando,
            Enviado,
            Procesando,
            Procesado,
            Recibiendo,
            Terminado,
            NoExiste
        }
    }
    #endregion
}
