namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Names of the invoice's semantic fields and of the account columns the validators read. The
    /// CUENTA* names are formats taking the 1-based tax-base group.
    /// </summary>
    public static class Starts
    {
        public const string BASEIMPONIBLE = "NetAmount";
        public const string PORCENTAJEIVA = "VatRate";
        public const string IMPORTEIVA = "VatAmount";
        public const string PORCENTAJERECARGO = "RecRate";
        public const string IMPORTERECARGO = "RecAmount";
        public const string PORCENTAJERETENCION = "DiscountRate";
        public const string IMPORTERETENCION = "DiscountAmount";
        public const string CUENTATOTAL = "CuentaTotal";
        public const string CUENTABASEIMPONIBLE = "CuentaBaseImponible_{0}";
        public const string CUENTAIVA = "CuentaIva_{0}";
        public const string CUENTARECARGO = "CuentaRecargo_{0}";
        public const string CUENTARETENCION = "CuentaRetencion_{0}";
        public const string CIFNIFTERCERO = "NIF";
        public const string CODIGOSUBCUENTAFICHERO = "COD_SUBCTA";
    }

    /// <summary>
    /// Columns of the candidate-account views (over InvoiceContextData.SUBCTA).
    /// </summary>
    public static class FileStructure
    {
        public static class Panel
        {
            public static class CuentasProveedorCliente
            {
                public const string CODIGOSUBCUENTAFICHERO = "CODIGO";
                public const string TIPOSUBCUENTA = "ORDENSUGERENCIA";
            }
        }
    }

    public static class InvoiceBankFileStruct
    {
        public static class Keys
        {
            /// <summary>Tax-base group of an account row of InvoiceEntries, from 0.</summary>
            public const string GRUPOBASEIMPONIBLE = "BI_Id";
        }
    }

    public static class EntliPlanCta
    {
        /// <summary>Kind of heading (TIPO_EPIGRAFE) of an account.</summary>
        public enum TIPOEPIASO
        {
            general = 0,
            iva = 1
        }
    }

    public static class OpAccionTipicaConta
    {
        public const string TABLE_NAME = "OpAccionTipicaConta";
        public const string INVALID_OPACCION_VALUE = "-1";
    }

    public static class opContraer
    {
        public const string COD_OPCONTRA = "COD_OPCONTRA";
    }
}
