namespace Elredor.DTS.Contanet
{
    partial class FormExportContanet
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExportContanet));
            this.panelTitulo = new System.Windows.Forms.Panel();
            this.lblEmpresa = new System.Windows.Forms.Label();
            this.lblFichero = new System.Windows.Forms.Label();
            this.lblInfoEjercicioB = new System.Windows.Forms.Label();
            this.lblInfoEjercicioN = new System.Windows.Forms.Label();
            this.btnExportar = new System.Windows.Forms.Button();
            this.btnValidar = new System.Windows.Forms.Button();
            this.AccountVerification1 = new Elredor.Import_Export.Common.ExportAccountVerification();
            this.panelTitulo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTitulo
            // 
            this.panelTitulo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.panelTitulo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTitulo.Controls.Add(this.lblEmpresa);
            this.panelTitulo.Controls.Add(this.lblFichero);
            this.panelTitulo.Controls.Add(this.lblInfoEjercicioB);
            this.panelTitulo.Controls.Add(this.lblInfoEjercicioN);
            this.panelTitulo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelTitulo.ForeColor = System.Drawing.Color.Black;
            this.panelTitulo.Location = new System.Drawing.Point(27, 23);
            this.panelTitulo.Name = "panelTitulo";
            this.panelTitulo.Size = new System.Drawing.Size(700, 79);
            this.panelTitulo.TabIndex = 1;
            // 
            // lblEmpresa
            // 
            this.lblEmpresa.AutoSize = true;
            this.lblEmpresa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmpresa.Location = new System.Drawing.Point(51, 15);
            this.lblEmpresa.Name = "lblEmpresa";
            this.lblEmpresa.Size = new System.Drawing.Size(144, 13);
            this.lblEmpresa.TabIndex = 281;
            this.lblEmpresa.Text = "Información de la empresa";
            // 
            // lblFichero
            // 
            this.lblFichero.AutoSize = true;
            this.lblFichero.Location = new System.Drawing.Point(11, 45);
            this.lblFichero.Name = "lblFichero";
            this.lblFichero.Size = new System.Drawing.Size(84, 13);
            this.lblFichero.TabIndex = 276;
            this.lblFichero.Text = "Fichero CONTA:";
            // 
            // lblInfoEjercicioB
            // 
            this.lblInfoEjercicioB.BackColor = System.Drawing.Color.White;
            this.lblInfoEjercicioB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInfoEjercicioB.Location = new System.Drawing.Point(101, 41);
            this.lblInfoEjercicioB.Name = "lblInfoEjercicioB";
            this.lblInfoEjercicioB.Size = new System.Drawing.Size(583, 20);
            this.lblInfoEjercicioB.TabIndex = 5;
            this.lblInfoEjercicioB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInfoEjercicioN
            // 
            this.lblInfoEjercicioN.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoEjercicioN.Image = ((System.Drawing.Image)(resources.GetObject("lblInfoEjercicioN.Image")));
            this.lblInfoEjercicioN.Location = new System.Drawing.Point(7, 2);
            this.lblInfoEjercicioN.Name = "lblInfoEjercicioN";
            this.lblInfoEjercicioN.Size = new System.Drawing.Size(44, 43);
            this.lblInfoEjercicioN.TabIndex = 282;
            // 
            // btnExportar
            // 
            this.btnExportar.Enabled = false;
            this.btnExportar.Location = new System.Drawing.Point(652, 604);
            this.btnExportar.Name = "btnExportar";
            this.btnExportar.Size = new System.Drawing.Size(75, 25);
            this.btnExportar.TabIndex = 3;
            this.btnExportar.Text = "Exportar";
            this.btnExportar.UseVisualStyleBackColor = true;
            this.btnExportar.Click += new System.EventHandler(this.btnExportar_Click);
            // 
            // btnValidar
            // 
            this.btnValidar.Enabled = false;
            this.btnValidar.Location = new System.Drawing.Point(523, 604);
            this.btnValidar.Name = "btnValidar";
            this.btnValidar.Size = new System.Drawing.Size(123, 25);
            this.btnValidar.TabIndex = 4;
            this.btnValidar.Text = "Verificar datos";
            this.btnValidar.UseVisualStyleBackColor = true;
            this.btnValidar.Click += new System.EventHandler(this.btnValidar_Click);
            // 
            // AccountVerification1
            // 
            ((System.Windows.Forms.Control)(this.AccountVerification1)).BackColor = System.Drawing.Color.White;
            ((System.Windows.Forms.Control)(this.AccountVerification1)).Location = new System.Drawing.Point(27, 118);
            ((System.Windows.Forms.Control)(this.AccountVerification1)).Name = "AccountVerification1";
            ((System.Windows.Forms.Control)(this.AccountVerification1)).Size = new System.Drawing.Size(707, 491);
            ((System.Windows.Forms.Control)(this.AccountVerification1)).TabIndex = 2;
            // 
            // FormExportContanet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(751, 641);
            this.Controls.Add(this.btnValidar);
            this.Controls.Add(this.btnExportar);
            this.Controls.Add(((System.Windows.Forms.Control)(this.AccountVerification1)));
            this.Controls.Add(this.panelTitulo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormExportContanet";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Exportar";
            this.panelTitulo.ResumeLayout(false);
            this.panelTitulo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelTitulo;
        private System.Windows.Forms.Label lblEmpresa;
        private System.Windows.Forms.Label lblFichero;
        private System.Windows.Forms.Label lblInfoEjercicioB;
        private System.Windows.Forms.Button btnExportar;
        private System.Windows.Forms.Label lblInfoEjercicioN;
        private System.Windows.Forms.Button btnValidar;
        private Elredor.Import_Export.Common.ExportAccountVerification AccountVerification1;
    }
}
