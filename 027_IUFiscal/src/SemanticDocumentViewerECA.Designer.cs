namespace IUFiscal
{
	partial class SemanticDocumentViewerECA
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.panelFiscal = new System.Windows.Forms.Panel();
			this.panelCompras = new System.Windows.Forms.Panel();
			this.lblIncluirEnModelo = new System.Windows.Forms.Label();
			this.radioButtonMod190 = new System.Windows.Forms.RadioButton();
			this.radioButtonMod180 = new System.Windows.Forms.RadioButton();
			this.comboBoxOrigenGasto = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBoxTipoGasto = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.comboBoxModelo190 = new System.Windows.Forms.ComboBox();
			this.comboBoxModelo180 = new System.Windows.Forms.ComboBox();
			this.label16 = new System.Windows.Forms.Label();
			this.txtFechaImputacion = new Elredor.Common.Controls.DateTimeControl();
			this.txtImporte_Metalico = new Elredor.Common.Controls.NumericTextBox();
			this.checkBoxPagoMetalico = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.panelVentas = new System.Windows.Forms.Panel();
			this.comboBoxOperacionEspecifica = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.comboBoxTipoIngreso = new System.Windows.Forms.ComboBox();
			this.label13 = new System.Windows.Forms.Label();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.panel_Factura.SuspendLayout();
			this.panelFiscal.SuspendLayout();
			this.panelCompras.SuspendLayout();
			this.panelVentas.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtSerie
			// 
			this.txtSerie.Location = new System.Drawing.Point(164, 65);
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(129, 68);
			// 
			// txtFecha
			// 
			this.txtFecha.Location = new System.Drawing.Point(60, 65);
			this.txtFecha.Size = new System.Drawing.Size(66, 20);
			// 
			// panel_Factura
			// 
			this.panel_Factura.Controls.Add(this.panelFiscal);
			this.panel_Factura.Controls.SetChildIndex(this.panelFiscal, 0);
			this.panel_Factura.Controls.SetChildIndex(this.labelOp4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtBase4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv4, 0);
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
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp3, 0);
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
			this.panel_Factura.Controls.SetChildIndex(this.txtNumRef_Fac, 0);
			// 
			// panelFiscal
			// 
			this.panelFiscal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelFiscal.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panelFiscal.Controls.Add(this.panelCompras);
			this.panelFiscal.Controls.Add(this.label16);
			this.panelFiscal.Controls.Add(this.txtFechaImputacion);
			this.panelFiscal.Controls.Add(this.txtImporte_Metalico);
			this.panelFiscal.Controls.Add(this.checkBoxPagoMetalico);
			this.panelFiscal.Controls.Add(this.label2);
			this.panelFiscal.Controls.Add(this.panelVentas);
			this.panelFiscal.Location = new System.Drawing.Point(0, 362);
			this.panelFiscal.Name = "panelFiscal";
			this.panelFiscal.Size = new System.Drawing.Size(422, 315);
			this.panelFiscal.TabIndex = 173;
			// 
			// panelCompras
			// 
			this.panelCompras.Controls.Add(this.lblIncluirEnModelo);
			this.panelCompras.Controls.Add(this.radioButtonMod190);
			this.panelCompras.Controls.Add(this.radioButtonMod180);
			this.panelCompras.Controls.Add(this.comboBoxOrigenGasto);
			this.panelCompras.Controls.Add(this.label3);
			this.panelCompras.Controls.Add(this.comboBoxTipoGasto);
			this.panelCompras.Controls.Add(this.label8);
			this.panelCompras.Controls.Add(this.comboBoxModelo190);
			this.panelCompras.Controls.Add(this.comboBoxModelo180);
			this.panelCompras.Location = new System.Drawing.Point(0, 71);
			this.panelCompras.Name = "panelCompras";
			this.panelCompras.Size = new System.Drawing.Size(421, 91);
			this.panelCompras.TabIndex = 32;
			// 
			// lblIncluirEnModelo
			// 
			this.lblIncluirEnModelo.AutoSize = true;
			this.lblIncluirEnModelo.Location = new System.Drawing.Point(4, 64);
			this.lblIncluirEnModelo.Name = "lblIncluirEnModelo";
			this.lblIncluirEnModelo.Size = new System.Drawing.Size(88, 13);
			this.lblIncluirEnModelo.TabIndex = 117;
			this.lblIncluirEnModelo.Text = "Incluir en Modelo";
			this.lblIncluirEnModelo.UseWaitCursor = true;
			// 
			// radioButtonMod190
			// 
			this.radioButtonMod190.AutoSize = true;
			this.radioButtonMod190.Location = new System.Drawing.Point(148, 62);
			this.radioButtonMod190.Name = "radioButtonMod190";
			this.radioButtonMod190.Size = new System.Drawing.Size(43, 17);
			this.radioButtonMod190.TabIndex = 116;
			this.radioButtonMod190.TabStop = true;
			this.radioButtonMod190.Text = "190";
			this.radioButtonMod190.UseVisualStyleBackColor = true;
			// 
			// radioButtonMod180
			// 
			this.radioButtonMod180.AutoSize = true;
			this.radioButtonMod180.Location = new System.Drawing.Point(103, 62);
			this.radioButtonMod180.Name = "radioButtonMod180";
			this.radioButtonMod180.Size = new System.Drawing.Size(43, 17);
			this.radioButtonMod180.TabIndex = 115;
			this.radioButtonMod180.TabStop = true;
			this.radioButtonMod180.Text = "180";
			this.radioButtonMod180.UseVisualStyleBackColor = true;
			// 
			// comboBoxOrigenGasto
			// 
			this.comboBoxOrigenGasto.FormattingEnabled = true;
			this.comboBoxOrigenGasto.Items.AddRange(new object[] {
			"Operación Interior Bienes corrientes",
			"Operación Interior Bienes de Inversión",
			"Importación Bienes corrientes",
			"Importación Bienes de Inversión",
			"Compensación Régimen Especial Agrario",
			"Regularización Inversiones",
			"Adquisiciones Intracomunitarias",
			"Operaciones no sujetas a IVA/IGIC"});
			this.comboBoxOrigenGasto.Location = new System.Drawing.Point(101, 31);
			this.comboBoxOrigenGasto.Name = "comboBoxOrigenGasto";
			this.comboBoxOrigenGasto.Size = new System.Drawing.Size(303, 21);
			this.comboBoxOrigenGasto.TabIndex = 35;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(4, 34);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(84, 13);
			this.label3.TabIndex = 114;
			this.label3.Text = "Origen del gasto";
			this.label3.UseWaitCursor = true;
			// 
			// comboBoxTipoGasto
			// 
			this.comboBoxTipoGasto.DropDownWidth = 200;
			this.comboBoxTipoGasto.FormattingEnabled = true;
			this.comboBoxTipoGasto.Items.AddRange(new object[] {
			"Compras de Mercaderias",
			"Gastos financieros y primas de seguros",
			"Tributos no estatales",
			"Reparación y conservación",
			"Trabajos relacionados con la actividad realizados por otras empresas",
			"Cánones y arrendamientos en explotaciones agrarias, forestales y ganaderas",
			"Intereses de préstamos y otros gastos financieros",
			"Alquileres de locales y de otros elementos para la actividad",
			"Consumo de energía, agua y teléfono",
			"Otros gastos deducibles",
			"Gastos no deducibles",
			"Bienes de Inversión"});
			this.comboBoxTipoGasto.Location = new System.Drawing.Point(101, 1);
			this.comboBoxTipoGasto.Name = "comboBoxTipoGasto";
			this.comboBoxTipoGasto.Size = new System.Drawing.Size(303, 21);
			this.comboBoxTipoGasto.TabIndex = 34;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(4, 4);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(72, 13);
			this.label8.TabIndex = 112;
			this.label8.Text = "Tipo de gasto";
			// 
			// comboBoxModelo190
			// 
			this.comboBoxModelo190.DropDownWidth = 400;
			this.comboBoxModelo190.FormattingEnabled = true;
			this.comboBoxModelo190.Items.AddRange(new object[] {
			"Rendimientos de actividades económicas:  Actividades profesionales",
			"Rendimientos de actividades económicas:  Actividades agricolas",
			"Rendimientos de actividades económicas:  Rendimientos Art.75"});
			this.comboBoxModelo190.Location = new System.Drawing.Point(193, 61);
			this.comboBoxModelo190.Name = "comboBoxModelo190";
			this.comboBoxModelo190.Size = new System.Drawing.Size(211, 21);
			this.comboBoxModelo190.TabIndex = 37;
			// 
			// comboBoxModelo180
			// 
			this.comboBoxModelo180.DropDownWidth = 400;
			this.comboBoxModelo180.FormattingEnabled = true;
			this.comboBoxModelo180.Items.AddRange(new object[] {
			"Rendimientos dinerarios de arrendamientos",
			"Rendimientos en especie de arrendamientos. "});
			this.comboBoxModelo180.Location = new System.Drawing.Point(191, 61);
			this.comboBoxModelo180.Name = "comboBoxModelo180";
			this.comboBoxModelo180.Size = new System.Drawing.Size(207, 21);
			this.comboBoxModelo180.TabIndex = 36;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label16.Location = new System.Drawing.Point(4, 10);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(87, 13);
			this.label16.TabIndex = 130;
			this.label16.Text = "Datos fiscales";
			// 
			// txtFechaImputacion
			// 
			this.txtFechaImputacion.Location = new System.Drawing.Point(101, 37);
			this.txtFechaImputacion.Mask = "00/00/0000";
			this.txtFechaImputacion.Name = "txtFechaImputacion";
			this.txtFechaImputacion.PromptChar = ' ';
			this.txtFechaImputacion.Size = new System.Drawing.Size(66, 20);
			this.txtFechaImputacion.TabIndex = 31;
			this.txtFechaImputacion.Text = "01010001";
			this.txtFechaImputacion.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txtFechaImputacion.Value = new System.DateTime(0L);
			// 
			// txtImporte_Metalico
			// 
			this.txtImporte_Metalico.decimalSeparator = ',';
			this.txtImporte_Metalico.ForeColor = System.Drawing.SystemColors.ControlText;
			this.txtImporte_Metalico.Location = new System.Drawing.Point(302, 37);
			this.txtImporte_Metalico.Name = "txtImporte_Metalico";
			this.txtImporte_Metalico.numeroDecimales = 2;
			this.txtImporte_Metalico.numeroEnteros = 8;
			this.txtImporte_Metalico.Size = new System.Drawing.Size(102, 20);
			this.txtImporte_Metalico.TabIndex = 33;
			this.txtImporte_Metalico.Text = "0";
			this.txtImporte_Metalico.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtImporte_Metalico.valorNumerico = 0;
			// 
			// checkBoxPagoMetalico
			// 
			this.checkBoxPagoMetalico.AutoSize = true;
			this.checkBoxPagoMetalico.Location = new System.Drawing.Point(184, 39);
			this.checkBoxPagoMetalico.Name = "checkBoxPagoMetalico";
			this.checkBoxPagoMetalico.Size = new System.Drawing.Size(108, 17);
			this.checkBoxPagoMetalico.TabIndex = 32;
			this.checkBoxPagoMetalico.Text = "Pago en metálico";
			this.checkBoxPagoMetalico.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(91, 13);
			this.label2.TabIndex = 123;
			this.label2.Text = "Fecha imputación";
			// 
			// panelVentas
			// 
			this.panelVentas.Controls.Add(this.comboBoxOperacionEspecifica);
			this.panelVentas.Controls.Add(this.label9);
			this.panelVentas.Controls.Add(this.comboBoxTipoIngreso);
			this.panelVentas.Controls.Add(this.label13);
			this.panelVentas.Location = new System.Drawing.Point(0, 71);
			this.panelVentas.Name = "panelVentas";
			this.panelVentas.Size = new System.Drawing.Size(414, 91);
			this.panelVentas.TabIndex = 32;
			this.panelVentas.Visible = false;
			// 
			// comboBoxOperacionEspecifica
			// 
			this.comboBoxOperacionEspecifica.FormattingEnabled = true;
			this.comboBoxOperacionEspecifica.Items.AddRange(new object[] {
			"Operación Habitual",
			"Operaciones en régimen especial de Recargo de Equivalencia",
			"Entregas intracomunitarias exentas",
			"Exportaciones y otras operaciones exentas con derecho a deducción",
			"Operaciones exentas sin derecho a deducción",
			"Entrega de bienes inmuebles y operaciones financieras no habituales",
			"Entregas de bienes de inversión"});
			this.comboBoxOperacionEspecifica.Location = new System.Drawing.Point(101, 31);
			this.comboBoxOperacionEspecifica.Name = "comboBoxOperacionEspecifica";
			this.comboBoxOperacionEspecifica.Size = new System.Drawing.Size(303, 21);
			this.comboBoxOperacionEspecifica.TabIndex = 38;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(4, 34);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(77, 13);
			this.label9.TabIndex = 114;
			this.label9.Text = "Op. específica";
			this.label9.UseWaitCursor = true;
			// 
			// comboBoxTipoIngreso
			// 
			this.comboBoxTipoIngreso.DropDownWidth = 200;
			this.comboBoxTipoIngreso.FormattingEnabled = true;
			this.comboBoxTipoIngreso.Items.AddRange(new object[] {
			"Ingresos Integros",
			"Autoconsumo",
			"Otros ingresos(Otras transferencias)"});
			this.comboBoxTipoIngreso.Location = new System.Drawing.Point(101, 1);
			this.comboBoxTipoIngreso.Name = "comboBoxTipoIngreso";
			this.comboBoxTipoIngreso.Size = new System.Drawing.Size(303, 21);
			this.comboBoxTipoIngreso.TabIndex = 37;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(4, 4);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(80, 13);
			this.label13.TabIndex = 112;
			this.label13.Text = "Tipo de ingreso";
			// 
			// SemanticDocumentViewerECA
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SemanticDocumentViewerECA";
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.panel_Factura.ResumeLayout(false);
			this.panel_Factura.PerformLayout();
			this.panelFiscal.ResumeLayout(false);
			this.panelFiscal.PerformLayout();
			this.panelCompras.ResumeLayout(false);
			this.panelCompras.PerformLayout();
			this.panelVentas.ResumeLayout(false);
			this.panelVentas.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelFiscal;
		private System.Windows.Forms.ComboBox comboBoxModelo190;
		private System.Windows.Forms.ComboBox comboBoxModelo180;
		protected internal Elredor.Common.Controls.NumericTextBox txtImporte_Metalico;
		private System.Windows.Forms.CheckBox checkBoxPagoMetalico;
		protected internal System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panelCompras;
		protected internal System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBoxTipoGasto;
		protected internal System.Windows.Forms.Label label8;
		private System.Windows.Forms.Panel panelVentas;
		protected internal System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox comboBoxTipoIngreso;
		protected internal System.Windows.Forms.Label label13;
		private System.Windows.Forms.ComboBox comboBoxOperacionEspecifica;
		protected internal Elredor.Common.Controls.DateTimeControl txtFechaImputacion;
		private System.Windows.Forms.ComboBox comboBoxOrigenGasto;
		protected internal System.Windows.Forms.Label label16;
		private System.Windows.Forms.RadioButton radioButtonMod190;
		private System.Windows.Forms.RadioButton radioButtonMod180;
		protected internal System.Windows.Forms.Label lblIncluirEnModelo;
	}
}
