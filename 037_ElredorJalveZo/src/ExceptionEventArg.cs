/*
 * Wraps an exception so it can travel as event data, exposing its details under the same member
 * names. Most members read or write through to the wrapped exception, while HResult alone is kept
 * apart.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Elredor.JalveZo
{
    public class ExceptionEventArg : EventArgs
    {
        private Exception _exception;
        private int _hRESULT;

        /// <summary>
        /// Stores the reference without a null check, so with null every member but HResult throws
        /// NullReferenceException.
        /// </summary>
        public ExceptionEventArg(Exception source_error)
        {
            _exception = source_error;
        }

        public virtual string HelpLink
        {
            get
            {
                return _exception.HelpLink;
            }
            // Writes onto the wrapped exception, so other holders of it see the change.
            set
            {
                _exception.HelpLink = value;
            }
        }

        /// <summary>
        /// Has its own field, not the exception's HResult, so it stays 0 unless a derived class
        /// sets it.
        /// </summary>
        protected int HResult
        {
            get
            {
                return _hRESULT;
            }
            set
            {
                _hRESULT = value;
            }
        }

        public Exception InnerException 
        {
            get
            {
                return _exception.InnerException;
            }
        }

        public virtual string Message 
        {
            get
            {
                return _exception.Message;
            }
        }

        public virtual string Source
        { 
            get
            {
                return _exception.Source;
            }

            set
            {
                _exception.Source = value;
            }
        }
            
        public virtual string StackTrace
        {
            get
            {
                return _exception.StackTrace;
            }
        }

        public MethodBase TargetSite 
        {
            get
            {
                return _exception.TargetSite;
            }
        }

        /// <summary>
        /// Returns the wrapped exception itself, not the innermost of its InnerException chain.
        /// </summary>
        public virtual Exception GetBaseException() 
        {
            return _exception;
        }

        /// <summary>
        /// Fills info with the wrapped exception's data, not this wrapper's.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            _exception.GetObjectData(info, context);
        }
               
    }
}
