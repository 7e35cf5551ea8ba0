namespace Elredor.Contamatica
{
    /// <summary>
    /// Lookup of the assembly's hidden strings (folder names and path formats of the repository). Its
    /// table is lost: each id gives a placeholder made of the id.
    /// </summary>
    internal static class StringCache
    {
        internal static string i(int id)
        {
            return "#" + id;
        }
    }
}
