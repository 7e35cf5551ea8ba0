/*
 * Edits an invoice while showing its image, and adds accounting fields to the base semantic
 * editor: per-tax-line subaccount boxes, a total subaccount, the entry date and type, and tabs for
 * the counterpart and the account holder. SetDocument loads the context tables, the metadata and
 * the accounting entries dataset. ShowFieldValues then binds the subaccount controls to rows of
 * that dataset through a DataRowBindingManager, so later SetControlValue writes reach the row
 * whenever a binding exists. The holder's VAT id, compared with the vendor and recipient VAT
 * fields, gives the holder role; that role drives the entry type, the counterpart row and the
 * subaccount lists the slave grid offers. ValidateInvoiceData merges metadata and accounting
 * checks, applies suggested values, and SetState repaints; SaveData writes metadata, entries and
 * any new counterpart in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using C1.Win.C1Command;
using Elredor.Common.Controls;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;

namespace Elredor.IUContamatica
{
    /// <summary>
    /// Control de edicion facturas para el cliente.
    /// </summary>
    public partial class SemanticDocumentClientEditor : SemanticDocumentEditor
    {
        #region Controles

        private IContainer components;
        private Panel panel_AC;
        protected internal Label label33;
        protected internal SubcuentaTextBox txtSubctaRetencion1;
        protected internal SubcuentaTextBox txtSubctaRetencion2;
        protected internal SubcuentaTextBox txtSubctaRetencion3;
        protected internal Label label32;
        protected internal SubcuentaTextBox txtSubctaRec1;
        protected internal SubcuentaTextBox txtSubctaRec2;
        protected internal SubcuentaTextBox txtSubctaRec3;
        protected internal Label label16;
        protected internal SubcuentaTextBox txtSubctaIva1;
        protected internal SubcuentaTextBox txtSubctaIva2;
        protected internal SubcuentaTextBox txtSubctaIva3;
        protected internal Label labelAC3;
        protected internal Label labelAC1;
        protected internal Label labelAC2;
        protected internal Label label13;
        protected internal Label label35;
        /// <summary>
        /// Total subaccount of the invoice; changes made to it through the binding manager can
        /// reset every tax line (see dataRow_binding_manager_BindingValueChanged).
        /// </summary>
        protected internal SubcuentaTextBox txtSubctaTercero;
        protected internal Label label38;
        protected internal SubcuentaTextBox txtSubctaImporte2;
        protected internal SubcuentaTextBox txtSubctaImporte3;
        /// <summary>
        /// Entry-type check box, bound in ShowFieldValues to a column of the first ASIENTO row and
        /// kept out of the base general validation by ValidateGeneralControls.
        /// </summary>
        private CheckBox rdNormal;
        private ComboBox dataEntry_TipoAsiento1;
        protected internal Label label5;
        private CheckBox rdAdjustment;
        private ComboBox dataEntry_TipoAsiento;
        protected internal MaskedTextBox txtFechaAsiento;
        protected internal Label label2;
        protected internal Label label3;
        protected internal Label label1;
        private Panel panel_ThirdParty;
        protected internal Label label34;
        protected internal TextBox txtThirdPartyVatId;
        protected internal TextBox txtThirdPartyName;
        protected internal TextBox txtThirdPartyCity;
        protected internal Label label43;
        protected internal TextBox txtThirdPartyAddress;
        protected internal Label label41;
        protected internal TextBox txtThirdPartyCountry;
        protected internal Label label46;
        protected internal TextBox txtThirdPartyZipCode;
        protected internal Label label45;
        protected internal TextBox txtThirdPartyProvince;
        protected internal Label label44;
        protected internal TextBox txtThirdPartyWeb;
        protected internal Label label50;
        protected internal TextBox txtThirdPartyMail;
        protected internal Label label51;
        protected internal TextBox txtThirdPartyFax;
        protected internal Label label49;
        protected internal TextBox txtThirdPartyPhone;
        protected internal Label label47;
        private C1DockingTab tabControl_Reconocimiento;
        private C1DockingTabPage tabPage_AC;
        private C1DockingTabPage tabPage_ThirdParty;
        private Panel panel_ThirdPartyAccount;
        protected internal Label label64;
        protected internal Label label61;
        protected internal SubcuentaTextBox txtSubctaImporte1;
        /// <summary>
        /// Shown by SetState only while the holder matches neither the vendor nor the recipient VAT
        /// field.
        /// </summary>
        private PictureBox pictureBox_Warning;
        /// <summary>
        /// Its image is swapped by SetState between plus, minus and a grey plus, depending on the
        /// recipient NIF colour and the holder role.
        /// </summary>
        private PictureBox pictureBox_RecipientChooser;
        private PictureBox pictureBox_VendorChooser;
        private C1DockingTabPage tabPage_Holder;
        protected internal TextBox txtHolderWeb;
        protected internal Label label29;
        protected internal TextBox txtHolderMail;
        protected internal Label label52;
        protected internal TextBox txtFolderFax;
        protected internal Label label53;
        protected internal TextBox txtHolderPhone1;
        protected internal Label label55;
        protected internal TextBox txtHolderCountry;
        protected internal Label label56;
        protected internal TextBox txtHolderZipCode;
        protected internal Label label57;
        protected internal TextBox txtHolderProvince;
        protected internal Label label58;
        protected internal TextBox txtHolderCity;
        protected internal Label label59;
        protected internal TextBox txtHolderAdress;
        protected internal Label label63;
        protected internal TextBox txtHolderVatId;
        protected internal TextBox txtHolderName;
        protected internal Label label69;
        /// <summary>
        /// Read-only counterpart subaccount; InitializeComponent names it from
        /// c_ThirdPartyAccountName so dataGrid_accounts_SlaveGridOpen can recognise it as a grid
        /// master.
        /// </summary>
        private SubcuentaTextBox txtThirdPartyAccount;
        private TextBox txtThirdPartyAccountTitle;
        protected internal Label label42;
        protected internal Label label48;
        protected internal Label label54;
        protected internal Label label60;
        protected internal Label label36;
        protected internal Label label37;
        /// <summary>
        /// Created disabled in the designer and excluded from general validation like the other
        /// entry-type controls.
        /// </summary>
        private ComboBox dataEntry_TipoCuenta;
        protected internal SubcuentaTextBox txtSubctaRetencion4;
        protected internal SubcuentaTextBox txtSubctaRec4;
        protected internal SubcuentaTextBox txtSubctaIva4;
        protected internal SubcuentaTextBox txtSubctaImporte4;
        protected internal Label labelAC4;

        #endregion

        #region Campos

        /// <summary>
        /// Account box in panel_AC tied to the invoice field that last took focus, from
        /// GetAssociatedControlByTaxGroup; null when nothing is focused and after Clear.
        /// </summary>
        protected Control last_associated_focus_control;
        /// <summary>
        /// Third-party or holder field last entered; viewer double-clicks copy into it. Reset on
        /// every tab change so a target picked on one tab is not written from another.
        /// </summary>
        protected Control last_control_to_copy_data;
        /// <summary>
        /// Context tables of the invoice (entities, subaccounts); SetContexData replaces the object
        /// and builds a new AccountingExpert over it.
        /// </summary>
        protected InvoiceContextData context_data;
        /// <summary>
        /// Accounting entries dataset; InicializaAsientos replaces it on each load, and its rows
        /// are the targets of the account control bindings.
        /// </summary>
        protected InvoiceEntries invoice_entries_data;
        protected SlaveDataGrid dataGrid_accounts;
        /// <summary>
        /// Null until SetContexData runs, so members that call it need a context set first.
        /// </summary>
        protected AccountingExpert accounting_expert;
        /// <summary>
        /// Result of the last accounting validation; null after construction and ClearFieldValues,
        /// read by SetState and ApplySuggestedValues.
        /// </summary>
        protected ValidationResult invoice_accounting_state;
        protected ToolTip account_tooltip;
        /// <summary>
        /// Links controls to DataRow columns; bound controls are written through it so text and row
        /// stay equal.
        /// </summary>
        private DataRowBindingManager dataRow_binding_manager;
        /// <summary>
        /// Cache kept by ObtainCurrentThirdParty, which reuses a detached placeholder row across
        /// calls instead of making a new one every time.
        /// </summary>
        private DataRow current_third_party;
        /// <summary>
        /// Subaccount breakdown level from SetDocument, -1 after Clear; ShowFieldValues applies it
        /// to the subaccount boxes and the binding change handler uses it as the length of a
        /// complete code.
        /// </summary>
        private int Last_nivel_desglose;

        /// <summary>
        /// Names given to the two third-party account boxes in InitializeComponent and matched as
        /// case labels in dataGrid_accounts_SlaveGridOpen; both places must use the same strings.
        /// </summary>
        private const string c_ThirdPartyAccountName = "txtThirdPartyAccount";
        private const string c_ThirdPartyAccountTitleName = "txtThirdPartyAccountTitle";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public SemanticDocumentClientEditor()
        {
            // Colour SetState gives every account field before error and suggestion colours are
            // laid over it.
            BGColorNormalAccountField = Color.LemonChiffon;
            BGColorAssociatedAccountField = Color.LightGreen;
            //
            // This call is required by the Windows Forms Designer.
            //
            InitializeComponent();

            // Index 0 is the tab shown together with panel_Factura, as ChangeEditModeState lays it
            // out.
            tabControl_Reconocimiento.SelectedIndex = 0;
            tabControl_Reconocimiento.AcceptsCtrlTab = false;

            // Created before any field wiring, since SetControlValue consults it on every write.
            dataRow_binding_manager = new DataRowBindingManager(this);

            // An empty context must exist before CreateDataGrids reads context_data.SUBCTA;
            // SetDocument installs the real one later.
            context_data = new InvoiceContextData();
            invoice_entries_data = new InvoiceEntries();
            // No holder until SetDocument finds the vendor-role entity, so GetAccountHolder
            // reports none until then.
            holder = null;
            invoice_accounting_state = null;

            tabControl_Reconocimiento.SelectedIndexChanged += tabControl_Reconocimiento_SelectedIndexChanged;

            last_associated_focus_control = null;
            last_control_to_copy_data = null;

            dataGrid_accounts = null;

            current_third_party = null;
            
            // Builds the slave grid and hooks it to the account boxes; it depends on the context
            // created above.
            CreateDataGrids();

            accounting_expert = null;

            account_tooltip = new ToolTip();

            Last_nivel_desglose = -1;

            foreach (Control control in panel_AC.Controls)
            {
                // Every field or composite field in panel_AC gets the shared focus, validation and
                // key handlers of the editor.
                if (control.Name.IndexOf(EdtDbInvoice.c_fieldPrefix) >= 0 || control.Name.IndexOf(EdtDbInvoice.c_compositeFieldPrefix) >= 0)
                {
                    //registra eventos que todos los controles deben tratar
                    control.GotFocus +=           Control_GotFocus;
                    control.Validating +=         Control_Validating;
                    control.KeyDown +=            Control_KeyDown;
                }
            }

            // registra
            panel_ThirdParty.AllowDrop = true;
            // Third-party fields accept dragged FieldInfo objects and, on Enter, become the target
            // of viewer double-clicks.
            foreach (Control control in panel_ThirdParty.Controls)
            {
                if (control.Name.IndexOf(EdtDbInvoice.c_fieldPrefix) >= 0)
                {
                    //registra eventos que todos los controles deben tratar
                    control.AllowDrop = true;
                    control.Enter +=     SetCopySource;
                    control.DragEnter +=  HighlightDropTarget;
                    control.DragLeave +=  ClearCopySource;
                    control.DragDrop +=   DropFieldOnControl;
                }
            }

            // registra
            tabPage_Holder.AllowDrop = true;
            // The holder tab fields get the same drag and copy-target wiring as the third-party
            // fields.
            foreach (Control control in tabPage_Holder.Controls)
            {
                if (control.Name.IndexOf(EdtDbInvoice.c_fieldPrefix) >= 0)
                {
                    //registra eventos que todos los controles deben tratar
                    control.AllowDrop = true;
                    control.Enter +=     SetCopySource;
                    control.DragEnter +=  HighlightDropTarget;
                    control.DragLeave +=  ClearCopySource;
                    control.DragDrop +=   DropFieldOnControl;
                }
            }

            // Double-clicking in the viewer copies the selected field values into
            // last_control_to_copy_data.
            semanticDocumentViewer.DoubleClick += semanticDocumentViewer1_DoubleClick;

            // Resizing re-lays out the tab control through ChangeEditModeState.
            Resize += new EventHandler(iuc_SemanticDocumentClientEditor_Resize);
            // Binding value changes are watched so a new total subaccount can reset the tax lines.
            dataRow_binding_manager.BindingValueChanged += new EventHandler<DataRowBindingManagerArgs>(dataRow_binding_manager_BindingValueChanged);
        }

        /// <summary>
        /// Libera los recursos usados.
        /// </summary>
        /// <param name="disposing">Si se liberan los recursos administrados.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when disposing managed resources and when it
            // exists, then lets the base release the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Registra los maestro detalle para los controles semánticos.
        /// </summary>
        private void CreateDataGrids()
        {
            // The grid searches by and returns both code and title; res_fields points at the same
            // array as key_fields.
            string[] key_fields = {EdtDbInvoice.c_SUBCTA_CODE, EdtDbInvoice.c_TITULO};
            string[] res_fields = key_fields;

            //Hay que crear el grid antes de que el control semántico defina su valor.
            dataGrid_accounts = new SlaveDataGrid(EdtDbInvoice.c_accountDataGridCaption, key_fields, res_fields, context_data.SUBCTA);
            // Rows match either by leading characters or by text found anywhere in them.
            dataGrid_accounts.SearchType = SlaveDataGrid.SearchTypeEnum.byFirstCharactersANDbyTextContent;

            // One rectangle is reused for every master: X and width cover the account column block
            // and Y moves below each control. With the designer values X is 41 and width 428 - 41
            // = 387; txtSubctaImporte1 (Top 67, Height 20) gets Y 87.
            Rectangle slave_location = new Rectangle();
            slave_location.Y = 0; //Este valor se pone al registrar cada control semantico.
            slave_location.X = txtSubctaImporte1.Left;
            slave_location.Width = panel_AC.Width - txtSubctaImporte1.Left;
            slave_location.Height = 200;

            //Activar el dataGrid para los campos de cuentas de la factura
            dataGrid_accounts.ShowAllRowsOnEmptyControl = true;
            // Only invoice fields whose name contains c_SUBCTA_CONTROL become masters, each keyed
            // on the subaccount code column.
            foreach (System.Windows.Forms.Control control in panel_AC.Controls)
            {
                if (control.Name.IndexOf(EdtDbInvoice.c_fieldPrefix) >= 0 ||
                    control.Name.IndexOf(EdtDbInvoice.c_compositeFieldPrefix) >= 0)
                {
                    if (control.Name.IndexOf(EdtDbInvoice.c_SUBCTA_CONTROL) >= 0)
                    {
                        slave_location.Y = control.Top + control.Height;
                        dataGrid_accounts.AddMaster(control, slave_location, EdtDbInvoice.c_SUBCTA_CODE);
                    }
                }
            }

            //Activar el dataGrid para los campos de las cuentas de Terceros
            slave_location.X = txtThirdPartyAccount.Left;
            slave_location.Width = panel_ThirdPartyAccount.Width - txtThirdPartyAccount.Left;
            // These boxes sit inside panel_ThirdPartyAccount, so its Top is added to place the
            // grid in the outer panel's coordinates; designer values give 34 + 20 + 236 = 290 for
            // the code box.
            slave_location.Y = txtThirdPartyAccount.Top + txtThirdPartyAccount.Height + panel_ThirdPartyAccount.Top;
            dataGrid_accounts.AddMaster(txtThirdPartyAccount, slave_location, EdtDbInvoice.c_SUBCTA_CODE);

            //Activar el dataGrid para los campos de las cuentas de Terceros
            slave_location.Y = txtThirdPartyAccountTitle.Top + txtThirdPartyAccountTitle.Height + panel_ThirdPartyAccount.Top;
            // The title box is a master keyed on c_TITULO, so typing part of a title searches by
            // title; its Y is 35 + 20 + 236 = 291 with designer values.
            dataGrid_accounts.AddMaster(txtThirdPartyAccountTitle, slave_location, EdtDbInvoice.c_TITULO);

            // Open narrows the rows to the master's kind of account; Match writes the choice back
            // through the binding manager.
            dataGrid_accounts.SlaveGridMatch  += dataGrid_accounts_SlaveGridMatch;
            dataGrid_accounts.SlaveGridOpen   += dataGrid_accounts_SlaveGridOpen;
        }

        #endregion

        #region Diseño

        /// <summary>
        /// Designer layout. Besides building this class's controls it empties and whitens the
        /// inherited invoice fields, reorders the panel_Factura children and puts the tab control
        /// under panel_Factura in splitContainer.Panel1. The holder tab starts hidden and the
        /// subaccount boxes start with MaxLength 7 and NivelDesglose 7.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SemanticDocumentClientEditor));
            this.panel_AC = new Panel();
            this.txtSubctaRetencion4 = new SubcuentaTextBox();
            this.txtSubctaRec4 = new SubcuentaTextBox();
            this.txtSubctaIva4 = new SubcuentaTextBox();
            this.txtSubctaImporte4 = new SubcuentaTextBox();
            this.labelAC4 = new Label();
            this.dataEntry_TipoCuenta = new ComboBox();
            this.label37 = new Label();
            this.label36 = new Label();
            this.txtSubctaImporte1 = new SubcuentaTextBox();
            this.txtSubctaRetencion1 = new SubcuentaTextBox();
            this.txtSubctaRetencion2 = new SubcuentaTextBox();
            this.txtSubctaRetencion3 = new SubcuentaTextBox();
            this.txtSubctaRec1 = new SubcuentaTextBox();
            this.txtSubctaRec2 = new SubcuentaTextBox();
            this.txtSubctaRec3 = new SubcuentaTextBox();
            this.txtSubctaIva1 = new SubcuentaTextBox();
            this.txtSubctaIva2 = new SubcuentaTextBox();
            this.txtSubctaIva3 = new SubcuentaTextBox();
            this.label13 = new Label();
            this.txtSubctaTercero = new SubcuentaTextBox();
            this.txtSubctaImporte2 = new SubcuentaTextBox();
            this.txtSubctaImporte3 = new SubcuentaTextBox();
            this.rdNormal = new CheckBox();
            this.dataEntry_TipoAsiento1 = new ComboBox();
            this.rdAdjustment = new CheckBox();
            this.dataEntry_TipoAsiento = new ComboBox();
            this.txtFechaAsiento = new MaskedTextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label5 = new Label();
            this.label35 = new Label();
            this.label38 = new Label();
            this.label16 = new Label();
            this.label32 = new Label();
            this.label33 = new Label();
            this.labelAC1 = new Label();
            this.labelAC2 = new Label();
            this.labelAC3 = new Label();
            this.label1 = new Label();
            this.panel_ThirdParty = new Panel();
            this.label54 = new Label();
            this.label60 = new Label();
            this.panel_ThirdPartyAccount = new Panel();
            this.txtThirdPartyAccountTitle = new TextBox();
            this.txtThirdPartyAccount = new SubcuentaTextBox();
            this.label61 = new Label();
            this.label64 = new Label();
            this.txtThirdPartyWeb = new TextBox();
            this.label50 = new Label();
            this.txtThirdPartyMail = new TextBox();
            this.label51 = new Label();
            this.txtThirdPartyFax = new TextBox();
            this.label49 = new Label();
            this.txtThirdPartyPhone = new TextBox();
            this.label47 = new Label();
            this.txtThirdPartyCountry = new TextBox();
            this.label46 = new Label();
            this.txtThirdPartyZipCode = new TextBox();
            this.label45 = new Label();
            this.txtThirdPartyProvince = new TextBox();
            this.label44 = new Label();
            this.txtThirdPartyCity = new TextBox();
            this.label43 = new Label();
            this.txtThirdPartyAddress = new TextBox();
            this.label41 = new Label();
            this.txtThirdPartyVatId = new TextBox();
            this.txtThirdPartyName = new TextBox();
            this.label34 = new Label();
            this.tabControl_Reconocimiento = new C1DockingTab();
            this.tabPage_AC = new C1DockingTabPage();
            this.tabPage_ThirdParty = new C1DockingTabPage();
            this.tabPage_Holder = new C1DockingTabPage();
            this.label42 = new Label();
            this.label48 = new Label();
            this.txtHolderWeb = new TextBox();
            this.label29 = new Label();
            this.txtHolderMail = new TextBox();
            this.label52 = new Label();
            this.txtFolderFax = new TextBox();
            this.label53 = new Label();
            this.txtHolderPhone1 = new TextBox();
            this.label55 = new Label();
            this.txtHolderCountry = new TextBox();
            this.label56 = new Label();
            this.txtHolderZipCode = new TextBox();
            this.label57 = new Label();
            this.txtHolderProvince = new TextBox();
            this.label58 = new Label();
            this.txtHolderCity = new TextBox();
            this.label59 = new Label();
            this.txtHolderAdress = new TextBox();
            this.label63 = new Label();
            this.txtHolderVatId = new TextBox();
            this.txtHolderName = new TextBox();
            this.label69 = new Label();
            this.pictureBox_RecipientChooser = new PictureBox();
            this.pictureBox_VendorChooser = new PictureBox();
            this.pictureBox_Warning = new PictureBox();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panel_Factura.SuspendLayout();
            this.panel_AC.SuspendLayout();
            this.panel_ThirdParty.SuspendLayout();
            this.panel_ThirdPartyAccount.SuspendLayout();
            ((ISupportInitialize)(this.tabControl_Reconocimiento)).BeginInit();
            this.tabControl_Reconocimiento.SuspendLayout();
            this.tabPage_AC.SuspendLayout();
            this.tabPage_ThirdParty.SuspendLayout();
            this.tabPage_Holder.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox_RecipientChooser)).BeginInit();
            ((ISupportInitialize)(this.pictureBox_VendorChooser)).BeginInit();
            ((ISupportInitialize)(this.pictureBox_Warning)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Panel1.Controls.Add(this.tabControl_Reconocimiento);
            this.splitContainer.Panel1MinSize = 407;
            this.splitContainer.SplitterDistance = 430;
            // 
            // semanticDocumentViewer
            // 
            this.semanticDocumentViewer.ForeColor = Color.Black;
            this.semanticDocumentViewer.Size = new Size(664, 777);
            // 
            // campos de la factura
            // 
            this.txtTotalImp3.BackColor = Color.White;
            this.txtTotalImp3.Text = string.Empty;
            this.txtBase3.BackColor = Color.White;
            this.txtBase3.Text = string.Empty;
            this.txtPorImp3.BackColor = Color.White;
            this.txtPorImp3.Text = string.Empty;
            this.txtTotalImp2.BackColor = Color.White;
            this.txtTotalImp2.Text = string.Empty;
            this.txtBase2.BackColor = Color.White;
            this.txtBase2.Text = string.Empty;
            this.txtPorImp2.BackColor = Color.White;
            this.txtPorImp2.Text = string.Empty;
            this.txtTotalImp1.BackColor = Color.White;
            this.txtTotalImp1.Text = string.Empty;
            this.txtBase1.BackColor = Color.White;
            this.txtBase1.Text = string.Empty;
            this.txtPorImp1.BackColor = Color.White;
            this.txtPorImp1.Text = string.Empty;
            this.txtSerie.BackColor = Color.White;
            this.txtRazSocReceptor.BackColor = Color.White;
            this.txtRazSocReceptor.Size = new Size(254, 20);
            this.txtNifReceptor.BackColor = Color.White;
            this.txtRazSocEmisor.BackColor = Color.White;
            this.txtRazSocEmisor.Size = new Size(254, 20);
            this.txtNifEmisor.BackColor = Color.White;
            this.txtTotalRetencion1.BackColor = Color.White;
            this.txtTotalRetencion1.Text = string.Empty;
            this.txtPorRetencion1.BackColor = Color.White;
            this.txtPorRetencion1.Text = string.Empty;
            this.txtImporte_Factura.BackColor = Color.White;
            this.txtImporte_Factura.Location = new Point(312, 336);
            this.txtImporte_Factura.Size = new Size(92, 20);
            this.txtImporte_Factura.Text = string.Empty;
            this.txtNumFra.BackColor = Color.White;
            this.txtConcepto_Fac.BackColor = Color.White;
            this.txtFecha.BackColor = Color.White;
            this.rdRectificativa.Location = new Point(211, 40);
            this.rdEstandard.Location = new Point(275, 41);
            this.rdEstandard.TabStop = false;
            this.label25.Size = new Size(252, 21);
            this.txtPorRecEquiv1.BackColor = Color.White;
            this.txtPorRecEquiv1.Text = string.Empty;
            this.txtTotalRecEquiv1.BackColor = Color.White;
            this.txtTotalRecEquiv1.Text = string.Empty;
            this.txtPorRecEquiv3.BackColor = Color.White;
            this.txtPorRecEquiv3.Text = string.Empty;
            this.txtTotalRecEquiv3.BackColor = Color.White;
            this.txtTotalRecEquiv3.Text = string.Empty;
            this.txtPorRetencion3.BackColor = Color.White;
            this.txtPorRetencion3.Text = string.Empty;
            this.txtTotalRetencion3.BackColor = Color.White;
            this.txtTotalRetencion3.Text = string.Empty;
            this.txtPorRecEquiv2.BackColor = Color.White;
            this.txtPorRecEquiv2.Text = string.Empty;
            this.txtTotalRecEquiv2.BackColor = Color.White;
            this.txtTotalRecEquiv2.Text = string.Empty;
            this.txtPorRetencion2.BackColor = Color.White;
            this.txtPorRetencion2.Text = string.Empty;
            this.txtTotalRetencion2.BackColor = Color.White;
            this.txtTotalRetencion2.Text = string.Empty;
            // 
            // panel_Factura
            // 
            this.panel_Factura.Controls.Add(this.pictureBox_RecipientChooser);
            this.panel_Factura.Controls.Add(this.pictureBox_VendorChooser);
            this.panel_Factura.Controls.Add(this.pictureBox_Warning);
            this.panel_Factura.MinimumSize = new Size(407, 0);
            this.panel_Factura.Size = new Size(430, 373);
            this.panel_Factura.Controls.SetChildIndex(this.labelNumRef, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNumRef_Fac, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtBase4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorImp4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalImp4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label25, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtConcepto_Fac, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label22, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtSerie, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNumFra, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label19, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label7, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label20, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label21, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtRazSocEmisor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNifEmisor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtRazSocReceptor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtNifReceptor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label10, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label11, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label12, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtImporte_Factura, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtFecha, 0);
            this.panel_Factura.Controls.SetChildIndex(this.rdEstandard, 0);
            this.panel_Factura.Controls.SetChildIndex(this.rdRectificativa, 0);
            this.panel_Factura.Controls.SetChildIndex(this.rdTicket, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label18, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label17, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label24, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label23, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label26, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label27, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label28, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelEmisor, 0);
            this.panel_Factura.Controls.SetChildIndex(this.label30, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.labelOp4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv1, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv2, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRetencion4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRetencion4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv3, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtTotalRecEquiv4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.txtPorRecEquiv4, 0);
            this.panel_Factura.Controls.SetChildIndex(this.pictureBox_Warning, 0);
            this.panel_Factura.Controls.SetChildIndex(this.pictureBox_VendorChooser, 0);
            this.panel_Factura.Controls.SetChildIndex(this.pictureBox_RecipientChooser, 0);
            this.txtNumRef_Fac.BackColor = Color.White;
            this.txtPorRecEquiv4.Text = string.Empty;
            this.txtTotalRecEquiv4.Text = string.Empty;
            this.txtPorRetencion4.Text = string.Empty;
            this.txtTotalRetencion4.Text = string.Empty;
            this.txtTotalImp4.Text = string.Empty;
            this.txtPorImp4.Text = string.Empty;
            this.txtBase4.Text = string.Empty;
            // 
            // panel_AC
            // 
            this.panel_AC.AutoScroll = true;
            this.panel_AC.BackColor = Color.FromArgb(224, 224, 224);
            this.panel_AC.Controls.Add(this.dataEntry_TipoCuenta);
            this.panel_AC.Controls.Add(this.label37);
            this.panel_AC.Controls.Add(this.label36);
            this.panel_AC.Controls.Add(this.txtSubctaRetencion1);
            this.panel_AC.Controls.Add(this.txtSubctaRetencion2);
            this.panel_AC.Controls.Add(this.txtSubctaRetencion3);
            this.panel_AC.Controls.Add(this.txtSubctaRetencion4);
            this.panel_AC.Controls.Add(this.txtSubctaRec1);
            this.panel_AC.Controls.Add(this.txtSubctaRec2);
            this.panel_AC.Controls.Add(this.txtSubctaRec3);
            this.panel_AC.Controls.Add(this.txtSubctaRec4);
            this.panel_AC.Controls.Add(this.txtSubctaIva1);
            this.panel_AC.Controls.Add(this.txtSubctaIva2);
            this.panel_AC.Controls.Add(this.txtSubctaIva3);
            this.panel_AC.Controls.Add(this.txtSubctaIva4);
            this.panel_AC.Controls.Add(this.label13);
            this.panel_AC.Controls.Add(this.txtSubctaTercero);
            this.panel_AC.Controls.Add(this.txtSubctaImporte1);
            this.panel_AC.Controls.Add(this.txtSubctaImporte2);
            this.panel_AC.Controls.Add(this.txtSubctaImporte3);
            this.panel_AC.Controls.Add(this.txtSubctaImporte4);
            this.panel_AC.Controls.Add(this.rdNormal);
            this.panel_AC.Controls.Add(this.dataEntry_TipoAsiento1);
            this.panel_AC.Controls.Add(this.rdAdjustment);
            this.panel_AC.Controls.Add(this.dataEntry_TipoAsiento);
            this.panel_AC.Controls.Add(this.txtFechaAsiento);
            this.panel_AC.Controls.Add(this.label3);
            this.panel_AC.Controls.Add(this.label2);
            this.panel_AC.Controls.Add(this.label5);
            this.panel_AC.Controls.Add(this.label35);
            this.panel_AC.Controls.Add(this.label38);
            this.panel_AC.Controls.Add(this.label16);
            this.panel_AC.Controls.Add(this.label32);
            this.panel_AC.Controls.Add(this.label33);
            this.panel_AC.Controls.Add(this.labelAC1);
            this.panel_AC.Controls.Add(this.labelAC2);
            this.panel_AC.Controls.Add(this.labelAC3);
            this.panel_AC.Controls.Add(this.labelAC4);
            this.panel_AC.Dock = DockStyle.Fill;
            this.panel_AC.Location = new Point(0, 0);
            this.panel_AC.Name = "panel_AC";
            this.panel_AC.Size = new Size(428, 390);
            this.panel_AC.TabIndex = 180;
            // 
            // txtSubctaRetencion4
            // 
            this.txtSubctaRetencion4.AcceptsReturn = true;
            this.txtSubctaRetencion4.AcceptsTab = true;
            this.txtSubctaRetencion4.AllowCharacters = true;
            this.txtSubctaRetencion4.BackColor = Color.LemonChiffon;
            this.txtSubctaRetencion4.Location = new Point(314, 127);
            this.txtSubctaRetencion4.MaxLength = 7;
            this.txtSubctaRetencion4.Name = "txtSubctaRetencion4";
            this.txtSubctaRetencion4.NivelDesglose = 7;
            this.txtSubctaRetencion4.Size = new Size(91, 20);
            this.txtSubctaRetencion4.TabIndex = 47;
            this.txtSubctaRetencion4.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaRec4
            // 
            this.txtSubctaRec4.AcceptsReturn = true;
            this.txtSubctaRec4.AcceptsTab = true;
            this.txtSubctaRec4.AllowCharacters = true;
            this.txtSubctaRec4.BackColor = Color.LemonChiffon;
            this.txtSubctaRec4.Location = new Point(223, 127);
            this.txtSubctaRec4.MaxLength = 7;
            this.txtSubctaRec4.Name = "txtSubctaRec4";
            this.txtSubctaRec4.NivelDesglose = 7;
            this.txtSubctaRec4.Size = new Size(92, 20);
            this.txtSubctaRec4.TabIndex = 46;
            this.txtSubctaRec4.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaIva4
            // 
            this.txtSubctaIva4.AcceptsReturn = true;
            this.txtSubctaIva4.AcceptsTab = true;
            this.txtSubctaIva4.AllowCharacters = true;
            this.txtSubctaIva4.BackColor = Color.LemonChiffon;
            this.txtSubctaIva4.Location = new Point(132, 127);
            this.txtSubctaIva4.MaxLength = 7;
            this.txtSubctaIva4.Name = "txtSubctaIva4";
            this.txtSubctaIva4.NivelDesglose = 7;
            this.txtSubctaIva4.Size = new Size(92, 20);
            this.txtSubctaIva4.TabIndex = 45;
            this.txtSubctaIva4.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaImporte4
            // 
            this.txtSubctaImporte4.AcceptsReturn = true;
            this.txtSubctaImporte4.AcceptsTab = true;
            this.txtSubctaImporte4.AllowCharacters = true;
            this.txtSubctaImporte4.BackColor = Color.LemonChiffon;
            this.txtSubctaImporte4.Location = new Point(41, 127);
            this.txtSubctaImporte4.MaxLength = 7;
            this.txtSubctaImporte4.Name = "txtSubctaImporte4";
            this.txtSubctaImporte4.NivelDesglose = 7;
            this.txtSubctaImporte4.Size = new Size(92, 20);
            this.txtSubctaImporte4.TabIndex = 44;
            this.txtSubctaImporte4.TextAlign = HorizontalAlignment.Right;
            // 
            // labelAC4
            // 
            this.labelAC4.BackColor = Color.FromArgb(191, 219, 255);
            this.labelAC4.Location = new Point(8, 128);
            this.labelAC4.Name = "labelAC4";
            this.labelAC4.Size = new Size(33, 19);
            this.labelAC4.TabIndex = 222;
            this.labelAC4.Text = "4";
            this.labelAC4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // dataEntry_TipoCuenta
            // 
            this.dataEntry_TipoCuenta.Enabled = false;
            this.dataEntry_TipoCuenta.FormattingEnabled = true;
            this.dataEntry_TipoCuenta.Location = new Point(65, 16);
            this.dataEntry_TipoCuenta.Name = "dataEntry_TipoCuenta";
            this.dataEntry_TipoCuenta.Size = new Size(110, 21);
            this.dataEntry_TipoCuenta.TabIndex = 217;
            this.dataEntry_TipoCuenta.Text = "Modelo";
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new Point(6, 218);
            this.label37.Name = "label37";
            this.label37.Size = new Size(50, 13);
            this.label37.TabIndex = 216;
            this.label37.Text = "Opciones:";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label36.Location = new Point(6, 19);
            this.label36.Name = "label36";
            this.label36.Size = new Size(49, 13);
            this.label36.TabIndex = 215;
            this.label36.Text = "Modelo:";
            this.label36.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtSubctaImporte1
            // 
            this.txtSubctaImporte1.AllowCharacters = true;
            this.txtSubctaImporte1.BackColor = Color.LemonChiffon;
            this.txtSubctaImporte1.Location = new Point(41, 67);
            this.txtSubctaImporte1.MaxLength = 7;
            this.txtSubctaImporte1.Name = "txtSubctaImporte1";
            this.txtSubctaImporte1.NivelDesglose = 7;
            this.txtSubctaImporte1.Size = new Size(92, 20);
            this.txtSubctaImporte1.TabIndex = 32;
            this.txtSubctaImporte1.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaRetencion1
            // 
            this.txtSubctaRetencion1.AcceptsReturn = true;
            this.txtSubctaRetencion1.AcceptsTab = true;
            this.txtSubctaRetencion1.AllowCharacters = true;
            this.txtSubctaRetencion1.BackColor = Color.LemonChiffon;
            this.txtSubctaRetencion1.Location = new Point(314, 67);
            this.txtSubctaRetencion1.MaxLength = 7;
            this.txtSubctaRetencion1.Name = "txtSubctaRetencion1";
            this.txtSubctaRetencion1.NivelDesglose = 7;
            this.txtSubctaRetencion1.Size = new Size(91, 20);
            this.txtSubctaRetencion1.TabIndex = 35;
            this.txtSubctaRetencion1.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaRetencion2
            // 
            this.txtSubctaRetencion2.AcceptsReturn = true;
            this.txtSubctaRetencion2.AcceptsTab = true;
            this.txtSubctaRetencion2.AllowCharacters = true;
            this.txtSubctaRetencion2.BackColor = Color.LemonChiffon;
            this.txtSubctaRetencion2.Location = new Point(314, 87);
            this.txtSubctaRetencion2.MaxLength = 7;
            this.txtSubctaRetencion2.Name = "txtSubctaRetencion2";
            this.txtSubctaRetencion2.NivelDesglose = 7;
            this.txtSubctaRetencion2.Size = new Size(91, 20);
            this.txtSubctaRetencion2.TabIndex = 39;
            this.txtSubctaRetencion2.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaRetencion3
            // 
            this.txtSubctaRetencion3.AcceptsReturn = true;
            this.txtSubctaRetencion3.AcceptsTab = true;
            this.txtSubctaRetencion3.AllowCharacters = true;
            this.txtSubctaRetencion3.BackColor = Color.LemonChiffon;
            this.txtSubctaRetencion3.Location = new Point(314, 107);
            this.txtSubctaRetencion3.MaxLength = 7;
            this.txtSubctaRetencion3.Name = "txtSubctaRetencion3";
            this.txtSubctaRetencion3.NivelDesglose = 7;
            this.txtSubctaRetencion3.Size = new Size(91, 20);
            this.txtSubctaRetencion3.TabIndex = 43;
            this.txtSubctaRetencion3.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaRec1
            // 
            this.txtSubctaRec1.AcceptsReturn = true;
            this.txtSubctaRec1.AcceptsTab = true;
            this.txtSubctaRec1.AllowCharacters = true;
            this.txtSubctaRec1.BackColor = Color.LemonChiffon;
            this.txtSubctaRec1.Location = new Point(223, 67);
            this.txtSubctaRec1.MaxLength = 7;
            this.txtSubctaRec1.Name = "txtSubctaRec1";
            this.txtSubctaRec1.NivelDesglose = 7;
            this.txtSubctaRec1.Size = new Size(92, 20);
            this.txtSubctaRec1.TabIndex = 34;
            this.txtSubctaRec1.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaRec2
            // 
            this.txtSubctaRec2.AcceptsReturn = true;
            this.txtSubctaRec2.AcceptsTab = true;
            this.txtSubctaRec2.AllowCharacters = true;
            this.txtSubctaRec2.BackColor = Color.LemonChiffon;
            this.txtSubctaRec2.Location = new Point(223, 87);
            this.txtSubctaRec2.MaxLength = 7;
            this.txtSubctaRec2.Name = "txtSubctaRec2";
            this.txtSubctaRec2.NivelDesglose = 7;
            this.txtSubctaRec2.Size = new Size(92, 20);
            this.txtSubctaRec2.TabIndex = 38;
            this.txtSubctaRec2.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaRec3
            // 
            this.txtSubctaRec3.AcceptsReturn = true;
            this.txtSubctaRec3.AcceptsTab = true;
            this.txtSubctaRec3.AllowCharacters = true;
            this.txtSubctaRec3.BackColor = Color.LemonChiffon;
            this.txtSubctaRec3.Location = new Point(223, 107);
            this.txtSubctaRec3.MaxLength = 7;
            this.txtSubctaRec3.Name = "txtSubctaRec3";
            this.txtSubctaRec3.NivelDesglose = 7;
            this.txtSubctaRec3.Size = new Size(92, 20);
            this.txtSubctaRec3.TabIndex = 42;
            this.txtSubctaRec3.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaIva1
            // 
            this.txtSubctaIva1.AcceptsReturn = true;
            this.txtSubctaIva1.AcceptsTab = true;
            this.txtSubctaIva1.AllowCharacters = true;
            this.txtSubctaIva1.BackColor = Color.LemonChiffon;
            this.txtSubctaIva1.Location = new Point(132, 67);
            this.txtSubctaIva1.MaxLength = 7;
            this.txtSubctaIva1.Name = "txtSubctaIva1";
            this.txtSubctaIva1.NivelDesglose = 7;
            this.txtSubctaIva1.Size = new Size(92, 20);
            this.txtSubctaIva1.TabIndex = 33;
            this.txtSubctaIva1.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaIva2
            // 
            this.txtSubctaIva2.AcceptsReturn = true;
            this.txtSubctaIva2.AcceptsTab = true;
            this.txtSubctaIva2.AllowCharacters = true;
            this.txtSubctaIva2.BackColor = Color.LemonChiffon;
            this.txtSubctaIva2.Location = new Point(132, 87);
            this.txtSubctaIva2.MaxLength = 7;
            this.txtSubctaIva2.Name = "txtSubctaIva2";
            this.txtSubctaIva2.NivelDesglose = 7;
            this.txtSubctaIva2.Size = new Size(92, 20);
            this.txtSubctaIva2.TabIndex = 37;
            this.txtSubctaIva2.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaIva3
            // 
            this.txtSubctaIva3.AcceptsReturn = true;
            this.txtSubctaIva3.AcceptsTab = true;
            this.txtSubctaIva3.AllowCharacters = true;
            this.txtSubctaIva3.BackColor = Color.LemonChiffon;
            this.txtSubctaIva3.Location = new Point(132, 107);
            this.txtSubctaIva3.MaxLength = 7;
            this.txtSubctaIva3.Name = "txtSubctaIva3";
            this.txtSubctaIva3.NivelDesglose = 7;
            this.txtSubctaIva3.Size = new Size(92, 20);
            this.txtSubctaIva3.TabIndex = 41;
            this.txtSubctaIva3.TextAlign = HorizontalAlignment.Right;
            // 
            // label13
            // 
            this.label13.BackColor = Color.SkyBlue;
            this.label13.Location = new Point(8, 46);
            this.label13.Name = "label13";
            this.label13.Size = new Size(33, 21);
            this.label13.TabIndex = 199;
            this.label13.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtSubctaTercero
            // 
            this.txtSubctaTercero.AcceptsReturn = true;
            this.txtSubctaTercero.AcceptsTab = true;
            this.txtSubctaTercero.AllowCharacters = true;
            this.txtSubctaTercero.BackColor = Color.LemonChiffon;
            this.txtSubctaTercero.Location = new Point(314, 16);
            this.txtSubctaTercero.MaxLength = 7;
            this.txtSubctaTercero.Name = "txtSubctaTercero";
            this.txtSubctaTercero.NivelDesglose = 7;
            this.txtSubctaTercero.Size = new Size(91, 20);
            this.txtSubctaTercero.TabIndex = 31;
            this.txtSubctaTercero.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaImporte2
            // 
            this.txtSubctaImporte2.AcceptsReturn = true;
            this.txtSubctaImporte2.AcceptsTab = true;
            this.txtSubctaImporte2.AllowCharacters = true;
            this.txtSubctaImporte2.BackColor = Color.LemonChiffon;
            this.txtSubctaImporte2.Location = new Point(41, 87);
            this.txtSubctaImporte2.MaxLength = 7;
            this.txtSubctaImporte2.Name = "txtSubctaImporte2";
            this.txtSubctaImporte2.NivelDesglose = 7;
            this.txtSubctaImporte2.Size = new Size(92, 20);
            this.txtSubctaImporte2.TabIndex = 36;
            this.txtSubctaImporte2.TextAlign = HorizontalAlignment.Right;
            // 
            // txtSubctaImporte3
            // 
            this.txtSubctaImporte3.AcceptsReturn = true;
            this.txtSubctaImporte3.AcceptsTab = true;
            this.txtSubctaImporte3.AllowCharacters = true;
            this.txtSubctaImporte3.BackColor = Color.LemonChiffon;
            this.txtSubctaImporte3.Location = new Point(41, 107);
            this.txtSubctaImporte3.MaxLength = 7;
            this.txtSubctaImporte3.Name = "txtSubctaImporte3";
            this.txtSubctaImporte3.NivelDesglose = 7;
            this.txtSubctaImporte3.Size = new Size(92, 20);
            this.txtSubctaImporte3.TabIndex = 40;
            this.txtSubctaImporte3.TextAlign = HorizontalAlignment.Right;
            // 
            // rdNormal
            // 
            this.rdNormal.AutoSize = true;
            this.rdNormal.Checked = true;
            this.rdNormal.CheckState = CheckState.Checked;
            this.rdNormal.Location = new Point(144, 218);
            this.rdNormal.Name = "rdNormal";
            this.rdNormal.Size = new Size(44, 17);
            this.rdNormal.TabIndex = 52;
            this.rdNormal.TabStop = false;
            this.rdNormal.Text = "IVA";
            this.rdNormal.UseVisualStyleBackColor = true;
            // 
            // dataEntry_TipoAsiento1
            // 
            this.dataEntry_TipoAsiento1.DropDownWidth = 470;
            this.dataEntry_TipoAsiento1.FormattingEnabled = true;
            this.dataEntry_TipoAsiento1.Items.AddRange(new object[] {
            "Tipo de operación 01",
            "Tipo de operación 02",
            "Tipo de operación 03",
            "Tipo de operación 04",
            "Tipo de operación 05",
            "Tipo de operación 06",
            "Tipo de operación 07",
            "Tipo de operación 08",
            "Tipo de operación 09",
            "Tipo de operación 10",
            "Tipo de operación 11",
            "Tipo de operación 12",
            "Tipo de operación 13",
            "Tipo de operación 14",
            "Tipo de operación 15",
            "Tipo de operación 16",
            "Tipo de operación 17",
            "Tipo de operación 18"});
            this.dataEntry_TipoAsiento1.Location = new Point(229, 185);
            this.dataEntry_TipoAsiento1.Name = "dataEntry_TipoAsiento1";
            this.dataEntry_TipoAsiento1.Size = new Size(176, 21);
            this.dataEntry_TipoAsiento1.TabIndex = 50;
            // 
            // rdAdjustment
            // 
            this.rdAdjustment.AutoSize = true;
            this.rdAdjustment.Checked = true;
            this.rdAdjustment.CheckState = CheckState.Checked;
            this.rdAdjustment.Location = new Point(64, 218);
            this.rdAdjustment.Name = "rdAdjustment";
            this.rdAdjustment.Size = new Size(67, 17);
            this.rdAdjustment.TabIndex = 51;
            this.rdAdjustment.TabStop = false;
            this.rdAdjustment.Text = "Asiento";
            this.rdAdjustment.UseVisualStyleBackColor = true;
            // 
            // dataEntry_TipoAsiento
            // 
            this.dataEntry_TipoAsiento.DropDownWidth = 200;
            this.dataEntry_TipoAsiento.FormattingEnabled = true;
            this.dataEntry_TipoAsiento.Items.AddRange(new object[] {
            "Tipo de asiento 1",
            "Tipo de asiento 2"});
            this.dataEntry_TipoAsiento.Location = new Point(64, 185);
            this.dataEntry_TipoAsiento.Name = "dataEntry_TipoAsiento";
            this.dataEntry_TipoAsiento.Size = new Size(133, 21);
            this.dataEntry_TipoAsiento.TabIndex = 49;
            // 
            // txtFechaAsiento
            // 
            this.txtFechaAsiento.HidePromptOnLeave = true;
            this.txtFechaAsiento.InsertKeyMode = InsertKeyMode.Insert;
            this.txtFechaAsiento.Location = new Point(65, 155);
            this.txtFechaAsiento.Mask = "00/00/0000";
            this.txtFechaAsiento.Name = "txtFechaAsiento";
            this.txtFechaAsiento.PromptChar = ' ';
            this.txtFechaAsiento.Size = new Size(63, 20);
            this.txtFechaAsiento.TabIndex = 48;
            this.txtFechaAsiento.TextAlign = HorizontalAlignment.Center;
            this.txtFechaAsiento.ValidatingType = typeof(DateTime);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 158);
            this.label3.Name = "label3";
            this.label3.Size = new Size(57, 13);
            this.label3.TabIndex = 107;
            this.label3.Text = "Fecha:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 188);
            this.label2.Name = "label2";
            this.label2.Size = new Size(51, 13);
            this.label2.TabIndex = 109;
            this.label2.Text = "Tipo:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(201, 188);
            this.label5.Name = "label5";
            this.label5.Size = new Size(24, 13);
            this.label5.TabIndex = 112;
            this.label5.Text = "Op.";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new Point(183, 19);
            this.label35.Name = "label35";
            this.label35.Size = new Size(128, 13);
            this.label35.TabIndex = 179;
            this.label35.Text = "Subcuenta de tercero:";
            this.label35.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label38
            // 
            this.label38.BackColor = Color.FromArgb(191, 219, 255);
            this.label38.Location = new Point(42, 46);
            this.label38.Name = "label38";
            this.label38.Size = new Size(90, 21);
            this.label38.TabIndex = 192;
            this.label38.Text = "Base";
            this.label38.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label16
            // 
            this.label16.BackColor = Color.FromArgb(191, 219, 255);
            this.label16.Location = new Point(133, 46);
            this.label16.Name = "label16";
            this.label16.Size = new Size(90, 21);
            this.label16.TabIndex = 206;
            this.label16.Text = "IVA";
            this.label16.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label32
            // 
            this.label32.BackColor = Color.FromArgb(191, 219, 255);
            this.label32.Location = new Point(224, 46);
            this.label32.Name = "label32";
            this.label32.Size = new Size(89, 21);
            this.label32.TabIndex = 210;
            this.label32.Text = "Recargo";
            this.label32.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label33
            // 
            this.label33.BackColor = Color.FromArgb(191, 219, 255);
            this.label33.Location = new Point(314, 46);
            this.label33.Name = "label33";
            this.label33.Size = new Size(92, 21);
            this.label33.TabIndex = 214;
            this.label33.Text = "Retención";
            this.label33.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labelAC1
            // 
            this.labelAC1.BackColor = Color.FromArgb(191, 219, 255);
            this.labelAC1.Location = new Point(8, 68);
            this.labelAC1.Name = "labelAC1";
            this.labelAC1.Size = new Size(33, 19);
            this.labelAC1.TabIndex = 201;
            this.labelAC1.Text = "1";
            this.labelAC1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelAC2
            // 
            this.labelAC2.BackColor = Color.FromArgb(191, 219, 255);
            this.labelAC2.Location = new Point(8, 88);
            this.labelAC2.Name = "labelAC2";
            this.labelAC2.Size = new Size(33, 19);
            this.labelAC2.TabIndex = 200;
            this.labelAC2.Text = "2";
            this.labelAC2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelAC3
            // 
            this.labelAC3.BackColor = Color.FromArgb(191, 219, 255);
            this.labelAC3.Location = new Point(8, 108);
            this.labelAC3.Name = "labelAC3";
            this.labelAC3.Size = new Size(33, 19);
            this.labelAC3.TabIndex = 202;
            this.labelAC3.Text = "3";
            this.labelAC3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = SystemColors.ControlText;
            this.label1.Location = new Point(4, 3);
            this.label1.Name = "label1";
            this.label1.Size = new Size(167, 28);
            this.label1.TabIndex = 106;
            this.label1.Text = "Contabilidad";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel_ThirdParty
            // 
            this.panel_ThirdParty.Controls.Add(this.label54);
            this.panel_ThirdParty.Controls.Add(this.label60);
            this.panel_ThirdParty.Controls.Add(this.panel_ThirdPartyAccount);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyWeb);
            this.panel_ThirdParty.Controls.Add(this.label50);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyMail);
            this.panel_ThirdParty.Controls.Add(this.label51);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyFax);
            this.panel_ThirdParty.Controls.Add(this.label49);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyPhone);
            this.panel_ThirdParty.Controls.Add(this.label47);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyCountry);
            this.panel_ThirdParty.Controls.Add(this.label46);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyZipCode);
            this.panel_ThirdParty.Controls.Add(this.label45);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyProvince);
            this.panel_ThirdParty.Controls.Add(this.label44);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyCity);
            this.panel_ThirdParty.Controls.Add(this.label43);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyAddress);
            this.panel_ThirdParty.Controls.Add(this.label41);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyVatId);
            this.panel_ThirdParty.Controls.Add(this.txtThirdPartyName);
            this.panel_ThirdParty.Controls.Add(this.label34);
            this.panel_ThirdParty.Dock = DockStyle.Fill;
            this.panel_ThirdParty.Location = new Point(0, 0);
            this.panel_ThirdParty.Name = "panel_ThirdParty";
            this.panel_ThirdParty.Size = new Size(428, 390);
            this.panel_ThirdParty.TabIndex = 181;
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label54.ForeColor = Color.MidnightBlue;
            this.label54.Location = new Point(4, 40);
            this.label54.Name = "label54";
            this.label54.Size = new Size(53, 15);
            this.label54.TabIndex = 249;
            this.label54.Text = "Nombre";
            // 
            // label60
            // 
            this.label60.AutoSize = true;
            this.label60.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label60.ForeColor = Color.MidnightBlue;
            this.label60.Location = new Point(284, 40);
            this.label60.Name = "label60";
            this.label60.Size = new Size(25, 15);
            this.label60.TabIndex = 248;
            this.label60.Text = "NIF";
            // 
            // panel_ThirdPartyAccount
            // 
            this.panel_ThirdPartyAccount.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel_ThirdPartyAccount.BackColor = Color.FromArgb(224, 224, 224);
            this.panel_ThirdPartyAccount.Controls.Add(this.txtThirdPartyAccountTitle);
            this.panel_ThirdPartyAccount.Controls.Add(this.txtThirdPartyAccount);
            this.panel_ThirdPartyAccount.Controls.Add(this.label61);
            this.panel_ThirdPartyAccount.Controls.Add(this.label64);
            this.panel_ThirdPartyAccount.Location = new Point(2, 236);
            this.panel_ThirdPartyAccount.Name = "panel_ThirdPartyAccount";
            this.panel_ThirdPartyAccount.Size = new Size(424, 77);
            this.panel_ThirdPartyAccount.TabIndex = 182;
            // 
            // txtThirdPartyAccountTitle
            // 
            this.txtThirdPartyAccountTitle.BackColor = Color.LemonChiffon;
            this.txtThirdPartyAccountTitle.Location = new Point(157, 35);
            this.txtThirdPartyAccountTitle.Name = c_ThirdPartyAccountTitleName;
            this.txtThirdPartyAccountTitle.ReadOnly = true;
            this.txtThirdPartyAccountTitle.Size = new Size(247, 20);
            this.txtThirdPartyAccountTitle.TabIndex = 12;
            // 
            // txtThirdPartyAccount
            // 
            this.txtThirdPartyAccount.AcceptsReturn = true;
            this.txtThirdPartyAccount.AcceptsTab = true;
            this.txtThirdPartyAccount.AllowCharacters = false;
            this.txtThirdPartyAccount.BackColor = Color.LemonChiffon;
            this.txtThirdPartyAccount.Location = new Point(62, 34);
            this.txtThirdPartyAccount.MaxLength = 0;
            this.txtThirdPartyAccount.Name = c_ThirdPartyAccountName;
            this.txtThirdPartyAccount.NivelDesglose = 0;
            this.txtThirdPartyAccount.ReadOnly = true;
            this.txtThirdPartyAccount.Size = new Size(92, 20);
            this.txtThirdPartyAccount.TabIndex = 11;
            // 
            // label61
            // 
            this.label61.AutoSize = true;
            this.label61.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label61.ForeColor = Color.MidnightBlue;
            this.label61.Location = new Point(5, 36);
            this.label61.Name = "label61";
            this.label61.Size = new Size(46, 15);
            this.label61.TabIndex = 215;
            this.label61.Text = "Cuenta";
            // 
            // label64
            // 
            this.label64.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label64.ForeColor = SystemColors.ControlText;
            this.label64.Location = new Point(4, 3);
            this.label64.Name = "label64";
            this.label64.Size = new Size(167, 28);
            this.label64.TabIndex = 106;
            this.label64.Text = "Subcuenta";
            this.label64.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtThirdPartyWeb
            // 
            this.txtThirdPartyWeb.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyWeb.Location = new Point(60, 199);
            this.txtThirdPartyWeb.MaxLength = 50;
            this.txtThirdPartyWeb.Name = "txtThirdPartyWeb";
            this.txtThirdPartyWeb.Size = new Size(344, 20);
            this.txtThirdPartyWeb.TabIndex = 10;
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label50.ForeColor = Color.MidnightBlue;
            this.label50.Location = new Point(6, 202);
            this.label50.Name = "label50";
            this.label50.Size = new Size(37, 15);
            this.label50.TabIndex = 197;
            this.label50.Text = "Web";
            // 
            // txtThirdPartyMail
            // 
            this.txtThirdPartyMail.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyMail.Location = new Point(60, 172);
            this.txtThirdPartyMail.MaxLength = 50;
            this.txtThirdPartyMail.Name = "txtThirdPartyMail";
            this.txtThirdPartyMail.Size = new Size(344, 20);
            this.txtThirdPartyMail.TabIndex = 9;
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label51.ForeColor = Color.MidnightBlue;
            this.label51.Location = new Point(6, 175);
            this.label51.Name = "label51";
            this.label51.Size = new Size(41, 15);
            this.label51.TabIndex = 195;
            this.label51.Text = "Email";
            // 
            // txtThirdPartyFax
            // 
            this.txtThirdPartyFax.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyFax.Location = new Point(248, 145);
            this.txtThirdPartyFax.MaxLength = 50;
            this.txtThirdPartyFax.Name = "txtThirdPartyFax";
            this.txtThirdPartyFax.Size = new Size(156, 20);
            this.txtThirdPartyFax.TabIndex = 8;
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label49.ForeColor = Color.MidnightBlue;
            this.label49.Location = new Point(215, 148);
            this.label49.Name = "label49";
            this.label49.Size = new Size(25, 15);
            this.label49.TabIndex = 193;
            this.label49.Text = "Fax";
            // 
            // txtThirdPartyPhone
            // 
            this.txtThirdPartyPhone.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyPhone.Location = new Point(60, 145);
            this.txtThirdPartyPhone.MaxLength = 50;
            this.txtThirdPartyPhone.Name = "txtThirdPartyPhone";
            this.txtThirdPartyPhone.Size = new Size(138, 20);
            this.txtThirdPartyPhone.TabIndex = 7;
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label47.ForeColor = Color.MidnightBlue;
            this.label47.Location = new Point(6, 148);
            this.label47.Name = "label47";
            this.label47.Size = new Size(55, 15);
            this.label47.TabIndex = 189;
            this.label47.Text = "Teléfono";
            // 
            // txtThirdPartyCountry
            // 
            this.txtThirdPartyCountry.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyCountry.Location = new Point(294, 118);
            this.txtThirdPartyCountry.MaxLength = 50;
            this.txtThirdPartyCountry.Name = "txtThirdPartyCountry";
            this.txtThirdPartyCountry.Size = new Size(110, 20);
            this.txtThirdPartyCountry.TabIndex = 6;
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label46.ForeColor = Color.MidnightBlue;
            this.label46.Location = new Point(260, 121);
            this.label46.Name = "label46";
            this.label46.Size = new Size(28, 15);
            this.label46.TabIndex = 187;
            this.label46.Text = "País";
            // 
            // txtThirdPartyZipCode
            // 
            this.txtThirdPartyZipCode.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyZipCode.Location = new Point(342, 91);
            this.txtThirdPartyZipCode.MaxLength = 50;
            this.txtThirdPartyZipCode.Name = "txtThirdPartyZipCode";
            this.txtThirdPartyZipCode.Size = new Size(62, 20);
            this.txtThirdPartyZipCode.TabIndex = 4;
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label45.ForeColor = Color.MidnightBlue;
            this.label45.Location = new Point(318, 94);
            this.label45.Name = "label45";
            this.label45.Size = new Size(21, 15);
            this.label45.TabIndex = 185;
            this.label45.Text = "CP";
            // 
            // txtThirdPartyProvince
            // 
            this.txtThirdPartyProvince.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyProvince.Location = new Point(60, 118);
            this.txtThirdPartyProvince.MaxLength = 50;
            this.txtThirdPartyProvince.Name = "txtThirdPartyProvince";
            this.txtThirdPartyProvince.Size = new Size(192, 20);
            this.txtThirdPartyProvince.TabIndex = 5;
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label44.ForeColor = Color.MidnightBlue;
            this.label44.Location = new Point(6, 121);
            this.label44.Name = "label44";
            this.label44.Size = new Size(34, 15);
            this.label44.TabIndex = 183;
            this.label44.Text = "Prov.";
            // 
            // txtThirdPartyCity
            // 
            this.txtThirdPartyCity.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyCity.Location = new Point(60, 91);
            this.txtThirdPartyCity.MaxLength = 50;
            this.txtThirdPartyCity.Name = "txtThirdPartyCity";
            this.txtThirdPartyCity.Size = new Size(250, 20);
            this.txtThirdPartyCity.TabIndex = 3;
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label43.ForeColor = Color.MidnightBlue;
            this.label43.Location = new Point(7, 94);
            this.label43.Name = "label43";
            this.label43.Size = new Size(34, 15);
            this.label43.TabIndex = 181;
            this.label43.Text = "Pob.";
            // 
            // txtThirdPartyAddress
            // 
            this.txtThirdPartyAddress.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyAddress.Location = new Point(60, 64);
            this.txtThirdPartyAddress.MaxLength = 50;
            this.txtThirdPartyAddress.Name = "txtThirdPartyAddress";
            this.txtThirdPartyAddress.Size = new Size(344, 20);
            this.txtThirdPartyAddress.TabIndex = 2;
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label41.ForeColor = Color.MidnightBlue;
            this.label41.Location = new Point(4, 67);
            this.label41.Name = "label41";
            this.label41.Size = new Size(57, 15);
            this.label41.TabIndex = 177;
            this.label41.Text = "Dirección";
            // 
            // txtThirdPartyVatId
            // 
            this.txtThirdPartyVatId.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyVatId.Location = new Point(313, 38);
            this.txtThirdPartyVatId.MaxLength = 50;
            this.txtThirdPartyVatId.Name = "txtThirdPartyVatId";
            this.txtThirdPartyVatId.ReadOnly = true;
            this.txtThirdPartyVatId.Size = new Size(91, 20);
            this.txtThirdPartyVatId.TabIndex = 0;
            // 
            // txtThirdPartyName
            // 
            this.txtThirdPartyName.ForeColor = SystemColors.ControlText;
            this.txtThirdPartyName.Location = new Point(60, 37);
            this.txtThirdPartyName.MaxLength = 50;
            this.txtThirdPartyName.Name = "txtThirdPartyName";
            this.txtThirdPartyName.ReadOnly = true;
            this.txtThirdPartyName.Size = new Size(220, 20);
            this.txtThirdPartyName.TabIndex = 1;
            // 
            // label34
            // 
            this.label34.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label34.ForeColor = SystemColors.ControlText;
            this.label34.Location = new Point(4, 3);
            this.label34.Name = "label34";
            this.label34.Size = new Size(167, 28);
            this.label34.TabIndex = 107;
            this.label34.Text = "Tercero";
            this.label34.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tabControl_Reconocimiento
            // 
            this.tabControl_Reconocimiento.Alignment = TabAlignment.Bottom;
            this.tabControl_Reconocimiento.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl_Reconocimiento.Controls.Add(this.tabPage_AC);
            this.tabControl_Reconocimiento.Controls.Add(this.tabPage_ThirdParty);
            this.tabControl_Reconocimiento.Controls.Add(this.tabPage_Holder);
            this.tabControl_Reconocimiento.Location = new Point(0, 362);
            this.tabControl_Reconocimiento.Name = "tabControl_Reconocimiento";
            this.tabControl_Reconocimiento.Size = new Size(430, 415);
            this.tabControl_Reconocimiento.TabIndex = 182;
            this.tabControl_Reconocimiento.TabsSpacing = 5;
            this.tabControl_Reconocimiento.TabStyle = TabStyleEnum.Office2007;
            this.tabControl_Reconocimiento.VisualStyle = VisualStyle.Office2007Blue;
            this.tabControl_Reconocimiento.VisualStyleBase = VisualStyle.Office2007Blue;
            // 
            // tabPage_AC
            // 
            this.tabPage_AC.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabPage_AC.Controls.Add(this.panel_AC);
            this.tabPage_AC.Location = new Point(1, 1);
            this.tabPage_AC.Name = "tabPage_AC";
            this.tabPage_AC.Size = new Size(428, 390);
            this.tabPage_AC.TabIndex = 48;
            this.tabPage_AC.TabStop = false;
            this.tabPage_AC.Text = "Contabilidad";
            // 
            // tabPage_ThirdParty
            // 
            this.tabPage_ThirdParty.Controls.Add(this.panel_ThirdParty);
            this.tabPage_ThirdParty.Location = new Point(1, 1);
            this.tabPage_ThirdParty.Name = "tabPage_ThirdParty";
            this.tabPage_ThirdParty.Size = new Size(428, 390);
            this.tabPage_ThirdParty.TabIndex = 151;
            this.tabPage_ThirdParty.TabStop = false;
            this.tabPage_ThirdParty.Text = "Tercero";
            // 
            // tabPage_Holder
            // 
            this.tabPage_Holder.BackColor = Color.FromArgb(164, 195, 235);
            this.tabPage_Holder.Controls.Add(this.label42);
            this.tabPage_Holder.Controls.Add(this.label48);
            this.tabPage_Holder.Controls.Add(this.txtHolderWeb);
            this.tabPage_Holder.Controls.Add(this.label29);
            this.tabPage_Holder.Controls.Add(this.txtHolderMail);
            this.tabPage_Holder.Controls.Add(this.label52);
            this.tabPage_Holder.Controls.Add(this.txtFolderFax);
            this.tabPage_Holder.Controls.Add(this.label53);
            this.tabPage_Holder.Controls.Add(this.txtHolderPhone1);
            this.tabPage_Holder.Controls.Add(this.label55);
            this.tabPage_Holder.Controls.Add(this.txtHolderCountry);
            this.tabPage_Holder.Controls.Add(this.label56);
            this.tabPage_Holder.Controls.Add(this.txtHolderZipCode);
            this.tabPage_Holder.Controls.Add(this.label57);
            this.tabPage_Holder.Controls.Add(this.txtHolderProvince);
            this.tabPage_Holder.Controls.Add(this.label58);
            this.tabPage_Holder.Controls.Add(this.txtHolderCity);
            this.tabPage_Holder.Controls.Add(this.label59);
            this.tabPage_Holder.Controls.Add(this.txtHolderAdress);
            this.tabPage_Holder.Controls.Add(this.label63);
            this.tabPage_Holder.Controls.Add(this.txtHolderVatId);
            this.tabPage_Holder.Controls.Add(this.txtHolderName);
            this.tabPage_Holder.Controls.Add(this.label69);
            this.tabPage_Holder.Location = new Point(1, 1);
            this.tabPage_Holder.Name = "tabPage_Holder";
            this.tabPage_Holder.Size = new Size(428, 390);
            this.tabPage_Holder.TabIndex = 152;
            this.tabPage_Holder.TabStop = false;
            this.tabPage_Holder.TabVisible = false;
            this.tabPage_Holder.Text = "Titular";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label42.ForeColor = Color.MidnightBlue;
            this.label42.Location = new Point(4, 40);
            this.label42.Name = "label42";
            this.label42.Size = new Size(53, 15);
            this.label42.TabIndex = 247;
            this.label42.Text = "Nombre";
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label48.ForeColor = Color.MidnightBlue;
            this.label48.Location = new Point(284, 40);
            this.label48.Name = "label48";
            this.label48.Size = new Size(25, 15);
            this.label48.TabIndex = 246;
            this.label48.Text = "NIF";
            // 
            // txtHolderWeb
            // 
            this.txtHolderWeb.ForeColor = SystemColors.ControlText;
            this.txtHolderWeb.Location = new Point(60, 200);
            this.txtHolderWeb.MaxLength = 50;
            this.txtHolderWeb.Name = "txtHolderWeb";
            this.txtHolderWeb.ReadOnly = true;
            this.txtHolderWeb.Size = new Size(344, 20);
            this.txtHolderWeb.TabIndex = 227;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label29.ForeColor = Color.MidnightBlue;
            this.label29.Location = new Point(4, 202);
            this.label29.Name = "label29";
            this.label29.Size = new Size(37, 15);
            this.label29.TabIndex = 226;
            this.label29.Text = "Web";
            // 
            // txtHolderMail
            // 
            this.txtHolderMail.ForeColor = SystemColors.ControlText;
            this.txtHolderMail.Location = new Point(60, 173);
            this.txtHolderMail.MaxLength = 50;
            this.txtHolderMail.Name = "txtHolderMail";
            this.txtHolderMail.ReadOnly = true;
            this.txtHolderMail.Size = new Size(344, 20);
            this.txtHolderMail.TabIndex = 225;
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label52.ForeColor = Color.MidnightBlue;
            this.label52.Location = new Point(4, 175);
            this.label52.Name = "label52";
            this.label52.Size = new Size(41, 15);
            this.label52.TabIndex = 224;
            this.label52.Text = "Email";
            // 
            // txtFolderFax
            // 
            this.txtFolderFax.ForeColor = SystemColors.ControlText;
            this.txtFolderFax.Location = new Point(242, 146);
            this.txtFolderFax.MaxLength = 50;
            this.txtFolderFax.Name = "txtFolderFax";
            this.txtFolderFax.ReadOnly = true;
            this.txtFolderFax.Size = new Size(162, 20);
            this.txtFolderFax.TabIndex = 223;
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label53.ForeColor = Color.MidnightBlue;
            this.label53.Location = new Point(205, 148);
            this.label53.Name = "label53";
            this.label53.Size = new Size(25, 15);
            this.label53.TabIndex = 222;
            this.label53.Text = "Fax";
            // 
            // txtHolderPhone1
            // 
            this.txtHolderPhone1.ForeColor = SystemColors.ControlText;
            this.txtHolderPhone1.Location = new Point(60, 146);
            this.txtHolderPhone1.MaxLength = 50;
            this.txtHolderPhone1.Name = "txtHolderPhone1";
            this.txtHolderPhone1.ReadOnly = true;
            this.txtHolderPhone1.Size = new Size(138, 20);
            this.txtHolderPhone1.TabIndex = 219;
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label55.ForeColor = Color.MidnightBlue;
            this.label55.Location = new Point(4, 148);
            this.label55.Name = "label55";
            this.label55.Size = new Size(55, 15);
            this.label55.TabIndex = 218;
            this.label55.Text = "Teléfono";
            // 
            // txtHolderCountry
            // 
            this.txtHolderCountry.ForeColor = SystemColors.ControlText;
            this.txtHolderCountry.Location = new Point(273, 119);
            this.txtHolderCountry.MaxLength = 50;
            this.txtHolderCountry.Name = "txtHolderCountry";
            this.txtHolderCountry.ReadOnly = true;
            this.txtHolderCountry.Size = new Size(131, 20);
            this.txtHolderCountry.TabIndex = 217;
            // 
            // label56
            // 
            this.label56.AutoSize = true;
            this.label56.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label56.ForeColor = Color.MidnightBlue;
            this.label56.Location = new Point(235, 121);
            this.label56.Name = "label56";
            this.label56.Size = new Size(28, 15);
            this.label56.TabIndex = 216;
            this.label56.Text = "País";
            // 
            // txtHolderZipCode
            // 
            this.txtHolderZipCode.ForeColor = SystemColors.ControlText;
            this.txtHolderZipCode.Location = new Point(342, 92);
            this.txtHolderZipCode.MaxLength = 50;
            this.txtHolderZipCode.Name = "txtHolderZipCode";
            this.txtHolderZipCode.ReadOnly = true;
            this.txtHolderZipCode.Size = new Size(62, 20);
            this.txtHolderZipCode.TabIndex = 215;
            // 
            // label57
            // 
            this.label57.AutoSize = true;
            this.label57.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label57.ForeColor = Color.MidnightBlue;
            this.label57.Location = new Point(315, 94);
            this.label57.Name = "label57";
            this.label57.Size = new Size(21, 15);
            this.label57.TabIndex = 214;
            this.label57.Text = "CP";
            // 
            // txtHolderProvince
            // 
            this.txtHolderProvince.ForeColor = SystemColors.ControlText;
            this.txtHolderProvince.Location = new Point(60, 119);
            this.txtHolderProvince.MaxLength = 50;
            this.txtHolderProvince.Name = "txtHolderProvince";
            this.txtHolderProvince.ReadOnly = true;
            this.txtHolderProvince.Size = new Size(169, 20);
            this.txtHolderProvince.TabIndex = 213;
            // 
            // label58
            // 
            this.label58.AutoSize = true;
            this.label58.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label58.ForeColor = Color.MidnightBlue;
            this.label58.Location = new Point(4, 121);
            this.label58.Name = "label58";
            this.label58.Size = new Size(34, 15);
            this.label58.TabIndex = 212;
            this.label58.Text = "Prov.";
            // 
            // txtHolderCity
            // 
            this.txtHolderCity.ForeColor = SystemColors.ControlText;
            this.txtHolderCity.Location = new Point(60, 92);
            this.txtHolderCity.MaxLength = 50;
            this.txtHolderCity.Name = "txtHolderCity";
            this.txtHolderCity.ReadOnly = true;
            this.txtHolderCity.Size = new Size(250, 20);
            this.txtHolderCity.TabIndex = 211;
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label59.ForeColor = Color.MidnightBlue;
            this.label59.Location = new Point(4, 94);
            this.label59.Name = "label59";
            this.label59.Size = new Size(34, 15);
            this.label59.TabIndex = 210;
            this.label59.Text = "Pob.";
            // 
            // txtHolderAdress
            // 
            this.txtHolderAdress.ForeColor = SystemColors.ControlText;
            this.txtHolderAdress.Location = new Point(60, 65);
            this.txtHolderAdress.MaxLength = 50;
            this.txtHolderAdress.Name = "txtHolderAdress";
            this.txtHolderAdress.ReadOnly = true;
            this.txtHolderAdress.Size = new Size(344, 20);
            this.txtHolderAdress.TabIndex = 207;
            // 
            // label63
            // 
            this.label63.AutoSize = true;
            this.label63.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label63.ForeColor = Color.MidnightBlue;
            this.label63.Location = new Point(4, 67);
            this.label63.Name = "label63";
            this.label63.Size = new Size(57, 15);
            this.label63.TabIndex = 206;
            this.label63.Text = "Dirección";
            // 
            // txtHolderVatId
            // 
            this.txtHolderVatId.ForeColor = SystemColors.ControlText;
            this.txtHolderVatId.Location = new Point(315, 38);
            this.txtHolderVatId.MaxLength = 50;
            this.txtHolderVatId.Name = "txtHolderVatId";
            this.txtHolderVatId.ReadOnly = true;
            this.txtHolderVatId.Size = new Size(89, 20);
            this.txtHolderVatId.TabIndex = 199;
            // 
            // txtHolderName
            // 
            this.txtHolderName.ForeColor = SystemColors.ControlText;
            this.txtHolderName.Location = new Point(60, 38);
            this.txtHolderName.MaxLength = 50;
            this.txtHolderName.Name = "txtHolderName";
            this.txtHolderName.ReadOnly = true;
            this.txtHolderName.Size = new Size(220, 20);
            this.txtHolderName.TabIndex = 200;
            // 
            // label69
            // 
            this.label69.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label69.ForeColor = SystemColors.ControlText;
            this.label69.Location = new Point(4, 3);
            this.label69.Name = "label69";
            this.label69.Size = new Size(167, 28);
            this.label69.TabIndex = 201;
            this.label69.Text = "Titular";
            this.label69.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pictureBox_RecipientChooser
            // 
            this.pictureBox_RecipientChooser.Image = ImageResources.ico_PLUS;
            this.pictureBox_RecipientChooser.Location = new Point(404, 197);
            this.pictureBox_RecipientChooser.Name = "pictureBox_RecipientChooser";
            this.pictureBox_RecipientChooser.Size = new Size(21, 21);
            this.pictureBox_RecipientChooser.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_RecipientChooser.TabIndex = 172;
            this.pictureBox_RecipientChooser.TabStop = false;
            // 
            // pictureBox_VendorChooser
            // 
            this.pictureBox_VendorChooser.Image = ImageResources.ico_MINUS;
            this.pictureBox_VendorChooser.Location = new Point(404, 176);
            this.pictureBox_VendorChooser.Name = "pictureBox_VendorChooser";
            this.pictureBox_VendorChooser.Size = new Size(21, 21);
            this.pictureBox_VendorChooser.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_VendorChooser.TabIndex = 171;
            this.pictureBox_VendorChooser.TabStop = false;
            // 
            // pictureBox_Warning
            // 
            this.pictureBox_Warning.Image = ((Image)(resources.GetObject("pictureBox_Warning.Image")));
            this.pictureBox_Warning.Location = new Point(404, 156);
            this.pictureBox_Warning.Name = "pictureBox_Warning";
            this.pictureBox_Warning.Size = new Size(21, 21);
            this.pictureBox_Warning.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox_Warning.TabIndex = 170;
            this.pictureBox_Warning.TabStop = false;
            // 
            // SemanticDocumentClientEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.BGColorDisabledField = Color.Silver;
            this.Name = "SemanticDocumentClientEditor";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.panel_Factura.ResumeLayout(false);
            this.panel_Factura.PerformLayout();
            this.panel_AC.ResumeLayout(false);
            this.panel_AC.PerformLayout();
            this.panel_ThirdParty.ResumeLayout(false);
            this.panel_ThirdParty.PerformLayout();
            this.panel_ThirdPartyAccount.ResumeLayout(false);
            this.panel_ThirdPartyAccount.PerformLayout();
            ((ISupportInitialize)(this.tabControl_Reconocimiento)).EndInit();
            this.tabControl_Reconocimiento.ResumeLayout(false);
            this.tabPage_AC.ResumeLayout(false);
            this.tabPage_ThirdParty.ResumeLayout(false);
            this.tabPage_Holder.ResumeLayout(false);
            this.tabPage_Holder.PerformLayout();
            ((ISupportInitialize)(this.pictureBox_RecipientChooser)).EndInit();
            ((ISupportInitialize)(this.pictureBox_VendorChooser)).EndInit();
            ((ISupportInitialize)(this.pictureBox_Warning)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Propiedades

        ///<summary>
        ///Color de fondo normal para los campos contable. 
        ///</summary>
        public Color BGColorNormalAccountField
        {
            get { return m_BGColorNormalAccountField; }
            set { m_BGColorNormalAccountField = value; }
        }
        /// <summary>
        /// Backing field; the constructor sets it to LemonChiffon, the same colour the designer
        /// gives the subaccount boxes.
        /// </summary>
        private Color m_BGColorNormalAccountField;


        ///<summary>
        ///Color de fondo para los campos que tienen una cuenta asignada. 
        ///</summary>
        public Color BGColorAssociatedAccountField
        {
            get { return m_BGColorAssociatedAccountField; }
            set { m_BGColorAssociatedAccountField = value; }
        }
        private Color m_BGColorAssociatedAccountField;

        #endregion

        #region Metodos
        /// <summary>
        /// Configura el control para mostrar una factura.
        /// </summary>
        /// <param name="imagen">Imagen de la factura.</param>
        /// <param name="xml_metadata">Metadatos de la factura.</param>
        /// <param name="xml_asientos">Asientos de la factura.</param>
        /// <param name="context_data">Datos de contexto de la Factura.</param>
        /// <param name="nivel_desglose">nivel de Desglose de las cuentas.</param>
        /// <param name="numero_bases_imponibles">Número de líneas de impuestos a tener en cuenta.</param>
        public bool SetDocument(Stream imagen, Stream xml_metadata, Stream xml_asientos, InvoiceContextData context_data, int nivel_desglose, int numero_bases_imponibles)
        {
            // Clear removes all bindings and resets Last_nivel_desglose, so the new level has to
            // be stored after it.
            Clear();
            bool r = true;
            Last_nivel_desglose = nivel_desglose;
            // Installs the context and a new AccountingExpert. When ENTIDAD is null nothing
            // further is loaded and the method still returns true.
            r = SetContexData(context_data);
            if (r && this.context_data.ENTIDAD != null)
            {
                // Select applies the filter expression to the table itself, so the lookup ignores
                // DefaultView; the first vendor-role row becomes the holder, and none at all
                // throws c_errorMissingHolderAccount.
                DataRow[] entities = this.context_data.ENTIDAD.Select(EdtDbInvoice.c_ROLERow_Vendedor);
                if (entities.Length > 0)
                {
                    // Created on first use; later documents clear and reload the same collection.
                    if(fields_collection == null)
                        fields_collection = new SemanticRegionCollection();

                    fields_collection.Clear();

                    // A seekable stream of length zero means there is no metadata yet, so
                    // LoadEmpty builds the default fields instead of parsing.
                    if (xml_metadata.CanSeek == true && xml_metadata.Length == 0)
                        fields_collection.LoadEmpty();
                    else
                        fields_collection.Load(xml_metadata);

                    holder = entities[0];
                    // Drops any filter left on the entity view by earlier work.
                    this.context_data.ENTIDAD.DefaultView.RowFilter = string.Empty;

                    // Entries are read after the metadata because AdjustTaxLineNumbers renumbers
                    // them against the metadata tax groups.
                    InicializaAsientos(xml_asientos);

                    // context_data here is the parameter, the same object SetContexData stored in
                    // the field.
                    dataGrid_accounts.DataTableSource = context_data.SUBCTA;

                    //Activar el modo de edicion
                    SetDocument(imagen, fields_collection, context_data.ENTIDAD);
                    r = true;

                }
                else
                    throw new Exception(EdtDbInvoice.c_errorMissingHolderAccount);
            }

            return r;
        }


        /// <summary>
        /// Hace que la factura tenga como emisor la persona titular de la cuenta.
        /// </summary>
        public bool SetHolderAsVendor()
        {
            bool res = false;

            if (holder != null)
            {
                // Copies the holder's VAT id and name into the vendor fields, then validates and
                // repaints so roles and icons follow the change.
                string NIF = (string)holder[EdtDbInvoice.c_entityVatIdIVA];
                string name = (string)holder[EdtDbInvoice.c_entityDescription];

                this.SetControlValue(txtNifEmisor, NIF);
                this.SetControlValue(txtRazSocEmisor, name);
                ValidateInvoiceData();

                SetState();
            } 

            return res;
        }

        /// <summary>
        /// Hace que la factura tenga como receptor la persona titular de la cuenta.
        /// </summary>
        public bool SetHolderAsRecipient()
        {
            bool res = false;

            // Tickets have no recipient, so the holder is written there only for other invoice
            // types and only when a holder exists.
            InvoiceMetatadaValidator.InvoiceTypes invoice_type = GetInvoiceType();           
            if (invoice_type != InvoiceMetatadaValidator.InvoiceTypes.Ticket && holder != null)
            {
                string NIF = (string)holder[EdtDbInvoice.c_entityVatIdIVA];
                string name = (string)holder[EdtDbInvoice.c_entityDescription];

                this.SetControlValue(txtNifReceptor, NIF);
                this.SetControlValue(txtRazSocReceptor, name);

                ValidateInvoiceData();

                SetState();
            }

            return res;
        }


        /// <summary>
        /// Hace visible una fila de impuestos o no.
        /// </summary>
        /// <param name="tax_line">Fila de impuesto</param>
        /// <param name="visible">si es visible</param>
        public override void SetVisibleTaxLine(int tax_line, bool visible) 
        {
            base.SetVisibleTaxLine(tax_line, visible);

            // Hides or shows the four account boxes of the line along with the base invoice
            // fields; each name is built from a format constant and the line number and resolved
            // by GetControlByName.
            Control  s = GetControlByName(string.Format(EdtDbInvoice.c_AMOUNT_LINE, tax_line));
            s.Visible = visible;
            Control  r = GetControlByName(string.Format(EdtDbInvoice.c_TAX_LINE, tax_line));
            r.Visible = visible;
            Control  re = GetControlByName(string.Format(EdtDbInvoice.c_REC_EQUIV_LINE, tax_line));
            re.Visible = visible;
            Control  t = GetControlByName(string.Format(EdtDbInvoice.c_RET_LINE, tax_line));
            t.Visible = visible;
        }


        /// <summary>
        /// Borra todos los campos de una línea de impuestos.
        /// </summary>
        /// <param name="tax_num">Número de línea de impuesto.</param>
        public override void DeleteTaxLine(int tax_num)
        {
            base.DeleteTaxLine(tax_num);

            // After the base clears the line's invoice fields, the int overload resets its four
            // account controls and revalidates.
            this.DeleteSemanticTaxLine(tax_num);

            SetState();
        }

        /// <summary>
        /// Borra todos las retenenciones de las líneas de impuestos.
        /// </summary>
        public void DeleteRetenciones()
        {
            // Lines run from 1 to GetTaxGroupLines inclusive; each line's control named from
            // c_REC_EQUIV_LINE is emptied.
            for (int tax_line = 1; tax_line <= GetTaxGroupLines(); tax_line++)
            {
                this.SetControlValue(GetControlByName(string.Format(EdtDbInvoice.c_REC_EQUIV_LINE, tax_line)), string.Empty);
            }
        }

        /// <summary>
        /// Borra todos los descuentos de las líneas de impuestos.
        /// </summary>
        public void DeleteDescuentos()
        {
            for (int tax_line = 1; tax_line <= GetTaxGroupLines(); tax_line++)
            {
                // Same loop as DeleteRetenciones, emptying the control named from c_RET_LINE on
                // each line.
                this.SetControlValue(GetControlByName(string.Format(EdtDbInvoice.c_RET_LINE, tax_line)), string.Empty);
            }
        }


        #region Métodos anulados

        /// <summary>
        /// Valida los datos introducidos en la factura.
        /// </summary>
        public override ValidationResult ValidateInvoiceData()
        {
            // Merged result for listeners; it keeps its default content when either partial result
            // is null.
            ValidationResult r = new ValidationResult();

            //Se comprueban los metadatos
            invoice_metadata_state = InvoiceMetatadaValidator.Validate(fields_collection, holder, user_profile);

            UpdateFirstValidationState();

            //Se obtiene el row del tercero actual. 
            DataRow tercero = ObtainCurrentThirdParty();
            //Se obtiene el tipo de factura
            AccountingExpert.InvoiceType invoice_type = GetInvoiceEntryType();
            //Se comprueba la AC de la factura
            invoice_accounting_state = InvoiceAccountingValidator.Validate(fields_collection, context_data, invoice_entries_data, tercero, invoice_type, accounting_expert);

            //Se unen los resultados de las validaciones
            if (invoice_metadata_state != null && invoice_accounting_state != null)
            {
                // Errors are metadata first, then accounting; AllRight needs both checks to pass.
                r.ErrorList = invoice_metadata_state.ErrorList;
                r.ErrorList.AddRange(invoice_accounting_state.ErrorList);
                r.AllRight = invoice_metadata_state.AllRight && invoice_accounting_state.AllRight; //Está completo todo lo que hay que validar.
                // Confidence figures come only from the metadata validation.
                r.AverageConfidence = invoice_metadata_state.AverageConfidence;
                r.MaxConfidence = invoice_metadata_state.MaxConfidence;
                r.MinConfidence = invoice_metadata_state.MinConfidence;
            }

            // Listeners receive the merged result before suggestions are applied.
            ChangeValidationArgs e = new ChangeValidationArgs();
            e.Validation = r;
            OnValidationChange(e);

            // Needs invoice_accounting_state, set just above; suggestions fill empty account and
            // party fields so the next SetState shows them.
            ApplySuggestedValues();

            // Returns invoice_metadata_state, the metadata result, not the merged object r.
            return invoice_metadata_state;
            
        }

        /// <summary>
        /// Intercambia el emisor/receptor de la factura.
        /// </summary>
        /// <returns>Si se ha realizado o no.</returns>
        public override bool SwapVendorRecipient()
        {
            // Swapping the parties changes the counterpart and the entry type, so all account
            // lines and the total subaccount are cleared before the base swaps.
            DeleteAllSemanticTaxLines();
            return base.SwapVendorRecipient();
        }

        #endregion

        /// <summary>
        /// Refresca las cuentas del control.
        /// </summary>
        public void RefreshAccounts()
        {
            // Reloads the grid data, then revalidates and repaints so newly added subaccounts
            // count.
            dataGrid_accounts.RefreshData();
            ValidateInvoiceData();
            SetState();
        }


        #region Métodos anulados

        /// <summary>
        /// Manda el foco al siguiente control después de donde estaba que tenga algún error.
        /// </summary>
        /// <param name="current_control">Control actual.</param>
        /// <param name="forward">si lo manda adelante o hacia atras.</param>
        /// <returns>si se ha podido o no.</returns>
        protected override bool SetFocusOnNextErrorControl(Control current_control, bool forward)
        {
            bool r = false;
            if (current_control != null)
            {
                Control next = null;

                // Search order: panel_Factura when the control lives there, then panel_AC, then a
                // wrap from txtFecha in panel_Factura and finally from txtSubctaImporte1 in
                // panel_AC.
                if (panel_Factura.Controls.Contains(current_control))
                {
                    next = GetNextErrorControl(current_control, panel_Factura, forward);
                }

                //Si no hemos encontrado está en contabilidad.
                if (next == null)
                {
                    next = GetNextErrorControl(current_control, panel_AC, forward);
                }

                if (next == null)
                {
                    //Se manda hasta el primer y ultimo control en cada caso.
                    current_control = txtFecha;
                    next = GetNextErrorControl(current_control, panel_Factura, forward);

                    if (next == null)
                    {
                        current_control = txtSubctaImporte1;
                        next = GetNextErrorControl(current_control, panel_AC, forward);
                    }
                }


                // True whenever some control with an error was found.
                r = !(next == null);

                if (next == null || next == current_control)
                {
                    // When nothing else has an error, or the search returns the same control, that
                    // control is validated; in the wrap path current_control now holds txtFecha or
                    // txtSubctaImporte1, so that one is validated.
                    ValidateControl(current_control);
                }
            }


            return r;
        }

        /// <summary>
        /// Manda el foco al siguiente control después de donde estaba.
        /// </summary>
        /// <param name="current_control">Control actual.</param>
        /// <param name="forward">si lo manda adelante o hacia atras.</param>
        /// <returns>si se ha podido o no.</returns>
        protected override bool SetFocusOnNextControl(Control current_control, bool forward)
        {
            bool r = false;
            if (current_control != null)
            {
                Control next = null;

                // Same search and wrap order as SetFocusOnNextErrorControl, but using
                // GetNextNormalControl.
                if (panel_Factura.Controls.Contains(current_control))
                {
                    next = GetNextNormalControl(current_control, panel_Factura, forward);
                }

                //Si no hemos encontrado está en contabilidad.
                if (next == null)
                {
                    next = GetNextNormalControl(current_control, panel_AC, forward);
                }

                if (next == null)
                {
                    //Se manda hasta el primer y ultimo control en cada caso.
                    current_control = txtFecha;
                    next = GetNextNormalControl(current_control, panel_Factura, forward);

                    if (next == null)
                    {
                        current_control = txtSubctaImporte1;
                        next = GetNextNormalControl(current_control, panel_AC, forward);
                    }
                }


                r = !(next == null);

                if (next == null || next == current_control)
                {
                    ValidateControl(current_control);
                }
            }


            return r;
        }

        /// <summary>
        /// Notifca el control que tiene el foco. 
        /// </summary>
        /// <param name="target_control">Control que recibe el foco.</param>
        protected override void NoticeField(Control target_control)
        {
            // Remembers the account box tied to the focused invoice field, or null when none is
            // tied to it.
            last_associated_focus_control = GetAssociatedControlByTaxGroup(target_control);

            string control_to_compare = target_control.Name;
            int row_num = 0;
            // A tooltip is set only for account fields whose trimmed text passes c_REX_CODE_FORMAT
            // and matches a SUBCTA row.
            if (IsAccountField(control_to_compare, ref control_to_compare, ref row_num))
            {
                string account_code = target_control.Text.Trim();
                if (account_code != string.Empty)
                {
                    DataRow[] select_result = null;
                    Regex expExr = new Regex(EdtDbInvoice.c_REX_CODE_FORMAT); 
                    if (expExr.IsMatch(account_code)) //comprobamos que cumple el formato mínimo de código de subcuenta
                    {
                        // Single quotes are doubled so the code forms a valid literal in the
                        // DataTable filter expression.
                        select_result = context_data.SUBCTA.Select(string.Format(EdtDbInvoice.c_SUBCTA_FILTER, account_code.Replace("'", "''")));
                        //Si se ha encontrado la subcuenta se añade el Tooltip
                        if (select_result != null && select_result.Length > 0)
                        {
                            string s = string.Format(EdtDbInvoice.c_tooltip_SUBCT, account_code, (string)select_result[0][EdtDbInvoice.c_TITULO]);
                            account_tooltip.SetToolTip(target_control, s);
                            // AutomaticDelay belongs to the shared tooltip, so it applies to every
                            // control it serves.
                            account_tooltip.AutomaticDelay = 500;
                        }
                    }
                }
            }

            base.NoticeField(target_control);
        }

        /// <summary>
        /// Se llama cuando no hay ningún control que tenga el foco.
        /// </summary>
        protected override void NoticeNone()
        {
            last_associated_focus_control = null;
            base.NoticeNone();
        }


        /// <summary>
        /// Valida el control.
        /// </summary>
        /// <param name="target_control">Control a validar.</param>
        protected override void ValidateControl(Control target_control)
        {
            string control_to_compare = target_control.Name;
            int row_num = 0;
            // Account fields skip the base validation: a non-empty one gets its entries row
            // created and bound if missing, and the edit is registered as a user action whether
            // empty or not.
            if (IsAccountField(control_to_compare, ref control_to_compare, ref row_num))
            {
                if (target_control.Text.Trim() != string.Empty)
                {
                    DeleteSemanticTaxLine(target_control);
                }

                RegisterControlUserAction(target_control, true);
            }
            else
            {
                base.ValidateControl(target_control);
            }
        }


        /// <summary>
        /// Procesa los cambios que ocurren en los controles de importes o tipos de impuesto.
        /// </summary>
        /// <param name="amount_or_tax_control">El control que ha cambiado.</param>
        protected override void ProcessChangeOnTaxRateOrAmountControl(Control amount_or_tax_control)
        {
            base.ProcessChangeOnTaxRateOrAmountControl(amount_or_tax_control);
            // Maps the control back to its semantic field to learn which kind of value changed.
            FieldInfo field_info = this.GetFieldByControlName(amount_or_tax_control.Name);
            string field_name = field_info.Name;

            //En caso de tener una casilla contable associada se borra. En los cálculos automáticos se tendría que crear la nueva.
            if (field_name == EdtDbInvoice.c_AMOUNT || field_name == EdtDbInvoice.c_tax || field_name == EdtDbInvoice.c_type)
            {
                Control account_field = GetAssociatedControlByTaxGroup(amount_or_tax_control);
                if (account_field != null)
                {
                    this.SetControlValue(account_field, string.Empty);
                }
            }
        }

        /// <summary>
        /// Procesa los cambios que ocurren en los campos de las entidades de la factura.
        /// </summary>
        /// <param name="entity_field">El control que ha cambiado.</param>
        protected override void ProcessChangeOnEntityField(Control entity_field)
        {
            //Revisa la cuenta asociada con cada línea de la factura
            bool do_taxline_check = false;
            // Only a change to the counterpart's VAT field clears the lines: with the holder as
            // recipient that is txtNifEmisor, with the holder as vendor txtNifReceptor; edits to
            // the holder's own VAT leave them.
            AccountHolderRole invoice_account_holder = GetAccountHolder();
            if (invoice_account_holder == AccountHolderRole.recipient && entity_field == this.txtNifEmisor)
            {
                do_taxline_check = true;
                
            }

            else if (invoice_account_holder == AccountHolderRole.vendor && entity_field == this.txtNifReceptor)
            {
                do_taxline_check = true;
            }

            if (do_taxline_check)
            {
                DeleteAllSemanticTaxLines();
            }

            base.ProcessChangeOnEntityField(entity_field);
        }


        /// <summary>
        /// Vaida los controles generales.
        /// </summary>
        /// <param name="target_control">Control a validar.</param>
        protected override void ValidateGeneralControls(Control target_control)
        {
            // The five entry-type controls are not invoice fields, so the base general validation
            // is skipped for them.
            if (target_control != dataEntry_TipoAsiento &&
                target_control != dataEntry_TipoAsiento1 &&
                target_control != dataEntry_TipoCuenta &&
                target_control != rdAdjustment &&
                target_control != rdNormal)
            {
                base.ValidateGeneralControls(target_control);
            }
        }


        /// <summary>
        /// Asigna un valor a un control.
        /// </summary>
        /// <param name="control">Control al que se le asigna el valor.</param>
        /// <param name="value">Valor.</param>
        protected override void SetControlValue(Control control, string value)
        {
            // Bound controls go through the binding manager so the DataRow changes with the text;
            // unbound ones use the base path.
            if (dataRow_binding_manager.ExistsBinding(control))
            {
                dataRow_binding_manager.SetBindingValue(control, value);
            }
            else
            {
                base.SetControlValue(control, value);
            }
        }

        #endregion


        /// <summary>
        /// Comprueba si el nombre del control dado corresponde al de alguno de los semánticos de contabilidad. 
        /// </summary>
        /// <param name="field_name">Nombre del control.</param>
        /// <param name="account_field">Nombre del control base de contabilidad.</param>
        /// <param name="row_num">Número de la línea de impuestos.</param>
        /// <returns>si es un semantico de contabilidad.</returns>
        public bool IsAccountField(string field_name, ref string account_field, ref int row_num)
        {
            bool result = false;

            // c_SUBCTA counts as an account field with no line; account_field and row_num keep the
            // values passed in.
            if (field_name == EdtDbInvoice.c_SUBCTA)
            {
                result = true;
            }
            else
            {
                account_field = field_name;
                // The pattern is built with the current tax line count; group 1 of a match is the
                // base name and group 2 the line number.
                string re_pattern = String.Format(EdtDbInvoice.c_REX_CONTROL_NAME_ACCOUNT_PATTERN, GetTaxGroupLines());
                Regex regex = new Regex(re_pattern);
                Match match = regex.Match(account_field);
                // row_num is reset here and stays 0 when the name does not match or the number
                // does not parse.
                row_num = 0;
                if (match.Success)
                {
                    Int32.TryParse(match.Groups[2].Value, out row_num);
                    account_field = match.Groups[1].Value;
                    // Only the base, tax, surcharge and retention prefixes count; other matched
                    // names return false but leave account_field set to group 1.
                    if (account_field == EdtDbInvoice.c_BI ||
                        account_field == EdtDbInvoice.c_TAX ||
                        account_field == EdtDbInvoice.c_REC_EQUIV ||
                        account_field == EdtDbInvoice.c_RET)
                        result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Procesa la asignacion de campos por doble click.
        /// </summary>
        /// <param name="selected_fields">Campos seleccionados.</param>
        protected override void ProcessDoubleClickFieldAssigment(FieldInfo[] selected_fields)
        {
            if (last_focused_control != null)
            {
                string given_name_additive = last_focused_control.Name;
                int row_number = 0;

                // Viewer double-click assignment is ignored when the last focused control is an
                // account field; nothing happens before any control has had focus.
                if (IsAccountField(given_name_additive, ref given_name_additive, ref row_number) == false)
                {
                    base.ProcessDoubleClickFieldAssigment(selected_fields);
                }
            }
        }  
        #region Métodos de AC.

        /// <summary>
        /// Borra las líneas contables de impuestos y la cuenta de terceros.
        /// </summary>
        private void DeleteAllSemanticTaxLines()
        {
            // Each DeleteSemanticTaxLine(int) validates and repaints, so with three lines the
            // invoice is validated three times before the total subaccount is emptied.
            for (int ind = 1; ind <= GetTaxGroupLines(); ind++)
            {
                DeleteSemanticTaxLine(ind);
            }
            SetControlValue(txtSubctaTercero, string.Empty);
        }


        /// <summary>
        /// Limpia el estado de los controles de la linea de impuestos.
        /// </summary>
        /// <param name="tax_num">Número de línea de impuestos.</param>
        private void DeleteSemanticTaxLine(int tax_num)
        {
            // Resolves the four account controls of line tax_num by formatting the LINE constants
            // with that number, and resets the state of each.
            Control bi_control = GetControlByName(string.Format(EdtDbInvoice.c_AMOUNT_LINE, tax_num));
            ClearControlState(bi_control);

            Control iva_control = GetControlByName(string.Format(EdtDbInvoice.c_TAX_LINE, tax_num));
            ClearControlState(iva_control);

            Control rec_control = GetControlByName(string.Format(EdtDbInvoice.c_REC_EQUIV_LINE, tax_num));
            ClearControlState(rec_control);

            Control ret_control = GetControlByName(string.Format(EdtDbInvoice.c_RET_LINE, tax_num));
            ClearControlState(ret_control);

            // Revalidation refreshes accounting state and suggestions before the repaint.
            ValidateInvoiceData();
            SetState();
        }


        /// <summary>
        /// Borra una linea de impuestos.
        /// </summary>
        /// <param name="control">Control semántico de la linea de impuestos. De cualquier tipo.</param>
        private void DeleteSemanticTaxLine(Control control)
        {
            string control_to_compare = control.Name;
            int row_num = 0;

            // Sends the control to the entries table of its column: base, tax, surcharge,
            // retention, or the total table for c_SUBCTA; names that are not account fields do
            // nothing.
            if (IsAccountField(control_to_compare, ref control_to_compare, ref row_num))
            {
                switch (control_to_compare)
                {
                    case EdtDbInvoice.c_BI:
                        DeleteSemanticTaxLine(invoice_entries_data.SUBCUENTABASEIMPONIBLE, row_num, control);
                        break;
                    case EdtDbInvoice.c_TAX:
                        DeleteSemanticTaxLine(invoice_entries_data.SUBCUENTAIVA, row_num, control);
                        break;
                    case EdtDbInvoice.c_REC_EQUIV:
                        DeleteSemanticTaxLine(invoice_entries_data.SUBCUENTARECARGO, row_num, control);
                        break;
                    case EdtDbInvoice.c_RET:
                        DeleteSemanticTaxLine(invoice_entries_data.SUBCUENTARETENCION, row_num, control);
                        break;
                    case EdtDbInvoice.c_SUBCTA:
                        // row_num is 0 for the total, which the table overload does not use
                        // because it selects by is_total.
                        DeleteSemanticTaxLine(invoice_entries_data.SUBCUENTATOTAL, row_num, control);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Crea el registro de la subcuenta de una línea si no existe y lo enlaza con el control.
        /// </summary>
        /// <param name="table">Tabla de subcuentas.</param>
        /// <param name="num_linea">Número de línea de impuestos.</param>
        /// <param name="control">Control de la subcuenta.</param>
        private void DeleteSemanticTaxLine(DataTable table, int num_linea, Control control)
        {
            //No tenemos un Row para el registro de impuestos que corresponda se crea uno.
            bool is_total = control.Name == EdtDbInvoice.c_SUBCTA;
            string filter_row = (is_total ? string.Empty : string.Format(EdtDbInvoice.c_rowNum_filter, num_linea - 1));
            DataRow[] needed_rows = table.Select(filter_row);
            // Only acts when no row exists; an existing row is left untouched and no binding is
            // added here.
            if (needed_rows.Length == 0)
            {
                // Requires at least one ASIENTO row, whose id is the foreign key of the new rows.
                int id_asiento = (int)invoice_entries_data.ASIENTO[0][EdtDbInvoice.c_FK_id_asiento];

                DataRow new_row = table.NewRow();
                // The new row starts with the control's current text as its code.
                new_row[EdtDbInvoice.c_CODSUBCTA] = control.Text;
                if (is_total)
                {
                    // The total case also adds a TOTAL row with id 0 linked to the entry.
                    InvoiceEntries.TOTALRow not_needed = invoice_entries_data.TOTAL.NewTOTALRow();
                    not_needed[EdtDbInvoice.c_id_asiento] = 0;
                    not_needed[EdtDbInvoice.c_FK_id_asiento] = id_asiento;
                    new_row[EdtDbInvoice.c_id_asiento] = 0;
                    invoice_entries_data.TOTAL.AddTOTALRow(not_needed);
                }
                else
                {
                    int num_linea_impuesto = num_linea - 1;
                    // A BI row for the same 0-based line is added when missing, with line number
                    // and row id both set to that line, so the new subaccount row has a base row
                    // to belong to.
                    if (invoice_entries_data.BI.Select(string.Format(EdtDbInvoice.c_rowNum_filter, num_linea_impuesto)).Length == 0)
                    {
                        InvoiceEntries.BIRow not_needed = invoice_entries_data.BI.NewBIRow();
                        not_needed[EdtDbInvoice.c_FK_id_asiento] = id_asiento;
                        not_needed[EdtDbInvoice.c_NDIM_num_linea] = num_linea_impuesto;
                        not_needed[EdtDbInvoice.c_BI_row_id] = num_linea_impuesto;
                        invoice_entries_data.BI.AddBIRow(not_needed);
                    }
                    new_row[EdtDbInvoice.c_NDIM_num_linea] = num_linea_impuesto;
                }

                table.Rows.Add(new_row);

                // Binds the control to the new row's code column so later edits update it.
                SetControlValue(control, EdtDbInvoice.c_cell_DEL_VALUE, new_row, EdtDbInvoice.c_CODSUBCTA);
            }
        }


        #endregion

        /// <summary>
        /// Guarda los datos semánticos de la factura para el gestor de contenido. 
        /// </summary>
        /// <param name="meta_data">Stream de salida de los metadatos.</param>
        /// <param name="xml_asientos">Stream de salida de los datos contables.</param>
        /// <param name="invoice_context_data">Datos de contexto de la Factura.</param>
        /// <returns>Si se ha podido o no guardar los datos semánticos.</returns>
        public bool SaveData(Stream meta_data, Stream xml_asientos, ref InvoiceContextData invoice_context_data)
        {
            // ContainerControl.Validate runs pending validation of the focused control so its last
            // edit is committed before saving.
            this.Validate(true);
            bool res = true;
            if (res)
            {
                // Each save step runs only when the previous one succeeded: metadata, then
                // entries, then the counterpart.
                res = SaveMetaData(meta_data);
            }

            if (res)
            {
                res = SaveAsientos(xml_asientos);
            }

            if (res)
            {
                res = SaveThirdParty();
            }
            
            if(res)
            {
                // Relationships between counterpart, entries and tax groups are updated only when
                // both validations report all right; both states must have been computed earlier.
                if (res && invoice_accounting_state.AllRight && invoice_metadata_state.AllRight)
                {
                    List<InvoiceMetatadaValidator.TaxGroup> tax_groups = InvoiceMetatadaValidator.MetadataToTaxgroupList(fields_collection, user_profile);
                    res = accounting_expert.UpdateRelationShips(ObtainCurrentThirdParty() as InvoiceContextData.ENTIDADRow, invoice_entries_data, tax_groups);
                }
                // The caller receives the editor's context object, which may now include new or
                // changed entity rows.
                invoice_context_data = context_data;
            }


            return res;
        }

        /// <summary>
        /// Guarda los asientos calculados del documento.
        /// </summary>
        /// <param name="xml_asientos">Stream de salida de los datos contables.</param>
        /// <returns>Si se ha podido o no guardar los datos semánticos.</returns>
        public bool SaveAsientos(Stream xml_asientos)
        {
            this.Validate(true);
            // Dots are stripped from every stored subaccount code before the dataset is written.
            FormattingAccountField();

            bool res = true;
            invoice_entries_data.WriteXml(xml_asientos);
            return res;

        }

        /// <summary>
        /// Devuelve la entidad actual (existente) de la factura.
        /// </summary>
        /// <returns>La entidad actual de la factura </returns>
        public DataRow GetCurrentThirdParty()
        {
            return ObtainCurrentThirdParty();
        }

        /// <summary>
        /// Devuelve el control activo actual.
        /// </summary>
        /// <returns>Control activo actual.</returns>
        public Control GetCurrentControl()
        {
            return last_focused_control;
        }

        /// <summary>
        /// Guarda el tercero y los datos de contexto de la factura.
        /// </summary>
        /// <param name="xml_contex_data">Stream de salida de los datos de contexto.</param>
        /// <returns>Si se ha podido o no guardar.</returns>
        public bool SaveExtraInfo(Stream xml_contex_data)
        {
            this.Validate(true);
            bool r = true;

            // Context data is written only when a counterpart exists.
            r = SaveThirdParty();
            if (r)
            {
                context_data.WriteXml(xml_contex_data);
            }

            return r;
        }

        /// <summary>
        /// Parche para guardar las cuentas con el formato adecuado siempre.
        /// </summary>
        private void FormattingAccountField()
        {
            // Removes every literal dot from the stored codes of the five subaccount tables, e.g.
            // 43.0001 becomes 430001.
            foreach (InvoiceEntries.SUBCUENTABASEIMPONIBLERow bimponible in invoice_entries_data.SUBCUENTABASEIMPONIBLE.Rows)
                bimponible.COD_SUBCTA = Regex.Replace(bimponible.COD_SUBCTA, "\\.", string.Empty);
            foreach (InvoiceEntries.SUBCUENTAIVARow iva in invoice_entries_data.SUBCUENTAIVA.Rows)
                iva.COD_SUBCTA = Regex.Replace(iva.COD_SUBCTA, "\\.", string.Empty);
            foreach (InvoiceEntries.SUBCUENTARECARGORow recargo in invoice_entries_data.SUBCUENTARECARGO.Rows)
                recargo.COD_SUBCTA = Regex.Replace(recargo.COD_SUBCTA, "\\.", string.Empty);
            foreach (InvoiceEntries.SUBCUENTARETENCIONRow retencion in invoice_entries_data.SUBCUENTARETENCION.Rows)
                retencion.COD_SUBCTA = Regex.Replace(retencion.COD_SUBCTA, "\\.", string.Empty);
            foreach (InvoiceEntries.SUBCUENTATOTALRow total in invoice_entries_data.SUBCUENTATOTAL.Rows)
                total.COD_SUBCTA = Regex.Replace(total.COD_SUBCTA, "\\.", string.Empty);
        }

        /// <summary>
        /// Muestra los valores que han sido cargados desde fuera.
        /// </summary>
        public override void ShowFieldValues()
        {
            base.ShowFieldValues();

            //Contables
            DataTable bimponible = invoice_entries_data.SUBCUENTABASEIMPONIBLE;
            // Each table's rows are bound to the matching line boxes by
            // MostrarDatosSubcuentasAuxiliares; rows carry 0-based line numbers.
            DataTable iva = invoice_entries_data.SUBCUENTAIVA;
            DataTable recargo = invoice_entries_data.SUBCUENTARECARGO;
            DataTable retencion = invoice_entries_data.SUBCUENTARETENCION;
            MostrarDatosSubcuentasAuxiliares(bimponible, EdtDbInvoice.c_NDIM_num_linea, EdtDbInvoice.c_BI);
            MostrarDatosSubcuentasAuxiliares(iva, EdtDbInvoice.c_NDIM_num_linea, EdtDbInvoice.c_TAX);
            MostrarDatosSubcuentasAuxiliares(recargo, EdtDbInvoice.c_NDIM_num_linea, EdtDbInvoice.c_REC_EQUIV);
            MostrarDatosSubcuentasAuxiliares(retencion, EdtDbInvoice.c_NDIM_num_linea, EdtDbInvoice.c_RET);
            //Pestaña AC
            DataTable total = invoice_entries_data.SUBCUENTATOTAL;
            // The first total subaccount row, when present, is bound to txtSubctaTercero.
            if (total != null && total.Rows.Count > 0)
            {
                SetControlValue(txtSubctaTercero, EdtDbInvoice.c_cell_DEL_VALUE, total.Rows[0], EdtDbInvoice.c_CODSUBCTA);
            }

            //Pestaña datos contables
            DataTable asiento = invoice_entries_data.Tables[EdtDbInvoice.c_ASIENTO_table_name];
            // Only the first ASIENTO row feeds the entry date, the two check boxes and the two
            // combo boxes, through the property names c_cell_CHECK and c_cell_SELECTED_INDEX.
            if (asiento != null && asiento.Rows.Count > 0)
            {
                DataRow assiento = asiento.Rows[0];
                SetControlValue(txtFechaAsiento, EdtDbInvoice.c_cell_DEL_VALUE, assiento, EdtDbInvoice.c_FECHA);
                SetControlValue(rdAdjustment, EdtDbInvoice.c_cell_CHECK, assiento, EdtDbInvoice.c_TIPO_ASIENTO);
                SetControlValue(rdNormal, EdtDbInvoice.c_cell_CHECK, assiento, EdtDbInvoice.c_TIPO_ASIENTO_NORMAL);
                SetControlValue(dataEntry_TipoAsiento1, EdtDbInvoice.c_cell_SELECTED_INDEX, assiento, EdtDbInvoice.c_TIPO_ASIENTO_STR1);
                SetControlValue(dataEntry_TipoAsiento, EdtDbInvoice.c_cell_SELECTED_INDEX, assiento, EdtDbInvoice.c_TIPO_ASIENTO_STR);
            }
            // Applied last so the level stored by SetDocument reaches every subaccount box.
            SetAccountDeepLevel(Last_nivel_desglose);
        }

        /// <summary>
        /// Limpia todo el control.
        /// </summary>
        public override void Clear()
        {
            //Para que no salten eventos del databindingManager
            if (this.dataRow_binding_manager != null)
                this.dataRow_binding_manager.RemoveAll();

            this.last_associated_focus_control = null;
            // -1 disables the complete-code test in the binding change handler until SetDocument
            // sets a level.
            Last_nivel_desglose = -1;
            base.Clear();
        }

        /// <summary>
        /// Limpia los valores de los campos.
        /// </summary>
        public override void ClearFieldValues()
        {
            base.ClearFieldValues();
            this.invoice_accounting_state = null;
            this.current_third_party = null;
            // Empties and recolours the prefixed fields of the accounting, third-party account,
            // third-party and holder groups.
            ClearAccountsGroup(this.panel_AC);
            ClearAccountsGroup(this.panel_ThirdPartyAccount);
            ClearAccountsGroup(this.panel_ThirdParty);
            ClearAccountsGroup(this.tabPage_Holder);
        }

        /// <summary>
        /// Guarda el tercero de la factura si es nuevo.
        /// </summary>
        /// <returns>Si hay un tercero en la factura.</returns>
        public bool SaveThirdParty()
        {
            bool res = false;

            DataRow cta_terceros = ObtainCurrentThirdParty();

            if (cta_terceros != null) //Si hay una entidad
            {
                // Only a new entity (status añadido) whose row was never added to a table is
                // saved; attached rows are left alone.
                if ((EntityStatus)cta_terceros[EdtDbInvoice.c_TIPO] == EntityStatus.añadido && cta_terceros.RowState == DataRowState.Detached)
                {
                    //Si se ha añadido una cuenta no guardada realmente, con los datos nuevos, se guarda.
                    if (!string.IsNullOrEmpty(cta_terceros[EdtDbInvoice.c_entityVatIdIVA].ToString()))
                    {
                        // Needs a VAT id; purchase invoices register the counterpart as vendor and
                        // every other type as recipient.
                        accounting_expert.AddEntity(cta_terceros as InvoiceContextData.ENTIDADRow, (GetInvoiceEntryType() == AccountingExpert.InvoiceType.purchase) ? AccountingExpert.ThirdPartyRole.vendor : AccountingExpert.ThirdPartyRole.recipient);
                    }
                }
                // Returns true whenever a counterpart exists, whether or not it was saved.
                res = true;
            }

            return res;
        }

        #region Métodos de AC específicos

        /// <summary>
        /// Obtiene que la profundidad en el arbol de las cuentas tenga el nivel dado.
        /// </summary>
        /// <param name="nivel_desglose">nivel de desglose de las cuentas</param>
        private void SetAccountDeepLevel(int nivel_desglose)
        {
            // Sets NivelDesglose on every SubcuentaTextBox directly in panel_AC; the third-party
            // account box lives in another panel and keeps its own value.
            foreach (Control c in panel_AC.Controls)
            {
                SubcuentaTextBox subcta = c as SubcuentaTextBox;
                if (subcta != null)
                {
                    subcta.NivelDesglose = nivel_desglose;
                }
            }
        }


        /// <summary>
        /// Muestra los datos del titular de las cuentas.
        /// </summary>
        private void ShowHolderData()
        {
            if(holder != null)
            {
                // Each holder column is bound to its text box; nothing happens without a holder.
                SetControlValue(this.txtHolderVatId, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_entityVatIdIVA);
                SetControlValue(this.txtHolderName, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_entityDescription);
                SetControlValue(this.txtHolderAdress, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_ADDRESS);
                SetControlValue(this.txtHolderCity, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_CITY);
                SetControlValue(this.txtHolderProvince, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_STATE);
                SetControlValue(this.txtHolderZipCode, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_ZIP_CODE);
                SetControlValue(this.txtHolderCountry, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_COUNTRY);
                SetControlValue(this.txtHolderPhone1, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_PHONE1);
                SetControlValue(this.txtHolderMail, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_EMAIL);
                SetControlValue(this.txtHolderWeb, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_WEB);
                SetControlValue(this.txtFolderFax, EdtDbInvoice.c_cell_DEL_VALUE, holder, EdtDbInvoice.c_FAX);
            }
        }

        /// <summary>
        /// Muestra los datos de la persona con la que se está trabajando actualmente
        /// </summary>
        private void ShowThirdPartyData()
        {
            // May create a placeholder counterpart row, see ObtainCurrentThirdParty.
            DataRow third_party = ObtainCurrentThirdParty();
            if (third_party != null)
            {
                SetControlValue(this.txtThirdPartyVatId, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_entityVatIdIVA);
                SetControlValue(this.txtThirdPartyName, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_entityDescription);
                SetControlValue(this.txtThirdPartyAddress, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_ADDRESS);
                SetControlValue(this.txtThirdPartyCity, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_CITY);
                SetControlValue(this.txtThirdPartyProvince, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_STATE);
                SetControlValue(this.txtThirdPartyZipCode, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_ZIP_CODE);
                SetControlValue(this.txtThirdPartyCountry, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_COUNTRY);
                SetControlValue(this.txtThirdPartyPhone, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_PHONE1);
                SetControlValue(this.txtThirdPartyMail, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_EMAIL);
                SetControlValue(this.txtThirdPartyWeb, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_WEB);
                SetControlValue(this.txtThirdPartyFax, EdtDbInvoice.c_cell_DEL_VALUE, third_party, EdtDbInvoice.c_FAX);

                //Selecciona la subcuenta del tercero
                AccountingExpert.InvoiceType invoice_type = GetInvoiceEntryType();
                // Subaccounts that fit the counterpart under the current entry type.
                DataView subcutas_tercero = InvoiceAccountingValidator.GetSubcuentasTercero(accounting_expert, third_party, invoice_type);

                // The account box is emptied first, so a counterpart without a matching subaccount
                // shows none.
                this.txtThirdPartyAccount.Text = txtThirdPartyAccount.Text = string.Empty;
                foreach (DataRowView subcta_tercero in subcutas_tercero)
                {
                    // Trimmed VAT ids are compared; at the first match the account and title boxes
                    // are bound to the first row of the view and the loop ends.
                    if (subcta_tercero[EdtDbInvoice.c_entityVatIdIVA].ToString().Trim() == third_party[EdtDbInvoice.c_entityVatIdIVA].ToString().Trim())
                    {
                        SetControlValue(this.txtThirdPartyAccount, EdtDbInvoice.c_cell_DEL_VALUE, subcutas_tercero[0].Row, EdtDbInvoice.c_SUBCTA_CODE);
                        SetControlValue(this.txtThirdPartyAccountTitle, EdtDbInvoice.c_cell_DEL_VALUE, subcutas_tercero[0].Row, EdtDbInvoice.c_TITULO);

                        break;
                    }
                }
            } 
        }

        /// <summary>
        /// Enlaza los controles de subcuentas con los registros de la tabla dada.
        /// </summary>
        /// <param name="table">Tabla de subcuentas.</param>
        /// <param name="line_column">Columna del número de línea.</param>
        /// <param name="control_prefix">Prefijo del nombre de los controles.</param>
        private void MostrarDatosSubcuentasAuxiliares(DataTable table, string line_column, string control_prefix)
        {
            if (table != null)
            {
                // Ascending sort by line, so lower lines are bound first.
                table.DefaultView.Sort = line_column + EdtDbInvoice.c_SORT_ASC;
                int line;
                Control control;
                foreach (DataRowView row in table.DefaultView)
                {
                    // A stored line is moved to the 1-based control suffix: stored 1 maps to
                    // prefix + "2". Lines without such a control in panel_AC are skipped because
                    // the indexer returns null.
                    line = (int)row[line_column];
                    line++;
                    control = panel_AC.Controls[control_prefix + line.ToString()];
                    if (control != null)
                    {
                        SetControlValue(control, EdtDbInvoice.c_cell_DEL_VALUE, row.Row, EdtDbInvoice.c_CODSUBCTA);
                    }
                }
            }
        }

        /// <summary>
        /// Enlaza un control con una columna de un registro.
        /// </summary>
        /// <param name="control">Control a enlazar.</param>
        /// <param name="property">Propiedad del control.</param>
        /// <param name="row">Registro.</param>
        /// <param name="column">Columna del registro.</param>
        private void SetControlValue(Control control, string property, DataRow row, string column)
        {
            // Creates the binding; the control then shows and edits that row column.
            dataRow_binding_manager.AddBinding(control, property, row, column);
        }

        /// <summary>
        /// Muestra los datos de la pestaña seleccionada.
        /// </summary>
        private void tabControl_Reconocimiento_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Layout is changed first so panel_Factura shows only on tab 0.
            ChangeEditModeState();
            switch (tabControl_Reconocimiento.SelectedIndex)
            {
                // Tab 0 focuses the invoice date; tabs 1 and 2 drop the focus association, fill
                // the counterpart or holder data and focus its address box.
                case 0:
                    this.txtFecha.Focus();
                    break;
                case 1:
                    NoticeNone();
                    ShowThirdPartyData();
                    this.txtThirdPartyAddress.Focus();
                    break;
                case 2:
                    NoticeNone();
                    ShowHolderData();
                    this.txtHolderAdress.Focus();
                    break;
            }
           
            // A copy target chosen on another tab must not receive viewer double-clicks.
            last_control_to_copy_data = null;

            SetState();
        }

        /// <summary>
        /// Al hacer doble click en un AC copia la subcuenta seleccionada a la casilla a rellenar.
        /// </summary>
        private void semanticDocumentViewer1_DoubleClick(object sender, EventArgs e)
        {
            FieldInfo[] fields = semanticDocumentViewer.SelectedFields;
            if (fields != null)
            {
                // Each selected field is written in turn, so with several selected the last value
                // stays; nothing happens until a third-party or holder field has been entered.
                for (int ind = 0; ind < fields.Length; ind++)
                {
                    FieldInfo field = fields[ind];
                    if (last_control_to_copy_data != null)
                    {
                        //Como el texto debe estar bien formateado hay que aplicar nuevamente el databiding.
                        last_control_to_copy_data.Text = field.Value;
                        dataRow_binding_manager.SetBindingValue(last_control_to_copy_data, field.Value);
                        last_control_to_copy_data.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Cambio de las subcuentas entrada retención.
        /// </summary>
        /// <param name="target_control">Control actualizado.</param>
        /// <param name="binding_manager_args">Parámetros del cambio.</param>
        void dataRow_binding_manager_BindingValueChanged(Control target_control, DataRowBindingManagerArgs binding_manager_args)
        {
            //El cambio es en las subcuenta de la entidad.
            if (target_control == txtSubctaTercero)
            {
                string old_value = binding_manager_args.OldValue as string;
                string new_value = binding_manager_args.NewValue as string;

                // Lines reset when the subaccount is emptied, or when its text reaches exactly
                // Last_nivel_desglose characters with a changed value; e.g. with level 7, the 7th
                // digit of a new code clears the account controls of every line. At -1 only the
                // emptying case applies.
                int num_len = Last_nivel_desglose;
                //Hay que borrar las líneas de impuesto antigues ya que eso considera que se ha cambiado la entidad la tipo de factura.
                if (((string.IsNullOrEmpty(new_value) == true) && (string.IsNullOrEmpty(old_value) == false)) || (target_control.Text.Length == num_len && old_value != new_value))
                {
                    for (int tax_line = 1; tax_line <= GetTaxGroupLines(); tax_line++)
                    {
                        DeleteSemanticTaxLine(tax_line);
                    }
                }
            }
        }
        /// <summary>
        /// Al cambiar los valores comprueba si se ha cambiado la entidad y borra las casillas contables.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dataRow_binding_manager_BindingValueChanged(object sender, DataRowBindingManagerArgs e)
        {
            // Event entry point; forwards with the sender cast to Control, or null when it is not
            // one.
            dataRow_binding_manager_BindingValueChanged(sender as Control, e);
        }
        #endregion


        /// <summary>
        /// Role del titular de las cuentas en la factura.
        /// </summary>
        protected enum AccountHolderRole { none, vendor, recipient }

        /// <summary>
        /// Estado de una entidad.
        /// </summary>
        private enum EntityStatus
        {
            /// <summary>
            /// Values stored in the entity c_TIPO column and cast back with (EntityStatus); only
            /// añadido is tested in this class.
            /// </summary>
            sincronizado = 1,
            añadido = 2,
            modificado = 3,
            borrado = 4,
        }

        /// <summary>
        /// Coloca el estado del control.
        /// </summary>
        protected override void SetState()
        {
            // Order matters: base state, then the plain account colour, then enablement, then
            // error and suggestion colours on top, so later steps override earlier ones.
            base.SetState();

            foreach (Control control in this.panel_AC.Controls)
            {
                if (control.Name.IndexOf(EdtDbInvoice.c_fieldPrefix) >= 0 || control.Name.IndexOf(EdtDbInvoice.c_compositeFieldPrefix) >= 0)
                {
                    control.BackColor = BGColorNormalAccountField;
                }
            }

            // Surcharge boxes follow the recargo option and retention boxes the retencion option;
            // disabled ones take BGColorDisabledField.
            bool active = user_profile.GetUseRecargo();
            bool enabled = user_profile.GetUseRetencion();

            //Se actualizan las activaciones las filas extras (retenciones u recargos según corresponda).
            for (int tax_line = 1; tax_line <= GetTaxGroupLines(); tax_line++)
            {
                Control account_r = GetControlByName(string.Format(EdtDbInvoice.c_REC_EQUIV_LINE, tax_line));
                account_r.Enabled = active;
                account_r.BackColor = active ? BGColorNormalAccountField : BGColorDisabledField;
                Control account_re = GetControlByName(string.Format(EdtDbInvoice.c_RET_LINE, tax_line));
                account_re.Enabled = enabled;
                account_re.BackColor = enabled ? BGColorNormalAccountField : BGColorDisabledField;
            }

            AccountHolderRole invoice_account_holder = GetAccountHolder();

            //Activa el cálculo de los datos a partir de la cuenta titular si procede.
            pictureBox_Warning.Visible = invoice_account_holder == AccountHolderRole.none;
            // Overridden below by the counterpart check, which alone sets the final Enabled state
            // of the third-party tab.
            tabPage_ThirdParty.Enabled = !(invoice_account_holder == AccountHolderRole.none);

            // Icons turn grey while the NIF field is marked wrong; otherwise minus when that party
            // is the holder or its VAT matches a known account entity.
            if (txtNifReceptor.BackColor != BGColorWrongField)
            {
                bool show_minus_button = invoice_account_holder == AccountHolderRole.recipient || IsHolderRecipient();

                pictureBox_RecipientChooser.Image = (show_minus_button) ? ImageResources.ico_MINUS : ImageResources.ico_PLUS;
            }
            else
            {
                pictureBox_RecipientChooser.Image = ImageResources.ico_PLUS_gray;
            }

            if (txtNifEmisor.BackColor != BGColorWrongField)
            {
                bool show_minus_button = invoice_account_holder == AccountHolderRole.vendor || IsHolderVendor();

                pictureBox_VendorChooser.Image = (show_minus_button) ? ImageResources.ico_MINUS : ImageResources.ico_PLUS;
            }
            else
            {
                pictureBox_VendorChooser.Image = ImageResources.ico_PLUS_gray;
            }

            // Local variable hiding the field of the same name; ObtainCurrentThirdParty also
            // updates the field.
            DataRow current_third_party = ObtainCurrentThirdParty();
            // The counterpart tab is usable only when the counterpart has both VAT id and name;
            // its VAT and name boxes are then disabled.
            if (current_third_party != null && 
                ((string)current_third_party[EdtDbInvoice.c_entityVatIdIVA]) != string.Empty &&
                ((string)current_third_party[EdtDbInvoice.c_entityDescription]) != string.Empty)
            {
                tabPage_ThirdParty.Enabled = true;
                this.txtThirdPartyVatId.Enabled = false;
                this.txtThirdPartyName.Enabled = false;
            }
            else
            {
                tabPage_ThirdParty.Enabled = false;
            }

            //Marca los campos que continen error y muestra las sugerencias de valores erroneos.
            if (invoice_accounting_state != null)
            {
                // Fields named in accounting errors are painted wrong; suggested-value controls
                // are painted afterwards and win when both apply.
                foreach (ValidationResult.Error error in this.invoice_accounting_state.ErrorList)
                {
                    foreach (string name in error.RelatedFields)
                    {
                        Control related_control = GetControlByName(name);
                        if (related_control != null)
                        {
                            related_control.BackColor = BGColorWrongField;
                        }
                    }
                }
                foreach (Control control in control_with_suggested_values)
                {
                    control.BackColor = BGColorSuggestedField;
                }
            }

        }


        /// <summary>
        /// Comprueba si hay campos contables sugeridos y en caso que no se haya guardado el valor
        /// actualiza el metadato y lo elimina del listado de campos sugeridos.
        /// </summary>
        protected override void ApplySuggestedValues()
        {
            base.ApplySuggestedValues();
            Control corresponding_control;
            // Relies on invoice_accounting_state already set, as ValidateInvoiceData does before
            // calling; controls now tied to an error leave the suggested list so they show as
            // errors.
            foreach (ValidationResult.Error error in this.invoice_accounting_state.ErrorList)
            {
                foreach (string name in error.RelatedFields)
                {
                    corresponding_control = GetControlByName(name);
                    if (control_with_suggested_values.Contains(corresponding_control))
                    {
                        control_with_suggested_values.Remove(corresponding_control);
                    }
                }
            }

            //Miramos si hay valores sugeridos
            DataRow tercero = null;
            Dictionary<string, object> suggested_values = invoice_accounting_state.SuggestedValues;
            // Keys are control names, except ThirdParty_Row, whose value is a counterpart DataRow.
            foreach (string gui_control_name in suggested_values.Keys)
            {
                if (gui_control_name == ThirdParty_Row)
                {
                    tercero = (DataRow)invoice_accounting_state.SuggestedValues[gui_control_name];
                }
                else if (suggested_values == invoice_accounting_state.SuggestedValues)
                {
                    Control modified_control = GetControlByName(gui_control_name);
                    string suggested_value = suggested_values[gui_control_name].ToString();

                    // A suggestion goes only into an existing, empty control: its entries row is
                    // created and bound first, then the value is written into the binding, so
                    // typed values are never overwritten.
                    if (modified_control != null && modified_control.Text.Trim() == string.Empty)
                    {
                        DeleteSemanticTaxLine(modified_control);
                        dataRow_binding_manager.SetBindingValue(modified_control, suggested_value);

                        if (!control_with_suggested_values.Contains(modified_control))
                        {
                            control_with_suggested_values.Add(modified_control);
                        }
                    }
                }

            }
            
            //Asigna los datos del titular a la entidad de la factura
            AssignThirdPartyRow();
            // First the holder fills empty party fields when it has no role yet, then the
            // suggested counterpart fills whatever is still empty.
            AssignThirdPartyRow(tercero);

            //Borra los valores sugeridos que ya  no son necesarios por que los campos se han guardado con un rol visible
            foreach (ValidationResult.Error error in this.invoice_accounting_state.ErrorList)
            {
                // Related fields now holding suggested values are removed from each error, so the
                // error no longer marks them.
                List<string> attributes_to_erase = new List<string>();
                foreach (string name in error.RelatedFields)
                {
                    Control erased_control = GetControlByName(name);
                    if (control_with_suggested_values.Contains(erased_control))
                    {
                        attributes_to_erase.Add(name);
                    }
                }
                foreach (string att in attributes_to_erase)
                {
                    error.RelatedFields.Remove(att);
                }
            }
        }

        /// <summary>
        /// Borra las retenciones o los descuentos cuando se desactivan en el perfil de usuario.
        /// </summary>
        /// <param name="option">Opción modificada.</param>
        /// <param name="value">Nuevo valor de la opción.</param>
        internal override void Handle_UserProfileOptionChange(ContamaticaUserProfileOptions.Options option, object value)
        {
            base.Handle_UserProfileOptionChange(option, value);
            // Acts only when an option is switched off, unboxing the value as bool: UseRetencion
            // off calls DeleteRetenciones and UseDescuento off calls DeleteDescuentos, each
            // followed by a repaint.
            if (option == ContamaticaUserProfileOptions.Options.UseRetencion && !(bool)value)
            {
                DeleteRetenciones();
                SetState();
            }
            if (option == ContamaticaUserProfileOptions.Options.UseDescuento && !(bool)value)
            {
                DeleteDescuentos();
                SetState();
            }
        }

        #region Métodos de gestión del titular de las cuentas
        /// <summary>
        /// Asigna los datos del interlocutor a la factura si los campos de receptor o emisor están vacíos.
        /// </summary>
        /// <param name="current_third_party">Datos actuales del interlocutor comercial.</param>
        private void SetAccountHolderData(DataRow current_third_party)
        {
            if (current_third_party != null)
            {
                // Fills one party only: the recipient pair when its NIF is empty and the invoice
                // is not a ticket, otherwise the vendor pair when its NIF is empty; a ticket with
                // both NIFs empty gets the data as vendor.
                InvoiceMetatadaValidator.InvoiceTypes invoice_type = GetInvoiceType();
                //Si el receptor de la factura está vacío y no es un ticket, se cogen los datos dados.
                if (this.txtNifReceptor.Text == string.Empty && invoice_type != InvoiceMetatadaValidator.InvoiceTypes.Ticket)
                {
                    this.SetControlValue(this.txtNifReceptor, (string)current_third_party[EdtDbInvoice.c_entityVatIdIVA]);
                    // Each filled field joins control_with_suggested_values once, so SetState
                    // paints it as a suggestion.
                    if (!control_with_suggested_values.Contains(this.txtNifReceptor))
                    {
                        control_with_suggested_values.Add(this.txtNifReceptor);
                    }

                    this.SetControlValue(this.txtRazSocReceptor, (string)current_third_party[EdtDbInvoice.c_entityDescription]);
                    if (!control_with_suggested_values.Contains(this.txtRazSocReceptor))
                    {
                        control_with_suggested_values.Add(this.txtRazSocReceptor);
                    }
                }
                else if (this.txtNifEmisor.Text == string.Empty)
                {
                    this.SetControlValue(this.txtNifEmisor, (string)current_third_party[EdtDbInvoice.c_entityVatIdIVA]);
                    if (!control_with_suggested_values.Contains(this.txtNifEmisor))
                    {
                        control_with_suggested_values.Add(this.txtNifEmisor);
                    }

                    this.SetControlValue(this.txtRazSocEmisor, (string)current_third_party[EdtDbInvoice.c_entityDescription]);
                    if (!control_with_suggested_values.Contains(this.txtRazSocEmisor))
                    {
                        control_with_suggested_values.Add(this.txtRazSocEmisor);
                    }
                }

            }
        }

        /// <summary>
        /// Asigna los datos del titular si no figura en la factura.
        /// </summary>
        private void AssignThirdPartyRow()
        {
            AccountHolderRole invoice_account_holder = GetAccountHolder();
            // Only when the holder's VAT matches neither party; a holder already on the invoice is
            // not written again.
            if (invoice_account_holder == AccountHolderRole.none)
            {
                SetAccountHolderData(holder);
            }
        }

        /// <summary>
        /// Asigna los datos del tercero dado a la factura.
        /// </summary>
        private void AssignThirdPartyRow(DataRow current_third_party)
        {
            if (current_third_party != null)
            {
                SetAccountHolderData(current_third_party);
            }
        }

        /// <summary>
        /// Devuelve el control que contiene los datos semánticos de una línea de impuestos.
        /// </summary>
        /// <param name="full_control_name">Nombre de control.</param>
        /// <returns>Control asociado a una línea de impuestos semántica.</returns>
        private Control GetControlByName(string full_control_name)
        {
            Control result = null;

            //Se transforma el nombre a hijo y padre de cada caso.
            Control parent = null;
            string child = string.Empty;
            string regex_pattern = String.Format(EdtDbInvoice.c_REX_CONTROL_NAME_ACCOUNT_PATTERN, GetTaxGroupLines());
            Regex regex = new Regex(regex_pattern);
            Match match = regex.Match(full_control_name);

            //EL número de la fila dela línea de impuestos.
            int num_group = 0;

            if (match.Success)
            {
                Int32.TryParse(match.Groups[2].Value, out num_group);
                full_control_name = match.Groups[1].Value;
            }

            // Only the five account base names map to panel_AC children; any other name returns
            // null.
            switch (full_control_name)
            {
                case EdtDbInvoice.c_AMOUNT_ACCOUNT:
                    parent = panel_AC;
                    child = EdtDbInvoice.c_BI;
                    break;

                case EdtDbInvoice.c_TAX_ACCOUNT:
                    parent = panel_AC;
                    child = EdtDbInvoice.c_TAX;
                    break;

                case EdtDbInvoice.c_REC_EQUIV_ACCOUNT:
                    parent = panel_AC;
                    child = EdtDbInvoice.c_REC_EQUIV;
                    break;

                case EdtDbInvoice.c_RET_ACCOUNT:
                    parent = panel_AC;
                    child = EdtDbInvoice.c_RET;
                    break;

                case EdtDbInvoice.c_TOTAL_ACCOUNT:
                    parent = panel_AC;
                    child = EdtDbInvoice.c_SUBCTA;
                    break;

                default:
                    break;
            }

            if (num_group != 0)
                child += num_group.ToString();

            // The ControlCollection string indexer returns null when no child has that name.
            if (parent != null)
                result = parent.Controls[child];

            return result;
        }

        /// <summary>
        /// Obtiene la entidad interlocutora de la factura, creándola si no existe.
        /// </summary>
        /// <returns>La entidad interlocutora o null.</returns>
        private DataRow ObtainCurrentThirdParty()
        {
            DataRow result = null;
            DataTable entities = context_data.ENTIDAD;
            string vat_id = string.Empty;
            string name = string.Empty;

            if (entities != null)
            {
                // The counterpart is the party that is not the holder: vendor fields when the
                // holder receives, recipient fields when the holder issues; values are trimmed and
                // upper-cased.
                AccountHolderRole invoice_account_holder = GetAccountHolder();
                if (invoice_account_holder == AccountHolderRole.recipient)
                {
                    FieldInfo vat_field = fields_collection.FindByName(EdtDbInvoice.c_VATIdVendor);
                    vat_id = vat_field == null ? string.Empty : vat_field.Value.Trim().ToUpper();
                    FieldInfo name_field = fields_collection.FindByName(EdtDbInvoice.c_NameVendor);
                    name = name_field == null ? string.Empty : name_field.Value.Trim().ToUpper();
                }
                else if (invoice_account_holder == AccountHolderRole.vendor)
                {
                    FieldInfo vat_field = fields_collection.FindByName(EdtDbInvoice.c_VATIdRecipient);
                    vat_id = vat_field == null ? string.Empty : vat_field.Value.Trim().ToUpper();
                    FieldInfo name_field = fields_collection.FindByName(EdtDbInvoice.c_NameRecipient);
                    name = name_field == null ? string.Empty : name_field.Value.Trim().ToUpper();
                }

                vat_id = vat_id.Trim();
                // The entity lookup runs only for an id that passes ValidateCIF.
                if (vat_id != string.Empty && InvoiceMetatadaValidator.ValidateCIF(vat_id))
                {
                    DataRow[] found = entities.Select(string.Format(EdtDbInvoice.c_entityVatIdFilter, vat_id.Trim()));
                    if (found.Length > 0)
                    {
                        result = found[0];
                        // An existing row with an empty name, or one still marked añadido, takes
                        // the name from the invoice.
                        if (((string)result[EdtDbInvoice.c_entityDescription]).Trim() == string.Empty || (EntityStatus)result[EdtDbInvoice.c_TIPO] == EntityStatus.añadido)
                        {
                            result[EdtDbInvoice.c_entityDescription] = name;
                        }
                    }
                }

                // With no matching row and a known role a placeholder is used: the cached row is
                // reused while it is a new, negative-id row still detached; otherwise a new
                // detached row with id -1 is made, which SaveThirdParty later hands to AddEntity.
                if (result == null && invoice_account_holder != AccountHolderRole.none)
                {
                    bool create_new = false;
                    if (current_third_party != null)
                    {
                        if ((EntityStatus)current_third_party[EdtDbInvoice.c_TIPO] == EntityStatus.añadido && (int)current_third_party[EdtDbInvoice.c_entityId] < 0)
                        {
                            result = current_third_party;
                            // create_new turns true when the cached row has been attached to a
                            // table meanwhile.
                            create_new = !(result.RowState == DataRowState.Detached);
                        }
                        else
                        {
                            create_new = true;
                        }
                    }
                    else
                    {
                        create_new = true;
                    }

                    if (create_new)
                    {
                        result = entities.NewRow();
                        result[EdtDbInvoice.c_entityId] = -1;
                        result[EdtDbInvoice.c_TIPO] = EntityStatus.añadido;
                    }
                    // The placeholder always carries the current VAT id and name, even when they
                    // are empty.
                    result[EdtDbInvoice.c_entityVatIdIVA] = vat_id;
                    result[EdtDbInvoice.c_entityDescription] = name;
                }
            }

            // The cache is overwritten on every call, including with null.
            current_third_party = result;
            return result;
        }
        #endregion

        #region Metodos de AC y subcuentas

        /// <summary>
        /// Obtiene el titular de la factura como un AccountHolderRole.
        /// </summary>
        /// <returns>El titular como un AccountHolderRole.</returns>
        private AccountHolderRole GetAccountHolder()
        {
            AccountHolderRole res = AccountHolderRole.none;
            // Role is none without a holder or without loaded fields.
            if (holder != null && fields_collection != null)
            {
                //Cuenta adecuada.
                string holder_vat_id =  (string)holder[EdtDbInvoice.c_entityVatIdIVA];
                holder_vat_id = holder_vat_id.Trim().ToUpper();
                FieldInfo vendor_field = fields_collection.FindByName(EdtDbInvoice.c_VATIdVendor);
                string vendor_vat_id = (vendor_field == null ? string.Empty : vendor_field.Value);
                FieldInfo recipient_field = fields_collection.FindByName(EdtDbInvoice.c_VATIdRecipient);
                string recipient_vat_id = (recipient_field == null ? string.Empty : recipient_field.Value);

                // Vendor is tested first, so if both VAT fields equal the holder's id the role is
                // vendor; missing fields count as empty strings.
                if (holder_vat_id == vendor_vat_id.Trim().ToUpper())
                {
                    res = AccountHolderRole.vendor;
                }
                else if (holder_vat_id == recipient_vat_id.Trim().ToUpper())
                {
                    res = AccountHolderRole.recipient;
                }
            }

            return res;

        }

        /// <summary>
        /// Comprueba si el NIF del emisor corresponde a un cliente de las cuentas.
        /// </summary>
        /// <returns>Si el emisor es un cliente.</returns>
        private bool IsHolderVendor()
        {
            bool result = false;

            if (fields_collection != null)
            {
                // Finds the vendor field by enum, while IsHolderRecipient uses the name constant;
                // both upper-case the value before asking accounting_expert.
                FieldInfo vendor_field = fields_collection.FindField(SemanticRegionCollection.InvoiceFields.VATIdVendor);

                if (vendor_field != null)
                {
                    string vendor_vat_id = (vendor_field.Value.ToUpper());
                    // A vendor VAT found among CLIENT entities counts as true.
                    result = accounting_expert.ExistsAccountEntity(vendor_vat_id, AccountingExpert.TerceroType.CLIENT);
                }
            }

            return result;
        }

        /// <summary>
        /// Comprueba si el NIF del receptor corresponde a un proveedor de las cuentas.
        /// </summary>
        /// <returns>Si el receptor es un proveedor.</returns>
        private bool IsHolderRecipient()
        {
            bool result = false;

            if (fields_collection != null)
            {
                FieldInfo recipient_field = fields_collection.FindByName(EdtDbInvoice.c_VATIdRecipient);

                if (recipient_field != null)
                {
                    string recipient_vat_id = (recipient_field.Value.ToUpper());
                    // A recipient VAT found among SUPPLIER entities counts as true.
                    result = accounting_expert.ExistsAccountEntity(recipient_vat_id, AccountingExpert.TerceroType.SUPPLIER);
                }
            }

            return result;
        }

        /// <summary>
        /// Obtiene el campo de control que tiene que asociarse a un control de impuesto.
        /// </summary>
        /// <param name="tax_control">Campo de control corresondiente a un control.</param>
        /// <returns>Campo de control al que se asocia el control semántico.</returns>
        private Control GetAssociatedControlByTaxGroup(Control tax_control)
        {
            Control result = null;
            string parent_control_name = string.Empty;
            string control_to_compare = tax_control.Name;
            string regex_pattern = String.Format(EdtDbInvoice.c_REX_CONTROL_NAME_ACCOUNT_PATTERN, GetTaxGroupLines());
            Regex regex = new Regex(regex_pattern);
            Match match = regex.Match(control_to_compare);

            //EL número de la fila de la línea de impuestos.
            string num_group = string.Empty;

            // Without a match the whole name is compared and num_group stays empty.
            string splitted_comparasion_control_name = control_to_compare;
            if (match.Success)
            {
                num_group = match.Groups[2].Value;
                splitted_comparasion_control_name = match.Groups[1].Value;
            }

            switch (splitted_comparasion_control_name)
            {
                case EdtDbInvoice.c_BASE_CONTROL:
                    parent_control_name = EdtDbInvoice.c_BI;
                    break;

                case EdtDbInvoice.c_TAX_RATE_CONTROL:
                case EdtDbInvoice.c_TAX_AMOUNT_CONTROL:
                    parent_control_name = EdtDbInvoice.c_TAX;
                    break;

                case EdtDbInvoice.c_REC_RATE_CONTROL:
                case EdtDbInvoice.c_REC_AMOUNT_CONTROL:
                    parent_control_name = EdtDbInvoice.c_REC_EQUIV;
                    break;

                case EdtDbInvoice.c_RET_RATE_CONTROL:
                case EdtDbInvoice.c_RET_AMOUNT_CONTROL:
                    parent_control_name = EdtDbInvoice.c_RET;
                    break;

                case EdtDbInvoice.c_TOTAL_CONTROL:
                    parent_control_name = EdtDbInvoice.c_SUBCTA;
                    break;

                default:
                    break;
            }

            // Unmapped controls return null; a name missing from panel_AC also yields null from
            // the indexer.
            if (parent_control_name != string.Empty)
            {
                result = panel_AC.Controls[parent_control_name + num_group];
            }

            return result;
        }

        /// <summary>
        /// Obtiene el tipo de factura como una enumeración InvoiceType.
        /// </summary>
        /// <returns>El tipo de factura.</returns>
        private AccountingExpert.InvoiceType GetInvoiceEntryType()
        {
            AccountingExpert.InvoiceType type = AccountingExpert.InvoiceType.unknown;
            switch (GetAccountHolder())
            {
                // A holder as vendor maps to sales and a holder as recipient to purchase.
                case AccountHolderRole.vendor:
                    type = AccountingExpert.InvoiceType.sales;
                    break;
                case AccountHolderRole.recipient:
                    type = AccountingExpert.InvoiceType.purchase;
                    break;
                case AccountHolderRole.none:
                    type = AccountingExpert.InvoiceType.unknown;
                    break;
                default:
                    type = AccountingExpert.InvoiceType.sales;
                    break;
            }
            return type;
        }
        #endregion

        /// <summary>
        /// Cambia la representación de la página de datos de la factura.
        /// </summary>
        private void ChangeEditModeState()
        {
            // panel_Factura is visible only on tab 0.
            panel_Factura.Visible = tabControl_Reconocimiento.SelectedIndex == 0;
            //Con los datos de la factura visibles se pasa a visualización de pestañas ancladas
            if (tabControl_Reconocimiento.SelectedIndex == 0)
            {                
                // Tab 0: undocked, anchored left, top and right, and placed under panel_Factura;
                // with panel_Factura at Top 0 and its designer Height 373 the tabs start at 373.
                tabControl_Reconocimiento.Dock = DockStyle.None;
                tabControl_Reconocimiento.Width = tabControl_Reconocimiento.Parent.Width; //Para que se redibuje el control sin mostrar el dock
                tabControl_Reconocimiento.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                tabControl_Reconocimiento.Top = panel_Factura.Top + panel_Factura.Height;
            }
            else //Sin los datos de la factura se pasa a visualización de pestañas sin anclaje
            {
                // Other tabs fill the parent, with panel_Factura hidden.
                tabControl_Reconocimiento.Dock = DockStyle.Fill;
                tabControl_Reconocimiento.Top = panel_Factura.Top;
            }
            // Height reaches from the tab control's top to the parent's bottom, e.g. Top 373 and a
            // parent Bottom of 777 give 404.
            tabControl_Reconocimiento.Height = tabControl_Reconocimiento.Parent.Bottom - tabControl_Reconocimiento.Top;
        }


        /// <summary>
        /// Considera los datos de un Interlocutor de la factura.
        /// </summary>
        /// <param name="sender">control que llama al evento.</param>
        /// <param name="e">Parámetros del evento.</param>
        internal void SetCopySource(object sender, EventArgs e)
        {
            last_control_to_copy_data = (Control)sender;
        }

        /// <summary>
        /// Accepts only drags carrying a FieldInfo, sets a link effect and highlights the control;
        /// other drags keep the default effect.
        /// </summary>
        internal void HighlightDropTarget(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(FieldInfo)) == true)
            {
                e.Effect = DragDropEffects.Link;
                Control c = (Control)sender;
                c.BackColor = BGColorSelectedField;//resalta
            }
        }

        /// <summary>
        /// Runs on DragLeave: restores the normal colour, then repaints so error and suggestion
        /// colours return.
        /// </summary>
        internal void ClearCopySource(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            c.BackColor = BGColorNormalField;//desresalta.
            SetState();
        }

        /// <summary>
        /// Writes the dropped field's value into the control and its binding, validates it and
        /// removes the highlight; the cursor returns to default in every case.
        /// </summary>
        internal void DropFieldOnControl(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(FieldInfo)) == true)
            {
                Control drop_zone = (Control)sender;
                FieldInfo fi = (FieldInfo)e.Data.GetData(typeof(FieldInfo));

                drop_zone.Text = fi.Value;
                dataRow_binding_manager.SetBindingValue(drop_zone, fi.Value);

                ValidateControl(drop_zone);

                drop_zone.BackColor = BGColorNormalField;//desresalta.
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Devuelve el código de la subcuenta total de la factura.
        /// </summary>
        /// <returns>Código de la subcuenta o null.</returns>
        public string GetTotalAccountCode()
        {
            DataTable total = invoice_entries_data.SUBCUENTATOTAL;
            // Null when the table is missing or empty, or when the code is not a string, since
            // DBNull turns into null through as.
            DataRow total_row = (total != null && total.Rows.Count > 0) ? total.Rows[0] : null;
            string code = total_row != null ? total_row[EdtDbInvoice.c_CODSUBCTA] as string : null;
            return code;
        }

        /// <summary>
        /// Filtra las subcuentas que se muestran en el grid según el control que lo abre.
        /// </summary>
        /// <param name="sender">Control que lanza el evento.</param>
        /// <param name="master_control">Control maestro del grid.</param>
        private void dataGrid_accounts_SlaveGridOpen(Control sender, Control master_control)
        {
            DataView subcuentas = null;
            string control_name = master_control.Name;
            // Parses the master's name like the other helpers; row_num matters for tax, surcharge
            // and retention, whose lists depend on that line's metadata.
            string regex_pattern = String.Format(EdtDbInvoice.c_REX_CONTROL_NAME_ACCOUNT_PATTERN, GetTaxGroupLines());
            Regex regex = new Regex(regex_pattern);
            Match match = regex.Match(control_name);
            int row_num = 0;
            if (match.Success)
            {
                Int32.TryParse(match.Groups[2].Value, out row_num);
                control_name = match.Groups[1].Value;
            }

            DataRow third_party = ObtainCurrentThirdParty();
            string total_account = GetTotalAccountCode();
            AccountingExpert.InvoiceType invoice_type = GetInvoiceEntryType();

            switch (control_name)
            {
                case EdtDbInvoice.c_BI:
                    subcuentas = InvoiceAccountingValidator.GetSubcuentasIngresoGasto(accounting_expert, third_party, invoice_type, total_account);
                    break;
                case EdtDbInvoice.c_TAX:
                    subcuentas = InvoiceAccountingValidator.GetSubcuentasIva(accounting_expert, fields_collection, row_num, invoice_type, total_account);
                    break;
                case EdtDbInvoice.c_REC_EQUIV:
                    subcuentas = InvoiceAccountingValidator.GetSubcuentasRecargo(accounting_expert, fields_collection, row_num, invoice_type, total_account);
                    break;
                case EdtDbInvoice.c_RET:
                    subcuentas = InvoiceAccountingValidator.GetSubcuentasRetencion(accounting_expert, fields_collection, row_num, invoice_type, total_account);
                    break;
                // The two third-party account boxes and the total subaccount share the counterpart
                // list.
                case c_ThirdPartyAccountName:
                case c_ThirdPartyAccountTitleName:
                case EdtDbInvoice.c_SUBCTA:
                    subcuentas = InvoiceAccountingValidator.GetSubcuentasTercero(accounting_expert, third_party, invoice_type);
                    break;
                default:
                    break;
            }

            // A non-empty list gives the grid both filter and sort; an empty one only its filter;
            // no list leaves the previous base filter and sort in place.
            if (subcuentas != null && subcuentas.Count > 0)
            {
                dataGrid_accounts.BaseFilter = subcuentas.RowFilter;
                dataGrid_accounts.BaseSort = subcuentas.Sort;
                return;
            }
            if (subcuentas != null && subcuentas.Count == 0)
            {
                dataGrid_accounts.BaseFilter = subcuentas.RowFilter;
            }
        }

        /// <summary>
        /// Aplica la subcuenta seleccionada en el grid al control maestro.
        /// </summary>
        /// <param name="sender">Control que lanza el evento.</param>
        /// <param name="master_control">Control maestro del grid.</param>
        /// <param name="selected_row">Registro seleccionado.</param>
        private void dataGrid_accounts_SlaveGridMatch(Control sender, Control master_control, DataRow selected_row)
        {
            // Pushes the master's current text into its binding, then ValidateControl treats it
            // like a typed value and creates missing entries rows.
            dataRow_binding_manager.SetBindingValue(master_control, master_control.Text);
            ValidateControl(master_control);
        }

        /// <summary>
        /// Limpia los campos de un grupo de controles.
        /// </summary>
        /// <param name="group">Contenedor de los controles.</param>
        private void ClearAccountsGroup(Control group)
        {
            foreach (Control control in group.Controls)
            {
                // Only direct children whose name contains c_fieldPrefix; nested panels need their
                // own call, as ClearFieldValues does for panel_ThirdPartyAccount.
                if (control.Name.IndexOf(EdtDbInvoice.c_fieldPrefix) >= 0)
                {
                    control.Text = string.Empty;
                    control.BackColor = BGColorNormalField;
                }
            }
        }

        /// <summary>
        /// Asigna los datos de contexto de la factura.
        /// </summary>
        /// <param name="context_data">Datos de contexto de la Factura.</param>
        /// <returns>Si se ha podido asignar.</returns>
        public bool SetContexData(InvoiceContextData context_data)
        {
            bool r = true;
            // Each call builds a new AccountingExpert over the given context and returns true.
            this.context_data = context_data;
            accounting_expert = new AccountingExpert(this.context_data);
            return r;
        }

        /// <summary>
        /// Carga los asientos de la factura.
        /// </summary>
        /// <param name="xml_asientos">Asientos de la factura.</param>
        /// <returns>Si se han podido cargar.</returns>
        private bool InicializaAsientos(Stream xml_asientos)
        {
            bool res = true;
            try
            {
                // Seekable streams are rewound so one read before is parsed from the start.
                if (xml_asientos.CanSeek)
                {
                    xml_asientos.Seek(0, SeekOrigin.Begin);
                }
                // The old dataset is cleared and disposed and a new one read; SetDocument runs
                // Clear, which removes all bindings, before this.
                invoice_entries_data.Clear();
                invoice_entries_data.Dispose();
                invoice_entries_data = new InvoiceEntries();
                invoice_entries_data.ReadXml(xml_asientos);
                AdjustTaxLineNumbers(invoice_entries_data, fields_collection);
            }
            catch (Exception ex)
            {
                // On failure the stream is rewound and read whole into the message of a new
                // Exception, so callers get that exception rather than false.
                res = false;
                xml_asientos.Seek(0, SeekOrigin.Begin);
                StreamReader reader = new StreamReader(xml_asientos);
                string message = EdtDbInvoice.c_errorLoadingEntries + ex.Message + EdtDbInvoice.c_errorEntriesContent + reader.ReadToEnd();
                throw new Exception(message);
            }
            return res;
        }

        /// <summary>
        /// Ajusta la numeración de las líneas de base imponible a las líneas de impuestos de los metadatos.
        /// </summary>
        /// <param name="entries">Asientos de la factura.</param>
        /// <param name="fields">Metadatos de la factura.</param>
        private void AdjustTaxLineNumbers(InvoiceEntries entries, SemanticRegionCollection fields)
        {
            List<InvoiceMetatadaValidator.TaxGroup> tax_groups = InvoiceMetatadaValidator.MetadataToTaxgroupList(fields, user_profile);
            int line = 0;
            // First pass: BI row ids become 0, 1, 2 in table order.
            foreach (DataRow bi_row in entries.BI.Rows)
            {
                bi_row[EdtDbInvoice.c_BI_row_id] = line;
                line++;
            }

            line = 0;
            DataTable iva = entries.SUBCUENTAIVA;
            if (tax_groups.Count > iva.Rows.Count)
            {
                foreach (InvoiceMetatadaValidator.TaxGroup tax_group in tax_groups)
                {
                    if (tax_group.IsEmpty())
                    {
                        // Walks the BI rows from last to first, changing both line number and row
                        // id of each shifted row.
                        for (int ind = entries.BI.Rows.Count - 1; ind >= 0; ind--)
                        {
                            DataRow row = entries.BI.Rows[ind];
                            int num_linea = (int)row[EdtDbInvoice.c_NDIM_num_linea];
                            if (num_linea >= line)
                            {
                                row[EdtDbInvoice.c_NDIM_num_linea] = num_linea + 1;
                                row[EdtDbInvoice.c_BI_row_id] = num_linea + 1;
                            }
                        }
                    }
                    line++;
                }
            }
        }

        /// <summary>
        /// Reajusta las pestañas al cambiar el tamaño del control.
        /// </summary>
        private void iuc_SemanticDocumentClientEditor_Resize(object sender, EventArgs e)
        {
            // Keeps the tab layout in step with the new size.
            ChangeEditModeState();
        }

        #endregion
    }
}
