/*
 * Shows a summary of the companies and periods chosen for a Contanet import and, once the user
 * confirms, asks the ContanetBR object to build the import data. The returned stream is copied
 * into ImportedGlobalData and the form closes with DialogResult.OK. The request runs through
 * ContanetBusiness.Invoke, tagged "getImportedGlobalData"; its ProcessFinish event is marshalled
 * back to the UI thread, where the tag decides what to do with the result. The shared
 * meventsyncstate field tracks whether a request is pending: while it is Bussy the buttons are
 * disabled, Escape is ignored and closing is cancelled. The Import Summary button closes with
 * Retry, and Escape closes with Cancel.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Elredor.NavegaDoc.Utils;

using Multilenguaje;


namespace Elredor.DTS.Contanet
{
	public partial class frmResumen : C1.Win.C1Ribbon.C1RibbonForm
	{
		private enum FormState
		{
			Completed,
			Bussy
		}

		private DataTable Companies;
		private DataTable Periods;
		private ContanetBR ContanetBusiness;
		/// <summary>
		/// Starts as Completed, the enum's first value, so the form can be closed until a request
		/// begins.
		/// </summary>
		private FormState meventsyncstate;

		#region Properties

		/// <summary>
		/// Created empty in the constructor and filled only when the getImportedGlobalData request
		/// finishes without error; the caller reads it after the dialog returns OK.
		/// </summary>
		public MemoryStream ImportedGlobalData { get; set; }
		#endregion Properties

		#region Constructors
		public frmResumen(DataTable companies, DataTable periods
						, ContanetBR contanetBR)
		{
			this.InitializeComponent();
			this.Companies = companies;
			this.Periods = periods;
			this.ContanetBusiness = contanetBR;

			//inicializamos el buffer de bytes para recibir los datos
			this.ImportedGlobalData = new MemoryStream();

			// Init runs after the fields are set, because it subscribes to events on
			// ContanetBusiness.
			this.Init();
		}
		#endregion Constructors

		#region Eventos
		private void Init()
		{
			this.buttPrevisualizar.Click += this.ApplyButton_Click;
			this.buttCerrar.Click += this.NoButton_Click;
			this.buttAplicar.Click += this.YesButton_Click;

			// Each handler is removed before it is added, so this form stays subscribed once even
			// if its handler was already attached and one event is not handled twice.
			ContanetBusiness.ProcessFinish -= Contabilidad_ProcessFinish;
			ContanetBusiness.ProcessFinish += Contabilidad_ProcessFinish;

			ContanetBusiness.AdditionalProgressInformation -= Contabilidad_AdditionalProgressInformation;
			ContanetBusiness.AdditionalProgressInformation += Contabilidad_AdditionalProgressInformation;

			ContanetBusiness.CompanyConflict -= Contabilidad_CompanyConflict;
			ContanetBusiness.CompanyConflict += Contabilidad_CompanyConflict;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			if (this.meventsyncstate != FormState.Bussy)
				return;
			e.Cancel = true;
		}

		#region Eventos de Controles
		private void SetEventSyncState()
		{
			switch(this.meventsyncstate)
			{
				case FormState.Bussy:
					{
						this.buttPrevisualizar.Enabled = false;
						this.buttCerrar.Enabled = false;
						this.buttAplicar.Enabled = false;
						this.ctlResumen.SetHelpingButtonState(false);
						this.Cursor = Cursors.WaitCursor;
						break;
					}
				default:
					{
						this.buttPrevisualizar.Enabled = true;
						this.buttCerrar.Enabled = true; ;
						this.buttAplicar.Enabled = true;
						this.ctlResumen.SetHelpingButtonState(true);
						this.Cursor = Cursors.Default;
						break;
					}
			}
		}

		private void YesButton_Click(object sender, System.EventArgs e)
		{

			//Realizamos la petición del buffer de datos
			ContanetBusiness.Invoke(GetImportedData, "getImportedGlobalData");
			// Bussy disables the buttons and blocks closing until ProcessFinish sets the state
			// back to Completed.
			this.meventsyncstate = FormState.Bussy;
			this.SetEventSyncState();
		}

		private void NoButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void ApplyButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Retry;
			this.Close();
		}

		protected override void OnShown(System.EventArgs e)
		{
			base.OnShown(e);

			// Processes pending messages so the form is painted before ShowBussinessObject runs
			// under the wait cursor.
			Application.DoEvents();

			this.Cursor = Cursors.WaitCursor;
			this.ShowBussinessObject();
			this.Cursor = Cursors.Default;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Escape:
					{
						if(this.meventsyncstate == FormState.Completed)
							this.NoButton_Click(null, EventArgs.Empty);
						break;
					}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		#endregion Eventos de Controles
		#endregion Eventos

		#region Métodos y Funciones
		private void ShowBussinessObject()
		{
			this.ctlResumen.SetData(this.Companies, this.Periods, 
				Contanet.getHelpingURL());
		}

		#region Eventos  Contabilidad
		private void Contabilidad_ProcessFinish(AsyncInvokerEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// Re-enters this method on the UI thread, because the controls changed below must
				// be touched from that thread.
				this.Invoke(new MethodInvoker(delegate { this.Contabilidad_ProcessFinish(e); }));
				return;
			}
			Contabilidad_ProcessFinish(e.InvokeId, e.Result, e.Error);
		}
		private void Contabilidad_ProcessFinish(string InvokeId, Object Result, Exception Error)
		{
			if (Error == null)
			{
				switch (InvokeId)
				{
					case "getImportedGlobalData":
						{
							// Rewinding when possible makes the copy start at the first byte; a
							// stream left at its end after being written would otherwise copy
							// nothing.
							Stream strm = (Stream)Result;
							if (strm.CanSeek)
								strm.Seek(0, SeekOrigin.Begin);
							DTS_Utils.Utils.CopyStream(strm, this.ImportedGlobalData);
							this.DialogResult = DialogResult.OK;
							// The state must be Completed before Close, otherwise OnClosing would
							// still see Bussy and cancel the close.
							this.meventsyncstate = FormState.Completed;
							this.Close();
							break;
						}
				}
			}

			// Also runs after an error or an unknown tag, re-enabling the buttons so the user can
			// try again.
			this.meventsyncstate = FormState.Completed;
			this.SetEventSyncState();
		}

		private void Contabilidad_AdditionalProgressInformation(object sender, Elredor.Import_Export.Interfaces.AdditionalProgressInformationEventArgs e)
		{
			AnyInformationEventArgs an = new AnyInformationEventArgs(e.Message);
			Contabilidad_AnyInformation(an);
		}

		private void Contabilidad_CompanyConflict(object sender, Elredor.Import_Export.Interfaces.CompanyConflictEventArgs e)
		{
			new CompanyConflictEventArgs(e.Message);
		}

		private void Contabilidad_AnyInformation(AnyInformationEventArgs e)
		{
			if (this.InvokeRequired)
			{
				try
				{
					this.Invoke(new MethodInvoker(delegate { this.Contabilidad_AnyInformation(e); }));
					return;
				}
				catch
				{
					// If marshalling fails, the progress text is dropped instead of the exception
					// reaching the calling thread.
					return;
				}
			}
			this.lblProgress.Text = e.texto;
		}

		private void Contabilidad_Exception(AnyInformationEventArgs e)
		{
			if (this.InvokeRequired)
			{
				try
				{
					this.Invoke(new MethodInvoker(delegate { this.Contabilidad_Exception(e); }));
					return;
				}
				catch
				{
					return;
				}
			}

			// Shows a localized error message, then closes the form with Retry through the summary
			// button's handler.
			MessageBox.Show(Multilenguaje.Multilenguaje.GetString("message0069"), Multilenguaje.Multilenguaje.GetString("title0014"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			this.ApplyButton_Click(this, EventArgs.Empty);
		}

		private object GetImportedData()
		{
			return ContanetBusiness.getGlobalData(Companies, Periods);
		}
		#endregion
		#endregion
	}
}
