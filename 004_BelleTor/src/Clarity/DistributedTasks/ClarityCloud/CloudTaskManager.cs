/*
 * Registers this machine as a task server with the Clarity Cloud REST service, then polls, claims
 * and reports on cloud tasks and uploads their output files. Every request fetches a bearer token
 * first through getCloudAuthenticationToken. That token comes from a security manager built lazily
 * from TaskConfig and the host configuration. Register must run before LookupRegistration can use
 * the cached external id, because both share the "name___type" key in _serverToExternalId.
 * SendTaskLog records ids the server reports as cancelled in _killedTasks, and later log calls for
 * those ids are dropped. Unsupported ITaskServer members return null, false or nothing, or throw
 * NotSupportedException.
 */
using log4net;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Xml.Serialization;

using Telsavia.Tasks;
using Clarity.DistributedTasks.AdminService;
using Clarity.DistributedTasks.ClarityCloud.Models;
using Clarity.DistributedTasks.ClarityCloud.Models.Enums;
using Clarity.DistributedTasks.ClarityCloud.Models.Requests;
using Clarity.DistributedTasks.ClarityCloud.Models.Reponses;
using Clarity.DistributedTasks.Helpers;
using Clarity.DistributedTasks.Interfaces;
using SecurityManagerFactory = Clarity.DistributedTasks.ServerManagerFactory;
using ServerContext = Clarity.DistributedTasks.DistributedTask;
using ClarityCloudSettings = Clarity.DistributedTasks.TaskServerConfig;
using Clarity.DistributedTasks.Proxies;
using System.Net;
using System.Threading;
using System.Security.Cryptography;

