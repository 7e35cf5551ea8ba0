/*
 * Runs caller-supplied delegates on the .NET thread pool and reports each completion through the
 * ProcessFinish event, raised on the pool thread that ran the work. Invoke packs the delegate, an
 * id and a parameter dictionary into an InvokeJob and queues it. The pool callback runs the
 * delegate and catches any exception, appending it to a log file under the base directory's temp
 * folder. It then raises the event whether the call succeeded or failed, so the caller gets its id
 * back in both cases.
 */
using System;

namespace Elredor.ThirdPartybridge
{
	public class ThirdPartyAsyncInvoker
	{
		public Object token;
		private System.Threading.Mutex log_mutex;

		public delegate Object MethodInvoker();

		public struct InvokeJob
		{
			public MethodInvoker method;
			public string call_id;
			public System.Collections.Generic.Dictionary<string, Object> parameters;

			public InvokeJob(MethodInvoker method, string call_id, System.Collections.Generic.Dictionary<string, Object> parameters)
			{
				this.method = method;
				this.call_id = call_id;
				this.parameters = parameters;
			}
		}

		public delegate void ProcessFinishHandler(AsyncInvokerEventArgs args);

		public event ProcessFinishHandler ProcessFinish;

		public ThirdPartyAsyncInvoker()
		{
			this.log_mutex = new System.Threading.Mutex();

			// Caps the process-wide pool at 15 worker and 15 I/O-completion threads. This affects
			// every pool user in the process, not just this instance, and it runs again for each
			// instance constructed.
			System.Threading.ThreadPool.SetMaxThreads(15,15);

			this.token = new Object();
		}


		public bool Invoke(MethodInvoker method, string invoke_id, System.Collections.Generic.Dictionary<string, Object> parameters)
		{
			InvokeJob job = new InvokeJob(method, invoke_id, parameters);			
			// True only means the job was queued; the outcome arrives later through ProcessFinish,
			// with invoke_id as InvokeId.
			return System.Threading.ThreadPool.QueueUserWorkItem(this.ThreadPoolAsynInvoke, job);
		}


		private void ThreadPoolAsynInvoke(object state)
		{
			Exception exception = null;

			InvokeJob job = (InvokeJob)state;
			object invokerResult = null;

			try {
				invokerResult = job.method();
			}
			catch(Exception e)
			{
				//Unpack exception from TargetInvocationException
				if(e.InnerException != null)
				{
					// Any exception with an inner one is unwrapped this way, not only reflection
					// wrappers. The log below still receives the outer exception e.
					exception = e.InnerException;
				}else{
					exception = e;
				}

				try {
					WriteLog(e);
				}
				catch(Exception)
				{
					//Logging failure must not prevent the finish event
				}
			}

			AsyncInvokerEventArgs args = new AsyncInvokerEventArgs(invokerResult, job.call_id, job.parameters, exception);
			// On failure invokerResult stays null, so handlers must test Error rather than Result.
			// The result is also passed as sender, but OnProcessFinish does not use it.
			OnProcessFinish(invokerResult, args);
		}

		public void OnProcessFinish(Object sender, AsyncInvokerEventArgs args)
		{
			if(ProcessFinish != null)
			{
				ProcessFinish(args);
			}
		}

		public void WriteLog(Exception e)
		{
			// Serializes appends from concurrent pool threads so two failures' entries do not
			// interleave; finally releases the mutex even if building the path or writing throws.
			this.log_mutex.WaitOne(); 
			try
			{
				// The temp subfolder must already exist, because AppendAllText creates the file
				// but not its folder.
				string new_log_file =
					string.Format("{0}temp\\async_br_log_{1}.log",
									System.AppDomain.CurrentDomain.BaseDirectory,
									System.DateTime.Now.ToString("dd_mm_yyy"));
				string text =
					string.Format("**\n\r{0}\n\r{1}\r\n{2}\r\n**",e.Message,e.Source,e.StackTrace);

				System.IO.File.AppendAllText(new_log_file, text);
			
			}
			finally
			{
				this.log_mutex.ReleaseMutex(); 
			}
		}
	}
}
