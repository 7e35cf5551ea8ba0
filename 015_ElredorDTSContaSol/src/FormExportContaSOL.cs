using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1Ribbon;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Utils;
using Multilenguaje;

namespace Elredor.DTS.ContaSol
{
    public partial class FormExportContaSOL : C1RibbonForm
    {
		#region Controls
		// Cabecera
		private System.Windows.Forms.Panel panelMagenta;
		private System.Windows.Forms.Label lEmpresa;
		private System.Windows.Forms.Label lAccessPath;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lbCompanyName;
		private ExportAccountVerification verifyExportResults;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		#endregion

		#region Properties
		private IContainer components = null;
		private MAESTROCONTABLE exportedData;
		private ContaSolBR exportBR;
		private DataTable solvedAccounts;
		#endregion
		#region Constructors
		public FormExportContaSOL(
			MAESTROCONTABLE export_data,
			ContaSolBR contaSOLBr
			)
		{
			InitializeComponent();
			CenterToScreen();
			exportedData = export_data;
			exportBR = contaSOLBr;
			solvedAccounts = null;
			Elredor.NavegaDoc.Utils.FormAppProfile.Customize(this);
			// Both validation and export report back through this one event; invokeId tells them
			// apart.
			exportBR.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(this.exportBR_ProcessFinish);

			this.Load += new EventHandler(this.FormExportContaSOL_Load);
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExportContaSOL));
			this.panelMagenta = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lEmpresa = new System.Windows.Forms.Label();
			this.lAccessPath = new System.Windows.Forms.Label();
			this.lbCompanyName = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.verifyExportResults = new Elredor.Import_Export.Common.ExportAccountVerification();
			this.panelMagenta.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMagenta
			// 
			this.panelMagenta.BackColor = System.Drawing.Color.FromArgb(((byte)(239)), ((byte)(243)), ((byte)(255)));
			this.panelMagenta.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMagenta.Controls.Add(this.label3);
			this.panelMagenta.Controls.Add(this.label4);
			this.panelMagenta.Controls.Add(this.label2);
			this.panelMagenta.Controls.Add(this.lEmpresa);
			this.panelMagenta.Controls.Add(this.lAccessPath);
			this.panelMagenta.Controls.Add(this.lbCompanyName);
			this.panelMagenta.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.panelMagenta.ForeColor = System.Drawing.Color.Black;
			this.panelMagenta.Location = new System.Drawing.Point(27, 23);
			this.panelMagenta.Name = "panelMagenta";
			this.panelMagenta.Size = new System.Drawing.Size(700, 79);
			this.panelMagenta.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(51, 15);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 13);
			this.label3.TabIndex = 281;
			this.label3.Text = "Contaplus - Datos conexión";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Image = ((System.Drawing.Image)(resources.GetObject("label4.Image")));
			this.label4.Location = new System.Drawing.Point(7, 2);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(44, 43);
			this.label4.TabIndex = 282;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(366, 45);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(19, 13);
			this.label2.TabIndex = 277;
			this.label2.Text = "Db";
			// 
			// lEmpresa
			// 
			this.lEmpresa.AutoSize = true;
			this.lEmpresa.Location = new System.Drawing.Point(11, 45);
			this.lEmpresa.Name = "lEmpresa";
			this.lEmpresa.Size = new System.Drawing.Size(84, 13);
			this.lEmpresa.TabIndex = 276;
			this.lEmpresa.Text = "Empresa Activa";
			// 
			// lAccessPath
			// 
			this.lAccessPath.BackColor = System.Drawing.Color.White;
			this.lAccessPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lAccessPath.Location = new System.Drawing.Point(389, 41);
			this.lAccessPath.Name = "lAccessPath";
			this.lAccessPath.Size = new System.Drawing.Size(291, 20);
			this.lAccessPath.TabIndex = 3;
			this.lAccessPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbCompanyName
			// 
			this.lbCompanyName.BackColor = System.Drawing.Color.White;
			this.lbCompanyName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbCompanyName.Location = new System.Drawing.Point(101, 41);
			this.lbCompanyName.Name = "lbCompanyName";
			this.lbCompanyName.Size = new System.Drawing.Size(259, 20);
			this.lbCompanyName.TabIndex = 5;
			this.lbCompanyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// okButton
			// 
			this.okButton.Enabled = false;
			this.okButton.Location = new System.Drawing.Point(652, 604);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 25);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "Exportar";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Enabled = false;
			this.cancelButton.Location = new System.Drawing.Point(523, 604);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(123, 25);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Abortar exportación";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// verifyExportResults
			// 
			this.verifyExportResults.BackColor = System.Drawing.Color.White;
			this.verifyExportResults.Location = new System.Drawing.Point(27, 118);
			this.verifyExportResults.Name = "verifyExportResults";
			this.verifyExportResults.Size = new System.Drawing.Size(707, 491);
			this.verifyExportResults.TabIndex = 2;
			// 
			// FormExportContaSOL
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(751, 641);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.verifyExportResults);
			this.Controls.Add(this.panelMagenta);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormExportContaSOL";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Export to ContaSOL";
			this.panelMagenta.ResumeLayout(false);
			this.panelMagenta.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		
		#region Private methods
		/// <summary>
		/// Inicializa los datos que hay que mostrar en la ventana
		/// </summary>
		private void FormExportContaSOL_Load()
		{
			// GetCompanyName reads COMPANYOWNER[0], so the data must contain at least one owner
			// row.
			lbCompanyName .Text = GetCompanyName (exportedData);
			lAccessPath .Text = GetDataPath (exportedData);
			verifyExportResults .ShowData (exportedData);
		}

		/// <summary>
		/// Lanza de forma asíncrona la validación de cuentas
		/// </summary>
		private void okButton_Click()
		{
			// This overload starts account validation; the button's Click handler starts the
			// export instead.
			this .Cursor = Cursors .WaitCursor;
			exportBR.Invoke(
				new AsyncInvoker.MethodInvoker(ValidateAccounts),
				INVOKE_VALIDATE_ACCOUNTS );
		}

		/// <summary>
		/// Valida los resultados de exportación tanto de cuentas como de las especificaciones analíticas
		/// </summary>
		private void ValidateExportResults(DataTable solvedAccounts)
		{
			// Kept so the conflict dialog can receive the validation result.
			this .solvedAccounts = solvedAccounts;			
			
			UpdateButtonsState ();

			// exportIsPosible returns true while any row still matches the conflict filter, so
			// that is when the conflict dialog opens.
			if (exportIsPosible())
				LaunchExportProcess();

			this .Cursor = Cursors .Default;
		}

		/// <summary>
		/// Si todo es correcto activa el botón de exportar en caso contrario se activa el de abortar proceso
		/// </summary>
		private void UpdateButtonsState()
		{
			// With conflicts pending the abort button is shown and Exportar disabled; with none,
			// only Exportar is usable.
			bool exportImpossible = exportIsPosible();
			cancelButton .Visible = exportImpossible;
			cancelButton .Enabled = exportImpossible;
			okButton .Enabled = !exportImpossible;
		}

		/// <summary>
		/// Lanza el proceso de resolución de incidencias en las cuentas dadas por NavegaDoc
		/// </summary>
		private void LaunchExportProcess()
		{
			FormAccountConflictResolution accountConflictForm = new FormAccountConflictResolution(
				exportBR
				);
			// After a successful resolution validation runs again, because resolving changes the
			// exported data.
			DialogResult result = accountConflictForm.SolveConflicts(this, this.exportedData, solvedAccounts);
			
			if (result == DialogResult.OK)
			{
				okButton_Click();
			}
			else
			{
				UpdateButtonsState();
			}
		}

		private DataRow[] GetConflictedAccounts()
		{
			DataRow[] conflicts = exportedData.CUENTANUEVA.Select(ContaSolBR.NAVEGADOC_AUTOGRUPO + " AND " + ContaSolBR.NAVEGADOC_SI_VIGENTE);

			return conflicts;
		}

		private bool exportIsPosible()
		{
			DataRow[] conflicts = GetConflictedAccounts();
			bool exportIsPosible = conflicts.Length > 0;

			return exportIsPosible;
		}

		/// <summary>
		/// Carga el nombre de la empresa que se cogerá de la base de datos de ContaSOL
		/// </summary>
		private string GetCompanyName(MAESTROCONTABLE exportedData)
		{
			MAESTROCONTABLE.COMPANYOWNERRow companyOwner = exportedData.COMPANYOWNER[0];
			string codEject = companyOwner.COD_EJER.ToString().Trim();
			string companyName = string.Format("Año '{0}' - Ejercicio '{1}' - Empresa '{2}'", 
				companyOwner.YEAR_EJER.ToString().Trim(), 
				codEject, 
				companyOwner.NOMBRE.ToString().Trim());

			return companyName;
		}

		private string GetDataPath(MAESTROCONTABLE  export_data)
		{
			return exportBR.GetContaSOLDataPath(export_data);
		}

		#region Background process
		private void exportBR_ProcessFinish(object sender, string invokeId, Exception error)
		{
			// Si ha habido un error ...
			if (error != null)
			{	// ... se presenta un mensaje ...
				// Retry always reruns validation, whichever invocation failed, since invokeId is
				// not checked here.
				okButton.Enabled = true;
				DialogResult result = MessageBox.Show(Multilenguaje.Multilenguaje.GetString("Couldn´t execute the process in ContaSOL program.\n\nTry again later."), 
					Multilenguaje.Multilenguaje.GetString("Export to ContaSOL"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk);
				// ... y se ofrece la opción de reintentarlo o abortar esta operación...
				if (result == DialogResult.Retry)
					okButton_Click();
				else
				{
					DialogResult = DialogResult.Cancel;
					Close();
				}
			}
			else
			{	// ... cuando termina el proceso de validación de cuentas...
                // The result travels in the sender argument; "as" yields null if it is not a
                // DataTable.
                if (invokeId == INVOKE_VALIDATE_ACCOUNTS)
					ValidateExportResults(sender as DataTable);
                // ...  o termina la exportación, se cierra la ventana
                else if (invokeId == INVOKE_EXPORT)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
			}
		}
		#endregion
		#endregion

		#region Event Handling Methods

		private void LaunchBackgroundProcess()
		{
			this .Cursor = Cursors .WaitCursor;
			okButton .Enabled = false;
			exportBR.Invoke(
				new AsyncInvoker.MethodInvoker( Export ),
				INVOKE_EXPORT 
				);
		}

		/// <summary>
		/// Evento lanzado por ContaSolBR cuando un proceso asíncrono ha finalizado
		/// </summary>
		/// <param name="e">Argumentos del evento que contienen el resultado del proceso</param>
		private void exportBR_ProcessFinish(AsyncInvokerEventArgs e)
		{
			// Completion may be reported off the UI thread, and the handler touches controls, so
			// it is marshalled back first.
			if (this .InvokeRequired)
			{
				MethodInvoker fDelegate = null;
				if (fDelegate == null)
					fDelegate = delegate 
								{
									this .exportBR_ProcessFinish ( e );
								};
				Invoke ( fDelegate );
			}
			else exportBR_ProcessFinish( e .Result, e .InvokeId, e .Error );
		}

		/// <summary>
		/// Llamada para validar las cuentas dadas por NavegaDoc que se han convertido al formato de ContaSOL
		/// </summary>
		/// <returns>Devuelve la solución de las cuentas generadas por NavegaDoc en formato de ConaSOL</returns>
		private object ValidateAccounts()
		{
			return exportBR.ValidateAccounts ( exportedData );
		}

		/// <summary>
		/// Llamada para realizar la exportación de forma asíncrona
		/// </summary>
		private object Export()
		{
			return exportBR.ExportToContaSol ( exportedData, this );
		}

		/// <summary>
		/// Evento lanzado al cargar la ventana
		/// </summary>
		private void FormExportContaSOL_Load(object sender, EventArgs e)
		{
			FormExportContaSOL_Load();
			// Validation starts as soon as the data is shown, without waiting for the user.
			okButton_Click();
		}

		/// <summary>
		/// Evento lanzado cuando se hace clic en el botón de exportar
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			LaunchBackgroundProcess();
		}

		/// <summary>
		/// Evento lanzado cuando se hace click en el botón cancelar
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			// The abort button reopens the conflict dialog for the accounts still pending.
			LaunchExportProcess();
		}
		#endregion
    }
}
