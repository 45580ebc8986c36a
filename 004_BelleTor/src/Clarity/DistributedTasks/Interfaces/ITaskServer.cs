/*
 * Client-side contract for a task server. It registers with its plugins, fetches and claims tasks,
 * reports each task's state, and sends logs, alerts and version updates. It also exposes read-only
 * server state and hands out the settings and metadata managers. Lookups for projects, offices,
 * models, filters and paper sizes are grouped here too.
 */
namespace Clarity.DistributedTasks.Interfaces;

using System.Collections.Generic;
using Telsavia.Tasks;
using Proxies;
using AdminService;

internal interface ITaskServer
{
	/// <summary>
	/// Read-only state properties; this contract exposes no setters.
	/// </summary>
	TaskServerContracts.TaskServerLocation TaskServerLocation { get; }

	int RecentExceptions { get; }

	string ServerName { get; }

	string CentralServer { get; }

	TaskServerConfig TaskConfig { get; }

	int ActiveUploads { get; }

	bool FIPSEnabled { get; }

	ISettingsManager GetSettingsMgr();

	IMetadataMapper GetMetadataMappingMgr();

	ICollection<DistributedTask> ClaimTasks2(ICollection<DistributedTask> tasksToClaim, int processId, string journalFile);

	TaskPostAction GetTaskPostAction(int id);

	void Register(SessionInfo taskServerSpecs, TaskServerConfig taskConfig, List<PluginInfo> plugins);

	IList<DistributedTask> RetrieveMyTasks(bool allProcessorsOnServer);

	/// <summary>
	/// Two retrieval paths: by project-system filter, or by version number with a security context.
	/// Both take an upgrade flag.
	/// </summary>
	ICollection<DistributedTask> RetrieveSuitableTasks(string projectSystemFilter, bool allowUpgrade);

	ICollection<DistributedTask> RetrieveSuitableTaskWithSecurityContext(string versionNumber, bool enableUpgradeTasks, string securityContext);

	void SendTaskLog(int id, ProgressLogEntry taskEventLogEntry, bool v);

	/// <summary>
	/// Batch form of SendTaskLog, sending several entries for one task id.
	/// </summary>
	void SendTaskLogs(int id, List<ProgressLogEntry> logs, bool v);

	bool SetTaskCompleted(DistributedTask currentTask);

	bool SetTaskInErrored(DistributedTask key);

	bool SetTaskKilled(DistributedTask key);

	bool SetTaskInProgress(DistributedTask currentTask);

	bool SetTaskSkipped(DistributedTask key);

	bool ResetTaskToNew(DistributedTask t);

	DistributedTask GetTaskStatusDetailed(int taskId);

	IList<string> GetDisabledPostTaskActions();

	void CleanUploadLocation(TaskManager.UploadDestinationEnum artifacts, string key);

	void SendOutputFolderRoot(int id, string v);

	IList<FileFilter> GetProjectFilters(string validProjectId);

	IList<PluginInfo> LookupRegistration();

	bool SendEmail(string v1, string emailRecipients, string v2, string content, bool v3);

	IList<SheetSize> GetAllPaperSizes();

	void SendTaskServerAlert(ServerAlert alert);

	void UpdateTaskServerVersion(string clarityVersion, string updateVersion);

	ProjectInfo2[] GetProjects();

	string[] GetProjectOffices();

	string GetProjectModels(string projectId, string typeName);
}
