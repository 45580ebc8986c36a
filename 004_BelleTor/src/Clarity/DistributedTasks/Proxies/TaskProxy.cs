/*
 * Adapts a ScheduledTask from the task service to the ITask interface, passing most properties
 * straight through so that writes change the wrapped object directly. The constructor fills in
 * defaults and copies service log rows into ProgressLogEntry items. Scope and status are cast by
 * number between the service enums and the contract enums, so each pair must keep matching values.
 * GetInternalTask returns the wrapped ScheduledTask after applying the caller's output files, and
 * GetTaskParameters wraps each parameter row in a TaskParameter.
 */
using Clarity.DistributedTasks.TaskService;
using System;
using System.Collections.Generic;
using System.Linq;
using static Clarity.DistributedTasks.TaskServerContracts;

namespace Clarity.DistributedTasks.Proxies;

#region TaskProxy
internal class TaskProxy : ITask
{
    #region Private Member Variables
    /// <summary>
    /// This is the wrapped service object, and every setter below writes into it rather than into a
    /// copy.
    /// </summary>
    private ScheduledTask _task;
    #endregion

    #region Constructors
    /// <summary>
    /// Wraps a new, empty ScheduledTask; LogEntries stays null.
    /// </summary>
    public TaskProxy()
    {
        _task = new ScheduledTask();
    }

