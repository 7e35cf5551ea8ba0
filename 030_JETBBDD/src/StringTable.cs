using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Table of the texts used by the library, read on demand
/// </summary>
static partial class StringTable
{
    /// <summary>
    /// Texts already read, by their identifier
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(6);

    /// <summary>
    /// Reading state kept between lookups; static, so every caller shares one reader and one set of
    /// values.
    /// </summary>
    private static BinaryReader reader;
    private static byte[] encodedBytes;
    private static Int16 shortSeed;
    private static int intSeed;
    private static byte[] keyBytes;

}//EndClass
