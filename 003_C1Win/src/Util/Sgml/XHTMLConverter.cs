using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;

namespace C1.Win.Util.Sgml
{
	internal class HtmlWriter : XmlTextWriter
	{
		private string _currentElementName = string.Empty;

		public HtmlWriter(TextWriter writer) : base(writer)
		{}
		
		public HtmlWriter(StringBuilder builder) : base(new StringWriter(builder))
		{}
		
		public HtmlWriter(Stream stream, Encoding enc) : base(stream, enc)
		{}
		
		public HtmlWriter(string fileName, Encoding enc) : base(new StreamWriter(fileName, false, enc))
		{}
		
		public HtmlWriter(string fileName) : this(fileName, Encoding.Default)
		{}

		public override void WriteStartElement(string prefix, string localName, string ns)
		{
			this._currentElementName = localName.ToLower();
			base.WriteStartElement(prefix, _currentElementName, ns);
		}
		public override void WriteStartAttribute(string prefix, string localName, string ns)
		{
			base.WriteStartAttribute(prefix, localName.ToLower(), ns);
		}
		public override void WriteCData(string text)
		{	
			if (string.Compare(this._currentElementName, "script", true) == 0)
			{
				// Inside a script element the CDATA markers are preceded and followed by "//" on a
				// new line, so script engines read them as line comments, e.g.
				// "\r\n//<![CDATA[code\r\n//]]>".
				this.WriteRaw("\r\n//");
				base.WriteCData(text + "\r\n//");
			}
			else
				base.WriteCData(text);
		}
	}

	internal class XHTMLConverter
	{
		private SgmlReader _sgmlReader;
		
		private bool _convertXmlFragment;
		private bool _analyzeResults;

		private bool _hasSignificantChanges;
		
		#region Constructor

		public XHTMLConverter(int flags)
		{
			_convertXmlFragment = (flags & ConvertFlags.ConvertXmlFragment) > 0;
			bool removeDocType = (flags & ConvertFlags.RemoveDocType) > 0;
			bool useXhtmlDtd = (flags & ConvertFlags.UseXhtmlDtd) > 0;
			bool leaveTextWithoutConvertingToCDATA = (flags & ConvertFlags.LeaveTextWithoutConvertingToCDATA) > 0;
			_analyzeResults = (flags & ConvertFlags.AnalyzeResults) > 0;

			_sgmlReader = new SgmlReader();
			_sgmlReader.DocType = "HTML";
			_sgmlReader.UseXhtmlDtd = useXhtmlDtd;
			_sgmlReader.StripDocType = removeDocType;
			_sgmlReader.LeaveTextWithoutConvertingToCDATA = leaveTextWithoutConvertingToCDATA;

			_hasSignificantChanges = false;
		}
		#endregion

		#region Public convert methods

		public string Convert(string htmlText)
		{
			_hasSignificantChanges = false;
            bool isLoaded = false;
			return ConvertString(_sgmlReader, htmlText, _convertXmlFragment, _analyzeResults, out _hasSignificantChanges, out isLoaded);
		}

		public string Convert(string htmlText, out bool isLoaded)
		{
			_hasSignificantChanges = false;
			return ConvertString(_sgmlReader, htmlText, _convertXmlFragment, _analyzeResults, out _hasSignificantChanges, out isLoaded);
		}

		public bool HasSignificantChanges
		{
			get { return _hasSignificantChanges; }
		}
		#endregion

		#region Static convert methods

