namespace Elredor.ContamaticaUtils.Properties
{
    /// <summary>
    /// Resources of the assembly. theFiScn_OcxState is the saved state of the Fujitsu scanner control;
    /// none was saved, so the control starts with its own defaults.
    /// </summary>
    internal static class Resources
    {
        internal static object theFiScn_OcxState
        {
            get { return null; }
        }
    }
}
