using System;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Carries an exit flag that handlers can read and set.
    /// </summary>
    public class DeleteEventArgs : EventArgs
    {
        private bool exit;

        public DeleteEventArgs(bool exit)
        {
            Exit = exit;
        }

        public bool Exit
        {
            get { return exit; }
            set { exit = value; }
        }
    }
}
