/*
 * Lays out an import summary: a label and grid for companies, a label and grid for periods, and a
 * help link below them. SetData binds the two tables to the grids, styles them and stores the help
 * address. Clicking the link opens that address with Process.Start, and does nothing while the
 * address is null or empty.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace Elredor.Import_Export.Common
{
    /// <summary>
    /// Summary of an import: the companies and the periods about to be imported, and a help link.
    /// </summary>
    public class ImportSumary : UserControl
    {
        private Label lblCompanies = new Label();
        private Label lblPeriods = new Label();
        private C1FlexGrid gridCompanies = new C1FlexGrid();
        private C1FlexGrid gridPeriods = new C1FlexGrid();
        private LinkLabel lnkHelp = new LinkLabel();

        public string HelpURL { get; set; }

        public ImportSumary()
        {
            lblCompanies.Text = Multilenguaje.Multilenguaje.GetString("Empresas");
            lblPeriods.Text = Multilenguaje.Multilenguaje.GetString("Ejercicios");
            lnkHelp.Text = Multilenguaje.Multilenguaje.GetString("Ayuda");
            lblCompanies.SetBounds(0, 0, 300, 20);
            gridCompanies.SetBounds(0, 22, 700, 130);
            lblPeriods.SetBounds(0, 156, 300, 20);
            gridPeriods.SetBounds(0, 178, 700, 110);
            lnkHelp.SetBounds(0, 292, 300, 20);
            lnkHelp.LinkClicked += lnkHelp_LinkClicked;
            Controls.AddRange(new Control[] { lblCompanies, gridCompanies, lblPeriods, gridPeriods, lnkHelp });
        }

        public void SetData(DataTable companies, DataTable periods, string helpURL)
        {
            HelpURL = helpURL;
            gridCompanies.DataSource = companies;
            gridPeriods.DataSource = periods;
            // Each grid is styled only after its DataSource is set, once the binding has built its
            // columns from the table.
            GridStyle.SetGridStyle(gridCompanies);
            GridStyle.SetGridStyle(gridPeriods);
        }

        public void SetHelpingButtonState(bool state)
        {
            // A disabled LinkLabel raises no LinkClicked, so turning this off also keeps the help
            // address from being opened.
            lnkHelp.Enabled = state;
        }

        private void lnkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!String.IsNullOrEmpty(HelpURL))
                System.Diagnostics.Process.Start(HelpURL);
        }
    }
}
