namespace IUFiscal
{
	partial class SemanticDocumentViewerAlritra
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
			this.panelVentas = new System.Windows.Forms.Panel();
			this.panelCompras = new System.Windows.Forms.Panel();
			this.txtFechaImputacion = new Elredor.Common.Controls.DateTimeControl();
			this.lblFechaImputacion = new System.Windows.Forms.Label();
			this.txtImporteMetalico = new System.Windows.Forms.TextBox();
			this.lblImporteMetalico = new System.Windows.Forms.Label();
			this.txtImporteInmuebles = new System.Windows.Forms.TextBox();
			this.lblImporteInmuebles = new System.Windows.Forms.Label();
			this.txtPorcentajeRetGarantia = new System.Windows.Forms.TextBox();
			this.lblPorcentajeRetGarantia = new System.Windows.Forms.Label();
			this.txtImporteRetGarantia = new System.Windows.Forms.TextBox();
			this.lblImporteRetGarantia = new System.Windows.Forms.Label();
			this.txtTipoIngreso = new System.Windows.Forms.TextBox();
			this.lblTipoIngreso = new System.Windows.Forms.Label();
			this.txtRegTerAplicableIngreso = new System.Windows.Forms.TextBox();
			this.lblRegTerAplicableIngreso = new System.Windows.Forms.Label();
			this.txtTipoOperacionIngreso = new System.Windows.Forms.TextBox();
			this.lblTipoOperacionIngreso = new System.Windows.Forms.Label();
			this.txtClaveOperacionIngreso = new System.Windows.Forms.TextBox();
			this.lblClaveOperacionIngreso = new System.Windows.Forms.Label();
			this.txtTipoGasto = new System.Windows.Forms.TextBox();
			this.lblTipoGasto = new System.Windows.Forms.Label();
			this.txtTipoOperacionGasto = new System.Windows.Forms.TextBox();
			this.lblTipoOperacionGasto = new System.Windows.Forms.Label();
			this.txtClaveOperacionGasto = new System.Windows.Forms.TextBox();
			this.lblClaveOperacionGasto = new System.Windows.Forms.Label();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.panel_Factura.SuspendLayout();
			this.panelFiscal.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_Factura
			// 
			this.panel_Factura.Controls.Add(this.panelFiscal);
			this.panel_Factura.Controls.SetChildIndex(this.panelFiscal, 0);
			// 
			// panelFiscal
			// 
			this.panelFiscal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelFiscal.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panelFiscal.Controls.Add(this.panelVentas);
			this.panelFiscal.Controls.Add(this.panelCompras);
			this.panelFiscal.Location = new System.Drawing.Point(0, 362);
			this.panelFiscal.Name = "panelFiscal";
			this.panelFiscal.Size = new System.Drawing.Size(422, 315);
			this.panelFiscal.TabIndex = 173;
			this.panelFiscal.Controls.Add(this.lblFechaImputacion);
			this.panelFiscal.Controls.Add(this.txtFechaImputacion);
			// 
			// lblFechaImputacion
			// 
			this.lblFechaImputacion.AutoSize = true;
			this.lblFechaImputacion.Location = new System.Drawing.Point(4, 7);
			this.lblFechaImputacion.Name = "lblFechaImputacion";
			this.lblFechaImputacion.Text = "Fecha imputación";
			// 
			// txtFechaImputacion
			// 
			this.txtFechaImputacion.Location = new System.Drawing.Point(141, 4);
			this.txtFechaImputacion.Name = "txtFechaImputacion";
			this.txtFechaImputacion.Size = new System.Drawing.Size(80, 20);
			this.txtFechaImputacion.TabIndex = 31;
			this.txtFechaImputacion.Mask = "00/00/0000";
			this.txtFechaImputacion.PromptChar = ' ';
			this.panelFiscal.Controls.Add(this.lblImporteMetalico);
			this.panelFiscal.Controls.Add(this.txtImporteMetalico);
			// 
			// lblImporteMetalico
			// 
			this.lblImporteMetalico.AutoSize = true;
			this.lblImporteMetalico.Location = new System.Drawing.Point(4, 32);
			this.lblImporteMetalico.Name = "lblImporteMetalico";
			this.lblImporteMetalico.Text = "Importe metálico";
			// 
			// txtImporteMetalico
			// 
			this.txtImporteMetalico.Location = new System.Drawing.Point(141, 29);
			this.txtImporteMetalico.Name = "txtImporteMetalico";
			this.txtImporteMetalico.Size = new System.Drawing.Size(120, 20);
			this.txtImporteMetalico.TabIndex = 32;
			this.panelFiscal.Controls.Add(this.lblImporteInmuebles);
			this.panelFiscal.Controls.Add(this.txtImporteInmuebles);
			// 
			// lblImporteInmuebles
			// 
			this.lblImporteInmuebles.AutoSize = true;
			this.lblImporteInmuebles.Location = new System.Drawing.Point(4, 57);
			this.lblImporteInmuebles.Name = "lblImporteInmuebles";
			this.lblImporteInmuebles.Text = "Importe inmuebles";
			// 
			// txtImporteInmuebles
			// 
			this.txtImporteInmuebles.Location = new System.Drawing.Point(141, 54);
			this.txtImporteInmuebles.Name = "txtImporteInmuebles";
			this.txtImporteInmuebles.Size = new System.Drawing.Size(120, 20);
			this.txtImporteInmuebles.TabIndex = 33;
			this.panelFiscal.Controls.Add(this.lblPorcentajeRetGarantia);
			this.panelFiscal.Controls.Add(this.txtPorcentajeRetGarantia);
			// 
			// lblPorcentajeRetGarantia
			// 
			this.lblPorcentajeRetGarantia.AutoSize = true;
			this.lblPorcentajeRetGarantia.Location = new System.Drawing.Point(4, 82);
			this.lblPorcentajeRetGarantia.Name = "lblPorcentajeRetGarantia";
			this.lblPorcentajeRetGarantia.Text = "% Ret. garantía";
			// 
			// txtPorcentajeRetGarantia
			// 
			this.txtPorcentajeRetGarantia.Location = new System.Drawing.Point(141, 79);
			this.txtPorcentajeRetGarantia.Name = "txtPorcentajeRetGarantia";
			this.txtPorcentajeRetGarantia.Size = new System.Drawing.Size(120, 20);
			this.txtPorcentajeRetGarantia.TabIndex = 34;
			this.panelFiscal.Controls.Add(this.lblImporteRetGarantia);
			this.panelFiscal.Controls.Add(this.txtImporteRetGarantia);
			// 
			// lblImporteRetGarantia
			// 
			this.lblImporteRetGarantia.AutoSize = true;
			this.lblImporteRetGarantia.Location = new System.Drawing.Point(4, 107);
			this.lblImporteRetGarantia.Name = "lblImporteRetGarantia";
			this.lblImporteRetGarantia.Text = "Importe ret. garantía";
			// 
			// txtImporteRetGarantia
			// 
			this.txtImporteRetGarantia.Location = new System.Drawing.Point(141, 104);
			this.txtImporteRetGarantia.Name = "txtImporteRetGarantia";
			this.txtImporteRetGarantia.Size = new System.Drawing.Size(120, 20);
			this.txtImporteRetGarantia.TabIndex = 35;
			// 
			// panelVentas
			// 
			this.panelVentas.Location = new System.Drawing.Point(0, 130);
			this.panelVentas.Name = "panelVentas";
			this.panelVentas.Size = new System.Drawing.Size(421, 105);
			this.panelVentas.TabIndex = 40;
			this.panelVentas.Controls.Add(this.lblTipoIngreso);
			this.panelVentas.Controls.Add(this.txtTipoIngreso);
			// 
			// lblTipoIngreso
			// 
			this.lblTipoIngreso.AutoSize = true;
			this.lblTipoIngreso.Location = new System.Drawing.Point(4, 5);
			this.lblTipoIngreso.Name = "lblTipoIngreso";
			this.lblTipoIngreso.Text = "Tipo de ingreso";
			// 
			// txtTipoIngreso
			// 
			this.txtTipoIngreso.Location = new System.Drawing.Point(141, 2);
			this.txtTipoIngreso.Name = "txtTipoIngreso";
			this.txtTipoIngreso.Size = new System.Drawing.Size(120, 20);
			this.txtTipoIngreso.TabIndex = 41;
			this.panelVentas.Controls.Add(this.lblRegTerAplicableIngreso);
			this.panelVentas.Controls.Add(this.txtRegTerAplicableIngreso);
			// 
			// lblRegTerAplicableIngreso
			// 
			this.lblRegTerAplicableIngreso.AutoSize = true;
			this.lblRegTerAplicableIngreso.Location = new System.Drawing.Point(4, 30);
			this.lblRegTerAplicableIngreso.Name = "lblRegTerAplicableIngreso";
			this.lblRegTerAplicableIngreso.Text = "Régimen aplicable";
			// 
			// txtRegTerAplicableIngreso
			// 
			this.txtRegTerAplicableIngreso.Location = new System.Drawing.Point(141, 27);
			this.txtRegTerAplicableIngreso.Name = "txtRegTerAplicableIngreso";
			this.txtRegTerAplicableIngreso.Size = new System.Drawing.Size(120, 20);
			this.txtRegTerAplicableIngreso.TabIndex = 42;
			this.panelVentas.Controls.Add(this.lblTipoOperacionIngreso);
			this.panelVentas.Controls.Add(this.txtTipoOperacionIngreso);
			// 
			// lblTipoOperacionIngreso
			// 
			this.lblTipoOperacionIngreso.AutoSize = true;
			this.lblTipoOperacionIngreso.Location = new System.Drawing.Point(4, 55);
			this.lblTipoOperacionIngreso.Name = "lblTipoOperacionIngreso";
			this.lblTipoOperacionIngreso.Text = "Tipo de operación";
			// 
			// txtTipoOperacionIngreso
			// 
			this.txtTipoOperacionIngreso.Location = new System.Drawing.Point(141, 52);
			this.txtTipoOperacionIngreso.Name = "txtTipoOperacionIngreso";
			this.txtTipoOperacionIngreso.Size = new System.Drawing.Size(120, 20);
			this.txtTipoOperacionIngreso.TabIndex = 43;
			this.panelVentas.Controls.Add(this.lblClaveOperacionIngreso);
			this.panelVentas.Controls.Add(this.txtClaveOperacionIngreso);
			// 
			// lblClaveOperacionIngreso
			// 
			this.lblClaveOperacionIngreso.AutoSize = true;
			this.lblClaveOperacionIngreso.Location = new System.Drawing.Point(4, 80);
			this.lblClaveOperacionIngreso.Name = "lblClaveOperacionIngreso";
			this.lblClaveOperacionIngreso.Text = "Clave de operación";
			// 
			// txtClaveOperacionIngreso
			// 
			this.txtClaveOperacionIngreso.Location = new System.Drawing.Point(141, 77);
			this.txtClaveOperacionIngreso.Name = "txtClaveOperacionIngreso";
			this.txtClaveOperacionIngreso.Size = new System.Drawing.Size(120, 20);
			this.txtClaveOperacionIngreso.TabIndex = 44;
			// 
			// panelCompras
			// 
			this.panelCompras.Location = new System.Drawing.Point(0, 130);
			this.panelCompras.Name = "panelCompras";
			this.panelCompras.Size = new System.Drawing.Size(421, 80);
			this.panelCompras.TabIndex = 50;
			this.panelCompras.Controls.Add(this.lblTipoGasto);
			this.panelCompras.Controls.Add(this.txtTipoGasto);
			// 
			// lblTipoGasto
			// 
			this.lblTipoGasto.AutoSize = true;
			this.lblTipoGasto.Location = new System.Drawing.Point(4, 5);
			this.lblTipoGasto.Name = "lblTipoGasto";
			this.lblTipoGasto.Text = "Tipo de gasto";
			// 
			// txtTipoGasto
			// 
			this.txtTipoGasto.Location = new System.Drawing.Point(141, 2);
			this.txtTipoGasto.Name = "txtTipoGasto";
			this.txtTipoGasto.Size = new System.Drawing.Size(120, 20);
			this.txtTipoGasto.TabIndex = 51;
			this.panelCompras.Controls.Add(this.lblTipoOperacionGasto);
			this.panelCompras.Controls.Add(this.txtTipoOperacionGasto);
			// 
			// lblTipoOperacionGasto
			// 
			this.lblTipoOperacionGasto.AutoSize = true;
			this.lblTipoOperacionGasto.Location = new System.Drawing.Point(4, 30);
			this.lblTipoOperacionGasto.Name = "lblTipoOperacionGasto";
			this.lblTipoOperacionGasto.Text = "Tipo de operación";
			// 
			// txtTipoOperacionGasto
			// 
			this.txtTipoOperacionGasto.Location = new System.Drawing.Point(141, 27);
			this.txtTipoOperacionGasto.Name = "txtTipoOperacionGasto";
			this.txtTipoOperacionGasto.Size = new System.Drawing.Size(120, 20);
			this.txtTipoOperacionGasto.TabIndex = 52;
			this.panelCompras.Controls.Add(this.lblClaveOperacionGasto);
			this.panelCompras.Controls.Add(this.txtClaveOperacionGasto);
			// 
			// lblClaveOperacionGasto
			// 
			this.lblClaveOperacionGasto.AutoSize = true;
			this.lblClaveOperacionGasto.Location = new System.Drawing.Point(4, 55);
			this.lblClaveOperacionGasto.Name = "lblClaveOperacionGasto";
			this.lblClaveOperacionGasto.Text = "Clave de operación";
			// 
			// txtClaveOperacionGasto
			// 
			this.txtClaveOperacionGasto.Location = new System.Drawing.Point(141, 52);
			this.txtClaveOperacionGasto.Name = "txtClaveOperacionGasto";
			this.txtClaveOperacionGasto.Size = new System.Drawing.Size(120, 20);
			this.txtClaveOperacionGasto.TabIndex = 53;
			// 
			// SemanticDocumentViewerAlritra
			// 
			this.Name = "SemanticDocumentViewerAlritra";
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.panel_Factura.ResumeLayout(false);
			this.panel_Factura.PerformLayout();
			this.panelFiscal.ResumeLayout(false);
			this.panelFiscal.PerformLayout();
			this.ResumeLayout(false);

