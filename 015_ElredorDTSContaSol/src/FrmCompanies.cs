using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

using static Elredor.Import_Export.Data.ImportData;
using Elredor.NavegaDoc.Utils;
using GridStyle = Elredor.Import_Export.GridStyle;

namespace Elredor.DTS.ContaSol
{
	public partial class FrmCompanies : C1.Win.C1Ribbon.C1RibbonForm
	{
        private CompanyDataTable m_companies;
        /// <summary>
        /// Stays null until OK succeeds; GetSelectedCompanies and GetSelectedPeriods return it as
        /// it is.
        /// </summary>
        private CompanyDataTable m_sel_Companies;
        private PeriodDataTable m_periods;
        private PeriodDataTable m_sel_Periods;
        /// <summary>
        /// Starts as Cancel, so closing the window without a button reports Cancel to the caller.
        /// </summary>
        private ContaSOL.WizardAction m_wizardAction = ContaSOL.WizardAction.Cancel;
        private bool m_singleSelection = false;

        public enum GridElementState { selected, unselected } ;


		public FrmCompanies(CompanyDataTable companies, PeriodDataTable periods)
		{
			InitializeComponent();
            m_companies = companies;
            m_periods = periods;

            this.Shown += new EventHandler(FrmCompanies_Shown);
            btnOk.Click += new EventHandler(btnOk_Click);
            btnNext.Click += new EventHandler(btnNext_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);

            btnHelp.Click += new EventHandler(btnHelp_Click);
            this.gridTree.DoubleClick += new EventHandler(FrmCompanies_DoubleClick);
		}

		/// <summary>
		/// Recupera la lista de Empresas seleccionadas por el usuario
		/// </summary>
		/// <returns></returns>
		public CompanyDataTable GetSelectedCompanies()
		{
			return m_sel_Companies;
		}

        /// <summary>
        /// Recupera la lista de Periodos seleccionados por el usuario
        /// </summary>
        /// <returns></returns>
        public PeriodDataTable GetSelectedPeriods()
        {
            return m_sel_Periods;
        }

        /// <summary>
        /// Establece si el formulario está en modo de selección única o múltiple
        /// </summary>
        public bool SingleSelection
        {
            get { return m_singleSelection; }
            set { m_singleSelection = value; }
        }

