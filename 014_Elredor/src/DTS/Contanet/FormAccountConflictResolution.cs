/*
 * A modal dialog walks the user through account-code conflicts one at a time, then reports the
 * outcome as its dialog result. The caller supplies the export data set and a table of conflicted
 * accounts through SolveConflicts, and opening the dialog shows the first conflict. Each button
 * press either renumbers the displayed account after validation or applies the alternative path
 * without validation, and then moves to the next pending row. The loop ends with OK when no
 * pending account rows remain, or with Cancel when a pending row has no matching conflicted
 * account.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Ribbon;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;
using Multilenguaje;

namespace Elredor.DTS.Contanet
{
    public class FormAccountConflictResolution : C1.Win.C1Ribbon.C1RibbonForm
    {
        /// <summary>
        /// Checks whether codes exist and proposes codes; it is supplied once by the constructor.
        /// </summary>
        private ContanetBR contanet;
        /// <summary>
        /// Conflicted rows matched by prefix on "cuentaorg"; they stay null until SolveConflicts
        /// runs.
        /// </summary>
        private DataTable conflictedAccounts;
        /// <summary>
        /// Export data set whose CUENTANUEVA rows drive the loop and whose tables are updated in
        /// place.
        /// </summary>
        private MAESTROCONTABLE exportData;
        private IContainer components;
        private AccountConflictResolution accountConflictResolution;
        private Button btn_solveConflict;
        private Button btnReenumerar;

        public FormAccountConflictResolution(ContanetBR contanetBR)
        {
            InitializeComponent();
            base.CenterToScreen();

            contanet = contanetBR;

            // The first conflict is shown on Load, which fires inside ShowDialog, after
            // SolveConflicts has stored the data.
            this.Load += Form_Load;
        }

        public DialogResult SolveConflicts(
            IWin32Window parent,
            MAESTROCONTABLE export_data,
            DataTable conflicted_contanet_accounts)
        {
            // These fields must be set before ShowDialog, because the Load handler reads them
            // straight away.
            exportData = export_data;
            conflictedAccounts = conflicted_contanet_accounts;

            return base.ShowDialog(parent);
        }

        /// <summary>
        /// Re-queries the export data on each call rather than keeping an index. The loop moves
        /// forward only when the previous update changed the pending row so that it no longer
        /// matches the filter in GetExportAccount.
        /// </summary>
        private void ShowNextConflict()
        {
            DataRow export_account = GetExportAccount();
            if (export_account != null)
            {
                DataRow packageAccount = GetCorrespondingAccount(export_account);
                if (packageAccount == null)
                {
                    base.DialogResult = DialogResult.Cancel;
                    base.Close();
                    return;
                }

                string actualCode = export_account["cuenta"] as string;
                string packageCode = packageAccount["cuenta"] as string;

                // The renumber button appears only when both rows have a null or empty "cuenta".
                btnReenumerar.Visible = string.IsNullOrEmpty(actualCode) && string.IsNullOrEmpty(packageCode);

                string ProposedCode = ProposeCode(packageAccount);

                accountConflictResolution.ShowConflict(export_account, packageAccount, ProposedCode);
                return;
            }

            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Reads the row's "cuentaorg" and asks Contanet for the next code after it. If that lookup
        /// throws, a message is shown and the original "cuentaorg" is returned unchanged as the
        /// proposal.
        /// </summary>
        private string ProposeCode(DataRow export_account)
        {
            string beginAccount = export_account["cuentaorg"] as string;
            try
            {
                beginAccount = contanet.ProposeNextAccountCode(beginAccount, exportData);
            }
            catch 
            {
                System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("No existen cuentas de contenido similar"), 
                    Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return beginAccount;
        }

        /// <summary>
        /// Returns the first conflicted row whose "cuentaorg" starts with the export row's
        /// "cuentaorg". For example, "4300" matches "430001". Quotes are doubled so that the value
        /// stays a literal inside the filter expression.
        /// </summary>
        private DataRow GetCorrespondingAccount(DataRow export_account)
        {
            DataRow serverAccount = null;
            if (conflictedAccounts != null)
            {
                string actualCode = export_account["cuentaorg"] as string;
                string escapedCode = actualCode == null ? null : actualCode.Replace("'", "''");
                // A null code formats as nothing here, so the pattern reduces to a bare wildcard.
                DataRow[] server_account = conflictedAccounts.Select(string.Format("cuentaorg LIKE '{0}' + '%'", escapedCode));

                if (server_account.Length > 0)
                {
                    serverAccount = server_account[0];
                }
            }

            return serverAccount;
        }

        private DataRow GetExportAccount()
        {
            DataRow export_account = null;

            if (exportData != null)
            {
                // Pending rows are those with type 'CUENTA' whose CUENTANUEVA flag is false; the
                // first one is taken.
                DataRow[] new_accounts = exportData.CUENTANUEVA.Select("TIPODATO ='CUENTA' and CUENTANUEVA = False");
                if (new_accounts.Length > 0)
                {
                    export_account = new_accounts[0];
                }
            }

            return export_account;
        }

        /// <summary>
        /// When modify_export_file is true, validation is skipped and an empty renumbering code is
        /// passed on. Otherwise the typed code must pass ValidateData. On failure nothing changes,
        /// so the following ShowNextConflict shows the same row again.
        /// </summary>
        private void SolveConflict(bool modify_export_file)
        {
            DataRow new_account = accountConflictResolution.GetNavegaDocAccount();
            DataRow existing_account = accountConflictResolution.GetExistingAccount();
            string reenumerationCode = String.Empty;
            if (!modify_export_file)
            {
                reenumerationCode = accountConflictResolution.GetReenumeracionCode();
            }

            if (modify_export_file
                || ValidateData(new_account, existing_account, reenumerationCode))
            {
                UpdateData(new_account, existing_account, reenumerationCode, modify_export_file);
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: the code is empty, the code equals
        /// the current "cuentaorg", the code is already used in the export tables, or the code
        /// already exists in Contanet. Each failure shows one message and returns false.
        /// </summary>
        private bool ValidateData(DataRow new_account, DataRow existing_account, string reenumerationCode)
        {
            bool current_account_is_fine = true;
            string currentCode = new_account["cuentaorg"] as string;

            if (string.IsNullOrEmpty(reenumerationCode))
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("Debe insertar un número de cuenta nuevo"),
                    Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                current_account_is_fine = false;
            }
            else if (currentCode == reenumerationCode)
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("El código que ha indicado es el mismo que el actual"),
                    Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                current_account_is_fine = false;
            }
            else if (ExitsAccountInReenumeration(reenumerationCode))
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("El código que está intentando utilizar ya existe, y está siendo enumerado en el archivo de exportación"),
                    Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                current_account_is_fine = false;
            }
            else
            {
                try
                {
                    bool account_code_found = contanet.ExitsAccountCodeInContanet(reenumerationCode);

                    if (account_code_found)
                    {
                        MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("No se le puede asignar este código nuevo a la cuenta en edición. El código ya existe en Contanet y se le asigna a otra cuenta."), 
                            Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        current_account_is_fine = false;
                    }
                }
                catch 
                {
                    System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("No existen cuentas de contenido similar"), 
                        Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    current_account_is_fine = false;
                }
            }

            return current_account_is_fine;
        }

        /// <summary>
        /// Matches the exact "cuenta" value in both the CUENTANAVEGADOC and CUENTANUEVA tables; a
        /// hit in either table counts.
        /// </summary>
        private bool ExitsAccountInReenumeration(string reenumeration)
        {
            string escaped = reenumeration == null ? null : reenumeration.Replace("'", "''");
            DataRow[] contanet_export_account = exportData.CUENTANAVEGADOC.Select(string.Format("cuenta = '{0}'", escaped));
            DataRow[] navegaDoc_export_account = exportData.CUENTANUEVA.Select(string.Format("cuenta = '{0}'", escaped));
            return contanet_export_account.Length > 0 || navegaDoc_export_account.Length > 0;
        }

        private void UpdateData(DataRow new_account, DataRow existing_account, string reenumerationCode, bool modify_export_file)
        {
            ContanetBR.UpdateExportData(exportData, new_account, existing_account, reenumerationCode, modify_export_file);
        }

        /// <summary>
        /// The resolve button always validates a typed code; the next conflict is shown even when
        /// validation fails.
        /// </summary>
        private void btn_solveConflict_Click(object sender, EventArgs e)
        {
            SolveConflict(false);
            ShowNextConflict();
        }

        private void Form_Load(object sender, EventArgs e)
        {
            ShowNextConflict();
        }

        /// <summary>
        /// The renumber button takes the unvalidated path with modify_export_file set to true.
        /// </summary>
        private void btn_solveConflict_FunctionalDispore_Click(object sender, EventArgs e)
        {
            SolveConflict(true);
            ShowNextConflict();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates the conflict view and both buttons, and wires each button to
        /// its click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_solveConflict = new Button();
            this.btnReenumerar = new Button();
            this.accountConflictResolution = new AccountConflictResolution();
            this.SuspendLayout();
            // 
            // btn_solveConflict
            // 
            this.btn_solveConflict.Location = new Point(530, 307);
            this.btn_solveConflict.Name = "btn_solveConflict";
            this.btn_solveConflict.Size = new Size(116, 25);
            this.btn_solveConflict.TabIndex = 1;
            this.btn_solveConflict.Text = "Resolver conflicto";
            this.btn_solveConflict.UseVisualStyleBackColor = true;
            this.btn_solveConflict.Click += new EventHandler(this.btn_solveConflict_Click);
            // 
            // btnReenumerar
            // 
            this.btnReenumerar.Location = new Point(379, 307);
            this.btnReenumerar.Name = "btnReenumerar";
            this.btnReenumerar.Size = new Size(145, 25);
            this.btnReenumerar.TabIndex = 3;
            this.btnReenumerar.Text = "Reenumerar";
            this.btnReenumerar.UseVisualStyleBackColor = true;
            this.btnReenumerar.Click += new EventHandler(this.btn_solveConflict_FunctionalDispore_Click);
            // 
            // accountConflictResolution
            // 
            this.accountConflictResolution.BackColor = Color.White;
            this.accountConflictResolution.Location = new Point(27, 23);
            this.accountConflictResolution.Name = "accountConflictResolution";
            this.accountConflictResolution.Size = new Size(628, 278);
            this.accountConflictResolution.TabIndex = 0;
            // 
            // FormAccountConflictResolution
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundColor = Color.White;
            this.ClientSize = new Size(676, 346);
            this.Controls.Add(this.btnReenumerar);
            this.Controls.Add(this.btn_solveConflict);
            this.Controls.Add(this.accountConflictResolution);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAccountConflictResolution";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Resolución de conflictos de cuentas";
            this.ResumeLayout(false);
        }
    }
}
