/*
 * A user control that edits one EditorXmlDocument through three browser views (design, source and
 * preview), with EditorModeSupport showing the one for the current Mode. Loading goes through
 * LoadXml, which validates the text into the document and then resets the file name, history,
 * selection and dirty flag. Saving goes through the mode support. Change notices from the
 * synchronizer and from the design and source browsers all meet in RaiseOnChanged, which marks the
 * document dirty and raises DocumentChanged. Item commands run ShowDialog, then ProcessItem, then
 * CreateItem, FindItemNode and GetItemDialog, and table commands run inside a transaction that is
 * either committed or rolled back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using C1.Util.Licensing;
using C1.Win.XmlEditor.Internal;
using C1.Win.XmlEditor.UICustomization;

namespace C1.Win.XmlEditor
{
	/// <summary>
	/// XHTML editor control: the document is an XmlDocument shown in a design (WYSIWYG), source or
	/// preview view; every edit goes through the document, in undoable transactions.
	/// </summary>
	[Designer(typeof(C1.Win.XmlEditor.Design.C1XmlEditorDesigner))]
	public class C1XmlEditor : UserControl
	{
		private const string XhtmlFilter = "XHTML files (*.xhtml;*.htm;*.html)|*.xhtml;*.htm;*.html|All files (*.*)|*.*";

		/// <summary>
		/// Only design and source are created with Edit = true; preview is for viewing, and the
		/// Can* properties refuse cut and paste in Preview.
		/// </summary>
		private C1WebBrowserBase _design;
		private C1WebBrowserBase _source;
		private C1WebBrowserBase _preview;
		private Panel _sourceContainer;
		/// <summary>
		/// Sits under the source view in _sourceContainer and is shown only when ShowValidateErrors
		/// receives errors.
		/// </summary>
		private ValidateErrorGrid _errorGrid;
		private EditorXmlDocument _document;
		private EditorModeSupport _modeSupport;
		private XmlValidator _validator;
		private Synchronizer _synchronizer;
		private History _history;
		private HTMLTableBehaviours _tableBehaviours;
		private Selection _selection;
		private C1TextRange _selectionRange;
		private CustomDialogs _customDialogs = new CustomDialogs();
		private CustomDialogs _standardDialogs = new CustomDialogs();
		private FindReplaceSupport _findReplace;
		private FormattingSupport _formatting;
		/// <summary>
		/// Element-name lists for the block, inline and empty tests; they start as copies of the
		/// Common standard lists and can be replaced through their properties.
		/// </summary>
		private List<string> _blockElements;
		private List<string> _inlineElements;
		private List<string> _emptyElements;
		private string _fileName;
		private string _mediaPath;
		private string _projectPath;
		private string _applicationName = "C1XmlEditor";
		private bool _isDirty;
		private bool _convertToUTF8 = true;
		private XhtmlType _xhtmlType = XhtmlType.Strict;
		/// <summary>
		/// Nesting counters: Lock and Unlock pair on _lockCount, and SelectionChanged is held back
		/// while _selectionLockCount is above zero.
		/// </summary>
		private int _lockCount;
		private int _selectionLockCount;
		private LicenseInfo _licenseInfo;

		public event EventHandler ModeChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler DocumentChanged;
		public event EventHandler ClipboardChanged;
		internal event EventHandler TablePropertiesChanged;

		public C1XmlEditor()
		{
			_licenseInfo = ProviderInfo.Validate(typeof(C1XmlEditor), this);

			_blockElements = new List<string>(Common.StandardBlockXHTMLElements);
			_inlineElements = new List<string>(Common.StandardInlineXHTMLElements);
			_emptyElements = new List<string>(Common.StandardEmptyXHTMLElements);

			_design = new C1WebBrowserBase();
			_design.Edit = true;
			_design.Dock = DockStyle.Fill;
			_source = new C1WebBrowserBase();
			_source.Edit = true;
			_source.Dock = DockStyle.Fill;
			_preview = new C1WebBrowserBase();
			_preview.Dock = DockStyle.Fill;
			_errorGrid = new ValidateErrorGrid();
			_errorGrid.Dock = DockStyle.Bottom;
			_errorGrid.Visible = false;
			_errorGrid.OnGotoError += new GotoErrorEventHandler(OnGotoError);
			_sourceContainer = new Panel();
			_sourceContainer.Dock = DockStyle.Fill;
			_sourceContainer.Controls.Add(_source);
			// Source is docked Fill and added before the Bottom error grid, so the grid takes the
			// bottom strip and the source view takes the rest.
			_sourceContainer.Controls.Add(_errorGrid);
			Controls.Add(_design);
			Controls.Add(_sourceContainer);
			Controls.Add(_preview);

			// The document is created before the parts that take it (mode support, synchronizer),
			// and NewDocument comes last, once every part and event handler is in place.
			_document = new EditorXmlDocument(this);
			_validator = new XmlValidator(this);
			_validator.LoadCustomization(null);
			_modeSupport = new EditorModeSupport(this, _document);
			_synchronizer = new Synchronizer(this, _design, _document);
			_synchronizer.OnXmlDocumentChanged += new DocumentChangedEventHandler(OnXmlDocumentChanged);
			_history = new History();
			_selection = new Selection(this);
			_tableBehaviours = new HTMLTableBehaviours(this);
			_findReplace = new FindReplaceSupport(this);
			_formatting = new FormattingSupport(this);
			_design.OnChanged += new DocumentChangedEventHandler(OnBrowserChanged);
			_source.OnChanged += new DocumentChangedEventHandler(OnBrowserChanged);
			_design.OnClipboardChanged += new EventHandler(OnBrowserClipboardChanged);
			_design.OnDocumentLoaded += new EventHandler(OnDesignDocumentLoaded);
			ContextMenuStrip = new EditorContextMenuStrip(this);
			_modeSupport.SetBrowserVisibility(EditorMode.Design);
			NewDocument();
		}

		#region document
		[Browsable(false)]
		public XmlDocument Document
		{
			get { return _document.Document; }
		}

		[Browsable(false)]
		public string FileName
		{
			get { return _fileName; }
		}

		/// <summary>The folder of the open document; the temp folder for a new one.</summary>
		[Browsable(false)]
		public string DocPath
		{
			// For a relative "docs\a.xhtml" this is the full path of docs under the current
			// folder; for a new document LoadXml gives mode support an empty Path rather than this
			// temp folder.
			get { return _fileName != null ? Path.GetDirectoryName(Path.GetFullPath(_fileName)) : Path.GetTempPath(); }
		}

		public string MediaPath
		{
			get { return _mediaPath; }
			set { _mediaPath = value; }
		}

		public string ProjectPath
		{
			get { return _projectPath; }
			set { _projectPath = value; }
		}

		public string ApplicationName
		{
			get { return _applicationName; }
			set { _applicationName = value; }
		}

		public bool ConvertToUTF8
		{
			get { return _convertToUTF8; }
			set { _convertToUTF8 = value; }
		}

		public XhtmlType XhtmlType
		{
			get { return _xhtmlType; }
			set
			{
				// The schema is reset only when the type actually changes.
				if (_xhtmlType != value)
				{
					_xhtmlType = value;
					_validator.ResetSchema();
				}
			}
		}

		[Browsable(false)]
		public bool IsDirty
		{
			get { return _isDirty; }
		}

		public void SetDirty(bool value)
		{
			_isDirty = value;
		}

		public void NewDocument()
		{
			// A minimal XHTML page with one empty paragraph in the body, loaded with no file name.
			LoadXml(null, "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title></title></head><body><p></p></body></html>");
		}

		/// <summary>Asks for a file and opens it.</summary>
		public void OpenDocument()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = XhtmlFilter;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenDocument(dialog.FileName);
			}
		}

		/// <summary>Opens an XHTML (or HTML) file in the current view.</summary>
		public void OpenDocument(string fileName)
		{
			string text;
			// GetEncoding chooses the encoding, but a byte order mark still takes precedence when
			// the reader opens the file.
			using (StreamReader reader = new StreamReader(fileName, C1.Win.Util.XHTMLUtils.GetEncoding(fileName), true))
			{
				text = reader.ReadToEnd();
			}
			LoadXml(fileName, text);
		}

		private void LoadXml(string fileName, string xhtml)
		{
			// Unlock sits in finally so the document lock count stays balanced even when
			// validation throws or the method returns early.
			_document.Lock();
			try
			{
				// Declining to fix an HTML page keeps the document that was open.
				string previous = _document.SaveVersion("Open", true, false);
				// The validator parses the text straight into the current document, so the version
				// saved above is the only copy of the old content. On failure the method returns
				// before the file name, history or dirty flag change.
				if (!_validator.LoadXmlDocument(_document.Document, xhtml, false, false, ConvertExtraWhitespacesMode.ToNBSP))
				{
					_document.RestoreVersion(previous);
					return;
				}
				_validator.CheckEmptyBody(_document.Document);
				XmlNodeHelper.SetIDs(_document.Document);
			}
			finally
			{
				_document.Unlock();
			}
			// Reached only after a successful load. The selection is cleared so GetSelectionRanges
			// falls back to a caret at the body start, and the undo history starts over.
			_fileName = fileName;
			_modeSupport.Path = fileName != null ? DocPath : string.Empty;
			_history.Clear();
			_selectionRange = null;
			_isDirty = false;
			_modeSupport.LoadData(Mode);
		}

		/// <summary>Saves to the file given, or to the open file; asks for a name when there is neither.</summary>
		public bool SaveDocument(string fileName)
		{
			// An empty name falls back to the open file; only when that is also empty does a save
			// dialog appear, and cancelling it returns false.
			if (string.IsNullOrEmpty(fileName))
				fileName = _fileName;
			if (string.IsNullOrEmpty(fileName))
			{
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Filter = XhtmlFilter;
					if (dialog.ShowDialog(this) != DialogResult.OK)
						return false;
					fileName = dialog.FileName;
				}
			}
			// On failure the old file name and dirty flag are kept; on success, later calls with
			// no name save to this file.
			if (!_modeSupport.Save(fileName, _convertToUTF8))
				return false;
			_fileName = fileName;
			_isDirty = false;
			return true;
		}

		public void PrintPreview()
		{
			Mode = EditorMode.Preview;
		}
		#endregion

		#region views
		public EditorMode Mode
		{
			get { return _modeSupport.Mode; }
			set
			{
				// Setting the same mode does nothing, so ModeChanged fires only on a real change.
				if (_modeSupport.Mode == value)
					return;
				_modeSupport.Mode = value;
				if (ModeChanged != null)
					ModeChanged(this, EventArgs.Empty);
			}
		}

		internal C1WebBrowserBase Design { get { return _design; } }
		internal C1WebBrowserBase Source { get { return _source; } }
		internal C1WebBrowserBase Preview { get { return _preview; } }
		internal Control SourceContainer { get { return _sourceContainer; } }

		internal new bool DesignMode
		{
			get { return base.DesignMode; }
		}

		internal History History { get { return _history; } }
		#endregion

		#region clipboard and history
		private C1WebBrowserBase ActiveBrowser
		{
			// Source and Preview select their own browser; any other mode uses the design browser.
			get { return Mode == EditorMode.Source ? _source : Mode == EditorMode.Preview ? _preview : _design; }
		}

		/// <summary>
		/// Copy is allowed in every mode; cut, paste and paste-as-text are refused in Preview, and
		/// paste-as-text also needs text on the clipboard.
		/// </summary>
		public bool CanCut { get { return Mode != EditorMode.Preview && ActiveBrowser.CommandEnabled("Cut"); } }
		public bool CanCopy { get { return ActiveBrowser.CommandEnabled("Copy"); } }
		public bool CanPaste { get { return Mode != EditorMode.Preview && ActiveBrowser.CommandEnabled("Paste"); } }
		public bool CanPasteAsText { get { return Mode != EditorMode.Preview && Clipboard.ContainsText(); } }

		public void Cut() { ActiveBrowser.ExecuteCommand("Cut"); }
		public void Copy() { ActiveBrowser.ExecuteCommand("Copy"); }
		public void Paste() { ActiveBrowser.ExecuteCommand("Paste"); }
		public void SelectAll() { ActiveBrowser.ExecuteCommand("SelectAll"); }

		public void Undo()
		{
			// History is bound to the active browser, if needed, before each use;
			// OnDesignDocumentLoaded does the same for the design view.
			_history.InitIfNeeded(ActiveBrowser);
			_history.Undo();
		}

		public void Redo()
		{
			_history.InitIfNeeded(ActiveBrowser);
			_history.Redo();
		}

		public bool CanUndo()
		{
			_history.InitIfNeeded(ActiveBrowser);
			return _history.GetUndoList(false).Length > 0;
		}

		public bool CanRedo()
		{
			_history.InitIfNeeded(ActiveBrowser);
			return _history.GetRedoList(false).Length > 0;
		}
		#endregion

		#region selection
		[Browsable(false)]
		public Selection Selection { get { return _selection; } }

		/// <summary>The selection as one range from its first to its last position.</summary>
		public Range GetSelectionRange()
		{
			// With ranges a–b and c–d the result runs from a to d, covering whatever lies between
			// them. The result is null when there is no range, as when no stored selection applies
			// and the document has no body.
			C1TextRange ranges = GetSelectionRanges();
			if (ranges.Count == 0)
				return null;
			return new Range(this, ranges[0].StartPosition, ranges[ranges.Count - 1].EndPosition);
		}

		/// <summary>The selected ranges; a caret at the start of the body when nothing was selected.</summary>
		public C1TextRange GetSelectionRanges()
		{
			// The stored selection is dropped when it is missing, not positioned, or when its
			// start node has left the document, for example after the element holding it was
			// deleted.
			if (_selectionRange == null || !_selectionRange.IsPositioned || !XmlNodeHelper.IsNodeInDocument(_selectionRange.Start.Node))
			{
				XmlElement body = XmlNodeHelper.GetBodyElement(Document);
				C1TextRange caret = new C1TextRange(this);
				if (body != null)
				{
					Range range = new Range(this);
					range.MoveToNodeText(body);
					// Collapsing to the start turns the range over the body's text into a caret
					// before its first character.
					range.Collapse(true);
					caret.Add(range);
				}
				return caret;
			}
			return _selectionRange.Clone();
		}

		internal void SetSelection(C1TextRange ranges)
		{
			_selectionRange = ranges.Clone();
			// The selection is always stored; only the notice is held back while
			// LockSelectionChanged is in effect, and unlocking raises no catch-up event.
			if (_selectionLockCount == 0 && SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		public void LockSelectionChanged() { _selectionLockCount++; }

		public void UnlockSelectionChanged()
		{
			// Extra unlocks are ignored, so the count never drops below zero.
			if (_selectionLockCount > 0)
				_selectionLockCount--;
		}

		public void FormatSelection()
		{
			_formatting.Show();
		}
		#endregion

		#region transactions
		public void BeginTransaction(string title) { _synchronizer.BeginTransaction(title); }
		public void CommitTransaction() { _synchronizer.CommitTransaction(); }
		public void RollbackTransaction() { _synchronizer.RollbackTransaction(); }

		/// <summary>While locked, document changes are not recorded for the views.</summary>
		public void Lock()
		{
			_lockCount++;
			_document.Lock();
		}

		public void Unlock()
		{
			// An Unlock without a matching Lock is ignored, so this pair never calls
			// _document.Unlock more times than _document.Lock.
			if (_lockCount > 0)
			{
				_lockCount--;
				_document.Unlock();
			}
		}
		#endregion

		#region dialogs and items
		[Browsable(false)]
		public CustomDialogs CustomDialogs { get { return _customDialogs; } }

		internal CustomDialogs StandardDialogs { get { return _standardDialogs; } }

		public void ShowDialog(DialogType type)
		{
			switch (type)
			{
				case DialogType.Find: _findReplace.Show(true); break;
				case DialogType.Replace: _findReplace.Show(false); break;
				case DialogType.Image: ProcessItem(XHTMLTagIndexes.Image); break;
				case DialogType.Hyperlink: ProcessItem(XHTMLTagIndexes.Hyperlink); break;
				case DialogType.Bookmark: ProcessItem(XHTMLTagIndexes.Bookmark); break;
				case DialogType.FlashMovie: ProcessItem(XHTMLTagIndexes.Object); break;
				case DialogType.NewTable: ProcessItem(XHTMLTagIndexes.Table); break;
			}
		}

		public bool CanShowDialog(DialogType type)
		{
			// Outside Design only Find is offered, and only in Source; Replace is refused there.
			if (Mode != EditorMode.Design)
				return type == DialogType.Find && Mode == EditorMode.Source;
			switch (type)
			{
				case DialogType.Hyperlink: return _selection.IsAnchorEnabled;
				// Bookmark is also offered when the selection already is a bookmark, even if
				// anchors are not enabled.
				case DialogType.Bookmark: return _selection.IsAnchorEnabled || _selection.IsBookmark;
				default: return true;
			}
		}

		internal void EditItem(XHTMLTagIndexes index)
		{
			XHTMLItemBase item = CreateItem(index);
			XmlNode node = FindItemNode(index);
			// Unlike ProcessItem, this does nothing when no matching element is at the selection.
			if (item != null && node != null)
				item.EditItem(node, GetItemDialog(index));
		}

		/// <summary>Edits the item at the selection, or inserts a new one when there is none.</summary>
		internal void ProcessItem(XHTMLTagIndexes index)
		{
			XHTMLItemBase item = CreateItem(index);
			if (item == null)
				return;
			// The nearest matching element around the selection start is edited; when there is
			// none, NewItem inserts one using the same dialog.
			XmlNode node = FindItemNode(index);
			if (node != null)
				item.EditItem(node, GetItemDialog(index));
			else
				item.NewItem(GetItemDialog(index));
		}

		internal void ProcessTable(TableAction action)
		{
			XHTMLTableHelper helper = new XHTMLTableHelper(this);
			// The transaction is committed only when Execute reports success. A false result or
			// any exception rolls it back, and the exception does not reach the caller.
			BeginTransaction("Change item");
			try
			{
				XmlNode node;
				if (helper.Execute(action, out node))
				{
					CommitTransaction();
					// After the commit the caret goes to the start of the node Execute returned,
					// if any, and TablePropertiesChanged is raised only on success.
					if (node != null)
					{
						Range range = new Range(this);
						range.MoveToNode(node);
						range.Collapse(true);
						range.Select();
					}
					RaiseTablePropertiesChanged();
				}
				else
					RollbackTransaction();
			}
			catch
			{
				RollbackTransaction();
			}
		}

		private XHTMLItemBase CreateItem(XHTMLTagIndexes index)
		{
			switch (index)
			{
				case XHTMLTagIndexes.Anchor:
				case XHTMLTagIndexes.Hyperlink: return new XHTMLHyperlinkItem(this);
				case XHTMLTagIndexes.Bookmark: return new XHTMLBookmarkItem(this);
				case XHTMLTagIndexes.Image: return new XHTMLImageItem(this);
				case XHTMLTagIndexes.Object: return new XHTMLFlashMovieItem(this);
				case XHTMLTagIndexes.Table: return new XHTMLTableItem(this);
				case XHTMLTagIndexes.TableRow: return new XHTMLRowItem(this);
				case XHTMLTagIndexes.TableColumn: return new XHTMLColumnItem(this);
				case XHTMLTagIndexes.TableCell: return new XHTMLCellItem(this);
			}
			// Kinds with no item class give null, and ProcessItem then does nothing.
			return null;
		}

		private object GetItemDialog(XHTMLTagIndexes index)
		{
			switch (index)
			{
				case XHTMLTagIndexes.Anchor:
				// Anchor shares the hyperlink item and dialog; each kind uses the dialog set on
				// CustomDialogs when there is one, and the standard dialog otherwise.
				case XHTMLTagIndexes.Hyperlink: return _customDialogs.HyperlinkDialog ?? _standardDialogs.HyperlinkDialog;
				case XHTMLTagIndexes.Bookmark: return _customDialogs.BookmarkDialog ?? _standardDialogs.BookmarkDialog;
				case XHTMLTagIndexes.Image: return _customDialogs.ImageDialog ?? _standardDialogs.ImageDialog;
				case XHTMLTagIndexes.Object: return _customDialogs.FlashMovieDialog ?? _standardDialogs.FlashMovieDialog;
				case XHTMLTagIndexes.Table: return _customDialogs.TableDialog ?? _standardDialogs.TableDialog;
				case XHTMLTagIndexes.TableRow: return _customDialogs.TableRowDialog ?? _standardDialogs.TableRowDialog;
				case XHTMLTagIndexes.TableColumn: return _customDialogs.TableColumnDialog ?? _standardDialogs.TableColumnDialog;
				case XHTMLTagIndexes.TableCell: return _customDialogs.TableCellDialog ?? _standardDialogs.TableCellDialog;
			}
			return null;
		}

		/// <summary>The element of the item kind at (or around) the selection start.</summary>
		private XmlNode FindItemNode(XHTMLTagIndexes index)
		{
			C1TextRange ranges = GetSelectionRanges();
			if (!ranges.IsPositioned)
				return null;
			// Walks up from the selection node, skipping text and other non-element nodes, so the
			// nearest match wins. With the caret in text inside td, tr and table, Table finds the
			// table and TableRow finds the tr.
			for (XmlNode node = ranges.Node; node != null; node = node.ParentNode)
			{
				XmlElement el = node as XmlElement;
				if (el == null)
					continue;
				switch (index)
				{
					case XHTMLTagIndexes.Anchor:
					case XHTMLTagIndexes.Hyperlink:
						if (el.Name == "a" && el.HasAttribute("href")) return el;
						break;
					case XHTMLTagIndexes.Bookmark:
						// A bookmark is an a element with name or id but no href, so <a href="#x"
						// name="y"> counts as a hyperlink instead.
						if (el.Name == "a" && !el.HasAttribute("href") && (el.HasAttribute("name") || el.HasAttribute("id"))) return el;
						break;
					case XHTMLTagIndexes.Image:
						if (el.Name == "img") return el;
						break;
					case XHTMLTagIndexes.Object:
						if (el.Name == "object") return el;
						break;
					case XHTMLTagIndexes.Table:
						if (el.Name == "table") return el;
						break;
					case XHTMLTagIndexes.TableRow:
						if (el.Name == "tr") return el;
						break;
					case XHTMLTagIndexes.TableColumn:
					// Column and cell both stop at the enclosing td or th, so a column is reached
					// through the cell at the caret.
					case XHTMLTagIndexes.TableCell:
						if (el.Name == "td" || el.Name == "th") return el;
						break;
				}
			}
			return null;
		}

		internal void RaiseTablePropertiesChanged()
		{
			if (TablePropertiesChanged != null)
				TablePropertiesChanged(this, EventArgs.Empty);
		}
		#endregion

		#region schema
		[Browsable(false)]
		public List<string> BlockXHTMLElements
		{
			get { return _blockElements; }
			// Setters copy the given list, so later changes to the caller's list do not reach the
			// editor, while getters hand out the live list. A null value throws from the List
			// constructor.
			set { _blockElements = new List<string>(value); }
		}

		[Browsable(false)]
		public List<string> InlineXHTMLElements
		{
			get { return _inlineElements; }
			set { _inlineElements = new List<string>(value); }
		}

		[Browsable(false)]
		public List<string> EmptyXHTMLElements
		{
			get { return _emptyElements; }
			set { _emptyElements = new List<string>(value); }
		}

		public bool IsBlockElement(string name) { return _blockElements.Contains(name); }
		public bool IsInlineElement(string name) { return _inlineElements.Contains(name); }
		public bool IsParagraphElement(string name) { return Common.ParagraphXHTMLElements.Contains(name); }

		/// <summary>A block that holds other blocks rather than text (div, lists, table cells...).</summary>
		public bool IsBlockContainerElement(string name)
		{
			// True for a name in the block list that is in neither the paragraph list nor the
			// empty list.
			return IsBlockElement(name) && !IsParagraphElement(name) && !_emptyElements.Contains(name);
		}

		public bool ElementCanContainText(string name)
		{
			// The schema decides when it knows the element, allowing text when its PCDATA flag is
			// set. Only unknown names fall back to the lists: inline or paragraph, and not empty.
			XHTMLSchema.Element element = _validator.GetSchemaElement(name);
			if (element != null)
				return (element.Flags & XHTMLSchema.ElementFlags.PCDATA) != 0;
			return (IsInlineElement(name) || IsParagraphElement(name)) && !_emptyElements.Contains(name);
		}

		internal XmlValidator XMLValidator { get { return _validator; } }

		/// <summary>Shows the errors under the source view; null or an empty list hides them.</summary>
		internal void ShowValidateErrors(List<ValidateError> errors)
		{
			// The grid is filled only when there are errors; otherwise it is just hidden, keeping
			// its old rows.
			bool show = errors != null && errors.Count > 0;
			if (show)
				_errorGrid.Fill(errors);
			_errorGrid.Visible = show;
		}

		private void OnGotoError(object sender, GotoErrorEventArgs e)
		{
			_source.Focus();
		}

		internal void RaiseOnChanged(DocumentChangedEventArgs e)
		{
			// Each notice that reaches this method marks the document dirty, even when no
			// DocumentChanged handler is attached.
			_isDirty = true;
			if (DocumentChanged != null)
				DocumentChanged(this, e);
		}

		private void OnXmlDocumentChanged(object sender, DocumentChangedEventArgs e)
		{
			RaiseOnChanged(e);
		}

		private void OnBrowserChanged(object sender, DocumentChangedEventArgs e)
		{
			RaiseOnChanged(e);
		}

		private void OnBrowserClipboardChanged(object sender, EventArgs e)
		{
			if (ClipboardChanged != null)
				ClipboardChanged(this, EventArgs.Empty);
		}

		private void OnDesignDocumentLoaded(object sender, EventArgs e)
		{
			_history.InitIfNeeded(_design);
		}
		#endregion
	}
}
