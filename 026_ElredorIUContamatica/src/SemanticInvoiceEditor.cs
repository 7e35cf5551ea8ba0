/*
 * Adds accounting fields to the semantic document editor: a status combo, a status icon, a comment
 * box and a read-only label for accounting entries. The four statuses map to combo indices 0 to 3
 * in matching switches in SaveMetaData, SetAccountingData and the icon handler, so those switches
 * must stay in step with the order of items added in the constructor. SetAccountingData records
 * the loaded status in lastAccountingStatus. When ReadOnlyAccountingFields is set, any other
 * selection shows a message and the combo is put back.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Elredor.IUContamatica
{
	public partial class SemanticInvoiceEditor : SemanticDocumentEditor
	{

		/// <summary>
		/// Status from the last SetAccountingData call; CheckReadOnlyInformaticStatus reverts the
		/// combo to it.
		/// </summary>
		private Elredor.NavegaDoc.Data.DocumentEnums.AccountingStatus lastAccountingStatus;
		private bool showAccounting = false;
		public bool ReadOnlyAccountingFields = false;


		public SemanticInvoiceEditor()
		{
			// The combo lists the four statuses that the switches below treat as indices 0 to 3:
			// Accounted, NotAccounted, Pending and Revision.
			InitializeComponent();
			ReadOnlyAccountingFields = false;

			comboAccounting.SelectedIndexChanged += new EventHandler(comboAccounting_SelectedIndexChanged);
			string[] names = { nameof(NavegaDoc.Data.DocumentEnums.AccountingStatus.Accounted), nameof(NavegaDoc.Data.DocumentEnums.AccountingStatus.NotAccounted), nameof(NavegaDoc.Data.DocumentEnums.AccountingStatus.Pending), nameof(NavegaDoc.Data.DocumentEnums.AccountingStatus.Revision) };
			foreach (string item in names)
			{
				comboAccounting.Items.Add(Multilenguaje.Multilenguaje.GetString(item));
			}
		}

		/// <summary>
		/// Hides or shows the six accounting controls; panel1 itself stays visible either way.
		/// </summary>
		public bool ShowAccountingFields
		{
			get { return showAccounting; }
			set
			{
				showAccounting = value;
				labelAccounting.Visible = showAccounting;
				comboAccounting.Visible = showAccounting;
				txtComentario.Visible = showAccounting;
				labelComentario.Visible = showAccounting;
				txtDescripcionAccounting.Visible = showAccounting;
				imagenAccounting.Visible = showAccounting;
			}
		}

		/// <summary>
		/// Gives the selected status and the comment text through the out parameters, then returns
		/// whatever the base editor's SaveMetaData returns.
		/// </summary>
		public virtual bool SaveMetaData(Stream metadata,
			out NavegaDoc.Data.DocumentEnums.AccountingStatus accountingStatus,
			out string description)
		{
			switch (comboAccounting.SelectedIndex)
			{
				case 0:
					accountingStatus = NavegaDoc.Data.DocumentEnums.AccountingStatus.Accounted;
					break;
				case 1:
					accountingStatus = NavegaDoc.Data.DocumentEnums.AccountingStatus.NotAccounted;
					break;
				case 2:
					accountingStatus = NavegaDoc.Data.DocumentEnums.AccountingStatus.Pending;
					break;
				case 3:
					accountingStatus = NavegaDoc.Data.DocumentEnums.AccountingStatus.Revision;
					break;
				// Covers an index outside 0 to 3, such as -1 when nothing is selected, which is
				// saved as NotAccounted.
				default:
					accountingStatus = NavegaDoc.Data.DocumentEnums.AccountingStatus.NotAccounted;
					break;
			}
			description = txtComentario.Text;
			return base.SaveMetaData(metadata);
		}

		/// <summary>
		/// Sets and validates the date before the status, comment and entries are applied by the
		/// three-argument overload.
		/// </summary>
		public void SetAccountingData(NavegaDoc.Data.DocumentEnums.AccountingStatus accountingStatus, string description, string accountingEntries, string fecha)
		{
			if (this.InvokeRequired)
			{
				// From a non-UI thread, the call is re-run on the control's thread through Invoke
				// and this call returns; inside the re-run, InvokeRequired is false.
				this.Invoke((MethodInvoker)(() => SetAccountingData(accountingStatus, description, accountingEntries, fecha)));
				return;
			}
			txtFecha.Text = fecha;
			ValidateControl(txtFecha);
			SetAccountingData(accountingStatus, description, accountingEntries);
		}

		public void SetAccountingData(NavegaDoc.Data.DocumentEnums.AccountingStatus accountingStatus, string description, string accountingEntries)
		{
			if (this.InvokeRequired)
			{
				this.Invoke((MethodInvoker)(() => SetAccountingData(accountingStatus, description, accountingEntries)));
				return;
			}
			// Stored before SelectedIndex is set, because that assignment raises
			// SelectedIndexChanged, and the read-only check must compare against the new status
			// rather than the previous one.
			this.lastAccountingStatus = accountingStatus;
			// A status outside the four cases leaves the combo selection unchanged, but
			// lastAccountingStatus and both texts are still updated.
			switch (accountingStatus)
			{
				case NavegaDoc.Data.DocumentEnums.AccountingStatus.Accounted:
					comboAccounting.SelectedIndex = 0;
					break;
				case NavegaDoc.Data.DocumentEnums.AccountingStatus.NotAccounted:
					comboAccounting.SelectedIndex = 1;
					break;
				case NavegaDoc.Data.DocumentEnums.AccountingStatus.Pending:
					comboAccounting.SelectedIndex = 2;
					break;
				case NavegaDoc.Data.DocumentEnums.AccountingStatus.Revision:
					comboAccounting.SelectedIndex = 3;
					break;
			}
			txtComentario.Text = description;
			txtDescripcionAccounting.Text = accountingEntries;
		}

		public	bool SetHolderAsRecipient()
		{
			bool res = false;

			var invoiceType = GetInvoiceType();

			// Skipped for TERCERO_EMITIDA invoices and when no holder is set; otherwise the
			// holder's tax id and company name go into the recipient fields.
			if (invoiceType != ContamaticaUtils.InvoiceMetatadaValidator.InvoiceTypes.TERCERO_EMITIDA && holder != null)
			{
				string nifreceptorStr = (string)holder[Multilenguaje.Key._425391];
				string rzreceptorStr = (string)holder[Multilenguaje.Key._425385];

				SetControlValue(txtNifReceptor, nifreceptorStr);
				SetControlValue(txtRazSocReceptor, rzreceptorStr);

				// Revalidates the invoice and refreshes state, since the recipient fields changed.
				this.ValidateInvoiceData();
				this.SetState();
			}
			return res;
		}

		public	bool SetHolderAsVendor()
		{
			bool res = false;

			// Unlike SetHolderAsRecipient, the invoice type is not checked here; only a null
			// holder skips the copy.
			if (holder != null)
			{
				string nifemisorStr = (string)holder[Multilenguaje.Key._425391];
				string rzemisorStr = (string)holder[Multilenguaje.Key._425385];

				SetControlValue(txtNifEmisor, nifemisorStr);
				SetControlValue(txtRazSocEmisor, rzemisorStr);

				this.ValidateInvoiceData();
				this.SetState();
			}
			return res;
		}

		private void comboAccounting_SelectedIndexChanged()
		{
			switch (comboAccounting.SelectedIndex)
			{
				case 0:
					imagenAccounting.Image = (System.Drawing.Image)ImageResources.accounted();
					break;
				case 1:
					imagenAccounting.Image = (System.Drawing.Image)ImageResources.notAccounted();
					break;
				case 2:
					imagenAccounting.Image = (System.Drawing.Image)ImageResources.pending();
					break;
				case 3:
					imagenAccounting.Image = (System.Drawing.Image)ImageResources.revision();
					break;
				// Any other index keeps the current image.
				default:
					break;
			}
		}

		private void comboAccounting_SelectedIndexChanged(object sender, EventArgs e)
		{
			CheckReadOnlyInformaticStatus();
			comboAccounting_SelectedIndexChanged();
		}

		private void CheckReadOnlyInformaticStatus()
		{
			// The combo index is compared with the enum value minus one. The switch then checks
			// the match by name before reverting.
			if (ReadOnlyAccountingFields && comboAccounting.SelectedIndex != (int)lastAccountingStatus - 1)
			{
				bool change = false;
				switch (comboAccounting.SelectedIndex)
				{
					case 0:
						change = lastAccountingStatus != NavegaDoc.Data.DocumentEnums.AccountingStatus.Accounted;
						break;
					case 1:
						change = lastAccountingStatus != NavegaDoc.Data.DocumentEnums.AccountingStatus.NotAccounted ;
						break;
					case 2:
						change = lastAccountingStatus != NavegaDoc.Data.DocumentEnums.AccountingStatus.Pending;
						break;
					case 3:
						change = lastAccountingStatus != NavegaDoc.Data.DocumentEnums.AccountingStatus.Revision;
						break;
				}
				if (change)
				{
					MessageBox.Show(Multilenguaje.Multilenguaje.GetString(Multilenguaje.Key._425414), Multilenguaje.Multilenguaje.GetString(Multilenguaje.Key._425463), MessageBoxButtons.OK, MessageBoxIcon.Information);
					// Setting SelectedIndex raises SelectedIndexChanged again, so this handler
					// runs once more with the restored index.
					comboAccounting.SelectedIndex = (int)lastAccountingStatus - 1;
				}
			}
		}
	}
}
