using System;
using System.Xml.Linq;

namespace Elredor.Controls
{
    /// <summary>
    /// Argumentos del evento de cambio de selección de una miniatura.
    /// </summary>
    public class SelectDocumentChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Document element of the thumbnail whose selection state just changed.
        /// </summary>
        public XElement document;

        public SelectDocumentChangeEventArgs()
        {
        }
    }
}
