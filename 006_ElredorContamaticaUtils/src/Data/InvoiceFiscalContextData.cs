// Typed DataSet InvoiceFiscalContextData: fiscal context of a period (ECA and ALRITRA third parties, the period, invoices to validate).
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;

namespace Elredor.ContamaticaUtils.Data
{
    public partial class InvoiceFiscalContextData : DataSet
    {
        /// <summary>
        /// The four tables are added by name, and the typed properties below find them again by the
        /// same strings, so the names here and there must stay equal.
        /// </summary>
        public InvoiceFiscalContextData()
        {
            DataSetName = "InvoiceFiscalContextData";
            Tables.Add(new ENTIDAD_ECADataTable());
            Tables.Add(new ENTIDAD_ALRITRADataTable());
            Tables.Add(new PERIODO_ENTIDADDataTable());
            Tables.Add(new TB_FACTURASPARAVALIDARDataTable());
        }

        /// <summary>
        /// Each property looks its table up by name and casts it: it returns null if the table was
        /// removed from Tables, and throws InvalidCastException if a plain DataTable with that name
        /// took its place.
        /// </summary>
        public ENTIDAD_ECADataTable ENTIDAD_ECA { get { return (ENTIDAD_ECADataTable)Tables["ENTIDAD_ECA"]; } }
        public ENTIDAD_ALRITRADataTable ENTIDAD_ALRITRA { get { return (ENTIDAD_ALRITRADataTable)Tables["ENTIDAD_ALRITRA"]; } }
        public PERIODO_ENTIDADDataTable PERIODO_ENTIDAD { get { return (PERIODO_ENTIDADDataTable)Tables["PERIODO_ENTIDAD"]; } }
        public TB_FACTURASPARAVALIDARDataTable TB_FACTURASPARAVALIDAR { get { return (TB_FACTURASPARAVALIDARDataTable)Tables["TB_FACTURASPARAVALIDAR"]; } }


        public partial class ENTIDAD_ECADataTable : TypedTable<ENTIDAD_ECARow>
        {
            /// <summary>
            /// Columns are created with default settings, so every column accepts DBNull, while the
            /// typed getters of the row class cast directly and throw InvalidCastException on a
            /// DBNull value.
            /// </summary>
            public ENTIDAD_ECADataTable() : base("ENTIDAD_ECA")
            {
                // ID and IDTERCERO are separate int columns; only ID has a property on the row
                // class, and IDTERCERO is reached through the row indexer.
                Columns.Add("ID", typeof(int));
                Columns.Add("IDTERCERO", typeof(int));
                Columns.Add("NIF", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                // ESCLIENTE, ESPROVEEDOR and ESTITULAR are stored as int, not bool, and their row
                // getters read them without a null test, so a row must have them set before they
                // are read.
                Columns.Add("ESCLIENTE", typeof(int));
                Columns.Add("ESPROVEEDOR", typeof(int));
                Columns.Add("ESTITULAR", typeof(int));
                // In this table the four classification columns are int, while ENTIDAD_ALRITRA
                // keeps its TIPOINGRESO and TIPOGASTO as string, so code that reads both tables
                // has to use the matching type for each.
                Columns.Add("TIPOINGRESO", typeof(int));
                Columns.Add("TIPOGASTO", typeof(int));
                Columns.Add("ORIGENGASTO", typeof(int));
                Columns.Add("OPERACIONESPECIFICA", typeof(int));
            }

            /// <summary>
            /// Column accessors look the column up by name at each call and return null if it is
            /// not in the table.
            /// </summary>
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn NOMBREColumn { get { return Columns["NOMBRE"]; } }
            public DataColumn ESTITULARColumn { get { return Columns["ESTITULAR"]; } }
            /// <summary>
            /// The cast succeeds because NewRowFromBuilder below makes NewRow build ENTIDAD_ECARow
            /// instances; the new row stays detached until AddENTIDAD_ECARow adds it.
            /// </summary>
            public ENTIDAD_ECARow NewENTIDAD_ECARow() { return (ENTIDAD_ECARow)NewRow(); }
            public void AddENTIDAD_ECARow(ENTIDAD_ECARow row) { Rows.Add(row); }
            /// <summary>
            /// DataTable calls this for every row it creates, whether through NewRow or while
            /// loading data, which is what lets the TypedTable indexer and enumerator cast each row
            /// to ENTIDAD_ECARow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ENTIDAD_ECARow(builder); }
            /// <summary>
            /// Reports the typed row class to DataTable, which uses it when it creates arrays of
            /// rows.
            /// </summary>
            protected override Type GetRowType() { return typeof(ENTIDAD_ECARow); }
        }

