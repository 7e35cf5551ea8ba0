namespace Elredor.Contamatica.ContamaticaWebClient
{
    /// <summary>
    /// Nombres de las columnas de la tabla de lotes que muestra FormInformacionProgresoLotes.
    /// </summary>
    internal static class MostradorLoteColumnNames
    {
        /// <summary>
        /// Columns are found by these names. Changing a value breaks every lookup that uses the
        /// constant against a table built with the old name.
        /// </summary>
        public const string cId = "Id";
        public const string cEmpresa = "Empresa";
        public const string cEjercicio = "Ejercicio";
        public const string cEstado = "Estado";
        public const string cFechaCreacion = "FechaCreacion";
        public const string cFechaUltimoCambio = "FechaUltimoCambio";
        public const string cProgreso = "Progreso";
        /// <summary>
        /// These two are counts of documents finished right and with error, as opposed to the state
        /// text.
        /// </summary>
        public const string cLotesTerminadosOK = "LotesTerminadosOK";
        public const string cLotesTerminadosERROR = "LotesTerminadosERROR";
        public const string cEstadoLote = "EstadoLote";
    }
}
