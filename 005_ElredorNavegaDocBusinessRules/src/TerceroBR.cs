namespace Elredor.NavegaDoc.BusinessRules
{
    public partial class TerceroBR
    {
    }
}
