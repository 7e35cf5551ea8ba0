// Stand-in for the MSHTML COM interfaces (mshtml.dll) that the XHTML editor of part 003 calls.
// Plain declarations with the members the editor calls; no browser engine stands behind them, so no
// object on this machine implements the document interfaces.
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	public interface IDisplayPointer
	{
		int MoveToMarkupPointer(IMarkupPointer pPointer, IDisplayPointer pDispLineContext);
	}

	public interface IDisplayServices
	{
		int CreateDisplayPointer(out IDisplayPointer ppDispPointer);
		int GetCaret(out IHTMLCaret ppCaret);
	}

	public interface IDocHostUIHandler
	{
		int ShowContextMenu(uint dwID, ref tagPOINT pt, object pcmdtReserved, object pdispReserved);
		int GetHostInfo(ref DOCHOSTUIINFO info);
		int ShowUI(int dwID, IOleInPlaceActiveObject activeObject, IOleCommandTarget commandTarget, IOleInPlaceFrame frame, IOleInPlaceUIWindow doc);
		int HideUI();
		int UpdateUI();
		int EnableModeless(bool fEnable);
		int OnDocWindowActivate(bool fActivate);
		int OnFrameWindowActivate(bool fActivate);
		int ResizeBorder(ref tagRECT rect, IOleInPlaceUIWindow doc, bool fFrameWindow);
		int TranslateAccelerator(ref tagMSG msg, ref System.Guid group, uint nCmdID);
		int GetOptionKeyPath(out string pbstrKey, uint dw);
		int GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget);
		int GetExternal(out object ppDispatch);
		int TranslateUrl(uint dwTranslate, string strURLIn, out string pstrURLOut);
		int FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDO, out System.Runtime.InteropServices.ComTypes.IDataObject ppDORet);
	}

	public interface IDropTarget
	{
		int DragEnter(System.Runtime.InteropServices.ComTypes.IDataObject pDataObj, uint grfKeyState, tagPOINT pt, ref uint pdwEffect);
		int DragOver(uint grfKeyState, tagPOINT pt, ref uint pdwEffect);
		int DragLeave();
		int Drop(System.Runtime.InteropServices.ComTypes.IDataObject pDataObj, uint grfKeyState, tagPOINT pt, ref uint pdwEffect);
	}

	public interface IElementBehavior
	{
		void Detach();
		void Init(IElementBehaviorSite pBehaviorSite);
		void Notify(int dwEvent, IntPtr pVar);
	}

	public interface IElementBehaviorFactory
	{
		IElementBehavior FindBehavior(String bstrBehavior, String bstrBehaviorUrl, IElementBehaviorSite pSite);
	}

	public interface IElementBehaviorSite
	{
	}

	public interface IEnumOleUndoUnits
	{
		int Next(uint cElt, out IntPtr rgElt, out int pcEltFetched);
	}

	public interface IHTMLBodyElement
	{
		bool noWrap { get; set; }
		IHTMLTxtRange createTextRange();
	}

	public interface IHTMLCaret
	{
		int MoveCaretToPointerEx(IDisplayPointer pDispPointer, bool fVisible, bool fScrollIntoView, int eDir);
		int MoveMarkupPointerToCaret(IMarkupPointer pIMarkupPointer);
		int IsVisible(out bool pIsVisible);
		int Show(bool fScrollIntoView);
		int GetCaretDirection(out int peDir);
	}

	public interface IHTMLChangeSink
	{
		void Notify();
	}

	public interface IHTMLControlRange
	{
		void Select();
		void Add(IHTMLControlElement item);
	}

	public interface IHTMLCurrentStyle
	{
		object color { get; }
		object backgroundColor { get; }
		string fontFamily { get; }
		string fontStyle { get; }
		object fontWeight { get; }
		object fontSize { get; }
		string textAlign { get; }
		string textDecoration { get; }
	}

	public interface IHTMLDOMAttribute
	{
		string nodeName { get; }
		object nodeValue { get; set; }
		bool specified { get; }
	}

	public interface IHTMLDOMNode
	{
		int nodeType { get; }
		IHTMLDOMNode parentNode { get; }
		IHTMLDOMChildrenCollection childNodes { get; }
		IHTMLAttributeCollection attributes { get; }
		IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
		IHTMLDOMNode removeNode(bool fDeep);
		IHTMLDOMNode appendChild(IHTMLDOMNode newChild);
		object nodeValue { get; set; }
		IHTMLDOMNode previousSibling { get; }
		IHTMLDOMNode nextSibling { get; }
		bool hasChildNodes();
		IHTMLDOMNode firstChild { get; }
	}

	/// <summary>
	/// Unlike the MSHTML interop interfaces, which carry ComImport, Guid and InterfaceType
	/// attributes, this and the other declarations here have none of them, so a real mshtml COM
	/// object could not be cast to them.
	/// </summary>
	public interface IHTMLDocument2
	{
		IHTMLElementCollection all { get; }
		IHTMLElement body { get; }
		IHTMLSelectionObject selection { get; }
		string readyState { get; }
		IHTMLStyleSheetsCollection styleSheets { get; }
		string url { get; set; }
		IHTMLElement createElement(string eTag);
		IHTMLElement elementFromPoint(int x, int y);
		bool execCommand(string cmdID, bool showUI, object value);
		bool queryCommandEnabled(string cmdID);
	}

	public interface IHTMLDocument3
	{
		IHTMLElement documentElement { get; }
		IHTMLElement getElementById(string v);
		IHTMLElementCollection getElementsByName(string v);
	}

	public interface IHTMLEditDesigner
	{
		int PreHandleEvent(int inEvtDispId, IHTMLEventObj pIEventObj);
		int PostHandleEvent(int inEvtDispId, IHTMLEventObj pIEventObj);
		int TranslateAccelerator(int inEvtDispId, IHTMLEventObj pIEventObj);
		int PostEditorEventNotify(int inEvtDispId, IHTMLEventObj pIEventObj);
	}

	public interface IHTMLEditHost
	{
		int SnapRect(IHTMLElement pIElement, ref tagRECT prcNew, int eHandle);
	}

	public interface IHTMLEditServices
	{
		int AddDesigner(IHTMLEditDesigner pIDesigner);
	}

	public interface IHTMLElement
	{
		object all { get; }
		object children { get; }
		string className { get; set; }
		object document { get; }
		string id { get; set; }
		string innerHTML { get; set; }
		string innerText { get; set; }
		string outerHTML { get; set; }
		string tagName { get; }
		IHTMLStyle style { get; }
		IHTMLElement parentElement { get; }
		IHTMLElement offsetParent { get; }
		int offsetLeft { get; }
		int offsetTop { get; }
		int offsetWidth { get; }
		int offsetHeight { get; }
		object getAttribute(string strAttributeName, int lFlags);
		void setAttribute(string strAttributeName, object attributeValue, int lFlags);
		bool removeAttribute(string strAttributeName, int lFlags);
		void insertAdjacentHTML(string where, string html);
		void insertAdjacentText(string where, string text);
	}

	public interface IHTMLElement2
	{
		int addBehavior(string bstrUrl, ref object pvarFactory);
		object createControlRange();
		IHTMLCurrentStyle currentStyle { get; }
		void focus();
		IHTMLRectCollection getClientRects();
		IHTMLElementCollection getElementsByTagName(string v);
	}

	/// <summary>
	/// The MSHTML interface names these members in lower camel case, such as srcElement, altKey,
	/// cancelBubble, toElement, button, clientX and offsetY, and calls the event type type, not
	/// EventType.
	/// </summary>
	public interface IHTMLEventObj
	{
		IHTMLElement SrcElement { get; }
		bool AltKey { get; }
		bool CtrlKey { get; }
		bool ShiftKey { get; }
		bool CancelBubble { get; set; }
		IHTMLElement ToElement { get; }
		int keyCode { get; set; }
		int Button { get; }
		string EventType { get; }
		int X { get; }
		int Y { get; }
		int ClientX { get; }
		int ClientY { get; }
		int OffsetX { get; }
		int OffsetY { get; }
	}

	public interface IHTMLEventObj2
	{
		string propertyName { get; }
	}

	public interface IHTMLPaintSite
	{
		void InvalidatePainterInfo();
	}

	public interface IHTMLPainter
	{
		void Draw( int leftBounds, int topBounds, int rightBounds, int bottomBounds, int leftUpdate, int topUpdate, int rightUpdate, int bottomUpdate, int lDrawFlags, IntPtr hdc, IntPtr pvDrawObject);
		void GetPainterInfo(HTML_PAINTER_INFO pInfo);
		bool HitTestPoint(int ptx, int pty, int[] pbHit, int[] plPartID);
		void OnResize(int cx, int cy);
	}

	public interface IHTMLRect
	{
		int left { get; }
		int top { get; }
		int right { get; }
		int bottom { get; }
	}

	public interface IHTMLRectCollection : System.Collections.IEnumerable
	{
	}

	public interface IHTMLStyleSheet
	{
		string id { get; }
		string cssText { get; set; }
	}

	public interface IHTMLStyleSheetsCollection : System.Collections.IEnumerable
	{
		int length { get; }
		object item(object index);
	}

	public interface IHTMLTable
	{
		IHTMLElementCollection rows { get; }
		object caption { get; }
	}

	public interface IHTMLTableRow
	{
		int rowIndex { get; }
		IHTMLElementCollection cells { get; }
	}

	public interface IHTMLTableCell
	{
		int rowSpan { get; set; }
		int colSpan { get; set; }
		int cellIndex { get; }
	}

	public interface IHTMLTxtRange
	{
		string htmlText { get; }
		string text { get; set; }
		IHTMLElement parentElement();
		IHTMLTxtRange duplicate();
		bool inRange(IHTMLTxtRange range);
		void collapse(bool start);
		int move(string unit, int count);
		int moveStart(string unit, int count);
		int moveEnd(string unit, int count);
		void select();
		void pasteHTML(string html);
		void moveToElementText(IHTMLElement element);
		void setEndPoint(string how, IHTMLTxtRange sourceRange);
		int compareEndPoints(string how, IHTMLTxtRange sourceRange);
		bool findText(string text, int count, int flags);
	}

	public interface IHTMLTxtRangeCollection : System.Collections.IEnumerable
	{
		int length { get; }
		object item(object index);
	}

	/// <summary>
	/// In MSHTML this method is named createRange, in lower camel case.
	/// </summary>
	public interface IHTMLSelectionObject
	{
		object CreateRange();
		string type { get; }
	}

	public interface IHTMLSelectionObject2
	{
		object createRangeCollection();
	}

	public interface IHTMLStyle
	{
		string cssText { get; set; }
		object width { get; set; }
		object height { get; set; }
		string cursor { get; set; }
		void setAttribute(string strAttributeName, object attributeValue, int lFlags);
		bool removeAttribute(string strAttributeName, int lFlags);
	}

	public interface IHTMLElementCollection : System.Collections.IEnumerable
	{
		int length { get; }
		object item(object name, object index);
	}

	public interface IHTMLDOMChildrenCollection : System.Collections.IEnumerable
	{
		int length { get; }
		object item(int index);
	}

	public interface IHTMLAttributeCollection : System.Collections.IEnumerable
	{
		int length { get; }
		object item(object name);
	}

	public interface IHTMLImgElement
	{
		string src { get; set; }
	}

	public interface IHTMLInputElement
	{
		string type { get; }
	}

	public interface IHTMLScriptElement
	{
		string text { get; set; }
	}

	public interface IHTMLTitleElement
	{
		string text { get; set; }
	}

	public interface IHTMLControlElement
	{
	}

	public interface IHighlightSegment : ISegment
	{
	}

	public interface ISegment
	{
		int GetPointers(IMarkupPointer pIStart, IMarkupPointer pIEnd);
	}

	public interface ISegmentList
	{
		int CreateIterator(out ISegmentListIterator ppIIter);
	}

	public interface ISegmentListIterator
	{
		int Current(out ISegment ppISegment);
		int First();
	}

	public interface IMarkupContainer2
	{
		int RegisterForDirtyRange(IHTMLChangeSink pChangeSink, out uint pdwCookie);
		int UnRegisterForDirtyRange(uint dwCookie);
		int GetAndClearDirtyRange(uint dwCookie, IMarkupPointer pIPointerBegin, IMarkupPointer pIPointerEnd);
	}

	public interface IMarkupPointer
	{
		int IsPositioned(out bool pfPositioned);
		int SetGravity(_POINTER_GRAVITY gravity);
		int SetCling(bool fCling);
		int MoveAdjacentToElement(IHTMLElement pElement, int eAdj);
		/// <summary>
		/// The MSHTML IMarkupPointer has a single MoveAdjacentToElement taking _ELEMENT_ADJACENCY;
		/// these three overloads let calls compile with either enum or a plain int.
		/// </summary>
		int MoveAdjacentToElement(IHTMLElement pElement, ELEMENT_ADJACENCY eAdj);
		int MoveAdjacentToElement(IHTMLElement pElement, _ELEMENT_ADJACENCY eAdj);
		int MoveToPointer(IMarkupPointer pPointer);
		int Left(bool fMove, out MARKUP_CONTEXT_TYPE pContext, out IHTMLElement ppElemAdjacent, ref int pcch, out string pchText);
		int Right(bool fMove, out MARKUP_CONTEXT_TYPE pContext, out IHTMLElement ppElemAdjacent, ref int pcch, out string pchText);
		int CurrentScope(out IHTMLElement ppElemCurrent);
		int IsLeftOf(IMarkupPointer pPointerThat, out bool pfResult);
		int IsLeftOfOrEqualTo(IMarkupPointer pPointerThat, out bool pfResult);
		int IsRightOf(IMarkupPointer pPointerThat, out bool pfResult);
		int IsRightOfOrEqualTo(IMarkupPointer pPointerThat, out bool pfResult);
		int IsEqualTo(IMarkupPointer pPointerThat, out bool pfAreEqual);
	}

	public interface IMarkupServices
	{
		int CreateMarkupPointer(out IMarkupPointer ppPointer);
		int MovePointersToRange(IHTMLTxtRange pIRange, IMarkupPointer pPointerStart, IMarkupPointer pPointerFinish);
		int MoveRangeToPointers(IMarkupPointer pPointerStart, IMarkupPointer pPointerFinish, IHTMLTxtRange pIRange);
		int BeginUndoUnit(string pchTitle);
		int EndUndoUnit();
	}

	public interface IOleClientSite
	{
		int SaveObject();
		int GetMoniker(uint dwAssign, uint dwWhichMoniker, out System.Runtime.InteropServices.ComTypes.IMoniker ppmk);
		int GetContainer(out IOleContainer ppContainer);
		int ShowObject();
		int OnShowWindow(bool fShow);
		int RequestNewObjectLayout();
	}

	public interface IOleCommandTarget
	{
		int Exec(IntPtr pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut);
	}

	public interface IOleContainer
	{
	}

	public interface IOleInPlaceActiveObject
	{
	}

	public interface IOleInPlaceFrame
	{
	}

	public interface IOleInPlaceUIWindow
	{
	}

	public interface IOleObject
	{
		int SetClientSite(IOleClientSite pClientSite);
		int Unadvise(uint dwConnection);
	}

	public interface IOleUndoManager
	{
		void Enable(bool fEnable);
		IEnumOleUndoUnits EnumUndoable();
		IEnumOleUndoUnits EnumRedoable();
		void UndoTo(IOleUndoUnit pUU);
		void RedoTo(IOleUndoUnit pUU);
		string GetLastUndoDescription();
		string GetLastRedoDescription();
	}

	public interface IOleUndoUnit
	{
		void GetDescription(out string pBstr);
	}

	public interface IPersistMoniker
	{
		void Load(int fFullyAvailable, object pimkName, System.Runtime.InteropServices.ComTypes.IBindCtx pibc, uint grfMode);
	}

	public interface IServiceProvider
	{
		int QueryService(ref System.Guid sid, ref System.Guid iid, out System.IntPtr service);
	}

	public interface HTMLAnchorEvents2
	{
		void onpropertychange(IHTMLEventObj pEvtObj);
	}

	public interface HTMLAreaEvents2
	{
		void onpropertychange(IHTMLEventObj pEvtObj);
	}

	public interface HTMLButtonElementEvents2
	{
		void onpropertychange(IHTMLEventObj pEvtObj);
	}

	public interface HTMLControlElementEvents2
	{
		void onpropertychange(IHTMLEventObj pEvtObj);
	}

	public interface IHTMLDocument4
	{
		IHTMLRenderStyle createRenderStyle(string v);
	}

	public interface IHTMLRenderStyle
	{
		string textDecoration { get; set; }
		string textUnderlineStyle { get; set; }
		object textDecorationColor { get; set; }
	}

	public interface IHighlightRenderingServices
	{
		void AddSegment(IDisplayPointer pDispPointerStart, IDisplayPointer pDispPointerEnd, IHTMLRenderStyle pIRenderStyle, out IHighlightSegment ppISegment);
		void RemoveSegment(IHighlightSegment pISegment);
	}

	public enum ELEMENT_ADJACENCY
	{
		ELEM_ADJ_BeforeBegin = 0,
		ELEM_ADJ_AfterBegin = 1,
		ELEM_ADJ_BeforeEnd = 2,
		ELEM_ADJ_AfterEnd = 3,
		ELEMENT_ADJACENCY_Max = 2147483647
	}

	public enum _ELEMENT_ADJACENCY
	{
		ELEM_ADJ_BeforeBegin = 0,
		ELEM_ADJ_AfterBegin = 1,
		ELEM_ADJ_BeforeEnd = 2,
		ELEM_ADJ_AfterEnd = 3
	}

	public enum MARKUP_CONTEXT_TYPE
	{
		CONTEXT_TYPE_None = 0,
		CONTEXT_TYPE_Text = 1,
		CONTEXT_TYPE_EnterScope = 2,
		CONTEXT_TYPE_ExitScope = 3,
		CONTEXT_TYPE_NoScope = 4,
		MARKUP_CONTEXT_TYPE_Max = 2147483647
	}

	public enum _POINTER_GRAVITY
	{
		POINTER_GRAVITY_Left = 0,
		POINTER_GRAVITY_Right = 1
	}

	public enum _FINDTEXT
	{
		FINDTEXT_WHOLEWORD = 2,
		FINDTEXT_MATCHCASE = 4
	}

	public enum MSHTML_COMMAND_IDS
	{
		IDM_CUT = 16,
		IDM_PASTE = 26,
		IDM_EMPTYGLYPHTABLE = 2408,
		IDM_ADDTOGLYPHTABLE = 2409,
		IDM_OVERRIDE_CURSOR = 2420
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct tagMSG
	{
		public IntPtr hwnd;
		public uint message;
		public IntPtr wParam;
		public IntPtr lParam;
		public uint time;
		public tagPOINT pt;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct tagPOINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct tagRECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DOCHOSTUIINFO
	{
		public uint cbSize;
		public uint dwFlags;
		public uint dwDoubleClick;
		public IntPtr dwReserved1;
		public IntPtr dwReserved2;
	}

	[StructLayout(LayoutKind.Sequential)]
	public class HTML_PAINTER_INFO
	{
		public int lFlags;
		public int lZOrder;
		public Guid iidDrawObject;
		/// <summary>
		/// In the Windows structure this last field is rcExpand, the number of pixels the painter
		/// draws beyond the element on each side; only the name differs here.
		/// </summary>
		public RECT rcBounds;
	}
}
