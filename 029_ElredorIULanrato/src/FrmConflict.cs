/*
 * A window lets the user settle a version conflict for one document by showing its local copy and
 * its server copy side by side, each in a metadata editor on its own tab. When the form is first
 * shown, it can display an info dialog, then loads both copies and decides which of the three
 * conflict cases applies. That case sets which ribbon tabs and delete buttons are visible. Any
 * resolve button starts a background worker that calls ResolveConflict for the document and then
 * for each of its pages, and the form closes once this succeeds.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Drawing;
using Elredor.Interfaces.ILanratoClient;
using Elredor.Interfaces.NavegadocClient;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.Navegadoc.ObjectsRepository;
using Elredor.NavegaDoc.Utils;
using Elredor.NavegaDoc.Data;
using Elredor.IUNavegadoc;
using Elredor;

namespace Elredor.IULanrato
{
    public class FrmConflict : C1.Win.C1Ribbon.C1RibbonForm
    {
        /// <summary>
        /// Zero-width text box on the local tab, used only as a focus target once the documents are
        /// loaded.
        /// </summary>
        private TextBox dummyTextBox;
        private C1.Win.C1Ribbon.C1Ribbon c1Ribbon;
        private C1.Win.C1Ribbon.RibbonApplicationMenu ribbonApplicationMenu1;
        private C1.Win.C1Ribbon.RibbonConfigToolBar ribbonConfigToolBar1;
        private C1.Win.C1Ribbon.RibbonQat ribbonQat1;
        private C1.Win.C1Command.C1DockingTab tabs;
        private C1.Win.C1Command.C1DockingTabPage tabLocal;
        private C1.Win.C1Ribbon.RibbonTab ribbonTabLocal;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup1;
        private C1.Win.C1Ribbon.RibbonButton rbtnUseLocal;
        private C1.Win.C1Command.C1DockingTabPage tabServidor;
        private C1.Win.C1Ribbon.RibbonTab ribbonTabServer;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup2;
        private C1.Win.C1Ribbon.RibbonButton rbtnUseServer;
        private Elredor.Common.Controls.TransparentPanel transparentPanelLocal;
        private Elredor.Common.Controls.TransparentPanel transparentPanelServidor;
        private BasicMetadataEditor basicMetadataEditorLocal;
        private BasicMetadataEditor basicMetadataEditorServidor;

        private ILanratoClient lanrato_client;
        private LanratoOperation lanratoOperation;
        private string document_id;
        private UserProfile user_profile;
        private C1.Win.C1Ribbon.C1StatusBar c1StatusBar;
        private C1.Win.C1Ribbon.RibbonLabel rbLabelFilterSummary;
        private C1.Win.C1Ribbon.RibbonLabel ProgressBarLabel_Navegadoc;
        private C1.Win.C1Ribbon.RibbonProgressBar ProgressBar_Navegadoc;
        private C1.Win.C1Ribbon.RibbonLabel lblZoom2;
        private C1.Win.C1Ribbon.RibbonLabel lblZoom;
        private C1.Win.C1Ribbon.RibbonToggleButton ribbonToggleButton312;
        private C1.Win.C1Ribbon.RibbonToggleButton ribbonToggleButton311;
        private C1.Win.C1Ribbon.RibbonToggleButton ribbonToggleButton31;
        private C1.Win.C1Ribbon.RibbonLabel lblZoom1;
        private C1.Win.C1Ribbon.RibbonTrackBar zoomTrackBar;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup21;
        private C1.Win.C1Ribbon.RibbonButton rbtnAyudaDocuemtos;
        private C1.Win.C1Ribbon.RibbonGroup ribbonGroup22;
        private C1.Win.C1Ribbon.RibbonButton rbtnAyudaDocuemtos1;
        private C1.Win.C1Ribbon.RibbonButton rbtnDeleteLocal;
        private C1.Win.C1Ribbon.RibbonButton rbtnDeleteServer;
        private C1.Win.C1Ribbon.RibbonLabel lblCargando;

        private BackgroundWorker worker;

        /// <summary>
        /// Copy parsed from the local store, or null when the local store returned no element.
        /// </summary>
        private XElement local_document;
        /// <summary>
        /// Copy parsed from the operation's stream, or null when that stream was empty or missing.
        /// </summary>
        private XElement server_document;


        #region Clean Up
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region windows form designer
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmConflict));
            this.tabs = new C1.Win.C1Command.C1DockingTab();
            this.tabLocal = new C1.Win.C1Command.C1DockingTabPage();
            this.dummyTextBox = new System.Windows.Forms.TextBox();
            this.transparentPanelLocal = new Elredor.Common.Controls.TransparentPanel();
            this.basicMetadataEditorLocal = new Elredor.IUNavegadoc.BasicMetadataEditor();
            this.tabServidor = new C1.Win.C1Command.C1DockingTabPage();
            this.transparentPanelServidor = new Elredor.Common.Controls.TransparentPanel();
            this.basicMetadataEditorServidor = new Elredor.IUNavegadoc.BasicMetadataEditor();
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
            this.ribbonGroup22 = new C1.Win.C1Ribbon.RibbonGroup();
            this.rbtnAyudaDocuemtos1 = new C1.Win.C1Ribbon.RibbonButton();
            this.c1StatusBar = new C1.Win.C1Ribbon.C1StatusBar();
            this.rbLabelFilterSummary = new C1.Win.C1Ribbon.RibbonLabel();
            this.ProgressBarLabel_Navegadoc = new C1.Win.C1Ribbon.RibbonLabel();
            this.ProgressBar_Navegadoc = new C1.Win.C1Ribbon.RibbonProgressBar();
            this.lblZoom2 = new C1.Win.C1Ribbon.RibbonLabel();
            this.lblZoom = new C1.Win.C1Ribbon.RibbonLabel();
            this.ribbonToggleButton312 = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.ribbonToggleButton311 = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.ribbonToggleButton31 = new C1.Win.C1Ribbon.RibbonToggleButton();
            this.lblZoom1 = new C1.Win.C1Ribbon.RibbonLabel();
            this.zoomTrackBar = new C1.Win.C1Ribbon.RibbonTrackBar();
            this.lblCargando = new C1.Win.C1Ribbon.RibbonLabel();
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
            this.tabs.Location = new System.Drawing.Point(3, 156);
            this.tabs.Name = "tabs";            
            this.tabs.Size = new System.Drawing.Size(1091, 589);
            this.tabs.TabIndex = 0;
            this.tabs.TabLook = ((C1.Win.C1Command.ButtonLookFlags)(C1.Win.C1Command.ButtonLookFlags.Text | C1.Win.C1Command.ButtonLookFlags.Image));
            this.tabs.TabsSpacing = 5;
            this.tabs.TabStyle = C1.Win.C1Command.TabStyleEnum.Office2010;
            this.tabs.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2010Blue;
            // 
            // tabLocal
            // 
            this.tabLocal.Controls.Add(this.dummyTextBox);
            this.tabLocal.Controls.Add(this.transparentPanelLocal);
            this.tabLocal.Controls.Add(this.basicMetadataEditorLocal);
            this.tabLocal.Location = new System.Drawing.Point(1, 1);
            this.tabLocal.Name = "tabLocal";
            this.tabLocal.Size = new System.Drawing.Size(1089, 584);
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
            this.transparentPanelLocal.Location = new System.Drawing.Point(0, 0);
            this.transparentPanelLocal.Name = "transparentPanelLocal";
            this.transparentPanelLocal.Size = new System.Drawing.Size(327, 605);
            this.transparentPanelLocal.TabIndex = 2;
            // 
            // basicMetadataEditorLocal
            // 
            this.basicMetadataEditorLocal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.basicMetadataEditorLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.basicMetadataEditorLocal.Location = new System.Drawing.Point(0, 0);
            this.basicMetadataEditorLocal.Name = "basicMetadataEditorLocal";
            this.basicMetadataEditorLocal.Size = new System.Drawing.Size(1089, 584);
            this.basicMetadataEditorLocal.TabIndex = 999;
            // 
            // tabServidor
            // 
            this.tabServidor.Controls.Add(this.transparentPanelServidor);
            this.tabServidor.Controls.Add(this.basicMetadataEditorServidor);
            this.tabServidor.Location = new System.Drawing.Point(1, 1);
            this.tabServidor.Name = "tabServidor";
            this.tabServidor.Size = new System.Drawing.Size(1089, 584);
            this.tabServidor.TabIndex = 1;
            this.tabServidor.Text = "Versión Servidor";
            // 
            // transparentPanelServidor
            // 
            this.transparentPanelServidor.Location = new System.Drawing.Point(0, 0);
            this.transparentPanelServidor.Name = "transparentPanelServidor";
            this.transparentPanelServidor.Size = new System.Drawing.Size(327, 605);
            this.transparentPanelServidor.TabIndex = 4;
            // 
            // basicMetadataEditorServidor
            // 
            this.basicMetadataEditorServidor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.basicMetadataEditorServidor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.basicMetadataEditorServidor.Location = new System.Drawing.Point(0, 0);
            this.basicMetadataEditorServidor.Name = "basicMetadataEditorServidor";
            this.basicMetadataEditorServidor.Size = new System.Drawing.Size(1089, 584);
            this.basicMetadataEditorServidor.TabIndex = 3;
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
            this.ribbonApplicationMenu1.LargeImage = ((global::System.Drawing.Image)(resources.GetObject("ribbonApplicationMenu1.LargeImage")));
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
            this.rbtnUseLocal.LargeImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnUseLocal.LargeImage")));
            this.rbtnUseLocal.Name = "rbtnUseLocal";
            this.rbtnUseLocal.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnUseLocal.SmallImage")));
            this.rbtnUseLocal.Text = "Mantener tu versión";
            // 
            // rbtnDeleteLocal
            // 
            this.rbtnDeleteLocal.LargeImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnDeleteLocal.LargeImage")));
            this.rbtnDeleteLocal.Name = "rbtnDeleteLocal";
            this.rbtnDeleteLocal.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnDeleteLocal.SmallImage")));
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
            this.rbtnAyudaDocuemtos.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnAyudaDocuemtos.SmallImage")));
            // 
            // ribbonTabServer
            // 
            this.ribbonTabServer.Groups.Add(this.ribbonGroup2);
            this.ribbonTabServer.Groups.Add(this.ribbonGroup22);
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
            this.rbtnUseServer.LargeImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnUseServer.LargeImage")));
            this.rbtnUseServer.Name = "rbtnUseServer";
            this.rbtnUseServer.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnUseServer.SmallImage")));
            this.rbtnUseServer.Text = "Mantener esta versión";
            // 
            // rbtnDeleteServer
            // 
            this.rbtnDeleteServer.LargeImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnDeleteServer.LargeImage")));
            this.rbtnDeleteServer.Name = "rbtnDeleteServer";
            this.rbtnDeleteServer.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnDeleteServer.SmallImage")));
            this.rbtnDeleteServer.Text = "Eliminar el documento";
            // 
            // ribbonGroup22
            // 
            this.ribbonGroup22.Items.Add(this.rbtnAyudaDocuemtos1);
            this.ribbonGroup22.Name = "ribbonGroup22";
            this.ribbonGroup22.Text = "Ayuda";
            // 
            // rbtnAyudaDocuemtos1
            // 
            this.rbtnAyudaDocuemtos1.Name = "rbtnAyudaDocuemtos1";
            this.rbtnAyudaDocuemtos1.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("rbtnAyudaDocuemtos1.SmallImage")));
            // 
            // c1StatusBar
            // 
            this.c1StatusBar.CausesValidation = false;
            this.c1StatusBar.LeftPaneItems.Add(this.rbLabelFilterSummary);
            this.c1StatusBar.LeftPaneItems.Add(this.lblCargando);
            this.c1StatusBar.Name = "c1StatusBar";
            this.c1StatusBar.RightPaneItems.Add(this.ProgressBarLabel_Navegadoc);
            this.c1StatusBar.RightPaneItems.Add(this.ProgressBar_Navegadoc);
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
            // ProgressBarLabel_Navegadoc
            // 
            this.ProgressBarLabel_Navegadoc.Name = "ProgressBarLabel_Navegadoc";
            this.ProgressBarLabel_Navegadoc.Text = "Actualizando";
            this.ProgressBarLabel_Navegadoc.Visible = false;
            // 
            // ProgressBar_Navegadoc
            // 
            this.ProgressBar_Navegadoc.Name = "ProgressBar_Navegadoc";
            this.ProgressBar_Navegadoc.Step = 100;
            this.ProgressBar_Navegadoc.Visible = false;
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
            this.ribbonToggleButton312.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("ribbonToggleButton312.SmallImage")));
            this.ribbonToggleButton312.ToggleGroupName = "DocumentView";
            this.ribbonToggleButton312.ToolTip = "Mostrar página completa";
            this.ribbonToggleButton312.Visible = false;
            // 
            // ribbonToggleButton311
            // 
            this.ribbonToggleButton311.Name = "ribbonToggleButton311";
            this.ribbonToggleButton311.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("ribbonToggleButton311.SmallImage")));
            this.ribbonToggleButton311.ToggleGroupName = "DocumentView";
            this.ribbonToggleButton311.ToolTip = "Ajustar al alto";
            this.ribbonToggleButton311.Visible = false;
            // 
            // ribbonToggleButton31
            // 
            this.ribbonToggleButton31.Name = "ribbonToggleButton31";
            this.ribbonToggleButton31.SmallImage = ((global::System.Drawing.Image)(resources.GetObject("ribbonToggleButton31.SmallImage")));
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
            // lblCargando
            // 
            this.lblCargando.Name = "lblCargando";
            this.lblCargando.Text = "Descargando documento...";
            this.lblCargando.Visible = false;
            // 
            // FrmConflict
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1095, 763);
            this.Controls.Add(this.c1StatusBar);
            this.Controls.Add(this.c1Ribbon);
            this.Controls.Add(this.tabs);            
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));            
            this.MinimizeBox = false;
            this.Name = "FrmConflict";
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

        public FrmConflict(ILanratoClient lanrato_client, LanratoOperation lanratoOperation, IDocumentImagesBR iDocumentImagesLanrato, IDocumentImagesBR iDocumentImagesLocal, UserProfile user_profile)
        {
            InitializeComponent();

            this.lanrato_client = lanrato_client;
            this.lanratoOperation = lanratoOperation;
            this.user_profile = user_profile;

            basicMetadataEditorLocal.SetIDocumentImagesBR(iDocumentImagesLocal);
            basicMetadataEditorServidor.SetIDocumentImagesBR(iDocumentImagesLanrato);

            worker = new BackgroundWorker();
            // A child operation carries its parent's id, so the conflict is always shown for the
            // parent document, never for the child item itself.
            document_id = String.IsNullOrEmpty(this.lanratoOperation.ParentId) ? this.lanratoOperation.Id : this.lanratoOperation.ParentId;
            // The worker is created just above so that its handlers can be attached here.
            AsociateEvents();
        }

        /// <summary>
        /// Standard means both copies exist. The other two values mean only the server copy exists
        /// or only the local copy exists.
        /// </summary>
        private enum ConflicType
        {
            Standard, Update_Server_Delete_Client, Update_Client_Delete_Server
        }
        private ConflicType conflict_type;

        #region -  load documents - // private void ShowDocuments() //
        private void ShowDocuments()
        {
            // The case starts as Standard and each missing copy overwrites it. If both copies are
            // missing, the stream check runs second, so the result is Update_Client_Delete_Server.
            conflict_type = ConflicType.Standard;
            local_document = lanrato_client.GetElement(document_id, SourceLocation.Local);
            if (local_document != null)
            {
                basicMetadataEditorLocal.SetDocument(local_document);
            }
            else
            {
                conflict_type = ConflicType.Update_Server_Delete_Client;
            }
            Stream document_stream = null;            
            // The server copy is read from the operation's own stream, unless the operation has a
            // parent, in which case the parent's stream is used. This matches how document_id was
            // chosen.
            if (String.IsNullOrEmpty(lanratoOperation.ParentId))
            {
                document_stream = lanratoOperation.element_stream;
            }
            else
            {
                document_stream = lanratoOperation.parent_element_stream;
            }
            // A zero-length stream counts as no server copy, just like a null stream.
            if (document_stream != null && document_stream.Length > 0)
            {
                server_document = XElement.Load(XmlReader.Create(document_stream));
                basicMetadataEditorServidor.SetDocument(server_document);
            }
            else
            {
                conflict_type = ConflicType.Update_Client_Delete_Server;
            }
            SetState();
            // Focus is moved to the zero-width box so that no visible field in either editor holds
            // it.
            dummyTextBox.Focus();
        }

        private void SetState()
        {
            // In the Standard case both tabs show and both delete buttons stay hidden. In
            // Update_Client_Delete_Server, only the local tab shows, together with its delete
            // button. Update_Server_Delete_Client is the mirror of this.
            ribbonTabLocal.Visible = conflict_type == ConflicType.Standard || conflict_type == ConflicType.Update_Client_Delete_Server;
            ribbonTabServer.Visible = conflict_type == ConflicType.Standard || conflict_type == ConflicType.Update_Server_Delete_Client;
            rbtnDeleteLocal.Visible = conflict_type == ConflicType.Update_Client_Delete_Server;            
            rbtnDeleteServer.Visible = conflict_type == ConflicType.Update_Server_Delete_Client;
        }
        #endregion

        // Muestra el aviso de información
        private void ShowTips()
        {
            // The backdrop form is shown without blocking and is owned by this form. It stays up
            // while the modal info dialog is open and is closed once that dialog returns.
            FrmFondo fondo = new FrmFondo();
            fondo.Show(this);

            FrmInfoConflicto frm = new FrmInfoConflicto(user_profile);
            frm.ShowDialog(this);

            fondo.Close();
        }

        private void AsociateEvents()
        {
            /* - EVENTS - */

            this.Shown += new EventHandler(FrmConflict_Shown);
            // Ribbon tab selection drives the docking tabs, whose own headers are sized 1 by 1.
            c1Ribbon.SelectedTabChanged += new EventHandler(c1Ribbon_SelectedTabChanged);

            // Resolver conflicto
            rbtnUseLocal.Click += new EventHandler(rbtnUseLocal_Click);
            rbtnUseServer.Click += new EventHandler(rbtnUseServer_Click);
            rbtnDeleteServer.Click += new EventHandler(rbtnDeleteServer_Click);
            rbtnDeleteLocal.Click += new EventHandler(rbtnDeleteLocal_Click);
            // Both worker handlers are attached here once, in the constructor. Each button only
            // starts the worker.
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // If the argument does not parse as a boolean, nothing is resolved, and the worker
            // still completes and closes the form.
            bool use_client_version = true;
            if (Boolean.TryParse(Convert.ToString(e.Argument), out use_client_version))
            {
                // The top-level resolve uses the operation's own Id, while the pages below get
                // document_id as their parent.
                lanrato_client.ResolveConflict(lanratoOperation.Id, lanratoOperation, use_client_version);
                // A true argument picks server_document and false picks local_document. Only the
                // pages of that copy are resolved. If the copy is null, only the top-level call
                // runs.
                XElement saved_document = use_client_version ? server_document : local_document;
                if (saved_document != null)
                {
                    int page_count = DocumentWraper.GetPageCount(saved_document);

                    // Pages are numbered from 1. For example, a page count of 3 gives pages 1, 2
                    // and 3, so there are four ResolveConflict calls in total.
                    for (int i = 1; i <= page_count; i++)
                    {
                        XElement document_page = DocumentWraper.GetPage(saved_document, i);
                        string page_id = DocumentPageWrapper.GetGuid(document_page);

                        LanratoOperation lanratoOperation_page = new LanratoOperation(page_id, ObjectType.Photo, Operation.Update, Source.Local);
                        lanratoOperation_page.ParentId = document_id;

                        lanrato_client.ResolveConflict(page_id, lanratoOperation_page, use_client_version);
                    }                   
                }
            }
        }

        /// <summary>
        /// Runs back on the UI thread. Every button is enabled again before the error check, so a
        /// failed run leaves the form open and lets the user try again.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            rbtnUseServer.Enabled = true;
            rbtnUseLocal.Enabled = true;
            rbtnDeleteServer.Enabled = true;
            rbtnDeleteLocal.Enabled = true;
            if (e.Error != null)
            {
                // An exception thrown in worker_DoWork arrives here as e.Error. Only its message
                // is shown.
                MessageBox.Show(this, e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Close();
        }

        #region - Eventos ribbon -
        // Mantener la versión del servidor
        private void rbtnUseServer_Click(object sender, EventArgs e)
        {
            // Passes true, the same value the delete-local button passes.
            worker.RunWorkerAsync(true);

            // The buttons are disabled right after the worker starts, so a second click cannot
            // call RunWorkerAsync while the worker is still busy.
            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }

        // Mantener la versión local
        private void rbtnUseLocal_Click(object sender, EventArgs e)
        {
            // Passes false, the same value the delete-server button passes.
            worker.RunWorkerAsync(false);

            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }

        private void rbtnDeleteServer_Click(object sender, EventArgs e)
        {
            // Passes false, so the worker takes its pages from local_document.
            worker.RunWorkerAsync(false);

            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }

        private void rbtnDeleteLocal_Click(object sender, EventArgs e)
        {
            // Passes true, so the worker takes its pages from server_document.
            worker.RunWorkerAsync(true);

            rbtnUseServer.Enabled = false;
            rbtnUseLocal.Enabled = false;
            rbtnDeleteServer.Enabled = false;
            rbtnDeleteLocal.Enabled = false;
        }
        #endregion

        private void c1Ribbon_SelectedTabChanged(object sender, EventArgs e)
        {
            // This relies on both controls holding their tabs in the same order, local first and
            // then server.
            tabs.SelectedIndex = c1Ribbon.SelectedTabIndex;
        }

        private void FrmConflict_Shown(object sender, EventArgs e)
        {
            // Tips are shown only when the profile has this section and its value is not "0". A
            // missing section skips them.
            XElement show_tips_element = user_profile.GetUserProfileSectionValue("ShowTipsConflicto");
            if (show_tips_element != null && Convert.ToString(show_tips_element.Value) != "0")
            {
                ShowTips();
            }
            // ShowTips blocks until its dialog closes, so the documents load only after the user
            // dismisses the tips.
            ShowDocuments();
        }
    }
}
