using System;
using System.Windows.Forms;
using C1.Win.C1Ribbon;
using Elredor.Interfaces.IBatchManager;
using Elredor.Interfaces.ILanratoClient;
using Elredor.NavegaDoc.Utils;
using Elredor.UpdateManager;
using static Elredor.Neutral_BBDD.Estructuras;
using UserRol = Elredor.JalveZo.ElredorUser.Rol;

/// <summary>
/// The main window's start (sign-in, session, licence of the companies, updates), its helpers and
/// the handlers of its views, tray icon, batches, Lanrato client and updater.
/// </summary>
public sealed partial class MainForm2 : C1RibbonForm
{
    /// <summary>
    /// Once shown, the window asks the user to sign in (the application ends without a sign-in),
    /// then loads the user's session, checks that the user may work on some company and period
    /// and looks for updates.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        LoadUserConfig();
        OnSignInClick(this, e);
        if (AppState.IsLoggedIn())
        {
            RefreshView();
            // A window closed for want of a company and period ends the start there.
            if (ReloadPages())
            {
                CheckForUpdates();
            }
        }
    }

    /// <summary>
    /// The tray icon goes with the window; left to its finalizer it outlives the window system.
    /// </summary>
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        if (trayIcon != null)
        {
            trayIcon.Dispose();
        }
        base.OnFormClosed(e);
    }

    #region Helpers

    private void ChangeDatabaseNeutral(ParametrosConexion source, ref ParametrosConexion target)
    {
        target = source;
    }

    private void LoadStatusBarData()
    {
        ribbonLabel5.Text = profile.GetProductName() + " " + Application.ProductVersion;
        ribbonLabel18.Text = AppGlobals.Session != null && AppGlobals.Session.isLogged ? AppGlobals.Session.User : string.Empty;
    }

    private bool ExistsCompanyPeriodForPermission()
    {
        System.Data.DataTable companyPeriods = companyPeriodRules.GetCompaniesPeriodForPermission();
        return companyPeriods != null && companyPeriods.Rows.Count > 0;
    }

    /// <summary>
    /// The classifier edits documents: a user who may only view them does not open it.
    /// </summary>
    private bool IsEditionAllowed()
    {
        return AppGlobals.Session != null && AppGlobals.Session.Rol != UserRol.Visualización;
    }

    private void OnWaitToFinish(Form owner, string text)
    {
        progressBar.Text = text;
        progressBar.Show(owner);
    }

    private void RestoreBindings(Form owner)
    {
        progressBar.Hide();
        owner.Activate();
    }

    /// <summary>
    /// The title names the product and the signed-in user; the status bar shows them too.
    /// </summary>
    private void ApplyUserSettings(Form form)
    {
        form.Text = profile.GetProductName() + Constantes.SEPARATOR_TITLE_PRODUCT + AppGlobals.Session.User;
        LoadStatusBarData();
    }

    private void FilterResetButtons()
    {
        UpdateRibbonState();
    }

    private void LoadRibbonTextBoxByDashBoardSection()
    {
        ribbonTextBox35.Text = string.Empty;
    }

    private ContextMenu CreateMenuSystray()
    {
        ContextMenu menu = new ContextMenu();
        menu.MenuItems.Add(Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_INICIO), (s, e) => RestoreFromTray());
        menu.MenuItems.Add(Multilenguaje.Multilenguaje.GetString("Synchronize"), OnSynchronizeClick);
        menu.MenuItems.Add(Multilenguaje.Multilenguaje.GetString("Exit"), (s, e) => Close());
        return menu;
    }

    private void RestoreFromTray()
    {
        Show();
        if (WindowState == FormWindowState.Minimized)
        {
            WindowState = FormWindowState.Normal;
        }
        Activate();
    }

    /// <summary>
    /// The JalveZo services (Lanrato notifications) report with their own event arguments.
    /// </summary>
    private void DispatchAsyncResult(Elredor.JalveZo.AsyncInvokerEventArgs e)
    {
        DispatchAsyncResult(new AsyncInvokerEventArgs(e.Result, e.InvokeId, null, e.Error));
    }

    #endregion

    #region Handlers

    private void TrayIcon_MouseClick(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            RestoreFromTray();
        }
    }

    private void TrayIcon_BalloonTipClicked(object sender, EventArgs e)
    {
        RestoreFromTray();
    }

    private void Updater_UpdateDataChanged(object sender, CheckUpdateData e)
    {
        UpdateCheckContext context = new UpdateCheckContext { Owner = this, UpdateData = e };
        BeginInvoke(new MethodInvoker(context.ApplyUpdateCheck));
    }

    private void m_oBatchManager_FinProcesoLote(object sender, ArgumentosGestorLoteCambioLote e)
    {
        UpdateRefreshContext context = new UpdateRefreshContext { Owner = this, Sender = sender };
        BeginInvoke(new MethodInvoker(context.InvokeRefresh));
    }

    private void m_oContamaticaControl_ChangeFilter(object sender, EventArgs e)
    {
        SaveControlFilter(contamaticaView);
    }

    private void m_oDocumentsManagerControl_ChangeFilter(object sender, EventArgs e)
    {
        SaveControlFilter(documentsView);
    }

    private void Control_onBeginProcess(object sender, string progressBarText)
    {
        OnWaitToFinish(this, progressBarText);
    }

    private void Control_onEndProcess(object sender)
    {
        // A view's job may end on a worker thread: the wait window is hidden on the window's own.
        if (InvokeRequired)
        {
            BeginInvoke(new MethodInvoker(() => RestoreBindings(this)));
            return;
        }
        RestoreBindings(this);
    }

    private void s_lanrato_DocumentChanged(object sender, LanratoOperation e)
    {
        UpdateRefreshContext context = new UpdateRefreshContext { Owner = this, Sender = sender };
        BeginInvoke(new MethodInvoker(context.InvokeRefresh));
    }

    private void s_lanrato_DocumentSynchronizeBegin(object sender, LanratoOperation e)
    {
        BeginInvoke(new MethodInvoker(() => ribbonLabel17.Text = e.Id));
    }

    private void s_lanrato_DocumentSynchronizeError(object sender, LanratoOperation e)
    {
        ErrorMessageContext context = new ErrorMessageContext { Owner = this, Sender = sender, Message = e.Id };
        BeginInvoke(new MethodInvoker(context.ReportError));
    }

    /// <summary>
    /// A conflict opens the conflict window of the page in use: invoices (Contamatica) compare
    /// both copies in the invoice editor, other documents in the metadata editor.
    /// </summary>
    private void s_lanrato_DocumentSynchronizeConflict(object sender, LanratoOperation e)
    {
        BeginInvoke(new MethodInvoker(() =>
        {
            Form conflictForm = navegaDocView is Elredor.IUNavegadoc.ContamaticaControl
                ? (Form)new Elredor.IULanrato.FrmInvoiceConflict(AppGlobals.LanratoClient, e, contamaticaRules, userProfile)
                : new Elredor.IULanrato.FrmConflict(AppGlobals.LanratoClient, e, documentsRules, documentsRules, userProfile);
            conflictForm.ShowDialog(this);
        }));
    }

    private void s_lanrato_SynchronizeBegin(object sender, EventArgs e)
    {
        BeginInvoke(new MethodInvoker(() =>
        {
            syncTimer.Stop();
            ribbonLabel17.Visible = true;
            ribbonProgressBar16.Visible = true;
        }));
    }

    /// <summary>
    /// The next synchronization comes from the timer, ten minutes after this one.
    /// </summary>
    private void s_lanrato_SynchronizeEnd(object sender, EventArgs e)
    {
        BeginInvoke(new MethodInvoker(() =>
        {
            ribbonLabel17.Visible = false;
            ribbonProgressBar16.Visible = false;
            syncTimer.Start();
            RunAsyncLoad();
        }));
    }

    private void s_lanrato_LicenseError(object sender, LicenseError e)
    {
        LicenseErrorContext context = new LicenseErrorContext { Owner = this, Sender = sender, Error = e };
        BeginInvoke(new MethodInvoker(context.ReportLicenseError));
    }

    /// <summary>
    /// The account holds more documents or users than its licence allows; synchronization has
    /// stopped.
    /// </summary>
    private void HandleLicenseError(object sender, LicenseError error)
    {
        string message = string.Format(Multilenguaje.Multilenguaje.GetString("MSG_LICENSE_LIMIT_EXCEEDED") + " ({0} / {1})", error.maximum_licensed_documents, error.maximum_licensed_users);
        MessageBox.Show(this, message, Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_MENSAJES_ELREDORDOCS), MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void RefreshAfterUpdate(object sender)
    {
        if (navegaDocView != null)
        {
            navegaDocView.RefreshData();
        }
        RunAsyncLoad();
    }

    private void ShowErrorMessage(object sender, string message)
    {
        if (trayIcon != null)
        {
            trayIcon.ShowBalloonTip(5000, Multilenguaje.Multilenguaje.GetString(Constantes.s_TITULO_MENSAJES_ELREDORDOCS), message, ToolTipIcon.Warning);
        }
    }

    private void NotifySettingsChanged(object sender, EventArgs e)
    {
        SaveUserProfileIfAny();
        RefreshLanguageButtons();
    }

    private void ribbonSplitButton76_Click(object sender, EventArgs e)
    {
        ToggleSplitButtonDropDown(sender, e);
    }

    private void ribbonTextBox35_ChangeCommitted(object sender, EventArgs e)
    {
        SearchDocuments(ribbonTextBox35.Text);
    }

    private void ribbonButton131_Click(object sender, EventArgs e)
    {
        OpenDocumentEditor();
    }

    private void ribbonButton95_Click(object sender, EventArgs e)
    {
        OpenUserAdministration(sender, e);
    }

    private void ribbonButton93_Click(object sender, EventArgs e)
    {
        OpenDocumentsManagerFlow();
    }

    private void ribbonButton94_Click(object sender, EventArgs e)
    {
        OpenContamaticaFlow();
    }

    /// <summary>
    /// Each ribbon tab's Tag names its page in tabs; a page holding a documents view becomes the
    /// active document control.
    /// </summary>
    private void ribbon_SelectedTabChanged(object sender, EventArgs e)
    {
        tabs.SelectedTab = tabs.TabPages[(string)ribbon.SelectedTab.Tag];
        SetActiveDocumentControl(tabs.GetSelectedTabControl() as Elredor.IUNavegadoc.INavegaDocControl);
    }

    /// <summary>
    /// Ends the session; once the service has answered, the sign-in comes back as at the start.
    /// </summary>
    private void OnSignOutClick(object sender, EventArgs e)
    {
        AppGlobals.Session.StatusUpdater += Session_SignedOut;
        AppGlobals.Session.Logout();
    }

    private void Session_SignedOut(Elredor.JalveZo.Session sender, Elredor.JalveZo.Session.EventType type, string extraInfo)
    {
        sender.StatusUpdater -= Session_SignedOut;
        BeginInvoke(new MethodInvoker(() =>
        {
            // The window is left as before a first sign-in: the next one loads its own session and
            // ties the views to the window again.
            sessionReady = false;
            contamaticaView.ChangeFilter -= m_oContamaticaControl_ChangeFilter;
            documentsView.ChangeFilter -= m_oDocumentsManagerControl_ChangeFilter;
            contamaticaView.onBeginProcess -= Control_onBeginProcess;
            contamaticaView.onEndProcess -= Control_onEndProcess;
            documentsView.onBeginProcess -= Control_onBeginProcess;
            documentsView.onEndProcess -= Control_onEndProcess;
            OnSignInClick(this, EventArgs.Empty);
            if (AppState.IsLoggedIn())
            {
                RefreshView();
                // The views list the new account's companies and periods and select among them.
                contamaticaView.RefreshFilters();
                documentsView.RefreshFilters();
            }
        }));
    }

    #endregion
}
