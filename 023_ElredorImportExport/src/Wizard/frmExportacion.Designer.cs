using System.Text;
using System.Windows.Forms;
using System.Data;

using Elredor.NavegaDoc.Utils;
using Multilenguaje;

using System.ComponentModel;

namespace Elredor.Import_Export.Wizard
{
    partial class frmExportacion
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private C1.Win.C1FlexGrid.C1FlexGrid gridMetodosConexion;
        private Button btnExportar;
        private Button btnAtras;
        private Button btnCancelar;
        private Button btnSiguiente;
        private Label lblDescripcion;
        private Label lblCabecera;
        private C1.Win.C1FlexGrid.C1FlexGrid gridDestinos;
        private SaveFileDialog saveFileDialog1;
        private Button btnHelp;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExportacion));
            this.gridMetodosConexion = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.btnExportar = new System.Windows.Forms.Button();
            this.btnAtras = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.btnSiguiente = new System.Windows.Forms.Button();
            this.lblDescripcion = new System.Windows.Forms.Label();
            this.lblCabecera = new System.Windows.Forms.Label();
            this.gridDestinos = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btnHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridMetodosConexion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDestinos)).BeginInit();
            this.SuspendLayout();
            // 
            // gridMetodosConexion
            // 
            this.gridMetodosConexion.AllowEditing = false;
            this.gridMetodosConexion.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
            this.gridMetodosConexion.ColumnInfo = "10,1,0,0,0,85,Columns:0{Visible:False;}\t";
            this.gridMetodosConexion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridMetodosConexion.Location = new System.Drawing.Point(25, 83);
            this.gridMetodosConexion.Name = "gridMetodosConexion";
            this.gridMetodosConexion.Rows.Count = 1;
            this.gridMetodosConexion.Rows.DefaultSize = 18;
            this.gridMetodosConexion.Rows.MinSize = 24;
            this.gridMetodosConexion.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.gridMetodosConexion.Size = new System.Drawing.Size(701, 325);
            this.gridMetodosConexion.StyleInfo = resources.GetString("gridMetodosConexion.StyleInfo");
            this.gridMetodosConexion.TabIndex = 254;
            this.gridMetodosConexion.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2007Black;
            // 
            // btnExportar
            // 
            this.btnExportar.Location = new System.Drawing.Point(490, 420);
            this.btnExportar.Name = "btnExportar";
            this.btnExportar.Size = new System.Drawing.Size(75, 25);
            this.btnExportar.TabIndex = 258;
            this.btnExportar.Text = "&Exportar";
            this.btnExportar.UseVisualStyleBackColor = true;
            // 
            // btnAtras
            // 
            this.btnAtras.Location = new System.Drawing.Point(571, 420);
            this.btnAtras.Name = "btnAtras";
            this.btnAtras.Size = new System.Drawing.Size(75, 25);
            this.btnAtras.TabIndex = 257;
            this.btnAtras.Text = "<&Anterior";
            this.btnAtras.UseVisualStyleBackColor = true;
            // 
            // btnCancelar
            // 
            this.btnCancelar.Location = new System.Drawing.Point(652, 420);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 25);
            this.btnCancelar.TabIndex = 256;
            this.btnCancelar.Text = "&Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Visible = false;
            // 
            // btnSiguiente
            // 
            this.btnSiguiente.Location = new System.Drawing.Point(652, 420);
            this.btnSiguiente.Name = "btnSiguiente";
            this.btnSiguiente.Size = new System.Drawing.Size(75, 25);
            this.btnSiguiente.TabIndex = 255;
            this.btnSiguiente.Text = "&Siguiente >";
            this.btnSiguiente.UseVisualStyleBackColor = true;
            // 
            // lblDescripcion
            // 
            this.lblDescripcion.AutoSize = true;
            this.lblDescripcion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescripcion.Location = new System.Drawing.Point(24, 50);
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Size = new System.Drawing.Size(358, 13);
            this.lblDescripcion.TabIndex = 260;
            this.lblDescripcion.Text = "Seleccione la aplicación a la que desea exportar los datos de Contamática";
            // 
            // lblCabecera
            // 
            this.lblCabecera.AutoSize = true;
            this.lblCabecera.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCabecera.Location = new System.Drawing.Point(24, 20);
            this.lblCabecera.Name = "lblCabecera";
            this.lblCabecera.Size = new System.Drawing.Size(103, 13);
            this.lblCabecera.TabIndex = 259;
            this.lblCabecera.Text = "Destino de datos";
            // 
            // gridDestinos
            // 
            this.gridDestinos.AllowEditing = false;
            this.gridDestinos.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
            this.gridDestinos.ColumnInfo = "10,1,0,0,0,85,Columns:0{Visible:False;}\t";
            this.gridDestinos.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridDestinos.Location = new System.Drawing.Point(25, 83);
            this.gridDestinos.Name = "gridDestinos";
            this.gridDestinos.Rows.Count = 1;
            this.gridDestinos.Rows.DefaultSize = 18;
            this.gridDestinos.Rows.MinSize = 24;
            this.gridDestinos.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.gridDestinos.Size = new System.Drawing.Size(701, 327);
            this.gridDestinos.StyleInfo = resources.GetString("gridDestinos.StyleInfo");
            this.gridDestinos.TabIndex = 261;
            // 
            // btnHelp
            // 
            this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
            this.btnHelp.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHelp.Location = new System.Drawing.Point(696, 19);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(32, 32);
            this.btnHelp.TabIndex = 265;
            this.btnHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // frmExportacion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(747, 457);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.gridDestinos);
            this.Controls.Add(this.lblDescripcion);
            this.Controls.Add(this.lblCabecera);
            this.Controls.Add(this.btnExportar);
            this.Controls.Add(this.btnAtras);
            this.Controls.Add(this.btnSiguiente);
            this.Controls.Add(this.gridMetodosConexion);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportacion";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " Exportación de datos";
            ((System.ComponentModel.ISupportInitialize)(this.gridMetodosConexion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDestinos)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
