namespace Elredor.DTS.ContaSol
{
	partial class FrmCompanies
	{
		private System.ComponentModel.IContainer components = null;

		private C1.Win.C1FlexGrid.C1FlexGrid gridTree;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblDescription;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCompanies));
			this.gridTree = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.btnHelp = new System.Windows.Forms.Button();
			this.lblTitle = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblDescription = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.gridTree)).BeginInit();
			this.SuspendLayout();
			// 
			// gridTree
			// 
			this.gridTree.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
			this.gridTree.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
			this.gridTree.ColumnInfo = "";
			this.gridTree.ExtendLastCol = true;
			this.gridTree.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
			this.gridTree.Location = new System.Drawing.Point(24, 80);
			this.gridTree.Name = "gridTree";
			this.gridTree.Rows.Count = 0;
			this.gridTree.Rows.DefaultSize = 19;
			this.gridTree.Rows.Fixed = 0;
			this.gridTree.Rows.MinSize = 32;
			this.gridTree.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
			this.gridTree.ShowCellLabels = true;
			this.gridTree.Size = new System.Drawing.Size(701, 324);
			this.gridTree.StyleInfo = resources.GetString("gridTree.StyleInfo");
			this.gridTree.TabIndex = 272;
			this.gridTree.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
			// 
			// btnHelp
			// 
			this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
			this.btnHelp.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnHelp.Location = new System.Drawing.Point(694, 20);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(32, 32);
			this.btnHelp.TabIndex = 4;
			this.btnHelp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnHelp.UseVisualStyleBackColor = true;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(24, 20);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(197, 15);
			this.lblTitle.TabIndex = 273;
			this.lblTitle.Text = "";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(651, 420);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 25);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnNext
			// 
			this.btnNext.Location = new System.Drawing.Point(570, 420);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(75, 25);
			this.btnNext.TabIndex = 1;
			this.btnNext.Text = "";
			this.btnNext.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(651, 420);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Visible = false;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Location = new System.Drawing.Point(24, 50);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(293, 13);
			this.lblDescription.TabIndex = 275;
			this.lblDescription.Text = "";
			// 
			// FrmCompanies
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(751, 457);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.gridTree);
			this.Font = new System.Drawing.Font("", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmCompanies";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "";
			((System.ComponentModel.ISupportInitialize)(this.gridTree)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
