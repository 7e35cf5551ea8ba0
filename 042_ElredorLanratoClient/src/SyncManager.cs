/*
 * Keeps the local repository and the Lanrato sync service in step. OnEnqueued drains
 * OperationQueue items on a thread-pool thread, and a processing flag allows only one drain at a
 * time. Each item is either sent (client source) or received (any other source), and the outcome
 * is reported through the Document* events. Two local records back these decisions. Both are
 * loaded lazily from files under LocalElementCache.RootPath and rewritten after each change: the
 * last synchronized hash per element, which Receive compares with the incoming hash to detect
 * conflicts, and a table of recent modifications. The sync object guards both records and the
 * processing flag.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Elredor.Interfaces.ILanratoClient;
using Elredor.NavegaDoc.Data;
using Elredor.WebHelper;

namespace Elredor.LanratoClient
{
    /// <summary>
    /// Talks to the Lanrato sync service ({LanratoSite}sync/): compares the local elements with the
    /// server's, sends and fetches documents and pages, and works through the operation queue in
    /// the background. It keeps, beside the element cache, the last synchronized hash of every
    /// element (metadata.xml) and the elements it has just changed (modifications.xml).
    /// </summary>
    public class SyncManager
    {
        /// <summary>
        /// Path of the service under the site. Every request path is this value followed by
        /// compare, metadata or element/{id}.
        /// </summary>
        private static string SYNC_SERVICE = "sync/";

        private readonly OperationQueue queue;
        private readonly LocalElementCache cache = new LocalElementCache();
        private readonly object sync = new object();
        /// <summary>
        /// Null until LocalMetadata first reads it. It is read and changed only under sync.
        /// </summary>
        private XElement local_metadata;
        /// <summary>
        /// Null until Modifications builds it. It holds at most one row per element id, and is used
        /// only under sync.
        /// </summary>
        private DataTable modifications;
        /// <summary>
        /// True while a ProcessQueue run is active. OnEnqueued sets it and ProcessQueue clears it
        /// at the end, both under sync.
        /// </summary>
        private bool processing;

        public event EventHandler<LanratoOperation> DocumentChanged;
        public event EventHandler<LanratoOperation> DocumentBeginSynchronize;
        public event EventHandler<LanratoOperation> DocumentSynchronizeFailed;
        public event EventHandler<LanratoOperation> DocumentSynchronizeConflict;
        public event EventHandler SynchronizeFinish;
        public event EventHandler<LicenseError> LicenseError;

        public SyncManager(OperationQueue queue)
        {
            this.queue = queue;
            this.queue.Enqueued += OnEnqueued;
        }

        private static string MetadataFile { get { return Path.Combine(LocalElementCache.RootPath, "metadata.xml"); } }
        private static string ModificationsFile { get { return Path.Combine(LocalElementCache.RootPath, "modifications.xml"); } }

        #region Server

        private string Query(string parent_id)
        {
            // A missing session or token gives an empty token instead of an exception. For
            // example, token abc with parent "p 1" gives ?token=abc&parent=p%201.
            string query = "?token=" + Uri.EscapeDataString(Common.session == null ? string.Empty : Common.session.Token ?? string.Empty);
            return string.IsNullOrEmpty(parent_id) ? query : query + "&parent=" + Uri.EscapeDataString(parent_id);
        }

        private bool Call(Acciones action, string service, string parent_id, Stream body, Stream result)
        {
            WebWrapper web = new WebWrapper(Elredor.JalveZo.Common.LanratoSite);
            bool ok = web.InvocarSincrono(action, SYNC_SERVICE + service, Query(parent_id), body, ContentType.XML, result);
            // Rewound so callers can load the response from its start; without this, XElement.Load
            // would start reading at the end of the written data.
            result.Seek(0, SeekOrigin.Begin);
            return ok;
        }

        /// <summary>
        /// The server's answer to the local elements and their last synchronized hashes: the
        /// elements it holds in another state. Null when the server cannot be asked.
        /// </summary>
        public XElement CompareAll()
        {
            try
            {
                Stream body;
                lock (sync)
                {
                    // Serialized under the lock so that a concurrent SetElementMetadata cannot
                    // change the tree while it is being written out. The HTTP call itself runs
                    // outside the lock.
                    body = ToStream(LocalMetadata);
                }
                MemoryStream result = new MemoryStream();
                // A failed call gives null. Any exception, including one from an unparsable
                // response, is logged and also gives null.
                return Call(Acciones.POST, "compare", null, body, result) ? XElement.Load(result) : null;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex);
                return null;
            }
        }

        /// <summary>
        /// The account's data on the server (documents it holds); null when it cannot be had.
        /// </summary>
        public XElement GetElementMetadata()
        {
            try
            {
                MemoryStream result = new MemoryStream();
                return Call(Acciones.GET, "metadata", null, null, result) ? XElement.Load(result) : null;
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Copies the server's element (document XML, or the page's image) into the stream.
        /// </summary>
        public void GetElement(string element_id, string parent_id, ObjectType object_type, Stream stream)
        {
            MemoryStream result = new MemoryStream();
            // A page is addressed by its id plus its document as parent, while a document sends no
            // parent. On a failed call nothing is copied, so the stream stays empty, and Receive
            // treats an empty copy as a deletion on the server.
            if (Call(Acciones.GET, "element/" + Uri.EscapeDataString(element_id), object_type == ObjectType.Document ? null : parent_id, null, result))
            {
                result.CopyTo(stream);
            }
        }

        /// <summary>
        /// Fetches the documents asked for with SetPrioritySync into the server copy of the cache.
        /// </summary>
        public void GetDocumentsLikePriority()
        {
            // TakeDocumentsToCache empties the request set, so each id is fetched once. A failed
            // fetch is logged and is not retried here.
            foreach (string document_id in queue.TakeDocumentsToCache().Keys)
            {
                try
                {
                    MemoryStream stream = new MemoryStream();
                    GetElement(document_id, string.Empty, ObjectType.Document, stream);
                    XElement document = Common.LoadXElementFromStream(stream);
                    if (document != null)
                    {
                        cache.SaveXElement(LocalElementCache.Location.Server, document_id, document);
                    }
                }
                catch (Exception ex)
                {
                    Common.WriteLog(ex);
                }
            }
        }

        #endregion

        #region Local metadata and modifications

        private XElement LocalMetadata
        {
            get
            {
                if (local_metadata == null)
                {
                    // A missing file starts an empty metadata root. Nothing is written to disk
                    // until SetElementMetadata saves.
                    local_metadata = File.Exists(MetadataFile) ? XElement.Load(MetadataFile) : new XElement("metadata");
                }
                return local_metadata;
            }
        }

        private DataTable Modifications
        {
            get
            {
                if (modifications == null)
                {
                    // The columns are declared before ReadXml so that the file loads into this
                    // fixed schema. in_cache is an int column, and AddModification sets it to 1.
                    modifications = new DataTable("modification");
                    foreach (string column in new string[] { "element_id", "parent_id", "md5", "operation", "modification" })
                    {
                        modifications.Columns.Add(column, typeof(string));
                    }
                    modifications.Columns.Add("in_cache", typeof(int));
                    if (File.Exists(ModificationsFile))
                    {
                        modifications.ReadXml(ModificationsFile);
                    }
                }
                return modifications;
            }
        }

        /// <summary>
        /// The last synchronized state of the element; an element with only its id when it has none.
        /// </summary>
        public XElement GetElementMetadata(string element_id)
        {
            lock (sync)
            {
                // Linear search on the id child; if ids repeat, the first match wins.
                XElement element = LocalMetadata.Elements("element").FirstOrDefault(e => (string)e.Element("id") == element_id);
                // Returns a copy, so callers cannot alter the shared tree outside the lock.
                return element == null ? new XElement("element", new XElement("id", element_id)) : new XElement(element);
            }
        }

        public void SetElementMetadata(string element_id, string parent_id, string hash)
        {
            lock (sync)
            {
                XElement element = LocalMetadata.Elements("element").FirstOrDefault(e => (string)e.Element("id") == element_id);
                if (element == null)
                {
                    element = new XElement("element", new XElement("id", element_id));
                    LocalMetadata.Add(element);
                }
                // A null parent or hash is stored as an empty string. An empty md5 marks an
                // element that is known but has no synchronized hash, and
                // PopulateLocalMetadataFromDoc later fills it for documents.
                element.SetElementValue("parent", parent_id ?? string.Empty);
                element.SetElementValue("md5", hash ?? string.Empty);
                Directory.CreateDirectory(LocalElementCache.RootPath);
                // The whole file is rewritten on each call while the lock is held, so the file and
                // the in-memory tree match.
                LocalMetadata.Save(MetadataFile);
            }
        }

        /// <summary>
        /// Documents of the repository known only by id take their present hash as synchronized.
        /// </summary>
        public void PopulateLocalMetadataFromDoc()
        {
            // GetElementsWithoutHash returns an array snapshot, so SetElementMetadata can change
            // elements during this loop without disturbing the enumeration.
            foreach (XElement element in GetElementsWithoutHash())
            {
                string element_id = (string)element.Element("id");
                // Only parentless entries that still exist in the repository are filled. Pages and
                // documents missing from the repository keep their empty hash.
                if (string.IsNullOrEmpty((string)element.Element("parent")) && Common.repository.ExistsDocument(element_id))
                {
                    SetElementMetadata(element_id, string.Empty, DocumentMetadataWraper.GetDocumentHash(Common.repository.GetDocumentHash(element_id)));
                }
            }
        }

        private XElement[] GetElementsWithoutHash()
        {
            lock (sync)
            {
                return LocalMetadata.Elements("element").Where(e => string.IsNullOrEmpty((string)e.Element("md5"))).ToArray();
            }
        }

        public DataTable GetCacheModifications()
        {
            lock (sync)
            {
                // The caller gets a detached table, so later modifications do not show up in it.
                return Modifications.Copy();
            }
        }

        /// <summary>
        /// The modifications of the document and of its pages.
        /// </summary>
        public DataTable GetDocumentFromCache(string document_id)
        {
            lock (sync)
            {
                // Clone copies only the schema. The rows imported are the document's own row and
                // every row whose parent is the document.
                DataTable rows = Modifications.Clone();
                foreach (DataRow row in Modifications.Rows)
                {
                    if (Convert.ToString(row["element_id"]) == document_id || Convert.ToString(row["parent_id"]) == document_id)
                    {
                        rows.ImportRow(row);
                    }
                }
                return rows;
            }
        }

        private void AddModification(OperationQueue.QueuedOperation item, string md5)
        {
            lock (sync)
            {
                // Select() snapshots the rows, so removing rows inside the loop is allowed. Each
                // element keeps only its latest modification.
                foreach (DataRow old in Modifications.Select().Where(r => Convert.ToString(r["element_id"]) == item.element_id))
                {
                    Modifications.Rows.Remove(old);
                }
                // Values follow the column order: element, parent, md5, operation name, local time
                // in the sortable "s" format, and in_cache set to 1.
                Modifications.Rows.Add(item.element_id, item.parent_id ?? string.Empty, md5 ?? string.Empty, item.operation.ToString(), DateTime.Now.ToString("s"), 1);
                Directory.CreateDirectory(LocalElementCache.RootPath);
                Modifications.WriteXml(ModificationsFile);
            }
        }

        #endregion

        #region Queue

        private void OnEnqueued(object sender, EventArgs e)
        {
            // The check and the set happen together under sync, so only the first of several
            // concurrent Enqueued calls starts a worker. Later calls return and leave their items
            // to the running loop.
            lock (sync)
            {
                if (processing)
                {
                    return;
                }
                processing = true;
            }
            // ProcessQueue runs on a pool thread, so Enqueue returns without waiting for the
            // network work.
            ThreadPool.QueueUserWorkItem(delegate { ProcessQueue(); });
        }

        /// <summary>
        /// Works through the queue until it is empty or synchronization is paused.
        /// </summary>
        private void ProcessQueue()
        {
            OperationQueue.QueuedOperation item = null;
            // The pause flag is checked before each dequeue, so a pause leaves the remaining items
            // queued. The next Enqueue that finds no run active starts a new drain.
            while (!Common.PauseSynchronization && queue.TryDequeue(out item))
            {
                ProcessOperation(item);
            }
            lock (sync)
            {
                // Cleared under sync so that the next Enqueued call can start a new run.
                processing = false;
            }
            // Raised at the end of every run, including a run stopped by a pause.
            if (SynchronizeFinish != null)
            {
                SynchronizeFinish(this, EventArgs.Empty);
            }
        }

        private void ProcessOperation(OperationQueue.QueuedOperation item)
        {
            // This one object is passed to every event for the item. Receive may turn it into a
            // conflict before raising the conflict event.
            LanratoOperation operation = new LanratoOperation(item.element_id, item.parent_id, item.object_type, item.operation, item.source, null, null);
            Raise(DocumentBeginSynchronize, operation);
            try
            {
                // A false result (license error or conflict) raises neither DocumentChanged nor
                // DocumentSynchronizeFailed.
                bool done = item.source == Source.Client ? Send(item) : Receive(item, operation);
                if (done)
                {
                    Raise(DocumentChanged, operation);
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex);
                // Any exception, including a server error body thrown by Send, ends only this
                // item; the loop continues with the next one.
                Raise(DocumentSynchronizeFailed, operation);
            }
        }

        /// <summary>
        /// A local change goes to the server. Update keeps the server's copy, which is already
        /// recorded as synchronized, so nothing is sent.
        /// </summary>
        private bool Send(OperationQueue.QueuedOperation item)
        {
            // Every object type other than Document is treated as a page and addressed under its
            // parent document.
            bool is_page = item.object_type != ObjectType.Document;
            string service = "element/" + Uri.EscapeDataString(item.element_id);
            MemoryStream result = new MemoryStream();
            bool ok = true;
            string md5 = item.md5;
            if (item.operation == Operation.Delete)
            {
                ok = Call(Acciones.DELETE, service, is_page ? item.parent_id : null, null, result);
            }
            else if (item.operation != Operation.Update)
            {
                // Pages send their image and documents send their XML from the repository. The
                // body is buffered so its hash can be computed and the buffer then sent from the
                // start.
                Stream body = is_page ? Common.repository.GetDocumentImage(item.parent_id, item.element_id) : ToStream(Common.repository.Query(item.element_id));
                MemoryStream content = new MemoryStream();
                body.CopyTo(content);
                body.Close();
                content.Seek(0, SeekOrigin.Begin);
                // A hash supplied with the item is kept. Otherwise the hash is the MD5 of the
                // exact bytes sent, for a document the BOM-free UTF-8 XML produced by ToStream.
                if (string.IsNullOrEmpty(md5))
                {
                    md5 = Common.CalculateMD5(content);
                    content.Seek(0, SeekOrigin.Begin);
                }
                ok = Call(Acciones.PUT, service, is_page ? item.parent_id : null, content, result);
            }
            if (!ok)
            {
                // A LicenseError root in the response raises LicenseError with the configured
                // limits and returns false without recording anything. Any other failure throws,
                // with the response text as the message.
                if (IsLicenseError(result))
                {
                    if (LicenseError != null)
                    {
                        LicenseError(this, new LicenseError(Common.maximum_licensed_documents, Common.maximum_licensed_users));
                    }
                    return false;
                }
                throw new InvalidOperationException(new StreamReader(result).ReadToEnd());
            }
            // Recorded only after a successful call, so a failed send leaves no modification row
            // and no new hash.
            AddModification(item, md5);
            if (item.operation != Operation.Update)
            {
                // A delete stores an empty hash, so the element counts as having no synchronized
                // state. Update leaves the stored hash unchanged.
                SetElementMetadata(item.element_id, item.parent_id, item.operation == Operation.Delete ? string.Empty : md5);
            }
            return true;
        }

        /// <summary>
        /// A server change comes to the repository: an element missing locally, or unchanged since
        /// its last synchronization, takes the server copy; one changed on both sides is a
        /// conflict, with both copies kept in the cache for ResolveConflict.
        /// </summary>
        private bool Receive(OperationQueue.QueuedOperation item, LanratoOperation operation)
        {
            bool is_page = item.object_type != ObjectType.Document;
            // Repository calls work on documents, so for a page the parent id is the document to
            // look up.
            string document_id = is_page ? item.parent_id : item.element_id;
            MemoryStream server_copy = new MemoryStream();
            GetElement(item.element_id, item.parent_id, item.object_type, server_copy);
            server_copy.Seek(0, SeekOrigin.Begin);
            // An element that was never synchronized gives an empty string here.
            string synchronized = (string)GetElementMetadata(item.element_id).Element("md5") ?? string.Empty;
            bool exists = Common.repository.ExistsDocument(document_id);

            // Conflict when the document exists locally and the incoming hash is set and differs
            // from the stored one. For example, stored abc, incoming def and document present is a
            // conflict, while incoming empty or abc applies the server copy.
            if (exists && !string.IsNullOrEmpty(item.md5) && item.md5 != synchronized)
            {
                XElement document = Common.repository.Query(document_id);
                // The local document is always cached. For a page both image copies are cached
                // too; for a document, the server XML is cached only when something was
                // downloaded.
                cache.SaveXElement(LocalElementCache.Location.Local, document_id, document);
                if (is_page)
                {
                    using (Stream image = Common.repository.GetDocumentImage(document_id, item.element_id))
                    {
                        cache.SaveStream(LocalElementCache.Location.Local, document_id, item.element_id, image);
                    }
                    cache.SaveStream(LocalElementCache.Location.Server, document_id, item.element_id, server_copy);
                }
                else if (server_copy.Length > 0)
                {
                    cache.SaveXElement(LocalElementCache.Location.Server, document_id, Common.LoadXElementFromStream(server_copy));
                }
                // Rewound so that a conflict handler can read the server copy from the start
                // through element_stream.
                server_copy.Seek(0, SeekOrigin.Begin);
                operation.operation = Operation.Conflict;
                operation.element_stream = server_copy;
                Raise(DocumentSynchronizeConflict, operation);
                return false;
            }

            // The modification is noted first, so the repository change it causes is not sent back.
            string md5 = server_copy.Length == 0 ? string.Empty : Common.CalculateMD5(server_copy);
            AddModification(item, md5);
            server_copy.Seek(0, SeekOrigin.Begin);
            // An empty server copy means the element is gone on the server. A local document is
            // then deleted for good, while for a page nothing local changes.
            if (server_copy.Length == 0)
            {
                if (exists && !is_page)
                {
                    Common.repository.DeleteDefinitely(document_id);
                }
            }
            else if (is_page)
            {
                XElement document = Common.repository.Query(document_id);
                // The page is looked up by guid in the current local document. If it is absent,
                // the image is not applied, but the hash below is still stored.
                XElement page = DocumentWraper.GetAllPages(document).Elements().FirstOrDefault(p => DocumentPageWrapper.GetGuid(p) == item.element_id);
                if (page != null)
                {
                    DocumentPageWrapper.SetImage(page, server_copy);
                    Common.repository.UpdateDocument(document, false);
                }
            }
            else if (exists)
            {
                Common.repository.UpdateDocument(Common.LoadXElementFromStream(server_copy), false);
            }
            else
            {
                Common.repository.AddDocument(Common.LoadXElementFromStream(server_copy));
            }
            // Stored last, so the hash kept is that of the copy just applied, or empty after a
            // deletion.
            SetElementMetadata(item.element_id, item.parent_id, md5);
            return true;
        }

        private static bool IsLicenseError(Stream result)
        {
            try
            {
                // The stream is rewound before and after the check, so Send's later ReadToEnd sees
                // the whole body. A body that is not XML is not treated as a license error.
                result.Seek(0, SeekOrigin.Begin);
                return XElement.Load(result).Name == "LicenseError";
            }
            catch
            {
                return false;
            }
            finally
            {
                result.Seek(0, SeekOrigin.Begin);
            }
        }

        private static Stream ToStream(XElement element)
        {
            // Without a byte order mark, so the hash is that of the UTF-8 text the server keeps.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false));
            element.Save(writer);
            writer.Flush();
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        private void Raise(EventHandler<LanratoOperation> handler, LanratoOperation operation)
        {
            if (handler != null)
            {
                handler(this, operation);
            }
        }

        #endregion
    }
}
