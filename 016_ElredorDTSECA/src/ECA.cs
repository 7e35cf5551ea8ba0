/*
 * Imports fiscal data from an ECA installation: it finds the installation folder, lists its
 * companies with their years and activities, lets the user tick rows, then narrows the data set to
 * those rows, loads their data and returns it as XML. ECAImportBR works on one shared
 * ImportDataFiscal, so listing, filtering and loading must run in that order.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Elredor.NavegaDoc.Data;
using static Elredor.Import_Export.Interfaces;

namespace Elredor.DTS.ECA
{
    /// <summary>
    /// Conector de importación fiscal de ECA: empresas, ejercicios/actividades y terceros de la instalación elegida.
    /// </summary>
    public class ECA : IImportacionFiscal
    {
        /// <summary>
        /// A MemoryStream comes back on every path; after a cancel or a failed step it is empty, so
        /// the caller cannot tell the two apart.
        /// </summary>
        public Stream Import(IWin32Window parent, Stream imported_data)
        {
            ImportDataFiscal importData = new ImportDataFiscal();
            ECAImportBR importBR = new ECAImportBR();
            MemoryStream ms = new MemoryStream();

            string ecaAppPath = ECACommon.GetEcaPathToImport();
            if (string.IsNullOrEmpty(ecaAppPath))
            {
                using (FolderBrowserDialog dlgFolder = new FolderBrowserDialog())
                {
                    // An empty stored path falls back to a folder dialog; cancelling it, or
                    // choosing a folder ValidateAppPath rejects, ends the import.
                    if (dlgFolder.ShowDialog(parent) != DialogResult.OK || !ECACommon.ValidateAppPath(dlgFolder.SelectedPath))
                        return ms;
                    ecaAppPath = dlgFolder.SelectedPath;
                }
            }

            if (!importBR.ObtenerListadoEmpresasEjerciciosActividades(ecaAppPath, importData))
                return ms;

            // items and lstItems.Items grow in lockstep, so a checked index is also the index of
            // its DataRow in items. Adding to one list without the other breaks that mapping.
            List<DataRow> items = new List<DataRow>();
            CheckedListBox lstItems = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (ImportDataFiscal.EmpresaRow empresa in importData.Empresa)
            {
                items.Add(empresa);
                lstItems.Items.Add(empresa["Codigo"] + " " + empresa["Nombre"]);
                // Each company's year/activity rows follow it, matched by Company_Id and indented,
                // so the list reads as a two-level tree.
                foreach (ImportDataFiscal.EjercicioActividadRow ejercicio in importData.EjercicioActividad.Select("Company_Id = " + empresa["Company_Id"]))
                {
                    items.Add(ejercicio);
                    lstItems.Items.Add("    " + ejercicio.Anyo + " " + ECACommon.ObtenerDescripcionActividad(ejercicio));
                }
            }

            using (Form frmEmpresas = new Form { Text = "ECA", Width = 560, Height = 420, StartPosition = FormStartPosition.CenterParent })
            {
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                Button btnCancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
                Button btnOk = new Button { Text = "Importar", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
                frmEmpresas.Controls.Add(lstItems);
                frmEmpresas.Controls.Add(buttons);
                frmEmpresas.AcceptButton = btnOk;
                frmEmpresas.CancelButton = btnCancel;
                if (frmEmpresas.ShowDialog(parent) != DialogResult.OK)
                    return ms;
            }

            List<DataRow> selected = new List<DataRow>();
            foreach (int index in lstItems.CheckedIndices)
                selected.Add(items[index]);
            // Because of &&, data is loaded only after filtering succeeds. The XML is written and
            // the stream rewound so the caller reads from its start.
            if (importBR.FiltrarImporData(importData, selected) && importBR.ObtenerDatosImportacion(ecaAppPath, importData))
            {
                importData.WriteXml(ms);
                ms.Seek(0, SeekOrigin.Begin);
            }
            return ms;
        }
    }
}
