/*
 * Acts as the client side of a central server for one task processor on this machine. The
 * constructors map the processor name to a processing type and build a SOAP task client, FIPS
 * settings and a service token; REST clients are made either up front or lazily on first use. Task
 * lifecycle, logging, queue and cleaning calls go through the SOAP client, wrapped in typed
 * delegates and passed to attemptCallWithRetry. Registration, alerts, disabled actions and project
 * models go over RestSharp, and metrics and tags go over _HttpClient. The in-flight upload counter
 * and the cached sign-in token are shared state, and GetProjects, SendEmail and
 * generateSecurityToken all need _hostConfig to be set.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using RestSharp;
using System.Linq;
using Clarity.Tasks.Helpers;
using Clarity.DistributedTasks.Helpers;
using System.Net;
using Telsavia.Tasks;
using ProjectItem = Telsavia.Tasks.RevitFile;
using Clarity.DistributedTasks.TaskService;
using Clarity.DistributedTasks.AdminService;
using Clarity.DistributedTasks.ProjectService;
using System.Net.Http;
using System.Threading.Tasks;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.Proxies;
using Microsoft.Win32;
using System.Diagnostics;
using System.Xml.Linq;
using System.Runtime.Caching;
using DriveInfo = System.IO.DriveInfo;
using static Clarity.DistributedTasks.TaskServerContracts;
using static Clarity.DistributedTasks.ProjectSystemFilter;

namespace Clarity.DistributedTasks
{
	///<summary>
	/// Manages interactions with the central server's task web services and the REST services used for
	/// registration, alerts, project data and metrics.
	/// </summary>
	internal class TaskManager : ManagerBase, ITaskServer, IDesignAutomationCallback, IDestinationFileUploader, IModelMetricsSender, ITaskServerStatusReporter
	{
		/// <summary>
		/// One static logger is shared by every instance and by the static helpers, named after the
		/// declaring type.
		/// </summary>
		private static ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Each constructor creates this when it is null. generateSecurityToken, GetProjects,
		/// SendEmail and GetFIPSEncryption read its FIPS flag, so it must hold a value before those
		/// calls.
		/// </summary>
		private FipsConfigurator _fipsManager;



		/// <summary>
		/// The host name the instance talks to: the caller's string in one constructor and the
		/// HostConfig's HostName in the other. Lazy REST clients fall back to it when given no
		/// host.
		/// </summary>
		private readonly string _server;
		private TaskServiceClient _soapService;
		/// <summary>
		/// Built at most once by getRestFileUpload. The host and SSL flag of that first call stay
		/// fixed for the life of the instance.
		/// </summary>
		private ArtifactUploader _restFileUpload;
		/// <summary>
		/// Built at most once by getRestSharpClient. Its base URL is fixed by UseSSL and the host
		/// at the moment of that first call.
		/// </summary>
		private RestClient _restClient;
		/// <summary>
		/// Needed to sign in and to build the metric and tag URLs. The string constructor takes it
		/// from checkForceFips, the other from the caller.
		/// </summary>
		private HostConfig _hostConfig;
		/// <summary>
		/// Sign-in token filled by generateSecurityToken on first need and then reused by
		/// GetProjects and SendEmail without being refreshed.
		/// </summary>
		private string _securityToken;

		private string _processorName;
		private readonly TaskServerProcessingTypes _taskServerType;
		private readonly string _myServerName = System.Environment.MachineName;
		/// <summary>
		/// Number of asynchronous uploads started but not yet finished. It is always changed under
		/// lock(this), because completion handlers may run on other threads.
		/// </summary>
		private int _activeUploads;


		private TaskServerConfig _config;
		/// <summary>
		/// Always OnPremise for this class, whatever host or processor it was built with.
		/// </summary>
		public TaskServerLocation TaskServerLocation { get { return TaskServerLocation.OnPremise; } }
		public string CentralServer { get { return _server; } }
		public string ProcessorName { get { return _processorName; } }
		public int RecentExceptions { get { return _recentExceptions; } }
		public int ActiveUploads { get { return _activeUploads; } }
		public TaskServerProcessingTypes TaskServerType { get { return _taskServerType; } }
		public bool UseSSL { get; set; }
		public string ServerName
		{
			get { return _myServerName; }
		}

		private ISettingsManager _serverSettingsMgr;
		private IMetadataMapper _metadataMapping;
		public ISettingsManager GetSettingsMgr()
		{
			return this._serverSettingsMgr;
		}

		public IMetadataMapper GetMetadataMappingMgr()
		{
			return this._metadataMapping;
		}

		public TaskServerConfig TaskConfig
		{
			get { return _config; }
		}

		/// <summary>
		/// Goes through GetFIPSEncryption, so reading it throws ApplicationException when the
		/// configurator has no FIPS value yet.
		/// </summary>
		public bool FIPSEnabled
		{
			get { return GetFIPSEncryption(); }
		}

		/// <summary>
		/// Processor names are matched case-insensitively against the enum names. For example
		/// "clarityWINDOWStaskserver" picks ClarityWindowsTaskServer, and any other name, such as
		/// "Worker1", falls to ClarityRevitTaskServer. needsRestSharp false skips both REST
		/// clients, which are then built lazily on first use.
		/// </summary>
		private TaskManager(string centralServer, string processorName, bool needsRestSharp = true)
		{
			_server = centralServer;
			_processorName = processorName;
			if (_processorName.ToLower() == TaskServerProcessingTypes.ClarityCloudTaskServer.ToString().ToLower())
			{
				_taskServerType = TaskServerProcessingTypes.ClarityCloudTaskServer;
			}
			else if (_processorName.ToLower() == TaskServerProcessingTypes.ClarityWindowsTaskServer.ToString().ToLower())
			{
				_taskServerType = TaskServerProcessingTypes.ClarityWindowsTaskServer;
			}
			else
			{
				_taskServerType = TaskServerProcessingTypes.ClarityRevitTaskServer;
			}


			// With a saved HostConfig, SOAP and REST use its HostName and Secure flag. Without one
			// they use the raw centralServer string over plain http.
			var config = HostConfig.GetHostConfig(centralServer, (m) => _log.Info(m));

			string myHostName = centralServer;

			if (config != null)
			{
				_log.Info("Found matching host: " + config.HostName);
				_soapService = ServiceClientFactory.CreateTasks(config.HostName, config.Secure);
				myHostName = config.HostName;
				if (needsRestSharp)
					getRestFileUpload(myHostName, config.Secure);
			}
			else
			{
				_log.Info("NOTE: did not find matching HostConfig for " + centralServer);
				_soapService = ServiceClientFactory.CreateTasks(centralServer, false);
				if (needsRestSharp)
					getRestFileUpload(centralServer, false);
			}
			// UseSSL is set only after the upload client was built with an explicit ssl argument.
			// getRestSharpClient below reads UseSSL, so it has to stay after this step or its URL
			// would use the wrong scheme.
			UseSSL = false;
			if (config != null)
				UseSSL = config.Secure;

			if (needsRestSharp)
				getRestSharpClient(myHostName);


			// A new instance always has a null field, so this always creates the configurator
			// here.
			if (_fipsManager == null)
				_fipsManager = new FipsConfigurator();
			// checkForceFips may fill _config through the ref argument. The host config it returns
			// is what token generation and the metric URLs use.
			_hostConfig = _fipsManager.checkForceFips(centralServer, ref _config);

			// Generated once per instance; every SOAP call below passes this same _token.
			_token = ServiceTokenHelper.GenerateServiceToken();

			// The settings client gets generateSecurityToken as a callback, so it can sign in on
			// demand with this instance's host config and FIPS state.
			_serverSettingsMgr = new ServerSettingsClient(this._server, UseSSL, _hostConfig, _fipsManager, this.generateSecurityToken);
			_metadataMapping = new MetadataMapping(_server, UseSSL);

			// This subscription keeps _activeUploads in step with SOAP upload completions and
			// cancellations.
			_soapService.UploadFileCompleted += new Action<object, AsyncCompletedEventArgs>(_service_UploadFileCompleted);

		}

		/// <summary>
		/// Built from a known HostConfig: no REST client is made here, so both are created lazily
		/// on first use with _server as host. _config is read from TaskServerConfig.Read rather
		/// than from checkForceFips.
		/// </summary>
		private TaskManager(HostConfig config, string processorName)
		{
			_server = config.HostName;
			_processorName = processorName;
			if (_processorName.ToLower() == TaskServerProcessingTypes.ClarityCloudTaskServer.ToString().ToLower())
			{
				_taskServerType = TaskServerProcessingTypes.ClarityCloudTaskServer;
			}
			else if (_processorName.ToLower() == TaskServerProcessingTypes.ClarityWindowsTaskServer.ToString().ToLower())
			{
				_taskServerType = TaskServerProcessingTypes.ClarityWindowsTaskServer;
			}
			else
			{
				_taskServerType = TaskServerProcessingTypes.ClarityRevitTaskServer;
			}

			_soapService = ServiceClientFactory.CreateTasks(config.HostName, config.Secure);

			if (_fipsManager == null)
				_fipsManager = new FipsConfigurator();
			// FIPS is set from the server manifest before the token and settings client, which
			// depend on the FIPS state.
			_fipsManager.setupFIPSFromServerManifest(_server, config);

			_config = TaskServerConfig.Read();

			_token = ServiceTokenHelper.GenerateServiceToken();

			_hostConfig = config;
			// Taken from the config before the REST clients exist, so their lazily built URLs use
			// the same scheme as the SOAP client.
			UseSSL = config.Secure;
			_serverSettingsMgr = new ServerSettingsClient(this._server, UseSSL, _hostConfig, _fipsManager, this.generateSecurityToken);
			_metadataMapping = new MetadataMapping(_server, UseSSL);

			_soapService.UploadFileCompleted += new Action<object, AsyncCompletedEventArgs>(_service_UploadFileCompleted);
		}





		/// <summary>
		/// Direct path for callers that already hold a HostConfig and a processor name; no lookup
		/// or fallback.
		/// </summary>
		public static TaskManager GetTaskManager(HostConfig hc, string processorName)
		{
			return new TaskManager(hc, processorName);
		}
		/// <summary>
		/// Looks up a saved HostConfig for the name. On a match it uses the HostConfig constructor
		/// with the ClarityRevitTaskServer type. Otherwise it reports to the optional log callback
		/// and uses the string constructor, which builds both REST clients at once.
		/// </summary>
		public static TaskManager GetTaskManager(string serverName, Action<string> log = null)
		{
			var hostConfig = HostConfig.GetHostConfig(serverName, (m) => _log.Info(m));

			if (hostConfig != null)
			{
				return new TaskManager(hostConfig, TaskServerProcessingTypes.ClarityRevitTaskServer.ToString());
			}
			var otherMessage = string.Format("Unable to find Task Configuration with matching hostname: {0} to create TaskManager.", serverName);
			if (log != null)
				log(otherMessage);

			return new TaskManager(serverName, TaskServerProcessingTypes.ClarityRevitTaskServer.ToString(), true);

		}

		/// <summary>
		/// Builds the HostConfig from the name and flag, so the HostConfig constructor is the
		/// branch that runs and the SSL choice comes from the caller.
		/// </summary>
		public static TaskManager GetTaskManager(string serverName, bool UseSSL, Action<string> log = null)
		{
			var hostConfig = new HostConfig() { HostName = serverName, Secure = UseSSL };

			if (hostConfig != null)
			{
				return new TaskManager(hostConfig, TaskServerProcessingTypes.ClarityRevitTaskServer.ToString());
			}
			var otherMessage = string.Format("Unable to find Task Configuration with matching hostname: {0} to create TaskManager.", serverName);
			if (log != null)
				log(otherMessage);

			return new TaskManager(serverName, TaskServerProcessingTypes.ClarityRevitTaskServer.ToString(), true);

		}


		/// <summary>
		/// Same lookup as the two-argument overload but keeps the caller's processor name. When no
		/// match is found it writes the message to Trace and to the optional log.
		/// </summary>
		public static TaskManager GetTaskManager(string serverName, string processorName, Action<string> log = null)
		{
			var hostConfig = HostConfig.GetHostConfig(serverName, (m) => _log.Info(m));
			if (hostConfig != null)
			{
				return new TaskManager(hostConfig, processorName);
			}
			else
			{
				var otherMessage = string.Format("Unable to find Task Configuration with matching hostname: {0} to create TaskManager.", serverName);
				System.Diagnostics.Trace.WriteLine(otherMessage);
				if (log != null)
					log(otherMessage);

				return new TaskManager(serverName, processorName, true);
			}
		}



		private RestClient getRestSharpClient(string hostName = "")
		{
			if (_restClient != null) return _restClient;

			var host = hostName;
			if (string.IsNullOrEmpty(host))
				host = this._server;

			_restClient = new RestClient($"http{(UseSSL ? "s" : "")}://{host}/CentralServerWebServices");

			return _restClient;
		}


		/// <summary>
		/// An explicit ssl value overrides UseSSL, which lets the string constructor choose the
		/// scheme before UseSSL is assigned. As with the REST client, only the first call's
		/// arguments count.
		/// </summary>
		private ArtifactUploader getRestFileUpload(string hostName = "", bool? ssl = null)
		{
			if (_restFileUpload != null) return _restFileUpload;
			var host = hostName;
			var useSsl = UseSSL;
			if (ssl.HasValue)
				useSsl = ssl.Value;

			if (string.IsNullOrEmpty(host))
				host = this._server;

			_restFileUpload = new ArtifactUploader(host, useSsl);

			return _restFileUpload;
		}

		/// <summary>
		/// Posts this machine's processor details with a fresh service token header. OK and Created
		/// both count as success. Other statuses are only logged, with body size and body when
		/// RestSharp reports an exception, so a failed registration never throws to the caller.
		/// </summary>
		public void Register(SessionInfo taskServerSpecs, TaskServerConfig config, List<PluginInfo> plugins)
		{

			// A null config becomes default settings so that addOtherTaskServerInfo can read its
			// fields.
			if (config == null) config = new TaskServerConfig();

			_log.Info("About to register " + this._myServerName + "/" + this._processorName + " onto " + this._server);
			if (plugins != null)
				_log.Info($"Registering {plugins.Count} plugins");

			var reg = new ProcessorServerDetails(_myServerName, _processorName);
			reg.Plugins = plugins;
			reg.ClarityVersion = taskServerSpecs.ClarityVersion;
			reg.UpdateVersion = taskServerSpecs.UpdateVersion;
			reg.Office = config.Office;
			reg.TimeZone = TimeZoneInfo.Local.ToString();

			// Drive, memory, version and login details are added here; a failure there is logged
			// and the registration still goes out.
			addOtherTaskServerInfo(reg, config);

			var request = new RestRequest("/REST/TaskServer", Method.Post);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			request.RequestFormat = DataFormat.Json;
			request.AddJsonBody(reg);

			var restClient = getRestSharpClient();
			var response = restClient.Execute(request);
			if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Created)
			{
				_log.Error("Error when attempting to Post a TaskServer: " + response.StatusCode.ToString() + ": " + response.Content);
				if (response.ErrorException != null)
				{
					_log.Error("Error Exception:", response.ErrorException);
					_log.Error("Server: " + response.Server);
					_log.Error("Response URI: " + response.ResponseUri);
					_log.Error("Request: " + response.Request.Resource);
					string json = JsonConvert.SerializeObject(reg);
					_log.Error("Body Size:" + json.Length);
					_log.Error("Body: " + JsonConvert.SerializeObject(reg));
				}
			}
			else
			{
				_log.Info("Task Server Register: " + response.StatusDescription);
			}

		}
		public void UpdateTaskServerStatus(string status)
		{
			// The processor is named by machine name plus _processorName, the same pair used at
			// registration.
			var updateStatus = new FourStrings<ScheduledTask>(_soapService.UpdateTaskServerStatus);
			attemptCallWithRetry(2, 100, updateStatus, _token, _myServerName, _processorName, status);
		}

		/// <summary>
		/// Queries the registration for this machine and processor. A transport failure throws. 404
		/// returns null, meaning not registered. Any other non-OK status throws. An empty list
		/// returns null. With several matches a warning is logged and the first one's plugins are
		/// returned.
		/// </summary>
		public IList<PluginInfo> LookupRegistration()
		{

			var request = new RestRequest("/REST/TaskServer", Method.Get);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			request.AddQueryParameter("server", _myServerName);
			request.AddQueryParameter("processor", _processorName);

			var restClient = getRestSharpClient();
			var response = restClient.Execute<List<ProcessorServerDetails>>(request);
			if (response.ResponseStatus != ResponseStatus.Completed)
			{
				_log.Error("LookupRegistration Error: " + response.ResponseStatus.ToString(), response.ErrorException);
				throw new ApplicationException("Unable to call LookupRegistration: " + response.ResponseStatus.ToString());
			}
			if (response.StatusCode == HttpStatusCode.NotFound)
			{
				_log.Info("Task Server Registration Not Found for " + this._myServerName + "/" + this._processorName + ". May be ok." + response.Content);
				return null;
			}
			if (response.StatusCode != HttpStatusCode.OK)
			{
				_log.Error("LookupRegistration Response: " + response.StatusCode.ToString());
				throw new ApplicationException("Unable to call LookupRegistration. " + response.StatusDescription);
			}

			if (response.Data == null || response.Data.Count == 0)
			{
				_log.Warn("No data returned from LookupRegistration?");
				return null;
			}
			if (response.Data.Count > 1)
			{
				_log.Warn("More than one returned from LookupRegistration???");
			}

			return response.Data.First().Plugins;
		}





		/// <summary>
		/// Passing an empty processor name asks for tasks of every processor on this machine. No
		/// tasks gives null rather than an empty list, so callers must check for null.
		/// </summary>
		public IList<DistributedTask> RetrieveMyTasks(bool allProcessorsOnServer = false)
		{
			var retrieveMeyTasks = new ThreeStringsGivesArray<ScheduledTask>(_soapService.RequestMyTasks);
			var tasks = attemptCallWithRetry(2, 100, retrieveMeyTasks, _token, System.Environment.MachineName, allProcessorsOnServer ? "" : _processorName) as ScheduledTask[];
			if (tasks == null || tasks.Length == 0)
				return null;

			var result = new List<DistributedTask>();
			foreach (var t in tasks)
			{
				result.Add(DistributedTask.CreateOnPremiseTask(t));
			}

			return result;
		}

		/// <summary>
		/// Unlike most lookups here, no data gives an empty array instead of null.
		/// </summary>
		public string[] GetProjectOffices()
		{
			var projectOfficesFunc = new GivesArray<string>(_soapService.GetProjectOffices);
			var tasks = attemptCallWithRetry(2, 100, projectOfficesFunc, _token) as string[];
			if (tasks == null || tasks.Length == 0)
				return new string[0];

			return tasks;
		}

		/// <summary>
		/// The admin client is created before the HostConfig check. A missing HostConfig throws
		/// SystemException, which the catch logs at warn level and rethrows unchanged. The sign-in
		/// token is cached in _securityToken and reused on later calls.
		/// </summary>
		public ProjectInfo2[] GetProjects()
		{
			try
			{
				var admin = ServiceClientFactory.CreateAdmin(_server, UseSSL);

				if (this._hostConfig == null)
					throw new SystemException("No HostConfig was supplied - needed for security purposes!");
				this._fipsManager.setupFIPSFromServerManifest(this._server, this._hostConfig);
				if (string.IsNullOrEmpty(this._securityToken))
					this._securityToken = this.generateSecurityToken();
				var securityInfo = new AdminRequestHeader()
				{
					UserName = this._hostConfig.UserName,
					MachineName = Environment.MachineName,
					Token = this._securityToken,
				};

				var projects = admin.GetAllProjects(securityInfo);
				if (projects == null)
					return new ProjectInfo2[0];

				return projects;
			}
			catch (Exception ex)
			{
				_log.Warn("Error retrieving projects", ex);
				throw;
			}
		}

		/// <summary>
		/// Null when the service returns no task for the id; otherwise the SOAP task is wrapped as
		/// an on-premise task.
		/// </summary>
		public DistributedTask GetTaskStatusDetailed(Int32 taskId)
		{
			var statusDetailed = new GetObjectById<ScheduledTask>(_soapService.GetTaskStatusDetailed);
			var task = attemptCallWithRetry(2, 100, statusDetailed, _token, taskId) as ScheduledTask;
			if (task != null)
				return DistributedTask.CreateOnPremiseTask(task);
			return null;
		}

		/// <summary>
		/// Null when the service has no post action for the id.
		/// </summary>
		public TaskPostAction GetTaskPostAction(Int32 taskId)
		{
			var taskCall = new LookupObjectById<TaskParameterSet>(_soapService.LookupPostAction);
			var task = attemptCallWithRetry(2, 100, taskCall, _token, taskId) as TaskParameterSet;
			if (task != null)
				return new TaskPostAction(task);

			return null;
		}
		/// <summary>
		/// Each server task is reduced to a ProjectSystemTask that the filter can prune in place by
		/// ref. If the filter reports NoFilteringOrNoneApply, every server task is returned
		/// unchanged. Otherwise the remaining ids are mapped back to their SOAP tasks. No tasks
		/// from the server gives null, but filtering everything out gives an empty list.
		/// </summary>
		public ICollection<DistributedTask> RetrieveSuitableTasks(string projectSystemFilter = "", bool allowUpgrade = false)
		{

			var result = new List<DistributedTask>();
			var retrieveTasks = new ThreeStringsGivesArray<ScheduledTask>(_soapService.RequestTasks);
			var allTasks = attemptCallWithRetry(2, 100, retrieveTasks, _token, _myServerName, _processorName) as ScheduledTask[];

			if (allTasks == null || allTasks.Length == 0) return null;

			var availableTasks = allTasks.Select(x => new ProjectSystemTask(x.Id, x.Scope.ToString(), x.ProjectSystem, x.TargetType, x.TypeName)).ToList();

			if (ProjectSystemFilter.FilterByProjectSystemVersion(projectSystemFilter, this._taskServerType, allowUpgrade, ref availableTasks) == RetrieveOption.NoFilteringOrNoneApply)
			{
				foreach (var t in allTasks)
				{
					result.Add(DistributedTask.CreateOnPremiseTask(t));
				}
				return result;
			}
			if (_log != null)
				_log.Debug($"Filtering returned {availableTasks.Count} available tasks");

			foreach (var pst in availableTasks)
			{
				// The ids come from allTasks itself, so each lookup finds the task that produced
				// the filtered entry.
				result.Add(DistributedTask.CreateOnPremiseTask(allTasks.FirstOrDefault(x => x.Id == pst.Id)));
			}
			return result;
		}

		public ICollection<DistributedTask> RetrieveSuitableTaskWithSecurityContext(string projectSystemFilter, bool allowUpgrade, string securityContextName)
		{
			var result = new List<DistributedTask>();
			var fqn = Environment.UserDomainName + "\\" + Environment.UserName;

			var retrieveTasks = new FiveStringsGivesArray<ScheduledTask>(_soapService.RequestTasksWithSecurityContext);

			var allTasks = attemptCallWithRetry(2, 1000, retrieveTasks, _token, _myServerName, _processorName, securityContextName, fqn) as ScheduledTask[];
			if (allTasks == null || allTasks.Length == 0) return null;

			var availableTasks = allTasks.Select(x => new ProjectSystemTask(x.Id, x.Scope.ToString(), x.ProjectSystem, x.TargetType, x.TypeName)).ToList();

			if (ProjectSystemFilter.FilterByProjectSystemVersion(projectSystemFilter, this._taskServerType, allowUpgrade, ref availableTasks) == RetrieveOption.NoFilteringOrNoneApply)
			{
				foreach (var t in allTasks)
				{
					result.Add(DistributedTask.CreateOnPremiseTask(t));
				}
				return result;
			}
			if (_log != null)
				_log.Debug($"Filtering returned {availableTasks.Count} available tasks");

			foreach (var pst in availableTasks)
			{
				result.Add(DistributedTask.CreateOnPremiseTask(allTasks.FirstOrDefault(x => x.Id == pst.Id)));
			}
			return result;
		}

		/// <summary>
		/// Sends only the ids and returns the subset the server reports as claimed, mapped back to
		/// the caller's objects. For example, asking for 4, 7 and 9 with 7 and 9 claimed returns
		/// those two tasks. Ids the caller did not offer are logged and dropped, and an empty
		/// outcome gives null.
		/// </summary>
		public ICollection<DistributedTask> ClaimTasks2(ICollection<DistributedTask> tasksToClaim, Int32 processId, String journalFile)
		{
			if (tasksToClaim == null)
				throw new ArgumentNullException("tasksToClaim");

			int[] idArray = tasksToClaim.Select(t => t.Id).ToArray();
			var call = new OddballSignature2<Int32[]>(_soapService.ClaimTasks2);
			var claimedTasksList = attemptCallWithRetry(2, 100, call, _token, _myServerName, _processorName, (processId == 0) ? 0 : processId, journalFile, idArray) as Int32[];
			if (claimedTasksList == null || claimedTasksList.Length == 0)
				return null;

			var result = new List<DistributedTask>();
			foreach (var id in claimedTasksList)
			{
				var t = tasksToClaim.FirstOrDefault(x => x.Id == id);
				if (t == null)
					_log.Error("Error - received a task that wasn't claimed? Id=" + id);
				else
					result.Add(t);
			}

			return result.Count == 0 ? null : result;
		}

		/// <summary>
		/// The object from attemptCallWithRetry is unboxed to bool, so the delegate's result must
		/// be a boxed bool.
		/// </summary>
		public bool SetTaskInProgress(DistributedTask t)
		{
			var tt = t.GetInternalOnPremiseTask();
			var setInProgress = new OneStringAndObject<ScheduledTask>(_soapService.SetTaskInProgress);
			var retVal = attemptCallWithRetry(2, 100, setInProgress, _token, tt);
			return (bool)retVal;
		}

		/// <summary>
		/// Sends the whole internal task object, as SetTaskInProgress and SetTaskInErrored do. The
		/// skip, reset and kill calls send only its Id.
		/// </summary>
		public bool SetTaskCompleted(DistributedTask t)
		{
			var tt = t.GetInternalOnPremiseTask();
			var setCompleted = new OneStringAndObject<ScheduledTask>(_soapService.SetTaskCompleted);

			var retVal = attemptCallWithRetry(2, 100, setCompleted, _token, tt);
			return (bool)retVal;
		}

		public bool SetTaskSkipped(DistributedTask t)
		{
			var tt = t.GetInternalOnPremiseTask();
			var setSkipped = new StringAndIdBoolRet<ScheduledTask>(_soapService.SetTaskSkipped);
			var retVal = attemptCallWithRetry(2, 100, setSkipped, _token, tt.Id);
			return (bool)retVal;
		}

		public bool SetTaskInErrored(DistributedTask t)
		{
			var tt = t.GetInternalOnPremiseTask();
			var setInErrored = new OneStringAndObject<ScheduledTask>(_soapService.SetTaskErrored);
			var retVal = attemptCallWithRetry(2, 100, setInErrored, _token, tt);
			return (bool)retVal;
		}

		public bool ResetTaskToNew(DistributedTask t)
		{
			var tt = t.GetInternalOnPremiseTask();
			var resetToNew = new StringAndIdBoolRet<ScheduledTask>(_soapService.ResetTaskToNew);
			var retVal = attemptCallWithRetry(2, 100, resetToNew, _token, tt.Id);
			return (bool)retVal;
		}

		public bool SetTaskKilled(DistributedTask t)
		{
			var tt = t.GetInternalOnPremiseTask();
			var setInKilled = new StringAndIdBoolRet<ScheduledTask>(_soapService.SetTaskKilled);
			var retVal = attemptCallWithRetry(2, 100, setInKilled, _token, tt.Id);
			return (bool)retVal;
		}

		/// <summary>
		/// Tries the cloud completion call with the report's completion time and the report
		/// serialized to JSON. Any exception, including one from a null report, falls back to the
		/// plain SetTaskCompleted, so the result may come from either path.
		/// </summary>
		public bool SetDesignAutomationTaskCompleted(DistributedTask t, CloudTaskReport wit)
		{

			var tt = t.GetInternalOnPremiseTask();
			var setBIM360AutomationTaskCompleted = new OneStringAndObjectCloudTask<ScheduledTask>(_soapService.SetCloudTaskCompleted);

			var result = false;
			try
			{
				result = (bool)attemptCallWithRetry(2, 100, setBIM360AutomationTaskCompleted, _token, tt, wit.getTimeCompleted(), JsonConvert.SerializeObject(wit));
			}
			catch (Exception)
			{
				_log.Info("Missing method: SetCloudTaskCompleted.  Reverting to legacy SetTaskCompleted.");
				return this.SetTaskCompleted(t);
			}
			return result;
		}

		/// <summary>
		/// Same fallback pattern as the completed case: a bare catch sends any failure to
		/// SetTaskInErrored.
		/// </summary>
		public bool SetDesignAutomationTaskErrored(DistributedTask t, CloudTaskReport wit)
		{

			var tt = t.GetInternalOnPremiseTask();
			var setBIM360AutomationTaskErrored = new OneStringAndObjectCloudTask<ScheduledTask>(_soapService.SetCloudTaskErrored);

			var result = false;
			try
			{
				result = (bool)attemptCallWithRetry(2, 100, setBIM360AutomationTaskErrored, _token, tt, wit.getTimeCompleted(), JsonConvert.SerializeObject(wit));
			}
			catch
			{
				_log.Info("Missing method: SetCloudTaskInErrored.  Reverting to legacy SetTaskInErrored.");
				return this.SetTaskInErrored(t);
			}
			return result;
		}

		/// <summary>
		/// This is a client side call to
		/// GET /REST/TaskServer/DisabledPostTaskActions
		/// to retrieve a list of the disabled post task actions
		/// </summary>
		/// <returns></returns>
		public IList<string> GetDisabledPostTaskActions()
		{

			// Returns null when the call fails, after logging the status and exception; callers
			// cannot tell this from an absent list.
			var request = new RestRequest("/REST/TaskServer/DisabledPostTaskActions", Method.Get);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());

			var restClient = getRestSharpClient();
			var restResponse = restClient.Execute<List<string>>(request);

			if (!restResponse.IsSuccessful)
				_log.Error("Unable to retrieve disabled post task actions from host? " + restResponse.StatusCode.ToString() + " / " + restResponse.ErrorException);
			else
				return restResponse.Data;

			return null;
		}

		/// <summary>
		/// This is a client-side call to 
		/// POST /REST/TaskServer/id/alert
		/// to initiate the sending of an alert for a 
		/// task server.
		/// </summary>
		/// <param name="alert"></param>
		public void SendTaskServerAlert(ServerAlert alert)
		{
			// Works in two steps: a GET finds this machine and processor's registered id, then the
			// alert is posted to that id. A failed lookup logs and returns silently. An empty
			// result or an id of zero or less throws. The status of the post is only logged.
			var request = new RestRequest("/REST/TaskServer", Method.Get);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			request.AddQueryParameter("server", this._myServerName);
			request.AddQueryParameter("processor", this._processorName);

			request.RequestFormat = DataFormat.Json;

			var restClient = getRestSharpClient();
			var restResponse = restClient.Execute<List<ProcessorServer>>(request);
			if (!restResponse.IsSuccessful)
			{
				_log.Error("Unable to retrieve myself as a Task Server Entry? " + restResponse.StatusCode.ToString() + " / " + restResponse.ErrorException);
				return;
			}

			if (restResponse.Data == null || restResponse.Data.Count == 0)
				throw new ApplicationException("Empty task server data returned? Am I not registered?");

			var taskServerId = restResponse.Data.First().Id;
			if (taskServerId <= 0)
				throw new ApplicationException("Error retrieving task server id?");

			var request2 = new RestRequest("/REST/TaskServer/" + taskServerId + "/alert", Method.Post);
			request2.AddJsonBody(alert);
			request2.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());

			var restResponse2 = restClient.Execute(request2);

			_log.Info("Sent task server alert to host. Result: " + restResponse2.StatusCode.ToString());
		}
		/// <summary>
		/// This is a client side call to communicate the file server
		/// root folder for this task's output so it can be reported to the user
		/// and also (potentially) used to send further tasks to the same 
		/// file server.
		/// </summary>
		/// <param name="taskId"></param>
		/// <param name="folder"></param>
		public void SendOutputFolderRoot(int taskId, string folder)
		{
			// The body is built by hand. JsonConvert.ToString adds quotes and escapes, so folder
			// C:\out becomes { "OutputRootFolder":"C:\\out"}. The response status is only logged.
			var request = new RestRequest($"/REST/Task/{taskId}/outputrootfolder", Method.Post);

			var bodyString = "{ \"OutputRootFolder\":" + JsonConvert.ToString(folder) + "}";

			request.AddJsonBody(bodyString);

			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());

			var restClient = getRestSharpClient();
			var restResponse = restClient.Execute(request);

			_log.Info($"Sent task {taskId} output root folder {folder} to host. Result: " + restResponse.StatusCode.ToString());
		}


		#region Cleaning

		/// <summary>
		/// Rejects a null or empty relative path before mapping the destination, so a bad
		/// destination is reported only for a valid path.
		/// </summary>
		public void CleanUploadLocation(UploadDestinationEnum destination, string folderRelativePath)
		{
			if (string.IsNullOrEmpty(folderRelativePath))
				throw new ArgumentException("Empty or null folder path", "folderRelativePath");

			var dest = convertDestination(destination);
			var deleteFolder = new CleanFolderDelegate(_soapService.CleanFileFolder);
			attemptCallWithRetry(2, 1000, deleteFolder, _token, dest, folderRelativePath);

		}
		#endregion

		#region Uploading
		/// <summary>
		/// Every file is checked before any upload starts, so a missing file aborts the batch with
		/// nothing sent. Each file is read whole into memory and sent under the relative target
		/// joined with its file name, for example target "proj\out" and C:\tmp\a.dat give
		/// "proj\out\a.dat".
		/// </summary>
		void IDestinationFileUploader.UploadFiles(UploadDestinationEnum destination, string[] filenames, string targetPathName)
		{
			if (targetPathName == null)
				throw new ArgumentNullException("targetRelativePath");
			if (filenames == null)
				throw new ArgumentNullException("filenames");
			if (Path.IsPathRooted(targetPathName))
				throw new ArgumentException("targetRelativePath may not be absolute path'd");

			foreach (var f in filenames)
			{
				if (f == null)
					throw new ArgumentNullException("filename");
				if (!File.Exists(f))
					throw new ArgumentException("File: " + f + " does not exist!");
			}

			var dest = convertDestination(destination);

			var uploadFile = new FileUploadDelegate(_soapService.UploadFile);

			foreach (var f in filenames)
			{
				_log.Info("Uploading File: " + f);
				byte[] fileContents = File.ReadAllBytes(f);

				if (_log.IsDebugEnabled)
					_log.Debug("File Size: " + fileContents.LongLength);

				var uploadPath = Path.Combine(targetPathName, Path.GetFileName(f));
				// Uploads pass 5 and 2000 to attemptCallWithRetry, more than the 2 and 100 used by
				// the status calls.
				attemptCallWithRetry(5, 2000, uploadFile, _token, dest, fileContents, uploadPath);
			}
		}

		/// <summary>
		/// Same checks as UploadFiles, but each file gets its own FileUploader over the SOAP client
		/// and the method returns after starting them. The counter goes up after each Start.
		/// action_OnCancelDownload and _service_UploadFileCompleted bring it down.
		/// </summary>
		void IDestinationFileUploader.UploadFilesAsync(UploadDestinationEnum destination, string[] filenames, string targetPathName)
		{
			if (targetPathName == null)
				throw new ArgumentNullException("targetRelativePath");
			if (filenames == null)
				throw new ArgumentNullException("filenames");
			if (Path.IsPathRooted(targetPathName))
				throw new ArgumentException("targetRelativePath may not be absolute path'd");

			foreach (var f in filenames)
			{
				if (f == null)
					throw new ArgumentNullException("filename");
				if (!File.Exists(f))
					throw new ArgumentException("File: " + f + " does not exist!");
			}
			var dest = convertDestination(destination);
			foreach (var f in filenames)
			{
				var info = new FileInfo(f);
				_log.Info("Uploading File: " + f + " (Size: " + info.Length + ")");

				var resultPath = Path.Combine(targetPathName, Path.GetFileName(f));
				var fsc = new FileUploader(5, 2000, _soapService, f, dest, resultPath);
				fsc.OnCancelDownload += action_OnCancelDownload;
				fsc.Start();

				lock (this)
					_activeUploads++;
			}
		}

		/// <summary>
		/// Synchronous like UploadFiles, but it sends through the REST ArtifactUploader with the
		/// same delegate shape and arguments.
		/// </summary>
		void IDestinationFileUploader.UploadFilesInChunks(UploadDestinationEnum destination, string[] filenames, string targetPathName)
		{
			if (targetPathName == null)
				throw new ArgumentNullException("targetRelativePath");
			if (filenames == null)
				throw new ArgumentNullException("filenames");
			if (Path.IsPathRooted(targetPathName))
				throw new ArgumentException("targetRelativePath may not be absolute path'd");

			foreach (var f in filenames)
			{
				if (f == null)
					throw new ArgumentNullException("filename");
				if (!File.Exists(f))
					throw new ArgumentException("File: " + f + " does not exist!");
			}

			var dest = convertDestination(destination);

			var uploadFile = new FileUploadDelegate(getRestFileUpload().UploadFile);

			foreach (var f in filenames)
			{
				_log.Info("Uploading File: " + f);
				byte[] fileContents = File.ReadAllBytes(f);

				if (_log.IsDebugEnabled)
					_log.Debug("File Size: " + fileContents.LongLength);

				var uploadPath = Path.Combine(targetPathName, Path.GetFileName(f));
				attemptCallWithRetry(5, 2000, uploadFile, _token, dest, fileContents, uploadPath);
			}
		}


		/// <summary>
		/// Starts a REST upload per file with its own fresh service token and returns without
		/// waiting. The count and handler wiring are done under the lock before each start, so a
		/// quick finish cannot miss its handler.
		/// </summary>
		void IDestinationFileUploader.UploadFilesInChunksAsync(UploadDestinationEnum destination, string[] filenames, string targetPathName)
		{
			if (targetPathName == null)
				throw new ArgumentNullException("targetRelativePath");
			if (filenames == null)
				throw new ArgumentNullException("filenames");
			if (Path.IsPathRooted(targetPathName))
				throw new ArgumentException("targetRelativePath may not be absolute path'd");

			foreach (var f in filenames)
			{
				if (f == null)
					throw new ArgumentNullException("filename");
				if (!File.Exists(f))
					throw new ArgumentException("File: " + f + " does not exist!");
			}
			var dest = convertDestination(destination);

			foreach (var f in filenames)
			{
				var info = new FileInfo(f);
				_log.Info("Uploading File: " + f + " (Size: " + info.Length + ")");

				byte[] fileContents = File.ReadAllBytes(f);

				var resultPath = Path.Combine(targetPathName, Path.GetFileName(f));
				var serviceToken = ServiceTokenHelper.GenerateServiceToken();

				// The handlers are attached once, before the upload starts, and removed when the
				// last active upload finishes. The counter is decremented only while it is at
				// least 1, so it never goes negative.
				lock (this)
				{
					_activeUploads++;
					getRestFileUpload().OnCompletedUpload -= _restFileUpload_OnCompletedUpload;
					getRestFileUpload().OnFailedUpload -= _restFileUpload_OnFailedUpload;
					getRestFileUpload().OnCompletedUpload += _restFileUpload_OnCompletedUpload;
					getRestFileUpload().OnFailedUpload += _restFileUpload_OnFailedUpload;
				}
				// Called outside the lock, so the handlers may run and take the lock while this
				// loop goes on.
				getRestFileUpload().UploadFileAsync(serviceToken, dest, fileContents, resultPath);
			}
		}

		/// <summary>
		/// Throws ApplicationException rather than returning a default when the configurator has no
		/// FIPS value.
		/// </summary>
		public bool GetFIPSEncryption()
		{
			if (!_fipsManager.FIPSEncryptionHasValue)
				throw new ApplicationException("No fips encryption set!");
			return _fipsManager.FIPSEncryptionValue;
		}

		/// <summary>
		/// Raised by a FileUploader from UploadFilesAsync when it is cancelled; it releases that
		/// upload's slot in the counter.
		/// </summary>
		private void action_OnCancelDownload(object sender, EventArgs e)
		{
			lock (this)
				_activeUploads--;
		}

		#endregion



		#region Logging

		/// <summary>
		/// Converts each progress entry to a TaskLog with its timestamp and message. The asynch
		/// flag only picks the SOAP async or sync method, and both pass 3 and 500.
		/// </summary>
		public void SendTaskLogs(int taskId, List<ProgressLogEntry> logEntries, bool asynch)
		{
			var arrLogs = new List<TaskLog>();
			foreach (var entry in logEntries)
				arrLogs.Add(new TaskLog() { DateCreated = entry.TimeStamp, LogEntry = entry.Message });

			OneStringOneIntOneArray<TaskLog> logTaskAction = null;
			if (asynch)
			{
				var logTaskActionAsync = new TaskReturnedArrayAndTaskId<TaskLog>(_soapService.LogTaskActionAsync);
				attemptCallWithRetry(3, 500, logTaskActionAsync, _token, taskId, arrLogs.ToArray());
			}
			else
			{
				logTaskAction = new OneStringOneIntOneArray<TaskLog>(_soapService.LogTaskAction);
				attemptCallWithRetry(3, 500, logTaskAction, _token, taskId, arrLogs.ToArray());
			}
		}


		/// <summary>
		/// Wraps the single entry in a one-element array and sends it through the same paths as
		/// SendTaskLogs.
		/// </summary>
		public void SendTaskLog(int taskId, ProgressLogEntry entry, bool asynch)
		{
			var arrLogs = new List<TaskLog>();
			arrLogs.Add(new TaskLog() { DateCreated = entry.TimeStamp, LogEntry = entry.Message });

			OneStringOneIntOneArray<TaskLog> logTaskAction = null;
			if (asynch)
			{
				var logTaskActionAsync = new TaskReturnedArrayAndTaskId<TaskLog>(_soapService.LogTaskActionAsync);
				attemptCallWithRetry(3, 500, logTaskActionAsync, _token, taskId, arrLogs.ToArray());
			}
			else
			{
				logTaskAction = new OneStringOneIntOneArray<TaskLog>(_soapService.LogTaskAction);
				attemptCallWithRetry(3, 500, logTaskAction, _token, taskId, arrLogs.ToArray());
			}

		}

		#endregion

		#region Metrics

		/// <summary>
		/// Sends the span as seconds, so a 90-second span is posted as 90.0. HTTP errors and
		/// exceptions are only logged, so callers never see a failure.
		/// </summary>
		public void SendModelPerformance(string modelId, string user, string revitVersion, string operation, string accelerator, TimeSpan span, DateTime start, long fileSize, string clarityProjectId)
		{
			try
			{
				var t = SendMetricsUsingRest(modelId, user, revitVersion, operation, accelerator, (float)span.TotalSeconds, start, fileSize, clarityProjectId);
				// SendMetricsUsingRest has already waited on the task, so Result does not block
				// here.
				if (!t.Result.IsSuccessStatusCode)
				{
					_log.Error("Http Error while sending Model Performance Data: " + t.Result.StatusCode, t.Exception);
				}
			}
			catch (Exception ex)
			{
				_log.Error("Error sending Model Performance Data", ex);
			}
		}

		/// <summary>
		/// Wraps the single name and value into one-element arrays for the array overload.
		/// </summary>
		private Task<HttpResponseMessage> SendMetricsUsingRest(string modelId, string user, string revitVersion, string operation, string accelerator, float val, DateTime start, long fileSize, string clarityProjectId, string sourceApplication = "Revit")
		{
			return SendMetricsUsingRest(modelId, user, revitVersion, new[] { operation }, accelerator, new[] { val }, start, fileSize, clarityProjectId, sourceApplication);
		}

		/// <summary>
		/// Pairs operation[i] with val[i], so val must be at least as long as operation. For
		/// example ["open","sync"] with [3.5,12] gives two samples. The report goes as UTF-8 JSON
		/// to /REST/MetricCollection on _hostConfig's host, and the method blocks until the send
		/// completes.
		/// </summary>
		private Task<HttpResponseMessage> SendMetricsUsingRest(string modelId, string user, string revitVersion, string[] operation, string accelerator, float[] val, DateTime start, long fileSize, string clarityProjectId, string sourceApplication = "Revit")
		{
			var req = new HttpRequestMessage(HttpMethod.Post, RestUrlHelper.RestUrl(_hostConfig.HostName, this._hostConfig.Secure, "/REST/MetricCollection"));
			var ms = new List<MetricSample>();
			for (int i = 0; i < operation.Length; i++)
			{
				ms.Add(new MetricSample() { Name = operation[i], Value = val[i] });
			}
			var internalModel = new TelemetryReport()
			{
				RevitUsername = user,
				ModelIdentifier = modelId,
				RevitVersion = revitVersion,
				FromMachine = System.Environment.MachineName,
				Accelerator = accelerator,
				FileSize = fileSize,
				DateCreated = start,
				Metrics = ms,
				ClarityProjectExternalId = clarityProjectId,
				SourceApplication = sourceApplication
			};
			var json = JsonConvert.SerializeObject(internalModel);
			req.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

			var resp = _HttpClient.SendAsync(req);
			resp.Wait();
			return resp;
		}


		/// <summary>
		/// Same as the TimeSpan overload but takes the value as given; failures are likewise only
		/// logged.
		/// </summary>
		public void SendModelPerformance(string modelId, string user, string revitVersion, String metric, string accelerator, float val, DateTime start, long fileSize, string clarityProjectId)
		{
			try
			{
				var t = SendMetricsUsingRest(modelId, user, revitVersion, metric, accelerator, val, start, fileSize, clarityProjectId);
				if (!t.Result.IsSuccessStatusCode)
				{
					_log.Error("Http Error while sending Model Performance Data: " + t.Result.StatusCode, t.Exception);
				}
			}
			catch (Exception ex)
			{
				_log.Error("Error sending Model Performance Data", ex);
			}
		}


		/// <summary>
		/// A missing HostConfig throws before the try, so that case is not turned into false.
		/// Inside, a fresh SOAP client is opened and disposed per call, and the cached token is
		/// signed in on first use. Any exception is traced and logged and gives false.
		/// </summary>
		public bool SendEmail(string projectId, string recipients, string subject, string content, bool important)
		{
			if (this._hostConfig == null)
				throw new SystemException("No HostConfig was supplied - needed for security purposes!");

			try
			{
				using (var tasks = ServiceClientFactory.CreateTasks(this._server, this._hostConfig.Secure))
				{
					this._fipsManager.setupFIPSFromServerManifest(this._server, this._hostConfig);
					if (string.IsNullOrEmpty(this._securityToken))
						this._securityToken = this.generateSecurityToken();

					var securityInfo = new ServiceAuthHeader()
					{
						UserName = this._hostConfig.UserName,
						MachineName = Environment.MachineName,
						Token = this._securityToken,
					};

					tasks.SendEmail(securityInfo, projectId, recipients, subject, important, content);
					return true;
				}
			}
			catch (Exception x)
			{
				Trace.WriteLine("Exception Sending Mail: " + x.GetType().Name + ": " + x.Message);
				_log.Error("Error attempting to send email", x);
			}
			return false;
		}

		/// <summary>
		/// Converts start to UTC before sending, which the dictionary overloads do not do. An HTTP
		/// failure gives false, while an exception is logged and rethrown.
		/// </summary>
		public bool SendModelMetric(string modelId, string user, string revitVersion, String metric, float value, DateTime start, long fileSize, string clarityProjectId)
		{
			var errors = 0;
			try
			{
				var t = SendMetricsUsingRest(modelId, user, revitVersion, metric, string.Empty, value, start.ToUniversalTime(), fileSize, clarityProjectId);
				if (!t.Result.IsSuccessStatusCode)
				{
					errors++;
					_log.Error("Error sending Revit Metric: " + metric + ": " + value + " for model: " + modelId);
				}
			}
			catch (Exception ex)
			{
				_log.Error("Error sending Model Metric Data", ex);
				 throw;
			}
			return (errors == 0);
		}

		/// <summary>
		/// Dictionary Keys and Values enumerate in the same order, so each name stays paired with
		/// its value in the two arrays.
		/// </summary>
		public bool SendModelMetrics(string modelId, string user, string revitVersion, Dictionary<string, float> metrics, DateTime start, long fileSize, string clarityProjectId)
		{
			try
			{
				var t = SendMetricsUsingRest(modelId, user, revitVersion, metrics.Keys.ToArray(), string.Empty, metrics.Values.ToArray(), start, fileSize, clarityProjectId);
				if (!t.Result.IsSuccessStatusCode)
				{
					_log.Error("Error sending " + metrics.Count + " Revit Metric(s) for model: " + modelId);
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				_log.Error("Error sending multiple Model Metrics Data", ex);
				 throw;
			}
		}

		/// <summary>
		/// Tags the report with source application "AutoCAD" instead of the default; an HTTP
		/// failure is logged at Info level and gives false.
		/// </summary>
		public bool SendAutoCADMetrics(string modelId, string user, string revitVersion, Dictionary<string, float> metrics, DateTime start, long fileSize, string clarityProjectId)
		{

			try
			{
				var t = SendMetricsUsingRest(modelId, user, revitVersion, metrics.Keys.ToArray(), string.Empty, metrics.Values.ToArray(), start, fileSize, clarityProjectId, "AutoCAD");
				if (!t.Result.IsSuccessStatusCode)
				{
					_log.Info("Error sending " + metrics.Count + " AutoCAD Metric(s) for drawing: " + modelId);
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				_log.Error("Error sending multiple AutoCAD Model Metrics Data", ex);
				 throw;
			}
		}

		/// <summary>
		/// The body is built by hand: model "m1" with classification "Large" gives { "Model":"m1",
		/// "Tags": ["Large"]}. It is sent with StringContent's default text/plain media type,
		/// unlike the metrics post which sets application/json. Exceptions are logged and rethrown.
		/// </summary>
		public bool SendModelClassification(string modelId, string classification)
		{
			try
			{
				var req = new HttpRequestMessage(HttpMethod.Post, RestUrlHelper.RestUrl(_hostConfig.HostName, this._hostConfig.Secure, "/REST/ModelTag"));
				string json = "{ \"Model\":" + JsonConvert.ToString(modelId) + ", \"Tags\": [" + JsonConvert.ToString(classification) + "]}";
				req.Content = new StringContent(json);
				var resp = _HttpClient.SendAsync(req);
				resp.Wait();
				if(!resp.Result.IsSuccessStatusCode)
				{
					_log.Error("Http Error while sending Model Classification: " + resp.Result.StatusCode);
				}
				return (resp.Result.IsSuccessStatusCode);
			}
			catch(Exception x)
			{
				_log.Error("Error setting Model Classification for " + modelId, x);
				 throw;
			}
		}




		#endregion

		#region Telsavia Remote Calls
		/// <summary>
		/// A new project client is made for each call. No filters and any exception both give null,
		/// with the exception only logged.
		/// </summary>
		public IList<FileFilter> GetProjectFilters(string projectId)
		{
			try
			{

				var df = new OneStringGivesArray<ProjectFilter>(ServiceClientFactory.CreateProject(_server, UseSSL).GetAllProjectFileFilters);
				var filters = attemptCallWithRetry(2, 100, df, _token, projectId) as ProjectFilter[];
				if (filters == null || filters.Length == 0)
					return null;

				var result = new List<FileFilter>();
				foreach (var f in filters)
				{
					result.Add(new FileFilter(f.Include, f.FilterType, f.Text));
				}
				return result;

			}
			catch (Exception ex)
			{
				_log.Error("Error while retrieving project filters for " + projectId, ex);
			}
			return null;
		}
		/// <summary>
		/// Sets Include on each file in place and returns nothing. With no files or no filters, the
		/// files keep their current Include values.
		/// </summary>
		public void GetFilteredFiles(IList<FileFilter> filters, IList<ProjectItem> files)
		{
			if (files == null || files.Count == 0) return;
			if (filters == null || filters.Count == 0) return;
			foreach (var f in files)
			{
				var include = testFileAgainstFilters(filters, f);
				f.Include = include;
			}
		}
		#endregion
		#region Queue Calls


		public void UpdateModelPriority(string projectId, string path, int priority)
		{
			var setModelPriority = new ThreeStringsAndAnIntReturnsNothing<ScheduledTask>(_soapService.SetRevitServerModelPriority);
			attemptCallWithRetry(2, 100, setModelPriority, _token, projectId, path, priority);
		}

		public void UpdateTaskServerVersion(string clarityVersion, string updateVersion)
		{
			var setTaskServerVersion = new FiveStrings<ScheduledTask>(_soapService.UpdateVersion);
			attemptCallWithRetry(2, 100, setTaskServerVersion, _token, _myServerName, _processorName, clarityVersion, updateVersion);
		}

		/// <summary>
		/// The server is queried only on a cache miss. An empty or missing answer gives null and is
		/// not cached, so the next call asks the server again.
		/// </summary>
		public IList<SheetSize> GetAllPaperSizes()
		{
			return getFromCache(() =>
			{
				var getPaperSizes = new GivesArray<PaperSizeData>(_soapService.GetAllPaperSizes);
				var sizes = attemptCallWithRetry(2, 100, getPaperSizes, _token) as PaperSizeData[];
				if (sizes == null || sizes.Length == 0)
					return null;

				var result = new List<SheetSize>();
				foreach (var size in sizes)
				{
					result.Add(new SheetSize(size));
				}
				return result;
			});
		}

		/// <summary>
		/// The entry lives in the process-wide MemoryCache.Default and expires 30 minutes after
		/// being stored, whatever the use. MemoryCache.Add keeps an entry another caller stored
		/// first, and this call still returns its own freshly fetched list.
		/// </summary>
		private IList<SheetSize> getFromCache(Func<List<SheetSize>> func)
		{
			const string PAPERSIZES = "ClarityPaperSizes";

			var cache = MemoryCache.Default;

			var result = cache.Get(PAPERSIZES) as IList<SheetSize>;
			if (result == null)
			{
				result = func();

				if (result != null)
				{
					var policy = new CacheItemPolicy
					{
						AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(30)
					};
					cache.Add(new CacheItem(PAPERSIZES, result), policy);
				}
			}

			return result;

		}
		/// <summary>
		/// Stores the viewer URN for a model, identified by project id and path.
		/// </summary>
		public void UpdateModelViewerURN(string projectId, string path, string urn)
		{
			var set = new FourStrings<ScheduledTask>(_soapService.SetRevitServerModelURN);
			attemptCallWithRetry(2, 100, set, _token, projectId, path, urn);

		}

		/// <summary>
		/// The service is called with the token, project id and path, and returns the stored URN
		/// string, or null when the result is not a string.
		/// </summary>
		public string GetModelViewerURN(string projectId, string path, string urn)
		{
			var set = new ThreeStringsGivesString(_soapService.GetRevitServerModelURN);
			var result = attemptCallWithRetry(2, 100, set, _token, projectId, path) as string;
			return result;
		}
		#endregion


		#region Machine Helpers

		/// <summary>
		/// Each requested version starts with a default title built from the version plus ".0".
		/// Matching registry subkeys are then searched for installs with a PatchTitle, and the
		/// title with the highest Release is kept. Any exception, such as a missing base key, ends
		/// the scan silently and keeps whatever titles were found so far.
		/// </summary>
		public static Dictionary<string, string> LookupRevitBuildsFromRegistry(IList<string> versions)
		{
			_log.Info("Collecting Revit Build Information.");

			var result = new Dictionary<string, string>();
			foreach (var v in versions)
				result[v] = "Autodesk Revit " + v + ".0";

			try
			{
				var subKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Autodesk\\Revit");
				var subKeyNames = subKey.GetSubKeyNames();
				foreach (var v in versions)
				{
					foreach (var subKeyName in subKeyNames)
					{
						// The prefix check ignores case but the version suffix check does not, so
						// only subkey names ending exactly in the requested version match.
						if (subKeyName.ToUpper().StartsWith("AUTODESK REVIT") && subKeyName.EndsWith(v))
						{
							_log.Debug("   Considering " + subKeyName);

							// The bar starts at 1.0, so a Release of exactly 1.0 never replaces
							// the default title.
							var releaseOfCurrentName = new Version(1, 0);
							var currentVersionKey = subKey.OpenSubKey(subKeyName);
							var subCurrentNames = currentVersionKey.GetSubKeyNames();
							foreach (var subName in subCurrentNames)
							{
								// skip these forbidden products...
								if (subName == "ADLM" || subName == "Components")
									continue;

								var currVersionKey = currentVersionKey.OpenSubKey(subName);
								_log.Debug("Examining: " + currVersionKey.Name);
								var patchTitle = currVersionKey.GetValue("PatchTitle");
								if (patchTitle == null)
									continue;

								// Parsed as System.Version, so "1.10" ranks above "1.2" as numbers
								// rather than as text. A missing or badly formed Release throws
								// and ends the whole scan.
								var releaseNumber = new Version(currVersionKey.GetValue("Release").ToString());
								if (releaseNumber > releaseOfCurrentName)
								{
									releaseOfCurrentName = releaseNumber;
									result[v] = patchTitle.ToString();
								}


							}

						}
					}
				}
			}
			catch (Exception)
			{
				// don't care... keep going.
			}
			return result;
		}

		#endregion


		/// <summary>
		/// Runs the configurator again against the given server, replacing _hostConfig and possibly
		/// _config through the ref argument.
		/// </summary>
		private void checkForceFips(string server)
		{
			_hostConfig = _fipsManager.checkForceFips(server, ref _config);
		}

		/// <summary>
		/// Handles SOAP upload completion. A cancellation releases one slot, and a success releases
		/// one slot and logs. An error is only logged, and the counter is left as it is.
		/// </summary>
		void _service_UploadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			if (e.Cancelled)
			{
				_log.Warn("The upload of file: " + e.UserState + " was cancelled!");
				lock (this)
					_activeUploads--;
				return;
			}

			if (e.Error != null)
			{
				_log.Warn("Exception Encountered while uploading: " + e.UserState, e.Error);
				return;
			}


			lock (this)
				_activeUploads--;
			_log.Info("Completed upload of: " + e.UserState);
		}

		/// <summary>
		/// Releases one slot without going below zero. When the count reaches zero both REST
		/// handlers are detached, and the next UploadFilesInChunksAsync call attaches them again.
		/// </summary>
		private void _restFileUpload_OnFailedUpload(string sessionId, EventArgs e)
		{
			_log.Warn("The upload of file with session id: " + sessionId + " failed!");
			lock (this)
			{
				if (_activeUploads >= 1)
					_activeUploads--;
				if (_activeUploads == 0)
				{
					_restFileUpload.OnCompletedUpload -= _restFileUpload_OnCompletedUpload;
					_restFileUpload.OnFailedUpload -= _restFileUpload_OnFailedUpload;
				}
			}
		}

		/// <summary>
		/// Same counter and detach rules as the failure handler, though the completion is logged at
		/// Warn level.
		/// </summary>
		private void _restFileUpload_OnCompletedUpload(string sessionId, EventArgs e)
		{
			_log.Warn("The upload of file with session id: " + sessionId + " was completed!");
			lock (this)
			{
				if (_activeUploads >= 1)
					_activeUploads--;
				if (_activeUploads == 0)
				{
					_restFileUpload.OnCompletedUpload -= _restFileUpload_OnCompletedUpload;
					_restFileUpload.OnFailedUpload -= _restFileUpload_OnFailedUpload;
				}
			}
		}


		/// <summary>
		/// Gets an authenticator for the host and processing type, and sets FIPS from the server
		/// manifest first so the flag is known. It then signs in with FIPS true only when a value
		/// exists and is true. Needs _hostConfig, which is dereferenced first.
		/// </summary>
		private string generateSecurityToken()
		{
			IServerAuthenticator sm = ServerManagerFactory.GetSecurityManager(this._hostConfig.HostName, this._hostConfig.Secure, this._taskServerType, null);
			this._fipsManager.setupFIPSFromServerManifest(this._server, this._hostConfig);
			var result = sm.SignIn(this._hostConfig, this._fipsManager.FIPSEncryptionHasValue && this._fipsManager.FIPSEncryptionValue);
			return result;
		}

		/// <summary>
		/// The whole body is in one try, so an error at any step leaves reg partly filled and
		/// registration still proceeds. Drives, memory and login details each have their own catch
		/// or check, so one bad source does not stop the rest.
		/// </summary>
		private void addOtherTaskServerInfo(ProcessorServerDetails reg, TaskServerConfig config)
		{
			try
			{
				// Figure out all of the other nice things that can be added to the registration body.
				reg.AllowMultipleWinSessions = config.AllowMultipleHostAppSessions;
				reg.MaxMemoryConsumption = config.MaxRevitMemoryConsumptionPercentage;
				reg.MaxNumberOfProcesses = config.MaxInstancesOfRevit;

				// add local fixed drives to the registration
				foreach (var d in DriveInfo.GetDrives())
				{
					try
					{
						// Only fixed-type drives are kept. A drive whose free space cannot be
						// read, for example one not ready, is logged and skipped.
						if (d.DriveType == DriveType.CDRom || d.DriveType == DriveType.Network || d.DriveType == DriveType.Removable)
							continue;

						reg.Environment.DriveInfo.Add(new DriveEntry() { Name = d.Name, Type = d.DriveType.ToString(), FreeSpace = d.AvailableFreeSpace });
					}
					catch (Exception ex)
					{
						_log.Warn("Error during retrieval of drive information!", ex);
					}
				}

				// Versions are sorted so the supported list is stable. The builds string follows
				// the registry lookup's dictionary values, which start in that same insertion
				// order.
				var revitVersions = config.WhichRevit.Keys.OrderBy(x => x).ToList();
				Dictionary<string, string> revitBuilds = LookupRevitBuildsFromRegistry(revitVersions);
				reg.Environment.Office = config.Office;
				reg.Environment.VersionsSupported = string.Join(",", revitVersions);
				reg.Environment.BuildsSupported = string.Join(",", revitBuilds.Values.ToList());
				reg.Environment.UserInfo = Environment.UserDomainName + "\\" + Environment.UserName;
				reg.Environment.TimeZone = TimeZoneInfo.Local.StandardName;
				try
				{
					reg.Environment.MemorySize = (SystemInfo.GetTotalMemory() / 954d).ToString("0.##") + "gb";
				}
				catch (Exception ex)
				{
					_log.Warn("Error during retrieval of memory information!", ex);
				}

				var bim360 = getBIM360Info();
				// Both keys are read only when the dictionary is non-empty. A partial dictionary
				// or an unparsable date throws into the outer catch and leaves these two fields
				// unset.
				if (bim360 != null && bim360.Count > 0)
				{
					reg.Environment.BIM360User = bim360["BIM360User"];
					var exp = bim360["BIM360LoginExpiration"];
					reg.Environment.BIM360Expiration = DateTime.Parse(exp).ToUniversalTime();
				}
			}
			catch (Exception ex)
			{
				_log.Warn("Error retrieving task server environment info", ex);
			}

		}

		/// <summary>
		/// Reads the login-state XML under the user's local application data. A missing file or a
		/// missing LoginSession element gives an empty dictionary. A missing attribute throws and
		/// is logged, which can leave only the user entry in the result.
		/// </summary>
		private static Dictionary<string, string> getBIM360Info()
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			var loginStatePath = System.IO.Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				"Autodesk", "Web Services", "LoginState.xml"
			);
			if (!File.Exists(loginStatePath))
			{
				_log.Info("The ADSK webservices loginstate file does not exist...");
				return result;
			}

			try
			{
				var doc = XDocument.Parse(File.ReadAllText(loginStatePath));
				var elem = doc.Descendants("LoginSession").FirstOrDefault();
				if (elem == null)
				{
					_log.Info("No login session info in ADSK webservices loginstate");
					return result;
				}

				result.Add("BIM360User", elem.Attribute("UserName").Value);

				result.Add("BIM360LoginExpiration", elem.Attribute("SessionExpiryDate").Value);

				_log.Info("BIM360 Info: " + result["BIM360User"] + "  " + result["BIM360LoginExpiration"]);
			}
			catch (Exception ex)
			{
				_log.Warn("Problem retrieving BIM360 info from the loginstate file.", ex);
			}

			return result;
		}


		/// <summary>
		/// Maps the public enum to the SOAP destination: Artifacts and Backups map across, and any
		/// other value, such as (UploadDestinationEnum)2, throws NotImplementedException.
		/// </summary>
		private static UploadDestination convertDestination(UploadDestinationEnum destination)
		{
			switch (destination)
			{
				case UploadDestinationEnum.Artifacts:
					return UploadDestination.Artifacts;
				case UploadDestinationEnum.Backups:
					return UploadDestination.Backups;

				default:
					throw new NotImplementedException("The upload destination: " + destination + " does not have a mapping...");
			}
		}

		/// <summary>
		/// A file matched by no filter is excluded, and an exclude match ends the scan. Example
		/// with filters [include "*.dat", exclude "old\*"]: "old\a.dat" matches the include and
		/// then the exclude, so it is excluded. "new\a.dat" matches only the include, so it is
		/// included.
		/// </summary>
		private static bool testFileAgainstFilters(IList<FileFilter> filters, ProjectItem file)
		{
			if (filters == null || filters.Count == 0) return true;

			bool blnInclude = false;
			bool someFilterApplied = false;
			foreach (var f in filters)
			{
				// don't skip on first filter applied.
				// an early include can be overridden
				// by a later include pattern match which applies.
				if (!blnInclude || (blnInclude && f.Include == false))
				{
					// Once a file is included, later include filters are not tested and
					// someFilterApplied keeps its last value. Each one then re-sets the same true
					// result, so only exclude filters can change the outcome.
					someFilterApplied = f.Test(file.RelativePath);
				}

				// No matter what, the filter doesn't apply so we should just skip it.
				if (!someFilterApplied)
					continue;

				// becomes the default
				blnInclude = f.Include;

				// if we are excluding, we can skip the algorithm on the subsequent filters
				// because excluding takes precendence.
				if (f.Include == false)
					break;
			}
			return blnInclude;
		}

		/// <summary>
		/// Returns the raw response body for the project's models of the given task type. A failed
		/// request is logged and gives null, while a successful but empty body throws
		/// ApplicationException.
		/// </summary>
		public string GetProjectModels(string projectId, string typeName)
		{
			var request = new RestRequest("/REST/Project/" + projectId + "/models?taskType=" + typeName, Method.Get);
			request.AddHeader("Token", ServiceTokenHelper.GenerateServiceToken());
			request.RequestFormat = DataFormat.Json;

			var client = getRestSharpClient();
			var response = client.Execute(request);
			if (!response.IsSuccessful)
			{
				_log.Error("Error when attempting Get Project Models for a task: " + response.StatusCode.ToString() + ": " + response.Content);
				if (response.ErrorException != null)
				{
					_log.Error("Error Exception:", response.ErrorException);
					_log.Error("Server: " + response.Server);
					_log.Error("Response URI: " + response.ResponseUri);
					_log.Error("Request: " + response.Request.Resource);
				}
				return null;
			}

			if (string.IsNullOrEmpty(response.Content)) throw new ApplicationException("Empty project model data returned?");


			return response.Content;
		}

		/// <summary>
		/// Destinations callers pass to the upload and clean methods; convertDestination maps each
		/// value to its SOAP counterpart.
		/// </summary>
		public enum UploadDestinationEnum
		{
			Artifacts = 0,
			Backups = 1,
		}

	}
}
