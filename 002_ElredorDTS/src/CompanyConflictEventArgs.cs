/*
 * Event payload carrying one text message, set by the constructor and still replaceable afterwards
 * through Message.
 */
using System;

namespace Elredor.DTS
{
    public class CompanyConflictEventArgs:EventArgs
    {
        string message;
        /// <summary>
        /// Stores the message through the property setter; a null message is kept as given.
        /// </summary>
        public CompanyConflictEventArgs(string message)
        {
            Message = message;
        }
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
