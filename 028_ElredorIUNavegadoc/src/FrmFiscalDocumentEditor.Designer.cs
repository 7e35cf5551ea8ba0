using System;


namespace Elredor.IUNavegadoc
{
    partial class FrmFiscalDocumentEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmFiscalDocumentEditor(System.Xml.Linq.XElement filter, Elredor.NavegaDoc.BusinessRules.ContamaticaBR contamatica_business_rule, Elredor.NavegaDoc.Utils.NavegadocProfile app_profile, Elredor.NavegaDoc.Utils.UserProfile current_user_profile)
        {
            InitializeComponent();

            this.contamaticaBR = contamatica_business_rule;

            Elredor.NavegaDoc.Utils.FiltersHelper.GetCompanyPeriodInfo(filter);
            this.navegadocProfile = app_profile;
            this.userProfile = current_user_profile;
            this.Filter = filter;

            this.userContamaticaConfiguration = new Elredor.ContamaticaUtils.ContamaticaUserProfileOptions(current_user_profile.GetUserProfileSectionValue(Elredor.ContamaticaUtils.ContamaticaUserProfileOptions.Name));

            this.LoadContamaticaModeConfiguration();

            this.InitializeEvents();

            //Carga el icono
            Elredor.NavegaDoc.Utils.NavegadocProfile navegadocProfile = new Elredor.NavegaDoc.Utils.NavegadocProfile();
            this.Icon = navegadocProfile.GetProductIcon();
            
            Elredor.IUNavegadoc.Utils.SetMultiLanguage(this);

            shield_progress = new Elredor.Common.Controls.ShieldProgressBar(this);

            this.contamaticaBR.ProcessFinish += new Elredor.NavegaDoc.Utils.AsyncInvoker.ProcessFinishHandler(this.OnProcessFinish);

