/*
 * Carries the event data for a row conflict: a pair of clashing rows, one from Navegadoc and one
 * from the external software, plus each side's book accounts.
 */
using System;
using System.Data;

namespace Elredor.NavegaDoc.BusinessRules
{
    public class ConflictResolutionEventArgs: System.EventArgs
    {
        /// <summary>
        /// Stores each argument as given through the property setters, with no null checks, so any
        /// of the four may be null.
        /// </summary>
        public ConflictResolutionEventArgs(DataRow conflictedRowInNavegadoc, DataRow conflictedRowInExternalSoft, DataView bookAccountsInExternalSoft, DataTable bookAccountsInNavegadoc)
        {
            this.ConflictedRowInExternalSoft = conflictedRowInExternalSoft;
            this.ConflictedRowInNavegadoc = conflictedRowInNavegadoc;
            this.BookAccountsInExternalSoft = bookAccountsInExternalSoft;
            this.BookAccountsInNavegadoc = bookAccountsInNavegadoc;
        }

        DataRow _ConflictedRowInNavegadoc;
        /// <summary>
        /// Every property has a public setter, so code handling the event can replace a value after
        /// construction.
        /// </summary>
        public DataRow ConflictedRowInNavegadoc
        {
            get { return _ConflictedRowInNavegadoc; }
            set { _ConflictedRowInNavegadoc = value; }
        }

        DataRow _ConflictedRowInExternalSoft;
        public DataRow ConflictedRowInExternalSoft
        {
            get { return _ConflictedRowInExternalSoft; }
            set { _ConflictedRowInExternalSoft = value; }
        }

        /// <summary>
        /// The external side's accounts are held as a DataView over a table, while Navegadoc's
        /// accounts are a whole DataTable.
        /// </summary>
        DataView _BookAccountsInExternalSoft;
        public DataView BookAccountsInExternalSoft
        {
            get { return _BookAccountsInExternalSoft; }
            set { _BookAccountsInExternalSoft = value; }
        }

        DataTable _BookAccountsInNavegadoc;
        public DataTable BookAccountsInNavegadoc
        {
            get { return _BookAccountsInNavegadoc; }
            set { _BookAccountsInNavegadoc = value; }
        }
    }
}
