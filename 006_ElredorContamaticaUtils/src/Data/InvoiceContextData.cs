// Typed DataSet InvoiceContextData: accounting context of a period (accounts, entities, their links and tax accounts).
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;

namespace Elredor.ContamaticaUtils.Data
{
    public partial class InvoiceContextData : DataSet
    {
        /// <summary>
        /// Adds the eight tables in a fixed order, so Tables[0] is SUBCTA and Tables[7] is
        /// OpAccionTipicaConta. Each table builds its own columns in its constructor, so a new
        /// instance has its full shape but holds no rows until a caller loads or adds them.
        /// </summary>
        public InvoiceContextData()
        {
            // DataSetName becomes the root element name when the set is written or read as XML, so
            // changing it changes that element for any XML produced or expected.
            DataSetName = "InvoiceContextData";
            Tables.Add(new SUBCTADataTable());
            Tables.Add(new ENTIDADDataTable());
            Tables.Add(new SUBCTA_ENTIDADDataTable());
            Tables.Add(new SUBCTA_SUBCTADataTable());
            Tables.Add(new SUBCTAIMPUESTODataTable());
            Tables.Add(new CUENTARECIBIDADataTable());
            Tables.Add(new LstArchivosDataTable());
            Tables.Add(new OpAccionTipicaContaDataTable());
        }

        /// <summary>
        /// Each accessor looks its table up by name on every call and then casts it. The string
        /// must match the name the table's constructor passes to its base. If the names differ, the
        /// collection lookup yields null and the accessor returns null instead of throwing.
        /// </summary>
        public SUBCTADataTable SUBCTA { get { return (SUBCTADataTable)Tables["SUBCTA"]; } }
        public ENTIDADDataTable ENTIDAD { get { return (ENTIDADDataTable)Tables["ENTIDAD"]; } }
        public SUBCTA_ENTIDADDataTable SUBCTA_ENTIDAD { get { return (SUBCTA_ENTIDADDataTable)Tables["SUBCTA_ENTIDAD"]; } }
        public SUBCTA_SUBCTADataTable SUBCTA_SUBCTA { get { return (SUBCTA_SUBCTADataTable)Tables["SUBCTA_SUBCTA"]; } }
        public SUBCTAIMPUESTODataTable SUBCTAIMPUESTO { get { return (SUBCTAIMPUESTODataTable)Tables["SUBCTAIMPUESTO"]; } }
        public CUENTARECIBIDADataTable CUENTARECIBIDA { get { return (CUENTARECIBIDADataTable)Tables["CUENTARECIBIDA"]; } }
        public LstArchivosDataTable LstArchivos { get { return (LstArchivosDataTable)Tables["LstArchivos"]; } }
        public OpAccionTipicaContaDataTable OpAccionTipicaConta { get { return (OpAccionTipicaContaDataTable)Tables["OpAccionTipicaConta"]; } }

        /// <summary>
        /// These are plain string constants. None of the FISCALCUENTA names is a column of the
        /// tables built in this class.
        /// </summary>
        public const string FISCALCUENTA_FIELD_ID_CUENTA = "ID_CUENTA";
        public const string FISCALCUENTA_FIELD_TERCERO_CTAORIGEN = "TERCERO_CTAORIGEN";
        public const string FISCALCUENTA_FIELD_CODIGO_PATRONCIPAL = "CODIGO_PATRONCIPAL";
        public const string FISCALCUENTA_FIELD_ESTADO = "ESTADO";
        public const string FISCALCUENTA_FIELD_PORCENT_AMORTIZACION = "PORCENT_AMORTIZACION";
        /// <summary>
        /// Matches the int ID column that ENTIDADDataTable adds.
        /// </summary>
        public const string DATATABLE_PK = "ID";

        public partial class SUBCTADataTable : TypedTable<SUBCTARow>
        {
            /// <summary>
            /// Builds nine columns with no default values, so a row from NewSUBCTARow starts with
            /// DBNull in every cell. Each typed getter on that row throws until its cell is set.
            /// CODIGO, CODIGOSUBCUENTA and COD_SUBCTA are three separate string columns, and
            /// nothing here copies one into another.
            /// </summary>
            public SUBCTADataTable() : base("SUBCTA")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("CODIGOSUBCUENTA", typeof(string));
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("DESCRIPCION", typeof(string));
                Columns.Add("NIF", typeof(string));
                // Typed int, so the TIPO_EPIGRAFE getter unboxes it and throws
                // InvalidCastException on a DBNull cell.
                Columns.Add("TIPO_EPIGRAFE", typeof(int));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
                Columns.Add("IDESTADOREGISTRO", typeof(int));
                // IDEJERCICIO is a string in this table. ENTIDAD, SUBCTA_ENTIDAD and SUBCTA_SUBCTA
                // hold it as int, so comparing exercises across these tables needs a conversion.
                Columns.Add("IDEJERCICIO", typeof(string));
            }

