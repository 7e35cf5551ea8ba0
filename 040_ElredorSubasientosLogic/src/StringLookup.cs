namespace Elredor.SubasientosLogic
{
    /// <summary>
    /// Lookup of the assembly's hidden strings (filters and sub-entry type codes). Its table is lost:
    /// each id gives a placeholder made of the id.
    /// </summary>
    internal static class StringLookup
    {
        internal static string j(int id)
        {
            return "#" + id;
        }
    }
}
