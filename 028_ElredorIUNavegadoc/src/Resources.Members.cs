using System.Drawing;

/// <summary>
/// Miembros de Resources que usan los controles. Las imágenes son marcadores en blanco.
/// </summary>
internal sealed partial class Resources
{
	internal static Bitmap Refresh { get { return Blank(16); } }

	internal static Bitmap Magnifier { get { return Blank(16); } }

	internal static Image el() { return Blank(16); }

	internal static Image ey() { return Blank(16); }

	internal static Image ep() { return Blank(16); }

	internal static Image et() { return Blank(16); }

	internal static Bitmap Blank(int size)
	{
		return new Bitmap(size, size);
	}

	internal static class HelpPageResource
	{
		internal const string inicioRapidoHTML = "<html><head><meta charset=\"utf-8\"><title>Inicio rápido</title></head><body></body></html>";
	}
}

/// <summary>
/// Tabla de textos ocultos: se conserva la llamada y se devuelve un marcador con su identificador.
/// </summary>
internal static partial class StringTable
{
	internal static string fu(int id)
	{
		return "#" + id;
	}
}
