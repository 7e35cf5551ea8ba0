/*
 * Runs the main window's ribbon actions. Each handler reads the active document view, the current
 * tab value and the current filter. It then either acts on a view directly or queues background
 * work through a rules object's Invoke, tagged with an id string. DispatchAsyncResult and
 * DispatchAsyncOutcome move a finished job's result onto the UI thread, and the matching Process
 * method compares the id to pick a follow-up: reloading views, refreshing counters or handing an
 * export to a plug-in. navegaDocView, filterData and connectionParams are shared fields that
 * SetActiveDocumentControl, UpdateRibbonState and SwitchUserDatabase read or replace.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.Xml.Linq;
using C1.Win.C1Ribbon;

using Elredor.NavegaDoc.Utils;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.IUNavegadoc;
using Elredor.IULanrato;
using Elredor.IUJalveZo;
using static Elredor.Import_Export.Interfaces;
using Elredor.Import_Export.ImportingWizard;
using ImportDataFiscal = Elredor.NavegaDoc.Data.ImportDataFiscal;

using ContamaticaStatus = Elredor.NavegaDoc.Data.DocumentEnums.ContamaticaStatus;
using ExportState = Elredor.NavegaDoc.Data.DocumentEnums.ExportState;
using AccountingStatus = Elredor.NavegaDoc.Data.DocumentEnums.AccountingStatus;
using AccountingStatusSrc = Elredor.NavegaDoc.Data.DocumentEnums.AccountingStatusSrc;
using DocumentKind = Elredor.NavegaDoc.Data.DocumentEnums.Type;
using SoftwareGestion = Elredor.NavegaDoc.Data.NavegaDocEnums.SoftwareGestion;
using TipoOrigenImportacion = Elredor.NavegaDoc.Data.NavegaDocEnums.TipoOrigenImportacion;
using CallerId = Elredor.NavegaDoc.Utils.NavegadocProfile.CallerId;
using UserRol = Elredor.JalveZo.ElredorUser.Rol;

/// <summary>
/// Utilidad de gestión de documentación escaneada en base de datos.
/// </summary>
public sealed partial class MainForm2 : C1RibbonForm
{
    #region Gestión Botones de Ribbon
    /// <summary>
    /// Exports the documents selected in the active view on a background worker. The id passed to
    /// Invoke is the same one ProcessAsyncOutcome compares to route the result to
    /// ExportUsingPlugin. With nothing selected, a message is shown and nothing is queued.
    /// </summary>
    private void SendSelectedDocumentsAsync()
    {
        ExportDocumentsContext context = new ExportDocumentsContext();
        context.Owner = this;
        // navegaDocView is used without a null check, so an active view must already have been set
        // through SetActiveDocumentControl.
        context.DocumentNames = navegaDocView.GetCurrentSelectedDocumentGUIDs();
        if (context.DocumentNames.Count > 0)
        {
            // The return keeps the "nothing selected" message from also appearing after a job has
            // been queued.
            contamaticaRules.Invoke(new AsyncInvoker.MethodInvoker(context.ExportDocuments), StringResolver.Resolve(-406585597));
            return;
        }
        MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406585540)), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406585487)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    /// <summary>
    /// Hands an export result's universal XML to an exporter type loaded from a file under the
    /// application directory. A null result, such as one that failed the cast in
    /// ProcessAsyncOutcome, does nothing.
    /// </summary>
    private void ExportUsingPlugin(ExportingRes result)
    {
        if (result != null)
        {
            // When GetTypeFromAssembly returns null, nothing is exported and no message is shown.
            System.Type exporterType = Elredor.NavegaDoc.Utils.Utils.GetTypeFromAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.Resolve(-406585504)), StringResolver.Resolve(-406586216));
            if (exporterType != null)
            {
                // The loaded type must implement IExportacion and have a public parameterless
                // constructor. Otherwise CreateInstance or the cast throws.
                IExportacion exporter = (IExportacion)Activator.CreateInstance(exporterType);
                exporter.Export(this, result.universalXML);
            }
        }
    }

    /// <summary>
    /// Only attach this to RibbonSplitButton events: with any other sender the as cast yields null.
    /// </summary>
    private void ToggleSplitButtonDropDown(object sender, EventArgs e)
    {
        RibbonSplitButton specificCatalogButton = sender as RibbonSplitButton;
        specificCatalogButton.DroppedDown = !specificCatalogButton.DroppedDown;
    }

    /// <summary>
    /// A missing session, or a session with the Visualización or Edición role, gets a message and
    /// stops. Any other role goes on to OpenUserAdmin.
    /// </summary>
    private void OnRestrictedActionClick(object sender, EventArgs e)
    {
        if (AppGlobals.Session == null || AppGlobals.Session.Rol == UserRol.Visualización || AppGlobals.Session.Rol == UserRol.Edición)
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586225)), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586167)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
        }
        OpenUserAdmin();
    }

    /// <summary>
    /// Uses the same role check as OnRestrictedActionClick but shows a different message text.
    /// Allowed users get a modal administration dialog that opens on its overview screen.
    /// </summary>
    private void OpenUserAdministration(object sender, EventArgs e)
    {
        if (AppGlobals.Session == null || AppGlobals.Session.Rol == UserRol.Visualización || AppGlobals.Session.Rol == UserRol.Edición)
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586141)), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586167)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
        }
        // The companies and periods returned for the permission check go to FrmUserAdmin together
        // with the overview panel.
        DataTable companies = companyPeriodRules.GetCompaniesPeriodForPermission();
        int docCount = AppGlobals.DocumentRepository.GetDocumentsCount();
        OverviewLanrato Overview = new OverviewLanrato(AppGlobals.Session);
        Overview.Tag = Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406592293));
        // The overview panel is filled with the current document count, the shared sync client and
        // the profile's store URL before the dialog is built around it.
        Overview.Setup(docCount, AppGlobals.LanratoClient, profile.GetLanratoStoreURL());

        FrmUserAdmin frmUserAdmin = new FrmUserAdmin(AppGlobals.Session, Overview, companies);

        frmUserAdmin.AddTab(new Control());
        // The overview screen is selected before ShowDialog, so the dialog opens on it.
        frmUserAdmin.SelectScreen(FrmUserAdmin.Screens.OverView);
        frmUserAdmin.ShowDialog();
    }

    private void OnFirstLanguageClick(object sender, EventArgs e)
    {
        // The culture string here is the one RefreshLanguageButtons compares for ribbonToggle170,
        // so that toggle shows pressed once this runs. SaveCulture persists the choice before the
        // refresh.
        SaveCulture(CultureInfo.GetCultureInfo(StringResolver.Resolve(-406586280)));
        AppState.WaitToExport(this);
        RefreshLanguageButtons();
    }

    private void OnSecondLanguageClick(object sender, EventArgs e)
    {
        // Mirrors OnFirstLanguageClick for the second culture, whose string RefreshLanguageButtons
        // compares for ribbonToggle169.
        SaveCulture(CultureInfo.GetCultureInfo(StringResolver.Resolve(-406586300)));
        AppState.WaitToExport(this);
        RefreshLanguageButtons();
    }

    private void OnRefreshPeriodDataClick(object sender, EventArgs e)
    {
        // SyncFilterDataAsync queues notifications for the value read from the current filter on a
        // background worker.
        SyncFilterDataAsync();
    }

    private void OnSynchronizeClick(object sender, EventArgs e)
    {
        // Asks the shared client to synchronize. No session or role check is made here.
        AppGlobals.LanratoClient.Synchronize();
    }

    private void OnSignInClick(object sender, EventArgs e)
    {
        // Nothing happens when a user is already logged in.
        if (!AppState.IsLoggedIn())
        {
            CallerId selectedProfile = profile.callerId;
            // The WEBIU caller gets LoginForm2 and every other caller gets LoginForm3. Both are
            // given the shared login data.
            if (selectedProfile == CallerId.WEBIU)
            {
                LoginForm2 login = new LoginForm2(AppState.LoginData);
                login.ShowDialog();
            }
            else
            {
                LoginForm3 login = new LoginForm3(AppState.LoginData);
                login.ShowDialog();
            }
            // The login state is checked again after the modal dialog closes; if the login was not
            // completed, the application exits.
            if (!AppState.IsLoggedIn())
            {
                Application.Exit();
            }
        }
    }

    //Callback de informe para gestión multihilo
    private void DispatchAsyncResult(AsyncInvokerEventArgs e)
    {
        if (this.InvokeRequired)
        {
            // On a worker thread, Invoke reposts this same call to the UI thread and blocks until
            // it returns; the else branch then runs there.
            this.Invoke(new MethodInvoker(delegate { DispatchAsyncResult(e); }));
        }
        else
        {
            ProcessAsyncResult(e.Result, e.InvokeId, e.Error);
        }
    }
    /// <summary>
    /// Picks the follow-up for a finished background job by its invoke id. deferred starts true and
    /// stays true on error and for the first three ids, so RestoreBindings runs in those cases;
    /// only an unmatched id with no error skips it.
    /// </summary>
    private void ProcessAsyncResult(object result, string invokeId, Exception error)
    {
        bool deferred = true;
        if (error == null)
        {
            // This id is the one DeleteSelectedDocuments queues. The active view reloads first,
            // then all views load asynchronously.
            if (invokeId == StringResolver.Resolve(-406586256))
            {
                navegaDocView.RefreshData();
                RunAsyncLoad();
                deferred = true;
            }
            else if (invokeId == StringResolver.Resolve(-406585953))
            {
                // For this id the views reload, but the active view is not refreshed first.
                RunAsyncLoad();
            }
            else if (invokeId == StringResolver.Resolve(-406585922))
            {
                // This id is the one EmptyRecycleBin queues. It reloads nothing and only gets the
                // bindings restore below.
                deferred = true;
            }
            else
            {
                deferred = false;
            }
        }
        else
        {
            // On error the message text is shown under a localized caption. deferred keeps its
            // true value, so bindings are still restored.
            MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406585904)), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        if (deferred)
            RestoreBindings(this);
    }
    #endregion

    #region Modelo de Eventos de control de procesos Asíncronos
    private void DispatchAsyncOutcome(AsyncInvokerEventArgs e)
    {
        // Same marshalling as DispatchAsyncResult. Invoke blocks the worker until
        // ProcessAsyncOutcome returns. A window already closed (the start ended) takes no outcome.
        if (!this.IsHandleCreated)
            return;
        if (this.InvokeRequired)
        {
            this.Invoke(new MethodInvoker(delegate { DispatchAsyncOutcome(e); }));
        }
        else
        {
            ProcessAsyncOutcome(e.Result, e.InvokeId, e.Error);
        }
    }
    /// <summary>
    /// Chooses what to do after a background job from its invoke id. Unlike ProcessAsyncResult, it
    /// never restores bindings, and an id it does not list is simply ignored.
    /// </summary>
    private void ProcessAsyncOutcome(object result, string invokeId, Exception error)
    {
        if (error == null)
        {
            // After these two jobs, company and period data are reloaded, and both views rebuild
            // their filter lists and have their filter values cleared with null.
            if (invokeId == StringResolver.Resolve(-406585913) || invokeId == StringResolver.Resolve(-406585861))
            {
                contamaticaRules.GetCompanyPeriodData(true);
                contamaticaView.RefreshFilters();
                contamaticaView.SetFilterValues(null);
                documentsView.RefreshFilters();
                documentsView.SetFilterValues(null);

                // filterData is cleared before RefreshLanguageButtons because UpdateRibbonState,
                // which that method calls, derives button states from it.
                filterData = null;
                //Refrescamos vistas
                RunAsyncLoad();
                RefreshLanguageButtons();
            }
            else if (invokeId == StringResolver.Resolve(-406586001)
                || invokeId == StringResolver.Resolve(-406586752)
                || invokeId == StringResolver.Resolve(-406586711)
                || invokeId == StringResolver.Resolve(-406586634)
                || invokeId == StringResolver.Resolve(-406586876)
                || invokeId == StringResolver.Resolve(-406586833)
                || invokeId == StringResolver.Resolve(-406586806))
            {
                // These seven ids only need the views reloaded.
                RunAsyncLoad();
            }
            else if (invokeId == StringResolver.Resolve(-406585597))
            {
                // This is the export id queued by SendSelectedDocumentsAsync. A result of any
                // other type becomes null through the as cast, and ExportUsingPlugin then ignores
                // it.
                ExportUsingPlugin(result as ExportingRes);
            }
            else if (invokeId == StringResolver.Resolve(-406592316))
            {
                // The import job's result is read as an XML log. A non-XElement result reaches
                // RefreshCounters as null.
                XElement importLog = result as XElement;
                RefreshCounters(importLog);
            }
        }
        else
        {
            MessageBox.Show(error.Message, Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406585904)), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    #endregion

    #region Modelo de Gestión de documentos contamática
    /// <summary>
    /// Ajustamos el estado al documento en contamática
    /// </summary>
    /// <param name="e"></param>
    private void ApplyContamaticaStatus(ContamaticaStatus e)
    {
        // Uses the contamatica view's own selection, not navegaDocView's, both to read the GUIDs
        // and to apply the status.
        contamaticaView.SetSelectedContamaticaState(contamaticaView.GetCurrentSelectedDocumentGUIDs(), e);
    }

    /// <summary>
    /// Excluímos los documentos seleccionados del flujo de trabajo
    /// </summary>
    /// <param name="e"></param>
    private void ExcludeSelectedFromExportFlow(ExportState e)
    {
        contamaticaView.ExcludeSelectedDocumentsFromContamaticaFlow(e);
    }

    /// <summary>
    /// Acts only when the current tab value equals one specific tab; an empty or different value
    /// does nothing. The documents view's selection goes through AddDocumentsToFlowTarget, which
    /// warns when it is empty.
    /// </summary>
    private void AddSelectedDocumentsToFlow()
    {
        string currentSelectedTab = GetFirstBoxValue();
        if (!string.IsNullOrEmpty(currentSelectedTab) && currentSelectedTab == StringResolver.Resolve(-406586753))
        {
            List<String> documentsGUID = documentsView.GetCurrentSelectedDocumentGUIDs();
            //Añadimos los documentos al flujo de trabajo
            AddDocumentsToFlowTarget(documentsGUID, DocumentType.DocumentsManager);
        }
    }
    /// <summary>
    /// Uses the same tab check as AddSelectedDocumentsToFlow, but adds every document matching the
    /// documents view's current filter, as the Generic kind, and then reloads that view. No empty
    /// check is made here.
    /// </summary>
    private void AddFilteredDocumentsToFlow()
    {
        string currentSelectedTab = GetFirstBoxValue();
        if (!string.IsNullOrEmpty(currentSelectedTab) && currentSelectedTab == StringResolver.Resolve(-406586753))
        {
            XElement currentFilter = documentsView.GetCurrentFilter();
            documentsView.AddDocumentsToContamaticaFlow(currentFilter, DocumentKind.Generic.ToString());
            documentsView.RefreshData();
        }
    }
    /// <summary>
    /// Sends only for two tab values. One tab sends the contamatica view's selection; the other
    /// sends the documents view's selection to the server. Any other tab does nothing.
    /// </summary>
    private void SendSelectedDocuments()
    {
        string currentSelectedTab = GetFirstBoxValue();
        if (!string.IsNullOrEmpty(currentSelectedTab) && currentSelectedTab == StringResolver.Resolve(-406586775))
        {
            contamaticaView.SendSelectedDocumentsToContamatica();
        }else if (!string.IsNullOrEmpty(currentSelectedTab) && currentSelectedTab == StringResolver.Resolve(-406586753))
        {
            // The shared batch manager is handed to the documents view before each send.
            documentsView.SetBatchManager(AppGlobals.BatchManager);
            documentsView.SendSelectedDocumentsToContamaticaServer();
        }
    }
    /// <summary>
    /// Reads the selection from the active view (navegaDocView) but applies the status through
    /// documentsView.
    /// </summary>
    private void SetSelectedContamaticaStatus(ContamaticaStatus e)
    {
        List<String> documentsGUID = navegaDocView.GetCurrentSelectedDocumentGUIDs();
        documentsView.SetContamaticaState(documentsGUID, e);
    }

    private void SendAllDocumentsToServer()
    {
        string currentSelectedTab = GetFirstBoxValue();
        // Runs only on the contamatica tab. The argument is the same tab string that
        // AddSelectedDocumentsToFlow checks for.
        if (!string.IsNullOrEmpty(currentSelectedTab) && currentSelectedTab == StringResolver.Resolve(-406586775))
        {
            contamaticaView.SendAllDocumentsToContamaticaServer(StringResolver.Resolve(-406586753));
        }
    }

    /// <summary>
    /// Añadimos los documentos seleccionados al flujo de contamática.
    /// </summary>
    /// <param name="formSolicited">Indicamos la pestaña que ha hecho la solicitud</param>
    private void AddDocumentsToFlowTarget(List<String> documentsGUID, DocumentType formSolicited)
    {
        // An empty list shows a warning. A DocumentType value other than the two handled cases is
        // passed over silently.
        if (documentsGUID.Count > 0)
        {
            switch (formSolicited)
            {
                case DocumentType.Contamatica:
                    contamaticaView.AddDocumentsToContamaticaFlow(documentsGUID);
                    break;
                case DocumentType.DocumentsManager:
                    documentsView.AddDocumentsToContamaticaFlow(documentsGUID);
                    break;
            }
        }
        else
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586471)), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406593014)), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }
    #endregion

    #region Métodos de tratamiento de vistas
    private void ShowDataSource()
    {
        // The documents view shows its data origin first, then the fiscal import runs.
        documentsView.ShowOrigenDatos();
        ImportFiscalData();
    }

    /// <summary>
    /// Each data origin of OrigenesDatos.xml whose plug-in implements IImportacionFiscal reads its
    /// fiscal data through its own dialogs; an empty answer imports nothing. The data read is stored
    /// in the working database while FrmImportandoDatosFiscales shows.
    /// </summary>
    private void ImportFiscalData()
    {
        // XElement.Load throws when the file is missing or malformed. Nothing here catches that,
        // so the exception reaches the caller.
        XElement origins = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "OrigenesDatos.xml");
        foreach (XElement origin in origins.Elements("OrigenDatos"))
        {
            // The base directory already ends with a separator, so plain concatenation forms the
            // path. An assembly that is not found is skipped.
            string path = AppDomain.CurrentDomain.BaseDirectory + (string)origin.Element("Assembly");
            if (!File.Exists(path))
                continue;
            foreach (Type type in System.Reflection.Assembly.LoadFrom(path).GetTypes())
            {
                // Only public, non-abstract classes whose interfaces include IImportacionFiscal
                // qualify; the name match ignores case. Each qualifying type gets its own instance
                // and its own dialog.
                if (!type.IsClass || type.IsAbstract || !type.IsPublic || type.GetInterface("IImportacionFiscal", true) == null)
                    continue;
                MemoryStream imported = new MemoryStream();
                // The plug-in receives the XML written from an empty ImportDataFiscal as its
                // input.
                new ImportDataFiscal().WriteXml(imported);
                Stream result = ((IImportacionFiscal)Activator.CreateInstance(type)).Import(this, imported);
                // A null or zero-length answer imports nothing for this type.
                if (result == null || result.Length == 0)
                    continue;
                ImportDataFiscal data = new ImportDataFiscal();
                // The stream is rewound because ReadXml reads from the current position.
                result.Seek(0, SeekOrigin.Begin);
                data.ReadXml(result);
                // The dialog gets an ImportFiscalBR bound to the current connectionParams and
                // repository. using disposes the dialog once it closes.
                using (FrmImportandoDatosFiscales form = new FrmImportandoDatosFiscales(new ImportFiscalBR(connectionParams, AppGlobals.DocumentRepository), data))
                {
                    form.ShowDialog(this);
                }
            }
        }
    }
    #endregion

    private void SetActiveDocumentControl(INavegaDocControl docControl)
    {
        // A null control is ignored, leaving the previous view active.
        if(docControl != null)
        {
            navegaDocView = docControl;
            // filterData must follow the new view before ShowFilterText and
            // RefreshLanguageButtons, since both read it through the header and the ribbon state.
            filterData = navegaDocView.GetCurrentFilter();
            ShowFilterText(filterData);
            RefreshLanguageButtons();
        }
    }

    /// <summary>
    /// Deletes the active view's selection after confirmation; without an active view nothing
    /// happens. One tab gets a fixed confirmation text. Every other tab gets a text formatted with
    /// the count, so 3 selected documents put 3 in place of {0}.
    /// </summary>
    private void DeleteSelectedDocuments()
    {
        DialogResult dres;
        if (navegaDocView != null)
        {
            DeleteDocumentsContext context = new DeleteDocumentsContext();
            context.Owner = this;
            context.DocumentNames = navegaDocView.GetCurrentSelectedDocumentGUIDs();
            if (context.DocumentNames.Count > 0)
            {
                // dres starts at Cancel, so only an explicit OK queues the deletion.
                dres = DialogResult.Cancel;
                string currentSelectedTab = GetFirstBoxValue();
                if (currentSelectedTab == StringResolver.Resolve(-406586453))
                {
                    dres = MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586405)), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406600887)), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                }
                else
                {
                    dres = MessageBox.Show(string.Format(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586385)), context.DocumentNames.Count), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406600887)), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                }
                if (dres == DialogResult.OK)
                {
                    // The deletion is queued under the id ProcessAsyncResult matches to refresh
                    // the views. The wait message follows the Invoke, so the job is already
                    // running while it shows.
                    recycleBinRules.Invoke(new AsyncInvoker.MethodInvoker(context.DeleteDocuments), StringResolver.Resolve(-406586256));
                    OnWaitToFinish(this, Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586571)));
                }    
            }
            else
            {
                MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586529)), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406585377)), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }

    private void ChangeSelectedDocumentsTypeAndStatus()
    {
        // The documents view's selection is set to the Standard kind, the OnHold status and the
        // Unknown source in one call.
        documentsView.ChangeTypeAndAccountingStatusForSelectedDocuments(DocumentKind.Standard, AccountingStatus.OnHold, AccountingStatusSrc.Unknown);
    }

    private void OpenDocumentEditor()
    {
        // Nothing happens unless IsEditionAllowed returns true.
        if (IsEditionAllowed())
        {
            Control selectedControl = tabs.GetSelectedTabControl();
            INavegaDocControl docControl = selectedControl as INavegaDocControl;
            XElement currentFilter = null;
            // The filter comes from the selected tab's control when it is a document control, and
            // falls back to the contamatica view's filter otherwise.
            if (docControl != null)
            {
                currentFilter = docControl.GetCurrentFilter();
            }
            else
            {
                currentFilter = contamaticaView.GetCurrentFilter();
            }
            DocumentEditDialog editDialog = new DocumentEditDialog(currentFilter, classifierRules, AppGlobals.Session, AppGlobals.BatchManager, recycleBinRules, companyPeriodRules, profile);
            // Synchronization is paused while the modal editor is open and resumed after it
            // closes, before the views reload.
            AppGlobals.LanratoClient.PauseSynchronization(true);
            editDialog.ShowDialog();
            AppGlobals.LanratoClient.PauseSynchronization(false);
            editDialog.Dispose();
            // Needs an active view, because navegaDocView is used here without a null check.
            navegaDocView.RefreshData();
            RunAsyncLoad();
        }
    }

    /// <summary>
    /// The dialog is owned by this form, and the active view, once there is one, refreshes after it
    /// closes because restores may change its rows.
    /// </summary>
    private void OpenRecycleBinDialog()
    {
        RecycleBinForm recycleBinDialog = new RecycleBinForm(recycleBinRules);
        recycleBinDialog.ShowDialog(this);
        recycleBinDialog.Dispose();
        // No view has been set yet at start, so the refresh is skipped then.
        if (navegaDocView != null)
        {
            navegaDocView.RefreshData();
        }
    }

    /// <summary>
    /// Confirms with Yes/No. Yes queues ClearRecycleBin under the id ProcessAsyncResult handles
    /// without reloading views, then shows a wait message.
    /// </summary>
    private void EmptyRecycleBin()
    {
        DialogResult dres;
        dres = MessageBox.Show(Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406586500)), Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406600887)), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
        if (dres == DialogResult.Yes)
        {
            recycleBinRules.Invoke(new AsyncInvoker.MethodInvoker(ClearRecycleBin), StringResolver.Resolve(-406585922));
            OnWaitToFinish(this, Multilenguaje.Multilenguaje.GetString(StringResolver.Resolve(-406587236)));
        }
    }

    private void RefreshLanguageButtons()
    {
        // The ribbon state is recomputed first. Each language toggle is then pressed only when the
        // current culture's name equals its culture string; a culture matching neither leaves both
        // unpressed.
        UpdateRibbonState();
        ribbonToggle170.Pressed = Multilenguaje.Multilenguaje.culture.Name == StringResolver.Resolve(-406586280);
        ribbonToggle169.Pressed = Multilenguaje.Multilenguaje.culture.Name == StringResolver.Resolve(-406586300);
    }

    private void SaveCulture(CultureInfo culture)
    {
        // The global culture is set before the profile is written, and the profile section holds
        // only culture.Name. The profile is saved at once, so the choice survives a restart.
        Multilenguaje.Multilenguaje.culture = culture;
        userProfile.UpdateUserProfileSection(StringResolver.Resolve(-406592067), new XElement(StringResolver.Resolve(-406592067), culture.Name));
        userProfile.SaveUserProfile();
    }

    private void UpdateRibbonState()
    {
        // The admin split button is enabled only for an Administrador session; a null session
        // disables it.
        ribbonSplitButton171.Enabled = AppGlobals.Session != null && AppGlobals.Session.Rol == UserRol.Administrador;
        ribbonGroup12.Visible = profile.callerId != CallerId.SINVINCULACION;
        ribbonButton95.Visible = profile.callerId == CallerId.NORMAL;
        ribbonButton177.Enabled = FiltersHelper.GetFilteredDocumentType(filterData) == DocumentKind.Generic;
        // Without an active view, only the settings above apply and all later items keep their
        // previous state.
        if (navegaDocView != null)
        {
            string viewTypeName = navegaDocView.GetType().Name;
            string currentTab = GetFirstBoxValue();
            bool filteredByCompanyOrPeriod = FiltersHelper.IsFilteredByCompany(filterData) || FiltersHelper.IsFilteredByPeriod(filterData);
            // An empty tab value gives false whatever the filter is. A tab value with a company or
            // period filter gives true.
            bool groupsEnabled = string.IsNullOrEmpty(currentTab) ? false : filteredByCompanyOrPeriod;
            // These twelve items share one flag: a current tab plus a filter on company or period.
            ribbonGroup45.Enabled = groupsEnabled;
            ribbonGroup54.Enabled = groupsEnabled;
            ribbonGroup72.Enabled = groupsEnabled;
            ribbonGroup97.Enabled = groupsEnabled;
            ribbonGroup83.Enabled = groupsEnabled;
            ribbonGroup112.Enabled = groupsEnabled;
            ribbonGroup26.Enabled = groupsEnabled;
            ribbonSplitButton151.Enabled = groupsEnabled;
            ribbonGroup34.Enabled = groupsEnabled;
            ribbonGroup31.Enabled = groupsEnabled;
            ribbonGroup85.Enabled = groupsEnabled;
            ribbonGroup111.Enabled = groupsEnabled;
            ribbonGroup166.Visible = profile.callerId != CallerId.WEBIU;
            ribbonGroup174.Visible = profile.callerId != CallerId.WEBIU;
            // This block runs only when groupsEnabled is true. Its reassignments of ribbonGroup54
            // and ribbonGroup72, and of ribbonGroup85 and ribbonSplitButton151 in the other
            // branch, narrow those items to specific tabs or to manual sources.
            if (!string.IsNullOrEmpty(currentTab) && filteredByCompanyOrPeriod)
            {
                // The view kind is recognized by its runtime class name, so renaming a view class
                // changes which branch runs.
                if (viewTypeName == StringResolver.Resolve(-406587228))
                {
                    ribbonSplitButton49.Enabled = currentTab == StringResolver.Resolve(-406586775);
                    ribbonButton79.Enabled = currentTab == StringResolver.Resolve(-406586775);
                    ribbonButton47.Enabled = currentTab != StringResolver.Resolve(-406587137);
                    ribbonButton105.Enabled = currentTab != StringResolver.Resolve(-406587137);
                    ribbonButton69.Enabled = currentTab == StringResolver.Resolve(-406587159);
                    ribbonButton68.Enabled = currentTab == StringResolver.Resolve(-406587159);
                    ribbonButton71.Enabled = currentTab == StringResolver.Resolve(-406587159);
                    ribbonButton70.Enabled = currentTab == StringResolver.Resolve(-406587159);
                    ribbonSplitButton57.Enabled = currentTab == StringResolver.Resolve(-406587159);
                    ribbonButton40.Visible = false;
                    ribbonGroup52.Enabled = currentTab == StringResolver.Resolve(-406587137);
                    ribbonGroup54.Enabled = currentTab == StringResolver.Resolve(-406587159);
                    ribbonGroup63.Enabled = currentTab == StringResolver.Resolve(-406587368);
                    ribbonGroup66.Enabled = currentTab == StringResolver.Resolve(-406587159);
                    ribbonGroup72.Enabled = currentTab == StringResolver.Resolve(-406586453);
                    // ribbonButton78 requires a non-manual import source and ribbonButton84
                    // requires a manual one, so on a given filter at most one of them is enabled.
                    ribbonButton78.Enabled = currentTab == StringResolver.Resolve(-406586453) && !HasManualImportSource();
                    ribbonSplitButton102.Enabled = currentTab != StringResolver.Resolve(-406587137);
                    ribbonButton103.Enabled = currentTab != StringResolver.Resolve(-406586453);
                    ribbonButton84.Enabled = HasManualImportSource();
                }
                else if (viewTypeName == StringResolver.Resolve(-406587171))
                {
                    ribbonSplitButton151.Enabled = currentTab == StringResolver.Resolve(-406586753);
                    ribbonGroup85.Enabled = HasManualImportSource();
                    // Each package-specific button shows only when the filter selects exactly one
                    // period whose software matches it. ribbonButton155 covers any software
                    // outside the six listed values. For example, two period ids hide all four
                    // buttons.
                    bool filteredByPeriod = FiltersHelper.IsFilteredByPeriod(filterData);
                    List<string> periodIds = FiltersHelper.GetPeriodIds(filterData);
                    bool singlePeriod = periodIds.Count == 1;
                    SoftwareGestion software = FiltersHelper.GetSoftwareSourceFromfilter(filterData);
                    ribbonButton144.Visible = filteredByPeriod && singlePeriod && software == SoftwareGestion.ContaPlus;
                    ribbonButton143.Visible = filteredByPeriod && singlePeriod && software == SoftwareGestion.A3;
                    ribbonButton145.Visible = filteredByPeriod && singlePeriod && software == SoftwareGestion.Navision;
                    ribbonButton155.Visible = filteredByPeriod && singlePeriod
                        && software != SoftwareGestion.ContaPlus
                        && software != SoftwareGestion.A3
                        && software != SoftwareGestion.Navision
                        && software != SoftwareGestion.Sage
                        && software != SoftwareGestion.Dynamics
                        && software != SoftwareGestion.Excel;
                }
            }
        }
    }

    /// <summary>
    /// Requires a non-null navegaDocView. A null filter gives false, and only the Manual import
    /// source type gives true.
    /// </summary>
    private bool HasManualImportSource()
    {
        bool manualSource = false;
        XElement currentFilter = navegaDocView.GetCurrentFilter();
        if (currentFilter == null)
        {
            return false;
        }
        TipoOrigenImportacion importSource = FiltersHelper.GetImportSourceTypeFromFilter(currentFilter);
        if (importSource == TipoOrigenImportacion.Manual)
        {
            manualSource = true;
        }
        return manualSource;
    }

    /// <summary>
    /// Controls that are not document controls are ignored. For a document control, its filter is
    /// stored in the profile section named after the control's Name, the control becomes the active
    /// view, and its company and period go to the sync client as priority.
    /// </summary>
    private void SaveControlFilter(Control control)
    {
        INavegaDocControl docControl = control as INavegaDocControl;
        XElement currentFilter = null;
        if (docControl != null)
        {
            currentFilter = docControl.GetCurrentFilter();
            string sectionName = control.Name;
            userProfile.UpdateUserProfileSection(sectionName, docControl.GetCurrentFilter());
            SetActiveDocumentControl(docControl);
            SetPrioritySyncFromFilter(currentFilter);
        }
    }

    /// <summary>
    /// The company and period start as empty strings and keep that value unless the helper sets
    /// them. The other three outputs all share the discarded variable.
    /// </summary>
    private void SetPrioritySyncFromFilter(XElement filter)
    {
        Dictionary<string, string> prioritySync = new Dictionary<string, string>();
        string selectedCompany = string.Empty;
        string selectedPeriod = string.Empty;
        string unused = string.Empty;
        FiltersHelper.GetCompanyPeriodDataFromFilter(filter, ref unused, ref unused, ref selectedCompany, ref unused, ref selectedPeriod);
        prioritySync.Add(StringResolver.Resolve(-406587381), selectedCompany);
        prioritySync.Add(StringResolver.Resolve(-406587335), selectedPeriod);
        // With no sync client, the priority is built but not sent.
        if (AppGlobals.LanratoClient != null) AppGlobals.LanratoClient.SetPrioritySync(prioritySync);
    }

    /// <summary>
    /// Mostrar cabecera en el formulario
    /// </summary>
    private void ShowFilterText(XElement filter)
    {
        // The header text is rebuilt from the filter each time the active view changes.
        ribbonLabel82.Text = AppState.HeaderGenerator(filter);
    }

    private void OnEditDocumentsClick()
    {
        documentsView.EditSelectedDocuments();
    }

    private void SaveUserProfileIfAny()
    {
        // Guards against a profile that has not been loaded yet.
        if (userProfile != null)
        {
            userProfile.SaveUserProfile();
        }
    }

    /// <summary>
    /// Keeps a per-user settings XML inside a folder under roaming application data. The folder and
    /// the file are created when missing, with an XML declaration and one empty root element. When
    /// the file exists, the session user is read from it and the session password is cleared. Any
    /// exception is swallowed, leaving the session as it was.
    /// </summary>
    private void LoadUserConfig()
    {
        string userPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        userPath = Path.Combine(userPath, StringResolver.Resolve(-406590943));
        try
        {                
            if (Directory.Exists(userPath) == false)
            {                    
                Directory.CreateDirectory(userPath);
                XmlDocument doc = new XmlDocument();
                XmlNode nodoRaiz = doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
                doc.AppendChild(nodoRaiz);
                XmlElement element1 = doc.CreateElement(StringResolver.Resolve(-406587346));                    
                doc.AppendChild(element1);
                // The file path is built by appending the constant to the folder with no
                // separator, just as the else branch and SaveUserName do, so all three address the
                // same file.
                doc.Save(userPath + StringResolver.Resolve(-406587299));
            }
            else
            {
                userPath = userPath + StringResolver.Resolve(-406587299);
                if (File.Exists(userPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(userPath);
                    XmlNode node = doc.SelectSingleNode(StringResolver.Resolve(-406587276));
                    // SelectSingleNode returns null when the node is absent, for example in a
                    // freshly created file. InnerText then throws, and the catch below leaves the
                    // session unchanged.
                    AppGlobals.Session.User = node.InnerText;
                    AppGlobals.Session.password = string.Empty;
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    XmlNode nodoRaiz = doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
                    doc.AppendChild(nodoRaiz);
                    XmlElement element1 = doc.CreateElement(StringResolver.Resolve(-406587346));                        
                    doc.AppendChild(element1);
                    doc.Save(userPath);
                }
            }
        }catch 
        {
        }
    }

    /// <summary>
    /// Writes AppGlobals.Session.User into the user node of the settings file. A missing file saves
    /// nothing, and a missing node throws inside the try and is swallowed.
    /// </summary>
    private void SaveUserName(string data)
    {
        string userPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        userPath = Path.Combine(userPath, StringResolver.Resolve(-406590943));

        userPath = userPath + StringResolver.Resolve(-406587299);
        try
        {
            if (File.Exists(userPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(userPath);
                XmlNode node = doc.SelectSingleNode(StringResolver.Resolve(-406587276));
                node.InnerText = AppGlobals.Session.User;
                doc.Save(userPath);
            }
        }
        catch
        {
        }
    }
    private void ProcessImportErrors()
    {
        contamaticaView.ProcessImportingErrors();
    }

    private void SearchDocuments(string documentsGUID)
    {
        documentsView.SearchDocuments(documentsGUID);
    }

    /// <summary>
    /// Points the working database at one account and returns true when every step succeeds, false
    /// on any exception. Template files are copied into account files only when the account file is
    /// absent and the template exists, so an existing account file is never overwritten.
    /// </summary>
    private bool SwitchUserDatabase(string accountId)
    {
        bool bReturn = true;
        connectionParams = AppGlobals.GetConnectionParameters();
        string basePath = AppDomain.CurrentDomain.BaseDirectory + StringResolver.Resolve(-406595963);
        try
        {
            string accountFile = basePath + StringResolver.Resolve(-406586985) + accountId + StringResolver.Resolve(-406585471);
            string templateFile = basePath + StringResolver.Resolve(-406587007);
            if (!File.Exists(accountFile) && File.Exists(templateFile))
            {
                File.Copy(templateFile, accountFile);
            }
            // Each occurrence of the suffix string in the configured database name is replaced by
            // a prefix, the account id and that suffix again. The account's file name therefore
            // keeps the suffix.
            string accountDatabase = basePath + connectionParams.baseDatos.Replace(StringResolver.Resolve(-406585471), StringResolver.Resolve(-406586950) + accountId + StringResolver.Resolve(-406585471));
            string templateDatabase = basePath + StringResolver.Resolve(-406591630);
            if (!File.Exists(accountDatabase) && File.Exists(templateDatabase))
            {
                File.Copy(templateDatabase, accountDatabase);
            }
            // From here on connectionParams names the account database, and every
            // SetWorkingDataBase call below uses it.
            connectionParams.baseDatos = StringResolver.Resolve(-406585456) + accountId + StringResolver.Resolve(-406585471);
            // On MariaDB the account database lives in the server: when the server lacks it, it is
            // made from the configured one (its tables and their rows, and its views), as the template is copied above.
            using (Elredor.Neutral_BBDD.Neutral_BBDD db = new Elredor.Neutral_BBDD.Neutral_BBDD())
            {
                DataTable tables = new DataTable();
                // The query runs against the configured database, while the ? parameter names the
                // account schema. The NOT EXISTS clause returns no rows when the account schema is
                // already present, so nothing is created. Ordering by TABLE_TYPE puts 'BASE TABLE'
                // before 'VIEW', so all tables are created before any view.
                if (db.connectDataBase(AppGlobals.GetConnectionParameters()) && db.consulta("SELECT t.TABLE_NAME, v.VIEW_DEFINITION, v.TABLE_SCHEMA FROM information_schema.TABLES t LEFT JOIN information_schema.VIEWS v ON v.TABLE_SCHEMA = t.TABLE_SCHEMA AND v.TABLE_NAME = t.TABLE_NAME WHERE t.TABLE_SCHEMA = DATABASE() AND NOT EXISTS (SELECT 1 FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = ?) ORDER BY t.TABLE_TYPE", tables, new List<object> { connectionParams.baseDatos }) && tables.Rows.Count > 0)
                {
                    // Names are wrapped in backticks with inner backticks doubled, so a name
                    // containing a backtick stays one identifier.
                    string accountSchema = "`" + connectionParams.baseDatos.Replace("`", "``") + "`";
                    db.ejecutaCommando("CREATE DATABASE " + accountSchema);
                    foreach (DataRow table in tables.Rows)
                    {
                        string name = "`" + table[0].ToString().Replace("`", "``") + "`";
                        // A view (after the tables) reads the account's own tables.
                        if (table[1] != DBNull.Value)
                        {
                            // The configured schema's backtick-quoted name in the view definition
                            // is replaced with the account schema.
                            db.ejecutaCommando("CREATE VIEW " + accountSchema + "." + name + " AS " + table[1].ToString().Replace("`" + table[2] + "`", accountSchema));
                            continue;
                        }
                        // The unqualified name resolves in the connected configured database. LIKE
                        // copies the structure and INSERT ... SELECT copies the rows.
                        db.ejecutaCommando("CREATE TABLE " + accountSchema + "." + name + " LIKE " + name);
                        db.ejecutaCommando("INSERT INTO " + accountSchema + "." + name + " SELECT * FROM " + name);
                    }
                }
                db.disconnectDataBase();
            }
            // The rules objects and the importer switch only after the database exists; the
            // importer also gets the account id.
            contamaticaRules.SetWorkingDataBase(connectionParams);
            classifierRules.SetWorkingDataBase(connectionParams);
            accountingRules.SetWorkingDataBase(connectionParams);
            companyPeriodRules.SetWorkingDataBase(connectionParams);
            recycleBinRules.SetWorkingDataBase(connectionParams);
            documentsRules.SetWorkingDataBase(connectionParams);
            thirdPartyRules.SetWorkingDataBase(connectionParams);
            statisticsRules.SetWorkingDataBase(connectionParams);
            accountingImporter.SetWorkingDataBase(connectionParams);
            accountingImporter.SetIdCuentaCliente(accountId);
            bReturn = true;
        }
        catch
        {
            // connectionParams may already hold the account database name when false is returned.
            bReturn = false;
        }
        return bReturn;
    }

    private void MailSelectedDocuments()
    {
        documentsView.MailDocuments();
    }

    private void CombineSelectedDocuments()
    {
        documentsView.CombineDocuments();
    }

    private void PrintSelectedDocuments()
    {
        documentsView.PrintDocuments();
    }

    private void SyncFilterDataAsync()
    {
        // Only context.Recipients is used afterwards. It receives the helper's third output, the
        // slot SetPrioritySyncFromFilter reads as the company; the other outputs are discarded.
        string exerciseFrom, exerciseTo, period, documentId;
        EmailNotificationContext context = new EmailNotificationContext();
        context.Owner = this;
        exerciseFrom = string.Empty;
        exerciseTo = string.Empty;
        context.Recipients = string.Empty;
        period = string.Empty;
        documentId = string.Empty;
        FiltersHelper.GetCompanyPeriodDataFromFilter(filterData, ref exerciseFrom, ref exerciseTo, ref context.Recipients, ref period, ref documentId);
        // The notifications are sent on lanratoService's worker under this id, which the Process
        // methods shown here do not list.
        lanratoService.Invoke(new Elredor.JalveZo.AsyncInvoker.MethodInvoker(context.SendNotifications), StringResolver.Resolve(-406592890));
    }

    private void OpenDocumentsManagerFlow()
    {
        // The third-party list is filtered with the documents view's current filter and shown
        // modally.
        TerceroListForm thirdPartyForm = new TerceroListForm(documentsView.GetCurrentFilter(), thirdPartyRules, profile);
        thirdPartyForm.ShowDialog();
    }

    private void OpenContamaticaFlow()
    {
        // Same as OpenDocumentsManagerFlow, but with the contamatica view's current filter.
        TerceroListForm thirdPartyForm = new TerceroListForm(contamaticaView.GetCurrentFilter(), thirdPartyRules, profile);
        thirdPartyForm.ShowDialog();
    }
}
