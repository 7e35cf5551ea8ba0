/*
 * Shows the outcome of an accounting export in two read-only grids: new accounts filtered by
 * record state, and journal lines. ShowResults binds both grids to the passed MAESTROCONTABLE
 * data, hooks owner-draw handlers and then formats the columns. Formatting hides every bound
 * column and re-shows only the named ones in a fixed order, adding unbound DEBE, HABER and
 * EXPORTRESULT columns to the lines grid. The owner-draw handlers fill those unbound cells at
 * paint time, reading the row data and the ASIENTO table, and draw status icons from the control's
 * resources, so ShowResults must run before the grids paint.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Multilenguaje;
using Elredor.Import_Export.Data;

namespace Elredor.Import_Export.Common
{
    public partial class ExportResult : UserControl
    {
        /// <summary>
        /// Kept so the paint handlers can look up each line's ASIENTO row by entry number.
        /// </summary>
        private MAESTROCONTABLE export_data;
        /// <summary>
        /// Created in ShowResults; the paint handlers read the status icons from it, so it is null
        /// until then.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager control_resources;

        public ExportResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Muestra el resultado de la exportación
        /// </summary>
        public bool ShowResults(MAESTROCONTABLE export_data)
        {
            bool returned = true;
            this.export_data = export_data;
            control_resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportResult));

            DataView dataView = export_data.CUENTANUEVA.DefaultView;
            // Filters the table's shared DefaultView, so any other user of that view sees the same
            // filter. With column name IDESTADOREGISTRO the filter reads "IDESTADOREGISTRO = 1 OR
            // IDESTADOREGISTRO = 6 OR IDESTADOREGISTRO = 2".
            dataView.RowFilter = string.Format("{0} = {1} OR {0} = {2} OR {0} = {3}", export_data.CUENTANUEVA.IDESTADOREGISTROColumn.ColumnName, 1, 6, 2);
            MAESTROCONTABLE.APUNTEDataTable apuntes_resultado = export_data.APUNTE;

            gridCuentas.DataSource = dataView;
            gridCuentas.DrawMode = DrawModeEnum.OwnerDraw;
            // The handler is added on every call; the draw mode must be OwnerDraw for it to run at
            // all.
            gridCuentas.OwnerDrawCell += new OwnerDrawCellEventHandler(this.GridCuentas_OwnerDrawCell);
            // The label sits over the accounts grid and shows only when the filter leaves no rows.
            lblNoAccountToExport.Visible = dataView.Count == 0;

            gridApuntes.DataSource = apuntes_resultado;
            gridApuntes.DrawMode = DrawModeEnum.OwnerDraw;
            gridApuntes.OwnerDrawCell += new OwnerDrawCellEventHandler(this.GridApuntes_OwnerDrawCell);

            // Runs after binding, because the formatting looks columns up by the names the data
            // source created.
            FormatGrids();
            // Nothing changes this flag, so the method returns true whenever it finishes without
            // an exception.
            return returned;
        }

        #region --- Formatos datos

        private void FormatGrids()
        {
            FormatCuentasGrid();
            FormatApuntesGrid();
        }

        private void FormatGrid(C1.Win.C1FlexGrid.C1FlexGrid grid)
        {
            // A grid with no columns, such as one with no bound source, is left unstyled.
            if (grid.Cols.Count == 0) return;

            grid.Styles["Fixed"].BackColor = Color.FromArgb(255, 234, 241, 250);
            grid.Styles["Fixed"].ForeColor = SystemColors.ControlText;
            grid.Styles["Fixed"].Border.Style = BorderStyleEnum.Flat;
            grid.Styles["Fixed"].Border.Color = SystemColors.GradientInactiveCaption;
            // Builds the bold header font from the current Fixed style font, keeping its family
            // and size.
            grid.Styles["Fixed"].Font = new Font(grid.Styles["Fixed"].Font, FontStyle.Bold);
            grid.Styles["Fixed"].TextAlign = TextAlignEnum.CenterCenter;
        	
            grid.Rows.MinSize = 20;
            grid.ExtendLastCol = false;
            grid.FocusRect = FocusRectEnum.None;
            grid.ShowSort = false;
            grid.HighLight = HighLightEnum.WithFocus;
            grid.Styles["HighLight"].BackColor = Color.FromArgb(255, 255, 186, 16);

            grid.AllowSorting = AllowSortingEnum.SingleColumn;

            grid.Styles["SubTotal0"].BackColor = Color.FromArgb(255, 41, 65, 82);
            grid.Styles["SubTotal0"].Font = new Font(grid.Font, FontStyle.Bold);
            // Each caption is passed through the translation lookup before the column is hidden.
            foreach (Column col in grid.Cols)
            {
                col.Caption = Multilenguaje.Multilenguaje.GetString(col.Caption);
                col.TextAlign = TextAlignEnum.RightCenter;
                // Every column starts hidden; the per-grid methods re-show only the columns they
                // configure.
                col.Visible = false; //Para que solo se muestren los que se hayan marcado expresamente
            }
            grid.ExtendLastCol = false; //De lo contrario el resultado no cabe en el grid y no se muestra el contenido
        }

        private void FormatCuentasGrid()
        {
            if (gridCuentas.Cols.Count == 0) return;

            FormatGrid(gridCuentas);

            Column col = gridCuentas.Cols["IDESTADOREGISTRO"];
            if (col != null)
            {
                // This column shows a status icon rather than text, hence the one-letter caption
                // and 25-pixel width.
                col.Caption = "C";
                col.Width = 25;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
                // The Move calls place the shown columns at positions 1 to 4 in this order: state,
                // code, title, NIF.
                col.Move(1);
            }

            col = gridCuentas.Cols["CODIGO"];
            if (col != null)
            {
                col.Caption = "Cuenta";
                col.Width = 150;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Move(2);
            }
            
            col = gridCuentas.Cols["TITULO"];
            if (col != null)
            {
                col.Caption = "Título";
                col.Width = 300;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Move(3);
            }

            col = gridCuentas.Cols["NIF"];
            if (col != null)
            {
                col.Width = 150;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Move(4);
            }

            gridCuentas.ExtendLastCol = false;
        }

        private void FormatApuntesGrid()
        {
            if (gridApuntes.Cols.Count == 0) return;

            FormatGrid(gridApuntes);

            // EXPORTRESULT, DEBE and HABER are unbound; their cells get content only from the
            // owner-draw handler.
            Column col = gridApuntes.Cols.Add();
            col.Caption = Multilenguaje.Multilenguaje.GetString("EXPORTRESULT");
            col.Name = "EXPORTRESULT";
            if (col != null)
            {
                col.Width = 25;
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Format = "#,##0.00";
                col.Visible = true;
                // The Move calls place the shown columns at positions 1 to 9: result icon, entry
                // number, reference, date, account, concept, debit, credit, contra account.
                col.Move(1);
            }

            col = gridApuntes.Cols["NUMASIENTO"];
            if (col != null)
            {
                col.Width = 50;
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Visible = true;
                col.Move(2);
            }

            col = gridApuntes.Cols["NUMREF"];
            if (col != null)
            {
                col.Width = 45;
                col.Caption = "Ref.";
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Visible = true;
                col.Move(3);
            }

            col = gridApuntes.Cols["FECHA"];
            if (col != null)
            {
                col.Width = 65;
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Visible = true;
                col.Move(4);
            }

            col = gridApuntes.Cols["COD_SUBCTA"];
            if (col != null)
            {
                col.Caption = "Cuenta";
                col.Width = 80;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Move(5);
            }

            col = gridApuntes.Cols["CONCEPTO"];
            if (col != null)
            {
                col.Width = 165;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Visible = true;
                col.Move(6);
            }

            col = gridApuntes.Cols.Add();
            col.Caption = Multilenguaje.Multilenguaje.GetString("DEBE");
            col.Name = "DEBE";
            if (col != null)
            {
                col.Width = 70;
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Format = "#,##0.00";
                col.Visible = true;
                col.Move(7);
            }

            col = gridApuntes.Cols.Add();
            col.Caption = Multilenguaje.Multilenguaje.GetString("HABER");
            col.Name = "HABER";
            if (col != null)
            {
                col.Width = 70;
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Format = "#,##0.00";
                col.Visible = true;
                col.Move(8);
            }

            col = gridApuntes.Cols["COD_CONTRA"];
            if (col != null)
            {
                col.Width = 80;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Visible = true;
                col.Move(9);
            }

            gridApuntes.ExtendLastCol = false;
        }

        private void DrawAccountImporResultCell(OwnerDrawCellEventArgs e)
        {
            // The cell value is read as a string and parsed, so a value that is not a numeric
            // string makes int.Parse throw.
            int state = int.Parse(gridCuentas.Rows[e.Row]["IDESTADOREGISTRO"] as string);
            // State 6 shows the conflict icon; the other states the filter lets through, 1 and 2,
            // show the no-conflict icon.
            if (state == 6)
                e.Image = control_resources.GetObject("Conflicto_Si") as Image;
            else
                e.Image = control_resources.GetObject("Conflicto_No") as Image;
            // Text is cleared so only the icon is drawn.
            e.Text = string.Empty;
        }

        private void DrawEntryDebeHaberCell(OwnerDrawCellEventArgs e)
        {
            // DEBE_HABER chooses which column shows the amount. For "0", DEBE shows IMPORTE and
            // HABER is blank; for "1", HABER shows it and DEBE is blank; any other value shows
            // IMPORTE in both.
            string debe_haber = gridApuntes.Rows[e.Row]["DEBE_HABER"] as string;
            if (gridApuntes.Cols[e.Col].Name == "DEBE")
                e.Text = debe_haber == "1" ? "" : gridApuntes.Rows[e.Row]["IMPORTE"] as string;
            if (gridApuntes.Cols[e.Col].Name == "HABER")
                e.Text = debe_haber == "0" ? "" : gridApuntes.Rows[e.Row]["IMPORTE"] as string;
        }

        private void DrawEntryExportResultCell(OwnerDrawCellEventArgs e)
        {
            // Node rows hold no line of their own, so they get no icon or text.
            if (gridApuntes.Rows[e.Row].IsNode)
                e.Text = string.Empty;
            else
            {
                string numasiento = gridApuntes.Rows[e.Row]["NUMASIENTO"] as string;
                // Finds the entry by its number in the ASIENTO table, quoting the value as a
                // string in the Select filter.
                DataRow[] asiento = export_data.ASIENTO.Select(string.Format("NUMASIENTO='{0}'", numasiento));

                // Stays Unknown when no entry matches, which leads to the unknown-result icon.
                ImportExportEnums.ExportResult iresult = ImportExportEnums.ExportResult.Unknown;
                if(asiento.Length > 0)
                {
                    // Only the first matching entry is used; EXPORTSTATE must be a numeric string
                    // or int.Parse throws.
                    iresult = (ImportExportEnums.ExportResult)int.Parse(asiento[0]["EXPORTSTATE"] as string);
                }

                // Error shows the error icon, the value 0 shows the OK icon, and any other value,
                // Unknown included, shows the unknown icon.
                if (iresult == ImportExportEnums.ExportResult.Error)
                    e.Image = control_resources.GetObject("EXPORT_ERROR") as Image;
                else if (iresult == 0)
                    e.Image = control_resources.GetObject("EXPORT_OK") as Image;
                else
                    e.Image = control_resources.GetObject("DESCONOCIDO") as Image;
            }
        }


        #endregion --- Fin formatos

        #region --- Métodos intercambio datos

        /// <summary>
        /// Tareas a ejecutar al pintar la grid de asientos
        /// </summary>
        private void GridApuntes_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            // Row 0 is the header row, so only data rows are custom drawn.
            if (e.Row > 0)
            {
                // The two draw helpers are checked by column name, so a cell falls to at most one
                // of them.
                if (gridApuntes.Cols[e.Col].Name == "DEBE" || gridApuntes.Cols[e.Col].Name == "HABER")
                    DrawEntryDebeHaberCell(e);
                if (gridApuntes.Cols[e.Col].Name == "EXPORTRESULT")
                    DrawEntryExportResultCell(e);
            }
        }


        /// <summary>
        /// Tareas a ejecutar al pintar la grid de cuentas nuevas
        /// </summary>
        private void GridCuentas_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            // Only the state column is drawn specially, and never in the header row.
            if (gridCuentas.Cols[e.Col].Name == "IDESTADOREGISTRO" && e.Row > 0)
            {
                DrawAccountImporResultCell(e);
            }
        }

        #endregion

    }
}
