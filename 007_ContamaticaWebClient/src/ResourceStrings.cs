using System.Drawing;

internal sealed partial class ResourceStrings
{
    /// <summary>
    /// Icono de elementos terminados bien: imagen en blanco, la original no se conserva.
    /// </summary>
    internal static Image GetOkImage()
    {
        return new Bitmap(16, 16);
    }

    /// <summary>
    /// Icono de elementos terminados con error: imagen en blanco, la original no se conserva.
    /// </summary>
    internal static Image GetErrorImage()
    {
        return new Bitmap(16, 16);
    }
}
