/*
 * Provides paint behaviors that MSHTML attaches to elements and calls back to draw extra graphics.
 * A base class adapts the COM painter and behavior interfaces to two overridable methods, Draw and
 * Notify. Init stores the behavior site and casts it to the paint site, which Invalidate then uses
 * to ask for a repaint and a fresh GetPainterInfo; drawing happens only while IsActive is true.
 * TableSliderBehavior draws one dashed gray guide line at a cursor offset. TableSelectionBehavior
 * turns a table selection into cell elements, converts them to body-relative rectangles and fills
 * them on each paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using C1.Win.XmlEditor.Internal.HTML;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal
{
  /// <summary>
  /// Subclasses override Draw and Notify; the COM entry points below forward to them, and the
  /// painter info they report comes from PaintFlag, ZOrderFlag and BorderMargin.
  /// </summary>
  internal abstract class RenderingBehaviorBase :
    IHTMLPainter,
    IElementBehavior,
    IElementBehaviorFactory,
    IDisposable
  {
    private IElementBehaviorSite _behaviorSite;
    private HTML_PAINTER _paintFlag;
    private HTML_PAINT_ZORDER _paintZOrder;
    private Rectangle _borderRect;
    private Pen _borderPen;
    private bool _isActive;

    /// <summary>
    /// Set only in Init and cleared in Dispose, so it is null before Init and after Dispose;
    /// Invalidate checks for that.
    /// </summary>
    protected IHTMLPaintSite _paintsite;
    
    #region IElementBehavior
    void IElementBehavior.Detach() { }
    
    void IElementBehavior.Init(IElementBehaviorSite pBehaviorSite)
    {
      _behaviorSite = pBehaviorSite;
      _paintsite = (IHTMLPaintSite)_behaviorSite;
    }

    void IElementBehavior.Notify(int dwEvent, IntPtr pVar)
    {
      Notify(dwEvent, pVar);
    }
    #endregion

    // IElementBehaviorFactory
    IElementBehavior IElementBehaviorFactory.FindBehavior(String bstrBehavior, String bstrBehaviorUrl, IElementBehaviorSite pSite)
    {
      // Every request gets this same instance back, whatever the name or URL, so one object serves
      // as factory, behavior and painter.
      return this;
    }

    #region IHTMLPainter
    void IHTMLPainter.Draw(
      int leftBounds, int topBounds, int rightBounds, int bottomBounds,
      int leftUpdate, int topUpdate, int rightUpdate, int bottomUpdate,
      int lDrawFlags, IntPtr hdc, IntPtr pvDrawObject)
    {
      // When inactive, the call returns without drawing; only the bounds and hdc are passed on,
      // and the update rectangle and flags are dropped.
      if (IsActive)
        Draw(leftBounds, topBounds, rightBounds, bottomBounds, hdc);
    }

    void IHTMLPainter.GetPainterInfo(HTML_PAINTER_INFO pInfo)
    {
      pInfo.lFlags = (int)_paintFlag;
      pInfo.lZOrder = (int)_paintZOrder;
      pInfo.iidDrawObject = Guid.Empty;

      // BorderMargin is copied into rcBounds field by field; for example, a Rectangle at (-2,-2)
      // of size 4x4 gives left -2, top -2, right 2 and bottom 2, since Right is X+Width and Bottom
      // is Y+Height.
      pInfo.rcBounds = new RECT();
      pInfo.rcBounds.left = _borderRect.Left;
      pInfo.rcBounds.top = _borderRect.Top;
      pInfo.rcBounds.right = _borderRect.Right;
      pInfo.rcBounds.bottom = _borderRect.Bottom;
    }

    /// <summary>
    /// IHTMLPainter interface's HitTestPoint method
    /// </summary>
    bool IHTMLPainter.HitTestPoint(int ptx, int pty, int[] pbHit, int[] plPartID)
    {
      // Returns false without writing pbHit or plPartID, so a hit is never reported.
      return false;
    }
    /// <summary>
    /// IHTMLPainter interface's OnResize method
    /// </summary>
    void IHTMLPainter.OnResize(int cx, int cy)
    {
    }
    #endregion
    
    /// <summary>
    /// Invalidate painer
    /// </summary>
    public void Invalidate()
    {
      // Does nothing when no paint site is held; otherwise it asks the site to query the painter
      // info again and repaint.
      if (_paintsite != null)
        _paintsite.InvalidatePainterInfo();
    }

		/// <summary>
		/// Get/Set border rect
		/// </summary>
    public Rectangle BorderMargin
    {
      get { return _borderRect; }
      set { _borderRect = value; }
    }

		/// <summary>
		/// Get/Set border pen
		/// </summary>
    public Pen BorderPenStyle
    {
      get { return _borderPen; }
      set { _borderPen = value; }
    }

		/// <summary>
		/// Get/Set HTML_PAINTER
		/// </summary>
    public HTML_PAINTER PaintFlag
    {
      get { return _paintFlag; }
      set { _paintFlag = value; }
    }

		/// <summary>
		/// Get/Set HTML_PAINT_ZORDER
		/// </summary>
    public HTML_PAINT_ZORDER ZOrderFlag
    {
      get { return _paintZOrder; }
      set { _paintZOrder = value; }
    }

		/// <summary>
		/// Get/Set whether a rendering is or is not active.
		/// </summary>
    public bool IsActive
    {
      get { return _isActive; }
      set
      {
        // Only a real change invalidates, so assigning the same value again causes no repaint.
        if (_isActive != value)
        {
          _isActive = value;
          Invalidate();
        }
      }
    }

		/// <summary>
		/// Initialize
		/// </summary>
    public RenderingBehaviorBase()
    {
      // The defaults are transparent, below content and active; subclasses change these in their
      // constructors.
      _paintFlag = HTML_PAINTER.HTMLPAINTER_TRANSPARENT;
      _paintZOrder = HTML_PAINT_ZORDER.HTMLPAINT_ZORDER_BELOW_CONTENT;
			_isActive = true;
    }

		/// <summary>
		/// Clean up
		/// </summary>
    public virtual void Dispose()
    {
      // Dropping the sites turns later Invalidate calls into no-ops.
      _paintsite = null;
      _behaviorSite = null;
    }

    #region Overridable methods

		/// <summary>
		/// Occur notification
		/// </summary>
    protected virtual void Notify(int dwEvent, IntPtr pVar) { }
		/// <summary>
		/// Draw
		/// </summary>
    protected virtual void Draw(int leftBounds, int topBounds, int rightBounds, int bottomBounds, IntPtr hdc) { }
    #endregion
  }

  /// <summary>
  /// Slider for table
  /// </summary>
  internal class TableSliderBehavior : RenderingBehaviorBase
  {
    /// <summary>
    /// Both cursor values are offsets from the left and top of the painted bounds; Draw uses only
    /// the one that matches the orientation.
    /// </summary>
    private int _cursorX;
    private int _cursorY;
    private bool _isHorizontal;
    private int _cookie;
    private Pen _pen;

    public TableSliderBehavior()
    {
      // Draws above content and starts inactive, so nothing is shown until a caller sets IsActive;
      // the Invalidate this triggers does nothing yet because no site is held.
      ZOrderFlag = HTML_PAINT_ZORDER.HTMLPAINT_ZORDER_ABOVE_CONTENT;
      IsActive = false;
      _cookie = 0;

      // The dashed pen belongs to this instance and is reused on every paint.
      _pen = new Pen(Color.Gray, 1);
      _pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
    }

    protected override void Draw(int leftBounds, int topBounds, int rightBounds, int bottomBounds, IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
      {
        if (IsHorizontalSlider)
        {
          // A horizontal slider draws a full-width line at topBounds + CursorY; with a bounds top
          // of 100 and CursorY 25, the line runs at y 125 from leftBounds to rightBounds.
          g.DrawLine(_pen, leftBounds, topBounds + _cursorY, rightBounds, topBounds + _cursorY);
        }
        else
        {
          // A vertical slider draws a full-height line at leftBounds + CursorX.
          g.DrawLine(_pen, leftBounds + _cursorX, topBounds, leftBounds + _cursorX, bottomBounds);
        }
      }
    }

		/// <summary>
		/// Get/Set cursor X position
		/// </summary>
    public int CursorX
    {
      get { return _cursorX; }
      set
      {
        if (_cursorX != value)
        {
          _cursorX = value;
          // Changing X repaints only a vertical slider, where X is the drawn coordinate; for a
          // horizontal slider the value is stored without a repaint. CursorY follows the same rule
          // the other way round.
          if (!IsHorizontalSlider)
            Invalidate();
        }
      }
    }

		/// <summary>
		/// Get/Set cursor Y position
		/// </summary>
    public int CursorY
    {
      get { return _cursorY; }
      set
      {
        if (_cursorY != value)
        {
          _cursorY = value;
          if (IsHorizontalSlider)
            Invalidate();
        }
      }
    }

		/// <summary>
		/// Get/Set whether slider is horizontal or not.
		/// </summary>
    public bool IsHorizontalSlider
    {
      get { return _isHorizontal; }
      set
      {
          // Switching orientation does not invalidate, so the line appears in its new direction
          // only at the next repaint.
          _isHorizontal = value;
      }
    }

		/// <summary>
		/// Get/Set cookie
		/// </summary>
    public int Cookie
    {
      get { return _cookie; }
      set { _cookie = value; }
    }
  }

  /// <summary>
  /// Display selection area of table
  /// </summary>
  internal sealed class TableSelectionBehavior : RenderingBehaviorBase
  {
    #region Members

    private int _cookie;
    private C1WebBrowserBase _browser;
    private List<Rectangle> _selectedCellRects;
    private List<IHTMLElement> _selectedElements;
    /// <summary>
    /// Lower-case tag names of table structure; ProcessCollapsed computes cells only when the
    /// range's parent element has one of these tags.
    /// </summary>
    private static List<string> _targetElements = new List<string>(new string[]{ "table", "tbody", "tfoot", "thead", "tr" });

    #endregion

    #region Ctor
    public TableSelectionBehavior(C1WebBrowserBase browser)
    {
      _cookie = 0;
      // Paints in place of the element background; IsActive stays true from the base constructor
      // until the first refresh sets it from the rectangle count.
      ZOrderFlag = HTML_PAINT_ZORDER.HTMLPAINT_ZORDER_REPLACE_BACKGROUND;
      PaintFlag = HTML_PAINTER.HTMLPAINTER_TRANSPARENT;
      _selectedCellRects = new List<Rectangle>();
      _selectedElements = new List<IHTMLElement>();
      _browser = browser;
    }
    #endregion

    #region Helper

    /// <summary>
    /// Sums offsetLeft and offsetTop up the offsetParent chain and stops before body; a cell at
    /// (10,5) inside a table at (20,30) gives (30,35). Parents passed over are released, but the
    /// passed element is not.
    /// </summary>
    private Point GetOffsetPoint(IHTMLElement element)
    {
      int offsetTop = 0;
      int offsetLeft = 0;

      IHTMLElement tmp = element;
      while (tmp != null && string.Compare(tmp.tagName, "body", true) != 0)
      {
        offsetLeft += tmp.offsetLeft;
        offsetTop += tmp.offsetTop;
        IHTMLElement el = tmp;
        tmp = tmp.offsetParent;
        if (el != element)
        {
          Common.ReleaseComObject(el);
        }
      }

      return new Point(offsetLeft, offsetTop);
    }

    /// <summary>
    /// Walks parentElement up to the nearest IHTMLTable, releasing each element except the start;
    /// it returns null if none is found, and the result may be the start element itself.
    /// </summary>
    private IHTMLTable GetParentTable(IHTMLElement element)
    {
      IHTMLElement tmp = element;
      while (tmp != null && !(tmp is IHTMLTable))
      {
        IHTMLElement el = tmp;
        tmp = tmp.parentElement;
        if (el != element)
        {
          Common.ReleaseComObject(el);
        }
      }
      return tmp as IHTMLTable;
    }

    /// <summary>
    /// Walks up to the enclosing cell; a caption met on the way stands for the table's first cell.
    /// The start element is never released and may be the result, so callers compare before
    /// releasing.
    /// </summary>
    private IHTMLTableCell GetParentCell(IHTMLElement element)
    {
      IHTMLElement tmp = element;
      while (tmp != null && !(tmp is IHTMLTableCell))
      {
        if (IsCaption(tmp))
        {
          IHTMLTable table = tmp.parentElement as IHTMLTable;
          if (tmp != element)
          {
            Common.ReleaseComObject(tmp);
          }
          tmp = GetFirstCell(table);
          Common.ReleaseComObject(table);
          break;
        }
        IHTMLElement el = tmp;
        tmp = tmp.parentElement;
        if (el != element)
        {
          Common.ReleaseComObject(el);
        }
      }
      return tmp as IHTMLTableCell;
    }

    private bool IsCaption(IHTMLElement element)
    {
      if (element == null)
        return false;

      return string.Equals(element.tagName, "caption", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns the first cell of the first row, or null for a null or empty table; the loops only
    /// take the first item.
    /// </summary>
    private IHTMLElement GetFirstCell(IHTMLTable table)
    {
      IHTMLElement ret = null;
      if (table != null)
      {
        IHTMLElementCollection rows = table.rows;
        foreach (IHTMLTableRow row in rows)
        {
          IHTMLElementCollection cells = row.cells;
          foreach (IHTMLElement cell in cells)
          {
            ret = cell;
            break;
          }
          Common.ReleaseComObject(cells);
          break;
        }
        Common.ReleaseComObject(rows);
      }

      return ret;
    }

    private void ProcessCollapsed(IHTMLTxtRange range)
    {
      // The earlier selection is released first, so a range outside any table still clears the
      // highlight.
      ClearSelectedElementss();
      IHTMLElement parentElement = range.parentElement();
      if (parentElement != null)
      {
        if (_targetElements.Contains(parentElement.tagName.ToLower()))
        {
          IMarkupServices markupServices = _browser.Document as IMarkupServices;
          IMarkupPointer pointer1;
          markupServices.CreateMarkupPointer(out pointer1);
          IMarkupPointer pointer2;
          markupServices.CreateMarkupPointer(out pointer2);
          // The two pointers bound the range, and their scopes give the start and end elements,
          // which GetParentCell maps to the first and last selected cells.
          markupServices.MovePointersToRange(range, pointer1, pointer2);
          IHTMLElement scope1;
          pointer1.CurrentScope(out scope1);
          IHTMLElement scope2;
          pointer2.CurrentScope(out scope2);
          Common.ReleaseComObject(pointer1);
          Common.ReleaseComObject(pointer2);
          IHTMLTableCell cell1 = GetParentCell(scope1);
          IHTMLTableCell cell2 = GetParentCell(scope2);
          // A scope that is itself the cell is kept, because it is the object compared in the loop
          // below.
          if (scope1 != cell1)
          {
            Common.ReleaseComObject(scope1);
          }
          if (scope2 != cell2)
          {
            Common.ReleaseComObject(scope2);
          }

          IHTMLTable htmlTable = GetParentTable(parentElement);
          IHTMLElementCollection rows = htmlTable.rows;
          bool startFrag = false;
          bool endFrag = false;
          int totalCellCount = 0;
          // Cells are visited in row order, and each cell from cell1 through cell2 is added; in a
          // 2x2 table with cell1 at row 1, column 2 and cell2 at row 2, column 1, two cells are
          // added. If cell2 comes before cell1, nothing is added.
          foreach (IHTMLTableRow row in rows)
          {
            IHTMLElementCollection cells = row.cells;
            Common.ReleaseComObject(row);
            totalCellCount += cells.length;
            foreach (IHTMLTableCell cell in cells)
            {
              if (cell == cell1)
              {
                startFrag = true;
              }
              if (startFrag && !endFrag)
              {
                AddSelectedElements(cell as IHTMLElement);
              }
              if (cell == cell2)
              {
                endFrag = true;
              }
              Common.ReleaseComObject(cell);
            }
          }
          // The caption is added only when the count matches; since cells without an id are never
          // added, a table holding such a cell cannot match.
          if (totalCellCount == _selectedElements.Count)
          {
            // if all cells selected, select caption
            object caption = htmlTable.caption;
            if (caption != null)
            {
              IHTMLElement ele = caption as IHTMLElement;
              if (ele != null)
              {
                AddSelectedElements(ele);
              }
              Common.ReleaseComObject(caption);
            }
          }
          Common.ReleaseComObject(rows);
          // GetParentTable may return parentElement itself, which is released just below, so it is
          // not released twice.
          if (htmlTable != parentElement)
          {
            Common.ReleaseComObject(htmlTable);
          }
        }
        Common.ReleaseComObject(parentElement);
      }

      RefreshSelectedCellPositions();
    }

    /// <summary>
    /// Each cell or caption gives its body-relative offset and its size; other elements are
    /// skipped.
    /// </summary>
    private void RefreshSelectedCellPositions()
    {
      _selectedCellRects.Clear();
      Point point;
      foreach (IHTMLElement ele in _selectedElements)
      {
        if (ele is IHTMLTableCell || IsCaption(ele))
        {
          point = GetOffsetPoint(ele);
          _selectedCellRects.Add(new Rectangle(point.X, point.Y, ele.offsetWidth, ele.offsetHeight));
        }
      }

      Invalidate();
      
      // The behavior is active only while a rectangle exists, so an empty selection paints
      // nothing.
      this.IsActive = _selectedCellRects.Count > 0;
    }

    private void ClearSelectedElementss()
    {
      foreach (IHTMLElement ele in _selectedElements)
      {
        Common.ReleaseComObject(ele);
      }
      _selectedElements.Clear();
    }

    /// <summary>
    /// Stores the element looked up again by id, which ClearSelectedElementss later releases;
    /// elements without an id, or a document without IHTMLDocument3, add nothing.
    /// </summary>
    private void AddSelectedElements(IHTMLElement element)
    {
      IHTMLDocument3 doc3 = _browser.Document as IHTMLDocument3;
      if (doc3 != null)
      {
        if (!string.IsNullOrEmpty(element.id))
        {
          IHTMLElement target = doc3.getElementById(element.id);
          if (target != null)
            _selectedElements.Add(target);
        }
      }
    }

    protected override void Draw(int leftBounds, int topBounds, int rightBounds, int bottomBounds, IntPtr hdc)
    {
      using (Graphics g = Graphics.FromHdc(hdc))
      {
        foreach (Rectangle rc in _selectedCellRects)
        {
          // Each rectangle is shifted by the bounds and inset; a cell at (10,20) of size 50x30
          // with bounds at (0,0) fills from (12,22) with size 47x27.
          g.FillRectangle(System.Drawing.Brushes.Black, leftBounds + rc.Left + 2, topBounds + rc.Top + 2, rc.Width - 3, rc.Height - 3);
        }
      }
    }

    #endregion

    #region Public methods

    public void RefreshSelection()
    {
      RefreshSelectedCellPositions();
    }

    /// <summary>
    /// The caller's list is only read; each element is looked up again by id, so the caller keeps
    /// its own references.
    /// </summary>
    public void ProcessCustomSelectionChanged(List<IHTMLElement> selectedElements)
    {
      ClearSelectedElementss();
      foreach (IHTMLElement ele in selectedElements)
      {
        AddSelectedElements(ele);
      }
      RefreshSelectedCellPositions();
    }

    /// <summary>
    /// Only a selection with exactly one text range reaches ProcessCollapsed; an early return
    /// leaves the previous highlight unchanged.
    /// </summary>
    public void ProcessSimpleSelectionChanged()
    {
      object htmlSelection = null;
      object rangeCollection = null;
      try
      {
        htmlSelection = _browser.Document.selection;
        if (htmlSelection == null)
          return;

        IHTMLSelectionObject2 selection2 = htmlSelection as IHTMLSelectionObject2;
        if (selection2 == null)
          return;

        rangeCollection = selection2.createRangeCollection();
        if (rangeCollection == null)
          return;

        IHTMLTxtRangeCollection ranges = rangeCollection as IHTMLTxtRangeCollection;
        if (ranges == null)
          return;

        // in this matter, only one range can be selected.
        if (ranges.length == 1)
        {
          foreach (IHTMLTxtRange range in ranges)
          {
            ProcessCollapsed(range);
            Common.ReleaseComObject(range);
          }
        }
      }
      finally
      {
        // don't leak memory
        if (htmlSelection != null)
        {
          // Runs on every path, including the early returns above.
          Common.ReleaseComObject(htmlSelection);
        }
        if (rangeCollection != null)
        {
          Common.ReleaseComObject(rangeCollection);
        }
      }
    }
    #endregion

    #region Properties
    public int Cookie
    {
      get { return _cookie; }
      set { _cookie = value; }
    }
    #endregion

    #region IDisposable
    public override void Dispose()
    {
      // Releases the held cell references before the base drops the sites.
      ClearSelectedElementss();
      base.Dispose();
    }
    #endregion
  }
}
