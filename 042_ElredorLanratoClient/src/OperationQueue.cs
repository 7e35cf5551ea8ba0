/*
 * Holds the synchronization work that producers and a consumer share. Enqueue adds an operation
 * under a lock and then raises Enqueued outside the lock, so handlers run without holding it. A
 * consumer drains the queue with TryDequeue until it returns false. Separately,
 * AddDocumentsToCache merges document ids with their metadata into a set, and TakeDocumentsToCache
 * hands the whole set over and empties it in one step.
 */
using System;
using System.Collections.Generic;
using Elredor.Interfaces.ILanratoClient;

namespace Elredor.LanratoClient
{
    /// <summary>
    /// Operations waiting to be synchronized, in arrival order, and the documents asked for ahead
    /// of the others (SetPrioritySync).
    /// </summary>
    public class OperationQueue
    {
        public class QueuedOperation
        {
            public string element_id;
            public string parent_id;
            public string md5;
            public string client_md5;
            public ObjectType object_type;
            public string method;
            public Operation operation;
            public Source source;
            public Dictionary<string, string> extended_fields;
        }

        private readonly Queue<QueuedOperation> operations = new Queue<QueuedOperation>();
        /// <summary>
        /// Keyed by document id, so adding an id again overwrites its value instead of duplicating
        /// it. Each id is therefore handed out once per take.
        /// </summary>
        private readonly Dictionary<string, string> documents_to_cache = new Dictionary<string, string>();

        public event EventHandler Enqueued;

        public void Enqueue(QueuedOperation item)
        {
            lock (operations)
            {
                operations.Enqueue(item);
            }
            // Copied to a local so that a handler removed on another thread between the check and
            // the call cannot lead to a call on null.
            EventHandler handler = Enqueued;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public bool TryDequeue(out QueuedOperation item)
        {
            lock (operations)
            {
                // An empty queue gives false with item set to null. The count check and Dequeue
                // share the lock, so two consumers cannot both take the last item.
                item = operations.Count > 0 ? operations.Dequeue() : null;
                return item != null;
            }
        }

        public void AddDocumentsToCache(Dictionary<string, string> documentsMetadata)
        {
            lock (documents_to_cache)
            {
                foreach (KeyValuePair<string, string> document in documentsMetadata)
                {
                    documents_to_cache[document.Key] = document.Value;
                }
            }
        }

        public Dictionary<string, string> TakeDocumentsToCache()
        {
            lock (documents_to_cache)
            {
                // The copy and the clear happen under one lock, so an id added concurrently lands
                // in either this batch or the next one and is not lost.
                Dictionary<string, string> documents = new Dictionary<string, string>(documents_to_cache);
                documents_to_cache.Clear();
                return documents;
            }
        }
    }
}
