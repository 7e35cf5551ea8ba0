using System.Globalization;
using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Text box for amounts: takes digits, one decimal separator and a leading minus sign; the
    /// letters given in AllowCharacters are accepted too. A separator typed as '.' or ',' is
    /// written as decimalSeparator; at most numeroEnteros integer digits and numeroDecimales
    /// decimal digits are taken (numeroEnteros 0: no limit).
    /// </summary>
    public class NumericTextBox : TextBox
    {
        private string allowCharacters = string.Empty;
        private char separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        private int enteros = 0;
        private int decimales = 2;

        public char decimalSeparator
        {
            get { return separator; }
            set { separator = value; }
        }

        public int numeroEnteros
        {
            get { return enteros; }
            set { enteros = value; }
        }

        public int numeroDecimales
        {
            get { return decimales; }
            set { decimales = value; }
        }

        /// <summary>Shows the value with numeroDecimales decimals and decimalSeparator.</summary>
        public object valorNumerico
        {
            get
            {
                decimal value;
                return decimal.TryParse(Text.Replace(separator, '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? (object)value : null;
            }
            set
            {
                Text = value == null ? string.Empty : System.Convert.ToDecimal(value).ToString("F" + decimales, CultureInfo.InvariantCulture).Replace('.', separator);
            }
        }

        public string AllowCharacters
        {
            get { return allowCharacters; }
            set { allowCharacters = value ?? string.Empty; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            char c = e.KeyChar;
            if (char.IsControl(c) || allowCharacters.IndexOf(c) >= 0)
                return;
            string rest = Text.Remove(SelectionStart, SelectionLength);
            int separator_at = rest.IndexOfAny(new char[] { '.', ',', separator });
            if (char.IsDigit(c))
            {
                string[] parts = rest.Insert(SelectionStart, c.ToString()).TrimStart('-').Split('.', ',', separator);
                bool in_decimals = separator_at >= 0 && SelectionStart > separator_at;
                if (in_decimals ? parts[1].Length <= decimales : enteros <= 0 || parts[0].Length <= enteros)
                    return;
            }
            else if ((c == '.' || c == ',' || c == separator) && separator_at < 0 && decimales > 0)
            {
                e.KeyChar = separator;
                return;
            }
            if (c == '-' && SelectionStart == 0 && Text.IndexOf('-') < 0)
                return;
            e.Handled = true;
        }
    }
}
