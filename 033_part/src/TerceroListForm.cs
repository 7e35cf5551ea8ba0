/*
 * Shows the third parties of the profile's company in a grid and lets the user add, open and
 * delete them. The constructor stores the business-rules object and the XML profile. It then loads
 * the table through TerceroBR, binds it to the grid as a filtered, name-sorted view, and wires the
 * ribbon and grid events. Add, open and delete act on a new row or on the row the currency manager
 * points to. They go through FrmTerceroDetail and then TerceroBR.SaveData or DeleteTercero, using
 * the company id read from the profile.
 */
using System;
using System.Data;
using System.Xml.Linq;
using System.Xml.XPath;
using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using Elredor.Import_Export;
using Multilenguaje;
using Elredor.IUNavegadoc;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;
using System.Diagnostics;

/// <summary>
/// Descripción breve de TerceroListForm.
/// </summary>
public sealed class TerceroListForm : C1.Win.C1Ribbon.C1RibbonForm
{
	private System.ComponentModel.IContainer components;

	#region Constructor y destructor

	private C1.Win.C1FlexGrid.C1FlexGrid grdThirdPartyLogs;

	private NavegadocProfile navegadocProfile = null;

	public TerceroListForm(XElement auxProfileCfg, TerceroBR ThirdpartyBR, NavegadocProfile navegadocProfile)
	{
		//
		// Necesario para admitir el Diseñador de Windows Forms
		//
		InitializeComponent();

		_ThirdpartyBR = ThirdpartyBR;
		_ProfileCfg = auxProfileCfg;

		// loadData reads _ProfileCfg and _ThirdpartyBR, so both must be assigned before it runs;
		// the navegadocProfile field is set only after loading and event wiring.
		loadData();
		InitForm();

		this.navegadocProfile = navegadocProfile;
	}

	/// <summary>
	/// Limpiar los recursos que se estén utilizando.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#endregion

