using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.XmlEditor.ToolStrips
{
	/// <summary>
	/// Toolbar combobox bound to one CommandComboBox. Its items come from ComboBoxAdapter, and a
	/// choice is applied to the editor's selection.
	/// </summary>
	public class C1XmlEditorToolStripComboBox : ToolStripComboBox
	{
		private CommandComboBox _command;
		private C1XmlEditor _editor;
		private bool _suppressAction;

		/// <summary>
		/// ComboBox command.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public CommandComboBox Command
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
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public C1XmlEditor Editor
		{
			get { return _editor; }
			set
			{
				if (_editor != value)
				{
					// Runs before the assignment so handlers come off the old editor.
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
			InitializeControlAsCombobox();
			UpdateControlState();
		}

		/// <summary>
		/// Called when Editor property changing.
		/// </summary>
		protected virtual void OnEditorChanging()
		{
			_suppressAction = true;
			try
			{
				if (Items.Count > 0)
					SelectedIndex = 0;
			}
			finally
			{
				_suppressAction = false;
			}
			UnsubscribeForEditorEvents();
		}

		/// <summary>
		/// Called when Editor property changed.
		/// </summary>
		protected virtual void OnEditorChanged()
		{
			SubscribeForEditorEvents();
			// Rebuilds the items after attaching, since Init clears the list first.
			InitializeControlAsCombobox();
		}

        /// <summary>
        /// Lost focus handling.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
		{
            base.OnLostFocus(e);
			// One choice can be applied several times (on selection, on Enter and on losing
			// focus). ApplyStyleCommand skips tags already present.
			DoComboBoxAction();
		}

        /// <summary>
        /// Selected value changed handling.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
		{
            base.OnSelectedIndexChanged(e);
			if (!_suppressAction)
				DoComboBoxAction();
		}

        /// <summary>
        /// Key down handling.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
		{
            base.OnKeyDown(e);
			// Enter applies typed text that may not have changed the selected index.
			if (e.KeyCode == Keys.Return)
				DoComboBoxAction();
		}

		// Update control look,
		private void InitializeControlAsCombobox()
		{
			ComboBoxAdapter.Init(this, _command);
		}

		// Unsubscribe editor.
		private void UnsubscribeForEditorEvents()
		{
			if (_editor != null)
			{
				_editor.SelectionChanged -= new EventHandler(_editor_SelectionChanged);
				_editor.DocumentChanged -= new EventHandler(_editor_DocumentChanged);
				_editor.ModeChanged -= new EventHandler(_editor_ModeChanged);
			}
		}

		// Subscribe editor.
		private void SubscribeForEditorEvents()
		{
			if (_editor != null)
			{
				_editor.SelectionChanged += new EventHandler(_editor_SelectionChanged);
				_editor.DocumentChanged += new EventHandler(_editor_DocumentChanged);
				_editor.ModeChanged += new EventHandler(_editor_ModeChanged);
			}
		}

		// Assosiated editor state changed handling.
		private void _editor_SelectionChanged(Object sender, EventArgs e)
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

		// Updates control state.
		private void UpdateControlState()
		{
			// With no editor, Update does nothing and the control stays enabled.
			ComboBoxAdapter.Update(_editor, this, _command);
			this.Enabled = ComboBoxAdapter.GetControlEnabled(_editor, _command);
		}

		// Applies command to the editor.
		private void DoComboBoxAction()
		{
			// Every item must be a string for CopyTo into a string array to succeed.
			string[] itemsArray = new string[Items.Count];
			Items.CopyTo(itemsArray, 0);

			// Uses Text rather than SelectedItem, so typed text is applied too.
			ComboBoxAdapter.DoAction(_editor, Text, itemsArray, _command);
		}
	}
}
