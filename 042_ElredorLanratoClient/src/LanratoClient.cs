/*
 * Connects a local document repository to a server synchronization engine and exposes the result
 * as an ILanratoClient. The constructor builds an OperationQueue and a SyncManager that shares it.
 * It puts the session, repository and connection parameters into static Common fields and
 * subscribes to SyncManager and repository events. A sync run goes Synchronize → AsyncInvoker →
 * RunSynchronization → SynchronizeSyn. That run loads license data, gets a comparison result and
 * recent cache rows from SyncManager, and then walks company, period and remaining documents,
 * turning hash differences into QueuedOperation items. Local edits reported by the repository go
 * through CloseOperation into the same queue. ResolveConflict and the GetElement overloads serve
 * callers between runs.
 */
using System;
using System.Data;
using System.Xml.Linq;
using Elredor.JalveZo;
using System.IO;
using System.Xml.XPath;
using Elredor.NavegaDoc.Data;
using Elredor.DocumentRepository.Interfaces;
using Elredor.Interfaces.ILanratoClient;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.DocumentRepository;
using System.Linq;
using Elredor.Interfaces;
using System.Net;
using System.Collections.Generic;

namespace Elredor.LanratoClient
{
    /// <summary>
    /// Inherits Invoke and the ProcessFinish event from AsyncInvoker and implements the
    /// ILanratoClient contract on top of SyncManager and OperationQueue.
    /// </summary>
    public class LanratoClient : AsyncInvoker, Elredor.Interfaces.ILanratoClient.ILanratoClient
    {

        /// <summary>
        /// Built in the constructor around operationQueue, so the operations queued here are the
        /// ones it works through. It also supplies comparison results, cache rows, element metadata
        /// and server downloads.
        /// </summary>
        private SyncManager syncManager;
        /// <summary>
        /// Single queue that receives both server-side differences found during SynchronizeSyn and
        /// client-side changes reported through CloseOperation and ResolveConflict.
        /// </summary>
        private OperationQueue operationQueue;
        /// <summary>
        /// Backing delegates for the public events below. Each is null until a handler is added,
        /// which is why every raise site checks for null first.
        /// </summary>
        private EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentChangedEvent;
        private EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentBeginSynchronizeEvent;
        private EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentSynchronizeFailedEvent;
        private EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentSynchronizeConflictEvent;
        private EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> LicenseErrorEvent;
        private EventHandler SynchronizeBeginEvent;
        private EventHandler SynchronizeFinishEvent;

        #region events

