/*
 * A settable record of a started process, with handler slots for its output and error lines; the
 * constructor starts the id and exit code at zero.
 */
using System.Diagnostics;

namespace Clarity.ProcessUtils
{
    public class CreatedProcessDetails
    {

        public int Id { get; set; }

        public DataReceivedEventHandler OutputDataReceived { get; set; }

        public DataReceivedEventHandler ErrorDataReceived { get; set; }

        public int ExitCode { get; set; }

        public CreatedProcessDetails()
        {
            Id = 0;
            ExitCode = 0;
        }
    }
}   //end namespace
