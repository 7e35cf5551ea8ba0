using System.Drawing;
using System.Windows.Forms;

namespace Elredor.IUJalveZo
{
    /// <summary>
    /// Aspecto de los formularios según el producto que los abre. Sin un perfil de producto
    /// conocido el llamador queda como desconocido y el formulario conserva su aspecto.
    /// </summary>
    internal class ApplicationProfileHelper
    {
        public enum CallerId
        {
            DesconocidoCaller
        }

        public CallerId callerId = CallerId.DesconocidoCaller;

        public void Customize(Form form)
        {
            if (callerId != CallerId.DesconocidoCaller)
            {
                form.Icon = GetCompanyIcon();
            }
        }

        public Icon GetCompanyIcon()
        {
            return SystemIcons.Application;
        }
    }
}
