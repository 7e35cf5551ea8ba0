namespace Elredor.Contamatica.ContamaticaWebClient.Multilenguaje
{
    /// <summary>
    /// Claves de los textos de la ventana de progreso de lotes en la tabla de idiomas (031).
    /// </summary>
    internal class Keys
    {
        /// <summary>
        /// Each value equals its name and is the key looked up in the language table. Renaming a
        /// constant's value means the table entry must change as well, or the lookup finds nothing.
        /// The class is not sealed so the Keys class below can inherit these constants, which makes
        /// them reachable through either class name.
        /// </summary>
        public const string NotificacionProcesosMasivosTitulo = "NotificacionProcesosMasivosTitulo";
        public const string NotificacionProcesosMasivosTituloS = "NotificacionProcesosMasivosTituloS";
        public const string NotificacionProcesosMasivosTituloSS = "NotificacionProcesosMasivosTituloSS";
        public const string NotificacionProcesosMasivosTituloVentana = "NotificacionProcesosMasivosTituloVentana";
        public const string NotificacionProcesosMasivosLblEtiquetaLote = "NotificacionProcesosMasivosLblEtiquetaLote";
        public const string NotificacionProcesosMasivosLblCabeceraEmpresa = "NotificacionProcesosMasivosLblCabeceraEmpresa";
        public const string NotificacionProcesosMasivosLblCabeceraEjercicio = "NotificacionProcesosMasivosLblCabeceraEjercicio";
        public const string NotificacionProcesosMasivosLblCabeceraEstado = "NotificacionProcesosMasivosLblCabeceraEstado";
        public const string NotificacionProcesosMasivosLblCabeceraApertura = "NotificacionProcesosMasivosLblCabeceraApertura";
        public const string NotificacionProcesosMasivosLblCabeceraCierre = "NotificacionProcesosMasivosLblCabeceraCierre";
        public const string NotificacionProcesosMasivosLblCabeceraProgreso = "NotificacionProcesosMasivosLblCabeceraProgreso";
        public const string NotificacionProcesosMasivosFormatoFechaHoraDDMMYYYYHHMMSS = "NotificacionProcesosMasivosFormatoFechaHoraDDMMYYYYHHMMSS";
        public const string NotificacionProcesosMasivosFormatoFechaHoraHHMMSS = "NotificacionProcesosMasivosFormatoFechaHoraHHMMSS";
        /// <summary>
        /// The texts behind these keys may contain placeholders. Their arguments must match what
        /// the language table expects.
        /// </summary>
        public const string NotificacionProcesosMasivosTextoBalloon = "NotificacionProcesosMasivosTextoBalloon";
        public const string NotificacionProcesosMasivosTextoBalloonFinalizadoOKP = "NotificacionProcesosMasivosTextoBalloonFinalizadoOKP";
        public const string NotificacionProcesosMasivosTextoBalloonFinalizadoEHOKP = "NotificacionProcesosMasivosTextoBalloonFinalizadoEHOKP";
        public const string NotificacionProcesosMasivosDescripcionEstadoEnCola = "NotificacionProcesosMasivosDescripcionEstadoEnCola";
        public const string NotificacionProcesosMasivosDescripcionEstadoEnProgreso = "NotificacionProcesosMasivosDescripcionEstadoEnProgreso";
        public const string NotificacionProcesosMasivosDescripcionEstadoFinalizado = "NotificacionProcesosMasivosDescripcionEstadoFinalizado";
        public const string NotificacionProcesosMasivosDescripcionEstadoVisualizando = "NotificacionProcesosMasivosDescripcionEstadoVisualizando";
        public const string NotificacionProcesosMasivosDescripcionEstadoEnPausa = "NotificacionProcesosMasivosDescripcionEstadoEnPausa";
        public const string NotificacionProcesosMasivosDescripcionEstadoNoIniciado = "NotificacionProcesosMasivosDescripcionEstadoNoIniciado";
        public const string NotificacionProcesosMasivosDescripcionEstadoInterrumpiendo = "NotificacionProcesosMasivosDescripcionEstadoInterrumpiendo";
        public const string NotificacionProcesosMasivosDescripcionEstadoInterrumpido = "NotificacionProcesosMasivosDescripcionEstadoInterrumpido";
        public const string NotificacionProcesosMasivosDescripcionEstadoSinElementos = "NotificacionProcesosMasivosDescripcionEstadoSinElementos";
        public const string NotificacionProcesosMasivosDescripcionEstadoNoDisponible = "NotificacionProcesosMasivosDescripcionEstadoNoDisponible";
        public const string NotificacionProcesosMasivosDescripcionEstadoFinalizandoLote = "NotificacionProcesosMasivosDescripcionEstadoFinalizandoLote";
        public const string NotificacionProcesosMasivosDescripcionEstadoTerminado = "NotificacionProcesosMasivosDescripcionEstadoTerminado";
    }

    /// <summary>
    /// Textos de esta parte: los toma de la tabla de idiomas común (031), que guarda el idioma activo.
    /// </summary>
    internal static class Multilenguaje
    {
        public static string GetString(string clave)
        {
            // global:: is required. Inside this namespace, the unqualified name Multilenguaje
            // resolves to this class, and the call would recurse into itself.
            return global::Multilenguaje.Multilenguaje.GetString(clave);
        }
    }
}

namespace Elredor.Contamatica.ContamaticaWebClient
{
    /// <summary>
    /// Las mismas claves, visibles sin calificar desde el espacio de nombres de la parte.
    /// </summary>
    internal sealed class Keys : Multilenguaje.Keys
    {
    }
}
