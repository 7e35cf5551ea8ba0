/*
 * Keeps a small local cache of documents waiting for validation, fills it from the server and
 * hands the documents out one at a time. A refresh first drops documents held for more than five
 * minutes. It then pulls batch tickets until at least two documents are cached or a load fails.
 * GetNext takes the oldest cached document and schedules a refresh through the AsyncInvoker. A
 * Mutex serialises changes to the list between callers and that refresh, and QueueUpdated fires as
 * each document is added.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Elredor.WebHelper;
using System.Threading;

namespace Elredor.JalveZo
{
    public class ValidationClientQueue
    {
        /// <summary>
        /// One cached document: its identifiers, the time it was claimed, and the downloaded
        /// streams for its content, its batch entities and its image.
        /// </summary>
        public class Document
        {
            public String batch_id;
            public String idDocument;
            public DateTime ownedByMeAt;

            public MemoryStream streamDocument;
            public MemoryStream streamEntities;
            public MemoryStream streamImage;
        }

        private EventHandler QueueUpdatedHandler;
        public event EventHandler QueueUpdated
        {
            // Subscribes without a lock. It reads the current delegate, builds the combined list
            // and publishes it with CompareExchange. If another thread changed the field in the
            // meantime, the comparison fails and the loop retries on the newer value.
            add
            {
                EventHandler comparand;
                EventHandler queueUpdatedHandler = this.QueueUpdatedHandler;
                do
                {
                    comparand = queueUpdatedHandler;
                    EventHandler updated = (EventHandler)Delegate.Combine(comparand, value);
                    queueUpdatedHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.QueueUpdatedHandler, updated, comparand);
                }
                while (ReferenceEquals(queueUpdatedHandler, comparand) == false);
            }
            // Uses the same retry loop as add but removes the handler, so concurrent add and
            // remove calls do not overwrite each other's change.
            remove
            {
                EventHandler comparand;
                EventHandler queueUpdatedHandler = this.QueueUpdatedHandler;
                do
                {
                    comparand = queueUpdatedHandler;
                    EventHandler updated = (EventHandler)Delegate.Remove(comparand, value);
                    queueUpdatedHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.QueueUpdatedHandler, updated, comparand);
                }
                while ((object)queueUpdatedHandler != (object)comparand);
            }
        }

        /// <summary>
        /// Holds the total the server reported in the last ticket. It is 0 when that total was
        /// unreadable or when the last refresh ended with a failed load.
        /// </summary>
        private long _totalDocuments;

        public long TotalDocumentQueue
        {
            get
            {
                return this._totalDocuments;
            }
        }

        public long CachedDocument
        {
            get
            {
                return _Documents.Count;
            }
        }

        public ValidationClientQueue(SessionValidator session)
        {
            _lockQueue = new Mutex();
            _invoker = new AsyncInvoker();
            _Documents = new List<Document>();
            // Every request of this queue goes through this one wrapper. The session supplies the
            // token placed in each command.
            _client = new WebWrapper(a.l(926021276));
            _session = session;
        }

        private bool RefreshQueueSafeMethod()
        {
            bool bCargoTicket = false;
            _lockQueue.WaitOne();
            try
            {
                // Without a token, nothing is pruned or loaded and the method returns false.
                if (!String.IsNullOrEmpty(_session.Token))
                {
                    // The loop walks backwards so that a removal does not shift entries not yet
                    // checked. A document claimed 301 seconds ago is dropped; one claimed 300
                    // seconds ago stays.
                    for (int iCount = _Documents.Count - 1; iCount >= 0; iCount--)
                    {
                        TimeSpan time = DateTime.Now.Subtract(_Documents[iCount].ownedByMeAt);
                        if (time.TotalSeconds > 300)//si lo tengo para mi hace mas de 5 minutos suelto el nodo
                        {
                            _Documents.Remove(_Documents[iCount]);
                        }
                    }
                    bCargoTicket = true;
                    // One load can add several documents, so the count can pass two. For example,
                    // an empty cache that gets a ticket with three nodes ends up with three
                    // documents, and the loop stops. If two are already cached, no load runs and
                    // true is returned.
                    while (_Documents.Count < 2 && bCargoTicket != false)
                    {
                        bCargoTicket = LoadNextDocument();
                    }

                    if (!bCargoTicket)
                        _totalDocuments = 0;
                }
            }      
            finally
            {
                _lockQueue.ReleaseMutex();
            }
            return bCargoTicket;
        }

        /// <summary>
        /// Downloads the item at url for the batch into the caller's stream and returns the
        /// wrapper's success flag.
        /// </summary>
        private bool LoadStreamItem(String batch_id, String url, MemoryStream iMemoryStreamItem)
        {
            bool result = _client.InvocarSincrono(Acciones.Obtener, a.l(926021417), String.Format(a.l(926021402), _session.Token, url, batch_id), (System.IO.Stream)iMemoryStreamItem);
            return result;
        }

        /// <summary>
        /// Requests the next batch ticket and turns each of its nodes into a cached document. It
        /// returns false when the request fails, when the ticket has no batch url or when the XML
        /// cannot be read. Otherwise the return value is the check made on the last node.
        /// </summary>
        private bool LoadNextDocument()
        {
            MemoryStream iMemoryStreamQueue = new MemoryStream();

            bool result = _client.InvocarSincrono(Acciones.Obtener, a.l(926021417), String.Format(a.l(926021486), _session.Token), (System.IO.Stream)iMemoryStreamQueue);

            if (result)
            {
                try
                {
                    iMemoryStreamQueue.Seek(0, SeekOrigin.Begin);

                    XmlDocument iTicketXml = new XmlDocument();
                    iTicketXml.Load(iMemoryStreamQueue);
                    //leo el ticket del batch
                    String urlTicket = iTicketXml.DocumentElement.GetAttribute(a.l(926021470));
                    String batch_id = iTicketXml.DocumentElement.GetAttribute(a.l(926021449));
                    String queue_total_documents = iTicketXml.DocumentElement.GetAttribute(a.l(926021566));
                    //leo cuantos documentos hay
                    if (!Int64.TryParse(queue_total_documents, out _totalDocuments))
                        _totalDocuments = 0;

                    //si hay doc
                    if (!String.IsNullOrEmpty(urlTicket))
                    {
                        // The batch is downloaded once, and this same stream object goes to every
                        // document from this ticket. Closing it through one document therefore
                        // closes it for all of them.
                        MemoryStream iMemoryStreamBatch = new MemoryStream();
                        //descargo el batch
                        LoadStreamItem(batch_id, urlTicket, iMemoryStreamBatch);

                        // If a node lacks one of the attributes read below, an exception is thrown
                        // and the catch returns false. Documents already added from this ticket
                        // stay cached.
                        foreach (XmlNode xnBatchs in iTicketXml.DocumentElement.SelectNodes(a.l(926021527)))
                        {
                            String urlDocument = xnBatchs.Attributes[a.l(926021514)].Value;
                            String urlImages = xnBatchs.Attributes[a.l(926021605)].Value;

                            //lo cargo como documento a validar
                            Document Item = new Document();
                            Item.batch_id = batch_id;
                            Item.streamEntities = iMemoryStreamBatch;
                            Item.idDocument = xnBatchs.Attributes[a.l(926021589)].Value;
                            Item.streamDocument = new MemoryStream();
                            Item.streamImage = new MemoryStream();
                            Item.ownedByMeAt = DateTime.Now;

                            if (!String.IsNullOrEmpty(urlDocument))
                            {
                                //si es dos busco el documento
                                LoadStreamItem(batch_id, urlDocument, Item.streamDocument);
                            }
                            if (!String.IsNullOrEmpty(urlImages))
                            {
                                //si hay imagen la busco
                                LoadStreamItem(batch_id, urlImages, Item.streamImage);
                            }
                            // The flag is overwritten for each node, so only the last node decides
                            // the result. For example, if node A is complete and node B has no
                            // document url, A is cached and false is returned, which stops the
                            // refresh loop.
                            result = !string.IsNullOrEmpty(Item.batch_id)
                                && !string.IsNullOrEmpty(Item.idDocument)
                                && !string.IsNullOrEmpty(urlTicket)
                                && !string.IsNullOrEmpty(urlDocument);

                            //agrego el documento a la pila
                            if (result)
                            {
                                _Documents.Add(Item);
                                //lanzo el evento que ya tenemos documentos.
                                if (QueueUpdatedHandler != null)
                                    QueueUpdatedHandler(this, new EventArgs());
                            }
                        } 
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return result;
        }

        public Document GetNext()
        {
            _lockQueue.WaitOne();
            try
            {
                // When the cache is empty, the method returns null at once and only schedules a
                // refresh. Callers can retry after QueueUpdated fires.
                if (_Documents.Count == 0)
                {
                    RefreshQueue();
                    return null;
                }
                else
                {
                    Document sendDocument = null;
                    sendDocument = _Documents[0];
                    _Documents.Remove(_Documents[0]);
                    RefreshQueue();
                    return sendDocument;
                }
            }
            finally
            {
                _lockQueue.ReleaseMutex();
            }
        }

        public bool SaveDocument(Document document)
        {
            // The stream is rewound so the whole document is uploaded, not just what follows the
            // position the download left.
            document.streamDocument.Seek(0, SeekOrigin.Begin);
            bool bResult = SaveDocumentStream(document, document.streamDocument, a.l(926021369));
            return bResult;
        }

        public void RefreshQueue()//en discordia (dos threads asincronicos) y bloqueo de accesos
        {
            // Runs the refresh through the AsyncInvoker. The wrapper method returns the bool
            // result as an object.
            _invoker.Invoke(RefreshQueueSafeMethodBox, a.l(926021356));
        }

        public bool ReleaseDocumentsQueue()
        {
            _lockQueue.WaitOne();
            try
            {
                // Closes and nulls the document and entity streams before the list is emptied. The
                // method always returns true.
                foreach (Document doc in _Documents)
                {
                    if (doc.streamDocument != null)
                    {
                        doc.streamDocument.Close();
                        doc.streamDocument.Dispose();
                        doc.streamDocument = null;
                    }
                    if (doc.streamEntities != null)
                    {
                        doc.streamEntities.Close();
                        doc.streamEntities.Dispose();
                        doc.streamEntities = null;
                    }
                }

                _Documents.Clear();
            }
            finally
            {
                _lockQueue.ReleaseMutex();
            }
            return true;
        }

        bool SaveDocumentStream(Document document, Stream documentStream, String comment)
        {
            // The command carries the token, the batch id, the document id and the comment text.
            // The reply stream is created here and is not read afterwards.
            String strComando = String.Format(a.l(926021339), _session.Token, document.batch_id, document.idDocument, comment);
            MemoryStream oReply = new MemoryStream();

            return _client.InvocarAsincrono(Acciones.Guardar, a.l(926021417), strComando, documentStream, ContentType.XML, oReply);
        }

        //------Funciones privadas
        private object RefreshQueueSafeMethodBox()
        {
            return RefreshQueueSafeMethod();
        }

        AsyncInvoker _invoker;

        /// <summary>
        /// Guards _Documents for both public callers and the background refresh.
        /// </summary>
        Mutex _lockQueue;
        WebWrapper _client;
        SessionValidator _session;

        /// <summary>
        /// Ordered oldest first: loads append at the end and GetNext takes index 0.
        /// </summary>
        List<Document> _Documents;
    }
}
