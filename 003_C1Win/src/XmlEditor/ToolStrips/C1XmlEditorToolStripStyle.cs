/*
 * Formatting toolbar. OnInitialize adds the paragraph style combo box, then groups of buttons for
 * character formatting, script and font size, and alignment, divided by separators.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.XmlEditor.ToolStrips
{
    [ToolboxBitmap(typeof(C1XmlEditorToolStripStyle), "XmlEditorToolStripStyle.png")]
    [ToolboxItem(true)]
    public class C1XmlEditorToolStripStyle : C1XmlEditorToolStripBase
	{		
		/// <summary>
		/// Initialize ToolStrip.
		/// </summary>
		protected override void OnInitialize()
		{
			// The combo box is the only item of its kind on any toolbar here; ComboBoxAdapter
			// fills its items when its Command is set.
			AddComboBox(CommandComboBox.Style);
			Items.Add(new ToolStripSeparator());
			AddButton(CommandButton.Bold);
			AddButton(CommandButton.Italic);
			AddButton(CommandButton.Underline);
			AddButton(CommandButton.Strikethrough);
			AddButton(CommandButton.ClearFormatting);
			Items.Add(new ToolStripSeparator());
			AddButton(CommandButton.Subscript);
			AddButton(CommandButton.Superscript);
			AddButton(CommandButton.SmallFont);
			AddButton(CommandButton.BigFont);
			Items.Add(new ToolStripSeparator());
			AddButton(CommandButton.Left);
			AddButton(CommandButton.Center);
			AddButton(CommandButton.Right);
			AddButton(CommandButton.Justify);
		}
	}
}
