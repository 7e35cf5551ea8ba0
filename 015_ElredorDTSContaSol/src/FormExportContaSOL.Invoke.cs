namespace Elredor.DTS.ContaSol
{
    public partial class FormExportContaSOL
    {
        // Identificadores de los procesos en segundo plano de ContaSolBR.
        private const string INVOKE_VALIDATE_ACCOUNTS = "ValidateAccounts";
        private const string INVOKE_EXPORT = "Export";
    }
}
