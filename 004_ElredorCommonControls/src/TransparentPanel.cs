using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Panel that paints no background of its own, so what lies under it shows through; used as a
    /// mouse-sensitive area over other controls.
    /// </summary>
    public class TransparentPanel : Panel
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT
                return cp;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
