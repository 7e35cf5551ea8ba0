namespace Elredor.IUContamatica
{
	partial class SemanticInvoiceEditor
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelAccounting;
		private System.Windows.Forms.Label txtDescripcionAccounting;
		private System.Windows.Forms.Label labelComentario;
		private System.Windows.Forms.Label imagenAccounting;
		private System.Windows.Forms.ComboBox comboAccounting;
		protected internal System.Windows.Forms.TextBox txtComentario;
		private System.Windows.Forms.Panel panel1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Código generado por el Diseñador de componentes

		/// <summary> 
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelAccounting = new System.Windows.Forms.Label();
            this.txtDescripcionAccounting = new System.Windows.Forms.Label();
            this.labelComentario = new System.Windows.Forms.Label();
            this.imagenAccounting = new System.Windows.Forms.Label();
            this.comboAccounting = new System.Windows.Forms.ComboBox();
            this.txtComentario = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panel_Factura.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Panel1MinSize = 423;
            this.splitContainer.SplitterDistance = 423;
            // 
            // semanticDocumentViewer
            // 
            this.semanticDocumentViewer.Size = new System.Drawing.Size(671, 777);
            // 
            // panel_Factura
            // 
            this.panel_Factura.Controls.Add(this.panel1);
            this.panel_Factura.Size = new System.Drawing.Size(424, 774);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelNumRef, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label22, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label21, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label20, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label19, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtConcepto_Fac, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtSerie, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNumFra, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label7, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtRazSocEmisor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNifEmisor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtRazSocReceptor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNifReceptor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label10, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label11, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label12, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtImporte_Factura, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtFecha, 0);
            this.panel_Factura.Controls.SetChildIndex(this.rdEstandard, 0);
            this.panel_Factura.Controls.SetChildIndex(this.rdRectificativa, 0);
            this.panel_Factura.Controls.SetChildIndex(this.rdTicket, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label18, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label17, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label24, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label23, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label26, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label25, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label27, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label28, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelEmisor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label30, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNumRef_Fac, 0);
            this.panel_Factura.Controls.SetChildIndex(this.panel1, 0);
            // 
            // labelAccounting
            // 
            this.labelAccounting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAccounting.AutoSize = true;
            this.labelAccounting.Location = new System.Drawing.Point(228, 10);
            this.labelAccounting.Name = "labelAccounting";
            this.labelAccounting.Size = new System.Drawing.Size(40, 13);
            this.labelAccounting.TabIndex = 201;
            this.labelAccounting.Text = "Estado";
            // 
            // txtDescripcionAccounting
            // 
            this.txtDescripcionAccounting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDescripcionAccounting.BackColor = System.Drawing.SystemColors.Window;
            this.txtDescripcionAccounting.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDescripcionAccounting.Location = new System.Drawing.Point(63, 6);
            this.txtDescripcionAccounting.Name = "txtDescripcionAccounting";
            this.txtDescripcionAccounting.Size = new System.Drawing.Size(156, 20);
            this.txtDescripcionAccounting.TabIndex = 200;
            this.txtDescripcionAccounting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelComentario
            // 
            this.labelComentario.AutoSize = true;
            this.labelComentario.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelComentario.Location = new System.Drawing.Point(4, 10);
            this.labelComentario.Name = "labelComentario";
            this.labelComentario.Size = new System.Drawing.Size(55, 13);
            this.labelComentario.TabIndex = 199;
            this.labelComentario.Text = "Cuentas:";
            // 
            // imagenAccounting
            // 
            this.imagenAccounting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imagenAccounting.Location = new System.Drawing.Point(384, 4);
            this.imagenAccounting.Name = "imagenAccounting";
            this.imagenAccounting.Size = new System.Drawing.Size(24, 24);
            this.imagenAccounting.TabIndex = 197;
            // 
            // comboAccounting
            // 
            this.comboAccounting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboAccounting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAccounting.FormattingEnabled = true;
            this.comboAccounting.Location = new System.Drawing.Point(271, 7);
            this.comboAccounting.Name = "comboAccounting";
            this.comboAccounting.Size = new System.Drawing.Size(103, 21);
            this.comboAccounting.TabIndex = 38;
            // 
            // txtComentario
            // 
            this.txtComentario.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComentario.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtComentario.Location = new System.Drawing.Point(7, 39);
            this.txtComentario.MaxLength = 500;
            this.txtComentario.Multiline = true;
            this.txtComentario.Name = "txtComentario";
            this.txtComentario.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtComentario.Size = new System.Drawing.Size(398, 202);
            this.txtComentario.TabIndex = 39;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.txtDescripcionAccounting);
            this.panel1.Controls.Add(this.imagenAccounting);
            this.panel1.Controls.Add(this.labelAccounting);
            this.panel1.Controls.Add(this.comboAccounting);
            this.panel1.Controls.Add(this.labelComentario);
            this.panel1.Controls.Add(this.txtComentario);
            this.panel1.Location = new System.Drawing.Point(0, 363);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(424, 279);
            this.panel1.TabIndex = 203;
            // 
            // SemanticInvoiceEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SemanticInvoiceEditor";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.panel_Factura.ResumeLayout(false);
            this.panel_Factura.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
