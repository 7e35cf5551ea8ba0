/*
 * Holds fiscal values per invoice in two typed tables, ECAInvoiceValues and AlritraInvoiceValues,
 * and each row carries a DOCUMENTGUID string. A caller builds a row in three steps: the table's
 * New...Row method returns it detached, the typed properties fill it, and Add...Row attaches it.
 * Columns are added with no default or constraint, so every field of a new row starts as DBNull.
 * Each typed getter casts the stored value directly, so Is...Null must be checked before a getter
 * is read. The dataset has no typed property for either table, so both are reached by name through
 * Tables.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Data;
    /// <summary>
    /// Fiscal values of invoices (NVDOC__ECA/ALRITRA_FISCAL_VALUES); every column may be null.
    /// </summary>
    public class FiscalInvoiceData : DataSet
    {
        /// <summary>
        /// Both tables are built here, so a fresh instance already has its full schema and no rows.
        /// The TableName set in each table constructor is the key for lookups such as
        /// Tables["ECAInvoiceValues"].
        /// </summary>
        public FiscalInvoiceData()
        {
            DataSetName = "FiscalInvoiceData";
            Tables.Add(new ECAInvoiceValuesDataTable());
            Tables.Add(new AlritraInvoiceValuesDataTable());
        }

        /// <summary>
        /// Typed table for the ECA values. TypedTableBase enumerates its rows as
        /// ECAInvoiceValuesRow, so foreach needs no cast.
        /// </summary>
        public class ECAInvoiceValuesDataTable : TypedTableBase<ECAInvoiceValuesRow>
        {
            /// <summary>
            /// The order of the Columns.Add calls sets the column ordinals. TIPOGASTO and
            /// TIPOINGRESO are int here but string in AlritraInvoiceValuesDataTable, so copying
            /// values between the two tables needs a conversion.
            /// </summary>
            public ECAInvoiceValuesDataTable()
            {
                TableName = "ECAInvoiceValues";
                Columns.Add("DOCUMENTGUID", typeof(string));
                Columns.Add("FECHAIMPUTACION", typeof(DateTime));
                Columns.Add("TIPOGASTO", typeof(int));
                Columns.Add("ORIGENGASTO", typeof(int));
                Columns.Add("TIPOINGRESO", typeof(int));
                Columns.Add("OPERACIONESPECIFICA", typeof(int));
                Columns.Add("MODELO190", typeof(int));
                Columns.Add("MODELO180", typeof(int));
                Columns.Add("ESPAGOENMETALICO", typeof(bool));
                Columns.Add("IMPORTEMETALICO", typeof(decimal));
                Columns.Add("FISCALSTATUS", typeof(int));
                // Flags InvoiceECAValidator (006) reads from the same row.
                Columns.Add("FLAGS_PROVEEDORCLIENTE", typeof(string));
                Columns.Add("FLAGS_IVADIFERIDO", typeof(decimal));
                Columns.Add("FLAGS_INTRAC", typeof(bool));
            }

            /// <summary>
            /// Casts the stored row back to the typed class. The cast holds because
            /// NewRowFromBuilder makes every row of this table an ECAInvoiceValuesRow. An index
            /// outside 0 to Rows.Count-1 throws IndexOutOfRangeException.
            /// </summary>
            public ECAInvoiceValuesRow this[int index] { get { return (ECAInvoiceValuesRow)Rows[index]; } }

            /// <summary>
            /// Returns a detached row with this table's schema and every field set to DBNull. It is
            /// not counted in Rows until AddECAInvoiceValuesRow is called.
            /// </summary>
            public ECAInvoiceValuesRow NewECAInvoiceValuesRow() { return (ECAInvoiceValuesRow)NewRow(); }

            /// <summary>
            /// Attaches the row. Passing a row that already belongs to this table or to another one
            /// throws, so each row object can be added only once.
            /// </summary>
            public void AddECAInvoiceValuesRow(ECAInvoiceValuesRow row) { Rows.Add(row); }

            /// <summary>
            /// The framework calls this when it needs a new empty table of the same kind, as in
            /// Clone or Copy, so the result stays this typed class.
            /// </summary>
            protected override DataTable CreateInstance() { return new ECAInvoiceValuesDataTable(); }

            protected override Type GetRowType() { return typeof(ECAInvoiceValuesRow); }

            /// <summary>
            /// NewRow calls this, and so does the framework when it loads rows, so every row of the
            /// table is the class that the indexer and the enumeration cast to.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ECAInvoiceValuesRow(builder); }
        }

        /// <summary>
        /// Typed view of one ECA row. A getter casts the stored object straight to its property
        /// type, so reading a field that holds DBNull throws InvalidCastException. Setters store
        /// the given value, and Set...Null writes DBNull.Value to clear a field.
        /// </summary>
        public class ECAInvoiceValuesRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, and the DataRowBuilder comes from the framework, so
            /// rows are created through the table and not with new.
            /// </summary>
            internal ECAInvoiceValuesRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// DOCUMENTGUID has no null helpers. While it is unset, casting DBNull to string
            /// throws, so it must be assigned before it is read.
            /// </summary>
            public string DOCUMENTGUID { get { return (string)this["DOCUMENTGUID"]; } set { this["DOCUMENTGUID"] = value; } }

            public DateTime FECHAIMPUTACION { get { return (DateTime)this["FECHAIMPUTACION"]; } set { this["FECHAIMPUTACION"] = value; } }
            public bool IsFECHAIMPUTACIONNull() { return IsNull("FECHAIMPUTACION"); }
            public void SetFECHAIMPUTACIONNull() { this["FECHAIMPUTACION"] = DBNull.Value; }

            public int TIPOGASTO { get { return (int)this["TIPOGASTO"]; } set { this["TIPOGASTO"] = value; } }
            public bool IsTIPOGASTONull() { return IsNull("TIPOGASTO"); }
            public void SetTIPOGASTONull() { this["TIPOGASTO"] = DBNull.Value; }

            public int ORIGENGASTO { get { return (int)this["ORIGENGASTO"]; } set { this["ORIGENGASTO"] = value; } }
            public bool IsORIGENGASTONull() { return IsNull("ORIGENGASTO"); }
            public void SetORIGENGASTONull() { this["ORIGENGASTO"] = DBNull.Value; }

            public int TIPOINGRESO { get { return (int)this["TIPOINGRESO"]; } set { this["TIPOINGRESO"] = value; } }
            public bool IsTIPOINGRESONull() { return IsNull("TIPOINGRESO"); }
            public void SetTIPOINGRESONull() { this["TIPOINGRESO"] = DBNull.Value; }

            public int OPERACIONESPECIFICA { get { return (int)this["OPERACIONESPECIFICA"]; } set { this["OPERACIONESPECIFICA"] = value; } }
            public bool IsOPERACIONESPECIFICANull() { return IsNull("OPERACIONESPECIFICA"); }
            public void SetOPERACIONESPECIFICANull() { this["OPERACIONESPECIFICA"] = DBNull.Value; }

            public int MODELO190 { get { return (int)this["MODELO190"]; } set { this["MODELO190"] = value; } }
            public bool IsMODELO190Null() { return IsNull("MODELO190"); }
            public void SetMODELO190Null() { this["MODELO190"] = DBNull.Value; }

            public int MODELO180 { get { return (int)this["MODELO180"]; } set { this["MODELO180"] = value; } }
            public bool IsMODELO180Null() { return IsNull("MODELO180"); }
            public void SetMODELO180Null() { this["MODELO180"] = DBNull.Value; }

            /// <summary>
            /// ESPAGOENMETALICO can be tested for null but has no clearing method. To reset it,
            /// assign DBNull.Value through this["ESPAGOENMETALICO"].
            /// </summary>
            public bool ESPAGOENMETALICO { get { return (bool)this["ESPAGOENMETALICO"]; } set { this["ESPAGOENMETALICO"] = value; } }
            public bool IsESPAGOENMETALICONull() { return IsNull("ESPAGOENMETALICO"); }

            public decimal IMPORTEMETALICO { get { return (decimal)this["IMPORTEMETALICO"]; } set { this["IMPORTEMETALICO"] = value; } }
            public bool IsIMPORTEMETALICONull() { return IsNull("IMPORTEMETALICO"); }
            public void SetIMPORTEMETALICONull() { this["IMPORTEMETALICO"] = DBNull.Value; }

            /// <summary>
            /// Like ESPAGOENMETALICO, FISCALSTATUS can be tested with IsFISCALSTATUSNull but can
            /// only be cleared through the indexer.
            /// </summary>
            public int FISCALSTATUS { get { return (int)this["FISCALSTATUS"]; } set { this["FISCALSTATUS"] = value; } }
            public bool IsFISCALSTATUSNull() { return IsNull("FISCALSTATUS"); }
        }

        /// <summary>
        /// Typed table for the Alritra values, with the same New, Add and indexer pattern as
        /// ECAInvoiceValuesDataTable. Here TIPOGASTO and TIPOINGRESO hold strings, and the
        /// operation data is split into TIPOOPERACION and CLAVEOPERACION.
        /// </summary>
        public class AlritraInvoiceValuesDataTable : TypedTableBase<AlritraInvoiceValuesRow>
        {
            public AlritraInvoiceValuesDataTable()
            {
                TableName = "AlritraInvoiceValues";
                Columns.Add("DOCUMENTGUID", typeof(string));
                Columns.Add("FECHAIMPUTACION", typeof(DateTime));
                Columns.Add("TIPOGASTO", typeof(string));
                Columns.Add("TIPOINGRESO", typeof(string));
                Columns.Add("TIPOOPERACION", typeof(string));
                Columns.Add("CLAVEOPERACION", typeof(string));
                Columns.Add("IMPORTEMETALICO", typeof(decimal));
                Columns.Add("IMPORTEINMUEBLES", typeof(decimal));
                Columns.Add("FISCALSTATUS", typeof(int));
                // Fields InvoiceAlritraValidator (006) reads from the same row.
                Columns.Add("REGTERAPLICABLEINGRESO", typeof(string));
                Columns.Add("TIPOOPERACIONINGRESO", typeof(string));
                Columns.Add("CLAVEOPERACIONINGRESO", typeof(string));
                Columns.Add("TIPOOPERACIONGASTO", typeof(string));
                Columns.Add("CLAVEOPERACIONGASTO", typeof(string));
                Columns.Add("PORCENTAJERETGARANTIA", typeof(decimal));
                Columns.Add("IMPORTERETGARANTIA", typeof(decimal));
            }

            public AlritraInvoiceValuesRow this[int index] { get { return (AlritraInvoiceValuesRow)Rows[index]; } }

            public AlritraInvoiceValuesRow NewAlritraInvoiceValuesRow() { return (AlritraInvoiceValuesRow)NewRow(); }

            public void AddAlritraInvoiceValuesRow(AlritraInvoiceValuesRow row) { Rows.Add(row); }

            protected override DataTable CreateInstance() { return new AlritraInvoiceValuesDataTable(); }

            protected override Type GetRowType() { return typeof(AlritraInvoiceValuesRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AlritraInvoiceValuesRow(builder); }
        }

        /// <summary>
        /// Typed view of one Alritra row. Reading any field that holds DBNull throws
        /// InvalidCastException, so test the matching Is...Null first.
        /// </summary>
        public class AlritraInvoiceValuesRow : DataRow
        {
            internal AlritraInvoiceValuesRow(DataRowBuilder builder) : base(builder) { }

            public string DOCUMENTGUID { get { return (string)this["DOCUMENTGUID"]; } set { this["DOCUMENTGUID"] = value; } }

            public DateTime FECHAIMPUTACION { get { return (DateTime)this["FECHAIMPUTACION"]; } set { this["FECHAIMPUTACION"] = value; } }
            public bool IsFECHAIMPUTACIONNull() { return IsNull("FECHAIMPUTACION"); }
            public void SetFECHAIMPUTACIONNull() { this["FECHAIMPUTACION"] = DBNull.Value; }

            public string TIPOGASTO { get { return (string)this["TIPOGASTO"]; } set { this["TIPOGASTO"] = value; } }
            public bool IsTIPOGASTONull() { return IsNull("TIPOGASTO"); }
            public void SetTIPOGASTONull() { this["TIPOGASTO"] = DBNull.Value; }

            public string TIPOINGRESO { get { return (string)this["TIPOINGRESO"]; } set { this["TIPOINGRESO"] = value; } }
            public bool IsTIPOINGRESONull() { return IsNull("TIPOINGRESO"); }
            public void SetTIPOINGRESONull() { this["TIPOINGRESO"] = DBNull.Value; }

            public string TIPOOPERACION { get { return (string)this["TIPOOPERACION"]; } set { this["TIPOOPERACION"] = value; } }
            public bool IsTIPOOPERACIONNull() { return IsNull("TIPOOPERACION"); }
            public void SetTIPOOPERACIONNull() { this["TIPOOPERACION"] = DBNull.Value; }

            /// <summary>
            /// CLAVEOPERACION, IMPORTEINMUEBLES and FISCALSTATUS can be tested for null but have no
            /// Set...Null method. They are cleared by assigning DBNull.Value through the indexer.
            /// </summary>
            public string CLAVEOPERACION { get { return (string)this["CLAVEOPERACION"]; } set { this["CLAVEOPERACION"] = value; } }
            public bool IsCLAVEOPERACIONNull() { return IsNull("CLAVEOPERACION"); }

            public decimal IMPORTEMETALICO { get { return (decimal)this["IMPORTEMETALICO"]; } set { this["IMPORTEMETALICO"] = value; } }
            public bool IsIMPORTEMETALICONull() { return IsNull("IMPORTEMETALICO"); }
            public void SetIMPORTEMETALICONull() { this["IMPORTEMETALICO"] = DBNull.Value; }

            public decimal IMPORTEINMUEBLES { get { return (decimal)this["IMPORTEINMUEBLES"]; } set { this["IMPORTEINMUEBLES"] = value; } }
            public bool IsIMPORTEINMUEBLESNull() { return IsNull("IMPORTEINMUEBLES"); }

            public int FISCALSTATUS { get { return (int)this["FISCALSTATUS"]; } set { this["FISCALSTATUS"] = value; } }
            public bool IsFISCALSTATUSNull() { return IsNull("FISCALSTATUS"); }
        }
    }
}
