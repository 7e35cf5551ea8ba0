/*
 * Three modal dialogs built in code, with every caption taken from Multilenguaje.
 * frmTipoValidacion lets the user pick a ValidationType from the enum's names and exposes the
 * choice in a public field. FrmDataSourceInfo lists every column of a company or period row as
 * field and value pairs. FrmImportError shows a count of documents with errors. Each dialog
 * reports the user's answer through DialogResult, set by its OK and Cancel buttons, which the
 * caller reads after ShowDialog.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elredor.JalveZo;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Elección del tipo de validación de los documentos que se envían a Contamatica
    /// (Utils.GetValidationType cuando no existe validation.cla).
    /// </summary>
    public class frmTipoValidacion : Form
    {
        /// <summary>
        /// Changes only when the OK button's Click runs, so after Escape, Cancel or closing the
        /// window it still holds Automatica.
        /// </summary>
        public NavegaDocEnums.ValidationType validationType = NavegaDocEnums.ValidationType.Automatica;

        private readonly ComboBox cmbTipo = new ComboBox();

        public frmTipoValidacion(int documentToSend, Session session)
        {
            Text = Multilenguaje.Multilenguaje.GetString("frmTipoValidacion");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 110);
            Label lblDocumentos = new Label { AutoSize = true, Location = new Point(12, 12),
                Text = string.Format("{0}: {1}", Multilenguaje.Multilenguaje.GetString("frmTipoValidacion_Documentos"), documentToSend) };
            cmbTipo.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTipo.SetBounds(12, 40, 336, 22);
            // The items are the enum's names as plain strings, which is what lets the OK handler
            // parse SelectedItem straight back into the enum.
            cmbTipo.Items.AddRange(Enum.GetNames(typeof(NavegaDocEnums.ValidationType)));
            // Preselects the default so the list always has a selection; with DropDownList the
            // user can only switch to another listed name, so the parse on OK always gets a valid
            // name.
            cmbTipo.SelectedItem = validationType.ToString();
            Button btnOk = new Button { Text = Multilenguaje.Multilenguaje.GetString("Aceptar"), DialogResult = DialogResult.OK, Location = new Point(192, 76) };
            Button btnCancel = new Button { Text = Multilenguaje.Multilenguaje.GetString("Cancelar"), DialogResult = DialogResult.Cancel, Location = new Point(273, 76) };
            // Pressing Enter also gets here, because AcceptButton clicks btnOk; the handler runs
            // before ShowDialog returns, so the caller sees the parsed value together with
            // DialogResult.OK.
            btnOk.Click += (s, e) => validationType = (NavegaDocEnums.ValidationType)Enum.Parse(typeof(NavegaDocEnums.ValidationType), (string)cmbTipo.SelectedItem);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblDocumentos, cmbTipo, btnOk, btnCancel });
        }
    }

    /// <summary>
    /// Datos de una empresa o de un ejercicio del árbol de CompanyPeriodControl.
    /// </summary>
    public class FrmDataSourceInfo : Form
    {
        public FrmDataSourceInfo(DataRow company, DataRow period, CompanyPeriodBR company_period_br)
        {
            // The company row wins when both rows are given, and the title below makes the same
            // choice; with both null the dialog opens titled as a period and the list stays empty.
            DataRow row = company ?? period;
            Text = Multilenguaje.Multilenguaje.GetString(company != null ? "FrmDataSourceInfo.Company" : "FrmDataSourceInfo.Period");
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(480, 360);
            ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            list.Columns.Add(Multilenguaje.Multilenguaje.GetString("FrmDataSourceInfo.Field"), 160);
            list.Columns.Add(Multilenguaje.Multilenguaje.GetString("FrmDataSourceInfo.Value"), 280);
            if (row != null)
            {
                foreach (DataColumn column in row.Table.Columns)
                    list.Items.Add(new ListViewItem(new[] { column.ColumnName, Convert.ToString(row[column]) }));
            }
            Controls.Add(list);
        }
    }

    /// <summary>
    /// Aviso de los documentos con errores en la última importación del programa contable. Al
    /// aceptar, el buzón de exportados vuelve a cargar su lista.
    /// </summary>
    public class FrmImportError : Form
    {
        public FrmImportError(ContamaticaBR contamatica_br, int total_with_errors)
        {
            Text = Multilenguaje.Multilenguaje.GetString("FrmImportError");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 90);
            Label message = new Label { AutoSize = true, Location = new Point(12, 14),
                Text = string.Format("{0}: {1}", Multilenguaje.Multilenguaje.GetString("FrmImportError_Documentos"), total_with_errors) };
            Button btnOk = new Button { Text = Multilenguaje.Multilenguaje.GetString("Aceptar"), DialogResult = DialogResult.OK, Location = new Point(192, 56) };
            Button btnCancel = new Button { Text = Multilenguaje.Multilenguaje.GetString("Cancelar"), DialogResult = DialogResult.Cancel, Location = new Point(273, 56) };
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { message, btnOk, btnCancel });
        }
    }
}
