// PENDING, NOT PART OF THE ADD-IN: stands for Controllers/LocalTasksController.cs while local task
// processing (LocalTasksController, ProcessOutputFiles, TaskLogger) stays out of the build
// (ClarityLocalTasks=false in ClarityClient.csproj) because the task-engine types it runs on are not
// in the core library yet. CoreController.checkOnLocalProcessing switches local processing off, so
// the commands never ask it to run a task; if asked, it runs nothing. Deleted once ClarityLocalTasks=true.
using System.Collections.Generic;
using Autodesk.Revit.DB;
using ClarityClient.Helpers;
using ClarityClient.Objects;

namespace ClarityClient.Controllers
{
    internal class LocalTasksController
    {
        public LocalTasksController(string host, bool useSSL, Document doc)
        {
        }

        internal void InitLocalProcessedTasks(IList<LaunchableTask> tasks)
        {
        }

        internal void SetLaunchableTask(LaunchableTask task, Dictionary<string, string> body)
        {
        }

        internal int LaunchTaskLocal(string server, Clarity.DistributedTasks.TaskService.WebTask webTask, ILogView logView, ref string msgOut)
        {
            msgOut = "Local task processing is not available in this build.";
            return -1;
        }
    }
}
