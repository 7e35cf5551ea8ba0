using Elredor.ContamaticaUtils;

namespace Elredor.IUContamatica
{
    public partial class SemanticDocumentClientEditor
    {
        /// <summary>
        /// Key of InvoiceAccountingValidator's suggestion that holds the third party's entity row.
        /// </summary>
        private const string ThirdParty_Row = Starts.CIFNIFTERCERO;
    }
}
