/*
 * Edits the basic metadata of documents held as XElement nodes: a date, a reference, a description
 * and an accounting status, with a viewer control showing the documents. SetDocument copies values
 * into the controls and loads the viewer, and GetDocument writes the edited values back through
 * DocumentWraper. The status combo uses fixed indexes 0 to 3, mapped the same way when loading,
 * saving, choosing the icon and validating. The status read at load time is kept so that a change
 * can be undone when accounting fields are read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.Controls;
using static Elredor.NavegaDoc.Data.DocumentEnums;
using Multilenguaje;

namespace Elredor.IUNavegadoc
{
	public class BasicMetadataEditor : UserControl
	{
		/// <summary>
		/// When true, a combo selection that differs from the loaded status is rejected with a
		/// message and reverted.
		/// </summary>
		public bool ReadOnlyAccountingFields;

		/// <summary>
		/// Status read by the latest SetDocument call; ValidateStatusChange compares against it and
		/// restores it.
		/// </summary>
		private AccountingStatus accountingStatus;

		private IContainer components;

		private SplitContainer splitContainer;

		private xVisor visor;

		private Label lblDate;

		protected internal MaskedTextBox txtFecha;

		protected internal TextBox txtComentario;

		private Label lblReference;

		private TextBox txtReference;

		private Panel headerPanel;

		private Label lblCompanyValue;

		private Label lblCompany;

		private ComboBox cmbAccountingStatus;

		private Panel dataPanel;

		private Label lblStatusIcon;

		private Label lblEntries;

		private Label lblEntriesValue;

		private Label lblStatus;

		public BasicMetadataEditor()
		{
			this.InitializeComponent();
			this.cmbAccountingStatus.SelectedIndexChanged += new EventHandler(this.cmbAccountingStatus_SelectedIndexChanged);
			this.visor.DocumentsPanelVisible = false;
			string[] names = { nameof(AccountingStatus.Apta), nameof(AccountingStatus.Rechazada), nameof(AccountingStatus.Publicada), nameof(AccountingStatus.Manual) };
			foreach (string key in names)
			{
				// The four statuses the switches below map as indexes 0 to 3, in that order.
				this.cmbAccountingStatus.Items.Add(Multilenguaje.Multilenguaje.GetString(key));
			}
		}

		/// <summary>
		/// Write-only: shows or hides the entries caption and its value label together.
		/// </summary>
		public bool ShowAccountingInfo
		{
			set
			{
				this.lblEntries.Visible = value;
				this.lblEntriesValue.Visible = value;
			}
		}

		public void SetIDocumentImagesBR(IDocumentImagesBR document_images_br)
		{
			this.visor.SetIDocumentImagesBR(document_images_br);
		}

		/// <summary>
		/// With no combo selection (index -1) the status is left untouched; a date that does not
		/// parse is written as an empty string rather than skipped. Always returns true.
		/// </summary>
		public bool GetDocument(XElement document)
		{
			switch (this.cmbAccountingStatus.SelectedIndex)
			{
			case 0:
				DocumentWraper.SetAccountingStatus(document, AccountingStatus.Apta);
				break;
			case 1:
				DocumentWraper.SetAccountingStatus(document, AccountingStatus.Rechazada);
				break;
			case 2:
				DocumentWraper.SetAccountingStatus(document, AccountingStatus.Publicada);
				break;
			case 3:
				DocumentWraper.SetAccountingStatus(document, AccountingStatus.Manual);
				break;
			}
			DateTime date = DateTime.MinValue;
			string dateText = string.Empty;
			if (DateTime.TryParse(this.txtFecha.Text, out date))
			{
				dateText = date.ToString(StringTable.fu(1052716707));
			}
			DocumentWraper.SetDocumentDate(document, dateText);
			DocumentWraper.SetNumReference(document, this.txtReference.Text);
			DocumentWraper.SetDescription(document, this.txtComentario.Text);
			return true;
		}

		/// <summary>
		/// Fields come from the first element only, while the viewer lists every element and
		/// selects the first. An empty list changes nothing.
		/// </summary>
		public void SetDocument(List<XElement> documents)
		{
			if (documents.Count != 0)
			{
				this.SetDocument(documents[0]);
				// Must follow the single-element call, which leaves documents[0] in the viewer;
				// clearing here keeps it from being listed twice.
				this.visor.Clear();
				foreach (XElement document in documents)
				{
					this.visor.AddDocument(document);
				}
				this.visor.SelectDocument(DocumentWraper.GetGuid(documents[0]));
			}
		}

		public void SetDocument(XElement document)
		{
			// Re-enters on the UI thread when called from another thread, since the controls
			// belong to that thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(() => this.SetDocument(document)));
				return;
			}
			this.lblCompanyValue.Text = string.Format(StringTable.fu(1052716722), DocumentWraper.GetCompanyName(document), DocumentWraper.GetCompanyVatId(document));
			this.txtComentario.Text = DocumentWraper.GetDescription(document);
			DateTime documentDate = DocumentWraper.GetDocumentDate(document);
			// MinValue stands for no date and is shown as an empty box.
			if (documentDate == DateTime.MinValue)
			{
				this.txtFecha.Text = string.Empty;
			}
			else
			{
				this.txtFecha.Text = documentDate.ToString(StringTable.fu(1052716707));
			}
			this.txtReference.Text = DocumentWraper.GetNumReference(document);
			this.lblEntriesValue.Text = DocumentWraper.GetAccountingEntries(document);
			// Stored before the combo index is set, because setting it raises SelectedIndexChanged
			// and validation must compare against this document's status, not the previous one's.
			this.accountingStatus = DocumentWraper.GetAccountingStatus(document);
			switch (this.accountingStatus)
			{
			case AccountingStatus.Apta:
				this.cmbAccountingStatus.SelectedIndex = 0;
				break;
			case AccountingStatus.Rechazada:
				this.cmbAccountingStatus.SelectedIndex = 1;
				break;
			case AccountingStatus.Publicada:
				this.cmbAccountingStatus.SelectedIndex = 2;
				break;
			case AccountingStatus.Manual:
				this.cmbAccountingStatus.SelectedIndex = 3;
				break;
			}
			this.visor.Clear();
			this.visor.AddDocument(document);
			this.visor.SelectDocument(DocumentWraper.GetGuid(document));
		}

		private void cmbAccountingStatus_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.ValidateStatusChange();
			this.UpdateStatusIcon();
		}

		private void UpdateStatusIcon()
		{
			// -1 means no selection, so the previous icon stays.
			int selectedIndex = this.cmbAccountingStatus.SelectedIndex;
			if (selectedIndex != -1)
			{
				switch (selectedIndex)
				{
				case 0:
					this.lblStatusIcon.Image = Resources.el();
					break;
				case 1:
					this.lblStatusIcon.Image = Resources.ey();
					break;
				case 2:
					this.lblStatusIcon.Image = Resources.ep();
					break;
				case 3:
					this.lblStatusIcon.Image = Resources.et();
					break;
				}
			}
		}

		private void ValidateStatusChange()
		{
			// The loaded status is turned into an index by subtracting Apta's value; the switch
			// below then checks the selection case by case.
			if (this.ReadOnlyAccountingFields && this.cmbAccountingStatus.SelectedIndex != (int)this.accountingStatus - (int)AccountingStatus.Apta)
			{
				bool statusChanged = false;
				switch (this.cmbAccountingStatus.SelectedIndex)
				{
				case 0:
					statusChanged = (this.accountingStatus != AccountingStatus.Apta);
					break;
				case 1:
					statusChanged = (this.accountingStatus != AccountingStatus.Rechazada);
					break;
				case 2:
					statusChanged = (this.accountingStatus != AccountingStatus.Publicada);
					break;
				case 3:
					statusChanged = (this.accountingStatus != AccountingStatus.Manual);
					break;
				}
				if (statusChanged)
				{
					string message = Multilenguaje.Multilenguaje.GetString(StringTable.fu(1052716674));
					string caption = Multilenguaje.Multilenguaje.GetString(StringTable.fu(1052714815));
					MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// This assignment raises SelectedIndexChanged again.
					this.cmbAccountingStatus.SelectedIndex = (int)this.accountingStatus - (int)AccountingStatus.Apta;
				}
			}
		}

		/// <summary>
		/// Enter moves focus to the next control in tab order, and Handled stops the key's default
		/// action. It is wired to the date, reference and status controls, not to the multiline
		/// description, which takes Enter as a newline.
		/// </summary>
		private void Control_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return && this.GetNextControl(sender as Control, true) != null)
			{
				e.Handled = true;
				this.GetNextControl(sender as Control, true).Focus();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.splitContainer = new SplitContainer();
			this.headerPanel = new Panel();
			this.lblCompanyValue = new Label();
			this.lblCompany = new Label();
			this.dataPanel = new Panel();
			this.lblStatus = new Label();
			this.lblEntriesValue = new Label();
			this.lblEntries = new Label();
			this.lblStatusIcon = new Label();
			this.lblDate = new Label();
			this.txtReference = new TextBox();
			this.cmbAccountingStatus = new ComboBox();
			this.txtFecha = new MaskedTextBox();
			this.lblReference = new Label();
			this.txtComentario = new TextBox();
			this.visor = new xVisor();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.headerPanel.SuspendLayout();
			this.dataPanel.SuspendLayout();
			base.SuspendLayout();
			this.splitContainer.BackColor = Color.FromArgb(164, 195, 235);
			this.splitContainer.Dock = DockStyle.Fill;
			this.splitContainer.Location = new Point(0, 0);
			this.splitContainer.Name = StringTable.fu(1052716796);
			this.splitContainer.Panel1.BackColor = Color.FromArgb(164, 195, 235);
			this.splitContainer.Panel1.Controls.Add(this.headerPanel);
			this.splitContainer.Panel1.Controls.Add(this.dataPanel);
			this.splitContainer.Panel1MinSize = 328;
			this.splitContainer.Panel2.Controls.Add(this.visor);
			this.splitContainer.Size = new Size(1290, 677);
			this.splitContainer.SplitterDistance = 329;
			this.splitContainer.SplitterWidth = 3;
			this.splitContainer.TabIndex = 0;
			this.headerPanel.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.headerPanel.BackColor = Color.FromArgb(191, 219, 255);
			this.headerPanel.Controls.Add(this.lblCompanyValue);
			this.headerPanel.Controls.Add(this.lblCompany);
			this.headerPanel.Location = new Point(3, 3);
			this.headerPanel.Name = StringTable.fu(1052714094);
			this.headerPanel.Size = new Size(325, 32);
			this.headerPanel.TabIndex = 173;
			this.lblCompanyValue.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.lblCompanyValue.Font = new Font(StringTable.fu(1052716746), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblCompanyValue.ForeColor = Color.MidnightBlue;
			this.lblCompanyValue.Location = new Point(54, 6);
			this.lblCompanyValue.Name = StringTable.fu(1052716763);
			this.lblCompanyValue.Size = new Size(268, 21);
			this.lblCompanyValue.TabIndex = 171;
			this.lblCompanyValue.TextAlign = ContentAlignment.MiddleLeft;
			this.lblCompany.AutoSize = true;
			this.lblCompany.Font = new Font(StringTable.fu(1052716746), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblCompany.Location = new Point(5, 10);
			this.lblCompany.Name = StringTable.fu(1052716597);
			this.lblCompany.Size = new Size(43, 15);
			this.lblCompany.TabIndex = 170;
			this.lblCompany.Text = StringTable.fu(1052716600);
			this.dataPanel.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.dataPanel.Controls.Add(this.lblStatus);
			this.dataPanel.Controls.Add(this.lblEntriesValue);
			this.dataPanel.Controls.Add(this.lblEntries);
			this.dataPanel.Controls.Add(this.lblStatusIcon);
			this.dataPanel.Controls.Add(this.lblDate);
			this.dataPanel.Controls.Add(this.txtReference);
			this.dataPanel.Controls.Add(this.cmbAccountingStatus);
			this.dataPanel.Controls.Add(this.txtFecha);
			this.dataPanel.Controls.Add(this.lblReference);
			this.dataPanel.Controls.Add(this.txtComentario);
			this.dataPanel.Location = new Point(0, 36);
			this.dataPanel.Name = StringTable.fu(1052716558);
			this.dataPanel.Size = new Size(328, 368);
			this.dataPanel.TabIndex = 193;
			this.lblStatus.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new Point(150, 40);
			this.lblStatus.Name = StringTable.fu(1052716640);
			this.lblStatus.Size = new Size(40, 13);
			this.lblStatus.TabIndex = 195;
			this.lblStatus.Text = StringTable.fu(1052716663);
			this.lblEntriesValue.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.lblEntriesValue.BackColor = SystemColors.Window;
			this.lblEntriesValue.BorderStyle = BorderStyle.FixedSingle;
			this.lblEntriesValue.Location = new Point(55, 67);
			this.lblEntriesValue.Name = StringTable.fu(1052716666);
			this.lblEntriesValue.Size = new Size(264, 20);
			this.lblEntriesValue.TabIndex = 194;
			this.lblEntriesValue.TextAlign = ContentAlignment.MiddleLeft;
			this.lblEntries.AutoSize = true;
			this.lblEntries.Location = new Point(4, 70);
			this.lblEntries.Name = StringTable.fu(1052716628);
			this.lblEntries.Size = new Size(47, 13);
			this.lblEntries.TabIndex = 189;
			this.lblEntries.Text = StringTable.fu(1052716455);
			this.lblStatusIcon.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			this.lblStatusIcon.Image = Resources.el();
			this.lblStatusIcon.Location = new Point(300, 33);
			this.lblStatusIcon.Name = StringTable.fu(1052716468);
			this.lblStatusIcon.Size = new Size(24, 24);
			this.lblStatusIcon.TabIndex = 182;
			this.lblDate.AutoSize = true;
			this.lblDate.Location = new Point(4, 10);
			this.lblDate.Name = StringTable.fu(1052716427);
			this.lblDate.Size = new Size(37, 13);
			this.lblDate.TabIndex = 0;
			this.lblDate.Text = StringTable.fu(1052716446);
			this.txtReference.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.txtReference.Location = new Point(55, 37);
			this.txtReference.MaxLength = 25;
			this.txtReference.Name = StringTable.fu(1052716514);
			this.txtReference.Size = new Size(89, 20);
			this.txtReference.TabIndex = 1;
			this.txtReference.KeyDown += new KeyEventHandler(this.Control_KeyDown);
			this.cmbAccountingStatus.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			this.cmbAccountingStatus.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbAccountingStatus.FormattingEnabled = true;
			this.cmbAccountingStatus.Location = new Point(191, 36);
			this.cmbAccountingStatus.Name = StringTable.fu(1052716530);
			this.cmbAccountingStatus.Size = new Size(108, 21);
			this.cmbAccountingStatus.TabIndex = 2;
			this.cmbAccountingStatus.KeyDown += new KeyEventHandler(this.Control_KeyDown);
			this.txtFecha.HidePromptOnLeave = true;
			this.txtFecha.InsertKeyMode = InsertKeyMode.Insert;
			this.txtFecha.Location = new Point(55, 7);
			this.txtFecha.Mask = StringTable.fu(1052716500);
			this.txtFecha.Name = StringTable.fu(1052716327);
			this.txtFecha.PromptChar = ' ';
			this.txtFecha.Size = new Size(69, 20);
			this.txtFecha.TabIndex = 0;
			this.txtFecha.TextAlign = HorizontalAlignment.Center;
			this.txtFecha.ValidatingType = typeof(DateTime);
			this.txtFecha.KeyDown += new KeyEventHandler(this.Control_KeyDown);
			this.lblReference.AutoSize = true;
			this.lblReference.Location = new Point(4, 40);
			this.lblReference.Name = StringTable.fu(1052716340);
			this.lblReference.Size = new Size(39, 13);
			this.lblReference.TabIndex = 108;
			this.lblReference.Text = StringTable.fu(1052716347);
			this.txtComentario.AcceptsReturn = true;
			this.txtComentario.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.txtComentario.ForeColor = SystemColors.ControlText;
			this.txtComentario.Location = new Point(7, 97);
			this.txtComentario.MaxLength = 500;
			this.txtComentario.Multiline = true;
			this.txtComentario.Name = StringTable.fu(1052716302);
			this.txtComentario.ScrollBars = ScrollBars.Both;
			this.txtComentario.Size = new Size(312, 232);
			this.txtComentario.TabIndex = 3;
			this.visor.ActiveDocument = null;
			this.visor.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom);
			this.visor.BackColor = Color.FromArgb(164, 195, 235);
			this.visor.DocumentsPanelVisible = false;
			this.visor.eDocSplitterHeight = 140;
			this.visor.Location = new Point(0, 3);
			this.visor.Margin = new Padding(0);
			this.visor.Name = StringTable.fu(1052716314);
			this.visor.pagesSplitterHeight = 140;
			this.visor.Size = new Size(954, 671);
			this.visor.TabIndex = 0;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(191, 219, 255);
			base.Controls.Add(this.splitContainer);
			base.Name = StringTable.fu(1052716394);
			base.Size = new Size(1290, 677);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.headerPanel.ResumeLayout(false);
			this.headerPanel.PerformLayout();
			this.dataPanel.ResumeLayout(false);
			this.dataPanel.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
