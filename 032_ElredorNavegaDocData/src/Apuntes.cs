/*
 * Holds accounting entry lines in a typed DataSet whose single table, Apuntes, has one row per
 * line: the entry number, the line id, the sub-account code, and the debit (Debe) and credit
 * (Haber) amounts as decimals. The constructor adds the table. The table's overrides make every
 * row it creates, clones or copies an ApuntesRow, so the row properties can read and write the
 * columns by name.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Data;
    /// <summary>
    /// Entry lines of an accounting export, one entry (NumAsiento) at a time, as the sub-entry splitter (040) reads them.
    /// </summary>
    public class Apuntes : DataSet
    {
        public Apuntes()
        {
            DataSetName = "Apuntes";
            Tables.Add(new ApuntesDataTable());
        }

        public class ApuntesDataTable : TypedTableBase<ApuntesRow>
        {
            public ApuntesDataTable()
            {
                TableName = "Apuntes";
                Columns.Add("NumAsiento", typeof(string));
                Columns.Add("IdApunte", typeof(string));
                Columns.Add("CodigoSubcuenta", typeof(string));
                Columns.Add("Debe", typeof(decimal));
                Columns.Add("Haber", typeof(decimal));
            }

            /// <summary>
            /// Clone and Copy call this, so every copy is again an ApuntesDataTable with the five
            /// columns the constructor builds.
            /// </summary>
            protected override DataTable CreateInstance() { return new ApuntesDataTable(); }

            protected override Type GetRowType() { return typeof(ApuntesRow); }

            /// <summary>
            /// NewRow goes through here, which is how rows come back typed as ApuntesRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ApuntesRow(builder); }
        }

        public class ApuntesRow : DataRow
        {
            internal ApuntesRow(DataRowBuilder builder) : base(builder) { }

            public string NumAsiento { get { return (string)this["NumAsiento"]; } set { this["NumAsiento"] = value; } }

            public string IdApunte { get { return (string)this["IdApunte"]; } set { this["IdApunte"] = value; } }

            public string CodigoSubcuenta { get { return (string)this["CodigoSubcuenta"]; } set { this["CodigoSubcuenta"] = value; } }

            public decimal Debe { get { return (decimal)this["Debe"]; } set { this["Debe"] = value; } }

            public decimal Haber { get { return (decimal)this["Haber"]; } set { this["Haber"] = value; } }
        }
    }
}
