using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Elredor.Controls;
namespace Elredor.IUNavegadoc
{
    partial class BoxContamaticaPrepared
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private xVisor xVisor;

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


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BoxContamaticaPrepared));
            this.xVisor = new xVisor();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.BackColor = Color.FromArgb(164, 195, 235);
            this.panelContent.Controls.Add(this.xVisor);
            this.panelContent.Location = new Point(0, 25);
            this.panelContent.Size = new Size(961, 609);
            // 
            // xVisor
            // 
            this.xVisor.ActiveDocument = null;
            this.xVisor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.xVisor.BackColor = Color.FromArgb(164, 195, 235);
            this.xVisor.Location = new Point(0, 1);
            this.xVisor.Name = "xVisorContamatica";
            this.xVisor.Size = new Size(959, 606);
            this.xVisor.TabIndex = 3;
            // 
            // BoxContamaticaPrepared
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "BoxContamaticaPrepared";
            this.Size = new Size(961, 634);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
