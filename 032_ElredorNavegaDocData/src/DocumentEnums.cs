namespace Elredor.NavegaDoc.Data
{
    /// <summary>
    /// States and kinds a document carries in its XML. Values are stored as their names
    /// (ToString / Enum.Parse) and, for MetadataState and Verified, as ints in the grids; every
    /// name keeps its own value (but ImportState's two names of one state) so that a name written is
    /// the name read back.
    /// </summary>
    public static class DocumentEnums
    {
        /// <summary>
        /// 026 SemanticInvoiceEditor takes its status list's index i as value i+1: Accounted,
        /// NotAccounted, Pending and Revision are 1 to 4 and nothing is 0.
        /// </summary>
        public enum AccountingStatus
        {
            Accounted = 1,
            NotAccounted,
            Pending,
            Revision,
            Contabilizado,
            Apta,
            Rechazada,
            Publicada,
            Manual,
            OnHold,
            OK,
            EXPORTED,
            NOT_EXPORTED,
            NOT_ASSIGNED,
            REJECTED
        }

        public enum AccountingStatusSrc
        {
            Unknown,
            Manual,
            USER,
            Contamatica,
            CONTABILIZACION_NO_REALIZADA
        }

        public enum ContamaticaStatus
        {
            UNKNOWN,
            TODO,
            TODOS,
            NotSent,
            PREPARED,
            PROCESSING,
            PROCESSED,
            Doubtful,
            Verified,
            EXPORTED,
            EN_CURSO,
            EN_FLUJO,
            ESPERANDO_CONFIRMACION,
            COMPLETADO,
            eff2_waiting_ok
        }

        public enum ExportState
        {
            NotProcessed,
            Pending,
            Ready,
            Processed,
            Exported,
            ExportedOk,
            ExportedError,
            ExportErrorDuplicateDocument,
            Accepted,
            WAITING_RESULT,
            OK,
            ERROR,
            INCORRECT
        }

        /// <summary>
        /// Imported (what 005 DocumentsImportBR writes once a document is in) and PENDING_TO_IMPORT
        /// (what 028 ClasificadorControl asks before a join or split) are one state: the
        /// document waits in the classifier. Imported is declared last of the two, so it is the
        /// name written.
        /// </summary>
        public enum ImportState
        {
            PENDING_TO_IMPORT,
            Imported = PENDING_TO_IMPORT,
            PendingPageProcessing,
            Error
        }

        public enum MetadataState
        {
            Pending,
            Unchecked,
            Readed,
            Correct,
            InCorrect,
            Doubtful,
            Completed,
            OK,
            INVALID,
            INVALID_BUT_SUGGESTED,
            FATAL_ERROR
        }

        /// <summary>
        /// No is 0: a verified text that is no defined name counts as zero, which reads as No.
        /// </summary>
        public enum Verified
        {
            No,
            Si,
            Double_verification,
            Without_status,
            NO,
            YES
        }

        public enum QDocTypes
        {
            Document,
            Company,
            Period
        }

        public enum SWGDataLinked
        {
            Intalados
        }

        public enum Page
        {
            PAGE_1
        }

        public enum Type
        {
            UNDEFINED_TYPE,
            NONE_TYPE,
            UNCLASSIFIED_TYPE,
            UNCLASIFIED,
            Ninguno,
            Document,
            Documento,
            Company,
            Period,
            Standard,
            Generic,
            GENERIC,
            INVOICE,
            SIMPLIFIED_INVOICE,
            RECTIFYING_INVOICE,
            RECEIPT,
            BANK_RECEIPT,
            COMMERCIAL_EFECT,
            PAYROLL,
            TAX,
            BPRO,
            SPRO,
            DUPL,
            FSC,
            REEMBOLSO,
            VENTA,
            COMPRAS_SERVICIOS,
            FacturaEmitida,
            FacturaRecibida,
            FacturaSimplificada,
            FacturaTransportista,
            FacturaVarios,
            NotaCredito,
            TicketCompra,
            Recibo,
            Nomina,
            Impuesto,
            Extracto,
            Contrato,
            Escritura,
            Acta,
            Certificado,
            Correspondencia,
            Licencia,
            Poliza,
            Seguro,
            OtrosEmpresa,
            OtrosPeriodo
        }
    }
}
