/*
 * Object toolbar: OnInitialize, called from the base constructor, adds five buttons for table,
 * picture, hyperlink, bookmark and flash movie insertion, with no separators.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.XmlEditor.ToolStrips
{
    [ToolboxBitmap(typeof(C1XmlEditorToolStripObjects), "XmlEditorToolStripObjects.png")]
    [ToolboxItem(true)]
    public class C1XmlEditorToolStripObjects : C1XmlEditorToolStripBase
	{
		/// <summary>
		/// Initialize ToolStrip.
		/// </summary>
		protected override void OnInitialize()
		{
			AddButton(CommandButton.Table);
			AddButton(CommandButton.Picture);
			AddButton(CommandButton.Hyperlink);
			AddButton(CommandButton.Bookmark);
			AddButton(CommandButton.FlashMovie);
		}
	}
}
