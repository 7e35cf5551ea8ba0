/*
 * Gets and sets values in a document's XML by element path, and builds the pieces of repository
 * query XML. Every value getter goes through Get, which selects the first element matching an
 * XPath and returns its text or an empty string. Setters go through Set, which walks the same path
 * one name at a time, creating each missing element, and returns false only for a null document.
 * Enum states are written as member names and read back by Parse, which falls back to a default
 * for each state. Pages are addressed by 1-based position under Pages.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>
    /// Reads and writes the parts of a document's XML, as the repository stores it:
    /// &lt;Document&gt; with Guid, Type, Date, Number, Company(Name/VatId), Period(Name), Description,
    /// UserId, ImportOrder, Cabinet, AccountingMaster, CreationDate; CabinetData with the states
    /// and the accounting entries; Titular and Tercero parties (VatId, Name); Pages/Page with Guid,
    /// Image and OCR (the recognized metadata of that page). The query constants build the
    /// repository's query XML (Query, Filter, Exp, Index, Value) and read its result rows.
    /// </summary>
    public static class DocumentWraper
    {
        #region Document XML names

        public const string XN_DOCUMENT = "Document";
        public const string XN_PAGES = "Pages";
        public const string XN_PAGE = "Page";
        public const string XN_OCR = "OCR";
        public const string XN_CABINETDATA = "CabinetData";

        // Paths inside a document; the CabinetData ones are also the cabinet keys the repository
        // helper updates (UpdateDocumentAndCabinet).
        public const string XP_CABINETDATA_CONTAMATICA = "CabinetData/Contamatica";
        public const string XP_CABINETDATA_METADATA = "CabinetData/Metadata";
        /// <summary>
        /// Equal to XP_CABINETDATA_METADATA, so either name reads and writes the same element.
        /// </summary>
        public const string XP_CABINETDATA_METADATA_LABEL = XP_CABINETDATA_METADATA;
        public const string XP_CABINETDATA_EXPORT_STATE = "CabinetData/ExportState";
        public const string XP_CABINETDATA_DOCUMENT_VERIFIED = "CabinetData/Verified";
        public const string XP_CABINETDATA_ACTUALIZACION = "CabinetData/ImportState";
        public const string XD_CABINET_CONTAMATICA_LABEL = XP_CABINETDATA_CONTAMATICA;
        public const string XS_CONTAMATICA_METADATA_LABEL = "Metadata";
        public const string XP_DOCUMENT_PDF = "Pages/Page/OCR";
        /// <summary>
        /// Selects the children of every page's OCR element; a single-element select takes the
        /// first in document order.
        /// </summary>
        public const string XP_OCR_DOCUMENT = "Pages/Page/OCR/*";
        public const string XP_ELEMENT_CASE = XP_OCR_DOCUMENT;
        public const string XP_FISCAL_INVOICEDATE = "Date";
        public const string XP_FISCAL_EXTERNALID = "Number";
        public const string XP_INVOICECONTEXT_IDPERIODO = "Period";

        #endregion

        #region Query XML

        // A request is a repository query: the Filter's expressions are ANDed; a box groups
        // expressions with AND (XS_BOX) or OR (XS_BOX_OR).
        public const string XN_QUERY_REQUEST = "Query";
        /// <summary>
        /// A Filter holds Exp elements; CreateExpression builds one as XML, and the XS_ strings are
        /// the same shape written as text.
        /// </summary>
        public const string XN_QUERY = "Filter";
        public const string XN_EXPRESSION = "Exp";
        public const string XN_EMPTY_FILTER = "EmptyFilter";
        public const string XN_START_WITH_EMPTY_TAG = "Empty";
        public const string XS_BOX = "<Exp type=\"and\"/>";
        public const string XS_BOX_OR = "<Exp type=\"or\"/>";
        /// <summary>
        /// Excludes results whose indexed type is Company.
        /// </summary>
        public const string XS_DOCUMENT_EXPRESSION = "<Exp type=\"notequal\"><Index>General$Type</Index><Value>Company</Value></Exp>";
        /// <summary>
        /// The {0} placeholder takes the compared value, in String.Format style;
        /// CabinetData$Contamatica is the index CreateExpression yields for
        /// XP_CABINETDATA_CONTAMATICA with the label Contamatica.
        /// </summary>
        public const string XS_CONTAMATICA_STATUS_EQUAL = "<Exp type=\"equal\"><Index>CabinetData$Contamatica</Index><Value>{0}</Value></Exp>";
        public const string XS_TYPES_IN = "<Exp type=\"equal\"><Index>General$Type</Index><Value>{0}</Value></Exp>";
        public const string XS_DOCUMENT_PROCESSED_EQUAL = "<Exp type=\"equal\"><Index>CabinetData$ExportState</Index><Value>{0}</Value></Exp>";
        public const string XS_VERIFIED_EXPORT_STATE_EQUAL = "<Exp type=\"equal\"><Index>CabinetData$Verified</Index><Value>{0}</Value></Exp>";
        public const string XD_NOT_NULL_ENTRY = "<Exp type=\"notequal\"><Index>CabinetData$Metadata</Index><Value></Value></Exp>";
        public const string XD_IN_ENTRY_CONTAMATICA_OK = "<Exp type=\"equal\"><Index>CabinetData$Metadata</Index><Value>OK</Value></Exp>";

        // Actions ask for the parts of each document the result carries.
        public const string XN_ACTION = "Action";
        public const string XD_ACTION_ATT = "action";
        public const string XD_ACTION_SELECT = "select";
        /// <summary>
        /// Finds an Action child named Guid, such as the one GetGuidAction builds.
        /// </summary>
        public const string XP_SELECT_GUID_ACTION = "Action[@name='Guid']";

        // Result rows of a query (one Row per document, its id in ID_DOC).
        public const string XP_REPOSITORY_ELEMENT = "Row";
        public const string XP_ELEMENT_REPOSITORY_GUID = "ID_DOC";
        public const string XP_ELEMENT_GUID_VALUE = XP_ELEMENT_REPOSITORY_GUID;
        public const string XP_REPOSITORY_ELEMENT_GUID_VALUE = "Row/ID_DOC";
        /// <summary>
        /// This descendant form matches ID_DOC at any depth, unlike Row/ID_DOC, which needs it
        /// directly under a Row.
        /// </summary>
        public const string XP_REPOSITORY_GUID_VALUE = "//ID_DOC";

        public enum CompareOperator { EQUAL, NOTEQUAL, GREATER, LESSER, LIKE }

        /// <summary>
        /// An expression comparing a cabinet value, named by its path and label, with a value.
        /// </summary>
        public static XElement CreateExpression(CompareOperator compare_operator, string path, string label, string value)
        {
            // Only the part before the first slash becomes the index prefix: the path
            // CabinetData/ExportState with the label ExportState gives CabinetData$ExportState; a
            // path without a slash is used whole.
            string index = path.Contains("/") ? path.Substring(0, path.IndexOf('/')) : path;
            // The operator name is lower-cased for the type attribute, so NOTEQUAL becomes
            // notequal, as in the XS_ templates.
            return new XElement(XN_EXPRESSION, new XAttribute("type", compare_operator.ToString().ToLower()),
                new XElement("Index", index + "$" + label),
                new XElement("Value", value));
        }

        public static XElement GetGuidAction()
        {
            // Unlike the other actions, its action attribute is an empty string rather than
            // select.
            return new XElement(XN_ACTION, new XAttribute("name", "Guid"), new XAttribute(XD_ACTION_ATT, String.Empty));
        }

        public static XElement GetCabinetDataAction()
        {
            // Asks for the CabinetData part of each document, which holds the states that the
            // Cabinet states methods read.
            return new XElement(XN_ACTION, new XAttribute("name", XN_CABINETDATA), new XAttribute(XD_ACTION_ATT, XD_ACTION_SELECT));
        }

        public static XElement GetDocumentMetadataAction()
        {
            return new XElement(XN_ACTION, new XAttribute("name", "Metadata"), new XAttribute(XD_ACTION_ATT, XD_ACTION_SELECT));
        }

        #endregion

        #region Creation

        public static XElement CreateEmptyDocument()
        {
            // A skeleton with one blank page (Guid, Image, OCR), so page 1 and its OCR exist from
            // the start; CreateDocument instead starts with no pages.
            return new XElement(XN_DOCUMENT,
                new XElement("Guid"), new XElement("Type"), new XElement("Date"), new XElement("Number"),
                new XElement("Company"), new XElement("Period"), new XElement("Description"),
                new XElement(XN_CABINETDATA),
                new XElement(XN_PAGES, new XElement(XN_PAGE, new XElement("Guid"), new XElement("Image"), new XElement(XN_OCR))));
        }

        public static XElement CreateDocument(DocumentEnums.Type type, string document_id, string cabinet_guid, string guid_accounting_master, string user_id, int import_order, string description, DateTime creation_date)
        {
            // ImportOrder is an int, which XElement writes in invariant form; CreationDate uses
            // the sortable pattern yyyy-MM-ddTHH:mm:ss, independent of the current culture. Pages
            // stays empty until AddPage adds pages.
            XElement document = new XElement(XN_DOCUMENT,
                new XElement("Guid", document_id),
                new XElement("Type", type.ToString()),
                new XElement("Date"),
                new XElement("Number"),
                new XElement("Company"),
                new XElement("Period"),
                new XElement("Description", description),
                new XElement("UserId", user_id),
                new XElement("ImportOrder", import_order),
                new XElement("Cabinet", cabinet_guid),
                new XElement("AccountingMaster", guid_accounting_master),
                new XElement("CreationDate", creation_date.ToString("s", CultureInfo.InvariantCulture)),
                new XElement(XN_CABINETDATA),
                new XElement(XN_PAGES));
            return document;
        }

        /// <summary>
        /// Takes the document out of its company and period.
        /// </summary>
        public static void ClearMasters(XElement document)
        {
            // Set creates any of these that are missing, so afterwards all five exist and are
            // empty.
            foreach (string name in new string[] { "Company", "CompanyName", "CompanyVatId", "Period", "PeriodName" })
                Set(document, name, String.Empty);
        }

        #endregion

        #region Values

        public static string GetGuid(XElement document) { return Get(document, "Guid"); }
        public static void SetGuid(XElement document, string guid) { Set(document, "Guid", guid); }

        /// <summary>
        /// The id of a query result element (ID_DOC) or, for a single value element, its text.
        /// </summary>
        public static string GetIdDoc(XElement element)
        {
            XElement id = element.Element(XP_ELEMENT_REPOSITORY_GUID);
            // Leading and trailing whitespace is trimmed in both cases, so a Row whose ID_DOC is "
            // 12 " gives "12".
            return (id ?? element).Value.Trim();
        }

        /// <summary>
        /// An empty or unknown Type reads as UNDEFINED_TYPE; because the name is what is stored,
        /// renaming a member makes documents written with the old name read as UNDEFINED_TYPE.
        /// </summary>
        public static DocumentEnums.Type GetType(XElement document) { return Parse(Get(document, "Type"), DocumentEnums.Type.UNDEFINED_TYPE); }
        public static bool SetType(XElement document, DocumentEnums.Type type) { return Set(document, "Type", type.ToString()); }

        /// <summary>
        /// DateTime.MinValue when the document has no date or it is not one.
        /// </summary>
        public static DateTime GetDocumentDate(XElement document)
        {
            DateTime date;
            // DateTime.TryParse uses the current culture, so the same Date text can parse
            // differently, or not at all, under another culture.
            return DateTime.TryParse(Get(document, "Date"), out date) ? date : DateTime.MinValue;
        }
        public static bool SetDocumentDate(XElement document, string date) { return Set(document, "Date", date); }

        public static string GetNumReference(XElement document) { return Get(document, "Number"); }
        public static bool SetNumReference(XElement document, string number) { return Set(document, "Number", number); }

        public static string GetDescription(XElement document) { return Get(document, "Description"); }
        public static bool SetDescription(XElement document, string description) { return Set(document, "Description", description); }

        public static string GetGUIDCompany(XElement document) { return Get(document, "Company"); }
        public static bool SetCompanyGUID(XElement document, string guid) { return Set(document, "Company", guid); }
        public static string GetCompanyName(XElement document) { return Get(document, "CompanyName"); }
        public static bool SetCompanyName(XElement document, string name) { return Set(document, "CompanyName", name); }
        public static string GetCompanyVatId(XElement document) { return Get(document, "CompanyVatId"); }
        public static bool SetCompanyVatId(XElement document, string vat_id) { return Set(document, "CompanyVatId", vat_id); }

        public static string GetPeriod(XElement document) { return Get(document, "Period"); }
        /// <summary>
        /// Reads the same element as GetPeriod; the period's display name is kept separately in
        /// PeriodName.
        /// </summary>
        public static string GetGUIDPeriod(XElement document) { return Get(document, "Period"); }
        public static bool SetPeriod(XElement document, string period) { return Set(document, "Period", period); }
        public static string GetPeriodName(XElement document) { return Get(document, "PeriodName"); }
        public static bool SetPeriodName(XElement document, string name) { return Set(document, "PeriodName", name); }

        public static bool SetUserId(XElement document, string user_id) { return Set(document, "UserId", user_id); }

        public static int GetImportOrder(XElement document)
        {
            int order;
            // A missing or non-integer ImportOrder reads as 0.
            return Int32.TryParse(Get(document, "ImportOrder"), out order) ? order : 0;
        }
        public static bool SetImportOrder(XElement document, int order) { return Set(document, "ImportOrder", order.ToString()); }

        /// <summary>
        /// Party values are nested elements under Titular; Set creates Titular itself when the
        /// document lacks it.
        /// </summary>
        public static string GetTitularPartyVatId(XElement document) { return Get(document, "Titular/VatId"); }
        public static string GetTitularPartyName(XElement document) { return Get(document, "Titular/Name"); }
        public static void SetTitularParty(XElement document, string vat_id, string name)
        {
            Set(document, "Titular/VatId", vat_id);
            Set(document, "Titular/Name", name);
        }

        public static string GetTerceroPartyVatId(XElement document) { return Get(document, "Tercero/VatId"); }
        public static string GetTerceroPartyName(XElement document) { return Get(document, "Tercero/Name"); }
        public static void SetTerceroParty(XElement document, string vat_id, string name)
        {
            Set(document, "Tercero/VatId", vat_id);
            Set(document, "Tercero/Name", name);
        }

        #endregion

        #region Cabinet states

        /// <summary>
        /// A missing or unknown status reads as NOT_ASSIGNED, not as Accounted, the first named
        /// value.
        /// </summary>
        public static DocumentEnums.AccountingStatus GetAccountingStatus(XElement document) { return Parse(Get(document, "CabinetData/AccountingStatus"), DocumentEnums.AccountingStatus.NOT_ASSIGNED); }
        /// <summary>
        /// AccountingStatus and AccountingStatusSrc have no path constant here; both are written
        /// under CabinetData by name.
        /// </summary>
        public static bool SetAccountingStatus(XElement document, DocumentEnums.AccountingStatus status) { return Set(document, "CabinetData/AccountingStatus", status.ToString()); }
        public static bool SetAccountingStatusSrc(XElement document, DocumentEnums.AccountingStatusSrc source) { return Set(document, "CabinetData/AccountingStatusSrc", source.ToString()); }

        /// <summary>
        /// The entries are kept as one string in CabinetData/AccountingEntries, and this class does
        /// not parse them.
        /// </summary>
        public static string GetAccountingEntries(XElement document) { return Get(document, "CabinetData/AccountingEntries"); }
        public static bool SetAccountingEntries(XElement document, string entries) { return Set(document, "CabinetData/AccountingEntries", entries); }

        public static DocumentEnums.ContamaticaStatus GetContamaticaState(XElement document) { return Parse(Get(document, XP_CABINETDATA_CONTAMATICA), DocumentEnums.ContamaticaStatus.UNKNOWN); }
        public static bool SetContamaticaState(XElement document, DocumentEnums.ContamaticaStatus status) { return Set(document, XP_CABINETDATA_CONTAMATICA, status.ToString()); }

        /// <summary>
        /// A document without a metadata state reads as Pending.
        /// </summary>
        public static DocumentEnums.MetadataState GetMetadataState(XElement document) { return Parse(Get(document, XP_CABINETDATA_METADATA), DocumentEnums.MetadataState.Pending); }
        public static bool SetMetadataState(XElement document, DocumentEnums.MetadataState state) { return Set(document, XP_CABINETDATA_METADATA, state.ToString()); }

        public static DocumentEnums.ExportState GetExportState(XElement document) { return Parse(Get(document, XP_CABINETDATA_EXPORT_STATE), DocumentEnums.ExportState.NotProcessed); }
        public static bool SetExportState(XElement document, DocumentEnums.ExportState state) { return Set(document, XP_CABINETDATA_EXPORT_STATE, state.ToString()); }

        /// <summary>
        /// Parse tries an exact-case match first, so a stored NO reads as NO and a stored No reads
        /// as No, though the two differ only in case; any other unknown text reads as No.
        /// </summary>
        public static DocumentEnums.Verified GetVerified(XElement document) { return Parse(Get(document, XP_CABINETDATA_DOCUMENT_VERIFIED), DocumentEnums.Verified.No); }
        public static bool SetVerified(XElement document, DocumentEnums.Verified verified) { return Set(document, XP_CABINETDATA_DOCUMENT_VERIFIED, verified.ToString()); }

        /// <summary>
        /// An empty ImportState reads as PENDING_TO_IMPORT, which has the same value as Imported.
        /// </summary>
        public static DocumentEnums.ImportState GetImportState(XElement document) { return Parse(Get(document, XP_CABINETDATA_ACTUALIZACION), DocumentEnums.ImportState.PENDING_TO_IMPORT); }
        public static bool SetImportState(XElement document, DocumentEnums.ImportState state) { return Set(document, XP_CABINETDATA_ACTUALIZACION, state.ToString()); }

        #endregion

        #region Pages

        public static XElement GetAllPages(XElement document)
        {
            // Null when the document has no Pages element; the callers below check for that.
            return document.Element(XN_PAGES);
        }

        public static int GetPageCount(XElement document)
        {
            XElement pages = GetAllPages(document);
            // A document with no Pages element counts as having zero pages.
            return pages == null ? 0 : pages.Elements(XN_PAGE).Count();
        }

        /// <summary>
        /// Pages are numbered from 1; null when there is no such page.
        /// </summary>
        public static XElement GetPage(XElement document, int page_number)
        {
            XElement pages = GetAllPages(document);
            // Page 0 or below, or past the last page, gives null: with three pages, numbers 1 to 3
            // return them and 4 returns null.
            return pages == null || page_number < 1 ? null : pages.Elements(XN_PAGE).ElementAtOrDefault(page_number - 1);
        }

        public static XElement GetPage(XElement document, DocumentEnums.Page page)
        {
            // PAGE_1 is 0, so it maps to page number 1.
            return GetPage(document, (int)page + 1);
        }

        public static void AddPage(XElement document, XElement page)
        {
            XElement pages = GetAllPages(document);
            if (pages == null)
            {
                pages = new XElement(XN_PAGES);
                // When Pages is absent, it is created at the end of the document; the page is
                // appended, so it takes the last page number.
                document.Add(pages);
            }
            pages.Add(page);
        }

        public static void CleanAllPages(XElement document)
        {
            XElement pages = GetAllPages(document);
            // Removes every page but keeps the empty Pages element, so AddPage appends to it.
            if (pages != null)
                pages.RemoveNodes();
        }

        /// <summary>
        /// The recognized metadata of a page, or null when the page has none.
        /// </summary>
        public static XElement GetOCRData(XElement document, int page_number)
        {
            XElement page = GetPage(document, page_number);
            XElement ocr = page == null ? null : page.Element(XN_OCR);
            // Only the first child of OCR is returned; any further children are ignored.
            return ocr == null ? null : ocr.Elements().FirstOrDefault();
        }

        public static bool SetOCRData(XElement document, int page_number, XElement ocr_data)
        {
            XElement page = GetPage(document, page_number);
            // When there is no page at that number, nothing is changed and false is returned.
            if (page == null)
                return false;
            XElement ocr = page.Element(XN_OCR);
            if (ocr == null)
            {
                ocr = new XElement(XN_OCR);
                page.Add(ocr);
            }
            // Earlier recognized data is removed first, so afterwards the page holds exactly the
            // given data, or nothing when it is null.
            ocr.RemoveNodes();
            if (ocr_data != null)
                ocr.Add(new XElement(ocr_data));
            return true;
        }

        /// <summary>
        /// The invoice metadata the entries are made from (accountingMetadata), inside the
        /// recognized data of the first page; null without it.
        /// </summary>
        public static XElement GetAccountingMetadata(XElement document)
        {
            XElement ocr = GetOCRData(document, 1);
            // DescendantsAndSelf accepts OCR data that is accountingMetadata itself or contains it
            // deeper; only page 1 is searched.
            return ocr == null ? null : ocr.DescendantsAndSelf("accountingMetadata").FirstOrDefault();
        }

        #endregion

        #region Helpers

        private static string Get(XElement document, string path)
        {
            // XPathSelectElement takes the first match, so a path such as Pages/Page/OCR reads
            // only the first page's.
            XElement element = document == null ? null : document.XPathSelectElement(path);
            return element == null ? String.Empty : element.Value;
        }

        // Creates the element (and its parents) when the document lacks it.
        private static bool Set(XElement document, string path, string value)
        {
            // Returns false only for a null document; for any document, every step of the path is
            // created as needed and written, so true comes back.
            if (document == null)
                return false;
            XElement element = document;
            // Each step takes the first child of that name, the same element the XPath in Get
            // selects for a plain path such as CabinetData/Verified, so reads and writes agree.
            foreach (string name in path.Split('/'))
            {
                XElement child = element.Element(name);
                if (child == null)
                {
                    child = new XElement(name);
                    element.Add(child);
                }
                element = child;
            }
            // Null is written as an empty string; setting Value replaces any child elements with
            // that text.
            element.Value = value ?? String.Empty;
            return true;
        }

        private static T Parse<T>(string value, T default_value) where T : struct
        {
            T result;
            // Tries an exact-case match first, then any case: the text processed for a
            // ContamaticaStatus matches PROCESSED on the second try, and an empty or unknown name
            // returns default_value. Enum.TryParse also accepts numeric text, so "2" gives the
            // member whose value is 2.
            return Enum.TryParse(value, false, out result) || Enum.TryParse(value, true, out result) ? result : default_value;
        }

        #endregion
    }
}
