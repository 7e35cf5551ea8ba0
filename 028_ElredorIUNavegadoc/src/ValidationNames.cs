/*
 * Collects the column names, filter attribute names and Multilenguaje keys used by the validation
 * box, plus the accounting entry status enumeration. Several STR constants are aliases for the
 * same AccountingExpertBR field, so two names can denote one column. The remaining STR values are
 * literal strings, most of them equal to their own constant name. Every member is a compile-time
 * constant except DATETIME_MINVALUE, which is built at run time from DateTime.MinValue in the
 * current culture's format.
 */
using System;
using Elredor.NavegaDoc.BusinessRules;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Columnas de las tablas de documentos y de asientos del buzón de validación (las de
    /// AccountingExpertBR cuando existen; las demás con su propio nombre) y atributos del ejercicio
    /// del filtro.
    /// </summary>
    internal static class STR
    {
        /// <summary>
        /// Dt_guid and Dt_DocGuid both resolve to the document id field, so code using either one
        /// reads the same column.
        /// </summary>
        public const string Dt_guid = AccountingExpertBR.ID_DOCUMENTO_FIELD;
        public const string Dt_DocGuid = AccountingExpertBR.ID_DOCUMENTO_FIELD;
        /// <summary>
        /// DT_CU_NUMASIE and Dt_IdForTree both resolve to the entry number field.
        /// </summary>
        public const string DT_CU_NUMASIE = AccountingExpertBR.NUMERO_ASIENTO_FIELD;
        public const string Dt_IdForTree = AccountingExpertBR.NUMERO_ASIENTO_FIELD;
        /// <summary>
        /// DT_CU_FECHA and Dt_clDate both resolve to the entry date field.
        /// </summary>
        public const string DT_CU_FECHA = AccountingExpertBR.FECHA_ASIENTO_FIELD;
        public const string Dt_clDate = AccountingExpertBR.FECHA_ASIENTO_FIELD;
        /// <summary>
        /// The debit and credit amounts come from two separate AccountingExpertBR fields.
        /// </summary>
        public const string Dt_rAMountDebe = AccountingExpertBR.AMOUNT_DEBIT_FIELD;
        public const string Dt_rAMountHaber = AccountingExpertBR.AMOUNT_CREDIT_FIELD;
        public const string Dt_rcAccountingEntryStatus = AccountingExpertBR.ESTADO_REGISTRO_FIELD;
        public const string Dt_DocumentVerification = AccountingExpertBR.ASIENTO_VALIDADO_FIELD;
        /// <summary>
        /// This is a literal column name that is not taken from AccountingExpertBR, and its value
        /// differs from the constant's name.
        /// </summary>
        public const string Dt_labelPersonalizadoNodo = "COD_SUBCTA";
        /// <summary>
        /// This value comes from CompanyPeriodBR rather than AccountingExpertBR, and names the
        /// company database column.
        /// </summary>
        public const string d_bob = CompanyPeriodBR.COMPANY_BD_COL_ID;
        /// <summary>
        /// From here to the end of STR, each value is the same text as its constant name.
        /// </summary>
        public const string Dt_aCloseYear = "Dt_aCloseYear";
        public const string Dt_aDCBase = "Dt_aDCBase";
        public const string Dt_aDCIrpf = "Dt_aDCIrpf";
        public const string Dt_aDCTipo = "Dt_aDCTipo";
        public const string Dt_clCodigoOperacion = "Dt_clCodigoOperacion";
        public const string Dt_clFiscalDocumentType = "Dt_clFiscalDocumentType";
        public const string Dt_clIdentificadorPeriodo = "Dt_clIdentificadorPeriodo";
        public const string Dt_clSerie = "Dt_clSerie";
        public const string Dt_DocumentFlow = "Dt_DocumentFlow";
        public const string Dt_DocumentMetadataState = "Dt_DocumentMetadataState";
        public const string Dt_nMF_Direccion = "Dt_nMF_Direccion";
        public const string Dt_nMF_NIF = "Dt_nMF_NIF";
        public const string Dt_nMF_NifYDescrip = "Dt_nMF_NifYDescrip";
        public const string Dt_nMF_Nombre = "Dt_nMF_Nombre";
        public const string DT_rAMount = "DT_rAMount";
        public const string Dt_rcVoluntaryDate = "Dt_rcVoluntaryDate";
        public const string Dt_rcVoluntaryNumber = "Dt_rcVoluntaryNumber";
        public const string Dt_tRetentionRate = "Dt_tRetentionRate";
        public const string Dt_tTaxesRate = "Dt_tTaxesRate";
        public const string d_InstanceId = "d_InstanceId";
        /// <summary>Texto de la fecha de un grupo de asientos sin fecha real.</summary>
        public static readonly string DATETIME_MINVALUE = DateTime.MinValue.ToString();
        /// <summary>Prefijo de la etiqueta de fecha de un grupo de asientos.</summary>
        public const string Dt_NodeDateLabel = "";
    }

    /// <summary>Claves de Multilenguaje del buzón de validación.</summary>
    internal static class MultilanguageConstants
    {
        /// <summary>
        /// Each key's value is the same text as its constant name, so changing a value changes
        /// which text is looked up.
        /// </summary>
        public const string ACCOUNTING_EXPORTING = "ACCOUNTING_EXPORTING";
        public const string COLPNLDOCUMENTS_TITLE = "COLPNLDOCUMENTS_TITLE";
        public const string DOCUMENTS_EXPORTING = "DOCUMENTS_EXPORTING";
        public const string DOCUMENTS_RENUMERATING = "DOCUMENTS_RENUMERATING";
        public const string DOING_VERIFICATION = "DOING_VERIFICATION";
        public const string EDOC_STATE_REJECTED_TOOLTIP = "EDOC_STATE_REJECTED_TOOLTIP";
        public const string EDOC_STATE_VERIFIED_TOOLTIP = "EDOC_STATE_VERIFIED_TOOLTIP";
        public const string EMISSION_RECEIVED = "EMISSION_RECEIVED";
        public const string ERROR = "ERROR";
        /// <summary>
        /// The values are spelled exactly as the constant names, including CONROL2 and OK2. A
        /// lookup only finds its text if the stored key has that same spelling.
        /// </summary>
        public const string ERROR_ACCOUNTING_CONROL2 = "ERROR_ACCOUNTING_CONROL2";
        public const string ERROR_ACCOUNTING_KO = "ERROR_ACCOUNTING_KO";
        public const string ERROR_ACCOUNTING_OK2 = "ERROR_ACCOUNTING_OK2";
        public const string FILE_PROCESSING = "FILE_PROCESSING";
        public const string MESSAGE_UPDATING_DATA = "MESSAGE_UPDATING_DATA";
        public const string MULTICHECK_RESULT_PROCESS = "MULTICHECK_RESULT_PROCESS";
        public const string NO_DOCS_TO_EXPORT = "NO_DOCS_TO_EXPORT";
        public const string NO_INFORMATION_EXPORT = "NO_INFORMATION_EXPORT";
        public const string QDOCS = "QDOCS";
        public const string RECALCULATE_ENTRIES = "RECALCULATE_ENTRIES";
        public const string RECALCULATING_ENTRIES = "RECALCULATING_ENTRIES";
        public const string REFRESH = "REFRESH";
        public const string REGISTERED_ACCOUNTING_ENTRIES = "REGISTERED_ACCOUNTING_ENTRIES";
        public const string RENUMERATE_DOCUMENTS = "RENUMERATE_DOCUMENTS";
        public const string STATUS_UNKNOWN_DATA = "STATUS_UNKNOWN_DATA";
        public const string VERIFY_DOCUMENTS = "VERIFY_DOCUMENTS";
        public const string VISIBLE_DOUBLE_VERIFICATION_MESSAGE = "VISIBLE_DOUBLE_VERIFICATION_MESSAGE";
        public const string WARNING = "WARNING";
        public const string YOU_DIDNT_SELECT_RECALCULATE = "YOU_DIDNT_SELECT_RECALCULATE";
        public const string YOU_DIDNT_SELECT_RENUMERATE = "YOU_DIDNT_SELECT_RENUMERATE";
    }

    /// <summary>Estado del asiento de un documento (iconos de la columna de estado contable).</summary>
    public enum AccountingEntryStatus
    {
        /// <summary>
        /// OK is fixed at 1, so the following members take 2, 3 and 4 in order. No member has the
        /// value 0, so default(AccountingEntryStatus) matches none of them.
        /// </summary>
        OK = 1,
        OK_SUPEROR_UMBRAL,
        KO,
        ERROR_SEMANTICO
    }
}
