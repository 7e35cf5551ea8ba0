// Typed DataSet InvoiceFiscalContextData: fiscal context of a period (ECA and ALRITRA third parties, the period, invoices to validate).
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;

namespace Elredor.ContamaticaUtils.Data
{
    public partial class InvoiceFiscalContextData : DataSet
    {
        public InvoiceFiscalContextData()
        {
            DataSetName = "InvoiceFiscalContextData";
            Tables.Add(new ENTIDAD_ECADataTable());
            Tables.Add(new ENTIDAD_ALRITRADataTable());
            Tables.Add(new PERIODO_ENTIDADDataTable());
            Tables.Add(new TB_FACTURASPARAVALIDARDataTable());
        }

        public ENTIDAD_ECADataTable ENTIDAD_ECA { get { return (ENTIDAD_ECADataTable)Tables["ENTIDAD_ECA"]; } }
        public ENTIDAD_ALRITRADataTable ENTIDAD_ALRITRA { get { return (ENTIDAD_ALRITRADataTable)Tables["ENTIDAD_ALRITRA"]; } }
        public PERIODO_ENTIDADDataTable PERIODO_ENTIDAD { get { return (PERIODO_ENTIDADDataTable)Tables["PERIODO_ENTIDAD"]; } }
        public TB_FACTURASPARAVALIDARDataTable TB_FACTURASPARAVALIDAR { get { return (TB_FACTURASPARAVALIDARDataTable)Tables["TB_FACTURASPARAVALIDAR"]; } }


        public partial class ENTIDAD_ECADataTable : TypedTable<ENTIDAD_ECARow>
        {
            public ENTIDAD_ECADataTable() : base("ENTIDAD_ECA")
            {
                Columns.Add("ID", typeof(int));
                Columns.Add("IDTERCERO", typeof(int));
                Columns.Add("NIF", typeof(string));
                Columns.Add("NOMBRE", typeof(string));
                Columns.Add("ESCLIENTE", typeof(int));
                Columns.Add("ESPROVEEDOR", typeof(int));
                Columns.Add("ESTITULAR", typeof(int));
                Columns.Add("TIPOINGRESO", typeof(int));
                Columns.Add("TIPOGASTO", typeof(int));
                Columns.Add("ORIGENGASTO", typeof(int));
                Columns.Add("OPERACIONESPECIFICA", typeof(int));
            }

            public DataColumn IDColumn { get { return Columns["ID"]; } }
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn NOMBREColumn { get { return Columns["NOMBRE"]; } }
            public DataColumn ESCLIENTEColumn { get { return Columns["ESCLIENTE"]; } }
            public DataColumn ESPROVEEDORColumn { get { return Columns["ESPROVEEDOR"]; } }
            public DataColumn ESTITULARColumn { get { return Columns["ESTITULAR"]; } }
            public DataColumn TIPOINGRESOColumn { get { return Columns["TIPOINGRESO"]; } }
            public DataColumn TIPOGASTOColumn { get { return Columns["TIPOGASTO"]; } }
            public DataColumn ORIGENGASTOColumn { get { return Columns["ORIGENGASTO"]; } }
            public DataColumn OPERACIONESPECIFICAColumn { get { return Columns["OPERACIONESPECIFICA"]; } }
            public ENTIDAD_ECARow NewENTIDAD_ECARow() { return (ENTIDAD_ECARow)NewRow(); }
            public void AddENTIDAD_ECARow(ENTIDAD_ECARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ENTIDAD_ECARow(builder); }
            protected override Type GetRowType() { return typeof(ENTIDAD_ECARow); }
        }

