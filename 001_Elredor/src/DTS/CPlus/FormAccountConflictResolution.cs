using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Utils;

namespace Elredor.DTS.CPlus
{
    /// <summary>
    /// Modal dialog that walks the new accounts one at a time. Each pass shows the first
    /// CUENTANUEVA row with Nivel=2 next to its clashing ContaPlus row, and the user applies either
    /// a chosen code or the gap option until no such row remains.
    /// </summary>
    public class FormAccountConflictResolution : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region Miembros

        #region Miembros de control

        IContainer components;
        AccountConflictResolution accountsResolution;
        Button btnApply;
        Button btnApplyWithGap;

        #endregion

        #region Miembros de clase

        CPlusExportBR m_contaplusBr;
        DataTable m_conflictedContaPlusAccounts;
        MAESTROCONTABLE m_exportData;

        #endregion

        #endregion

        #region Constructores y destructores

        /// <summary>
        /// Constructor predeterminado del formulario de resolución de
        /// conflictos de nomenclatura de cuentas
        /// </summary>
        /// <param name="contaplus_br">Lógica de negocio del exportador a ContaPlus</param>
        public FormAccountConflictResolution(CPlusExportBR contaplus_br)
        {
            InitializeComponent();
            this.CenterToScreen();

            // The business object is shared with the caller. Proposals, ContaPlus lookups and data
            // updates all go through it.
            m_contaplusBr = contaplus_br;
            FormAppProfile.Customize(this);

            // Load shows the first conflict, so SolveConflicts must set the export data and
            // conflict table before ShowDialog raises Load.
            this.Load += new System.EventHandler(this.FormCPlus_Load);
        }

        #region Metodos auxiliares internos

        /// <summary>
        /// Disposición del formulario
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicialización del contenido del formulario
        /// </summary>
        void InitializeComponent()
        {
            this.btnApply = new System.Windows.Forms.Button();
            this.btnApplyWithGap = new System.Windows.Forms.Button();
            this.accountsResolution = new Elredor.Import_Export.Common.AccountConflictResolution();
            this.SuspendLayout();
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(530, 307);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(116, 25);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "$Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnApplyWithGap
            // 
            this.btnApplyWithGap.Location = new System.Drawing.Point(379, 307);
            this.btnApplyWithGap.Name = "btnApplyWithGap";
            this.btnApplyWithGap.Size = new System.Drawing.Size(145, 25);
            this.btnApplyWithGap.TabIndex = 2;
            this.btnApplyWithGap.Text = "$ApplyAndCreateGap";
            this.btnApplyWithGap.UseVisualStyleBackColor = true;
            this.btnApplyWithGap.Click += new System.EventHandler(this.btnApplyWithGap_Click);
            // 
            // accountsResolution
            // 
            this.accountsResolution.BackColor = System.Drawing.Color.White;
            this.accountsResolution.Location = new System.Drawing.Point(27, 23);
            this.accountsResolution.Name = "accountsResolution";
            this.accountsResolution.Size = new System.Drawing.Size(628, 280);
            this.accountsResolution.TabIndex = 0;
            // 
            // FormAccountConflictResolution
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(676, 347);
            this.Controls.Add(this.btnApplyWithGap);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.accountsResolution);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAccountConflictResolution";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormAccountConflictsResolution";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Muestra los conflictos de nomenclatura de cuentas al usuario y le permite modificar de manera
        /// interactiva la numeración de cuentas que causan conflictos.
        /// </summary>
        /// <param name="parent">Formulario padre</param>
        /// <param name="export_data">Datos de exportación</param>
        /// <param name="conflicted_contaplus_accounts">Cuentas de ContaPlus conflictivas, es decir cuentas de ContaPlus con la misma
        /// numeración que las que se van a exportar (cuentas a exportar nuevas o modificadas)</param>
        /// <returns>Resultado de la operación</returns>
        public DialogResult SolveConflicts(IWin32Window parent, MAESTROCONTABLE export_data, DataTable conflicted_contaplus_accounts)
        {
            // Both fields are read during Load, so they must be assigned before ShowDialog.
            m_exportData = export_data;
            m_conflictedContaPlusAccounts = conflicted_contaplus_accounts;

            // Returns OK only when ShowNextConflict finds nothing left. Closing the window
            // otherwise yields Cancel.
            return this.ShowDialog(parent);
        }

        #endregion

        #region Manejadores de eventos

        private void FormCPlus_Load(object sender, EventArgs e)
        {
            // If there is no conflict at all, the dialog closes with OK as soon as it loads.
            ShowNextConflict();
        }

