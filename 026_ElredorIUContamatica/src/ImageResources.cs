using System.Drawing;

namespace Elredor.IUContamatica
{
    /// <summary>
    /// Images of the editors. The art is lost: each one is a blank placeholder.
    /// </summary>
    internal static class ImageResources
    {
        static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        internal static Image ico_PLUS { get { return Blank(16); } }
        internal static Image ico_MINUS { get { return Blank(16); } }
        internal static Image ico_PLUS_gray { get { return Blank(16); } }

        internal static Bitmap accounted() { return Blank(16); }
        internal static Bitmap notAccounted() { return Blank(16); }
        internal static Bitmap pending() { return Blank(16); }
        internal static Bitmap revision() { return Blank(16); }
        internal static Bitmap WarningIcon() { return Blank(32); }
    }
}
