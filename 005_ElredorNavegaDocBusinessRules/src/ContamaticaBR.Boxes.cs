// ContamaticaBR members the Contamatica boxes of 028 call; built on ContamaticaBR's own methods.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;

namespace Elredor.NavegaDoc.BusinessRules
{
    public partial class ContamaticaBR
    {
        /// <summary>
        /// Prepared box (invoke id C_LOAD_ALL_DOCUMENTS): every document in the Contamatica flow
        /// (EN_FLUJO, set by AddDocumentsToContamaticaFlow), ready to be sent.
        /// </summary>
        public object RetrieveDocuments()
        {
            return GetDocumentsById(GetGuidsInContamaticaState(null, DocumentEnums.ContamaticaStatus.EN_FLUJO));
        }

        /// <summary>
        /// Processing box: the filter's documents sent to the OCR server (EN_CURSO), one documentTag
        /// per document with the shipment (batch) it went in as title.
        /// </summary>
        public XElement getFilteredDocumentsGUID(XElement filter)
        {
            XElement result = new XElement("documents");
            foreach (XElement document in GetDocumentsById(GetGuidsInContamaticaState(FiltersHelper.GetCompanyPeriodInfo(filter), DocumentEnums.ContamaticaStatus.EN_CURSO)))
            {
                if (document == null) continue;
                string guid = DocumentWraper.GetGuid(document);
                XElement lote = document.XPathSelectElement(XP_CABINETDATA_LOTE);
                result.Add(new XElement("documentTag",
                    new XElement("title", lote == null ? string.Empty : lote.Value),
                    new XElement("documentGUID", guid),
                    new XElement("GUID", guid)));
            }
            return result;
        }

        /// <summary>
        /// Exported box (id MasivePDF): one PDF per selected document, made from its page images,
        /// written to the NavegaDoc folder "PDF"; returns the files written.
        /// </summary>
        public object GenerateMasivelyDocuments(List<string> document_guids)
        {
            string folder = Path.Combine(Constantes.NAVEGADOC_ROOT, "PDF");
            Directory.CreateDirectory(folder);
            List<string> files = new List<string>();
            foreach (XElement document in GetDocumentsById(document_guids))
            {
                if (document == null) continue;
                string guid = DocumentWraper.GetGuid(document);
                List<Stream> pages = new List<Stream>();
                for (int i = 1; i <= DocumentWraper.GetPageCount(document); i++)
                    pages.Add(GetDocumentImage(guid, DocumentPageWrapper.GetGuid(DocumentWraper.GetPage(document, i))));
                string path = Path.Combine(folder, guid + ".pdf");
                using (Stream pdf = Elredor.NavegaDoc.Utils.Utils.CombineDocuments(pages))
                using (FileStream file = File.Create(path))
                    pdf.CopyTo(file);
                foreach (Stream page in pages) page.Dispose();
                files.Add(path);
            }
            return files;
        }

        /// <summary>
        /// Validation box: sets the given metadata state (DocumentEnums.MetadataState as int) on each
        /// document and saves it, keeping its Contamatica state.
        /// </summary>
        public bool UpdateMetadataStatusAndSaveDocuments(List<string> document_guids, int metadata_state, UserProfile user_profile)
        {
            foreach (XElement document in GetDocumentsById(document_guids))
            {
                if (document == null) continue;
                UpdateEdocAndContamaticaStatus(document, DocumentWraper.GetContamaticaState(document), (DocumentEnums.MetadataState)metadata_state);
            }
            return true;
        }

        private List<string> GetGuidsInContamaticaState(XElement company_period_filter, DocumentEnums.ContamaticaStatus state)
        {
            XElement request = FiltersHelper.GetDocumentsByFiltersWithCompanyPeriodFilter(company_period_filter);
            XElement query = request.Element(DocumentWraper.XN_QUERY);
            XElement expression = query.Element(DocumentWraper.XN_EXPRESSION);
            expression.Remove();
            XElement box = XElement.Parse(DocumentWraper.XS_BOX);
            box.Add(expression);
            box.Add(XElement.Parse(string.Format(DocumentWraper.XS_CONTAMATICA_STATUS_EQUAL, state)));
            query.Add(box);
            XElement result = this.working_repository.Query(request);
            return result == null ? new List<string>() : result.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE).Select(e => e.Value).ToList();
        }
    }
}
