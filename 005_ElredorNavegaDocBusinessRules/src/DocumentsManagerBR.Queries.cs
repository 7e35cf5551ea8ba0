namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// The query templates of DocumentsManagerBR, in the repository's query XML (Query, Filter,
    /// Exp, Index, Value, Order) over the indexes of behavior.config.
    /// </summary>
    public partial class DocumentsManagerBR
    {
        // The Filter of a built query and the expression it holds (moved into a box to add conditions).
        private const string DocumentsNode = "Filter";
        private const string RecordsCountNode = "Exp";
        private const string OrderNode = "Order";
        private const string BoxNodeWithoutClasses = "<Exp type=\"and\"/>";
        private const string CustomGeneralIndexClassificationNodeWithCabinetsRange = "<Exp type=\"greater\"><Index>General$Type</Index><Value>{0}</Value></Exp>";
        private const string CustomFeatureClassificationNode = "<Exp type=\"equal\"><Index>CabinetData$Contamatica</Index><Value>{0}</Value></Exp>";
        private const string DefaultOrderNode = "<Index direction=\"DESC\">General$Date</Index>";

        // Search: the indexes searched, documents in Contamatica state Verified or exported/processed, the accounting statuses asked and the text.
        private const string SearchFichaId1 = "General$Type";
        private const string SearchFichaId2 = "General$Date";
        private const string SearchFichaId3 = "General$Number";
        private const string SearchFichaId4 = "General$Company";
        private const string SearchFichaId5 = "General$Period";
        private const string SearchFichaId6 = "General$Description";
        private const string SearchFichaId7 = "CabinetData$Contamatica";
        private const string SearchStatesNode = "<Exp type=\"or\"><Exp type=\"equal\"><Index>CabinetData$Contamatica</Index><Value>{0}</Value></Exp><Exp type=\"equal\"><Index>CabinetData$ExportState</Index><Value>{1}</Value></Exp><Exp type=\"equal\"><Index>CabinetData$ExportState</Index><Value>{2}</Value></Exp></Exp>";
        private const string AccountingStatusFilterNode = "<Exp type=\"or\"/>";
        private const string AccountingStatusNode = "<Exp type=\"equal\"><Index>CabinetData$AccountingStatus</Index><Value>{0}</Value></Exp>";
        private const string AccountingStatusEmptyNode = "<Exp type=\"equal\"><Index>CabinetData$AccountingStatus</Index><Value></Value></Exp>";
        private const string SearchExpressionNode = "<Exp type=\"SEARCH\"><Value>{0}</Value></Exp>";

        // Result rows of a query and the document id in each.
        private const string QueryGuidPattern = "//Row";
        private const string GuidPattern = "ID_DOC";

        // Documents of a period ready to send: accounting status {1}, source {2}, export state {3}; VOC: status and source; tickets of a batch.
        private const string NAV_GET_CABINET_EFF_DOCUMENTS = "<Query><Filter><Exp type=\"and\"><Exp type=\"equal\"><Index>General$Period</Index><Value>{0}</Value></Exp><Exp type=\"equal\"><Index>CabinetData$AccountingStatus</Index><Value>{1}</Value></Exp><Exp type=\"notequal\"><Index>CabinetData$AccountingStatusSrc</Index><Value>{2}</Value></Exp><Exp type=\"equal\"><Index>CabinetData$ExportState</Index><Value>{3}</Value></Exp></Exp></Filter></Query>";
        private const string NAV_GET_CABINET_VOC_DOCUMENTS = "<Query><Filter><Exp type=\"and\"><Exp type=\"equal\"><Index>General$Period</Index><Value>{0}</Value></Exp><Exp type=\"equal\"><Index>CabinetData$AccountingStatus</Index><Value>{1}</Value></Exp><Exp type=\"notequal\"><Index>CabinetData$AccountingStatusSrc</Index><Value>{2}</Value></Exp></Exp></Filter></Query>";
        private const string NAV_GET_CABINET_EFF_TICKETS = "<Query><Filter><Exp type=\"and\"><Exp type=\"equal\"><Index>General$Number</Index><Value>{0}</Value></Exp><Exp type=\"equal\"><Index>CabinetData$AccountingStatus</Index><Value>{1}</Value></Exp><Exp type=\"notequal\"><Index>CabinetData$AccountingStatusSrc</Index><Value>{2}</Value></Exp><Exp type=\"equal\"><Index>CabinetData$ImportState</Index><Value>{3}</Value></Exp></Exp></Filter></Query>";
        // The company and period row of a document (its Company/Period guids are in the filter the caller built).
        private const string NAV_GET_CABINET_STRUCTURE_SQL = "SELECT * FROM EMPRESA_PERIODO WHERE GUID_INSTANCE_SWG = '{0}'";
    }
}
