/*
 * Declares static fields of the partial StringTable class, including an int-keyed string
 * dictionary preset to capacity 82.
 */
using System.Collections.Generic;
using System.IO;

internal static partial class StringTable
{
	private static BinaryReader e;

	private static byte[] f;

	private static short g;

	private static int h;

	private static byte[] i;

	private static readonly Dictionary<int, string> d = new Dictionary<int, string>(82);
}
