// Typed DataSet ImportData: the companies and periods already in NavegaDoc, handed to the import plug-ins.
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;
using Elredor.ContamaticaUtils.Data;

namespace Elredor.Import_Export.Data
{
    public partial class ImportData : DataSet
    {
        /// <summary>
        /// Builds an empty set with the Company and Period tables and their fixed columns. No
        /// relation, key or constraint is declared between the two tables.
        /// </summary>
        public ImportData()
        {
            // When the set is written with WriteXml, DataSetName is used as the root element name.
            DataSetName = "ImportData";
            Tables.Add(new CompanyDataTable());
            Tables.Add(new PeriodDataTable());
        }

        /// <summary>
        /// Each property looks its table up by the name passed to the table's base constructor. If
        /// that name changed, the lookup would find nothing and the property would return null.
        /// </summary>
        public CompanyDataTable Company { get { return (CompanyDataTable)Tables["Company"]; } }
        public PeriodDataTable Period { get { return (PeriodDataTable)Tables["Period"]; } }

        public partial class CompanyDataTable : TypedTable<CompanyRow>
        {
            public CompanyDataTable() : base("Company")
            {
                // The auto-increment uses the DataColumn defaults (seed 0, step 1), so the first
                // company row gets 0 and the next gets 1. The column is not declared unique or a
                // primary key here, so a duplicate value set by hand is not rejected.
                DataColumn cCompany_Id = Columns.Add("Company_Id", typeof(int)); cCompany_Id.AutoIncrement = true;
                // CodigoEmpresa and Codigo are separate string columns, and setting one leaves the
                // other unchanged.
                Columns.Add("CodigoEmpresa", typeof(string));
                Columns.Add("Codigo", typeof(string));
                // Each code column (CMPA_CDGO, ORGN_CDGO) is paired with a name column (CMPA_NMBR,
                // ORGN_NMBR).
                Columns.Add("CMPA_CDGO", typeof(string));
                Columns.Add("CMPA_NMBR", typeof(string));
                Columns.Add("ORGN_CDGO", typeof(string));
                Columns.Add("ORGN_NMBR", typeof(string));
            }
            public DataColumn Company_IdColumn { get { return Columns["Company_Id"]; } }
            public DataColumn CodigoEmpresaColumn { get { return Columns["CodigoEmpresa"]; } }
            public DataColumn CodigoColumn { get { return Columns["Codigo"]; } }
            public DataColumn CMPA_CDGOColumn { get { return Columns["CMPA_CDGO"]; } }
            public DataColumn CMPA_NMBRColumn { get { return Columns["CMPA_NMBR"]; } }
            public DataColumn ORGN_CDGOColumn { get { return Columns["ORGN_CDGO"]; } }
            public DataColumn ORGN_NMBRColumn { get { return Columns["ORGN_NMBR"]; } }
            /// <summary>
            /// The row returned here is detached and gets no place in Rows until it is passed to
            /// AddCompanyRow.
            /// </summary>
            public CompanyRow NewCompanyRow() { return (CompanyRow)NewRow(); }
            /// <summary>
            /// Rows.Add throws if the row is already in this table or belongs to another one.
            /// </summary>
            public void AddCompanyRow(CompanyRow row) { Rows.Add(row); }
            /// <summary>
            /// DataTable.NewRow creates rows through this override, so every row in this table is a
            /// CompanyRow and the cast in NewCompanyRow holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CompanyRow(builder); }
            protected override Type GetRowType() { return typeof(CompanyRow); }
        }

        public partial class CompanyRow : DataRow
        {
            internal CompanyRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Unboxing DBNull to int throws InvalidCastException. Check IsCompany_IdNull first if
            /// the value may have been cleared.
            /// </summary>
            public int Company_Id { get { return (int)this["Company_Id"]; } set { this["Company_Id"] = value; } }
            public bool IsCompany_IdNull() { return IsNull("Company_Id"); }
            public void SetCompany_IdNull() { this["Company_Id"] = DBNull.Value; }
            /// <summary>
            /// Each string getter casts the stored value, so reading a DBNull field throws. Each
            /// column here has an IsXNull helper to test first.
            /// </summary>
            public string CodigoEmpresa { get { return (string)this["CodigoEmpresa"]; } set { this["CodigoEmpresa"] = value; } }
            public bool IsCodigoEmpresaNull() { return IsNull("CodigoEmpresa"); }
            public void SetCodigoEmpresaNull() { this["CodigoEmpresa"] = DBNull.Value; }
            public string Codigo { get { return (string)this["Codigo"]; } set { this["Codigo"] = value; } }
            public bool IsCodigoNull() { return IsNull("Codigo"); }
            public void SetCodigoNull() { this["Codigo"] = DBNull.Value; }
            public string CMPA_CDGO { get { return (string)this["CMPA_CDGO"]; } set { this["CMPA_CDGO"] = value; } }
            public bool IsCMPA_CDGONull() { return IsNull("CMPA_CDGO"); }
            public void SetCMPA_CDGONull() { this["CMPA_CDGO"] = DBNull.Value; }
            public string CMPA_NMBR { get { return (string)this["CMPA_NMBR"]; } set { this["CMPA_NMBR"] = value; } }
            public bool IsCMPA_NMBRNull() { return IsNull("CMPA_NMBR"); }
            public void SetCMPA_NMBRNull() { this["CMPA_NMBR"] = DBNull.Value; }
            public string ORGN_CDGO { get { return (string)this["ORGN_CDGO"]; } set { this["ORGN_CDGO"] = value; } }
            public bool IsORGN_CDGONull() { return IsNull("ORGN_CDGO"); }
            public void SetORGN_CDGONull() { this["ORGN_CDGO"] = DBNull.Value; }
            public string ORGN_NMBR { get { return (string)this["ORGN_NMBR"]; } set { this["ORGN_NMBR"] = value; } }
            public bool IsORGN_NMBRNull() { return IsNull("ORGN_NMBR"); }
            public void SetORGN_NMBRNull() { this["ORGN_NMBR"] = DBNull.Value; }
        }

