/*
 * Highlights HTML source typed into the editor's source view by wrapping tag names, attribute
 * names, attribute values and comments in span elements whose class marks them valid or invalid
 * against the editor's XHTML schema. On each browser change notification, a pair of persistent
 * markup pointers is widened to cover the changed text, and the edit is classified by comparing
 * the body's child count and the changed text length. Stale highlighting around the change is then
 * stripped, and the covered text is reparsed with HTMLFragment: comments first, then tags, then
 * each tag's attributes. Each piece is pasted back as span markup at its character offset.
 * StartChangeListening must run before notifications are handled, because it creates the pointers
 * and ranges that the handler uses; EndChangeListening releases them.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// Holds the COM markup pointers and text ranges that live between StartChangeListening and
	/// EndChangeListening; the nested parsing classes reach the editor's schema validator through
	/// this instance.
	/// </summary>
	internal class SourceHTMLHighlighter
	{
		#region Constants
		
		/// <summary>
		/// Element names compared by IsTag without regard to case.
		/// </summary>
		private const string SPAN = "span";
		private const string PARAGRAPH = "p";
		private const string FONT = "font";

		#endregion Constants

		#region HTML classes
		/// <summary>
		/// Records a piece of parsed text as a start offset and a length within the text given to
		/// the enclosing HTMLFragment. ApplyStyle later passes these offsets to range.move, so they
		/// only make sense relative to the range the fragment text was read from. Null or empty
		/// content gives length 0, which ApplyStyle skips.
		/// </summary>
		private abstract class HTMLContent
		{
			protected SourceHTMLHighlighter _parent;

			public HTMLContent(SourceHTMLHighlighter parent, string content, int startPosition)
			{
				_parent	= parent;
				_startPosition = startPosition;
				_length = string.IsNullOrEmpty(content) ? 0 : content.Length;
			}

			public int StartPosition
			{
				get { return _startPosition; }
			}

			public int Length
			{
				get { return _length; }
			}

			private int _startPosition = 0;
			private int _length = 0;

			/// <summary>
			/// Separator set used by HTMLTag.ParseOpenTag to split a tag into its name and
			/// attribute tokens; it includes tab, space, CR and LF among other characters.
			/// </summary>
			protected static char[] _whitespaces = { '\t', '\x0010', '\x0011', '\x0012', '\x0013', ' ', '\x0085', '\x00A0', '\r', '\n' };
		}

		/// <summary>
		/// Plain text piece; null content is stored as an empty string, so Value is never null.
		/// </summary>
		private class HTMLText : HTMLContent
		{
			public HTMLText(SourceHTMLHighlighter parent, string content, int startPosition)
				: base(parent, content, startPosition)
			{
				_content = content == null ? string.Empty : content;
			}

			public string Value
			{
				get { return _content; }
			}

			public bool IsEmpty
			{
				get { return string.IsNullOrEmpty(_content); }
			}

			private string _content = null;
		}

		/// <summary>
		/// The attribute token is split at its first '=': everything after it, quotes included,
		/// becomes the value. Example: content href="a=b" at StartPosition 10 gives name "href" at
		/// 10 with length 4, and value "a=b" with its quotes at 15 with length 5. A token with no
		/// '=' gets an empty value, which is never styled because its length is 0.
		/// </summary>
		private class HTMLAttribute : HTMLContent
		{
			public HTMLAttribute(SourceHTMLHighlighter parent, string content, int startPosition, HTMLTag owner)
				: base(parent, content, startPosition)
			{
				_owner = owner;

				string[] parts = content.Split('=');
				if (parts.Length == 1)
				{
					_name = new HTMLText(_parent, content, this.StartPosition);
					_value = new HTMLText(parent, string.Empty, this.StartPosition + _name.Length);
				}
				else
				{
					_name = new HTMLText(parent, parts[0], this.StartPosition);
					_value = new HTMLText(parent, content.Substring(_name.Length + 1), this.StartPosition + _name.Length + 1);
				}

				// The name is valid only if the owning tag's schema element exists and declares
				// this attribute. The value is checked with surrounding quotes trimmed. When the
				// name is invalid, the value counts as valid, so only the name receives the
				// invalid class.
				XHTMLSchema.Element element = _parent._editor.XMLValidator.GetSchemaElement(_owner.Name);
				_isValidName = element != null && element.Attributes.ContainsKey(_name.Value);

				if (_isValidName)
				{
					XHTMLSchema.Attribute attribute = element.Attributes[_name.Value] as XHTMLSchema.Attribute;
					_isValidValue = attribute != null && attribute.IsValidValue(_value.Value.Trim(new char[] { '\'', '"' }));
				}
				else
					_isValidValue = true;
			}

			public HTMLText Name
			{
				get { return _name; }
			}

			public HTMLText Value
			{
				get { return _value; }
			}

			public string NameClass
			{
				get
				{
					return IsValidName ? Const.SourceHighlightingSchema.ValidAttrNameClass
						: Const.SourceHighlightingSchema.InvalidAttrNameClass;
				}
			}

			public string ValueClass
			{
				get
				{
					return IsValidValue ? Const.SourceHighlightingSchema.ValidAttrValueClass
						: Const.SourceHighlightingSchema.InvalidAttrValueClass;
				}
			}

			private bool IsValidName
			{
				get { return _isValidName; }
			}

			private bool IsValidValue
			{
				get { return _isValidValue; }
			}

			private HTMLText _name = null;
			private HTMLText _value = null;
			private HTMLTag _owner = null;

			private bool _isValidName = false;
			private bool _isValidValue = false;
		}

		/// <summary>
		/// A tag is parsed only when its text starts with '&lt;' and ends with '&gt;'. If no name
		/// comes out of parsing, the name is treated as valid, so malformed text gets the valid tag
		/// class.
		/// </summary>
		private class HTMLTag : HTMLContent
		{
			public HTMLTag(SourceHTMLHighlighter parent, string content, int startPosition)
				: base(parent, content, startPosition)
			{
				_attributes = new List<HTMLAttribute>();
				_name = null;

				_isValidStructure = !string.IsNullOrEmpty(content) && content.StartsWith("<") && content.EndsWith(">");
				// Multiline tags are handled differently in SourceTypeHTMLTags: only their
				// attributes are styled there.
				_isMultiline = !string.IsNullOrEmpty(content) && content.Contains("\n");

				if (_isValidStructure)
					ParseOpenTag(content);

				if (!string.IsNullOrEmpty(_name))
				{
					XHTMLSchema.Element element = _parent._editor.XMLValidator.GetSchemaElement(_name);

					_isValidName = element != null;
				}
				else
					_isValidName = true;
			}

			/// <summary>
			/// Strips the brackets and any trailing '/', then splits on the separator set. The
			/// first non-empty token is the name and each later one becomes an attribute. position
			/// counts characters from the '&lt;': an empty token (two separators in a row) adds 1,
			/// and any other token adds its length plus one separator. Example: &lt;a  href="x"&gt;
			/// gives tokens "a", "", href="x"; position goes 1, then 3, then 4, so the attribute
			/// starts at StartPosition + 4.
			/// </summary>
			private void ParseOpenTag(string content)
			{
				string tag = content.Substring(1, content.Length - 2).TrimEnd();

				if (tag.EndsWith("/"))
					tag = tag.Remove(tag.Length - 1);

				string[] attributeList = tag.Split(_whitespaces);

				int position = 1; // 1 - '<'
				for (int i = 0; i < attributeList.Length; i++)
				{
					string attribute = attributeList[i];

					if (string.IsNullOrEmpty(attribute))
						position++;
					else
					{
						if (string.IsNullOrEmpty(_name))
							_name = attribute;
						else
							_attributes.Add(new HTMLAttribute(_parent, attribute, this.StartPosition + position, this));

						position += attribute.Length + 1;
					}
				}

				// Drops the leading '/' of a closing tag, so </div> is validated under the name
				// div.
				if (!string.IsNullOrEmpty(_name) && _name.StartsWith("/"))
					_name = _name.Substring(1);
			}

			private bool IsValidName
			{
				get { return _isValidName; }
			}

			public string Name
			{
				get { return _name; }
			}

			public bool IsValidStructure
			{
				get { return _isValidStructure; }
			}

			public List<HTMLAttribute> Attributes
			{
				get { return _attributes; }
			}

			public string Class
			{
				get
				{
					return IsValidName ? Const.SourceHighlightingSchema.ValidTagClass
						: Const.SourceHighlightingSchema.InvalidTagClass;
				}
			}

			public bool IsMultiline
			{
				get { return _isMultiline; }
			}

			private string _name = null;
			private List<HTMLAttribute> _attributes = null;

			private bool _isValidStructure = false;
			private bool _isValidName = false;
			private bool _isMultiline = false;
		}

		/// <summary>
		/// Comment piece; it counts as well formed only if it starts with &lt;!-- and ends with
		/// --&gt;.
		/// </summary>
		private class HTMLComment : HTMLContent
		{
			public HTMLComment(SourceHTMLHighlighter parent, string content, int startPosition)
				: base(parent, content, startPosition)
			{
				_isValidStructure = !string.IsNullOrEmpty(content) && content.StartsWith("<!--") && content.EndsWith("-->");
			}

			public bool IsValid
			{
				get { return _isValidStructure; }
			}

			public string Class
			{
				get { return Const.SourceHighlightingSchema.CommentClass; }
			}

			private bool _isValidStructure = false;
		}

		/// <summary>
		/// Comments are parsed before tags so that ParseTags can skip any '&lt;' or '&gt;' that
		/// falls inside a comment.
		/// </summary>
		private class HTMLFragment : HTMLContent
		{
			public HTMLFragment(SourceHTMLHighlighter parent, string content, int startPosition)
				: base(parent, content, startPosition)
			{
				_tags = new List<HTMLTag>();
				_comments = new List<HTMLComment>();

				if (string.IsNullOrEmpty(content))
					return;

				ParseComments(content);
				ParseTags(content);
			}

			/// <summary>
			/// Inclusive bounds check against every parsed comment; a position at the final '&gt;'
			/// of --&gt; counts as inside.
			/// </summary>
			private bool IsCommentPosition(int position)
			{
				for (int i = 0; i < _comments.Count; i++)
					if (_comments[i].StartPosition <= position && position <= _comments[i].StartPosition + _comments[i].Length - 1)
						return true;

				return false;
			}

			/// <summary>
			/// Pairs each &lt;!-- with the next --&gt; after it; the stored text includes the
			/// three-character terminator. Example: in x&lt;!--a--&gt;, startTag is 1 and endTag is
			/// 6, so the substring taken is &lt;!--a--&gt;. Parsing stops at the first opener that
			/// has no terminator.
			/// </summary>
			private void ParseComments(string content)
			{
				int startTag = 0;
				int endTag = -1;

				while (true)
				{
					startTag = content.IndexOf("<!--", startTag);
					endTag = content.IndexOf("-->", startTag + 1);


					if (startTag < 0)
						break;

					if (endTag < 0)
						return;

					_comments.Add(new HTMLComment(_parent, content.Substring(startTag, endTag - startTag + 3), startTag));

					// Moves the search one character past the current opener so the next IndexOf
					// finds a later one.
					startTag++;
				}
			}

			/// <summary>
			/// Pairs each '&lt;' with the next '&gt;'. If another '&lt;' appears before that
			/// '&gt;', the last one wins, so in a &lt; b &lt;i&gt; the tag found is &lt;i&gt;.
			/// Pairs whose ends fall inside a comment are skipped, and the search resumes after the
			/// '&gt;'. An unterminated '&lt;' ends the parse.
			/// </summary>
			private void ParseTags(string content)
			{
				int startTag = 0;
				int endTag = -1;

				while (true)
				{
					startTag = content.IndexOf('<', startTag);
					endTag = content.IndexOf('>', startTag + 1);


					if (startTag < 0)
						break;

					if (endTag < 0)
						return;

					if (!IsCommentPosition(startTag) && !IsCommentPosition(endTag))
					{
						while (true)
						{
							int index = content.IndexOf('<', startTag + 1);

							if (index == -1 || index >= endTag)
								break;

							startTag = index;
						}

						_tags.Add(new HTMLTag(_parent, content.Substring(startTag, endTag - startTag + 1), startTag));
					}

					startTag = endTag + 1;
				}
			}

			public List<HTMLTag> Tags
			{
				get { return _tags; }
			}

			public List<HTMLComment> Comments
			{
				get { return _comments; }
			}

			private List<HTMLTag> _tags = null;
			private List<HTMLComment> _comments = null;
		}
		#endregion HTML classes

		#region Members

		/// <summary>
		/// Editor that owns the schema validator used by the parsing classes, and whose Source
		/// browser is highlighted.
		/// </summary>
		private C1XmlEditor _editor = null;
		private C1WebBrowserBase _browser = null;
		private IMarkupServices _markup = null;
		//
		private IMarkupPointer _wrapPointer1 = null;
		/// <summary>
		/// Together with _wrapPointer1, marks the span of text covered by change notifications;
		/// once positioned, ExpandWrapPointers only ever widens it.
		/// </summary>
		private IMarkupPointer _wrapPointer2 = null;
		/// <summary>
		/// Text range kept on the two wrap pointers; it is the text reparsed and styled on each
		/// notification.
		/// </summary>
		private IHTMLTxtRange _editRange = null;
		/// <summary>
		/// Text range covering only the latest notification's change; GetActionType classifies the
		/// edit from its text.
		/// </summary>
		private IHTMLTxtRange _changedRange = null;
		//
		private int _error = 0;	// HRESULT


		/// <summary>
		/// Kind of edit, chosen by GetActionType for each notification.
		/// </summary>
		enum ActionType
		{
			TypeText, DeleteText, PasteText, AddParagraph
		}

		private ActionType _actionType = ActionType.TypeText;
		/// <summary>
		/// Number of body children as of the previous notification; GetActionType compares it
		/// against the current count.
		/// </summary>
		private int _paragraphCount = 0;

		#endregion Member

		#region Contructors

		public SourceHTMLHighlighter(C1XmlEditor editor)
		{
			_editor = editor;
			_browser = editor.Source;
			_markup = null;
			//
			_wrapPointer1 = null;
			_wrapPointer2 = null;
			_editRange = null;
		}

		#endregion Constructors

		#region IHTMLHighlighter Members

		/// <summary>
		/// Requires the browser document to expose IMarkupServices. Creates both wrap pointers
		/// unpositioned and both text ranges, and records the current body child count as the
		/// baseline.
		/// </summary>
		public void StartChangeListening()
		{
			_browser.OnNotifyChange += new NotifyChangeEventHandler(OnBrowserNotifyChangeEvent);

			_markup = _browser.Document as IMarkupServices;

			_error = _markup.CreateMarkupPointer(out _wrapPointer1);
			_error = _markup.CreateMarkupPointer(out _wrapPointer2);

			IHTMLBodyElement body = _browser.Document.body as IHTMLBodyElement;
			_editRange = body.createTextRange();
			_changedRange = body.createTextRange();
			_paragraphCount = ParagraphCount;

			Common.ReleaseComObject(body);
			body = null;
		}

		/// <summary>
		/// A fresh delegate for the same target and method compares equal, so this removes the
		/// handler added in StartChangeListening. Then releases every COM object created there.
		/// </summary>
		public void EndChangeListening()
		{
			_browser.OnNotifyChange -= new NotifyChangeEventHandler(OnBrowserNotifyChangeEvent);

			_markup = null;
			//
			Common.ReleaseComObject(_wrapPointer1);
			_wrapPointer1 = null;
			//
			Common.ReleaseComObject(_wrapPointer2);
			_wrapPointer2 = null;
			//
			Common.ReleaseComObject(_editRange);
			_editRange = null;
            Common.ReleaseComObject(_changedRange);
            _changedRange = null;
		}

		private void OnBrowserNotifyChangeEvent(object sender, NotifyChangeEventArgs e)
		{
			// Notifications that cannot change the document are ignored.
			if (!e.CanChangeHTMLDocument)
				return;

            IHTMLElement element = null;

            try
            {
                // 1) Select new tag start
                this.ExpandWrapPointers(e);
                // _changedRange covers only this change, while _editRange covers everything the
                // wrap pointers have gathered.
                _markup.MoveRangeToPointers(e.Pointer1, e.Pointer2, _changedRange);

                // 2) Define new tag actions
                _actionType = GetActionType();

                // add paragraph
                if (_actionType == ActionType.AddParagraph)
                {
                    // A new paragraph only gets indentation; no highlighting is done for it.
                    this.CorrectCaretPosition(e);
                    return;
                }

                // first reset context, add spaces to the end (if need)
                if (_actionType == ActionType.PasteText)
                {
                    // Pasted text first has the span or font element around it unwrapped, so the
                    // whole text is rehighlighted.
                    this.SourcePasteText();
                }

                // The element enclosing the end of the change decides how HandleSourceLastElement
                // treats existing highlighting.
                _error = e.Pointer2.CurrentScope(out element);

                // ---------------------------Last Text handling ------------------------//
                if (this.HandleSourceLastElement(element))
                    return;
                
                // ---------------------------Tags selection ----------------------------//
                // function found invalid text without tag markup
                string text = (_editRange.text == null) ? string.Empty : _editRange.text.Replace("\r\n", "\n");
                if (!string.IsNullOrEmpty(text))
                {
                    HTMLFragment fragment = new HTMLFragment(this, text, 0);
                    // When any comment span is pasted, tags are not restyled in this notification.
                    if (SourceTypeHTMLComments(fragment))
                        return;

                    if (SourceTypeHTMLTags(fragment))
                        return;
                }
                
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user rather than propagated to the browser event
                // source.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (element != null)
                    Common.ReleaseComObject(element);

                element = null;
                // The baseline child count is refreshed on every path, including early returns and
                // exceptions.
                _paragraphCount = ParagraphCount;
            }
		}



		#endregion IHTMLHighlighter Members


        /// <summary>
        /// Counts all direct children of the body, whatever their element type.
        /// </summary>
        private int ParagraphCount
        {
            get
            {
                IHTMLElementCollection paragraphs = _browser.Document.body.children as IHTMLElementCollection;

                int result = paragraphs.length;
                Common.ReleaseComObject(paragraphs);
                paragraphs = null;

                return result;
            }
        }

        /// <summary>
        /// Each wrap pointer that is not yet positioned is first placed at Pointer1. Pointer1 of
        /// the wrap pair is then moved left to the leftmost of the event pointers, and Pointer2
        /// right to the rightmost. Example: a wrap of [5,9] with a change of [3,4] becomes [3,9].
        /// _editRange is then reset to the widened span.
        /// </summary>
        private void ExpandWrapPointers(NotifyChangeEventArgs e)
		{
            bool isPositioned;
            _error = _wrapPointer1.IsPositioned(out isPositioned);

            if (!isPositioned)
                _error = _wrapPointer1.MoveToPointer(e.Pointer1);

            _error = _wrapPointer2.IsPositioned(out isPositioned);

            if (!isPositioned)
                _error = _wrapPointer2.MoveToPointer(e.Pointer1);

            _wrapPointer1.IsRightOf(e.Pointer1, out isPositioned);

            if (isPositioned)
                _error = _wrapPointer1.MoveToPointer(e.Pointer1);

            _wrapPointer1.IsRightOf(e.Pointer2, out isPositioned);

            if (isPositioned)
                _error = _wrapPointer1.MoveToPointer(e.Pointer2);

            _wrapPointer2.IsLeftOf(e.Pointer1, out isPositioned);

            if (isPositioned)
                _error = _wrapPointer2.MoveToPointer(e.Pointer1);

            _wrapPointer2.IsLeftOf(e.Pointer2, out isPositioned);

            if (isPositioned)
                _error = _wrapPointer2.MoveToPointer(e.Pointer2);

            _error = _markup.MoveRangeToPointers(_wrapPointer1, _wrapPointer2, _editRange);
		}

        /// <summary>
        /// Builds temporary pointers just inside the element's begin and end tags and widens the
        /// wrap span to cover the element's whole content.
        /// </summary>
        private void ExpandWrapPointers(IHTMLElement element)
        {
            IMarkupPointer start = null;
            _error = _markup.CreateMarkupPointer(out start);

            IMarkupPointer end = null;
            _error = _markup.CreateMarkupPointer(out end);

            start.MoveAdjacentToElement(element, _ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin);
            end.MoveAdjacentToElement(element, _ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd);

            NotifyChangeEventArgs arg = new NotifyChangeEventArgs(null, start, end, true, null, false, false);
            ExpandWrapPointers(arg);

            Common.ReleaseComObject(start);
            start = null;

            Common.ReleaseComObject(end);
            end = null;
        }


        /// <summary>
        /// Returns true if at least one comment span was pasted.
        /// </summary>
        private bool SourceTypeHTMLComments(HTMLFragment content)
        {
            bool result = false;

            for (int i = 0; i < content.Comments.Count; i++)
                result |= ApplyStyle(_editRange, content.Comments[i], content.Comments[i].Class);

            return result;
        }

        /// <summary>
        /// For a single-line tag whose span was pasted, _editRange is reset from the wrap pointers
        /// before its attributes are styled, since pasteHTML changed the range's contents.
        /// </summary>
        private bool SourceTypeHTMLTags(HTMLFragment content)
        {
            bool result = false;

            for (int i = 0; i < content.Tags.Count; i++)
            {
                HTMLTag tag = content.Tags[i];
                if (tag.IsMultiline)
                    result = ApplyStyle(_editRange, tag);
                else if (ApplyStyle(_editRange, tag, tag.Class))
                {
                    result = true;
                    _error = _markup.MoveRangeToPointers(_wrapPointer1, _wrapPointer2, _editRange);
                    ApplyStyle(_editRange, tag);
                }
            }

            return result;
        }

        /// <summary>
        /// Auto-indent for a new paragraph. Looks left from the end of the change to find the
        /// element there, reads its previous sibling's text, and takes the leading-whitespace count
        /// as its length minus the length after TrimStart. That many spaces go at the start of the
        /// new element, and the caret is moved by the same amount. Example: previous text "
        /// &lt;b&gt;" has length 7 and trims to 3 characters, so 4 spaces are inserted.
        /// </summary>
        private void CorrectCaretPosition(NotifyChangeEventArgs e)
        {
            MARKUP_CONTEXT_TYPE context;
            IHTMLElement relative;
            int charOffset = 0;
            string text;

            e.Pointer2.Left(false, out context, out relative, ref charOffset, out text);

            if (relative == null)
                return;

            IHTMLDOMNode node = relative as IHTMLDOMNode;
            IHTMLElement lastElement = node.previousSibling as IHTMLElement;

            text = lastElement.innerText;
            int prevLength = string.IsNullOrEmpty(text) ? 0 : text.Length;
            string trimed = string.IsNullOrEmpty(text) ? string.Empty : text.TrimStart();
            int currentOffset = string.IsNullOrEmpty(trimed) ? 0 : trimed.Length;

            relative.insertAdjacentText("afterBegin", new string(' ', prevLength - currentOffset));
            e.Caret.MoveOffset(prevLength - currentOffset);
        }

        /// <summary>
        /// If the paste landed in a span or font element, the wrap span is widened to that
        /// element's content when the paste did not cover the whole element. The element is then
        /// unwrapped, keeping its text.
        /// </summary>
        private void SourcePasteText()
        {
            IHTMLElement current = _changedRange.parentElement();

            if (IsTag(current, SPAN) || IsTag(current, FONT))
            {
                if (current.innerText != _changedRange.text)
                    ExpandWrapPointers(current);

                RemovePreviousSelection(current);
            }
            Common.ReleaseComObject(current);

            current = null;
        }

        private bool IsTag(IHTMLElement element, string expected)
        {
            return string.Compare(element.tagName, expected, true /*ignoreCase*/) == 0;
        }

        /// <summary>
        /// Dispatches on the element at the end of the change. Tag spans, and attribute spans
        /// inside a tag span, are re-evaluated through RemoveParentTag. Comment spans go to
        /// DefineCurrentComment. For a paragraph, its font children are unwrapped; a font element
        /// is itself unwrapped. Returns true when the caller should stop processing this
        /// notification.
        /// </summary>
        private bool HandleSourceLastElement(IHTMLElement element)
        {
            bool result = false;

            if (IsTagClass(element))
                result = RemoveParentTag(element);
            else if (IsAttrName(element) || IsAttrValue(element))
            {
                IHTMLElement parent = element.parentElement;
                if (parent != null)
                {
                    if (IsTagClass(parent))
                    {
                        RemovePreviousSelection(element);
                        result = RemoveParentTag(parent);
                    }
                    Common.ReleaseComObject(parent);
                }
            }
            else if (IsClass(element, Const.SourceHighlightingSchema.CommentClass))
                result = DefineCurrentComment(element);
            else if (IsTag(element, PARAGRAPH))
                RemoveChildrenTag(element, FONT);
            else if (IsTag(element, FONT))
                RemovePreviousSelection(element);
            
            return result;
        }

        /// <summary>
        /// Returns true while the span still contains a complete comment. Otherwise the wrap span
        /// is widened to the element, the span is unwrapped and false is returned, so the caller
        /// reparses that text.
        /// </summary>
        private bool DefineCurrentComment(IHTMLElement element)
        {
            bool result = true;

            HTMLFragment fragment = new HTMLFragment(this, element.innerText, 0);

            if (fragment.Comments.Count == 0)
            {
                ExpandWrapPointers(element);
                RemovePreviousSelection(element);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// With no tag left in the span's text, the span and its inner spans are unwrapped and true
        /// stops further work. With one well-formed tag spanning the whole text, the span is
        /// restyled in place: inner attribute spans are removed, the class is reset and the
        /// attributes are styled over the element's text. Any other single tag is unwrapped for
        /// reparsing and false is returned. More than one tag returns false with nothing changed.
        /// </summary>
        private bool RemoveParentTag(IHTMLElement element)
        {
            bool result = false;
            
            HTMLFragment fragment = new HTMLFragment(this, element.innerText, 0);

            if (fragment.Tags.Count == 0)
            {
                ExpandWrapPointers(element);
                RemoveChildrenTag(element, SPAN);
                RemovePreviousSelection(element);

                result = true;
            }
            else if (fragment.Tags.Count == 1)
            {
                HTMLTag tag = fragment.Tags[0];

                if (tag.IsValidStructure && tag.Length == fragment.Length)
                {
                    RemoveChildrenTag(element, SPAN);

                    element.className = tag.Class;

                    IHTMLTxtRange range = _editRange.duplicate();
                    range.moveToElementText(element);

                    result = ApplyStyle(range, tag);

                    Common.ReleaseComObject(range);
                    range = null;
                }
                else
                {
                    ExpandWrapPointers(element);
                    RemoveChildrenTag(element, SPAN);
                    RemovePreviousSelection(element);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Attribute offsets are positions within the fragment text, so the range passed here must
        /// begin where that text began. Returns true if any name or value span was pasted.
        /// </summary>
        private bool ApplyStyle(IHTMLTxtRange range, HTMLTag parentTag)
        {
            bool result = false;

            for (int i = 0; i < parentTag.Attributes.Count; i++)
            {
                result |= ApplyStyle(range, parentTag.Attributes[i].Name, parentTag.Attributes[i].NameClass);
                result |= ApplyStyle(range, parentTag.Attributes[i].Value, parentTag.Attributes[i].ValueClass);
            }

            return result;
        }

        /// <summary>
        /// Works on a duplicate so the source range is not moved. move collapses the range and
        /// steps it to the start offset, and moveEnd then extends it by the piece's length. For tag
        /// classes, ExpandRange may adjust the range around existing spans. Nothing is pasted when
        /// the range is empty or its parent already has the requested class, so unchanged text is
        /// not rewrapped on every notification.
        /// </summary>
        private bool ApplyStyle(IHTMLTxtRange source, HTMLContent content, string color)
        {
            bool result = false;

            if (content.Length > 0)
            {
                IHTMLTxtRange range = source.duplicate();
                range.move("character", content.StartPosition);
                range.moveEnd("character", content.Length);

                IHTMLElement parent = range.parentElement();
                if (color == Const.SourceHighlightingSchema.ValidTagClass || color == Const.SourceHighlightingSchema.InvalidTagClass)
                    ExpandRange(range);

                if (!string.IsNullOrEmpty(range.text) && !IsClass(parent, color))
                {
                    string html = Encode(range.text);
                    range.pasteHTML(string.Format("<{2} class=\"{1}\">{0}</{2}>", html, color, SPAN));

                    result = true;
                }

                Common.ReleaseComObject(range);
                range = null;

                Common.ReleaseComObject(parent);
                parent = null;
            }

            return result;
        }

        /// <summary>
        /// '&amp;' is escaped first so that the entities added afterwards are not escaped again.
        /// </summary>
        private string Encode(string experession)
        {
            StringBuilder content = new StringBuilder(experession);
            content.Replace("&", "&amp;");

            //convert all spaces at the end of string to &nbsp;
            for (int i = content.Length - 1; i > 0; i--)
            {
                if (content[i] == ' ' && content[i - 1] == ' ')
                    content.Replace(" ", "&nbsp;", i, 1);
            }

            content.Replace("\r\n", "");
            content.Replace("<", "&lt;");
            content.Replace(">", "&gt;");

            return content.ToString();
        }

        /// <summary>
        /// If the range start lies inside a span and is at or before that span's inner end, the
        /// start is moved to just after the span. If the range end lies inside a span, it may be
        /// moved to just before that span. The range is reset only when one side moved.
        /// </summary>
        private void ExpandRange(IHTMLTxtRange range)
        {
            IMarkupPointer start = null;
            _error = _markup.CreateMarkupPointer(out start);
            IMarkupPointer end = null;
            _error = _markup.CreateMarkupPointer(out end);
            _markup.MovePointersToRange(range, start, end);

            IMarkupPointer tagStart = null;
            _error = _markup.CreateMarkupPointer(out tagStart);
            IHTMLElement tag;

            bool leftExpaned = false;
            bool rightExpaned = false;

            _error = start.CurrentScope(out tag);
            if (IsTag(tag, SPAN))
            {
                tagStart.MoveAdjacentToElement(tag, _ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd);
                start.IsLeftOfOrEqualTo(tagStart, out leftExpaned);

                if (leftExpaned)
                    start.MoveAdjacentToElement(tag, _ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);
            }

            _error = end.CurrentScope(out tag);
            if (IsTag(tag, SPAN))
            {
                tagStart.MoveAdjacentToElement(tag, _ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);
                start.IsRightOfOrEqualTo(tagStart, out rightExpaned);

                if (rightExpaned)
                    end.MoveAdjacentToElement(tag, _ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin);
            }

            if (leftExpaned || rightExpaned)
                _markup.MoveRangeToPointers(start, end, range);

            Common.ReleaseComObject(tag);
            tag = null;

            Common.ReleaseComObject(start);
            start = null;

            Common.ReleaseComObject(end);
            end = null;

            Common.ReleaseComObject(tagStart);
            tagStart = null;
        }

        /// <summary>
        /// removeNode(false) removes only the element and keeps its children, so highlighting
        /// markup is stripped without losing text; a non-DOM element is left alone.
        /// </summary>
        private void RemovePreviousSelection(IHTMLElement element)
        {
            IHTMLDOMNode node = element as IHTMLDOMNode;
            if (node != null)
                // chaild of selected tag can be or be not selected - remove it in any case (they don't have brake)
                node.removeNode(false);
        }

        /// <summary>
        /// Checks direct children only, and returns true if any child with the given tag name was
        /// unwrapped.
        /// </summary>
        private bool RemoveChildrenTag(IHTMLElement tag, string htmlTag)
        {
            bool result = false;

            IHTMLElementCollection cildren = tag.children as IHTMLElementCollection;

            foreach (IHTMLElement child in cildren)
            {
                if (IsTag(child, htmlTag))
                {
                    RemovePreviousSelection(child);
                    result = true;
                }
                Common.ReleaseComObject(child);
            }

            Common.ReleaseComObject(cildren);
            cildren = null;

            return result;
        }

        /// <summary>
        /// Class names compared without regard to case.
        /// </summary>
        private bool IsClass(IHTMLElement element, string expected)
        {
            return string.Compare(element.className, expected, true /*ignoreCase*/) == 0;
        }

        /// <summary>
        /// Exactly one more body child means AddParagraph. Empty changed text or fewer children
        /// means DeleteText. One character, or two whitespace characters, means TypeText. Anything
        /// longer counts as a paste; for example, a change of &lt;b&gt; (3 characters) yields
        /// PasteText.
        /// </summary>
        private ActionType GetActionType()
        {
            int diff = ParagraphCount - _paragraphCount;
            if (diff == 1)
                return ActionType.AddParagraph;

            if (string.IsNullOrEmpty(_changedRange.text) || diff < 0)
                return ActionType.DeleteText;

            if (_changedRange.text.Length == 1)
                return ActionType.TypeText;

            if (_changedRange.text.Length == 2 && _changedRange.text.Trim().Length == 0)
                return ActionType.TypeText;
            else
                return ActionType.PasteText;
        }

        /// <summary>
        /// Matches both the valid and the invalid tag classes.
        /// </summary>
        private bool IsTagClass(IHTMLElement element)
        {
            return IsClass(element, Const.SourceHighlightingSchema.ValidTagClass)
                || IsClass(element, Const.SourceHighlightingSchema.InvalidTagClass);
        }

        /// <summary>
        /// Matches both the valid and the invalid attribute-name classes.
        /// </summary>
        private bool IsAttrName(IHTMLElement element)
        {
            return IsClass(element, Const.SourceHighlightingSchema.ValidAttrNameClass)
                || IsClass(element, Const.SourceHighlightingSchema.InvalidAttrNameClass);
        }

        /// <summary>
        /// Matches both the valid and the invalid attribute-value classes.
        /// </summary>
        private bool IsAttrValue(IHTMLElement element)
        {
            return IsClass(element, Const.SourceHighlightingSchema.ValidAttrValueClass)
                || IsClass(element, Const.SourceHighlightingSchema.InvalidAttrValueClass);
        }

    }
}
