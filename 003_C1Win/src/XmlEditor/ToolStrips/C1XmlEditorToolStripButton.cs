/*
 * Toolbar button bound to one command and one editor. ButtonAdapter supplies its look, its checked
 * and enabled state, and the action it runs on click or on a matching shortcut typed in the
 * editor. Setting Editor removes the handlers from the old editor, stores the new one, subscribes
 * to it and refreshes the state, so handlers never stay attached to a replaced editor. Every
 * subscribed editor event ends in UpdateControlState.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.XmlEditor.ToolStrips
{
    [ToolboxItem(false)]
	public class C1XmlEditorToolStripButton : ToolStripButton
	{
		private CommandButton _command;
		private C1XmlEditor _editor;

		/// <summary>
		/// Button command.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public CommandButton Command
		{
			get { return _command; }
			set
			{
				if (_command != value)
				{
					_command = value;
					OnCommandChanged();
				}
			}
		}

        /// <summary>
        /// Assosiated C1XmlEditor.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public C1XmlEditor Editor
		{
			get { return _editor; }
			set
			{
				if (_editor != value)
				{
					// Runs while _editor still holds the old editor, so the handlers are removed
					// from that instance and not from the new one.
					OnEditorChanging();
					_editor = value;
					OnEditorChanged();
				}
			}
		}

		/// <summary>
		/// Called when Command property changed.
		/// </summary>
		protected virtual void OnCommandChanged()
		{
			UpdateControlLook();
			UpdateControlState();
		}

		/// <summary>
		/// Called when Editor property changing.
		/// </summary>
		protected virtual void OnEditorChanging()
		{
			// The check is cleared before switching; OnEditorChanged then recomputes it from the
			// new editor.
			Checked = false;
			UnsubscribeForEditorEvents();
		}

		/// <summary>
		/// Called when Editor property changed.
		/// </summary>
		protected virtual void OnEditorChanged()
		{
			SubscribeForEditorEvents();
			UpdateControlState();
		}

		/// <summary>
		/// Button click event handling.
		/// </summary>
        protected override void OnClick(EventArgs e)
		{
            base.OnClick(e);
			// The inverse of the current check state is handed to the adapter, so an unchecked
			// toggle button requests the checked state.
			ButtonAdapter.DoButtonAction(_editor, !Checked, _command);
		}

		// Update control look,
		private void UpdateControlLook()
		{
			ButtonAdapter.SetButtonLook(this, _command);
		}

		// Unsubscribe editor.
		private void UnsubscribeForEditorEvents()
		{
			if (_editor != null)
			{
				_editor.SelectionChanged -= new EventHandler(editor_StateChanged);
				_editor.DocumentChanged -= new EventHandler(_editor_DocumentChanged);
				_editor.ModeChanged -= new EventHandler(_editor_ModeChanged);
                _editor.KeyDown -= new KeyEventHandler(_editor_KeyDown);
				_editor.ClipboardChanged -= new EventHandler(_editor_ClipboardChanged);
			}
		}

		// Subscribe editor.
		private void SubscribeForEditorEvents()
		{
			if (_editor != null)
			{
				_editor.SelectionChanged += new EventHandler(editor_StateChanged);
				_editor.DocumentChanged += new EventHandler(_editor_DocumentChanged);
				_editor.ModeChanged += new EventHandler(_editor_ModeChanged);
                _editor.KeyDown += new KeyEventHandler(_editor_KeyDown);
				_editor.ClipboardChanged += new EventHandler(_editor_ClipboardChanged);
			}
		}

		// Assosiated editor state changed handling.
        private void editor_StateChanged(Object sender, EventArgs e)
		{
			UpdateControlState();
		}

		// Assosiated editor document changed handling.
        private void _editor_DocumentChanged(object sender, EventArgs e)
		{
			UpdateControlState();
		}

		// Assosiated editor mode changed handling.
		private void _editor_ModeChanged(object sender, EventArgs e)
		{
			UpdateControlState();
		}

		// Assosiated editor clipboard changed handling.
		private void _editor_ClipboardChanged(object sender, EventArgs e)
		{
			// Only the Paste button refreshes its state when the clipboard changes; every other
			// command ignores this event.
			if (Command == CommandButton.Paste)
				UpdateControlState();
		}

		// Handle for savig keyboard shortcuts
        void _editor_KeyDown(object sender, KeyEventArgs e)
		{
			// Keys already consumed by another handler are skipped. Setting Handled after acting
			// lets later handlers that test Handled skip the same keystroke, so a shortcut fires
			// one button.
			if (!e.Handled)
			{
                if (ToolStripsShortcutManager.TestKeystroke(e.Control, e.Alt, e.Shift, e.KeyCode, this.Command))
				{
					ButtonAdapter.DoButtonAction(_editor, !Checked, _command);
					e.Handled = true;
				}
			}
		}

		// Updates control state.
		private void UpdateControlState()
		{
			Checked = ButtonAdapter.GetButtonChecked(_editor, _command);
			Enabled = ButtonAdapter.GetButtonEnabled(_editor, _command);
		}
	}
}
