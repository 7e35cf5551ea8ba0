using Elredor.ThirdPartybridge;

namespace Elredor.NavegaDoc.Utils
{
    /// <summary>
    /// Base of the business rules: runs a method on the thread pool and raises ProcessFinish with
    /// its result, id and error. The work is ThirdPartyAsyncInvoker's (041); this class adds the
    /// two-argument Invoke the rules call and hands the outcome on as this namespace's args.
    /// </summary>
    public class AsyncInvoker : ThirdPartyAsyncInvoker
    {
        public new delegate void ProcessFinishHandler(AsyncInvokerEventArgs e);

        public new event ProcessFinishHandler ProcessFinish;

        public AsyncInvoker()
        {
            base.ProcessFinish += delegate(Elredor.ThirdPartybridge.AsyncInvokerEventArgs e)
            {
                if (ProcessFinish != null)
                    ProcessFinish(new AsyncInvokerEventArgs(e.Result, e.InvokeId, e.Parameters, e.Error));
            };
        }

        public bool Invoke(MethodInvoker method, string invoke_id)
        {
            return Invoke(method, invoke_id, null);
        }

        /// <summary>
        /// The application's temp folder, where the failed calls are logged too, with its
        /// trailing separator; it is created when missing.
        /// </summary>
        public string GetTempDir()
        {
            string temp_dir = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\";
            System.IO.Directory.CreateDirectory(temp_dir);
            return temp_dir;
        }

        /// <summary>
        /// A message goes to the same log as the failed calls.
        /// </summary>
        public void WriteLog(string message)
        {
            WriteLog(new System.Exception(message));
        }
    }

    public class AsyncInvokerEventArgs : Elredor.ThirdPartybridge.AsyncInvokerEventArgs
    {
        public AsyncInvokerEventArgs(object result, string invoke_id,
                                     System.Collections.Generic.Dictionary<string, object> parameters, System.Exception error)
            : base(result, invoke_id, parameters, error)
        {
        }
    }
}
