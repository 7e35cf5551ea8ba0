/*
 * Classifies imported documents kept in a document repository. It changes their type and
 * accounting status, fills company and period data from filter XML, splits or joins their pages,
 * renumbers them and hands them to the Contamatica flow. A ClassifierBR is bound to one
 * repository, one session and one database connection, all set in the constructor. Most operations
 * read a document by guid as an XElement, edit it through DocumentWraper helpers and write it back
 * with UpdateDocument or UpdateDocumentAndCabinet. New reference numbers come from a counter row
 * in the database, padded to five digits, and flow or server work goes to a new ContamaticaBR on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Elredor.ContamaticaUtils;
using Elredor.DocumentRepository;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using static Elredor.Neutral_BBDD.Estructuras;
using O2S.Components.PDFRender4NET;
using Elredor.JalveZo;
using System.Data;
using Elredor.Interfaces.IBatchManager;


namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Image requests from IDocumentImagesBR are forwarded straight to the working repository.
    /// Every other method shares the fields below, so swapping the repository or database through
    /// the setters changes the target of every later call on the same instance.
    /// </summary>
    public class ClassifierBR : Utils.AsyncInvoker, IDocumentImagesBR
    {
        /// <summary>
        /// Repository used for every document query, lock, update, delete and image read in this
        /// class.
        /// </summary>
        private RepositoryHelper m_workingRepository;
        /// <summary>
        /// Kept so that the AccountingExpertBR and ContamaticaBR helpers created per call reach the
        /// same database as this instance.
        /// </summary>
        private ParametrosConexion m_connection_params;
        /// <summary>
        /// Open connection used only for reference-number generation and the company/period cache;
        /// it is replaced whenever SetWorkingDataBase runs.
        /// </summary>
        private Elredor.Neutral_BBDD.Neutral_BBDD m_working_database;
        /// <summary>
        /// Supplies the user id, role, cabinet, accounting master and client account that are
        /// stamped onto documents and used in filters.
        /// </summary>
        private Session m_current_session;
        
        public ClassifierBR(RepositoryHelper working_repository, Session current_session, ParametrosConexion connection_params)
        {
            // The session is stored before the setters run, although neither setter reads it.
            m_current_session = current_session;
            SetWorkingRepository(working_repository);
            SetWorkingDataBase(connection_params);
        }

        public bool SetWorkingRepository(RepositoryHelper working_repository)
        {
            m_workingRepository = working_repository;
            return true;
        }

        /// <summary>
        /// Disconnects and disposes any previous connection before opening a new one, so only one
        /// connection is held per instance; the return value is always true, and a failing connect
        /// surfaces only as an exception from connectDataBase.
        /// </summary>
        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            m_connection_params = connection_params;
            if (m_working_database != null)
            {
                m_working_database.disconnectDataBase();
                m_working_database.Dispose();
            }
            m_working_database = new Elredor.Neutral_BBDD.Neutral_BBDD();
            m_working_database.connectDataBase(connection_params);
            return true;
        }

        /// <summary>
        /// Gets all the companies and thy corresponding periods existing in the current cliente account.
        /// </summary>
        /// <returns> a dataset with it filled.</returns>
        public DataSet GetCompanyPeriodData(bool force_reload)
        {
            // force_reload is passed through unchanged; the cache decides whether to query the
            // working database again.
            return CompaniesAndPeriodsCache.GetCompanyPeriodData(m_working_database, force_reload);
        }

        /// <summary>
        /// Creates a new NavDoc document from an image file without any company/period/type data.
        /// </summary>
        /// <param name="image_stream"></param>
        /// <param name="current_filters"></param>
        /// <returns></returns>
        public string AddUnClassifiedDocument(Stream image_stream, XElement current_filters, string document_description)
        {
            // A new importer is built on each call around the current repository, and the document
            // is tagged with the session's cabinet, accounting master, client account and user.
            DocumentsImportBR import_br = new DocumentsImportBR(m_workingRepository);
            return import_br.ImportOneSimpleDocument(image_stream, current_filters, document_description, m_current_session.GuidCabinet, m_current_session.GuidAccountingMaster, m_current_session.IdCuentaCliente, m_current_session.UserId);
        }

        /// <summary>
        /// Overload that imports from a file path instead of a stream and returns a list of strings
        /// produced by ImportOneDocumentQuickly; import_order and import_as_document are forwarded
        /// unchanged.
        /// </summary>
        public List<string> AddUnClassifiedDocument(string document_image_path, XElement current_filters, DateTime creation_date, int import_order, bool import_as_document, string document_description)
        {
            DocumentsImportBR import_br = new DocumentsImportBR(m_workingRepository);
            return import_br.ImportOneDocumentQuickly(
                document_image_path,
                current_filters,
                creation_date,
                import_order,
                import_as_document,
                document_description,
                m_current_session.GuidCabinet, 
                m_current_session.GuidAccountingMaster,
                m_current_session.IdCuentaCliente,
                m_current_session.UserId);
        }

        /// <summary>
        /// Applies a type and accounting status to each document in turn, then runs accounting
        /// classification on it. Users with the USU role skip documents whose status is already
        /// REJECTED, and those documents are neither changed nor classified.
        /// </summary>
        public bool ChangeEff2TypeAndAccountingStatus(List<string> document_list, DocumentEnums.Type new_document_type, DocumentEnums.AccountingStatus accountingStatus,
            DocumentEnums.AccountingStatusSrc accountingStatusSrc, XElement filters_data)
        {
            bool ok = true;
            AccountingExpertBR accounting_br = new AccountingExpertBR(m_connection_params, m_workingRepository);
            foreach (String doc in document_list)
            {
                //if user is ROL_USUARIO (the documents only owned by him)
                if (m_current_session.Rol == Elredor.JalveZo.ElredorUser.Rol.USU)
                {
                    // The extra query is made only for USU users, to read the current accounting
                    // status before anything is changed.
                    XElement document = m_workingRepository.Query(doc);
                    DocumentEnums.AccountingStatus status = DocumentWraper.GetAccountingStatus(document);
                    if (status == DocumentEnums.AccountingStatus.REJECTED)
                    {
                        continue;
                    }
                }
                // Because of short-circuit evaluation, once one document returns false the
                // remaining documents skip the type change but are still classified, and the
                // overall result stays false.
                ok = ok && ChangeEff2TypeAndAccountingStatus(doc, new_document_type, accountingStatus, accountingStatusSrc, filters_data);
                accounting_br.Classify(doc);
            }
            return ok;
        }

        /// <summary>
        /// sets the filters/ data a list of documents, the new_documnet_type can be either BPRO,SPRO,STAT or DUPL.
        ///  when the new type value is different than already existing one  
        ///  the values of {ID/VAT}  {TITULAR/ TERCEROS} are set following the next rule 
        ///     filters = TERCEROS   new_type = BPRO => {ID/VAT}  {TITULAR}
        ///     filters = TERCEROS   new_type = SPRO => keep values
        ///     filters = TERCEROS   new_type = STAT => {ID/VAT}  {TITULAR}    
        ///     filters = TERCEROS   new_type = DUPL => {ID/VAT}  {TITULAR}  
        ///     filters = TITULAR    new_type = BPRO => keep values            
        ///     filters = TITULAR    new_type = SPRO =>  {ID/VAT}  {TERCEROS}
        ///     filters = TITULAR    new_type = STAT => keep values
        ///     filters = TITULAR    new_type = DUPL => {ID/VAT}  {TERCEROS}
        /// </summary>
        /// <param name="document_list"></param>
        /// <param name="new_document_type"></param>
        /// <returns></returns>
        public bool ChangeEff2Type(List<string> document_list, DocumentEnums.Type new_document_type, XElement filters_data)
        {
            // Unlike the status variant, every document is processed even after a failure; the
            // result is false if any single call returned false.
            bool all_ok = true;
            bool approve_ok;
            foreach (String document_id in document_list)
            {
                approve_ok = false;
                approve_ok = ChangeEff2Type(document_id, new_document_type, filters_data);
                // Equivalent to all_ok = all_ok && approve_ok, written so that the call above
                // always runs.
                all_ok = !all_ok ? false : approve_ok;
            }
            return all_ok;
        }

        /// <summary>
        /// sets the filters/ data on a document, the new_documnet_type can be either BPRO,SPRO,STAT or DUPL.
        /// when the new type value is different than already existing one  
        /// the values of {ID/VAT}  {TITULAR/ TERCEROS} are set following the next rule 
        ///     filters = TERCEROS   new_type = BPRO => {ID/VAT}  {TITULAR}
        ///     filters = TERCEROS   new_type = SPRO => keep values
        ///     filters = TERCEROS   new_type = STAT => {ID/VAT}  {TITULAR}    
        ///     filters = TERCEROS   new_type = DUPL => {ID/VAT}  {TITULAR}  
        ///     filters = TITULAR    new_type = BPRO => keep values            
        ///     filters = TITULAR    new_type = SPRO =>  {ID/VAT}  {TERCEROS}
        ///     filters = TITULAR    new_type = STAT => keep values
        ///     filters = TITULAR    new_type = DUPL => {ID/VAT}  {TERCEROS}
        /// </summary>
        /// <param name="document_id"></param>
        /// <param name="new_document_type"></param>
        /// <returns></returns>
        public bool ChangeEff2Type(string document_id, DocumentEnums.Type new_document_type, XElement filters_data)
        {
            // Flow: lock, read, build the cabinet dictionary from the filters, adjust parties and
            // OCR fields, then save document and cabinet together. Any exception is logged and
            // turned into a false result, and the unlock in finally runs whether or not the save
            // succeeded.
            bool all_ok = false;
            bool locked = false;
            try
            {
                // The unlock in finally depends on this flag, so a failed lock is never released
                // by this method.
                locked = m_workingRepository.LockDocument(document_id);
                XElement document = m_workingRepository.Query(document_id);
                if (document != null)
                {
                    // Company/period entries derived from the filters; they are sent to
                    // UpdateDocumentAndCabinet together with the document.
                    Dictionary<string, string> dict = FiltersHelper.GetCompanyPeriodDataDictionaryFromFilter(filters_data);
                    if (new_document_type == DocumentEnums.Type.DUPL)
                    {
                        string dupl_display_name_user_id = m_current_session.UserId;
                        // For DUPL the current user id is recorded in the cabinet dictionary, not
                        // on the document itself.
                        dict.Add(AppTagsField.DUPLICATEST_DISPLAY_NAME_USER_ID, dupl_display_name_user_id);
                    }
                    string numReference = DocumentWraper.GetNumReference(document);
                    // A reference number is allocated only when the document has none, so calling
                    // this again keeps the number it already has.
                    if (string.IsNullOrEmpty(numReference))
                    {
                        // Taking a number advances the database counter, so every document
                        // reaching this line consumes one value.
                        numReference = GetNewDocumentReferenceNumber();
                        dict.Add(AppTagsField.NUM_REFERENCE, numReference);
                    }

                    if (new_document_type == DocumentEnums.Type.BPRO || new_document_type == DocumentEnums.Type.SPRO)
                    {

                        // BPRO and SPRO edits write into page-1 OCR data, so a placeholder OCR
                        // block with empty period and VAT is created first when page 1 has none.
                        if (DocumentWraper.GetOCRData(document, 1) == null)
                        {
                            document = ContamaticaBR.XElementAddNoOcrData(document, new_document_type, String.Empty, String.Empty);
                        }
                        // Only the first period entry in the filters is used; its PERIOD and VAT
                        // attributes become the party data written below.
                        XElement first_period_data = FiltersHelper.GetFirstPeriodata(filters_data);
                        string period = first_period_data.Attribute(FiltersTags.PERIOD).Value;
                        string vat = first_period_data.Attribute(FiltersTags.VAT).Value;
                        string titular_partyvatid = DocumentWraper.GetTitularPartyVatId(document);
                        string tercero_partyvatid = DocumentWraper.GetTerceroPartyVatId(document);
                        if (new_document_type == DocumentEnums.Type.BPRO)
                        {
                            // Turning the document into a purchase: the tercero is cleared when it
                            // already holds the filter VAT or equals the titular, then the titular
                            // and its original-value OCR fields are set from the filter VAT and
                            // period.
                            if (vat == tercero_partyvatid || titular_partyvatid == tercero_partyvatid)
                            {
                                DocumentWraper.SetTerceroParty(document, string.Empty, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TERCERO_PARTYVATID, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TERCERO_NAME, string.Empty);
                            }
                            DocumentWraper.SetTitularParty(document, vat, period);
                            SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TITULAR_PARTYVATID, vat);
                            SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TITULAR_NAME, period);
                        }
                        else if(new_document_type == DocumentEnums.Type.SPRO)
                        {
                            // Mirror of the BPRO branch: the titular is cleared when it holds the
                            // filter VAT or equals the tercero, then the tercero is set from the
                            // filter VAT and period.
                            if (vat == titular_partyvatid || titular_partyvatid == tercero_partyvatid)
                            {
                                DocumentWraper.SetTitularParty(document, string.Empty, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TITULAR_PARTYVATID, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TITULAR_NAME, string.Empty);
                            }
                            DocumentWraper.SetTerceroParty(document, vat, period);
                            SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TERCERO_PARTYVATID, vat);
                            SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TERCERO_NAME, period);
                        }
                        // BPRO and SPRO are stored as UNCLASIFIED with the party data filled in,
                        // so the type saved below is never BPRO or SPRO.
                        new_document_type = DocumentEnums.Type.UNCLASIFIED;
                        // Writes the reference number both to the document and into the page-1 OCR
                        // fields.
                        SetExtraAttributeValue(document, numReference);
                    }
                    // Only documents still NOT_ASSIGNED get their status source stamped as USER;
                    // any other status and its source are left as they are.
                    if (DocumentWraper.GetAccountingStatus(document) == DocumentEnums.AccountingStatus.NOT_ASSIGNED)
                    {
                        DocumentWraper.SetAccountingStatus(document, DocumentEnums.AccountingStatus.NOT_ASSIGNED);
                        DocumentWraper.SetAccountingStatusSrc(document, DocumentEnums.AccountingStatusSrc.USER);
                    }
                    DocumentWraper.SetType(document, new_document_type);
                    all_ok = m_workingRepository.UpdateDocumentAndCabinet(document, dict);
                    // Empties the local element once the update call has returned.
                    document.RemoveAll();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex);
                all_ok = false;
            }
            finally
            {
                if (locked)
                    m_workingRepository.UnLockDocument(document_id);
            }
            return all_ok;
        }
        public bool ChangeEff2TypeAndAccountingStatus(string document_id, DocumentEnums.Type new_document_type, DocumentEnums.AccountingStatus accountingStatus,
            DocumentEnums.AccountingStatusSrc accountingStatusSrc, XElement filters_data)
        {
            // Same lock, read, save and unlock pattern as ChangeEff2Type, except that the given
            // accounting status and source are always written, and DUPL documents are detached
            // from their company and period.
            bool all_ok = false;
            bool locked = false;
            try
            {
                locked = m_workingRepository.LockDocument(document_id);
                XElement document = m_workingRepository.Query(document_id);
                if (document != null)
                {
                    Dictionary<string, string> dict = FiltersHelper.GetCompanyPeriodDataDictionaryFromFilter(filters_data);
                    if (new_document_type == DocumentEnums.Type.DUPL)
                    {
                        string dupl_display_name_user_id = m_current_session.UserId;
                        // For DUPL the session user is written onto the document itself rather
                        // than into the cabinet dictionary.
                        DocumentWraper.SetUserId(document, dupl_display_name_user_id);
                        DocumentEnums.Type current_type = DocumentWraper.GetType(document);
                        // Party data is only reset when the document is still UNCLASIFIED, that
                        // is, when it was earlier set up as BPRO or SPRO through the party fields.
                        if (current_type == DocumentEnums.Type.UNCLASIFIED)
                        {
                            XElement first_period_data = FiltersHelper.GetFirstPeriodata(filters_data);
                            string vat = first_period_data.Attribute(FiltersTags.VAT).Value;
                            string currentTitularVat = DocumentWraper.GetTitularPartyVatId(document);
                            string currentTercerosVat = DocumentWraper.GetTerceroPartyVatId(document);
                            //reset of the Titular and the Tercero of the documentrepositoryinfo.xml if the vat used for the 
                            //user to create the document type SPRO or BPRO was the same of the one in the respective information is equal to the vat used
                            //as titular or Tercero
                            if (vat == currentTitularVat)
                            {
                                DocumentWraper.SetTitularParty(document, string.Empty, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TITULAR_PARTYVATID, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TITULAR_NAME, string.Empty);
                            }
                            if (vat == currentTercerosVat)
                            {
                                DocumentWraper.SetTerceroParty(document, string.Empty, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TERCERO_PARTYVATID, string.Empty);
                                SetExtraAttributeValue(document, AppTagsField.ORIGINAL_TERCERO_NAME, string.Empty);
                            }
                        }
                       
                        // Company and period are blanked on the document, and the dictionary is
                        // replaced by an empty one, so no company/period data from the filters
                        // reaches the cabinet update for DUPL.
                        DocumentWraper.SetCompanyGUID(document, String.Empty);
                        DocumentWraper.SetCompanyVatId(document, String.Empty);
                        DocumentWraper.SetPeriod(document, String.Empty);
                        DocumentWraper.SetPeriodName(document, String.Empty);
                        dict = new Dictionary<string, string>();
                    }
                    string numReference = DocumentWraper.GetNumReference(document);
                    // A number is allocated only when the document has none, and it is written
                    // directly on the document rather than through the dictionary.
                    if (string.IsNullOrEmpty(numReference))
                    {
                        numReference = GetNewDocumentReferenceNumber();
                        DocumentWraper.SetNumReference(document, numReference);
                    }

                    if (new_document_type == DocumentEnums.Type.BPRO || new_document_type == DocumentEnums.Type.SPRO)
                    {
                        XElement first_period_data = FiltersHelper.GetFirstPeriodata(filters_data);
                        string period = first_period_data.Attribute(FiltersTags.PERIOD).Value;
                        string vat = first_period_data.Attribute(FiltersTags.VAT).Value;
                        // Unlike ChangeEff2Type, the OCR block is rebuilt here with the filter
                        // period and VAT whether or not OCR data already existed.
                        document = ContamaticaBR.XElementAddNoOcrData(document, new_document_type, period, vat);
                        // As in ChangeEff2Type, BPRO and SPRO are saved as UNCLASIFIED.
                        new_document_type = DocumentEnums.Type.UNCLASIFIED;
                        SetExtraAttributeValue(document, numReference);
                    }
                    DocumentWraper.SetAccountingStatus(document, accountingStatus);
                    DocumentWraper.SetAccountingStatusSrc(document, accountingStatusSrc);
                    DocumentWraper.SetType(document, new_document_type);
                    all_ok = m_workingRepository.UpdateDocumentAndCabinet(document, dict);
                    document.RemoveAll();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex);
                all_ok = false;
            }
            finally
            {
                if (locked)
                    m_workingRepository.UnLockDocument(document_id);
            }
            return all_ok;
        }


        /// <summary>
        /// Stores a reference number in two places: the document's own field and a NUM_REFERENCE
        /// field in the page-1 OCR data, so both stay equal.
        /// </summary>
        private static void SetExtraAttributeValue(XElement document, string numReference)
        {
            DocumentWraper.SetNumReference (document, numReference);
            SetExtraAttributeValue(document, AppTagsField.NUM_REFERENCE, numReference);
        }

        /// <summary>
        /// Adds one named field to the page-1 OCR data. The existing OCR XML is serialised into a
        /// memory stream and loaded into a SemanticRegionCollection, or an empty collection is used
        /// when page 1 has none. The field is added with a rectangle built from an empty string,
        /// and the collection's DOM is converted back to an XElement that replaces page-1 OCR data.
        /// </summary>
        private static void SetExtraAttributeValue(XElement document, string field_name, string value)
        {

            MemoryStream ms = new MemoryStream();
            XElement xocr_data = DocumentWraper.GetOCRData(document, 1);
            SemanticRegionCollection ocr_data = new SemanticRegionCollection();
            if (xocr_data != null)
            {
                Elredor.NavegaDoc.Utils.Utils.XElementToStream(xocr_data, ms);
                // The stream must be rewound after writing, otherwise Load would start reading at
                // its end.
                ms.Seek(0, SeekOrigin.Begin);

                ocr_data.Load(ms);
            }
            else
            {
                ocr_data.LoadEmpty();
            }
            ocr_data.AddField(field_name, value, FieldInfo.String2Rectangle(string.Empty));
            System.Xml.XmlDocument odata = ocr_data.DomData;
            XElement odata_root = XElement.Load(new System.Xml.XmlNodeReader(odata));
            DocumentWraper.SetOCRData(document, 1, odata_root);
            // Disposed only on the normal path; an exception before this line leaves the stream to
            // the garbage collector.
            ms.Dispose();
        }

        public XElement CreateMultiPageEDoc(List<string> documents_guid_list, DocumentEnums.Type eff2Type, XElement filters)
        {
            // Thin alias for the join operation below.
            return CreateNewJoinedDocumentAndUpdateTypeAndCabinet(documents_guid_list, eff2Type, filters);
        }

        /// <summary>
        /// Gets a list of the documents that correspond to the given filters and the unclassified rol in the database.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<XElement> GetUnclassifiedDocumentList(XElement filter)
        {
            // Unclassified here means documents owned by the session user whose status is
            // NOT_ASSIGNED, as built in the filter below.
            string idUsuario = m_current_session.UserId;
            XElement query = BuildFilterForUnclassifiedDocuments(filter, idUsuario);
            XElement query_result = m_workingRepository.Query(query);
            return ExtractDocumentList(query_result);
        }

        private static List<XElement> ExtractDocumentList(XElement query_result)
        {
            List<XElement> query_result_list = new List<XElement>();
            // A null query result gives an empty list instead of null, and each direct child of
            // the result becomes one entry.
            if (query_result != null)
            {
                foreach (XElement documenttag in query_result.Elements())
                {
                    query_result_list.Add(documenttag);
                }
            }
            return query_result_list;
        }

        /// <summary>
        /// Builds the repository query: a FILTER root whose DOCUMENTTAGS holds an AND of user-id
        /// equality and status NOT_ASSIGNED, followed by the generic filter tags, the order-by
        /// element and finally the expand element, in that order.
        /// </summary>
        private static XElement BuildFilterForUnclassifiedDocuments(XElement filtros_externos, string idUsuario)
        {
            //construcción del filtro
            XElement filtro = new XElement(FiltersTags.FILTER);
            XElement documenttags = new XElement(FiltersTags.DOCUMENTTAGS);
            filtro.Add(documenttags);
            //filter
            filtro.Add(FiltersHelper.BuildFilterTags());
            //order_by
            filtro.Add(FiltersHelper.BuildOrderByElement());

            XElement idUsuario_exp = FiltersHelper.BuildOneLineFilter(
                FiltersHelper.FilterValues.Operator.EQUAL, AppTagsField.USER_ID,
                    FiltersTags.STRING, idUsuario);
            XElement status = FiltersHelper.BuildOneLineFilter(
                FiltersHelper.FilterValues.Operator.EQUAL, AppTagsField.STATUS,
                    AppTagsField.STAT, AppTagsField.NOT_ASSIGNED);
            // The AND wrapper comes from a fixed XML template, and both conditions are added as
            // its children.
            XElement and_filter = XElement.Parse(FiltersTags.AND_FILTERTAGS);
            and_filter.Add(idUsuario_exp);
            and_filter.Add(status);
            documenttags.Add(and_filter);
            //documenttags
            XElement expand = XElement.Parse(FiltersTags.EXPAND_DOCUMENTTAGS);
            filtro.Add(expand);
            return filtro;
        }

        /// <summary>
        /// Gets a list of the documents corresponding to the given list of documents guid.
        /// </summary>
        /// <param name="id_document_list"></param>
        /// <returns></returns>
        public List<XElement> GetDocuments(List<string> id_document_list)
        {
            // One repository query per id; the result keeps the input order and holds one entry
            // per id.
            List<XElement> document_list = new List<XElement>();
            foreach (string id_document in id_document_list)
            {
                document_list.Add(GetDocument(id_document));
            }
            return document_list;
        }

        /// <summary>
        /// Returns the XElement in docrepositoryInfor.xml containing all data of the document with the given guid id_document.
        /// </summary>
        /// <param name="id_document"></param>
        /// <returns></returns>
        public XElement GetDocument(string id_document)
        {
            return m_workingRepository.Query(id_document);
        }

        /// <summary>
        /// Creates a separated documents from the given document_guid moving all pages after the first one to new documents, created as a copy of the given document_guid
        /// </summary>
        /// <param name="document_guid"></param>
        /// <returns></returns>
        public XElement CreateSeparatedDocumentsFromEff2(string document_guid)
        {
            // Splits a multi-page document into one document per page. Each page from 2 onward
            // becomes a new document cloned from the original, with fresh document and page guids,
            // a new reference number and its own image. The original is then cut down to page 1,
            // saved and classified. The response holds the new documents followed by the original.
            XElement response = new XElement(FiltersTags.RESPONSE_RPC);
            XElement document = m_workingRepository.Query(document_guid);
            DocumentEnums.Type originalType = DocumentWraper.GetType(document);
            if (originalType == DocumentEnums.Type.UNCLASIFIED)
            {
                originalType = DocumentInvoiceWrapper.GetInvoiceType(document);
            }
            
            // Example: import order 7 with 3 pages gives the page-2 document order 7 and the
            // page-3 document order 8, because the post-increment hands out the current value
            // before advancing.
            int import_order = DocumentWraper.GetImportOrder(document);
            int lastPage = DocumentWraper.GetPageCount(document);
            // Pages are numbered from 1, and page 1 stays with the original, so a single-page
            // document skips the loop and is only rewritten with its own first page.
            for (int i=2;i<=lastPage;i++)
            {
                XElement documentPage = new XElement(DocumentWraper.GetPage(document, i));
                // The old page guid is captured before it is replaced, because the image is
                // fetched from the repository under the old guid.
                String documentPage_guid = DocumentPageWrapper.GetGuid(documentPage);

                string guidDocument = Guid.NewGuid().ToString();
                DocumentPageWrapper.SetGuid(documentPage, guidDocument);

                XElement new_document = new XElement(document);
                DocumentWraper.SetImportOrder(new_document, import_order++);
                // The clone starts with every page of the original, so all pages are removed
                // before the single split page is added.
                DocumentWraper.CleanAllPages(new_document);
                string new_documentID = Guid.NewGuid().ToString();
                DocumentWraper.SetGuid(new_document, new_documentID);
                string new_reference_number = GetNewDocumentReferenceNumber();
                DocumentWraper.SetNumReference(new_document, new_reference_number);
                DocumentWraper.AddPage(new_document, documentPage);
                //get the OCR result
                Stream newDocumentImageStream = m_workingRepository.GetDocumentOCRImage(document_guid, documentPage_guid);
                DocumentPageWrapper.SetImage(documentPage, newDocumentImageStream);
                newDocumentImageStream.Close();
                newDocumentImageStream.Dispose();
                m_workingRepository.AddDocument(new_document);
                response.Add(new_document);
                // Clears the image from the page element once the new document has been stored.
                DocumentPageWrapper.SetImage(documentPage, (Bitmap)null);
            }
            //Delete all the pages on the original document until only the firts one exist, so all the rest were created as a new document.
            XElement newFirstPageDocument = new XElement(DocumentWraper.GetPage(document, 1));
            DocumentWraper.CleanAllPages(document);
            DocumentWraper.AddPage(document, newFirstPageDocument);
            m_workingRepository.UpdateDocument(document);

            AccountingExpertBR accounting_br = new AccountingExpertBR(m_connection_params, m_workingRepository);
            // Only the original is classified here; the new documents are added but not
            // classified.
            accounting_br.Classify(document_guid);
            response.Add(document);
            return response;
        }

        /// <summary>
        /// Creates a new documentes based on the templates depending to the invoice_type and the data in the parameter filters_data
        /// </summary>
        /// <param name="documents_guids_to_join">Document guids to be joined</param>
        /// <param name="new_document_type"> type either DocumentEnums.Type.BPRO or DocumentEnums.Type.SPRO</param>
        /// <param name="filters_data"> data {PERIOD, VATID}</param>
        /// <returns></returns>
        public XElement CreateNewJoinedDocumentAndUpdateTypeAndCabinet(List<string> documents_guids_to_join, DocumentEnums.Type new_document_type, XElement filters_data)
        {
            // Merges the pages of every listed document into the first one, deletes the others,
            // then stamps company, period, a new reference number and NOT_ASSIGNED status from the
            // filters. Null filters return null before anything is changed.
            if (filters_data == null)
            {
                return null;
            }
            XElement first_doc = null;
            AccountingExpertBR accounting_br = new AccountingExpertBR(m_connection_params, m_workingRepository);
            foreach (string doc_guid in documents_guids_to_join)
            {
                XElement current_doc = m_workingRepository.Query(doc_guid);
                // The first guid in the list becomes the surviving document; its pages stay in
                // place and later pages are appended after them.
                if (first_doc == null)
                {
                    first_doc = current_doc;
                }
                else
                {
                    for (int i = 1; i <= DocumentWraper.GetPageCount(current_doc); i++)
                    {
                        XElement currentPage = new XElement(DocumentWraper.GetPage(current_doc, i));
                        // Copied pages lose their OCR data and get a new guid; the image is read
                        // under the old page guid captured just before the change.
                        DocumentPageWrapper.ClearOCRData(currentPage);
                        var guidPageCurrentPage = DocumentPageWrapper.GetGuid(currentPage);
                        string guidDocument = Guid.NewGuid().ToString();
                        DocumentPageWrapper.SetGuid(currentPage, guidDocument);
                        // Levanta la imagen
                        Stream currentPageImage = null;
                        currentPageImage = m_workingRepository.GetDocumentImage(doc_guid, guidPageCurrentPage);
                        DocumentPageWrapper.SetImage(currentPage, currentPageImage);
                        currentPageImage.Close();
                        currentPageImage.Dispose();
                        DocumentWraper.AddPage(first_doc, currentPage);
                        // The surviving document is saved after each appended page, so an
                        // exception partway keeps the pages already added.
                        m_workingRepository.UpdateDocument(first_doc);
                        DocumentPageWrapper.SetImage(currentPage, (Bitmap)null);
                    }
                    //Delete eff2 Document
                    m_workingRepository.DeleteDefinitely(doc_guid);
                }
                accounting_br.Classify(doc_guid);
            }

            DocumentWraper.SetType(first_doc, new_document_type);

            string new_company_name = string.Empty, new_company_vatid = string.Empty, new_company_guid = string.Empty;
            string new_period_name = string.Empty, new_period_guid = string.Empty;

            FiltersHelper.GetCompanyPeriodDataFromFilter(filters_data, ref new_company_name,
                ref new_company_vatid, ref new_company_guid, ref new_period_name, ref new_period_guid);
            // A new reference number is always allocated here, replacing any number the first
            // document already had.
            string guidNumReference = this.GetNewDocumentReferenceNumber();
            DocumentWraper.SetCompanyName(first_doc, new_company_name);
            DocumentWraper.SetCompanyVatId(first_doc, new_company_vatid);
            DocumentWraper.SetCompanyGUID(first_doc, new_company_guid);
            DocumentWraper.SetPeriodName(first_doc, new_period_name);
            DocumentWraper.SetPeriod(first_doc, new_period_guid);
            DocumentWraper.SetNumReference(first_doc, guidNumReference);
            DocumentWraper.SetAccountingStatus(first_doc, DocumentEnums.AccountingStatus.NOT_ASSIGNED);
            // As with type changes, BPRO and SPRO are saved as UNCLASIFIED, with the company from
            // the filters set as titular for BPRO or as tercero for SPRO.
            if (new_document_type == DocumentEnums.Type.BPRO || new_document_type == DocumentEnums.Type.SPRO)
            {
                DocumentWraper.SetType(first_doc, DocumentEnums.Type.UNCLASIFIED);
                if (new_document_type == DocumentEnums.Type.BPRO)
                {
                    DocumentWraper.SetTitularParty(first_doc, new_company_vatid, new_company_name);
                }
                else if (new_document_type == DocumentEnums.Type.SPRO)
                {
                    DocumentWraper.SetTerceroParty(first_doc, new_company_vatid, new_company_name);
                }
            }
            //Save result to document
            m_workingRepository.UpdateDocument(first_doc);
            return first_doc;
        }

        public bool SendNonClassifiedDocumentsJoiningPagesToFlow(List<string> documents_guids, XElement context_data, DocumentEnums.Type invoice_type)
        {
            // Joins the documents first, then sends only the resulting single document to the
            // flow.
            XElement new_document_joined = CreateNewJoinedDocumentAndUpdateTypeAndCabinet(documents_guids, invoice_type, context_data);
            List<string> new_document_list = new List<string>();
            new_document_list.Add(DocumentWraper.GetGuid(new_document_joined));
            return SendNonClassifiedDocumentsToFlow(new_document_list, context_data, invoice_type);
        }

        /// <summary>
        /// Sends a set of documents to the Contamatica flow filling the needed process attributes with the given filters data.
        /// </summary>
        /// <param name="documents_guids">The guid of the documents, must be of type EFF2.</param>
        /// <param name="filters_data">Base filters used to fill the document to be the final valid document.</param>
        /// <returns>true is everything where ok in the send process of all documents</returns>
        public bool SendNonClassifiedDocumentsToFlow(List<string> documents_guids,
            XElement filters_data, DocumentEnums.Type invoice_type)
        {
            // Returns true whatever the type change or the status update return.
            ChangeEff2Type(documents_guids, invoice_type, filters_data);
            AddDocumentsToContamaticaFlow(documents_guids);
            return true;
        }

        /// <summary>
        /// Sends the documents in eff3 to the flow servers.
        /// </summary>
        /// <param name="documents_guids"></param>
        /// <returns></returns>
        public bool AddDocumentsToContamaticaFlow(List<string> documents_guids)
        {
            bool all_ok = true;
            foreach (string guid_document in documents_guids)
            {
                all_ok = all_ok && ContamaticaBR.SetLocalStatus(m_workingRepository, guid_document,
                    DocumentEnums.ContamaticaStatus.TODO.ToString());
            }
            return all_ok;
        }

        /// <summary>
        /// Assigns prefix plus a zero-padded counter to each document in list order. The width is
        /// the larger of the start string's length and the digit count of start plus document
        /// count. Example: start "007" with 5 documents gives width max(3, 2) = 3 and numbers 007
        /// to 011. start_count must parse as an int, or int.Parse throws before any document is
        /// touched.
        /// </summary>
        public bool RenumerateDocuments(List<string> documents, string prefix, string start_count)
        {
            int current_count = int.Parse(start_count);
            int end_count = current_count + documents.Count;
            int count_length = System.Math.Max(start_count.Length, end_count.ToString().Length);
            foreach (String doc_id in documents)
            {
                XElement document = m_workingRepository.Query(doc_id);

                string count_valued_string = current_count.ToString();
                while (count_valued_string.Length < count_length)
                {
                    count_valued_string = "0" + count_valued_string;
                }
                count_valued_string = prefix + count_valued_string;

                DocumentEnums.Type documentType = DocumentWraper.GetType(document);
                switch (documentType)
                {
                    // Documents of these types carry the number in page-1 OCR data as well as on
                    // the document; other types only get the document field.
                    case DocumentEnums.Type.UNCLASIFIED:
                    case DocumentEnums.Type.BPRO:
                    case DocumentEnums.Type.SPRO:
                        SetExtraAttributeValue(document, count_valued_string);
                        break;
                    default:
                        DocumentWraper.SetNumReference(document, count_valued_string);
                        break;
                }
                m_workingRepository.UpdateDocument(document);
                current_count++;
                document.RemoveAll();
                // The element is emptied and released once it has been saved, before the next
                // document is read.
                document = null;
            }
            return true;
        }

        public bool CreateDocumentJoinAndSendDocumentToContamaticaServer(List<string> documents_guid_list, IBatchManager batch_manager,
            string validation_Type, DocumentEnums.Type eff2Type, XElement filter)
        {
            // Each Contamatica call below builds a fresh ContamaticaBR sharing this instance's
            // repository, session and connection parameters.
            ContamaticaBR contamatica_br = new ContamaticaBR(this.m_workingRepository, this.m_current_session, this.m_connection_params);
            return contamatica_br.CreateDocumentJoinAndSendDocumentToContamaticaServer(documents_guid_list, batch_manager, validation_Type, eff2Type, filter);
        }


        public bool CreateDocumentAndSendDocumentToContamaticaServer(List<string> documents_guid_list, IBatchManager batch_manager,
            string validation_Type, DocumentEnums.Type eff2Type, XElement filter)
        {
            // The type change runs first and its result is ignored; only the send result is
            // returned.
            ChangeEff2Type(documents_guid_list, eff2Type, filter);
            ContamaticaBR contamatica_br = new ContamaticaBR(this.m_workingRepository, this.m_current_session, this.m_connection_params);
            return contamatica_br.SendDocumentsToContamaticaServer(documents_guid_list, batch_manager, validation_Type);
        }

        public bool SendDocumentsToContamaticaServer(List<string> selected_guid_documents_to_send, IBatchManager batch_manager,
            string validation_Type)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(this.m_workingRepository, this.m_current_session, this.m_connection_params);
            return contamatica_br.SendDocumentsToContamaticaServer(selected_guid_documents_to_send, batch_manager, validation_Type);
        }

        public bool AddDocumentsToContamaticaFlow(XElement filters, string document_type)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(this.m_workingRepository, this.m_current_session, this.m_connection_params);
            return contamatica_br.AddDocumentsToContamaticaFlow(filters, document_type);
        }

        public bool SendNonClassifiedDocumentToValidate(List<string> selected_documents_guids)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(this.m_workingRepository, this.m_current_session, this.m_connection_params);
            return contamatica_br.SetDocumentsToVerify(selected_documents_guids);
        }

        private bool SendNonClassifiedDocumentToREJECTED(List<String> selected_documents_guids,
            DocumentEnums.AccountingStatus accountingStatus, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(this.m_workingRepository, this.m_current_session, this.m_connection_params);
            // Status is written before its source; only the source update's result is returned.
            contamatica_br.SetAccountingStatus(selected_documents_guids, accountingStatus);
            return contamatica_br.SetAccountingStatusSrc(selected_documents_guids, accountingStatusSrc);
        }

        public bool CreateSelectedNonClassifiedDocumentToValidate(List<string> selected_documents_guids, DocumentEnums.Type invoice_type, XElement current_filters)
        {
            // Type change result is ignored; the return value reflects only the validation
            // hand-off.
            ChangeEff2Type(selected_documents_guids, invoice_type, current_filters);
            return SendNonClassifiedDocumentToValidate(selected_documents_guids);
        }

        public bool CreateSelectedNonClassifiedDocumentAndSetAccountingStatus(List<string> selected_documents_guids, DocumentEnums.Type invoice_type, 
            DocumentEnums.AccountingStatus accountingStatus, DocumentEnums.AccountingStatusSrc accountingStatusSrc, XElement current_filters)
        {
            // Despite the name of the helper it calls, any status and source passed in are applied
            // after the type change.
            ChangeEff2Type(selected_documents_guids, invoice_type, current_filters);
            return SendNonClassifiedDocumentToREJECTED(selected_documents_guids, accountingStatus, accountingStatusSrc);
        }

        public List<string> GetEff2GUIDByFilter(XElement contamatica_filter, string document_type, string contamatica_state)
        {
            ContamaticaBR contamatica_br = new ContamaticaBR(this.m_workingRepository, this.m_current_session, this.m_connection_params);
            return contamatica_br.GetEff2GUIDFromFilter(contamatica_filter, document_type, contamatica_state);
        }
        public int GetDocumentsCount()
        {
            return m_workingRepository.GetDocumentsCount();
        }

        private string GetNewDocumentReferenceNumber()
        {
            // Advances the database counter by one and returns the new value.
            return ClassifierBR.GetNextDocumentReferenceNumber(m_working_database);
        }

        public static string GetNextDocumentReferenceNumber(Elredor.Neutral_BBDD.Neutral_BBDD neutralObj, bool only_get)
        {
            // only_get adds 0 instead of 1 to the counter, so the query returns the current value
            // without consuming it.
            int only_get_num = only_get ? 0 : 1;
            // The UPDATE increments Id in ct_us_cliente rows whose Nombre matches the TIPODATO key
            // with TIPO 'I' and ENTIDAD 'CT_US_CLIENTE', but only while Id is below int.MaxValue,
            // so it cannot overflow. The SELECT then returns the highest matching Id.
            string query = string.Format("UPDATE [ct_us_cliente]  SET [ct_us_cliente].[Id] = [ct_us_cliente].[Id] + {0} FROM [dbo].[ct_us_cliente] JOIN (SELECT [TIPODATO].CLAVE from TIPODATO WHERE TIPODATO.TIPO = 'I' AND TIPODATO.ENTIDAD = 'CT_US_CLIENTE') AS CLAVEVALUE ON CLAVEVALUE.CLAVE=[ct_us_cliente].[Nombre] WHERE [ct_us_cliente].[Id] < 2147483647; SELECT TOP 1 [Id]  FROM [dbo].[ct_us_cliente] join  (SELECT [TIPODATO].CLAVE from TIPODATO WHERE TIPODATO.TIPO = 'I' AND TIPODATO.ENTIDAD = 'CT_US_CLIENTE') AS CLAVEVALUE ON CLAVEVALUE.CLAVE=[ct_us_cliente].[Nombre] ORDER BY [ct_us_cliente].[Id] DESC", only_get_num);
            DataTable new_id_tbl = new DataTable();
            neutralObj.consulta(query, new_id_tbl);
            // Only the first cell of the first row is read; an empty result makes this line throw.
            string next_num = new_id_tbl.Rows[0][0].ToString();
            new_id_tbl.Dispose();
            // Pads to at least five digits: 42 becomes "00042", while 123456 stays unchanged.
            while (next_num.Length < 5)
                next_num = "0" + next_num;
            return next_num;
        }

        public static string GetNextDocumentReferenceNumber(Elredor.Neutral_BBDD.Neutral_BBDD neutralObj)
        {
            return GetNextDocumentReferenceNumber(neutralObj, false);
        }
        //IDocuemntImagesBR
        public Stream GetDocumentImage(string document_id, string image_id)
        {
            // Returns the repository's stream as is; the caller disposes it, as the split and join
            // methods above do with their own reads.
            return m_workingRepository.GetDocumentImage(document_id, image_id);
        }

        public Stream GetDocumentImageThumbnail(string document_id, string image_id)
        {
            // Thumbnail variant of the image read, keyed by the same document and image ids.
            return m_workingRepository.GetDocumentThumbnail(document_id, image_id);

        }
        public Stream GetDocumentImageForOCR(string document_id, string image_id)
        {
            // OCR image variant, the same source CreateSeparatedDocumentsFromEff2 uses for split
            // pages.
            return m_workingRepository.GetDocumentOCRImage(document_id, image_id);
        }
    }
}
