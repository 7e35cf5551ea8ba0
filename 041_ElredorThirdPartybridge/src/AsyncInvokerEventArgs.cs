/*
 * Carries the outcome of one queued invocation to ProcessFinish handlers: the value the delegate
 * returned, the caller's id and parameter dictionary handed back as given, and the exception if
 * the call failed.
 */
using System;

namespace Elredor.ThirdPartybridge
{
	public class AsyncInvokerEventArgs: System.EventArgs
	{
		private Object result;
		private string invoke_id;
		private System.Collections.Generic.Dictionary<string, Object> parameters;
		private Exception error;

		public AsyncInvokerEventArgs(object result, string invoke_id, 
									 System.Collections.Generic.Dictionary<string, Object> parameters, Exception error)
		{
			this.result = result;
			this.invoke_id = invoke_id;
			this.error = error;
			this.parameters = parameters;
		}

		public Object Result
		{
			get{return this.result;}
		}

		public string InvokeId
		{
			get{return this.invoke_id;}
		}

		public System.Collections.Generic.Dictionary<string, Object> Parameters
		{
			get{return this.parameters;}
		}

		/// <summary>
		/// Null when the call completed normally; Result may still be null then, because the
		/// delegate itself can return null.
		/// </summary>
		public Exception Error
		{
			get{return this.error;}
		}
	}
}
