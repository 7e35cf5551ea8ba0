// Typed DataSet EntriesDS: an accounting entry (header, lines and tax-base groups).
// Written from the tables and columns its callers use (the designer files were not in the tree).
using System;
using System.Data;

namespace Elredor.ContamaticaUtils.Data
{
    public partial class EntriesDS : DataSet
    {
        /// <summary>
        /// Adds the three tables in this order. The ASIENTO, APUNTE and GRUPO_BI properties look
        /// them up by name, so the names passed to the table constructors must stay as they are.
        /// </summary>
        public EntriesDS()
        {
            DataSetName = "EntriesDS";
            Tables.Add(new ASIENTODataTable());
            Tables.Add(new APUNTEDataTable());
            Tables.Add(new GRUPO_BIDataTable());
        }

        /// <summary>
        /// Each property casts the table of that name to its typed class. The cast holds because
        /// the constructor added instances of exactly these classes.
        /// </summary>
        public ASIENTODataTable ASIENTO { get { return (ASIENTODataTable)Tables["ASIENTO"]; } }
        public APUNTEDataTable APUNTE { get { return (APUNTEDataTable)Tables["APUNTE"]; } }
        public GRUPO_BIDataTable GRUPO_BI { get { return (GRUPO_BIDataTable)Tables["GRUPO_BI"]; } }


        public partial class ASIENTODataTable : TypedTable<ASIENTORow>
        {
            /// <summary>
            /// Header table, keyed in practice by the auto-numbered IDASIENTO.
            /// </summary>
            public ASIENTODataTable() : base("ASIENTO")
            {
                // New rows take the next number starting at 1, so a fresh DataSet numbers its
                // headers 1, 2, 3. The column is not declared a primary key here, so a value
                // assigned by hand can repeat.
                DataColumn cIDASIENTO = Columns.Add("IDASIENTO", typeof(int));
                cIDASIENTO.AutoIncrement = true; cIDASIENTO.AutoIncrementSeed = 1;
                Columns.Add("NUMASIENTO", typeof(string));
                Columns.Add("FECHA", typeof(System.DateTime));
                Columns.Add("NUMFACTURA", typeof(string));
                Columns.Add("CONCEPTO", typeof(string));
                Columns.Add("SERIE", typeof(string));
                // TIPOBIEN, TIPOOPERACION, INCL_347_349 and INCL_340 are Int16. Their row setters
                // take short, so an int value needs a cast.
                Columns.Add("TIPOBIEN", typeof(short));
                Columns.Add("TIPOOPERACION", typeof(short));
                Columns.Add("INCL_347_349", typeof(short));
                Columns.Add("INCL_340", typeof(short));
                Columns.Add("FECHA_OP", typeof(System.DateTime));
                Columns.Add("FECHA_EX", typeof(System.DateTime));
            }

            /// <summary>
            /// Column shortcuts exist for only some columns; SERIE, INCL_340 and FECHA_EX are
            /// reached through Columns by name.
            /// </summary>
            public DataColumn IDASIENTOColumn { get { return Columns["IDASIENTO"]; } }
            public DataColumn NUMASIENTOColumn { get { return Columns["NUMASIENTO"]; } }
            public DataColumn FECHAColumn { get { return Columns["FECHA"]; } }
            public DataColumn NUMFACTURAColumn { get { return Columns["NUMFACTURA"]; } }
            public DataColumn CONCEPTOColumn { get { return Columns["CONCEPTO"]; } }
            public DataColumn TIPOBIENColumn { get { return Columns["TIPOBIEN"]; } }
            public DataColumn TIPOOPERACIONColumn { get { return Columns["TIPOOPERACION"]; } }
            public DataColumn INCL_347_349Column { get { return Columns["INCL_347_349"]; } }
            public DataColumn FECHA_OPColumn { get { return Columns["FECHA_OP"]; } }
            /// <summary>
            /// NewRow goes through NewRowFromBuilder below, so the returned row is an ASIENTORow
            /// and the cast holds. The row still has to be added with AddASIENTORow to become part
            /// of the table.
            /// </summary>
            public ASIENTORow NewASIENTORow() { return (ASIENTORow)NewRow(); }
            public void AddASIENTORow(ASIENTORow row) { Rows.Add(row); }
            /// <summary>
            /// These two overrides make each row of this table an ASIENTORow, including the rows
            /// the DataTable creates itself, such as when data is loaded.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ASIENTORow(builder); }
            protected override Type GetRowType() { return typeof(ASIENTORow); }
        }