        /// <summary>
        /// Raised only by relaying SyncManager.DocumentChanged through OnDocumentChanged, with
        /// SyncManager's sender kept.
        /// </summary>
        public event EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentChanged
        {
            // Lock-free add: it reads the current delegate, builds a combined copy and publishes
            // it only if no other thread replaced the field in between.
            add
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentChangedEvent;
                do
                {
                    comparand = handler;
                    // Delegates are immutable, so Combine returns a new invocation list. With a
                    // null comparand it returns value itself, so the first subscriber simply
                    // becomes the field.
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Combine(comparand, value);
                    // CompareExchange writes updated only if the field still holds comparand, and
                    // it returns whatever it found. A different result means another thread won
                    // the race, so the loop retries with that fresh value.
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentChangedEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
            // Same retry loop as add. Delegate.Remove drops the last matching entry, returns the
            // list unchanged if value is not subscribed, and yields null when the only handler is
            // removed.
            remove
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentChangedEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentChangedEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Relayed from SyncManager.DocumentBeginSynchronize through OnDocumentBeginSynchronize. It
        /// uses the same compare-and-swap accessors as DocumentChanged.
        /// </summary>
        public event EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentBeginSynchronize
        {
            add
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentBeginSynchronizeEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentBeginSynchronizeEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentBeginSynchronizeEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentBeginSynchronizeEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Raised by the SyncManager relay, by the catch blocks of DocumentAddition and
        /// DocumentModification, and by OnProcessFinish when the background run reports an error.
        /// The last three pass an operation with an empty id and Operation.ErrorSynchronize.
        /// </summary>
        public event EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentSynchronizeFailed
        {
            add
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentSynchronizeFailedEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentSynchronizeFailedEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentSynchronizeFailedEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentSynchronizeFailedEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Relayed from SyncManager.DocumentSynchronizeConflict. A handler would typically answer
        /// it by calling ResolveConflict with the same LanratoOperation.
        /// </summary>
        public event EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> DocumentSynchronizeConflict
        {
            add
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentSynchronizeConflictEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentSynchronizeConflictEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> handler = DocumentSynchronizeConflictEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LanratoOperation>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref DocumentSynchronizeConflictEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Raised directly by SynchronizeSyn when Common.CheckLicense fails, carrying the summed
        /// document and user limits. It is also relayed from SyncManager.LicenseError.
        /// </summary>
        public event EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> LicenseError
        {
            add
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> handler = LicenseErrorEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref LicenseErrorEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> comparand;
                EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> handler = LicenseErrorEvent;
                do
                {
                    comparand = handler;
                    EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError> updated = (EventHandler<Elredor.Interfaces.ILanratoClient.LicenseError>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref LicenseErrorEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Raised once per run by SynchronizeSyn after the session and license checks pass and
        /// before the comparison starts. Exceptions thrown by its handlers are swallowed.
        /// </summary>
        public event EventHandler SynchronizeBegin
        {
            add
            {
                EventHandler comparand;
                EventHandler handler = SynchronizeBeginEvent;
                do
                {
                    comparand = handler;
                    EventHandler updated = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref SynchronizeBeginEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler handler = SynchronizeBeginEvent;
                do
                {
                    comparand = handler;
                    EventHandler updated = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref SynchronizeBeginEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Raised only when SyncManager signals SynchronizeFinish. SynchronizeSyn itself never
        /// raises it, including on its early false returns.
        /// </summary>
        public event EventHandler SynchronizeFinish
        {
            add
            {
                EventHandler comparand;
                EventHandler handler = SynchronizeFinishEvent;
                do
                {
                    comparand = handler;
                    EventHandler updated = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref SynchronizeFinishEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler handler = SynchronizeFinishEvent;
                do
                {
                    comparand = handler;
                    EventHandler updated = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref SynchronizeFinishEvent, updated, comparand);
                } while ((object)handler != (object)comparand);
            }
        }

        #endregion

        #region public_functions

        /// <summary>
        /// The queue must exist before SyncManager, which receives it. The subscriptions are
        /// attached before Common is filled, and nothing runs until Synchronize is called or the
        /// repository reports a change.
        /// </summary>
        public LanratoClient(Session session, RepositoryHelper repository, ParametrosConexion connectionParams)
        {
            this.operationQueue = new OperationQueue();
            this.syncManager = new SyncManager(this.operationQueue);
            this.syncManager.DocumentChanged += OnDocumentChanged;
            this.syncManager.DocumentBeginSynchronize += OnDocumentBeginSynchronize;
            this.syncManager.DocumentSynchronizeFailed += OnDocumentSynchronizeFailed;
            this.syncManager.DocumentSynchronizeConflict += OnDocumentSynchronizeConflict;
            this.syncManager.SynchronizeFinish += OnSynchronizeFinish;
            this.syncManager.LicenseError += OnLicenseError;
            // ProcessFinish comes from the AsyncInvoker base and reports how the background
            // RunSynchronization call ended.
            this.ProcessFinish += OnProcessFinish;

            // These are static Common fields, so every LanratoClient instance shares them and the
            // most recent constructor call's values replace earlier ones.
            Common.repository = repository;
            // From here on, every change the repository reports is converted by CloseOperation
            // into a client-side queued operation.
            Common.repository.DocumentChanged += OnRepositoryDocumentChanged;
            Common.session = session;
            Common.ConnectionParams = connectionParams;
        }

        /// <summary>
        /// Returns the shared pause flag that PauseSynchronization sets.
        /// </summary>
        public bool IsSynchronizationPaused()
        {
            return Common.PauseSynchronization;
        }

        /// <summary>
        /// Stores the flag only in Common.PauseSynchronization. This method does not stop a run
        /// already in progress.
        /// </summary>
        public void PauseSynchronization(bool pause)
        {
            Common.PauseSynchronization = pause;
        }
		
		/// <summary>
		/// Returns the product table stored by the latest GetProduct call, which runs at the start
		/// of each SynchronizeSyn.
		/// </summary>
		public System.Data.DataTable GetProducts()
        {
            return Common.products;
        }

        /// <summary>
        /// Server document count read from SyncManager metadata in GetProduct. It keeps its
        /// previous value when that metadata or element is missing.
        /// </summary>
        public long GetActualServerDocumentsCount()
        {
            return Common.server_documents_count;
        }

        /// <summary>
        /// Sum of the per-product document limits computed in GetProduct.
        /// </summary>
        public long GetMaxLicensedDocuments()
        {
            return Common.maximum_licensed_documents;
        }

        /// <summary>
        /// Sum of the per-product user limits computed in GetProduct.
        /// </summary>
        public long GetMaxLicensedUsers()
        {
            return Common.maximum_licensed_users;
        }

        /// <summary>
        /// Earliest expiration among licensed products, or DateTime.MaxValue if no licensed row
        /// exists.
        /// </summary>
        public DateTime GetLicenseExpiration()
        {
            return Common.license_expiration;
        }

        /// <summary>
        /// Requeues a conflicting element from the side the caller picks. With use_server, a
        /// document already in the repository gets its stored hash and an Update. A missing
        /// document is downloaded, added and queued as Modify, and the method returns early.
        /// Without use_server, the cached local copy is restored and hashed. Afterwards, for
        /// documents, every page is requeued, cache files are deleted and the operation's streams
        /// are closed. Every path returns true.
        /// </summary>
        public bool ResolveConflict(string element_id, Elredor.Interfaces.ILanratoClient.LanratoOperation lanratoOperation, bool use_server)
        {
            LocalElementCache estructure = new LocalElementCache();
            string element_hash = string.Empty;
            // Any object type other than Document is treated as a page.
            var type = lanratoOperation.objectType == Elredor.Interfaces.ILanratoClient.ObjectType.Document ? Elredor.Interfaces.ILanratoClient.ObjectType.Document : Elredor.Interfaces.ILanratoClient.ObjectType.DocumentPage;
            // A page operation carries its document in ParentId, so this resolves to the owning
            // document whether the conflict is on a document or on one of its pages.
            var document_id = string.IsNullOrEmpty(lanratoOperation.ParentId) ? lanratoOperation.Id : lanratoOperation.ParentId;
            if (use_server)
            {
                bool exists = Common.repository.ExistsDocument(document_id);
                if (exists)
                {
                    // Hashes come from the repository's stored metadata for the document.
                    // GetPageImageHash picks the entry for this page's id.
                    XElement metadata = Common.repository.GetDocumentHash(document_id);
                    if (type == ObjectType.Document)
                    {
                        element_hash = DocumentMetadataWraper.GetDocumentHash(metadata);
                    }
                    else
                    {
                        element_hash = DocumentMetadataWraper.GetPageImageHash(metadata, lanratoOperation.Id);
                    }
                    // Metadata is keyed by the element_id argument, while the queued item below
                    // uses lanratoOperation.Id.
                    this.syncManager.SetElementMetadata(element_id, lanratoOperation.ParentId, element_hash);                
                    EnqueueOperation(lanratoOperation.Id, lanratoOperation.ParentId, string.Empty, element_hash, type, string.Empty, Operation.Update, Source.Client, null);
                }
                else
                {
                    // The repository has no copy, so DocumentAddition(string) downloads the server
                    // document and its page images and stores them. The hash is left empty.
                    DocumentAddition(document_id);
                    element_hash = string.Empty;
                    this.syncManager.SetElementMetadata(element_id, lanratoOperation.ParentId, element_hash);
                    EnqueueOperation(lanratoOperation.Id, lanratoOperation.ParentId, string.Empty, element_hash, type, string.Empty, Operation.Modify, Source.Client, null);
                    // Returning here skips the page loop and the cache and stream cleanup that the
                    // other branches reach.
                    return true;
                }
            }
            else
            {
                // Keeps the client copy: the document is restored from the local cache before its
                // hash is recomputed.
                Common.RestoreDocumentFromCache(document_id);

                // Only a seekable, readable stream can be hashed. Seeking to the start makes the
                // MD5 cover the whole content even if the stream was already read.
                if (lanratoOperation.element_stream != null && lanratoOperation.element_stream.CanSeek && lanratoOperation.element_stream.CanRead)
                {
                    lanratoOperation.element_stream.Seek(0, SeekOrigin.Begin);
                    element_hash = Common.CalculateMD5(lanratoOperation.element_stream);
                }
                else
                {
                    // Without a usable stream, the hash falls back to the child element that
                    // SyncManager's metadata holds for this id. If that element is absent, the MD5
                    // of an empty string is used.
                    XElement mt = this.syncManager.GetElementMetadata(lanratoOperation.Id);
                    XElement md5Element = mt.Element(StringResolver.Resolve(544346896));
                    if (md5Element != null)
                    {
                        element_hash = md5Element.Value;
                    }
                    else
                    {
                        element_hash = Common.CalculateMD5(string.Empty);
                    }
                }
                this.syncManager.SetElementMetadata(element_id, lanratoOperation.ParentId, element_hash);                
                EnqueueOperation(lanratoOperation.Id, lanratoOperation.ParentId, string.Empty, element_hash, type, string.Empty, Operation.Modify, Source.Client, null);
            }

            // Only whole-document conflicts reach this loop, and only when the document is now in
            // the repository. Each of its pages is queued as Modify so pages follow the resolved
            // document.
            if (type == ObjectType.Document && Common.repository.ExistsDocument(document_id))
            {
                XElement actual_document = Common.repository.Query(document_id);
                int pages_count = DocumentWraper.GetPageCount(actual_document);

                // Read once outside the loop. page_hash is filled from it only in the server case,
                // so in the client case every page gets an empty hash.
                XElement document_metadata = Common.repository.GetDocumentHash(lanratoOperation.Id);
                string page_hash = string.Empty;
                // Page indexes are 1-based: for a three-page document the loop asks for pages 1, 2
                // and 3.
                for (int i = 1; i <= pages_count; i++)
                {
                    XElement page = DocumentWraper.GetPage(actual_document, i);
                    string page_guid = DocumentPageWrapper.GetGuid(page);
                    if (use_server)
                    {
                        page_hash = DocumentMetadataWraper.GetPageImageHash(document_metadata, page_guid);
                    }
                    this.syncManager.SetElementMetadata(page_guid, document_id, page_hash);
                    EnqueueOperation(page_guid, document_id, string.Empty, string.Empty, ObjectType.DocumentPage, string.Empty, Operation.Modify, Source.Client, null);
                }
            }
            // Clears the cached files for the document now that its state has been requeued.
            estructure.DeleteAllFiles(document_id);
            // A stream that is already closed reports CanRead as false, so this check also keeps
            // an already-closed stream from being closed a second time.
            if (lanratoOperation.element_stream != null && lanratoOperation.element_stream.CanRead && lanratoOperation.element_stream.CanSeek)
            {
                lanratoOperation.element_stream.Close();
                lanratoOperation.element_stream.Dispose();
            }
            if (lanratoOperation.parent_element_stream != null && lanratoOperation.parent_element_stream.CanRead && lanratoOperation.parent_element_stream.CanSeek)
            {
                lanratoOperation.parent_element_stream.Close();
                lanratoOperation.parent_element_stream.Dispose();
            }

            return true;
                       
        }

        /// <summary>
        /// Hands RunSynchronization to the AsyncInvoker base. Its outcome comes back through
        /// ProcessFinish, and OnProcessFinish turns an error into DocumentSynchronizeFailed.
        /// </summary>
        public void Synchronize()
        {
            Invoke(new AsyncInvoker.MethodInvoker(RunSynchronization), StringResolver.Resolve(544357097));
        }

        /// <summary>
        /// Reads a whole document as XML. For Server it tries the local server cache first and
        /// otherwise downloads through SyncManager into a temporary MemoryStream. For Local it
        /// returns the cached local copy or null. A downloaded copy is not written into the cache
        /// here.
        /// </summary>
        public XElement GetElement(string element_id, SourceLocation source_location)
        {
            LocalElementCache estructure = new LocalElementCache();
            if (source_location == SourceLocation.Server)
            {
                if (estructure.ExistFile(LocalElementCache.Location.Server, element_id))
                {
                    return estructure.GetXElement(LocalElementCache.Location.Server, element_id);
                }
                else
                {
                    MemoryStream memory_stream = new MemoryStream();
                    this.syncManager.GetElement(element_id, string.Empty, ObjectType.Document, memory_stream);
                    // The stream is parsed and then closed, so the caller receives only the
                    // XElement.
                    XElement xelement = Common.LoadXElementFromStream(memory_stream);
                    memory_stream.Close();
                    memory_stream.Dispose();
                    return xelement;
                }
            }
            else
            {
                if (estructure.ExistFile(LocalElementCache.Location.Local, element_id))
                {
                    return estructure.GetXElement(LocalElementCache.Location.Local, element_id);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns a page stream that the caller owns and must close. A server cache miss returns a
        /// new MemoryStream filled by SyncManager, so the Server path never returns null. The Local
        /// path returns null when nothing is cached.
        /// </summary>
        public Stream GetElement(string element_id, string parent_id, SourceLocation source_location)
        {
            LocalElementCache estructure = new LocalElementCache();
            if (source_location == SourceLocation.Server)
            {
                if (estructure.ExistFile(LocalElementCache.Location.Server, parent_id, element_id))
                {
                    return estructure.GetStream(LocalElementCache.Location.Server, parent_id, element_id);
                }
                else
                {
                    Stream memory_stream = new MemoryStream();
                    this.syncManager.GetElement(element_id, parent_id, ObjectType.DocumentPage, memory_stream);
                    return memory_stream;
                }
            }
            else
            {
                if (estructure.ExistFile(LocalElementCache.Location.Local, parent_id, element_id))
                {
                    return estructure.GetStream(LocalElementCache.Location.Local, parent_id, element_id);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Passes the dictionary straight to the queue's cache. SynchronizeSyn later calls
        /// SyncManager.GetDocumentsLikePriority before comparing.
        /// </summary>
        public void SetPrioritySync(Dictionary<string, string> documentsMetadata)
        {
            operationQueue.AddDocumentsToCache(documentsMetadata);
        }

        #endregion

        #region private functions

        /// <summary>
        /// Refreshes license data in Common from the product table returned through the session.
        /// Totals are reset first, so each run recomputes them rather than adding to previous
        /// values. It always returns true.
        /// </summary>
        private bool GetProduct()
        {
            Lanrato lanrato = new Lanrato(Common.session);
            System.Data.DataTable products = lanrato.GetProduct();

            Common.products = products;
            Common.maximum_licensed_documents = 0;
            Common.maximum_licensed_users = 0;
            // MaxValue is the "no expiration found yet" value. The loop lowers it to the earliest
            // expiration of any licensed row.
            Common.license_expiration = DateTime.MaxValue;

            foreach (DataRow r in products.Rows)
            {
                bool licensed = false;
                DateTime licenseExpiration = DateTime.MaxValue;

                // A row counts as licensed when its flag column equals the resolved marker string.
                // The same marker is used by the second check below.
                licensed = Convert.ToString(r[StringResolver.Resolve(544357115)]) == StringResolver.Resolve(544357067);
                // When parsing fails, TryParse sets licenseExpiration to DateTime.MinValue. A
                // licensed row with an unreadable date therefore becomes the earliest expiration.
                DateTime.TryParse(Convert.ToString(r[StringResolver.Resolve(544357075)]), out licenseExpiration);
                // For licensed rows expiring at A and at an earlier B, the result is B. Unlicensed
                // rows never affect the expiration.
                if (licensed && Common.license_expiration > licenseExpiration)
                {
                    Common.license_expiration = licenseExpiration;
                }
                // Only rows passing this second flag check contribute to the limits. For example,
                // matching rows with 50 and 30 in the first count column give
                // maximum_licensed_documents = 80.
                if (Convert.ToString(r[StringResolver.Resolve(544357157)]) == StringResolver.Resolve(544357067))
                {
                    int client_contacts = 0;
                    int client_users = 0;
                    int actual_users = 0;
                    // A cell that does not parse leaves the value at 0, so it adds nothing to the
                    // totals.
                    int.TryParse(Convert.ToString(r[StringResolver.Resolve(544357170)]), out client_contacts);
                    int.TryParse(Convert.ToString(r[StringResolver.Resolve(544357123)]), out client_users);
                    int.TryParse(Convert.ToString(r[StringResolver.Resolve(544357138)]), out actual_users);
                    Common.maximum_licensed_documents += client_contacts;
                    Common.maximum_licensed_users += client_users;
                    // Assigned rather than summed, so the last matching row's user count wins.
                    Common.actual_numbers_users = actual_users;
                }
            }


            // The server document count is taken from SyncManager's element metadata through a
            // resolved XPath. If the metadata or the element is missing, the old count stays. An
            // unparsable value becomes 0.
            XElement metadata = syncManager.GetElementMetadata();
            if (metadata != null)
            {
                var element = metadata.XPathSelectElement(StringResolver.Resolve(544357226));
                if (element != null)
                {
                    long count;
                    long.TryParse(element.Value, out count);
                    Common.server_documents_count = count;
                }
            }
            return true;

        }

        /// <summary>
        /// Runs one synchronization pass synchronously and returns false when the session check,
        /// the license check or the comparison fails. Product data is loaded first so CheckLicense
        /// sees fresh limits. The three passes then handle company documents, period documents and
        /// all remaining documents, in that order.
        /// </summary>
        public bool SynchronizeSyn()
        {
            GetProduct();

            if (!Common.session.checkSession())
            {
                return false;
            }

            if (!Common.CheckLicense())
            {
                if (LicenseErrorEvent != null)
                {
                    LicenseErrorEvent(this, new Elredor.Interfaces.ILanratoClient.LicenseError(Common.maximum_licensed_documents, Common.maximum_licensed_users));
                }
                return false;
            }

            // A throwing SynchronizeBegin handler is ignored here so it cannot abort the run.
            if (SynchronizeBeginEvent != null)
            {
                try
                {
                    SynchronizeBeginEvent(this, new System.EventArgs());
                }
                catch
                {
                }
            }
            syncManager.GetDocumentsLikePriority();

            // The comparison result is an XML list of per-element entries. Each entry is emptied
            // once a local document consumes it (see GetComparisonResult), so later passes only
            // see unmatched entries.
            XElement comparison_result = syncManager.CompareAll();

            if (comparison_result == null)
            {
                return false;
            }

            // Runs after the comparison and before the cache rows are read, and the passes below
            // rely on those rows.
            this.syncManager.PopulateLocalMetadataFromDoc();

            // This table feeds every GetComparisonResult(DataTable) lookup in the three passes.
            DataTable cache_modifications = this.syncManager.GetCacheModifications();
            DocumentAdditions(comparison_result, cache_modifications);
            DocumentModifications(comparison_result, cache_modifications);
            DocumentDeletions(comparison_result, cache_modifications);
            return true;
        }

        /// <summary>
        /// First pass. It pages through repository rows whose type field is Company and compares
        /// each one through DocumentModification. Comparison entries with a Company field not
        /// consumed by that loop are then handed to DocumentAddition, which queues server-side
        /// items.
        /// </summary>
        private void DocumentAdditions(XElement comparison_result, DataTable cache_modifications)
        {
            int maxRows = 100; //numero de filas a recoger cada vez
            int starting = 0; //primera fila a recoger
            bool moreRows = true;
            List<RepositoryHelper.FilterField> filters = new List<RepositoryHelper.FilterField>();
            RepositoryHelper.FilterField filter = new RepositoryHelper.FilterField();
            filter.fieldName = StringResolver.Resolve(544357194);
            filter.indexName = StringResolver.Resolve(544357209);
            filter.value = DocumentEnums.Type.Company.ToString();
            filters.Add(filter);
            List<RepositoryHelper.OrderField> orders = new List<RepositoryHelper.OrderField>();
            RepositoryHelper.OrderField order = new RepositoryHelper.OrderField();
            order.fieldName = StringResolver.Resolve(544357286);
            order.indexName = StringResolver.Resolve(544357209);
            order.direction = StringResolver.Resolve(544357309);
            orders.Add(order);
            // Paging ends at the first empty page. With 230 company rows, the queries start at 0,
            // 100, 200 and 230, and the last one returns nothing.
            while (moreRows) //seguir hasta que vuelva sin ninguna
            {
                XElement ret = Common.repository.Query(StringResolver.Resolve(544357209), filters, orders, starting, maxRows, StringResolver.Resolve(544357256));
                
                int rowCount = ret.Elements(StringResolver.Resolve(544357268)).Count();
                
                moreRows = rowCount != 0; //Con 0 salir
                starting += rowCount; //la siguiente fila a recoger es la que está detrás de la última de la recogida actual  

                foreach (XElement document in ret.Elements(StringResolver.Resolve(544357268)))
                {
                    DocumentModification(document, comparison_result, cache_modifications);
                }
            }

            // Built from the shared XPath template with the entry element name, a field name and
            // the Company type name. It selects the Company comparison entries still present.
            IEnumerable<XElement> items = comparison_result.XPathSelectElements(String.Format(StringResolver.Resolve(544357347), StringResolver.Resolve(544355918), StringResolver.Resolve(544357316), DocumentEnums.QDocTypes.Company.ToString()));
            foreach (XElement item in items)
            {
                DocumentAddition(item, cache_modifications);
            }
        }

        /// <summary>
        /// Second pass, the same as the first but for Period documents, followed by the unconsumed
        /// Period comparison entries.
        /// </summary>
        private void DocumentModifications(XElement comparison_result, DataTable cache_modifications)
        {
            int maxRows = 100; //numero de filas a recoger cada vez
            int starting = 0; //primera fila a recoger
            bool moreRows = true;

            List<RepositoryHelper.FilterField> filters = new List<RepositoryHelper.FilterField>();
            RepositoryHelper.FilterField filter = new RepositoryHelper.FilterField();
            filter.fieldName = StringResolver.Resolve(544357194);
            filter.indexName = StringResolver.Resolve(544357209);
            filter.value = DocumentEnums.Type.Period.ToString();
            filters.Add(filter);
            List<RepositoryHelper.OrderField> orders = new List<RepositoryHelper.OrderField>();
            RepositoryHelper.OrderField order = new RepositoryHelper.OrderField();
            order.fieldName = StringResolver.Resolve(544357286);
            order.indexName = StringResolver.Resolve(544357209);
            order.direction = StringResolver.Resolve(544357309);
            orders.Add(order);

            // Uses the same paging as DocumentAdditions. The starting offset moves by the number
            // of rows actually returned, not by maxRows.
            while (moreRows) //seguir hasta que vuelva sin ninguna
            {
                XElement ret = Common.repository.Query(StringResolver.Resolve(544357209), filters, orders, starting, maxRows, StringResolver.Resolve(544357256));
                
                int rowCount = ret.Elements(StringResolver.Resolve(544357268)).Count();
                
                moreRows = rowCount != 0;

                starting += rowCount;

                foreach (XElement document in ret.Elements(StringResolver.Resolve(544357268)))
                {
                    DocumentModification(document, comparison_result, cache_modifications);
                }
            }

            IEnumerable<XElement> items = comparison_result.XPathSelectElements(String.Format(StringResolver.Resolve(544357347), StringResolver.Resolve(544355918), StringResolver.Resolve(544357316), DocumentEnums.QDocTypes.Period.ToString()));
            foreach (XElement document in items)
            {
                DocumentAddition(document, cache_modifications);
            }
        }

        /// <summary>
        /// Third pass. It pages through every repository row without a filter and compares each one
        /// that is neither Company nor Period. Every comparison entry still left is then passed to
        /// DocumentAddition, which skips entries already emptied.
        /// </summary>
        private void DocumentDeletions(XElement comparison_result, DataTable cache_modifications)
        {
            int maxRows = 100; //numero de filas a recoger cada vez
            int starting = 0; //primera fila a recoger
            bool moreRows = true; //true hasta que no quede nada a recoger
            List<RepositoryHelper.OrderField> orders = new List<RepositoryHelper.OrderField>();
            RepositoryHelper.OrderField order = new RepositoryHelper.OrderField();
            order.fieldName = StringResolver.Resolve(544357286);
            order.indexName = StringResolver.Resolve(544357209);
            order.direction = StringResolver.Resolve(544357309);
            orders.Add(order);



            while (moreRows) //seguir hasta que vuelva sin ninguna
            {
                XElement ret = Common.repository.Query(StringResolver.Resolve(544357209), null, orders, starting, maxRows, StringResolver.Resolve(544357256));

                int rowCount = ret.Elements(StringResolver.Resolve(544357268)).Count(); //Recoger el número de filas recogidas
                moreRows = rowCount != 0; //Con 0 salir
                starting += rowCount; //la siguiente fila a recoger es la que está detrás de la última de la recogida actual  

                foreach (XElement document in ret.Elements(StringResolver.Resolve(544357268)))
                {
                    // Types are compared in upper case, so the case of the stored type value does
                    // not matter.
                    if (document.Element(StringResolver.Resolve(544357336)).Value.ToUpper() != DocumentEnums.Type.Company.ToString().ToUpper() && document.Element(StringResolver.Resolve(544357336)).Value.ToUpper() != DocumentEnums.Type.Period.ToString().ToUpper())
                    {
                        DocumentModification(document, comparison_result, cache_modifications);
                    }
                }
            }

            // Takes every entry element, not just one type. Entries consumed by earlier passes
            // have no children and return immediately in DocumentAddition.
            foreach (XElement document in comparison_result.Elements(StringResolver.Resolve(544355918)))
            {
                DocumentAddition(document, cache_modifications);
            }
        }

        /// <summary>
        /// Queues one server-side comparison entry. It reads the id, parent, method and object type
        /// children when present, takes the entry's hash and operation, checks the cache row for
        /// the same id, and enqueues with Source.Server unless GetOperation says nothing is needed.
        /// Any exception is logged and reported through DocumentSynchronizeFailed with an empty id.
        /// </summary>
        private void DocumentAddition(XElement document, DataTable cache_modifications)
        {
            try
            {
                // An entry emptied by GetComparisonResult has no children, so this check skips
                // items already handled against a local document.
                if (!document.HasElements)
                {
                    return;
                }
                string element_id = string.Empty;
                string parent_id = string.Empty;
                string md5 = string.Empty;
                string method = string.Empty;
                string object_type = string.Empty;
                if (document.Element(StringResolver.Resolve(544346690)) != null)
                {
                    element_id = document.Element(StringResolver.Resolve(544346690)).Value;
                }
                if (document.Element(StringResolver.Resolve(544346917)) != null)
                {
                    parent_id = document.Element(StringResolver.Resolve(544346917)).Value;
                }
                md5 = string.Empty;
                if (document.Element(StringResolver.Resolve(544357316)) != null)
                {
                    method = document.Element(StringResolver.Resolve(544357316)).Value;
                }
                if (document.Element(StringResolver.Resolve(544346860)) != null)
                {
                    object_type = document.Element(StringResolver.Resolve(544346860)).Value;
                }

                // When the entry has no method value, its object type name is used as the method.
                if (string.IsNullOrEmpty(method))
                {
                    method = object_type;
                }

                Operation method_operation = Operation.None;
                // This call also empties the entry, so the same item is not queued again by a
                // later pass.
                GetComparisonResult(document, element_id, ref md5, ref method_operation);

                string comparison_client_md5 = string.Empty;
                bool in_cache = false;
                Operation cache_operation = Operation.None;
                GetComparisonResult(cache_modifications, element_id, ref comparison_client_md5, ref cache_operation, ref in_cache);

                // No local hash is passed. The item is queued when either the cached hash or the
                // server hash is non-empty, unless the method is Delete. With both hashes empty,
                // it is skipped.
                Operation operation = GetOperation(element_id, comparison_client_md5, string.Empty, md5, method_operation);
                if (operation != Operation.Operation_not_needed)
                {
                    ObjectType object_type_operation = ObjectType.Document;
                    try
                    {
                        // Parsing ignores case. An unknown type name leaves the default Document
                        // instead of failing the whole entry.
                        object_type_operation = (ObjectType)Enum.Parse(typeof(ObjectType), object_type, true);
                    }
                    catch
                    {
                        //catch-nothing
                    }
                    EnqueueOperation(element_id, parent_id, string.Empty, comparison_client_md5, object_type_operation, method, operation, Source.Server, null);
                }
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex);
                if (DocumentSynchronizeFailedEvent != null)
                {
                    DocumentSynchronizeFailedEvent(this, new Elredor.Interfaces.ILanratoClient.LanratoOperation(string.Empty, ObjectType.Document, Operation.ErrorSynchronize, Source.Server));
                }
            }
        }

        /// <summary>
        /// Compares one repository row with its comparison entry and the cache. The row's id must
        /// exist in the repository, or it is skipped. The local document hash, the entry's hash and
        /// method, and the cached hash feed GetOperation, and the document is queued if needed. Its
        /// pages are then handled the same way.
        /// </summary>
        private void DocumentModification(XElement document, XElement comparison_result, DataTable cache_modifications)
        {
            try
            {
                Operation method_d = Operation.None;
                // Element throws a NullReferenceException here if the row lacks the id child. The
                // catch below logs it and raises DocumentSynchronizeFailed.
                string element_id = document.Element(StringResolver.Resolve(544356391)).Value;
                if (!Common.repository.ExistsDocument(element_id))
                {
                    return;
                }
                XElement actual_document = Common.repository.Query(element_id);

                XElement block_metas = Common.repository.GetDocumentHash(element_id);
                string doc_md5 = DocumentMetadataWraper.GetDocumentHash(block_metas);

                string comparison_md5_d = string.Empty;
                // Finds this document's comparison entry with the XPath template, using the id
                // field and element_id. A null result leaves the hash empty and the method None.
                XElement comparison_element = comparison_result.XPathSelectElement(String.Format(StringResolver.Resolve(544357347), StringResolver.Resolve(544355918), StringResolver.Resolve(544346690), element_id));
                GetComparisonResult(comparison_element, element_id, ref comparison_md5_d, ref method_d);

                string ubq_doc_id_d = string.Empty;
                bool in_cache = false;
                Operation operation_d = Operation.None;
                GetComparisonResult(cache_modifications, element_id, ref ubq_doc_id_d, ref operation_d, ref in_cache);

                // The operation read from the cache row is replaced here. Only the cached hash
                // from that lookup feeds the decision.
                operation_d = GetOperation(element_id, ubq_doc_id_d, doc_md5, comparison_md5_d, method_d);
                
                if (operation_d != Operation.Operation_not_needed)
                {
                    // The document's root element name becomes the method. The extended fields
                    // carry the company and period ids and the host name.
                    EnqueueOperation(element_id, String.Empty, doc_md5, ubq_doc_id_d, ObjectType.Document, actual_document.Name.ToString(), operation_d, Source.Server, GetExtendedFields(actual_document));
                }

                // Pages are compared even when the document itself needs no operation. An
                // exception above skips them.
                DocumentModificationPage(comparison_result, cache_modifications, actual_document);
            }
            catch (Exception ex)
            {
                Common.WriteLog(ex);
                if (DocumentSynchronizeFailedEvent != null)
                {
                    DocumentSynchronizeFailedEvent(this, new Elredor.Interfaces.ILanratoClient.LanratoOperation(string.Empty, ObjectType.Document, Operation.ErrorSynchronize, Source.Server));
                }
            }
        }

        /// <summary>
        /// Runs the same three-way hash comparison for each page of a document. The page's local
        /// hash comes from the repository metadata, and the page's comparison entry is consumed. A
        /// queued page carries the document id as its parent and the document's extended fields.
        /// </summary>
        private void DocumentModificationPage(XElement comparison_result, DataTable cache_modifications, XElement actual_document)
        {
            var document_id = DocumentWraper.GetGuid(actual_document);
            var block_metas = Common.repository.GetDocumentHash(document_id);

            XElement pages = DocumentWraper.GetAllPages(actual_document);
            // A document with no pages element queues nothing here.
            if (pages != null)
            {
                foreach (XElement page in pages.Elements())
                {
                    var page_guid = DocumentPageWrapper.GetGuid(page);
                    var page_md5 = DocumentMetadataWraper.GetPageImageHash(block_metas, page_guid);

                    Operation operation_p = Operation.None;
                    string comparison_md5_p = string.Empty;
                    Operation method_p = Operation.None;
                    XElement XprototypePageP = comparison_result.XPathSelectElement(String.Format(StringResolver.Resolve(544357347), StringResolver.Resolve(544355918), StringResolver.Resolve(544346690), page_guid));
                    GetComparisonResult(XprototypePageP, page_guid, ref comparison_md5_p, ref method_p);

                    string ubq_doc_id_p = string.Empty;
                    bool in_cache = false;
                    GetComparisonResult(cache_modifications, page_guid, ref ubq_doc_id_p, ref operation_p, ref in_cache);

                    operation_p = GetOperation(page_guid, ubq_doc_id_p, page_md5, comparison_md5_p, method_p);
                    if (operation_p != Operation.Operation_not_needed)
                    {
                        EnqueueOperation(page_guid, document_id, page_md5, ubq_doc_id_p, ObjectType.DocumentPage, string.Empty, operation_p, Source.Server, GetExtendedFields(actual_document));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the arguments into a new QueuedOperation and adds it to the shared queue. The
        /// returned item is not used by the callers in this class.
        /// </summary>
        private OperationQueue.QueuedOperation EnqueueOperation(string element_id, string parent_id, string md5, string client_md5, ObjectType object_type, string method, Operation operation, Source source, Dictionary<string, string> extended_fields)
        {
            OperationQueue.QueuedOperation item = new OperationQueue.QueuedOperation();
            item.element_id = element_id;
            item.parent_id = parent_id;
            item.md5 = md5;
            item.client_md5 = client_md5;
            item.object_type = object_type;
            item.method = method;
            item.operation = operation;
            item.source = source;
            item.extended_fields = extended_fields;
            operationQueue.Enqueue(item);
            return item;
        }

        /// <summary>
        /// Downloads a server document and its page images into the repository. The XML is added
        /// first. Each page is then fetched by its GUID, its image is set and the document is saved
        /// again.
        /// </summary>
        private void DocumentAddition(string document_id)
        {
            XElement document = GetElement(document_id, SourceLocation.Server);
            Common.repository.AddDocument(document);
            int pages_count = DocumentWraper.GetPageCount(document);
            for (int index = 1; index <= pages_count; index++)
            {
                // The document is re-read from the repository on each page, so each image is set
                // on the copy that holds the images saved before it.
                XElement actual_document = Common.repository.Query(document_id);
                XElement page = DocumentWraper.GetPage(actual_document, index);
                var guid = DocumentPageWrapper.GetGuid(page);
                Stream stream = GetElement(guid, document_id, SourceLocation.Server);
                // Server lookups always return a stream, but its content depends on SyncManager.
                // The stream is closed after the image is copied into the page.
                if (stream != null)
                {
                    DocumentPageWrapper.SetImage(page, stream);
                    stream.Close();
                    stream.Dispose();
                    Common.repository.UpdateDocument(actual_document, false);
                }
            }
        }

        /// <summary>
        /// Reads the method and hash from a comparison entry and then empties it. An unparsable or
        /// missing method leaves the caller's value unchanged, normally None. A missing hash keeps
        /// md5 as passed.
        /// </summary>
        private void GetComparisonResult(XElement comparison_element, string element_id, ref string md5, ref Operation method)
        {
            if (comparison_element != null)
            {
                try
                {
                    method = (Operation)Enum.Parse(typeof(Operation), comparison_element.Element(StringResolver.Resolve(544356249)).Value, true);
                }
                catch
                {
                }
                XElement hash = comparison_element.Element(StringResolver.Resolve(544346896));
                if (hash != null)
                {
                    md5 = hash.Value;
                }
                // RemoveAll deletes the children and attributes. This emptying is how later passes
                // recognise an entry as already consumed.
                comparison_element.RemoveAll();
            }
        }

        /// <summary>
        /// Looks up the first cache row matching the id and fills the hash, operation and a
        /// recent-change flag. When no row matches, all ref values stay as they were.
        /// </summary>
        private void GetComparisonResult(DataTable cache_modifications, string element_id, ref string md5, ref Operation operation, ref bool in_cache)
        {
            // Single quotes are doubled because DataTable.Select expressions use quoted string
            // literals. A null id is treated as empty.
            DataRow[] rows = cache_modifications.Select(string.Format(StringResolver.Resolve(544356404), (element_id ?? string.Empty).Replace("'", "''")));
            if (rows.Length > 0)
            {
                md5 = Convert.ToString(rows[0][StringResolver.Resolve(544354461)]);
                string cache_operation = Convert.ToString(rows[0][StringResolver.Resolve(544356357)]);
                try
                {
                    operation = (Operation)Enum.Parse(typeof(Operation), cache_operation, true);
                }
                catch
                {
                }
                // The flag column must be non-zero, and the row's modification time must also be
                // less than 10 minutes before now. For example, 4 minutes ago gives true and 12
                // minutes ago gives false.
                in_cache = Convert.ToInt32(rows[0][StringResolver.Resolve(544356383)]) != 0;
                if (in_cache)
                {
                    DateTime modification = DateTime.MinValue;
                    // An unparsable time stays DateTime.MinValue, so the span is huge and in_cache
                    // becomes false.
                    DateTime.TryParse(Convert.ToString(rows[0][StringResolver.Resolve(544356467)]), out modification);
                    TimeSpan span = DateTime.Now - modification;
                    in_cache = span.TotalMinutes < 10;
                }
            }
        }

        /// <summary>
        /// Decides whether anything must be queued. Operation.None here means "queue it", leaving
        /// the real action to the queue, and Operation_not_needed means "skip". A delete with no
        /// local hash is skipped, and a delete with a local hash is queued. Otherwise the item is
        /// queued when the local hash differs from either the cached or the compared hash. For
        /// example, local "a", cached "a" and compared "b" give None, while all three "a" give
        /// Operation_not_needed.
        /// </summary>
        private Operation GetOperation(string element_id, string comparison_client_md5, string document_md5, string element_md5, Operation method)
        {
            if (method == Operation.Delete && string.IsNullOrEmpty(document_md5))
            {
                return Operation.Operation_not_needed;
            }
            else if (!string.IsNullOrEmpty(document_md5) && method == Operation.Delete)
            {
                return Operation.None;
            }
            else if (document_md5 != comparison_client_md5 || document_md5 != element_md5)
            {
                return Operation.None;
            }
            return Operation.Operation_not_needed;
        }

        /// <summary>
        /// Turns a repository change into a client-side queued operation, recursing into child
        /// operations. The change is dropped, with its children, when the cache row for the id
        /// shows a change within the last 10 minutes.
        /// </summary>
        private void CloseOperation(Elredor.DocumentRepository.Interfaces.RepositoryOperation operation)
        {
            // The item is built before the cache check, so the repository is queried for
            // non-delete changes even when the change is then dropped.
            var item = GetQueuedOperation(operation);
            DataTable cache_modifications = this.syncManager.GetDocumentFromCache(operation.Id);
            Operation client_operation = Operation.None;
            string comparison_client_md5 = string.Empty;
            bool in_cache = false;
            GetComparisonResult(cache_modifications, operation.Id, ref comparison_client_md5, ref client_operation, ref in_cache);
            if (in_cache)
            {
                return;
            }
            operationQueue.Enqueue(item);
            // Deletes do not recurse. Child operations of a delete are never queued from here.
            if (operation.Operation == Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.Delete || operation.Operation == Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.DeleteAttachment)
            {
                return;
            }
            // Children are enqueued after their parent, so a document's pages follow the document
            // in the queue.
            if (operation.ChildOperations != null)
            {
                foreach (var childOperation in operation.ChildOperations.Values)
                {
                    CloseOperation(childOperation);
                }
            }
        }

        /// <summary>
        /// Maps a repository operation onto a QueuedOperation with Source.Client. The parent id
        /// comes from ParentOperation when present. client_md5 is left unset.
        /// </summary>
        private OperationQueue.QueuedOperation GetQueuedOperation(Elredor.DocumentRepository.Interfaces.RepositoryOperation operation)
        {
            OperationQueue.QueuedOperation item = new OperationQueue.QueuedOperation();
            item.element_id = operation.Id;
            if (operation.ParentOperation != null)
            {
                item.parent_id = operation.ParentOperation.Id;
            }
            item.md5 = operation.Hash;
            item.object_type = GetObjectType(operation);
            item.operation = GetOperation(operation);
            item.source = Source.Client;

            XElement document = null;
            // Deleted items cannot be queried. For them the method stays unset and the extended
            // fields hold only the host entry.
            if (operation.Operation != Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.Delete && operation.Operation != Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.DeleteAttachment)
            {
                if (item.object_type == ObjectType.Document)
                {
                    document = Common.repository.Query(operation.Id);
                }
                else if (item.object_type == ObjectType.DocumentPage && operation.ParentOperation != null)
                {
                    document = Common.repository.Query(operation.ParentOperation.Id);
                }
            }
            if (document != null)
            {
                item.method = document.Name.ToString();
            }
            item.extended_fields = GetExtendedFields(document);
            return item;
        }

        /// <summary>
        /// Translates repository actions into sync operations. Moves become Create, Delete and
        /// DeleteAttachment both become Delete, and AttachmenttMove or any unlisted value stays
        /// None.
        /// </summary>
        private Operation GetOperation(Elredor.DocumentRepository.Interfaces.RepositoryOperation operation)
        {
            Operation method = Operation.None;
            switch (operation.Operation)
            {
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.Create:
                    method = Operation.Create;
                    break;
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.Update:
                    method = Operation.Modify;
                    break;
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.Delete:
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.DeleteAttachment:
                    method = Operation.Delete;
                    break;
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.Move:
                    method = Operation.Create;
                    break;
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationEnum.AttachmenttMove:
                    break;
                default:
                    break;
            }
            return method;
        }

        /// <summary>
        /// Page targets map to DocumentPage. Every other target, including unlisted ones, maps to
        /// Document.
        /// </summary>
        private ObjectType GetObjectType(Elredor.DocumentRepository.Interfaces.RepositoryOperation operation)
        {
            ObjectType type = ObjectType.Document;
            switch (operation.Target)
            {
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationTargetEnum.Document:
                    type = ObjectType.Document;
                    break;
                case Elredor.DocumentRepository.Interfaces.RepositoryOperationTargetEnum.Page:
                    type = ObjectType.DocumentPage;
                    break;
                default:
                    break;
            }
            return type;
        }

        /// <summary>
        /// Builds the extra fields sent with a queued item. For a document it records the company
        /// and period ids its type provides and the type name. The host name is always added, so a
        /// null document yields a dictionary holding only that entry.
        /// </summary>
        private Dictionary<string, string> GetExtendedFields(XElement document)
        {
            Dictionary<string, string> extended_fields = new Dictionary<string, string>();

            if (document != null)
            {
                // The root element name must name a QDocTypes value, ignoring case. Enum.Parse
                // throws ArgumentException for any other name.
                DocumentEnums.QDocTypes type = (DocumentEnums.QDocTypes)Enum.Parse(typeof(DocumentEnums.QDocTypes), Convert.ToString(document.Name), true);

                switch (type)
                {
                    case DocumentEnums.QDocTypes.Document:
                        extended_fields[ElredorUser.TypePermission.Company.ToString()] = DocumentWraper.GetGUIDCompany(document);
                        extended_fields[ElredorUser.TypePermission.Period.ToString()] = DocumentWraper.GetGUIDPeriod(document);
                        break;
                    case DocumentEnums.QDocTypes.Company:
                        extended_fields[ElredorUser.TypePermission.Company.ToString()] = DocumentCompanyWrapper.GetCompanyGuid(document);
                        // A company has no period, so the period entry is present but empty.
                        extended_fields[ElredorUser.TypePermission.Period.ToString()] = string.Empty;
                        break;
                    case DocumentEnums.QDocTypes.Period:
                        extended_fields[ElredorUser.TypePermission.Company.ToString()] = DocumentPeriodWrapper.GetCompanyGuid(document);
                        extended_fields[ElredorUser.TypePermission.Period.ToString()] = DocumentPeriodWrapper.GetPeriodGuid(document);
                        break;
                    default:
                        break;
                }

                extended_fields[StringResolver.Resolve(544357316)] = Convert.ToString(type);

            }

            // Incluir datos del cliente                
            extended_fields.Add(StringResolver.Resolve(544356419), Dns.GetHostName());

            return extended_fields;
        }

        #endregion

        #region events_functions

        /// <summary>
        /// Every repository change passes through CloseOperation. This handler was attached to the
        /// shared repository in the constructor.
        /// </summary>
        private void OnRepositoryDocumentChanged(object sender, Elredor.DocumentRepository.Interfaces.RepositoryOperation e)
        {

            CloseOperation(e);

        }

        /// <summary>
        /// Forwards the event with SyncManager's original sender.
        /// </summary>
        private void OnDocumentChanged(object sender, Elredor.Interfaces.ILanratoClient.LanratoOperation e)
        {
            if (DocumentChangedEvent != null)
            {
                DocumentChangedEvent(sender, e);
            }
        }

        /// <summary>
        /// Forwards the event with SyncManager's original sender.
        /// </summary>
        private void OnDocumentBeginSynchronize(object sender, Elredor.Interfaces.ILanratoClient.LanratoOperation e)
        {
            if (DocumentBeginSynchronizeEvent != null)
            {
                DocumentBeginSynchronizeEvent(sender, e);
            }
        }

        /// <summary>
        /// Forwards SyncManager failures unchanged. The failures raised inside this class use this
        /// as the sender instead.
        /// </summary>
        private void OnDocumentSynchronizeFailed(object sender, Elredor.Interfaces.ILanratoClient.LanratoOperation e)
        {
            if (DocumentSynchronizeFailedEvent != null)
            {
                DocumentSynchronizeFailedEvent(sender, e);
            }
        }

        /// <summary>
        /// Forwards the conflict unchanged. Its LanratoOperation is what ResolveConflict expects
        /// back.
        /// </summary>
        private void OnDocumentSynchronizeConflict(object sender, Elredor.Interfaces.ILanratoClient.LanratoOperation e)
        {
            if (DocumentSynchronizeConflictEvent != null)
            {
                DocumentSynchronizeConflictEvent(sender, e);
            }
        }

        /// <summary>
        /// Raises with this as the sender and fresh EventArgs rather than forwarding SyncManager's
        /// arguments.
        /// </summary>
        private void OnSynchronizeFinish(object sender, System.EventArgs e)
        {
            if (SynchronizeFinishEvent != null)
            {
                SynchronizeFinishEvent(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Re-raises with this as the sender, keeping the limits in e.
        /// </summary>
        private void OnLicenseError(object sender, Elredor.Interfaces.ILanratoClient.LicenseError e)
        {
            if (LicenseErrorEvent != null)
            {
                LicenseErrorEvent(this, e);
            }
        }

        /// <summary>
        /// Only runs that ended with an error are reported. A run that returned false without
        /// throwing raises nothing here.
        /// </summary>
        private void OnProcessFinish(AsyncInvokerEventArgs e)
        {
            if (e.Error != null && DocumentSynchronizeFailedEvent != null)
            {
                DocumentSynchronizeFailedEvent(this, new Elredor.Interfaces.ILanratoClient.LanratoOperation(string.Empty, ObjectType.Document, Operation.ErrorSynchronize, Source.Server));
            }
        }

        /// <summary>
        /// Adapts SynchronizeSyn to AsyncInvoker.MethodInvoker, so its bool result is boxed as an
        /// object.
        /// </summary>
        private object RunSynchronization()
        {
            return SynchronizeSyn();
        }

        #endregion

    }
}
