using System.Globalization;
using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Text box for amounts: takes digits, one decimal separator and a leading minus sign; the
    /// letters given in AllowCharacters are accepted too.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        private string allowCharacters = string.Empty;

        public string AllowCharacters
        {
            get { return allowCharacters; }
            set { allowCharacters = value ?? string.Empty; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            char c = e.KeyChar;
            if (char.IsControl(c) || char.IsDigit(c) || allowCharacters.IndexOf(c) >= 0)
                return;
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if ((c == '.' || c == ',' || separator.IndexOf(c) >= 0) && Text.IndexOfAny(new char[] { '.', ',' }) < 0)
                return;
            if (c == '-' && SelectionStart == 0 && Text.IndexOf('-') < 0)
                return;
            e.Handled = true;
        }
    }
}
