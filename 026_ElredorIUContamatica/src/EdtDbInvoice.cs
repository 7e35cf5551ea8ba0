/*
 * Holds, as const strings, the names SemanticDocumentClientEditor matches against: control names,
 * account names, table and column names, DataView filter and sort pieces, and message texts.
 * Several entries are composite formats to be filled with string.Format, such as with a tax line
 * number or a filtered value. Several entries reuse ContamaticaFields so the semantic field names
 * stay in one place.
 */
namespace Elredor.IUContamatica
{
    /// <summary>
    /// Names used by SemanticDocumentClientEditor: its control names and patterns, the account
    /// names of InvoiceAccountingValidator (Starts.CUENTA*), the columns of InvoiceEntries and of
    /// InvoiceContextData (ENTIDAD, SUBCTA), the bound control properties and its messages.
    /// </summary>
    public static class EdtDbInvoice
    {
        // Control names of the accounting panel.
        public const string c_fieldPrefix = "txt";
        public const string c_compositeFieldPrefix = "dataEntry_";
        public const string c_SUBCTA_CONTROL = "Subcta";
        public const string c_BI = "txtSubctaImporte";
        public const string c_TAX = "txtSubctaIva";
        public const string c_REC_EQUIV = "txtSubctaRec";
        public const string c_RET = "txtSubctaRetencion";
        /// <summary>
        /// Tax line controls carry the line number at the end, as in "txtSubctaIva2". The next
        /// pattern, formatted with 4, reads "^(.+?)([1-4])$" and splits that name into
        /// "txtSubctaIva" and "2".
        /// </summary>
        public const string c_SUBCTA = "txtSubctaTercero";
        /// <summary>Splits a name into its base (group 1) and tax line 1..{0} (group 2).</summary>
        public const string c_REX_CONTROL_NAME_ACCOUNT_PATTERN = "^(.+?)([1-{0}])$";

        // Invoice controls of each tax line (SemanticDocumentEditor).
        public const string c_BASE_CONTROL = "txtBase";
        public const string c_TAX_RATE_CONTROL = "txtPorImp";
        public const string c_TAX_AMOUNT_CONTROL = "txtTotalImp";
        public const string c_REC_RATE_CONTROL = "txtPorRecEquiv";
        public const string c_REC_AMOUNT_CONTROL = "txtTotalRecEquiv";
        public const string c_RET_RATE_CONTROL = "txtPorRetencion";
        public const string c_RET_AMOUNT_CONTROL = "txtTotalRetencion";
        public const string c_TOTAL_CONTROL = "txtImporte_Factura";

        // Account names given by InvoiceAccountingValidator (Starts.CUENTA*): base and line.
        public const string c_AMOUNT_ACCOUNT = "CuentaBaseImponible_";
        public const string c_TAX_ACCOUNT = "CuentaIva_";
        public const string c_REC_EQUIV_ACCOUNT = "CuentaRecargo_";
        public const string c_RET_ACCOUNT = "CuentaRetencion_";
        public const string c_TOTAL_ACCOUNT = "CuentaTotal";
        /// <summary>
        /// Formatting these with a line number gives the account name of that line: c_TAX_LINE with
        /// 2 gives "CuentaIva_2". c_TOTAL_ACCOUNT has no line part.
        /// </summary>
        public const string c_AMOUNT_LINE = c_AMOUNT_ACCOUNT + "{0}";
        public const string c_TAX_LINE = c_TAX_ACCOUNT + "{0}";
        public const string c_REC_EQUIV_LINE = c_REC_EQUIV_ACCOUNT + "{0}";
        public const string c_RET_LINE = c_RET_ACCOUNT + "{0}";

        // Semantic fields of the invoice.
        public const string c_AMOUNT = ContamaticaFields.BaseImponible;
        public const string c_type = ContamaticaFields.PorcentajeImpuesto;
        public const string c_tax = ContamaticaFields.CuotaImpuesto;
        public const string c_VATIdVendor = ContamaticaFields.Nif_Proveedor;
        public const string c_NameVendor = ContamaticaFields.RazonSocial_Proveedor;
        public const string c_VATIdRecipient = ContamaticaFields.Nif_Destinatario;
        public const string c_NameRecipient = ContamaticaFields.RazonSocial_Destinatario;

