namespace Telsavia.RevitTaskPlugins
{
    /// <summary>
    /// A PDF printer driver that Revit prints to: before each print it is told which file the next
    /// printed view must end up in, and afterwards it puts its own settings back.
    /// </summary>
    interface IPDFDriver
    {
        string Name();
        /// <summary>The shortest wait per sheet that this driver needs to write a file.</summary>
        double MinWaitTimeInSeconds { get; }
        /// <summary>True for a paper printer: nothing is written to a file.</summary>
        bool IsToPrinter();
        bool CanSetFolder();
        /// <summary>Non-empty while the task runs as another Windows user.</summary>
        string WindowsUserSid { get; }
        bool PrintSetup(string filename, string folder);
        void PostSubmit();
        bool PrintCleanup();
    }
}
