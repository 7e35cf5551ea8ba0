/*
 * Runs the fiscal-data import in the background behind a marquee progress bar and closes itself
 * once the business rule reports the outcome. The constructor stores the business rule and the
 * data, then hooks the form's Shown event and the rule's ProcessFinish event. Shown calls
 * DoImport, which starts the rule's asynchronous DoImport tagged "DoImport". ProcessFinish is
 * moved onto the UI thread and handed to ProcessBusinessRuleResult, which closes the form on
 * success, or after a localized error message on failure.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Multilenguaje;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;

namespace Elredor.Import_Export.ImportingWizard
{
    public partial class FrmImportandoDatosFiscales : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region Variables
        ImportDataFiscal import_data;
        ImportFiscalBR import_br;
        #endregion

        public FrmImportandoDatosFiscales(ImportFiscalBR import_br, ImportDataFiscal data_to_import)
        {
            InitializeComponent();
            this.import_data = data_to_import;
            #region BR

            this.import_br = import_br;

            #endregion BR

            #region Eventos
            this.Shown += new EventHandler(FrmImportandoDatosFiscales_Shown);
            import_br.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(Import_br_ProcessFinish);
            #endregion
            this.CenterToParent();
        }

        private void ProcessBusinessRuleResult(object result, string invoke_id, Exception error)
        {
            if (error == null)
            {
                // Only a successful result tagged "DoImport" closes the form; any other tag leaves
                // it open.
                switch (invoke_id)
                {
                    case "DoImport":
                        this.Close();
                        break;
                }
            }
            else
            {
                // The exception itself is not shown; the user only gets a localized generic
                // message before the form closes.
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString("FISCAL_IMPORT_ERROR"), Multilenguaje.Multilenguaje.GetString("Importación"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            this.Cursor = Cursors.Default;
        }

        private void DoImport()
        {
            this.Cursor = Cursors.WaitCursor;
            // The tag "DoImport" is the invoke id that ProcessBusinessRuleResult matches.
            this.import_br.Invoke(() =>
                this.import_br.DoImport(this.import_data),
                    "DoImport");

        }

        #region EventosBR
        private void Import_br_ProcessFinish(AsyncInvokerEventArgs args)
        {
            // ProcessFinish can be raised off the UI thread, so the result is passed to the form's
            // thread before it touches any control.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                { ProcessBusinessRuleResult(args.Result, args.InvokeId, args.Error); }));
            }
            else
            {
                ProcessBusinessRuleResult(args.Result, args.InvokeId, args.Error);
            }
        }

        #endregion EventosBR

        #region EventosDelFormulario
        private void FrmImportandoDatosFiscales_Shown(object sender, EventArgs e)
        {
            DoImport();
        }
        #endregion EventosDelFormulario
    }
}
