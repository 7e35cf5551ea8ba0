namespace Elredor.Import_Export
{
    /// <summary>
    /// State of an exported entry, as the plug-ins store it in ASIENTO (RESULTADOExport, EXPORTSTATE)
    /// and ExportResult shows it: 0 is exported, Error failed. The upper-case names are the same
    /// states under the names one plug-in uses.
    /// </summary>
    public static class ImportExportEnums
    {
        public enum ExportResult
        {
            Exported = 0,
            Error = 1,
            NotExported = 2,
            Unknown = 3,
            SUCCESS = Exported,
            FAILURE = Error,
            NOT_EXPORTED = NotExported
        }
    }
}
