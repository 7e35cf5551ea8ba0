namespace Elredor.Common.Controls
{
    partial class CollapsablePanel
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Liberare le risorse in uso.
        /// </summary>
        /// <param name="disposing">true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollapsablePanel));
            this.p_panelTop = new System.Windows.Forms.Panel();
            this.btnMinimizePanel = new System.Windows.Forms.Button();
            this.lbTitle = new System.Windows.Forms.Label();
            this.panelContent = new System.Windows.Forms.Panel();
            this.p_panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_panelTop
            // 
            this.p_panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(154)))), ((int)(((byte)(225)))));
            this.p_panelTop.Controls.Add(this.btnMinimizePanel);
            this.p_panelTop.Controls.Add(this.lbTitle);
            this.p_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.p_panelTop.ForeColor = System.Drawing.Color.White;
            this.p_panelTop.Location = new System.Drawing.Point(0, 0);
            this.p_panelTop.Margin = new System.Windows.Forms.Padding(300, 30, 3, 3);
            this.p_panelTop.Name = "p_panelTop";
            this.p_panelTop.Size = new System.Drawing.Size(380, 24);
            this.p_panelTop.TabIndex = 3;
            // 
            // btnMinimizePanel
            // 
            this.btnMinimizePanel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnMinimizePanel.FlatAppearance.BorderSize = 0;
            this.btnMinimizePanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMinimizePanel.Image = ((System.Drawing.Image)(resources.GetObject("btnMinimizePanel.Image")));
            this.btnMinimizePanel.Location = new System.Drawing.Point(353, 0);
            this.btnMinimizePanel.Name = "btnMinimizePanel";
            this.btnMinimizePanel.Size = new System.Drawing.Size(21, 21);
            this.btnMinimizePanel.TabIndex = 37;
            this.btnMinimizePanel.UseVisualStyleBackColor = true;
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(154)))), ((int)(((byte)(225)))));
            this.lbTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.lbTitle.ForeColor = System.Drawing.Color.White;
            this.lbTitle.Location = new System.Drawing.Point(6, 6);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(88, 13);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "Angoli tabella    ";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelContent
            // 
            this.panelContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 24);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(380, 626);
            this.panelContent.TabIndex = 4;
            // 
            // CollapsablePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.p_panelTop);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CollapsablePanel";
            this.Size = new System.Drawing.Size(380, 650);
            this.p_panelTop.ResumeLayout(false);
            this.p_panelTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel p_panelTop;
        private System.Windows.Forms.Label lbTitle;
        public System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.Button btnMinimizePanel;
    }
}
