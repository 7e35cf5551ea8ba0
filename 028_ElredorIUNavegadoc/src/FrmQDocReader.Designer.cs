namespace Elredor.IUNavegadoc
{
   public class FrmQDocReader : C1.Win.C1Ribbon.C1RibbonForm
   {
      /// <summary>
      /// Variabile di progettazione necessaria.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      public FrmQDocReader()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Pulire le risorse in uso.
      /// </summary>
      /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmQDocReader));
            this.c1Ribbon1 = new C1.Win.C1Ribbon.C1Ribbon();
            this.office12ApplicationMenu1 = new C1.Win.C1Ribbon.RibbonApplicationMenu();
            this.office12ConfigToolBar1 = new C1.Win.C1Ribbon.RibbonConfigToolBar();
            this.office12Qat1 = new C1.Win.C1Ribbon.RibbonQat();
            this.ribbonTab2 = new C1.Win.C1Ribbon.RibbonTab();
            this.ribbonGroup3 = new C1.Win.C1Ribbon.RibbonGroup();
            this.ribbonToolBar1 = new C1.Win.C1Ribbon.RibbonToolBar();
            this.btnOpenDoc = new C1.Win.C1Ribbon.RibbonButton();
            this.btnPreview = new C1.Win.C1Ribbon.RibbonButton();
            this.ribbonGroup1 = new C1.Win.C1Ribbon.RibbonGroup();
            this.toggUncheckedFields = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.toggUnapprovedFields = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.ribbonGroup2 = new C1.Win.C1Ribbon.RibbonGroup();
            this.tbZoom = new C1.Win.C1Ribbon.RibbonToolBar();
            this.lStatoZoom = new C1.Win.C1Ribbon.RibbonLabel();
            this.btnZoomIn = new C1.Win.C1Ribbon.RibbonButton();
            this.btnZoomOut = new C1.Win.C1Ribbon.RibbonButton();
            this.tbRegion = new C1.Win.C1Ribbon.RibbonToolBar();
            this.lSZoomRegion = new C1.Win.C1Ribbon.RibbonLabel();
            this.btnZoomPrevRegion = new C1.Win.C1Ribbon.RibbonButton();
            this.btnZoomNextRegion = new C1.Win.C1Ribbon.RibbonButton();
            this.ribbonGroup4 = new C1.Win.C1Ribbon.RibbonGroup();
            this.btn_ShowMap = new C1.Win.C1Ribbon.RibbonButton();
            this.c1SemanticDocumentEditor1 = new Elredor.IUContamatica.SemanticInvoiceValidator();
            this.c1StatusBar1 = new C1.Win.C1Ribbon.C1StatusBar();
            this.lStatusBarL = new C1.Win.C1Ribbon.RibbonButton();
            this.lStatusBarC1 = new C1.Win.C1Ribbon.RibbonSeparator();
            this.lStatusBarC2 = new C1.Win.C1Ribbon.RibbonLabel();
            this.rbConfig = new C1.Win.C1Ribbon.RibbonButton();
            this.tabProcessing = new C1.Win.C1Ribbon.RibbonGroup();
            this.toolProcess = new C1.Win.C1Ribbon.RibbonToolBar();
            this.btnDeleteInvoice = new C1.Win.C1Ribbon.RibbonButton();
            this.btnProcess = new C1.Win.C1Ribbon.RibbonButton();
            this.btnApprove = new C1.Win.C1Ribbon.RibbonButton();
            this.btnReject = new C1.Win.C1Ribbon.RibbonButton();
            this.ribbonSeparator1 = new C1.Win.C1Ribbon.RibbonSeparator();
            this.Eliminafatturanavegadoc = new C1.Win.C1Ribbon.RibbonButton();
            this.btnShow = new C1.Win.C1Ribbon.RibbonButton();
            ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // c1Ribbon1
            // 
            this.c1Ribbon1.ApplicationMenuHolder = this.office12ApplicationMenu1;
            this.c1Ribbon1.ConfigToolBarHolder = this.office12ConfigToolBar1;
            this.c1Ribbon1.Name = "c1Ribbon1";
            this.c1Ribbon1.QatHolder = this.office12Qat1;
            this.c1Ribbon1.Tabs.Add(this.ribbonTab2);
            // 
            // office12ApplicationMenu1
            // 
            this.office12ApplicationMenu1.LargeImage = ((System.Drawing.Image)(resources.GetObject("office12ApplicationMenu1.LargeImage")));
            this.office12ApplicationMenu1.Name = "office12ApplicationMenu1";
            // 
            // office12ConfigToolBar1
            // 
            this.office12ConfigToolBar1.Name = "office12ConfigToolBar1";
            // 
            // office12Qat1
            // 
            this.office12Qat1.Name = "office12Qat1";
            this.office12Qat1.Visible = false;
            // 
            // ribbonTab2
            // 
            this.ribbonTab2.Groups.Add(this.tabProcessing);
            this.ribbonTab2.Groups.Add(this.ribbonGroup3);
            this.ribbonTab2.Groups.Add(this.ribbonGroup1);
            this.ribbonTab2.Groups.Add(this.ribbonGroup2);
            this.ribbonTab2.Groups.Add(this.ribbonGroup4);
            this.ribbonTab2.Name = "ribbonTab2";
            this.ribbonTab2.Text = "Contamatica";
            // 
            // ribbonGroup3
            // 
            this.ribbonGroup3.Items.Add(this.ribbonToolBar1);
            this.ribbonGroup3.Items.Add(this.rbConfig);
            this.ribbonGroup3.Items.Add(this.btnOpenDoc);
            this.ribbonGroup3.Items.Add(this.btnPreview);
            this.ribbonGroup3.Items.Add(this.ribbonSeparator1);
            this.ribbonGroup3.Items.Add(this.btnReject);
            this.ribbonGroup3.Items.Add(this.Eliminafatturanavegadoc);
            this.ribbonGroup3.Items.Add(this.btnShow);
            this.ribbonGroup3.Name = "ribbonGroup3";
            this.ribbonGroup3.Text = "Document";
            // 
            // ribbonToolBar1
            // 
            this.ribbonToolBar1.Name = "ribbonToolBar1";
            // 
            // btnOpenDoc
            // 
            this.btnOpenDoc.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnOpenDoc.LargeImage")));
            this.btnOpenDoc.Name = "btnOpenDoc";
            this.btnOpenDoc.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnOpenDoc.SmallImage")));
            this.btnOpenDoc.Text = "Open";
            this.btnOpenDoc.ToolTip = "Open document";
            // 
            // btnPreview
            // 
            this.btnPreview.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnPreview.LargeImage")));
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnPreview.SmallImage")));
            this.btnPreview.Text = "Preview";
            this.btnPreview.Visible = false;
            // 
            // ribbonGroup1
            // 
            this.ribbonGroup1.Items.Add(this.toggUncheckedFields);
            this.ribbonGroup1.Items.Add(this.toggUnapprovedFields);
            this.ribbonGroup1.Name = "ribbonGroup1";
            this.ribbonGroup1.Text = "Show";
            // 
            // toggUncheckedFields
            // 
            this.toggUncheckedFields.LargeImage = ((System.Drawing.Image)(resources.GetObject("toggUncheckedFields.LargeImage")));
            this.toggUncheckedFields.Name = "toggUncheckedFields";
            this.toggUncheckedFields.SmallImage = ((System.Drawing.Image)(resources.GetObject("toggUncheckedFields.SmallImage")));
            this.toggUncheckedFields.Text = "Not validated";
            // 
            // toggUnapprovedFields
            // 
            this.toggUnapprovedFields.LargeImage = ((System.Drawing.Image)(resources.GetObject("toggUnapprovedFields.LargeImage")));
            this.toggUnapprovedFields.Name = "toggUnapprovedFields";
            this.toggUnapprovedFields.SmallImage = ((System.Drawing.Image)(resources.GetObject("toggUnapprovedFields.SmallImage")));
            this.toggUnapprovedFields.Text = "Not approved";
            // 
            // ribbonGroup2
            // 
            this.ribbonGroup2.Items.Add(this.tbZoom);
            this.ribbonGroup2.Items.Add(this.tbRegion);
            this.ribbonGroup2.Name = "ribbonGroup2";
            this.ribbonGroup2.Text = "Zoom";
            // 
            // tbZoom
            // 
            this.tbZoom.Items.Add(this.lStatoZoom);
            this.tbZoom.Items.Add(this.btnZoomIn);
            this.tbZoom.Items.Add(this.btnZoomOut);
            this.tbZoom.Name = "tbZoom";
            // 
            // lStatoZoom
            // 
            this.lStatoZoom.Name = "lStatoZoom";
            this.lStatoZoom.Text = "100%";
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.SmallImage")));
            this.btnZoomIn.ToolTip = "Zoom in";
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.SmallImage")));
            this.btnZoomOut.ToolTip = "Zoom out";
            // 
            // tbRegion
            // 
            this.tbRegion.Items.Add(this.lSZoomRegion);
            this.tbRegion.Items.Add(this.btnZoomPrevRegion);
            this.tbRegion.Items.Add(this.btnZoomNextRegion);
            this.tbRegion.Name = "tbRegion";
            // 
            // lSZoomRegion
            // 
            this.lSZoomRegion.Name = "lSZoomRegion";
            this.lSZoomRegion.Text = "%";
            // 
            // btnZoomPrevRegion
            // 
            this.btnZoomPrevRegion.Name = "btnZoomPrevRegion";
            this.btnZoomPrevRegion.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnZoomPrevRegion.SmallImage")));
            this.btnZoomPrevRegion.ToolTip = "Zoom previous region";
            // 
            // btnZoomNextRegion
            // 
            this.btnZoomNextRegion.Name = "btnZoomNextRegion";
            this.btnZoomNextRegion.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnZoomNextRegion.SmallImage")));
            this.btnZoomNextRegion.ToolTip = "Zoom next region";
            // 
            // ribbonGroup4
            // 
            this.ribbonGroup4.Items.Add(this.btn_ShowMap);
            this.ribbonGroup4.Name = "ribbonGroup4";
            this.ribbonGroup4.Text = "Mappa";
            // 
            // btn_ShowMap
            // 
            this.btn_ShowMap.Name = "btn_ShowMap";
            this.btn_ShowMap.SmallImage = ((System.Drawing.Image)(resources.GetObject("btn_ShowMap.SmallImage")));
            // 
            // c1SemanticDocumentEditor1
            // 
            this.c1SemanticDocumentEditor1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.c1SemanticDocumentEditor1.BGColorDisabledField = System.Drawing.Color.Empty;
            this.c1SemanticDocumentEditor1.BGColorNormalField = System.Drawing.Color.White;
            this.c1SemanticDocumentEditor1.BGColorSelectedField = System.Drawing.Color.Orange;
            this.c1SemanticDocumentEditor1.BGColorSuggestedField = System.Drawing.Color.YellowGreen;
            this.c1SemanticDocumentEditor1.BGColorWrongField = System.Drawing.Color.Red;
            this.c1SemanticDocumentEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1SemanticDocumentEditor1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.c1SemanticDocumentEditor1.Location = new System.Drawing.Point(0, 156);
            this.c1SemanticDocumentEditor1.Name = "c1SemanticDocumentEditor1";
            this.c1SemanticDocumentEditor1.ShowAllRegions = false;
            this.c1SemanticDocumentEditor1.Size = new System.Drawing.Size(1117, 589);
            this.c1SemanticDocumentEditor1.TabIndex = 10;
            this.c1SemanticDocumentEditor1.UseOCRRegions = true;
            // 
            // c1StatusBar1
            // 
            this.c1StatusBar1.LeftPaneItems.Add(this.lStatusBarL);
            this.c1StatusBar1.LeftPaneItems.Add(this.lStatusBarC1);
            this.c1StatusBar1.Name = "c1StatusBar1";
            this.c1StatusBar1.RightPaneItems.Add(this.lStatusBarC2);
            // 
            // lStatusBarL
            // 
            this.lStatusBarL.Name = "lStatusBarL";
            // 
            // lStatusBarC1
            // 
            this.lStatusBarC1.Name = "lStatusBarC1";
            // 
            // lStatusBarC2
            // 
            this.lStatusBarC2.Name = "lStatusBarC2";
            // 
            // rbConfig
            // 
            this.rbConfig.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbConfig.LargeImage")));
            this.rbConfig.Name = "rbConfig";
            this.rbConfig.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbConfig.SmallImage")));
            this.rbConfig.Text = "Apri da...";
            this.rbConfig.ToolTip = "Open document";
            // 
            // tabProcessing
            // 
            this.tabProcessing.Items.Add(this.toolProcess);
            this.tabProcessing.Items.Add(this.btnDeleteInvoice);
            this.tabProcessing.Items.Add(this.btnProcess);
            this.tabProcessing.Items.Add(this.btnApprove);
            this.tabProcessing.Name = "tabProcessing";
            this.tabProcessing.Text = "Processing";
            // 
            // toolProcess
            // 
            this.toolProcess.Name = "toolProcess";
            // 
            // btnDeleteInvoice
            // 
            this.btnDeleteInvoice.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnDeleteInvoice.LargeImage")));
            this.btnDeleteInvoice.Name = "btnDeleteInvoice";
            this.btnDeleteInvoice.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnDeleteInvoice.SmallImage")));
            this.btnDeleteInvoice.Text = "Reject";
            this.btnDeleteInvoice.ToolTip = "Open document";
            // 
            // btnProcess
            // 
            this.btnProcess.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnProcess.LargeImage")));
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnProcess.SmallImage")));
            this.btnProcess.Text = "Process";
            this.btnProcess.ToolTip = "Open document";
            // 
            // btnApprove
            // 
            this.btnApprove.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnApprove.LargeImage")));
            this.btnApprove.Name = "btnApprove";
            this.btnApprove.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnApprove.SmallImage")));
            this.btnApprove.Text = "Preview";
            this.btnApprove.Visible = false;
            // 
            // btnReject
            // 
            this.btnReject.Name = "btnReject";
            this.btnReject.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnReject.SmallImage")));
            this.btnReject.Text = "Reject";
            // 
            // ribbonSeparator1
            // 
            this.ribbonSeparator1.Name = "ribbonSeparator1";
            // 
            // btnShow
            // 
            this.btnShow.Name = "btnShow";
            this.btnShow.SmallImage = ((System.Drawing.Image)(resources.GetObject("btnShow.SmallImage")));
            this.btnShow.Text = "Visualizza";
            // 
            // Eliminafatturanavegadoc
            // 
            this.Eliminafatturanavegadoc.Name = "ribbonButton2";
            this.Eliminafatturanavegadoc.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButton2.SmallImage")));
            this.Eliminafatturanavegadoc.Text = "Elimina fatture pagate";
            // 
            // FrmQDocReader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1117, 745);
            this.Controls.Add(this.c1StatusBar1);
            this.Controls.Add(this.c1SemanticDocumentEditor1);
            this.Controls.Add(this.c1Ribbon1);
            this.Name = "FrmQDocReader";
            this.Text = "Navegadoc Automation";
            ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private C1.Win.C1Ribbon.C1Ribbon c1Ribbon1;
        private C1.Win.C1Ribbon.RibbonApplicationMenu office12ApplicationMenu1;
        private C1.Win.C1Ribbon.RibbonConfigToolBar office12ConfigToolBar1;
        private C1.Win.C1Ribbon.RibbonQat office12Qat1;
        private C1.Win.C1Ribbon.RibbonTab ribbonTab2;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup3;
        private C1.Win.C1Ribbon.RibbonToolBar ribbonToolBar1;
        private C1.Win.C1Ribbon.RibbonButton btnOpenDoc;
        private C1.Win.C1Ribbon.RibbonButton btnPreview;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup1;
        private C1.Win.C1Ribbon.RibbonToggleButton toggUncheckedFields;
        private C1.Win.C1Ribbon.RibbonToggleButton toggUnapprovedFields;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup2;
        private C1.Win.C1Ribbon.RibbonToolBar tbZoom;
        private C1.Win.C1Ribbon.RibbonLabel lStatoZoom;
        private C1.Win.C1Ribbon.RibbonButton btnZoomIn;
        private C1.Win.C1Ribbon.RibbonButton btnZoomOut;
        private C1.Win.C1Ribbon.RibbonToolBar tbRegion;
        private C1.Win.C1Ribbon.RibbonLabel lSZoomRegion;
        private C1.Win.C1Ribbon.RibbonButton btnZoomPrevRegion;
        private C1.Win.C1Ribbon.RibbonButton btnZoomNextRegion;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup4;
        private C1.Win.C1Ribbon.RibbonButton btn_ShowMap;
        private IUContamatica.SemanticInvoiceValidator c1SemanticDocumentEditor1;
        private C1.Win.C1Ribbon.C1StatusBar c1StatusBar1;
        private C1.Win.C1Ribbon.RibbonButton lStatusBarL;
        private C1.Win.C1Ribbon.RibbonSeparator lStatusBarC1;
        private C1.Win.C1Ribbon.RibbonLabel lStatusBarC2;
        private C1.Win.C1Ribbon.RibbonButton rbConfig;
        private C1.Win.C1Ribbon.RibbonGroup tabProcessing;
        private C1.Win.C1Ribbon.RibbonToolBar toolProcess;
        private C1.Win.C1Ribbon.RibbonButton btnDeleteInvoice;
        private C1.Win.C1Ribbon.RibbonButton btnProcess;
        private C1.Win.C1Ribbon.RibbonButton btnApprove;
        private C1.Win.C1Ribbon.RibbonButton btnReject;
        private C1.Win.C1Ribbon.RibbonButton Eliminafatturanavegadoc;
        private C1.Win.C1Ribbon.RibbonButton btnShow;
        private C1.Win.C1Ribbon.RibbonSeparator ribbonSeparator1;
      #endregion
   }
}
