/*
 * Shows the outcome of an import in a dialog with two lists, one above the other: the companies
 * imported and the companies not imported. The constructor lays out the controls and fills both
 * lists through Fill, which gives each list the same four columns and one row per CompanyReport.
 * The Aceptar button is both the AcceptButton and an OK DialogResult button, so pressing Enter or
 * clicking it closes the window when it is shown modally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Elredor.NavegaDoc.BusinessRules;

namespace Elredor.Import_Export.ImportingWizard
{
    /// <summary>
    /// Report shown at the end of an import: the companies imported and those not imported, with
    /// their periods and result.
    /// </summary>
    public class frmReportingResult : C1.Win.C1Ribbon.C1RibbonForm
    {
        private ListView lvImported = new ListView();
        private ListView lvNotImported = new ListView();
        private Button btnAceptar = new Button();

        public frmReportingResult(List<ImportBR.CompanyReport> companiesImported, List<ImportBR.CompanyReport> companiesNotImported)
        {
            Text = Multilenguaje.Multilenguaje.GetString("Resultado de la importación");
            ClientSize = new Size(640, 420);
            Label lblImported = new Label { Text = Multilenguaje.Multilenguaje.GetString("Empresas importadas") };
            Label lblNotImported = new Label { Text = Multilenguaje.Multilenguaje.GetString("Empresas no importadas") };
            lblImported.SetBounds(10, 8, 600, 20);
            lvImported.SetBounds(10, 30, 620, 160);
            lblNotImported.SetBounds(10, 196, 600, 20);
            lvNotImported.SetBounds(10, 218, 620, 150);
            btnAceptar.Text = Multilenguaje.Multilenguaje.GetString("Aceptar");
            btnAceptar.SetBounds(540, 380, 90, 28);
            btnAceptar.DialogResult = DialogResult.OK;
            AcceptButton = btnAceptar;
            Fill(lvImported, companiesImported);
            Fill(lvNotImported, companiesNotImported);
            Controls.AddRange(new Control[] { lblImported, lvImported, lblNotImported, lvNotImported, btnAceptar });
        }

        /// <summary>
        /// Columns are added each time this runs, and the constructor calls it once per list.
        /// </summary>
        private static void Fill(ListView list, List<ImportBR.CompanyReport> reports)
        {
            list.View = View.Details;
            list.FullRowSelect = true;
            list.Columns.Add(Multilenguaje.Multilenguaje.GetString("Empresa"), 220);
            list.Columns.Add(Multilenguaje.Multilenguaje.GetString("Ejercicios"), 160);
            list.Columns.Add(Multilenguaje.Multilenguaje.GetString("Resultado"), 110);
            list.Columns.Add(Multilenguaje.Multilenguaje.GetString("Operación"), 110);
            // A null list still gets its column headers and is shown empty.
            if (reports == null)
                return;
            // Each enum value is turned into its name with ToString, and that name is looked up as
            // a translation key. Periods is shown as given.
            foreach (ImportBR.CompanyReport report in reports)
                list.Items.Add(new ListViewItem(new[] { report.companyName, report.Periods,
                    Multilenguaje.Multilenguaje.GetString(report.resultType.ToString()), Multilenguaje.Multilenguaje.GetString(report.operationType.ToString()) }));
        }
    }
}
