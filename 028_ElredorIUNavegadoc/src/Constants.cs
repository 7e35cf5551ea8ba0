using Elredor.NavegaDoc.Data;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Nombres que el clasificador usa al enviar documentos a Contamatica.
    /// </summary>
    internal static class Constants
    {
        /// <summary>Validación que se pide cuando no la elige el usuario (la misma que aplica ContamaticaBR por omisión).</summary>
        public static readonly string INVOICE_VALIDATION = NavegaDocEnums.ValidationType.Automatica.ToString();

        /// <summary>Atributo del tipo de clasificación en los datos del ejercicio del filtro.</summary>
        public const string TAG_CLASIFICATION_TYPE = "CLASIFICATION_TYPE";

        /// <summary>Atributo del ejercicio que recibe ComprobarSaldoECA (su identificador, como en BoxContamaticaProcessing).</summary>
        public const string TAG_DOC_FECHAFACTURA = "ID";
    }

    /// <summary>Raíz del XML de documentos seleccionados de los buzones Contamatica.</summary>
    internal static class Contamatica
    {
        public const string C_XML_ROOT = "Documents";
    }
}