            this.semanticDocumentViewer.SetUserProfile(this.userContamaticaConfiguration);
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFiscalDocumentEditor));
            this.cotRibbon = new C1.Win.C1Ribbon.C1Ribbon();
            this.ramApplication = new C1.Win.C1Ribbon.RibbonApplicationMenu();
            this.rctConfiguracion = new C1.Win.C1Ribbon.RibbonConfigToolBar();
            this.rqtAccesoRapido = new C1.Win.C1Ribbon.RibbonQat();
            this.rtbPrincipal = new C1.Win.C1Ribbon.RibbonTab();
            this.rbgVistas = new C1.Win.C1Ribbon.RibbonGroup();
            this.rtbVistas = new C1.Win.C1Ribbon.RibbonToolBar();
            this.rbnVentana = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnPantalla = new C1.Win.C1Ribbon.RibbonButton();
            this.rtgEdicion = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.rbgControl = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbnPrevious = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtHolderAsVendor = new C1.Win.C1Ribbon.RibbonButton();
            this.rbtHolderAsRecipient = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnRemoveRetencion = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnRetencion = new C1.Win.C1Ribbon.RibbonButton();
            this.rbgDocumentosCarpetas = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbnDocAtajos = new C1.Win.C1Ribbon.RibbonButton();
            this.rchCalcularConcepto = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rlbDocProveedor = new C1.Win.C1Ribbon.RibbonLabel();
            this.rbgSemantica = new C1.Win.C1Ribbon.RibbonGroup();
            this.rtbRegionMode = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.rbdConfigParams = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.rbsMode = new C1.Win.C1Ribbon.RibbonGroup();
            this.rchSuggestion = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rchPercentaje = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rchOcrValidation = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rlbEditar = new C1.Win.C1Ribbon.RibbonLabel();
            this.rspEditTax = new C1.Win.C1Ribbon.RibbonSeparator();
            this.rchUseRecargo = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rchUseRetencion = new C1.Win.C1Ribbon.RibbonCheckBox();
            this.rlbMode = new C1.Win.C1Ribbon.RibbonLabel();
            this.rgpUtilidades = new C1.Win.C1Ribbon.RibbonGroup();
            this.rtbAjustar = new C1.Win.C1Ribbon.RibbonToolBar();
            this.rlbAjustar = new C1.Win.C1Ribbon.RibbonLabel();
            this.rbnAncho = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnAlto = new C1.Win.C1Ribbon.RibbonButton();
            this.rtbZoom = new C1.Win.C1Ribbon.RibbonToolBar();
            this.rlbZoom = new C1.Win.C1Ribbon.RibbonLabel();
            this.rbnZoomIn = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnZoomOut = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnRotateRight = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnRotateLeft = new C1.Win.C1Ribbon.RibbonButton();
            this.rbgAyuda = new C1.Win.C1Ribbon.RibbonGroup();
            this.c1StatusBar = new C1.Win.C1Ribbon.C1StatusBar();
            this.rlbEstadoFormulario = new C1.Win.C1Ribbon.RibbonLabel();
            this.rbnAccesibilidad = new C1.Win.C1Ribbon.RibbonButton();
            this.semanticDocumentViewer = new IUFiscal.SemanticDocumentViewerECA();
            this.rSplitFile = new C1.Win.C1Ribbon.RibbonSplitButton();
            this.rbnAyudaIndice = new C1.Win.C1Ribbon.RibbonButton();
            this.rbnAyudaContenidos = new C1.Win.C1Ribbon.RibbonButton();
            ((System.ComponentModel.ISupportInitialize)(this.cotRibbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar)).BeginInit();
            this.SuspendLayout();
            // 
            // cotRibbon
            // 
            this.cotRibbon.AllowDrop = true;
            this.cotRibbon.ApplicationMenuHolder = this.ramApplication;
            this.cotRibbon.ConfigToolBarHolder = this.rctConfiguracion;
            this.cotRibbon.Name = "cotRibbon";
            this.cotRibbon.QatHolder = this.rqtAccesoRapido;
            this.cotRibbon.Tabs.Add(this.rtbPrincipal);
            // 
            // ramApplication
            // 
            this.ramApplication.LargeImage = ((System.Drawing.Image)(resources.GetObject("ramApplication.LargeImage")));
            this.ramApplication.Name = "ramApplication";
            // 
            // rctConfiguracion
            // 
            this.rctConfiguracion.Name = "rctConfiguracion";
            // 
            // rqtAccesoRapido
            // 
            this.rqtAccesoRapido.Name = "rqtAccesoRapido";
            this.rqtAccesoRapido.Visible = false;
            // 
            // rtbPrincipal
            // 
            this.rtbPrincipal.Groups.Add(this.rbgVistas);
            this.rtbPrincipal.Groups.Add(this.rbgControl);
            this.rtbPrincipal.Groups.Add(this.rbgDocumentosCarpetas);
            this.rtbPrincipal.Groups.Add(this.rbgSemantica);
            this.rtbPrincipal.Groups.Add(this.rbsMode);
            this.rtbPrincipal.Groups.Add(this.rgpUtilidades);
            this.rtbPrincipal.Groups.Add(this.rbgAyuda);
            this.rtbPrincipal.Name = "rtbPrincipal";
            this.rtbPrincipal.Text = "Ver";
            // 
            // rbgVistas
            // 
            this.rbgVistas.Items.Add(this.rtbVistas);
            this.rbgVistas.Items.Add(this.rbnVentana);
            this.rbgVistas.Items.Add(this.rbnPantalla);
            this.rbgVistas.Items.Add(this.rtgEdicion);
            this.rbgVistas.Name = "rbgVistas";
            this.rbgVistas.Text = "Vistas";
            // 
            // rtbVistas
            // 
            this.rtbVistas.Name = "rtbVistas";
            // 
            // rbnVentana
            // 
            this.rbnVentana.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbnVentana.LargeImage")));
            this.rbnVentana.Name = "rbnVentana";
            this.rbnVentana.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnVentana.SmallImage")));
            this.rbnVentana.Text = "Ventana";
            // 
            // rbnPantalla
            // 
            this.rbnPantalla.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbnPantalla.LargeImage")));
            this.rbnPantalla.Name = "rbnPantalla";
            this.rbnPantalla.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnPantalla.SmallImage")));
            this.rbnPantalla.Text = "Pantalla";
            this.rbnPantalla.Visible = false;
            // 
            // rtgEdicion
            // 
            this.rtgEdicion.LargeImage = ((System.Drawing.Image)(resources.GetObject("rtgEdicion.LargeImage")));
            this.rtgEdicion.Name = "rtgEdicion";
            this.rtgEdicion.SmallImage = ((System.Drawing.Image)(resources.GetObject("rtgEdicion.SmallImage")));
            this.rtgEdicion.Text = "Mostrar Zonas";
            // 
            // rbgControl
            // 
            this.rbgControl.Items.Add(this.rbnPrevious);
            this.rbgControl.Items.Add(this.rbtHolderAsVendor);
            this.rbgControl.Items.Add(this.rbtHolderAsRecipient);
            this.rbgControl.Items.Add(this.rbnRemoveRetencion);
            this.rbgControl.Items.Add(this.rbnRetencion);
            this.rbgControl.Name = "rbgControl";
            this.rbgControl.Text = "Control";
            // 
            // rbnPrevious
            // 
            this.rbnPrevious.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbnPage.LargeImage")));
            this.rbnPrevious.Name = "rbnPage";
            this.rbnPrevious.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnPage.SmallImage")));
            this.rbnPrevious.Text = "Ir a Terceros";
            // 
            // rbtHolderAsVendor
            // 
            this.rbtHolderAsVendor.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtHolderAsVendor.LargeImage")));
            this.rbtHolderAsVendor.Name = "rbtHolderAsVendor";
            this.rbtHolderAsVendor.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtHolderAsVendor.SmallImage")));
            this.rbtHolderAsVendor.Text = "Titular como Empresa";
            // 
            // rbtHolderAsRecipient
            // 
            this.rbtHolderAsRecipient.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbtHolderAsRecipient.LargeImage")));
            this.rbtHolderAsRecipient.Name = "rbtHolderAsRecipient";
            this.rbtHolderAsRecipient.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbtHolderAsRecipient.SmallImage")));
            this.rbtHolderAsRecipient.Text = "Titular como Cliente";
            // 
            // rbnRemoveRetencion
            // 
            this.rbnRemoveRetencion.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbnRemoveRetencion.LargeImage")));
            this.rbnRemoveRetencion.Name = "rbnRemoveRetencion";
            this.rbnRemoveRetencion.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnRemoveRetencion.SmallImage")));
            this.rbnRemoveRetencion.Text = "Quitar Retención";
            // 
            // rbnRetencion
            // 
            this.rbnRetencion.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbnRetencion.LargeImage")));
            this.rbnRetencion.Name = "rbnRetencion";
            this.rbnRetencion.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnRetencion.SmallImage")));
            this.rbnRetencion.Text = "Retención";
            this.rbnRetencion.Visible = false;
            // 
            // rbgDocumentosCarpetas
            // 
            this.rbgDocumentosCarpetas.Items.Add(this.rbnDocAtajos);
            this.rbgDocumentosCarpetas.Items.Add(this.rchCalcularConcepto);
            this.rbgDocumentosCarpetas.Items.Add(this.rlbDocProveedor);
            this.rbgDocumentosCarpetas.Name = "rbgDocumentosCarpetas";
            this.rbgDocumentosCarpetas.Text = "Documento";
            // 
            // rbnDocAtajos
            // 
            this.rbnDocAtajos.Name = "rbnDocAtajos";
            this.rbnDocAtajos.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnDocAtajos.SmallImage")));
            this.rbnDocAtajos.Text = "Atajos";
            // 
            // rchCalcularConcepto
            // 
            this.rchCalcularConcepto.Name = "rchCalcularConcepto";
            this.rchCalcularConcepto.Text = "Calcular Concepto";
            // 
            // rlbDocProveedor
            // 
            this.rlbDocProveedor.Name = "rlbDocProveedor";
            // 
            // rbgSemantica
            // 
            this.rbgSemantica.Items.Add(this.rtbRegionMode);
            this.rbgSemantica.Items.Add(this.rbdConfigParams);
            this.rbgSemantica.Name = "rbgSemantica";
            this.rbgSemantica.Text = "Semántica";
            // 
            // rtbRegionMode
            // 
            this.rtbRegionMode.LargeImage = ((System.Drawing.Image)(resources.GetObject("rtbRegionMode.LargeImage")));
            this.rtbRegionMode.Name = "rtbRegionMode";
            this.rtbRegionMode.SmallImage = ((System.Drawing.Image)(resources.GetObject("rtbRegionMode.SmallImage")));
            this.rtbRegionMode.Text = "Zonas";
            // 
            // rbdConfigParams
            // 
            this.rbdConfigParams.LargeImage = ((System.Drawing.Image)(resources.GetObject("rbdConfigParams.LargeImage")));
            this.rbdConfigParams.Name = "rbdConfigParams";
            this.rbdConfigParams.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbdConfigParams.SmallImage")));
            this.rbdConfigParams.Text = "Modo";
            // 
            // rbsMode
            // 
            this.rbsMode.Items.Add(this.rchSuggestion);
            this.rbsMode.Items.Add(this.rchPercentaje);
            this.rbsMode.Items.Add(this.rchOcrValidation);
            this.rbsMode.Items.Add(this.rlbEditar);
            this.rbsMode.Items.Add(this.rspEditTax);
            this.rbsMode.Items.Add(this.rchUseRecargo);
            this.rbsMode.Items.Add(this.rchUseRetencion);
            this.rbsMode.Items.Add(this.rlbMode);
            this.rbsMode.Name = "rbsMode";
            this.rbsMode.Text = "Modo";
            // 
            // rchSuggestion
            // 
            this.rchSuggestion.Name = "rchSuggestion";
            this.rchSuggestion.Text = "Sugerencias";
            // 
            // rchPercentaje
            // 
            this.rchPercentaje.Name = "rchPercentaje";
            this.rchPercentaje.Text = "% IVA automático";
            // 
            // rchOcrValidation
            // 
            this.rchOcrValidation.Name = "rchOcrValidation";
            this.rchOcrValidation.Text = "Alertas Nif";
            // 
            // rlbEditar
            // 
            this.rlbEditar.Name = "rlbEditar";
            // 
            // rspEditTax
            // 
            this.rspEditTax.Name = "rspEditTax";
            // 
            // rchUseRecargo
            // 
            this.rchUseRecargo.Name = "rchUseRecargo";
            this.rchUseRecargo.Text = "Recargo";
            // 
            // rchUseRetencion
            // 
            this.rchUseRetencion.Name = "rchUseRetencion";
            this.rchUseRetencion.Text = "Retención";
            // 
            // rlbMode
            // 
            this.rlbMode.Name = "rlbMode";
            // 
            // rgpUtilidades
            // 
            this.rgpUtilidades.Items.Add(this.rtbAjustar);
            this.rgpUtilidades.Items.Add(this.rtbZoom);
            this.rgpUtilidades.Items.Add(this.rbnRotateRight);
            this.rgpUtilidades.Items.Add(this.rbnRotateLeft);
            this.rgpUtilidades.Name = "rbgUtilidades";
            this.rgpUtilidades.Text = "Control";
            // 
            // rtbAjustar
            // 
            this.rtbAjustar.Items.Add(this.rlbAjustar);
            this.rtbAjustar.Items.Add(this.rbnAncho);
            this.rtbAjustar.Items.Add(this.rbnAlto);
            this.rtbAjustar.Name = "rtbAjustar";
            // 
            // rlbAjustar
            // 
            this.rlbAjustar.Name = "rlbAjustar";
            this.rlbAjustar.Text = "Ajustar";
            // 
            // rbnAncho
            // 
            this.rbnAncho.Name = "rbnAncho";
            this.rbnAncho.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnAncho.SmallImage")));
            this.rbnAncho.ToolTip = "Ajustar al ancho";
            // 
            // rbnAlto
            // 
            this.rbnAlto.Name = "rbnAlto";
            this.rbnAlto.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnAlto.SmallImage")));
            this.rbnAlto.ToolTip = "Ajustar al alto";
            // 
            // rtbZoom
            // 
            this.rtbZoom.Items.Add(this.rlbZoom);
            this.rtbZoom.Items.Add(this.rbnZoomIn);
            this.rtbZoom.Items.Add(this.rbnZoomOut);
            this.rtbZoom.Name = "rtbZoom";
            // 
            // rlbZoom
            // 
            this.rlbZoom.Name = "rlbZoom";
            this.rlbZoom.Text = "Zoom";
            // 
            // rbnZoomIn
            // 
            this.rbnZoomIn.Name = "rbnZoomIn";
            this.rbnZoomIn.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnZoomIn.SmallImage")));
            this.rbnZoomIn.ToolTip = "Ampliar";
            // 
            // rbnZoomOut
            // 
            this.rbnZoomOut.Name = "rbnZoomOut";
            this.rbnZoomOut.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnZoomOut.SmallImage")));
            this.rbnZoomOut.ToolTip = "Reducir";
            // 
            // rbnRotateRight
            // 
            this.rbnRotateRight.Name = "rbnRotateRight";
            this.rbnRotateRight.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnRotateRight.SmallImage")));
            this.rbnRotateRight.Text = "Rotar derecha";
            this.rbnRotateRight.Visible = false;
            this.rbnRotateRight.Click += new System.EventHandler(this.rbnRotateRight_Click);
            // 
            // rbnRotateLeft
            // 
            this.rbnRotateLeft.Name = "rbnRotateLeft";
            this.rbnRotateLeft.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnRotateLeft.SmallImage")));
            this.rbnRotateLeft.Text = "Rotar izquierda";
            this.rbnRotateLeft.Visible = false;
            this.rbnRotateLeft.Click += new System.EventHandler(this.rbnRotateLeft_Click);
            // 
            // rbgAyuda
            // 
            this.rbgAyuda.Items.Add(this.rSplitFile);
            this.rbgAyuda.Name = "rbgAyuda";
            this.rbgAyuda.Text = "Ayuda";
            // 
            // c1StatusBar
            // 
            this.c1StatusBar.LeftPaneItems.Add(this.rlbEstadoFormulario);
            this.c1StatusBar.LeftPaneItems.Add(this.rbnAccesibilidad);
            this.c1StatusBar.Name = "c1StatusBar";
            this.c1StatusBar.SizingGrip = false;
            // 
            // rlbEstadoFormulario
            // 
            this.rlbEstadoFormulario.Name = "rlbEstadoFormulario";
            // 
            // rbnAccesibilidad
            // 
            this.rbnAccesibilidad.Name = "rbnAccesibilidad";
            // 
            // semanticDocumentViewer
            // 
            this.semanticDocumentViewer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));

            this.semanticDocumentViewer.BGColorDisabledField = System.Drawing.Color.Empty;
            this.semanticDocumentViewer.BGColorNormalField = System.Drawing.Color.White;
            this.semanticDocumentViewer.BGColorSelectedField = System.Drawing.Color.Orange;
            this.semanticDocumentViewer.BGColorSuggestedField = System.Drawing.Color.YellowGreen;
            this.semanticDocumentViewer.BGColorWrongField = System.Drawing.Color.Red;
            this.semanticDocumentViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.semanticDocumentViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.semanticDocumentViewer.Location = new System.Drawing.Point(0, 156);
            this.semanticDocumentViewer.Name = "semanticDocumentViewer";
            this.semanticDocumentViewer.ShowAllRegions = false;
            this.semanticDocumentViewer.Size = new System.Drawing.Size(1076, 704);
            this.semanticDocumentViewer.TabIndex = 9;
            this.semanticDocumentViewer.UseOCRRegions = true;
            // 
            // rSplitFile
            // 
            this.rSplitFile.Items.Add(this.rbnAyudaIndice);
            this.rSplitFile.Items.Add(this.rbnAyudaContenidos);
            this.rSplitFile.LargeImage = ((System.Drawing.Image)(resources.GetObject("rSplitFile.LargeImage")));
            this.rSplitFile.Name = "rDropInvoices";
            this.rSplitFile.SmallImage = ((System.Drawing.Image)(resources.GetObject("rSplitFile.SmallImage")));
            // 
            // rbnAyudaIndice
            // 
            this.rbnAyudaIndice.Name = "rbnAyudaIndice";
            this.rbnAyudaIndice.Text = "Atajos Teclado";
            // 
            // rbnAyudaContenidos
            // 
            this.rbnAyudaContenidos.Name = "rbnAyudaContenidos";
            this.rbnAyudaContenidos.SmallImage = ((System.Drawing.Image)(resources.GetObject("rbnAyudaContenidos.SmallImage")));
            this.rbnAyudaContenidos.Text = "Contenidos";
            // 
            // FrmFiscalDocumentEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1076, 882);
            this.Controls.Add(this.semanticDocumentViewer);
            this.Controls.Add(this.c1StatusBar);
            this.Controls.Add(this.cotRibbon);
            this.Name = "FrmFiscalDocumentEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ordenes de compra";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.cotRibbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private C1.Win.C1Ribbon.C1Ribbon cotRibbon;
        private C1.Win.C1Ribbon.RibbonApplicationMenu ramApplication;
        private C1.Win.C1Ribbon.RibbonConfigToolBar rctConfiguracion;
        private C1.Win.C1Ribbon.RibbonQat rqtAccesoRapido;
        private C1.Win.C1Ribbon.RibbonTab rtbPrincipal;
        private C1.Win.C1Ribbon.RibbonGroup rbgVistas;
        private C1.Win.C1Ribbon.RibbonToolBar rtbVistas;
        private C1.Win.C1Ribbon.RibbonButton rbnVentana;
        private C1.Win.C1Ribbon.RibbonButton rbnPantalla;
        private C1.Win.C1Ribbon.RibbonToggleButton rtgEdicion;
        private C1.Win.C1Ribbon.RibbonGroup rbgControl;
        private C1.Win.C1Ribbon.RibbonButton rbnPrevious;
        private C1.Win.C1Ribbon.RibbonButton rbtHolderAsVendor;
        private C1.Win.C1Ribbon.RibbonButton rbtHolderAsRecipient;
        private C1.Win.C1Ribbon.RibbonButton rbnRemoveRetencion;
        private C1.Win.C1Ribbon.RibbonButton rbnRetencion;
        private C1.Win.C1Ribbon.RibbonGroup rbgDocumentosCarpetas;
        private C1.Win.C1Ribbon.RibbonButton rbnDocAtajos;
        private C1.Win.C1Ribbon.RibbonCheckBox rchCalcularConcepto;
        private C1.Win.C1Ribbon.RibbonLabel rlbDocProveedor;
        private C1.Win.C1Ribbon.RibbonGroup rbgSemantica;
        private C1.Win.C1Ribbon.RibbonToggleButton rtbRegionMode;
        private C1.Win.C1Ribbon.RibbonToggleButton rbdConfigParams;
        private C1.Win.C1Ribbon.RibbonGroup rbsMode;
        private C1.Win.C1Ribbon.RibbonCheckBox rchSuggestion;
        private C1.Win.C1Ribbon.RibbonCheckBox rchPercentaje;
        private C1.Win.C1Ribbon.RibbonCheckBox rchOcrValidation;
        private C1.Win.C1Ribbon.RibbonLabel rlbEditar;
        private C1.Win.C1Ribbon.RibbonSeparator rspEditTax;
        private C1.Win.C1Ribbon.RibbonCheckBox rchUseRecargo;
        private C1.Win.C1Ribbon.RibbonCheckBox rchUseRetencion;
        private C1.Win.C1Ribbon.RibbonLabel rlbMode;
        private C1.Win.C1Ribbon.RibbonGroup rgpUtilidades;
        private C1.Win.C1Ribbon.RibbonToolBar rtbAjustar;
        private C1.Win.C1Ribbon.RibbonLabel rlbAjustar;
        private C1.Win.C1Ribbon.RibbonButton rbnAncho;
        private C1.Win.C1Ribbon.RibbonButton rbnAlto;
        private C1.Win.C1Ribbon.RibbonToolBar rtbZoom;
        private C1.Win.C1Ribbon.RibbonLabel rlbZoom;
        private C1.Win.C1Ribbon.RibbonButton rbnZoomIn;
        private C1.Win.C1Ribbon.RibbonButton rbnZoomOut;
        private C1.Win.C1Ribbon.RibbonButton rbnRotateRight;
        private C1.Win.C1Ribbon.RibbonButton rbnRotateLeft;
        private C1.Win.C1Ribbon.RibbonGroup rbgAyuda;
        private C1.Win.C1Ribbon.C1StatusBar c1StatusBar;
        private C1.Win.C1Ribbon.RibbonLabel rlbEstadoFormulario;
        private C1.Win.C1Ribbon.RibbonButton rbnAccesibilidad;        
        private IUFiscal.SemanticDocumentViewerECA semanticDocumentViewer;
        private C1.Win.C1Ribbon.RibbonSplitButton rSplitFile;
        private C1.Win.C1Ribbon.RibbonButton rbnAyudaIndice;
        private C1.Win.C1Ribbon.RibbonButton rbnAyudaContenidos;
    }
}
