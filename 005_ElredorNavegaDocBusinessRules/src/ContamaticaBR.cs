/*
 * Moves documents through a recognition and accounting flow by combining a document repository,
 * one long-lived database client and helper business objects created per call with the same
 * connection settings. Filters become XML repository queries through the static query builders,
 * results are reduced to GUIDs, and each GUID is reloaded, changed through DocumentWraper setters
 * and saved back. SendDocumentsToContamaticaServer batches documents and marks them EN_CURSO;
 * ProcessContamaticaResult accepts a result only for a document still EN_CURSO, then builds
 * entries or fiscal data by the period's origin type. UpdateDataFromExported writes exported
 * accounting data and export states back.
 */
using O2S.Components.PDFRender4NET;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.Interfaces.IBatchManager;
using Elredor.DocumentRepository;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.JalveZo;
using Elredor.JalveZo.Data;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data;
using System.Xml;

namespace Elredor.NavegaDoc.BusinessRules
{
    public partial class ContamaticaBR : Elredor.NavegaDoc.Utils.AsyncInvoker, IDocumentImagesBR
    {
        /// <summary>
        /// Maps the numeric result code found in exported data: UpdateDataFromExported converts
        /// that column with Enum.ToObject, so the explicit numbers must stay equal to the codes the
        /// export data carries. Ok becomes ExportState.OK and also rewrites the diary entries,
        /// Error becomes INCORRECT and Unknown becomes ERROR.
        /// </summary>
        public enum ExportStateFromDTS
        {
            Ok = 0,
            Error = 1,
            Unknown = 2,
            /// <summary>
            /// The exported-status column is compared against this value to pick the result rows
            /// that UpdateDataFromExported handles; a row whose result code is also this value
            /// leaves the document's export state unchanged, because it maps to WAITING_RESULT and
            /// is skipped.
            /// </summary>
            NotExported = 3

        }
        #region VARIABLES
        /// <summary>
        /// Every document read and write of this class goes through this helper; the static helpers
        /// of the class receive it as an argument instead of reading the field.
        /// </summary>
        Elredor.DocumentRepository.RepositoryHelper working_repository = null; 
        /// <summary>
        /// Kept so the helper objects created inside methods (AccountingExpertBR, FiscalBR,
        /// CompanyPeriodBR, ImportBR and others) and the temporary client in GetCompanyPeriodData
        /// connect with the same settings as current_bd_client.
        /// </summary>
        ParametrosConexion connection_params; 
        /// <summary>
        /// Long-lived client used for the direct SQL in this class (account codes, diary updates,
        /// period checks); SetWorkingDataBase replaces it, disconnecting and disposing the previous
        /// one first.
        /// </summary>
        Elredor.Neutral_BBDD.Neutral_BBDD current_bd_client = null;
        /// <summary>
        /// May be null: GetCompanyPeriodData checks it before reading permissions, while
        /// ObtenerConceptoFromDocument reads session.User inside a try block, so a null session
        /// there ends in the "-" fallback.
        /// </summary>
        Session session = null;
        /// <summary>
        /// Created once per instance and reused by GenerateEntries for every document processed
        /// through this object.
        /// </summary>
        AccountingEntryGenerator entries_generator = null;
        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// Sets the repository before the database, and leaves current_bd_client null so
        /// SetWorkingDataBase opens a new client without trying to disconnect an earlier one; the
        /// database connection is therefore opened as soon as the object is built.
        /// </summary>
        public ContamaticaBR(Elredor.DocumentRepository.RepositoryHelper working_repository, Session current_session, ParametrosConexion connection_params)
        {
            this.current_bd_client = null;
            this.session = current_session;
            this.connection_params = connection_params;
            this.SetWorkingRepository(working_repository);
            this.SetWorkingDataBase(connection_params);
            this.entries_generator = new AccountingEntryGenerator();
        } 
        #endregion
        // RESTO DE METODOS
        #region IMPLEMENTACION IDocumentFinderBR
        public bool SetWorkingRepository(Elredor.DocumentRepository.RepositoryHelper working_repository)
        {
            // No check is made: a null repository is stored as given, and the first method that
            // calls a member on it throws a NullReferenceException. The method returns true in
            // every case.
            this.working_repository = working_repository;
            return true;
        }
        /// <summary>
        /// Can be called again to switch databases; connection_params is overwritten too, so
        /// helpers created afterwards use the new settings. Returns true on every path that does
        /// not throw.
        /// </summary>
        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            this.connection_params = connection_params;

