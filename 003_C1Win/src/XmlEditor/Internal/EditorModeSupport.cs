/*
 * Switches an editor between Design, Source and Preview views, each held in its own browser
 * control, and carries the XML document and the selection across each switch. Entering Source
 * builds markup text with SourceHTMLBuilder, which also fills a map from each XML node to its span
 * in that text. Leaving Source reparses the text into the document only when its hash differs from
 * the baseline taken on entry. Design is then either loaded from a string or patched in place by
 * the nested HtmlTagContentReplacer. The map turns a source caret offset back into XML nodes, so
 * the selection follows the user between views.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace C1.Win.XmlEditor.Internal
{
	internal class EditorModeSupport
	{
		/// <summary>
		/// Rewrites the head and body of an already loaded browser document from one HTML string,
		/// without reloading the browser, inside a single named undo unit.
		/// </summary>
		private class HtmlTagContentReplacer
		{
			#region ** fields
			private C1WebBrowserBase _browser;
			private HTML.IHTMLDocument2 _doc;
			private string _htmlString = string.Empty;
			private string _transactionName;
			/// <summary>
			/// Captured at construction and appended as an extra style element after the rebuilt
			/// head contents, when it is not empty.
			/// </summary>
			private string _css;
			#endregion ** fields

			#region ** ctors
			public HtmlTagContentReplacer(C1WebBrowserBase browser, string transactionName, string htmlString)
			{
				_browser = browser;
				_transactionName = transactionName;
				_doc = browser.Document;
				_htmlString = htmlString;
				_css = browser.CSS;
			}
			#endregion ** ctors

			#region ** methods
			/// <summary>
			/// The undo unit is named by the transaction name, so one undo reverts the whole
			/// replacement, and the finally block closes the unit even when parsing throws. Element
			/// actions are unregistered while the DOM is rebuilt and registered again once head and
			/// body are done.
			/// </summary>
			public void Replace()
			{
				HTML.IMarkupServices markupServices = _doc as HTML.IMarkupServices;
				markupServices.BeginUndoUnit(_transactionName);
				try
				{
					_browser.UnregisterElementActions();
					HTML.IHTMLElement htmlElem = ((_doc as HTML.IHTMLDocument3).documentElement);
					HTML.IHTMLElementCollection children = htmlElem.children as HTML.IHTMLElementCollection;

					// Only direct children of the root element whose tag is head or body
					// (case-insensitive) are touched. Any other child is left as it is.
					foreach (HTML.IHTMLElement child in children)
					{
						if (String.Compare(child.tagName, "head", true) == 0)
						{
							ReplaceHeadBodyContent(child);
						}
						else if (String.Compare(child.tagName, "body", true) == 0)
						{
							ReplaceBodyContent(child);
						}
					}
					_browser.RegisterElementActions();
				}
				finally
				{
					markupServices.EndUndoUnit();
				}
			}
			#endregion ** methods

			#region ** private methods
			/// <summary>
			/// Empties the live head node and then rebuilds its elements from the head section of
			/// the string, parsed as XML. The string must contain both "&lt;head" and
			/// "&lt;/head&gt;" and that span must be well-formed XML, or IndexOf, Substring or
			/// LoadXml throws.
			/// </summary>
			private void ReplaceHeadBodyContent(HTML.IHTMLElement el)
			{
				HTML.IHTMLDOMNode headDOMNode = el as HTML.IHTMLDOMNode;
				while (headDOMNode.hasChildNodes())
				{
					headDOMNode.removeChild(headDOMNode.firstChild);
				}

				int begin = _htmlString.IndexOf("<head", StringComparison.OrdinalIgnoreCase);
				int end = _htmlString.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
				// The 7 adds the length of "</head>" so the closing tag is included; with begin 6
				// and end 40 the substring has 41 characters, running from index 6 through 46.
				string headString = _htmlString.Substring(begin, end + 7 - begin);
				XmlDocument headDoc = new XmlDocument();
				headDoc.PreserveWhitespace = true;
				headDoc.LoadXml(headString);
				// Only element children are recreated, with their attributes copied verbatim. Text
				// and comments between them are dropped, and element text is copied only for style
				// and title.
				foreach (XmlNode node in headDoc.DocumentElement.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element)
					{
						HTML.IHTMLElement headTagChild = _doc.createElement(node.Name);
						foreach (XmlAttribute attribute in node.Attributes)
						{
							headTagChild.setAttribute(attribute.Name, attribute.Value, 0);
						}

						headDOMNode.appendChild(headTagChild as HTML.IHTMLDOMNode);
						if (String.Compare(node.Name, "style", true) == 0)
						{
							// The style element appended just above is taken to be the last entry
							// of document.styleSheets, so its CSS is set through that sheet.
							HTML.IHTMLStyleSheetsCollection stylesheets = _doc.styleSheets as HTML.IHTMLStyleSheetsCollection;
							HTML.IHTMLStyleSheet stylesheet = stylesheets.item(stylesheets.length - 1) as HTML.IHTMLStyleSheet;
							stylesheet.cssText = node.InnerText;
						}
						else if (String.Compare(node.Name, "title", true) == 0)
						{
							headTagChild.innerText = node.InnerText;
						}
					}
				}

				if (!string.IsNullOrEmpty(_css))
				{
					// Appended after the document's own head elements, so for rules of equal
					// specificity this runtime CSS wins by coming later.
					HTML.IHTMLDOMNode node = _doc.createElement("style") as HTML.IHTMLDOMNode;
					HTML.IHTMLElement runtimeStyleElem = headDOMNode.appendChild(node) as HTML.IHTMLElement;
					runtimeStyleElem.setAttribute("id", Const.IDs.RuntimeStyleID, 0);
					runtimeStyleElem.setAttribute("type", "text/css", 0);
					HTML.IHTMLStyleSheetsCollection stylesheets = _doc.styleSheets as HTML.IHTMLStyleSheetsCollection;
					HTML.IHTMLStyleSheet stylesheet = stylesheets.item(stylesheets.length - 1) as HTML.IHTMLStyleSheet;
					stylesheet.cssText = _css;
				}

				// An empty style element carrying the custom selection id is appended on every
				// rebuild, whether or not runtime CSS exists, and is always the last head child.
				HTML.IHTMLDOMNode customSelectionNode = _doc.createElement("style") as HTML.IHTMLDOMNode;
				HTML.IHTMLElement customSelectionStyleElem = headDOMNode.appendChild(customSelectionNode) as HTML.IHTMLElement;
				customSelectionStyleElem.setAttribute("id", Const.IDs.CustomSelectionStyleID, 0);
				customSelectionStyleElem.setAttribute("type", "text/css", 0);
				HTML.IHTMLStyleSheetsCollection documentStyleSheets = _doc.styleSheets as HTML.IHTMLStyleSheetsCollection;
				HTML.IHTMLStyleSheet customSelectionStyleSheet = documentStyleSheets.item(documentStyleSheets.length - 1) as HTML.IHTMLStyleSheet;
				customSelectionStyleSheet.cssText = string.Empty;

				// The head element itself is kept rather than replaced, so its id is read again
				// from the raw string.
				string id = GetId("head");
				if (!string.IsNullOrEmpty(id))
				{
					el.id = id;
				}
			}

			/// <summary>
			/// Pastes the markup between the end of the opening body tag and "&lt;/body&gt;" over
			/// the current body contents, then copies the opening tag's attributes. For "&lt;body
			/// class=\"a\"&gt;x&lt;/body&gt;", begin is 0, tagEnd is 16 and end is 17, so "x" is
			/// pasted.
			/// </summary>
			private void ReplaceBodyContent(HTML.IHTMLElement el)
			{
				int begin = _htmlString.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
				int tagEnd = _htmlString.IndexOf(">", begin) + 1;//<body ...>
				int end = _htmlString.IndexOf("</body>", StringComparison.OrdinalIgnoreCase);
				HTML.IHTMLTxtRange range = GetBodyRange(el);
				try
				{
					range.pasteHTML(_htmlString.Substring(tagEnd, end - tagEnd));
				}
				finally
				{
					// The range is released in finally even when pasteHTML throws.
					Common.ReleaseComObject(range);
					range = null;
				}

				try
				{
					// The opening tag plus "</body>" forms a small XML document so its attributes
					// can be parsed. If that fails, the catch only restores the id, taken from the
					// raw tag.
					UpdateElementAttributes(el, _htmlString.Substring(begin, tagEnd - begin) + "</body>");
				}
				catch
				{
					string id = GetId("body");
					if (!string.IsNullOrEmpty(id))
					{
						el.id = id;
					}
				}
			}

			/// <summary>
			/// Builds a text range from just after the element's start tag to just before its end
			/// tag, using two markup pointers. The pointers are released here, while the returned
			/// range is released by the caller.
			/// </summary>
			private HTML.IHTMLTxtRange GetBodyRange(HTML.IHTMLElement element)
			{
				HTML.IHTMLTxtRange range = Common.CreateHTMLRange(_doc);
				HTML.IMarkupServices markupservices = _doc as HTML.IMarkupServices;
				HTML.IMarkupPointer start;
				markupservices.CreateMarkupPointer(out start);
				HTML.IMarkupPointer end;
				markupservices.CreateMarkupPointer(out end);
				try
				{
					start.MoveAdjacentToElement(element, HTML._ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin);
					end.MoveAdjacentToElement(element, HTML._ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd);
					markupservices.MoveRangeToPointers(start, end, range);
					return range;
				}
				finally
				{
					Common.ReleaseComObject(start);
					start = null;
					Common.ReleaseComObject(end);
					end = null;
				}
			}


			private void UpdateElementAttributes(HTML.IHTMLElement element, string tagString)
			{
				XmlDocument doc = new XmlDocument();
				doc.PreserveWhitespace = true;
				doc.LoadXml(tagString);
				Common.CopyAttributesFromXmlToHTML(doc.DocumentElement, element);
			}

			/// <summary>
			/// Returns the double-quoted value after "id=" in the first tag that begins with "&lt;"
			/// plus name, or an empty string. For "&lt;body id=\"main\"&gt;", i is 6, the quotes
			/// are found at 9 and 14, and Substring(10, 4) yields "main". The i &gt; 0 test holds
			/// for any match, because s always starts with "&lt;".
			/// </summary>
			private string GetId(string name)
			{
				int startidx = _htmlString.IndexOf("<" + name, StringComparison.OrdinalIgnoreCase);
				int endidx = _htmlString.IndexOf(">", startidx);
				string s = _htmlString.Substring(startidx, endidx - startidx + 1);
				int i = s.IndexOf("id=", StringComparison.OrdinalIgnoreCase);
				if (i > 0)
				{
					i = s.IndexOf("\"", i);
					int endid = s.IndexOf("\"", i + 1);
					string result = s.Substring(i + 1, endid - 1 - (i + 1) + 1);
					return result;
				}

				return string.Empty;
			}
			#endregion ** private methods
		}

		#region ** fields
		private C1XmlEditor _editor;
		private EditorMode _currentMode; // a mode which is just switching from
		private EditorMode _mode;
		private string _path;
		/// <summary>
		/// Hash of the source text taken when Source is entered. Leaving Source compares against it
		/// to decide whether the text must be reparsed.
		/// </summary>
		private int _initialHashCode;
		private EditorXmlDocument _document;
		/// <summary>
		/// Filled by SourceHTMLBuilder.Execute with each XML node's character span in the generated
		/// source text. GetXmlNodeFromPos searches it to map a source offset back to a node.
		/// </summary>
		private Dictionary<XmlNode, XmlNodeInfo> _nodeMarkup = new Dictionary<XmlNode, XmlNodeInfo>();
		/// <summary>
		/// When true, the next entry into Design patches the existing Design document instead of
		/// loading it anew. SetData clears it in its finally block.
		/// </summary>
		private bool _changedInSourceMode;
		/// <summary>
		/// Design selection captured before leaving Design. It is cleared once Source has been
		/// entered.
		/// </summary>
		private Range _initialSelectionRange = null;
		/// <summary>
		/// Source character offsets captured before leaving Source. They are reset to -1 once
		/// Design has been entered.
		/// </summary>
		private XmlNodeInfo _initialSourceSelection;
		private bool _noWrap;
		private SourceHTMLHighlighter _highlighter;
		private string _sourceString = string.Empty;
		/// <summary>
		/// Version name returned by SaveVersion on entering Source. It is reused as the undo unit
		/// name when the Design document is patched.
		/// </summary>
		private string _versionForTransaction = null;

		private BeforeModeChangeEventHandler _beforeModeChanged;
		private System.ComponentModel.CancelEventHandler _beforeSave;
		private EventHandler _save;
		#endregion ** fields

		#region ** ctors
		public EditorModeSupport(C1XmlEditor editor, EditorXmlDocument document)
		{
			_editor = editor;
			_document = document;
			_currentMode = EditorMode.Design;
			_mode = EditorMode.Design;
			_path = String.Empty;
			_changedInSourceMode = false;
			_initialSelectionRange = null;
			_initialSourceSelection = new XmlNodeInfo();
			_highlighter = new SourceHTMLHighlighter(editor);
			_sourceString = string.Empty;
		}
		#endregion ** ctors

		#region ** events
		public event BeforeModeChangeEventHandler OnBeforeModeChanged
		{
			add
			{
				_beforeModeChanged += value;
			}
			remove
			{
				_beforeModeChanged -= value;
			}
		}

		public event System.ComponentModel.CancelEventHandler OnBeforeSave
		{
			add
			{
				_beforeSave += value;
			}
			remove
			{
				_beforeSave -= value;
			}
		}

		public event EventHandler OnSave
		{
			add
			{
				_save += value;
			}
			remove
			{
				_save -= value;
			}
		}
		#endregion ** events

		#region ** properties
		public string Path
		{
			get
			{
				return _path;
			}
			set
			{
				_path = value;
			}
		}

		public EditorMode Mode
		{
			get
			{
				return _mode;
			}
			// At design time only visibility changes and no data moves. Otherwise the old view's
			// selection is saved, and the mode changes only if SwitchMode succeeds; an invalid
			// source leaves Source active. After a switch, the selection store of the view just
			// entered is cleared so stale values are not reused later.
			set
			{
				if (_mode != value)
				{
					if (_editor.DesignMode)
					{
						_currentMode = _mode;
						_mode = value;
						SetBrowserVisibility(_mode);
						return;
					}

					RememberSelection(_mode);
					if (SwitchMode(_mode, value))
					{
						_currentMode = _mode;
						_mode = value;
						SetBrowserVisibility(_mode);
						ApplySelection(_mode);
						if (_mode == EditorMode.Design)
						{
							_initialSourceSelection.Start = _initialSourceSelection.End = -1;
						}
						else if (_mode == EditorMode.Source)
						{
							_initialSelectionRange = null;
						}
					}
				}
			}
		}

		public bool NoWrap
		{
			get
			{
				return _noWrap;
			}
			// Applied to the Source body at once when a document is loaded. SetNoWrapAttribute is
			// also called each time the Source view is loaded.
			set
			{
				if (_noWrap != value)
				{
					_noWrap = value;
					SetNoWrapAttribute(_noWrap);
				}
			}
		}
		#endregion ** properties

		#region ** public methods
		public void SetBrowserVisibility(EditorMode mode)
		{
			_editor.Design.Visible = (mode == EditorMode.Design);
			_editor.SourceContainer.Visible = (mode == EditorMode.Source);
			_editor.Preview.Visible = (mode == EditorMode.Preview);
		}

		/// <summary>
		/// forceInit makes Design always load fully from the string. For Source or Preview, the
		/// flag set below makes a later Design entry patch the Design document. For Source, the
		/// baseline hash is recorded and the highlighter restarted.
		/// </summary>
		public void LoadData(EditorMode mode)
		{
			SetData(mode, mode, true);
			if (mode != EditorMode.Design)
			{
				_changedInSourceMode = true;
			}

			if (mode == EditorMode.Source)
			{
				_initialHashCode = GetSource().GetHashCode();
				SetNoWrapAttribute(_noWrap);
				//restart changes observing:
				_highlighter.EndChangeListening();
				_highlighter.StartChangeListening();
			}
		}

		/// <summary>
		/// obj is a file path when it is a string and is otherwise cast to Stream. Any OnBeforeSave
		/// handler can cancel, which returns false. In Source mode the raw text is written with the
		/// encoding detected from it and the XML document is not touched. In the other modes, empty
		/// inline and paragraph tags are processed before the document saves itself. OnSave is
		/// raised only on success.
		/// </summary>
		public bool Save<T>(T obj, bool convertToUTF8)
		{
			bool result = false;
			System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
			if (_beforeSave != null)
			{
				_beforeSave(this, args);
			}

			if (args.Cancel)
			{
				return false;
			}

			if (_mode == EditorMode.Source)
			{
				string xhtml = GetSource();
				System.Text.Encoding encoding = Util.XHTMLUtils.GetEncodingFromText(xhtml);
				if (obj is string)
				{
					// Overwrites an existing file, because append is false.
					using (StreamWriter sw = new StreamWriter(obj as string, false, encoding))
					{
						sw.Write(xhtml);
					}
				}
				else
				{
					// Disposing the writer also closes the caller's stream.
					using (StreamWriter sw = new StreamWriter(obj as Stream, encoding))
					{
						sw.Write(xhtml);
					}
				}
				result = true;
			}
			else
			{
				bool b = false;
				_editor.XMLValidator.ProcessEmptyInlineTags(_document.Document.DocumentElement);
				_editor.Lock();
				try
				{
					_editor.XMLValidator.ProcessEmptyParagraphTags(_document.Document.DocumentElement, ref b);
				}
				finally
				{
					_editor.Unlock();
				}
				result = _document.Save(obj, convertToUTF8);
			}

			if (result && _save != null)
			{
				_save(this, EventArgs.Empty);
			}

			return result;
		}

		/// <summary>
		/// Outside Source this returns true without checking anything. In Source the text is
		/// validated and the resulting error list is passed to ShowValidateErrors.
		/// </summary>
		public bool Validate()
		{
			if (_mode != EditorMode.Source)
			{
				return true;
			}

			string xhtml = GetSource();
			List<ValidateError> errors = new List<ValidateError>();
			bool isxhtml = _editor.XMLValidator.Validate(xhtml, out errors);
			_editor.ShowValidateErrors(errors);
			return isxhtml;
		}

		/// <summary>
		/// Only in Source mode: asks the validator for a fixed document and returns if nothing
		/// changed. Otherwise the markup is regenerated and pasted into the existing Source browser
		/// as one undo unit named "Fix source code", and the caret offsets taken beforehand are
		/// reapplied.
		/// </summary>
		public void Fix()
		{
			if (_mode != EditorMode.Source)
			{
				return;
			}

			_editor.ShowValidateErrors(null);
			string xhtml = GetSource();
			bool changed;
			XmlDocument doc = _editor.XMLValidator.Fix(xhtml, out changed);
			if (!changed)
			{
				return;
			}
			RememberSelection(EditorMode.Source);
			SourceHTMLBuilder sourceBuilder = new SourceHTMLBuilder(_editor);
			string sourceMarkup = sourceBuilder.Execute(doc, _nodeMarkup, null, null);
			_nodeMarkup.Clear();
			try
			{
				// Change notifications stay locked during the paste and are unlocked in finally.
				// The highlighter is restarted so it tracks the new content, and an explicit
				// change event is raised.
				_editor.Source.LockNotifyChanges();
				HtmlTagContentReplacer replacer = new HtmlTagContentReplacer(_editor.Source, "Fix source code", sourceMarkup);
				replacer.Replace();
				_highlighter.EndChangeListening();
				_highlighter.StartChangeListening();
				ApplySelection(EditorMode.Source);
				_editor.Source.Focus();
				_editor.RaiseOnChanged(new DocumentChangedEventArgs(true));
			}
			finally
			{
				_editor.Source.UnlockNotifyChanges();
			}
		}
		#endregion ** public methods

		#region ** private methods
		/// <summary>
		/// Builds the string for the target view. Design gets the document value with Path, Source
		/// gets builder markup with no path, and Preview gets a value that is converted to HTML
		/// after the event. OnBeforeModeChanged handlers may replace the string. Design is patched
		/// after source edits, loaded when forced or when it has no document, and otherwise left as
		/// it is.
		/// </summary>
		private void SetData(EditorMode oldMode, EditorMode newMode, bool forceInit)
		{
			string dataStr = string.Empty;
			string path = string.Empty;
			C1WebBrowserBase browser = null;
			if (newMode == EditorMode.Design)
			{
				browser = _editor.Design;
				dataStr = _document.GetValue(false, true);
				path = Path;
			}
			else if (newMode == EditorMode.Source)
			{
				_nodeMarkup.Clear();
				// This version name later becomes the undo unit name for patching Design, and a
				// second SaveVersion follows the patch.
				_versionForTransaction = _document.SaveVersion("Source mode changes", true, false);
				SourceHTMLBuilder sourceBuilder = new SourceHTMLBuilder(_editor);
				// The builder also receives the remembered Design range and source selection while
				// it fills the node map.
				_sourceString = sourceBuilder.Execute(_document.Document, _nodeMarkup, _initialSelectionRange, _initialSourceSelection);
				browser = _editor.Source;
				dataStr = _sourceString;
				path = String.Empty;
			}
			else if (newMode == EditorMode.Preview)
			{
				browser = _editor.Preview;
				dataStr = _document.GetValue(true, false);
				path = Path;
			}

			if (_beforeModeChanged != null)
			{
				BeforeModeChangeEventArgs args = new BeforeModeChangeEventArgs(newMode, dataStr);
				_beforeModeChanged(this, args);
				dataStr = args.HtmlString;
			}

			if (newMode == EditorMode.Preview)
			{
				dataStr = _editor.XMLValidator.ConvertToHTML(dataStr, false);
			}

			if (newMode == EditorMode.Design)
			{
				if (_changedInSourceMode)
				{
					try
					{
						browser.LockNotifyChanges();
						HtmlTagContentReplacer replacer = new HtmlTagContentReplacer(browser, _versionForTransaction, dataStr);
						replacer.Replace();
						_document.SaveVersion("Source mode changes", false, true);
						_document.CleanUnusedVersions();
						browser.RaiseOnDocumentContentReloaded();
					}
					finally
					{
						_changedInSourceMode = false;
						browser.UnlockNotifyChanges();
					}
				}
				else if (forceInit || browser.Document == null)
				{
					browser.LoadFromString(dataStr, path);
					return;
				}
			}
			else
			{
				browser.LoadFromString(dataStr, path);
			}
		}

		/// <summary>
		/// Compares the hash of the current source text with the baseline. An equal hash returns
		/// true with no work done. A different hash reloads the XML document from the text,
		/// converting extra whitespace to NBSP, reassigns IDs and discards remembered selections
		/// whose offsets no longer fit. On failure the validator's errors are shown, and false
		/// keeps the editor in Source.
		/// </summary>
		private bool ValidationSource()
		{
			bool result = true;
			string xhtml = GetSource();
			bool sourceChanged = xhtml.GetHashCode() != _initialHashCode;
			if (sourceChanged)
			{
				_initialSourceSelection.Start = _initialSourceSelection.End = -1;
				_initialSelectionRange = null;
				_changedInSourceMode = true;
				_initialHashCode = 0;//force rebuilding of the design view
				_document.Lock();
				result = _editor.XMLValidator.LoadXmlDocument(_document.Document, xhtml, false, true, ConvertExtraWhitespacesMode.ToNBSP);
				if (result)
				{
					XmlNodeHelper.SetIDs(_document.Document);
				}
				else
				{
					_editor.ShowValidateErrors(_editor.XMLValidator.ValidateErrors);
				}
				_document.Unlock();
			}

			return result;
		}

		/// <summary>
		/// The order matters. Source is validated before anything is loaded, and the baseline hash
		/// is taken only after SetData has put the new text in place. Preview is blanked when it is
		/// left, and the highlighter listens only while Source is active.
		/// </summary>
		private bool SwitchMode(EditorMode oldMode, EditorMode newMode)
		{
			if (oldMode == EditorMode.Source && !ValidationSource())
			{
				return false;
			}
			SetData(oldMode, newMode, false);
			if (newMode == EditorMode.Source)
			{
				_editor.ShowValidateErrors(null);
				_initialHashCode = GetSource().GetHashCode();
				SetNoWrapAttribute(_noWrap);
			}

			if (oldMode == EditorMode.Preview)
			{
				_editor.Preview.LoadFromString(string.Empty, string.Empty);
			}

			if (newMode == EditorMode.Source)
			{
				_highlighter.StartChangeListening();
			}
			else if (oldMode == EditorMode.Source)
			{
				_highlighter.EndChangeListening();
			}
			return true;
		}

		/// <summary>
		/// Design stores a range object, while Source stores character offsets read from its
		/// document.
		/// </summary>
		private void RememberSelection(EditorMode mode)
		{
			if (mode == EditorMode.Design)
			{
				_initialSelectionRange = _editor.GetSelectionRange();
			}
			else if (mode == EditorMode.Source)
			{
				int start = 0;
				int end = 0;
				Common.GetSelection(_editor.Source.Document, ref start, ref end);
				_initialSourceSelection.Start = start;
				_initialSourceSelection.End = end;
			}
		}

		/// <summary>
		/// Design with valid source offsets maps both offsets to XML nodes and selects between
		/// them. A comment node at either end sends the caret to the beginning, and unresolved
		/// nodes or pointers leave the selection as it is. Without offsets, the remembered Design
		/// range is reselected, or the caret goes to the beginning. Source applies its offsets as
		/// start and length.
		/// </summary>
		private void ApplySelection(EditorMode mode)
		{
			if (mode == EditorMode.Design)
			{
				if (_initialSourceSelection.IsValid)
				{
					XmlNode startNode = null;
					XmlNode endNode = null;
					long startOffset = 0;
					long endOffset = 0;
					GetXmlNodeFromPos(_initialSourceSelection.Start, out startNode, out startOffset);
					GetXmlNodeFromPos(_initialSourceSelection.End, out endNode, out endOffset);
					if (startNode != null && endNode != null)
					{
						if (startNode.NodeType != XmlNodeType.Comment && endNode.NodeType != XmlNodeType.Comment)
						{
							C1TextPointer start = GetBeginTextPointer(startNode, startOffset);
							C1TextPointer end = GetEndTextPointer(endNode, endOffset);
							if (start != null && end != null)
							{
								_initialSelectionRange = new Range(_editor, start, end);
								_initialSelectionRange.Select();
								return;
							}
						}
						else
						{
							Common.GotoBeginning(_editor.Design.Document);
							return;
						}
					}
				}
				else
				{
					if (_initialSelectionRange != null)
					{
						_initialSelectionRange.Select();
						return;
					}
					Common.GotoBeginning(_editor.Design.Document);
				}
			}
			else if (mode == EditorMode.Source)
			{
				if (_initialSourceSelection.IsValid)
				{
					Common.SetSelection(_editor.Source.Document, (int)_initialSourceSelection.Start, (int)_initialSourceSelection.Length);
					return;
				}
			}
		}

		/// <summary>
		/// Source shows markup as plain text, so the body's innerText is the source string. It is
		/// empty when the document, the body or its text is missing.
		/// </summary>
		private string GetSource()
		{
			HTML.IHTMLDocument2 document = _editor.Source.Document;
			string value = document != null && document.body != null && document.body.innerText != null ? document.body.innerText : string.Empty;
			return value;
		}

		/// <summary>
		/// Does nothing until the Source document and body exist. Notifications are locked around
		/// the assignment.
		/// </summary>
		private void SetNoWrapAttribute(bool value)
		{
			if (_editor.Source.Document == null)
			{
				return;
			}

			HTML.IHTMLBodyElement body = (_editor.Source.Document.body as HTML.IHTMLBodyElement);
			if (body != null)
			{
				_editor.Source.LockNotifyChanges();
				try
				{
					body.noWrap = value;
				}
				finally
				{
					_editor.Source.UnlockNotifyChanges();
				}
				Common.ReleaseComObject(body);
				body = null;
			}
		}

		/// <summary>
		/// A text node gives a pointer at the offset inside it. Any other node gives a pointer just
		/// before it, between its previous sibling (or its parent) and the node. A node without a
		/// parent gives null.
		/// </summary>
		private C1TextPointer GetBeginTextPointer(XmlNode node, long offset)
		{
			if (node == null || node.ParentNode == null)
			{
				return null;
			}
			if (node.NodeType == XmlNodeType.Text)
			{
				return new C1TextPointer(_editor, node, (int)offset);
			}
			else
			{
				return new C1TextPointer(_editor, node.ParentNode, 0, node.PreviousSibling ?? node.ParentNode, node);
			}
		}

		/// <summary>
		/// Mirrors GetBeginTextPointer but places a non-text pointer just after the node, between
		/// the node and its next sibling (or its parent).
		/// </summary>
		private C1TextPointer GetEndTextPointer(XmlNode node, long offset)
		{
			if (node == null || node.ParentNode == null)
			{
				return null;
			}
			if (node.NodeType == XmlNodeType.Text)
			{
				return new C1TextPointer(_editor, node, (int)offset);
			}
			else
			{
				return new C1TextPointer(_editor, node.ParentNode, 0, node, node.NextSibling ?? node.ParentNode);
			}
		}

		/// <summary>
		/// A position inside a close or open tag wins at once, at the first such entry met, and
		/// resolves to the last or first descendant text node, or else to the tagged node.
		/// Otherwise the containing span with the smallest length wins, which is the innermost
		/// node. For a text node spanning from 120, position 125 gives offset 5, capped at the text
		/// length.
		/// </summary>
		private void GetXmlNodeFromPos(long pos, out XmlNode node, out long offset)
		{
			node = null;
			offset = 0;
			long ln = long.MaxValue;
			foreach (XmlNode n in _nodeMarkup.Keys)
			{
				XmlNodeInfo info = _nodeMarkup[n];
				if (info.InsideCloseTag(pos))
				{
					node = GetReplaceableParent(n, false) ?? n;
					// A close tag puts the offset at the end of the text and an open tag puts it
					// at 0.
					offset = node.NodeType == XmlNodeType.Text ? node.InnerText.Length : 0;
					break;
				}
				else if (info.InsideOpenTag(pos))
				{
					node = GetReplaceableParent(n, true) ?? n;
					offset = 0;
					break;
				}
				else if (info.Contain(pos) && info.Length < ln)
				{
					ln = info.Length;
					node = n;
					if (n.NodeType == XmlNodeType.Text)
					{
						offset = pos - info.Start;
						int len = node.InnerText.Length;
						if (offset > len)
						{
							offset = len;
						}
					}
					else
					{
						offset = 0;
					}
				}
			}

			// Moves positions inside head or param up to an element that can be edited.
			node = GetEditableNode(node);
		}

		/// <summary>
		/// Walks up the ancestors. The first node named head or param (case-insensitive) is
		/// replaced by its parent, so a position inside head maps to head's parent. Otherwise, or
		/// for null, the node is returned unchanged.
		/// </summary>
		private XmlNode GetEditableNode(XmlNode node)
		{
			XmlNode result = node;
			while (node != null)
			{
				if (String.Compare(node.Name, "head", true) == 0 ||
					String.Compare(node.Name, "param", true) == 0)
				{
					result = node.ParentNode;
					break;
				}
				node = node.ParentNode;
			}

			return result;
		}

		/// <summary>
		/// Returns the first text node reached scanning children forward (firstInside) or backward.
		/// The scan recurses into elements that have children and are not standard head elements,
		/// and returns null when no text node is found.
		/// </summary>
		private XmlNode GetReplaceableParent(XmlNode node, bool firstInside)
		{
			node = firstInside ? node.FirstChild : node.LastChild;
			while (node != null && node.NodeType != XmlNodeType.Text)
			{
				if (node.HasChildNodes && !Common.StandardHeadXHTMLElements.Contains(node.Name))
				{
					XmlNode child = GetReplaceableParent(node, firstInside);
					if (child != null && child.NodeType == XmlNodeType.Text)
					{
						node = child;
						break;
					}
				}
				node = firstInside ? node.NextSibling : node.PreviousSibling;
			}
			return node;
		}
		#endregion ** private methods
	}
}