		/// <summary>
		/// Converts html text into the xhtml. There are some special "fast" cases:
		/// isLoaded == true && hasSignificantChanges == true;
		///		The loaded XML document contains extra tags like <xml><implements><link> tags
		/// isLoaded == false && hasSignificantChanges == false;
		///		The loaded XML document is loaded without any recovery, the XML text
		///		has been formed by text splitting operation, so it can't have any significant
		///		changes.
		/// isLoaded == false && hasSignificantChanges == true;
		///		The loaded XML document has serious issues and may not be loaded or even may return
		///		the original text on loading back
		/// </summary>
		/// <param name="htmlText">Text to covert into xhtml</param>
		/// <param name="convertXmlFragment">indicate whether the <html></html> that  make the text xml document 
		/// needs to be stripped in case of the text xhtml fragment</param>
		/// <param name="analyzeResults">inidicates whether the conversion resulting string must be analyzed for 
		/// significant errors</param>
		/// <param name="hasSignificantChanges">Tells if the has significant changes</param>
		/// <returns>XML document as a text</returns>
		internal static string ConvertString(string htmlText)
		{
			bool hasSignificantChanges = false;
            bool isLoaded = false;
			return ConvertString(htmlText, 0, out hasSignificantChanges, out isLoaded);
		}
		internal static string ConvertString(string htmlText, out bool isLoaded)
		{
			bool hasSignificantChanges = false;
			return ConvertString(htmlText, 0, out hasSignificantChanges, out isLoaded);

		}
		internal static string ConvertString(string htmlText, int flags, out bool isLoaded)
		{
			bool hasSignificantChanges = false;
			return ConvertString(htmlText, flags, out hasSignificantChanges, out isLoaded);			
		}
		internal static string ConvertString(string htmlText, int flags, out bool hasSignificantChanges, out bool isLoaded)
		{
			bool convertXmlFragment = (flags & ConvertFlags.ConvertXmlFragment) > 0;
			bool removeDocType = (flags & ConvertFlags.RemoveDocType) > 0;
			bool analyzeResults = (flags & ConvertFlags.AnalyzeResults) > 0;
			bool useXhtmlDtd = (flags & ConvertFlags.UseXhtmlDtd) > 0;

			SgmlReader sgmlReader = new SgmlReader();
			sgmlReader.DocType = "HTML";
			sgmlReader.UseXhtmlDtd = useXhtmlDtd;
			sgmlReader.StripDocType = removeDocType;
			 
			return ConvertString(sgmlReader, htmlText, convertXmlFragment, analyzeResults, out hasSignificantChanges, out isLoaded);
		}
		internal static string ConvertString(SgmlReader sgmlReader, string htmlText, bool convertXmlFragment, bool analyzeResults, out bool hasSignificantChanges, out bool isLoaded)
		{
			StringBuilder errorLog = new StringBuilder();
			TextWriter errorWriter;
			// The error log is attached only on request. Otherwise the reader keeps whatever
			// ErrorLog it already had, which matters for the shared instance reader.
			if (analyzeResults)
			{
				errorWriter = new StringWriter(errorLog);
				sgmlReader.ErrorLog = errorWriter;
			}

			StringReader reader = new StringReader(htmlText);

			sgmlReader.InputStream = reader;

			StringBuilder sb = new StringBuilder();
			XmlWriter xmlWriter = new HtmlWriter(sb);

			try
			{
				WriteToStream(xmlWriter, sgmlReader);
				isLoaded = true;
			} 
			catch
			{
				sb = new StringBuilder(htmlText);
				isLoaded = false;
			}

			// fix format
			if (convertXmlFragment)
			{
				int i = 0;
				int startIndex = -1;
				int length = -1;
				for (; i < sb.Length; i++)
				{
					// Only the first "<html" is taken as the root start tag; the search then runs
					// to the next '>', so any attributes, such as xmlns, are removed with it. The
					// check is case sensitive.
					if (startIndex == -1 && i + 4 < sb.Length && sb[i] == '<' && sb[i+1] == 'h' && sb[i+2] == 't' && sb[i+3] == 'm' && sb[i+4] == 'l')
						startIndex = i;
					if (startIndex >= 0)
					{
						if (sb[i] == '>')
						{
							length = i - startIndex + 1;
							break;
						}
					}
				}
				if (startIndex >= 0 && length > 0)
				{
					sb = sb.Remove(startIndex, length);
				}
				// Every "</html>" is removed, not only the last one, so text that contains the
				// literal string loses it as well.
				sb = sb.Replace("</html>", "");
			}

			// The result is true only when analyzeResults is set and the parser logged an
			// unmatched end tag; without an error log it is always false.
			hasSignificantChanges = analyzeResults ? ThereAreSignificantErrors(errorLog) : false;

			return sb.ToString();
		}
				
