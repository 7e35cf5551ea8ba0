/*
 * A Windows Forms user control that previews what is about to be exported: new accounts in one
 * grid and entries in the other. ShowData binds both grids to tables of a MAESTROCONTABLE and
 * attaches owner-draw handlers. Column formatting runs only after binding, because it finds
 * columns by name and skips a grid that has no columns. At paint time the accounts grid shows a
 * resource icon per conflict code, and the entries grid fills two unbound columns from IMPORTE
 * according to DEBE_HABER.
 */
using System.ComponentModel;
using Elredor.Import_Export.Data;
using C1.Win.C1FlexGrid;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace Elredor.Import_Export.Common
{
    /// <summary>
    /// User show export data selected
    /// </summary>
    public class ExportAccountVerification : UserControl
    {
        /// <summary>
        /// Set in ShowData before the account draw handler that reads it is attached, so the
        /// conflict icons always have a resource source when cells paint.
        /// </summary>
        private ComponentResourceManager control_resources;
        private IContainer components;
        private Panel panel2;
        private Label label8;
        private Label label7;
        private C1FlexGrid gridApuntes;
        private C1FlexGrid gridCuentas;
        private Label label6;
        private Label lblNoAccountToExport;
        public ExportAccountVerification()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Show export data
        /// </summary>
        public bool ShowData(MAESTROCONTABLE export_data)
        {
            // res is never changed, so ShowData returns true on every path that does not throw.
            bool res = true;
            control_resources = new ComponentResourceManager(typeof(ExportAccountVerification));
            DataView dvCuentas = new DataView(export_data.CUENTANUEVA);
            // Builds a filter on the state column; for a column named IDESTADOREGISTRO it reads
            // "IDESTADOREGISTRO = 2 OR IDESTADOREGISTRO = 5 OR IDESTADOREGISTRO= 1", so rows with
            // any other state are left out of the preview.
            dvCuentas.RowFilter = string.Format("{0} = {1} OR {0} = {2} OR {0}= {3} ", export_data.CUENTANUEVA.IDESTADOREGISTROColumn.ColumnName, 2, 5, 1);

            Data.MAESTROCONTABLE.APUNTEDataTable apuntes = export_data.APUNTE;
            gridCuentas.DataSource = dvCuentas;

            // The label sits inside the accounts grid's area, so it is raised above the grid and
            // shown only when the filter leaves zero rows.
            lblNoAccountToExport.BringToFront();
            lblNoAccountToExport.Visible = dvCuentas.Count == 0;

            // OwnerDraw mode is what makes the grid raise OwnerDrawCell; without it the conflict
            // icons would not be drawn.
            gridCuentas.DrawMode = DrawModeEnum.OwnerDraw;
            gridCuentas.OwnerDrawCell += new OwnerDrawCellEventHandler(GridCuentas_OwnerDrawCell);

            gridApuntes.DataSource = apuntes;

            gridApuntes.DrawMode = DrawModeEnum.OwnerDraw;
            gridApuntes.OwnerDrawCell += new OwnerDrawCellEventHandler(GridApuntes_OwnerDrawCell);

            // Must follow both DataSource assignments, since the named columns only exist once the
            // grids are bound.
            FormatGrids();

            return res;
        }

        /// <summary>
        /// Format grids
        /// </summary>
        private void FormatGrids()
        {
            FormatCuentasGrid();
            FormatApuntesGrid();
        }

        /// <summary>
        /// Generic format of grids
        /// </summary>
        private void FormatGrid(C1FlexGrid grid)
        {
            // An unbound or empty grid has nothing to style, so all styling is skipped.
            if (grid.Cols.Count == 0)
            {
                return;
            }

            // The Fixed style paints the header row and header column.
            grid.Styles["Fixed"].BackColor = Color.FromArgb(255, 234, 241, 250);
            grid.Styles["Fixed"].ForeColor = SystemColors.ControlText;
            grid.Styles["Fixed"].Border.Style = BorderStyleEnum.Flat;
            grid.Styles["Fixed"].Border.Color = SystemColors.GradientInactiveCaption;
            grid.Styles["Fixed"].Font = new Font(grid.Styles["Fixed"].Font, FontStyle.Bold);
            grid.Styles["Fixed"].TextAlign = TextAlignEnum.CenterCenter;

            grid.Rows.MinSize = 20;
            grid.ExtendLastCol = false;
            grid.FocusRect = FocusRectEnum.None;
            grid.ShowSort = false;
            grid.HighLight = HighLightEnum.Always;
            grid.Styles["HighLight"].BackColor = Color.FromArgb(255, 255, 186, 16);
            grid.AllowSorting = AllowSortingEnum.SingleColumn;

            grid.Styles["SubTotal0"].BackColor = Color.FromArgb(255, 41, 65, 82);
            grid.Styles["SubTotal0"].Font = new Font(grid.Font, FontStyle.Bold);

            // Every bound column gets a translated caption, right alignment and is hidden; the
            // per-grid methods then show only the columns they name, overriding caption and
            // alignment where they set them.
            foreach (Column column in (System.Collections.IEnumerable)grid.Cols)
            {
                column.Caption = Multilenguaje.Multilenguaje.GetString(column.Caption);
                column.TextAlign = TextAlignEnum.RightCenter;
                column.Visible = false;
            }

            grid.ExtendLastCol = false;

        }

        /// <summary>
        /// Format account grid
        /// </summary>
        private void FormatCuentasGrid()
        {
            if (gridCuentas.Cols.Count == 0)
            {
                return;
            }

            FormatGrid(gridCuentas);


            // Moves run in order 1, 2, 3, 4 so each column lands in its final slot after column 0,
            // the fixed column; a missing column is skipped and the later ones still move to their
            // fixed indexes.
            Column col = gridCuentas.Cols["CONFLICT"];
            if (col != null)
            {
                col.Caption = "C";
                col.Width = 25;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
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

            // NIF keeps the translated caption from FormatGrid.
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

        /// <summary>
        /// Format Entries grid
        /// </summary>
        private void FormatApuntesGrid()
        {
            if (gridApuntes.Cols.Count == 0)
            {
                return;
            }

            FormatGrid(gridApuntes);

            // Entry columns are placed at slots 1 to 8 in the order set below; the DEBE and HABER
            // columns are inserted between CONCEPTO and COD_CONTRA.
            Column col = gridApuntes.Cols["NUMASIENTO"];
            if (col != null)
            {
                col.Width = 50;
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Visible = true;
                col.Move(1);
            }

            col = gridApuntes.Cols["NUMREF"];
            if (col != null)
            {
                col.Width = 45;
                col.Caption = "Ref.";
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Move(2);
            }

            col = gridApuntes.Cols["FECHA"];
            if (col != null)
            {
                col.Width = 65;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.CenterCenter;
                col.Move(3);
            }

            col = gridApuntes.Cols["COD_SUBCTA"];
            if (col != null)
            {
                col.Caption = "Cuenta";
                col.Width = 80;
                col.Visible = true;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Move(4);
            }

            col = gridApuntes.Cols["CONCEPTO"];
            if (col != null)
            {
                col.Width = 190;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Visible = true;
                col.Move(5);
            }

            //Entries Debe & Haber grid columns
            col = gridApuntes.Cols.Add();
            // These added columns are not bound to any data column; their text is supplied at draw
            // time by DrawEntryDebeHaberCell, which finds them by Name.
            col.Caption = Multilenguaje.Multilenguaje.GetString("DEBE");
            col.Name = "DEBE";
            if (col != null)
            {
                col.Width = 70;
                col.TextAlign = TextAlignEnum.RightCenter;
                col.Format = "#,##0.00";
                col.Visible = true;
                col.Move(6);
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
                col.Move(7);
            }

            col = gridApuntes.Cols["COD_CONTRA"];
            if (col != null)
            {
                col.Width = 80;
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Visible = true;
                col.Move(8);
            }

            gridApuntes.ExtendLastCol = false;

        }

        /// <summary>
        /// Show the icon on Account grid
        /// </summary>
        private void DrawAccountConflictCell(OwnerDrawCellEventArgs e)
        {
            // A CONFLICT value of "0" shows the no-conflict icon and "1" the conflict icon; any
            // other value, or one that is null or not a string, shows the unknown icon. The
            // translated message is kept in the cell style's UserData, and the text is cleared so
            // that only the icon appears.
            string valor = gridCuentas.Rows[e.Row]["CONFLICT"] as string;
            if (valor == "0")
            {
                e.Image = control_resources.GetObject("Conflicto_no") as Image;
                e.Style.UserData = Multilenguaje.Multilenguaje.GetString("Cuenta sin conflictos en su programa contable");
            }
            else if (valor == "1")
            {
                e.Image = control_resources.GetObject("Conflicto_si") as Image;
                e.Style.UserData = Multilenguaje.Multilenguaje.GetString("Cuenta con conflictos en contaplus");
            }
            else
            {
                e.Image = control_resources.GetObject("Conflicto_desconocido") as Image;
                e.Style.UserData = Multilenguaje.Multilenguaje.GetString("No se ha podido comprobar si existen conflictos en su programa contable");
            }
            e.Text = string.Empty;
        }

        /// <summary>
        /// Show debe or Haber on Entries grid 
        /// </summary>
        private void DrawEntryDebeHaberCell(OwnerDrawCellEventArgs e)
        {
            // DEBE_HABER picks the column that shows IMPORTE: for "0" and IMPORTE "120.50", DEBE
            // shows 120.50 and HABER stays empty; for "1" the reverse. Any other value fills both
            // cells, and an IMPORTE that is not a string gives an empty cell.
            string debe_haber = gridApuntes.Rows[e.Row]["DEBE_HABER"] as string;
            if (gridApuntes.Cols[e.Col].Name == "DEBE")
            {
                e.Text = debe_haber == "1" ? "" : gridApuntes.Rows[e.Row]["IMPORTE"] as string;
            }
            if (gridApuntes.Cols[e.Col].Name == "HABER")
            {
                e.Text = debe_haber == "0" ? "" : gridApuntes.Rows[e.Row]["IMPORTE"] as string;
            }
        }

        /// <summary>
        /// Special cells drawing in Entries grid
        /// -- Debe or Haber on certain column
        /// </summary>
        private void GridApuntes_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            // Row 0 is the header row and keeps its caption; only data rows get amounts.
            if (e.Row > 0)
            {
                if (gridApuntes.Cols[e.Col].Name == "DEBE" || gridApuntes.Cols[e.Col].Name == "HABER")
                {
                    DrawEntryDebeHaberCell(e);
                }
            }
        }

        /// <summary>
        /// Special cells drawing in Account grid
        /// -- Draw conflict icons
        /// </summary>
        private void GridCuentas_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            // Limited to data rows of the CONFLICT column so the header caption "C" is not
            // replaced by an icon.
            if (gridCuentas.Cols[e.Col].Name == "CONFLICT" && e.Row > 0)
            {
                DrawAccountConflictCell(e);
            }
        }

        /// <summary>
        /// The designer's components container is released only on explicit disposal; the base
        /// class then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: both grids are read-only, use list-box selection and take their styles
        /// from the control's resources. lblNoAccountToExport at y 119 falls within gridCuentas (y
        /// 70 to 201), which is why ShowData brings it to the front.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportAccountVerification));
            panel2 = new System.Windows.Forms.Panel();
            lblNoAccountToExport = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            gridApuntes = new C1.Win.C1FlexGrid.C1FlexGrid();
            gridCuentas = new C1.Win.C1FlexGrid.C1FlexGrid();
            label6 = new System.Windows.Forms.Label();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(gridApuntes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridCuentas)).BeginInit();
            this.SuspendLayout();
            // panel2
            panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel2.Controls.Add(lblNoAccountToExport);
            panel2.Controls.Add(label8);
            panel2.Controls.Add(label7);
            panel2.Controls.Add(gridApuntes);
            panel2.Controls.Add(gridCuentas);
            panel2.Controls.Add(label6);
            panel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            panel2.ForeColor = System.Drawing.Color.Black;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(699, 475);
            panel2.TabIndex = 2;
            // lblNoAccountToExport
            lblNoAccountToExport.BackColor = System.Drawing.Color.White;
            lblNoAccountToExport.Location = new System.Drawing.Point(30, 119);
            lblNoAccountToExport.Name = "lblNoAccountToExport";
            lblNoAccountToExport.Size = new System.Drawing.Size(643, 32);
            lblNoAccountToExport.TabIndex = 277;
            lblNoAccountToExport.Text = "No hay ninguna cuenta nueva para exportar";
            lblNoAccountToExport.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // label8
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(11, 215);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(86, 13);
            label8.TabIndex = 276;
            label8.Text = "Nuevos asientos";
            // label7
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(11, 45);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(85, 13);
            label7.TabIndex = 275;
            label7.Text = "Nuevas cuentas";
            // gridApuntes
            this.gridApuntes.AllowEditing = false;
            this.gridApuntes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.gridApuntes.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.gridApuntes.ColumnInfo = "2,0,0,0,0,80,Columns:";
            this.gridApuntes.ExtendLastCol = true;
            this.gridApuntes.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.gridApuntes.Location = new System.Drawing.Point(11, 240);
            this.gridApuntes.Name = "gridApuntes";
            this.gridApuntes.Rows.Count = 1;
            this.gridApuntes.Rows.DefaultSize = 16;
            this.gridApuntes.Rows.MinSize = 20;
            this.gridApuntes.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.gridApuntes.ShowCellLabels = true;
            this.gridApuntes.Size = new System.Drawing.Size(674, 220);
            this.gridApuntes.StyleInfo = resources.GetString("gridApuntes.StyleInfo");
            this.gridApuntes.TabIndex = 3;
            this.gridApuntes.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            // gridCuentas
            this.gridCuentas.AllowEditing = false;
            this.gridCuentas.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.gridCuentas.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.gridCuentas.ColumnInfo = "2,0,0,0,0,80,Columns:";
            this.gridCuentas.ExtendLastCol = true;
            this.gridCuentas.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.gridCuentas.Location = new System.Drawing.Point(11, 70);
            this.gridCuentas.Name = "gridCuentas";
            this.gridCuentas.Rows.Count = 1;
            this.gridCuentas.Rows.DefaultSize = 16;
            this.gridCuentas.Rows.MinSize = 20;
            this.gridCuentas.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.gridCuentas.ShowCellLabels = true;
            this.gridCuentas.Size = new System.Drawing.Size(674, 131);
            this.gridCuentas.StyleInfo = resources.GetString("gridCuentas.StyleInfo");
            this.gridCuentas.TabIndex = 1;
            this.gridCuentas.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            // label6
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label6.Location = new System.Drawing.Point(11, 15);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(168, 13);
            label6.TabIndex = 0;
            label6.Text = "Datos que se van a exportar";
            // ExportAccountVerification
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(panel2);
            this.Name = "ExportAccountVerification";
            this.Size = new System.Drawing.Size(712, 484);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(gridApuntes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridCuentas)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
