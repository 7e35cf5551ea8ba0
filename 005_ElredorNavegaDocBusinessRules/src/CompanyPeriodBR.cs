using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.ContamaticaUtils.Data;
using Elredor.DocumentRepository;
using Elredor.JalveZo;
using Elredor.JalveZo.Data;
using Elredor.NavegaDoc.Data;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>Column names of the company/period rows the screens read.</summary>
    public static class NavegadocSemantics
    {
        public const string COMPANY_ID = CompanyPeriodBR.COMPANY_BD_COL_ID;
        public const string COMPANY_PERIOD_ID = CompanyPeriodBR.PERIOD_BD_COL_ID;
    }

    /// <summary>
    /// The companies (Empresa) and periods (EjercicioActividad) of the local database: their rows,
    /// insertion by the importers, document counters from the repository and the cached
    /// validation context (InvoiceContextData) of each period.
    /// </summary>
    public class CompanyPeriodBR : Utils.AsyncInvoker, IDisposable
    {
        public const string PERIOD_BD_COL_ID = "EJERCICIO_ID";
        public const string COMPANY_BD_COL_ID = "EMPRESA_ID";
        public const string EDOC_FISCAL_COL_BIT = "EDOC_FISCAL";
        public const string EDOC_CREADO_MANUAL = "EDOC_CREADO_MANUAL";
        public const string PERIOD_INSTANCE_SWG = "GUID_INSTANCE_SWG";
        // The screens turn each row into an element named as its table (Company/Period), with
        // company_id/period_id, that the filter helpers read.
        public const string COMPANY_TABLE = "Company";
        public const string PERIOD_TABLE = "Period";

        internal const string SQL_COMPANIES = "SELECT Id AS EMPRESA_ID, GuidEmpresa AS GUID, NOMBRE AS NAME, NIF AS VAT, Guid_InstanceSWG AS GUID_INSTANCE_SWG FROM Empresa ORDER BY NOMBRE";
        // HAS_ACCOUNTING_DATA: the period has book accounts; the validation page then shows and exports its entries.
        internal const string SQL_PERIODS = "SELECT p.Id AS EJERCICIO_ID, p.GuidPeriod AS GUID, p.Anyo AS YEAR, p.DescripcionActividad AS NAME, e.Id AS EMPRESA_ID, e.GuidEmpresa AS COMPANY_GUID, e.NOMBRE AS COMPANY_NAME, e.NIF AS VAT, e.Guid_InstanceSWG AS GUID_INSTANCE_SWG, COALESCE((SELECT MAX(d.GUIDSOFTWARE) FROM EMPRESADATAIMPORT d WHERE d.GUID_INSTANCESWG = e.Guid_InstanceSWG), (SELECT MAX(i.GUID_SWG) FROM INSTANCESSWG i WHERE i.GUID_INSTANCESWG = e.Guid_InstanceSWG)) AS GUID_SWG, p.EDOC_FISCAL, p.EDOC_CREADO_MANUAL, CASE WHEN EXISTS (SELECT 1 FROM SUBCTA s WHERE s.IDEJERCICIO = p.Id) THEN 1 ELSE 0 END AS HAS_ACCOUNTING_DATA"
            // The Alritra company code (the plug-in imports Suj_Codigo) and the VAT regime, as the Alritra editor reads them.
            + ", e.Codigo AS COMPANY_INIT, p.RegimenIVA AS tipo"
            // The local company id the ECA editor reads its third parties under.
            + ", e.Id AS ICompanyID"
            + " FROM EjercicioActividad p JOIN Empresa e ON e.GuidEmpresa = p.GuidEmpresa";

        // Validation context of each period (by period id), built once from the database.
        private static readonly Dictionary<string, byte[]> validation_cache = new Dictionary<string, byte[]>();

        private Neutral_BBDD.Neutral_BBDD _working_database;
        private RepositoryHelper _working_repository;
        private Session _session;

        public CompanyPeriodBR(ParametrosConexion connection_params, RepositoryHelper working_repository, Session session)
        {
            _working_repository = working_repository;
            _session = session;
            SetWorkingDataBase(connection_params);
        }

        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            Dispose();
            // What was read from the previous database is not this one's companies and periods.
            CompaniesAndPeriodsCache.Clear();
            _working_database = new Neutral_BBDD.Neutral_BBDD();
            return _working_database.connectDataBase(connection_params);
        }

        public void Dispose()
        {
            if (_working_database != null)
            {
                _working_database.disconnectDataBase();
                _working_database.Dispose();
                _working_database = null;
            }
        }

        #region Companies and periods

        public DataSet GetCompanyPeriod()
        {
            return GetCompanyPeriod(false);
        }

        public DataSet GetCompanyPeriod(bool force_reload)
        {
            PermisosUsuarios.PermisosUsuariosDataTable permisos = _session == null ? null : _session.PermisosUsuario;
            return GetCacheData(_working_database, permisos, force_reload);
        }

        /// <summary>
        /// The companies and periods; for a user with permissions, only the periods listed
        /// (IdPeriodo) and their companies. An empty permission table restricts nothing.
        /// </summary>
        public static DataSet GetCacheData(Neutral_BBDD.Neutral_BBDD db, PermisosUsuarios.PermisosUsuariosDataTable permisos, bool force_reload)
        {
            DataSet all = CompaniesAndPeriodsCache.GetCompanyPeriodData(db, force_reload);
            if (permisos == null || permisos.Rows.Count == 0)
                return all;
            HashSet<string> periods = new HashSet<string>(permisos.Rows.Cast<DataRow>().Select(r => r["IdPeriodo"].ToString()));
            DataSet result = all.Clone();
            foreach (DataRow period in all.Tables[PERIOD_TABLE].Rows)
                if (periods.Contains(period[PERIOD_BD_COL_ID].ToString()))
                    result.Tables[PERIOD_TABLE].ImportRow(period);
            HashSet<string> companies = new HashSet<string>(result.Tables[PERIOD_TABLE].Rows.Cast<DataRow>().Select(r => r[COMPANY_BD_COL_ID].ToString()));
            foreach (DataRow company in all.Tables[COMPANY_TABLE].Rows)
                if (companies.Contains(company[COMPANY_BD_COL_ID].ToString()))
                    result.Tables[COMPANY_TABLE].ImportRow(company);
            return result;
        }

        /// <summary>The period row (with its company) of the period guid; null when there is none.</summary>
        public DataRow GetPeriod(string guid_period)
        {
            DataTable periods = new DataTable(PERIOD_TABLE);
            _working_database.consulta(SQL_PERIODS + " WHERE p.GuidPeriod = ?", periods, new List<object> { guid_period });
            return periods.Rows.Count > 0 ? periods.Rows[0] : null;
        }

        /// <summary>One row per period: IdSociedad, IdPeriodo, NombreSociedad, NombrePeriodo, Ejercicio.</summary>
        public DataTable GetCompaniesPeriodForPermission()
        {
            DataTable result = new DataTable("CompaniesPeriods");
            _working_database.consulta("SELECT e.Id AS IdSociedad, p.Id AS IdPeriodo, e.NOMBRE AS NombreSociedad, p.DescripcionActividad AS NombrePeriodo, p.Anyo AS Ejercicio FROM EjercicioActividad p JOIN Empresa e ON e.GuidEmpresa = p.GuidEmpresa ORDER BY e.NOMBRE, p.Anyo", result);
            return result;
        }

        /// <summary>The companies in use and how many periods each has, for the statistics; null without companies.</summary>
        public XElement GetCompanyPeriodUsage()
        {
            DataTable usage = new DataTable();
            _working_database.consulta("SELECT e.NIF, e.NOMBRE, COUNT(p.Id) AS PERIODS FROM Empresa e LEFT JOIN EjercicioActividad p ON p.GuidEmpresa = e.GuidEmpresa GROUP BY e.NIF, e.NOMBRE", usage);
            if (usage.Rows.Count == 0)
                return null;
            return new XElement("EmpresasDatos", usage.Rows.Cast<DataRow>().Select(r =>
                new XElement("Empresa", new XAttribute("NIF", r["NIF"].ToString()), new XAttribute("Nombre", r["NOMBRE"].ToString()), new XAttribute("Ejercicios", r["PERIODS"].ToString()))));
        }

        #endregion

        #region Counters

        /// <summary>
        /// The number of repository documents of each period, Counters/Period(GUID, Company, Total)
        /// with it as CreatedBy, and of each company, Company(GUID) with CreatedBy.
        /// </summary>
        public XElement GetDocuemntsCounters()
        {
            XElement result = new XElement("Counters");
            DataSet data = GetCompanyPeriod();
            foreach (DataRow period in data.Tables[PERIOD_TABLE].Rows)
            {
                string guid = period["GUID"].ToString();
                int total = CountDocuments(DocumentWraper.CreateExpression(DocumentWraper.CompareOperator.EQUAL, "General", "Period", guid));
                result.Add(new XElement("Period", new XAttribute("GUID", guid), new XAttribute("Company", period["COMPANY_GUID"].ToString()),
                    new XAttribute("Total", total), new XElement("CreatedBy", total)));
            }
            foreach (DataRow company in data.Tables[COMPANY_TABLE].Rows)
            {
                string guid = company["GUID"].ToString();
                result.Add(new XElement("Company", new XAttribute("GUID", guid),
                    new XElement("CreatedBy", result.Elements("Period").Where(e => (string)e.Attribute("Company") == guid).Sum(e => (int)e.Attribute("Total")))));
            }
            return result;
        }

        /// <summary>The companies and periods with a COUNTER column on each period, taken from the counters given.</summary>
        public DataSet GetCompanyPeriodWithCounters(XElement counters_data)
        {
            DataSet result = GetCompanyPeriod().Copy();
            DataTable periods = result.Tables[PERIOD_TABLE];
            if (!periods.Columns.Contains("COUNTER"))
                periods.Columns.Add("COUNTER", typeof(int));
            foreach (DataRow period in periods.Rows)
            {
                XElement counter = counters_data == null ? null : counters_data.Elements("Period").FirstOrDefault(e => (string)e.Attribute("GUID") == period["GUID"].ToString());
                period["COUNTER"] = counter == null ? 0 : (int)counter.Attribute("Total");
            }
            return result;
        }

        /// <summary>For the periods in the filter, the number of documents in each Contamatica state: Counters/Box(State, Total).</summary>
        public XElement GetCompanyPeriodBoxesCounters(XElement filter)
        {
            XElement result = new XElement("Counters");
            foreach (DocumentEnums.ContamaticaStatus state in Enum.GetValues(typeof(DocumentEnums.ContamaticaStatus)))
            {
                XElement box = Utils.FiltersHelper.GetEfdocsFilter(filter, DocumentWraper.XN_DOCUMENT);
                box.Add(XElement.Parse(string.Format(DocumentWraper.XS_CONTAMATICA_STATUS_EQUAL, state)));
                result.Add(new XElement("Box", new XAttribute("State", state.ToString()), new XAttribute("Total", CountDocuments(box))));
            }
            return result;
        }

        private int CountDocuments(XElement expression)
        {
            XElement query = new XElement(DocumentWraper.XN_QUERY_REQUEST, new XElement(DocumentWraper.XN_QUERY, expression));
            XElement rows = _working_repository == null ? null : _working_repository.Query(query);
            return rows == null ? 0 : rows.XPathSelectElements(DocumentWraper.XP_REPOSITORY_GUID_VALUE).Count();
        }

        #endregion

        #region Cache

        /// <summary>Forgets the cached validation context of every period of the company and reloads the companies.</summary>
        public bool DeleteCompanyCache(string company_id)
        {
            foreach (DataRow period in CompaniesAndPeriodsCache.GetCompanyPeriodData(_working_database, true).Tables[PERIOD_TABLE].Rows)
                if (period[COMPANY_BD_COL_ID].ToString() == company_id)
                    ClearAccountingDataCache(period[PERIOD_BD_COL_ID].ToString());
            return true;
        }

        public bool DeleteCompanyPeriodCache(string period_id)
        {
            ClearAccountingDataCache(period_id);
            return true;
        }

        public static void ClearAccountingDataCache(string period_id)
        {
            lock (validation_cache)
                validation_cache.Remove(period_id);
        }

        /// <summary>Stores the validation context of the period (the stream's content) in the cache.</summary>
        public static void SaveValidationStreamFromIdPeriod(string period_id, MemoryStream context)
        {
            lock (validation_cache)
                validation_cache[period_id] = context.ToArray();
        }

        /// <summary>
        /// Writes the validation context of the period into the stream: the cached one, else the
        /// one built from the database (the period's or company's third parties and the book accounts).
        /// </summary>
        public static void SaveValidationStreamFromIdPeriod(ParametrosConexion connection_params, string period_id, MemoryStream context)
        {
            byte[] cached;
            lock (validation_cache)
                validation_cache.TryGetValue(period_id, out cached);
            if (cached == null)
            {
                InvoiceContextData data = new InvoiceContextData();
                using (Neutral_BBDD.Neutral_BBDD db = new Neutral_BBDD.Neutral_BBDD())
                {
                    db.connectDataBase(connection_params);
                    List<object> id = new List<object> { Convert.ToInt32(period_id) };
                    db.consulta("SELECT t.NIF, t.NOMBRE, t.ESTITULAR, CASE WHEN t.ESCLIENTE=1 THEN 'S' ELSE 'N' END AS ESCLIENTE, CASE WHEN t.ESPROVEEDOR=1 THEN 'S' ELSE 'N' END AS ESPROVEEDOR, 1 AS IDESTADOREGISTRO, p.Id AS IDEJERCICIO FROM EjercicioActividad p JOIN Empresa e ON e.GuidEmpresa = p.GuidEmpresa JOIN Tercero t ON (t.IDEJERCICIO = p.Id OR t.IDEMPRESA = e.Id) WHERE p.Id = ?", data.ENTIDAD, id);
                    db.consulta("SELECT ID, CODIGO, CODIGOSUBCUENTA, COD_SUBCTA, DESCRIPCION, NIF, TIPO_EPIGRAFE, INCLUIRSUGERENCIA, IDESTADOREGISTRO, IDEJERCICIO, ID_CUENTA, TERCERO_CTAORIGEN, CODIGO_PATRONCIPAL, ESTADO, PORCENT_AMORTIZACION FROM SUBCTA WHERE IDEJERCICIO = ?", data.SUBCTA, id);
                    db.disconnectDataBase();
                }
                MemoryStream built = new MemoryStream();
                data.WriteXml(built, XmlWriteMode.WriteSchema);
                cached = built.ToArray();
                SaveValidationStreamFromIdPeriod(period_id, built);
            }
            context.Write(cached, 0, cached.Length);
        }

        #endregion

        #region Importers

        /// <summary>Adds the company of the row (NIF, Codigo, NOMBRE, IdInSWG, PATHINSWG when it has them) under the software instance.</summary>
        public static ImportBR.GUID_ID InsertCompany(DataRow company, string guid_instance_swg, Neutral_BBDD.Neutral_BBDD db, RepositoryHelper repository)
        {
            ImportBR.GUID_ID result = new ImportBR.GUID_ID();
            result.guid = Guid.NewGuid().ToString();
            db.ejecutaCommando("INSERT INTO Empresa (GuidEmpresa, Guid_InstanceSWG, NIF, Codigo, NOMBRE, IdInSWG, PATHINSWG) VALUES (?,?,?,?,?,?,?)",
                new List<object> { result.guid, guid_instance_swg, Value(company, "NIF"), Value(company, "Codigo"), Value(company, "NOMBRE"), Value(company, "IdInSWG"), Value(company, "PATHINSWG") });
            result.id = SelectId(db, "SELECT Id FROM Empresa WHERE GuidEmpresa = ?", result.guid);
            CompaniesAndPeriodsCache.Clear();
            return result;
        }

        public static void UpdateCompany(DataRow company, Neutral_BBDD.Neutral_BBDD db, RepositoryHelper repository)
        {
            db.ejecutaCommando("UPDATE Empresa SET NIF = COALESCE(?, NIF), Codigo = COALESCE(?, Codigo), NOMBRE = COALESCE(?, NOMBRE), IdInSWG = COALESCE(?, IdInSWG) WHERE GuidEmpresa = ?",
                new List<object> { Value(company, "NIF"), Value(company, "Codigo"), Value(company, "NOMBRE"), Value(company, "IdInSWG"), Value(company, "GuidEmpresa") });
            CompaniesAndPeriodsCache.Clear();
        }

        /// <summary>
        /// Adds the period of the row to the company. Periods of the fiscal import are marked
        /// fiscal; codigo_anterior names the period it continues, when there is one.
        /// </summary>
        public static ImportBR.GUID_ID InsertPeriod(DataRow period, string guid_instance_swg, string guid_empresa, int id_empresa, string codigo_anterior, Neutral_BBDD.Neutral_BBDD db, RepositoryHelper repository)
        {
            ImportBR.GUID_ID result = new ImportBR.GUID_ID();
            result.guid = Guid.NewGuid().ToString();
            int fiscal = period is ImportDataFiscal.EjercicioActividadRow ? 1 : 0;
            db.ejecutaCommando("INSERT INTO EjercicioActividad (GuidPeriod, GuidEmpresa, Anyo, CodActividad, DescripcionActividad, TipoActividad, RamoActividad, RegimenIRPF, RegimenIVA, CodigoAnterior, EDOC_FISCAL, EDOC_CREADO_MANUAL) VALUES (?,?,?,?,?,?,?,?,?,?,?,0)",
                new List<object> { result.guid, guid_empresa, Value(period, "Anyo"), Value(period, "CodActividad"), Value(period, "DescripcionActividad"), Value(period, "TipoActividad"),
                    Value(period, "RamoActividad"), Value(period, "RegimenIRPF"), Value(period, "RegimenIVA"), (object)codigo_anterior ?? DBNull.Value, fiscal });
            result.id = SelectId(db, "SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?", result.guid);
            CompaniesAndPeriodsCache.Clear();
            return result;
        }

        /// <summary>Updates the period guid_period from the row (every field when overwrite, else only the empty ones).</summary>
        public static ImportBR.GUID_ID UpdatePeriod(DataRow period, string guid_period, Neutral_BBDD.Neutral_BBDD db, bool overwrite)
        {
            string set = overwrite
                ? "Anyo = COALESCE(?, Anyo), CodActividad = COALESCE(?, CodActividad), DescripcionActividad = COALESCE(?, DescripcionActividad)"
                : "Anyo = COALESCE(Anyo, ?), CodActividad = COALESCE(CodActividad, ?), DescripcionActividad = COALESCE(DescripcionActividad, ?)";
            db.ejecutaCommando("UPDATE EjercicioActividad SET " + set + " WHERE GuidPeriod = ?",
                new List<object> { Value(period, "Anyo"), Value(period, "CodActividad"), Value(period, "DescripcionActividad"), guid_period });
            ImportBR.GUID_ID result = new ImportBR.GUID_ID();
            result.guid = guid_period;
            result.id = SelectId(db, "SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?", guid_period);
            CompaniesAndPeriodsCache.Clear();
            return result;
        }

        private static int SelectId(Neutral_BBDD.Neutral_BBDD db, string sql, string guid)
        {
            DataTable ids = new DataTable();
            db.consulta(sql, ids, new List<object> { guid });
            return ids.Rows.Count > 0 ? Convert.ToInt32(ids.Rows[0][0]) : 0;
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? row[column] : DBNull.Value;
        }

        #endregion
    }

    /// <summary>The companies (COMPANY) and periods (PERIOD) of the database, read once and kept until reloaded.</summary>
    public static class CompaniesAndPeriodsCache
    {
        private static DataSet cached;

        public static DataSet GetCompanyPeriodData(Neutral_BBDD.Neutral_BBDD db, bool force_reload)
        {
            lock (typeof(CompaniesAndPeriodsCache))
            {
                if (cached == null || force_reload)
                {
                    DataSet data = new DataSet("CompanyPeriod");
                    DataTable companies = new DataTable(CompanyPeriodBR.COMPANY_TABLE);
                    DataTable periods = new DataTable(CompanyPeriodBR.PERIOD_TABLE);
                    db.consulta(CompanyPeriodBR.SQL_COMPANIES, companies);
                    db.consulta(CompanyPeriodBR.SQL_PERIODS + " ORDER BY e.NOMBRE, p.Anyo", periods);
                    companies.Columns.Add("company_id", typeof(string), "Convert(" + CompanyPeriodBR.COMPANY_BD_COL_ID + ", 'System.String')");
                    periods.Columns.Add("company_id", typeof(string), "Convert(" + CompanyPeriodBR.COMPANY_BD_COL_ID + ", 'System.String')");
                    periods.Columns.Add("period_id", typeof(string), "Convert(" + CompanyPeriodBR.PERIOD_BD_COL_ID + ", 'System.String')");
                    data.Tables.Add(companies);
                    data.Tables.Add(periods);
                    cached = data;
                }
                return cached;
            }
        }

        internal static void Clear()
        {
            lock (typeof(CompaniesAndPeriodsCache))
                cached = null;
        }
    }
}