            /// <summary>
            /// Column accessors cover five of the nine columns. DESCRIPCION, TIPO_EPIGRAFE,
            /// INCLUIRSUGERENCIA and IDEJERCICIO are reached by name through Columns.
            /// </summary>
            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            public DataColumn CODIGOSUBCUENTAColumn { get { return Columns["CODIGOSUBCUENTA"]; } }
            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn IDESTADOREGISTROColumn { get { return Columns["IDESTADOREGISTRO"]; } }
            /// <summary>
            /// The cast succeeds because DataTable.NewRow builds its rows through the
            /// NewRowFromBuilder override below. The row stays detached until AddSUBCTARow puts it
            /// in Rows. Rows.Add throws if the row already belongs to a table.
            /// </summary>
            public SUBCTARow NewSUBCTARow() { return (SUBCTARow)NewRow(); }
            public void AddSUBCTARow(SUBCTARow row) { Rows.Add(row); }
            /// <summary>
            /// Rows this table creates come from this override, so casting its rows to SUBCTARow
            /// holds. GetRowType reports the same type and must stay in step with it.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTARow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTARow); }
        }

        public partial class SUBCTARow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so code outside the assembly gets rows only through the
            /// table's NewRow path.
            /// </summary>
            internal SUBCTARow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Reading casts the cell, so a DBNull cell throws InvalidCastException; check
            /// IsCODIGONull first. SetCODIGONull stores DBNull.Value, which IsCODIGONull then
            /// reports as true.
            /// </summary>
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            /// <summary>
            /// CODIGOSUBCUENTA has no null helper. Use IsNull("CODIGOSUBCUENTA") before reading a
            /// row where it may be unset.
            /// </summary>
            public string CODIGOSUBCUENTA { get { return (string)this["CODIGOSUBCUENTA"]; } set { this["CODIGOSUBCUENTA"] = value; } }
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            /// <summary>
            /// DESCRIPCION throws on DBNull like the other getters and has no typed null check.
            /// </summary>
            public string DESCRIPCION { get { return (string)this["DESCRIPCION"]; } set { this["DESCRIPCION"] = value; } }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public int TIPO_EPIGRAFE { get { return (int)this["TIPO_EPIGRAFE"]; } set { this["TIPO_EPIGRAFE"] = value; } }
            /// <summary>
            /// INCLUIRSUGERENCIA is stored as text, not bool, so tests on it are string
            /// comparisons.
            /// </summary>
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
            /// <summary>
            /// Unboxed to int. A DBNull cell throws, so check IsIDESTADOREGISTRONull first.
            /// </summary>
            public int IDESTADOREGISTRO { get { return (int)this["IDESTADOREGISTRO"]; } set { this["IDESTADOREGISTRO"] = value; } }
            public bool IsIDESTADOREGISTRONull() { return IsNull("IDESTADOREGISTRO"); }
            public void SetIDESTADOREGISTRONull() { this["IDESTADOREGISTRO"] = DBNull.Value; }
            /// <summary>
            /// Returns the string form of the exercise. IsIDEJERCICIONull guards reads, but no
            /// typed setter clears it back to DBNull.
            /// </summary>
            public string IDEJERCICIO { get { return (string)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
        }

        public partial class ENTIDADDataTable : TypedTable<ENTIDADRow>
        {
            /// <summary>
            /// Builds 17 columns. NIF through ID take ordinals 0 to 7, and the address and contact
            /// columns follow. ESTITULAR is an int flag, while ESCLIENTE and ESPROVEEDOR are
            /// strings, so each is tested in its own type.
            /// </summary>
            public ENTIDADDataTable() : base("ENTIDAD")
            {
                Columns.Add("NIF", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("ESTITULAR", typeof(int));
                Columns.Add("ESCLIENTE", typeof(string));
                Columns.Add("ESPROVEEDOR", typeof(string));
                Columns.Add("IDESTADOREGISTRO", typeof(int));
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("ID", typeof(int));
                // Adds the nine string columns in array order, so DIRECCION is ordinal 8 and FAX
                // is ordinal 16. ENTIDADRow has no typed properties for them, so they are read as
                // row["DIRECCION"] and can hold DBNull.
                foreach (string column in new string[] { "DIRECCION", "POBLACION", "PROVINCIA", "CODPOSTAL", "PAIS", "TELEFONO1", "EMAIL", "WEB", "FAX" })
                    Columns.Add(column, typeof(string));
            }

            /// <summary>
            /// Accessors exist for four columns only. Columns such as ESCLIENTE and ID are reached
            /// through Columns by name.
            /// </summary>
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn NOMBREColumn { get { return Columns["NOMBRE"]; } }
            public DataColumn ESTITULARColumn { get { return Columns["ESTITULAR"]; } }
            public DataColumn IDESTADOREGISTROColumn { get { return Columns["IDESTADOREGISTRO"]; } }
            /// <summary>
            /// The cast holds because NewRow builds through NewRowFromBuilder. The row is not in
            /// the table until AddENTIDADRow adds it.
            /// </summary>
            public ENTIDADRow NewENTIDADRow() { return (ENTIDADRow)NewRow(); }
            public void AddENTIDADRow(ENTIDADRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ENTIDADRow(builder); }
            protected override Type GetRowType() { return typeof(ENTIDADRow); }
        }

        public partial class ENTIDADRow : DataRow
        {
            /// <summary>
            /// Rows are created only through the table's builder path.
            /// </summary>
            internal ENTIDADRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Both NIF and NOMBRE getters throw InvalidCastException on DBNull, so guard them with
            /// IsNIFNull and IsNOMBRENull.
            /// </summary>
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }
            public bool IsNOMBRENull() { return IsNull("NOMBRE"); }
            public void SetNOMBRENull() { this["NOMBRE"] = DBNull.Value; }
            /// <summary>
            /// Unboxed to int with no null helper. A row where ESTITULAR was never set throws on
            /// read.
            /// </summary>
            public int ESTITULAR { get { return (int)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }
            /// <summary>
            /// ESCLIENTE and ESPROVEEDOR are text columns and throw on DBNull like the others.
            /// </summary>
            public string ESCLIENTE { get { return (string)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }
            public string ESPROVEEDOR { get { return (string)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }
            public int IDESTADOREGISTRO { get { return (int)this["IDESTADOREGISTRO"]; } set { this["IDESTADOREGISTRO"] = value; } }
            public bool IsIDESTADOREGISTRONull() { return IsNull("IDESTADOREGISTRO"); }
            public void SetIDESTADOREGISTRONull() { this["IDESTADOREGISTRO"] = DBNull.Value; }
            /// <summary>
            /// Here IDEJERCICIO is an int, unlike the string column of the same name in SUBCTA.
            /// </summary>
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
        }

        public partial class SUBCTA_ENTIDADDataTable : TypedTable<SUBCTA_ENTIDADRow>
        {
            /// <summary>
            /// Each row carries an exercise, an entity code and an account code. NIF and CUENTA are
            /// columns too, but SUBCTA_ENTIDADRow gives them no properties, so they are read by
            /// name.
            /// </summary>
            public SUBCTA_ENTIDADDataTable() : base("SUBCTA_ENTIDAD")
            {
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("CODIGOENTIDAD", typeof(string));
                Columns.Add("CODIGOSUBCTA", typeof(string));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
                Columns.Add("NIF", typeof(string));
                Columns.Add("CUENTA", typeof(string));
            }

            /// <summary>
            /// Only the two code columns have accessors.
            /// </summary>
            public DataColumn CODIGOENTIDADColumn { get { return Columns["CODIGOENTIDAD"]; } }
            public DataColumn CODIGOSUBCTAColumn { get { return Columns["CODIGOSUBCTA"]; } }
            /// <summary>
            /// The cast holds through the NewRowFromBuilder override. The row stays detached until
            /// AddSUBCTA_ENTIDADRow.
            /// </summary>
            public SUBCTA_ENTIDADRow NewSUBCTA_ENTIDADRow() { return (SUBCTA_ENTIDADRow)NewRow(); }
            public void AddSUBCTA_ENTIDADRow(SUBCTA_ENTIDADRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTA_ENTIDADRow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTA_ENTIDADRow); }
        }

        public partial class SUBCTA_ENTIDADRow : DataRow
        {
            internal SUBCTA_ENTIDADRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Unboxed to int. Guard it with IsIDEJERCICIONull, because a DBNull cell throws.
            /// </summary>
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            /// <summary>
            /// The code getters and INCLUIRSUGERENCIA have no null helpers and throw
            /// InvalidCastException on DBNull.
            /// </summary>
            public string CODIGOENTIDAD { get { return (string)this["CODIGOENTIDAD"]; } set { this["CODIGOENTIDAD"] = value; } }
            public string CODIGOSUBCTA { get { return (string)this["CODIGOSUBCTA"]; } set { this["CODIGOSUBCTA"] = value; } }
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
        }

        public partial class SUBCTA_SUBCTADataTable : TypedTable<SUBCTA_SUBCTARow>
        {
            /// <summary>
            /// Each row carries two account codes, an exercise and a decimal percentage. Decimal
            /// keeps values such as 0.1 or 21.5 exact, with none of the binary rounding a double
            /// column would add.
            /// </summary>
            public SUBCTA_SUBCTADataTable() : base("SUBCTA_SUBCTA")
            {
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("CODIGOSUBCTA_1", typeof(string));
                Columns.Add("CODIGOSUBCTA_2", typeof(string));
                Columns.Add("PORCENTAJEIMPUESTO", typeof(decimal));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
            }

            /// <summary>
            /// Accessors cover the two account codes and the percentage.
            /// </summary>
            public DataColumn CODIGOSUBCTA_1Column { get { return Columns["CODIGOSUBCTA_1"]; } }
            public DataColumn CODIGOSUBCTA_2Column { get { return Columns["CODIGOSUBCTA_2"]; } }
            public DataColumn PORCENTAJEIMPUESTOColumn { get { return Columns["PORCENTAJEIMPUESTO"]; } }
            /// <summary>
            /// Rows become typed through the NewRowFromBuilder override and stay detached until
            /// AddSUBCTA_SUBCTARow.
            /// </summary>
            public SUBCTA_SUBCTARow NewSUBCTA_SUBCTARow() { return (SUBCTA_SUBCTARow)NewRow(); }
            public void AddSUBCTA_SUBCTARow(SUBCTA_SUBCTARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTA_SUBCTARow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTA_SUBCTARow); }
        }

        public partial class SUBCTA_SUBCTARow : DataRow
        {
            internal SUBCTA_SUBCTARow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A DBNull exercise throws on read, so guard it with IsIDEJERCICIONull.
            /// </summary>
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            public string CODIGOSUBCTA_1 { get { return (string)this["CODIGOSUBCTA_1"]; } set { this["CODIGOSUBCTA_1"] = value; } }
            public string CODIGOSUBCTA_2 { get { return (string)this["CODIGOSUBCTA_2"]; } set { this["CODIGOSUBCTA_2"] = value; } }
            /// <summary>
            /// Unboxed to decimal, so a DBNull cell throws InvalidCastException. There is no typed
            /// IsNull here; use IsNull("PORCENTAJEIMPUESTO") before reading.
            /// </summary>
            public decimal PORCENTAJEIMPUESTO { get { return (decimal)this["PORCENTAJEIMPUESTO"]; } set { this["PORCENTAJEIMPUESTO"] = value; } }
            /// <summary>
            /// Stores DBNull.Value. After this call the getter above throws until a value is set
            /// again.
            /// </summary>
            public void SetPORCENTAJEIMPUESTONull() { this["PORCENTAJEIMPUESTO"] = DBNull.Value; }
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
        }

        public partial class SUBCTAIMPUESTODataTable : TypedTable<SUBCTAIMPUESTORow>
        {
            /// <summary>
            /// Three columns: a code, an int type and a decimal percentage. All start as DBNull in
            /// a new row.
            /// </summary>
            public SUBCTAIMPUESTODataTable() : base("SUBCTAIMPUESTO")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("TIPOIMPOSITIVO", typeof(int));
                Columns.Add("PORCENTAJEIMPUESTO", typeof(decimal));
            }

            /// <summary>
            /// Accessors cover CODIGO and PORCENTAJEIMPUESTO only.
            /// </summary>
            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            public DataColumn PORCENTAJEIMPUESTOColumn { get { return Columns["PORCENTAJEIMPUESTO"]; } }
            /// <summary>
            /// The typed cast holds through NewRowFromBuilder. The row is detached until
            /// AddSUBCTAIMPUESTORow.
            /// </summary>
            public SUBCTAIMPUESTORow NewSUBCTAIMPUESTORow() { return (SUBCTAIMPUESTORow)NewRow(); }
            public void AddSUBCTAIMPUESTORow(SUBCTAIMPUESTORow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTAIMPUESTORow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTAIMPUESTORow); }
        }

