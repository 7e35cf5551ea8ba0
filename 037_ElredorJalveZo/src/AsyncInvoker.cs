/*
 * Runs a delegate on a thread pool thread and raises ProcessFinish with its result, the caller's
 * id and any exception it threw.
 */
using System;
using System.Threading;

namespace Elredor.JalveZo
{
    /// <summary>
    /// Ejecuta un método en el pool de hilos y avisa con ProcessFinish al terminar.
    /// </summary>
    public class AsyncInvoker
    {
        public delegate object MethodInvoker();

        public delegate void ProcessFinishHandler(AsyncInvokerEventArgs args);

        public event ProcessFinishHandler ProcessFinish;

        /// <summary>
        /// Returns whether the work was queued. ProcessFinish then fires on the pool thread, not
        /// the caller's thread, even when the method fails.
        /// </summary>
        public bool Invoke(MethodInvoker method, string invoke_id)
        {
            return ThreadPool.QueueUserWorkItem(delegate
            {
                object result = null;
                Exception error = null;
                try
                {
                    result = method();
                }
                catch (Exception e)
                {
                    // Unwraps one level, so an exception that wraps another reports the inner one.
                    error = e.InnerException ?? e;
                }
                // Copying the event first means an unsubscribe between the check and the call
                // cannot leave a null handler.
                ProcessFinishHandler handler = ProcessFinish;
                if (handler != null)
                    handler(new AsyncInvokerEventArgs(result, invoke_id, error));
            });
        }
    }

    public class AsyncInvokerEventArgs : EventArgs
    {
        public AsyncInvokerEventArgs(object result, string invokeId, Exception error)
        {
            Result = result;
            InvokeId = invokeId;
            Error = error;
        }

        public object Result { get; private set; }
        public string InvokeId { get; private set; }
        public Exception Error { get; private set; }
    }
}
