/*
 * Carries one text message as event data; the constructor sets it, and the property can read or
 * replace it later.
 */
namespace Elredor.RALMEDEX.CPlus
{
    using System;

    public class CompanyConflictEventArgs : EventArgs
    {
        private string message;

        public CompanyConflictEventArgs(string message)
        {
            // There is no check, so null or empty text is stored as given.
            Message = message;
        }

        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }
    }
}
