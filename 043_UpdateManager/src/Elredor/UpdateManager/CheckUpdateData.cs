using System;

namespace Elredor.UpdateManager
{
    /// <summary>
    /// Estado de la comprobación que el Updater notifica con UpdateDataChanged.
    /// </summary>
    public class CheckUpdateData : EventArgs
    {
        public CheckStatus CurrentCheckStatus { get; set; }
        public ProductStatus CurrentProductStatus { get; set; }
        public int Progress { get; set; }
        public bool Error { get; set; }
        public string Version { get; set; }
        public string VersionInstalada { get; set; }
    }
}
