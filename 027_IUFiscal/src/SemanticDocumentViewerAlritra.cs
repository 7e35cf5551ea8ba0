/*
 * Extends the invoice editor with fiscal boxes, each tied by column name through fiscal_controls
 * to a single AlritraInvoiceValues row. SetDocument picks or creates that row and stores the
 * entity table and period before handing the document to the base editor. ShowFieldValues copies
 * the row into the boxes, and validating a fiscal box writes it back through SaveIntoFiscalData.
 * ValidateInvoiceData runs both validators, stores the fiscal status, raises the merged result and
 * fills empty boxes with suggestions. SetState then colours the boxes and shows the sales or
 * purchase panel, depending on which party's NIF matches the holder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Elredor.Common.Controls;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.IUContamatica;
using Elredor.NavegaDoc.Data;

namespace IUFiscal
{
	/// <summary>
	/// Fiscal review of an invoice for Alritra: the invoice editor plus the fiscal fields of
	/// AlritraInvoiceValues, checked by InvoiceAlritraValidator. Twin of SemanticDocumentViewerECA.
	/// </summary>
	public partial class SemanticDocumentViewerAlritra : SemanticDocumentEditor
	{
		#region Declaraciones

		/// <summary>
		/// Which side of the invoice the holder is on, found by IdentifyHolder from NIFs; it picks
		/// the visible panel and the invoice type given to the validator.
		/// </summary>
		protected enum AccountHolderRole
		{
			none,
			vendor,
			recipient
		}

		/// <summary>
		/// Null until ValidateInvoiceData runs; SetState skips error and suggestion colouring while
		/// it is null.
		/// </summary>
		private ValidationResult fiscal_state;
		/// <summary>
		/// The row GetThirdParty returned last, kept so that a provisional row (ID below zero) is
		/// reused instead of adding a new one on every validation.
		/// </summary>
		private InvoiceFiscalContextData.ENTIDAD_ALRITRARow current_third_party;
		/// <summary>
		/// Handed to the base editor as well; GetThirdParty may add rows to it.
		/// </summary>
		private InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable entities;
		private FiscalInvoiceData.AlritraInvoiceValuesRow fiscal_data;
		private DataRow period;
		private int user_level;
		/// <summary>
		/// The fiscal box of each AlritraInvoiceValues column (also the validator's field names).
		/// </summary>
		private Dictionary<string, Control> fiscal_controls;

		#endregion Declaraciones

		#region Constructores

		public SemanticDocumentViewerAlritra()
		{
			InitializeComponent();

			fiscal_data = null;
			entities = null;
			fiscal_state = null;
			current_third_party = null;

			// The base editor's own handlers are attached, so fiscal boxes get the same focus,
			// validation and key handling as the invoice fields.
			foreach (Control item in FiscalControls())
			{
				item.GotFocus += Control_GotFocus;
				item.Validating += Control_Validating;
				item.KeyDown += Control_KeyDown;
			}
		}

		#endregion Constructores

		#region Metodos publicos

		public bool SetDocument(System.IO.Stream imagen, SemanticRegionCollection xml_metadata, InvoiceFiscalContextData.ENTIDAD_ALRITRADataTable entidades, FiscalInvoiceData.AlritraInvoiceValuesDataTable fiscal_values, int user_level, DataRow period)
		{
			// The fiscal row, entities and period are all set before base.SetDocument, so any
			// override it reaches already sees the new document's data.
			Clear();

			// As in the ECA viewer, only the first row is edited; an empty table gets one.
			if (fiscal_values.Rows.Count > 0)
			{
				// Rows after the first are left untouched.
				fiscal_data = fiscal_values[0];
			}
			else
			{
				// The new row is added to the caller's table, so edits are visible there.
				fiscal_data = fiscal_values.NewAlritraInvoiceValuesRow();
				fiscal_values.AddAlritraInvoiceValuesRow(fiscal_data);
			}

			entities = entidades;
			this.user_level = user_level;
			this.period = period;

			base.SetDocument(imagen, xml_metadata, entidades);

			return true;
		}

		public override void ShowFieldValues()
		{
			base.ShowFieldValues();

			if (fiscal_data != null)
			{
				foreach (KeyValuePair<string, Control> item in fiscal_controls)
				{
					// A null column leaves the box as it was.
					if (fiscal_data.IsNull(item.Key))
						continue;
					object value = fiscal_data[item.Key];
					// Non-date values show as current-culture text, so a decimal 1234.5 reads
					// "1234,5" under a Spanish culture and parses back the same way in
					// SaveIntoFiscalData.
					if (item.Value is DateTimeControl)
						((DateTimeControl)item.Value).Value = (DateTime)value;
					else
						item.Value.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
				}
			}
		}

		protected override void ValidateGeneralControls(Control target_control)
		{
			// Fiscal boxes only update the fiscal row and do not go through the base field
			// validation.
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
			// GetThirdParty, called in the argument list, may add a provisional entity row.
			invoice_metadata_state = InvoiceMetatadaValidator.Validate(fields_collection, holder, user_profile);

			fiscal_state = InvoiceAlritraValidator.Validate(period, fields_collection, fiscal_data, GetThirdParty(), GetInvoiceType());

			// The status is written before the event is raised, so listeners see it.
			UpdateFiscalStatus(fiscal_state);

			ChangeValidationArgs change_validation_args = new ChangeValidationArgs();
			ValidationResult global_validation = ValidationResult.Mergue(invoice_metadata_state, fiscal_state);
			change_validation_args.Validation = global_validation;
			OnValidationChange(change_validation_args);

			// Suggestions are applied after the event, so the raised result describes the boxes
			// before they were filled.
			ApplySuggestedValues();

			return global_validation;
		}

		protected override void ApplySuggestedValues()
		{
			base.ApplySuggestedValues();

			// A box that the new validation names in an error drops out of the suggested list, so
			// SetState shows it as wrong rather than suggested.
			foreach (ValidationResult.Error item in fiscal_state.ErrorList)
			{
				foreach (string var_name in item.RelatedFields)
				{
					Control target;
					if (fiscal_controls.TryGetValue(var_name, out target) && control_with_suggested_values.Contains(target))
						control_with_suggested_values.Remove(target);
				}
			}

			// Suggested values go into empty boxes only and straight into the fiscal row.
			foreach (string item in fiscal_state.SuggestedValues.Keys)
			{
				Control target;
				// Only empty boxes are filled; the text goes through SaveIntoFiscalData, so the
				// row holds the value parsed back from it.
				if (fiscal_controls.TryGetValue(item, out target) && target.Text.Trim() == string.Empty)
				{
					target.Text = Convert.ToString(fiscal_state.SuggestedValues[item], CultureInfo.CurrentCulture);
					SaveIntoFiscalData(target);

					if (!control_with_suggested_values.Contains(target))
						control_with_suggested_values.Add(target);
				}
			}
		}

		protected override void SetState()
		{
			base.SetState();

			// Every box is reset first, so colours from an earlier validation do not linger.
			foreach (Control control in FiscalControls())
				control.BackColor = BGColorNormalField;

			AccountHolderRole role = IdentifyHolder();
			// Both panels sit at the same place; with role none neither is shown.
			panelVentas.Visible = role == AccountHolderRole.vendor;
			panelCompras.Visible = role == AccountHolderRole.recipient;

			if (fiscal_state != null)
			{
				foreach (ValidationResult.Error error in fiscal_state.ErrorList)
				{
					foreach (string name in error.RelatedFields)
					{
						Control target;
						if (fiscal_controls.TryGetValue(name, out target))
							target.BackColor = BGColorWrongField;
					}
				}
				// Runs after the error colouring, but only boxes still in the list get here.
				foreach (Control control in control_with_suggested_values)
				{
					if (IsFiscalControl(control))
						control.BackColor = BGColorSuggestedField;
				}
			}
		}

		public void SetHolderAsVendor()
		{
			if (holder != null)
			{
				// The NIF is upper-cased to match IdentifyHolder's comparison; revalidating and
				// SetState then switch the panel.
				SetControlValue(txtNifEmisor, holder["NIF"].ToString().ToUpper());
				SetControlValue(txtRazSocEmisor, holder["NOMBRE"].ToString());

				ValidateInvoiceData();
				SetState();
			}
		}

		public void SetHolderAsRecipient()
		{
			if (holder != null)
			{
				SetControlValue(txtNifReceptor, holder["NIF"].ToString().ToUpper());
				SetControlValue(txtRazSocReceptor, holder["NOMBRE"].ToString());

				ValidateInvoiceData();
				SetState();
			}
		}

		public override void ClearFieldValues()
		{
			base.ClearFieldValues();

			// Drops the remembered third party, so the next lookup does not reuse the previous
			// document's provisional row.
			current_third_party = null;
			foreach (Control control in FiscalControls())
				control.Text = string.Empty;
		}

		#endregion Metodos publicos

		#region metodos privados

		private IEnumerable<Control> FiscalControls()
		{
			// Any child whose Name contains "txt" counts. panelVentas and panelCompras are
			// children of panelFiscal but are not yielded; their own boxes come from the later
			// passes.
			foreach (Panel panel in new Panel[] { panelFiscal, panelVentas, panelCompras })
				foreach (Control control in panel.Controls)
					if (control.Name.IndexOf("txt") >= 0)
						yield return control;
		}

		private bool IsFiscalControl(Control target_control)
		{
			// A linear search over the map's values.
			return fiscal_controls.ContainsValue(target_control);
		}

		/// <summary>
		/// Writes the box into its column of the fiscal row; an empty or unreadable box is null.
		/// </summary>
		private bool SaveIntoFiscalData(Control target_control)
		{
			// Returns false when there is no row or when the control is not in the map.
			if (fiscal_data == null)
				return false;
			foreach (KeyValuePair<string, Control> item in fiscal_controls)
			{
				if (item.Value != target_control)
					continue;
				// The column's type decides how the text is read.
				Type type = fiscal_data.Table.Columns[item.Key].DataType;
				string text = target_control.Text.Trim();
				object value = DBNull.Value;
				decimal amount;
				if (target_control is DateTimeControl)
				{
					DateTime date = ((DateTimeControl)target_control).Value;
					// DateTime.MinValue is treated as an empty date and stored as null.
					if (date != DateTime.MinValue)
						value = date;
				}
				else if (type == typeof(decimal))
				{
					// Thousands separators are accepted: "1.234,5" under a Spanish culture gives
					// 1234.5, while "abc" stores null.
					if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out amount))
						value = amount;
				}
				else if (text != string.Empty)
				{
					value = text;
				}
				fiscal_data[item.Key] = value;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rule as 005 FiscalBR: right (even with listed errors) is well formed, wrong with
		/// errors is badly formed, otherwise pending.
		/// </summary>
		private void UpdateFiscalStatus(ValidationResult fiscal_state)
		{
			if (fiscal_data != null && fiscal_state != null)
			{
				// Example: AllRight with two listed errors still gives SUCCESS; not AllRight with
				// no errors stays NOT_PROCESSED.
				FiscalEnums.FiscalStatus status = FiscalEnums.FiscalStatus.NOT_PROCESSED;
				if (fiscal_state.AllRight)
					status = FiscalEnums.FiscalStatus.SUCCESS;
				else if (fiscal_state.ErrorList.Count > 0)
					status = FiscalEnums.FiscalStatus.FAILED;
				fiscal_data.FISCALSTATUS = (int)status;
			}
		}

		private AccountingExpert.InvoiceType GetInvoiceType()
		{
			switch (IdentifyHolder())
			{
				case AccountHolderRole.vendor: return AccountingExpert.InvoiceType.emitida;
				case AccountHolderRole.recipient: return AccountingExpert.InvoiceType.recibida;
				default: return AccountingExpert.InvoiceType.non_defined;
			}
		}

		private AccountHolderRole IdentifyHolder()
		{
			AccountHolderRole account_holder_role = AccountHolderRole.none;

			if (holder != null && fields_collection != null)
			{
				// The vendor NIF is checked first, so when both NIFs equal the holder's, the role
				// is vendor.
				string holder_vat_id = holder["NIF"].ToString().Trim().ToUpper();

				FieldInfo vendor = fields_collection.FindByName(ContamaticaFields.Nif_Proveedor);
				FieldInfo recipient = fields_collection.FindByName(ContamaticaFields.Nif_Destinatario);

				if (vendor != null && holder_vat_id == vendor.Value.Trim().ToUpper())
					account_holder_role = AccountHolderRole.vendor;
				else if (recipient != null && holder_vat_id == recipient.Value.Trim().ToUpper())
					account_holder_role = AccountHolderRole.recipient;
			}

			return account_holder_role;
		}

		/// <summary>
		/// The other party of the invoice in the entity list; a party not in the list is added as
		/// a provisional entity (ID -1), reused while it stays provisional.
		/// </summary>
		private InvoiceFiscalContextData.ENTIDAD_ALRITRARow GetThirdParty()
		{
			InvoiceFiscalContextData.ENTIDAD_ALRITRARow third_party = null;
			AccountHolderRole role = IdentifyHolder();

			if (entities != null && role != AccountHolderRole.none)
			{
				// The third party is the other side: for a vendor holder, the recipient's NIF and
				// name are used.
				FieldInfo nif_field = fields_collection.FindByName(role == AccountHolderRole.vendor ? ContamaticaFields.Nif_Destinatario : ContamaticaFields.Nif_Proveedor);
				FieldInfo name_field = fields_collection.FindByName(role == AccountHolderRole.vendor ? ContamaticaFields.RazonSocial_Destinatario : ContamaticaFields.RazonSocial_Proveedor);
				string nif = nif_field == null ? string.Empty : nif_field.Value.Trim().ToUpper();
				string name = name_field == null ? string.Empty : name_field.Value.Trim().ToUpper();

				// Quotes are doubled for the DataTable filter; an invalid or empty NIF skips the
				// lookup and goes to a provisional row.
				if (nif != string.Empty && InvoiceMetatadaValidator.ValidateCIF(nif))
				{
					DataRow[] found = entities.Select(string.Format("NIF = '{0}'", nif.Replace("'", "''")));
					// With duplicate NIFs, the first match is taken.
					if (found.Length > 0)
						third_party = (InvoiceFiscalContextData.ENTIDAD_ALRITRARow)found[0];
				}

				if (third_party == null)
				{
					// A reused provisional row gets the current NIF and name written over it
					// below.
					if (current_third_party != null && !current_third_party.IsNull("ID") && (int)current_third_party["ID"] < 0)
					{
						third_party = current_third_party;
					}
					else
					{
						third_party = entities.NewENTIDAD_ALRITRARow();
						// A negative ID is what marks a row as provisional for the check above.
						third_party["ID"] = -1;
						entities.AddENTIDAD_ALRITRARow(third_party);
					}
					third_party["NIF"] = nif;
					third_party["NOMBRE"] = name;
				}
			}

			// Remembered even when null, which ends reuse of any provisional row.
			current_third_party = third_party;
			return third_party;
		}

		#endregion metodos privados
	}
}
