/*
 * A modal dialog that asks for the prefix and starting number of a new invoice numbering. The
 * caller passes proposed values to ObtenerRenumeracion, which loads them into the boxes and shows
 * the form. Each edit rebuilds the option label. Accept closes with OK only when a start value
 * exists, after which the caller reads Prefijo and InicioRenumeracion.
 */
using System.Windows.Forms;

namespace Elredor.IUNavegadoc
{
    public partial class FrmRenumeracion : C1.Win.C1Ribbon.C1RibbonForm
    {
        public FrmRenumeracion()
        {
            InitializeComponent();
            txtInicio.Text = string.Empty;
            txtPrefijo.TextChanged += OpcionModificada;
            txtInicio.TextChanged += OpcionModificada;
            // Centering waits for Shown, when the owner passed to ShowDialog is known.
            Shown += new System.EventHandler(DialogoAbierto);
        }

        public string Prefijo 
        { 
            get { return txtPrefijo.Text; }
        }

        public string InicioRenumeracion
        {
            get { return txtInicio.Text; }
        }

        public DialogResult ObtenerRenumeracion(IWin32Window parent)
        {
            return ObtenerRenumeracion(parent, string.Empty, string.Empty);
        }

        public DialogResult ObtenerRenumeracion(IWin32Window parent, string prefijo_propuesto, string inicio_propuesto)
        {
            // Assigning text that differs from the current text raises TextChanged, so lblOpcion
            // shows the proposed values before the dialog opens.
            txtPrefijo.Text = prefijo_propuesto;
            txtInicio.Text = inicio_propuesto;
            return base.ShowDialog(parent);
        }

        private void SetLabelOpcion()
        {
            // The localized format receives the prefix as argument 0 and the start as argument 1.
            lblOpcion.Text = string.Format(Multilenguaje.Multilenguaje.GetString("MSG0005899"), this.Prefijo, this.InicioRenumeracion);
        }

        private bool DatosCompletos()
        {
            bool datos_completos = true;
            // Only the start is required; an empty prefix passes.
            if (this.InicioRenumeracion.Length == 0)
            {
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("MSG0005900"), Multilenguaje.Multilenguaje.GetString("MSG0003052"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                datos_completos = false;
            }
            return datos_completos;
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // If validation fails, the dialog stays open for correction.
            if (DatosCompletos())
            {
                base.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void DialogoAbierto(object sender, System.EventArgs e)
        {
            base.CenterToParent();
        }

        private void OpcionModificada(object sender, System.EventArgs e)
        {
            SetLabelOpcion();
        }
    }
}
