/*
 * Moves accounting data between ContaSol Access (Jet 4) databases and NavegaDoc datasets, in both
 * directions. Import walks the selected companies and then the selected periods. It opens each
 * period's own database and fills a MaestroContable dataset with company, period, third-party,
 * account and tax-subaccount rows; numbers taken from table row counts link periods to companies
 * and later queries to periods. Export runs ExportToContaSol, then WriteExportFiles, then an
 * external batch process, then GetExportedResult, which must run on the same instance because it
 * waits in the temporary folder WriteExportFiles stored. Before export, ValidateAccounts,
 * ProposeNextAccountCode, ExitsAccountCodeInContaSOL and UpdateExportedData resolve new accounts
 * whose codes already exist in ContaSol. PopulateCompaniesAndPeriodsDataTables,
 * GetUbicacionesDatos, GetCompanies and GetPeriods find what can be imported from the folders
 * listed in an INI file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Elredor.Import_Export;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Data;

namespace Elredor.DTS.ContaSol
{
    /// <summary>
    /// The only instance state is the export folder path held in m_ContaSOLPath. Most helpers are
    /// static and take everything they need as arguments, opening their own database connection
    /// when they need one.
    /// </summary>
    public class ContaSolBR : Elredor.NavegaDoc.Utils.AsyncInvoker
    {
        // Columnas de CUENTANUEVA y partes del filtro de las cuentas en conflicto (pendientes de alta y con conflicto).
        public const string NIF_COLUMN = "NIF";
        public const string CODE_COLUMN = "COD_CUENTA";
        public const string NAVEGADOC_AUTOGRUPO = "(IDESTADOREGISTRO = '2' OR IDESTADOREGISTRO = '5')";
        public const string NAVEGADOC_SI_VIGENTE = "CONFLICT = '1'";

        #region Eventos

        /// <summary>
        /// Raised by Import once per company row, after any missing identifier has been created and
        /// before the company is read, with that ImportData row as argument.
        /// </summary>
        public event EventHandler<ArgumentoCambioRow> OnEmpresaUpdate; //La empresa
        /// <summary>
        /// Raised by Import once per period, after the period database is connected and its
        /// identifier written, carrying the ImportData period row.
        /// </summary>
        public event EventHandler<ArgumentoCambioRow> OnEjercicioUpdate; //El ejercicio
        /// <summary>
        /// Raised by Import with a null row just before the third parties of a found period are
        /// read.
        /// </summary>
        public event EventHandler<ArgumentoCambioRow> OnTerceroUpdate;
        /// <summary>
        /// Raised by Import with a null row just before the accounts, third-party accounts and tax
        /// subaccounts of a found period are read.
        /// </summary>
        public event EventHandler<ArgumentoCambioRow> OnCuentaUpdate;
        public event EventHandler<ArgumentoCambioRow> OnApuntesUpdate;

        #endregion

        #region Variables

        /// <summary>
        /// Null until WriteExportFiles stores the temporary export folder here. GetExportedResult
        /// reads it back to find the marker files the external process leaves there.
        /// </summary>
        private string m_ContaSOLPath;

        #endregion

        #region FromISWGToFileModule

        /// <summary>
        /// Win32 INI reader. It copies the value of key in section from filePath into retVal, or
        /// def when the key is absent, truncating to size characters.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

        #endregion 

        #region Funciones Públicas

        /// <summary>
        /// Private accessor for m_ContaSOLPath. WriteExportFiles sets it and GetExportedResult
        /// reads it, so both calls must use the same instance.
        /// </summary>
        private string ContaSOLPath 
        { 
            get 
            { 
                return m_ContaSOLPath; 
            } 
            set 
            { 
                m_ContaSOLPath = value; 
            } 
        } 
        
        /// <summary>
        /// Builds the NavegaDoc dataset in two passes. Every company is imported first, so the
        /// period pass can find its company among the rows already added. Each period then gets its
        /// own database connection, and its dependent tables are filled only when getContaPeriod
        /// finds the period row.
        /// </summary>
        public NavegaDoc.Data.MaestroContable Import(ImportData.CompanyDataTable companiesInNavegadoc, ImportData.PeriodDataTable periodsInNavegadoc)
        {
            // Shared target of all the getConta* helpers, passed to them by ref. The row counts of
            // its tables supply the numeric ids given to companies and periods.
            NavegaDoc.Data.MaestroContable navegaDocContable = new Elredor.NavegaDoc.Data.MaestroContable();
            // A single connection object reused for every period: it is connected at the top of
            // each period iteration and disconnected at the bottom.
            Neutral_BBDD.Neutral_BBDD contaSolDataBase = new Elredor.Neutral_BBDD.Neutral_BBDD();

            //Recorre las empresas
            foreach (ImportData.CompanyRow empresa in companiesInNavegadoc.Rows)
            {
                // A company without a value in this column gets a new GUID from
                // createNewCompanyRow. The GUID is written both into the company database and into
                // this row before the event fires, so handlers see the final value.
                if (string.IsNullOrEmpty(empresa[StringTable.ae(-1205075090)].ToString()))
                    empresa[StringTable.ae(-1205075090)] = createNewCompanyRow(empresa);

                //Evento para la exportacion
                if (OnEmpresaUpdate != null)
                    OnEmpresaUpdate(this, new ArgumentoCambioRow(empresa));

                // Appends the company's rows to the Company table of navegaDocContable. Each row
                // receives its position in that table as a number, which the period pass reads
                // back below.
                getContaCompany(empresa, ref navegaDocContable);
            }

            // Recorre los periodos
            foreach (ImportData.PeriodRow periodo in periodsInNavegadoc.Rows)
            {
                // Looks up the companies already imported whose matching column equals this
                // period's code. If none match, empresaTitulo and empresaNIF stay empty and the
                // period is still processed.
                NavegaDoc.Data.MaestroContable.CompanyRow[] empresasRow = navegaDocContable.Tables[StringTable.ae(-1205071708)].Select(StringTable.ae(-1205075104) + periodo[StringTable.ae(-1205070404)].ToString() + StringTable.ae(-1205075185)) as NavegaDoc.Data.MaestroContable.CompanyRow[];
                NavegaDoc.Data.MaestroContable.CompanyRow empresaSelected = null;
                string empresaTitulo = string.Empty;
                string empresaNIF = string.Empty;

                // Receives the value createNewPeriodRow reads from the period database, or 0. It
                // is passed to the account, third-party account and tax queries as their second
                // argument.
                int periodYear = 0;

                // Only the first matching company is used. Its number from getContaCompany becomes
                // empresaTitulo, which getContaPeriod copies onto the period row.
                if (empresasRow.Length > 0)
                {
                    empresaSelected = empresasRow[0];
                    empresaTitulo = empresaSelected[StringTable.ae(-1205075193)].ToString();
                    empresaNIF = empresaSelected[StringTable.ae(-1205075146)].ToString();
                }
                // The period row holds the full path of its own database file, as set by
                // GetPeriods.
                string pathToData = periodo[StringTable.ae(-1205070822)].ToString();
                var connexion = new Elredor.Neutral_BBDD.Estructuras.ParametrosConexion { tipoServidorBBDD = Neutral_BBDD.Enumerados.TipoServidorBBDD.AccessJet4, baseDatos = pathToData };

                // A failure to connect is not caught here and ends the whole Import call.
                contaSolDataBase.connectDataBase(connexion);

                // When the period lacks this value, updateNIF runs against the period database
                // with the period code and the company NIF as its two arguments.
                if (string.IsNullOrEmpty(periodo[StringTable.ae(-1205075090)].ToString()))
                    updateNIF(contaSolDataBase, periodo[StringTable.ae(-1205070404)].ToString(), empresaNIF);

                if (OnEjercicioUpdate != null)
                    OnEjercicioUpdate(this, new ArgumentoCambioRow(periodo));

                // Returns null when the period query fails or returns nothing. In that case none
                // of the per-period tables are filled, but the connection below is still closed.
                NavegaDoc.Data.MaestroContable.PeriodRow periodoContable = getContaPeriod(contaSolDataBase, empresaTitulo, empresaNIF, periodo, ref navegaDocContable);

                if (periodoContable != null)
                {
                    // Must run before the account, third-party account and tax helpers, because
                    // its result is one of their query arguments.
                    periodYear = createNewPeriodRow(contaSolDataBase, periodoContable);

                    // OnTerceroUpdate and OnCuentaUpdate fire only for periods that were found, in
                    // the same order as the reads that follow them.
                    if (OnTerceroUpdate != null)
                        OnTerceroUpdate(this, new ArgumentoCambioRow(null));

                    //Buscamos los terceros del ejercicio
                    getContaThirdPartyTable(contaSolDataBase, periodoContable, ref navegaDocContable);

                    if (OnCuentaUpdate != null)
                        OnCuentaUpdate(this, new ArgumentoCambioRow(null));

                    // These calls read only from contaSolDataBase and the period row. Each helper
                    // catches its own query errors, so a failing table leaves the tables after it
                    // unaffected.
                    getContaAccountTable(contaSolDataBase, periodoContable, periodYear, ref navegaDocContable);
                    getContaThirdPartyAccountTable(contaSolDataBase, periodoContable, periodYear, ref navegaDocContable);
                    getContaTaxTable(contaSolDataBase, periodoContable, periodYear, ref navegaDocContable);
                    getContaRecordTable(contaSolDataBase, periodoContable, ref navegaDocContable);
                }

                // Closing here lets the next iteration reconnect the same object to a different
                // period file.
                contaSolDataBase.disconnectDataBase();
            }
            // Companies are present even when none of their periods were found, because the two
            // passes are independent.
            return navegaDocContable;
        }

        #endregion

        #region Funciones Privadas

        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted SQL literal: d'Or
        /// becomes d''Or. Null is returned unchanged. Every value this class puts into a query goes
        /// through here, except numbers and the joined code list built in validateAccountRows.
        /// </summary>
        private static string escapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Creates a new GUID for a company that has none and records it in the company's main
        /// database. The database file name is the same one getContaCompany and GetCompanies open
        /// in the company folder. The GUID is returned so Import can store it on the row.
        /// </summary>
        private string createNewCompanyRow(ImportData.CompanyRow company)
        {
            string newCompanyId = Guid.NewGuid().ToString();
            string companyPath = company[StringTable.ae(-1205070822)].ToString();

            Neutral_BBDD.Estructuras.ParametrosConexion parametros = new Elredor.Neutral_BBDD.Estructuras.ParametrosConexion();
            Neutral_BBDD.Neutral_BBDD dbContaSOl = new Elredor.Neutral_BBDD.Neutral_BBDD();
            parametros.tipoServidorBBDD = Neutral_BBDD.Enumerados.TipoServidorBBDD.AccessJet4;
            parametros.baseDatos = Path.Combine(companyPath, StringTable.ae(-1205075160));

            dbContaSOl.connectDataBase(parametros);
            // The company code goes in as the NIF argument and the GUID as the REG argument of
            // updateNIF.
            updateNIF(dbContaSOl, company[StringTable.ae(-1205070404)].ToString(), newCompanyId);
            dbContaSOl.disconnectDataBase();

            return newCompanyId;
        }

        /// <summary>
        /// Fills the command template with REG first and NIF second, both quote-escaped, and runs
        /// it on the given open connection. There is no catch here, so a failure reaches the
        /// caller.
        /// </summary>
        private void updateNIF(Neutral_BBDD.Neutral_BBDD dbContaSOl, string NIF, string REG)
        {
            dbContaSOl.ejecutaCommando(string.Format(StringTable.ae(-1205074986), escapeSql(REG), escapeSql(NIF)));
        }

        /// <summary>
        /// Returns the number the period query yields in its result column, or 0 when the period is
        /// null, the query fails or no row comes back. Query errors are swallowed so a missing
        /// table in an old period file leaves the result at 0.
        /// </summary>
        private int createNewPeriodRow(Neutral_BBDD.Neutral_BBDD dbContaSOl, NavegaDoc.Data.MaestroContable.PeriodRow period)
        {
            int lastRecordID = 0;

            if (period != null)
            {
                string sqlCMD = string.Format(StringTable.ae(-1205075046), escapeSql(period[StringTable.ae(-1205070404)].ToString()));
                DataTable dtMaxNR = new DataTable();

                try
                {
                    dbContaSOl.consulta(sqlCMD, dtMaxNR);
                }
                catch
                { }
                if (dtMaxNR.Rows.Count > 0)
                {
                    lastRecordID = Convert.ToInt32(dtMaxNR.Rows[0][StringTable.ae(-1205075333)]);
                }
            }
            return lastRecordID;
        }

        /// <summary>
        /// Opens the company's main database, reads its company row or rows with a query built from
        /// the company code, two NavegaDoc-style paths and another company column, and copies them
        /// into the Company table. Errors during the query are swallowed, and it returns true in
        /// every case.
        /// </summary>
        private bool getContaCompany(Elredor.Import_Export.Data.ImportData.CompanyRow empresa, ref Elredor.NavegaDoc.Data.MaestroContable navegaDocContable)
        {
            string physicalPath = empresa[StringTable.ae(-1205070822)].ToString();
            string physicalPathNavegadoc = DTS_Utils.Utils.TransformPhisicalFolderPathToNavegadocFolderPath(empresa[StringTable.ae(-1205071694)].ToString());
            Neutral_BBDD.Neutral_BBDD contaSolDataBase = new Elredor.Neutral_BBDD.Neutral_BBDD();
            Neutral_BBDD.Estructuras.ParametrosConexion connexion = new Elredor.Neutral_BBDD.Estructuras.ParametrosConexion { tipoServidorBBDD = Neutral_BBDD.Enumerados.TipoServidorBBDD.AccessJet4, baseDatos = Path.Combine(physicalPath, StringTable.ae(-1205075160)) };
            contaSolDataBase.connectDataBase(connexion);

            string sqlCMD = string.Format(StringTable.ae(-1205075353),
                                          escapeSql(empresa[StringTable.ae(-1205070417)].ToString()),
                                          escapeSql(physicalPathNavegadoc),
                                          escapeSql(DTS_Utils.Utils.TransformPhisicalFolderPathToNavegadocFolderPath(physicalPath)),
                                          escapeSql(empresa[StringTable.ae(-1205070404)].ToString()));

            NavegaDoc.Data.MaestroContable.CompanyDataTable tempCompanyDT = new Elredor.NavegaDoc.Data.MaestroContable.CompanyDataTable();

            try
            {
                contaSolDataBase.consulta(sqlCMD, tempCompanyDT);

                foreach (NavegaDoc.Data.MaestroContable.CompanyRow r in tempCompanyDT.Rows)
                {
                    // Numbers rows by the current size of the target table before each ImportRow.
                    // With two companies already present, the next rows get 2, 3 and so on. Import
                    // later reads this value as empresaTitulo.
                    r[StringTable.ae(-1205075193)] = navegaDocContable.Tables[StringTable.ae(-1205071708)].Rows.Count;
                    navegaDocContable.Tables[StringTable.ae(-1205071708)].ImportRow(r);
                }
            }
            catch
            { }

            contaSolDataBase.disconnectDataBase();
            return true;
        }
     
        /// <summary>
        /// Reads the period row from the period database, using the company NIF, the NavegaDoc form
        /// of the period file path and the period code. Only the first returned row is kept. It is
        /// given a period number and the company's number, then appended to the Period table and
        /// returned; failures return null.
        /// </summary>
        private Elredor.NavegaDoc.Data.MaestroContable.PeriodRow getContaPeriod(Neutral_BBDD.Neutral_BBDD contaSolDataBase, string titulo, string niffiscal, Elredor.Import_Export.Data.ImportData.PeriodRow periodo, ref Elredor.NavegaDoc.Data.MaestroContable navegaDocContable)
        {
            string tempString = DTS_Utils.Utils.TransformPhisicalFilePathToNavegadocFilePath(periodo[StringTable.ae(-1205070822)].ToString());
            string sqlCMD = string.Format(StringTable.ae(-1205072071),
                                           escapeSql(niffiscal),
                                           escapeSql(tempString),
                                           escapeSql(periodo[StringTable.ae(-1205070404)].ToString()));

            NavegaDoc.Data.MaestroContable.PeriodDataTable tempPeriodDT = new Elredor.NavegaDoc.Data.MaestroContable.PeriodDataTable();
          
            try
            {
                contaSolDataBase.consulta(sqlCMD, tempPeriodDT);

                if (tempPeriodDT.Rows.Count > 0)
                {
                    Elredor.NavegaDoc.Data.MaestroContable.PeriodRow tempPeriodROW = tempPeriodDT.Rows[0] as Elredor.NavegaDoc.Data.MaestroContable.PeriodRow;
                    // The period number is the Period table's row count before the import: the
                    // first period is 0, the next 1. The third-party, account and tax queries
                    // filter on it, and getContaTaxTable stores it as Period_Id.
                    tempPeriodROW[StringTable.ae(-1205072134)] = navegaDocContable.Tables[StringTable.ae(-1205071018)].Rows.Count;
                    // Stores the company number from getContaCompany, carried in as titulo, so the
                    // period row points back to its company row.
                    tempPeriodROW[StringTable.ae(-1205075193)] = titulo;
                    navegaDocContable.Tables[StringTable.ae(-1205071018)].ImportRow(tempPeriodROW);
 
                    return tempPeriodROW;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Runs two queries on the period number and merges both results into the same third-party
        /// table. The results are merged by primary key if that table defines one. Each query has
        /// its own try, so a failure in the first does not stop the second.
        /// </summary>
        private void getContaThirdPartyTable(Neutral_BBDD.Neutral_BBDD contaSolDataBase, Elredor.NavegaDoc.Data.MaestroContable.PeriodRow periodo, ref Elredor.NavegaDoc.Data.MaestroContable navegaDocContable)
        {
            string sqlCMD = string.Format(StringTable.ae(-1205072150), escapeSql(periodo[StringTable.ae(-1205072134)].ToString()));

            NavegaDoc.Data.MaestroContable.TerceroDataTable tempTerceroDT = new Elredor.NavegaDoc.Data.MaestroContable.TerceroDataTable();

            try
            {
                contaSolDataBase.consulta(sqlCMD, tempTerceroDT);
                navegaDocContable.Tables[StringTable.ae(-1205073221)].Merge(tempTerceroDT);
            }
            catch
            {
            }

            sqlCMD = string.Format(StringTable.ae(-1205073235), escapeSql(periodo[StringTable.ae(-1205072134)].ToString()));
            NavegaDoc.Data.MaestroContable.TerceroDataTable tempTerceroProv = new Elredor.NavegaDoc.Data.MaestroContable.TerceroDataTable();

            try
            {
                contaSolDataBase.consulta(sqlCMD, tempTerceroProv);
                navegaDocContable.Tables[StringTable.ae(-1205073221)].Merge(tempTerceroProv);
            }
            catch
            {
            }
        }

        private void getContaRecordTable(Neutral_BBDD.Neutral_BBDD contaSolDataBase, Elredor.NavegaDoc.Data.MaestroContable.PeriodRow periodo, ref Elredor.NavegaDoc.Data.MaestroContable navegaDocContable)
        {
        }

        /// <summary>
        /// Reads the period's accounts using the period number and the value from
        /// createNewPeriodRow, and merges them into the account table. Any error leaves that table
        /// as it was.
        /// </summary>
        private void getContaAccountTable(Neutral_BBDD.Neutral_BBDD contaSolDataBase, Elredor.NavegaDoc.Data.MaestroContable.PeriodRow periodo, int ejercicioID, ref Elredor.NavegaDoc.Data.MaestroContable navegaDocContable)
        {
            string sqlCMD = string.Format(StringTable.ae(-1205061929), escapeSql(periodo[StringTable.ae(-1205072134)].ToString()), ejercicioID);
            NavegaDoc.Data.MaestroContable.BookAccountDataTable tempAccountDT = new Elredor.NavegaDoc.Data.MaestroContable.BookAccountDataTable();

            try
            {
                contaSolDataBase.consulta(sqlCMD, tempAccountDT);
                navegaDocContable.Tables[StringTable.ae(-1205063550)].Merge(tempAccountDT);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns the period's accounts into tax-subaccount rows, one per applicable percentage.
        /// TipoIVA is 1 for accounts with either tax prefix, crossed with taxesList_iva. It is 3
        /// for the second tax prefix, crossed with taxesList_477 without repeats. It is 2 for the
        /// two withholding prefixes, crossed with taxesList_4751. The prefixes are the ones
        /// getEntryCategory uses for its Tax and Withholding categories.
        /// </summary>
        private void getContaTaxTable(Neutral_BBDD.Neutral_BBDD contaSolDataBase, Elredor.NavegaDoc.Data.MaestroContable.PeriodRow periodo, int periodoejercicio, ref Elredor.NavegaDoc.Data.MaestroContable navegaDocContable)
        {
            // These three numbers are the TipoIVA codes written into the rows; despite the names
            // they are not counters and never change.
            int countPayableTable = 1;
            int countReceivableTable = 2;
            int countTaxTable = 3;

            // Holds the type-3 code and percentage pairs already written, so that a percentage
            // listed twice in taxesList_477, or a code returned twice, adds its row only once.
            List<CuentaPorcentaje> CuentasConPorcentaje = new List<CuentaPorcentaje>();

            string sqlCMD = string.Format(StringTable.ae(-1205063504),
                                            escapeSql(periodo[StringTable.ae(-1205072134)].ToString()),
                                            periodoejercicio,
                                            Convert.ToInt32(DTS_Utils.Utils.TiposIva._IT0),
                                            Convert.ToInt32(DTS_Utils.Utils.TiposIva._ITEX));
            DataTable dataTable = new DataTable();

            try
            {
                contaSolDataBase.consulta(sqlCMD, dataTable);

                foreach (DataRow dr in dataTable.Rows)
                {
                    // Account codes shorter than four characters make Substring throw. The catch
                    // then ends the loop for the rest of the rows, keeping those already added.
                    if (dr[StringTable.ae(-1205070404)].ToString().Substring(0, 3) == StringTable.ae(-1205060698) || dr[StringTable.ae(-1205070404)].ToString().Substring(0, 3) == StringTable.ae(-1205061028))
                    {
                        // An account with a tax prefix gets one type-1 row per entry of
                        // taxesList_iva. For example, three rates give three rows with the same
                        // code and title.
                        for (int i = 0; i < DTS_Utils.Utils.taxesList_iva.Count; i++)
                        {
                            MaestroContable.SubctaImpuestoRow tempSubaccountRow = navegaDocContable.SubctaImpuesto.NewSubctaImpuestoRow();
                            tempSubaccountRow.Codigo = dr[StringTable.ae(-1205070404)].ToString().Trim();
                            tempSubaccountRow.Titulo = dr[StringTable.ae(-1205061038)].ToString().Trim();
                            tempSubaccountRow.PorcentajeIVA = DTS_Utils.Utils.taxesList_iva[i].ToString().Trim();

                            tempSubaccountRow.TipoIVA = countPayableTable.ToString();
                            tempSubaccountRow.Period_Id = Convert.ToInt32(periodo[StringTable.ae(-1205072134)]);

                            navegaDocContable.SubctaImpuesto.Rows.Add(tempSubaccountRow);
                        }

                        // Accounts with the second tax prefix also get type-3 rows, so they appear
                        // under both type 1 and type 3.
                        if (dr[StringTable.ae(-1205070404)].ToString().Substring(0, 3) == StringTable.ae(-1205061028))
                        {
                            for (int i = 0; i < DTS_Utils.Utils.taxesList_477.Count; i++)
                            {
                                CuentaPorcentaje Temp = new CuentaPorcentaje();
                                Temp.code = dr[StringTable.ae(-1205070404)].ToString().Trim();
                                Temp.porcentaje = Convert.ToDouble(DTS_Utils.Utils.taxesList_477[i]);
                                Temp.tipo_impuesto = countTaxTable;
                                // Contains uses the struct's default equality, which compares
                                // code, percentage and type together.
                                if (!CuentasConPorcentaje.Contains(Temp))
                                {
                                    MaestroContable.SubctaImpuestoRow tempSubaccountRow = navegaDocContable.SubctaImpuesto.NewSubctaImpuestoRow();
                                    tempSubaccountRow.Codigo = dr[StringTable.ae(-1205070404)].ToString().Trim();
                                    tempSubaccountRow.Titulo = dr[StringTable.ae(-1205061038)].ToString().Trim();
                                    tempSubaccountRow.PorcentajeIVA = DTS_Utils.Utils.taxesList_477[i].ToString().Trim();

                                    tempSubaccountRow.TipoIVA = countTaxTable.ToString();
                                    tempSubaccountRow.Period_Id = Convert.ToInt32(periodo[StringTable.ae(-1205072134)]);

                                    navegaDocContable.SubctaImpuesto.Rows.Add(tempSubaccountRow);
                                    CuentasConPorcentaje.Add(Temp);
                                }
                            }
                        }
                    }

                    // The withholding test is separate from the tax test, so an account matching
                    // both groups gets both sets of rows.
                    if (dr[StringTable.ae(-1205070404)].ToString().Substring(0, 4) == StringTable.ae(-1205061051) || dr[StringTable.ae(-1205070404)].ToString().Substring(0, 3) == StringTable.ae(-1205060998))
                    {
                        for (int i = 0; i < DTS_Utils.Utils.taxesList_4751.Count; i++)
                        {
                            MaestroContable.SubctaImpuestoRow tempSubaccountRow = navegaDocContable.SubctaImpuesto.NewSubctaImpuestoRow();
                            tempSubaccountRow.Codigo = dr[StringTable.ae(-1205070404)].ToString().Trim();
                            tempSubaccountRow.Titulo = dr[StringTable.ae(-1205061038)].ToString().Trim();
                            tempSubaccountRow.PorcentajeIVA = DTS_Utils.Utils.taxesList_4751[i].ToString().Trim();

                            tempSubaccountRow.TipoIVA = countReceivableTable.ToString();
                            tempSubaccountRow.Period_Id = Convert.ToInt32(periodo[StringTable.ae(-1205072134)]);

                            navegaDocContable.SubctaImpuesto.Rows.Add(tempSubaccountRow);
                        }
                    }
                }
            }
            catch
            {
            }

            // Runs even after an error, so the rows added before it are kept and marked unchanged
            // rather than pending additions.
            navegaDocContable.SubctaImpuesto.AcceptChanges();
        }

        /// <summary>
        /// Same pattern as getContaThirdPartyTable: two queries on the period number and the
        /// createNewPeriodRow value, both merged into the third-party account table, each guarded
        /// on its own.
        /// </summary>
        private void getContaThirdPartyAccountTable(Neutral_BBDD.Neutral_BBDD contaSolDataBase, Elredor.NavegaDoc.Data.MaestroContable.PeriodRow periodo, int ejercicioID, ref Elredor.NavegaDoc.Data.MaestroContable navegaDocContable)
        {
            string sqlCMD = string.Format(StringTable.ae(-1205061008), escapeSql(periodo[StringTable.ae(-1205072134)].ToString()), ejercicioID);
            NavegaDoc.Data.MaestroContable.TerceroCuentasDataTable tempThirdPAccountDT = new Elredor.NavegaDoc.Data.MaestroContable.TerceroCuentasDataTable();

            try
            {
                contaSolDataBase.consulta(sqlCMD, tempThirdPAccountDT);
                navegaDocContable.Tables[StringTable.ae(-1205066289)].Merge(tempThirdPAccountDT);
            }
            catch
            {
            }

            sqlCMD = string.Format(StringTable.ae(-1205066246), escapeSql(periodo[StringTable.ae(-1205072134)].ToString()), ejercicioID);
            tempThirdPAccountDT = new Elredor.NavegaDoc.Data.MaestroContable.TerceroCuentasDataTable();

            try
            {
                contaSolDataBase.consulta(sqlCMD, tempThirdPAccountDT);
                navegaDocContable.Tables[StringTable.ae(-1205066289)].Merge(tempThirdPAccountDT);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the pickable list. For every data folder it reads the companies, then the periods
        /// of each company, drops periods found in periodsToExclude, and drops companies left with
        /// no period. The survivors are merged into a DataSet holding one company table and one
        /// period table.
        /// </summary>
        public System.Data.DataSet PopulateCompaniesAndPeriodsDataTables(string softwarePath, List<string> ubicaciones, ImportData.CompanyDataTable companiesToExclude, ImportData.PeriodDataTable periodsToExclude)
        {
            DataSet ds = new DataSet();
            ImportData.CompanyDataTable companies = new ImportData.CompanyDataTable();
            ImportData.PeriodDataTable periods = new ImportData.PeriodDataTable();
            
            ds.Tables.Add(companies);
            ds.Tables.Add(periods);

            foreach (string pathToData in ubicaciones)
            {
                ImportData.CompanyDataTable tempCompany = GetCompanies(softwarePath, pathToData);
                // Walks backwards so that removing the current company does not shift the indexes
                // of the companies not yet visited. The same reason applies to the period loop
                // below.
                for (int i = tempCompany.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow companyRow = tempCompany.Rows[i];

                    ImportData.PeriodDataTable tempPeriod = GetPeriods(pathToData, companyRow[StringTable.ae(-1205070404)].ToString());
                    for (int j = tempPeriod.Rows.Count - 1; j >= 0; j--)
                    {
                        DataRow periodRow = tempPeriod.Rows[j];

                        // Matches an excluded period on two columns of periodsToExclude. One value
                        // is the period's identifier with the same characters removed as in
                        // createAssentDetailRecord's document GUID; the other is the period code.
                        DataRow[] foundPeriod = periodsToExclude.Select(string.Format(StringTable.ae(-1205065892), periodRow[StringTable.ae(-1205075090)].ToString().Replace(StringTable.ae(-1205065866), string.Empty), periodRow[StringTable.ae(-1205070404)].ToString()));

                        if (foundPeriod.Length > 0)
                            tempPeriod.Rows.Remove(periodRow);
                    }

                    // With three periods of which all three are excluded, the company row is
                    // removed and nothing is merged. With one left, only that period is merged and
                    // the company stays.
                    if (tempPeriod.Rows.Count > 0)
                        periods.Merge(tempPeriod);
                    else
                        tempCompany.Rows.Remove(companyRow);
                }

                companies.Merge(tempCompany);
            }

            return ds;
        }

        /// <summary>
        /// Obtiene la lista de posibles ubicaciones de bases de datos a partir del fichero de configuración
        /// </summary>
        /// <returns></returns>
        public List<string> GetUbicacionesDatos(string applicationPath)
        {
            // The INI file sits in applicationPath. When it is missing the list comes back empty.
            List<string> response = new List<string>();

            string navegadocIniFile = Path.Combine(applicationPath, StringTable.ae(-1205065874));

            //Si no existe el fichero devolvemos la lista vacia
            if (System.IO.File.Exists(navegadocIniFile))
            {
                // Probes sections numbered 0 to 98 through the section template, reading the same
                // key in each; gaps in the numbering are skipped, not fatal.
                for (int i = 0; i < 99; i++)
                {
                    string ubicacionPath = GetPrivateProfileStringValue(navegadocIniFile, string.Format(StringTable.ae(-1205065960), i), StringTable.ae(-1205065980));

                    //Comprobamos que la ubicación sea un directorio existente
                    if (System.IO.Directory.Exists(ubicacionPath) && !response.Contains(ubicacionPath))
                    {
                        // A missing key reads as an empty string, which is not an existing
                        // directory, so it is not added. A folder listed twice is kept once, at
                        // its first position.
                        response.Add(ubicacionPath);
                    }
                }
            }

            return response;
        }

        private string GetPrivateProfileStringValue(string iniFilePath, string section, string key)
        {
            // Values longer than 254 characters come back truncated by the API, and its return
            // value is not checked.
            StringBuilder value = new StringBuilder(255);
            GetPrivateProfileString(section, key, string.Empty, value, 255, iniFilePath);
            return value.ToString();
        }

        /// <summary>
        /// Obtiene las empresas de contasol
        /// </summary>
        /// <param name="pathToSoftware"></param>
        /// <param name="pathToData"></param>
        /// <returns></returns>
        public ImportData.CompanyDataTable GetCompanies(string pathToSoftware, string pathToData)
        {
            // Reads the company list from the main database of a data folder, then keeps only
            // companies that have at least one period file. A folder without the main database
            // yields an empty table.
            ImportData.CompanyDataTable companies = new ImportData.CompanyDataTable();

            //Abrimos el fichero de la base de datos Contasol
            var connexion = new Elredor.Neutral_BBDD.Estructuras.ParametrosConexion { tipoServidorBBDD = Neutral_BBDD.Enumerados.TipoServidorBBDD.AccessJet4, baseDatos = Path.Combine(pathToData, StringTable.ae(-1205075160)) };

            if (System.IO.File.Exists(connexion.baseDatos))
            {
                Neutral_BBDD.Neutral_BBDD contaSolDataBase = new Elredor.Neutral_BBDD.Neutral_BBDD();
                contaSolDataBase.connectDataBase(connexion);
                // The data folder and the software folder both go into the query, so the returned
                // rows can carry them.
                string query = string.Format(StringTable.ae(-1205065928), escapeSql(pathToData), escapeSql(pathToSoftware));

                try
                {
                    contaSolDataBase.consulta(query, companies);
                }
                catch
                { }

                //Miramos alguno de los ficheros principales del ContaSOL y si no existe eliminamos la empresa.
                for (int i = companies.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow currentDataRow = companies.Rows[i];

                    // Uses the same company-code file pattern that GetPeriods scans, so a company
                    // kept here has at least one file GetPeriods will look at.
                    string[] databases = System.IO.Directory.GetFiles(pathToData, currentDataRow[StringTable.ae(-1205070404)].ToString() + StringTable.ae(-1205067678));

                    if (databases.Length == 0)
                        companies.Rows.Remove(currentDataRow);
                }

                contaSolDataBase.disconnectDataBase();
            }
            return companies;
        }

        public ImportData.PeriodDataTable GetPeriods(string pathToData, string codigoEmpresa)
        {
            ImportData.PeriodDataTable periods = new ImportData.PeriodDataTable();

            // Every file matching the company code plus the pattern is treated as one period
            // database.
            string[] databases = System.IO.Directory.GetFiles(pathToData, codigoEmpresa + StringTable.ae(-1205067678));

            foreach (string db in databases)
            {
                string dbName = System.IO.Path.GetFileNameWithoutExtension(db);
                string periodID = string.Empty;
                // GetFiles returns full paths, and Path.Combine returns its second argument
                // unchanged when that argument is rooted, so this is the file path itself. The
                // same holds for the connection path built below.
                string periodPhysicalPath = System.IO.Path.Combine(pathToData, db);

                // Names of four characters or fewer are skipped, since the period id is taken from
                // the last four characters: a file named XYZ0007 gives the id 0007.
                if (dbName.Length > 4 && System.IO.File.Exists(periodPhysicalPath))
                {
                    periodID = dbName.Substring(dbName.Length - 4, 4);

                    //Sacamos los datos
                    var connexion = new Elredor.Neutral_BBDD.Estructuras.ParametrosConexion { tipoServidorBBDD = Neutral_BBDD.Enumerados.TipoServidorBBDD.AccessJet4, baseDatos = Path.Combine(pathToData, periodPhysicalPath) };

                    Neutral_BBDD.Neutral_BBDD contaSolDataBase = new Elredor.Neutral_BBDD.Neutral_BBDD();
                    // A file that fails to open or query is skipped silently. disconnectDataBase
                    // runs afterwards in any case, being outside the try.
                    try
                    {
                        contaSolDataBase.connectDataBase(connexion);

                        ImportData.PeriodDataTable tempPeriod = new ImportData.PeriodDataTable();

                        contaSolDataBase.consulta(string.Format(StringTable.ae(-1205067757), escapeSql(periodID), escapeSql(periodPhysicalPath)), tempPeriod);

                        periods.Merge(tempPeriod);
                    }
                    catch
                    { }
                    contaSolDataBase.disconnectDataBase();
                }
            }
            return periods;
        }

        /// <summary>
        /// The ContaSol data file used by the export checks comes from the first COMPANYOWNER row's
        /// PATHINSWG, converted back to a physical path. There must be at least one COMPANYOWNER
        /// row.
        /// </summary>
        public string GetContaSOLDataPath(MAESTROCONTABLE currentExportedData)
        {
            MAESTROCONTABLE.COMPANYOWNERRow co = currentExportedData.COMPANYOWNER[0];
            string navegadocPhysicalFile = co.PATHINSWG.ToString().Trim();
            string phisicalPath = DTS_Utils.Utils.TransformNavegadocFilePathToPhisicalFilePath(navegadocPhysicalFile);
            return phisicalPath;
        }

        /// <summary>
        /// Obtiene el path físico de la carpeta de Contasol
        /// </summary>
        /// <param name="currentExportedData"></param>
        /// <returns></returns>
        public string GetContaSOLPath(Elredor.Import_Export.Data.MAESTROCONTABLE currentExportedData)
        {
            // Uses FIELD01 of the first COMPANYOWNER row as the NavegaDoc form of the ContaSol
            // folder.
            MAESTROCONTABLE.COMPANYOWNERRow co = currentExportedData.COMPANYOWNER[0];
            string navegadocPhysicalFolder = co.FIELD01.ToString().Trim();
            navegadocPhysicalFolder = DTS_Utils.Utils.TransformNavegadocFolderPathToPhisicalFolderPath(navegadocPhysicalFolder);
            return navegadocPhysicalFolder;
        }

        internal bool ExportToContaSol(Elredor.Import_Export.Data.MAESTROCONTABLE exportedData, IWin32Window w32win)
        {
            // The timestamp makes a new temporary folder for each export. That matters because
            // every file is created with FileMode.CreateNew, which throws if the file already
            // exists.
            string timestamp = DateTime.Now.ToString(StringTable.ae(-1205067612));
            string tempPath = GetTempDir() + StringTable.ae(-1205066927) + timestamp;

            string contASOLPath = GetContaSOLPath(exportedData);

            string currentpath = AppDomain.CurrentDomain.BaseDirectory;
            string harvestlogpath = contASOLPath + StringTable.ae(-1205066944);
            string companyownercode = getCompanyOwnerCode(exportedData);
            string year_ejer = getCompanyOwnerYear(exportedData);
            // The three values come from the localized string resources and end up as the last
            // three lines of the parameter file.
            string lpc_NumPeriodo = Multilenguaje.Multilenguaje.GetString(StringTable.ae(-1205066893));
            string lpc_NumDigits = Multilenguaje.Multilenguaje.GetString(StringTable.ae(-1205066981));
            string lpc_TipoDatos = Multilenguaje.Multilenguaje.GetString(StringTable.ae(-1205067007));

            // WriteExportFiles receives tempPath both as work folder and as destination; the log
            // path passed here is replaced inside it.
            bool result = WriteExportFiles(exportedData, tempPath, tempPath, harvestlogpath, companyownercode, year_ejer, lpc_NumPeriodo, lpc_NumDigits, lpc_TipoDatos);

            if (result)
            {
                // The batch file is looked for under the application base directory. Its
                // parameters point at the parameter file written by CreateHarvestIni, since both
                // use the same suffix.
                string batch_path = String.Format(StringTable.ae(-1205066798), currentpath);
                string batch_parameters = String.Format(StringTable.ae(-1205066764), tempPath + StringTable.ae(-1205066774));
                string error_message = string.Empty;

                // When the batch file does not exist, result stays true even though no process
                // ran.
                if (File.Exists(batch_path))
                {
                    result = DTS_Utils.Utils.ExecProcess(batch_path, batch_parameters, false, true, ref error_message);
                }
            }

            return result;
        }

        internal bool WriteExportFiles(Elredor.Import_Export.Data.MAESTROCONTABLE data, string tempPath, string destPath, string logPath, string companyOwnerCode, string year_ejer, string lpc_NumPeriodo, string lpc_NumDigits, string lpc_TipoDatos)
        {
            bool result = true;
            // Stores the folder for the later GetExportedResult call on this instance, before any
            // file is written.
            ContaSOLPath = tempPath;
            string contaSOLDataPath = GetContaSOLDataPath(data);
            // The logPath argument is replaced by the folder that contains the ContaSol data file.
            logPath = System.IO.Path.GetDirectoryName(contaSOLDataPath);
            // Must run before the entry file is written, because createAssentFile and the invoice
            // files read TERNIF from the entries.
            fillThirdPartyData(data);

            try
            {
                Directory.CreateDirectory(tempPath);
                // The parameter file comes first. The account file must come before the customer
                // and provider files, because it adds and sets the flag column they skip on. The
                // entry file must come before both invoice files, because it adds the entry status
                // column and stores the register numbers they read.
                CreateHarvestIni(tempPath + StringTable.ae(-1205066774), tempPath, logPath, companyOwnerCode, year_ejer, StringTable.ae(-1205066867), lpc_NumPeriodo, lpc_NumDigits, lpc_TipoDatos);

                //Creamos los ficheros
                createAccountFile(tempPath + StringTable.ae(-1205066875), data.CUENTANUEVA);
                createCustomerFile(tempPath + StringTable.ae(-1205066826), data.CUENTANUEVA);
                createProviderFile(tempPath + StringTable.ae(-1205066841), data.CUENTANUEVA);
                createAssentFile(tempPath + StringTable.ae(-1205067176), data.ASIENTO, data.APUNTE, contaSOLDataPath, data.CUENTANUEVA, data.DATOSUSUARIO);
                createIssuedInvoiceFile(tempPath + StringTable.ae(-1205067191), data.ASIENTO, data.APUNTE);
                createReceivedInvoiceFile(tempPath + StringTable.ae(-1205067142), data.ASIENTO, data.APUNTE);
            }
            catch (System.Exception ex)
            {
                // On any failure the whole dataset is dumped as XML to the log before the
                // exception is rethrown. When no exception occurs the method returns true.
                System.IO.MemoryStream MemStr = new System.IO.MemoryStream();
                data.WriteXml(MemStr);
                MemStr.Seek(0, System.IO.SeekOrigin.Begin);
                System.IO.StreamReader sr = new System.IO.StreamReader(MemStr);

                string mensajevolcado = sr.ReadToEnd();
                WriteLog(mensajevolcado);
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Writes eight lines in a fixed order that the external process reads by position: work
        /// folder, data path, company code, year, separator, then the three localized values.
        /// </summary>
        private static void CreateHarvestIni(string harvestFile, string localiza, string dataPath, string companyOwnerCode, string year, string reports, string lpc_NumPeriodo, string lpc_NumDigits, string lpc_TipoDatos)
        {
            FileStream fs = new FileStream(harvestFile, FileMode.CreateNew, FileAccess.Write);
            StreamWriter wr = new StreamWriter(fs, Encoding.GetEncoding(StringTable.ae(-1205067157)));
            wr.WriteLine(localiza);
            wr.WriteLine(dataPath);
            wr.WriteLine(companyOwnerCode);
            wr.WriteLine(year);
            wr.WriteLine(reports);
            wr.WriteLine(lpc_NumPeriodo);
            wr.WriteLine(lpc_NumDigits);
            wr.WriteLine(lpc_TipoDatos);
            wr.Flush(); wr.Close(); fs.Close(); fs.Dispose();
        }

        /// <summary>
        /// Writes one account record per CUENTANUEVA row, after making sure the flag column exists.
        /// When the filter built from the row's code matches any account rows, the record is not
        /// written and the row gets the flag value instead, which createCustomerFile and
        /// createProviderFile skip.
        /// </summary>
        private static void createAccountFile(string filePath, MAESTROCONTABLE.CUENTANUEVADataTable accounts)
        {
            FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(StringTable.ae(-1205067157)));
            addDeleteFlagToAccounts(accounts);

            foreach (MAESTROCONTABLE.CUENTANUEVARow row in accounts)
            {
                DataRow[] selection = accounts.Select(string.Format(StringTable.ae(-1205067240), row[StringTable.ae(-1205071572)].ToString()));

                if (selection.Length == 0)
                {
                    sw.WriteLine(createAccountRecord(row));
                }
                else
                    row[StringTable.ae(-1205067263)] = StringTable.ae(-1205070501);
            }
            sw.Flush(); sw.Close(); fs.Close(); fs.Dispose();
        }

        /// <summary>
        /// Layout: fixed prefix, code cut to 10, title cut to 40, title again cut to 255, three
        /// fixed fields and a closing delimiter. A 60-character title gives a 40-character field
        /// followed by the full 60 characters.
        /// </summary>
        private static string createAccountRecord(MAESTROCONTABLE.CUENTANUEVARow row)
        {
            string delimit = StringTable.ae(-1205066867);
            string accountRecord = string.Empty;

            accountRecord = StringTable.ae(-1205067222);
            accountRecord += delimit + row.CODIGO.Substring(0, Math.Min(10, row.CODIGO.Length));
            accountRecord += delimit + row.TITULO.Substring(0, Math.Min(40, row.TITULO.Length));
            accountRecord += delimit + row.TITULO.Substring(0, Math.Min(255, row.TITULO.Length));

            for (int i = 0; i < 3; i++)
                accountRecord += StringTable.ae(-1205067041);

            accountRecord += delimit;

            return accountRecord;
        }

        /// <summary>
        /// Writes a record for every account that IsCuentaCliente accepts and that
        /// createAccountFile did not flag.
        /// </summary>
        private static void createCustomerFile(string filePath, MAESTROCONTABLE.CUENTANUEVADataTable accounts)
        {
            FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(StringTable.ae(-1205067157)));

            foreach (MAESTROCONTABLE.CUENTANUEVARow row in accounts)
            {
                if (!DTS_Utils.Utils.IsCuentaCliente(row.CODIGO))
                    continue;
                if (row[StringTable.ae(-1205067263)].ToString() == StringTable.ae(-1205070501))
                    continue;
                sw.WriteLine(createCustomerRecord(row));
            }
            sw.Flush(); sw.Close(); fs.Close(); fs.Dispose();
        }

        /// <summary>
        /// Fields are positional, so each bare delimiter and each repeated fixed piece reserves a
        /// column left empty. Widths: code 10, title 40, NIF 18, name 100, address 40, postal code
        /// 5, town 30, province 20, phone 12, fax 12, e-mail 50, web 50. Removing or adding a
        /// delimiter shifts every later field.
        /// </summary>
        private static string createCustomerRecord(MAESTROCONTABLE.CUENTANUEVARow row)
        {
            string delimit = StringTable.ae(-1205066867);
            string customerRecord = string.Empty;

            customerRecord += StringTable.ae(-1205067050);
            customerRecord += delimit + row.CODIGO.Substring(0, Math.Min(10, row.CODIGO.Length));
            customerRecord += delimit + getAccountTypeFlag(row.CODIGO);
            customerRecord += delimit + row.TITULO.Substring(0, Math.Min(40, row.TITULO.Length));
            customerRecord += StringTable.ae(-1205067061);
            customerRecord += delimit + row.NIF.Substring(0, Math.Min(18, row.NIF.Length));
            customerRecord += StringTable.ae(-1205067041);

            for (int i = 0; i < 7; i++)
                customerRecord += delimit;

            customerRecord += delimit + getPlannigTypeCompany();
            customerRecord += delimit + getPlannigFlagCompany();
            customerRecord += StringTable.ae(-1205067070);
            customerRecord += delimit + getPlannigFlagBalance();
            customerRecord += delimit + getPlannigFlagTaxes();
            customerRecord += delimit + getPlannigFlagActive();
            customerRecord += StringTable.ae(-1205067070);
            customerRecord += StringTable.ae(-1205067070);

            customerRecord += delimit + row.TITULO.Substring(0, Math.Min(100, row.TITULO.Length));
            customerRecord += delimit;
            customerRecord += delimit + row.DIRECCION.Substring(0, Math.Min(40, row.DIRECCION.Length));
            customerRecord += delimit;
            customerRecord += delimit + row.CODPOSTAL.Substring(0, Math.Min(5, row.CODPOSTAL.Length));
            customerRecord += delimit + row.POBLACION.Substring(0, Math.Min(30, row.POBLACION.Length));
            customerRecord += delimit + row.PROVINCIA.Substring(0, Math.Min(20, row.PROVINCIA.Length));
            // getCountryCode ignores PAIS and returns the same value for every row.
            customerRecord += delimit + getCountryCode(row.PAIS);
            customerRecord += delimit + row.TELEFONO.Substring(0, Math.Min(12, row.TELEFONO.Length));
            customerRecord += delimit;
            customerRecord += delimit + row.FAX.Substring(0, Math.Min(12, row.FAX.Length));

            for (int i = 0; i < 8; i++)
                customerRecord += delimit;

            customerRecord += delimit + row.EMAIL.Substring(0, Math.Min(50, row.EMAIL.Length));
            customerRecord += delimit + row.WWW.Substring(0, Math.Min(50, row.WWW.Length));
            customerRecord += delimit;
            customerRecord += StringTable.ae(-1205067041);

            for (int i = 0; i < 7; i++)
                customerRecord += delimit;

            return customerRecord;
        }

        /// <summary>
        /// Same selection as createCustomerFile, but for accounts accepted by IsCuentaProveedor.
        /// </summary>
        private static void createProviderFile(string filePath, MAESTROCONTABLE.CUENTANUEVADataTable accounts)
        {
            FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(StringTable.ae(-1205067157)));

            foreach (MAESTROCONTABLE.CUENTANUEVARow row in accounts)
            {
                if (!(DTS_Utils.Utils.IsCuentaProveedor(row.CODIGO)))
                    continue;
                if (row[StringTable.ae(-1205067263)].ToString() == StringTable.ae(-1205070501))
                    continue;
                sw.WriteLine(createProviderRecord(row));
            }
            sw.Flush(); sw.Close(); fs.Close(); fs.Dispose();
        }

        /// <summary>
        /// Differs from the customer layout in three ways: it has no account-type field, the title
        /// in the second field is cut to 100, and getPlannigFlagDefault is added before the balance
        /// flag. The rest of the positions match createCustomerRecord.
        /// </summary>
        private static string createProviderRecord(MAESTROCONTABLE.CUENTANUEVARow row)
        {
            string delimit = StringTable.ae(-1205066867);
            string providerRecord = string.Empty;

            providerRecord += StringTable.ae(-1205067018);
            providerRecord += delimit + row.CODIGO.Substring(0, Math.Min(10, row.CODIGO.Length));
            providerRecord += delimit + row.TITULO.Substring(0, Math.Min(100, row.TITULO.Length));
            providerRecord += StringTable.ae(-1205067061);
            providerRecord += delimit + row.NIF.Substring(0, Math.Min(18, row.NIF.Length));
            providerRecord += StringTable.ae(-1205067041);

            for (int i = 0; i < 7; i++)
                providerRecord += delimit;

            providerRecord += delimit + getPlannigTypeCompany();
            providerRecord += delimit + getPlannigFlagCompany();
            providerRecord += StringTable.ae(-1205067070);
            providerRecord += delimit + getPlannigFlagDefault();
            providerRecord += delimit + getPlannigFlagBalance();
            providerRecord += delimit + getPlannigFlagTaxes();
            providerRecord += delimit + getPlannigFlagActive();
            providerRecord += StringTable.ae(-1205067070);
            providerRecord += StringTable.ae(-1205067070);

            providerRecord += delimit + row.TITULO.Substring(0, Math.Min(100, row.TITULO.Length));
            providerRecord += delimit;
            providerRecord += delimit + row.DIRECCION.Substring(0, Math.Min(40, row.DIRECCION.Length));
            providerRecord += delimit;
            providerRecord += delimit + row.CODPOSTAL.Substring(0, Math.Min(5, row.CODPOSTAL.Length));
            providerRecord += delimit + row.POBLACION.Substring(0, Math.Min(30, row.POBLACION.Length));
            providerRecord += delimit + row.PROVINCIA.Substring(0, Math.Min(20, row.PROVINCIA.Length));
            providerRecord += delimit + getCountryCode(row.PAIS);
            providerRecord += delimit + row.TELEFONO.Substring(0, Math.Min(12, row.TELEFONO.Length));
            providerRecord += delimit;
            providerRecord += delimit + row.FAX.Substring(0, Math.Min(12, row.FAX.Length));

            for (int i = 0; i < 8; i++)
                providerRecord += delimit;

            providerRecord += delimit + row.EMAIL.Substring(0, Math.Min(50, row.EMAIL.Length));
            providerRecord += delimit + row.WWW.Substring(0, Math.Min(50, row.WWW.Length));
            providerRecord += delimit;
            providerRecord += StringTable.ae(-1205067041);

            for (int i = 0; i < 7; i++)
                providerRecord += delimit;

            return providerRecord;
        }

        /// <summary>
        /// Writes the entry lines. The sales and purchases numbering starts are read once from the
        /// data file. Each ASIENTO row then gets a fresh counter from counterToken and has its
        /// lines validated and reordered. Valid entries write all their lines and advance the
        /// numbering of their ledger.
        /// </summary>
        private static void createAssentFile(string filePath, MAESTROCONTABLE.ASIENTODataTable assent, MAESTROCONTABLE.APUNTEDataTable assentdetail, string contasolDataPath, MAESTROCONTABLE.CUENTANUEVADataTable accounts, MAESTROCONTABLE.DATOSUSUARIODataTable settings)
        {
            FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(StringTable.ae(-1205067157)));

            addHarvestSucceedColumns(assentdetail);
            addHarvestSucceedColumns(assent);
            int counter = 0;
            // With a sales start of 15, three valid sales entries get 15, 16 and 17 even if
            // purchase entries sit between them, because each ledger advances separately.
            int salesNumber = getNextAssentNumber(LedgerKind.Sales, contasolDataPath);
            int purchasesNumber = getNextAssentNumber(LedgerKind.Purchases, contasolDataPath);
            int assentNumber = 0;

            foreach (MAESTROCONTABLE.ASIENTORow row in assent)
            {
                // Called before validation, so an entry that fails validation still uses up one
                // value of the stored counter.
                counter = counterToken(contasolDataPath);
                DataRow[] assentDetailRow = assentdetail.Select(string.Format(StringTable.ae(-1205067029), row.NUMASIENTO));

                if (validateAssentEntries(row, assentDetailRow, contasolDataPath, accounts))
                {
                    // Chosen after validation, so the ranking already written does not change
                    // which ledger is picked; getLedgerKind goes by the first tax line it meets.
                    LedgerKind kind = getLedgerKind(assentDetailRow);
                    assentNumber = (kind == LedgerKind.Sales) ? salesNumber : purchasesNumber;

                    foreach (DataRow detailRow in assentDetailRow)
                    {
                        // The counter stored here is what getAssentWasSent later uses to find the
                        // entry in ContaSol.
                        detailRow[StringTable.ae(-1205067118)] = counter.ToString();
                        // Requires at least one DATOSUSUARIO row; the first one supplies the
                        // client account for the document reference.
                        sw.WriteLine(createAssentDetailRecord((MAESTROCONTABLE.APUNTERow)detailRow, counter.ToString(), assentNumber, (MAESTROCONTABLE.DATOSUSUARIORow)settings.Rows[0]));
                    }

                    if (kind == LedgerKind.Sales)
                        salesNumber++;
                    else
                        purchasesNumber++;
                }
            }

            // Accepts the order, counter and register values just written, so they are no longer
            // pending changes.
            assentdetail.AcceptChanges();
            sw.Flush(); sw.Close(); fs.Close(); fs.Dispose();
        }

        /// <summary>
        /// Builds one positional entry line. The order column is padded to three characters on the
        /// left, and debit or credit is chosen by comparing DEBE_HABER with the same text used as
        /// padding. getSiiExportation also stores the register number on the row, which the invoice
        /// files read later.
        /// </summary>
        private static string createAssentDetailRecord(MAESTROCONTABLE.APUNTERow assentDetail, string counter, int assentNumber, MAESTROCONTABLE.DATOSUSUARIORow settings)
        {
            string delimit = StringTable.ae(-1205066867);
            string assentDetailRecor = string.Empty;

            assentDetailRecor += StringTable.ae(-1205067075);
            assentDetailRecor += StringTable.ae(-1205067086);
            assentDetailRecor += delimit + formatDate(assentDetail.FECHA);
            assentDetailRecor += delimit + counter;
            // fixLength pads on the left, so order 2 becomes the fill text twice followed by 2,
            // and a value over three characters keeps its first three.
            assentDetailRecor += delimit + fixLength(assentDetail[StringTable.ae(-1205067097)].ToString(), StringTable.ae(-1205070535), 3);
            assentDetailRecor += delimit + assentDetail.COD_SUBCTA.Substring(0, Math.Min(10, assentDetail.COD_SUBCTA.Length));
            assentDetailRecor += delimit + assentDetail.CONCEPTO.Substring(0, Math.Min(40, assentDetail.CONCEPTO.Length));
            assentDetailRecor += delimit + assentDetail.NUMREF.Substring(0, Math.Min(5, assentDetail.NUMREF.Length));
            assentDetailRecor += delimit + ((assentDetail.DEBE_HABER == StringTable.ae(-1205070535)) ? StringTable.ae(-1205068972) : StringTable.ae(-1205064363));
            assentDetailRecor += delimit + getFormatedAmmount(assentDetail.IMPORTE);
            assentDetailRecor += StringTable.ae(-1205067070);
            assentDetailRecor += StringTable.ae(-1205064371);
            assentDetailRecor += StringTable.ae(-1205067041);
            assentDetailRecor += delimit + getTaxCodeFromCountpayable(assentDetail.COD_SUBCTA);
            assentDetailRecor += delimit + getSiiExportation(assentDetail.COD_SUBCTA, assentNumber, assentDetail);
            assentDetailRecor += StringTable.ae(-1205064380);
            assentDetailRecor += StringTable.ae(-1205064380);
            assentDetailRecor += delimit;
            assentDetailRecor += delimit;
            // formatDate returns its input unchanged, so both timestamps are written exactly as
            // the date template formats them.
            assentDetailRecor += delimit + formatDate(DateTime.Now.ToString(StringTable.ae(-1205064327)));
            assentDetailRecor += delimit;
            assentDetailRecor += delimit + formatDate(DateTime.Now.ToString(StringTable.ae(-1205064327)));

            // The document GUID loses the same characters stripped in
            // PopulateCompaniesAndPeriodsDataTables. It is then combined with the client account
            // into a reference of at most 40 characters.
            string documentGuid = assentDetail.GUID_EFF2.Replace(StringTable.ae(-1205065866), string.Empty);
            string clientAccount = settings.IDCUENTACLIENTE;
            assentDetailRecor += delimit + DTS_Utils.Utils.GetUniversalDocumentReference(clientAccount, documentGuid, 40);

            return assentDetailRecor;
        }

        /// <summary>
        /// Writes one issued-invoice line per entry that validateAssentEntries did not mark. An
        /// entry needs at least one customer line and at least one tax line of this kind; otherwise
        /// nothing is written for it.
        /// </summary>
        private static void createIssuedInvoiceFile(string filePath, MAESTROCONTABLE.ASIENTODataTable assent, MAESTROCONTABLE.APUNTEDataTable assentdetail)
        {
            FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(StringTable.ae(-1205067157)));

            foreach (MAESTROCONTABLE.ASIENTORow row in assent)
            {
                if (row[StringTable.ae(-1205064344)].ToString() == StringTable.ae(-1205070535))
                    continue;

                // The customer filter is appended to the entry-number filter before formatting, so
                // NUMASIENTO fills the placeholder of the combined text.
                DataRow[] thirdPartyRows = assentdetail.Select(string.Format(StringTable.ae(-1205064432) + getCustomerAccountFilter(), row.NUMASIENTO));
                DataRow[] taxRows = assentdetail.Select(string.Format(StringTable.ae(-1205064398), row.NUMASIENTO));
                DataRow[] entryRows = assentdetail.Select(string.Format(StringTable.ae(-1205067029), row.NUMASIENTO));

                // The register number comes from the first customer line. It is the value
                // getSiiExportation stored there, or empty text when nothing was stored, since an
                // unset column reads as DBNull.
                if (taxRows.Length > 0 && thirdPartyRows.Length > 0)
                    sw.WriteLine(createIssuedInvoiceRecord(thirdPartyRows, taxRows, entryRows, thirdPartyRows[0][StringTable.ae(-1205064292)].ToString()));
            }
            sw.Flush(); sw.Close(); fs.Close(); fs.Dispose();
        }

        /// <summary>
        /// Uses the first customer line as the third party and up to three tax lines. With four tax
        /// lines, the fourth is ignored; with one, the other two slots are filled with placeholders
        /// by appendInvoiceAmounts.
        /// </summary>
        private static string createIssuedInvoiceRecord(DataRow[] thirdPartyRows, DataRow[] taxRows, DataRow[] entryRows, string registerNumber)
        {
            string delimit = StringTable.ae(-1205066867);
            string invoiceRecord = string.Empty;
            MAESTROCONTABLE.APUNTERow thirdParty = (MAESTROCONTABLE.APUNTERow)thirdPartyRows[0];
            MAESTROCONTABLE.APUNTERow tax1 = (MAESTROCONTABLE.APUNTERow)taxRows[0];
            MAESTROCONTABLE.APUNTERow tax2 = null;
            MAESTROCONTABLE.APUNTERow tax3 = null;
            if (taxRows.Length > 1) tax2 = (MAESTROCONTABLE.APUNTERow)taxRows[1];
            if (taxRows.Length > 2) tax3 = (MAESTROCONTABLE.APUNTERow)taxRows[2];

            invoiceRecord += StringTable.ae(-1205064308);
            invoiceRecord += delimit + registerNumber;
            invoiceRecord += StringTable.ae(-1205067061);
            // The operation code, the rectification code and the goods type are all taken from the
            // first tax line only.
            invoiceRecord += delimit + getOperationCode(tax1);
            invoiceRecord += delimit + thirdParty.NUMFACTURA.Substring(0, Math.Min(12, thirdParty.NUMFACTURA.Length));
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit + formatDate(thirdParty.FECHA_OP);
            invoiceRecord += delimit + formatDate(thirdParty.FECHA);
            invoiceRecord += delimit + getRectificationCode(tax1.TIPOOPERACION);
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += delimit + getPlannigFlagDefault();
            invoiceRecord += StringTable.ae(-1205064319);
            invoiceRecord += delimit + getGoodsType(tax1);
            invoiceRecord += delimit;
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit;
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit;
            invoiceRecord += StringTable.ae(-1205067041);

            return appendInvoiceAmounts(invoiceRecord, thirdParty, tax1, tax2, tax3, entryRows);
        }

        /// <summary>
        /// Same selection as createIssuedInvoiceFile, but the third party comes from provider lines
        /// and the tax lines come from their own filter.
        /// </summary>
        private static void createReceivedInvoiceFile(string filePath, MAESTROCONTABLE.ASIENTODataTable assent, MAESTROCONTABLE.APUNTEDataTable assentdetail)
        {
            FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(StringTable.ae(-1205067157)));

            foreach (MAESTROCONTABLE.ASIENTORow row in assent)
            {
                if (row[StringTable.ae(-1205064344)].ToString() == StringTable.ae(-1205070535))
                    continue;

                DataRow[] thirdPartyRows = assentdetail.Select(string.Format(StringTable.ae(-1205064432) + getProviderAccountFilter(), row.NUMASIENTO));
                DataRow[] taxRows = assentdetail.Select(string.Format(StringTable.ae(-1205064277), row.NUMASIENTO));
                DataRow[] entryRows = assentdetail.Select(string.Format(StringTable.ae(-1205067029), row.NUMASIENTO));

                if (taxRows.Length > 0 && thirdPartyRows.Length > 0)
                    sw.WriteLine(createReceivedInvoiceRecord(thirdPartyRows, taxRows, entryRows, thirdPartyRows[0][StringTable.ae(-1205064292)].ToString()));
            }
            sw.Flush(); sw.Close(); fs.Close(); fs.Dispose();
        }

        /// <summary>
        /// Same layout as createIssuedInvoiceRecord up to the dates, without the default flag and
        /// goods-type fields, before the shared amounts.
        /// </summary>
        private static string createReceivedInvoiceRecord(DataRow[] thirdPartyRows, DataRow[] taxRows, DataRow[] entryRows, string registerNumber)
        {
            string delimit = StringTable.ae(-1205066867);
            string invoiceRecord = string.Empty;
            MAESTROCONTABLE.APUNTERow thirdParty = (MAESTROCONTABLE.APUNTERow)thirdPartyRows[0];
            MAESTROCONTABLE.APUNTERow tax1 = (MAESTROCONTABLE.APUNTERow)taxRows[0];
            MAESTROCONTABLE.APUNTERow tax2 = null;
            MAESTROCONTABLE.APUNTERow tax3 = null;
            if (taxRows.Length > 1) tax2 = (MAESTROCONTABLE.APUNTERow)taxRows[1];
            if (taxRows.Length > 2) tax3 = (MAESTROCONTABLE.APUNTERow)taxRows[2];

            invoiceRecord += StringTable.ae(-1205064683);
            invoiceRecord += delimit + registerNumber;
            invoiceRecord += StringTable.ae(-1205067061);
            invoiceRecord += delimit + getOperationCode(tax1);
            invoiceRecord += delimit + thirdParty.NUMFACTURA.Substring(0, Math.Min(12, thirdParty.NUMFACTURA.Length));
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit + formatDate(thirdParty.FECHA_OP);
            invoiceRecord += delimit + formatDate(thirdParty.FECHA);
            invoiceRecord += delimit + getRectificationCode(tax1.TIPOOPERACION);
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += delimit;
            invoiceRecord += StringTable.ae(-1205067041);

            return appendInvoiceAmounts(invoiceRecord, thirdParty, tax1, tax2, tax3, entryRows);
        }

        /// <summary>
        /// Appends the shared tail of both invoice layouts. The per-tax columns come in groups of
        /// three: VAT percentages, surcharge percentages, a fixed piece, then taxable bases, tax
        /// amounts and surcharge amounts. A missing tax slot gets the empty-amount placeholder.
        /// With only tax1, each group reads as its value followed by two placeholders.
        /// </summary>
        private static string appendInvoiceAmounts(string invoiceRecord, MAESTROCONTABLE.APUNTERow thirdParty, MAESTROCONTABLE.APUNTERow tax1, MAESTROCONTABLE.APUNTERow tax2, MAESTROCONTABLE.APUNTERow tax3, DataRow[] entryRows)
        {
            string delimit = StringTable.ae(-1205066867);
            string emptyAmount = StringTable.ae(-1205064266);
            MAESTROCONTABLE.APUNTERow[] taxes = { tax1, tax2, tax3 };

            // The inclusion flag and NIF are taken from the first tax line, while account code,
            // account title and total come from the third-party line.
            invoiceRecord += delimit + tax1.INCL_347_349;
            invoiceRecord += delimit + thirdParty.COD_SUBCTA.Substring(0, Math.Min(10, thirdParty.COD_SUBCTA.Length));
            invoiceRecord += delimit + thirdParty.TITULOCUENTA.Substring(0, Math.Min(40, thirdParty.TITULOCUENTA.Length));
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit + tax1.TERNIF;
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit + getInvoiceTotal(thirdParty);
            invoiceRecord += StringTable.ae(-1205067041);
            invoiceRecord += delimit + getPlannigFlagCompany();
            invoiceRecord += delimit + getWithholdingPercentage(entryRows);
            invoiceRecord += delimit + getWithholdingAmount(entryRows);

            foreach (MAESTROCONTABLE.APUNTERow tax in taxes)
                invoiceRecord += delimit + ((tax != null) ? getFormatedAmmount(tax.PORCENTAJE_IVA) : emptyAmount);

            foreach (MAESTROCONTABLE.APUNTERow tax in taxes)
                invoiceRecord += delimit + ((tax != null) ? getFormatedAmmount(tax.PORCENTAJE_RECEQUIV) : emptyAmount);

            invoiceRecord += StringTable.ae(-1205067070);

            foreach (MAESTROCONTABLE.APUNTERow tax in taxes)
                invoiceRecord += delimit + ((tax != null) ? getFormatedAmmount(tax.BASEIMPONIBLE) : emptyAmount);

            foreach (MAESTROCONTABLE.APUNTERow tax in taxes)
                invoiceRecord += delimit + ((tax != null) ? getTaxAmount(tax) : emptyAmount);

            foreach (MAESTROCONTABLE.APUNTERow tax in taxes)
                invoiceRecord += delimit + ((tax != null) ? getSurchargeAmount(tax, entryRows) : emptyAmount);

            invoiceRecord += delimit;

            // Eighteen fixed pieces close the record; they pad the columns the layout expects
            // after the amounts.
            for (int i = 0; i < 18; i++)
                invoiceRecord += StringTable.ae(-1205067070);

            return invoiceRecord;
        }

        //Comprueba que las subcuentas del asiento existan y ordena sus apuntes
        private static bool validateAssentEntries(DataRow assent, DataRow[] assentDetail, string contasolDataPath, MAESTROCONTABLE.CUENTANUEVADataTable accounts)
        {
            // Base ranks per category. Third-party lines always get 1, and each further line of a
            // category takes the next rank: withholdings 2, 3…, taxes 10, 11…, other 20…, bases
            // 30…. Ranks stay grouped only while a group has fewer lines than the gap to the next
            // base, for example up to eight withholdings.
            int withholdingOrder = 2;
            int taxOrder = 10;
            int otherOrder = 20;
            int taxableBaseOrder = 30;
            List<int> orders = new List<int>();
            // Stays true unless a line's account is missing from both CUENTANUEVA and the ContaSol
            // data file. The loop does not stop at the first missing account, so every line still
            // gets a rank.
            bool valid = true;

            Neutral_BBDD.Estructuras.ParametrosConexion datafileconection = getDataBaseConnection(contasolDataPath);
            DataTable datatable = new DataTable();
            Neutral_BBDD.Neutral_BBDD database = new Neutral_BBDD.Neutral_BBDD();
            database.connectDataBase(datafileconection);

            foreach (DataRow detailRow in assentDetail)
            {
                switch (getEntryCategory((MAESTROCONTABLE.APUNTERow)detailRow))
                {
                    case EntryCategory.ThirdParty:
                        detailRow[StringTable.ae(-1205067097)] = 1;
                        orders.Add(1);
                        break;
                    case EntryCategory.Withholding:
                        detailRow[StringTable.ae(-1205067097)] = withholdingOrder;
                        orders.Add(withholdingOrder);
                        withholdingOrder++;
                        break;
                    case EntryCategory.Tax:
                        detailRow[StringTable.ae(-1205067097)] = taxOrder;
                        orders.Add(taxOrder);
                        taxOrder++;
                        break;
                    case EntryCategory.Other:
                        detailRow[StringTable.ae(-1205067097)] = otherOrder;
                        orders.Add(otherOrder);
                        otherOrder++;
                        break;
                    case EntryCategory.TaxableBase:
                        detailRow[StringTable.ae(-1205067097)] = taxableBaseOrder;
                        orders.Add(taxableBaseOrder);
                        taxableBaseOrder++;
                        break;
                }

                // An account that is new in this export counts as existing. Only accounts not
                // found there are looked up in the data file.
                DataRow[] newAccounts = accounts.Select(string.Format(StringTable.ae(-1205064694), detailRow[StringTable.ae(-1205064652)].ToString()));
                if (newAccounts.Length == 0)
                {
                    datatable.Clear();
                    database.consulta(string.Format(StringTable.ae(-1205064669), escapeSql(detailRow[StringTable.ae(-1205064652)].ToString())), datatable);
                    if (datatable.Rows.Count == 0)
                    {
                        // The mark set here makes both invoice files skip the entry and makes
                        // getAssentWasSent report it as not exported.
                        assent[StringTable.ae(-1205064344)] = StringTable.ae(-1205070535);
                        valid = false;
                    }
                }
            }

            // Turns the sparse ranks into consecutive positions starting at 1. Ranks 1, 10, 11 and
            // 30 become 1, 2, 3 and 4, and two third-party lines both at rank 1 share position 1.
            int position = 1;
            orders.Sort();
            Dictionary<int, int> positions = new Dictionary<int, int>();
            foreach (int order in orders)
            {
                if (!positions.ContainsKey(order))
                {
                    positions.Add(order, position);
                    position++;
                }
            }

            // Rewrites each line's rank as its position. The column is an int added by
            // addHarvestSucceedColumns, so Convert.ToInt32 reads it back directly.
            foreach (DataRow detailRow in assentDetail)
                detailRow[StringTable.ae(-1205067097)] = positions[Convert.ToInt32(detailRow[StringTable.ae(-1205067097)])];

            datatable.Dispose();
            database.disconnectDataBase();
            database.Dispose();
            return valid;
        }

        /// <summary>
        /// Classifies a line by the leading characters of its subaccount code. All four prefixes
        /// are taken before any test, so codes must have at least four characters. The tests run in
        /// this order, and the first that matches wins.
        /// </summary>
        private static EntryCategory getEntryCategory(MAESTROCONTABLE.APUNTERow entry)
        {
            string group1 = entry.COD_SUBCTA.Substring(0, 1);
            string group2 = entry.COD_SUBCTA.Substring(0, 2);
            string group3 = entry.COD_SUBCTA.Substring(0, 3);
            string group4 = entry.COD_SUBCTA.Substring(0, 4);

            // A tax-prefix line counts as tax only when it carries a VAT percentage; without one
            // it falls through to the later tests.
            if ((group3 == StringTable.ae(-1205060698) || group3 == StringTable.ae(-1205061028)) && !string.IsNullOrEmpty(entry.PORCENTAJE_IVA))
                return EntryCategory.Tax;

            if (group4 == StringTable.ae(-1205061051) || group3 == StringTable.ae(-1205060998))
                return EntryCategory.Withholding;

            // Taxable-base lines are recognised by several one-, two- and three-character
            // prefixes, except one three-character prefix that is excluded from the group.
            if ((group1 == StringTable.ae(-1205064471) || group1 == StringTable.ae(-1205064479) || group1 == StringTable.ae(-1205064551)
                || group3 == StringTable.ae(-1205064559) || group3 == StringTable.ae(-1205064569) || group3 == StringTable.ae(-1205064515) || group3 == StringTable.ae(-1205064525)
                || group2 == StringTable.ae(-1205064535) || group2 == StringTable.ae(-1205064544))
                && group3 != StringTable.ae(-1205063849))
                return EntryCategory.TaxableBase;

            // Lines not caught above are third party when the shared helpers see a customer or
            // provider account, and Other otherwise.
            if (DTS_Utils.Utils.IsCuentaProveedor(entry.COD_SUBCTA) || DTS_Utils.Utils.IsCuentaCliente(entry.COD_SUBCTA))
                return EntryCategory.ThirdParty;

            return EntryCategory.Other;
        }

        private static int getNextAssentNumber(LedgerKind kind, string path)
        {
            if (kind == LedgerKind.Sales)
                return getNextSalesAssentNumber(path);
            else
                return getNextPurchasesAssentNumber(path);
        }

        /// <summary>
        /// Returns the value the sales query yields plus one, or 1 when it yields no row; a stored
        /// 41 gives 42. Errors from the query are not caught.
        /// </summary>
        private static int getNextSalesAssentNumber(string path)
        {
            int nextNumber = 1;
            Neutral_BBDD.Estructuras.ParametrosConexion datafileconection = getDataBaseConnection(path);
            DataTable datatable = new DataTable();
            Neutral_BBDD.Neutral_BBDD database = new Neutral_BBDD.Neutral_BBDD();
            database.connectDataBase(datafileconection);
            database.consulta(StringTable.ae(-1205063859), datatable);
            if (datatable.Rows.Count > 0)
                nextNumber = Convert.ToInt32(datatable.Rows[0][StringTable.ae(-1205063926)]) + 1;
            database.disconnectDataBase();
            database.Dispose();
            return nextNumber;
        }

        /// <summary>
        /// Same as getNextSalesAssentNumber, using the purchases query and its result column.
        /// </summary>
        private static int getNextPurchasesAssentNumber(string path)
        {
            int nextNumber = 1;
            Neutral_BBDD.Estructuras.ParametrosConexion datafileconection = getDataBaseConnection(path);
            DataTable datatable = new DataTable();
            Neutral_BBDD.Neutral_BBDD database = new Neutral_BBDD.Neutral_BBDD();
            database.connectDataBase(datafileconection);
            database.consulta(StringTable.ae(-1205063875), datatable);
            if (datatable.Rows.Count > 0)
                nextNumber = Convert.ToInt32(datatable.Rows[0][StringTable.ae(-1205063686)]) + 1;
            database.disconnectDataBase();
            database.Dispose();
            return nextNumber;
        }

        /// <summary>
        /// Appended to the entry-number filter in createIssuedInvoiceFile to keep only customer
        /// lines.
        /// </summary>
        private static string getCustomerAccountFilter()
        {
            return StringTable.ae(-1205063699);
        }

        /// <summary>
        /// Appended to the entry-number filter in createReceivedInvoiceFile to keep only provider
        /// lines.
        /// </summary>
        private static string getProviderAccountFilter()
        {
            return StringTable.ae(-1205064087);
        }

        /// <summary>
        /// Adds the export-time columns to APUNTE when missing, so several exports of the same
        /// dataset do not hit a duplicate column name. The first holds the counter from
        /// counterToken, the second a result value, and the third is the int order used by
        /// validateAssentEntries.
        /// </summary>
        private static void addHarvestSucceedColumns(MAESTROCONTABLE.APUNTEDataTable table)
        {
            if (!table.Columns.Contains(StringTable.ae(-1205067118)))
            {
                DataColumn doccolumn = new DataColumn(StringTable.ae(-1205067118));
                table.Columns.Add(doccolumn);
            }

            if (!table.Columns.Contains(StringTable.ae(-1205064137)))
            {
                DataColumn resultcolumn = new DataColumn(StringTable.ae(-1205064137));
                table.Columns.Add(resultcolumn);
            }

            if (!table.Columns.Contains(StringTable.ae(-1205067097)))
            {
                DataColumn ordercolumn = new DataColumn(StringTable.ae(-1205067097), typeof(int));
                table.Columns.Add(ordercolumn);
            }
        }

        /// <summary>
        /// Adds the entry status column that validateAssentEntries sets and the invoice writers and
        /// getAssentWasSent test.
        /// </summary>
        private static void addHarvestSucceedColumns(MAESTROCONTABLE.ASIENTODataTable table)
        {
            if (!table.Columns.Contains(StringTable.ae(-1205064344)))
            {
                DataColumn resultcolumn = new DataColumn(StringTable.ae(-1205064344));
                table.Columns.Add(resultcolumn);
            }
        }

        /// <summary>
        /// Adds the flag column that createAccountFile sets and the customer and provider writers
        /// test.
        /// </summary>
        private static void addDeleteFlagToAccounts(MAESTROCONTABLE.CUENTANUEVADataTable accounts)
        {
            if (!accounts.Columns.Contains(StringTable.ae(-1205067263)))
            {
                DataColumn deletedata = new DataColumn(StringTable.ae(-1205067263));
                accounts.Columns.Add(deletedata);
            }
        }

        /// <summary>
        /// Reads a stored counter, writes back that value plus one, and returns the value read: a
        /// stored 7 returns 7 and leaves 8. With no row it returns 1 without writing anything. With
        /// a value that does not parse, TryParse leaves 0, so it returns 0 and nothing is written.
        /// </summary>
        private static int counterToken(string path)
        {
            int filecontent = 1;
            Neutral_BBDD.Estructuras.ParametrosConexion datafileconection = getDataBaseConnection(path);
            DataTable datatable = new DataTable();

            Neutral_BBDD.Neutral_BBDD databasepath = new Neutral_BBDD.Neutral_BBDD();
            databasepath.connectDataBase(datafileconection);
            databasepath.consulta(StringTable.ae(-1205064153), datatable);

            if (datatable.Rows.Count > 0)
            {
                if (int.TryParse(Convert.ToString(datatable.Rows[0][StringTable.ae(-1205063945)]), out filecontent))
                {
                    databasepath.ejecutaCommando(string.Format(StringTable.ae(-1205063958), filecontent + 1));
                    // retorna el valor buscado después de incrementarlo en uno en la base de datos.
                }
            }
            databasepath.disconnectDataBase();
            databasepath.Dispose();
            return filecontent;
        }

        /// <summary>
        /// Returns the date text unchanged; every date in the files is written as it is stored.
        /// </summary>
        private static string formatDate(string date)
        {
            return date;
        }

        /// <summary>
        /// Codes shorter than two characters get no tax code. Codes in the first prefix list get
        /// one code, two other two-character prefixes get a second code, and the rest get none.
        /// </summary>
        private static string getTaxCodeFromCountpayable(string code)
        {
            if (code.Length < 2)
                return string.Empty;

            string group2 = code.Substring(0, 2);
            string group3 = code.Substring(0, 3);

            if (group2 == StringTable.ae(-1205064058) || group2 == StringTable.ae(-1205064003)
                || group3 == StringTable.ae(-1205064012) || group3 == StringTable.ae(-1205064022) || group3 == StringTable.ae(-1205064515) || group3 == StringTable.ae(-1205064525)
                || group3 == StringTable.ae(-1205064032) || group3 == StringTable.ae(-1205065386) || group3 == StringTable.ae(-1205065396) || group3 == StringTable.ae(-1205065406))
                return StringTable.ae(-1205065352);

            if (group2 == StringTable.ae(-1205065360) || group2 == StringTable.ae(-1205065369))
                return StringTable.ae(-1205065442);

            return string.Empty;
        }

        /// <summary>
        /// For codes in the union of both prefix lists of getTaxCodeFromCountpayable, pads the
        /// entry number to six characters and stores it on the line. Entry 42 gives four fill
        /// characters then 42. Other lines get an empty field and keep their column unset.
        /// </summary>
        private static string getSiiExportation(string code, int reference, MAESTROCONTABLE.APUNTERow assentDetail)
        {
            if (code.Length < 2)
                return string.Empty;

            string group2 = code.Substring(0, 2);
            string group3 = code.Substring(0, 3);

            if (group2 == StringTable.ae(-1205064058) || group2 == StringTable.ae(-1205064003)
                || group3 == StringTable.ae(-1205064012) || group3 == StringTable.ae(-1205064022) || group3 == StringTable.ae(-1205064515) || group3 == StringTable.ae(-1205064525)
                || group3 == StringTable.ae(-1205064032) || group3 == StringTable.ae(-1205065386) || group3 == StringTable.ae(-1205065396) || group3 == StringTable.ae(-1205065406)
                || group2 == StringTable.ae(-1205065360) || group2 == StringTable.ae(-1205065369))
            {
                string registerNumber = fixLength(reference.ToString(), StringTable.ae(-1205070535), 6);
                assentDetail[StringTable.ae(-1205064292)] = registerNumber;
                return registerNumber;
            }

            return string.Empty;
        }

        private static string getTaxAmount(MAESTROCONTABLE.APUNTERow taxRow)
        {
            return getFormatedAmmount(taxRow.IMPORTE);
        }

        /// <summary>
        /// Finds the line whose taxable base and surcharge percentage equal the tax line's as text,
        /// whose other column is empty and whose surcharge percentage is set, and formats its
        /// amount. Because the comparison is textual, values written differently such as 21 and
        /// 21.00 do not match. With no such line the placeholder is returned.
        /// </summary>
        private static string getSurchargeAmount(MAESTROCONTABLE.APUNTERow taxRow, DataRow[] assentDetail)
        {
            foreach (DataRow detailRow in assentDetail)
            {
                if (detailRow[StringTable.ae(-1205065450)].ToString() == taxRow.BASEIMPONIBLE
                    && detailRow[StringTable.ae(-1205065470)].ToString() == taxRow.PORCENTAJE_RECEQUIV
                    && string.IsNullOrEmpty(detailRow[StringTable.ae(-1205065432)].ToString())
                    && !string.IsNullOrEmpty(detailRow[StringTable.ae(-1205065470)].ToString()))
                    return getFormatedAmmount(detailRow[StringTable.ae(-1205065261)].ToString());
            }
            return StringTable.ae(-1205064266);
        }

        /// <summary>
        /// Adds up IMPORTE over the lines with the withholding prefixes used by getEntryCategory:
        /// 15.00 and 7.50 give 22.50. With none, the total is 0, formatted.
        /// </summary>
        private static string getWithholdingAmount(DataRow[] assentDetail)
        {
            decimal total = new decimal(0);
            foreach (DataRow detailRow in assentDetail)
            {
                MAESTROCONTABLE.APUNTERow entry = (MAESTROCONTABLE.APUNTERow)detailRow;
                string group4 = entry.COD_SUBCTA.Substring(0, 4);
                string group3 = entry.COD_SUBCTA.Substring(0, 3);
                if (group4 == StringTable.ae(-1205061051) || group3 == StringTable.ae(-1205060998))
                    total += Convert.ToDecimal(entry.IMPORTE);
            }
            return getFormatedAmmount(total.ToString());
        }

        /// <summary>
        /// Takes the percentage of the first withholding line only; later withholding lines with
        /// other rates are not reflected.
        /// </summary>
        private static string getWithholdingPercentage(DataRow[] assentDetail)
        {
            foreach (DataRow detailRow in assentDetail)
            {
                MAESTROCONTABLE.APUNTERow entry = (MAESTROCONTABLE.APUNTERow)detailRow;
                string group4 = entry.COD_SUBCTA.Substring(0, 4);
                string group3 = entry.COD_SUBCTA.Substring(0, 3);
                if (group4 == StringTable.ae(-1205061051) || group3 == StringTable.ae(-1205060998))
                    return getFormatedAmmount(entry.PORCENTAJE_RETENCION);
            }
            return StringTable.ae(-1205064266);
        }

        //Rellena el tercero de los apuntes que tienen contrapartida
        private static void fillThirdPartyData(MAESTROCONTABLE exportedData)
        {
            // Uses the first COMPANYOWNER row as the owner, so at least one must exist.
            MAESTROCONTABLE.COMPANYOWNERRow owner = (MAESTROCONTABLE.COMPANYOWNERRow)exportedData.COMPANYOWNER.Rows[0];
            string ownerNif = owner.NIF;

            foreach (MAESTROCONTABLE.APUNTERow entry in exportedData.APUNTE)
            {
                // Only lines with a counterpart and no third-party NIF yet are filled; lines
                // already carrying a NIF keep it.
                if (string.IsNullOrEmpty(entry.COD_CONTRA) || !string.IsNullOrEmpty(entry.TERNIF))
                    continue;

                // When the invoice holder is not the owner, the holder is taken as third party;
                // when it is the owner, the invoice's other party is taken instead. The NIFs are
                // compared after trimming.
                if (ownerNif.Trim() != entry.FACTURA_TITULAR_NIF.Trim())
                {
                    entry.TERNIF = entry.FACTURA_TITULAR_NIF;
                    entry.TERNOM = entry.FACTURA_TITULAR_NOMBRE;
                }
                else
                {
                    entry.TERNIF = entry.FACTURA_TERCERO_NIF;
                    entry.TERNOM = entry.FACTURA_TERCERO_NOMBRE;
                }
            }
        }

        private static string getInvoiceTotal(MAESTROCONTABLE.APUNTERow entry)
        {
            return getFormatedAmmount(entry.IMPORTE.ToString());
        }

        /// <summary>
        /// Text that does not parse under the current culture becomes 0, so an empty or non-numeric
        /// amount is still written as a formatted zero. The result uses the format template with
        /// invariant culture, then swaps one text for another.
        /// </summary>
        private static string getFormatedAmmount(string ammount)
        {
            decimal value = new decimal(0);
            decimal.TryParse(ammount, out value);
            string formated = value.ToString(StringTable.ae(-1205065275), CultureInfo.InvariantCulture).Replace(StringTable.ae(-1205065222), StringTable.ae(-1205065230));
            return formated;
        }

        /// <summary>
        /// Returns the first owner's code, or empty text when there is no COMPANYOWNER row;
        /// getCompanyOwnerYear and getCompanyOwnerEjer follow the same rule.
        /// </summary>
        private static string getCompanyOwnerCode(MAESTROCONTABLE exportedData)
        {
            string code = string.Empty;
            if (exportedData.COMPANYOWNER.Count > 0)
            {
                MAESTROCONTABLE.COMPANYOWNERRow co = exportedData.COMPANYOWNER[0];
                code = co.CODIGO;
            }
            return code;
        }

        private static string getCompanyOwnerYear(MAESTROCONTABLE exportedData)
        {
            string year = string.Empty;
            if (exportedData.COMPANYOWNER.Count > 0)
            {
                MAESTROCONTABLE.COMPANYOWNERRow co = exportedData.COMPANYOWNER[0];
                year = co.YEAR_EJER;
            }
            return year;
        }

        private static string getCompanyOwnerEjer(MAESTROCONTABLE exportedData)
        {
            string ejer = string.Empty;
            if (exportedData.COMPANYOWNER.Count > 0)
            {
                MAESTROCONTABLE.COMPANYOWNERRow co = exportedData.COMPANYOWNER[0];
                ejer = co.COD_EJER;
            }
            return ejer;
        }

        /// <summary>
        /// Codes under three characters and codes with one given prefix get the default flag, a
        /// second prefix gets the other flag, and anything else gets the default.
        /// </summary>
        private static string getAccountTypeFlag(string code)
        {
            if (code.Length < 3)
                return StringTable.ae(-1205070535);

            string group3 = code.Substring(0, 3);
            if (group3 == StringTable.ae(-1205065238))
                return StringTable.ae(-1205070535);
            if (group3 == StringTable.ae(-1205065248))
                return StringTable.ae(-1205070501);
            return StringTable.ae(-1205070535);
        }

        /// <summary>
        /// These getPlannig* helpers return fixed values; getPlannigFlagActive is the only one that
        /// returns the other value.
        /// </summary>
        static string getPlannigTypeCompany()
        {
            return StringTable.ae(-1205070535);
        }

        static string getPlannigFlagCompany()
        {
            return StringTable.ae(-1205070535);
        }

        static string getPlannigFlagBalance()
        {
            return StringTable.ae(-1205070535);
        }

        static string getPlannigFlagTaxes()
        {
            return StringTable.ae(-1205070535);
        }

        static string getPlannigFlagActive()
        {
            return StringTable.ae(-1205070501);
        }

        static string getPlannigFlagDefault()
        {
            return StringTable.ae(-1205070535);
        }

        /// <summary>
        /// The country argument is not used; every record gets the same country code.
        /// </summary>
        private static string getCountryCode(string country)
        {
            return StringTable.ae(-1205065322);
        }

        /// <summary>
        /// Maps TIPOOPERACION to the exported operation code. 0 to 4 shift up by one (3 gives 4), 6
        /// to 10 stay as they are, and 12 to 14 shift down by one (13 gives 12). 5, 11, 15 and 16
        /// get their own fixed texts, while 17 and any other value get the default. Non-numeric
        /// text makes Convert.ToInt32 throw.
        /// </summary>
        private static string getOperationCode(MAESTROCONTABLE.APUNTERow taxRow)
        {
            int operation = Convert.ToInt32(taxRow.TIPOOPERACION);

            if (operation == 17)
                return StringTable.ae(-1205070535);
            if (operation >= 0 && operation < 5)
                return (operation + 1).ToString();
            if (operation > 5 && operation < 11)
                return operation.ToString();
            if (operation > 11 && operation < 15)
                return (operation - 1).ToString();
            if (operation == 16)
                return StringTable.ae(-1205065332);
            if (operation == 5)
                return StringTable.ae(-1205065341);
            if (operation == 11)
                return StringTable.ae(-1205065286);
            if (operation == 15)
                return StringTable.ae(-1205065295);
            return StringTable.ae(-1205070535);
        }

        /// <summary>
        /// The operation type is not used; every invoice gets the same rectification code.
        /// </summary>
        private static string getRectificationCode(string operationType)
        {
            return StringTable.ae(-1205070535);
        }

        private static string getGoodsType(MAESTROCONTABLE.APUNTERow taxRow)
        {
            return taxRow.TIPOBIEN.ToString();
        }

        /// <summary>
        /// Keeps the first four characters and increments the numeric rest, padding it on the left
        /// to its former width. 43000009 gives 4300, then two fill texts, then 10. When the number
        /// outgrows its width nothing is padded, so 43009999 becomes 430010000. A rest that does
        /// not parse as an int gives empty text, and codes under four characters throw.
        /// </summary>
        private static string getNextAccountCode(string code)
        {
            string nextCode = string.Empty;
            int number = 0;

            if (int.TryParse(code.Substring(4), out number))
            {
                number++;
                nextCode = number.ToString();
                int padding = code.Length - 4 - nextCode.Length;
                for (int i = 0; i < padding; i++)
                    nextCode = StringTable.ae(-1205070535) + nextCode;
                nextCode = code.Substring(0, 4) + nextCode;
            }
            return nextCode;
        }

        /// <summary>
        /// Cuts values longer than length to their first length characters and left-pads shorter
        /// ones with fill. 1234567 at 6 gives 123456, and 42 at 6 gives four fills then 42.
        /// </summary>
        private static string fixLength(string value, string fill, int length)
        {
            if (value.Length > length)
                return value.Substring(0, length);

            while (value.Length < length)
                value = fill + value;

            return value;
        }

        /// <summary>
        /// The first line with either tax prefix decides the ledger, in the order the lines were
        /// selected. Entries with no such line count as sales.
        /// </summary>
        private static LedgerKind getLedgerKind(DataRow[] assentDetail)
        {
            foreach (DataRow detailRow in assentDetail)
            {
                MAESTROCONTABLE.APUNTERow entry = (MAESTROCONTABLE.APUNTERow)detailRow;
                if (entry.COD_SUBCTA.Substring(0, 3) == StringTable.ae(-1205060698))
                    return LedgerKind.Sales;
                if (entry.COD_SUBCTA.Substring(0, 3) == StringTable.ae(-1205061028))
                    return LedgerKind.Purchases;
            }
            return LedgerKind.Sales;
        }

        /// <summary>
        /// Proposes a free code with the same four-character prefix as the given account. It starts
        /// after the last ContaSol account returned for the owner's exercise and prefix, or after
        /// the given code when none comes back. While the candidate already exists among NavegaDoc
        /// accounts or new accounts, it restarts after the first row of that table's sorted view
        /// for the prefix.
        /// </summary>
        public string ProposeNextAccountCode(DataRow account, MAESTROCONTABLE exportedData)
        {
            string code = account[StringTable.ae(-1205071572)] as string;
            string prefix = code.Substring(0, 4);
            bool done = false;
            string lastCode = null;

            string contaSOLDataPath = GetContaSOLDataPath(exportedData);
            Neutral_BBDD.Estructuras.ParametrosConexion connexion = getDataBaseConnection(contaSOLDataPath);
            Neutral_BBDD.Neutral_BBDD contaSolDataBase = new Neutral_BBDD.Neutral_BBDD();
            contaSolDataBase.connectDataBase(connexion);
            DataTable dataTable = new DataTable();
            string ejer = getCompanyOwnerEjer(exportedData);
            string query = string.Format(StringTable.ae(-1205065304), escapeSql(ejer), escapeSql(prefix));
            contaSolDataBase.consulta(query, dataTable);
            contaSolDataBase.disconnectDataBase();
            contaSolDataBase.Dispose();

            if (dataTable.Rows.Count > 0)
            {
                DataRow lastRow = dataTable.Rows[0];
                lastCode = lastRow[StringTable.ae(-1205071572)].ToString();
                code = getNextAccountCode(lastCode);
            }
            else
            {
                code = getNextAccountCode(code);
            }

            // Each pass checks NavegaDoc accounts first and new accounts only when the candidate
            // is not among them. The loop ends when a pass finds no clash, or when the sorted view
            // is empty.
            do
            {
                done = true;
                DataRow[] navegadocAccounts = exportedData.CUENTANAVEGADOC.Select(string.Format(StringTable.ae(-1205071458), code));
                if (navegadocAccounts.Length > 0)
                {
                    DataView view = new DataView(exportedData.CUENTANAVEGADOC);
                    view.Sort = StringTable.ae(-1205065548);
                    view.RowFilter = string.Format(StringTable.ae(-1205065566), prefix);
                    if (view.Count > 0)
                    {
                        lastCode = view[0][StringTable.ae(-1205071572)] as string;
                        code = getNextAccountCode(lastCode);
                        done = false;
                    }
                }
                else
                {
                    DataRow[] newAccounts = exportedData.CUENTANUEVA.Select(string.Format(StringTable.ae(-1205071458), code));
                    if (newAccounts.Length > 0)
                    {
                        DataView view = new DataView(exportedData.CUENTANUEVA);
                        view.Sort = StringTable.ae(-1205065548);
                        view.RowFilter = string.Format(StringTable.ae(-1205065566), prefix);
                        if (view.Count > 0)
                        {
                            lastCode = view[0][StringTable.ae(-1205071572)] as string;
                            code = getNextAccountCode(lastCode);
                            done = false;
                        }
                    }
                }
            } while (!done);

            return code;
        }

        /// <summary>
        /// True when the query for the code returns any row in the ContaSol data file. Only the
        /// code is placed in the query.
        /// </summary>
        public bool ExitsAccountCodeInContaSOL(MAESTROCONTABLE exportedData, string newCode)
        {
            string contaSOLDataPath = GetContaSOLDataPath(exportedData);
            Neutral_BBDD.Estructuras.ParametrosConexion connexion = getDataBaseConnection(contaSOLDataPath);
            Neutral_BBDD.Neutral_BBDD contaSolDataBase = new Neutral_BBDD.Neutral_BBDD();
            contaSolDataBase.connectDataBase(connexion);
            DataTable dataTable = new DataTable();
            string query = string.Format(StringTable.ae(-1205064887), escapeSql(newCode));
            contaSolDataBase.consulta(query, dataTable);
            contaSolDataBase.disconnectDataBase();
            contaSolDataBase.Dispose();
            return dataTable.Rows.Count > 0;
        }

        /// <summary>
        /// Applies the user's decision for a NavegaDoc account whose code clashes with an existing
        /// ContaSol account. It does nothing when any of the three rows is null. Depending on the
        /// flags it adds a renamed copy to CUENTANUEVA, copies NIF data from the existing account,
        /// and moves entries to the new code.
        /// </summary>
        public static void UpdateExportedData(MAESTROCONTABLE exportedData, DataRow navegadoc_account, DataRow existing_account, string new_code, bool use_existing_account)
        {
            if (exportedData == null || navegadoc_account == null || existing_account == null)
                return;

            string code = navegadoc_account[StringTable.ae(-1205071572)] as string;
            string originalCode = navegadoc_account[StringTable.ae(-1205053537)] as string;

            // An account without an original code, when the existing account is not used, is
            // cloned with its old code kept as original code and new_code as its code. Every
            // column of the source table must also exist in CUENTANUEVA.
            if (string.IsNullOrEmpty(originalCode) && !use_existing_account)
            {
                DataRow newAccount = exportedData.CUENTANUEVA.NewCUENTANUEVARow();
                foreach (DataColumn column in navegadoc_account.Table.Columns)
                    newAccount[column.ColumnName] = navegadoc_account[column.ColumnName];

                newAccount[StringTable.ae(-1205053537)] = navegadoc_account[StringTable.ae(-1205071572)].ToString();
                newAccount[StringTable.ae(-1205071572)] = new_code;
                // The new row starts with the conflict flag at 0 and status 2, the value
                // getSubaccountValidity later turns into 1 once the account is found in ContaSol.
                newAccount[StringTable.ae(-1205053552)] = 0;
                newAccount[StringTable.ae(-1205053567)] = 2;
                exportedData.CUENTANUEVA.Rows.Add(newAccount);
            }

            // The NavegaDoc account takes the existing account's NIF, normalized, and one more
            // column from it, and its conflict flag is cleared.
            navegadoc_account[StringTable.ae(-1205071562)] = Elredor.Import_Export.Utils.NormalizeNIF(existing_account[StringTable.ae(-1205071562)].ToString());
            navegadoc_account[StringTable.ae(-1205053526)] = existing_account[StringTable.ae(-1205053526)];
            navegadoc_account[StringTable.ae(-1205053552)] = 0;

            if (string.IsNullOrEmpty(originalCode) || use_existing_account)
                navegadoc_account[StringTable.ae(-1205053567)] = 3;

            // Entries are moved to the new code only when it is being renamed. Two filters on the
            // old code update two different entry columns, so both the account and counterpart
            // references follow the rename.
            if (!use_existing_account && !string.IsNullOrEmpty(new_code))
            {
                foreach (DataRow entry in exportedData.APUNTE.Select(string.Format(StringTable.ae(-1205053859), code)))
                    entry[StringTable.ae(-1205064652)] = new_code;

                foreach (DataRow entry in exportedData.APUNTE.Select(string.Format(StringTable.ae(-1205053882), code)))
                    entry[StringTable.ae(-1205053841)] = new_code;
            }
        }

        /// <summary>
        /// Selects the new accounts matched by the filter template filled with 2 and 5, and checks
        /// them against ContaSol.
        /// </summary>
        public DataTable ValidateAccounts(MAESTROCONTABLE exportedData)
        {
            DataRow[] accounts = exportedData.CUENTANUEVA.Select(string.Format(StringTable.ae(-1205053922), 2, 5));
            return validateAccountRows(exportedData, accounts);
        }

        /// <summary>
        /// Checks all the given codes with one query and sets each account's conflict flag and
        /// status from the result. It returns the rows ContaSol gave back, which is empty when no
        /// accounts were given.
        /// </summary>
        private DataTable validateAccountRows(MAESTROCONTABLE exportedData, DataRow[] accounts)
        {
            string contaSOLDataPath = GetContaSOLDataPath(exportedData);
            Neutral_BBDD.Estructuras.ParametrosConexion connexion = getDataBaseConnection(contaSOLDataPath);
            Neutral_BBDD.Neutral_BBDD contaSolDataBase = new Neutral_BBDD.Neutral_BBDD();
            contaSolDataBase.connectDataBase(connexion);
            DataTable existingAccounts = new DataTable();

            if (accounts.Length > 0)
            {
                string codes = string.Empty;
                foreach (DataRow account in accounts)
                {
                    string code = account[StringTable.ae(-1205071572)] as string;
                    if (!string.IsNullOrEmpty(codes))
                        codes += StringTable.ae(-1205053914);
                    // Each code is escaped and wrapped by the item template, and the items are
                    // joined with the separator text into the list used by the query.
                    codes += string.Format(StringTable.ae(-1205053731), escapeSql(code));
                }

                string ejer = getCompanyOwnerEjer(exportedData);
                string query = string.Format(StringTable.ae(-1205053743), escapeSql(ejer), codes);
                contaSolDataBase.consulta(query, existingAccounts);
                contaSolDataBase.disconnectDataBase();
                contaSolDataBase.Dispose();

                foreach (DataRow account in accounts)
                {
                    string code = account[StringTable.ae(-1205071572)] as string;
                    string nif = Elredor.Import_Export.Utils.NormalizeNIF(account[StringTable.ae(-1205071562)] as string);
                    DataRow[] found = null;

                    if (existingAccounts.Rows.Count > 0)
                        found = existingAccounts.Select(string.Format(StringTable.ae(-1205051905), code));

                    // A code missing from ContaSol is not a conflict, and its flag becomes 0.
                    if (found == null || found.Length == 0)
                    {
                        account[StringTable.ae(-1205053552)] = 0;
                    }
                    else
                    {
                        DataRow existingAccount = found[0];
                        string existingNif = Elredor.Import_Export.Utils.NormalizeNIF(existingAccount[StringTable.ae(-1205071562)] as string);
                        // A code already in ContaSol with the same non-empty normalized NIF is
                        // taken as the same account: no conflict, status 1. A different or empty
                        // NIF sets the conflict flag to 1.
                        if (nif == existingNif && !string.IsNullOrEmpty(nif))
                        {
                            account[StringTable.ae(-1205053552)] = 0;
                            account[StringTable.ae(-1205053567)] = 1;
                        }
                        else
                        {
                            account[StringTable.ae(-1205053552)] = 1;
                        }
                    }

                    // A missing original code is stored as empty text, so later tests with
                    // IsNullOrEmpty behave the same for both cases.
                    string originalCode = account[StringTable.ae(-1205053537)] as string;
                    if (string.IsNullOrEmpty(originalCode))
                        account[StringTable.ae(-1205053537)] = string.Empty;
                }
            }

            return existingAccounts;
        }

        /// <summary>
        /// Waits for the external process in the folder stored by WriteExportFiles, then marks
        /// every entry and every new account with its outcome. Both helpers end with return true,
        /// so the value returned is true; the outcome is read from the rows.
        /// </summary>
        public bool GetExportedResult(MAESTROCONTABLE exportedData)
        {
            bool result = true;
            bool harvestcheck = true;

            harvestcheck = harvestEnding(ContaSOLPath);

            result = getAssentWasSent(exportedData, harvestcheck);

            result = getSubaccountValidity(exportedData, harvestcheck);

            return result;
        }

        /// <summary>
        /// Gives every ASIENTO row an export result. Marked entries are NotExported, and the others
        /// are looked up in the data file through the first line's column and the counter stored
        /// when the file was written. A positive result means Exported; zero means Error after a
        /// good run or NotExported when the run failed. Errors and entries without lines stay
        /// Error.
        /// </summary>
        private bool getAssentWasSent(MAESTROCONTABLE exportedData, bool harvestcheck)
        {
            string contaSOLDataPath = GetContaSOLDataPath(exportedData);
            Neutral_BBDD.Estructuras.ParametrosConexion contaSOLDatabase = getDataBaseConnection(contaSOLDataPath);
            Neutral_BBDD.Neutral_BBDD contaSOLDataBase = new Neutral_BBDD.Neutral_BBDD();
            // Declared outside the loop and never reset, so the three attempts are counted across
            // the whole pass rather than per entry.
            int harvestcount = 1;
            contaSOLDataBase.connectDataBase(contaSOLDatabase);

            foreach (DataRow asientoRow in exportedData.ASIENTO)
            {
                ImportExportEnums.ExportResult exportResult = ImportExportEnums.ExportResult.Error;

                if (asientoRow[StringTable.ae(-1205064344)].ToString() == StringTable.ae(-1205070535))
                {
                    exportResult = ImportExportEnums.ExportResult.NotExported;
                }
                else
                {
                    string Numasiento = asientoRow[StringTable.ae(-1205051925)] as string;

                    DataRow[] apuntesRow = exportedData.APUNTE.Select(string.Format(StringTable.ae(-1205067029), Numasiento)); //Consulta los apuntes asociados al asiento
                    if (apuntesRow.Length > 0)
                    {
                        string TmpCode = apuntesRow[0][StringTable.ae(-1205052006)] as string;
                        string deleteScript = string.Empty;

                        deleteScript = string.Format(StringTable.ae(-1205052019), escapeSql(TmpCode));

                        string deleteCode = apuntesRow[0][StringTable.ae(-1205067118)] as string;

                        string deleteSQLSentence = string.Format(StringTable.ae(-1205051970), escapeSql(deleteCode), deleteScript);
                        int harvestresult = 0;
                        exportResult = ImportExportEnums.ExportResult.Error;
                        try
                        {
                            harvestresult = Convert.ToInt32(contaSOLDataBase.ejecutaScript(deleteSQLSentence));
                            // Retries only while the script returns 0 and the external process
                            // ended without the error file, waiting three seconds between
                            // attempts.
                            while (harvestcount < 3 && harvestresult == 0 && harvestcheck)
                            {
                                Thread.Sleep(3000);
                                harvestcount += 1;
                                harvestresult = Convert.ToInt32(contaSOLDataBase.ejecutaScript(deleteSQLSentence));
                            }

                            if (harvestresult > 0)
                                exportResult = ImportExportEnums.ExportResult.Exported;
                            else if (harvestcheck)
                                exportResult = ImportExportEnums.ExportResult.Error;
                            else
                                exportResult = ImportExportEnums.ExportResult.NotExported;
                        }
                        catch
                        {
                        }
                    }
                }

                // The result is stored as an int in every row, including marked entries.
                asientoRow[StringTable.ae(-1205052293)] = (int)exportResult;
            }
            return true;
        }

        /// <summary>
        /// Looks up every new account's code in the data file, retrying as getAssentWasSent does
        /// with two-second pauses. Accounts not found get status 6. Found accounts whose status is
        /// 2, 5 or 6 move to status 1, and other statuses stay.
        /// </summary>
        private bool getSubaccountValidity(MAESTROCONTABLE exportedData, bool harvestcheck)
        {
            string contaSOLDataPath = GetContaSOLDataPath(exportedData);
            Neutral_BBDD.Estructuras.ParametrosConexion contaSOLDatabase = getDataBaseConnection(contaSOLDataPath);
            Neutral_BBDD.Neutral_BBDD contaSOLDataBase = new Neutral_BBDD.Neutral_BBDD();
            int harvestcount = 1;
            contaSOLDataBase.connectDataBase(contaSOLDatabase);

            DataRow[] accounts = exportedData.CUENTANUEVA.Select();
            foreach (DataRow account in accounts)
            {
                string code = account[StringTable.ae(-1205071572)] as string;
                string sqlSentence = string.Format(StringTable.ae(-1205052311), escapeSql(code));
                int harvestresult = 0;

                try
                {
                    harvestresult = Convert.ToInt32(contaSOLDataBase.ejecutaScript(sqlSentence));
                    while (harvestcount < 3 && harvestresult == 0 && harvestcheck)
                    {
                        Thread.Sleep(2000);
                        harvestcount += 1;
                        harvestresult = Convert.ToInt32(contaSOLDataBase.ejecutaScript(sqlSentence));
                    }
                }
                catch
                {
                }

                // A query that threw on its first attempt leaves the result at 0, so that account
                // is marked 6 as well.
                if (harvestresult == 0)
                {
                    account[StringTable.ae(-1205053567)] = 6;
                }
                else
                {
                    // The status is read as text and parsed, so the column value must be a string
                    // holding a number.
                    int status = int.Parse(account[StringTable.ae(-1205053567)] as string);
                    if (status == 2 || status == 5 || status == 6)
                        account[StringTable.ae(-1205053567)] = 1;
                }
            }
            return true;
        }

        //Espera a que termine la importación y comprueba si ha terminado sin errores
        private static bool harvestEnding(string path)
        {
            // Both marker names are appended directly to the folder path, so any separator must
            // come from the appended text.
            string readyFile = path + StringTable.ae(-1205052365);
            string errorFile = path + StringTable.ae(-1205052382);
            int waits = 0;

            // Polls every 500 ms up to 600 times, about five minutes. A ready file appearing after
            // 12 seconds stops it after 24 waits.
            while (!File.Exists(readyFile) && waits < 600)
            {
                Thread.Sleep(500);
                waits++;
            }

            if (!File.Exists(readyFile) && !File.Exists(errorFile))
                return false;

            // The error file wins: its presence gives false even when the ready file also exists.
            if (File.Exists(errorFile))
                return false;

            return true;
        }

        /// <summary>
        /// Every connection to the ContaSol data file is an Access Jet 4 connection with only the
        /// file path set.
        /// </summary>
        private static Neutral_BBDD.Estructuras.ParametrosConexion getDataBaseConnection(string path)
        {
            return new Neutral_BBDD.Estructuras.ParametrosConexion
            {
                baseDatos = path,
                charset = string.Empty,
                dominio = string.Empty,
                IPServidor = string.Empty,
                password = string.Empty,
                puerto = string.Empty,
                servidor = string.Empty,
                usuario = string.Empty,
                tipoServidorBBDD = Neutral_BBDD.Enumerados.TipoServidorBBDD.AccessJet4
            };
        }

        #endregion

        #region Tipos

        /// <summary>
        /// Selects which numbering sequence createAssentFile uses for an entry, as decided by
        /// getLedgerKind.
        /// </summary>
        internal enum LedgerKind
        {
            Purchases = 0,
            Sales = 1
        }

        /// <summary>
        /// Line categories from getEntryCategory, which validateAssentEntries turns into base ranks
        /// for ordering lines.
        /// </summary>
        internal enum EntryCategory
        {
            ThirdParty = 0,
            Withholding = 1,
            Tax = 2,
            Other = 3,
            TaxableBase = 4
        }

        /// <summary>
        /// Key used by getContaTaxTable to avoid repeated type-3 rows; List.Contains compares all
        /// three fields through default struct equality.
        /// </summary>
        public struct CuentaPorcentaje
        {
            public string code;
            public double porcentaje;
            public int tipo_impuesto;
        }

        #endregion
    }
}
