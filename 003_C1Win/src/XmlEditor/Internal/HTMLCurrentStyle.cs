/*
 * Works out the formatting to show for one XML node or for a text selection. It does this by
 * finding each element's rendered style in the design-view HTML document through the element's
 * "id" attribute. For a selection, it takes the rendered style of each text node's parent element
 * and keeps a value only if every style agrees, ignoring case. Style names are narrowed to those
 * shared by all the nodes. Underline or line-through that comes from a/ins/del elements is hidden
 * when the element around them lacks that decoration. The parent style is built lazily.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// HTML CurrentStyle, wrapper of IHTMLCurrentStyle.
	/// </summary>
	internal class HTMLCurrentStyle
	{
		#region Fields
		private C1XmlEditor _c1xml;
		private XmlNode _scope;
		private HTMLCurrentStyle _parentStyle;
		/// <summary>
		/// Rendered values copied as plain strings, so no COM object outlives the constructor; an
		/// empty value means unknown or differing across the selection.
		/// </summary>
		private string color;
		private string backgroundColor;
		private string fontFamily;
		private string fontSize;
		private string fontWeight;
		private string fontStyle;
		private string textAlign;
		private string textDecoration;
		/// <summary>
		/// Set when underline comes from an a/ins element whose nearest non-a/ins ancestor is not
		/// underlined; TextDecoration then hides "underline".
		/// </summary>
		private bool lockUnderline;
		private bool lockLineThrough;
		private List<string> _styles;
		/// <summary>
		/// Tells "not yet seeded" apart from "the shared set became empty" in GetStyleNames.
		/// </summary>
		private bool _stylesSeeded;
		#endregion

		#region Constructors
		/// <summary>
		/// Starts every value as empty so the properties never return null, even when no rendered
		/// style is found.
		/// </summary>
		private HTMLCurrentStyle(C1XmlEditor owner)
		{
			_c1xml = owner;
			_parentStyle = null;
			color = string.Empty;
			backgroundColor = string.Empty;
			fontFamily = string.Empty;
			fontSize = string.Empty;
			fontWeight = string.Empty;
			fontStyle = string.Empty;
			textAlign = string.Empty;
			textDecoration = string.Empty;
			_styles = new List<string>();
		}

		/// <summary>
		/// Selection Format, calculate form one or more text ranges.
		/// </summary>
		/// <param name="owner">The owner of selection format.</param>
		/// <param name="ranges">The selection ranges of format.</param>
		internal HTMLCurrentStyle(C1XmlEditor owner, C1TextRange ranges)
			: this(owner)
		{
			this._scope = ranges.Node;
			// Climbs from a text node to its element so that Scope and ParentStyle always refer to
			// a non-text node.
			while (XmlNodeHelper.IsTextNode(_scope))
				_scope = _scope.ParentNode;

			List<XmlNode> nodes = GetTextNodes(ranges);

			List<C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle> currentStyles = new List<C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle>();
			foreach (XmlNode node in nodes)
			{
				GetCurrentStyle(node, currentStyles);
			}
			// Values are copied before the COM style objects are released just below.
			SetValue(currentStyles);
			foreach (C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle item in currentStyles)
			{
				Common.ReleaseComObject(item);
			}

			foreach (XmlNode node in nodes)
				GetStyleNames(node, _styles);
		}

		/// <summary>
		/// Selection Format, calculate form a node.
		/// </summary>
		/// <param name="owner">The owner of selection format.</param>
		/// <param name="node">The element node which used to calc format.</param>
		internal HTMLCurrentStyle(C1XmlEditor owner, XmlNode node)
			: this(owner)
		{
			this._scope = node;

			// Null when the node is not an element or no HTML element matches its id; the values
			// then stay empty.
			C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle currentStyle = GetCurrentStyle(_scope);
			if (currentStyle != null)
			{
				SetValue(currentStyle);
				Common.ReleaseComObject(currentStyle);
			}

			GetStyleNames(_scope, _styles);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Style names of current scope.
		/// </summary>
		public List<string> StyleNames
		{
			get
			{
				return _styles;
			}
		}

		/// <summary>
		/// Gets the format of parent node.
		/// </summary>
		public HTMLCurrentStyle ParentStyle
		{
			get
			{
				// Built on first use and cached; stays null for a node with no parent.
				if ((_parentStyle == null) && (this._scope.ParentNode != null))
				{
					this._parentStyle = new HTMLCurrentStyle(_c1xml, _scope.ParentNode);
				}
				return _parentStyle;
			}
		}

		/// <summary>
		/// Gets the scope node of style.
		/// </summary>
		public XmlNode Scope
		{
			get
			{
				return _scope;
			}
		}

		public string FontColor
		{
			get { return color; }
		}

		public string BackgroundColor
		{
			get { return backgroundColor; }
		}

		public string FontFamily
		{
			get { return fontFamily; }
		}

		public string FontSize
		{
			get { return fontSize; }
		}

		public string FontWeight
		{
			get { return fontWeight; }
		}

		public string FontStyle
		{
			get { return fontStyle; }
		}

		public string TextAlign
		{
			get { return textAlign; }
		}

		public string TextDecoration
		{
			get
			{
				// For example, text inside an <a> in a paragraph that is not underlined renders as
				// "underline", and lockUnderline is true, so this returns empty.
				if (lockUnderline && string.Equals(textDecoration, "underline", StringComparison.OrdinalIgnoreCase))
				{
					return string.Empty;
				}
				if (lockLineThrough && string.Equals(textDecoration, "line-through", StringComparison.OrdinalIgnoreCase))
				{
					return string.Empty;
				}
				return textDecoration;
			}
		}
		#endregion

		#region Get Nodes From Range
		/// <summary>
		/// Get all involved text nodes in text range.
		/// </summary>
		/// <param name="range">Text range to calc the nodes.</param>
		/// <returns>List of involved text nodes.</returns>
		private List<XmlNode> GetTextNodes(C1TextRange range)
		{
			List<XmlNode> nodes = new List<XmlNode>();
			// A range whose current scope is a text node adds just that node. Otherwise the walk
			// goes from the start node to the end node, adding each text node on the way,
			// including the end node. Ranges that overlap can add the same node twice.
			for (int i = 0; i < range.Count; i++)
			{
				XmlNode currentScope = range[i].CurrentScope;
				if (XmlNodeHelper.IsTextNode(currentScope))
				{
					nodes.Add(currentScope);
				}
				else
				{
					XmlNode node = range[i].StartPosition.Node;

					if (XmlNodeHelper.IsTextNode(node))
						nodes.Add(node);

					XmlNode node2 = range[i].EndPosition.Node;

					// Stops when the walk reaches the end node or GetNextXmlNode returns null.
					while ((node != null) && (node != node2))
					{
						node = XmlNodeHelper.GetNextXmlNode(node, node2, true);

						if (XmlNodeHelper.IsTextNode(node))
							nodes.Add(node);
					}
				}
			}
			return nodes;
		}
		#endregion

		#region Get Formats
		private bool IsLinkOrInsertNode(XmlNode node)
		{
			return (node != null) && (string.Equals(node.Name, "a", StringComparison.OrdinalIgnoreCase) || string.Equals(node.Name, "ins", StringComparison.OrdinalIgnoreCase));
		}

		private bool IsDeleteNode(XmlNode node)
		{
			return (node != null) && (string.Equals(node.Name, "del", StringComparison.OrdinalIgnoreCase));
		}

		private void CheckSpecTextStyle(XmlNode node)
		{
			// Once a lock is set it stays set, and later nodes skip this check. An a/ins node
			// returns before the del check runs.
			if (!lockUnderline && IsLinkOrInsertNode(node))
			{
				// Climbs past nested link/insert elements so that the decoration compared is the
				// surrounding element's own.
				while (IsLinkOrInsertNode(node))
					node = node.ParentNode;

				C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle style = GetCurrentStyle(node);
				lockUnderline = style == null || !string.Equals(style.textDecoration, "underline", StringComparison.OrdinalIgnoreCase);
				return;
			}
			if (!lockLineThrough && IsDeleteNode(node))
			{
				while (IsDeleteNode(node))
					node = node.ParentNode;

				C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle style = GetCurrentStyle(node);
				lockLineThrough = style == null || !string.Equals(style.textDecoration, "line-through", StringComparison.OrdinalIgnoreCase);
				return;
			}
		}

		private void GetStyleNames(XmlNode node, List<string> styles)
		{
			// Text and other non-element nodes climb to their nearest element; with no element
			// above them, nothing changes.
			while ((node != null) && !(node is XmlElement))
				node = node.ParentNode;

			if (node is XmlElement)
			{
				List<string> list = new List<string>(
					XmlNodeHelper.GetQualifiedStyleNameCollection(node as XmlElement));
				// The first element seeds the list; each later one removes names it lacks. Once
				// the list has been emptied it stays empty.
				if (!_stylesSeeded)
				{
					_stylesSeeded = true;
					styles.AddRange(list);
					return;
				}

				// Runs backwards so that RemoveAt does not shift entries not yet visited. For
				// example, a seeded list [x,y,z] and a next element with only [y] leave [y].
				for (int index = styles.Count - 1; index >= 0; index--)
				{
					if (!list.Contains(styles[index]))
					{
						styles.RemoveAt(index);
					}
				}
			}
		}

		private void GetCurrentStyle(XmlNode node, List<C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle> nodes)
		{
			// Rendered styles belong to elements, so text nodes climb to their parent first.
			while ((node != null) && XmlNodeHelper.IsTextNode(node))
				node = node.ParentNode;

			C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle style = GetCurrentStyle(node);
			if (style != null)
				nodes.Add(style);
			// Receives the element, not the text node, so a/ins/del wrapping the text are
			// detected.
			CheckSpecTextStyle(node);
		}

		private C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle GetCurrentStyle(XmlNode node)
		{
			if (node == null || !(node is XmlElement))
				return null;

			C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle style = null;

			// The lookup needs the design document as IHTMLDocument3; without it, or without a
			// non-empty id, the result is null.
			C1.Win.XmlEditor.Internal.HTML.IHTMLDocument3 doc = _c1xml.Design.Document as C1.Win.XmlEditor.Internal.HTML.IHTMLDocument3;

			XmlAttribute attr = node.Attributes["id"];
			if (attr != null && !string.IsNullOrEmpty(attr.Value) && doc != null)
			{
				C1.Win.XmlEditor.Internal.HTML.IHTMLElement elem = doc.getElementById(attr.Value);
				if (elem != null)
				{
					C1.Win.XmlEditor.Internal.HTML.IHTMLElement2 e2 = elem as C1.Win.XmlEditor.Internal.HTML.IHTMLElement2;
					if (e2 != null)
					{
						object obj = e2.currentStyle;
						if (obj != null)
						{
							// The caller owns a returned style and must release it; any other
							// object type is released here.
							if (obj is C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle)
								style = obj as C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle;
							else
								Common.ReleaseComObject(obj);
						}
					}
					// Only the element wrapper is released; the style object taken from it is
					// still held by the caller.
					Common.ReleaseComObject(elem);
				}
			}

			return style;
		}

		private void SetValue(C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle style)
		{
			// color, backgroundColor, fontSize and fontWeight are read as objects and turned to
			// text; the string-typed values are only null-coalesced.
			this.color = StyleNullToString(style.color);
			this.backgroundColor = StyleNullToString(style.backgroundColor);

			this.fontFamily = style.fontFamily ?? string.Empty;
			this.fontSize = StyleNullToString(style.fontSize);
			this.fontWeight = StyleNullToString(style.fontWeight);
			this.fontStyle = style.fontStyle ?? string.Empty;
			this.textAlign = style.textAlign ?? string.Empty;
			this.textDecoration = style.textDecoration ?? string.Empty;
		}

		private void SetValue(List<C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle> styles)
		{
			// An empty list leaves every value empty.
			if (styles.Count <= 0)
				return;
			SetValue(styles[0]);

			for (int i = 1; i < styles.Count; i++)
			{
				C1.Win.XmlEditor.Internal.HTML.IHTMLCurrentStyle style = styles[i];
				// For example, "Arial" and then "arial" is kept, but a third style with "Verdana"
				// clears it. A cleared value never comes back, because each check needs a
				// non-empty current value.
				if (!string.IsNullOrEmpty(fontFamily) &&
					!string.Equals(fontFamily, style.fontFamily, StringComparison.OrdinalIgnoreCase))
				{
					fontFamily = string.Empty;
				}
				if (!string.IsNullOrEmpty(fontSize) &&
					!string.Equals(fontSize, StyleNullToString(style.fontSize), StringComparison.OrdinalIgnoreCase))
				{
					fontSize = string.Empty;
				}
				if (!string.IsNullOrEmpty(fontWeight) &&
					!string.Equals(fontWeight, StyleNullToString(style.fontWeight), StringComparison.OrdinalIgnoreCase))
				{
					fontWeight = string.Empty;
				}
				if (!string.IsNullOrEmpty(fontStyle) &&
					!string.Equals(fontStyle, style.fontStyle, StringComparison.OrdinalIgnoreCase))
				{
					fontStyle = string.Empty;
				}
				if (!string.IsNullOrEmpty(textAlign) &&
					!string.Equals(textAlign, style.textAlign, StringComparison.OrdinalIgnoreCase))
				{
					textAlign = string.Empty;
				}
				if (!string.IsNullOrEmpty(textDecoration) &&
					!string.Equals(textDecoration, style.textDecoration, StringComparison.OrdinalIgnoreCase))
				{
					textDecoration = string.Empty;
				}
				if (!string.IsNullOrEmpty(color) &&
					!string.Equals(color, StyleNullToString(style.color), StringComparison.OrdinalIgnoreCase))
				{
					color = string.Empty;
				}
				if (!string.IsNullOrEmpty(backgroundColor) &&
					!string.Equals(backgroundColor, StyleNullToString(style.backgroundColor), StringComparison.OrdinalIgnoreCase))
				{
					backgroundColor = string.Empty;
				}
			}
		}

		/// <summary>
		/// Null becomes empty; any other value uses its ToString text.
		/// </summary>
		private string StyleNullToString(object styleValue)
		{
			if (styleValue == null)
				return string.Empty;
			else
				return styleValue.ToString();
		}
		#endregion
	}
}
