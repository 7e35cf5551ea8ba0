// Typed DataSet ExportDataWithoutAccount: the state (OK, KO, Cancelled) an export plug-in returns for an invoice export.
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;
using Elredor.ContamaticaUtils.Data;

namespace Elredor.Import_Export.Data
{
    public partial class ExportDataWithoutAccount : DataSet
    {
        public ExportDataWithoutAccount()
        {
            DataSetName = "ExportDataWithoutAccount";
            Tables.Add(new ResultDataTable());
        }

        public ResultDataTable Result { get { return (ResultDataTable)Tables["Result"]; } }

        public partial class ResultDataTable : TypedTable<ResultRow>
        {
            public ResultDataTable() : base("Result")
            {
                Columns.Add("ExportState", typeof(string));
            }
            public DataColumn ExportStateColumn { get { return Columns["ExportState"]; } }
            public ResultRow NewResultRow() { return (ResultRow)NewRow(); }
            public void AddResultRow(ResultRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ResultRow(builder); }
            protected override Type GetRowType() { return typeof(ResultRow); }
        }

        public partial class ResultRow : DataRow
        {
            internal ResultRow(DataRowBuilder builder) : base(builder) { }
            public string ExportState { get { return (string)this["ExportState"]; } set { this["ExportState"] = value; } }
            public bool IsExportStateNull() { return IsNull("ExportState"); }
            public void SetExportStateNull() { this["ExportState"] = DBNull.Value; }
        }
    }
}
