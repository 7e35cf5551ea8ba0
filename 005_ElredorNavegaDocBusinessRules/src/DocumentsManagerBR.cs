/*
 * Runs document work for a client against a document repository and a database connection. It
 * searches and filters documents by building query XML, reads documents and page images, saves
 * documents, and changes export and accounting states. DocumentsManagerBR holds a
 * RepositoryHelper, a session and connection parameters, and its constructor stores them and opens
 * the database. Most public methods either query the repository directly or create a new
 * ClassifierBR, ContamaticaBR, FiscalBR or AccountingExpertBR from the same values on each call,
 * so no helper state carries over between calls. Queries start from a filter produced by
 * SearchFiltersBuilder, whose documents box is rebuilt or extended with nodes parsed from format
 * templates before the result goes to the repository. EndingImportingReportEventArgs is a separate
 * event payload that carries an import report message and lists of imported and not imported
 * companies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml;
using System.Data;
using Elredor.NavegaDoc.Data;
using Elredor.DocumentRepository;
using DocumentEnums = Elredor.NavegaDoc.Data.DocumentEnums;
using NavegaDocEnums = Elredor.NavegaDoc.Data.NavegaDocEnums;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.Neutral_BBDD;
using static System.Xml.XPath.Extensions;
using Elredor.NavegaDoc.Utils;
using Elredor.Interfaces.IBatchManager;
using Elredor.JalveZo;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Event payload sent when an import ends: a report text plus the companies that were and were
    /// not imported, all of which can be changed after construction.
    /// </summary>
    public class EndingImportingReportEventArgs : EventArgs
    {
        #region " Properties, Fields "

        private string mReport;
        /// <summary>
        /// The backing fields hold the lists as given and the constructor does not copy them, so
        /// the sender and every handler share the same list instances.
        /// </summary>
        private List<ImportBR.CompanyReport> mImportedCompanies;
        private List<ImportBR.CompanyReport> mNotImportedCompanies;

        #endregion
        #region " Event handlers "

        /// <summary>
        /// Assigns through the properties and checks nothing, so any argument may be null.
        /// </summary>
        public EndingImportingReportEventArgs(string report, List<ImportBR.CompanyReport> ImportedCompanies, List<ImportBR.CompanyReport> NotImportedCompanies)
        {
            this.ReportingMessage = report;
            this.ImportedCompanies = ImportedCompanies;
            this.NotImportedCompanies = NotImportedCompanies;
        }

        public string ReportingMessage
        {
            get
            {
                return mReport;
            }
            set
            {
                mReport = value;
            }
        }
        public List<ImportBR.CompanyReport> ImportedCompanies
        {
            get
            {
                return mImportedCompanies;
            }
            set
            {
                mImportedCompanies = value;
            }
        }
        public List<ImportBR.CompanyReport> NotImportedCompanies
        {
            get
            {
                return mNotImportedCompanies;
            }
            set
            {
                mNotImportedCompanies = value;
            }
        }

        #endregion
    }

    public partial class DocumentsManagerBR : Utils.AsyncInvoker, IDocumentImagesBR
    {
        #region Attributes

        /// <summary>
        /// Repository used for every document query, update, lock and image read.
        /// SetWorkingRepository replaces it, and it is passed to each helper BR created per call.
        /// </summary>
        private RepositoryHelper _working_repository;
        /// <summary>
        /// Kept so that helper BRs created later get the same database settings. SetWorkingDataBase
        /// overwrites it.
        /// </summary>
        private ParametrosConexion _neutralParams;
        /// <summary>
        /// Open connection used only by the reference number sequence and the cabinet structure
        /// query. SetWorkingDataBase disconnects and disposes the previous connection before
        /// replacing it.
        /// </summary>
        private Neutral_BBDD.Neutral_BBDD _working_database;
        /// <summary>
        /// Session passed unchanged to the ClassifierBR and ContamaticaBR instances this class
        /// creates.
        /// </summary>
        private Session _elredorSession;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the business rules over a repository, a session and a database connection
        /// </summary>
        /// <param name="working_repository"></param>
        /// <param name="current_session"></param>
        /// <param name="connection_params"></param>
        public DocumentsManagerBR(RepositoryHelper working_repository, Session current_session, ParametrosConexion connection_params)
        {
            // Cleared before SetWorkingDataBase runs, so its check finds no earlier connection to
            // close on the first call.
            _working_database = null;
            _elredorSession = current_session;
            _neutralParams = connection_params;

            // The repository is set before the database is connected. Both setters return true, so
            // their results carry no information.
            SetWorkingRepository(working_repository);
            SetWorkingDataBase(connection_params);
        }

        #endregion

        #region Private & Public Methods

        #region DBConections and Configuration

        /// <summary>
        /// Sets working repository
        /// </summary>
        /// <param name="working_repository">RepositoryHelper</param>
        /// <returns>true</returns>
        public bool SetWorkingRepository(RepositoryHelper working_repository)
        {
            _working_repository = working_repository;
            return true;
        }

        /// <summary>
        /// Sets database order
        /// </summary>
        /// <param name="connection_params"></param>
        /// <returns>true</returns>
        public bool SetWorkingDataBase(Neutral_BBDD.Estructuras.ParametrosConexion connection_params)
        {
            // The parameters are stored before connecting, so they are already updated even if
            // connectDataBase throws.
            _neutralParams = connection_params;
            // Closing and disposing the old connection first means that calling this again after
            // construction leaves only one connection open per instance.
            if (_working_database != null)
            {
                _working_database.disconnectDataBase();
                _working_database.Dispose();
            }
            _working_database = new Neutral_BBDD.Neutral_BBDD();
           _working_database.connectDataBase(connection_params);
            return true;
        }

        #endregion

        #region Document Modification, Upload and Extract information Methods

        /// <summary>
        /// Searches documents in the repository
        /// </summary>
        /// <param name="current_filter">Current filters</param>
        /// <param name="search_expresion">Text to search</param>
        /// <param name="documentsAccountingStatusFilters">Accounting statuses to filter by</param>
        /// <returns>Query result</returns>
        public XElement SearchDocuments(XElement current_filter, string search_expresion, List<DocumentEnums.AccountingStatus> documentsAccountingStatusFilters)
        {
            // Builds the query XML from the filter, search text and statuses, then runs it against
            // the repository unchanged.
            XElement searchQuery = SearchDocumentsFilter(current_filter, search_expresion, documentsAccountingStatusFilters);
            XElement result = _working_repository.Query(searchQuery);
            return result;
        }
        /// <summary>
        /// Gets a document with its base64Binary string format content
        /// </summary>
        /// <param name="guid_document">Document guid</param>
        /// <returns>A document & base64binary content</returns>
        public XElement GetDocumentById(string guid_document)
        {
            // Same repository call as GetDocument, with the guid passed straight through.
            XElement result = _working_repository.Query(guid_document);
            return result;
        }

        /// <summary>
        /// Updates all data from document
        /// </summary>
        /// <param name="document">Updated document</param>
        /// <returns>If the document has been updated or not</returns>
        public bool SaveDocument(XElement document, Elredor.NavegaDoc.Utils.UserProfile user_profile)
        {
            // Entity and book account processing runs first, so the metadata state computed next
            // is based on the document as that step leaves it.
            NewBookAccount_EntityProcess(document);

            DocumentEnums.MetadataState metadataState = ContamaticaBR.GetMetadataDocumentStatus(document, user_profile);
            DocumentWraper.SetMetadataState(document, metadataState);

            // Writes the whole element, including the metadata state just set.
            return _working_repository.UpdateDocument(document);
        }

        public bool UpdateDocument(XElement document)
        {
            // Unlike SaveDocument, this writes the document exactly as given, with no entity
            // processing and no metadata state update.
            return _working_repository.UpdateDocument(document);             
        }

        public bool ChangeDocumentsExportState(List<XElement> xEDocList, DocumentEnums.ExportState exportState)
        {
            // Starts true, so an empty list returns true.
            bool Result = true;
            string guidDoc;

            foreach (XElement xEDoc in xEDocList)
            {
                guidDoc = DocumentWraper.GetGuid(xEDoc);
                // Because && short-circuits, once one document returns false the remaining ones
                // are never changed and the result stays false. For example, with three documents
                // where the second fails, the third is skipped.
                Result = Result && ChangeDocumentExportState(guidDoc, exportState);
            }


            return Result;
        }

        /// <summary>
        /// Change document export state
        /// </summary>
        /// <param name="guid_document"></param>
        /// <param name="exportState"></param>
        /// <returns></returns>
        private bool ChangeDocumentExportState(string guid_document, DocumentEnums.ExportState exportState)
        {
            // Stays true when the lock succeeds but the query returns null, so a document the
            // query does not return counts as success with nothing written.
            bool result_ok = true;
            bool block = false;
            try
            {
                // Se realiza la operación
                block = _working_repository.LockDocument(guid_document);
                if (!block)
                {
                    return false;
                }
                XElement doc = _working_repository.Query(guid_document);
                if (doc != null)
                {
                    DocumentWraper.SetExportState(doc, exportState);
                    if (exportState == DocumentEnums.ExportState.NotProcessed)  // si, además, se pone a no exportado, se limpian los estados de contamática
                    {
                        DocumentWraper.SetContamaticaState(doc, DocumentEnums.ContamaticaStatus.NotSent);
                    }
                    // The outcome of the repository write becomes the result. The local element is
                    // then emptied and released before the unlock in finally.
                    result_ok = _working_repository.UpdateDocument(doc);
                    doc.RemoveAll();
                    doc = null;
                }
            }
            catch (Exception exc)
            {
                // Any exception from the lock, query or update is logged through the base class
                // and reported as false, and the finally block still unlocks if the lock was
                // taken.
                base.WriteLog(exc);
                result_ok = false;
            }
            finally
            {
                if (block) // Si se bloqueó, se desbloquea
                {
                    _working_repository.UnLockDocument(guid_document);
                }
            }
            return result_ok;
        }

        #endregion

        #region Document & Types classifier

        /// <summary>
        /// Gets next reference number from NAV_Sequential. If only_get is TRUE, the number is obtained, not used.
        /// If only_get is FALSE, the number is taken, not obtained. The value is inserted in NAV_Sequential
        /// </summary>
        /// <param name="only_get">Only obtains the number, without taking it</param>
        public string GetNextDocumentReferenceNumber(bool only_get)
        {
            // Delegates to the type-level ClassifierBR call with this instance's open connection,
            // passing only_get through unchanged.
            return ClassifierBR.GetNextDocumentReferenceNumber(_working_database, only_get);
        }

        public bool RenumerateDocuments (List<string> documents, string prefix, string start_count)
        {
            // A new ClassifierBR is built on each call from the current repository, session and
            // parameters, so values replaced by the SetWorking methods are picked up.
            ClassifierBR classifier_br = new ClassifierBR(this._working_repository, this._elredorSession, this._neutralParams);
            return classifier_br.RenumerateDocuments(documents, prefix, start_count);
        }

        #endregion

        #region Folder Manager
                
        public bool SetDocumentsToVerify(List<string> selectedIdDocument)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            return contamatica_br.SetDocumentsToVerify(selectedIdDocument);
        }

        public XElement GetDocumentsByFilter(XElement documents_filter)
        {
            // Reduces the incoming filter to its company and period data and builds the base
            // metadata query from that. The rest of the incoming filter is read only for the
            // pager.
            XElement companyPeriodInfo = FiltersHelper.GetCompanyPeriodInfo(documents_filter);
            XElement metadataFilter = SearchFiltersBuilder.BuildMetadataFilter2(companyPeriodInfo);

            XElement documentsBox = metadataFilter.Element(DocumentsNode);

            string nextCabinet = string.Empty;
            // The pager is an optional fichaFilterData entry whose ficha_id is 'paginator'. Only a
            // non-empty next_cabinet attribute on it changes the query.
            XElement pagerNode = documents_filter.XPathSelectElement("//trandataroot/fichasFilters/fichaFilterData[@ficha_id='paginator']");
            if (pagerNode != null)
            {
                XAttribute nextCabinetAttr = pagerNode.Attribute("next_cabinet");
                if (nextCabinetAttr != null)
                {
                    nextCabinet = nextCabinetAttr.Value;
                }
            }

            // Without a next cabinet the base query is sent unchanged. With one, the records count
            // node is detached and then added to a new box, so it is moved rather than copied, and
            // a cabinet range node formatted with the value follows it. For example, next_cabinet
            // 'X' gives a box holding the records count and the range node built from 'X'. A
            // documents box without a records count node makes Remove throw.
            if (!string.IsNullOrEmpty(nextCabinet))
            {
                XElement recordsCountNode = documentsBox.Element(RecordsCountNode);

                recordsCountNode.Remove();

                XElement boxNode = XElement.Parse(BoxNodeWithoutClasses);
                documentsBox.Add(boxNode);
                boxNode.Add(recordsCountNode);

                XElement customGeneralIndexClassificationNode;
                customGeneralIndexClassificationNode = XElement.Parse(string.Format(CustomGeneralIndexClassificationNodeWithCabinetsRange, nextCabinet));
                boxNode.Add(customGeneralIndexClassificationNode);
            }

            // Se realiza la consulta...
            XElement result = _working_repository.Query(metadataFilter);

            return result;
        }

        public XElement GetDocumentsByFilter(XElement documents_filter, string document_type, string contamatica_state)
        {
            XElement companyPeriodInfo = FiltersHelper.GetCompanyPeriodInfo(documents_filter);
            // Same box rebuilding as the pager overload, but always applied. The box gets two
            // criteria: a feature node formatted with contamatica_state, and the cabinet range
            // template formatted with document_type.
            XElement metadataFilter = SearchFiltersBuilder.BuildContamaticaFilter(companyPeriodInfo);

            XElement documentsBox = metadataFilter.Element(DocumentsNode);

            XElement recordsCountNode = documentsBox.Element(RecordsCountNode);

            // Detached before being added to boxNode, so it moves out of documentsBox instead of
            // being copied.
            recordsCountNode.Remove();

            XElement boxNode = XElement.Parse(BoxNodeWithoutClasses);
            documentsBox.Add(boxNode);
            boxNode.Add(recordsCountNode);

            XElement customFeatureClassificationNode;
            customFeatureClassificationNode = XElement.Parse(string.Format(CustomFeatureClassificationNode, contamatica_state));
            boxNode.Add(customFeatureClassificationNode);

            XElement customGeneralIndexClassificationNode;
            customGeneralIndexClassificationNode = XElement.Parse(string.Format(CustomGeneralIndexClassificationNodeWithCabinetsRange, document_type));
            boxNode.Add(customGeneralIndexClassificationNode);

            // Se realiza la consulta...
            XElement result = _working_repository.Query(metadataFilter);

            return result;
        }
        #endregion

        #region Document Options

        public bool ChangeDocumentsType(List<string> document_ids, DocumentEnums.Type new_document_type, XElement current_filters)
        {
            ClassifierBR classifier_br = new ClassifierBR(_working_repository, this._elredorSession, this._neutralParams);
            // The type change is carried out by a ClassifierBR built for this call, with the ids,
            // new type and filters passed through.
            return classifier_br.ChangeEff2Type(document_ids, new_document_type, current_filters);
        }

        public bool ChangeDocumentsAndAccountingStatus(List<string> document_ids, DocumentEnums.Type new_document_type, DocumentEnums.AccountingStatus accountingStatus, DocumentEnums.AccountingStatusSrc accountingStatusSrc, XElement current_filters)
        {
            ClassifierBR classifier_br = new ClassifierBR(_working_repository, this._elredorSession, this._neutralParams);
            // Same as ChangeDocumentsType, but the accounting status and its source are set in the
            // same ClassifierBR call.
            return classifier_br.ChangeEff2TypeAndAccountingStatus(document_ids, new_document_type, accountingStatus, accountingStatusSrc, current_filters);
        }

        public bool ChangeAccountingStatus(List<string> document_ids, DocumentEnums.AccountingStatus accountingStatus, XElement current_filters)
        {
            ContamaticaBR contamatica_BR = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            return contamatica_BR.SetAccountingStatus(document_ids, accountingStatus);
        }

        public bool ChangeAccountingStatusSrc (List<string> document_ids, DocumentEnums.AccountingStatusSrc accountingStatusSrc, XElement current_filters)
        {
            ContamaticaBR contamatica_BR = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            return contamatica_BR.SetAccountingStatusSrc(document_ids, accountingStatusSrc);
        }

        public bool ChangeAccountingStatus(List<XElement> documents, DocumentEnums.AccountingStatus accountingStatus, DocumentEnums.AccountingStatusSrc accountingStatusSrc, XElement current_filters)
        {
            ContamaticaBR contamatica_BR = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            // Each status overload builds a new ContamaticaBR and forwards its documents and
            // values, either as guid strings or as document elements.
            return contamatica_BR.SetAccountingStatus(documents, accountingStatus, accountingStatusSrc);
        }

        public bool ChangeAccountingStatus(List<XElement> documents, DocumentEnums.AccountingStatus accountingStatus, XElement current_filters)
        {
            ContamaticaBR contamatica_BR = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            return contamatica_BR.SetAccountingStatus(documents, accountingStatus);
        }

        public bool ChangeAccountingStatusSrc(List<XElement> documents, DocumentEnums.AccountingStatusSrc accountingStatusSrc, XElement current_filters)
        {
            ContamaticaBR contamatica_BR = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            return contamatica_BR.SetAccountingStatusSrc(documents, accountingStatusSrc);
        }

        public bool AddDocumentsToContamaticaFlow(List<string> documents_guids_list)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            return contamatica_br.AddDocumentsToContamaticaFlow(documents_guids_list);
        }

        public bool AddDocumentsToContamaticaFlow(XElement filters, string document_type)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            // Selects documents through filters and document_type instead of an explicit guid
            // list.
            return contamatica_br.AddDocumentsToContamaticaFlow(filters, document_type);
          
        }
       
        public bool SendDocumentsToContamaticaServer(List<string> selected_guid_documents_to_send, IBatchManager batch_manager, string validation_Type)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            // batch_manager and validation_Type are passed through unchanged, and the sending
            // itself is done by ContamaticaBR.
            return contamatica_br.SendDocumentsToContamaticaServer(selected_guid_documents_to_send, batch_manager, validation_Type);
        }

        /// <summary>
        /// Update the Basic MetaData (General Index) 
        /// </summary>
        /// <param name="documentList"></param>
        /// <param name="document">Document to update</param>
        /// <returns></returns>
        public bool UpdateBasicMetadata(List<XElement> documentList, XElement document)
        {
            bool result_ok = true;
            try
            {
                // Any exception from the update is caught without logging and turned into false.
                result_ok = _working_repository.UpdateDocument(document);
            }
            catch
            {
                result_ok = false;
            }
            return result_ok;
        }

        /// <summary>
        /// Gets metadata info from query.
        /// </summary>
        /// <param name="guidEff2"></param>
        /// <returns></returns>
        public XElement GetMetadataInfo(string guidEff2)
        {
            // Reads the general index for the given guid straight from the repository.
            XElement result = _working_repository.GetGeneralIndex(guidEff2);
            return result;
        }

        /// <summary>
        /// Gets Contamatica Terceros (suppliers or Clients)
        /// </summary>
        /// <param name="periodId">Companya-period id</param>
        /// <returns>Terceros list</returns>
        public DataTable GetTerceros(int periodId)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(_working_repository, _elredorSession, _neutralParams);
            return contamatica_br.GetTerceros(periodId);
        }

        public DataTable GetTercerosFiscales(int id_categoria, TerceroBR.TipoNombreTabla tipo_categoria,
                                             NavegaDocEnums.SoftwareGestion software_origen)
        {
            // FiscalBR receives the parameters and repository in the opposite order to the other
            // helpers, and no session.
            FiscalBR fiscal_br = new FiscalBR(_neutralParams, _working_repository);
            return fiscal_br.GetEntitiesForFiscal(id_categoria, tipo_categoria, software_origen);
        }
        #endregion

        #region Images and Preview Methods

        /// <summary>
        /// Combines all documents into 1 document
        /// </summary>
        /// <param name="destinationPath">Where to store the document</param>
        /// <param name="documentList">Documents to combine</param>
        /// <returns></returns>
        public string CombineDocuments(string destinationPath, List<XElement> documentList)
        {
            // Opens one stream per page of every document, in list order and then page order, and
            // hands them all to the combiner.
            List<Stream> documents = GetEffDocuments(documentList);
            string outputFilePath = Utils.Utils.CombineDocuments(destinationPath, documents);

            // The page streams are closed only after the combine call has returned.
            foreach (Stream image in documents)
            {
                image.Close();
                image.Dispose();
            }

            return outputFilePath;
        }

        /// <summary>
        /// Combines all documents into 1 document
        /// </summary>
        /// <param name="documentList">Documents to combine</param>
        /// <returns></returns>
        public Stream CombineDocuments(List<XElement> documentList)
        {
            List<Stream> documents = GetEffDocuments(documentList);
            // Same page gathering as the path overload, but the combined result comes back as a
            // stream instead of a file path, and the page streams are closed after the call.
            Stream outputFilePath = Utils.Utils.CombineDocuments(documents);

            foreach (Stream image in documents)
            {
                image.Close();
                image.Dispose();
            }

            return outputFilePath;
        }

        #endregion

        public XElement CreateSeparatedDocumentsFromEff2(XElement document)
        {
            ClassifierBR classifier_br = new ClassifierBR(_working_repository, _elredorSession, _neutralParams);
            // Only the guid of the given element is passed on, so any unsaved changes in the
            // element are not used.
            return classifier_br.CreateSeparatedDocumentsFromEff2(DocumentWraper.GetGuid(document));
        }

        public List<XElement> GetDocuments(List<string> id_document_list)
        {
            // Makes one repository query per id, in the given order. Whatever Query returns, null
            // included, is added, and an empty list gives an empty result.
            List<XElement> result = new List<XElement>();
            foreach (string id_document in id_document_list)
            {
                result.Add(GetDocument(id_document));
            }
            return result;
        }

        public XElement GetDocument(string id_document)
        {
            XElement result = _working_repository.Query(id_document);
            return result;
        }

        public XElement CreateNewJoinedDocument(List<string> documents_guids, XElement current_filters)
        {
            ClassifierBR classifier_br = new ClassifierBR(_working_repository, _elredorSession, _neutralParams);

            // The new document's type comes from the boxkey attribute of the first box in the
            // filters. Enum.Parse accepts a member name or number, is case-sensitive and throws
            // ArgumentException for anything else, and a missing attribute throws
            // NullReferenceException.
            XElement box_data = FiltersHelper.GetFirstBoxData(current_filters);
            string box_doc_type_str = box_data.Attribute("boxkey").Value;
            DocumentEnums.Type doc_type = (DocumentEnums.Type)Enum.Parse(typeof(DocumentEnums.Type), box_doc_type_str);
            XElement document = classifier_br.CreateNewJoinedDocumentAndUpdateTypeAndCabinet(documents_guids, doc_type, current_filters);


            return document;
        }

        #region Private Methods

        private List<string> GetEffDocumentGuidListToSend(string guidCabinetCatalogo, string sentEnvio)
        {

            // The template is filled with the cabinet guid, the enum names OK and Manual (enum
            // values format as their names) and sentEnvio, then parsed into a query element.
            string sQuery = string.Format(NAV_GET_CABINET_EFF_DOCUMENTS, guidCabinetCatalogo, DocumentEnums.AccountingStatus.OK, DocumentEnums.AccountingStatusSrc.Manual, sentEnvio);
            XElement preQueryResult = _working_repository.Query(XElement.Parse(sQuery));
            
            List<string> result = new List<string>();
            // Each match of QueryGuidPattern adds the value of its GuidPattern element, and a
            // match without one throws NullReferenceException.
            foreach (XElement document in preQueryResult.XPathSelectElements(QueryGuidPattern))
            {
                result.Add(document.XPathSelectElement(GuidPattern).Value.ToString());
            }
            return result;
        }

        private List<string> GetVOCDocumentGuidListToSend(string guidCabinetCatalogo)
        {

            // Same as the EFF lookup, but it uses the VOC template and takes no send argument.
            string sQuery = string.Format(NAV_GET_CABINET_VOC_DOCUMENTS, guidCabinetCatalogo, DocumentEnums.AccountingStatus.OK, DocumentEnums.AccountingStatusSrc.Manual);
            XElement preQueryResult = _working_repository.Query(XElement.Parse(sQuery));
            
            List<string> result = new List<string>();
            foreach (XElement document in preQueryResult.XPathSelectElements(QueryGuidPattern))
            {
                result.Add(document.XPathSelectElement(GuidPattern).Value.ToString());
            }
            return result;
        }

        private List<string> GetRelatedTicketsAccountsList(string refofbatch)
        {
            // Looks tickets up by refofbatch and adds SWGDataLinked.Intalados as a fourth template
            // argument.
            string sQuery = string.Format(NAV_GET_CABINET_EFF_TICKETS, refofbatch, DocumentEnums.AccountingStatus.OK, DocumentEnums.AccountingStatusSrc.Manual, DocumentEnums.SWGDataLinked.Intalados);
            XElement preQueryResult = _working_repository.Query(XElement.Parse(sQuery));

            List<string> result = new List<string>();
            foreach (XElement document in preQueryResult.XPathSelectElements(QueryGuidPattern))
            {
                result.Add(document.XPathSelectElement(GuidPattern).Value.ToString());
            }
            
            return result;
        }

        private DataRow GetStructureFromDatabase(string id_document)
        {
            DataTable dataTable = new DataTable();
            // A null id becomes empty and each single quote is doubled, so an id such as a'b
            // appears as a''b inside the SQL text.
            string sQuery = string.Format(NAV_GET_CABINET_STRUCTURE_SQL, (id_document ?? string.Empty).Replace("'", "''"));
            _working_database.consulta(sQuery, dataTable);

            // Only the first row is returned, and an empty result makes Rows[0] throw
            // IndexOutOfRangeException.
            return dataTable.Rows[0];
        }

        /// <summary>
        /// Gets Cabinet Pages (Images) 
        /// </summary>
        /// <param name="document_id">Cabinet document id</param>
        /// <param name="image_id">Cabinet page/image id</param>
        /// <returns>Cabinet document page (Image) stream</returns>
        public Stream GetDocumentImage(string document_id, string image_id)
        {
            // The caller receives the stream and is responsible for closing it, as
            // CombineDocuments does for the streams gathered by GetEffDocuments.
            Stream result = _working_repository.GetDocumentImage(document_id, image_id);
            return result;
        }

        public Stream GetDocumentImageThumbnail(string document_id, string image_id)
        {

            // Same lookup as GetDocumentImage, but through the repository's thumbnail call.
            Stream result = _working_repository.GetDocumentThumbnail(document_id, image_id);
            return result;
        }

        public Stream GetDocumentImageForOCR(string document_id, string image_id)
        {

            // Same lookup as GetDocumentImage, but through the repository's OCR image call.
            Stream result = _working_repository.GetDocumentOCRImage(document_id, image_id);
            return result;

        }

        /// <summary>
        /// Gets all documents for CombineDocument
        /// </summary>
        /// <param name="documentList">Documents</param>
        /// <returns></returns>
        private List<Stream> GetEffDocuments(List<XElement> documentList)
        {
            List<Stream> images = new List<Stream>();

            foreach (XElement document in documentList)
            {
                string guid_document = DocumentWraper.GetGuid(document);
                // Pages are numbered from 1 up to and including the page count, so a count of 0
                // adds nothing for that document. For example, documents with 2 and 3 pages give
                // five streams in the order doc1 p1, doc1 p2, doc2 p1, doc2 p2, doc2 p3.
                int totalImages = DocumentWraper.GetPageCount(document);
                for (int i = 1; i <= totalImages; i++)
                {
                    // The page is copied into a new element before its guid is read, leaving the
                    // source document unchanged. The image is then requested by document guid and
                    // page guid.
                    XElement finalDocument = new XElement(DocumentWraper.GetPage(document, i));
                    string id_document = DocumentPageWrapper.GetGuid(finalDocument);
                    images.Add(GetDocumentImage(guid_document, id_document));
                }
            }
            return images;
        }

        /// <summary>
        /// Processes the book accounts and entities of the document.
        /// </summary>
        /// <param name="document">Document to update</param>
        private void NewBookAccount_EntityProcess(XElement document)
        {
            AccountingExpertBR accExpr = new AccountingExpertBR(_neutralParams, _working_repository);
            // Returns nothing, so any effect on the document is made on the passed element itself,
            // which SaveDocument then computes the state for and saves.
            accExpr.NewBookAccount_EntityProcess(document);
        }

        /// <summary>
        /// Builds the search query from the current filters, the search text and the accounting statuses
        /// </summary>
        /// <param name="current_filter">Current filters</param>
        /// <param name="search_expresion">Text to search</param>
        /// <param name="documentsAccountingStatusFilters">Accounting statuses to filter by</param>
        /// <returns>Search query</returns>
        private static XElement SearchDocumentsFilter(XElement current_filter, string search_expresion, List<DocumentEnums.AccountingStatus> documentsAccountingStatusFilters)
        {
            List<string> fichaIds = new List<string>();
            fichaIds.Add(SearchFichaId1);
            fichaIds.Add(SearchFichaId2);
            fichaIds.Add(SearchFichaId3);
            fichaIds.Add(SearchFichaId4);
            fichaIds.Add(SearchFichaId5);
            fichaIds.Add(SearchFichaId6);
            fichaIds.Add(SearchFichaId7);
            // The seven ficha ids are passed to BuildSearchFilter together with the current filter
            // to produce the base search query.
            XElement searchFilter = SearchFiltersBuilder.BuildSearchFilter(current_filter, fichaIds);

            XElement documentsBox = searchFilter.Element(DocumentsNode);
            XElement recordsCountNode = documentsBox.Element(RecordsCountNode);
            // Formatted with Verified, Exported and Processed in that order, and used by both
            // branches below.
            XElement statesNode = XElement.Parse(string.Format(SearchStatesNode, DocumentEnums.ContamaticaStatus.Verified, DocumentEnums.ExportState.Exported, DocumentEnums.ExportState.Processed));

            XElement boxNode;
            // With a records count node, the box holds the count, the states and optional
            // accounting statuses. Without one, the box is a copy of the states node itself, so
            // the search expression below ends up inside it.
            if (recordsCountNode != null)
            {
                boxNode = XElement.Parse(BoxNodeWithoutClasses);
                // recordsCountNode still has documentsBox as its parent, so Add copies it, and the
                // copy survives the RemoveAll on documentsBox below.
                boxNode.Add(recordsCountNode);
                boxNode.Add(statesNode);
                // A null list throws here. For the list [OK], the filter node gets a child
                // formatted with OK, followed by the empty-status node, which is appended whenever
                // the list is not empty.
                if (documentsAccountingStatusFilters.Count > 0)
                {
                    XElement accountingStatusFilterNode = XElement.Parse(AccountingStatusFilterNode);
                    boxNode.Add(accountingStatusFilterNode);
                    XElement accountingStatusNode;
                    foreach (DocumentEnums.AccountingStatus accountingStatus in documentsAccountingStatusFilters)
                    {
                        accountingStatusNode = XElement.Parse(string.Format(AccountingStatusNode, accountingStatus.ToString()));
                        accountingStatusFilterNode.Add(accountingStatusNode);
                    }
                    XElement emptyAccountingStatusNode = XElement.Parse(string.Format(AccountingStatusEmptyNode));
                    accountingStatusFilterNode.Add(emptyAccountingStatusNode);
                }
            }
            else
            {
                boxNode = new XElement(statesNode);
            }

            if (!string.IsNullOrEmpty(search_expresion))
            {
                // SecurityElement.Escape turns <, >, &, " and ' into entities, so the user text
                // parses as character data. For example, a&b becomes a&amp;b inside the node.
                XElement searchExpressionNode = XElement.Parse(string.Format(SearchExpressionNode, System.Security.SecurityElement.Escape(search_expresion)));
                boxNode.Add(searchExpressionNode);
            }
            // Removes every other child and attribute of documentsBox, leaving boxNode as its only
            // content.
            documentsBox.RemoveAll();
            documentsBox.Add(boxNode);

            // Any ordering the filter had is replaced by the default order, and a filter without
            // an order node makes RemoveNodes throw.
            XElement orderNode = searchFilter.Element(OrderNode);
            XElement defaultOrderNode = XElement.Parse(DefaultOrderNode);
            orderNode.RemoveNodes();
            orderNode.Add(defaultOrderNode);
            return searchFilter;
        }
        #endregion

        #endregion
    }
}
