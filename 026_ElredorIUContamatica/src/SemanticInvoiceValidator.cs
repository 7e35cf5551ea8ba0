/*
 * An invoice editing form built on the semantic document editor, adding date-first focus, holder
 * checks and a zoom panel. Each SetDocument overload defers to the base loader and then focuses
 * the date field. A shared holder row, read through its IDFISCAL and RAZONSOC columns, can be
 * copied into the vendor or recipient fields; that copy is followed by validation and a state
 * refresh. SetState then shows a warning when the holder's tax id matches neither party. Focus
 * navigation walks the invoice panel, preferring controls in error and then empty ones.
 */
namespace Elredor.IUContamatica
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using Multilenguaje;
	using Elredor.ContamaticaUtils;

	public class SemanticInvoiceValidator : SemanticDocumentEditor
	{
		private System.ComponentModel.IContainer components;
		protected internal System.Windows.Forms.Panel panelDocumentZoom;
		protected internal System.Windows.Forms.TextBox documentZoomText;
		protected internal System.Windows.Forms.PictureBox documentZoomImage;
		private System.Windows.Forms.Panel panelWarningHolder;
		private System.Windows.Forms.Label labelWarningHolder;
		private System.Windows.Forms.PictureBox pictureBox2;

		public SemanticInvoiceValidator()
		{
			InitializeComponent();
			// Hidden until SetState finds a holder that is neither vendor nor recipient.
			panelWarningHolder.Visible = false;
			this.semanticDocumentViewer.ClickOnField += new System.EventHandler<FieldsArguments>(this.SemanticDocumentViewer_ClickOnField);
		}

		public bool SetDocument(Stream image, SemanticRegionCollection semantic_region)
		{
			bool result = base.SetDocument(image, semantic_region);
			txtFecha.Focus();
			return result;
		}

		public bool SetDocument(Stream image, SemanticRegionCollection semantic_region, DataTable entities)
		{
			bool result = base.SetDocument(image, semantic_region, entities);
			txtFecha.Focus();
			return result;
		}

		public bool SetDocument(Stream image, Stream semantic_xml, DataTable entities)
		{
			bool result = base.SetDocument(image, semantic_xml, entities);
			txtFecha.Focus();
			return result;
		}

		public void SetHolderAsVendor()
        {
            if (holder != null)
            {
                // Uppercased like the comparison in SetState, which uppercases both sides.
                string holder_nif = holder["IDFISCAL"].ToString().ToUpper();
                string holder_name = holder["RAZONSOC"].ToString();

                SetControlValue(txtNifEmisor, holder_nif);
                SetControlValue(txtRazSocEmisor, holder_name);

                // Validation runs before SetState so the warning is computed from the newly filled
                // fields.
                ValidateInvoiceData();
                SetState();
            }
        }
        public void SetHolderAsRecipient()
        {
            if (holder != null)
            {
                string holder_nif = holder["IDFISCAL"].ToString().ToUpper();
                string holder_name = holder["RAZONSOC"].ToString();

                SetControlValue(txtNifReceptor, holder_nif);
                SetControlValue(txtRazSocReceptor, holder_name);

                ValidateInvoiceData();
                SetState();
            }
        }

		/// <summary>
		/// Returns true when an error control or an empty control is found. Otherwise it returns
		/// false and revalidates the current control.
		/// </summary>
		protected override bool SetFocusOnNextErrorControl(Control current_control, bool forward)
		{
			bool controlFound = false;
			if (current_control != null)
			{
				// If nothing in error follows the current control, the search restarts from the
				// date field. Only when that finds a control does the date field become the new
				// starting point.
				Control nextErrorControl = GetNextErrorControl(current_control, panel_Factura, forward);
				if (nextErrorControl == null)
				{
					//Solo si ya he pasado por todos los campos
					nextErrorControl = GetNextErrorControl(txtFecha, panel_Factura, forward);
					if (nextErrorControl != null)
					{
						current_control = txtFecha;
					}
				}

				controlFound = (nextErrorControl != null);
				if (!controlFound)
				{
					//Como no tengo error en ningún control, tengo que encontrar el primero sin cumplimentar
					nextErrorControl = GetNextNormalControl(current_control, panel_Factura, forward);
                    // Skips filled controls and stops at the first empty one, at null, or on
                    // coming back to the starting control.
                    while ((nextErrorControl != null) && (!string.IsNullOrEmpty (nextErrorControl.Text)) && (current_control != nextErrorControl))
                    {
                        nextErrorControl = GetNextNormalControl(nextErrorControl, panel_Factura, forward);
                    }
                    controlFound = (nextErrorControl != null);
					if (!controlFound && (nextErrorControl == txtImporte_Factura))
					{
						// Si estoy en el final me tengo que ir a Fecha que es donde empezamos
						// Ya he comprobado si ese campo estaba vacío
						nextErrorControl = txtFecha;
					}
				}

                // Nothing new to move to, so the current control is validated in place to refresh
                // its error state.
                if((nextErrorControl == null) || (nextErrorControl == current_control))
                {
                    ValidateControl(current_control);
                }
			}

			return controlFound;
		}

		public override void ShowFieldValues()
		{
			base.ShowFieldValues ();
		}

		public override void Clear()
		{
			base.Clear ();
		}

		protected override void SetState()
		{
			base.SetState();

			bool show_holder_warning = false;
			// The check needs a holder and both tax ids filled, so partly entered invoices show no
			// warning.
			if ((holder != null) && !string.IsNullOrEmpty(txtNifEmisor.Text) && !string.IsNullOrEmpty(txtNifReceptor.Text))
			{
				string holder_nif = holder["IDFISCAL"].ToString().ToUpper();
				string vendor_nif = txtNifEmisor.Text.ToUpper();
				string recipient_nif = txtNifReceptor.Text.ToUpper();

				// For example, holder B1 with vendor B1 shows nothing, while vendor A1 and
				// recipient C2 show the warning.
				if ((holder_nif != vendor_nif) && (holder_nif != recipient_nif))
				{
					show_holder_warning = true;
					string holder_name = holder["RAZONSOC"].ToString();
					string text_warning = global::Multilenguaje.Multilenguaje.GetString("IDS_HOLDER_COMPANY_ERROR");
					// The localized text is formatted with the holder's tax id and then its name.
					labelWarningHolder.Text = string.Format(text_warning, holder_nif, holder_name);
				}
			}

			// Assigned on every call, so the warning hides again once either tax id matches.
			panelWarningHolder.Visible = show_holder_warning;
		}

		private void SemanticDocumentViewer_ClickOnField(object sender, FieldsArguments e)
		{
		}

		#region IDisposable
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region InitializeComponent
		/// <summary>
		/// Adjusts inherited controls, placing the zoom panel in the right split pane and the
		/// warning panel in the invoice panel. Each SetChildIndex(…, 0) moves a control to the
		/// front, so the last call ends frontmost.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelDocumentZoom = new System.Windows.Forms.Panel();
			this.documentZoomText = new System.Windows.Forms.TextBox();
			this.documentZoomImage = new System.Windows.Forms.PictureBox();
			this.panelWarningHolder = new System.Windows.Forms.Panel();
			this.labelWarningHolder = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.panel_Factura.SuspendLayout();
			this.panelDocumentZoom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.documentZoomImage)).BeginInit();
			this.panelWarningHolder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer.Panel1MinSize	
			// 
			this.splitContainer.Panel1MinSize = 420;
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.panelDocumentZoom);
			// 
			// txtTotalImp3
			// 
			this.txtTotalImp3.BackColor = System.Drawing.Color.White;
			this.txtTotalImp3.Text = string.Empty;		
			// 
			// txtBase3
			// 
			this.txtBase3.BackColor = System.Drawing.Color.White;
			this.txtBase3.Text = string.Empty;		
			// 
			// txtPorImp3
			// 
			this.txtPorImp3.BackColor = System.Drawing.Color.White;
			this.txtPorImp3.Text = string.Empty;		
			// 
			// txtTotalImp2
			// 
			this.txtTotalImp2.BackColor = System.Drawing.Color.White;
			this.txtTotalImp2.Text = string.Empty;		
			// 
			// txtBase2
			// 
			this.txtBase2.BackColor = System.Drawing.Color.White;
			this.txtBase2.Text = string.Empty;
			// 
			// txtPorImp2
			// 
			this.txtPorImp2.BackColor = System.Drawing.Color.White;
			this.txtPorImp2.Text = string.Empty;		
			// 
			// txtTotalImp1
			// 
			this.txtTotalImp1.BackColor = System.Drawing.Color.White;
			this.txtTotalImp1.Text = string.Empty;		
			// 
			// txtBase1
			// 
			this.txtBase1.BackColor = System.Drawing.Color.White;
			this.txtBase1.Text = string.Empty;		
			// 
			// txtPorImp1
			// 
			this.txtPorImp1.BackColor = System.Drawing.Color.White;
			this.txtPorImp1.Text = string.Empty;		
			// 
			// txtSerie
			// 
			this.txtSerie.BackColor = System.Drawing.Color.White;
			// 
			// txtRazSocReceptor
			// 
			this.txtRazSocReceptor.BackColor = System.Drawing.Color.White;
			// 
			// txtNifReceptor
			// 
			this.txtNifReceptor.BackColor = System.Drawing.Color.White;
			// 
			// txtRazSocEmisor
			// 
			this.txtRazSocEmisor.BackColor = System.Drawing.Color.White;
			// 
			// txtNifEmisor
			// 
			this.txtNifEmisor.BackColor = System.Drawing.Color.White;
			// 
			// txtTotalRetencion1
			// 
			this.txtTotalRetencion1.BackColor = System.Drawing.Color.White;
			this.txtTotalRetencion1.Text = string.Empty;					
			// 
			// txtPorRetencion1
			// 
			this.txtPorRetencion1.BackColor = System.Drawing.Color.White;
			this.txtPorRetencion1.Text = string.Empty;
			// 
			// txtImporte_Factura
			// 
			this.txtImporte_Factura.BackColor = System.Drawing.Color.White;
			this.txtImporte_Factura.Text = string.Empty;
			// 
			// txtNumFra
			// 
			this.txtNumFra.BackColor = System.Drawing.Color.White;
			// 
			// txtConcepto_Fac
			// 
			this.txtConcepto_Fac.BackColor = System.Drawing.Color.White;
			this.txtConcepto_Fac.Visible=false;
			label22.Visible=false;
			// 					
			// txtFecha
			// 
			this.txtFecha.BackColor = System.Drawing.Color.White;
			// 
			// rdRectificativa
			// 
			this.rdRectificativa.Location = new System.Drawing.Point(211, 39);
			// 
			// rdEstandard
			// 
			this.rdEstandard.Location = new System.Drawing.Point(275, 39);
			this.rdEstandard.TabStop = false;
			// 
			// txtPorRecEquiv1.
			// 
			this.txtPorRecEquiv1.Text = string.Empty;			
			// 
			// txtTotalRecEquiv1
			// 
			this.txtTotalRecEquiv1.Text = string.Empty;			
			// 
			// txtPorRecEquiv3.
			// 
			this.txtPorRecEquiv3.Text = string.Empty;			
			// 
			// txtTotalRecEquiv3
			// 
			this.txtTotalRecEquiv3.Text = string.Empty;			
			// 
			// txtPorRetencion3.
			// 
			this.txtPorRetencion3.Text = string.Empty;
			// 
			// txtTotalRetencion3
			// 
			this.txtTotalRetencion3.Text = string.Empty;			
			// 
			// txtPorRecEquiv2.
			// 
			this.txtPorRecEquiv2.Text = string.Empty;			
			// 
			// txtTotalRecEquiv2
			// 
			this.txtTotalRecEquiv2.Text = string.Empty;			
			// 
			// txtPorRetencion2.
			// 
			this.txtPorRetencion2.Text = string.Empty;
			// 
			// txtTotalRetencion2
			// 
			this.txtTotalRetencion2.Text = string.Empty;	
			// 
			// panel_Factura
			// 
			this.panel_Factura.Controls.Add(this.panelWarningHolder);
			this.panel_Factura.Controls.SetChildIndex(this.panelWarningHolder, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtImporte_Factura, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtRazSocReceptor, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtNifReceptor, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label28, 0);
			this.panel_Factura.Controls.SetChildIndex(this.labelNumRef, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtNumRef_Fac, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtBase1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtBase2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtBase3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtBase4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorImp4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.rdEstandard, 0);
			this.panel_Factura.Controls.SetChildIndex(this.rdRectificativa, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label11, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label10, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label12, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label18, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label17, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label24, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label23, 0);
			this.panel_Factura.Controls.SetChildIndex(this.labelOp2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.labelOp1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.labelOp3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.labelOp4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv1, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv2, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv3, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv4, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label30, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label22, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtConcepto_Fac, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtSerie, 0);

			this.panel_Factura.Controls.SetChildIndex(this.txtNumFra, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label19, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label7, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label20, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label21, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtRazSocEmisor, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtNifEmisor, 0);
			this.panel_Factura.Controls.SetChildIndex(this.txtFecha, 0);
			this.panel_Factura.Controls.SetChildIndex(this.rdTicket, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label26, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label25, 0);
			this.panel_Factura.Controls.SetChildIndex(this.label27, 0);
			this.panel_Factura.Controls.SetChildIndex(this.labelEmisor, 0);
			// 
			// txtPorRecEquiv4.
			// 
			this.txtPorRecEquiv4.Text = string.Empty;			
			// 
			// txtTotalRecEquiv4
			// 
			this.txtTotalRecEquiv4.Text = string.Empty;			
			// 
			// txtPorRetencion4.
			// 
			this.txtPorRetencion4.Text = string.Empty;
			// 
			// txtTotalRetencion4
			// 
			this.txtTotalRetencion4.Text = string.Empty;	
			// 
			// txtTotalImp4
			// 
			this.txtTotalImp4.Text = string.Empty;			
			// 
			// txtPorImp4
			// 
			this.txtPorImp4.Text = string.Empty;			
			// 
			// txtBase4
			// 
			this.txtBase4.Text = string.Empty;			
			// 
			// panelDocumentZoom
			// 
			this.panelDocumentZoom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.panelDocumentZoom.Controls.Add(this.documentZoomText);
			this.panelDocumentZoom.Controls.Add(this.documentZoomImage);
			this.panelDocumentZoom.Location = new System.Drawing.Point(2, 3);
			this.panelDocumentZoom.Name = "panelDocumentZoom";
			this.panelDocumentZoom.Size = new System.Drawing.Size(628, 132);
			this.panelDocumentZoom.TabIndex = 5;
			// 
			// documentZoomText
			// 
			this.documentZoomText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.documentZoomText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
			this.documentZoomText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.documentZoomText.Location = new System.Drawing.Point(0, 90);
			this.documentZoomText.MinimumSize = new System.Drawing.Size(200, 26);
			this.documentZoomText.Multiline = true;
			this.documentZoomText.Name = "documentZoomText";
			this.documentZoomText.ReadOnly = true;
			this.documentZoomText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.documentZoomText.Size = new System.Drawing.Size(625, 36);
			this.documentZoomText.TabIndex = 1;
			this.documentZoomText.TabStop = false;
			// 
			// documentZoomImage
			// 
			this.documentZoomImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.documentZoomImage.BackColor = System.Drawing.Color.White;
			this.documentZoomImage.Location = new System.Drawing.Point(1, 0);
			this.documentZoomImage.Name = "documentZoomImage";
			this.documentZoomImage.Size = new System.Drawing.Size(624, 88);
			this.documentZoomImage.TabIndex = 0;
			this.documentZoomImage.TabStop = false;
			// 
			// panelWarningHolder
			// 
			this.panelWarningHolder.Controls.Add(this.labelWarningHolder);
			this.panelWarningHolder.Controls.Add(this.pictureBox2);
			this.panelWarningHolder.Location = new System.Drawing.Point(5, 362);
			this.panelWarningHolder.Name = "panelWarningHolder";
			this.panelWarningHolder.Size = new System.Drawing.Size(401, 50);
			this.panelWarningHolder.TabIndex = 169;
			// 
			// labelWarningHolder
			// 
			this.labelWarningHolder.Location = new System.Drawing.Point(31, 4);
			this.labelWarningHolder.Name = "labelWarningHolder";
			this.labelWarningHolder.Size = new System.Drawing.Size(366, 38);
			this.labelWarningHolder.TabIndex = 174;
			this.labelWarningHolder.Text = "Text";
			this.labelWarningHolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(ImageResources.WarningIcon()));
			this.pictureBox2.Location = new System.Drawing.Point(5, 13);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(21, 21);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox2.TabIndex = 173;
			this.pictureBox2.TabStop = false;
			// 
			// SemanticInvoiceValidator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SemanticInvoiceValidator";
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);

			this.panel_Factura.ResumeLayout(false);
			this.panel_Factura.PerformLayout();
			this.panelDocumentZoom.ResumeLayout(false);
			this.panelDocumentZoom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.documentZoomImage)).EndInit();
			this.panelWarningHolder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
