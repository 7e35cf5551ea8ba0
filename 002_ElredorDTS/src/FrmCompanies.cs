/*
 * Shows companies and their periods as a two-level tree in a C1FlexGrid and lets the user edit
 * them before a process step is chosen. The constructor keeps the caller's two DataTables and
 * controller, wires the events, sets up the grid and fills it. To edit a company or its periods,
 * the shared DefaultViews of both tables are filtered by PersCode and handed to a child dialog.
 * The filters are cleared afterwards, and the grid is rebuilt when the child dialog returns OK.
 * Closing the form sets stepInProcess, which the caller reads through stepType together with
 * DialogResult.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using C1.Win.C1FlexGrid;
using Elredor.Import_Export;
using static Elredor.Import_Export.Interfaces;
namespace Elredor.DTS
{
    public class FrmCompanies : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region Fields
        /// <summary>
        /// Same instances the caller passed in, so rows added, edited or deleted here are visible
        /// to the caller after the dialog closes.
        /// </summary>
        private DataTable companies;
        private DataTable periodsTable;
        private StepType stepInProcess;
        private DTS_Elredor dts;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnNuevaEntidad;
        private System.Windows.Forms.Button btnNuevoPeriodo;
        private System.Windows.Forms.Button btnAceptar;
        private System.Windows.Forms.Label lblDescripcion;
        private System.Windows.Forms.Label lblLabel;
        private C1.Win.C1FlexGrid.C1FlexGrid flexData;
        private System.Windows.Forms.Button btnVerTodos;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.Button btnHelp;
        #endregion

        /// <summary>
        /// Tells NuevaDataSourceNoApp whether to open the company editor for a new company or for
        /// the selected one.
        /// </summary>
        private enum ModoVentana
        {
            New = 0,
            Update = 1
        }

        #region Properties
        public StepType stepType
        {
            get { return stepInProcess; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// InitializeComponent must run first because every later step touches controls.
        /// InicializaGrid must run before CargarDatos, which applies the "Padre" and "Datos" styles
        /// that InicializaGrid creates.
        /// </summary>
        public FrmCompanies(DataTable companiesTable, DataTable periodsTable, DTS_Elredor controller)
        {
            InitializeComponent();
            this.companies = companiesTable;
            this.periodsTable = periodsTable;
            this.dts = controller;
            Evento_Controles();
            InicializaGrid();
            CargarDatos(companiesTable, periodsTable);
            this.Text = Multilenguaje.Multilenguaje.GetString("PEISDtsCompanies") + Multilenguaje.Multilenguaje.GetString("PEISDtsCaption");
            this.lblLabel.Text = Multilenguaje.Multilenguaje.GetString("PEISDtsRocEntities") + Multilenguaje.Multilenguaje.GetString("PEISDtsCaption");

            // The step starts as Unknown, so closing by Escape or the window frame reports no
            // step.
            SetStepInProcess(StepType.Unknown);
        }

        #endregion

        #region Private methods

        private void SetStepInProcess(StepType e)
        {
            this.stepInProcess = e;
        }

        /// <summary>
        /// Runs after InitializeComponent, so the selection mode and row counts set here replace
        /// the designer values. The tree is drawn in column 1 with column 0 kept narrow. "Datos" is
        /// added with default settings, and only "Padre" gets a bold font. GridStyle.SetGridStyle
        /// is applied last and may change any of this.
        /// </summary>
        private void InicializaGrid()
        {
            this.flexData.SelectionMode = SelectionModeEnum.Row;
            this.flexData.Rows.Count = 0;
            this.flexData.Cols.Count = 4;
            this.flexData.Cols.Fixed = 0;
            this.flexData.Rows.Fixed = 0;
            this.flexData.ExtendLastCol = true;

            CellStyle cs = this.flexData.Styles.Normal;
            cs.TextAlign = TextAlignEnum.LeftCenter;
            cs.WordWrap = false;
            cs = this.flexData.Styles.Add("Datos");

            cs = this.flexData.Styles.Add("Padre");

            cs.Font = new Font(flexData.Font, FontStyle.Bold);
            this.flexData.Tree.Column = 1;
            this.flexData.Tree.Style = TreeStyleFlags.CompleteLeaf;

            this.flexData.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Nodes;

            Column c = this.flexData.Cols[0];
            c.Width = 10;
            c = this.flexData.Cols[1];
            c.Width = 50;

            GridStyle.SetGridStyle(flexData);
        }

        private void Evento_Controles()
        {
            this.btnAceptar.Click += new EventHandler(btnAceptar_Click);
            this.btnCancelar.Click += new EventHandler(btnCancelar_Click);
            this.btnNuevaEntidad.Click += new EventHandler(btnNuevaEntidad_Click);
            this.btnVerTodos.Click += new EventHandler(btnVerTodos_Click);
            this.btnNuevoPeriodo.Click += new EventHandler(btnNuevoPeriodo_Click);
            this.flexData.DoubleClick += new EventHandler(flexData_DoubleClick);
            this.btnHelp.Click += new EventHandler(btnHelp_Click);

        }

        /// <summary>
        /// Opens the help location in the default handler when one is configured; otherwise it
        /// shows an information message.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Elredor.NavegaDoc.Utils.NavegadocProfile profile = new Elredor.NavegaDoc.Utils.NavegadocProfile();
            Uri uriHelp = profile.GetHelp(
                                Elredor.NavegaDoc.Utils.NavegadocProfile.HelpIndex.DTSEntidades);
            if (uriHelp != null)
            {
                System.Diagnostics.Process.Start(uriHelp.ToString());
            }
            else
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("PEISDtsMessageNoHelpUri"),
                     Multilenguaje.Multilenguaje.GetString("PEISDtsCaption"),
                    MessageBoxButtons.OK,MessageBoxIcon.Information);
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            SetStepInProcess(StepType.Unknown);
            DialogResult = DialogResult.Cancel;
            this.Ventana_Cerrar();
        }
        /// <summary>
        /// Closes with DialogResult.Cancel but step View, so the caller has to check stepType and
        /// not only DialogResult.
        /// </summary>
        private void btnVerTodos_Click(object sender, EventArgs e)
        {
            SetStepInProcess(StepType.View);
            DialogResult = DialogResult.Cancel;
            this.Ventana_Cerrar();
        }

        private void flexData_DoubleClick(object sender, EventArgs e)
        {
            this.NuevaDataSourceNoApp(ModoVentana.Update);
        }

        /// <summary>
        /// The form closes only when validation passes; otherwise it stays open after the warning
        /// message.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            if (ValidarConfiguracion())
            {
                SetStepInProcess(StepType.Process);
                DialogResult = DialogResult.OK;
                this.Ventana_Cerrar();
            }
        }

        private void btnNuevoPeriodo_Click(object sender, EventArgs e)
        {
            this.ModificarPeriodo();
        }

        private void btnNuevaEntidad_Click(object sender, EventArgs e)
        {
            this.NuevaDataSourceNoApp(ModoVentana.New);
        }

        /// <summary>
        /// The PersCode starts as AppState.Not_Used. With companies present, it is taken from the
        /// selected row, or from its parent company when a period is selected, and New mode then
        /// resets it to Not_Used. A double-click on an empty table returns without opening
        /// anything. The filters are cleared on both outcomes because the DefaultViews are shared
        /// with every other method here.
        /// </summary>
        private void NuevaDataSourceNoApp(ModoVentana e)
        {
            string persCode = AppState.Not_Used;
            if (this.companies.Rows.Count != 0)
            {
                persCode = ObtenerPersCodeCompañia();
                if (e == ModoVentana.New)
                    persCode = AppState.Not_Used;
            }
            else if (e == ModoVentana.Update)
                return; 
            
            DataView dv = this.companies.DefaultView;
            dv.RowFilter = string.Format("{0} = '{1}'","PersCode", persCode.ToString());

            DataView dvp = this.periodsTable.DefaultView;
            dvp.RowFilter = string.Format("{0} = '{1}'","PersCode", persCode.ToString());

            FrmDataSourceNoApp frmCompany = new FrmDataSourceNoApp(dv,dvp,this.dts);
            if (frmCompany.ShowDialog(this) == DialogResult.OK)
            {
                dv.RowFilter = string.Empty;
                dvp.RowFilter = string.Empty;
                this.CargarGrid();
            }
            else
            {
                dv.RowFilter = string.Empty;
                dvp.RowFilter = string.Empty;
            }
        }

        /// <summary>
        /// Does nothing when there are no companies or no selected row. The row passed to
        /// FrmPeriodEditor is the company row that owns the selection, not a period row.
        /// </summary>
        private void ModificarPeriodo()
        {
            if (this.companies.Rows.Count == 0 || this.flexData.RowSel < 0) return;
            DataRow rowPeriod = ObtenerDataRowPeriodSeleccionado();
            string persCode = rowPeriod["PersCode"].ToString();

            DataView dv = this.companies.DefaultView;
            dv.RowFilter = string.Format("{0} = '{1}'", "PersCode", persCode.ToString());

            DataView dvp = this.periodsTable.DefaultView;
            dvp.RowFilter = string.Format("{0} = '{1}'", "PersCode", persCode.ToString());

            FrmPeriodEditor frmPeriod = new FrmPeriodEditor(rowPeriod,dvp);

            if(frmPeriod.ShowDialog(this) == DialogResult.OK)
            {
                dv.RowFilter = string.Empty;
                dvp.RowFilter = string.Empty;
                // Commits the editor's changes so the period rows return to Unchanged state before
                // the grid is rebuilt.
                this.periodsTable.AcceptChanges();
                this.CargarGrid();
            }
            else
            {
                dv.RowFilter = string.Empty;
                dvp.RowFilter = string.Empty;
            }
        }

        /// <summary>
        /// Carga los elementos en la estructura de arbol
        /// </summary>
        private void CargarDatos(DataTable companies, DataTable periodsTable)
        {
            // Periods are inserted directly after their company, and ObtenerIndexPadre relies on
            // that order. The Code sort and the last company's PersCode filter stay on the shared
            // periods view after the loop.
            foreach (DataRow row in companies.Rows)
            {
                // Insertar Cabecera
                this.InsertarEmpresa(row);

                // Obtenemos los periodos
                string persCode = row["PersCode"].ToString().Trim();
                DataView dv = periodsTable.DefaultView;
                dv.Sort = "Code";
                dv.RowFilter = string.Format("{0} = '{1}'", "PersCode", persCode);
                foreach (DataRowView rowView in dv)
                {
                    this.InsertarPeriodo(rowView.Row);
                }
            }
        }
        /// <summary>
        /// The direct string casts need ROCCode and Name to hold strings, because a DBNull value
        /// fails the cast. UserData keeps the source DataRow so later lookups can read PersCode
        /// from it.
        /// </summary>
        private void InsertarEmpresa(DataRow row)
        {
            Row r= this.flexData.Rows.Add();
            r[1] = (string)row["ROCCode"] + " / " + (string)row["Name"];       
            r.Style = this.flexData.Styles["Padre"];

            r.UserData = row;
            r.IsNode = true;
            r.Node.Level = 0;
            r.Node.Expanded = false;
        }

        private void InsertarPeriodo(DataRow row)
        {
            Row r = this.flexData.Rows.Add();
            r.UserData = row;
            r[1] = row["Code"].ToString();
            r.Style = this.flexData.Styles["Datos"];

            r.IsNode = true;
            r.Node.Level = 1;
            r.Node.Expanded = false;
        }

        /// <summary>
        /// Walks upward from the row above hija until it finds a level-0 row. For rows company(0),
        /// period(1), period(2) and hija = 2, it checks index 1 (level 1) and then index 0, and
        /// returns 0.
        /// </summary>
        private int ObtenerIndexPadre(int hija)
        {
            bool seguir = true;
            int index = hija - 1;
            while (seguir)
            {
                Row rw = this.flexData.Rows[index];
                if (rw.Node.Level == 0)
                {
                    seguir = false;
                    return index;
                }
                index = index - 1;
            }
            return 0;
        }

        /// <summary>
        /// The selected index is restored by position after the rebuild, so it may land on a
        /// different company or period once rows are added. With no selection, row 0 is selected.
        /// </summary>
        private void CargarGrid()
        {
            int index = this.flexData.RowSel;
            this.flexData.Rows.RemoveRange(0, this.flexData.Rows.Count);
            this.CargarDatos(this.companies, this.periodsTable);

            if (index < 0) index = 0;
            this.flexData.Select(index,0);
        }

        /// <summary>
        /// Returns an empty string when nothing is selected. The caller then filters on PersCode =
        /// '' instead of a real company.
        /// </summary>
        private string ObtenerPersCodeCompañia()
        {
            string persCode = string.Empty;
            if (this.flexData.RowSel < 0)
            { return string.Empty; }
            Row rw = this.flexData.Rows[this.flexData.RowSel];
            DataRow row = (DataRow)rw.UserData;

            if (rw.Node.Level == 0)
            {
                persCode = row["PersCode"].ToString();
            }
            else
            {
                int index = this.ObtenerIndexPadre(rw.Index);
                rw = this.flexData.Rows[index];
                row = (DataRow)rw.UserData;
                persCode = row["PersCode"].ToString();
            }
            return persCode;
        }

        /// <summary>
        /// For a company row it returns that row. For a period row it returns the parent company's
        /// row, so the result is always a company DataRow.
        /// </summary>
        private DataRow ObtenerDataRowPeriodSeleccionado()
        {
            Row rw = this.flexData.Rows[this.flexData.RowSel];
            DataRow row = (DataRow)rw.UserData;
            if (rw.Node.Level == 0)
            {
                return row;
            }
            else
            {
                int index = this.ObtenerIndexPadre(rw.Index);
                rw = this.flexData.Rows[index];
                row = (DataRow)rw.UserData;
                return row;
            }
        }

        /// <summary>
        /// Orphan periods are removed first, so they cannot count as open work. Validation passes
        /// when at least one company or one period has Completed = 0.
        /// </summary>
        private bool ValidarConfiguracion()
        {
            // Eliminar los periodos que no tienen compañia asociada
            this.EliminarPeriodosSinCompaniaAsociada();

            DataRow[] rowsOpenPeriods = this.periodsTable.Select("Completed = 0");
            DataRow[] rowsCompanies = this.companies.Select("Completed = 0");

            if (rowsCompanies.Length == 0 && rowsOpenPeriods.Length == 0)
            {
                // Mensaje de configuracion incorrecta
                System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("PEISDtsInvalidSetup"), 
                                                     Multilenguaje.Multilenguaje.GetString("PEISDtsInvalidCaption"),
                                                     MessageBoxButtons.OK,
                                                     MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Escape closes without setting DialogResult or the step, so the caller sees the step left
        /// by the constructor. The key is still passed on to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Keys keyCode = keyData;
            if (keyCode == Keys.Escape)
            {
                Ventana_Cerrar();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Ventana_Cerrar()
        {
            this.Close();
        }

        /// <summary>
        /// Loops backwards from the last row because Delete on an Added row removes it at once,
        /// which would shift the indexes of the rows after it. AcceptChanges then removes the
        /// remaining rows marked Deleted from the table.
        /// </summary>
        private void EliminarPeriodosSinCompaniaAsociada()
        {
            for (int index = this.periodsTable.Rows.Count; index > 0; index--)
            {
                System.Data.DataRow row = this.periodsTable.Rows[index - 1];
                string persCode = row["PersCode"].ToString();
                System.Data.DataRow[] rowsCompany = this.companies.Select("PersCode = '" + persCode + "'");
                if (rowsCompany.Length == 0)
                {
                    row.Delete();
                }
            }
            this.periodsTable.AcceptChanges();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
       
        #endregion

        #region Designer

        /// <summary>
        /// Designer layout. The window title and lblLabel text set here are replaced by the
        /// translated strings in the constructor. btnCancelar is hidden and sits almost on top of
        /// btnAceptar.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCompanies));
            this.btnNuevaEntidad = new System.Windows.Forms.Button();
            this.btnNuevoPeriodo = new System.Windows.Forms.Button();
            this.btnAceptar = new System.Windows.Forms.Button();
            this.lblDescripcion = new System.Windows.Forms.Label();
            this.lblLabel = new System.Windows.Forms.Label();
            this.flexData = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.btnVerTodos = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.flexData)).BeginInit();
            this.SuspendLayout();
            // 
            // btnNuevaEntidad
            // 
            this.btnNuevaEntidad.Location = new System.Drawing.Point(25, 420);
            this.btnNuevaEntidad.Name = "btnNuevaEntidad";
            this.btnNuevaEntidad.Size = new System.Drawing.Size(100, 25);
            this.btnNuevaEntidad.TabIndex = 1;
            this.btnNuevaEntidad.Text = "Nueva entidad";
            this.btnNuevaEntidad.UseVisualStyleBackColor = true;
            // 
            // btnNuevoPeriodo
            // 
            this.btnNuevoPeriodo.Location = new System.Drawing.Point(131, 420);
            this.btnNuevoPeriodo.Name = "btnNuevoPeriodo";
            this.btnNuevoPeriodo.Size = new System.Drawing.Size(100, 25);
            this.btnNuevoPeriodo.TabIndex = 2;
            this.btnNuevoPeriodo.Text = "Periodos";
            this.btnNuevoPeriodo.UseVisualStyleBackColor = true;
            // 
            // btnAceptar
            // 
            this.btnAceptar.Location = new System.Drawing.Point(652, 420);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(75, 25);
            this.btnAceptar.TabIndex = 4;
            this.btnAceptar.Text = "Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            // 
            // lblDescripcion
            // 
            this.lblDescripcion.AutoSize = true;
            this.lblDescripcion.Location = new System.Drawing.Point(24, 50);
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Size = new System.Drawing.Size(340, 13);
            this.lblDescripcion.TabIndex = 270;
            this.lblDescripcion.Text = "Entidades y periodos";
            // 
            // lblLabel
            // 
            this.lblLabel.AutoSize = true;
            this.lblLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLabel.Location = new System.Drawing.Point(24, 20);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(166, 15);
            this.lblLabel.TabIndex = 269;
            this.lblLabel.Text = "Entidades";
            // 
            // flexData
            // 
            this.flexData.AllowEditing = false;
            this.flexData.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.flexData.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.flexData.ExtendLastCol = true;
            this.flexData.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.flexData.Location = new System.Drawing.Point(25, 80);
            this.flexData.Name = "flexData";
            this.flexData.Rows.Count = 0;
            this.flexData.Rows.DefaultSize = 19;
            this.flexData.Rows.Fixed = 0;
            this.flexData.Rows.MinSize = 32;
            this.flexData.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.flexData.ShowCellLabels = true;
            this.flexData.Size = new System.Drawing.Size(701, 317);
            this.flexData.StyleInfo = resources.GetString("flexData.StyleInfo");
            this.flexData.TabIndex = 0;
            this.flexData.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            // 
            // btnVerTodos
            // 
            this.btnVerTodos.Location = new System.Drawing.Point(570, 420);
            this.btnVerTodos.Name = "btnVerTodos";
            this.btnVerTodos.Size = new System.Drawing.Size(75, 25);
            this.btnVerTodos.TabIndex = 3;
            this.btnVerTodos.Text = "Ver todos";
            this.btnVerTodos.UseVisualStyleBackColor = true;
            // 
            // btnCancelar
            // 
            this.btnCancelar.Location = new System.Drawing.Point(651, 420);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 25);
            this.btnCancelar.TabIndex = 5;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Visible = false;
            // 
            // btnHelp
            // 
            this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
            this.btnHelp.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHelp.Location = new System.Drawing.Point(696, 19);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(32, 32);
            this.btnHelp.TabIndex = 271;
            this.btnHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // FrmCompanies
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(751, 457);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnVerTodos);
            this.Controls.Add(this.flexData);
            this.Controls.Add(this.lblDescripcion);
            this.Controls.Add(this.lblLabel);
            this.Controls.Add(this.btnAceptar);
            this.Controls.Add(this.btnNuevoPeriodo);
            this.Controls.Add(this.btnNuevaEntidad);
            this.Controls.Add(this.btnCancelar);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCompanies";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Entidades";
            ((System.ComponentModel.ISupportInitialize)(this.flexData)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
