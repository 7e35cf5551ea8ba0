// Stand-in for ComponentOne C1Excel (namespace C1.C1Excel): an in-memory workbook written as a real .xls (or .xlsx)
// file through NPOI.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace C1.C1Excel
{
    public enum XLAlignHorzEnum { General, Center, Right }

    public class C1XLBook : IDisposable
    {
        public C1XLBook() { Sheets = new XLSheetCollection(); Sheets.Add("Sheet1"); }

        public XLSheetCollection Sheets { get; }

        /// <summary>Writes the book; a .xlsx name gives an Open XML file, any other an Excel 97-2003 file.</summary>
        public void Save(string fileName)
        {
            IWorkbook wb = string.Equals(Path.GetExtension(fileName), ".xlsx", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
            foreach (XLSheet sheet in Sheets) sheet.Write(wb, styles);
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                wb.Write(fs);
            wb.Close();
        }

        public void Dispose() { }
    }

    public class XLSheetCollection : List<XLSheet>
    {
        /// <summary>
        /// Adding a sheet by name is internal here, so code outside this assembly cannot add
        /// sheets, while the XLSheetCollection of C1Excel has a public Add that takes a name.
        /// </summary>
        internal XLSheet Add(string name) { XLSheet s = new XLSheet { Name = name }; Add(s); return s; }
    }

    public class XLSheet
    {
        readonly Dictionary<long, XLCell> cells = new Dictionary<long, XLCell>();
        internal readonly SortedDictionary<int, XLRow> rows = new SortedDictionary<int, XLRow>();
        internal readonly SortedDictionary<int, XLColumn> columns = new SortedDictionary<int, XLColumn>();

        public XLSheet() { Rows = new XLRowCollection(this); Columns = new XLColumnCollection(this); }

        public string Name { get; set; }
        public XLRowCollection Rows { get; }
        public XLColumnCollection Columns { get; }

        public XLCell this[int row, int col]
        {
            get
            {
                long key = ((long)row << 16) | (uint)col;
                if (!cells.TryGetValue(key, out XLCell cell)) { cell = new XLCell(row, col); cells[key] = cell; }
                return cell;
            }
        }

        internal void Write(IWorkbook wb, Dictionary<string, ICellStyle> styles)
        {
            ISheet sh = wb.CreateSheet(string.IsNullOrEmpty(Name) ? "Sheet" + (wb.NumberOfSheets + 1) : Name);
            foreach (KeyValuePair<int, XLColumn> c in columns)
                if (c.Value.Width > 0)
                    // Widths are in twips; a sheet column unit is 1/256 of a 7-pixel character at 96 dpi.
                    sh.SetColumnWidth(c.Key, Math.Min(255 * 256, (int)(c.Value.Width / 1440.0 * 96 / 7 * 256)));
            foreach (XLCell cell in cells.Values)
            {
                IRow r = sh.GetRow(cell.row) ?? sh.CreateRow(cell.row);
                ICell nc = r.CreateCell(cell.col);
                object v = cell.Value;
                if (v == null || v is DBNull) { }
                else if (v is DateTime d) nc.SetCellValue(d);
                else if (v is bool b) nc.SetCellValue(b);
                else if (v is IConvertible && !(v is string) && !(v is char)) nc.SetCellValue(Convert.ToDouble(v));
                else nc.SetCellValue(v.ToString());
                XLStyle style = cell.Style;
                if (style == null && rows.TryGetValue(cell.row, out XLRow row)) style = row.Style;
                if (style != null) nc.CellStyle = style.Get(wb, styles);
            }
        }
    }

    public class XLRowCollection
    {
        readonly XLSheet sheet;
        internal XLRowCollection(XLSheet sheet) { this.sheet = sheet; }
        public XLRow this[int index]
        {
            get
            {
                if (!sheet.rows.TryGetValue(index, out XLRow r)) { r = new XLRow(); sheet.rows[index] = r; }
                return r;
            }
        }
    }

    public class XLColumnCollection
    {
        readonly XLSheet sheet;
        internal XLColumnCollection(XLSheet sheet) { this.sheet = sheet; }
        public XLColumn this[int index]
        {
            get
            {
                if (!sheet.columns.TryGetValue(index, out XLColumn c)) { c = new XLColumn(); sheet.columns[index] = c; }
                return c;
            }
        }
    }

    public class XLRow
    {
        public XLStyle Style { get; set; }
    }

    public class XLColumn
    {
        /// <summary>Width in twips.</summary>
        public int Width { get; set; }
    }

    public class XLCell
    {
        internal readonly int row, col;
        internal XLCell(int row, int col) { this.row = row; this.col = col; }
        public object Value { get; set; }
        public XLStyle Style { get; set; }
    }

    public class XLStyle
    {
        /// <summary>
        /// The book argument is ignored, so the style belongs to no book and becomes a workbook
        /// cell style only while Save writes a sheet, whereas in C1Excel the style is made for the
        /// book that is passed in.
        /// </summary>
        public XLStyle(C1XLBook book) { }
        public Font Font { get; set; }
        public XLAlignHorzEnum AlignHorz { get; set; } = XLAlignHorzEnum.General;

        /// <summary>The workbook style for this font, and alignment; equal styles share one.</summary>
        internal ICellStyle Get(IWorkbook wb, Dictionary<string, ICellStyle> styles)
        {
            string key = (Font == null ? "" : Font.Name + "|" + Font.SizeInPoints + "|" + (int)Font.Style) + "|" + AlignHorz;
            if (styles.TryGetValue(key, out ICellStyle cs)) return cs;
            cs = wb.CreateCellStyle();
            if (Font != null)
            {
                IFont f = wb.CreateFont();
                f.FontName = Font.Name;
                f.FontHeightInPoints = Font.SizeInPoints;
                f.IsBold = Font.Bold;
                f.IsItalic = Font.Italic;
                f.Underline = Font.Underline ? FontUnderlineType.Single : FontUnderlineType.None;
                cs.SetFont(f);
            }
            switch (AlignHorz)
            {
                case XLAlignHorzEnum.Center: cs.Alignment = HorizontalAlignment.Center; break;
                case XLAlignHorzEnum.Right: cs.Alignment = HorizontalAlignment.Right; break;
            }
            styles[key] = cs;
            return cs;
        }
    }
}
