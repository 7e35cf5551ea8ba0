/*
 * Walks the user through each new exported account that still matches the conflict filter in the
 * exported data and lets them resolve it against the matching ContaSOL account, one at a time.
 * SolveConflicts stores the exported data and the table of conflicting ContaSOL accounts, then
 * shows the form modally. Load and each button click run the same routine: it takes the first
 * pending exported account, finds its ContaSOL counterpart by account code, asks ContaSolBR for a
 * proposed new code and displays the pair. When no account matches the filter any more, the dialog
 * closes with OK.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1Ribbon;
using Elredor.Import_Export;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Utils;
using Multilenguaje;

namespace Elredor.DTS.ContaSol
{
    public class FormAccountConflictResolution : C1RibbonForm
    {
		#region Controls
        private AccountConflictResolution accountConflictResolution;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button changeButton;
		#endregion

		#region Properties
		private IContainer components = null;
		private ContaSolBR contaSOLBr;
		private DataTable conflictedContaSOLAccounts;
		private MAESTROCONTABLE exportedData;
		#endregion

        public FormAccountConflictResolution(
			ContaSolBR contaSOLBr
			)
		{
			InitializeComponent();
			CenterToScreen();
			this.contaSOLBr = contaSOLBr;
			Elredor.NavegaDoc.Utils.FormAppProfile.Customize(this);

			// Load shows the first conflict, so exportedData and conflictedContaSOLAccounts must
			// already be set when the form is shown.
			this.Load += new EventHandler(this.FormAccountConflictResolution_Load);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.acceptButton = new System.Windows.Forms.Button();
            this.changeButton = new System.Windows.Forms.Button();
            this.accountConflictResolution = new Elredor.Import_Export.Common.AccountConflictResolution();
            this.SuspendLayout();
            // 
            // acceptButton
            // 
            this.acceptButton.Location = new System.Drawing.Point(530, 307);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(116, 25);
            this.acceptButton.TabIndex = 1;
            this.acceptButton.Text = "Aceptar";
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // changeButton
            // 
            this.changeButton.Location = new System.Drawing.Point(379, 307);
            this.changeButton.Name = "changeButton";
            this.changeButton.Size = new System.Drawing.Size(145, 25);
            this.changeButton.TabIndex = 2;
            this.changeButton.Text = "Seleccionar otra";
            this.changeButton.UseVisualStyleBackColor = true;
            this.changeButton.Click += new System.EventHandler(this.changeButton_Click);
            // 
            // accountConflictResolution
            // 
            this.accountConflictResolution.BackColor = System.Drawing.Color.White;
            this.accountConflictResolution.Location = new System.Drawing.Point(27, 23);
            this.accountConflictResolution.Name = "accountConflictResolution";
            this.accountConflictResolution.Size = new System.Drawing.Size(628, 280);
            this.accountConflictResolution.TabIndex = 0;
            // 
            // FormAccountConflictResolution
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(676, 347);
            this.Controls.Add(this.changeButton);
            this.Controls.Add(this.acceptButton);
            this.Controls.Add(this.accountConflictResolution);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAccountConflictResolution";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Conflicto en cuentas";
            this.ResumeLayout(false);

		}
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Este método se emplea para resolver los conflictos cuando en la
		/// cuenta dada por NavegaDoc ya existe en la base de datos de ContaSOL
		/// </summary>
		/// <param name="exportedData">Cuenta dada por NavegaDoc con todos los
		/// datos necesarios para que se pueda convertir al formato de ContaSOL.</param>
		/// <param name="conflictedContaSOLAccounts">Cuentas que existen en ContaSOL
		/// pero cuyos datos no son los mismo que en los de la cuenta</param>
		/// <param name="parent">Ventana padre</param>
		/// <returns>Devuelve Windows.Forms.DialogResult.OK en caso de que la cuenta
		/// se resuelva correctamente, en otro caso devolverá el valor indicado por
		/// el usuario al cerrar la ventana, siendo este último valor, generalmente
		/// Windows.Forms.DialogResult.Cancel o Windows.Forms.DialogResult.Abort</returns>
		public DialogResult SolveConflicts(IWin32Window parent, MAESTROCONTABLE exportedData, DataTable conflictedContaSOLAccounts)
		{
			// These fields are assigned before ShowDialog because the Load handler reads them as
			// soon as the dialog opens.
			this.exportedData = exportedData;
			this.conflictedContaSOLAccounts = conflictedContaSOLAccounts;
			return ShowDialog(parent);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Inicializa los datos que hay que mostrar en la ventana
		/// </summary>
		private void FormAccountConflictResolution_Load()
		{
			// Returns null when nothing matches the filter, which ends the dialog with OK.
			DataRow exportedAccount = GetNextConflictedExportAccount();
			if (exportedAccount != null)
			{
				DataRow navegaDocAccount = GetConflictedAccount(exportedAccount);
				string exportedAccountNIF = exportedAccount[ContaSolBR.NIF_COLUMN] as string;
				string navegaDocAccountNIF = Elredor.Import_Export.Utils.NormalizeNIF(navegaDocAccount[ContaSolBR.NIF_COLUMN] as string);
				// "Seleccionar otra" is offered only when both NIFs are null or empty. If either
				// side has a NIF, only renumbering through "Aceptar" is possible. Only the
				// ContaSOL-side NIF goes through NormalizeNIF before this test.
				changeButton.Visible = String.IsNullOrEmpty(exportedAccountNIF) && String.IsNullOrEmpty(navegaDocAccountNIF);

				string newCode = GetNextAccountCode(navegaDocAccount);
				accountConflictResolution.ShowConflict(exportedAccount, navegaDocAccount, newCode);
			}
			else
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private string GetNextAccountCode(DataRow navegaDocAccount)
		{
			// The current code is the fallback. If ProposeNextAccountCode throws any exception, a
			// message is shown and this value is what the control receives.
			string newCode = navegaDocAccount[ContaSolBR.CODE_COLUMN] as string;
			try
			{
				newCode = contaSOLBr.ProposeNextAccountCode(navegaDocAccount, exportedData);
			}
			catch
			{
				DialogResult result = MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("Couldn´t execute the process in ContaSOL program.\n\nTry again later."), 
					Multilenguaje.Multilenguaje.GetString("Export to ContaSOL"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			return newCode;
		}

		private DataRow GetConflictedAccount(DataRow exportedAccount)
		{
			DataRow navegaDocAccount = null;
			
			if (conflictedContaSOLAccounts != null)
			{
				string navegadocCOD_CUENTA = exportedAccount[ContaSolBR.CODE_COLUMN] as string;
				// Takes the first ContaSOL row with the same COD_CUENTA. The result stays null
				// when the conflict table is null or has no match.
				DataRow[] accounts = conflictedContaSOLAccounts.Select(string.Format("COD_CUENTA = '{0}'", EscapeFilterValue(navegadocCOD_CUENTA)));
				if (accounts.Length > 0)
					navegaDocAccount = accounts[0];
			}
			return navegaDocAccount;
		}

		private DataRow GetNextConflictedExportAccount()
		{
			DataRow exportedAccount = null;
			
			if (exportedData != null)
			{
				// The filter joins two ContaSolBR conditions with AND.
				// FormExportContaSOL.GetConflictedAccounts uses the same expression, so both forms
				// agree on which accounts are still pending.
				DataRow[] accounts = exportedData.CUENTANUEVA.Select(ContaSolBR.NAVEGADOC_AUTOGRUPO + " AND " + ContaSolBR.NAVEGADOC_SI_VIGENTE);
				if (accounts.Length > 0)
					exportedAccount = accounts[0];
			}
			return exportedAccount;
		}

		private void ChangeAccount(bool usarExistente)
		{
			DataRow navegaDocAccount = accountConflictResolution.GetNavegaDocAccount();
			DataRow contaSOLAccount = accountConflictResolution.GetExistingAccount();
			string contaSOLNewAccountCode = string.Empty;
			// The renumbering code is read only when the existing account is not being reused. The
			// reuse path passes an empty string.
			if (!usarExistente)
				contaSOLNewAccountCode = accountConflictResolution.GetReenumeracionCode();

			// Validation applies only to renumbering. If it fails, the exported data is left
			// unchanged, so the following reload shows the same conflict again.
			if (!usarExistente && !ValidateAccount(navegaDocAccount, contaSOLAccount, contaSOLNewAccountCode)) 
				return;

			UpdateExportedData(navegaDocAccount, contaSOLAccount, contaSOLNewAccountCode, usarExistente);
		}

		private bool ValidateAccount(DataRow navegaDocAccount, DataRow contaSOLAccount, string newAccountCode)
		{
			// The checks run in order and stop at the first failure, so only one message is shown.
			// Cheap checks on the in-memory tables come before the query to ContaSOL.
			bool valid = true;
			string navegaDocAccountCode = navegaDocAccount[ContaSolBR.CODE_COLUMN] as string;
            if (string.IsNullOrEmpty(newAccountCode))
			{
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("Cuenta incorrecta.\n\nIndique el nuevo código de cuenta."),
					Multilenguaje.Multilenguaje.GetString("Export to ContaSOL"), 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				valid = false;
			}
            else if (navegaDocAccountCode == newAccountCode)
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("Cuenta incorrecta.\n\nEl código de cuenta de NavegaDoc y ContaSOL son el mismo."),
                    Multilenguaje.Multilenguaje.GetString("Export to ContaSOL"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                valid = false;
            }
            else if (ExistsCustomAccountCode(newAccountCode))
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("Cuenta incorrecta.\n\nLa cuenta que ha indicado ya existe, inserte otra."),
                    Multilenguaje.Multilenguaje.GetString("Export to ContaSOL"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                valid = false;
            }
			else
			{
				try
				{
					// The remote check against ContaSOL runs only when every local check has
					// passed. Any exception from it counts as invalid, so a code is never accepted
					// without that check succeeding.
					bool existing = this.contaSOLBr.ExitsAccountCodeInContaSOL(exportedData, newAccountCode);
					if (existing)
					{
						MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("Cuenta incorrecta.\n\nLa cuenta que ha indicado ya existe en ContaSOL, inserte otra. "),
							Multilenguaje.Multilenguaje.GetString("Export to ContaSOL"),
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						valid = false;
					}
				}
				catch
				{
					DialogResult result = MessageBox.Show(Multilenguaje.Multilenguaje.GetString("Couldn´t execute the process in ContaSOL program.\n\nTry again later."), 
						Multilenguaje.Multilenguaje.GetString("Export to ContaSOL"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					valid = false;
				}
			}

			return valid;
		}

        private bool ExistsCustomAccountCode(string newAccountCode)
        {
            // A code counts as taken if it appears in either CUENTANAVEGADOC or CUENTANUEVA.
            DataRow[] existsInAccounts = exportedData.CUENTANAVEGADOC.Select(String.Format("COD_CUENTA = '{0}'", EscapeFilterValue(newAccountCode)));
            DataRow[] existsInNewAccounts = exportedData.CUENTANUEVA.Select(String.Format("COD_CUENTA = '{0}'", EscapeFilterValue(newAccountCode)));

            return (existsInAccounts.Length > 0) || (existsInNewAccounts.Length > 0);
        }

		private static string EscapeFilterValue(string value)
		{
			// Doubles single quotes so the value can sit inside a quoted DataTable.Select literal,
			// e.g. O'X becomes O''X. A null value is passed on as null, which string.Format
			// renders as an empty literal.
			return value == null ? null : value.Replace("'", "''");
		}

		private void UpdateExportedData(DataRow navegaDocAccount, DataRow existingAccount, string contaSOLNewAccountCode, bool usarExistente)
		{
			// Delegates to the static ContaSolBR routine. The usarExistente flag selects between
			// reusing the existing account and renumbering to contaSOLNewAccountCode.
			ContaSolBR.UpdateExportedData(exportedData, navegaDocAccount, existingAccount, contaSOLNewAccountCode, usarExistente);
		}
		#endregion

		#region Button clicked events
		/// <summary>
		/// Evento lanzado al cargar la ventana
		/// </summary>
		private void FormAccountConflictResolution_Load(object sender, EventArgs e)
		{
			// Shares the parameterless routine with both buttons, so opening the form and
			// resolving a conflict follow the same path.
			FormAccountConflictResolution_Load();
		}

		/// <summary>
		/// Evento lanzado cuando se pulsa en el botón de cambiar
		/// </summary>
		private void changeButton_Click(object sender, EventArgs e)
		{
			// Reuses the existing ContaSOL account without validation, then reloads to show the
			// next pending conflict or close with OK.
			ChangeAccount(true);

			FormAccountConflictResolution_Load();
		}

		/// <summary>
		/// Evento lanzado cuando se pulsa en el botón de aceptar
		/// </summary>
		private void acceptButton_Click(object sender, EventArgs e)
		{
			// Tries renumbering to the code typed in the control. The reload then moves on, or
			// shows the same conflict again if validation rejected the code.
			ChangeAccount(false);

			FormAccountConflictResolution_Load();
		}
		#endregion
	}
}
