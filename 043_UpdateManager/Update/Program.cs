/*
 * Updates the program given by path in args[1] for the product in args[0], then starts that
 * program again whatever the outcome. It starts a check and blocks until the Updater reports an
 * error or a relevant status. When a new version is found and the product is not up to date, it
 * downloads patches or the full version and waits for a second report. It installs only if the
 * last report is neither an error nor still NewVersionFound.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Elredor.UpdateManager
{
    /// <summary>
    /// Update.exe &lt;producto&gt; &lt;programa&gt;, started by Updater.CheckForNewVersionsInNewProcess: downloads
    /// the new version (or the patches) of the product, installs it and starts the program again.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Updater updater = new Updater(args[1], args[0], FileVersionInfo.GetVersionInfo(args[1]));
            CheckUpdateData last = null;
            AutoResetEvent changed = new AutoResetEvent(false);
            // Only errors and the three listed statuses wake the main thread. AutoResetEvent
            // resets after each WaitOne, so each wait needs a new report.
            updater.UpdateDataChanged += (s, e) =>
            {
                if (e.Error || e.CurrentCheckStatus == CheckStatus.NewVersionFound || e.CurrentCheckStatus == CheckStatus.NewVersionDownloaded || e.CurrentCheckStatus == CheckStatus.ReadyForInstall)
                {
                    last = e;
                    changed.Set();
                }
            };
            updater.CheckForNewVersions();
            changed.WaitOne();
            if (!last.Error && last.CurrentCheckStatus == CheckStatus.NewVersionFound && last.CurrentProductStatus != ProductStatus.UpToDate)
            {
                if (last.CurrentProductStatus == ProductStatus.PatchPending)
                    updater.DownloadPatches();
                else
                    updater.DownloadNewVersion();
                changed.WaitOne();
            }
            if (!last.Error && last.CurrentCheckStatus != CheckStatus.NewVersionFound)
                updater.InstallNewVersion();
            ProcessHelper.ExecProcess(args[1], string.Empty, false, true);
        }
    }
}
