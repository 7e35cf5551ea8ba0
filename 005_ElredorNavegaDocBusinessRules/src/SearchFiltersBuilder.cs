using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Builds the repository queries DocumentsManagerBR runs: a Query whose Filter holds one
    /// expression (the selected companies/periods, documents only) and an empty Order.
    /// </summary>
    public static class SearchFiltersBuilder
    {
        public static XElement BuildMetadataFilter2(XElement company_period_info)
        {
            return BuildQuery(company_period_info);
        }

        public static XElement BuildContamaticaFilter(XElement company_period_info)
        {
            XElement query = BuildQuery(company_period_info);
            query.Element(DocumentWraper.XN_QUERY).Element(DocumentWraper.XN_EXPRESSION).Add(XElement.Parse(DocumentWraper.XD_NOT_NULL_ENTRY));
            return query;
        }

        /// <summary>The query of the current filter that also returns the given index fields.</summary>
        public static XElement BuildSearchFilter(XElement current_filter, List<string> ficha_ids)
        {
            XElement query = BuildQuery(FiltersHelper.GetCompanyPeriodInfo(current_filter));
            query.Add(new XElement("Fields", ficha_ids.Select(id => new XElement("Index", id))));
            return query;
        }

        private static XElement BuildQuery(XElement company_period_info)
        {
            XElement expression = FiltersHelper.GetEfdocsFilter(company_period_info, DocumentWraper.XN_DOCUMENT);
            expression.Add(XElement.Parse(DocumentWraper.XS_DOCUMENT_EXPRESSION));
            return new XElement(DocumentWraper.XN_QUERY_REQUEST,
                new XElement(DocumentWraper.XN_QUERY, expression),
                FiltersHelper.BuildOrderByElement());
        }
    }
}
