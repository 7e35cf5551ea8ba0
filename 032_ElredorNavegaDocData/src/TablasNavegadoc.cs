/*
 * Declares the data set used by the NavegaDoc import: six typed tables under fixed names, each
 * giving its own table and row classes to the framework's DataTable machinery. Only TERCERO
 * declares columns here and has typed accessors; the other five start with no columns and get them
 * from the data loaded into them. Every table class overrides the same three hooks, so clones and
 * new rows keep the typed classes.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Data;
    /// <summary>
    /// NavegaDoc tables read and written by the import (the other columns come with the data).
    /// </summary>
    public class TablasNavegadoc : DataSet
    {
        /// <summary>
        /// The order of the Add calls sets each table's index in Tables; a second table with a name
        /// already in the set would make Add throw.
        /// </summary>
        public TablasNavegadoc()
        {
            // Saving the set to XML or reading it back uses this name as the root element.
            DataSetName = "TablasNavegadoc";
            Tables.Add(new CMT_EMPRESADataTable());
            Tables.Add(new CMT_SUBCTADataTable());
            Tables.Add(new CMT_SUBCTA_ENTIDADDataTable());
            Tables.Add(new TerceroCuentasDataTable());
            Tables.Add(new SubctaImpuestoDataTable());
            Tables.Add(new TERCERODataTable());
        }

        /// <summary>
        /// Table with no declared columns; any column it has comes from the data put into it.
        /// </summary>
        public class CMT_EMPRESADataTable : TypedTableBase<CMT_EMPRESARow>
        {
            public CMT_EMPRESADataTable()
            {
                TableName = "CMT_EMPRESA";
            }

            /// <summary>
            /// Clone and Copy build the new table through this hook, so a copy keeps the typed
            /// class rather than a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance() { return new CMT_EMPRESADataTable(); }

            /// <summary>
            /// Lets the framework know which row class the table's rows belong to.
            /// </summary>
            protected override Type GetRowType() { return typeof(CMT_EMPRESARow); }

            /// <summary>
            /// NewRow, and every load that adds rows, builds them here, so each row of this table
            /// is a CMT_EMPRESARow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CMT_EMPRESARow(builder); }
        }

        public class CMT_EMPRESARow : DataRow
        {
            internal CMT_EMPRESARow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Same pattern as CMT_EMPRESADataTable, under the name CMT_SUBCTA.
        /// </summary>
        public class CMT_SUBCTADataTable : TypedTableBase<CMT_SUBCTARow>
        {
            public CMT_SUBCTADataTable()
            {
                TableName = "CMT_SUBCTA";
            }

            protected override DataTable CreateInstance() { return new CMT_SUBCTADataTable(); }

            protected override Type GetRowType() { return typeof(CMT_SUBCTARow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CMT_SUBCTARow(builder); }
        }

        public class CMT_SUBCTARow : DataRow
        {
            internal CMT_SUBCTARow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Same pattern, under the name CMT_SUBCTA_ENTIDAD.
        /// </summary>
        public class CMT_SUBCTA_ENTIDADDataTable : TypedTableBase<CMT_SUBCTA_ENTIDADRow>
        {
            public CMT_SUBCTA_ENTIDADDataTable()
            {
                TableName = "CMT_SUBCTA_ENTIDAD";
            }

            protected override DataTable CreateInstance() { return new CMT_SUBCTA_ENTIDADDataTable(); }

            protected override Type GetRowType() { return typeof(CMT_SUBCTA_ENTIDADRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CMT_SUBCTA_ENTIDADRow(builder); }
        }

        public class CMT_SUBCTA_ENTIDADRow : DataRow
        {
            internal CMT_SUBCTA_ENTIDADRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Same pattern, under the name TerceroCuentas.
        /// </summary>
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

        /// <summary>
        /// Same pattern, under the name SubctaImpuesto.
        /// </summary>
        public class SubctaImpuestoDataTable : TypedTableBase<SubctaImpuestoRow>
        {
            public SubctaImpuestoDataTable()
            {
                TableName = "SubctaImpuesto";
            }

            protected override DataTable CreateInstance() { return new SubctaImpuestoDataTable(); }

            protected override Type GetRowType() { return typeof(SubctaImpuestoRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SubctaImpuestoRow(builder); }
        }

        public class SubctaImpuestoRow : DataRow
        {
            internal SubctaImpuestoRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>
        /// Only table whose schema is set here: two text columns and three flags, which the
        /// TERCERORow properties read by name.
        /// </summary>
        public class TERCERODataTable : TypedTableBase<TERCERORow>
        {
            public TERCERODataTable()
            {
                TableName = "TERCERO";
                Columns.Add("NIF", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                // Flag columns are typed bool, so any value stored in them must convert to bool or
                // the assignment throws.
                Columns.Add("ESCLIENTE", typeof(bool));
                Columns.Add("ESPROVEEDOR", typeof(bool));
                Columns.Add("ESTITULAR", typeof(bool));
            }

            /// <summary>
            /// The cast holds because NewRowFromBuilder always returns a TERCERORow; the new row is
            /// detached until it is added to Rows.
            /// </summary>
            public TERCERORow NewTERCERORow() { return (TERCERORow)NewRow(); }


            protected override DataTable CreateInstance() { return new TERCERODataTable(); }

            protected override Type GetRowType() { return typeof(TERCERORow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TERCERORow(builder); }
        }

        /// <summary>
        /// Its properties read and write the cells by column name, so they depend on the columns
        /// the TERCERODataTable constructor creates.
        /// </summary>
        public class TERCERORow : DataRow
        {
            internal TERCERORow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// A new row's cells start as DBNull, and casting DBNull to string throws
            /// InvalidCastException, so read a column only after it has been given a value.
            /// </summary>
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }

            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }

            /// <summary>
            /// The flag getters behave the same way: reading a DBNull cell throws rather than
            /// returning false.
            /// </summary>
            public bool ESCLIENTE { get { return (bool)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }

            public bool ESPROVEEDOR { get { return (bool)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }

            public bool ESTITULAR { get { return (bool)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }
        }
    }
}