        // InvoiceEntries.
        public const string c_ASIENTO_table_name = "ASIENTO";
        public const string c_FK_id_asiento = "ASIENTO_Id";
        public const string c_id_asiento = "TOTAL_Id";
        public const string c_NDIM_num_linea = "BI_Id";
        public const string c_BI_row_id = "NUM_LINEA";
        public const string c_CODSUBCTA = "COD_SUBCTA";
        /// <summary>
        /// This is a DataView row filter on the BI_Id column; with 3 it reads "BI_Id = 3".
        /// </summary>
        public const string c_rowNum_filter = c_NDIM_num_linea + " = {0}";
        /// <summary>
        /// The leading space lets it be appended to a column name, as in "FECHA ASC".
        /// </summary>
        public const string c_SORT_ASC = " ASC";
        public const string c_FECHA = "FECHA";
        public const string c_TIPO_ASIENTO = "TIPO_ASIENTO";
        public const string c_TIPO_ASIENTO_NORMAL = "TIPO_ASIENTO_NORMAL";
        public const string c_TIPO_ASIENTO_STR = "TIPO_ASIENTO_STR";
        public const string c_TIPO_ASIENTO_STR1 = "TIPO_ASIENTO_STR1";

        // InvoiceContextData.ENTIDAD.
        public const string c_entityId = "ID";
        public const string c_entityVatIdIVA = ContamaticaFields.NIF;
        public const string c_entityDescription = ContamaticaFields.RazonSocial;
        public const string c_TIPO = "IDESTADOREGISTRO";
        public const string c_ADDRESS = "DIRECCION";
        public const string c_CITY = "POBLACION";
        public const string c_STATE = "PROVINCIA";
        public const string c_ZIP_CODE = "CODPOSTAL";
        public const string c_COUNTRY = "PAIS";
        public const string c_PHONE1 = "TELEFONO1";
        public const string c_EMAIL = "EMAIL";
        public const string c_WEB = "WEB";
        public const string c_FAX = "FAX";
        /// <summary>
        /// A ready row filter that keeps the entity rows whose ESTITULAR is 1.
        /// </summary>
        public const string c_ROLERow_Vendedor = "ESTITULAR = 1";
        /// <summary>
        /// With "B12345678" this gives "NIF = 'B12345678'". The value sits inside single quotes, as
        /// string literals do in DataColumn expressions.
        /// </summary>
        public const string c_entityVatIdFilter = c_entityVatIdIVA + " = '{0}'";

        // InvoiceContextData.SUBCTA.
        public const string c_SUBCTA_CODE = "CODIGO";
        public const string c_TITULO = "DESCRIPCION";
        public const string c_SUBCTA_FILTER = c_SUBCTA_CODE + " = '{0}'";
        /// <summary>
        /// Matches the digits at the start of a text: in "4300 - Clientes" it matches "4300".
        /// </summary>
        public const string c_REX_CODE_FORMAT = @"^\d+";
        /// <summary>
        /// Joins two values with a dash: ("4300", "Clientes") gives "4300 - Clientes".
        /// </summary>
        public const string c_tooltip_SUBCT = "{0} - {1}";

        // Bound control properties (DataRowBindingManager).
        public const string c_cell_DEL_VALUE = "Text";
        /// <summary>
        /// Checked is the property bound on check boxes, and SelectedIndex the one bound on combo
        /// and list boxes.
        /// </summary>
        public const string c_cell_CHECK = "Checked";
        public const string c_cell_SELECTED_INDEX = "SelectedIndex";

        // Texts.
        public const string c_accountDataGridCaption = "Subcuentas";
        public const string c_errorMissingHolderAccount = "No existe la entidad titular de las cuentas.";
        /// <summary>
        /// This text ends in ": " for the error text that follows. c_errorEntriesContent begins
        /// with a line break, so the content it introduces starts on a new line.
        /// </summary>
        public const string c_errorLoadingEntries = "Error al cargar los asientos: ";
        public const string c_errorEntriesContent = "\r\nContenido: ";
    }
}
