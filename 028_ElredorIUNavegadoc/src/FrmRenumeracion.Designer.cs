using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elredor.Common.Controls;

namespace Elredor.IUNavegadoc
{
    partial class FrmRenumeracion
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
            this.lblPrefijo = new System.Windows.Forms.Label();
            this.lblInicio = new System.Windows.Forms.Label();
            this.btnAceptar = new System.Windows.Forms.Button();
            this.txtPrefijo = new System.Windows.Forms.TextBox();
            this.txtInicio = new NumericTextBox();
            this.lblOpcion = new System.Windows.Forms.Label();
            this.pnlDatos = new System.Windows.Forms.Panel();
            this.lblExplicacion = new System.Windows.Forms.Label();
            this.lblValidadoPara = new System.Windows.Forms.Label();
            this.lblLitInicio = new System.Windows.Forms.Label();
            this.lblLitPrefijo = new System.Windows.Forms.Label();
            this.pnlDatos.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPrefijo
            // 
            this.lblPrefijo.AutoSize = true;
            this.lblPrefijo.Location = new System.Drawing.Point(11, 86);
            this.lblPrefijo.Name = "lblPrefijo";
            this.lblPrefijo.Size = new System.Drawing.Size(38, 13);
            this.lblPrefijo.TabIndex = 1;
            this.lblPrefijo.Text = "Prefijo";
            // 
            // lblInicio
            // 
            this.lblInicio.AutoSize = true;
            this.lblInicio.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInicio.Location = new System.Drawing.Point(248, 106);
            this.lblInicio.Name = "lblInicio";
            this.lblInicio.Size = new System.Drawing.Size(50, 13);
            this.lblInicio.TabIndex = 2;
            this.lblInicio.Text = "Ej: 20309";
            // 
            // btnAceptar
            // 
            this.btnAceptar.Location = new System.Drawing.Point(235, 203);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(139, 25);
            this.btnAceptar.TabIndex = 3;
            this.btnAceptar.Text = "Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            // 
            // txtPrefijo
            // 
            this.txtPrefijo.Location = new System.Drawing.Point(76, 83);
            this.txtPrefijo.Name = "txtPrefijo";
            this.txtPrefijo.Size = new System.Drawing.Size(138, 20);
            this.txtPrefijo.TabIndex = 1;
            // 
            // txtInicio
            // 
            this.txtInicio.decimalSeparator = ',';
            this.txtInicio.Location = new System.Drawing.Point(220, 83);
            this.txtInicio.MaxLength = 8;
            this.txtInicio.Name = "txtInicio";
            this.txtInicio.numeroDecimales = 0;
            this.txtInicio.numeroEnteros = 8;
            this.txtInicio.Size = new System.Drawing.Size(78, 20);
            this.txtInicio.TabIndex = 2;
            this.txtInicio.Text = "";
            this.txtInicio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtInicio.valorNumerico = 0;
            // 
            // lblOpcion
            // 
            this.lblOpcion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblOpcion.Location = new System.Drawing.Point(76, 126);
            this.lblOpcion.Name = "lblOpcion";
            this.lblOpcion.Size = new System.Drawing.Size(222, 20);
            this.lblOpcion.TabIndex = 4;
            this.lblOpcion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlDatos
            // 
            this.pnlDatos.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.pnlDatos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDatos.Controls.Add(this.lblExplicacion);
            this.pnlDatos.Controls.Add(this.lblLitInicio);
            this.pnlDatos.Controls.Add(this.lblValidadoPara);
            this.pnlDatos.Controls.Add(this.lblLitPrefijo);
            this.pnlDatos.Controls.Add(this.lblOpcion);
            this.pnlDatos.Controls.Add(this.lblPrefijo);
            this.pnlDatos.Controls.Add(this.txtInicio);
            this.pnlDatos.Controls.Add(this.lblInicio);
            this.pnlDatos.Controls.Add(this.txtPrefijo);
            this.pnlDatos.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlDatos.ForeColor = System.Drawing.Color.Black;
            this.pnlDatos.Location = new System.Drawing.Point(24, 26);
            this.pnlDatos.Name = "pnlDatos";
            this.pnlDatos.Size = new System.Drawing.Size(350, 164);
            this.pnlDatos.TabIndex = 5;
            // 
            // lblExplicacion
            // 
            this.lblExplicacion.AutoSize = true;
            this.lblExplicacion.Location = new System.Drawing.Point(11, 45);
            this.lblExplicacion.MaximumSize = new System.Drawing.Size(350, 0);
            this.lblExplicacion.Name = "lblExplicacion";
            this.lblExplicacion.Size = new System.Drawing.Size(327, 26);
            this.lblExplicacion.TabIndex = 5;
            this.lblExplicacion.Text = "Renumerar una factura cambia su número y secuencial pero mantiene su datación, \r\n" +
                "estado contable y trazabilidad.";
            // 
            // lblValidadoPara
            // 
            this.lblValidadoPara.AutoSize = true;
            this.lblValidadoPara.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblValidadoPara.Location = new System.Drawing.Point(178, 106);
            this.lblValidadoPara.Name = "lblValidadoPara";
            this.lblValidadoPara.Size = new System.Drawing.Size(36, 13);
            this.lblValidadoPara.TabIndex = 5;
            this.lblValidadoPara.Text = "Ej: ";
            // 
            // lblLitInicio
            // 
            this.lblLitInicio.AutoSize = true;
            this.lblLitInicio.Location = new System.Drawing.Point(11, 130);
            this.lblLitInicio.Name = "lblLitInicio";
            this.lblLitInicio.Size = new System.Drawing.Size(44, 13);
            this.lblLitInicio.TabIndex = 6;
            this.lblLitInicio.Text = "Opción";
            // 
            // lblLitPrefijo
            // 
            this.lblLitPrefijo.AutoSize = true;
            this.lblLitPrefijo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLitPrefijo.Location = new System.Drawing.Point(11, 15);
            this.lblLitPrefijo.Name = "lblLitPrefijo";
            this.lblLitPrefijo.Size = new System.Drawing.Size(176, 13);
            this.lblLitPrefijo.TabIndex = 0;
            this.lblLitPrefijo.Text = "Datos de la nueva numeración";
            // 
            // FrmRenumeracion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(399, 239);
            this.Controls.Add(this.pnlDatos);
            this.Controls.Add(this.btnAceptar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRenumeracion";
            this.ShowIcon = false;
            this.Text = "Renumeración de factura";
            this.pnlDatos.ResumeLayout(false);
            this.pnlDatos.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Label lblPrefijo;
        private Label lblInicio;
        private Button btnAceptar;
        private TextBox txtPrefijo;
        private NumericTextBox txtInicio;
        private Label lblOpcion;
        private Panel pnlDatos;
        private Label lblLitInicio;
        private Label lblValidadoPara;
        private Label lblLitPrefijo;
        private Label lblExplicacion;
    }
}
