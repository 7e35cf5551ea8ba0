/*
 * Event data holding one message string, given at construction; its public setter allows later
 * replacement.
 */
using System;

namespace Elredor.RALMEDEX.Contanet
{
    public class CompanyConflictEventArgs : EventArgs
    {
        public CompanyConflictEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
