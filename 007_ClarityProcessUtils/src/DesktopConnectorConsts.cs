/*
 * Gathers names that separate processes must agree on: executable and process names, system-wide
 * mutex names, a named pipe and the text messages sent over it, and a data file name.
 */
namespace Clarity.ProcessUtils
{
    public class DesktopConnectorConsts
    {

        public const string DESKTOP_CONNECTOR_EXE = "DesktopConnector.Applications.Tray.exe";
        public const string DESKTOP_CONNECTOR_PROCESSNAME = "DesktopConnector.Applications.Tray";
        public const string AUTODESK_PROGRAM_FILES = @"c:\Program Files\Autodesk\";
        /// <summary>
        /// The Global\\ prefix puts each mutex in the machine-wide namespace, so processes in
        /// different user sessions share one object.
        /// </summary>
        public const string TASKSERVERMUTEX_OPENING_BLOCKING_DOCUMENT = "Global\\{5aaa8ce8-26a7-40b0-9b34-26d43dfa0727}";
        public const string TASKSERVERMUTEX_SELECT_PROJECTSUI_BLOCK = "Global\\{71af0f09-563f-4588-bbeb-9207582269f7}";

        // pipe messages
        public const string PIPE_MESSAGE_KILL_DESKTOP_CONNECTORS = "CLEAR_DESKTOP_CONNECTOR";
        public const string PIPE_MESSAGE_TEST_CONNECTION = "TEST_CLARITYTASK_PIPE_CONNECTION";
        public const string PIPE_MESSAGE_DC_SYNC = "DCSYNC";
        public const string PIPE_MESSAGE_DC_SELECTPROJECTS = "DCSELECTPROJECTS";
        public const string PIPE_MESSAGE_TASK_TRAY_CLOSE = "TASK_TRAY_CLOSE";

        //named pipe for clarity task tray
        public const string TASK_TRAY_PIPE_NAME = "ClarityTaskTrayPipe";

        //user tasks file path
        public const string LAUNCHED_USER_TASKS_FILE = "Clarity-LaunchData.txt";

        /// <summary>
        /// A static field rather than a const, so callers read its current value at run time
        /// instead of a compiled-in copy.
        /// </summary>
        public static int MUTEX_WAIT_TIMEOUT_IN_MINUTES = 10;
    }
}// end of namespace