			this.fiscal_controls = new System.Collections.Generic.Dictionary<string, System.Windows.Forms.Control>();
			this.fiscal_controls.Add("FECHAIMPUTACION", this.txtFechaImputacion);
			this.fiscal_controls.Add("IMPORTEMETALICO", this.txtImporteMetalico);
			this.fiscal_controls.Add("IMPORTEINMUEBLES", this.txtImporteInmuebles);
			this.fiscal_controls.Add("PORCENTAJERETGARANTIA", this.txtPorcentajeRetGarantia);
			this.fiscal_controls.Add("IMPORTERETGARANTIA", this.txtImporteRetGarantia);
			this.fiscal_controls.Add("TIPOINGRESO", this.txtTipoIngreso);
			this.fiscal_controls.Add("REGTERAPLICABLEINGRESO", this.txtRegTerAplicableIngreso);
			this.fiscal_controls.Add("TIPOOPERACIONINGRESO", this.txtTipoOperacionIngreso);
			this.fiscal_controls.Add("CLAVEOPERACIONINGRESO", this.txtClaveOperacionIngreso);
			this.fiscal_controls.Add("TIPOGASTO", this.txtTipoGasto);
			this.fiscal_controls.Add("TIPOOPERACIONGASTO", this.txtTipoOperacionGasto);
			this.fiscal_controls.Add("CLAVEOPERACIONGASTO", this.txtClaveOperacionGasto);
		}

		#endregion

		private System.Windows.Forms.Panel panelFiscal;
		private System.Windows.Forms.Panel panelVentas;
		private System.Windows.Forms.Panel panelCompras;
		private Elredor.Common.Controls.DateTimeControl txtFechaImputacion;
		private System.Windows.Forms.Label lblFechaImputacion;
		private System.Windows.Forms.TextBox txtImporteMetalico;
		private System.Windows.Forms.Label lblImporteMetalico;
		private System.Windows.Forms.TextBox txtImporteInmuebles;
		private System.Windows.Forms.Label lblImporteInmuebles;
		private System.Windows.Forms.TextBox txtPorcentajeRetGarantia;
		private System.Windows.Forms.Label lblPorcentajeRetGarantia;
		private System.Windows.Forms.TextBox txtImporteRetGarantia;
		private System.Windows.Forms.Label lblImporteRetGarantia;
		private System.Windows.Forms.TextBox txtTipoIngreso;
		private System.Windows.Forms.Label lblTipoIngreso;
		private System.Windows.Forms.TextBox txtRegTerAplicableIngreso;
		private System.Windows.Forms.Label lblRegTerAplicableIngreso;
		private System.Windows.Forms.TextBox txtTipoOperacionIngreso;
		private System.Windows.Forms.Label lblTipoOperacionIngreso;
		private System.Windows.Forms.TextBox txtClaveOperacionIngreso;
		private System.Windows.Forms.Label lblClaveOperacionIngreso;
		private System.Windows.Forms.TextBox txtTipoGasto;
		private System.Windows.Forms.Label lblTipoGasto;
		private System.Windows.Forms.TextBox txtTipoOperacionGasto;
		private System.Windows.Forms.Label lblTipoOperacionGasto;
		private System.Windows.Forms.TextBox txtClaveOperacionGasto;
		private System.Windows.Forms.Label lblClaveOperacionGasto;
	}
}
