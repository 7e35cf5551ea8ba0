/*
 * An event-argument type that carries one text value, set by the constructor and read or replaced
 * through the texto property.
 */
namespace Elredor.DTS.Contanet
{
    public class AnyInformationEventArgs : System.EventArgs
    {
        public AnyInformationEventArgs(string texto)
        {
            this.texto = texto;
        }

        string m_texto;
       
        public string texto
        {
            get { return m_texto; }
            set { m_texto = value; }
        }

    }
}