        public partial class ENTIDAD_ECARow : DataRow
        {
            internal ENTIDAD_ECARow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public bool IsIDNull() { return IsNull("ID"); }
            public void SetIDNull() { this["ID"] = DBNull.Value; }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }
            public bool IsNOMBRENull() { return IsNull("NOMBRE"); }
            public void SetNOMBRENull() { this["NOMBRE"] = DBNull.Value; }
            public int ESCLIENTE { get { return (int)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }
            public bool IsESCLIENTENull() { return IsNull("ESCLIENTE"); }
            public void SetESCLIENTENull() { this["ESCLIENTE"] = DBNull.Value; }
            public int ESPROVEEDOR { get { return (int)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }
            public bool IsESPROVEEDORNull() { return IsNull("ESPROVEEDOR"); }
            public void SetESPROVEEDORNull() { this["ESPROVEEDOR"] = DBNull.Value; }
            public int ESTITULAR { get { return (int)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }
            public bool IsESTITULARNull() { return IsNull("ESTITULAR"); }
            public void SetESTITULARNull() { this["ESTITULAR"] = DBNull.Value; }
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

            public DataColumn IDColumn { get { return Columns["ID"]; } }
            public DataColumn NIFColumn { get { return Columns["NIF"]; } }
            public DataColumn NOMBREColumn { get { return Columns["NOMBRE"]; } }
            public DataColumn ESCLIENTEColumn { get { return Columns["ESCLIENTE"]; } }
            public DataColumn ESPROVEEDORColumn { get { return Columns["ESPROVEEDOR"]; } }
            public DataColumn ESTITULARColumn { get { return Columns["ESTITULAR"]; } }
            public DataColumn TIPOINGRESOColumn { get { return Columns["TIPOINGRESO"]; } }
            public DataColumn TIPOGASTOColumn { get { return Columns["TIPOGASTO"]; } }
            public DataColumn CLAVEOPERACIONINGRESOColumn { get { return Columns["CLAVEOPERACIONINGRESO"]; } }
            public DataColumn CLAVEOPERACIONGASTOColumn { get { return Columns["CLAVEOPERACIONGASTO"]; } }
            public DataColumn TIPOOPERACIONINGRESOColumn { get { return Columns["TIPOOPERACIONINGRESO"]; } }
            public DataColumn TIPOOPERACIONGASTOColumn { get { return Columns["TIPOOPERACIONGASTO"]; } }
            public ENTIDAD_ALRITRARow NewENTIDAD_ALRITRARow() { return (ENTIDAD_ALRITRARow)NewRow(); }
            public void AddENTIDAD_ALRITRARow(ENTIDAD_ALRITRARow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ENTIDAD_ALRITRARow(builder); }
            protected override Type GetRowType() { return typeof(ENTIDAD_ALRITRARow); }
        }

        public partial class ENTIDAD_ALRITRARow : DataRow
        {
            internal ENTIDAD_ALRITRARow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public bool IsIDNull() { return IsNull("ID"); }
            public void SetIDNull() { this["ID"] = DBNull.Value; }
            public string NIF { get { return (string)this["NIF"]; } set { this["NIF"] = value; } }
            public bool IsNIFNull() { return IsNull("NIF"); }
            public void SetNIFNull() { this["NIF"] = DBNull.Value; }
            public string NOMBRE { get { return (string)this["NOMBRE"]; } set { this["NOMBRE"] = value; } }
            public bool IsNOMBRENull() { return IsNull("NOMBRE"); }
            public void SetNOMBRENull() { this["NOMBRE"] = DBNull.Value; }
            public int ESCLIENTE { get { return (int)this["ESCLIENTE"]; } set { this["ESCLIENTE"] = value; } }
            public bool IsESCLIENTENull() { return IsNull("ESCLIENTE"); }
            public void SetESCLIENTENull() { this["ESCLIENTE"] = DBNull.Value; }
            public int ESPROVEEDOR { get { return (int)this["ESPROVEEDOR"]; } set { this["ESPROVEEDOR"] = value; } }
            public bool IsESPROVEEDORNull() { return IsNull("ESPROVEEDOR"); }
            public void SetESPROVEEDORNull() { this["ESPROVEEDOR"] = DBNull.Value; }
            public int ESTITULAR { get { return (int)this["ESTITULAR"]; } set { this["ESTITULAR"] = value; } }
            public bool IsESTITULARNull() { return IsNull("ESTITULAR"); }
            public void SetESTITULARNull() { this["ESTITULAR"] = DBNull.Value; }
            public string TIPOINGRESO { get { return (string)this["TIPOINGRESO"]; } set { this["TIPOINGRESO"] = value; } }
            public bool IsTIPOINGRESONull() { return IsNull("TIPOINGRESO"); }
            public void SetTIPOINGRESONull() { this["TIPOINGRESO"] = DBNull.Value; }
            public string TIPOGASTO { get { return (string)this["TIPOGASTO"]; } set { this["TIPOGASTO"] = value; } }
            public bool IsTIPOGASTONull() { return IsNull("TIPOGASTO"); }
            public void SetTIPOGASTONull() { this["TIPOGASTO"] = DBNull.Value; }
            public string CLAVEOPERACIONINGRESO { get { return (string)this["CLAVEOPERACIONINGRESO"]; } set { this["CLAVEOPERACIONINGRESO"] = value; } }
            public bool IsCLAVEOPERACIONINGRESONull() { return IsNull("CLAVEOPERACIONINGRESO"); }
            public void SetCLAVEOPERACIONINGRESONull() { this["CLAVEOPERACIONINGRESO"] = DBNull.Value; }
            public string CLAVEOPERACIONGASTO { get { return (string)this["CLAVEOPERACIONGASTO"]; } set { this["CLAVEOPERACIONGASTO"] = value; } }
            public bool IsCLAVEOPERACIONGASTONull() { return IsNull("CLAVEOPERACIONGASTO"); }
            public void SetCLAVEOPERACIONGASTONull() { this["CLAVEOPERACIONGASTO"] = DBNull.Value; }
            public string TIPOOPERACIONINGRESO { get { return (string)this["TIPOOPERACIONINGRESO"]; } set { this["TIPOOPERACIONINGRESO"] = value; } }
            public bool IsTIPOOPERACIONINGRESONull() { return IsNull("TIPOOPERACIONINGRESO"); }
            public void SetTIPOOPERACIONINGRESONull() { this["TIPOOPERACIONINGRESO"] = DBNull.Value; }
            public string TIPOOPERACIONGASTO { get { return (string)this["TIPOOPERACIONGASTO"]; } set { this["TIPOOPERACIONGASTO"] = value; } }
            public bool IsTIPOOPERACIONGASTONull() { return IsNull("TIPOOPERACIONGASTO"); }
            public void SetTIPOOPERACIONGASTONull() { this["TIPOOPERACIONGASTO"] = DBNull.Value; }
        }

        public partial class PERIODO_ENTIDADDataTable : TypedTable<PERIODO_ENTIDADRow>
        {
            public PERIODO_ENTIDADDataTable() : base("PERIODO_ENTIDAD")
            {
                Columns.Add("IDEJERCICIO", typeof(int));
                Columns.Add("ANYO", typeof(int));
                Columns.Add("tipo", typeof(int));
            }

            public DataColumn IDEJERCICIOColumn { get { return Columns["IDEJERCICIO"]; } }
            public DataColumn ANYOColumn { get { return Columns["ANYO"]; } }
            public DataColumn tipoColumn { get { return Columns["tipo"]; } }
            public PERIODO_ENTIDADRow NewPERIODO_ENTIDADRow() { return (PERIODO_ENTIDADRow)NewRow(); }
            public void AddPERIODO_ENTIDADRow(PERIODO_ENTIDADRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PERIODO_ENTIDADRow(builder); }
            protected override Type GetRowType() { return typeof(PERIODO_ENTIDADRow); }
        }

        public partial class PERIODO_ENTIDADRow : DataRow
        {
            internal PERIODO_ENTIDADRow(DataRowBuilder builder) : base(builder) { }
            public int IDEJERCICIO { get { return (int)this["IDEJERCICIO"]; } set { this["IDEJERCICIO"] = value; } }
            public bool IsIDEJERCICIONull() { return IsNull("IDEJERCICIO"); }
            public void SetIDEJERCICIONull() { this["IDEJERCICIO"] = DBNull.Value; }
            public int ANYO { get { return (int)this["ANYO"]; } set { this["ANYO"] = value; } }
            public bool IsANYONull() { return IsNull("ANYO"); }
            public void SetANYONull() { this["ANYO"] = DBNull.Value; }
            public int tipo { get { return (int)this["tipo"]; } set { this["tipo"] = value; } }
            public bool IstipoNull() { return IsNull("tipo"); }
            public void SettipoNull() { this["tipo"] = DBNull.Value; }
        }

        public partial class TB_FACTURASPARAVALIDARDataTable : TypedTable<TB_FACTURASPARAVALIDARRow>
        {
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
            public DataColumn FLAGS_PROVEEDORCLIENTEColumn { get { return Columns["FLAGS_PROVEEDORCLIENTE"]; } }
            public DataColumn FLAGS_IVADIFERIDOColumn { get { return Columns["FLAGS_IVADIFERIDO"]; } }
            public DataColumn FLAGS_INTRACColumn { get { return Columns["FLAGS_INTRAC"]; } }
            public DataColumn FLAGS_180Column { get { return Columns["FLAGS_180"]; } }
            public DataColumn FLAGS_190Column { get { return Columns["FLAGS_190"]; } }
            public DataColumn SUPLIDOS_TIPOINGRESOColumn { get { return Columns["SUPLIDOS_TIPOINGRESO"]; } }
            public DataColumn SUPLIDOS_TIPOGASTOColumn { get { return Columns["SUPLIDOS_TIPOGASTO"]; } }
            public DataColumn SUPLIDOS_ORIGENGASTOColumn { get { return Columns["SUPLIDOS_ORIGENGASTO"]; } }
            public DataColumn SUPLIDOS_OPERACIONESPECIFICAColumn { get { return Columns["SUPLIDOS_OPERACIONESPECIFICA"]; } }
            public TB_FACTURASPARAVALIDARRow NewTB_FACTURASPARAVALIDARRow() { return (TB_FACTURASPARAVALIDARRow)NewRow(); }
            public void AddTB_FACTURASPARAVALIDARRow(TB_FACTURASPARAVALIDARRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TB_FACTURASPARAVALIDARRow(builder); }
            protected override Type GetRowType() { return typeof(TB_FACTURASPARAVALIDARRow); }
        }

        public partial class TB_FACTURASPARAVALIDARRow : DataRow
        {
            internal TB_FACTURASPARAVALIDARRow(DataRowBuilder builder) : base(builder) { }
            public string CODIGO { get { return (string)this["CODIGO"]; } set { this["CODIGO"] = value; } }
            public bool IsCODIGONull() { return IsNull("CODIGO"); }
            public void SetCODIGONull() { this["CODIGO"] = DBNull.Value; }
            public string FLAGS_PROVEEDORCLIENTE { get { return (string)this["FLAGS_PROVEEDORCLIENTE"]; } set { this["FLAGS_PROVEEDORCLIENTE"] = value; } }
            public bool IsFLAGS_PROVEEDORCLIENTENull() { return IsNull("FLAGS_PROVEEDORCLIENTE"); }
            public void SetFLAGS_PROVEEDORCLIENTENull() { this["FLAGS_PROVEEDORCLIENTE"] = DBNull.Value; }
            public decimal FLAGS_IVADIFERIDO { get { return (decimal)this["FLAGS_IVADIFERIDO"]; } set { this["FLAGS_IVADIFERIDO"] = value; } }
            public bool IsFLAGS_IVADIFERIDONull() { return IsNull("FLAGS_IVADIFERIDO"); }
            public void SetFLAGS_IVADIFERIDONull() { this["FLAGS_IVADIFERIDO"] = DBNull.Value; }
            public bool FLAGS_INTRAC { get { return (bool)this["FLAGS_INTRAC"]; } set { this["FLAGS_INTRAC"] = value; } }
            public bool IsFLAGS_INTRACNull() { return IsNull("FLAGS_INTRAC"); }
            public void SetFLAGS_INTRACNull() { this["FLAGS_INTRAC"] = DBNull.Value; }
            public string FLAGS_180 { get { return (string)this["FLAGS_180"]; } set { this["FLAGS_180"] = value; } }
            public bool IsFLAGS_180Null() { return IsNull("FLAGS_180"); }
            public void SetFLAGS_180Null() { this["FLAGS_180"] = DBNull.Value; }
            public string FLAGS_190 { get { return (string)this["FLAGS_190"]; } set { this["FLAGS_190"] = value; } }
            public bool IsFLAGS_190Null() { return IsNull("FLAGS_190"); }
            public void SetFLAGS_190Null() { this["FLAGS_190"] = DBNull.Value; }
            public string SUPLIDOS_TIPOINGRESO { get { return (string)this["SUPLIDOS_TIPOINGRESO"]; } set { this["SUPLIDOS_TIPOINGRESO"] = value; } }
            public bool IsSUPLIDOS_TIPOINGRESONull() { return IsNull("SUPLIDOS_TIPOINGRESO"); }
            public void SetSUPLIDOS_TIPOINGRESONull() { this["SUPLIDOS_TIPOINGRESO"] = DBNull.Value; }
            public string SUPLIDOS_TIPOGASTO { get { return (string)this["SUPLIDOS_TIPOGASTO"]; } set { this["SUPLIDOS_TIPOGASTO"] = value; } }
            public bool IsSUPLIDOS_TIPOGASTONull() { return IsNull("SUPLIDOS_TIPOGASTO"); }
            public void SetSUPLIDOS_TIPOGASTONull() { this["SUPLIDOS_TIPOGASTO"] = DBNull.Value; }
            public string SUPLIDOS_ORIGENGASTO { get { return (string)this["SUPLIDOS_ORIGENGASTO"]; } set { this["SUPLIDOS_ORIGENGASTO"] = value; } }
            public bool IsSUPLIDOS_ORIGENGASTONull() { return IsNull("SUPLIDOS_ORIGENGASTO"); }
            public void SetSUPLIDOS_ORIGENGASTONull() { this["SUPLIDOS_ORIGENGASTO"] = DBNull.Value; }
            public string SUPLIDOS_OPERACIONESPECIFICA { get { return (string)this["SUPLIDOS_OPERACIONESPECIFICA"]; } set { this["SUPLIDOS_OPERACIONESPECIFICA"] = value; } }
            public bool IsSUPLIDOS_OPERACIONESPECIFICANull() { return IsNull("SUPLIDOS_OPERACIONESPECIFICA"); }
            public void SetSUPLIDOS_OPERACIONESPECIFICANull() { this["SUPLIDOS_OPERACIONESPECIFICA"] = DBNull.Value; }
        }
    }
}
