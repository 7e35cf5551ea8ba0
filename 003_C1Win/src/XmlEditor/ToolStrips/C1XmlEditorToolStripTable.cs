/*
 * Table toolbar. OnInitialize adds twelve buttons, with no separators, for inserting a table, its
 * table, row, column and cell properties, inserting rows and columns, and deleting tables, rows
 * and columns.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.XmlEditor.ToolStrips
{
    [ToolboxBitmap(typeof(C1XmlEditorToolStripTable), "XmlEditorToolStripTable.png")]
    [ToolboxItem(true)]
    public class C1XmlEditorToolStripTable : C1XmlEditorToolStripBase
	{		
		/// <summary>
		/// Initialize ToolStrip.
		/// </summary>
		protected override void OnInitialize()
		{
			// Table also appears on the object toolbar; each toolbar creates its own button for
			// it.
			AddButton(CommandButton.Table);
			AddButton(CommandButton.TableProperties);
			AddButton(CommandButton.RowProperties);
			AddButton(CommandButton.ColumnProperties);
			AddButton(CommandButton.CellProperties);
			AddButton(CommandButton.InsertRowAbove);
			AddButton(CommandButton.InsertRowBelow);
			AddButton(CommandButton.InsertColumnBefore);
			AddButton(CommandButton.InsertColumnAfter);
			AddButton(CommandButton.DeleteTable);
			AddButton(CommandButton.DeleteRow);
			AddButton(CommandButton.DeleteColumn);
		}
	}
}
