namespace Elredor.IULanrato
{
    partial class OverviewLanrato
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OverviewLanrato));
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblContratado = new System.Windows.Forms.Label();
            this.lblProducto = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblDocsUsados = new System.Windows.Forms.Label();
            this.lblLeyendaVerde = new System.Windows.Forms.Label();
            this.linkUpgrade = new System.Windows.Forms.LinkLabel();
            this.linkRenovar = new System.Windows.Forms.LinkLabel();
            this.linkUpgradeDocs = new System.Windows.Forms.LinkLabel();
            this.lblTextoEspacioSinUtilizar = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblLeyendaGris = new System.Windows.Forms.Label();
            this.lblDocumentosLibres = new System.Windows.Forms.Label();
            this.lblFechaLicencia = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.gridProductos = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkNumSerie = new System.Windows.Forms.LinkLabel();
            this.panelBonos = new System.Windows.Forms.Panel();
            this.panel15.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridProductos)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel15
            // 
            this.panel15.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.panel15.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel15.Controls.Add(this.panel2);
            this.panel15.Controls.Add(this.label13);
            this.panel15.Controls.Add(this.gridProductos);
            this.panel15.Location = new System.Drawing.Point(24, 26);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(717, 417);
            this.panel15.TabIndex = 155;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblContratado);
            this.panel2.Controls.Add(this.lblProducto);
            this.panel2.Controls.Add(this.progressBar);
            this.panel2.Controls.Add(this.lblDocsUsados);
            this.panel2.Controls.Add(this.lblLeyendaVerde);
            this.panel2.Controls.Add(this.linkUpgrade);
            this.panel2.Controls.Add(this.linkRenovar);
            this.panel2.Controls.Add(this.linkUpgradeDocs);
            this.panel2.Controls.Add(this.lblTextoEspacioSinUtilizar);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.lblLeyendaGris);
            this.panel2.Controls.Add(this.lblDocumentosLibres);
            this.panel2.Controls.Add(this.lblFechaLicencia);
            this.panel2.Location = new System.Drawing.Point(14, 47);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(686, 132);
            this.panel2.TabIndex = 164;
            // 
            // lblContratado
            // 
            this.lblContratado.AutoSize = true;
            this.lblContratado.Location = new System.Drawing.Point(174, 24);
            this.lblContratado.Name = "lblContratado";
            this.lblContratado.Size = new System.Drawing.Size(126, 13);
            this.lblContratado.TabIndex = 149;
            this.lblContratado.Text = "contratado hasta el día";
            // 
            // lblProducto
            // 
            this.lblProducto.AutoSize = true;
            this.lblProducto.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProducto.Location = new System.Drawing.Point(19, 22);
            this.lblProducto.Name = "lblProducto";
            this.lblProducto.Size = new System.Drawing.Size(111, 15);
            this.lblProducto.TabIndex = 148;
            this.lblProducto.Text = "Lanrato 2k - 1 mes";
            this.lblProducto.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(22, 59);
            this.progressBar.MarqueeAnimationSpeed = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(646, 20);
            this.progressBar.TabIndex = 136;
            // 
            // lblDocsUsados
            // 
            this.lblDocsUsados.AutoSize = true;
            this.lblDocsUsados.Location = new System.Drawing.Point(263, 94);
            this.lblDocsUsados.Name = "lblDocsUsados";
            this.lblDocsUsados.Size = new System.Drawing.Size(19, 13);
            this.lblDocsUsados.TabIndex = 157;
            this.lblDocsUsados.Text = "(0)";
            this.lblDocsUsados.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLeyendaVerde
            // 
            this.lblLeyendaVerde.BackColor = System.Drawing.Color.Lime;
            this.lblLeyendaVerde.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLeyendaVerde.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLeyendaVerde.Location = new System.Drawing.Point(103, 91);
            this.lblLeyendaVerde.Name = "lblLeyendaVerde";
            this.lblLeyendaVerde.Size = new System.Drawing.Size(18, 18);
            this.lblLeyendaVerde.TabIndex = 137;
            // 
            // linkUpgrade
            // 
            this.linkUpgrade.AutoSize = true;
            this.linkUpgrade.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkUpgrade.Location = new System.Drawing.Point(524, 24);
            this.linkUpgrade.Name = "linkUpgrade";
            this.linkUpgrade.Size = new System.Drawing.Size(144, 13);
            this.linkUpgrade.TabIndex = 147;
            this.linkUpgrade.TabStop = true;
            this.linkUpgrade.Text = "Cambiar cuenta y duración";
            this.linkUpgrade.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUpgrade_LinkClicked);
            // 
            // linkRenovar
            // 
            this.linkRenovar.AutoSize = true;
            this.linkRenovar.Location = new System.Drawing.Point(400, 24);
            this.linkRenovar.Name = "linkRenovar";
            this.linkRenovar.Size = new System.Drawing.Size(47, 13);
            this.linkRenovar.TabIndex = 151;
            this.linkRenovar.TabStop = true;
            this.linkRenovar.Text = "Renovar";
            this.linkRenovar.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRenovar_LinkClicked);
            // 
            // linkUpgradeDocs
            // 
            this.linkUpgradeDocs.AutoSize = true;
            this.linkUpgradeDocs.Location = new System.Drawing.Point(562, 94);
            this.linkUpgradeDocs.Name = "linkUpgradeDocs";
            this.linkUpgradeDocs.Size = new System.Drawing.Size(106, 13);
            this.linkUpgradeDocs.TabIndex = 152;
            this.linkUpgradeDocs.TabStop = true;
            this.linkUpgradeDocs.Text = "Ampliar documentos";
            this.linkUpgradeDocs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUpgradeDocs_LinkClicked);
            // 
            // lblTextoEspacioSinUtilizar
            // 
            this.lblTextoEspacioSinUtilizar.AutoSize = true;
            this.lblTextoEspacioSinUtilizar.Location = new System.Drawing.Point(405, 94);
            this.lblTextoEspacioSinUtilizar.Name = "lblTextoEspacioSinUtilizar";
            this.lblTextoEspacioSinUtilizar.Size = new System.Drawing.Size(102, 13);
            this.lblTextoEspacioSinUtilizar.TabIndex = 138;
            this.lblTextoEspacioSinUtilizar.Text = "Espacio sin utilizar";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(125, 94);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(140, 13);
            this.label4.TabIndex = 156;
            this.label4.Text = "Documentos en tu cuenta";
            // 
            // lblLeyendaGris
            // 
            this.lblLeyendaGris.BackColor = System.Drawing.Color.DarkGray;
            this.lblLeyendaGris.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLeyendaGris.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLeyendaGris.Location = new System.Drawing.Point(383, 92);
            this.lblLeyendaGris.Name = "lblLeyendaGris";
            this.lblLeyendaGris.Size = new System.Drawing.Size(18, 18);
            this.lblLeyendaGris.TabIndex = 139;
            // 
            // lblDocumentosLibres
            // 
            this.lblDocumentosLibres.AutoSize = true;
            this.lblDocumentosLibres.Location = new System.Drawing.Point(504, 94);
            this.lblDocumentosLibres.Name = "lblDocumentosLibres";
            this.lblDocumentosLibres.Size = new System.Drawing.Size(19, 13);
            this.lblDocumentosLibres.TabIndex = 155;
            this.lblDocumentosLibres.Text = "(0)";
            this.lblDocumentosLibres.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFechaLicencia
            // 
            this.lblFechaLicencia.Location = new System.Drawing.Point(318, 20);
            this.lblFechaLicencia.Name = "lblFechaLicencia";
            this.lblFechaLicencia.Size = new System.Drawing.Size(69, 20);
            this.lblFechaLicencia.TabIndex = 150;
            this.lblFechaLicencia.Text = "00/00/0000";
            this.lblFechaLicencia.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label13.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label13.Location = new System.Drawing.Point(11, 15);
            this.label13.MaximumSize = new System.Drawing.Size(752, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(149, 15);
            this.label13.TabIndex = 163;
            this.label13.Text = "Vista general de la cuenta";
            // 
            // gridProductos
            // 
            this.gridProductos.AllowEditing = false;
            this.gridProductos.BackColor = System.Drawing.Color.White;
            this.gridProductos.ColumnInfo = "5,0,0,0,0,105,Columns:";
            this.gridProductos.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.gridProductos.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
            this.gridProductos.Location = new System.Drawing.Point(14, 196);
            this.gridProductos.Name = "gridProductos";
            this.gridProductos.Rows.Count = 5;
            this.gridProductos.Rows.DefaultSize = 21;
            this.gridProductos.Rows.MinSize = 22;
            this.gridProductos.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.gridProductos.Size = new System.Drawing.Size(686, 185);
            this.gridProductos.StyleInfo = resources.GetString("gridProductos.StyleInfo");
            this.gridProductos.TabIndex = 162;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.linkNumSerie);
            this.panel1.Controls.Add(this.panelBonos);
            this.panel1.Controls.Add(this.panel15);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(772, 487);
            this.panel1.TabIndex = 159;
            // 
            // linkNumSerie
            // 
            this.linkNumSerie.AutoSize = true;
            this.linkNumSerie.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkNumSerie.Location = new System.Drawing.Point(21, 457);
            this.linkNumSerie.Name = "linkNumSerie";
            this.linkNumSerie.Size = new System.Drawing.Size(142, 13);
            this.linkNumSerie.TabIndex = 155;
            this.linkNumSerie.TabStop = true;
            this.linkNumSerie.Text = "Activar códigos canjeables";
            this.linkNumSerie.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkNumSerie_LinkClicked);
            // 
            // panelBonos
            // 
            this.panelBonos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBonos.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelBonos.Location = new System.Drawing.Point(541, 449);
            this.panelBonos.Name = "panelBonos";
            this.panelBonos.Size = new System.Drawing.Size(200, 30);
            this.panelBonos.TabIndex = 160;
            this.panelBonos.Click += new System.EventHandler(this.panelBonos_Click);
            // 
            // OverviewLanrato
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "OverviewLanrato";
            this.Size = new System.Drawing.Size(772, 487);
            this.panel15.ResumeLayout(false);
            this.panel15.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridProductos)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Label lblFechaLicencia;
        private System.Windows.Forms.Label lblContratado;
        private System.Windows.Forms.LinkLabel linkUpgrade;
        private System.Windows.Forms.Label lblProducto;
        private System.Windows.Forms.Label lblDocsUsados;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblDocumentosLibres;
        private System.Windows.Forms.Label lblLeyendaGris;
        private System.Windows.Forms.Label lblTextoEspacioSinUtilizar;
        private System.Windows.Forms.Label lblLeyendaVerde;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel linkNumSerie;
        private C1.Win.C1FlexGrid.C1FlexGrid gridProductos;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.LinkLabel linkRenovar;
        private System.Windows.Forms.LinkLabel linkUpgradeDocs;
        private System.Windows.Forms.Panel panelBonos;
    }
}
