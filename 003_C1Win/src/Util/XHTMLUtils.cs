/*
 * Picks the encoding of an XHTML file from its byte order mark, then from an encoding or charset
 * declaration in its first 2048 characters, and otherwise uses UTF-8 without BOM. The file then
 * loads and saves XmlDocuments in a chosen encoding. ValuesConverter maps CSS colour strings to
 * Color and back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace C1.Win.Util
{
	/// <summary>Reads and writes XHTML files in the encoding they declare.</summary>
	internal static class XHTMLUtils
	{
		/// <summary>
		/// Captures the name after encoding=" or charset=: for encoding="iso-8859-1" the captured
		/// group is iso-8859-1.
		/// </summary>
		private static readonly Regex EncodingPattern = new Regex("(?:encoding\\s*=\\s*[\"']|charset\\s*=\\s*)([A-Za-z0-9_\\-:.]+)", RegexOptions.IgnoreCase);

		/// <summary>The encoding a file's byte order mark, XML declaration or charset meta names; UTF-8 when none.</summary>
		public static Encoding GetEncoding(string fileName)
		{
			using (StreamReader reader = new StreamReader(fileName, Encoding.ASCII, true))
			{
				char[] buffer = new char[2048];
				int n = reader.Read(buffer, 0, buffer.Length);
				// CurrentEncoding reflects BOM detection only after the first Read, and it moves
				// off ASCII only when a BOM was found.
				if (!(reader.CurrentEncoding is ASCIIEncoding))
					return reader.CurrentEncoding;
				return GetEncodingFromText(new string(buffer, 0, n));
			}
		}

		public static Encoding GetEncodingFromText(string text)
		{
			Match m = EncodingPattern.Match(text ?? string.Empty);
			if (m.Success)
			{
				try
				{
					// An unknown name throws ArgumentException, which falls through to the UTF-8
					// default below.
					return Encoding.GetEncoding(m.Groups[1].Value);
				}
				catch (ArgumentException)
				{
				}
			}
			return new UTF8Encoding(false);
		}

		public static void LoadDocument(XmlDocument doc, string fileName, Encoding encoding)
		{
			using (StreamReader reader = new StreamReader(fileName, encoding, true))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				// DTDs are skipped and no resolver is set, so a DOCTYPE neither fails the load nor
				// fetches anything.
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				using (XmlReader xr = XmlReader.Create(reader, settings))
				{
					doc.Load(xr);
				}
			}
		}

		public static void SaveDocument(XmlDocument doc, string fileName, Encoding encoding, bool needXmlTag)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = encoding;
			settings.OmitXmlDeclaration = !needXmlTag;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				foreach (XmlNode node in doc.ChildNodes)
				{
					// The document's own declaration is left out, so the declaration written
					// follows settings: it carries the new encoding and is absent when needXmlTag
					// is false.
					if (node.NodeType != XmlNodeType.XmlDeclaration)
						node.WriteTo(writer);
				}
			}
		}
	}

	/// <summary>Conversions between CSS values and .NET values.</summary>
	internal static class ValuesConverter
	{
		public static Color ToColor(string value)
		{
			if (string.IsNullOrEmpty(value))
				return Color.Empty;
			try
			{
				return ColorTranslator.FromHtml(value.Trim());
			}
			catch (Exception)
			{
				return Color.Empty;
			}
		}

		public static string ToCSSString(Color color)
		{
			if (color.IsEmpty)
				return null;
			// Alpha is dropped: R 255, G 0, B 128 gives #ff0080; Color.Empty gives null.
			return string.Format("#{0:x2}{1:x2}{2:x2}", color.R, color.G, color.B);
		}
	}
}
