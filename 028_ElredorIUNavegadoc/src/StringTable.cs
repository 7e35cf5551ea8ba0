/*
 * Declares only static fields of the partial StringTable class; nothing here reads or writes them.
 */
using System.Collections.Generic;
using System.IO;

internal static partial class StringTable
{
	private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(1235);
	private static BinaryReader reader;
	private static byte[] buffer;
	private static short seed;
	private static int position;
	private static byte[] data;
}
