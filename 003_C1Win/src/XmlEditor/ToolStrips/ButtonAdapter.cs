/*
 * Maps each toolbar command to its button text, tooltip, image resource and editor behaviour, and
 * answers the toolbar's three questions: whether a button is checked, whether it is enabled, and
 * what happens when it is pressed. A static constructor fills one shared table keyed by command.
 * SetButtonLook, GetButtonChecked, GetButtonEnabled and DoButtonAction each look a command up in
 * that table and call the delegates stored for it. Most delegates are small wrappers over the
 * editor's API. The formatting wrappers act only in Design mode and go through shared helpers that
 * apply or remove tags, paragraph alignment or text decoration on the current selection.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace C1.Win.XmlEditor.ToolStrips
{
	#region internal static class ButtonAdapter
	/// <summary>
	/// ToolboxItem(false) keeps this type out of the designer toolbox; it only serves the editor's
	/// tool strips.
	/// </summary>
	[ToolboxItem(false)]
	internal static class ButtonAdapter
	{
		/// <summary>
		/// Returns a checked or enabled state for a button from the editor's current state; it is
		/// called again on every state query, so it must have no side effects.
		/// </summary>
		private delegate bool GetButtonState(C1XmlEditor editor);
		/// <summary>
		/// Runs a button's command; value carries the checked state the button asks for, and only
		/// some commands use it (tag toggles, alignment and editor modes).
		/// </summary>
		private delegate void DoBoolCommand(C1XmlEditor editor, bool value);

		#region private class ButtonInfo
		/// <summary>
		/// Immutable description of one command: display text, tooltip, image resource name and up
		/// to three delegates. A null delegate has a defined meaning in the public methods:
		/// unchecked, always enabled, or no action.
		/// </summary>
		class ButtonInfo
		{
			private readonly string _text;
			private readonly string _toolTip;
			private readonly string _imageName;
			/// <summary>
			/// _getButtonChecked and _getButtonEnabled share the GetButtonState signature, but the
			/// public methods treat a null value differently: a null checked predicate means false,
			/// a null enabled predicate means true.
			/// </summary>
			private readonly GetButtonState _getButtonChecked;
			private readonly GetButtonState _getButtonEnabled;
			private readonly DoBoolCommand _commandAction;

			/// <summary>
			/// Leaves _getButtonEnabled null, so commands built with this overload count as always
			/// enabled whenever an editor is present.
			/// </summary>
			public ButtonInfo(string text, string toolTip, string imageName, GetButtonState getButtonChecked, DoBoolCommand commandAction)
			{
				_text = text;
				_toolTip = toolTip;
				_imageName = imageName;
				_getButtonChecked = getButtonChecked;
				_commandAction = commandAction;
			}

			/// <summary>
			/// Chains to the five-argument constructor first, then sets the enabled predicate.
			/// </summary>
			public ButtonInfo(string text, string toolTip, string imageName, GetButtonState getButtonChecked, DoBoolCommand commandAction, GetButtonState getButtonEnabled)
				: this(text, toolTip, imageName, getButtonChecked, commandAction)
			{
				_getButtonEnabled = getButtonEnabled;
			}

			public string Text
			{
				get { return _text; }
			}

			public string ToolTip
			{
				get { return _toolTip; }
			}

			public string ImageName
			{
				get { return _imageName; }
			}

			public GetButtonState GetButtonChecked
			{
				get { return _getButtonChecked; }
			}

			public GetButtonState GetButtonEnabled
			{
				get { return _getButtonEnabled; }
			}

			public DoBoolCommand CommandAction
			{
				get { return _commandAction; }
			}
		}
		#endregion

		/// <summary>
		/// Standard file-dialog filter text made of description|pattern pairs: HTML files first,
		/// then all files.
		/// </summary>
		const string fileFilter = "XHtml files (*.htm;*.html)|*.htm;*.html|All files (*.*)|*.*";
		const string defaultFileExtension = "*.htm";

		/// <summary>
		/// Maps each CommandButton to its ButtonInfo. It is filled once in the static constructor
		/// and only read afterwards, so each command has exactly one entry.
		/// </summary>
		private static Hashtable _fixedCommands;
		/// <summary>
		/// Holds a file path per editor instance, keyed by the editor object; DoSave reads from it.
		/// </summary>
		private static Hashtable _filepaths;

		/// <summary>
		/// Runs once, before the first use of any member. Hashtable.Add throws ArgumentException on
		/// a duplicate key, so registering a command twice here would make the type fail to
		/// initialise and every later call would throw TypeInitializationException.
		/// </summary>
		static ButtonAdapter()
		{
			_fixedCommands = new Hashtable();
			_filepaths = new Hashtable();

			// The None entry has an empty image name, so SetButtonLook sets no image. Its null
			// delegates make it unchecked, enabled and a no-op.
			Add(CommandButton.None, "", "", "", null, null);
			
			// Character and paragraph formatting buttons pass IsDesignMode as their enabled
			// predicate, so they are disabled in Source and Preview. Their setters also check the
			// mode themselves.
			Add(CommandButton.Bold, "Bold", "Bold", "ToolStrip_Bold", new GetButtonState(GetBold), new DoBoolCommand(SetBold), new GetButtonState(IsDesignMode));
			Add(CommandButton.Underline, "Underline", "Underline", "ToolStrip_Underline", new GetButtonState(GetUnderline), new DoBoolCommand(SetUnderline), new GetButtonState(IsDesignMode));
			Add(CommandButton.Italic, "Italic", "Italic", "ToolStrip_Italic", new GetButtonState(GetItalic), new DoBoolCommand(SetItalic), new GetButtonState(IsDesignMode));
			Add(CommandButton.Strikethrough, "Strikethrough", "Strikethrough", "ToolStrip_Strikethrough", new GetButtonState(GetStrikethrough), new DoBoolCommand(SetStrikethrough), new GetButtonState(IsDesignMode));
			// Clear Formatting has no checked predicate, so it never shows as pressed. Its action
			// ignores the value.
			Add(CommandButton.ClearFormatting, "Clear Formatting", "Clear Formatting", "ToolStrip_ClearFormatting", null, new DoBoolCommand(SetClearFormatting), new GetButtonState(IsDesignMode));
			Add(CommandButton.Subscript, "Subscript", "Subscript", "ToolStrip_Subscript", new GetButtonState(GetSubscript), new DoBoolCommand(SetSubscript), new GetButtonState(IsDesignMode));
			Add(CommandButton.Superscript, "Superscript", "Superscript", "ToolStrip_Superscript", new GetButtonState(GetSuperscript), new DoBoolCommand(SetSuperscript), new GetButtonState(IsDesignMode));
			Add(CommandButton.SmallFont, "Small", "Small Font", "ToolStrip_SmallFont", new GetButtonState(GetSmallFont), new DoBoolCommand(SetSmallFont), new GetButtonState(IsDesignMode));
			Add(CommandButton.BigFont, "Big", "Big Font", "ToolStrip_BigFont", new GetButtonState(GetBigFont), new DoBoolCommand(SetBigFont), new GetButtonState(IsDesignMode));
			Add(CommandButton.Left, "Left", "Align Text Left", "ToolStrip_AlignTextLeft", new GetButtonState(GetLeft), new DoBoolCommand(SetLeft), new GetButtonState(IsDesignMode));
			Add(CommandButton.Center, "Center", "Align Text Center", "ToolStrip_AlignTextCenter", new GetButtonState(GetCenter), new DoBoolCommand(SetCenter), new GetButtonState(IsDesignMode));
			Add(CommandButton.Right, "Right", "Align Text Right", "ToolStrip_AlignTextRight", new GetButtonState(GetRight), new DoBoolCommand(SetRight), new GetButtonState(IsDesignMode));
			Add(CommandButton.Justify, "Justify", "Align Text Justify", "ToolStrip_AlignTextJustify", new GetButtonState(GetJustify), new DoBoolCommand(SetJustify), new GetButtonState(IsDesignMode));
			// File commands have neither a checked nor an enabled predicate, so they stay enabled
			// whenever an editor is attached.
			Add(CommandButton.New, "New", "New File", "ToolStrip_New", null, new DoBoolCommand(DoNew));
			Add(CommandButton.Open, "Open", "Open File", "ToolStrip_Open", null, new DoBoolCommand(DoOpen));
			Add(CommandButton.Save, "Save", "Save File", "ToolStrip_Save", null, new DoBoolCommand(DoSave));
			Add(CommandButton.Print, "Print", "Print", "ToolStrip_Print", null, new DoBoolCommand(DoPrint));
			// Clipboard and undo/redo buttons take their enabled state directly from the editor's
			// Can* members.
			Add(CommandButton.Cut, "Cut", "Cut", "ToolStrip_Cut", null, new DoBoolCommand(DoCut), new GetButtonState(GetCut));
			Add(CommandButton.Copy, "Copy", "Copy", "ToolStrip_Copy", null, new DoBoolCommand(DoCopy), new GetButtonState(GetCopy));
			Add(CommandButton.Paste, "Paste", "Paste", "ToolStrip_Paste", null, new DoBoolCommand(DoPaste), new GetButtonState(GetPaste));
			Add(CommandButton.Undo, "Undo", "Undo", "ToolStrip_Undo", null, new DoBoolCommand(DoUndo), new GetButtonState(GetUndo));
			Add(CommandButton.Redo, "Redo", "Redo", "ToolStrip_Redo", null, new DoBoolCommand(DoRedo), new GetButtonState(GetRedo));
			Add(CommandButton.SelectAll, "Select all", "Select All", "ToolStrip_SelectAll", null, new DoBoolCommand(DoSelectAll));
			Add(CommandButton.Find, "Find", "Find", "ToolStrip_Find", null, new DoBoolCommand(DoFind), new GetButtonState(GetFind));
			Add(CommandButton.Replace, "Replace", "Replace", "ToolStrip_Replace", null, new DoBoolCommand(DoReplace), new GetButtonState(GetReplace));
			// The three view buttons use the mode tests as checked predicates, so exactly the
			// current mode shows as pressed. They have no enabled predicate, and their actions
			// only switch the mode when value is true.
			Add(CommandButton.Design, "Design", "Design View", "ToolStrip_EditorDesignMode", new GetButtonState(IsDesignMode), new DoBoolCommand(DoDesign));
			Add(CommandButton.Source, "Source", "Source View", "ToolStrip_EditorSourceMode", new GetButtonState(IsSourceMode), new DoBoolCommand(DoSource));
            Add(CommandButton.Preview, "Preview", "Preview View", "ToolStrip_EditorPreviewMode", new GetButtonState(IsPreviewMode), new DoBoolCommand(DoPreview));

			// Insert buttons open editor dialogs; each is enabled only when the editor reports
			// CanShowDialog for the same dialog type.
			Add(CommandButton.Table, "Table", "Table", "ToolStrip_Table", null, new DoBoolCommand(DoAddTable), new GetButtonState(GetAddTable));
			Add(CommandButton.Picture, "Picture", "Picture", "ToolStrip_Image", null, new DoBoolCommand(DoAddPicture), new GetButtonState(GetAddPicture));
			Add(CommandButton.Hyperlink, "Hyperlink", "Hyperlink", "ToolStrip_Hyperlink", null, new DoBoolCommand(DoAddHyperlink), new GetButtonState(GetAddHyperlink));
			Add(CommandButton.Bookmark, "Bookmark", "Bookmark", "ToolStrip_Bookmark", null, new DoBoolCommand(DoAddBookmark), new GetButtonState(GetAddBookmark));
			Add(CommandButton.FlashMovie, "FlashMovie", "Flash Movie", "ToolStrip_FlashMovie", null, new DoBoolCommand(DoAddFlashMovie), new GetButtonState(GetAddFlashMovie));
			
			// Table editing commands act on the table that holds the selection. Their enabled
			// predicates also require Design mode.
			Add(CommandButton.InsertRowAbove, "Row Above", "Insert Row Above", "ToolStrip_InsertRowAbove", null, new DoBoolCommand(DoInsertRowAbove), new GetButtonState(GetInsertRowAbove));
			Add(CommandButton.InsertRowBelow, "Row Below", "Insert Row Below", "ToolStrip_InsertRowBelow", null, new DoBoolCommand(DoInsertRowBelow), new GetButtonState(GetInsertRowBelow));
			Add(CommandButton.InsertColumnBefore, "Column Before", "Insert Column Before", "ToolStrip_InsertColumnBefore", null, new DoBoolCommand(DoInsertColumnBefore), new GetButtonState(GetInsertColumnBefore));
			Add(CommandButton.InsertColumnAfter, "Column After", "Insert Column After", "ToolStrip_InsertColumnAfter", null, new DoBoolCommand(DoInsertColumnAfter), new GetButtonState(GetInsertColumnAfter));
			Add(CommandButton.TableProperties, "Table Properties", "Table Properties", "ToolStrip_TableProperties", null, new DoBoolCommand(DoShowTableProperties), new GetButtonState(GetShowTableProperties));
			Add(CommandButton.RowProperties, "Row Properties", "Row Properties", "ToolStrip_TableRowProperties", null, new DoBoolCommand(DoShowRowProperties), new GetButtonState(GetShowRowProperties));
			Add(CommandButton.ColumnProperties, "Column Properties", "Column Properties", "ToolStrip_TableColumnProperties", null, new DoBoolCommand(DoShowColumnProperties), new GetButtonState(GetShowColumnProperties));
			Add(CommandButton.CellProperties, "Cell Properties", "Cell Properties", "ToolStrip_TableCellProperties", null, new DoBoolCommand(DoShowCellProperties), new GetButtonState(GetShowCellProperties));
			Add(CommandButton.DeleteTable, "Delete Table", "Delete Table", "ToolStrip_DeleteTable", null, new DoBoolCommand(DoDeleteTable), new GetButtonState(GetDeleteTable));
			Add(CommandButton.DeleteRow, "Delete Row", "Delete Row", "ToolStrip_DeleteRows", null, new DoBoolCommand(DoDeleteRows), new GetButtonState(GetDeleteRows));
			Add(CommandButton.DeleteColumn, "Delete Column", "Delete Column", "ToolStrip_DeleteColumns", null, new DoBoolCommand(DoDeleteColumns), new GetButtonState(GetDeleteColumns));

		}

		#region public interface
		/// <summary>
		/// Sets up a button's image, caption and tooltip from the table. An unregistered command
		/// makes the Hashtable indexer return null, and that case throws NotImplementedException
		/// with the command name.
		/// </summary>
		internal static void SetButtonLook(ToolStripButton button, CommandButton command)
		{
			ButtonInfo info = (ButtonInfo)_fixedCommands[command];
			if (info == null)
			{
				throw new NotImplementedException(command.ToString());
			}
			// An empty image name means no image; otherwise the bitmap is drawn unscaled and
			// centred.
			if (info.ImageName != "")
			{
				button.ImageScaling = ToolStripItemImageScaling.None;
				button.ImageAlign = ContentAlignment.MiddleCenter;
				button.Image = GetImage(info.ImageName);
			}
			button.Text = info.Text;
			// The shortcut text comes from the shortcut manager. When it is null or empty, the
			// tooltip is left without a suffix.
			string shortcutText = ToolStripsShortcutManager.GetShortcutText(command);
			string toolTipText;
			if (string.IsNullOrEmpty(shortcutText))
			{
				toolTipText = info.ToolTip;
			}
			else
			{
				// For example, tooltip "Bold" with shortcut text "Ctrl+B" becomes "Bold (Ctrl+B)".
				toolTipText = string.Format("{0} ({1})", info.ToolTip, shortcutText);
			}
			button.ToolTipText = toolTipText;
		}

		/// <summary>
		/// Returns false when no editor is attached, so buttons with no editor show unpressed. An
		/// unknown command throws NotSupportedException instead.
		/// </summary>
		internal static bool GetButtonChecked(C1XmlEditor editor, CommandButton command)
		{
			if (editor == null)
			{
				return false;
			}
			ButtonInfo info = (ButtonInfo)_fixedCommands[command];
			if (info == null)
			{
				throw new NotSupportedException("This command is not supported");
			}
			// Commands registered without a checked predicate (file, clipboard, dialog and table
			// commands) always report false.
			if (info.GetButtonChecked == null)
			{
				return false;
			}
			return info.GetButtonChecked(editor);
		}

		/// <summary>
		/// Returns false without an editor, which disables every button. With an editor, an unknown
		/// command throws NotSupportedException.
		/// </summary>
		internal static bool GetButtonEnabled(C1XmlEditor editor, CommandButton command)
		{
			if (editor == null)
			{
				return false;
			}
			ButtonInfo info = (ButtonInfo)_fixedCommands[command];
			if (info == null)
			{
				throw new NotSupportedException("This command is not supported");
			}
			// A null enabled predicate means the command is always available.
			if (info.GetButtonEnabled == null)
			{
				return true;
			}
			return info.GetButtonEnabled(editor);
		}

		/// <summary>
		/// Dispatches a button press. With no editor it silently does nothing. An unknown command
		/// throws NotSupportedException. The bool is passed through unchanged to the command
		/// delegate.
		/// </summary>
		internal static void DoButtonAction(C1XmlEditor editor, bool value, CommandButton command)
		{
			if (editor == null)
			{
				return;
			}
			ButtonInfo info = (ButtonInfo)_fixedCommands[command];
			if (info == null)
			{
				throw new NotSupportedException("This command is not supported");
			}
			// Only the None entry has a null action in the table, so pressing it does nothing.
			if (info.CommandAction == null)
			{
				return;
			}
			info.CommandAction(editor, value);
		}

		#endregion

		#region private members
		/// <summary>
		/// ResourceManager.GetObject returns null for a missing name, which gives a null image. A
		/// resource of another type makes the cast throw InvalidCastException.
		/// </summary>
		private static Bitmap GetImage(string objectName)
		{
			object res = Resources.Resources.ResourceManager.GetObject(objectName);
			Bitmap bmp = (Bitmap)res;
			return bmp;
		}

		/// <summary>
		/// Registers a command with no enabled predicate, which leaves the button always enabled.
		/// </summary>
		private static void Add(CommandButton command, string text, string toolTip, string imageName, GetButtonState getButtonChecked, DoBoolCommand commandAction)
		{
			_fixedCommands.Add(command, new ButtonInfo(text, toolTip, imageName, getButtonChecked, commandAction));
		}
		/// <summary>
		/// Registers a command together with an enabled predicate.
		/// </summary>
		private static void Add(CommandButton command, string text, string toolTip, string imageName, GetButtonState getButtonChecked, DoBoolCommand commandAction, GetButtonState getButtonEnabled)
		{
			_fixedCommands.Add(command, new ButtonInfo(text, toolTip, imageName, getButtonChecked, commandAction, getButtonEnabled));
		}
	
		#region private command methods
		/// <summary>
		/// Bold and italic are the strong and em tags on the selection, read and written through
		/// GetTagApplied and SetTag.
		/// </summary>
		private static bool GetBold(C1XmlEditor editor)
		{
			return GetTagApplied(editor, "strong");
		}
		private static void SetBold(C1XmlEditor editor, bool value)
		{
			SetTag(editor, "strong", value);
		}
		private static bool GetItalic(C1XmlEditor editor)
		{
			return GetTagApplied(editor, "em");
		}
		private static void SetItalic(C1XmlEditor editor, bool value)
		{
			SetTag(editor, "em", value);
		}
		private static bool GetUnderline(C1XmlEditor editor)
		{
			return GetTextDecoration(editor, "underline");
		}
		private static void SetUnderline(C1XmlEditor editor, bool value)
		{
			SetTextDecoration(editor, "underline", value);
		}
		private static bool GetStrikethrough(C1XmlEditor editor)
		{
			return GetTextDecoration(editor, "line-through");
		}
		private static void SetStrikethrough(C1XmlEditor editor, bool value)
		{
			SetTextDecoration(editor, "line-through", value);
		}
		/// <summary>
		/// Clears formatting on the selection whatever the button state; the enabled predicate
		/// restricts this to Design mode, but the method itself does not check the mode.
		/// </summary>
		private static void SetClearFormatting(C1XmlEditor editor, bool value)
		{
			editor.Selection.ClearFormatting();
		}
        private static bool GetSubscript(C1XmlEditor editor)
        {
            return GetTagApplied(editor, "sub");
        }
        /// <summary>
        /// Subscript and superscript exclude each other. Turning one on removes the other in the
        /// same transaction.
        /// </summary>
        private static void SetSubscript(C1XmlEditor editor, bool value)
        {
            SetExclusiveTag(editor, "sub", "sup", value);
        }
        private static bool GetSuperscript(C1XmlEditor editor)
        {
            return GetTagApplied(editor, "sup");
        }
        private static void SetSuperscript(C1XmlEditor editor, bool value)
        {
            SetExclusiveTag(editor, "sup", "sub", value);
        }
        private static bool GetLeft(C1XmlEditor editor)
        {
            return GetTextAlign(editor, "left");
        }
        private static void SetLeft(C1XmlEditor editor, bool value)
        {
            SetTextAlign(editor, "left", value);
        }
        private static bool GetCenter(C1XmlEditor editor)
        {
            return GetTextAlign(editor, "center");
        }
        private static void SetCenter(C1XmlEditor editor, bool value)
        {
            SetTextAlign(editor, "center", value);
        }
        private static bool GetRight(C1XmlEditor editor)
        {
            return GetTextAlign(editor, "right");
        }
        private static void SetRight(C1XmlEditor editor, bool value)
        {
            SetTextAlign(editor, "right", value);
        }
        private static bool GetJustify(C1XmlEditor editor)
        {
            return GetTextAlign(editor, "justify");
        }
        private static void SetJustify(C1XmlEditor editor, bool value)
        {
            SetTextAlign(editor, "justify", value);
        }
        /// <summary>
        /// Big and small font use the big and small tags, paired in the same exclusive way as sub
        /// and sup.
        /// </summary>
        private static bool GetBigFont(C1XmlEditor editor)
        {
            return GetTagApplied(editor, "big");
        }
        private static void SetBigFont(C1XmlEditor editor, bool value)
        {
            SetExclusiveTag(editor, "big", "small", value);
        }
        private static bool GetSmallFont(C1XmlEditor editor)
        {
            return GetTagApplied(editor, "small");
        }
        private static void SetSmallFont(C1XmlEditor editor, bool value)
        {
            SetExclusiveTag(editor, "small", "big", value);
        }
        /// <summary>
        /// Serves both as the Design button's checked state and as the enabled predicate of every
        /// formatting button.
        /// </summary>
        private static bool IsDesignMode(C1XmlEditor editor)
        {
            return editor.Mode == EditorMode.Design;
        }
        /// <summary>
        /// Only switches the mode on a request to check the button. A press that would uncheck it
        /// (value false) leaves the editor in Design mode.
        /// </summary>
        private static void DoDesign(C1XmlEditor editor, bool value)
        {
            if (value)
            {
                editor.Mode = EditorMode.Design;
            }
        }
        private static bool IsSourceMode(C1XmlEditor editor)
        {
            return editor.Mode == EditorMode.Source;
        }
        /// <summary>
        /// Unlike Design and Preview, switching to Source also moves keyboard focus to the editor.
        /// </summary>
        private static void DoSource(C1XmlEditor editor, bool value)
        {
            if (value)
            {
                editor.Mode = EditorMode.Source;
                editor.Focus();
            }
        }
        private static bool IsPreviewMode(C1XmlEditor editor)
        {
            return editor.Mode == EditorMode.Preview;
        }
        private static void DoPreview(C1XmlEditor editor, bool value)
        {
            if (value)
            {
                editor.Mode = EditorMode.Preview;
            }
        }
        /// <summary>
        /// The value is ignored by every plain command action from here on: new, save, print, open,
        /// clipboard, undo, select all and dialogs.
        /// </summary>
        private static void DoNew(C1XmlEditor editor, bool value)
        {
            editor.NewDocument();
        }
        /// <summary>
        /// Hashtable returns null when no path is stored for this editor, and that null is passed
        /// on to SaveDocument unchanged.
        /// </summary>
        private static void DoSave(C1XmlEditor editor, bool value)
        {
            string filename = (string)_filepaths[editor];
            editor.SaveDocument(filename);
        }
        private static void DoPrint(C1XmlEditor editor, bool value)
        {
            editor.PrintPreview();
        }
        /// <summary>
        /// Asks whether to save a dirty document. It returns true to let the close go ahead (after
        /// saving on Yes) and false on Cancel. A clean document returns true with no prompt.
        /// </summary>
        private static bool QueryClose(C1XmlEditor editor)
        {
            if (editor.IsDirty)
            {
                DialogResult result = MessageBox.Show("Would you like to save the changes before closing this document?", Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // A YesNoCancel box returns only these three results, so the final return covers
                // just the clean-document case.
                switch (result)
                {
                    case DialogResult.Yes:
                        DoSave(editor, true);
                        return true;
                    case DialogResult.No:
                        return true;
                    case DialogResult.Cancel:
                        return false;
                }
            }
            return true;
        }
        private static void DoOpen(C1XmlEditor editor, bool value)
        {
            editor.OpenDocument();
        }
        /// <summary>
        /// Cut, Copy and Paste call the editor directly and rely on the enabled predicates, based
        /// on CanCut, CanCopy and CanPaste, to keep the buttons off when the action cannot run.
        /// </summary>
        private static void DoCut(C1XmlEditor editor, bool value)
        {
            editor.Cut();
        }
        private static bool GetCut(C1XmlEditor editor)
        {
            return editor.CanCut;
        }
        private static void DoCopy(C1XmlEditor editor, bool value)
        {
            editor.Copy();
        }
        private static bool GetCopy(C1XmlEditor editor)
        {
            return editor.CanCopy;
        }
        private static void DoPaste(C1XmlEditor editor, bool value)
        {
            editor.Paste();
        }
        private static bool GetPaste(C1XmlEditor editor)
        {
            return editor.CanPaste;
        }
        private static void DoUndo(C1XmlEditor editor, bool value)
        {
            editor.Undo();
        }
        /// <summary>
        /// CanUndo and CanRedo are methods on the editor, while the clipboard checks are
        /// properties.
        /// </summary>
        private static bool GetUndo(C1XmlEditor editor)
        {
            return editor.CanUndo();
        }
        private static void DoRedo(C1XmlEditor editor, bool value)
        {
            editor.Redo();
        }
        private static bool GetRedo(C1XmlEditor editor)
        {
            return editor.CanRedo();
        }
        private static void DoSelectAll(C1XmlEditor editor, bool value)
        {
            editor.SelectAll();
        }
        /// <summary>
        /// Find and Replace open the editor's own dialogs; GetFind and GetReplace enable them
        /// through CanShowDialog.
        /// </summary>
        private static void DoFind(C1XmlEditor editor, bool value)
        {
            editor.ShowDialog(DialogType.Find);
        }
        private static void DoReplace(C1XmlEditor editor, bool value)
        {
            editor.ShowDialog(DialogType.Replace);
        }
        private static void DoAddPicture(C1XmlEditor editor, bool value)
        {
            editor.ShowDialog(DialogType.Image);
        }
        /// <summary>
        /// Picture, bookmark, hyperlink, flash movie and table buttons all follow this pattern:
        /// CanShowDialog for the enabled state, ShowDialog for the action.
        /// </summary>
        private static bool GetAddPicture(C1XmlEditor editor)
        {
            return editor.CanShowDialog(DialogType.Image);
        }
        private static void DoAddBookmark(C1XmlEditor editor, bool value)
        {
            editor.ShowDialog(DialogType.Bookmark);
        }
        private static bool GetAddBookmark(C1XmlEditor editor)
        {
            return editor.CanShowDialog(DialogType.Bookmark);
        }
        private static void DoAddHyperlink(C1XmlEditor editor, bool value)
        {
            editor.ShowDialog(DialogType.Hyperlink);
        }
        private static bool GetFind(C1XmlEditor editor)
        {
            return editor.CanShowDialog(DialogType.Find);
        }
        private static bool GetReplace(C1XmlEditor editor)
        {
            return editor.CanShowDialog(DialogType.Replace);
        }
        private static bool GetAddHyperlink(C1XmlEditor editor)
        {
            return editor.CanShowDialog(DialogType.Hyperlink);
        }
        private static void DoAddFlashMovie(C1XmlEditor editor, bool value)
        {
            editor.ShowDialog(DialogType.FlashMovie);
        }
        private static bool GetAddFlashMovie(C1XmlEditor editor)
        {
            return editor.CanShowDialog(DialogType.FlashMovie);
        }
        private static void DoAddTable(C1XmlEditor editor, bool value)
        {
            editor.ShowDialog(DialogType.NewTable);
        }
        private static bool GetAddTable(C1XmlEditor editor)
        {
            return editor.CanShowDialog(DialogType.NewTable);
        }
        /// <summary>
        /// Each table action checks only for a selected table, not the mode; the matching enabled
        /// predicate adds the Design-mode check, so a disabled button cannot reach here.
        /// </summary>
        private static void DoInsertRowAbove(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.Execute(Table.Action.InsertRowAbove);
            }
        }
        /// <summary>
        /// Returns false outside a table or outside Design mode, then defers to the table's own
        /// CanExecute for this action. All later Get* table predicates use the same two-step test.
        /// </summary>
        private static bool GetInsertRowAbove(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanExecute(Table.Action.InsertRowAbove);
        }
        private static void DoInsertRowBelow(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.Execute(Table.Action.InsertRowBelow);
            }
        }
        private static bool GetInsertRowBelow(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanExecute(Table.Action.InsertRowBelow);
        }
        private static void DoInsertColumnBefore(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.Execute(Table.Action.InsertColumnBefore);
            }
        }
        private static bool GetInsertColumnBefore(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanExecute(Table.Action.InsertColumnBefore);
        }
        private static void DoInsertColumnAfter(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.Execute(Table.Action.InsertColumnAfter);
            }
        }
        private static bool GetInsertColumnAfter(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanExecute(Table.Action.InsertColumnAfter);
        }
        /// <summary>
        /// The property predicates use CanShowDialog on the table, with the dialog type matching
        /// the part being edited: table, row, column or cell.
        /// </summary>
        private static bool GetShowTableProperties(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanShowDialog(Table.DialogType.Table);
        }
        private static void DoShowTableProperties(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.ShowDialog(Table.DialogType.Table);
            }
        }
        private static bool GetShowRowProperties(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanShowDialog(Table.DialogType.Row);
        }
        private static void DoShowRowProperties(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.ShowDialog(Table.DialogType.Row);
            }
        }
        private static bool GetShowColumnProperties(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanShowDialog(Table.DialogType.Column);
        }
        private static void DoShowColumnProperties(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.ShowDialog(Table.DialogType.Column);
            }
        }
        private static bool GetShowCellProperties(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanShowDialog(Table.DialogType.Cell);
        }
        private static void DoShowCellProperties(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.ShowDialog(Table.DialogType.Cell);
            }
        }
        /// <summary>
        /// Delete commands follow the same pattern, using CanExecute and Execute with DeleteTable,
        /// DeleteRows or DeleteColumns.
        /// </summary>
        private static bool GetDeleteTable(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanExecute(Table.Action.DeleteTable);
        }
        private static void DoDeleteTable(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.Execute(Table.Action.DeleteTable);
            }
        }
        private static bool GetDeleteRows(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanExecute(Table.Action.DeleteRows);
        }
        private static void DoDeleteRows(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.Execute(Table.Action.DeleteRows);
            }
        }
        private static bool GetDeleteColumns(C1XmlEditor editor)
        {
            if (editor.Selection.Table == null || editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.Table.CanExecute(Table.Action.DeleteColumns);
        }
        private static void DoDeleteColumns(C1XmlEditor editor, bool value)
        {
            if (editor.Selection.Table != null)
            {
                editor.Selection.Table.Execute(Table.Action.DeleteColumns);
            }
        }


        /// <summary>
        /// Reports false in Source and Preview, so tag-based buttons never look pressed outside
        /// Design mode. Otherwise the selection decides whether the tag applies.
        /// </summary>
        private static bool GetTagApplied(C1XmlEditor editor, string tagName)
        {
            if (editor.Mode != EditorMode.Design)
            {
                return false;
            }
            return editor.Selection.IsTagApplied(tagName);
        }
        /// <summary>
        /// Adds the tag when value is true and removes it when false, so a toggle button's new
        /// checked state maps straight onto the markup. Outside Design mode it does nothing.
        /// </summary>
        private static void SetTag(C1XmlEditor editor, string tagName, bool value)
        {
            if (editor.Mode != EditorMode.Design)
            {
                return;
            }
            if (value)
            {
                editor.Selection.ApplyTag(tagName);
            }
            else
            {
                editor.Selection.RemoveTag(tagName);
            }
        }
        /// <summary>
        /// When switching a tag on, the opposite tag is removed first so the pair is never applied
        /// together. Switching off removes only tagName and leaves the opposite tag as it is.
        /// </summary>
        private static void SetExclusiveTag(C1XmlEditor editor, string tagName, string oppositeTagName, bool value)
        {
            if (editor.Mode != EditorMode.Design)
            {
                return;
            }
            if (value)
            {
                // The transaction groups the removal and the application into one step named
                // "Apply style".
                editor.BeginTransaction("Apply style");
                try
                {
                    editor.Selection.RemoveTag(oppositeTagName);
                    editor.Selection.ApplyTag(tagName);
                    editor.CommitTransaction();
                }
                catch
                {
                    // Any exception from either step rolls back both and is not rethrown, so the
                    // selection keeps its earlier tags and the caller sees no error.
                    editor.RollbackTransaction();
                }
            }
            else
            {
                // Removal is a single operation, so no transaction is opened.
                editor.Selection.RemoveTag(tagName);
            }
        }
        /// <summary>
        /// Compares the selection's text-align value with the requested one. The comparison is
        /// case-sensitive and culture-aware, and a null value never matches. For example, "center"
        /// lights the Center button but "Center" does not.
        /// </summary>
        private static bool GetTextAlign(C1XmlEditor editor, string align)
        {
            if (editor.Mode != EditorMode.Design)
            {
                return false;
            }
            string text = editor.Selection.GetStyleValue("text-align");
            return string.Compare(text, align) == 0;
        }
        /// <summary>
        /// Applies alignment as a paragraph style, so it affects whole paragraphs; the four
        /// alignment buttons each set the same property with a different value.
        /// </summary>
        private static void SetTextAlign(C1XmlEditor editor, string align, bool value)
        {
            if (editor.Mode != EditorMode.Design)
            {
                return;
            }
            if (value)
            {
                editor.Selection.ApplyStyle("text-align", align, C1StyleType.Paragraph);
            }
            else
            {
                // Unchecking any alignment button removes text-align completely rather than
                // restoring a previous value.
                editor.Selection.RemoveStyle("text-align", null);
            }
        }
        /// <summary>
        /// Returns true only in Design mode when text-decoration is applied and its character-level
        /// value equals the requested one.
        /// </summary>
        private static bool GetTextDecoration(C1XmlEditor editor, string decoration)
        {
            if (editor.Mode == EditorMode.Design)
            {
                bool result = false;
                // Checks that the style is present before reading its value, so an unstyled
                // selection returns false directly.
                if (editor.Selection.IsStyleApplied("text-decoration"))
                {
                    // The whole value is compared ignoring case: "Underline" matches "underline",
                    // but a combined value such as "underline line-through" matches neither
                    // button.
                    result = string.Compare(editor.Selection.GetStyleValue("text-decoration", C1StyleType.Character), decoration, true) == 0;
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// Sets text-decoration as a character style to the single given value, which replaces any
        /// decoration already on the selection.
        /// </summary>
        private static void SetTextDecoration(C1XmlEditor editor, string decoration, bool value)
        {
            if (editor.Mode != EditorMode.Design)
            {
                return;
            }
            if (value)
            {
                editor.Selection.ApplyStyle("text-decoration", decoration, C1StyleType.Character);
            }
            else
            {
                // Unchecking removes text-decoration entirely, so turning off underline also
                // clears a strikethrough set in the same property.
                editor.Selection.RemoveStyle("text-decoration", null);
            }
        }
        #endregion

		#endregion private members
	}
	#endregion internal static class ButtonAdapter
}
