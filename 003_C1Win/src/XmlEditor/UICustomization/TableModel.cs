/*
 * Maps an XHTML table element onto a rectangular grid of cells and edits the element through that
 * grid. The constructor climbs to the enclosing table, and RecalculateTable collects its rows,
 * places each td or th at the first free grid position and records every position its rowspan and
 * colspan cover, so one TableCell can fill several slots. AddRows, AddColumns, DeleteRow and
 * DeleteColumn change the XML elements directly, then call RecalculateTable(true) so the grid, the
 * cell list and the colgroup's col count match the new shape. TableCell and TableColumn each wrap
 * one td/th or col element and read or write its span and alignment attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	/// Grid view of an XHTML table element: rows (tr in thead/tbody/tfoot or directly in the table),
	/// the cells covering each grid place once row and column spans are counted, and the columns of
	/// its colgroup.
	/// </summary>
	public class Table
	{
		/// <summary>
		/// Null when neither the node nor any ancestor is named table; RecalculateTable then
		/// returns at once and the grid keeps its initial 0 by 0 size.
		/// </summary>
		private XmlElement _table;
		/// <summary>
		/// Grid row r is _rows[r]: tr children of the table and tr children of its thead, tbody and
		/// tfoot, in the order those children appear.
		/// </summary>
		private List<XmlElement> _rows = new List<XmlElement>();
		/// <summary>
		/// _grid[row, column] is the cell covering that place, or null where no cell reaches, as at
		/// the end of a short row; a spanned cell fills several slots.
		/// </summary>
		private TableCell[,] _grid = new TableCell[0, 0];
		/// <summary>
		/// Each td or th once, in placement order; GetCell searches this list.
		/// </summary>
		private List<TableCell> _cells = new List<TableCell>();

		/// <summary>The table holding the node (or the node itself when it is a table).</summary>
		public Table(XmlNode node)
		{
			while (node != null && node.Name != "table")
				node = node.ParentNode;
			_table = node as XmlElement;
			// fixColumns is false here, so building the view never adds or removes col elements.
			RecalculateTable(false);
		}

		public XmlElement Node { get { return _table; } }
		public int RowCount { get { return _grid.GetLength(0); } }
		public int ColumnCount { get { return _grid.GetLength(1); } }

		/// <summary>
		/// Indexes outside RowCount or ColumnCount throw IndexOutOfRangeException from the array.
		/// </summary>
		public TableCell this[int row, int column] { get { return _grid[row, column]; } }

		/// <summary>Rebuilds the grid from the elements; with fixColumns the colgroup gets one col per grid column.</summary>
		public void RecalculateTable(bool fixColumns)
		{
			_rows.Clear();
			_cells.Clear();
			if (_table == null)
				return;
			// Only the table's children and their children are examined, so rows of a table nested
			// inside a cell are not taken.
			foreach (XmlNode child in _table.ChildNodes)
			{
				if (child.Name == "tr")
					_rows.Add((XmlElement)child);
				else if (child.Name == "thead" || child.Name == "tbody" || child.Name == "tfoot")
					foreach (XmlNode tr in child.ChildNodes)
						if (tr.Name == "tr")
							_rows.Add((XmlElement)tr);
			}
			// Key packs the row into the high 32 bits and the column into the low 32; the map
			// holds every slot already taken, including slots reserved by rowspans from rows
			// above.
			Dictionary<long, TableCell> map = new Dictionary<long, TableCell>();
			int columns = 0;
			for (int r = 0; r < _rows.Count; r++)
			{
				int c = 0;
				foreach (XmlNode td in _rows[r].ChildNodes)
				{
					if (td.Name != "td" && td.Name != "th")
						continue;
					// Skip slots a rowspan from an earlier row has taken. Example: row 0 holds a
					// td with rowspan 2 at column 0, so the first td of row 1 starts at column 1.
					while (map.ContainsKey(Key(r, c)))
						c++;
					TableCell cell = new TableCell((XmlElement)td, r, c);
					_cells.Add(cell);
					// The rowspan is clipped at the last row, so a span past the end adds no rows;
					// the colspan is not clipped and widens the grid.
					for (int dr = 0; dr < cell.RowSpan && r + dr < _rows.Count; dr++)
						for (int dc = 0; dc < cell.ColSpan; dc++)
							map[Key(r + dr, c + dc)] = cell;
					c += cell.ColSpan;
					// columns ends as the widest row's extent, spans included.
					columns = Math.Max(columns, c);
				}
			}
			_grid = new TableCell[_rows.Count, columns];
			foreach (KeyValuePair<long, TableCell> pair in map)
				_grid[(int)(pair.Key >> 32), (int)(pair.Key & 0xFFFFFFFF)] = pair.Value;
			if (fixColumns)
			{
				// Creates a colgroup when the table has none, so a recalculation with fixColumns
				// always leaves one.
				XmlElement colgroup = ColGroup(true);
				int count = 0;
				foreach (XmlElement col in Cols(colgroup))
					count += SpanOf(col);
				// Plain col elements are appended until the spans add up to the grid width, then
				// cols are removed from the end while the sum is still larger. Example: 3 columns
				// and one col with span 2 get one new col (sum 3); 2 columns and three single cols
				// lose the last one (sum 2).
				for (; count < columns; count++)
					colgroup.AppendChild(Create("col"));
				List<XmlElement> cols = Cols(colgroup);
				for (int i = cols.Count - 1; i >= 0 && count > columns; i--)
				{
					count -= SpanOf(cols[i]);
					colgroup.RemoveChild(cols[i]);
				}
			}
		}

		private static long Key(int row, int column)
		{
			// Casting the column to uint stops sign extension from filling the high half that
			// holds the row.
			return ((long)row << 32) | (uint)column;
		}

		private XmlElement Create(string name)
		{
			// New elements take the table's namespace, so they belong to the same XHTML namespace
			// instead of none.
			return _table.OwnerDocument.CreateElement(name, _table.NamespaceURI);
		}

		private XmlElement CreateCell()
		{
			// A new cell holds a p with Common.NBSP text rather than being left empty.
			XmlElement td = Create("td");
			XmlElement p = Create("p");
			p.AppendChild(_table.OwnerDocument.CreateTextNode(Common.NBSP));
			td.AppendChild(p);
			return td;
		}

		/// <summary>
		/// With create, a missing colgroup is inserted before the first element child that is not a
		/// caption; when there is none, InsertBefore with a null reference appends it at the end.
		/// </summary>
		private XmlElement ColGroup(bool create)
		{
			foreach (XmlNode child in _table.ChildNodes)
				if (child.Name == "colgroup")
					return (XmlElement)child;
			if (!create)
				return null;
			XmlElement colgroup = Create("colgroup");
			XmlNode before = null;
			foreach (XmlNode child in _table.ChildNodes)
				if (child.NodeType == XmlNodeType.Element && child.Name != "caption")
				{
					before = child;
					break;
				}
			_table.InsertBefore(colgroup, before);
			return colgroup;
		}

		private static List<XmlElement> Cols(XmlElement colgroup)
		{
			List<XmlElement> cols = new List<XmlElement>();
			if (colgroup != null)
				foreach (XmlNode n in colgroup.ChildNodes)
					if (n.Name == "col")
						cols.Add((XmlElement)n);
			return cols;
		}

		private static int SpanOf(XmlElement col)
		{
			// The span read, 1 by default, is raised to at least 1.
			return Math.Max(1, XmlNodeHelper.ReadIntAttribute(col.Attributes, "span", 1));
		}

		/// <summary>The column at a grid index, from the colgroup's col elements (made when missing).</summary>
		public TableColumn Column(int index)
		{
			RecalculateTable(true);
			int start = 0;
			foreach (XmlElement col in Cols(ColGroup(true)))
			{
				int span = SpanOf(col);
				if (index < start + span)
					return new TableColumn(col);
				start += span;
			}
			return null;
		}

		/// <summary>The cell element holding the node.</summary>
		public TableCell GetCell(XmlNode node)
		{
			// The enclosing cell element is matched by reference against the cells of the last
			// recalculation; a node outside this table's grid gives null.
			XmlNode cellNode = XmlNodeHelper.GetTableCell(node);
			foreach (TableCell cell in _cells)
				if (cell.Node == cellNode)
					return cell;
			return null;
		}

		public int GetCellColumnIndex(XmlNode node)
		{
			TableCell cell = GetCell(node);
			// Column is the grid column where the cell starts, the leftmost one of its colspan.
			return cell != null ? cell.Column : -1;
		}

		public void AddRows(int count)
		{
			// New rows go under the last row's parent, e.g. its tbody, or straight under the table
			// when it has no rows; each gets ColumnCount empty cells, at least one.
			XmlNode parent = _rows.Count > 0 ? _rows[_rows.Count - 1].ParentNode : _table;
			for (int i = 0; i < count; i++)
			{
				XmlElement tr = Create("tr");
				for (int c = 0; c < Math.Max(1, ColumnCount); c++)
					tr.AppendChild(CreateCell());
				parent.AppendChild(tr);
			}
			RecalculateTable(true);
		}

		public void AddColumns(int count)
		{
			// Cells are appended after the last child of each tr, so every row grows by count at
			// its right end.
			foreach (XmlElement tr in _rows)
				for (int i = 0; i < count; i++)
					tr.AppendChild(CreateCell());
			RecalculateTable(true);
		}

		/// <summary>
		/// _grid and _rows still describe the table before the deletion, so index + 1 is the row
		/// below throughout the loop.
		/// </summary>
		public void DeleteRow(int index)
		{
			for (int c = 0; c < ColumnCount; c++)
			{
				TableCell cell = _grid[index, c];
				if (cell == null)
					continue;
				// A cell spanning several columns shows up once per column; the check cell.Column
				// == c changes each cell only once. A cell that started above this row loses one
				// row of span.
				if (cell.RowSpan > 1 && cell.Row != index)
				{
					if (cell.Column == c)
						cell.RowSpan = cell.RowSpan - 1;
				}
				else if (cell.RowSpan > 1 && cell.Column == c && index + 1 < RowCount)
				{
					// The cell starts in the deleted row: it moves down one row.
					cell.Node.ParentNode.RemoveChild(cell.Node);
					XmlElement next = _rows[index + 1];
					XmlNode before = null;
					// Looks right of the moved cell's span for the first cell that starts in the
					// next row; when none is found, before stays null and InsertBefore appends at
					// the end of that tr.
					for (int nc = c + cell.ColSpan; nc < ColumnCount && before == null; nc++)
						if (_grid[index + 1, nc] != null && _grid[index + 1, nc].Row == index + 1)
							before = _grid[index + 1, nc].Node;
					next.InsertBefore(cell.Node, before);
					// Example: a cell at row 2 with rowspan 3 is moved into row 3 when row 2 is
					// deleted and keeps rowspan 2.
					cell.RowSpan = cell.RowSpan - 1;
				}
			}
			// Removing the tr also drops every cell that starts in it and was not moved down.
			_rows[index].ParentNode.RemoveChild(_rows[index]);
			RecalculateTable(true);
		}

		public void DeleteColumn(int index)
		{
			// done keeps a cell with a rowspan from being changed once for each row it covers.
			List<TableCell> done = new List<TableCell>();
			for (int r = 0; r < RowCount; r++)
			{
				TableCell cell = _grid[r, index];
				if (cell == null || done.Contains(cell))
					continue;
				done.Add(cell);
				// Example: a td with colspan 3 over columns 1 to 3 gets colspan 2 when column 2 is
				// deleted; a cell one column wide is removed.
				if (cell.ColSpan > 1)
					cell.ColSpan = cell.ColSpan - 1;
				else
					cell.Node.ParentNode.RemoveChild(cell.Node);
			}
			RecalculateTable(true);
		}
	}

	public class TableCell
	{
		private XmlElement _node;
		private int _row;
		private int _column;

		internal TableCell(XmlElement node, int row, int column)
		{
			_node = node;
			_row = row;
			_column = column;
		}

		public XmlElement Node { get { return _node; } }
		internal int Row { get { return _row; } }
		internal int Column { get { return _column; } }

		public int ColSpan
		{
			// A missing or smaller value counts as 1.
			get { return Math.Max(1, XmlNodeHelper.ReadIntAttribute(_node.Attributes, "colspan", 1)); }
			set { SetSpan("colspan", value); }
		}

		public int RowSpan
		{
			get { return Math.Max(1, XmlNodeHelper.ReadIntAttribute(_node.Attributes, "rowspan", 1)); }
			set { SetSpan("rowspan", value); }
		}

		private void SetSpan(string name, int value)
		{
			// A span of 1 or less removes the attribute, since 1 is the default; so RowSpan - 1
			// reaching 1 leaves no rowspan attribute.
			if (value > 1)
				_node.SetAttribute(name, value.ToString());
			else
				_node.RemoveAttribute(name);
		}

		public HorizontalAlignment HAlignment
		{
			get { return XHTMLItemBase.StringToHAlign(_node.GetAttribute("align")); }
			// Default removes the attribute; any other value is written as the enum name in lower
			// case.
			set { TableColumn.SetAlign(_node, "align", value == HorizontalAlignment.Default ? null : value.ToString().ToLowerInvariant()); }
		}

		public VerticalAlignment VAlignment
		{
			get { return XHTMLItemBase.StringToVAlign(_node.GetAttribute("valign")); }
			set { TableColumn.SetAlign(_node, "valign", value == VerticalAlignment.Default ? null : value.ToString().ToLowerInvariant()); }
		}
	}

	/// <summary>
	/// Wraps one col element of the colgroup, which may cover several grid columns through its
	/// span.
	/// </summary>
	public class TableColumn
	{
		private XmlElement _node;

		internal TableColumn(XmlElement node)
		{
			_node = node;
		}

		public XmlElement Node { get { return _node; } }

		public int Span
		{
			// Reads as SpanOf does; setting 1 or less removes the span attribute.
			get { return Math.Max(1, XmlNodeHelper.ReadIntAttribute(_node.Attributes, "span", 1)); }
			set
			{
				if (value > 1)
					_node.SetAttribute("span", value.ToString());
				else
					_node.RemoveAttribute("span");
			}
		}

		public HorizontalAlignment HAlignment
		{
			get { return XHTMLItemBase.StringToHAlign(_node.GetAttribute("align")); }
			set { SetAlign(_node, "align", value == HorizontalAlignment.Default ? null : value.ToString().ToLowerInvariant()); }
		}

		public VerticalAlignment VAlignment
		{
			get { return XHTMLItemBase.StringToVAlign(_node.GetAttribute("valign")); }
			set { SetAlign(_node, "valign", value == VerticalAlignment.Default ? null : value.ToString().ToLowerInvariant()); }
		}

		/// <summary>
		/// A null value removes the attribute. TableCell uses this setter as well.
		/// </summary>
		internal static void SetAlign(XmlElement node, string name, string value)
		{
			if (value == null)
				node.RemoveAttribute(name);
			else
				node.SetAttribute(name, value);
		}
	}
}
