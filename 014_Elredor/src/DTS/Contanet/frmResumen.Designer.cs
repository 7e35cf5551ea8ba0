using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elredor.DTS.Contanet
{
    partial class frmResumen
    {
        private IContainer components;
    	
        private void InitializeComponent()
        {
            this.buttAplicar = new Button();
            this.buttPrevisualizar = new Button();
            this.buttCerrar = new Button();
            this.ctlResumen = new global::Elredor.Import_Export.Common.ImportSumary();
            this.panelBusyMessage = new Panel();
            this.lblProgress = new Label();
            this.label2 = new Label();
            this.progressBar = new ProgressBar();
            this.panelBusyMessage.SuspendLayout();
            base.SuspendLayout();
            this.buttAplicar.Location = new Point(651, 422);
            this.buttAplicar.Name = "buttAplicar";
            this.buttAplicar.Size = new Size(0x4b, 0x19);
            this.buttAplicar.TabIndex = 0xff;
            this.buttAplicar.Text = "&Yes";
            this.buttAplicar.UseVisualStyleBackColor = true;
            this.buttPrevisualizar.Location = new Point(570, 422);
            this.buttPrevisualizar.Name = "buttPrevisualizar";
            this.buttPrevisualizar.Size = new Size(0x4b, 0x19);
            this.buttPrevisualizar.TabIndex = 0xfe;
            this.buttPrevisualizar.Text = "Import &Summary";
            this.buttPrevisualizar.UseVisualStyleBackColor = true;
            this.buttCerrar.Location = new Point(651, 422);
            this.buttCerrar.Name = "buttCerrar";
            this.buttCerrar.Size = new Size(0x4b, 0x19);
            this.buttCerrar.TabIndex = 0xfd;
            this.buttCerrar.Text = "Cl&ose";
            this.buttCerrar.UseVisualStyleBackColor = true;
            this.buttCerrar.Visible = false;
            this.ctlResumen.BackColor = Color.White;
            this.ctlResumen.HelpURL = null;
            this.ctlResumen.Location = new Point(0x18, 20);
            this.ctlResumen.Name = "ctlResumen";
            this.ctlResumen.Size = new Size(0x2e0, 0x192);
            this.ctlResumen.TabIndex = 0x100;
            this.panelBusyMessage.Controls.Add(this.lblProgress);
            this.panelBusyMessage.Controls.Add(this.label2);
            this.panelBusyMessage.Controls.Add(this.progressBar);
            this.panelBusyMessage.Location = new Point(0x19, 0x149);
            this.panelBusyMessage.Name = "panelBusyMessage";
            this.panelBusyMessage.Size = new Size(0x2bd, 0x55);
            this.panelBusyMessage.TabIndex = 0x107;
            this.lblProgress.AutoSize = true;
            this.lblProgress.Location = new Point(3, 0x39);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new Size(0, 13);
            this.lblProgress.TabIndex = 0x108;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 6);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x20, 13);
            this.label2.TabIndex = 0x105;
            this.label2.Text = "Importing...";
            this.progressBar.Location = new Point(6, 0x20);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(340, 20);
            this.progressBar.TabIndex = 260;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.BackgroundColor = Color.White;
            base.ClientSize = new Size(0x2ef, 0x1c9);
            base.Controls.Add(this.panelBusyMessage);
            base.Controls.Add(this.ctlResumen);
            base.Controls.Add(this.buttAplicar);
            base.Controls.Add(this.buttPrevisualizar);
            base.Controls.Add(this.buttCerrar);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmResumen";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Contanet Import Summary";
            this.panelBusyMessage.ResumeLayout(false);
            this.panelBusyMessage.PerformLayout();
            base.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private Button buttPrevisualizar;
        private Button buttAplicar;
        private Button buttCerrar;
        private Elredor.Import_Export.Common.ImportSumary ctlResumen;
        private Panel panelBusyMessage;
        private Label lblProgress;
        private Label label2;
        private ProgressBar progressBar;
    }
}
