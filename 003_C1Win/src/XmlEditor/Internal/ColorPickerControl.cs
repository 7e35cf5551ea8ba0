/*
 * A ComboBox used as a colour field: its edit area shows the text and a colour swatch. A click
 * opens a ColorPickerForm just below the box instead of a list. When that form closes, its colour
 * is copied back, which repaints the swatch and raises ColorChanged if the value differs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Win.XmlEditor.Internal
{
	class ColorPickerControl : ComboBox
	{
       ColorPickerForm picker;
		
		public ColorPickerControl()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawMode = DrawMode.OwnerDrawVariable;
			// One placeholder item gives the owner-draw edit area a selected item to paint.
			this.Items.Add(this.Text);
			this.SelectedIndex = 0;
		}
		
		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			if(e.Index > -1)
			{	
				Graphics g = this.CreateGraphics();
				e.ItemHeight = (int)g.MeasureString(this.Text,this.Font).Height;
				e.ItemWidth = Math.Max((int)g.MeasureString(this.Text,this.Font).Width, this.Width);
			}

			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Only the edit portion is custom-painted; any list entries are left to the base
			// class.
			if(e.Index > -1 && ((e.State & DrawItemState.ComboBoxEdit) != 0))
			{
				SolidBrush backbrush = null;
				SolidBrush textBrush = null;
				backbrush = new SolidBrush(SystemColors.Window);
				textBrush = new SolidBrush(SystemColors.WindowText);
				e.Graphics.FillRectangle(backbrush, e.Bounds.X,e.Bounds.Y,e.Bounds.Width,e.Bounds.Height);
				e.Graphics.DrawString(this.Text,this.Font,textBrush,e.Bounds.X,e.Bounds.Y);
				// The swatch starts 1 pixel in, or after the text plus a 4-pixel gap when there is
				// text.
				int posX = 1;
				if(this.Text.Length>0)
					posX += (int)e.Graphics.MeasureString(this.Text,this.Font).Width+4;
				Brush colBrush = new SolidBrush(this.Color);
				Rectangle rect = e.Bounds;
				rect.X = rect.X + posX;
				rect.Width = rect.Width - posX;
				

				// The focus rectangle frames the swatch, and the fill is then inset by one pixel
				// inside it.
				ControlPaint.DrawFocusRectangle(e.Graphics, rect);
				rect.Inflate(-1, -1);
				e.Graphics.FillRectangle(colBrush, rect);
				colBrush.Dispose();
			}
			
			base.OnDrawItem(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);			

			// A second click while the picker is open closes it, and the FormClosed handler then
			// copies its colour back.
			if(this.picker!=null && picker.Visible==true)
			{
				picker.Close();
				return;
			}

			picker = new ColorPickerForm();
			picker.Color = this.color;
			Rectangle r = this.ClientRectangle;
			r = this.Bounds;
			// Bounds is in parent coordinates, so it is converted to screen coordinates to place
			// the form directly under the box at the same width.
			r = this.Parent.RectangleToScreen(r);
			picker.Location = new Point(r.X, r.Y + r.Height);
			picker.Width = r.Width;
			picker.FormClosed += new FormClosedEventHandler(CloseForm);
			picker.Show();
		}

		/// <summary>
		/// Unhooks itself, takes the picker's colour and raises DropDownClosed.
		/// </summary>
		void CloseForm(object sender, FormClosedEventArgs e)
		{
			picker.FormClosed -= new FormClosedEventHandler(CloseForm);
			this.Color = picker.Color;
			this.OnDropDownClosed(EventArgs.Empty);
		}


        Color color = Color.Transparent;
		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				// Only a real change repaints the swatch and raises ColorChanged.
				if(color!=value)
				{
					color = value;
					this.Invalidate();
					this.OnColorChanged(EventArgs.Empty);
				}
			}
		}
		
		private string textVariable = string.Empty;

        public event EventHandler ColorChanged;
		protected void OnColorChanged(EventArgs e)
		{
			if(ColorChanged != null)
				ColorChanged(this, e);
		}
	}
}