            // Only one long-lived client exists per instance: the previous one is disconnected and
            // disposed before the new one is assigned.
            if (this.current_bd_client != null)
            {
                this.current_bd_client.disconnectDataBase();
                this.current_bd_client.Dispose();
            }
            this.current_bd_client = new Elredor.Neutral_BBDD.Neutral_BBDD();
            this.current_bd_client.connectDataBase(connection_params);
            return true;
        }
        #endregion
        #region LOGICA DE NEGOCIO
        // CORE
        public string GetNextAvailableAccountCode(string subCuenta, int nivel_desglose, int idEjercicio)
        {
            // Finds the next free code with the given prefix from the highest existing one.
            // Example: prefix "4300", nivel_desglose 8, highest value "43000012" gives suffix
            // "0012", 13, "0013" and returns "43000013"; with no match it returns
            // "4300".PadRight(8,'0') = "43000000". An empty string is returned when no row comes
            // back or when the suffix overflows with a prefix of four characters or fewer.
            string returnValue = string.Empty;

            // idEjercicio is compared with the IDCLIENTE column; single quotes in the prefix are
            // doubled so it stays inside the LIKE literal, and a null prefix becomes an empty one,
            // matching every row of that client.
            string sqlAccounting = string.Format(
                " SELECT MAX(TERCERO+SUBCUENTA) as Total FROM contamatica.plancuentas WHERE IDCLIENTE={0} AND SUBCUENTA LIKE '{1}%' ", idEjercicio, (subCuenta ?? string.Empty).Replace("'", "''"));
            DataTable dataTable = new DataTable();
            this.current_bd_client.consulta(sqlAccounting, dataTable);
            // An aggregate without GROUP BY returns one row even when nothing matches, with a NULL
            // that ToString turns into an empty string, so the empty check below is the
            // no-existing-account case.
            if (dataTable.Rows.Count > 0)
            {
                string value = dataTable.Rows[0]["Total"].ToString();
                if (string.IsNullOrEmpty(value))
                {
                    returnValue = subCuenta.PadRight(nivel_desglose, '0');
                }
                else
                {
                    // The suffix is what follows the prefix in the highest value; int.TryParse
                    // leaves 0 when it holds non-digits, so the increment then yields 1.
                    string sufix = value.Substring(subCuenta.Length);
                    int intSufix = 0;
                    int.TryParse(sufix, out intSufix);
                    intSufix++;
                    // PadLeft keeps the suffix width, so "0099" becomes "0100"; only a carry past
                    // the width makes the new text longer, e.g. "9999" gives "10000".
                    string sufix_plus = intSufix.ToString().PadLeft(sufix.Length, '0');
                    // Equal lengths mean the incremented suffix still fits in the account width; a
                    // longer one means every code under this prefix is taken.
                    if (sufix.Length == sufix_plus.Length)
                    {
                        returnValue = subCuenta + sufix_plus;
                    }
                    else if (subCuenta.Length > 4)
                    {
                        // Retries with the first four characters, widening the range searched.
                        // Example: prefix "430001" with suffix "99" overflows to "100", so the
                        // search starts again under "4300"; a prefix of four characters or fewer
                        // gets no retry and the empty string is returned.
                        returnValue = GetNextAvailableAccountCode(subCuenta.Substring(0, 4), nivel_desglose, idEjercicio);
                    }
                }
            }
            return returnValue;
        }
        public List<string> GetEff2GUIDFromFilter(XElement contamatica_filter, string document_type, string contamatica_state)
        {
            // Only the company and period part of the incoming filter is kept; the repository
            // request is then built from that part alone.
            XElement company_period_filter = FiltersHelper.GetCompanyPeriodInfo(contamatica_filter);
            XElement eff2_request = FiltersHelper.GetDocumentsByFiltersWithCompanyPeriodFilter(company_period_filter);
            XElement query_request = eff2_request.Element(DocumentWraper.XN_QUERY);
            XElement expression = query_request.Element(DocumentWraper.XN_EXPRESSION);
            // The existing expression is detached and re-added inside a new box, next to the
            // status and type conditions, so all three sit in one group of the query.
            expression.Remove();
            XElement box = XElement.Parse(DocumentWraper.XS_BOX);
            query_request.Add(box);
            box.Add(expression);
            // The state text is formatted into a fixed template, so it must be a status name the
            // repository stores in that label.
            XElement contamatica_status = XElement.Parse(string.Format(DocumentWraper.XS_CONTAMATICA_STATUS_EQUAL, contamatica_state));
            box.Add(contamatica_status);
            XElement eff2_subdocumnets = XElement.Parse(string.Format(DocumentWraper.XS_TYPES_IN, document_type));
            box.Add(eff2_subdocumnets);
            // The request is switched to the select action on its GUID action element so the
            // response carries the GUID values read in the loop below.
            XElement select_2_guid_action = eff2_request.XPathSelectElement(DocumentWraper.XP_SELECT_GUID_ACTION);
            XAttribute action_attribute = select_2_guid_action.Attribute(DocumentWraper.XD_ACTION_ATT);
            action_attribute.Value = DocumentWraper.XD_ACTION_SELECT;
            XElement result = this.working_repository.Query(eff2_request);

            List<string> guids_list = new List<string>();
            // Each GUID value found in the response is collected in document order; an empty
            // response gives an empty list.
            foreach (XElement extradoc_guid in result.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE))
            {
                guids_list.Add(extradoc_guid.Value.ToString());
            }
            return guids_list;
        }
        public static XElement GetQueryForContamaticaFilterByMetadataStatus(XElement contamatica_filter, DocumentEnums.MetadataState metadata_status)
        {
            XElement eff2_request = ContamaticaBR.GetGeneralQueryForContamatica(contamatica_filter);

            //reemplazo el filtro de la query
            //datos de la caja
            XElement query_request = eff2_request.Element(DocumentWraper.XN_QUERY);
            // The original expression is taken out so it can be re-added inside a box together
            // with the metadata-state condition.
            XElement expression = query_request.Element(DocumentWraper.XN_EXPRESSION);
            expression.Remove();
            //EXPRESION PARA LOS NUEVOS FILTROS
            XElement contamatica_state = DocumentWraper.CreateExpression(DocumentWraper.CompareOperator.EQUAL, DocumentWraper.XP_CABINETDATA_CONTAMATICA, DocumentWraper.XS_CONTAMATICA_METADATA_LABEL, metadata_status.ToString());
            XElement box = XElement.Parse(DocumentWraper.XS_BOX);
            box.Add(expression);
            box.Add(contamatica_state);
            //se introduce dentro de la query
            query_request.Add(box);
            return eff2_request;
        }
        /// <summary>
        /// Este metodo facilita el obtener un listado con los documentos que cumplen ciertos criterios genericos
        /// como los que componen la parte en comun de los procesos de carga de los documentos para contamatica
        /// </summary>
        /// <param name="contamatica_filter">Los criterios de la busqueda, en formato xml de query</param>
        /// <returns>Devuelve una consulta con la query acabada al repositorio de documentos</returns>
        public static XElement GetGeneralQueryForContamatica(XElement contamatica_filter)
        {
            XElement query_document_list = null;
            List<string> all_interesting_labels = new List<string>();
            all_interesting_labels.Add(FiltersHelper.LabelTagName);
            all_interesting_labels.Add(DocumentWraper.XP_CABINETDATA_CONTAMATICA);
            all_interesting_labels.Add(DocumentWraper.XP_CABINETDATA_DOCUMENT_VERIFIED);
            DocumentEnums.ContamaticaStatus contamatica_state = Utils.Utils.GetContamaticaStateFromFilter(contamatica_filter);
            if (contamatica_state != DocumentEnums.ContamaticaStatus.TODOS)
            {
                all_interesting_labels.Add(DocumentWraper.XP_CABINETDATA_METADATA); //metadatos
                all_interesting_labels.Add(DocumentWraper.XP_CABINETDATA_ACTUALIZACION); //estado edocs
                all_interesting_labels.Add(DocumentWraper.XP_CABINETDATA_EXPORT_STATE); // export State
                // The optimizer receives every label collected above, so the listing carries those
                // cabinet fields for each document.
                query_document_list = FiltersHelper.GetOptimizedQueryForFilter(contamatica_filter, all_interesting_labels);
                //Si se busca EN_CURSO, se pone not_null a documentmetada
                //por que por alguna extraña razon no busca los nulos en documentmetada
                if (contamatica_state == DocumentEnums.ContamaticaStatus.EN_CURSO)
                {
                    XElement cabinet_data = query_document_list.Element(DocumentWraper.XN_CABINETDATA);
                    XElement entry = XElement.Parse(DocumentWraper.XD_NOT_NULL_ENTRY);
                    // RemoveNodes first drops whatever cabinet conditions the optimizer produced,
                    // so the not-null entry is the only one left.
                    cabinet_data.RemoveNodes();
                    cabinet_data.Add(entry);
                }
                else //si se busca otro estado, se cambia la query 
                //por que hay que buscar solo los ok
                {
                    XElement cabinet_data = query_document_list.Element(DocumentWraper.XN_CABINETDATA);
                    XElement entry = XElement.Parse(DocumentWraper.XD_IN_ENTRY_CONTAMATICA_OK);
                    cabinet_data.RemoveNodes();
                    cabinet_data.Add(entry);
                }
            }
            return query_document_list;
        }

        public XElement GetDocumentListByFilter(XElement contamatica_filter, List<DocumentEnums.ExportState> documentExportStateFilter)
        {
            XElement query_document_list = null;
            XElement query_request = ContamaticaBR.GetGeneralQueryForContamatica(contamatica_filter);
            //estados especificos
            if (documentExportStateFilter.Count > 0)
            {
                //datos de la caja
                XElement query_box_document = query_request.Element(DocumentWraper.XN_QUERY);
                XElement expression_document = query_box_document.Element(DocumentWraper.XN_EXPRESSION);
                expression_document.Remove();

                // The original expression is moved into a new box so the export-state conditions
                // can be added next to it in the same group.
                XElement new_box_document_exportState = XElement.Parse(DocumentWraper.XS_BOX);
                query_box_document.Add(new_box_document_exportState);
                new_box_document_exportState.Add(expression_document);

                XElement in_box_document = null;
                // Several states go into a nested OR box, one state goes straight into the new
                // box. Example: [OK, ERROR] gives box{expression, or{OK, ERROR}}; [OK] gives
                // box{expression, OK}.
                if (documentExportStateFilter.Count > 1)
                {
                    in_box_document = XElement.Parse(DocumentWraper.XS_BOX_OR);
                    new_box_document_exportState.Add(in_box_document);
                }
                else
                {
                    in_box_document = new_box_document_exportState;
                }


                foreach (DocumentEnums.ExportState state in documentExportStateFilter)
                {
                    // One equality expression per requested state, built from the enum name.
                    XElement new_expression_document = XElement.Parse(string.Format(DocumentWraper.XS_DOCUMENT_PROCESSED_EQUAL, state.ToString()));
                    in_box_document.Add(new_expression_document);
                }
            }
            if (query_request != null)
            {
                // An empty empty-filter element short-circuits the call: a bare start-with-empty
                // element is returned and the repository is not queried.
                XElement empty_filter = contamatica_filter.Element(DocumentWraper.XN_EMPTY_FILTER);
                if ((empty_filter != null) && (empty_filter.IsEmpty))
                    return new XElement(DocumentWraper.XN_START_WITH_EMPTY_TAG);
                query_document_list = this.working_repository.Query(query_request);
            }
            return query_document_list;
        }


        public XElement GetDocumentListByFilter(XElement contamatica_filter)
        {
            XElement query_document_list = null;
            XElement query_request = ContamaticaBR.GetGeneralQueryForContamatica(contamatica_filter);
            if (query_request != null)
            {
                var empty_filter = contamatica_filter.Element(DocumentWraper.XN_EMPTY_FILTER);
                // Same as the filtered overload.
                if ((empty_filter != null) && (empty_filter.IsEmpty))
					return new XElement(DocumentWraper.XN_START_WITH_EMPTY_TAG);
                query_document_list = this.working_repository.Query(query_request);
            }
            return query_document_list;
        }

        /// <summary>
        /// Reads values through XP_REPOSITORY_GUID_VALUE, a different path from the
        /// XP_REPOSITORY_ELEMENT_GUID_VALUE used by most methods here; ExportarDocumentos relies on
        /// it.
        /// </summary>
        static private List<string> GetGuidList(XElement document_list)
        {
            List<string> list = new List<string>();
            foreach (XElement e in document_list.XPathSelectElements(DocumentWraper.XP_REPOSITORY_GUID_VALUE))
            {
                list.Add(e.Value);
            }
            return list; 
        }

        static private XElement GetQueryForDocuments(XElement filters)
        {
            // Builds a request from scratch instead of through FiltersHelper, with the GUID,
            // cabinet-data and document-metadata actions attached so results carry all three.
            XElement query_request = new XElement(DocumentWraper.XN_QUERY_REQUEST);
            //Datos de caja
            XElement query_box = new XElement(DocumentWraper.XN_QUERY);
            query_request.Add(query_box);

            //acciones
            query_request.Add(DocumentWraper.GetGuidAction());
            query_request.Add(DocumentWraper.GetCabinetDataAction());
            query_request.Add(DocumentWraper.GetDocumentMetadataAction());
            // The filter expression is built from the page part of the filters and grouped in one
            // box with the fixed document expression.
            XElement expression = FiltersHelper.GetEfdocsFilter(filters, DocumentWraper.XN_PAGE);
            XElement document_expression = XElement.Parse(DocumentWraper.XS_DOCUMENT_EXPRESSION);
            XElement box = XElement.Parse(DocumentWraper.XS_BOX);
            box.Add(expression);
            box.Add(document_expression);
            query_box.Add(box);
            return query_request;
        }

        static private XElement GetQueryForEff2FilteredByType(XElement filters, string document_type)
        {
            string label = FiltersHelper.LabelTagName;
            string compare_operator = FiltersHelper.EQUAL_OPERATOR;
            string value = document_type;
            // The XElement copy constructor makes a deep copy, so removing and adding box data
            // below leaves the caller's filter untouched.
            XElement filters_copy = new XElement(filters);
            XElement box_data = FiltersHelper.GetFirstBoxData(filters_copy);
            // Only the first box data is replaced; when there is none, the new label-equals-type
            // box data is simply added.
            if (box_data != null)
            {
                box_data.Remove();
            }
            // Example: document_type "X" gives box data comparing the label tag with "X" using the
            // equal operator, and the listing is then built by GetQueryForDocuments.
            box_data = FiltersHelper.CreateBoxDataFromValues(label, compare_operator, value);
            filters_copy.Add(box_data);
            return GetQueryForDocuments(filters_copy);
        }

        public XElement GetDocumentsByFilter(XElement contamatica_filter)
        {
            // Unlike GetEff2GUIDFromFilter, the whole filter is handed to the request builder
            // without first extracting the company and period part.
            XElement eff2_request = FiltersHelper.GetDocumentsByFiltersWithCompanyPeriodFilter(contamatica_filter);
            XElement result = this.working_repository.Query(eff2_request);
            return result;
        }
        public DataSet GetCompanyPeriodData(bool force_reload)
        {

            // With no session the permissions passed to the cache are null; force_reload is passed
            // through to CompanyPeriodBR.GetCacheData.
            PermisosUsuarios.PermisosUsuariosDataTable userGroup = null;
            if (this.session != null)
                userGroup = this.session.PermisosUsuario;
            DataSet ds = CompanyPeriodBR.GetCacheData(this.current_bd_client, userGroup, force_reload);
            return ds;
        }
        public DataSet GetCompanyPeriodData(string guidInstanceSWG)
        {

            // First query: companies with an active e-doc period for the given instance, automatic
            // transfer on, an export date no older than three months before the latest service
            // date, and at least one linked integration row. A company appears once per matching
            // period row, so duplicates are possible.
            string lv_empresas_periodos_query =
               @" SELECT x.EMPRESA_ID, x.empresa FROM "
              + "\r\n" +
              @" ("
             + "\r\n" +
             " SELECT e.EMPRESA_ID, e.EMPRESA as empresa "
             + "\r\n" +
             "    , CASE e.ID_IMP_IVASOFT WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as ivasoft "
             + "\r\n" +
             "    , CASE u.QF_Empresa WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as ulises_fd "
             + "\r\n" +
             "    , CASE tr.B_Empresa WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as tressoft "
             + "\r\n" +
             "    , CASE delta.Empresa_ID WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as delta "
             + "\r\n" +
             "    , CASE ap.EMP_ALRITRA WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as alritra "
             + "\r\n" +
             "    , CASE em.IDSOFTMANAGEMENT WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as eca "
             + "\r\n" +
             "    , CASE ct.IDEMPRESA WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as clt "
             + "\r\n" +
             "    , CASE ga.IDEMPRESA WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as gestionet "
             + "\r\n" +
             "    , CASE ay.IDEMPRESA WHEN null then CAST(0 as bit) ELSE CAST(1 as bit) END as AGORA_YOGUI "

              + "\r\n" + @" FROM SOFTWARE.dbo.EMPRESAS e "
               + "\r\n" + "  LEFT JOIN software.dbo.ULise_Empresa u ON e.EMPRESA_ID = u.QF_Empresa "
              + "\r\n" + "  LEFT JOIN software.dbo.TR_EMPRESA tr ON e.EMPRESA_ID = tr.B_Empresa "
              + "\r\n" + "  LEFT JOIN software.dbo.CN_PLASTIC_EMPRESA delta ON e.EMPRESA_ID = delta.Empresa_ID "
              + "\r\n" + "  LEFT JOIN software.dbo.APG_EMPRESA_IMP ap ON e.EMPRESA_ID = ap.EMP_ALRITRA "
              + "\r\n" + "  LEFT JOIN software.dbo.EfacturaEmpresa em ON e.EMPRESA_ID = em.IDSOFTMANAGEMENT "
              + "\r\n" + "  LEFT JOIN software.dbo.CONSULTE_EMPRESA ct ON e.EMPRESA_ID = ct.IDEMPRESA "
              + "\r\n" + "  LEFT JOIN software.dbo.GestionetEmpresa ga ON e.EMPRESA_ID = ga.IDEMPRESA "
              + "\r\n" + "  LEFT JOIN software.dbo.AGORAYOGUI_EMPRESA ay ON e.EMPRESA_ID = ay.IDEMPRESA "
             + "\r\n" + @" WHERE e.EMPRESA_ID > 0 AND "
             + "\r\n" + @" e.ultexport >= (SELECT dateAdd(mm,-3,MAX([Fecha_Servicio])) FROM software.[dbo].[QA_info_servicios_empresas_v2]) "
             + "\r\n" + @" and e.AutomaticaTransferencia=1"
             + "\r\n" + @" and (e.ID_IMP_IVASOFT is not null or u.QF_Empresa is not null or tr.B_Empresa is not null "
             + "\r\n" + @" or delta.Empresa_ID is not null or ap.EMP_ALRITRA is not null or em.IDSOFTMANAGEMENT is not null"
             + "\r\n" + @" or ct.IDEMPRESA is not null or ga.IDEMPRESA is not null or ay.IDEMPRESA is not null"
             + "\r\n" + @")"
             + "\r\n" + @" ) x, software.dbo.EMPRESA_PERIODO ep  "
             + "\r\n" + @" WHERE ep.EMPRESA_ID=x.EMPRESA_ID "
             + "\r\n" + @" and ep.ACTIVO_EDOC=1"
             + "\r\n" + @" and ep.GUID_INSTANCE_SWG='" + (guidInstanceSWG ?? string.Empty).Replace("'", "''") + @"'";

            // Table names matter: the returned DataSet holds "Empresas" first and "Periodos"
            // second.
            DataTable dataEmpresa = new DataTable();
            dataEmpresa.TableName = "Empresas";

            DataTable dataPeriodo = new DataTable();
            dataPeriodo.TableName = "Periodos";

            // A separate client is opened and closed around each query instead of using
            // current_bd_client, so this method leaves the long-lived connection untouched.
            Elredor.Neutral_BBDD.Neutral_BBDD neutral_BBDD = new Elredor.Neutral_BBDD.Neutral_BBDD();
            neutral_BBDD.connectDataBase(this.connection_params);
            neutral_BBDD.consulta(lv_empresas_periodos_query, dataEmpresa);
            neutral_BBDD.disconnectDataBase();

            // Each company adds an OR term. Example: companies 5 and 9 give " OR Empresa_ID='5' OR
            // Empresa_ID='9' OR 1=2", appended after "WHERE 1=2"; with no companies the condition
            // is always false and no period rows come back.
            String ids_emp = "";
            foreach (System.Data.DataRow dataRow in dataEmpresa.Rows)
            {
                ids_emp = ids_emp
                    + " OR Empresa_ID='" + dataRow["EMPRESA_ID"].ToString()+@"'";
            }
            ids_emp=ids_emp+" OR 1=2";
            // The second query takes every period of the selected companies, not only the ones of
            // the given instance.
            String lv_empresas_periodos_query_periodo =
               @" SELECT [Ejercicio_ID]"
              +@"      ,[Ejercicio]"
              +@"      ,[Empresa_ID]"
              +@"      ,[DesdeAbierto]"
              +@"      ,[HastaAbierto]"
              + "\r\n" +
              @"      ,[ACTIVO_EDOC]"
             + "\r\n" +
              @"      ,[GUID_INSTANCE_SWG]"
             + "\r\n" +
              @"      ,[SourcePath]"
             + "\r\n" +
              @"      ,[DestinationPath]"
             + "\r\n" +
              @"      ,[FinalPath]"
             + "\r\n" +
              @"      ,[DataPath]"
             + "\r\n" +
              @"      ,[Port]"
             + "\r\n" +
              @"      ,[IP]"
             + "\r\n" +
              @"      ,[Encoding]"
             + "\r\n" +
              @"      ,[IncomingMetadataNoPDFPath]"
             + "\r\n" +
              @"      ,[IncomingMetadataPDFPath]"
             + "\r\n" +
              @"      ,[IncomingPDFPath]"
             + "\r\n" +
              @"      ,[OutgoingPath]"
             + "\r\n" +
              @"      ,[ClassifiedPath]"
             + "\r\n" +
              @"      ,[NotClassifiedPath]"
             + "\r\n" +
              @"      ,[CopyToClassifiedPath]"
             + "\r\n" +
              @"      ,[CopyToNotClassifiedPath]"
             + "\r\n" +
              @"      ,[CopyToOutgoingPath]"
             + "\r\n" +
              @"      ,[DRCPath]"
             + "\r\n" +
              @"      ,[DRCIn]"
             + "\r\n" +
              @"      ,[DRCOut]"
             + "\r\n" +
              @"      ,[DATcmd_id]"
             + "\r\n" +
              @"      ,[DATbatch_id]"
             + "\r\n" +
              @"      ,[PriceAutomaticID]"
             + "\r\n" +
              @"      ,[ID_CRITERIO_INGRESO_CLIENTE]"
             + "\r\n" +
              @"      ,[TraceabilityDaysBack]"
             + "\r\n" +
              @"      ,[BasketPath]"
             + "\r\n" +
              @"      ,[Bankinformation]"
             + "\r\n" +
              @"      ,[Acreeditation_Date]"
             + "\r\n" +
              @"      ,[Field01]"
             + "\r\n" +
              @"      ,[Field02]"
             + "\r\n" +
              @"      ,[Field03]"
             + "\r\n" +
              @"  FROM [software].[dbo].[EMPRESA_PERIODO]"
             + "\r\n" + @" WHERE 1=2"
             + ids_emp;

            // The same client object is connected again for the second query after being
            // disconnected above.
            neutral_BBDD.connectDataBase(this.connection_params);
            neutral_BBDD.consulta(lv_empresas_periodos_query_periodo, dataPeriodo);
            neutral_BBDD.disconnectDataBase();

            neutral_BBDD = null;

            DataSet dataSet = new DataSet();
            // The two tables are not related in the DataSet; callers match periods to companies
            // through the Empresa_ID column.
            dataSet.Tables.Add(dataEmpresa);
            dataSet.Tables.Add(dataPeriodo);
            return dataSet;
        }
        #endregion

        #region INTERFAZ IDocumentFinderBR

        public XElement GetDocumentById(string id_document)
        {
            // A single-GUID repository query; the result is returned as the repository gives it.
            XElement xml_document = this.GetXDocument(id_document);
            return xml_document;
        }

        public List<XElement> GetDocumentsById(List<string> id_document_list)
        {
            List<XElement> result_list = new List<XElement>();
            // One repository query per GUID, in list order; whatever each query returns is added,
            // so the result has as many items as the input.
            foreach (string guid_document in id_document_list)
            {
                result_list.Add(this.GetXDocument(guid_document));
            }
            return result_list;
        }

        public List<XElement> GetDocumentsFiltered(XElement filter)
        {
            List<XElement> lst = new List<XElement>();
            XElement query_document_list = this.GetDocumentsByFilter(filter);
            // Every repository element of the filtered result is returned, not only their GUIDs.
            foreach (XElement document_list in query_document_list.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT))
            {
                lst.Add(document_list);
            }
            return lst;
        }

        public XElement GetXDocument(string id_document)
        {
            XElement xml_document = this.working_repository.Query(id_document);
            return xml_document;
        }

        public List<string> GetFilteredDocumentsGUID(XElement filter)
        {
            List<string> lst = new List<string>();
            // Uses the status-aware listing, so the filter must carry a specific status for a
            // result to come back.
            XElement query_document_list = this.GetDocumentListByFilter(filter);
            foreach (XElement query_guid in query_document_list.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE))
            {
                lst.Add(query_guid.Value.ToString());
            }
            return lst;
        }
        #endregion








        public DataTable GetDocumentsToValidate(XElement contamatica_filter, UserProfile user_profile)
        {//obtiene los documentos que cumplen el filtro
            // Builds the validation grid: the listing becomes rows, three int columns are added,
            // then rows are completed either from accounting entries or, for fiscal periods, from
            // fiscal data.
            XElement eff2_list = this.GetDocumentListByFilter(contamatica_filter);
            NavegaDocEnums.TipoOrigenImportacion ejercicioOrigen = FiltersHelper.GetImportSourceTypeFromFilter(contamatica_filter);
            DataTable result = new InvoiceDocListDataTable();
            Elredor.NavegaDoc.Utils.Utils.XElementToDataTable(eff2_list, result);
            // The three new columns start as DBNull in every row; the fiscal branch uses that to
            // detect rows with no fiscal data.
            result.Columns.Add(InvoiceDocListDataTable.METADATA_STATE_COLUMN_INT, typeof(int));
            result.Columns.Add(InvoiceDocListDataTable.ACCOUNTING_ID_COLUMN, typeof(int));
            result.Columns.Add(InvoiceDocListDataTable.VERIFIED_STATE_COLUMN_INT, typeof(int));

            // The import source type read from the filter decides which of the two completion
            // branches below runs.
            if (ejercicioOrigen != NavegaDocEnums.TipoOrigenImportacion.Fiscal)
            {
                // Entries are fetched for the documents already listed, so the repository is not
                // queried a second time.
                DataTable account_entries = this.GetAccountingEntries(contamatica_filter, eff2_list);
                foreach (DataRow single_doc in result.Rows)
                {
                    DataRow[] entry_data = null;
                    // The document-id column can be missing from the entries table; entry_data
                    // then stays null and the accounting id is cleared further down.
                    if (account_entries.Columns[AccountingExpertBR.ID_DOCUMENTO_FIELD] != null)
                    {
                        entry_data = account_entries.Select(AccountingExpertBR.ID_DOCUMENTO_FIELD + " = '" + single_doc[DocumentWraper.XP_ELEMENT_REPOSITORY_GUID].ToString() + "'");
                    }
                    AccountingExpertBR.AcountingEntryStatus accounting_entry_status = AccountingExpertBR.AcountingEntryStatus.Error;
                    if (single_doc[InvoiceDocListDataTable.ACCOUNTING_ID_COLUMN] != DBNull.Value)
                    {
                        accounting_entry_status = (AccountingExpertBR.AcountingEntryStatus)Convert.ToInt32(single_doc[InvoiceDocListDataTable.ACCOUNTING_ID_COLUMN]);
                    }
                    int metadata_state_int;
                    switch (accounting_entry_status)
                    {
                        case AccountingExpertBR.AcountingEntryStatus.Correcto:
                            {
                                metadata_state_int = Convert.ToInt32(DocumentEnums.MetadataState.OK);
                                break;
                            }
                        // The metadata state comes from the stored metadata column when present;
                        // otherwise it is computed from the OCR data.
                        default:
                            {

                                if (!single_doc.Table.Columns.Contains(InvoiceDocListDataTable.DOCUMENT_METADATA_COLUMN) ||
                                    single_doc[InvoiceDocListDataTable.DOCUMENT_METADATA_COLUMN] == DBNull.Value)
                                {
                                    // DefineMetadataDocumentStatus also stores the computed state
                                    // in the repository, so listing can write to documents that
                                    // had no stored state.
                                    metadata_state_int = Convert.ToInt32(this.DefineMetadataDocumentStatus(single_doc[DocumentWraper.XP_ELEMENT_REPOSITORY_GUID].ToString(), user_profile));
                                }
                                else
                                {
                                    string estado_original_metadatos = (string)single_doc[InvoiceDocListDataTable.DOCUMENT_METADATA_COLUMN];
                                    // Parsing ignores case; a stored text that names no
                                    // MetadataState makes Enum.Parse throw and ends the whole
                                    // listing.
                                    DocumentEnums.MetadataState metadataState = (DocumentEnums.MetadataState)System.Enum.Parse(typeof(DocumentEnums.MetadataState), estado_original_metadatos, true);
                                    metadata_state_int = Convert.ToInt32(metadataState);
                                }
                                break;
                            }

                    }
                    single_doc[InvoiceDocListDataTable.METADATA_STATE_COLUMN_INT] = metadata_state_int;
                    // The accounting id is filled only when an entry was found and the metadata
                    // state is OK, using the record state of the first matching entry; every other
                    // row gets DBNull.
                    if (entry_data != null && entry_data.Length > 0 && metadata_state_int == Convert.ToInt32(DocumentEnums.MetadataState.OK))
                    {
                        single_doc[InvoiceDocListDataTable.ACCOUNTING_ID_COLUMN] = Convert.ToInt32(entry_data[0][AccountingExpertBR.ESTADO_REGISTRO_FIELD]);
                    }
                    else
                    {
                        single_doc[InvoiceDocListDataTable.ACCOUNTING_ID_COLUMN] = DBNull.Value;
                    }
                    //sacar el verified
                    string rawVerified = single_doc[InvoiceDocListDataTable.VERIFIED_STATE_DESCRIPTION].ToString();
                    // Verified text: empty gives No, an exact enum name gives its value, anything
                    // else gives 0. Enum.IsDefined with a string is case-sensitive, so "si" would
                    // give 0 while "Si" parses.
                    if (string.IsNullOrEmpty(rawVerified))
                    {
                        single_doc[InvoiceDocListDataTable.VERIFIED_STATE_COLUMN_INT] = Convert.ToInt32(DocumentEnums.Verified.No);
                    }
                    else if (Enum.IsDefined(typeof(DocumentEnums.Verified), rawVerified))
                    {
                        single_doc[InvoiceDocListDataTable.VERIFIED_STATE_COLUMN_INT] = Convert.ToInt32(Enum.Parse(typeof(DocumentEnums.Verified), single_doc[InvoiceDocListDataTable.VERIFIED_STATE_DESCRIPTION].ToString()));
                    }
                    else
                    {
                        single_doc[InvoiceDocListDataTable.VERIFIED_STATE_COLUMN_INT] = 0;
                    }
                }
            }
            // Fiscal periods skip accounting entries and take their accounting id from fiscal
            // invoice data instead.
            if (ejercicioOrigen == NavegaDocEnums.TipoOrigenImportacion.Fiscal)
            {
                // The software read from the filter tells FiscalBR which fiscal tables to read.
                NavegaDocEnums.SoftwareGestion softwareGestion = FiltersHelper.GetSoftwareSourceFromfilter(contamatica_filter);
                FiscalBR fiscalBR = new FiscalBR(this.connection_params, this.working_repository);
                List<string> list_guids = new List<string>();
                // The fiscal table lives only for this block and is disposed once every row has
                // been completed.
                using (DataTable fiscalDocData = new DataTable())
                {
                    foreach (XElement query_guid in eff2_list.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE))
                    {
                        list_guids.Add(query_guid.Value.ToString());
                    }
                    // One call loads fiscal data for every listed GUID; rows are then matched by
                    // the GUID column.
                    fiscalBR.GetDocumentFiscalData(list_guids, fiscalDocData ,softwareGestion);
                    foreach (DataRow single_doc in result.Rows)
                    {
                        DataRow[] entry_data = fiscalDocData.Select(string.Format("{0}='{1}'", DocumentWraper.XP_ELEMENT_REPOSITORY_GUID,single_doc[DocumentWraper.XP_ELEMENT_REPOSITORY_GUID].ToString()));
                        if (entry_data.Length>0) { 
                            DataRow datosFiscales = entry_data[0];
                            // This branch expects a stored metadata text in every row that has
                            // fiscal data: a DBNull there fails the cast, and an unknown text
                            // makes Enum.Parse throw.
                            string estado_original_metadatos = (string)single_doc[InvoiceDocListDataTable.DOCUMENT_METADATA_COLUMN];
                            DocumentEnums.MetadataState metadataState = (DocumentEnums.MetadataState)System.Enum.Parse(typeof(DocumentEnums.MetadataState), estado_original_metadatos, true);
                            int estado = Convert.ToInt32(metadataState);
                            single_doc[InvoiceDocListDataTable.METADATA_STATE_COLUMN_INT] = estado;        
                            if (metadataState==DocumentEnums.MetadataState.OK)
                            {
                                // Only documents whose metadata state is OK get the fiscal
                                // invoice-data id as their accounting id.
                                single_doc[InvoiceDocListDataTable.ACCOUNTING_ID_COLUMN] = datosFiscales[FiscalBR.ID_FISCAL_INVOICEDATA_COLUMN];
                            }
                            // Unlike the non-fiscal branch there is no IsDefined check, so an
                            // empty or unknown verified text throws here.
                            int verifiedInt = Convert.ToInt32(Enum.Parse(typeof(DocumentEnums.Verified), single_doc[InvoiceDocListDataTable.VERIFIED_STATE_DESCRIPTION].ToString()));
                            single_doc[InvoiceDocListDataTable.VERIFIED_STATE_COLUMN_INT] = verifiedInt;
                        }
                        // Because the int columns were added empty, DBNull here means no fiscal
                        // row matched this document.
                        if (single_doc[InvoiceDocListDataTable.METADATA_STATE_COLUMN_INT] == DBNull.Value)
                        {//si no existen los datos fiscales, se establece como invalido (permite continuar con las subscripciones)
                            single_doc[InvoiceDocListDataTable.METADATA_STATE_COLUMN_INT] = DocumentEnums.MetadataState.INVALID;
                        }
                        if (single_doc[InvoiceDocListDataTable.VERIFIED_STATE_COLUMN_INT] == DBNull.Value)
                        {//si no existe el dato de verificacion, se establece NO
                            single_doc[InvoiceDocListDataTable.VERIFIED_STATE_COLUMN_INT] = DocumentEnums.Verified.No;
                        }
                    }
                }
            }
            return result;
        }

        private DataRow GetEntriesContextData(string guid_document)
        {
            // Null when the document has no period GUID; otherwise the period row from
            // CompanyPeriodBR, which is disposed right after the read.
            DataRow ejercicio_data = null;
            string guid_ejercicio = ContamaticaBR.GetGuidPeriodFromEdoc(this.working_repository, guid_document);
            // Both checks test the same value, so a null or empty period GUID skips the lookup.
            if (!string.IsNullOrEmpty(guid_ejercicio) && !String.IsNullOrEmpty(guid_ejercicio))
            {
                CompanyPeriodBR companyPeriodBR = new CompanyPeriodBR(this.connection_params, this.working_repository, this.session);
                ejercicio_data = companyPeriodBR.GetPeriod(guid_ejercicio);
                companyPeriodBR.Dispose();
                companyPeriodBR = null;
            }
            return ejercicio_data;
        }
        public DataTable GetAccountingEntries(XElement contamatica_filter)
        {
            // Lists documents with the status-aware filter, then gets entries for exactly those
            // documents.
            XElement eff2_list = this.GetDocumentListByFilter(contamatica_filter);
            return GetAccountingEntries(contamatica_filter, eff2_list);
        }

        public DataTable GetAccountingEntries(XElement contamatica_filter, XElement documents_list)
        {

            // Reduces the listing to GUIDs so AccountingExpertBR receives a plain id list.
            List<string> list_guids = new List<string>();
            foreach (XElement query_guid in documents_list.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE))
            {
                list_guids.Add(query_guid.Value.ToString());
            }
            return GetAccountingEntries(contamatica_filter, list_guids);

        }

        public DataTable GetAccountingEntries(XElement contamatica_filter, List<string> idDocumentsList)
        {
            // A fresh AccountingExpertBR is used per call and disposed once the table is built.
            AccountingExpertBR expert = new AccountingExpertBR(this.connection_params, this.working_repository);
            DataTable result = expert.GetAccountingEntries(contamatica_filter, idDocumentsList);
            expert.Dispose();
            expert = null;
            return result;
        }

        private DataTable GetAccountingEntriesForFiscalYear(XElement contamatica_filter)
        {
            // Same GUID extraction as GetAccountingEntries, but entries come from the fiscal-year
            // query of AccountingExpertBR.
            XElement eff2_list = this.GetDocumentListByFilter(contamatica_filter);
            List<string> list_guids = new List<string>();
            foreach (XElement query_guid in eff2_list.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE))
            {
                list_guids.Add(query_guid.Value.ToString());
            }
            AccountingExpertBR expert = new AccountingExpertBR(this.connection_params, this.working_repository);
            DataTable result = expert.GetAccountingEntriesForFiscalYear(contamatica_filter, list_guids);
            return result;
        }

        #region ENDPOINTS A EXTERNOS
        /// <summary>
        /// Genera un stream con los datos que usaran los modulos como la configuracion de los DAT, tipos de documentos , etc
        /// </summary>
        /// <param name="guid_document">Un documento que se usa para saber en que ejercicio estamos, y asi obtener la
        /// información del ejercicio o de la empresa</param>
        /// <param name="context_data">Un contenedor para los datos, que puede ser un stream en memoria, un fichero o un repositorio de ficheros</param>
        /// <returns></returns>
        public bool GetEntitiesContextData(String guid_document, Stream context_data)
        {
            // Chooses the owner of the third-party data from the period: a manually created period
            // uses its own id with table type ejercicio, every other origin uses the company id
            // with type empresa. Example: a manual period with id 42 gives (42, ejercicio). No
            // period row or an id of 0 or less returns false without writing.
            bool result = false;
            DataRow ejercicio_data = this.GetEntriesContextData(guid_document);
            if (ejercicio_data != null)
            {
                NavegaDocEnums.TipoOrigenImportacion tipo_ejercicio = ObtenerTipoOrigenFromPeriodData(ejercicio_data);
                int id_categoria = 0;
                TerceroBR.TipoNombreTabla tipo_categoria = TerceroBR.TipoNombreTabla.none;
                if (tipo_ejercicio == NavegaDocEnums.TipoOrigenImportacion.CreacionManualEjercicio)
                {
                    id_categoria = (int)ejercicio_data[CompanyPeriodBR.PERIOD_BD_COL_ID];
                    tipo_categoria = TerceroBR.TipoNombreTabla.ejercicio;
                }
                else
                {
                    id_categoria = (int)ejercicio_data[CompanyPeriodBR.COMPANY_BD_COL_ID];
                    tipo_categoria = TerceroBR.TipoNombreTabla.empresa;
                }
                if (id_categoria > 0)
                {
                    result = this.GetEntitiesContextData(id_categoria, tipo_categoria, context_data);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the context: third parties as table ENTIDAD plus the VALIDACIONES schema,
        /// serialized as XML into context_data at its current position. The stream is not rewound
        /// afterwards; SendDocumentsToContamaticaServer seeks back itself.
        /// </summary>
        public bool GetEntitiesContextData(int id_categoria, TerceroBR.TipoNombreTabla tipo_categoria, Stream context_data)
        {
            bool result = false;
            DataSet context_dataset = new DataSet();
            context_dataset.DataSetName = DataSetName.ContextDelEjercicio;
            try
            {
                //esquema de la clase de validaciones
                VALIDACIONES validaciones_schema = new VALIDACIONES();
                // The schema goes to a memory stream and is rewound so ReadXmlSchema below reads
                // it from its start.
                MemoryStream ms_stream = new MemoryStream();
                validaciones_schema.WriteXmlSchema(ms_stream);
                if (ms_stream.CanSeek) ms_stream.Seek(0L, SeekOrigin.Begin);
                //datos de terceros propios
                TerceroBR BRTercero = new TerceroBR(this.connection_params, this.working_repository);
                // The third-party table is renamed to ENTIDAD before being added so it sits in the
                // DataSet under that name.
                DataTable terceros_data = BRTercero.GetTerceros(id_categoria, tipo_categoria);
                terceros_data.TableName = DataTableName.ENTIDAD;
                context_dataset.Tables.Add(terceros_data);
                //VAMOS CON LAS VALIDACIONES, USANDO SOLO EL ESQUEMA
                context_dataset.ReadXmlSchema(ms_stream);
                context_dataset.WriteXml(context_data);
                terceros_data.Dispose();
                ms_stream.Close();
                ms_stream.Dispose();
                result = true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and false returned; context_data may already hold part
                // of the output by then.
                this.WriteLog(ex);
                result = false;
            }
            context_dataset.Dispose();
            return result;
        }

        public InvoiceContextData.ENTIDADDataTable GetTerceros(int idPeriod)
        {
            // The period's validation stream is written to memory and rewound, then read into the
            // typed InvoiceContextData so only its ENTIDAD table is returned.
            MemoryStream memoryStream = new MemoryStream();
            CompanyPeriodBR.SaveValidationStreamFromIdPeriod(this.connection_params, idPeriod.ToString(), memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);
            InvoiceContextData invoiceContextData = new InvoiceContextData();

            invoiceContextData.ReadXml(memoryStream);
            return invoiceContextData.ENTIDAD;
        }

        /// <summary>
        /// Devuelve el siguiente numero de referencia de documento disponible
        /// </summary>
        /// <param name="only_get">True si no se incrementa ni se guarda en BBDD (solo se muestra), False en caso contrario</param>
        /// <returns>Siguiente numero de referencia</returns>
        public string GetNextDocumentReferenceNumber(bool only_get)
        {
            // Runs on the long-lived client; only_get decides whether the stored counter changes.
            string result = ClassifierBR.GetNextDocumentReferenceNumber(this.current_bd_client, only_get);
            return result;
        }

        /// <summary>
        /// Guarda el documento en el repositorio
        /// </summary>
        /// <param name="document">Documento a guardar</param>
        /// <returns>True si ha ido bien, false en caso contrario</returns>
        public bool SaveDocument(XElement document)
        {
            // The whole element replaces the stored document; the repository's result is returned
            // unchanged.
            bool success = this.working_repository.UpdateDocument(document);
            return success;
        }

        public bool RenumerateDocuments(List<string> documents, string prefix, string start_count)
        {
             // A new ClassifierBR is created per call with the repository, session and connection
             // settings of this instance.
             ClassifierBR classifierBR = new ClassifierBR(this.working_repository, this.session, this.connection_params);
             return classifierBR.RenumerateDocuments(documents, prefix, start_count);
        }

        public bool RecalculateEntries(List<string> documents, ContamaticaUserProfileOptions user_profile)
        {
            bool success = false;
            // The period is taken from the first document only, so all documents are assumed to
            // share it; an empty list throws on the index.
            DataRow companyPeriodRow = this.GetEntriesContextData(documents[0]);
            if (companyPeriodRow != null)
            {
                // The direct int unboxing needs the period id column to hold a boxed int.
                int id_period = (int)companyPeriodRow[CompanyPeriodBR.PERIOD_BD_COL_ID];
                ImportBR importerBR = new ImportBR(this.connection_params, this.working_repository);
                success = importerBR.DoEntriesRegeneration(documents, id_period, user_profile);
            }
            return success;
        }
        #endregion
        #region OBTENER DATOS

        /// <summary>
        /// Funcion que obtiene el tipo de origen de un ejercicio.
        /// </summary>
        /// <param name="ejercicio_data">Datos con los campos relativos al ejercicio.</param>
        /// <returns>El tipo de ejercicio en formato TipoOrigenImportacion.</returns>
        public static NavegaDocEnums.TipoOrigenImportacion ObtenerTipoOrigenFromPeriodData(DataRow ejercicio_data)
        {
            // Null gives Desconocido. The fiscal bit is tested first, so a period flagged both
            // fiscal and manual is Fiscal; otherwise a manual flag gives CreacionManualEjercicio
            // and anything else Contable. The direct casts need boxed int values; DBNull in either
            // column throws.
            NavegaDocEnums.TipoOrigenImportacion tipo_ejercicio = NavegaDocEnums.TipoOrigenImportacion.Desconocido;
            if (ejercicio_data != null)
            {
                if ((int)ejercicio_data[CompanyPeriodBR.EDOC_FISCAL_COL_BIT] == 1)
                {
                    tipo_ejercicio = NavegaDocEnums.TipoOrigenImportacion.Fiscal;
                }
                else if ((int)ejercicio_data[CompanyPeriodBR.EDOC_CREADO_MANUAL] == 1)
                {
                    tipo_ejercicio = NavegaDocEnums.TipoOrigenImportacion.CreacionManualEjercicio;
                }
                else
                {
                    tipo_ejercicio = NavegaDocEnums.TipoOrigenImportacion.Contable;
                }
            }
            return tipo_ejercicio;
        }

        /// <summary>
        /// Funcion que obtiene el softwareGestion de un ejercicio.
        /// </summary>
        /// <param name="ejercicio_data">Datos con los campos relativos al ejercicio.</param>
        /// <returns>El softwareGestion del ejercicio en formato NavegaDocEnums.SoftwareGestion.</returns>
        public static NavegaDocEnums.SoftwareGestion ObtenerOrigenFromPeriodData(DataRow ejercicio_data)
        {
            NavegaDocEnums.SoftwareGestion result = NavegaDocEnums.SoftwareGestion.Desconocido;
            if (ejercicio_data != null)
            {
                // The instance GUID is read as text and mapped to a software value by
                // NavegaDocEnums; a null row gives Desconocido.
                string guidSWG = ejercicio_data[CompanyPeriodBR.PERIOD_INSTANCE_SWG].ToString();
                result = NavegaDocEnums.ObtenerSoftwareGestionFromGuid(guidSWG);
            }
            return result;
        }

        #endregion







        /// <summary>
        /// Este es un metodo que actualiza el estado de un documento a ''En Flujo'' y lo preparan para ser cargado
        /// </summary>
        /// <param name="filters">Los filtros que definen los documentos</param>
        /// <param name="document_type">El tipo de documento</param>
        /// <returns>Devuelve un bool indicando el exito de la operacion</returns>
        public bool AddDocumentsToContamaticaFlow(XElement filters, string document_type)
        {
            //obtenemos la lista de documentos
            XElement document_list = GetQueryForEff2FilteredByType(filters, document_type);
            // The type-filtered request is built from a copy of the filters, so the caller's
            // element keeps its box data.
            XElement query_request = this.working_repository.Query(document_list);
            bool success = true;
            if (query_request != null)
            {
                foreach (XElement repository_document in query_request.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE))
                {
                    // The && short-circuits: once one update fails, the later documents are not
                    // attempted. Example: with three documents and a failure on the second, the
                    // third keeps its state. A null response or no matches returns true.
                    success = success && ContamaticaBR.UpdateContamaticaStatus(this.working_repository, repository_document.Value.ToString(), DocumentEnums.ContamaticaStatus.EN_FLUJO.ToString());
                }
            }
            return success;
        }

        /// <summary>
        /// Este es un metodo que actualiza el estado de un documento a ''En Flujo'' y lo preparan para ser cargado
        /// </summary>
        /// <param name="document_guid">El identificador del documento</param>
        /// <returns>Devuelve un bool indicando el exito de la operacion</returns>
        public bool AddDocumentToContamaticaFlow(string document_guid)
        {
            // Writes EN_FLUJO through the static status helper; the repository result is returned.
            bool success = ContamaticaBR.UpdateContamaticaStatus(this.working_repository, document_guid, DocumentEnums.ContamaticaStatus.EN_FLUJO.ToString());
            return success;
        }

        public bool AddDocumentsToContamaticaFlow(List<string> documents_guids_list)
        {
            bool success = true;
            foreach (string single_guid in documents_guids_list)
            {
                // Same short-circuit as the filter overload: after the first failure the remaining
                // GUIDs are skipped.
                success = success && this.AddDocumentToContamaticaFlow(single_guid);
            }
            return success;
        }



        public FileStream LockBatch(string id_lote)
        {
            // The lock file sits at the batch inbox path plus ".lock"; the repository object is
            // created with an empty user id for building that path.
            Elredor.Contamatica.Repositorio repContamatica = new Elredor.Contamatica.Repositorio(string.Empty);
            string rutaAficheroBloqueo = $@"{ repContamatica.ObtenerPathBandejaEntradaLote(id_lote)}.lock";
            try
            {
                // FileShare.None makes the open exclusive, so a second open of the same batch, in
                // this process or another, fails while the first stream is held. OpenOrCreate
                // creates the file when it is missing, and closing it later does not delete it.
                return new System.IO.FileStream(rutaAficheroBloqueo, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch
            {

                // Any failure, such as the file being held elsewhere, yields null; callers treat
                // null as "skip this batch".
                return null;
            }
        }

        public void UnLockBatch(FileStream fileLock)
        {
            try
            {
                // Closing a null stream throws and the empty catch absorbs it, so passing the null
                // from a failed LockBatch has no effect.
                fileLock.Close();
            }
            catch { }
        }

        public void RecuperarLotesHuerfanosDescargados(String userId, ContamaticaUserProfileOptions contamatica_user_profile)
        {
            try
            {
                // Reprocesses results already downloaded for documents still listed: every batch
                // folder in the user's inbox is locked, matched against one listing of the
                // repository, and each matching document's result file is processed.
                Elredor.Contamatica.Repositorio repContamatica = new Elredor.Contamatica.Repositorio(userId);
                String[] lotes = repContamatica.ObtenerLotesBandejaEntrada();
                // The listing is fetched once for all batches, before any lock is taken.
                XElement queryResult = this.GetDocumentListByFilter(XElement.Parse(FiltersHelper.ALL_VALID_FILTERS));
                // When the listing holds no document references there is nothing to match and the
                // method returns before touching any batch.
                if (queryResult.Elements("t_doccab").Elements("t_docref").Count() == 0) return;
                foreach (string lote in lotes)
                {
                    DirectoryInfo lote_directory = new DirectoryInfo(lote);
                    // The folder name is the batch id, used both for the lock file and to match
                    // the t_idlote of listed documents.
                    string idLote = lote_directory.Name;

                    FileStream fileLock = this.LockBatch(idLote);
                    try
                    {

                        // A batch locked by someone else is skipped, and the finally below still
                        // runs with the null lock.
                        if (fileLock != null)
                        {
                            DataRow ejercicio_lote = this.GetEjercicioDataFromGUIDBatch(idLote);
                            // The batch id is placed inside the XPath literal, so only documents
                            // whose header names this batch are processed.
                            foreach (XElement huerfano in queryResult.XPathSelectElements(string.Format("t_doccab[t_idlote='{0}']/t_docref", idLote)))
                            {
                                string idDoc = DocumentWraper.GetIdDoc(huerfano);
                                // Each document is processed independently; the boolean result is
                                // not checked, since ProcessContamaticaResult logs its own
                                // failures.
                                this.ProcessContamaticaResult(idLote, idDoc, ejercicio_lote, contamatica_user_profile, userId);
                            }
                        }
                    }
                    finally
                    {
                        this.UnLockBatch(fileLock);
                    }
                }
            }
            catch (Exception error)
            {

                // Any exception outside ProcessContamaticaResult stops the remaining batches and
                // is only logged.
                this.WriteLog(error);
            }
        }

        public void DeleteLotesDescargados(String userId)
        {
            // Removes inbox batch folders older than seven days that no listed document refers to
            // any more.
            Elredor.Contamatica.Repositorio repContamatica = new Elredor.Contamatica.Repositorio(userId);
            String[] lotes = repContamatica.ObtenerLotesBandejaEntrada();

            // One listing serves every folder; a batch is removed only when none of its documents
            // appear in it.
            XElement queryResult = this.GetDocumentListByFilter(XElement.Parse(FiltersHelper.ALL_VALID_FILTERS));

            foreach (string lote in lotes)
            {
                DirectoryInfo lote_directory = new DirectoryInfo(lote);
                var timeElapsed = DateTime.Now - lote_directory.CreationTime;
                // Age comes from the folder's creation time. Example: a folder created ten days
                // ago with no pending documents is deleted recursively; one with three pending is
                // kept.
                if (timeElapsed.TotalDays > 7)
                {
                    string idLote = lote_directory.Name;
                    FileStream fileLock = this.LockBatch(idLote);
                    // A batch locked elsewhere is skipped until a later run.
                    if (fileLock != null)
                    {
                        var queryDate = queryResult.XPathSelectElements(string.Format("t_doccab[t_idlote='{0}']/t_docref", idLote));
                        int pendientesLote = queryDate.Count();
                        // The lock is released before the deletion, after the pending documents
                        // have been counted.
                        this.UnLockBatch(fileLock);
                        if (pendientesLote == 0)
                        {
                            System.IO.Directory.Delete(lote, true);
                        }

                    }

                }

            }
        }



        /// <summary>
        /// Funcion que procesa el resultado de un lote descargado, sustituyendo el texto en el repositorio y generando los asientos
        /// o los datos fiscales del documento
        /// </summary>
        /// <param name="id_lote">Id del lote</param>
        /// <param name="guid_element">Id del documento</param>
        /// <param name="ejercicio_lote">Datos del ejercicio del lote</param>
        /// <param name="contamatica_user_profile">Información sobre las opciones de los usuarios</param>
        /// <param name="UserId">identificador del usuario que lanzó la transferencia</param>
        /// <returns></returns>
        public bool ProcessContamaticaResult(string id_lote, string guid_element, DataRow ejercicio_lote, ContamaticaUserProfileOptions contamatica_user_profile, string UserId)
        {
            // Loads the result file downloaded for one document in a batch, updates the document
            // with it and, for a manual period, generates entries from the period's cached
            // validation data; a fiscal period gets fiscal data instead. Any failure is logged,
            // the document is set to ESPERANDO_CONFIRMACION and false returned.
            bool success = false;
            try     
            {

                //cargo el resultado
                string file_name = string.Format(@"contamatica_result_{0}.xml", guid_element);
                // A repository object for the user who started the transfer is used to read the
                // inbox.
                Elredor.Contamatica.Repositorio repContamatica = new Elredor.Contamatica.Repositorio(UserId);
                //genero el stream
                MemoryStream memory_output = new MemoryStream();
                //almaceno el documento en el stream
                success = repContamatica.ObtenerFicheroBandejaEntrada(id_lote, file_name, memory_output);

                if (success)
                {
                    // Rewound so the XML reader starts at the beginning of the copied file.
                    memory_output.Seek(0, System.IO.SeekOrigin.Begin);
                    XElement saved_document = XElement.Load(XmlReader.Create(memory_output));
                    memory_output.Close();
                    memory_output.Dispose();

                    // With no period row the file is read but the document is left as it was, and
                    // the method still returns true.
                    if (ejercicio_lote != null)
                    {
                        //almaceno el numero del periodo                
                        int periodId = (int)ejercicio_lote[CompanyPeriodBR.PERIOD_BD_COL_ID];
                        //se cambia el contenido del documento
                        XElement documentxelement = this.UpdateDocumentFromContamaticaResult(guid_element, saved_document, DocumentEnums.ContamaticaStatus.ESPERANDO_CONFIRMACION, contamatica_user_profile);
                        if (documentxelement != null)
                        {
                            NavegaDocEnums.TipoOrigenImportacion tipoorigenimportacion = ContamaticaBR.ObtenerTipoOrigenFromPeriodData(ejercicio_lote);
                            // Contable periods get no further processing here; only manual and
                            // fiscal periods generate something.
                            if (tipoorigenimportacion == NavegaDocEnums.TipoOrigenImportacion.CreacionManualEjercicio)
                            {


                                MemoryStream ms_cache = new MemoryStream();
                                // The cached validation data of the period is read into memory and
                                // rewound before loading it into InvoiceContextData.
                                this.GetValidationStreamFromIdPeriod(ms_cache, periodId.ToString());
                                ms_cache.Seek(0, SeekOrigin.Begin);
                                InvoiceContextData contextData = new InvoiceContextData();
                                contextData.ReadXml(ms_cache);
                                // The final result becomes that of entry generation, replacing the
                                // earlier true from reading the file.
                                success = this.GenerateEntries(documentxelement, contextData, contamatica_user_profile);
                            }
                            else if (tipoorigenimportacion == NavegaDocEnums.TipoOrigenImportacion.Fiscal)
                            {
                                NavegaDocEnums.SoftwareGestion softwareGestion = ContamaticaBR.ObtenerOrigenFromPeriodData(ejercicio_lote);
                                // The boolean result of fiscal generation is not used, so success
                                // stays true from the file read.
                                this.GenerateFiscalDataFromDocument(documentxelement, (int)ejercicio_lote[CompanyPeriodBR.COMPANY_BD_COL_ID], softwareGestion);
                            }
                        }
                        else
                        {
                            throw new Exception(string.Format("Error al guardar el documento {0} al recuperar el lote {1}", guid_element, id_lote));
                        }
                    }
                }
                else
                {
                    throw new Exception(string.Format("Error al cargar el archivo {0} del lote {1}", guid_element, id_lote));
                }
            }
            catch (Exception ex)
            {
                this.WriteLog(ex);
                // The same status is written whether the file was missing, the document was in
                // another state or generation threw.
                this.UpdateContamaticaStatus(guid_element, DocumentEnums.ContamaticaStatus.ESPERANDO_CONFIRMACION);
                success = false;

            }
            return success;
        }
        /// <summary>
        /// Modifica el documento guardado en el repositorio para reflejar los cambios que ocurren en Contamatica y que no se conocen hasta despues de la carga
        /// </summary>
        /// <param name="guid_document">El identificador de guid del documento que se quiere actualizar</param>
        /// <param name="contamatica_result">Los resultados que vienen almacenados en un XML Element</param>
        /// <param name="new_contamatica_status">El estado de contamatica actualizado</param>
        /// <returns>Devuelve el elemento cargado de documento con todos los datos cargados y actualizados con la informacion que se recibe del repositorio.
        /// Si falla algo devuelve un null</returns>
        public XElement UpdateDocumentFromContamaticaResult(string guid_document, XElement contamatica_result, DocumentEnums.ContamaticaStatus new_contamatica_status, ContamaticaUserProfileOptions contamatica_user_profile)
        {
            //nos traemos el documento
            XElement loaded_document = this.working_repository.Query(guid_document);
            // Only a document still EN_CURSO accepts a result; any other state is logged and null
            // returned without writing anything.
            DocumentEnums.ContamaticaStatus aux = DocumentWraper.GetContamaticaState(loaded_document);
            //si el estado no es correcto, me salgo y paso de todo
            if (aux != DocumentEnums.ContamaticaStatus.EN_CURSO)
            {
                WriteLog(string.Format("Se habia intentado actualizar el estado sobre el documento {0} en un estado incorrecto",guid_document));
                return null;
            }
            //se copian los datos de la factura reconocidos al documento

            XElement temp_document = DocumentWraper.CreateEmptyDocument();
            XElement doc_data_local = temp_document.XPathSelectElement(DocumentWraper.XP_DOCUMENT_PDF);
            doc_data_local.ReplaceAll(contamatica_result);
            DocumentInvoiceWrapper.SetInvoiceNumber(loaded_document, DocumentInvoiceWrapper.GetInvoiceNumber(temp_document));
            DocumentInvoiceWrapper.SetInvoiceDate(loaded_document, DocumentInvoiceWrapper.GetInvoiceDate(temp_document));
            DocumentInvoiceWrapper.SetTitularPartyVatId(loaded_document, DocumentInvoiceWrapper.GetTitularPartyVatId(temp_document));
            DocumentInvoiceWrapper.SetTitularPartyName(loaded_document, DocumentInvoiceWrapper.GetTitularPartyName(temp_document));
            DocumentInvoiceWrapper.SetTerceroPartyVatId(loaded_document, DocumentInvoiceWrapper.GetTerceroPartyVatId(temp_document));
            DocumentInvoiceWrapper.SetTerceroPartyName(loaded_document, DocumentInvoiceWrapper.GetTerceroPartyName(temp_document));
            Stream stream_reconocidas = new MemoryStream();
            // The OCR part of the result is serialized into a stream before its content is removed
            // from the result element.
            XElement doc_data_pdf = contamatica_result.XPathSelectElement(DocumentWraper.XP_OCR_DOCUMENT);

            if (doc_data_pdf != null)
            {
                Elredor.NavegaDoc.Utils.Utils.XElementToStream(doc_data_pdf, stream_reconocidas);
                doc_data_pdf.RemoveAll();
            }
            doc_data_pdf = null;
            if (stream_reconocidas.CanSeek) stream_reconocidas.Seek(0L, System.IO.SeekOrigin.Begin);
            SemanticRegionCollection valores_reconocidos = new SemanticRegionCollection();
            // An empty stream means the result had no OCR part, so an empty collection is loaded
            // instead of parsing.
            if (stream_reconocidas.Length == 0)
            {
                valores_reconocidos.LoadEmpty();
            }
            else
            {
                valores_reconocidos.Load(stream_reconocidas);
            }
            // Two fields are appended: EFF2GUID holding the document's reference number and
            // INVOICECONCEPT holding the concept, both with an empty rectangle.
            valores_reconocidos.AddField("EFF2GUID", DocumentWraper.GetNumReference(loaded_document), FieldInfo.String2Rectangle(""));
            string concepto = this.ObtenerConceptoFromDocument(loaded_document); 
            valores_reconocidos.AddField("INVOICECONCEPT", concepto, FieldInfo.String2Rectangle(""));
            // The stream is rewound and truncated before saving, so no bytes of the earlier OCR
            // XML remain after the new content.
            stream_reconocidas.Seek(0L, System.IO.SeekOrigin.Begin);
            stream_reconocidas.SetLength(0);
            valores_reconocidos.SaveXml(stream_reconocidas);
            stream_reconocidas.Seek(0L, System.IO.SeekOrigin.Begin);
            XElement ficheroReconocido = XElement.Load(XmlReader.Create(stream_reconocidas));
            // Stored as OCR data number 1, the slot GetMetadataDocumentStatus reads back with
            // GetOCRData(documento, 1).
            DocumentWraper.SetOCRData(loaded_document, 1, ficheroReconocido);
            DocumentWraper.SetContamaticaState(loaded_document, new_contamatica_status);
            // Validated from the in-memory collection, so the two added fields are part of what is
            // checked.
            DocumentEnums.MetadataState document_metadata_state = GetMetadataDocumentStatus(valores_reconocidos, contamatica_user_profile);
            DocumentWraper.SetMetadataState(loaded_document, document_metadata_state);
            //guardamos todo de vuelta en el repositorio
            this.working_repository.UpdateDocument(loaded_document);
            stream_reconocidas.Close();
            stream_reconocidas.Dispose();
            return loaded_document;
        }
        /// <summary>
        /// Funcion que genera todos los asientos a partir de un documento, autogenerando los atributos necesarios
        /// </summary>
        /// <param name="document">El documento del que generar los asientos</param>
        /// <param name="context_data">Los datos del ejercicio</param>
        /// <returns></returns>
        public bool GenerateEntries(XElement document, InvoiceContextData context_data, ContamaticaUserProfileOptions user_profile)
        {
            // Uses the metadata state already stored in the document as the state passed to the
            // four-argument overload.
            DocumentEnums.MetadataState metadataState = DocumentWraper.GetMetadataState(document);
            return this.GenerateEntries(document, context_data, metadataState, user_profile);
        }


        /// <summary>
        /// Funcion que genera todos los de datos fiscales a partir de un documento
        /// </summary>
        /// <param name="document">El documento del que generar los datos fiscales</param>
        /// <param name="id_empresa">El id de la empresa</param>
        /// <returns></returns>
        public bool GenerateFiscalDataFromDocument(XElement document, int id_empresa, NavegaDocEnums.SoftwareGestion software_gestion)
        {
            // A fresh FiscalBR per call does the work with this instance's connection and
            // repository.
            FiscalBR fiscalBR = new FiscalBR(this.connection_params,this.working_repository);
            return fiscalBR.GenerateFiscalDataFromDocument(document,id_empresa,software_gestion);
        }

        /// <summary>
        /// Función que manda al servicio de estadísticas el evento de recepción de un lote de OCR
        /// </summary>
        /// <param name="ejercicio_data">Un DataRow que contiene los datos del ejercicio</param>
        /// <param name="batch_guid">El identificador del lote</param>
        /// <param name="numero_documentos">Nº de EDOCS aportados en el lote</param>
        /// <param name="documentos_ok">Nº de EDOCS que han sido reconocidos</param>
        /// <param name="documentos_error">Nº de EDOCS que han sido reconocidos con problema</param>
        /// <returns></returns>
        public bool GenerateRecivedOCRStadistics(DataRow ejercicio_data, string batch_guid, int numero_documentos, int documentos_ok, int documentos_error)
        {
            // Sends the statistic through StadisticsBR.Invoke and ignores any exception, so it
            // always returns true; a null period row sends nothing.
            try
            {
                if (ejercicio_data != null)
                {
                    // The company id is read from the column literally named EMPRESA_ID, while the
                    // period id uses the CompanyPeriodBR constant.
                    string idEmpresa = ejercicio_data["EMPRESA_ID"].ToString();
                    string idPerido = ejercicio_data[CompanyPeriodBR.PERIOD_BD_COL_ID].ToString();
                   

                    StadisticsBR stadisticsBR = new StadisticsBR(this.working_repository, this.session, this.connection_params);
                    stadisticsBR.Invoke(new Elredor.JalveZo.AsyncInvoker.MethodInvoker(() =>
                    {
                         return stadisticsBR.GenerateRecivedOCRStadistics(batch_guid, numero_documentos, idEmpresa, idPerido, documentos_ok, documentos_error);
                    }), nameof(StadisticsBR.GenerateRecivedOCRStadistics));
                }
            }
            catch 
            { }
            return true;
        }

        /// <summary>
        /// Actualiza el estado de contamatica de un documento
        /// </summary>
        /// <param name="guid_document">El documento sobre el que hay que actualizar el estado</param>
        /// <param name="contamatica_status">El nuevo estado en contamatica</param>
        /// <param name="guid_lote">El lote al que pertenece el documento</param>
        /// <returns>Si la operacion es un exito devuelve true, en caso contrario devuelve false</returns>
        public bool UpdateContamaticaStatus(string guid_document, DocumentEnums.ContamaticaStatus contamatica_status, string guid_lote)
        {
            bool success = true;
            string contamatica_state = contamatica_status == DocumentEnums.ContamaticaStatus.TODOS ? string.Empty : contamatica_status.ToString();
            success = ContamaticaBR.UpdateContamaticaStatus(this.working_repository, guid_document, contamatica_state,guid_lote);
            return success;
        }

        public bool UpdateContamaticaStatus(List<string> guid_document_list, DocumentEnums.ContamaticaStatus contamatica_status, string guid_lote)
        {
            // Documents are handled in order and the loop stops at the first failure, leaving the
            // earlier ones updated. Example: with three GUIDs and a failed save on the second, the
            // third is not touched.
            bool success = true;
            foreach (string guid_document in guid_document_list)
            {
                string contamatica_state = contamatica_status == DocumentEnums.ContamaticaStatus.TODOS ? string.Empty : contamatica_status.ToString();
                success = ContamaticaBR.UpdateContamaticaStatus(this.working_repository, guid_document, contamatica_state,guid_lote);
                // Sending to or coming back from processing also resets the accounting status to
                // NOT_EXPORTED.
                if (contamatica_status == DocumentEnums.ContamaticaStatus.EN_CURSO || contamatica_status == DocumentEnums.ContamaticaStatus.ESPERANDO_CONFIRMACION)
                {
                    // The document is reloaded after the status write, so the accounting change is
                    // applied on top of the saved status instead of an older copy.
                    XElement document = this.working_repository.Query(guid_document);
                    success = success && DocumentWraper.SetAccountingStatus(document, DocumentEnums.AccountingStatus.NOT_EXPORTED);
                    success = success && this.working_repository.UpdateDocument(document);
                }
                if (!success) break;
            }
            return success;
        }
        
        public bool UpdateContamaticaExportEstate(List<string> guid_document_list, DocumentEnums.ExportState export_state)
        {
            // Stops and returns false at the first document that fails; later documents are not
            // touched.
            foreach (string guid_document in guid_document_list)
            {
                bool success = UpdateContamaticaExportEstate(guid_document, export_state);
                if (!success) 
                    return false;
            }
            return true;
        }

        public bool UpdateContamaticaExportEstate(string guid_document, DocumentEnums.ExportState export_state)
        {
            bool success = true;
            // A missing document leaves the result true with nothing written.
            XElement document = this.working_repository.Query(guid_document);
            if (document != null)
            {
                // Every export state also marks the document COMPLETADO; only OK additionally
                // marks it EXPORTED with Contamatica as the source.
                DocumentWraper.SetContamaticaState(document, DocumentEnums.ContamaticaStatus.COMPLETADO);
                DocumentWraper.SetExportState(document, export_state);
                if (export_state == DocumentEnums.ExportState.OK) {
                    DocumentWraper.SetAccountingStatus(document, DocumentEnums.AccountingStatus.EXPORTED);
                    DocumentWraper.SetAccountingStatusSrc(document, DocumentEnums.AccountingStatusSrc.Contamatica);
                    
                }
                success = this.working_repository.UpdateDocument(document);
            }
            
            return success;
        }

        /// <summary>
        /// Actualiza el estado de contamatica de un documento
        /// </summary>
        /// <param name="guid_document">El guid del documento a actualizar</param>
        /// <param name="contamatica_status">El nuevo estado en contamatica</param>
        /// <returns>TRUE si todo se ha actualizado correctamente, FALSE en caso contrario.</returns>
        public bool UpdateContamaticaStatus(string guid_document, DocumentEnums.ContamaticaStatus contamatica_status)
        {
            bool success = true;
            success = ContamaticaBR.UpdateContamaticaStatus(this.working_repository, guid_document, contamatica_status.ToString());
            return success;
        }
        /// <summary>
        /// Actualiza el estado de contamatica de varios documentos a un estado concreto
        /// </summary>
        /// <param name="guid_document_list">Una lista de los guids de los documentos a actualizar</param>
        /// <param name="contamatica_status">El estado al que se pondran los documentos</param>
        /// <returns>Devuelve true en caso de exito, false en caso contrario</returns>
        public bool UpdateContamaticaStatus(List<string> guid_document_list, DocumentEnums.ContamaticaStatus contamatica_status)
        {
            bool success = true;
            foreach (string guid_document in guid_document_list)
            {
                // Stops at the first failure; earlier documents keep their new status.
                success = this.UpdateContamaticaStatus(guid_document, contamatica_status);
                if (!success) break;
            }
            return success;
        }
        /// <summary>
        /// Actualiza los metadatos del documento y el estado del pintado para un documento concreto
        /// </summary>
        /// <param name="document">Actualiza los datos del documento inalterables del repositorio, incluyendo contamatica y el estado de los metadatos</param>
        public bool UpdateMetadataStatusAndSaveDocument(XElement document, int idPeriod, UserProfile user_profile)
        {
            // Validates the OCR data of the element as passed in, so edits the caller made to it
            // are what get checked.
            XElement ocr_document = document.XPathSelectElement(DocumentWraper.XP_OCR_DOCUMENT);
            MemoryStream stream = new MemoryStream();
            Elredor.NavegaDoc.Utils.Utils.XElementToStream(ocr_document, stream);
            stream.Seek(0, SeekOrigin.Begin);

            // The Contamatica section of the caller's profile sets the validation options.
            ContamaticaUserProfileOptions contamatica_user_profile = new ContamaticaUserProfileOptions(user_profile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
            DocumentEnums.MetadataState document_metadata_state = GetMetadataDocumentStatus(stream, contamatica_user_profile);
            Dictionary<string, string> document_properties = new Dictionary<string, string>();
            // The state is saved as a cabinet property through UpdateDocumentAndCabinet, not
            // through SetMetadataState on the element.
            document_properties.Add(DocumentWraper.XP_CABINETDATA_METADATA_LABEL, document_metadata_state.ToString());
            // Only an OK state triggers the third-party update for the given period.
            if (document_metadata_state == DocumentEnums.MetadataState.OK)
            {
                AccountingExpertBR accountingExpertBR = new AccountingExpertBR(this.connection_params, this.working_repository);
                accountingExpertBR.TerceroUpdatingProcess(document.XPathSelectElement(DocumentWraper.XP_ELEMENT_CASE), idPeriod);
            }
            // Any resave of the metadata resets verification to No.
            DocumentWraper.SetVerified(document, DocumentEnums.Verified.No);
            bool result = this.working_repository.UpdateDocumentAndCabinet(document, document_properties);
            return result;
        }


        public void UpdateEdocAndContamaticaStatus(XElement documment,
                                                            DocumentEnums.ContamaticaStatus contamatica_status,
                                                            DocumentEnums.MetadataState document_status)
        {
            DocumentWraper.SetContamaticaState(documment, contamatica_status);
            DocumentWraper.SetMetadataState(documment, document_status);
            // The save result is not returned; callers get no indication of failure.
            this.working_repository.UpdateDocument(documment);
        }


        public void UpdateEdocAndContamaticaStatus(XElement document,
                                                            DocumentEnums.ContamaticaStatus contamatica_status,
                                                            DocumentEnums.MetadataState document_status, string refNumber,
                                                            DocumentEnums.Verified verified)
        {
            DocumentWraper.SetContamaticaState(document, contamatica_status);
            DocumentWraper.SetMetadataState(document, document_status);
            // refNumber must not be null, since ToString is called on it.
            DocumentWraper.SetNumReference(document, refNumber.ToString());
            DocumentWraper.SetVerified(document, verified);
            this.working_repository.UpdateDocument(document);
        }

        public bool ProcesarEDocsValidos(XElement filter)
        {
            // Entries are read through the status-aware listing and only rows whose validated
            // field is '1' are passed on for approval.
            DataTable dt = this.GetAccountingEntries(filter);
            DataRow[] docs = dt.Select(string.Format("{0} = '1'", AccountingExpertBR.ASIENTO_VALIDADO_FIELD));// filtramos los no validados
            // pasamos a aprobado los edoc que proceda
            this.RecorrerEdocAndSetAprovado(dt, docs);
            return true;
        }


        private bool RecorrerEdocAndSetAprovado(DataTable dt, DataRow[] docs)
        {
            // No rows means nothing to approve.
            if (docs.Length == 0)
                return true;
            // A clone keeps the columns, and ImportRow copies the selected rows so the original
            // table is untouched.
            DataTable dtTotalDocs = dt.Clone();
            foreach (DataRow row in docs)
            {
                dtTotalDocs.ImportRow(row);
            }
            DataView view = dtTotalDocs.DefaultView;
            bool distinct = true;
            // ToTable with distinct gives one row per pair of the two listed columns, so each
            // document is checked once.
            DataTable dtguids = view.ToTable(distinct, DocumentWraper.XP_ELEMENT_GUID_VALUE,
                AccountingExpertBR.ID_DOCUMENTO_FIELD);
            foreach (DataRow doc in dtguids.Rows)
            {
                // Takes the document's entries not marked as unvalidated; a document with fewer
                // than three is left as it is.
                DataRow[] entries = dtTotalDocs.Select(
                    AccountingExpertBR.ID_DOCUMENTO_FIELD + " ='" + doc[DocumentWraper.XP_ELEMENT_GUID_VALUE].ToString() +
                    "' and " + AccountingExpertBR.ASIENTO_VALIDADO_FIELD + "<>'0'");
                //check de asientos. recorrer todos y parar a la primera negativa
                if (entries.Length >= 3)
                {
                    decimal acumTotal = 0;
                    bool valido = true;
                    // Fallback date used when no entry has one; each dated entry overwrites it, so
                    // the last dated entry in row order is the one tested.
                    DateTime dateMax = new DateTime(1980, 12, 31);
                    int idEjercicio = 0;
                    foreach (DataRow entry in entries)
                    {
                        // An entry without its EFF2 GUID makes the whole document ineligible.
                        if (string.IsNullOrEmpty(entry[AccountingExpertBR.EFF2_GUID_FIELD].ToString()))
                        {
                            valido = false;
                            break;
                        }
                        // Debits minus credits must sum to zero. Example: 100 debit, 79 credit and
                        // 21 credit give 0, so the document can be approved; 100, 79 and 20 give 1
                        // and it cannot.
                        acumTotal = acumTotal + Convert.ToDecimal(entry[AccountingExpertBR.AMOUNT_DEBIT_FIELD]) -
                                    Convert.ToDecimal(entry[AccountingExpertBR.AMOUNT_CREDIT_FIELD]);
                        if (!string.IsNullOrEmpty(entry[AccountingExpertBR.FECHA_ASIENTO_FIELD].ToString()))
                        {
                            dateMax = Convert.ToDateTime(entry[AccountingExpertBR.FECHA_ASIENTO_FIELD]);
                        }
                        // Each entry overwrites the period id, so the last entry's period is the
                        // one whose year bounds the date.
                        idEjercicio = Convert.ToInt32(entry[CompanyPeriodBR.PERIOD_BD_COL_ID]);
                    }
                    // The date is checked only for balanced documents; a date outside the period's
                    // year blocks approval.
                    if (valido && (acumTotal == 0) && !TestFecha(dateMax, idEjercicio))
                        valido = false;
                    //no se puede cerrar un documento con solo active o pasive, y la fecha tiene que estar dentro del ejercicio
                    if (valido && acumTotal == 0)
                    {
                        // The document is loaded by the document-id column and only its verified
                        // flag changes.
                        XElement xdoc = this.GetXDocument(doc[AccountingExpertBR.ID_DOCUMENTO_FIELD].ToString());
                        DocumentWraper.SetVerified(xdoc, DocumentEnums.Verified.Si);
                        this.working_repository.UpdateDocument(xdoc);
                    }
                }
            }
            return true;

        }

        public bool ProcesarEDocsValidosSeleccionados(XElement filter, List<string> guid_document_list)
        {
            // The company-period analysis switch is read from the filter's comparison element;
            // when that element exists it must carry the attribute, otherwise Value throws.
            XElement comparison_filter_element = filter.XPathSelectElement(FiltersHelper.ComparisonFilterData_XPath);
            string analisis_empresa_periodo_filter = string.Empty;
            if (comparison_filter_element != null)
            {
                analisis_empresa_periodo_filter = comparison_filter_element.Attribute(FiltersHelper.ANALISIS_EMPRESA_PERIODO_ATTRIBUTE).Value.ToString();
            }
            DataTable dt = this.GetAccountingEntries(filter, guid_document_list);
            DataRow[] docs = dt.Select();
            // With entries and the analysis switch on, documents pass the balance and date checks;
            // otherwise every listed document is marked verified directly.
            if ((docs.Length > 0) && (analisis_empresa_periodo_filter == FiltersHelper.ANALISIS_EMPRESA_PERIODO_ON))
            {
                // pasamos a aprobado los edoc que proceda
                this.RecorrerEdocAndSetAprovado(dt, docs);
            }
            else
            {
                this.UpdateVerifiedStatus(guid_document_list, DocumentEnums.Verified.Si);
            }
            return true;
        }
        public bool UpdateVerifiedStatus(List<string> guid_document_list, DocumentEnums.Verified verifiedState)
        {
            foreach (string guid_document in guid_document_list)
            {
                // Each document is reloaded, changed and saved on its own; save results are not
                // checked and the method returns true.
                XElement xdoc = this.GetXDocument(guid_document);
                DocumentWraper.SetVerified(xdoc, verifiedState);
                this.working_repository.UpdateDocument(xdoc);
            }
            return true;
        }

        public bool UpdateVerifiedStatus(XElement filter, DocumentEnums.Verified verifiedState)
        {
            XElement query_document_list = this.GetDocumentsByFilter(filter);
            // The elements returned by the query are changed and saved as they are, without a
            // separate reload.
            foreach (XElement document_list in query_document_list.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT))
            {
                DocumentWraper.SetVerified(document_list, verifiedState);
                this.working_repository.UpdateDocument(document_list);
            }
            return true;
        }


        /// <summary>
        /// Función que actualiza el estado del documento de Contamatica a Esperando confirmación a partir del NºAsiento y el NºEjercicio
        /// </summary>
        /// <param name="numAsiento">Numero del Asiento</param>
        /// <param name="idPeriod">Id del Periodo al que corresponde el asiento</param>
        /// <returns>True si se ha actualizado el documento</returns>
        public bool RecuperarAsientosExportados(int numAsiento, int idPeriod)
        {
            // Looks up the document reference of the entry with this number in this period and
            // sets that document's cabinet label to ESPERANDO_CONFIRMACION.
            string consulta = @"SELECT dblAsiento.t_docref FROM c_asientos dblAsiento WHERE dblAsiento.t_contMov = " +
                              numAsiento.ToString() + " AND dblAsiento.t_codEjercIN = " + idPeriod.ToString();
            bool result = false;
            DataTable dt = new DataTable();
            this.current_bd_client.consulta(consulta, dt);
            // No matching entry returns false; with several matches only the first row is used.
            if (dt.Rows.Count > 0)
            {
                try
                {
                    // The id is trimmed before use; an exception from the update is turned into
                    // false.
                    result = this.working_repository.UpdateDocumentCabinet(dt.Rows[0][AccountingExpertBR.ID_DOCUMENTO_FIELD].ToString().Trim(),
                        DocumentWraper.XD_CABINET_CONTAMATICA_LABEL, DocumentEnums.ContamaticaStatus.ESPERANDO_CONFIRMACION.ToString());
                }
                catch
                {
                    result = false;
                }
            }
            dt.Dispose();
            return result;
        }

        /// <summary>
        /// Applies an exported XML DataSet. With a result table it syncs accounting rows, export
        /// states and logged errors; with only a log table a fatal result marks every given
        /// document ERROR; anything else changes nothing. It always returns true.
        /// </summary>
        public bool UpdateDataFromExported(Stream exportationData, List<string> guid_document_list)
        {
            DataTable dt = new DataTable();
            if (exportationData.CanSeek)
                exportationData.Seek(0, SeekOrigin.Begin);

            DataSet ds = new DataSet();
            // The whole stream is loaded as a DataSet, so each table named in the XML becomes a
            // table here.
            ds.ReadXml(exportationData);
            if (ds.Tables.Contains(DataTableName.NAVEGADOC_RESULT))
            {
                // The period id comes from the first row of the result table; every row below is
                // applied to that period.
                string idEjercicioResult = ds.Tables[DataTableName.NAVEGADOC_RESULT].Rows[0][CompanyPeriodBR.PERIOD_BD_COL_ID].ToString().Trim();

                // The table indexer returns null for a missing name, so absent sections are
                // skipped.
                if (ds.Tables[DataTableName.C_ASIENTOS] != null)
                {
                    // Three selections over the synchronized field: every row not synchronized,
                    // rows marked modified, and rows already synchronized. When the modified and
                    // synchronized values differ, modified rows are also part of the first
                    // selection.
                    var newAndUpdatedList = ds.Tables[DataTableName.C_ASIENTOS].Select(
                        AccountingExpertBR.SYNCHRONIZED_FIELD + " <> " +
                        Convert.ToInt32(AccountingExpertBR.EstadoRegistro.synchronized));

                    var updatedModifiedList = ds.Tables[DataTableName.C_ASIENTOS].Select(
                        AccountingExpertBR.SYNCHRONIZED_FIELD + " = " +
                        Convert.ToInt32(AccountingExpertBR.EstadoRegistro.modified) + " ");

                    var syncList = ds.Tables[DataTableName.C_ASIENTOS].Select(
                        AccountingExpertBR.SYNCHRONIZED_FIELD + " = " +
                        Convert.ToInt32(AccountingExpertBR.EstadoRegistro.synchronized));

                    //Procesar registros modificados en Contamatica
                    ImportBR importBR = new ImportBR(this.connection_params, this.working_repository);
                    // Each modified row is first marked synchronized in c_asientos, then updated
                    // and renumbered.
                    foreach (DataRow row in updatedModifiedList)
                    {
                        //actualizo estado a sincronizado para que no lo vuelvan a picar mas adelante
                        this.SetAccountingStatus(idEjercicioResult, row[AccountingExpertBR.ESTADO_REGISTRO_FIELD].ToString().Trim(),
                            Convert.ToInt32(AccountingExpertBR.EstadoRegistro.synchronized));

                        this.ProcesarRegistroContamaticaModificado(row, ds.Tables[DataTableName.C_ASIENTOS], importBR, idEjercicioResult);
                    }

                    // Procesar registros del ERP insertados o actualizados
                    foreach (DataRow row in newAndUpdatedList)
                    {
                        // Rows from the ERP are inserted as synchronized records.
                        importBR.InsertBookAccountFromExported(row, idEjercicioResult, ImportBR.EstadoRegistro.synchronized);
                    }

                    // Procesar registros de Contamatica creados (deberán renumerarse con las secuencias de control del ERP)
                    foreach (DataRow row in syncList)
                    {
                        // Synchronized rows go through the same update and renumbering as modified
                        // ones.
                        this.ProcesarRegistroContamaticaModificado(row, ds.Tables[DataTableName.C_ASIENTOS], importBR, idEjercicioResult);
                    }

                    // The period's accounting cache is cleared only when at least one row was
                    // applied.
                    if (syncList.Length > 0 || updatedModifiedList.Length > 0 || newAndUpdatedList.Length > 0) CompanyPeriodBR.ClearAccountingDataCache(idEjercicioResult);
                }

                //Procesar resultados dentro del Result
                if (ds.Tables[DataTableName.L_CONTAMATICAEXPORT] != null)
                {
                    // Picks the result rows whose exported-status field holds NotExported's
                    // number, formatted as text.
                    string busqueda_del_estado_de_exportacion = string.Format("{0}='{1}'", AccountingExpertBR.EXPORTATED_STATUS_FIELD, Convert.ToInt32(ContamaticaBR.ExportStateFromDTS.NotExported));
                    var navegadocResult = ds.Tables[DataTableName.L_CONTAMATICAEXPORT].Select(busqueda_del_estado_de_exportacion);
                    
                    foreach (DataRow row in navegadocResult)
                    {
                        // The diary entry rows of this result, sorted by entry number.
                        var diaryEntryResult = ds.Tables[DataTableName.L_CONTAMATICAEXPORTASIENTO].Select(string.Format("{0}='{1}'", AccountingExpertBR.ID_DIARY_CODE_FIELD, row[AccountingExpertBR.ID_DIARY_CODE_FIELD].ToString()), AccountingExpertBR.NUMERO_ASIENTO_FIELD);
                        DocumentEnums.ExportState stateEDocs = DocumentEnums.ExportState.WAITING_RESULT;
                        string mensajeEntrada = row[AccountingExpertBR.EXPORTATION_RESULT_STATUS_FIELD] as string;
                        // int.Parse needs a numeric code; a null or non-numeric value throws and
                        // stops the rest of the import. Example: "0" gives OK, "1" INCORRECT, "2"
                        // ERROR, and "3" keeps WAITING_RESULT, so nothing is written.
                        ContamaticaBR.ExportStateFromDTS exportStateFromDTS = (ContamaticaBR.ExportStateFromDTS)Enum.ToObject(typeof(ContamaticaBR.ExportStateFromDTS), int.Parse(mensajeEntrada));
                        switch (exportStateFromDTS)
                        {
                            case ExportStateFromDTS.Error:
                                {
                                    stateEDocs = DocumentEnums.ExportState.INCORRECT;
                                    break;
                                }
                            case ExportStateFromDTS.Ok:
                                {
                                    stateEDocs = DocumentEnums.ExportState.OK;
                                    break;
                                }
                            case ExportStateFromDTS.Unknown:
                                {
                                    stateEDocs = DocumentEnums.ExportState.ERROR;
                                    break;
                                }
                        }
                        // The first diary row must exist and gives the document id; a DBNull there
                        // becomes null through the as-cast and the update is skipped.
                        var guid_document = diaryEntryResult[0][AccountingExpertBR.ID_DOCUMENTO_FIELD] as string;
                        if (guid_document != null && stateEDocs != DocumentEnums.ExportState.WAITING_RESULT)
                        {
                            this.UpdateContamaticaExportEstate(guid_document, stateEDocs);
                        }
                        // Only an Ok result also rewrites the diary entries in the database.
                        switch (exportStateFromDTS)
                        {
                            case ContamaticaBR.ExportStateFromDTS.Ok:
                                UpdateContamaticaDiaryEntryDate(row, diaryEntryResult, idEjercicioResult);
                                break;
                        }
                    }
                }
                if (ds.Tables[DataTableName.ERRORS] != null)
                {
                    // Both columns must exist; SUCCESS rows set OK, error-type rows set INCORRECT,
                    // and rows of other types are ignored.
                    if (ds.Tables[DataTableName.ERRORS].Columns.Contains(FactuSECExportationWraper.LOG_TYPE_NODE_NAME) && ds.Tables[DataTableName.ERRORS].Columns.Contains(FactuSECExportationWraper.EFFDOCID_NODE_NAME))
                    {
                        foreach (DataRow row in ds.Tables[DataTableName.ERRORS].Rows)
                        {
                            //si el tipo de registro es de exito, actualizo el export status a ok
                            if (row[FactuSECExportationWraper.LOG_TYPE_NODE_NAME].ToString() == FactuSECExportationWraper.SUCCESS_ATRIBUTE)
                            {
                                this.UpdateContamaticaExportEstate(row[FactuSECExportationWraper.EFFDOCID_NODE_NAME].ToString(), DocumentEnums.ExportState.OK);
                            }
                            //si el tipo de registro es de error, actualizo el export status a incorrect
                            if (row[FactuSECExportationWraper.LOG_TYPE_NODE_NAME].ToString() == FactuSECExportationWraper.ERROR_ATRIBUTE_TYPE)
                            {
                                this.UpdateContamaticaExportEstate(row[FactuSECExportationWraper.EFFDOCID_NODE_NAME].ToString(), DocumentEnums.ExportState.INCORRECT);
                            }
                        }
                    }
                }

                // The DataSet is disposed only on this branch.
                ds.Dispose();
            }
            // A result without LOG (the invoice exporters' Result/ExportState) leaves the documents as they are.
            else if (ds.Tables.Contains(DataTableName.LOG))
            {
                // actualizamos el estado de exportacion a error porque hubo un error
                string resultValue = ds.Tables[DataTableName.LOG].Rows[0][FactuSECExportationWraper.SIP_LOG].ToString();
                // Only a fatal log result changes anything; every given document is set to ERROR,
                // which through UpdateContamaticaExportEstate also marks it COMPLETADO.
                if (resultValue == FactuSECExportationWraper.ERROR_FATAL)
                {
                    this.UpdateContamaticaExportEstate(guid_document_list, DocumentEnums.ExportState.ERROR);
                }
            }


            return true;
        }

        /// <summary>
        /// Procesa los registros modificados en la Contabilidad desde Contamatica para ser guardados en el ERP
        /// </summary>
        /// <param name="row">Registro del asiento modificado</param>
        /// <param name="dtContamatica">Datatable que contiene todos los datos exportados a la Contabilidad</param>
        /// <param name="importBR">El importador que realiza las actualizaciones</param>
        /// <param name="idEjercicio">Id del periodo/ejercicio en el que se exportó los datos</param>
        private void ProcesarRegistroContamaticaModificado(DataRow row, DataTable dtContamatica, ImportBR importBR, string idEjercicio)
        {
            //Actualizo el registro en BD ERP como sincronizado
            importBR.UpdateBookAccount(row, idEjercicio, ImportBR.EstadoRegistro.synchronized);

            //Obtengo la fila renumerada por el ERP al ser insertada
            DataRow[] rowsContamatica = dtContamatica.Select(AccountingExpertBR.ID_FILA_ASIENTO_FIELD + "='" +
                                                             row[AccountingExpertBR.ID_FILA_ASIENTO_FIELD].ToString().Trim() + "'");
            // The search runs over the same table the row came from, so the first row with that
            // row id is passed to the renumbering as its counterpart.
            if (rowsContamatica.Length > 0)
            {
                DataRow rowContamatica = rowsContamatica[0];
                importBR.RenumerateAndUpdateBookAccountsChangedInExportProcess(row, rowContamatica, idEjercicio);
            }



        }

        /// <summary>
        /// Rewrites the stored diary data for one exported entry: three SQL statements run in
        /// order, the first and third with the entry id and the second with a list of line ids,
        /// then one parameterized insert per line.
        /// </summary>
        private void UpdateContamaticaDiaryEntryDate(DataRow diaryRow, DataRow[] rows, string idPeriod)
        {
            // The list starts from the ERROR_ATRIBUTE_TYPE text and receives one
            // FORMAT_DIARY_ENTRY_ID_ITEM per non-empty line id.
            string lista_apuntes = FactuSECExportationWraper.ERROR_ATRIBUTE_TYPE;
            // rows must hold at least one line; the entry id and header fields are read from the
            // first.
            string id_asiento = rows[0][DataTableName.C_ID_ASIENTO].ToString();
            foreach (DataRow entry in rows)
            {
                if (!string.IsNullOrEmpty(entry[DataTableName.C_ID_APUNTE].ToString()))
                {
                    // Single quotes in each line id are doubled before being formatted into the
                    // statement text.
                    lista_apuntes += string.Format(ContamaticaBR.FORMAT_DIARY_ENTRY_ID_ITEM, entry[DataTableName.C_ID_APUNTE].ToString().Replace("'", "''"));
                }
            }
            string id_asiento_seguro = id_asiento.Replace("'", "''");
            string consulta_data = string.Format(ContamaticaBR.SQL_EXPORTED_DIARY_UPDATE_1, id_asiento_seguro);
            this.current_bd_client.ejecutaCommando(consulta_data);
            consulta_data = string.Format(ContamaticaBR.SQL_EXPORTED_DIARY_UPDATE_2, lista_apuntes);
            this.current_bd_client.ejecutaCommando(consulta_data);
            consulta_data = string.Format(ContamaticaBR.SQL_EXPORTED_DIARY_UPDATE_3, id_asiento_seguro);
            this.current_bd_client.ejecutaCommando(consulta_data);

            // The four header fields come from the first line and are repeated in every insert.
            string campo_cabecera_1 = rows[0][DataTableName.C_CAB_CAMPO_1].ToString();
            string campo_cabecera_2 = rows[0][DataTableName.C_CAB_CAMPO_2].ToString();
            string campo_cabecera_3 = rows[0][DataTableName.C_CAB_CAMPO_3].ToString();
            string campo_cabecera_4 = rows[0][DataTableName.C_CAB_CAMPO_4].ToString();
            foreach (DataRow entry in rows)
            {
                consulta_data = ContamaticaBR.SQL_EXPORTED_DIARY_INSERT;
                // The insert text is fixed and every value goes in as a parameter.
                this.current_bd_client.ejecutaCommando(consulta_data, GetExportedDiaryEntryParameters(entry, idPeriod, diaryRow, campo_cabecera_1, campo_cabecera_2, campo_cabecera_3, campo_cabecera_4));
            }
        }

        private static List<object> GetExportedDiaryEntryParameters(DataRow entry, string idPeriod, DataRow diaryRow, string campo_cabecera_1, string campo_cabecera_2, string campo_cabecera_3, string campo_cabecera_4)
        {
            // Builds the 25 insert values by position, so their order must match the placeholders
            // of SQL_EXPORTED_DIARY_INSERT.
            List<object> parameters = new List<object>();
            parameters.Add(idPeriod);
            parameters.Add(entry[AccountingExpertBR.ID_DIARY_CODE_FIELD]);
            parameters.Add(entry[AccountingExpertBR.FECHA_ASIENTO_FIELD]);
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_01]);
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_02]);
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_03]);
            // The header fields are added in the order 1, 4, 3, 2.
            parameters.Add(campo_cabecera_1);
            parameters.Add(campo_cabecera_4);
            parameters.Add(campo_cabecera_3);
            parameters.Add(campo_cabecera_2);
            parameters.Add(entry[AccountingExpertBR.ID_DOCUMENTO_FIELD]);
            // A fixed empty string fills one position.
            parameters.Add(string.Empty);
            // Optional fields 04, 05 and 09 to 12 become DBNull when their text is empty, so the
            // database receives NULL instead of an empty string.
            if (string.IsNullOrEmpty(entry[DataTableName.C_APUNTE_CAMPO_04].ToString()))
            {
                parameters.Add(DBNull.Value);
            }
            else
            {
                parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_04]);
            }
            if (string.IsNullOrEmpty(entry[DataTableName.C_APUNTE_CAMPO_05].ToString()))
            {
                parameters.Add(DBNull.Value);
            }
            else
            {
                parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_05]);
            }
            // The diary code appears twice, once from the line and once from the result row.
            parameters.Add(diaryRow[AccountingExpertBR.ID_DIARY_CODE_FIELD]);
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_06]);
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_07]);
            parameters.Add(entry[AccountingExpertBR.EFF2_GUID_FIELD]);
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_08]);
            if (string.IsNullOrEmpty(entry[DataTableName.C_APUNTE_CAMPO_09].ToString()))
            {
                parameters.Add(DBNull.Value);
            }
            else
            {
                parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_09]);
            }
            if (string.IsNullOrEmpty(entry[DataTableName.C_APUNTE_CAMPO_10].ToString()))
            {
                parameters.Add(DBNull.Value);
            }
            else
            {
                parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_10]);
            }
            if (string.IsNullOrEmpty(entry[DataTableName.C_APUNTE_CAMPO_11].ToString()))
            {
                parameters.Add(DBNull.Value);
            }
            else
            {
                parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_11]);
            }
            if (string.IsNullOrEmpty(entry[DataTableName.C_APUNTE_CAMPO_12].ToString()))
            {
                parameters.Add(DBNull.Value);
            }
            else
            {
                parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_12]);
            }
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_13]);
            parameters.Add(entry[DataTableName.C_APUNTE_CAMPO_14]);
            return parameters;
        }
         #region OperacionesSQL

        private void SetAccountingStatus(string idEjercicio, string estadoRegistro, int estado)
        {
            // Single quotes in both text values are doubled; the record-state value is compared
            // with the t_ejercicioInt column of rows in the given period.
            this.current_bd_client.ejecutaCommando("update c_asientos set t_estado=" + estado.ToString() +
                                                   " where t_codEjercIN='" + idEjercicio.Replace("'", "''") + "' and t_ejercicioInt='" +
                                                   estadoRegistro.Replace("'", "''") + "'");
        }

        #endregion
        #region UTILIDADES
        private static bool XElementToStream(XElement doc, Stream stream)
        {

            // The writer is flushed but not closed, so the target stream stays open with its
            // position at the end; callers rewind it.
            XmlWriter out_stream = XmlWriter.Create(stream);
            doc.WriteTo(out_stream);
            out_stream.Flush();
            return true;
        }
        /// <summary>
        /// Copies in 1024-byte blocks from the source's current position until a read returns 0,
        /// then rewinds both streams, so both must be seekable.
        /// </summary>
        private static void StreamToStream(Stream origen, Stream destino)
        {
            Byte[] buffer = new Byte[1024];
            int leidos;
            do
            {
                leidos = origen.Read(buffer, 0, buffer.Length);
                destino.Write(buffer, 0, leidos);
            } while (leidos != 0);
            origen.Seek(0, SeekOrigin.Begin);
            destino.Seek(0, SeekOrigin.Begin);

        }
        
        /// <summary>
        /// Funcion que calcula el estado de los metadatos de un documento a partir de su xml data y su userprofile
        /// </summary>
        /// <param name="documento">El documento</param>
        /// <param name="user_profile">El perfil de usuario</param>
        /// <returns>Un enum que representa el estado de los metadatos</returns>
        public static DocumentEnums.MetadataState GetMetadataDocumentStatus(XElement documento, UserProfile user_profile)
        {
            // FATAL_ERROR is the fallback for a null document, a document without OCR data number
            // 1, or any exception, which is swallowed.
            DocumentEnums.MetadataState document_metadata_state = DocumentEnums.MetadataState.FATAL_ERROR;
            try
            {
                if (documento != null)
                {
                    System.IO.Stream stream = new System.IO.MemoryStream();
                    XmlWriter xml_writer = XmlWriter.Create(stream);
                    XElement saved_document = DocumentWraper.GetOCRData(documento, 1);
                    if (saved_document != null)
                    {
                        ContamaticaUserProfileOptions contamatica_profile = new ContamaticaUserProfileOptions(user_profile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
                        // The OCR data is written to memory, flushed and rewound so the stream
                        // overload validates it from the start.
                        saved_document.Save(xml_writer);
                        xml_writer.Flush();
                        stream.Seek(0, SeekOrigin.Begin);
                        document_metadata_state = GetMetadataDocumentStatus(stream, contamatica_profile);
                    }
                    xml_writer.Close();
                    stream.Close();
                    stream.Dispose();
                }
            }
            catch
            {
            }
            return document_metadata_state;
        }


        /// <summary>
        /// Validation result to state: all right with no suggestions is OK, all right with
        /// suggestions is INVALID_BUT_SUGGESTED, otherwise the first error's type decides between
        /// FATAL_ERROR and INVALID. A failed validation with an empty error list stays FATAL_ERROR.
        /// </summary>
        public static DocumentEnums.MetadataState GetMetadataDocumentStatus(SemanticRegionCollection xml_metadata, ContamaticaUserProfileOptions user_profile)
        {
            DocumentEnums.MetadataState document_metadata_state = DocumentEnums.MetadataState.FATAL_ERROR;
            ValidationResult results = InvoiceMetatadaValidator.Validate(xml_metadata, null, user_profile);
            if ((results.AllRight) && (results.SuggestedValues.Count==0))
            {
                return DocumentEnums.MetadataState.OK;
            }
            else if ((results.AllRight) && (results.SuggestedValues.Count > 0))
            {
                return DocumentEnums.MetadataState.INVALID_BUT_SUGGESTED;
            }
            else if (results.ErrorList.Count>0)
            {
                // Only the first error is looked at; a fatal error later in the list does not
                // change the outcome.
                if (results.ErrorList[0].Type == ValidationResult.ErrorType.Fatal_Error)
                {
                    document_metadata_state = DocumentEnums.MetadataState.FATAL_ERROR;
                }
                else
                {
                    document_metadata_state = DocumentEnums.MetadataState.INVALID;
                }
            }
            return document_metadata_state;
        }


        /// <summary>
        /// Same mapping as the collection overload, with the validator reading the stream.
        /// </summary>
        public static DocumentEnums.MetadataState GetMetadataDocumentStatus(Stream xml_metadata, ContamaticaUserProfileOptions user_profile)
        {
            DocumentEnums.MetadataState document_metadata_state = DocumentEnums.MetadataState.FATAL_ERROR;
            ValidationResult results = InvoiceMetatadaValidator.Validate(xml_metadata, user_profile);
            if (results.AllRight && results.SuggestedValues.Count == 0)
            {
                return DocumentEnums.MetadataState.OK;
            }
            else if (results.AllRight && results.SuggestedValues.Count > 0)
            {
                return DocumentEnums.MetadataState.INVALID_BUT_SUGGESTED;
            }
            else if (results.ErrorList.Count > 0)
            {
                // As in the collection overload, only the first error decides between fatal and
                // invalid.
                if (results.ErrorList[0].Type == ValidationResult.ErrorType.Fatal_Error)
                {
                    document_metadata_state = DocumentEnums.MetadataState.FATAL_ERROR;
                }
                else
                {
                    document_metadata_state = DocumentEnums.MetadataState.INVALID;
                }
            }
            return document_metadata_state;
        }


        private static string GetReferenceNumberFromMetadatos(Stream metadatos)
        {
            string result = string.Empty;
            // The stream is rewound before reading and again after, so UpdateInValidation can
            // validate the same stream next.
            metadatos.Seek(0, System.IO.SeekOrigin.Begin);
            XElement metadatos_extraidos = XElement.Load(XmlReader.Create(metadatos));
            result = GetReferenceNumberFromMetadatos(metadatos_extraidos);
            metadatos.Seek(0, System.IO.SeekOrigin.Begin);
            metadatos_extraidos.RemoveAll();
            return result;
        }

        /// <summary>
        /// Funcion que extrae el Numero de referencia de la cabecera XML de los metadatos que se pasan.
        /// </summary>
        /// <param name="sr_extraidos">Los metadatos de los que se quiere extraer el Numero de referencia.</param>
        /// <returns>String con el valor del numero de referencia o empty si no se ha podido extraer.</returns>
        private static string GetReferenceNumberFromMetadatos(XElement sr_extraidos)
        {
            string refNumber = string.Empty;
            // The main path is tried first, then the no-OCR path; when neither matches the empty
            // string is returned.
            XElement elemento_numero_referencia = sr_extraidos.XPathSelectElement(ContamaticaBR.XPATH_VALORES_NUMEROREFERENCIA);
            if (elemento_numero_referencia == null)
            {
                elemento_numero_referencia = sr_extraidos.XPathSelectElement(ContamaticaBR.XPATH_VALORES_NUMEROREFERENCIA_NOOCR);

            }
            if (elemento_numero_referencia != null)
            {
                return elemento_numero_referencia.Value.ToString();
            }
            return refNumber;
        }
        private  string ObtenerConceptoFromDocument(XElement doc_father)
        {
            try
            {
               
                // Sales invoices use the income concepts, every other type the expense concepts.
                ContamaticaUserProfileOptions.TiposConcepto tipo_cuenta = ContamaticaUserProfileOptions.TiposConcepto.Gastos;
                if (DocumentInvoiceWrapper.GetInvoiceType(doc_father) == DocumentEnums.Type.VENTA) tipo_cuenta = ContamaticaUserProfileOptions.TiposConcepto.Ingresos;
                // The profile is built from the session's user; a null session throws inside the
                // try and ends in the "-" return.
                UserProfile user_profile = new UserProfile(this.session.User);
                ContamaticaUserProfileOptions contamatica_user_profile = new ContamaticaUserProfileOptions(user_profile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
                List<string> list_conceptos = contamatica_user_profile.GetConfigConcepto(tipo_cuenta);
                DocumentInvoiceWrapper.SetInvoiceConcepto(doc_father, list_conceptos);
                string conceptos = DocumentInvoiceWrapper.GetInvoiceConcepto(doc_father);
                // The document stores at most 50 characters, while the full text is still
                // returned. Example: a 60-character concept is cut to 50 in the document, and the
                // caller receives all 60.
                if (conceptos.Length > 50)
                {
                    DocumentInvoiceWrapper.SetInvoiceConcepto(doc_father, conceptos.Substring(0, 50));
                }
                return conceptos;
            }
            catch (Exception)
            {
                return "-";
            }


        }
        #endregion

        public bool SendDocumentsToContamaticaServer(List<string> selected_guid_documents_to_send, IBatchManager batch_manager, string validation_Type)
        {
            bool result = true;
            // An empty list or no batch manager does nothing and returns true.
            if ((selected_guid_documents_to_send.Count > 0) && (batch_manager != null))
            {
                XElement result_list = new XElement(FactuSECExportationWraper.XN_TASK_LIST);
                // An empty validation type defaults to Automatica; the entities attribute is
                // always written empty.
                if (String.IsNullOrEmpty(validation_Type))
                    validation_Type = NavegaDocEnums.ValidationType.Automatica.ToString();
                result_list.Add(new XAttribute(FactuSECExportationWraper.XD_VALIDATION_SCHEMA_ATT, validation_Type));
                result_list.Add(new XAttribute(FactuSECExportationWraper.XD_ENTITIES_DOCUMENT, String.Empty));
                MemoryStream stream_contexto = null;
                string emp_name = null, guidCompany = string.Empty, guidPeriod = string.Empty, eje_name = null;
                foreach (string guid_eff2 in selected_guid_documents_to_send)
                {
                    //solo vamos a sacar el stream_contexto la primera vez
                    if (stream_contexto == null)
                    {
                        // The context is taken from the first document that produces a non-empty
                        // one, with up to three attempts per document; documents after that reuse
                        // it.
                        for (int i = 0; i < 3 && stream_contexto == null; i++)
                        {
                            stream_contexto = new MemoryStream();
                            this.GetEntitiesContextData(guid_eff2, stream_contexto);
                            stream_contexto.Seek(0, SeekOrigin.Begin);
                            if (stream_contexto.Length == 0)
                            {
                                stream_contexto.Dispose();
                                stream_contexto = null;
                            }
                        }
                    }
                    XElement query_guid_list = this.working_repository.Query(guid_eff2);
                    // Company and period names come from the first document that has both; a
                    // document missing either is logged and the next one is tried.
                    if (string.IsNullOrEmpty(emp_name) || string.IsNullOrEmpty(eje_name))
                    {
                        emp_name = DocumentWraper.GetCompanyName(query_guid_list);
                        guidCompany = DocumentWraper.GetGUIDCompany(query_guid_list);
                        guidPeriod = DocumentWraper.GetGUIDPeriod(query_guid_list);
                        eje_name = DocumentWraper.GetPeriodName(query_guid_list);
                        if (string.IsNullOrEmpty(emp_name) || string.IsNullOrEmpty(eje_name))
                        {
                            this.WriteLog(string.Format("Se ha intentado sacar el nombre de la empresa y el ejercicio de un documento guid={0} y no se ha podido" , guid_eff2));
                        }
                    }
                    if (query_guid_list != null)
                    {
                        XElement page_1 = DocumentWraper.GetPage(query_guid_list, DocumentEnums.Page.PAGE_1);
                        string key = DocumentPageWrapper.GetGuid(page_1);
                        // A document without a page-1 key gets no task and no image, but it is
                        // still in the list marked EN_CURSO below.
                        if (!String.IsNullOrEmpty(key))
                        {
                            string page_name = string.Format("VALID_IMAGE_{0}.jpg", key);
                            //el tipo de factura= en formato int32, para usar en contamatica
                            int tipoFactura = Convert.ToInt32(DocumentInvoiceWrapper.GetInvoiceType(query_guid_list));
                            // A refund type triggers a second query of the document, and the type
                            // is read again from that copy.
                            if (tipoFactura == Convert.ToInt32(DocumentEnums.Type.REEMBOLSO))
                            {
                                XElement auxDoc = working_repository.Query(guid_eff2);
                                tipoFactura = Convert.ToInt32(DocumentInvoiceWrapper.GetInvoiceType(auxDoc));
                            }

                            XElement xData_page_image = new XElement(FactuSECExportationWraper.XN_TASK);
                            xData_page_image.Add(new XAttribute(FactuSECExportationWraper.XD_TASK_GUID_ATT, guid_eff2));
                            // The task name is the result file name ProcessContamaticaResult reads
                            // back from the inbox.
                            xData_page_image.Add(new XAttribute(FactuSECExportationWraper.XD_NAME_ATT, string.Format(@"contamatica_result_{0}.xml", guid_eff2)));
                            xData_page_image.Add(new XAttribute(FactuSECExportationWraper.XD_TASK_TYPE_ATT, string.Format("{0}", tipoFactura)));//el tipo de documento, en el formato correspondiente

                            XElement data_page_info = new XElement(FactuSECExportationWraper.XN_FILE);
                            data_page_info.Add(new XAttribute(FactuSECExportationWraper.XD_TASK_GUID_ATT, key));
                            data_page_info.Add(new XAttribute(FactuSECExportationWraper.XD_NAME_ATT, page_name));
                            xData_page_image.Add(data_page_info);
                            result_list.Add(xData_page_image);
                            //extraemos la imagen y la guardamos en el lote con su nombre concreto
                            Stream page_image = this.working_repository.GetDocumentOCRImage(guid_eff2, key);
                            batch_manager.AddFicheroTemporal(page_image, page_name);
                            //cerramos todo
                            page_1.RemoveAll();
                            page_1 = null;
                            page_image.Close();
                            page_image.Dispose();

                        }
                    }
                    query_guid_list.RemoveAll();
                    query_guid_list = null;
                }
                // No document gave a context (for example, none has period data): no batch is
                // made and the documents keep their state.
                if (stream_contexto == null)
                    return false;
                // The task list is serialized and both streams are rewound so AddLote reads them
                // from their start.
                MemoryStream doc_stream = new MemoryStream();

                XElementToStream(result_list, doc_stream);
                doc_stream.Seek(0, SeekOrigin.Begin);
                stream_contexto.Seek(0, SeekOrigin.Begin);
                // The returned batch id is stored with every document's new status.
                string id_lote = batch_manager.AddLote(doc_stream, stream_contexto, emp_name, eje_name);
                // The method's result is that of the status update, which stops at the first
                // document that fails.
                result = this.UpdateContamaticaStatus(selected_guid_documents_to_send, DocumentEnums.ContamaticaStatus.EN_CURSO, id_lote);
                stream_contexto.Close();
                stream_contexto.Dispose();
                //mandamos los datos a las estadisticas
                StadisticsBR stadisticsBR = new StadisticsBR(this.working_repository, this.session, this.connection_params);
                // Statistics are sent through Invoke with the document count and the company and
                // period GUIDs of the first document that had them.
                stadisticsBR.Invoke(new Elredor.JalveZo.AsyncInvoker.MethodInvoker(() => {
                    return stadisticsBR.GenerateSendOCRStadistics(id_lote, selected_guid_documents_to_send.Count, guidCompany, guidPeriod);
                }), nameof(StadisticsBR.GenerateSendOCRStadistics));

            }
            return result;
        }

        public bool CreateDocumentAndSendDocumentToContamaticaServer(List<string> documents_guids,
            IBatchManager batch_manager, string validation_Type,
            DocumentEnums.Type eff2Type, XElement filter)
        {
            // The type change result is not checked; the documents are sent either way.
            this.ChangeEff2Type(documents_guids, eff2Type, filter);
            return this.SendDocumentsToContamaticaServer(documents_guids, batch_manager, validation_Type);
        }

        public bool CreateDocumentJoinAndSendDocumentToContamaticaServer(List<string> selected_documents_guid,
            IBatchManager batch_manager, string validation_Type,
            DocumentEnums.Type eff2Type, XElement filter)
        {
            //se crea un e-doc con los datos de las paginas y se manda al servidor de contamatica
            ClassifierBR classifierBR = new ClassifierBR(this.working_repository, this.session, this.connection_params);
            // The pages of the selected documents become one new document with the given type, and
            // only that new document is sent.
            XElement new_document = classifierBR.CreateNewJoinedDocumentAndUpdateTypeAndCabinet(
                                                            selected_documents_guid, eff2Type, filter);
            List<string> guids = new List<string>();
            guids.Add(DocumentWraper.GetGuid(new_document));
            //borramos toda su memoria, ya tenemos el guid
            new_document.RemoveAll();
            return this.CreateDocumentAndSendDocumentToContamaticaServer(guids, batch_manager, validation_Type, eff2Type, filter);
        }

        public bool UpdateBookAccountBookAccount(DataRow[] InvoiceContextDataRows)
        {
            var expert = new AccountingExpertBR(this.connection_params, this.working_repository);
            
            foreach (DataRow entryRow in InvoiceContextDataRows)
            {
                string idCuenta = entryRow[InvoiceContextData.FISCALCUENTA_FIELD_ID_CUENTA].ToString();
                string tercero = entryRow[InvoiceContextData.FISCALCUENTA_FIELD_TERCERO_CTAORIGEN].ToString();
                string estudio = entryRow[InvoiceContextData.FISCALCUENTA_FIELD_CODIGO_PATRONCIPAL].ToString();
                string idFiscal = entryRow[InvoiceContextData.DATATABLE_PK].ToString();
                // Active only when the status text equals the numeric value of Enabled written as
                // text.
                bool activo = (entryRow[InvoiceContextData.FISCALCUENTA_FIELD_ESTADO].ToString() == Convert.ToInt32(BookAccountBR.BookAccounStatus.Enabled).ToString()) ? true : false;
                decimal amortizacion;
                // An unparsable amortization is sent as -1. Parsing uses the current culture, so
                // "12,5" and "12.5" are read differently by locale.
                if (!decimal.TryParse(Convert.ToString(entryRow[InvoiceContextData.FISCALCUENTA_FIELD_PORCENT_AMORTIZACION]), out amortizacion))
                    amortizacion = -1;

                // Each row is sent on its own; results are not checked and the method returns
                // true.
                expert.UpdateBookAccountBookAccount(tercero, estudio, idFiscal, activo, amortizacion);
            }

            return true;
        }

        public void UpdateAccountingDataCache(string periodId, InvoiceContextData invoiceContextData)
        {
            MemoryStream ms = new MemoryStream();
            // The context data is written as XML and stored for the period through the
            // two-argument static overload.
            invoiceContextData.WriteXml(ms);
            CompanyPeriodBR.SaveValidationStreamFromIdPeriod(periodId, ms);
            ms.Close();
            ms.Dispose();
        }


        public bool generateUniversalMaestroContableXML(Stream data, List<string> entriesGUIDList)
        {
            AccountingExpertBR accountingExpertBR = new AccountingExpertBR(this.connection_params, this.working_repository);
            // The session is passed so the generated XML is built with this user's context.
            return accountingExpertBR.generateUniversalMaestroContableXML(data, entriesGUIDList, this.session);

        }
        /// <summary>
        /// Funcion que genera todos los asientos a partir de un documento, autogenerando los atributos necesarios
        /// </summary>
        /// <param name="document">El documento del que generar los asientos</param>
        /// <param name="context_data">Los datos del ejercicio</param>
        /// <returns></returns>
        public bool GenerateEntries(XElement document, InvoiceContextData context_data, DocumentEnums.MetadataState documentStatus, ContamaticaUserProfileOptions user_profile)
        {
            // Serializes the document's accounting metadata, lets the entry generator write
            // entries into a second stream, then saves them. A failed generation returns false
            // with nothing saved.
            bool result = false;
            string guid_document = DocumentWraper.GetGuid(document);
            Stream stream_entries = new MemoryStream();
            Stream stream_accounting_metadata = new MemoryStream();
            XElement accounting_metadata = DocumentWraper.GetAccountingMetadata(document);
            Elredor.NavegaDoc.Utils.Utils.XElementToStream(accounting_metadata, stream_accounting_metadata);
            stream_accounting_metadata.Seek(0, SeekOrigin.Begin);

            // Both streams were created as MemoryStream, so the casts hold.
            if (this.entries_generator.GenerateEntriesContamatica((MemoryStream)stream_entries, context_data, (MemoryStream)stream_accounting_metadata, null, null, null))
            {
                // Both streams are rewound so UpdateEntries reads them from their start.
                stream_accounting_metadata.Seek(0, SeekOrigin.Begin);
                stream_entries.Seek(0, SeekOrigin.Begin);
                //guardo el asiento
                AccountingExpertBR accountingExpertBR = new AccountingExpertBR(this.connection_params, this.working_repository);
                // The entries are saved under the period GUID of the document.
                string guid_ejercicio = ContamaticaBR.GetGuidPeriodFromEdoc(this.working_repository, guid_document);
                result = accountingExpertBR.UpdateEntries(document, stream_entries, context_data, stream_accounting_metadata, guid_ejercicio, user_profile);

                //agregamos los datos de los terceros que falten (que se generan en el proceso de guardado de asientos)
                DataRow companyPeriodRow = this.GetEntriesContextData(guid_document);
                // Third parties created while saving are added only for documents whose metadata
                // is OK and whose period passes ValidateIdPeriodIsManual.
                if (companyPeriodRow != null)
                {
                    int id_period = (int)companyPeriodRow[CompanyPeriodBR.PERIOD_BD_COL_ID];
                    if (documentStatus == DocumentEnums.MetadataState.OK)
                    {
                        if (this.ValidateIdPeriodIsManual(id_period))
                        {
                            accountingExpertBR.UpdateTerceros(stream_accounting_metadata, id_period.ToString());
                        }
                    }
                }

            }
            return result;
        }
        public void GetValidationStreamFromIdPeriod(MemoryStream ms_validacion, string idEjercicio)
        {
            // Writes the period's cached validation data into the given stream without rewinding
            // it; ProcessContamaticaResult seeks back before reading.
            CompanyPeriodBR.SaveValidationStreamFromIdPeriod(this.connection_params, idEjercicio, ms_validacion);
        }
        public void ClearAccountingDataCache(string idEjercicio)
        {
            CompanyPeriodBR.ClearAccountingDataCache(idEjercicio);
        }
        /// <summary>
        /// Función que devuelve el estado de los asientos del Doc-Ref en formato XML
        /// </summary>
        /// <param name="guidEff2">GUID del documento doccab</param>
        public bool GetEntries(string guidEff2, MemoryStream contamatica_entries_stream)
        {
            AccountingExpertBR accountingExpertBR = new AccountingExpertBR(this.connection_params, this.working_repository);
            // A fresh AccountingExpertBR writes the entries of the document into the caller's
            // stream.
            return accountingExpertBR.GetEntries(guidEff2, contamatica_entries_stream);
        }

        public bool GetEntryBookAccounts(string guidEff2, MemoryStream contamatica_bookaccounting_stream)
        {
            AccountingExpertBR accountingExpertBR = new AccountingExpertBR(this.connection_params, this.working_repository);
            return accountingExpertBR.GetEntryBookAccounts(guidEff2, contamatica_bookaccounting_stream);
        }

        /// <summary>
        /// Generación del plan de cuentas a partir de los datos del ejercicio
        /// </summary>
        /// <param name="context_data">Datos con las cuentas del ejercicio</param>
        /// <param name="id_period"></param>
        /// <returns>Devuelve true si todo va bien, false en caso contrario</returns>
        public bool GenerateBookAccounts(InvoiceContextData context_data, int id_period)
        {
            AccountingExpertBR expert = new AccountingExpertBR(this.connection_params, this.working_repository);
            // A fresh AccountingExpertBR builds the chart of accounts for the period from the
            // context data.
            return expert.GenerateBookAccounts(context_data, id_period);
        }
        /// <summary>
        /// Función que comprueba si una cuenta existe en plan general contable del ejercicio indicado
        /// </summary>
        /// <param name="account">Código de la cuenta</param>
        /// <param name="idEjercicio">Id del ejercicio</param>
        /// <returns>Verdadero si existe la cuenta en el mismo</returns>
        public bool ExistAccount(string account, int idEjercicio)
        {
            AccountingExpertBR expert = new AccountingExpertBR(this.connection_params, this.working_repository);
            // Each check opens a new AccountingExpertBR with this instance's settings.
            return expert.ExistAccount(account, idEjercicio);
        }
        #region Fiscal

        /// <summary>
        /// Función que guarda los datos fiscales del documento pasado a la base de datos para alritra
        /// </summary>
        /// <param name="document">El documento a guardar</param>
        /// <param name="fiscal_data">Los datos fiscales del documento</param>
        /// <param name="invoice_metada_stream"></param>
        /// <param name="user_profile"></param>
        /// <returns></returns>
        public bool SaveDocumentFiscalData(XElement document, FiscalInvoiceData.AlritraInvoiceValuesRow fiscal_data, Stream invoice_metada_stream, InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable entities, UserProfile user_profile)
        {
            // The document's status is saved first, then the fiscal data; the first result is
            // overwritten, so the return value is that of the fiscal save only.
            string guid_document = DocumentWraper.GetGuid(document);
            SemanticRegionCollection invoice_metadata = new SemanticRegionCollection();
            // The caller's stream is rewound before loading, whatever its position was.
            invoice_metada_stream.Seek(0,SeekOrigin.Begin);
            invoice_metadata.Load(invoice_metada_stream);
            bool result = this.SaveFiscalDocument(document, invoice_metadata, user_profile);
            //ACTUALIZAR EL ESTADO DE LOS DATOS CONTABLES
            FiscalBR fiscalBR = new FiscalBR(this.connection_params, this.working_repository);
            result = fiscalBR.SaveDocumentFiscalData(guid_document, invoice_metadata, fiscal_data, entities);
            return result;
        }



        /// <summary>
        /// Función que guarda los datos fiscales del documento pasado a la base de datos para ECA
        /// </summary>
        /// <param name="document">El documento a guardar</param>
        /// <param name="fiscal_data">Los datos fiscales del documento</param>
        /// <param name="invoice_metada_stream"></param>
        /// <param name="user_profile"></param>
        /// <returns></returns>
        public bool SaveDocumentFiscalData(XElement document, FiscalInvoiceData.ECAInvoiceValuesRow fiscal_data, Stream invoice_metada_stream, InvoiceFiscalContextData.ENTIDAD_ECADataTable entities, UserProfile user_profile)
        {
            // Same sequence as the ALRITRA overload, with ECA rows and entities.
            string guid_document = DocumentWraper.GetGuid(document);
            SemanticRegionCollection invoice_metadata = new SemanticRegionCollection();
            invoice_metada_stream.Seek(0, SeekOrigin.Begin);
            invoice_metadata.Load(invoice_metada_stream);
            bool result = this.SaveFiscalDocument(document, invoice_metadata, user_profile);
            //ACTUALIZAR EL ESTADO DE LOS DATOS CONTABLES
            FiscalBR fiscalBR = new FiscalBR(this.connection_params, this.working_repository);
            result = fiscalBR.SaveDocumentFiscalData(guid_document, invoice_metadata, fiscal_data, entities);
            return result;
        }
        /// <summary>
        /// Función que guarda los datos comunes de los documentos fiscales, tanto si es ecadata o apgisadata
        /// </summary>
        /// <param name="document">El documento a guardar</param>
        /// <param name="invoice_metadata"></param>
        /// <param name="user_profile"></param>
        /// <returns></returns>
        public bool SaveFiscalDocument(XElement document, SemanticRegionCollection invoice_metadata, UserProfile user_profile)
        {
            bool result = true;
            string num_refence_from_document = string.Empty;
            // The reference number comes from the NUM_IN_EDOC field and stays empty when the field
            // is missing.
            FieldInfo field = invoice_metadata.FindField(SemanticRegionCollection.InvoiceFields.NUM_IN_EDOC);
            if (field != null) num_refence_from_document = field.Value;
            //contamatica user profile
            ContamaticaUserProfileOptions contamatica_user_profile = new ContamaticaUserProfileOptions(user_profile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
            DocumentEnums.MetadataState document_metadata_state = GetMetadataDocumentStatus(invoice_metadata, contamatica_user_profile);
            // The document goes to ESPERANDO_CONFIRMACION, unverified, with the metadata state
            // from validation; the method returns true in every case.
            this.UpdateEdocAndContamaticaStatus(document, DocumentEnums.ContamaticaStatus.ESPERANDO_CONFIRMACION,
                                                        document_metadata_state, num_refence_from_document, DocumentEnums.Verified.No);
            return result;
        }

        /// <summary>
        /// Funcion que guarda los datos en validacion desde el pintado de los documentos, modificando el status de todos los documentos generados
        /// metodo usado por EntradaDatosProcess
        /// </summary>
        /// <param name="context_data">Los datos del ejercicio en formato InvoiceContextData</param>
        /// <param name="id_period">El id del ejercicio</param>
        /// <param name="stream_entries">Un stream con los asientos generados</param>
        /// <param name="document">El documento que estamos procesando</param>
        /// <param name="stream_accounting_metadata">Un stream con los datos en metadata de los asientos</param>
        /// <param name="invoice_metada">Un stream con los datos de las facturas (metadatos)</param>
        /// <param name="user_profile">El perfil del usuario actual</param>
        /// <returns></returns>
        public bool UpdateInValidation(InvoiceContextData context_data, int id_period, Stream stream_entries, XElement document, Stream stream_accounting_metadata, Stream invoice_metada, UserProfile user_profile)
        {
            // Order: reference number, chart of accounts for the period, entries, metadata state,
            // then the document save; any exception returns false and stops the steps still to
            // run.
            bool result = true;
            try
            {
                //Obtenemos el número de referencia
                string num_refence_from_document = GetReferenceNumberFromMetadatos(invoice_metada);
                this.GenerateBookAccounts(context_data, id_period);
                AccountingExpertBR expert = new AccountingExpertBR(this.connection_params, this.working_repository);
                //contamatica user profile
                ContamaticaUserProfileOptions contamatica_user_profile = new ContamaticaUserProfileOptions(user_profile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));
                // The result of saving entries is not checked; the document is saved regardless.
                expert.UpdateEntries(document, stream_entries, context_data, stream_accounting_metadata, id_period, contamatica_user_profile);

                DocumentEnums.MetadataState document_metadata_state = GetMetadataDocumentStatus(invoice_metada, contamatica_user_profile);
                this.UpdateEdocAndContamaticaStatus(document, DocumentEnums.ContamaticaStatus.ESPERANDO_CONFIRMACION, document_metadata_state, num_refence_from_document, DocumentEnums.Verified.No);
            }
            catch
            {
                result = false;
            }
            return result;
        }
        #region ASIGNACION DE ESTADO DE CONTAMATICA
        public bool SetDocumentsToVerify(List<string> selectedIdDocument)
        {
            bool result = true;
            // The && short-circuits: after the first failure later setters and documents are
            // skipped, leaving those documents as they were.
            foreach (string docGuid in selectedIdDocument)
            {
                XElement document = this.GetXDocument(docGuid);
                result = result && DocumentWraper.SetContamaticaState(document, DocumentEnums.ContamaticaStatus.ESPERANDO_CONFIRMACION);
                result = result && DocumentWraper.SetExportState(document, DocumentEnums.ExportState.WAITING_RESULT);
                result = result && DocumentWraper.SetAccountingStatus(document, DocumentEnums.AccountingStatus.NOT_EXPORTED);
                result = result && this.SaveDocument(document);
            }
            return result;
        }


        public bool SetExportState(List<string> selectedIdEDoc, DocumentEnums.ExportState exportState)
        {
            // Results are ignored and the method returns true.
            foreach (string idEDoc in selectedIdEDoc)
            {
                this.SetExportState(idEDoc, exportState);
            }
            return true;
        }

        public bool SetExportState(string idEDoc, DocumentEnums.ExportState exportState)
        {
            XElement document = this.GetXDocument(idEDoc);
            DocumentWraper.SetExportState(document, exportState);
            // ERROR and INCORRECT change only the export state; every other state also marks the
            // document EXPORTED and queues it for export before saving.
            if (exportState != DocumentEnums.ExportState.ERROR && exportState != DocumentEnums.ExportState.INCORRECT)
            {
                DocumentWraper.SetAccountingStatus(document, DocumentEnums.AccountingStatus.EXPORTED);
                AccountingExpertBR accountingBR = new AccountingExpertBR(connection_params, working_repository);
                accountingBR.AddMaxQueueColaExport(idEDoc);
            }
            // The queue call happens before the save, and only the save result is returned.
            return this.SaveDocument(document);
        }


        
        #endregion
        #region MÉTODOS DE LA API PÚBLICA

        public ExportingRes ExportarDocumentos(XElement filter)
        {
            // Exports only documents whose metadata state is OK; the filter must carry a specific
            // status for the query to be built.
            XElement filteredDocuments = ContamaticaBR.GetQueryForContamaticaFilterByMetadataStatus(filter, DocumentEnums.MetadataState.OK);
            XElement resultDocuments = this.working_repository.Query(filteredDocuments);
            List<string> documentsGuids = GetGuidList(resultDocuments);
            return this.ExportarDocumentos(documentsGuids);
        }

        public ExportingRes ExportarDocumentos(List<string> guidsEff2)
        {
            MemoryStream universalXMLStream = new MemoryStream();
            // The generation result is not checked; the output is copied to a fresh stream that
            // StreamToStream leaves rewound for the caller.
            generateUniversalInvoiceXML(universalXMLStream, guidsEff2);
            ExportingRes exportingRes = new ExportingRes();
            exportingRes.universalXML = new MemoryStream();
            universalXMLStream.Seek(0, SeekOrigin.Begin);
            StreamToStream(universalXMLStream, exportingRes.universalXML);
            exportingRes.documentList = guidsEff2;
            return exportingRes;
        }



        public ExportingRes ExportarAsientos(XElement filter)
        {
            // Adds a verified-equals-Si condition in a box next to the filter expression, so only
            // verified documents are exported.
            XElement filterExp = ContamaticaBR.GetGeneralQueryForContamatica(filter);
            XElement filterDocsExp = filterExp.Element(DocumentWraper.XN_QUERY);
            XElement expressionExp = filterDocsExp.Element(DocumentWraper.XN_EXPRESSION);
            expressionExp.Remove();
            XElement boxExp = XElement.Parse(DocumentWraper.XS_BOX);
            filterDocsExp.Add(boxExp);
            boxExp.Add(expressionExp);
            XElement vExp = XElement.Parse(string.Format(DocumentWraper.XS_VERIFIED_EXPORT_STATE_EQUAL, DocumentEnums.Verified.Si.ToString()));
            boxExp.Add(vExp);
            XElement filteredDocuments = this.working_repository.Query(filterExp);

            List<string> documentsGuids = new List<string>();
            foreach (XElement query_guid in filteredDocuments.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT_GUID_VALUE))
            {
                documentsGuids.Add(query_guid.Value.ToString());
            }
            return this.ExportarAsientos(documentsGuids);
        }


        public ExportingRes ExportarAsientos(List<string> guidsEff2)
        {
            MemoryStream universalStream = new MemoryStream();
            ExportingRes exportingRes = new ExportingRes();
            // Same copying as ExportarDocumentos, using the chart-of-accounts XML instead of the
            // invoice XML.
            generateUniversalMaestroContableXML(universalStream, guidsEff2);
            exportingRes.universalXML = new MemoryStream();
            universalStream.Seek(0, SeekOrigin.Begin);
            StreamToStream(universalStream, exportingRes.universalXML);
            exportingRes.documentList = guidsEff2;
            return exportingRes;
        }

        /// <summary>
        /// Este método comprueba los valores que se usan para la validaciones de edocs
        /// </summary>
        /// <param name="filter">los datos para hacer la query de validación</param>
        /// <returns>Un diccionario donde la key es el id de la fila y el valor el msj error si falla la validacion, si valida queda vacío</returns>
        public Dictionary<string, string> CheckInvoiceData(XElement filter)
        {
            // Takes the distinct document ids of the validated entries, in first-seen order, and
            // checks those documents.
            DataTable dt = this.GetAccountingEntries(filter);
            DataRow[] docs = dt.Select(string.Format("{0} = '1'", AccountingExpertBR.ASIENTO_VALIDADO_FIELD)); // filtramos por los VALIDOS
            List<string> mailingDocsGuid = new List<string>();
            foreach (DataRow dr in docs)
            {
                string guid = dr[AccountingExpertBR.ID_DOCUMENTO_FIELD].ToString();
                if (!mailingDocsGuid.Contains(guid))
                {
                    mailingDocsGuid.Add(guid);
                }
            }
            return this.CheckInvoiceData(filter, mailingDocsGuid);
        }

        /// <summary>
        /// Este método comprueba los valores que se usan para la validaciones de edocs, tras la verificacion, hace la prueba del apunte
        /// </summary>
        /// <param name="filter">los datos para hacer la query de validación</param>
        /// <param name="guid_document_list">los documentos que se van a comprobar</param>
        /// <returns>Un diccionario donde la key es el id de la fila y el valor el msj error si falla la validacion, si valida queda vacío</returns>
        public Dictionary<string, string> CheckInvoiceData(XElement filter, List<string> guid_document_list)
        {
            // An empty list returns an empty result and approves nothing.
            if (guid_document_list.Count == 0) return new Dictionary<string, string>();
            List<string> list_guids = new List<string>();
            Dictionary<string, string> result = new Dictionary<string, string>();
            string pre = @"<t_query><t_box><t_expression>";
            string post = "</t_expression></t_box></t_query>";
            string contenido = string.Empty;
            foreach(string guid_document in guid_document_list)
            {
                contenido += string.Format("<t_string>{0}</t_string>", guid_document);
            }
            // With one GUID a second string is added, so the expression always holds at least two
            // values.
            if (guid_document_list.Count == 1)
            {
                contenido += string.Format("<t_string>{0}</t_string>","--invalida");// Se introduce un guid invalido
            }
            XElement query_document_list = XElement.Parse(pre + contenido + post);
            XElement match_file = this.working_repository.Query(query_document_list);

            NavegaDocEnums.TipoOrigenImportacion ejercicioOrigen = FiltersHelper.GetImportSourceTypeFromFilter(filter);
            // Per document: an empty date gives FECHA_NOTNULL and a date outside the period gives
            // FECHA_FUERA; otherwise the document is kept, after the fiscal check for fiscal
            // sources. Errors are keyed by external id, not GUID. Documents with no date element
            // are neither reported nor kept.
            foreach (XElement single_doc in match_file.XPathSelectElements(DocumentWraper.XP_REPOSITORY_ELEMENT))
            {
                //obtenemos la fecha
                XElement docFecha = single_doc.XPathSelectElement(DocumentWraper.XP_FISCAL_INVOICEDATE);
                XElement auxId = single_doc.XPathSelectElement(DocumentWraper.XP_FISCAL_EXTERNALID);
                XElement auxPeriodoID = single_doc.XPathSelectElement(DocumentWraper.XP_INVOICECONTEXT_IDPERIODO);
                XElement invoiceUniqueKey = single_doc.XPathSelectElement(DocumentWraper.XP_ELEMENT_REPOSITORY_GUID);
                DateTime fecha = new DateTime(1980, 12, 31);
                if (docFecha != null)
                {
                    string strFecha = docFecha.Value.ToString();
                    if (string.IsNullOrEmpty(strFecha))
                    {
                        result.Add(auxId.Value.ToString(), "FECHA_NOTNULL");
                    }
                    else
                    {
                        // Convert.ToDateTime uses the current culture, so the text must follow its
                        // date format.
                        fecha = Convert.ToDateTime(strFecha);
                        //Comprobar que la fecha es del ejercicio
                        if (!TestFecha(fecha, auxPeriodoID.Value.ToString()))
                        {
                            result.Add(auxId.Value.ToString(), "FECHA_FUERA");//Fecha fuera del ejercicio
                            continue;
                        }
                        else
                        {
                            if (ejercicioOrigen == NavegaDocEnums.TipoOrigenImportacion.Fiscal)
                            {
                                ExportFiscalBR exportFiscalBR = new ExportFiscalBR(this.connection_params, this.working_repository, this.session);
                                //cojo ocr_datos
                                XElement edoc_doc = new XElement(DocumentWraper.XN_DOCUMENT, single_doc);
                                Dictionary<string, string> checkFiscalResult = exportFiscalBR.CheckInvoiceData(filter, edoc_doc);
                                foreach (KeyValuePair<string, string> errorFiscal in checkFiscalResult)
                                {
                                    // Duplicate keys from the fiscal check are skipped, so the
                                    // first message for an id wins.
                                    if (!result.ContainsKey(errorFiscal.Key))
                                    {
                                        result.Add(errorFiscal.Key, errorFiscal.Value);
                                    }
                                }
                                // A fiscal document is kept only when the fiscal check reports no
                                // errors for it.
                                if (checkFiscalResult.Count == 0)
                                {
                                    list_guids.Add(invoiceUniqueKey.Value.ToString());
                                }

                            }
                            else
                            {
                                list_guids.Add(invoiceUniqueKey.Value.ToString());
                            }
                        }
                    }
                }
            }
            // The kept documents go to approval, either by the entry checks or directly, as
            // ProcesarEDocsValidosSeleccionados decides.
            ProcesarEDocsValidosSeleccionados(filter, list_guids);
            return result;
        }

        /// <summary>
        /// Función que comprueba si la fecha se encuentra entre la fecha de inicio y fin del ejercicio indicado (a partir del id del ejercicio)
        /// </summary>
        /// <param name="fecha">La fecha a comprobar</param>
        /// <param name="idEjercicio">El id del periodo al que se compara la fecha</param>
        /// <returns>La fecha se encuentra (true) o no (false)</returns>
        private bool TestFecha(DateTime fecha, string idEjercicio)
        {
            // Reads the rango value of the period as an int year and accepts dates from 1 January
            // to 31 December of that year, both inclusive; a period with no row makes Rows[0]
            // throw.
            string consulta_where = @"select desde_abierto + '-' + hasta_abierto as rango from empresa_periodo where ejercicio_id = @ejercicio_id";
            DataTable dtRango = new DataTable();
            List<Object> parameters = new List<Object>();
            parameters.Add(idEjercicio);
            // The period id is passed as a parameter, not formatted into the statement text.
            this.current_bd_client.consulta(consulta_where, dtRango, parameters);

            int anio = Convert.ToInt32(dtRango.Rows[0]["rango"]);
            DateTime fechaHasta = new DateTime(anio, 12, 31);
            DateTime fechaDesde = new DateTime(anio, 1, 1);
            dtRango.Dispose();
            return (fechaDesde <= fecha) && (fecha <= fechaHasta);
        }
        private bool TestFecha(DateTime fecha, int idEjercicio)
        {
            
            // Same check as the string overload, taking the period id as an int.
            string consulta_where = @"select desde_abierto + '-' + hasta_abierto as rango from empresa_periodo where ejercicio_id = @ejercicio_id";
            DataTable dtRango = new DataTable();
            List<Object> parameters = new List<Object>();
            parameters.Add(idEjercicio);
            this.current_bd_client.consulta(consulta_where, dtRango, parameters);

            int anio = Convert.ToInt32(dtRango.Rows[0]["rango"]);
            DateTime fechaHasta = new DateTime(anio, 12, 31);
            DateTime fechaDesde = new DateTime(anio, 1, 1);
            dtRango.Dispose();
            return (fechaDesde <= fecha) && (fecha <= fechaHasta);
        }

        private DocumentEnums.MetadataState DefineMetadataDocumentStatus(string guid_document, UserProfile user_profile)
        {
            // Computes the state from the stored OCR data and saves it into the document, so later
            // listings read it from the metadata column.
            DocumentEnums.MetadataState mds = DocumentEnums.MetadataState.FATAL_ERROR;
            XElement se_document = this.GetXDocument(guid_document);

            mds = ContamaticaBR.GetMetadataDocumentStatus(se_document, user_profile);
            DocumentWraper.SetMetadataState(se_document, mds);
            this.working_repository.UpdateDocument(se_document);
            return mds;
        }

        /// <summary>
        /// Este método obtiene el ejercicio en cuestión a partir del guid de un lote lanzado desde contamatica
        /// </summary>
        /// <param name="batchGUID">El identificador de guid del lote siendo descargado</param>
        /// <returns>Un DataRow relleno con los datos del EJERCICIO o un NULL si no puede</returns>
        public DataRow GetEjercicioDataFromGUIDBatch(string batchGUID)
        {
            DataRow ejercicio_data = null;
            // Resolves the period GUID from the batch GUID; an empty one returns null without
            // querying periods.
            string guid_ejercicio = ContamaticaBR.GetGuidPeriodFromBatch(this.working_repository, batchGUID);
            if (!string.IsNullOrEmpty(guid_ejercicio))
            {
                CompanyPeriodBR companyPeriodBR = new CompanyPeriodBR(this.connection_params, this.working_repository, this.session);
                ejercicio_data = companyPeriodBR.GetPeriod(guid_ejercicio);
            }
            return ejercicio_data;

        }

        /// <summary>
        /// Funcion que comprueba si el plan de cuentas de un ejercicio dado es un plan de cuentas creado manualmente o no
        /// </summary>
        /// <param name="id_period">El identificador del EJERCICIO</param>
        /// <returns>true si el ejercicio tiene el plan de cuentas manual y false en caso contrario</returns>
        private bool ValidateIdPeriodIsManual(int id_period)
        {
            // Counts the period's chart-of-accounts rows whose state is not 1 and returns true
            // only for exactly one. Example: 0 or 5 give false, 1 gives true.
            string consulta_data = string.Format(@"select count(*) as valor from c_plancuentas where t_estado<>1 and t_codEjercIN = {0}", id_period);

            DataTable dt = new DataTable();
            this.current_bd_client.consulta(consulta_data, dt);
            int numero = 0;
            // A non-numeric count leaves 0, which gives false.
            int.TryParse(dt.Rows[0]["valor"].ToString(), out numero);
            return (numero == 1);
        }

        #endregion

        #region Utilidades Contamatica

        public bool SendNonClassifiedDocumentsJoiningPagesToFlow(List<string> documents_guids_list, XElement context_data, DocumentEnums.Type eff2Type)
        {
            ClassifierBR classifierBR = new ClassifierBR(this.working_repository, this.session, this.connection_params);
            // Pages are joined into one new document of the given type, then only that document
            // goes to the flow.
            XElement new_document = classifierBR.CreateNewJoinedDocumentAndUpdateTypeAndCabinet(documents_guids_list, eff2Type, context_data);
            List<string> guids = new List<string>();
            guids.Add(DocumentWraper.GetGuid(new_document));
            new_document.RemoveAll();
            bool success = this.SendNonClassifiedDocumentsToFlow(guids, context_data);
            return success;
        }

        public bool SendNonClassifiedDocumentsJoiningPagesToServer(List<string> documents_guids_list, XElement context_data, DocumentEnums.Type eff2Type)
        {
            ClassifierBR classifierBR = new ClassifierBR(this.working_repository, this.session, this.connection_params);
            // After joining, the new document is retyped COMPRAS_SERVICIOS and that result is
            // returned; it is not added to the flow here.
            XElement new_document = classifierBR.CreateNewJoinedDocumentAndUpdateTypeAndCabinet(documents_guids_list, eff2Type, context_data);
            List<string> guids = new List<string>();
            guids.Add(DocumentWraper.GetGuid(new_document));
            new_document.RemoveAll();
            return this.ChangeEff2Type(guids, DocumentEnums.Type.COMPRAS_SERVICIOS, context_data);
        }

        public bool SendNonClassifiedDocumentsToFlow(List<string> document_guid_list, XElement filters_data)
        {
            ClassifierBR classifierBR = new ClassifierBR(this.working_repository, this.session, this.connection_params);
            // Documents are retyped COMPRAS_SERVICIOS and set EN_FLUJO; results are not checked
            // and the method returns true.
            classifierBR.ChangeEff2Type(document_guid_list, DocumentEnums.Type.COMPRAS_SERVICIOS, filters_data);
            this.AddDocumentsToContamaticaFlow(document_guid_list);
            return true;
        }

        public bool ExcludeSelectedDocumentsFromContamaticaFlow(List<string> documents_guids_to_exclude, DocumentEnums.ExportState exportState)
        {
            // Documents already COMPLETADO with export state OK are left alone; each other
            // document gets its status cleared, the given export state, a matching accounting
            // status, and a place in the export queue. It always returns true.
            AccountingExpertBR accountingBR = new AccountingExpertBR(this.connection_params, this.working_repository);
            foreach (string guid_document in documents_guids_to_exclude)
            {
                XElement document = this.working_repository.Query(guid_document);
                DocumentEnums.ExportState current_export_state = DocumentWraper.GetExportState(document);
                DocumentEnums.ContamaticaStatus current_contamatica_state = DocumentWraper.GetContamaticaState(document);
                if (current_contamatica_state != DocumentEnums.ContamaticaStatus.COMPLETADO || current_export_state != DocumentEnums.ExportState.OK)
                {
                    bool success = this.UpdateContamaticaStatus(guid_document, DocumentEnums.ContamaticaStatus.TODOS, string.Empty);
                    if (success)
                    {
                        // SetExportState already marks the document EXPORTED and queues it for
                        // states other than ERROR and INCORRECT; the next lines then set the
                        // accounting status by whether the state is OK, so WAITING_RESULT ends as
                        // NOT_EXPORTED.
                        success = this.SetExportState(guid_document, exportState);
                        if (exportState == DocumentEnums.ExportState.OK)
                        {
                            success = this.SetAccountingStatus(guid_document, DocumentEnums.AccountingStatus.EXPORTED);
                        }
                        else
                        {
                            success = this.SetAccountingStatus(guid_document, DocumentEnums.AccountingStatus.NOT_EXPORTED);
                        }
                    }
                    if (success)
                    {
                        // Queued only when the preceding steps succeeded.
                        success = accountingBR.AddMaxQueueColaExport(guid_document);
                    }
                }
            }
            return true;
        }

        public bool SetAccountingStatus(List<string> selected_documents_guids, DocumentEnums.AccountingStatus accountingStatus)
        {
            bool result = true;
            foreach (string guid_document in selected_documents_guids)
            {
                // Short-circuits: after a failure later documents keep their accounting status.
                result = result && this.ChangeDocumentAccountingStatus(guid_document, accountingStatus);
            }
            return result;
        }

        public bool SetAccountingStatusSrc(List<string> selected_documents_guids, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
        {
            bool result = true;
            foreach (string guid_document in selected_documents_guids)
            {
                result = result && this.ChangeDocumentAccountingStatusSrc(guid_document, accountingStatusSrc);
            }
            return result;
        }

        public bool SetAccountingStatus(List<XElement> selected_documents, DocumentEnums.AccountingStatus accountingStatus, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
        {
            bool result = true;
            // The loop runs over an array copy of the list.
            XElement[] documents = selected_documents.ToArray();
            foreach (XElement document in documents)
            {
                // Each document gets the status and then its source, each reloaded and saved on
                // its own.
                result = result && this.SetAccountingStatus(document, accountingStatus);
                result = result && this.SetAccountingStatusSrc(document, accountingStatusSrc);
            }
            return result;
        }

        public bool SetAccountingStatus(List<XElement> selected_documents, DocumentEnums.AccountingStatus accountingStatus)
        {
            bool result = true;
            XElement[] documents = selected_documents.ToArray();
            foreach (XElement document in documents)
            {
                result = result && this.SetAccountingStatus(document, accountingStatus);
            }
            return result;
        }

        public bool SetAccountingStatusSrc(List<XElement> selected_documents, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
        {
            bool result = true;
            XElement[] documents = selected_documents.ToArray();
            foreach (XElement document in documents)
            {
                result = result && this.SetAccountingStatusSrc(document, accountingStatusSrc);
            }
            return result;
        }

        public bool SetAccountingStatus(string document_guid, DocumentEnums.AccountingStatus accountingStatus)
        {
            return this.ChangeDocumentAccountingStatus(document_guid, accountingStatus);
        }

        public bool SetAccountingStatusSrc(string document_guid, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
        {
            return this.ChangeDocumentAccountingStatusSrc(document_guid, accountingStatusSrc);
        }

        public bool SetAccountingStatus(XElement document, DocumentEnums.AccountingStatus accountingStatus)
        {
            bool result = true;
            // Only the GUID of the element is used: the document is reloaded from the repository,
            // so unsaved changes in the passed element are not applied.
            string guid_document = DocumentWraper.GetGuid(document);
            result = this.ChangeDocumentAccountingStatus(guid_document, accountingStatus);
            return result;
        }

        private bool ChangeDocumentAccountingStatus(string guid_document, DocumentEnums.AccountingStatus accountingStatus)
        {
            bool result = true;
            bool locked = false;
            try
            {
                try
                {
                    // The update runs whether or not the lock was obtained; only an obtained lock
                    // is released in the finally.
                    locked = this.working_repository.LockDocument(guid_document);
                    XElement document = this.working_repository.Query(guid_document);
                    if (document != null)
                    {
                        DocumentWraper.SetAccountingStatus(document, accountingStatus);
                        result = this.working_repository.UpdateDocument(document);
                        // The loaded element's content is cleared after the save.
                        document.RemoveAll();
                        document = null;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and reported as false; the lock is still released.
                    this.WriteLog(ex);
                    result = false;
                }
            }
            finally
            {
                if (locked)
                {
                    this.working_repository.UnLockDocument(guid_document);
                }
            }
            return result;
        }

        public bool SetAccountingStatusSrc(XElement document, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
        {
            bool result = true;
            // As with the accounting status, only the GUID is used and the stored document is
            // reloaded.
            string guid_document = DocumentWraper.GetGuid(document);
            result = this.ChangeDocumentAccountingStatusSrc(guid_document, accountingStatusSrc);
            return result;
        }

        private bool ChangeDocumentAccountingStatusSrc(string guid_document, DocumentEnums.AccountingStatusSrc accountingStatusSrc)
        {
            bool result = true;
            bool locked = false;
            try
            {
                try
                {
                    // Same lock handling as ChangeDocumentAccountingStatus: the change runs even
                    // when the lock is not obtained, and only an obtained lock is released.
                    locked = this.working_repository.LockDocument(guid_document);
                    XElement document = this.working_repository.Query(guid_document);
                    if (document != null)
                    {
                        DocumentWraper.SetAccountingStatusSrc(document, accountingStatusSrc);
                        result = this.working_repository.UpdateDocument(document);
                        document.RemoveAll();
                        document = null;
                    }
                }
                catch (Exception ex)
                {
                    this.WriteLog(ex);
                    result = false;
                }
            }
            finally
            {
                if (locked)
                {
                    this.working_repository.UnLockDocument(guid_document);
                }
            }
            return result;
        }

        /// <summary>
        /// Funcion que realiza el cambio al tipo de documento indicandole el origen de los documentos en cuestión
        /// </summary>
        /// <param name="documents_guids">Los GUIDS de los documentos a cambiar su tipo</param>
        /// <param name="newEff2Type">El nuevo tipo de EFF2 que se le quiere aplicar a los documentos</param>
        /// <param name="filters_data">Los datos de la ultima busqueda que dan pie al cambio de documentos</param>
        /// <returns></returns>
        public bool ChangeEff2Type(List<string> documents_guids, DocumentEnums.Type newEff2Type, XElement filters_data)
        {
            // A fresh ClassifierBR does the change with the filter data of the last search.
            ClassifierBR classifierBR = new ClassifierBR(this.working_repository, this.session, this.connection_params);
            return classifierBR.ChangeEff2Type(documents_guids, newEff2Type, filters_data);
        }
        /// <summary>
        /// Actualiza el campo Field01 de la empresa identificada por su guid_instance_WG.
        /// </summary>
        /// <param name="guidInstance">Guid instance SWG, el identificador único de la empresa.</param>
        /// <param name="field01">El campo Field01 donde pone la nueva ruta.</param>
        public void ChangeInstanceSource(String guidInstance, String field01)
        {
            // The client takes positional parameters, so Field01 comes first and the instance GUID
            // second; every period row of that instance is updated.
            string sqlModif = @"UPDATE SOFTWARE.dbo.EMPRESA_PERIODO SET Field01=? WHERE GUID_INSTANCE_SWG=?";
            List<Object> parametrosUpdate = new List<Object>();
            parametrosUpdate.Add(field01);
            parametrosUpdate.Add(guidInstance);
            this.current_bd_client.ejecutaCommando(sqlModif, parametrosUpdate);
        }

        public DataTable GetCandidateCompaniesToChangeSourcePath()
        {
            // The statement is a class constant run on the long-lived client.
            string consulta = ContamaticaBR.SQL_COMPANIES_TO_CHANGE_SOURCE_PATH;
            DataTable data = new DataTable();
            this.current_bd_client.consulta(consulta, data);
            return data;
        }

        public static void ChangeInstanceSource(DataRow newInstance)
        {
        }

        #endregion
        /// <summary>
        /// Funcion que obtiene los datos fiscales de un documento.
        /// </summary>
        /// <param name="document_id">El guid del documento que se quiere comprobar.</param>
        /// <param name="datos_fiscales_documento">La tabla para almacenar los datos.</param>
        /// <returns>Si el documento es fiscal o no.</returns>
        public bool ObtenerDatosFiscalesDocumento(string document_id, DataTable datos_fiscales_documento, NavegaDocEnums.SoftwareGestion software_gestion)
        {
            // A fresh FiscalBR fills the given table for one document and software.
            FiscalBR fiscalBR = new FiscalBR(this.connection_params, this.working_repository);
            return fiscalBR.GetDocumentFiscalData(document_id, datos_fiscales_documento, software_gestion);
        }
        /// <summary>
        /// Funcion que obtiene los terceros fiscales.
        /// </summary>
        public DataTable ObtenerTercerosFiscales(int idCategoria,TerceroBR.TipoNombreTabla tipo_categoria, NavegaDocEnums.SoftwareGestion software_gestion)
        {
            // Returns the fiscal third parties of the company or period, by category type and
            // software.
            FiscalBR fiscalBR = new FiscalBR(this.connection_params, this.working_repository);
            return fiscalBR.GetEntitiesForFiscal(idCategoria, tipo_categoria, software_gestion);
        }
        /// <summary>
        /// Funcion que exporta los datos que provienen de los documentos fiscales.
        /// </summary>
        /// <param name="contamatica_filter">Los filtros de la consulta.</param>
        /// <param name="selected_guids_eff2">Los GUIDS que se exportaran.</param>
        /// <param name="period_id">El ID del ejercicio desde donde se exportaran.</param>
        public ExportingRes ExportarDatosFiscales(XElement contamatica_filter, List<string> selected_guids_eff2, int period_id)
        {
            // The software read from the filter chooses the exporter; any other value leaves the
            // default ExportingRes.
            ExportFiscalBR exportFiscalBR = new ExportFiscalBR(this.connection_params, this.working_repository, this.session);
            NavegaDocEnums.SoftwareGestion softwareGestion = FiltersHelper.GetSoftwareSourceFromfilter(contamatica_filter);
            ExportingRes exportingRes = new ExportingRes();
            // Only ECA and ALRITRA export anything. Other software returns an empty result.
            switch ((NavegaDocEnums.SoftwareGestion)softwareGestion)
            {
                case NavegaDocEnums.SoftwareGestion.ECA:
                    {
                        exportingRes = exportFiscalBR.ExportarDatosFiscalesECA(selected_guids_eff2, period_id);
                        break;
                    }
                case NavegaDocEnums.SoftwareGestion.ALRITRA:
                    {
                        exportingRes = exportFiscalBR.ExportarDatosFiscalesAlritra(selected_guids_eff2, period_id);
                        break;
                    }
            }
            return exportingRes;
        }
        public bool generateUniversalInvoiceXML(MemoryStream universalXML, List<string> guidsEff2)
        {
            // ExportBR gets only the repository and writes the invoice XML into the given stream.
            ExportBR exportBR = new ExportBR(this.working_repository);
            return exportBR.GenerateUniversalInvoiceXML(guidsEff2, universalXML);
        }
        #endregion

        #region interfaces

        /// <summary>
        /// Función que devuelve el stream de la imagen Original del documento
        /// </summary>
        /// <param name="document_id">El identificador del documento</param>
        /// <param name="image_id">El identificador de la imagen a mostrar</param>
        /// <returns>El stream de imagen con los datos solicitados</returns>
        public System.IO.Stream GetDocumentImage(string document_id, string image_id)
        {
            // The caller owns the returned stream and closes it, as
            // SendDocumentsToContamaticaServer does with the OCR image.
            System.IO.Stream image_stream = this.working_repository.GetDocumentImage(document_id, image_id);
            return image_stream;
        }

        public System.IO.Stream GetDocumentImageThumbnail(string document_id, string image_id)
        {
            // Same pass-through as GetDocumentImage, for the thumbnail.
            System.IO.Stream image_stream = this.working_repository.GetDocumentThumbnail(document_id, image_id);
            return image_stream;
        }

        public System.IO.Stream GetDocumentImageForOCR(string document_id, string image_id)
        {
            // The OCR image stream that SendDocumentsToContamaticaServer copies into each batch.
            System.IO.Stream image_stream = this.working_repository.GetDocumentOCRImage(document_id, image_id);
            return image_stream;
        }



        #endregion
    }
}