	/// <summary>
	/// Método necesario para la compatibilidad con el Diseñador.
	/// No se puede modificar el contenido del método con el editor de código.
	/// </summary>
	private void InitializeComponent()
	{
		var resources = new System.ComponentModel.ComponentResourceManager(typeof(TerceroListForm));
		this.grdThirdPartyLogs = new C1.Win.C1FlexGrid.C1FlexGrid();
		this.ribbon = new C1.Win.C1Ribbon.C1Ribbon();
		this.ribbonApplicationMenu1 = new C1.Win.C1Ribbon.RibbonApplicationMenu();
		this.ribbonConfigToolBar = new C1.Win.C1Ribbon.RibbonConfigToolBar();
		this.ribbonQat = new C1.Win.C1Ribbon.RibbonQat();
		this.ribbonTab1 = new C1.Win.C1Ribbon.RibbonTab();
		this.ribbonGroup1 = new C1.Win.C1Ribbon.RibbonGroup();
		this.btnAltaUsr = new C1.Win.C1Ribbon.RibbonButton();
		this.btnModifUsr = new C1.Win.C1Ribbon.RibbonButton();
		this.btnDeleteUsr = new C1.Win.C1Ribbon.RibbonButton();
		this.ribbonGroup2 = new C1.Win.C1Ribbon.RibbonGroup();
		this.btnOpcAyuda = new C1.Win.C1Ribbon.RibbonButton();
		this.stb = new C1.Win.C1Ribbon.C1StatusBar();
		((System.ComponentModel.ISupportInitialize)(this.grdThirdPartyLogs)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.stb)).BeginInit();
		this.SuspendLayout();
		// 
		// grdThirdPartyLogs
		// 
		this.grdThirdPartyLogs.AllowEditing = false;
		this.grdThirdPartyLogs.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
		this.grdThirdPartyLogs.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
		this.grdThirdPartyLogs.ColumnInfo = "10,1,0,0,0,85,Columns:\0";
		this.grdThirdPartyLogs.Location = new System.Drawing.Point(2, 156);
		this.grdThirdPartyLogs.Name = "grdThirdPartyLogs";
		this.grdThirdPartyLogs.Rows.Count = 1;
		this.grdThirdPartyLogs.Rows.DefaultSize = 17;
		this.grdThirdPartyLogs.Rows.MinSize = 20;
		this.grdThirdPartyLogs.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
		this.grdThirdPartyLogs.Size = new System.Drawing.Size(706, 333);
		this.grdThirdPartyLogs.StyleInfo = resources.GetString("grdThirdPartyLogs.StyleInfo");
		this.grdThirdPartyLogs.TabIndex = 0;
		// 
		// ribbon
		// 
		this.ribbon.ApplicationMenuHolder = this.ribbonApplicationMenu1;
		this.ribbon.ConfigToolBarHolder = this.ribbonConfigToolBar;
		this.ribbon.Name = "ribbon";
		this.ribbon.QatHolder = this.ribbonQat;
		this.ribbon.Tabs.Add(this.ribbonTab1);
		// 
		// ribbonApplicationMenu1
		// 
		this.ribbonApplicationMenu1.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonApplicationMenu1.LargeImage")));
		this.ribbonApplicationMenu1.Name = "ribbonApplicationMenu1";
		// 
		// ribbonConfigToolBar
		// 
		this.ribbonConfigToolBar.Name = "ribbonConfigToolBar";
		// 
		// ribbonQat
		// 
		this.ribbonQat.Name = "ribbonQat";
		this.ribbonQat.Visible = false;
		// 
		// ribbonTab1
		// 
		this.ribbonTab1.Groups.Add(this.ribbonGroup1);
		this.ribbonTab1.Groups.Add(this.ribbonGroup2);
		this.ribbonTab1.Name = "ribbonTab1";
		this.ribbonTab1.Text = "CtrlPanel";
		// 
		// ribbonGroup1
		// 
		this.ribbonGroup1.Items.Add(this.btnAltaUsr);
		this.ribbonGroup1.Items.Add(this.btnModifUsr);
		this.ribbonGroup1.Items.Add(this.btnDeleteUsr);
		this.ribbonGroup1.Name = "ribbonGroup1";
		this.ribbonGroup1.Text = "Group";
		// 
		// btnAltaUsr
		// 
		this.btnAltaUsr.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnAltaUsr.LargeImage")));
		this.btnAltaUsr.Name = "btnAltaUsr";
		this.btnAltaUsr.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnAltaUsr.SmallImage")));
		this.btnAltaUsr.Text = "&New";
		// 
		// btnModifUsr
		// 
		this.btnModifUsr.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnModifUsr.LargeImage")));
		this.btnModifUsr.Name = "btnModifUsr";
		this.btnModifUsr.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnModifUsr.SmallImage")));
		this.btnModifUsr.Text = "&Open";
		// 
		// btnDeleteUsr
		// 
		this.btnDeleteUsr.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnDeleteUsr.LargeImage")));
		this.btnDeleteUsr.Name = "btnDeleteUsr";
		this.btnDeleteUsr.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnDeleteUsr.SmallImage")));
		this.btnDeleteUsr.Text = "&Delete";
		// 
		// ribbonGroup2
		// 
		this.ribbonGroup2.Items.Add(this.btnOpcAyuda);
		this.ribbonGroup2.Name = "ribbonGroup2";
		this.ribbonGroup2.Text = "Ayuda";
		// 
		// btnOpcAyuda
		// 
		this.btnOpcAyuda.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnOpcAyuda.LargeImage")));
		this.btnOpcAyuda.Name = "btnOpcAyuda";
		// 
		// stb
		// 
		this.stb.CausesValidation = false;
		this.stb.Name = "stb";
		this.stb.RightPaneWidth = 200;
		this.stb.SizingGrip = false;
		// 
		// TerceroListForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(710, 513);
		this.Controls.Add(this.stb);
		this.Controls.Add(this.ribbon);
		this.Controls.Add(this.grdThirdPartyLogs);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "frmTerceros";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "NavegaDoc_TerceroManagment";
		((System.ComponentModel.ISupportInitialize)(this.grdThirdPartyLogs)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.stb)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();

	}

	#region AthoerTest
	/// <summary>
	/// Table of third parties returned by TerceroBR; adds, saves and AcceptChanges all reach it
	/// through the DataTable property.
	/// </summary>
	private DataTable _DataTable;

	private DataTable DataTable
	{
		get { return _DataTable; }
		set { _DataTable = value; }
	}
	#endregion

	#region Propiedades y Métodos privados

	private TerceroBR _ThirdpartyBR;
	private XElement _ProfileCfg;
	/// <summary>
	/// Currency manager of the grid's binding. Its Current is the DataRowView at the grid position
	/// within the filtered, sorted view, so edits and deletes act on the row the user has selected.
	/// </summary>
	private CurrencyManager thirdpartyXlogCurrMng;

	/// <summary>
	/// The company of the views' filter: the EMPRESA_ID of its first selected company or period row.
	/// Returns 0 when there is no profile or no such row; a non-numeric id throws FormatException.
	/// </summary>
	private int GetDatabaseId()
	{
		if (_ProfileCfg == null)
			return 0;

		var element = _ProfileCfg.XPathSelectElement("//*[@" + CompanyPeriodBR.COMPANY_BD_COL_ID + "]");
		if (element != null)
			return Convert.ToInt32((string)element.Attribute(CompanyPeriodBR.COMPANY_BD_COL_ID));

		element = _ProfileCfg.XPathSelectElement("/RESOURCE/ARCHIVE");
		if (element != null)
			return Convert.ToInt32((string)element.Attribute("DatabaseId"));

		return 0;
	}

	private void InitForm()
	{
		btnModifUsr.Click += BtnModify_Click;
		btnAltaUsr.Click += BtnAdd_Click;
		btnDeleteUsr.Click += BtnDelete_Click;
		btnOpcAyuda.Click += btnOpcAyuda_Click;

		grdThirdPartyLogs.KeyUp += PrcKeysRegistered;
		grdThirdPartyLogs.DoubleClick += BtnGridModify_Click;
	}

	#region eventos

	/// <summary>
	/// Builds a new profile object to look up the help address; a null Uri shows an information
	/// message instead of launching anything.
	/// </summary>
	private void btnOpcAyuda_Click(object sender, EventArgs e)
	{
		NavegadocProfile navegadocProfile = new NavegadocProfile();
		Uri uri = navegadocProfile.GetHelp(NavegadocProfile.HelpIndex.ThirdManagment);
		if (uri != null)
		{
			Process.Start(uri.ToString());
		}
		else
		{
			MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("MSG0393"), Multilenguaje.Multilenguaje.GetString("SYST0351"),
			MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}

	private void PrcKeysRegistered(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
			PrcModificar();
	}

	private void BtnModify_Click(object sender, EventArgs e)
	{
		PrcModificar();
	}

	private void BtnAdd_Click(object sender, EventArgs e)
	{
		PrcAñadir();
	}

	/// <summary>
	/// Escape closes the form, but the key is still passed on to the base handler.
	/// </summary>
	protected override bool ProcessCmdKey(ref System.Windows.Forms.Message message, Keys keys)
	{
		Keys key = keys;

		if (key == Keys.Escape)
			PrcCerrar();

		return base.ProcessCmdKey(ref message, keys);
	}

	private void PrcCerrar()
	{
		this.Close();
	}

	private void BtnGridModify_Click(object sender, EventArgs e)
	{
		PrcModificar();
	}

	private void BtnDelete_Click(object sender, EventArgs e)
	{
		PrcBorrar();
	}

	#endregion eventos

	/// <summary>
	/// Does nothing on an empty view. The detail form gets the live row, and only an OK result
	/// saves the whole table through PrcGuardarDatos.
	/// </summary>
	private void PrcModificar()
	{
		if (thirdpartyXlogCurrMng.List.Count == 0)
			return;

		DataRow row = ((DataRowView)thirdpartyXlogCurrMng.Current).Row;
		if (row != null)
		{
			FrmTerceroDetail f_TerceroDetalle = new FrmTerceroDetail(row, _ThirdpartyBR, GetDatabaseId());
			if (f_TerceroDetalle.ShowDialog() == DialogResult.OK)
				PrcGuardarDatos();
			f_TerceroDetalle.Dispose();
		}
	}

	private void PrcBorrar()
	{
		if (thirdpartyXlogCurrMng.List.Count == 0)
			return;

		DataRow row = ((DataRowView)thirdpartyXlogCurrMng.Current).Row;
		if (row != null)
		{
			if (MessageBox.Show(Multilenguaje.Multilenguaje.GetString("MSG0340"),
				Multilenguaje.Multilenguaje.GetString("SYST0351"), MessageBoxButtons.YesNo,
				MessageBoxIcon.Information) == DialogResult.Yes)
			{
				// A row still in the Added state has never been stored, so it is only removed
				// locally. Any other row is deleted through TerceroBR first and then marked
				// Deleted, so the view drops it.
				if (row.RowState == DataRowState.Added)
				{
					row.Delete();
				}
				else
				{
					_ThirdpartyBR.DeleteTercero(row, GetDatabaseId());
					row.Delete();
				}
			}
		}
	}

	private void PrcAñadir()
	{
		// NewRow creates a detached row that joins the table only after OK, so a cancelled dialog
		// leaves the table unchanged.
		DataRow fila = DataTable.NewRow();
		OnNewRow(fila);

		FrmTerceroDetail f_TerceroDetalle = new FrmTerceroDetail(fila, _ThirdpartyBR, GetDatabaseId());
		if (f_TerceroDetalle.ShowDialog() == DialogResult.OK)
		{
			DataTable.Rows.Add(fila);
			PrcGuardarDatos();
			// AcceptChanges after saving marks every row Unchanged, so a later delete of this row
			// takes the DeleteTercero branch instead of the local-only one.
			DataTable.AcceptChanges();

			Fila_Añadida(fila);
		}
		f_TerceroDetalle.Dispose();
	}

	private void loadData()
	{
		int databaseId = GetDatabaseIdhistory();
		DataTable = _ThirdpartyBR.GetTerceros(databaseId, (Elredor.NavegaDoc.BusinessRules.TerceroBR.TipoNombreTabla.TNORMAL));

		if (DataTable != null)
		{
			// Rows whose ThirdParty_Del is not 0 stay hidden; OnNewRow sets it to 0 so added rows
			// appear.
			DataTable.DefaultView.RowFilter = ("ThirdParty_Del=0");
			DataTable.DefaultView.Sort = "Name";
			grdThirdPartyLogs.DataSource = DataTable;

			thirdpartyXlogCurrMng = this.BindingContext[grdThirdPartyLogs.DataSource] as CurrencyManager;
			PrcMostrarGrid();
		}
	}

	/// <summary>
	/// The same company as GetDatabaseId. Requires a non-null profile. A non-numeric id yields 0
	/// through TryParse instead of throwing.
	/// </summary>
	private int GetDatabaseIdhistory()
	{
		string databaseId = null;

		var element = _ProfileCfg.XPathSelectElement("//*[@" + CompanyPeriodBR.COMPANY_BD_COL_ID + "]");
		if (element != null)
		{
			databaseId = element.Attribute(CompanyPeriodBR.COMPANY_BD_COL_ID).Value;
		}
		else
		{
			element = _ProfileCfg.XPathSelectElement("/RESOURCE/ARCHIVE");
			if (element != null)
			{
				databaseId = element.Attribute("DatabaseId").Value;
			}
		}
		int numDataBaseId = 0;
		if (!string.IsNullOrEmpty(databaseId))
		{
			Int32.TryParse(databaseId, out numDataBaseId);
		}
		return numDataBaseId;
	}

	private void PrcMostrarGrid()
	{
		// Every column is hidden first, so only ThirdPartyCode and Name show, each 150 wide; both
		// are looked up by name among the bound table's columns.
		foreach (Column col in grdThirdPartyLogs.Cols)
			col.Visible = false;

		Column f_ColumnaAuxiliar = grdThirdPartyLogs.Cols["ThirdPartyCode"];
		f_ColumnaAuxiliar.Caption = "ThirdPartyCode";
		f_ColumnaAuxiliar.Width = 150;
		f_ColumnaAuxiliar.Visible = true;
		f_ColumnaAuxiliar = grdThirdPartyLogs.Cols["Name"];
		f_ColumnaAuxiliar.Caption = "Name";
		f_ColumnaAuxiliar.Width = 150;
		f_ColumnaAuxiliar.Visible = true;

		GridStyle.SetGridStyle(this.grdThirdPartyLogs);
		grdThirdPartyLogs.AllowSorting = AllowSortingEnum.SingleColumn;
	}

	private void PrcGuardarDatos()
	{
		// Sends the whole table, with all pending changes, to TerceroBR for the company given by
		// GetDatabaseId.
		_ThirdpartyBR.SaveData(DataTable, GetDatabaseId());

	}

	private void OnNewRow(DataRow dr)
	{
		dr["ThirdParty_Del"] = 0;
	}

	private void Fila_Añadida(DataRow dr)
	{
		// Selects the first grid row whose trimmed ThirdPartyCode equals the new row's, so for
		// example " T01 " and "T01" match; selection lands in column 0 and the loop stops at that
		// row.
		string pk = dr["ThirdPartyCode"].ToString().Trim();
		foreach (Row fila in grdThirdPartyLogs.Rows)
		{
			string Campo = fila["ThirdPartyCode"].ToString().Trim();
			if (pk == Campo)
			{
				grdThirdPartyLogs.Select(fila.Index, 0);
				break;
			}
		}
	}

	#endregion

	private C1.Win.C1Ribbon.C1Ribbon ribbon;
	private C1.Win.C1Ribbon.RibbonApplicationMenu ribbonApplicationMenu1;
	private C1.Win.C1Ribbon.RibbonConfigToolBar ribbonConfigToolBar;
	private C1.Win.C1Ribbon.RibbonQat ribbonQat;
	private C1.Win.C1Ribbon.RibbonTab ribbonTab1;
	private C1.Win.C1Ribbon.RibbonGroup ribbonGroup1;
	private C1.Win.C1Ribbon.RibbonButton btnAltaUsr;
	private C1.Win.C1Ribbon.RibbonButton btnModifUsr;
	private C1.Win.C1Ribbon.RibbonButton btnDeleteUsr;
	private C1.Win.C1Ribbon.C1StatusBar stb;
	private C1.Win.C1Ribbon.RibbonGroup ribbonGroup2;
	private C1.Win.C1Ribbon.RibbonButton btnOpcAyuda;

}
