/*
 * Extends the invoice editor with a fiscal section whose combo, date, checkbox and amount controls
 * are read from and written back to one ECAInvoiceValuesRow. SetDocument binds that row and the
 * caller's entity table, and ShowFieldValues then copies the row into the controls. Each edit that
 * passes validation is stored through SaveIntoFiscalData. ValidateInvoiceData runs the metadata
 * and fiscal validators, sets the row's fiscal status, applies suggested values and raises the
 * validation event, and SetState then colours the controls and shows the sales or purchase panel
 * for the holder's role. The role comes from matching the holder's NIF against the vendor and
 * recipient NIFs, and it decides the invoice type, the third party and whether the tax-model
 * choices appear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Elredor.ContamaticaUtils;
using static Elredor.ContamaticaUtils.AccountingExpert;
using System.Drawing;
using System.Data;
using Elredor.ContamaticaUtils.Data;
using Elredor.NavegaDoc.Data;
using Elredor.Common.Controls;
using Elredor.IUContamatica;
using System.Linq;

namespace IUFiscal
{
	public partial class SemanticDocumentViewerECA : SemanticDocumentEditor
	{
		#region Declaraciones

		/// <summary>
		/// Where the account holder appears on the invoice, found by NIF in IdentifyHolder; none
		/// means it matches neither party.
		/// </summary>
		protected enum AccountHolderRole
		{
			none,
			vendor,
			recipient
		}

		/// <summary>
		/// Result of the latest fiscal validation; it stays null until ValidateInvoiceData runs,
		/// and ApplySuggestedValues reads it without a null check.
		/// </summary>
		private ValidationResult fiscal_state;
		/// <summary>
		/// Third party resolved by the last GetThirdParty call, kept so a provisional entity row
		/// with a negative IDTERCERO can be reused on the next validation.
		/// </summary>
		private InvoiceFiscalContextData.ENTIDAD_ECARow current_third_party;
        /// <summary>
        /// The caller's entity table, held by reference; GetThirdParty may add rows to it or rename
        /// rows in it.
        /// </summary>
        private InvoiceFiscalContextData.ENTIDAD_ECADataTable entities;
        /// <summary>
        /// Row of the caller's fiscal values table; SaveIntoFiscalData writes into it directly, so
        /// it must be set by SetDocument before any fiscal control is validated.
        /// </summary>
        private FiscalInvoiceData.ECAInvoiceValuesRow fiscal_data;
        #endregion Declaraciones

        #region Constructores

        public SemanticDocumentViewerECA()
		{
			InitializeComponent();

			fiscal_data = null;
			entities = null;
			fiscal_state = null;
			current_third_party = null;

			// The cash checkbox and the two model radios get their own handlers because their
			// changes set or clear other fields, not only their own value.
			checkBoxPagoMetalico.CheckedChanged += CheckBoxPagoMetalico_CheckedChanged;
			radioButtonMod180.CheckedChanged += RadioButtonModelosHacienda_CheckedChanged;
			radioButtonMod190.CheckedChanged += RadioButtonModelosHacienda_CheckedChanged;

			// Only controls whose names contain "txt" or "combo" get the focus, validation and key
			// handlers, so labels, the checkbox and the radios are left out; each of the three
			// panels is walked separately.
			foreach(Control item in panelFiscal.Controls) 
			{
				if(item.Name.IndexOf("txt") >= 0 || item.Name.IndexOf("combo") >=0)
				{
					item.GotFocus += Control_GotFocus;
					item.Validating += Control_Validating;
					item.KeyDown += Control_KeyDown;
				}
			}

			foreach(Control item in panelCompras.Controls) 
			{
				if(item.Name.IndexOf("txt") >= 0 || item.Name.IndexOf("combo") >=0)
				{
					item.GotFocus += Control_GotFocus;
					item.Validating += Control_Validating;
					item.KeyDown += Control_KeyDown;
				}
			}

			foreach(Control item in panelVentas.Controls) 
			{
				if(item.Name.IndexOf("txt") >= 0 || item.Name.IndexOf("combo") >=0)
				{
					item.GotFocus += Control_GotFocus;
					item.Validating += Control_Validating;
					item.KeyDown += Control_KeyDown;
				}
			}
		}

        #endregion Constructores

        #region Metodos publicos
		
        /// <summary>
        /// Hides the base SetDocument. It clears the viewer first, then binds to the first fiscal
        /// row, or adds a new empty row to the caller's table when there is none, so edits always
        /// land in that table. It returns true on every path.
        /// </summary>
        public new bool SetDocument(System.IO.Stream imagen, SemanticRegionCollection xml_metadata, InvoiceFiscalContextData.ENTIDAD_ECADataTable entidades, FiscalInvoiceData.ECAInvoiceValuesDataTable fiscal_values)
        {
            Clear();

            if (fiscal_values.Rows.Count > 0)
            {
                fiscal_data = fiscal_values[0];
            }
            else
            {
                fiscal_data = fiscal_values.NewECAInvoiceValuesRow();
                fiscal_values.AddECAInvoiceValuesRow(fiscal_data);
            }

            entities = entidades;

            base.SetDocument(imagen, xml_metadata, entidades);

            return true;
		}

        public override void ShowFieldValues()
        {
            // The base call fills the general invoice fields first; the fiscal fields below are
            // copied only when their column is not null.
            base.ShowFieldValues();

            if (fiscal_data != null)
            {
                if (!fiscal_data.IsFECHAIMPUTACIONNull())
                {
                    txtFechaImputacion.Value = fiscal_data.FECHAIMPUTACION;
                }

                if (!fiscal_data.IsTIPOINGRESONull())
                {
                    // Stored values are combo indexes, and one that is not below the item count
                    // leaves the combo unchanged; for example TIPOINGRESO 5 with three items
                    // selects nothing.
                    if (fiscal_data.TIPOINGRESO < comboBoxTipoIngreso.Items.Count)
                    {
                        comboBoxTipoIngreso.SelectedIndex = fiscal_data.TIPOINGRESO;
                    }
                }

                if (!fiscal_data.IsOPERACIONESPECIFICANull())
                {
                    if (fiscal_data.OPERACIONESPECIFICA < comboBoxOperacionEspecifica.Items.Count)
                    {
                        comboBoxOperacionEspecifica.SelectedIndex = fiscal_data.OPERACIONESPECIFICA;
                    }
                }

                if (!fiscal_data.IsORIGENGASTONull())
                {
                    if (fiscal_data.ORIGENGASTO < comboBoxOrigenGasto.Items.Count)
                    {
                        comboBoxOrigenGasto.SelectedIndex = fiscal_data.ORIGENGASTO;
                    }
                }

                if (!fiscal_data.IsTIPOGASTONull())
                {
                    if (fiscal_data.TIPOGASTO < comboBoxTipoGasto.Items.Count)
                    {
                        comboBoxTipoGasto.SelectedIndex = fiscal_data.TIPOGASTO;
                    }
                }

                if (!fiscal_data.IsMODELO180Null())
                {
                    if (fiscal_data.MODELO180 < comboBoxModelo180.Items.Count)
                    {
						// When it changes the radio, setting it fires
						// RadioButtonModelosHacienda_CheckedChanged, which clears the other model
						// combo, saves that null into fiscal_data, and revalidates before the
						// index below is set.
						radioButtonMod180.Checked = true;

                        comboBoxModelo180.SelectedIndex = fiscal_data.MODELO180;
                    }
                }

                if (!fiscal_data.IsMODELO190Null())
                {
                    if (fiscal_data.MODELO190 < comboBoxModelo190.Items.Count)
                    {
						radioButtonMod190.Checked = true;

						comboBoxModelo190.SelectedIndex = fiscal_data.MODELO190;
                    }
                }
                
				// With no model stored, the 180 radio is checked as the starting choice.
				if (fiscal_data.IsMODELO180Null() && fiscal_data.IsMODELO190Null())
				{
                    radioButtonMod180.Checked = true;
                }

				if (!fiscal_data.IsESPAGOENMETALICONull())
                {
					// The handler is detached while the stored flag is shown so SetPagoMetalico
					// does not run; that call would overwrite the stored cash amount with the
					// invoice total or clear it.
					checkBoxPagoMetalico.CheckedChanged -= CheckBoxPagoMetalico_CheckedChanged;
					checkBoxPagoMetalico.Checked = fiscal_data.ESPAGOENMETALICO;
					checkBoxPagoMetalico.CheckedChanged += CheckBoxPagoMetalico_CheckedChanged;
				}

				if (!fiscal_data.IsIMPORTEMETALICONull())
                {
					txtImporte_Metalico.Text = fiscal_data.IMPORTEMETALICO.ToString();
				}
            }
        }

        protected override void ValidateControl(Control target_control)
        {
            base.ValidateControl(target_control);
        }

        protected override void ValidateGeneralControls(Control target_control)
		{
			// Fiscal controls are only stored into fiscal_data; all other controls go through the
			// base validation.
			if (IsFiscalControl(target_control))
			{
                SaveIntoFiscalData(target_control);
            }
			else
			{
				base.ValidateGeneralControls(target_control);
			}
		}

		public override ValidationResult ValidateInvoiceData()
		{
			// Validation runs in this order: metadata, then fiscal with the resolved third party
			// and model flags, then the row's status, the merged result, the change event, and
			// last the suggested values, which need fiscal_state.
			invoice_metadata_state = InvoiceMetatadaValidator.Validate(fields_collection, holder, user_profile);

			// Each model flag is true only for a purchase with some retention and the matching
			// radio checked, so at most one is true.
			bool seAplicaModeloHacienda = SeAplicanModelosHacienda() && radioButtonMod180.Checked;

			bool seAplicaRebuMoss = SeAplicanModelosHacienda() && radioButtonMod190.Checked;

			// GetThirdParty may add or update a row in the entity table as a side effect of this
			// call.
			fiscal_state = InvoiceECAValidator.Validate(fields_collection, fiscal_data, GetThirdParty(), GetInvoceType(), seAplicaModeloHacienda, seAplicaRebuMoss);

			UpdateFiscalStatus(fiscal_state);
			
			var invoicetype = GetInvoceType();

			ChangeValidationArgs change_validation_args = new ChangeValidationArgs();

			ValidationResult global_validation = ValidationResult.Mergue(invoice_metadata_state, fiscal_state);

			change_validation_args.Validation = global_validation; 

			OnValidationChange(change_validation_args);

			ApplySuggestedValues();

			return global_validation;
		}

		protected override void ApplySuggestedValues()  
		{
			base.ApplySuggestedValues();

			// Controls tied to a fiscal error are taken off the suggested list so SetState paints
			// them as wrong rather than suggested.
			foreach (ValidationResult.Error item in fiscal_state.ErrorList)
			{
				foreach (string var_name in item.RelatedFields)
				{
					var target = GetControlFromFieldName(var_name);

					if (control_with_suggested_values.Contains(target)) 
					{
						control_with_suggested_values.Remove(target);
					}
				}
			}

			// Each suggestion is keyed by fiscal column name. A combo takes it as an index and
			// ignores it when it is out of range; any other control takes it as text. The control
			// is then stored into fiscal_data and marked as suggested.
			foreach (var item in fiscal_state.SuggestedValues.Keys)
			{
				Control target = GetControlFromFieldName(item);
				object suggested_value = fiscal_state.SuggestedValues[item];

				if (target != null)
				{
                    if (target.Name.Contains("combo"))
                    {
                        ComboBox v2 = target as ComboBox;

                        // The cast expects the suggested value for a combo to be a boxed int.
                        if ((int)suggested_value < v2.Items.Count)
                        {
                            v2.SelectedIndex = (int)suggested_value;
                        }
                    }
                    else
					{
						target.Text = suggested_value.ToString();
					}

					SaveIntoFiscalData(target);

					if (!control_with_suggested_values.Contains(target)) 
					{
						control_with_suggested_values.Add(target);
					}
				}
			}
		}

		private void UpdateFiscalStatus(ValidationResult fiscal_state)
		{
			if(fiscal_data != null && fiscal_state != null)
			{
				// Status by case: with AllRight true the status is FiscalBienFormado whether or
				// not errors are listed; with AllRight false and at least one error it is
				// FiscalMalFormado; with AllRight false and no errors it is FiscalPteValidar.
				if (fiscal_state.AllRight && fiscal_state.ErrorList.Count == 0) 
				{
					fiscal_data.FISCALSTATUS = (int) ECAFiscalInvoiceStatus.FiscalBienFormado;
				}
				else if (fiscal_state.AllRight && fiscal_state.ErrorList.Count > 0) 
				{
					fiscal_data.FISCALSTATUS = (int) ECAFiscalInvoiceStatus.FiscalBienFormado;
				}
				else if (!fiscal_state.AllRight && fiscal_state.ErrorList.Count > 0) 
				{
					fiscal_data.FISCALSTATUS = (int) ECAFiscalInvoiceStatus.FiscalMalFormado;
				}
				else 
				{
					fiscal_data.FISCALSTATUS = (int) ECAFiscalInvoiceStatus.FiscalPteValidar;
				}
			}
		}

		/// <summary>
		/// Maps a fiscal column name to its control; any other name returns null, which callers
		/// skip.
		/// </summary>
		private Control GetControlFromFieldName(string fiscal_field_value)
		{
			Control target = null;
			
			switch(fiscal_field_value)
			{
                case "FECHAIMPUTACION": target = txtFechaImputacion;
                    break;
                case "TIPOINGRESO": target = comboBoxTipoIngreso;
                    break;
                case "OPERACIONESPECIFICA": target = comboBoxOperacionEspecifica;
                    break;
                case "TIPOGASTO": target = comboBoxTipoGasto;
                    break;
                case "ORIGENGASTO": target = comboBoxOrigenGasto;
                    break;
                case "ESPAGOENMETALICO": target = checkBoxPagoMetalico;
                    break;
                case "IMPORTEMETALICO": target = txtImporte_Metalico;
                    break;
                case "MODELO190": target = comboBoxModelo190;
                    break;
                case "MODELO180": target = comboBoxModelo180;
                    break;
            }

			return target;
		}

		protected override void SetState()
		{
			base.SetState();

			// Every fiscal field is first reset to the normal colour, and then error, suggested
			// and focus colours are laid over it in that order.
			foreach (Control item in panelFiscal.Controls)
			{
				if (item.Name.IndexOf("txt") >= 0 || item.Name.IndexOf("combo") >= 0)
				{
					item.BackColor = BGColorNormalField;
				}
			}

			foreach (Control item in panelCompras.Controls)
			{
				if (item.Name.IndexOf("txt") >= 0 || item.Name.IndexOf("combo") >= 0)
				{
					item.BackColor = BGColorNormalField;
				}
			}

			foreach (Control item in panelVentas.Controls)
			{
				if (item.Name.IndexOf("txt") >= 0 || item.Name.IndexOf("combo") >= 0)
				{
					item.BackColor = BGColorNormalField;
				}
			}

			InvoiceType invoice_type = GetInvoceType();

            {
                // Model choices are shown only for a purchase with some retention; each combo
                // shows only while its radio is checked.
                bool ShowModelos190_180 = SeAplicanModelosHacienda();


				lblIncluirEnModelo.Visible = ShowModelos190_180;
				radioButtonMod180.Visible = ShowModelos190_180;
				radioButtonMod190.Visible = ShowModelos190_180;

                comboBoxModelo190.Visible = ShowModelos190_180 && radioButtonMod190.Checked;
                comboBoxModelo180.Visible = ShowModelos190_180 && radioButtonMod180.Checked;

                // An Unknown invoice type hides both the purchase and the sales panels.
                panelCompras.Visible = invoice_type == InvoiceType.Compra;
                panelVentas.Visible = invoice_type == InvoiceType.Venta;

                if (fiscal_state != null)
                {
                    foreach (ValidationResult.Error item in fiscal_state.ErrorList)
                    {
                        foreach (string var_name in item.RelatedFields)
                        {
                            Control target = GetControlFromFieldName(var_name);

                            if (target != null)
                            {
                                target.BackColor = BGColorWrongField;
                            }
                        }
                    }

                    foreach (Control target in control_with_suggested_values)
                    {
                        target.BackColor = BGColorSuggestedField;
                    }
                }

                if (last_focused_control != null)
                {
                    Color actual_color = BGColorSelectedField;

                    // A focused control that is in error gets a blend of the error and focus
                    // colours, so the error stays visible while it is selected.
                    if (last_focused_control.BackColor == BGColorWrongField)
                    {
                        actual_color = DrawingHelper.BlendColors(last_focused_control.BackColor, BGColorSelectedField);
                    }

					last_focused_control.BackColor = actual_color;
                }
            }
        }

		/// <summary>
		/// Copies the holder's NIF, in upper case, and name into the vendor fields. This makes
		/// IdentifyHolder return vendor, so the invoice becomes a sale, and then it revalidates and
		/// repaints.
		/// </summary>
		public void SetHolderAsVendor()
		{
				if (holder != null)
				{
					string holder_vat_id = holder["NIF"].ToString().ToUpper();
					string holder_name = holder["NOMBRE"].ToString();

				SetControlValue(txtNifEmisor, holder_vat_id);
				SetControlValue(txtRazSocEmisor, holder_name);

					ValidateInvoiceData();
					SetState();
				}
		}

		/// <summary>
		/// As SetHolderAsVendor, but fills the recipient fields, which turns the invoice into a
		/// purchase.
		/// </summary>
		public void SetHolderAsRecipient()
		{
				if (holder != null)
				{
					string holder_vat_id = holder["NIF"].ToString().ToUpper();
					string holder_name = holder["NOMBRE"].ToString();

				SetControlValue( txtNifReceptor, holder_vat_id);
				SetControlValue( txtRazSocReceptor, holder_name);

					ValidateInvoiceData();
					SetState();
				}
		}
		#endregion Metodos publicos

		#region metodos privados

        public override void Clear()
        {
            base.Clear();
        }

		public override void ClearFieldValues()
		{
			base.ClearFieldValues();

			// Dropping the remembered third party makes the next GetThirdParty start from the
			// entity table again.
			current_third_party = null;
			txtFechaImputacion.Text = string.Empty;
			comboBoxTipoIngreso.SelectedIndex = -1;
			comboBoxOperacionEspecifica.SelectedIndex = -1;
			comboBoxOrigenGasto.SelectedIndex = -1;
			comboBoxTipoGasto.SelectedIndex = -1;
			comboBoxModelo190.SelectedIndex = -1;
			comboBoxModelo180.SelectedIndex = -1;
			// If the box was checked, this fires CheckBoxPagoMetalico_CheckedChanged, which writes
			// through SetPagoMetalico into the current fiscal_data row.
			checkBoxPagoMetalico.Checked = false;
			txtImporte_Metalico.Text = string.Empty;
		}

		private bool ExisteAlgunaRetencion()
		{
			bool existe_alguna_retencion = false;

			for (int i = 1; !existe_alguna_retencion && i <= GetTaxGroupLines(); i++)
			{
				FieldInfo campo_retencion = fields_collection.FindField(SemanticRegionCollection.InvoiceFields.Retention, i);

				if (campo_retencion != null && !string.IsNullOrEmpty(campo_retencion.Value))
                {
					existe_alguna_retencion = true;
				}
			}
			return existe_alguna_retencion;
		}

        /// <summary>
        /// Chooses the column by which control it is handed and writes its value. A combo with
        /// index -1 or a date equal to DateTime.MinValue sets the column to null. Controls it does
        /// not know change nothing, and it returns true in every case.
        /// </summary>
        private bool SaveIntoFiscalData(Control target_control)
        {
            if (target_control == txtFechaImputacion)
            {
                if (txtFechaImputacion.Value != DateTime.MinValue)
                {
					fiscal_data.FECHAIMPUTACION = txtFechaImputacion.Value;
                }
                else
                {
                    fiscal_data.SetFECHAIMPUTACIONNull();
                }
            }
            else if (target_control == comboBoxModelo190)
            {
                if (comboBoxModelo190.SelectedIndex >= 0)
                {
                    fiscal_data.MODELO190 = comboBoxModelo190.SelectedIndex;
                }
                else
                {
                    fiscal_data.SetMODELO190Null();
                }
            }
            else if (target_control == comboBoxModelo180)
            {
                if (comboBoxModelo180.SelectedIndex >= 0)
                {
                    fiscal_data.MODELO180 = comboBoxModelo180.SelectedIndex;
                }
                else
                {
                    fiscal_data.SetMODELO180Null();
                }
            }
            else if (target_control == checkBoxPagoMetalico)
            {
                fiscal_data.ESPAGOENMETALICO = checkBoxPagoMetalico.Checked;
            }
            else if (target_control == txtImporte_Metalico)
            {
                decimal importe_metalico;
                if (decimal.TryParse(txtImporte_Metalico.Text, out importe_metalico))
                {
                    // TryParse uses the current culture; with a comma separator, as this box is
                    // set up, "12,50" reads as 12.5 on a Spanish culture. Text that reads as no
                    // number leaves the amount empty.
                    fiscal_data.IMPORTEMETALICO = importe_metalico;
                }
                else
                {
                    fiscal_data.SetIMPORTEMETALICONull();
                }
            }
            else if (target_control == comboBoxTipoIngreso)
            {
                if (comboBoxTipoIngreso.SelectedIndex >= 0)
                {
                    fiscal_data.TIPOINGRESO = comboBoxTipoIngreso.SelectedIndex;
                }
                else
                {
                    fiscal_data.SetTIPOINGRESONull();
                }
            }
            else if (target_control == comboBoxOperacionEspecifica)
            {
                if (comboBoxOperacionEspecifica.SelectedIndex >= 0)
                {
                    fiscal_data.OPERACIONESPECIFICA = comboBoxOperacionEspecifica.SelectedIndex;
                }
                else
                {
                    fiscal_data.SetOPERACIONESPECIFICANull();
                }
            }
            else if (target_control == comboBoxOrigenGasto)
            {
                if (comboBoxOrigenGasto.SelectedIndex >= 0)
                {
                    fiscal_data.ORIGENGASTO = comboBoxOrigenGasto.SelectedIndex;
                }
                else
                {
                    fiscal_data.SetORIGENGASTONull();
                }
            }
            else if (target_control == comboBoxTipoGasto)
            {
                if (comboBoxTipoGasto.SelectedIndex >= 0)
                {
                    fiscal_data.TIPOGASTO = comboBoxTipoGasto.SelectedIndex;
                }
                else
                {
                    fiscal_data.SetTIPOGASTONull();
                }
            }

			return true;
        }

		private InvoiceFiscalContextData.ENTIDAD_ECARow GetThirdParty()
		{
			InvoiceFiscalContextData.ENTIDAD_ECARow third_party = null;

			string emisor_nif = string.Empty;
			string emisor_name = string.Empty;

			if (entities != null)
			{
				// The holder's role decides whose NIF and name describe the third party: if the
				// holder is the vendor, the recipient fields are read; if the recipient, the
				// vendor fields. With role none both stay empty and no entity is found or created.
				AccountHolderRole account_holder_role = IdentifyHolder();

				if (account_holder_role == AccountHolderRole.vendor)
				{
					FieldInfo receptor_cif = fields_collection.FindField(SemanticRegionCollection.InvoiceFields.RecipientVATID);
					emisor_nif = receptor_cif == null ? string.Empty : receptor_cif.Value.Trim().ToUpper();

					FieldInfo receptor_name = fields_collection.FindField(SemanticRegionCollection.InvoiceFields.RecipientName);
					emisor_name = receptor_name == null ? string.Empty : receptor_name.Value.Trim().ToUpper();
				}

				else if (account_holder_role == AccountHolderRole.recipient)
				{
					FieldInfo proveedor_cif = fields_collection.FindField(SemanticRegionCollection.InvoiceFields.VendorVATID);
					emisor_nif = proveedor_cif == null ? string.Empty : proveedor_cif.Value.Trim().ToUpper();

					FieldInfo proveedor_name = fields_collection.FindField(SemanticRegionCollection.InvoiceFields.VendorName);
					emisor_name = proveedor_name == null ? string.Empty : proveedor_name.Value.Trim().ToUpper();
				}
				emisor_nif = emisor_nif.Trim();

				//Llegados a este punto, ya tenemos el NIF y el nombre del Tercero (posiblemente el titular), por lo que mirmos si existe en la lista de entities

				if (emisor_nif != string.Empty && InvoiceMetatadaValidator.ValidateCIF(emisor_nif))
				{
					// Quotes are doubled so a NIF holding an apostrophe does not break the
					// DataTable.Select filter; only the first match is used.
					DataRow[] ents = entities.Select(string.Format("NIF ='{0}'", emisor_nif.Trim().Replace("'", "''")));

					if (ents.Length > 0)
					{
						third_party = ents[0] as InvoiceFiscalContextData.ENTIDAD_ECARow;

						// A matching entity that has a blank name or a provisional negative id
						// takes the name read from the invoice.
						if (((string)third_party["NOMBRE"]).Trim() == string.Empty || (int)third_party["IDTERCERO"] < 0)
						{
							third_party["NOMBRE"] = emisor_name;
						}
					}
				}

				//Llegados a este punto se tiene CIF del Tercero (posiblemente el titular) pero no en la lista de entities proporcionada, registramos un ENTIDAD_ECARow nuevo

				if (third_party == null && account_holder_role != AccountHolderRole.none)
				{
					bool crear_nueva_entidad = false;

					if (current_third_party != null)
					{
						// A negative IDTERCERO marks a provisional entity made here earlier. It is
						// reused in place so repeated validations do not pile up new rows, unless
						// it is no longer in the table, in which case a fresh row is added.
						if ((int)current_third_party["IDTERCERO"] < 0)
						{
							third_party = current_third_party;

							crear_nueva_entidad = third_party.RowState == DataRowState.Detached;
						}
						else
						{
							crear_nueva_entidad = true;
						}
					}
					else
					{
						crear_nueva_entidad = true;
					}

					if (crear_nueva_entidad)
					{
						third_party = entities.NewENTIDAD_ECARow();
						entities.AddENTIDAD_ECARow(third_party);
						// New rows get IDTERCERO -1 so later calls recognise them as provisional.
						third_party["IDTERCERO"] = -1;
					}

					third_party["NIF"] = emisor_nif;
					third_party["NOMBRE"] = emisor_name;
				}
			}

			// The result is remembered even when it is null, which clears any earlier third party.
			current_third_party = third_party;

			return third_party;
		}

		protected override void ProcessChangeOnTaxRateOrAmountControl(Control amount_or_tax_control)
		{
			base.ProcessChangeOnTaxRateOrAmountControl(amount_or_tax_control);

			InvoiceType invoice_type = GetInvoceType();

			// The tax models apply only to a purchase with some retention, so a change that ends
			// that condition clears both model combos.
			bool bActiveRetenciones = invoice_type == InvoiceType.Compra && ExisteAlgunaRetencion();

			if (!bActiveRetenciones)
			{
				ClearModelsValues();
			}
		}

		protected override void ProcessChangeOnEntityField(Control entity_field)
		{
			base.ProcessChangeOnEntityField(entity_field);

			InvoiceType invoice_type = GetInvoceType();

			// An entity change can change the holder's role; the sales or purchase values for the
			// current type are cleared so a choice made for the other party is not carried over.
			if (invoice_type == InvoiceType.Venta)
			{
				ClearVentasValues();
			}
			else if (invoice_type == InvoiceType.Compra)
			{
				ClearComprasValues();
			}

			bool bActiveRetenciones = invoice_type == InvoiceType.Compra && ExisteAlgunaRetencion();

			if (!bActiveRetenciones)
			{
				ClearModelsValues();
			}
		}

		protected override bool SetFocusOnNextErrorControl(Control current_control, bool forward)
		{
			bool ok = false;

			if (current_control != null)
			{
				Control target = null;

				// Search order: forward or back within the invoice panel if the control is there,
				// then the fiscal panel, then wrapping round from txtFecha in the invoice panel
				// and from txtFechaImputacion in the fiscal panel.
				if (panel_Factura.Controls.Contains(current_control))
				{
					target = GetNextErrorControl(current_control, panel_Factura, forward);
				}

				if (target == null)
				{
					target = GetNextErrorControl(current_control, panelFiscal, forward);
				}

				if (target == null)
				{
					current_control = txtFecha;

					target = GetNextErrorControl(current_control, panel_Factura, forward);

					if (target == null)
					{
						current_control = txtFechaImputacion;

						target = GetNextErrorControl(current_control, panelFiscal, forward);
                    }
				}

				ok = target != null;

				// When nothing else is found, or the search lands on the same control, that
				// control is validated instead.
				if (target == null || target == current_control)
				{
					ValidateControl(current_control);
				}
			}
			return ok;
		}

		/// <summary>
		/// Same search order as SetFocusOnNextErrorControl, but it moves through ordinary controls
		/// rather than controls in error.
		/// </summary>
		protected override bool SetFocusOnNextControl(Control current_control, bool forward)
		{
			bool ok = false;

			if (current_control != null)
			{
				Control target = null;

				if (panel_Factura.Controls.Contains(current_control))
				{
					target = GetNextNormalControl(current_control, panel_Factura, forward);
				}

				if (target == null)
				{
					target = GetNextNormalControl(current_control, panelFiscal, forward);
				}

				if (target == null)
				{
					current_control = txtFecha;

					target = GetNextNormalControl(current_control, panel_Factura, forward);

					if (target == null)
					{
						current_control = txtFechaImputacion;

						target = GetNextNormalControl(current_control, panelFiscal, forward);
                    }
				}

				ok = target != null;

				if (target == null || target == current_control)
				{
					ValidateControl(current_control);
				}
			}
			return ok;
		}

		protected override void NoticeField(Control target_control)
		{
			base.NoticeField(target_control);
		}

		protected override void NoticeNone()
		{
			base.NoticeNone();
		}

		private bool IsFiscalControl(Control target_control)
		{
			// For panelCompras this uses Control.Contains, which also matches deeper descendants;
			// the other two panels check only their direct children.
			bool result = panelFiscal.Controls.Contains(target_control) ||
						  panelCompras.Contains(target_control) ||
						  panelVentas.Controls.Contains(target_control);
			return result;
		}

		private void ClearComprasValues()
		{
			// Clearing a checked radio fires its CheckedChanged handler, which revalidates and
			// repaints.
			radioButtonMod180.Checked = false;
			radioButtonMod190.Checked = false;

			comboBoxTipoGasto.SelectedIndex = -1;
			SaveIntoFiscalData(comboBoxTipoGasto);
			
			comboBoxOrigenGasto.SelectedIndex = -1;
			SaveIntoFiscalData(comboBoxOrigenGasto);
		
		}
		/// <summary>
		/// Clears both model combos and stores nulls for MODELO190 and MODELO180.
		/// </summary>
		private void ClearModelsValues()
		{
			comboBoxModelo190.SelectedIndex = -1;
			SaveIntoFiscalData(comboBoxModelo190);
			
			comboBoxModelo180.SelectedIndex = -1;
			SaveIntoFiscalData(comboBoxModelo180);
		}
		
		/// <summary>
		/// Clears the sales combos and stores nulls for TIPOINGRESO and OPERACIONESPECIFICA.
		/// </summary>
		private void ClearVentasValues()
		{
			comboBoxTipoIngreso.SelectedIndex = -1;
			SaveIntoFiscalData(comboBoxTipoIngreso);

			comboBoxOperacionEspecifica.SelectedIndex = -1;
			SaveIntoFiscalData(comboBoxOperacionEspecifica);
		}

        private InvoiceType GetInvoceType()
        {
            InvoiceType invoice_type = InvoiceType.Unknown;

            // A holder who is the vendor makes a sale, Venta; a holder who is the recipient makes
            // a purchase, Compra; no match gives Unknown.
            switch(IdentifyHolder())
			{
                case AccountHolderRole.none: invoice_type = InvoiceType.Unknown;
                    break;
                case AccountHolderRole.vendor: invoice_type = InvoiceType.Venta;
                    break;
                default:  invoice_type = InvoiceType.Compra;
                    break;

            }

            return invoice_type;
        }

		/// <summary>
		/// Needs both the holder and the fields to be set. It compares trimmed upper-case NIFs and
		/// tests the vendor first, so a holder whose NIF matches both parties counts as vendor; for
		/// example " b123 " against vendor "B123" gives vendor.
		/// </summary>
		private AccountHolderRole IdentifyHolder()
        {
			AccountHolderRole account_holder_role = AccountHolderRole.none;

			if (holder != null && fields_collection != null)
			{
				string holder_vat_id = (string)holder["NIF"];
				holder_vat_id = holder_vat_id.Trim().ToUpper();

				FieldInfo vendor = fields_collection.FindByName("InvoiceVendorVATID");
				string vendor_vat_id = vendor == null ? string.Empty : vendor.Value;

				FieldInfo recipient = fields_collection.FindByName("InvoiceRecipientVATID");
				string recipient_vat_id = recipient == null ? string.Empty : recipient.Value;

                if (holder_vat_id == vendor_vat_id.Trim().ToUpper())
                {
					account_holder_role = AccountHolderRole.vendor;
				}
				else if (holder_vat_id == recipient_vat_id.Trim().ToUpper())
                {
					account_holder_role = AccountHolderRole.recipient;
                }
            }

			return account_holder_role;
        }

		/// <summary>
		/// Checking the box enables the amount and fills it with the TotalAmount field's text, when
		/// that field exists; unchecking empties and disables it. Both values are then stored, and
		/// fiscal_data must already be bound.
		/// </summary>
		private void SetPagoMetalico(bool pago_en_metalico)
        {
            fiscal_data.ESPAGOENMETALICO = pago_en_metalico;

			if (!pago_en_metalico)
			{
				txtImporte_Metalico.Text = string.Empty;
				txtImporte_Metalico.Enabled = false;
			}
			else
			{
				txtImporte_Metalico.Enabled = true;
				if (fields_collection != null)
				{
					FieldInfo importe_factura = fields_collection.FindByName("TotalAmount");

					if (importe_factura != null)
					{
						txtImporte_Metalico.Text = importe_factura.Value;
					}
				}
			}

			SaveIntoFiscalData(txtImporte_Metalico);
			SaveIntoFiscalData(checkBoxPagoMetalico);
        }

		private void ProcessCheckModeloHacienda()
        {
            // Only the combo for the checked radio keeps a value; the other is emptied and stored
            // as null.
            if (radioButtonMod180.Checked)
            {
                comboBoxModelo190.SelectedIndex = -1;
                SaveIntoFiscalData(comboBoxModelo190);
            }

			if (radioButtonMod190.Checked)
            {
                comboBoxModelo180.SelectedIndex = -1;
                SaveIntoFiscalData(comboBoxModelo180);
            }

			// Revalidation and SetState make the visible model combo follow the radio that is now
			// checked.
			ValidateInvoiceData();
            SetState();
		}

		/// <summary>
		/// True only for a purchase with at least one retention line that has a value.
		/// </summary>
		private bool SeAplicanModelosHacienda()
        {
            InvoiceType invoice_type = GetInvoceType();
            bool bActiveRetenciones = invoice_type == InvoiceType.Compra && ExisteAlgunaRetencion();
			return bActiveRetenciones;
		}

		private void CheckBoxPagoMetalico_CheckedChanged(object sender, EventArgs e)
		{
			SetPagoMetalico(checkBoxPagoMetalico.Checked);
		}

		/// <summary>
		/// Both model radios share this handler, so it runs when either one is checked or
		/// unchecked.
		/// </summary>
		private void RadioButtonModelosHacienda_CheckedChanged(object sender, EventArgs e)
		{
			ProcessCheckModeloHacienda();
		}
		#endregion metodos privados
	}
}
