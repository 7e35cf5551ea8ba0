using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using C1.Win.C1Command;
using Elredor.NavegaDoc.Common.Extensions;
using Elredor.NavegaDoc.Common.Zip;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Hypertrieve;
using Elredor.NavegaDoc.Hypertrieve.Serialization;
using Multilenguaje;
using System.Data.SqlClient;
using C1.Win.C1Ribbon;

namespace Elredor.IUContamatica
{
    public partial class FormEditAsientosAsociados : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region Campos

        private XElement _xmlDocument;
        private DataRow _rowDocument;
        private string _fechaModRef;

        #endregion

        #region Constructores

        public FormEditAsientosAsociados()
        {
            InitializeComponent();
            InitializeControlEvents();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Carga los asientos 
        /// </summary>
        /// <param name="document">Documento</param>
        public void SetDocument(XElement document)
        {
            _xmlDocument = document;
            String asientosAsociados = DocumentWraper.GetAccountingEntries(document);

            if (!string.IsNullOrEmpty(asientosAsociados))
            {
                // Split keeps empty pieces, so "5,,7" adds an empty item. GetAsientos skips empty
                // items when joining.
                string[] asientos = asientosAsociados.Split(',');
                foreach (string asiento in asientos)
                {
                    lstPosiciones.Items.Add(asiento);
                }
            }
        }

        public string GetAsientos()
        {
            string s = string.Empty;
            foreach (object o in lstPosiciones.Items)
            {
                string lin = o.ToString();
                // Empty items are skipped so no doubled or trailing commas appear. For example,
                // items 5, "" and 12 give "5,12". An empty list gives an empty string.
                if (!string.IsNullOrEmpty(lin.ToString()))
                {
                    if (!string.IsNullOrEmpty(s))
                        s += ",";

                    s += lin;
                }
            }
            return s;
        }

        #region eventos controles

        /// <summary>
        /// Inicializa los eventos de los controles
        /// </summary>
        private void InitializeControlEvents()
        {
            btnAgregarLinea.Click += new EventHandler(this.btnAgregarLinea_Click);
            btnBorrarLinea.Click += new EventHandler(this.btnBorrarLinea_Click);
            button1.Click += new EventHandler(this.button1_Click);

            this.KeyDown += new KeyEventHandler(FormEditAsientosAsociados_KeyDown);
            // Child controls report KeyUp to the same handler the form uses for KeyDown.
            txtEntradaDatos.KeyUp += new KeyEventHandler(FormEditAsientosAsociados_KeyDown);
            lstPosiciones.KeyUp += new KeyEventHandler(FormEditAsientosAsociados_KeyDown);
            lstPosiciones.SelectedValueChanged += new EventHandler(this.lstPosiciones_SelectedValueChanged);
        }

        /// <summary>
        /// Añade a la lista de asientos el número del campo de entrada de datos
        /// </summary>
        /// <returns>true si se ha añadido el asiento</returns>
        private bool AgregarAsientoAsolido()
        {
            // The Add key is handled on KeyUp of the input box, so the typed '+' may already be in
            // the text. It is stripped here before parsing, so "12+" becomes "12".
            txtEntradaDatos.Text = txtEntradaDatos.Text.Replace('+', ' ').Trim();

            int num;
            if (int.TryParse(txtEntradaDatos.Text, out num))
            {
                bool existeAsiento = false;
                for (int i = 0; i < lstPosiciones.Items.Count; i++)
                {
                    // Items are compared as text because loaded entries are strings and added ones
                    // are ints. The parsed value is used, so "007" is checked as "7".
                    if (lstPosiciones.Items[i].ToString() == num.ToString())
                    {
                        existeAsiento = true;
                        break;
                    }
                }
                if (!existeAsiento)
                {
                    // Stores the parsed int, not the typed text, so "007" is listed as 7.
                    lstPosiciones.Items.Add(num);
                    return true;
                }
                else
                    MessageBox.Show(Multilenguaje.Multilenguaje.GetString("Acc_YaExisteLinea"), Multilenguaje.Multilenguaje.GetString("Acc_AsientosAsociados"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("Acc_NoEsAsientoValido"), Multilenguaje.Multilenguaje.GetString("Acc_AsientosAsociados"), MessageBoxButtons.OK, MessageBoxIcon.Information);

            return false;
        }

        /// <summary>
        /// Borra de la lista de asientos el número del campo de entrada de datos
        /// </summary>
        private void BorrarAsientoAsolido()
        {
            // Same as the add path: the '-' typed with the Subtract key is removed first, so "12-"
            // becomes "12".
            txtEntradaDatos.Text = txtEntradaDatos.Text.Replace('-', ' ').Trim();
            // Walks backwards so RemoveAt does not shift items not yet checked. Every matching
            // item is removed. The match is on the text as typed, not on a parsed number.
            for (int i = lstPosiciones.Items.Count - 1; i >= 0; i--)
            {
                if (lstPosiciones.Items[i].ToString() == txtEntradaDatos.Text)
                    lstPosiciones.Items.RemoveAt(i);
            }
            txtEntradaDatos.Text = string.Empty;
        }

        private void lstPosiciones_SelectedValueChanged(object sender, EventArgs e)
        {
            // Copying the selected item into the input lets Borrar remove it without retyping.
            if (lstPosiciones.SelectedItem != null)
                txtEntradaDatos.Text = lstPosiciones.SelectedItem.ToString();
            else
                txtEntradaDatos.Text = String.Empty;
        }

        /// <summary>
        /// Eventos que se producen al pulsar una tecla en el formulario, el campo de entrada o la lista
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormEditAsientosAsociados_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Añadir el contenido actual del campo de entrada de datos a la lista de asientos
                case Keys.Add:
                    AgregarAsientoAsolido();
                    // The keyboard path clears the input even when adding failed. The button path
                    // keeps the text so it can be corrected.
                    txtEntradaDatos.Text = string.Empty;
                    e.Handled = true;
                    break;
                // Borrar el asiento de la lista
                case Keys.Subtract:
                    BorrarAsientoAsolido();
                    e.Handled = true;
                    break;
                // Aceptar los cambios
                case Keys.S:
                    if (e.Control)
                    {
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    break;
                // Cancelar
                case Keys.Escape:
                    // Closes without setting DialogResult, unlike Ctrl+S and the accept button,
                    // which set OK.
                    Close();
                    break;
                // Pulsación de la tecla "Enter"
                case Keys.Return:
                    if (GetNextControl(sender as Control, true) != null)
                        GetNextControl(sender as Control, true).Focus();
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Añadir a la lista de asientos el contenido del campo de entrada de datos
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAgregarLinea_Click(object sender, EventArgs e)
        {
            if (AgregarAsientoAsolido())
                txtEntradaDatos.Text = string.Empty;
        }

        /// <summary>
        /// Eliminar de la lista el valor del campo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBorrarLinea_Click(object sender, EventArgs e)
        {
            BorrarAsientoAsolido();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #endregion


    }
}
