namespace Elredor.IUNavegadoc
{
    partial class BoxContamaticaExported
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoxContamaticaExported));
            this.collapsableSplitter = new Elredor.Common.Controls.CollapsableSplitter();
            this.collapsablePanelDocuments = new Elredor.Common.Controls.CollapsablePanel();
            this.FlexInvoicesHeader = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.collapsablePanelPreview = new Elredor.Common.Controls.CollapsablePanel();
            this.documentNavigator = new Elredor.Controls.xVisor();
            this.collapsableSplitter.Panel1.SuspendLayout();
            this.collapsableSplitter.Panel2.SuspendLayout();
            this.collapsableSplitter.SuspendLayout();
            this.collapsablePanelDocuments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FlexInvoicesHeader)).BeginInit();
            this.collapsablePanelPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // collapsableSplitter
            // 
            this.collapsableSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.collapsableSplitter.Location = new System.Drawing.Point(0, 0);
            this.collapsableSplitter.Name = "collapsableSplitter";
            // 
            // collapsableSplitter.Panel1
            // 
            this.collapsableSplitter.Panel1.Controls.Add(this.collapsablePanelDocuments);
            // 
            // collapsableSplitter.Panel2
            // 
            this.collapsableSplitter.Panel2.Controls.Add(this.collapsablePanelPreview);
            this.collapsableSplitter.Size = new System.Drawing.Size(1188, 658);
            this.collapsableSplitter.SplitterDistance = 505;
            this.collapsableSplitter.SplitterWidth = 3;
            this.collapsableSplitter.TabIndex = 0;
            // 
            // collapsablePanelDocuments
            // 
            this.collapsablePanelDocuments.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.collapsablePanelDocuments.Controls.Add(this.FlexInvoicesHeader);
            this.collapsablePanelDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.collapsablePanelDocuments.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.collapsablePanelDocuments.Location = new System.Drawing.Point(0, 0);
            this.collapsablePanelDocuments.Name = "collapsablePanelDocuments";
            this.collapsablePanelDocuments.Size = new System.Drawing.Size(505, 658);
            this.collapsablePanelDocuments.TabIndex = 0;
            // 
            // FlexInvoicesHeader
            // 
            this.FlexInvoicesHeader.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.FlexInvoicesHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FlexInvoicesHeader.Location = new System.Drawing.Point(0, 0);
            this.FlexInvoicesHeader.Name = "FlexInvoicesHeader";
            this.FlexInvoicesHeader.Rows.Count = 1;
            this.FlexInvoicesHeader.Rows.DefaultSize = 18;
            this.FlexInvoicesHeader.Size = new System.Drawing.Size(505, 658);
            this.FlexInvoicesHeader.StyleInfo = resources.GetString("FlexInvoicesHeader.StyleInfo");
            this.FlexInvoicesHeader.TabIndex = 0;
            // 
            // collapsablePanelPreview
            // 
            this.collapsablePanelPreview.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.collapsablePanelPreview.Controls.Add(this.documentNavigator);
            this.collapsablePanelPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.collapsablePanelPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.collapsablePanelPreview.Location = new System.Drawing.Point(0, 0);
            this.collapsablePanelPreview.Name = "collapsablePanelPreview";
            this.collapsablePanelPreview.Size = new System.Drawing.Size(680, 658);
            this.collapsablePanelPreview.TabIndex = 0;
            // 
            // documentNavigator
            // 
            this.documentNavigator.ActiveDocument = null;
            this.documentNavigator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.documentNavigator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentNavigator.eDocSplitterHeight = 140;
            this.documentNavigator.Location = new System.Drawing.Point(0, 0);
            this.documentNavigator.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.documentNavigator.Name = "documentNavigator";
            this.documentNavigator.pagesSplitterHeight = 140;
            this.documentNavigator.Size = new System.Drawing.Size(680, 658);
            this.documentNavigator.TabIndex = 0;
            // 
            // BoxContamaticaExported
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.Controls.Add(this.collapsableSplitter);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BoxContamaticaExported";
            this.Size = new System.Drawing.Size(1188, 658);
            this.collapsableSplitter.Panel1.ResumeLayout(false);
            this.collapsableSplitter.Panel2.ResumeLayout(false);
            this.collapsableSplitter.ResumeLayout(false);
            this.collapsablePanelDocuments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.FlexInvoicesHeader)).EndInit();
            this.collapsablePanelPreview.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private Elredor.Common.Controls.CollapsableSplitter collapsableSplitter;
        private Elredor.Common.Controls.CollapsablePanel collapsablePanelDocuments;
        private C1.Win.C1FlexGrid.C1FlexGrid FlexInvoicesHeader;
        private Elredor.Common.Controls.CollapsablePanel collapsablePanelPreview;
        private Elredor.Controls.xVisor documentNavigator;
    }
}