        /// <summary>
        /// Recupera la acción capturada del usuario dentro del asistente
        /// </summary>
        /// <returns></returns>
        public ContaSOL.WizardAction GetWizardAction()
        {
            return this.m_wizardAction;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys ke = (Keys)keyData;

            switch (ke)
            {
                case Keys.Escape:
                    // Escape cancels and closes the form, and the key is still passed on to the
                    // base handler.
                    this.btnCancel_Click(null, EventArgs.Empty);
                    break;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region "Funciones de carga"

        private bool FillResultTables(ref DataTable resultPeriods, ref DataTable resultCompanies)
        {
            // Both results start as empty clones with the source schemas. Level 0 rows go to the
            // companies table and all deeper rows to the periods table.
            resultPeriods = m_periods.Clone();
            resultCompanies = m_companies.Clone();

            foreach (Row r in this.gridTree.Rows)
            {
                DataRow d = (DataRow)r.UserData;
                // Source rows that became detached or deleted after loading are skipped.
                if (d.RowState != DataRowState.Detached && d.RowState != DataRowState.Deleted)
                    if (r[5].ToString() == "+")
                        if (r.Node.Level == 0)
                            resultCompanies.ImportRow(d);
                        else
                            resultPeriods.ImportRow(d);
            }
            // Marking a period always marks its company too, so an empty company result means
            // nothing is marked. The warning keeps the form open.
            if (resultCompanies.Rows.Count == 0)
            {
                //La selección, ningún elemento, no es válida
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("T81"), Multilenguaje.Multilenguaje.GetString("T80"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void LoadGrid()
        {
            // Row mode replaces the designer's ListBox mode, so a single row is selected and
            // RowSel gives the row that was double-clicked.
            gridTree.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;

            gridTree.Rows.Count = 0;
            gridTree.Cols.Count = 6;

            //Definimos el control como columna normal, no fija.
            gridTree.Cols.Fixed = 0;
            gridTree.Rows.Fixed = 0;

            //OJO con esta propiedad, si ponemos a true y configuramos alguna columna como
            // columna de relleno, entonces se producen cosas extrañas con el scroll automático del
            // control
            gridTree.ExtendLastCol = true;

            //Definimos el estilo de las celdas de modo que el texto se centre verticalmente.
            // Estilos:
            // -estilo por defecto: texto alineado a la izquierda
            C1.Win.C1FlexGrid.CellStyle st;
            st = gridTree.Styles.Normal;
            st.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;

            st.WordWrap = false;   //Para que el control no pueda multilinea una misma celda.

            // -estilo empresa
            st = gridTree.Styles.Add("Empresa");

            // -estilo especial, con letra en negrita.
            st = gridTree.Styles.Add("SelStyle");
            st.Font = new Font(gridTree.Font, System.Drawing.FontStyle.Bold);

            //Fijamos la columna en la que se visualizará el control de expansión
            gridTree.Tree.Column = 2;
            //Mostramos el control de expansión sólo sobre la columna con la expansión actual
            gridTree.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.Symbols | C1.Win.C1FlexGrid.TreeStyleFlags.Lines;

            gridTree.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Nodes;

            // Ajustamos el ancho de las dos primeras columnas y el de la columna con los datos comunes
            gridTree.Cols[0].Width = 25;
            gridTree.Cols[1].Width = 25;
            gridTree.Cols[2].Width = 450;
            // Column 5 holds the selection mark, "+" or "-". The icon in column 1 only mirrors it;
            // FillResultTables and the double-click handler read the mark, never the icon.
            gridTree.Cols[5].Visible = false;
            
            // Damos estilo al grid
            GridStyle.SetGridStyle(gridTree);

            // Se marcan los registros no seleccionados
            foreach (Row row in this.gridTree.Rows)
                row[5] = "-";
        }

        private static bool ValidateRow(DataRow row)
        {
            string sName = row["CMPA_NMBR"].ToString().Trim();

            return ValidateRow(sName);
        }

        private static bool ValidateRow(string sName)
        {
            if (String.IsNullOrEmpty(sName))
            {
                //La empresa esta vacía. No se puede añadir.
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("T84"), Multilenguaje.Multilenguaje.GetString("T80"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
        #endregion

        #region "Sección de gestión del Grid"

        /// <summary>
        /// Carga los nodos principales del grid, con las empresas que llegan en el parámetro
        /// </summary>
        /// <param name="selectedCompanies"></param>
        /// <param name="selectedPeriods"></param>
        private void FillTree(DataTable selectedCompanies, DataTable selectedPeriods)
        {
            // Nothing is loaded when either table is empty, even if companies exist; the Shown
            // handler checks only the companies.
            if (selectedCompanies.Rows.Count == 0 || selectedPeriods.Rows.Count == 0)
                return;

            //Eliminamos los elementos del GRID que se están mostrando actualmente
            if (gridTree.Rows.Count > 0)
                gridTree.Rows.RemoveRange(0, gridTree.Rows.Count);

            //obtenemos las empresas ordenadas
            DataView sortedCompanies = selectedCompanies.DefaultView;
            // Rows must stay in flat tree order, with each company directly followed by its
            // periods. The parent and sibling lookups walk row indexes up and down and stop at the
            // next level 0 row.
            sortedCompanies.Sort = "ORGN_NMBR";

            foreach (DataRowView rv in sortedCompanies)
            {
                DataRow row = rv.Row;
                LoadCompanyNode(row);

                //Filtramos los periodos que le corresponden a la empresa
                string companyCode = row["CMPA_CDGO"].ToString().Trim();
                string sOriginId = row["ORGN_CDGO"].ToString().Trim();

                DataView sortedPeriods = selectedPeriods.DefaultView;
                // The same DefaultView is filtered again for each company. Periods must match both
                // the company code and the origin code.
                sortedPeriods.Sort = "ANPR_CDGO";
                // Single quotes are doubled for the RowFilter literal, so a code O'B becomes
                // 'O''B'.
                sortedPeriods.RowFilter = string.Format("CMPA_CDGO='{0}' AND ORGN_CDGO='{1}'", companyCode.Replace("'", "''"), sOriginId.Replace("'", "''"), "CMPA_CDGO", "ORGN_CDGO");

                foreach (DataRowView period in sortedPeriods)
                    LoadPeriodNode(period.Row);
            }

            //Dejamos todos los elementos del grid en el estado no seleccionado
            foreach (Row row in this.gridTree.Rows)
            {
                // Period rows are added without a mark, and FillResultTables calls ToString on
                // column 5. Every row therefore needs "-" before any handler reads it.
                row[5] = "-";
            }
        }

        #region "Manejo y control del grid"

        private void LoadCompanyNode(DataRow dr)
        {
            Row row = gridTree.Rows.Add();

            row[2] = dr["ORGN_NMBR"].ToString().Trim();
            row[3] = " " + dr["CMPA_NMBR"].ToString().Trim();

            row.Style = gridTree.Styles["SelStyle"];
            row.UserData = dr;

            row.IsNode = true;
            // nodo principal
            row.Node.Level = 0;
            row.Node.Expanded = false;

            // The refresh image also serves as the unmarked icon. The select and deselect images
            // show full and partial marking.
            gridTree.SetCellImage(row.Index, 1, LocalizedResources.RefreshImage());
        }

        private void LoadPeriodNode(DataRow dr, Row rowCompany)
        {
            rowCompany.UserData = dr;
            rowCompany[2] = dr["PRDO_DSCR"].ToString().Trim();
            rowCompany[3] = dr["ANPR_CDGO"].ToString().Trim();
            
            rowCompany.Style = gridTree.Styles["Empresa"];

            rowCompany.IsNode = true;
            rowCompany.Node.Level = 1;
            rowCompany.Node.Expanded = false;

            gridTree.SetCellImage(rowCompany.Index, 1, LocalizedResources.RefreshImage());
        }

        private void LoadPeriodNode(DataRow dr)
        {
            Row rowPeriod = gridTree.Rows.Add();
            LoadPeriodNode(dr, rowPeriod);
        }

        private void LoadPeriodNode(DataRow dr, int index)
        {
            Row rowPeriod = gridTree.Rows.Add();
            rowPeriod[5] = "-";
            rowPeriod.Move(index);

            LoadPeriodNode(dr, rowPeriod);
        }

        private DataRow GetDataFromRow( Row selectedRow)
        {
            if (selectedRow.Node.Level == 0) //<-- es un nodo raíz
                return (DataRow)selectedRow.UserData;
            else
            {
                //Recuperamos el padre y de este, su dr
                //No usamos selectedRow.Node.getnodo(-1) porque a veces
                // no nos da bien el registro padre !¡
                int nIndexNode = selectedRow.Index;
                // Steps up one row at a time until it reaches a level 0 row. This works because
                // periods sit directly below their company.
                return GetDataFromRow(gridTree.Rows[nIndexNode - 1]);
            }
        }

        private int GetParentIndex(int index)
        {
            Row selectedRow = gridTree.Rows[index];
            if (selectedRow.Node.Level == 0) //<-- es un nodo raíz
                return index;
            else
            {
                int parentIndex = index - 1;

                //Recuperamos la posición del padre
                return GetParentIndex(parentIndex);
            }
        }

        /// <summary>
        /// Retorna el número de hermanos de un elemento dado
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetPreviousBrothers(int index)
        {
            // Counts the period rows both above and below index, up to the nearest company row or
            // grid edge, leaving out the row itself. Example: a company at 0 with periods at 1 to
            // 3 and index 2 gives 1 + 1 = 2.
            bool goOn = true;
            int nBrothers = 0;
            Row nextRow = null;
            int nextIndex = index;
            while (goOn)
            {
                nextIndex--;
                if (nextIndex >= 0)
                {
                    nextRow = gridTree.Rows[nextIndex];

                    if (nextRow.Node.Level == 0)
                        goOn = false;
                    else
                        nBrothers++;
                }
                else
                    goOn = false;
            }

            //Buscamos los hermanos por debajo del actual
            nextIndex = index;
            goOn = true;
            while (goOn)
            {
                nextIndex++;
                if (nextIndex < gridTree.Rows.Count)
                {
                    nextRow = gridTree.Rows[nextIndex];

                    if (nextRow.Node.Level == 0)
                        goOn = false;
                    else
                        nBrothers++;
                }
                else
                    goOn = false;
            }

            return nBrothers;
        }

        private int GetPreviousBrothers(int index, DTS.ContaSol.FrmCompanies.GridElementState state)
        {
            bool goOn = true;
            int nBrothers = 0;
            Row nextRow = null;
            int nextIndex = index;

            string imageState = "-";
            switch (state)
            {
                case DTS.ContaSol.FrmCompanies.GridElementState.selected:
                    imageState = "+";
                    break;
                case DTS.ContaSol.FrmCompanies.GridElementState.unselected:
                    imageState = "-";
                    break;
            }


            // Same walk as the other overload, but it counts only the siblings whose mark matches
            // state.
            while (goOn)
            {
                nextIndex--;
                if (nextIndex >= 0)
                {
                    nextRow = gridTree.Rows[nextIndex];

                    if (nextRow.Node.Level == 0)
                        goOn = false;
                    else
                        if (nextRow[5].ToString() == imageState)
                            nBrothers++;
                }
                else
                    goOn = false;
            }

            //Buscamos los hermanos por debajo del actual
            nextIndex = index;
            goOn = true;
            while (goOn)
            {
                nextIndex++;
                if (nextIndex < gridTree.Rows.Count)
                {
                    nextRow = gridTree.Rows[nextIndex];

                    if (nextRow.Node.Level == 0)
                        goOn = false;
                    else
                        if (nextRow[5].ToString() == imageState)
                            nBrothers++;
                }
                else
                    goOn = false;
            }

            return nBrothers;
        }

        /// <summary>
        /// Ajusta el estado del padre del nodo dado por le índice, acorde con el estado de sus hijos
        /// </summary>
        /// <param name="index"></param>
        private void SetParentState(GridElementState state, int index)
        {
            // Both counts leave out the row at index, so equality means every sibling now has the
            // same state as that row. Example: a company with periods A, B and C; marking B gives
            // 2 siblings with 0 marked, so the company gets the partial image; marking A and then
            // C ends with 2 of 2 and the full select image.
            bool goOn = true;
            System.Drawing.Bitmap currentImage = null;
            string imageState = "-";
            int nBrosAnt = GetPreviousBrothers(index);
            int nTotalBros = GetPreviousBrothers(index, state);
            if (nTotalBros == nBrosAnt)
            {
                switch (state)
                {
                    case DTS.ContaSol.FrmCompanies.GridElementState.selected:
                        currentImage = LocalizedResources.SelectImage();
                        imageState = "+";
                        break;
                    case DTS.ContaSol.FrmCompanies.GridElementState.unselected:
                        currentImage = LocalizedResources.RefreshImage();
                        imageState = "-";
                        break;
                }
            }
            else
            {
                // A mix of marked and unmarked periods still leaves the company marked "+".
                // FillResultTables therefore sends the company whenever at least one of its
                // periods is marked.
                currentImage = LocalizedResources.DeselectImage();
                imageState = "+";
            }


            // Walks upward from index to the nearest company row and sets only that row. With
            // index on a company row, that row itself is set.
            while (goOn)
            {
                if (index >= 0)
                {
                    Row row = gridTree.Rows[index];

                    if (row.Node.Level == 0)
                    {
                        gridTree.SetCellImage(index, 1, currentImage);
                        row[5] = imageState;
                        goOn = false;
                    }

                    index--;
                }
                else
                    goOn = false;
            }
        }

        private void SelectBrothers(GridElementState state, int index)
        {
            bool goOn = true;
            System.Drawing.Bitmap currentImage = null;
            string imageState = "-";

            switch (state)
            {
                case DTS.ContaSol.FrmCompanies.GridElementState.selected:
                    currentImage = LocalizedResources.SelectImage();
                    imageState = "+";
                    break;
                case DTS.ContaSol.FrmCompanies.GridElementState.unselected:
                    currentImage = LocalizedResources.RefreshImage();
                    imageState = "-";
                    break;
            }
            // index must be the first period row of a company. Marking stops at the next company
            // row or at the end of the grid.
            while (goOn)
            {
                if (index < gridTree.Rows.Count)
                {
                    Row row = gridTree.Rows[index];
                    if (row.Node.Level == 1)
                    {
                        gridTree.SetCellImage(index, 1, currentImage);
                        row[5] = imageState;
                    }
                    else
                        goOn = false;

                    index++;
                }
                else
                    goOn = false;
            }

        }
        #endregion

        #endregion

        #region "Eventos de Formulario"

        private void FrmCompanies_Shown(object sender, EventArgs e)
        {
            LoadGrid();
            FillTree(m_companies, m_periods);
            // FillTree has already run. An empty company list sends the wizard back a step, with a
            // message that depends on single selection mode.
            if (m_companies.Rows.Count == 0)
            {
                string s = string.Empty;
                if (m_singleSelection)
                    s = Multilenguaje.Multilenguaje.GetString("T85");
                else
                    s = Multilenguaje.Multilenguaje.GetString("T86");

                MessageBox.Show(s, Multilenguaje.Multilenguaje.GetString("T80"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                this.m_wizardAction = ContaSOL.WizardAction.PreviousStep;
                this.Close();
            }
        }

        /// <summary>
        /// Captura los eventos de selección de nodos del grid.
        /// Selecciona/Deselecciona el elemento pinchado y sus hijos y/o padres y actualiza sus
        /// imágenes de selección/deselección
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmCompanies_DoubleClick(object sender, EventArgs e)
        {
            int index = gridTree.RowSel;

            // RowSel is -1 when no row is selected.
            if (index == -1)
                return;

            // Si la selección es única,
            // limpiamos toda la selección previa.
            if (m_singleSelection)
            {
                // In single selection mode every row is cleared before the click is handled. At
                // most one period stays marked, and double-clicking a company only clears the
                // selection.
                foreach (Row row in this.gridTree.Rows)
                {
                    gridTree.SetCellImage(row.Index, 1, LocalizedResources.RefreshImage());
                    row[5] = "-";
                }
            }

            Row selectedRow = gridTree.Rows[index];

            int iLevel = selectedRow.Node.Level;
            if (m_singleSelection && iLevel == 0)
                return;

            if ((selectedRow[5] as string) == "-")
            {
                DataRow r = GetDataFromRow(selectedRow);
                // GetDataFromRow returns the company's DataRow even when a period was clicked, so
                // the name check is always on the company.
                if (ValidateRow(r) == false)
                {
                    // An empty company name blocks the mark, and all periods of that company are
                    // reset to unmarked.
                    SetParentState(GridElementState.unselected, gridTree.RowSel);
                    SelectBrothers(GridElementState.unselected, GetParentIndex(gridTree.RowSel) + 1);
                    return;
                }

                gridTree.SetCellImage(index, 1, LocalizedResources.SelectImage());
                selectedRow[5] = "+";

                if (iLevel == 0)
                    SelectBrothers(GridElementState.selected, selectedRow.Index + 1);
                else
                {
                    SetParentState(GridElementState.selected, selectedRow.Index);
                }
            }
            else
            {
                gridTree.SetCellImage(index, 1, LocalizedResources.RefreshImage());
                selectedRow[5] = "-";

                if (iLevel == 0)
                    SelectBrothers(GridElementState.unselected, selectedRow.Index + 1);
                else
                    //Ponemos el estilo del padre acorde a la selección de los hijos
                    SetParentState(GridElementState.unselected, selectedRow.Index);
            }
        }
        /// <summary>
        /// Botón de OK.
        /// Este botón procesa la selección exportar que el usuario ha realizado en el asistente, sea esta del término que sea.
        /// Pasa al siguiente paso del asistente si está todo orreglado, presenta un error si la selección es nula y continúa en el mismo paso si ser n ecesario
        /// cualquier otra cosa.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            // The first argument receives the periods and the second the companies. Both
            // DataTables created above are replaced by clones inside FillResultTables.
            bool r = FillResultTables(ref dt2, ref dt);
            if (r)
            {
                // as gives null if the clone is not of the typed class, and the getters would then
                // return null.
                this.m_sel_Companies = dt as CompanyDataTable;
                this.m_sel_Periods = dt2 as PeriodDataTable;
                this.m_wizardAction = ContaSOL.WizardAction.NextStep;
                this.Close();
            }
        }
        /// <summary>
        /// Botón de retroceso
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, EventArgs e)
        {
            this.m_wizardAction = ContaSOL.WizardAction.PreviousStep;
            this.Close();
        }
        /// <summary>
        /// Botón de cancelar, aborta todo el proceso e ignora lo que haya en los demás campos.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.m_wizardAction = ContaSOL.WizardAction.Cancel;
            this.Close();
        }

        /// <summary>
        /// Botón de ayuda.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            NavegadocProfile profile = new NavegadocProfile();
            Uri helpFile = profile.GetHelp(NavegadocProfile.HelpIndex.Cs_ImportarEmpresas);
            // The help address is opened with the system's default handler. When no help is
            // configured, an information message is shown instead.
            if (helpFile != null)
            {
                System.Diagnostics.Process.Start(helpFile.ToString());
            }
            else
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("T383"), Multilenguaje.Multilenguaje.GetString("T382"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #endregion

	}
}