namespace Clarity.DistributedTasks.ClarityCloud
{
    /// <summary>
    /// Implements ITaskServer and IFileUploader on top of the REST client and checkResponse helper
    /// it inherits from ClarityCloudConnection. Most methods build one RestRequest, add the bearer
    /// token, execute it synchronously and pass the result to checkResponse.
    /// </summary>
    class CloudTaskManager : ClarityCloudConnection, ITaskServer, IFileUploader
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloudTaskManager));
        /// <summary>
        /// Logger resolved from the declaring type of the running method, which is
        /// CloudTaskManager. Most methods in this class log through it.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region ITaskServer small utility functions

        /// <summary>
        /// Fixed value: this implementation always reports the ClarityCloud location.
        /// </summary>
        public TaskDefinitions.TaskServerLocation TaskServerLocation { get { return TaskDefinitions.TaskServerLocation.ClarityCloud; } }
        public int RecentExceptions { get { return _recentExceptions; } }

        #endregion small utility functions

        #region ITaskServer configuration

        /// <summary>
        /// The central server is the host name from the HostConfig given to the constructor.
        /// </summary>
        public string CentralServer { get { return _hostConfig.HostName; } }

        /// <summary>
        /// Null from construction until Register or getTaskConfig sets it.
        /// </summary>
        public ClarityCloudSettings TaskConfig { get; private set; }

        #endregion ITaskServer configuration

        /// <summary>
        /// Maps the local processing type to the cloud's server type. ClarityRevitTaskServer
        /// becomes Revit, and every other value becomes Windows. The result is used both to match
        /// this machine's server record and to build the _serverToExternalId key.
        /// </summary>
        public static CloudTaskServerModel.TaskServerType GetCloudServerType(TaskDefinitions.TaskServerProcessingTypes serverType)
        {
            switch (serverType)
            {
                case TaskDefinitions.TaskServerProcessingTypes.ClarityRevitTaskServer:
                    return CloudTaskServerModel.TaskServerType.Revit;
                default:
                    return CloudTaskServerModel.TaskServerType.Windows;
            }
        }

        #region ITaskServer registration, and system requests

        /// <summary>
        /// Constant values: no uploads are counted as active, and FIPS is always reported as
        /// enabled.
        /// </summary>
        public int ActiveUploads { get { return 0; } }

        public bool FIPSEnabled { get { return true; } }

        #endregion ITaskServer registration, and system requests

        /// <summary>
        /// Ids of tasks the server has reported as cancelled. SendTaskLog adds to this set and
        /// checks it, and no shown code removes entries, so an id stays blocked for the life of
        /// this instance.
        /// </summary>
        private HashSet<int> _killedTasks = new HashSet<int>();

        /// <summary>
        /// Maps the key "&lt;lower-case machine name&gt;___&lt;lower-case cloud server type&gt;",
        /// for example "build01___revit", to the server's external id. Register writes it, and
        /// LookupRegistration reads and refreshes it.
        /// </summary>
        public IDictionary<string, string> _serverToExternalId = new Dictionary<string, string>();

        public string ServerName { get; } = Environment.MachineName;

        /// <summary>
        /// Exposed through RecentExceptions.
        /// </summary>
        protected int _recentExceptions;
        private HostConfig _hostConfig;
        private TaskDefinitions.TaskServerProcessingTypes _taskServerType;
        private IServerAuthenticator _securityManager;
        internal Action<int> _taskCancelAction;
        /// <summary>
        /// The chunk size is 4,000,000 bytes, not 4,194,304. It sets both the chunk count and the
        /// largest chunk read in the chunked uploads.
        /// </summary>
        private const int MAX_CHUNK = 4000000; // 4MB

        /// <summary>
        /// Only stores its arguments and makes no network calls. TaskConfig stays null here, so the
        /// settings come either from Register or from a lazy read in getTaskConfig.
        /// </summary>
        public CloudTaskManager(HostConfig hc, string PROCESSORNAME, Action<int> taskCancelAction) : base()
        {
            this._hostConfig = hc;
            TaskConfig = null;

            // Converts the processor name to a processing type once. That type then drives
            // GetCloudServerType in every registration and lookup call.
            this._taskServerType = SecurityManagerFactory.ConvertProcessorName(PROCESSORNAME);
            this._taskCancelAction = taskCancelAction;
        }

        /// <summary>
        /// Upserts this machine's server record. It lists all servers, looks for one with the same
        /// machine name (ignoring case) and the same cloud server type, and either POSTs a new
        /// record or PUTs the refreshed fields to the existing one. TaskConfig is set first, so a
        /// security manager created later by the token call is built from this config.
        /// </summary>
        public void Register(SessionInfo taskServerSpecs, ClarityCloudSettings taskConfig, List<PluginInfo> plugins)
        {
            TaskConfig = taskConfig;

            // Lists every registered task server so this machine can be matched locally.
            RestRequest request = new RestRequest("/TaskServer", RestSharp.Method.Get);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var allServers = getRESTClient().Execute(request);

            checkResponse("GetTaskServers", request, allServers, HttpStatusCode.OK);

            // The match needs both name and type, so the same machine can hold a Revit record and
            // a Windows record side by side.
            var thisServer = JsonConvert.DeserializeObject<List<CloudTaskServerModel>>(allServers.Content).FirstOrDefault(x => x.serverName.ToLower() == ServerName.ToLower() && GetCloudServerType(_taskServerType) == x.serverType);

            // No match means this machine has no record of this type yet, so a full model is built
            // from the config, the session info and local hardware queries.
            if (thisServer == null)
            {
                CloudTaskServerModel newCloudSvr = new CloudTaskServerModel();
                newCloudSvr.serverName = ServerName;
                newCloudSvr.maxMemoryConsumption = taskConfig.MaxRevitMemoryConsumptionPercentageAsInt;
                newCloudSvr.maxNumberOfProcesses = taskConfig.MaxInstancesOfRevit;
                newCloudSvr.memorySize = (int)FileSizeFormatter.GetTotalMemoryInMiB();
                newCloudSvr.CadVersionsSupported = taskConfig.WhichRevit.Values.ToList();
                newCloudSvr.serverType = GetCloudServerType(_taskServerType);
                newCloudSvr.allowMultipleWindowsSessions = taskConfig.AllowMultipleHostAppSessions;
                newCloudSvr.AutodeskUser = taskServerSpecs.CurrentUser ?? "";
                newCloudSvr.ExternalIPAddress = FileSizeFormatter.GetIPAddress();
                newCloudSvr.autodeskUserExpiration = taskServerSpecs.TokenExpiration.ToString();
                newCloudSvr.cpuInfo = FileSizeFormatter.GetCPUInfo();
                newCloudSvr.office = taskConfig.Office;
                newCloudSvr.timeZone = TimeZone.CurrentTimeZone.StandardName;
                newCloudSvr.windowsUser = WindowsIdentity.GetCurrent().Name;
                // Prefers UpdateVersion when it is non-empty. For example, an UpdateVersion of ""
                // with a ClarityVersion of "2.1" sends "2.1".
                newCloudSvr.version = string.IsNullOrEmpty(taskServerSpecs.UpdateVersion) ? taskServerSpecs.ClarityVersion : taskServerSpecs.UpdateVersion;
                newCloudSvr.TaskDefinitions = getTaskDefinitions(plugins);

                thisServer = newCloudSvr;

                // new server
                RestRequest registerServerRequest = new RestRequest("/TaskServer", RestSharp.Method.Post);
                registerServerRequest.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());
                registerServerRequest.RequestFormat = RestSharp.DataFormat.Json;
                registerServerRequest.AddJsonBody(thisServer, "application/json");

                var response = getRESTClient().Execute<CloudTaskServerModel>(registerServerRequest);

                // The map entry is written before checkResponse runs, so it is set even when the
                // response status is not OK.
                _serverToExternalId[$"{ServerName.ToLower()}___{GetCloudServerType(_taskServerType).ToString().ToLower()}"] = thisServer.externalId;

                checkResponse("AddTaskServer", registerServerRequest, response, HttpStatusCode.OK);
            }
            else
            {
                // Overwrites every reported field on the existing record with current values,
                // keeping its externalId. That id is used in the PUT path.
                thisServer.version = string.IsNullOrEmpty(taskServerSpecs.UpdateVersion) ? taskServerSpecs.ClarityVersion : taskServerSpecs.UpdateVersion;
                thisServer.office = taskConfig.Office;
                thisServer.allowMultipleWindowsSessions = taskConfig.AllowMultipleHostAppSessions;
                thisServer.maxNumberOfProcesses = taskConfig.MaxInstancesOfRevit;
                thisServer.AutodeskUser = taskServerSpecs.CurrentUser ?? "";
                thisServer.CadVersionsSupported = taskConfig.WhichRevit.Values.ToList();
                thisServer.timeZone = TimeZone.CurrentTimeZone.StandardName;
                thisServer.autodeskUserExpiration = taskServerSpecs.TokenExpiration.ToString();
                thisServer.serverType = GetCloudServerType(_taskServerType);
                thisServer.memorySize = (int)FileSizeFormatter.GetTotalMemoryInMiB();
                thisServer.serverName = ServerName;
                thisServer.cpuInfo = FileSizeFormatter.GetCPUInfo();
                thisServer.windowsUser = WindowsIdentity.GetCurrent().Name;
                thisServer.maxMemoryConsumption = taskConfig.MaxRevitMemoryConsumptionPercentageAsInt;
                thisServer.TaskDefinitions = getTaskDefinitions(plugins);
                thisServer.ExternalIPAddress = FileSizeFormatter.GetIPAddress();

                // update
                RestRequest updateServerRequest = new RestRequest("/TaskServer/" + thisServer.externalId, RestSharp.Method.Put);
                updateServerRequest.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());
                updateServerRequest.RequestFormat = RestSharp.DataFormat.Json;
                updateServerRequest.AddJsonBody(thisServer, "application/json");

                var response = getRESTClient().Execute<CloudTaskServerModel>(updateServerRequest);

                _serverToExternalId[$"{ServerName.ToLower()}___{GetCloudServerType(_taskServerType).ToString().ToLower()}"] = thisServer.externalId;

                checkResponse("AddTaskServer", updateServerRequest, response, HttpStatusCode.OK);
            }
        }

        /// <summary>
        /// Returns the task types the cloud holds for this server. If Register cached an external
        /// id, only that record is fetched; otherwise all servers are listed. Either way, the
        /// response is filtered by name and type string. It returns null when no record matches or
        /// the record has no TaskServerData or TaskDefinitions, and an empty list when
        /// TaskDefinitions is present but empty.
        /// </summary>
        IList<PluginInfo> ITaskServer.LookupRegistration()
        {
            IList<PluginInfo> taskTypes = new List<PluginInfo>();
            string taskServerguid = "";

            string serverPath = "/TaskServer";
            // A cached entry that is empty is treated as absent, so the lookup falls back to the
            // full server list.
            if (_serverToExternalId.TryGetValue(ServerName.ToLower() + "___" + GetCloudServerType(_taskServerType).ToString().ToLower(), out taskServerguid) && !string.IsNullOrEmpty(taskServerguid))
            {
                serverPath = "/TaskServer/" + taskServerguid;
                log4net.LogManager.GetLogger(typeof(CloudTaskManager)).Info("lookup registration by name: " + serverPath);
            }

            RestRequest request = new RestRequest(serverPath, RestSharp.Method.Get);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var allServers = getRESTClient().Execute(request);

            checkResponse("GetTaskServers", request, allServers, HttpStatusCode.OK);

            // Here the type is compared as the enum's string, for example "Revit", and is
            // case-sensitive, unlike the machine name.
            var thisServer = CloudTaskServerInfo.FromJson(allServers.Content).FirstOrDefault(x => x.ServerName.ToLower() == ServerName.ToLower() && x.ServerType == GetCloudServerType(_taskServerType).ToString());

            if (thisServer != null)
            {
                if (thisServer.TaskServerData != null)
                {
                    if (thisServer.TaskServerData.TaskDefinitions != null)
                    {
                        // Refreshes the cached id only when the server returned a non-empty Guid,
                        // so an empty id never replaces a good one.
                        if (thisServer.ExternalId != Guid.Empty)
                        {
                            _serverToExternalId[$"{ServerName.ToLower()}___{GetCloudServerType(_taskServerType).ToString().ToLower()}"] = thisServer.ExternalId.ToString();
                        }

                        // Each cloud definition becomes an enabled PluginInfo with an empty
                        // Configuration. Category, Extensions and Platforms are converted with
                        // ToString.
                        foreach (CloudTaskInfo taskDef in thisServer.TaskServerData.TaskDefinitions)
                        {
                            taskTypes.Add(new PluginInfo
                            {
                                Category = taskDef.Category.ToString(),
                                ConfigHeader = taskDef.ConfigHeader,
                                Disabled = false,
                                Type = taskDef.TaskType,
                                DisplayName = taskDef.TaskDisplayName,
                                Configuration = "",
                                Extensions = taskDef.Extensions.ToString(),
                                Platforms = taskDef.Platforms.ToString()
                            });
                        }
                        return taskTypes;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Fetches the first page of available tasks and narrows them by project system. It returns
        /// null when no tasks come back. Otherwise it returns either every fetched task or only the
        /// ones the filter kept, each wrapped by CreateCloudTask.
        /// </summary>
        public ICollection<ServerContext> RetrieveSuitableTasks(string projectSystemFilter, bool enableUpgradeTasks)
        {
            List<ServerContext> tasks = new List<ServerContext>();

            // Only page 1, with up to 50 tasks, is requested, so each call sees at most 50
            // available tasks.
            string url = "/Task/Available?pageNumber=1&pageSize=50";

            RestRequest request = new RestRequest(url, RestSharp.Method.Get) { RequestFormat = DataFormat.Json };
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var response = getRESTClient().Execute(request);

            checkResponse("GetAvailableTasks", request, response, HttpStatusCode.OK);

            // Available tasks are wrapped in a CloudResponse envelope and read from its Data
            // property. Assigned tasks in RetrieveMyTasks are read as a bare list.
            List<CloudTask> taskList = JsonConvert.DeserializeObject<CloudResponse<List<CloudTask>>>(response.Content).Data;

            List<ProjectSystemFilter.ProjectSystemTask> projectSystemTasks = taskList.Select(x => new ProjectSystemFilter.ProjectSystemTask(x.Id, x.Scope.ToString(), x.ProjectSystem, x.TargetType, x.TypeName)).ToList();
            if (projectSystemTasks == null || projectSystemTasks.Count == 0)
            {
                return null;
            }

            // The filter receives the list by ref and may replace or shrink it. The returned
            // option decides whether that filtered list is used at all.
            ProjectSystemFilter.RetrieveOption decision = ProjectSystemFilter.FilterByProjectSystemVersion(projectSystemFilter, _taskServerType, enableUpgradeTasks, ref projectSystemTasks);
            // With CloudChoice the filtered list is ignored, and the cloud's own set and order are
            // returned.
            if (decision == ProjectSystemFilter.RetrieveOption.CloudChoice)
            {
                // all tasks
                foreach (var tsk in taskList)
                {
                    tasks.Add(ServerContext.CreateCloudTask(tsk));
                }
            }
            else
            {
                _log?.Debug($"Filtering returned {projectSystemTasks.Count} available tasks");

                foreach (var pst in projectSystemTasks)
                {
                    // Maps each surviving filter entry back to its full CloudTask by Id,
                    // preserving the filter's order.
                    tasks.Add(ServerContext.CreateCloudTask(taskList.FirstOrDefault(x => x.Id == pst.Id)));
                }
            }

            return tasks;
        }

        #region ITaskServer Task status transitions

        /// <summary>
        /// This method claims ownership of a list of tasks for this server.
        /// </summary>
        /// <param name="tasksToClaim">The list of tasks to claim, based on a RetrieveTasks call.</param>
        /// <param name="processId">The owner of the process, the processor id is to help track which process is claiming the task.</param>
        /// <returns>returns the list of tasks claimed</returns>
        ICollection<ServerContext> ITaskServer.ClaimTasks2(ICollection<ServerContext> tasksToClaim, int processId, string journalFile)
        {
            // Fetches a token before building the request. The returned value is not used; the
            // header below makes its own token call.
            var missing = getCloudAuthenticationToken(); // confirm the access token is not expired
            List<ServerContext> claimedTasks = new List<ServerContext>();

            // The request carries only the task ids and the calling process id, not the full task
            // objects.
            ClaimTasksRequest tasks = new ClaimTasksRequest() { TasksIds = tasksToClaim.Select(x => x.Id).ToList(), ProcessId = processId };

            string url = "/Task/Claim";

            RestRequest request = new RestRequest(url, RestSharp.Method.Put);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());
            request.RequestFormat = DataFormat.Json;
            request.AddJsonBody(tasks, "application/json");

            var response = getRESTClient().Execute(request);

            checkResponse("ClaimTasks", request, response, HttpStatusCode.OK);

            // The server answers with the ids it actually granted, which can be a subset of those
            // requested.
            var taskIdList = JsonConvert.DeserializeObject<List<int>>(response.Content);

            // Output follows the server's id order. Ids not present in tasksToClaim are ignored,
            // so the result is always drawn from the caller's objects.
            foreach (var ct in taskIdList)
            {
                var claimTask = tasksToClaim.FirstOrDefault(x => x.Id == ct);

                if (claimTask != null)
                {
                    claimedTasks.Add(claimTask);
                }
            }
            return claimedTasks;
        }

        /// <summary>
        /// Each status method below PUTs to /Status/&lt;state&gt;/&lt;id&gt; with no body, except
        /// Errored. Each returns true after checkResponse has run, leaving any failure handling to
        /// checkResponse.
        /// </summary>
        bool ITaskServer.ResetTaskToNew(ServerContext t)
        {
            RestRequest request = new RestRequest($"/Status/New/{t.Id}", RestSharp.Method.Put);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var response = getRESTClient().Execute(request);

            checkResponse("StatusNew", request, response, HttpStatusCode.OK);

            return true;
        }

        /// <summary>
        /// Completion is reported by moving the task to the PostProcess state, through PostProcess.
        /// </summary>
        bool ITaskServer.SetTaskCompleted(ServerContext t)
        {
            PostProcess(t);
            return true;
        }

        bool ITaskServer.SetTaskInErrored(ServerContext t)
        {
            RestRequest request = new RestRequest($"/Status/Errored/{t.Id}", RestSharp.Method.Put);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            // Sends the task's error message, and its error type as a string, in the body along
            // with the id.
            request.AddJsonBody(new ErroredStatusRequest() { CurrentTaskId = t.Id, ErrorMessage = t.ErrorMessage, ErrorType = t.ErrorType.ToString() }, "application/json");

            var response = getRESTClient().Execute(request);

            checkResponse("StatusErrored", request, response, HttpStatusCode.OK);

            return true;
        }

        /// <summary>
        /// Tasks already marked Killed locally are left alone: no request is made, and
        /// SetTaskCompleted still returns true.
        /// </summary>
        private void PostProcess(ServerContext t)
        {
            if (t.Status == TaskDefinitions.TaskStatusEnum.Killed)
            {
                _log.Info($"Task {t.Id} was killed, skipping post process");
                return;
            }
            // move to: PostProcess
            RestRequest request = new RestRequest($"/Status/PostProcess/{t.Id}", RestSharp.Method.Put);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var response = getRESTClient().Execute(request);

            checkResponse("StatusToPostProcess", request, response, HttpStatusCode.OK);
        }
        bool ITaskServer.SetTaskInProgress(ServerContext t)
        {
            RestRequest request = new RestRequest($"/Status/InProgress/{t.Id}", RestSharp.Method.Put);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var response = getRESTClient().Execute(request);

            checkResponse("StatusInProgress", request, response, HttpStatusCode.OK);

            return true;
        }

        bool ITaskServer.SetTaskSkipped(ServerContext t)
        {
            RestRequest request = new RestRequest($"/Status/Skipped/{t.Id}", RestSharp.Method.Put);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var response = getRESTClient().Execute(request);

            checkResponse("StatusSkipped", request, response, HttpStatusCode.OK);

            return true;
        }

        /// <summary>
        /// Killing moves the task to Cancelling. The final Cancelled state is set separately by
        /// setCancelled when a log response reports the cancellation.
        /// </summary>
        bool ITaskServer.SetTaskKilled(ServerContext t)
        {
            RestRequest request = new RestRequest($"/Status/Cancelling/{t.Id}", RestSharp.Method.Put);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());
            var response = getRESTClient().Execute(request);

            checkResponse("StatusInProgress", request, response, HttpStatusCode.OK);

            return true;
        }

        /// <summary>
        /// Posts one log line and also acts as the cancellation check. Either a 205 Reset Content
        /// status or a response body flagging this task as cancelled makes the server-side
        /// cancellation take effect locally.
        /// </summary>
        void ITaskServer.SendTaskLog(int id, ProgressLogEntry taskEventLogEntry, bool v)
        {
            // Once an id is in _killedTasks, every later log for it is only written to the local
            // log.
            if (_killedTasks.Contains(id))
            {
                // short circuit if this task has been terminated, we are just spamming an unknown server
                _log.Warn($"Task id {id} is in the process of cancelling. Will not send: {taskEventLogEntry.Message}");
                return;
            }

            RestRequest request = new RestRequest("/Status/TaskLog", RestSharp.Method.Post);
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());
            request.RequestFormat = DataFormat.Json;
            // Only the entry's message is sent; PercentComplete is always 0 here, and the bool
            // argument is not used.
            request.AddJsonBody(new TaskLogRequest() { CurrentTaskId = id, LogEntry = taskEventLogEntry.Message, PercentComplete = 0 }, "application/json");

            var response = getRESTClient().Execute<TaskLogResponse>(request);
            // Either signal means cancellation. A 205 counts even without a body, and the body
            // check in checkHasBeenCancelled also requires the response to have succeeded and to
            // name this task id.
            if (response.StatusCode == HttpStatusCode.ResetContent || checkHasBeenCancelled(id, response))
            {
                // The id is added before setCancelled and the callback run. Any SendTaskLog call
                // for this id made during those steps therefore returns early instead of posting
                // again.
                _killedTasks.Add(id);
                log4net.LogManager.GetLogger(typeof(CloudTaskManager)).Warn($"The current task {id} has been requested to be cancelled by users... Will mark as cancelled and then (cancel or shut down, as appropriate)");
                // attempt to mark itself as cancel since we were successful in reporting this to the server
                setCancelled(id);

                // prior to cancelling, send this log message so it isn't lost
                if (_taskCancelAction != null)
                {
                    log4net.LogManager.GetLogger(typeof(CloudTaskManager)).Warn("Now performing task cancel action...");
                    // Runs the cancel callback given to the constructor, synchronously and on this
                    // thread, after the server has been told Cancelled.
                    _taskCancelAction(id);
                    log4net.LogManager.GetLogger(typeof(CloudTaskManager)).Warn("Task cancel action completed.");
                }
            }
            else
            {
                // checkResponse runs only on the non-cancelled path, so a 205 is never judged
                // against the expected 200.
                checkResponse("SendTaskLog", request, response, HttpStatusCode.OK);
            }
        }

        #endregion ITaskServer Task status transitions

        /// <summary>
        /// Lists tasks already assigned. With allProcessorsOnServer it asks for tasks of any
        /// process on this server; otherwise only this task server's own. It returns null rather
        /// than an empty list when there are none.
        /// </summary>
        IList<ServerContext> ITaskServer.RetrieveMyTasks(bool allProcessorsOnServer)
        {
            string queryType = allProcessorsOnServer ? TaskServerTarget.ToAnyTaskServer.ToString() : TaskServerTarget.ToMyTaskServer.ToString();

            string url = "/Task/Assigned?queryType=" + queryType;

            RestRequest request = new RestRequest(url, RestSharp.Method.Get) { RequestFormat = DataFormat.Json };
            request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var response = getRESTClient().Execute(request);

            checkResponse("GetAsignedTasks", request, response, HttpStatusCode.OK);

            var tasks = JsonConvert.DeserializeObject<List<CloudTask>>(response.Content);
            if (tasks == null || tasks.Count == 0)
            {
                return null;
            }

            List<ServerContext> taskList = new List<ServerContext>();

            foreach (var t in tasks)
            {
                taskList.Add(ServerContext.CreateCloudTask(t));
            }

            return taskList;
        }

        #region IFileUploader output handling

        /// <summary>
        /// Uploads a zip file to /Upload/&lt;taskId&gt;/Chunk in sequential parts, each carrying
        /// Content-Range, Part and PartCount headers. Files that fit in one chunk go to UploadFiles
        /// instead.
        /// </summary>
        void IFileUploader.UploadFilesInChunks(string taskId, string zipFile)
        {
            // An empty task id throws before the try block, so this is the only error the caller
            // sees. Any later exception, including a missing file, a token failure or a failed
            // chunk, is logged and swallowed, and the remaining chunks are not sent.
            if (string.IsNullOrEmpty(taskId))
            {
                throw new System.ArgumentNullException("taskIsMissing");
            }

            try
            {
                FileInfo zFile = new FileInfo(zipFile);
                long fileSize = zFile.Length;
                // The division is integer division, done before the cast. For example, 10,000,000
                // bytes gives 10,000,000 / 4,000,000 = 2, plus 1 = 3 parts, while 3,000,000 bytes
                // gives 0 + 1 = 1 part.
                int fileChucks = (int)Math.Round((double)(fileSize / MAX_CHUNK)) + 1;
                if (fileChucks == 1)
                {
                    (this as IFileUploader).UploadFiles(taskId, zipFile);
                    return;
                }

                bool isComplete = false;
                long remainingBytesCount = fileSize;
                int part = 0;
                // start is the offset of the next unsent byte, and part is the zero-based index
                // sent in the Part header.
                int start = 0;
                int chunkSize;

                using (FileStream fs = new FileStream(zFile.FullName, FileMode.Open, FileAccess.Read))
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    while (!isComplete)
                    {
                        // For a 10,000,000-byte file the reads are 4,000,000, then 4,000,000, then
                        // the remaining 2,000,000 bytes.
                        chunkSize = Math.Min((int)remainingBytesCount, MAX_CHUNK);
                        byte[] bytes = reader.ReadBytes(chunkSize);

                        _log.Info($"  => {zFile.Name} Chunk #{part} (bytes {start} - {start + bytes.Length - 1} / {fileSize}");

                        var request = new RestRequest($"/Upload/{taskId}/Chunk", RestSharp.Method.Post) { Timeout = CloudClientBase.RequestTimeout };
                        request.AddHeader("Content-Type", "multipart/form-data");
                        // For that file the ranges are "bytes 0-3999999/10000000", then "bytes
                        // 4000000-7999999/10000000", then "bytes 8000000-9999999/10000000". The
                        // end is inclusive, hence the minus one.
                        request.AddHeader("Content-Range", "bytes " + start.ToString() + "-" + (start + bytes.Length - 1).ToString() + "/" + fileSize.ToString());
                        request.AddHeader("Part", part.ToString());
                        request.AddHeader("PartCount", fileChucks.ToString());
                        request.AddFile("file", bytes, Path.GetFileName(zipFile));
                        request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

                        var responce = getRESTClient().Execute(request);

                        checkResponse("UploadFileChunk", request, responce, HttpStatusCode.OK);

                        // Advances by the bytes actually read, not by chunkSize, so a short read
                        // shifts the next range accordingly.
                        start += bytes.Length;
                        remainingBytesCount = fileSize - start;
                        reader.BaseStream.Position = start;

                        part++;
                        // The loop ends after PartCount requests, counted by part, not when
                        // remainingBytesCount reaches zero.
                        isComplete = part >= fileChucks;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error($"Unable to upload files for task: {taskId}", ex);
            }
        }

        /// <summary>
        /// Same chunk layout and headers as UploadFilesInChunks, but each chunk is started with
        /// ExecuteAsync and the loop does not wait for it.
        /// </summary>
        void IFileUploader.UploadFilesInChunksAsync(string taskId, string zipFile)
        {
            if (string.IsNullOrEmpty(taskId))
            {
                throw new System.ArgumentNullException("taskIsMissing");
            }

            try
            {
                FileInfo zFile = new FileInfo(zipFile);
                long fileSize = zFile.Length;
                int fileChucks = (int)Math.Round((double)(fileSize / MAX_CHUNK)) + 1;
                // Small files go through the blocking single upload here, as they do in the
                // blocking chunked method.
                if (fileChucks == 1)
                {
                    (this as IFileUploader).UploadFiles(taskId, zipFile);
                    return;
                }

                bool isComplete = false;
                long remainingBytesCount = fileSize;
                int part = 0;
                int start = 0;
                int chunkSize;

                using (FileStream fs = new FileStream(zFile.FullName, FileMode.Open, FileAccess.Read))
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    while (!isComplete)
                    {
                        chunkSize = Math.Min((int)remainingBytesCount, MAX_CHUNK);
                        byte[] bytes = reader.ReadBytes(chunkSize);

                        _log.Info($"  => {zFile.Name} Chunk #{part} (bytes {start} - {start + bytes.Length - 1} / {fileSize}");

                        var request = new RestRequest($"/Upload/{taskId}/Chunk", RestSharp.Method.Post) { Timeout = CloudClientBase.RequestTimeout };
                        request.AddHeader("Content-Type", "multipart/form-data");
                        request.AddHeader("Content-Range", "bytes " + start.ToString() + "-" + (start + bytes.Length - 1).ToString() + "/" + fileSize.ToString());
                        request.AddHeader("Part", part.ToString());
                        request.AddHeader("PartCount", fileChucks.ToString());
                        request.AddFile("file", bytes, Path.GetFileName(zipFile));
                        request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

                        var cts = new CancellationTokenSource();
                        // The returned task is neither awaited nor checked, so chunks can be in
                        // flight at the same time. A failure of any chunk request does not reach
                        // the catch block below.
                        var response = getRESTClient().ExecuteAsync(request, cts.Token);

                        start += bytes.Length;
                        remainingBytesCount = fileSize - start;
                        reader.BaseStream.Position = start;

                        part++;
                        isComplete = part >= fileChucks;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error($"Unable to upload files for task: {taskId}", ex);
            }
        }

        /// <summary>
        /// Sends the whole file as one multipart "file" field to /Upload/&lt;taskId&gt;. An empty
        /// task id throws, and every other exception is logged and swallowed.
        /// </summary>
        void IFileUploader.UploadFiles(string taskId, string zipFile)
        {
            if (string.IsNullOrEmpty(taskId))
            {
                throw new System.ArgumentNullException("taskIsMissing");
            }

            try
            {
                RestRequest request = new RestRequest("/Upload/" + taskId, RestSharp.Method.Post);
                request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());
                // Reads the entire file into memory before sending; the chunked methods only use
                // this path for files under MAX_CHUNK.
                request.AddFile("file", File.ReadAllBytes(zipFile), Path.GetFileName(zipFile), null);

                var response = getRESTClient().Execute(request);

                checkResponse("UploadFiles", request, response, HttpStatusCode.OK);
            }
            catch(Exception ex)
            {
                _log.Error($"Unable to upload files for task: {taskId}", ex);
            }
        }

        /// <summary>
        /// Like UploadFiles, but the request is started with ExecuteAsync and not awaited. Only
        /// exceptions raised while building the request, such as reading the file, are caught and
        /// logged here.
        /// </summary>
        void IFileUploader.UploadFilesAsync(string taskId, string zipFile)
        {
            if (string.IsNullOrEmpty(taskId))
            {
                throw new System.ArgumentNullException("taskIsMissing");
            }

            try
            {
                var url = "/Upload/" + taskId;
                var local_file = zipFile;

                RestRequest request = new RestRequest(url, RestSharp.Method.Post);
                request.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());
                request.AddFile("file", File.ReadAllBytes(local_file), Path.GetFileName(local_file), null);

                var cancellationToken = new CancellationTokenSource();
                // The returned task is not observed, so the upload's result and status are never
                // checked.
                var response = getRESTClient().ExecuteAsync(request, cancellationToken.Token);
            }
            catch (Exception ex)
            {
                _log.Error($"Unable to upload files for task: {taskId}", ex);
            }
        }

        /// <summary>
        /// No cleanup is done for cloud uploads; the method returns at once.
        /// </summary>
        void ITaskServer.CleanUploadLocation(TaskManager.UploadDestinationEnum destination, string folderRelativePath)
        {
        }

        #endregion IFileUploader output handling

        #region unsupported API calls

        /// <summary>
        /// Methods in this region give fixed empty answers (null, false or nothing) or throw
        /// NotSupportedException. The exceptions are SendTaskLogs, GetAllPaperSizes and the logging
        /// in SendTaskServerAlert.
        /// </summary>
        IList<string> ITaskServer.GetDisabledPostTaskActions()
        {
            return null;
        }

        /// <summary>
        /// Sends each entry through SendTaskLog, one request per entry in list order. The
        /// killed-task check applies per entry, so once a cancellation is detected the remaining
        /// entries are only logged locally.
        /// </summary>
        void ITaskServer.SendTaskLogs(int id, List<ProgressLogEntry> logs, bool v)
        {
            foreach (var entry in logs)
                ((ITaskServer)this).SendTaskLog(id, entry, v);
        }

        void ITaskServer.SendOutputFolderRoot(int id, string v)
        {
        }

        IList<FileFilter> ITaskServer.GetProjectFilters(string validProjectId)
        {
            return null;
        }

        bool ITaskServer.SendEmail(string v1, string emailRecipients, string v2, string content, bool v3)
        {
            return false;
        }

        /// <summary>
        /// Alerts are only noted in the local log; nothing is sent to the cloud.
        /// </summary>
        void ITaskServer.SendTaskServerAlert(ServerAlert alert)
        {
            _log.Info("NOTE: We are not yet doing System Alerts on ClarityCloud...");
        }

        ProjectInfo2[] ITaskServer.GetProjects()
        {
            return null;
        }

        string[] ITaskServer.GetProjectOffices()
        {
            return null;
        }

        string ITaskServer.GetProjectModels(string projectId, string typeName)
        {
            return null;
        }

        TaskPostAction ITaskServer.GetTaskPostAction(int id)
        {
            return null;
        }

        IMetadataMapper ITaskServer.GetMetadataMappingMgr()
        {
            return null;
        }

        /// <summary>
        /// Returns true only when the log response succeeded, has a body, names the same task id
        /// and has IsCanceled set. Any other combination counts as not cancelled.
        /// </summary>
        private bool checkHasBeenCancelled(int taskId, RestResponse<TaskLogResponse> responseSendLog)
        {
            // assume that if the given task id matches then this witness will be the same
            if (responseSendLog.IsSuccessful && responseSendLog.Data != null && responseSendLog.Data.TaskId == taskId && responseSendLog.Data.IsCanceled)
            {
                // the user has cancelled the job, to terminate whatever code we can
                return true;
            }

            return false;
        }

        /// <summary>
        /// Paper sizes come from the local PaperSizes list, not from the cloud.
        /// </summary>
        IList<SheetSize> ITaskServer.GetAllPaperSizes()
        {
            return PaperSizes.GetAll();
        }

        /// <summary>
        /// No request is made; version reporting happens through Register, which sends the version
        /// on every call.
        /// </summary>
        void ITaskServer.UpdateTaskServerVersion(string clarityVersion, string updateVersion)
        {
            // This is no longer a one-off server update command
        }

        /// <summary>
        /// Both of these members always throw NotSupportedException.
        /// </summary>
        ICollection<ServerContext> ITaskServer.RetrieveSuitableTaskWithSecurityContext(string versionNumber, bool enableUpgradeTasks, string securityContext)
        {
            throw new NotSupportedException("Security Context is not suppored in Cloud!");
        }

        ServerContext ITaskServer.GetTaskStatusDetailed(int taskId)
        {
            throw new NotSupportedException("No diagnostics supported in Cloud Task Servers!");
        }

        #endregion unsupported API calls

        #region class init methods

        /// <summary>
        /// Factory wrapper around the constructor; it makes no network calls.
        /// </summary>
        public static ITaskServer GetTaskManager(HostConfig hc, string PROCESSORNAME, Action<int> taskCancelAction)
        {
            return new CloudTaskManager(hc, PROCESSORNAME, taskCancelAction);
        }

        /// <summary>
        /// Returns a new StubSettingsProvider on each call; no instance is cached.
        /// </summary>
        public ISettingsManager GetSettingsMgr()
        {
            return new StubSettingsProvider();
        }

        /// <summary>
        /// Helper method to update the task status to Cancelled when the user wants to cancel an in-progress task
        /// </summary>
        /// <param name="id"></param>
        private void setCancelled(int id)
        {
            // Uses the Cancelled state, which follows the Cancelling state set by SetTaskKilled.
            RestRequest updateServerRequest = new RestRequest($"/Status/Cancelled/{id}", RestSharp.Method.Put);
            updateServerRequest.AddHeader("Authorization", "Bearer " + getCloudAuthenticationToken());

            var response = getRESTClient().Execute(updateServerRequest);

            checkResponse("SetTaskCancelled", updateServerRequest, response, HttpStatusCode.OK);
        }

        /// <summary>
        /// Returns TaskConfig if Register has already set it. Otherwise it reads the settings with
        /// ClarityCloudSettings.Read and keeps the result for later calls.
        /// </summary>
        private ClarityCloudSettings getTaskConfig()
        {
            if (TaskConfig != null)
            {
                return TaskConfig;
            }

            TaskConfig = ClarityCloudSettings.Read();

            return TaskConfig;
        }

        /// <summary>
        /// Get a cached security manager
        /// </summary>
        /// <returns></returns>
        private IServerAuthenticator getSecurityManager()
        {
            // The manager is created once per instance, so the config it sees is whichever
            // TaskConfig exists at the first token request. A later Register does not rebuild it.
            if (_securityManager != null)
            {
                return _securityManager;
            }

            _securityManager = SecurityManagerFactory.GetSecurityManager(getTaskConfig(), _hostConfig.HostName, _taskServerType);

            return _securityManager;
        }

        /// <summary>
        /// Ask the security manager for a token by sending our host configuration
        /// </summary>
        /// <returns></returns>
        private string getCloudAuthenticationToken()
        {
            // Called once per request, so each REST call asks the security manager for a token
            // with the host configuration.
            string token = getSecurityManager().SignIn(_hostConfig, true);

            if (!string.IsNullOrEmpty(token))
            {
                return token;
            }

            // A null or empty token throws ApplicationException, before any HTTP request is sent
            // by the caller.
            throw new ApplicationException("Failed to authorize username with Clarity Cloud!");
        }

        /// <summary>
        /// Gather up the pre-fetched task definitions (which we fill in actual parameters for) into a list to send to server
        /// We only send those that are applicable to 'Hybrid'
        /// </summary>
        /// <returns>list of tasks</returns>
        private IList<CloudTaskDefinition> getTaskDefinitions(List<PluginInfo> plugins)
        {
            // Collects property names the converter could not find, across all plugins, for one
            // error log after the mapping.
            IList<string> propsNotFound = new List<string>();

            // Each plugin is mapped first and then filtered, so the parameter conversion also runs
            // for plugins that are dropped. Only definitions whose platforms include "HYBRID" are
            // sent.
            List<CloudTaskDefinition> taskDefs = plugins.Select(x =>
            {
                CloudTaskDefinition tdf = new CloudTaskDefinition();
                tdf.taskType = x.Type;
                tdf.taskDisplayName = x.DisplayName;
                tdf.category = x.Category;
                tdf.configHeader = x.ConfigHeader;
                // Comma lists are upper-cased and trimmed. For example, "Desktop, Hybrid" becomes
                // ["DESKTOP", "HYBRID"], which passes the HYBRID filter.
                tdf.platforms = x.Platforms.ToUpper().Split(',').Select(p => p.Trim()).ToList();
                tdf.scope = x.Scopes.ToUpper().Split(',').Select(p => p.Trim()).ToList();
                tdf.configuration = TaskParameterConverter.TaskParametersAsJSON(x.Configuration, x.HasUserSpecificResources, ref propsNotFound);
                tdf.extensions = x.Extensions.ToUpper().Split(',').Select(p => p.Trim()).ToList();
                tdf.engine = x.GetEngine();

                return tdf;
            }
            ).Where(x => x.platforms.Contains("HYBRID")).ToList();

            // Missing properties are only logged; the definitions are still returned and sent.
            if (propsNotFound.Count > 0)
            {
                _log.Error($"{propsNotFound.Count} properties were not found on Task JSON : {string.Join(",", propsNotFound)}");
            }

            return taskDefs;
        }
        #endregion class init methods

    }
}
