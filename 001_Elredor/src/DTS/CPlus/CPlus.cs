/*
 * Connects the import/export wizard to CPlus through two modal steps. Export loads the incoming
 * XML into a MAESTROCONTABLE dataset and lets FormExportCPlus work on it. It runs
 * CPlusExportBR.GetExportResult on that same dataset only after OK, and returns the dataset as
 * XML. Import asks for a data folder and hands it to frmCompanies with a CPlusImportBR reader. It
 * then maps the dialog result to the wizard's next StepType.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Elredor.Import_Export.Data;
using static Elredor.Import_Export.Interfaces;

namespace Elredor.DTS.CPlus
{
    /// <summary>
    /// Conector de ContaPlus que carga el asistente: exporta cuentas y asientos (FormExportCPlus, después
    /// CPlusExportBR.GetExportResult) e importa empresas y ejercicios (frmCompanies).
    /// </summary>
    public class CPlus : IExportacion, IImportacionContable
    {
        /// <summary>Longitud del campo de ContaPlus que guarda la referencia del documento.</summary>
        public const int MAX_DOCUMENT_REFERENCE_LENGTH = 40;

        /// <summary>
        /// Set by CPlusImportBR.getCompanyPeriodData: opcion_empresa_abierta when one of the two
        /// processes named in CPlusResources is running, problema_general when connecting or
        /// reading fails, ninguno otherwise.
        /// </summary>
        public enum TipoErrorConexion
        {
            ninguno,
            opcion_empresa_abierta,
            problema_general
        }

        public static string getImportingHelpURL()
        {
            Uri uri = new NavegaDoc.Utils.NavegadocProfile().GetHelp(NavegaDoc.Utils.NavegadocProfile.HelpIndex.HelpingImportExportGeneric);
            // A null help URI becomes an empty string, so callers never get null.
            return uri == null ? string.Empty : uri.AbsoluteUri;
        }

        public Stream Export(IWin32Window parent, Stream Data)
        {
            // ReadXml reads from the current position, so a stream the caller left at its end has
            // to be rewound first.
            Data.Seek(0, SeekOrigin.Begin);
            MAESTROCONTABLE exportData = new MAESTROCONTABLE();
            exportData.ReadXml(Data);

            CPlusExportBR exportBR = new CPlusExportBR();
            FormExportCPlus formExport = new FormExportCPlus(exportData, exportBR);
            if (formExport.ShowDialog(parent) == DialogResult.OK)
                exportBR.GetExportResult(exportData);

            MemoryStream result = new MemoryStream();
            exportData.WriteXml(result);
            // The dataset is written whether or not the dialog was accepted, then rewound so the
            // caller reads from the start.
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        public StepType Import(IWin32Window parent, Stream xmlResult, ImportData.CompanyDataTable companiesInNavegadoc, ImportData.PeriodDataTable periodsInNavegadoc)
        {
            string cPlusPath;
            using (FolderBrowserDialog dlgFolder = new FolderBrowserDialog())
            {
                if (dlgFolder.ShowDialog(parent) != DialogResult.OK)
                    return StepType.cancel;
                cPlusPath = dlgFolder.SelectedPath;
            }

            frmCompanies frm = new frmCompanies(new CPlusImportBR(), cPlusPath, periodsInNavegadoc, companiesInNavegadoc);
            // Retry keeps the wizard on this step (same_step); any result other than OK or Retry
            // cancels.
            switch (frm.ShowDialog(parent))
            {
                case DialogResult.OK:
                    DataTable companies = new DataTable("Companies");
                    DataTable periods = new DataTable("Periods");
                    frm.SaveData(ref companies, ref periods);
                    DataSet ds = new DataSet("Importacion");
                    // Copy is added because a DataTable can belong to only one DataSet, and the
                    // tables SaveData hands back through ref may already have one.
                    ds.Tables.Add(companies.Copy());
                    ds.Tables.Add(periods.Copy());
                    ds.WriteXml(xmlResult);
                    // Rewound for the caller, as in Export.
                    xmlResult.Seek(0, SeekOrigin.Begin);
                    return StepType.next_step;
                case DialogResult.Retry:
                    return StepType.same_step;
                default:
                    return StepType.cancel;
            }
        }
    }
}
