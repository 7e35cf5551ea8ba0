/*
 * Turns the invoice metadata DataSet into plain values for the accounting code: invoice fields
 * become text, and tax lines become tipo_Tax structs whose fields say whether a value was present.
 * Table and column names come from enum member names through ToString, so renaming a member
 * changes what is looked up. Missing tables, rows or columns give empty results instead of
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Reads the accounting metadata of an invoice (schema Schemas/AccountingMetaDataSchema.xsd): the
    /// invoice fields of table "invoice" and the tax lines ("tax") listed under taxOutput and taxWithHeld.
    /// </summary>
    public static class AccountingTransformer
    {
        public const string INVOICE_TABLE = "invoice";

        /// <summary>
        /// Member names are used as column names of the invoice table.
        /// </summary>
        public enum accountingMetadataFields
        {
            date,
            concept,
            documentNumber,
            serie,
            totalAmount,
            vendorVATID,
            recipientVATID
        }

        /// <summary>
        /// Member names are table names: tax is the table of tax lines, and the other two are its
        /// parent tables.
        /// </summary>
        public enum accountingMetadataListFields
        {
            tax,
            taxOutput,
            taxWithHeld
        }

        /// <summary>
        /// A default instance has is_empty false and valor 0. GetDecimalField sets is_empty to true
        /// first, so an unread field never looks like a real zero.
        /// </summary>
        public struct tax_decimal_field
        {
            public decimal valor;
            public bool is_empty;
        }

        public struct tipo_Tax
        {
            public tax_decimal_field TaxableBase;
            public tax_decimal_field TaxRate;
            public tax_decimal_field TaxAmount;
            public tax_decimal_field TaxRateRecargo;
            public tax_decimal_field TaxAmountRecargo;
            /// <summary>
            /// Set by GetMetadataTaxes to the DataRow the values were read from.
            /// </summary>
            public object tag;
        }

        /// <summary>
        /// Text of an invoice field; empty when the table, the row or the value is missing.
        /// </summary>
        public static string GetAccountingFieldFromMetadata(DataSet metadata, accountingMetadataFields field)
        {
            // DataTableCollection gives null for an unknown name, which the next check turns into
            // empty text.
            DataTable invoice = metadata.Tables[INVOICE_TABLE];
            if (invoice == null || invoice.Rows.Count == 0 || !invoice.Columns.Contains(field.ToString()))
                return string.Empty;
            // Only the first row is read, and DBNull gives an empty string.
            return invoice.Rows[0][field.ToString()].ToString();
        }

        /// <summary>
        /// The tax lines of a list: for taxOutput and taxWithHeld the "tax" rows nested in that list,
        /// for tax every tax line.
        /// </summary>
        public static IEnumerable<tipo_Tax> GetMetadataTaxes(DataSet metadata, accountingMetadataListFields list)
        {
            // This is an iterator: nothing is read until the result is enumerated, and an absent
            // table just ends the sequence.
            DataTable taxes = metadata.Tables[accountingMetadataListFields.tax.ToString()];
            if (taxes == null)
                yield break;
            List<DataRow> rows = new List<DataRow>();
            if (list == accountingMetadataListFields.tax)
            {
                foreach (DataRow row in taxes.Rows)
                    rows.Add(row);
            }
            else
            {
                DataTable parent = metadata.Tables[list.ToString()];
                if (parent == null)
                    yield break;
                // Only relations whose child is the tax table count. The child rows of each parent
                // row are added in parent-row order.
                foreach (DataRelation relation in parent.ChildRelations)
                {
                    if (relation.ChildTable != taxes)
                        continue;
                    foreach (DataRow parentRow in parent.Rows)
                        rows.AddRange(parentRow.GetChildRows(relation));
                }
            }
            foreach (DataRow row in rows)
            {
                tipo_Tax tax = new tipo_Tax();
                tax.TaxableBase = GetDecimalField(row, "TaxableBase");
                tax.TaxRate = GetDecimalField(row, "TaxRate");
                tax.TaxAmount = GetDecimalField(row, "TaxAmount");
                tax.TaxRateRecargo = GetDecimalField(row, "TaxRateRecargo");
                tax.TaxAmountRecargo = GetDecimalField(row, "TaxAmountRecargo");
                tax.tag = row;
                yield return tax;
            }
        }

        private static tax_decimal_field GetDecimalField(DataRow row, string column)
        {
            tax_decimal_field field = new tax_decimal_field();
            field.is_empty = true;
            if (row.Table.Columns.Contains(column) && row[column] != DBNull.Value)
            {
                // Example: stored text "1,234.50" and the number 1234.5 both parse as 1234.5. Text
                // such as "21%" fails, which leaves is_empty true and valor 0.
                field.is_empty = !decimal.TryParse(Convert.ToString(row[column], CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out field.valor);
            }
            return field;
        }
    }
}
