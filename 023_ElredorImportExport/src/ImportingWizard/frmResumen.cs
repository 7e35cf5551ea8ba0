/*
 * Final wizard step that lists the companies and periods from an XML stream, imports them in the
 * background and answers the business rule's questions while the import runs. The constructor
 * stores its inputs and subscribes to the ImportBR events. OnShown reads the XML into a DataSet
 * for the summary control, rewinds the stream and starts ImportRN.DoImport tagged
 * "ImportCompanies". Progress, status text and completion events are moved onto the UI thread,
 * while the confirmation, grouping and account-conflict callbacks return the user's answer to the
 * rule. A wizardState flag disables the buttons and blocks closing until FinishImportResult sets
 * it back to idle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data;

using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;

using Utils = Elredor.Import_Export.Utils;
using Elredor.NavegaDoc.Utils;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Multilenguaje;
using Elredor.ContamaticaUtils;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Wizard;

namespace Elredor.Import_Export.ImportingWizard
{
    public partial class frmResumen : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region Variables

        System.Data.DataSet dsCompanyPeriod;
        NavegadocProfile App_profile;
        MemoryStream MaestroContabilidadData;
        private ImportBR ImportRN
        { get; set; }
        private string guidSWG { get; set; }

        string HelpURL
        { get; set; }

        WizardState wizardState
        { get; set; }
        UserProfile UserProfile;

        #region ConflictResolution

        private string newBookAccountCode
        { get; set; }
        private string oldBookAccountCode
        { get; set; }
        private bool useExternalBookAccount
        { get; set; }

        #endregion
        #endregion

        /// <summary>
        /// idle lets the form close and enables the buttons; importing blocks both, through
        /// SetState and OnClosing.
        /// </summary>
        private enum WizardState
        {
            idle,
            importing
        }

        /// <summary>
        /// Set to final_step once a report of imported or not-imported companies has been shown.
        /// </summary>
        public Elredor.Import_Export.Interfaces.StepType Step_type;

        string GuidSWG;

        public frmResumen(ImportBR importRN, NavegadocProfile app_profile, MemoryStream maestroContabilidadData, UserProfile user_profile, string guidSWG)
        {
            InitializeComponent();

            MaestroContabilidadData = maestroContabilidadData;
            ImportRN = importRN;
            App_profile = app_profile;
            UserProfile = user_profile;
            GuidSWG = guidSWG;

            this.Icon = app_profile.GetProductIcon();

            Utils.SetMultiLanguage(this);

            Uri url_help = App_profile.GetHelp(NavegadocProfile.HelpIndex.ImportingWizard);
            if (url_help != null)
            {
                HelpURL = url_help.ToString();
            }

            // Each handler is removed before it is added, so this form is never registered twice
            // for the same event on ImportRN.
            ImportRN.ProcessFinish -= new AsyncInvoker.ProcessFinishHandler(ImportingRNProcessFinished);
            ImportRN.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(ImportingRNProcessFinished);

            ImportRN.ImportingStateChange -= new ImportBR.CompanyImportingChangeHandler(ImportingRNStateChange);
            ImportRN.ImportingStateChange += new ImportBR.CompanyImportingChangeHandler(ImportingRNStateChange);

            ImportRN.CompanyRegenerateDataNeeded -= new ImportBR.CompanyRegenerateDataNeededHandler(ImportingRNCompanyRegenerateDataNeeded);
            ImportRN.CompanyRegenerateDataNeeded += new ImportBR.CompanyRegenerateDataNeededHandler(ImportingRNCompanyRegenerateDataNeeded);
            

            //Informar de cambio en algun componente
            ImportRN.AnyInformationChange -= new ImportBR.AnyInformationChangeHandler(ImportingRNAnyInformationChange);
            ImportRN.AnyInformationChange += new ImportBR.AnyInformationChangeHandler(ImportingRNAnyInformationChange);
            //Preguntar si quiere agrupar empresas
            ImportRN.SuggestJoiningCompanies -= new ImportBR.SuggestJoiningCompaniesHandler(ImportingRNSuggestJoiningCompanies);
            ImportRN.SuggestJoiningCompanies += new ImportBR.SuggestJoiningCompaniesHandler(ImportingRNSuggestJoiningCompanies);
            //Si hay conflicto de cuentas, mostrar formulario de conflicto
            ImportRN.BookAccountRenumerationNeeded -= new ImportBR.BookAccountRenumerationNeededHandler(ImportingRNBookAccountRenumerationNeeded);
            ImportRN.BookAccountRenumerationNeeded += new ImportBR.BookAccountRenumerationNeededHandler(ImportingRNBookAccountRenumerationNeeded);

            // All three buttons stay disabled until the import finishes and SetState switches to
            // idle.
            btnCancelar.Enabled = false;
            btnImportar.Enabled = false;
            btnAtras.Enabled = false;

        }

        private void ImportingRNProcessFinished(AsyncInvokerEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                   { FinishImportResult(args.InvokeId, args.Result, args.Error); }));
            }
            else
            {
                FinishImportResult(args.InvokeId, args.Result, args.Error);
            }
        }

        private void ImportingRNStateChange(ImportingProgressEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                   { ImportingProgressResult(args); }));
            }
            else
            {
                ImportingProgressResult(args);
            }

        }

        /// <summary>
        /// Runs on whatever thread raises the event and blocks it until the user answers; Yes
        /// returns true and any other answer returns false, and that value is the handler's reply
        /// to the rule.
        /// </summary>
        private bool ImportingRNCompanyRegenerateDataNeeded(string companyCode, string periodYear)

        {
            if (MessageBox.Show("Se dispone a actualizar el ejercicio " + periodYear + " de la empresa " + companyCode + ".\n\n Este ejercicio puede tener asientos que no han sido exportados aún y pueden sufrir cambios.\n¿Desea continuar?",
                                            Multilenguaje.Multilenguaje.GetString("Atención"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        private void ImportingRNAnyInformationChange(AnyInformationEventArgs args)
        { 
            // Calls itself through Invoke so that the second pass runs on the UI thread and takes
            // the else branch.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                { ImportingRNAnyInformationChange(args); }));
            }
            else
            {
                // args.texto is passed through the localizer, and the result is shown under the
                // progress bars.
                this.lblDesarrollo.Text = Multilenguaje.Multilenguaje.GetString(args.texto);     
            }
        
        }

        /// <summary>
        /// Si encuentra empresas con el mismo NIF agregar sus ejercicios.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool ImportingRNSuggestJoiningCompanies(SuggestJoiningCompaniesEventArgs args)
        {
            // The NIF of the existing company is read from args.CompanyInNavegadoc; Yes returns
            // true and No returns false.
            string preguntaString = Multilenguaje.Multilenguaje.GetString("Ya existe en Navegadoc una empresa con NIF ") +  args.CompanyInNavegadoc["NIF"].ToString() + Multilenguaje.Multilenguaje.GetString(". ¿Desea agrupar sus ejercicios?");
            if (MessageBox.Show(Multilenguaje.Multilenguaje.GetString(preguntaString), Multilenguaje.Multilenguaje.GetString("Atención"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            { 
                return true;
            }
            else
            {
                return false;
            }
        
        }

        private ImportBR.BookAccountConflict ImportingRNBookAccountRenumerationNeeded(ConflictResolutionEventArgs args)
        {
         
            // Off the UI thread the dialog is shown through the synchronous Invoke, which fills
            // newBookAccountCode and useExternalBookAccount before they are copied into the
            // returned conflict; the old code is read again from the conflicted Navegadoc row.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                { LocalImportingRNBookAccountRenumerationNeeded(args); }));

                ImportBR.BookAccountConflict numerationResult = new ImportBR.BookAccountConflict();

                numerationResult.newBookAccountCode = this.newBookAccountCode;
                numerationResult.oldBookAccountCode = args.ConflictedRowInNavegadoc["Codigo"].ToString().Trim();
                numerationResult.useExternalBookAccount = this.useExternalBookAccount;

                return numerationResult;
            }
            else
            {
                return LocalImportingRNBookAccountRenumerationNeeded(args);
            }
        }

        /// <summary>
        ///  Mostrar formulario
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private ImportBR.BookAccountConflict LocalImportingRNBookAccountRenumerationNeeded(ConflictResolutionEventArgs args)
        {
            // The conflict form receives both conflicted rows and both account lists. After
            // SolveConflicts returns, the chosen new code and the external-account flag are read
            // from it and kept in the fields, which the cross-thread path reads back.
            FormAccountConflictResolution frmAccConflictResolution = new FormAccountConflictResolution(this.ImportRN);
            frmAccConflictResolution.SolveConflicts(this, args.ConflictedRowInNavegadoc, args.ConflictedRowInExternalSoft, args.BookAccountsInExternalSoft, args.BookAccountsInNavegadoc);
            this.newBookAccountCode = frmAccConflictResolution.getNewBookAccountCode;
            this.oldBookAccountCode = args.ConflictedRowInNavegadoc["Codigo"].ToString().Trim();
            this.useExternalBookAccount = frmAccConflictResolution.useExternalSoftBookAccount;

            // The dialog is disposed only after its answers have been copied out.
            frmAccConflictResolution.Dispose();

            return new ImportBR.BookAccountConflict { newBookAccountCode = this.newBookAccountCode, oldBookAccountCode = this.oldBookAccountCode, useExternalBookAccount = this.useExternalBookAccount };
        }

        private void FinishImportResult(string invoke_id, object result, Exception error)
        {
            // The import has ended, whatever its outcome, so the form may be closed again.
            wizardState = WizardState.idle;
            // Re-enables the buttons and the summary's help button and restores the cursor before
            // any message box or report is shown.
            SetState();
            if (error != null)
            {
                // On error only the exception message is shown, and the form stays open with its
                // buttons enabled.
                HideProgressBar();
                MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString("Atención"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            switch (invoke_id)
            {
                case "ImportCompanies":
                    // Ha acabado la importación de las empresas 
                    HideProgressBar();

                    Cursor.Current = Cursors.Default;

                    // The cast requires the "ImportCompanies" task to return a
                    // CompaniesPeriodsReport; any other type throws InvalidCastException here.
                    ImportBR.CompaniesPeriodsReport report_result = (ImportBR.CompaniesPeriodsReport)result;
                    // When both lists are empty the method returns without a report and the form
                    // stays open. Otherwise the report is shown modally and the form closes, which
                    // OnClosing now allows because wizardState is idle.
                    if (report_result.companiesImported.Count > 0 || report_result.companiesNotImported.Count > 0)
                    {
                        //mostramos formulario informe empresas
                        frmReportingResult frmReporting = new frmReportingResult(report_result.companiesImported, report_result.companiesNotImported);
                        frmReporting.ShowDialog();
                        this.Step_type = Interfaces.StepType.final_step;
                    }
                    else return;

                    //Cerramos el formulario
                    this.Close();

                    break;
            }
        }

        private void ImportingProgressResult(ImportingProgressEventArgs args)
        {
            SetLabelProgressBar(args.actualCompany , args.totalCompany, args.nameActualCompany,args.nameActualPeriod, args.actualPeriod, args.totalPeriod, args.relativeActualPeriod, args.relativeTotalPeriod);
        }

/// <summary>
/// The company label shows actualCompany of totalCompanies. The period label uses the relative pair
/// actualRelativePeriod of totalRelativePeriod, not actualPeriod and totalPeriods.
/// </summary>
public void SetLabelProgressBar(int actualCompany, int totalCompanies, string companyName, string periodName, int actualPeriod, int totalPeriods, int actualRelativePeriod, int totalRelativePeriod)
        {
            this.lblProgressBarCompany.Text = string.Format("Empresa: {0} ( {1} de {2} )", companyName, actualCompany, totalCompanies);
            this.lblProgressBarPeriod.Text = string.Format("Ejercicio: {0} ( {1} de {2} )", periodName, actualRelativePeriod, totalRelativePeriod);

            this.SetProgressProgressBar(actualCompany, totalCompanies, actualPeriod, totalPeriods, actualRelativePeriod, totalRelativePeriod);

            this.lblProgressBarCompany.Refresh();
        }

        /// <summary>
        /// The company bar shows actualPeriod as a percentage of totalPeriods, and the period bar
        /// shows actualRelativePeriod as a percentage of totalRelativePeriod, both by integer
        /// division: 3 of 12 gives 25, and 2 of 3 gives 66.
        /// </summary>
        private void SetProgressProgressBar(int actualCompany, int totalCompanies, int actualPeriod, int totalPeriods, int actualRelativePeriod, int totalRelativePeriod)
        { 
            int iporciento = 0;
            int iporcientoPeriodo = 0;
            // When actualPeriod is zero the company bar is set to 0 without dividing.
            if (actualPeriod != 0)
            {
                iporciento = (actualPeriod * 100) / (totalPeriods);
            }

            // A zero totalRelativePeriod leaves the period bar at 0 instead of dividing by zero.
            if (totalRelativePeriod != 0)
            {
                iporcientoPeriodo = (actualRelativePeriod * 100) / totalRelativePeriod;
            }

            this.progressBarCompany.Value = iporciento;
            this.progressBarPeriod.Value = iporcientoPeriodo;

            this.progressBarCompany.Refresh();
            this.progressBarPeriod.Refresh();
           
        }

        private void ShowProgressBar(string label)
        {
            this.panelProgressBars.Visible = true;
            this.lblProgressBarCompany.Text = label;            
            this.lblProgressBarCompany.Refresh();
        }

        private void HideProgressBar()
        {
            this.panelProgressBars.Hide();
        }

        /// <summary>
        /// Makes progressBarCompany count in unit steps from 1 to maximum, starting at 1.
        /// </summary>
        private void ConfigProgressbar(int maximum)
        {
            this.progressBarCompany.Maximum = maximum;
            this.progressBarCompany.Minimum = 1;
            this.progressBarCompany.Value = 1;
            this.progressBarCompany.Step = 1;
        }

        private void ConstruirResumen()
        {
            // The summary control is filled from the "Company" and "Period" tables that ReadXml
            // built from the stream, plus the help URL, which stays null when the profile has no
            // help link.
            this.ctrlImportSumary.SetData(this.dsCompanyPeriod.Tables["Company"], this.dsCompanyPeriod.Tables["Period"], this.HelpURL);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // DoEvents lets the form finish painting before the XML is read on the UI thread.
            Application.DoEvents();

            // The stream is rewound before ReadXml so the whole document is read even if it was
            // consumed earlier; a stream that cannot seek is read from its current position.
            if (MaestroContabilidadData.CanSeek == true)
            {
                MaestroContabilidadData.Seek(0, SeekOrigin.Begin);
            }
            dsCompanyPeriod = new System.Data.DataSet();
            dsCompanyPeriod.ReadXml(MaestroContabilidadData);

            ConstruirResumen(); // creo el resumen de empresas y ejercicios con la informacion del XML
           
            Application.DoEvents();

            // Reading moved the position past the data, so the stream is rewound again for
            // DoImport, which receives the same stream.
            if (MaestroContabilidadData.CanSeek == true)
            {
                MaestroContabilidadData.Seek(0, SeekOrigin.Begin);
            }

            ContamaticaUserProfileOptions contamatica_user_profile = 
                new ContamaticaUserProfileOptions(UserProfile.GetUserProfileSectionValue(ContamaticaUserProfileOptions.Name));

            // Iniciamos la operación de importación (Esta operación se lanza de forma asíncrona
            //  y al acabar dispara el evento ProcessFinish. Si mientras no ha acabado la importación
            //  se intenta realizar alguna operación eso no sera posible.
            ImportRN.Invoke(() =>
                ImportRN.DoImport(MaestroContabilidadData, contamatica_user_profile, GuidSWG), "ImportCompanies");
            // The state is switched after the task starts; the id "ImportCompanies" is the case
            // that FinishImportResult handles.
            wizardState = WizardState.importing;

            SetState();

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Any attempt to close, including the window's close button, is cancelled while the
            // import runs.
            if (wizardState != WizardState.idle)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Disables Atras, Cancelar, Importar and the summary's help button while importing and
        /// enables them when idle, switching between the wait cursor and the default cursor.
        /// </summary>
        private void SetState()
        {
            switch (wizardState)
            {
                case WizardState.idle:
                    btnAtras.Enabled = true;
                    btnCancelar.Enabled = true;
                    btnImportar.Enabled = true;
                    ctrlImportSumary.SetHelpingButtonState(true);

                    this.Cursor = Cursors.Default;
                    break;

                case WizardState.importing:
                    btnAtras.Enabled = false;
                    btnCancelar.Enabled = false;
                    btnImportar.Enabled = false;
                    ctrlImportSumary.SetHelpingButtonState(false);

                    this.Cursor = Cursors.WaitCursor;
                    break;
            }
        }
    }
}
