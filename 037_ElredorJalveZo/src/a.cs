namespace Elredor.JalveZo
{
    /// <summary>
    /// Tabla de textos ocultos, perdida: devuelve el identificador como marcador ("#id").
    /// </summary>
    internal static class a
    {
        internal static string l(int id)
        {
            return "#" + id;
        }
    }
}
