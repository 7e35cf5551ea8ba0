// Typed DataSet InvoiceContextData: accounting context of a period (accounts, entities, their links and tax accounts).
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;

namespace Elredor.ContamaticaUtils.Data
{
    public partial class InvoiceContextData : DataSet
    {
        public InvoiceContextData()
        {
            DataSetName = "InvoiceContextData";
            Tables.Add(new SUBCTADataTable());
            Tables.Add(new ENTIDADDataTable());
            Tables.Add(new SUBCTA_ENTIDADDataTable());
            Tables.Add(new SUBCTA_SUBCTADataTable());
            Tables.Add(new SUBCTAIMPUESTODataTable());
            Tables.Add(new CUENTARECIBIDADataTable());
            Tables.Add(new LstArchivosDataTable());
            Tables.Add(new OpAccionTipicaContaDataTable());
        }

        public SUBCTADataTable SUBCTA { get { return (SUBCTADataTable)Tables["SUBCTA"]; } }
        public ENTIDADDataTable ENTIDAD { get { return (ENTIDADDataTable)Tables["ENTIDAD"]; } }
        public SUBCTA_ENTIDADDataTable SUBCTA_ENTIDAD { get { return (SUBCTA_ENTIDADDataTable)Tables["SUBCTA_ENTIDAD"]; } }
        public SUBCTA_SUBCTADataTable SUBCTA_SUBCTA { get { return (SUBCTA_SUBCTADataTable)Tables["SUBCTA_SUBCTA"]; } }
        public SUBCTAIMPUESTODataTable SUBCTAIMPUESTO { get { return (SUBCTAIMPUESTODataTable)Tables["SUBCTAIMPUESTO"]; } }
        public CUENTARECIBIDADataTable CUENTARECIBIDA { get { return (CUENTARECIBIDADataTable)Tables["CUENTARECIBIDA"]; } }
        public LstArchivosDataTable LstArchivos { get { return (LstArchivosDataTable)Tables["LstArchivos"]; } }
        public OpAccionTipicaContaDataTable OpAccionTipicaConta { get { return (OpAccionTipicaContaDataTable)Tables["OpAccionTipicaConta"]; } }

        public const string FISCALCUENTA_FIELD_ID_CUENTA = "ID_CUENTA";
        public const string FISCALCUENTA_FIELD_TERCERO_CTAORIGEN = "TERCERO_CTAORIGEN";
        public const string FISCALCUENTA_FIELD_CODIGO_PATRONCIPAL = "CODIGO_PATRONCIPAL";
        public const string FISCALCUENTA_FIELD_ESTADO = "ESTADO";
        public const string FISCALCUENTA_FIELD_PORCENT_AMORTIZACION = "PORCENT_AMORTIZACION";
        public const string DATATABLE_PK = "ID";

