namespace ClarityClient
{
    /// <summary>
    /// Interface that ClientView and Modeless Form UIs must support.
    /// </summary>
    interface IClientView
    {
        /// <summary>
        /// Show message for the user
        /// </summary>
        /// <param name="message">string containing the message.</param>
        /// <param name="isProblem">If true "There was a problem " will preface the message.</param>
        void ShowMessage(string message, bool isProblem);

        /// <summary>
        /// Show status line string
        /// </summary>
        /// <param name="message"></param>
        void ShowStatus(string message);

        /// <summary>
        /// Update display to show connection status information
        /// </summary>
        /// <param name="serverType"></param>
        /// <param name="status"></param>
        /// <param name="details"></param>
        void SetServerStatus(ServerTypeEnum serverType, ServerStatusEnum status, string details);

        /// <summary>
        /// Update display to show connection status information
        /// </summary>
        /// <param name="software"></param>
        /// <param name="details"></param>
        void SetSoftware(ServerSoftwareEnum software, string details);
    }


    /// <summary>
    /// General feedback interface that can show status.
    /// </summary>
    public interface IFeedback
    {
        /// <summary>
        /// Minimal status sink for code that only needs to report progress, not the full client
        /// view.
        /// </summary>
        void ShowStatus(string msg);
    }
}
