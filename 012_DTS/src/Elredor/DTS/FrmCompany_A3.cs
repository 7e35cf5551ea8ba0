/*
 * Loads the A3 companies and their periods through the A3Accounting object passed to the
 * constructor, shows them as a two-level tree in the flex grid, and opens detail dialogs to add or
 * change entries. OnLoad fills the two shared DataTables, wires the buttons, sets up the grid and
 * builds the tree, in that order. The add and edit paths filter the tables' default views for a
 * detail dialog and then clear the filters, rebuilding the grid only when the dialog returns OK.
 * Accepting first deletes periods whose company is absent and then requires at least one company.
 * The stepType property tells the caller which of OK, Cancel or Back closed the form.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1Ribbon;

namespace Elredor.DTS
{
	/// <summary>
	/// Formulario de selección de empresa y ejercicio de A3.
	/// </summary>
	public partial class FrmCompany_A3 : C1RibbonForm
	{
		/// <summary>
		/// Chooses the key used by AddDataRow: ADD_ANY always opens the company detail with the
		/// literal "ADD_EMPRESA", while EDIT uses the company of the selected grid row.
		/// </summary>
		private enum RefreshMode
		{
			ADD_ANY = 0,
			EDIT = 1
		}

		/// <summary>
		/// Companies table, filled by reference in OnLoad; the handlers that read it are attached
		/// only after that call, so they never see it before it is loaded.
		/// </summary>
		private System.Data.DataTable accountingData;
		/// <summary>
		/// Periods table; while the tree is built its rows are tied to a company through
		/// A3ERC_FKECL, and in CheckEmptyCompanies through EMPRESA.
		/// </summary>
		private System.Data.DataTable channelsData;
		/// <summary>
		/// Set only by the OK, Cancel and Back handlers; it keeps the enum's default value until
		/// one of them runs.
		/// </summary>
		private Elredor.Import_Export.Interfaces.StepType m_stepType;
		private A3Accounting m_localA3;

		/// <summary>
		/// Only stores the A3 accessor; no data is read until OnLoad.
		/// </summary>
		public FrmCompany_A3(A3Accounting localA3)
		{
			InitializeComponent();
			SetLocalA3(localA3);
		}

		# region Public Properties

		/// <summary>
		/// Read by the caller after the dialog closes to learn which way the user left it.
		/// </summary>
		public Elredor.Import_Export.Interfaces.StepType stepType
		{
			get
			{
				return m_stepType;
			}
		}
		
		#endregion

		#region Setters

		private void SetStepType(Elredor.Import_Export.Interfaces.StepType stepType)
		{
			m_stepType = stepType;
		}

		private A3Accounting LocalA3()
		{
			return m_localA3;
		}

		private void SetLocalA3(A3Accounting localA3)
		{
			m_localA3 = localA3;
		}

		#endregion

		#region Init Form

		/// <summary>
		/// Must run before SetCompaniesTreeWithPeriods, because the row builders look up the
		/// ROW_EMPRESA and ROW_EXERCISE styles by name.
		/// </summary>
		private void InitFlexGrid()
		{

            //Asignamos tipo de selección por filas
            m_flexGrid.SelectionMode = SelectionModeEnum.Row;

            // Clears any rows and fixed rows or columns left by the designer, leaving four plain
            // columns.
            m_flexGrid.Rows.Count = 0;
            m_flexGrid.Cols.Count = 4;
            m_flexGrid.Cols.Fixed = 0;
            m_flexGrid.Rows.Fixed = 0;

            m_flexGrid.ExtendLastCol = true;
            CellStyle style = m_flexGrid.Styles.Normal;
            style.TextAlign = TextAlignEnum.LeftCenter;
            style.WordWrap = false;

            // The variable is reassigned by the second Add, so only ROW_EMPRESA gets the bold font
            // and ROW_EXERCISE keeps the Normal look.
            style = m_flexGrid.Styles.Add("ROW_EXERCISE");
            style = m_flexGrid.Styles.Add("ROW_EMPRESA");
            style.Font = new Font(m_flexGrid.Font, FontStyle.Bold);

            // The tree is drawn in column 1, the same column where EmpresaRow and ExerciseRow put
            // their text; column 0 is kept 10 pixels wide.
            m_flexGrid.Tree.Column = 1;
            m_flexGrid.Tree.Style = TreeStyleFlags.CompleteLeaf;
            m_flexGrid.AllowMerging = AllowMergingEnum.Nodes;
            Column column = m_flexGrid.Cols[0];
            column.Width = 10;
            column = m_flexGrid.Cols[1];
            column.Width = 50;

            // The shared grid style is applied after all the local settings above.
            Elredor.Import_Export.GridStyle.SetGridStyle(m_flexGrid);

		}

		#endregion

        #region Buttons

        /// <summary>
        /// Called once from OnLoad; a second call would attach every handler twice. The "Alta
        /// ejercicio" button runs the period edit path, and "Modificar" runs the same company path
        /// as a double-click.
        /// </summary>
        private void InitButtons()
        {
            this.mButtonAdd.Click += new System.EventHandler(this.m_mButtonAdd_Click);
            this.mButtonDel.Click += new System.EventHandler(this.mButtonEdit_Click);
            this.mButtonEdit.Click += new System.EventHandler(this.m_flexGrid_DoubleClick);
            this.m_btnCancel.Click += new System.EventHandler(this.mButtonCancel_Click);
            this.m_btnClose.Click += new System.EventHandler(this.mButtonClose_Click);
            this.m_flexGrid.DoubleClick += new System.EventHandler(this.m_flexGrid_DoubleClick);
            this.m_btnHelp.Click += new EventHandler(this.mButtonHelp_Click);
        }

		#endregion

		#region Set Data 

		/// <summary>
		/// rellena la grid con las empresas y, bajo cada una, sus ejercicios
		/// </summary>
		/// <param name="companiesTable">tabla de empresas en A3</param>
		/// <param name="periodsTable">tabla de ejercicios en A3</param>
		private void SetCompaniesTreeWithPeriods(DataTable companiesTable, DataTable periodsTable)
		{
            string empCode;
            DataView dataView;
            // Each company row is followed by its periods sorted by A3ERC_DESCRI. Single quotes
            // are doubled for the filter syntax, so a company described as Bar's gives A3ERC_FKECL
            // = 'Bar''s'.
            foreach (DataRow company in companiesTable.Rows)
            {
                EmpresaRow(company);
                empCode = company["A3ECL_DESCRI"].ToString().Trim();
                // The default view keeps this sort and the last company's filter after the loop,
                // until AddDataRow or EditDataRow sets a new one.
                dataView = periodsTable.DefaultView;
                dataView.Sort = "A3ERC_DESCRI";
                dataView.RowFilter = string.Format("A3ERC_FKECL = '{0}'", empCode.Replace("'", "''"));
                foreach (DataRowView periodRowView in dataView)
                {
                    ExerciseRow(periodRowView.Row);
                }
            }
		}

        /// <summary>
        /// Level-0 node whose text is "description / alias" and whose UserData holds the company
        /// DataRow that GetCompanyCode and GetCurrentRowUserData read back; the string casts throw
        /// if either column holds DBNull.
        /// </summary>
        private void EmpresaRow(DataRow companyRow)
        {
            Row row = m_flexGrid.Rows.Add();
            row[1] = string.Concat((string)companyRow["A3ECL_DESCRI"], " / ", (string)companyRow["A3ECL_DESCRI_ALIAS"]);
            row.Style = m_flexGrid.Styles["ROW_EMPRESA"];
            row.UserData = companyRow;
            row.IsNode = true;
            row.Node.Level = 0;
            row.Node.Expanded = false;
        }

        /// <summary>
        /// Level-1 node under the most recently added company row; ToString turns a DBNull
        /// description into empty text.
        /// </summary>
        private void ExerciseRow(DataRow periodRow)
        {
            Row row = m_flexGrid.Rows.Add();
            row.UserData = periodRow;
            row[1] = periodRow["A3ERC_DESCRI"].ToString();
            row.Style = m_flexGrid.Styles["ROW_EXERCISE"];
            row.IsNode = true;
            row.Node.Level = 1;
            row.Node.Expanded = false;
        }
        
        #endregion

        #region Event Handlers

        /// <summary>
        /// añade una empresa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_mButtonAdd_Click(object sender, System.EventArgs e)
        {
            AddDataRow(RefreshMode.ADD_ANY);
        }

        /// <summary>
        /// edita un ejercicio
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mButtonEdit_Click(object sender, System.EventArgs e)
        {
            EditDataRow();
        }

        /// <summary>
        /// ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mButtonClose_Click(object sender, System.EventArgs e)
        {
            // When the check fails the form stays open and stepType is left unchanged.
            if (CheckPeriodsData())
            {
                SetStepType(Elredor.Import_Export.Interfaces.StepType.OK);
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.CloseCompanyForm();
            }
        }
		
        /// <summary>
        /// cancelo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mButtonCancel_Click(object sender, System.EventArgs e)
        {
            // Exit differs from Back only in stepType; both close with DialogResult.Cancel.
            SetStepType(Elredor.Import_Export.Interfaces.StepType.Exit);
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseCompanyForm();
        }
		
        /// <summary>
        /// vuelvo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mButtonBack_Click(object sender, System.EventArgs e)
        {
            // Reached through the Escape key in ProcessCmdKey; no button is wired to it.
            SetStepType(Elredor.Import_Export.Interfaces.StepType.Back);
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseCompanyForm();
        }

        /// <summary>
        /// ayuda
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mButtonHelp_Click(object sender, System.EventArgs e)
        {
            // A null Uri from GetHelp shows a localized warning; otherwise the address is handed
            // to the shell through Process.Start.
            Elredor.NavegaDoc.Utils.NavegadocProfile navegadocProfile = new Elredor.NavegaDoc.Utils.NavegadocProfile();
            Uri uri = navegadocProfile.GetHelp(Elredor.NavegaDoc.Utils.NavegadocProfile.HelpIndex.MANU_CONFIGURE_3_COMPANIES_SELECTION);
            if (uri != null)
            {
                System.Diagnostics.Process.Start(uri.ToString());
            }
            else
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("MSG_FILE_DOES_NOT_EXIST"), Multilenguaje.Multilenguaje.GetString("MSG_WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Al hacer double click sobre la grid se lanza el detalle
        /// de la empresa seleccionada
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_flexGrid_DoubleClick(object sender, System.EventArgs e)
        {
            // Opens the company detail for the company of the selected row, or for the parent
            // company when a period is selected.
            AddDataRow(RefreshMode.EDIT);
        }
        
        #endregion

        #region Aux Methods

        /// <summary>
        /// añade o edita una empresa en función del parámetro
        /// recibido
        /// </summary>
        private void AddDataRow(RefreshMode type)
        {
            // Traced: with companies and ADD_ANY, GetCompanyCode still runs but its result is
            // replaced by "ADD_EMPRESA"; with EDIT the selected company's EMPRESA value is used,
            // or an empty string when nothing is selected. With no companies, EDIT returns and
            // ADD_ANY goes on with "ADD_EMPRESA".
            string companyCode = "ADD_EMPRESA";

            if (accountingData.Rows.Count != 0)
            {
                companyCode = GetCompanyCode();
                if(type == RefreshMode.ADD_ANY)
                    companyCode = "ADD_EMPRESA";
            }
            else
            {
                if (type == RefreshMode.EDIT)
                    return;
            }

            // Both views are the tables' DefaultView objects, so these filters change the shared
            // views that the detail dialog receives.
            System.Data.DataView newChannelView = this.accountingData.DefaultView;
            newChannelView.RowFilter = string.Format("A3ECL_DESCRI = '{0}'", companyCode.Replace("'", "''"));

            System.Data.DataView newPeriodView = this.channelsData.DefaultView;
            newPeriodView.RowFilter = string.Format("A3ECL_DESCRI = '{0}'", companyCode.Replace("'", "''"));

            frmCompanyDetail fCD = new frmCompanyDetail(newChannelView, newPeriodView, LocalA3());
            // The filters are cleared in both branches, but only an OK result rebuilds the grid
            // from the tables.
            if (fCD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                newChannelView.RowFilter = string.Empty;
                newPeriodView.RowFilter = string.Empty;

                RefreshGrid();
            }
            else
            {
                newChannelView.RowFilter = string.Empty;
                newPeriodView.RowFilter = string.Empty;
            }
        }

        /// <summary>
        /// edita un ejercicio
        /// </summary>
        private void EditDataRow()
        {
            // GetCurrentRowUserData reads Rows[RowSel], so this path needs both companies and a
            // selected row.
            if (accountingData.Rows.Count == 0)
                return;

            //recupero la fila de la empresa seleccionada y su código
            System.Data.DataRow selRow = GetCurrentRowUserData();
            string companyCode = selRow["EMPRESA"].ToString();

            System.Data.DataView newChannelView = this.accountingData.DefaultView;
            newChannelView.RowFilter = string.Format("A3ECL_DESCRI = '{0}'", companyCode.Replace("'", "''"));

            System.Data.DataView newPeriodView = this.channelsData.DefaultView;
            newPeriodView.RowFilter = string.Format("A3ECL_DESCRI = '{0}'", companyCode.Replace("'", "''"));
            
            frmPeriodDetail fPD = new frmPeriodDetail(selRow, newPeriodView);
            if (fPD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                newChannelView.RowFilter = string.Empty;
                newPeriodView.RowFilter = string.Empty;
                // Commits the dialog's period changes so their row states become Unchanged; on any
                // other result the changes stay pending.
                this.channelsData.AcceptChanges();

                RefreshGrid();
            }
            else
            {
                newChannelView.RowFilter = string.Empty;
                newPeriodView.RowFilter = string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds the whole tree and reselects the same row index, using 0 when nothing was
        /// selected. Example: with row 3 selected and a company added before it, index 3 then
        /// points at whatever row now sits there.
        /// </summary>
        private void RefreshGrid()
        {
            int selRow = m_flexGrid.RowSel;
            m_flexGrid.Rows.RemoveRange(0, m_flexGrid.Rows.Count);
            SetCompaniesTreeWithPeriods(accountingData, channelsData);
            if (selRow < 0)
                selRow = 0;
            this.m_flexGrid.Select(selRow, 0);
        }

        /// <summary>
        /// Recupero el código de la empresa seleccionada para utilizarlo en el detalle
        /// </summary>
        private string GetCompanyCode()
        {
            // Returns an empty string when no row is selected; a period row is resolved to its
            // parent company through GetFatherNodeIndex.
            string strCompanyCode = string.Empty;
            if (m_flexGrid.RowSel < 0)
                return string.Empty;

            Row r = m_flexGrid.Rows[m_flexGrid.RowSel];

            //si el padre...
            System.Data.DataRow columnUserData = (System.Data.DataRow) r.UserData;
            if (r.Node.Level == 0)
            {
                strCompanyCode = columnUserData["EMPRESA"].ToString();
            }
            else
            {
                int fatherID = GetFatherNodeIndex(r.Index);
                r = m_flexGrid.Rows[fatherID];
                columnUserData = (System.Data.DataRow) r.UserData;
                strCompanyCode = columnUserData["EMPRESA"].ToString();
            }	
            return strCompanyCode;
        }

        /// <summary>
        /// Recupero la empresa de la fila seleccionada en la grid
        /// </summary>
        /// <returns>fila con los datos de la empresa</returns>
        private System.Data.DataRow GetCurrentRowUserData()
        {
            // Returns the company DataRow for either a company row or one of its period rows.
            Row r = m_flexGrid.Rows[m_flexGrid.RowSel];
            System.Data.DataRow columnUserData = (System.Data.DataRow) r.UserData;
            if (r.Node.Level == 0)
            {
                return columnUserData;
            }

            int fatherID = GetFatherNodeIndex(r.Index);
            r = m_flexGrid.Rows[fatherID];
            columnUserData = (System.Data.DataRow) r.UserData;
            return columnUserData;
        }

        /// <summary>
        /// devuelve el indice del nodo que contiene a la fila indicada
        /// </summary>
        /// <returns></returns>
        private int GetFatherNodeIndex(int pSelIndex)
        {
            // Scans upward from the row above pSelIndex and returns the first level-0 row.
            // Example: rows 0 company A, 1 and 2 its periods, 3 company B; for index 2 it checks
            // row 1 (level 1), then row 0, and returns 0.
            bool bFindFather = true;
            int CurrentRow = pSelIndex - 1;
            while (bFindFather)
            {
                Row r = m_flexGrid.Rows[CurrentRow];
                if ( r.Node.Level == 0)
                {
                    bFindFather = false;
                    return CurrentRow;
                }
                else
                {
                    CurrentRow = CurrentRow - 1;
                    continue;
                }
            }
            return 0;
        }

        /// <summary>
        /// comprueba que existan datos
        /// </summary>
        /// <returns></returns>
        private bool CheckPeriodsData()
        {
            // Prunes orphan periods first, so the count check and the later steps see only periods
            // with a company.
            CheckEmptyCompanies();
            if (accountingData.Rows.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("MSG_DEFINE_EMPRESA"),
                                              Multilenguaje.Multilenguaje.GetString("MSG_INFORMATION"), 
                                              System.Windows.Forms.MessageBoxButtons.OK,
                                              System.Windows.Forms.MessageBoxIcon.Warning);

                return false;
            }
            return true;
        }

        /// <summary>
        /// elimina los ejercicios cuya empresa no existe
        /// </summary>
        private void CheckEmptyCompanies()
        {
            // Walks backwards so deleting a row, which can remove it from Rows at once when it was
            // newly added, does not shift the indexes still to be visited.
            for (int i = channelsData.Rows.Count; i > 0; i--)
            {
                System.Data.DataRow periodDR = channelsData.Rows[i - 1];
                string empCode = periodDR["EMPRESA"].ToString();
                // Matches the period's EMPRESA value against the companies' A3ECL_DESCRI, with
                // quotes doubled as in the tree filter.
                System.Data.DataRow[] accRows = accountingData.Select("A3ECL_DESCRI = '" + empCode.Replace("'", "''") + "'");
                if (accRows.Length == 0)
                {
                    periodDR.Delete();
                }
            }
			
            // Removes the rows marked as deleted from the table for good.
            channelsData.AcceptChanges();
        }

        private void CloseCompanyForm()
        {
            this.Close();
        }

        #endregion

        /// <summary>
        /// Override the Cancel Key
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape runs the Back handler and is still passed on to the base class.
            switch(keyData)
            {
                case Keys.Escape: 
                    mButtonBack_Click(this, System.EventArgs.Empty); 
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The title texts are set and the queued messages are processed before the wait cursor is
        /// shown, so the form is painted before the blocking load; the load fills both tables by
        /// reference, and if it throws the grid is never set up.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Text = Multilenguaje.Multilenguaje.GetString("MSG_SELECT_COMPANY_OR_PERIOD");
            label1.Text = Multilenguaje.Multilenguaje.GetString("MSG_EMPRESAS_EJERCICIOS_A3");
            System.Windows.Forms.Application.DoEvents();
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            LocalA3().GetCompaniesPeriodsInA3(ref accountingData, ref channelsData);
            this.Cursor = System.Windows.Forms.Cursors.Default;

            //instalo los botones
            InitButtons();
            //instalo componente 
            InitFlexGrid();
            //pinto el componente con los datos de las basess de datos
            SetCompaniesTreeWithPeriods(accountingData, channelsData);
        }
    }
}
