/*
 * Creates tasks from task schedules and reads task status through the task server's REST API,
 * blocking callers on async HTTP calls. The token and user name sent as headers are only set by
 * GetTaskCreateApi, which signs in with the stored HostConfig and stores them in static fields
 * shared by all instances. The public synchronous methods pass the async ones to the base class's
 * RetryWithExponentialBackoffAsync and wait for the result. They return null on any exception
 * instead of throwing. All requests go through one static HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using Clarity.DistributedTasks.TaskService;
using Clarity.DistributedTasks.Proxies;
using System.Reflection;
using Clarity.DistributedTasks.Helpers;
using Clarity.DistributedTasks.Interfaces;
using System.Net;
using System.Threading.Tasks;

namespace Clarity.DistributedTasks
{
    internal class TaskSchedulerClient : RestClientBase, ITaskScheduler
    {
        private static log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A single HttpClient shared by all instances and every request in this class.
        /// </summary>
        protected static HttpClient _HttpClient = new HttpClient();

        private string _hostName;
        private bool _secure;

        // HACK to avoid having to either run a sync-over-async call in the base constructor
        // or convert all interfaces to be async - we let them create the interface in a static method and capture the token
        private static string _token = null;
        /// <summary>
        /// Static, so each call to GetTaskCreateApi overwrites the token, user and log callback for
        /// every existing instance as well.
        /// </summary>
        private static string _user = null;
        private static Action<string> _logF = null;

        public TaskSchedulerClient(string server, bool secure)
        {
            _hostName = server;
            _secure = secure;
        }

        /// <summary>
        /// Signs in when a HostConfig is stored for serverName and returns a client for its host
        /// and secure flag. The certificate result of FIPS setup is passed on to SignIn, and an
        /// empty token throws a SystemException. Without a HostConfig, the client targets
        /// serverName without SSL, and the static token and user keep whatever values they already
        /// had.
        /// </summary>
        public static ITaskScheduler GetTaskCreateApi(string serverName, TaskServerContracts.TaskServerProcessingTypes serverType, Action<string> log)
        {
            TaskSchedulerClient helper = null;
            // The log callback is stored before sign-in, so it is in place even when sign-in
            // throws.
            _logF = log;
            var hostConfig = HostConfig.GetHostConfig(serverName, (m) => _log.Info(m));
            if (hostConfig != null)
            {
                IServerAuthenticator sm = ServerManagerFactory.GetSecurityManager(hostConfig.HostName, hostConfig.Secure, serverType, null);
                bool hasCert = sm.SetupFIPSFromServerManifest(hostConfig.HostName, hostConfig.UserName, hostConfig.Secure);
                // HACK See above on _token
                var token = sm.SignIn(hostConfig, hasCert);
                if (string.IsNullOrEmpty(token))
                    throw new SystemException("The Stored HostConfig appears to have incorrect credentials for " + hostConfig.HostName);
                _token = token;
                _user = hostConfig.UserName;
                helper = new TaskSchedulerClient(hostConfig.HostName, hostConfig.Secure);
            }
            else
            {
                helper = new TaskSchedulerClient(serverName, false);
            }
            return helper;
        }

        /// <summary>
        /// Sends each message both to log4net at Info level and to the optional callback from
        /// GetTaskCreateApi.
        /// </summary>
        protected override void log(string msg)
        {
            _log?.Info(msg);
            _logF?.Invoke(msg);
        }

        /// <summary>
        /// Create one (or more) tasks given a task schedule id and return task id
        /// </summary>
        /// <param name="taskScheduleId"></param>
        /// <returns></returns>
        public IList<int> CreateTask(string taskScheduleId, string target = "", Dictionary<string, string> taskParameterOverrides = null)
        {
            // Returns the created task ids. Failures from CreateTaskAsync surface from Wait as an
            // AggregateException, and each of its flattened inner exceptions is logged. Any
            // failure returns null, so callers must check for null rather than catch.
            try
            {
                var task = RetryWithExponentialBackoffAsync(async () => await CreateTaskAsync(taskScheduleId, target, taskParameterOverrides));
                task.Wait();
                return task.Result;
            }
            catch (AggregateException ex)
            {
                string msg = "An aggregate exception was encountered while attempting to create the task: " + taskScheduleId;
                if (!string.IsNullOrEmpty(target))
                {
                    msg += ". Target = " + target;
                }
                log("Unexpected Aggregate exception: " + ex.Message);
                foreach (var iex in ex.Flatten().InnerExceptions)
                {
                    log("Inner Exception: " + iex.GetType().Name + ": " + iex.Message);
                }
                return null;
            }
            catch (Exception ex)
            {
                // Produces one line such as "Exception while attempting to create the task: 12.
                // Target = m.rvt. TypeName: message".
                string msg = "Exception while attempting to create the task: " + taskScheduleId;
                if (!string.IsNullOrEmpty(target))
                {
                    msg += ". Target = " + target + ". ";
                }
                else
                {
                    msg += ". ";
                }
                msg += ex.GetType().Name + ": " + ex.Message;
                log(msg);
                return null;
            }
        }

        /// <summary>
        /// Posts the options as JSON to /REST/Task/{taskScheduleId}/launchAndList and returns the
        /// task ids from the response body. SpecifiedModel is set only for a non-empty target and
        /// the overrides only when non-null; otherwise they keep whatever TaskRequestOptions starts
        /// with.
        /// </summary>
        internal async Task<IList<int>> CreateTaskAsync(string taskScheduleId, string target, Dictionary<string, string> taskParameterOverrides)
        {
            if (string.IsNullOrEmpty(taskScheduleId))
            {
                throw new ApplicationException("Unable to create a task with an empty task schedule id. Did you get it from the task parameter?");
            }

            TaskRequestOptions taskOptions = new TaskRequestOptions();

            if (!string.IsNullOrEmpty(target))
            {
                taskOptions.SpecifiedModel = target; 
            }

            if (taskParameterOverrides != null)
            {
                taskOptions.TaskParameterOverrides = taskParameterOverrides;
            }

            taskOptions.ValidateParameters();
            Uri launchUri = new Uri(RestUrlHelper.RestUrl(_hostName, _secure, $"/REST/Task/{taskScheduleId}/launchAndList"));
            log($"Calling Request '{launchUri}' with user '{_user}'");
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = launchUri,
                Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(taskOptions), Encoding.UTF8, "application/json"),
            };
            // The static token and user from GetTaskCreateApi authenticate the call, together with
            // this machine's name.
            request.Headers.Add("Token", _token);
            request.Headers.Add("UserName", _user);
            request.Headers.Add("MachineName", Environment.MachineName);

            using (var response = await _HttpClient.SendAsync(request).ConfigureAwait(false))
            {
                if (response.IsSuccessStatusCode)
                {
                    log("Reading results from response");
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(await response.Content.ReadAsStringAsync());
                }
                // Any error create exceptions
                else
                {
                    // Unsuccessful responses go to checkResponse with the expected status codes;
                    // if it returns, the method yields null.
                    checkResponse("CreateTask", request, response, new[] { HttpStatusCode.OK, HttpStatusCode.Created });

                    return null;
                }
            }
        }

        /// <summary>
        /// Get the status of each of the given tasks, keyed by task id
        /// </summary>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public IDictionary<int, DistributedTask> GetTaskStatuses(IList<int> taskIds)
        {
            // Any failure, including an AggregateException from Wait, is logged by its outer
            // message only and returns null.
            try
            {
                var task = RetryWithExponentialBackoffAsync(async () => await GetTaskStatusesAsync(taskIds));
                task.Wait();
                return task.Result;
            }
            catch (Exception ex)
            {
                log("Exception in GetTaskStatuses: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Converts each fetched task to a DistributedTask. An empty list makes no request and
        /// returns an empty dictionary. One id uses GET /REST/Task/{id}, while two or more go in a
        /// single POST to /REST/Task/BatchGet with the ids as a JSON array.
        /// </summary>
        public async Task<IDictionary<int, DistributedTask>> GetTaskStatusesAsync(IList<int> taskIds)
        {
            var statusReturned = new Dictionary<int, DistributedTask>();

            var count = taskIds.Count;
            if (count >= 1)
            {
                if (count == 1)
                {
                    // The loop runs exactly once, because this branch handles only a list of one
                    // id; its entry is keyed by the requested id.
                    foreach (var taskId in taskIds)
                    {
                        var request = new HttpRequestMessage(HttpMethod.Get, RestUrlHelper.RestUrl(_hostName, _secure, $"/REST/Task/{taskId}"));
                        request.Headers.Add("Token", _token);
                        request.Headers.Add("UserName", _user);
                        request.Headers.Add("MachineName", Environment.MachineName);

                        var response = await _HttpClient.SendAsync(request).ConfigureAwait(false);
                        try
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                var kTask = Newtonsoft.Json.JsonConvert.DeserializeObject<ScheduledTask>(await response.Content.ReadAsStringAsync());
                                statusReturned[taskId] = DistributedTask.CreateOnPremiseTask(kTask);
                            }
                            else
                            {
                                checkResponse("CreateTask", request, response, new[] { HttpStatusCode.OK });
                            }
                        }
                        finally
                        {
                            // Disposed in finally, so the response is released even if reading or
                            // converting the content throws.
                            response?.Dispose();
                        }
                    }
                }
                else
                {
                    var request = new HttpRequestMessage
                    {
                        Method = HttpMethod.Post,
                        RequestUri = new Uri(RestUrlHelper.RestUrl(_hostName, _secure, "/REST/Task/BatchGet")),
                        Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(taskIds), Encoding.UTF8, "application/json"),
                    };

                    request.Headers.Add("Token", _token);
                    request.Headers.Add("UserName", _user);
                    request.Headers.Add("MachineName", Environment.MachineName);

                    var response = await _HttpClient.SendAsync(request).ConfigureAwait(false);
                    try
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var content = await response.Content.ReadAsStringAsync();
                            var kTasks = Newtonsoft.Json.JsonConvert.DeserializeObject<IList<ScheduledTask>>(content);

                            // Entries are keyed by the Id of each returned task, so ids the server
                            // omits are absent, and a repeated Id keeps the last task.
                            foreach (var kTask in kTasks)
                            {
                                statusReturned[kTask.Id] = DistributedTask.CreateOnPremiseTask(kTask);
                            }
                        }
                        else
                        {
                            checkResponse("CreateTask", request, response, new[] { HttpStatusCode.OK });
                        }
                    }
                    finally
                    {
                        response?.Dispose();
                    }
                }
            }

            return statusReturned;
        }
    }
}
