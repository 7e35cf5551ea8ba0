/*
 * Provides small holder classes for MainForm2, each pairing the owning form with the arguments of
 * one call, so the work can later run as a parameterless method such as ReportError or
 * ExportDocuments. Each such method forwards its stored values to one member of Owner and, where
 * that member has a result, returns it. The field-only classes just keep an operation, a result or
 * event arguments together with the form. The private methods at the top likewise forward to the
 * form's rules objects or its own members.
 */
using System.Collections.Generic;
using C1.Win.C1Ribbon;
using Elredor.NavegaDoc.Utils;

public sealed partial class MainForm2 : C1RibbonForm
{
    /// <summary>
    /// The counters come back typed as object; the short wrappers below likewise pass on a single
    /// call's result unchanged.
    /// </summary>
    private object GetDocumentCounters()
    {
        return companyPeriodRules.GetDocuemntsCounters();
    }

    private object ClearRecycleBin()
    {
        return recycleBinRules.EmptyRecycleBin();
    }

    private void RefreshView()
    {
        LoadUserSession();
    }

    private bool ReloadPages()
    {
        return VerifyLicenseOrClose();
    }

    /// <summary>
    /// Holds only fields: whoever creates it sets the owner, the operation and its result together.
    /// </summary>
    private sealed class OperationState
    {
        public MainForm2 Owner;
        public object Result;
        public Elredor.Interfaces.ILanratoClient.LanratoOperation Operation;
    }

    private sealed class OperationCompleteState
    {
        public MainForm2 Owner;
        public Elredor.Interfaces.ILanratoClient.LanratoOperation Operation;
    }

    private sealed class OperationErrorState
    {
        public MainForm2 Owner;
        public Elredor.Interfaces.ILanratoClient.LanratoOperation Operation;
        public bool IsFaulted;
    }

    private sealed class OperationResultState
    {
        public MainForm2 Owner;
        public object Result;
        public Elredor.Interfaces.ILanratoClient.LanratoOperation Operation;
    }

    private sealed class StatusEventState
    {
        public MainForm2 Owner;
        public object Sender;
        public System.EventArgs Args;
    }

    private sealed class StatusEventContext
    {
        public MainForm2 Owner;
        public object Sender;
        public System.EventArgs Args;
    }

    private sealed class LicenseErrorContext
    {
        public MainForm2 Owner;
        public object Sender;
        public Elredor.Interfaces.ILanratoClient.LicenseError Error;

        /// <summary>
        /// Owner must be set before this runs, or the call throws a NullReferenceException; the
        /// same holds for every context below.
        /// </summary>
        public void ReportLicenseError()
        {
            Owner.HandleLicenseError(Sender, Error);
        }
    }

    private sealed class UpdateRefreshContext
    {
        public MainForm2 Owner;
        public object Sender;

        public void InvokeRefresh()
        {
            Owner.RefreshAfterUpdate(Sender);
        }
    }

    private sealed class ErrorMessageContext
    {
        public MainForm2 Owner;
        public object Sender;
        public string Message;

        public void ReportError()
        {
            Owner.ShowErrorMessage(Sender, Message);
        }
    }

    private sealed class AsyncResultContext
    {
        public MainForm2 Owner;
        public AsyncInvokerEventArgs Args;

        /// <summary>
        /// Unpacks the event arguments into result, invoke id and error, which is the order
        /// ProcessAsyncResult takes them.
        /// </summary>
        public void ApplyAsyncResult()
        {
            Owner.ProcessAsyncResult(Args.Result, Args.InvokeId, Args.Error);
        }
    }

    private sealed class ExportDocumentsContext
    {
        public List<string> DocumentNames;
        public MainForm2 Owner;

        public object ExportDocuments()
        {
            // The stored list itself is passed, not a copy, so any change made to DocumentNames
            // before this call is seen by the export.
            return Owner.contamaticaRules.ExportarDocumentos(DocumentNames);
        }
    }

    private sealed class AsyncOutcomeState
    {
        public MainForm2 Owner;
        public AsyncInvokerEventArgs Args;

        public void ApplyRefreshResult()
        {
            Owner.ProcessAsyncOutcome(Args.Result, Args.InvokeId, Args.Error);
        }
    }

    private sealed class DeleteDocumentsContext
    {
        public List<string> DocumentNames;
        public MainForm2 Owner;

        public object DeleteDocuments()
        {
            return Owner.recycleBinRules.DeleteDocuments(DocumentNames);
        }
    }

    private sealed class EmailNotificationContext
    {
        public string Recipients;
        public MainForm2 Owner;

        public object SendNotifications()
        {
            // Recipients is a single string, handed to the service unchanged.
            return Owner.lanratoService.SendEmailNotifications(Recipients);
        }
    }

    /// <summary>
    /// The fields are passed positionally, with Product between Version and SerialNumber. Reordering them
    /// here changes which value each parameter receives.
    /// </summary>
    private sealed class LoginStatisticsContext
    {
        public string VersionType;
        public string UserId;
        public string Version;
        public int Product;
        public string SerialNumber;
        public string Fingerprint;
        public string ActivationKey;
        public string FinalCompany;
        public MainForm2 Owner;

        public object GenerateLoginStatistics()
        {
            return Owner.statisticsRules.GenerateLoginStadistics(VersionType, UserId, Version, Product, SerialNumber, Fingerprint, ActivationKey, FinalCompany);
        }
    }

    private sealed class SettingsChangedContext
    {
        public MainForm2 Owner;
        public object Sender;
        public System.EventArgs Args;

        public void ApplySettingsChanged()
        {
            Owner.NotifySettingsChanged(Sender, Args);
        }
    }

    private sealed class UpdateCheckContext
    {
        public MainForm2 Owner;
        public Elredor.UpdateManager.CheckUpdateData UpdateData;

        public void ApplyUpdateCheck()
        {
            Owner.HandleUpdateStatus(UpdateData);
        }
    }

    /// <summary>
    /// The values are fixed at 0 to 3, so integers cast to this type map to these names;
    /// renumbering would change that mapping.
    /// </summary>
    private enum DocumentType
    {
        Inicio = 0,
        Contamatica = 1,
        Clasificador = 2,
        DocumentsManager = 3
    }
}
