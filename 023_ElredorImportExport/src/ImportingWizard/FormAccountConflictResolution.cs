/*
 * Resolves one account code clash at a time in a modal dialog. SolveConflicts asks ImportBR for a
 * proposed code, has the AccountConflictResolution control show both rows with that code, and
 * stores the code as the default answer before showing the window. Each button records the choice
 * in the two properties and closes the dialog by setting DialogResult to OK. Callers read
 * getNewBookAccountCode and useExternalSoftBookAccount after SolveConflicts returns.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elredor.Import_Export.Common;
using Elredor.NavegaDoc.BusinessRules;

namespace Elredor.Import_Export.ImportingWizard
{
    /// <summary>
    /// Asks, during an import, what to do with a book account whose code is already taken: keep the
    /// account of the accounting package, or give the NavegaDoc account a new code.
    /// </summary>
    public class FormAccountConflictResolution : C1.Win.C1Ribbon.C1RibbonForm
    {
        private ImportBR importBR;
        private AccountConflictResolution accountConflictResolution = new AccountConflictResolution();
        private Button btnReenumerar = new Button();
        private Button btnUsarExterna = new Button();

        public string getNewBookAccountCode { get; private set; }

        public bool useExternalSoftBookAccount { get; private set; }

        public FormAccountConflictResolution(ImportBR importBR)
        {
            this.importBR = importBR;
            Text = Multilenguaje.Multilenguaje.GetString("Conflicto de cuentas");
            ClientSize = new Size(680, 360);
            accountConflictResolution.SetBounds(27, 23, 628, 280);
            btnReenumerar.Text = Multilenguaje.Multilenguaje.GetString("Renumerar");
            btnReenumerar.SetBounds(420, 315, 110, 28);
            btnUsarExterna.Text = Multilenguaje.Multilenguaje.GetString("Usar cuenta existente");
            btnUsarExterna.SetBounds(540, 315, 115, 28);
            btnReenumerar.Click += btnReenumerar_Click;
            btnUsarExterna.Click += btnUsarExterna_Click;
            Controls.AddRange(new Control[] { accountConflictResolution, btnReenumerar, btnUsarExterna });
        }

        /// <summary>
        /// Shows the conflict with the next free code proposed, and waits for the user's choice.
        /// </summary>
        public DialogResult SolveConflicts(IWin32Window owner, DataRow conflictedRowInNavegadoc, DataRow conflictedRowInExternalSoft, DataView bookAccountsInExternalSoft, DataTable bookAccountsInNavegadoc)
        {
            // The NavegaDoc code is trimmed before the lookup, so a padded code such as "4300 " is
            // passed as "4300". The accounts of both programs are handed over with it.
            string proposedCode = importBR.ProposeNextAccountCode(conflictedRowInNavegadoc["Codigo"].ToString().Trim(), bookAccountsInExternalSoft, bookAccountsInNavegadoc);
            accountConflictResolution.ShowConflict(conflictedRowInNavegadoc, conflictedRowInExternalSoft, proposedCode);
            // Setting the property here means it holds the proposal when the user keeps the
            // existing account or closes the window. If the window is closed, the result is not OK
            // and useExternalSoftBookAccount keeps its earlier value, which stays false until a
            // button has set it.
            getNewBookAccountCode = proposedCode;
            return ShowDialog(owner);
        }

        private void btnReenumerar_Click(object sender, EventArgs e)
        {
            // The code is read back from the control rather than reused from the proposal, so
            // whatever the control returns at click time is what the caller gets.
            getNewBookAccountCode = accountConflictResolution.GetReenumeracionCode();
            useExternalSoftBookAccount = false;
            DialogResult = DialogResult.OK;
        }

        private void btnUsarExterna_Click(object sender, EventArgs e)
        {
            // getNewBookAccountCode is left as the proposal set in SolveConflicts.
            useExternalSoftBookAccount = true;
            DialogResult = DialogResult.OK;
        }
    }
}
