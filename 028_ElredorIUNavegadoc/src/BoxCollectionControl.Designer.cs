#pragma warning disable 1591

namespace Elredor.IUNavegadoc {
    partial class BoxCollectionControl {
        private System.ComponentModel.IContainer components = null;
        private C1.Win.C1FlexGrid.C1FlexGrid _flexControl;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoxCollectionControl));
			this._flexControl = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._flexControl)).BeginInit();
			this.SuspendLayout();
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this._flexControl);
			this.panelContent.Size = new System.Drawing.Size(411, 562);
			// 
			// _flexControl
			// 
			this._flexControl.BackColor = System.Drawing.Color.White;
			this._flexControl.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
			this._flexControl.ColumnInfo = "10,1,0,0,0,90,Columns:";
			this._flexControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._flexControl.ExtendLastCol = true;
			this._flexControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this._flexControl.ForeColor = System.Drawing.SystemColors.ControlText;
			this._flexControl.Location = new System.Drawing.Point(0, 0);
			this._flexControl.Name = "_flexControl";
			this._flexControl.Rows.Count = 0;
			this._flexControl.Rows.DefaultSize = 16;
			this._flexControl.Rows.Fixed = 0;
			this._flexControl.Rows.MinSize = 48;
			this._flexControl.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
			this._flexControl.Size = new System.Drawing.Size(411, 562);
			this._flexControl.StyleInfo = resources.GetString("_flexControl.StyleInfo");
			this._flexControl.TabIndex = 0;
			// 
			// BoxCollectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "BoxCollectionControl";
			this.Size = new System.Drawing.Size(411, 586);
			this.panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._flexControl)).EndInit();
			this.ResumeLayout(false);
        }
        #endregion
    }
}
#pragma warning restore 1591
