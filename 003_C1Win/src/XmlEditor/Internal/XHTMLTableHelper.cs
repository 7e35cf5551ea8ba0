/*
 * Turns the editor's selection into table commands. SelectedCells maps each selection range to the
 * table cell that holds it, and the boolean properties test that set so callers can enable or
 * disable commands. The Select methods build a selection with one range per cell. Execute works
 * out the grid rectangle that the selected cells cover, spans included, and passes it to the
 * delete, insert, merge or split edits on the XML. Each edit ends with RecalculateTable so that
 * the Table grid matches the changed XML, and Finish then picks the node for the caret. Every
 * member reads the selection again, so nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace C1.Win.XmlEditor.Internal
{
	using Table = C1.Win.XmlEditor.UICustomization.Table;
	using TableCell = C1.Win.XmlEditor.UICustomization.TableCell;

	/// <summary>
	/// Table commands on the editor's selection: the cells it covers, what may be done with them,
	/// and the row, column, merge and split edits on the XML table.
	/// </summary>
	internal class XHTMLTableHelper
	{
		/// <summary>
		/// Every property and command reads its selection and document through this editor.
		/// </summary>
		private C1XmlEditor _editor;

		public XHTMLTableHelper(C1XmlEditor editor)
		{
			_editor = editor;
		}

		/// <summary>The cells the selection ranges lie in, in selection order.</summary>
		private List<XmlNode> SelectedCells
		{
			get
			{
				// Several ranges in one cell give that cell once, and ranges that lie in no cell
				// are skipped, so an empty list means the selection touches no cell.
				List<XmlNode> cells = new List<XmlNode>();
				C1TextRange ranges = _editor.GetSelectionRanges();
				for (int i = 0; i < ranges.Count; i++)
				{
					XmlNode cell = XmlNodeHelper.GetTableCell(ranges[i].CurrentScope);
					if (cell != null && !cells.Contains(cell))
						cells.Add(cell);
				}
				return cells;
			}
		}

		private Table SelectedTable
		{
			get
			{
				List<XmlNode> cells = SelectedCells;
				// The table is built from the first selected cell only; the other cells are not
				// checked against it.
				return cells.Count > 0 ? new Table(cells[0]) : null;
			}
		}

		public bool SelectionInsideTable
		{
			get
			{
				C1TextRange ranges = _editor.GetSelectionRanges();
				// The walk starts at the common node of all ranges and returns true at the first
				// ancestor, or the node itself, named table.
				for (XmlNode n = ranges.Node; n != null; n = n.ParentNode)
					if (n.Name == "table")
						return true;
				return false;
			}
		}

		public bool OnlyCellsSelected { get { return SelectedCells.Count > 0; } }
		public bool SingleCellSelected { get { return SelectedCells.Count == 1; } }

		public bool SingleSpanedCellSelected
		{
			get
			{
				List<XmlNode> cells = SelectedCells;
				if (cells.Count != 1)
					return false;
				// The spans come from the Table grid model of the cell's table.
				TableCell cell = new Table(cells[0]).GetCell(cells[0]);
				return cell != null && (cell.ColSpan > 1 || cell.RowSpan > 1);
			}
		}

		public bool SingleRowSelected
		{
			get
			{
				List<XmlNode> cells = SelectedCells;
				if (cells.Count == 0)
					return false;
				// Cells are in one row when they share the same tr parent, compared by reference.
				foreach (XmlNode cell in cells)
					if (cell.ParentNode != cells[0].ParentNode)
						return false;
				return true;
			}
		}

		public bool SingleColumnSelected
		{
			get
			{
				List<XmlNode> cells = SelectedCells;
				if (cells.Count == 0)
					return false;
				Table table = new Table(cells[0]);
				// Every selected cell must report the same column index as the first one.
				int column = table.GetCellColumnIndex(cells[0]);
				foreach (XmlNode cell in cells)
					if (table.GetCellColumnIndex(cell) != column)
						return false;
				return true;
			}
		}

		private void SelectCells(List<XmlNode> cells)
		{
			// One range is made over each cell's content, and all of them are selected together as
			// a multi-range selection. With no cells the current selection is left as it is.
			C1TextRange ranges = new C1TextRange(_editor);
			foreach (XmlNode cell in cells)
			{
				Range r = new Range(_editor);
				r.MoveToNodeText(cell);
				ranges.Add(r);
			}
			if (ranges.Count > 0)
				ranges.Select();
		}

		public void SelectTable(C1XmlEditor editor)
		{
			Table table = SelectedTable;
			if (table == null)
				return;
			Range r = new Range(editor);
			r.MoveToNode(table.Node);
			r.Select();
		}

		public void SelectRow(C1XmlEditor editor)
		{
			List<XmlNode> cells = SelectedCells;
			if (cells.Count == 0)
				return;
			List<XmlNode> row = new List<XmlNode>();
			// Only cell elements that are children of the first cell's tr are taken, so a cell
			// that spans down from a row above is not included.
			foreach (XmlNode n in cells[0].ParentNode.ChildNodes)
				if (XmlNodeHelper.IsTableCellTag(n))
					row.Add(n);
			SelectCells(row);
		}

		public void SelectColumn(C1XmlEditor editor)
		{
			List<XmlNode> cells = SelectedCells;
			if (cells.Count == 0)
				return;
			Table table = new Table(cells[0]);
			int column = table.GetCellColumnIndex(cells[0]);
			List<XmlNode> list = new List<XmlNode>();
			// A cell that spans several rows fills several grid places in this column, and the
			// Contains check adds it once. For example, a cell at row 0 with RowSpan 2 is found at
			// rows 0 and 1 but listed only once.
			for (int r = 0; r < table.RowCount; r++)
				if (table[r, column] != null && !list.Contains(table[r, column].Node))
					list.Add(table[r, column].Node);
			SelectCells(list);
		}

		public void SelectCell(C1XmlEditor editor)
		{
			List<XmlNode> cells = SelectedCells;
			if (cells.Count > 0)
				SelectCells(new List<XmlNode>(new XmlNode[] { cells[0] }));
		}

		/// <summary>Runs the action; node is where the caret should go afterwards. False when nothing could be done.</summary>
		public bool Execute(TableAction action, out XmlNode node)
		{
			// node stays null on every path that returns false.
			node = null;
			List<XmlNode> cells = SelectedCells;
			if (cells.Count == 0)
				return false;
			Table table = new Table(cells[0]);
			if (table.Node == null)
				return false;
			// The bounding rectangle counts spans. For example, a cell at (1,2) with RowSpan 2 and
			// a single cell at (1,3) give rows 1..2 and columns 2..3.
			int minRow = int.MaxValue, maxRow = -1, minCol = int.MaxValue, maxCol = -1;
			foreach (XmlNode c in cells)
			{
				TableCell tc = table.GetCell(c);
				minRow = Math.Min(minRow, tc.Row);
				maxRow = Math.Max(maxRow, tc.Row + tc.RowSpan - 1);
				minCol = Math.Min(minCol, tc.Column);
				maxCol = Math.Max(maxCol, tc.Column + tc.ColSpan - 1);
			}
			switch (action)
			{
				case TableAction.DeleteTable:
					// The caret target is read before the table is removed, because a removed node
					// no longer has a sibling or parent. When the table is the last child, the
					// parent is used.
					node = table.Node.NextSibling ?? table.Node.ParentNode;
					table.Node.ParentNode.RemoveChild(table.Node);
					return true;
				case TableAction.DeleteRows:
					// Rows are deleted from the bottom up so that the lower indexes stay valid.
					// Example: with 3 rows, deleting rows 1..2 leaves RowCount 1, and Min(1, 0)
					// puts the caret in row 0.
					for (int r = maxRow; r >= minRow; r--)
						table.DeleteRow(r);
					return Finish(table, Math.Min(minRow, table.RowCount - 1), Math.Min(minCol, table.ColumnCount - 1), out node);
				case TableAction.DeleteColumns:
					for (int c = maxCol; c >= minCol; c--)
						table.DeleteColumn(c);
					return Finish(table, Math.Min(minRow, table.RowCount - 1), Math.Min(minCol, table.ColumnCount - 1), out node);
				case TableAction.InsertAbove:
				case TableAction.InsertBelow:
					// Above inserts at minRow and pushes the selected rows down. Below inserts at
					// maxRow + 1, which can equal RowCount and then adds the row after the last
					// one.
					InsertRow(table, action == TableAction.InsertAbove ? minRow : maxRow + 1);
					return Finish(table, action == TableAction.InsertAbove ? minRow : maxRow + 1, minCol, out node);
				case TableAction.InsertBefore:
				case TableAction.InsertAfter:
					InsertColumn(table, action == TableAction.InsertBefore ? minCol : maxCol + 1);
					return Finish(table, minRow, action == TableAction.InsertBefore ? minCol : maxCol + 1, out node);
				case TableAction.Merge:
					return Merge(table, minRow, minCol, maxRow, maxCol, out node);
				case TableAction.Split:
					return Split(table, cells[0], out node);
			}
			return false;
		}

		private static bool Finish(Table table, int row, int column, out XmlNode node)
		{
			node = null;
			// When deleting leaves no rows or no columns, the table element itself is removed, in
			// the same way as DeleteTable.
			if (table.RowCount == 0 || table.ColumnCount == 0)
			{
				node = table.Node.NextSibling ?? table.Node.ParentNode;
				table.Node.ParentNode.RemoveChild(table.Node);
				return true;
			}
			// Negative indexes are clamped to 0. If the grid place is empty, node is null but the
			// result is still true.
			TableCell cell = table[Math.Max(0, row), Math.Max(0, column)];
			node = cell != null ? cell.Node : null;
			return true;
		}

		private XmlElement NewCell(Table table)
		{
			XmlDocument doc = table.Node.OwnerDocument;
			// New elements take the table's namespace URI so they match the existing cells. The
			// paragraph holds one Common.NBSP text node.
			XmlElement td = doc.CreateElement("td", table.Node.NamespaceURI);
			XmlElement p = doc.CreateElement("p", table.Node.NamespaceURI);
			p.AppendChild(doc.CreateTextNode(Common.NBSP));
			td.AppendChild(p);
			return td;
		}

		/// <summary>A new row at the index; cells spanning across it grow instead of getting a new cell.</summary>
		private void InsertRow(Table table, int index)
		{
			// The reference is the tr of the grid cell at column 0 in the target row, or the tr of
			// the last row when the new row is added at the end.
			XmlElement reference = index < table.RowCount ? (XmlElement)table[index, 0].Node.ParentNode : (XmlElement)table[table.RowCount - 1, 0].Node.ParentNode;
			XmlElement tr = table.Node.OwnerDocument.CreateElement("tr", table.Node.NamespaceURI);
			List<TableCell> grown = new List<TableCell>();
			for (int c = 0; c < table.ColumnCount; c++)
			{
				TableCell cell = index < table.RowCount ? table[index, c] : null;
				// A cell that starts above the new row and covers it gets its RowSpan raised once;
				// grown stops a cell spanning several columns from growing more than once. Every
				// other column gets a new td. Example: a 2x2 cell at row 0, with a row inserted at
				// 1, becomes RowSpan 3, and columns 0 and 1 get no new cells.
				if (cell != null && cell.Row < index)
				{
					if (!grown.Contains(cell))
					{
						grown.Add(cell);
						cell.RowSpan = cell.RowSpan + 1;
					}
				}
				else
					tr.AppendChild(NewCell(table));
			}
			// XmlNode.InsertAfter places the row after the last one when index is past the end.
			if (index < table.RowCount)
				reference.ParentNode.InsertBefore(tr, reference);
			else
				reference.ParentNode.InsertAfter(tr, reference);
			// The grid is rebuilt from the XML so that later index lookups see the new row.
			table.RecalculateTable(true);
		}

		private void InsertColumn(Table table, int index)
		{
			List<TableCell> grown = new List<TableCell>();
			for (int r = 0; r < table.RowCount; r++)
			{
				// A cell that starts left of the index and covers it gets wider instead, once per
				// cell. A cell that starts in an earlier row gets its new td only in the row where
				// it starts.
				TableCell cell = index < table.ColumnCount ? table[r, index] : null;
				if (cell != null && cell.Column < index)
				{
					if (!grown.Contains(cell))
					{
						grown.Add(cell);
						cell.ColSpan = cell.ColSpan + 1;
					}
					continue;
				}
				if (cell != null && cell.Row < r)
					continue;
				XmlElement td = NewCell(table);
				// The new td goes before the cell at the index. When the column is appended, it
				// goes at the end of the row's tr. That tr is found from the last grid cell that
				// starts in row r, scanning from the right.
				if (cell != null)
					cell.Node.ParentNode.InsertBefore(td, cell.Node);
				else
				{
					TableCell last = table[r, table.ColumnCount - 1];
					XmlNode tr = last != null && last.Row == r ? last.Node.ParentNode : null;
					for (int c = table.ColumnCount - 1; tr == null && c >= 0; c--)
						if (table[r, c] != null && table[r, c].Row == r)
							tr = table[r, c].Node.ParentNode;
					// A row in which no cell starts gets no new cell.
					if (tr != null)
						tr.AppendChild(td);
				}
			}
			table.RecalculateTable(true);
		}

		/// <summary>The rectangle's cells become its top-left cell, their contents joined.</summary>
		private bool Merge(Table table, int minRow, int minCol, int maxRow, int maxCol, out XmlNode node)
		{
			node = null;
			// The top-left grid place becomes the merged cell, so it must hold a cell.
			TableCell first = table[minRow, minCol];
			if (first == null)
				return false;
			List<TableCell> seen = new List<TableCell>();
			for (int r = minRow; r <= maxRow; r++)
				for (int c = minCol; c <= maxCol; c++)
				{
					TableCell cell = table[r, c];
					if (cell == null || seen.Contains(cell))
						continue;
					// A cell that reaches outside the rectangle makes the merge fail before
					// anything changes. Example: for rows 0..1 and columns 0..1, a cell at (1,1)
					// with ColSpan 2 reaches column 2, so the result is false.
					if (cell.Row < minRow || cell.Column < minCol || cell.Row + cell.RowSpan - 1 > maxRow || cell.Column + cell.ColSpan - 1 > maxCol)
						return false;
					seen.Add(cell);
				}
			foreach (TableCell cell in seen)
			{
				if (cell == first)
					continue;
				// Content is moved in row-major grid order and appended after first's own
				// children, and then the emptied cell is removed.
				while (cell.Node.FirstChild != null)
					first.Node.AppendChild(cell.Node.FirstChild);
				cell.Node.ParentNode.RemoveChild(cell.Node);
			}
			// Example: rows 0..1 and columns 0..2 give ColSpan 3 and RowSpan 2.
			first.ColSpan = maxCol - minCol + 1;
			first.RowSpan = maxRow - minRow + 1;
			table.RecalculateTable(true);
			node = first.Node;
			return true;
		}

		/// <summary>A spanning cell becomes single cells, one for every grid place it covered.</summary>
		private bool Split(Table table, XmlNode cellNode, out XmlNode node)
		{
			// node is the split cell even when the split fails.
			node = cellNode;
			TableCell cell = table.GetCell(cellNode);
			if (cell == null || (cell.ColSpan == 1 && cell.RowSpan == 1))
				return false;
			// The spans and position are read before they are reset to 1, because the loops below
			// need the old size.
			int rows = cell.RowSpan, cols = cell.ColSpan, row = cell.Row, col = cell.Column;
			cell.RowSpan = 1;
			cell.ColSpan = 1;
			// cols - 1 new cells go straight after the cell in its own row.
			for (int c = 1; c < cols; c++)
				cell.Node.ParentNode.InsertAfter(NewCell(table), cell.Node);
			for (int r = row + 1; r < row + rows; r++)
			{
				XmlNode before = null;
				// before is the first cell that starts in row r to the right of the old span. When
				// there is none it stays null, and InsertBefore with a null reference appends to
				// the row.
				for (int c = col + cols; c < table.ColumnCount && before == null; c++)
					if (table[r, c] != null && table[r, c].Row == r)
						before = table[r, c].Node;
				XmlNode tr = before != null ? before.ParentNode : null;
				// Without such a cell, the row's tr is taken from any cell that starts in row r. A
				// row with no cell starting in it is skipped.
				for (int c = 0; tr == null && c < table.ColumnCount; c++)
					if (table[r, c] != null && table[r, c].Row == r)
						tr = table[r, c].Node.ParentNode;
				if (tr == null)
					continue;
				for (int c = 0; c < cols; c++)
					tr.InsertBefore(NewCell(table), before);
			}
			table.RecalculateTable(true);
			return true;
		}
	}
}
