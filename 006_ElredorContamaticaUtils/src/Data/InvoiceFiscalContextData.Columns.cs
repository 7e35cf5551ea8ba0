namespace Elredor.ContamaticaUtils.Data
{
    public partial class InvoiceFiscalContextData
    {
        public partial class TB_FACTURASPARAVALIDARRow
        {
            public const string COLUMN_CODIGO = "CODIGO";
            public const string COLUMN_FLAGS_PROVEEDORCLIENTE = "FLAGS_PROVEEDORCLIENTE";
            public const string COLUMN_FLAGS_IVADIFERIDO = "FLAGS_IVADIFERIDO";
            public const string COLUMN_FLAGS_INTRAC = "FLAGS_INTRAC";
            public const string COLUMN_FLAGS_180 = "FLAGS_180";
            public const string COLUMN_FLAGS_190 = "FLAGS_190";
            public const string COLUMN_SUPLIDOS_TIPOINGRESO = "SUPLIDOS_TIPOINGRESO";
            public const string COLUMN_SUPLIDOS_TIPOGASTO = "SUPLIDOS_TIPOGASTO";
            public const string COLUMN_SUPLIDOS_ORIGENGASTO = "SUPLIDOS_ORIGENGASTO";
            public const string COLUMN_SUPLIDOS_OPERACIONESPECIFICA = "SUPLIDOS_OPERACIONESPECIFICA";
        }
    }
}
