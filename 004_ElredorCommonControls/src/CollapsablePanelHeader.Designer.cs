namespace Elredor.Common.Controls
{
    partial class CollapsablePanelHeader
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollapsablePanelHeader));
            this.p_panelTop = new System.Windows.Forms.Panel();
            this.btnMax = new System.Windows.Forms.Button();
            this.lbTitle = new System.Windows.Forms.Label();
            this.p_panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_panelTop
            // 
            this.p_panelTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(154)))), ((int)(((byte)(225)))));
            this.p_panelTop.Controls.Add(this.btnMax);
            this.p_panelTop.Controls.Add(this.lbTitle);
            this.p_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.p_panelTop.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.p_panelTop.Location = new System.Drawing.Point(0, 0);
            this.p_panelTop.Name = "p_panelTop";
            this.p_panelTop.Size = new System.Drawing.Size(254, 24);
            this.p_panelTop.TabIndex = 4;
            // 
            // btnMax
            // 
            this.btnMax.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnMax.FlatAppearance.BorderSize = 0;
            this.btnMax.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMax.Image = ((System.Drawing.Image)(resources.GetObject("btnMax.Image")));
            this.btnMax.Location = new System.Drawing.Point(224, 0);
            this.btnMax.Name = "btnMax";
            this.btnMax.Size = new System.Drawing.Size(21, 21);
            this.btnMax.TabIndex = 36;
            this.btnMax.UseVisualStyleBackColor = true;
            // 
            // lbTitle
            // 
            this.lbTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTitle.AutoSize = true;
            this.lbTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(154)))), ((int)(((byte)(225)))));
            this.lbTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.lbTitle.ForeColor = System.Drawing.Color.White;
            this.lbTitle.Location = new System.Drawing.Point(6, 6);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(88, 13);
            this.lbTitle.TabIndex = 34;
            this.lbTitle.Text = "Angoli tabella    ";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CollapsablePanelHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.p_panelTop);
            this.Name = "CollapsablePanelHeader";
            this.Size = new System.Drawing.Size(254, 24);
            this.p_panelTop.ResumeLayout(false);
            this.p_panelTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel p_panelTop;
        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.Button btnMax;
    }
}
