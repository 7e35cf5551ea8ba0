using System;
using System.Windows.Forms;
using Elredor.ContamaticaUtils;

namespace Elredor.IUContamatica
{
    /// <summary>
    /// The validation of the edited document after a change (SemanticDocumentEditor.ValidationChange).
    /// </summary>
    public class ChangeValidationArgs : EventArgs
    {
        public ValidationResult Validation;
    }

    /// <summary>
    /// The invoice control that got the focus, with its field name and tax group row
    /// (SemanticDocumentEditor.FocusInvoiceControl).
    /// </summary>
    public class FocusInvoiceControlArgs : EventArgs
    {
        public Control InvoiceControl;
        public bool IsTaxGroupControl;
        public string Name;
        public int RowNum;
    }
}
