namespace Clarity.ProcessUtils.Utilities
{
    /// <summary>
    /// Some constants that are helpful to use with processes
    /// </summary>
    internal static class ProcessConsts
    {
        /// <summary>
        /// Default desktop of current user
        /// </summary>
        internal static string DEFAULT_DESKTOP = "winsta0\\default";
    }
}
