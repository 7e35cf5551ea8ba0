/*
 * Event data that holds a string array of arguments, stored and returned exactly as given.
 */
using System;

namespace Elredor.NavegaDoc.Utils {
    public class SingleInstanceArgumentsReceivedEventArgs : EventArgs
    {
        string[] _args;

        public SingleInstanceArgumentsReceivedEventArgs() { }

        public string[] Args
        {
            get { return _args; }
            set { _args = value; }
        }
    }
}
