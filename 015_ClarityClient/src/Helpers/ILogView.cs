namespace ClarityClient.Helpers
{
    /// <summary>
    /// Interface to manage writing log data
    /// </summary>
    internal interface ILogView
    {
        /// <summary>
        /// Writes one line of log text per call; where it goes depends on the implementer.
        /// </summary>
        void WriteLine(string msg);
    }
}
