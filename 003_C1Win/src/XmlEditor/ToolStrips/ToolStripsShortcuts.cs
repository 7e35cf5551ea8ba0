/*
 * Keyboard shortcut table for toolbar buttons. A static constructor fills one list of shortcuts,
 * each made of modifier flags, a key and a command. Buttons call TestKeystroke from the editor's
 * KeyDown to see whether the pressed keys match their own command, and GetShortcutText formats the
 * first shortcut of a command as text. One command may own several shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Win.XmlEditor.ToolStrips
{
	internal class ToolStripsShortcut
	{
		/// <summary>
		/// Each flag must match the pressed state exactly, whether it is set or not.
		/// </summary>
		private readonly bool _ctrl, _alt, _shift;
		private readonly Keys _keyChar;
		private readonly CommandButton _command;

		public ToolStripsShortcut(bool ctrl, bool alt, bool shift, Keys keyChar, CommandButton command)
		{
			_ctrl = ctrl;
			_alt = alt;
			_shift = shift;
			_keyChar = keyChar;
			_command = command;
		}

		public bool Ctrl
		{
			get { return _ctrl; }
		}

		public bool Alt
		{
			get
			{
				return _alt;
			}
		}

		public bool Shift
		{
			get
			{
				return _shift;
			}
		}

		public Keys KeyChar
		{
			get
			{
				return _keyChar;
			}
		}

		public CommandButton Command
		{
			get
			{
				return _command;
			}
		}

		/// <summary>
		/// Builds text such as "Ctrl+B" or "Shift+Delete": modifiers in Ctrl, Alt, Shift order,
		/// joined by '+', then the key name.
		/// </summary>
		public override string ToString()
		{
			string result = "";
			if (Ctrl)
				result = "Ctrl";
			if (Alt)
			{
				if (result != "")
					result += "+";
				result += "Alt";
			}
			if (Shift)
			{
				if (result != "")
					result += "+";
				result += "Shift";
			}
			result += "+" + _keyChar.ToString();
			return result;
		}
	}

	internal static class ToolStripsShortcutManager
	{
		/// <summary>
		/// Order matters: GetShortcutText returns the first match, so Copy shows "Ctrl+C", not
		/// "Ctrl+Insert".
		/// </summary>
		private static List<ToolStripsShortcut> _shortcuts = new List<ToolStripsShortcut>();

		public static string GetShortcutText(CommandButton button)
		{
			foreach (ToolStripsShortcut shortcut in _shortcuts)
				if (shortcut.Command == button)
					return shortcut.ToString();
			return "";
		}

		private static void AddShortcut(Modifiers mod, System.Windows.Forms.Keys keyChar, CommandButton button)
		{
			// Each Modifiers flag is masked out of mod, so a combined value sets several booleans.
			_shortcuts.Add(new ToolStripsShortcut(
				(Modifiers.Control & mod) == Modifiers.Control,
				(Modifiers.Alt & mod) == Modifiers.Alt,
				(Modifiers.Shift & mod) == Modifiers.Shift,
				keyChar, button
				));
		}

		/// <summary>
		/// All three modifiers must match, so Ctrl+Shift+B does not trigger Bold. Any entry for the
		/// command may match, so Ctrl+C and Ctrl+Insert both give Copy.
		/// </summary>
		internal static Boolean TestKeystroke(bool control, bool alt, bool shift, Keys keyCode, CommandButton command)
		{
			foreach (ToolStripsShortcut shortcut in _shortcuts)
				if (   shortcut.Command == command
					&& shortcut.Ctrl == control
					&& shortcut.Alt == alt
					&& shortcut.Shift == shift
					&& keyCode == shortcut.KeyChar)
					return true;
			return false;
		}
		


		/// <summary>
		/// Runs once before first use, so the list is complete before any lookup.
		/// </summary>
		static ToolStripsShortcutManager()
		{
			AddShortcut(Modifiers.Control, Keys.B, CommandButton.Bold);
			AddShortcut(Modifiers.Control, Keys.I, CommandButton.Italic);
			AddShortcut(Modifiers.Control, Keys.U, CommandButton.Underline);
			AddShortcut(Modifiers.Control, Keys.Z, CommandButton.Undo);
			AddShortcut(Modifiers.Control, Keys.Y, CommandButton.Redo);
			AddShortcut(Modifiers.Control, Keys.A, CommandButton.SelectAll);

			AddShortcut(Modifiers.Control, Keys.C, CommandButton.Copy);
			AddShortcut(Modifiers.Control, Keys.Insert, CommandButton.Copy);
			AddShortcut(Modifiers.Control, Keys.X, CommandButton.Cut);
			// Cut and Paste each get a second Shift-based shortcut beside their Ctrl one.
			AddShortcut(Modifiers.Shift, Keys.Delete, CommandButton.Cut);
			AddShortcut(Modifiers.Control, Keys.V, CommandButton.Paste);
			AddShortcut(Modifiers.Shift, Keys.Insert, CommandButton.Paste);
			AddShortcut(Modifiers.Control, Keys.Space, CommandButton.ClearFormatting);
			AddShortcut(Modifiers.Control, Keys.F, CommandButton.Find);
			AddShortcut(Modifiers.Control, Keys.H, CommandButton.Replace);
			AddShortcut(Modifiers.Control, Keys.P, CommandButton.Print);

			AddShortcut(Modifiers.Control, Keys.S, CommandButton.Save);
			AddShortcut(Modifiers.Control, Keys.N, CommandButton.New);
			AddShortcut(Modifiers.Control, Keys.O, CommandButton.Open);
		}
	}
}
