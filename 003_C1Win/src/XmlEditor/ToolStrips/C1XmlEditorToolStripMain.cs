/*
 * Main toolbar. The base constructor calls OnInitialize, which adds the file, clipboard,
 * undo/redo, search and view-mode buttons in that order, split into five groups by separators.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.XmlEditor.ToolStrips
{
    [ToolboxBitmap(typeof(C1XmlEditorToolStripMain), "XmlEditorToolStripMain.png")]
    [ToolboxItem(true)]
    public class C1XmlEditorToolStripMain : C1XmlEditorToolStripBase
	{
		/// <summary>
		/// Initialize ToolStrip.
		/// </summary>
		protected override void OnInitialize()
		{
			AddButton(CommandButton.New);
			AddButton(CommandButton.Open);
			AddButton(CommandButton.Save);
			AddButton(CommandButton.Print);
			// Separators are plain items, not command items, so the base's ApplyEditorToItems
			// passes over them when an editor is assigned.
			Items.Add(new ToolStripSeparator());
			AddButton(CommandButton.Cut);
			AddButton(CommandButton.Copy);
			AddButton(CommandButton.Paste);
			Items.Add(new ToolStripSeparator());
			AddButton(CommandButton.Undo);
			AddButton(CommandButton.Redo);
			Items.Add(new ToolStripSeparator());
			AddButton(CommandButton.SelectAll);
			AddButton(CommandButton.Find);
			AddButton(CommandButton.Replace);
			Items.Add(new ToolStripSeparator());
			AddButton(CommandButton.Design);
			AddButton(CommandButton.Source);
			AddButton(CommandButton.Preview);
		}
	}
}
