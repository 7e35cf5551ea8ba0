/*
 * Public table command surface for the editor, delegating to an XHTMLTableHelper. The Can methods
 * answer from the helper's selection state. Execute runs select actions directly. Other actions
 * run inside an editor transaction with table-selection restoring turned off; they commit only
 * when the helper reports success and then reselect something sensible. ShowDialog opens the
 * editor's item editor for the table, row, column or cell tag.
 */
using System;

namespace C1.Win.XmlEditor
{
	public sealed class Table
	{
		private Internal.XHTMLTableHelper tx = null;
		private C1XmlEditor editor = null;

		public enum Action
		{
			SelectTable			= 0,
			SelectRow			= 1,
			SelectColumn		= 2,
			SelectCell			= 3,
			DeleteTable			= 4,
			DeleteRows			= 5,
			DeleteColumns		= 6,
			InsertColumnBefore	= 7,
			InsertColumnAfter	= 8,
			InsertRowAbove		= 9,
			InsertRowBelow		= 10,
			MergeCells			= 11,
			SplitCells			= 12
		}

		public enum DialogType
		{
			Table	= 0,
			Row		= 1,
			Column	= 2,
			Cell	= 3
		}
		
		private bool UseRestoreTableSelection
		{
			get { return editor.Selection.UseRestoreTableSelection; }
			set { editor.Selection.UseRestoreTableSelection = value; }
		}


		/// <summary>
		/// Maps only modifying actions; select actions would throw, but Execute returns before
		/// calling this for them.
		/// </summary>
		private Internal.TableAction GetTableAction(Action action)
		{
			if (action == Action.DeleteTable)
				return Internal.TableAction.DeleteTable;
			else if (action == Action.DeleteRows)
				return Internal.TableAction.DeleteRows;
			else if (action == Action.DeleteColumns)
				return Internal.TableAction.DeleteColumns;
			else if (action == Action.InsertColumnBefore)
				return Internal.TableAction.InsertBefore;
			else if (action == Action.InsertColumnAfter)
				return Internal.TableAction.InsertAfter;
			else if (action == Action.InsertRowAbove)
				return Internal.TableAction.InsertAbove;
			else if (action == Action.InsertRowBelow)
				return Internal.TableAction.InsertBelow;
			else if (action == Action.MergeCells)
				return Internal.TableAction.Merge;
			else if (action == Action.SplitCells)
				return Internal.TableAction.Split;
			else
				throw new ArgumentOutOfRangeException();
		}

		internal Table(C1XmlEditor editor, Internal.XHTMLTableHelper helper)
		{
			this.editor = editor;
			this.tx = helper;
		}
		

		public void Execute(Action action)
		{
			if (tx == null)
				return;

			// The selection is captured before the change so an insert can restore it afterwards.
			C1TextRange sel = editor.GetSelectionRanges();
			if (action == Action.SelectTable)
			{
				tx.SelectTable(editor);
				return;
			}
			else if (action == Action.SelectRow)
			{
				tx.SelectRow(editor);
				return;
			}
			else if (action == Action.SelectColumn)
			{
				tx.SelectColumn(editor);
				return;
			}
			else if (action == Action.SelectCell)
			{
				tx.SelectCell(editor);
				return;
			}

			// Turned off for the duration of the change and turned back on in finally, whether the
			// change commits, rolls back or throws.
			UseRestoreTableSelection = false;
			try
			{
				editor.BeginTransaction("Change item");
				try
				{
					System.Xml.XmlNode node = null;
					Internal.TableAction ta = GetTableAction(action);
					// A false result rolls back; any exception also rolls back and is swallowed.
					if (tx.Execute(ta, out node))
					{
						editor.CommitTransaction();

						// special case for inserting columns and rows, see comment below)
						while (true)
						{
							if (ta == Internal.TableAction.InsertAbove ||
								ta == Internal.TableAction.InsertBelow ||
								ta == Internal.TableAction.InsertBefore ||
								ta == Internal.TableAction.InsertAfter)
							{
								// special case of inserting columns
								// if only the context cell was selected completely,
								// assume the new column/row shall be appended and 
								// restore the previous selection
								if (sel.Count == 1) // ==> SelectCell()
								{
									sel.Select();
									break;
								}
							}

						
							// A merge selects the returned node itself; other actions select a
							// range collapsed at it.
							if (ta == Internal.TableAction.Merge && node != null)
							{
								// after merging, select the cell with the given contents
								Range rng = new Range(editor);
								rng.MoveToNode(node);
								rng.Select();
							}
							else if (node != null)
							{
								Range rng = new Range(editor);
								rng.MoveToNode(node);
								rng.Collapse(true);
								rng.Select();
							}

							break;
						}

						// Raised only after a successful commit.
						editor.RaiseTablePropertiesChanged();
					}
					else
						editor.RollbackTransaction();
				}
				catch
				{
					editor.RollbackTransaction();
				}
			}
			finally
			{
				UseRestoreTableSelection = true;
			}
		}

		public bool CanExecute(Action action)
		{
			if (tx == null)
				return false;

			switch (action)
			{
				case Action.SelectTable:
				case Action.DeleteTable:
					return tx.SelectionInsideTable;
				case Action.SelectRow:
				case Action.DeleteRows:
					return tx.SingleRowSelected;
				case Action.SelectColumn:
				case Action.DeleteColumns:
					return tx.SingleColumnSelected;
				case Action.InsertColumnBefore:
				case Action.InsertColumnAfter:
				case Action.InsertRowAbove:
				case Action.InsertRowBelow:
				case Action.MergeCells:
					// Inserts and merge share the same condition: only cells are selected.
					return tx.OnlyCellsSelected;
				case Action.SelectCell:
					return tx.SingleCellSelected;
				case Action.SplitCells:
					return tx.SingleSpanedCellSelected;
				default:return false;
			}
		}

		public void ShowDialog(DialogType type)
		{
			if (tx == null)
				return;

			// The checks are independent; a type matching none of them does nothing.
			if (type == DialogType.Table)
				editor.EditItem(Internal.XHTMLTagIndexes.Table);
			if (type == DialogType.Column)
				editor.EditItem(Internal.XHTMLTagIndexes.TableColumn);
			if (type == DialogType.Row)
				editor.EditItem(Internal.XHTMLTagIndexes.TableRow);
			if (type == DialogType.Cell)
				editor.EditItem(Internal.XHTMLTagIndexes.TableCell);
		}

		public bool CanShowDialog(DialogType type)
		{
			if (tx == null)
				return false;

			if (type == DialogType.Table)
				return tx.SelectionInsideTable;
			if (type == DialogType.Column)
				return tx.SingleColumnSelected;
			if (type == DialogType.Row)
				return tx.SingleRowSelected;
			if (type == DialogType.Cell)
				return tx.SingleCellSelected;
			return false;
		}
	}
}
