namespace Elredor.DTS
{
    /// <summary>
    /// Controlador del conector DTS genérico que los formularios de entidades se pasan de uno a otro.
    /// </summary>
    public class DTS_Elredor
    {
    }

    /// <summary>
    /// Código de entidad que no usa ninguna fila: filtra una vista vacía para dar de alta una entidad nueva.
    /// </summary>
    internal static class AppState
    {
        internal const string Not_Used = "NOT_USED";
    }
}
