namespace Elredor.Import_Export.Common
{
    partial class ExportResult
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportResult));
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.gridApuntes = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.gridCuentas = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.label6 = new System.Windows.Forms.Label();
            this.lblNoAccountToExport = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.gridApuntes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCuentas)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(11, 215);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(196, 13);
            this.label8.TabIndex = 281;
            this.label8.Text = "Resultado de la exportación de asientos";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 45);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(195, 13);
            this.label7.TabIndex = 280;
            this.label7.Text = "Resultado de la exportación de cuentas";
            // 
            // gridApuntes
            // 
            this.gridApuntes.AllowEditing = false;
            this.gridApuntes.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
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
            this.gridApuntes.TabIndex = 279;
            this.gridApuntes.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            // 
            // gridCuentas
            // 
            this.gridCuentas.AllowEditing = false;
            this.gridCuentas.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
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
            this.gridCuentas.TabIndex = 278;
            this.gridCuentas.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(11, 15);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(167, 13);
            this.label6.TabIndex = 277;
            this.label6.Text = "Datos que se han exportado";
            // 
            // lblNoAccountToExport
            // 
            this.lblNoAccountToExport.BackColor = System.Drawing.Color.White;
            this.lblNoAccountToExport.Location = new System.Drawing.Point(14, 112);
            this.lblNoAccountToExport.Name = "lblNoAccountToExport";
            this.lblNoAccountToExport.Size = new System.Drawing.Size(664, 32);
            this.lblNoAccountToExport.TabIndex = 282;
            this.lblNoAccountToExport.Text = "No se han exportado cuentas nuevas";
            this.lblNoAccountToExport.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.lblNoAccountToExport);
            this.panel1.Controls.Add(this.gridApuntes);
            this.panel1.Controls.Add(this.gridCuentas);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(699, 475);
            this.panel1.TabIndex = 283;
            // 
            // ExportResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
            this.Controls.Add(this.panel1);
            this.Name = "ExportResult";
            this.Size = new System.Drawing.Size(702, 479);
            ((System.ComponentModel.ISupportInitialize)(this.gridApuntes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCuentas)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private C1.Win.C1FlexGrid.C1FlexGrid gridApuntes;
        private C1.Win.C1FlexGrid.C1FlexGrid gridCuentas;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblNoAccountToExport;
        private System.Windows.Forms.Panel panel1;
    }
}
