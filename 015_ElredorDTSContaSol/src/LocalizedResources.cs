using System.Drawing;

namespace Elredor.DTS.ContaSol
{
    /// <summary>
    /// Iconos de estado del árbol de empresas (seleccionada, por actualizar, sin seleccionar): marcadores en blanco.
    /// </summary>
    internal static class LocalizedResources
    {
        internal static Bitmap SelectImage()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap RefreshImage()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap DeselectImage()
        {
            return new Bitmap(16, 16);
        }
    }
}
