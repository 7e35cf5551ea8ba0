/// <summary>
/// Lookup of the application's hidden texts. Its table is lost: each text is given as a
/// placeholder made of its id.
/// </summary>
internal static class StringResolver
{
    public static string Resolve(int id)
    {
        return "#" + id;
    }

    public static string GetString(int id)
    {
        return "#" + id;
    }

    public static string aru(int id)
    {
        return "#" + id;
    }
}
