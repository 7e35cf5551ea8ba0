namespace Elredor.NavegaDoc.BusinessRules
{
    public partial class CompanyPeriodBR
    {
    }
}
