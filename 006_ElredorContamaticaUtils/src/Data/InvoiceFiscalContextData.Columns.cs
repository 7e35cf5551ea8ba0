namespace Elredor.ContamaticaUtils.Data
{
    public partial class InvoiceFiscalContextData
    {
        // InvoiceECAValidator reads these columns from the fiscal values row of the invoice
        // (FiscalInvoiceData.ECAInvoiceValues), and the viewers map its suggestions back by them.
        public partial class TB_FACTURASPARAVALIDARRow
        {
            public const string COLUMN_CODIGO = "DOCUMENTGUID";
            public const string COLUMN_FLAGS_PROVEEDORCLIENTE = "FLAGS_PROVEEDORCLIENTE";
            public const string COLUMN_FLAGS_IVADIFERIDO = "FLAGS_IVADIFERIDO";
            public const string COLUMN_FLAGS_INTRAC = "FLAGS_INTRAC";
            public const string COLUMN_FLAGS_180 = "MODELO180";
            public const string COLUMN_FLAGS_190 = "MODELO190";
            public const string COLUMN_SUPLIDOS_TIPOINGRESO = "TIPOINGRESO";
            public const string COLUMN_SUPLIDOS_TIPOGASTO = "TIPOGASTO";
            public const string COLUMN_SUPLIDOS_ORIGENGASTO = "ORIGENGASTO";
            public const string COLUMN_SUPLIDOS_OPERACIONESPECIFICA = "OPERACIONESPECIFICA";
        }
    }
}
