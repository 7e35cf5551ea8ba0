/*
 * Shows a local HTML page of keyboard shortcuts in a ribbon-styled dialog, through a browser
 * docked in a panel; the constructor points the browser at that page once the controls exist.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Ribbon;

namespace Elredor.IUNavegadoc
{
    public class FormAyudaTeclasRapidasSemantic : C1RibbonForm
    {
        #region Campos
        private System.ComponentModel.IContainer components = null;


        #endregion




        public FormAyudaTeclasRapidasSemantic()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which leaves the browser on an empty relative
            // address; the file path is built from the application base directory.
            webBrowser1.Url = new Uri(string.Format(@"file://{0}ayuda/TeclasRapidas.html", System.AppDomain.CurrentDomain.BaseDirectory));
        }

        #region Métodos Auxiliares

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAyudaTeclasRapidasSemantic));
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowserTeclasRapidas";
            this.webBrowser1.Size = new System.Drawing.Size(650, 597);
            this.webBrowser1.TabIndex = 4;
            this.webBrowser1.Url = new System.Uri(string.Empty, System.UriKind.Relative);
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.Controls.Add(this.webBrowser1);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(650, 597);
            this.panel1.TabIndex = 5;
            // 
            // FormAyudaTeclasRapidasSemantic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(658, 604);
            this.Controls.Add(this.panel1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "FormAyudaTeclasRapidasSemantic";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Teclas rápidas";
            this.TopMost = true;

            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private WebBrowser webBrowser1;
        private Panel panel1;


    }
}
