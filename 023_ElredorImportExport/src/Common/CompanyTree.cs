/*
 * Shows companies and their periods as a two-level tree in a C1FlexGrid, lets the user mark them
 * by double-clicking, and hands back only the marked rows. SetData stores the source tables and
 * column indexes, builds the grid styles and columns, then fills the grid so that each company row
 * (level 0) is followed directly by its period rows (level 1). Every navigation helper walks row
 * indexes up and down and relies on that order. A hidden selection column holds "0" or "1" per
 * row, and column 1 shows a matching image. Selecting a company cascades to its periods, while
 * changing a period recomputes its company as fully or partly selected; GetData then filters
 * copies of the tables by that column into the caller's tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Elredor.Import_Export.Properties;
using System.Drawing;

namespace Elredor.Import_Export.Common
{
    /// <summary>
    /// SetData must run before any other public method, because the column indexes, tables and grid
    /// styles that the other methods use are only set there.
    /// </summary>
    public class CompanyTree : UserControl
    {
        /// <summary>
        /// Designer container, released in Dispose only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private C1FlexGrid gridSeleccionEmpresa;
        /// <summary>
        /// Two states that the helpers turn into both a row image and the "0"/"1" digit written to
        /// the selection column.
        /// </summary>
        public enum GridElementState { selected, unselected }
        /// <summary>
        /// Held by reference from SetData; PopulateTree sets the Sort of its DefaultView, and that
        /// sort stays on the caller's table.
        /// </summary>
        private DataTable companies { get; set; }

        /// <summary>
        /// Periods keyed by Company_Id and Anyo; PopulateTree leaves the DefaultView filtered on
        /// the last company it processed.
        /// </summary>
        private DataTable periods { get; set; }
        /// <summary>
        /// Hidden column holding "0" for unselected rows and "1" for selected or partly selected
        /// ones; GetData reads it to decide which rows survive.
        /// </summary>
        private int ColSeleccionIndex { get; set; }
        /// <summary>
        /// Shows Nombre on company rows and CompanyPath on period rows.
        /// </summary>
        private int ColNombreCompanyIndex { get; set; }
        /// <summary>
        /// Shows the NIF, with a leading space, on company rows and Anyo on period rows.
        /// </summary>
        private int ColNIFIndex { get; set; }
        private int TotalCols { get; set; }     //Se usa TotalCols para el número de columnas.

        public CompanyTree()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; FormatGrid later overrides the selection mode, column count and fixed
        /// rows set here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyTree));
            this.gridSeleccionEmpresa = new C1FlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.gridSeleccionEmpresa)).BeginInit();
            this.SuspendLayout();
            // 
            // gridSeleccionEmpresa
            // 
            this.gridSeleccionEmpresa.BackColor = Color.FromArgb(239, 243, 255);
            this.gridSeleccionEmpresa.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.gridSeleccionEmpresa.ColumnInfo = "2,0,0,0,0,80,Columns:";
            this.gridSeleccionEmpresa.ExtendLastCol = true;
            this.gridSeleccionEmpresa.FocusRect = FocusRectEnum.None;
            this.gridSeleccionEmpresa.Location = new Point(3, 3);
            this.gridSeleccionEmpresa.Name = "gridSeleccionEmpresa";
            this.gridSeleccionEmpresa.Rows.Count = 0;
            this.gridSeleccionEmpresa.Rows.DefaultSize = 16;
            this.gridSeleccionEmpresa.Rows.Fixed = 0;
            this.gridSeleccionEmpresa.Rows.MinSize = 32;
            this.gridSeleccionEmpresa.SelectionMode = SelectionModeEnum.ListBox;
            this.gridSeleccionEmpresa.ShowCellLabels = true;
            this.gridSeleccionEmpresa.Size = new Size(701, 324);
            this.gridSeleccionEmpresa.StyleInfo = resources.GetString("gridSeleccionEmpresa.StyleInfo");
            this.gridSeleccionEmpresa.TabIndex = 273;
            this.gridSeleccionEmpresa.VisualStyle = VisualStyle.System;
            // 
            // CompanyTree
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gridSeleccionEmpresa);
            this.Name = "CompanyTree";
            this.Size = new Size(711, 332);
            ((System.ComponentModel.ISupportInitialize)(this.gridSeleccionEmpresa)).EndInit();
            this.ResumeLayout(false);
        }

        public void SetData(DataTable companyTable, DataTable periodTable, int colSeleccionIndex, int colNombreCompanyIndex, int colNIFIndex, int totalCols)
        {
            this.companies = companyTable;
            this.periods = periodTable;
            this.ColSeleccionIndex = colSeleccionIndex;
            this.ColNombreCompanyIndex = colNombreCompanyIndex;
            this.ColNIFIndex = colNIFIndex;
            this.TotalCols = totalCols;

            // FormatGrid must come first, since it creates the "Data" and "SourceNode" styles and
            // the column count that the row builders in PopulateTree rely on; the double-click
            // handler attached afterwards drives all selection changes.
            FormatGrid();
            PopulateTree();

            gridSeleccionEmpresa.DoubleClick += new EventHandler(gridSeleccionEmpresa_DoubleClick);
        }

        public void GetData(DataTable companyTable, DataTable periodTable)
        {
            int companyId = 0;
            // Rows are removed only from these copies, so the control's own tables still hold
            // every row if the tree is filled again.
            DataTable aux = companies.Copy();
            DataTable aux2 = periods.Copy();

            foreach (Row row in gridSeleccionEmpresa.Rows)
            {
                // UserData is the company or period DataRow attached by the Tree_Add methods; rows
                // whose DataRow is Detached, i.e. removed from its table, are skipped.
                DataRow dataRowRow = (DataRow)row.UserData;
                if (dataRowRow.RowState == System.Data.DataRowState.Detached)
                {
                    continue;
                }
                companyId = Convert.ToInt32(dataRowRow["Company_Id"]);

                // Only unselected rows are acted on, so a "1" row, including a partly selected
                // company, stays in the result.
                if (row[ColSeleccionIndex].ToString() == "0")
                {
                    if (dataRowRow.RowState != System.Data.DataRowState.Detached)
                    {
                        // Si el row no está deleted
                        if (row.Node.Level == 0)
                        {
                            // aux3[0] is taken without a length check, so every unselected company
                            // row must still match exactly one surviving row in aux.
                            DataRow[] aux3 = aux.Select("Company_Id = " + companyId.ToString());
                            aux.Rows.Remove(aux3[0]);
                        }
                        else
                        {
                            int anyo = 0;
                            DataRow[] aux3 = null;
                            // An empty Anyo (DBNull also gives an empty string here) cannot be
                            // converted, so the else branch matches it as a string instead.
                            if (!String.IsNullOrEmpty(dataRowRow["Anyo"].ToString()))
                            {
                                anyo = Convert.ToInt32(dataRowRow["Anyo"]);
                                aux3 = aux2.Select("Company_Id = " + companyId.ToString() + " AND Anyo = " + anyo.ToString());
                            }
                            else
                            {
                                // Se utiliza cuando se envía el periodo "" y no "null". Si se le pone 0 o null, no tendrá efecto.
                                aux3 = aux2.Select("Company_Id = " + companyId.ToString() + " AND Anyo = ''");
                            }
                            // Si el row ha sido borrado, no puede hacerse el Remove.
                            if (aux3.Length > 0)
                            {
                                // Only the first match is removed, so duplicate Company_Id/Anyo
                                // pairs lose one row per unselected grid row.
                                aux2.Rows.Remove(aux3[0]);
                            }
                        }
                    }
                }
            }

            // Clear followed by Merge refills the caller's table objects in place instead of
            // replacing them.
            companyTable.Clear();
            companyTable.Merge(aux.Copy());
            periodTable.Clear();
            periodTable.Merge(aux2.Copy());
        }

        /// <summary>
        /// level is used as a row index: the row is appended, marked "0", moved to that index, then
        /// made a level-1 period node. The index must fall inside the intended company's block, or
        /// the sibling scans will attach the period to a different company.
        /// </summary>
        public void AddNewPeriod(DataRow period, int level)
        {
            Row newRow = gridSeleccionEmpresa.Rows.Add();
            newRow[ColSeleccionIndex] = "0";
            newRow.Move(level);
            
            Tree_AddPeriod(period, newRow);
        }

        /// <summary>
        /// Se usa para volver a escribir el dato de una columna del nodo al que pertenecía el periodo borrado. 
        /// </summary>
        public void RefreshCompanyNode(int nodeLevel, string data, int colIndex)
        {
            // nodeLevel is a row index, not a tree depth; data is written unchanged into that
            // cell.
            gridSeleccionEmpresa.Rows[nodeLevel][colIndex] = data;
        }

        #region Private

        private void PopulateTree()
        {
            string company_Id = "";

            if (gridSeleccionEmpresa.Rows.Count > 0)
            {
                // Clears earlier rows so that a second SetData call does not duplicate the tree.
                gridSeleccionEmpresa.Rows.RemoveRange(0, gridSeleccionEmpresa.Rows.Count);
            }

            var CompaniesView = companies.DefaultView;
            // Companies are added in Nombre order, and each one's periods follow it immediately in
            // Anyo order.
            CompaniesView.Sort = "Nombre";

            foreach (DataRowView aux in CompaniesView)
            {
                DataRow row = aux.Row;

                company_Id = row["Company_Id"].ToString().Trim();
                var PeriodsView = periods.DefaultView;
                PeriodsView.Sort = "Anyo";
                // The view is refiltered for each company and fully enumerated before the next
                // filter is set.
                PeriodsView.RowFilter = string.Format("Company_Id = '{0}'", company_Id);
                Tree_AddCompany(row);
                foreach (DataRowView aux2 in PeriodsView)
                {
                    Tree_AddPeriod(aux2.Row);
                }
            }

            // Every row starts unselected; an empty cell would read as selected in the
            // double-click handler, which only tests for "0".
            foreach (Row row in gridSeleccionEmpresa.Rows)
            {
                row[ColSeleccionIndex] = "0";
            }
        }

        /// <summary>
        /// The DataRow kept in UserData is what GetData and GetFatherRow read Company_Id and NIF
        /// from.
        /// </summary>
        private void Tree_AddCompany(DataRow company)
        {
            Row row = gridSeleccionEmpresa.Rows.Add();

            row[ColNombreCompanyIndex] = company["Nombre"].ToString().Trim();
            row[ColNIFIndex] = " " + company["NIF"].ToString().Trim();

            row.Style = gridSeleccionEmpresa.Styles["SourceNode"];

            row.UserData = company;

            row.IsNode = true;
            row.Node.Level = 0;
            row.Node.Expanded = false;

            // Column 1 holds the state image; a new company starts with the inactive image.
            gridSeleccionEmpresa.SetCellImage(row.Index, 1, Resources.EstadoActivo_inactivo_16);
        }

        private void Tree_AddPeriod(DataRow period)
        {
            Row row = gridSeleccionEmpresa.Rows.Add();
            // The new row is appended at the end, which is only correct while PopulateTree is
            // adding periods directly after their company.
            Tree_AddPeriod(period, row);
        }

        /// <summary>
        /// Sets the selection column nowhere, so callers must write "0" themselves, as PopulateTree
        /// and AddNewPeriod do.
        /// </summary>
        private void Tree_AddPeriod(DataRow period, Row currentGridRow)
        {
            currentGridRow.UserData = period;
            currentGridRow[ColNombreCompanyIndex] = period["CompanyPath"].ToString().Trim();
            currentGridRow[ColNIFIndex] = period["Anyo"].ToString().Trim();
            currentGridRow.Style = gridSeleccionEmpresa.Styles["Data"];
            currentGridRow.IsNode = true;
            currentGridRow.Node.Level = 1;
            currentGridRow.Node.Expanded = false;

            gridSeleccionEmpresa.SetCellImage(currentGridRow.Index, 1, Resources.EstadoActivo_inactivo_16);
        }

        private void FormatGrid()
        {
            gridSeleccionEmpresa.SelectionMode = SelectionModeEnum.Row;
            gridSeleccionEmpresa.Rows.Count = 0;
            // TotalCols must be at least 3 and greater than ColSeleccionIndex, since columns 0, 1,
            // 2 and the selection column are all accessed by index.
            gridSeleccionEmpresa.Cols.Count = TotalCols;
            gridSeleccionEmpresa.Cols.Fixed = 0;
            gridSeleccionEmpresa.Rows.Fixed = 0;
            gridSeleccionEmpresa.ExtendLastCol = true;

            //Se define el estilo normal
            // centrado justificado izquierdo

            CellStyle s = gridSeleccionEmpresa.Styles.Normal;
            s.TextAlign = TextAlignEnum.LeftCenter;
            // word wrap
            s.WordWrap = false;

            //Se define el estilo de celdas de datos
            s = gridSeleccionEmpresa.Styles.Add("Data");

            //Se define el estilo de nodo fuente de la celda principal del árbol
            s = gridSeleccionEmpresa.Styles.Add("SourceNode");
            s.Font = new Font(gridSeleccionEmpresa.Font, FontStyle.Bold);

            //Nos aseguramos de que la columna que mostrará el árbol de nodos
            //es la columna 2
            gridSeleccionEmpresa.Tree.Column = 2;
            // Shows expand symbols and connecting lines in the tree column.
            gridSeleccionEmpresa.Tree.Style = TreeStyleFlags.Symbols | TreeStyleFlags.Lines;

            // Lets adjacent equal cells merge on node rows only.
            gridSeleccionEmpresa.AllowMerging = AllowMergingEnum.Nodes;

            Column c = gridSeleccionEmpresa.Cols[0];
            c.Width = 25;

            c = gridSeleccionEmpresa.Cols[1];
            c.Width = 25;

            c = gridSeleccionEmpresa.Cols[2];
            c.Width = 450;

            c = gridSeleccionEmpresa.Cols[ColSeleccionIndex];
            // The selection digit stays in the grid but is never shown; the user only sees the
            // image in column 1.
            c.Visible = false;
            GridStyle.SetGridStyle(gridSeleccionEmpresa);
            foreach (Row row in gridSeleccionEmpresa.Rows)
            {
                row[ColSeleccionIndex] = "0";
            }
        }        

        #endregion

        private void gridSeleccionEmpresa_DoubleClick(object sender, EventArgs e)
        {
            // RowSel is the selected row's index, or -1 when nothing is selected.
            int innerLevel = gridSeleccionEmpresa.RowSel;
            if (innerLevel != -1)
            {
                Row currentRow = gridSeleccionEmpresa.Rows[innerLevel];
                int currentLevel = currentRow.Node.Level;
                // A "0" row is being selected; anything else, including "1" on a partly selected
                // company, is treated as a deselect.
                if (((string)(currentRow[ColSeleccionIndex])) == "0")
                {
                    //Selección de nodo y descendientes
                    DataRow company = GetFatherRow(currentRow);
                    // The owning company's NIF is checked for both company and period rows; on
                    // failure a warning is shown and the whole company block is reset to
                    // unselected.
                    if (!IsCompanyNIFOk(company))
                    {
                        SetFatherState(GridElementState.unselected, gridSeleccionEmpresa.RowSel);
                        // GetFatherLevel walks up to the company row, so the reset starts at its
                        // first period.
                        SetDescendantsState(GridElementState.unselected, GetFatherLevel(gridSeleccionEmpresa.RowSel) + 1);
                        return;
                    }

                    gridSeleccionEmpresa.SetCellImage(innerLevel, 1, Resources.Semaforo_Verde_16);
                    currentRow[ColSeleccionIndex] = "1";
                    if (currentLevel == 0)
                    {
                        // The company row is already set to "1", so only its periods need
                        // updating.
                        SetDescendantsState(GridElementState.selected, currentRow.Index + 1);
                    }
                    else
                    {
                        // Recomputes the company from the siblings of the period that just
                        // changed.
                        SetFatherState(GridElementState.selected, currentRow.Index);
                    }
                }
                else
                {
                    //Desselección de nodo y descendientes
                    gridSeleccionEmpresa.SetCellImage(innerLevel, 1, Resources.EstadoActivo_inactivo_16);
                    currentRow[ColSeleccionIndex] = "0";
                    if (currentLevel == 0)
                    {
                        SetDescendantsState(GridElementState.unselected, currentRow.Index + 1);
                    }
                    else
                    {
                        SetFatherState(GridElementState.unselected, currentRow.Index);
                    }
                }
            }
        }

        /// <summary>
        /// fatherLevel is the first row index to examine, normally one past a company. It walks
        /// down consecutive level-1 rows and stops at the next company or the grid end. Example:
        /// company at 4, periods at 5 and 6, next company at 7; a call with 5 updates rows 5 and 6
        /// and stops at 7.
        /// </summary>
        private void SetDescendantsState(GridElementState state, int fatherLevel)
        {
            bool bucle = true;
            System.Drawing.Bitmap img = null;
            string digit = "0";
            switch (state)
            {
                case GridElementState.selected:
                    img = Resources.Semaforo_Verde_16;
                    digit = "1";
                    break;
                case GridElementState.unselected:
                    img = Resources.EstadoActivo_inactivo_16;
                    digit = "0";
                    break;
            }
            while (bucle)
            {
                if (fatherLevel < gridSeleccionEmpresa.Rows.Count)
                {
                    Row auxrow = gridSeleccionEmpresa.Rows[fatherLevel];
                    if (auxrow.Node.Level == 1)
                    {
                        gridSeleccionEmpresa.SetCellImage(fatherLevel, 1, img);
                        auxrow[ColSeleccionIndex] = digit;
                    }
                    else
                    {
                        bucle = false;
                    }
                    fatherLevel++;
                }
                else
                {
                    bucle = false;
                }
            }
        }

        /// <summary>
        /// innerLevel is the period row that has just changed, and it is already in the new state.
        /// Its siblings, which exclude itself, then decide the company's state. Example: three
        /// periods and one is selected, so totalBrothers is 2 and selected siblings are 0, giving
        /// the company a yellow image and "1". Deselecting it gives 2 of 2 unselected, so the
        /// company goes back to inactive and "0".
        /// </summary>
        private void SetFatherState(GridElementState state, int innerLevel)
        {
            bool bucle = true;
            System.Drawing.Bitmap img = null;
            string digit = "0";
            //Se mira si todos los hermanos están con el estado parámetro            
            int totalBrothers = GetBrothers(innerLevel);
            int inStateBrothers = GetBrothers(innerLevel, state);
            if (totalBrothers == inStateBrothers)
            {
                switch (state)
                {
                    case GridElementState.selected:
                        img = Resources.Semaforo_Verde_16;
                        digit = "1";
                        break;
                    case GridElementState.unselected:
                        img = Resources.EstadoActivo_inactivo_16;
                        digit = "0";
                        break;
                }

            }
            else
            {
                img = Resources.Semaforo_Amarillo_16;
                digit = "1";
            }

            // Walks up to the nearest level-0 row, which must exist above, or the index goes
            // negative.
            while (bucle)
            {
                Row auxrow = gridSeleccionEmpresa.Rows[innerLevel];
                if (auxrow.Node.Level == 0)
                {
                    gridSeleccionEmpresa.SetCellImage(innerLevel, 1, img);
                    auxrow[ColSeleccionIndex] = digit;
                    bucle = false;
                }
                innerLevel--;
            }
        }

        /// <summary>
        /// Counts the level-1 rows around rootBrother in the same company block, excluding
        /// rootBrother itself. Example: company at 0 and periods at 1, 2, 3; GetBrothers(2) counts
        /// row 1 backwards and row 3 forwards, giving 2. On a company row the backward pass stops
        /// at once and the forward pass counts its periods.
        /// </summary>
        private int GetBrothers(int rootBrother)
        {
            bool bucle = true;
            int totalRowBrothers = 0; ;
            Row currentRow = null;
            Row brother = null;
            int rootRow = rootBrother;
            currentRow = gridSeleccionEmpresa.Rows[rootRow];
            while (bucle)
            {
                if (rootRow > 0)
                {
                    brother = gridSeleccionEmpresa.Rows[rootRow - 1];
                    if (brother.Node.Level == 0)
                    {
                        bucle = false;
                    }
                    else if (currentRow.Node.Level == 0)
                    {
                        bucle = false;
                    }
                    else
                    {
                        totalRowBrothers++;
                    }
                    rootRow--;
                }
                else
                {
                    bucle = false;
                }
            }

            rootRow = rootBrother;
            bucle = true;
            while (bucle)
            {
                if (rootRow + 1 < gridSeleccionEmpresa.Rows.Count)
                {
                    brother = gridSeleccionEmpresa.Rows[rootRow + 1];
                    if (brother.Node.Level == 0)
                    {
                        bucle = false;
                    }
                    else
                    {
                        totalRowBrothers++;
                    }
                    rootRow++;
                }
                else
                {
                    bucle = false;
                }
            }
            return totalRowBrothers;
        }

        /// <summary>
        /// Same walk as GetBrothers(int), but it counts only siblings whose selection cell equals
        /// the digit for state.
        /// </summary>
        private int GetBrothers(int rootBrother, GridElementState state)
        {
            bool bucle = true;
            int totalRowBrothers = 0;
            Row currentRow = null;
            Row brother = null;
            int rootRow = rootBrother;
            string digit = "0";
            switch (state)
            {
                case GridElementState.selected:
                    digit = "1";
                    break;
                case GridElementState.unselected:
                    digit = "0";
                    break;
            }
            currentRow = gridSeleccionEmpresa.Rows[rootRow];
            while (bucle)
            {
                if (rootRow > 0)
                {
                    brother = gridSeleccionEmpresa.Rows[rootRow - 1];
                    if (brother.Node.Level == 0)
                    {
                        bucle = false;
                    }
                    else if (currentRow.Node.Level == 0)
                    {
                        bucle = false;
                    }
                    else if (((string)(brother[ColSeleccionIndex])).ToString() == digit)
                    {
                        totalRowBrothers++;
                    }
                    rootRow--;
                }
                else
                {
                    bucle = false;
                }
            }

            rootRow = rootBrother;
            bucle = true;
            while (bucle)
            {
                if (rootRow + 1 < gridSeleccionEmpresa.Rows.Count)
                {
                    brother = gridSeleccionEmpresa.Rows[rootRow + 1];
                    if (brother.Node.Level == 0)
                    {
                        bucle = false;
                    }
                    else if (((string)(brother[ColSeleccionIndex])).ToString() == digit)
                    {
                        totalRowBrothers++;
                    }
                    rootRow++;
                }
                else
                {
                    bucle = false;
                }
            }
            return totalRowBrothers;
        }

        /// <summary>
        /// Recurses up one row index at a time until it reaches a level-0 row, then returns that
        /// company's DataRow.
        /// </summary>
        private DataRow GetFatherRow(Row fila)
        {
            DataRow retlinea;
            if (fila.Node.Level == 0)
            {
                retlinea = (DataRow)fila.UserData;
                return retlinea;
            }
            else
            {
                int fatherLevel = fila.Index;
                return GetFatherRow(gridSeleccionEmpresa.Rows[fatherLevel - 1]);
            }
        }

        /// <summary>
        /// Same upward walk as GetFatherRow, but it returns the company's row index.
        /// </summary>
        private int GetFatherLevel(int level)
        {
            Row fila = gridSeleccionEmpresa.Rows[level];
            if (fila.Node.Level == 0)
            {
                return level;
            }
            else
            {
                int fatherLevel = level - 1;
                return GetFatherLevel(fatherLevel);
            }
        }

        static private bool IsCompanyNIFOk(DataRow companyRow)
        {
            //Si la empresa no tiene NIF no se peude seleccionar. Normalmente, son las "NO ACTIVAS".
            string NIF = companyRow["NIF"].ToString().Trim();
            return IsCompanyNIFOk(NIF);
        }

        static private bool IsCompanyNIFOk(string NIF)
        {
            //Si la empresa no tiene NIF no se peude seleccionar. Normalmente, son las "NO ACTIVAS".
            if (String.IsNullOrEmpty(NIF))
            {
                // Both texts go through Multilenguaje.GetString before display; the method then
                // returns false so the caller resets the block.
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("Esta empresa no puede ser seleccionada al no tener NIF.\nModifique este dato en su programa contable."),
                    Multilenguaje.Multilenguaje.GetString("Atención"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
    }
}
