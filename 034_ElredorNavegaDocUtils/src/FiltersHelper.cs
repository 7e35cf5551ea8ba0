using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;

namespace Elredor.NavegaDoc.Utils
{
    /// <summary>
    /// Reads the filter the navigation controls build and turns it into repository queries.
    /// A filter holds the company/period selection (an element with one Company or Period element
    /// per selected row, whose attributes are the row's columns) and the selected box (a "box"
    /// element: id, name, subtype, type, ESTADO_CONTAMATICA, or label/operator/value).
    /// Period columns read here: GUID, NAME, COMPANY_GUID, COMPANY_NAME, VAT, period_id,
    /// GUID_SWG (the package of the period's instance), EDOC_FISCAL, EDOC_CREADO_MANUAL, HAS_ACCOUNTING_DATA; company columns:
    /// GUID, NAME, VAT, company_id.
    /// </summary>
    public static class FiltersHelper
    {
        private const string COMPANY = "Company";
        private const string PERIOD = "Period";
        private const string BOX = "box";

        // Index fields of the repository that hold a document's company and period.
        private const string COMPANY_INDEX = "General$Company";
        private const string PERIOD_INDEX = "General$Period";

        public const string LabelTagName = "General$Type";
        public const string EQUAL_OPERATOR = "equal";
        public const string ComparisonFilterData_XPath = "descendant-or-self::ComparisonFilterData";
        public const string ANALISIS_EMPRESA_PERIODO_ATTRIBUTE = "analisis_empresa_periodo";
        public const string ANALISIS_EMPRESA_PERIODO_ON = "ON";
        // No company, period or box: every document whose metadata is valid (the contamatica
        // state TODO makes the query keep only the documents with correct metadata).
        public const string ALL_VALID_FILTERS = "<filters><box ESTADO_CONTAMATICA=\"TODO\"/></filters>";

        public static class FilterValues
        {
            public enum Operator { EQUAL, NOTEQUAL, GREATER, LESSER, LIKE }
        }

        #region Company and period

        /// <summary>
        /// The company/period selection of the filter (the element holding its Company and Period
        /// rows), or null.
        /// </summary>
        public static XElement GetCompanyPeriodInfo(XElement filter)
        {
            if (filter == null)
                return null;
            XElement row = filter.Descendants().FirstOrDefault(e => e.Name.LocalName == COMPANY || e.Name.LocalName == PERIOD);
            return row == null ? null : row.Parent;
        }

        public static bool IsFilteredByCompany(XElement filter)
        {
            return Rows(filter, COMPANY).Any();
        }

        public static bool IsFilteredByPeriod(XElement filter)
        {
            return Rows(filter, PERIOD).Any();
        }

        public static bool IsCompanyInFilter(XElement filter, string company_id)
        {
            return Rows(filter, COMPANY).Any(e => (string)e.Attribute("company_id") == company_id);
        }

        public static bool IsPeriodInFilter(XElement filter, string period_id)
        {
            return Rows(filter, PERIOD).Any(e => (string)e.Attribute("period_id") == period_id);
        }

        public static XElement GetFirstPeriodata(XElement filter)
        {
            return Rows(filter, PERIOD).FirstOrDefault();
        }

        public static string GetFirstPeriodId(XElement filter)
        {
            XElement period = GetFirstPeriodata(filter);
            return period == null ? String.Empty : (string)period.Attribute("period_id") ?? String.Empty;
        }

        public static List<string> GetPeriodIds(XElement filter)
        {
            return Rows(filter, PERIOD).Select(e => (string)e.Attribute("period_id") ?? String.Empty).ToList();
        }

        /// <summary>
        /// Company and period of the first selected period; all empty without one.
        /// </summary>
        public static void GetCompanyPeriodDataFromFilter(XElement filter, ref string company_name, ref string company_vat_id, ref string company_guid, ref string period_name, ref string period_guid)
        {
            XElement period = GetFirstPeriodata(filter);
            company_name = Attribute(period, "COMPANY_NAME");
            company_vat_id = Attribute(period, "VAT");
            company_guid = Attribute(period, "COMPANY_GUID");
            period_name = Attribute(period, "NAME");
            period_guid = Attribute(period, "GUID");
        }

        /// <summary>
        /// The same data keyed by the document paths that hold it, for the repository's cabinet
        /// update.
        /// </summary>
        public static Dictionary<string, string> GetCompanyPeriodDataDictionaryFromFilter(XElement filter)
        {
            string company_name = null, company_vat_id = null, company_guid = null, period_name = null, period_guid = null;
            GetCompanyPeriodDataFromFilter(filter, ref company_name, ref company_vat_id, ref company_guid, ref period_name, ref period_guid);
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("Company", company_guid);
            data.Add("CompanyName", company_name);
            data.Add("CompanyVatId", company_vat_id);
            data.Add("Period", period_guid);
            data.Add("PeriodName", period_name);
            return data;
        }

        public static NavegaDocEnums.SoftwareGestion GetSoftwareSourceFromfilter(XElement filter)
        {
            XElement period = GetFirstPeriodata(filter);
            return period == null ? NavegaDocEnums.SoftwareGestion.Desconocido : NavegaDocEnums.ObtenerSoftwareGestionFromGuid(Attribute(period, "GUID_SWG"));
        }

        /// <summary>
        /// As the period was made: fiscal before manual, else from an accounting program; unknown
        /// without a selected period.
        /// </summary>
        public static NavegaDocEnums.TipoOrigenImportacion GetImportSourceTypeFromFilter(XElement filter)
        {
            XElement period = GetFirstPeriodata(filter);
            if (period == null)
                return NavegaDocEnums.TipoOrigenImportacion.Desconocido;
            if (Attribute(period, "EDOC_FISCAL") == "1")
                return NavegaDocEnums.TipoOrigenImportacion.Fiscal;
            if (Attribute(period, "EDOC_CREADO_MANUAL") == "1")
                return NavegaDocEnums.TipoOrigenImportacion.CreacionManualEjercicio;
            return NavegaDocEnums.TipoOrigenImportacion.Contable;
        }