        public partial class ASIENTORow : DataRow
        {
            /// <summary>
            /// Only the table builds these rows, through NewRowFromBuilder.
            /// </summary>
            internal ASIENTORow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Getters cast the stored value directly, so reading a column that holds DBNull throws
            /// InvalidCastException. Check the matching Is...Null method first.
            /// </summary>
            public int IDASIENTO { get { return (int)this["IDASIENTO"]; } set { this["IDASIENTO"] = value; } }
            public bool IsIDASIENTONull() { return IsNull("IDASIENTO"); }
            /// <summary>
            /// Set...Null methods store DBNull.Value, which the getter can no longer read.
            /// </summary>
            public void SetIDASIENTONull() { this["IDASIENTO"] = DBNull.Value; }
            public string NUMASIENTO { get { return (string)this["NUMASIENTO"]; } set { this["NUMASIENTO"] = value; } }
            public bool IsNUMASIENTONull() { return IsNull("NUMASIENTO"); }
            public void SetNUMASIENTONull() { this["NUMASIENTO"] = DBNull.Value; }
            /// <summary>
            /// A null date cannot come back as a default DateTime; the cast throws, so test
            /// IsFECHANull before reading.
            /// </summary>
            public System.DateTime FECHA { get { return (System.DateTime)this["FECHA"]; } set { this["FECHA"] = value; } }
            public bool IsFECHANull() { return IsNull("FECHA"); }
            public void SetFECHANull() { this["FECHA"] = DBNull.Value; }
            public string NUMFACTURA { get { return (string)this["NUMFACTURA"]; } set { this["NUMFACTURA"] = value; } }
            public bool IsNUMFACTURANull() { return IsNull("NUMFACTURA"); }
            public void SetNUMFACTURANull() { this["NUMFACTURA"] = DBNull.Value; }
            public string CONCEPTO { get { return (string)this["CONCEPTO"]; } set { this["CONCEPTO"] = value; } }
            public bool IsCONCEPTONull() { return IsNull("CONCEPTO"); }
            public void SetCONCEPTONull() { this["CONCEPTO"] = DBNull.Value; }
            /// <summary>
            /// SERIE has no Is...Null or Set...Null helper; test it with IsNull("SERIE") before
            /// reading it.
            /// </summary>
            public string SERIE { get { return (string)this["SERIE"]; } set { this["SERIE"] = value; } }
            public short TIPOBIEN { get { return (short)this["TIPOBIEN"]; } set { this["TIPOBIEN"] = value; } }
            public bool IsTIPOBIENNull() { return IsNull("TIPOBIEN"); }
            public void SetTIPOBIENNull() { this["TIPOBIEN"] = DBNull.Value; }
            public short TIPOOPERACION { get { return (short)this["TIPOOPERACION"]; } set { this["TIPOOPERACION"] = value; } }
            public bool IsTIPOOPERACIONNull() { return IsNull("TIPOOPERACION"); }
            public void SetTIPOOPERACIONNull() { this["TIPOOPERACION"] = DBNull.Value; }
            public short INCL_347_349 { get { return (short)this["INCL_347_349"]; } set { this["INCL_347_349"] = value; } }
            public bool IsINCL_347_349Null() { return IsNull("INCL_347_349"); }
            public void SetINCL_347_349Null() { this["INCL_347_349"] = DBNull.Value; }
            /// <summary>
            /// INCL_340 has no null helpers either; use IsNull("INCL_340") before the cast to
            /// short.
            /// </summary>
            public short INCL_340 { get { return (short)this["INCL_340"]; } set { this["INCL_340"] = value; } }
            public System.DateTime FECHA_OP { get { return (System.DateTime)this["FECHA_OP"]; } set { this["FECHA_OP"] = value; } }
            public bool IsFECHA_OPNull() { return IsNull("FECHA_OP"); }
            public void SetFECHA_OPNull() { this["FECHA_OP"] = DBNull.Value; }
            /// <summary>
            /// FECHA_EX has IsFECHA_EXNull but no Set...Null; store DBNull.Value through the
            /// indexer to clear it.
            /// </summary>
            public System.DateTime FECHA_EX { get { return (System.DateTime)this["FECHA_EX"]; } set { this["FECHA_EX"] = value; } }
            public bool IsFECHA_EXNull() { return IsNull("FECHA_EX"); }
        }

        public partial class APUNTEDataTable : TypedTable<APUNTERow>
        {
            /// <summary>
            /// IDASIENTO and IDGRUPOBI have the names of the ASIENTO and GRUPO_BI keys. This
            /// constructor declares no relation or constraint, though, so nothing checks that the
            /// values exist there.
            /// </summary>
            public APUNTEDataTable() : base("APUNTE")
            {
                Columns.Add("IDASIENTO", typeof(int));
                Columns.Add("IDGRUPOBI", typeof(int));
                Columns.Add("TIPO_APUNTE", typeof(string));
                Columns.Add("DEBE_HABER", typeof(int));
                Columns.Add("IMPORTE", typeof(decimal));
                // Both the id (IDSUBCTA, IDCONTRA) and the code (COD_SUBCTA, COD_CONTRA) of an
                // account and its contra account have columns, and nothing in this table keeps
                // each pair in step.
                Columns.Add("IDSUBCTA", typeof(int));
                Columns.Add("COD_SUBCTA", typeof(string));
                Columns.Add("IDCONTRA", typeof(int));
                Columns.Add("COD_CONTRA", typeof(string));
            }