        public partial class ENTIDAD_ECARow : DataRow
        {
            /// <summary>
            /// Being internal, this constructor is reached only through DataTable's row creation;
            /// code outside the assembly gets rows from NewENTIDAD_ECARow.
            /// </summary>
            internal ENTIDAD_ECARow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Getters unbox the stored value directly, so a DBNull value throws; nullable columns
            /// are tested first with their IsXNull method where one exists.
            /// </summary>
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            /// <summary>
            /// Writing DBNull.Value clears the field, after which the NIF getter throws until a
            /// value is set again.
            /// </summary>
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }
            public bool IsNOMBRENull() { return IsNull("NOMBRE"); }
            public void SetNOMBRENull() { this["NOMBRE"] = DBNull.Value; }
            public int ESCLIENTE { get { return (int)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }
            public int ESPROVEEDOR { get { return (int)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }
            public int ESTITULAR { get { return (int)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }
            public int TIPOINGRESO { get { return (int)this["TIPOINGRESO"]; } set { this["TIPOINGRESO"] = value; } }
            public bool IsTIPOINGRESONull() { return IsNull("TIPOINGRESO"); }
            public void SetTIPOINGRESONull() { this["TIPOINGRESO"] = DBNull.Value; }
            public int TIPOGASTO { get { return (int)this["TIPOGASTO"]; } set { this["TIPOGASTO"] = value; } }
            public bool IsTIPOGASTONull() { return IsNull("TIPOGASTO"); }
            public void SetTIPOGASTONull() { this["TIPOGASTO"] = DBNull.Value; }
            public int ORIGENGASTO { get { return (int)this["ORIGENGASTO"]; } set { this["ORIGENGASTO"] = value; } }
            public bool IsORIGENGASTONull() { return IsNull("ORIGENGASTO"); }
            public void SetORIGENGASTONull() { this["ORIGENGASTO"] = DBNull.Value; }
            public int OPERACIONESPECIFICA { get { return (int)this["OPERACIONESPECIFICA"]; } set { this["OPERACIONESPECIFICA"] = value; } }
            public bool IsOPERACIONESPECIFICANull() { return IsNull("OPERACIONESPECIFICA"); }
            public void SetOPERACIONESPECIFICANull() { this["OPERACIONESPECIFICA"] = DBNull.Value; }
        }

        public partial class ENTIDAD_ALRITRADataTable : TypedTable<ENTIDAD_ALRITRARow>
        {
            /// <summary>
            /// Unlike ENTIDAD_ECA, this table has no IDTERCERO column and keeps its classification
            /// and operation-key columns as strings.
            /// </summary>
            public ENTIDAD_ALRITRADataTable() : base("ENTIDAD_ALRITRA")
            {
                Columns.Add("ID", typeof(int));
                Columns.Add("NIF", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("ESCLIENTE", typeof(int));
                Columns.Add("ESPROVEEDOR", typeof(int));
                Columns.Add("ESTITULAR", typeof(int));
                Columns.Add("TIPOINGRESO", typeof(string));
                Columns.Add("TIPOGASTO", typeof(string));
                Columns.Add("CLAVEOPERACIONINGRESO", typeof(string));
                Columns.Add("CLAVEOPERACIONGASTO", typeof(string));
                Columns.Add("TIPOOPERACIONINGRESO", typeof(string));
                Columns.Add("TIPOOPERACIONGASTO", typeof(string));
            }

            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn NOMBREColumn { get { return Columns["NOMBRE"]; } }
            public DataColumn ESTITULARColumn { get { return Columns["ESTITULAR"]; } }
            public ENTIDAD_ALRITRARow NewENTIDAD_ALRITRARow() { return (ENTIDAD_ALRITRARow)NewRow(); }
            public void AddENTIDAD_ALRITRARow(ENTIDAD_ALRITRARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ENTIDAD_ALRITRARow(builder); }
            protected override Type GetRowType() { return typeof(ENTIDAD_ALRITRARow); }
        }

        public partial class ENTIDAD_ALRITRARow : DataRow
        {
            internal ENTIDAD_ALRITRARow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }
            public bool IsNOMBRENull() { return IsNull("NOMBRE"); }
            public void SetNOMBRENull() { this["NOMBRE"] = DBNull.Value; }
            public int ESCLIENTE { get { return (int)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }
            public int ESPROVEEDOR { get { return (int)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }
            public int ESTITULAR { get { return (int)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }
            public string TIPOINGRESO { get { return (string)this["TIPOINGRESO"]; } set { this["TIPOINGRESO"] = value; } }
            public bool IsTIPOINGRESONull() { return IsNull("TIPOINGRESO"); }
            public void SetTIPOINGRESONull() { this["TIPOINGRESO"] = DBNull.Value; }
            public string TIPOGASTO { get { return (string)this["TIPOGASTO"]; } set { this["TIPOGASTO"] = value; } }
            public bool IsTIPOGASTONull() { return IsNull("TIPOGASTO"); }
            public void SetTIPOGASTONull() { this["TIPOGASTO"] = DBNull.Value; }
            public string CLAVEOPERACIONINGRESO { get { return (string)this["CLAVEOPERACIONINGRESO"]; } set { this["CLAVEOPERACIONINGRESO"] = value; } }
            /// <summary>
            /// These operation-key columns can be tested for null; clearing one means assigning
            /// DBNull.Value through the row indexer.
            /// </summary>
            public bool IsCLAVEOPERACIONINGRESONull() { return IsNull("CLAVEOPERACIONINGRESO"); }
            public string CLAVEOPERACIONGASTO { get { return (string)this["CLAVEOPERACIONGASTO"]; } set { this["CLAVEOPERACIONGASTO"] = value; } }
            public bool IsCLAVEOPERACIONGASTONull() { return IsNull("CLAVEOPERACIONGASTO"); }
            public string TIPOOPERACIONINGRESO { get { return (string)this["TIPOOPERACIONINGRESO"]; } set { this["TIPOOPERACIONINGRESO"] = value; } }
            public bool IsTIPOOPERACIONINGRESONull() { return IsNull("TIPOOPERACIONINGRESO"); }
            public string TIPOOPERACIONGASTO { get { return (string)this["TIPOOPERACIONGASTO"]; } set { this["TIPOOPERACIONGASTO"] = value; } }
            public bool IsTIPOOPERACIONGASTONull() { return IsNull("TIPOOPERACIONGASTO"); }
        }

        public partial class PERIODO_ENTIDADDataTable : TypedTable<PERIODO_ENTIDADRow>
        {
            /// <summary>
            /// The table gets no primary key or constraints, so several period rows, duplicates
            /// included, are accepted.
            /// </summary>
            public PERIODO_ENTIDADDataTable() : base("PERIODO_ENTIDAD")
            {
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("ANYO", typeof(int));
                // The lower-case column name is matched exactly by the tipo property;
                // DataColumnCollection lookups by name also succeed case-insensitively when no
                // other column differs only in case.
                Columns.Add("tipo", typeof(int));
            }

            /// <summary>
            /// This table exposes no typed New or Add helpers: rows come from NewRow, typed as
            /// PERIODO_ENTIDADRow through this override, and are added with Rows.Add.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PERIODO_ENTIDADRow(builder); }
            protected override Type GetRowType() { return typeof(PERIODO_ENTIDADRow); }
        }

        public partial class PERIODO_ENTIDADRow : DataRow
        {
            internal PERIODO_ENTIDADRow(DataRowBuilder builder) : base(builder) { }
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            /// <summary>
            /// Only IDEJERCICIO has a null test; ANYO and tipo throw when read while they hold
            /// DBNull.
            /// </summary>
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            public int ANYO { get { return (int)this["ANYO"]; } set { this["ANYO"] = value; } }
            public int tipo { get { return (int)this["tipo"]; } set { this["tipo"] = value; } }
        }

        public partial class TB_FACTURASPARAVALIDARDataTable : TypedTable<TB_FACTURASPARAVALIDARRow>
        {
            /// <summary>
            /// FLAGS_IVADIFERIDO is decimal and FLAGS_INTRAC is bool; every other column of this
            /// table holds text.
            /// </summary>
            public TB_FACTURASPARAVALIDARDataTable() : base("TB_FACTURASPARAVALIDAR")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("FLAGS_PROVEEDORCLIENTE", typeof(string));
                Columns.Add("FLAGS_IVADIFERIDO", typeof(decimal));
                Columns.Add("FLAGS_INTRAC", typeof(bool));
                Columns.Add("FLAGS_180", typeof(string));
                Columns.Add("FLAGS_190", typeof(string));
                Columns.Add("SUPLIDOS_TIPOINGRESO", typeof(string));
                Columns.Add("SUPLIDOS_TIPOGASTO", typeof(string));
                Columns.Add("SUPLIDOS_ORIGENGASTO", typeof(string));
                Columns.Add("SUPLIDOS_OPERACIONESPECIFICA", typeof(string));
            }

            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TB_FACTURASPARAVALIDARRow(builder); }
            protected override Type GetRowType() { return typeof(TB_FACTURASPARAVALIDARRow); }
        }

        public partial class TB_FACTURASPARAVALIDARRow : DataRow
        {
            internal TB_FACTURASPARAVALIDARRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// CODIGO is the only column here with a null test and null setter; reading any other
            /// column of the row while it holds DBNull throws.
            /// </summary>
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public string FLAGS_PROVEEDORCLIENTE { get { return (string)this["FLAGS_PROVEEDORCLIENTE"]; } set { this["FLAGS_PROVEEDORCLIENTE"] = value; } }
            /// <summary>
            /// The getter unboxes to decimal, relying on the column's decimal type for what is
            /// stored.
            /// </summary>
            public decimal FLAGS_IVADIFERIDO { get { return (decimal)this["FLAGS_IVADIFERIDO"]; } set { this["FLAGS_IVADIFERIDO"] = value; } }
            /// <summary>
            /// Unboxes a bool; an unset flag holds DBNull and throws here.
            /// </summary>
            public bool FLAGS_INTRAC { get { return (bool)this["FLAGS_INTRAC"]; } set { this["FLAGS_INTRAC"] = value; } }
            public string FLAGS_180 { get { return (string)this["FLAGS_180"]; } set { this["FLAGS_180"] = value; } }
            public string FLAGS_190 { get { return (string)this["FLAGS_190"]; } set { this["FLAGS_190"] = value; } }
            public string SUPLIDOS_TIPOINGRESO { get { return (string)this["SUPLIDOS_TIPOINGRESO"]; } set { this["SUPLIDOS_TIPOINGRESO"] = value; } }
            public string SUPLIDOS_TIPOGASTO { get { return (string)this["SUPLIDOS_TIPOGASTO"]; } set { this["SUPLIDOS_TIPOGASTO"] = value; } }
            public string SUPLIDOS_ORIGENGASTO { get { return (string)this["SUPLIDOS_ORIGENGASTO"]; } set { this["SUPLIDOS_ORIGENGASTO"] = value; } }
            public string SUPLIDOS_OPERACIONESPECIFICA { get { return (string)this["SUPLIDOS_OPERACIONESPECIFICA"]; } set { this["SUPLIDOS_OPERACIONESPECIFICA"] = value; } }
        }
    }
}
