/*
 * Lists the taxpayers read from an Alritra installation in a checklist, each followed by its
 * indented year and activity lines. The constructor asks importBR to fill importDataFiscal before
 * building the list, so a failed read leaves the list empty. Importar hands the checked rows to
 * importBR to filter the data and then to load the import data, and closes the dialog with OK or
 * Abort.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Elredor.NavegaDoc.Data;

namespace Elredor.DTS.Alritra
{
    /// <summary>
    /// Sujetos pasivos de Alritra con sus ejercicios y actividades; los marcados se cargan en los datos de importación.
    /// </summary>
    internal class FrmCompanies : Form
    {
        private AlritraImportBR importBR;
        private ImportDataFiscal importDataFiscal;
        private ImportedData importedData;
        private string alritraAppPath;
        private CheckedListBox lstItems;
        /// <summary>
        /// Holds Empresa and EjercicioActividad rows mixed, at the same positions as lstItems, e.g.
        /// index 0 a company and 1 and 2 its years.
        /// </summary>
        private List<DataRow> items = new List<DataRow>();

        public FrmCompanies(AlritraImportBR importBR, ImportDataFiscal importDataFiscal, ImportedData importedData, string alritraAppPath)
        {
            this.importBR = importBR;
            this.importDataFiscal = importDataFiscal;
            this.importedData = importedData;
            this.alritraAppPath = alritraAppPath;
            this.Text = "Alritra";
            this.Width = 560;
            this.Height = 420;
            this.StartPosition = FormStartPosition.CenterParent;
            lstItems = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "Importar" };
            // Abort rather than Cancel tells the caller that an import was attempted and failed.
            btnOk.Click += delegate { this.DialogResult = Importar() ? DialogResult.OK : DialogResult.Abort; };
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
            this.Controls.Add(lstItems);
            this.Controls.Add(buttons);
            this.CancelButton = btnCancel;

            // The list is built only when the read succeeds; otherwise the dialog opens empty.
            if (importBR.ObtenerListadoSujPasivosEjerciciosActividades(alritraAppPath, importDataFiscal))
            {
                foreach (ImportDataFiscal.EmpresaRow empresa in importDataFiscal.Empresa)
                {
                    items.Add(empresa);
                    lstItems.Items.Add(empresa["Nombre"] + " " + empresa["NIF"]);
                    // The company's year rows come from a DataTable.Select filter on its
                    // Company_Id, so they are listed right after it.
                    foreach (DataRow ejercicio in importDataFiscal.EjercicioActividad.Select("Company_Id = " + empresa.Company_Id))
                    {
                        items.Add(ejercicio);
                        lstItems.Items.Add("    " + ejercicio["Anyo"] + " " + ejercicio["DescripcionActividad"]);
                    }
                }
            }
        }

        private bool Importar()
        {
            List<DataRow> selected = new List<DataRow>();
            // Checked positions map to rows through items because both lists were filled together;
            // checked companies and checked years are passed alike.
            foreach (int index in lstItems.CheckedIndices)
                selected.Add(items[index]);
            // The && stops at the first failing step, so a failed filter skips the data read.
            return importBR.FiltrarImporData(importDataFiscal, selected)
                && importBR.ObtenerDatosImportacion(alritraAppPath, importDataFiscal);
        }
    }
}
