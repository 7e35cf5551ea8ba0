/*
 * Maps the Spanish names the editors use to the OCR field names of an invoice and to two entity
 * column names. Every member is a const string, so code in another assembly that uses one keeps
 * the value it was built with until it is rebuilt. EdtDbInvoice builds several of its own
 * constants from these.
 */
namespace Elredor.IUContamatica
{
    /// <summary>
    /// Names of the OCR fields of an invoice (SemanticRegionCollection field names, the same as
    /// SemanticRegionCollection.InvoiceFields) and of the entity columns the editors show.
    /// </summary>
    public static class ContamaticaFields
    {
        public const string FechaDocumento = "InvoiceDate";
        public const string NumeroDocumento = "InvoiceNumber";
        public const string Concepto = "InvoiceDescription";
        public const string Referencia = "InvoiceNumRefNumber";
        public const string Serie = "InvoiceSerial";
        public const string InvoiceType = "InvoiceElredorType";
        public const string BaseImponible = "NetAmount";
        public const string PorcentajeImpuesto = "VatRate";
        public const string CuotaImpuesto = "VatAmount";
        public const string PorcentajeRecargoEquivalencia = "RecRate";
        public const string ImporteRecargoEquivalencia = "RecAmount";
        /// <summary>
        /// The Spanish retention names map to field names that say Discount. The rate and amount
        /// pairs and their Total variants are kept as separate fields.
        /// </summary>
        public const string PorcentajeRetencion = "DiscountRate";
        public const string ImporteRetencion = "DiscountAmount";
        public const string PorcentajeRetencionTotal = "DiscountRateTotal";
        public const string ImporteRetencionTotal = "DiscountAmountTotal";
        public const string Operacion = "InvoiceOperation";
        public const string ImporteTotal = "TotalAmount";
        public const string RazonSocial_Proveedor = "InvoiceVendorName";
        public const string Nif_Proveedor = "InvoiceVendorVATID";
        public const string RazonSocial_Destinatario = "InvoiceRecipientName";
        public const string Nif_Destinatario = "InvoiceRecipientVATID";

        /// <summary>Columns of the entity tables (InvoiceContextData.ENTIDAD, ENTIDAD_ECA).</summary>
        public const string NIF = "NIF";
        /// <summary>
        /// EdtDbInvoice builds its entity filter on NIF, giving "NIF = '{0}'".
        /// </summary>
        public const string RazonSocial = "NOMBRE";
    }
}
