/*
 * Holds the constant texts of the CPlus export and import. They cover DataView sort and filter
 * expressions with composite-format slots, a column name and an error message. They also cover an
 * XSLT extension namespace, query texts passed to the database layer and a path pattern.
 */
namespace Elredor.DTS.CPlus.Resources
{
    /// <summary>
    /// Textos del conector de ContaPlus (su .resx no está en el árbol). Los filtros y columnas sobre los datos de
    /// NavegaDoc se deducen de su uso; las consultas a las tablas de ContaPlus, el nombre de su herramienta y la ruta
    /// de sus datos se han perdido y quedan como marcadores con el nombre de la clave.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Despite its name, the value is a DataView sort expression that orders rows by
        /// CODIGO_NAVEGADOC, highest first.
        /// </summary>
        internal const string CPlusExportBR_AccountTable_CODIGO_NAVEGADOCColumn = "CODIGO_NAVEGADOC DESC";
        /// <summary>
        /// Prefix filter: with {0} = "43" it becomes CODIGO_NAVEGADOC LIKE '43%', keeping every
        /// code that starts with 43.
        /// </summary>
        internal const string CPlusExportBR_AccountTable_CODIGO_NAVEGADOCColumn_RowFilter = "CODIGO_NAVEGADOC LIKE '{0}%'";
        internal const string CPlusExportBR_AccountTable_NameColumn = "TITULO";
        internal const string CPlusExportBR_DataNavegadoc_SelectItemWithCode = "CODIGO_NAVEGADOC = '{0}'";
        /// <summary>
        /// Two slots for two state values; a row matches when IDESTADOREGISTRO equals either one.
        /// </summary>
        internal const string CPlusExportBR_DataNavegadoc_SelectItemWithType = "IDESTADOREGISTRO = '{0}' OR IDESTADOREGISTRO = '{1}'";
        /// <summary>
        /// Values in these filters go inside single quotes, so a quote within a value has to be
        /// doubled for the expression to parse.
        /// </summary>
        internal const string CPlusExportBR_DataNavegadoc_WhereAccountCode = "CTAPUNTE = '{0}'";
        internal const string CPlusExportBR_DataNavegadoc_WhereCounterAccountCode = "COSCONTRA = '{0}'";
        internal const string CPlusExportBR_DataNavegadoc_WhereEntryID = "NUMASIENTO = '{0}'";
        /// <summary>
        /// Used as a pair with Finalizar: prefix, then code, then the closing quote, so code 57
        /// gives CODIGO_NAVEGADOC = '57'.
        /// </summary>
        internal const string CPlusExportBR_Queries_WhereCUENTADOCNAVEGADOC = "CODIGO_NAVEGADOC = '";
        internal const string CPlusExportBR_Queries_Finalizar = "'";
        internal const string CPlusExportBR_Errors_AccountCodeQueryFailed = "No se ha podido consultar el código de cuenta en ContaPlus.";
        /// <summary>
        /// Namespace URI under which an XSLT extension object is made available; a stylesheet must
        /// bind a prefix to this same URI to call it.
        /// </summary>
        internal const string CPlusExportBR_XSLT_ExtensionObject = "urn:CustomDate";

        internal const string CPlusExportBR_Queries_AccountCodesWithFilter_CodeColumtFilter = "#CPlusExportBR_Queries_AccountCodesWithFilter_CodeColumtFilter";
        internal const string CPlusExportBR_Queries_AccountsWhitoutCustomerAccount = "#CPlusExportBR_Queries_AccountsWhitoutCustomerAccount";
        internal const string CPlusExportBR_Queries_AssetsWithoutCustomerAccount = "#CPlusExportBR_Queries_AssetsWithoutCustomerAccount";
        internal const string CPlusExportBR_Queries_CountAccountsWithCode = "#CPlusExportBR_Queries_CountAccountsWithCode";
        internal const string CPlusExportBR_Queries_CountAccountsWithCodeAndNif = "#CPlusExportBR_Queries_CountAccountsWithCodeAndNif";
        internal const string CPlusExportBR_Queries_DefinitiveExpediente = "#CPlusExportBR_Queries_DefinitiveExpediente";
        internal const string CPlusExportBR_Queries_DraftExpediente = "#CPlusExportBR_Queries_DraftExpediente";
        internal const string CPlusExportBR_Queries_EmptyNifCondition = "#CPlusExportBR_Queries_EmptyNifCondition";
        internal const string CPlusExportBR_Queries_EntryTableInsert = "#CPlusExportBR_Queries_EntryTableInsert";
        internal const string CPlusExportBR_Queries_GetAccountCodesWithFilter = "#CPlusExportBR_Queries_GetAccountCodesWithFilter";
        internal const string CPlusExportBR_Queries_GetLastAccountCodeFromPlan = "#CPlusExportBR_Queries_GetLastAccountCodeFromPlan";
        internal const string CPlusExportBR_Queries_NifCondition = "#CPlusExportBR_Queries_NifCondition";
        internal const string CPlusExportBR_Queries_WhereCondition = "#CPlusExportBR_Queries_WhereCondition";
        /// <summary>
        /// CPlusImportBR passes these two texts to Neutral_BBDD.consulta to fill its Companies and
        /// Periods tables.
        /// </summary>
        internal const string CPlusImportBR_Queries_Companies = "#CPlusImportBR_Queries_Companies";
        internal const string CPlusImportBR_Queries_Periods = "#CPlusImportBR_Queries_Periods";
        internal const string CPlusExportBR_Tool_ArgumentsPrefix = "#CPlusExportBR_Tool_ArgumentsPrefix";
        internal const string CPlusExportBR_Tool_ExecutableName = "#CPlusExportBR_Tool_ExecutableName";
        /// <summary>
        /// Joins two parts with a backslash: ("base", "sub") gives base\sub.
        /// </summary>
        internal const string General_DtsParameters_CPlusDbPath = "{0}\\{1}";
    }
}
