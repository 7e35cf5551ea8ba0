/*
 * Builds one Contamatica journal entry from an invoice's accounting metadata and writes it as XML.
 * GenerateEntriesContamatica first loads the metadata, any existing Contamatica entries and any
 * new-account data into DataSets. It then compares the invoice's VAT ids with the company id to
 * decide whether the invoice is emitida or recibida, and fills an in-memory EntriesDS with one
 * ASIENTO header, a total APUNTE, and one GRUPO_BI group per tax with its APUNTE rows. The steps
 * must run in order: the total step stores the third-party account code that later lookups use,
 * and the output-tax step marks the withheld taxes it absorbs so the withheld step skips them.
 * Account codes come either by position from the new-account data or from AccountingExpert
 * queries, while the static checkNaturaleza helpers stand apart and only test account code
 * prefixes.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Reflection;
using System.Globalization;
using Metadatada = Elredor.ContamaticaUtils.AccountingTransformer.accountingMetadataFields;
using ListaMetadatada = Elredor.ContamaticaUtils.AccountingTransformer.accountingMetadataListFields;
using Elredor.ContamaticaUtils.Data;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Classe que genera los apuntes para incorporali en Contamática
    /// a partir de la informacion de una factura (XML confirmado) y de los
    /// datos de Contamativa.
    /// </summary>
    public class AccountingEntryGenerator
    {
        /// <summary>
        /// Pairs a subaccount's numeric id with its code; the lookups in this class fill only
        /// codSubcta and leave idSubcta at 0, and only the new-account path in InsertTaxableEntries
        /// sets ids.
        /// </summary>
        public struct dupla_IdCodSubcta
        {
            public int idSubcta;
            public string codSubcta;
            public int idSubctaRec;
            public string codSubctaRec;
        }

        /// <summary>
        /// Kinds of APUNTE row. The numeric value is stored as text in TIPO_APUNTE and parsed back
        /// in WriteDataRow to pick the element name, e.g. retencion is stored as "3" and written as
        /// APUNTE333.
        /// </summary>
        public enum entry_Type
        {
            total = 0,
            iva,
            recargo,
            retencion,
            base_imponible
        }

        /// <summary>
        /// Used for TIPOOPERACION when neither the new-account data nor an existing Contamatica
        /// entry gives a parseable value.
        /// </summary>
        private readonly short DEFAULT_TIPOOPARACION = 17;
        /// <summary>
        /// Table in the validation data that holds the company taxpayer row, found by TipoArchivo
        /// 1, and the third-party rows, found by COD_OPCONTRA.
        /// </summary>
        private string METADATA_DOCUMENT_FILES_NAME = "LstArchivos";
        private string METADATA_DOCUMENT_FILE_TYPE = "TipoArchivo";
        private InvoiceContextData dsValidationData;
        private DataSet metaAccountingData; //Contains Contamatica Accounting Metadata
        /// <summary>
        /// Entry being built: one ASIENTO row, GRUPO_BI rows for the tax groups, and APUNTE rows
        /// linked to both; migraEntradasContamativaASeccionAsiento serialises it at the end.
        /// </summary>
        private EntriesDS setApuntesPreCarga;
        /// <summary>
        /// Data read from the new-account stream. When it holds any table, account codes come from
        /// its asientoCpto and contraCta rows instead of AccountingExpert lookups.
        /// </summary>
        private DataSet auxData;
        /// <summary>
        /// Created on each call from the validation data; answers the account queries made by the
        /// get* helpers.
        /// </summary>
        private AccountingExpert accountingExpert = null;
        private AccountingExpert.InvoiceType _invoiceType;
        /// <summary>
        /// Third-party account code of the total row. ProcessAccountingTotal sets it, and every
        /// later AccountingExpert query receives it; it is empty when no code was found.
        /// </summary>
        private string _codSubcta;
        /// <summary>
        /// Id of the ASIENTO row; each APUNTE row built afterwards is stamped with it.
        /// </summary>
        private int _idAsiento;
        /// <summary>
        /// Selects which VAT id getInvoiceThirdpartyID reads from the metadata.
        /// </summary>
        private enum k
        {
            recipientVATID = 0,
            vendorVATID = 1
        }

        /// <summary>
        /// Wrapper properties over the fields above; the code reads and writes through both the
        /// field and the property names.
        /// </summary>
        private AccountingExpert.InvoiceType _invoicetype { get { return _invoiceType; } set { _invoiceType = value; } }
        private string _codigoSubcta { get { return _codSubcta; } set { _codSubcta = value; } }
        private int _idasienot { get { return _idAsiento; } set { _idAsiento = value; } }

        /// <summary>
        /// Starts with empty sets so the fields aren't null before the first call;
        /// GenerateEntriesContamatica rebuilds all of them each time it runs.
        /// </summary>
        public AccountingEntryGenerator() {
            this.metaAccountingData = new DataSet();
            this.dsValidationData = new InvoiceContextData();
            this.setApuntesPreCarga = new EntriesDS();
            this.auxData = new DataSet();
        }

        /// <summary>
        /// Genera los apuntes para incorporar a Contamatica
        /// </summary>
        /// <param name="entries"></param>
        /// <param name="dsValidationData"></param>
        /// <param name="accountingMetadata"></param>
        
        public bool GenerateEntriesContamatica(Stream entries, InvoiceContextData dsValidationData, Stream accountingMetadata, Stream newBookAccounts,Stream transformationXSLT,Stream contamaticaEntries)
        {
            // Runs the whole generation for one invoice. It returns true on every path that
            // finishes, and problems surface as exceptions instead. When entries is null, the
            // writer step writes nothing, yet the result is still true.
            bool retVal = true;
            EntriesDS setContamatica = new EntriesDS();
            // Clears the sets left by a previous call. dsValidationData isn't cleared here but
            // replaced on the next line.
            this.ResetAccountingEntries();
            this.dsValidationData = dsValidationData;
            this.accountingExpert = new AccountingExpert(this.dsValidationData);

            #region carga de entradas contamatica

            if (contamaticaEntries !=null)
            {
                // Rewinding before reading accepts a stream the caller has already read; rewinding
                // afterwards leaves it ready for the caller again.
                if (contamaticaEntries.CanSeek)
                    contamaticaEntries.Seek(0, SeekOrigin.Begin);
                // These existing entries serve only as a fallback source for the ASIENTO flags and
                // dates in InsertAEntryMetaData.
                setContamatica.ReadXml(contamaticaEntries);
                if (contamaticaEntries.CanSeek)
                    contamaticaEntries.Seek(0, SeekOrigin.Begin);
            }
            if (newBookAccounts != null)
            {
                if (newBookAccounts.CanSeek)
                    newBookAccounts.Seek(0, SeekOrigin.Begin);
                // Any table loaded here switches all later account selection to the positional
                // new-account path.
                this.auxData.ReadXml(newBookAccounts);
                if (newBookAccounts.CanSeek)
                    newBookAccounts.Seek(0, SeekOrigin.Begin);
            }

            #endregion

            // Se resetea el stream
            if (accountingMetadata.CanSeek)
                accountingMetadata.Seek(0, SeekOrigin.Begin);
            // The schema is embedded in this assembly; its stream is disposed only after both read
            // attempts.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream accountingSchema = assembly.GetManifestResourceStream("Elredor.ContamaticaUtils.Schemas.AccountingMetaDataSchema.xsd");
            // Reading the schema first makes ReadXml load the metadata into the typed tables the
            // schema defines.
            this.metaAccountingData.ReadXmlSchema(accountingSchema);
            try
            {
                // If reading with the schema throws, the catch rewinds the stream, reloads it into
                // a fresh DataSet that infers its own tables, and patches the inferred tax table.
                this.metaAccountingData.ReadXml(accountingMetadata);
            }catch(Exception)
            {
                if (accountingMetadata.CanSeek)
                    accountingMetadata.Seek(0, SeekOrigin.Begin);
                this.metaAccountingData = new DataSet();
                this.metaAccountingData.ReadXml(accountingMetadata);
                // Only the tax list table is given the missing account columns; the other inferred
                // tables are used as read.
                DataTable tax = this.metaAccountingData.Tables[ListaMetadatada.tax.ToString()];
                CheckTaxDatatable(tax);
            }
            accountingSchema.Dispose();
            // Must run after the metadata is loaded, because it reads both VAT ids from it. It
            // must also run before any APUNTE row is built, because every side and account choice
            // below depends on the invoice type.
            this.TestInvoiceType();
            string numeroAsiento = GenerateAccountingNumber();
            // The header row is filled before it is added to the set.
            EntriesDS.ASIENTORow drAsiento = this.setApuntesPreCarga.ASIENTO.NewASIENTORow();
            // Header values come from the metadata, plus flags and dates taken, in priority order,
            // from the new-account data, the existing Contamatica entries or defaults.
            this.InsertAEntryMetaData(drAsiento, numeroAsiento, setContamatica);
            this.setApuntesPreCarga.ASIENTO.Rows.Add(drAsiento);
            //Generate an $ID for the header 
            this._idasienot = drAsiento.IDASIENTO;
            // The total goes first because it sets _codSubcta, which the tax lookups need. Output
            // taxes go before withheld ones because InsertTaxOutPutEntries marks each withheld tax
            // it attaches as Modified, and InsertTaxableEntries then skips those.
            this.ProcessAccountingTotal();
            this.InsertTaxOutPutEntries();
            this.InsertTaxableEntries();
            //Now Write the input stream to produce the processed stream 
            this.migraEntradasContamativaASeccionAsiento(entries);
            retVal = true;

            // The fallback entries are needed only by InsertAEntryMetaData, so they are released
            // here.
            setContamatica.Clear();
            setContamatica.Dispose();
            return retVal;
        }

        /// <summary>
        /// Makes sure a tax table has the five account columns. Each missing column is added with a
        /// DBNull default, so existing rows read as null instead of failing on a missing column. A
        /// null table is ignored, and columns already present are left as they are.
        /// </summary>
        public static void CheckTaxDatatable(DataTable tax)
        {
            if (tax==null)
            {
                return;
            }
            DataColumn cuentaAIngGasto = new DataColumn();
            if (!tax.Columns.Contains("CuentaGastoIngreso"))
            {
                cuentaAIngGasto.ColumnName = "CuentaGastoIngreso";
                cuentaAIngGasto.DefaultValue = System.DBNull.Value;
                tax.Columns.Add(cuentaAIngGasto);
            }
            DataColumn cuentaIvaRep = new DataColumn();
            if (!tax.Columns.Contains("CuentaIvaRepercutido"))
            {
                cuentaIvaRep = new DataColumn();
                cuentaIvaRep.ColumnName = "CuentaIvaRepercutido";
                cuentaIvaRep.DefaultValue = System.DBNull.Value;
                tax.Columns.Add(cuentaIvaRep);
            }
            DataColumn cuentaIvaSop = new DataColumn();
            if (!tax.Columns.Contains("CuentaIvaSoportado"))
            {
                cuentaIvaSop = new DataColumn();
                cuentaIvaSop.ColumnName = "CuentaIvaSoportado";
                cuentaIvaSop.DefaultValue = System.DBNull.Value;
                tax.Columns.Add(cuentaIvaSop);

            }
            DataColumn cuentaRecEqv = new DataColumn();
            if (!tax.Columns.Contains("CuentaRecargoEquivalencia"))
            {
                cuentaRecEqv = new DataColumn();
                cuentaRecEqv.ColumnName = "CuentaRecargoEquivalencia";
                cuentaRecEqv.DefaultValue = System.DBNull.Value;
                tax.Columns.Add(cuentaRecEqv);
            }
            DataColumn cuentaRetencion = new DataColumn();
            if (!tax.Columns.Contains("CuentaRetencion"))
            {
                cuentaRetencion = new DataColumn();
                cuentaRetencion.ColumnName = "CuentaRetencion";
                cuentaRetencion.DefaultValue = System.DBNull.Value;
                tax.Columns.Add(cuentaRetencion);
            }
        }

        /// <summary>
        /// True when a third-party account code fits the invoice type by prefix. Codes shorter than
        /// three characters are rejected. For emitida the code must start with 4, and for recibida
        /// any code starting with 4 also passes, so "4300001" is accepted for both. Other invoice
        /// types, such as non_defined, return false.
        /// </summary>
        public static bool checkNaturalezaTerceroCuentaCoherente(string codigoSubcta, AccountingExpert.InvoiceType billingType)
        {
            if (string.IsNullOrEmpty(codigoSubcta) || codigoSubcta.Length < 3)
            {
                return false;
            }
            bool retOk = false;
            string principioEpigrafeUnCaracter = codigoSubcta.Substring(0, 1);
            string principioEpigrafe2 = codigoSubcta.Substring(0, 2);
            string grupoIvaIrpf = codigoSubcta.Substring(0, 3);
            switch (billingType)
            {
                case AccountingExpert.InvoiceType.emitida:
                    retOk = principioEpigrafeUnCaracter == "4" || principioEpigrafe2 == "46";
                    break;
                case AccountingExpert.InvoiceType.recibida:
                    retOk = principioEpigrafeUnCaracter == "4" || principioEpigrafe2 == "46" || grupoIvaIrpf == "400" || grupoIvaIrpf == "401" || grupoIvaIrpf == "402" || grupoIvaIrpf == "403" || grupoIvaIrpf == "472" || grupoIvaIrpf == "473" || grupoIvaIrpf == "474" || grupoIvaIrpf =="475";
                    break;
            }
            return retOk;
        }
        /// <summary>
        /// Checks by prefix that an income or expense account fits the invoice type. emitida needs
        /// a first digit of 7. recibida accepts a first digit of 6 or 3, a first pair of 81 or 82,
        /// or the groups 472 and 473. Example: "4720000" passes for recibida but fails for emitida.
        /// Short codes and other types give false.
        /// </summary>
        public static bool checkNaturalezaGastoCuentaCoherente(string codigoSubcta, AccountingExpert.InvoiceType billingType)
        {
            if (string.IsNullOrEmpty(codigoSubcta) || codigoSubcta.Length < 3)
            {
                return false;
            }
            string principioEpigrafeUnCaracter = codigoSubcta.Substring(0, 1);
            string principioEpigrafe = codigoSubcta.Substring(0, 2);
            string grupoIvaIrpf = codigoSubcta.Substring(0, 3);
            bool retOk = false;
            switch (billingType)
            {
                case AccountingExpert.InvoiceType.emitida:
                    retOk = principioEpigrafeUnCaracter == "7";
                    break;
                case AccountingExpert.InvoiceType.recibida:
                    retOk = principioEpigrafeUnCaracter == "6" ||
                        grupoIvaIrpf == "620" || grupoIvaIrpf == "621" || grupoIvaIrpf == "622" || grupoIvaIrpf == "623" || grupoIvaIrpf == "472" || grupoIvaIrpf == "473"
                        || principioEpigrafeUnCaracter == "3" || principioEpigrafe == "81" || principioEpigrafe == "82";
                    break;
            }
            return retOk;
        }
        /// <summary>
        /// Tax account check by three-digit group only: 477 for emitida and 472 for recibida.
        /// Example: "4770021" is true for emitida and false for recibida.
        /// </summary>
        public static bool checkNaturalezaImpuestoCuentaCoherente(string codigoSubcta, AccountingExpert.InvoiceType billingType)
        {
            if (string.IsNullOrEmpty(codigoSubcta) || codigoSubcta.Length < 3)
            {
                return false;
            }
            string grupoIvaIrpf = codigoSubcta.Substring(0, 3);
            bool retOk = false;
            switch (billingType)
            {
                case AccountingExpert.InvoiceType.emitida:
                    retOk = grupoIvaIrpf == "477";
                    break;
                case AccountingExpert.InvoiceType.recibida:
                    retOk = grupoIvaIrpf == "472";
                    break;
            }
            return retOk;
        }
        /// <summary>
        /// Applies the same group test as the two-argument overload, then also requires a row in
        /// subctasImpuesto with epigraph type iva, the given percentage, the same code and BAJA =
        /// 0. It returns true as soon as one such row exists.
        /// </summary>
        public static bool checkNaturalezaImpuestoCuentaCoherente(string codigoSubcta, AccountingExpert.InvoiceType billingType, decimal porcentaje, DataTable subctasImpuesto)
        {
            if (String.IsNullOrEmpty(codigoSubcta) || codigoSubcta.Length < 3)
            {
                return false;
            }
            bool retOk = true;
            string grupoIvaIrpf = codigoSubcta.Substring(0, 3);
            // The percentage is formatted with the invariant culture so the filter always uses a
            // dot, e.g. 21.5m becomes "21.5" in the Select expression whatever the current culture
            // is.
            System.Globalization.NumberFormatInfo numberFormatInfo = CultureInfo.InvariantCulture.NumberFormat;
            switch (billingType)
            {
                case AccountingExpert.InvoiceType.emitida:
                    retOk = grupoIvaIrpf == "477";
                    break;
                case AccountingExpert.InvoiceType.recibida:
                    retOk = grupoIvaIrpf == "472";
                    break;
            }
            if (!retOk)
            {
                return false;
            }
            DataRow[] drsIva = subctasImpuesto.Select("TIPO_EPIGRAFE=" + (int)EntliPlanCta.TIPOEPIASO.iva + " AND PORCENTAJE_IVA=" + porcentaje.ToString(numberFormatInfo) + " AND COD_SUBCTA=" + codigoSubcta + " AND BAJA = 0");
            return (drsIva.Length > 0);
        }
        /// <summary>
        /// Withholding account check. It needs at least four characters because recibida compares
        /// the first four against 4751, while emitida needs group 473. Example: "4751000" passes
        /// for recibida, and "473" is rejected for both because of its length.
        /// </summary>
        public static bool checkNaturalezaRetencionCuentaCoherente(string codigoSubcta, AccountingExpert.InvoiceType billingType)
        {
            if (string.IsNullOrEmpty(codigoSubcta) || codigoSubcta.Length < 4)
            {
                return false;
            }
            string grupoIvaIrpf = codigoSubcta.Substring(0, 3);
            string grupoIvaIrpf4Car = codigoSubcta.Substring(0, 4);
            bool retOk = false;
            switch (billingType)
            {
                case AccountingExpert.InvoiceType.emitida:
                    retOk = grupoIvaIrpf == "473";
                    break;
                case AccountingExpert.InvoiceType.recibida:
                    retOk = grupoIvaIrpf4Car == "4751";
                    break;
            }
            return retOk;
        }
        /// <summary>
        /// Adds a group for each withheld tax that no output tax absorbed, with a row for the
        /// withheld amount and a row for the taxable base.
        /// </summary>
        private bool InsertTaxableEntries()
        {
            // comp counts only the withheld taxes actually processed, not the skipped ones, and
            // picks the row at that position in the new-account tables.
            int comp = 0;
            bool existsAuxDatainLine = false;
            if (auxData != null && auxData.Tables.Count > 0)
            {
                existsAuxDatainLine = true;
            }
            dupla_IdCodSubcta auxIdCodSubcta = new dupla_IdCodSubcta();
            dupla_IdCodSubcta dupIdCodSubctaRec = new dupla_IdCodSubcta();

            foreach (AccountingTransformer.tipo_Tax iterator in AccountingTransformer.GetMetadataTaxes(metaAccountingData, ListaMetadatada.taxWithHeld))
            {
                AccountingTransformer.tipo_Tax auxTax = iterator;

                // Rows set to Modified by InsertTaxOutPutEntries already sit in an output tax's
                // group and must not be booked twice.
                if (((DataRow)auxTax.tag).RowState == DataRowState.Modified)
                    continue;

                // As in the output path, base_imponible holds the withheld amount (type retencion)
                // and iva holds the taxable base. Both are added to APUNTE under their own GRUPO_BI
                // row.
                EntriesDS.APUNTERow base_imponible = null, iva = null;
                base_imponible = setApuntesPreCarga.APUNTE.NewAPUNTERow();
                iva = setApuntesPreCarga.APUNTE.NewAPUNTERow();
                base_imponible.IDASIENTO = this._idasienot;
                base_imponible.IMPORTE = auxTax.TaxAmount.valor;
                base_imponible.TIPO_APUNTE = ((int)entry_Type.retencion).ToString();
                iva.IDASIENTO = this._idasienot;
                iva.IMPORTE = auxTax.TaxableBase.valor;
                iva.TIPO_APUNTE = ((int)entry_Type.base_imponible).ToString();


                dupla_IdCodSubcta codSubcta_con_idAsientoCpto = new dupla_IdCodSubcta();
                if (existsAuxDatainLine)
                {
                    // Positional pairing: the n-th processed withheld tax takes the n-th contraCta
                    // row for the withheld-amount row and the n-th asientoCpto row for the
                    // taxable-base row, with ids and trimmed codes. Both tables need at least n+1
                    // rows.
                    DataRow drCuenta = auxData.Tables["asientoCpto"].Rows[comp];
                    DataRow drContracta = auxData.Tables["contraCta"].Rows[comp];
                    auxIdCodSubcta.idSubcta = Convert.ToInt32(drContracta["IDSUBCTA"]);
                    auxIdCodSubcta.codSubcta = drContracta["COD_SUBCTA"].ToString().Trim();
                    dupIdCodSubctaRec.idSubcta = Convert.ToInt32(drCuenta["IDSUBCTA"]);
                    dupIdCodSubctaRec.codSubcta = drCuenta["COD_SUBCTA"].ToString().Trim();
                }


                // Both rows go on the same side, 1 for recibida and 0 for emitida. For
                // non_defined, DEBE_HABER stays unset, and without new-account data the withheld
                // row gets the default pair: id 0 and no code.
                if (this._invoicetype == AccountingExpert.InvoiceType.recibida)
                {
                    base_imponible.DEBE_HABER = 1;
                    iva.DEBE_HABER = 1;
                    if (!existsAuxDatainLine)
                    {
                        // Looks up the withholding account by the withheld rate, narrowed to the
                        // third-party code stored by ProcessAccountingTotal.
                        codSubcta_con_idAsientoCpto = this.getCuentaRetencion(auxTax.TaxRate.valor);
                    }
                }
                else if (this._invoicetype == AccountingExpert.InvoiceType.emitida)
                {
                    base_imponible.DEBE_HABER = 0;
                    iva.DEBE_HABER = 0;
                    if (!existsAuxDatainLine)
                    {
                        codSubcta_con_idAsientoCpto = this.getCuentaRetencion(auxTax.TaxRate.valor);
                    }
                }

                if (!existsAuxDatainLine)
                {
                    base_imponible.IDSUBCTA = codSubcta_con_idAsientoCpto.idSubcta;
                    base_imponible.COD_SUBCTA = codSubcta_con_idAsientoCpto.codSubcta;
                }
                else
                {
                    base_imponible.IDSUBCTA = auxIdCodSubcta.idSubcta;
                    base_imponible.COD_SUBCTA = auxIdCodSubcta.codSubcta;
                }

                if (!existsAuxDatainLine)
                {
                    // Resolves the income or expense account for the taxable base, also from the
                    // stored third-party code.
                    dupla_IdCodSubcta codSubcta_con_idAsientoConta = this.getCurrentSubtaceIngGasto();
                    iva.IDSUBCTA = codSubcta_con_idAsientoConta.idSubcta;
                    iva.COD_SUBCTA = codSubcta_con_idAsientoConta.codSubcta;
                }
                else
                {
                    iva.IDSUBCTA = dupIdCodSubctaRec.idSubcta;
                    iva.COD_SUBCTA = dupIdCodSubctaRec.codSubcta;
                }

                // getCurrentSubtactRetencionTotal returns id 0 and an empty code, so the contra
                // fields always get those values.
                dupla_IdCodSubcta dupla_IdCodSubctaContra = this.getCurrentSubtactRetencionTotal();
                base_imponible.IDCONTRA = dupla_IdCodSubctaContra.idSubcta;
                base_imponible.COD_CONTRA = dupla_IdCodSubctaContra.codSubcta;

                // Agrupación tipo de iva
                EntriesDS.GRUPO_BIRow dr_grupobi = setApuntesPreCarga.GRUPO_BI.NewGRUPO_BIRow();
                dr_grupobi.BASEIMPONIBLE = auxTax.TaxableBase.valor;
                dr_grupobi.PORCENTAJE_IVA = auxTax.TaxRate.valor;
                dr_grupobi.IMPORTE_IVA = auxTax.TaxAmount.valor;
                // FECHA_EX stays null when the invoice date is missing; the second getInvoiceDate
                // call re-reads the metadata to get the value.
                System.Nullable<System.DateTime> ex = this.getInvoiceDate();
                if (ex != null)
                    dr_grupobi.FECHA_EX = this.getInvoiceDate().Value;
                // The id is read from the new group row before it is added, and both APUNTE rows
                // are linked to it. The writer nests each APUNTE row under the AGRUPACION whose
                // IDGRUPOBI matches.
                int idGrupoBi = dr_grupobi.IDGRUPOBI;
                this.setApuntesPreCarga.GRUPO_BI.AddGRUPO_BIRow(dr_grupobi);
                base_imponible.IDGRUPOBI = idGrupoBi;
                iva.IDGRUPOBI = idGrupoBi;
                // The APUNTE rows are added only now, after every field, including the group id,
                // has been set.
                setApuntesPreCarga.APUNTE.AddAPUNTERow(iva);
                setApuntesPreCarga.APUNTE.AddAPUNTERow(base_imponible);
                comp++;
            }
            return true;
        }
        /// <summary>
        /// Builds the group for each output tax: its tax-amount row, its taxable-base row and, when
        /// they apply, a surcharge row and a withholding row taken from a withheld tax with the
        /// same base.
        /// </summary>
        private bool InsertTaxOutPutEntries()
        {
            bool existsAuxDatainLine = false;
            // comp2 is the position used to pick rows from each TIPO_APUNTE subset of asientoCpto;
            // it advances once per output tax.
            int comp2 = 0;
            if (auxData != null && auxData.Tables.Count > 0)
            {
                existsAuxDatainLine = true;
            }
            // These pairs are declared outside the loop. So when a subset has fewer rows than
            // there are output taxes, the last code found carries over to the remaining taxes.
            dupla_IdCodSubcta auxIdCodSubcta = new dupla_IdCodSubcta();
            dupla_IdCodSubcta dupIdCodSubctaRec = new dupla_IdCodSubcta();
            dupla_IdCodSubcta auxIdSubctaRetencion = new dupla_IdCodSubcta();
            dupla_IdCodSubcta auxIdSubctaTipoIva = new dupla_IdCodSubcta();
            foreach (AccountingTransformer.tipo_Tax iterator in AccountingTransformer.GetMetadataTaxes(metaAccountingData, ListaMetadatada.taxOutput))
            {
                AccountingTransformer.tipo_Tax auxTax = iterator;
                // Kept so withheld taxes can be matched to this group by exact equality of taxable
                // base.
                decimal taxBasev = auxTax.TaxableBase.valor;
                EntriesDS.APUNTERow base_imponible, cuota_iva, cuota_recargo,
                    cuota_irpf;
                base_imponible = setApuntesPreCarga.APUNTE.NewAPUNTERow();
                cuota_iva = setApuntesPreCarga.APUNTE.NewAPUNTERow();
                cuota_recargo = setApuntesPreCarga.APUNTE.NewAPUNTERow();
                cuota_irpf = setApuntesPreCarga.APUNTE.NewAPUNTERow();
                //cuenta IVA
                base_imponible.IDASIENTO = this._idasienot;
                base_imponible.IMPORTE = auxTax.TaxAmount.valor;
                base_imponible.TIPO_APUNTE = ((int)entry_Type.iva).ToString();
                //cuenta base imponible
                cuota_iva.IDASIENTO = this._idasienot;
                cuota_iva.IMPORTE = auxTax.TaxableBase.valor;
                cuota_iva.TIPO_APUNTE = ((int)entry_Type.base_imponible).ToString();

                if (existsAuxDatainLine)
                {
                    // asientoCpto rows are split by their TIPO_APUNTE text: '0' gives the code for
                    // the tax-amount row, '1' for the taxable-base row, '2' for the withholding
                    // row and '3' for the surcharge row. Example: with two output taxes and one
                    // '3' row, both groups take that row's surcharge code.
                    DataRow[] drCta = auxData.Tables["asientoCpto"].Select("TIPO_APUNTE = '0'");
                    DataRow[] drContraCta = auxData.Tables["asientoCpto"].Select("TIPO_APUNTE = '1'");
                    DataRow[] drSubCta = auxData.Tables["asientoCpto"].Select("TIPO_APUNTE = '2'");
                    DataRow[] drSubCtaIvaRec = auxData.Tables["asientoCpto"].Select("TIPO_APUNTE = '3'");
                    if (drCta.Length > comp2)
                    {
                        DataRow drCuenta = drCta[comp2];
                        auxIdCodSubcta.codSubcta = drCuenta["COD_SUBCTA"].ToString().Trim();
                    }
                    if (drContraCta.Length > comp2)
                    {
                        DataRow drContracta = drContraCta[comp2];
                        dupIdCodSubctaRec.codSubcta = drContracta["COD_SUBCTA"].ToString().Trim();
                    }
                    if (drSubCta.Length > comp2)
                    {
                        DataRow drContracta = drSubCta[comp2];
                        auxIdSubctaRetencion.codSubcta = drContracta["COD_SUBCTA"].ToString().Trim();
                    }
                    if (drSubCtaIvaRec.Length > comp2)
                    {
                        DataRow drContracta = drSubCtaIvaRec[comp2];
                        auxIdSubctaTipoIva.codSubcta = drContracta["COD_SUBCTA"].ToString().Trim();
                    }
                }
                
                // The tax-amount and taxable-base rows share one side: 1 for recibida, 0 for
                // emitida.
                if (this._invoicetype == AccountingExpert.InvoiceType.recibida)
                {
                    base_imponible.DEBE_HABER = 1; // DEBE /null
                    cuota_iva.DEBE_HABER = 1; // DEBE /null
                    if (!existsAuxDatainLine)
                    {
                        // Looks up the VAT account for this rate; an empty rate field yields the
                        // default pair with no code.
                        dupla_IdCodSubcta codSubcta_con_idAsientoCpto = this.getCurrentSubtaceIvaNonRectified(auxTax.TaxRate);
                        base_imponible.COD_SUBCTA = codSubcta_con_idAsientoCpto.codSubcta;
                    }
                    else
                    {
                        base_imponible.COD_SUBCTA = auxIdCodSubcta.codSubcta;
                    }
                }
                else if (_invoicetype == AccountingExpert.InvoiceType.emitida)
                {
                    base_imponible.DEBE_HABER = 0; // HABER /null
                    cuota_iva.DEBE_HABER = 0; // HABER /null
                    if (!existsAuxDatainLine)
                    {
                        dupla_IdCodSubcta codSubcta_con_idAsientoConta = this.getCurrentSubtaceIvaNonRectified(auxTax.TaxRate);
                        base_imponible.COD_SUBCTA = codSubcta_con_idAsientoConta.codSubcta;
                    }
                    else
                    {
                        base_imponible.COD_SUBCTA = auxIdCodSubcta.codSubcta;
                    }
                }
                // Always id 0 and an empty code, as in InsertTaxableEntries.
                dupla_IdCodSubcta dupla_IdCodSubctaContra = this.getCurrentSubtactRetencionTotal();
                base_imponible.COD_CONTRA = dupla_IdCodSubctaContra.codSubcta;

                // The taxable-base row takes the income or expense account, or the '1' row from
                // the new-account data.
                if (!existsAuxDatainLine)
                {
                    dupla_IdCodSubcta codSubcta_con_idAsientoConta = this.getCurrentSubtaceIngGasto();
                    cuota_iva.COD_SUBCTA = codSubcta_con_idAsientoConta.codSubcta;
                }
                else
                {
                    cuota_iva.COD_SUBCTA = dupIdCodSubctaRec.codSubcta;
                }
                // Agrupación tipo de iva
                EntriesDS.GRUPO_BIRow dr_grupobi = setApuntesPreCarga.GRUPO_BI.NewGRUPO_BIRow();
                // The group records base, rate and amount; the surcharge and withholding fields
                // are filled below only when they apply.
                dr_grupobi.BASEIMPONIBLE = auxTax.TaxableBase.valor;
                dr_grupobi.PORCENTAJE_IVA = auxTax.TaxRate.valor;
                dr_grupobi.IMPORTE_IVA = auxTax.TaxAmount.valor;
                System.Nullable<System.DateTime> ex = this.getInvoiceDate();
                if (ex != null)
                    dr_grupobi.FECHA_EX = this.getInvoiceDate().Value;
                int idGrupoBi = dr_grupobi.IDGRUPOBI;
                this.setApuntesPreCarga.GRUPO_BI.AddGRUPO_BIRow(dr_grupobi);
                base_imponible.IDGRUPOBI = idGrupoBi;
                cuota_iva.IDGRUPOBI = idGrupoBi;
                //recargo de equivalencia
                if (auxTax.TaxAmountRecargo.valor != 0)
                {
                    // Setting IDASIENTO also serves as the flag read at the end of the loop: the
                    // surcharge row is added only when this branch ran, that is, when the
                    // surcharge amount is nonzero.
                    cuota_recargo.IDASIENTO = this._idasienot;
                    cuota_recargo.IMPORTE = auxTax.TaxAmountRecargo.valor;
                    if (this._invoicetype == AccountingExpert.InvoiceType.recibida)
                    {
                        cuota_recargo.DEBE_HABER = 1;
                    }
                    else if (this._invoicetype == AccountingExpert.InvoiceType.emitida)
                    {
                        cuota_recargo.DEBE_HABER = 0;
                    }
                    if (!existsAuxDatainLine)
                    {
                        // This lookup uses the surcharge rate, not the VAT rate.
                        dupla_IdCodSubcta codSubcta_con_idAsientoConta = this.getCuentaRecargoEquivalencia(auxTax.TaxRateRecargo.valor);
                        cuota_recargo.COD_SUBCTA = codSubcta_con_idAsientoConta.codSubcta;
                    }
                    else
                    {
                        cuota_recargo.COD_SUBCTA = auxIdSubctaTipoIva.codSubcta;
                    }
                    cuota_recargo.IDGRUPOBI = idGrupoBi;
                    cuota_recargo.TIPO_APUNTE = ((int)entry_Type.recargo).ToString();
                    // The surcharge rate and amount are also recorded on the group row.
                    dr_grupobi.PORCENTAJE_RECEQUIV = auxTax.TaxRateRecargo.valor;
                    dr_grupobi.IMPORTE_RECEQUIV = auxTax.TaxAmountRecargo.valor;
                }
                //Lets go through the list of retentions and get the sums of the amounts, beware, there is only retention     
                foreach (AccountingTransformer.tipo_Tax auxTaxWithheld in AccountingTransformer.GetMetadataTaxes(metaAccountingData, ListaMetadatada.taxWithHeld))
                {
                    // Each withheld tax with exactly the same base is attached here; if several
                    // match, the group and its single withholding row keep the last one. Example:
                    // an output base of 100.00 at 21% and a withheld base of 100.00 at 15% give
                    // one group holding both rates, while a withheld tax on 80.00 doesn't match
                    // and gets its own group later.
                    if (auxTaxWithheld.TaxableBase.valor == taxBasev)
                    {
                        dr_grupobi.PORCENTAJE_RETENCION = auxTaxWithheld.TaxRate.valor;
                        dr_grupobi.IMPORTE_RETENCION = auxTaxWithheld.TaxAmount.valor;
                        cuota_irpf.IDASIENTO = this._idasienot;
                        cuota_irpf.IMPORTE = auxTaxWithheld.TaxAmount.valor;
                        dupla_IdCodSubcta codSubcta_cod_con_idAsientoConta = new dupla_IdCodSubcta();
                        if (this._invoicetype == AccountingExpert.InvoiceType.recibida)
                        {
                            // Withholding goes on the side opposite the tax rows: 0 for recibida,
                            // 1 for emitida.
                            cuota_irpf.DEBE_HABER = 0;
                            if (!existsAuxDatainLine)
                            {
                                // The rate is read back from the group row just filled, so it is
                                // the withheld rate.
                                codSubcta_cod_con_idAsientoConta = this.getCuentaRetencion(Convert.ToDecimal(dr_grupobi.PORCENTAJE_RETENCION));
                            }
                        }
                        else if (this._invoicetype == AccountingExpert.InvoiceType.emitida)
                        {
                            cuota_irpf.DEBE_HABER = 1;
                            if (!existsAuxDatainLine)
                            {
                                codSubcta_cod_con_idAsientoConta = this.getCuentaRetencion(Convert.ToDecimal(dr_grupobi.PORCENTAJE_RETENCION));
                            }
                        }
                        if (!existsAuxDatainLine)
                        {
                            cuota_irpf.COD_SUBCTA = codSubcta_cod_con_idAsientoConta.codSubcta;
                        }
                        else
                        {
                            cuota_irpf.COD_SUBCTA = auxIdSubctaRetencion.codSubcta;
                        }

                        cuota_irpf.TIPO_APUNTE = ((int)entry_Type.retencion).ToString();
                        // After the link, the metadata row gets AcceptChanges then SetModified.
                        // SetModified works only on an Unchanged row, and the resulting Modified
                        // state is what InsertTaxableEntries uses to skip the row.
                        cuota_irpf.IDGRUPOBI = idGrupoBi;
                        ((DataRow)auxTaxWithheld.tag).AcceptChanges();
                        ((DataRow)auxTaxWithheld.tag).SetModified();
                    }
                } //End of Metadata object of the type taxWithHeld    				 
                // The position advances even when the new-account data had no row for this tax.
                comp2++;
                setApuntesPreCarga.APUNTE.AddAPUNTERow(cuota_iva);
                setApuntesPreCarga.APUNTE.AddAPUNTERow(base_imponible);
                // Rows with no IDASIENTO were never filled, because there was no surcharge or no
                // matching withheld tax, so they are dropped.
                if (cuota_recargo.IsIDASIENTONull() == false) { setApuntesPreCarga.APUNTE.AddAPUNTERow(cuota_recargo); }
                if (cuota_irpf.IsIDASIENTONull() == false) { setApuntesPreCarga.APUNTE.AddAPUNTERow(cuota_irpf); }
            }

            return true;
        }
        /// <summary>
        /// Adds the single total row and records its account code for the lookups that follow.
        /// </summary>
        private bool ProcessAccountingTotal()
        {
            bool existsAuxDatainLine = false;
            if (auxData != null && auxData.Tables.Count > 0)
            {
                existsAuxDatainLine = true;
            }
            dupla_IdCodSubcta auxIdCodSubcta = new dupla_IdCodSubcta();
            if (existsAuxDatainLine)
            {
                // On the new-account path, the total account is the first asientoCpto row whose
                // TIPO_APUNTE is '4'; without such a row the code is left unset.
                DataRow[] drCta = auxData.Tables["asientoCpto"].Select("TIPO_APUNTE = '4'");
                if (drCta.Length > 0)
                {
                    DataRow drCuenta = drCta[0];
                    auxIdCodSubcta.codSubcta = drCuenta["COD_SUBCTA"].ToString().Trim();
                }
            }
            // Terceros Total Cod_subcta
            EntriesDS.APUNTERow total = setApuntesPreCarga.APUNTE.NewAPUNTERow();
            // Every APUNTE row is tied to the header through IDASIENTO.
            total.IDASIENTO = this._idasienot;
            // The amount is the metadata total parsed by safeDecimalFromString, so a missing or
            // unparseable total becomes 0.
            total.IMPORTE = this.getTotal();
            total.TIPO_APUNTE = ((int)entry_Type.total).ToString();
            // The total sits on the side opposite the tax rows: 0 for recibida, 1 for emitida;
            // non_defined leaves it unset.
            if (this._invoicetype == AccountingExpert.InvoiceType.recibida)
            {
                total.DEBE_HABER = 0; // HABER cuenta tercero                 
            }
            else if (this._invoicetype == AccountingExpert.InvoiceType.emitida)
            {
                total.DEBE_HABER = 1;
            }
            if (existsAuxDatainLine)
            {
                total.COD_SUBCTA = auxIdCodSubcta.codSubcta;

            }
            else
            {
                dupla_IdCodSubcta codSubcta_con_IdAsientoConta = this.getCurrentSubtactTotal();
                total.COD_SUBCTA = codSubcta_con_IdAsientoConta.codSubcta;
            }
            // The stored code feeds getCuentaIVA, getCuentaRetencion, getCuentaRecargoEquivalencia
            // and getCuentaIngresoGasto. A null code becomes empty, which makes
            // getCurrentSubtaceIngGasto return no account.
            if (total.IsCOD_SUBCTANull())
            {
                this._codSubcta = string.Empty;
            }
            else
            {
                this._codSubcta = total.COD_SUBCTA;
            }
            // IDGRUPOBI 0 is the value the writer selects for the APUNTES section, which keeps the
            // total out of every AGRUPACION.
            total.IDGRUPOBI = 0; //No devuelve error al cargar aún así
            setApuntesPreCarga.APUNTE.AddAPUNTERow(total);
            return true;
        }

        /// <summary>
        /// Serialises the built entry as UTF-8 XML: an ASIENTOS root with header attributes, one
        /// AGRUPACION per GRUPO_BI row holding its APUNTE rows, and an APUNTES element for rows
        /// with IDGRUPOBI 0. A null stream writes nothing and returns false.
        /// </summary>
        private bool migraEntradasContamativaASeccionAsiento(Stream outputStr)
        {
            int numGrupoBi = 0;

            if (outputStr == null)
            {
                return false;
            }
            // The writer is flushed but never closed, so the caller's stream stays open,
            // positioned after the XML.
            XmlTextWriter xmlWriter = new XmlTextWriter(outputStr, System.Text.Encoding.UTF8);
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("ASIENTOS");

            #region A Array
            // Only the first ASIENTO row is written; GenerateEntriesContamatica adds exactly one.
            EntriesDS.ASIENTORow drA = (EntriesDS.ASIENTORow)this.setApuntesPreCarga.ASIENTO.Rows[0];

            #region A.1 escitura de subsecciones <FECHA> y <ORIGEN>
            // Attributes written right after WriteStartElement belong to ASIENTOS. Dates go
            // through DateTime.ToString, so their text follows the current culture, and missing
            // dates become empty attributes.
            if (!drA.IsFECHANull())
            {
                this.WriteStartAttribute(xmlWriter, "FECHA", drA.FECHA.ToString());
            }
            else
            {
                this.WriteStartAttribute(xmlWriter, "FECHA", string.Empty);
            }
            // The four header flags are written as their numeric text.
            this.WriteStartAttribute(xmlWriter, "INCL_347_349", drA.INCL_347_349.ToString());
            this.WriteStartAttribute(xmlWriter, "INCL_340", drA.INCL_340.ToString());
            this.WriteStartAttribute(xmlWriter, "TipoOperacion", drA.TIPOOPERACION.ToString());
            this.WriteStartAttribute(xmlWriter, "TipoBien", drA.TIPOBIEN.ToString());
            if (!drA.IsFECHA_OPNull())
            {
                this.WriteStartAttribute(xmlWriter, "FECHA_OP", drA.FECHA_OP.ToString());
            }
            else
            {
                this.WriteStartAttribute(xmlWriter, "FECHA_OP", string.Empty);
            }
            if (!drA.IsFECHA_EXNull())
            {
                this.WriteStartAttribute(xmlWriter, "FECHA_EX", drA.FECHA_EX.ToString());
            }
            else
            {
                this.WriteStartAttribute(xmlWriter, "FECHA_EX", string.Empty);
            }

            #endregion A.1 

            #region A.2 escritura filas tabla APUNTES

            // ORIGEN is the group's zero-based position in GRUPO_BI, not its IDGRUPOBI; e.g. three
            // groups get ORIGEN 0, 1 and 2.
            foreach (EntriesDS.GRUPO_BIRow drG in this.setApuntesPreCarga.GRUPO_BI.Rows)
            {
                //Set the correct origin for each groupBi
                int idGrupoBi = drG.IDGRUPOBI;
                xmlWriter.WriteStartElement("AGRUPACION");
                //<AGRUPACION >
                WriteStartAttribute(xmlWriter, "FECHA_EX", string.Empty);
                this.WriteStartAttribute(xmlWriter, "FECHA_OP", string.Empty);
                this.WriteStartAttribute(xmlWriter, "ORIGEN", numGrupoBi.ToString());
                // Rows are matched by group id, so each APUNTE appears under the one group it was
                // linked to.
                DataRow[] dataRows = this.setApuntesPreCarga.APUNTE.Select("IDGRUPOBI=" + idGrupoBi);
                foreach (DataRow dr in dataRows)
                {
                    this.WriteDataRow(xmlWriter, dr);
                }
                xmlWriter.WriteEndElement();
                numGrupoBi += 1;
            }
            // Rows left at IDGRUPOBI 0, which here means the total row, go to APUNTES after all
            // groups.
            DataRow[] totalRows = this.setApuntesPreCarga.APUNTE.Select("IDGRUPOBI=0");
            xmlWriter.WriteStartElement("APUNTES");
            foreach (DataRow dr in totalRows)
            {
                this.WriteDataRow(xmlWriter, dr);
            }
            xmlWriter.WriteEndElement();
            // WriteEndDocument closes the ASIENTOS element that is still open.
            xmlWriter.WriteEndDocument();
            xmlWriter.Flush();

            #endregion A.2
            #endregion
            return true;

        }
        //End of Method bool migrateContamativaEntriesToAssientoSection

        private void WriteStartAttribute(XmlTextWriter xMLWriter, string argument, string valueForArgument)
        {
            // Writes one attribute on the element currently open, so it must be called before any
            // child content of that element.
            xMLWriter.WriteStartAttribute(argument);
            xMLWriter.WriteString(valueForArgument);
            xMLWriter.WriteEndAttribute();
        }
        private void WriteDataRow(XmlTextWriter xmlWriter, DataRow dr)
        {
            // The TIPO_APUNTE text is parsed to an entry_Type to pick the element name; e.g. "4"
            // yields APUNTE000 for base_imponible. Each element carries only IDSUBCTA and
            // COD_SUBCTA, and DBNull values become empty strings.
            switch ((entry_Type)Convert.ToInt32(dr["TIPO_APUNTE"]))
            {
                case entry_Type.base_imponible:
                    xmlWriter.WriteStartElement("APUNTE000"); //<base_imponible>
                    break;
                case entry_Type.iva:
                    xmlWriter.WriteStartElement("APUNTE111"); //<iva>
                    break;
                case entry_Type.recargo:
                    xmlWriter.WriteStartElement("APUNTE222"); //<recargo
                    break;
                case entry_Type.retencion:
                    xmlWriter.WriteStartElement("APUNTE333"); //<retencion>
                    break;
                case entry_Type.total:
                    xmlWriter.WriteStartElement("APUNTE444"); //<total>
                    break;
            }

            WriteStartAttribute(xmlWriter, "IDSUBCTA", dr["IDSUBCTA"].ToString());
            WriteStartAttribute(xmlWriter, "COD_SUBCTA", dr["COD_SUBCTA"].ToString());
            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Recupera la subcuenta perteneciente al epigrafe de recargo de equivalencia
        /// </summary>
        /// <param name="argument"></param>
        /// <returns></returns>
        private dupla_IdCodSubcta getCuentaRecargoEquivalencia(decimal argument)
        {
            // Finds the surcharge account for a rate. It asks AccountingExpert for candidates for
            // the stored third-party code and invoice type, keeps only iva epigraphs, and takes
            // the first match's trimmed code. With no view or no match the code stays empty, and
            // the id is always 0.
            dupla_IdCodSubcta retVal = new dupla_IdCodSubcta();
            retVal.idSubcta = 0;
            retVal.codSubcta = string.Empty;
            DataView dvCuentasRecargoEquivalencia = this.accountingExpert.getCuentaRecargoEquivalencia(this._codigoSubcta, argument, _invoicetype);
            if (dvCuentasRecargoEquivalencia != null)
            {
                // The original filter is wrapped in parentheses so any OR inside it stays grouped
                // before the extra AND.
                dvCuentasRecargoEquivalencia.RowFilter = "(" + dvCuentasRecargoEquivalencia.RowFilter + ") AND TIPO_EPIGRAFE=" + (int)EntliPlanCta.TIPOEPIASO.iva;
                if (dvCuentasRecargoEquivalencia.Count > 0)
                {
                    retVal.codSubcta = dvCuentasRecargoEquivalencia[0]["COD_SUBCTA"].ToString().Trim();
                }
            }
            return retVal;
        }
        private dupla_IdCodSubcta getCuentaRetencion(decimal argument)
        {
            dupla_IdCodSubcta retVal = new dupla_IdCodSubcta();
            retVal.idSubcta = 0;
            retVal.codSubcta = string.Empty;
            // Same pattern as getCuentaRecargoEquivalencia, using the expert's withholding query
            // instead.
            DataView dvCuentasRetencion = this.accountingExpert.getCuentaRetencion(this._codigoSubcta, argument, _invoicetype);
            if (dvCuentasRetencion != null)
            {
                dvCuentasRetencion.RowFilter = "(" + dvCuentasRetencion.RowFilter + ") AND TIPO_EPIGRAFE=" + (int)EntliPlanCta.TIPOEPIASO.iva;
                if (dvCuentasRetencion.Count > 0)
                {
                    retVal.codSubcta = dvCuentasRetencion[0]["COD_SUBCTA"].ToString().Trim();
                }
            }
            return retVal;
        }
        /// <summary>
        /// Returns id 0 and an empty code; this is the value used for every IDCONTRA and COD_CONTRA
        /// set in this class.
        /// </summary>
        private dupla_IdCodSubcta getCurrentSubtactRetencionTotal()
        {
            dupla_IdCodSubcta retVal = new dupla_IdCodSubcta();
            retVal.idSubcta = 0;
            retVal.codSubcta = string.Empty;
            return retVal;
        }
        /// <summary>
        /// Finds the VAT account for a rate field. When the field is marked empty no query runs,
        /// and the returned code is null instead of empty, unlike the other lookups.
        /// </summary>
        private dupla_IdCodSubcta getCurrentSubtaceIvaNonRectified(AccountingTransformer.tax_decimal_field argument)
        {
            string codigoEpigrafe = string.Empty;
            dupla_IdCodSubcta retVal = new dupla_IdCodSubcta();
            if (!argument.is_empty)
            {
                DataView dvCuentasIVA = this.accountingExpert.getCuentaIVA(this._codigoSubcta, argument.valor, _invoicetype);
                if (dvCuentasIVA != null)
                {
                    dvCuentasIVA.RowFilter = "(" + dvCuentasIVA.RowFilter + ") AND TIPO_EPIGRAFE=" + (int)EntliPlanCta.TIPOEPIASO.iva;
                    if (dvCuentasIVA.Count > 0)
                    {
                        retVal.codSubcta = dvCuentasIVA[0]["COD_SUBCTA"].ToString().Trim();
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Finds the third-party account from the counterparty's VAT id: the vendor's for recibida,
        /// the recipient's for emitida. For non_defined or a missing id it returns the default pair
        /// with a null code.
        /// </summary>
        private dupla_IdCodSubcta getCurrentSubtactTotal()
        {
            string codigoTercero = string.Empty;
            dupla_IdCodSubcta retVal = new dupla_IdCodSubcta();

            if (this._invoicetype == AccountingExpert.InvoiceType.recibida)
            {
                codigoTercero = this.getInvoiceThirdpartyID(k.vendorVATID);
            }
            else if (_invoicetype == AccountingExpert.InvoiceType.emitida)
            {
                codigoTercero = this.getInvoiceThirdpartyID(k.recipientVATID);
            }
            if (string.IsNullOrEmpty(codigoTercero))
            {
                return retVal;
            }

            retVal.codSubcta = string.Empty;
            string cod_subcta_tercero = string.Empty;

            // Finds the validation row whose COD_OPCONTRA equals the VAT id, then passes that
            // column's value to the expert.
            DataRow drTercero = this.getRowFromDataSet(this.METADATA_DOCUMENT_FILES_NAME, opContraer.COD_OPCONTRA, codigoTercero);
            if (drTercero != null)
            {
                cod_subcta_tercero = drTercero[opContraer.COD_OPCONTRA].ToString();
                DataView dvTersubctas = this.accountingExpert.getCuentaTercero(cod_subcta_tercero, _invoicetype);
                if (dvTersubctas != null)
                {
                    dvTersubctas.RowFilter = "(" + dvTersubctas.RowFilter + ") AND TIPO_EPIGRAFE=" + (int)EntliPlanCta.TIPOEPIASO.iva;
                    if (dvTersubctas.Count > 0)
                    {
                        retVal.codSubcta = dvTersubctas[0]["COD_SUBCTA"].ToString().Trim();
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Finds the income or expense account. It needs the OpAccionTipicaConta table in the
        /// validation data and a stored third-party code that is neither empty nor the invalid
        /// marker; otherwise it returns an empty code.
        /// </summary>
        private dupla_IdCodSubcta getCurrentSubtaceIngGasto()
        {
            dupla_IdCodSubcta retVal = new dupla_IdCodSubcta();
            retVal.idSubcta = 0;
            retVal.codSubcta = string.Empty;

            if (this.dsValidationData == null || !this.dsValidationData.Tables.Contains(OpAccionTipicaConta.TABLE_NAME))
            {
                return retVal;
            }
            if (string.IsNullOrEmpty(this._codigoSubcta) || this._codigoSubcta == OpAccionTipicaConta.INVALID_OPACCION_VALUE)
            {
                return retVal;
            }
            DataView dvCuentasIngresoGasto = this.accountingExpert.getCuentaIngresoGasto(this._codigoSubcta, _invoicetype);
            if (dvCuentasIngresoGasto != null)
            {
                dvCuentasIngresoGasto.RowFilter = "(" + dvCuentasIngresoGasto.RowFilter + ") AND TIPO_EPIGRAFE=" + (int)EntliPlanCta.TIPOEPIASO.iva;
                if (dvCuentasIngresoGasto.Count > 0)
                {
                    retVal.codSubcta = dvCuentasIngresoGasto[0]["COD_SUBCTA"].ToString().Trim();
                }
            }
            return retVal;
        }
        //End of Method private void getCodSubCtaIngresoGasto

        /// <summary>
        /// Obtiene el importe total de la factura.
        /// </summary>
        /// <returns></returns>
        private decimal getTotal()
        {
            // Example: under en-US, "1,234.50" gives 1234.50 because NumberStyles.Number accepts
            // group separators; an empty field gives 0.
            string totalTaxAmount = AccountingTransformer.GetAccountingFieldFromMetadata(metaAccountingData, Metadatada.totalAmount);
            return this.safeDecimalFromString(totalTaxAmount);
        }
        //End of GetAccountBalance

        private void TestInvoiceType()
        {
            // Classifies the invoice by comparing its VAT ids with the company id held in
            // VALOR_PARAMETRO of the validation row whose TipoArchivo is 1. When both ids are
            // empty, or that row or its value is missing, the type is non_defined, and every later
            // branch that tests for emitida or recibida is then skipped.
            string recipientID = this.getInvoiceThirdpartyID(k.recipientVATID);
            string vendorID = this.getInvoiceThirdpartyID(k.vendorVATID);

            string CIF_Empresa = string.Empty;
            if (string.IsNullOrEmpty(recipientID) && string.IsNullOrEmpty(vendorID))//Both are null
            {
                this._invoicetype = AccountingExpert.InvoiceType.non_defined;
                return;
            }

            //Query for taxpayer ID
            DataRow drTaxpayer = this.getRowFromDataSet(this.METADATA_DOCUMENT_FILES_NAME, this.METADATA_DOCUMENT_FILE_TYPE, 1);
            if (drTaxpayer != null)
            {
                if (!(string.IsNullOrEmpty(drTaxpayer["VALOR_PARAMETRO"].ToString())))
                {
                    CIF_Empresa = drTaxpayer["VALOR_PARAMETRO"].ToString();
                    // The comparison ignores case. The vendor match is tested first, so if both
                    // ids equal the company id the invoice counts as emitida.
                    if (vendorID.ToUpper() == CIF_Empresa.ToUpper())
                    {
                        this._invoicetype = AccountingExpert.InvoiceType.emitida;
                        return;
                    }
                    if (recipientID.ToUpper() == CIF_Empresa.ToUpper())
                    {
                        _invoicetype = AccountingExpert.InvoiceType.recibida;
                        return;
                    }
                    this._invoicetype = AccountingExpert.InvoiceType.non_defined;
                    return;
                }
                else
                {
                    this._invoicetype = AccountingExpert.InvoiceType.non_defined;
                    return;
                }
            }
            else
            {
                this._invoicetype = AccountingExpert.InvoiceType.non_defined; 
                return;
            }
        }
        //End of Method private void TestInvoiceType()

        private void InsertAEntryMetaData(EntriesDS.ASIENTORow dr, string numeroAsiento, EntriesDS dsContamativa)
        {
            //Standar part of the data
            dr.NUMASIENTO = numeroAsiento;
            // Header text: the invoice date only when it parses, the document number with
            // OpAccionTipicaConta.INVALID_OPACCION_VALUE as fallback, the concept, and the series
            // or an empty string.
            System.Nullable<System.DateTime> fecha = getInvoiceDate();
            if (fecha != null)
                dr.FECHA = fecha.Value;
            dr.NUMFACTURA = this.getInvoiceNumberofDocument();
            dr.CONCEPTO = this.getInvoiceConcept();
            dr.SERIE = this.getInvoiceSerie();
            // Flags and dates come from the first asientoCpto row of the new-account data when
            // there is one, else from the first ASIENTO row of the existing Contamatica entries,
            // else from defaults. Each flag falls back on its own, e.g. TipoBien "2" with an empty
            // TipoOperacion gives TIPOBIEN 2 and TIPOOPERACION 17.
            if (this.auxData != null && this.auxData.Tables.Contains("asientoCpto") && this.auxData.Tables["asientoCpto"].Rows.Count > 0)
            {
                //setAuxDatainLine
                DataRow drAux = this.auxData.Tables["asientoCpto"].Rows[0];
                short aux_tipoBien;
                string iW = drAux["TipoBien"].ToString();
                if (short.TryParse(iW, out aux_tipoBien))
                {
                    dr.TIPOBIEN = aux_tipoBien;
                }
                else
                {
                    dr.TIPOBIEN = 0;
                }
                short aux_tipo_operacion;
                if (short.TryParse(drAux["TipoOperacion"].ToString(), out aux_tipo_operacion))
                {
                    dr.TIPOOPERACION = aux_tipo_operacion;
                }
                else
                {
                    dr.TIPOOPERACION = DEFAULT_TIPOOPARACION;
                }
                short aux_incl_347_349;
                if (short.TryParse(drAux["INCL_347_349"].ToString(), out aux_incl_347_349))
                {
                    dr.INCL_347_349 = aux_incl_347_349;
                }
                else
                {
                    dr.INCL_347_349 = 1;
                }
                short aux_incl_340;
                if (short.TryParse(drAux["INCL_340"].ToString(), out aux_incl_340))
                {
                    dr.INCL_340 = aux_incl_340;
                }
                else
                {
                    dr.INCL_340 = 1;
                }
                DateTime aux_fecha_op = new DateTime();
                // Dates are parsed with the current culture; an empty or unparseable value leaves
                // the header date null, and it is later written as an empty attribute.
                if (!string.IsNullOrEmpty(drAux["FECHA_OP"].ToString()) && DateTime.TryParse(drAux["FECHA_OP"].ToString(), out aux_fecha_op))
                {
                    dr.FECHA_OP = aux_fecha_op;
                }
                DateTime aux_fecha_ex = new DateTime();
                if (!string.IsNullOrEmpty(drAux["FECHA_EX"].ToString()) && DateTime.TryParse(drAux["FECHA_EX"].ToString(), out aux_fecha_ex))
                {
                    dr.FECHA_EX = aux_fecha_ex;
                }
            }
            else if (dsContamativa.Tables.IndexOf("ASIENTO") != -1 && dsContamativa.ASIENTO.Rows.Count > 0)
            {
                int replaceValue;
                // These typed fields are already shorts, so the round trip through ToString and
                // int.TryParse succeeds for any value present and the value is copied unchanged.
                EntriesDS.ASIENTORow drAuxDs = (EntriesDS.ASIENTORow)dsContamativa.ASIENTO.Rows[0];
                if (int.TryParse(drAuxDs.TIPOBIEN.ToString(), out replaceValue))
                {
                    dr.TIPOBIEN = drAuxDs.TIPOBIEN;
                }
                else
                {
                    dr.TIPOBIEN = 0;
                }
                if (int.TryParse(drAuxDs.TIPOOPERACION.ToString(), out replaceValue))
                {
                    dr.TIPOOPERACION = drAuxDs.TIPOOPERACION;
                }
                else
                {
                    dr.TIPOOPERACION = DEFAULT_TIPOOPARACION;
                }
                if (int.TryParse(drAuxDs.INCL_347_349.ToString(), out replaceValue))
                {
                    dr.INCL_347_349 = drAuxDs.INCL_347_349;
                }
                else
                {
                    dr.INCL_347_349 = 1;
                }
                if (int.TryParse(drAuxDs.INCL_340.ToString(), out replaceValue))
                {
                    dr.INCL_340 = drAuxDs.INCL_340;
                }
                else
                {
                    dr.INCL_340 = 1;
                }
                // Each date is copied only when the Contamatica entry has one. Otherwise it stays
                // null and is later written as an empty attribute.
                if (!drAuxDs.IsFECHA_OPNull())
                {
                    dr.FECHA_OP = drAuxDs.FECHA_OP;
                }
                if (!drAuxDs.IsFECHA_EXNull())
                {
                    dr.FECHA_EX = drAuxDs.FECHA_EX;
                }
            }
            else
            {
                // With neither source available, every flag takes its default and both dates stay
                // null.
                dr.TIPOBIEN = 0;
                dr.TIPOOPERACION = DEFAULT_TIPOOPARACION;
                dr.INCL_347_349 = 1;
                dr.INCL_340 = 1;
            }
        }
        //End of Method private void InsertAEntryMetaData

        private void ResetAccountingEntries()
        {
            // Replaces the three working sets with new empty ones, so one generator can process
            // several invoices without mixing their rows.
            if (this.metaAccountingData != null)
            {
                this.metaAccountingData.Clear();
                this.metaAccountingData.Dispose();
                this.metaAccountingData = new DataSet();
            }
            if (this.setApuntesPreCarga != null)
            {
                this.setApuntesPreCarga.Clear();
                this.setApuntesPreCarga.Dispose();
                this.setApuntesPreCarga = new EntriesDS();
            }
            if (this.auxData != null)
            {
                this.auxData.Clear();
                this.auxData.Dispose();
                this.auxData = new DataSet();
            }
        }
        //End of Method private void ResetAccountingEntries()

        private static string GenerateAccountingNumber()
        {
            // Guid.ToString uses the hyphenated form, so the first nine characters are eight hex
            // digits followed by a hyphen, e.g. "AUTO_1a2b3c4d-".
            return "AUTO_" + System.Guid.NewGuid().ToString().Substring(0, 9);
        }
        //End of Method private string GenerateAccountingNumber()

        private System.Nullable<System.DateTime> getInvoiceDate()
        {
            // Null when the metadata date is empty; otherwise whatever safeDateFromString
            // produces.
            return this.safeDateFromString(AccountingTransformer.GetAccountingFieldFromMetadata(metaAccountingData, Metadatada.date));
        }

        private string getInvoiceConcept()
        {
            return AccountingTransformer.GetAccountingFieldFromMetadata(metaAccountingData, Metadatada.concept);
        }

        private string getInvoiceNumberofDocument()
        {
            string numeroDocumento = AccountingTransformer.GetAccountingFieldFromMetadata(metaAccountingData, Metadatada.documentNumber);
            if (!string.IsNullOrEmpty(numeroDocumento))
            {
                return numeroDocumento;
            }
            // A missing document number becomes the invalid marker instead of an empty string.
            return OpAccionTipicaConta.INVALID_OPACCION_VALUE;
        }

        private string getInvoiceSerie()
        {
            string serie = AccountingTransformer.GetAccountingFieldFromMetadata(metaAccountingData, Metadatada.serie);
            if (!string.IsNullOrEmpty(serie))
            {
                return serie;
            }
            return string.Empty;
        }

        /// <summary>
        /// Permite recuperar una fila de la tabla y la columna dada de un dataset a partir
        /// de un valor de búsqueda en dicha tabla y una columna determinada de la misma
        /// </summary>
        /// <param name="tableName">Nombre de la tabla donde buscar el valor.</param>
        /// <param name="strColumnName">Nombre de la columna donde buscar el valor.</param>
        /// <param name="objValue">Valor a buscar.</param>
        /// <returns>Fila no nula si se encontró o null si no se encontró.</returns>
        private DataRow getRowFromDataSet(string tableName, string strColumnName, object objValue)
        {
            // Returns the first row whose column equals the value, or null when the table, its
            // rows or the column are missing. int and double columns are compared unquoted and
            // string columns quoted, e.g. an int TipoArchivo with value 1 gives "TipoArchivo=1".
            // For any other column type the filter stays empty, so Select returns every row and
            // the first row comes back.
            string buildFilterString = string.Empty;
            DataColumn buildColumn;
            if (!this.dsValidationData.Tables.Contains(tableName))
            {
                return null;
            }
            if (this.dsValidationData.Tables[tableName].Rows.Count == 0)
            {
                return null;
            }
            buildColumn = this.dsValidationData.Tables[tableName].Columns[strColumnName];
            if (buildColumn != null)
            {
                if (buildColumn.DataType == typeof(int) || buildColumn.DataType == typeof(double))
                {
                    buildFilterString = strColumnName + "=" + objValue.ToString();
                }
                else if (buildColumn.DataType == typeof(string))
                {
                    buildFilterString = strColumnName + "='" + objValue + "'";
                }
                DataRow[] odr = this.dsValidationData.Tables[tableName].Select(buildFilterString);
                if (odr.Length > 0)
                {
                    return odr[0];
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Permite la obtención del NIF (C.I.F. ,cédula de identidad) de un cliente o un proveedor
        /// </summary>
        /// <param name="valueType">Establece el tipo de NIF a obtener:
        /// recipientVATID: TIN del cliente
        /// vendorVATID: : TIN del proveedor
        /// </param>
        /// <returns></returns>
        private string getInvoiceThirdpartyID(k valueType)
        {
            // Reads the recipient or vendor VAT id from the metadata, as chosen by the k value;
            // any other value returns an empty string.
            string retVal = string.Empty;
            switch (valueType)
            {
                case k.recipientVATID:
                    retVal = AccountingTransformer.GetAccountingFieldFromMetadata(metaAccountingData, Metadatada.recipientVATID);
                    break;
                case k.vendorVATID:
                    retVal = AccountingTransformer.GetAccountingFieldFromMetadata(metaAccountingData, Metadatada.vendorVATID);
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// Copies src into dest in 6000-byte chunks until Read returns 0, then rewinds dest, so
        /// dest must support seeking. The last Write gets a zero count and writes nothing.
        /// </summary>
        private static void copyStream(Stream _src, Stream _dest)
        {
            byte[] myDataBuffer = new byte[6000];
            int intBytesRead;
            do
            {
                intBytesRead = _src.Read(myDataBuffer, 0, myDataBuffer.Length);
                _dest.Write(myDataBuffer, 0, intBytesRead);
            } while (intBytesRead != 0);
            _dest.Seek(0, SeekOrigin.Begin);
        }
        //End of Method private static void copyStream
        private decimal safeDecimalFromString(string amount)
        {
            // Parses with the current culture. Empty and unparseable text both give 0, so a bad
            // amount can't be told apart from a zero one.
            if (string.IsNullOrEmpty(amount))
            {
                return 0;
            }
            else
            {
                decimal retVal = 0;
                if (!decimal.TryParse(amount, NumberStyles.Number, CultureInfo.CurrentCulture, out retVal))
                {
                    //Error
                    retVal = 0;
                }
                return retVal;
            }
        }
        /// <summary>
        /// Returns null only for empty text. When current-culture parsing fails,
        /// InvoiceMetatadaValidator.InferDateFromString gets a chance to set the value; if it
        /// leaves the value unchanged, DateTime.MinValue is returned.
        /// </summary>
        private System.Nullable<System.DateTime> safeDateFromString(string date)
        {
            if (string.IsNullOrEmpty(date))
            {
                return null;
            }
            DateTime retVal = new DateTime();
            if (!DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.None, out retVal))
            {
                InvoiceMetatadaValidator.InferDateFromString(date, ref retVal);
            }
            return retVal;
        }
    }
}
