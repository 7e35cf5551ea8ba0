// Lookup member of the lost obfuscation string table (see StringTable.cs): its table is not in the
// tree, so it decodes nothing and returns a placeholder made of the id.
internal static partial class StringTable
{
	internal static string j(int id)
	{
		return "#" + id;
	}
}
