// Typed DataSet MAESTROCONTABLE: the accounting master XML handed to the export plug-ins.
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;
using Elredor.ContamaticaUtils.Data;

namespace Elredor.Import_Export.Data
{
    public partial class MAESTROCONTABLE : DataSet
    {
        /// <summary>
        /// Builds an empty set holding seven tables with fixed columns. The constructor declares no
        /// relations or keys between the tables.
        /// </summary>
        public MAESTROCONTABLE()
        {
            // DataSet.WriteXml uses DataSetName as the root element name.
            DataSetName = "MAESTROCONTABLE";
            // The tables are added in this order, so Tables[0] is COMPANYOWNER and Tables[6] is
            // DATOSUSUARIO.
            Tables.Add(new COMPANYOWNERDataTable());
            Tables.Add(new CUENTANUEVADataTable());
            Tables.Add(new CUENTANAVEGADOCDataTable());
            Tables.Add(new APUNTEDataTable());
            Tables.Add(new ASIENTODataTable());
            Tables.Add(new ASIENTOSDataTable());
            Tables.Add(new DATOSUSUARIODataTable());
        }

        /// <summary>
        /// Each property looks its table up by name and casts it. The name must match the one given
        /// to that table's base constructor, or the property returns null.
        /// </summary>
        public COMPANYOWNERDataTable COMPANYOWNER { get { return (COMPANYOWNERDataTable)Tables["COMPANYOWNER"]; } }
        public CUENTANUEVADataTable CUENTANUEVA { get { return (CUENTANUEVADataTable)Tables["CUENTANUEVA"]; } }
        public CUENTANAVEGADOCDataTable CUENTANAVEGADOC { get { return (CUENTANAVEGADOCDataTable)Tables["CUENTANAVEGADOC"]; } }
        public APUNTEDataTable APUNTE { get { return (APUNTEDataTable)Tables["APUNTE"]; } }
        public ASIENTODataTable ASIENTO { get { return (ASIENTODataTable)Tables["ASIENTO"]; } }
        public ASIENTOSDataTable ASIENTOS { get { return (ASIENTOSDataTable)Tables["ASIENTOS"]; } }
        public DATOSUSUARIODataTable DATOSUSUARIO { get { return (DATOSUSUARIODataTable)Tables["DATOSUSUARIO"]; } }

        public partial class COMPANYOWNERDataTable : TypedTable<COMPANYOWNERRow>
        {
            /// <summary>
            /// All nine columns hold strings, and none has a default value.
            /// </summary>
            public COMPANYOWNERDataTable() : base("COMPANYOWNER")
            {
                Columns.Add("FIELD01", typeof(string));
                Columns.Add("COD_EJER", typeof(string));
                Columns.Add("YEAR_EJER", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("NIF", typeof(string));
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("PATHINSWG", typeof(string));
                Columns.Add("GUID_SWG", typeof(string));
                Columns.Add("codigodts", typeof(string));
            }
            /// <summary>
            /// Only FIELD01 through CODIGO get column accessors. PATHINSWG, GUID_SWG and codigodts
            /// are reachable through the row properties or by column name.
            /// </summary>
            public DataColumn FIELD01Column { get { return Columns["FIELD01"]; } }
            public DataColumn COD_EJERColumn { get { return Columns["COD_EJER"]; } }
            public DataColumn YEAR_EJERColumn { get { return Columns["YEAR_EJER"]; } }
            public DataColumn NOMBREColumn { get { return Columns["NOMBRE"]; } }
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            /// <summary>
            /// DataTable.NewRow creates rows through this override, so each row in the table is a
            /// COMPANYOWNERRow. This table has no NewCOMPANYOWNERRow helper, so callers cast
            /// NewRow() and add the row through Rows.Add.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new COMPANYOWNERRow(builder); }
            protected override Type GetRowType() { return typeof(COMPANYOWNERRow); }
        }

