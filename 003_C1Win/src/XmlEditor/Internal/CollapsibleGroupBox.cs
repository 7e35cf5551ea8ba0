/*
 * A GroupBox that paints its own rounded border, caption and a plus/minus glyph, and can fold down
 * to a single caption-high strip. Clicking the glyph flips Collapsed. Collapsing disables the
 * children that were enabled, stores the current height and shrinks the box to the font height.
 * Expanding re-enables those children and restores the stored height. When the box is docked Fill,
 * its parent is resized instead. The paired designer lets the glyph take clicks on the design
 * surface and paints the snap grid only inside the display area.
 */
using System;
using System.Collections.Generic;

namespace C1.Win.XmlEditor.Internal
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.VisualStyles;

    [ToolboxItem(false), Designer(typeof(CollapsibleGroupBoxDesigner))]
    internal class CollapsibleGroupBox : GroupBox
    {
        public event EventHandler CollapsedChanged;
        private bool collapsible = true;
        private bool collapsed = false;
        private int expandedHeight = -1;
        /// <summary>
        /// Holds only the children that this box itself disabled on collapse, so expanding
        /// re-enables exactly those and leaves children that were already disabled alone.
        /// </summary>
        private List<Control> disabledControls = new List<Control>();

        /// <summary>
        /// When true, the height change from collapsing or expanding is also applied to the parent
        /// of the resized control.
        /// </summary>
        private bool autoSizeParent = false;

        private Pen linePen;

        private Color textColor;
        private Color textColorDisabled;
        private Bitmap imageOpen;
        private Bitmap imageClosed;

        private const int CornerDiameter = 5;

        public CollapsibleGroupBox()
        {
            this.imageClosed = CreateGlyphBitmap(true);
            this.imageOpen = CreateGlyphBitmap(false);
            // These are fallbacks, kept when visual styles are off or the themed group box element
            // is not defined.
            this.textColor = Color.FromArgb(0, 70, 217);
            this.textColorDisabled = SystemColors.GrayText;
            this.linePen = SystemPens.ButtonShadow;

            if (Application.RenderWithVisualStyles)
            {
                VisualStyleElement element = VisualStyleElement.Button.GroupBox.Normal;
                VisualStyleRenderer renderer;
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    renderer = new VisualStyleRenderer(element);
                    this.textColor = renderer.GetColor(ColorProperty.TextColor);
                    this.linePen = new Pen(renderer.GetColor(ColorProperty.BorderColorHint));
                }

                element = VisualStyleElement.Button.GroupBox.Disabled;
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    renderer = new VisualStyleRenderer(element);
                    this.textColorDisabled = renderer.GetColor(ColorProperty.TextColor);
                }
            }
        }

        [DefaultValue(true)]
        public bool Collapsible
        {
            get { return this.collapsible; }
            set
            {
                this.collapsible = value;
                this.Refresh();
            }
        }

        [DefaultValue(false)]
        public bool Collapsed
        {
            get { return this.collapsed; }
            set
            {
                // Setting Collapsible to false while collapsed leaves the box collapsed, because
                // this setter then returns before changing anything.
                if (!this.collapsible || value == this.collapsed)
                    return;

                // A control docked Fill takes its height from its parent, so the parent is the
                // control whose height is changed.
                Control controlToCollapse = this.Dock == DockStyle.Fill ? this.Parent : this;

                int oldParentHeight = controlToCollapse.Height;
                if (this.collapsed)
                {
                    // Expand.
                    foreach (Control c in this.disabledControls)
                        c.Enabled = true;
                    this.disabledControls.Clear();

                    controlToCollapse.Height = this.expandedHeight;
                    this.expandedHeight = -1;
                }
                else
                {
                    // Collapse.
                    this.disabledControls.Clear();
                    foreach (Control c in this.Controls)
                        if (c.Enabled)
                        {
                            this.disabledControls.Add(c);
                            c.Enabled = false;
                        }

                    // The height is saved before shrinking so that expanding can restore it; while
                    // expanded the field holds -1.
                    this.expandedHeight = controlToCollapse.Height;
                    // One font height leaves room for the caption row only.
                    controlToCollapse.Height = this.Font.Height;
                }
                this.collapsed = value;

                if (this.autoSizeParent)
                {
                    // Example: expanded height 200 and font height 15 give a diff of -185, so the
                    // next parent up shrinks by the same 185 pixels.
                    int diff = controlToCollapse.Height - oldParentHeight;
                    controlToCollapse.Parent.Height += diff;
                }
                // Raised after the new state is stored, so handlers see the updated Collapsed
                // value.
                if (this.CollapsedChanged != null)
                    this.CollapsedChanged(this, new EventArgs());
            }
        }

        [DefaultValue(false)]
        public bool AutoSizeParent
        {
            get { return this.autoSizeParent; }
            set { this.autoSizeParent = value; }
        }

        [DefaultValue(-1), Browsable(false)]
        public int ExpandedHeight
        {
            get { return this.expandedHeight; }
            set { this.expandedHeight = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            Rectangle bounds = this.ClientRectangle;
            Rectangle display = this.DisplayRectangle;
            // Each edge is the midpoint of the client and display edges, so the border runs
            // through the middle of the caption band. For example, a client rectangle of
            // (0,0,200,100) and a display rectangle of (3,16,194,81) give (1,8,197,90).
            Rectangle adornments = new Rectangle((bounds.X + display.X) / 2, (bounds.Y + display.Y) / 2, (bounds.Width + display.Width) / 2, (bounds.Height + display.Height) / 2);

            // Uses the pen-only overload, so the border is outlined and not filled. When
            // collapsed, only the top edge is drawn, starting CornerDiameter pixels in.
            if (!this.Collapsed)
                FillRoundRectangle(g, this.linePen, adornments, CornerDiameter, CornerDiameter);
            else
                g.DrawLine(this.linePen, adornments.X + CornerDiameter, adornments.Y, adornments.Right, adornments.Y);

            adornments = this.GetGlyphRect();
            if (this.collapsible)
                g.DrawImage(this.collapsed ? this.imageClosed : this.imageOpen, adornments);

            if (!string.IsNullOrEmpty(this.Text))
            {
                Color text = this.Enabled ? this.textColor : this.textColorDisabled;
                string textString = string.Format(" {0} ", this.Text);
                // The caption starts right after the glyph and fills the band above the display
                // area. Its width is the measured text plus 4 pixels for the two padding spaces.
                // Painting it with BackColor hides the border line behind the text.
                adornments = new Rectangle(adornments.Right, 0, TextRenderer.MeasureText(this.Text, this.Font).Width + 2 * 2, display.Y);
                TextRenderer.DrawText(g, textString, this.Font, adornments, text, this.BackColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.collapsible &&  e.Button == MouseButtons.Left)
            {

                // Uses the same rectangle that OnPaint draws the glyph into, so the clickable area
                // matches the visible glyph.
                if (this.GetGlyphRect().Contains(e.X, e.Y))
                    this.Collapsed = !this.Collapsed;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Places the glyph 7 pixels from the left and centres it vertically in the caption band.
        /// Inflating a zero-size rectangle by half the glyph size moves its top edge up by half the
        /// height. For example, a 9x9 glyph and DisplayRectangle.Y of 16 give a centre of 8 and a
        /// rectangle of (7,4,9,9).
        /// </summary>
        internal Rectangle GetGlyphRect()
        {
            Size glyphSize = imageOpen.Size;

            Rectangle glyphRect = new Rectangle(0, this.DisplayRectangle.Y / 2, 0, 0);
            glyphRect.Inflate(glyphSize.Width / 2, glyphSize.Height / 2);

            glyphRect.X = 7;
            glyphRect.Size = glyphSize;

            return glyphRect;
        }

        /// <summary>
        /// Prefers the themed tree-view expand glyph. If that can't be rendered, it draws a 9x9 box
        /// with a dark border, a light interior and a 5-pixel horizontal bar at y=4. The closed
        /// form adds a vertical bar at x=4, which makes a plus sign.
        /// </summary>
        private Bitmap CreateGlyphBitmap(bool closed)
        {
            Bitmap result;
            if (Application.RenderWithVisualStyles)
            {
                result = this.CreateGlyphBitmapVisualStyle(closed ? VisualStyleElement.TreeView.Glyph.Closed : VisualStyleElement.TreeView.Glyph.Opened);
                if (result != null)
                    return result;
            }

            result = new Bitmap(9, 9);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.FillRectangle(SystemBrushes.ControlDark, 0, 0, 9, 9);
                g.FillRectangle(SystemBrushes.ControlLightLight, 0 + 1, 0 + 1, 9 - 2, 9 - 2);
                g.FillRectangle(SystemBrushes.ControlText, 2, 9 / 2, 9 - 2 - 2, 1);
                if (closed)
                    g.FillRectangle(SystemBrushes.ControlText, 9 / 2, 1 + 1, 1, 9 - 2 - 2);
            }
            return result;
        }

        /// <summary>
        /// Returns null when visual styles are off or the element is undefined. Otherwise it
        /// renders the part, at the theme's draw size, into a new bitmap.
        /// </summary>
        private Bitmap CreateGlyphBitmapVisualStyle(VisualStyleElement element)
        {
            if (Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(element))
            {
                using (Graphics graphics = this.CreateGraphics())
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(element);
                    System.Drawing.Size glyph = renderer.GetPartSize(graphics, ThemeSizeType.Draw);
                    Bitmap bitmap = new Bitmap(glyph.Width, glyph.Height);
                    using (Graphics temp = Graphics.FromImage(bitmap))
                        renderer.DrawBackground(temp, new Rectangle(Point.Empty, glyph));
                    return bitmap;
                }
            }
            return null;
        }

        /// <summary>
        /// Pen-only overload, used to outline the border; it passes a null brush.
        /// </summary>
        private static void FillRoundRectangle(Graphics graphics, Pen pen, Rectangle rect, int cornerDiameterX, int cornerDiameterY)
        {
            FillRoundRectangle(graphics, null, pen, rect, cornerDiameterX, cornerDiameterY);
        }

        private static void FillRoundRectangle(Graphics graphics, Brush brush, Rectangle rect, int cornerDiameterX, int cornerDiameterY)
        {
            CollapsibleGroupBox.FillRoundRectangle(graphics, brush, null, rect, cornerDiameterX, cornerDiameterY);
        }

        /// <summary>
        /// The corner value acts as the arc radius, since each arc's bounding box is twice its
        /// size. Clamping it to half the width and height keeps opposite arcs from overlapping.
        /// </summary>
        private static void FillRoundRectangle(Graphics graphics, Brush brush, Pen pen, Rectangle rect, int cornerDiameterX, int cornerDiameterY)
        {
            if (cornerDiameterX > rect.Width / 2)
                cornerDiameterX = rect.Width / 2;
            if (cornerDiameterY > rect.Height / 2)
                cornerDiameterY = rect.Height / 2;
            if (rect.Width < 0 || rect.Height < 0)
                return;

            // The path runs clockwise from the top edge with four 90-degree arcs. If building or
            // drawing it throws, or a clamped corner value is 0, a plain rectangle is drawn
            // instead.
            if (cornerDiameterX > 0 && cornerDiameterY > 0)
                try
                {
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddLine(rect.X + cornerDiameterX, rect.Y, rect.Right - cornerDiameterX, rect.Y);    // Top line
                        path.AddArc(rect.Right - 2 * cornerDiameterX, rect.Y, 2 * cornerDiameterX, 2 * cornerDiameterY, 270, 90); // Top Right Corner
                        path.AddLine(rect.Right, rect.Y + cornerDiameterY, rect.Right, rect.Bottom - cornerDiameterY);  // Right Line
                        path.AddArc(rect.Right - 2 * cornerDiameterX, rect.Bottom - 2 * cornerDiameterY, 2 * cornerDiameterX, 2 * cornerDiameterY, 0, 90);  // Bottom Right Corner
                        path.AddLine(rect.Right - cornerDiameterX, rect.Bottom, rect.X + cornerDiameterX, rect.Bottom);     // Bottom Line
                        path.AddArc(rect.X, rect.Bottom - 2 * cornerDiameterY, 2 * cornerDiameterX, 2 * cornerDiameterY, 90, 90);   // Bottom Left Corner
                        path.AddLine(rect.X, rect.Bottom - cornerDiameterY, rect.X, rect.Y + cornerDiameterY);   // Left Line
                        path.AddArc(rect.X, rect.Y, 2 * cornerDiameterX, 2 * cornerDiameterY, 180, 90);  // Top Left Corner

                        if (brush != null)
                            graphics.FillPath(brush, path);
                        if (pen != null)
                            graphics.DrawPath(pen, path);
                    }
                    // Skips the plain-rectangle fallback once the rounded path has been drawn.
                    return;
                }
                catch { }

            if (brush != null)
                graphics.FillRectangle(brush, rect);
            if (pen != null)
                graphics.DrawRectangle(pen, rect);
        }
    }

    /// <summary>
    /// Derives from ParentControlDesigner, so controls can be dropped into the group box at design
    /// time.
    /// </summary>
    internal class CollapsibleGroupBoxDesigner : ParentControlDesigner
    {
        /// <summary>
        /// The incoming point is in screen coordinates. Returning true over the glyph passes the
        /// click to the control, so it can be collapsed on the design surface.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            CollapsibleGroupBox control = this.Control as CollapsibleGroupBox;
            if (control != null && control.Collapsible)
            {
                point = control.PointToClient(point);

                if (control.GetGlyphRect().Contains(point))
                    return true;
            }

            return base.GetHitTest(point);
        }

        /// <summary>
        /// Replaces the base adornment painting with only the snap grid, confined to the display
        /// area so the caption band stays clear.
        /// </summary>
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            if (!this.DrawGrid)
                return;

            Control c = base.Control;
            Rectangle displayRectangle = base.Control.DisplayRectangle;
            displayRectangle.Width++;
            displayRectangle.Height++;
            ControlPaint.DrawGrid(pe.Graphics, displayRectangle, base.GridSize, c.BackColor);
        }
    }
}
