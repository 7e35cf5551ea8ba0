using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using C1.Win.XmlEditor.Design;

namespace C1.Win.XmlEditor.ToolStrips
{
    /// <summary>
    /// Base for the editor toolbars. Derived classes fill the strip in OnInitialize, and the Editor
    /// property passes one editor to every command item.
    /// </summary>
    [ToolboxItem(false)]
    [Designer(typeof(C1XmlEditorDesigner))]
	public abstract class C1XmlEditorToolStripBase : ToolStrip
	{
		private C1XmlEditor _editor;

		/// <summary>
		/// Creates new instance of C1XmlEditorToolStripBase.
		/// </summary>
		public C1XmlEditorToolStripBase()
		{
			// Called from the base constructor, so overrides run before any derived constructor
			// body and should only add items.
			OnInitialize();
		}

		/// <summary>
		/// Assosiated C1XmlEditor.
		/// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
		public C1XmlEditor Editor
		{
			get
			{
				return _editor;
			}
			set
			{
				if (_editor != value)
				{
					_editor = value;
					// Only items present now receive the editor. Items added afterwards get it on
					// the next change of Editor.
					ApplyEditorToItems();
				}
			}
		}

		#region Hiding

		/// <summary>
		/// Items contained in the ToolStrip.
		/// </summary>
		[Browsable(false)]
		public override ToolStripItemCollection Items
		{
			get
			{
				return base.Items;
			}
		}

		#endregion

		/// <summary>
		/// Called when ToolStrip initializes.
		/// </summary>
		protected virtual void OnInitialize()
		{
		}

		/// <summary>
		/// Add button to the toolStrip.
		/// </summary>
		/// <param name="command">Button command.</param>
		/// <returns>New button.</returns>
		protected C1XmlEditorToolStripButton AddButton(CommandButton command)
		{
			C1XmlEditorToolStripButton button = new C1XmlEditorToolStripButton();
			button.DisplayStyle = ToolStripItemDisplayStyle.Image;
			button.Command = command;

			Items.Add(button);

			return button;
		}

		/// <summary>
		/// Add comboBox to the toolStrip.
		/// </summary>
		/// <param name="command">ComboBox command.</param>
		/// <returns>New comboBox.</returns>
		protected C1XmlEditorToolStripComboBox AddComboBox(CommandComboBox command)
		{
			C1XmlEditorToolStripComboBox comboBox = new C1XmlEditorToolStripComboBox();
			comboBox.Command = command;

			Items.Add(comboBox);

			return comboBox;
		}

		private void ApplyEditorToItems()
		{
			// Separators and other plain items are skipped.
			foreach (ToolStripItem item in Items)
			{
				if (item is C1XmlEditorToolStripButton)
					((C1XmlEditorToolStripButton)item).Editor = _editor;
				if (item is C1XmlEditorToolStripComboBox)
					((C1XmlEditorToolStripComboBox)item).Editor = _editor;
			}
		}
	}
}
