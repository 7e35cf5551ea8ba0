/// <summary>
/// Textos de este ensamblado guardados en una tabla ofuscada que no se conserva. Cada identificador
/// devuelve un marcador hecho con el propio identificador; no se descodifica nada.
/// </summary>
internal static class StringLookup
{
    internal static string Get(int id)
    {
        return "#" + id;
    }
}
