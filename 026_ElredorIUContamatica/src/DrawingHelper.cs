using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Elredor.IUContamatica
{
    /// <summary>
    /// Drawing helpers of the semantic document viewer and editors: scaling of image zones, copies
    /// between bitmaps, translucent rectangles and colour blends.
    /// </summary>
    public static class DrawingHelper
    {
        /// <summary>
        /// The colour painted where a drawn bitmap must come out transparent (MakeTransparent).
        /// </summary>
        public static readonly Color MaskTransparentColor = Color.Magenta;

        public static Rectangle ScaleRectangle(Rectangle rect, float scale)
        {
            return new Rectangle(
                (int)Math.Round(rect.X * scale), (int)Math.Round(rect.Y * scale),
                (int)Math.Round(rect.Width * scale), (int)Math.Round(rect.Height * scale));
        }

        public static Point ScalePoint(Point point, float scale)
        {
            return new Point((int)Math.Round(point.X * scale), (int)Math.Round(point.Y * scale));
        }

        /// <summary>
        /// Copies (stretching) the source area of one bitmap into the recipient area of another.
        /// </summary>
        /// <returns>false when there is nothing to copy or the copy fails</returns>
        public static bool CopyBitmap(Bitmap source, Rectangle source_area, Bitmap recipient, Rectangle recipient_area)
        {
            if (source == null || recipient == null || source_area.Width <= 0 || source_area.Height <= 0
                || recipient_area.Width <= 0 || recipient_area.Height <= 0)
                return false;
            try
            {
                using (Graphics g = Graphics.FromImage(recipient))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(source, recipient_area, source_area, GraphicsUnit.Pixel);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fills a rectangle with a translucent colour (opacity in percent) and draws its border.
        /// </summary>
        public static void DrawRectangle(Graphics graphics, Rectangle rect, Color fill_color, Color border_color, int border_size, int opacity)
        {
            int alpha = Math.Max(0, Math.Min(255, opacity * 255 / 100));
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, fill_color)))
                graphics.FillRectangle(brush, rect);
            if (border_size > 0)
                using (Pen pen = new Pen(border_color, border_size))
                    graphics.DrawRectangle(pen, rect);
        }

        /// <summary>
        /// The colour half way between two colours.
        /// </summary>
        public static Color BlendColors(Color first, Color second)
        {
            return Color.FromArgb(
                (first.A + second.A) / 2, (first.R + second.R) / 2,
                (first.G + second.G) / 2, (first.B + second.B) / 2);
        }
    }
}
