#pragma warning disable 1591

namespace Elredor.IUContamatica
{
    partial class FormEditAsientosAsociados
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditAsientosAsociados));
            this.pnlAreaTrabajo = new System.Windows.Forms.Panel();
            this.btnBorrarLinea = new System.Windows.Forms.Button();
            this.btnAgregarLinea = new System.Windows.Forms.Button();
            this.lblMensaje = new System.Windows.Forms.Label();
            this.txtEntradaDatos = new System.Windows.Forms.TextBox();
            this.lblTituloEntradaDatos = new System.Windows.Forms.Label();
            this.lstPosiciones = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.pnlAreaVisualizacion = new System.Windows.Forms.Panel();
            this.lblMensajeVisualizacion = new System.Windows.Forms.Label();
            this.lblTituloVisualizacion = new System.Windows.Forms.Label();
            this.pnlAreaTrabajo.SuspendLayout();
            this.pnlAreaVisualizacion.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAreaTrabajo
            // 
            this.pnlAreaTrabajo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.pnlAreaTrabajo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlAreaTrabajo.Controls.Add(this.btnBorrarLinea);
            this.pnlAreaTrabajo.Controls.Add(this.btnAgregarLinea);
            this.pnlAreaTrabajo.Controls.Add(this.lblMensaje);
            this.pnlAreaTrabajo.Controls.Add(this.txtEntradaDatos);
            this.pnlAreaTrabajo.Controls.Add(this.lblTituloEntradaDatos);
            this.pnlAreaTrabajo.Location = new System.Drawing.Point(24, 242);
            this.pnlAreaTrabajo.Name = "pnlAreaTrabajo";
            this.pnlAreaTrabajo.Size = new System.Drawing.Size(325, 111);
            this.pnlAreaTrabajo.TabIndex = 1;
            // 
            // btnBorrarLinea
            // 
            this.btnBorrarLinea.Location = new System.Drawing.Point(236, 73);
            this.btnBorrarLinea.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnBorrarLinea.Name = "btnBorrarLinea";
            this.btnBorrarLinea.Size = new System.Drawing.Size(61, 22);
            this.btnBorrarLinea.TabIndex = 2;
            this.btnBorrarLinea.Text = "Borrar";
            this.btnBorrarLinea.UseVisualStyleBackColor = true;
            // 
            // btnAgregarLinea
            // 
            this.btnAgregarLinea.Location = new System.Drawing.Point(172, 73);
            this.btnAgregarLinea.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnAgregarLinea.Name = "btnAgregarLinea";
            this.btnAgregarLinea.Size = new System.Drawing.Size(61, 22);
            this.btnAgregarLinea.TabIndex = 1;
            this.btnAgregarLinea.Text = "Añadir";
            this.btnAgregarLinea.UseVisualStyleBackColor = true;
            // 
            // lblMensaje
            // 
            this.lblMensaje.AutoSize = true;
            this.lblMensaje.Location = new System.Drawing.Point(11, 45);
            this.lblMensaje.MaximumSize = new System.Drawing.Size(2100, 0);
            this.lblMensaje.Name = "lblMensaje";
            this.lblMensaje.Size = new System.Drawing.Size(161, 13);
            this.lblMensaje.TabIndex = 3;
            this.lblMensaje.Text = "Nº de asiento a introducir o borrar:";
            // 
            // txtEntradaDatos
            // 
            this.txtEntradaDatos.Location = new System.Drawing.Point(172, 42);
            this.txtEntradaDatos.MaxLength = 25;
            this.txtEntradaDatos.Name = "txtEntradaDatos";
            this.txtEntradaDatos.Size = new System.Drawing.Size(125, 20);
            this.txtEntradaDatos.TabIndex = 0;
            this.txtEntradaDatos.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblTituloEntradaDatos
            // 
            this.lblTituloEntradaDatos.AutoSize = true;
            this.lblTituloEntradaDatos.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTituloEntradaDatos.Location = new System.Drawing.Point(11, 15);
            this.lblTituloEntradaDatos.Name = "lblTituloEntradaDatos";
            this.lblTituloEntradaDatos.Size = new System.Drawing.Size(137, 13);
            this.lblTituloEntradaDatos.TabIndex = 0;
            this.lblTituloEntradaDatos.Text = "Entrada de nº de asiento";
            // 
            // lstPosiciones
            // 
            this.lstPosiciones.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstPosiciones.FormattingEnabled = true;
            this.lstPosiciones.IntegralHeight = false;
            this.lstPosiciones.Location = new System.Drawing.Point(226, 45);
            this.lstPosiciones.MinimumSize = new System.Drawing.Size(2, 20);
            this.lstPosiciones.Name = "lstPosiciones";
            this.lstPosiciones.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lstPosiciones.Size = new System.Drawing.Size(71, 139);
            this.lstPosiciones.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(274, 372);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 25);
            this.button1.TabIndex = 2;
            this.button1.Text = "Aceptar";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // pnlAreaVisualizacion
            // 
            this.pnlAreaVisualizacion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.pnlAreaVisualizacion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlAreaVisualizacion.Controls.Add(this.lstPosiciones);
            this.pnlAreaVisualizacion.Controls.Add(this.lblMensajeVisualizacion);
            this.pnlAreaVisualizacion.Controls.Add(this.lblTituloVisualizacion);
            this.pnlAreaVisualizacion.Location = new System.Drawing.Point(24, 26);
            this.pnlAreaVisualizacion.Name = "pnlAreaVisualizacion";
            this.pnlAreaVisualizacion.Size = new System.Drawing.Size(325, 200);
            this.pnlAreaVisualizacion.TabIndex = 0;
            // 
            // lblMensajeVisualizacion
            // 
            this.lblMensajeVisualizacion.AutoSize = true;
            this.lblMensajeVisualizacion.Location = new System.Drawing.Point(11, 45);
            this.lblMensajeVisualizacion.MaximumSize = new System.Drawing.Size(210, 0);
            this.lblMensajeVisualizacion.Name = "lblMensajeVisualizacion";
            this.lblMensajeVisualizacion.Size = new System.Drawing.Size(209, 26);
            this.lblMensajeVisualizacion.TabIndex = 3;
            this.lblMensajeVisualizacion.Text = "Números de asiento asociados al documento:";
            // 
            // lblTituloVisualizacion
            // 
            this.lblTituloVisualizacion.AutoSize = true;
            this.lblTituloVisualizacion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTituloVisualizacion.Location = new System.Drawing.Point(11, 15);
            this.lblTituloVisualizacion.Name = "lblTituloVisualizacion";
            this.lblTituloVisualizacion.Size = new System.Drawing.Size(103, 13);
            this.lblTituloVisualizacion.TabIndex = 0;
            this.lblTituloVisualizacion.Text = "Asientos asociados";
            // 
            // FormEditAsientosAsociados
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(376, 409);
            this.Controls.Add(this.pnlAreaVisualizacion);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pnlAreaTrabajo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditAsientosAsociados";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Asientos asociados";
            this.pnlAreaTrabajo.ResumeLayout(false);
            this.pnlAreaTrabajo.PerformLayout();
            this.pnlAreaVisualizacion.ResumeLayout(false);
            this.pnlAreaVisualizacion.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlAreaTrabajo;
        private System.Windows.Forms.ListBox lstPosiciones;
        private System.Windows.Forms.Label lblTituloEntradaDatos;
        private System.Windows.Forms.Label lblMensaje;
        private System.Windows.Forms.Button btnAgregarLinea;
        private System.Windows.Forms.Button btnBorrarLinea;
        private System.Windows.Forms.TextBox txtEntradaDatos;
        private System.Windows.Forms.Panel pnlAreaVisualizacion;
        private System.Windows.Forms.Label lblMensajeVisualizacion;
        private System.Windows.Forms.Label lblTituloVisualizacion;
        private System.Windows.Forms.Button button1;
    }
}


#pragma warning restore 1591