        public partial class SUBCTAIMPUESTORow : DataRow
        {
            internal SUBCTAIMPUESTORow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// CODIGO throws on DBNull; check IsCODIGONull first.
            /// </summary>
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            /// <summary>
            /// Unboxed to int with no null helper, so an unset TIPOIMPOSITIVO throws on read.
            /// </summary>
            public int TIPOIMPOSITIVO { get { return (int)this["TIPOIMPOSITIVO"]; } set { this["TIPOIMPOSITIVO"] = value; } }
            /// <summary>
            /// Unboxed to decimal. SetPORCENTAJEIMPUESTONull can put DBNull here, and after that
            /// this getter throws.
            /// </summary>
            public decimal PORCENTAJEIMPUESTO { get { return (decimal)this["PORCENTAJEIMPUESTO"]; } set { this["PORCENTAJEIMPUESTO"] = value; } }
            public void SetPORCENTAJEIMPUESTONull() { this["PORCENTAJEIMPUESTO"] = DBNull.Value; }
        }

        public partial class CUENTARECIBIDADataTable : TypedTable<CUENTARECIBIDARow>
        {
            /// <summary>
            /// Three columns: code, a text inclusion flag and an int order.
            /// </summary>
            public CUENTARECIBIDADataTable() : base("CUENTARECIBIDA")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
                Columns.Add("ORDENSUGERENCIA", typeof(int));
            }

