namespace Elredor.DTS
{
    partial class FrmCompany_A3
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCompany_A3));
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_flexGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.mButtonAdd = new System.Windows.Forms.Button();
            this.mButtonDel = new System.Windows.Forms.Button();
            this.mButtonEdit = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_flexGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnClose
            // 
            this.m_btnClose.Location = new System.Drawing.Point(652, 420);
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Size = new System.Drawing.Size(75, 25);
            this.m_btnClose.TabIndex = 276;
            this.m_btnClose.Text = "OK";
            this.m_btnClose.UseVisualStyleBackColor = true;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(490, 420);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 25);
            this.m_btnCancel.TabIndex = 274;
            this.m_btnCancel.Text = "Cancelar";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_flexGrid
            // 
            this.m_flexGrid.AllowEditing = false;
            this.m_flexGrid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.m_flexGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.m_flexGrid.ColumnInfo = "10,1,0,0,0,95,Columns:";
            this.m_flexGrid.ExtendLastCol = true;
            this.m_flexGrid.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.m_flexGrid.Location = new System.Drawing.Point(25, 83);
            this.m_flexGrid.Name = "m_flexGrid";
            this.m_flexGrid.Rows.Count = 0;
            this.m_flexGrid.Rows.DefaultSize = 16;
            this.m_flexGrid.Rows.Fixed = 0;
            this.m_flexGrid.Rows.MinSize = 32;
            this.m_flexGrid.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.m_flexGrid.ShowCellLabels = true;
            this.m_flexGrid.Size = new System.Drawing.Size(701, 317);
            this.m_flexGrid.StyleInfo = resources.GetString("m_flexGrid.StyleInfo");
            this.m_flexGrid.TabIndex = 271;
            this.m_flexGrid.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(24, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(251, 18);
            this.label1.TabIndex = 277;
            this.label1.Text = "Selección de empresa y ejercicio:";
            // 
            // mButtonAdd
            // 
            this.mButtonAdd.Location = new System.Drawing.Point(213, 420);
            this.mButtonAdd.Name = "mButtonAdd";
            this.mButtonAdd.Size = new System.Drawing.Size(100, 25);
            this.mButtonAdd.TabIndex = 272;
            this.mButtonAdd.Text = "Alta empresa";
            this.mButtonAdd.UseVisualStyleBackColor = true;
            // 
            // mButtonDel
            // 
            this.mButtonDel.Location = new System.Drawing.Point(319, 420);
            this.mButtonDel.Name = "mButtonDel";
            this.mButtonDel.Size = new System.Drawing.Size(100, 25);
            this.mButtonDel.TabIndex = 273;
            this.mButtonDel.Text = "Alta ejercicio";
            this.mButtonDel.UseVisualStyleBackColor = true;
            // 
            // mButtonEdit
            // 
            this.mButtonEdit.Location = new System.Drawing.Point(571, 420);
            this.mButtonEdit.Name = "mButtonEdit";
            this.mButtonEdit.Size = new System.Drawing.Size(75, 25);
            this.mButtonEdit.TabIndex = 275;
            this.mButtonEdit.Text = "Modificar";
            this.mButtonEdit.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(24, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(532, 15);
            this.label3.TabIndex = 278;
            this.label3.Text = "Seleccione o añada un ejercicio haciendo doble pulsación encima de un ejercicio o " +
                "empresa.";
            // 
            // m_btnHelp
            // 
            this.m_btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("m_btnHelp.Image")));
            this.m_btnHelp.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.m_btnHelp.Location = new System.Drawing.Point(696, 19);
            this.m_btnHelp.Name = "m_btnHelp";
            this.m_btnHelp.Size = new System.Drawing.Size(32, 32);
            this.m_btnHelp.TabIndex = 279;
            this.m_btnHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.m_btnHelp.UseVisualStyleBackColor = true;
            // 
            // FrmCompany_A3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(751, 457);
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_flexGrid);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mButtonEdit);
            this.Controls.Add(this.mButtonDel);
            this.Controls.Add(this.mButtonAdd);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCompany_A3";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Selección de empresa y ejercicio";
            ((System.ComponentModel.ISupportInitialize)(this.m_flexGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_btnClose;
        private System.Windows.Forms.Button m_btnCancel;
        private C1.Win.C1FlexGrid.C1FlexGrid m_flexGrid;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button mButtonAdd;
        private System.Windows.Forms.Button mButtonDel;
        private System.Windows.Forms.Button mButtonEdit;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_btnHelp;
    }
}
