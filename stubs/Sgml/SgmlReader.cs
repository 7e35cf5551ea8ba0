// Stand-in for SgmlReader (the SGML/HTML-to-XML reader that part 003's XHTMLConverter reads through).
// It hands the parsing on to HtmlAgilityPack: the input is parsed into an HTML DOM, turned into an
// XmlDocument with one root element, and read back through an XmlNodeReader.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using HtmlAgilityPack;

namespace C1.Win.Util.Sgml
{
	public class SgmlReader : XmlReader
	{
		private XmlReader _reader;
		private TextReader _input;
		private string _docType;
		private bool _stripDocType = true;

		/// <summary>
		/// In this stub DocType only names the element that wraps the parsed nodes, lower-cased and
		/// "html" when unset, and it loads no DTD; SgmlReader uses the doc type name to choose the
		/// DTD it parses with, taking HTML from a DTD built into it.
		/// </summary>
		public string DocType
		{
			get { return _docType; }
			set { _docType = value; }
		}

		public TextReader InputStream
		{
			get { return _input; }
			set { _input = value; _reader = null; }
		}

		public TextWriter ErrorLog { get; set; }

		public bool StripDocType
		{
			get { return _stripDocType; }
			set { _stripDocType = value; }
		}

		/// <summary>HtmlAgilityPack parses with its own HTML rules, so both DTD choices read alike.</summary>
		public bool UseXhtmlDtd { get; set; }

		/// <summary>When set, script and style contents are written as text instead of CDATA sections.</summary>
		public bool LeaveTextWithoutConvertingToCDATA { get; set; }

		/// <summary>
		/// Unlike SgmlReader, which parses its input step by step as Read is called, this stub
		/// loads and converts the whole input the first time any reader member is used, and every
		/// later call reads the finished XmlDocument.
		/// </summary>
		private XmlReader Inner
		{
			get
			{
				if (_reader == null)
				{
					_reader = new XmlNodeReader(Parse());
				}
				return _reader;
			}
		}

		private XmlDocument Parse()
		{
			HtmlDocument html = new HtmlDocument();
			html.Load(_input);
			if (ErrorLog != null)
			{
				foreach (HtmlParseError error in html.ParseErrors)
				{
					if (error.Code == HtmlParseErrorCode.TagNotOpened)
						ErrorLog.WriteLine("No matching start tag for '{0}' (line {1})", error.SourceText, error.Line);
					else
						ErrorLog.WriteLine("{0} (line {1})", error.Reason, error.Line);
				}
			}

			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace = true;
			XmlNode root = null;
			HtmlNodeCollection top = html.DocumentNode.ChildNodes;
			int elements = 0;
			HtmlNode single = null;
			foreach (HtmlNode n in top)
			{
				if (n.NodeType == HtmlNodeType.Element)
				{
					elements++;
					single = n;
				}
			}

			string rootName = string.IsNullOrEmpty(_docType) ? "html" : _docType.ToLowerInvariant();
			bool wrap = elements != 1 || single.Name != rootName;
			if (wrap)
			{
				root = doc.CreateElement(rootName);
			}

			foreach (HtmlNode n in top)
			{
				if (n.NodeType == HtmlNodeType.Comment && IsDocType(n))
				{
					if (!_stripDocType && doc.DocumentType == null && doc.DocumentElement == null)
						AppendDocType(doc, ((HtmlCommentNode)n).Comment);
					continue;
				}
				if (wrap)
				{
					Append(doc, root, n);
				}
				else if (n.NodeType == HtmlNodeType.Element)
				{
					Append(doc, doc, n);
				}
			}

			if (wrap)
			{
				doc.AppendChild(root);
			}
			return doc;
		}

