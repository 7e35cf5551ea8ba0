/*
 * ContaSOL connector for the wizard. Import asks for the ContaSOL folder, lists its companies and
 * periods through ContaSolBR in FrmCompanies, and on NextStep writes the imported MaestroContable
 * as XML into the caller's stream. Export reads MAESTROCONTABLE from the incoming XML and runs
 * FormExportContaSOL. It returns the data, passed through GetExportedResult only when that form
 * ends with OK.
 */
using System.Data;
using System.IO;
using System.Windows.Forms;
using Elredor.Import_Export.Data;
using static Elredor.Import_Export.Interfaces;

namespace Elredor.DTS.ContaSol
{
    /// <summary>
    /// Conector de ContaSOL que carga el asistente: importa empresas y ejercicios (ContaSolBR.Import) y
    /// exporta cuentas y asientos (FormExportContaSOL, después ContaSolBR.GetExportedResult).
    /// </summary>
    public class ContaSOL : IImportacionContable, IExportacion
    {
        /// <summary>
        /// Outcome of a wizard page, read from FrmCompanies.GetWizardAction and mapped to a
        /// StepType.
        /// </summary>
        public enum WizardAction
        {
            Cancel,
            PreviousStep,
            NextStep
        }

        public StepType Import(IWin32Window parent, Stream xmlResult, ImportData.CompanyDataTable companiesInNavegadoc, ImportData.PeriodDataTable periodsInNavegadoc)
        {
            string applicationPath;
            using (FolderBrowserDialog dlgFolder = new FolderBrowserDialog())
            {
                if (dlgFolder.ShowDialog(parent) != DialogResult.OK)
                    return StepType.cancel;
                applicationPath = dlgFolder.SelectedPath;
            }

            ContaSolBR importBR = new ContaSolBR();
            DataSet companiesAndPeriods = importBR.PopulateCompaniesAndPeriodsDataTables(applicationPath, importBR.GetUbicacionesDatos(applicationPath), companiesInNavegadoc, periodsInNavegadoc);

            // Table 0 is taken as companies and table 1 as periods. The casts throw
            // InvalidCastException if the DataSet holds other table types.
            FrmCompanies frmCompanies = new FrmCompanies((ImportData.CompanyDataTable)companiesAndPeriods.Tables[0], (ImportData.PeriodDataTable)companiesAndPeriods.Tables[1]);
            frmCompanies.ShowDialog(parent);
            // Navigation is decided by GetWizardAction. Cancel and any other value fall to the
            // default branch.
            switch (frmCompanies.GetWizardAction())
            {
                case WizardAction.NextStep:
                    NavegaDoc.Data.MaestroContable maestroContable = importBR.Import(frmCompanies.GetSelectedCompanies(), frmCompanies.GetSelectedPeriods());
                    maestroContable.WriteXml(xmlResult);
                    // Rewinds so the caller reads the XML from the start.
                    xmlResult.Seek(0, SeekOrigin.Begin);
                    return StepType.next_step;
                case WizardAction.PreviousStep:
                    return StepType.previous_step;
                default:
                    return StepType.cancel;
            }
        }

        public Stream Export(IWin32Window parent, Stream Data)
        {
            // Rewound first so that ReadXml sees the whole document even if the caller left the
            // position at its end.
            Data.Seek(0, SeekOrigin.Begin);
            MAESTROCONTABLE exportedData = new MAESTROCONTABLE();
            exportedData.ReadXml(Data);

            ContaSolBR exportBR = new ContaSolBR();
            FormExportContaSOL formExport = new FormExportContaSOL(exportedData, exportBR);
            if (formExport.ShowDialog(parent) == DialogResult.OK)
                exportBR.GetExportedResult(exportedData);

            // A new stream is returned in every case. When the dialog is cancelled, it holds the
            // data as it was read.
            MemoryStream result = new MemoryStream();
            exportedData.WriteXml(result);
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }
    }
}
