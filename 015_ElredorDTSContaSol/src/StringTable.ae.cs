// Lookup member of the lost obfuscation string table that ContaSolBR reads its texts through: the table
// is not in the tree, so it decodes nothing and returns a placeholder made of the id.
internal static partial class StringTable
{
	internal static string ae(int id)
	{
		return "#" + id;
	}
}
