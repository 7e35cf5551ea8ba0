/*
 * Connects managed event handlers to the COM control's connection point for its event interface.
 * Each add_ method takes a lock on the provider and, on first use, finds the connection point
 * through Init. It then creates a new _DFiScnEvents_SinkHelper that holds only that one delegate,
 * advises it to obtain a cookie, and records the helper in a shared list. Each remove_ method
 * finds the first helper whose delegate of that kind equals the given one, drops it from the list
 * and unadvises its cookie. When the list becomes empty, the connection point is released and the
 * state is reset, so the next add starts over. The constructor supplies the container, and Dispose
 * passes cleanup to ReleaseSinks.
 */
namespace FiScnLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    internal sealed partial class _DFiScnEvents_EventProvider : _DFiScnEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once from the constructor's argument. Init queries it again each time the connection
        /// point has been released.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per add call, in the order the calls were made, covering all six
        /// event kinds together. It is null before the first add, and it is nulled again alongside
        /// m_ConnectionPoint after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The point that helpers are advised on. A null value means Init must run before the next
        /// Advise.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Each add_ method calls this under the lock whenever m_ConnectionPoint is null. It looks
        /// up the point for the outgoing interface given by riid and starts a fresh, empty helper
        /// list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint point = null;
            Guid riid = new Guid("{383DF552-B568-4E66-99C6-8ABBEE951537}");
            // FindConnectionPoint fills point through its out parameter. A failure HRESULT from
            // the container surfaces here as an exception, which leaves both fields unchanged, and
            // the caller's finally still releases the lock.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out point);
            this.m_ConnectionPoint = point;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call advises a separate helper, even for a delegate that was already added. Adding
        /// the same handler twice therefore yields two cookies, and the handler runs once per
        /// helper for each event.
        /// </summary>
        public void add_ScanToDib(_DFiScnEvents_ScanToDibEventHandler value)
        {
            // Locks on the provider itself, so adds and removes of all six event kinds are
            // serialized against one another.
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFiScnEvents_SinkHelper helper = new _DFiScnEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the helper with the control and returns the cookie that the
                // matching remove_ later needs. If Advise throws, the helper is never stored in
                // the list.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ScanToDibDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches by delegate equality, so any delegate equal to the one added removes it. Only
        /// the first matching helper goes, so a handler added twice needs two removes. An unknown
        /// delegate changes nothing.
        /// </summary>
        public void remove_ScanToDib(_DFiScnEvents_ScanToDibEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                // The list is null before any add and after the last remove, so a remove with no
                // subscriptions does nothing.
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _DFiScnEvents_SinkHelper helper = (_DFiScnEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Helpers created for other event kinds leave this delegate field null, so
                        // they are skipped here.
                        if ((helper.m_ScanToDibDelegate != null) && helper.m_ScanToDibDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            // The cookie recorded at Advise time tells the control which sink to
                            // drop.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count is taken before removal, so this holds when the list has
                            // just become empty. For example, one handler gives count 1, and after
                            // removal the list is empty. The point is then released and the list
                            // nulled, so the next add runs Init again.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Leaving right after RemoveAt means the shifted indices and the count
                            // read before removal are never used again.
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Follows the same steps as add_ScanToDib, except that the helper carries the raw-scan
        /// delegate. It uses the one list and connection point that every event kind shares.
        /// </summary>
        public void add_ScanToRaw(_DFiScnEvents_ScanToRawEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFiScnEvents_SinkHelper helper = new _DFiScnEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ScanToRawDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Behaves like remove_ScanToDib but compares m_ScanToRawDelegate, so it cannot remove a
        /// helper that was added for another event kind.
        /// </summary>
        public void remove_ScanToRaw(_DFiScnEvents_ScanToRawEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _DFiScnEvents_SinkHelper helper = (_DFiScnEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_ScanToRawDelegate != null) && helper.m_ScanToRawDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // The list holds helpers of every event kind, so the point is released
                            // only when no subscription of any kind is left, not merely when none
                            // of this kind remains.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// This handler takes no arguments. Its helper is advised and recorded exactly like those
        /// of the other kinds.
        /// </summary>
        public void add_DetectJobSeparator(_DFiScnEvents_DetectJobSeparatorEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFiScnEvents_SinkHelper helper = new _DFiScnEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_DetectJobSeparatorDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_DetectJobSeparator(_DFiScnEvents_DetectJobSeparatorEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _DFiScnEvents_SinkHelper helper = (_DFiScnEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Equality here is the delegate's own, so a new delegate for the same
                        // method and target matches one added earlier.
                        if ((helper.m_DetectJobSeparatorDelegate != null) && helper.m_DetectJobSeparatorDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The helper holds only the negotiate delegate, so its other callbacks do nothing when the
        /// control fires them.
        /// </summary>
        public void add_NegotiateCapabilities(_DFiScnEvents_NegotiateCapabilitiesEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFiScnEvents_SinkHelper helper = new _DFiScnEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_NegotiateCapabilitiesDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_NegotiateCapabilities(_DFiScnEvents_NegotiateCapabilitiesEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _DFiScnEvents_SinkHelper helper = (_DFiScnEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_NegotiateCapabilitiesDelegate != null) && helper.m_NegotiateCapabilitiesDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // For example, with one ScanToDib helper and one NegotiateCapabilities
                            // helper, count is 2, so removing the latter keeps the point alive for
                            // the former.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The file-scan handler is attached the same way. Each add, whatever its kind, costs one
        /// Advise and one list entry.
        /// </summary>
        public void add_ScanToFile(_DFiScnEvents_ScanToFileEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFiScnEvents_SinkHelper helper = new _DFiScnEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ScanToFileDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_ScanToFile(_DFiScnEvents_ScanToFileEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _DFiScnEvents_SinkHelper helper = (_DFiScnEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_ScanToFileDelegate != null) && helper.m_ScanToFileDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Only a removal that leaves the list empty reaches this branch, so
                            // earlier removes leave the point connected.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The handler attached here runs only from the BeforeScan callback of its own helper.
        /// </summary>
        public void add_BeforeScan(_DFiScnEvents_BeforeScanEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFiScnEvents_SinkHelper helper = new _DFiScnEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_BeforeScanDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_BeforeScan(_DFiScnEvents_BeforeScanEventHandler value)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _DFiScnEvents_SinkHelper helper = (_DFiScnEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_BeforeScanDelegate != null) && helper.m_BeforeScanDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                // ReleaseComObject drops this wrapper's reference to the point.
                                // The field is cleared right after so that no later call goes
                                // through the released wrapper.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer. No connection point is looked up until the first add.
        /// </summary>
        public _DFiScnEvents_EventProvider(object RCWContainer)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) RCWContainer;
        }

        /// <summary>
        /// Delegates cleanup to ReleaseSinks, then GC.SuppressFinalize tells the runtime not to run
        /// a finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            this.ReleaseSinks();
            GC.SuppressFinalize(this);
        }
    }
}
