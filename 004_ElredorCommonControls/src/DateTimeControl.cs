/*
 * A MaskedTextBox that reads and writes its text as a DateTime in day/month/year order.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace Elredor.Common.Controls
{
    public class DateTimeControl : MaskedTextBox
    {
        public DateTimeControl()
            : base()
        {
            
        }
        
        /// <summary>
        /// The getter first tries the exact dd/MM/yyyy pattern with the current culture, then a
        /// general parse, and returns DateTime.MinValue if both fail. In a custom format, "/"
        /// stands for the current culture's date separator, so the setter's output and the exact
        /// parse use the same separator.
        /// </summary>
        public DateTime Value
        {
            get 
            {
                DateTime data_ret = new DateTime();
                string s = this.Text;
                if (!DateTime.TryParseExact(s, "dd/MM/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out data_ret)
                    && !DateTime.TryParse(s, out data_ret))
                {
                    s = null;
                    data_ret = DateTime.MinValue;
                }
                return data_ret;
            }
            set 
            {
                string s = String.Empty;
                s = value.ToString("dd/MM/yyyy");
                this.Text = s;
            }
        }
    }
}
