/*
 * Builds an HTML page that shows an XmlDocument as colour-coded source text. Build walks the tree
 * recursively and picks a writer for each node kind: block, inline, text, comment or whitespace.
 * Tags, attributes and comments become spans with CSS classes marked valid or invalid by the
 * editor's schema. While writing, _currentLength counts the characters the rendered text will
 * hold, and each node's start/end and content range are stored in the caller's dictionary. The
 * same counter maps a design-view selection onto source positions in _sourceSelection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

namespace C1.Win.XmlEditor.Internal
{
	class SourceHTMLBuilder
	{
		private Dictionary<XmlNode, XmlNodeInfo> _nodesInfo;
		private XmlTextWriter _writer;
		/// <summary>
		/// Running character count of the rendered text. Each visible character or nbsp counts one,
		/// and each closing paragraph or br counts one as a line break.
		/// </summary>
		private long _currentLength;
		private Range _designSelection;
		/// <summary>
		/// Written during the build whenever a node matches the design selection's start or end
		/// position.
		/// </summary>
		private XmlNodeInfo _sourceSelection;
		private C1XmlEditor _editor;

		public SourceHTMLBuilder(C1XmlEditor editor)
		{
			_editor = editor;
		}

		/// <summary>
		/// Returns the full HTML as a string, read back from a UTF-8 memory stream. Positions are
		/// added to nodesInfo, and _sourceSelection is updated in place.
		/// </summary>
		public string Execute(XmlDocument document, Dictionary<XmlNode, XmlNodeInfo> nodesInfo, Range designSelection, XmlNodeInfo sourceSelection)
		{
			_designSelection = designSelection;
			_sourceSelection = sourceSelection;
			// An empty document returns early, before nodesInfo is stored, so nothing is recorded.
			if (document.DocumentElement == null)
			{
				return string.Empty;
			}
			_nodesInfo = nodesInfo;
			using (MemoryStream ms = new MemoryStream())
			{
				using (_writer = new XmlTextWriter(ms, Encoding.UTF8))
				{
					_writer.WriteStartElement("html");
					_writer.WriteStartElement("head");
					_writer.WriteStartElement("style");
					// Style rules for every highlighting class the span writers use; the text
					// style comes first, unprefixed.
					_writer.WriteString(Const.SourceHighlightingSchema.TextStyle);
					_writer.WriteString(string.Format(".{0:s} {1:s}", Const.SourceHighlightingSchema.ValidTagClass, Const.SourceHighlightingSchema.ValidTagStyle));
					_writer.WriteString(string.Format(".{0:s} {1:s}", Const.SourceHighlightingSchema.InvalidTagClass, Const.SourceHighlightingSchema.InvalidTagStyle));
					_writer.WriteString(string.Format(".{0:s} {1:s}", Const.SourceHighlightingSchema.ValidAttrNameClass, Const.SourceHighlightingSchema.ValidAttrNameStyle));
					_writer.WriteString(string.Format(".{0:s} {1:s}", Const.SourceHighlightingSchema.InvalidAttrNameClass, Const.SourceHighlightingSchema.InvalidAttrNameStyle));
					_writer.WriteString(string.Format(".{0:s} {1:s}", Const.SourceHighlightingSchema.ValidAttrValueClass, Const.SourceHighlightingSchema.ValidAttrValueStyle));
					_writer.WriteString(string.Format(".{0:s} {1:s}", Const.SourceHighlightingSchema.InvalidAttrValueClass, Const.SourceHighlightingSchema.InvalidAttrValueStyle));
					_writer.WriteString(string.Format(".{0:s} {1:s}", Const.SourceHighlightingSchema.CommentClass, Const.SourceHighlightingSchema.CommentStyle));
					_writer.WriteEndElement();	// style
					_writer.WriteEndElement();	// head

					_writer.WriteStartElement("body");

					XmlNode documentElement = document.DocumentElement;
					if (documentElement != null)
					{
						Build(documentElement, 0);
					}

					// An empty design selection is a caret, so the source selection collapses to
					// its end.
					if (_designSelection != null && string.IsNullOrEmpty(_designSelection.Text))
					{
						_sourceSelection.Start = _sourceSelection.End;
					}

					_writer.WriteEndElement();	// body
					_writer.WriteEndElement();	// html

					_writer.Flush();

					// The stream must be rewound after flushing, or the reader would start at the
					// end and return nothing.
					ms.Seek(0, SeekOrigin.Begin);
					using (StreamReader reader = new StreamReader(ms))
					{
						return reader.ReadToEnd();
					}
				}
			}
		}

		/// <summary>
		/// Tests run in a fixed order: block, inline, text, comment, standard head element,
		/// whitespace, then any other node is treated as inline. Each handled node ends up in
		/// _nodesInfo.
		/// </summary>
		private void Build(XmlNode node, int alignLevel)
		{
			XmlNodeInfo nodeInfo = new XmlNodeInfo();

			if (IsBlockElement(node))
			{
				OutputStartBlockElement(node, nodeInfo, alignLevel);
			}
			else if (IsInlineElement(node))
			{
				OutputInlineElement(node, nodeInfo, alignLevel);
			}
			else if (node.NodeType == XmlNodeType.Text)
			{
				OutputText(node, nodeInfo, alignLevel);
			}
			else if (node.NodeType == XmlNodeType.Comment)
			{
				OutputComment(node, nodeInfo, alignLevel);
			}
			else if (IsHeadStandardElement(node))
			{
				// A standard head element gets its own indented paragraph; the closing paragraph
				// adds one to the count as a line break.
				_writer.WriteStartElement("p"); // <p>
				OutputAlignSpace(alignLevel);
				OutputInlineElement(node, nodeInfo, alignLevel);
				_writer.WriteEndElement();	// </p>
				_currentLength++;
			}
			else if (IsWhiteSpace(node))
			{
				// Whitespace is written only between inline content. Otherwise the node is still
				// recorded, but with an XmlNodeInfo whose positions were never set.
				if (IsMiddleData(node))
				{
					OutputText(node, nodeInfo, alignLevel);
				}
			}
			else
			{
				// CDATA is skipped entirely and not recorded.
				if (node.NodeType == XmlNodeType.CDATA)
				{
					return;
				}
				if (node != null)
				{
					OutputInlineElement(node, nodeInfo, alignLevel);
				}
				else
				{
					return;
				}
			}
			// Dictionary.Add throws if the node is already a key, so nodesInfo must not already
			// hold this document's nodes.
			_nodesInfo.Add(node, nodeInfo);
		}

		/// <summary>
		/// Each indent level is two nbsp entities, counted as one character each. Level 3 writes
		/// six and adds 6; a negative level writes nothing and adds 0.
		/// </summary>
		private void OutputAlignSpace(int alignLevel)
		{
			alignLevel = alignLevel * 2;
			for (int i = 0; i < alignLevel; ++i)
			{
				_writer.WriteEntityRef("nbsp");
			}
			_currentLength += Math.Max(alignLevel, 0);
		}

		private void OutputStartBlockElement(XmlNode node, XmlNodeInfo nodeInfo, int alignLevel)
		{
			// If the element holds block children, or is a non-empty head, the opening tag,
			// children and closing tag each get their own paragraphs. Otherwise all three share
			// one paragraph.
			bool isContaineInlineElement = IsContainBlockElements(node) || IsHeadElement(node);
			_writer.WriteStartElement("p");
			OutputAlignSpace(alignLevel);
			SetStartNodePosition(node, nodeInfo);
			if (IsEmptyElement(node))
			{
				OutputEmptyElement(node);
			}
			else
			{
				OutputOpenBlockTag(node);
				if (isContaineInlineElement)
				{
					_writer.WriteEndElement();
					_currentLength++;
				}
				nodeInfo.StartContent = _currentLength;
				for (int i = 0; i < node.ChildNodes.Count; ++i)
				{
					// Whitespace children are skipped here, whereas inline elements pass every
					// child to Build.
					if (node.ChildNodes[i].NodeType != XmlNodeType.Whitespace)
					{
						Build(node.ChildNodes[i], alignLevel + 1);
					}
				}
				nodeInfo.EndContent = _currentLength;
				if (isContaineInlineElement)
				{
					_writer.WriteStartElement("p");
					OutputAlignSpace(alignLevel);
				}
				OutputCloseBlockTag(node);
			}
			SetEndNodePosition(node, nodeInfo);
			_writer.WriteEndElement();	// </p>
			_currentLength++;
		}

		private void OutputInlineElement(XmlNode node, XmlNodeInfo nodeInfo, int alignLevel)
		{
			SetStartNodePosition(node, nodeInfo);
			if (IsEmptyElement(node))
			{
				OutputEmptyElement(node);
			}
			else
			{
				OutputOpenBlockTag(node);
				nodeInfo.StartContent = _currentLength;
				for (int i = 0; i < node.ChildNodes.Count; ++i)
				{
					Build(node.ChildNodes[i], alignLevel + 1);
				}
				nodeInfo.EndContent = _currentLength;
				OutputCloseBlockTag(node);
			}
			SetEndNodePosition(node, nodeInfo);
		}

		private void OutputComment(XmlNode node, XmlNodeInfo nodeInfo, int align)
		{
			_writer.WriteStartElement("span");
			_writer.WriteAttributeString("class", Const.SourceHighlightingSchema.CommentClass);
			OutputAlignSpace(align);
			SetStartNodePosition(node, nodeInfo);
			StringOutput(node.OuterXml, true, align, false);
			SetEndNodePosition(node, nodeInfo);
			_writer.WriteEndElement();	// span
		}

		private void OutputText(XmlNode node, XmlNodeInfo nodeInfo, int align)
		{
			SetStartNodePosition(node, nodeInfo);
			XmlNode parentNode = node.ParentNode;
			// Text is split into lines only inside script or style. isScript is always true for
			// text, which changes how continuation lines are indented.
			StringOutput(node.OuterXml, (parentNode != null && (parentNode.Name == "script" || parentNode.Name == "style")), align, true);
			SetEndNodePosition(node, nodeInfo);
		}

		private void OutputAttribute(XmlAttribute attribute)
		{
			if (attribute == null)
			{
				return;
			}
			// Attributes with a temporary id prefix, xmlns outside html, and unspecified default
			// attributes are left out of the source view.
			string attName = attribute.Name.ToLower();
			if (attName == "id" && attribute.Value.StartsWith(Const.IDs.PrefixTempID))
			{
				return;
			}
			if (attName == "xmlns" && attribute.OwnerElement.Name != "html")
			{
				return;
			}
			if (!attribute.Specified)
			{
				return;
			}
			_writer.WriteStartElement("span");
			_writer.WriteAttributeString("class", IsValidAttributeName(attribute) ? Const.SourceHighlightingSchema.ValidAttrNameClass : Const.SourceHighlightingSchema.InvalidAttrNameClass);
			StringOutput(string.Format(" {0:s}", attName));
			_writer.WriteEndElement();
			StringOutput("=");
			_writer.WriteStartElement("span");
			_writer.WriteAttributeString("class", IsValidAttributeValue(attribute) ? Const.SourceHighlightingSchema.ValidAttrValueClass : Const.SourceHighlightingSchema.InvalidAttrValueClass);
			string attValue = attribute.OuterXml;
			// OuterXml title="a" with a 5-character name gives Substring(6) = "a", quotes
			// included.
			StringOutput(string.Format("{0:s}", attValue.Substring(attName.Length + 1)));
			_writer.WriteEndElement();
		}

		private void OutputEmptyElement(XmlNode node)
		{
			_writer.WriteStartElement("span");
			_writer.WriteAttributeString("class", IsValidElement(node) ? Const.SourceHighlightingSchema.ValidTagClass : Const.SourceHighlightingSchema.InvalidTagClass);
			StringOutput(string.Format("<{0:s}", node.Name.ToLower()));
			if (node.Attributes != null)
			{
				for (int i = 0; i < node.Attributes.Count; ++i)
				{
					OutputAttribute(node.Attributes[i]);
				}
			}
			StringOutput(" />");
			_writer.WriteEndElement();
		}

		private void OutputOpenBlockTag(XmlNode node)
		{
			_writer.WriteStartElement("span");
			_writer.WriteAttributeString("class", IsValidElement(node) ? Const.SourceHighlightingSchema.ValidTagClass : Const.SourceHighlightingSchema.InvalidTagClass);
			StringOutput(string.Format("<{0:s}", node.Name.ToLower()));
			if (node.Attributes != null)
			{
				for (int i = 0; i < node.Attributes.Count; ++i)
				{
					OutputAttribute(node.Attributes[i]);
				}
			}
			StringOutput(">");
			_writer.WriteEndElement();
		}

		private void OutputCloseBlockTag(XmlNode node)
		{
			_writer.WriteStartElement("span");
			_writer.WriteAttributeString("class", IsValidElement(node) ? Const.SourceHighlightingSchema.ValidTagClass : Const.SourceHighlightingSchema.InvalidTagClass);
			StringOutput(string.Format("</{0:s}>", node.Name.ToLower()));
			_writer.WriteEndElement();
		}

		//проверяем есть ли во внутренностях блочные элементы
		private bool IsContainBlockElements(XmlNode node)
		{
			for (int i = 0; i < node.ChildNodes.Count; ++i)
			{
				if (IsBlockElement(node.ChildNodes[i]))
				{
					return true;
				}
			}
			return false;
		}

		private bool IsHeadElement(XmlNode node)
		{
			if (string.Compare(node.Name, "head", true) == 0 && node.ChildNodes.Count > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Block-level covers the editor's block and block-container names plus table-content and
		/// list-item names, all matched in lower case.
		/// </summary>
		private bool IsBlockElement(XmlNode node)
		{
			return node == null ? false : _editor.IsBlockElement(node.Name.ToLower()) || _editor.IsBlockContainerElement(node.Name.ToLower()) ||
				Common.TableContentXHTMLElements.Contains(node.Name.ToLower()) || Common.ListItemXHTMLElements.Contains(node.Name.ToLower());
		}

		private bool IsInlineElement(XmlNode node)
		{
			if (node == null)
			{
				return false;
			}
			return _editor.IsInlineElement(node.Name.ToLower());
		}

		private bool IsEmptyElement(XmlNode node)
		{
			if (node == null)
			{
				return false;
			}
			return _editor.EmptyXHTMLElements.Contains(node.Name.ToLower());
		}

		private bool IsHeadStandardElement(XmlNode node)
		{
			if (node == null)
			{
				return false;
			}
			return Common.StandardHeadXHTMLElements.Contains(node.Name.ToLower());
		}

		private bool IsWhiteSpace(XmlNode node)
		{
			if (node == null)
			{
				return false;
			}
			return node.NodeType == XmlNodeType.Whitespace || node.NodeType == XmlNodeType.SignificantWhitespace;
		}

		/// <summary>
		/// True when the parent is inline, or when the nearest non-whitespace siblings on both
		/// sides are inline. A missing sibling counts as not inline.
		/// </summary>
		private bool IsMiddleData(XmlNode node)
		{
			if (IsInlineElement(node.ParentNode))
			{
				return true;
			}
			XmlNode prev = node.PreviousSibling;
			while (prev != null && IsWhiteSpace(prev))
			{
				prev = prev.PreviousSibling;
			}
			XmlNode next = node.NextSibling;
			while (next != null && IsWhiteSpace(next))
			{
				next = next.NextSibling;
			}
			return IsInlineElement(prev) && IsInlineElement(next);
		}

		private bool IsValidElement(XmlNode node)
		{
			XHTMLSchema.Element sElement = _editor.XMLValidator.GetSchemaElement(node.Name.ToLower());
			return sElement != null;
		}

		private bool IsValidAttributeName(XmlAttribute attribute)
		{
			XHTMLSchema.Element sElement = _editor.XMLValidator.GetSchemaElement(attribute.OwnerElement.Name.ToLower());
			return sElement == null ? false : sElement.Attributes.ContainsKey(attribute.Name.ToLower());
		}

		private bool IsValidAttributeValue(XmlAttribute attribute)
		{
			XHTMLSchema.Element sElement = _editor.XMLValidator.GetSchemaElement(attribute.OwnerElement.Name.ToLower());
			bool isValid = sElement == null ? false : sElement.Attributes.ContainsKey(attribute.Name.ToLower());
			if (isValid)
			{
				XHTMLSchema.Attribute sAttribute = sElement.Attributes[attribute.Name.ToLower()] as XHTMLSchema.Attribute;
				return sAttribute == null ? false : sAttribute.IsValidValue(attribute.Value.ToLower());
			}
			// An element or attribute absent from the schema passes here; the attribute name span
			// already shows it as invalid.
			return true;
		}

		/// <summary>
		/// A selection point inside a node (no left/right neighbours) maps to the node start plus
		/// Offset. A point just before RightNode maps to that node's start.
		/// </summary>
		private void SetStartNodePosition(XmlNode node, XmlNodeInfo info)
		{
			info.Start = _currentLength;
			if (_designSelection == null || _designSelection.StartPosition == null)
			{
				return;
			}
			if (_designSelection.StartPosition.LeftNode == null && _designSelection.StartPosition.RightNode == null)
			{
				if (node == _designSelection.StartPosition.Node)
				{
					_sourceSelection.Start = _currentLength + _designSelection.StartPosition.Offset;
				}
			}
			else if (node == _designSelection.StartPosition.RightNode)
			{
				_sourceSelection.Start = _currentLength;
			}
		}

		private void SetEndNodePosition(XmlNode node, XmlNodeInfo info)
		{
			info.End = _currentLength;
			if (_designSelection == null || _designSelection.EndPosition == null)
			{
				return;
			}
			if (_designSelection.EndPosition.LeftNode == null && _designSelection.EndPosition.RightNode == null)
			{
				if (node == _designSelection.EndPosition.Node)
				{
					// The end is counted back from the node's end: text "hello" written from 100
					// to 105 with Offset 2 gives 105 + 2 - 5 = 102.
					_sourceSelection.End = _currentLength + _designSelection.EndPosition.Offset - node.InnerText.Length;
				}
			}
			else if (node == _designSelection.EndPosition.LeftNode)
			{
				_sourceSelection.End = _currentLength;
			}
		}

		private void StringOutput(string value)
		{
			StringOutput(value, false, 0, false);
		}

		private void StringOutput(string value, bool isSpace, int align, bool isScript)
		{
			// Outside split mode the no-break character becomes the literal text "&nbsp;".
			// WriteString escapes the ampersand, so all six characters show and are counted.
			value = value.Replace(Common.NBSP, isSpace ? " " : "&nbsp;");
			List<string> values = new List<string>();
			if (isSpace)
			{
				values.AddRange(value.Split(_separators, StringSplitOptions.None));
			}
			else
			{
				values.Add(value);
			}
			int cur = 0;
			int count = values.Count;
			int alignTrim = 0;
			int newLineAlign = 0;
			bool isFirstLineAlign = true;
			bool isEmpty = true;
			foreach (string str in values)
			{
				if (count > 1)
				{
					// A line gets a br and indentation if it is a middle line or not blank; blank
					// first and last lines only get written as empty strings.
					if ((cur > 0 && count - 1 > cur) || str.Trim().Length > 0)
					{
						_writer.WriteElementString("br", "");
						_currentLength++;
						string trimStr = str.TrimStart();
						int curAlignTrim = str.Length - trimStr.Length;
						if (isFirstLineAlign)
						{
							// The first broken line fixes alignTrim as the target indent minus
							// that line's own leading whitespace. The next one sets newLineAlign:
							// alignTrim for script text, otherwise its own difference.
							alignTrim = align - curAlignTrim;
							isFirstLineAlign = false;
						}
						else if (isEmpty)
						{
							newLineAlign = isScript ? alignTrim : align - curAlignTrim;
							isEmpty = false;
						}
						// First and last lines use alignTrim; middle lines add their own leading
						// whitespace to newLineAlign.
						int outputAlign = (cur == 0 || cur == count - 1) ? alignTrim : newLineAlign + curAlignTrim;
						OutputAlignSpace(outputAlign);
					}
				}
				// Lines are trimmed only when there are several, so a single-line value keeps its
				// spaces.
				var trimed = count > 1 ? str.Trim() : str;
				_writer.WriteString(trimed);
				_currentLength += trimed.Length;
				cur++;
			}
			// After any line break, one more br follows and the closing text is indented one level
			// less than align.
			if (!isFirstLineAlign)
			{
				_writer.WriteElementString("br", "");
				_currentLength++;
				OutputAlignSpace(align - 1);
			}
		}

		/// <summary>
		/// "\r\n" and "\n\r" come before the single characters so a two-character pair splits once,
		/// not twice.
		/// </summary>
		private static string[] _separators = new string[] { "\r\n", "\n\r", "\r", "\n" };
	}
}
