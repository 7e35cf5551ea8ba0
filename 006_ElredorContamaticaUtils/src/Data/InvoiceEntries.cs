// Typed DataSet InvoiceEntries: the accounts of an invoice's entry: total account and, per tax-base group (BI_Id from 0), base, VAT, surcharge and withholding accounts.
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;

namespace Elredor.ContamaticaUtils.Data
{
    public partial class InvoiceEntries : DataSet
    {
        /// <summary>
        /// Adds the eight tables in a fixed order. The constructor adds no DataRelation or
        /// constraint, so the int id columns that tie the tables together are matched only by the
        /// values callers write.
        /// </summary>
        public InvoiceEntries()
        {
            DataSetName = "InvoiceEntries";
            // ASIENTO comes first and is the only table whose id fills itself. The ids in TOTAL
            // and BI, and the BI_Id in the four per-group account tables, are set by hand.
            Tables.Add(new ASIENTODataTable());
            Tables.Add(new TOTALDataTable());
            Tables.Add(new BIDataTable());
            Tables.Add(new SUBCUENTATOTALDataTable());
            Tables.Add(new SUBCUENTABASEIMPONIBLEDataTable());
            Tables.Add(new SUBCUENTAIVADataTable());
            Tables.Add(new SUBCUENTARECARGODataTable());
            Tables.Add(new SUBCUENTARETENCIONDataTable());
        }

        /// <summary>
        /// Each accessor finds its table by name on every call. The string must match the name the
        /// table's constructor passes to its base, or the lookup yields null.
        /// </summary>
        public ASIENTODataTable ASIENTO { get { return (ASIENTODataTable)Tables["ASIENTO"]; } }
        public TOTALDataTable TOTAL { get { return (TOTALDataTable)Tables["TOTAL"]; } }
        public BIDataTable BI { get { return (BIDataTable)Tables["BI"]; } }
        public SUBCUENTATOTALDataTable SUBCUENTATOTAL { get { return (SUBCUENTATOTALDataTable)Tables["SUBCUENTATOTAL"]; } }
        public SUBCUENTABASEIMPONIBLEDataTable SUBCUENTABASEIMPONIBLE { get { return (SUBCUENTABASEIMPONIBLEDataTable)Tables["SUBCUENTABASEIMPONIBLE"]; } }
        public SUBCUENTAIVADataTable SUBCUENTAIVA { get { return (SUBCUENTAIVADataTable)Tables["SUBCUENTAIVA"]; } }
        public SUBCUENTARECARGODataTable SUBCUENTARECARGO { get { return (SUBCUENTARECARGODataTable)Tables["SUBCUENTARECARGO"]; } }
        public SUBCUENTARETENCIONDataTable SUBCUENTARETENCION { get { return (SUBCUENTARETENCIONDataTable)Tables["SUBCUENTARETENCION"]; } }


        public partial class ASIENTODataTable : TypedTable<ASIENTORow>
        {
            /// <summary>
            /// Builds six columns. Only ASIENTO_Id is filled automatically; the date and type
            /// columns stay DBNull until set.
            /// </summary>
            public ASIENTODataTable() : base("ASIENTO")
            {
                DataColumn cASIENTO_Id = Columns.Add("ASIENTO_Id", typeof(int));
                // With seed 0 and the default step of 1, the first added row gets ASIENTO_Id 0,
                // the next 1, and so on. Deleting a row does not free its number for reuse. TOTAL
                // and BI rows copy this value into their own ASIENTO_Id to point at the entry.
                cASIENTO_Id.AutoIncrement = true; cASIENTO_Id.AutoIncrementSeed = 0;
                // The entry's date and kind, as the editor's accounting tab shows them.
                Columns.Add("FECHA", typeof(string));
                // TIPO_ASIENTO and TIPO_ASIENTO_NORMAL are bool columns. TIPO_ASIENTO_STR and
                // TIPO_ASIENTO_STR1 are typed int.
                Columns.Add("TIPO_ASIENTO", typeof(bool));
                Columns.Add("TIPO_ASIENTO_NORMAL", typeof(bool));
                Columns.Add("TIPO_ASIENTO_STR", typeof(int));
                Columns.Add("TIPO_ASIENTO_STR1", typeof(int));
            }

            /// <summary>
            /// The cast holds because NewRow builds through NewRowFromBuilder. ASIENTO_Id is
            /// assigned as the row is created, before it is added.
            /// </summary>
            public ASIENTORow NewASIENTORow() { return (ASIENTORow)NewRow(); }
            public void AddASIENTORow(ASIENTORow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ASIENTORow(builder); }
            protected override Type GetRowType() { return typeof(ASIENTORow); }
        }