		private static bool IsDocType(HtmlNode n)
		{
			return ((HtmlCommentNode)n).Comment.StartsWith("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
		}

		private void AppendDocType(XmlDocument doc, string text)
		{
			Match m = Regex.Match(text, "<!DOCTYPE\\s+(\\S+)(?:\\s+PUBLIC\\s+\"([^\"]*)\"(?:\\s+\"([^\"]*)\")?|\\s+SYSTEM\\s+\"([^\"]*)\")?", RegexOptions.IgnoreCase);
			string name = m.Groups[1].Value.ToLowerInvariant();
			string pub = m.Groups[2].Success ? m.Groups[2].Value : null;
			string sys = m.Groups[3].Success ? m.Groups[3].Value : (m.Groups[4].Success ? m.Groups[4].Value : null);
			doc.AppendChild(doc.CreateDocumentType(name, pub, sys, null));
		}

		private void Append(XmlDocument doc, XmlNode parent, HtmlNode n)
		{
			switch (n.NodeType)
			{
				case HtmlNodeType.Element:
					if (!IsName(n.Name))
						return;
					XmlElement el = doc.CreateElement(n.Name.ToLowerInvariant());
					foreach (HtmlAttribute a in n.Attributes)
					{
						string name = a.Name.ToLowerInvariant();
						if (IsName(name) && !el.HasAttribute(name))
							el.SetAttribute(name, HtmlEntity.DeEntitize(a.Value ?? name));
					}
					bool raw = n.Name == "script" || n.Name == "style";
					foreach (HtmlNode child in n.ChildNodes)
					{
						if (raw && child.NodeType == HtmlNodeType.Text)
						{
							string text = child.InnerHtml;
							if (LeaveTextWithoutConvertingToCDATA)
								el.AppendChild(doc.CreateTextNode(text));
							else if (text.Trim().Length > 0)
								el.AppendChild(doc.CreateCDataSection(text));
						}
						else
						{
							Append(doc, el, child);
						}
					}
					parent.AppendChild(el);
					break;
				case HtmlNodeType.Text:
					if (parent is XmlDocument)
						return;
					string value = HtmlEntity.DeEntitize(((HtmlTextNode)n).Text);
					if (value.Length > 0)
						parent.AppendChild(doc.CreateTextNode(value));
					break;
				case HtmlNodeType.Comment:
					string comment = ((HtmlCommentNode)n).Comment;
					if (IsDocType(n))
						return;
					if (comment.StartsWith("<!--") && comment.EndsWith("-->"))
						comment = comment.Substring(4, comment.Length - 7);
					parent.AppendChild(doc.CreateComment(comment.Replace("--", "- -")));
					break;
			}
		}

		private static bool IsName(string name)
		{
			try
			{
				XmlConvert.VerifyName(name);
				return name.IndexOf(':') < 0;
			}
			catch (XmlException)
			{
				return false;
			}
		}

		public override XmlNodeType NodeType { get { return Inner.NodeType; } }
		public override string LocalName { get { return Inner.LocalName; } }
		public override string NamespaceURI { get { return Inner.NamespaceURI; } }
		public override string Prefix { get { return Inner.Prefix; } }
		public override string Value { get { return Inner.Value; } }
		public override int Depth { get { return Inner.Depth; } }
		public override string BaseURI { get { return Inner.BaseURI; } }
		public override bool IsEmptyElement { get { return Inner.IsEmptyElement; } }
		public override int AttributeCount { get { return Inner.AttributeCount; } }
		public override bool EOF { get { return Inner.EOF; } }
		public override ReadState ReadState { get { return Inner.ReadState; } }
		public override XmlNameTable NameTable { get { return Inner.NameTable; } }
		public override string GetAttribute(string name) { return Inner.GetAttribute(name); }
		public override string GetAttribute(string name, string namespaceURI) { return Inner.GetAttribute(name, namespaceURI); }
		public override string GetAttribute(int i) { return Inner.GetAttribute(i); }
		public override bool MoveToAttribute(string name) { return Inner.MoveToAttribute(name); }
		public override bool MoveToAttribute(string name, string ns) { return Inner.MoveToAttribute(name, ns); }
		public override void MoveToAttribute(int i) { Inner.MoveToAttribute(i); }
		public override bool MoveToFirstAttribute() { return Inner.MoveToFirstAttribute(); }
		public override bool MoveToNextAttribute() { return Inner.MoveToNextAttribute(); }
		public override bool MoveToElement() { return Inner.MoveToElement(); }
		public override bool ReadAttributeValue() { return Inner.ReadAttributeValue(); }
		public override bool Read() { return Inner.Read(); }
		public override string LookupNamespace(string prefix) { return Inner.LookupNamespace(prefix); }
		public override void ResolveEntity() { Inner.ResolveEntity(); }
	}

	public class Entity
	{
		/// <summary>Escapes the markup characters of a text so it can stand inside XML or HTML markup.</summary>
		public static string GetValidString(string text)
		{
			if (text == null)
				return null;
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
		}
	}
}
