namespace Elredor.IULanrato
{
    partial class FrmInvoiceConflict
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmInvoiceConflict));
            this.tabs = new C1.Win.C1Command.C1DockingTab();
            this.tabLocal = new C1.Win.C1Command.C1DockingTabPage();
            this.dummyTextBox = new System.Windows.Forms.TextBox();
            this.transparentPanelLocal = new Elredor.Common.Controls.TransparentPanel();
            this.semanticInvoiceEditorLocal = new Elredor.IUContamatica.SemanticInvoiceEditor();
            this.tabServidor = new C1.Win.C1Command.C1DockingTabPage();
            this.transparentPanelServidor = new Elredor.Common.Controls.TransparentPanel();
            this.semanticInvoiceEditorServidor = new Elredor.IUContamatica.SemanticInvoiceEditor();
            this.c1Ribbon = new C1.Win.C1Ribbon.C1Ribbon();
            this.ribbonApplicationMenu1 = new C1.Win.C1Ribbon.RibbonApplicationMenu();
            this.ribbonConfigToolBar1 = new C1.Win.C1Ribbon.RibbonConfigToolBar();
            this.ribbonQat1 = new C1.Win.C1Ribbon.RibbonQat();
            this.ribbonTabLocal = new C1.Win.C1Ribbon.RibbonTab();
            this.ribbonGroup1 = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnUseLocal = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnDeleteLocal = new C1.Win.C1Ribbon.RibbonButton();
            this.ribbonGroup21 = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnAyudaDocuemtos = new C1.Win.C1Ribbon.RibbonButton();
            this.ribbonTabServer = new C1.Win.C1Ribbon.RibbonTab();
            this.ribbonGroup2 = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnUseServer = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtnDeleteServer = new C1.Win.C1Ribbon.RibbonButton();
            this.ribbonGroup211 = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnAyudaDocuemtos1 = new C1.Win.C1Ribbon.RibbonButton();
            this.c1StatusBar = new C1.Win.C1Ribbon.C1StatusBar();
            this.rbLabelFilterSummary = new C1.Win.C1Ribbon.RibbonLabel();
            this.lblDescargando = new C1.Win.C1Ribbon.RibbonLabel();
            this.ProgressBar = new C1.Win.C1Ribbon.RibbonProgressBar();
            this.lblZoom2 = new C1.Win.C1Ribbon.RibbonLabel();
            this.lblZoom = new C1.Win.C1Ribbon.RibbonLabel();
            this.ribbonToggleButton312 = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.ribbonToggleButton311 = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.ribbonToggleButton31 = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.lblZoom1 = new C1.Win.C1Ribbon.RibbonLabel();
            this.zoomTrackBar = new C1.Win.C1Ribbon.RibbonTrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.tabs)).BeginInit();
            this.tabs.SuspendLayout();
            this.tabLocal.SuspendLayout();
            this.tabServidor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar)).BeginInit();
            this.SuspendLayout();
            // 
            // tabs
            // 
            this.tabs.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabs.Controls.Add(this.tabLocal);
            this.tabs.Controls.Add(this.tabServidor);
            this.tabs.ItemSize = new System.Drawing.Size(1, 1);
            this.tabs.Location = new System.Drawing.Point(2, 156);
            this.tabs.Name = "tabs";
            this.tabs.Size = new System.Drawing.Size(1094, 589);
            this.tabs.TabIndex = 1;
            this.tabs.TabsSpacing = 5;
            this.tabs.TabStyle = C1.Win.C1Command.TabStyleEnum.Office2007;
            this.tabs.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2007Blue;
            // 
            // tabLocal
            // 
            this.tabLocal.Controls.Add(this.dummyTextBox);
            this.tabLocal.Controls.Add(this.transparentPanelLocal);
            this.tabLocal.Controls.Add(this.semanticInvoiceEditorLocal);
            this.tabLocal.Location = new System.Drawing.Point(1, 1);
            this.tabLocal.Name = "tabLocal";
            this.tabLocal.Size = new System.Drawing.Size(1092, 584);
            this.tabLocal.TabIndex = 0;
            this.tabLocal.Text = "Versión Local";
            // 
            // dummyTextBox
            // 
            this.dummyTextBox.Location = new System.Drawing.Point(0, 0);
            this.dummyTextBox.Name = "dummyTextBox";
            this.dummyTextBox.Size = new System.Drawing.Size(0, 20);
            this.dummyTextBox.TabIndex = 1;
            // 
            // transparentPanelLocal
            // 
            this.transparentPanelLocal.Location = new System.Drawing.Point(3, 0);
            this.transparentPanelLocal.Name = "transparentPanelLocal";
            this.transparentPanelLocal.Size = new System.Drawing.Size(421, 606);
            this.transparentPanelLocal.TabIndex = 7;
            // 
            // semanticInvoiceEditorLocal
            // 
            this.semanticInvoiceEditorLocal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.semanticInvoiceEditorLocal.BGColorDisabledField = System.Drawing.Color.Empty;
            this.semanticInvoiceEditorLocal.BGColorNormalField = System.Drawing.Color.White;
            this.semanticInvoiceEditorLocal.BGColorSelectedField = System.Drawing.Color.Orange;
            this.semanticInvoiceEditorLocal.BGColorSuggestedField = System.Drawing.Color.YellowGreen;
            this.semanticInvoiceEditorLocal.BGColorWrongField = System.Drawing.Color.Red;
            this.semanticInvoiceEditorLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.semanticInvoiceEditorLocal.Location = new System.Drawing.Point(0, 0);
            this.semanticInvoiceEditorLocal.Name = "semanticInvoiceEditorLocal";
            this.semanticInvoiceEditorLocal.ShowAccountingFields = false;
            this.semanticInvoiceEditorLocal.ShowAllRegions = false;
            this.semanticInvoiceEditorLocal.Size = new System.Drawing.Size(1092, 584);
            this.semanticInvoiceEditorLocal.TabIndex = 999;
            this.semanticInvoiceEditorLocal.UseOCRRegions = true;
            // 
            // tabServidor
            // 
            this.tabServidor.Controls.Add(this.transparentPanelServidor);
            this.tabServidor.Controls.Add(this.semanticInvoiceEditorServidor);
            this.tabServidor.Location = new System.Drawing.Point(1, 1);
            this.tabServidor.Name = "tabServidor";
            this.tabServidor.Size = new System.Drawing.Size(1092, 584);
            this.tabServidor.TabIndex = 1;
            this.tabServidor.Text = "Versión Servidor";
            // 
            // transparentPanelServidor
            // 
            this.transparentPanelServidor.Location = new System.Drawing.Point(-1, 0);
            this.transparentPanelServidor.Name = "transparentPanelServidor";
            this.transparentPanelServidor.Size = new System.Drawing.Size(421, 606);
            this.transparentPanelServidor.TabIndex = 10;
            // 
            // semanticInvoiceEditorServidor
            // 
            this.semanticInvoiceEditorServidor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.semanticInvoiceEditorServidor.BGColorDisabledField = System.Drawing.Color.Empty;
            this.semanticInvoiceEditorServidor.BGColorNormalField = System.Drawing.Color.White;
            this.semanticInvoiceEditorServidor.BGColorSelectedField = System.Drawing.Color.Orange;
            this.semanticInvoiceEditorServidor.BGColorSuggestedField = System.Drawing.Color.YellowGreen;
            this.semanticInvoiceEditorServidor.BGColorWrongField = System.Drawing.Color.Red;
            this.semanticInvoiceEditorServidor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.semanticInvoiceEditorServidor.Location = new System.Drawing.Point(0, 0);
            this.semanticInvoiceEditorServidor.Name = "semanticInvoiceEditorServidor";
            this.semanticInvoiceEditorServidor.ShowAccountingFields = false;
            this.semanticInvoiceEditorServidor.ShowAllRegions = false;
            this.semanticInvoiceEditorServidor.Size = new System.Drawing.Size(1092, 584);
            this.semanticInvoiceEditorServidor.TabIndex = 9;
            this.semanticInvoiceEditorServidor.UseOCRRegions = true;
            // 
            // c1Ribbon
            // 
            this.c1Ribbon.ApplicationMenuHolder = this.ribbonApplicationMenu1;
            this.c1Ribbon.ConfigToolBarHolder = this.ribbonConfigToolBar1;
            this.c1Ribbon.Name = "c1Ribbon";
            this.c1Ribbon.QatHolder = this.ribbonQat1;
            this.c1Ribbon.Tabs.Add(this.ribbonTabLocal);
            this.c1Ribbon.Tabs.Add(this.ribbonTabServer);
            // 
            // ribbonApplicationMenu1
            // 
            this.ribbonApplicationMenu1.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonApplicationMenu1.LargeImage")));
            this.ribbonApplicationMenu1.Name = "ribbonApplicationMenu1";
            // 
            // ribbonConfigToolBar1
            // 
            this.ribbonConfigToolBar1.Name = "ribbonConfigToolBar1";
            // 
            // ribbonQat1
            // 
            this.ribbonQat1.Name = "ribbonQat1";
            this.ribbonQat1.Visible = false;
            // 
            // ribbonTabLocal
            // 
            this.ribbonTabLocal.Groups.Add(this.ribbonGroup1);
            this.ribbonTabLocal.Groups.Add(this.ribbonGroup21);
            this.ribbonTabLocal.Name = "ribbonTabLocal";
            this.ribbonTabLocal.Text = "Tu versión";
            // 
            // ribbonGroup1
            // 
            this.ribbonGroup1.Items.Add(this.rbtnUseLocal);
            this.ribbonGroup1.Items.Add(this.rbtnDeleteLocal);
            this.ribbonGroup1.Name = "ribbonGroup1";
            this.ribbonGroup1.Text = "Resolver conflicto";
            // 
            // rbtnUseLocal
            // 
            this.rbtnUseLocal.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnUseLocal.LargeImage")));
            this.rbtnUseLocal.Name = "rbtnUseLocal";
            this.rbtnUseLocal.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnUseLocal.SmallImage")));
            this.rbtnUseLocal.Text = "Mantener tu versión";
            // 
            // rbtnDeleteLocal
            // 
            this.rbtnDeleteLocal.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnDeleteLocal.LargeImage")));
            this.rbtnDeleteLocal.Name = "rbtnDeleteLocal";
            this.rbtnDeleteLocal.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnDeleteLocal.SmallImage")));
            this.rbtnDeleteLocal.Text = "Eliminar el documento";
            // 
            // ribbonGroup21
            // 
            this.ribbonGroup21.Items.Add(this.rbtnAyudaDocuemtos);
            this.ribbonGroup21.Name = "ribbonGroup21";
            this.ribbonGroup21.Text = "Ayuda";
            // 
            // rbtnAyudaDocuemtos
            // 
            this.rbtnAyudaDocuemtos.Name = "rbtnAyudaDocuemtos";
            this.rbtnAyudaDocuemtos.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnAyudaDocuemtos.SmallImage")));
            // 
            // ribbonTabServer
            // 
            this.ribbonTabServer.Groups.Add(this.ribbonGroup2);
            this.ribbonTabServer.Groups.Add(this.ribbonGroup211);
            this.ribbonTabServer.Name = "ribbonTabServer";
            this.ribbonTabServer.Text = "Versión en la nube";
            // 
            // ribbonGroup2
            // 
            this.ribbonGroup2.Items.Add(this.rbtnUseServer);
            this.ribbonGroup2.Items.Add(this.rbtnDeleteServer);
            this.ribbonGroup2.Name = "ribbonGroup2";
            this.ribbonGroup2.Text = "Resolver conflicto";
            // 
            // rbtnUseServer
            // 
            this.rbtnUseServer.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnUseServer.LargeImage")));
            this.rbtnUseServer.Name = "rbtnUseServer";
            this.rbtnUseServer.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnUseServer.SmallImage")));
            this.rbtnUseServer.Text = "Usar esta versión";
            // 
            // rbtnDeleteServer
            // 
            this.rbtnDeleteServer.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtnDeleteServer.LargeImage")));
            this.rbtnDeleteServer.Name = "rbtnDeleteServer";
            this.rbtnDeleteServer.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnDeleteServer.SmallImage")));
            this.rbtnDeleteServer.Text = "Eliminar el documento";
            // 
            // ribbonGroup211
            // 
            this.ribbonGroup211.Items.Add(this.rbtnAyudaDocuemtos1);
            this.ribbonGroup211.Name = "ribbonGroup211";
            this.ribbonGroup211.Text = "Ayuda";
            // 
            // rbtnAyudaDocuemtos1
            // 
            this.rbtnAyudaDocuemtos1.Name = "rbtnAyudaDocuemtos1";
            this.rbtnAyudaDocuemtos1.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtnAyudaDocuemtos1.SmallImage")));
            // 
            // c1StatusBar
            // 
            this.c1StatusBar.CausesValidation = false;
            this.c1StatusBar.LeftPaneItems.Add(this.rbLabelFilterSummary);
            this.c1StatusBar.Name = "c1StatusBar";
            this.c1StatusBar.RightPaneItems.Add(this.lblDescargando);
            this.c1StatusBar.RightPaneItems.Add(this.ProgressBar);
            this.c1StatusBar.RightPaneItems.Add(this.lblZoom2);
            this.c1StatusBar.RightPaneItems.Add(this.lblZoom);
            this.c1StatusBar.RightPaneItems.Add(this.ribbonToggleButton312);
            this.c1StatusBar.RightPaneItems.Add(this.ribbonToggleButton311);
            this.c1StatusBar.RightPaneItems.Add(this.ribbonToggleButton31);
            this.c1StatusBar.RightPaneItems.Add(this.lblZoom1);
            this.c1StatusBar.RightPaneItems.Add(this.zoomTrackBar);
            this.c1StatusBar.SizingGrip = false;
            // 
            // rbLabelFilterSummary
            // 
            this.rbLabelFilterSummary.Name = "rbLabelFilterSummary";
            // 
            // lblDescargando
            // 
            this.lblDescargando.Name = "lblDescargando";
            this.lblDescargando.Text = "Descargando documento...";
            this.lblDescargando.Visible = false;
            // 
            // ProgressBar
            // 
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Step = 100;
            this.ProgressBar.Visible = false;
            // 
            // lblZoom2
            // 
            this.lblZoom2.Name = "lblZoom2";
            // 
            // lblZoom
            // 
            this.lblZoom.Name = "lblZoom";
            // 
            // ribbonToggleButton312
            // 
            this.ribbonToggleButton312.Name = "ribbonToggleButton312";
            this.ribbonToggleButton312.Pressed = true;
            this.ribbonToggleButton312.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonToggleButton312.SmallImage")));
            this.ribbonToggleButton312.ToggleGroupName = "DocumentView";
            this.ribbonToggleButton312.ToolTip = "Mostrar página completa";
            this.ribbonToggleButton312.Visible = false;
            // 
            // ribbonToggleButton311
            // 
            this.ribbonToggleButton311.Name = "ribbonToggleButton311";
            this.ribbonToggleButton311.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonToggleButton311.SmallImage")));
            this.ribbonToggleButton311.ToggleGroupName = "DocumentView";
            this.ribbonToggleButton311.ToolTip = "Ajustar al alto";
            this.ribbonToggleButton311.Visible = false;
            // 
            // ribbonToggleButton31
            // 
            this.ribbonToggleButton31.Name = "ribbonToggleButton31";
            this.ribbonToggleButton31.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonToggleButton31.SmallImage")));
            this.ribbonToggleButton31.ToggleGroupName = "DocumentView";
            this.ribbonToggleButton31.ToolTip = "Ajustar al ancho";
            this.ribbonToggleButton31.Visible = false;
            // 
            // lblZoom1
            // 
            this.lblZoom1.Name = "lblZoom1";
            this.lblZoom1.Text = "100%";
            this.lblZoom1.Visible = false;
            // 
            // zoomTrackBar
            // 
            this.zoomTrackBar.Description = "Zoom";
            this.zoomTrackBar.Maximum = 400;
            this.zoomTrackBar.Minimum = 10;
            this.zoomTrackBar.Name = "zoomTrackBar";
            this.zoomTrackBar.TickFrequency = 400;
            this.zoomTrackBar.Value = 100;
            this.zoomTrackBar.Visible = false;
            this.zoomTrackBar.Width = 130;
            // 
            // FrmInvoiceConflict
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1097, 766);
            this.Controls.Add(this.c1StatusBar);
            this.Controls.Add(this.c1Ribbon);
            this.Controls.Add(this.tabs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "FrmInvoiceConflict";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Conflicto de versiones";
            ((System.ComponentModel.ISupportInitialize)(this.tabs)).EndInit();
            this.tabs.ResumeLayout(false);
            this.tabLocal.ResumeLayout(false);
            this.tabLocal.PerformLayout();
            this.tabServidor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private C1.Win.C1Command.C1DockingTab tabs;
        private C1.Win.C1Command.C1DockingTabPage tabLocal;
        private C1.Win.C1Command.C1DockingTabPage tabServidor;
        private Elredor.IUContamatica.SemanticInvoiceEditor semanticInvoiceEditorLocal;
        private Elredor.IUContamatica.SemanticInvoiceEditor semanticInvoiceEditorServidor;
        private C1.Win.C1Ribbon.C1Ribbon c1Ribbon;
        private C1.Win.C1Ribbon.RibbonApplicationMenu ribbonApplicationMenu1;
        private C1.Win.C1Ribbon.RibbonConfigToolBar ribbonConfigToolBar1;
        private C1.Win.C1Ribbon.RibbonQat ribbonQat1;
        private C1.Win.C1Ribbon.RibbonTab ribbonTabLocal;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup1;
        private C1.Win.C1Ribbon.RibbonButton rbtnUseLocal;
        private C1.Win.C1Ribbon.RibbonTab ribbonTabServer;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup2;
        private C1.Win.C1Ribbon.RibbonButton rbtnUseServer;
        private Elredor.Common.Controls.TransparentPanel transparentPanelLocal;
        private Elredor.Common.Controls.TransparentPanel transparentPanelServidor;
        private System.Windows.Forms.TextBox dummyTextBox;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup21;
        private C1.Win.C1Ribbon.RibbonButton rbtnAyudaDocuemtos;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup211;
        private C1.Win.C1Ribbon.RibbonButton rbtnAyudaDocuemtos1;
        private C1.Win.C1Ribbon.C1StatusBar c1StatusBar;
        private C1.Win.C1Ribbon.RibbonLabel rbLabelFilterSummary;
        private C1.Win.C1Ribbon.RibbonLabel lblDescargando;
        private C1.Win.C1Ribbon.RibbonProgressBar ProgressBar;
        private C1.Win.C1Ribbon.RibbonLabel lblZoom2;
        private C1.Win.C1Ribbon.RibbonLabel lblZoom;
        private C1.Win.C1Ribbon.RibbonToggleButton ribbonToggleButton312;
        private C1.Win.C1Ribbon.RibbonToggleButton ribbonToggleButton311;
        private C1.Win.C1Ribbon.RibbonToggleButton ribbonToggleButton31;
        private C1.Win.C1Ribbon.RibbonLabel lblZoom1;
        private C1.Win.C1Ribbon.RibbonTrackBar zoomTrackBar;
        private C1.Win.C1Ribbon.RibbonButton rbtnDeleteLocal;
        private C1.Win.C1Ribbon.RibbonButton rbtnDeleteServer;
    }
}