    /// <summary>
    /// Keeps a reference to the given task rather than a copy, so the caller and this proxy see the
    /// same changes.
    /// </summary>
    internal TaskProxy(ScheduledTask t)
    {
        _task = t;
        // A null OutputFiles is replaced with an empty array, so the OutputFiles getter does not
        // return null for tasks built here.
        if (_task.OutputFiles == null)
            _task.OutputFiles = new string[] { };
        this._task.ExternalProjectId = t.ExternalProjectId;
        
        // LogEntries is built only when the service sent at least one log row; with none it stays
        // null rather than empty. Each row's DateCreated and LogEntry become TimeStamp and
        // Message.
        if (t.Logs != null && t.Logs.Length > 0)
        {
            LogEntries = new List<ProgressLogEntry>();
            foreach (var entry in t.Logs)
                LogEntries.Add(new ProgressLogEntry { TimeStamp = entry.DateCreated, Message = entry.LogEntry });
        }
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gives the numeric Id as text, so 42 gives "42".
    /// </summary>
    public string ExternalId => Id.ToString();
    public string TargetType => _task.TargetType;
    public string TypeName => _task.TypeName;
    public string Server => _task.Server;
    public string Project => _task.Project;
    public string ProjectExternalDatasource => _task.ProjectExternalDatasource;
    public string ExternalProjectId => _task.ExternalProjectId;
    public int Priority => _task.Priority;
    public string ProjectSystem => _task.ProjectSystem;
    public string Processor => _task.Processor;
    public string Password
    {
        get => _task.Password;
        set => _task.Password = value;
    }
    public int Id => _task.Id;
    public int RevitUserId => _task.RevitUserId;
    /// <summary>
    /// Newtonsoft.Json writes this enum as its member name instead of its number.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public TaskScopeEnum Scope { get => convertFromScope(_task.Scope); }
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public TaskStatusEnum Status
    {
        // Both directions cast by number, so TaskStatusEnum and the service TaskStatus must list
        // members with the same values.
        get => convertFromStatus(_task.Status);
        set => _task.Status = convertToStatus(value);
    }
    public string ErrorMessage
    {
        get => _task.ErrorMessage;
        set => _task.ErrorMessage = value;
    }
    public bool CreateActivity
    {
        get => _task.CreateActivity;
        set => _task.CreateActivity = value;
    }
    public string ActivityMessage
    {
        get => _task.ActivityMessage;
        set => _task.ActivityMessage = value;
    }
    public string ActivityUrl
    {
        get => _task.ActivityURL;
        set => _task.ActivityURL = value;
    }
    public string ThumbnailUrl
    {
        get => _task.ThumbnailURL;
        set => _task.ThumbnailURL = value;
    }
    public string Target => _task.Target;
    public string AbsoluteTarget => _task.AbsoluteTarget;
    public DateTime DateCreate => _task.DateCreated;
    public int? ErrorNumber
    {
        get => _task.ErrorNumber;
        set => _task.ErrorNumber = value;
    }
    public DateTime DateStarted
    {
        get => _task.DateStarted;
        set => _task.DateStarted = value;
    }
    public DateTime DateCompleted
    {
        get => _task.DateCompleted;
        set => _task.DateCompleted = value;
    }
    public bool HasActions => _task.HasActions;
    public int? FileLoadTime
    {
        get => _task.FileLoadTime;
        set => _task.FileLoadTime = value;
    }
    public int? TaskProcessId
    {
        get => _task.TaskProcessId;
        set => _task.TaskProcessId = value;
    }
    public string LogFile
    {
        get => _task.LogFile;
        set => _task.LogFile = value;
    }
    public ProcessorKind? ErrorType
    {
        get => _task.ErrorType;
        set => _task.ErrorType = value;
    }
    /// <summary>
    /// This list is not backed by the wrapped task: only the constructor or callers set it, and
    /// GetInternalTask does not carry it back.
    /// </summary>
    public IList<ProgressLogEntry> LogEntries { get; set; }
    public string UserSpecificResources => _task.UserSpecificResources;
    public bool ProcessedPostAction
    {
        get => _task.ProcessedPostAction;
        set => _task.ProcessedPostAction = value;
    }

    public bool SpecificUserCredentials => _task.SpecificUserCredentials;

    public string Username => _task.Username;

    /// <summary>
    /// The setter copies the list into a new array and ignores null, so assigning null leaves the
    /// current files in place.
    /// </summary>
    public IList<string> OutputFiles
    {
        get => _task.OutputFiles;
        set => onOutputFileSet(value);
    }
    /// <summary>
    /// Each read builds a new list, empty when the service sent none, so adding to it does not
    /// change the task.
    /// </summary>
    public List<int> ChildTasks => _task.ChildTasks == null ? new List<int>() : _task.ChildTasks.ToList();
    public int? ParentId => _task.ParentId;
    public int RetryCount => _task.RetryCount;
    #endregion

    #region Public Methods
    /// <summary>
    /// Each call builds new TaskParameter wrappers, one per service parameter; a null parameter
    /// array gives an empty list.
    /// </summary>
    public IList<IRawTaskParameter> GetTaskParameters()
    {
        if (_task.TaskParameters == null)
            return new List<IRawTaskParameter>();
        IList<IRawTaskParameter> ourParams = new List<IRawTaskParameter>();
        foreach (TaskParameterData parm in _task.TaskParameters)
            ourParams.Add(new TaskParameter(parm));
        return ourParams;
    }
    #endregion

    #region Internal Methods
    /// <summary>
    /// Applies the given output files first, with null keeping the existing ones, then returns the
    /// wrapped object itself, so later changes made through this proxy still reach it.
    /// </summary>
    internal ScheduledTask GetInternalTask(IList<string> curOutputFiles)
    {
        onOutputFileSet(curOutputFiles);
        return _task;
    }

    private void onOutputFileSet(IList<string> values)
    {
        if (values != null)
            _task.OutputFiles = values.ToArray();
    }
    #endregion

    #region Converter Functions
    /// <summary>
    /// Casts by numeric value, so StorageScope and TaskScopeEnum must keep matching values.
    /// </summary>
    private TaskScopeEnum convertFromScope(StorageScope inScope)
    {
        return (TaskScopeEnum)inScope;
    }

    /// <summary>
    /// This overload of convertToStatus maps a contract scope back to StorageScope by a numeric
    /// cast.
    /// </summary>
    private Clarity.DistributedTasks.TaskService.StorageScope convertToStatus(TaskScopeEnum ourScope)
    {
        return (StorageScope)ourScope;
    }

    private Clarity.DistributedTasks.TaskService.TaskStatus convertToStatus(TaskStatusEnum ourStatus)
    {
        return (Clarity.DistributedTasks.TaskService.TaskStatus)ourStatus;
    }

    private TaskStatusEnum convertFromStatus(Clarity.DistributedTasks.TaskService.TaskStatus inStatus)
    {
        return (TaskStatusEnum)inStatus;
    }
    #endregion
}

#endregion
