using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor.Internal
{
	internal class CustomSelectionChangeEventArgs : EventArgs
	{
		private List<IHTMLElement> _selectedElements;

		public CustomSelectionChangeEventArgs(List<IHTMLElement> selectedElements)
		{
			_selectedElements = selectedElements;
		}

		public List<IHTMLElement> SelectedElements { get { return _selectedElements; } }
	}

	internal delegate void CustomSelectionChangeEventHandler(object sender, CustomSelectionChangeEventArgs e);

	/// <summary>
	/// A set of table cells selected by the editor itself (MSHTML selects only one text range). Every
	/// change raises OnSelectionChanged with the whole set.
	/// </summary>
	internal class CustomSelectionSupport : IDisposable
	{
		private C1WebBrowserBase _browser;
		private List<IHTMLElement> _selected = new List<IHTMLElement>();

		public event CustomSelectionChangeEventHandler OnSelectionChanged;

		public CustomSelectionSupport(C1WebBrowserBase browser)
		{
			_browser = browser;
		}

		public bool IsEmpty { get { return _selected.Count == 0; } }

		public List<IHTMLElement> SelectedElements { get { return _selected; } }

		public void SelectElements(List<IHTMLElement> elements)
		{
			_selected = new List<IHTMLElement>(elements);
			RaiseChanged();
		}

		internal void Add(IHTMLElement element)
		{
			if (!_selected.Contains(element))
			{
				_selected.Add(element);
				RaiseChanged();
			}
		}

		public void Clear()
		{
			if (_selected.Count == 0)
				return;
			_selected = new List<IHTMLElement>();
			RaiseChanged();
		}

		private void RaiseChanged()
		{
			if (OnSelectionChanged != null)
				OnSelectionChanged(this, new CustomSelectionChangeEventArgs(_selected));
		}

		public void Dispose()
		{
			_selected.Clear();
			OnSelectionChanged = null;
		}

		/// <summary>Row and column of each cell of a table, spans counted, as a grid of cells.</summary>
		internal static IHTMLTableCell[,] GetGrid(IHTMLTable table)
		{
			IHTMLElementCollection rows = table.rows as IHTMLElementCollection;
			int rowCount = rows.length;
			int columns = 0;
			IHTMLTableCell[,] result;
			Dictionary<long, IHTMLTableCell> map = new Dictionary<long, IHTMLTableCell>();
			for (int r = 0; r < rowCount; r++)
			{
				IHTMLTableRow row = rows.item(r, r) as IHTMLTableRow;
				IHTMLElementCollection cells = row.cells as IHTMLElementCollection;
				int c = 0;
				for (int i = 0; i < cells.length; i++)
				{
					IHTMLTableCell cell = cells.item(i, i) as IHTMLTableCell;
					while (map.ContainsKey(((long)r << 32) | (uint)c))
						c++;
					for (int dr = 0; dr < Math.Max(1, cell.rowSpan); dr++)
						for (int dc = 0; dc < Math.Max(1, cell.colSpan); dc++)
							map[((long)(r + dr) << 32) | (uint)(c + dc)] = cell;
					c += Math.Max(1, cell.colSpan);
					columns = Math.Max(columns, c);
				}
			}
			result = new IHTMLTableCell[rowCount, columns];
			foreach (KeyValuePair<long, IHTMLTableCell> pair in map)
			{
				int r = (int)(pair.Key >> 32);
				int c = (int)(pair.Key & 0xFFFFFFFF);
				if (r < rowCount)
					result[r, c] = pair.Value;
			}
			return result;
		}

		internal static IHTMLTable GetTable(IHTMLElement element)
		{
			while (element != null && !(element is IHTMLTable))
				element = element.parentElement;
			return element as IHTMLTable;
		}

		internal static bool Find(IHTMLTableCell[,] grid, IHTMLTableCell cell, out int row, out int column)
		{
			for (row = 0; row < grid.GetLength(0); row++)
				for (column = 0; column < grid.GetLength(1); column++)
					if (Object.ReferenceEquals(grid[row, column], cell))
						return true;
			row = column = -1;
			return false;
		}
	}

	/// <summary>Mouse selection of cell rectangles, whole columns and whole rows.</summary>
	internal class MouseTableSelection
	{
		private C1WebBrowserBase _browser;
		private CustomSelectionSupport _selection;
		private IHTMLTableCell _firstCell;

		public MouseTableSelection(C1WebBrowserBase browser, CustomSelectionSupport selection)
		{
			_browser = browser;
			_selection = selection;
		}

		public IHTMLTableCell FirstCell
		{
			get { return _firstCell; }
			set { _firstCell = value; }
		}

		public void Clear()
		{
			_selection.Clear();
		}

		public bool IsHighlight(IHTMLTableCell cell)
		{
			return _selection.SelectedElements.Contains(cell as IHTMLElement);
		}

		public void SelectElement(IHTMLElement element)
		{
			_selection.Add(element);
		}

		public void SelectRectRange(IHTMLTableCell first, IHTMLTableCell last)
		{
			IHTMLTable table = CustomSelectionSupport.GetTable(first as IHTMLElement);
			if (table == null)
				return;
			IHTMLTableCell[,] grid = CustomSelectionSupport.GetGrid(table);
			int r1, c1, r2, c2;
			if (!CustomSelectionSupport.Find(grid, first, out r1, out c1) || !CustomSelectionSupport.Find(grid, last, out r2, out c2))
				return;
			SelectGrid(grid, Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2), false);
		}

		public void SelectColumns(int x, int y, int toX, bool add)
		{
			IHTMLTableCell[,] grid;
			int row, column, toColumn;
			if (!Locate(x, y, toX, y, out grid, out row, out column, out toColumn, true))
				return;
			SelectGrid(grid, 0, Math.Min(column, toColumn), grid.GetLength(0) - 1, Math.Max(column, toColumn), add);
		}

		public void SelectRows(int x, int y, int toY, bool add)
		{
			IHTMLTableCell[,] grid;
			int row, column, toRow;
			if (!Locate(x, y, x, toY, out grid, out column, out row, out toRow, false))
				return;
			SelectGrid(grid, Math.Min(row, toRow), 0, Math.Max(row, toRow), grid.GetLength(1) - 1, add);
		}

		private bool Locate(int x, int y, int toX, int toY, out IHTMLTableCell[,] grid, out int fixedIndex, out int from, out int to, bool columns)
		{
			grid = null;
			fixedIndex = from = to = -1;
			if (_browser.Document == null)
				return false;
			IHTMLTableCell start = _browser.Document.elementFromPoint(x, y) as IHTMLTableCell;
			IHTMLTableCell end = _browser.Document.elementFromPoint(toX, toY) as IHTMLTableCell;
			IHTMLTable table = CustomSelectionSupport.GetTable(start as IHTMLElement);
			if (start == null || table == null)
				return false;
			grid = CustomSelectionSupport.GetGrid(table);
			int r1, c1, r2, c2;
			if (!CustomSelectionSupport.Find(grid, start, out r1, out c1))
				return false;
			if (end == null || !CustomSelectionSupport.Find(grid, end, out r2, out c2))
			{
				r2 = r1;
				c2 = c1;
			}
			fixedIndex = columns ? r1 : c1;
			from = columns ? c1 : r1;
			to = columns ? c2 : r2;
			return true;
		}

		private void SelectGrid(IHTMLTableCell[,] grid, int r1, int c1, int r2, int c2, bool add)
		{
			List<IHTMLElement> list = add ? new List<IHTMLElement>(_selection.SelectedElements) : new List<IHTMLElement>();
			for (int r = r1; r <= r2; r++)
				for (int c = c1; c <= c2; c++)
				{
					IHTMLElement cell = grid[r, c] as IHTMLElement;
					if (cell != null && !list.Contains(cell))
						list.Add(cell);
				}
			_selection.SelectElements(list);
		}
	}

	/// <summary>Shift+arrow selection of cell rectangles, growing from the cell that holds the caret.</summary>
	internal class KeyboardTableSelection : IDisposable
	{
		private C1WebBrowserBase _browser;
		private CustomSelectionSupport _selection;
		private bool _isActive;
		private IHTMLTableCell _anchor;
		private int _row, _column;

		public KeyboardTableSelection(C1WebBrowserBase browser, CustomSelectionSupport selection)
		{
			_browser = browser;
			_selection = selection;
		}

		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				_isActive = value;
				if (!value)
					_anchor = null;
			}
		}

		/// <summary>Moves the free corner of the rectangle by the arrow key; false when the caret is in no cell.</summary>
		public bool SelectCellsRange(IHTMLEventObj ev)
		{
			IHTMLElement src = ev.SrcElement;
			IHTMLTable table = CustomSelectionSupport.GetTable(src);
			if (table == null)
				return false;
			IHTMLTableCell[,] grid = CustomSelectionSupport.GetGrid(table);
			if (!_isActive || _anchor == null)
			{
				IHTMLElement cell = src;
				while (cell != null && !(cell is IHTMLTableCell))
					cell = cell.parentElement;
				if (cell == null || !CustomSelectionSupport.Find(grid, cell as IHTMLTableCell, out _row, out _column))
					return false;
				_anchor = cell as IHTMLTableCell;
				_isActive = true;
			}
			int ar, ac;
			CustomSelectionSupport.Find(grid, _anchor, out ar, out ac);
			switch (ev.keyCode)
			{
				case 37: _column = Math.Max(0, _column - 1); break;
				case 38: _row = Math.Max(0, _row - 1); break;
				case 39: _column = Math.Min(grid.GetLength(1) - 1, _column + 1); break;
				case 40: _row = Math.Min(grid.GetLength(0) - 1, _row + 1); break;
			}
			List<IHTMLElement> list = new List<IHTMLElement>();
			for (int r = Math.Min(ar, _row); r <= Math.Max(ar, _row); r++)
				for (int c = Math.Min(ac, _column); c <= Math.Max(ac, _column); c++)
					if (grid[r, c] != null && !list.Contains(grid[r, c] as IHTMLElement))
						list.Add(grid[r, c] as IHTMLElement);
			_selection.SelectElements(list);
			return true;
		}

		public void Dispose()
		{
			_anchor = null;
		}
	}

	/// <summary>Paints the custom cell selection through the editor's selection stylesheet.</summary>
	internal class CustomTableSelectionVisualizer : IDisposable
	{
		private const string SelectedClass = "c1-selected-cell";
		private C1WebBrowserBase _browser;
		private List<IHTMLElement> _painted = new List<IHTMLElement>();

		public CustomTableSelectionVisualizer(C1WebBrowserBase browser)
		{
			_browser = browser;
		}

		public void ProcessCustomSelectionChanged(List<IHTMLElement> elements)
		{
			Unpaint();
			foreach (IHTMLElement el in elements)
			{
				el.className = string.IsNullOrEmpty(el.className) ? SelectedClass : el.className + " " + SelectedClass;
				_painted.Add(el);
			}
			_browser.CustomSelectionCSS = _painted.Count > 0 ? "." + SelectedClass + " { background-color: Highlight; color: HighlightText; }" : string.Empty;
		}

		public void ProcessSimpleSelectionChanged()
		{
			Unpaint();
			_browser.CustomSelectionCSS = string.Empty;
		}

		private void Unpaint()
		{
			foreach (IHTMLElement el in _painted)
			{
				string cls = (el.className ?? string.Empty).Replace(SelectedClass, string.Empty).Trim();
				el.className = cls;
			}
			_painted.Clear();
		}

		public void Dispose()
		{
			_painted.Clear();
		}
	}

	/// <summary>
	/// Marks text ranges of an MSHTML document as highlighted segments, keyed by the object each one
	/// stands for, and shows a tooltip for the segment under the mouse.
	/// </summary>
	internal class Highlighter : IDisposable
	{
		protected IHTMLDocument2 _doc;
		protected IMarkupServices _markupServices;
		protected IMarkupPointer _markupPointer1;
		protected IMarkupPointer _markupPointer2;
		protected bool _useTooltip;
		protected Hashtable _markers = new Hashtable();
		private IHighlightRenderingServices _renderingServices;
		private IDisplayServices _displayServices;
		private IHTMLRenderStyle _renderStyle;

		public Highlighter(IHTMLDocument2 doc)
		{
			_doc = doc;
			_markupServices = doc as IMarkupServices;
			_renderingServices = doc as IHighlightRenderingServices;
			_displayServices = doc as IDisplayServices;
			if (_markupServices != null)
			{
				_markupServices.CreateMarkupPointer(out _markupPointer1);
				_markupServices.CreateMarkupPointer(out _markupPointer2);
			}
			IHTMLDocument4 doc4 = doc as IHTMLDocument4;
			if (doc4 != null)
			{
				_renderStyle = doc4.createRenderStyle(null);
				_renderStyle.textDecoration = "underline";
				_renderStyle.textUnderlineStyle = "wave";
				_renderStyle.textDecorationColor = "red";
			}
		}

		protected void AddMarker(IHTMLTxtRange range, object key)
		{
			if (_renderingServices == null || _displayServices == null || range == null)
				return;
			_markupServices.MovePointersToRange(range, _markupPointer1, _markupPointer2);
			IDisplayPointer start, end;
			_displayServices.CreateDisplayPointer(out start);
			_displayServices.CreateDisplayPointer(out end);
			start.MoveToMarkupPointer(_markupPointer1, null);
			end.MoveToMarkupPointer(_markupPointer2, null);
			IHighlightSegment segment;
			_renderingServices.AddSegment(start, end, _renderStyle, out segment);
			_markers[key] = segment;
		}

		protected void SelectMarker(IHighlightSegment segment)
		{
			ISegment seg = segment as ISegment;
			if (seg == null)
				return;
			seg.GetPointers(_markupPointer1, _markupPointer2);
			IHTMLTxtRange range = Common.CreateHTMLRange(_doc);
			_markupServices.MoveRangeToPointers(_markupPointer1, _markupPointer2, range);
			range.select();
		}

		public virtual void ClearAll()
		{
			if (_renderingServices != null)
			{
				foreach (object segment in _markers.Values)
					_renderingServices.RemoveSegment(segment as IHighlightSegment);
			}
			_markers.Clear();
		}

		protected virtual void ShowTooltip(int x, int y, object key)
		{
		}

		protected virtual void HideTooltip()
		{
		}

		internal virtual void Dispose()
		{
			ClearAll();
			Common.ReleaseComObject(_markupPointer1);
			Common.ReleaseComObject(_markupPointer2);
			_markupPointer1 = _markupPointer2 = null;
		}

		void IDisposable.Dispose()
		{
			Dispose();
		}
	}

	/// <summary>What a tag marker looks like and which elements get one.</summary>
	internal class MarkerInfo
	{
		public enum MarkerPlacement
		{
			Before,
			After,
			BeforeAfter
		}

		private string _tagName;
		private string _className;

		public MarkerInfo(string tagName, string className, MarkerPlacement placement)
		{
			_tagName = tagName;
			_className = className;
			Placement = placement;
			Background = Brushes.LightYellow;
			Border = Pens.Gray;
			TextFont = SystemFonts.DefaultFont;
			Width = 30;
		}

		public MarkerPlacement Placement { get; set; }
		public Brush Background { get; set; }
		public Pen Border { get; set; }
		public Font TextFont { get; set; }
		public int Width { get; set; }

		/// <summary>An empty tag or class name matches any.</summary>
		public bool RequiredDrawMarker(string tagName, string className)
		{
			return (string.IsNullOrEmpty(_tagName) || string.Compare(_tagName, tagName, true) == 0) &&
				(string.IsNullOrEmpty(_className) || string.Compare(_className, className, true) == 0);
		}

		/// <summary>The marker shows the element's tag, opening before it and closing after it.</summary>
		public string OutputText(bool before, IHTMLElement element)
		{
			string tag = element.tagName.ToLowerInvariant();
			return before ? tag : "/" + tag;
		}
	}
}
