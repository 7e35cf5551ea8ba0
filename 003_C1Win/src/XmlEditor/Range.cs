/*
 * Models places and selections in the editor's XML document. C1TextPointer holds a node together
 * with either a text offset or the neighbours on each side. Range pairs two pointers, works out
 * their scope, nodes and text, and changes the document by inserting or enclosing. C1TextRange is
 * the editor's selection as one or more ranges, applies styles and tags to each range, and shows
 * itself in the design browser. Selection reads the editor's selection again for every toolbar
 * query, wraps its edits in editor transactions that roll back on any exception, and keeps
 * selected table cells while the views are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using C1.Win.XmlEditor.Internal;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor
{
	/// <summary>
	/// A position in the editor's XML document: an offset in a text node, or a place between two
	/// children (LeftNode, RightNode) of an element.
	/// </summary>
	public class C1TextPointer
	{
		private C1XmlEditor _editor;
		/// <summary>
		/// For a text node only _offset is used; for an element, _left and _right mark the place
		/// between children.
		/// </summary>
		private XmlNode _node;
		private int _offset;
		/// <summary>
		/// When there is no sibling on one side, the element itself stands in for that neighbour,
		/// as Beside and MoveToNodeText set it.
		/// </summary>
		private XmlNode _left;
		private XmlNode _right;

		public C1TextPointer(C1XmlEditor editor, XmlNode node, int offset)
			: this(editor, node, offset, null, null)
		{
		}

		public C1TextPointer(C1XmlEditor editor, XmlNode node, int offset, XmlNode leftNode, XmlNode rightNode)
		{
			_editor = editor;
			_node = node;
			_offset = offset;
			_left = leftNode;
			_right = rightNode;
		}

		public XmlNode Node { get { return _node; } }
		public int Offset { get { return _offset; } }
		public XmlNode LeftNode { get { return _left; } }
		public XmlNode RightNode { get { return _right; } }

		/// <summary>
		/// All four place fields are copied, and this pointer's editor is kept.
		/// </summary>
		public void MoveTo(C1TextPointer pointer)
		{
			_node = pointer._node;
			_offset = pointer._offset;
			_left = pointer._left;
			_right = pointer._right;
		}

		internal C1TextPointer Clone()
		{
			return new C1TextPointer(_editor, _node, _offset, _left, _right);
		}

		internal bool IsEqualTo(C1TextPointer other)
		{
			// Nodes are compared by reference, and all four place fields must match.
			return other != null && _node == other._node && _offset == other._offset && _left == other._left && _right == other._right;
		}

		/// <summary>Pointer just before (or after) a node, inside its parent.</summary>
		internal static C1TextPointer Beside(C1XmlEditor editor, XmlNode node, bool before)
		{
			// Example: for B among children A, B and C, before gives left A and right B, and after
			// gives left B and right C. Beside a first or last child, the parent stands in for the
			// missing neighbour.
			XmlNode parent = node.ParentNode;
			return before ? new C1TextPointer(editor, parent, 0, node.PreviousSibling ?? parent, node)
				: new C1TextPointer(editor, parent, 0, node, node.NextSibling ?? parent);
		}

		/// <summary>The child of the pointer's node that follows the pointer; null at the end.</summary>
		internal XmlNode NextChild
		{
			get
			{
				// A right neighbour that is a real child is the next child. Otherwise the next
				// child is the sibling after a real left child. A left marker equal to the node
				// means the place is at the start, so the first child follows.
				if (_right != null && _right != _node)
					return _right;
				if (_left != null && _left != _node && _left.ParentNode == _node)
					return _left.NextSibling;
				return _left == _node ? _node.FirstChild : null;
			}
		}
	}

	/// <summary>A range of the editor's XML document between two pointers.</summary>
	public class Range
	{
		private C1XmlEditor _editor;
		private C1TextPointer _start;
		private C1TextPointer _end;

		public Range(C1XmlEditor editor)
		{
			_editor = editor;
		}

		public Range(C1XmlEditor editor, C1TextPointer start, C1TextPointer end)
		{
			_editor = editor;
			_start = start;
			_end = end;
		}

		public C1TextPointer StartPosition { get { return _start; } }
		public C1TextPointer EndPosition { get { return _end; } }

		public bool IsPositioned
		{
			// Most members return null, empty or nothing when the range is not positioned.
			get { return _start != null && _end != null && _start.Node != null && _end.Node != null; }
		}

		public bool IsEmpty
		{
			// Thanks to short-circuiting, Text and Nodes are only computed when the two pointers
			// differ.
			get { return !IsPositioned || _start.IsEqualTo(_end) || Text.Length == 0 && Nodes.Count == 0; }
		}

		/// <summary>The innermost node that holds the whole range.</summary>
		public XmlNode CurrentScope
		{
			get
			{
				if (!IsPositioned)
					return null;
				// Inside one text node the scope is that text node itself.
				return _start.Node == _end.Node ? _start.Node : XmlNodeHelper.GetCommonParent(_start.Node, _end.Node);
			}
		}

		public void MoveToNode(XmlNode node)
		{
			_start = C1TextPointer.Beside(_editor, node, true);
			_end = C1TextPointer.Beside(_editor, node, false);
		}

		public void MoveToNodeText(XmlNode node)
		{
			// For text, the range spans offsets 0 to Length. For an element, it runs from its
			// start marker (left = node) to its end marker (right = node), so an empty element
			// gets equal pointers.
			if (node.NodeType == XmlNodeType.Text)
			{
				_start = new C1TextPointer(_editor, node, 0);
				_end = new C1TextPointer(_editor, node, node.Value.Length);
			}
			else
			{
				_start = new C1TextPointer(_editor, node, 0, node, node.FirstChild ?? node);
				_end = new C1TextPointer(_editor, node, 0, node.LastChild ?? node, node);
			}
		}

		public void Collapse(bool toStart)
		{
			if (toStart)
				_end = _start.Clone();
			else
				_start = _end.Clone();
		}

		/// <summary>Makes this range the editor's selection and shows it in the design view.</summary>
		public void Select()
		{
			// The whole editor selection is replaced by this one range.
			C1TextRange ranges = new C1TextRange(_editor);
			ranges.Add(this);
			ranges.Select();
		}

		/// <summary>The whole nodes lying inside the range, in document order.</summary>
		internal List<XmlNode> Nodes
		{
			get
			{
				List<XmlNode> nodes = new List<XmlNode>();
				if (!IsPositioned)
					return nodes;
				// A text pointer stands for its whole text node. An element end pointer gives its
				// left child, unless that is the start marker.
				XmlNode first = _start.Node.NodeType == XmlNodeType.Text ? _start.Node : _start.NextChild;
				XmlNode last = _end.Node.NodeType == XmlNodeType.Text ? _end.Node :
					(_end.LeftNode != null && _end.LeftNode != _end.Node ? _end.LeftNode : null);
				if (first == null || last == null)
					return nodes;
				// Both ends are lifted to children of the common parent so that a run of siblings
				// links them. When both climb to the parent itself, the list stays empty.
				XmlNode parent = XmlNodeHelper.GetCommonParent(first, last);
				while (first.ParentNode != parent && first.ParentNode != null)
					first = first.ParentNode;
				while (last.ParentNode != parent && last.ParentNode != null)
					last = last.ParentNode;
				if (first == last && parent == first)
					return nodes;
				// Collects the siblings from first through last, inclusive.
				for (XmlNode n = first; n != null; n = n.NextSibling)
				{
					nodes.Add(n);
					if (n == last)
						break;
				}
				return nodes;
			}
		}

		public string Text
		{
			get
			{
				if (!IsPositioned)
					return string.Empty;
				if (_start.Node == _end.Node && _start.Node.NodeType == XmlNodeType.Text)
					return _start.Node.Value.Substring(_start.Offset, Math.Max(0, _end.Offset - _start.Offset));
				StringBuilder sb = new StringBuilder();
				// On this path offsets are not used; each listed node adds all of its InnerText.
				foreach (XmlNode n in Nodes)
					sb.Append(n.InnerText);
				return sb.ToString();
			}
		}

		public string HtmlText
		{
			get
			{
				if (!IsPositioned)
					return string.Empty;
				if (_start.Node == _end.Node && _start.Node.NodeType == XmlNodeType.Text)
					return System.Web.HttpUtility.HtmlEncode(Text);
				StringBuilder sb = new StringBuilder();
				foreach (XmlNode n in Nodes)
					sb.Append(n.OuterXml);
				return sb.ToString();
			}
		}

		/// <summary>Puts the element at the range: it replaces the selected text, or stands at the caret.</summary>
		public void InsertXmlElement(XmlElement element)
		{
			if (!IsPositioned)
				return;
			// An element from another document is deep-imported so it can be inserted here.
			XmlNode node = element.OwnerDocument == _editor.Document ? element : _editor.Document.ImportNode(element, true);
			if (_start.Node.NodeType == XmlNodeType.Text)
			{
				XmlCharacterData text = (XmlCharacterData)_start.Node;
				// Selected text inside the same text node is deleted first. The text is then split
				// at the start offset, and SplitTextNode returns the part after it, so the element
				// lands between the two halves. At the end of the text it goes after the text
				// node.
				if (_end.Node == text && _end.Offset > _start.Offset)
					text.DeleteData(_start.Offset, _end.Offset - _start.Offset);
				XmlNode after = _start.Offset < text.Length ? XmlNodeHelper.SplitTextNode(text, _start.Offset) : text.NextSibling;
				text.ParentNode.InsertBefore(node, after);
			}
			else
			{
				// The selected whole nodes are removed first. If the right neighbour was among
				// them, its ParentNode is no longer the start node and the element is appended.
				foreach (XmlNode n in Nodes)
					n.ParentNode.RemoveChild(n);
				XmlNode right = _start.NextChild;
				if (right != null && right.ParentNode == _start.Node)
					_start.Node.InsertBefore(node, right);
				else
					_start.Node.AppendChild(node);
			}
			// Afterwards the range surrounds the inserted node.
			MoveToNode(node);
		}

		/// <summary>Encloses the range's content in a new element tag (with a style value when given).</summary>
		public void ApplyStyle(string tag, string value, IApplyStyleBehaviour behaviour)
		{
			if (!IsPositioned)
				return;
			// The hook order is BeforeApplying, then StyleApplying, which may change the action,
			// then Enclose. StyleApplied runs only when an element was made, followed by
			// OnValidate and AfterApplying.
			if (behaviour != null)
				behaviour.BeforeApplying();
			ApplyStyleAction action = ApplyStyleAction.Apply;
			XmlNode scope = CurrentScope;
			if (behaviour != null)
				behaviour.StyleApplying(scope, ref action);
			if (action == ApplyStyleAction.Apply)
			{
				XmlElement element = Enclose(tag);
				if (element != null)
				{
					if (value != null)
						element.SetAttribute("style", value);
					if (behaviour != null)
						behaviour.StyleApplied(element, action);
				}
			}
			bool valid = true;
			if (behaviour != null)
			{
				behaviour.OnValidate(ref valid);
				behaviour.AfterApplying();
			}
		}

		internal XmlElement Enclose(string tag)
		{
			// The new element takes the namespace of the document element.
			string ns = _editor.Document.DocumentElement.NamespaceURI;
			if (_start.Node == _end.Node && _start.Node.NodeType == XmlNodeType.Text)
			{
				XmlCharacterData text = (XmlCharacterData)_start.Node;
				// The text is split at the end first so that the start offset stays valid.
				// Example: in "Hello world" with offsets 6..11, the end equals Length so no split
				// is made; the split at 6 leaves "world" as the middle, which is then wrapped in
				// the element.
				if (_end.Offset < text.Length)
					XmlNodeHelper.SplitTextNode(text, _end.Offset);
				XmlNode middle = _start.Offset > 0 ? XmlNodeHelper.SplitTextNode(text, _start.Offset) : text;
				XmlElement element = _editor.Document.CreateElement(tag, ns);
				// The middle node is swapped for the element and then moved inside it, so it keeps
				// its place in the document. The range then covers the element's content.
				middle.ParentNode.ReplaceChild(element, middle);
				element.AppendChild(middle);
				MoveToNodeText(element);
				return element;
			}
			List<XmlNode> nodes = Nodes;
			// The result is null when the range holds no whole nodes; otherwise the sibling run
			// from the first to the last node is enclosed.
			if (nodes.Count == 0)
				return null;
			XmlElement result = XmlNodeHelper.EncloseSiblingNodesInElement(nodes[0], nodes[nodes.Count - 1], tag);
			MoveToNodeText(result);
			return result;
		}
	}

	/// <summary>The editor's selection as one or more ranges (several when table cells are selected).</summary>
	public class C1TextRange
	{
		private C1XmlEditor _editor;
		/// <summary>
		/// The ranges are kept in selection order; a selection of table cells has one range per
		/// cell.
		/// </summary>
		private List<Range> _ranges = new List<Range>();

		internal C1TextRange(C1XmlEditor editor)
		{
			_editor = editor;
		}

		internal void Add(Range range)
		{
			_ranges.Add(range);
		}

		internal C1TextRange Clone()
		{
			C1TextRange copy = new C1TextRange(_editor);
			foreach (Range r in _ranges)
				copy._ranges.Add(new Range(_editor, r.StartPosition.Clone(), r.EndPosition.Clone()));
			return copy;
		}

		public Range this[int index] { get { return _ranges[index]; } }
		public int Count { get { return _ranges.Count; } }

		/// <summary>
		/// Start comes from the first range and End from the last range.
		/// </summary>
		public C1TextPointer Start { get { return _ranges.Count > 0 ? _ranges[0].StartPosition : null; } }
		public C1TextPointer End { get { return _ranges.Count > 0 ? _ranges[_ranges.Count - 1].EndPosition : null; } }

		public bool IsPositioned
		{
			// Only the first and last ranges are checked.
			get { return _ranges.Count > 0 && _ranges[0].IsPositioned && _ranges[_ranges.Count - 1].IsPositioned; }
		}

		/// <summary>The innermost node that holds every range.</summary>
		public XmlNode Node
		{
			get
			{
				if (!IsPositioned)
					return null;
				// The common parent is folded across the scopes of all ranges.
				XmlNode node = _ranges[0].CurrentScope;
				for (int i = 1; i < _ranges.Count; i++)
					node = XmlNodeHelper.GetCommonParent(node, _ranges[i].CurrentScope);
				return node;
			}
		}

		public void MoveTo(XmlNode node)
		{
			Range range = new Range(_editor);
			range.MoveToNode(node);
			_ranges.Clear();
			_ranges.Add(range);
		}

		public void Select()
		{
			// The editor's selection is set first. The design view then selects the whole text of
			// the nearest ancestor with an id attribute, found through getElementById, not the
			// exact range. It returns quietly when there is no document, no id, or no matching
			// element.
			_editor.SetSelection(this);
			C1WebBrowserBase design = _editor.Design;
			IHTMLDocument2 doc = design.Document;
			if (doc == null || !IsPositioned)
				return;
			XmlNode node = Node;
			while (node != null && !(node is XmlElement && ((XmlElement)node).HasAttribute("id")))
				node = node.ParentNode;
			if (node == null)
				return;
			IHTMLElement element = (doc as IHTMLDocument3).getElementById(((XmlElement)node).GetAttribute("id"));
			IHTMLBodyElement body = doc.body as IHTMLBodyElement;
			if (element == null || body == null)
				return;
			IHTMLTxtRange range = body.createTextRange();
			range.moveToElementText(element);
			range.select();
		}

		/// <summary>Replaces the selection with the element.</summary>
		public void SetXmlElement(XmlElement element)
		{
			if (!IsPositioned)
				return;
			// One range from the first start to the last end replaces all the ranges, so several
			// cells become one place.
			Range range = new Range(_editor, Start.Clone(), End.Clone());
			range.InsertXmlElement(element);
			_ranges.Clear();
			_ranges.Add(range);
		}

		/// <summary>The elements a style of the type applies to: the ranges' blocks, or their text wrapped in spans.</summary>
		private List<XmlElement> GetTargets(C1StyleType type, bool create)
		{
			List<XmlElement> targets = new List<XmlElement>();
			foreach (Range r in _ranges)
			{
				XmlNode scope = r.CurrentScope;
				// Character and Any styles go to the scope element, or a text scope's parent, when
				// it is inline and its text equals the range's text. Otherwise, with create, a
				// non-empty range is wrapped in a new span. Without create, the nearest element
				// ancestor is used.
				if (type == C1StyleType.Character || type == C1StyleType.Any)
				{
					XmlElement el = scope as XmlElement;
					if (el != null && _editor.IsInlineElement(el.Name) && r.Text == el.InnerText)
						targets.Add(el);
					else if (el == null && scope != null && scope.ParentNode is XmlElement && _editor.IsInlineElement(scope.ParentNode.Name) && r.Text == scope.ParentNode.InnerText)
						targets.Add((XmlElement)scope.ParentNode);
					else if (create && !r.IsEmpty)
						targets.Add(r.Enclose("span"));
					else if (!create)
						AddAncestor(targets, scope, delegate(string n) { return true; });
				}
				else
				{
					// Paragraph styles use the Common.ParagraphXHTMLElements names, List styles
					// use ul, ol or dl, and any other type uses table; in each case the nearest
					// matching ancestor is taken.
					string[] names = type == C1StyleType.Paragraph ? Common.ParagraphXHTMLElements.ToArray()
						: type == C1StyleType.List ? new string[] { "ul", "ol", "dl" } : new string[] { "table" };
					AddAncestor(targets, scope, delegate(string n) { return Array.IndexOf(names, n) >= 0; });
				}
			}
			return targets;
		}

		private static void AddAncestor(List<XmlElement> targets, XmlNode node, Predicate<string> match)
		{
			// The walk stops at the first match, and an element shared by several ranges is added
			// once.
			for (; node != null; node = node.ParentNode)
			{
				XmlElement el = node as XmlElement;
				if (el != null && match(el.Name))
				{
					if (!targets.Contains(el))
						targets.Add(el);
					return;
				}
			}
		}

		public void ApplyStyle(string name, string value, C1StyleType type)
		{
			foreach (XmlElement el in GetTargets(type, true))
			{
				// The style attribute is parsed, the property is set, and the result is written
				// back; an element without a style attribute starts from an empty string.
				InlineStyleSupport style = new InlineStyleSupport(el.GetAttribute("style"));
				style.SetAttribute(name, value);
				el.SetAttribute("style", style.ToString());
			}
		}

		public void RemoveStyle(string name, string value)
		{
			foreach (Range r in _ranges)
			{
				// For each range, every ancestor up to the root that has the property loses it.
				// The value is compared without regard to case, and a null value removes the
				// property whatever its value. A style attribute left empty is removed.
				for (XmlNode n = r.CurrentScope; n != null; n = n.ParentNode)
				{
					XmlElement el = n as XmlElement;
					if (el == null || !el.HasAttribute("style"))
						continue;
					InlineStyleSupport style = new InlineStyleSupport(el.GetAttribute("style"));
					if (style.HasAttribute(name) && (value == null || string.Compare(style.GetAttribute(name), value, true) == 0))
					{
						style.RemoveAttribute(name);
						string css = style.ToString();
						if (css.Length == 0)
							el.RemoveAttribute("style");
						else
							el.SetAttribute("style", css);
					}
				}
			}
		}

		public bool IsStyleApplied(string name)
		{
			return GetStyleValue(name) != null;
		}

		public string GetStyleValue(string name)
		{
			return GetStyleValue(name, C1StyleType.Any);
		}

		/// <summary>The nearest value of the style property at the selection start.</summary>
		public string GetStyleValue(string name, C1StyleType type)
		{
			if (!IsPositioned)
				return null;
			// Only the first range is read; the nearest ancestor whose style has the property
			// wins.
			for (XmlNode n = _ranges[0].CurrentScope; n != null; n = n.ParentNode)
			{
				XmlElement el = n as XmlElement;
				if (el == null || !el.HasAttribute("style"))
					continue;
				InlineStyleSupport style = new InlineStyleSupport(el.GetAttribute("style"));
				if (style.HasAttribute(name))
					return style.GetAttribute(name);
			}
			return null;
		}

		public void ApplyTag(string tagName)
		{
			foreach (Range r in _ranges)
			{
				// Each non-empty range gets its own enclosing element.
				if (!r.IsEmpty)
					r.Enclose(tagName);
			}
		}

		public void RemoveTag(string tagName)
		{
			foreach (Range r in _ranges)
			{
				for (XmlNode n = r.CurrentScope; n != null; n = n.ParentNode)
				{
					// Only the nearest ancestor with the tag name is unwrapped for each range: its
					// children are moved in front of it, and then it is removed.
					if (n.Name == tagName && n.ParentNode != null)
					{
						XmlNode parent = n.ParentNode;
						while (n.FirstChild != null)
							parent.InsertBefore(n.FirstChild, n);
						parent.RemoveChild(n);
						break;
					}
				}
			}
		}

		public bool IsTagApplied(string tagName)
		{
			if (!IsPositioned)
				return false;
			foreach (Range r in _ranges)
			{
				bool found = false;
				// The result is true only if every range has an ancestor, or scope node, with the
				// tag name.
				for (XmlNode n = r.CurrentScope; n != null && !found; n = n.ParentNode)
					found = n.Name == tagName;
				if (!found)
					return false;
			}
			return true;
		}
	}

	/// <summary>What the editor's selection holds, for the toolbars and menus.</summary>
	public class Selection
	{
		private C1XmlEditor _editor;
		/// <summary>
		/// Restoring is on by default; while it is off, StoreTableSelection and
		/// RestoreTableSelection do nothing.
		/// </summary>
		private bool _useRestoreTableSelection = true;
		private List<XmlNode> _storedCells;

		internal Selection(C1XmlEditor editor)
		{
			_editor = editor;
		}

		private XmlElement Selected(string name)
		{
			C1TextRange ranges = _editor.GetSelectionRanges();
			if (!ranges.IsPositioned)
				return null;
			// The nearest ancestor named name of the node that holds all ranges.
			for (XmlNode n = ranges.Node; n != null; n = n.ParentNode)
				if (n.Name == name)
					return n as XmlElement;
			return null;
		}

		/// <summary>
		/// A new helper is made on each access; it holds only the editor.
		/// </summary>
		private XHTMLTableHelper TableHelper { get { return new XHTMLTableHelper(_editor); } }

		public bool IsImage { get { return Selected("img") != null; } }
		public bool IsFlashMovie { get { return Selected("object") != null; } }

		public bool IsBookmark
		{
			get
			{
				XmlElement a = Selected("a");
				// A bookmark is an a element without href.
				return a != null && !a.HasAttribute("href");
			}
		}

		/// <summary>A hyperlink can be made from a non-empty selection outside a bookmark, or edited inside one.</summary>
		public bool IsAnchorEnabled
		{
			get
			{
				XmlElement a = Selected("a");
				// Inside an a element the result depends on href, so a bookmark disables it.
				// Elsewhere the first range must be non-empty.
				if (a != null)
					return a.HasAttribute("href");
				C1TextRange ranges = _editor.GetSelectionRanges();
				return ranges.Count > 0 && !ranges[0].IsEmpty;
			}
		}

		public bool IsInsideTable { get { return TableHelper.SelectionInsideTable; } }
		public bool AreOnlyCellsSelected { get { return TableHelper.OnlyCellsSelected; } }
		public bool IsSingleCellSelected { get { return TableHelper.SingleCellSelected; } }
		public bool IsSingleColumnSelected { get { return TableHelper.SingleColumnSelected; } }
		public bool IsSingleRowSelected { get { return TableHelper.SingleRowSelected; } }
		public bool IsSingleSpanedCellSelected { get { return TableHelper.SingleSpanedCellSelected; } }

		/// <summary>The table commands of the selection; null outside a table.</summary>
		public Table Table
		{
			get { return IsInsideTable ? new Table(_editor, TableHelper) : null; }
		}

		private void Change(string title, Action<C1TextRange> change)
		{
			C1TextRange ranges = _editor.GetSelectionRanges();
			if (!ranges.IsPositioned)
				return;
			// Without a positioned selection no transaction is started. Any exception rolls the
			// transaction back and is not rethrown.
			_editor.BeginTransaction(title);
			try
			{
				change(ranges);
				_editor.CommitTransaction();
			}
			catch
			{
				_editor.RollbackTransaction();
			}
		}

		public void ApplyStyle(string name, string value, C1StyleType type)
		{
			Change("Apply style", delegate(C1TextRange r) { r.ApplyStyle(name, value, type); });
		}

		public void RemoveStyle(string name, string value)
		{
			Change("Remove style", delegate(C1TextRange r) { r.RemoveStyle(name, value); });
		}

		public void ApplyTag(string tagName)
		{
			Change("Apply tag", delegate(C1TextRange r) { r.ApplyTag(tagName); });
		}

		public void RemoveTag(string tagName)
		{
			Change("Remove tag", delegate(C1TextRange r) { r.RemoveTag(tagName); });
		}

		public bool IsTagApplied(string tagName)
		{
			return _editor.GetSelectionRanges().IsTagApplied(tagName);
		}

		public bool IsStyleApplied(string name)
		{
			return _editor.GetSelectionRanges().IsStyleApplied(name);
		}

		public string GetStyleValue(string name)
		{
			return _editor.GetSelectionRanges().GetStyleValue(name);
		}

		public string GetStyleValue(string name, C1StyleType type)
		{
			return _editor.GetSelectionRanges().GetStyleValue(name, type);
		}

		/// <summary>Removes the inline formatting tags and the style attributes from the selection.</summary>
		public void ClearFormatting()
		{
			C1TextRange ranges = _editor.GetSelectionRanges();
			if (!ranges.IsPositioned)
				return;
			_editor.BeginTransaction("Clear formatting");
			try
			{
				// Each tag is unwrapped one level per range. Then style attributes are removed
				// from every element between each range's scope and body, leaving body untouched.
				foreach (string tag in Common.RemovingInlineTags)
					ranges.RemoveTag(tag);
				for (int i = 0; i < ranges.Count; i++)
					for (XmlNode n = ranges[i].CurrentScope; n != null && n.Name != "body"; n = n.ParentNode)
						if (n is XmlElement)
							((XmlElement)n).RemoveAttribute("style");
				_editor.CommitTransaction();
			}
			catch
			{
				_editor.RollbackTransaction();
			}
		}

		internal bool UseRestoreTableSelection
		{
			get { return _useRestoreTableSelection; }
			set { _useRestoreTableSelection = value; }
		}

		/// <summary>Keeps the selected cells while the views are rebuilt after a change.</summary>
		internal void StoreTableSelection()
		{
			// The stored cells are cleared first so that stale cells are never restored. Only
			// selections with at least two ranges are kept, and call StoreTableSelection before
			// the rebuild and RestoreTableSelection after it.
			_storedCells = null;
			if (!_useRestoreTableSelection)
				return;
			C1TextRange ranges = _editor.GetSelectionRanges();
			if (ranges.Count < 2)
				return;
			_storedCells = new List<XmlNode>();
			for (int i = 0; i < ranges.Count; i++)
			{
				XmlNode cell = XmlNodeHelper.GetTableCell(ranges[i].CurrentScope);
				if (cell != null)
					_storedCells.Add(cell);
			}
		}

		internal void RestoreTableSelection()
		{
			if (!_useRestoreTableSelection || _storedCells == null)
				return;
			C1TextRange ranges = new C1TextRange(_editor);
			foreach (XmlNode cell in _storedCells)
			{
				// Cells that are no longer in the document are skipped. The store is cleared, so a
				// second call does nothing, and the cells that remain are selected.
				if (!XmlNodeHelper.IsNodeInDocument(cell))
					continue;
				Range r = new Range(_editor);
				r.MoveToNodeText(cell);
				ranges.Add(r);
			}
			_storedCells = null;
			if (ranges.Count > 0)
				ranges.Select();
		}
	}
}
