/*
 * Gathers the string names the business rules share: filter tags, stored document fields, table
 * and column names of the export and validation data, task-list XML names and the columns added to
 * the document list. Several constants are built from DocumentWraper constants, so they keep the
 * repository's own tag names. VALIDACIONES only fixes its own data set name.
 */
using System.Data;
using Elredor.NavegaDoc.Data;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>Extra values a business rule stores on a document (ClassifierBR) and the filter fields it queries.</summary>
    public static class AppTagsField
    {
        public const string DUPLICATEST_DISPLAY_NAME_USER_ID = "DuplicatedDisplayNameUserId";
        public const string NUM_REFERENCE = "NumReference";
        public const string ORIGINAL_TERCERO_PARTYVATID = "OriginalTerceroPartyVatId";
        public const string ORIGINAL_TERCERO_NAME = "OriginalTerceroName";
        public const string ORIGINAL_TITULAR_PARTYVATID = "OriginalTitularPartyVatId";
        public const string ORIGINAL_TITULAR_NAME = "OriginalTitularName";
        /// <summary>
        /// Both names join a section, such as General or CabinetData, and a field inside it with
        /// '$'; the text must match the stored field exactly.
        /// </summary>
        public const string USER_ID = "General$UserId";
        public const string STATUS = "CabinetData$AccountingStatus";
        public const string STAT = "string";
        public const string NOT_ASSIGNED = "NOT_ASSIGNED";
    }

    /// <summary>Element and attribute names of the filters the screens hand to the business rules.</summary>
    public static class FiltersTags
    {
        /// <summary>
        /// Equals the NAME alias that SQL_PERIODS gives the period description, and VAT equals its
        /// company NIF alias, so the same text names the filter key and the period-row column.
        /// </summary>
        public const string PERIOD = "NAME";
        public const string VAT = "VAT";
        /// <summary>
        /// A const taken from DocumentWraper is copied into this assembly at build time; if
        /// DocumentWraper sits in another assembly and its value changes, these keep the old text
        /// until rebuilt.
        /// </summary>
        public const string FILTER = DocumentWraper.XN_QUERY_REQUEST;
        public const string DOCUMENTTAGS = DocumentWraper.XN_QUERY;
        public const string STRING = "string";
        public const string AND_FILTERTAGS = DocumentWraper.XS_BOX;
        /// <summary>
        /// A literal XML fragment rather than a tag name; its escaped quotes must stay so the
        /// element remains well-formed.
        /// </summary>
        public const string EXPAND_DOCUMENTTAGS = "<Action name=\"CabinetData\" action=\"select\"/>";
        public const string RESPONSE_RPC = "response";
    }

    /// <summary>Names of the tables in the DTS export result and in the validation context (ContamaticaBR).</summary>
    public static class DataTableName
    {
        public const string ENTIDAD = "ENTIDAD";
        public const string NAVEGADOC_RESULT = "NAVEGADOC_RESULT";
        public const string C_ASIENTOS = "C_ASIENTOS";
        public const string L_CONTAMATICAEXPORT = "L_CONTAMATICAEXPORT";
        public const string L_CONTAMATICAEXPORTASIENTO = "L_CONTAMATICAEXPORTASIENTO";
        public const string ERRORS = "ERRORS";
        public const string LOG = "LOG";
        public const string C_ID_ASIENTO = "ID_ASIENTO";
        public const string C_ID_APUNTE = "ID_APUNTE";
        /// <summary>
        /// Header names run 1 to 4 unpadded while entry names are two-digit, so a name built from
        /// an index pads only the latter: entry field 5 is APUNTE_CAMPO_05, header field 1 is
        /// CAB_CAMPO_1.
        /// </summary>
        public const string C_CAB_CAMPO_1 = "CAB_CAMPO_1";
        public const string C_CAB_CAMPO_2 = "CAB_CAMPO_2";
        public const string C_CAB_CAMPO_3 = "CAB_CAMPO_3";
        public const string C_CAB_CAMPO_4 = "CAB_CAMPO_4";
        public const string C_APUNTE_CAMPO_01 = "APUNTE_CAMPO_01";
        public const string C_APUNTE_CAMPO_02 = "APUNTE_CAMPO_02";
        public const string C_APUNTE_CAMPO_03 = "APUNTE_CAMPO_03";
        public const string C_APUNTE_CAMPO_04 = "APUNTE_CAMPO_04";
        public const string C_APUNTE_CAMPO_05 = "APUNTE_CAMPO_05";
        public const string C_APUNTE_CAMPO_06 = "APUNTE_CAMPO_06";
        public const string C_APUNTE_CAMPO_07 = "APUNTE_CAMPO_07";
        public const string C_APUNTE_CAMPO_08 = "APUNTE_CAMPO_08";
        public const string C_APUNTE_CAMPO_09 = "APUNTE_CAMPO_09";
        public const string C_APUNTE_CAMPO_10 = "APUNTE_CAMPO_10";
        public const string C_APUNTE_CAMPO_11 = "APUNTE_CAMPO_11";
        public const string C_APUNTE_CAMPO_12 = "APUNTE_CAMPO_12";
        public const string C_APUNTE_CAMPO_13 = "APUNTE_CAMPO_13";
        public const string C_APUNTE_CAMPO_14 = "APUNTE_CAMPO_14";
    }

    public static class DataSetName
    {
        public const string ContextDelEjercicio = "ContextDelEjercicio";
    }

    /// <summary>Names in the DTS export result and in the task list sent with an OCR batch (ContamaticaBR).</summary>
    public static class FactuSECExportationWraper
    {
        public const string EFFDOCID_NODE_NAME = "EFFDOCID";
        public const string LOG_TYPE_NODE_NAME = "TYPE";
        public const string SUCCESS_ATRIBUTE = "SUCCESS";
        public const string ERROR_ATRIBUTE_TYPE = "ERROR";
        public const string ERROR_FATAL = "FATAL";
        public const string SIP_LOG = "SIP_LOG";
        /// <summary>
        /// XN_ names are element names and the XD_ names ending in _ATT are attribute names; all
        /// are matched case-sensitively.
        /// </summary>
        public const string XN_TASK_LIST = "tasks";
        public const string XN_TASK = "task";
        public const string XN_FILE = "file";
        public const string XD_VALIDATION_SCHEMA_ATT = "validation";
        public const string XD_ENTITIES_DOCUMENT = "entities";
        public const string XD_TASK_GUID_ATT = "guid";
        public const string XD_NAME_ATT = "name";
        public const string XD_TASK_TYPE_ATT = "type";
    }

    /// <summary>Columns ContamaticaBR adds to the document list it hands to the validation screen.</summary>
    public class InvoiceDocListDataTable : DataTable
    {
        public const string METADATA_STATE_COLUMN_INT = "METADATA_STATE";
        public const string ACCOUNTING_ID_COLUMN = "ACCOUNTING_ID";
        public const string VERIFIED_STATE_COLUMN_INT = "VERIFIED_STATE";
        public const string VERIFIED_STATE_DESCRIPTION = "Verified";
        public const string DOCUMENT_METADATA_COLUMN = "Metadata";
    }

    /// <summary>Paths in a repository query result and in the accounting metadata (ExportFiscalBR).</summary>
    public static class TagResources
    {
        /// <summary>
        /// The leading // selects every repository element at any depth of the result, not only
        /// direct children.
        /// </summary>
        public const string xTreeDocumentNode = "//" + DocumentWraper.XP_REPOSITORY_ELEMENT;
        public const string xTIpoComprobante = "Type";
        public const string DocumentoGUID = DocumentWraper.XP_ELEMENT_REPOSITORY_GUID;
    }

    public static class DataNames
    {
        /// <summary>
        /// Matches the YEAR alias SQL_PERIODS gives p.Anyo, so period rows expose the year under
        /// this name.
        /// </summary>
        public const string PeriodataYearEjercicio = "YEAR";
    }

    /// <summary>Element names of the documents the recycle bin gives back (RecycleBinBR).</summary>
    public static class NavegaDocConstants
    {
        public const string keyTagHDDOCUMENTO = DocumentWraper.XN_DOCUMENT;
        public const string keyTagGUID = DocumentWraper.XN_DOCUMENT + "/Guid";
    }

    /// <summary>The validations data set: ContamaticaBR writes its (empty) schema into the period's context.</summary>
    public class VALIDACIONES : DataSet
    {
        public VALIDACIONES()
        {
            // Inside this class the name resolves to the inherited DataSet.DataSetName property,
            // not the static class DataSetName of this namespace, so this sets the set's name,
            // which WriteXml uses as the root element.
            DataSetName = "VALIDACIONES";
        }
    }
}
