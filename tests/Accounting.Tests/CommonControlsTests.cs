using System.Collections.Generic;
using System.Windows.Forms;
using Elredor.Common.Controls;
using Xunit;

namespace Accounting.Tests
{
    public class CommonControlsTests
    {
        [Fact]
        public void CollapsablePanelMinimizesAndRestoresWithItsEvents()
        {
            List<string> events = new List<string>();
            CollapsablePanel panel = new CollapsablePanel();
            panel.PanelMinimizing += (s, e) => events.Add("minimizing:" + panel.Visible);
            panel.PanelMinimized += (s, e) => events.Add("minimized:" + panel.Visible);
            panel.PanelRestored += (s, e) => events.Add("restored:" + panel.Visible);

            panel.MinimizePanel();
            panel.RestorePanel();

            Assert.Equal(new[] { "minimizing:True", "minimized:False", "restored:True" }, events);
        }

        private class TypedNumericTextBox : NumericTextBox
        {
            public string Type(string keys)
            {
                foreach (char key in keys)
                {
                    KeyPressEventArgs e = new KeyPressEventArgs(key);
                    OnKeyPress(e);
                    if (!e.Handled)
                        SelectedText = e.KeyChar.ToString();
                }
                return Text;
            }
        }

        [Fact]
        public void NumericTextBoxWritesItsSeparatorAndTakesOnlyItsDigits()
        {
            TypedNumericTextBox box = new TypedNumericTextBox { decimalSeparator = ',', numeroEnteros = 2, numeroDecimales = 2 };
            box.valorNumerico = 0;
            Assert.Equal("0,00", box.Text);

            box.Text = string.Empty;
            Assert.Equal("-12,34", box.Type("-123.,345a"));
        }
    }
}
