/*
 * Maps each combo box command to four delegates that fill its items, sync its selection with the
 * editor, apply the chosen value and report whether it is enabled. The combo box control calls
 * Init when its command is set, Update and GetControlEnabled on editor events, and DoAction on
 * selection, Enter or focus loss. A static flag is raised while Update changes the selection, so
 * DoAction ignores changes made by the adapter itself. Only the Style command is registered.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace C1.Win.XmlEditor.ToolStrips
{
    [ToolboxItem(false)]
	internal static class ComboBoxAdapter
	{
		/// <summary>
		/// Keyed by CommandComboBox, with ComboBoxInfo values; filled once in the static
		/// constructor.
		/// </summary>
		private static Hashtable _commandInfos;
		/// <summary>
		/// True only while UpdateStyleCombobox sets SelectedIndex; DoAction returns early while it
		/// is set.
		/// </summary>
		private static Boolean _setupComboBox = false;

		/// <summary>
		/// Static constructor. Initializes commands.
		/// </summary>
		static ComboBoxAdapter()
		{
			_commandInfos = new Hashtable();

			// Adding a second entry for the same command would throw, since Hashtable.Add rejects
			// duplicate keys.
			AddCommand(CommandComboBox.Style, 
                new InitItems(InitStyleCombobox),
				new UpdateComboBox(UpdateStyleCombobox),
				new ApplyCommand(ApplyStyleCommand),
				new GetControlState(GetDefaultEnabledState));
		}

		/// <summary>
		/// Init combobox.
		/// </summary>
		/// <param name="comboBox">ToolStripComboBox to use.</param>
		/// <param name="command">CommonComboBox command.</param>
		internal static void Init(ToolStripComboBox comboBox, CommandComboBox command)
		{
			ComboBoxInfo info = (ComboBoxInfo)_commandInfos[command];
			// Unregistered commands look up as null, which is reported as unsupported.
			if (info == null || info.InitItems == null)
				throw new NotSupportedException("This command is not supported");

			// Clearing first keeps repeated Init calls (on a command change and on each editor
			// change) from duplicating items.
			comboBox.Items.Clear();
			info.InitItems(comboBox);
		}

		/// <summary>
		/// Update combobox.
		/// </summary>
		/// <param name="editor">Assosiated C1XmlEditor.</param>
		/// <param name="comboBox">ToolStripComboBox to use.</param>
		/// <param name="command">CommonComboBox command.</param>
		internal static void Update(C1XmlEditor editor, ToolStripComboBox comboBox, CommandComboBox command)
		{
			// With no editor there is nothing to read, so the selection stays as it is.
			if(editor == null)
				return;

			ComboBoxInfo info = (ComboBoxInfo)_commandInfos[command];
			if (info == null || info.UpdateComboBox == null)
				throw new NotSupportedException("This command is not supported");

			info.UpdateComboBox(editor, comboBox);
		}

		/// <summary>
		/// Do command.
		/// </summary>
		/// <param name="editor">Assosiated C1XmlEditor.</param>
		/// <param name="value">Changed value.</param>
        /// <param name="allPossibleValues">a collection of all possible values for the given combobox</param>
		/// <param name="command">CommonComboBox command.</param>
		internal static void DoAction(C1XmlEditor editor, string value, string[] allPossibleValues, CommandComboBox command)
		{
			// Returns during UpdateStyleCombobox, because setting SelectedIndex there raises
			// SelectedIndexChanged, which leads back here.
			if (editor == null || _setupComboBox)
				return;

			ComboBoxInfo info = (ComboBoxInfo)_commandInfos[command];
			if (info == null || info.UpdateComboBox == null)
				throw new NotSupportedException("This command is not supported");

			info.ApplyCommand(editor, value, allPossibleValues);
		}

		/// <summary>
		/// Get initial enabled state for combobox.
		/// </summary>
		/// <param name="editor">Assosiated C1XmlEditor.</param>
		/// <param name="command">CommonComboBox command.</param>
		/// <returns>Enabled state.</returns>
		internal static Boolean GetControlEnabled(C1XmlEditor editor, CommandComboBox command)
		{
			// Without an editor the control stays enabled; commands registered without an
			// enabled-state delegate are also always enabled.
			if(editor == null)
				return true;
			ComboBoxInfo info = (ComboBoxInfo)_commandInfos[command];
			if (info == null)
				throw new NotSupportedException("This command is not supported");

			if(info.GetControlEnabled == null)
				return true;
			return info.GetControlEnabled(editor);
		}

		// Loads an image from resources.
		private static Bitmap LoadImage(string resName)
		{
			object res = Resources.Resources.ResourceManager.GetObject(resName);
			return (Bitmap)res;
		}

		// Adds command to _commandInfos with trivial GetControlEnabled method.
		private static void AddCommand(CommandComboBox command, 
			InitItems initItems, UpdateComboBox updateComboBox, ApplyCommand applyCommand)
		{
			_commandInfos.Add(command, new ComboBoxInfo(initItems, applyCommand, updateComboBox));
		}

		// Adds command to _commandInfos.
		private static void AddCommand(CommandComboBox command, 
			InitItems initItems, UpdateComboBox updateComboBox, ApplyCommand applyCommand, GetControlState getControlEnabled)
		{
			_commandInfos.Add(command, new ComboBoxInfo(initItems, applyCommand, updateComboBox, getControlEnabled));
		}

		// Initializes style combobox.
		private static void InitStyleCombobox(ToolStripComboBox comboBox)
		{
			// Fixed width of 150 pixels. Items are "(None)", "Paragraph <p>", "Heading 1 <h1>"
			// through "Heading 6 <h6>" (the loop runs i = 1..6), then the list and pre entries:
			// eleven items in all.
			comboBox.AutoSize = false;
			comboBox.Width = 150;

			comboBox.Items.Add("(None)");
			comboBox.Items.Add("Paragraph <p>");
			for (int i = 1; i < 7; i++)
				comboBox.Items.Add(string.Format("Heading {0} <h{0}>", i));
			comboBox.Items.Add("Unordered List <ul>");
			comboBox.Items.Add("Ordered List <ol>");
			comboBox.Items.Add("Preformatted <pre>");
		}

		// Updates style combobox.
		private static void UpdateStyleCombobox(C1XmlEditor editor, ToolStripComboBox comboBox)
		{
			// Skips the update while the list is open, so the user's pending choice isn't
			// overwritten.
			if (comboBox.DroppedDown)
				return;

			_setupComboBox = true;
			try
			{
				string formatName = "";
				// Items are tested in list order and the first applied tag wins; "(None)" yields
				// an empty tag and is never matched.
				foreach (string item in comboBox.Items)
				{
					string formatTag = GetFormatTagFromString(item);
					if (formatTag != "" && editor.Selection.IsTagApplied(formatTag))
					{
						formatName = item;
						break;
					}
				}

				// With no match the index stays 0, which selects "(None)". For example, a
				// selection inside <h2> finds "Heading 2 <h2>" and selects index 3.
				int index = 0;
				if (formatName != "")
					index = comboBox.Items.IndexOf(formatName);
				if (index == -1)
					index = 0;
				comboBox.SelectedIndex = index;
			}
			finally
			{
				_setupComboBox = false;
			}
		}

		// Gets text between '<' and '>', which is name of tag.
		private static string GetFormatTagFromString(string comboText)
		{
			// For "Heading 2 <h2>", '<' is at index 10 and '>' at 13, so the substring from 11
			// with length 2 gives "h2". "(None)" has no '>', so the result is "".
			string result = "";
			int begin, end;
			begin = comboText.IndexOf('<');
			end = comboText.IndexOf('>');
			if (end > -1 && end > begin)
				result = comboText.Substring(begin + 1, end - begin - 1);
			return result;
		}

		// Applies new style to selection.
		private static void ApplyStyleCommand(C1XmlEditor editor, string value, string[] allPossibleValues)
		{
			// value is the combo box text, so typed text is also handled. Every other listed tag
			// that is applied is removed before the chosen one is added. For example, choosing
			// "Heading 1 <h1>" over a paragraph removes p, then applies h1. "(None)" gives an
			// empty tag, so it only removes.
			string formatTag = GetFormatTagFromString(value);
			foreach (string item in allPossibleValues)
			{
				if (item != value)
				{
					string styleTag = GetFormatTagFromString(item);
                    if (styleTag != "" && editor.Selection.IsTagApplied(styleTag))
						editor.Selection.RemoveTag(styleTag);
				}
			}
			// Applies the tag only if it is missing, so choosing the current style again leaves
			// the selection unchanged.
			if (formatTag != "" && !editor.Selection.IsTagApplied(formatTag))
				editor.Selection.ApplyTag(formatTag);
		}

		// Gets control enabled state.
		private static bool GetDefaultEnabledState(C1XmlEditor editor)
		{
			// The style combo box is enabled only in design mode.
			return editor.Mode == EditorMode.Design;
		}


		// Information for combobox
		private class ComboBoxInfo
		{
			/// <summary>
			/// Delegate set for one command, fixed at construction.
			/// </summary>
			private readonly InitItems _initItems;
			private readonly ApplyCommand _applyCommand;
			private readonly UpdateComboBox _updateComboBox;
			private readonly GetControlState _getControlEnabled;

			/// <summary>
			/// This overload leaves the enabled-state delegate null, which GetControlEnabled treats
			/// as always enabled.
			/// </summary>
			public ComboBoxInfo(InitItems initItems, ApplyCommand applyCommand, UpdateComboBox updateComboBox)
			{
				_initItems = initItems;
				_applyCommand = applyCommand;
				_updateComboBox = updateComboBox;
			}

			public ComboBoxInfo(InitItems initItems, ApplyCommand applyCommand, UpdateComboBox updateComboBox, GetControlState getControlEnabled)
			{
				_initItems = initItems;
				_applyCommand = applyCommand;
				_updateComboBox = updateComboBox;
				_getControlEnabled = getControlEnabled;
			}

			public InitItems InitItems
			{
				get { return _initItems; }
			}

			public ApplyCommand ApplyCommand
			{
				get { return _applyCommand; }
			}

			public UpdateComboBox UpdateComboBox
			{
				get { return _updateComboBox; }
			}

			public GetControlState GetControlEnabled
			{
				get { return _getControlEnabled; }
			}

		}


		/// <summary>
		/// Delegate signatures for the four per-command operations stored in ComboBoxInfo.
		/// </summary>
		private delegate void InitItems(ToolStripComboBox comboBox);
		private delegate void UpdateComboBox(C1XmlEditor editor, ToolStripComboBox comboBox);
        private delegate void ApplyCommand(C1XmlEditor editor, string value, string[] allPossibleValues);
		private delegate Boolean GetControlState(C1XmlEditor editor);

	}
}
