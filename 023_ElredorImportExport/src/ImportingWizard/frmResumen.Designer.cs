using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Multilenguaje;
using Elredor.Import_Export.Common;
using Elredor.ContamaticaUtils;

namespace Elredor.Import_Export.ImportingWizard
{
    public partial class frmResumen : C1.Win.C1Ribbon.C1RibbonForm
    {
        private System.ComponentModel.IContainer components;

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

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnImportar = new System.Windows.Forms.Button();
            this.btnAtras = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.ctrlImportSumary = new Elredor.Import_Export.Common.ImportSumary();
            this.panelProgressBars = new System.Windows.Forms.Panel();
            this.lblDesarrollo = new System.Windows.Forms.Label();
            this.progressBarPeriod = new System.Windows.Forms.ProgressBar();
            this.lblProgressBarPeriod = new System.Windows.Forms.Label();
            this.lblProgressBarCompany = new System.Windows.Forms.Label();
            this.progressBarCompany = new System.Windows.Forms.ProgressBar();
            this.panelProgressBars.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnImportar
            // 
            this.btnImportar.Location = new System.Drawing.Point(651, 420);
            this.btnImportar.Name = "btnImportar";
            this.btnImportar.Size = new System.Drawing.Size(75, 25);
            this.btnImportar.TabIndex = 255;
            this.btnImportar.Text = "Importar";
            this.btnImportar.UseVisualStyleBackColor = true;
            // 
            // btnAtras
            // 
            this.btnAtras.Location = new System.Drawing.Point(570, 420);
            this.btnAtras.Name = "btnAtras";
            this.btnAtras.Size = new System.Drawing.Size(75, 25);
            this.btnAtras.TabIndex = 254;
            this.btnAtras.Text = "< Anterior";
            this.btnAtras.UseVisualStyleBackColor = true;
            // 
            // btnCancelar
            // 
            this.btnCancelar.Location = new System.Drawing.Point(651, 420);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 25);
            this.btnCancelar.TabIndex = 253;
            this.btnCancelar.Text = "&Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Visible = false;
            // 
            // ctrlImportSumary
            // 
            this.ctrlImportSumary.BackColor = System.Drawing.Color.White;
            this.ctrlImportSumary.HelpURL = null;
            this.ctrlImportSumary.Location = new System.Drawing.Point(24, 20);
            this.ctrlImportSumary.Name = "ctrlImportSumary";
            this.ctrlImportSumary.Size = new System.Drawing.Size(715, 320);
            this.ctrlImportSumary.TabIndex = 256;
            // 
            // panelProgressBars
            // 
            this.panelProgressBars.Controls.Add(this.lblDesarrollo);
            this.panelProgressBars.Controls.Add(this.progressBarPeriod);
            this.panelProgressBars.Controls.Add(this.lblProgressBarPeriod);
            this.panelProgressBars.Controls.Add(this.lblProgressBarCompany);
            this.panelProgressBars.Controls.Add(this.progressBarCompany);
            this.panelProgressBars.Location = new System.Drawing.Point(24, 331);
            this.panelProgressBars.Name = "panelProgressBars";
            this.panelProgressBars.Size = new System.Drawing.Size(701, 85);
            this.panelProgressBars.TabIndex = 262;
            // 
            // lblDesarrollo
            // 
            this.lblDesarrollo.AutoSize = true;
            this.lblDesarrollo.Location = new System.Drawing.Point(3, 57);
            this.lblDesarrollo.Name = "lblDesarrollo";
            this.lblDesarrollo.Size = new System.Drawing.Size(0, 13);
            this.lblDesarrollo.TabIndex = 264;
            // 
            // progressBarPeriod
            // 
            this.progressBarPeriod.Location = new System.Drawing.Point(356, 32);
            this.progressBarPeriod.Name = "progressBarPeriod";
            this.progressBarPeriod.Size = new System.Drawing.Size(342, 20);
            this.progressBarPeriod.TabIndex = 263;
            // 
            // lblProgressBarPeriod
            // 
            this.lblProgressBarPeriod.AutoSize = true;
            this.lblProgressBarPeriod.Location = new System.Drawing.Point(353, 6);
            this.lblProgressBarPeriod.Name = "lblProgressBarPeriod";
            this.lblProgressBarPeriod.Size = new System.Drawing.Size(32, 13);
            this.lblProgressBarPeriod.TabIndex = 262;
            this.lblProgressBarPeriod.Text = "Inicio";
            // 
            // lblProgressBarCompany
            // 
            this.lblProgressBarCompany.AutoSize = true;
            this.lblProgressBarCompany.Location = new System.Drawing.Point(3, 6);
            this.lblProgressBarCompany.Name = "lblProgressBarCompany";
            this.lblProgressBarCompany.Size = new System.Drawing.Size(32, 13);
            this.lblProgressBarCompany.TabIndex = 261;
            this.lblProgressBarCompany.Text = "Inicio";
            // 
            // progressBarCompany
            // 
            this.progressBarCompany.Location = new System.Drawing.Point(6, 32);
            this.progressBarCompany.Name = "progressBarCompany";
            this.progressBarCompany.Size = new System.Drawing.Size(340, 20);
            this.progressBarCompany.TabIndex = 260;
            // 
            // frmResumen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(751, 457);
            this.Controls.Add(this.panelProgressBars);
            this.Controls.Add(this.ctrlImportSumary);
            this.Controls.Add(this.btnImportar);
            this.Controls.Add(this.btnAtras);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmResumen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " Asistente empresas y ejercicios";
            this.panelProgressBars.ResumeLayout(false);
            this.panelProgressBars.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button btnImportar;
        private System.Windows.Forms.Button btnAtras;
        private System.Windows.Forms.Button btnCancelar;
        private Elredor.Import_Export.Common.ImportSumary ctrlImportSumary;
        private System.Windows.Forms.Panel panelProgressBars;
        private System.Windows.Forms.Label lblDesarrollo;
        private System.Windows.Forms.ProgressBar progressBarPeriod;
        private System.Windows.Forms.Label lblProgressBarPeriod;
        private System.Windows.Forms.Label lblProgressBarCompany;
        private System.Windows.Forms.ProgressBar progressBarCompany;
    }
}