        public partial class COMPANYOWNERRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so rows are created only through the table.
            /// </summary>
            internal COMPANYOWNERRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Every getter casts the stored value to string, so reading a DBNull field throws
            /// InvalidCastException. Only NOMBRE, NIF and CODIGO have IsXNull helpers; test other
            /// columns with IsNull and the column name.
            /// </summary>
            public string FIELD01 { get { return (string)this["FIELD01"]; } set { this["FIELD01"] = value; } }
            public string COD_EJER { get { return (string)this["COD_EJER"]; } set { this["COD_EJER"] = value; } }
            public string YEAR_EJER { get { return (string)this["YEAR_EJER"]; } set { this["YEAR_EJER"] = value; } }
            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }
            public bool IsNOMBRENull() { return IsNull("NOMBRE"); }
            public void SetNOMBRENull() { this["NOMBRE"] = DBNull.Value; }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public string PATHINSWG { get { return (string)this["PATHINSWG"]; } set { this["PATHINSWG"] = value; } }
            public string GUID_SWG { get { return (string)this["GUID_SWG"]; } set { this["GUID_SWG"] = value; } }
            public string codigodts { get { return (string)this["codigodts"]; } set { this["codigodts"] = value; } }
        }

        public partial class CUENTANUEVADataTable : TypedTable<CUENTANUEVARow>
        {
            /// <summary>
            /// Every column is a string except Nivel, which is an int, and CUENTANUEVA, which is a
            /// bool and shares its table's name.
            /// </summary>
            public CUENTANUEVADataTable() : base("CUENTANUEVA")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("TITULO", typeof(string));
                Columns.Add("NIF", typeof(string));
                Columns.Add("DIRECCION", typeof(string));
                Columns.Add("CODPOSTAL", typeof(string));
                Columns.Add("POBLACION", typeof(string));
                Columns.Add("PROVINCIA", typeof(string));
                Columns.Add("PAIS", typeof(string));
                Columns.Add("TELEFONO", typeof(string));
                Columns.Add("FAX", typeof(string));
                Columns.Add("EMAIL", typeof(string));
                Columns.Add("WWW", typeof(string));
                Columns.Add("IDESTADOREGISTRO", typeof(string));
                // CONFLICT, ACCION and NUEVACUENTA are plain strings with no allowed values
                // enforced by the column.
                Columns.Add("CONFLICT", typeof(string));
                // CODIGO_NAVEGADOC, CUENTASNAVEGADOC_CODIGO and cod_navegadoc are three separate
                // columns, and writing one leaves the others unchanged.
                Columns.Add("CODIGO_NAVEGADOC", typeof(string));
                Columns.Add("DESCRIP", typeof(string));
                Columns.Add("NUEVACUENTA", typeof(string));
                Columns.Add("ACCION", typeof(string));
                Columns.Add("Nivel", typeof(int));
                Columns.Add("CUENTASNAVEGADOC_CODIGO", typeof(string));
                Columns.Add("cod_navegadoc", typeof(string));
                // COD_CUENTA, cuenta and cuentaorg are also distinct columns, each set on its own.
                Columns.Add("COD_CUENTA", typeof(string));
                Columns.Add("cuenta", typeof(string));
                Columns.Add("cuentaorg", typeof(string));
                Columns.Add("TIPODATO", typeof(string));
                // This bool column has the same name as the table, and the row exposes it as the
                // CUENTANUEVA property.
                Columns.Add("CUENTANUEVA", typeof(bool));
            }
            /// <summary>
            /// Only CODIGO, NIF and IDESTADOREGISTRO get column accessors. Other columns are
            /// reached by name.
            /// </summary>
            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn IDESTADOREGISTROColumn { get { return Columns["IDESTADOREGISTRO"]; } }
            /// <summary>
            /// The returned row is detached. With no Add helper here, it stays out of the table
            /// until it is passed to Rows.Add.
            /// </summary>
            public CUENTANUEVARow NewCUENTANUEVARow() { return (CUENTANUEVARow)NewRow(); }
            /// <summary>
            /// Because of this override, NewRow returns a CUENTANUEVARow, which is what
            /// NewCUENTANUEVARow casts to.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CUENTANUEVARow(builder); }
            protected override Type GetRowType() { return typeof(CUENTANUEVARow); }
        }

        public partial class CUENTANUEVARow : DataRow
        {
            internal CUENTANUEVARow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each string getter throws on DBNull. Only CODIGO, NIF and IDESTADOREGISTRO have
            /// IsXNull helpers; test other columns with IsNull first.
            /// </summary>
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public string TITULO { get { return (string)this["TITULO"]; } set { this["TITULO"] = value; } }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string DIRECCION { get { return (string)this["DIRECCION"]; } set { this["DIRECCION"] = value; } }
            public string CODPOSTAL { get { return (string)this["CODPOSTAL"]; } set { this["CODPOSTAL"] = value; } }
            public string POBLACION { get { return (string)this["POBLACION"]; } set { this["POBLACION"] = value; } }
            public string PROVINCIA { get { return (string)this["PROVINCIA"]; } set { this["PROVINCIA"] = value; } }
            public string PAIS { get { return (string)this["PAIS"]; } set { this["PAIS"] = value; } }
            public string TELEFONO { get { return (string)this["TELEFONO"]; } set { this["TELEFONO"] = value; } }
            public string FAX { get { return (string)this["FAX"]; } set { this["FAX"] = value; } }
            public string EMAIL { get { return (string)this["EMAIL"]; } set { this["EMAIL"] = value; } }
            public string WWW { get { return (string)this["WWW"]; } set { this["WWW"] = value; } }
            /// <summary>
            /// IDESTADOREGISTRO is stored as text, not as a number.
            /// </summary>
            public string IDESTADOREGISTRO { get { return (string)this["IDESTADOREGISTRO"]; } set { this["IDESTADOREGISTRO"] = value; } }
            public bool IsIDESTADOREGISTRONull() { return IsNull("IDESTADOREGISTRO"); }
            public void SetIDESTADOREGISTRONull() { this["IDESTADOREGISTRO"] = DBNull.Value; }
            public string CONFLICT { get { return (string)this["CONFLICT"]; } set { this["CONFLICT"] = value; } }
            public string CODIGO_NAVEGADOC { get { return (string)this["CODIGO_NAVEGADOC"]; } set { this["CODIGO_NAVEGADOC"] = value; } }
            public string DESCRIP { get { return (string)this["DESCRIP"]; } set { this["DESCRIP"] = value; } }
            public string NUEVACUENTA { get { return (string)this["NUEVACUENTA"]; } set { this["NUEVACUENTA"] = value; } }
            public string ACCION { get { return (string)this["ACCION"]; } set { this["ACCION"] = value; } }
            /// <summary>
            /// Unboxing DBNull to int throws InvalidCastException, and there is no IsNivelNull
            /// helper. Use IsNull("Nivel") before reading a row whose level may be unset.
            /// </summary>
            public int Nivel { get { return (int)this["Nivel"]; } set { this["Nivel"] = value; } }
            public string CUENTASNAVEGADOC_CODIGO { get { return (string)this["CUENTASNAVEGADOC_CODIGO"]; } set { this["CUENTASNAVEGADOC_CODIGO"] = value; } }
            public string cod_navegadoc { get { return (string)this["cod_navegadoc"]; } set { this["cod_navegadoc"] = value; } }
            public string COD_CUENTA { get { return (string)this["COD_CUENTA"]; } set { this["COD_CUENTA"] = value; } }
            public string cuenta { get { return (string)this["cuenta"]; } set { this["cuenta"] = value; } }
            public string cuentaorg { get { return (string)this["cuentaorg"]; } set { this["cuentaorg"] = value; } }
            public string TIPODATO { get { return (string)this["TIPODATO"]; } set { this["TIPODATO"] = value; } }
            /// <summary>
            /// Likewise, unboxing DBNull to bool throws, so a new row must have CUENTANUEVA set
            /// before this getter is used. Otherwise check it with IsNull("CUENTANUEVA").
            /// </summary>
            public bool CUENTANUEVA { get { return (bool)this["CUENTANUEVA"]; } set { this["CUENTANUEVA"] = value; } }
        }

        public partial class CUENTANAVEGADOCDataTable : TypedTable<CUENTANAVEGADOCRow>
        {
            /// <summary>
            /// The four columns reuse names from CUENTANUEVA, but no relation ties the two tables.
            /// Rows correspond only when their values are equal.
            /// </summary>
            public CUENTANAVEGADOCDataTable() : base("CUENTANAVEGADOC")
            {
                Columns.Add("CODIGO_NAVEGADOC", typeof(string));
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("cuenta", typeof(string));
                Columns.Add("COD_CUENTA", typeof(string));
            }
            /// <summary>
            /// CODIGO is the only column with an accessor here.
            /// </summary>
            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            /// <summary>
            /// This table has no New or Add helpers. Callers cast NewRow() to CUENTANAVEGADOCRow
            /// and add it through Rows.Add.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CUENTANAVEGADOCRow(builder); }
            protected override Type GetRowType() { return typeof(CUENTANAVEGADOCRow); }
        }

        public partial class CUENTANAVEGADOCRow : DataRow
        {
            internal CUENTANAVEGADOCRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Only CODIGO has IsNull and SetNull helpers. Reading CODIGO_NAVEGADOC, cuenta or
            /// COD_CUENTA while it is DBNull throws.
            /// </summary>
            public string CODIGO_NAVEGADOC { get { return (string)this["CODIGO_NAVEGADOC"]; } set { this["CODIGO_NAVEGADOC"] = value; } }
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public string cuenta { get { return (string)this["cuenta"]; } set { this["cuenta"] = value; } }
            public string COD_CUENTA { get { return (string)this["COD_CUENTA"]; } set { this["COD_CUENTA"] = value; } }
        }

        public partial class APUNTEDataTable : TypedTable<APUNTERow>
        {
            /// <summary>
            /// All 31 columns are strings, including dates, amounts and percentages. Anything
            /// numeric has to be parsed first, and a DataView sort on IMPORTE is lexical: "100"
            /// sorts before "20".
            /// </summary>
            public APUNTEDataTable() : base("APUNTE")
            {
                // NUMASIENTO links an entry line to ASIENTO and ASIENTOS rows only by an equal
                // value.
                Columns.Add("NUMASIENTO", typeof(string));
                Columns.Add("NUMREF", typeof(string));
                Columns.Add("FECHA", typeof(string));
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("CONCEPTO", typeof(string));
                // DEBE_HABER is a separate column from DEBEHABER at the end of the table, and
                // FECHA is separate from FECHAEntry. Filling one does not fill its look-alike.
                Columns.Add("DEBE_HABER", typeof(string));
                Columns.Add("IMPORTE", typeof(string));
                Columns.Add("COD_CONTRA", typeof(string));
                Columns.Add("GUID_EFF2", typeof(string));
                // NUMFACTURA and FACTURA_NUMERO are also two independent columns.
                Columns.Add("NUMFACTURA", typeof(string));
                Columns.Add("FECHA_OP", typeof(string));
                Columns.Add("TIPOOPERACION", typeof(string));
                Columns.Add("INCL_347_349", typeof(string));
                Columns.Add("TITULOCUENTA", typeof(string));
                Columns.Add("TERNIF", typeof(string));
                Columns.Add("TERNOM", typeof(string));
                // The three percentages and BASEIMPONIBLE are text, so "21" and "21.00" count as
                // different values in comparisons and filters.
                Columns.Add("PORCENTAJE_IVA", typeof(string));
                Columns.Add("PORCENTAJE_RECEQUIV", typeof(string));
                Columns.Add("PORCENTAJE_RETENCION", typeof(string));
                Columns.Add("BASEIMPONIBLE", typeof(string));
                Columns.Add("TIPOBIEN", typeof(string));
                Columns.Add("FACTURA_TITULAR_NIF", typeof(string));
                Columns.Add("FACTURA_TITULAR_NOMBRE", typeof(string));
                Columns.Add("FACTURA_TERCERO_NIF", typeof(string));
                Columns.Add("FACTURA_TERCERO_NOMBRE", typeof(string));
                Columns.Add("CTAPUNTE", typeof(string));
                Columns.Add("COSCONTRA", typeof(string));
                Columns.Add("TAGERef14", typeof(string));
                Columns.Add("FACTURA_NUMERO", typeof(string));
                Columns.Add("FECHAEntry", typeof(string));
                Columns.Add("DEBEHABER", typeof(string));
            }
            /// <summary>
            /// NUMREF, GUID_EFF2, TITULOCUENTA, TERNIF, TERNOM and the four
            /// FACTURA_TITULAR/FACTURA_TERCERO columns have no column accessor. They are reached by
            /// name.
            /// </summary>
            public DataColumn NUMASIENTOColumn { get { return Columns["NUMASIENTO"]; } }
            public DataColumn FECHAColumn { get { return Columns["FECHA"]; } }
            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            public DataColumn CONCEPTOColumn { get { return Columns["CONCEPTO"]; } }
            public DataColumn DEBE_HABERColumn { get { return Columns["DEBE_HABER"]; } }
            public DataColumn IMPORTEColumn { get { return Columns["IMPORTE"]; } }
            public DataColumn COD_CONTRAColumn { get { return Columns["COD_CONTRA"]; } }
            public DataColumn NUMFACTURAColumn { get { return Columns["NUMFACTURA"]; } }
            public DataColumn FECHA_OPColumn { get { return Columns["FECHA_OP"]; } }
            public DataColumn TIPOOPERACIONColumn { get { return Columns["TIPOOPERACION"]; } }
            public DataColumn INCL_347_349Column { get { return Columns["INCL_347_349"]; } }
            public DataColumn PORCENTAJE_IVAColumn { get { return Columns["PORCENTAJE_IVA"]; } }
            public DataColumn PORCENTAJE_RECEQUIVColumn { get { return Columns["PORCENTAJE_RECEQUIV"]; } }
            public DataColumn PORCENTAJE_RETENCIONColumn { get { return Columns["PORCENTAJE_RETENCION"]; } }
            public DataColumn BASEIMPONIBLEColumn { get { return Columns["BASEIMPONIBLE"]; } }
            public DataColumn TIPOBIENColumn { get { return Columns["TIPOBIEN"]; } }
            public DataColumn CTAPUNTEColumn { get { return Columns["CTAPUNTE"]; } }
            public DataColumn COSCONTRAColumn { get { return Columns["COSCONTRA"]; } }
            public DataColumn TAGERef14Column { get { return Columns["TAGERef14"]; } }
            public DataColumn FACTURA_NUMEROColumn { get { return Columns["FACTURA_NUMERO"]; } }
            public DataColumn FECHAEntryColumn { get { return Columns["FECHAEntry"]; } }
            public DataColumn DEBEHABERColumn { get { return Columns["DEBEHABER"]; } }
            /// <summary>
            /// NewAPUNTERow gives a detached row. It enters Rows only through AddAPUNTERow, which
            /// throws if the row already belongs to a table.
            /// </summary>
            public APUNTERow NewAPUNTERow() { return (APUNTERow)NewRow(); }
            public void AddAPUNTERow(APUNTERow row) { Rows.Add(row); }
            /// <summary>
            /// Because of this override, NewRow builds APUNTERow instances, which is what
            /// NewAPUNTERow casts to.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new APUNTERow(builder); }
            protected override Type GetRowType() { return typeof(APUNTERow); }
        }

        public partial class APUNTERow : DataRow
        {
            internal APUNTERow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each getter casts to string and throws on DBNull. The IsXNull helpers cover the
            /// columns from NUMASIENTO to TIPOBIEN that have column accessors, apart from NUMREF
            /// and GUID_EFF2.
            /// </summary>
            public string NUMASIENTO { get { return (string)this["NUMASIENTO"]; } set { this["NUMASIENTO"] = value; } }
            public bool IsNUMASIENTONull() { return IsNull("NUMASIENTO"); }
            public void SetNUMASIENTONull() { this["NUMASIENTO"] = DBNull.Value; }
            /// <summary>
            /// NUMREF has no null helpers, so an unset value must be tested with IsNull("NUMREF")
            /// before it is read.
            /// </summary>
            public string NUMREF { get { return (string)this["NUMREF"]; } set { this["NUMREF"] = value; } }
            public string FECHA { get { return (string)this["FECHA"]; } set { this["FECHA"] = value; } }
            public bool IsFECHANull() { return IsNull("FECHA"); }
            public void SetFECHANull() { this["FECHA"] = DBNull.Value; }
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public string CONCEPTO { get { return (string)this["CONCEPTO"]; } set { this["CONCEPTO"] = value; } }
            public bool IsCONCEPTONull() { return IsNull("CONCEPTO"); }
            public void SetCONCEPTONull() { this["CONCEPTO"] = DBNull.Value; }
            public string DEBE_HABER { get { return (string)this["DEBE_HABER"]; } set { this["DEBE_HABER"] = value; } }
            public bool IsDEBE_HABERNull() { return IsNull("DEBE_HABER"); }
            public void SetDEBE_HABERNull() { this["DEBE_HABER"] = DBNull.Value; }
            /// <summary>
            /// IMPORTE holds the amount as text. Summing rows therefore means parsing each value,
            /// and a DBNull value must be skipped through IsIMPORTENull.
            /// </summary>
            public string IMPORTE { get { return (string)this["IMPORTE"]; } set { this["IMPORTE"] = value; } }
            public bool IsIMPORTENull() { return IsNull("IMPORTE"); }
            public void SetIMPORTENull() { this["IMPORTE"] = DBNull.Value; }
            public string COD_CONTRA { get { return (string)this["COD_CONTRA"]; } set { this["COD_CONTRA"] = value; } }
            public bool IsCOD_CONTRANull() { return IsNull("COD_CONTRA"); }
            public void SetCOD_CONTRANull() { this["COD_CONTRA"] = DBNull.Value; }
            /// <summary>
            /// GUID_EFF2 and every column from TITULOCUENTA onward lack IsXNull helpers, apart from
            /// the three percentages, BASEIMPONIBLE and TIPOBIEN. Reading those columns unset
            /// throws.
            /// </summary>
            public string GUID_EFF2 { get { return (string)this["GUID_EFF2"]; } set { this["GUID_EFF2"] = value; } }
            public string NUMFACTURA { get { return (string)this["NUMFACTURA"]; } set { this["NUMFACTURA"] = value; } }
            public bool IsNUMFACTURANull() { return IsNull("NUMFACTURA"); }
            public void SetNUMFACTURANull() { this["NUMFACTURA"] = DBNull.Value; }
            public string FECHA_OP { get { return (string)this["FECHA_OP"]; } set { this["FECHA_OP"] = value; } }
            public bool IsFECHA_OPNull() { return IsNull("FECHA_OP"); }
            public void SetFECHA_OPNull() { this["FECHA_OP"] = DBNull.Value; }
            public string TIPOOPERACION { get { return (string)this["TIPOOPERACION"]; } set { this["TIPOOPERACION"] = value; } }
            public bool IsTIPOOPERACIONNull() { return IsNull("TIPOOPERACION"); }
            public void SetTIPOOPERACIONNull() { this["TIPOOPERACION"] = DBNull.Value; }
            public string INCL_347_349 { get { return (string)this["INCL_347_349"]; } set { this["INCL_347_349"] = value; } }
            public bool IsINCL_347_349Null() { return IsNull("INCL_347_349"); }
            public void SetINCL_347_349Null() { this["INCL_347_349"] = DBNull.Value; }
            public string TITULOCUENTA { get { return (string)this["TITULOCUENTA"]; } set { this["TITULOCUENTA"] = value; } }
            public string TERNIF { get { return (string)this["TERNIF"]; } set { this["TERNIF"] = value; } }
            public string TERNOM { get { return (string)this["TERNOM"]; } set { this["TERNOM"] = value; } }
            public string PORCENTAJE_IVA { get { return (string)this["PORCENTAJE_IVA"]; } set { this["PORCENTAJE_IVA"] = value; } }
            public bool IsPORCENTAJE_IVANull() { return IsNull("PORCENTAJE_IVA"); }
            public void SetPORCENTAJE_IVANull() { this["PORCENTAJE_IVA"] = DBNull.Value; }
            public string PORCENTAJE_RECEQUIV { get { return (string)this["PORCENTAJE_RECEQUIV"]; } set { this["PORCENTAJE_RECEQUIV"] = value; } }
            public bool IsPORCENTAJE_RECEQUIVNull() { return IsNull("PORCENTAJE_RECEQUIV"); }
            public void SetPORCENTAJE_RECEQUIVNull() { this["PORCENTAJE_RECEQUIV"] = DBNull.Value; }
            public string PORCENTAJE_RETENCION { get { return (string)this["PORCENTAJE_RETENCION"]; } set { this["PORCENTAJE_RETENCION"] = value; } }
            public bool IsPORCENTAJE_RETENCIONNull() { return IsNull("PORCENTAJE_RETENCION"); }
            public void SetPORCENTAJE_RETENCIONNull() { this["PORCENTAJE_RETENCION"] = DBNull.Value; }
            public string BASEIMPONIBLE { get { return (string)this["BASEIMPONIBLE"]; } set { this["BASEIMPONIBLE"] = value; } }
            public bool IsBASEIMPONIBLENull() { return IsNull("BASEIMPONIBLE"); }
            public void SetBASEIMPONIBLENull() { this["BASEIMPONIBLE"] = DBNull.Value; }
            public string TIPOBIEN { get { return (string)this["TIPOBIEN"]; } set { this["TIPOBIEN"] = value; } }
            public bool IsTIPOBIENNull() { return IsNull("TIPOBIEN"); }
            public void SetTIPOBIENNull() { this["TIPOBIEN"] = DBNull.Value; }
            /// <summary>
            /// The holder and third-party NIF and name columns are four plain strings, separate
            /// from TERNIF and TERNOM.
            /// </summary>
            public string FACTURA_TITULAR_NIF { get { return (string)this["FACTURA_TITULAR_NIF"]; } set { this["FACTURA_TITULAR_NIF"] = value; } }
            public string FACTURA_TITULAR_NOMBRE { get { return (string)this["FACTURA_TITULAR_NOMBRE"]; } set { this["FACTURA_TITULAR_NOMBRE"] = value; } }
            public string FACTURA_TERCERO_NIF { get { return (string)this["FACTURA_TERCERO_NIF"]; } set { this["FACTURA_TERCERO_NIF"] = value; } }
            public string FACTURA_TERCERO_NOMBRE { get { return (string)this["FACTURA_TERCERO_NOMBRE"]; } set { this["FACTURA_TERCERO_NOMBRE"] = value; } }
            public string CTAPUNTE { get { return (string)this["CTAPUNTE"]; } set { this["CTAPUNTE"] = value; } }
            public string COSCONTRA { get { return (string)this["COSCONTRA"]; } set { this["COSCONTRA"] = value; } }
            public string TAGERef14 { get { return (string)this["TAGERef14"]; } set { this["TAGERef14"] = value; } }
            public string FACTURA_NUMERO { get { return (string)this["FACTURA_NUMERO"]; } set { this["FACTURA_NUMERO"] = value; } }
            public string FECHAEntry { get { return (string)this["FECHAEntry"]; } set { this["FECHAEntry"] = value; } }
            /// <summary>
            /// DEBEHABER is a separate column from DEBE_HABER; see the note at DEBE_HABER.
            /// </summary>
            public string DEBEHABER { get { return (string)this["DEBEHABER"]; } set { this["DEBEHABER"] = value; } }
        }

        public partial class ASIENTODataTable : TypedTable<ASIENTORow>
        {
            /// <summary>
            /// Four string columns. EXPORTSTATE has no column accessor, while RESULTADOExport does.
            /// </summary>
            public ASIENTODataTable() : base("ASIENTO")
            {
                Columns.Add("IDASIENTO", typeof(string));
                Columns.Add("NUMASIENTO", typeof(string));
                Columns.Add("RESULTADOExport", typeof(string));
                Columns.Add("EXPORTSTATE", typeof(string));
            }
            public DataColumn IDASIENTOColumn { get { return Columns["IDASIENTO"]; } }
            public DataColumn NUMASIENTOColumn { get { return Columns["NUMASIENTO"]; } }
            public DataColumn RESULTADOExportColumn { get { return Columns["RESULTADOExport"]; } }
            /// <summary>
            /// The row stays detached until AddASIENTORow puts it in Rows.
            /// </summary>
            public ASIENTORow NewASIENTORow() { return (ASIENTORow)NewRow(); }
            public void AddASIENTORow(ASIENTORow row) { Rows.Add(row); }
            /// <summary>
            /// Because of this override, NewRow builds ASIENTORow instances, which is what
            /// NewASIENTORow casts to.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ASIENTORow(builder); }
            protected override Type GetRowType() { return typeof(ASIENTORow); }
        }

        public partial class ASIENTORow : DataRow
        {
            internal ASIENTORow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// IDASIENTO and NUMASIENTO have null helpers. Each getter still throws if it is read
            /// while the value is DBNull.
            /// </summary>
            public string IDASIENTO { get { return (string)this["IDASIENTO"]; } set { this["IDASIENTO"] = value; } }
            public bool IsIDASIENTONull() { return IsNull("IDASIENTO"); }
            public void SetIDASIENTONull() { this["IDASIENTO"] = DBNull.Value; }
            public string NUMASIENTO { get { return (string)this["NUMASIENTO"]; } set { this["NUMASIENTO"] = value; } }
            public bool IsNUMASIENTONull() { return IsNull("NUMASIENTO"); }
            public void SetNUMASIENTONull() { this["NUMASIENTO"] = DBNull.Value; }
            /// <summary>
            /// RESULTADOExport and EXPORTSTATE have no null helpers. A freshly created row holds
            /// DBNull in both, so reading either before it is set throws.
            /// </summary>
            public string RESULTADOExport { get { return (string)this["RESULTADOExport"]; } set { this["RESULTADOExport"] = value; } }
            public string EXPORTSTATE { get { return (string)this["EXPORTSTATE"]; } set { this["EXPORTSTATE"] = value; } }
        }

        public partial class ASIENTOSDataTable : TypedTable<ASIENTOSRow>
        {
            /// <summary>
            /// A single string column, NUMASIENTO, with no New or Add helpers. Callers cast
            /// NewRow() and use Rows.Add.
            /// </summary>
            public ASIENTOSDataTable() : base("ASIENTOS")
            {
                Columns.Add("NUMASIENTO", typeof(string));
            }
            public DataColumn NUMASIENTOColumn { get { return Columns["NUMASIENTO"]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ASIENTOSRow(builder); }
            protected override Type GetRowType() { return typeof(ASIENTOSRow); }
        }

        public partial class ASIENTOSRow : DataRow
        {
            internal ASIENTOSRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Check IsNUMASIENTONull before reading, because the cast throws on DBNull.
            /// </summary>
            public string NUMASIENTO { get { return (string)this["NUMASIENTO"]; } set { this["NUMASIENTO"] = value; } }
            public bool IsNUMASIENTONull() { return IsNull("NUMASIENTO"); }
            public void SetNUMASIENTONull() { this["NUMASIENTO"] = DBNull.Value; }
        }

        public partial class DATOSUSUARIODataTable : TypedTable<DATOSUSUARIORow>
        {
            /// <summary>
            /// A single string column, IDCUENTACLIENTE, reached only by name or through the row
            /// property.
            /// </summary>
            public DATOSUSUARIODataTable() : base("DATOSUSUARIO")
            {
                Columns.Add("IDCUENTACLIENTE", typeof(string));
            }
            /// <summary>
            /// Because of this override, NewRow builds DATOSUSUARIORow instances.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DATOSUSUARIORow(builder); }
            protected override Type GetRowType() { return typeof(DATOSUSUARIORow); }
        }

        public partial class DATOSUSUARIORow : DataRow
        {
            internal DATOSUSUARIORow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The getter throws on DBNull. Check IsIDCUENTACLIENTENull first; there is no SetNull
            /// helper, so clearing the value means assigning DBNull.Value by column name.
            /// </summary>
            public string IDCUENTACLIENTE { get { return (string)this["IDCUENTACLIENTE"]; } set { this["IDCUENTACLIENTE"] = value; } }
            public bool IsIDCUENTACLIENTENull() { return IsNull("IDCUENTACLIENTE"); }
        }
    }
}
