/*
 * A fixed-size white dialog with no controls, no icon and no taskbar entry. The constructor only
 * builds the layout, and Dispose releases the component container when there is one.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elredor.Import_Export.Common;
using Elredor.NavegaDoc.Utils;


namespace Elredor.DTS.CPlus
{
    public class FormCompanyPeriodChange : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region Miembros

		#region Miembros de control

		IContainer components;

		#endregion

		#endregion
        
		#region Constructores y destructores

        /// <summary>
        /// Constructor predeterminado del formulario de cambio de empresa y periodo
        /// </summary>
        public FormCompanyPeriodChange()
        {
			InitializeComponent();
        }

		#region Metodos auxiliares internos

		/// <summary>
        /// Disposición del formulario
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it has been created and the call comes from
            // Dispose() rather than from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicialización del contenido del formulario
        /// </summary>
        void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormCompanyPeriodChange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(551, 463);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormChangeCompanyPeriod";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FormChangePeriodCompanies";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
        
    }
}