		internal static void Convert(string htmlFileName, bool needXmlTag)
		{
			XHTMLConverter.Convert(htmlFileName, htmlFileName, needXmlTag, new FixupDelegate(Fixup), false, false);
		}
		internal static void Convert(string htmlFileNameFrom, string htmlFileNameTo, bool needXmlTag, FixupDelegate Fixup, bool leaveOriginal, bool saveUtf8)
		{
			Encoding enc = XHTMLUtils.GetEncoding(htmlFileNameFrom);

			StreamReader sr = null;
			string tempFile;

			try
			{
				sr = new StreamReader(htmlFileNameFrom, enc);
				string txt = sr.ReadToEnd();
				sr.Close();
				sr = null;

				StringReader reader = new StringReader(txt);
				InitializeSgmlReader(reader);

				tempFile = Path.GetTempFileName();
				XmlWriter xmlWriter = new HtmlWriter(tempFile, enc);

				// This uses the shared static reader, so two file conversions running at once on
				// different threads would clash over its InputStream.
				WriteToStream(xmlWriter, _converter);

				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.PreserveWhitespace = true;

				XHTMLUtils.LoadDocument(xmlDoc, tempFile, enc);

				Fixup(xmlDoc);
			
				XHTMLUtils.SaveDocument(xmlDoc, tempFile, saveUtf8 ? Encoding.UTF8 : enc, needXmlTag);
			} 
			finally
			{
				if (sr != null)
					sr.Close();
			}

			// File.Move fails if the target exists, so the target is deleted first; if the move
			// then fails, the target is gone and the output stays in the temp file.
			File.Delete(htmlFileNameTo);
			File.Move(tempFile, htmlFileNameTo);

			// The source file is deleted after the target is replaced. When source and target are
			// the same path, the source is overwritten through the temp file move instead.
			if (!leaveOriginal && htmlFileNameFrom != htmlFileNameTo)
				File.Delete(htmlFileNameFrom);
		}
		#endregion

		// When a document is parsed with SgmlReader, all empty HTML tags
		// are treated as though they are XHTML empty tags, in which case, we must treat
		// them as such and mark them as IsEmpty = true so that C1XmlDocument2 will not
		// treat them as non-self-closing. In C1XmlDocument2, all self-closing tags are
		// rendered without the closing tag and all non-self-closing tags are rendered
		// with an empty closing tag. Obviously, the tags match the official spec and
		// browser expectations. Thus, this method flags all tags that may be empty as
		// empty. IMG and LINK are examples of tags that may be empty.
		internal static void SetEmptyElements(XmlNode node)
		{
			// IsEmpty is set to false for every element that is not listed, so such an element
			// gets an explicit closing tag even when it has no content. Setting IsEmpty to true
			// drops the children of an element that has any.
			if(node is XmlElement)
				(node as XmlElement).IsEmpty = StandardEmptyXHTMLElements.IndexOf(node.Name) >= 0;

			foreach(XmlNode n in node.ChildNodes)
				SetEmptyElements(n);
		}

		static internal readonly List<string> StandardEmptyXHTMLElements = new List<string>(new String[]{
																											 "base",
																											 "br",
																											 "hr",
																											 "img",
																											 "link",
																											 "meta",
																											 "param",
																											 "col",
																											 "input"
																										 });

