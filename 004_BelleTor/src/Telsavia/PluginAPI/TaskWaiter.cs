/*
 * Tracks a fixed list of task ids by polling the task API and sorting each returned task into
 * in-process, completed or failed lists. The summary properties read those three lists. The lists
 * are rebuilt on every InterpretResults call, so they reflect only the latest poll.
 * WaitMaxSecondsUntilFinished repeats the poll until nothing is processing or time runs out, then
 * returns the same instance so the result properties can be read in a chain.
 */
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.Interfaces;
using Clarity.PluginAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Telsavia.PluginAPI
{
    internal sealed class TaskWaiter
    {
        /// <summary>
        /// True only when every requested id completed. The lists hold task descriptions, not ids,
        /// and their counts are compared with the id count.
        /// </summary>
        public bool Success { get { return numSuccess.Count == taskIds.Count && numFailed.Count == 0; } }
        /// <summary>
        /// For example, with statuses Completed, Error and InProgress, SomeFailures is true while
        /// Success and AllFailures are false.
        /// </summary>
        public bool SomeFailures { get { return (numSuccess.Count > 0 || numInProcess.Count > 0) && numFailed.Count > 0; } }
        public bool AllFailures { get { return numSuccess.Count == 0 && numFailed.Count > 0; } }
        public bool SomeProcessing { get { return numInProcess.Count > 0; } }

        public int NumberFailures { get { return numFailed.Count; } }
        public int NumberStillProcessing { get { return numInProcess.Count; } }

        public string StillProcessingList { get { return String.Join(", ", numInProcess); } }
        public string FailedList { get { return String.Join(", ", numFailed); } }

        private List<int> taskIds;
        private ITaskScheduler taskApi;
        private IPluginLogger log;

        private IList<string> numSuccess = new List<string>();
        private IList<string> numFailed = new List<string>();
        private IList<string> numInProcess = new List<string>();

        public TaskWaiter(ITaskScheduler taskApi, List<int> taskIds, IPluginLogger log)
        {
            this.taskIds = taskIds;
            this.taskApi = taskApi;
            this.log = log;
        }

        internal void InterpretResults(ICollection<DistributedTask> statusFromResults)
        {
            numInProcess.Clear();
            numSuccess.Clear();
            numFailed.Clear();

            if (statusFromResults == null)
            {
                // A null result marks every requested id as failed. The list is replaced, so later
                // calls clear this new list.
                numFailed = taskIds.ConvertAll(x => x.ToString());
                return;
            }

            // Throws before any task is classified if a requested id is missing. Extra tasks that
            // were not requested are still classified.
            verifyAllReturned(statusFromResults);

            foreach (var status in statusFromResults)
            {
                switch (status.Status)
                {
                    case TaskServerContracts.TaskStatusEnum.New:
                    case TaskServerContracts.TaskStatusEnum.InProgress:
                    case TaskServerContracts.TaskStatusEnum.Claimed:
                        // New and Claimed count as still processing, so the wait loop keeps
                        // polling for them.
                        numInProcess.Add(status.ToString());
                        break;

                    case TaskServerContracts.TaskStatusEnum.Completed:
                        numSuccess.Add(status.ToString());
                        break;

                    case TaskServerContracts.TaskStatusEnum.Error:
                        numFailed.Add(status.ToString());
                        break;

                    // Any other status aborts the whole interpretation. The lists keep what was
                    // added up to that point.
                    default:
                        throw new ClarityException(String.Format("Unable to determine status '{0}' for task '{1}'", status.Status, status),
                            ClarityErrors.ClarityErrorCode.TaskApiInvalidInput);
                }
            }
        }

        private void verifyAllReturned(ICollection<DistributedTask> statusFromResults)
        {
            List<int> missingIds = new List<int>();
            foreach (int id in taskIds)
            {
                if (!statusFromResults.Any(x => x.Id == id))
                    missingIds.Add(id);
            }

            if (missingIds.Count > 0)
            {
                throw new ClarityException(String.Format("Task status for {0} tasks was not returned with the api: {1}", missingIds.Count, String.Join(",", missingIds)));
            }
        }

        /// <summary>
        /// Polls about every 300 ms and always polls at least once, until statuses have been received
        /// and nothing is processing, or maxWaitInSeconds has passed. An empty server response leaves the previous state
        /// untouched.
        /// </summary>
        public TaskWaiter WaitMaxSecondsUntilFinished(int maxWaitInSeconds)
        {
            var startTime = DateTime.Now;

            int secondsWaited = 0;
            bool gotResults = false;
            do
            {
                var statusFromResults = taskApi.GetTaskStatuses(taskIds);

                // Only a non-empty response updates the state. An empty one leaves gotResults
                // false, so the loop keeps polling.
                if (statusFromResults != null && statusFromResults.Count > 0)
                {
                    InterpretResults(statusFromResults.Values);
                    gotResults = true;
                }
                else
                    log.Log("No task statuses were returned from the api. Retry after waiting some time.", false);

                // Sleeps after every poll, including the last one, so each call takes at least 300
                // ms.
                Thread.Sleep(300);
                // Truncated to whole seconds. With maxWaitInSeconds 5, polling stops once at least
                // 5 full seconds have passed, and with 0 it stops after the first poll.
                secondsWaited = (int)(DateTime.Now - startTime).TotalSeconds;
                log.Log(String.Format("Waited {0} seconds for {1} created tasks to finish", secondsWaited, taskIds.Count), false);
            } while ((!gotResults || SomeProcessing) && secondsWaited < maxWaitInSeconds);

            return this;
        }
    }
}
