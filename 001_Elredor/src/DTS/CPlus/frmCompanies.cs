/*
 * Shows the companies and periods read from the CPlus path as a two-level tree in a C1FlexGrid and
 * lets the user pick which to import. On first show, OnShown disables the buttons and asks
 * CPlusImportBR to run getCompanyPeriodData; its ProcessFinish event is marshalled to the UI
 * thread, and OnProcessFinish either reports the error or passes the returned XML stream to
 * LoadData, which builds the grid. Double-clicking a row toggles its selection, kept as a
 * "selected" or "unselected" string in hidden column 5, and carries it between a company row and
 * the period rows beneath it. The execute button copies the checked rows into txCompaniesSelected
 * and txPeriodsSelected, which the caller reads with SaveData once the dialog returns OK; the exit
 * path returns Retry with the working tables reset from saved copies.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using C1.Win.C1FlexGrid;
using Elredor.NavegaDoc.Utils;
using Multilenguaje;


namespace Elredor.DTS.CPlus
{
	public class frmCompanies : C1.Win.C1Ribbon.C1RibbonForm
	{
		/// <summary>
		/// Working company and period tables from the last load; CheckCompaniesSelected clones
		/// their schema, and the Retry exits reset them from txCompaniesList and txPeriodsList.
		/// </summary>
		private DataTable txCompanies;
		private DataTable txPeriods;
		private DataTable txCompaniesInNavegadoc;
		/// <summary>
		/// Passed with the path to getCompanyPeriodData when loading starts.
		/// </summary>
		private DataTable txPeriodsInNavegadoc;
		/// <summary>
		/// Filled by CheckCompaniesSelected with the checked rows and read by SaveData; they stay
		/// null until CheckCompaniesSelected has run.
		/// </summary>
		private DataTable txCompaniesSelected;
		private DataTable txPeriodsSelected;
		/// <summary>
		/// Guards OnShown so the load is started only on the first show.
		/// </summary>
		private bool isLoad = false;
		private LoadingState iStatus;
		private string sPath;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btImport;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btExecute;
		private System.Windows.Forms.Button btExit;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Copies of the loaded tables taken before the grid is built, so renames made through the
        /// grid don't reach them and a Retry exit can restore the originals.
        /// </summary>
        private DataTable txCompaniesList;
        private DataTable txPeriodsList;
        private C1FlexGrid cplusGrid;
        private CPlusImportBR _cplusBR;
		private Button button5;

		/// <summary>
		/// SetEvents subscribes to CPlusImportBussRule.ProcessFinish, so the business rule must be
		/// assigned before it runs; loading itself waits for OnShown.
		/// </summary>
		public frmCompanies(CPlusImportBR cplusBR, string cPlusPath, DataTable periodsInNavegadoc, DataTable companiesInNavegadoc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			CPlusImportBussRule = cplusBR;
            SetPath(cPlusPath);
			txCompaniesInNavegadoc = companiesInNavegadoc;
			txPeriodsInNavegadoc = periodsInNavegadoc;
			SetLoaded(false);
			SetStatus(LoadingState.none);
			SetEvents();
		}
		private DataTable CompaniesList()
		{
			return txCompaniesList;
		}
		private void SetCompaniesList(DataTable dt)
		{
			txCompaniesList = dt;
		}
		private DataTable PeriodsList()
		{
			return txPeriodsList;
		}
		private void SetPeriodsList(DataTable dt)
		{
			txPeriodsList = dt;
		}

		public CPlusImportBR CPlusImportBussRule
		{
			get { return _cplusBR; }
			set { _cplusBR = value; }
		}

		private bool Is_Loaded()
		{
			return isLoad;
		}
		private void SetLoaded(bool bIs_Loaded)
		{
			isLoad = bIs_Loaded;
		}
		private LoadingState GetStatus()
		{
			return iStatus;
		}
		private void SetStatus(LoadingState iStatus)
		{
			this.iStatus = iStatus;
		}
		private string GetPath()
		{
			return sPath;
		}
		private void SetPath(string sPath)
		{
			this.sPath = sPath;
		}

		/// <summary>
		/// Six columns: 1 holds the state image, 2 the tree outline and name, 3 the CIF or start
		/// date, and hidden column 5 the selection string that SelectRow and the Mark methods read.
		/// </summary>
		private void InitializeGrid()
		{
			#region Layout
			cplusGrid.SelectionMode = SelectionModeEnum.Row;
			this.cplusGrid.Rows.Count = 0;
			this.cplusGrid.Cols.Count = 6;
			this.cplusGrid.Cols.Fixed = 0;
			this.cplusGrid.Rows.Fixed = 0;
			this.cplusGrid.ExtendLastCol = true;

			CellStyle csNormal;
			csNormal = cplusGrid.Styles.Normal;
			csNormal.TextAlign = TextAlignEnum.LeftCenter;
			csNormal.WordWrap = false;

			// Period keeps the normal look; Row, used for company rows, is bold.
			csNormal = cplusGrid.Styles.Add("Period");
			csNormal = cplusGrid.Styles.Add("Row");
			csNormal.Font = new Font(cplusGrid.Font, FontStyle.Bold);

			cplusGrid.Tree.Column = 2;
			cplusGrid.Tree.Style = TreeStyleFlags.Simple;

			cplusGrid.AllowMerging = AllowMergingEnum.Nodes;
			Column colX;
			colX = cplusGrid.Cols[0];
			colX.Width = 25;
			colX = cplusGrid.Cols[1];
			colX.Width = 25;
			colX = cplusGrid.Cols[2];
			colX.Width = 450;
			colX.AllowEditing = true;

			colX = cplusGrid.Cols[5];
			colX.Visible = false;


			Elredor.Import_Export.GridStyle.SetGridStyle(cplusGrid);

			// The grid has no rows at this point; LoadGrid sets the same flag on each row after
			// adding them.
			foreach (Row row in cplusGrid.Rows)
			{
				row[5] = "unselected";
			}
			#endregion
		}
		/// <summary>
		/// The grid's double-click toggles selection, while the rename handler
		/// cplusGrid_DoubleClick is wired to button5; btImport opens help.
		/// </summary>
		private void SetEvents()
		{
			this.cplusGrid.DoubleClick += new System.EventHandler(SelectRow);
			btImport.Click += new EventHandler(btHelp_Click);
			btExecute.Click += new EventHandler(btExecute_Click);
			btExit.Click += new EventHandler(btExit_Click);
			btCancel.Click += new EventHandler(btCancel_Click);
			button5.Click += new EventHandler(cplusGrid_DoubleClick);
			CPlusImportBussRule.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(CPlusImportBussRule_ProcessFinish);
		}
		/// <summary>
		/// Renames the company owning the selected row: a period row is resolved to its company
		/// with FindNode, the name is edited in frmCompanyData, and on OK it is written into both
		/// the company DataRow and grid column 2.
		/// </summary>
		private void cplusGrid_DoubleClick(System.Object noSender, System.EventArgs e)
		{
			int iSel = cplusGrid.RowSel;
			if (iSel != -1)
			{
				int iRowSel = 0;
				if (cplusGrid.Rows[iSel].Node.Level == 0)
				{
					iRowSel = iSel;
				}
				else
				{
					iRowSel = FindNode(iSel);
				}
				DataRow row = ((DataRow)cplusGrid.Rows[iRowSel].UserData);

				frmCompanyData dlg = new frmCompanyData(row["Suj_Razon_Social"].ToString().Trim());
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					row["Suj_Razon_Social"] = dlg.TheCompanyName;
					cplusGrid.Rows[iRowSel][2] = row["Suj_Razon_Social"].ToString();
				}
				dlg.Dispose();
			}
		}
		/// <summary>
		/// Rebuilds the tree: companies sorted by name, each followed by its own periods found by
		/// filtering on Suj_Codigo and sorted by Pag_Fecha_Ini. Company rows are level-0 nodes and
		/// period rows level-1 nodes, which FindNode, FindRow and the Mark methods rely on to find
		/// group boundaries.
		/// </summary>
		private void LoadGrid(DataTable companies, DataTable periods)
		{
			if (cplusGrid.Rows.Count > 0)
			{
				cplusGrid.Rows.RemoveRange(0, cplusGrid.Rows.Count);
			}

			//order by suj_razon_social
			DataView dv = companies.DefaultView;
			dv.Sort = "Suj_Razon_Social";

			foreach (DataRowView drvCompanies in dv)
			{
				DataRow drCompany = drvCompanies.Row;
				string sFilter = drCompany["suj_Codigo"].ToString().Trim();
                DataView dvPeriods = periods.DefaultView;

				dvPeriods.Sort = "Pag_Fecha_Ini";
				// The one DefaultView is refiltered for each company; for example a company code
				// A1 gives the filter Suj_Codigo = 'A1'.
				dvPeriods.RowFilter = string.Format("Suj_Codigo = '{0}'", sFilter);
				AddCompany(drCompany, dvPeriods);
				foreach (DataRowView drvPeriods in dvPeriods)
				{
					AddPeriod(drvPeriods.Row);
				}
			}
			foreach (Row row in cplusGrid.Rows)
			{
				row[5] = "unselected";
			}
		}
		/// <summary>
		/// UserData keeps the company DataRow so selection, rename and export can read it back; the
		/// row starts with the Collapse image, which means unselected.
		/// </summary>
		private void AddCompany(DataRow dr, DataView dvPeriods)
		{
			Row newRow = cplusGrid.Rows.Add();
			newRow[2] = dr["Suj_Razon_Social"].ToString().Trim();
			newRow[3] = "CIF: " + dr["Suj_CIFNIF"].ToString().Trim();
			newRow.Style = cplusGrid.Styles["Row"];
			newRow.UserData = dr;

			newRow.IsNode = true;
			newRow.Node.Level = 0;
			newRow.Node.Expanded = false;

			cplusGrid.SetCellImage(newRow.Index, 1, StringResources.Collapse());
		}
		private void AddPeriod(DataRow dr, Row row)
		{
			row.UserData = dr;
			row[2] = dr["Pag_Nombre"].ToString().Trim();
			row[3] = dr["Pag_Fecha_Ini"].ToString().Trim();
			row.Style = cplusGrid.Styles["Period"];

			row.IsNode = true;
			row.Node.Level = 1;
			row.Node.Expanded = false;
			cplusGrid.SetCellImage(row.Index, 1, StringResources.Collapse());
		}

		private void AddPeriod(DataRow dr)
		{
			Row newRow = cplusGrid.Rows.Add();
			AddPeriod(dr, newRow);
		}
		/// <summary>
		/// Walks upward from the row above iRow to the nearest level-0 row and returns its index;
		/// used only for period rows, which LoadGrid places below their company.
		/// </summary>
		private int FindNode(int iRow)
		{
			bool bLoop = true;
			int iCount = iRow - 1;
			while (bLoop)
			{
				Row row = cplusGrid.Rows[iCount];
				if (row.Node.Level == 0)
				{
					bLoop = false;
					return iCount;
				}
				iCount--;
			}
			return 0;
		}
		/// <summary>
		/// Toggles the selected row between selected (Expand image) and unselected (Collapse image)
		/// and carries the change to the rest of its company group.
		/// </summary>
		private void SelectRow(object noSender, System.EventArgs e)
		{
			int iRow = cplusGrid.RowSel;
			if (iRow != -1)
			{
				Row row = cplusGrid.Rows[iRow];
				int iLevel = row.Node.Level;
				if (row[5].ToString() == "unselected")
				{
					DataRow dr = FindCompanyRow(row);
					// A company with an empty CIF can't be selected: CheckCompanies warns, and the
					// company and all its periods are reset to unselected.
					if (!CheckCompanies(dr))
					{
						MarkChildNodes(GridElementState.unselected, cplusGrid.RowSel);
						MarkParentNode(GridElementState.unselected, FindRow(cplusGrid.RowSel) + 1);
						return;
					}
					cplusGrid.SetCellImage(iRow, 1, StringResources.Expand());
					row[5] = "selected";
					// Selecting a company marks every period below it; selecting a period
					// recomputes the company's state from its sibling periods.
					if (iLevel == 0)
					{
						MarkParentNode(GridElementState.selected, row.Index + 1);
					}
					else
					{
						MarkChildNodes(GridElementState.selected, row.Index);
					}
				}
				else
				{
					cplusGrid.SetCellImage(iRow, 1, StringResources.Collapse());
					row[5] = "unselected";
					if (iLevel == 0)
					{
						MarkParentNode(GridElementState.unselected, row.Index + 1);
					}
					else
					{
						MarkChildNodes(GridElementState.unselected, row.Index);
					}
				}
			}
		}

		/// <summary>
		/// Counts the other period rows in iRow's company group, looking up to the company row and
		/// down to the next company or the end; iRow itself is not counted, and for a company row
		/// only the periods below count. Example: company at 0, periods at 1, 2, 3 and iRow 2 gives
		/// 1 above plus 1 below, so 2.
		/// </summary>
		private int HowManyOpened(int iRow)
		{
			bool bLoop = true;
			int iOpened = 0;
			Row previous = null;
			Row node = null;

			int iCount = iRow;
			node = cplusGrid.Rows[iCount];
			while (bLoop)
			{
				if (iCount > 0)
				{
					previous = cplusGrid.Rows[iCount - 1];
					if (previous.Node.Level == 0)
					{
						bLoop = false;
					}
					else if (node.Node.Level == 0)
					{
						bLoop = false;
					}
					else
					{
						iOpened++;
					}
					iCount--;
				}
				else
				{
					bLoop = false;
				}
			}
			iCount = iRow;
			bLoop = true;
			while (bLoop)
			{
				if (iCount + 1 < cplusGrid.Rows.Count)
				{
					previous = cplusGrid.Rows[iCount + 1];
					if (previous.Node.Level == 0)
					{
						bLoop = false;
					}
					else
					{
						iOpened++;
					}
					iCount++;
				}
				else
				{
					bLoop = false;
				}

			}
			return iOpened;
		}
		/// <summary>
		/// Same walk, but counts only siblings whose column 5 equals the string for state.
		/// </summary>
		private int HowManyOpened(int iRow, GridElementState state)
		{
			bool bLoop = true;
			int iOpened = 0;
			Row previous = null;
			Row node = null;

			int iCount = iRow;
			string sState = "unselected";
			switch (state)
			{
				case GridElementState.selected:
					sState = "selected";
					break;
				case GridElementState.unselected:
					sState = "unselected";
					break;
			}
			node = cplusGrid.Rows[iCount];
			while (bLoop)
			{
				if (iCount > 0)
				{
					previous = cplusGrid.Rows[iCount - 1];
					if (previous.Node.Level == 0)
					{
						bLoop = false;
					}
					else if (node.Node.Level == 0)
					{
						bLoop = false;
					}
					else if (previous[5].ToString() == sState)
					{
						iOpened++;
					}
					iCount--;
				}
				else
				{
					bLoop = false;
				}
			}
			iCount = iRow;
			bLoop = true;
			while (bLoop)
			{
				if (iCount + 1 < cplusGrid.Rows.Count)
				{
					previous = cplusGrid.Rows[iCount + 1];
					if (previous.Node.Level == 0)
					{
						bLoop = false;
					}
					else if (previous[5].ToString() == sState)
					{
						iOpened++;
					}
					iCount++;
				}
				else
				{
					bLoop = false;
				}

			}
			return iOpened;
		}

		/// <summary>
		/// Sets the company row at or above iRow from its periods. The row at iRow must already
		/// hold its new state, since both counts exclude it: if every other period matches, the
		/// company gets the full image and state, otherwise the State image with "selected", so a
		/// partly chosen company is still exported. Example: three periods, one just selected: 2
		/// others, 0 selected, so partial.
		/// </summary>
		private void MarkChildNodes(GridElementState state, int iRow)
		{
			bool bLoop = true;
			Bitmap bImage = null;
			string sState = "unselected";
			int iHowMany = HowManyOpened(iRow);
			int iNodes = HowManyOpened(iRow, state);
			Row row;
			if (iHowMany == iNodes)
			{
				switch (state)
				{
					case GridElementState.selected:
						bImage = StringResources.Expand();
						sState = "selected";
						break;
					case GridElementState.unselected:
						bImage = StringResources.Collapse();
						sState = "unselected";
						break;
				}

			}
			else
			{
				bImage = StringResources.State();
				sState = "selected";
			}

			while (bLoop)
			{
				row = cplusGrid.Rows[iRow];
				if (row.Node.Level == 0)
				{
					cplusGrid.SetCellImage(iRow, 1, bImage);
					row[5] = sState;
					bLoop = false;
					return;
				}
				iRow--;
			}
		}

		/// <summary>
		/// Applies state to each consecutive level-1 row from iRow on, stopping at the first
		/// company row or the end; callers pass the index just after a company row, so this covers
		/// exactly that company's periods.
		/// </summary>
		private void MarkParentNode(GridElementState state, int iRow)
		{
			bool bLoop = true;
			Bitmap bImage = null;
			string sState = "unselected";
			Row node;
			switch (state)
			{
				case GridElementState.selected:
					bImage = StringResources.Expand();
					sState = "selected";
					break;
				case GridElementState.unselected:
					bImage = StringResources.Collapse();
					sState = "unselected";
					break;
			}
			while (bLoop)
			{
				if (iRow < cplusGrid.Rows.Count)
				{
					node = cplusGrid.Rows[iRow];
					if (node.Node.Level == 1)
					{
						cplusGrid.SetCellImage(iRow, 1, bImage);
						node[5] = sState;
					}
					else
					{
						bLoop = false;
					}
					iRow++;
				}
				else
				{
					bLoop = false;
				}
			}
		}

		/// <summary>
		/// Recurses upward until a level-0 row is reached and returns its DataRow.
		/// </summary>
		private DataRow FindCompanyRow(Row row)
		{
			if (row.Node.Level == 0)
			{
				return (DataRow)row.UserData;
			}
			int iRow = row.Index;
			return FindCompanyRow(cplusGrid.Rows[iRow - 1]);
		}

		/// <summary>
		/// Same upward recursion as FindCompanyRow, returning the company row's index instead.
		/// </summary>
		private int FindRow(int nRow)
		{
			Row row = cplusGrid.Rows[nRow];
			if (row.Node.Level == 0)
			{
				return nRow;
			}
			return FindRow(nRow - 1);
		}

		/// <summary>
		/// Handler for btImport: opens the help URL through the shell, or warns when none is
		/// returned.
		/// </summary>
		private void btHelp_Click(object sender, EventArgs e)
		{
			string sImportingHelpURL = CPlus.getImportingHelpURL();
			
			if (!string.IsNullOrEmpty(sImportingHelpURL))
			{
				Process.Start(sImportingHelpURL.ToString());
			}
			else
			{
				MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("EmptyHelpFile"), Multilenguaje.Multilenguaje.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Closes with OK only when at least one company ended up selected.
		/// </summary>
		private void btExecute_Click(object sender, EventArgs e)
		{
			if (CheckCompaniesSelected())
			{
				this.DialogResult = DialogResult.OK;
				Close();
			}
		}
		/// <summary>
		/// Restores the working tables from the saved copies and returns Retry; setting
		/// DialogResult on a modal form closes it.
		/// </summary>
		private void btExit_Click(object sender, EventArgs e)
		{
			txCompanies = this.CompaniesList();
			txPeriods = this.PeriodsList();
			DialogResult = DialogResult.Retry;
		}
		private void btCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Clone copies only the schema, so the selected tables start empty with the columns
		/// ImportRow needs.
		/// </summary>
		private bool CheckCompaniesSelected()
		{
			if (txPeriods != null)
			{
				txPeriodsSelected = txPeriods.Clone();
			}
			if (txCompanies != null)
			{
				txCompaniesSelected = txCompanies.Clone();
			}
			// Each row's UserData is its company or period DataRow; rows marked selected, partly
			// selected companies included, are imported by level.
			foreach (Row row in cplusGrid.Rows)
			{
				DataRow drCompany = (DataRow)((RowCol)row).UserData;
				if (drCompany.RowState != DataRowState.Detached &&
					drCompany.RowState != DataRowState.Deleted &&
					row[5].ToString() == "selected")
				{
					if (row.Node.Level == 0)
					{
						//gestionar y añadir las empresas
						txCompaniesSelected.ImportRow(drCompany);
					}
					else
					{
						//gestionar y añadir los periodos
						txPeriodsSelected.ImportRow(drCompany);
					}
				}
			}
			// Selected periods alone are not enough: with no company selected the user is warned
			// and the dialog stays open.
			if (txCompaniesSelected != null)
			{
				if (txCompaniesSelected.Rows.Count == 0)
				{
					MessageBox.Show(Multilenguaje.Multilenguaje.GetString("selectCompanyPeriod"), Multilenguaje.Multilenguaje.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				else
				{
					// Each selected company takes cuenta_ini_pag, Pag_Nombre and Pag_Fecha_Ini
					// from the first row Select returns among its selected periods; a company with
					// none keeps its own values.
					foreach (DataRow drCompany in txCompaniesSelected.Rows)
					{
						string sCodidgo = drCompany["suj_Codigo"].ToString();
						DataRow[] dataRows = txPeriodsSelected.Select("suj_Codigo = '" + sCodidgo + "'");
						if (dataRows.Length > 0)
						{
							drCompany["cuenta_ini_pag"] = dataRows[0]["cuenta_ini_pag"];
							drCompany["Pag_Nombre"] = dataRows[0]["Pag_Nombre"];
							drCompany["Pag_Fecha_Ini"] = dataRows[0]["Pag_Fecha_Ini"];
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Enables or disables all five buttons together according to the loading status.
		/// </summary>
		private void SetState()
		{
			switch (GetStatus())
			{
				case LoadingState.disabled:
					btExecute.Enabled = false;
					btCancel.Enabled = false;
					button5.Enabled = false;
					btImport.Enabled = false;
					btExit.Enabled = false;
					break;
				case LoadingState.none:
					btExecute.Enabled = true;
					btCancel.Enabled = true;
					button5.Enabled = true;
					btImport.Enabled = true;
					btExit.Enabled = true;
					break;
			}
			label1.Text = Multilenguaje.Multilenguaje.GetString("loadFile");
		}

		/// <summary>
		/// DoEvents lets the form paint before the load is requested; the grid is filled when
		/// ProcessFinish delivers the result to OnProcessFinish.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			System.Windows.Forms.Application.DoEvents();
			if (!Is_Loaded())
			{
				this.Cursor = Cursors.WaitCursor;
				SetStatus(LoadingState.disabled);
				SetState();
				LoadCompanies();
				SetLoaded(true);
				SetStatus(LoadingState.none);
				SetState();
				this.Cursor = Cursors.Default;
			}
		}

		private void LoadCompanies()
		{
			this.Cursor = Cursors.WaitCursor;
			// The second argument is the invoke id that OnProcessFinish switches on, so the two
			// strings must match.
			CPlusImportBussRule.Invoke(new AsyncInvoker.MethodInvoker(GetCompanyPeriodData), "getCompanyPeriodData");
		}

		/// <summary>
		/// Work method handed to the invoker; its return value comes back as e.Result in
		/// ProcessFinish.
		/// </summary>
		private object GetCompanyPeriodData()
		{
			return CPlusImportBussRule.getCompanyPeriodData(txPeriodsInNavegadoc, GetPath());
		}

		private void ExitWithRetry()
		{
			txCompanies = this.CompaniesList();
			txPeriods = this.PeriodsList();
			DialogResult = DialogResult.Retry;
			Close();
		}

		/// <summary>
		/// Reads the XML with DTD processing prohibited and no resolver, so the document can't pull
		/// in external entities or DTDs.
		/// </summary>
		private void LoadData(MemoryStream msData)
		{
			DataSet dsData = new DataSet();
			msData.Seek(0, SeekOrigin.Begin);
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(msData, settings))
			{
				dsData.ReadXml(reader);
			}

            // Both tables are required; otherwise the user is warned and the dialog exits with
            // Retry.
            if (!dsData.Tables.Contains("Companies") || !dsData.Tables.Contains("Periods"))
			{
				MessageBox.Show(Multilenguaje.Multilenguaje.GetString("notImportFile"), Multilenguaje.Multilenguaje.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				ExitWithRetry();
				return;
			}

            // The loaded tables become the working tables and the grid rows point at their
            // DataRows; the copies stored next are what a Retry exit restores.
            SetCompanyPeriod(dsData.Tables["Companies"], dsData.Tables["Periods"]);

            SetCompaniesList(dsData.Tables["Companies"].Copy());//para salvar copia original
            SetPeriodsList(dsData.Tables["Periods"].Copy());
			InitializeGrid();
			LoadGrid(dsData.Tables["Companies"], dsData.Tables["Periods"]);
			SetLoaded(true);
		}

		/// <summary>
		/// A company is accepted only with a non-blank Suj_CIFNIF after trimming; otherwise a
		/// warning is shown here and false returned.
		/// </summary>
		private static bool CheckCompanies(DataRow dataRow)
		{
			string sCompany = dataRow["Suj_CIFNIF"].ToString().Trim();
			return CheckCompanies(sCompany);
		}
		private static bool CheckCompanies(string sCompany)
		{
			if (string.IsNullOrEmpty(sCompany))
			{
				MessageBox.Show(Multilenguaje.Multilenguaje.GetString("errorReadingFile"), Multilenguaje.Multilenguaje.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Escape sets DialogResult to Cancel and is still passed on to the base handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case (System.Windows.Forms.Keys.Escape):
					btCancel_Click(null, EventArgs.Empty);
					break;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void CPlusImportBussRule_ProcessFinish(AsyncInvokerEventArgs e)
		{
			// ProcessFinish may be raised off the UI thread; the handler re-enters itself through
			// Invoke so the grid and message boxes are touched only on the form's thread.
			if (this.InvokeRequired)
			{
				this.Invoke((System.Windows.Forms.MethodInvoker)delegate { this.CPlusImportBussRule_ProcessFinish(e); });
				return;
			}
			this.OnProcessFinish(e.Result,e.InvokeId,e.Error);
		}
		/// <summary>
		/// Only the getCompanyPeriodData id is handled. An empty stream exits with Retry; the two
		/// connection errors only show a message and leave the dialog open with an empty grid.
		/// </summary>
		private void OnProcessFinish(object unresult, string invokeId, Exception unexception)
		{
			if (unexception == null)
			{
				string sMessage;
				switch (invokeId)
				{
					case "getCompanyPeriodData":
						CPlusImportBR.ErrorAndData errorAndData = (CPlusImportBR.ErrorAndData)unresult;
						switch (errorAndData.tipoErrorConexion)
						{
							case CPlus.TipoErrorConexion.ninguno:
								if (errorAndData.Data.Length == 0)
								{
									sMessage = Multilenguaje.Multilenguaje.GetString("notImportFile");
									MessageBox.Show(sMessage, Multilenguaje.Multilenguaje.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
									this.Cursor = Cursors.Default;
									ExitWithRetry();
									return;
								}
								LoadData(errorAndData.Data);
								break;
							case CPlus.TipoErrorConexion.opcion_empresa_abierta:
								sMessage = Multilenguaje.Multilenguaje.GetString("CPlusIsOpen");
								MessageBox.Show(sMessage, Multilenguaje.Multilenguaje.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								break;
							case CPlus.TipoErrorConexion.problema_general:
								sMessage = Multilenguaje.Multilenguaje.GetString("CPlusIsCopped");
								MessageBox.Show(sMessage, Multilenguaje.Multilenguaje.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								break;
						}
						break;
				}
			}
			else
			{
				string sMessage = Multilenguaje.Multilenguaje.GetString("problemAccessingToData"); ;
				MessageBox.Show(sMessage, Multilenguaje.Multilenguaje.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			// The cursor is reset on every path that reaches here; the early return resets it
			// itself.
			this.Cursor = Cursors.Default;
		}
		public void SetCompanyPeriod(DataTable companies, DataTable periods)
        {
            txCompanies = companies;
            txPeriods = periods;
           
        }
        /// <summary>
        /// Clear empties the tables the caller passed, then the ref parameters are pointed at
        /// copies of the selection; if a selection table is still null, the caller keeps its
        /// cleared table.
        /// </summary>
        public void SaveData(ref DataTable companies, ref DataTable periods)
		{
			periods.Clear();
			companies.Clear();
			if (txCompaniesSelected != null)
			{
				companies = txCompaniesSelected.Copy();
			}
			if (txPeriodsSelected != null)
			{
				periods = txPeriodsSelected.Copy();
			}		
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// btCancel is hidden at the same position as btExit; Escape still reaches its handler
		/// through ProcessCmdKey.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCompanies));
			cplusGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
			btImport = new System.Windows.Forms.Button();
			label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
			btExit = new System.Windows.Forms.Button();
			btExecute = new System.Windows.Forms.Button();
			btCancel = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.cplusGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// cplusGrid
			// 
			this.cplusGrid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
			this.cplusGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
			this.cplusGrid.ColumnInfo = "2,1,0,0,0,0,Columns:";
			this.cplusGrid.ExtendLastCol = true;
			this.cplusGrid.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.cplusGrid.Location = new System.Drawing.Point(25, 80);
            this.cplusGrid.Name = "cplusGrid";
			this.cplusGrid.Rows.Count = 0;
			this.cplusGrid.Rows.DefaultSize = 15;
			this.cplusGrid.Rows.Fixed = 0;
			this.cplusGrid.Rows.MinSize = 32;
			this.cplusGrid.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
			this.cplusGrid.ShowCellLabels = true;
			this.cplusGrid.Size = new System.Drawing.Size(701, 317);
			this.cplusGrid.StyleInfo = resources.GetString("cplusGrid.StyleInfo");
			this.cplusGrid.TabIndex = 272;
            this.cplusGrid.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
			// 
			// btImport
			// 
			this.btImport.Image = ((System.Drawing.Image)(resources.GetObject("btImport.Image")));
			this.btImport.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btImport.Location = new System.Drawing.Point(694, 20);
            this.btImport.Name = "btImport";
			this.btImport.Size = new System.Drawing.Size(32, 32);
			this.btImport.TabIndex = 4;
			this.btImport.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btImport.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(24, 20);
            this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(207, 13);
			this.label1.TabIndex = 273;
			this.label1.Text = "SelectCPlus";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(343, 13);
			this.label2.TabIndex = 274;
			this.label2.Text = "selectCompanyPeriodMessage";
			// 
			// btExit
			// 
			this.btExit.Location = new System.Drawing.Point(651, 420);
			this.btExit.Name = "btExit";
			this.btExit.Size = new System.Drawing.Size(75, 25);
			this.btExit.TabIndex = 2;
			this.btExit.Text = "Cancel";
			this.btExit.UseVisualStyleBackColor = true;
			// 
			// btExecute
			// 
			this.btExecute.Location = new System.Drawing.Point(570, 420);
			this.btExecute.Name = "btExecute";
			this.btExecute.Size = new System.Drawing.Size(75, 25);
			this.btExecute.TabIndex = 1;
			this.btExecute.Text = "GetCompanies";
			this.btExecute.UseVisualStyleBackColor = true;
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(651, 420);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 3;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Visible = false;
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(25, 420);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(142, 25);
			this.button5.TabIndex = 0;
			this.button5.Text = "Selecciona sólo periodos";
			this.button5.UseVisualStyleBackColor = true;
			// 
			// frmCompanies
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(751, 457);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.btExit);
			this.Controls.Add(this.btExecute);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btImport);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cplusGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCompanies";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CompaniesOfCPlus";
			((System.ComponentModel.ISupportInitialize)(this.cplusGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Maps to the "selected" and "unselected" strings kept in grid column 5.
		/// </summary>
		public enum GridElementState
		{
			selected,
			unselected
		}

		/// <summary>
		/// none enables every button in SetState; disabled turns them all off while loading.
		/// </summary>
		private enum LoadingState
		{
			none = 0,
			disabled = 1
		}
	}
}
