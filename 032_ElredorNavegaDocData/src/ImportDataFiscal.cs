/*
 * Gathers fiscal data imported from a fiscal program into six typed tables, each reachable through
 * a property of the dataset. Every table except SoftwareFiscal has a Company_Id column, and
 * Empresa, Tercero, DatosCompras and DatosVentas also have NIF. No DataRelation, key or unique
 * constraint is declared, so Rows.Add accepts duplicates and matching rows across tables is up to
 * the caller. Each table works the same way: New...Row returns a detached typed row, the caller
 * fills it, and Add...Row attaches it. Typed getters cast the stored value directly, so a field
 * still holding DBNull throws when it is read.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;
    using System.Data;
    /// <summary>
    /// Fiscal data read from a fiscal program for import: software, companies, activities, third parties and their purchase/sale data.
    /// </summary>
    public class ImportDataFiscal : DataSet
    {
        /// <summary>
        /// The order of these Add calls sets each table's position in Tables. The typed properties
        /// below look tables up by name, so they do not depend on that order.
        /// </summary>
        public ImportDataFiscal()
        {
            DataSetName = "ImportDataFiscal";
            Tables.Add(new SoftwareFiscalDataTable());
            Tables.Add(new EmpresaDataTable());
            Tables.Add(new EjercicioActividadDataTable());
            Tables.Add(new TerceroDataTable());
            Tables.Add(new DatosComprasDataTable());
            Tables.Add(new DatosVentasDataTable());
        }

        /// <summary>
        /// Looks the table up by the name set in its constructor. If the two names ever differed,
        /// Tables[...] would return null, and this property would return null rather than throw.
        /// </summary>
        public SoftwareFiscalDataTable SoftwareFiscal { get { return (SoftwareFiscalDataTable)Tables["SoftwareFiscal"]; } }

        public EmpresaDataTable Empresa { get { return (EmpresaDataTable)Tables["Empresa"]; } }

        public EjercicioActividadDataTable EjercicioActividad { get { return (EjercicioActividadDataTable)Tables["EjercicioActividad"]; } }

        public TerceroDataTable Tercero { get { return (TerceroDataTable)Tables["Tercero"]; } }

        public DatosComprasDataTable DatosCompras { get { return (DatosComprasDataTable)Tables["DatosCompras"]; } }

        public DatosVentasDataTable DatosVentas { get { return (DatosVentasDataTable)Tables["DatosVentas"]; } }

        /// <summary>
        /// Holds a single GUIDSoftware column. Nothing limits the table to one row, and on an empty
        /// table this[0] throws IndexOutOfRangeException.
        /// </summary>
        public class SoftwareFiscalDataTable : TypedTableBase<SoftwareFiscalRow>
        {
            public SoftwareFiscalDataTable()
            {
                TableName = "SoftwareFiscal";
                Columns.Add("GUIDSoftware", typeof(string));
            }

            public SoftwareFiscalRow this[int index] { get { return (SoftwareFiscalRow)Rows[index]; } }

            public SoftwareFiscalRow NewSoftwareFiscalRow() { return (SoftwareFiscalRow)NewRow(); }

            public void AddSoftwareFiscalRow(SoftwareFiscalRow row) { Rows.Add(row); }

            /// <summary>
            /// As in every table here, CreateInstance and NewRowFromBuilder make cloned tables and
            /// created rows the typed classes, so the casts in this[int] and NewSoftwareFiscalRow
            /// hold.
            /// </summary>
            protected override DataTable CreateInstance() { return new SoftwareFiscalDataTable(); }

            protected override Type GetRowType() { return typeof(SoftwareFiscalRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SoftwareFiscalRow(builder); }
        }

        public class SoftwareFiscalRow : DataRow
        {
            internal SoftwareFiscalRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// GUIDSoftware has no null helpers. Reading it while it is unset throws
            /// InvalidCastException.
            /// </summary>
            public string GUIDSoftware { get { return (string)this["GUIDSoftware"]; } set { this["GUIDSoftware"] = value; } }
        }

        public class EmpresaDataTable : TypedTableBase<EmpresaRow>
        {
            /// <summary>
            /// Only Codigo has null helpers on EmpresaRow. Every other column is read by a plain
            /// cast, so it must be set before it is read.
            /// </summary>
            public EmpresaDataTable()
            {
                TableName = "Empresa";
                Columns.Add("Id", typeof(int));
                Columns.Add("IdInSWG", typeof(string));
                Columns.Add("GuidEmpresa", typeof(string));
                Columns.Add("Guid_InstanceSWG", typeof(string));
                Columns.Add("NIF", typeof(string));
                Columns.Add("Codigo", typeof(string));
                Columns.Add("Nombre", typeof(string));
                Columns.Add("Company_Id", typeof(int));
                Columns.Add("PATHINSWG", typeof(string));
            }

            /// <summary>
            /// Exposes the DataColumn itself, for code that needs the column object, such as a
            /// DataView sort or a relation, without repeating the name string.
            /// </summary>
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }

            public DataColumn Company_IdColumn { get { return Columns["Company_Id"]; } }

            public EmpresaRow this[int index] { get { return (EmpresaRow)Rows[index]; } }

            public EmpresaRow NewEmpresaRow() { return (EmpresaRow)NewRow(); }

            /// <summary>
            /// Rows.Add raises the table's row-changed events. With no constraints declared, it
            /// accepts any values, including a NIF or Company_Id that is already present.
            /// </summary>
            public void AddEmpresaRow(EmpresaRow row) { Rows.Add(row); }

            protected override DataTable CreateInstance() { return new EmpresaDataTable(); }

            protected override Type GetRowType() { return typeof(EmpresaRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EmpresaRow(builder); }
        }

        /// <summary>
        /// Typed view of one company row. Reading Id, Company_Id or any string field that holds
        /// DBNull throws InvalidCastException.
        /// </summary>
        public class EmpresaRow : DataRow
        {
            internal EmpresaRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }

            public string IdInSWG { get { return (string)this["IdInSWG"]; } set { this["IdInSWG"] = value; } }

            public string GuidEmpresa { get { return (string)this["GuidEmpresa"]; } set { this["GuidEmpresa"] = value; } }

            public string Guid_InstanceSWG { get { return (string)this["Guid_InstanceSWG"]; } set { this["Guid_InstanceSWG"] = value; } }

            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }

            /// <summary>
            /// SetCodigoNull writes DBNull.Value. After that the getter throws until a string is
            /// assigned again.
            /// </summary>
            public string Codigo { get { return (string)this["Codigo"]; } set { this["Codigo"] = value; } }
            public bool IsCodigoNull() { return IsNull("Codigo"); }
            public void SetCodigoNull() { this["Codigo"] = DBNull.Value; }

            public int Company_Id { get { return (int)this["Company_Id"]; } set { this["Company_Id"] = value; } }

            public string PATHINSWG { get { return (string)this["PATHINSWG"]; } set { this["PATHINSWG"] = value; } }
        }

        /// <summary>
        /// Activity rows per company. Anyo is stored as a string, while CodActividad and the type,
        /// branch and regime fields are int, so comparing years numerically needs parsing.
        /// </summary>
        public class EjercicioActividadDataTable : TypedTableBase<EjercicioActividadRow>
        {
            public EjercicioActividadDataTable()
            {
                TableName = "EjercicioActividad";
                Columns.Add("Id", typeof(int));
                Columns.Add("GuidPeriod", typeof(string));
                Columns.Add("GuidEmpresa", typeof(string));
                Columns.Add("Anyo", typeof(string));
                Columns.Add("CodActividad", typeof(int));
                Columns.Add("Company_Id", typeof(int));
                Columns.Add("TipoActividad", typeof(int));
                Columns.Add("RamoActividad", typeof(int));
                Columns.Add("RegimenIRPF", typeof(int));
                Columns.Add("RegimenIVA", typeof(int));
                Columns.Add("DescripcionActividad", typeof(string));
            }

            /// <summary>
            /// Only Company_Id is exposed as a column object here. GuidEmpresa, which Empresa also
            /// has, is reached by name.
            /// </summary>
            public DataColumn Company_IdColumn { get { return Columns["Company_Id"]; } }

            public EjercicioActividadRow this[int index] { get { return (EjercicioActividadRow)Rows[index]; } }

            public EjercicioActividadRow NewEjercicioActividadRow() { return (EjercicioActividadRow)NewRow(); }

            public void AddEjercicioActividadRow(EjercicioActividadRow row) { Rows.Add(row); }

            protected override DataTable CreateInstance() { return new EjercicioActividadDataTable(); }

            protected override Type GetRowType() { return typeof(EjercicioActividadRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EjercicioActividadRow(builder); }
        }

        /// <summary>
        /// No column of this row has null helpers, so every getter throws InvalidCastException on
        /// DBNull and each field must be set before it is read.
        /// </summary>
        public class EjercicioActividadRow : DataRow
        {
            internal EjercicioActividadRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }

            public string GuidPeriod { get { return (string)this["GuidPeriod"]; } set { this["GuidPeriod"] = value; } }

            public string GuidEmpresa { get { return (string)this["GuidEmpresa"]; } set { this["GuidEmpresa"] = value; } }

            public string Anyo { get { return (string)this["Anyo"]; } set { this["Anyo"] = value; } }

            public int CodActividad { get { return (int)this["CodActividad"]; } set { this["CodActividad"] = value; } }

            public int Company_Id { get { return (int)this["Company_Id"]; } set { this["Company_Id"] = value; } }

            public int TipoActividad { get { return (int)this["TipoActividad"]; } set { this["TipoActividad"] = value; } }

            public int RamoActividad { get { return (int)this["RamoActividad"]; } set { this["RamoActividad"] = value; } }

            public int RegimenIRPF { get { return (int)this["RegimenIRPF"]; } set { this["RegimenIRPF"] = value; } }

            public int RegimenIVA { get { return (int)this["RegimenIVA"]; } set { this["RegimenIVA"] = value; } }

            public string DescripcionActividad { get { return (string)this["DescripcionActividad"]; } set { this["DescripcionActividad"] = value; } }
        }

        /// <summary>
        /// Third-party rows. ESCLIENTE, ESPROVEEDOR and ESTITULAR are independent bool columns, so
        /// one row can have several of them set at once.
        /// </summary>
        public class TerceroDataTable : TypedTableBase<TerceroRow>
        {
            public TerceroDataTable()
            {
                TableName = "Tercero";
                Columns.Add("IDTERCERO", typeof(int));
                Columns.Add("GUIDTERCERO", typeof(string));
                Columns.Add("NIF", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("CODPOSTAL", typeof(string));
                Columns.Add("POBLACION", typeof(string));
                Columns.Add("TELEFONO_1", typeof(string));
                Columns.Add("ESCLIENTE", typeof(bool));
                Columns.Add("ESPROVEEDOR", typeof(bool));
                Columns.Add("ESTITULAR", typeof(bool));
                Columns.Add("USARECARGOEQUIVALENCIA", typeof(bool));
                Columns.Add("Company_Id", typeof(int));
            }

            public DataColumn NIFColumn { get { return Columns["NIF"]; } }

            public DataColumn Company_IdColumn { get { return Columns["Company_Id"]; } }

            public TerceroRow this[int index] { get { return (TerceroRow)Rows[index]; } }

            public TerceroRow NewTerceroRow() { return (TerceroRow)NewRow(); }

            public void AddTerceroRow(TerceroRow row) { Rows.Add(row); }

            protected override DataTable CreateInstance() { return new TerceroDataTable(); }

            protected override Type GetRowType() { return typeof(TerceroRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TerceroRow(builder); }
        }

        public class TerceroRow : DataRow
        {
            internal TerceroRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// IDTERCERO is an int and GUIDTERCERO a string. Like every field of this row, both
            /// throw on read if left as DBNull.
            /// </summary>
            public int IDTERCERO { get { return (int)this["IDTERCERO"]; } set { this["IDTERCERO"] = value; } }

            public string GUIDTERCERO { get { return (string)this["GUIDTERCERO"]; } set { this["GUIDTERCERO"] = value; } }

            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }

            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }

            public string CODPOSTAL { get { return (string)this["CODPOSTAL"]; } set { this["CODPOSTAL"] = value; } }

            public string POBLACION { get { return (string)this["POBLACION"]; } set { this["POBLACION"] = value; } }

            public string TELEFONO_1 { get { return (string)this["TELEFONO_1"]; } set { this["TELEFONO_1"] = value; } }

            /// <summary>
            /// The bool getters throw rather than return false when the field is DBNull. Each flag
            /// of a row built with NewTerceroRow must be assigned before it is read.
            /// </summary>
            public bool ESCLIENTE { get { return (bool)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }

            public bool ESPROVEEDOR { get { return (bool)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }

            public bool ESTITULAR { get { return (bool)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }

            public bool USARECARGOEQUIVALENCIA { get { return (bool)this["USARECARGOEQUIVALENCIA"]; } set { this["USARECARGOEQUIVALENCIA"] = value; } }

            public int Company_Id { get { return (int)this["Company_Id"]; } set { this["Company_Id"] = value; } }
        }

        /// <summary>
        /// Each row pairs a NIF and a Company_Id with a TipoGasto and an OrigenGasto. Nothing stops
        /// two rows with the same pair, so a lookup by that pair can find more than one.
        /// </summary>
        public class DatosComprasDataTable : TypedTableBase<DatosComprasRow>
        {
            public DatosComprasDataTable()
            {
                TableName = "DatosCompras";
                Columns.Add("NIF", typeof(string));
                Columns.Add("Company_Id", typeof(int));
                // TipoGasto and OrigenGasto are int here, as in ECAInvoiceValues, while
                // AlritraInvoiceValues stores TIPOGASTO as a string.
                Columns.Add("TipoGasto", typeof(int));
                Columns.Add("OrigenGasto", typeof(int));
            }

            public DataColumn NIFColumn { get { return Columns["NIF"]; } }

            public DataColumn Company_IdColumn { get { return Columns["Company_Id"]; } }

            public DatosComprasRow this[int index] { get { return (DatosComprasRow)Rows[index]; } }

            public DatosComprasRow NewDatosComprasRow() { return (DatosComprasRow)NewRow(); }

            public void AddDatosComprasRow(DatosComprasRow row) { Rows.Add(row); }

            protected override DataTable CreateInstance() { return new DatosComprasDataTable(); }

            protected override Type GetRowType() { return typeof(DatosComprasRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DatosComprasRow(builder); }
        }

        public class DatosComprasRow : DataRow
        {
            internal DatosComprasRow(DataRowBuilder builder) : base(builder) { }

            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }

            public int Company_Id { get { return (int)this["Company_Id"]; } set { this["Company_Id"] = value; } }

            /// <summary>
            /// TipoGasto can be cleared with SetTipoGastoNull. OrigenGasto has only
            /// IsOrigenGastoNull, so clearing it means assigning DBNull.Value through the indexer.
            /// </summary>
            public int TipoGasto { get { return (int)this["TipoGasto"]; } set { this["TipoGasto"] = value; } }
            public bool IsTipoGastoNull() { return IsNull("TipoGasto"); }
            public void SetTipoGastoNull() { this["TipoGasto"] = DBNull.Value; }

            public int OrigenGasto { get { return (int)this["OrigenGasto"]; } set { this["OrigenGasto"] = value; } }
            public bool IsOrigenGastoNull() { return IsNull("OrigenGasto"); }
        }

        /// <summary>
        /// Mirrors DatosCompras for sales. TipoIngreso and OperacionEspecifica are int, the same
        /// types as TIPOINGRESO and OPERACIONESPECIFICA in ECAInvoiceValues.
        /// </summary>
        public class DatosVentasDataTable : TypedTableBase<DatosVentasRow>
        {
            public DatosVentasDataTable()
            {
                TableName = "DatosVentas";
                Columns.Add("NIF", typeof(string));
                Columns.Add("Company_Id", typeof(int));
                Columns.Add("TipoIngreso", typeof(int));
                Columns.Add("OperacionEspecifica", typeof(int));
            }

            public DataColumn NIFColumn { get { return Columns["NIF"]; } }

            public DataColumn Company_IdColumn { get { return Columns["Company_Id"]; } }

            public DatosVentasRow this[int index] { get { return (DatosVentasRow)Rows[index]; } }

            public DatosVentasRow NewDatosVentasRow() { return (DatosVentasRow)NewRow(); }

            public void AddDatosVentasRow(DatosVentasRow row) { Rows.Add(row); }

            protected override DataTable CreateInstance() { return new DatosVentasDataTable(); }

            protected override Type GetRowType() { return typeof(DatosVentasRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DatosVentasRow(builder); }
        }

        public class DatosVentasRow : DataRow
        {
            internal DatosVentasRow(DataRowBuilder builder) : base(builder) { }

            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }

            public int Company_Id { get { return (int)this["Company_Id"]; } set { this["Company_Id"] = value; } }

            /// <summary>
            /// Follows the same null pattern as DatosComprasRow: TipoIngreso has both helpers,
            /// while OperacionEspecifica has only the test and is cleared through the indexer.
            /// </summary>
            public int TipoIngreso { get { return (int)this["TipoIngreso"]; } set { this["TipoIngreso"] = value; } }
            public bool IsTipoIngresoNull() { return IsNull("TipoIngreso"); }
            public void SetTipoIngresoNull() { this["TipoIngreso"] = DBNull.Value; }

            public int OperacionEspecifica { get { return (int)this["OperacionEspecifica"]; } set { this["OperacionEspecifica"] = value; } }
            public bool IsOperacionEspecificaNull() { return IsNull("OperacionEspecifica"); }
        }
    }
}
