/*
 * Declares the internal contract for a database-backed document index: queries that return XML,
 * index changes, document locking, event logging, and repository setup, versioning and backup.
 */
namespace Elredor.DocumentRepository.IndexBBDDImplements
{
    using System;
    using System.Xml.Linq;

    internal interface IBBDDHelper
    {
        /// <summary>
        /// Query results come back as XElement trees rather than typed objects, so callers depend
        /// on the XML shape an implementation produces.
        /// </summary>
        XElement GetDocumentsCount(QueryHelper query);
        XElement GetDocuments(QueryHelper query);
        XElement GetDeletedDocuments(DateTime from_date, DateTime to_date);
        bool AddDocumentIndex(DocumentHelper document);
        bool UpdateDocumentIndex(DocumentHelper document);
        /// <summary>
        /// One overload takes an explicit deletion time and the other takes only the document id.
        /// </summary>
        bool DeleteDocumentIndex(string doc_id, DateTime delete_time);
        bool DeleteDocumentIndex(string doc_id);
        bool RemoveDocument(string doc_id);
        bool RefreshDocumentIndex(DocumentHelper document);
        bool RestoreDocument(DocumentHelper document);
        /// <summary>
        /// UnLockDocument takes the same four identifying strings.
        /// </summary>
        bool LockDocument(string doc_id, string user_id, string process_id, string computer_name);
        bool UnLockDocument(string doc_id, string user_id, string process_id, string computer_name);
        bool LogEvent(string user_id, string computer_name, string operation, string target, string incident);
        /// <summary>
        /// Most operations here report their outcome only as a bool.
        /// </summary>
        bool CreateRepositoryBBDD();
        string GetVersion();
        bool SetVersion(string version);
        bool BackUp(string back_up_name);
        bool RecreateRepositoryBBDD();
    }
}
