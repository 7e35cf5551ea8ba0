/*
 * Reads a definition of custom elements and attributes, registers them with the editor, and
 * converts markup between the XML form and an HTML form a browser can render. Load parses the
 * definition into _customTags and _list, adds the names to the editor's block and inline lists,
 * and builds _xmlTempDoc, a scratch document whose single root holds each fragment during a string
 * conversion. Conversion walks the tree node by node: custom elements gain or lose a namespace
 * prefix, stylesheet links become inline style blocks and back, a display style block is added to
 * head, and Word shapes become img elements. The DTD properties build entity and element
 * declarations from the same definitions, and the public conversion methods do nothing unless Load
 * found at least one custom element.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace C1.Win.XmlEditor.Internal
	{
	internal class CustomTagSupport
	{
		#region ** fields
		/// <summary>
		/// Matches a declaration such as &lt;?xml:namespace prefix = x ... &gt; and captures the
		/// prefix; used by HideNSDefault.
		/// </summary>
		private const string NamespacePattern = @"<?xml:namespace\s*[^>]*prefix\s*=\s*(?<prefix>\w+)[^>]*>";
		/// <summary>
		/// Matches name:value pairs inside a style attribute; for "width:72pt;height:36pt" it
		/// yields width/72pt, then height/36pt. A value may contain only word characters, '|' and
		/// '.', so "width:-5pt" gives no match.
		/// </summary>
		private const string StyleValuePattern = @"\s*(?<name>\w+):\s*(?<value>[\w|.]+)";
		private C1XmlEditor _editor;
		/// <summary>
		/// Set by Parse; _hasTags gates the public conversion methods, which return their input
		/// unchanged while it is false.
		/// </summary>
		private bool _hasTags;
		private bool _hasAttributes;
		/// <summary>
		/// Attribute names passed to Common.CopyAttributes whenever a custom element is re-created
		/// under its other name.
		/// </summary>
		private List<string> _baseKeepAttributes;
		private List<CustomElement> _list;
		/// <summary>
		/// Maps element name to CustomElement; a name defined twice keeps only its last definition
		/// here, while _list keeps both.
		/// </summary>
		private Hashtable _customTags;
		private List<String> _customAttrs;
		/// <summary>
		/// Scratch document for string conversion; its root carries an xmlns attribute for the C1
		/// prefix. Null when no custom tags are loaded.
		/// </summary>
		private XmlDocument _xmlTempDoc;
		private List<string> _importing = new List<string>();
		#endregion

		#region ** constructor
		public CustomTagSupport(C1XmlEditor editor)
		{
			_editor = editor;
			_hasTags = false;
			_hasAttributes = false;
			_baseKeepAttributes = new List<string>(new string[]{Const.CustomTags.XMLNSC1, Const.CustomTags.C1TagReplace});
		}
		#endregion

		#region ** public
		/// <summary>
		/// Resets the editor's element lists to the standard sets before adding custom ones, so a
		/// second Load replaces earlier definitions instead of adding to them. Malformed info makes
		/// LoadXml throw out of this method after those lists were already reset.
		/// </summary>
		public void Load(string info)
		{
			if (_editor != null)
			{
				_editor.BlockXHTMLElements	= Common.StandardBlockXHTMLElements; 
				_editor.InlineXHTMLElements	= Common.StandardInlineXHTMLElements; 
				_editor.EmptyXHTMLElements	= Common.StandardEmptyXHTMLElements; 
			}

			Parse(info);

			if (_hasTags)
			{
				_xmlTempDoc = new XmlDocument();
				_xmlTempDoc.XmlResolver = null;
				
				_xmlTempDoc.PreserveWhitespace = true;
				
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(_xmlTempDoc.NameTable);
				nsmgr.AddNamespace(Const.Namespaces.C1Prefix, Const.Namespaces.C1);

				XmlElement tempParent = _xmlTempDoc.CreateElement(Const.CustomTags.TempParentElement);
				XmlAttribute nsattr = _xmlTempDoc.CreateAttribute("xmlns:"+Const.Namespaces.C1Prefix, Const.Namespaces.XMLNS);
				tempParent.Attributes.Append(nsattr);
				_xmlTempDoc.AppendChild(tempParent);

				if (_editor != null)
				{
					// Container and Block tags both go to the block list; only Inline tags go to
					// the inline list.
					foreach(CustomElement el in _customTags.Values)
					{
						switch(el.Type)
						{
							case ElementType.Container:
							case ElementType.Block:
								_editor.BlockXHTMLElements.Add(el.Name);
								break;
							case ElementType.Inline:
                                _editor.InlineXHTMLElements.Add(el.Name);
								break;

						}

					}
					_editor.BlockXHTMLElements.Sort();
					_editor.InlineXHTMLElements.Sort();
				}
			}
			else
			{
				_xmlTempDoc = null;
			}
		}

		/// <summary>
		/// Converts the node itself and then its subtree. A null result from ConvertNodeName
		/// removes the node and skips its children; a different node replaces it, and the
		/// replacement's children are converted.
		/// </summary>
		public void ConvertToHTML(XmlNode node)
		{
			if (!_hasTags)
				return;
			bool dummy = false;
			XmlNode newnode = ConvertNodeName(node, ConvertMode.ToHTML, ref dummy);
			if (newnode == null)
			{
				XmlNodeHelper.RemoveNode(node, true);
				return;
			}
			if (newnode != node)
				XmlNodeHelper.ReplaceNode(node, newnode, false);

			ConvertChildNodes(newnode, ConvertMode.ToHTML, ref dummy);
		}

		public string ConvertToHTML(string xml)
		{
			if (!_hasTags)
				return xml;
			bool dummy = false;
			return Convert(xml, ConvertMode.ToHTML, ref dummy);
		}
		

		/// <summary>
		/// isCorrected is only ever set to true during conversion and never reset, so the caller
		/// must clear it before calling.
		/// </summary>
		public string ConvertToXML(string html, ref bool isCorrected)
		{
			if (!_hasTags)
				return html;
			return Convert(html, ConvertMode.ToXML, ref isCorrected);
		}

		/// <summary>
		/// Gives the same answer as _hasTags after Load, computed from the table directly.
		/// </summary>
		public bool HasTags()
		{
			return (_customTags != null && _customTags.Count > 0);
		}
		public bool HasAttributes()
		{
			return (_customAttrs != null && _customAttrs.Count > 0);
		}

		#region ** properties
		public string DTDEntityBlockTags
		{
			get { return GetEntityForTags(ElementType.Block); }
		}

		public string DTDEntityInlineTags
		{
			get { return GetEntityForTags(ElementType.Inline); }
		}

		public string DTDEntityContainerTags
		{
			get { return GetEntityForTags(ElementType.Container); }
		}

		public string DTDTagsDefinition
		{
			get { return GetDefinitionForTags(); }
		}

		public string DTDAttributesDefinition
		{
			get { return GetDefinitionForAttributes(); }
		}

		public List<CustomElement> Elements
		{
			get { return _list;}
		}
		public List<string> Attributes
		{
			get { return _customAttrs;}
		}
		#endregion ** properties
		#endregion

		#region ** nested classes
		internal class CustomElement
		{
			public string Name;
			public ElementType Type;
			public Hashtable Attributes;
			public CustomElement(string name, ElementType type)
			{
				Name = name;
				Type = type;
				Attributes = new Hashtable();
			}
		}
		#endregion

		#region ** nested enums
		internal enum ElementType
		{
			Block,
			Inline,
			Container
		}

		internal enum ConvertMode
		{
			ToXML,
			ToHTML
		}
		#endregion

		/// <summary>
		/// Starts from empty collections on every call. Only the document's first child is checked
		/// against the root tag; if that is anything else, such as an XML declaration or comment,
		/// nothing is loaded and both flags end false.
		/// </summary>
		private void Parse(string info)
		{
			_customTags = new Hashtable();
			_list = new List<CustomElement>();
			_customAttrs = new List<string>();
			if (!string.IsNullOrEmpty(info))
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(info);
				XmlNode root = doc.FirstChild;
				if (root.Name != Const.CustomTags.RootTag)
					return;
				foreach (XmlNode elem in root.ChildNodes)
				{
					if (elem.Name == Const.CustomTags.Elements)
						ParseTags(elem);
					else if (elem.Name == Const.CustomTags.Attributes)
						ParseAttrs(elem);
				}
			}
			_hasTags = _customTags.Count > 0;
			_hasAttributes = _customAttrs.Count > 0;
		}

		/// <summary>
		/// Hands each group of element definitions to ParseType with its kind; children with
		/// unknown names are ignored.
		/// </summary>
		private void ParseTags(XmlNode node)
		{
			foreach (XmlNode elem in node.ChildNodes)
			{
				if (elem.Name == Const.CustomTags.InlineTag)
					ParseType(elem, ElementType.Inline);
				else if (elem.Name == Const.CustomTags.BlockTag)
					ParseType(elem, ElementType.Block);
				else if (elem.Name == Const.CustomTags.ContainerTag)
					ParseType(elem, ElementType.Container);
			}
		}

		/// <summary>
		/// Collects the global custom attribute names, skipping entries whose name is empty or
		/// missing.
		/// </summary>
		private void ParseAttrs(XmlNode node)
		{
			foreach (XmlNode elem in node.ChildNodes)
			{
				if (elem.Name == Const.CustomTags.Attribute)
				{
					XmlElement el = elem as XmlElement;
					string name = el.GetAttribute(Const.CustomTags.NameAttr);
					if (!string.IsNullOrEmpty(name))
						_customAttrs.Add(name);
				}
			}
		}

		/// <summary>
		/// Each element entry needs a name attribute. Its attribute children map attribute names to
		/// lists of allowed values, and an empty list later becomes CDATA in the DTD.
		/// </summary>
		private void ParseType(XmlNode parent, ElementType type)
		{
			foreach(XmlNode node in parent.ChildNodes)
			{
				XmlElement elem = node as XmlElement;
				if (elem == null || elem.Name != Const.CustomTags.ElementTag)
					continue;
				if (!elem.HasAttribute(Const.CustomTags.NameAttr))
					continue;

				string name = elem.GetAttribute(Const.CustomTags.NameAttr);
				CustomElement tag = new CustomElement(name, type);
				foreach(XmlNode attr in node.ChildNodes)
				{
					XmlElement attrel = attr as XmlElement;

					// parse attribute
					if (attrel == null || attrel.Name != Const.CustomTags.AttributeAttr)
						continue;

					if (!attrel.HasAttribute(Const.CustomTags.NameAttr))
						continue;
					
					string attrname = attrel.GetAttribute(Const.CustomTags.NameAttr);

					List<string> values = new List<string>();
					foreach (XmlNode value in attr.ChildNodes)
					{
						if (value.Name == Const.CustomTags.ValueAttr)
							values.Add(value.InnerText);
					}

					// A repeated attribute name on one element overwrites the earlier value list.
					tag.Attributes[attrname] = values;
				}
				_customTags[name] = tag;
				_list.Add(tag);
			}
		}

		/// <summary>
		/// Loads the fragment into the scratch root, converts it in place and returns the root's
		/// serialized content. Any parse failure returns an empty string rather than the input.
		/// </summary>
		private string Convert(string value, ConvertMode convertMode, ref bool isCorrected)
		{
			if (!_hasTags)
				return value;
			try
			{
				_xmlTempDoc.FirstChild.InnerXml = HideNSDefault(value);
			}
			catch (Exception)
			{
				return "";
			}
			ConvertChildNodes(_xmlTempDoc.FirstChild, convertMode, ref isCorrected);
			return _xmlTempDoc.FirstChild.InnerXml;
		}

		/// <summary>
		/// Replacements and removals are collected and applied after the loop, because changing
		/// ChildNodes while enumerating it would disturb the enumeration. Each child's subtree is
		/// converted before the child itself is swapped out.
		/// </summary>
		private void ConvertChildNodes(XmlNode node, ConvertMode convertMode, ref bool isCorrected)
		{
			Hashtable hashTable = new Hashtable();
			List<XmlNode> list = new List<XmlNode>(); 
			foreach (XmlNode child in node.ChildNodes)
			{
				XmlNode newnode = ConvertNodeName(child, convertMode, ref isCorrected);
				if (newnode == null) {
					list.Add(child);  
				} else if (newnode != child) {
					hashTable[child] = newnode;  
				}
				ConvertChildNodes(child, convertMode, ref isCorrected);
			}
			foreach (DictionaryEntry pair in hashTable)
			{
				XmlNodeHelper.ReplaceNode(pair.Key as XmlNode, pair.Value as XmlNode, true);
			}
			foreach (XmlNode toRem in list)
			{
				XmlNodeHelper.RemoveNode(toRem);
			}
		}

		/// <summary>
		/// Returns the node unchanged for non-elements, null to remove an element, or a new element
		/// to replace it. In ToXML mode the tag-replace attribute, when present, supplies the name
		/// to match instead of the element's local name.
		/// </summary>
		private XmlNode ConvertNodeName(XmlNode node, ConvertMode convertMode, ref bool isCorrected)
		{
			XmlElement element = node as XmlElement;
			if (element == null)
				return node;

			XmlElement newelement = element;
			bool replacedTag = (convertMode == ConvertMode.ToXML && element.HasAttribute(Const.CustomTags.C1TagReplace));
			string name = replacedTag ? element.GetAttribute(Const.CustomTags.C1TagReplace) : element.LocalName;
			if (name == "html")
			{
				ProcessHtmlTag(element, convertMode);
			}
			else if (name == "head")
			{
				ProcessHeadTag(element, convertMode);
			}
			else if (name == "style")
			{
				newelement = ProcessStyleTag(element, convertMode);
			}
			else if (name == "link")
			{
				newelement = ProcessLinkTag(element, convertMode);
			}
			else if (!string.IsNullOrEmpty(element.Prefix) &&
				element.Prefix != Const.Namespaces.C1Prefix)
			{
				// office
				if (element.Prefix == Const.Namespaces.WordPrefixV)
				{
					// Only elements with the WordPrefixV prefix are handled; elements with any
					// other foreign prefix are returned unchanged.
					newelement = ProcessOfficeTag(element);
					isCorrected = true; 	// we should refresh all the document
				}
			}
			else
			{
				// Unprefixed and C1-prefixed elements are matched by local name; a custom element
				// is rebuilt as prefix:name in the C1 namespace for HTML, or as the bare name with
				// no namespace for XML.
				CustomElement customElem = _customTags[name] as CustomElement;
				if (customElem != null)
				{
					newelement = element.OwnerDocument.CreateElement(
									convertMode == ConvertMode.ToHTML ? (Const.Namespaces.C1Prefix + ":" + name) : name,
									convertMode == ConvertMode.ToHTML ? Const.Namespaces.C1 : "");
					Common.CopyAttributes(element, newelement, _baseKeepAttributes);
					if (replacedTag)
						isCorrected = true; 	
				}	
			}
			return newelement;
		}

		/// <summary>
		/// In HTML mode adds an xmlns declaration for the C1 prefix to the html element.
		/// </summary>
		private void ProcessHtmlTag(XmlElement elem, ConvertMode convertMode)
		{
			if (convertMode == ConvertMode.ToHTML)
			{
				XmlAttribute attr = elem.OwnerDocument.CreateAttribute("xmlns:"+Const.Namespaces.C1Prefix, Const.Namespaces.XMLNS);
				attr.Value = Const.Namespaces.C1;
				elem.Attributes.Append(attr);
			}
			else
			{
				elem.RemoveAttribute(Const.Namespaces.C1Prefix);
			}
		}

		/// <summary>
		/// Appends a style block that gives each custom tag a display value so the browser lays it
		/// out; Container and Block both map to block. For a tag foo the rule reads "prefix\:foo
		/// {display:block}", the backslash escaping the colon in the CSS selector. The
		/// CustomStyleTagID marker lets ProcessStyleTag drop this block on the way back to XML.
		/// </summary>
		private void ProcessHeadTag(XmlElement elem, ConvertMode convertMode)
		{
			if (convertMode == ConvertMode.ToHTML)
			{
				XmlElement newelem = elem.OwnerDocument.CreateElement("style", elem.NamespaceURI);
				newelem.SetAttribute(Const.CustomTags.C1Tag, Const.CustomTags.CustomStyleTagID);
				StringBuilder sb = new StringBuilder();
				foreach(CustomElement custom in _customTags.Values)
				{
					sb.Append(string.Format("{0}\\:{1} {{display:{2}}}\n", Const.Namespaces.C1Prefix, custom.Name, custom.Type == ElementType.Inline ? "inline" : "block"));
				}
				newelem.InnerText = sb.ToString();
				elem.AppendChild(newelem);
			}
		}

		/// <summary>
		/// Style blocks are told apart by their C1Tag marker: the generated display block is
		/// removed in XML mode, an inlined stylesheet is turned back into the link it came from,
		/// and any other style block has its selectors renamed.
		/// </summary>
		private XmlElement ProcessStyleTag(XmlElement element, ConvertMode convertMode)
		{
			string c1tag = element.GetAttribute(Const.CustomTags.C1Tag);
			if (c1tag == Const.CustomTags.CustomStyleTagID)
			{
				if (convertMode == ConvertMode.ToHTML)
				{
					return element;
				}
				return null;
			}
			if (c1tag == Const.CustomTags.ImportStyleTagID)
			{
				if (convertMode == ConvertMode.ToHTML)
				{
					return element;
				}
				element.InnerXml = "";
				XmlElement linkelem = element.OwnerDocument.CreateElement("link", element.NamespaceURI);
				
				linkelem.SetAttribute("rel", "stylesheet");
				linkelem.SetAttribute("href", element.GetAttribute(Const.CustomTags.C1Href));
				linkelem.SetAttribute("type", element.GetAttribute(Const.CustomTags.C1Type));
				if (element.HasAttribute("id"))
					linkelem.SetAttribute("id", element.GetAttribute("id"));
				return linkelem;
			}
			element.InnerText = ConvertStyleSheet(element.InnerText, convertMode);
			return element;
		}

		/// <summary>
		/// In HTML mode a stylesheet link is replaced by a style block holding the file's CSS with
		/// imports expanded and selectors renamed; href, type and id are kept in attributes so
		/// ProcessStyleTag can rebuild the link. rel is compared case-insensitively, and a missing
		/// file gives an empty style block.
		/// </summary>
		private XmlElement ProcessLinkTag(XmlElement element, ConvertMode convertMode)
		{
			if (convertMode != ConvertMode.ToHTML)
			{
				return element;
			}
			string rel = element.GetAttribute("rel");
			if (string.IsNullOrEmpty(rel) || rel.ToLower() != "stylesheet")
			{
				return element;
			}
			element.InnerXml = "";
            string href = element.GetAttribute("href");
			string csscontent = GetImportCSSString(href);

			XmlElement newelem = element.OwnerDocument.CreateElement("style", element.NamespaceURI);
			newelem.SetAttribute(Const.CustomTags.C1Tag, Const.CustomTags.ImportStyleTagID);
			newelem.SetAttribute(Const.CustomTags.C1Href, element.GetAttribute("href"));
			newelem.SetAttribute(Const.CustomTags.C1Type, element.GetAttribute("type"));
			if (element.HasAttribute("id"))
				newelem.SetAttribute("id", element.GetAttribute("id"));
			newelem.InnerText = ConvertStyleSheet(csscontent, convertMode);
			return newelem;
		}

		/// <summary>
		/// Turns a Word shape into an img: the first imagedata child supplies src, mapped to a
		/// local media path when Common.GetLocalMediaPath returns one. Any other element with this
		/// prefix, a shape without a src, or a .wmz image yields null, so the element is removed.
		/// </summary>
		private XmlElement ProcessOfficeTag(XmlElement element)
		{
			if (element.LocalName != "shape")
			{
				return null;
			}
			string src = null;
            foreach (XmlNode node in element)
            {
                XmlElement subelement = node as XmlElement;
                if (subelement == null)
					continue;
				if (subelement.LocalName == "imagedata")
				{
                   src = subelement.GetAttribute("src");
                    string newsrc = Common.GetLocalMediaPath(src, _editor.ProjectPath, _editor.MediaPath, _editor.DocPath);
					if (newsrc != null)
						src = newsrc;
                    if (Path.GetExtension(src) == ".wmz")
                    {
                        return null;
                    }

					break;
				}
			}
			if (src == null || src == "")
				return null;

			string alttext = null;
			string width = null;
			string height = null;
			// Width and height come from the shape's style, e.g. "width:72pt" passes "72pt" to
			// Common.ConvertToPoints; alt is copied as written.
			string style = element.GetAttribute("style");
			if (!string.IsNullOrEmpty(style))
			{
				Regex regex = new Regex(StyleValuePattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
				Match match = regex.Match(style);
				while (match.Success)
				{
					if (match.Groups["name"].Success && 
						match.Groups["value"].Success)
					{
						string name = match.Groups["name"].Value.Trim().ToLower();
						string value = match.Groups["value"].Value.Trim();
						if (name == "alt")
						{
							alttext = value;
						}
						else if (name == "width")
						{
							width = Common.ConvertToPoints(value);
						}
						else if (name == "height")
						{
							height = Common.ConvertToPoints(value);
						}
					}
					match = match.NextMatch();
				}
			}

			XmlElement img = _xmlTempDoc.CreateElement("img");
			img.SetAttribute("src", src);
			if (!string.IsNullOrEmpty(width))
				img.SetAttribute("width", width);
			if (!string.IsNullOrEmpty(height))
				img.SetAttribute("height", height);
			if (!string.IsNullOrEmpty(alttext))
				img.SetAttribute("alt", alttext);
			return img;
		}

		internal string GetImportCSSString(string href)
		{
			return GetImportCSSString(href, _editor.DocPath);
		}

		internal string GetImportCSSString(string href, string path)
		{
			string filename = Common.MakeAbsolutePath(path, true, href);
			if (!File.Exists(filename))
			{
				return "";
			}
			string key = Path.GetFullPath(filename).ToLowerInvariant();
			if (_importing.Contains(key))
			{
				return "";
			}
			string line = null;
			// The first line is read with the default encoding only to look for an @charset rule;
			// an unknown charset name falls back to the default.
			Encoding encoding = Encoding.Default;
			using (StreamReader reader = new StreamReader(filename, encoding))
			{
				line = reader.ReadLine();
			}

			if (line != null && line.StartsWith("@charset"))
			{
				string charset = Common.GetCharset(line??"");
				try
				{
					encoding = string.IsNullOrEmpty(charset) ? Encoding.Default : Encoding.GetEncoding(charset);
				}
				catch
				{
					encoding = Encoding.Default;
				}
			}

			StringBuilder cssbuilder = new StringBuilder();
			using (StreamReader reader = new StreamReader(filename, encoding))
			{
				while (!reader.EndOfStream)
				{
					line = reader.ReadLine();
					string lowerline = line.Trim().ToLower();
					if (lowerline.StartsWith("@import"))
					{
						try
						{
							string href2 = Common.GetImportedFileName(lowerline);
							// The current file's key stays in _importing only while its import is
							// read; an import that throws is skipped and the rest of the file is
							// still read.
							_importing.Add(key);
							cssbuilder.Append(GetImportCSSString(href2, Path.GetDirectoryName(filename)));
						}
						catch
						{
						}
						finally
						{
							_importing.Remove(key);
						}
					}
					else if (!lowerline.StartsWith("@charset"))
					{
						cssbuilder.Append(line + "\n");
					}
				}
			}
			return cssbuilder.ToString();
		}

		/// <summary>
		/// Applies the same expansion as GetImportCSSString to text already in memory: imports
		/// resolve against the editor's DocPath and each kept line is trimmed.
		/// </summary>
		internal string GetCSSString(string value)
		{
			string[] lines = value.Split(new char[]{'\n'});
			StringBuilder csslines = new StringBuilder();
			foreach (string line in lines)
			{
				string lowerline = line.Trim().ToLower();
				if (lowerline.StartsWith("@import"))
				{
					try
					{
						string href2 = Common.GetImportedFileName(lowerline);
						csslines.Append(GetImportCSSString(href2, _editor.DocPath));
					}
					catch
					{
					}
				}
				else if (!lowerline.StartsWith("@charset"))
				{
                    csslines.Append(line.Trim() + "\n");
                }
			}
			return csslines.ToString();
		}
		
		/// <summary>
		/// Only the selector text before each '{' is renamed; declarations are copied unchanged.
		/// "a{x}b{y}" splits into "a{x", "b{y" and "", giving ConvertIds("a") + "{x}" +
		/// ConvertIds("b") + "{y}".
		/// </summary>
		internal string ConvertStyleSheet(string text, ConvertMode mode)
		{
			StringBuilder sb = new StringBuilder();
			// Splits on closing braces; pieces without an opening brace, such as the ends of
			// nested blocks and text after the last '}', are kept as they are.
			string[] pairs = text.Split(new char[] { '}' });
            for (int i = 0; i < pairs.Length; i++)
			{
				string pair = pairs[i];
				string[] item = pair.Split(new char[] { '{' }, 2);
				if (item.Length == 2)
				{
					string key = item[0];
					string value = item[1];
					sb.Append(ConvertIds(key, mode));
					sb.Append("{" + value + "}");
				}
				else
				{
					sb.Append(i < pairs.Length - 1 ? pair + "}" : pair);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Renames each custom tag name that stands as a whole token. In HTML mode, with custom tag
		/// foo, "p foo, bar" becomes "p prefix\:foo, bar", while "foox" and "foo.cls" are left
		/// alone because letters, digits, '_', '.' and '-' count as part of a name.
		/// </summary>
		private string ConvertIds(string value, ConvertMode mode)
		{
			string svalue = value;
			foreach(string name in _customTags.Keys)
			{
				string str = (mode == ConvertMode.ToXML) ? (Const.Namespaces.C1Prefix + "\\:" + name) : name;
				string toName = (mode == ConvertMode.ToXML) ? name : (Const.Namespaces.C1Prefix + "\\:" + name);
                               int toLen = toName.Length, curLen = str.Length;
				bool isfind = true;
				int pos = 0;
				while (isfind)
				{
					pos = svalue.IndexOf(str, pos);
					isfind = (pos >= 0);
					if (!isfind)
						break;
					int len = svalue.Length, prevpos = pos - 1, endpos = pos + curLen;
					if ( prevpos < 0 || IsDelim(svalue[prevpos]) )
					{
						if ( endpos >= len || IsDelim(svalue[endpos]) )
						{
							svalue = svalue.Substring(0,prevpos+1) + toName + svalue.Substring(endpos);
							// Resumes after the inserted text so the new name is not matched
							// again.
							pos = prevpos + 1 + toLen;
							continue;
						}
					}
                                       // Not a whole token here; the search continues past this
                                       // occurrence.
                                       pos = endpos;
				}
			}
			return svalue;
		}

		private bool IsDelim(char ch)
		{
			return !(char.IsLetterOrDigit(ch) || ch == '_' || ch == '.' || ch == '-');
		}

		/// <summary>
		/// Removes each &lt;?xml:namespace ...&gt; declaration, up to its first '&gt;', from the
		/// markup, and adds an xmlns attribute for its captured prefix to the scratch root once per
		/// prefix. A declaration with no closing '&gt;' stops the scan and stays in place.
		/// </summary>
		private string HideNSDefault(string value)
		{
			Regex regex = new Regex(NamespacePattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			int i = value.IndexOf("<?xml:namespace");
			while (i >= 0)
			{
				int e = value.IndexOf('>', i);
				if (e > 0)
				{
					string tag = value.Substring(i, e-i+1);
					Match match = regex.Match(tag);
					if (match.Success)
					{
					    Group group = match.Groups["prefix"];
					    if (group != null && !string.IsNullOrEmpty(group.Value))
					    {
					        string attributeName = "xmlns:" + group.Value;
					        XmlElement elem = _xmlTempDoc.DocumentElement;
					        if (elem != null && !elem.HasAttribute(attributeName))
					        {
					            XmlAttribute attribute = _xmlTempDoc.CreateAttribute(attributeName, Const.Namespaces.XMLNS);
					            elem.Attributes.Append(attribute);
					        }
					    }
					}
					value = value.Substring(0, i) + value.Substring(e+1);
					i = value.IndexOf("<?xml:namespace");
				}
				else
				{
					break;
				}
			}
			return value;
		}

		/// <summary>
		/// Builds a parameter entity listing a base element and then the custom tags of one kind;
		/// Block with tags a and b gives &lt;!ENTITY % customblock "p|a|b"&gt;. Container starts
		/// from div and Inline from span, and the tag order follows the hashtable.
		/// </summary>
		private string GetEntityForTags(ElementType type)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(type == ElementType.Block ? "p" : type == ElementType.Container ? "div" : "span");
			foreach(CustomElement tag in _customTags.Values)
			{
				if (tag.Type == type)
					sb.Append("|"+tag.Name);
			}
			sb.Insert(0, "<!ENTITY % " + (type == ElementType.Block ? "customblock" : type == ElementType.Container ? "customcontainer" : "custominline") + " \"");
			sb.Append("\">");
			return sb.ToString();
		}

		/// <summary>
		/// Declares each custom element: Container content is %Block;, Block and Inline content is
		/// %Inline;, and its attribute list is %attrs; plus the element's own attributes.
		/// </summary>
		private string GetDefinitionForTags()
		{
			StringBuilder sb = new StringBuilder();
			foreach(CustomElement tag in _customTags.Values)
			{
				sb.Append(string.Format("<!ELEMENT {0} {1}>\n<!ATTLIST {0} \n %attrs; \n {2}\n>\n", tag.Name, tag.Type == ElementType.Container ? "%Block;" : "%Inline;", GetAttrDefinition(tag)));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Lists each global custom attribute as "name CDATA #IMPLIED" inside the customattrs
		/// entity; with none, the entity is empty.
		/// </summary>
		private string GetDefinitionForAttributes()
		{
			StringBuilder sb = new StringBuilder();
			foreach(string attr in _customAttrs)
			{
				sb.Append(string.Format("\n{0} CDATA #IMPLIED\n", attr));
			}
			sb.Insert(0, "<!ENTITY % customattrs \"");
			sb.Append("\">");
			return sb.ToString();
		}

		/// <summary>
		/// Emits one line per attribute: values x and y give "kind (x|y) #IMPLIED", and an empty
		/// value list gives "kind CDATA #IMPLIED".
		/// </summary>
		private string GetAttrDefinition(CustomElement element)
		{
			StringBuilder sb = new StringBuilder();
			foreach(string name in element.Attributes.Keys)
			{
				sb.Append(name + " ");
				List<string> values = (List<string>)element.Attributes[name];
				if (values.Count == 0)
					sb.Append("CDATA");
				else
				{	
					sb.Append("(");
					for(int i = 0; i<values.Count; i++)
					{
						sb.Append(values[i]);
						if (i < values.Count-1)
							sb.Append("|");
					}
					sb.Append(")");
				}
				sb.Append(" #IMPLIED\n");
			}
			return sb.ToString();
		}
     
	}
}
