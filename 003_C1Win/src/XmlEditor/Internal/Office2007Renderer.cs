/*
 * Draws ToolStrip surfaces and hand-painted navigation labels, grips and capsule labels from a
 * palette of four colors given by a subclass constructor. Every gradient item brush comes from
 * GetBackgroundBrushHelper, which asks the virtual GetItemGradientBegin and GetItemGradientEnd for
 * colors matching the pressed and selected state and can apply one shared Blend. A subclass
 * therefore recolors everything by passing its colors and overriding those two methods. The
 * ToolStrip overrides route item backgrounds through the same brush methods and use black text for
 * active items and the foreground color otherwise. Each brush call builds a new brush, while the
 * border pen is reused.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace C1.Win.XmlEditor.Internal
{
	/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/class[@name="Office2007Renderer"]/*'/>
	internal abstract class Office2007Renderer : ToolStripProfessionalRenderer
	{
		#region ** fields

		/// <summary>
		/// One Blend object shared by every renderer instance, built on first use in
		/// GetBackgroundBrushHelper.
		/// </summary>
		static Blend _theBlend;
		/// <summary>
		/// Idle item colors; the end color also serves as the solid strip fill and the start of the
		/// work-area gradient.
		/// </summary>
		protected Color _itemGradientBegin;
		protected Color _itemGradientEnd;
		/// <summary>
		/// Used for idle text, the border pen and the end of the work-area gradient.
		/// </summary>
		Color	_foreColor;
		Color	_backColor;
		/// <summary>
		/// Cached border pen, handed out without being disposed by callers.
		/// </summary>
		Pen	_borderPen;
		static Office2007Renderer _default;

		#endregion

		#region ** renderer

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/Office2007Renderer/*'/>
		internal Office2007Renderer(Color backColor, Color foreColor, Color itemGradientBegin, Color itemGradientEnd)
		{
			// Square corners for the base renderer's own drawing.
			RoundedEdges = false;
			_backColor = backColor;
			_foreColor = foreColor;
			_itemGradientBegin = itemGradientBegin;
			_itemGradientEnd = itemGradientEnd;
		}

		#endregion

		#region API

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetSolidBrushItem/*'/>
		public Brush GetSolidBrushItem(Rectangle r, bool pressed, bool selected)
		{
			// An idle item gets a flat fill of the end color; any active state gets the blended
			// gradient.
			if (!pressed && !selected)
			{
				return new SolidBrush(_itemGradientEnd);
			}
			return GetBackgroundBrushItem(r, pressed, selected);
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetBackgroundBrushItem/*'/>
		public Brush GetBackgroundBrushItem(Rectangle r, bool pressed, bool selected)
		{
            return GetBackgroundBrushHelper(r, pressed, selected, true);
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetBackgroundBrushGrip/*'/>
		public Brush GetBackgroundBrushGrip(Rectangle r)
		{
            return GetBackgroundBrushHelper(r, false, false, false);
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetBackgroundBrushHeader/*'/>
		public Brush GetBackgroundBrushHeader(Rectangle r)
		{
            return GetBackgroundBrushHelper(r, false, false, false);
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetBackgroundWorkArea/*'/>
		public Brush GetBackgroundWorkArea(Rectangle r)
		{
			Color colorBegin = _itemGradientEnd;
			Color colorEnd = _foreColor;
			LinearGradientBrush brush = new LinearGradientBrush(r, colorBegin, colorEnd, LinearGradientMode.ForwardDiagonal);
			return brush;
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetBackgroundGradientBrush/*'/>
		public Brush GetBackgroundGradientBrush(Rectangle r)
		{
			Color colorBegin = _itemGradientBegin;
			Color colorEnd = _itemGradientEnd;
			LinearGradientBrush brush = new LinearGradientBrush(r, colorBegin, colorEnd, LinearGradientMode.Vertical);
			return brush;
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetForeColor/*'/>
		public Color GetForeColor()
		{
			return _foreColor;
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetBackColor/*'/>
		public Color GetBackColor()
		{
			return _backColor;
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/GetBorderPen/*'/>
		public Pen GetBorderPen()
		{
			// The pen is rebuilt only when absent or its color no longer matches the foreground;
			// since the foreground is set once in the constructor, it is normally created once per
			// instance.
			if (_borderPen == null || _borderPen.Color != _foreColor)
			{
				_borderPen = new Pen(_foreColor);
			}
			return _borderPen;
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/RenderNavigationLabel/*'/>
		public void RenderNavigationLabel(Graphics g, Control label, bool pressed, bool selected)
		{
			this.RenderNavigationLabel(g, label, null, pressed, selected);
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/RenderNavigationLabel2/*'/>
		public void RenderNavigationLabel(Graphics g, Control label, Control label2, bool pressed, bool selected)
		{
			Rectangle r = label.ClientRectangle;
			// An empty client area is skipped before any brush is built.
			if (r.Width == 0 || r.Height == 0)
				return;
			using (Brush brush = GetBackgroundBrushItem(r, pressed, selected))
			{
				g.FillRectangle(brush, r);
				// Shrinking by one puts r.Bottom on the last visible row; for a height of 24 the
				// separator is drawn at y = 23.
				r.Height -= 1;
				g.DrawLine(GetBorderPen(), r.X, r.Bottom, r.Right, r.Bottom);
			}

			// Centers text vertically with integer division; a height of 24 and a font height of
			// 15 give y = 4.
			Point pt = new Point(label.Padding.Left, (label.Height - label.Font.Height) / 2);
			// Disabled labels use gray text; otherwise active labels use black and idle ones use
			// the palette foreground.
			Color color = label.Enabled
				? pressed || selected ? Color.Black : _foreColor
				: SystemColors.GrayText;
			TextRenderer.DrawText(g, label.Text, label.Font, pt, color);

			if (label2 != null && !string.IsNullOrEmpty(label2.Text))
			{
				Size size1 = TextRenderer.MeasureText(label.Text, label.Font);
				Size size2 = TextRenderer.MeasureText(label2.Text, label2.Font);
				// Right-aligns the second text inside the right padding and lines up its bottom
				// with the first text's bottom, one pixel higher.
				Point pt2 = new Point(label.Width - size2.Width - label.Padding.Right, pt.Y + size1.Height - size2.Height - 1);
				// If the first text would overlap, the second text moves to one pixel past the
				// first. With a width of 200, right padding of 4 and a second text 50 wide, x =
				// 146; a first text ending at 160 pushes it to 161, possibly past the edge.
				if (pt.X + size1.Width > pt2.X)
				{
					pt2.X = pt.X + size1.Width + 1;
				}
				TextRenderer.DrawText(g, label2.Text, label2.Font, pt2, color);
			}
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/RenderNavigationGrip/*'/>
		public void RenderNavigationGrip(Graphics g, Rectangle r, bool horizontal, bool gripImage)
		{
			using (Brush brush = GetBackgroundBrushGrip(r))
			{
				g.FillRectangle(brush, r);
			}
			// The background is filled even when no grip image is requested, as OnRenderGrip does.
			if (gripImage)
			{
				Image image = horizontal ? C1.Win.XmlEditor.Resources.Resources.GripH : C1.Win.XmlEditor.Resources.Resources.GripV;
				Point pt = Point.Empty;
				// Centers the image and shifts it one pixel right and down; a 10 by 30 area with a
				// 4 by 20 image gives (4, 6).
				pt.X = r.X + (r.Width - image.Width) / 2 + 1;
				pt.Y = r.Y + (r.Height - image.Height) / 2 + 1;
				g.DrawImage(image, pt);
			}
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/RenderLabel/*'/>
		public void RenderLabel(Graphics g, Control label, bool capsule, bool pressed, bool selected)
		{
			Rectangle r = label.ClientRectangle;
			// DrawRectangle paints one pixel beyond width and height, so shrinking keeps the
			// outline inside the client area.
			r.Width -= 1;
			r.Height -= 1;
			Pen borderPen = GetBorderPen();
			Brush backBrush = GetBackgroundBrushItem(r, pressed, selected);
			if (capsule)
			{
				RectangleF rf = GetRectangleF(r);
				GraphicsPath path = GetCapsulePath(rf);
				// Antialiasing is set on the caller's Graphics and left set after this method
				// returns.
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.FillPath(backBrush, path);
				g.DrawPath(borderPen, path);
			}
			else
			{
				g.FillRectangle(backBrush, r);
				g.DrawRectangle(borderPen, r);
			}
			// Uses the label's own ForeColor, unlike the navigation label, which picks its color
			// from the state.
			Point pt = new Point(label.Padding.Left, (label.Height - label.Font.Height) / 2);
			TextRenderer.DrawText(g, label.Text, label.Font, pt, label.ForeColor);
		}

		#endregion

		#region ToolStripItemRenderer

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/OnRenderToolStripBorder/*'/>
		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/OnRenderToolStripBackground/*'/>
		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			// Vertical strips get the blended idle gradient; horizontal strips get a flat fill of
			// the idle end color.
			if (e.ToolStrip.Orientation == Orientation.Vertical)
			{
				Rectangle r = e.AffectedBounds;
				using (Brush brush = GetBackgroundBrushHelper(r, false, false, true))
				{
					e.Graphics.FillRectangle(brush, r);
				}
			}
			else
			{
				Rectangle r = e.AffectedBounds;
				using (Brush brush = GetSolidBrushItem(r, false, false))
				{
					e.Graphics.FillRectangle(brush, r);
				}
			}
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/OnRenderGrip/*'/>
		protected override void OnRenderGrip(ToolStripGripRenderEventArgs e)
		{
			this.RenderNavigationGrip(e.Graphics, e.GripBounds, true, false);
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/OnRenderButtonBackground/*'/>
		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			this.OnRenderItemBackground(e);
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/OnRenderItemBackground/*'/>
		protected override void OnRenderItemBackground(ToolStripItemRenderEventArgs e)
		{
			ToolStripButton button = e.Item as ToolStripButton;
			// Only ToolStripButton items can count as pressed, and a checked button is treated as
			// pressed.
			bool pressed = button != null && (button.Pressed || button.Checked);
			bool selected = e.Item.Selected;

			Graphics g = e.Graphics;
			Rectangle r = new Rectangle(Point.Empty, e.Item.Size);

			// Vertical strips paint every item with a top separator line; horizontal strips paint
			// only active items, so idle ones show the strip background.
			if (e.ToolStrip.Orientation == Orientation.Vertical)
			{
				using (Brush brush = GetBackgroundBrushItem(r, pressed, selected))
				{
					g.FillRectangle(brush, r);
				}
				g.DrawLine(GetBorderPen(), r.X, r.Y, r.Right, r.Y);
			}
			else
			{
				if (pressed || selected)
				{
					using (Brush brush = GetSolidBrushItem(r, pressed, selected))
					{
						g.FillRectangle(brush, r);
					}
					// Shrunk by one so the outline fits inside the item, as DrawRectangle draws
					// one pixel beyond the size.
					r.Width -= 1;
					r.Height -= 1;
					g.DrawRectangle(GetBorderPen(), r);
				}
			}
		}

		/// <include file='../../CodeDoc/Renderer/Office2007Renderer.xml' path='/Renderer/Office2007Renderer/OnRenderItemText/*'/>
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			ToolStripButton button = e.Item as ToolStripButton;
			// Checked buttons get black text like selected or pressed items; the color is set
			// before the base class draws the text.
			e.TextColor = e.Item.Selected || e.Item.Pressed || (button != null && button.Checked)
				? Color.Black : GetForeColor();
			base.OnRenderItemText(e);
		}

		#endregion

		/// <summary>
		/// Default highlight colors; the Black, Blue and Silver renderers each override this.
		/// Pressed with selected wins, then selected, then pressed, then the idle start color.
		/// </summary>
		protected virtual Color GetItemGradientBegin(bool pressed, bool selected)
		{
			if (pressed)
			{
				if (selected)
					return Color.FromArgb(254, 207, 98);
			}
			if (selected)
				return Color.FromArgb(255, 215, 103);
			if (pressed)
				return Color.FromArgb(255, 214, 124);
			return _itemGradientBegin;
		}

		/// <summary>
		/// Same precedence as the begin color, ending at the idle end color.
		/// </summary>
		protected virtual Color GetItemGradientEnd(bool pressed, bool selected)
		{
			if (pressed)
			{
				if (selected)
					return Color.FromArgb(251, 140, 61);
			}
			if (selected)
				return Color.FromArgb(255, 229, 155);
			if (pressed)
				return Color.FromArgb(255, 171, 64);
			return _itemGradientEnd;
		}

		private Brush GetBackgroundBrushHelper(Rectangle r, bool pressed, bool selected, bool blend)
		{
			// Zero or negative sizes get a transparent brush instead, because a
			// LinearGradientBrush cannot be built on an empty rectangle.
			if (r.Width < 1 || r.Height < 1)
			{
				return new SolidBrush(Color.Transparent);
			}
			Color colorBegin = GetItemGradientBegin(pressed, selected);
			Color colorEnd = GetItemGradientEnd(pressed, selected);
			LinearGradientBrush brush = new LinearGradientBrush(r, colorBegin, colorEnd, LinearGradientMode.Vertical);
			if (blend)
			{
				if (_theBlend == null)
				{
					_theBlend = new Blend();
					// Each factor is the share of the end color at that position: the top 40
					// percent moves only 11 percent toward the end color, then jumps to the full
					// end color at 42 percent and eases back to 20 percent at the bottom, giving a
					// two-tone split.
					_theBlend.Positions = new float[] { 0.0f, 0.4f, 0.42f, 1.0f };
					_theBlend.Factors = new float[] { 0.0f, 0.11f, 1.0f, 0.2f };
				}
				// The one static Blend is assigned to every blended brush.
				brush.Blend = _theBlend;
			}
			return brush;
		}

		private RectangleF GetRectangleF(Rectangle r)
		{
			return new RectangleF(Convert.ToSingle(r.X), Convert.ToSingle(r.Y), Convert.ToSingle(r.Width), Convert.ToSingle(r.Height));
		}

		private GraphicsPath GetCapsulePath(RectangleF r)
		{
			float height;
			RectangleF rect;
			GraphicsPath path = new GraphicsPath();

			try
			{
				// For a wide rectangle, the two end circles have the height as their diameter.
				// With 100 by 20 at the origin, the left arc in (0,0,20,20) sweeps from the bottom
				// through the left to the top. The right arc in (80,0,20,20) sweeps from the top
				// through the right to the bottom. The path joins the arcs with straight lines.
				if (r.Width > r.Height)
				{
					height = r.Height;
					SizeF size = new SizeF(height, height);
					rect = new RectangleF(r.Location, size);
					path.AddArc(rect, 90.0f, 180.0f);
					rect.X = r.Right - height;
					path.AddArc(rect, 270.0f, 180.0f);
				}
				else if (r.Width < r.Height)
				{
					// For a tall rectangle, the width is the diameter: the top arc sweeps left to
					// right over the top, and the bottom arc, moved to Bottom minus the width,
					// sweeps right to left under it.
					height = r.Width;
					SizeF size = new SizeF(height, height);
					rect = new RectangleF(r.Location, size);
					path.AddArc(rect, 180.0f, 180.0f);
					rect.Y = r.Bottom - height;
					path.AddArc(rect, 0.0f, 180.0f);
				}
				else
				{
					path.AddEllipse(r);
				}
			}
			catch
			{
				// If building the arcs throws, the path falls back to an ellipse filling the
				// rectangle.
				path.AddEllipse(r);
			}
			finally
			{
				// Closing the figure adds the last straight side that joins the second arc back to
				// the first.
				path.CloseFigure();
			}
			return path;
		}

		public static Office2007Renderer DefaultRenderer
		{
			get
			{
				// Creates a blue renderer on first access and returns that same static instance
				// afterwards.
				if (_default == null)
				{
					_default = new Office2007BlueRenderer();
				}
				return _default;
			}
		}
	}
}
