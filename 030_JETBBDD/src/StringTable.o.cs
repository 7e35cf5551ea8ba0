/// <summary>
/// Lookup of the library's hidden texts. The table they were read from is lost, so each lookup
/// gives back a placeholder made of its identifier.
/// </summary>
static partial class StringTable
{
    public static string o(int id)
    {
        return "#" + id;
    }
}