        public static bool HasCurrentFilteredPeriodAccountingData(XElement filter)
        {
            string has_data = Attribute(GetFirstPeriodata(filter), "HAS_ACCOUNTING_DATA");
            return has_data == "1" || has_data.Equals(Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Boxes

        public static XElement GetFirstBoxData(XElement filter)
        {
            return filter == null ? null : filter.DescendantsAndSelf(BOX).FirstOrDefault();
        }

        /// <summary>
        /// The document type of the selected box; UNDEFINED_TYPE without one.
        /// </summary>
        public static DocumentEnums.Type GetFilteredDocumentType(XElement filter)
        {
            DocumentEnums.Type type;
            string value = Attribute(GetFirstBoxData(filter), "type");
            return Enum.TryParse(value, true, out type) ? type : DocumentEnums.Type.UNDEFINED_TYPE;
        }

        public static XElement CreateBoxDataFromValues(string label, string compare_operator, string value)
        {
            return new XElement(BOX, new XAttribute("label", label), new XAttribute("operator", compare_operator), new XAttribute("value", value ?? String.Empty));
        }

        #endregion

        #region Queries

        /// <summary>
        /// The documents of the selected companies and periods: a query whose Filter holds one
        /// expression, with the Guid action set to be chosen by the caller.
        /// </summary>
        public static XElement GetDocumentsByFiltersWithCompanyPeriodFilter(XElement filter)
        {
            XElement query = new XElement(DocumentWraper.XN_QUERY_REQUEST,
                new XElement(DocumentWraper.XN_QUERY, CompanyPeriodExpression(filter)),
                DocumentWraper.GetGuidAction());
            return query;
        }

        /// <summary>
        /// The filter as one expression: the companies and periods selected and the box's
        /// conditions (label/operator/value or document type, and contamatica state), if any.
        /// </summary>
        public static XElement GetEfdocsFilter(XElement filter, string element_name)
        {
            XElement expression = XElement.Parse(DocumentWraper.XS_BOX);
            expression.Add(CompanyPeriodExpression(filter));
            XElement box = GetFirstBoxData(filter);
            if (box != null && box.Attribute("label") != null)
            {
                expression.Add(new XElement(DocumentWraper.XN_EXPRESSION, new XAttribute("type", Attribute(box, "operator")),
                    new XElement("Index", Attribute(box, "label")),
                    new XElement("Value", Attribute(box, "value"))));
            }
            else if (box != null && box.Attribute("type") != null)
            {
                expression.Add(XElement.Parse(String.Format(DocumentWraper.XS_TYPES_IN, Attribute(box, "type"))));
            }
            // A box of one contamatica state holds the documents in that state.
            string state = Attribute(box, "ESTADO_CONTAMATICA");
            if (state != String.Empty && state != DocumentEnums.ContamaticaStatus.TODO.ToString() && state != DocumentEnums.ContamaticaStatus.TODOS.ToString())
            {
                expression.Add(XElement.Parse(String.Format(DocumentWraper.XS_CONTAMATICA_STATUS_EQUAL, state)));
            }
            return expression;
        }

        /// <summary>
        /// A query for the filter's documents that returns the given labels and the cabinet data.
        /// </summary>
        public static XElement GetOptimizedQueryForFilter(XElement filter, List<string> labels)
        {
            return new XElement(DocumentWraper.XN_QUERY_REQUEST,
                new XElement(DocumentWraper.XN_QUERY, GetEfdocsFilter(filter, DocumentWraper.XN_DOCUMENT)),
                new XElement("Fields", labels.Select(label => new XElement("Index", label))),
                new XElement(DocumentWraper.XN_CABINETDATA));
        }

        public static XElement BuildFilterTags()
        {
            return new XElement(DocumentWraper.XN_QUERY);
        }

        public static XElement BuildOrderByElement()
        {
            return new XElement("Order");
        }

        public static XElement BuildOneLineFilter(FilterValues.Operator compare_operator, string field, string value_type, string value)
        {
            return new XElement(DocumentWraper.XN_EXPRESSION, new XAttribute("type", compare_operator.ToString().ToLower()), new XAttribute("valueType", value_type),
                new XElement("Index", field),
                new XElement("Value", value));
        }

        // Any selected company or period: OR of their conditions; all documents without one.
        private static XElement CompanyPeriodExpression(XElement filter)
        {
            XElement any = XElement.Parse(DocumentWraper.XS_BOX_OR);
            foreach (XElement company in Rows(filter, COMPANY))
                any.Add(Equal(COMPANY_INDEX, Attribute(company, "GUID")));
            foreach (XElement period in Rows(filter, PERIOD))
                any.Add(Equal(PERIOD_INDEX, Attribute(period, "GUID")));
            return any.HasElements ? any : XElement.Parse(DocumentWraper.XS_BOX);
        }

        #endregion

        private static XElement Equal(string index, string value)
        {
            return new XElement(DocumentWraper.XN_EXPRESSION, new XAttribute("type", EQUAL_OPERATOR), new XElement("Index", index), new XElement("Value", value));
        }

        private static IEnumerable<XElement> Rows(XElement filter, string name)
        {
            return filter == null ? Enumerable.Empty<XElement>() : filter.DescendantsAndSelf(name);
        }

        private static string Attribute(XElement element, string name)
        {
            XAttribute attribute = element == null ? null : element.Attribute(name);
            return attribute == null ? String.Empty : attribute.Value;
        }
    }
}
