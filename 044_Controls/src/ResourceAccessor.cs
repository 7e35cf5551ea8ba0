using System.Drawing;

internal sealed partial class ResourceAccessor
{
    /// <summary>The page shown for a page whose image can't be read: a blank white page.</summary>
    internal static Bitmap PageWithoutImage
    {
        get
        {
            Bitmap page = new Bitmap(210, 297);
            using (Graphics graphics = Graphics.FromImage(page))
                graphics.Clear(Color.White);
            return page;
        }
    }
}
