partial class DocumentEditDialog
{
    /// <summary>
    /// Variable del diseñador necesaria.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Código generado por el Diseñador de Windows Forms
    /// <summary>
    /// Método necesario para admitir el Diseñador. No se puede modificar
    /// el contenido de este método con el editor de código.
    /// </summary>
    private void InitializeComponent()
    {
        global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(DocumentEditDialog));
        this.c1Ribbon1 = new global::C1.Win.C1Ribbon.C1Ribbon();
        this.ribApplicationMenu1 = new global::C1.Win.C1Ribbon.RibbonApplicationMenu();
        this.ribConfigToolBar1 = new global::C1.Win.C1Ribbon.RibbonConfigToolBar();
        this.ribQat1 = new global::C1.Win.C1Ribbon.RibbonQat();
        this.ribRib1i = new global::C1.Win.C1Ribbon.RibbonTab();
        this.c1RibbonGroup1 = new global::C1.Win.C1Ribbon.RibbonGroup();
        this._ribRibLabReferencia = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.ribRibSepReferencia = new global::C1.Win.C1Ribbon.RibbonSeparator();
        this.ribRibBotExportarListado = new global::C1.Win.C1Ribbon.RibbonButton();
        this.documentsGroup = new global::C1.Win.C1Ribbon.RibbonGroup();
        this.ribRibBotCaptura = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotConfiguracionCaptura = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotEscanearDirecto = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotSplitEscaner = new global::C1.Win.C1Ribbon.RibbonSplitButton();
        this.ribRibBotEscanear = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotSeleccionarEscaner = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotConfigurarEscaner = new global::C1.Win.C1Ribbon.RibbonButton();
        this.Btn_ImportarDocumentos = new global::C1.Win.C1Ribbon.RibbonButton();
        this.Btn_ImportarImagenes = new global::C1.Win.C1Ribbon.RibbonButton();
        this.periodGroup = new global::C1.Win.C1Ribbon.RibbonGroup();
        this.ribRibBotSplitTickets = new global::C1.Win.C1Ribbon.RibbonSplitButton();
        this.ribRibBotTicketCambiarTipo = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibLabTicket = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.ribRibBotTicketEnviarServidor = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotTicketValidar = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibSepTicket = new global::C1.Win.C1Ribbon.RibbonSeparator();
        this.ribRibBotTicketContabilizado = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotSplitRecibos = new global::C1.Win.C1Ribbon.RibbonSplitButton();
        this.ribRibBotReciboCambiarTipo = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibLabRecibo = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.ribRibBotReciboEnviarServidor = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotReciboValidar = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibSepRecibo = new global::C1.Win.C1Ribbon.RibbonSeparator();
        this.ribRibBotReciboContabilizado = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibLabPeriodo = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.ribRibSepPeriodo = new global::C1.Win.C1Ribbon.RibbonSeparator();
        this.ribRibBotExtracto = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotFacturaRecibida = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotFacturaVarios = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotFacturaTransportista = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotFacturaSimplificada = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotNotaCredito = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotFacturaEmitida = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotOtrosPeriodo = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibLabPeriodoFin = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.companyGroup = new global::C1.Win.C1Ribbon.RibbonGroup();
        this.ribRibBotSeguro = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotContrato = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotCertificado = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotImpuesto = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotEscritura = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotPoliza = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotLicencia = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotNomina = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotCorrespondencia = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotActa = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotOtrosEmpresa = new global::C1.Win.C1Ribbon.RibbonButton();
        this.contamaticaGroup = new global::C1.Win.C1Ribbon.RibbonGroup();
        this.ribRibBotSplitContamatica = new global::C1.Win.C1Ribbon.RibbonSplitButton();
        this.ribRibBotEnviarFlujo = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotEnviarServidor = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotEnviarValidar = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibSepContamatica = new global::C1.Win.C1Ribbon.RibbonSeparator();
        this.ribRibBotContabilizar = new global::C1.Win.C1Ribbon.RibbonButton();
        this.editGroup = new global::C1.Win.C1Ribbon.RibbonGroup();
        this.ribRibBotDevolverDocumentos = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibSepEdicion = new global::C1.Win.C1Ribbon.RibbonSeparator();
        this.ribRibBotJuntar = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotSeparar = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotSplitPapelera = new global::C1.Win.C1Ribbon.RibbonSplitButton();
        this.ribRibBotVerPapelera = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotVaciarPapelera = new global::C1.Win.C1Ribbon.RibbonButton();
        this.ribRibBotEliminar = new global::C1.Win.C1Ribbon.RibbonButton();
        this.helpGroup = new global::C1.Win.C1Ribbon.RibbonGroup();
        this.ribRibBotAyuda = new global::C1.Win.C1Ribbon.RibbonButton();
        this.c1StatusBar1 = new global::C1.Win.C1Ribbon.C1StatusBar();
        this.lblReferencia = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.lblContenedor = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.ribProgressBar = new global::C1.Win.C1Ribbon.RibbonProgressBar();
        this.lblEstado1 = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.lblEstado2 = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.bloqueCheckBox = new global::C1.Win.C1Ribbon.RibbonToggleButton();
        this.bloqueCheckBox1 = new global::C1.Win.C1Ribbon.RibbonToggleButton();
        this.bloqueCheckBox2 = new global::C1.Win.C1Ribbon.RibbonToggleButton();
        this.lblZoom = new global::C1.Win.C1Ribbon.RibbonLabel();
        this.trackBarZoom = new global::C1.Win.C1Ribbon.RibbonTrackBar();
        this.pnlClasificador = new global::System.Windows.Forms.Panel();
        ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar1)).BeginInit();
        this.SuspendLayout();
        // 
        // c1Ribbon1
        // 
        this.c1Ribbon1.AccessibleRole = System.Windows.Forms.AccessibleRole.OutlineButton;
        this.c1Ribbon1.ApplicationMenuHolder = this.ribApplicationMenu1;
        this.c1Ribbon1.ConfigToolBarHolder = this.ribConfigToolBar1;
        this.c1Ribbon1.Name = "c1Ribbon1";
        this.c1Ribbon1.QatHolder = this.ribQat1;
        this.c1Ribbon1.Tabs.Add(this.ribRib1i);
        this.c1Ribbon1.ToolTipSettings.AutomaticDelay = 4000;
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598502), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598471))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598461), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598639))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598600), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598575))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598536), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598243))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598236), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598194))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598383), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598348))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598305), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598302))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599035), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598959))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598920), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599152))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599109), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599085))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599046), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598761))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598721), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598700))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598660), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598891))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598851), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406598832))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406598792), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599536))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599496), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599507))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599435), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599448))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599632), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599639))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599567), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599273))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599233), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599203))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599195), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599393))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599385), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599330))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599322), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600062))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406600022), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599995))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599955), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600184))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406600112), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600079))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599783), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599755))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599715), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599690))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599906), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599888))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406599848), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406599818))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406600546), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600518))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406600510), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600457))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406600673), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600650))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406600610), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600591))))));
        this.c1Ribbon1.ToolTipSettings.Images.Add(new global::C1.Win.C1Ribbon.ImageEntry(StringResolver.aru(-406609612), ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406600264))))));
        // 
        // ribApplicationMenu1
        // 
        this.ribApplicationMenu1.DropDownWidth = 220;
        this.ribApplicationMenu1.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribApplicationMenu1.LargeImage")));
        this.ribApplicationMenu1.Name = "ribApplicationMenu1";
        this.ribApplicationMenu1.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribApplicationMenu1.SmallImage")));
        this.ribApplicationMenu1.Text = StringResolver.aru(-406609623);
        // 
        // ribConfigToolBar1
        // 
        this.ribConfigToolBar1.Name = "ribConfigToolBar1";
        // 
        // ribQat1
        // 
        this.ribQat1.Name = "ribQat1";
        this.ribQat1.Visible = false;
        // 
        // ribRib1i
        // 
        this.ribRib1i.Groups.Add(this.c1RibbonGroup1);
        this.ribRib1i.Groups.Add(this.documentsGroup);
        this.ribRib1i.Groups.Add(this.periodGroup);
        this.ribRib1i.Groups.Add(this.companyGroup);
        this.ribRib1i.Groups.Add(this.contamaticaGroup);
        this.ribRib1i.Groups.Add(this.editGroup);
        this.ribRib1i.Groups.Add(this.helpGroup);
        this.ribRib1i.Name = "ribRib1i";
        this.ribRib1i.Text = StringResolver.aru(-406609544);
        // 
        // c1RibbonGroup1
        // 
        this.c1RibbonGroup1.Items.Add(this._ribRibLabReferencia);
        this.c1RibbonGroup1.Items.Add(this.ribRibSepReferencia);
        this.c1RibbonGroup1.Items.Add(this.ribRibBotExportarListado);
        this.c1RibbonGroup1.Name = "c1RibbonGroup1";
        this.c1RibbonGroup1.Text = StringResolver.aru(-406609623);
        this.c1RibbonGroup1.Visible = false;
        // 
        // _ribRibLabReferencia
        // 
        this._ribRibLabReferencia.Name = "_ribRibLabReferencia";
        this._ribRibLabReferencia.SmallImage = ((System.Drawing.Image)(resources.GetObject("_ribRibLabReferencia.SmallImage")));
        this._ribRibLabReferencia.ToolTip = resources.GetString(StringResolver.aru(-406602030));
        // 
        // ribRibSepReferencia
        // 
        this.ribRibSepReferencia.Name = StringResolver.aru(-406615131);
        this.ribRibSepReferencia.Visible = false;
        // 
        // ribRibBotExportarListado
        // 
        this.ribRibBotExportarListado.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribRibBotExportarListado.LargeImage")));
        this.ribRibBotExportarListado.Name = "ribRibBotExportarListado";
        this.ribRibBotExportarListado.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribRibBotExportarListado.SmallImage")));
        this.ribRibBotExportarListado.Text = "Exportar Listado";
        this.ribRibBotExportarListado.Visible = false;
        // 
        // documentsGroup
        // 
        this.documentsGroup.Items.Add(this.ribRibBotCaptura);
        this.documentsGroup.Items.Add(this.ribRibBotConfiguracionCaptura);
        this.documentsGroup.Items.Add(this.ribRibBotEscanearDirecto);
        this.documentsGroup.Items.Add(this.ribRibBotSplitEscaner);
        this.documentsGroup.Items.Add(this.Btn_ImportarDocumentos);
        this.documentsGroup.Items.Add(this.Btn_ImportarImagenes);
        this.documentsGroup.Name = "documentsGroup";
        this.documentsGroup.Text = "Documentos";
        // 
        // ribRibBotCaptura
        // 
        this.ribRibBotCaptura.LargeImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406602183))));
        this.ribRibBotCaptura.Name = StringResolver.aru(-406602148);
        this.ribRibBotCaptura.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406602124))));
        this.ribRibBotCaptura.Text = StringResolver.aru(-406601829);
        this.ribRibBotCaptura.Visible = false;
        // 
        // ribRibBotConfiguracionCaptura
        // 
        this.ribRibBotConfiguracionCaptura.LargeImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406601805))));
        this.ribRibBotConfiguracionCaptura.Name = StringResolver.aru(-406601770);
        this.ribRibBotConfiguracionCaptura.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406601778))));
        this.ribRibBotConfiguracionCaptura.Text = StringResolver.aru(-406601747);
        this.ribRibBotConfiguracionCaptura.Visible = false;
        // 
        // ribRibBotEscanearDirecto
        // 
        this.ribRibBotEscanearDirecto.LargeImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406601974))));
        this.ribRibBotEscanearDirecto.Name = StringResolver.aru(-406601948);
        this.ribRibBotEscanearDirecto.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406601893))));
        this.ribRibBotEscanearDirecto.Text = StringResolver.aru(-406601867);
        this.ribRibBotEscanearDirecto.Visible = false;
        // 
        // ribRibBotSplitEscaner
        // 
        this.ribRibBotSplitEscaner.Items.Add(this.ribRibBotEscanear);
        this.ribRibBotSplitEscaner.Items.Add(this.ribRibBotSeleccionarEscaner);
        this.ribRibBotSplitEscaner.Items.Add(this.ribRibBotConfigurarEscaner);
        this.ribRibBotSplitEscaner.LargeImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406601873))));
        this.ribRibBotSplitEscaner.Name = StringResolver.aru(-406602620);
        this.ribRibBotSplitEscaner.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406602570))));
        this.ribRibBotSplitEscaner.Text = StringResolver.aru(-406602577);
        this.ribRibBotSplitEscaner.ToolTip = StringResolver.aru(-406602530);
        // 
        // ribRibBotEscanear
        // 
        this.ribRibBotEscanear.Name = StringResolver.aru(-406602521);
        this.ribRibBotEscanear.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406602731))));
        this.ribRibBotEscanear.Text = StringResolver.aru(-406601867);
        // 
        // ribRibBotSeleccionarEscaner
        // 
        this.ribRibBotSeleccionarEscaner.Name = StringResolver.aru(-406602698);
        this.ribRibBotSeleccionarEscaner.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406602712))));
        this.ribRibBotSeleccionarEscaner.Text = StringResolver.aru(-406602679);
        // 
        // ribRibBotConfigurarEscaner
        // 
        this.ribRibBotConfigurarEscaner.Name = StringResolver.aru(-406602649);
        this.ribRibBotConfigurarEscaner.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406602344))));
        this.ribRibBotConfigurarEscaner.Text = StringResolver.aru(-406601747);
        // 
        // Btn_ImportarDocumentos
        // 
        this.Btn_ImportarDocumentos.LargeImage = ((System.Drawing.Image)(resources.GetObject("Btn_ImportarDocumentos.LargeImage")));
        this.Btn_ImportarDocumentos.Name = "Btn_ImportarDocumentos";
        this.Btn_ImportarDocumentos.SmallImage = ((System.Drawing.Image)(resources.GetObject("Btn_ImportarDocumentos.SmallImage")));
        this.Btn_ImportarDocumentos.Text = "Importar Documentos";
        this.Btn_ImportarDocumentos.ToolTip = StringResolver.aru(-406602491);
        // 
        // Btn_ImportarImagenes
        // 
        this.Btn_ImportarImagenes.LargeImage = ((System.Drawing.Image)(resources.GetObject("Btn_ImportarImagenes.LargeImage")));
        this.Btn_ImportarImagenes.Name = "Btn_ImportarImagenes";
        this.Btn_ImportarImagenes.SmallImage = ((System.Drawing.Image)(resources.GetObject("Btn_ImportarImagenes.SmallImage")));
        this.Btn_ImportarImagenes.Text = "Importar Imágenes";
        this.Btn_ImportarImagenes.ToolTip = StringResolver.aru(-406603093);
        // 
        // periodGroup
        // 
        this.periodGroup.Items.Add(this.ribRibBotSplitTickets);
        this.periodGroup.Items.Add(this.ribRibBotSplitRecibos);
        this.periodGroup.Items.Add(this.ribRibLabPeriodo);
        this.periodGroup.Items.Add(this.ribRibSepPeriodo);
        this.periodGroup.Items.Add(this.ribRibBotExtracto);
        this.periodGroup.Items.Add(this.ribRibBotFacturaRecibida);
        this.periodGroup.Items.Add(this.ribRibBotFacturaVarios);
        this.periodGroup.Items.Add(this.ribRibBotFacturaTransportista);
        this.periodGroup.Items.Add(this.ribRibBotFacturaSimplificada);
        this.periodGroup.Items.Add(this.ribRibBotNotaCredito);
        this.periodGroup.Items.Add(this.ribRibBotFacturaEmitida);
        this.periodGroup.Items.Add(this.ribRibBotOtrosPeriodo);
        this.periodGroup.Items.Add(this.ribRibLabPeriodoFin);
        this.periodGroup.Name = StringResolver.aru(-406603016);
        this.periodGroup.Text = StringResolver.aru(-406603234);
        // 
        // ribRibBotSplitTickets
        // 
        this.ribRibBotSplitTickets.Items.Add(this.ribRibBotTicketCambiarTipo);
        this.ribRibBotSplitTickets.Items.Add(this.ribRibLabTicket);
        this.ribRibBotSplitTickets.Items.Add(this.ribRibBotTicketEnviarServidor);
        this.ribRibBotSplitTickets.Items.Add(this.ribRibBotTicketValidar);
        this.ribRibBotSplitTickets.Items.Add(this.ribRibSepTicket);
        this.ribRibBotSplitTickets.Items.Add(this.ribRibBotTicketContabilizado);
        this.ribRibBotSplitTickets.Name = StringResolver.aru(-406603216);
        this.ribRibBotSplitTickets.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406603223))));
        this.ribRibBotSplitTickets.Text = StringResolver.aru(-406603187);
        this.ribRibBotSplitTickets.ToolTip = StringResolver.aru(-406603167);
        // 
        // ribRibBotTicketCambiarTipo
        // 
        this.ribRibBotTicketCambiarTipo.Name = StringResolver.aru(-406602789);
        this.ribRibBotTicketCambiarTipo.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406602757))));
        this.ribRibBotTicketCambiarTipo.Text = StringResolver.aru(-406603002);
        // 
        // ribRibLabTicket
        // 
        this.ribRibLabTicket.Name = StringResolver.aru(-406602975);
        this.ribRibLabTicket.Text = StringResolver.aru(-406602913);
        // 
        // ribRibBotTicketEnviarServidor
        // 
        this.ribRibBotTicketEnviarServidor.Name = StringResolver.aru(-406603629);
        this.ribRibBotTicketEnviarServidor.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406603616))));
        this.ribRibBotTicketEnviarServidor.Text = StringResolver.aru(-406603524);
        // 
        // ribRibBotTicketValidar
        // 
        this.ribRibBotTicketValidar.Name = StringResolver.aru(-406603761);
        this.ribRibBotTicketValidar.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406603712))));
        this.ribRibBotTicketValidar.Text = StringResolver.aru(-406603392);
        // 
        // ribRibSepTicket
        // 
        this.ribRibSepTicket.Name = StringResolver.aru(-406594764);
        this.ribRibSepTicket.Visible = false;
        // 
        // ribRibBotTicketContabilizado
        // 
        this.ribRibBotTicketContabilizado.Name = StringResolver.aru(-406603345);
        this.ribRibBotTicketContabilizado.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406603292))));
        this.ribRibBotTicketContabilizado.Text = StringResolver.aru(-406603480);
        this.ribRibBotTicketContabilizado.Visible = false;
        // 
        // ribRibBotSplitRecibos
        // 
        this.ribRibBotSplitRecibos.Items.Add(this.ribRibBotReciboCambiarTipo);
        this.ribRibBotSplitRecibos.Items.Add(this.ribRibLabRecibo);
        this.ribRibBotSplitRecibos.Items.Add(this.ribRibBotReciboEnviarServidor);
        this.ribRibBotSplitRecibos.Items.Add(this.ribRibBotReciboValidar);
        this.ribRibBotSplitRecibos.Items.Add(this.ribRibSepRecibo);
        this.ribRibBotSplitRecibos.Items.Add(this.ribRibBotReciboContabilizado);
        this.ribRibBotSplitRecibos.Name = StringResolver.aru(-406603393);
        this.ribRibBotSplitRecibos.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604137))));
        this.ribRibBotSplitRecibos.Text = StringResolver.aru(-406604102);
        this.ribRibBotSplitRecibos.ToolTip = StringResolver.aru(-406604114);
        // 
        // ribRibBotReciboCambiarTipo
        // 
        this.ribRibBotReciboCambiarTipo.Name = StringResolver.aru(-406604285);
        this.ribRibBotReciboCambiarTipo.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604254))));
        this.ribRibBotReciboCambiarTipo.Text = StringResolver.aru(-406604216);
        // 
        // ribRibLabRecibo
        // 
        this.ribRibLabRecibo.Name = StringResolver.aru(-406604182);
        this.ribRibLabRecibo.Text = StringResolver.aru(-406602913);
        // 
        // ribRibBotReciboEnviarServidor
        // 
        this.ribRibBotReciboEnviarServidor.Name = StringResolver.aru(-406603903);
        this.ribRibBotReciboEnviarServidor.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406603823))));
        this.ribRibBotReciboEnviarServidor.Text = StringResolver.aru(-406603524);
        // 
        // ribRibBotReciboValidar
        // 
        this.ribRibBotReciboValidar.Name = StringResolver.aru(-406603796);
        this.ribRibBotReciboValidar.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604000))));
        this.ribRibBotReciboValidar.Text = StringResolver.aru(-406603392);
        // 
        // ribRibSepRecibo
        // 
        this.ribRibSepRecibo.Name = StringResolver.aru(-406603933);
        this.ribRibSepRecibo.Visible = false;
        // 
        // ribRibBotReciboContabilizado
        // 
        this.ribRibBotReciboContabilizado.Name = StringResolver.aru(-406604645);
        this.ribRibBotReciboContabilizado.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604589))));
        this.ribRibBotReciboContabilizado.Text = StringResolver.aru(-406603480);
        this.ribRibBotReciboContabilizado.Visible = false;
        // 
        // ribRibLabPeriodo
        // 
        this.ribRibLabPeriodo.Name = StringResolver.aru(-406589171);
        // 
        // ribRibSepPeriodo
        // 
        this.ribRibSepPeriodo.Name = StringResolver.aru(-406594902);
        // 
        // ribRibBotExtracto
        // 
        this.ribRibBotExtracto.Name = StringResolver.aru(-406604778);
        this.ribRibBotExtracto.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604787))));
        this.ribRibBotExtracto.Text = StringResolver.aru(-406604713);
        this.ribRibBotExtracto.ToolTip = StringResolver.aru(-406604722);
        this.ribRibBotExtracto.Click += new System.EventHandler(this.extractoHandler);
        // 
        // ribRibBotFacturaRecibida
        // 
        this.ribRibBotFacturaRecibida.Name = StringResolver.aru(-406604383);
        this.ribRibBotFacturaRecibida.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604330))));
        this.ribRibBotFacturaRecibida.Text = StringResolver.aru(-406604302);
        this.ribRibBotFacturaRecibida.ToolTip = StringResolver.aru(-406604291);
        // 
        // ribRibBotFacturaVarios
        // 
        this.ribRibBotFacturaVarios.Name = StringResolver.aru(-406604498);
        this.ribRibBotFacturaVarios.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604452))));
        this.ribRibBotFacturaVarios.Text = StringResolver.aru(-406604423);
        this.ribRibBotFacturaVarios.ToolTip = StringResolver.aru(-406604433);
        // 
        // ribRibBotFacturaTransportista
        // 
        this.ribRibBotFacturaTransportista.Name = StringResolver.aru(-406605091);
        this.ribRibBotFacturaTransportista.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406605070))));
        this.ribRibBotFacturaTransportista.Text = StringResolver.aru(-406591722);
        this.ribRibBotFacturaTransportista.ToolTip = StringResolver.aru(-406605074);
        // 
        // ribRibBotFacturaSimplificada
        // 
        this.ribRibBotFacturaSimplificada.Name = StringResolver.aru(-406605221);
        this.ribRibBotFacturaSimplificada.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406605237))));
        this.ribRibBotFacturaSimplificada.Text = StringResolver.aru(-406605210);
        this.ribRibBotFacturaSimplificada.ToolTip = StringResolver.aru(-406604912);
        // 
        // ribRibBotNotaCredito
        // 
        this.ribRibBotNotaCredito.Name = StringResolver.aru(-406604836);
        this.ribRibBotNotaCredito.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604849))));
        this.ribRibBotNotaCredito.Text = StringResolver.aru(-406604827);
        this.ribRibBotNotaCredito.ToolTip = StringResolver.aru(-406605034);
        // 
        // ribRibBotFacturaEmitida
        // 
        this.ribRibBotFacturaEmitida.Name = StringResolver.aru(-406604963);
        this.ribRibBotFacturaEmitida.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406604980))));
        this.ribRibBotFacturaEmitida.Text = StringResolver.aru(-406604950);
        this.ribRibBotFacturaEmitida.ToolTip = StringResolver.aru(-406605673);
        // 
        // ribRibBotOtrosPeriodo
        // 
        this.ribRibBotOtrosPeriodo.Name = StringResolver.aru(-406605630);
        this.ribRibBotOtrosPeriodo.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406605579))));
        this.ribRibBotOtrosPeriodo.Text = StringResolver.aru(-406605797);
        this.ribRibBotOtrosPeriodo.ToolTip = StringResolver.aru(-406605817);
        this.ribRibBotOtrosPeriodo.Click += new System.EventHandler(this.otrosPeriodoHandler);
        // 
        // ribRibLabPeriodoFin
        // 
        this.ribRibLabPeriodoFin.Name = StringResolver.aru(-406605723);
        // 
        // companyGroup
        // 
        this.companyGroup.Items.Add(this.ribRibBotSeguro);
        this.companyGroup.Items.Add(this.ribRibBotContrato);
        this.companyGroup.Items.Add(this.ribRibBotCertificado);
        this.companyGroup.Items.Add(this.ribRibBotImpuesto);
        this.companyGroup.Items.Add(this.ribRibBotEscritura);
        this.companyGroup.Items.Add(this.ribRibBotPoliza);
        this.companyGroup.Items.Add(this.ribRibBotLicencia);
        this.companyGroup.Items.Add(this.ribRibBotNomina);
        this.companyGroup.Items.Add(this.ribRibBotCorrespondencia);
        this.companyGroup.Items.Add(this.ribRibBotActa);
        this.companyGroup.Items.Add(this.ribRibBotOtrosEmpresa);
        this.companyGroup.Name = StringResolver.aru(-406605416);
        this.companyGroup.Text = StringResolver.aru(-406603234);
        // 
        // ribRibBotSeguro
        // 
        this.ribRibBotSeguro.Name = StringResolver.aru(-406605384);
        this.ribRibBotSeguro.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406605398))));
        this.ribRibBotSeguro.Text = StringResolver.aru(-406605373);
        this.ribRibBotSeguro.ToolTip = StringResolver.aru(-406605362);
        // 
        // ribRibBotContrato
        // 
        this.ribRibBotContrato.Name = StringResolver.aru(-406605513);
        this.ribRibBotContrato.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406605521))));
        this.ribRibBotContrato.Text = StringResolver.aru(-406605454);
        this.ribRibBotContrato.ToolTip = StringResolver.aru(-406605466);
        // 
        // ribRibBotCertificado
        // 
        this.ribRibBotCertificado.Name = StringResolver.aru(-406630699);
        this.ribRibBotCertificado.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406630715))));
        this.ribRibBotCertificado.Text = StringResolver.aru(-406630688);
        this.ribRibBotCertificado.ToolTip = StringResolver.aru(-406630895);
        // 
        // ribRibBotImpuesto
        // 
        this.ribRibBotImpuesto.Name = StringResolver.aru(-406630848);
        this.ribRibBotImpuesto.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406630794))));
        this.ribRibBotImpuesto.Text = StringResolver.aru(-406630509);
        this.ribRibBotImpuesto.ToolTip = StringResolver.aru(-406630526);
        // 
        // ribRibBotEscritura
        // 
        this.ribRibBotEscritura.Name = StringResolver.aru(-406630449);
        this.ribRibBotEscritura.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406630430))));
        this.ribRibBotEscritura.Text = StringResolver.aru(-406630628);
        this.ribRibBotEscritura.ToolTip = StringResolver.aru(-406630644);
        // 
        // ribRibBotPoliza
        // 
        this.ribRibBotPoliza.Name = StringResolver.aru(-406630530);
        this.ribRibBotPoliza.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406630548))));
        this.ribRibBotPoliza.Text = StringResolver.aru(-406631287);
        this.ribRibBotPoliza.ToolTip = StringResolver.aru(-406631239);
        // 
        // ribRibBotLicencia
        // 
        this.ribRibBotLicencia.Name = StringResolver.aru(-406631406);
        this.ribRibBotLicencia.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631418))));
        this.ribRibBotLicencia.Text = StringResolver.aru(-406631391);
        this.ribRibBotLicencia.ToolTip = StringResolver.aru(-406631338);
        // 
        // ribRibBotNomina
        // 
        this.ribRibBotNomina.Name = StringResolver.aru(-406631039);
        this.ribRibBotNomina.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406630987))));
        this.ribRibBotNomina.Text = StringResolver.aru(-406630956);
        this.ribRibBotNomina.Visible = false;
        // 
        // ribRibBotCorrespondencia
        // 
        this.ribRibBotCorrespondencia.Name = StringResolver.aru(-406630965);
        this.ribRibBotCorrespondencia.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406630916))));
        this.ribRibBotCorrespondencia.Text = StringResolver.aru(-406631140);
        this.ribRibBotCorrespondencia.ToolTip = StringResolver.aru(-406631118);
        // 
        // ribRibBotActa
        // 
        this.ribRibBotActa.Name = StringResolver.aru(-406631069);
        this.ribRibBotActa.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631789))));
        this.ribRibBotActa.Text = StringResolver.aru(-406631794);
        this.ribRibBotActa.Visible = false;
        // 
        // ribRibBotOtrosEmpresa
        // 
        this.ribRibBotOtrosEmpresa.Name = StringResolver.aru(-406631749);
        this.ribRibBotOtrosEmpresa.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631761))));
        this.ribRibBotOtrosEmpresa.Text = StringResolver.aru(-406605797);
        this.ribRibBotOtrosEmpresa.ToolTip = StringResolver.aru(-406631730);
        // 
        // contamaticaGroup
        // 
        this.contamaticaGroup.Items.Add(this.ribRibBotSplitContamatica);
        this.contamaticaGroup.Name = StringResolver.aru(-406593643);
        this.contamaticaGroup.Text = StringResolver.aru(-406593604);
        // 
        // ribRibBotSplitContamatica
        // 
        this.ribRibBotSplitContamatica.Items.Add(this.ribRibBotEnviarFlujo);
        this.ribRibBotSplitContamatica.Items.Add(this.ribRibBotEnviarServidor);
        this.ribRibBotSplitContamatica.Items.Add(this.ribRibBotEnviarValidar);
        this.ribRibBotSplitContamatica.Items.Add(this.ribRibSepContamatica);
        this.ribRibBotSplitContamatica.Items.Add(this.ribRibBotContabilizar);
        this.ribRibBotSplitContamatica.LargeImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631892))));
        this.ribRibBotSplitContamatica.Name = StringResolver.aru(-406631824);
        this.ribRibBotSplitContamatica.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631831))));
        this.ribRibBotSplitContamatica.Text = StringResolver.aru(-406631539);
        this.ribRibBotSplitContamatica.ToolTip = StringResolver.aru(-406617069);
        // 
        // ribRibBotEnviarFlujo
        // 
        this.ribRibBotEnviarFlujo.Name = StringResolver.aru(-406631511);
        this.ribRibBotEnviarFlujo.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631478))));
        this.ribRibBotEnviarFlujo.Text = StringResolver.aru(-406607406);
        this.ribRibBotEnviarFlujo.Visible = false;
        // 
        // ribRibBotEnviarServidor
        // 
        this.ribRibBotEnviarServidor.Name = StringResolver.aru(-406631662);
        this.ribRibBotEnviarServidor.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631671))));
        this.ribRibBotEnviarServidor.Text = StringResolver.aru(-406617005);
        // 
        // ribRibBotEnviarValidar
        // 
        this.ribRibBotEnviarValidar.Name = StringResolver.aru(-406631597);
        this.ribRibBotEnviarValidar.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631607))));
        this.ribRibBotEnviarValidar.Text = StringResolver.aru(-406616661);
        // 
        // ribRibSepContamatica
        // 
        this.ribRibSepContamatica.Name = StringResolver.aru(-406601460);
        this.ribRibSepContamatica.Visible = false;
        // 
        // ribRibBotContabilizar
        // 
        this.ribRibBotContabilizar.Name = StringResolver.aru(-406632302);
        this.ribRibBotContabilizar.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632312))));
        this.ribRibBotContabilizar.Text = StringResolver.aru(-406632275);
        this.ribRibBotContabilizar.Visible = false;
        // 
        // editGroup
        // 
        this.editGroup.Items.Add(this.ribRibBotDevolverDocumentos);
        this.editGroup.Items.Add(this.ribRibSepEdicion);
        this.editGroup.Items.Add(this.ribRibBotJuntar);
        this.editGroup.Items.Add(this.ribRibBotSeparar);
        this.editGroup.Items.Add(this.ribRibBotSplitPapelera);
        this.editGroup.Items.Add(this.ribRibBotEliminar);
        this.editGroup.Name = StringResolver.aru(-406632208);
        this.editGroup.Text = StringResolver.aru(-406601715);
        // 
        // ribRibBotDevolverDocumentos
        // 
        this.ribRibBotDevolverDocumentos.LargeImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632210))));
        this.ribRibBotDevolverDocumentos.Name = StringResolver.aru(-406632395);
        this.ribRibBotDevolverDocumentos.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632363))));
        this.ribRibBotDevolverDocumentos.Text = StringResolver.aru(-406601260);
        this.ribRibBotDevolverDocumentos.ToolTip = StringResolver.aru(-406632352);
        // 
        // ribRibSepEdicion
        // 
        this.ribRibSepEdicion.Name = StringResolver.aru(-406613868);
        // 
        // ribRibBotJuntar
        // 
        this.ribRibBotJuntar.Name = StringResolver.aru(-406632031);
        this.ribRibBotJuntar.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406631976))));
        this.ribRibBotJuntar.Text = StringResolver.aru(-406631938);
        this.ribRibBotJuntar.ToolTip = StringResolver.aru(-406632166);
        this.ribRibBotJuntar.Click += new System.EventHandler(this.juntarHandler);
        // 
        // ribRibBotSeparar
        // 
        this.ribRibBotSeparar.Name = StringResolver.aru(-406632103);
        this.ribRibBotSeparar.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632073))));
        this.ribRibBotSeparar.Text = StringResolver.aru(-406632808);
        this.ribRibBotSeparar.ToolTip = StringResolver.aru(-406632783);
        this.ribRibBotSeparar.Click += new System.EventHandler(this.separarHandler);
        // 
        // ribRibBotSplitPapelera
        // 
        this.ribRibBotSplitPapelera.Items.Add(this.ribRibBotVerPapelera);
        this.ribRibBotSplitPapelera.Items.Add(this.ribRibBotVaciarPapelera);
        this.ribRibBotSplitPapelera.LargeImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632719))));
        this.ribRibBotSplitPapelera.Name = StringResolver.aru(-406632930);
        this.ribRibBotSplitPapelera.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632904))));
        this.ribRibBotSplitPapelera.Text = StringResolver.aru(-406595535);
        this.ribRibBotSplitPapelera.Visible = false;
        // 
        // ribRibBotVerPapelera
        // 
        this.ribRibBotVerPapelera.Name = StringResolver.aru(-406632895);
        this.ribRibBotVerPapelera.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632862))));
        this.ribRibBotVerPapelera.Text = StringResolver.aru(-406595477);
        // 
        // ribRibBotVaciarPapelera
        // 
        this.ribRibBotVaciarPapelera.Name = StringResolver.aru(-406632566);
        this.ribRibBotVaciarPapelera.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632536))));
        this.ribRibBotVaciarPapelera.Text = StringResolver.aru(-406595121);
        // 
        // ribRibBotEliminar
        // 
        this.ribRibBotEliminar.Name = StringResolver.aru(-406632459);
        this.ribRibBotEliminar.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406632674))));
        this.ribRibBotEliminar.Text = StringResolver.aru(-406615197);
        this.ribRibBotEliminar.ToolTip = StringResolver.aru(-406632658);
        // 
        // helpGroup
        // 
        this.helpGroup.Items.Add(this.ribRibBotAyuda);
        this.helpGroup.Name = StringResolver.aru(-406632593);
        this.helpGroup.Text = StringResolver.aru(-406593812);
        // 
        // ribRibBotAyuda
        // 
        this.ribRibBotAyuda.Name = StringResolver.aru(-406633341);
        this.ribRibBotAyuda.SmallImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.aru(-406633281))));
        this.ribRibBotAyuda.Click += new System.EventHandler(this.btnHelp_Click);
        // 
        // c1StatusBar1
        // 
        this.c1StatusBar1.CausesValidation = false;
        this.c1StatusBar1.LeftPaneItems.Add(this.lblReferencia);
        this.c1StatusBar1.Name = StringResolver.aru(-406597009);
        this.c1StatusBar1.RightPaneItems.Add(this.lblContenedor);
        this.c1StatusBar1.RightPaneItems.Add(this.ribProgressBar);
        this.c1StatusBar1.RightPaneItems.Add(this.lblEstado1);
        this.c1StatusBar1.RightPaneItems.Add(this.lblEstado2);
        this.c1StatusBar1.RightPaneItems.Add(this.bloqueCheckBox);
        this.c1StatusBar1.RightPaneItems.Add(this.bloqueCheckBox1);
        this.c1StatusBar1.RightPaneItems.Add(this.bloqueCheckBox2);
        this.c1StatusBar1.RightPaneItems.Add(this.lblZoom);
        this.c1StatusBar1.RightPaneItems.Add(this.trackBarZoom);
        this.c1StatusBar1.SizingGrip = false;
        // 
        // lblReferencia
        // 
        this.lblReferencia.Name = StringResolver.aru(-406587416);
        // 
        // lblContenedor
        // 
        this.lblContenedor.Name = StringResolver.aru(-406596724);
        this.lblContenedor.Text = StringResolver.aru(-406596691);
        this.lblContenedor.Visible = false;
        // 
        // ribProgressBar
        // 
        this.ribProgressBar.Name = StringResolver.aru(-406596622);
        this.ribProgressBar.Step = 100;
        this.ribProgressBar.Visible = false;
        // 
        // lblEstado1
        // 
        this.lblEstado1.Name = StringResolver.aru(-406596707);
        // 
        // lblEstado2
        // 
        this.lblEstado2.Name = StringResolver.aru(-406596672);
        // 
        // bloqueCheckBox
        // 
        this.bloqueCheckBox.Name = StringResolver.aru(-406596626);
        this.bloqueCheckBox.Pressed = true;
        this.bloqueCheckBox.SmallImage = ((System.Drawing.Image)(resources.GetObject("bloqueCheckBox.SmallImage")));
        this.bloqueCheckBox.ToggleGroupName = "grupoToogle";
        this.bloqueCheckBox.ToolTip = "comportamientoDocumentos";
        this.bloqueCheckBox.Visible = false;
        // 
        // bloqueCheckBox1
        // 
        this.bloqueCheckBox1.Name = StringResolver.aru(-406596766);
        this.bloqueCheckBox1.SmallImage = ((System.Drawing.Image)(resources.GetObject("bloqueCheckBox1.SmallImage")));
        this.bloqueCheckBox1.ToggleGroupName = "grupoToogle";
        this.bloqueCheckBox1.ToolTip = "comportamientoFacturas";
        this.bloqueCheckBox1.Visible = false;
        // 
        // bloqueCheckBox2
        // 
        this.bloqueCheckBox2.Name = StringResolver.aru(-406597413);
        this.bloqueCheckBox2.SmallImage = ((System.Drawing.Image)(resources.GetObject("bloqueCheckBox2.SmallImage")));
        this.bloqueCheckBox2.ToggleGroupName = "grupoToogle";
        this.bloqueCheckBox2.ToolTip = "comportamientoExpedientes";
        this.bloqueCheckBox2.Visible = false;
        // 
        // lblZoom
        // 
        this.lblZoom.Name = StringResolver.aru(-406597581);
        this.lblZoom.Text = StringResolver.aru(-406597598);
        this.lblZoom.Visible = false;
        // 
        // trackBarZoom
        // 
        this.trackBarZoom.Description = StringResolver.aru(-406597591);
        this.trackBarZoom.Maximum = 400;
        this.trackBarZoom.Minimum = 10;
        this.trackBarZoom.Name = StringResolver.aru(-406597548);
        this.trackBarZoom.TickFrequency = 400;
        this.trackBarZoom.Value = 100;
        this.trackBarZoom.Visible = false;
        this.trackBarZoom.Width = 130;
        // 
        // pnlClasificador
        // 
        this.pnlClasificador.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlClasificador.Location = new System.Drawing.Point(3, 156);
        this.pnlClasificador.Name = StringResolver.aru(-406633274);
        this.pnlClasificador.Size = new System.Drawing.Size(1226, 646);
        this.pnlClasificador.TabIndex = 5;
        // 
        // DocumentEditDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1232, 825);
        this.Controls.Add(this.pnlClasificador);
        this.Controls.Add(this.c1StatusBar1);
        this.Controls.Add(this.c1Ribbon1);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = StringResolver.aru(-406609422);
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Gestión inteligente de notas de gastos y facturas";
        ((System.ComponentModel.ISupportInitialize)(this.c1Ribbon1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    private global::C1.Win.C1Ribbon.C1Ribbon c1Ribbon1;
    private global::C1.Win.C1Ribbon.C1StatusBar c1StatusBar1;
    private global::System.Windows.Forms.Panel pnlClasificador;
    #region Comandos clasificador Ribbon
    private global::C1.Win.C1Ribbon.RibbonApplicationMenu ribApplicationMenu1;
    private global::C1.Win.C1Ribbon.RibbonConfigToolBar ribConfigToolBar1;
    private global::C1.Win.C1Ribbon.RibbonQat ribQat1;
    private global::C1.Win.C1Ribbon.RibbonTab ribRib1i;
    private global::C1.Win.C1Ribbon.RibbonGroup c1RibbonGroup1;
    private global::C1.Win.C1Ribbon.RibbonLabel _ribRibLabReferencia;
    private global::C1.Win.C1Ribbon.RibbonSeparator ribRibSepReferencia;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotExportarListado;
    private global::C1.Win.C1Ribbon.RibbonGroup documentsGroup;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotCaptura;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotConfiguracionCaptura;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotEscanearDirecto;
    private global::C1.Win.C1Ribbon.RibbonSplitButton ribRibBotSplitEscaner;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotEscanear;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotSeleccionarEscaner;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotConfigurarEscaner;
    private global::C1.Win.C1Ribbon.RibbonButton Btn_ImportarDocumentos;
    private global::C1.Win.C1Ribbon.RibbonButton Btn_ImportarImagenes;
    private global::C1.Win.C1Ribbon.RibbonGroup periodGroup;
    private global::C1.Win.C1Ribbon.RibbonSplitButton ribRibBotSplitTickets;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotTicketCambiarTipo;
    private global::C1.Win.C1Ribbon.RibbonLabel ribRibLabTicket;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotTicketEnviarServidor;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotTicketValidar;
    private global::C1.Win.C1Ribbon.RibbonSeparator ribRibSepTicket;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotTicketContabilizado;
    private global::C1.Win.C1Ribbon.RibbonSplitButton ribRibBotSplitRecibos;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotReciboCambiarTipo;
    private global::C1.Win.C1Ribbon.RibbonLabel ribRibLabRecibo;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotReciboEnviarServidor;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotReciboValidar;
    private global::C1.Win.C1Ribbon.RibbonSeparator ribRibSepRecibo;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotReciboContabilizado;
    private global::C1.Win.C1Ribbon.RibbonLabel ribRibLabPeriodo;
    private global::C1.Win.C1Ribbon.RibbonSeparator ribRibSepPeriodo;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotExtracto;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotFacturaRecibida;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotFacturaVarios;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotFacturaTransportista;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotFacturaSimplificada;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotNotaCredito;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotFacturaEmitida;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotOtrosPeriodo;
    private global::C1.Win.C1Ribbon.RibbonLabel ribRibLabPeriodoFin;
    private global::C1.Win.C1Ribbon.RibbonGroup companyGroup;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotSeguro;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotContrato;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotCertificado;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotImpuesto;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotEscritura;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotPoliza;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotLicencia;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotNomina;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotCorrespondencia;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotActa;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotOtrosEmpresa;
    private global::C1.Win.C1Ribbon.RibbonGroup contamaticaGroup;
    private global::C1.Win.C1Ribbon.RibbonSplitButton ribRibBotSplitContamatica;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotEnviarFlujo;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotEnviarServidor;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotEnviarValidar;
    private global::C1.Win.C1Ribbon.RibbonSeparator ribRibSepContamatica;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotContabilizar;
    private global::C1.Win.C1Ribbon.RibbonGroup editGroup;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotDevolverDocumentos;
    private global::C1.Win.C1Ribbon.RibbonSeparator ribRibSepEdicion;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotJuntar;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotSeparar;
    private global::C1.Win.C1Ribbon.RibbonSplitButton ribRibBotSplitPapelera;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotVerPapelera;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotVaciarPapelera;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotEliminar;
    private global::C1.Win.C1Ribbon.RibbonGroup helpGroup;
    private global::C1.Win.C1Ribbon.RibbonButton ribRibBotAyuda;
    #endregion
    #region Barra de estado
    private global::C1.Win.C1Ribbon.RibbonLabel lblReferencia;
    private global::C1.Win.C1Ribbon.RibbonLabel lblContenedor;
    private global::C1.Win.C1Ribbon.RibbonProgressBar ribProgressBar;
    private global::C1.Win.C1Ribbon.RibbonLabel lblEstado1;
    private global::C1.Win.C1Ribbon.RibbonLabel lblEstado2;
    private global::C1.Win.C1Ribbon.RibbonToggleButton bloqueCheckBox;
    private global::C1.Win.C1Ribbon.RibbonToggleButton bloqueCheckBox1;
    private global::C1.Win.C1Ribbon.RibbonToggleButton bloqueCheckBox2;
    private global::C1.Win.C1Ribbon.RibbonLabel lblZoom;
    private global::C1.Win.C1Ribbon.RibbonTrackBar trackBarZoom;
    #endregion
}