		static internal void Fixup(XmlDocument xmlDoc)
		{
			XmlNodeList xnl;
			XmlElement html = xmlDoc.DocumentElement;
			if (html == null)
				return;

			SetEmptyElements(html);

			XmlNamespaceManager xnsm = new XmlNamespaceManager(xmlDoc.NameTable);
			xnsm.AddNamespace("xhtml", html.NamespaceURI);

			XmlElement root = html;
			// The document element may be a wrapper other than html, in which case the first html
			// element in the document is used as the root.
			if (string.Compare(root.Name, "html", true) != 0)
				root = html.SelectSingleNode("//xhtml:html", xnsm) as XmlElement;
			if (root == null)
				return;

			// Make sure that we always have head and body
			// And they go in the right order, etc.
			XmlElement head, body, title;
			try
			{
				head = root.SelectSingleNode("xhtml:head", xnsm) as XmlElement;
				body = root.SelectSingleNode("xhtml:body", xnsm) as XmlElement;
				// When head is missing but body exists, every element before body is moved into a
				// new head, which becomes the first child. Non-element nodes, such as text, stay
				// where they are.
				if (head == null)
				{
					if (body == null)
					{
						head = xmlDoc.CreateElement("head", html.NamespaceURI);
						root.InsertAfter(head, null);
					}
					else
					{
						xnl = body.SelectNodes("preceding-sibling::*", xnsm);
						List<XmlNode> moved = new List<XmlNode>();
						foreach (XmlNode n in xnl) moved.Add(n);
						foreach (XmlNode n in moved) root.RemoveChild(n);

						head = xmlDoc.CreateElement("head", html.NamespaceURI);
						root.InsertAfter(head, null);

						foreach (XmlNode n in moved) head.AppendChild(n);
					}
				}

				// When body is missing, every element after head is moved into a new body that is
				// appended last.
				if (body == null)
				{
					xnl = head.SelectNodes("following-sibling::*", xnsm);
					List<XmlNode> moved = new List<XmlNode>();
					foreach (XmlNode n in xnl) moved.Add(n);
					foreach (XmlNode n in moved) root.RemoveChild(n);

					body = xmlDoc.CreateElement("body", html.NamespaceURI);
					root.AppendChild(body);

					foreach (XmlNode n in moved) body.AppendChild(n);
				}

				// The "//" path searches the whole document, not only head, so a title anywhere
				// stops a new one from being added.
				title = head.SelectSingleNode("//xhtml:title", xnsm) as XmlElement;
				if (title == null)
				{
					title = xmlDoc.CreateElement("title", html.NamespaceURI);
					head.InsertAfter(title, null);
					title.InnerText = "???";
				}
			}
			catch
			{ }
			
			// Fill in the standard attributes of these tags.
			// <a>, <applet>, <form>, <frame>, <iframe>, <img>, <map>, <area>, <script>, <style>
			xnl = root.SelectNodes("//xhtml:a | //xhtml:applet | //xhtml:form | //xhtml:frame"
				+ " | //xhtml:iframe | //xhtml:img | //xhtml:map | //xhtml:area"
				+ " | //xhtml:script  | //xhtml:style", xnsm);
			foreach (XmlNode n in xnl)
			{
				XmlElement e = n as XmlElement;
				if (e != null)
				{
					try
					{
						string lname = e.Name;
						// Names are compared case sensitively. HtmlWriter lowercases element
						// names, so this holds for converted files.
						if (lname == "script")
						{
							string Type = e.GetAttribute("type");
							if (Type == null || Type.Length == 0)
							{
								// Script without a type takes its type from language, e.g.
								// language "vbscript" gives "text/vbscript"; with neither set, it
								// defaults to "text/javascript".
								string Language = e.GetAttribute("language");
								if (Language == null || Language.Length == 0)
									Language = "javascript";
								e.SetAttribute("type", "text/" + Language);
							}
						}
						if (lname == "style")
						{
							string Type = e.GetAttribute("type");
							if (Type == null || Type.Length == 0)
								e.SetAttribute("type", "text/css");
						}
						if (lname == "img" || lname == "area")
						{
							if (e.GetAttributeNode("alt") == null)
								e.SetAttribute("alt", string.Empty);
						}
						if (lname == "a" || lname == "applet" || lname == "form" || lname == "frame"
							|| lname == "iframe" || lname == "img" || lname == "map")
						{
							string s = e.GetAttribute("name");
							// The name is copied to id only when id is missing or empty, so an
							// existing id is kept.
							if (s != null && s.Length != 0)
							{
								string i = e.GetAttribute("id");
								if (i == null || i.Length == 0)
									e.SetAttribute("id", s);
							}
						}
					}
					catch
					{
					}
				}
			}			
		}
		/// <summary>
		/// This static member is used for convert-function-related
		/// methods. All static methods initialize and use this 
		/// instance of the converter. It's important that this
		/// member doesn' t suppose to be used outside.
		/// </summary>
		static SgmlReader _converter = null;
		#region Convert related helpers

		private static void InitializeSgmlReader(TextReader reader)
		{
			// The shared reader is created once and reused; each call only replaces its input.
			if (_converter == null)
			{
				_converter = new SgmlReader();
				_converter.DocType = "HTML";
			}
			_converter.InputStream = reader;
		}
		
		private static void WriteToStream(XmlWriter xmlWriter, SgmlReader reader)
		{
			try
			{
				// The first Read positions the reader. WriteNode advances it past each node it
				// writes, so the loop ends at EOF. The writer is always closed, even on failure,
				// which flushes the file or buffer.
				reader.Read();
				while (!reader.EOF) 
					xmlWriter.WriteNode(reader, true);
			}
			finally 
			{
				xmlWriter.Close();
			}
		}

		private static bool ThereAreSignificantErrors(StringBuilder sb)
		{
			string s = sb.ToString();
			if (s.Contains("No matching start tag for"))
				return true;

			return false;
		}
		#endregion

		/// <summary>
		/// These are bit flags that can be combined with OR; a value of 0 means all options are
		/// off.
		/// </summary>
		internal class ConvertFlags
		{
			public const int RemoveDocType = 0x2;
			public const int ConvertXmlFragment = 0x4;
			public const int AnalyzeResults = 0x8;
			public const int UseXhtmlDtd = 0x10;
			public const int LeaveTextWithoutConvertingToCDATA = 0x20;
		}
	}
}
