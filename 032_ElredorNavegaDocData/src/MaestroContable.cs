/*
 * Names the six tables of an accounting master dataset and gives typed access only to the tax
 * subaccount table. Company, Period, BookAccount, Tercero and TerceroCuentas are created with no
 * columns. Their rows have fields only after columns are added to those tables, and they are
 * reached by name through Tables and read through each row's string indexer. SubctaImpuesto alone
 * has declared columns, typed row properties and a property on the dataset.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Data;
    /// <summary>
    /// Accounting master data exported by a package: companies, periods, accounts, third parties and tax subaccounts (the other columns come with the data).
    /// </summary>
    public class MaestroContable : DataSet
    {
        /// <summary>
        /// All six tables exist under these names as soon as the dataset is built. Five of them
        /// start with no columns.
        /// </summary>
        public MaestroContable()
        {
            DataSetName = "MaestroContable";
            Tables.Add(new CompanyDataTable());
            Tables.Add(new PeriodDataTable());
            Tables.Add(new BookAccountDataTable());
            Tables.Add(new TerceroDataTable());
            Tables.Add(new TerceroCuentasDataTable());
            Tables.Add(new SubctaImpuestoDataTable());
        }

        /// <summary>
        /// This is the only typed table property on the dataset. The other five tables are reached
        /// with Tables["Company"] and the like, then cast to their nested class when typed rows are
        /// wanted.
        /// </summary>
        public SubctaImpuestoDataTable SubctaImpuesto { get { return (SubctaImpuestoDataTable)Tables["SubctaImpuesto"]; } }

        /// <summary>
        /// A table with no columns. Its row class adds no properties, so values are read by column
        /// name once columns exist.
        /// </summary>
        public class CompanyDataTable : TypedTableBase<CompanyRow>
        {
            public CompanyDataTable()
            {
                TableName = "Company";
            }

            protected override DataTable CreateInstance() { return new CompanyDataTable(); }

            protected override Type GetRowType() { return typeof(CompanyRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CompanyRow(builder); }
        }

        public class CompanyRow : DataRow
        {
            internal CompanyRow(DataRowBuilder builder) : base(builder) { }
        }

        public class PeriodDataTable : TypedTableBase<PeriodRow>
        {
            public PeriodDataTable()
            {
                TableName = "Period";
            }

            protected override DataTable CreateInstance() { return new PeriodDataTable(); }

            protected override Type GetRowType() { return typeof(PeriodRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PeriodRow(builder); }
        }

        public class PeriodRow : DataRow
        {
            internal PeriodRow(DataRowBuilder builder) : base(builder) { }
        }

        public class BookAccountDataTable : TypedTableBase<BookAccountRow>
        {
            public BookAccountDataTable()
            {
                TableName = "BookAccount";
            }

            protected override DataTable CreateInstance() { return new BookAccountDataTable(); }

            protected override Type GetRowType() { return typeof(BookAccountRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BookAccountRow(builder); }
        }

        public class BookAccountRow : DataRow
        {
            internal BookAccountRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// This class is unrelated to ImportDataFiscal.TerceroDataTable even though both use the
        /// table name "Tercero". This one declares no columns.
        /// </summary>
        public class TerceroDataTable : TypedTableBase<TerceroRow>
        {
            public TerceroDataTable()
            {
                TableName = "Tercero";
            }

            protected override DataTable CreateInstance() { return new TerceroDataTable(); }

            protected override Type GetRowType() { return typeof(TerceroRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TerceroRow(builder); }
        }

        public class TerceroRow : DataRow
        {
            internal TerceroRow(DataRowBuilder builder) : base(builder) { }
        }

        public class TerceroCuentasDataTable : TypedTableBase<TerceroCuentasRow>
        {
            public TerceroCuentasDataTable()
            {
                TableName = "TerceroCuentas";
            }

            protected override DataTable CreateInstance() { return new TerceroCuentasDataTable(); }

            protected override Type GetRowType() { return typeof(TerceroCuentasRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TerceroCuentasRow(builder); }
        }

        public class TerceroCuentasRow : DataRow
        {
            internal TerceroCuentasRow(DataRowBuilder builder) : base(builder) { }
        }

        public class SubctaImpuestoDataTable : TypedTableBase<SubctaImpuestoRow>
        {
            public SubctaImpuestoDataTable()
            {
                TableName = "SubctaImpuesto";
                // PorcentajeIVA and TipoIVA are stored as strings, so any arithmetic on the rate
                // needs parsing by the caller. Period_Id is the only int column.
                Columns.Add("Codigo", typeof(string));
                Columns.Add("Titulo", typeof(string));
                Columns.Add("PorcentajeIVA", typeof(string));
                Columns.Add("TipoIVA", typeof(string));
                Columns.Add("Period_Id", typeof(int));
            }

            /// <summary>
            /// Returns a detached row. This table has no Add method and no typed indexer, so the
            /// row is attached with Rows.Add, and existing rows are cast from Rows[i] or enumerated
            /// as SubctaImpuestoRow.
            /// </summary>
            public SubctaImpuestoRow NewSubctaImpuestoRow() { return (SubctaImpuestoRow)NewRow(); }


            protected override DataTable CreateInstance() { return new SubctaImpuestoDataTable(); }

            protected override Type GetRowType() { return typeof(SubctaImpuestoRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SubctaImpuestoRow(builder); }
        }

        /// <summary>
        /// No field here has null helpers, so each getter throws InvalidCastException when its
        /// field holds DBNull, and all five fields must be set before they are read.
        /// </summary>
        public class SubctaImpuestoRow : DataRow
        {
            internal SubctaImpuestoRow(DataRowBuilder builder) : base(builder) { }

            public string Codigo { get { return (string)this["Codigo"]; } set { this["Codigo"] = value; } }

            public string Titulo { get { return (string)this["Titulo"]; } set { this["Titulo"] = value; } }

            public string PorcentajeIVA { get { return (string)this["PorcentajeIVA"]; } set { this["PorcentajeIVA"] = value; } }

            public string TipoIVA { get { return (string)this["TipoIVA"]; } set { this["TipoIVA"] = value; } }

            /// <summary>
            /// Period_Id is a plain int column, and no relation to the Period table is declared
            /// here.
            /// </summary>
            public int Period_Id { get { return (int)this["Period_Id"]; } set { this["Period_Id"] = value; } }
        }
    }
}