        public partial class ASIENTORow : DataRow
        {
            /// <summary>
            /// Only ASIENTO_Id has a property. FECHA and the type columns are read by name, and a
            /// cast such as (bool)row["TIPO_ASIENTO"] throws on DBNull.
            /// </summary>
            internal ASIENTORow(DataRowBuilder builder) : base(builder) { }
            public int ASIENTO_Id { get { return (int)this["ASIENTO_Id"]; } set { this["ASIENTO_Id"] = value; } }
        }

        public partial class TOTALDataTable : TypedTable<TOTALRow>
        {
            /// <summary>
            /// TOTAL_Id is a plain int, not auto-incremented, so callers choose it. SUBCUENTATOTAL
            /// rows refer to a total through that same value.
            /// </summary>
            public TOTALDataTable() : base("TOTAL")
            {
                Columns.Add("TOTAL_Id", typeof(int));
                Columns.Add("ASIENTO_Id", typeof(int));
            }

            /// <summary>
            /// The cast holds through NewRowFromBuilder. The row stays detached until AddTOTALRow.
            /// </summary>
            public TOTALRow NewTOTALRow() { return (TOTALRow)NewRow(); }
            public void AddTOTALRow(TOTALRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TOTALRow(builder); }
            protected override Type GetRowType() { return typeof(TOTALRow); }
        }

        public partial class TOTALRow : DataRow
        {
            internal TOTALRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Both ids are unboxed ints and throw InvalidCastException if left DBNull.
            /// </summary>
            public int TOTAL_Id { get { return (int)this["TOTAL_Id"]; } set { this["TOTAL_Id"] = value; } }
            public int ASIENTO_Id { get { return (int)this["ASIENTO_Id"]; } set { this["ASIENTO_Id"] = value; } }
        }

        public partial class BIDataTable : TypedTable<BIRow>
        {
            /// <summary>
            /// One row per tax-base group of an entry. For a single entry with ASIENTO_Id 0 and two
            /// groups, the table holds BI_Id 0 and BI_Id 1, both with ASIENTO_Id 0. The account
            /// tables below use BI_Id to say which group an account belongs to.
            /// </summary>
            public BIDataTable() : base("BI")
            {
                Columns.Add("BI_Id", typeof(int));
                Columns.Add("NUM_LINEA", typeof(int));
                Columns.Add("ASIENTO_Id", typeof(int));
            }

            /// <summary>
            /// The cast holds through NewRowFromBuilder. AddBIRow puts the detached row into Rows.
            /// </summary>
            public BIRow NewBIRow() { return (BIRow)NewRow(); }
            public void AddBIRow(BIRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BIRow(builder); }
            protected override Type GetRowType() { return typeof(BIRow); }
        }

        public partial class BIRow : DataRow
        {
            internal BIRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// All three ints are unboxed on read, so each must be set before it is read.
            /// </summary>
            public int BI_Id { get { return (int)this["BI_Id"]; } set { this["BI_Id"] = value; } }
            public int NUM_LINEA { get { return (int)this["NUM_LINEA"]; } set { this["NUM_LINEA"] = value; } }
            public int ASIENTO_Id { get { return (int)this["ASIENTO_Id"]; } set { this["ASIENTO_Id"] = value; } }
        }

        public partial class SUBCUENTATOTALDataTable : TypedTable<SUBCUENTATOTALRow>
        {
            /// <summary>
            /// Ties an account code to a total by TOTAL_Id. Nothing checks that a TOTAL row with
            /// that id exists.
            /// </summary>
            public SUBCUENTATOTALDataTable() : base("SUBCUENTATOTAL")
            {
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("TOTAL_Id", typeof(int));
            }

            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            /// <summary>
            /// The row is typed through NewRowFromBuilder and joins the table only at
            /// AddSUBCUENTATOTALRow.
            /// </summary>
            public SUBCUENTATOTALRow NewSUBCUENTATOTALRow() { return (SUBCUENTATOTALRow)NewRow(); }
            public void AddSUBCUENTATOTALRow(SUBCUENTATOTALRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCUENTATOTALRow(builder); }
            protected override Type GetRowType() { return typeof(SUBCUENTATOTALRow); }
        }

        public partial class SUBCUENTATOTALRow : DataRow
        {
            internal SUBCUENTATOTALRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Guard with IsCOD_SUBCTANull, because a DBNull code throws on read.
            /// </summary>
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public int TOTAL_Id { get { return (int)this["TOTAL_Id"]; } set { this["TOTAL_Id"] = value; } }
        }

