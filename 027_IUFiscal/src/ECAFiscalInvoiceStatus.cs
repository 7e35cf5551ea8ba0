using Elredor.NavegaDoc.Data;

namespace IUFiscal
{
    /// <summary>
    /// Fiscal state of an ECA invoice, stored in ECAInvoiceValues.FISCALSTATUS with the values
    /// of FiscalEnums.FiscalStatus that 005 FiscalBR stores for the same outcome.
    /// </summary>
    public enum ECAFiscalInvoiceStatus
    {
        FiscalBienFormado = (int)FiscalEnums.FiscalStatus.SUCCESS,
        FiscalMalFormado = (int)FiscalEnums.FiscalStatus.FAILED,
        FiscalPteValidar = (int)FiscalEnums.FiscalStatus.NOT_PROCESSED
    }
}
