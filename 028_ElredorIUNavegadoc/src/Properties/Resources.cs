/*
 * Supplies the images for the boxes and menus as static properties. Each property is built on
 * demand by Blank as an empty square bitmap.
 */
using System.Drawing;

namespace Elredor.IUNavegadoc.Properties
{
    /// <summary>
    /// Imágenes de los buzones y menús. Marcadores en blanco creados en código.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each call creates a new Bitmap of size by size pixels, so every property read returns a
        /// separate object; nothing here keeps or reuses it.
        /// </summary>
        private static Bitmap Blank(int size) { return new Bitmap(size, size); }

        internal static Bitmap IconGreen { get { return Blank(16); } }
        internal static Bitmap IconYellow { get { return Blank(16); } }
        internal static Bitmap IconRed { get { return Blank(16); } }
        internal static Bitmap IconWarning { get { return Blank(16); } }
        internal static Bitmap IconDoubtful { get { return Blank(16); } }
        internal static Bitmap Recalculate { get { return Blank(16); } }
        internal static Bitmap Refresh { get { return Blank(16); } }
        internal static Bitmap Renumerate { get { return Blank(16); } }
        /// <summary>
        /// This is the only 24-pixel image; every other property returns a 16 by 16 bitmap.
        /// </summary>
        internal static Bitmap actualizar_24x24 { get { return Blank(24); } }
        internal static Bitmap ico_estado_16_x_16 { get { return Blank(16); } }
        internal static Bitmap correcto_16 { get { return Blank(16); } }
        internal static Bitmap Warning16 { get { return Blank(16); } }
        internal static Bitmap Error16 { get { return Blank(16); } }
        internal static Bitmap pulgar_arriba { get { return Blank(16); } }
    }
}