        public partial class SUBCUENTABASEIMPONIBLEDataTable : TypedTable<SUBCUENTABASEIMPONIBLERow>
        {
            /// <summary>
            /// Ties a base account code to a group by BI_Id. In the example above, a row with BI_Id
            /// 1 holds the base account of the second group.
            /// </summary>
            public SUBCUENTABASEIMPONIBLEDataTable() : base("SUBCUENTABASEIMPONIBLE")
            {
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("BI_Id", typeof(int));
            }

            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            /// <summary>
            /// Typed creation through NewRowFromBuilder; AddSUBCUENTABASEIMPONIBLERow attaches the
            /// row.
            /// </summary>
            public SUBCUENTABASEIMPONIBLERow NewSUBCUENTABASEIMPONIBLERow() { return (SUBCUENTABASEIMPONIBLERow)NewRow(); }
            public void AddSUBCUENTABASEIMPONIBLERow(SUBCUENTABASEIMPONIBLERow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCUENTABASEIMPONIBLERow(builder); }
            protected override Type GetRowType() { return typeof(SUBCUENTABASEIMPONIBLERow); }
        }

        public partial class SUBCUENTABASEIMPONIBLERow : DataRow
        {
            internal SUBCUENTABASEIMPONIBLERow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A DBNull code throws on read; check IsCOD_SUBCTANull. BI_Id is an int and throws if
            /// unset.
            /// </summary>
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public int BI_Id { get { return (int)this["BI_Id"]; } set { this["BI_Id"] = value; } }
        }

        public partial class SUBCUENTAIVADataTable : TypedTable<SUBCUENTAIVARow>
        {
            /// <summary>
            /// Same shape as the base table: code plus BI_Id. The VAT account of group 1 is the row
            /// whose BI_Id is 1.
            /// </summary>
            public SUBCUENTAIVADataTable() : base("SUBCUENTAIVA")
            {
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("BI_Id", typeof(int));
            }

            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            /// <summary>
            /// Typed creation through NewRowFromBuilder; AddSUBCUENTAIVARow attaches the row.
            /// </summary>
            public SUBCUENTAIVARow NewSUBCUENTAIVARow() { return (SUBCUENTAIVARow)NewRow(); }
            public void AddSUBCUENTAIVARow(SUBCUENTAIVARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCUENTAIVARow(builder); }
            protected override Type GetRowType() { return typeof(SUBCUENTAIVARow); }
        }

        public partial class SUBCUENTAIVARow : DataRow
        {
            internal SUBCUENTAIVARow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Check IsCOD_SUBCTANull before reading the code, since DBNull throws.
            /// </summary>
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public int BI_Id { get { return (int)this["BI_Id"]; } set { this["BI_Id"] = value; } }
        }

        public partial class SUBCUENTARECARGODataTable : TypedTable<SUBCUENTARECARGORow>
        {
            /// <summary>
            /// Code plus BI_Id, keyed by group like the VAT table. There are no typed New or Add
            /// methods, so rows go through NewRow and Rows.Add.
            /// </summary>
            public SUBCUENTARECARGODataTable() : base("SUBCUENTARECARGO")
            {
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("BI_Id", typeof(int));
            }

            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCUENTARECARGORow(builder); }
            protected override Type GetRowType() { return typeof(SUBCUENTARECARGORow); }
        }

        public partial class SUBCUENTARECARGORow : DataRow
        {
            internal SUBCUENTARECARGORow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Guard the code with IsCOD_SUBCTANull. BI_Id is unboxed and throws if unset.
            /// </summary>
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public int BI_Id { get { return (int)this["BI_Id"]; } set { this["BI_Id"] = value; } }
        }

        public partial class SUBCUENTARETENCIONDataTable : TypedTable<SUBCUENTARETENCIONRow>
        {
            /// <summary>
            /// Code plus BI_Id per group. Like the surcharge table, rows are created with NewRow
            /// and added through Rows.Add.
            /// </summary>
            public SUBCUENTARETENCIONDataTable() : base("SUBCUENTARETENCION")
            {
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("BI_Id", typeof(int));
            }

            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCUENTARETENCIONRow(builder); }
            protected override Type GetRowType() { return typeof(SUBCUENTARETENCIONRow); }
        }

        public partial class SUBCUENTARETENCIONRow : DataRow
        {
            internal SUBCUENTARETENCIONRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Guard the code with IsCOD_SUBCTANull. BI_Id throws on read if it was never set.
            /// </summary>
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public int BI_Id { get { return (int)this["BI_Id"]; } set { this["BI_Id"] = value; } }
        }
    }
}
