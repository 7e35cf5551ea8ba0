// Stand-in for ComponentOne C1FlexGrid (namespace C1.Win.C1FlexGrid): rows, columns, styles, tree nodes and the
// enumerations the grid uses. The control itself is in FlexGrid.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum TextAlignEnum { LeftTop, LeftCenter, LeftBottom, CenterTop, CenterCenter, CenterBottom, RightTop, RightCenter, RightBottom, GeneralTop, GeneralCenter, GeneralBottom }
    public enum ImageAlignEnum { LeftCenter, CenterCenter, Hide }
    /// <summary>
    /// Only three selection modes are defined in this stub, while C1FlexGrid also has modes such as
    /// Cell, CellRange and Column.
    /// </summary>
    public enum SelectionModeEnum { Default, Row, ListBox }
    public enum FocusRectEnum { None, Light }
    public enum HighLightEnum { Never, Always, WithFocus }
    public enum DrawModeEnum { Normal, OwnerDraw }
    /// <summary>
    /// Only None and Nodes are defined here, while C1FlexGrid also has merge modes such as Free,
    /// RestrictRows, RestrictCols and Spill.
    /// </summary>
    public enum AllowMergingEnum { None, Nodes }
    public enum AllowSortingEnum { None, SingleColumn, Free }
    /// <summary>
    /// Only None is defined in this stub, while C1FlexGrid also lets the user drag columns, rows or
    /// both.
    /// </summary>
    public enum AllowDraggingEnum { None }
    /// <summary>
    /// Only Sum and Max are defined here, while C1FlexGrid also has aggregates such as Count,
    /// Average and Min.
    /// </summary>
    public enum AggregateEnum { Sum, Max }
    public enum SubtotalPositionEnum { AboveData, BelowData }
    public enum KeyActionEnum { None, MoveDown }
    public enum HitTestTypeEnum { None, Cell, ColumnHeader, RowHeader, TopLeft, OutlineTree }
    public enum DisplayEnum { Normal, ImageOnly }
    /// <summary>
    /// Only FirstChild is defined in this stub, while C1FlexGrid also has parent, sibling and
    /// last-child node types.
    /// </summary>
    public enum NodeTypeEnum { FirstChild }
    public enum CellStyleEnum { Highlight }
    public enum BorderStyleEnum { None, Flat }
    public enum VisualStyle { Custom, System, Office2007Blue, Office2007Black, Office2010Blue }
    [Flags] public enum TreeStyleFlags { Lines = 1, Symbols = 2, ButtonBar = 4, Leaf = 8, Simple = Lines | Symbols, Complete = Lines | Symbols | ButtonBar, CompleteLeaf = Complete | Leaf }
    [Flags] public enum SortFlags { Ascending = 1, Descending = 2 }
    [Flags] public enum ScrollFlags { None = 0, AlwaysVisible = 1 }
    [Flags] public enum DrawCellFlags { Background = 1, Content = 4 }

    /// <summary>Border of a cell style.</summary>
    public class CellBorder
    {
        public BorderStyleEnum Style { get; set; } = BorderStyleEnum.Flat;
        public Color Color { get; set; } = Color.FromArgb(210, 210, 210);
    }

    /// <summary>Look of cells; unset values are taken from the Normal style.</summary>
    public class CellStyle
    {
        internal CellStyle parent;
        Color? back, fore;
        Font font;
        TextAlignEnum? align;
        ImageAlignEnum? imageAlign;
        DisplayEnum? display;
        bool? wordWrap;
        internal CellStyle(string name, CellStyle parent) { Name = name; this.parent = parent; }

        internal string Name { get; }
        public object UserData { get; set; }
        public CellBorder Border { get; } = new CellBorder();
        public Color BackColor { get { return back ?? parent?.BackColor ?? SystemColors.Window; } set { back = value; } }
        public Color ForeColor { get { return fore ?? parent?.ForeColor ?? SystemColors.WindowText; } set { fore = value; } }
        public Font Font { get { return font ?? parent?.Font ?? Control.DefaultFont; } set { font = value; } }
        public TextAlignEnum TextAlign { get { return align ?? parent?.TextAlign ?? TextAlignEnum.GeneralCenter; } set { align = value; } }
        public ImageAlignEnum ImageAlign { get { return imageAlign ?? parent?.ImageAlign ?? ImageAlignEnum.LeftCenter; } set { imageAlign = value; } }
        public DisplayEnum Display { get { return display ?? parent?.Display ?? DisplayEnum.Normal; } set { display = value; } }
        public bool WordWrap { get { return wordWrap ?? parent?.WordWrap ?? false; } set { wordWrap = value; } }

        internal void Merge(CellStyle over)
        {
            if (over == null) return;
            if (over.back.HasValue) back = over.back;
            if (over.fore.HasValue) fore = over.fore;
            if (over.font != null) font = over.font;
            if (over.align.HasValue) align = over.align;
            if (over.imageAlign.HasValue) imageAlign = over.imageAlign;
            if (over.display.HasValue) display = over.display;
            if (over.wordWrap.HasValue) wordWrap = over.wordWrap;
        }

        internal CellStyle Clone() { CellStyle s = new CellStyle(Name, parent); s.Merge(this); return s; }

        /// <summary>Reads "Prop:Value;" pairs of the designer's StyleInfo text.</summary>
        internal void Parse(string def)
        {
            foreach (string part in def.Split(';'))
            {
                int i = part.IndexOf(':');
                if (i <= 0) continue;
                string key = part.Substring(0, i).Trim(), value = part.Substring(i + 1).Trim();
                try
                {
                    // Only these five keys are read, and a value that fails to parse is dropped by
                    // the empty catch below. C1FlexGrid also applies other StyleInfo entries, such
                    // as Border or ImageAlign, which this stub skips.
                    switch (key)
                    {
                        case "BackColor": back = ParseColor(value); break;
                        case "ForeColor": fore = ParseColor(value); break;
                        case "TextAlign": align = (TextAlignEnum)Enum.Parse(typeof(TextAlignEnum), value); break;
                        case "WordWrap": wordWrap = bool.Parse(value); break;
                        case "Font": font = (Font)new FontConverter().ConvertFromInvariantString(value); break;
                    }
                }
                catch (Exception) { }
            }
        }

        static Color ParseColor(string value)
        {
            string[] rgb = value.Split(',');
            return rgb.Length == 3 ? Color.FromArgb(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2])) : Color.FromName(value);
        }
    }

    public class CellStyleCollection
    {
        readonly Dictionary<string, CellStyle> styles = new Dictionary<string, CellStyle>(StringComparer.OrdinalIgnoreCase);
        readonly C1FlexGrid grid;

        internal CellStyleCollection(C1FlexGrid grid)
        {
            this.grid = grid;
            CellStyle normal = new CellStyle("Normal", null);
            normal.Font = Control.DefaultFont;
            styles["Normal"] = normal;
            // The grid's built-in styles.
            foreach (string name in new[] { "Alternate", "Fixed", "Highlight", "Focus", "Editor", "Search", "Frozen", "NewRow", "EmptyArea", "SelectedColumnHeader", "SelectedRowHeader", "GrandTotal", "Subtotal0", "Subtotal1", "Subtotal2", "Subtotal3", "Subtotal4", "Subtotal5" })
                styles[name] = new CellStyle(name, normal);
            this["Fixed"].BackColor = SystemColors.Control;
            this["Fixed"].Border.Color = SystemColors.ControlDark;
            this["Highlight"].BackColor = SystemColors.Highlight;
            this["Highlight"].ForeColor = SystemColors.HighlightText;
            for (int i = 0; i <= 5; i++) { this["Subtotal" + i].BackColor = SystemColors.ControlLight; this["Subtotal" + i].Font = new Font(normal.Font, FontStyle.Bold); }
            this["EmptyArea"].BackColor = SystemColors.AppWorkspace;
        }

        public CellStyle Normal { get { return styles["Normal"]; } }
        internal CellStyle Fixed { get { return styles["Fixed"]; } }
        internal CellStyle Highlight { get { return styles["Highlight"]; } }

        public CellStyle this[string name] { get { styles.TryGetValue(name, out CellStyle s); return s; } }
        public CellStyle this[CellStyleEnum style] { get { return styles[style.ToString()]; } }

        public CellStyle Add(string name) { return Add(name, Normal); }

        public CellStyle Add(string name, CellStyle basedOn)
        {
            if (styles.TryGetValue(name, out CellStyle s)) return s;
            s = new CellStyle(name, basedOn ?? Normal);
            styles[name] = s;
            return s;
        }

        internal void Parse(string info)
        {
            if (string.IsNullOrEmpty(info)) return;
            foreach (string def in info.Split('\t'))
            {
                int open = def.IndexOf('{');
                if (open <= 0) continue;
                string name = def.Substring(0, open).Trim();
                Add(name).Parse(def.Substring(open + 1).TrimEnd('}'));
            }
            grid.Invalidate();
        }
    }

    /// <summary>Common part of rows and columns.</summary>
    public class RowCol
    {
        internal C1FlexGrid grid;
        bool visible = true;
        internal CellStyle style;

        public C1FlexGrid Grid { get { return grid; } }
        public object UserData { get; set; }
        public bool AllowEditing { get; set; } = true;
        public bool AllowMerging { get; set; }
        public bool AllowSorting { get; set; } = true;
        public bool AllowDragging { get; set; } = true;
        internal ImageAlignEnum? imageAlign;
        public ImageAlignEnum ImageAlign { get { return imageAlign ?? ImageAlignEnum.LeftCenter; } set { imageAlign = value; grid?.Invalidate(); } }
        public bool Visible { get { return visible; } set { visible = value; grid?.Relayout(); } }

        /// <summary>Own style of the row or column, or null.</summary>
        public CellStyle Style { get { return style; } set { style = value; grid?.Invalidate(); } }

        /// <summary>Style the row or column is shown with.</summary>
        public CellStyle StyleDisplay { get { return style ?? grid?.Styles.Normal; } }
    }

    public class Column : RowCol
    {
        string caption, name;
        int width = -1;
        internal int index;

        public string Name { get { return name; } set { name = value; } }
        public string Caption { get { return caption ?? name ?? ""; } set { caption = value; grid?.Invalidate(); } }
        public Type DataType { get; set; }
        public string Format { get; set; }
        public TextAlignEnum TextAlign { get; set; } = TextAlignEnum.GeneralCenter;
        public IDictionary ImageMap { get; set; }
        public bool ImageAndText { get; set; } = true;
        public int Index { get { return grid == null ? -1 : grid.Cols.IndexOf(this); } }
        public int Width { get { return width; } set { width = value; grid?.Relayout(); } }
        public int WidthDisplay { get { return !Visible ? 0 : width >= 0 ? width : grid != null && Index < grid.Cols.Fixed ? 20 : grid?.Cols.DefaultSize ?? 80; } set { Width = value; } }
        internal DataColumn boundColumn;

        /// <summary>Moves the column to another position.</summary>
        public void Move(int newIndex) { grid?.Cols.Move(this, newIndex); }
    }

    public class Row : RowCol
    {
        internal Dictionary<Column, object> values;
        internal Dictionary<Column, Image> images;
        internal Node node;
        internal int level;
        internal bool isNode, expanded = true;

        public object DataSource { get; internal set; }
        public int Index { get { return grid == null ? -1 : grid.Rows.IndexOf(this); } }
        /// <summary>
        /// Every visible row gets the grid's default height, raised to MinSize if that is larger,
        /// because rows in this stub have no height of their own. C1FlexGrid rows have their own
        /// Height.
        /// </summary>
        public int HeightDisplay { get { return !Visible || grid == null || grid.Hidden(this) ? 0 : Math.Max(grid.Rows.DefaultSize, grid.Rows.MinSize); } }

        public bool IsNode
        {
            get { return isNode; }
            set { isNode = value; grid?.Relayout(); }
        }

        /// <summary>Tree node of this row (for a data row, the node of the group it belongs to).</summary>
        public Node Node
        {
            get
            {
                if (!isNode)
                {
                    Row parent = grid?.ParentNodeRow(this);
                    return parent?.Node;
                }
                return node ?? (node = new Node(this));
            }
        }

        public object this[int col]
        {
            get { return grid[Index, col]; }
            set { grid[Index, col] = value; }
        }

        public object this[string colName]
        {
            get { return grid[Index, colName]; }
            set { grid[Index, colName] = value; }
        }

        public void Move(int newIndex) { grid?.Rows.Move(this, newIndex); }

        internal object GetValue(Column col)
        {
            if (values != null && values.TryGetValue(col, out object v)) return v;
            if (DataSource is DataRowView drv && col.boundColumn != null && col.boundColumn.Table == drv.Row.Table)
                return drv.Row.RowState == DataRowState.Detached || drv.Row.RowState == DataRowState.Deleted ? null : drv.Row[col.boundColumn];
            return null;
        }

        internal void SetValue(Column col, object value)
        {
            if (DataSource is DataRowView drv && col.boundColumn != null && col.boundColumn.Table == drv.Row.Table)
            {
                drv.Row[col.boundColumn] = value ?? DBNull.Value;
                return;
            }
            if (values == null) values = new Dictionary<Column, object>();
            values[col] = value;
        }
    }

    /// <summary>Tree node of a node row.</summary>
    public class Node
    {
        readonly Row row;
        internal Node(Row row) { this.row = row; }

        public int Level { get { return row.level; } set { row.level = value; row.grid?.Relayout(); } }
        public bool Expanded { get { return row.expanded; } set { row.expanded = value; row.grid?.Relayout(); } }
        public object Data { get { return row.grid[row.Index, row.grid.Tree.Column]; } set { row.grid[row.Index, row.grid.Tree.Column] = value; } }

        /// <summary>Number of child nodes and data rows directly under this node.</summary>
        public int Children
        {
            get
            {
                int n = 0;
                C1FlexGrid g = row.grid;
                for (int i = row.Index + 1; i < g.Rows.Count; i++)
                {
                    Row r = g.Rows[i];
                    if (r.isNode && r.level <= row.level) break;
                    if (g.ParentNodeRow(r) == row) n++;
                }
                return n;
            }
        }

        /// <summary>The first node row under this node (only FirstChild is asked for).</summary>
        public Node GetNode(NodeTypeEnum type)
        {
            // The type argument is never read, so this always looks for the first child node. For
            // example, a node at level 1 returns the first node row below it whose parent is this
            // node, and the search stops at the next node of level 1 or less.
            C1FlexGrid g = row.grid;
            for (int i = row.Index + 1; i < g.Rows.Count; i++)
            {
                Row r = g.Rows[i];
                if (r.isNode && r.level <= row.level) break;
                if (r.isNode && g.ParentNodeRow(r) == row) return r.Node;
            }
            return null;
        }

        /// <summary>Makes this node's row the current one.</summary>
        public void Select() { row.grid.Select(row.Index, Math.Max(0, row.grid.col)); }
    }

    public class GridTree
    {
        readonly C1FlexGrid grid;
        int column = -1;
        internal GridTree(C1FlexGrid grid) { this.grid = grid; }

        /// <summary>Column that shows the outline; -1 for none.</summary>
        public int Column { get { return column; } set { column = value; grid.Invalidate(); } }
        public TreeStyleFlags Style { get; set; } = TreeStyleFlags.Complete;
        internal int Indent { get; } = 14;

        /// <summary>Expands nodes up to the given level and collapses those below.</summary>
        public void Show(int level)
        {
            foreach (Row r in grid.Rows) if (r.isNode) r.expanded = r.level < level;
            grid.Relayout();
        }

        /// <summary>Sorts the sibling nodes of the given level, each with the rows under it, by columns col1 to col2.</summary>
        public void Sort(int level, SortFlags order, int col1, int col2)
        {
            grid.SortNodes(level, order, col1, col2);
        }
    }

    public class HitTestInfo
    {
        internal HitTestInfo(int row, int col, HitTestTypeEnum type) { Row = row; Column = col; Type = type; }
        public int Row { get; }
        public int Column { get; }
        public HitTestTypeEnum Type { get; }
    }

    public class RowColEventArgs : EventArgs
    {
        internal RowColEventArgs(int row) { Row = row; }
        public int Row { get; }
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);

    public class OwnerDrawCellEventArgs : EventArgs
    {
        readonly C1FlexGrid grid;
        internal bool drawn;
        internal OwnerDrawCellEventArgs(C1FlexGrid grid, Graphics g, int row, int col, CellStyle style, Rectangle bounds, string text, Image image)
        {
            this.grid = grid; Graphics = g; Row = row; Col = col; Style = style; Bounds = bounds; Text = text; Image = image;
        }
        public Graphics Graphics { get; }
        public int Row { get; }
        public int Col { get; }
        public Rectangle Bounds { get; }
        public CellStyle Style { get; set; }
        public string Text { get; set; }
        public Image Image { get; set; }
        public bool Handled { get; set; }

        /// <summary>Draws the given parts of the cell now with the current Style, Text and Image.</summary>
        public void DrawCell(DrawCellFlags flags) { grid.PaintCell(Graphics, Bounds, Style, Text, Image, Row, Col, flags); drawn = true; }
    }

    public delegate void OwnerDrawCellEventHandler(object sender, OwnerDrawCellEventArgs e);
}

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    public enum BorderStyleEnum { None, FixedSingle, Light3D }
}
