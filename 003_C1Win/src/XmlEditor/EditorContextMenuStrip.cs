/*
 * Context menu for a C1XmlEditor that is built once with a fixed item order and then reconfigured
 * each time it opens. OnOpening reads the editor's mode, clipboard abilities, XHTML type and
 * current selection, and uses showMenuItem to decide which items and separators are shown. Clicks
 * on top-level items are routed through OnItemClicked to editor calls such as Copy, ProcessItem,
 * EditItem or ProcessTable. Items inside the Insert and Delete submenus are routed through two
 * shared Click handlers that pick a TableAction from the sender. The menu calls back into the
 * editor it was given, so that editor must be set before the menu opens.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor
{
	/// <summary>
	/// Represents the context menu that can be displayed when editing HTML document.
	/// </summary>
	internal class EditorContextMenuStrip : ContextMenuStrip
	{
		#region Private constants
		private const int sepCount = 7;
		#endregion

		#region Private & protected data
		/// <summary>
		/// C1XmlEditor this menu belongs to.
		/// </summary>
		private C1XmlEditor _editor;

		#region Menu items
		private ToolStripMenuItem cutToolStripMenuItem;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem pasteToolStripMenuItem;
		private ToolStripMenuItem formattingToolStripMenuItem;
		private ToolStripMenuItem clearFormattingMenuItem;
		private ToolStripMenuItem hyperlinkToolStripMenuItem;
		private ToolStripMenuItem bookmarkPropertiesToolStripMenuItem;
		private ToolStripMenuItem picturePropertiesToolStripMenuItem;
		private ToolStripMenuItem flashMoviePropertiesToolStripMenuItem;
		private ToolStripMenuItem deleteToolStripMenuItem;
		private ToolStripMenuItem deleteTableToolStripMenuItem;
		private ToolStripMenuItem deleteColumnsToolStripMenuItem;
		private ToolStripMenuItem deleteRowsToolStripMenuItem;
		private ToolStripMenuItem insertToolStripMenuItem;
		private ToolStripMenuItem insertRowAboveToolStripMenuItem;
		private ToolStripMenuItem insertRowBelowToolStripMenuItem;
		private ToolStripMenuItem insertColumnBeforeToolStripMenuItem;
		private ToolStripMenuItem insertColumnAfterToolStripMenuItem;
		private ToolStripMenuItem mergeCellToolStripMenuItem;
		private ToolStripMenuItem splitCellToolStripMenuItem;
		private ToolStripMenuItem tablePropertiesToolStripMenuItem;
		private ToolStripMenuItem cellPropertiesToolStripMenuItem;
		private ToolStripMenuItem columnPropertiesToolStripMenuItem;
		private ToolStripMenuItem rowPropertiesToolStripMenuItem;
		private ToolStripSeparator tmpSeparator0;
		private ToolStripSeparator tmpSeparator1;
		private ToolStripSeparator tmpSeparator2;
		private ToolStripSeparator tmpSeparator3;
		private ToolStripSeparator tmpSeparator4;
		private ToolStripMenuItem[] _menuItems;
		private ToolStripMenuItem extraMenuItem0;
		private ToolStripMenuItem extraMenuItem1;
		private ToolStripMenuItem extraMenuItem2;
		private ToolStripSeparator tmpSeparator5;
		private ToolStripSeparator tmpSeparator6;
		private ToolStripSeparator tmpSeparator7;
		private ToolStripSeparator tmpSeparator8;
		#endregion

		#region Foters
		private ToolStripLabel footer0;
		private ToolStripLabel footer1;
		private ToolStripLabel footer2;
		
		#endregion
		#endregion

		#region Constructor
		/// <summary>
		/// Adds every item in display order: the cut, copy and paste group, then formatting, then
		/// the object properties items, then the Insert and Delete submenus, then merge and split,
		/// then the table properties items. Separators between the groups are later shown or hidden
		/// by OnOpening.
		/// </summary>
		public EditorContextMenuStrip( C1XmlEditor editor ) : base()
        {
			_editor = editor;

			#region Menu items
			// Items.Add on a ContextMenuStrip creates a ToolStripMenuItem by default, which is
			// what makes this cast and the ones below valid.
			cutToolStripMenuItem = (ToolStripMenuItem)Items.Add("Cu&t",
			C1.Win.XmlEditor.Resources.Resources.Cut);
			cutToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control
			| System.Windows.Forms.Keys.X;
			copyToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Copy",
			C1.Win.XmlEditor.Resources.Resources.copy);
			copyToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control
			| System.Windows.Forms.Keys.C;
			pasteToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Paste",
			C1.Win.XmlEditor.Resources.Resources.paste_16x16);
			pasteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control
			| System.Windows.Forms.Keys.V;
			tmpSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			Items.Add(tmpSeparator4);
			formattingToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Formatting...",
			C1.Win.XmlEditor.Resources.Resources.formatting_16x16);
			clearFormattingMenuItem = (ToolStripMenuItem)Items.Add("C&lear Formatting",
				C1.Win.XmlEditor.Resources.Resources.ClearFormatting_small);
			tmpSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			Items.Add(tmpSeparator1);
			hyperlinkToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Hyperlink...",
			C1.Win.XmlEditor.Resources.Resources.hyperlink_16x16);
			bookmarkPropertiesToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Bookmark Properties...",
			C1.Win.XmlEditor.Resources.Resources.bookmark_16x16);
			picturePropertiesToolStripMenuItem = (ToolStripMenuItem)Items.Add("Pict&ure Properties...",
			C1.Win.XmlEditor.Resources.Resources.Picture16);
			flashMoviePropertiesToolStripMenuItem = (ToolStripMenuItem)Items.Add("Flash &Movie Properties...",
			C1.Win.XmlEditor.Resources.Resources.flashmove_16x16);
			tmpSeparator0 = new System.Windows.Forms.ToolStripSeparator();
			Items.Add(tmpSeparator0);
			insertToolStripMenuItem = (ToolStripMenuItem)Items.Add("Insert");
			// The submenu order (column after, column before, row below, row above) differs from
			// the field order; the position in DropDownItems is what sets the display order.
			insertColumnAfterToolStripMenuItem = (ToolStripMenuItem)insertToolStripMenuItem.DropDownItems.Add(
			"Insert Column &After",
			C1.Win.XmlEditor.Resources.Resources.InsertColumnAfter);
			insertColumnBeforeToolStripMenuItem = (ToolStripMenuItem)insertToolStripMenuItem.DropDownItems.Add(
			"Insert Column &Before",
			C1.Win.XmlEditor.Resources.Resources.InsertColumnBefore);
			insertRowBelowToolStripMenuItem = (ToolStripMenuItem)insertToolStripMenuItem.DropDownItems.Add(
			"Insert Row B&elow",
			C1.Win.XmlEditor.Resources.Resources.InsertRowAfter);
			insertRowAboveToolStripMenuItem = (ToolStripMenuItem)insertToolStripMenuItem.DropDownItems.Add(
			"Insert Row Ab&ove",
			C1.Win.XmlEditor.Resources.Resources.InsertRowBefore);
			// Submenu items raise ItemClicked on their own drop-down rather than on this strip, so
			// OnItemClicked never sees them; these Click subscriptions are what connect them to
			// the editor.
			insertColumnAfterToolStripMenuItem.Click += new EventHandler(
				insertTableElementsToolStripMenuItems_Click);
			insertColumnBeforeToolStripMenuItem.Click += new EventHandler(
				insertTableElementsToolStripMenuItems_Click);
			insertRowBelowToolStripMenuItem.Click += new EventHandler(
				insertTableElementsToolStripMenuItems_Click);
			insertRowAboveToolStripMenuItem.Click += new EventHandler(
				insertTableElementsToolStripMenuItems_Click);
			deleteToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Delete");
			deleteRowsToolStripMenuItem = (ToolStripMenuItem)deleteToolStripMenuItem.DropDownItems.Add(
			"Delete Ro&ws",
			C1.Win.XmlEditor.Resources.Resources.deleterow_16x16);
			deleteColumnsToolStripMenuItem = (ToolStripMenuItem)deleteToolStripMenuItem.DropDownItems.Add(
			"Delete C&olumns",
			C1.Win.XmlEditor.Resources.Resources.deletecolumn_16x16);
			deleteTableToolStripMenuItem = (ToolStripMenuItem)deleteToolStripMenuItem.DropDownItems.Add(
			"Delete T&able",
			C1.Win.XmlEditor.Resources.Resources.deletetable_16x16);
			// The three delete items share one handler, which chooses the table action by
			// comparing the sender.
			deleteRowsToolStripMenuItem.Click += new EventHandler(
				deleteTableElementsToolStripMenuItems_Click);
			deleteColumnsToolStripMenuItem.Click += new EventHandler(
				deleteTableElementsToolStripMenuItems_Click);
			deleteTableToolStripMenuItem.Click += new EventHandler(
				deleteTableElementsToolStripMenuItems_Click);
			tmpSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			Items.Add(tmpSeparator2);
			mergeCellToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Merge Cells",
			C1.Win.XmlEditor.Resources.Resources.mergecells_16x16);
			splitCellToolStripMenuItem = (ToolStripMenuItem)Items.Add("&Split Cells",
			C1.Win.XmlEditor.Resources.Resources.splitcells_16x16);
			tmpSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			Items.Add(tmpSeparator3);
			cellPropertiesToolStripMenuItem = (ToolStripMenuItem)Items.Add("C&ell Properties...",
			C1.Win.XmlEditor.Resources.Resources.cellproperties_16x16);
			columnPropertiesToolStripMenuItem = (ToolStripMenuItem)Items.Add("C&olumn Properties...",
			C1.Win.XmlEditor.Resources.Resources.columnproperties_16x16);
			rowPropertiesToolStripMenuItem = (ToolStripMenuItem)Items.Add("Ro&w Properties...",
			C1.Win.XmlEditor.Resources.Resources.rowproperties_16x16);
			tablePropertiesToolStripMenuItem = (ToolStripMenuItem)Items.Add("T&able Properties...",
			C1.Win.XmlEditor.Resources.Resources.tableproperties_16x16);
			#endregion
		}
		#endregion

		/// <summary>
		/// The editor's context menu opens
		/// </summary>
		protected override void OnOpening(CancelEventArgs e)
		{
			// Visibility set in one mode carries over until another branch sets it again, so each
			// branch must set every item it depends on.
			switch (_editor.Mode)
			{
				case EditorMode.Preview:
					// Preview mode never shows a context menu, and base.OnOpening is skipped here.
					e.Cancel = true;
					break;
				case EditorMode.Source:
					// Only the top-level Items are walked, so every entry except cut, copy and
					// paste is hidden; submenu children keep their state but are unreachable
					// because their parents are hidden.
					foreach (ToolStripItem it in Items)
					{
						showMenuItem(it, (
							it == copyToolStripMenuItem ||
							it == pasteToolStripMenuItem ||
							it == cutToolStripMenuItem));
					}
					copyToolStripMenuItem.Enabled = _editor.CanCopy;
					cutToolStripMenuItem.Enabled = _editor.CanCut;
					// Paste is enabled when either a normal paste or a paste-as-text is possible.
					pasteToolStripMenuItem.Enabled = _editor.CanPaste || _editor.CanPasteAsText;
					base.OnOpening(e);
					break;
				case EditorMode.WYSIWYG:
					#region Prepare the contex menu for the current selection and editor mode
					// Each selection flag is read once here and reused below, because several
					// items and separators depend on the same flag.
					Selection selection = _editor.Selection;
					
					bool insideTable = selection.IsInsideTable;
					bool onlyCells = selection.AreOnlyCellsSelected;
					bool singleRow = selection.IsSingleRowSelected;
					bool singleColumn = selection.IsSingleColumnSelected;
					bool singleCell = selection.IsSingleCellSelected;
					bool singleSpanedCell = selection.IsSingleSpanedCellSelected;
					bool insideAnchor = selection.IsAnchorEnabled;
					bool insideBookmark = selection.IsBookmark;
					bool insideFlashMovie = selection.IsFlashMovie;
					bool insideImage = selection.IsImage;
					bool isTransitional = _editor.XhtmlType == XhtmlType.Transitional;
					
					// A selected flash movie enables copy and cut even when the editor's own
					// CanCopy or CanCut is false. Cut, copy and paste are never hidden in this
					// branch, so they keep the visibility they had before.
					copyToolStripMenuItem.Enabled = insideFlashMovie || _editor.CanCopy;
					cutToolStripMenuItem.Enabled = insideFlashMovie || _editor.CanCut;
					pasteToolStripMenuItem.Enabled = _editor.CanPaste || _editor.CanPasteAsText;
					// The formatting group and the separator above it appear only for the
					// Transitional XHTML type.
					showMenuItem(tmpSeparator4, isTransitional);
					showMenuItem(formattingToolStripMenuItem, isTransitional);
					showMenuItem(clearFormattingMenuItem, isTransitional);
					
					showMenuItem(insertColumnBeforeToolStripMenuItem, onlyCells);
					showMenuItem(insertColumnAfterToolStripMenuItem, onlyCells);
					showMenuItem(insertRowBelowToolStripMenuItem, onlyCells);
					showMenuItem(insertRowAboveToolStripMenuItem, onlyCells);
					// The Insert parent and its four children share the onlyCells condition, so
					// the submenu is never shown empty.
					showMenuItem(insertToolStripMenuItem, onlyCells);

					showMenuItem(deleteRowsToolStripMenuItem, onlyCells);
					showMenuItem(deleteColumnsToolStripMenuItem, onlyCells);
					// Delete, Delete Table and the separator below depend on insideTable, while
					// Delete Rows and Delete Columns also need onlyCells. When the caret is in a
					// table but no cells are selected, Delete contains only Delete Table.
					showMenuItem(deleteTableToolStripMenuItem, insideTable);
					showMenuItem(deleteToolStripMenuItem, insideTable);

					showMenuItem(tmpSeparator0, insideTable);

					showMenuItem(splitCellToolStripMenuItem, singleSpanedCell);
					// Merge needs a cell-only selection of more than one cell. For example, two
					// selected cells give onlyCells true and singleCell false, so Merge is shown.
					showMenuItem(mergeCellToolStripMenuItem, onlyCells && !singleCell);

					
					// This separator is shown exactly when Split or Merge is shown, so it never
					// appears without an item next to it.
					showMenuItem(tmpSeparator2, singleSpanedCell || (onlyCells && !singleCell));

					showMenuItem(tablePropertiesToolStripMenuItem, insideTable);
					showMenuItem(cellPropertiesToolStripMenuItem, singleCell);
					showMenuItem(columnPropertiesToolStripMenuItem, singleColumn);
					showMenuItem(rowPropertiesToolStripMenuItem, singleRow);
					// This separator is shown when any of the four table properties items is
					// shown.
					showMenuItem(tmpSeparator3, singleCell || singleColumn || singleRow || insideTable);

					showMenuItem(hyperlinkToolStripMenuItem, insideAnchor);
					showMenuItem(bookmarkPropertiesToolStripMenuItem, insideBookmark);
					showMenuItem(flashMoviePropertiesToolStripMenuItem, insideFlashMovie);
					showMenuItem(picturePropertiesToolStripMenuItem, insideImage);
					// This separator is shown when at least one of the hyperlink, bookmark, flash
					// movie or picture items is shown.
					showMenuItem(tmpSeparator1, insideAnchor || insideBookmark || insideFlashMovie || insideImage);
					
					// The menu's own Tag is separate from the item Tags written by showMenuItem.
					// When it equals "C1SpellChecker" under a case-sensitive comparison, opening
					// is cancelled after the items have already been prepared.
					string tagString = (string)this.Tag;					
					if( tagString!=null && string.Compare( tagString,
										   "C1SpellChecker", false )==0 ) {
						e.Cancel = true;
					}
					
					#endregion
					// base.OnOpening still runs when Cancel was set just above, so Opening
					// subscribers see the cancelled state.
					base.OnOpening(e);
					break;
			}
		}
		
		/// <summary>
		/// The user clicked an item in the context menu.
		/// </summary>
		/// <remarks>
		/// We allow only one click in the context menu, therefore as soon as this event comes,
		/// we close the menu and then handle the event.
		/// </remarks>
		protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
		{
			// ignore clicks on separators
			if (e.ClickedItem is ToolStripSeparator) 
				return;

			// The menu closes before the action runs, so any dialog opened by ProcessItem,
			// EditItem or FormatSelection appears with the menu already gone. Separator clicks
			// return earlier and skip both the close and base.OnItemClicked.
			this.Close();
			// The Insert and Delete parent items match no branch here; they only open their
			// submenus, and they fall through to base.OnItemClicked.
			if (e.ClickedItem == copyToolStripMenuItem)
			{
				_editor.Copy();
			} 
			else if (e.ClickedItem == cutToolStripMenuItem)
			{
				_editor.Cut();
			} 
			else if (e.ClickedItem == pasteToolStripMenuItem)
			{
				_editor.Paste();
			} 
			else if (e.ClickedItem == hyperlinkToolStripMenuItem)
			{
				// Hyperlink, bookmark, picture and flash movie go through ProcessItem, each with
				// its own XHTMLTagIndexes value; the flash movie uses the Object index.
				_editor.ProcessItem(XHTMLTagIndexes.Hyperlink);
			} 
			else if (e.ClickedItem == bookmarkPropertiesToolStripMenuItem)
			{
				_editor.ProcessItem(XHTMLTagIndexes.Bookmark);
			} 
			else if (e.ClickedItem == picturePropertiesToolStripMenuItem)
			{
				_editor.ProcessItem(XHTMLTagIndexes.Image);
			} 
			else if (e.ClickedItem == flashMoviePropertiesToolStripMenuItem)
			{
				_editor.ProcessItem(XHTMLTagIndexes.Object);
			} 
			else if (e.ClickedItem == tablePropertiesToolStripMenuItem)
			{
				// The table, column, row and cell properties items go through EditItem instead of
				// ProcessItem.
				_editor.EditItem(XHTMLTagIndexes.Table);
			} 
			else if (e.ClickedItem == columnPropertiesToolStripMenuItem)
			{
				_editor.EditItem(XHTMLTagIndexes.TableColumn);
			} 
			else if (e.ClickedItem == rowPropertiesToolStripMenuItem)
			{
				_editor.EditItem(XHTMLTagIndexes.TableRow);
			} 
			else if (e.ClickedItem == cellPropertiesToolStripMenuItem)
			{
				_editor.EditItem(XHTMLTagIndexes.TableCell);
			} 
			else if (e.ClickedItem == mergeCellToolStripMenuItem)
			{
				// Merge and Split use the same ProcessTable entry point as the submenu insert and
				// delete actions, differing only by the TableAction value.
				_editor.ProcessTable(TableAction.Merge);
			} 
			else if (e.ClickedItem == splitCellToolStripMenuItem)
			{
				_editor.ProcessTable(TableAction.Split);
			} 
			else if (e.ClickedItem == formattingToolStripMenuItem)
			{
				_editor.FormatSelection();
			} 
			else if (e.ClickedItem == clearFormattingMenuItem)
			{
				// ClearFormatting is called only when the editor reports a selection; a null
				// selection makes the click do nothing.
				Selection selection = _editor.Selection;
				if (selection != null)
				{
					_editor.Selection.ClearFormatting();
				}
			}
			// The base ItemClicked event is raised after the editor action has run.
			base.OnItemClicked(e);
		}

		#region Private & protected helpers

		/// <summary>
		/// Makes an item visible or not.
		/// </summary>
		private void showMenuItem( ToolStripItem item, bool isVisible ) {
			// Visible is assigned on items that belong to the strip, and those items appear or
			// disappear the next time the strip is shown.
			item.Visible = isVisible;
			// The requested visibility is also stored as a boxed bool in the item's Tag. Tag stays
			// readable even while Visible reports false because the strip itself is closed.
			item.Tag = isVisible;
		}
		#endregion

		#region Private event handlers
		/// <summary>
		/// User chose one of 'Insert column/row left/right/before/after' items.
		/// Insert column/row left/right/before/after item click.
		/// </summary>
		private void insertTableElementsToolStripMenuItems_Click( object sender, EventArgs e )
		{
			// Each sender is mapped to one TableAction; a sender that matches none of the four
			// items is ignored.
			if (sender == insertRowAboveToolStripMenuItem) {
				_editor.ProcessTable(TableAction.InsertAbove);
			}
			else if (sender == insertRowBelowToolStripMenuItem) {
				_editor.ProcessTable(TableAction.InsertBelow);
			} else if (sender == insertColumnBeforeToolStripMenuItem) {
				_editor.ProcessTable(TableAction.InsertBefore);
			} else if (sender == insertColumnAfterToolStripMenuItem) {
				_editor.ProcessTable(TableAction.InsertAfter);
			}
		}
		
		/// <summary>
		/// User chose one of 'Delete column/row' items.
		/// Delete column/row item click event handler.
		/// </summary>
		private void deleteTableElementsToolStripMenuItems_Click( object sender, EventArgs e )
		{
			// Delete Table is tested first, but each sender matches at most one branch, so the
			// order does not change the result.
			if (sender == deleteTableToolStripMenuItem) {
				_editor.ProcessTable(TableAction.DeleteTable);
			}
			else if (sender == deleteRowsToolStripMenuItem) {
				_editor.ProcessTable(TableAction.DeleteRows);
			} else if (sender == deleteColumnsToolStripMenuItem) {
				_editor.ProcessTable(TableAction.DeleteColumns);
			}
		}
		#endregion
	}
}
