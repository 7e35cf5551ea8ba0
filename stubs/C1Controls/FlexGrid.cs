// Stand-in for ComponentOne C1FlexGrid (namespace C1.Win.C1FlexGrid): a painted WinForms grid with fixed rows and
// columns, data binding to a DataTable/DataView, styles, owner drawing, tree nodes, subtotals, sorting and editing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class RowCollection : IEnumerable<Row>
    {
        internal readonly List<Row> list = new List<Row>();
        readonly C1FlexGrid grid;
        int fixedCount;
        internal RowCollection(C1FlexGrid grid) { this.grid = grid; }

        public Row this[int index] { get { return list[index]; } }
        public int DefaultSize { get; set; } = 20;
        public int MinSize { get; set; }

        public int Count
        {
            get { return list.Count; }
            set
            {
                while (list.Count > value) list.RemoveAt(list.Count - 1);
                while (list.Count < value) list.Add(New());
                grid.RowsChanged();
            }
        }

        public int Fixed
        {
            get { return fixedCount; }
            set { fixedCount = value; if (Count < value) Count = value; grid.RowsChanged(); }
        }

        /// <summary>Rows selected in ListBox mode (or the current one).</summary>
        public IList<Row> Selected { get { return grid.SelectedRows(); } }

        internal Row New() { return new Row { grid = grid }; }
        public Row Add() { Row r = New(); list.Add(r); grid.RowsChanged(); return r; }
        public void RemoveRange(int index, int count) { list.RemoveRange(index, Math.Min(count, list.Count - index)); grid.RowsChanged(); }
        internal int IndexOf(Row row) { return list.IndexOf(row); }
        internal bool Contains(Row row) { return list.Contains(row); }
        internal void Move(Row row, int newIndex) { list.Remove(row); list.Insert(Math.Min(newIndex, list.Count), row); grid.RowsChanged(); }

        public IEnumerator<Row> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ColumnCollection : IEnumerable<Column>
    {
        internal readonly List<Column> list = new List<Column>();
        readonly C1FlexGrid grid;
        int fixedCount;
        internal ColumnCollection(C1FlexGrid grid) { this.grid = grid; }

        public Column this[int index] { get { return list[index]; } }
        public Column this[string name] { get { int i = IndexOf(name); return i < 0 ? null : list[i]; } }
        internal int DefaultSize { get; } = 80;

        public int Count
        {
            get { return list.Count; }
            set
            {
                while (list.Count > value) list.RemoveAt(list.Count - 1);
                while (list.Count < value) list.Add(new Column { grid = grid });
                grid.Relayout();
            }
        }

        public int Fixed
        {
            get { return fixedCount; }
            set { fixedCount = value; if (Count < value) Count = value; grid.Relayout(); }
        }

        public Column Add() { Column c = new Column { grid = grid }; list.Add(c); grid.Relayout(); return c; }
        internal int IndexOf(Column col) { return list.IndexOf(col); }

        public int IndexOf(string name)
        {
            for (int i = 0; i < list.Count; i++) if (string.Equals(list[i].Name, name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        internal void Move(Column col, int newIndex) { list.Remove(col); list.Insert(Math.Min(newIndex, list.Count), col); grid.Relayout(); }

        public IEnumerator<Column> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class C1FlexGrid : ScrollableControl, ISupportInitialize
    {
        object dataSource;
        DataView view;
        string columnInfo, styleInfo;
        internal int row = -1, col = -1, rowSel = -1, mouseRow = -1, mouseCol = -1;
        readonly HashSet<Row> listSelection = new HashSet<Row>();
        TextBox editor;
        int editRow, editCol;
        int sortCol = -1;
        bool sortDescending, updating;
        C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum borderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;

        public event EventHandler SelChange;
        public event RowColEventHandler AfterEdit;
        public event OwnerDrawCellEventHandler OwnerDrawCell;

        public C1FlexGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
            Styles = new CellStyleCollection(this);
            Tree = new GridTree(this);
            Rows.Count = 50;
            Rows.Fixed = 1;
            Cols.Count = 10;
            Cols.Fixed = 1;
            BackColor = SystemColors.Window;
            AutoScroll = true;
        }

        public RowCollection Rows { get; }
        public ColumnCollection Cols { get; }
        public CellStyleCollection Styles { get; }
        public GridTree Tree { get; }
        public bool AutoGenerateColumns { get; set; } = true;
        public bool AllowEditing { get; set; } = true;
        /// <summary>
        /// AllowAddNew, AllowDelete, AllowDragging, ShowCellLabels, FocusRect, VisualStyle and
        /// ScrollOptions are only stored and read nowhere. So this grid has no new-row template, no
        /// row removal with the Delete key, no column dragging, no labels for cut-off text and no
        /// focus rectangle, whereas C1FlexGrid gives each of these when its property asks for it.
        /// </summary>
        public bool AllowAddNew { get; set; }
        public bool AllowDelete { get; set; }
        public AllowDraggingEnum AllowDragging { get; set; }
        /// <summary>
        /// Only AllowMergingEnum.Nodes has an effect here, where a node row's text runs over the
        /// empty cells to its right. Every other value merges nothing, whereas C1FlexGrid merges
        /// neighbouring cells with equal content under those settings.
        /// </summary>
        public AllowMergingEnum AllowMerging { get; set; }
        public AllowSortingEnum AllowSorting { get; set; } = AllowSortingEnum.SingleColumn;
        public bool ShowSort { get; set; } = true;
        public bool ExtendLastCol { get; set; }
        public bool ShowCellLabels { get; set; }
        public FocusRectEnum FocusRect { get; set; } = FocusRectEnum.Light;
        public HighLightEnum HighLight { get; set; } = HighLightEnum.Always;
        public DrawModeEnum DrawMode { get; set; }
        public KeyActionEnum KeyActionEnter { get; set; } = KeyActionEnum.MoveDown;
        public SelectionModeEnum SelectionMode { get; set; }
        public SubtotalPositionEnum SubtotalPosition { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public ScrollFlags ScrollOptions { get; set; }
        /// <summary>
        /// Setting Horizontal or Vertical turns on both scroll bars through AutoScroll, and reading
        /// the property back then gives Both. In C1FlexGrid, Horizontal or Vertical shows only that
        /// one bar.
        /// </summary>
        public ScrollBars ScrollBars { get { return AutoScroll ? ScrollBars.Both : ScrollBars.None; } set { AutoScroll = value != ScrollBars.None; } }
        public bool DoubleBuffer { get { return DoubleBuffered; } set { DoubleBuffered = value; } }

        public C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        /// <summary>Designer text "count,fixed,...,Columns:idx{Prop:Value;...}\t...".</summary>
        public string ColumnInfo
        {
            get { return columnInfo; }
            set { columnInfo = value; ParseColumnInfo(value); }
        }

        /// <summary>Designer text "Name{Prop:Value;...}\t..." of the grid's styles.</summary>
        public string StyleInfo
        {
            get { return styleInfo; }
            set { styleInfo = value; Styles.Parse(value); }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Bind(); }
        }

        public int RowSel { get { return rowSel < 0 ? row : rowSel; } set { rowSel = value; Invalidate(); } }
        public int MouseRow { get { return mouseRow; } }

        public object this[int r, int c]
        {
            get { return GetData(r, c); }
            set { SetData(r, c, value); }
        }

        public object this[int r, string colName]
        {
            get { return GetData(r, Cols.IndexOf(colName)); }
            set { SetData(r, Cols.IndexOf(colName), value); }
        }

        internal object GetData(int r, int c)
        {
            Row rw = Rows[r];
            Column cl = Cols[c];
            object v = rw.GetValue(cl);
            if (v == null && r == 0 && Rows.Fixed > 0 && !rw.isNode) return cl.Caption;
            return v;
        }

        internal void SetData(int r, int c, object value)
        {
            Row rw = Rows[r];
            Column cl = Cols[c];
            if (r == 0 && Rows.Fixed > 0 && rw.DataSource == null && !rw.isNode) cl.Caption = value == null ? null : Convert.ToString(value);
            else rw.SetValue(cl, value);
            Invalidate();
        }

        /// <summary>Cell text as shown, with the column format applied.</summary>
        internal string GetDataDisplay(int r, int c)
        {
            object v = GetData(r, c);
            if (v == null || v is DBNull) return "";
            string format = Cols[c].Format;
            if (!string.IsNullOrEmpty(format) && v is IFormattable f && r >= Rows.Fixed) return f.ToString(format, CultureInfo.CurrentCulture);
            return Convert.ToString(v, CultureInfo.CurrentCulture);
        }

        public void SetCellImage(int r, int c, Image image)
        {
            Row rw = Rows[r];
            if (rw.images == null) rw.images = new Dictionary<Column, Image>();
            rw.images[Cols[c]] = image;
            Invalidate();
        }

        internal Image GetCellImage(int r, int c)
        {
            Image i = null;
            Rows[r].images?.TryGetValue(Cols[c], out i);
            return i;
        }

        // ---- selection ----

        public void Select(int r, int c) { Select(r, c, true); }

        public void Select(int r, int c, bool show)
        {
            if (r >= Rows.Count) r = Rows.Count - 1;
            if (c >= Cols.Count) c = Cols.Count - 1;
            bool changed = r != row || c != col;
            row = r;
            col = c;
            rowSel = r;
            if (SelectionMode == SelectionModeEnum.ListBox && !updating && (ModifierKeys & Keys.Control) == 0)
            {
                listSelection.Clear();
                if (r >= 0) listSelection.Add(Rows[r]);
            }
            if (show && r >= 0) ShowCell(r, c < 0 ? 0 : c);
            // A bound grid moves the binding position of its data source with the current row.
            if (r >= 0 && Rows[r].DataSource is DataRowView drv && view != null && BindingContext?[dataSource] is CurrencyManager cm)
            {
                int pos = ((IList)view).IndexOf(drv);
                if (pos >= 0 && pos < cm.Count) cm.Position = pos;
            }
            Invalidate();
            if (changed) SelChange?.Invoke(this, EventArgs.Empty);
        }

        internal IList<Row> SelectedRows()
        {
            List<Row> sel = new List<Row>();
            for (int i = Rows.Fixed; i < Rows.Count; i++)
                if (SelectionMode == SelectionModeEnum.ListBox ? listSelection.Contains(Rows[i]) : i == row) sel.Add(Rows[i]);
            return sel;
        }

        internal void ShowCell(int r, int c)
        {
            Measure();
            if (layoutDirty) UpdateScrollSize();
            if (r < 0 || r >= Rows.Count || rowH[r] == 0) return;
            int top = RowTop(r), h = rowH[r], fixedH = FixedHeight();
            int y = -AutoScrollPosition.Y;
            if (top - fixedH < y) y = top - fixedH;
            else if (top + h > y + ClientSize.Height) y = top + h - ClientSize.Height;
            AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, y));
        }

        // ---- layout ----

        internal void RowsChanged()
        {
            listSelection.RemoveWhere(r => !Rows.Contains(r));
            if (row >= Rows.Count) row = Rows.Count - 1;
            if (rowSel >= Rows.Count) rowSel = row;
            Relayout();
        }

        internal void Relayout()
        {
            // Measured on the next paint, so adding many rows stays linear.
            layoutDirty = true;
            Invalidate();
        }

        /// <summary>The node row that holds this row: the nearest node above it with a lower level (any node for a data row).</summary>
        internal Row ParentNodeRow(Row r)
        {
            int i = Rows.IndexOf(r);
            for (int k = i - 1; k >= Rows.Fixed; k--)
            {
                Row p = Rows[k];
                if (p.isNode && (!r.isNode || p.level < r.level)) return p;
            }
            return null;
        }

        /// <summary>True when a collapsed node above hides the row.</summary>
        internal bool Hidden(Row r)
        {
            for (Row p = ParentNodeRow(r); p != null; p = ParentNodeRow(p))
                if (!p.expanded) return true;
            return false;
        }

        int[] rowTop = { 0 }, rowH = new int[0], colLeft = { 0 }, colW = new int[0];
        bool layoutDirty = true;

        /// <summary>Heights, widths and offsets of all rows and columns, rows under collapsed nodes getting no height.</summary>
        void Measure()
        {
            int n = Rows.Count;
            if (rowH.Length != n) { rowH = new int[n]; rowTop = new int[n + 1]; }
            List<KeyValuePair<Row, bool>> nodes = new List<KeyValuePair<Row, bool>>();
            int size = Math.Max(Rows.DefaultSize, Rows.MinSize);
            for (int i = 0; i < n; i++)
            {
                Row r = Rows[i];
                bool hidden = false;
                if (i >= Rows.Fixed)
                {
                    if (r.isNode) while (nodes.Count > 0 && nodes[nodes.Count - 1].Key.level >= r.level) nodes.RemoveAt(nodes.Count - 1);
                    // The value kept with a node says whether the rows under it are hidden.
                    hidden = nodes.Count > 0 && nodes[nodes.Count - 1].Value;
                    if (r.isNode) nodes.Add(new KeyValuePair<Row, bool>(r, hidden || !r.expanded));
                }
                rowH[i] = !r.Visible || hidden ? 0 : size;
                rowTop[i + 1] = rowTop[i] + rowH[i];
            }
            int m = Cols.Count;
            if (colW.Length != m) { colW = new int[m]; colLeft = new int[m + 1]; }
            for (int i = 0; i < m; i++) { colW[i] = Cols[i].WidthDisplay; colLeft[i + 1] = colLeft[i] + colW[i]; }
        }

        void UpdateScrollSize()
        {
            layoutDirty = false;
            AutoScrollMinSize = new Size(colLeft[Cols.Count], rowTop[Rows.Count]);
        }

        int FixedHeight() { return rowTop[Math.Min(Rows.Fixed, Rows.Count)]; }
        int FixedWidth() { return colLeft[Math.Min(Cols.Fixed, Cols.Count)]; }
        int RowTop(int r) { return rowTop[r]; }
        int ColLeft(int c) { return colLeft[c]; }

        int ColWidth(int c)
        {
            int w = colW[c];
            if (ExtendLastCol && w > 0 && c == LastVisibleCol())
                w = Math.Max(w, ClientSize.Width - (ColLeft(c) + (c >= Cols.Fixed ? AutoScrollPosition.X : 0)));
            return w;
        }

        int LastVisibleCol() { for (int i = Cols.Count - 1; i >= 0; i--) if (Cols[i].Visible) return i; return -1; }

        Rectangle CellRect(int r, int c)
        {
            int x = ColLeft(c) + (c >= Cols.Fixed ? AutoScrollPosition.X : 0);
            int y = RowTop(r) + (r >= Rows.Fixed ? AutoScrollPosition.Y : 0);
            return new Rectangle(x, y, ColWidth(c), rowH[r]);
        }

        // ---- hit testing ----

        public HitTestInfo HitTest() { return HitTest(PointToClient(MousePosition)); }
        public HitTestInfo HitTest(int x, int y) { return HitTest(new Point(x, y)); }

        public HitTestInfo HitTest(Point p)
        {
            Measure();
            int fh = FixedHeight(), fw = FixedWidth();
            int r = -1, c = -1;
            int y = p.Y < fh ? p.Y : p.Y - AutoScrollPosition.Y, acc = 0;
            for (int i = 0; i < Rows.Count; i++)
            {
                if (p.Y >= fh && i < Rows.Fixed) { acc += rowH[i]; continue; }
                int h = rowH[i];
                if (h > 0 && y >= acc && y < acc + h) { r = i; break; }
                acc += h;
                if (p.Y < fh && i >= Rows.Fixed - 1) break;
            }
            int x = p.X < fw ? p.X : p.X - AutoScrollPosition.X;
            acc = 0;
            for (int i = 0; i < Cols.Count; i++)
            {
                if (p.X >= fw && i < Cols.Fixed) { acc += colW[i]; continue; }
                int w = ColWidth(i);
                if (w > 0 && x >= acc && x < acc + w) { c = i; break; }
                acc += colW[i];
                if (p.X < fw && i >= Cols.Fixed - 1) break;
            }
            HitTestTypeEnum type = HitTestTypeEnum.None;
            if (r >= 0 && c >= 0)
            {
                if (r < Rows.Fixed && c < Cols.Fixed) type = HitTestTypeEnum.TopLeft;
                else if (r < Rows.Fixed) type = HitTestTypeEnum.ColumnHeader;
                else if (c < Cols.Fixed) type = HitTestTypeEnum.RowHeader;
                else if (c == Tree.Column && Rows[r].isNode && GlyphRect(r, c).Contains(p)) type = HitTestTypeEnum.OutlineTree;
                else type = HitTestTypeEnum.Cell;
            }
            return new HitTestInfo(r, c, type);
        }

        Rectangle GlyphRect(int r, int c)
        {
            Rectangle cell = CellRect(r, c);
            return new Rectangle(cell.X + Rows[r].level * Tree.Indent + 2, cell.Y + (cell.Height - 9) / 2, 9, 9);
        }

        // ---- painting ----

        protected override void OnPaint(PaintEventArgs e)
        {
            Measure();
            if (layoutDirty) UpdateScrollSize();
            Graphics g = e.Graphics;
            g.Clear(Styles["EmptyArea"].BackColor);
            int fr = Math.Min(Rows.Fixed, Rows.Count), fc = Math.Min(Cols.Fixed, Cols.Count);
            // Scrollable cells first, then fixed rows, fixed columns and the corner over them.
            PaintRange(g, e.ClipRectangle, fr, Rows.Count, fc, Cols.Count);
            PaintRange(g, e.ClipRectangle, 0, fr, fc, Cols.Count);
            PaintRange(g, e.ClipRectangle, fr, Rows.Count, 0, fc);
            PaintRange(g, e.ClipRectangle, 0, fr, 0, fc);
            // Every BorderStyleEnum value except None draws the same one-pixel line here, while
            // C1FlexGrid draws 3D and other borders according to the value.
            if (borderStyle != C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        void PaintRange(Graphics g, Rectangle clip, int r0, int r1, int c0, int c1)
        {
            int fh = FixedHeight(), fw = FixedWidth();
            for (int r = r0; r < r1; r++)
            {
                int h = rowH[r];
                if (h <= 0) continue;
                int y = RowTop(r) + (r >= Rows.Fixed ? AutoScrollPosition.Y : 0);
                if (y > clip.Bottom) break;
                if (y + h < clip.Top || (r >= Rows.Fixed && y + h <= fh)) continue;
                for (int c = c0; c < c1; c++)
                {
                    if (colW[c] <= 0) continue;
                    Rectangle rc = CellRect(r, c);
                    int first = c;
                    // AllowMerging.Nodes: a node row's text spreads over the empty cells beside it.
                    if (AllowMerging == AllowMergingEnum.Nodes && Rows[r].isNode && r >= Rows.Fixed)
                        while (c + 1 < c1 && string.IsNullOrEmpty(GetDataDisplay(r, c + 1))) rc.Width += Math.Max(0, colW[++c]);
                    if (rc.X > clip.Right || rc.Right < clip.Left || (first >= Cols.Fixed && rc.Right <= fw)) continue;
                    DrawOne(g, rc, r, first);
                }
            }
        }

        void DrawOne(Graphics g, Rectangle rc, int r, int c)
        {
            CellStyle style = CellStyleFor(r, c);
            string text = GetDataDisplay(r, c);
            Image image = GetCellImage(r, c);
            object v = GetData(r, c);
            if (image == null && Cols[c].ImageMap != null && v != null && Cols[c].ImageMap.Contains(v))
            {
                image = Cols[c].ImageMap[v] as Image;
                if (!Cols[c].ImageAndText) text = "";
            }
            if (DrawMode == DrawModeEnum.OwnerDraw && OwnerDrawCell != null)
            {
                OwnerDrawCellEventArgs args = new OwnerDrawCellEventArgs(this, g, r, c, style, rc, text, image);
                OwnerDrawCell(this, args);
                if (args.Handled || args.drawn) return;
                style = args.Style ?? style;
                text = args.Text;
                image = args.Image;
            }
            PaintCell(g, rc, style, text, image, r, c, DrawCellFlags.Background | DrawCellFlags.Content);
        }

        CellStyle CellStyleFor(int r, int c)
        {
            Row rw = Rows[r];
            Column cl = Cols[c];
            bool isFixed = r < Rows.Fixed || c < Cols.Fixed;
            CellStyle s = (isFixed ? Styles.Fixed : Styles.Normal).Clone();
            if (!isFixed)
            {
                if (rw.isNode) s.Merge(Styles["Subtotal" + Math.Min(5, Math.Max(0, rw.level))]);
                else if ((r - Rows.Fixed) % 2 == 1) s.Merge(Styles["Alternate"]);
                s.Merge(cl.Style);
                if (cl.TextAlign != TextAlignEnum.GeneralCenter) s.TextAlign = cl.TextAlign;
                if (cl.imageAlign.HasValue) s.ImageAlign = cl.imageAlign.Value;
                s.Merge(rw.Style);
                if (rw.imageAlign.HasValue) s.ImageAlign = rw.imageAlign.Value;
                bool focused = HighLight == HighLightEnum.Always || (HighLight == HighLightEnum.WithFocus && ContainsFocus);
                if (focused && IsSelected(r, c)) s.Merge(Styles.Highlight);
            }
            return s;
        }

        bool IsSelected(int r, int c)
        {
            if (SelectionMode == SelectionModeEnum.ListBox) return listSelection.Contains(Rows[r]);
            if (SelectionMode == SelectionModeEnum.Row)
                return r >= Math.Min(row, RowSel) && r <= Math.Max(row, RowSel);
            return r == row && c == col;
        }

        /// <summary>Paints one cell: background, border, tree outline, image and text.</summary>
        internal void PaintCell(Graphics g, Rectangle rc, CellStyle style, string text, Image image, int r, int c, DrawCellFlags flags)
        {
            if ((flags & DrawCellFlags.Background) != 0)
                using (SolidBrush b = new SolidBrush(style.BackColor)) g.FillRectangle(b, rc);
            if ((flags & DrawCellFlags.Background) != 0 && style.Border.Style != BorderStyleEnum.None)
                using (Pen p = new Pen(style.Border.Color))
                {
                    g.DrawLine(p, rc.Left, rc.Bottom - 1, rc.Right - 1, rc.Bottom - 1);
                    g.DrawLine(p, rc.Right - 1, rc.Top, rc.Right - 1, rc.Bottom - 1);
                }
            if ((flags & DrawCellFlags.Content) == 0) return;
            Rectangle content = Rectangle.Inflate(rc, -2, 0);
            Row rw = Rows[r];
            if (c == Tree.Column && r >= Rows.Fixed && Tree.Column >= 0)
            {
                int level = rw.isNode ? rw.level : (ParentNodeRow(rw)?.level ?? -1) + 1;
                int indent = level * Tree.Indent;
                if (rw.isNode && (Tree.Style & TreeStyleFlags.Symbols) != 0)
                {
                    Rectangle gr = GlyphRect(r, c);
                    g.FillRectangle(Brushes.White, gr);
                    g.DrawRectangle(Pens.Gray, gr);
                    g.DrawLine(Pens.Black, gr.Left + 2, gr.Top + 4, gr.Right - 2, gr.Top + 4);
                    if (!rw.expanded) g.DrawLine(Pens.Black, gr.Left + 4, gr.Top + 2, gr.Left + 4, gr.Bottom - 2);
                }
                indent += 14;
                content = new Rectangle(content.X + indent, content.Y, Math.Max(0, content.Width - indent), content.Height);
            }
            if (r < Rows.Fixed && c == sortCol && ShowSort && c >= 0)
            {
                int mx = rc.Right - 10, my = rc.Top + rc.Height / 2;
                Point[] tri = sortDescending ? new[] { new Point(mx - 4, my - 2), new Point(mx + 4, my - 2), new Point(mx, my + 3) }
                    : new[] { new Point(mx - 4, my + 2), new Point(mx + 4, my + 2), new Point(mx, my - 3) };
                g.FillPolygon(Brushes.Gray, tri);
                content.Width -= 14;
            }
            if (image != null && style.ImageAlign != ImageAlignEnum.Hide)
            {
                Size sz = image.Size;
                if (sz.Height > content.Height) sz = new Size(sz.Width * content.Height / Math.Max(1, sz.Height), content.Height);
                bool onlyImage = style.Display == DisplayEnum.ImageOnly || string.IsNullOrEmpty(text);
                int ix = onlyImage && style.ImageAlign == ImageAlignEnum.CenterCenter
                    ? content.X + (content.Width - sz.Width) / 2 : content.X;
                g.DrawImage(image, new Rectangle(ix, content.Y + (content.Height - sz.Height) / 2, sz.Width, sz.Height));
                if (!onlyImage) { content.X += sz.Width + 2; content.Width -= sz.Width + 2; }
            }
            if (style.Display == DisplayEnum.ImageOnly || string.IsNullOrEmpty(text)) return;
            object v = r >= Rows.Fixed ? GetData(r, c) : null;
            if (v is bool bv && image == null)
            {
                ButtonState st = bv ? ButtonState.Checked : ButtonState.Normal;
                ControlPaint.DrawCheckBox(g, new Rectangle(rc.X + (rc.Width - 13) / 2, rc.Y + (rc.Height - 13) / 2, 13, 13), st | ButtonState.Flat);
                return;
            }
            TextFormatFlags tf = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | (style.WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
            TextAlignEnum align = style.TextAlign;
            if (align >= TextAlignEnum.GeneralTop)
            {
                bool number = v != null && !(v is string) && !(v is bool) && v is IConvertible && !(v is DateTime);
                align = number ? (TextAlignEnum)((int)TextAlignEnum.RightTop + (align - TextAlignEnum.GeneralTop)) : (TextAlignEnum)((int)TextAlignEnum.LeftTop + (align - TextAlignEnum.GeneralTop));
            }
            int a = (int)align;
            tf |= a / 3 == 0 ? TextFormatFlags.Left : a / 3 == 1 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right;
            tf |= a % 3 == 0 ? TextFormatFlags.Top : a % 3 == 1 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom;
            TextRenderer.DrawText(g, text, style.Font, content, style.ForeColor, tf);
        }

        protected override void OnScroll(ScrollEventArgs se) { base.OnScroll(se); Invalidate(); }
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); Invalidate(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); Invalidate(); }

        // ---- mouse and keyboard ----

        protected override void OnMouseMove(MouseEventArgs e)
        {
            HitTestInfo hi = HitTest(e.Location);
            mouseRow = hi.Row;
            mouseCol = hi.Column;
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            FinishEditing();
            HitTestInfo hi = HitTest(e.Location);
            mouseRow = hi.Row;
            mouseCol = hi.Column;
            // No press starts a column resize here, while C1FlexGrid by default lets the user drag
            // the edge of a column header to resize that column.
            if (e.Button == MouseButtons.Left)
            {
                if (hi.Type == HitTestTypeEnum.OutlineTree)
                {
                    Row rw = Rows[hi.Row];
                    rw.Node.Expanded = !rw.expanded;
                }
                else if (hi.Type == HitTestTypeEnum.ColumnHeader && AllowSorting != AllowSortingEnum.None && Cols[hi.Column].AllowSorting)
                {
                    Sort(hi.Column == sortCol && !sortDescending ? SortFlags.Descending : SortFlags.Ascending, hi.Column);
                }
                else if (hi.Type == HitTestTypeEnum.Cell || hi.Type == HitTestTypeEnum.RowHeader)
                {
                    // Only a Ctrl-click toggles a single row. A Shift-click selects no range of
                    // rows here, unlike ListBox mode in C1FlexGrid, where Shift extends the
                    // selection as in a list box.
                    if (SelectionMode == SelectionModeEnum.ListBox && (ModifierKeys & Keys.Control) != 0)
                    {
                        Row rw = Rows[hi.Row];
                        if (!listSelection.Remove(rw)) listSelection.Add(rw);
                        Select(hi.Row, Math.Max(hi.Column, Cols.Fixed), false);
                        SelChange?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        Select(hi.Row, Math.Max(hi.Column, Cols.Fixed), false);
                        object v = GetData(hi.Row, hi.Column);
                        if (v is bool b && CanEdit(hi.Row, hi.Column)) EditValue(hi.Row, hi.Column, !b);
                    }
                }
            }
            else if (e.Button == MouseButtons.Right && hi.Row >= Rows.Fixed && hi.Column >= 0 && SelectionMode != SelectionModeEnum.ListBox)
                Select(hi.Row, Math.Max(hi.Column, Cols.Fixed), false);
            base.OnMouseDown(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (mouseRow >= Rows.Fixed && mouseCol >= Cols.Fixed && mouseRow == row && mouseCol == col) StartEditing(row, col);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Home: case Keys.End: case Keys.PageUp: case Keys.PageDown: case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            int r = row, c = col;
            switch (e.KeyCode)
            {
                case Keys.Up: r = NextVisibleRow(row, -1); break;
                case Keys.Down: r = NextVisibleRow(row, 1); break;
                case Keys.Left: c = Math.Max(Cols.Fixed, col - 1); break;
                case Keys.Right: c = Math.Min(Cols.Count - 1, col + 1); break;
                case Keys.Home: r = NextVisibleRow(Rows.Fixed - 1, 1); break;
                case Keys.End: r = NextVisibleRow(Rows.Count, -1); break;
                // PageDown and PageUp always step ten visible rows, whatever the height of the
                // grid, while C1FlexGrid moves by one screen of rows.
                case Keys.PageDown: for (int i = 0; i < 10; i++) r = NextVisibleRow(r, 1); break;
                case Keys.PageUp: for (int i = 0; i < 10; i++) r = NextVisibleRow(r, -1); break;
                case Keys.F2: StartEditing(row, col); return;
                case Keys.Enter:
                    if (KeyActionEnter == KeyActionEnum.MoveDown) r = NextVisibleRow(row, 1);
                    else if (KeyActionEnter != KeyActionEnum.None) c = Math.Min(Cols.Count - 1, col + 1);
                    break;
                // Every other key returns here, so typing a character does not open the editor.
                // Editing opens only with F2 or a double click, unlike C1FlexGrid, where typing
                // into an editable cell starts editing with that character.
                default: return;
            }
            if (r >= Rows.Fixed && r < Rows.Count) { Select(r, c); e.Handled = true; }
        }

        int NextVisibleRow(int from, int step)
        {
            Measure();
            for (int i = from + step; i >= Rows.Fixed && i < Rows.Count; i += step)
                if (rowH[i] > 0) return i;
            return from;
        }

        // ---- editing ----

        bool CanEdit(int r, int c)
        {
            return AllowEditing && r >= Rows.Fixed && c >= Cols.Fixed && Rows[r].AllowEditing && Cols[c].AllowEditing && !Rows[r].isNode;
        }

        void EditValue(int r, int c, object value)
        {
            SetData(r, c, value);
            AfterEdit?.Invoke(this, new RowColEventArgs(r));
        }

        internal bool StartEditing(int r, int c)
        {
            if (!CanEdit(r, c) || GetData(r, c) is bool) return false;
            editRow = r;
            editCol = c;
            // The editor is always a plain TextBox, for every column type. C1FlexGrid uses other
            // editors for some columns, for example a date picker for DateTime columns.
            if (editor == null)
            {
                editor = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle, Visible = false };
                editor.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Enter) { FinishEditing(); Focus(); e.Handled = true; }
                    else if (e.KeyCode == Keys.Escape) { editor.Visible = false; Focus(); e.Handled = true; }
                };
                editor.Leave += (s, e) => FinishEditing();
                Controls.Add(editor);
            }
            Measure();
            editor.Bounds = CellRect(r, c);
            editor.Text = GetDataDisplay(r, c);
            editor.Visible = true;
            editor.Focus();
            editor.SelectAll();
            return true;
        }

        internal void FinishEditing()
        {
            if (editor == null || !editor.Visible) return;
            editor.Visible = false;
            object value = editor.Text;
            Type type = Cols[editCol].DataType ?? Cols[editCol].boundColumn?.DataType;
            if (type != null && type != typeof(string))
            {
                try { value = string.IsNullOrEmpty(editor.Text) ? null : Convert.ChangeType(editor.Text, type, CultureInfo.CurrentCulture); }
                catch (Exception) { return; }
            }
            SetData(editRow, editCol, value);
            AfterEdit?.Invoke(this, new RowColEventArgs(editRow));
        }

        // ---- sorting, subtotals, sizing ----

        internal void Sort(SortFlags order, int column)
        {
            sortCol = column;
            sortDescending = (order & SortFlags.Descending) != 0;
            if (view != null && Cols[column].boundColumn != null && !HasNodes())
                view.Sort = "[" + Cols[column].boundColumn.ColumnName + "]" + (sortDescending ? " DESC" : " ASC");
            else
                SortRange(order, column, column);
        }

        bool HasNodes() { foreach (Row r in Rows) if (r.isNode) return true; return false; }

        Comparison<Row> RowComparer(SortFlags order, int col1, int col2)
        {
            bool desc = (order & SortFlags.Descending) != 0;
            return (a, b) =>
            {
                int res = 0;
                for (int c = Math.Min(col1, col2); c <= Math.Max(col1, col2) && res == 0; c++)
                    res = Compare(a.GetValue(Cols[c]), b.GetValue(Cols[c]));
                return desc ? -res : res;
            };
        }

        /// <summary>Sorts each run of sibling nodes of a level; a node moves with the rows under it.</summary>
        internal void SortNodes(int level, SortFlags order, int col1, int col2)
        {
            Comparison<Row> cmp = RowComparer(order, col1, col2);
            List<Row> all = Rows.list, result = all.GetRange(0, Math.Min(Rows.Fixed, all.Count));
            List<List<Row>> group = new List<List<Row>>();
            Action flush = () =>
            {
                List<KeyValuePair<int, List<Row>>> keyed = new List<KeyValuePair<int, List<Row>>>();
                for (int k = 0; k < group.Count; k++) keyed.Add(new KeyValuePair<int, List<Row>>(k, group[k]));
                keyed.Sort((a, b) => { int r = cmp(a.Value[0], b.Value[0]); return r != 0 ? r : a.Key.CompareTo(b.Key); });
                foreach (KeyValuePair<int, List<Row>> block in keyed) result.AddRange(block.Value);
                group.Clear();
            };
            for (int i = Rows.Fixed; i < all.Count;)
            {
                Row r = all[i];
                if (r.isNode && r.level == level)
                {
                    List<Row> block = new List<Row> { r };
                    for (i++; i < all.Count && !(all[i].isNode && all[i].level <= level); i++) block.Add(all[i]);
                    group.Add(block);
                }
                else
                {
                    flush();
                    result.Add(r);
                    i++;
                }
            }
            flush();
            all.Clear();
            all.AddRange(result);
            RowsChanged();
        }

        /// <summary>Sorts data rows within each run between node rows (the whole grid when there are none).</summary>
        internal void SortRange(SortFlags order, int col1, int col2)
        {
            Comparison<Row> cmp = RowComparer(order, col1, col2);
            List<Row> all = Rows.list;
            int start = Rows.Fixed;
            while (start < all.Count)
            {
                int end = start;
                while (end < all.Count && !all[end].isNode) end++;
                StableSort(all, start, end - start, cmp);
                start = end + 1;
            }
            Relayout();
        }

        static void StableSort(List<Row> all, int index, int count, Comparison<Row> cmp)
        {
            if (count < 2) return;
            List<Row> part = all.GetRange(index, count);
            List<KeyValuePair<int, Row>> keyed = new List<KeyValuePair<int, Row>>();
            for (int i = 0; i < part.Count; i++) keyed.Add(new KeyValuePair<int, Row>(i, part[i]));
            keyed.Sort((a, b) => { int r = cmp(a.Value, b.Value); return r != 0 ? r : a.Key.CompareTo(b.Key); });
            for (int i = 0; i < keyed.Count; i++) all[index + i] = keyed[i].Value;
        }

        static int Compare(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a.GetType() == b.GetType() && a is IComparable ca) return ca.CompareTo(b);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Adds a node row of the given level for each run of rows with equal values in groupOn (one for all rows
        /// when groupOn is -1), holding the group value and the aggregate of totalOn. Node rows already made for the
        /// same level are reused, so several calls total several columns.
        /// </summary>
        public void Subtotal(AggregateEnum function, int level, int groupOn, int totalOn)
        {
            List<Row> all = Rows.list;
            bool below = SubtotalPosition == SubtotalPositionEnum.BelowData;
            int i = Rows.Fixed;
            while (i < all.Count)
            {
                if (all[i].isNode) { i++; continue; }
                int start = i;
                object key = groupOn >= 0 ? all[start].GetValue(Cols[groupOn]) : null;
                List<Row> group = new List<Row>();
                while (i < all.Count)
                {
                    if (all[i].isNode) { if (all[i].level <= level) break; i++; continue; }
                    if (groupOn >= 0 && !Equals(all[i].GetValue(Cols[groupOn]), key)) break;
                    group.Add(all[i]);
                    i++;
                }
                int pos = below ? i : start;
                Row node = null;
                if (below && pos < all.Count && all[pos].isNode && all[pos].level == level) node = all[pos];
                if (!below && pos - 1 >= Rows.Fixed && all[pos - 1].isNode && all[pos - 1].level == level) node = all[pos - 1];
                if (node == null)
                {
                    node = Rows.New();
                    node.isNode = true;
                    node.level = level;
                    all.Insert(pos, node);
                    i++;
                    if (groupOn >= 0) node.SetValue(Cols[groupOn], key);
                }
                if (totalOn >= 0) node.SetValue(Cols[totalOn], Aggregate(function, group, Cols[totalOn]));
                if (below) i++;
            }
            RowsChanged();
        }

        static object Aggregate(AggregateEnum function, List<Row> rows, Column col)
        {
            double sum = 0;
            object max = null;
            foreach (Row r in rows)
            {
                object v = r.GetValue(col);
                if (v == null || v is DBNull) continue;
                if (max == null || Compare(v, max) > 0) max = v;
                if (double.TryParse(Convert.ToString(v, CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out double d)) sum += d;
            }
            // Only Sum is computed as such. Every other AggregateEnum value gives the largest
            // non-null value of the group, whereas C1FlexGrid computes Count, Average, Min and its
            // other functions by name.
            return function == AggregateEnum.Sum ? sum : max;
        }

        public void AutoSizeCols() { for (int c = 0; c < Cols.Count; c++) AutoSizeCol(c); }

        internal void AutoSizeCol(int c)
        {
            if (!Cols[c].Visible) return;
            int w = 20;
            Measure();
            using (Graphics g = CreateGraphics())
                for (int r = 0; r < Rows.Count && r < 1000; r++)
                {
                    if (rowH[r] <= 0) continue;
                    CellStyle s = CellStyleFor(r, c);
                    int tw = TextRenderer.MeasureText(g, GetDataDisplay(r, c), s.Font).Width + 8;
                    if (c == Tree.Column) tw += 14 + (Rows[r].level + 1) * Tree.Indent;
                    Image img = GetCellImage(r, c);
                    if (img != null) tw += img.Width + 2;
                    w = Math.Max(w, tw);
                }
            Cols[c].Width = w;
        }

        // ---- binding ----

        void Bind()
        {
            if (view != null) view.ListChanged -= ViewChanged;
            view = null;
            object src = dataSource;
            if (src is DataSet ds) src = ds.Tables.Count > 0 ? ds.Tables[0] : null;
            if (src is DataTable dt) view = dt.DefaultView;
            else if (src is DataView dv) view = dv;
            if (view == null)
            {
                foreach (Column c in Cols) c.boundColumn = null;
                Rows.Count = Rows.Fixed;
                return;
            }
            if (AutoGenerateColumns)
            {
                Cols.list.RemoveRange(Cols.Fixed, Math.Max(0, Cols.Count - Cols.Fixed));
                foreach (DataColumn dc in view.Table.Columns)
                {
                    Column c = new Column { grid = this, Name = dc.ColumnName, Caption = dc.Caption, DataType = dc.DataType, boundColumn = dc };
                    if (dc.DataType == typeof(decimal) || dc.DataType == typeof(double) || dc.DataType == typeof(float) || dc.DataType == typeof(int) || dc.DataType == typeof(long))
                        c.TextAlign = TextAlignEnum.RightCenter;
                    Cols.list.Add(c);
                }
            }
            else
                foreach (Column c in Cols)
                    c.boundColumn = c.Name != null && view.Table.Columns.Contains(c.Name) ? view.Table.Columns[c.Name] : null;
            view.ListChanged += ViewChanged;
            LoadRows();
        }

        void ViewChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) { Invalidate(); return; }
            LoadRows();
        }

        void LoadRows()
        {
            updating = true;
            Row current = row >= 0 && row < Rows.Count ? Rows[row] : null;
            object currentData = current?.DataSource is DataRowView cv ? cv.Row : null;
            Rows.list.RemoveRange(Rows.Fixed, Math.Max(0, Rows.Count - Rows.Fixed));
            int newRow = -1;
            foreach (DataRowView drv in view)
            {
                Row r = Rows.New();
                r.DataSource = drv;
                Rows.list.Add(r);
                if (drv.Row == currentData) newRow = Rows.list.Count - 1;
            }
            row = rowSel = newRow >= 0 ? newRow : Rows.Count > Rows.Fixed ? Rows.Fixed : -1;
            if (col < Cols.Fixed) col = Cols.Count > Cols.Fixed ? Cols.Fixed : -1;
            updating = false;
            RowsChanged();
        }

        void ParseColumnInfo(string info)
        {
            if (string.IsNullOrEmpty(info)) return;
            int cut = info.IndexOf("Columns:", StringComparison.Ordinal);
            string[] head = (cut >= 0 ? info.Substring(0, cut) : info).Split(',');
            if (head.Length > 1 && int.TryParse(head[0], out int count) && int.TryParse(head[1], out int fixedCount))
            {
                Cols.Count = count;
                Cols.Fixed = fixedCount;
            }
            if (cut < 0) return;
            foreach (string def in info.Substring(cut + 8).Split('\t'))
            {
                int open = def.IndexOf('{');
                if (open <= 0 || !int.TryParse(def.Substring(0, open), out int ci) || ci >= Cols.Count) continue;
                Column c = Cols[ci];
                foreach (string part in def.Substring(open + 1).TrimEnd('}', '\0').Split(';'))
                {
                    int k = part.IndexOf(':');
                    if (k <= 0) continue;
                    string key = part.Substring(0, k), value = part.Substring(k + 1).Trim('"');
                    // Only these eight keys are read from ColumnInfo, and any other column setting
                    // in the designer text is skipped, while C1FlexGrid restores the other column
                    // properties stored there as well.
                    switch (key)
                    {
                        case "Name": c.Name = value; break;
                        case "Caption": c.Caption = value; break;
                        case "Width": if (int.TryParse(value, out int w)) c.Width = w; break;
                        case "Visible": c.Visible = !string.Equals(value, "False", StringComparison.OrdinalIgnoreCase); break;
                        case "AllowEditing": c.AllowEditing = !string.Equals(value, "False", StringComparison.OrdinalIgnoreCase); break;
                        case "DataType": c.DataType = Type.GetType(value); break;
                        case "Format": c.Format = value; break;
                        case "TextAlign": if (Enum.TryParse(value, out TextAlignEnum ta)) c.TextAlign = ta; break;
                    }
                }
            }
        }
    }
}
