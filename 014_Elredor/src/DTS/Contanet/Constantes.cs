namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Constantes del conector de Contanet. El nombre de su proceso y las clases de sus ventanas se han perdido
    /// (marcadores); los mensajes son claves de Multilenguaje.
    /// </summary>
    internal static class Constantes
    {
        internal const string MODULO_CONTANET = "#MODULO_CONTANET";
        internal const string CONTA_CONSULTAS_CLASS = "#CONTA_CONSULTAS_CLASS";
        internal const string CONTA_DOCUMENTO_EDICION_CLASS = "#CONTA_DOCUMENTO_EDICION_CLASS";
        internal const string MENSAJE_DTS_CONTANET_CUENTA_CREADA = "contanet.Export.Type.CuentaCreada";
        internal const string MENSAJE_DTS_CUENTAS_CONCILIACION = "contanet.Export.Type.CuentasConciliacion";
        internal const string MENSAJE_ERROR_CONEXION_MYCUENTA = "contanet.Export.Type.ErrorConexion";
        /// <summary>Cuentas nuevas que siguen en conflicto con una de Contanet.</summary>
        internal const string CONDICION_CUENTAS_NUEVAS = "CONFLICT = '1'";
    }

    /// <summary>
    /// Identificadores de las operaciones en segundo plano de ContanetBR.
    /// </summary>
    internal static class MAELSTRO_OPERATIONS
    {
        internal const string IMPORT_EXPORT_OPERATION = "IMPORT_EXPORT_OPERATION";
    }
}
