using System.Drawing;
using System.Windows.Forms;

namespace Elredor.IULanrato
{
    /// <summary>
    /// Fondo oscuro semitransparente que cubre el formulario propietario mientras se muestra el aviso
    /// de conflictos (FrmInfoConflicto).
    /// </summary>
    public class FrmFondo : Form
    {
        public FrmFondo()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Black;
            Opacity = 0.5;
        }

        protected override void OnShown(System.EventArgs e)
        {
            if (Owner != null)
                Bounds = Owner.Bounds;
            base.OnShown(e);
        }
    }
}
