using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elredor.ContamaticaUtils;
using Elredor.Common.Controls;

namespace Elredor.IUContamatica
{
    public class SemanticDocumentEditor : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public SemanticDocumentEditor()
        {
            user_profile = null;
            BGColorSelectedField = Color.Orange;
            BGColorNormalField = Color.White;
            BGColorSuggestedField = Color.YellowGreen;
            BGColorWrongField = Color.Red;
            tax_group_lines = MAX_TOTAL_TAX_LINES;
            InitializeComponent();
            fields_collection = null;
            invoice_metadata_state = null;
            control_with_suggested_values = new List<Control>();
            controls_modified_by_user = new List<Control>();
            dataGrid_entities = null;
            master_entities = null;
            is_first_validation = false;
            InitializeEntityGrid();
            foreach (Control control in this.panel_Factura.Controls)
            {
                if (control.Name.IndexOf("txt") >= 0)
                {
                    control.GotFocus += new EventHandler(Control_GotFocus);
                    control.LostFocus += new EventHandler(OnIgnoredEvent);
                    control.AllowDrop = true;
                    control.DragEnter += new DragEventHandler(OnFieldDragEnter);
                    control.DragLeave += new EventHandler(OnControlStateChanged);
                    control.DragDrop += new DragEventHandler(OnFieldDropped);
                    control.Validating += new System.ComponentModel.CancelEventHandler(Control_Validating);
                    control.KeyDown += new KeyEventHandler(Control_KeyDown);
                }
            }
            txtNifEmisor.MaxLength = InvoiceMetatadaValidator.MAX_NIF_LENGTH;
            txtNifReceptor.MaxLength = InvoiceMetatadaValidator.MAX_NIF_LENGTH;
            rdEstandard.CheckedChanged += new EventHandler(OnInvoiceTypeRadioChanged);
            rdRectificativa.CheckedChanged += new EventHandler(OnInvoiceTypeRadioChanged);
            rdTicket.CheckedChanged += new EventHandler(OnInvoiceTypeRadioChanged);
            last_focused_control = null;
            semanticDocumentViewer.MouseDoubleClick += new MouseEventHandler(OnViewerMouseDoubleClick);
            semanticDocumentViewer.FieldAssignmentComplete += new EventHandler<FieldsArguments>(OnFieldAssignmentComplete);
            this.KeyUp += new KeyEventHandler(OnViewerKeyUp);
            semanticDocumentViewer.KeyUp += new KeyEventHandler(OnViewerKeyUp);
            this.MouseWheel += new MouseEventHandler(OnDocumentViewerMouseWheel);
            user_profile = new ContamaticaUserProfileOptions();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Código generado por el Diseñador de componentes

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        internal void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.panel_Factura = new System.Windows.Forms.Panel();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.labelHolder = new System.Windows.Forms.Label();
            this.labelJobIdCaption = new System.Windows.Forms.Label();
            this.txtNumRef_Fac = new System.Windows.Forms.TextBox();
            this.txtPorRecEquiv4 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalRecEquiv4 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorRetencion4 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalRetencion4 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorRecEquiv3 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalRecEquiv3 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorRetencion3 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalRetencion3 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorRecEquiv2 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalRecEquiv2 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorRetencion2 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalRetencion2 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalRecEquiv1 = new Elredor.Common.Controls.NumericTextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.labelEmisor = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.rdTicket = new System.Windows.Forms.RadioButton();
            this.rdRectificativa = new System.Windows.Forms.RadioButton();
            this.rdEstandard = new System.Windows.Forms.RadioButton();
            this.txtFecha = new System.Windows.Forms.MaskedTextBox();
            this.txtImporte_Factura = new Elredor.Common.Controls.NumericTextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtPorRetencion1 = new Elredor.Common.Controls.NumericTextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtTotalRetencion1 = new Elredor.Common.Controls.NumericTextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtNifReceptor = new System.Windows.Forms.TextBox();
            this.txtRazSocReceptor = new System.Windows.Forms.TextBox();
            this.txtNifEmisor = new System.Windows.Forms.TextBox();
            this.txtRazSocEmisor = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtNumFra = new System.Windows.Forms.TextBox();
            this.txtSerie = new System.Windows.Forms.TextBox();
            this.txtConcepto_Fac = new System.Windows.Forms.TextBox();
            this.txtPorRecEquiv1 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalImp4 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalImp3 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalImp2 = new Elredor.Common.Controls.NumericTextBox();
            this.txtTotalImp1 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorImp4 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorImp3 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorImp2 = new Elredor.Common.Controls.NumericTextBox();
            this.txtPorImp1 = new Elredor.Common.Controls.NumericTextBox();
            this.txtBase4 = new Elredor.Common.Controls.NumericTextBox();
            this.txtBase3 = new Elredor.Common.Controls.NumericTextBox();
            this.txtBase2 = new Elredor.Common.Controls.NumericTextBox();
            this.txtBase1 = new Elredor.Common.Controls.NumericTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.labelNumRef = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelOp1 = new System.Windows.Forms.Label();
            this.labelOp2 = new System.Windows.Forms.Label();
            this.labelOp3 = new System.Windows.Forms.Label();
            this.labelOp4 = new System.Windows.Forms.Label();
            this.semanticDocumentViewer = new Elredor.IUContamatica.SemanticDocumentViewer();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panel_Factura.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.panel_Factura);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.semanticDocumentViewer);
            this.splitContainer.Size = new System.Drawing.Size(1096, 777);
            this.splitContainer.SplitterDistance = 422;
            this.splitContainer.SplitterWidth = 2;
            this.splitContainer.TabIndex = 0;
            // 
            // panel_Factura
            // 
            this.panel_Factura.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Factura.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.panel_Factura.Controls.Add(this.panelHeader);
            this.panel_Factura.Controls.Add(this.txtNumRef_Fac);
            this.panel_Factura.Controls.Add(this.txtPorRecEquiv4);
            this.panel_Factura.Controls.Add(this.txtTotalRecEquiv4);
            this.panel_Factura.Controls.Add(this.txtPorRetencion4);
            this.panel_Factura.Controls.Add(this.txtTotalRetencion4);
            this.panel_Factura.Controls.Add(this.txtPorRecEquiv3);
            this.panel_Factura.Controls.Add(this.txtTotalRecEquiv3);
            this.panel_Factura.Controls.Add(this.txtPorRetencion3);
            this.panel_Factura.Controls.Add(this.txtTotalRetencion3);
            this.panel_Factura.Controls.Add(this.txtPorRecEquiv2);
            this.panel_Factura.Controls.Add(this.txtTotalRecEquiv2);
            this.panel_Factura.Controls.Add(this.txtPorRetencion2);
            this.panel_Factura.Controls.Add(this.txtTotalRetencion2);
            this.panel_Factura.Controls.Add(this.txtTotalRecEquiv1);
            this.panel_Factura.Controls.Add(this.label30);
            this.panel_Factura.Controls.Add(this.labelEmisor);
            this.panel_Factura.Controls.Add(this.label28);
            this.panel_Factura.Controls.Add(this.label27);
            this.panel_Factura.Controls.Add(this.label25);
            this.panel_Factura.Controls.Add(this.label26);
            this.panel_Factura.Controls.Add(this.label23);
            this.panel_Factura.Controls.Add(this.label24);
            this.panel_Factura.Controls.Add(this.label17);
            this.panel_Factura.Controls.Add(this.label18);
            this.panel_Factura.Controls.Add(this.rdTicket);
            this.panel_Factura.Controls.Add(this.rdRectificativa);
            this.panel_Factura.Controls.Add(this.rdEstandard);
            this.panel_Factura.Controls.Add(this.txtFecha);
            this.panel_Factura.Controls.Add(this.txtImporte_Factura);
            this.panel_Factura.Controls.Add(this.label12);
            this.panel_Factura.Controls.Add(this.txtPorRetencion1);
            this.panel_Factura.Controls.Add(this.label11);
            this.panel_Factura.Controls.Add(this.txtTotalRetencion1);
            this.panel_Factura.Controls.Add(this.label10);
            this.panel_Factura.Controls.Add(this.txtNifReceptor);
            this.panel_Factura.Controls.Add(this.txtRazSocReceptor);
            this.panel_Factura.Controls.Add(this.txtNifEmisor);
            this.panel_Factura.Controls.Add(this.txtRazSocEmisor);
            this.panel_Factura.Controls.Add(this.label7);
            this.panel_Factura.Controls.Add(this.txtNumFra);
            this.panel_Factura.Controls.Add(this.txtSerie);
            this.panel_Factura.Controls.Add(this.txtConcepto_Fac);
            this.panel_Factura.Controls.Add(this.txtPorRecEquiv1);
            this.panel_Factura.Controls.Add(this.txtTotalImp4);
            this.panel_Factura.Controls.Add(this.txtTotalImp3);
            this.panel_Factura.Controls.Add(this.txtTotalImp2);
            this.panel_Factura.Controls.Add(this.txtTotalImp1);
            this.panel_Factura.Controls.Add(this.txtPorImp4);
            this.panel_Factura.Controls.Add(this.txtPorImp3);
            this.panel_Factura.Controls.Add(this.txtPorImp2);
            this.panel_Factura.Controls.Add(this.txtPorImp1);
            this.panel_Factura.Controls.Add(this.txtBase4);
            this.panel_Factura.Controls.Add(this.txtBase3);
            this.panel_Factura.Controls.Add(this.txtBase2);
            this.panel_Factura.Controls.Add(this.txtBase1);
            this.panel_Factura.Controls.Add(this.label19);
            this.panel_Factura.Controls.Add(this.label20);
            this.panel_Factura.Controls.Add(this.label21);
            this.panel_Factura.Controls.Add(this.label22);
            this.panel_Factura.Controls.Add(this.labelNumRef);
            this.panel_Factura.Controls.Add(this.label4);
            this.panel_Factura.Controls.Add(this.labelOp1);
            this.panel_Factura.Controls.Add(this.labelOp2);
            this.panel_Factura.Controls.Add(this.labelOp3);
            this.panel_Factura.Controls.Add(this.labelOp4);
            this.panel_Factura.Location = new System.Drawing.Point(0, 0);
            this.panel_Factura.MinimumSize = new System.Drawing.Size(420, 0);
            this.panel_Factura.Name = "panel_Factura";
            this.panel_Factura.Size = new System.Drawing.Size(423, 774);
            this.panel_Factura.TabIndex = 3;
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.panelHeader.Controls.Add(this.labelHolder);
            this.panelHeader.Controls.Add(this.labelJobIdCaption);
            this.panelHeader.Location = new System.Drawing.Point(3, 3);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(417, 32);
            this.panelHeader.TabIndex = 172;
            // 
            // labelHolder
            // 
            this.labelHolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHolder.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelHolder.Location = new System.Drawing.Point(54, 6);
            this.labelHolder.Name = "labelHolder";
            this.labelHolder.Size = new System.Drawing.Size(360, 21);
            this.labelHolder.TabIndex = 171;
            this.labelHolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelJobIdCaption
            // 
            this.labelJobIdCaption.AutoSize = true;
            this.labelJobIdCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelJobIdCaption.Location = new System.Drawing.Point(5, 10);
            this.labelJobIdCaption.Name = "labelJobIdCaption";
            this.labelJobIdCaption.Size = new System.Drawing.Size(43, 13);
            this.labelJobIdCaption.TabIndex = 170;
            this.labelJobIdCaption.Text = "ID Job:";
            // 
            // txtNumRef_Fac
            // 
            this.txtNumRef_Fac.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtNumRef_Fac.Location = new System.Drawing.Point(230, 125);
            this.txtNumRef_Fac.MaxLength = 25;
            this.txtNumRef_Fac.Name = "txtNumRef_Fac";
            this.txtNumRef_Fac.Size = new System.Drawing.Size(176, 20);
            this.txtNumRef_Fac.TabIndex = 4;
            // 
            // txtPorRecEquiv4
            // 
            this.txtPorRecEquiv4.decimalSeparator = ',';
            this.txtPorRecEquiv4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRecEquiv4.Location = new System.Drawing.Point(216, 309);
            this.txtPorRecEquiv4.Name = "txtPorRecEquiv4";
            this.txtPorRecEquiv4.numeroDecimales = 2;
            this.txtPorRecEquiv4.numeroEnteros = 2;
            this.txtPorRecEquiv4.Size = new System.Drawing.Size(33, 20);
            this.txtPorRecEquiv4.TabIndex = 33;
            this.txtPorRecEquiv4.Text = "0,00";
            this.txtPorRecEquiv4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRecEquiv4.valorNumerico = ((object)(0));
            // 
            // txtTotalRecEquiv4
            // 
            this.txtTotalRecEquiv4.decimalSeparator = ',';
            this.txtTotalRecEquiv4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRecEquiv4.Location = new System.Drawing.Point(248, 309);
            this.txtTotalRecEquiv4.Name = "txtTotalRecEquiv4";
            this.txtTotalRecEquiv4.numeroDecimales = 2;
            this.txtTotalRecEquiv4.numeroEnteros = 8;
            this.txtTotalRecEquiv4.Size = new System.Drawing.Size(56, 20);
            this.txtTotalRecEquiv4.TabIndex = 34;
            this.txtTotalRecEquiv4.Text = "0,00";
            this.txtTotalRecEquiv4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRecEquiv4.valorNumerico = ((object)(0));
            // 
            // txtPorRetencion4
            // 
            this.txtPorRetencion4.decimalSeparator = ',';
            this.txtPorRetencion4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRetencion4.Location = new System.Drawing.Point(303, 309);
            this.txtPorRetencion4.Name = "txtPorRetencion4";
            this.txtPorRetencion4.numeroDecimales = 2;
            this.txtPorRetencion4.numeroEnteros = 2;
            this.txtPorRetencion4.Size = new System.Drawing.Size(35, 20);
            this.txtPorRetencion4.TabIndex = 35;
            this.txtPorRetencion4.Text = "0,00";
            this.txtPorRetencion4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRetencion4.valorNumerico = ((object)(0));
            // 
            // txtTotalRetencion4
            // 
            this.txtTotalRetencion4.decimalSeparator = ',';
            this.txtTotalRetencion4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRetencion4.Location = new System.Drawing.Point(337, 309);
            this.txtTotalRetencion4.Name = "txtTotalRetencion4";
            this.txtTotalRetencion4.numeroDecimales = 2;
            this.txtTotalRetencion4.numeroEnteros = 8;
            this.txtTotalRetencion4.Size = new System.Drawing.Size(68, 20);
            this.txtTotalRetencion4.TabIndex = 36;
            this.txtTotalRetencion4.Text = "0,00";
            this.txtTotalRetencion4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRetencion4.valorNumerico = ((object)(0));
            // 
            // txtPorRecEquiv3
            // 
            this.txtPorRecEquiv3.decimalSeparator = ',';
            this.txtPorRecEquiv3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRecEquiv3.Location = new System.Drawing.Point(216, 289);
            this.txtPorRecEquiv3.Name = "txtPorRecEquiv3";
            this.txtPorRecEquiv3.numeroDecimales = 2;
            this.txtPorRecEquiv3.numeroEnteros = 2;
            this.txtPorRecEquiv3.Size = new System.Drawing.Size(33, 20);
            this.txtPorRecEquiv3.TabIndex = 26;
            this.txtPorRecEquiv3.Text = "0,00";
            this.txtPorRecEquiv3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRecEquiv3.valorNumerico = ((object)(0));
            // 
            // txtTotalRecEquiv3
            // 
            this.txtTotalRecEquiv3.decimalSeparator = ',';
            this.txtTotalRecEquiv3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRecEquiv3.Location = new System.Drawing.Point(248, 289);
            this.txtTotalRecEquiv3.Name = "txtTotalRecEquiv3";
            this.txtTotalRecEquiv3.numeroDecimales = 2;
            this.txtTotalRecEquiv3.numeroEnteros = 8;
            this.txtTotalRecEquiv3.Size = new System.Drawing.Size(56, 20);
            this.txtTotalRecEquiv3.TabIndex = 27;
            this.txtTotalRecEquiv3.Text = "0,00";
            this.txtTotalRecEquiv3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRecEquiv3.valorNumerico = ((object)(0));
            // 
            // txtPorRetencion3
            // 
            this.txtPorRetencion3.decimalSeparator = ',';
            this.txtPorRetencion3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRetencion3.Location = new System.Drawing.Point(303, 289);
            this.txtPorRetencion3.Name = "txtPorRetencion3";
            this.txtPorRetencion3.numeroDecimales = 2;
            this.txtPorRetencion3.numeroEnteros = 2;
            this.txtPorRetencion3.Size = new System.Drawing.Size(35, 20);
            this.txtPorRetencion3.TabIndex = 28;
            this.txtPorRetencion3.Text = "0,00";
            this.txtPorRetencion3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRetencion3.valorNumerico = ((object)(0));
            // 
            // txtTotalRetencion3
            // 
            this.txtTotalRetencion3.decimalSeparator = ',';
            this.txtTotalRetencion3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRetencion3.Location = new System.Drawing.Point(337, 289);
            this.txtTotalRetencion3.Name = "txtTotalRetencion3";
            this.txtTotalRetencion3.numeroDecimales = 2;
            this.txtTotalRetencion3.numeroEnteros = 8;
            this.txtTotalRetencion3.Size = new System.Drawing.Size(68, 20);
            this.txtTotalRetencion3.TabIndex = 29;
            this.txtTotalRetencion3.Text = "0,00";
            this.txtTotalRetencion3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRetencion3.valorNumerico = ((object)(0));
            // 
            // txtPorRecEquiv2
            // 
            this.txtPorRecEquiv2.decimalSeparator = ',';
            this.txtPorRecEquiv2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRecEquiv2.Location = new System.Drawing.Point(216, 269);
            this.txtPorRecEquiv2.Name = "txtPorRecEquiv2";
            this.txtPorRecEquiv2.numeroDecimales = 2;
            this.txtPorRecEquiv2.numeroEnteros = 2;
            this.txtPorRecEquiv2.Size = new System.Drawing.Size(33, 20);
            this.txtPorRecEquiv2.TabIndex = 19;
            this.txtPorRecEquiv2.Text = "0,00";
            this.txtPorRecEquiv2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRecEquiv2.valorNumerico = ((object)(0));
            // 
            // txtTotalRecEquiv2
            // 
            this.txtTotalRecEquiv2.decimalSeparator = ',';
            this.txtTotalRecEquiv2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRecEquiv2.Location = new System.Drawing.Point(248, 269);
            this.txtTotalRecEquiv2.Name = "txtTotalRecEquiv2";
            this.txtTotalRecEquiv2.numeroDecimales = 2;
            this.txtTotalRecEquiv2.numeroEnteros = 8;
            this.txtTotalRecEquiv2.Size = new System.Drawing.Size(56, 20);
            this.txtTotalRecEquiv2.TabIndex = 20;
            this.txtTotalRecEquiv2.Text = "0,00";
            this.txtTotalRecEquiv2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRecEquiv2.valorNumerico = ((object)(0));
            // 
            // txtPorRetencion2
            // 
            this.txtPorRetencion2.decimalSeparator = ',';
            this.txtPorRetencion2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRetencion2.Location = new System.Drawing.Point(303, 269);
            this.txtPorRetencion2.Name = "txtPorRetencion2";
            this.txtPorRetencion2.numeroDecimales = 2;
            this.txtPorRetencion2.numeroEnteros = 2;
            this.txtPorRetencion2.Size = new System.Drawing.Size(35, 20);
            this.txtPorRetencion2.TabIndex = 21;
            this.txtPorRetencion2.Text = "0,00";
            this.txtPorRetencion2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRetencion2.valorNumerico = ((object)(0));
            // 
            // txtTotalRetencion2
            // 
            this.txtTotalRetencion2.decimalSeparator = ',';
            this.txtTotalRetencion2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRetencion2.Location = new System.Drawing.Point(337, 269);
            this.txtTotalRetencion2.Name = "txtTotalRetencion2";
            this.txtTotalRetencion2.numeroDecimales = 2;
            this.txtTotalRetencion2.numeroEnteros = 8;
            this.txtTotalRetencion2.Size = new System.Drawing.Size(68, 20);
            this.txtTotalRetencion2.TabIndex = 22;
            this.txtTotalRetencion2.Text = "0,00";
            this.txtTotalRetencion2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRetencion2.valorNumerico = ((object)(0));
            // 
            // txtTotalRecEquiv1
            // 
            this.txtTotalRecEquiv1.decimalSeparator = ',';
            this.txtTotalRecEquiv1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRecEquiv1.Location = new System.Drawing.Point(248, 249);
            this.txtTotalRecEquiv1.Name = "txtTotalRecEquiv1";
            this.txtTotalRecEquiv1.numeroDecimales = 2;
            this.txtTotalRecEquiv1.numeroEnteros = 8;
            this.txtTotalRecEquiv1.Size = new System.Drawing.Size(56, 20);
            this.txtTotalRecEquiv1.TabIndex = 13;
            this.txtTotalRecEquiv1.Text = "0,00";
            this.txtTotalRecEquiv1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRecEquiv1.valorNumerico = ((object)(0));
            // 
            // label30
            // 
            this.label30.BackColor = System.Drawing.Color.SkyBlue;
            this.label30.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label30.Location = new System.Drawing.Point(5, 228);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(33, 21);
            this.label30.TabIndex = 165;
            this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelEmisor
            // 
            this.labelEmisor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.labelEmisor.Location = new System.Drawing.Point(5, 179);
            this.labelEmisor.Name = "labelEmisor";
            this.labelEmisor.Size = new System.Drawing.Size(58, 18);
            this.labelEmisor.TabIndex = 164;
            this.labelEmisor.Text = "Emisor";
            this.labelEmisor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label28
            // 
            this.label28.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label28.Location = new System.Drawing.Point(5, 198);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(58, 19);
            this.label28.TabIndex = 163;
            this.label28.Text = "Receptor";
            this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label27
            // 
            this.label27.BackColor = System.Drawing.Color.SkyBlue;
            this.label27.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label27.Location = new System.Drawing.Point(5, 157);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(58, 21);
            this.label27.TabIndex = 162;
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label25
            // 
            this.label25.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label25.Location = new System.Drawing.Point(152, 157);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(253, 21);
            this.label25.TabIndex = 161;
            this.label25.Text = "RAZÓN SOCIAL NOMBRE";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label26
            // 
            this.label26.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label26.Location = new System.Drawing.Point(64, 157);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(87, 21);
            this.label26.TabIndex = 160;
            this.label26.Text = ContamaticaFields.NIF;
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label23
            // 
            this.label23.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label23.Location = new System.Drawing.Point(338, 228);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(67, 21);
            this.label23.TabIndex = 157;
            this.label23.Text = "Retención";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label24
            // 
            this.label24.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label24.Location = new System.Drawing.Point(304, 228);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(33, 21);
            this.label24.TabIndex = 156;
            this.label24.Text = "%";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label17
            // 
            this.label17.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label17.Location = new System.Drawing.Point(249, 228);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(54, 21);
            this.label17.TabIndex = 155;
            this.label17.Text = "Total";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label18
            // 
            this.label18.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label18.Location = new System.Drawing.Point(217, 228);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(31, 21);
            this.label18.TabIndex = 154;
            this.label18.Text = "%";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rdTicket
            // 
            this.rdTicket.AutoSize = true;
            this.rdTicket.Location = new System.Drawing.Point(355, 41);
            this.rdTicket.Name = "rdTicket";
            this.rdTicket.Size = new System.Drawing.Size(55, 17);
            this.rdTicket.TabIndex = 146;
            this.rdTicket.Text = "Ticket";
            this.rdTicket.UseVisualStyleBackColor = true;
            this.rdTicket.Visible = false;
            // 
            // rdRectificativa
            // 
            this.rdRectificativa.AutoSize = true;
            this.rdRectificativa.Location = new System.Drawing.Point(294, 41);
            this.rdRectificativa.Name = "rdRectificativa";
            this.rdRectificativa.Size = new System.Drawing.Size(56, 17);
            this.rdRectificativa.TabIndex = 145;
            this.rdRectificativa.Text = "Abono";
            this.rdRectificativa.UseVisualStyleBackColor = true;
            this.rdRectificativa.Visible = false;
            // 
            // rdEstandard
            // 
            this.rdEstandard.AutoSize = true;
            this.rdEstandard.Checked = true;
            this.rdEstandard.Location = new System.Drawing.Point(225, 41);
            this.rdEstandard.Name = "rdEstandard";
            this.rdEstandard.Size = new System.Drawing.Size(67, 17);
            this.rdEstandard.TabIndex = 144;
            this.rdEstandard.TabStop = true;
            this.rdEstandard.Text = "Estándar";
            this.rdEstandard.UseVisualStyleBackColor = true;
            this.rdEstandard.Visible = false;
            // 
            // txtFecha
            // 
            this.txtFecha.AllowPromptAsInput = false;
            this.txtFecha.HidePromptOnLeave = true;
            this.txtFecha.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Insert;
            this.txtFecha.Location = new System.Drawing.Point(63, 65);
            this.txtFecha.Mask = "00/00/0000";
            this.txtFecha.Name = "txtFecha";
            this.txtFecha.PromptChar = ' ';
            this.txtFecha.Size = new System.Drawing.Size(63, 20);
            this.txtFecha.TabIndex = 0;
            this.txtFecha.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtFecha.ValidatingType = typeof(System.DateTime);
            // 
            // txtImporte_Factura
            // 
            this.txtImporte_Factura.decimalSeparator = ',';
            this.txtImporte_Factura.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtImporte_Factura.Location = new System.Drawing.Point(302, 337);
            this.txtImporte_Factura.Name = "txtImporte_Factura";
            this.txtImporte_Factura.numeroDecimales = 2;
            this.txtImporte_Factura.numeroEnteros = 8;
            this.txtImporte_Factura.Size = new System.Drawing.Size(102, 20);
            this.txtImporte_Factura.TabIndex = 37;
            this.txtImporte_Factura.Text = "0,00";
            this.txtImporte_Factura.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtImporte_Factura.valorNumerico = ((object)(0));
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label12.Location = new System.Drawing.Point(154, 228);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(62, 21);
            this.label12.TabIndex = 137;
            this.label12.Text = "Equivalencia";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtPorRetencion1
            // 
            this.txtPorRetencion1.decimalSeparator = ',';
            this.txtPorRetencion1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRetencion1.Location = new System.Drawing.Point(303, 249);
            this.txtPorRetencion1.Name = "txtPorRetencion1";
            this.txtPorRetencion1.numeroDecimales = 2;
            this.txtPorRetencion1.numeroEnteros = 2;
            this.txtPorRetencion1.Size = new System.Drawing.Size(35, 20);
            this.txtPorRetencion1.TabIndex = 14;
            this.txtPorRetencion1.Text = "0,00";
            this.txtPorRetencion1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRetencion1.valorNumerico = ((object)(0));
            // 
            // label11
            // 
            this.label11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label11.Location = new System.Drawing.Point(118, 228);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(35, 21);
            this.label11.TabIndex = 136;
            this.label11.Text = "Tipo";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtTotalRetencion1
            // 
            this.txtTotalRetencion1.decimalSeparator = ',';
            this.txtTotalRetencion1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalRetencion1.Location = new System.Drawing.Point(337, 249);
            this.txtTotalRetencion1.Name = "txtTotalRetencion1";
            this.txtTotalRetencion1.numeroDecimales = 2;
            this.txtTotalRetencion1.numeroEnteros = 8;
            this.txtTotalRetencion1.Size = new System.Drawing.Size(68, 20);
            this.txtTotalRetencion1.TabIndex = 15;
            this.txtTotalRetencion1.Text = "0,00";
            this.txtTotalRetencion1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalRetencion1.valorNumerico = ((object)(0));
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.label10.Location = new System.Drawing.Point(39, 228);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(78, 21);
            this.label10.TabIndex = 135;
            this.label10.Text = "Base Imponible";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtNifReceptor
            // 
            this.txtNifReceptor.BackColor = System.Drawing.SystemColors.Window;
            this.txtNifReceptor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtNifReceptor.Location = new System.Drawing.Point(63, 197);
            this.txtNifReceptor.MaxLength = 50;
            this.txtNifReceptor.Name = "txtNifReceptor";
            this.txtNifReceptor.Size = new System.Drawing.Size(89, 20);
            this.txtNifReceptor.TabIndex = 7;
            // 
            // txtRazSocReceptor
            // 
            this.txtRazSocReceptor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtRazSocReceptor.Location = new System.Drawing.Point(151, 197);
            this.txtRazSocReceptor.MaxLength = 50;
            this.txtRazSocReceptor.Name = "txtRazSocReceptor";
            this.txtRazSocReceptor.Size = new System.Drawing.Size(255, 20);
            this.txtRazSocReceptor.TabIndex = 8;
            // 
            // txtNifEmisor
            // 
            this.txtNifEmisor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtNifEmisor.Location = new System.Drawing.Point(63, 178);
            this.txtNifEmisor.MaxLength = 50;
            this.txtNifEmisor.Name = "txtNifEmisor";
            this.txtNifEmisor.Size = new System.Drawing.Size(89, 20);
            this.txtNifEmisor.TabIndex = 5;
            // 
            // txtRazSocEmisor
            // 
            this.txtRazSocEmisor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtRazSocEmisor.Location = new System.Drawing.Point(151, 178);
            this.txtRazSocEmisor.MaxLength = 50;
            this.txtRazSocEmisor.Name = "txtRazSocEmisor";
            this.txtRazSocEmisor.Size = new System.Drawing.Size(255, 20);
            this.txtRazSocEmisor.TabIndex = 6;
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(4, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(167, 28);
            this.label7.TabIndex = 105;
            this.label7.Text = "FACTURA";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtNumFra
            // 
            this.txtNumFra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtNumFra.Location = new System.Drawing.Point(230, 65);
            this.txtNumFra.MaxLength = 50;
            this.txtNumFra.Name = "txtNumFra";
            this.txtNumFra.Size = new System.Drawing.Size(176, 20);
            this.txtNumFra.TabIndex = 2;
            // 
            // txtSerie
            // 
            this.txtSerie.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtSerie.Location = new System.Drawing.Point(162, 65);
            this.txtSerie.MaxLength = 2;
            this.txtSerie.Name = "txtSerie";
            this.txtSerie.Size = new System.Drawing.Size(26, 20);
            this.txtSerie.TabIndex = 1;
            // 
            // txtConcepto_Fac
            // 
            this.txtConcepto_Fac.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtConcepto_Fac.Location = new System.Drawing.Point(63, 95);
            this.txtConcepto_Fac.MaxLength = 50;
            this.txtConcepto_Fac.Name = "txtConcepto_Fac";
            this.txtConcepto_Fac.Size = new System.Drawing.Size(343, 20);
            this.txtConcepto_Fac.TabIndex = 3;
            this.txtConcepto_Fac.TabStop = false;
            // 
            // txtPorRecEquiv1
            // 
            this.txtPorRecEquiv1.decimalSeparator = ',';
            this.txtPorRecEquiv1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorRecEquiv1.Location = new System.Drawing.Point(216, 249);
            this.txtPorRecEquiv1.Name = "txtPorRecEquiv1";
            this.txtPorRecEquiv1.numeroDecimales = 2;
            this.txtPorRecEquiv1.numeroEnteros = 2;
            this.txtPorRecEquiv1.Size = new System.Drawing.Size(33, 20);
            this.txtPorRecEquiv1.TabIndex = 12;
            this.txtPorRecEquiv1.Text = "0,00";
            this.txtPorRecEquiv1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorRecEquiv1.valorNumerico = ((object)(0));
            // 
            // txtTotalImp4
            // 
            this.txtTotalImp4.decimalSeparator = ',';
            this.txtTotalImp4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalImp4.Location = new System.Drawing.Point(153, 309);
            this.txtTotalImp4.Name = "txtTotalImp4";
            this.txtTotalImp4.numeroDecimales = 2;
            this.txtTotalImp4.numeroEnteros = 8;
            this.txtTotalImp4.Size = new System.Drawing.Size(64, 20);
            this.txtTotalImp4.TabIndex = 32;
            this.txtTotalImp4.Text = "0,00";
            this.txtTotalImp4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalImp4.valorNumerico = ((object)(0));
            // 
            // txtTotalImp3
            // 
            this.txtTotalImp3.decimalSeparator = ',';
            this.txtTotalImp3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalImp3.Location = new System.Drawing.Point(153, 289);
            this.txtTotalImp3.Name = "txtTotalImp3";
            this.txtTotalImp3.numeroDecimales = 2;
            this.txtTotalImp3.numeroEnteros = 8;
            this.txtTotalImp3.Size = new System.Drawing.Size(64, 20);
            this.txtTotalImp3.TabIndex = 25;
            this.txtTotalImp3.Text = "0,00";
            this.txtTotalImp3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalImp3.valorNumerico = ((object)(0));
            // 
            // txtTotalImp2
            // 
            this.txtTotalImp2.decimalSeparator = ',';
            this.txtTotalImp2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalImp2.Location = new System.Drawing.Point(153, 269);
            this.txtTotalImp2.Name = "txtTotalImp2";
            this.txtTotalImp2.numeroDecimales = 2;
            this.txtTotalImp2.numeroEnteros = 8;
            this.txtTotalImp2.Size = new System.Drawing.Size(64, 20);
            this.txtTotalImp2.TabIndex = 18;
            this.txtTotalImp2.Text = "0,00";
            this.txtTotalImp2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalImp2.valorNumerico = ((object)(0));
            // 
            // txtTotalImp1
            // 
            this.txtTotalImp1.decimalSeparator = ',';
            this.txtTotalImp1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtTotalImp1.Location = new System.Drawing.Point(153, 249);
            this.txtTotalImp1.Name = "txtTotalImp1";
            this.txtTotalImp1.numeroDecimales = 2;
            this.txtTotalImp1.numeroEnteros = 8;
            this.txtTotalImp1.Size = new System.Drawing.Size(64, 20);
            this.txtTotalImp1.TabIndex = 11;
            this.txtTotalImp1.Text = "0,00";
            this.txtTotalImp1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalImp1.valorNumerico = ((object)(0));
            // 
            // txtPorImp4
            // 
            this.txtPorImp4.decimalSeparator = ',';
            this.txtPorImp4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorImp4.Location = new System.Drawing.Point(117, 309);
            this.txtPorImp4.Name = "txtPorImp4";
            this.txtPorImp4.numeroDecimales = 2;
            this.txtPorImp4.numeroEnteros = 2;
            this.txtPorImp4.Size = new System.Drawing.Size(37, 20);
            this.txtPorImp4.TabIndex = 31;
            this.txtPorImp4.Text = "0,00";
            this.txtPorImp4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorImp4.valorNumerico = ((object)(0));
            // 
            // txtPorImp3
            // 
            this.txtPorImp3.decimalSeparator = ',';
            this.txtPorImp3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorImp3.Location = new System.Drawing.Point(117, 289);
            this.txtPorImp3.Name = "txtPorImp3";
            this.txtPorImp3.numeroDecimales = 2;
            this.txtPorImp3.numeroEnteros = 2;
            this.txtPorImp3.Size = new System.Drawing.Size(37, 20);
            this.txtPorImp3.TabIndex = 24;
            this.txtPorImp3.Text = "0,00";
            this.txtPorImp3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorImp3.valorNumerico = ((object)(0));
            // 
            // txtPorImp2
            // 
            this.txtPorImp2.decimalSeparator = ',';
            this.txtPorImp2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorImp2.Location = new System.Drawing.Point(117, 269);
            this.txtPorImp2.Name = "txtPorImp2";
            this.txtPorImp2.numeroDecimales = 2;
            this.txtPorImp2.numeroEnteros = 2;
            this.txtPorImp2.Size = new System.Drawing.Size(37, 20);
            this.txtPorImp2.TabIndex = 17;
            this.txtPorImp2.Text = "0,00";
            this.txtPorImp2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorImp2.valorNumerico = ((object)(0));
            // 
            // txtPorImp1
            // 
            this.txtPorImp1.decimalSeparator = ',';
            this.txtPorImp1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtPorImp1.Location = new System.Drawing.Point(117, 249);
            this.txtPorImp1.Name = "txtPorImp1";
            this.txtPorImp1.numeroDecimales = 2;
            this.txtPorImp1.numeroEnteros = 2;
            this.txtPorImp1.Size = new System.Drawing.Size(37, 20);
            this.txtPorImp1.TabIndex = 10;
            this.txtPorImp1.Text = "0,00";
            this.txtPorImp1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPorImp1.valorNumerico = ((object)(0));
            // 
            // txtBase4
            // 
            this.txtBase4.decimalSeparator = ',';
            this.txtBase4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtBase4.Location = new System.Drawing.Point(38, 309);
            this.txtBase4.Name = "txtBase4";
            this.txtBase4.numeroDecimales = 2;
            this.txtBase4.numeroEnteros = 8;
            this.txtBase4.Size = new System.Drawing.Size(80, 20);
            this.txtBase4.TabIndex = 30;
            this.txtBase4.Text = "0,00";
            this.txtBase4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBase4.valorNumerico = ((object)(0));
            // 
            // txtBase3
            // 
            this.txtBase3.decimalSeparator = ',';
            this.txtBase3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtBase3.Location = new System.Drawing.Point(38, 289);
            this.txtBase3.Name = "txtBase3";
            this.txtBase3.numeroDecimales = 2;
            this.txtBase3.numeroEnteros = 8;
            this.txtBase3.Size = new System.Drawing.Size(80, 20);
            this.txtBase3.TabIndex = 23;
            this.txtBase3.Text = "0,00";
            this.txtBase3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBase3.valorNumerico = ((object)(0));
            // 
            // txtBase2
            // 
            this.txtBase2.decimalSeparator = ',';
            this.txtBase2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtBase2.Location = new System.Drawing.Point(38, 269);
            this.txtBase2.Name = "txtBase2";
            this.txtBase2.numeroDecimales = 2;
            this.txtBase2.numeroEnteros = 8;
            this.txtBase2.Size = new System.Drawing.Size(80, 20);
            this.txtBase2.TabIndex = 16;
            this.txtBase2.Text = "0,00";
            this.txtBase2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBase2.valorNumerico = ((object)(0));
            // 
            // txtBase1
            // 
            this.txtBase1.BackColor = System.Drawing.SystemColors.Window;
            this.txtBase1.decimalSeparator = ',';
            this.txtBase1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtBase1.Location = new System.Drawing.Point(38, 249);
            this.txtBase1.Name = "txtBase1";
            this.txtBase1.numeroDecimales = 2;
            this.txtBase1.numeroEnteros = 8;
            this.txtBase1.Size = new System.Drawing.Size(80, 20);
            this.txtBase1.TabIndex = 9;
            this.txtBase1.Text = "0,00";
            this.txtBase1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtBase1.valorNumerico = ((object)(0));
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(4, 68);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(37, 13);
            this.label19.TabIndex = 0;
            this.label19.Text = "FECHA FACTURA";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(127, 68);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(31, 13);
            this.label20.TabIndex = 106;
            this.label20.Text = "SERIE / NÚMERO";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(194, 68);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(32, 13);
            this.label21.TabIndex = 107;
            this.label21.Text = "Entidad";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(4, 98);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(53, 13);
            this.label22.TabIndex = 108;
            this.label22.Text = "Concepto";
            // 
            // labelNumRef
            // 
            this.labelNumRef.AutoSize = true;
            this.labelNumRef.Location = new System.Drawing.Point(5, 128);
            this.labelNumRef.Name = "labelNumRef";
            this.labelNumRef.Size = new System.Drawing.Size(182, 13);
            this.labelNumRef.TabIndex = 169;
            this.labelNumRef.Text = "Concepto";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(252, 336);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 23);
            this.label4.TabIndex = 7;
            this.label4.Text = "TOTAL";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelOp1
            // 
            this.labelOp1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.labelOp1.Location = new System.Drawing.Point(5, 250);
            this.labelOp1.Name = "labelOp1";
            this.labelOp1.Size = new System.Drawing.Size(33, 19);
            this.labelOp1.TabIndex = 167;
            this.labelOp1.Text = "Op.1";
            this.labelOp1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelOp2
            // 
            this.labelOp2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.labelOp2.Location = new System.Drawing.Point(5, 270);
            this.labelOp2.Name = "labelOp2";
            this.labelOp2.Size = new System.Drawing.Size(33, 19);
            this.labelOp2.TabIndex = 166;
            this.labelOp2.Text = "Op.2";
            this.labelOp2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelOp3
            // 
            this.labelOp3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.labelOp3.Location = new System.Drawing.Point(5, 290);
            this.labelOp3.Name = "labelOp3";
            this.labelOp3.Size = new System.Drawing.Size(33, 19);
            this.labelOp3.TabIndex = 168;
            this.labelOp3.Text = "Op.3";
            this.labelOp3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelOp4
            // 
            this.labelOp4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.labelOp4.Location = new System.Drawing.Point(5, 310);
            this.labelOp4.Name = "labelOp4";
            this.labelOp4.Size = new System.Drawing.Size(33, 19);
            this.labelOp4.TabIndex = 180;
            this.labelOp4.Text = "Op.4";
            this.labelOp4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // semanticDocumentViewer
            // 
            this.semanticDocumentViewer.AllowDrop = true;
            this.semanticDocumentViewer.BackColor = System.Drawing.Color.White;
            this.semanticDocumentViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.semanticDocumentViewer.FieldBorderColor = System.Drawing.Color.SeaGreen;
            this.semanticDocumentViewer.FieldBorderSize = 1;
            this.semanticDocumentViewer.FieldColor = System.Drawing.Color.Lime;
            this.semanticDocumentViewer.FieldColorOpacity = 60;
            this.semanticDocumentViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.semanticDocumentViewer.InformationBoxCellConflictFieldNameStyle = dataGridViewCellStyle1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.semanticDocumentViewer.InformationBoxCellConflictFieldValueStyle = dataGridViewCellStyle2;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(186)))), ((int)(((byte)(16)))));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.semanticDocumentViewer.InformationBoxCellFieldNameStyle = dataGridViewCellStyle3;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(186)))), ((int)(((byte)(16)))));
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.semanticDocumentViewer.InformationBoxCellFieldValueStyle = dataGridViewCellStyle4;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(153)))), ((int)(((byte)(238)))));
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.semanticDocumentViewer.InformationBoxHeaderConflictColumnStyle = dataGridViewCellStyle5;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(153)))), ((int)(((byte)(238)))));
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.NullValue = null;
            dataGridViewCellStyle6.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.semanticDocumentViewer.InformationBoxHeaderFieldColumnStyle = dataGridViewCellStyle6;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.semanticDocumentViewer.InformationBoxRowHeaderFieldNameStyle = dataGridViewCellStyle7;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.semanticDocumentViewer.InformationBoxRowHeaderFieldValueStyle = dataGridViewCellStyle8;
            this.semanticDocumentViewer.Location = new System.Drawing.Point(0, 0);
            this.semanticDocumentViewer.Name = "semanticDocumentViewer";
            this.semanticDocumentViewer.SelectionBorderColor = System.Drawing.Color.DarkGoldenrod;
            this.semanticDocumentViewer.SelectionBorderSize = 1;
            this.semanticDocumentViewer.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(186)))), ((int)(((byte)(16)))));
            this.semanticDocumentViewer.SelectionColorOpacity = 40;
            this.semanticDocumentViewer.ShowAllRegions = false;
            this.semanticDocumentViewer.Size = new System.Drawing.Size(672, 777);
            this.semanticDocumentViewer.TabIndex = 100;
            this.semanticDocumentViewer.TabStop = false;
            this.semanticDocumentViewer.UseOCRRegions = true;
            // 
            // SemanticDocumentEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.Controls.Add(this.splitContainer);
            this.Name = "SemanticDocumentEditor";
            this.Size = new System.Drawing.Size(1096, 777);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.panel_Factura.ResumeLayout(false);
            this.panel_Factura.PerformLayout();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        protected internal SplitContainer splitContainer;
        protected internal SemanticDocumentViewer semanticDocumentViewer;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalImp3;
        protected internal Elredor.Common.Controls.NumericTextBox txtBase3;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorImp3;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalImp2;
        protected internal Elredor.Common.Controls.NumericTextBox txtBase2;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorImp2;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalImp1;
        protected internal Elredor.Common.Controls.NumericTextBox txtBase1;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorImp1;
        protected internal TextBox txtSerie;
        protected internal TextBox txtRazSocReceptor;
        protected internal TextBox txtNifReceptor;
        protected internal TextBox txtRazSocEmisor;
        protected internal TextBox txtNifEmisor;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRetencion1;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRetencion1;
        protected internal Elredor.Common.Controls.NumericTextBox txtImporte_Factura;
        protected internal TextBox txtNumFra;
        protected internal TextBox txtConcepto_Fac;
        protected internal Label label4;
        protected internal Label label12;
        protected internal Label label11;
        protected internal Label label10;
        protected internal Label label7;
        protected internal Label label19;
        protected internal Label label22;
        protected internal Label label21;
        protected internal Label label20;
        protected internal MaskedTextBox txtFecha;
        protected internal RadioButton rdTicket;
        protected internal RadioButton rdRectificativa;
        protected internal RadioButton rdEstandard;
        protected internal Label label23;
        protected internal Label label24;
        protected internal Label label17;
        protected internal Label label18;
        protected internal Label label25;
        protected internal Label label26;
        protected internal Label labelEmisor;
        protected internal Label label28;
        protected internal Label label27;
        protected internal Label labelOp3;
        protected internal Label labelOp1;
        protected internal Label labelOp2;
        protected internal Label label30;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRecEquiv1;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRecEquiv1;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRecEquiv3;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRecEquiv3;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRetencion3;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRetencion3;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRecEquiv2;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRecEquiv2;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRetencion2;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRetencion2;

        protected internal Panel panel_Factura;
        private Panel panelHeader;
        private Label labelHolder;
        private Label labelJobIdCaption;
        public TextBox txtNumRef_Fac;
        public Label labelNumRef;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRecEquiv4;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRecEquiv4;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorRetencion4;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalRetencion4;
        protected internal Elredor.Common.Controls.NumericTextBox txtTotalImp4;
        protected internal Elredor.Common.Controls.NumericTextBox txtPorImp4;
        protected internal Elredor.Common.Controls.NumericTextBox txtBase4;
        protected internal Label labelOp4;

        #region private members


        protected int MAX_TOTAL_TAX_LINES = 4;
        protected int tax_group_lines;
        protected SemanticRegionCollection fields_collection;
        protected ContamaticaUserProfileOptions user_profile;
        protected Control last_focused_control;
        protected DataRow holder;
        protected Elredor.Common.Controls.SlaveDataGrid dataGrid_entities;
        protected ValidationResult invoice_metadata_state;
        protected List<Control> control_with_suggested_values;
        protected List<Control> controls_modified_by_user;
        protected DataTable master_entities;
        protected bool is_first_validation;
        #endregion

        public Color BGColorSelectedField { get; set; }

        public Color BGColorNormalField { get; set; }

        public Color BGColorSuggestedField { get; set; }

        public Color BGColorWrongField { get; set; }

        public Color BGColorDisabledField { get; set; }
        
        #region Events
        public event System.EventHandler<ChangeValidationArgs> ValidationChange;
        public virtual void OnValidationChange(ChangeValidationArgs e)
        {
            EventHandler<ChangeValidationArgs> handler = ValidationChange;
            if (handler!=null)
                handler(this,e);
        }

        public event System.EventHandler<FocusInvoiceControlArgs> FocusInvoiceControl;
        public virtual void OnFocusInvoiceControl(FocusInvoiceControlArgs e)
        {
            EventHandler<FocusInvoiceControlArgs> handler = FocusInvoiceControl;
            if (handler != null)
                handler(this, e);
        }

        protected void NotifyFocusInvoiceControl(Control control)
        {
            FocusInvoiceControlArgs foc_arg = new FocusInvoiceControlArgs();
            foc_arg.InvoiceControl = control;
            if (control != null)
            {
                string new_name = ConvertFieldNameFromControlName(control.Name);
                int row_num = 0;
                foc_arg.IsTaxGroupControl = IsTaxGroupField(new_name, ref new_name, ref row_num);
                foc_arg.Name = new_name;
                foc_arg.RowNum = row_num;
                OnFocusInvoiceControl(foc_arg);
            }
        }
        #endregion

        internal Control GetLastFocusedControl()
        {
            return last_focused_control;
        }

        public virtual void Clear()
        {
            ClearFieldValues();
            semanticDocumentViewer.Clear();
            invoice_metadata_state = null;
            last_focused_control = null;
            this.control_with_suggested_values.Clear();
            this.controls_modified_by_user.Clear();
            this.is_first_validation = true;
            SetState();
        }

        protected bool SetDocument(System.IO.Stream image, SemanticRegionCollection semantic_region)
        {
            return SetDocument(image, semantic_region, null);
        }

        protected bool SetDocument(System.IO.Stream image, SemanticRegionCollection semantic_region, DataTable entities)
        {
            DataRow[] rows;
            holder = null;
            if (entities != null)
            {
                rows = entities.Select("ESTITULAR = 1");
                if (rows.Length > 0)
                    holder = rows[0];
            }

            this.fields_collection = semantic_region;
            ShowFieldValues();
            ValidateInvoiceData();
            SetState();

            semanticDocumentViewer.SetDocument(image, fields_collection);
            this.dataGrid_entities.DataTableSource = master_entities = entities;
            SetFocusOnErrorField();
            return true;
        }

        public bool SetDocument(System.IO.Stream image, System.IO.Stream semantic_xml)
        {
            return SetDocument(image, semantic_xml, null);
        }

        public bool SetDocument(System.IO.Stream image, System.IO.Stream semantic_xml, DataTable entities)
        {
            SemanticRegionCollection fields_collection = new SemanticRegionCollection();
            bool xml_loaded = fields_collection.Load(semantic_xml);
            if (!xml_loaded)
                fields_collection.LoadEmpty();
            SetDocument(image, fields_collection, entities);
            return true;
        }

        public virtual void SetTaxGroupLines(int number_of_lines)
        {
            if (number_of_lines > 0 && number_of_lines <= MAX_TOTAL_TAX_LINES)
            {
                this.tax_group_lines = number_of_lines;

                int i = MAX_TOTAL_TAX_LINES - (MAX_TOTAL_TAX_LINES - number_of_lines);

                for (int j = 1; j <= i; ++j)
                {
                    SetVisibleTaxLine(j, true);
                }

                for (int j = i + 1; j <= MAX_TOTAL_TAX_LINES; ++j)
                {
                    if (fields_collection != null)
                        DeleteTaxLine(j);
                    SetVisibleTaxLine(j, false);
                }
            }
        }

        public int GetTaxGroupLines()
        {
            return this.tax_group_lines;
        }

        public void DoScroll(SemanticDocumentViewer.ScrollMovement movement)
        {
            this.semanticDocumentViewer.DoScroll(movement);
        }

        public virtual bool SwapVendorRecipient()
        {
            this.semanticDocumentViewer.SwapFields(ContamaticaFields.RazonSocial_Proveedor, ContamaticaFields.RazonSocial_Destinatario);
            this.semanticDocumentViewer.SwapFields(ContamaticaFields.Nif_Proveedor, ContamaticaFields.Nif_Destinatario);
            ShowFieldValues();
            ValidateInvoiceData();
            SetState();
            return true;
        }

        public virtual bool SaveMetaData(System.IO.Stream metadata)
        {
            bool save_metadata = true;
            this.Validate(true);
            save_metadata = ConfirmValidationIfVendorOrRecipientAreCompanies();
            if (save_metadata)
            {
                fields_collection.SaveXml(metadata);
            }
            return save_metadata;
        }

        public bool SaveImage(System.IO.Stream image, System.Drawing.Imaging.ImageFormat image_format)
        {
            semanticDocumentViewer.SaveImage(image, image_format);
            return true;
        }

        public bool UseOCRRegions
        {
            get { return semanticDocumentViewer.UseOCRRegions; }
            set { semanticDocumentViewer.UseOCRRegions = value; }
        }

        public bool ShowAllRegions
        {
            get { return semanticDocumentViewer.ShowAllRegions; }
            set { semanticDocumentViewer.ShowAllRegions = value; }
        }

        public void RotateRight()
        {
            semanticDocumentViewer.RotateImage(System.Drawing.RotateFlipType.Rotate90FlipNone);
        }

        public void RotateLeft()
        {
            semanticDocumentViewer.RotateImage(System.Drawing.RotateFlipType.Rotate270FlipNone);
        }

        public void AdjustToAvailableHeight()
        {
            semanticDocumentViewer.AdjustToAvailableHeight();
        }

        public void AdjustToAvailableWidth()
        {
            semanticDocumentViewer.AdjustToAvailableWidth();
        }

        public void AdjustToDocument()
        {
            semanticDocumentViewer.AdjustToDocument();
        }

        public void ZoomIn()
        {
            semanticDocumentViewer.ZoomIn();
        }

        public void ZoomOut()
        {
            semanticDocumentViewer.ZoomOut();
        }
        public virtual ValidationResult ValidateInvoiceData()
        {
            this.invoice_metadata_state = InvoiceMetatadaValidator.Validate(fields_collection, holder, this.user_profile);
            UpdateFirstValidationState();

            ChangeValidationArgs eventargs = new ChangeValidationArgs();
            eventargs.Validation = this.invoice_metadata_state;
            OnValidationChange(eventargs);
            ApplySuggestedValues();

            return this.invoice_metadata_state;
        }
        internal void UpdateFirstValidationState()
        {
            if (is_first_validation)
            {
                if (invoice_metadata_state != null)
                {
                    foreach (ValidationResult.Error error in invoice_metadata_state.ErrorList)
                    {
                        if (error.Type == ValidationResult.ErrorType.DocumentAlreadyExist && invoice_metadata_state.SuggestedValues.ContainsKey(ContamaticaFields.ImporteTotal))
                        {
                            if (!string.IsNullOrEmpty(txtImporte_Factura.Text.Trim()))
                                this.controls_modified_by_user.Add(this.txtImporte_Factura);
                        }
                    }
                }
                is_first_validation = false;
            }
        }

        public virtual void DeleteTaxLine(int tax_num)
        {
            Control controlToDelete = GetControlByField(ContamaticaFields.BaseImponible, tax_num);
            ClearControlState(controlToDelete);
            controlToDelete = GetControlByField(ContamaticaFields.PorcentajeImpuesto, tax_num);
            ClearControlState(controlToDelete);
            controlToDelete = GetControlByField(ContamaticaFields.CuotaImpuesto, tax_num);
            ClearControlState(controlToDelete);
            controlToDelete = GetControlByField(ContamaticaFields.PorcentajeRecargoEquivalencia, tax_num);
            ClearControlState(controlToDelete);
            controlToDelete = GetControlByField(ContamaticaFields.ImporteRecargoEquivalencia, tax_num);
            ClearControlState(controlToDelete);
            controlToDelete = GetControlByField(ContamaticaFields.PorcentajeRetencion, tax_num);
            ClearControlState(controlToDelete);
            controlToDelete = GetControlByField(ContamaticaFields.ImporteRetencion, tax_num);
            ClearControlState(controlToDelete);
            ValidateInvoiceData();
            SetState();
        }

        public virtual void SetVisibleTaxLine(int tax_line, bool visible)
        {

            Control controlToShow = GetControlByField(ContamaticaFields.BaseImponible, tax_line);
            if (controlToShow != null) controlToShow.Visible = visible;
            controlToShow = GetControlByField(ContamaticaFields.PorcentajeImpuesto, tax_line);
            if (controlToShow != null) controlToShow.Visible = visible;
            controlToShow = GetControlByField(ContamaticaFields.CuotaImpuesto, tax_line);
            if (controlToShow != null) controlToShow.Visible = visible;
            controlToShow = GetControlByField(ContamaticaFields.PorcentajeRecargoEquivalencia, tax_line);
            if (controlToShow != null) controlToShow.Visible = visible;
            controlToShow = GetControlByField(ContamaticaFields.ImporteRecargoEquivalencia, tax_line);
            if (controlToShow != null) controlToShow.Visible = visible;
            controlToShow = GetControlByField(ContamaticaFields.PorcentajeRetencion, tax_line);
            if (controlToShow != null) controlToShow.Visible = visible;
            controlToShow = GetControlByField(ContamaticaFields.ImporteRetencion, tax_line);
            if (controlToShow != null) controlToShow.Visible = visible;
            Control labelTaxLine = (Control)this.panel_Factura.Controls["labelOp" + tax_line.ToString()];
            if (labelTaxLine != null) labelTaxLine.Visible = visible;
        }

        public void SetUserProfile(ContamaticaUserProfileOptions user_profile)
        {
            this.user_profile = user_profile;
            this.user_profile.OptionChange += new System.EventHandler<ContamaticaUserProfileOptionsChangeArgs>(OnUserProfileOptionChange);
        }
        Control FindControByName(string control_name)
        {
            Control[] controls = this.Controls.Find(control_name, true);
            if (controls.Length == 0)
                return null;
            return controls[0];
        }

        public virtual void ClearFieldValues()
        {
            foreach (Control control in this.panel_Factura.Controls)
            {
                if (control.Name.IndexOf("txt") >= 0)
                {
                    control.Text = string.Empty;
                    control.BackColor = this.BGColorNormalField;
                }
            }
            this.labelHolder.Text = string.Empty;
        }

        public virtual void ShowFieldValues()
        {
            ClearFieldValues();
            if (holder != null)
            {
                string tax_id_number = (string)holder[ContamaticaFields.NIF];
                string name = (string)holder[ContamaticaFields.RazonSocial];
                this.labelHolder.Text = string.Format("{0} - {1}", name, tax_id_number);
            }
            foreach (Control control in this.panel_Factura.Controls)
            {
                if (control.Name.IndexOf("txt") >= 0)
                {
                    FieldInfo fieldInfo = GetFieldByControlName(control.Name);
                    if (fieldInfo != null)
                        control.Text = fieldInfo.Value;
                }
            }

            switch (GetInvoiceType())
            {
                case InvoiceMetatadaValidator.InvoiceTypes.Estandard: this.rdEstandard.Checked = true;
                    break;
                case InvoiceMetatadaValidator.InvoiceTypes.Rectificative: this.rdRectificativa.Checked = true;
                    break;
                case InvoiceMetatadaValidator.InvoiceTypes.SimplifiedTicket: this.rdTicket.Checked = true;
                    break;
            }
        }

        bool ConfirmValidationIfVendorOrRecipientAreCompanies()
        {
            bool result = true;
            if (user_profile.GetWarmOnNifErrors())
            {
                if (this.invoice_metadata_state.ErrorList.Count == 0)
                {
                    var warn_msg = string.Empty;
                    FieldInfo field = this.fields_collection.FindByName(ContamaticaFields.Nif_Destinatario);
                    string tax_id_number = (field == null) ? string.Empty : field.Value.Trim().ToUpper();
                    if (InvoiceMetatadaValidator.ValidateCIF(tax_id_number) && !InvoiceMetatadaValidator.ValidateCIFStrictly(tax_id_number))
                        warn_msg = string.Format(Multilenguaje.Multilenguaje.GetString("UNSTRICTCIF"), tax_id_number);

                    field = this.fields_collection.FindByName(ContamaticaFields.Nif_Proveedor);
                    tax_id_number = (field == null) ? string.Empty : field.Value.Trim().ToUpper();
                    if (InvoiceMetatadaValidator.ValidateCIF(tax_id_number) && !InvoiceMetatadaValidator.ValidateCIFStrictly(tax_id_number))
                    {
                        if (!string.IsNullOrEmpty(warn_msg))
                            warn_msg += "\r\n";
                        warn_msg += string.Format(Multilenguaje.Multilenguaje.GetString("UNSTRICTCIF"), tax_id_number);
                    }

                    if (!string.IsNullOrEmpty(warn_msg))
                    {
                        warn_msg += Multilenguaje.Multilenguaje.GetString("DOYOUWANTTOPROCEED");
                        DialogResult dr = MessageBox.Show(warn_msg, Multilenguaje.Multilenguaje.GetString("CONTINUE"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        result = (dr == DialogResult.OK);
                    }
                }
            }
            return result;
        }

        protected bool IsTaxGroupField(string field_name, ref string tax_field, ref int row_num)
        {
            bool result = false;
            row_num = 0;
            tax_field = field_name;
            string regExf = string.Format(@"(.+?)([1-{0}])", GetTaxGroupLines());
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(regExf);
            System.Text.RegularExpressions.Match match = regex.Match(tax_field);
            if (match.Success)
            {
                int.TryParse(match.Groups[2].Value, out row_num);
                tax_field = match.Groups[1].Value;
                result = true;
            }
            return result;
        }

        protected bool IsTaxGroupField(FieldInfo field_info)
        {
            bool result = false;
            string f_name = field_info.Name;
            if (f_name == ContamaticaFields.BaseImponible ||
                 f_name == ContamaticaFields.PorcentajeImpuesto ||
                 f_name == ContamaticaFields.CuotaImpuesto ||
                 f_name == ContamaticaFields.PorcentajeRecargoEquivalencia ||
                 f_name == ContamaticaFields.ImporteRecargoEquivalencia ||
                 f_name == ContamaticaFields.PorcentajeRetencion ||
                 f_name == ContamaticaFields.ImporteRetencion)
            {
                result = true;
            }
            return result;
        }

        protected InvoiceMetatadaValidator.InvoiceTypes GetInvoiceType()
        {
            InvoiceMetatadaValidator.InvoiceTypes result = InvoiceMetatadaValidator.InvoiceTypes.Estandard;
            if (fields_collection != null)
            {
                FieldInfo fi = this.fields_collection.FindByName(ContamaticaFields.InvoiceType);
                if (fi != null)
                {
                    int t = 0;
                    if (int.TryParse(fi.Value, out t))
                        result = (InvoiceMetatadaValidator.InvoiceTypes)t;
                }
            }
            return result;
        }

        internal bool ClearControlState(Control control)
        {
            if (this.control_with_suggested_values.Contains(control))
                this.control_with_suggested_values.Remove(control);
            if (this.controls_modified_by_user.Contains(control))
                this.controls_modified_by_user.Remove(control);
            SetControlValue(control, string.Empty);
            return true;
        }

        private void SetFocusOnErrorField()
        {
            Control control_with_focus = null;
            if (this.invoice_metadata_state != null && this.invoice_metadata_state.ErrorList.Count > 0)
            {
                List<string> related_fields = this.invoice_metadata_state.ErrorList[0].RelatedFields;
                if (related_fields.Count > 0)
                {
                    string processed_field = related_fields[0];
                    string new_name = string.Empty;
                    int row_num = 0;
                    FieldInfo.GetRealFieldName(processed_field, out new_name, out row_num);
                    control_with_focus = GetControlByField(new_name, row_num);
                }
            }
            if (control_with_focus == null)
            {
                control_with_focus = this.txtFecha;
            }

            if (control_with_focus != null && control_with_focus.CanFocus)
                control_with_focus.Focus();
        }

        internal Control GetControlForFieldName(string field_name)
        {
            string basic_name = string.Empty;
            int row_num = 0;
            FieldInfo.GetRealFieldName(field_name, out basic_name, out row_num);
            return GetControlByField(basic_name, row_num);
        }

        internal Control GetControlByField(string name, int row_num)
        {
            Control result = null;
            switch (name)
            {
                case ContamaticaFields.FechaDocumento: result = this.panel_Factura.Controls[this.txtFecha.Name]; break;
                case ContamaticaFields.NumeroDocumento: result = this.panel_Factura.Controls[this.txtNumFra.Name]; break;
                case ContamaticaFields.Concepto: result = this.panel_Factura.Controls[this.txtConcepto_Fac.Name]; break;
                case ContamaticaFields.Referencia: result = this.panel_Factura.Controls[this.txtNumRef_Fac.Name]; break;
                case ContamaticaFields.BaseImponible: result = this.panel_Factura.Controls["txtBase" + row_num.ToString()]; break;
                case ContamaticaFields.PorcentajeImpuesto: result = this.panel_Factura.Controls["txtPorImp" + row_num.ToString()]; break;
                case ContamaticaFields.CuotaImpuesto: result = this.panel_Factura.Controls["txtTotalImp" + row_num.ToString()]; break;
                case ContamaticaFields.PorcentajeRecargoEquivalencia: result = this.panel_Factura.Controls["txtPorRecEquiv" + row_num.ToString()]; break;
                case ContamaticaFields.ImporteRecargoEquivalencia: result = this.panel_Factura.Controls["txtTotalRecEquiv" + row_num.ToString()]; break;
                case ContamaticaFields.PorcentajeRetencion: result = this.panel_Factura.Controls["txtPorRetencion" + row_num.ToString()]; break;
                case ContamaticaFields.ImporteRetencion: result = this.panel_Factura.Controls["txtTotalRetencion" + row_num.ToString()]; break;
                case ContamaticaFields.ImporteTotal: result = this.panel_Factura.Controls[this.txtImporte_Factura.Name]; break;
                case ContamaticaFields.Nif_Proveedor: result = this.panel_Factura.Controls[this.txtNifEmisor.Name]; break;
                case ContamaticaFields.RazonSocial_Proveedor: result = this.panel_Factura.Controls[this.txtRazSocEmisor.Name]; break;
                case ContamaticaFields.Nif_Destinatario: result = this.panel_Factura.Controls[this.txtNifReceptor.Name]; break;
                case ContamaticaFields.RazonSocial_Destinatario: result = this.panel_Factura.Controls[this.txtRazSocReceptor.Name]; break;
                case ContamaticaFields.Operacion: result = this.panel_Factura.Controls["txtOperacion"]; break;
                case ContamaticaFields.PorcentajeRetencionTotal: result = this.panel_Factura.Controls["txtPorRetencion"]; break;
                case ContamaticaFields.ImporteRetencionTotal: result = this.panel_Factura.Controls["txtTotalRetencion"]; break;
            }
            return result;
        }

        internal bool IsFieldEmpty(string name)
        {
            bool result = true;
            FieldInfo fi = this.fields_collection.FindByName(name);
            if (fi != null && fi.Value != string.Empty)
                result = false;
            return result;
        }

        internal virtual string ConvertFieldNameFromControlName(string name)
        {
            string result = string.Empty;
            switch (name)
            {
                case "txtFecha": result = ContamaticaFields.FechaDocumento; break;
                case "txtNumFra": result = ContamaticaFields.NumeroDocumento; break;
                case "txtConcepto_Fac": result = ContamaticaFields.Concepto; break;
                case "txtNumRef_Fac": result = ContamaticaFields.Referencia; break;
                case "txtImporte_Factura": result = ContamaticaFields.ImporteTotal; break;
                case "txtRazSocEmisor": result = ContamaticaFields.RazonSocial_Proveedor; break;
                case "txtNifEmisor": result = ContamaticaFields.Nif_Proveedor; break;
                case "txtRazSocReceptor": result = ContamaticaFields.RazonSocial_Destinatario; break;
                case "txtNifReceptor": result = ContamaticaFields.Nif_Destinatario; break;
                case ContamaticaFields.InvoiceType: result = ContamaticaFields.InvoiceType; break;
                case "txtSerie": result = ContamaticaFields.Serie; break;
            }
            if (string.IsNullOrEmpty(result))
            {
                int row_num = 0;
                if (IsTaxGroupField(name, ref name, ref row_num))
                {
                    switch (name)
                    {
                        case "txtBase": result = FieldInfo.GetIndexFieldName(ContamaticaFields.BaseImponible, row_num); break;
                        case "txtPorImp": result = FieldInfo.GetIndexFieldName(ContamaticaFields.PorcentajeImpuesto, row_num); break;
                        case "txtTotalImp": result = FieldInfo.GetIndexFieldName(ContamaticaFields.CuotaImpuesto, row_num); break;
                        case "txtPorRecEquiv": result = FieldInfo.GetIndexFieldName(ContamaticaFields.PorcentajeRecargoEquivalencia, row_num); break;
                        case "txtTotalRecEquiv": result = FieldInfo.GetIndexFieldName(ContamaticaFields.ImporteRecargoEquivalencia, row_num); break;
                        case "txtPorRetencion": result = FieldInfo.GetIndexFieldName(ContamaticaFields.PorcentajeRetencion, row_num); break;
                        case "txtTotalRetencion": result = FieldInfo.GetIndexFieldName(ContamaticaFields.ImporteRetencion, row_num); break;
                    }
                }
            }
            return result;
        }

        private Control GetControlByField(FieldInfo field)
        {
            return GetControlByField(field.Name, field.RowNum);
        }

        protected virtual void SetState()
        {
            foreach (Control control in this.panel_Factura.Controls)
            {
                if (control.Name.IndexOf("txt") >= 0)
                    control.BackColor = BGColorNormalField;
            }

            bool use_recargo = this.user_profile.GetUseRecargo();
            bool use_retencion = this.user_profile.GetUseRetencion();
            Control control_to_evaluate;
            for (int i = 1; i <= MAX_TOTAL_TAX_LINES; ++i)
            {
                control_to_evaluate = GetControlByField(ContamaticaFields.PorcentajeRecargoEquivalencia, i);
                if (control_to_evaluate != null)
                {
                    control_to_evaluate.Enabled = use_recargo;
                    if (!use_recargo)
                        control_to_evaluate.BackColor = BGColorDisabledField;
                }
                control_to_evaluate = GetControlByField(ContamaticaFields.ImporteRecargoEquivalencia, i);
                if (control_to_evaluate != null)
                {
                    control_to_evaluate.Enabled = use_recargo;
                    if (!use_recargo)
                        control_to_evaluate.BackColor = BGColorDisabledField;
                }
                control_to_evaluate = GetControlByField(ContamaticaFields.PorcentajeRetencion, i);
                if (control_to_evaluate != null)
                {
                    control_to_evaluate.Enabled = use_retencion;
                    if (!use_retencion)
                        control_to_evaluate.BackColor = BGColorDisabledField;
                }
                control_to_evaluate = GetControlByField(ContamaticaFields.ImporteRetencion, i);
                if (control_to_evaluate != null)
                {
                    control_to_evaluate.Enabled = use_retencion;
                    if (!use_retencion)
                        control_to_evaluate.BackColor = BGColorDisabledField;
                }
            }

            if (this.invoice_metadata_state != null)
            {
                foreach (ValidationResult.Error error in this.invoice_metadata_state.ErrorList)
                {
                    List<string> related_fields = error.RelatedFields;
                    foreach (string processed_field in related_fields)
                    {
                        string new_name = string.Empty;
                        int row_num = 0;
                        FieldInfo.GetRealFieldName(processed_field, out new_name, out row_num);
                        Control control_to_mark = GetControlByField(new_name, row_num);
                        if (control_to_mark != null)
                            control_to_mark.BackColor = BGColorWrongField;
                    }
                }

                foreach (Control control in this.control_with_suggested_values)
                {
                    control.BackColor = BGColorSuggestedField;
                }
            }

            if (last_focused_control != null)
            {
                Color color_to_set = BGColorSelectedField;
                if (last_focused_control.BackColor == BGColorWrongField)
                    color_to_set = DrawingHelper.BlendColors((Color)last_focused_control.BackColor, BGColorSelectedField);

                last_focused_control.BackColor = color_to_set;
            }

            InvoiceMetatadaValidator.InvoiceTypes invoice_type = this.GetInvoiceType();
            if (invoice_type == InvoiceMetatadaValidator.InvoiceTypes.SimplifiedTicket)
            {
                if (this.txtNifReceptor.Text == string.Empty)
                {
                    txtNifReceptor.Enabled = false;
                    txtNifReceptor.BackColor = this.BGColorNormalField;
                }
                if (this.txtRazSocReceptor.Text == string.Empty)
                {
                    txtRazSocReceptor.Enabled = false;
                    txtRazSocReceptor.BackColor = this.BGColorNormalField;
                }
            }
            else
            {
                txtNifReceptor.Enabled = true;
                txtRazSocReceptor.Enabled = true;
            }
        }

        void OnControlChanged()
        {
            bool recalcula = this.user_profile.GetRecalculateConcepto();
            if (!recalcula) return;

            string vendor_id = string.Empty;
            if (holder != null)
                vendor_id = holder[ContamaticaFields.NIF].ToString();

            string calculated_concept = string.Empty;

            List<string> concepts = this.user_profile.GetConfigConcepto(txtNifEmisor.Text == vendor_id ? ContamaticaUserProfileOptions.TiposConcepto.Compras : ContamaticaUserProfileOptions.TiposConcepto.Ventas);

            foreach (string concept in concepts)
            {
                switch (concept)
                {
                    case "1":
                        calculated_concept += txtNumFra.Text;
                        break;
                    case "3":
                        if (txtNifEmisor.Text == vendor_id)
                            calculated_concept += txtRazSocReceptor.Text;
                        else if (txtNifReceptor.Text == vendor_id)
                            calculated_concept += txtRazSocEmisor.Text;
                        break;
                    case "4":
                        if (txtNifEmisor.Text == vendor_id)
                            calculated_concept += txtNifReceptor.Text;
                        else if (txtNifReceptor.Text == vendor_id)
                            calculated_concept += txtNifEmisor.Text;
                        break;
                    default:
                        calculated_concept += concept;
                        break;
                }
            }

            if (calculated_concept != txtConcepto_Fac.Text)
            {
                SetControlValue(txtConcepto_Fac, calculated_concept);
            }
        }

        protected virtual void ApplySuggestedValues()
        {
            if (invoice_metadata_state != null)
            {
                foreach (string processed_field in invoice_metadata_state.SuggestedValues.Keys)
                {
                    string new_name = string.Empty;
                    int row_num = 0;
                    FieldInfo.GetRealFieldName(processed_field, out new_name, out row_num);
                    Control field_control = GetControlByField(new_name, row_num);
                    string new_value = invoice_metadata_state.SuggestedValues[processed_field].ToString();
                    if (field_control != null && !this.controls_modified_by_user.Contains(field_control))
                    {
                        if (!this.control_with_suggested_values.Contains(field_control))
                            this.control_with_suggested_values.Add(field_control);
                        SetControlValue(field_control, new_value);
                        if (field_control == this.txtNifEmisor || field_control == this.txtNifReceptor)
                        {
                            DataRow holding_to_check = GetMasterEntities(new_value);
                            if (holding_to_check != null)
                            {
                                Control number_to_check_control;
                                if (field_control == this.txtNifEmisor)
                                    number_to_check_control = this.txtRazSocEmisor;
                                else
                                    number_to_check_control = this.txtRazSocReceptor;
                                SetControlValue(number_to_check_control, (string)holding_to_check[ContamaticaFields.RazonSocial]);
                                if (!this.control_with_suggested_values.Contains(number_to_check_control))
                                    this.control_with_suggested_values.Add(number_to_check_control);
                            }
                        }
                    }
                }//fin del foreach

                foreach (ValidationResult.Error error in invoice_metadata_state.ErrorList)
                {
                    List<string> tmp_fields = new List<string>();
                    foreach (string processed_field in error.RelatedFields)
                    {
                        string new_name = string.Empty;
                        int row_num = 0;
                        FieldInfo.GetRealFieldName(processed_field, out new_name, out row_num);
                        Control field_control = GetControlByField(new_name, row_num);
                        if (control_with_suggested_values.Contains(field_control))
                            tmp_fields.Add(processed_field);
                    }
                    //Esto se ha introducido para no dar como error los campos que se han rellenado de forma automatica
                    foreach (string f in tmp_fields)
                        error.RelatedFields.Remove(f);
                }
            }
        }

        internal FieldInfo GetFieldByControlName(string control_name)
        {
            FieldInfo result = null;
            string coded_name = ConvertFieldNameFromControlName(control_name);
            if (coded_name != string.Empty && this.fields_collection != null)
                result = this.fields_collection.FindByName(coded_name);
            return result;
        }

        protected virtual void NoticeField(Control target_control)
        {
            NotifyFocusInvoiceControl(target_control);
            last_focused_control = target_control;
            string field_name = ConvertFieldNameFromControlName(target_control.Name);
            this.semanticDocumentViewer.SearchFieldAsignment(field_name);
            SetState();
        }

        protected virtual void NoticeNone()
        {
            NotifyFocusInvoiceControl(null);
            last_focused_control = null;
            this.semanticDocumentViewer.SearchFieldAsignment(null);
            SetState();
        }

        protected virtual void SetControlValue(Control control, string value)
        {
            if (control.Text != value)
                control.Text = value;
            if (this.fields_collection != null)
            {
                FieldInfo fi = GetFieldByControlName(control.Name);
                if (fi != null)
                {
                    if (fi.Value != value)
                        fi.Value = value;
                }
                else
                {
                    string new_name = ConvertFieldNameFromControlName(control.Name);
                    if (!string.IsNullOrEmpty(new_name))
                        fields_collection.AddField(new_name, value, System.Drawing.Rectangle.Empty);
                }
            }
        }

        protected virtual void SetControlValueFromField(FieldInfo field_info, Control control, Control conflict_control)
        {
            if (conflict_control != null)
            {
                conflict_control.Text = string.Empty;
                ValidateControl(conflict_control);
            }
            SetControl(field_info, control);

            if (control.Name == txtNifEmisor.Name || control.Name == txtNifReceptor.Name)
                ProcessChangeOnEntityField(control);
            if (field_info != null && IsTaxGroupField(field_info))
                ProcessChangeOnTaxRateOrAmountControl(control);

            if (!control.Focused && control.CanFocus)
                control.Focus();
            TextBoxBase tb = control as TextBoxBase;
            if (tb != null)
            {
                tb.SelectionStart = 0;
                tb.SelectionLength = 0;
            }
            RegisterControlUserAction(control, true);
        }

        DataRow GetMasterEntities(string tax_id_numer)
        {
            tax_id_numer = tax_id_numer.Trim();
            DataRow result = null;
            if (InvoiceMetatadaValidator.ValidateCIF(tax_id_numer) && master_entities != null && tax_id_numer != string.Empty)
            {
                DataRow[] rows = master_entities.Select(string.Format("NIF = '{0}'", tax_id_numer.Replace("'", "''")));
                if (rows.Length > 0)
                    result = rows[0];
            }
            return result;
        }

        bool SetControl(FieldInfo field_info, Control control)
        {
            if (field_info != null && control != null)
            {
                control.Text = field_info.OcrValue;
                string field_name = ConvertFieldNameFromControlName(control.Name);
                if (field_info.GetIndexFieldName() != field_name)
                    field_info.Rename(field_name);
            }
            return true;
        }

        void SetFieldAsUnknow(string name)
        {
            if (fields_collection != null)
            {
                FieldInfo field = this.fields_collection.FindByName(name);
                SetFieldAsUnknow(field);
            }
        }

        void SetFieldAsUnknow(FieldInfo field)
        {
            if (this.fields_collection != null && field != null)
            {
                Control control = GetControlByField(field);
                if (control != null)
                {
                    control.Text = string.Empty;
                    if (this.controls_modified_by_user.Contains(control))
                        this.controls_modified_by_user.Remove(control);
                }
                fields_collection.ReindexFieldAsUnknown(field);
            }
        }

        void SetInvoiceType(InvoiceMetatadaValidator.InvoiceTypes invoice_type)
        {
            Control control = new Control();
            control.Name = ContamaticaFields.InvoiceType;
            control.Text = ((int)invoice_type).ToString();
            ValidateControl(control);
        }

        internal virtual void Handle_UserProfileOptionChange(ContamaticaUserProfileOptions.Options option, object new_value)
        {

            if (option == ContamaticaUserProfileOptions.Options.UseRecargo && (bool)new_value == false)
            {
                ClearConMod(ContamaticaFields.PorcentajeRecargoEquivalencia);
                ClearConMod(ContamaticaFields.ImporteRecargoEquivalencia);
            }

            if (option == ContamaticaUserProfileOptions.Options.UseRetencion && (bool)new_value == false)
            {
                ClearConMod(ContamaticaFields.PorcentajeRetencion);
                ClearConMod(ContamaticaFields.ImporteRetencion);
            }

            if (option == ContamaticaUserProfileOptions.Options.RecalculateConcepto ||
                option == ContamaticaUserProfileOptions.Options.ConceptoCompra)
            {
                this.OnControlChanged();
            }

            ValidateInvoiceData();
            SetState();

        }

        void ClearConMod(string basic_name)
        {
            for (int i = 1; i <= MAX_TOTAL_TAX_LINES; ++i)
            {
                SetControlValue(GetControlByField(basic_name, i), string.Empty);
            }
        }

        protected virtual bool SetFocusOnNextErrorControl(Control current_control, bool forward)
        {
            bool result = false;
            if (current_control != null)
            {
                Control nextControl = GetNextErrorControl(current_control, panel_Factura, forward);
                if (nextControl == null)
                {
                    current_control = this.txtFecha;
                    nextControl = GetNextErrorControl(current_control, panel_Factura, forward);
                }
                result = nextControl != null;
                if (nextControl == null || nextControl == current_control)
                {
                    ValidateControl(current_control);
                }
            }
            return result;
        }

        protected virtual bool SetFocusOnNextControl(Control current_control, bool forward)
        {
            bool result = false;
            if (current_control != null)
            {
                Control nextControl = GetNextNormalControl(current_control, this.panel_Factura, forward);
                if (nextControl == null)
                {
                    current_control = this.txtFecha;
                    nextControl = GetNextNormalControl(current_control, this.panel_Factura, forward);
                }
                result = nextControl != null;
                if (nextControl == null || nextControl == current_control)
                {
                    ValidateControl(current_control);
                }
            }
            return result;
        }

        protected Control GetNextNormalControl(Control current_control, Control container, bool forward)
        {
            bool success = false;
            Control nextControl = container.GetNextControl(current_control, forward);
            while (!success && nextControl != null)
            {
                if (nextControl != null)
                {
                    if (nextControl != null && nextControl.TabStop && nextControl.CanFocus)
                    {
                        success = nextControl.Focus();
                        if (!success)
                            nextControl = container.GetNextControl(nextControl, forward);
                    }
                    else
                    {
                        nextControl = container.GetNextControl(nextControl, forward);
                    }
                }
            }
            if (!success)
                nextControl = null;
            return nextControl;
        }

        protected Control GetNextErrorControl(Control current_control, Control container, bool forward)
        {
            bool success = false;
            Control nextControl = container.GetNextControl(current_control, forward);
            while (!success && nextControl != null)
            {
                if (nextControl != null)
                {
                    if (nextControl != null && nextControl.TabStop && nextControl.CanFocus && nextControl.BackColor == BGColorWrongField)
                    {
                        success = nextControl.Focus();
                        if (!success)
                            nextControl = container.GetNextControl(nextControl, forward);
                    }
                    else
                    {
                        nextControl = container.GetNextControl(nextControl, forward);
                    }
                }
            }
            if (!success)
                nextControl = null;
            return nextControl;
        }

        #region facturacontrolseventhandlers
        protected void Control_GotFocus(object sender, EventArgs e)
        {
            Control target_control = (Control)sender;
            TextBox tb = target_control as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
            }
            NoticeField(target_control);
        }

        internal void OnIgnoredEvent(object sender, EventArgs e)
        {
        }

        protected virtual void ProcessDoubleClickFieldAssigment(FieldInfo[] selected_fields)
        {
            if (selected_fields != null)
            {
                for (int i = 0; i < selected_fields.Length; i++)
                {
                    FieldInfo eraser_rect = selected_fields[i];
                    if (last_focused_control != null)
                    {
                        try
                        {
                            Control conflict_control = GetControlByField(eraser_rect);
                            SetControlValueFromField(eraser_rect, last_focused_control, conflict_control);
                        }
                        catch { }
                    }
                }
            }
        }

        internal void OnViewerMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FieldInfo[] selected_fields = semanticDocumentViewer.SelectedFields;
            ProcessDoubleClickFieldAssigment(selected_fields);
        }

        private void OnUserProfileOptionChange(System.Object sender, ContamaticaUserProfileOptionsChangeArgs e)
        {
            Handle_UserProfileOptionChange(e.option, e.new_value);
        }

        string CalculateDocumentDate(string text)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(text.Trim()))
            {
                DateTime date = default(DateTime);
                if (InvoiceMetatadaValidator.InferDateFromString(text, ref date))
                {
                    result = date.ToString("dd/MM/yyyy",
                        System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                }
            }
            return result;
        }

        protected virtual void ValidateControl(Control target_control)
        {
            bool text_changed = true;
            FieldInfo field_info = GetFieldByControlName(target_control.Name);
            string old_value = (field_info != null) ? field_info.Value : string.Empty;
            text_changed = target_control.Text != old_value;
            if (target_control == this.txtFecha)
            {
                string new_date_str = CalculateDocumentDate(target_control.Text);
                text_changed = old_value != new_date_str;
                if (!string.IsNullOrEmpty(new_date_str))
                {
                    SetControlValue(target_control, new_date_str);
                }
                else
                {
                    this.ClearControlState(target_control);
                }
            }
            else if (target_control.Name == txtNifEmisor.Name || target_control.Name == txtNifReceptor.Name)
            {
                ValidateEntityControls(target_control);
            }
            else
            {
                FieldInfo fi = GetFieldByControlName(target_control.Name);
                if (fi != null && IsTaxGroupField(fi))
                {
                    ValidateTaxRateOrAmountsControls(target_control);
                }
                else
                {
                    ValidateGeneralControls(target_control);
                }
            }

            if (target_control.Name == txtNumFra.Name || target_control.Name == txtNifEmisor.Name ||
                        target_control.Name == txtNifReceptor.Name || target_control.Name == txtRazSocEmisor.Name ||
                        target_control.Name == txtRazSocReceptor.Name)
                this.OnControlChanged();

            RegisterControlUserAction(target_control, text_changed);
        }

        protected virtual void RegisterControlUserAction(Control target_control, bool has_changed)
        {
            if (this.control_with_suggested_values.Contains(target_control))
            {
                this.control_with_suggested_values.Remove(target_control);
            }
            if (target_control.Text == string.Empty)
            {
                if (this.control_with_suggested_values.Contains(target_control))
                    this.control_with_suggested_values.Remove(target_control);
                if (this.controls_modified_by_user.Contains(target_control))
                    this.controls_modified_by_user.Remove(target_control);
            }
            if (has_changed)
                ValidateInvoiceData();
            SetState();
        }

        protected virtual void ValidateGeneralControls(Control target_control)
        {
            string input = target_control.Text;
            if (string.IsNullOrEmpty(input))
            {
                FieldInfo field_info = GetFieldByControlName(target_control.Name);
                if (field_info != null)
                    SetFieldAsUnknow(field_info);
            }
            else
            {
                SetControlValue(target_control, input);
            }
        }

        protected virtual void ValidateEntityControls(Control target_control)
        {
            if (target_control.Name == txtNifEmisor.Name || target_control.Name == txtNifReceptor.Name)
            {
                string id = target_control.Text;
                InvoiceMetatadaValidator.InferCIFFromString(id, ref id);
                FieldInfo fi = GetFieldByControlName(target_control.Name);
                string old_value = (fi != null) ? fi.Value : string.Empty;
                SetControlValue(target_control, id);
                if (fi == null || old_value != id)
                    ProcessChangeOnEntityField(target_control);
            }
        }

        protected virtual void ProcessChangeOnEntityField(Control entity_field)
        {
            DataRow hold = null;
            string nif = entity_field.Text;
            Control corresponding_field = (entity_field.Name == this.txtNifEmisor.Name) ? this.txtRazSocEmisor : this.txtRazSocReceptor;
            if (!string.IsNullOrEmpty(nif))
                hold = GetMasterEntities(nif);
            if (hold != null)
            {
                SetControlValue(corresponding_field, (string)hold[ContamaticaFields.RazonSocial]);
            }
            else
            {
                ClearControlState(corresponding_field);
            }
        }

        protected virtual void ValidateTaxRateOrAmountsControls(Control target_control)
        {
            string input = target_control.Text;
            FieldInfo fi_input = GetFieldByControlName(target_control.Name);
            string old_input = fi_input.Value;
            SetControlValue(target_control, input);

            if (fi_input != null && IsTaxGroupField(fi_input) && old_input != input)
            {
                ProcessChangeOnTaxRateOrAmountControl(target_control);
            }
        }

        protected virtual void ProcessChangeOnTaxRateOrAmountControl(Control amount_or_tax_control)
        {
            FieldInfo fi = GetFieldByControlName(amount_or_tax_control.Name);
            string f_name = fi.Name;
            if (f_name == ContamaticaFields.PorcentajeRecargoEquivalencia || f_name == ContamaticaFields.BaseImponible)
            {
                Control ctrl_to_process = GetControlByField(ContamaticaFields.ImporteRecargoEquivalencia, fi.RowNum);
                ClearControlState(ctrl_to_process);
            }

            if (f_name == ContamaticaFields.PorcentajeRetencion || f_name == ContamaticaFields.BaseImponible)
            {
                Control ctrl_to_process = GetControlByField(ContamaticaFields.ImporteRetencion, fi.RowNum);
                ClearControlState(ctrl_to_process);
            }

            if (f_name == ContamaticaFields.PorcentajeImpuesto || f_name == ContamaticaFields.BaseImponible)
            {
                Control ctrl_to_process = GetControlByField(ContamaticaFields.CuotaImpuesto, fi.RowNum);
                ClearControlState(ctrl_to_process);
            }
        }
        #endregion

        protected void Control_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Control target_control = (Control)sender;
            ValidateControl(target_control);
        }

        internal void OnInvoiceTypeRadioChanged(object sender, EventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            InvoiceMetatadaValidator.InvoiceTypes invoiceType = InvoiceMetatadaValidator.InvoiceTypes.Estandard;
            if (rd != null && rd.Checked)
            {
                switch (rd.Name)
                {
                    case "rdRectificativa":
                        invoiceType = InvoiceMetatadaValidator.InvoiceTypes.Rectificative;
                        break;
                    case "rdTicket":
                        invoiceType = InvoiceMetatadaValidator.InvoiceTypes.SimplifiedTicket;
                        break;
                }
                SetInvoiceType(invoiceType);
            }
        }

        protected void Control_KeyDown(object sender, KeyEventArgs e)
        {
            Control cnt = (Control)sender;

            if (e.KeyCode == Keys.Escape)
            {
                NoticeNone();
            }
            else if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                if (e.Control)
                    SetFocusOnNextErrorControl(cnt, !e.Shift);
                else if (e.KeyCode == Keys.Return)
                {
                    SetFocusOnNextControl(cnt, !e.Shift);
                    e.Handled = true;
                }
            }
            else if (e.Control && e.KeyCode == Keys.Delete)
            {
                string f_name = cnt.Name;
                int row_num = 0;
                if (int.TryParse(f_name.Substring(f_name.Length - 1), out row_num))
                {
                    if (f_name.Contains("txtBase") ||
                        f_name.Contains("txtTotalImp") ||
                        f_name.Contains("txtPorImp"))
                        DeleteTaxLine(row_num);
                }
            }
            else if (e.Alt && e.KeyCode == Keys.Add)
            {
                ZoomIn();
            }
            else if (e.Alt && e.KeyCode == Keys.Subtract)
            {
                ZoomOut();
            }
            else if (((int)e.KeyCode >= 0x30 && (int)e.KeyCode <= 0x90) && !controls_modified_by_user.Contains(cnt))
            {
                controls_modified_by_user.Add(cnt);
            }
            this.OnKeyDown(e);
        }

        internal void OnFieldDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(FieldInfo)))
            {
                e.Effect = DragDropEffects.Link;
                Control cnt = (Control)sender;
                cnt.BackColor = this.BGColorSelectedField;
            }
        }

        internal void OnControlStateChanged(object sender, EventArgs e)
        {
            Control cnt = (Control)sender;

            SetState();
        }

        internal void OnFieldDropped(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(FieldInfo)))
            {
                Control target_control = (Control)sender;
                FieldInfo to_move = (FieldInfo)e.Data.GetData(typeof(FieldInfo));
                Control conflict_control = GetControlByField(to_move);
                SetControlValueFromField(to_move, target_control, conflict_control);
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        internal void OnViewerKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.Add)
            {
                ZoomIn();
            }
            else if (e.Control && e.KeyCode == Keys.Subtract)
            {
                ZoomOut();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                NoticeNone();
            }
        }

        internal void OnFieldAssignmentComplete(object sender, FieldsArguments e)
        {
            Control cont_processed = GetControlByField(e.Field);
            Control conflict_cont = GetControlForFieldName(e.OldName);
            SetControlValueFromField(e.Field, cont_processed, conflict_cont);
        }

        void OnDocumentViewerMouseWheel(object sender, MouseEventArgs e)
        {
            int rotation = e.Delta;
            if (rotation > 0)
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    this.semanticDocumentViewer.DoScroll(SemanticDocumentViewer.ScrollMovement.LeftStep);
                }
                else
                {
                    this.semanticDocumentViewer.DoScroll(SemanticDocumentViewer.ScrollMovement.UpStep);
                }
            }
            else
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    this.semanticDocumentViewer.DoScroll(SemanticDocumentViewer.ScrollMovement.RightStep);
                }
                else
                {
                    this.semanticDocumentViewer.DoScroll(SemanticDocumentViewer.ScrollMovement.DownStep);
                }
            }
        }

        internal void InitializeEntityGrid()
        {
            string[] bond_fields = { ContamaticaFields.NIF, ContamaticaFields.RazonSocial };
            this.dataGrid_entities = new SlaveDataGrid("Mantenimiento de Entidades", bond_fields, bond_fields, null);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle();
            rect.Y = 0;
            rect.X = txtNifEmisor.Left;
            rect.Width = panel_Factura.Width - txtNifEmisor.Left;
            rect.Height = 200;
            rect.Y = txtNifEmisor.Top + txtNifEmisor.Height;
            dataGrid_entities.AddMaster(txtNifEmisor, rect, ContamaticaFields.NIF);
            rect.Y = txtRazSocEmisor.Top + txtRazSocEmisor.Height;
            dataGrid_entities.AddMaster(txtRazSocEmisor, rect, ContamaticaFields.RazonSocial);
            rect.Y = txtNifReceptor.Top + txtNifReceptor.Height;
            dataGrid_entities.AddMaster(txtNifReceptor, rect, ContamaticaFields.NIF);
            rect.Y = txtRazSocReceptor.Top + txtRazSocReceptor.Height;
            dataGrid_entities.AddMaster(txtRazSocReceptor, rect, ContamaticaFields.RazonSocial);
            dataGrid_entities.SlaveGridMatch += new SlaveDataGrid.SlaveGridMatchEvent(EntegrityChecker_SlaveDataGridMatch);
        }

        void EntegrityChecker_SlaveDataGridMatch(Control source, System.Windows.Forms.Control Master, System.Data.DataRow value_row)
        {
            if (value_row != null)
            {
                string new_name = value_row[ContamaticaFields.RazonSocial].ToString();
                string new_vat = value_row[ContamaticaFields.NIF].ToString();
                if (Master.Name.IndexOf("Emisor", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    txtNifEmisor.Text = new_vat;
                    ValidateControl(txtNifEmisor);
                    txtRazSocEmisor.Text = new_name;
                    ValidateControl(txtRazSocEmisor);
                    return;
                }
                if (Master.Name.IndexOf("Receptor", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    txtNifReceptor.Text = new_vat;
                    ValidateControl(txtNifReceptor);
                    txtRazSocReceptor.Text = new_name;
                    ValidateControl(txtRazSocReceptor);
                }
                if (Master.CanFocus)
                    Master.Focus();
            }
        }


    }
}
