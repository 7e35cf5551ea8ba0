/// <summary>
/// Lookups of the lost obfuscation table that ImportBR calls. The table is hidden: each lookup
/// gives back a placeholder made of its id and decodes nothing.
/// </summary>
internal static class g
{
    public static string ap(int id)
    {
        return "#" + id;
    }
}

/// <summary>
/// Obfuscated call left in ImportBR (b.y(period)); its body is lost with the table, so it does nothing.
/// </summary>
internal static class b
{
    public static void y(string value)
    {
    }
}
