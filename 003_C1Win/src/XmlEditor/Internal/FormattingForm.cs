using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.XmlEditor.UICustomization;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>The standard formatting dialog: font, size, color and text decorations of the selection.</summary>
	internal class FormattingForm : Form, IFormattingDialog
	{
		private FormattingSupport _formatting;
		private TextBox _fontName = new TextBox();
		private TextBox _fontSize = new TextBox();
		private ColorPickerControl _color = new ColorPickerControl();
		private CheckBox _bold = new CheckBox();
		private CheckBox _italic = new CheckBox();
		private CheckBox _underline = new CheckBox();
		private CheckBox _overline = new CheckBox();
		private CheckBox _strikeout = new CheckBox();
		private CheckBox _hidden = new CheckBox();

		public FormattingForm()
		{
			Text = "Formatting";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(300, 250);
			int y = 10;
			AddRow("Font:", _fontName, ref y);
			AddRow("Size:", _fontSize, ref y);
			AddRow("Color:", _color, ref y);
			foreach (CheckBox box in new CheckBox[] { _bold, _italic, _underline, _overline, _strikeout, _hidden })
			{
				box.Location = new Point(90, y);
				box.AutoSize = true;
				Controls.Add(box);
				y += 22;
			}
			_bold.Text = "Bold";
			_italic.Text = "Italic";
			_underline.Text = "Underline";
			_overline.Text = "Overline";
			_strikeout.Text = "Strikeout";
			_hidden.Text = "Hidden";
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(130, y + 4);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(210, y + 4);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(300, y + 36);
		}

		private void AddRow(string caption, Control control, ref int y)
		{
			Label label = new Label();
			label.Text = caption;
			label.Location = new Point(10, y + 3);
			label.AutoSize = true;
			control.Location = new Point(90, y);
			control.Width = 190;
			Controls.Add(label);
			Controls.Add(control);
			y += 28;
		}

		public void BindData(FormattingSupport formatting)
		{
			_formatting = formatting;
			_fontName.Text = formatting.FontName;
			_fontSize.Text = formatting.FontSize;
			_color.Color = formatting.ForeColor;
			_bold.Checked = formatting.Bold;
			_italic.Checked = formatting.Italic;
			_underline.Checked = formatting.Underline;
			_overline.Checked = formatting.Overline;
			_strikeout.Checked = formatting.Strikeout;
			_hidden.Checked = formatting.Hidden;
		}

		/// <summary>Shows the dialog; on OK the values go back into the FormattingSupport.</summary>
		public bool Show(C1XmlEditor editor)
		{
			if (ShowDialog(editor) != DialogResult.OK)
				return false;
			_formatting.FontName = _fontName.Text;
			_formatting.FontSize = _fontSize.Text;
			_formatting.ForeColor = _color.Color;
			_formatting.Bold = _bold.Checked;
			_formatting.Italic = _italic.Checked;
			_formatting.Underline = _underline.Checked;
			_formatting.Overline = _overline.Checked;
			_formatting.Strikeout = _strikeout.Checked;
			_formatting.Hidden = _hidden.Checked;
			return true;
		}
	}

	/// <summary>Drop-down palette of ColorPickerControl: a click picks a color and closes it.</summary>
	internal class ColorPickerForm : Form
	{
		private static readonly Color[] Palette = {
			Color.Black, Color.Gray, Color.Maroon, Color.Red, Color.Olive, Color.Yellow, Color.Green, Color.Lime,
			Color.Teal, Color.Aqua, Color.Navy, Color.Blue, Color.Purple, Color.Fuchsia, Color.Silver, Color.White };
		private Color _color = Color.Transparent;

		public ColorPickerForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			Height = 40;
			Deactivate += delegate { Close(); };
		}

		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		private Rectangle Cell(int i)
		{
			int w = Math.Max(1, ClientSize.Width / 8);
			return new Rectangle((i % 8) * w, (i / 8) * 20, w, 20);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			for (int i = 0; i < Palette.Length; i++)
			{
				using (SolidBrush brush = new SolidBrush(Palette[i]))
					e.Graphics.FillRectangle(brush, Cell(i));
				e.Graphics.DrawRectangle(Palette[i] == _color ? Pens.Red : Pens.DarkGray, Cell(i));
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			for (int i = 0; i < Palette.Length; i++)
			{
				if (Cell(i).Contains(e.Location))
				{
					_color = Palette[i];
					Close();
					return;
				}
			}
		}
	}
}
