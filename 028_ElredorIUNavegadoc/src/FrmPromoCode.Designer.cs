namespace Elredor.IUNavegadoc
{
    partial class FrmPromoCode
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Elredor.IUNavegadoc.FrmPromoCode));
            this.plRedeem = new System.Windows.Forms.Panel();
            this.lblRedeemInfo = new System.Windows.Forms.Label();
            this.btnRedeem = new System.Windows.Forms.Button();
            this.lblPromoCode = new System.Windows.Forms.Label();
            this.txtPromoCode = new System.Windows.Forms.TextBox();
            this.lblRedeemResult = new System.Windows.Forms.Label();
            this.plActivate = new System.Windows.Forms.Panel();
            this.lblActionInfo = new System.Windows.Forms.Label();
            this.lblActionError = new System.Windows.Forms.Label();
            this.btnActivate = new System.Windows.Forms.Button();
            this.plRedeem.SuspendLayout();
            this.plActivate.SuspendLayout();
            this.SuspendLayout();
            // 
            // plRedeem
            // 
            this.plRedeem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.plRedeem.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.plRedeem.Controls.Add(this.lblRedeemInfo);
            this.plRedeem.Controls.Add(this.btnRedeem);
            this.plRedeem.Controls.Add(this.lblPromoCode);
            this.plRedeem.Controls.Add(this.txtPromoCode);
            this.plRedeem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.plRedeem.ForeColor = System.Drawing.Color.Black;
            this.plRedeem.Location = new System.Drawing.Point(24, 26);
            this.plRedeem.Name = "plRedeem";
            this.plRedeem.Size = new System.Drawing.Size(404, 84);
            this.plRedeem.TabIndex = 7;
            // 
            // lblRedeemInfo
            // 
            this.lblRedeemInfo.AutoSize = true;
            this.lblRedeemInfo.Location = new System.Drawing.Point(11, 45);
            this.lblRedeemInfo.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblRedeemInfo.Name = "lblRedeemInfo";
            this.lblRedeemInfo.Size = new System.Drawing.Size(103, 13);
            this.lblRedeemInfo.TabIndex = 5;
            this.lblRedeemInfo.Text = "Enter promo code to get gift";
            // 
            // btnRedeem
            // 
            this.btnRedeem.Location = new System.Drawing.Point(307, 39);
            this.btnRedeem.Name = "btnRedeem";
            this.btnRedeem.Size = new System.Drawing.Size(75, 25);
            this.btnRedeem.TabIndex = 6;
            this.btnRedeem.Text = "Redeem";
            this.btnRedeem.UseVisualStyleBackColor = true;
            this.btnRedeem.Click += new System.EventHandler(this.redeemBt_Click);
            // 
            // lblPromoCode
            // 
            this.lblPromoCode.AutoSize = true;
            this.lblPromoCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPromoCode.Location = new System.Drawing.Point(11, 15);
            this.lblPromoCode.Name = "lblPromoCode";
            this.lblPromoCode.Size = new System.Drawing.Size(105, 13);
            this.lblPromoCode.TabIndex = 0;
            this.lblPromoCode.Text = "Promocode";
            // 
            // txtPromoCode
            // 
            this.txtPromoCode.Location = new System.Drawing.Point(145, 42);
            this.txtPromoCode.Name = "txtPromoCode";
            this.txtPromoCode.Size = new System.Drawing.Size(138, 20);
            this.txtPromoCode.TabIndex = 1;
            this.txtPromoCode.TextChanged += new System.EventHandler(this.promocodeTb_TextChanged);
            // 
            // lblRedeemResult
            // 
            this.lblRedeemResult.BackColor = System.Drawing.Color.White;
            this.lblRedeemResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRedeemResult.Location = new System.Drawing.Point(14, 75);
            this.lblRedeemResult.Name = "lblRedeemResult";
            this.lblRedeemResult.Size = new System.Drawing.Size(368, 65);
            this.lblRedeemResult.TabIndex = 4;
            // 
            // plActivate
            // 
            this.plActivate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.plActivate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.plActivate.Controls.Add(this.lblActionInfo);
            this.plActivate.Controls.Add(this.lblActionError);
            this.plActivate.Controls.Add(this.lblRedeemResult);
            this.plActivate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.plActivate.ForeColor = System.Drawing.Color.Black;
            this.plActivate.Location = new System.Drawing.Point(24, 130);
            this.plActivate.Name = "plActivate";
            this.plActivate.Size = new System.Drawing.Size(404, 158);
            this.plActivate.TabIndex = 8;
            // 
            // lblActionInfo
            // 
            this.lblActionInfo.AutoSize = true;
            this.lblActionInfo.Location = new System.Drawing.Point(11, 45);
            this.lblActionInfo.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblActionInfo.Name = "lblActionInfo";
            this.lblActionInfo.Size = new System.Drawing.Size(114, 13);
            this.lblActionInfo.TabIndex = 5;
            this.lblActionInfo.Text = "Click Activate to start";
            // 
            // lblActionError
            // 
            this.lblActionError.AutoSize = true;
            this.lblActionError.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblActionError.Location = new System.Drawing.Point(11, 15);
            this.lblActionError.Name = "lblActionError";
            this.lblActionError.Size = new System.Drawing.Size(53, 13);
            this.lblActionError.TabIndex = 0;
            this.lblActionError.Text = "Feedback";
            // 
            // btnActivate
            // 
            this.btnActivate.Location = new System.Drawing.Point(332, 297);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(96, 25);
            this.btnActivate.TabIndex = 6;
            this.btnActivate.Text = "Activate";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.actionBt_Click);
            // 
            // FrmPromoCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(454, 336);
            this.Controls.Add(this.plActivate);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.plRedeem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmPromoCode";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Promotion Code";
            this.Load += new System.EventHandler(this.PromoCode_Load);
            this.plRedeem.ResumeLayout(false);
            this.plRedeem.PerformLayout();
            this.plActivate.ResumeLayout(false);
            this.plActivate.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Panel plRedeem;
        private System.Windows.Forms.Label lblRedeemInfo;
        private System.Windows.Forms.Label lblRedeemResult;
        private System.Windows.Forms.Label lblPromoCode;
        private System.Windows.Forms.Button btnRedeem;
        private System.Windows.Forms.Panel plActivate;
        private System.Windows.Forms.Label lblActionInfo;
        private System.Windows.Forms.Label lblActionError;
        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.TextBox txtPromoCode;
        private Elredor.JalveZo.Session _session;
        private Elredor.JalveZo.Reseller _reseller;
        private Elredor.IUJalveZo.ApplicationProfileHelper formCustomizationHelper;
    }
}
