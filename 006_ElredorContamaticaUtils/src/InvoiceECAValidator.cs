/*
 * Checks the fiscal data row for one invoice for empty or inconsistent columns, and records a
 * missing-field or wrong-field error for each problem found. Where it can, it also proposes a
 * fill-in value, taken from the recognized invoice fields, from the third-party entity row or from
 * the class's zero defaults. Which columns are checked depends on the invoice type, the
 * intra-community flag and the two modelo switches. Any exception is appended to a log file, and
 * the partly built result is still returned.
 */
using System;
using System.Linq;

using System.Data;
using Elredor.ContamaticaUtils.Data;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Stateless validator; every call builds and returns its own ValidationResult.
    /// </summary>
    public static class InvoiceECAValidator
    {
        /// <summary>
        /// Fallback suggestions, all zero, used when the third party is known but has no value of
        /// its own for that column.
        /// </summary>
        public const Int32 DEFAULT_TIPO_INGRESO = 0;
        public const Int32 DEFAULT_OPERACION_ESPECIFICA = 0;
        public const Int32 DEFAULT_TIPO_GASTO = 0;
        public const Int32 DEFAULT_ORIGEN_GASTO = 0;
        public const Int32 DEFAULT_MODELO_180 = 0;
        public const Int32 DEFAULT_MODELO_190 = 0;

        /// <summary>
        /// Convenience overload that passes false for both modelo switches, so the 180 and 190
        /// columns are never checked through it.
        /// </summary>
        public static ValidationResult Validate(SemanticRegionCollection invoice_data, DataRow fiscal_data, InvoiceFiscalContextData.ENTIDAD_ECARow third_party, AccountingExpert.InvoiceType invoice_type)
        {
            return Validate(invoice_data, fiscal_data, third_party, invoice_type, false, false);
        }
        /// <summary>
        /// Checks run in a fixed order against fiscal_data, each adding at most one error and at
        /// most one suggestion for its own column; invoice_data and third_party only supply
        /// suggested values.
        /// </summary>
        public static ValidationResult Validate(SemanticRegionCollection invoice_data, DataRow fiscal_data, InvoiceFiscalContextData.ENTIDAD_ECARow third_party, AccountingExpert.InvoiceType invoice_type, Boolean use_modelo_180, Boolean use_modelo_190)
        {
            ValidationResult result = new ValidationResult();

            try
            {
                // ¿Proviene de proveedor o de cliente? 
                if (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_PROVEEDORCLIENTE] == DBNull.Value)
                {
                    // The issuer's CIF/NIF recognized on the invoice is offered as the suggestion,
                    // but only when that field exists and is non-empty; otherwise the error stands
                    // alone.
                    result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_PROVEEDORCLIENTE));

                    FieldInfo fi = invoice_data.FindByName(global::Elredor.ContamaticaUtils.FieldInfo.FIELD_ISSUERSCIFNIF);
                    if (fi != null && !String.IsNullOrEmpty(fi.Value))
                    {
                        result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_PROVEEDORCLIENTE, fi.Value);
                    }
                }

                // Tipo de ingreso
                if ((Int32)invoice_type == (Int32)AccountingExpert.InvoiceType.emitida)
                {
                   // Income type and specific operation are only required on issued invoices;
                   // received invoices skip this block entirely.
                   if (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOINGRESO] == DBNull.Value)
                    {
                        result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOINGRESO));

                        // A suggestion is only offered when the third party is present and has a
                        // non-empty NIF; a null third_party leaves the error without a suggestion,
                        // which later makes AllRight false.
                        if (third_party != null && !third_party.IsNIFNull() && !String.IsNullOrEmpty(third_party.NIF))
                        {
                            if (!third_party.IsTIPOINGRESONull())
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOINGRESO, third_party.TIPOINGRESO);
                            }
                            else
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOINGRESO, DEFAULT_TIPO_INGRESO);
                            }
                        }
                    }

                    // Operación específica
                    if (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_OPERACIONESPECIFICA] == DBNull.Value)
                    {
                        // Same pattern as the income type: the entity's own value first, then the
                        // zero default.
                        result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_OPERACIONESPECIFICA));

                        if (third_party != null && !third_party.IsNIFNull() && !String.IsNullOrEmpty(third_party.NIF))
                        {
                            if (!third_party.IsOPERACIONESPECIFICANull())
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_OPERACIONESPECIFICA, third_party.OPERACIONESPECIFICA);
                            }
                            else
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_OPERACIONESPECIFICA, DEFAULT_OPERACION_ESPECIFICA);
                            }
                        }
                    }
                }

                // Tipo de gasto y origen
                if ((Int32)invoice_type == (Int32)AccountingExpert.InvoiceType.recibida)
                {
                    // Expense type and origin are only required on received invoices.
                    if (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOGASTO] == DBNull.Value)
                    {
                        result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOGASTO));

                        if (third_party != null && !third_party.IsNIFNull() && !String.IsNullOrEmpty(third_party.NIF))
                        {
                            if (!third_party.IsTIPOGASTONull())
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOGASTO, third_party.TIPOGASTO);
                            }
                            else
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_TIPOGASTO, DEFAULT_TIPO_GASTO);
                            }
                        }
                    }

                    // The expense origin follows the same rules as the expense type above.
                    if (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_ORIGENGASTO] == DBNull.Value)
                    {
                        result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_ORIGENGASTO));

                        if (third_party != null && !third_party.IsNIFNull() && !String.IsNullOrEmpty(third_party.NIF))
                        {
                            if (!third_party.IsORIGENGASTONull())
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_ORIGENGASTO, third_party.ORIGENGASTO);
                            }
                            else
                            {
                                result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_SUPLIDOS_ORIGENGASTO, DEFAULT_ORIGEN_GASTO);
                            }
                        }
                    }
                }

                // ¿Intracomunitaria? 
                if (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_INTRAC] == DBNull.Value || ((Boolean)fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_INTRAC]) == false)
                {
                    // No tiene que rellenar el IVA Diferido
                    if (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_IVADIFERIDO] != DBNull.Value)
                        result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_IVADIFERIDO));
                }
                else
                {
                    // IVA Diferido
                    Decimal ivaDiferido = fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_IVADIFERIDO] != DBNull.Value ? (Decimal)fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_IVADIFERIDO] : Decimal.MinValue;
                    // Decimal.MaxValue means "no total known". When the invoice has no total-taxes
                    // field, or it is empty, the deferred VAT can never exceed this value, so no
                    // wrong-field error is raised.
                    Decimal taxesAmount = Decimal.MaxValue;

                    // suponiendo que IRPF y IVA sean sobre el total de la factura y no línea a línea
                    FieldInfo fi = invoice_data.FindByName(FieldInfo.FIELD_INVOICETOTALTAXESAMOUNT);
                    if (fi != null && !String.IsNullOrEmpty(fi.Value))
                    {
                        // Convert.ToDecimal parses with the current culture; a non-numeric value
                        // throws, goes to the catch below, and AllRight is never assigned on that
                        // path.
                        taxesAmount = Convert.ToDecimal(fi.Value);
                    }

                    // Decimal.MinValue stands for a null deferred-VAT column, set just above.
                    if (ivaDiferido == Decimal.MinValue)
                    {
                        result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_IVADIFERIDO));
                        // Unlike the issuer check, this only tests fi for null, so an empty
                        // total-taxes string can still be offered as the suggestion. It still
                        // counts toward matching the error.
                        if (fi != null)
                            result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_IVADIFERIDO, fi.Value);
                    }
                    else
                    {
                        // El importe del IVA diferido no puede superar el importe total del IVA
                        if (ivaDiferido > taxesAmount)
                        {
                            // Example: deferred VAT 30 against a total taxes amount of 21 is
                            // flagged; 21 against 21 passes. This error never gets a suggestion.
                            result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_IVADIFERIDO));
                        }
                    }
                }

                // ¿Tratamiento 180?
                if(use_modelo_180 && fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_180] == DBNull.Value)
                {
                    // Only checked when the caller enables modelo 180. An empty flag is always
                    // paired with the zero default, so this check alone never makes AllRight
                    // false.
                    result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_180));
                    result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_180, DEFAULT_MODELO_180);
                }

                // ¿Tratamiento 190?
                if(use_modelo_190 && (fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_190] == DBNull.Value))
                {
                    // Same as the 180 check, for modelo 190.
                    result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_190));
                    result.SuggestedValues.Add(InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_FLAGS_190, DEFAULT_MODELO_190);
                }

                // Each suggestion is added only right after an error for the same column, so the
                // counts are equal exactly when every error got a suggestion. Example: two missing
                // fields, both with suggestions, gives 2 == 2 and true; adding one wrong-field
                // error gives 3 against 2 and false. No errors gives 0 == 0 and true.
                result.AllRight = (result.ErrorList.Count == result.SuggestedValues.Count);

            }
            catch (Exception ex)
            {
                // The path is built by string concatenation with a backslash, next to the
                // application's base directory.
                String logPath = AppDomain.CurrentDomain.BaseDirectory + @"\VALIDATESATAFRA.LOG";
                // Logs the row's code column, then the exception message and stack trace,
                // appending to any earlier entries. If this line itself throws, that exception
                // leaves the method.
                System.IO.File.AppendAllText(logPath, fiscal_data[InvoiceFiscalContextData.TB_FACTURASPARAVALIDARRow.COLUMN_CODIGO] + System.Environment.NewLine + ex.Message + System.Environment.NewLine + ex.StackTrace);
            }

            // Returned even after a caught exception, carrying whatever errors and suggestions
            // were added before the failure.
            return result;
        }
    }
}