        public partial class PeriodDataTable : TypedTable<PeriodRow>
        {
            /// <summary>
            /// Company_Id here is a plain int column with no auto-increment. A period matches its
            /// company only by an equal Company_Id or CodigoEmpresa value, because no relation
            /// enforces the link.
            /// </summary>
            public PeriodDataTable() : base("Period")
            {
                Columns.Add("Company_Id", typeof(int));
                Columns.Add("CodigoEmpresa", typeof(string));
                // The year is stored as text, so sorting a DataView on Anyo compares strings.
                Columns.Add("Anyo", typeof(string));
                Columns.Add("CodigoPlanEntidad", typeof(string));
                Columns.Add("PRDO_DSCR", typeof(string));
                Columns.Add("ANPR_CDGO", typeof(string));
                Columns.Add("CMPA_CDGO", typeof(string));
                Columns.Add("ORGN_CDGO", typeof(string));
            }
            public DataColumn Company_IdColumn { get { return Columns["Company_Id"]; } }
            public DataColumn CodigoEmpresaColumn { get { return Columns["CodigoEmpresa"]; } }
            public DataColumn AnyoColumn { get { return Columns["Anyo"]; } }
            public DataColumn CodigoPlanEntidadColumn { get { return Columns["CodigoPlanEntidad"]; } }
            public DataColumn PRDO_DSCRColumn { get { return Columns["PRDO_DSCR"]; } }
            public DataColumn ANPR_CDGOColumn { get { return Columns["ANPR_CDGO"]; } }
            public DataColumn CMPA_CDGOColumn { get { return Columns["CMPA_CDGO"]; } }
            public DataColumn ORGN_CDGOColumn { get { return Columns["ORGN_CDGO"]; } }
            /// <summary>
            /// Like NewCompanyRow, this returns a detached row that must be passed to AddPeriodRow.
            /// </summary>
            public PeriodRow NewPeriodRow() { return (PeriodRow)NewRow(); }
            public void AddPeriodRow(PeriodRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PeriodRow(builder); }
            protected override Type GetRowType() { return typeof(PeriodRow); }
        }

        public partial class PeriodRow : DataRow
        {
            internal PeriodRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A new PeriodRow has DBNull in Company_Id until it is set, so reading it first
            /// throws.
            /// </summary>
            public int Company_Id { get { return (int)this["Company_Id"]; } set { this["Company_Id"] = value; } }
            public bool IsCompany_IdNull() { return IsNull("Company_Id"); }
            public void SetCompany_IdNull() { this["Company_Id"] = DBNull.Value; }
            public string CodigoEmpresa { get { return (string)this["CodigoEmpresa"]; } set { this["CodigoEmpresa"] = value; } }
            public bool IsCodigoEmpresaNull() { return IsNull("CodigoEmpresa"); }
            public void SetCodigoEmpresaNull() { this["CodigoEmpresa"] = DBNull.Value; }
            public string Anyo { get { return (string)this["Anyo"]; } set { this["Anyo"] = value; } }
            public bool IsAnyoNull() { return IsNull("Anyo"); }
            public void SetAnyoNull() { this["Anyo"] = DBNull.Value; }
            public string CodigoPlanEntidad { get { return (string)this["CodigoPlanEntidad"]; } set { this["CodigoPlanEntidad"] = value; } }
            public bool IsCodigoPlanEntidadNull() { return IsNull("CodigoPlanEntidad"); }
            public void SetCodigoPlanEntidadNull() { this["CodigoPlanEntidad"] = DBNull.Value; }
            public string PRDO_DSCR { get { return (string)this["PRDO_DSCR"]; } set { this["PRDO_DSCR"] = value; } }
            public bool IsPRDO_DSCRNull() { return IsNull("PRDO_DSCR"); }
            public void SetPRDO_DSCRNull() { this["PRDO_DSCR"] = DBNull.Value; }
            public string ANPR_CDGO { get { return (string)this["ANPR_CDGO"]; } set { this["ANPR_CDGO"] = value; } }
            public bool IsANPR_CDGONull() { return IsNull("ANPR_CDGO"); }
            public void SetANPR_CDGONull() { this["ANPR_CDGO"] = DBNull.Value; }
            public string CMPA_CDGO { get { return (string)this["CMPA_CDGO"]; } set { this["CMPA_CDGO"] = value; } }
            public bool IsCMPA_CDGONull() { return IsNull("CMPA_CDGO"); }
            public void SetCMPA_CDGONull() { this["CMPA_CDGO"] = DBNull.Value; }
            public string ORGN_CDGO { get { return (string)this["ORGN_CDGO"]; } set { this["ORGN_CDGO"] = value; } }
            public bool IsORGN_CDGONull() { return IsNull("ORGN_CDGO"); }
            public void SetORGN_CDGONull() { this["ORGN_CDGO"] = DBNull.Value; }
        }
    }
}
