using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace Elredor.ContamaticaUtils
{
    /// <summary>Represents a field extracted from a document, with its values, zone and confidence.</summary>
    public class FieldInfo
    {
        /// <summary>Enumerated types that specify the format of the fields</summary>
        public enum FileTypes
        {
            unknown,
            date,
            numeric,
            alphanumeric
        }
        /// <summary>Enumerated types that specify the system source of the fields</summary>
        public enum FieldSource
        {
            Invoice = 0,
            Plain_text = 1,
            Validation = 2,
            image = Plain_text,
            computed = 3
        }

        public const string FIELD_ISSUERSCIFNIF = "InvoiceVendorVATID";
        public const string FIELD_INVOICETOTALTAXESAMOUNT = "InvoiceTotalTaxesAmount";

        // Owner node of the field values
        private XmlNode oField;				
        internal SemanticRegionCollection SemanticRegions;

        private string fieldName;
        private string fieldValue;
        private string ocrValue;
        private string validatorValue;
        private System.Drawing.Rectangle zone;
        private int confidence;
        private int rowNumber;

        private string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
                
        private FieldSource source;

        #region Public properties and methods

        /// <summary>Creates an object from the FieldInfo class</summary> 
        /// <param name="name">Index field name</param> 
        /// <param name="value">Normalized index field value</param> 
        /// <param name="source">Indicates whether the field value was generated from the value added by the OCR system or by a user (validation)</param> 
        /// <param name="zone">Area of the document where the value is located</param> 
        public FieldInfo(string name, string value, FieldInfo.FieldSource source, System.Drawing.Rectangle zone)
		{
            fieldName = string.Empty;
            rowNumber = 0;
            // The name passed in may carry a "_n" repetition suffix, which is split into fieldName
            // and rowNumber.
            GetRealFieldName(name, out fieldName, out rowNumber);
			// All three values start equal, so OCR, user and final values agree until one is
			// changed.
			ocrValue = validatorValue = fieldValue = value;
            this.source = source;
            SemanticRegions = null;
			this.zone = zone;
		}

        internal FieldInfo(XmlNode node, FieldInfo.FieldSource field_source, int row_num)
        {
            oField = node;
            // Init reads name, values, confidence and zone from the node, so oField must be set
            // before it runs.
            Init();
            setSource(field_source);
            SemanticRegions = null;
            rowNumber = row_num;
        }

        /// <summary>Sets the name and repetition number of the field</summary>
        /// <param name="name">Field name</param> 
        internal bool setName(string name, int row_num, bool use_semantic_info)
        {
            bool b = true;
            // With semantic regions in use, the XML node and the region collection are updated;
            // otherwise only the in-memory name and row change.
            if ((SemanticRegions != null) && (use_semantic_info))
            {
                setField("Name", name);
                SemanticRegions.UpdateFieldPair(this, name, row_num);
            }
            else
            {
                fieldName = name;
                rowNumber = row_num;
            }
            return b;
        }


        /// <summary>Returns the name of the field in the database </summary>
        /// <param name="index_name">Field name</param> 
        public static bool GetRealFieldName(string index_name, out string real_name, out int row_num)
        {
            row_num = 0;
            real_name = index_name;
            // A trailing "_n" suffix is taken as the repetition number: "Total_2" gives name
            // "Total" and row 2. Everything before the last underscore is kept as the name, so
            // "Net_Amount_3" gives "Net_Amount".
            int sep = index_name.LastIndexOf('_');
            if (sep > 0 && int.TryParse(index_name.Substring(sep + 1), out row_num))
            {
                // A non-numeric suffix leaves the row number at 0 and the name whole.
                real_name = index_name.Substring(0, sep);
            }
            return true;
        }

        public string GetIndexFieldName()
        {
            return GetIndexFieldName(fieldName, rowNumber);
        }
        /// <summary>Returns the name of the field in Contamatica 5 </summary> 
        /// <param name="field_name">Field name</param> 
        /// <param name="row_num">Field repetition number</param> 
        public static string GetIndexFieldName(string field_name, int row_num)
        {
            string name = field_name;
            // Row 0 means the field is not repeated, so no suffix is added; row 2 of "Total" gives
            // "Total_2", the form GetRealFieldName splits apart.
            if (row_num > 0)
            {
                name = string.Format("{0}{1}{2}", field_name, '_', row_num);
            }
            return name;
        }

        /// <summary>Convers a string with rectangle geometry to a Rectnagle object</summary> 
        /// <param name="str_rectangle">Rectangle settings in string format</param> 
        public static System.Drawing.Rectangle String2Rectangle(string str_rectangle)
        {
            int left = 0;
            int top = 0;
            int width = 0;
            int height = 0;
            if (!string.IsNullOrEmpty(str_rectangle))
            {
                // The expected form is "left top width height" separated by single spaces, as
                // written by Rectangle2String; unparsable parts become 0.
                string[] rect = str_rectangle.Split(' ');
                int.TryParse(rect[0], out left);
                int.TryParse(rect[1], out top);
                int.TryParse(rect[2], out width);
                int.TryParse(rect[3], out height);
            }
            // Width and height are added to left and top because FromLTRB takes right and bottom
            // edges.
            return System.Drawing.Rectangle.FromLTRB(left, top, left + width, top + height);
        }

        /// <summary>Convers a Rectangle with rectangle geometry to a string</summary> 
        /// <param name="rectangle">Rectangle</param> 
        public static string Rectangle2String(Rectangle rectangle)
        {
            return string.Format("{0} {1} {2} {3}", rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>Converts a numeric or date string into a language-neutral string </summary> 
        /// <param name="value">Value to convert</param> 
        public static string GetNeutralCultureString(string value)
        {
            return GetNeutralCultureString(value, FileTypes.unknown);
        }

        /// <summary>Converts a numeric or date string into a language-neutral string </summary> 
        /// <param name="value">Value to convert</param> 
        /// <param name="filed_type">Value type</param> 
        public static string GetNeutralCultureString(string value, FileTypes filed_type)
        {
            string s = string.Empty;
            bool b = false;

            switch (filed_type)
            {
                // Alphanumeric values skip date and number detection and are only trimmed, which
                // keeps codes like "001.02.20" or leading zeros as typed.
                case FileTypes.alphanumeric:
                    return value.Trim();
            }

            DateTime parsedDate = new DateTime();
            // Only values that match one of these digit layouts are tried as dates; anything else
            // goes straight to the numeric attempt or is returned unchanged.
            Regex r = new Regex(@"(((\d|\d\d)-(\d|\d\d)-(\d\d\d\d))|((\d|\d\d)/(\d|\d\d)/(\d\d\d\d))|((\d\d\d\d)-(\d|\d\d)-(\d|\d\d))|((\d\d\d\d)/(\d|\d\d)/(\d|\d\d))|((\d|\d\d)\.(\d|\d\d)\.(\d\d\d\d))|((\d\d\d\d)\.(\d|\d\d)\.(\d|\d\d))|((\d\d)\.(\d|\d\d)\.(\d\d))|((\d)\+(\d\d\d)\.(\d+))|((\d\d)\.(\d\d)\+(\d\d\d\d)))");
            b = r.IsMatch(value);
            if (b)
            {
                // The user's culture is tried first, so "03/04/2020" is read day-first under a
                // day-first culture and month-first only when that fails and en-US is tried.
                b = DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsedDate);
                if (!b)
                {
                    b = DateTime.TryParse(value, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out parsedDate);
                }

                // The value is translated from the culture of the supervisor to the neutral one
                if (b)
                {
                    // Dates are stored as year/month/day with en-US formatting, e.g. 2020/04/03,
                    // so the stored form does not depend on the user's separators.
                    s = parsedDate.ToString("yyyy/MM/dd", CultureInfo.GetCultureInfo("en-US"));
                }
            }
            // Numbers of 12 or more characters are never parsed, so long digit runs such as
            // account or receipt numbers keep their text instead of being rounded.
            if ((!b) && (value.Length < 12))
            {
                decimal parsedNumber = new decimal(0);
                b = decimal.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsedNumber);
                if (b)
                {
                    // Stored numbers keep at most two decimals, rounding halves away from zero:
                    // 12.345 becomes 12.35 and -12.345 becomes -12.35.
                    parsedNumber = Math.Round(parsedNumber, 2, MidpointRounding.AwayFromZero);
                    s = parsedNumber.ToString(CultureInfo.InvariantCulture);
                }
            }

            // When neither conversion succeeds the input is returned unchanged, so free text
            // passes through both directions intact.
            if (s == string.Empty)
            {
                s = value;
            }

            return s;
        }

        /// <summary>Converts a numeric or date string into a localized string</summary> 
        /// <param name="value">Value to convert</param> 
        public static string GetLocalizedString(string value)
        {
            return GetLocalizedString(value, FileTypes.unknown);
        }

        /// <summary>Converts a numeric or date string into a localizer string </summary> 
        /// <param name="value">Value to convert</param> 
        /// <param name="filed_type">Value type</param> 
        public static string GetLocalizedString(string value, FileTypes filed_type)
        {
            string s = string.Empty;
            bool b = false;
            DateTime parsedDate = new DateTime();

            switch (filed_type)
            {
                // Alphanumeric values are only trimmed, mirroring GetNeutralCultureString so the
                // round trip keeps the text.
                case FileTypes.alphanumeric:
                    return value.Trim();
            }

            Regex r = new Regex("(((\\d|\\d\\d)-(\\d|\\d\\d)-(\\d\\d\\d\\d))|((\\d|\\d\\d)/(\\d|\\d\\d)/(\\d\\d\\d\\d))|((\\d\\d\\d\\d)-(\\d|\\d\\d)-(\\d|\\d\\d))|((\\d\\d\\d\\d)/(\\d|\\d\\d)/(\\d|\\d\\d))|((\\d\\d)\\.(\\d\\d)\\.(\\d\\d\\d\\d))|((\\d\\d\\d\\d)\\.(\\d\\d)\\.(\\d\\d)))");
            // The stored form is read back first with en-US, which parses the year/month/day form
            // written by GetNeutralCultureString; the invariant culture is the fallback.
            b = r.IsMatch(value) && DateTime.TryParse(value, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out parsedDate);
            if (!b)
            {
                r = new Regex("(((\\d|\\d\\d)-(\\d|\\d\\d)-(\\d\\d\\d\\d))|((\\d|\\d\\d)/(\\d|\\d\\d)/(\\d\\d\\d\\d))|((\\d\\d\\d\\d)-(\\d|\\d\\d)-(\\d|\\d\\d))|((\\d\\d\\d\\d)/(\\d|\\d\\d)/(\\d|\\d\\d))|((\\d\\d)\\.(\\d\\d)\\.(\\d\\d\\d\\d))|((\\d\\d\\d\\d)\\.(\\d\\d)\\.(\\d\\d)))");
                b = r.IsMatch(value) && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate);
            }
            if (b)
            {
                // The value is translated from the neutral culture to the culture of the supervisor
                s = parsedDate.ToString("d", CultureInfo.CurrentCulture);
            }

            // Reading with the invariant culture expects the dot decimal separator written on
            // storage; the result is shown with the current culture's separator.
            if ((!b) && (value.Length < 12))
            {
                decimal parsedNumber = new decimal(0);
                b = decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedNumber);
                if (b)
                {
                    parsedNumber = Math.Round(parsedNumber, 2, MidpointRounding.AwayFromZero);
                    s = parsedNumber.ToString(CultureInfo.CurrentCulture);
                }
            }

            if (s == string.Empty)
            {
                s = value;
            }

            return s;
        }


        /// <summary>Retrieves the name of the field</summary>
        public string Name
        {
            get { return fieldName; }
        }

        /// <summary>Gets or sets the value of the field. Converts it using the current Culture</summary>
        public string Value
        {
            get
            {
                // fieldValue holds the neutral form; the getter converts it to the current culture
                // each time.
                return GetLocalizedString(fieldValue, getFieldType(fieldName));
            }
            set
            {
                // Values are stored in neutral form both in memory and in the XML node, so files
                // read the same under any culture.
                string neutralValue = GetNeutralCultureString(value, getFieldType(fieldName));
                fieldValue = neutralValue;
                setField("Value", neutralValue);
            }
        }

        /// <summary>Gets or sets the value of the field given by ocr. Converts it using the current Culture</summary>
        public string OcrValue
        {
            get
            {
                return GetLocalizedString(ocrValue, getFieldType(fieldName));
            }
            set
            {
                string neutralValue = GetNeutralCultureString(value, getFieldType(fieldName));
                ocrValue = neutralValue;
                setField("OcrValue", neutralValue);
            }
        }

        /// <summary>Gets or sets the value of the field pointed by the user</summary>
        public string ValidatorValue
        {
            get
            {
                return GetLocalizedString(validatorValue, getFieldType(fieldName));
            }
            set
            {
                string neutralValue = GetNeutralCultureString(value, getFieldType(fieldName));
                validatorValue = neutralValue;
                setField("ValidatorValue", neutralValue);
            }
        }

        /// <summary>Gets the zone of the field</summary>
        public Rectangle Zone
        {
            get { return zone; }
        }

        /// <summary>Sets the zone of the field</summary>
        internal void setZone(Rectangle value)
        {
            zone = value;
            setField("Zone", Rectangle2String(value));
        }

        /// <summary>Gets or sets the confidence level of the OCR</summary>
        public int Confidence
        {
            get { return confidence; }
            set
            {
                confidence = value;
                setField("Confidence", value);
            }
        }

        /// <summary>Gets the index for the field in case it may be repeated</summary>
        public int RowNum
        {
            get { return rowNumber; }
        }

        /// <summary>Retrieves the source of the field value</summary>
        public FieldSource Source
        {
            get { return source; }
        }

        internal void setSource(FieldSource value)
        {
            source = value;
        }

        /// <summary>Renames the field</summary> 
        /// <param name="new_name">Field new name</param> 
        public bool Rename(string new_name, int new_row_num)
        {
            return setName(new_name, new_row_num, true);
        }
        public bool Rename(string new_name)
        {
            int new_row_num = 0;
            GetRealFieldName(new_name, out new_name, out new_row_num);
            return Rename(new_name, new_row_num);
        }
        #endregion

        #region Internal methods

        internal XmlNode getXmlNode()
        {
            return oField;
        }
        internal void setXmlNode(XmlNode value)
        {
            oField = value;
        }

        internal void setField(string node_name, object value)
        {
            // Without an owner node only the in-memory value changes; fields built from the public
            // constructor have no node.
            if (oField != null)
            {
                // The child node with this name must exist under the field node.
                oField.SelectSingleNode(node_name).InnerText = value.ToString();
            }
        }

        internal void Init()
        {
            if (oField != null)
            {
				fieldName = oField.SelectSingleNode("Name").InnerText;
                FileTypes file_type;
                // The field type is chosen here the same way as in getFieldType, so both lists of
                // alphanumeric names must be kept in step.
                switch (fieldName)
                {
                    case "Receipt_000_ReceiptNumber":
                    case "Receipt_1_ReceiptNumber":
                        file_type = FileTypes.alphanumeric;
                        break;
                    default:
                        file_type = FileTypes.unknown;
                        break;
                }
                fieldValue = GetNeutralCultureString(oField.SelectSingleNode("Value").InnerText, file_type);
                // The node's Value is rewritten only when normalization changed it, so later reads
                // of the node see the neutral form.
                if (fieldValue != oField.SelectSingleNode("Value").InnerText)
                    oField.SelectSingleNode("Value").InnerText = fieldValue;

                ocrValue = GetNeutralCultureString(oField.SelectSingleNode("OcrValue").InnerText, file_type);
                validatorValue = GetNeutralCultureString(oField.SelectSingleNode("ValidatorValue").InnerText, file_type);
                

				// A missing or non-numeric confidence leaves it at 0.
				int.TryParse(oField.SelectSingleNode("Confidence").InnerText, out confidence);
                zone = String2Rectangle(oField.SelectSingleNode("Zone").InnerText);
            }
        }
        /// <summary>
        /// Only the listed receipt number names are treated as alphanumeric; every other field gets
        /// automatic date and number detection.
        /// </summary>
        internal static FileTypes getFieldType(string field_name)
        {
            FileTypes file_type;
            switch (field_name)
            {
                case "Receipt_000_ReceiptNumber":
                case "Receipt_1_ReceiptNumber":
                    file_type = FileTypes.alphanumeric;
                    break;
                default:
                    file_type = FileTypes.unknown;
                    break;
            }
            return file_type;
        }
        #endregion
    }
}
