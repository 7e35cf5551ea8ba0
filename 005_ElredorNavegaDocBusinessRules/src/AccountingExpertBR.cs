using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.DocumentRepository;
using Elredor.JalveZo;
using Elredor.NavegaDoc.Data;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.NavegaDoc.BusinessRules
{
    public static class BookAccountBR
    {
        public enum BookAccounStatus { Disabled = 0, Enabled = 1 }
    }

    /// <summary>
    /// The accounting side of the documents in the local database: the entry lines generated for
    /// each document (ASIENTO_DOCUMENTO), the book accounts of each period (SUBCTA), the export
    /// queue (COLA_EXPORT) and the third parties the metadata names.
    /// </summary>
    public class AccountingExpertBR : IDisposable
    {
        public enum AcountingEntryStatus { Correcto, Error, OK }
        public enum EstadoRegistro { synchronized = 1, added, modified, deleted, created }

        public const string ID_FILA_ASIENTO_FIELD = "ID_FILA_ASIENTO";
        public const string ID_DOCUMENTO_FIELD = "ID_DOCUMENTO";
        public const string EFF2_GUID_FIELD = "EFF2_GUID";
        public const string NUMERO_ASIENTO_FIELD = "NUMERO_ASIENTO";
        public const string FECHA_ASIENTO_FIELD = "FECHA_ASIENTO";
        public const string AMOUNT_DEBIT_FIELD = "IMPORTE_DEBE";
        public const string AMOUNT_CREDIT_FIELD = "IMPORTE_HABER";
        public const string ESTADO_REGISTRO_FIELD = "ESTADO_REGISTRO";
        public const string ASIENTO_VALIDADO_FIELD = "ASIENTO_VALIDADO";
        public const string SYNCHRONIZED_FIELD = "SYNCHRONIZED";
        public const string EXPORTATED_STATUS_FIELD = "EXPORTATED_STATUS";
        public const string EXPORTATION_RESULT_STATUS_FIELD = "EXPORTATION_RESULT_STATUS";
        public const string ID_DIARY_CODE_FIELD = "ID_DIARY_CODE";

        private const string SELECT_ENTRIES = "SELECT * FROM ASIENTO_DOCUMENTO WHERE ";
        private const string INSERT_ENTRY = "INSERT INTO ASIENTO_DOCUMENTO (ID_DOCUMENTO, EFF2_GUID, EJERCICIO_ID, NUMERO_ASIENTO, FECHA_ASIENTO, COD_SUBCTA, TIPO_APUNTE, IMPORTE_DEBE, IMPORTE_HABER, ESTADO_REGISTRO, ASIENTO_VALIDADO, SYNCHRONIZED, EXPORTATED_STATUS) VALUES (?,?,?,?,?,?,?,?,?,?,0,0,?)";
        private const string SUBCTA_COLUMNS = "CODIGO, CODIGOSUBCUENTA, COD_SUBCTA, DESCRIPCION, NIF, TIPO_EPIGRAFE, INCLUIRSUGERENCIA, IDESTADOREGISTRO, IDEJERCICIO";

        private Neutral_BBDD.Neutral_BBDD _working_database;
        private ParametrosConexion _connection_params;
        private RepositoryHelper _working_repository;

        public AccountingExpertBR(ParametrosConexion connection_params, RepositoryHelper working_repository)
        {
            _working_repository = working_repository;
            SetWorkingDataBase(connection_params);
        }

        /// <summary>Drops the previous connection and connects to the given database.</summary>
        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            _connection_params = connection_params;
            Dispose();
            _working_database = new Neutral_BBDD.Neutral_BBDD();
            _working_database.connectDataBase(connection_params);
            return true;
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

        #region Entries

        /// <summary>The entry lines of the documents.</summary>
        public DataTable GetAccountingEntries(XElement contamatica_filter, List<string> documents)
        {
            return SelectEntries(documents, null);
        }

        /// <summary>The entry lines of the documents that belong to the periods selected in the filter.</summary>
        public DataTable GetAccountingEntriesForFiscalYear(XElement contamatica_filter, List<string> documents)
        {
            return SelectEntries(documents, Utils.FiltersHelper.GetPeriodIds(contamatica_filter).Where(id => id.Length > 0).ToList());
        }

        private DataTable SelectEntries(List<string> documents, List<string> periods)
        {
            DataTable result = new DataTable("ASIENTO_DOCUMENTO");
            List<object> parameters = documents.Cast<object>().ToList();
            string sql = SELECT_ENTRIES + (documents.Count == 0 ? "1=0" : ID_DOCUMENTO_FIELD + " IN (" + Marks(documents.Count) + ")");
            if (periods != null && periods.Count > 0)
            {
                sql += " AND " + CompanyPeriodBR.PERIOD_BD_COL_ID + " IN (" + Marks(periods.Count) + ")";
                parameters.AddRange(periods.Select(p => (object)Convert.ToInt32(p)));
            }
            _working_database.consulta(sql + " ORDER BY " + ID_FILA_ASIENTO_FIELD, result, parameters);
            return result;
        }

        /// <summary>Stores the entries generated for the document in the period of guid_ejercicio.</summary>
        public bool UpdateEntries(XElement document, Stream entries, InvoiceContextData context_data, Stream accounting_metadata, string guid_ejercicio, ContamaticaUserProfileOptions user_profile)
        {
            DataTable period = new DataTable();
            _working_database.consulta("SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?", period, new List<object> { guid_ejercicio });
            return period.Rows.Count > 0 && StoreEntries(document, entries, context_data, accounting_metadata, Convert.ToInt32(period.Rows[0][0]));
        }

        public bool UpdateEntries(XElement document, Stream entries, InvoiceContextData context_data, Stream accounting_metadata, int id_period, ContamaticaUserProfileOptions user_profile)
        {
            return StoreEntries(document, entries, context_data, accounting_metadata, id_period);
        }

        /// <summary>Stores the entries regenerated for a document of the period (ImportBR).</summary>
        public bool InsertEntry(InvoiceContextData context_data, MemoryStream entries, MemoryStream accounting_metadata, string id_period, XElement document, ContamaticaUserProfileOptions user_profile)
        {
            return StoreEntries(document, entries, context_data, accounting_metadata, Convert.ToInt32(id_period));
        }

        /// <summary>
        /// When no entry can be generated: one line without account holding the invoice total, to
        /// be completed by hand.
        /// </summary>
        public bool generateSOSEntry(int id_period, string guid_document)
        {
            XElement document = _working_repository.Query(guid_document);
            if (document == null)
                return false;
            DataSet metadata = ReadMetadata(DocumentWraper.GetAccountingMetadata(document));
            decimal total = Amount(AccountingTransformer.GetAccountingFieldFromMetadata(metadata, AccountingTransformer.accountingMetadataFields.totalAmount));
            DeleteEntries(guid_document);
            return InsertLine(guid_document, id_period, 1, DocumentWraper.GetDocumentDate(document), string.Empty, "SOS", 0m, total);
        }

        /// <summary>
        /// Replaces the document's lines by those of AccountingEntryGenerator's XML (APUNTEnnn elements
        /// with COD_SUBCTA), with the amounts of the metadata: in the n-th AGRUPACION the n-th output
        /// tax's base 000, VAT 111 and surcharge 222 and the withholding 333 of the same base; the
        /// total 444 under APUNTES; an AGRUPACION past the output taxes holds the next withholding
        /// whose base matches none of them (its base 000 and withholding 333). As in the generator,
        /// a received invoice (recipient VAT id = the company's, LstArchivos type 1) has 000-222 on
        /// the debit side and 333-444 on the credit side; any other invoice the other way round. The lines take the generator's date (FECHA,
        /// the invoice's), else the document's.
        /// </summary>
        private bool StoreEntries(XElement document, Stream entries, InvoiceContextData context_data, Stream accounting_metadata, int id_period)
        {
            string guid_document = DocumentWraper.GetGuid(document);
            entries.Seek(0, SeekOrigin.Begin);
            XElement xentries = XElement.Load(entries);
            accounting_metadata.Seek(0, SeekOrigin.Begin);
            DataSet metadata = new DataSet();
            metadata.ReadXml(accounting_metadata);

            decimal total = Amount(AccountingTransformer.GetAccountingFieldFromMetadata(metadata, AccountingTransformer.accountingMetadataFields.totalAmount));
            List<AccountingTransformer.tipo_Tax> taxes = AccountingTransformer.GetMetadataTaxes(metadata, AccountingTransformer.accountingMetadataListFields.taxOutput).ToList();
            List<AccountingTransformer.tipo_Tax> withheld = AccountingTransformer.GetMetadataTaxes(metadata, AccountingTransformer.accountingMetadataListFields.taxWithHeld).ToList();
            DataRow company = context_data.LstArchivos.Select("TipoArchivo=1").FirstOrDefault();
            string company_vat = company == null ? string.Empty : company["VALOR_PARAMETRO"].ToString().ToUpper();
            bool received = company_vat.Length > 0 && AccountingTransformer.GetAccountingFieldFromMetadata(metadata, AccountingTransformer.accountingMetadataFields.recipientVATID).ToUpper() == company_vat;
            List<XElement> groups = xentries.Elements("AGRUPACION").ToList();
            List<AccountingTransformer.tipo_Tax> own_base = withheld.Where(w => !taxes.Any(t => t.TaxableBase.valor == w.TaxableBase.valor)).ToList();

            DeleteEntries(guid_document);
            DateTime date;
            if (!DateTime.TryParse((string)xentries.Attribute("FECHA"), out date))
                date = DocumentWraper.GetDocumentDate(document);
            int number = 1;
            bool result = true;
            foreach (XElement line in xentries.Descendants().Where(e => e.Name.LocalName.StartsWith("APUNTE") && e.Attribute("COD_SUBCTA") != null))
            {
                string type = line.Name.LocalName.Substring("APUNTE".Length);
                int group = groups.IndexOf(line.Parent);
                int own = group - taxes.Count;
                decimal amount = 0m;
                if (type == "444")
                    amount = total;
                else if (group >= 0 && own < 0)
                    amount = type == "000" ? taxes[group].TaxableBase.valor : type == "111" ? taxes[group].TaxAmount.valor : type == "222" ? taxes[group].TaxAmountRecargo.valor
                        : withheld.Where(w => w.TaxableBase.valor == taxes[group].TaxableBase.valor).Select(w => w.TaxAmount.valor).LastOrDefault();
                else if (own >= 0 && own < own_base.Count)
                    amount = type == "000" ? own_base[own].TaxableBase.valor : type == "333" ? own_base[own].TaxAmount.valor : 0m;
                bool credit = received == (type == "333" || type == "444");
                result = InsertLine(guid_document, id_period, number, date, (string)line.Attribute("COD_SUBCTA"), type, credit ? 0m : amount, credit ? amount : 0m) && result;
            }
            return result;
        }

        private bool InsertLine(string guid_document, int id_period, int number, DateTime date, string account, string type, decimal debit, decimal credit)
        {
            return _working_database.ejecutaCommando(INSERT_ENTRY, new List<object>
            {
                guid_document, guid_document, id_period, number, date == DateTime.MinValue ? (object)DBNull.Value : date, account, type, debit, credit,
                (int)EstadoRegistro.added, (int)ContamaticaBR.ExportStateFromDTS.NotExported
            });
        }

        private void DeleteEntries(string guid_document)
        {
            _working_database.ejecutaCommando("DELETE FROM ASIENTO_DOCUMENTO WHERE ID_DOCUMENTO = ?", new List<object> { guid_document });
        }

        /// <summary>Drops the lines of a document that is gone from the repository or no longer an accounting document.</summary>
        public bool Classify(string guid_document)
        {
            XElement document = null;
            try
            {
                document = _working_repository.Query(guid_document);
            }
            catch (Exception)
            {
            }
            if (document == null || DocumentWraper.GetAccountingMetadata(document) == null)
                DeleteEntries(guid_document);
            return true;
        }

        /// <summary>The document's lines as XML.</summary>
        public bool GetEntries(string guid_document, MemoryStream entries_stream)
        {
            DataTable entries = SelectEntries(new List<string> { guid_document }, null);
            entries.WriteXml(entries_stream, XmlWriteMode.WriteSchema);
            return entries.Rows.Count > 0;
        }

        /// <summary>The book accounts the document's lines use, as XML.</summary>
        public bool GetEntryBookAccounts(string guid_document, MemoryStream accounts_stream)
        {
            DataTable accounts = new DataTable("SUBCTA");
            _working_database.consulta("SELECT s.* FROM SUBCTA s WHERE EXISTS (SELECT 1 FROM ASIENTO_DOCUMENTO a WHERE a.ID_DOCUMENTO = ? AND a.COD_SUBCTA = s.COD_SUBCTA AND a.EJERCICIO_ID = s.IDEJERCICIO)", accounts, new List<object> { guid_document });
            accounts.WriteXml(accounts_stream, XmlWriteMode.WriteSchema);
            return accounts.Rows.Count > 0;
        }

        /// <summary>Puts the document in the export queue, after every document already in it.</summary>
        public bool AddMaxQueueColaExport(string guid_document)
        {
            return _working_database.ejecutaCommando("INSERT INTO COLA_EXPORT (ID_DOCUMENTO, ORDEN) SELECT ?, COALESCE(MAX(ORDEN), 0) + 1 FROM COLA_EXPORT", new List<object> { guid_document });
        }

        /// <summary>
        /// The accounting master of the documents' entries in the shape the export plug-ins read
        /// (023 MAESTROCONTABLE): COMPANYOWNER with the period's package (INSTANCESSWG.GUID_SWG,
        /// matched by frmExportacion against DestinoDatos.xml; codigodts, the package's company path that
        /// Contanet opens, as the entry links send PATHINSWG), one ASIENTO per document entry,
        /// one APUNTE per line (DEBE_HABER/DEBEHABER "0" debit, "1" credit, as 023's result forms and the
        /// plug-ins read them) and one CUENTANUEVA per account used (its code also as cuenta, which Contanet
        /// reads); and the tables A3 (012)
        /// reads: Entidades (the lines, grouped by entry in Naturaleza; the n-th base 000 and VAT 111 line
        /// of an entry with the base and rate of the n-th output tax of the document's metadata, as
        /// StoreEntries stores them, the other lines with the entry's base),
        /// Export_getMaestroContabilidadData_Periodo and PdContbDetail.
        /// </summary>
        public bool generateUniversalMaestroContableXML(Stream data, List<string> documents, Session session)
        {
            DataTable entries = SelectEntries(documents, null);
            List<object> periods = entries.Rows.Cast<DataRow>().Select(r => r[CompanyPeriodBR.PERIOD_BD_COL_ID]).Distinct().ToList();
            DataTable accounts = new DataTable();
            _working_database.consulta("SELECT * FROM SUBCTA WHERE " + (periods.Count == 0 ? "1=0" : "IDEJERCICIO IN (" + Marks(periods.Count) + ")"), accounts, periods);
            DataTable owner = new DataTable();
            if (periods.Count > 0)
                _working_database.consulta("SELECT COALESCE(i.FIELD01, '') AS FIELD01, COALESCE(c.CODIGO, CAST(p.Anyo AS CHAR)) AS COD_EJER, CAST(p.Anyo AS CHAR) AS YEAR_EJER, e.NOMBRE, e.NIF, e.Codigo AS CODIGO, COALESCE(e.PATHINSWG, '') AS PATHINSWG, COALESCE(i.GUID_SWG, '') AS GUID_SWG FROM EjercicioActividad p JOIN Empresa e ON e.GuidEmpresa = p.GuidEmpresa LEFT JOIN CMT_EJERCICIO c ON c.GUIDEJERCICIO = p.GuidPeriod LEFT JOIN INSTANCESSWG i ON i.GUID_INSTANCESWG = COALESCE(c.GUID_INSTANCESWG, e.Guid_InstanceSWG) WHERE p.Id = ?", owner, new List<object> { periods[0] });

            DataSet master = new DataSet("MAESTROCONTABLE");
            DataTable company = Table(master, "COMPANYOWNER", "FIELD01", "COD_EJER", "YEAR_EJER", "NOMBRE", "NIF", "CODIGO", "PATHINSWG", "GUID_SWG", "codigodts");
            DataTable asiento = Table(master, "ASIENTO", "IDASIENTO", "NUMASIENTO", "EXPORTSTATE");
            DataTable apunte = Table(master, "APUNTE", "NUMASIENTO", "NUMREF", "FECHA", "COD_SUBCTA", "CONCEPTO", "DEBE_HABER", "DEBEHABER", "IMPORTE", "GUID_EFF2", "TITULOCUENTA", "TERNIF");
            DataTable cuenta = Table(master, "CUENTANUEVA", "CODIGO", "TITULO", "NIF", "IDESTADOREGISTRO", "cuenta");
            DataTable entidades = Table(master, "Entidades", "Naturaleza", "FECHA_INICIO", "Cuenta", "DescripcionCuenta", "Referencia", "DescripcionApunte", "Importe", "TipoFactura", "BaseImponible", "PorcentajeIva", "PorcentajeRecargo", "PorcentajeRetencion");
            DataTable periodo = Table(master, "Export_getMaestroContabilidadData_Periodo", "Codigo", "CodigoEmpresa");
            // A3 writes the account of its subaccount line from CodigoEmpresa and the tax id from Direccion.
            DataTable detalle = Table(master, "PdContbDetail", "Cuenta", "CodigoEmpresa", "NombreFiscal", "Direccion", "Domicilio", "Poblacion", "Provincia", "CodPostal", "TelefonoEntidad", "FaxEntidad", "EmailEntidad");
            foreach (DataRow row in owner.Rows.Cast<DataRow>().Take(1))
            {
                company.Rows.Add(row["FIELD01"], row["COD_EJER"], row["YEAR_EJER"], row["NOMBRE"], row["NIF"], row["CODIGO"], row["PATHINSWG"], row["GUID_SWG"], row["PATHINSWG"]);
                periodo.Rows.Add(row["YEAR_EJER"], row["CODIGO"]);
            }

            foreach (IGrouping<string, DataRow> entry in entries.Rows.Cast<DataRow>().GroupBy(r => r[ID_DOCUMENTO_FIELD] + "/" + r[NUMERO_ASIENTO_FIELD]))
            {
                DataRow first = entry.First();
                asiento.Rows.Add(entry.Key, first[NUMERO_ASIENTO_FIELD], first[EXPORTATED_STATUS_FIELD]);
                decimal taxBase = entry.Where(r => r["TIPO_APUNTE"].ToString() == "000").Sum(r => Convert.ToDecimal(r[AMOUNT_DEBIT_FIELD]) + Convert.ToDecimal(r[AMOUNT_CREDIT_FIELD]));
                List<AccountingTransformer.tipo_Tax> taxes = AccountingTransformer.GetMetadataTaxes(ReadMetadata(DocumentWraper.GetAccountingMetadata(_working_repository.Query(first[ID_DOCUMENTO_FIELD].ToString()))), AccountingTransformer.accountingMetadataListFields.taxOutput).ToList();
                foreach (DataRow line in entry)
                {
                    string code = line["COD_SUBCTA"].ToString();
                    DataRow account = accounts.Rows.Cast<DataRow>().FirstOrDefault(a => a["COD_SUBCTA"].ToString() == code && a["IDEJERCICIO"].ToString() == line[CompanyPeriodBR.PERIOD_BD_COL_ID].ToString());
                    string title = account == null ? string.Empty : account["DESCRIPCION"].ToString();
                    string nif = account == null ? string.Empty : account["NIF"].ToString();
                    decimal debit = Convert.ToDecimal(line[AMOUNT_DEBIT_FIELD]), credit = Convert.ToDecimal(line[AMOUNT_CREDIT_FIELD]);
                    string date = line[FECHA_ASIENTO_FIELD] == DBNull.Value ? string.Empty : Convert.ToDateTime(line[FECHA_ASIENTO_FIELD]).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    apunte.Rows.Add(line[NUMERO_ASIENTO_FIELD], line[ID_DOCUMENTO_FIELD], date, code, title, debit != 0 ? "0" : "1", debit != 0 ? "0" : "1", (debit + credit).ToString(), line[ID_DOCUMENTO_FIELD], title, nif);
                    string type = line["TIPO_APUNTE"].ToString();
                    int group = type == "000" || type == "111" ? entry.Where(r => r["TIPO_APUNTE"].ToString() == type).ToList().IndexOf(line) : -1;
                    bool own = group >= 0 && group < taxes.Count;
                    entidades.Rows.Add(entry.Key, date, code, title, line[NUMERO_ASIENTO_FIELD], title, (debit - credit).ToString(), "1", own ? taxes[group].TaxableBase.valor.ToString() : taxBase.ToString(), own ? taxes[group].TaxRate.valor.ToString() : string.Empty, string.Empty, string.Empty);
                    if (code.Length > 0 && cuenta.Select("CODIGO = '" + code.Replace("'", "''") + "'").Length == 0)
                    {
                        cuenta.Rows.Add(code, title, nif, account == null ? DBNull.Value : account["IDESTADOREGISTRO"], code);
                        detalle.Rows.Add(code, code, title, nif, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    }
                }
            }
            master.WriteXml(data);
            return entries.Rows.Count > 0;
        }

        private static DataTable Table(DataSet master, string name, params string[] columns)
        {
            DataTable table = master.Tables.Add(name);
            foreach (string column in columns)
                table.Columns.Add(column);
            return table;
        }

        #endregion

        #region Book accounts

        /// <summary>Adds to the period the accounts of the context it does not have yet.</summary>
        public bool GenerateBookAccounts(InvoiceContextData context_data, int id_period)
        {
            bool result = true;
            foreach (DataRow account in context_data.SUBCTA.Rows)
            {
                string code = account["COD_SUBCTA"].ToString();
                if (!ExistAccount(code, id_period))
                    result = InsertBookAccount(account, id_period.ToString(), EstadoRegistro.created, _working_database) && result;
            }
            return result;
        }

        public bool ExistAccount(string account, int id_period)
        {
            DataTable count = new DataTable();
            _working_database.consulta("SELECT COUNT(*) FROM SUBCTA WHERE COD_SUBCTA = ? AND IDEJERCICIO = ?", count, new List<object> { account, id_period });
            return Convert.ToInt32(count.Rows[0][0]) > 0;
        }

        /// <summary>Sets the origin third party, main code, status and depreciation (-1: none) of the account with id id_fiscal.</summary>
        public bool UpdateBookAccountBookAccount(string tercero, string estudio, string id_fiscal, bool activo, decimal amortizacion)
        {
            return _working_database.ejecutaCommando("UPDATE SUBCTA SET TERCERO_CTAORIGEN = ?, CODIGO_PATRONCIPAL = ?, ESTADO = ?, PORCENT_AMORTIZACION = ? WHERE ID = ?", new List<object>
            {
                tercero, estudio, (int)(activo ? BookAccountBR.BookAccounStatus.Enabled : BookAccountBR.BookAccounStatus.Disabled),
                amortizacion < 0 ? (object)DBNull.Value : amortizacion, Convert.ToInt32(id_fiscal)
            });
        }

        /// <summary>Adds the account of the row (the SUBCTA columns it has) to the period.</summary>
        public static bool InsertBookAccount(DataRow account, string id_period, EstadoRegistro estado, Neutral_BBDD.Neutral_BBDD db)
        {
            return db.ejecutaCommando("INSERT INTO SUBCTA (" + SUBCTA_COLUMNS + ", ESTADO) VALUES (?,?,?,?,?,?,?,?,?,?)", new List<object>
            {
                Value(account, "CODIGO"), Value(account, "CODIGOSUBCUENTA"), Value(account, "COD_SUBCTA"), Value(account, "DESCRIPCION"), Value(account, "NIF"),
                Value(account, "TIPO_EPIGRAFE"), Value(account, "INCLUIRSUGERENCIA"), (int)estado, Convert.ToInt32(id_period), (int)BookAccountBR.BookAccounStatus.Enabled
            });
        }

        /// <summary>Updates the description and record state of the row's account in the period.</summary>
        public static bool UpdateBookAccount(DataRow account, string id_period, EstadoRegistro estado, Neutral_BBDD.Neutral_BBDD db)
        {
            return db.ejecutaCommando("UPDATE SUBCTA SET DESCRIPCION = COALESCE(?, DESCRIPCION), IDESTADOREGISTRO = ? WHERE COD_SUBCTA = ? AND IDEJERCICIO = ?", new List<object>
            {
                Value(account, "DESCRIPCION"), (int)estado, Value(account, "COD_SUBCTA"), Convert.ToInt32(id_period)
            });
        }

        #endregion

        #region Third parties

        /// <summary>Adds to the period the issuer and receiver the recognised fields of the document name, when it lacks them.</summary>
        public bool TerceroUpdatingProcess(XElement ocr_data, int id_period)
        {
            if (ocr_data == null)
                return false;
            Dictionary<string, string> fields = ocr_data.DescendantsAndSelf("Field")
                .Where(f => f.Element("Name") != null)
                .GroupBy(f => f.Element("Name").Value)
                .ToDictionary(g => g.Key, g => (string)g.First().Element("Value") ?? string.Empty);
            Func<string, string> field = name => fields.ContainsKey(name) ? fields[name] : string.Empty;
            bool result = AddThirdParty(field("InvoiceVendorVATID"), field("InvoiceVendorName"), false, id_period);
            return AddThirdParty(field("InvoiceRecipientVATID"), field("InvoiceRecipientName"), true, id_period) && result;
        }

        /// <summary>The third parties of the document's first page, added to the document's period.</summary>
        public bool NewBookAccount_EntityProcess(XElement document)
        {
            string guid_period = DocumentWraper.GetGUIDPeriod(document);
            DataTable period = new DataTable();
            _working_database.consulta("SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?", period, new List<object> { guid_period ?? string.Empty });
            return period.Rows.Count > 0 && TerceroUpdatingProcess(DocumentWraper.GetOCRData(document, 1), Convert.ToInt32(period.Rows[0][0]));
        }

        /// <summary>The vendor and recipient tax ids of the accounting metadata, added to the period.</summary>
        public bool UpdateTerceros(Stream accounting_metadata, string id_period)
        {
            accounting_metadata.Seek(0, SeekOrigin.Begin);
            DataSet metadata = new DataSet();
            metadata.ReadXml(accounting_metadata);
            int period = Convert.ToInt32(id_period);
            bool result = AddThirdParty(AccountingTransformer.GetAccountingFieldFromMetadata(metadata, AccountingTransformer.accountingMetadataFields.vendorVATID), string.Empty, false, period);
            return AddThirdParty(AccountingTransformer.GetAccountingFieldFromMetadata(metadata, AccountingTransformer.accountingMetadataFields.recipientVATID), string.Empty, true, period) && result;
        }

        private bool AddThirdParty(string nif, string name, bool client, int id_period)
        {
            nif = TerceroBR.NormalizeNIF(nif);
            if (nif.Length == 0)
                return true;
            DataTable found = new DataTable();
            _working_database.consulta("SELECT COUNT(*) FROM Tercero t WHERE t.NIF = ? AND (t.IDEJERCICIO = ? OR t.IDEMPRESA = (SELECT e.Id FROM EjercicioActividad p JOIN Empresa e ON e.GuidEmpresa = p.GuidEmpresa WHERE p.Id = ?))", found, new List<object> { nif, id_period, id_period });
            if (Convert.ToInt32(found.Rows[0][0]) > 0)
                return true;
            DataTable tercero = new DataTable();
            tercero.Columns.Add("NIF");
            tercero.Columns.Add("NOMBRE");
            tercero.Columns.Add(client ? "ESCLIENTE" : "ESPROVEEDOR", typeof(int));
            tercero.Rows.Add(nif, name, 1);
            return new TerceroBR(_connection_params, _working_repository).InsertTercero(tercero.Rows[0], id_period.ToString(), TerceroBR.TipoNombreTabla.ejercicio);
        }

        #endregion

        /// <summary>The company of the period as the fiscal exports name it (party id, name, address, town, ...).</summary>
        public DataTable GetCompanyInfo(int id_period)
        {
            DataTable result = new DataTable("CompanyInfo");
            _working_database.consulta("SELECT e.NIF AS CPartyId, e.DIRECCION AS CAddressInfo, e.NOMBRE AS DPartyName, e.DIRECCION AS DAddressInfo, e.CODPOSTAL AS DPostCode, e.POBLACION AS DTown, e.PAIS AS DCountryCode, e.TELEFONO AS DPhone, e.Codigo AS Numsucr FROM EjercicioActividad p JOIN Empresa e ON e.GuidEmpresa = p.GuidEmpresa WHERE p.Id = ?", result, new List<object> { id_period });
            return result;
        }

        private static DataSet ReadMetadata(XElement metadata)
        {
            DataSet result = new DataSet();
            if (metadata != null)
                result.ReadXml(metadata.CreateReader());
            return result;
        }

        private static decimal Amount(string value)
        {
            decimal result;
            return decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0m;
        }

        private static string Marks(int count)
        {
            return string.Join(",", Enumerable.Repeat("?", count));
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? row[column] : DBNull.Value;
        }
    }
}
