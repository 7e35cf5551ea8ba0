namespace Elredor.LanratoClient
{
    /// <summary>
    /// Lookup of the client's hidden texts. Its table is lost: each text is given as a placeholder
    /// made of its id.
    /// </summary>
    internal static class StringResolver
    {
        public static string Resolve(int id)
        {
            return "#" + id;
        }
    }
}
