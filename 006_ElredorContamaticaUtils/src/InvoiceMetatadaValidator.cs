/*
 * Validates invoice fields and gathers every problem into one ValidationResult rather than
 * stopping at the first. Validate checks date and number, then both tax identifiers through
 * ValidateVatId with an optional match against the owner's, then each tax-base group, where
 * CheckTax compares every tax amount with base times rate and returns the figure added to a
 * running total, and last the stated total against that sum. TryGetAmount is the single parser
 * from field text to decimal, shared with MetadataToTaxgroupList. The identifier and date helpers
 * are public and usable on their own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Validates the semantic fields of an invoice: date, number, tax identifiers, the amounts of each
    /// tax-base group (base x rate = amount) and the total (bases + VAT + surcharge - withholding).
    /// A wrong amount gets the computed value as suggestion.
    /// </summary>
    public class InvoiceMetatadaValidator
    {
        /// <summary>
        /// Fourteen equals the longest identifier the EU-style pattern in ValidateCIF accepts: two
        /// letters followed by at most twelve letters or digits.
        /// </summary>
        public const int MAX_NIF_LENGTH = 14;

        /// <summary>Largest difference accepted between an amount and the one computed from its base.</summary>
        public const decimal AMOUNT_TOLERANCE = 0.02m;

        /// <summary>
        /// GetInvoiceType casts the parsed integer straight to this enum, so a number outside 0 to
        /// 4 yields an unnamed value, which Validate treats as neither Ticket nor SimplifiedTicket.
        /// </summary>
        public enum InvoiceTypes
        {
            Estandard = 0,
            Rectificative = 1,
            SimplifiedTicket = 2,
            Ticket = 3,
            TERCERO_EMITIDA = 4
        }

        /// <summary>
        /// The rates of one tax-base group; -1 where the group has no such tax.
        /// </summary>
        public class TaxGroup
        {
            /// <summary>
            /// -1 marks a rate absent from the group; MetadataToTaxgroupList overwrites it only
            /// when the rate field parses as a number.
            /// </summary>
            public decimal VatRate = -1;
            public decimal RecRate = -1;
            public decimal DiscountRate = -1;

            public bool IsEmpty()
            {
                return VatRate == -1 && RecRate == -1 && DiscountRate == -1;
            }
        }

        /// <summary>
        /// Parses the XML into fields and validates without an owner row, so the check that the
        /// owner's identifier appears on the invoice is skipped.
        /// </summary>
        public static ValidationResult Validate(Stream xml_metadata, ContamaticaUserProfileOptions user_profile)
        {
            return Validate(new SemanticRegionCollection(xml_metadata), null, user_profile);
        }

        /// <summary>
        /// holder is the owner company's entity row (column NIF); when given, one of the two tax
        /// identifiers of the invoice must be its own.
        /// </summary>
        public static ValidationResult Validate(SemanticRegionCollection fields, DataRow holder, ContamaticaUserProfileOptions user_profile)
        {
            ValidationResult result = new ValidationResult();
            // Without fields there is nothing to check: one Fatal error with an empty field name
            // is returned at once, and the confidence figures keep their defaults.
            if (fields == null || fields.IndexFields == null)
            {
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.Fatal, string.Empty));
                result.AllRight = false;
                return result;
            }
            if (user_profile == null)
                user_profile = new ContamaticaUserProfileOptions();

            DateTime date = DateTime.MinValue;
            FieldInfo field = fields.FindField(SemanticRegionCollection.InvoiceFields.InvoiceDate);
            if (field == null || string.IsNullOrEmpty(field.Value))
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, SemanticRegionCollection.InvoiceFields.InvoiceDate.ToString()));
            else if (!InferDateFromString(field.Value, ref date))
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, SemanticRegionCollection.InvoiceFields.InvoiceDate.ToString()));

            field = fields.FindField(SemanticRegionCollection.InvoiceFields.InvoiceNumber);
            if (field == null || string.IsNullOrEmpty(field.Value))
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, SemanticRegionCollection.InvoiceFields.InvoiceNumber.ToString()));

            // Tickets and simplified tickets need no recipient identifier, so for them an empty
            // recipient adds no error.
            bool ticket = GetInvoiceType(fields) == InvoiceTypes.Ticket || GetInvoiceType(fields) == InvoiceTypes.SimplifiedTicket;
            string vendor = ValidateVatId(fields, SemanticRegionCollection.InvoiceFields.InvoiceVendorVATID, true, result);
            string recipient = ValidateVatId(fields, SemanticRegionCollection.InvoiceFields.InvoiceRecipientVATID, !ticket, result);
            // The owner check needs both identifiers; if either is missing it is skipped. An
            // invalid but non-empty identifier is still compared, because ValidateVatId returns it
            // upper-cased whether or not it passed ValidateCIF.
            if (holder != null && holder.Table.Columns.Contains(Starts.CIFNIFTERCERO) && vendor != null && recipient != null)
            {
                string holder_nif = Convert.ToString(holder[Starts.CIFNIFTERCERO]).Trim().ToUpper();
                if (holder_nif != string.Empty && vendor != holder_nif && recipient != holder_nif)
                {
                    // When neither identifier is the owner's, the error is filed against the side
                    // the owner is expected on: vendor for tickets, recipient otherwise.
                    string holder_field = (ticket ? SemanticRegionCollection.InvoiceFields.InvoiceVendorVATID : SemanticRegionCollection.InvoiceFields.InvoiceRecipientVATID).ToString();
                    result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, holder_field));
                }
            }

            // computed_total accumulates, group by group, net plus VAT plus surcharge minus
            // retention, using the computed tax wherever CheckTax found the stated one wrong.
            // Example: net 100, VAT 21 at 21%, retention 15 at 15% gives 100 + 21 - 15 = 106.
            decimal computed_total = 0;
            bool any_group = false;
            for (int group = 1; group <= InvoiceAccountingValidator.MAX_TAG_GROUPS; group++)
            {
                decimal net;
                // A group without a parseable net amount is skipped entirely, so its tax fields
                // are not checked even when they hold values.
                if (!TryGetAmount(fields, SemanticRegionCollection.InvoiceFields.NetAmount, group, out net))
                    continue;
                any_group = true;
                computed_total += net;
                computed_total += CheckTax(fields, net, SemanticRegionCollection.InvoiceFields.VatRate, SemanticRegionCollection.InvoiceFields.VatAmount, group, user_profile, result);
                // Surcharge and retention are only checked and counted when the profile enables
                // them.
                if (user_profile.GetUseRecargo())
                    computed_total += CheckTax(fields, net, SemanticRegionCollection.InvoiceFields.RecRate, SemanticRegionCollection.InvoiceFields.RecAmount, group, user_profile, result);
                if (user_profile.GetUseRetencion())
                    computed_total -= CheckTax(fields, net, SemanticRegionCollection.InvoiceFields.DiscountRate, SemanticRegionCollection.InvoiceFields.DiscountAmount, group, user_profile, result);
            }

            decimal total;
            string total_name = SemanticRegionCollection.InvoiceFields.TotalAmount.ToString();
            if (!TryGetAmount(fields, SemanticRegionCollection.InvoiceFields.TotalAmount, 0, out total))
            {
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, total_name));
                // A total is suggested only when some group gave a net amount, since otherwise
                // computed_total is just 0.
                if (any_group && user_profile.GetAllowAmountSugestions())
                    result.SuggestedValues[total_name] = computed_total.ToString(CultureInfo.CurrentCulture);
            }
            else if (any_group && Math.Abs(total - computed_total) > AMOUNT_TOLERANCE)
            {
                // With the 0.02 tolerance, a stated total of 106.02 against a computed 106 passes
                // and 106.03 fails.
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, total_name));
                if (user_profile.GetAllowAmountSugestions())
                    result.SuggestedValues[total_name] = computed_total.ToString(CultureInfo.CurrentCulture);
            }

            List<int> confidences = fields.Names.Select(name => fields.FindByName(name).Confidence).ToList();
            if (confidences.Count > 0)
            {
                // Average gives a double that Math.Round rounds to even at midpoints, so
                // confidences 70 and 71 give 70.
                result.AverageConfidence = (int)Math.Round(confidences.Average());
                result.MaxConfidence = confidences.Max();
                result.MinConfidence = confidences.Min();
            }

            result.AllRight = result.ErrorList.Count == 0;
            return result;
        }

        /// <summary>
        /// The rates of each tax-base group, from the first to the last one holding any value.
        /// </summary>
        public static List<TaxGroup> MetadataToTaxgroupList(SemanticRegionCollection fields, ContamaticaUserProfileOptions user_profile)
        {
            List<TaxGroup> groups = new List<TaxGroup>();
            int last = 0;
            for (int group = 1; group <= InvoiceAccountingValidator.MAX_TAG_GROUPS; group++)
            {
                TaxGroup tax_group = new TaxGroup();
                decimal value;
                if (TryGetAmount(fields, SemanticRegionCollection.InvoiceFields.VatRate, group, out value))
                    tax_group.VatRate = value;
                // With no profile, surcharge and retention rates are always read; with a profile,
                // only when it enables them.
                if ((user_profile == null || user_profile.GetUseRecargo()) && TryGetAmount(fields, SemanticRegionCollection.InvoiceFields.RecRate, group, out value))
                    tax_group.RecRate = value;
                if ((user_profile == null || user_profile.GetUseRetencion()) && TryGetAmount(fields, SemanticRegionCollection.InvoiceFields.DiscountRate, group, out value))
                    tax_group.DiscountRate = value;
                groups.Add(tax_group);
                if (!tax_group.IsEmpty() || TryGetAmount(fields, SemanticRegionCollection.InvoiceFields.NetAmount, group, out value))
                    last = group;
            }
            // Groups after last are dropped, but empty groups before it stay, so list index i is
            // group i + 1. Example: values only in groups 1 and 3 give three entries, the second
            // all -1; no values at all give an empty list.
            groups.RemoveRange(last, groups.Count - last);
            return groups;
        }

        /// <summary>
        /// Finds a date in the text (day/month/year with '/', '-' or '.', or year-month-day).
        /// </summary>
        public static bool InferDateFromString(string text, ref DateTime date)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            // The year-first form is tried first, because the day-first pattern would otherwise
            // match inside it and read the last two digits of a four-digit year as the day.
            // Neither pattern is anchored, so the date may sit anywhere in the text.
            Match match = Regex.Match(text, @"(\d{4})[-/.](\d{1,2})[-/.](\d{1,2})");
            int day, month, year;
            if (match.Success)
            {
                year = int.Parse(match.Groups[1].Value);
                month = int.Parse(match.Groups[2].Value);
                day = int.Parse(match.Groups[3].Value);
            }
            else
            {
                match = Regex.Match(text, @"(\d{1,2})[-/.](\d{1,2})[-/.](\d{2,4})");
                if (!match.Success)
                    return false;
                day = int.Parse(match.Groups[1].Value);
                month = int.Parse(match.Groups[2].Value);
                year = int.Parse(match.Groups[3].Value);
                // A two-digit year gets 2000 added; a three- or four-digit year is taken as
                // written.
                if (year < 100)
                    year += 2000;
            }
            // DaysInMonth rejects impossible days such as 30 in month 2, and is reached only after
            // month and year are checked, since it throws on values out of range.
            if (month < 1 || month > 12 || year < 1 || day < 1 || day > DateTime.DaysInMonth(year, month))
                return false;
            date = new DateTime(year, month, day);
            return true;
        }

        /// <summary>
        /// Finds a tax identifier in the text: separators are removed and the first word with the
        /// form of a NIF, NIE or CIF is returned upper-cased.
        /// </summary>
        public static bool InferCIFFromString(string text, ref string cif)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            // Upper-casing and stripping dots, dashes and slashes first lets identifiers written
            // with separators match, so 12.345.678-Z becomes 12345678Z.
            string clean = Regex.Replace(text.ToUpper(), @"[\.\-/]", string.Empty);
            foreach (string word in clean.Split(new char[] { ' ', '\t', '\r', '\n', ':', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (ValidateCIF(word))
                {
                    cif = word;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the identifier has the form of a Spanish NIF, NIE or CIF, or of an EU VAT number.
        /// </summary>
        public static bool ValidateCIF(string cif)
        {
            if (string.IsNullOrEmpty(cif))
                return false;
            cif = cif.Trim().ToUpper();
            // The first pattern covers eight digits plus a letter, one of XYZKLM plus seven digits
            // and a letter, or an organisation letter plus seven digits and a digit or A to J. The
            // second accepts any two letters followed by 2 to 12 letters or digits.
            return Regex.IsMatch(cif, @"^(\d{8}[A-Z]|[XYZKLM]\d{7}[A-Z]|[ABCDEFGHJNPQRSUVW]\d{7}[0-9A-J])$")
                || Regex.IsMatch(cif, @"^[A-Z]{2}[0-9A-Z]{2,12}$");
        }

        /// <summary>
        /// ValidateCIF plus the control character of Spanish identifiers.
        /// </summary>
        public static bool ValidateCIFStrictly(string cif)
        {
            if (!ValidateCIF(cif))
                return false;
            cif = cif.Trim().ToUpper();
            // The check letter is this string indexed by the number modulo 23. Example: 12345678 %
            // 23 = 14, and index 14 is Z, so 12345678Z passes.
            const string letters = "TRWAGMYFPDXBNJZSQVHLCKE";
            if (Regex.IsMatch(cif, @"^\d{8}[A-Z]$"))
                return letters[int.Parse(cif.Substring(0, 8)) % 23] == cif[8];
            if (Regex.IsMatch(cif, @"^[XYZ]\d{7}[A-Z]$"))
                return letters[int.Parse("XYZ".IndexOf(cif[0]) + cif.Substring(1, 7)) % 23] == cif[8];
            if (Regex.IsMatch(cif, @"^[ABCDEFGHJNPQRSUVW]\d{7}[0-9A-J]$"))
            {
                // Digits at odd positions 1, 3, 5 and 7 are doubled and their two digits added;
                // even positions are added unchanged. Example: 1234567 gives 2+2+6+4+1+6+5 = 26,
                // so control is (10 - 6) % 10 = 4.
                int sum = 0;
                for (int i = 1; i <= 7; i++)
                {
                    int digit = cif[i] - '0';
                    if (i % 2 == 1)
                    {
                        digit *= 2;
                        digit = digit / 10 + digit % 10;
                    }
                    sum += digit;
                }
                int control = (10 - sum % 10) % 10;
                char last = cif[8];
                // Identifiers starting with P, Q, R, S, N or W must end in the letter at the
                // control index (4 gives D), those with A, B, E or H in the control digit, and the
                // rest may use either.
                if ("PQRSNW".IndexOf(cif[0]) >= 0)
                    return last == "JABCDEFGHI"[control];
                if ("ABEH".IndexOf(cif[0]) >= 0)
                    return last == (char)('0' + control);
                return last == (char)('0' + control) || last == "JABCDEFGHI"[control];
            }
            // Identifiers matching only the EU-style pattern, and the K, L and M forms, get no
            // control check and pass.
            return true;
        }

        private static InvoiceTypes GetInvoiceType(SemanticRegionCollection fields)
        {
            FieldInfo field = fields.FindField(SemanticRegionCollection.InvoiceFields.InvoiceElredorType);
            int type;
            if (field != null && int.TryParse(field.Value, out type))
                return (InvoiceTypes)type;
            return InvoiceTypes.Estandard;
        }

        /// <summary>
        /// Checks a tax identifier field; returns it upper-cased, or null when it is missing.
        /// </summary>
        private static string ValidateVatId(SemanticRegionCollection fields, SemanticRegionCollection.InvoiceFields id, bool required, ValidationResult result)
        {
            FieldInfo field = fields.FindField(id);
            if (field == null || string.IsNullOrEmpty(field.Value))
            {
                if (required)
                    result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, id.ToString()));
                return null;
            }
            string value = field.Value.Trim().ToUpper();
            if (!ValidateCIF(value))
            {
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericWrongField, id.ToString()));
                string inferred = null;
                // The suggestion is inferred from the raw field text, so an identifier inside
                // other words or written with separators can still be proposed; the invalid value
                // itself is still returned for the owner comparison.
                if (InferCIFFromString(field.Value, ref inferred))
                    result.SuggestedValues[id.ToString()] = inferred;
            }
            return value;
        }

        /// <summary>
        /// Checks the amount of one tax of a group against base x rate / 100 and returns the amount
        /// that counts towards the total (0 when the group has no such tax).
        /// </summary>
        private static decimal CheckTax(SemanticRegionCollection fields, decimal net, SemanticRegionCollection.InvoiceFields rate_field, SemanticRegionCollection.InvoiceFields amount_field, int group, ContamaticaUserProfileOptions user_profile, ValidationResult result)
        {
            decimal rate, amount;
            bool has_rate = TryGetAmount(fields, rate_field, group, out rate);
            bool has_amount = TryGetAmount(fields, amount_field, group, out amount);
            if (!has_rate && !has_amount)
                return 0;
            if (!has_rate)
            {
                // An amount without a rate cannot be checked, so its rate is reported missing and
                // the amount counts as stated.
                result.AddError(new ValidationResult.Error(ValidationResult.ErrorType.GenericMissingField, FieldInfo.GetIndexFieldName(rate_field.ToString(), group)));
                return amount;
            }
            // Rounded to cents with midpoints away from zero: net 100.05 at rate 21 gives 21.0105,
            // kept as 21.01; a stated 21.03 is within the 0.02 tolerance, 21.04 is not.
            decimal computed = Math.Round(net * rate / 100m, 2, MidpointRounding.AwayFromZero);
            string amount_name = FieldInfo.GetIndexFieldName(amount_field.ToString(), group);
            if (!has_amount || Math.Abs(amount - computed) > AMOUNT_TOLERANCE)
            {
                result.AddError(new ValidationResult.Error(has_amount ? ValidationResult.ErrorType.GenericWrongField : ValidationResult.ErrorType.GenericMissingField, amount_name));
                if (user_profile.GetAllowAmountSugestions())
                    result.SuggestedValues[amount_name] = computed.ToString(CultureInfo.CurrentCulture);
                // The computed figure replaces a wrong or missing amount in the running total, so
                // the total check does not report the same error again.
                return computed;
            }
            return amount;
        }

        private static bool TryGetAmount(SemanticRegionCollection fields, SemanticRegionCollection.InvoiceFields name, int group, out decimal value)
        {
            value = 0;
            FieldInfo field = group == 0 ? fields.FindField(name) : fields.FindField(name, group);
            // Parsing uses the current culture with NumberStyles.Number, so group separators and a
            // sign are accepted but not a currency symbol; on failure value is 0 and false is
            // returned.
            return field != null && !string.IsNullOrEmpty(field.Value)
                && decimal.TryParse(field.Value, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
        }
    }
}
