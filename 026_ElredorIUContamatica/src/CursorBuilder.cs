using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Elredor.IUContamatica
{
    /// <summary>
    /// Builds a drag cursor from an image and a marker cursor: the marker at the top left with its
    /// hot spot, the image below and to the right of it.
    /// </summary>
    public class CursorBuilder : IDisposable
    {
        const int MaxSize = 224;
        Cursor _cursor;

        /// <summary>
        /// Composes the cursor from the image and the marker.
        /// </summary>
        public void n(Bitmap image, Cursor marker)
        {
            Dispose();
            Size marker_size = marker.Size;
            // Sides in whole 32 pixel words, as cursor bitmaps are laid out.
            int width = Math.Min(MaxSize, (Math.Max(marker_size.Width, marker_size.Width / 2 + image.Width) + 31) / 32 * 32);
            int height = Math.Min(MaxSize, (Math.Max(marker_size.Height, marker_size.Height / 2 + image.Height) + 31) / 32 * 32);
            using (Bitmap composed = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(composed))
                {
                    g.Clear(Color.Transparent);
                    g.DrawImage(image, marker_size.Width / 2, marker_size.Height / 2);
                    marker.Draw(g, new Rectangle(Point.Empty, marker_size));
                }
                _cursor = new Cursor(ToCursorFile(composed, marker.HotSpot));
            }
        }

        /// <summary>
        /// The cursor composed by the last call to n(Bitmap, Cursor).
        /// </summary>
        public Cursor n()
        {
            return _cursor;
        }

        public void Dispose()
        {
            if (_cursor != null)
                _cursor.Dispose();
            _cursor = null;
        }

        /// <summary>
        /// A .cur file (one 32 bit image and its mask) holding the bitmap.
        /// </summary>
        static Stream ToCursorFile(Bitmap bitmap, Point hot_spot)
        {
            int w = bitmap.Width, h = bitmap.Height;
            int mask_stride = ((w + 31) / 32) * 4;
            int image_size = 40 + w * h * 4 + mask_stride * h;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((short)0); writer.Write((short)2); writer.Write((short)1);
            writer.Write((byte)w); writer.Write((byte)h); writer.Write((byte)0); writer.Write((byte)0);
            writer.Write((short)hot_spot.X); writer.Write((short)hot_spot.Y);
            writer.Write(image_size); writer.Write(22);
            writer.Write(40); writer.Write(w); writer.Write(h * 2); writer.Write((short)1); writer.Write((short)32);
            writer.Write(0); writer.Write(w * h * 4 + mask_stride * h); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
            byte[] mask = new byte[mask_stride * h];
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    writer.Write(c.B); writer.Write(c.G); writer.Write(c.R); writer.Write(c.A);
                    if (c.A == 0)
                        mask[(h - 1 - y) * mask_stride + x / 8] |= (byte)(0x80 >> (x % 8));
                }
            writer.Write(mask);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
