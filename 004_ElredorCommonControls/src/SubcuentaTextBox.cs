/*
 * Restricts typed input to digits, one period and Ctrl shortcuts, with letters allowed only
 * through AllowCharacters, and expands the period into zeros on leaving. OnKeyDown decides whether
 * the pending key is accepted and records that in _special, and the OnKeyPress that follows
 * discards the character when it was not. NivelDesglose sets MaxLength, which is the total length
 * the padding fills to.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Caja de texto para subcuentas: admite dígitos y un punto que, al salir, se sustituye por ceros
    /// hasta completar el nivel de desglose.
    /// </summary>
    [ToolboxItem(true)]
    public class SubcuentaTextBox : TextBox
    {
        private IContainer components;

        /// <summary>
        /// Set in OnKeyDown and read by the next OnKeyPress to accept or discard that character.
        /// </summary>
        private bool _special;

        private int _nivel_desglose;

        public SubcuentaTextBox()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Coge o da la posibilidad de introducir letras
        /// </summary>
        public bool AllowCharacters { get; set; }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyData includes modifier bits, so a shifted digit or period matches no case and
            // falls to the default branch.
            switch (e.KeyData)
            {
                case Keys.Back:
                case Keys.Tab:
                case Keys.Return:
                case Keys.Delete:
                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                case Keys.NumPad0:
                case Keys.NumPad1:
                case Keys.NumPad2:
                case Keys.NumPad3:
                case Keys.NumPad4:
                case Keys.NumPad5:
                case Keys.NumPad6:
                case Keys.NumPad7:
                case Keys.NumPad8:
                case Keys.NumPad9:
                    _special = true;
                    break;
                case Keys.Decimal:
                case Keys.OemPeriod:
                    // A period is accepted only while the text has none, so at most one can be
                    // typed.
                    _special = Text.IndexOf(".", StringComparison.CurrentCulture) == -1;
                    break;
                default:
                    if ((e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) || (e.KeyCode == Keys.Oemtilde))
                    {
                        _special = AllowCharacters;
                    }
                    else
                    {
                        _special = false;
                    }
                    break;
            }

            // Any Ctrl combination is let through regardless of the key, so clipboard shortcuts
            // keep working.
            if (e.Control)
                _special = true;

            base.OnKeyDown(e);
        }


        protected override void OnKeyPress(KeyPressEventArgs e)
        {

            // Enter's character is always discarded, even though OnKeyDown marked Return as
            // accepted.
            if (!_special || e.KeyChar == '\r')
                e.Handled = true;

            base.OnKeyPress(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            int pos_desglose = Text.IndexOf(".", StringComparison.CurrentCulture);
            if (pos_desglose != -1)
            {
                // Zeros needed so the text without its period reaches MaxLength; with MaxLength 8
                // and text "43.1", 8 - 3 = 5 zeros give "43000001". A negative count adds nothing
                // and the period is simply removed.
                int cuantos = MaxLength - (Text.Length - 1);
                string add = string.Empty;
                for (int i = 0; i < cuantos; i++)
                {
                    add += "0";
                }

                Text = Text.Replace(".", add);
            }
                
            base.OnLeave(e);
        }

        public int NivelDesglose
        {
            get { return _nivel_desglose; }
            set
            {
                _nivel_desglose = value;
                // Tying MaxLength to the level caps typed input and sets the target length for the
                // padding in OnLeave.
                MaxLength = value;
            }
        }
    }
}
