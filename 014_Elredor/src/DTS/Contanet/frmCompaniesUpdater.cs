/*
 * Dialog listing the companies already in NavegaDoc as checkable items. SaveData returns new
 * tables holding the checked companies and every period whose Company_Id matches one of them.
 * Items and the rows list are filled in the same loop, so item index i refers to rows[i].
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Elección de las empresas ya importadas de Contanet que se actualizan, con sus ejercicios.
    /// </summary>
    public class frmCompaniesUpdater : Form
    {
        private DataTable companies;
        private DataTable periods;
        private CheckedListBox lstCompanies;
        /// <summary>
        /// Parallel to the list items, in the order of companiesInNavegadoc.Rows.
        /// </summary>
        private List<DataRow> rows = new List<DataRow>();

        public frmCompaniesUpdater(DataTable companiesInNavegadoc, DataTable periodsInNavegadoc, ContanetBR contanetBR)
        {
            this.companies = companiesInNavegadoc;
            this.periods = periodsInNavegadoc;
            this.Text = Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title");
            this.Width = 520;
            this.Height = 400;
            this.StartPosition = FormStartPosition.CenterParent;
            lstCompanies = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (DataRow company in companiesInNavegadoc.Rows)
            {
                rows.Add(company);
                // The item text is CodigoEmpresa and Codigo joined by a space.
                lstCompanies.Items.Add(company["CodigoEmpresa"] + " " + company["Codigo"]);
            }
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Siguiente", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            this.Controls.Add(lstCompanies);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// Las empresas marcadas y los ejercicios de esas empresas.
        /// </summary>
        public void SaveData(ref DataTable companiesSelected, ref DataTable periodsSelected)
        {
            // Clone copies only the schema, so the results start empty, and ImportRow then copies
            // each chosen row with its values. With nothing checked, both tables come back empty.
            companiesSelected = companies.Clone();
            periodsSelected = periods.Clone();
            foreach (int index in lstCompanies.CheckedIndices)
            {
                DataRow company = rows[index];
                companiesSelected.ImportRow(company);
                // The filter is built by concatenation, so Company_Id 7 gives "Company_Id = 7" and
                // picks that company's periods.
                foreach (DataRow period in periods.Select("Company_Id = " + company["Company_Id"]))
                    periodsSelected.ImportRow(period);
            }
        }
    }
}
