/*
 * Imports an XML export of companies and their accounting periods into the relational store behind
 * Neutral_BBDD and the document repository. DoImport reads the stream into a DataSet, normalises
 * tax IDs, and for each company row resolves its integration instance and then either updates a
 * matched company or inserts a new one. Each period then goes through ImportCompanyData, which
 * inserts or updates the period and, through UpdateCompanyData and EntryStorage, reconciles book
 * accounts, third parties, tax links and format rows. Per-company state shared between these steps
 * is tipoActualizacionTerceros and the tax tables cached by obtenerDatosImpuestos. Events report
 * progress and let the caller decide on regeneration, joining and account conflicts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.DocumentRepository;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Every query goes through the single Neutral_BBDD connection opened in the constructor,
    /// except GetStoredDataToBeRegenerated, which opens its own instance for each read.
    /// </summary>
    public class ImportBR : AsyncInvoker
    {
        public delegate void AnyInformationChangeHandler(AnyInformationEventArgs args);

        public delegate void CompanyImportingChangeHandler(ImportingProgressEventArgs args);

        /// <summary>
        /// A handler returning false cancels the import of a period that already exists. DoImport
        /// then reports that period as not imported with ejercicio_no_actualizado.
        /// </summary>
        public delegate bool CompanyRegenerateDataNeededHandler(string companyCode, string periodYear);

        /// <summary>
        /// A handler returning true makes DoImport reuse the suggested stored company's GUID and id
        /// instead of inserting a new company.
        /// </summary>
        public delegate bool SuggestJoiningCompaniesHandler(SuggestJoiningCompaniesEventArgs args);

        /// <summary>
        /// The returned conflict decides whether the imported account overwrites the stored one or
        /// the stored one is moved to a new code.
        /// </summary>
        public delegate BookAccountConflict BookAccountRenumerationNeededHandler(ConflictResolutionEventArgs args);

        public delegate void EndingImportingReportHandler(EndingImportingReportEventArgs args);

        /// <summary>
        /// UpdateBookAccounts reads useExternalBookAccount and newBookAccountCode. When
        /// useExternalBookAccount is true, the imported row updates the stored account in place.
        /// Otherwise the stored account is renamed to newBookAccountCode and the imported row is
        /// inserted under the original code.
        /// </summary>
        public struct BookAccountConflict
        {
            public bool useExternalBookAccount;
            public string oldBookAccountCode;
            public string newBookAccountCode;
        }

        /// <summary>
        /// Kept so that GetStoredDataToBeRegenerated can open extra connections and so that
        /// AccountingExpertBR and TerceroBR instances can be built with the same settings.
        /// </summary>
        private ParametrosConexion connectionParams;

        /// <summary>
        /// Estructura que indica, si un tercero es cliente, proveedor o desconocido.
        /// </summary>        
        public enum EntityType
        {
            cliente,
            proveedor,
            desconocido
        }

        /// <summary>
        /// Indica si los terceros se actualizan por empresa o por ejercicio.
        /// </summary>        
        public enum TipoActualizacionTerceros
        {
            tercero_por_empresa,
            tercero_por_ejercicio
        }

        /// <summary>
        /// Enumerado que realiza el seguimiento de cuando una fila de una tabla no se encuentra sincronizada, porque ha sido creada o modificada.
        /// </summary>
        public enum EstadoRegistro
        {
            /// <summary>
            /// The numeric values are what reaches the database. MarkBookAccountsSynchronized
            /// passes 1, and the removal pass in UpdateBookAccounts compares the stored state text
            /// against the text of created, "5", to spare renumbered accounts.
            /// </summary>
            synchronized = 1,
            added = 2,
            modified = 3,
            deleted = 4,
            created = 5
        }

        public enum TipoResultado
        {
            nif_inexistente = 0,
            ejercicio_no_actualizado,
            todo_ok
        }

        /// <summary>
        /// Añadida marks an inserted period, or a new company with no periods. Actualizada marks a
        /// period matched to a stored one and updated, and Cancelada marks a refused company or
        /// period. Ninguna is only the starting value inside ImportCompanyData.
        /// </summary>
        public enum OperationType
        {
            Añadida = 0,
            Actualizada,
            Ninguna,
            Cancelada
        }

        /// <summary>
        /// One entry is added per period processed or refused. For a company refused for lacking a
        /// tax ID, a single entry carries all its period codes joined into Periods.
        /// </summary>
        public struct CompanyReport
        {
            public string companyName;
            public string Periods;
            public TipoResultado resultType;
            public OperationType operationType;
        }

        /// <summary>
        /// Returned by DoImport; the same two lists are also handed to ImportingReportReady
        /// handlers before the return.
        /// </summary>
        public struct CompaniesPeriodsReport
        {
            public List<CompanyReport> companiesImported;
            public List<CompanyReport> companiesNotImported;
        }

        /// <summary>
        /// UpdateInstanceFromCompany signals "no match" with an empty guid and id 0.
        /// </summary>
        public struct GUID_ID
        {
            public string guid;
            public int id;
        }

        /// <summary>
        /// BuildInstanceParameters appends each field_value after its three fixed parameters, in
        /// list order.
        /// </summary>
        public struct DuplaInstancia
        {
            public string field_name;
            public object field_value;
        }

        public struct PeriodEff2
        {
            /// <summary>
            /// Guid del periodo
            /// </summary>
            public string guidPeriod;
            /// <summary>
            /// Lista de guideff2 que están relacionados con el periodo
            /// </summary>
            public List<string> guideff2List;
        }

        public event EventHandler CompanyImported;
        public event EventHandler NewInstance;
        /// <summary>
        /// With no handler attached, DoImport reports every period that already exists as not
        /// imported instead of re-importing it.
        /// </summary>
        public event CompanyRegenerateDataNeededHandler CompanyRegenerateDataNeeded;
        public event CompanyImportingChangeHandler ImportingStateChange;

        public event AnyInformationChangeHandler AnyInformationChange;
        public event BookAccountRenumerationNeededHandler BookAccountRenumerationNeeded;

        public event EndingImportingReportHandler ImportingReportReady;
        /// <summary>
        /// Raised only when the company has no unique stored match and a stored company of the same
        /// instance has the same tax ID. Only the first such company is offered.
        /// </summary>
        public event SuggestJoiningCompaniesHandler SuggestJoiningCompanies;

        /// <summary>
        /// Filled by obtenerDatosImpuestos with a company id and replayed per period by
        /// UpdatePendingTaxRecords. Both start empty, so replaying before any load does nothing.
        /// </summary>
        private DataTable tablaPendientes = new DataTable();
        private DataTable tablaImpuestos = new DataTable();
        /// <summary>
        /// Holds every code handed out by ProposeNextAccountCode for the lifetime of this instance.
        /// Two conflicts in one run therefore never receive the same new code, even before either
        /// is stored.
        /// </summary>
        private List<string> bookAccountsRenumerated = new List<string>();
        private Neutral_BBDD.Neutral_BBDD Neutral_BBDD;
        private RepositoryHelper repositorio;

        /// <summary>
        /// Set at the start of each company iteration in DoImport. ImportCompanyData,
        /// UpdateCompanyData, EntryStorage and DeleteThirdParties read it, so it must be set before
        /// any period of that company is processed.
        /// </summary>
        private TipoActualizacionTerceros tipoActualizacionTerceros;

        /// <summary>
        /// The connection is opened here, so a failure to connect surfaces from the constructor.
        /// The repository helper serves document queries and updates and is passed on to the helper
        /// business-rule classes.
        /// </summary>
        public ImportBR(ParametrosConexion connection_params, RepositoryHelper workingRepository)
        {

            connectionParams = connection_params;

            Neutral_BBDD = new Neutral_BBDD.Neutral_BBDD();
            Neutral_BBDD.connectDataBase(connection_params);

            repositorio = workingRepository;
        }

        /// <summary>
        /// Raises CompanyImported with this instance as sender; does nothing when no handler is
        /// attached.
        /// </summary>
        public void OnCompanyImported(
            EventArgs e)
        {
            if (CompanyImported != null)
            {
                CompanyImported(this, e);
            }
        }

        /// <summary>
        /// Raises NewInstance with this instance as sender; does nothing when no handler is
        /// attached.
        /// </summary>
        public void OnNewInstance(
            EventArgs e)
        {
            if (NewInstance != null)
            {
                NewInstance(this, e);
            }
        }

        /// <summary>
        /// Processes every company row of the export and returns lists of imported and refused
        /// periods. A company without a tax ID is refused as a whole. A company matched to exactly
        /// one stored company is updated and its periods are imported or, if already stored,
        /// regenerated on request. Otherwise a new or joined company receives all its periods as
        /// fresh inserts.
        /// </summary>
        public CompaniesPeriodsReport DoImport(Stream ImportedData, ContamaticaUserProfileOptions user_profile, string idSWG)
        {
            bool bSuccess = true;

            List<CompanyReport> lcompaniesImported = new List<CompanyReport>();
            List<CompanyReport> lcompaniesNotImported = new List<CompanyReport>();

            // A stream that cannot seek is read from its current position rather than from the
            // start.
            if (ImportedData.CanSeek)
            {
                ImportedData.Seek(0, SeekOrigin.Begin);
            }

            MaestroContable fich = new MaestroContable();

            DataSet ds = new DataSet();

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // With DTD processing prohibited, an input containing a DTD makes ReadXml throw. With
            // no resolver, no external resources are fetched while reading.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;

            // ReadXml infers the tables from the XML, so optional tables may be absent. That is
            // why later lookups test Contains or null before use.
            ds.ReadXml(XmlReader.Create(ImportedData, readerSettings));

            // Tax IDs are normalised before any comparison, so later matching by tax ID sees the
            // same form on both sides.
            MarcarComoCarterasEnNavegadoc(ds);

            int empresa_actual = 0;

            int ejercicio_actual = 0;

            // The company and period tables must exist in the input; both counts dereference them
            // directly. They feed the overall totals in the progress events.
            int num_empresas_importadas = ds.Tables[g.ap(-65743732)].Rows.Count;

            int num_ejercicios_importados = ds.Tables[g.ap(-65743718)].Rows.Count;

            string nombreEmpresa = string.Empty;

            string periodo = string.Empty;

            int num_ejercicios_empresa_actual = 0;

            int num_ejercicios_actuales = 0;

            DataTable dtCompanies = new DataTable();
            DataTable dtPeriods = new DataTable();

            AnyInformationEventArgs aieargs;
            aieargs = new AnyInformationEventArgs(g.ap(-65743721));
            if (AnyInformationChange != null)
            {
                AnyInformationChange(aieargs);
            }

            // ejercicio_actual keeps counting across all companies for overall progress, while
            // num_ejercicios_actuales restarts for each company.
            foreach (DataRow dr in ds.Tables[g.ap(-65743732)].Rows)
            {

                #region carga bd

                // GetGUIDAndIdFromPeriod replaces both references with freshly queried tables, so
                // after this call they hold the stored companies and periods of this company's
                // integration instance.
                dtCompanies.Clear();
                dtPeriods.Clear();

                GetGUIDAndIdFromPeriod(dr, ref dtCompanies, ref dtPeriods, idSWG);

                #endregion

                GUID_ID id_empresa = new GUID_ID();

                DataTable emp = new DataTable();

                // Reset for each company, so a previous company's missing tax ID does not skip
                // later ones.
                bSuccess = true;

                empresa_actual++;

                nombreEmpresa = dr[g.ap(-65743807)].ToString().Trim();

                string nif_empresa = dr[g.ap(-65743778)].ToString().Trim();

                // Read from the company row each time; it decides where third parties are stored
                // and whether company-level tax data is cached.
                tipoActualizacionTerceros = getActualizacionTerceros(dr);

                if (string.IsNullOrEmpty(nif_empresa))
                {
                    // The company code column must hold an integer here, because Convert.ToInt32
                    // throws otherwise. All of the company's periods are reported together as
                    // cancelled.
                    CargarSugerenciasCompany(lcompaniesNotImported, nombreEmpresa, TipoResultado.nif_inexistente, OperationType.Cancelada, Convert.ToInt32(dr[g.ap(-65743768)]), ds.Tables[g.ap(-65743718)]);
                    bSuccess = false;
                }

                if (bSuccess)
                {

                    // The call returns true only when exactly one stored company matches. In that
                    // case emp receives the rows of GetOldIdBookAccounts, which ImportCompanyData
                    // later searches for each period's stored code.
                    if (UpdateInstanceFromCompany(dtCompanies, dr, ref emp, out id_empresa))
                    {
                        string cod_empresa = dr[g.ap(-65743751)].ToString();

                        // Selects this company's periods by concatenating its code into a filter
                        // expression for the period table.
                        DataRow[] ejercicio_empresa = ds.Tables[g.ap(-65743718)].Select(g.ap(-65743862) + cod_empresa + g.ap(-65743841));

                        num_ejercicios_empresa_actual = ejercicio_empresa.Length;

                        num_ejercicios_actuales = 0;

                        if (tipoActualizacionTerceros == TipoActualizacionTerceros.tercero_por_empresa)
                        {
                            // Tax data is cached before any period runs, because
                            // UpdatePendingTaxRecords replays it for each period of the company.
                            obtenerDatosImpuestos(id_empresa.id);
                        }

                        // The stored company's attributes are overwritten from the imported row
                        // before its periods are processed.
                        UpdateCompany(dr);

                        foreach (DataRow ejercicio in ejercicio_empresa)
                        {
                            // HasToImport is true when the period code already exists among the
                            // stored periods in dtPeriods. Such a period needs the caller's
                            // confirmation, and a confirmed one is imported with updatePeriod
                            // true, which later regenerates its entries.
                            if (HasToImport(ejercicio, dtPeriods))
                            {
                                string periodo_ejercicio = ejercicio[g.ap(-65743849)].ToString();

                                if (CompanyRegenerateDataNeeded != null)
                                {
                                    if (!CompanyRegenerateDataNeeded(nombreEmpresa, periodo_ejercicio))
                                    {
                                        CargarSugerenciasCompany(lcompaniesNotImported, nombreEmpresa, TipoResultado.ejercicio_no_actualizado, OperationType.Cancelada, ejercicio);
                                    }
                                    else
                                    {
                                        ImportCompanyData(ejercicio, ref ejercicio_actual, ref num_ejercicios_actuales, emp, empresa_actual, num_empresas_importadas, nombreEmpresa, num_ejercicios_importados, num_ejercicios_empresa_actual, id_empresa, ds, updatePeriod: true, lcompanyReport: lcompaniesImported, companyRow: dr, user_profile: user_profile);
                                    }
                                }
                                else
                                {
                                    CargarSugerenciasCompany(lcompaniesNotImported, nombreEmpresa, TipoResultado.ejercicio_no_actualizado, OperationType.Cancelada, ejercicio);
                                }
                            }
                            else
                            {
                                // A period not yet stored is imported without regeneration.
                                ImportCompanyData(ejercicio, ref ejercicio_actual, ref num_ejercicios_actuales, emp, empresa_actual, num_empresas_importadas, nombreEmpresa, num_ejercicios_importados, num_ejercicios_empresa_actual, id_empresa, ds, updatePeriod: false, lcompanyReport: lcompaniesImported, companyRow: dr, user_profile: user_profile);
                            }
                        }
                    }
                    else
                    {
                        GUID_ID idempresa_anterior = new GUID_ID();
                        bool createCompanyWithGUID = true;

                        // No unique stored company matched, so stored companies with the same tax
                        // ID are looked up as candidates for joining.
                        DataRow[] sugerencias = dtCompanies.Select(string.Format(g.ap(-65743838), nif_empresa));
                        if (sugerencias.Length > 0)
                        {
                            SuggestJoiningCompaniesEventArgs e;
                            e = new SuggestJoiningCompaniesEventArgs(sugerencias[0], dr);
                            if (SuggestJoiningCompanies != null && SuggestJoiningCompanies(e) == true)
                            {
                                createCompanyWithGUID = false;
                                idempresa_anterior.guid = sugerencias[0][g.ap(-65743820)].ToString().Trim();
                                idempresa_anterior.id = Convert.ToInt32(sugerencias[0][g.ap(-65743418)]);
                            }
                        }

                        if (createCompanyWithGUID == true)
                        {
                            // Inserts a new company and returns its GUID and id for the periods
                            // below.
                            idempresa_anterior = InsertCompany(dr, dr[g.ap(-65743402)].ToString());

                            #region actualizar codigos integracion

                            // When the row's integration code column is blank, it is filled with
                            // the new company's GUID. companyExists and periodsExists compare this
                            // same column.
                            if (string.IsNullOrEmpty(dr[g.ap(-65743363)].ToString().Trim()))
                            {
                                dr[g.ap(-65743363)] = idempresa_anterior.guid;
                            }

                            // In per-company mode the company owner is added as a third party of
                            // the new company, and the tax cache is reloaded for its id.
                            if (tipoActualizacionTerceros == TipoActualizacionTerceros.tercero_por_empresa)
                            {
                                AddCompanyOwnerThirdParty(idempresa_anterior.id, dr);
                                obtenerDatosImpuestos(idempresa_anterior.id);
                            }
                        
                            #endregion
                        }

                        string codigo_empresa_anterior = dr[g.ap(-65743768)].ToString();

                        if (ImportingStateChange != null)
                        {
                            ImportingStateChange(new ImportingProgressEventArgs(empresa_actual, num_empresas_importadas, nombreEmpresa, periodo, ejercicio_actual, num_ejercicios_importados, num_ejercicios_actuales, num_ejercicios_empresa_actual));
                        }

                        // Periods are selected here by the company code column also used for the
                        // nif_inexistente report, which is a different column from the one used in
                        // the matched branch.
                        DataRow[] ejercicio_empresa = ds.Tables[g.ap(-65743718)].Select(g.ap(-65743862) + codigo_empresa_anterior + g.ap(-65743370));

                        num_ejercicios_empresa_actual = ejercicio_empresa.Length;

                        num_ejercicios_actuales = 0;

                        #region inserta ejercicios

                        // A company with no periods is still reported as added, with an empty
                        // period.
                        if (ejercicio_empresa.Length > 0)
                        {
                            foreach (DataRow ejercicio in ejercicio_empresa)
                            {
                                // emp is still the empty table created above, because the matching
                                // step did not fill it. ImportCompanyData therefore finds no
                                // stored code, and every period is inserted.
                                ImportCompanyData(ejercicio, ref ejercicio_actual, ref num_ejercicios_actuales, emp, empresa_actual, num_empresas_importadas, nombreEmpresa, num_ejercicios_importados, num_ejercicios_empresa_actual, idempresa_anterior, ds, updatePeriod: false, lcompanyReport: lcompaniesImported, companyRow: dr, user_profile: user_profile);
                            }
                        }
                        else
                        {
                            CargarSugerenciasCompany(lcompaniesImported, nombreEmpresa, TipoResultado.todo_ok, OperationType.Añadida, null);
                        }

                        #endregion
                    }

                } // hay nif
            } // companys in swg

            // The report event fires once, after all companies, with the same lists the method
            // returns.
            if (ImportingReportReady != null)
            {
                ImportingReportReady(new EndingImportingReportEventArgs(g.ap(-65743459), lcompaniesImported, lcompaniesNotImported));
            }

            dtCompanies.Dispose();
            dtPeriods.Dispose();

            ds.Dispose();

            return new CompaniesPeriodsReport() { companiesImported = lcompaniesImported, companiesNotImported = lcompaniesNotImported };
        }


        /// <summary>
        /// The instance GUID is placed into the query text with string.Format. A fresh table is
        /// returned on every call.
        /// </summary>
        public DataTable getCompanies(string guidInstanceSWG)
        {
            DataTable dtCompanies;
            dtCompanies = new DataTable();

            string consulta;
            consulta = string.Format(g.ap(-65743454), guidInstanceSWG);

            Neutral_BBDD.consulta(consulta, dtCompanies);

            return dtCompanies;
        }

        public DataTable getPeriods(string guidInstanceSWG)
        {
            DataTable dtPeriods = new DataTable();

            string consulta;
            consulta = string.Format(g.ap(-65743147), guidInstanceSWG);

            Neutral_BBDD.consulta(consulta, dtPeriods);

            return dtPeriods;
        }

        /// <summary>
        /// Clears both tables, then loads the companies of the instance. The periods query is built
        /// from a fixed prefix, one fragment per company containing its GUID, and a fixed suffix.
        /// With no companies only the prefix and suffix remain. The method returns true in every
        /// case.
        /// </summary>
        public bool getCompanyPeriodFromNavegadoc(string swgID, DataTable companies, DataTable periods)
        {
            companies.Clear();
            periods.Clear();

            Neutral_BBDD.consulta(g.ap(-65743334) + swgID + g.ap(-65743841), companies);

            string where_companies = g.ap(-65744730);
            foreach (DataRow row in companies.Rows)
            {
                where_companies = where_companies + g.ap(-65744719) + row[g.ap(-65743820)].ToString() + g.ap(-65743841);
            }

            where_companies += g.ap(-65744822);

            Neutral_BBDD.consulta(g.ap(-65744830) + where_companies, periods);

            return true;

        }

        /// <summary>
        /// Returns the GUID of the first stored company whose code equals the new company's
        /// integration code. When a stored company does not match, the new company's periods are
        /// checked against the stored periods, and the company column of the first stored period
        /// with the same code is returned. This period check does not depend on which stored
        /// company is being visited. An empty string means no match, including for an empty stored
        /// list.
        /// </summary>
        public static string companyExists(DataTable companiesNavegadoc, DataRow newCompany, DataView periodsInNewCompany, DataTable periodsInNavegadoc)
        {
            foreach (DataRow oldCompany in companiesNavegadoc.Rows)
            {
                if (newCompany[g.ap(-65743363)].ToString().Trim() == oldCompany[g.ap(-65744612)].ToString().Trim())
                {
                    return oldCompany[g.ap(-65743820)].ToString().Trim();
                }
                else
                {
                    foreach (DataRowView periodRow in periodsInNewCompany)
                    {
                        String periodCode = periodRow[g.ap(-65744598)].ToString();
                        DataRow[] rowsFounded = periodsInNavegadoc.Select(string.Format(g.ap(-65744584), periodCode));
                        if (rowsFounded.Length > 0)
                        {
                            return rowsFounded[0][g.ap(-65744178)].ToString();
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Linear scan comparing trimmed codes; returns true on the first equal pair and false for
        /// an empty table.
        /// </summary>
        public static bool periodsExists(DataTable periodsNavegadoc, DataRow newPeriod)
        {
            foreach (DataRow period in periodsNavegadoc.Rows)
            {
                if (newPeriod[g.ap(-65743363)].ToString().Trim() == period[g.ap(-65744612)].ToString().Trim())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The old row supplies the code to replace and the new row supplies both the replacement
        /// code and the tax ID used for the tax-ID-keyed step in UpdateBookAccountWithCodeChanged.
        /// </summary>
        public bool RenumerateAndUpdateBookAccountsChangedInExportProcess(DataRow oldBookAccount, DataRow newBookAccount, string idEjercicio)
        {
            string cod_cuenta_temp = oldBookAccount[g.ap(-65744176)].ToString().Trim();
            string cod_cuenta_real = newBookAccount[g.ap(-65744176)].ToString().Trim();
            string nif = newBookAccount[g.ap(-65743778)].ToString().Trim();


            return UpdateBookAccountWithCodeChanged(cod_cuenta_temp, cod_cuenta_real, nif, idEjercicio);
        }

        public bool UpdateBookAccount(DataRow cuenta, string idEjercicio, EstadoRegistro estadoRegistro)
        {
            // Maps this class's state enum to AccountingExpertBR's by name before delegating.
            return AccountingExpertBR.UpdateBookAccount(cuenta, idEjercicio, turnIntoAccountingEstadoRegistro(estadoRegistro), Neutral_BBDD);
        }

        /// <summary>
        /// Returns false when the insert fails. Otherwise it returns the result of linking the
        /// account code to the row's tax ID, a link that is only created if absent. A row without a
        /// tax ID is inserted with no link and returns true.
        /// </summary>
        public bool InsertBookAccountFromExported(DataRow cuenta, string idEjercicio, EstadoRegistro estadoRegistro)
        {
            bool success = true;

            if (InsertBookAccount(cuenta, idEjercicio, estadoRegistro))
            {
                if (!string.IsNullOrEmpty(cuenta[g.ap(-65743778)].ToString()))
                {
                    success = UpdateTerceroPgcWithCodeChanged(cuenta[g.ap(-65744176)].ToString(), cuenta[g.ap(-65743778)].ToString(), idEjercicio);
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Código que se encarga de proponer una nueva cuenta contable tras detectarse un conflicto entre dos cuentas
        /// </summary>
        /// <param name="conflictedBookAccountCode">Cuenta que está generando el conflicto</param>
        /// <param name="cuentasInExternalSoft">Cuentas existentes en el software externo</param>
        /// <param name="cuentasInNavegadoc">Cuentas existentes en Navegadoc</param>       
        /// <returns>La nueva cuenta contable</returns>
        public string ProposeNextAccountCode(string conflictedBookAccountCode, DataView cuentasInExternalSoft, DataTable cuentasInNavegadoc)
        {

            string nextBookAccountCode = string.Empty;

            DataTable cuentasInExternalSoftTable = cuentasInExternalSoft.ToTable();

            bool finished = false;

            string resultCode = string.Empty;

            string primeras_cuatro = string.Empty;

            resultCode = conflictedBookAccountCode.Substring(0, 4);

            // The search starts from the conflicted code incremented once. The code must be at
            // least four characters long, because autoincCodeString keeps the first four
            // characters as they are.
            resultCode = autoincCodeString(conflictedBookAccountCode);

            // Worked example: with conflicted code "43001234" and stored "43001235", the first
            // candidate "43001235" is taken and is incremented to "43001236". If "43001236" is
            // free in both tables and not yet handed out, it is recorded and returned.
            do
            {
                DataRow[] duplicitiesInExternalSoft = cuentasInExternalSoftTable.Select(string.Format(g.ap(-65744147), resultCode));
                DataRow[] duplicitiesInNavegadoc = cuentasInNavegadoc.Select(string.Format(g.ap(-65744147), resultCode));

                if (duplicitiesInNavegadoc.Length > 0 || duplicitiesInExternalSoft.Length > 0)
                {
                    resultCode = autoincCodeString(resultCode);
                }
                else if (!bookAccountsRenumerated.Contains(resultCode))
                {
                    bookAccountsRenumerated.Add(resultCode);
                    finished = true;
                }
                else
                {
                    resultCode = autoincCodeString(resultCode);
                }

            } while (!finished);

            return resultCode;

        }

        /// <summary>
        /// Normaliza los NIF de las tablas importadas.
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        private static bool MarcarComoCarterasEnNavegadoc(DataSet ds)
        {
            bool bsuccess = false;

            DataTable CMT_SUBCTATable = ds.Tables[g.ap(-65744142)];

            DataTable TerceroCuentasTable = ds.Tables[g.ap(-65744256)];

            DataTable CMT_SUBCTA_SUBCTATable = ds.Tables[g.ap(-65744238)];

            DataTable CMT_SUBCTA_ENTIDADTable = ds.Tables[g.ap(-65744224)];

            DataTable CMT_SUBCTAIMPUESTOTable = ds.Tables[g.ap(-65744195)];

            if (CMT_SUBCTATable != null)
            {
                foreach (DataRow r in CMT_SUBCTATable.Rows)
                {
                    // The as-cast turns a non-string cell such as DBNull into null before
                    // normalising.
                    r[g.ap(-65743778)] = NormalizeNIF(r[g.ap(-65743778)] as string);
                }
            }


            if (TerceroCuentasTable != null)
            {
                foreach (DataRow r in TerceroCuentasTable.Rows)
                {
                    r[g.ap(-65743778)] = NormalizeNIF(r[g.ap(-65743778)] as string);
                }
            }


            if (CMT_SUBCTA_SUBCTATable != null)
            {
                foreach (DataRow r in CMT_SUBCTA_SUBCTATable.Rows)
                {
                    r[g.ap(-65743778)] = NormalizeNIF(r[g.ap(-65743778)] as string);
                }
            }


            if (CMT_SUBCTA_ENTIDADTable != null)
            {
                foreach (DataRow r in CMT_SUBCTA_ENTIDADTable.Rows)
                {
                    r[g.ap(-65743778)] = NormalizeNIF(r[g.ap(-65743778)] as string);
                }
            }


            if (CMT_SUBCTAIMPUESTOTable != null)
            {
                foreach (DataRow r in CMT_SUBCTAIMPUESTOTable.Rows)
                {
                    r[g.ap(-65744318)] = NormalizeNIF(r[g.ap(-65744318)] as string);
                }
            }



            return bsuccess;
        }

        /// <summary>
        /// Called with a company id from DoImport and EntryStorage. Both cached tables are
        /// replaced, not appended to, so each load reflects only that id.
        /// </summary>
        private void obtenerDatosImpuestos(int idPeriod)
        {
            tablaPendientes = new DataTable();
            tablaImpuestos = new DataTable();

            Neutral_BBDD.consulta(g.ap(-65744298) + idPeriod.ToString(), tablaPendientes);
            Neutral_BBDD.consulta(g.ap(-65744345) + idPeriod.ToString(), tablaImpuestos);
        }

        #region metodos para codigos integracion
        /// <summary>
        /// When the column is absent, or holds the one fixed value tested here, third parties are
        /// kept per company. Any other value in the column selects per-period storage.
        /// </summary>
        private static TipoActualizacionTerceros getActualizacionTerceros(DataRow company)
        {
            if (company.Table.Columns.Contains(g.ap(-65743892)))
            {
                string actualizar = company[g.ap(-65743892)].ToString();
                if (actualizar == g.ap(-65743874))
                {
                    return TipoActualizacionTerceros.tercero_por_empresa;
                }
                else
                {
                    return TipoActualizacionTerceros.tercero_por_ejercicio;
                }
            }
            else
            {
                return TipoActualizacionTerceros.tercero_por_empresa;
            }
        }

        private bool ImportCompanyData(DataRow period_row, ref int num_ejercicio, ref int num_ejercicio_empresa, DataTable parsed_company_periods, int num_empresa, int total_empresa, string company_name, int total_ejercicio, int total_ejercicio_por_empresa, GUID_ID id_empresa, DataSet companyImportedData, bool updatePeriod, List<CompanyReport> lcompanyReport, DataRow companyRow, ContamaticaUserProfileOptions user_profile)
        {

            bool svalue = true;

            string periodo = period_row[g.ap(-65743849)].ToString();

            // Both counters are passed by ref, so the caller's overall and per-company progress
            // advance with each period.
            num_ejercicio++;

            num_ejercicio_empresa++;

            GUID_ID id_ejercicio;

            ImportBR.OperationType operationType = ImportBR.OperationType.Ninguna;

            string cod_empresa_anterior_ejercicio = GetCompanyOldCodeFromImportationData(parsed_company_periods, period_row);

            //si no encuentra empresa a la que asociar el ejercicio, crea uno nuevo asociado a la empresa
            if (string.IsNullOrEmpty(cod_empresa_anterior_ejercicio))
            {
                // The stored code is empty on this path, so InsertPeriod receives an empty
                // previous code.
                id_ejercicio = InsertPeriod(period_row, companyRow[g.ap(-65743402)].ToString(), id_empresa.guid, id_empresa.id, cod_empresa_anterior_ejercicio);
                //actualizamos el código de empresa
                if (string.IsNullOrEmpty(period_row[g.ap(-65743363)].ToString().Trim()))
                {
                    period_row[g.ap(-65743363)] = id_ejercicio.guid;
                }

                operationType = ImportBR.OperationType.Añadida;
            }
            else
            {
                // The stored code found in the matching step identifies the stored period, and the
                // overwrite option from the imported data is applied.
                id_ejercicio = UpdatePeriod(period_row, cod_empresa_anterior_ejercicio, companyImportedData);
                operationType = ImportBR.OperationType.Actualizada;
            }

            string cod_Impuesto_ejercicio = string.Empty;
            string cod_integracion_ejercicio = string.Empty;

            if (period_row.Table.Columns.Contains(g.ap(-65743988)))
            {
                cod_Impuesto_ejercicio = period_row[g.ap(-65743988)].ToString();
            }

            if (companyRow.Table.Columns.Contains(g.ap(-65743751)))
            {
                cod_integracion_ejercicio = companyRow[g.ap(-65743751)].ToString();
            }

            if (ImportingStateChange != null)
            {
                ImportingStateChange(new ImportingProgressEventArgs(num_empresa, total_empresa, company_name, periodo, num_ejercicio, total_ejercicio, num_ejercicio_empresa, total_ejercicio_por_empresa));
            }

            // When the imported data has this table, the full reconciliation runs. Note the
            // argument order: the period's tax code goes in as UpdateCompanyData's ejercicio, and
            // the company's integration code as its guidPeriod.
            if (companyImportedData.Tables.Contains(g.ap(-65743972)) && companyImportedData.Tables[g.ap(-65743972)] != null)
            {
                svalue = UpdateCompanyData(companyImportedData, cod_Impuesto_ejercicio, id_empresa.id, id_ejercicio.id, cod_integracion_ejercicio, companyRow);
            }
            else if (tipoActualizacionTerceros == TipoActualizacionTerceros.tercero_por_empresa)
            {
                // Without that table, per-company mode only replays the cached tax records onto
                // the period, and per-period mode only adds the owner as a third party of the
                // period.
                UpdatePendingTaxRecords(id_ejercicio.id);
            }
            else
            {
                AddOwnerToPeriod(companyRow, id_ejercicio.id);
            }

            // Only periods that already existed and were confirmed by CompanyRegenerateDataNeeded
            // get their entries regenerated.
            if (updatePeriod)
            {
                DeletePeriodDataToImport(id_ejercicio.id, user_profile);
            }

            CargarSugerenciasCompany(lcompanyReport, company_name, svalue ? TipoResultado.todo_ok : TipoResultado.ejercicio_no_actualizado, operationType, period_row);

            return svalue;

        }
        #endregion

        /// <summary>
        /// Obtiene las facturas pendientes del ejercicio y regenera sus asientos
        /// </summary>
        /// <returns></returns>
        private bool DeletePeriodDataToImport(int idPeriod, ContamaticaUserProfileOptions user_profile)
        {

            List<string> lguideff2 = new List<string>();

            DataTable data = new DataTable();

            Neutral_BBDD.consulta(g.ap(-65743954) + idPeriod.ToString(), data);

            string guid;
            foreach (DataRow item in data.Rows)
            {
                guid = item[g.ap(-65744026)].ToString();
                lguideff2.Add(guid);
            }

            data.Dispose();

            return DoEntriesRegeneration(lguideff2, idPeriod, user_profile);

        }

        /// <summary>
        /// Builds an invoice context from the stored data of the period, then regenerates entries
        /// for each listed repository document. Only documents in status eff2_waiting_ok are
        /// processed. A failed insert is retried through generateSOSEntry. The return value is that
        /// of the last document processed, and stays false when no document qualifies.
        /// </summary>
        public bool DoEntriesRegeneration(List<string> guidEff2List, int idPeriod, ContamaticaUserProfileOptions user_profile)
        {
            bool bsuccess = false;

            InvoiceContextData ctx = new InvoiceContextData();

            GetStoredDataToBeRegenerated(idPeriod, ctx);

            MemoryStream ms_ctx = new MemoryStream();

            ctx.WriteXml(ms_ctx);

            ms_ctx.Seek(0, SeekOrigin.Begin);

            AccountingExpertBR accBR = new AccountingExpertBR(connectionParams, repositorio);

            foreach (string eff2 in guidEff2List)
            {
                XElement info = null;

                // A GUID the repository cannot return is skipped instead of aborting the whole
                // regeneration.
                try
                {
                    info = repositorio.Query(eff2);
                }
                catch
                { //bloque creado para cuando en bbdd existe una invoice pero en fichero no existe....
                }

                if (info != null)
                {
                    DocumentEnums.ContamaticaStatus status = Elredor.NavegaDoc.Data.DocumentWraper.GetContamaticaState(info);

                    if (status == DocumentEnums.ContamaticaStatus.eff2_waiting_ok) //se debe seguir el proceso
                    {
                        MemoryStream entries = new MemoryStream();

                        MemoryStream smilestone = new MemoryStream();

                        XElement ereceptor = Elredor.NavegaDoc.Data.DocumentWraper.GetAccountingMetadata(info);

                        Utils.Utils.XElementToStream(ereceptor, smilestone);

                        smilestone.Seek(0, SeekOrigin.Begin);

                        AccountingEntryGenerator accgen = new AccountingEntryGenerator();

                        if (accgen.GenerateEntriesContamatica(entries, ctx, smilestone, null, null, null))
                        {

                            // The streams were consumed while generating, so they are rewound
                            // before InsertEntry reads them.
                            smilestone.Seek(0, SeekOrigin.Begin);
                            ms_ctx.Seek(0, SeekOrigin.Begin);
                            entries.Seek(0, SeekOrigin.Begin);

                            bsuccess = accBR.InsertEntry(ctx, entries, smilestone, idPeriod.ToString(), info, user_profile);

                            if (!bsuccess)
                            { //intentar con SOS?

                                bsuccess = accBR.generateSOSEntry(idPeriod, eff2);
                            }
                            #region desmarcar como verificado
                            // Verification is cleared whenever entries were generated, even if
                            // both insert attempts failed, and the document is saved back to the
                            // repository.
                            DocumentEnums.Verified verificadoState = Elredor.NavegaDoc.Data.DocumentWraper.GetVerified(info);

                            if (verificadoState == DocumentEnums.Verified.YES)
                            {
                                Elredor.NavegaDoc.Data.DocumentWraper.SetVerified(info, DocumentEnums.Verified.NO);
                                repositorio.UpdateDocument(info);
                            }

                            #endregion
                        }
                        else
                        {
                            bsuccess = false;
                        }

                        entries.Dispose();
                        smilestone.Dispose();
                    }
                }
            }

            ctx.Dispose();

            return bsuccess;
        }

        /// <summary>
        /// Fills five tables of the context from the stored data of the period. A separate
        /// connection instance is opened and closed around each read, leaving the shared connection
        /// untouched. The second query places the period id in two positions.
        /// </summary>
        private void GetStoredDataToBeRegenerated(int idPeriod, InvoiceContextData Data)
        {
            Neutral_BBDD.Neutral_BBDD ne;
            ne = new Neutral_BBDD.Neutral_BBDD();
            ne.connectDataBase(connectionParams);
            ne.consulta(g.ap(-65744010) + idPeriod.ToString(), (System.Data.DataTable)Data.SUBCTA);
            ne.disconnectDataBase();

            ne.connectDataBase(connectionParams);
            ne.consulta(g.ap(-65744070) + idPeriod + g.ap(-65741699) + idPeriod.ToString() + g.ap(-65741352), (System.Data.DataTable)Data.ENTIDAD);
            ne.disconnectDataBase();

            ne.connectDataBase(connectionParams);
            ne.consulta(g.ap(-65741318) + idPeriod.ToString(), (System.Data.DataTable)Data.SUBCTA_SUBCTA);
            ne.disconnectDataBase();

            ne.connectDataBase(connectionParams);
            ne.consulta(g.ap(-65741403) + idPeriod.ToString(), (System.Data.DataTable)Data.SUBCTA_ENTIDAD);
            ne.disconnectDataBase();

            ne.connectDataBase(connectionParams);
            ne.consulta(g.ap(-65741471) + idPeriod.ToString(), (System.Data.DataTable)Data.SUBCTAIMPUESTO);
            ne.disconnectDataBase();
        }

        #region metodos de actualización de datos

        /// <summary>
        /// The third-party filter depends on the mode. Per-period mode filters on the period's tax
        /// code passed as ejercicio, and per-company mode filters on the company integration code
        /// passed as guidPeriod. Missing tables are created first, so all five filtered views bind
        /// to a table before UpdateIntegrationCode runs.
        /// </summary>
        private bool UpdateCompanyData(DataSet companyImportedData, string ejercicio, int empresa, int period, string guidPeriod, DataRow dr)
        {
            bool svalue = true;

            string filter = string.Empty;

            if (tipoActualizacionTerceros == TipoActualizacionTerceros.tercero_por_ejercicio)
            {
                filter = g.ap(-65741141) + ejercicio + g.ap(-65743841);
            }
            else
            {
                filter = g.ap(-65741121) + guidPeriod + g.ap(-65743841);
            }

            ManageThirdPartyIntegrationCodesTable(ref companyImportedData);

            DataView dvTerceroCuentas = GetIntegrationTable(companyImportedData, filter, g.ap(-65743972));
            DataView dvTerceroTercero = GetIntegrationTable(companyImportedData, filter, g.ap(-65741244));
            DataView dvTerceros = GetIntegrationTable(companyImportedData, filter, g.ap(-65741207));
            DataView dvFormatFileInfo = GetIntegrationTable(companyImportedData, filter, g.ap(-65741209));
            DataView dvSubctaImpuesto = GetIntegrationTable(companyImportedData, filter, g.ap(-65741301));

            #region actualizar códigos integración ejercicio
            svalue = UpdateIntegrationCode(period, empresa, dvTerceroCuentas, dvTerceroTercero, dvTerceros, dvFormatFileInfo, dvSubctaImpuesto, dr, companyImportedData);
            #endregion

            b.y(period.ToString());

            return svalue;
        }

        /// <summary>
        /// For each of five tables the XML may lack, an empty table is added carrying the two
        /// columns used in filters. This lets the DataView filters in GetIntegrationTable resolve
        /// and yield empty views. The format-info table also gets three columns that
        /// UpdateFormatFileInfo reads.
        /// </summary>
        private static void ManageThirdPartyIntegrationCodesTable(ref DataSet ds)
        {
            if (ds.Tables[g.ap(-65743972)] == null)
            {
                TablasNavegadoc.CMT_SUBCTADataTable tbl = new TablasNavegadoc.CMT_SUBCTADataTable();
                tbl.TableName = g.ap(-65743972);
                DataColumn column = new DataColumn(g.ap(-65743988));
                DataColumn column2 = new DataColumn(g.ap(-65743751));
                tbl.Columns.Add(column);
                tbl.Columns.Add(column2);
                ds.Tables.Add(tbl);
            }

            if (ds.Tables[g.ap(-65741244)] == null)
            {
                TablasNavegadoc.TerceroCuentasDataTable tblcs = new TablasNavegadoc.TerceroCuentasDataTable();
                tblcs.TableName = g.ap(-65741244);
                DataColumn column = new DataColumn(g.ap(-65743988));
                DataColumn column2 = new DataColumn(g.ap(-65743751));
                tblcs.Columns.Add(column);
                tblcs.Columns.Add(column2);
                ds.Tables.Add(tblcs);
            }

            if (ds.Tables[g.ap(-65741207)] == null)
            {
                TablasNavegadoc.TERCERODataTable tblcs = new TablasNavegadoc.TERCERODataTable();
                tblcs.TableName = g.ap(-65741207);
                DataColumn column = new DataColumn(g.ap(-65743988));
                DataColumn column2 = new DataColumn(g.ap(-65743751));
                tblcs.Columns.Add(column);
                tblcs.Columns.Add(column2);
                ds.Tables.Add(tblcs);
            }

            if (ds.Tables[g.ap(-65741209)] == null)
            {
                DataTable tblcs = new DataTable();
                tblcs.TableName = g.ap(-65741209);
                DataColumn column = new DataColumn(g.ap(-65741296));
                DataColumn column2 = new DataColumn(g.ap(-65741279));
                DataColumn column3 = new DataColumn(g.ap(-65741262));
                DataColumn column4 = new DataColumn(g.ap(-65743988));
                DataColumn column5 = new DataColumn(g.ap(-65743751));
                tblcs.Columns.Add(column);
                tblcs.Columns.Add(column2);
                tblcs.Columns.Add(column3);
                tblcs.Columns.Add(column5);
                tblcs.Columns.Add(column4);
                ds.Tables.Add(tblcs);
            }

            if (ds.Tables[g.ap(-65741301)] == null)
            {
                TablasNavegadoc.SubctaImpuestoDataTable tblcs = new TablasNavegadoc.SubctaImpuestoDataTable();
                tblcs.TableName = g.ap(-65741301);
                DataColumn column = new DataColumn(g.ap(-65743988));
                DataColumn column2 = new DataColumn(g.ap(-65743751));
                tblcs.Columns.Add(column);
                tblcs.Columns.Add(column2);
                ds.Tables.Add(tblcs);
            }
        }

        /// <summary>
        /// A missing table yields an unbound empty view. Within UpdateCompanyData this case does
        /// not arise, because ManageThirdPartyIntegrationCodesTable runs first.
        /// </summary>
        private static DataView GetIntegrationTable(DataSet companyImportedData, string filter, string tableName)
        {
            DataView dv;

            if (companyImportedData.Tables[tableName] == null)
            {
                dv = new DataView();
            }
            else
            {
                dv = new DataView(companyImportedData.Tables[tableName], filter, string.Empty, DataViewRowState.CurrentRows);
            }

            return dv;
        }

        /// <summary>
        /// Appends each row's period code followed by the separator, then drops the final character
        /// of the result. An empty array yields an empty string.
        /// </summary>
        private static string GetIntegrationCodesWithFilter(DataRow[] integrationCodes)
        {
            string filter = string.Empty;

            foreach (DataRow item in integrationCodes)
            {
                filter = filter + item[g.ap(-65743849)].ToString() + g.ap(-65740861);
            }

            if (filter.Length > 0)
            {
                filter = filter.Substring(0, filter.Length - 1);
            }

            return filter;
        }

        /// <summary>
        /// Reports every period of the company in a single entry. The periods are selected by
        /// concatenating the integer company code into a filter on the period table.
        /// </summary>
        private static void CargarSugerenciasCompany(List<CompanyReport> lcompanyReport, string nombre_empresa, TipoResultado resultType, OperationType operationType, Int32 codEmpresa, DataTable ejercicios_empresa)
        {
            CompanyReport cr;
            cr = new CompanyReport();
            cr.companyName = nombre_empresa;

            cr.Periods = GetIntegrationCodesWithFilter(ejercicios_empresa.Select(g.ap(-65743862) + codEmpresa + g.ap(-65743841)));

            cr.resultType = resultType;

            cr.operationType = operationType;

            lcompanyReport.Add(cr);
        }

        /// <summary>
        /// A null row reports the company without a period, as used for a new company with no
        /// periods.
        /// </summary>
        private static void CargarSugerenciasCompany(List<CompanyReport> lcompanyReport, string nombre_empresa, TipoResultado resultType, OperationType operationType, DataRow period_row)
        {
            CompanyReport cr;
            cr = new CompanyReport();
            cr.companyName = nombre_empresa;

            if (period_row != null)
            {
                cr.Periods = period_row[g.ap(-65743849)].ToString().Trim();
            }
            else
            {
                cr.Periods = string.Empty;
            }

            cr.resultType = resultType;

            cr.operationType = operationType;

            lcompanyReport.Add(cr);
        }

        private bool UpdateIntegrationCode(int period, int empresa, DataView accountBook, DataView terceroCuentas, DataView company_ThirdParty, DataView formatInfo, DataView subctaImpuesto, DataRow cmt_empresa, DataSet companyImportedData)
        {
            bool svalue = true;

            AnyInformationEventArgs aieargs;
            aieargs = new AnyInformationEventArgs(g.ap(-65740837));
            if (AnyInformationChange != null)
            {
                AnyInformationChange(aieargs);
            }

            // The company itself is appended to the third-party view before storage, so it flows
            // through the same loop in EntryStorage. There it is skipped unless its flag column
            // holds one of the accepted values.
            AddCompanyOwnerToThirdParties(ref company_ThirdParty, cmt_empresa);

            company_ThirdParty.Sort = g.ap(-65740826);

            // The view named terceroCuentas here comes from the second table built in
            // UpdateCompanyData, and company_ThirdParty from the third.
            svalue = EntryStorage(period.ToString(), empresa.ToString(), cmt_empresa, accountBook, terceroCuentas, company_ThirdParty, formatInfo, subctaImpuesto, companyImportedData);

            return svalue;
        }

        /// <summary>
        /// Returns the rows stored for the given company GUID. DoImport keeps them in emp, where
        /// ImportCompanyData looks up each period's stored code.
        /// </summary>
        private DataTable GetOldIdBookAccounts(string newPeriodID)
        {
            DataTable external_software_codes;
            external_software_codes = new DataTable();

            string query;
            query = g.ap(-65740917) + newPeriodID.Trim() + g.ap(-65743841);

            Neutral_BBDD.consulta(query, external_software_codes);

            return external_software_codes;
        }

        /// <summary>
        /// Ensures the company has an integration instance row, which may write a generated GUID
        /// into the company row. It then loads the stored companies and periods for that GUID,
        /// replacing both tables by ref.
        /// </summary>
        private void GetGUIDAndIdFromPeriod(DataRow company, ref DataTable dtCompanies, ref DataTable dtPeriods, string swgID)
        {
            string guid_new_empresa = this.InsertUpdateGUIDInstanceFromCompany(company, swgID);

            dtCompanies = getCompanies(guid_new_empresa);

            dtPeriods = getPeriods(guid_new_empresa);
        }

        /// <summary>
        /// Método que se encarga de insertar o actualizar un GUID de instancia de integración y dar de alta esa company si no existe
        /// </summary>
        /// <param name="company">Fila de la empresa</param>
        /// <param name="guidSWG">GUID del software</param>
        public string InsertUpdateGUIDInstanceFromCompany(DataRow company, string guidSWG)
        {

            string guid_empresa_result = company[g.ap(-65743402)].ToString().Trim();

            string guid_empresa_applicacion = string.Empty;

            if (company.Table.Columns.Contains(g.ap(-65740877)))
            {
                guid_empresa_applicacion = company[g.ap(-65740877)].ToString().Trim();
            }

            int validateAllGUIDInstanceFields = 0;

            if (!string.IsNullOrEmpty(guid_empresa_result))
            {
                string consulta;

                consulta = string.Format(g.ap(-65740991), guidSWG);

                DataTable dtCompanies = new DataTable();
                Neutral_BBDD.consulta(consulta, dtCompanies);

                DataRow[] rowsCompany;
                // Doubling single quotes keeps the value a valid string literal inside the
                // DataTable.Select expression.
                rowsCompany = dtCompanies.Select(string.Format(g.ap(-65741053), guid_empresa_result.Replace("'", "''")));

                if (rowsCompany.Length == 0)
                {
                    rowsCompany = dtCompanies.Select(string.Format(g.ap(-65741022), guid_empresa_applicacion.Replace("'", "''")));

                    if (rowsCompany.Length == 0)
                    {
                        InsertarCompanyOwner(guid_empresa_applicacion, guid_empresa_result, guidSWG, string.Empty, out validateAllGUIDInstanceFields);
                    }
                    else
                    {
                        string guidCompany = rowsCompany[0][g.ap(-65742648)].ToString();

                        consulta = string.Format(g.ap(-65742625), guid_empresa_result.Replace("'", "''"), guidCompany);
                        Neutral_BBDD.ejecutaCommando(consulta);

                        consulta = string.Format(g.ap(-65742683), guid_empresa_result.Replace("'", "''"), guidCompany);
                        Neutral_BBDD.ejecutaCommando(consulta);

                        consulta = string.Format(g.ap(-65742838), guid_empresa_result.Replace("'", "''"), guidCompany);
                        Neutral_BBDD.ejecutaCommando(consulta);

                    }
                }


            }
            else
            {
                string consulta;

                consulta = string.Format(g.ap(-65740991), guidSWG);

                DataTable dtCompanies = new DataTable();
                Neutral_BBDD.consulta(consulta, dtCompanies);

                if (dtCompanies.Rows.Count == 0)
                {
                    guid_empresa_result = Guid.NewGuid().ToString();
                    InsertarCompanyOwner(guid_empresa_applicacion, guid_empresa_result, guidSWG, string.Empty, out validateAllGUIDInstanceFields);
                }
                else
                {
                    guid_empresa_result = dtCompanies.Rows[0][g.ap(-65742648)].ToString().Trim();
                }

                company[g.ap(-65743402)] = guid_empresa_result;
            }


            return guid_empresa_result;
        }

        private ImportBR.GUID_ID InsertCompany(DataRow company, string GUIDInstanceImportation)
        {
            return CompanyPeriodBR.InsertCompany(company, GUIDInstanceImportation, Neutral_BBDD, repositorio);
        }

        /// <summary>
        /// Actualiza la empresa con id igual al pasado como entrada, modificando todos sus atributos,
        /// al indicado por la company que se le pasa.
        /// </summary>
        /// <param name="company"></param>
        private void UpdateCompany(DataRow company)
        {
            CompanyPeriodBR.UpdateCompany(company, Neutral_BBDD, repositorio);
        }

        private ImportBR.GUID_ID InsertPeriod(DataRow period_row, string guidSWG, string guid_empresa_new, int id_new, string codigoAnterior)
        {
            return CompanyPeriodBR.InsertPeriod(period_row, guidSWG, guid_empresa_new, id_new, codigoAnterior, Neutral_BBDD, repositorio);
        }

        private ImportBR.GUID_ID UpdatePeriod(DataRow period_row, string guid_Integracion, DataSet companyImportedData)
        {
            // The overwrite option read from the imported data is passed through, so the period
            // update follows the same option as EntryStorage.
            return CompanyPeriodBR.UpdatePeriod(period_row, guid_Integracion, Neutral_BBDD, IsOverwriteOptionEnabled(companyImportedData));
        }

        /// <summary>
        /// The view's RowFilter must have the form column = value. The text before '=' becomes the
        /// column name. The text after it, stripped of the closing fragment the filters are built
        /// with and trimmed, becomes the value. Setting that column keeps the new row inside the
        /// view. EndEdit commits the row into the underlying imported table, so every call adds one
        /// more owner row there.
        /// </summary>
        private static void AddCompanyOwnerToThirdParties(ref DataView thirdParties, DataRow company)
        {
            DataRowView newRow = thirdParties.AddNew();
            string rowFilter = thirdParties.RowFilter;
            string[] filterParts;
            string filterColumn, filterValue;

            filterParts = rowFilter.Split(new char[] { '=' });
            filterColumn = filterParts[0].Trim();
            filterValue = filterParts[1].Replace(g.ap(-65743841), string.Empty).Trim();

            newRow[g.ap(-65742383)] = Guid.NewGuid().ToString();
            newRow[g.ap(-65743778)] = company[g.ap(-65743778)];
            newRow[g.ap(-65742365)] = company[g.ap(-65742365)];
            newRow[g.ap(-65742352)] = company[g.ap(-65742462)];
            newRow[g.ap(-65742446)] = string.Empty;
            newRow[g.ap(-65742428)] = company[g.ap(-65742428)];
            newRow[g.ap(-65742412)] = company[g.ap(-65742412)];
            newRow[g.ap(-65742524)] = company[g.ap(-65742524)];
            newRow[g.ap(-65742508)] = company[g.ap(-65742508)];
            newRow[g.ap(-65742481)] = company[g.ap(-65742480)];
            newRow[g.ap(-65742577)] = string.Empty;
            newRow[g.ap(-65742576)] = company[g.ap(-65742576)];
            newRow[g.ap(-65742550)] = company[g.ap(-65742550)];
            newRow[g.ap(-65742554)] = company[g.ap(-65742554)];
            // The three flag columns are fixed at 1, 0 and 0, the same columns
            // UpdatePendingTaxRecords reads from the cached tax rows.
            newRow[g.ap(-65742544)] = 1;
            newRow[g.ap(-65742144)] = 0;
            newRow[g.ap(-65742128)] = 0;
            newRow[filterColumn] = filterValue;
            newRow.EndEdit();
        }

        #endregion

        /// <summary>
        /// Runs the full reconciliation of one period in a fixed order. The order is: preliminary
        /// commands, marking accounts synchronized, book accounts, third parties, a tax reload,
        /// cached tax records, account tax codes, third-party account links, and finally the
        /// purges. Any exception skips the remaining steps and returns false. svalue is reassigned
        /// by each later step, so only the last assigned result is returned; earlier failures are
        /// only logged.
        /// </summary>
        private bool EntryStorage(string IdEjercicio, string empresa, DataRow cmt_empresa, DataView bookAccounts, DataView terceroCuentas, DataView terceros, DataView formatFileInfo, DataView subctaImpuesto, DataSet companyImportedData)
        {
            bool svalue = true;

            try
            {
                AnyInformationEventArgs aieargs;
                aieargs = new AnyInformationEventArgs(g.ap(-65742110));
                if (AnyInformationChange != null)
                {
                    AnyInformationChange(aieargs);
                }

                Neutral_BBDD.ejecutaCommando(g.ap(-65742164) + IdEjercicio);

                // The two extra commands on the period run only when the imported options enable
                // overwriting.
                if (IsOverwriteOptionEnabled(companyImportedData))
                {
                    Neutral_BBDD.ejecutaCommando(g.ap(-65742250) + IdEjercicio);
                    Neutral_BBDD.ejecutaCommando(g.ap(-65742320) + IdEjercicio);
                }

                // Runs before UpdateBookAccounts, which loads its snapshot of stored accounts
                // after this write.
                MarkBookAccountsSynchronized(IdEjercicio);

                UpdateBookAccounts(bookAccounts, formatFileInfo, IdEjercicio, companyImportedData);

                bool reloadTaxData = false;

                TerceroBR terceroBR = new TerceroBR(connectionParams, repositorio);

                foreach (DataRowView rowView in terceros)
                {
                    DataRow tercero = rowView.Row;

                    // Rows whose normalised tax ID differs from the company's are always inserted.
                    // The company's own row is inserted only when its flag column equals one of
                    // two fixed values, compared both as-is and upper-cased.
                    if (TerceroBR.NormalizeNIF(tercero[g.ap(-65743778)].ToString()) != TerceroBR.NormalizeNIF(cmt_empresa[g.ap(-65743778)].ToString())
                        || Convert.ToString(tercero[g.ap(-65742544)]) == g.ap(-65741863)
                        || Convert.ToString(tercero[g.ap(-65742544)]).ToUpper() == g.ap(-65741871))
                    {
                        aieargs = new AnyInformationEventArgs(g.ap(-65741844) + tercero[g.ap(-65743778)].ToString());
                        if (AnyInformationChange != null)
                        {
                            AnyInformationChange(aieargs);
                        }

                        if (tipoActualizacionTerceros == TipoActualizacionTerceros.tercero_por_ejercicio)
                        {
                            svalue = InsertTercero(tercero, IdEjercicio, TerceroBR.TipoNombreTabla.ejercicio, terceroBR);
                            if (!svalue)
                            {
                                WriteLog(string.Format(g.ap(-65741950), tercero[g.ap(-65743807)].ToString(), tercero[g.ap(-65743778)].ToString(), IdEjercicio));
                            }
                        }
                        else
                        {
                            svalue = InsertTercero(tercero, empresa, TerceroBR.TipoNombreTabla.empresa, terceroBR);
                            if (!svalue)
                            {
                                WriteLog(string.Format(g.ap(-65741954), tercero[g.ap(-65743807)].ToString(), tercero[g.ap(-65743778)].ToString(), empresa));
                            }
                            // In per-company mode, new third parties can change the tax data, so
                            // the cache is reloaded once after the loop rather than per row.
                            reloadTaxData = true;
                        }
                    }
                }

                if (reloadTaxData)
                {
                    obtenerDatosImpuestos(Convert.ToInt32(empresa));
                }

                if (tipoActualizacionTerceros == TipoActualizacionTerceros.tercero_por_empresa)
                {
                    svalue = UpdatePendingTaxRecords(Convert.ToInt32(IdEjercicio));
                    if (!svalue)
                    {
                        WriteLog(string.Format(g.ap(-65747756), IdEjercicio));
                    }
                }

                DataTable codigosImpuesto = new DataTable();
                // The tax code catalogue is loaded once and shared by every row passed to
                // UpdateSubctaImpuesto.
                Neutral_BBDD.consulta(g.ap(-65747798), codigosImpuesto);

                foreach (DataRowView rowView in subctaImpuesto)
                {
                    svalue = UpdateSubctaImpuesto(rowView.Row, IdEjercicio, codigosImpuesto);
                    if (!svalue)
                    {
                        WriteLog(string.Format(g.ap(-65747879), rowView.Row[g.ap(-65747934)].ToString(), rowView.Row[g.ap(-65747905)].ToString(), IdEjercicio));
                    }
                }

                foreach (DataRowView rowView in terceroCuentas)
                {
                    aieargs = new AnyInformationEventArgs(g.ap(-65747517) + rowView.Row[g.ap(-65744318)].ToString() + g.ap(-65747462) + rowView.Row[g.ap(-65747466)].ToString());
                    if (AnyInformationChange != null)
                    {
                        AnyInformationChange(aieargs);
                    }

                    svalue = UpdateTerceroPgcWithCodeChanged(rowView.Row[g.ap(-65747466)].ToString(), rowView.Row[g.ap(-65744318)].ToString(), IdEjercicio);
                    if (!svalue)
                    {
                        WriteLog(string.Format(g.ap(-65747559), rowView.Row[g.ap(-65743807)].ToString(), rowView.Row[g.ap(-65747591)].ToString(), IdEjercicio));
                    }
                }

                // Purging runs only after every insert and update above has succeeded without
                // throwing.
                PurgePeriodData(IdEjercicio);
                PurgePeriodEntries(IdEjercicio);
            }
            catch
            {
                svalue = false;
            }

            // An empty message is sent even after a failure, so listeners can clear the last
            // status text.
            AnyInformationEventArgs endargs = new AnyInformationEventArgs(string.Empty);
            if (AnyInformationChange != null)
            {
                AnyInformationChange(endargs);
            }

            return svalue;
        }

        private void MarkBookAccountsSynchronized(string idPeriod)
        {
            string sql = g.ap(-65747597);
            List<object> lstParams = new List<object>();
            lstParams.Add(Convert.ToInt32(EstadoRegistro.synchronized));
            lstParams.Add(idPeriod);
            Neutral_BBDD.ejecutaCommando(sql, lstParams);
        }

        /// <summary>
        /// Two queries on the period each return ids, and every id is fed to the same command.
        /// </summary>
        private void PurgePeriodEntries(string idPeriod)
        {
            string sql = string.Format(g.ap(-65747264), idPeriod);
            DataTable rows = new DataTable();
            Neutral_BBDD.consulta(sql, rows);

            foreach (DataRow row in rows.Rows)
            {
                sql = g.ap(-65747441) + row[g.ap(-65746995)].ToString();
                Neutral_BBDD.ejecutaCommando(sql);
            }

            sql = string.Format(g.ap(-65746989), idPeriod);

            DataTable rows2 = new DataTable();
            Neutral_BBDD.consulta(sql, rows2);

            foreach (DataRow row in rows2.Rows)
            {
                sql = g.ap(-65747441) + row[g.ap(-65746995)].ToString();
                Neutral_BBDD.ejecutaCommando(sql);
            }
        }

        /// <summary>
        /// Three passes: two run commands built from one id column and one runs a command built
        /// from another. The last query places the period id in two positions.
        /// </summary>
        private void PurgePeriodData(string idPeriod)
        {
            string sql = string.Format(g.ap(-65747168), idPeriod);
            DataTable rows = new DataTable();
            Neutral_BBDD.consulta(sql, rows);

            foreach (DataRow row in rows.Rows)
            {
                sql = g.ap(-65748932) + row[g.ap(-65748487)].ToString();
                Neutral_BBDD.ejecutaCommando(sql);
            }

            sql = g.ap(-65748593) + idPeriod + g.ap(-65748696);

            DataTable data = new DataTable();
            Neutral_BBDD.consulta(sql, data);

            foreach (DataRow row in data.Rows)
            {
                sql = g.ap(-65748274) + row[g.ap(-65746995)].ToString();
                Neutral_BBDD.ejecutaCommando(sql);
            }

            data.Dispose();

            sql = g.ap(-65748339) + idPeriod + g.ap(-65748082) + idPeriod + g.ap(-65748050);

            data = new DataTable();
            Neutral_BBDD.consulta(sql, data);

            foreach (DataRow row in data.Rows)
            {
                sql = g.ap(-65748932) + row[g.ap(-65748487)].ToString();
                Neutral_BBDD.ejecutaCommando(sql);
            }
        }

        /// <summary>
        /// Reconciles the imported accounts with a snapshot of the stored ones. A code matching a
        /// stored account with the same non-empty tax ID is updated. A code matching one with a
        /// different or empty tax ID is resolved by auto-renumbering, the handler's choice, or
        /// auto-renumbering again when no handler exists. A new code is inserted. Stored accounts
        /// absent from the import and not in state created are then removed, together with their
        /// references, format rows and entries.
        /// </summary>
        private void UpdateBookAccounts(DataView bookAccounts, DataView formatFileInfo, string idEjercicio, DataSet companyImportedData)
        {
            DataTable storedAccounts = new DataTable();
            // Snapshot taken before the loop. The removal pass below compares stored codes against
            // the import as it was received.
            DataTable importedAccounts = bookAccounts.ToTable();

            Neutral_BBDD.consulta(string.Format(g.ap(-65748130), idEjercicio), storedAccounts);

            foreach (DataRowView rowView in bookAccounts)
            {
                DataRow cuenta = rowView.Row;
                string codigo = cuenta[g.ap(-65747934)].ToString().Trim();

                // Rows with a blank code are neither inserted nor compared.
                if (string.IsNullOrEmpty(codigo))
                {
                    continue;
                }

                DataRow[] existentes = storedAccounts.Select(string.Format(g.ap(-65744147), codigo.Replace("'", "''")));

                if (existentes.Length > 0)
                {
                    string nif = cuenta[g.ap(-65743778)].ToString().Trim();
                    string nifExistente = existentes[0][g.ap(-65743778)].ToString().Trim();

                    if (nif == nifExistente && !string.IsNullOrEmpty(nifExistente))
                    {
                        UpdateExistingBookAccount(cuenta, formatFileInfo, idEjercicio);
                    }
                    else if (IsAutoRenumerationOptionEnabled(companyImportedData))
                    {
                        // Example: stored "43001234" has tax ID A and the import brings "43001234"
                        // with tax ID B. The stored account moves to the proposed free code with
                        // state created, and the imported row is then inserted as "43001234".
                        RenumerateBookAccount(ProposeNextAccountCode(codigo, bookAccounts, storedAccounts), codigo, nifExistente, idEjercicio, cuenta, formatFileInfo);
                        InsertBookAccountWithFormat(cuenta, formatFileInfo, idEjercicio, EstadoRegistro.synchronized);
                    }
                    else if (BookAccountRenumerationNeeded != null)
                    {
                        ConflictResolutionEventArgs args = new ConflictResolutionEventArgs(existentes[0], cuenta, bookAccounts, storedAccounts);
                        BookAccountConflict conflict = BookAccountRenumerationNeeded(args);

                        if (conflict.useExternalBookAccount)
                        {
                            UpdateBookAccount(cuenta, idEjercicio, EstadoRegistro.synchronized);
                        }
                        else
                        {
                            RenumerateBookAccount(conflict.newBookAccountCode, codigo, nifExistente, idEjercicio, cuenta, formatFileInfo);
                            InsertBookAccountWithFormat(cuenta, formatFileInfo, idEjercicio, EstadoRegistro.synchronized);
                        }
                    }
                    else
                    {
                        RenumerateBookAccount(ProposeNextAccountCode(codigo, bookAccounts, storedAccounts), codigo, nifExistente, idEjercicio, cuenta, formatFileInfo);
                        InsertBookAccountWithFormat(cuenta, formatFileInfo, idEjercicio, EstadoRegistro.synchronized);
                    }
                }
                else
                {
                    InsertBookAccountWithFormat(cuenta, formatFileInfo, idEjercicio, EstadoRegistro.synchronized);
                }
            }

            // storedAccounts was read before the loop, so a renumbered account still appears under
            // its old code. Because the import contains that code, it is not removed here.
            foreach (DataRow stored in storedAccounts.Rows)
            {
                if (stored[g.ap(-65748219)].ToString() != Convert.ToInt32(EstadoRegistro.created).ToString())
                {
                    string codigo = stored[g.ap(-65747934)].ToString();
                    DataRow[] importadas = importedAccounts.Select(string.Format(g.ap(-65748180), codigo));

                    if (importadas.Length == 0)
                    {
                        RemoveBookAccount(codigo, idEjercicio);
                        RemoveBookAccountReferences(codigo, idEjercicio);
                        RemoveBookAccountFormat(codigo, idEjercicio);
                        RemoveBookAccountEntries(codigo, idEjercicio);
                    }
                }
            }
        }

        private void RemoveBookAccount(string cuenta, string idEjercicio)
        {
            string sql = string.Format(g.ap(-65748175), cuenta, idEjercicio);
            Neutral_BBDD.ejecutaCommando(sql);
        }

        /// <summary>
        /// The format step runs whatever the insert result was.
        /// </summary>
        private void InsertBookAccountWithFormat(DataRow cuenta, DataView formatFileInfo, string idEjercicio, EstadoRegistro estadoRegistro)
        {
            InsertBookAccount(cuenta, idEjercicio, estadoRegistro);
            UpdateFormatFileInfo(cuenta, formatFileInfo, idEjercicio);
        }

        /// <summary>
        /// The state is written explicitly after the update, so the stored account ends in
        /// synchronized state.
        /// </summary>
        private void UpdateExistingBookAccount(DataRow cuenta, DataView formatFileInfo, string idEjercicio)
        {
            UpdateBookAccount(cuenta, idEjercicio, EstadoRegistro.synchronized);
            UpdateFormatFileInfo(cuenta, formatFileInfo, idEjercicio);
            string codigo = cuenta[g.ap(-65747934)].ToString().Trim();
            SetBookAccountState(codigo, idEjercicio, EstadoRegistro.synchronized);
        }

        /// <summary>
        /// Selects the format rows of this account by appending a per-account condition to the
        /// view's own filter. Only rows missing from the stored format data, by id and account, are
        /// inserted, always as active. Existing stored format rows are never updated or removed
        /// here.
        /// </summary>
        private void UpdateFormatFileInfo(DataRow cuenta, DataView formatFileInfo, string idEjercicio)
        {
            string rowFilter = formatFileInfo.RowFilter;
            string codigo = cuenta[g.ap(-65747934)].ToString().Trim();
            DataTable formatTable = formatFileInfo.ToTable();
            string filter = string.Format(rowFilter + g.ap(-65745783), codigo.Replace("'", "''"));
            DataRow[] formatRows = formatTable.Select(filter);

            DataTable storedFormat = new DataTable();
            Neutral_BBDD.consulta(string.Format(g.ap(-65745731), idEjercicio, codigo.Replace("'", "''")), storedFormat);

            foreach (DataRow formatRow in formatRows)
            {
                string idExcel = formatRow[g.ap(-65745886)].ToString().Trim();
                string cuentaFormato = formatRow[g.ap(-65745867)].ToString().Trim();
                DataRow[] found = storedFormat.Select(string.Format(g.ap(-65745470), idExcel, cuentaFormato));

                if (found.Length == 0)
                {
                    InsertFormatFileInfo(formatRow[g.ap(-65745886)].ToString().Trim(), formatRow[g.ap(-65745867)].ToString().Trim(), idEjercicio, formatRow[g.ap(-65745527)].ToString().Trim(), true);
                }
            }

            formatTable.Dispose();
            storedFormat.Dispose();
        }

        private void RemoveBookAccountReferences(string cuenta, string idEjercicio)
        {
            string sql = string.Format(g.ap(-65745518), cuenta, idEjercicio);
            Neutral_BBDD.ejecutaCommando(sql);
        }

        /// <summary>
        /// The stored account is renamed first and flagged created, then every reference to the old
        /// code is moved to the new one. The tax ID passed in is the stored account's own. Finally,
        /// format rows for the imported account are added.
        /// </summary>
        private void RenumerateBookAccount(string newCode, string oldCode, string nif, string idEjercicio, DataRow cuenta, DataView formatFileInfo)
        {
            ChangeBookAccountCode(oldCode, newCode, idEjercicio, EstadoRegistro.created);
            UpdateBookAccountWithCodeChanged(oldCode, newCode, nif, idEjercicio);
            UpdateFormatFileInfo(cuenta, formatFileInfo, idEjercicio);
        }

        /// <summary>
        /// Keeps the first four characters and increments the rest as an integer, left-padding with
        /// a fixed filler back to the original length. For example, "43001234" becomes "43001235",
        /// and "43009999" becomes "430010000", since the longer number needs no padding. A
        /// non-numeric tail makes the result an empty string.
        /// </summary>
        private static string autoincCodeString(string codigogenerado)
        {
            string sf = string.Empty;

            int iNew = 0;

            if (Int32.TryParse(codigogenerado.Substring(4), out iNew))
            {
                iNew++;

                sf = iNew.ToString();

                for (int count = codigogenerado.Length - 4 - sf.Length, i = 0; i < count; i++)
                {
                    sf = g.ap(-65745660) + sf;
                }

                sf = codigogenerado.Substring(0, 4) + sf;
            }
            return sf;
        }

        /// <summary>
        /// Parameters are passed in the order new code, state, old code, period. Any exception from
        /// the command is turned into a false return.
        /// </summary>
        private bool ChangeBookAccountCode(string oldCode, string newCode, string idEjercicio, EstadoRegistro estadoRegistro)
        {
            bool success = true;
            string sql = g.ap(-65745636);

            List<object> lstParams = new List<object>();
            lstParams.Add(newCode);
            lstParams.Add(Convert.ToInt32(estadoRegistro));
            lstParams.Add(oldCode);
            lstParams.Add(idEjercicio);

            try
            {
                success = Neutral_BBDD.ejecutaCommando(sql, lstParams);
            }
            catch
            {
                success = false;
            }

            return success;
        }

        private void RemoveBookAccountFormat(string cuenta, string idEjercicio)
        {
            string sql = string.Format(g.ap(-65745153), cuenta, idEjercicio);
            Neutral_BBDD.ejecutaCommando(sql);
        }

        /// <summary>
        /// Looks up entries of the period for the account, with the account passed twice. It builds
        /// an id list from a fixed opening, a separator-and-id pair per entry and a closing
        /// fragment. Three commands then use that list, and the first of them also receives the
        /// query parameters. With no entries, the list holds only the opening and closing
        /// fragments.
        /// </summary>
        private void RemoveBookAccountEntries(string cuenta, string idEjercicio)
        {
            string query = g.ap(-65745339);

            List<object> lstParams = new List<object>();
            lstParams.Add(idEjercicio);
            lstParams.Add(cuenta);
            lstParams.Add(cuenta);

            DataTable entries = new DataTable();
            Neutral_BBDD.consulta(query, entries, lstParams);

            string lista = g.ap(-65744975);
            foreach (DataRow entry in entries.Rows)
            {
                lista = lista + g.ap(-65740861) + entry[g.ap(-65745078)].ToString();
            }

            lista += g.ap(-65744822);

            string sql = g.ap(-65745062) + lista + g.ap(-65744822);
            Neutral_BBDD.ejecutaCommando(sql, lstParams);

            sql = g.ap(-65745101) + lista;
            Neutral_BBDD.ejecutaCommando(sql);

            sql = g.ap(-65746716) + lista;
            Neutral_BBDD.ejecutaCommando(sql);
        }

        /// <summary>
        /// Loads the company with the given id into a typed company table.
        /// </summary>
        private TablasNavegadoc.CMT_EMPRESADataTable GetCompany(int idEmpresa)
        {
            TablasNavegadoc.CMT_EMPRESADataTable empresa = new TablasNavegadoc.CMT_EMPRESADataTable();
            Neutral_BBDD.consulta(g.ap(-65746794) + idEmpresa.ToString(), (DataTable)empresa);
            return empresa;
        }

        private bool InsertBookAccount(DataRow cuenta, string idEjercicio, EstadoRegistro estadoRegistro)
        {
            return AccountingExpertBR.InsertBookAccount(cuenta, idEjercicio, turnIntoAccountingEstadoRegistro(estadoRegistro), Neutral_BBDD);
        }

        /// <summary>
        /// Moves references from the old code to the new one with five parameterised commands. The
        /// third command is keyed by tax ID rather than by old code. The method returns true once
        /// all five commands have been issued.
        /// </summary>
        private bool UpdateBookAccountWithCodeChanged(string oldCode, string newCode, string nif, string idEjercicio)
        {
            string sql = g.ap(-65746855);
            List<object> lstParams = new List<object>();
            lstParams.Add(newCode);
            lstParams.Add(oldCode);
            lstParams.Add(idEjercicio);
            Neutral_BBDD.ejecutaCommando(sql, lstParams);

            sql = g.ap(-65746884);
            lstParams = new List<object>();
            lstParams.Add(newCode);
            lstParams.Add(oldCode);
            lstParams.Add(idEjercicio);
            Neutral_BBDD.ejecutaCommando(sql, lstParams);

            sql = g.ap(-65746529);
            lstParams = new List<object>();
            lstParams.Add(newCode);
            lstParams.Add(idEjercicio);
            lstParams.Add(nif);
            Neutral_BBDD.ejecutaCommando(sql, lstParams);

            sql = g.ap(-65746576);
            lstParams = new List<object>();
            lstParams.Add(newCode);
            lstParams.Add(oldCode);
            lstParams.Add(idEjercicio);
            Neutral_BBDD.ejecutaCommando(sql, lstParams);

            sql = g.ap(-65746291);
            lstParams = new List<object>();
            lstParams.Add(newCode);
            lstParams.Add(oldCode);
            lstParams.Add(idEjercicio);
            Neutral_BBDD.ejecutaCommando(sql, lstParams);

            return true;
        }

        /// <summary>
        /// Replays the cached pending rows onto the given period with the fixed value 2. It then
        /// replays each cached tax row with its three flag columns. Tables left empty produce no
        /// commands.
        /// </summary>
        private bool UpdatePendingTaxRecords(int idPeriod)
        {
            bool svalue = true;
            bool bsuccess = true;

            foreach (DataRow pendiente in tablaPendientes.Rows)
            {
                int idRegistro = Convert.ToInt32(pendiente[g.ap(-65746406)]);
                List<object> lstParams = new List<object>();
                lstParams.Add(idRegistro);
                lstParams.Add(2);
                lstParams.Add(idPeriod);
                bsuccess = Neutral_BBDD.ejecutaCommando(g.ap(-65746390), lstParams);
            }

            foreach (DataRow impuesto in tablaImpuestos.Rows)
            {
                int valor1 = Convert.ToInt32(impuesto[g.ap(-65742544)]);
                int valor2 = Convert.ToInt32(impuesto[g.ap(-65742144)]);
                int valor3 = Convert.ToInt32(impuesto[g.ap(-65742128)]);
                int idRegistro = Convert.ToInt32(impuesto[g.ap(-65746406)]);
                List<object> lstParams = new List<object>();
                lstParams.Add(idRegistro);
                lstParams.Add(idPeriod);
                lstParams.Add(valor1);
                lstParams.Add(valor2);
                lstParams.Add(valor3);
                bsuccess = Neutral_BBDD.ejecutaCommando(g.ap(-65745931), lstParams);
            }

            return svalue;
        }

        /// <summary>
        /// A fresh GUID is written into the caller's row before inserting, so inserting the same
        /// row twice gives it two different GUIDs.
        /// </summary>
        private static bool InsertTercero(DataRow tercero, string id, TerceroBR.TipoNombreTabla tipoTabla, TerceroBR terceroBR)
        {
            tercero[g.ap(-65742383)] = Guid.NewGuid().ToString();
            return terceroBR.InsertTercero(tercero, id, tipoTabla);
        }

        private void AddCompanyOwnerThirdParty(int idEmpresa, DataRow company)
        {
            TerceroBR terceroBR = new TerceroBR(connectionParams, repositorio);
            terceroBR.AddSimpleTerceroOwner(idEmpresa, company);
        }

        /// <summary>
        /// Builds a detached typed row marking the company as owner, neither client nor supplier,
        /// with its tax ID and name. It is inserted as a third party of the period.
        /// </summary>
        private void AddOwnerToPeriod(DataRow company, int idPeriod)
        {
            TablasNavegadoc.TERCERODataTable terceros = new TablasNavegadoc.TERCERODataTable();
            TerceroBR terceroBR = new TerceroBR(connectionParams, repositorio);
            TablasNavegadoc.TERCERORow owner = terceros.NewTERCERORow();
            owner.ESCLIENTE = false;
            owner.ESPROVEEDOR = false;
            owner.ESTITULAR = true;
            owner.NIF = company[g.ap(-65743778)].ToString();
            owner.NOMBRE = company[g.ap(-65742365)].ToString();
            InsertTercero(owner, idPeriod.ToString(), TerceroBR.TipoNombreTabla.ejercicio, terceroBR);
        }

        /// <summary>
        /// Per-company mode deletes each tax ID by company id and period. Per-period mode deletes
        /// by the id alone.
        /// </summary>
        private void DeleteThirdParties(List<string> nifs, string id, string idEjercicio)
        {
            TerceroBR terceroBR = new TerceroBR(connectionParams, repositorio);

            foreach (string nif in nifs)
            {
                if (tipoActualizacionTerceros == TipoActualizacionTerceros.tercero_por_empresa)
                {
                    terceroBR.DeleteTerceroByCompany(nif, Convert.ToInt32(id), Convert.ToInt32(idEjercicio));
                }
                else
                {
                    terceroBR.DeleteTerceroByPeriod(nif, Convert.ToInt32(id));
                }
            }
        }

        /// <summary>
        /// The value is parsed with decimal.TryParse under the current culture. Empty or unparsable
        /// text, such as "abc", is stored as DBNull instead of failing the insert.
        /// </summary>
        private bool InsertFormatFileInfo(string idExcel, string cuenta, string idEjercicio, string valor, bool activo)
        {
            string sql = g.ap(-65746076);
            List<object> lstParams = new List<object>();
            lstParams.Add(idExcel);
            lstParams.Add(cuenta);

            if (string.IsNullOrEmpty(valor))
            {
                lstParams.Add(DBNull.Value);
            }
            else
            {
                decimal valorDecimal = 0;
                if (decimal.TryParse(valor, out valorDecimal))
                {
                    lstParams.Add(valorDecimal);
                }
                else
                {
                    lstParams.Add(DBNull.Value);
                }
            }

            lstParams.Add(activo);
            lstParams.Add(idEjercicio);

            return Neutral_BBDD.ejecutaCommando(sql, lstParams);
        }

        /// <summary>
        /// Returns false without touching the database when GetTaxCodeId finds no matching
        /// catalogue entry.
        /// </summary>
        private bool UpdateSubctaImpuesto(DataRow subctaImpuesto, string idEjercicio, DataTable codigosImpuesto)
        {
            string sql = g.ap(-65735440);

            int idCodigoImpuesto = GetTaxCodeId(subctaImpuesto, codigosImpuesto);

            if (idCodigoImpuesto == 0)
            {
                return false;
            }

            List<object> lstParams = new List<object>();
            lstParams.Add(idCodigoImpuesto);
            lstParams.Add(idEjercicio);
            lstParams.Add(subctaImpuesto[g.ap(-65744176)]);

            return Neutral_BBDD.ejecutaCommando(sql, lstParams);
        }

        /// <summary>
        /// Inserts the link between the account code and the tax ID for the period, with the fixed
        /// value 1, only when it does not exist yet. An existing link returns true.
        /// </summary>
        private bool UpdateTerceroPgcWithCodeChanged(string cuenta, string nif, string idEjercicio)
        {
            bool success = true;

            string sql = g.ap(-65735587);
            DataTable found = new DataTable();

            List<object> lstParams = new List<object>();
            lstParams.Add(idEjercicio);
            lstParams.Add(cuenta);
            lstParams.Add(nif);

            Neutral_BBDD.consulta(sql, found, lstParams);

            if (found.Rows.Count == 0)
            {
                sql = g.ap(-65735229);
                lstParams = new List<object>();
                lstParams.Add(cuenta);
                lstParams.Add(nif);
                lstParams.Add(idEjercicio);
                lstParams.Add(1);
                success = Neutral_BBDD.ejecutaCommando(sql, lstParams);
            }

            found.Dispose();

            return success;
        }

        /// <summary>
        /// Inserts the instance row and reads its id back by GUID. The read must return a row,
        /// because Rows[0] throws on an empty result.
        /// </summary>
        private void InsertarCompanyOwner(string codigoEmpresaAplicacion, string guidEmpresa, string guidSWG, string valor, out int idEmpresa)
        {
            string sql = g.ap(-65735241);
            Neutral_BBDD.ejecutaCommando(sql, BuildCompanyOwnerParameters(guidEmpresa, guidSWG, valor, codigoEmpresaAplicacion));

            DataTable empresas = new DataTable();
            Neutral_BBDD.consulta(g.ap(-65735401) + guidEmpresa.Replace("'", "''") + g.ap(-65743841), empresas);

            idEmpresa = Convert.ToInt32(empresas.Rows[0][g.ap(-65734934)]);
        }

        private static List<object> BuildInstanceParameters(string guid, string guidSWG, string aplicacion, List<DuplaInstancia> fields)
        {
            List<object> lstParams = new List<object>();
            lstParams.Add(guidSWG);
            lstParams.Add(aplicacion);
            lstParams.Add(guid);

            foreach (DuplaInstancia field in fields)
            {
                lstParams.Add(field.field_value);
            }

            return lstParams;
        }

        /// <summary>
        /// Parameter order is software GUID, value, company GUID, application code, which the
        /// insert command in InsertarCompanyOwner relies on.
        /// </summary>
        private static List<object> BuildCompanyOwnerParameters(string guidEmpresa, string guidSWG, string valor, string codigoEmpresaAplicacion)
        {
            List<object> lstParams = new List<object>();
            lstParams.Add(guidSWG);
            lstParams.Add(valor);
            lstParams.Add(guidEmpresa);
            lstParams.Add(codigoEmpresaAplicacion);
            return lstParams;
        }

        /// <summary>
        /// Requires exactly one stored company with the row's code. Zero or several matches return
        /// false with an empty GUID and id 0, and bookAccounts is left as the caller passed it.
        /// </summary>
        private bool UpdateInstanceFromCompany(DataTable companies, DataRow company, ref DataTable bookAccounts, out GUID_ID id_empresa)
        {
            DataRow[] rows = companies.Select(g.ap(-65734919) + company[g.ap(-65744178)].ToString().Trim() + g.ap(-65743841));

            if (rows.Length == 1)
            {
                id_empresa.guid = rows[0][g.ap(-65743820)].ToString().Trim();
                id_empresa.id = Convert.ToInt32(rows[0][g.ap(-65743418)]);
                bookAccounts = GetOldIdBookAccounts(rows[0][g.ap(-65743820)].ToString().Trim());
                return true;
            }

            id_empresa.guid = string.Empty;
            id_empresa.id = 0;
            return false;
        }

        /// <summary>
        /// The first row whose code equals the period's code wins, and its other column is returned
        /// trimmed. An empty string means no stored counterpart.
        /// </summary>
        private static string GetCompanyOldCodeFromImportationData(DataTable periods, DataRow period_row)
        {
            foreach (DataRow period in periods.Rows)
            {
                if (period[g.ap(-65744598)].ToString().Trim() == period_row[g.ap(-65744598)].ToString().Trim())
                {
                    return period[g.ap(-65735025)].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// True when the period already has a stored counterpart; DoImport then asks for
        /// confirmation before regenerating it.
        /// </summary>
        private static bool HasToImport(DataRow period_row, DataTable periods)
        {
            return !string.IsNullOrEmpty(GetCompanyOldCodeFromImportationData(periods, period_row));
        }

        private void DisActivateForeingKeys()
        {
            string sql = g.ap(-65735021);
            Neutral_BBDD.ejecutaCommando(sql);
        }

        private void ActivateForeingKeys()
        {
            string sql = g.ap(-65735094);
            Neutral_BBDD.ejecutaCommando(sql);
        }

        /// <summary>
        /// Reads the first row of the options table. A missing table, no rows or an empty value
        /// give false. A value equal to the fixed filler also gives false. "1" gives true, and
        /// otherwise Convert.ToBoolean decides, so "true" gives true and "false" gives false. Any
        /// other text throws FormatException.
        /// </summary>
        private static bool IsOverwriteOptionEnabled(DataSet ds)
        {
            if (ds.Tables.Contains(g.ap(-65735159)))
            {
                if (ds.Tables[g.ap(-65735159)].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735138)].ToString()))
                    {
                        if (ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735138)].ToString() == g.ap(-65745660) || (ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735138)].ToString().Trim() != "1" && !Convert.ToBoolean(ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735138)])))
                        {
                            return false;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same decision rules as IsOverwriteOptionEnabled, applied to the auto-renumbering column
        /// of the options table.
        /// </summary>
        private static bool IsAutoRenumerationOptionEnabled(DataSet ds)
        {
            if (ds.Tables.Contains(g.ap(-65735159)))
            {
                if (ds.Tables[g.ap(-65735159)].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735112)].ToString()))
                    {
                        if (ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735112)].ToString() == g.ap(-65745660) || (ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735112)].ToString().Trim() != "1" && !Convert.ToBoolean(ds.Tables[g.ap(-65735159)].Rows[0][g.ap(-65735112)])))
                        {
                            return false;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        private void SetBookAccountState(string cuenta, string idEjercicio, EstadoRegistro estadoRegistro)
        {
            string estado = Convert.ToInt32(estadoRegistro).ToString();
            // The state goes in as its number, and single quotes in the account code are doubled
            // inside the SQL text.
            string sql = string.Format(g.ap(-65734716), estado, idEjercicio, cuenta.Replace("'", "''"));
            Neutral_BBDD.ejecutaCommando(sql);
        }

        /// <summary>
        /// The writer is flushed but not closed, so the stream stays open and positioned after the
        /// element.
        /// </summary>
        private static bool WriteElementToStream(XElement element, Stream stream)
        {
            XmlWriter writer = XmlWriter.Create(stream);
            element.WriteTo(writer);
            writer.Flush();
            return true;
        }

        public static string generateGUID()
        {
            string guid = Guid.NewGuid().ToString().Trim();
            return guid;
        }

        /// <summary>
        /// Adds the column's text cut to maxLength, or an empty string when the column is absent.
        /// For example, "ABCDEFG" with maxLength 5 becomes "ABCDE".
        /// </summary>
        private static void InsertarValorDatarowEnLista(DataColumnCollection columns, string columnName, DataRow row, List<object> lstParams, int maxLength)
        {
            if (columns.IndexOf(columnName) != -1)
            {
                string value = row[columnName].ToString();
                if (value.Length > maxLength)
                {
                    value = value.Substring(0, maxLength);
                }
                lstParams.Add(value);
                return;
            }
            lstParams.Add(string.Empty);
        }

        /// <summary>
        /// Both the type and the percentage must parse, otherwise 0 is returned. The first
        /// catalogue row with an equal percentage and type supplies the id. Decimal equality
        /// ignores scale, so "21" matches 21.00. 0 means no match.
        /// </summary>
        private static int GetTaxCodeId(DataRow subctaImpuesto, DataTable codigosImpuesto)
        {
            int tipo = 0;
            decimal porcentaje = 0;

            if (!int.TryParse(subctaImpuesto[g.ap(-65734750)].ToString(), out tipo))
            {
                return 0;
            }

            if (!decimal.TryParse(subctaImpuesto[g.ap(-65734736)].ToString(), out porcentaje))
            {
                return 0;
            }

            foreach (DataRow codigo in codigosImpuesto.Rows)
            {
                decimal porcentajeCodigo = Convert.ToDecimal(codigo[g.ap(-65734844)]);
                int tipoCodigo = Convert.ToInt32(codigo[g.ap(-65734827)]);

                if (porcentaje == porcentajeCodigo && tipo == tipoCodigo)
                {
                    return Convert.ToInt32(codigo[g.ap(-65734790)]);
                }
            }

            return 0;
        }

        private static AccountingExpertBR.EstadoRegistro turnIntoAccountingEstadoRegistro(EstadoRegistro estadoRegistro)
        {
            // All five defined values map by name; only a value outside the enum falls back to
            // added.
            AccountingExpertBR.EstadoRegistro result = AccountingExpertBR.EstadoRegistro.added;

            switch (estadoRegistro)
            {
                case EstadoRegistro.added:
                    result = AccountingExpertBR.EstadoRegistro.added;
                    break;
                case EstadoRegistro.created:
                    result = AccountingExpertBR.EstadoRegistro.created;
                    break;
                case EstadoRegistro.deleted:
                    result = AccountingExpertBR.EstadoRegistro.deleted;
                    break;
                case EstadoRegistro.modified:
                    result = AccountingExpertBR.EstadoRegistro.modified;
                    break;
                case EstadoRegistro.synchronized:
                    result = AccountingExpertBR.EstadoRegistro.synchronized;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Normaliza el NIF para su comparación.
        /// </summary>
        /// <param name="nif"></param>
        /// <returns></returns>
        private static string NormalizeNIF(string nif)
        {
            // Removes every match of a fixed pattern. Null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(nif))
            {
                nif = Regex.Replace(nif, g.ap(-65734897), string.Empty);
            }
            return nif;
        }
    }
}