            /// <summary>
            /// Shortcuts cover only IDASIENTO, DEBE_HABER, IMPORTE and the two account codes.
            /// </summary>
            public DataColumn IDASIENTOColumn { get { return Columns["IDASIENTO"]; } }
            public DataColumn DEBE_HABERColumn { get { return Columns["DEBE_HABER"]; } }
            public DataColumn IMPORTEColumn { get { return Columns["IMPORTE"]; } }
            public DataColumn COD_SUBCTAColumn { get { return Columns["COD_SUBCTA"]; } }
            public DataColumn COD_CONTRAColumn { get { return Columns["COD_CONTRA"]; } }
            /// <summary>
            /// NewAPUNTERow relies on NewRowFromBuilder for the cast, and the row counts only after
            /// AddAPUNTERow.
            /// </summary>
            public APUNTERow NewAPUNTERow() { return (APUNTERow)NewRow(); }
            public void AddAPUNTERow(APUNTERow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new APUNTERow(builder); }
            protected override Type GetRowType() { return typeof(APUNTERow); }
        }

        public partial class APUNTERow : DataRow
        {
            internal APUNTERow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// As in ASIENTORow, getters throw on DBNull. IDGRUPOBI, TIPO_APUNTE, IDSUBCTA and
            /// IDCONTRA have no null helpers, so test them with IsNull by column name.
            /// </summary>
            public int IDASIENTO { get { return (int)this["IDASIENTO"]; } set { this["IDASIENTO"] = value; } }
            public bool IsIDASIENTONull() { return IsNull("IDASIENTO"); }
            public void SetIDASIENTONull() { this["IDASIENTO"] = DBNull.Value; }
            public int IDGRUPOBI { get { return (int)this["IDGRUPOBI"]; } set { this["IDGRUPOBI"] = value; } }
            public string TIPO_APUNTE { get { return (string)this["TIPO_APUNTE"]; } set { this["TIPO_APUNTE"] = value; } }
            public int DEBE_HABER { get { return (int)this["DEBE_HABER"]; } set { this["DEBE_HABER"] = value; } }
            public bool IsDEBE_HABERNull() { return IsNull("DEBE_HABER"); }
            public void SetDEBE_HABERNull() { this["DEBE_HABER"] = DBNull.Value; }
            /// <summary>
            /// IMPORTE is a decimal, so cent amounts are stored exactly.
            /// </summary>
            public decimal IMPORTE { get { return (decimal)this["IMPORTE"]; } set { this["IMPORTE"] = value; } }
            public bool IsIMPORTENull() { return IsNull("IMPORTE"); }
            public void SetIMPORTENull() { this["IMPORTE"] = DBNull.Value; }
            public int IDSUBCTA { get { return (int)this["IDSUBCTA"]; } set { this["IDSUBCTA"] = value; } }
            public string COD_SUBCTA { get { return (string)this["COD_SUBCTA"]; } set { this["COD_SUBCTA"] = value; } }
            public bool IsCOD_SUBCTANull() { return IsNull("COD_SUBCTA"); }
            public void SetCOD_SUBCTANull() { this["COD_SUBCTA"] = DBNull.Value; }
            public int IDCONTRA { get { return (int)this["IDCONTRA"]; } set { this["IDCONTRA"] = value; } }
            public string COD_CONTRA { get { return (string)this["COD_CONTRA"]; } set { this["COD_CONTRA"] = value; } }
            public bool IsCOD_CONTRANull() { return IsNull("COD_CONTRA"); }
            public void SetCOD_CONTRANull() { this["COD_CONTRA"] = DBNull.Value; }
        }

        public partial class GRUPO_BIDataTable : TypedTable<GRUPO_BIRow>
        {
            /// <summary>
            /// Tax-base groups: each row holds a base and rate/amount columns for IVA, RECEQUIV and
            /// RETENCION.
            /// </summary>
            public GRUPO_BIDataTable() : base("GRUPO_BI")
            {
                // Numbered from 1 like IDASIENTO in the header table. APUNTE.IDGRUPOBI is a plain
                // int that nothing ties to these values.
                DataColumn cIDGRUPOBI = Columns.Add("IDGRUPOBI", typeof(int));
                cIDGRUPOBI.AutoIncrement = true; cIDGRUPOBI.AutoIncrementSeed = 1;
                // The table has no expression columns, so an amount is never computed from its
                // base and rate here; each rate and amount is stored as given.
                Columns.Add("BASEIMPONIBLE", typeof(decimal));
                Columns.Add("PORCENTAJE_IVA", typeof(decimal));
                Columns.Add("IMPORTE_IVA", typeof(decimal));
                Columns.Add("PORCENTAJE_RECEQUIV", typeof(decimal));
                Columns.Add("IMPORTE_RECEQUIV", typeof(decimal));
                Columns.Add("PORCENTAJE_RETENCION", typeof(decimal));
                Columns.Add("IMPORTE_RETENCION", typeof(decimal));
                Columns.Add("FECHA_EX", typeof(System.DateTime));
            }

