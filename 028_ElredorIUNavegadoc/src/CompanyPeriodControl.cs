/*
 * Shows companies and their periods as a two-level tree in a C1FlexGrid, keeps the user's pick as
 * an XML element and reports it through ChangeCompanyPeriodSelected. SetData rebuilds the rows
 * from a DataSet holding the company and period tables, each grid row carrying its source DataRow
 * in UserData, then reapplies the last stored selection and the counters. Every selection change,
 * whether it comes from the grid or from SetValue, goes through ProcessSelectedNodes, which turns
 * the chosen rows into child elements or moves the selection down to a leaf instead. Counter XML
 * passed to SetCompanyPeriodCounters adds count suffixes, bold styles and hover tooltips to the
 * rows. Right-clicking a row builds a context menu whose cache-refresh commands run on the
 * CompanyPeriodBR and are bracketed by the onBeginProcess and onEndProcess events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Elredor.Common.Controls;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;
using C1.Win.C1FlexGrid;
using C1.Win.C1Command;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.Multilenguaje;

namespace Elredor.IUNavegadoc
{
	/// <summary>
	/// Collapsible panel that hosts the grid. The company-period DataSet, the selection XML and the
	/// counters XML are the state shared by the methods below. The grid's SelChange handler is
	/// detached while rows are rebuilt or reselected, so those steps raise no selection events
	/// partway through.
	/// </summary>
	public class CompanyPeriodControl : CollapsablePanel
	{
		/// <summary>
		/// Source DataSet with the company and period tables. It is null until SetData receives one
		/// that holds both, and it is set back to null when a non-null DataSet lacks either table.
		/// </summary>
		DataSet mCompanyPeriodsData;
		/// <summary>
		/// Last selection stored by ProcessSelectedNodes, rooted at X_COMPANYPERIODSELECTION with
		/// one child per chosen row; SetData reapplies it after a rebuild.
		/// </summary>
		XElement mSelectedCompaniesPeriods;
		bool mAllowMultiselect;
		bool mAllowMainNodesSelection;
		C1.Win.C1Command.C1ContextMenu mContextMenu;
		/// <summary>
		/// When true, Show_ContextMenu leaves out the refresh commands, so only the period info
		/// command remains.
		/// </summary>
		public bool ReadOnly = false;

		/// <summary>
		/// Reused buffer, cleared and refilled each time a context menu is built.
		/// </summary>
		List<ItemMenuContextual> mContextMenuItems = new List<ItemMenuContextual>();
		/// <summary>
		/// Counter XML from SetCompanyPeriodCounters; while it is null, ReloadCounters changes
		/// nothing and rows keep their plain text.
		/// </summary>
		XElement mCompanyCounters;
		/// <summary>
		/// Current hover tooltip. Its Tag holds the DataRow it was made for, so moving the pointer
		/// within the same row does not rebuild it.
		/// </summary>
		ToolTip mToolTip;
		private System.ComponentModel.IContainer components = null;
		private C1.Win.C1FlexGrid.C1FlexGrid gridControl;
		/// <summary>
		/// Rules object that runs cache deletions and backs the info dialogs; the context menu and
		/// the info dialog do nothing while it is null.
		/// </summary>
		CompanyPeriodBR mCompanyPeriodBR;

		#region Eventos
		/// <summary>
		/// Cambio en la selección de empresas y períodos realizado
		/// </summary>
		public event EventHandler ChangeCompanyPeriodSelected;

		/// <summary>
		/// Iniciar proceso CompanyPeriodControl
		/// </summary>
		public event BeginProcess onBeginProcess;

		/// <summary>
		/// Finalizar proceso CompanyPeriodControl
		/// </summary>
		public event EndProcess onEndProcess;

		/// <summary>
		/// Mostrar el Context Menu del Control
		/// </summary>
		public event EventHandler ShowContextMenu;
		#endregion

		/// <summary>
		/// The order matters here. InitializeComponent creates the grid before SetupExplorerOptions
		/// styles it and attaches SelChange, and AllowMultiselect is set afterwards so the
		/// designer's ListBox mode is replaced by single-row mode.
		/// </summary>
		public CompanyPeriodControl()
		{
			InitializeComponent();

			mSelectedCompaniesPeriods = null;
			mCompanyPeriodsData = null;
			mCompanyCounters = null;
			mToolTip = null;

			SetupExplorerOptions();

			this.SetTitle(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.setTitle.Title"));

			this.AllowMultiselect = false;
			/*
			* CONFIGURACION DEL MENÚ CONTEXTUAL
			*/
			mContextMenu = new C1.Win.C1Command.C1ContextMenu();
			mContextMenu.VisualStyle = C1.Win.C1Command.VisualStyle.Office2007Blue;
			mContextMenu.CloseOnItemClick = true;
			// Mouse-up opens the context menu and mouse-move updates the tooltip. These overloads
			// share names with the parameterless setup methods but are the mouse handlers.
			this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(SetupExplorerOptions);
			this.gridControl.MouseMove += new System.Windows.Forms.MouseEventHandler(SetupExplorerControl);
		}

		/// <summary>
		/// Attaches the rules object before loading data, so menu commands and completion events
		/// already have a target when the rows appear.
		/// </summary>
		public CompanyPeriodControl(DataSet company_period_data, CompanyPeriodBR companyPeriodBR)
			: this()
		{

			SetWorkingBR(companyPeriodBR);
			this.SetData(company_period_data);

		}

		/// <summary>
		/// Indica si la selección es con multiselección
		/// </summary>
		public bool AllowMultiselect
		{
			get { return mAllowMultiselect; }
			// Row mode allows only one selected row. ListBox mode allows several, and
			// ProcessSelectedNodes then reads Rows.Selected instead of RowSel.
			set
			{
				mAllowMultiselect = value;

				if (!mAllowMultiselect)
				{
					this.gridControl.SelectionMode = SelectionModeEnum.Row;
				}
				else
				{
					this.gridControl.SelectionMode = SelectionModeEnum.ListBox;
				}
			}
		}

		/// <summary>
		/// Indica si la selección puede contener nodos empresas
		/// </summary>
		public bool AllowMainNodesSelection
		{
			get { return mAllowMainNodesSelection; }
			// When false, picking a company row that has periods is redirected to its first leaf
			// period in ProcessSelectedNodes.
			set { mAllowMainNodesSelection = value; }
		}

		/// <summary>
		/// Establece el árbol a mostrar en el control
		/// </summary>
		/// <param name="company_period_data"></param>
		/// <returns></returns>
		public bool SetData(DataSet company_period_data)
		{
			// A null DataSet leaves the current rows and data untouched.
			if (company_period_data != null)
			{

				DataTable dt_company = company_period_data.Tables[Tablenames.COMPANY];
				DataTable dt_period = company_period_data.Tables[Tablenames.PERIOD];

				// Both the company and period tables must exist, since SetupData reads both.
				// Otherwise the data is dropped, but the existing grid rows stay as they were.
				if (company_period_data != null && dt_company != null && dt_period != null)
				{
					mCompanyPeriodsData = company_period_data;
					this.SetupData();
					// Reapplies the previous selection to the new rows; when nothing matches,
					// SetValue falls back to the first row.
					this.SetValue(mSelectedCompaniesPeriods);

					// Counters are reapplied last because SetupData has just rewritten every row's
					// text and style.
					ReloadCounters();
				}
				else
				{
					mCompanyPeriodsData = null;
				}
			}

			return true;
		}

		/// <summary>
		/// Obtiene la selección actual de empresas y períodos
		/// </summary>
		/// <returns></returns>
		public XElement GetCurrentSelection()
		{
			// Returns the stored element itself, which stays null until a selection has been
			// stored.
			return mSelectedCompaniesPeriods;
		}

		/// <summary>
		/// Enfoca un Período pasado por parámetro
		/// </summary>
		/// <param name="company_period_data"></param>
		/// <returns></returns>
		public bool SetValue(XElement company_period_data)
		{
			bool retorno = false;

			bool encontrado = false;

			//Deseleccionamos los valores en el arbol
			gridControl.SelChange -= gridControl_SelChange;

			// SelChange is detached above so that selection events from the Select calls below are
			// not handled midway. Rows are matched by table name: period rows by period_id and
			// every other row by company_id, through the filter helpers.
			foreach (Row row in gridControl.Rows)
			{
				// Every row's UserData must be a DataRow, as SetupData guarantees for the rows it
				// adds.
				DataRow data = (DataRow)row.UserData;

				if (data.Table.TableName == Tablenames.PERIOD)
				{
					string period_id = (string)data["period_id"];

					//Seleccionamos el valor de acuerdo al filtro
					if (Elredor.NavegaDoc.Utils.FiltersHelper.IsPeriodInFilter(company_period_data, period_id))
					{
						row.Node.Select();
						encontrado = true;
					}
				}
				else
				{
					string company_id = (string)data["company_id"];
					//Seleccionamos el valor de acuerdo al filtro
					if (Elredor.NavegaDoc.Utils.FiltersHelper.IsCompanyInFilter(company_period_data, company_id))
					{
						row.Node.Select();
						encontrado = true;
					}
				}
			}

			//Si no se han seleccionado valores se selecciona el primero
			if (!encontrado)
			{
				// Ensures some row is selected, so the processing run below has a row to read.
				SelectFirstValue();
			}

			gridControl.SelChange += gridControl_SelChange;
			// Runs selection processing once for the whole result and raises
			// ChangeCompanyPeriodSelected if the selection is stored.
			SetupExplorerControl();
			return retorno;
		}

		/// <summary>
		/// Muestra/setea los contadores a la grilla
		/// </summary>
		/// <param name="company_period_counters"></param>
		public void SetCompanyPeriodCounters(XElement company_period_counters)
		{
			// Replaces the counters wholesale and refreshes the rows' texts and styles at once.
			this.mCompanyCounters = company_period_counters;
			ReloadCounters();
		}

		/// <summary>
		/// Muestra la info del periodo seleccionado
		/// </summary>
		/// <returns></returns>
		public bool ShowPeriodInfo()
		{
			// RowSel is -1 when no row is selected, and a message box then takes the place of the
			// dialog.
			if (gridControl.RowSel > -1)
			{
				DataRow data = gridControl.Rows[gridControl.RowSel].UserData as DataRow;

				if (mCompanyPeriodBR != null && data != null)
				{
					// The row goes in the same position that Show_Period_Info_Click uses,
					// whichever table it comes from.
					FrmDataSourceInfo info = new FrmDataSourceInfo(null, data, mCompanyPeriodBR);
					info.ShowDialog(this);
				}
			}
			else
			{
				MessageBox.Show(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MessageBoxShow1.Text"), Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MessageBoxShow2.Text"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			return true;
		}

		/// <summary>
		/// Selecciona el primer valor de la grilla
		/// </summary>
		private void SelectFirstValue()
		{
			if (gridControl.Rows.Count > 0)
			{
				// Rows[0] is the first row after the tree sort in SetupData.
				Node first = gridControl.Rows[0].Node;

				if (first != null)
				{
					first.Select();
				}
			}
		}

		/// <summary>
		/// Configura las opciones de visuailización del árbol
		/// </summary>
		private void SetupExplorerOptions()
		{
			// Clears the rows and sets two columns with no fixed rows or columns: column 0 holds
			// company text and column 1 holds period text.
			gridControl.Rows.Count = 0;

			gridControl.Cols.Count = 2;
			gridControl.Cols.Fixed = 0;
			gridControl.Rows.Fixed = 0;

			gridControl.ExtendLastCol = true;

			// Two style pairs, one per tree level. The bold _SELECTED variants are applied by
			// ReloadCounters to rows with nonzero counters, not to the grid selection.
			CellStyle node1 = gridControl.Styles.Add(StylesNames.STYLE_NODE_0);
			node1.TextAlign = TextAlignEnum.LeftCenter;

			CellStyle node1selected = gridControl.Styles.Add(StylesNames.STYLE_NODE_0_SELECTED);
			node1selected.TextAlign = TextAlignEnum.LeftCenter;
			node1selected.Font = new Font(gridControl.Font, FontStyle.Bold);

			CellStyle node2 = gridControl.Styles.Add(StylesNames.STYLE_NODE_1);
			node2.TextAlign = TextAlignEnum.LeftCenter;

			CellStyle node2selected = gridControl.Styles.Add(StylesNames.STYLE_NODE_1_SELECTED);
			node2selected.TextAlign = TextAlignEnum.LeftCenter;
			node2selected.Font = new Font(gridControl.Font, FontStyle.Bold);

			gridControl.Tree.Column = 0;
			gridControl.Tree.Style = TreeStyleFlags.Simple;

			//Configuración de la combinación de celdas
			gridControl.AllowMerging = AllowMergingEnum.Nodes;
			// The chained assignment sets the control's own Width to 20 as well as column 0's
			// display width; column 1 then takes the rest through ExtendLastCol.
			gridControl.Cols[0].WidthDisplay = this.Width = 20;

			//Suscripciones y configuración de eventos
			gridControl.SelChange += gridControl_SelChange;
		}

		/// <summary>
		/// Procesa los cambios en la selección de nodos realizados
		/// </summary>
		/// <returns></returns>
		private bool ProcessSelectedNodes()
		{
			// Returns true when the selection was stored and should be announced, and false when a
			// company row was redirected to a leaf.
			bool retorno = true;

			XElement result = new XElement(XML.X_COMPANYPERIODSELECTION);//Root Element

			List<Row> rows_to_process = new List<Row>();

			// In single-select mode, or when Rows.Selected is empty, only the cursor row RowSel is
			// used. A RowSel of -1 gives an empty list, and an empty selection element is still
			// stored.
			if (gridControl.Rows.Selected.Count == 0 || !mAllowMultiselect)
			{
				if (gridControl.RowSel >= 0)
				{
					rows_to_process.Add(gridControl.Rows[gridControl.RowSel]);
				}
			}
			else
			{
				foreach (Row row in gridControl.Rows.Selected)
				{
					rows_to_process.Add(row);
				}
			}

			foreach (Row row in rows_to_process)
			{


				// A company row with periods cannot stand in the selection unless main nodes are
				// allowed. The walk follows first children down to the first leaf and selects it,
				// and the whole pass is then not stored. Example: clicking company A with periods
				// P1 and P2 selects P1, and the old selection stays until a later pass reads P1. A
				// company with no periods counts as a leaf and is stored normally.
				if (row.IsNode && row.Node.Children > 0 && !mAllowMainNodesSelection)
				{
					retorno = false;

					Node node = row.Node;

					while (node != null)
					{
						if (node.Children > 0)
						{
							node = node.GetNode(NodeTypeEnum.FirstChild);
						}
						else
						{
							node.Select();
							break;
						}
					}

				}
				else
				{
					// Period rows and company rows without periods are serialized through
					// CreateUserDataXElement.
					DataRow data = (DataRow)row.UserData;

					XElement data_xml = CreateUserDataXElement(data);

					result.Add(data_xml);
				}
			}

			// When any row was redirected, the other rows collected in the same pass are dropped
			// too.
			if (retorno)
			{
				mSelectedCompaniesPeriods = result;
			}

			return retorno;
		}

		/// <summary>
		/// Crea la estructura de datos de nodos del árbol
		/// </summary>
		private void SetupData()
		{
			// Without data nothing is cleared or rebuilt.
			if (mCompanyPeriodsData != null)
			{
				gridControl.SelChange -= gridControl_SelChange;

				if (gridControl.Rows.Count > 0)
				{
					gridControl.Rows.RemoveRange(0, gridControl.Rows.Count);
				}

				DataTable companies_table = mCompanyPeriodsData.Tables[Tablenames.COMPANY];
				DataTable periods_table = mCompanyPeriodsData.Tables[Tablenames.PERIOD];

				foreach (DataRow company in companies_table.Rows)
				{
					/*
					 * NODO  0
					 */
					Add_Product_Node(company);

					// The company's MEntity.ID feeds the period filter. The period table's shared
					// DefaultView is re-sorted by period name and re-filtered for each company, so
					// it stays filtered on the last company when the loop ends.
					int ainId = (int)company[MEntity.ID];
					DataView product_period_view = periods_table.DefaultView;
					product_period_view.Sort = NaveDocNames.COMPANY_PERIOD_NAME_FIELD;
					product_period_view.RowFilter = string.Format(NaveDocQueries.F_FILTER_PERIODS_FIGURES_BY_COMPANY_ADF, ainId);

					// Each matching period is added right after its company, in name order, and
					// becomes that company's child.
					foreach (DataRowView period in product_period_view)
					{
						/*
						 * NODO 1
						 */
						Add_Period_Node(period.Row);

					}
				}

				// Sorts the level-0 nodes ascending by column 0, where the company names are.
				gridControl.Tree.Sort(0, C1.Win.C1FlexGrid.SortFlags.Ascending, 0, 0);

				gridControl.SelChange += gridControl_SelChange;
			}
		}

		/// <summary>
		/// Crea el XElement con los datos de una row del árbol
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private XElement CreateUserDataXElement(DataRow data)
		{
			// Builds an element named after the row's table, with one attribute per column holding
			// its value. For example, a period row with columns period_id and name becomes an
			// element named after the period table with those two attributes.
			XElement result = new XElement(data.Table.TableName);//ROOT

			foreach (DataColumn column in data.Table.Columns)
			{
				XAttribute att = new XAttribute(column.ColumnName, data[column.ColumnName]);
				result.Add(att);
			}

			return result;
		}

		#region DATOS DE LOS NODOS

		/// <summary>
		/// Plain company name, used as the base for the counter text and tooltips.
		/// CreateNodeToolTipText also reads this column from period rows.
		/// </summary>
		private string CreateCompanyNodeText(DataRow ProductRow)
		{
			string retorno = (string)ProductRow[NaveDocNames.COMPANY_NAME_FIELD];

			return retorno;
		}

		/// <summary>
		/// Adds a level-0 node with the company name in column 0 and the DataRow in UserData, which
		/// later steps cast back.
		/// </summary>
		private void Add_Product_Node(DataRow ProductRow)
		{
			Row fila = gridControl.Rows.Add();
			fila.UserData = ProductRow;

			string product_name = CreateCompanyNodeText(ProductRow);

			fila[0] = product_name;

			fila.Style = gridControl.Styles[StylesNames.STYLE_NODE_0];

			fila.IsNode = true;
			fila.Node.Level = 0;
		}

		/// <summary>
		/// Builds the period label from F_NODE_PERIOD_ADF with the period name and the period code,
		/// or an empty code when the table has no code column.
		/// </summary>
		private string CreatePeriodNodeText(DataRow file)
		{
			string code;
			if (file.Table.Columns.Contains(NaveDocNames.COMPANY_PERIOD_CODE_FIELD))
			{
				code = file[NaveDocNames.COMPANY_PERIOD_CODE_FIELD].ToString();
			}
			else
			{
				code = string.Empty;
			}

			string period_id = string.Format(NaveDocFormats.F_NODE_PERIOD_ADF, file[NaveDocNames.COMPANY_PERIOD_NAME_FIELD].ToString(), code);

			return period_id;
		}
		#endregion

		/// <summary>
		/// Crea la row del período a mostrar en el árbol
		/// </summary>
		/// <param name="FileRow"></param>
		private void Add_Period_Node(DataRow FileRow)
		{
			// Adds a level-1 node after the preceding company row, so it becomes that company's
			// child; its text goes in column 1.
			Row fila = gridControl.Rows.Add();
			fila.UserData = FileRow;

			// With null counters, the overload returns the plain period label.
			string period_id = CreatePeriodNodeText(FileRow, null);

			fila[1] = period_id;

			fila.Style = gridControl.Styles[StylesNames.STYLE_NODE_1];

			fila.IsNode = true;
			fila.Node.Level = 1;
		}

		/// <summary>
		/// Muestra un tooltip informativo
		/// </summary>
		/// <param name="data"></param>
		/// <param name="info"></param>
		private void Mostrar_Tooltip(DataRow data, string info)
		{
			// Acts only for a row different from the one the current tooltip was made for; moving
			// within the same row keeps the existing tooltip.
			if (data != null)
			{
				DataRow data2 = mToolTip != null ? mToolTip.Tag as DataRow : null;

				if (data2 == null || data != data2)
				{
					// Empty text hides and disposes the current tooltip, leaving no tip for this
					// row.
					if (string.IsNullOrEmpty(info))
					{
						if (mToolTip != null)
						{
							mToolTip.Hide(gridControl);
							mToolTip.Dispose();
						}
					}
					else
					{
						if (mToolTip != null)
						{
							mToolTip.Dispose();
						}
						// Creates a fresh ToolTip per row, shown over the whole grid after a
						// one-second delay; the row goes in Tag for the comparison above.
						mToolTip = new ToolTip();
						mToolTip.InitialDelay = 1000;
						mToolTip.SetToolTip(gridControl, info);
						mToolTip.Tag = data;
					}
				}
			}
		}

		/// <summary>
		/// Muestra el tooltip para Figuras
		/// </summary>
		/// <param name="data"></param>
		/// <param name="period_information"></param>
		private void Mostrar_Figureltip(DataRow data, XElement period_information)
		{
			// Builds the tooltip text from the row and its counter element.
			string toolTip_text = CreateNodeToolTipText(data, period_information);
			Mostrar_Tooltip(data, toolTip_text);
		}

		/// <summary>
		/// Muestra el context menu del control
		/// </summary>
		/// <param name="e"></param>
		private void Show_ContextMenu(TipoMenuContextual e)
		{
			// Builds no menu while no rules object is set, and mContextMenu then keeps whatever
			// links it already had.
			if (mCompanyPeriodBR != null)
			{
				ItemMenuContextual menu_refresh = new ItemMenuContextual();
				ItemMenuContextual menu_show_info = new ItemMenuContextual();

				//Limpiamos el contextMenu
				mContextMenu.CommandLinks.ClearAll();

				// Company rows get only a refresh command, while period rows get an info command
				// and a refresh command; ReadOnly drops the refresh commands. Every command routes
				// to Refresh_Command_Click, which dispatches on Name.
				switch (e)
				{
					case TipoMenuContextual.company:
						if (!(this.ReadOnly))
						{
							menu_refresh.Name = "MENU_ITEM_REFRESH_COMPANY";
							menu_refresh.Text = Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ShowContextMenu1.Text");
							menu_refresh.Click += Refresh_Command_Click;
							menu_refresh.Imagen = Resources.Refresh;
						}

						break;
					case TipoMenuContextual.period:

						menu_show_info.Name = "MENU_ITEM_PERIOD_INFO";
						menu_show_info.Text = Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ShowContextMenu2.Text");
						menu_show_info.Click += Refresh_Command_Click;
						menu_show_info.Imagen = Resources.Magnifier;


						if (!(this.ReadOnly))
						{
							menu_refresh.Name = "MENU_ITEM_REFRESH_PERIOD";
							menu_refresh.Text = Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ShowContextMenu3.Text");
							menu_refresh.Click += Refresh_Command_Click;
							menu_refresh.Imagen = Resources.Refresh;
						}

						break;
				}

				mContextMenuItems.Clear();
				// An item whose Click was never assigned keeps its struct default of null and is
				// left out. The info item is listed before refresh.
				if (menu_show_info.Click != null)
				{
					mContextMenuItems.Add(menu_show_info);
				}
				if (menu_refresh.Click != null)
				{
					mContextMenuItems.Add(menu_refresh);
				}

				foreach (ItemMenuContextual item in mContextMenuItems)
				{
					// A new C1Command is created for each item every time the menu is built, and
					// its Click forwards to the item's handler.
					C1.Win.C1Command.C1Command command = new C1.Win.C1Command.C1Command();
					command.Name = item.Name;
					command.Text = item.Text;
					command.Image = item.Imagen;
					command.Click += item.Click.Invoke;

					C1.Win.C1Command.C1CommandLink link_command = new C1.Win.C1Command.C1CommandLink();

					link_command.Command = command;

					mContextMenu.CommandLinks.Add(link_command);
				}
			}
		}

		/// <summary>
		/// Dispatches by the command Name set in Show_ContextMenu; senders that are not a C1Command
		/// are ignored.
		/// </summary>
		private void Refresh_Command_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
		{
			C1.Win.C1Command.C1Command command = sender as C1.Win.C1Command.C1Command;
			if (command == null)
			{
				return;
			}
			switch (command.Name)
			{
				case "MENU_ITEM_REFRESH_COMPANY":
					Refresh_Company_Click();
					break;
				case "MENU_ITEM_REFRESH_PERIOD":
					Refresh_Period_Click();
					break;
				case "MENU_ITEM_COMPANY_INFO":
					Show_Company_Info_Click();
					break;
				case "MENU_ITEM_PERIOD_INFO":
					Show_Period_Info_Click();
					break;
			}
		}

		private void Refresh_Company_Click()
		{
			// The mouse-up handler stored this row in mContextMenu.UserData before the menu
			// opened.
			DataRow data = (DataRow)mContextMenu.UserData;

			if (mCompanyPeriodBR != null)
			{
				string mensaje = Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshCompany1.Text") + data[NaveDocNames.COMPANY_NAME_FIELD].ToString() + Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshCompany2.Text");

				// Only a Yes answer starts the deletion.
				if (MessageBox.Show(mensaje, Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshCompany3.Text"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					string company_id = data[Elredor.NavegaDoc.BusinessRules.NavegadocSemantics.COMPANY_ID].ToString();
					// The BR runs the deletion under the id DeleteCompanyCache. Its completion
					// reaches CompanyPeriodBR_BgworkerFinish, which closes the progress bar that
					// the next line asks the host to show.
					mCompanyPeriodBR.Invoke(() => mCompanyPeriodBR.DeleteCompanyCache(company_id), "DeleteCompanyCache");
					this.ShowProgressBar(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshCompany4.Text"));
				}
			}
		}

		private void Refresh_Period_Click()
		{
			DataRow data = ((DataRow)mContextMenu.UserData);

			if (mCompanyPeriodBR != null)
			{
				string mensaje = Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshCompany5.Text") + data[NaveDocNames.COMPANY_PERIOD_NAME_FIELD].ToString() + Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshCompany2.Text");

				if (MessageBox.Show(mensaje, Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshCompany3.Text"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					string period_id = data[Elredor.NavegaDoc.BusinessRules.NavegadocSemantics.COMPANY_PERIOD_ID].ToString();
					// Same pattern as the company refresh, using the id DeleteCompanyPeriodCache
					// and the period id.
					mCompanyPeriodBR.Invoke(() => mCompanyPeriodBR.DeleteCompanyPeriodCache(period_id), "DeleteCompanyPeriodCache");
					this.ShowProgressBar(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.MsgRefreshPeriod1.Text"));
				}
			}
		}

		private void Show_Period_Info_Click()
		{
			// Opens the info dialog for the right-clicked period row, shown without an owner
			// window, unlike ShowPeriodInfo.
			DataRow file_row = ((DataRow)mContextMenu.UserData);

			if (mCompanyPeriodBR != null)
			{
				FrmDataSourceInfo info = new FrmDataSourceInfo(null, file_row, mCompanyPeriodBR);
				info.ShowDialog();
			}

		}

		private void Show_Company_Info_Click()
		{
			DataRow company_row = ((DataRow)mContextMenu.UserData);

			if (mCompanyPeriodBR != null)
			{
				// Passes the company row in the first position and leaves the period slot null.
				FrmDataSourceInfo info = new FrmDataSourceInfo(company_row, null, mCompanyPeriodBR);
				info.ShowDialog();
			}


		}

		/// <summary>
		/// Actualiza los textos y estilos de los nodos según los contadores
		/// </summary>
		private void ReloadCounters()
		{
			// Nothing changes until counters are set; SetData and SetCompanyPeriodCounters both
			// call this method.
			if (mCompanyCounters != null)
			{
				foreach (Row row in gridControl.Rows)
				{
					// Level-0 rows are companies. Their counter element is found by an XPath built
					// from F_COUNTER_COMPANY_BY_ID and the company id.
					if (row.Node.Level == 0)
					{
						DataRow data = row.UserData as DataRow;
						if (data != null)
						{
							string company_id = data[NaveDocNames.COMPANY_ID].ToString();

							XElement company_has_counters = mCompanyCounters.XPathSelectElement(string.Format(XML.F_COUNTER_COMPANY_BY_ID, company_id));

							string manual_text = string.Empty;
							string automat_text = string.Empty;

							if (company_has_counters != null)
							{
								// The element is kept in Node.Data, where the mouse-move handler
								// finds it for the tooltip.
								row.Node.Data = company_has_counters;

								XElement automat_companys = company_has_counters.Element(XML.X_AUTOMAT_COMPANYS);
								if (automat_companys != null)
								{
									automat_text = automat_companys.Value;
								}

								XElement createdby = company_has_counters.Element(XML.X_CREATEDBY);
								if (createdby != null)
								{
									manual_text = createdby.Value;
								}

							}

							string text = CreateCompanyNodeText(data, company_has_counters);
							row[0] = text;

							// && binds tighter than ||, so the row is bold when either the
							// created-by value or the automatic value is non-empty and not "0".
							// For example, created-by "0" with automatic "3" gives bold, and both
							// "0" give the plain style.
							bool has_counters = ((!string.IsNullOrEmpty(manual_text)) && manual_text != "0")
							|| ((!string.IsNullOrEmpty(automat_text))) && automat_text != "0";

							if (has_counters)
							{
								row.Style = gridControl.Styles[StylesNames.STYLE_NODE_0_SELECTED];
							}
							else
							{
								row.Style = gridControl.Styles[StylesNames.STYLE_NODE_0];
							}
						}


					}
					else if (row.Node.Level == 1)
					{
						DataRow data = row.UserData as DataRow;
						if (data != null)
						{
							string period_id = data[NaveDocNames.COMPANY_PERIOD_ID].ToString();

							XElement period_has_counters = mCompanyCounters.XPathSelectElement(string.Format(XML.F_COUNTER_PERIOD_BY_ID, period_id));
							string manual_text = string.Empty;
							string automat_text = string.Empty;

							if (period_has_counters != null)
							{
								row.Node.Data = period_has_counters;

								XElement automat_periods = period_has_counters.Element(XML.X_AUTOMAT_COMPANYS);
								if (automat_periods != null)
								{
									automat_text = automat_periods.Value;
								}

								XElement createdby = period_has_counters.Element(XML.X_CREATEDBY);
								if (createdby != null)
								{
									manual_text = createdby.Value;
								}
							}

							string text = CreatePeriodNodeText(data, period_has_counters);
							row[1] = text;

							bool has_counters = ((!string.IsNullOrEmpty(manual_text)) && manual_text != "0")
							|| ((!string.IsNullOrEmpty(automat_text))) && automat_text != "0";

							if (has_counters)
							{
								row.Style = gridControl.Styles[StylesNames.STYLE_NODE_1_SELECTED];
							}
							else
							{
								row.Style = gridControl.Styles[StylesNames.STYLE_NODE_1];
							}

						}

					}
				}
			}
		}

		/// <summary>
		/// Procesa los eventos de cambio en la selección de nodos
		/// </summary>
		private void SetupExplorerControl()
		{
			// Raises ChangeCompanyPeriodSelected only when ProcessSelectedNodes stored a new
			// selection; a redirect to a leaf raises nothing here.
			bool processed = ProcessSelectedNodes();

			if (processed)
			{
				ChangeCompanyPeriodSelectedEventArgs data = new ChangeCompanyPeriodSelectedEventArgs();
				data.current_selection = mSelectedCompaniesPeriods;

				OnChangeCompanyPeriodSelected(data);
			}
		}

		#region DATOS A MOSTRAR EN LA CELL

		/// <summary>
		/// Texto del nodo de la empresa con sus contadores
		/// </summary>
		/// <param name="ProductRow"></param>
		/// <param name="information_figure"></param>
		/// <returns></returns>
		private string CreateCompanyNodeText(DataRow ProductRow, XElement information_figure)
		{
			// With a manual element, the suffix is "(manual / automatic)": name Acme with manual 4
			// and automatic 7 gives "Acme (4 / 7)". Without a manual element, a created-by value
			// of 5 gives "Acme  (5)" with two spaces, and a created-by of "0" or none adds only a
			// trailing space. No counter element gives the plain name.
			string retorno = CreateCompanyNodeText(ProductRow);

			if (information_figure != null)
			{
				//Armamos el Tag
				string count_codes = "(0)";

				XElement manual_elem = information_figure.Element(XML.X_MANUAL_COMPANYS);
				if (manual_elem != null)
				{
					count_codes = "(" + manual_elem.Value;

					XElement automat_elem = information_figure.Element(XML.X_AUTOMAT_COMPANYS);

					if (automat_elem != null)
					{
						count_codes = count_codes + " / " + automat_elem.Value + ")";
					}
				}
				else
				{
					XElement createdby_elem = information_figure.Element(XML.X_CREATEDBY);
					if (!(createdby_elem == null) && createdby_elem.Value != "0")
					{
						count_codes = " (" + createdby_elem.Value + ")";
					}
					else
					{
						count_codes = string.Empty;
					}
				}

				retorno = retorno + string.Format(" {0}", count_codes);
			}

			return retorno;
		}

		/// <summary>
		/// Texto del nodo del período con sus contadores
		/// </summary>
		/// <param name="file_row"></param>
		/// <param name="xml_info"></param>
		/// <returns></returns>
		private string CreatePeriodNodeText(DataRow file_row, XElement xml_info)
		{
			// Same suffix rules as the company overload, applied to the period label.
			string period_id = CreatePeriodNodeText(file_row);

			if (xml_info != null)
			{
				//Armamos el Tag
				string automat_count = "(0)";

				XElement manual_elem = xml_info.Element(XML.X_MANUAL_COMPANYS);
				if (manual_elem != null)
				{
					automat_count = "(" + manual_elem.Value;

					XElement automat_elem = xml_info.Element(XML.X_AUTOMAT_COMPANYS);
					if (automat_elem != null)
					{
						automat_count += " / " + automat_elem.Value + ")";
					}
				}
				else
				{
					XElement createdby_elem = xml_info.Element(XML.X_CREATEDBY);

					if (createdby_elem != null && createdby_elem.Value != "0")
					{
						automat_count = " (" + createdby_elem.Value + ")";
					}
					else
					{
						automat_count = string.Empty;
					}
				}
				period_id = period_id + string.Format(" {0}", automat_count);
			}

			return period_id;
		}

		#endregion

		/// <summary>
		/// Lanza el evento ChangeCompanyPeriodSelected
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnChangeCompanyPeriodSelected(ChangeCompanyPeriodSelectedEventArgs e)
		{
			// Raised synchronously on the calling thread with the arguments built in
			// SetupExplorerControl.
			if (ChangeCompanyPeriodSelected != null)
			{
				ChangeCompanyPeriodSelected(this, e);
			}
		}

		/// <summary>
		/// Mostrar el eventHandler for ShowContextMenu
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnShowContextMenu(ShowContextMenuEventArgs e)
		{
			if (ShowContextMenu != null)
			{
				ShowContextMenu(this, e);
			}
		}

		#region Handles
		public void SetWorkingBR(CompanyPeriodBR CompanyPeriodBR)
		{
			// Subscribes to ProcessFinish only when a different rules object arrives, so passing
			// the same object again adds no second handler.
			if (mCompanyPeriodBR != CompanyPeriodBR)
			{
				mCompanyPeriodBR = CompanyPeriodBR;
				mCompanyPeriodBR.ProcessFinish += CompanyPeriodBR_BgworkerFinish;
			}
		}

		/// <summary>
		/// Cambio en la selección de la grilla
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridControl_SelChange(object sender, EventArgs e)
		{
			// Any grid selection change made while the handler is attached runs selection
			// processing.
			SetupExplorerControl();
		}

		/// <summary>
		/// Procesa y Muestra los tooltips de empresas y períodos
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetupExplorerControl(object sender, MouseEventArgs e)
		{
			// MouseRow is -1 when the pointer is over no row.
			int mouseRow = gridControl.MouseRow;

			if (mouseRow == -1)
				return;


			Node node = gridControl.Rows[mouseRow].Node;

			if (node != null)
			{
				DataRow data = gridControl.Rows[mouseRow].UserData as DataRow;
				XElement user_data = null;
				// Node.Data holds a counter XElement once ReloadCounters has found one. Otherwise
				// it is treated as tooltip text, and null text hides the tooltip.
				if (gridControl.Rows[mouseRow].IsNode)
				{
					user_data = node.Data as XElement;
				}

				if (user_data == null)
				{
					Mostrar_Tooltip(data, node.Data as string);
				}
				else
				{
					Mostrar_Figureltip(data, user_data);
				}
			}
		}

		/// <summary>
		/// Guardamos el DataRow en el ContextMenu y mostramos los items del menu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetupExplorerOptions(object sender, MouseEventArgs e)
		{
			if (gridControl.MouseRow == -1)
				return;

			Node node = gridControl.Rows[gridControl.MouseRow].Node;

			// Only a right-click on a node row opens the menu.
			if (node != null && e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				ShowContextMenuEventArgs new_event_data = new ShowContextMenuEventArgs();
				new_event_data.context_menu_data.current_node = node;
				new_event_data.context_menu_data.user_data = gridControl.Rows[gridControl.MouseRow].UserData;
				new_event_data.context_menu_data.context_menu = null;
				new_event_data.context_menu_data.show = true;

				// Listeners see the node and its row and may set show to false to suppress the
				// built-in menu.
				if (ShowContextMenu != null)
				{
					ShowContextMenu(this, new_event_data);
				}

				if (new_event_data.context_menu_data.show)
				{
					if (node.Level == 0)
					{
						Show_ContextMenu(TipoMenuContextual.company);
					}
					else
					{
						Show_ContextMenu(TipoMenuContextual.period);
					}

					if (gridControl.MouseRow >= 0)
					{
						// Stores the right-clicked DataRow for the command handlers, which cast it
						// back.
						mContextMenu.UserData = gridControl.Rows[gridControl.MouseRow].UserData;
					}

					// The menu opens at the mouse position converted to this control's
					// coordinates.
					mContextMenu.ShowContextMenu(this, this.PointToClient(Control.MousePosition));

				}
			}

		}
		#endregion

		#region Paso a asincrono
		/// <summary>
		/// Procesa los eventos del BR asincrono
		/// </summary>
		/// <param name="e"></param>
		private void CompanyPeriodBR_BgworkerFinish(AsyncInvokerEventArgs e)
		{
			// Every control hears the shared rules object; one without a window (never shown) has no
			// user to answer and nothing to Invoke on.
			if (!this.IsHandleCreated)
				return;
			// Invoke blocks the worker until the UI-thread call finishes, and the inner overload
			// receives the unpacked result, id and error.
			if (this.InvokeRequired)
			{
				System.Windows.Forms.MethodInvoker DelegadoMethod = delegate () { CompanyPeriodBR_BgworkerFinish(e.Result, e.InvokeId, e.Error); };
				this.Invoke(DelegadoMethod);
				return;
			}

			CompanyPeriodBR_BgworkerFinish(e.Result, e.InvokeId, e.Error);
		}

		private void CompanyPeriodBR_BgworkerFinish(object value, string InvokeId, System.Exception Error)
		{
			// An error always closes the progress bar after its message. Without an error, only
			// the two cache-deletion ids close it, and other ids leave it open.
			bool process_evento_finalizado = true;

			if (Error != null)
			{
				MessageBox.Show(Error.Message, Multilenguaje.Multilenguaje.GetString("Information"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				switch (InvokeId)
				{
					case "DeleteCompanyCache":
					case "DeleteCompanyPeriodCache":
						break;

					default:
						process_evento_finalizado = false;
						break;
				}
			}

			if (process_evento_finalizado)
			{
				//Finalizo el borrado de la caché.
				CloseProgressBar();
			}
		}
		#endregion

		/// <summary>
		/// Cierra el progressBar del control que lo contiene (DataSourceMonitor).
		/// Al ser invocado por el evento onEndProcess
		/// </summary>
		public void CloseProgressBar()
		{
			// With no subscriber, nothing happens.
			if (onEndProcess != null)
			{
				onEndProcess(this);
			}
		}

		/// <summary>
		/// "Muestra" el progressBar.
		/// Al ser ejecutado por un evento lo espera el control que lo contiene (DataSourceMonitor).
		/// </summary>
		/// <param name="title"></param>
		public void ShowProgressBar(string title)
		{
			// With no subscriber, no progress bar appears, yet the refresh still runs.
			if (onBeginProcess != null)
			{
				onBeginProcess(this, title);
			}
		}

		#region Crea el tooltip

		/// <summary>
		/// Crea el tooltip para la cell del arbol de la figura
		/// </summary>
		/// <param name="file_row"></param>
		/// <param name="information_figure"></param>
		/// <returns></returns>
		private string CreateNodeToolTipText(DataRow file_row, XElement information_figure)
		{
			string retorno = string.Empty;

			// Company rows give the name, and period rows combine the company name column and the
			// period label through F_NODE_PERIOD_DIVISION_ADF. Other tables start from an empty
			// string.
			if (file_row.Table.TableName == Tablenames.COMPANY)
			{
				retorno = CreateCompanyNodeText(file_row);
			}
			else if (file_row.Table.TableName == Tablenames.PERIOD)
			{
				retorno = string.Format(NaveDocFormats.F_NODE_PERIOD_DIVISION_ADF, CreateCompanyNodeText(file_row), CreatePeriodNodeText(file_row));
			}

			if (information_figure != null)
			{
				// Each counter element that is present appends a localized fragment. The
				// created-by fragment uses a different format depending on whether a manual
				// element exists, and without created-by a closing parenthesis is appended
				// instead.
				XElement manual_elem = information_figure.Element(XML.X_MANUAL_COMPANYS);

				if (manual_elem != null)
				{
					retorno += string.Format(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ReturnOk1.Return"), manual_elem.Value);
				}


				XElement automat_elem = information_figure.Element(XML.X_AUTOMAT_COMPANYS);

				if (automat_elem != null)
				{
					retorno += string.Format(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ReturnOk2.Return"), automat_elem.Value);
				}

				XElement createdBY = information_figure.Element(XML.X_CREATEDBY);

				if (createdBY != null)
				{
					if (manual_elem != null)
					{
						retorno += string.Format(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ReturnOk3.Return"), createdBY.Value, Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ReturnOk4.Return"));
					}
					else
					{
						retorno += string.Format(Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.createdBy1.Text"), createdBY.Value, Multilenguaje.Multilenguaje.GetString("CompanyPeriodControl.ReturnOk4.Return"));
					}
				}
				else
				{
					retorno += ")";
				}
			}

			return retorno;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only when disposing; base.Dispose runs in every
			// case.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup: the grid fills panelContent, cannot be edited and starts in ListBox
		/// mode, which the constructor then replaces.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyPeriodControl));
			this.gridControl = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			this.SuspendLayout();
			// 
			// panelContent
			// 
			this.panelContent.BackColor = System.Drawing.Color.FromArgb(164, 195, 235);
			this.panelContent.Controls.Add(this.gridControl);
			this.panelContent.Size = new System.Drawing.Size(231, 691);
			// 
			// gridControl
			// 
			this.gridControl.AllowEditing = false;
			this.gridControl.BackColor = System.Drawing.Color.White;
			this.gridControl.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl.ExtendLastCol = true;
			this.gridControl.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
			this.gridControl.Location = new System.Drawing.Point(0, 0);
			this.gridControl.Name = "gridControl";
			this.gridControl.Rows.Count = 0;
			this.gridControl.Rows.DefaultSize = 16;
			this.gridControl.Rows.Fixed = 0;
			this.gridControl.Rows.MinSize = 32;
			this.gridControl.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
			this.gridControl.Size = new System.Drawing.Size(231, 691);
			this.gridControl.StyleInfo = resources.GetString("gridControl.StyleInfo");
			this.gridControl.TabIndex = 0;
			this.gridControl.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
			// 
			// CompanyPeriodControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CompanyPeriodControl";
			this.Size = new System.Drawing.Size(231, 715);
			this.panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// One context-menu entry; a null Click marks an entry that Show_ContextMenu leaves out.
		/// </summary>
		public struct ItemMenuContextual
		{
			public string Name;
			public string Text;
			public C1.Win.C1Command.ClickEventHandler Click;
			public Image Imagen;
		}

		/// <summary>
		/// Selects the menu built in Show_ContextMenu: company for level-0 nodes, period for every
		/// other level.
		/// </summary>
		public enum TipoMenuContextual
		{
			company = 0,
			period = 1,
		}
	}
}
