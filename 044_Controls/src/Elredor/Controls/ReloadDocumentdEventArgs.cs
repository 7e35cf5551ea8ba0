using System;
using System.Xml.Linq;

namespace Elredor.Controls
{
    /// <summary>
    /// Argumentos del evento de recarga de un documento.
    /// </summary>
    public class ReloadDocumentdEventArgs : EventArgs
    {
        /// <summary>
        /// Guid of the document to reload, paired with its XML element below.
        /// </summary>
        public string guid_document;
        public XElement document;

        public ReloadDocumentdEventArgs()
        {
        }
    }
}
