/*
 * Shows a summary of the accounting data to be exported to ContaNet and starts account validation
 * through ContanetBR on an asynchronous invoker as soon as the form loads. The result arrives
 * through the ProcessFinish event and is moved onto the UI thread. If rows in CUENTANUEVA still
 * match the new-account filter, a conflict-resolution dialog opens, and an OK answer there starts
 * validation again. Export is enabled only once no such rows remain, and the caller takes
 * DialogResult OK as the signal to proceed.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1Ribbon;
using DTS_Utils;
using Multilenguaje;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;
using Elredor.SubasientosLogic;
using Elredor.NavegaDoc.Utils;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Formulario para la exportación a ContaNet
    /// </summary>
    public partial class FormExportContanet : C1RibbonForm
    {
        private MAESTROCONTABLE _export_data;
        private ContanetBR _contanetBR;
        /// <summary>
        /// Created-accounts table from the last validation. It is null until the first run ends and
        /// is passed to the conflict-resolution form.
        /// </summary>
        private DataTable _createdAccounts;
        


        public FormExportContanet(MAESTROCONTABLE export_data, ContanetBR contanetBR)
        {
            InitializeComponent();
            _export_data = export_data;
            _contanetBR = contanetBR;
            _createdAccounts = null;
            // Subscribed before Load so the result of the validation started in ExportData is not
            // missed. The handler may run off the UI thread.
            _contanetBR.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(AsyncProcessFinishHandler);
            this.Load += new EventHandler(LoadFormHandler);
        }

        private void LoadFormHandler(object sender, EventArgs e)
        {
            ShowExportData();
            // Validation starts only after the summary panel is filled, so the data is already
            // visible while the wait cursor shows.
            ExportData();
        }

        private void ShowExportData()
        {
            lblInfoEjercicioB.Text = GetStateMessage(_export_data);
            AccountVerification1.ShowData(_export_data);
        }

        private void ExportData()
        {
            this.Cursor = Cursors.WaitCursor;
            // The id IMPORT_EXPORT_OPERATION is what InvokerProcessFinishHandler matches to route
            // the result. The cursor is reset in HandleVerificationProcessEnd.
            _contanetBR.Invoke(new AsyncInvoker.MethodInvoker(ValidateDataAccounts), MAELSTRO_OPERATIONS.IMPORT_EXPORT_OPERATION);
        }

        private void HandleVerificationProcessEnd(DataTable createdAccounts)
        {
            _createdAccounts = createdAccounts;

            // Buttons are updated before any dialog opens, so if the user cancels conflict
            // resolution, the Verify button is already there to reopen it.
            VerficationProcessEnded();

            if (AccountConflicts())
            {
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString(Constantes.MENSAJE_DTS_CONTANET_CUENTA_CREADA), Multilenguaje.Multilenguaje.GetString(Constantes.MENSAJE_DTS_CUENTAS_CONCILIACION), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ChooseAccountConflictSolver();
            }

            this.Cursor = Cursors.Default;
        }

        private void VerficationProcessEnded()
        {
            bool accountConflicts = AccountConflicts();
            btnValidar.Visible = accountConflicts;
            btnValidar.Enabled = accountConflicts;

            // Only one path is open at a time. With pending new accounts, only Verify works.
            // Otherwise Verify is hidden and Export is enabled.
            btnExportar.Enabled = !accountConflicts;          
        }

        private void ChooseAccountConflictSolver()
        {
            FormAccountConflictResolution newAccounts = new FormAccountConflictResolution(_contanetBR);
            System.Windows.Forms.DialogResult result = newAccounts.SolveConflicts(this, _export_data, _createdAccounts);

            // OK re-runs the whole validation instead of relying on the resolved state, so the
            // cycle repeats until no conflicts remain or the user cancels.
            if (result == DialogResult.OK)
                 ExportData();
            else
                VerficationProcessEnded();
        }

        private DataRow[] GetCreatedAccounts()
        {
            DataRow[] rows = _export_data.CUENTANUEVA.Select(Constantes.CONDICION_CUENTAS_NUEVAS);
            return rows;
        }

        /// <summary>
        /// Comprueba si hay cuentas nuevas pendientes de conciliar
        /// </summary>
        private bool AccountConflicts()
        {
            // Conflicts are judged from CUENTANUEVA in the export data, not from the table
            // returned by validation.
            DataRow[] createdAccounts = GetCreatedAccounts();
            bool conflicts = createdAccounts.Length > 0;
            return conflicts;
        }

        private string GetStateMessage(MAESTROCONTABLE export_data)
        {
            // Assumes COMPANYOWNER has at least one row; with none, Rows[0] throws. The text has
            // the form year/code - name with each value trimmed; for example, year "Y", code "01"
            // and name "N" give "Y/01 - N".
            MAESTROCONTABLE.COMPANYOWNERRow rowInfoEmpresa =
                (MAESTROCONTABLE.COMPANYOWNERRow) export_data.COMPANYOWNER.Rows[0];

            string cod_ejer = rowInfoEmpresa[_export_data.COMPANYOWNER.COD_EJERColumn].ToString().Trim();

            string result = string.Format("{0}/{1} - {2}",
                                          rowInfoEmpresa[_export_data.COMPANYOWNER.YEAR_EJERColumn].ToString().Trim(),
                                          cod_ejer,
                                          rowInfoEmpresa[_export_data.COMPANYOWNER.NOMBREColumn].ToString().Trim());

            return result;
        }

        private void InvokerProcessFinishHandler(object sender, string invokeId, Exception exception)
        {
            if (exception != null)
            {
                // On any error the user can retry the same validation, or cancel, which closes the
                // form with DialogResult.Cancel.
                DialogResult answer = MessageBox.Show(Multilenguaje.Multilenguaje.GetString(Constantes.MENSAJE_ERROR_CONEXION_MYCUENTA), Multilenguaje.Multilenguaje.GetString(Constantes.MENSAJE_DTS_CUENTAS_CONCILIACION), MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk);
                if (answer == DialogResult.Retry)
                {
                    ExportData();
                }
                else
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
            }
            else
            {
                switch (invokeId)
                {
                    // The invoker's result arrives as sender and is cast with as, so a result that
                    // is not a DataTable becomes null.
                    case MAELSTRO_OPERATIONS.IMPORT_EXPORT_OPERATION : HandleVerificationProcessEnd(sender as DataTable); break;
                }
            }
        }

        private void btnValidar_Click(object sender, EventArgs e)
        {
            ChooseAccountConflictSolver();
        }

        private void btnExportar_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void AsyncProcessFinishHandler(AsyncInvokerEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Control.Invoke waits until the handler, including any message boxes or dialogs
                // it opens, has finished on the UI thread.
                this.Invoke(new System.Windows.Forms.MethodInvoker(delegate
                {
                    InvokerProcessFinishHandler(e.Result, e.InvokeId, e.Error);
                }));
                return;
            }

            InvokerProcessFinishHandler(e.Result, e.InvokeId, e.Error);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys objKey = keyData;

            switch (objKey)
            {
                case Keys.Escape:
                    // Escape closes the form without setting DialogResult explicitly, and the key
                    // is still passed on to the base handling.
                    this.Close();
                    break;

            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private object ValidateDataAccounts()
        {
            // This may run off the UI thread through the invoker started in ExportData, so it
            // works only on data and touches no controls.
            object result = _contanetBR.ValidateAccounts(_export_data);
            return result;
        }
    }
}
