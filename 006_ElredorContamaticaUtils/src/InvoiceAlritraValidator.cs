/*
 * Checks that the fiscal classification fields of an invoice's fiscal-data row are filled in, and
 * proposes values for the missing ones in a ValidationResult. Every missing field records an
 * error. Its suggestion comes from a recognized invoice field, from the third party's stored
 * value, or from a default constant chosen by the period's regime. Sales and purchases check
 * different sets of fields. Withholding-guarantee values, when present, are compared with the
 * invoice base. The result is all right only when every error received a suggestion.
 */
using System;
using System.Data;
using Elredor.ContamaticaUtils.Data;

using InvoicePeriodRow = Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.PERIODO_ENTIDADRow;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Holds no state: all members are static or constant.
    /// </summary>
    public class InvoiceAlritraValidator
    {
        #region Constants

        /// <summary>
        /// Suggested for REGTERAPLICABLEINGRESO when the third party has a NIF but no stored
        /// TIPOINGRESO.
        /// </summary>
        public const string DEFAULT_TIPO_INGRESO = "08"; //IVA sobre operaciones corrientes
        /// <summary>
        /// Suggested for TIPOGASTO on purchases whose third party has a NIF but no stored value.
        /// </summary>
        public const string DEFAULT_TIPO_GASTO = "14"; //Inversiones y Gastos
        /// <summary>
        /// Serves as the default for both CLAVEOPERACIONINGRESO and CLAVEOPERACIONGASTO.
        /// </summary>
        public const string DEFAULT_CLAVE_OPERACION = "#"; //Factura Normal

        /// <summary>
        /// These are the sales operation-type defaults; period_row's tipo decides which one is
        /// suggested, as the enum below shows.
        /// </summary>
        public const string DEFAULT_TIPO_OPERACION_INGRESO = "1210"; //Régimen General
        public const string DEFAULT_TIPO_OPERACION_INGRESO_SIMPLIFICADO = "1310"; //Régimen simplificado
        public const string DEFAULT_TIPO_OPERACION_INGRESO_RECARGO = ""; //Régimen de Recargo de Equivalencia

        /// <summary>
        /// Purchase counterparts of the sales defaults, chosen the same way.
        /// </summary>
        public const string DEFAULT_TIPO_OPERACION_GASTO = "2210"; //Régimen General
        public const string DEFAULT_TIPO_OPERACION_GASTO_SIMPLIFICADO = "2310"; //Régimen simplificado
        public const string DEFAULT_TIPO_OPERACION_GASTO_RECARGO = ""; //Régimen de Recargo de Equivalencia
        #endregion //Constants

        /// <summary>
        /// Only the numeric values matter, because they are compared as text with
        /// period_row["tipo"]. Simplificado matches "2" and RecargoEquivalencia matches "3".
        /// Anything else, including "0", "1" or no period row, falls back to the general default.
        /// </summary>
        private enum Exceptions { Exento, General, Simplificado, RecargoEquivalencia };

        /// <summary>
        /// fiscal_data must contain every column read below, since indexing a DataRow by a missing
        /// name throws. third_party and period_row may be null, which suppresses suggestions or
        /// selects the general default. An invoice type other than emitida or recibida checks only
        /// TIPOINGRESO and the guarantee values.
        /// </summary>
        public static ValidationResult Validate(DataRow period_row, SemanticRegionCollection invoice_data, DataRow fiscal_data, InvoiceFiscalContextData.ENTIDAD_ALRITRARow third_party, AccountingExpert.InvoiceType invoice_type)
        {
            ValidationResult validation_result = new ValidationResult();

            // TIPOINGRESO
            if (fiscal_data["TIPOINGRESO"] == DBNull.Value)
            {
                validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, "TIPOINGRESO"));
                // TIPOINGRESO is checked for every invoice type. Its suggestion is the raw text of
                // the invoice's CODIGOTIPOIVA field and needs no third party.
                FieldInfo base_imponible_fi = invoice_data.FindByName("CODIGOTIPOIVA");
                if (base_imponible_fi != null && !string.IsNullOrEmpty(base_imponible_fi.Value))
                {
                    validation_result.SuggestedValues.Add("TIPOINGRESO", base_imponible_fi.Value);
                }

            }

            // PARA VENTAS
            if (invoice_type == AccountingExpert.InvoiceType.emitida)
            {
                // REGTERAPLICABLEINGRESO
                if (fiscal_data["REGTERAPLICABLEINGRESO"] == DBNull.Value)
                {
                    validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, "REGTERAPLICABLEINGRESO"));
                    // Suggestions here need a third party with a non-empty NIF. Without one, the
                    // error stands alone and AllRight ends false.
                    if (third_party != null && !third_party.IsNIFNull() && !string.IsNullOrEmpty(third_party.NIF))
                    {
                        if (!third_party.IsTIPOINGRESONull())
                        {
                            validation_result.SuggestedValues.Add("REGTERAPLICABLEINGRESO", third_party.TIPOINGRESO);
                        }
                        else
                        {
                            validation_result.SuggestedValues.Add("REGTERAPLICABLEINGRESO", DEFAULT_TIPO_INGRESO);
                        }
                    }
                }


                //TIPOOPERACIONINGRESO
                if (fiscal_data["TIPOOPERACIONINGRESO"] == DBNull.Value)
                {
                    validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, "TIPOOPERACIONINGRESO"));
                    if (third_party != null && !third_party.IsNIFNull() && !string.IsNullOrEmpty(third_party.NIF))
                    {
                        if (!third_party.IsTIPOOPERACIONINGRESONull())
                        {
                            validation_result.SuggestedValues.Add("TIPOOPERACIONINGRESO", third_party.TIPOOPERACIONINGRESO);
                        }
                        else
                        {

                            // Traced: a tipo of "2" gives 1310, "3" gives
                            // DEFAULT_TIPO_OPERACION_INGRESO_RECARGO, and any other value, or no
                            // period row, gives 1210.
                            if (period_row != null && Convert.ToString(period_row["tipo"]) == ((int)Exceptions.Simplificado).ToString())
                                validation_result.SuggestedValues.Add("TIPOOPERACIONINGRESO", DEFAULT_TIPO_OPERACION_INGRESO_SIMPLIFICADO);
                            else if (period_row != null && Convert.ToString(period_row["tipo"]) == ((int)Exceptions.RecargoEquivalencia).ToString())
                                validation_result.SuggestedValues.Add("TIPOOPERACIONINGRESO", DEFAULT_TIPO_OPERACION_INGRESO_RECARGO);
                            else
                                validation_result.SuggestedValues.Add("TIPOOPERACIONINGRESO", DEFAULT_TIPO_OPERACION_INGRESO);
                        }
                    }
                }

                //CLAVEOPERACIONINGRESO
                if (fiscal_data["CLAVEOPERACIONINGRESO"] == DBNull.Value)
                {
                    validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, "CLAVEOPERACIONINGRESO"));
                    if (third_party != null && !third_party.IsNIFNull() && !string.IsNullOrEmpty(third_party.NIF))
                    {
                        if (!third_party.IsCLAVEOPERACIONINGRESONull())
                        {
                            validation_result.SuggestedValues.Add("CLAVEOPERACIONINGRESO", third_party.CLAVEOPERACIONINGRESO);
                        }
                        else
                        {
                            validation_result.SuggestedValues.Add("CLAVEOPERACIONINGRESO", DEFAULT_CLAVE_OPERACION);
                        }
                    }
                }
            }

            // PARA COMPRAS
            if (invoice_type == AccountingExpert.InvoiceType.recibida)
            {
                //TIPOGASTO
                if (fiscal_data["TIPOGASTO"] == DBNull.Value)
                {
                    // The purchase checks mirror the sales ones field for field, with the same NIF
                    // condition on the third party.
                    validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, "TIPOGASTO"));
                    if (third_party != null && !third_party.IsNIFNull() && !string.IsNullOrEmpty(third_party.NIF))
                    {
                        if (!third_party.IsTIPOGASTONull())
                        {
                            validation_result.SuggestedValues.Add("TIPOGASTO", third_party.TIPOGASTO);
                        }
                        else
                        {
                            validation_result.SuggestedValues.Add("TIPOGASTO", DEFAULT_TIPO_GASTO);
                        }
                    }
                }

                //TIPOOPERACIONGASTO
                if (fiscal_data["TIPOOPERACIONGASTO"] == DBNull.Value)
                {
                    validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, "TIPOOPERACIONGASTO"));
                    if (third_party != null && !third_party.IsNIFNull() && !string.IsNullOrEmpty(third_party.NIF))
                    {
                        if (!third_party.IsTIPOOPERACIONGASTONull())
                        {
                            validation_result.SuggestedValues.Add("TIPOOPERACIONGASTO", third_party.TIPOOPERACIONGASTO);
                        }
                        else
                        {

                            // Same regime choice as for sales: "2" gives 2310, "3" gives the
                            // recargo constant, and anything else gives 2210.
                            if (period_row != null && Convert.ToString(period_row["tipo"]) == ((int)Exceptions.Simplificado).ToString())
                                validation_result.SuggestedValues.Add("TIPOOPERACIONGASTO", DEFAULT_TIPO_OPERACION_GASTO_SIMPLIFICADO);
                            else if (period_row != null && Convert.ToString(period_row["tipo"]) == ((int)Exceptions.RecargoEquivalencia).ToString())
                                validation_result.SuggestedValues.Add("TIPOOPERACIONGASTO", DEFAULT_TIPO_OPERACION_GASTO_RECARGO);
                            else
                                validation_result.SuggestedValues.Add("TIPOOPERACIONGASTO", DEFAULT_TIPO_OPERACION_GASTO);
                        }
                    }
                }

                //CLAVEOPERACIONGASTO
                if (fiscal_data["CLAVEOPERACIONGASTO"] == DBNull.Value)
                {
                    validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, "CLAVEOPERACIONGASTO"));
                    if (third_party != null && !third_party.IsNIFNull() && !string.IsNullOrEmpty(third_party.NIF))
                    {
                        if (!third_party.IsCLAVEOPERACIONGASTONull())
                        {
                            validation_result.SuggestedValues.Add("CLAVEOPERACIONGASTO", third_party.CLAVEOPERACIONGASTO);
                        }
                        else
                        {
                            validation_result.SuggestedValues.Add("CLAVEOPERACIONGASTO", DEFAULT_CLAVE_OPERACION);
                        }
                    }
                }
            }

            // Comprobaciones generales

            // PORCENTAJERETGARANTIA && IMPORTERETGARANTIA
            if (fiscal_data["PORCENTAJERETGARANTIA"] != DBNull.Value ||
                fiscal_data["IMPORTERETGARANTIA"] != DBNull.Value)
            {
                // Starting at Decimal.MaxValue means no guarantee value can exceed the limit, so a
                // missing or unreadable BASEIMPONIBLE produces no error.
                Decimal base_imponible = Decimal.MaxValue;
                // The base is looked up by name alone, without a group number, and the value found
                // is used as the limit.
                FieldInfo base_imponible_fi = invoice_data.FindByName("BASEIMPONIBLE");
                if (base_imponible_fi != null && !string.IsNullOrEmpty(base_imponible_fi.Value))
                {
                    // Text that cannot be read leaves the limit at Decimal.MaxValue, as the other
                    // validator's TryParse does.
                    Decimal parsed_base_imponible;
                    if (Decimal.TryParse(base_imponible_fi.Value, out parsed_base_imponible))
                        base_imponible = parsed_base_imponible;
                }
                
                // PORCENTAJERETGARANTIA
                if (fiscal_data["PORCENTAJERETGARANTIA"] != DBNull.Value)
                {
                    // The unboxing cast needs the column to hold a Decimal; a column of another
                    // numeric type would throw InvalidCastException.
                    Decimal porcentaje_garantia = (fiscal_data["PORCENTAJERETGARANTIA"] != DBNull.Value) ? (Decimal)fiscal_data["PORCENTAJERETGARANTIA"] : Decimal.MinValue;

                    // For example, with a base of 1000 a value of 1200 is flagged and 1000 is not,
                    // since only a strictly greater value fails. No suggestion is added, so this
                    // error always leaves AllRight false.
                    if (porcentaje_garantia > base_imponible)
                    {
                        // PORCENTAJERETGARANTIA debe ser menor o igual que BASEIMPONIBLE
                        validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, "PORCENTAJERETGARANTIA"));
                    }
                }

                // IMPORTERETGARANTIA
                if (fiscal_data["IMPORTERETGARANTIA"] != DBNull.Value)
                {
                    Decimal importe_garantia = (fiscal_data["IMPORTERETGARANTIA"] != DBNull.Value) ? (Decimal)fiscal_data["IMPORTERETGARANTIA"] : Decimal.MinValue;

                    // The amount gets the same strict comparison against the base. Both checks can
                    // fail together and add two errors.
                    if (importe_garantia > base_imponible)
                    {
                        // IMPORTERETGARANTIA debe ser menor o igual que BASEIMPONIBLE
                        validation_result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, "IMPORTERETGARANTIA"));
                    }
                }
            }

            //Propagate the conclusion
            validation_result.AllRight = validation_result.ErrorList.Count == validation_result.SuggestedValues.Count;

            // Every suggestion above is added right after its own error, so equal counts mean
            // every error received one. Zero errors also gives true.
            return validation_result;
        }
    }
}
