/*
 * Declares the contract for a store of XML documents addressed by string id. It covers adding,
 * fetching by id or by a filter document, updating, deleting with restore or permanent removal,
 * locking, reindexing, counting, and serving a document's images at a chosen quality. Changes are
 * announced through an event that carries a RepositoryOperation.
 */
using System;
using System.Xml.Linq;
using System.IO;

namespace Elredor.DocumentRepository.Interfaces
{
    /// <summary>
    /// Quality level requested when images come back with a document or are streamed one at a time.
    /// </summary>
    public enum ImageQuality
    {
        Full,
        Medium, 
        Small
    }

    public interface IDocumentRepository
    {
        bool Add(XElement document);

        XElement Get(string document_id);

        XElement Get(XElement filter_document);

        XElement GetDocumentWithImages(string document_id, ImageQuality image_quality);
        Stream GetDocumentImage(string document_id, string image_id, ImageQuality image_quality);

        XElement GetDocumentHash(string document_id);

        bool ExistsDocument(string document_id);

        int GetDocumentsCount();

        XElement GetDocumentsCount(XElement group_query);

        bool Update(XElement document);

        bool Delete(XElement document);

        bool Delete(string document_id);

        bool RestoreDeleted(string document_id);

        XElement GetDeleted(DateTime from_time, DateTime to_time);

        XElement GetDeleted(string document_id);

        bool RemoveDefinitely(string document_id);

        bool RemoveDefinitelyAllDeleted();

        bool ReIndex();

        bool ReIndex(XElement document);

        bool Lock(string document_id);
        bool Lock(XElement document);

        bool UnLock(string document_id);
        bool UnLock(XElement document);

        /// <summary>
        /// Subscribers receive a RepositoryOperation whose Operation and Target say what kind of
        /// change happened.
        /// </summary>
        event EventHandler<RepositoryOperation> DocumentChanged;
    }
}
