namespace Elredor.NavegaDoc.BusinessRules
{
    using System;

    /// <summary>Clase de parámetros del evento anyinformation</summary>
    public class AnyInformationEventArgs : EventArgs
    {
        /// <summary>
        /// The text is stored as given; null or empty is accepted, so handlers should allow for
        /// either.
        /// </summary>
        public AnyInformationEventArgs(string texto)
        {
            // This assigns through the property, so anything added to the setter later also runs
            // here.
            this.texto = texto;
        }

        private string _texto;
        
        /// <summary>Texto de información sobre la carga de fichero</summary>
        public string texto
        {
            get { return _texto; }
            set { _texto = value; }
        }
    }
}
