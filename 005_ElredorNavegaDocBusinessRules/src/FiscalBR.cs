/*
 * Turns a scanned invoice's XML into fiscal values for one of two accounting back ends (ECA or
 * ALRITRA), stores them, and reads them back by document GUID. GenerateFiscalDataFromDocument uses
 * the company's VAT id to decide which party is the counterparty. It looks that party up in the
 * back end's ENTIDAD table and registers it through TerceroBR when it is missing, then hands the
 * OCR semantic regions to a back-end validator whose suggested values fill a typed invoice-values
 * row. Each row is saved by deleting and reinserting the document's record, and the public save
 * overloads also write the values into the counterparty's configuration table (dossier_operacion
 * or DatoAdminisIvaEmpr). One connection, opened by the constructor and replaced by
 * SetWorkingDataBase, serves the fiscal-row reads and writes, while entity and owner lookups open
 * and close their own connections from the stored parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Elredor.ContamaticaUtils;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;

using System.Xml.Linq;
using Elredor.DocumentRepository;
using static Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData;
using static Elredor.NavegaDoc.Data.FiscalInvoiceData;
using static Elredor.ContamaticaUtils.AccountingExpert;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Builds and stores the fiscal values of scanned invoices for the ECA and ALRITRA back ends,
    /// resolving and registering the counterparty on the way.
    /// </summary>
    public class FiscalBR : AsyncInvoker
    {
        /// <summary>
        /// Names the FISCALSTATUS column that both document-level save paths fill with a
        /// FiscalEnums.FiscalStatus value.
        /// </summary>
        public const string ID_FISCAL_INVOICEDATA_COLUMN = "FISCALSTATUS";

        #region Atributos
        /// <summary>
        /// Long-lived connection opened by SetWorkingDataBase; used for fiscal-value reads and
        /// writes, the company NIF lookup and the existence checks before update or insert.
        /// </summary>
        private Neutral_BBDD.Neutral_BBDD _working_database;
        /// <summary>
        /// Kept so that lookups can open their own short-lived connections and so that TerceroBR
        /// instances are created against the same target.
        /// </summary>
        private ParametrosConexion _working_database_par_con;
        /// <summary>
        /// Only handed on to TerceroBR when a counterparty has to be registered.
        /// </summary>
        private RepositoryHelper _working_repository;
        #endregion

        #region Constructors
        /// <summary>
        /// The working connection is opened here, so every public method can use it without a
        /// separate setup call.
        /// </summary>
        public FiscalBR(ParametrosConexion connection_params, RepositoryHelper working_repository)
        {
            _working_database_par_con = connection_params;
            _working_repository = working_repository;
            SetWorkingDataBase(connection_params);
        }
        #endregion


        #region Public methods
        /// <summary>
        /// Reads the stored fiscal values of several documents at once into the caller's table.
        /// Returns false without querying when the back end is neither ECA nor ALRITRA or when the
        /// list is empty; otherwise returns what consulta reports.
        /// </summary>
        public bool GetDocumentFiscalData(List<string> documents_guids_list, DataTable datos_fiscales_documento, NavegaDocEnums.SoftwareGestion software_gestion)
        {
            bool ok = false;

            string sql = string.Empty;
            string table_name = string.Empty;

            if (software_gestion == NavegaDocEnums.SoftwareGestion.ECA)
            {
                table_name = "NVDOC_FISCALDATA_ECA_VALUES";
            }
            else if (software_gestion == NavegaDocEnums.SoftwareGestion.ALRITRA)
            {
                table_name = "NVDOC_FISCALDATA_ALRITRA_VALUES";
            }

            if (!string.IsNullOrEmpty(table_name))
            {
                // Builds a quoted, comma-separated IN list: for ["a1","b2"] the result is
                // 'a1','b2', with any single quote inside a GUID doubled by EscapeSqlValue.
                string guids_listed = string.Empty;
                foreach (string idx_guid in documents_guids_list)
                {
                    // The comma is written before every value except the first, so no trailing
                    // separator has to be removed.
                    if (!string.IsNullOrEmpty(guids_listed))
                    {
                        guids_listed += ",";
                    }

                    guids_listed += string.Format("'{0}'", EscapeSqlValue(idx_guid));
                }

                // An empty list would produce "in ()", so no query is issued in that case.
                if (!string.IsNullOrEmpty(guids_listed))
                {
                    sql = string.Format("select DOCUMENTGUID,FECHAIMPUTACION,TIPOOPERACION,CLAVEOPERACION,IMPORTEMETALICO,IMPORTEINMUEBLES from {0} where DOCUMENTGUID in ({1})", table_name, guids_listed);
                    ok = _working_database.consulta(sql, datos_fiscales_documento);
                }
            }

            return ok;
        }

        /// <summary>
        /// Single-document form of the lookup above, reading the same columns from the same
        /// back-end table with an equality filter.
        /// </summary>
        public bool GetDocumentFiscalData(string document_id, DataTable datos_fiscales_documento, NavegaDocEnums.SoftwareGestion software_gestion)
        {
            bool ok = false;

            string sql = string.Empty;
            string table_name = string.Empty;

            if (software_gestion == NavegaDocEnums.SoftwareGestion.ECA)
            {
                table_name = "NVDOC_FISCALDATA_ECA_VALUES";
            }
            else if (software_gestion == NavegaDocEnums.SoftwareGestion.ALRITRA)
            {
                table_name = "NVDOC_FISCALDATA_ALRITRA_VALUES";
            }

            if (!string.IsNullOrEmpty(table_name))
            {
                sql = string.Format("select DOCUMENTGUID,FECHAIMPUTACION,TIPOOPERACION,CLAVEOPERACION,IMPORTEMETALICO,IMPORTEINMUEBLES from {0} where DOCUMENTGUID = '{1}'", table_name, EscapeSqlValue(document_id));
                ok = _working_database.consulta(sql, datos_fiscales_documento);
            }

            return ok;
        }

        /// <summary>
        /// Creates the typed entity table for the back end and fills it; any other back end gets
        /// null. The boolean from the fill is not passed on, so an empty table can mean either no
        /// entities or a failed query.
        /// </summary>
        public DataTable GetEntitiesForFiscal(int id_categoria, TerceroBR.TipoNombreTabla tipo_categoria, NavegaDocEnums.SoftwareGestion software_origen)
        {
            DataTable dt = null;

            if (software_origen == NavegaDocEnums.SoftwareGestion.ALRITRA)
            {
                dt = new ENTIDAD_ALRITRADataTable();
                GetEntitiesForFiscal(id_categoria, tipo_categoria, (ENTIDAD_ALRITRADataTable)dt);
            }
            else if (software_origen == NavegaDocEnums.SoftwareGestion.ECA)
            {
                dt = new ENTIDAD_ECADataTable();
                GetEntitiesForFiscal(id_categoria, tipo_categoria, (ENTIDAD_ECADataTable)dt);
            }

            return dt;
        }

        /// <summary>
        /// Reads the ALRITRA entity rows of one company or fiscal year from the ENTIDAD table over
        /// a separate connection that is closed before returning.
        /// </summary>
        public bool GetEntitiesForFiscal(int idCategoria, TerceroBR.TipoNombreTabla tipo_categoria, ENTIDAD_ALRITRADataTable entidades)
        {
            // ejercicio selects the production accounting database, schema dbo and key column
            // CONCE; any other category selects the extranet database, schema Cnt and key IdEmp.
            // SearchContraparte makes the same three-way choice.
            string dbname = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"ALRITRA_CONTAMATICA_PRD" : @"ALRITRA_ZAIC_EXTRANET";
            string schema_db = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"dbo" : @"Cnt";
            string nombreColumnaClave = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"CONCE" : @"IdEmp";

            string sql = @"select    NIF,NOMBRE,ESCLIENTE,ESPROVEEDOR,ESTITULAR,{2} as 'ID' from [{0}].[{1}].[ENTIDAD] where {2} = {3}";
            sql = string.Format(sql, dbname, schema_db, idCategoria, nombreColumnaClave);
            Neutral_BBDD.Neutral_BBDD nbbdd = new Neutral_BBDD.Neutral_BBDD();
            nbbdd.connectDataBase(_working_database_par_con);
            bool ret = nbbdd.consulta(sql, entidades);
            nbbdd.disconnectDataBase();

            return ret;
        }

        /// <summary>
        /// Builds the ECA entity list from NS_TERCEROS for one company: active third parties with a
        /// non-empty CIF, each flagged either as holder (its CIF equals the company NIF) or as
        /// supplier.
        /// </summary>
        public bool GetEntitiesForFiscal(int idCategoria, TerceroBR.TipoNombreTabla tipo_categoria, ENTIDAD_ECADataTable entidades)
        {
            string dbname = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"ALRITRA_CONTAMATICA_PRD" : @"ALRITRA_ZAIC_EXTRANET";
            string schema_db = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"dbo" : @"Cnt";
            string nombreColumnaClave = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"CONCE" : @"IdEmp";

            string sql = @"select    id as ID,Razon as NOMBRE,cif as NIF,case when CIF='{0}' then 1 else 0 end as ESTITULAR,case when CIF != '{0}' then 1 else 0 end as ESPROVEEDOR from NS_TERCEROS where id_empresa={1} and activo=1 and cif!=''";
            // The query takes the company's own NIF ({0}, its holder row) and the company id ({1}).
            DataTable empresa = new DataTable();
            // The company NIF is read over the working connection with a positional parameter; the
            // third-party query itself runs on a separate connection.
            _working_database.consulta("SELECT NIF FROM Empresa WHERE Id=?", empresa, new List<object> { idCategoria });
            // Only the first returned NIF is used, and its single quotes are doubled before it is
            // spliced into the query.
            sql = string.Format(sql, empresa.Rows.Count > 0 ? EscapeSqlValue(empresa.Rows[0][0].ToString()) : string.Empty, idCategoria);
            Neutral_BBDD.Neutral_BBDD nbbdd = new Neutral_BBDD.Neutral_BBDD();
            nbbdd.connectDataBase(_working_database_par_con);
            bool ret = nbbdd.consulta(sql, entidades);
            nbbdd.disconnectDataBase();
            // The fiscal viewer reads the third party's id as IDTERCERO.
            foreach (DataRow entidad in entidades.Rows)
                entidad["IDTERCERO"] = entidad["ID"];

            return ret;
        }

        /// <summary>
        /// Saves the ALRITRA values of one document, then the counterparty-level values derived
        /// from the invoice metadata; returns false and writes nothing when fiscal_data is null.
        /// The returned flag is the one from the second, counterparty-level save.
        /// </summary>
        public bool SaveDocumentFiscalData(string document_id, SemanticRegionCollection invoice_metadata, AlritraInvoiceValuesRow fiscal_data, ENTIDAD_ALRITRADataTable entities)
        {
            bool save_ok = false;


            if (fiscal_data != null)
            {
                // Deletes and reinserts this document's row in the ALRITRA fiscal-values table.
                save_ok = SaveDocumentFiscalData(document_id, fiscal_data);
                // Locates the counterparty in entities and writes the type and key values into its
                // dossier_operacion record.
                save_ok = SaveDocumentFiscalData(invoice_metadata, fiscal_data, entities);
            }

            return save_ok;
        }

        /// <summary>
        /// ECA counterpart of the save above, with the two saves in the same order and the same
        /// returned flag.
        /// </summary>
        public bool SaveDocumentFiscalData(string document_id, SemanticRegionCollection invoice_metadata, ECAInvoiceValuesRow fiscal_data, ENTIDAD_ECADataTable entities)
        {
            bool save_ok = false;

            if (fiscal_data != null)
            {
                save_ok = SaveDocumentFiscalData(document_id, fiscal_data);
                // For ECA the counterparty-level values go to DatoAdminisIvaEmpr.
                save_ok = SaveDocumentFiscalData(invoice_metadata, fiscal_data, entities);
            }

            return save_ok;
        }

        /// <summary>
        /// Replaces the working connection: any previous one is disconnected and disposed before
        /// the new one is opened. Always returns true; the connection outcome is not inspected.
        /// </summary>
        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            _working_database_par_con = connection_params;
            if (_working_database != null)
            {
                _working_database.disconnectDataBase();
                _working_database.Dispose();
            }
            _working_database = new Neutral_BBDD.Neutral_BBDD();
            _working_database.connectDataBase(connection_params);

            return true;
        }

        /// <summary>
        /// Produces and stores the fiscal row for one document. Returns false when the back end is
        /// neither ECA nor ALRITRA; otherwise returns the result of the document-level save.
        /// </summary>
        public bool GenerateFiscalDataFromDocument(XElement document, int id_empresa, NavegaDocEnums.SoftwareGestion software_gestion)
        {
            bool resultado_ok = false;
            
            string document_guid = DocumentWraper.GetGuid(document);
            // NormalizeString trims and upper-cases, so the company VAT id and both party VAT ids
            // must be non-null or Trim throws.
            string company_vat_id = DocumentWraper.GetCompanyVatId(document);

            string vat_id_contra_parte = string.Empty;
            string name_contra_parte = string.Empty;
            string tercero_party_vat_id = DocumentWraper.GetTerceroPartyVatId(document);
            string titular_party_vat_id= DocumentWraper.GetTitularPartyVatId(document);
            bool client = false;
            bool provider = false;

            // If the company is the tercero party, the titular party is the counterparty and the
            // invoice counts as coming from a provider; if the company is the titular party, the
            // tercero party is the counterparty and it is a client invoice. Example: company B1,
            // tercero " b1 ", titular A9 gives counterparty A9 with provider = true. If neither
            // matches, both flags stay false and the counterparty VAT id stays empty.
            if (NormalizeString(company_vat_id) == NormalizeString(tercero_party_vat_id))
            {
                vat_id_contra_parte = titular_party_vat_id;
                name_contra_parte = DocumentWraper.GetTitularPartyName(document);
                provider = true; 
            }
            else if (NormalizeString(company_vat_id) == NormalizeString(titular_party_vat_id))
            {
                vat_id_contra_parte = tercero_party_vat_id;
                name_contra_parte = DocumentWraper.GetTerceroPartyName(document);
                client = true;
            }

            // The lookup always uses the empresa category, meaning the extranet ENTIDAD table
            // keyed by IdEmp; an empty VAT id skips the query and yields null.
            DataRow contra_parte = SearchContraparte(vat_id_contra_parte, TerceroBR.TipoNombreTabla.empresa, id_empresa, software_gestion);

            if (software_gestion == NavegaDocEnums.SoftwareGestion.ECA)
            {
                // An unknown counterparty gets an in-memory entity row carrying the roles derived
                // above; ESTITULAR is 0 because the holder is the company itself.
                if (contra_parte == null)
                {
                    Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ECADataTable ect_table = new Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ECADataTable();
                    Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ECARow ect_row = ect_table.NewENTIDAD_ECARow();

                    ect_row.NIF = vat_id_contra_parte;
                    ect_row.NOMBRE = name_contra_parte;
                    ect_row.ESCLIENTE = client ? 1 : 0;
                    ect_row.ESPROVEEDOR = provider ? 1 : 0;
                    ect_row.ESTITULAR = 0;

                    // Registration is attempted only when both VAT id and name are non-blank;
                    // otherwise the row is used for validation only.
                    if (!string.IsNullOrEmpty(vat_id_contra_parte.Trim()) && !string.IsNullOrEmpty(name_contra_parte.Trim()))
                    {
                        TerceroBR tercero_br = new TerceroBR(_working_database_par_con, _working_repository);
                        tercero_br.InsertTercero(ect_row, id_empresa.ToString(), TerceroBR.TipoNombreTabla.empresa);
                    }

                    // Even when it was not registered, this row is what the validator receives as
                    // counterparty.
                    contra_parte = ect_row;
                }

                ECAInvoiceValuesDataTable ect_invoce_values_fiscal_data = new ECAInvoiceValuesDataTable();
                ECAInvoiceValuesRow ect_invoice_value_row = ect_invoce_values_fiscal_data.NewECAInvoiceValuesRow();

                ect_invoice_value_row.DOCUMENTGUID = document_guid;
                // Any invoice not recognised as a client invoice is validated as an expense
                // (GASTO), including the case where the company matched neither party.
                InvoiceType invoice_type = client ? InvoiceType.INGRESO : InvoiceType.GASTO;
                // Metadata comes from the document's OCR data; an empty collection is used when
                // there is none.
                SemanticRegionCollection src = LoadVerifactuMetadata(document);

                // Validación de las Regiones semánticas
                ENTIDAD_ECARow r = contra_parte as ENTIDAD_ECARow;

                // The as cast above gives null when the found row is not an ENTIDAD_ECARow, so the
                // validator can receive a null counterparty.
                ValidationResult validationResult = InvoiceECAValidator.Validate(src, ect_invoice_value_row, r, invoice_type);

                // Cargamos los campos fiscales según la validación
                SaveValidationResultInFiscalFields(ect_invoice_value_row, validationResult);
                // Status is derived from the validator's AllRight flag and error count, as mapped
                // in GetFiscalStatusFromValidationResult.
                ect_invoice_value_row.FISCALSTATUS = (int)GetFiscalStatusFromValidationResult(validationResult);

                // Only the document-level table is written here; the counterparty configuration
                // tables are written by the public SaveDocumentFiscalData overloads.
                resultado_ok = SaveDocumentFiscalData(document_guid, ect_invoice_value_row);
            }

            // A separate if rather than else-if; since software_gestion holds one value, at most
            // one of the two blocks runs.
            if (software_gestion == NavegaDocEnums.SoftwareGestion.ALRITRA)
            {
                if (contra_parte == null)
                {
                    // Same creation and conditional registration of a missing counterparty as in
                    // the ECA branch, using the ALRITRA entity row type.
                    Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable apt_table = new Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable();
                    Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ALRITRARow apt_row = apt_table.NewENTIDAD_ALRITRARow();

                    apt_row.NIF = vat_id_contra_parte;
                    apt_row.NOMBRE = name_contra_parte;
                    apt_row.ESCLIENTE = client ? 1 : 0;
                    apt_row.ESPROVEEDOR = provider ? 1 : 0;
                    apt_row.ESTITULAR = 0;

                    if (!string.IsNullOrEmpty(vat_id_contra_parte.Trim()) && !string.IsNullOrEmpty(name_contra_parte.Trim()))
                    {
                        TerceroBR tercero_br = new TerceroBR(_working_database_par_con, _working_repository);
                        tercero_br.InsertTercero(apt_row, id_empresa.ToString(), TerceroBR.TipoNombreTabla.empresa);
                    }

                    contra_parte = apt_row;
                }

                AlritraInvoiceValuesDataTable apt_invoice_values_fiscal_data = new AlritraInvoiceValuesDataTable();
                AlritraInvoiceValuesRow apt_invoice_value_row = apt_invoice_values_fiscal_data.NewAlritraInvoiceValuesRow();

                apt_invoice_value_row.DOCUMENTGUID = document_guid;
                InvoiceType invoice_type = client ? InvoiceType.INGRESO : InvoiceType.GASTO;
                SemanticRegionCollection src = LoadVerifactuMetadata(document);
                // The document's period selects the dossier_operacion record that the ALRITRA
                // validator receives as owner; the owner is null when no record matches.
                string periodo = DocumentWraper.GetPeriod(document);
                DataRow owner_row = SearchOwner(periodo);

                // Validación de las Regiones semánticas
                ENTIDAD_ALRITRARow r = contra_parte as ENTIDAD_ALRITRARow;

                // Unlike the ECA validator, this one also takes the owner row.
                ValidationResult validationResult = InvoiceAlritraValidator.Validate(owner_row, src, apt_invoice_value_row, r, invoice_type);

                // Cargamos los campos fiscales según la validación
                SaveValidationResultInFiscalFields(apt_invoice_value_row, validationResult);
                apt_invoice_value_row.FISCALSTATUS = (int)GetFiscalStatusFromValidationResult(validationResult);

                // FISCALSTATUS was set just above, so the NOT_PROCESSED default inside the save is
                // not used on this path.
                resultado_ok = SaveDocumentFiscalData(document_guid, apt_invoice_value_row);
            }

            return resultado_ok;
        }
        #endregion


        #region Private methods
        #region Fiscal tables
        /// <summary>
        /// Busca el registro del cuaderno de operación correspondiente al periodo
        /// </summary>
        /// <param name="periodo"></param>
        /// <returns></returns>
        private DataRow SearchOwner(string periodo)
        {
            DataTable tabla_relaciones = new DataTable();
            // The period is quoted and escaped, and INFORME is a fixed literal. The query runs on
            // its own connection and consulta's result is ignored, so a failed query and no match
            // both return null.
            string sql = string.Format(@"select * from dossier_operacion where OPERACION = '{0}' and INFORME ='Cuaderno Operacion'", EscapeSqlValue(periodo));

            Neutral_BBDD.Neutral_BBDD nbbdd = new Neutral_BBDD.Neutral_BBDD();
            nbbdd.connectDataBase(_working_database_par_con);
            nbbdd.consulta(sql, tabla_relaciones);
            nbbdd.disconnectDataBase();

            // Only the first matching row is used when several share the period.
            if (tabla_relaciones.Rows.Count > 0)
            {
                return tabla_relaciones.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// Guardamos los campos en el registro de la tabla fiscal de acuerdo a como nos valide el validador
        /// </summary>
        /// <param name="fiscal_row"></param>
        /// <param name="result"></param>
        private void SaveValidationResultInFiscalFields(AlritraInvoiceValuesRow fiscal_row, ValidationResult result)
        {
            // Each suggested value is applied in its own try block, so one bad value is logged and
            // the remaining keys are still processed. Keys not listed in the switch are ignored.
            foreach (string sug_val_key in result.SuggestedValues.Keys)
            {
                try
                {
                    object value = result.SuggestedValues[sug_val_key];

                    switch (sug_val_key)
                    {
                        case "Fecha de Imputación":
                            DateTime outDt = DateTime.MaxValue;
                            // The value must be a string; a failed parse leaves FECHAIMPUTACION as
                            // it was, and DateTime.MaxValue is only the out initialiser. TryParse
                            // uses the current culture.
                            if (DateTime.TryParse((string)value, out outDt))
                                fiscal_row.FECHAIMPUTACION = outDt;
                            break;
                        case "Tipo de Ingreso":
                            // ALRITRA keeps these codes as text, so any value type is accepted
                            // through ToString.
                            fiscal_row.TIPOINGRESO = value.ToString();
                            break;
                        case "Tipo de Gasto":
                            fiscal_row.TIPOGASTO = value.ToString();
                            break;
                        case "Tipo de Operación":
                            fiscal_row.TIPOOPERACION = value.ToString();
                            break;
                        case "Clave de Operación":
                            fiscal_row.CLAVEOPERACION = value.ToString();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    WriteLog(ex);
                }
            }
        }

        /// <summary>
        /// ECA variant with the same per-key handling, but the type, origin, operation and model
        /// fields are integers.
        /// </summary>
        private void SaveValidationResultInFiscalFields(ECAInvoiceValuesRow fiscal_row, ValidationResult result)
        {
            foreach (string sug_val_key in result.SuggestedValues.Keys)
            {
                try
                {
                    object value = result.SuggestedValues[sug_val_key];

                    switch (sug_val_key)
                    {
                        case "Fecha de Imputación":
                            DateTime outDt = DateTime.MaxValue;
                            if (DateTime.TryParse((string)value, out outDt))
                                fiscal_row.FECHAIMPUTACION = outDt;
                            break;
                        case "Tipo de Ingreso":
                            // The (int) unboxing only succeeds when the stored object is a boxed
                            // int; a long, a string or null throws, and the exception is caught
                            // and logged below.
                            fiscal_row.TIPOINGRESO = (int)value;
                            break;
                        case "Tipo de Gasto":
                            fiscal_row.TIPOGASTO = (int)value;
                            break;
                        case "Origen del Gasto":
                            fiscal_row.ORIGENGASTO = (int)value;
                            break;
                        case "Operación Específica":
                            fiscal_row.OPERACIONESPECIFICA = (int)value;
                            break;
                        case "Año Modelo 190":
                            fiscal_row.MODELO190 = (int)value;
                            break;
                        case "Año Modelo 180":
                            fiscal_row.MODELO180 = (int)value;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    WriteLog(ex);
                }
            }
        }

        /// <summary>
        /// Maps a validation result to a fiscal status. AllRight gives SUCCESS whether or not
        /// errors were listed; not AllRight with errors gives FAILED; not AllRight with an empty
        /// error list stays NOT_PROCESSED.
        /// </summary>
        public static FiscalEnums.FiscalStatus GetFiscalStatusFromValidationResult(ValidationResult result)
        {
            FiscalEnums.FiscalStatus fiscal_status = FiscalEnums.FiscalStatus.NOT_PROCESSED;

            if (result.AllRight && result.ErrorList.Count == 0)
            {
                fiscal_status = FiscalEnums.FiscalStatus.SUCCESS;
            }
            else if (result.AllRight && result.ErrorList.Count > 0)
            {
                fiscal_status = FiscalEnums.FiscalStatus.SUCCESS;
            }
            else if (!result.AllRight && result.ErrorList.Count > 0)
            {
                fiscal_status = FiscalEnums.FiscalStatus.FAILED;
            }

            return fiscal_status;
        }

        /// <summary>
        /// Finds the invoice's counterparty in entities and, when there is one, writes the ALRITRA
        /// values to its dossier_operacion record; returns false when no counterparty is found.
        /// </summary>
        private bool SaveDocumentFiscalData(SemanticRegionCollection src, AlritraInvoiceValuesRow fiscal_row, ENTIDAD_ALRITRADataTable entities)
        {
            bool ok = false;

            DataRow contra_parte = SearchContraparte(src, entities);
            if (contra_parte != null)
            {
                // Convert.ToInt32 needs a numeric, non-DBNull ID; SearchContraparte may already
                // have replaced a negative ID by registering the entity.
                int id = Convert.ToInt32(contra_parte[@"ID"]);
                ok = SaveDocumentFiscalData(id, src, fiscal_row, entities);
            }

            return ok;
        }

        /// <summary>
        /// ECA form of the step above, ending in DatoAdminisIvaEmpr.
        /// </summary>
        private bool SaveDocumentFiscalData(SemanticRegionCollection src, ECAInvoiceValuesRow fiscal_row, ENTIDAD_ECADataTable entities)
        {
            bool ok = false;

            DataRow contra_parte = SearchContraparte(src, entities);
            if (contra_parte != null)
            {
                int id = Convert.ToInt32(contra_parte[@"ID"]);
                ok = SaveDocumentFiscalData(id, src, fiscal_row, entities);
            }

            return ok;
        }

        /// <summary>
        /// Picks the counterparty from an entity table that holds the holder row (ESTITULAR = 1)
        /// and returns null when there is no holder. The invoice party is taken first when its VAT
        /// id differs from the holder's; otherwise the receipt party is taken under the same
        /// condition.
        /// </summary>
        private DataRow SearchContraparte(SemanticRegionCollection src, DataTable casting_select)
        {
            DataRow contra_parte = null;

            TerceroBR tercero_br = new TerceroBR(_working_database_par_con, _working_repository);
            DataRow owner = SearchOwner(casting_select);
            if (owner != null)
            {
                // The holder's ID is the key under which a newly found third party is registered.
                string id = owner[@"ID"].ToString();

                string owner_vatid = owner["NIF"].ToString();

                string contra_parte_vatid = string.Empty;
                FieldInfo invpart = src.FindField(SemanticRegionCollection.InvoiceFields.VATIDInvoiceParty);
                // Party VAT ids are upper-cased but not trimmed here, while the holder NIF is
                // compared exactly as stored.
                if (invpart != null && owner_vatid != invpart.Value.ToUpper())
                {
                    contra_parte_vatid = invpart.Value.ToUpper();
                }
                else
                {
                    FieldInfo recpty = src.FindField(SemanticRegionCollection.InvoiceFields.VATIDReceiptParty);
                    if (recpty != null && owner_vatid != recpty.Value.ToUpper())
                    {
                        contra_parte_vatid = recpty.Value.ToUpper();
                    }
                }

                if (!string.IsNullOrEmpty(contra_parte_vatid))
                {
                    // Select uses DataTable filter syntax, and the VAT id is placed between quotes
                    // exactly as read from the metadata.
                    DataRow[] rows = casting_select.Select(string.Format("NIF = '{0}'", contra_parte_vatid));
                    if (rows.Length > 0)
                    {
                        contra_parte = rows[0];

                        int c = Convert.ToInt32(contra_parte[@"ID"]);
                        // A negative ID marks an entity that exists only in memory; it is inserted
                        // through TerceroBR and its ID is read again afterwards.
                        if (c < 0)
                        {
                            tercero_br.InsertTercero(contra_parte, id, TerceroBR.TipoNombreTabla.empresa);
                            c = Convert.ToInt32(contra_parte[@"ID"]);
                        }
                    }
                }
            }

            return contra_parte;
        }

        /// <summary>
        /// Replaces the document's ALRITRA fiscal row by delete-then-insert, so saving twice leaves
        /// a single row. An empty or null GUID writes nothing and returns false. The delete's
        /// result is not checked; the returned flag comes from the insert.
        /// </summary>
        private bool SaveDocumentFiscalData(string document_id, AlritraInvoiceValuesRow fiscal_row)
        {
            bool ok = false;

            if (!string.IsNullOrEmpty(document_id))
            {
                string sql = string.Format("delete from [NVDOC__ALRITRA_FISCAL_VALUES] where DOCUMENTGUID = '{0}'", EscapeSqlValue(document_id));
                _working_database.ejecutaCommando(sql);

                List<object> pars = new List<object>();
                // The insert has no column list, so values bind by position: the order of pars
                // must match both the placeholders and the table's column order. Null fields are
                // sent as DBNull.
                string sql_cmd = @"insert into [NVDOC__ALRITRA_FISCAL_VALUES] values (@pguid,@pfechaimp,@ptipoGASTO,@ptipoING,@ptipoOP,@pclaveOP,@pimpME,@pimpINMUEBLES,@pfiscalstatus)";
                pars.Add(document_id);
                if (!fiscal_row.IsFECHAIMPUTACIONNull())
                {
                    pars.Add(fiscal_row.FECHAIMPUTACION);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsTIPOGASTONull())
                {
                    pars.Add(fiscal_row.TIPOGASTO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsTIPOINGRESONull())
                {
                    pars.Add(fiscal_row.TIPOINGRESO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsTIPOOPERACIONNull())
                {
                    pars.Add(fiscal_row.TIPOOPERACION);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsCLAVEOPERACIONNull())
                {
                    pars.Add(fiscal_row.CLAVEOPERACION);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsIMPORTEMETALICONull())
                {
                    pars.Add(fiscal_row.IMPORTEMETALICO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsIMPORTEINMUEBLESNull())
                {
                    pars.Add(fiscal_row.IMPORTEINMUEBLES);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                // A row without a status is stored as NOT_PROCESSED rather than NULL.
                if (!fiscal_row.IsFISCALSTATUSNull())
                {
                    pars.Add(fiscal_row.FISCALSTATUS);
                }
                else
                {
                    pars.Add((int)FiscalEnums.FiscalStatus.NOT_PROCESSED);
                }

                ok = _working_database.ejecutaCommando(sql_cmd, pars);
            }

            return ok;
        }

        /// <summary>
        /// ECA counterpart of the delete-then-insert above, binding eleven positional values.
        /// </summary>
        private bool SaveDocumentFiscalData(string document_id, ECAInvoiceValuesRow fiscal_row)
        {
            bool ok = false;

            if (!string.IsNullOrEmpty(document_id))
            {
                string sql = string.Format("delete from [NVDOC__ECA_FISCAL_VALUES] where DOCUMENTGUID = '{0}'", EscapeSqlValue(document_id));
                _working_database.ejecutaCommando(sql);

                List<object> pars = new List<object>();
                // Eleven placeholders; the Adds below follow the same order, including
                // ESPAGOENMETALICO before IMPORTEMETALICO.
                string sql_cmd = @"insert into [NVDOC__ECA_FISCAL_VALUES] values (@pguid,@pfechaimp,@ptipoGASTO,@ptipoORIGEN,@ptipoING,@poperacion,@pmodelo190,@pmodelo180,@ppagoMetalico,@pimpMetalico,@pfiscalstatus)";
                pars.Add(document_id);
                if (!fiscal_row.IsFECHAIMPUTACIONNull())
                {
                    pars.Add(fiscal_row.FECHAIMPUTACION);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsTIPOGASTONull())
                {
                    pars.Add(fiscal_row.TIPOGASTO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsORIGENGASTONull())
                {
                    pars.Add(fiscal_row.ORIGENGASTO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsTIPOINGRESONull())
                {
                    pars.Add(fiscal_row.TIPOINGRESO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsOPERACIONESPECIFICANull())
                {
                    pars.Add(fiscal_row.OPERACIONESPECIFICA);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsMODELO190Null())
                {
                    pars.Add(fiscal_row.MODELO190);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsMODELO180Null())
                {
                    pars.Add(fiscal_row.MODELO180);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsESPAGOENMETALICONull())
                {
                    pars.Add(fiscal_row.ESPAGOENMETALICO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsIMPORTEMETALICONull())
                {
                    pars.Add(fiscal_row.IMPORTEMETALICO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsFISCALSTATUSNull())
                {
                    pars.Add(fiscal_row.FISCALSTATUS);
                }
                else
                {
                    pars.Add((int)FiscalEnums.FiscalStatus.NOT_PROCESSED);
                }

                ok = _working_database.ejecutaCommando(sql_cmd, pars);
            }

            return ok;
        }

        /// <summary>
        /// Looks up one entity by VAT id in the ENTIDAD table of a company (empresa) or a fiscal
        /// year (ejercicio). Returns null for an empty identifier, for a back end other than ECA or
        /// ALRITRA, or when no row matches.
        /// </summary>
        private DataRow SearchContraparte(string identificador, TerceroBR.TipoNombreTabla tipo_categoria, int ID_categoria, NavegaDocEnums.SoftwareGestion software_gestion)
        {
            DataRow contra_parte_row = null;

            if (!string.IsNullOrEmpty(identificador))
            {
                string dbname = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"ALRITRA_CONTAMATICA_PRD" : @"ALRITRA_ZAIC_EXTRANET";
                string schema_fdn_db = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"dbo" : @"Cnt";
                string nombreColumnaClave = tipo_categoria == TerceroBR.TipoNombreTabla.ejercicio ? @"CONCE" : @"IdEmp";

                // Buscamos por NIF
                DataTable casting_select = null;
                // The typed table fixes the concrete row type returned, which callers later cast
                // with as.
                if (software_gestion == NavegaDocEnums.SoftwareGestion.ECA)
                {
                    casting_select = new ENTIDAD_ECADataTable();
                }
                else if (software_gestion == NavegaDocEnums.SoftwareGestion.ALRITRA)
                {
                    casting_select = new ENTIDAD_ALRITRADataTable();
                }

                
                if (casting_select != null)
                {
                    string sql = @"SELECT e.NIF,e.NOMBRE,e.ESCLIENTE,e.ESPROVEEDOR,e.ESTITULAR,e.{3} AS 'ID' FROM [{0}].[{1}].[ENTIDAD] e WHERE e.NIF = '{4}' AND e.{3} = {2}";
                    // The VAT id is trimmed, upper-cased and quote-escaped; ID_categoria is an int
                    // and is formatted in directly.
                    sql = string.Format(sql, dbname, schema_fdn_db, ID_categoria, nombreColumnaClave, EscapeSqlValue(NormalizeString(identificador)));
                    Neutral_BBDD.Neutral_BBDD nbbdd = new Neutral_BBDD.Neutral_BBDD();
                    nbbdd.connectDataBase(_working_database_par_con);
                    nbbdd.consulta(sql, casting_select);
                    nbbdd.disconnectDataBase();
                    if (casting_select.Rows.Count > 0)
                    {
                        // Only the first match is returned.
                        contra_parte_row = casting_select.Rows[0];
                    }
                }
            }

            return contra_parte_row;
        }

        /// <summary>
        /// Classifies the invoice from the holder's side: a holder VAT equal to the receipt party
        /// gives GASTO, otherwise one equal to the invoice party gives INGRESO, and anything else
        /// gives NONE, including a table with no holder. Both sides are trimmed and upper-cased, so
        /// " b12 " matches "B12".
        /// </summary>
        private InvoiceType ClientOrProvider(SemanticRegionCollection src, DataTable casting_select)
        {
            InvoiceType tipo = InvoiceType.NONE;

            DataRow owner = SearchOwner(casting_select);
            if (owner != null)
            {
                string owner_vatid = NormalizeString(owner["NIF"].ToString());

                FieldInfo recpty = src.FindField(SemanticRegionCollection.InvoiceFields.VATIDReceiptParty);
                if (recpty != null && owner_vatid == NormalizeString(recpty.Value))
                {
                    tipo = InvoiceType.GASTO;
                }
                else
                {
                    FieldInfo invpty = src.FindField(SemanticRegionCollection.InvoiceFields.VATIDInvoiceParty);
                    if (invpty != null && owner_vatid == NormalizeString(invpty.Value))
                    {
                        tipo = InvoiceType.INGRESO;
                    }
                }
            }

            return tipo;
        }

        /// <summary>
        /// Writes ALRITRA type and key values into the counterparty's dossier_operacion record. It
        /// updates when a record with CONCE = id_cp exists and inserts one otherwise. ok starts as
        /// true, so the method returns true when there is nothing to update.
        /// </summary>
        private bool SaveDocumentFiscalData(int id_cp, SemanticRegionCollection src, AlritraInvoiceValuesRow fiscal_row, ENTIDAD_ALRITRADataTable entities)
        {
            bool ok = true;

            string sql_check = string.Format(@"select count(*) from [ALRITRA_CONTAMATICA_PRD].[dbo].[dossier_operacion] where CONCE = {0}", id_cp);
            // The cast to int relies on count(*) coming back from ejecutaScript as a boxed int.
            int exists = (int)_working_database.ejecutaScript(sql_check);

            // The invoice direction decides whether operation type and key go to the own-invoice
            // (Propia) or third-party-invoice (Ajena) columns; with NONE neither is written.
            InvoiceType type = ClientOrProvider(src, entities);

            string sql_upd_ins_cmd = string.Empty;
            List<object> pars = new List<object>();
            if (exists > 0)
            {
                // Each present field appends ",col = @p" and adds its value, keeping both in the
                // same order. Example: TIPOGASTO and CLAVEOPERACION on an INGRESO invoice give
                // "[TipoGasto] = @ptipoGASTO,[ClaveFactPropia] = @pclaveOP" once Substring(1)
                // drops the leading comma, with pars [TIPOGASTO, CLAVEOPERACION].
                string updates = string.Empty;
                if (!fiscal_row.IsTIPOGASTONull())
                {
                    updates += ",[TipoGasto] = @ptipoGASTO";
                    pars.Add(fiscal_row.TIPOGASTO);
                }
                if (!fiscal_row.IsTIPOINGRESONull())
                {
                    updates += ",[TipoIngreso] = @ptipoING";
                    pars.Add(fiscal_row.TIPOINGRESO);
                }
                if (!fiscal_row.IsTIPOOPERACIONNull())
                {
                    if (type == InvoiceType.INGRESO)
                    {
                        updates += ",[TipoFactPropia] = @ptipoOP";
                        pars.Add(fiscal_row.TIPOOPERACION);
                    }
                    else if (type == InvoiceType.GASTO)
                    {
                        updates += ",[TipoFactAjena] = @ptipoOP";
                        pars.Add(fiscal_row.TIPOOPERACION);
                    }
                }
                if (!fiscal_row.IsCLAVEOPERACIONNull())
                {
                    if (type == InvoiceType.INGRESO)
                    {
                        updates += ",[ClaveFactPropia] = @pclaveOP";
                        pars.Add(fiscal_row.CLAVEOPERACION);
                    }
                    else if (type == InvoiceType.GASTO)
                    {
                        updates += ",[ClaveFactAjena] = @pclaveOP";
                        pars.Add(fiscal_row.CLAVEOPERACION);
                    }
                }

                // With no present field the command stays empty and nothing is executed.
                if (!string.IsNullOrEmpty(updates))
                {
                    sql_upd_ins_cmd = string.Format(@"update [ALRITRA_CONTAMATICA_PRD].[dbo].[dossier_operacion] set {0} where CONCE = {1}", updates.Substring(1), id_cp);
                }
            }
            else
            {
                // A new record receives only the expense and income types; operation type and key
                // are not stored on insert.
                if (!fiscal_row.IsTIPOGASTONull())
                {
                    pars.Add(fiscal_row.TIPOGASTO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                if (!fiscal_row.IsTIPOINGRESONull())
                {
                    pars.Add(fiscal_row.TIPOINGRESO);
                }
                else
                {
                    pars.Add(DBNull.Value);
                }

                // id_cp is an int formatted in directly; the two values bind as parameters in the
                // order they were added.
                sql_upd_ins_cmd = string.Format(@"insert into [ALRITRA_CONTAMATICA_PRD].[dbo].[dossier_operacion] (CONCE,TipoGasto,TipoIngreso) values ({0},@ptipoGASTO,@ptipoING)", id_cp);
            }

            if (!string.IsNullOrEmpty(sql_upd_ins_cmd))
            {
                ok = _working_database.ejecutaCommando(sql_upd_ins_cmd, pars);
            }

            return ok;
        }

        /// <summary>
        /// ECA counterpart: updates or inserts the counterparty's DatoAdminisIvaEmpr record keyed
        /// by IdEmp. The values are integers formatted into the SQL text rather than bound as
        /// parameters. MODELO190, MODELO180 and the cash-payment fields are not written to this
        /// table.
        /// </summary>
        private bool SaveDocumentFiscalData(int id_cp, SemanticRegionCollection src, ECAInvoiceValuesRow fiscal_row, ENTIDAD_ECADataTable entities)
        {
            bool ok = true;

            string sql_check = string.Format(@"select count(*) from [ALRITRA_ZAIC_EXTRANET].[Cnt].[DatoAdminisIvaEmpr] where IdEmp = {0}", id_cp);
            int exists = (int)_working_database.ejecutaScript(sql_check);

            string sql_upd_ins_cmd = string.Empty;
            if (exists > 0)
            {
                
                string updates = string.Empty;
                if (!fiscal_row.IsTIPOGASTONull())
                {
                    // Mapping: TIPOGASTO to IdContIvaGC, ORIGENGASTO to IdContIvaOcr, TIPOINGRESO
                    // to IdContIvaGCU, OPERACIONESPECIFICA to IdContIvaOpere.
                    updates += ",[IdContIvaGC] = " + fiscal_row.TIPOGASTO.ToString() + "";
                }
                if (!fiscal_row.IsORIGENGASTONull())
                {
                    updates += ",[IdContIvaOcr] = " + fiscal_row.ORIGENGASTO.ToString() + "";
                }
                if (!fiscal_row.IsTIPOINGRESONull())
                {
                    updates += ",[IdContIvaGCU] = " + fiscal_row.TIPOINGRESO.ToString() + "";
                }
                if (!fiscal_row.IsOPERACIONESPECIFICANull())
                {
                    updates += ",[IdContIvaOpere] = " + fiscal_row.OPERACIONESPECIFICA.ToString() + "";
                }
                if (!string.IsNullOrEmpty(updates))
                {
                    sql_upd_ins_cmd = string.Format(@"update [ALRITRA_ZAIC_EXTRANET].[Cnt].[DatoAdminisIvaEmpr] set {0} where IdEmp = {1}", updates.Substring(1), id_cp);
                }
            }
            else
            {
                // Missing values become the SQL literal NULL; for example, TIPOGASTO 3 with
                // nothing else for id 42 gives values (42,3,NULL,NULL,NULL).
                string tipo_gasto = fiscal_row.IsTIPOGASTONull() ? "NULL" : fiscal_row.TIPOGASTO.ToString();
                string origen_gasto = fiscal_row.IsORIGENGASTONull() ? "NULL" : fiscal_row.ORIGENGASTO.ToString();
                string tipo_ingreso = fiscal_row.IsTIPOINGRESONull() ? "NULL" : fiscal_row.TIPOINGRESO.ToString();
                string operacion_especifica = fiscal_row.IsOPERACIONESPECIFICANull() ? "NULL" : fiscal_row.OPERACIONESPECIFICA.ToString();
                sql_upd_ins_cmd = string.Format(@"insert into [ALRITRA_ZAIC_EXTRANET].[Cnt].[DatoAdminisIvaEmpr] (IdEmp,IdContIvaGC,IdContIvaOcr,IdContIvaGCU,IdContIvaOpere) values ({0},{1},{2},{3},{4})", id_cp, tipo_gasto, origen_gasto, tipo_ingreso, operacion_especifica);
            }

            if (!string.IsNullOrEmpty(sql_upd_ins_cmd))
            {
                // No parameter list is passed, since all values are already in the text.
                ok = _working_database.ejecutaCommando(sql_upd_ins_cmd);
            }

            return ok;
        }

        /// <summary>
        /// Devuelve la entidad titular de la tabla de entidades
        /// </summary>
        /// <param name="casting_select">ENTIDAD_ALRITRADataTable o ENTIDAD_ECADataTable</param>
        /// <returns></returns>
        private DataRow SearchOwner(DataTable casting_select)
        {
            DataRow owner = null;
            // The table must have an ESTITULAR column or DataTable.Select throws; when several
            // rows are flagged, the first in table order is taken.
            DataRow[] rows = casting_select.Select("ESTITULAR = 1");
            if (rows.Length > 0)
            {
                owner = rows[0];
            }

            return owner;
        }

        private static string NormalizeString(string input)
        {
            // Trims surrounding whitespace and upper-cases with the current culture; null input
            // throws.
            return input.Trim().ToUpper();
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes for use inside a quoted SQL literal, so a'b becomes a''b; null
            // is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region verifact 

        /// <summary>
        /// Builds the semantic-region collection from the OCR element that GetOCRData returns for
        /// argument 1, so callers always receive a loaded collection.
        /// </summary>
        private static SemanticRegionCollection LoadVerifactuMetadata(XElement document)
        {
            SemanticRegionCollection src = new SemanticRegionCollection();
            XElement metadata_xml_ocr = DocumentWraper.GetOCRData(document, 1);

            bool loaded = false;
            if (metadata_xml_ocr != null)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                Utils.Utils.XElementToStream(metadata_xml_ocr, ms);
                // Writing leaves the stream positioned at its end, so it is rewound before Load
                // reads it.
                ms.Seek(0, System.IO.SeekOrigin.Begin);

                if (ms.Length > 0)
                {
                    src.Load(ms);
                    loaded = true;
                }
            }
            // With no OCR element or an empty stream, LoadEmpty is used so that the validators
            // still receive a usable collection.
            if (!loaded)
            {
                src.LoadEmpty();
            }

            return src;
        }

        #endregion
        #endregion
    }
}
