/// <summary>
/// Lookup of the library's hidden texts. The table they were read from is lost, so each lookup
/// gives back a placeholder made of its identifier.
/// </summary>
static class ResourceStringReader
{
    public static string n(int id)
    {
        return "#" + id;
    }
}
