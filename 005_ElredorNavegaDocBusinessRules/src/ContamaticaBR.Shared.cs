using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.DocumentRepository;
using Elredor.NavegaDoc.Data;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// The part of ContamaticaBR the other file leaves out: invoke ids, SQL of the exported diary,
    /// and the static document-state helpers the rules share.
    /// </summary>
    public partial class ContamaticaBR
    {
        // Invoke ids of the asynchronous calls the Contamatica boxes make (028).
        public const string C_LOAD_ALL_DOCUMENTS = "C_LOAD_ALL_DOCUMENTS";
        public const string C_PROCESS_DOCUMENT = "C_PROCESS_DOCUMENT";
        public const string C_UPDATE_DOCUMENT = "C_UPDATE_DOCUMENT";

        // Cabinet value that holds the OCR batch a document was sent in.
        private const string XP_CABINETDATA_LOTE = "CabinetData/Lote";

        // Diary entries exported to the accounting software: the header row (by entry id) and its
        // lines (by line ids, the list written with FORMAT_DIARY_ENTRY_ID_ITEM) are marked
        // superseded and the new lines inserted.
        public const string FORMAT_DIARY_ENTRY_ID_ITEM = "','{0}";
        public const string SQL_EXPORTED_DIARY_UPDATE_1 = "UPDATE EXPORTED_DIARY SET SUPERSEDED=1 WHERE ID_ASIENTO='{0}' AND ID_APUNTE IS NULL";
        public const string SQL_EXPORTED_DIARY_UPDATE_2 = "UPDATE EXPORTED_DIARY SET SUPERSEDED=1 WHERE ID_APUNTE IN ('{0}')";
        public const string SQL_EXPORTED_DIARY_UPDATE_3 = "DELETE FROM EXPORTED_DIARY WHERE ID_ASIENTO='{0}' AND SUPERSEDED=1";
        public const string SQL_EXPORTED_DIARY_INSERT = "INSERT INTO EXPORTED_DIARY (ID_EJERCICIO, ID_DIARY_CODE, FECHA_ASIENTO, APUNTE_CAMPO_01, APUNTE_CAMPO_02, APUNTE_CAMPO_03, CAB_CAMPO_1, CAB_CAMPO_4, CAB_CAMPO_3, CAB_CAMPO_2, ID_DOCUMENTO, OBSERVACIONES, APUNTE_CAMPO_04, APUNTE_CAMPO_05, ID_DIARY_CODE_ORIGEN, APUNTE_CAMPO_06, APUNTE_CAMPO_07, EFF2_GUID, APUNTE_CAMPO_08, APUNTE_CAMPO_09, APUNTE_CAMPO_10, APUNTE_CAMPO_11, APUNTE_CAMPO_12, APUNTE_CAMPO_13, APUNTE_CAMPO_14) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

        // Companies whose documents come from a source folder that can be changed.
        public const string SQL_COMPANIES_TO_CHANGE_SOURCE_PATH = "SELECT GUID_INSTANCE_SWG, Ejercicio, Empresa_ID, SourcePath, Field01 FROM EMPRESA_PERIODO WHERE ACTIVO_EDOC=1 AND SourcePath IS NOT NULL";

        // The reference number in the metadata of a document: the recognised field, else the one
        // written by hand.
        public const string XPATH_VALORES_NUMEROREFERENCIA = "descendant-or-self::fields/Field[Name='NUM_IN_EDOC']/Value";
        public const string XPATH_VALORES_NUMEROREFERENCIA_NOOCR = "descendant-or-self::" + AppTagsField.NUM_REFERENCE;

        public static string GetGuidPeriodFromEdoc(RepositoryHelper repository, string guid_document)
        {
            XElement document = repository.Query(guid_document);
            return document == null ? string.Empty : DocumentWraper.GetGUIDPeriod(document);
        }

        /// <summary>The period of the first document sent in the batch; empty when none is found.</summary>
        public static string GetGuidPeriodFromBatch(RepositoryHelper repository, string guid_batch)
        {
            XElement query = new XElement(DocumentWraper.XN_QUERY_REQUEST,
                new XElement(DocumentWraper.XN_QUERY,
                    DocumentWraper.CreateExpression(DocumentWraper.CompareOperator.EQUAL, DocumentWraper.XN_CABINETDATA, "Lote", guid_batch)));
            XElement result = repository.Query(query);
            XElement first = result == null ? null : result.XPathSelectElement(DocumentWraper.XP_REPOSITORY_GUID_VALUE);
            return first == null ? string.Empty : GetGuidPeriodFromEdoc(repository, first.Value);
        }

        /// <summary>Sets the document's Contamatica state (an empty state clears it).</summary>
        public static bool SetLocalStatus(RepositoryHelper repository, string guid_document, string contamatica_state)
        {
            return UpdateContamaticaStatus(repository, guid_document, contamatica_state);
        }

        public static bool UpdateContamaticaStatus(RepositoryHelper repository, string guid_document, string contamatica_state)
        {
            XElement document = repository.Query(guid_document);
            if (document == null)
                return false;
            SetCabinetValue(document, DocumentWraper.XP_CABINETDATA_CONTAMATICA, contamatica_state);
            return repository.UpdateDocument(document);
        }

        /// <summary>Sets the document's Contamatica state and the batch it belongs to.</summary>
        public static bool UpdateContamaticaStatus(RepositoryHelper repository, string guid_document, string contamatica_state, string guid_lote)
        {
            XElement document = repository.Query(guid_document);
            if (document == null)
                return false;
            SetCabinetValue(document, DocumentWraper.XP_CABINETDATA_CONTAMATICA, contamatica_state);
            SetCabinetValue(document, XP_CABINETDATA_LOTE, guid_lote);
            return repository.UpdateDocument(document);
        }

        /// <summary>
        /// Gives page 1 of a document without recognised data an empty metadata block, so the
        /// party and number setters have where to write.
        /// </summary>
        public static XElement XElementAddNoOcrData(XElement document, DocumentEnums.Type document_type, string period, string vat)
        {
            if (DocumentWraper.GetPage(document, 1) == null)
                DocumentWraper.AddPage(document, new XElement(DocumentWraper.XN_PAGE, new XElement("Guid", System.Guid.NewGuid().ToString()), new XElement("Image"), new XElement(DocumentWraper.XN_OCR)));
            DocumentWraper.SetOCRData(document, 1, new XElement("imagedata", new XElement("fields"), new XElement("ocrfields"), new XElement("imageinf")));
            return document;
        }

        private static void SetCabinetValue(XElement document, string path, string value)
        {
            XElement element = document;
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
            element.Value = value ?? string.Empty;
        }
    }
}
