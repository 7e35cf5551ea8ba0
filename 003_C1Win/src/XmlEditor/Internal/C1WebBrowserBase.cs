/*
 * Hosts a WebBrowser ActiveX control as an editable HTML surface and acts as its COM client site,
 * UI handler, edit host, service provider and drop target, turning browser callbacks into .NET
 * events. InternalInit sites the control and connects this object as an event sink, then
 * LoadFromString or Navigate loads content; the ready-state handler FirstDocumentCompleteRaise
 * sets domReady, creates the markup pointers and dirty-range registration, and applies the runtime
 * stylesheets. Content edits reach DoRaiseNotifyEvent through the change sink or selection-change
 * events. The shared flags notifyChangesLocked, undoRedoActionInProgress and holdEvents decide
 * which notifications and OnChanged calls are raised. A clipboard viewer chain and the
 * before-cut/copy/paste handlers together tell this control's own clipboard actions apart from
 * outside ones.
 */
namespace C1.Win.XmlEditor.Internal
{
    [System.Runtime.InteropServices.ComVisible(true)]
	[System.ComponentModel.ToolboxItem(false)]
	public class C1WebBrowserBase : System.Windows.Forms.UserControl, C1.Win.XmlEditor.Internal.HTML.IOleClientSite, C1.Win.XmlEditor.Internal.HTML.IDocHostUIHandler, 
		C1.Win.XmlEditor.Internal.HTML.IHTMLChangeSink, C1.Win.XmlEditor.Internal.HTML.HTMLDocumentEvents2, C1.Win.XmlEditor.Internal.HTML.IServiceProvider, C1.Win.XmlEditor.Internal.HTML.IHTMLEditHost, 
		C1.Win.XmlEditor.Internal.HTML.IDropTarget
	{
		internal event NotifyChangeEventHandler OnNotifyChange;
		internal event HTMLEventHandler OnSelectionChanged;
		internal event System.EventHandler OnShowContextMenu;
		internal event DocumentChangedEventHandler OnChanged;
		internal event System.EventHandler OnDocumentLoaded;
		internal event System.EventHandler OnFocusOut;
		internal event System.EventHandler OnFocusIn;
		internal event NotifyDropEventHandler OnBeforeDrop;
		internal event System.EventHandler OnDocumentContentReloaded;
		internal event NotifyChangeEventHandler OnNotifyExternalChange;
		internal event System.EventHandler OnClipboardChanged;

		private C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2 htmlDocument;
		private C1.Win.XmlEditor.Internal.HTML.IMarkupServices markupServices;
		private C1.Win.XmlEditor.Internal.HTML.IMarkupContainer2 markupContainer;
		/// <summary>
		/// Markup pointers that receive the dirty range taken from the markup container. They are
		/// created in InitMarkupServices and released in DetachEvents, so they are null between a
		/// new load and the next completed document.
		/// </summary>
		private C1.Win.XmlEditor.Internal.HTML.IMarkupPointer dirtyBegin;
		private C1.Win.XmlEditor.Internal.HTML.IMarkupPointer dirtyEnd;
		/// <summary>
		/// Current download mode; SetPicturesMode turns it into the DLMode flags.
		/// </summary>
		private D2HWebBrowserModes picturesMode;
		private C1.Win.XmlEditor.Internal.HTML.EventReceiverHTMLDocument documentHandler;
		/// <summary>
		/// The browser's own drop target, handed over in GetDropTarget. Every drag callback of this
		/// control is forwarded to it.
		/// </summary>
		private C1.Win.XmlEditor.Internal.HTML.IDropTarget dropTarget;
		/// <summary>
		/// Data object converted in DragEnter and reused by Drop, so Drop works with the converted
		/// object rather than the one the browser passes in.
		/// </summary>
		private System.Windows.Forms.DataObject dataObject;
		/// <summary>
		/// Download-control flags returned through the dispid handler below; 0 means no flags.
		/// </summary>
		private int DLMode;
		/// <summary>
		/// Cookie from RegisterForDirtyRange. It is needed to unregister and to read the dirty
		/// range, and it is replaced on every re-registration; 0 means not registered.
		/// </summary>
		private uint documentEvents;
		/// <summary>
		/// Cookie from advising this object on the document's connection point, used by CloseSite.
		/// </summary>
		private int advise;
		private bool editable;
		/// <summary>
		/// Becomes true only after InternalInit has sited the control, loaded the blank page and
		/// connected the sink; until then Document returns null and the ready-state handler does
		/// nothing.
		/// </summary>
		private bool internalUserMode;
		private bool suppressAccessibilityTree;
		/// <summary>
		/// Set false before each load and true once the loaded document reports "complete";
		/// LoadFromString waits on it.
		/// </summary>
		private bool domReady;
		/// <summary>
		/// Suppresses change notifications while set. It is not counted: one unlock clears it
		/// however many locks came before.
		/// </summary>
		private bool notifyChangesLocked;
		private bool undoRedoActionInProgress;
		private string sourceActionChangeDescription;
		private bool restoreCaretAfterRaiseNotifyEvent;
		private bool allowDrop;
		private string runtimeStyle;
		private string customSelectionCSS = string.Empty;
		/// <summary>
		/// Depth counter for DoRaiseNotifyEvent. Selection events are ignored while it is above
		/// zero, and OnChanged is raised only when it returns to zero.
		/// </summary>
		private int holdEvents;
		private bool selectionChanged;
		private bool restoreCursorAfterUndoRedo;
		private UndoRedoCursorKeeper cursorKeeper;
		private bool isFocused;
		private bool isTextOnly;
		/// <summary>
		/// True when the last clipboard update did not come from this control's own cut or copy, or
		/// when a drag came from outside the document. It is passed on with the next notification
		/// and then cleared.
		/// </summary>
		private bool clipboardChanged;
		/// <summary>
		/// Set when a drag starts inside the document, so the following DragEnter counts as an
		/// internal move.
		/// </summary>
		private bool insertingElement;
		/// <summary>
		/// Set by user cut/copy before the clipboard changes; WM_DRAWCLIPBOARD reads it once and
		/// clears it.
		/// </summary>
		private bool clipboardSet;
		private bool insertedInHeader;
		/// <summary>
		/// While true, the before-cut/copy/paste handlers ignore events, so command queries made by
		/// this control do not look like user clipboard actions.
		/// </summary>
		private bool manuallyExec;
		/// <summary>
		/// Next window in the clipboard viewer chain; clipboard messages are passed on to it.
		/// </summary>
		private System.IntPtr clipboadViewerChain;
		private bool setFocusAfterLoading;
		/// <summary>
		/// Set by SnapRect after an object element is rebuilt, so the next DoRaiseNotifyEvent
		/// selects the element found between the dirty pointers.
		/// </summary>
		private bool shouldSelectElement;
		private System.ComponentModel.IContainer components;
		private AxWebBrowser axWebBrowser1;

		/// <summary>
		/// Besides the explicit resets, AllowDrop, CheckChangesAtSelectionChanged and
		/// SetFocusAfterLoading start true; everything else starts off or null.
		/// </summary>
		internal C1WebBrowserBase()
		{
			InitializeComponent();
			htmlDocument = null;
			dirtyBegin = null;
			dirtyEnd = null;
			markupContainer = null;
			markupServices = null;
			documentHandler = null;
			DLMode = 0;
			advise = 0;
			internalUserMode = false;
			notifyChangesLocked = false;
			undoRedoActionInProgress = false;
			restoreCaretAfterRaiseNotifyEvent = false;
			allowDrop = true;
			holdEvents = 0;
			selectionChanged = true;
			cursorKeeper = null;
			restoreCursorAfterUndoRedo = false;
			sourceActionChangeDescription = null;
			isTextOnly = false;
			insertingElement = false;
			clipboardSet = false;
			insertedInHeader = false;
			clipboardChanged = false;
			manuallyExec = false;
			setFocusAfterLoading = true;
			shouldSelectElement = false;
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public bool Edit
		{
			get
			{
				return editable;
			}
			set
			{
				editable = value;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Browsable(true)]
		public bool SuppressAccessibility
		{
			get
			{
				return suppressAccessibilityTree;
			}
			set
			{
				suppressAccessibilityTree = value;
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public D2HWebBrowserModes Mode
		{
			get
			{
				return this.picturesMode;
			}
			set
			{
				// Setting the mode recomputes DLMode at once.
				this.picturesMode = value;
				SetPicturesMode();
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public bool RestoreCaretAfterNotify
		{
			get
			{
				return this.restoreCaretAfterRaiseNotifyEvent;
			}
			set
			{
				this.restoreCaretAfterRaiseNotifyEvent = value;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Browsable(true)]
		public override bool AllowDrop
		{
			get { return allowDrop; }
			set { allowDrop = value; }
		}

		/// <param name="html"></param>
		/// <param name="path"></param>
		public bool LoadFromString(string html, string path)
		{
			
			// Sites the browser on first use; if that setup throws, internalUserMode stays false
			// and the next call tries again.
			if (!internalUserMode)
			{
				InternalInit();
			}

			html = Internal.Common.ReplaceDocType(html, "");

			System.Text.Encoding encoding = System.Text.Encoding.Unicode;
			// Prefixes the markup with the text obtained by decoding these two bytes as UTF-16
			// before it is handed to the loader.
			html = encoding.GetString(new byte[] {255, 254}) + html;
			// The document's IPersistMoniker is used to load the HTML from the string
			C1.Win.XmlEditor.Internal.HTML.IPersistMoniker persistMoniker = this.axWebBrowser1.Document as C1.Win.XmlEditor.Internal.HTML.IPersistMoniker;
			if (persistMoniker == null)
				return false;

			// We will use an object which implements the IBindCtx with the Load() request
			System.Runtime.InteropServices.ComTypes.IBindCtx bindingContext = null;
			C1.Win.XmlEditor.Internal.HTML.WinApis.CreateBindCtx(0, out bindingContext);
			if (bindingContext == null)
				return false;

			// We create a moniker for the request to load from the string
			C1.Win.XmlEditor.Internal.HTML.LoadHTMLMoniker loader = new C1.Win.XmlEditor.Internal.HTML.LoadHTMLMoniker();
			// The base location for relative links is normalised. For example "C:\docs" becomes
			// "C:/docs/"; an empty path falls back to the executable's path, which gets no
			// trailing slash.
			path = path.Replace("\\", "/");
			if (string.IsNullOrEmpty(path))
				path = System.Windows.Forms.Application.ExecutablePath;
			else if(path[path.Length - 1] != '/')
				path += "/";
			
			loader.InitLoader(html, Common.GetUriFromPath(path));
			// Cleared before loading so that the wait below ends only when the new document is
			// complete, not the old one.
			domReady = false;

			// The old document's handlers, dirty-range registration and markup pointers are
			// dropped here; FirstDocumentCompleteRaise rebuilds them for the new document.
			UnregisterElementActions();

			DetachEvents();

			// Then, we load the moniker
			persistMoniker.Load(1, loader, bindingContext, 0);

			// wait until the document is loaded
			while (!domReady)
			{
				// Pumping messages lets the document's ready-state events arrive and set domReady.
				// Other UI messages, including this control's own handlers, can run during the
				// wait.
				System.Threading.Thread.Sleep(1);
				System.Windows.Forms.Application.DoEvents();
			}

			Common.ReleaseComObject(persistMoniker);

			return true;
		}

		/// <param name="url"></param>
		public void Navigate(string url)
		{
			if (!internalUserMode)
			{
				InternalInit();
			}

			this.axWebBrowser1.Navigate(url);
		}

		public new bool Focus()
		{
			// The result reflects only the focus of this user control. Focus is then moved into
			// the browser and its body element, and a failing body focus call is ignored.
			bool retValue = base.Focus();

			axWebBrowser1.Focus();

			// Before a document is ready Document returns null, so only the window-level focus is
			// set.
			if (Document != null)
			{
				C1.Win.XmlEditor.Internal.HTML.IHTMLElement body = Document.body;

				if (body != null)
				{
					C1.Win.XmlEditor.Internal.HTML.IHTMLElement2 body2 = body as C1.Win.XmlEditor.Internal.HTML.IHTMLElement2;
					if (body2 != null)
					{
						try
						{
							body2.focus();
						}
						catch
						{ }
					}

					Common.ReleaseComObject(body);
				}
			}
			return retValue;
		}

		/// <summary>
		/// Tracks focus inside the HTML document, set by the document's focusin and focusout events
		/// rather than by window focus.
		/// </summary>
		public override bool Focused
		{
			get
			{
				return isFocused;
			}
		}

		public C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2 Document
		{
			get
			{
				// Null until the control is sited and the current load is complete, so callers
				// never see a half-loaded document.
				if (!internalUserMode || !domReady)
					return null;
				return htmlDocument;
			}
		}

		public void LockNotifyChanges()
		{
			notifyChangesLocked = true;
			// Dropping the dirty-range registration means edits made while locked are not reported
			// through the change sink.
			if (this.markupContainer != null)
				this.markupContainer.UnRegisterForDirtyRange(this.documentEvents);
		}

		public void UnlockNotifyChanges()
		{
			notifyChangesLocked = false;
			if (this.markupContainer != null)
				this.markupContainer.RegisterForDirtyRange(this, out this.documentEvents);
		}

        /// <param name="sourceActionChangeDescription"></param>
        public void BeginUndoRedoAction(string sourceActionChangeDescription)
		{
			// While this flag is set, property changes raise no OnChanged, selection events are
			// ignored and DoRaiseNotifyEvent opens no undo unit of its own.
			undoRedoActionInProgress = true;
            this.sourceActionChangeDescription = sourceActionChangeDescription;
			
			if (restoreCursorAfterUndoRedo)
			{
				// The caret is saved as a character offset before the undo or redo edits the
				// document, and EndUndoRedoAction puts it back.
				cursorKeeper = new UndoRedoCursorKeeper(Document);
				cursorKeeper.StoreCursor();
			}
		}

		public void EndUndoRedoAction()
		{
			undoRedoActionInProgress = false;
			// A non-null description marks the change as coming from a source action, which is
			// passed on in DocumentChangedEventArgs.
			bool isSourceAction = sourceActionChangeDescription != null;

			this.sourceActionChangeDescription = null;
			
			if(this.restoreCursorAfterUndoRedo && cursorKeeper != null)
			{
				cursorKeeper.RestoreCursor();
					
				cursorKeeper.Dispose();
				cursorKeeper = null;
			}

			// One OnChanged is raised for the whole undo or redo action, after the caret has been
			// restored.
			if (OnChanged != null)
				OnChanged(this, new DocumentChangedEventArgs(isSourceAction));
		}

		public bool RestoreCursorAfterUndoRedo
		{
			get { return restoreCursorAfterUndoRedo; }
			set { restoreCursorAfterUndoRedo = value; }
		}
		
		public string CSS
		{
			get
			{
				return runtimeStyle;
			}
			set
			{
				// Null or empty removes the style element. runtimeStyle starts null, so the first
				// non-empty value is always applied, while setting the same value again does
				// nothing.
				if (string.IsNullOrEmpty(value))
				{
					runtimeStyle = "";
					RemoveStylesheet(Const.IDs.RuntimeStyleID);
				}
				else
				{
					if(runtimeStyle != value)
					{
						runtimeStyle = value;
						SetStylesheet(Const.IDs.RuntimeStyleID, runtimeStyle);
					}
				}
			}
		}

		internal string CustomSelectionCSS
		{
			get
			{
				return customSelectionCSS;
			}
			set
			{
				// Unlike CSS, this setter reapplies the stylesheet on every assignment, even when
				// the value is empty or unchanged.
				customSelectionCSS = value != null ? value : string.Empty;
				SetStylesheet(Const.IDs.CustomSelectionStyleID, customSelectionCSS);
			}
		}

		/// <param name="styleSheets"></param>
		/// <param name="id"></param>
		C1.Win.XmlEditor.Internal.HTML.IHTMLStyleSheet GetStyleSheet(C1.Win.XmlEditor.Internal.HTML.IHTMLStyleSheetsCollection styleSheets, string id)
		{
			// Linear search through the document's style sheets; the first sheet whose id matches
			// is returned, or null if none matches.
			foreach (C1.Win.XmlEditor.Internal.HTML.IHTMLStyleSheet rule in styleSheets)
			{
				if (rule.id == id)
					return rule;
			}

			return null;
		}

		/// <param name="node"></param>
		/// <param name="id"></param>
		C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode GetItemById(C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode node, string id)
		{
			// Only the direct children of node are checked, and the id attribute is compared as
			// text.
			foreach (C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode child in node.childNodes)
			{
				C1.Win.XmlEditor.Internal.HTML.IHTMLDOMAttribute attr = child.attributes != null ? child.attributes.item("id") as C1.Win.XmlEditor.Internal.HTML.IHTMLDOMAttribute:null;
				if (attr != null && attr.nodeValue != null && attr.nodeValue.ToString() == id)
					return child;
			}

			return null;
		}

		C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode HeaderItem()
		{
            if (this.axWebBrowser1.Document == null)
                return null;

            // Only the direct children of the root element are searched, comparing tag names
            // without regard to case.
            C1.Win.XmlEditor.Internal.HTML.IHTMLElement root = (this.axWebBrowser1.Document as C1.Win.XmlEditor.Internal.HTML.IHTMLDocument3).documentElement;
			C1.Win.XmlEditor.Internal.HTML.IHTMLElementCollection elements = root.children as C1.Win.XmlEditor.Internal.HTML.IHTMLElementCollection;

			foreach (C1.Win.XmlEditor.Internal.HTML.IHTMLElement element in elements)
			{
				if (string.Compare(element.tagName, "head", true) == 0)
					return element as C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode;
			}

			return null;
		}

		/// <param name="id"></param>
		void RemoveStylesheet(string id)
		{
			if (this.axWebBrowser1.Document == null)
				return;

			// The removal is done with notifications locked, so it is not reported as a content
			// change; the finally block unlocks even if the DOM call throws.
			this.LockNotifyChanges();

			try
			{
				C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode header = HeaderItem();
				C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode styleSheetNode = GetItemById(header, id);

				// Nothing is removed unless both the head and a child with this id exist.
				if (header != null && styleSheetNode != null)
				{
					header.removeChild(styleSheetNode);
					styleSheetNode = null;
				}
			}
			finally
			{
				this.UnlockNotifyChanges();
			}
		}

		/// <param name="id"></param>
		/// <param name="css"></param>
		void SetStylesheet(string id, string css)
		{
			if (this.axWebBrowser1.Document == null)
				return;

			this.LockNotifyChanges();

			try
			{
				C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2 doc = this.axWebBrowser1.Document as C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2;
				C1.Win.XmlEditor.Internal.HTML.IHTMLStyleSheetsCollection sheets = doc.styleSheets as C1.Win.XmlEditor.Internal.HTML.IHTMLStyleSheetsCollection;
				// An existing sheet with this id is reused, so repeated calls update one style
				// element instead of adding new ones.
				C1.Win.XmlEditor.Internal.HTML.IHTMLStyleSheet sheet = GetStyleSheet(sheets, id);

				C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode header = HeaderItem();
				if (header != null && sheet == null)
				{
					C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode styleNode = doc.createElement("style") as C1.Win.XmlEditor.Internal.HTML.IHTMLDOMNode;
					C1.Win.XmlEditor.Internal.HTML.IHTMLElement el = header.appendChild(styleNode) as C1.Win.XmlEditor.Internal.HTML.IHTMLElement;
					// The sheet of the newly appended style element is taken as the last one in
					// the collection.
					sheet = sheets.item((object)(sheets.length - 1)) as C1.Win.XmlEditor.Internal.HTML.IHTMLStyleSheet;

					el.setAttribute("id", id, 0);
					el.setAttribute("type", "text/css", 0);
				}

				if (sheet != null)
				{
					// Null CSS clears the sheet rather than removing it.
					sheet.cssText = css != null ? css : string.Empty;
				}

			}
			finally
			{
				this.UnlockNotifyChanges();
			}
		}
		
		internal bool CheckChangesAtSelectionChanged
		{
			get { return this.selectionChanged; }
			set { this.selectionChanged = value; }
		}

		internal bool IsTextOnlyBrowser
		{
			get { return this.isTextOnly; }
			set { this.isTextOnly = value; }
		}

		internal void RegisterElementActions()
		{
			// The handler and its four subscriptions are created only once and reused across
			// documents; each call connects it to the current htmlDocument.
			if (documentHandler == null)
			{
				documentHandler = new C1.Win.XmlEditor.Internal.HTML.EventReceiverHTMLDocument();

				documentHandler.OnPropertyChange += new C1.Win.XmlEditor.Internal.HTML.EventReceiverHTMLDocument.OnDocumentEventHandler(OnPropertyChange);
				documentHandler.OnBeforeCut += new C1.Win.XmlEditor.Internal.HTML.EventReceiverHTMLDocument.OnDocumentEventHandler(OnBeforeCut);
				documentHandler.OnBeforeCopy += new C1.Win.XmlEditor.Internal.HTML.EventReceiverHTMLDocument.OnDocumentEventHandler(OnBeforeCopy);
				documentHandler.OnBeforePaste += new C1.Win.XmlEditor.Internal.HTML.EventReceiverHTMLDocument.OnDocumentEventHandler(OnBeforePaste);
			}
			
			documentHandler.Connect(htmlDocument);
		}

		internal void UnregisterElementActions()
		{
			if (documentHandler != null)
				documentHandler.Disconnect();
		}

		/// <param name="element"></param>
		internal void AddElementEventHandler(C1.Win.XmlEditor.Internal.HTML.IHTMLElement element)
		{
			AddElementEventHandler(element, false);
		}
		
		/// <param name="element"></param>
		/// <param name="withChildren"></param>
		internal void AddElementEventHandler(C1.Win.XmlEditor.Internal.HTML.IHTMLElement element, bool withChildren)
		{
			// Needs RegisterElementActions to have run first, since documentHandler is created
			// there.
			this.documentHandler.Add(element);

			if (withChildren)
			{
				// The all collection holds every descendant, not only direct children, so the
				// whole subtree is registered. Each child wrapper is released after use.
				C1.Win.XmlEditor.Internal.HTML.IHTMLElementCollection children = element.all as C1.Win.XmlEditor.Internal.HTML.IHTMLElementCollection;
				foreach (C1.Win.XmlEditor.Internal.HTML.IHTMLElement child in children)
				{
					this.documentHandler.Add(child);

					Common.ReleaseComObject(child);
				}
			}
		}

		/// <param name="element"></param>
		internal void RemoveElementEventHandler(C1.Win.XmlEditor.Internal.HTML.IHTMLElement element)
		{
			RemoveElementEventHandler(element, false);
		}
		
		/// <param name="element"></param>
		/// <param name="withChildren"></param>
		internal void RemoveElementEventHandler(C1.Win.XmlEditor.Internal.HTML.IHTMLElement element, bool withChildren)
		{
			this.documentHandler.DisconnectElement(element);

			if (withChildren)
			{
				// Same traversal as in AddElementEventHandler, disconnecting the whole subtree.
				C1.Win.XmlEditor.Internal.HTML.IHTMLElementCollection children = element.all as C1.Win.XmlEditor.Internal.HTML.IHTMLElementCollection;
				foreach (C1.Win.XmlEditor.Internal.HTML.IHTMLElement child in children)
				{
					this.documentHandler.DisconnectElement(child);

					Common.ReleaseComObject(child);
				}
			}
		}
		
		/// <param name="commandName"></param>
		internal bool CommandEnabled(string commandName)
		{
			if (htmlDocument != null)
			{
				// Keeps the before-cut/copy/paste handlers from treating this query as a user
				// action; the finally block clears the flag on every path, and any query failure
				// counts as disabled.
				manuallyExec = true;
				try
				{
					return htmlDocument.queryCommandEnabled(commandName);
				}
				catch
				{
					return false;
				}
				finally
				{
					manuallyExec = false;
				}
			}
            return false;
		}
		
		internal void RaiseOnDocumentContentReloaded()
		{
			if (OnDocumentContentReloaded != null)
				OnDocumentContentReloaded(this, System.EventArgs.Empty);
		}

		/// <param name="pointer1"></param>
		/// <param name="pointer2"></param>
		internal void RaiseOnNotifyExternalChange(C1.Win.XmlEditor.Internal.HTML.IMarkupPointer pointer1, C1.Win.XmlEditor.Internal.HTML.IMarkupPointer pointer2)
		{
			if (OnNotifyExternalChange != null)
				OnNotifyExternalChange(this, new NotifyChangeEventArgs(pointer1, pointer2));
		}
		
		internal object GetActiveXBrowser()
		{
			return this.axWebBrowser1.GetOcx();
		}

		internal bool SetFocusAfterLoading
		{
			get { return this.setFocusAfterLoading; }
			set { this.setFocusAfterLoading = value; }
		}
		
		/// <param name="command"></param>
		internal void ExecuteCommand(string command)
		{
			if(htmlDocument != null)
			{
				// Both paste forms call OnBeforePaste directly; manuallyExec is false here, so the
				// paste is recorded in insertedInHeader for the next notification.
				if(command == "PasteAsText") 
				{
					string text = System.Windows.Forms.Clipboard.GetText();

					if (text != null)
					{
						OnBeforePaste(null);
						Common.ExecuteCommand(htmlDocument, C1.Win.XmlEditor.Internal.HTML.MSHTML_COMMAND_IDS.IDM_PASTE, text);
					}
				}
				else if (command == "Paste")
				{
					OnBeforePaste(null);
					Common.ExecuteCommand(htmlDocument, C1.Win.XmlEditor.Internal.HTML.MSHTML_COMMAND_IDS.IDM_PASTE, null);
				}
				else
				{
					// Calling the before-handlers directly sets clipboardSet, so the clipboard
					// update that follows is treated as this control's own.
					if (command == "Cut")
					{
						OnBeforeCut(null);
					}
					else if (command == "Copy")
					{
						OnBeforeCopy(null);
					}

					htmlDocument.execCommand(command, false, null);
				}
			}
		}

		/// <param name="e"></param>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);
			// Under Mono user32 has no clipboard viewer chain. Its throw here, while the handle is
			// made, would leave every later message box of the host answered Cancel unseen.
			try
			{
				// Joins the clipboard viewer chain so that WM_DRAWCLIPBOARD reaches WndProc; the
				// returned handle is the next viewer.
				clipboadViewerChain = Internal.HTML.WinApis.SetClipboardViewer(this.Handle);
			}
			catch (System.EntryPointNotFoundException)
			{
			}
		}

		/// <param name="e"></param>
		protected override void OnHandleDestroyed(System.EventArgs e)
		{
			// Leaves the viewer chain before the handle goes away, linking this window's successor
			// into its place.
			Internal.HTML.WinApis.ChangeClipboardChain(this.Handle, clipboadViewerChain);
			base.OnHandleDestroyed(e);
		}

		/// <param name="m"></param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				//WM_DRAWCLIPBOARD  0x0308
				case C1.Win.Util.WinAPI.WM_DRAWCLIPBOARD:	
					// Example: after Copy, clipboardSet is true, so clipboardChanged becomes false
					// and OnClipboardChanged is raised; a copy made outside leaves
					// clipboardChanged true and raises nothing here.
					clipboardChanged = !clipboardSet; 
					clipboardSet = false;

					if (!clipboardChanged && OnClipboardChanged != null)
						OnClipboardChanged(this, System.EventArgs.Empty);

					// The message is forwarded so the other viewers in the chain still see the
					// update.
					Internal.HTML.WinApis.SendMessage(clipboadViewerChain, m.Msg, m.WParam, m.LParam);
					break;
				//WM_CHANGECBCHAIN = 0x030D
				case C1.Win.Util.WinAPI.WM_CHANGECBCHAIN:	
					// If the window leaving the chain is our successor, its own successor in
					// LParam becomes the next viewer; otherwise the message is passed along the
					// chain.
					if (m.WParam == clipboadViewerChain)
					{
						clipboadViewerChain = m.LParam;
					}
					else
					{
						Internal.HTML.WinApis.SendMessage(clipboadViewerChain, m.Msg, m.WParam, m.LParam);
					}
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Markup registrations and the event advise are released before the COM references
			// they depend on, and release failures are ignored.
			this.DetachEvents();
			this.CloseSite();
			try
			{
				if(this.dropTarget != null)
					Internal.Common.ReleaseComObject(this.dropTarget);
				if(this.htmlDocument != null)
					Internal.Common.ReleaseComObject(this.htmlDocument);
			}
			catch
			{}

			if( disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		void InternalInit()
		{
			if (this.internalUserMode)
				return;

			try
			{
				C1.Win.XmlEditor.Internal.HTML.IOleObject oleObject = axWebBrowser1.GetOcx() as C1.Win.XmlEditor.Internal.HTML.IOleObject;
				// The browser is sited with this object, so it can query the host interfaces and
				// dispid properties implemented below.
				oleObject.SetClientSite(this);
				
				axWebBrowser1.Navigate("about:blank");
				// Waits, pumping messages, until the blank page finishes loading so that a
				// document exists to connect to.
				while (this.axWebBrowser1.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE)
				{
					System.Threading.Thread.Sleep(1);
					System.Windows.Forms.Application.DoEvents();
				}

				Connect();

				// Set only after Connect; while it is false, FirstDocumentCompleteRaise ignores
				// the ready-state events raised by the blank page.
				this.internalUserMode = true;
			}
			catch
			{}
		}

		void FirstDocumentCompleteRaise()
		{
			if (!this.internalUserMode)
				return;

			if (this.domReady)
				return;

			if (this.axWebBrowser1.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE)
			{
				// The previous document's wrapper is released before the reference is replaced.
				if (this.htmlDocument != null)
					Common.ReleaseComObject(this.htmlDocument);
				htmlDocument = this.axWebBrowser1.Document as C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2;
				// Both the browser and the document must report complete; otherwise the method
				// waits for the next ready-state event.
				if (htmlDocument.readyState == "complete")
				{
					domReady = true;

					TryConnectToAdvise();

					// stylesheets needs to be added after successful navigation
					SetStylesheet(Const.IDs.RuntimeStyleID, runtimeStyle);
					SetStylesheet(Const.IDs.CustomSelectionStyleID, customSelectionCSS);

                    if (setFocusAfterLoading)
                    {
                        System.Windows.Forms.Form frm = this.FindForm();
                        // Records whether the form had focus, so that if focusing the document
                        // takes focus away from the form, the form is brought to the front.
                        bool activated = frm != null && frm.ContainsFocus;
                        Common.SetSelection(Document, 0, 0);
						//set focus to document
						(Document.body as C1.Win.XmlEditor.Internal.HTML.IHTMLElement2).focus();
						if(activated && !frm.ContainsFocus) 
							frm.BringToFront();
                    }

					// Raised last, after markup services, stylesheets and focus are set up for the
					// new document.
					if (OnDocumentLoaded != null)
						OnDocumentLoaded(this, System.EventArgs.Empty);
				}
			}
		}

		public void ExecClick()
		{
			this.OnClick(System.EventArgs.Empty);
		}

		void TryConnectToAdvise()
		{
			// The markup pointers must exist before the element handlers are connected and before
			// the change sink can report a dirty range.
			InitMarkupServices();
			RegisterElementActions();

			// Listeners receive null event args here, marking the initial selection of a freshly
			// loaded document.
			if(OnSelectionChanged != null)
				OnSelectionChanged(this, null);
		}

		void Connect()
		{
			System.Guid guid = new System.Guid("3050f613-98b5-11cf-bb82-00aa00bdce0b");
			// This object is advised on the connection point identified by this GUID; the cookie
			// in advise is later passed to CloseSite.
			System.Runtime.InteropServices.ComTypes.IConnectionPointContainer container = this.axWebBrowser1.Document as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
			
			System.Runtime.InteropServices.ComTypes.IConnectionPoint cp;

			container.FindConnectionPoint(ref guid, out cp);
			
			cp.Advise(this, out this.advise);
		}

		void InitMarkupServices()
		{
			this.markupServices = this.htmlDocument as C1.Win.XmlEditor.Internal.HTML.IMarkupServices;

			this.markupServices.CreateMarkupPointer(out dirtyBegin);
			this.markupServices.CreateMarkupPointer(out dirtyEnd);
			// The dirty-range interface is obtained by QueryInterface, and this object is
			// registered as the change sink, which makes the browser call Notify after edits.
			this.markupContainer = Common.QueryInterface(this.htmlDocument, typeof(C1.Win.XmlEditor.Internal.HTML.IMarkupContainer2).GUID) as C1.Win.XmlEditor.Internal.HTML.IMarkupContainer2;
			this.markupContainer.RegisterForDirtyRange(this, out documentEvents);
		}

		/// <param name="pEvtObj"></param>
		void OnPropertyChange(C1.Win.XmlEditor.Internal.HTML.IHTMLEventObj pEvtObj)
		{
			// Property changes are ignored before the document is ready and while notifications
			// are locked.
			if (!domReady || notifyChangesLocked)
				return;

			if (OnNotifyChange != null)
			{
				C1.Win.XmlEditor.Internal.HTML.IHTMLEventObj2 evt = pEvtObj as Internal.HTML.IHTMLEventObj2;
				OnNotifyChange(this, new NotifyChangeEventArgs(pEvtObj.SrcElement, evt.propertyName));
			}
			// During undo or redo, OnChanged is held back; EndUndoRedoAction raises it once.
			if (!undoRedoActionInProgress && OnChanged != null)
				OnChanged(this, new DocumentChangedEventArgs(false));
		}

		/// <param name="pEvtObj"></param>
		void OnBeforeCut(C1.Win.XmlEditor.Internal.HTML.IHTMLEventObj pEvtObj)
		{
			// Only user-initiated cuts are recorded, not events triggered by this control's own
			// command queries.
			if (manuallyExec)
				return;
			
			clipboardSet = true;
		}

		/// <param name="pEvtObj"></param>
		void OnBeforeCopy(C1.Win.XmlEditor.Internal.HTML.IHTMLEventObj pEvtObj)
		{
			if (manuallyExec)
				return;

			clipboardSet = true;
		}

		/// <param name="pEvtObj"></param>
		void OnBeforePaste(C1.Win.XmlEditor.Internal.HTML.IHTMLEventObj pEvtObj)
		{
			if (manuallyExec)
				return;

			// Only user-initiated pastes are flagged; the flag travels with the next notification
			// and is then cleared.
			insertedInHeader = true;
		}
		
		void DetachEvents()
		{
			if(dirtyBegin != null)
			{
				Internal.Common.ReleaseComObject(dirtyBegin);
				dirtyBegin = null;
			}

			if(dirtyEnd != null)
			{
				Internal.Common.ReleaseComObject(dirtyEnd);
				dirtyEnd = null;
			}

			if (this.markupContainer != null)
			{
				if (this.documentEvents != 0)
				{
					try
					{
						this.markupContainer.UnRegisterForDirtyRange(this.documentEvents);
						this.documentEvents = 0;
					}
					catch
					{}
				}

				Internal.Common.ReleaseComObject(this.markupContainer);
				this.markupContainer = null;
			}

			// markupServices is only a cast of htmlDocument, so it is dropped here and not
			// released; htmlDocument itself is released in Dispose.
			if (this.markupServices != null)
				this.markupServices = null;
		}

		void CloseSite()
		{
			try
			{
				if (this.htmlDocument != null && this.advise != 0)
				{
					C1.Win.XmlEditor.Internal.HTML.IOleObject cp = this.htmlDocument as C1.Win.XmlEditor.Internal.HTML.IOleObject;
					// Unadvise is attempted only when a cookie exists; advise is reset to zero
					// even if the call throws.
					cp.Unadvise((uint)this.advise);
					this.advise = 0;
				}
			}
			catch
			{
				this.advise = 0;
			}
		}
		
		void SetPicturesMode()
		{
			// A mode value not listed here leaves DLMode as it was.
			switch (picturesMode)
			{
				case D2HWebBrowserModes.Default:
					DLMode = 0;
					break;
				case D2HWebBrowserModes.DownloadOnly:
					// DLCTL_NO_SCRIPTS | DLCTL_NO_JAVA | DLCTL_NO_RUNACTIVEXCTLS | DLCTL_NO_DLACTIVEXCTLS | DLCTL_DOWNLOADONLY
					DLMode = 0x0F80;
					break;
				case D2HWebBrowserModes.ShowImages:
					// DLCTL_DLIMAGES
					DLMode = 0x10;
					break;
				case D2HWebBrowserModes.ShowAllMedia:
					// DLCTL_DLIMAGES | DLCTL_VIDEOS | DLCTL_BGSOUNDS
					DLMode = 0x70;
					break;
			}
		}
		
		bool TryToGetSelectionChangeInformation()
		{
			// Reading the dirty range also clears it, so a later Notify sees only changes made
			// after this call.
			this.markupContainer.GetAndClearDirtyRange(this.documentEvents, this.dirtyBegin, this.dirtyEnd);

			bool ps = false;

			this.dirtyBegin.IsPositioned(out ps);

			bool rt = false;
			this.dirtyEnd.IsPositioned(out rt);

			// Reports a change only when both pointers were placed, meaning there is a dirty
			// range.
			if (ps)
				return rt;

			return false;
		}

		void DoRaiseNotifyEvent()
		{
			// Re-entry is cut off while notifications are locked, including calls reached from
			// handlers run below.
			if (notifyChangesLocked)
				return;
				
			try
			{
				notifyChangesLocked = true;
				// Example: a Notify arriving during the DoEvents below runs nested with holdEvents
				// at 2; after its decrement the count is 1, so only the outer call, back at 0,
				// raises OnChanged.
				this.holdEvents++;

				if (OnNotifyChange != null)
				{
					CaretInfo caretInformation = null;

					bool markUndoUnit = false;
					try
					{
						caretInformation = new CaretInfo(this.htmlDocument, restoreCaretAfterRaiseNotifyEvent);

						// The dirty-range registration is dropped while handlers run, so their own
						// edits and the element selection are not reported back as new changes.
						this.markupContainer.UnRegisterForDirtyRange(this.documentEvents);

						if (!undoRedoActionInProgress)
						{
							// Outside undo or redo, the edits made by OnNotifyChange handlers are
							// grouped into one undo unit, closed in the finally block.
							this.markupServices.BeginUndoUnit(Internal.Const.MSHTMLSpecialActions.Action);
							markUndoUnit = true;
						}

						if (this.shouldSelectElement)
						{
							this.shouldSelectElement = false;
							Internal.HTML.IHTMLElement selectEl = Internal.Common.GetElementByPointers(this.htmlDocument, this.dirtyBegin, this.dirtyEnd);
							if(selectEl != null)
							{
								Common.SelectHtmlElement(selectEl);
								Internal.Common.ReleaseComObject(selectEl);
							}
						}

						// The dirty pointers describe the changed range; clipboard and paste flags
						// are cleared only after handlers have seen them.
						OnNotifyChange(this, new NotifyChangeEventArgs(caretInformation, this.dirtyBegin, this.dirtyEnd, !undoRedoActionInProgress, this.sourceActionChangeDescription, this.clipboardChanged, this.insertedInHeader));
						this.clipboardChanged = false;
						this.insertedInHeader = false;
					}
					finally
					{
						try
						{
							if (markUndoUnit)
								this.markupServices.EndUndoUnit();

							// Re-registering yields a new cookie; failures here are ignored so the
							// lock below is still released.
							this.markupContainer.RegisterForDirtyRange(this, out this.documentEvents);

						}
						catch
						{}

						notifyChangesLocked = false;

						if (caretInformation != null)
						{
							// The caret captured before the handlers ran is put back only when
							// RestoreCaretAfterNotify is set.
							if (restoreCaretAfterRaiseNotifyEvent)
								caretInformation.RestoreCaret();

							caretInformation.Dispose();
						}
					}
				}

				else
					notifyChangesLocked = false;

				System.Windows.Forms.Application.DoEvents();

				// The wait lasts only while both the browser and the document report incomplete;
				// either one being complete ends it.
				while (this.axWebBrowser1.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE && this.htmlDocument.readyState != "complete")
				{
					System.Threading.Thread.Sleep(1);
					System.Windows.Forms.Application.DoEvents();
				}
			}
			finally
			{
				this.holdEvents--;
			}

			// One OnChanged for the outermost call, skipped during undo or redo.
			if (!undoRedoActionInProgress && this.holdEvents ==  0 && OnChanged != null)
				OnChanged(this, new DocumentChangedEventArgs(this.sourceActionChangeDescription != null));
		}

		// IDispatch
		[System.Runtime.InteropServices.DispId(-5512)]
		public int Idispatch_Invoke_Handler_DL_Control()
		{
			// Returns the flags chosen by SetPicturesMode.
			return DLMode;
		}
	
		// IDispatch
		[System.Runtime.InteropServices.DispId(-709)]
		public bool Idispatch_Invoke_Handler_Usermode()
		{
			// Reports the inverse of Edit, so an editable control returns false.
			return !editable;
		}

		// OleClient interface ------------------------------------------

		int Internal.HTML.IOleClientSite.SaveObject()
		{
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IOleClientSite.GetMoniker(uint dwAssign, uint dwWhichMoniker, out System.Runtime.InteropServices.ComTypes.IMoniker ppmk)
		{
			ppmk = null;
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IOleClientSite.GetContainer(out Internal.HTML.IOleContainer ppContainer)
		{
			ppContainer = null;
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IOleClientSite.ShowObject()
		{
			// ShowObject is the only client-site call answered with success; the others report not
			// implemented.
			return HRESULT.S_OK;
		}

		int Internal.HTML.IOleClientSite.OnShowWindow(bool fShow)
		{
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IOleClientSite.RequestNewObjectLayout()
		{
			return HRESULT.E_NOTIMPL;
		}

		// UIHandler Interface -----------------------------------------

		int Internal.HTML.IDocHostUIHandler.ShowContextMenu(uint dwID, ref Internal.HTML.tagPOINT pt, object pcmdtReserved, object pdispReserved)
		{
			try
			{
				// Returning S_OK tells the browser the host handled the menu, so its own context
				// menu is not shown; errors from handlers are swallowed.
				if (OnShowContextMenu != null)
					OnShowContextMenu(this, System.EventArgs.Empty);
			}
			catch
			{}

			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.GetHostInfo(ref Internal.HTML.DOCHOSTUIINFO info)
		{
			// DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE | DOCHOSTUIFLAG_NO3DOUTERBORDER
			info.dwFlags = 0x200010;
			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.ShowUI(int dwID, C1.Win.XmlEditor.Internal.HTML.IOleInPlaceActiveObject activeObject, Internal.HTML.IOleCommandTarget commandTarget, Internal.HTML.IOleInPlaceFrame frame, Internal.HTML.IOleInPlaceUIWindow doc)
		{
			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.HideUI()
		{
			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.UpdateUI()
		{
			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.EnableModeless(bool fEnable)
		{
			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.OnDocWindowActivate(bool fActivate)
		{
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IDocHostUIHandler.OnFrameWindowActivate(bool fActivate)
		{
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IDocHostUIHandler.ResizeBorder(ref Internal.HTML.tagRECT rect, Internal.HTML.IOleInPlaceUIWindow doc, bool fFrameWindow)
		{
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IDocHostUIHandler.TranslateAccelerator(ref Internal.HTML.tagMSG msg, ref System.Guid group, uint nCmdID)
		{
			// S_FALSE leaves key handling to the browser.
			return HRESULT.S_FALSE;
		}

		int Internal.HTML.IDocHostUIHandler.GetOptionKeyPath(out string pbstrKey, uint dw)
		{
			// When SuppressAccessibility is set, a fixed key path is returned instead of null.
			pbstrKey = (this.suppressAccessibilityTree ? "_D2H_NonExistentKey" : null);

			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.GetDropTarget(Internal.HTML.IDropTarget pDropTarget, out Internal.HTML.IDropTarget ppDropTarget)
		{
			if (this.dropTarget != null) 
				Common.ReleaseComObject(this.dropTarget);
			// The browser's target is kept and this object is returned in its place, so every drag
			// callback passes through the IDropTarget methods below.
			this.dropTarget = pDropTarget;
			ppDropTarget = this;
			return HRESULT.S_OK;
		}

		int Internal.HTML.IDocHostUIHandler.GetExternal(out object ppDispatch)
		{
			ppDispatch = null;
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IDocHostUIHandler.TranslateUrl(uint dwTranslate, string strURLIn, out string pstrURLOut)
		{
			pstrURLOut = null;
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IDocHostUIHandler.FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDO, out System.Runtime.InteropServices.ComTypes.IDataObject ppDORet)
		{
			ppDORet = null;
			return HRESULT.E_NOTIMPL;
		}

		int Internal.HTML.IDropTarget.DragEnter(System.Runtime.InteropServices.ComTypes.IDataObject pDataObj, uint grfKeyState, Internal.HTML.tagPOINT pt, ref uint pdwEffect)
		{
			// With AllowDrop false the drag is refused with no effect and a failure code.
			if (!allowDrop)
			{
				pdwEffect = 0;
				return HRESULT.E_FAIL;
			}

			// A drag that started inside this document sets insertingElement, so it does not count
			// as a clipboard change; any other drag does. The flag is then consumed.
			this.clipboardChanged = !this.insertingElement;
			
			this.insertingElement = false;
			bool cf_html = false;
			// The dropped data is converted by text-only or standard mode; if no object results,
			// the drag is refused.
			this.dataObject = Common.GetHTMLDataObject(pDataObj, this.isTextOnly ? Internal.HTMLDataObjectMode.Text : Internal.HTMLDataObjectMode.Standard, out cf_html);

			if (this.dataObject != null)
			{
				return dropTarget.DragEnter(this.dataObject, grfKeyState, pt, ref pdwEffect);
			}

			pdwEffect = 0;
			return HRESULT.E_FAIL;
		}

		int Internal.HTML.IDropTarget.DragOver(uint grfKeyState, Internal.HTML.tagPOINT pt, ref uint pdwEffect)
		{
			// Assumes DragEnter has already stored the browser's drop target.
			return dropTarget.DragOver(grfKeyState, pt, ref pdwEffect);
		}

		int Internal.HTML.IDropTarget.DragLeave()
		{
			return dropTarget.DragLeave();
		}

		int Internal.HTML.IDropTarget.Drop(System.Runtime.InteropServices.ComTypes.IDataObject pDataObj, uint grfKeyState, Internal.HTML.tagPOINT pt, ref uint pdwEffect)
		{
			if (this.OnBeforeDrop != null)
			{
				try
				{
					// A handler can cancel the drop and choose the effect returned; exceptions
					// from handlers are swallowed and the normal drop goes ahead.
					NotifyDropEventArgs ea = new NotifyDropEventArgs(this.dataObject, this.dropTarget, grfKeyState, pt, pdwEffect);
					this.OnBeforeDrop(this, ea);
					if (ea.Canceled)
					{
						pdwEffect = ea.PdwEffect;
						return HRESULT.S_OK;
					}
				}
				catch
				{}
			}

			// The converted object from DragEnter is dropped, not the pDataObj passed to this
			// call.
			return dropTarget.Drop(this.dataObject, grfKeyState, pt, ref pdwEffect);
		}


		// IHTMLChangeSink Interface ----------------------------

		void Internal.HTML.IHTMLChangeSink.Notify()
		{
			// Called by the markup container after edits; the dirty range is read into the
			// pointers before the notification uses them.
			this.markupContainer.GetAndClearDirtyRange(this.documentEvents, this.dirtyBegin, this.dirtyEnd);
			DoRaiseNotifyEvent();
		}

		// HTMLDocumentEvents2 Interface ------------------------

		bool Internal.HTML.HTMLDocumentEvents2.onhelp(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			// The handlers returning true let the browser carry on with its default behaviour.
			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.onclick(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.ondblclick(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		void Internal.HTML.HTMLDocumentEvents2.onkeydown(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onkeyup(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		bool Internal.HTML.HTMLDocumentEvents2.onkeypress(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		void Internal.HTML.HTMLDocumentEvents2.onmousedown(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onmousemove(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onmouseup(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onmouseout(Internal.HTML.IHTMLEventObj pEvtObj)
		{
            // A null target element means the pointer left the document, so the control's
            // MouseLeave is raised.
            if (pEvtObj != null && pEvtObj.ToElement == null)
            {
                this.OnMouseLeave(System.EventArgs.Empty);
            }
		}

		void Internal.HTML.HTMLDocumentEvents2.onmouseover(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onreadystatechange(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			// Every ready-state change is forwarded; FirstDocumentCompleteRaise acts only once per
			// load.
			FirstDocumentCompleteRaise();
		}

		bool Internal.HTML.HTMLDocumentEvents2.onbeforeupdate(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		void Internal.HTML.HTMLDocumentEvents2.onafterupdate(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		bool Internal.HTML.HTMLDocumentEvents2.onrowexit(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		void Internal.HTML.HTMLDocumentEvents2.onrowenter(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		bool Internal.HTML.HTMLDocumentEvents2.ondragstart(Internal.HTML.IHTMLEventObj pEvtObj)
		{
            // Marks the drag as internal for the next DragEnter.
            this.insertingElement = true;

			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.onselectstart(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.onerrorupdate(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.oncontextmenu(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.onstop(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		void Internal.HTML.HTMLDocumentEvents2.onrowsdelete(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onrowsinserted(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.oncellchange(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onpropertychange(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.ondatasetchanged(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.ondataavailable(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.ondatasetcomplete(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onbeforeeditfocus(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.onselectionchange(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			// Selection events caused by notification handling, undo or redo are ignored.
			if (notifyChangesLocked || undoRedoActionInProgress || holdEvents > 0)
				return;

			if (this.axWebBrowser1.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE && this.htmlDocument.readyState == "complete")
			{
				// When change checking is on and a dirty range exists, the selection change is
				// treated as a content change; otherwise only OnSelectionChanged is raised.
				if (this.selectionChanged && TryToGetSelectionChangeInformation())
				{
					DoRaiseNotifyEvent();
				}
				else
				{
					if (OnSelectionChanged != null)
						OnSelectionChanged(this, new HTMLEventArgs(pEvtObj));
				}
			}
		}

		bool Internal.HTML.HTMLDocumentEvents2.oncontrolselect(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.onmousewheel(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		void Internal.HTML.HTMLDocumentEvents2.onfocusin(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			// Backs the Focused property and raises OnFocusIn.
			isFocused = true;

			if (this.OnFocusIn != null)
				OnFocusIn(this, System.EventArgs.Empty);
		}


		void Internal.HTML.HTMLDocumentEvents2.onfocusout(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			// Clears the state read by Focused and raises OnFocusOut.
			isFocused = false;
			
			if (this.OnFocusOut != null)
				OnFocusOut(this, System.EventArgs.Empty);
		}

		void Internal.HTML.HTMLDocumentEvents2.onactivate(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		void Internal.HTML.HTMLDocumentEvents2.ondeactivate(Internal.HTML.IHTMLEventObj pEvtObj)
		{
		}

		bool Internal.HTML.HTMLDocumentEvents2.onbeforeactivate(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}

		bool Internal.HTML.HTMLDocumentEvents2.onbeforedeactivate(Internal.HTML.IHTMLEventObj pEvtObj)
		{
			return true;
		}


		// IHTMLEditHost Interface ------------------------

		int Internal.HTML.IHTMLEditHost.SnapRect(Internal.HTML.IHTMLElement pIElement, ref Internal.HTML.tagRECT prcNew, int eHandle)
		{
			try
			{
				// Example: a rectangle from Left 10 to Right 110 writes width 100. Tables receive
				// only a width attribute.
				pIElement.setAttribute("width", (prcNew.Right - prcNew.Left), 0);
				if (!(pIElement is C1.Win.XmlEditor.Internal.HTML.IHTMLTable))
					pIElement.setAttribute("height", (prcNew.Bottom - prcNew.Top), 0);

				if (pIElement.tagName.ToLower() == "object")
				{
					//size resetting
					pIElement.style.removeAttribute("width", 0);
					pIElement.style.removeAttribute("height", 0);
					pIElement.outerHTML = pIElement.outerHTML;
					this.shouldSelectElement = true;
				}
			}
			catch
			{
				// Any failure is reported as S_FALSE instead of propagating into the browser.
				return HRESULT.S_FALSE;
			}

			return HRESULT.S_OK;
		}

		int Internal.HTML.IServiceProvider.QueryService(ref System.Guid sid, ref System.Guid iid, out System.IntPtr service)
		{
			
			// Only the edit host service, asked for with the matching interface id, is provided,
			// which makes the browser call SnapRect on resizes; any other request gets
			// E_NOINTERFACE.
			if (sid == Internal.HTML.Iid_Clsids.SID_SHTMLEditHost && iid == Internal.HTML.Iid_Clsids.IID_IHTMLEditHost)
			{
				service = System.Runtime.InteropServices.Marshal.GetComInterfaceForObject(this, typeof(C1.Win.XmlEditor.Internal.HTML.IHTMLEditHost));
			}
			else
			{
				service = System.IntPtr.Zero;
			}
			if (service != System.IntPtr.Zero)
				return HRESULT.S_OK;

			return HRESULT.E_NOINTERFACE;
		}

		#region ControlDesigner

		/// <summary>
		/// Creates the browser control, fills the whole user control with it and restores its saved
		/// state from the resources.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C1WebBrowserBase));
			this.axWebBrowser1 = new AxWebBrowser();
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).BeginInit();
			this.SuspendLayout();
			// 
			// axWebBrowser1
			// 
			this.axWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser1.Enabled = true;
			this.axWebBrowser1.Location = new System.Drawing.Point(0, 0);
			this.axWebBrowser1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_browser.OcxState")));
			this.axWebBrowser1.Size = new System.Drawing.Size(150, 150);
			this.axWebBrowser1.TabIndex = 0;
			// 
			// D2HWebBrowser
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axWebBrowser1);
            this.Name = "D2HWebBrowser";
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Keeps the caret as a character offset from the start of the body, taken before an undo
		/// or redo and applied afterwards.
		/// </summary>
		private class UndoRedoCursorKeeper : System.IDisposable
		{
			C1.Win.XmlEditor.Internal.HTML.IMarkupPointer begin;
			C1.Win.XmlEditor.Internal.HTML.IMarkupPointer end;
			/// <summary>
			/// Stays -1 when nothing was stored, which makes RestoreCursor do nothing.
			/// </summary>
			int offset = -1;
			C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2 htmlDocument;

			/// <param name="htmlDocument"></param>
			public UndoRedoCursorKeeper(C1.Win.XmlEditor.Internal.HTML.IHTMLDocument2 htmlDocument)
			{
				this.htmlDocument = htmlDocument;
			}

			public void StoreCursor()
			{
				//stores the beginning of the selection
				if (htmlDocument == null)
					return;
				C1.Win.XmlEditor.Internal.HTML.IHTMLSelectionObject selection = htmlDocument.selection as C1.Win.XmlEditor.Internal.HTML.IHTMLSelectionObject;
				if (selection == null)
					return;

				try
				{
					object range = selection.CreateRange();
					if (range is Internal.HTML.ISegmentList)
					{
						C1.Win.XmlEditor.Internal.HTML.IMarkupServices htmlServices = this.htmlDocument as C1.Win.XmlEditor.Internal.HTML.IMarkupServices;
						htmlServices.CreateMarkupPointer(out begin);
						htmlServices.CreateMarkupPointer(out end);

						Internal.HTML.ISegmentList segmentList = range as Internal.HTML.ISegmentList;

						Internal.HTML.ISegmentListIterator iter;
						// Only the first segment of the selection is used, with both pointers set
						// to cling before the body range is moved onto them.
						segmentList.CreateIterator(out iter);
						iter.First();
						Internal.HTML.ISegment segment;
						iter.Current(out segment);
						segment.GetPointers(begin, end);

						begin.SetCling(true);
						end.SetCling(true);

						C1.Win.XmlEditor.Internal.HTML.IHTMLBodyElement bodyElement = this.htmlDocument.body as C1.Win.XmlEditor.Internal.HTML.IHTMLBodyElement;
						C1.Win.XmlEditor.Internal.HTML.IHTMLTxtRange bodyRange = bodyElement.createTextRange();
						htmlServices.MoveRangeToPointers(begin, end, bodyRange);
						C1.Win.XmlEditor.Internal.HTML.IHTMLTxtRange duplicateBodyRange = bodyRange.duplicate();

						// Moving the start back as far as possible returns the negative number of
						// characters moved. Example: a caret 5 characters into the body gives -5,
						// so offset is 5, and moving forward 5 puts the start back.
						offset = -bodyRange.moveStart("character", -int.MaxValue);
						bodyRange.moveStart("character", offset);

						C1.Win.XmlEditor.Internal.HTML.IHTMLTxtRange afterRange = duplicateBodyRange.duplicate();
						int after1 = afterRange.moveEnd("character", int.MaxValue);
						int after2 = afterRange.moveEnd("character", -after1);

						// If the start now lies before the original start and the after-range
						// moved back by 0, the offset is raised by one; if it lies after and
						// offset is positive, it is lowered by one.
						int ret = bodyRange.compareEndPoints("StartToStart", duplicateBodyRange);
						if (ret == -1 && after2 == 0)
						{
							offset++;

						}
						else if (ret == 1 && offset > 0)
						{
							offset--;
						}

						Common.ReleaseComObject(bodyElement);
						Common.ReleaseComObject(bodyRange);
						Common.ReleaseComObject(duplicateBodyRange);
						Common.ReleaseComObject(afterRange);
						Common.ReleaseComObject(iter);
						Common.ReleaseComObject(segment);

						segmentList = null;
						htmlServices = null;
					}

					if(range != null)
						Common.ReleaseComObject(range);
				}
				catch
				{}
			}

			public void RestoreCursor()
			{
				// Nothing is restored unless an offset was stored and both pointers exist.
				if (offset < 0 || begin == null || end == null)
					return;

				bool pos1 = false;
				begin.IsPositioned(out pos1);

				bool pos2 = false;
				end.IsPositioned(out pos2);

				// The caret is restored only when neither pointer is positioned.
				if (pos1 || pos2)
					return;

				try
				{
					C1.Win.XmlEditor.Internal.HTML.IHTMLBodyElement bodyElement = this.htmlDocument.body as C1.Win.XmlEditor.Internal.HTML.IHTMLBodyElement;
					C1.Win.XmlEditor.Internal.HTML.IHTMLTxtRange bodyRange = bodyElement.createTextRange();

					// A fresh body range is moved forward by the stored offset and collapsed to an
					// insertion point, placing the caret there; any failure is ignored.
					bodyRange.moveStart("character", offset);
					bodyRange.collapse(true);
					bodyRange.select();

					Common.ReleaseComObject(bodyRange);
					Common.ReleaseComObject(bodyElement);
				}
				catch
				{}
			}

			#region IDisposable Members

			public void Dispose()
			{
				if(begin != null)
					Common.ReleaseComObject(begin);
				if(end != null)
					Common.ReleaseComObject(end);
				// The document reference is dropped but not released, since the outer control
				// still uses it.
				htmlDocument = null;
			}
			#endregion
		}
	}
}
