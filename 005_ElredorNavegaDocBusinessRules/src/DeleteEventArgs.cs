using System;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// Carries an exit flag whose property is private, so code outside the class cannot read it.
    /// </summary>
    public class DeleteEventArgs : EventArgs
    {
        private bool exit;

        public DeleteEventArgs(bool exit)
        {
            Exit = exit;
        }

        private bool Exit
        {
            get { return exit; }
            set { exit = value; }
        }
    }
}