            /// <summary>
            /// The table has no typed New or Add methods. Rows come from NewRow, cast to
            /// CUENTARECIBIDARow, and go in through Rows.Add; the override below keeps that cast
            /// valid.
            /// </summary>
            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CUENTARECIBIDARow(builder); }
            protected override Type GetRowType() { return typeof(CUENTARECIBIDARow); }
        }

        public partial class CUENTARECIBIDARow : DataRow
        {
            /// <summary>
            /// Rows are created only through the table's builder path.
            /// </summary>
            internal CUENTARECIBIDARow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Guard reads with IsCODIGONull, because a DBNull cell throws.
            /// </summary>
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            /// <summary>
            /// Text flag with no null helper. It throws InvalidCastException when the cell is
            /// DBNull.
            /// </summary>
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
            /// <summary>
            /// Unboxed to int. A row without ORDENSUGERENCIA set throws on read.
            /// </summary>
            public int ORDENSUGERENCIA { get { return (int)this["ORDENSUGERENCIA"]; } set { this["ORDENSUGERENCIA"] = value; } }
        }

        public partial class LstArchivosDataTable : TypedTable<LstArchivosRow>
        {
            /// <summary>
            /// Three columns: an int type, a text value and a code. All are DBNull until set.
            /// </summary>
            public LstArchivosDataTable() : base("LstArchivos")
            {
                Columns.Add("TipoArchivo", typeof(int));
                Columns.Add("VALOR_PARAMETRO", typeof(string));
                Columns.Add("COD_OPCONTRA", typeof(string));
            }

            /// <summary>
            /// The cast holds through NewRowFromBuilder. AddLstArchivosRow puts the detached row
            /// into Rows.
            /// </summary>
            public LstArchivosRow NewLstArchivosRow() { return (LstArchivosRow)NewRow(); }
            public void AddLstArchivosRow(LstArchivosRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LstArchivosRow(builder); }
            protected override Type GetRowType() { return typeof(LstArchivosRow); }
        }

        public partial class LstArchivosRow : DataRow
        {
            internal LstArchivosRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// All three getters cast directly and have no null helpers, so each throws on a DBNull
            /// cell.
            /// </summary>
            public int TipoArchivo { get { return (int)this["TipoArchivo"]; } set { this["TipoArchivo"] = value; } }
            public string VALOR_PARAMETRO { get { return (string)this["VALOR_PARAMETRO"]; } set { this["VALOR_PARAMETRO"] = value; } }
            public string COD_OPCONTRA { get { return (string)this["COD_OPCONTRA"]; } set { this["COD_OPCONTRA"] = value; } }
        }

        public partial class OpAccionTipicaContaDataTable : TypedTable<OpAccionTipicaContaRow>
        {
            /// <summary>
            /// A single text column. Like CUENTARECIBIDA, the table has no typed New or Add
            /// methods, so rows go through NewRow and Rows.Add.
            /// </summary>
            public OpAccionTipicaContaDataTable() : base("OpAccionTipicaConta")
            {
                Columns.Add("CODIGO", typeof(string));
            }

            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            /// <summary>
            /// Keeps rows typed as OpAccionTipicaContaRow, so casting Rows[i] holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OpAccionTipicaContaRow(builder); }
            protected override Type GetRowType() { return typeof(OpAccionTipicaContaRow); }
        }

        public partial class OpAccionTipicaContaRow : DataRow
        {
            internal OpAccionTipicaContaRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// CODIGO throws on DBNull; check IsCODIGONull first.
            /// </summary>
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
        }
    }
}