        public partial class SUBCTADataTable : TypedTable<SUBCTARow>
        {
            public SUBCTADataTable() : base("SUBCTA")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("CODIGOSUBCUENTA", typeof(string));
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("DESCRIPCION", typeof(string));
                Columns.Add("NIF", typeof(string));
                Columns.Add("TIPO_EPIGRAFE", typeof(int));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
                Columns.Add("IDESTADOREGISTRO", typeof(int));
                Columns.Add("IDEJERCICIO", typeof(string));
            }

            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            public DataColumn CODIGOSUBCUENTAColumn { get { return Columns["CODIGOSUBCUENTA"]; } }
            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            public DataColumn DESCRIPCIONColumn { get { return Columns["DESCRIPCION"]; } }
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn TIPO_EPIGRAFEColumn { get { return Columns["TIPO_EPIGRAFE"]; } }
            public DataColumn INCLUIRSUGERENCIAColumn { get { return Columns["INCLUIRSUGERENCIA"]; } }
            public DataColumn IDESTADOREGISTROColumn { get { return Columns["IDESTADOREGISTRO"]; } }
            public DataColumn IDEJERCICIOColumn { get { return Columns["IDEJERCICIO"]; } }
            public SUBCTARow NewSUBCTARow() { return (SUBCTARow)NewRow(); }
            public void AddSUBCTARow(SUBCTARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTARow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTARow); }
        }

        public partial class SUBCTARow : DataRow
        {
            internal SUBCTARow(DataRowBuilder builder) : base(builder) { }
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public string CODIGOSUBCUENTA { get { return (string)this["CODIGOSUBCUENTA"]; } set { this["CODIGOSUBCUENTA"] = value; } }
            public bool IsCODIGOSUBCUENTANull() { return IsNull("CODIGOSUBCUENTA"); }
            public void SetCODIGOSUBCUENTANull() { this["CODIGOSUBCUENTA"] = DBNull.Value; }
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public string DESCRIPCION { get { return (string)this["DESCRIPCION"]; } set { this["DESCRIPCION"] = value; } }
            public bool IsDESCRIPCIONNull() { return IsNull("DESCRIPCION"); }
            public void SetDESCRIPCIONNull() { this["DESCRIPCION"] = DBNull.Value; }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public int TIPO_EPIGRAFE { get { return (int)this["TIPO_EPIGRAFE"]; } set { this["TIPO_EPIGRAFE"] = value; } }
            public bool IsTIPO_EPIGRAFENull() { return IsNull("TIPO_EPIGRAFE"); }
            public void SetTIPO_EPIGRAFENull() { this["TIPO_EPIGRAFE"] = DBNull.Value; }
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
            public bool IsINCLUIRSUGERENCIANull() { return IsNull("INCLUIRSUGERENCIA"); }
            public void SetINCLUIRSUGERENCIANull() { this["INCLUIRSUGERENCIA"] = DBNull.Value; }
            public int IDESTADOREGISTRO { get { return (int)this["IDESTADOREGISTRO"]; } set { this["IDESTADOREGISTRO"] = value; } }
            public bool IsIDESTADOREGISTRONull() { return IsNull("IDESTADOREGISTRO"); }
            public void SetIDESTADOREGISTRONull() { this["IDESTADOREGISTRO"] = DBNull.Value; }
            public string IDEJERCICIO { get { return (string)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            public void SetIDEJERCICIONull() { this["IDEJERCICIO"] = DBNull.Value; }
        }

        public partial class ENTIDADDataTable : TypedTable<ENTIDADRow>
        {
            public ENTIDADDataTable() : base("ENTIDAD")
            {
                Columns.Add("NIF", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("ESTITULAR", typeof(int));
                Columns.Add("ESCLIENTE", typeof(string));
                Columns.Add("ESPROVEEDOR", typeof(string));
                Columns.Add("IDESTADOREGISTRO", typeof(int));
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("ID", typeof(int));
                foreach (string column in new string[] { "DIRECCION", "POBLACION", "PROVINCIA", "CODPOSTAL", "PAIS", "TELEFONO1", "EMAIL", "WEB", "FAX" })
                    Columns.Add(column, typeof(string));
            }

            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn NOMBREColumn { get { return Columns["NOMBRE"]; } }
            public DataColumn ESTITULARColumn { get { return Columns["ESTITULAR"]; } }
            public DataColumn ESCLIENTEColumn { get { return Columns["ESCLIENTE"]; } }
            public DataColumn ESPROVEEDORColumn { get { return Columns["ESPROVEEDOR"]; } }
            public DataColumn IDESTADOREGISTROColumn { get { return Columns["IDESTADOREGISTRO"]; } }
            public DataColumn IDEJERCICIOColumn { get { return Columns["IDEJERCICIO"]; } }
            public ENTIDADRow NewENTIDADRow() { return (ENTIDADRow)NewRow(); }
            public void AddENTIDADRow(ENTIDADRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ENTIDADRow(builder); }
            protected override Type GetRowType() { return typeof(ENTIDADRow); }
        }

        public partial class ENTIDADRow : DataRow
        {
            internal ENTIDADRow(DataRowBuilder builder) : base(builder) { }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }
            public bool IsNOMBRENull() { return IsNull("NOMBRE"); }
            public void SetNOMBRENull() { this["NOMBRE"] = DBNull.Value; }
            public int ESTITULAR { get { return (int)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }
            public bool IsESTITULARNull() { return IsNull("ESTITULAR"); }
            public void SetESTITULARNull() { this["ESTITULAR"] = DBNull.Value; }
            public string ESCLIENTE { get { return (string)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }
            public bool IsESCLIENTENull() { return IsNull("ESCLIENTE"); }
            public void SetESCLIENTENull() { this["ESCLIENTE"] = DBNull.Value; }
            public string ESPROVEEDOR { get { return (string)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }
            public bool IsESPROVEEDORNull() { return IsNull("ESPROVEEDOR"); }
            public void SetESPROVEEDORNull() { this["ESPROVEEDOR"] = DBNull.Value; }
            public int IDESTADOREGISTRO { get { return (int)this["IDESTADOREGISTRO"]; } set { this["IDESTADOREGISTRO"] = value; } }
            public bool IsIDESTADOREGISTRONull() { return IsNull("IDESTADOREGISTRO"); }
            public void SetIDESTADOREGISTRONull() { this["IDESTADOREGISTRO"] = DBNull.Value; }
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            public void SetIDEJERCICIONull() { this["IDEJERCICIO"] = DBNull.Value; }
        }

        public partial class SUBCTA_ENTIDADDataTable : TypedTable<SUBCTA_ENTIDADRow>
        {
            public SUBCTA_ENTIDADDataTable() : base("SUBCTA_ENTIDAD")
            {
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("CODIGOENTIDAD", typeof(string));
                Columns.Add("CODIGOSUBCTA", typeof(string));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
                Columns.Add("NIF", typeof(string));
                Columns.Add("CUENTA", typeof(string));
            }

            public DataColumn IDEJERCICIOColumn { get { return Columns["IDEJERCICIO"]; } }
            public DataColumn CODIGOENTIDADColumn { get { return Columns["CODIGOENTIDAD"]; } }
            public DataColumn CODIGOSUBCTAColumn { get { return Columns["CODIGOSUBCTA"]; } }
            public DataColumn INCLUIRSUGERENCIAColumn { get { return Columns["INCLUIRSUGERENCIA"]; } }
            public SUBCTA_ENTIDADRow NewSUBCTA_ENTIDADRow() { return (SUBCTA_ENTIDADRow)NewRow(); }
            public void AddSUBCTA_ENTIDADRow(SUBCTA_ENTIDADRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTA_ENTIDADRow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTA_ENTIDADRow); }
        }

        public partial class SUBCTA_ENTIDADRow : DataRow
        {
            internal SUBCTA_ENTIDADRow(DataRowBuilder builder) : base(builder) { }
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            public void SetIDEJERCICIONull() { this["IDEJERCICIO"] = DBNull.Value; }
            public string CODIGOENTIDAD { get { return (string)this["CODIGOENTIDAD"]; } set { this["CODIGOENTIDAD"] = value; } }
            public bool IsCODIGOENTIDADNull() { return IsNull("CODIGOENTIDAD"); }
            public void SetCODIGOENTIDADNull() { this["CODIGOENTIDAD"] = DBNull.Value; }
            public string CODIGOSUBCTA { get { return (string)this["CODIGOSUBCTA"]; } set { this["CODIGOSUBCTA"] = value; } }
            public bool IsCODIGOSUBCTANull() { return IsNull("CODIGOSUBCTA"); }
            public void SetCODIGOSUBCTANull() { this["CODIGOSUBCTA"] = DBNull.Value; }
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
            public bool IsINCLUIRSUGERENCIANull() { return IsNull("INCLUIRSUGERENCIA"); }
            public void SetINCLUIRSUGERENCIANull() { this["INCLUIRSUGERENCIA"] = DBNull.Value; }
        }

        public partial class SUBCTA_SUBCTADataTable : TypedTable<SUBCTA_SUBCTARow>
        {
            public SUBCTA_SUBCTADataTable() : base("SUBCTA_SUBCTA")
            {
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("CODIGOSUBCTA_1", typeof(string));
                Columns.Add("CODIGOSUBCTA_2", typeof(string));
                Columns.Add("PORCENTAJEIMPUESTO", typeof(decimal));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
            }

            public DataColumn IDEJERCICIOColumn { get { return Columns["IDEJERCICIO"]; } }
            public DataColumn CODIGOSUBCTA_1Column { get { return Columns["CODIGOSUBCTA_1"]; } }
            public DataColumn CODIGOSUBCTA_2Column { get { return Columns["CODIGOSUBCTA_2"]; } }
            public DataColumn PORCENTAJEIMPUESTOColumn { get { return Columns["PORCENTAJEIMPUESTO"]; } }
            public DataColumn INCLUIRSUGERENCIAColumn { get { return Columns["INCLUIRSUGERENCIA"]; } }
            public SUBCTA_SUBCTARow NewSUBCTA_SUBCTARow() { return (SUBCTA_SUBCTARow)NewRow(); }
            public void AddSUBCTA_SUBCTARow(SUBCTA_SUBCTARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTA_SUBCTARow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTA_SUBCTARow); }
        }

        public partial class SUBCTA_SUBCTARow : DataRow
        {
            internal SUBCTA_SUBCTARow(DataRowBuilder builder) : base(builder) { }
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            public void SetIDEJERCICIONull() { this["IDEJERCICIO"] = DBNull.Value; }
            public string CODIGOSUBCTA_1 { get { return (string)this["CODIGOSUBCTA_1"]; } set { this["CODIGOSUBCTA_1"] = value; } }
            public bool IsCODIGOSUBCTA_1Null() { return IsNull("CODIGOSUBCTA_1"); }
            public void SetCODIGOSUBCTA_1Null() { this["CODIGOSUBCTA_1"] = DBNull.Value; }
            public string CODIGOSUBCTA_2 { get { return (string)this["CODIGOSUBCTA_2"]; } set { this["CODIGOSUBCTA_2"] = value; } }
            public bool IsCODIGOSUBCTA_2Null() { return IsNull("CODIGOSUBCTA_2"); }
            public void SetCODIGOSUBCTA_2Null() { this["CODIGOSUBCTA_2"] = DBNull.Value; }
            public decimal PORCENTAJEIMPUESTO { get { return (decimal)this["PORCENTAJEIMPUESTO"]; } set { this["PORCENTAJEIMPUESTO"] = value; } }
            public bool IsPORCENTAJEIMPUESTONull() { return IsNull("PORCENTAJEIMPUESTO"); }
            public void SetPORCENTAJEIMPUESTONull() { this["PORCENTAJEIMPUESTO"] = DBNull.Value; }
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
            public bool IsINCLUIRSUGERENCIANull() { return IsNull("INCLUIRSUGERENCIA"); }
            public void SetINCLUIRSUGERENCIANull() { this["INCLUIRSUGERENCIA"] = DBNull.Value; }
        }

        public partial class SUBCTAIMPUESTODataTable : TypedTable<SUBCTAIMPUESTORow>
        {
            public SUBCTAIMPUESTODataTable() : base("SUBCTAIMPUESTO")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("TIPOIMPOSITIVO", typeof(int));
                Columns.Add("PORCENTAJEIMPUESTO", typeof(decimal));
            }

            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            public DataColumn TIPOIMPOSITIVOColumn { get { return Columns["TIPOIMPOSITIVO"]; } }
            public DataColumn PORCENTAJEIMPUESTOColumn { get { return Columns["PORCENTAJEIMPUESTO"]; } }
            public SUBCTAIMPUESTORow NewSUBCTAIMPUESTORow() { return (SUBCTAIMPUESTORow)NewRow(); }
            public void AddSUBCTAIMPUESTORow(SUBCTAIMPUESTORow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SUBCTAIMPUESTORow(builder); }
            protected override Type GetRowType() { return typeof(SUBCTAIMPUESTORow); }
        }

        public partial class SUBCTAIMPUESTORow : DataRow
        {
            internal SUBCTAIMPUESTORow(DataRowBuilder builder) : base(builder) { }
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public int TIPOIMPOSITIVO { get { return (int)this["TIPOIMPOSITIVO"]; } set { this["TIPOIMPOSITIVO"] = value; } }
            public bool IsTIPOIMPOSITIVONull() { return IsNull("TIPOIMPOSITIVO"); }
            public void SetTIPOIMPOSITIVONull() { this["TIPOIMPOSITIVO"] = DBNull.Value; }
            public decimal PORCENTAJEIMPUESTO { get { return (decimal)this["PORCENTAJEIMPUESTO"]; } set { this["PORCENTAJEIMPUESTO"] = value; } }
            public bool IsPORCENTAJEIMPUESTONull() { return IsNull("PORCENTAJEIMPUESTO"); }
            public void SetPORCENTAJEIMPUESTONull() { this["PORCENTAJEIMPUESTO"] = DBNull.Value; }
        }

        public partial class CUENTARECIBIDADataTable : TypedTable<CUENTARECIBIDARow>
        {
            public CUENTARECIBIDADataTable() : base("CUENTARECIBIDA")
            {
                Columns.Add("CODIGO", typeof(string));
                Columns.Add("INCLUIRSUGERENCIA", typeof(string));
                Columns.Add("ORDENSUGERENCIA", typeof(int));
            }

            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            public DataColumn INCLUIRSUGERENCIAColumn { get { return Columns["INCLUIRSUGERENCIA"]; } }
            public DataColumn ORDENSUGERENCIAColumn { get { return Columns["ORDENSUGERENCIA"]; } }
            public CUENTARECIBIDARow NewCUENTARECIBIDARow() { return (CUENTARECIBIDARow)NewRow(); }
            public void AddCUENTARECIBIDARow(CUENTARECIBIDARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CUENTARECIBIDARow(builder); }
            protected override Type GetRowType() { return typeof(CUENTARECIBIDARow); }
        }

        public partial class CUENTARECIBIDARow : DataRow
        {
            internal CUENTARECIBIDARow(DataRowBuilder builder) : base(builder) { }
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public string INCLUIRSUGERENCIA { get { return (string)this["INCLUIRSUGERENCIA"]; } set { this["INCLUIRSUGERENCIA"] = value; } }
            public bool IsINCLUIRSUGERENCIANull() { return IsNull("INCLUIRSUGERENCIA"); }
            public void SetINCLUIRSUGERENCIANull() { this["INCLUIRSUGERENCIA"] = DBNull.Value; }
            public int ORDENSUGERENCIA { get { return (int)this["ORDENSUGERENCIA"]; } set { this["ORDENSUGERENCIA"] = value; } }
            public bool IsORDENSUGERENCIANull() { return IsNull("ORDENSUGERENCIA"); }
            public void SetORDENSUGERENCIANull() { this["ORDENSUGERENCIA"] = DBNull.Value; }
        }

        public partial class LstArchivosDataTable : TypedTable<LstArchivosRow>
        {
            public LstArchivosDataTable() : base("LstArchivos")
            {
                Columns.Add("TipoArchivo", typeof(int));
                Columns.Add("VALOR_PARAMETRO", typeof(string));
                Columns.Add("COD_OPCONTRA", typeof(string));
            }

            public DataColumn TipoArchivoColumn { get { return Columns["TipoArchivo"]; } }
            public DataColumn VALOR_PARAMETROColumn { get { return Columns["VALOR_PARAMETRO"]; } }
            public DataColumn COD_OPCONTRAColumn { get { return Columns["COD_OPCONTRA"]; } }
            public LstArchivosRow NewLstArchivosRow() { return (LstArchivosRow)NewRow(); }
            public void AddLstArchivosRow(LstArchivosRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LstArchivosRow(builder); }
            protected override Type GetRowType() { return typeof(LstArchivosRow); }
        }

        public partial class LstArchivosRow : DataRow
        {
            internal LstArchivosRow(DataRowBuilder builder) : base(builder) { }
            public int TipoArchivo { get { return (int)this["TipoArchivo"]; } set { this["TipoArchivo"] = value; } }
            public bool IsTipoArchivoNull() { return IsNull("TipoArchivo"); }
            public void SetTipoArchivoNull() { this["TipoArchivo"] = DBNull.Value; }
            public string VALOR_PARAMETRO { get { return (string)this["VALOR_PARAMETRO"]; } set { this["VALOR_PARAMETRO"] = value; } }
            public bool IsVALOR_PARAMETRONull() { return IsNull("VALOR_PARAMETRO"); }
            public void SetVALOR_PARAMETRONull() { this["VALOR_PARAMETRO"] = DBNull.Value; }
            public string COD_OPCONTRA { get { return (string)this["COD_OPCONTRA"]; } set { this["COD_OPCONTRA"] = value; } }
            public bool IsCOD_OPCONTRANull() { return IsNull("COD_OPCONTRA"); }
            public void SetCOD_OPCONTRANull() { this["COD_OPCONTRA"] = DBNull.Value; }
        }

        public partial class OpAccionTipicaContaDataTable : TypedTable<OpAccionTipicaContaRow>
        {
            public OpAccionTipicaContaDataTable() : base("OpAccionTipicaConta")
            {
                Columns.Add("CODIGO", typeof(string));
            }

            public DataColumn CODIGOColumn { get { return Columns["CODIGO"]; } }
            public OpAccionTipicaContaRow NewOpAccionTipicaContaRow() { return (OpAccionTipicaContaRow)NewRow(); }
            public void AddOpAccionTipicaContaRow(OpAccionTipicaContaRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OpAccionTipicaContaRow(builder); }
            protected override Type GetRowType() { return typeof(OpAccionTipicaContaRow); }
        }

        public partial class OpAccionTipicaContaRow : DataRow
        {
            internal OpAccionTipicaContaRow(DataRowBuilder builder) : base(builder) { }
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
        }
    }
}
