/*
 * Adds table editing to the HTML design surface of a C1XmlEditor by registering itself as an
 * MSHTML edit designer, so mouse and key events reach it before the browser's default handling. A
 * left mouse-down near a cell's right, top or left edge picks an EditState (column or table
 * resize, column selection, row selection), and a press inside a cell starts a range selection.
 * Mouse moves update the pointer and the selection, and mouse-up applies a resize as an undoable
 * width attribute change or finishes the selection. Mouse and keyboard selections share one
 * CustomSelectionSupport, whose changes drive a visualizer, and the editor's SelectionChanged is
 * locked while a selection is built and unlocked when the button or key is released. Delete over a
 * custom selection empties the selected cells through an editor transaction on the XML document,
 * and the designer and the TableSlider body behavior are attached anew on each document load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using C1.Win.XmlEditor;
using C1.Win.XmlEditor.Internal.HTML;


namespace C1.Win.XmlEditor.Internal
{
  /// <summary>
  /// Class that supports behaviors for HTML tables
  /// </summary>
  internal class HTMLTableBehaviours : IDisposable, IHTMLEditDesigner
  {
    // C1.Win.XmlEditor instance
    private C1XmlEditor _editor;
    // C1WebBrowserBase instance
    private C1WebBrowserBase _webBrowser;
    // The last cell under the mouse pointer
    private IHTMLElement _lastCell;
    // The 'screen' position of the last cell
    private IHTMLRect _lastCellRect;
    // Mode of the editor: table selection, table size changes or nothing
    private EditState _editMode;
    // The current mouse pointer position
    private int _cursorX, _cursorY;
    // The mouse pointer position at the beginning of the operation
    private int _startCursorX, _startCursorY;
    // Delta from the cell border used for the calculations to determine a user action
    private int _DELTA = 5;
    // Behavior responsible for table slider
    private TableSliderBehavior _sliderBehavior;
    // Support of the custom selection
    CustomSelectionSupport _customSelectionSupport;
    // Mouse driven table selections
    MouseTableSelection _mouseTableSelection;
    // Keyboard driven table selections
    KeyboardTableSelection _keyboardTableSelection;
    // Visualizer of the custom table selection
    CustomTableSelectionVisualizer _customTableSelectionVisualizer;
    // Flags
    // Current cursor is set to CursorType.Override
    private bool _overrideCursor;
    // Mouse button is down
    private bool _mouseDown;
    // Mouse pointer is over img/object/input
    private bool _overIMG;
    // Mouse pointer is over text
    private bool _overText;

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="editor"></param>
    public HTMLTableBehaviours(C1XmlEditor editor)
    {
      // The handlers wired here are the only way this object learns of a new document; designer
      // registration and the slider behavior wait for OnDocumentLoaded.
      _editor = editor;
      _webBrowser = _editor.Design;
      _webBrowser.OnDocumentLoaded += new EventHandler(_webBrowser_OnDocumentLoaded);
      _webBrowser.OnBeforeDrop += new NotifyDropEventHandler(_webBrowser_OnBeforeDrop);
      _lastCell = null;
      _lastCellRect = null;
      _editMode = EditState.Nothing;
      _sliderBehavior = new TableSliderBehavior();
      _sliderBehavior.IsHorizontalSlider = false;
      // One CustomSelectionSupport is handed to both the mouse and the keyboard selection objects,
      // so they read and write the same list of selected elements, and its change event feeds the
      // visualizer.
      _customSelectionSupport = new CustomSelectionSupport(_webBrowser);
      _customSelectionSupport.OnSelectionChanged += new CustomSelectionChangeEventHandler(_customSelectionSupport_OnSelectionChanged);
      _mouseTableSelection = new MouseTableSelection(_webBrowser, _customSelectionSupport);
      _keyboardTableSelection = new KeyboardTableSelection(_webBrowser, _customSelectionSupport);
      _customTableSelectionVisualizer = new CustomTableSelectionVisualizer(_webBrowser);
      _webBrowser.OnSelectionChanged += new HTMLEventHandler(_webBrowser_OnSelectionChanged);
      _editor.SelectionChanged += new EventHandler(_editor_SelectionChanged);
      // The EventHandler delegate binds to the (object, EventArgs) overload of
      // _webBrowser_OnSelectionChanged, so a document change refreshes the plain selection display
      // just as an editor selection change does.
      _editor.DocumentChanged += new EventHandler(_webBrowser_OnSelectionChanged);
      _overrideCursor = false;
      _mouseDown = false;
      _overIMG = false;
      _overText = false;
    }

    /// <summary>
    /// Release resources
    /// </summary>
    public void Dispose()
    {
      // Releases the COM references this object keeps between events, then disposes the helpers it
      // created.
      if (_lastCell != null)
        Common.ReleaseComObject(_lastCell);

      if (_lastCellRect != null)
        Common.ReleaseComObject(_lastCellRect);
      _sliderBehavior.Dispose();
      _customTableSelectionVisualizer.Dispose();
      _keyboardTableSelection.Dispose();
      _customSelectionSupport.Dispose();
    }

    /// <summary>
    /// Set cursor appearance
    /// </summary>
    /// <param name="ct">Cursor type</param>
    private void SetCursor(CursorType ct)
    {
      // Custom cursors are built from resource cursor handles on each call, and standard shapes
      // come from Cursors; a value without a case throws.
      switch (ct)
      {
        case CursorType.Text:
          _webBrowser.Cursor = new Cursor(C1.Win.XmlEditor.Resources.Resources.Text.Handle);
          break;
        case CursorType.Arrow:
          _webBrowser.Cursor = Cursors.Arrow;
          break;
        case CursorType.ChangeColumnWidth:
          _webBrowser.Cursor = Cursors.VSplit;
          break;
        case CursorType.ChangeTableWidth:
          _webBrowser.Cursor = Cursors.SizeWE;
          break;
        case CursorType.AddCell:
          _webBrowser.Cursor = new Cursor(C1.Win.XmlEditor.Resources.Resources.AddCell.Handle);
          break;
        case CursorType.ArrowDown:
          _webBrowser.Cursor = new Cursor(C1.Win.XmlEditor.Resources.Resources.ArrowDown.Handle);
          break;
        case CursorType.ArrowRight:
          _webBrowser.Cursor = new Cursor(C1.Win.XmlEditor.Resources.Resources.ArrowRight.Handle);
          break;
        case CursorType.IBeam:
          _webBrowser.Cursor = Cursors.IBeam;
          break;
        default:
          throw new ArgumentOutOfRangeException(ct.ToString());
      }
    }

    /// <summary>
    /// Returns a first element of IHTMLRectCollection using the getClientRects() method of the element
    /// </summary>
    /// <param name="el"></param>
    /// <returns></returns>
    private IHTMLRect GetHTMLRect(IHTMLElement el)
    {
      //"The getClientRects() method Retrieves a collection of rectangles that 
      // describes the layout of the contents of an object or range within the client." 
      IHTMLRectCollection rects = ((IHTMLElement2)el).getClientRects();
      // The collection is released in finally although the rectangle taken from it is returned;
      // the caller owns that rectangle and releases it. Only the first rectangle of the collection
      // is returned.
      try
      {
        IEnumerator enumerator = rects.GetEnumerator();
        enumerator.MoveNext();
        IHTMLRect rect = (enumerator.Current as IHTMLRect);
        return rect;
      }
      finally
      {
        Common.ReleaseComObject(rects);
      }
    }

    /// <summary>
    /// Store position of the mouse pointer
    /// </summary>
    /// <param name="ev"></param>
    private void CachePosition(IHTMLEventObj ev)
    {
      // Sums offsetLeft and offsetTop up the offsetParent chain until body, then adds the event's
      // offset inside its source element, giving a body-relative pointer position for the slider
      // behavior. Example: a source at offsetLeft 10 inside a table at offsetLeft 100, with
      // OffsetX 5, gives CursorX 115.
      int x = 0;
      int y = 0;
      IHTMLElement curEl = ev.SrcElement;
      while (curEl != null && String.Compare(curEl.tagName, "body", true) != 0)
      {
        x += curEl.offsetLeft;
        y += curEl.offsetTop;
        IHTMLElement lastEl = curEl;
        curEl = curEl.offsetParent;
        // Intermediate parents are released, but the source element belongs to the event object
        // and is left alone.
        if (!Object.ReferenceEquals(lastEl, ev.SrcElement))
          Common.ReleaseComObject(lastEl);
      }
      _sliderBehavior.CursorX = x + ev.OffsetX;
      _sliderBehavior.CursorY = y + ev.OffsetY;
    }

    /// <summary>
    /// Returns the cell (if any) under the mouse pointer
    /// </summary>
    private void GetLastCell()
    {
      // Hit-tests the point stored in _cursorX and _cursorY; the result is kept in _lastCell,
      // which holds its COM reference until the next call or Dispose.
      if (_lastCell != null)
        Common.ReleaseComObject(_lastCell);
      _lastCell = null;
      IHTMLElement hitElement = _webBrowser.Document.elementFromPoint(_cursorX, _cursorY);
      if (hitElement == null)
        _lastCell = null;
      else if (hitElement is IHTMLTableCell)
        _lastCell = hitElement;
      else if (hitElement is IHTMLTable)
      {
        // A hit on the table itself means the pointer is in the cell spacing gap, so the test is
        // repeated two spacings to the left to find the cell whose right edge is near. Without a
        // cellspacing attribute 2 is assumed and the probe moves 4 pixels left; with cellspacing 3
        // it moves 6.
        object cellSpacingObj = hitElement.getAttribute("cellspacing", 0);
        int cellSpacing = (cellSpacingObj == null) ? 2 : Convert.ToInt32((cellSpacingObj));
        IHTMLElement elem = _webBrowser.Document.elementFromPoint(_cursorX - 2 * cellSpacing, _cursorY);
        _lastCell = elem is IHTMLTableCell ? elem : null;
        if (!Object.ReferenceEquals(elem, _lastCell))
          Common.ReleaseComObject(elem);
      }
      else
        _lastCell = GetParentCell(hitElement);
      // The hit element is released unless it was kept as _lastCell.
      if (!Object.ReferenceEquals(hitElement, _lastCell))
        Common.ReleaseComObject(hitElement);
    }

    /// <summary>
    /// Returns Table element contained the Element
    /// </summary>
    /// <param name="el">Current element</param>
    private IHTMLElement GetParentTable(IHTMLElement el)
    {
      // Walks parentElement upward until a table element or null. Intermediate elements are
      // released but el is not, and the result can be el itself, so callers compare references
      // before releasing.
      IHTMLElement parent = el;
      while (parent != null && !(parent is IHTMLTable))
      {
        IHTMLElement lastParent = parent;
        parent = parent.parentElement;
        if (!Object.ReferenceEquals(lastParent, el))
          Common.ReleaseComObject(lastParent);
      }
      return parent;
    }

    /// <summary>
    /// Returns Cell element contained the Element
    /// </summary>
    /// <param name="el">Current element</param>
    private IHTMLElement GetParentCell(IHTMLElement el)
    {
      // Same walk as GetParentTable but stops at a table cell; returns null for elements outside
      // any cell.
      IHTMLElement parent = el;
      while (parent != null && !(parent is IHTMLTableCell))
      {
        IHTMLElement lastParent = parent;
        parent = parent.parentElement;
        if (!Object.ReferenceEquals(lastParent, el))
          Common.ReleaseComObject(lastParent);
      }
      return parent;
    }

    /// <summary>
    /// Handle table column changes 
    /// </summary>
    /// <param name="x"></param>
    private void ChangeColumnWidth(int x)
    {
      //Table selected
      IHTMLTableCell tableCell = _lastCell as IHTMLTableCell;
      // Runs only when the pointer moved since mouse-down and a cell was recorded there. The new
      // width is the distance from the cell's left edge to the release point, and both it and the
      // old width are at least 1 so the percentage scaling never divides by zero.
      if ((_startCursorX != _cursorX) && (tableCell != null))
      {
        int leftBorderDelta = Math.Max(x - _lastCellRect.left, 1);
        int width = Math.Max(_lastCellRect.right - _lastCellRect.left, 1);
        IHTMLElement table = GetParentTable(_lastCell);
        IMarkupServices markup = _webBrowser.Document as IMarkupServices;
        // The undo unit groups the attribute change so one undo step reverts the resize.
        markup.BeginUndoUnit("Table column resize");
        int columnIndex = tableCell.cellIndex;
        int tableIndex = 0;
        IHTMLElementCollection colCollection = ((IHTMLElement2)table).getElementsByTagName("col");
        // Walks the table's col elements, advancing the running column index by each col's span,
        // until one covers the cell's index. Example: cols with span 2 and 1 and cellIndex 2: the
        // first covers 0 to 1, the index becomes 2, and the second col gets the new width. A table
        // without col elements keeps its widths.
        foreach (IHTMLElement col in colCollection)
        {
          int columnSpan = 1;
          object val = col.getAttribute("span", 0);
          if (val != null)
            int.TryParse(val.ToString(), out columnSpan);
          if (tableIndex <= columnIndex && columnIndex <= tableIndex + columnSpan - 1)
          {
            string newValue = GetNewWidthValue(col, width, leftBorderDelta);
            col.setAttribute("width", newValue, 0);
            Common.ReleaseComObject(col);
            break;
          }
          tableIndex += 1 + (columnSpan - 1);
          Common.ReleaseComObject(col);
        }
        Common.ReleaseComObject(colCollection);
        markup.EndUndoUnit();
        Common.ReleaseComObject(table);
      }
    }

    /// <summary>
    /// Handle table width changes
    /// </summary>
    /// <param name="x"></param>
    private void ChangeTableWidth(int x)
    {
      //Table selected
      IHTMLTableCell tableCell = _lastCell as IHTMLTableCell;
      // Unlike the column case, widths are measured on the whole table's first client rectangle,
      // and the width attribute is set on the table element.
      if ((_startCursorX != _cursorX) && (tableCell != null))
      {
        IHTMLElement table = GetParentTable(_lastCell);
        IHTMLRect rect = GetHTMLRect(table);
        int leftBorderDelta = Math.Max(x - rect.left, 1);
        int width = Math.Max(rect.right - rect.left, 1);
        Common.ReleaseComObject(rect);
        IMarkupServices markup = _webBrowser.Document as IMarkupServices;
        markup.BeginUndoUnit("Table resize");
        string newValue = GetNewWidthValue(table, width, leftBorderDelta);
        table.setAttribute("width", newValue, 0);
        markup.EndUndoUnit();
        Common.ReleaseComObject(table);
      }
    }

    /// <summary>
    /// Returns new width value for column/table
    /// </summary>
    /// <param name="el">Element that we calculate width for</param>
    /// <param name="width">Width  of the element</param>
    /// <param name="newWidth">New width of the element</param>
    private string GetNewWidthValue(IHTMLElement el, int width, int newWidth)
    {
      // newWidth is a pixel count and is returned as is unless the element's width attribute is a
      // percentage; then that percentage is scaled by newWidth/width with integer division.
      // Example: width 50%, old width 400, newWidth 300 gives 50*300/400 = 37%. Any exception
      // leaves the pixel value.
      string newVal = newWidth.ToString();
      try
      {
        string widthAttr = (el.getAttribute("width", 0) ?? String.Empty).ToString();
        if (widthAttr.EndsWith("%"))
        {
          widthAttr = widthAttr.Replace("%", "");
          int widthVal;
          if (int.TryParse(widthAttr, out widthVal))
            newVal = String.Format("{0}%", widthVal * newWidth / width);
        }
      }
      catch
      {
        //cannot calculate new width
      }
      return newVal;
    }

    /// <summary>
    /// Checks wether the cell is a last cell in the table
    /// </summary>
    /// <param name="cell">cell to check</param>
    private bool IsLastCell(IHTMLElement cell)
    {
      // A cell counts as last when its DOM node has no next sibling node; a right-edge drag on it
      // resizes the whole table instead of a column.
      bool res = false;
      if (cell is IHTMLTableCell)
      {
        IHTMLDOMNode cellNode = cell as IHTMLDOMNode;
        res = (cellNode != null) ? (cellNode.nextSibling == null) : false;
      }
      return res;
    }

    /// <summary>
    /// Define cursor appearance based on the mouse pointer position
    /// </summary>
    /// <param name="el"></param>
    /// <param name="ctrlOrShiftKeyPressed">Specifies if the Ctrl or Shift key is pressed</param>
    private void AlterCursor(IHTMLElement el, bool ctrlOrShiftKeyPressed)
    {
      // Checks run in priority order with a margin of _DELTA pixels: right edge (resize), top edge
      // of a first-row cell (column select), left edge of a first-column cell (row select), Ctrl
      // or Shift over a recorded cell (add cell), then a cell already in the custom selection. If
      // none match, the cursor stays as it was. The same edge tests choose the operation in
      // _webBrowser_OnMouseDownEvent, so the cursor previews what a press will do.
      IHTMLRect rect = GetHTMLRect(el);
      IHTMLTableCell cell = el as IHTMLTableCell;
      IHTMLTableRow parentRow = el.parentElement as IHTMLTableRow;
      if (_cursorX >= rect.right - _DELTA) //right border and user action is resizing
      {
        bool isLastCell = IsLastCell(el);
        SetCursor(isLastCell ? CursorType.ChangeTableWidth : CursorType.ChangeColumnWidth);
      }
      else if ((_cursorY <= rect.top + _DELTA) && (parentRow.rowIndex == 0))//top border and select column
        SetCursor(CursorType.ArrowDown);
      else if ((_cursorX <= rect.left + _DELTA) && (cell.cellIndex == 0))//left border and select row
        SetCursor(CursorType.ArrowRight);
      else if (_lastCell != null && ctrlOrShiftKeyPressed == true)
        SetCursor(CursorType.AddCell);
      else if (_customSelectionSupport.SelectedElements.Contains(el))
        SetCursor(CursorType.Arrow);
      Common.ReleaseComObject(rect);
      Common.ReleaseComObject(parentRow);
    }

    private bool IsCustomSelectionEvent(IHTMLEventObj ev)
    {
      // True only for Shift without Ctrl or Alt together with an arrow key code: 37 left, 38 up,
      // 39 right, 40 down.
      bool ctrlShift = ev.ShiftKey && !ev.CtrlKey && !ev.AltKey;
      bool isKey = ev.keyCode == 38 || ev.keyCode == 40 || ev.keyCode == 37 || ev.keyCode == 39;
      return ctrlShift && isKey;
    }

    private int ProcessCustomSelectionEvent(IHTMLEventObj ev)
    {
      // Called on key-up. Returns 0 (S_OK, event handled) when the keyboard selection took the
      // range, otherwise 1 (S_FALSE, MSHTML continues).
      int retVal = 1;
      if (IsCustomSelectionEvent(ev))
      {
        // Selection-changed notifications stay locked while the keyboard range grows; if no range
        // was selected they are unlocked at once.
        _editor.LockSelectionChanged();
        bool selected = _keyboardTableSelection.SelectCellsRange(ev);
        if (!selected)
          SwitchOffMouseHandling(true);
        retVal = selected ? 0 : 1;
      }
      // Releasing Shift after a keyboard selection ends the lock taken for it.
      if (_keyboardTableSelection.IsActive && !ev.ShiftKey)
        SwitchOffMouseHandling(true);
      return retVal;
    }

    private int ProcessKeyDownEvent(IHTMLEventObj ev)
    {
      // Called on key-down with a custom cell selection present; arrow keys and typing keys turn
      // it back into a normal caret.
      int retVal = 1;
      if (IsCustomSelectionEvent(ev))
        return retVal;
      if (_customSelectionSupport.IsEmpty)
        return retVal;
      bool isUpOrLeftArrow = ev.keyCode == 38 || ev.keyCode == 37;
      bool isDownOrRightArrow = ev.keyCode == 39 || ev.keyCode == 40;
      // As written, the modifier checks apply only to the letters 'A'-'Z'; digits, numpad digits
      // and Space match whatever modifiers are held.
      bool breakSelectionKeyPressed = !ev.ShiftKey && !ev.CtrlKey && !ev.AltKey && (ev.keyCode >= 65 && ev.keyCode <= 90) || //'A'-'Z'
                                                                                    (ev.keyCode >= 48 && ev.keyCode <= 57) || //'0'-'9'
                                                                                    (ev.keyCode >= 96 && ev.keyCode <= 105) || //'0'-'9' Numpad
                                                                                    (ev.keyCode == 32); //Space

      List<IHTMLElement> toProcess = _customSelectionSupport.SelectedElements;
      IHTMLElement customSelection = null;
      // Up, left and typing keys move to the first selected element, down and right to the last;
      // any other key leaves customSelection null and the selection untouched.
      if (isUpOrLeftArrow || breakSelectionKeyPressed)
        customSelection = toProcess[0];
      else if (isDownOrRightArrow)
        customSelection = toProcess[toProcess.Count - 1];
      if (customSelection != null)
      {
        IHTMLBodyElement body = _webBrowser.Document.body as IHTMLBodyElement;
        IHTMLTxtRange textRange = body.createTextRange();
        Common.ReleaseComObject(body);
        textRange.moveToElementText(customSelection);
        // Up and left collapse to the start, down and right to the end; for typing keys the range
        // stays on the whole element text, so that text is what is selected when the key is
        // processed.
        if (isUpOrLeftArrow)
          textRange.collapse(true);
        else if (isDownOrRightArrow)
          textRange.collapse(false);
        // Custom selection state is reset and the visualizer switched to the plain selection
        // before the text range is selected.
        _keyboardTableSelection.IsActive = false;
        _customSelectionSupport.Clear();
        _customTableSelectionVisualizer.ProcessSimpleSelectionChanged();
        textRange.select();
        Common.ReleaseComObject(textRange);
        // Up and left are consumed (0) since the caret is already placed; down, right and typing
        // keys return 1 so MSHTML still moves the caret or inserts the character.
        if (breakSelectionKeyPressed || isDownOrRightArrow)
          retVal = 1;
        else
          retVal = 0;
      }
      return retVal;
    }

    private int DeleteCellRangeContents()
    {
      // Runs as one editor transaction on the XML document, committed or rolled back as a whole.
      _editor.BeginTransaction("Delete table cell range content");
      try
      {
        List<IHTMLElement> selection = _customSelectionSupport.SelectedElements;
        XmlElement resultParent = null;
        foreach (IHTMLElement item in selection)
        {
          // Only table cells are processed; each is matched to its XML element through its id, and
          // cells whose id has no XML element are skipped.
          if (item is IHTMLTableCell)
          {
            XmlElement el = Common.GetXmlElementById(_editor.Document, item.id);
            if (el != null)
            {
              // The first emptied cell becomes the caret target after commit.
              if (resultParent == null)
                resultParent = el;
              // Children are removed from the last index down so earlier indices stay valid; the
              // cell then gets a single p holding a non-breaking space in the cell's namespace, so
              // it is not left empty.
              for (int i = el.ChildNodes.Count - 1; i >= 0; i--)
                el.RemoveChild(el.ChildNodes[i]);
              XmlElement newChild = _editor.Document.CreateElement("p", el.NamespaceURI);
              newChild.AppendChild(_editor.Document.CreateTextNode(Common.NBSP));
              el.AppendChild(newChild);
            }
          }
        }
        _mouseTableSelection.Clear();
        _keyboardTableSelection.IsActive = false;
        _editor.CommitTransaction();

        // The caret is put at the start of the first emptied cell's paragraph; errors here are
        // ignored because the delete has already been committed.
        if (resultParent != null)
        {
          try
          {
            Range range = new Range(_editor);
            range.MoveToNode(resultParent.FirstChild);
            range.Select();
            range.MoveToNodeText(resultParent.FirstChild);
            range.Collapse(true);
            range.Select();
          }
          catch { }
        }

        // 0 tells MSHTML the Delete key was handled; on failure the transaction is rolled back and
        // 1 lets default handling run.
        return 0;
      }
      catch
      {
        _editor.RollbackTransaction();
        return 1;
      }
    }

    /// <summary>
    /// Gets or sets if mouse pointer is overriden
    /// </summary>
    private bool IsCursorOverride
    {
      get
      {
        return _overrideCursor;
      }
      set
      {
        // The command is sent only on an actual change, so repeated assignments from the mouse
        // handlers do not re-issue IDM_OVERRIDE_CURSOR.
        if (_overrideCursor != value)
        {
          _overrideCursor = value;
          Common.ExecuteCommand(_webBrowser.Document, MSHTML_COMMAND_IDS.IDM_OVERRIDE_CURSOR, _overrideCursor);
        }
      }
    }

    private void SwitchOffMouseHandling(bool unlockSelectionChanged)
    {
      // With true the editor's selection lock is simply released. With false,
      // _editor_SelectionChanged is detached while unlocking so any SelectionChanged raised then
      // does not refresh the visualizer, and the finally re-attaches it even if unlocking throws.
      if (unlockSelectionChanged)
        _editor.UnlockSelectionChanged();
      else
      {
        _editor.SelectionChanged -= new EventHandler(_editor_SelectionChanged);
        try
        {
         _editor.UnlockSelectionChanged();
        }
        finally
        {
          _editor.SelectionChanged += new EventHandler(_editor_SelectionChanged);
        } 
      }
    }

    private void _webBrowser_OnBeforeDrop(object sender, NotifyDropEventArgs e)
    {
      // A drop ends any resize or selection in progress and hands the cursor back to MSHTML.
      if (_editMode != EditState.Nothing)
      {
        _editMode = EditState.Nothing;
        IsCursorOverride = false;
      }
    }

    private void _webBrowser_OnDocumentLoaded(object sender, EventArgs e)
    {
      // Each loaded document gets the TableSlider behavior on its body, with the returned cookie
      // stored on the slider, and this object registered as its edit designer; without this,
      // PreHandleEvent and TranslateAccelerator are not called for it.
      IHTMLElement2 el2 = _webBrowser.Document.body as IHTMLElement2;
      if (el2 != null)
      {
        object tableSliderBehavior = _sliderBehavior;
        _sliderBehavior.Cookie = el2.addBehavior("TableSlider", ref tableSliderBehavior);
      }
      Common.RegisterDesigner(_webBrowser.Document, this);
    }

    private void _webBrowser_OnMouseUpEvent(IHTMLEventObj ev)
    {
      // Finishes the operation chosen at mouse-down, selected by _editMode.
      _cursorX = ev.X;
      _cursorY = ev.Y;
      if (_editMode == EditState.RangeSelection)
      {
        _editMode = EditState.Nothing;
        // Range selection: the anchor is the cell from mouse-down and the end is the cell under
        // the release point or its parent cell. Different cells select the rectangle between them;
        // releasing on the anchor cell clears the mouse selection.
        IHTMLTableCell cell = _lastCell as IHTMLTableCell;
        IHTMLTableCell cursor = ev.SrcElement as IHTMLTableCell;
        if (cursor == null)
          cursor = GetParentCell(ev.SrcElement) as IHTMLTableCell;
        _editor.LockSelectionChanged();
        if (!Object.ReferenceEquals(cell, cursor) && cell != null && cursor != null)
        {
          _mouseTableSelection.Clear();
          _mouseTableSelection.SelectRectRange(cell, cursor);
        }
        else if (Object.ReferenceEquals(cell, cursor))
          _mouseTableSelection.Clear();
        // cursor is released only when it came from GetParentCell rather than being the event's
        // own source element.
        if (cursor != null && !Object.ReferenceEquals(cursor, ev.SrcElement))
          Common.ReleaseComObject(cursor);
      }
      else if (_editMode == EditState.ColumnSelection)
        _mouseTableSelection.SelectColumns(_startCursorX, _startCursorY, _cursorX, ev.CtrlKey);
      else if (_editMode == EditState.RowSelection)
        _mouseTableSelection.SelectRows(_startCursorX, _startCursorY, _cursorY, ev.CtrlKey);
      else if (_editMode == EditState.ChangeColumnWidth)
        ChangeColumnWidth(ev.X);
      else if (_editMode == EditState.ChangeTableWidth)
        ChangeTableWidth(ev.X);
      else if (ev.ShiftKey || ev.CtrlKey)
      {
        // No operation was started here (a Shift press skips mouse-down, a Ctrl press skips range
        // mode). Shift selects the rectangle from the stored FirstCell to the clicked cell; Ctrl
        // adds FirstCell if not yet highlighted and then the clicked cell.
        if (_editMode == EditState.Nothing)
        {
          _editor.LockSelectionChanged();
          if (ev.ShiftKey)
          {
            IHTMLTableCell end = ev.SrcElement as IHTMLTableCell;
            _mouseTableSelection.Clear();
            if (_mouseTableSelection.FirstCell != null && end != null)
              _mouseTableSelection.SelectRectRange(_mouseTableSelection.FirstCell, end);
          }
          else if (ev.CtrlKey)
          {
            if (_mouseTableSelection.FirstCell != null &&
                !_mouseTableSelection.IsHighlight(_mouseTableSelection.FirstCell))
              _mouseTableSelection.SelectElement(_mouseTableSelection.FirstCell as IHTMLElement);
            if (ev.SrcElement != null)
            {
              IHTMLElement cell = GetParentCell(ev.SrcElement);
              if (cell != null)
                _mouseTableSelection.SelectElement(cell);
              if (!Object.ReferenceEquals(cell, ev.SrcElement))
                Common.ReleaseComObject(cell);
            }
          }
        }
      }
      else
        _mouseTableSelection.Clear();
    }

    private void _webBrowser_OnMouseOverEvent(IHTMLEventObj ev)
    {
      // Called for every mouse move; the branches follow _editMode and whether the left button is
      // down.
      _cursorX = ev.X;
      _cursorY = ev.Y;
      // Dragging with no table operation shows the Text cursor over tables and restores the IBeam
      // once after leaving one; drags that began on an image, object or input are left to MSHTML.
      if (_editMode == EditState.Nothing && _mouseDown) //Drag over
      {
        if (!_overIMG)
        {
          IHTMLElement srcText = GetParentTable(ev.SrcElement);
          if (srcText != null)
          {
            SetCursor(CursorType.Text);
            if (!Object.ReferenceEquals(srcText, ev.SrcElement))
              Common.ReleaseComObject(srcText);
            _overText = true;
          }
          else if (_overText)
          {
            SetCursor(CursorType.IBeam);
            _overText = false;
          }
        }
      }
      else if (_editMode == EditState.Nothing && !_mouseDown) //Just over
      {
        IHTMLElement cell = ev.SrcElement;
        // Hovering the table element itself means the gap between cells; the cell one spacing to
        // the left decides between table and column resize cursors, with 2 assumed when
        // cellspacing is absent.
        if (cell is IHTMLTable)
        {
          object cellSpacingObj = cell.getAttribute("cellspacing", 0);
          int cellSpacing = (cellSpacingObj == null) ? 2 : Convert.ToInt32((cellSpacingObj));
          IHTMLElement elem = _webBrowser.Document.elementFromPoint(_cursorX - cellSpacing, _cursorY);
          if (elem is IHTMLTableCell)
          {
            bool isLastCell = IsLastCell(elem);
            SetCursor(isLastCell ? CursorType.ChangeTableWidth : CursorType.ChangeColumnWidth);
          }
          else
            SetCursor(CursorType.Arrow);
          Common.ReleaseComObject(elem);
        }
        else if (cell is IHTMLTableCell)
        {
          AlterCursor(cell, ev.CtrlKey || ev.ShiftKey);
        }
        else
        {
          IHTMLElement parentTableCell = GetParentCell(cell);
          if (parentTableCell is IHTMLTableCell)
          {
            AlterCursor(parentTableCell, ev.CtrlKey || ev.ShiftKey);
            Common.ReleaseComObject(parentTableCell);
          }
          else
          {
            // Outside any cell the inline cursor style is cleared so the element's own cursor
            // applies.
            cell.style.cursor = String.Empty;//notice that "cell" can be IMG element 
          }
        }
      }
      else if (_editMode == EditState.RangeSelection)
      {
        // During a range drag the rectangle from the cell under the pointer to the anchor cell is
        // reselected on each move.
        IHTMLTableCell cell = _lastCell as IHTMLTableCell;
        IHTMLTableCell cursor = GetParentCell(ev.SrcElement) as IHTMLTableCell;
        if (!Object.ReferenceEquals(cell, cursor) && cell != null && cursor != null)
        {
          _mouseTableSelection.Clear();
          _mouseTableSelection.SelectRectRange(cursor, cell);
          SetCursor(CursorType.Text);
        }
      }
      else if (_editMode == EditState.ColumnSelection)
      {
        // Column and row drags re-run the selection from the start point to the current X or Y.
        _mouseTableSelection.SelectColumns(_startCursorX, _startCursorY, _cursorX, ev.CtrlKey);
        SetCursor(CursorType.ArrowDown);
      }
      else if (_editMode == EditState.RowSelection)
      {
        _mouseTableSelection.SelectRows(_startCursorX, _startCursorY, _cursorY, ev.CtrlKey);
        SetCursor(CursorType.ArrowRight);
      }
      else if (_editMode == EditState.ChangeColumnWidth)
        SetCursor(CursorType.ChangeColumnWidth);
      else if (_editMode == EditState.ChangeTableWidth)
        SetCursor(CursorType.ChangeTableWidth);
    }

    private void _webBrowser_OnMouseDownEvent(IHTMLEventObj ev)
    {
      // Shift-presses are ignored so the stored FirstCell survives as the anchor for the Shift
      // branch of the mouse-up handler.
      if (ev.ShiftKey)
        return;
      _editMode = EditState.Nothing;
      _cursorX = _startCursorX = ev.X;
      _cursorY = _startCursorY = ev.Y;
      //Remember "srcTag" store overIMG flag 
      string srcTag = ev.SrcElement != null ? ev.SrcElement.tagName.ToLower() : String.Empty;
      // Presses on img, object or input skip table handling entirely, so those elements keep
      // MSHTML's own behavior.
      _overIMG = ((srcTag == "img") ||
                  (srcTag == "object") ||
                  (srcTag == "input"));
      if (_overIMG)
        return;
      // _lastCell and a fresh _lastCellRect are kept for mouse-up, where the resize code measures
      // against them.
      GetLastCell();
      if (_lastCell != null)
      {
        if (_lastCellRect != null)
          Common.ReleaseComObject(_lastCellRect);
        _lastCellRect = GetHTMLRect(_lastCell);
        IHTMLTableCell cell = _lastCell as IHTMLTableCell;
        IHTMLTableRow parentRow = _lastCell.parentElement as IHTMLTableRow;
        // The edge tests use the same order and _DELTA margin as AlterCursor. Example with _DELTA
        // 5 and a cell spanning x 100 to 200: a press at x 196 resizes; at x 104, away from the
        // top edge, in a first-column cell it starts row selection.
        if (_cursorX >= _lastCellRect.right - _DELTA) //right border
        {
          bool isLastCell = IsLastCell(_lastCell);
          if (isLastCell)
          {
            _editMode = EditState.ChangeTableWidth;
            SetCursor(CursorType.ChangeTableWidth);
          }
          else
          {
            _editMode = EditState.ChangeColumnWidth;
            SetCursor(CursorType.ChangeColumnWidth);
          }
        }
        else if ((_cursorY <= _lastCellRect.top + _DELTA) && (parentRow.rowIndex == 0)) //top border
        {
          _editMode = EditState.ColumnSelection;
          // Column and row selection lock selection-changed notifications until mouse-up, and the
          // first column or row is selected right away.
          _editor.LockSelectionChanged();
          _mouseTableSelection.SelectColumns(_cursorX, _cursorY, _cursorX, ev.CtrlKey);
          SetCursor(CursorType.ArrowDown);
        }
        else if ((_cursorX <= _lastCellRect.left + _DELTA) && (cell.cellIndex == 0))  //left border
        {
          _editMode = EditState.RowSelection;
          _editor.LockSelectionChanged();
          _mouseTableSelection.SelectRows(_cursorX, _cursorY, _cursorY, ev.CtrlKey);
          SetCursor(CursorType.ArrowRight);
        }
        else
        {
          // A plain press starts a range with this cell as anchor; a Ctrl-press keeps the previous
          // FirstCell for Ctrl's add-to-selection on mouse-up. Notifications are locked unless it
          // is a Ctrl-press with nothing custom-selected.
          if (!ev.CtrlKey)
          {
            _editMode = EditState.RangeSelection;//Mouse is down on the cell - start managine range selection operation
            _mouseTableSelection.FirstCell = cell;
          }
          if (!ev.CtrlKey || _customSelectionSupport.SelectedElements.Count > 0)
            _editor.LockSelectionChanged();
        }
        Common.ReleaseComObject(parentRow);
      }
    }

    private void _customSelectionSupport_OnSelectionChanged(object sender, CustomSelectionChangeEventArgs e)
    {
      // Each change of the shared custom selection is pushed to the visualizer with the new
      // element list.
      _customTableSelectionVisualizer.ProcessCustomSelectionChanged(e.SelectedElements);
    }

    private void _editor_SelectionChanged(object sender, EventArgs e)
    {
      // Plain selection changes are redrawn only in HTML editor mode and are ignored while a
      // keyboard range selection is active.
      if (_editor.Mode == C1XmlEditorMode.HTMLEditor && !_keyboardTableSelection.IsActive)
        _customTableSelectionVisualizer.ProcessSimpleSelectionChanged();
    }

    private void _webBrowser_OnSelectionChanged(object sender, HTMLEventArgs e)
    {
      // Clears the custom selection when the table under the event's client point differs from the
      // table holding the first selected element. Example: cells of table A are selected and the
      // user clicks outside any table: tableFromDoc is null, differs from A, and the selection is
      // cleared.
      if (!_customSelectionSupport.IsEmpty)
      {
        IHTMLElement element2Process = null;
        List<IHTMLElement> elements = _customSelectionSupport.SelectedElements;
        foreach (IHTMLElement item in elements)
        {
          element2Process = item;
          break;
        }
        IHTMLElement tableFromSelection = GetParentTable(element2Process);
        IHTMLElement curTableFromDoc = _webBrowser.Document.elementFromPoint(e.HTMLEventObj.ClientX, e.HTMLEventObj.ClientY);
        IHTMLElement tableFromDoc = GetParentTable(curTableFromDoc);
        bool removeSelection = !Object.ReferenceEquals(tableFromSelection, tableFromDoc);
        if (!Object.ReferenceEquals(curTableFromDoc, tableFromDoc))
          Common.ReleaseComObject(curTableFromDoc);
        if (tableFromSelection != null)
          Common.ReleaseComObject(tableFromSelection);
        if (tableFromDoc != null)
          Common.ReleaseComObject(tableFromDoc);
        if (e == null || removeSelection)
          _customSelectionSupport.Clear();
      }
    }

    private void _webBrowser_OnSelectionChanged(object sender, EventArgs e)
    {
      if (_editor.Mode == C1XmlEditorMode.HTMLEditor && !_keyboardTableSelection.IsActive)
        _customTableSelectionVisualizer.ProcessSimpleSelectionChanged(); 
    }

    int IHTMLEditDesigner.PreHandleEvent(int inEvtDispId, IHTMLEventObj pIEventObj)
    {
      // The default S_FALSE lets MSHTML continue its own processing and S_OK consumes the event;
      // right-button presses are consumed and right-button releases pass through.
      int retVal = (int)HRESULT_S.S_FALSE;
      try
      {
        if (inEvtDispId == (int)DISPID.DISPID_EVMETH_ONMOUSEDOWN && pIEventObj.Button == 1)
        {
          _webBrowser_OnMouseDownEvent(pIEventObj);
          _mouseDown = true;
          // Cursor override and the slider are turned on only when the press started an operation
          // or a resize.
          IsCursorOverride = _editMode != EditState.Nothing;
          bool isResize = (_editMode == EditState.ChangeColumnWidth) || (_editMode == EditState.ChangeTableWidth);
          _sliderBehavior.IsActive = isResize;
          // The press is consumed for resizes, column or row selection, and presses on the table
          // element itself, so MSHTML does not place a caret or start its own selection; range
          // selection and ordinary clicks pass through.
          bool noRetVal = ((_editMode != EditState.Nothing) && (_editMode != EditState.RangeSelection)) || (pIEventObj.SrcElement is IHTMLTable);
          retVal = noRetVal ? (int)COMResult.S_OK : (int)HRESULT_S.S_FALSE;
        }
        else if (inEvtDispId == (int)DISPID.DISPID_EVMETH_ONMOUSEMOVE)
        {
          _webBrowser_OnMouseOverEvent(pIEventObj);
          // Slider position is not updated while dragging from an image, object or input.
          bool isTableCursor = _overIMG && _mouseDown;
          if (!isTableCursor)
            CachePosition(pIEventObj);
        }
        else if (inEvtDispId == (int)DISPID.DISPID_EVMETH_ONMOUSEUP && pIEventObj.Button == 1)
        {
          // Left-button release: slider and keyboard selection are switched off first, and the
          // finally resets the flags even if the handler throws.
          _sliderBehavior.IsActive = false;
          _keyboardTableSelection.IsActive = false;
          try
          {
            _webBrowser_OnMouseUpEvent(pIEventObj);
          }
          finally
          {
            _mouseDown = false;
            IsCursorOverride = false;
            // Read before _editMode is reset: after column or row selection the lock is released
            // with _editor_SelectionChanged detached, otherwise plainly.
            bool handlingLockSelectionChanged = (_editMode == EditState.ColumnSelection || _editMode == EditState.RowSelection);
            // Edit mode is reset and the arrow shown only when a cell was recorded at mouse-down.
            if (_lastCell != null)
            {
              _editMode = EditState.Nothing;
              SetCursor(CursorType.Arrow);
            }
            SwitchOffMouseHandling(!handlingLockSelectionChanged);
          }
        }
        else if (inEvtDispId == (int)DISPID.DISPID_EVMETH_ONMOUSEDOWN && pIEventObj.Button == 2)
          retVal = (int)HRESULT_S.S_OK;
        else if (inEvtDispId == (int)DISPID.DISPID_EVMETH_ONMOUSEUP && pIEventObj.Button == 2)
          retVal = (int)HRESULT_S.S_FALSE;
      }
      catch
      {//just to make it work
      }
      // Exceptions from any handler are swallowed, and whatever retVal held at that point is
      // returned.
      return retVal;
    }

    int IHTMLEditDesigner.PostHandleEvent(int inEvtDispId, IHTMLEventObj pIEventObj)
    {
      // Post-event notifications are not used; S_FALSE leaves them to MSHTML.
      return (int)HRESULT_S.S_FALSE;
    }

    int IHTMLEditDesigner.TranslateAccelerator(int inEvtDispId, IHTMLEventObj pIEventObj)
    {
      // Key-up goes to the Shift+arrow range handling. On key-down, Delete (46) without Alt
      // empties the custom-selected cells; other keys may turn the custom selection back into a
      // caret.
      int retVal = (int)HRESULT_S.S_FALSE;
      if (inEvtDispId == (int)DISPID.DISPID_EVMETH_ONKEYUP)
        retVal = ProcessCustomSelectionEvent(pIEventObj);
      else if (inEvtDispId == (int)DISPID.DISPID_EVMETH_ONKEYDOWN)
      {
        if (!pIEventObj.AltKey && pIEventObj.keyCode == 46 && !_customSelectionSupport.IsEmpty)
         retVal = DeleteCellRangeContents();
        else
          retVal = ProcessKeyDownEvent(pIEventObj);
      }
      return retVal;
    }

    int IHTMLEditDesigner.PostEditorEventNotify(int inEvtDispId, IHTMLEventObj pIEventObj)
    {
      return (int)HRESULT_S.S_FALSE;
    }

    /// <summary>
    /// Selects cells
    /// </summary>
    /// <param name="cells"></param>
    public void SelectCells(List<XmlNode> cells)
    {
      // XML nodes are matched to HTML elements through their id attribute; nodes without an id or
      // with no matching element are skipped, so the list may be shorter than cells or empty.
      IHTMLDocument3 doc3 = _webBrowser.Document as IHTMLDocument3;
      List<IHTMLElement> list = new List<IHTMLElement>();
      for (int i = 0; i < cells.Count; i++)
      {
        XmlAttribute xmlKey = cells[i].Attributes["id"];
        if (xmlKey != null)
        {
          IHTMLElement element = doc3.getElementById(xmlKey.Value);
          if (element != null)
            list.Add(element);
        }
      }
      doc3 = null;
      // The selection lock wraps the change and is released with _editor_SelectionChanged
      // detached, even if selecting throws.
      _editor.LockSelectionChanged();
      try
      {
        _customSelectionSupport.SelectElements(list);
      }
      finally
      {
        SwitchOffMouseHandling(false);
      }
    }


    internal void ClearCustomSelection()
    {
      // Empties the custom selection shared by mouse and keyboard selection.
      _customSelectionSupport.Clear();
    }

    /// <summary>
    /// Mouse pointer appearance
    /// </summary>
    private enum CursorType
    {
      /// <summary>
      /// Each value maps to one cursor in SetCursor; a value with no case there makes SetCursor
      /// throw.
      /// </summary>
      ChangeColumnWidth = 0,
      ChangeTableWidth = 1,
      Text = 2,
      Arrow = 3,
      AddCell = 4,
      ArrowDown = 5,
      ArrowRight = 6,
      IBeam = 7,
    }

    /// <summary>
    /// Current table editing operation
    /// </summary>
    private enum EditState
    {
      /// <summary>
      /// Nothing is the idle state; mouse-down sets one of the others, and mouse-up returns to
      /// Nothing when a cell was recorded.
      /// </summary>
      Nothing = 0,
      ChangeColumnWidth = 1,
      ChangeTableWidth = 2,
      ColumnSelection = 3,
      RowSelection = 4,
      RangeSelection = 5,
    }
  }
}