            /// <summary>
            /// There are no shortcuts for the amount columns or FECHA_EX; reach them through
            /// Columns by name.
            /// </summary>
            public DataColumn BASEIMPONIBLEColumn { get { return Columns["BASEIMPONIBLE"]; } }
            public DataColumn PORCENTAJE_IVAColumn { get { return Columns["PORCENTAJE_IVA"]; } }
            public DataColumn PORCENTAJE_RECEQUIVColumn { get { return Columns["PORCENTAJE_RECEQUIV"]; } }
            public DataColumn PORCENTAJE_RETENCIONColumn { get { return Columns["PORCENTAJE_RETENCION"]; } }
            public GRUPO_BIRow NewGRUPO_BIRow() { return (GRUPO_BIRow)NewRow(); }
            public void AddGRUPO_BIRow(GRUPO_BIRow row) { Rows.Add(row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GRUPO_BIRow(builder); }
            protected override Type GetRowType() { return typeof(GRUPO_BIRow); }
        }

        public partial class GRUPO_BIRow : DataRow
        {
            internal GRUPO_BIRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// IDGRUPOBI, IMPORTE_IVA, IMPORTE_RECEQUIV and IMPORTE_RETENCION have no null helpers.
            /// Use IsNull by name to avoid the InvalidCastException their getters throw on DBNull.
            /// </summary>
            public int IDGRUPOBI { get { return (int)this["IDGRUPOBI"]; } set { this["IDGRUPOBI"] = value; } }
            public decimal BASEIMPONIBLE { get { return (decimal)this["BASEIMPONIBLE"]; } set { this["BASEIMPONIBLE"] = value; } }
            public bool IsBASEIMPONIBLENull() { return IsNull("BASEIMPONIBLE"); }
            public void SetBASEIMPONIBLENull() { this["BASEIMPONIBLE"] = DBNull.Value; }
            public decimal PORCENTAJE_IVA { get { return (decimal)this["PORCENTAJE_IVA"]; } set { this["PORCENTAJE_IVA"] = value; } }
            public bool IsPORCENTAJE_IVANull() { return IsNull("PORCENTAJE_IVA"); }
            public void SetPORCENTAJE_IVANull() { this["PORCENTAJE_IVA"] = DBNull.Value; }
            public decimal IMPORTE_IVA { get { return (decimal)this["IMPORTE_IVA"]; } set { this["IMPORTE_IVA"] = value; } }
            public decimal PORCENTAJE_RECEQUIV { get { return (decimal)this["PORCENTAJE_RECEQUIV"]; } set { this["PORCENTAJE_RECEQUIV"] = value; } }
            public bool IsPORCENTAJE_RECEQUIVNull() { return IsNull("PORCENTAJE_RECEQUIV"); }
            public void SetPORCENTAJE_RECEQUIVNull() { this["PORCENTAJE_RECEQUIV"] = DBNull.Value; }
            public decimal IMPORTE_RECEQUIV { get { return (decimal)this["IMPORTE_RECEQUIV"]; } set { this["IMPORTE_RECEQUIV"] = value; } }
            public decimal PORCENTAJE_RETENCION { get { return (decimal)this["PORCENTAJE_RETENCION"]; } set { this["PORCENTAJE_RETENCION"] = value; } }
            public bool IsPORCENTAJE_RETENCIONNull() { return IsNull("PORCENTAJE_RETENCION"); }
            public void SetPORCENTAJE_RETENCIONNull() { this["PORCENTAJE_RETENCION"] = DBNull.Value; }
            public decimal IMPORTE_RETENCION { get { return (decimal)this["IMPORTE_RETENCION"]; } set { this["IMPORTE_RETENCION"] = value; } }
            public System.DateTime FECHA_EX { get { return (System.DateTime)this["FECHA_EX"]; } set { this["FECHA_EX"] = value; } }
            /// <summary>
            /// FECHA_EX can be tested for null but has no Set...Null; assign DBNull.Value through
            /// the indexer to clear it.
            /// </summary>
            public bool IsFECHA_EXNull() { return IsNull("FECHA_EX"); }
        }
    }
}