        /// <summary>
        /// Muestra el siguiente conflicto de nomenclatura o cierra el formulario
        /// si ya no quedan conflictos
        /// </summary>
        private void ShowNextConflict()
        {
            // The first Nivel=2 row is re-read on every pass. A row still at Nivel=2 after
            // applying, for instance after a failed validation, is offered again.
            DataRow second_level_account = GetSecondLevelExportAccount();

            // Si encuentra la cuenta del segundo nivel
            if (second_level_account != null)
            {
                DataRow conflicted_account = GetConflictedAccount(second_level_account);
                if (conflicted_account == null)
                {
                    // Without a matching ContaPlus row the conflict cannot be shown.
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    return;
                }

                string conflictReenumeracionCode = second_level_account[CORE005.CODIGOColumn.ColumnName] as string;
                string conflictedAccount = conflicted_account[CORE005.CODIGOColumn.ColumnName] as string;
                // The gap option is offered only when both CODIGO values are null, empty or not
                // strings.
                btnApplyWithGap.Visible = string.IsNullOrEmpty(conflictReenumeracionCode) && string.IsNullOrEmpty(conflictedAccount);

                // Se propone una reenumeración para la cuenta
                string proposed_account_code = this.ProposeNewAccountCode(conflicted_account);

                // Se muestra el conflicto
                accountsResolution.ShowConflict(second_level_account, conflicted_account, proposed_account_code);
            }
            else
            {
                // This is the only place the form sets OK itself.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Propone una numeración de cuenta para una cuenta de Navegadoc
        /// </summary>
        /// <param name="conflictedExportAcount">Registro que contiene las cuentas de contaplus 
        /// que tienen conflicto con las cuentas de Navegadoc a exportar</param>
        /// <returns>Código de cuenta propuesto</returns>
        string ProposeNewAccountCode(DataRow conflictedExportAcount)
        {
            // If the proposal call throws, the message is shown and the account's own
            // CUENTASNAVEGADOC_CODIGO is kept as the suggestion.
            string proposedCode = conflictedExportAcount["CUENTASNAVEGADOC_CODIGO"] as string;

            try
            {
                proposedCode = m_contaplusBr.ProposeNextAccountCode(conflictedExportAcount, m_exportData);
            }
            catch
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("ElementNotFound"), Multilenguaje.Multilenguaje.GetString("ApplicationName"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return proposedCode;
        }

        /// <summary>
        /// Obtiene la cuenta de ContaPlus que produce conflictos con
        /// las cuentas de Navegadoc a importar
        /// </summary>
        /// <param name="primaryLevelAccount">Cuenta de primer nivel, causante del conflicto, 
        /// que tienen conflicto con las cuentas de Navegadoc a exportar</param>
        /// <returns>Cuenta que causa el conflicto</returns>
        DataRow GetConflictedAccount(DataRow primaryLevelAccount)
        {
            DataRow conflictedAccount = null;

            if (m_conflictedContaPlusAccounts != null)
            {
                string code = primaryLevelAccount["CUENTASNAVEGADOC_CODIGO"] as string;

                // Only the first matching row is used. A code with no match yields null.
                DataRow[] rows =
                    m_conflictedContaPlusAccounts.Select(string.Format("CUENTASNAVEGADOC_CODIGO='{0}'",
                        code));

                if (rows.Length > 0)
                {
                    conflictedAccount = rows[0];
                }
            }

            return conflictedAccount;
        }

        /// <summary>
        /// Extrae el código de la cuenta del segundo nivel de las cuentas de Navegadoc a exportar
        /// </summary>
        /// <returns>Código de cuenta del segundo nivel</returns>
        private DataRow GetSecondLevelExportAccount()
        {
            DataRow secondLevelAccount = null;

            if (m_exportData != null)
            {
                // Only second-level rows drive the loop, so rows at other levels are never shown
                // here.
                DataRow[] acc_rows = m_exportData.CUENTANUEVA.Select("Nivel=2");
                if (acc_rows.Length > 0)
                {
                    secondLevelAccount = acc_rows[0];
                }
            }

            return secondLevelAccount;
        }

        /// <summary>
        /// Aplica el cambio de código de reenumeración seleccionado
        /// por el usuario
        /// </summary>
        /// <param name="solveWithGap">Especifica si la cuenta de ContaPlus que produce conflictos también
        /// debe ser reenumerada o no</param>
        private void ApplyUserChanges(bool solveWithGap)
        {
            DataRow exportAccount = accountsResolution.GetNavegaDocAccount();
            DataRow contaplusAccount = accountsResolution.GetExistingAccount();
            // With the gap option no code is read from the control and no validation runs, and the
            // empty code is passed on.
            string gapCode = string.Empty;
            if (!solveWithGap)
            {
                gapCode = accountsResolution.GetReenumeracionCode();
            }

            // Se releen los valores de reenumeración, ya que el usuario pudo 
            // haber modificado el código durante la edición del mismo
            if (solveWithGap || ApplyCodeValidations(exportAccount, gapCode))
            {
                if (solveWithGap)
                {
                    this.UpdateExportData(exportAccount, contaplusAccount, gapCode, true);
                }
                else
                {
                    this.UpdateExportData(exportAccount, contaplusAccount, gapCode, false);
                }
            }
        }

        /// <summary>
        /// Realiza validaciones y da aviso, de ser necesario, del código de reenumeración a ser
        /// aplicado
        /// </summary>
        /// <param name="exportAccount">Cuenta de NavegaDoc</param>
        /// <param name="reenumerationCode">Código de reenumeración propuesto</param>
        /// <returns>Un valor que especifica la validez del código de reenumeración</returns>
        private bool ApplyCodeValidations(DataRow exportAccount, string reenumerationCode)
        {
            // Checks run in this order and stop at the first failure, each with its own message:
            // empty code, code unchanged, code already used in the export data, code already in
            // ContaPlus.
            bool processContinue = true;
            string exportCode = exportAccount["CUENTASNAVEGADOC_CODIGO"] as string;

            if (string.IsNullOrEmpty(reenumerationCode))
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("CorruptedReenumerationCodeMsg"),
                    Multilenguaje.Multilenguaje.GetString("CErrorReenumerationCode"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                processContinue = false;
            }
            else if (exportCode == reenumerationCode)
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("BadAccountCodeReenumerationMsg"),
                    Multilenguaje.Multilenguaje.GetString("CErrorReenumerationCode"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                processContinue = false;
            }
            else if (AccountCodeExistsInExportData(reenumerationCode))
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("AccountExistsInExportData"),
                    Multilenguaje.Multilenguaje.GetString("CErrorReenumerationCode"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                processContinue = false;
            }
            else
            {
                try
                {
                    bool incorrecCode = m_contaplusBr.ExitsAccountCodeInContaPlus(m_exportData, reenumerationCode);

                    if (incorrecCode)
                    {
                        MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("AccountExistsInContaplusMsg"),
                            Multilenguaje.Multilenguaje.GetString("CErrorReenumerationCode"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        processContinue = false;
                    }
                }
                catch
                {
                    // A failed ContaPlus lookup counts as invalid, so nothing is updated.
                    MessageBox.Show(Multilenguaje.Multilenguaje.GetString("ElementNotFound"),
                        Multilenguaje.Multilenguaje.GetString("CErrorReenumerationCode"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    processContinue = false;
                }
            }

            return processContinue;
        }

        /// <summary>
        /// Obtiene si la nueva nomenclatura de cuenta está contenida en una de las cuentas
        /// nuevas o actualizadas a exportar
        /// </summary>
        /// <param name="newAccountCode"></param>
        /// <returns></returns>
        bool AccountCodeExistsInExportData(string newAccountCode)
        {
            // Doubling single quotes keeps a code such as O'1 a literal inside the filter:
            // CODIGO='O''1'.
            string escapedCode = newAccountCode == null ? null : newAccountCode.Replace("'", "''");
            // A code clashes if it is taken by either a NavegaDoc account or a new account in the
            // export.
            DataRow[] cuentasNavegaDoc = m_exportData.CUENTANAVEGADOC.Select(string.Format("CODIGO='{0}'", escapedCode));
            DataRow[] cuentasNuevas = m_exportData.CUENTANUEVA.Select(string.Format("CODIGO='{0}'", escapedCode));

            return cuentasNavegaDoc.Length > 0 || cuentasNuevas.Length > 0;
        }

        /// <summary>
        /// Actualiza los datos de exportación con la nomenclatura de cuenta alternativa
        /// </summary>
        /// <param name="exportAccount"></param>
        /// <param name="existingAccount"></param>
        /// <param name="alternativeCode"></param>
        /// <param name="solveWithGap"></param>
        void UpdateExportData(DataRow exportAccount, DataRow existingAccount,
            string alternativeCode, bool solveWithGap)
        {
            m_contaplusBr.UpdateExportData(m_exportData, exportAccount, 
                existingAccount, alternativeCode, solveWithGap);
        }

        /// <summary>
        /// Trata el evento del botón Aplicar
        /// </summary>
        /// <param name="sender">Control que emisor del mensaje</param>
        /// <param name="e">Estado del evento</param>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // A failed validation still moves on to ShowNextConflict, which then shows the same
            // account again.
            ApplyUserChanges(false);
            ShowNextConflict();
        }

        /// <summary>
        /// Trata el evento del botón Aplicar manteniedo al gap
        /// </summary>
        /// <param name="sender">Control que emisor del mensaje</param>
        /// <param name="e">Estado del evento</param>
        private void btnApplyWithGap_Click(object sender, EventArgs e)
        {
            ApplyUserChanges(true);
            ShowNextConflict();
        }

        #endregion

        #endregion
        
    }
}
