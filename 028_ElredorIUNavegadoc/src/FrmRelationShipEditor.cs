/*
 * A dialog lists the rows of the T_Rel_CUENTA_SUBCTA table that are in use or belong to the given
 * total account, and lets the user switch their in-use flag. The constructor stores the dataset
 * and account code and then wires the events. On Load the account is shown and the grid is bound
 * and formatted. Each edit of a flag is written back as 1 or 0 to the grid row and to the matching
 * SUBCTA_SUBCTA row. Aceptar closes with OK, and Escape closes without it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using C1.Win.C1Ribbon;

namespace Elredor.IUNavegadoc {
	public class FrmRelationShipEditor : C1RibbonForm {

		/// <summary>
		/// The dataset that is both filtered for display and updated by edits.
		/// </summary>
		private Elredor.ContamaticaUtils.Data.InvoiceContextData			ds_Validacion;
		/// <summary>
		/// The account code shown in the label and quoted into the row filter.
		/// </summary>
		private string																								cuentaTotal;

		private System.ComponentModel.IContainer												components;
		private C1FlexGrid																							T_Rel_CUENTA_SUBCTA;
		private Button button1;
		private Label T_Rel_CUENTA_SUBCTA_IN_USE;
		private Panel panel4;
		protected internal Label label61;
		protected internal Label label69;

		public FrmRelationShipEditor(Elredor.ContamaticaUtils.Data.InvoiceContextData ds_Validacion, string totalAccount) {
			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			InitializeComponent();
			this.ds_Validacion = ds_Validacion;
      this.cuentaTotal = totalAccount;
      Elredor.NavegaDoc.Utils.NavegadocProfile perfil = new Elredor.NavegaDoc.Utils.NavegadocProfile();
      this.Icon = perfil.GetProductIcon();
      Utils.SetMultiLanguage(this);

			Defs();
		}

		private void Defs() {
			// Handlers are attached here, after InitializeComponent, because the grid and button
			// must already exist.
			Load += new System.EventHandler(FrmRelationShipEditor_Load);
			KeyDown += new KeyEventHandler(FrmRelationShipEditor_KeyDown);
			this.T_Rel_CUENTA_SUBCTA.AfterEdit += new RowColEventHandler(T_Rel_CUENTA_SUBCTA_AfterEdit);
			button1.Click += new EventHandler(button1_Click);
		}

		private void Button1_Click() {
			DataView dv = new DataView(ds_Validacion.Tables["T_Rel_CUENTA_SUBCTA"]);
			// A row shows if its flag is in use or its account equals cuentaTotal. So a row whose
			// flag is later cleared stays visible only if it matches the account.
			dv.RowFilter = string.Format("CUENTA_SUBCTA_IN_USE = 'True' or CUENTA_SUBCTA_CTA = '{0}'", cuentaTotal);
			dv.Sort = "CUENTA_SUBCTA_CTA";
			T_Rel_CUENTA_SUBCTA.DataSource = dv;
      // Columns are looked up by name, so they exist only after the view is bound above. InitGrid
      // must therefore follow the binding.
      InitGrid(this.T_Rel_CUENTA_SUBCTA);
  }

		private void InitGrid(C1FlexGrid gv) {
			gv.VisualStyle = VisualStyle.Custom;
			gv.HighLight = HighLightEnum.Always;
			gv.ExtendLastCol = true;
			gv.AllowAddNew = false;
			gv.AllowDelete = false;
			gv.AllowEditing = true;
			// Colores alternados
			gv.Styles["Alternate"].BackColor = System.Drawing.Color.FromArgb(255, 234, 241, 250);
			gv.Styles["Alternate"].ForeColor = System.Drawing.SystemColors.ControlText;
			gv.Styles["Alternate"].Border.Style = BorderStyleEnum.Flat;
			gv.Styles["Alternate"].Border.Color = System.Drawing.SystemColors.GradientInactiveCaption;
			gv.Styles["Alternate"].TextAlign = TextAlignEnum.CenterCenter;
			gv.Rows.MinSize = 22;
			gv.FocusRect = FocusRectEnum.None;
			gv.HighLight = HighLightEnum.Always;
			gv.Styles["Focus"].BackColor = System.Drawing.Color.FromArgb(255, 255, 186, 16);
			// coluimnas visibles
			foreach (Column c in gv.Cols) c.Visible = false;

			Column col;

			col = gv.Cols["CUENTA_SUBCTA_CTA"];
			col.Caption = Multilenguaje.Multilenguaje.GetString(col.Name);
			col.Width = 150;
			col.Visible = true;
			col.TextAlign = TextAlignEnum.CenterCenter;
			col.Move(0);
			col.AllowEditing = false;

			col = gv.Cols["CUENTA_SUBCTA"];
			col.Caption = Multilenguaje.Multilenguaje.GetString("fil_CUENTA_SUBCTA");
			col.DataType = typeof(decimal);
			col.Width = 50;
			col.Visible = true;
			col.TextAlign = TextAlignEnum.CenterCenter;
			col.Move(1);
			col.AllowEditing = false;

			col = gv.Cols["CUENTA_SUBCTA_IN_USE"];
			col.Caption = Multilenguaje.Multilenguaje.GetString(col.Name);
			col.DataType = typeof(bool);
			col.Width = 50;
			col.Visible = true;
			col.TextAlign = TextAlignEnum.CenterCenter;
			col.Move(2);
			col.AllowEditing = true;
		}

		private void FrmRelationShipEditor_Load(object sender, EventArgs e) {
			this.T_Rel_CUENTA_SUBCTA_IN_USE.Text = cuentaTotal;

			Button1_Click();
		}

		private void T_Rel_CUENTA_SUBCTA_AfterEdit(object sender, RowColEventArgs e) {
			bool bActive = System.Convert.ToBoolean(this.T_Rel_CUENTA_SUBCTA.Rows[e.Row]["CUENTA_SUBCTA_IN_USE"]);

			this.T_Rel_CUENTA_SUBCTA.Rows[e.Row]["CUENTA_SUBCTA_IN_USE"] = bActive ? 1 : 0;

			string sgsAss = System.Convert.ToString(this.T_Rel_CUENTA_SUBCTA.Rows[e.Row]["CUENTA_SUBCTA_CTA"]);
			// Only the first row with the same account code is updated. If no row matches, only
			// the grid row changes.
			DataRow[] asss = ((DataTable)ds_Validacion.SUBCTA_SUBCTA).Select(string.Format("CUENTA_SUBCTA_CTA = '{0}'", sgsAss));
			if (asss.Length > 0)
				asss[0]["CUENTA_SUBCTA_IN_USE"] = bActive ? 1 : 0;

		}

		private void button1_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.OK;
			Close();
		}

		private void FrmRelationShipEditor_KeyDown(object sender, KeyEventArgs e) {
			// Escape closes without setting DialogResult to OK.
			if (e.KeyCode == Keys.Escape) Close();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRelationShipEditor));
			this.T_Rel_CUENTA_SUBCTA = new C1FlexGrid();
			this.button1 = new Button();
			this.T_Rel_CUENTA_SUBCTA_IN_USE = new Label();
			this.panel4 = new Panel();
			this.label61 = new Label();
			this.label69 = new Label();
			((System.ComponentModel.ISupportInitialize)(this.T_Rel_CUENTA_SUBCTA)).BeginInit();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// T_Rel_CUENTA_SUBCTA
			// 
			this.T_Rel_CUENTA_SUBCTA.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
			this.T_Rel_CUENTA_SUBCTA.ColumnInfo = "10,1,0,0,0,85,Columns:";
			this.T_Rel_CUENTA_SUBCTA.Location = new Point(14, 81);
			this.T_Rel_CUENTA_SUBCTA.Name = "T_Rel_CUENTA_SUBCTA";
			this.T_Rel_CUENTA_SUBCTA.Rows.Count = 1;
			this.T_Rel_CUENTA_SUBCTA.Rows.DefaultSize = 17;
			this.T_Rel_CUENTA_SUBCTA.SelectionMode = SelectionModeEnum.Row;
			this.T_Rel_CUENTA_SUBCTA.Size = new Size(271, 209);
			this.T_Rel_CUENTA_SUBCTA.StyleInfo = resources.GetString("T_Rel_CUENTA_SUBCTA.StyleInfo");
			this.T_Rel_CUENTA_SUBCTA.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.Location = new Point(250, 348);
			this.button1.Name = "button1";
			this.button1.Size = new Size(75, 25);
			this.button1.TabIndex = 9;
			this.button1.Text = "Aceptar";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// T_Rel_CUENTA_SUBCTA_IN_USE
			// 
			this.T_Rel_CUENTA_SUBCTA_IN_USE.BackColor = Color.White;
			this.T_Rel_CUENTA_SUBCTA_IN_USE.BorderStyle = BorderStyle.FixedSingle;
			this.T_Rel_CUENTA_SUBCTA_IN_USE.Location = new Point(169, 45);
			this.T_Rel_CUENTA_SUBCTA_IN_USE.Name = "T_Rel_CUENTA_SUBCTA_IN_USE";
			this.T_Rel_CUENTA_SUBCTA_IN_USE.Size = new Size(116, 20);
			this.T_Rel_CUENTA_SUBCTA_IN_USE.TabIndex = 10;
			this.T_Rel_CUENTA_SUBCTA_IN_USE.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// panel4
			// 
			this.panel4.BackColor = Color.FromArgb(239, 243, 255);
			this.panel4.BorderStyle = BorderStyle.FixedSingle;
			this.panel4.Controls.Add(this.T_Rel_CUENTA_SUBCTA_IN_USE);
			this.panel4.Controls.Add(this.label61);
			this.panel4.Controls.Add(this.T_Rel_CUENTA_SUBCTA);
			this.panel4.Controls.Add(this.label69);
			this.panel4.Location = new Point(24, 26);
			this.panel4.Name = "panel4";
			this.panel4.Size = new Size(301, 306);
			this.panel4.TabIndex = 11;
			// 
			// label61
			// 
			this.label61.AutoSize = true;
			this.label61.Location = new Point(11, 45);
			this.label61.Name = "label61";
			this.label61.Size = new Size(76, 13);
			this.label61.TabIndex = 218;
			this.label61.Text = "Cuenta total:";
			// 
			// label69
			// 
			this.label69.AutoSize = true;
			this.label69.Font = new Font(Control.DefaultFont.FontFamily, 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label69.Location = new Point(11, 15);
			this.label69.Name = "label69";
			this.label69.Size = new Size(152, 13);
			this.label69.TabIndex = 202;
			this.label69.Text = "Subcuentas de la cuenta";
			this.label69.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// FrmRelationShipEditor
			// 
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundColor = Color.White;
			this.ClientSize = new Size(349, 384);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.button1);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmRelationShipEditor";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Subcuentas en uso";
			((System.ComponentModel.ISupportInitialize)(this.T_Rel_CUENTA_SUBCTA)).EndInit();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
