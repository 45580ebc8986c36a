// Central server stand-in: the state that it answers from, seeded from CentralServer.json (or the
// file named on the command line) and kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using CentralServerWebServices.Models;
using CentralServerWebServices.Models.REST;
using CentralServerWebServices.Models.SOAP;
using AdministratorConsole.Core.Models.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn
{
    public class UserRecord : WebUser
    {
        /// <summary>The name that the user signs in with.</summary>
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class ProjectRecord : ClarityProject
    {
        /// <summary>Model identifiers (central paths) of the project.</summary>
        public List<string> Models { get; set; } = new List<string>();
        public List<ScheduleRecord> TaskSchedules { get; set; } = new List<ScheduleRecord>();
        public SpaceProgramRecord SpacePlanning { get; set; } = new SpaceProgramRecord();
    }

    /// <summary>A launchable task schedule, its input parameters and its saved values.</summary>
    public class ScheduleRecord : LaunchableTaskModel
    {
        public List<TaskScheduleInputParameter> InputParameters { get; set; } = new List<TaskScheduleInputParameter>();
        public TaskSchedule Schedule { get; set; } = new TaskSchedule();
        public List<LaunchableTaskTargetModel> Targets { get; set; } = new List<LaunchableTaskTargetModel>();
    }

    public class ServerState
    {
        public CentralServerManifest Manifest { get; set; }
        public string MinimumClientVersion { get; set; }
        public List<UserRecord> Users { get; set; } = new List<UserRecord>();
        public List<ProjectRecord> Projects { get; set; } = new List<ProjectRecord>();
        /// <summary>SSO requests that the identity provider has answered: request id to user name.</summary>
        public Dictionary<string, string> SamlResponses { get; set; } = new Dictionary<string, string>();
        public List<WebTask> Tasks { get; set; } = new List<WebTask>();
        public List<JObject> ModelEvents { get; set; } = new List<JObject>();
        public List<JObject> ModelTimes { get; set; } = new List<JObject>();
        public List<ServerLogModel> ServerLogs { get; set; } = new List<ServerLogModel>();

        /// <summary>Issued tokens: token to user name.</summary>
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly object _lock = new object();

        public static ServerState Load(string path)
        {
            return JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(path));
        }

        public object Lock { get { return _lock; } }

        public UserRecord FindUser(string userName)
        {
            return Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Checks the user and password and issues a token that later calls carry.</summary>
        public string SignIn(string userName, string password)
        {
            lock (_lock)
            {
                UserRecord user = FindUser(userName);
                if (user == null)
                    throw new FaultException("Unable to locate the user '" + userName + "'.");
                if (user.IsDisabled)
                    throw new FaultException("The specified user account is disabled.");
                if (user.Password != password)
                    throw new FaultException("The password you provided is incorrect.");
                return IssueToken(user);
            }
        }

        public ClaritySOAP.SecurityService.SAMLAuthenticatedUser SignInSaml(string requestId)
        {
            lock (_lock)
            {
                string userName;
                UserRecord user = requestId != null && SamlResponses.TryGetValue(requestId, out userName) ? FindUser(userName) : null;
                if (user == null || user.IsDisabled)
                    return null;
                SamlResponses.Remove(requestId);
                return new ClaritySOAP.SecurityService.SAMLAuthenticatedUser { UserId = user.UserName, AuthenticationToken = IssueToken(user) };
            }
        }

        private string IssueToken(UserRecord user)
        {
            string token = Guid.NewGuid().ToString("N");
            _tokens[token] = user.UserName;
            return token;
        }

        /// <summary>The signed-in user that the token was issued to, or null. When a user name is
        /// given too, it must be that user's.</summary>
        public UserRecord Authenticate(string userName, string token)
        {
            lock (_lock)
            {
                string owner;
                if (string.IsNullOrEmpty(token) || !_tokens.TryGetValue(token, out owner))
                    return null;
                if (!string.IsNullOrEmpty(userName) && !string.Equals(owner, userName, StringComparison.OrdinalIgnoreCase))
                    return null;
                return FindUser(owner);
            }
        }

        /// <summary>The project holding the model, found by its full identifier or its file name.</summary>
        public ProjectRecord FindModelProject(string modelIdentifier)
        {
            if (string.IsNullOrWhiteSpace(modelIdentifier))
                return null;
            string id = modelIdentifier.Trim();
            return Projects.FirstOrDefault(p => p.Models.Any(m => string.Equals(m, id, StringComparison.OrdinalIgnoreCase)))
                ?? Projects.FirstOrDefault(p => p.Models.Any(m => string.Equals(Path.GetFileName(m.Replace('\\', '/')), id, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>A project by its id or name, else the project holding the model.</summary>
        public ProjectRecord FindProject(string identifier)
        {
            return Projects.FirstOrDefault(p => string.Equals(p.Id, identifier, StringComparison.OrdinalIgnoreCase)
                || string.Equals(p.Name, identifier, StringComparison.OrdinalIgnoreCase)) ?? FindModelProject(identifier);
        }

        public ScheduleRecord FindSchedule(int id, out ProjectRecord project)
        {
            foreach (ProjectRecord p in Projects)
            {
                ScheduleRecord s = p.TaskSchedules.FirstOrDefault(t => t.Id == id);
                if (s != null)
                {
                    project = p;
                    return s;
                }
            }
            project = null;
            return null;
        }

        /// <summary>Queues a task of the schedule; with several targets a parent task holds one child per target.</summary>
        public WebTask CreateTask(ProjectRecord project, ScheduleRecord schedule, CreateTaskModel request, UserRecord user)
        {
            lock (_lock)
            {
                List<string> targets = !string.IsNullOrEmpty(request?.SpecifiedModel) ? new List<string> { request.SpecifiedModel }
                    : request?.TaskTargetOverrides ?? new List<string>();
                WebTask task = NewTask(project, schedule, request, user, targets.Count == 1 ? targets[0] : "");
                task.Scope = targets.Count == 0 ? WebTaskScope.Project : WebTaskScope.File;
                if (targets.Count > 1)
                {
                    foreach (string target in targets)
                    {
                        WebTask child = NewTask(project, schedule, request, user, target);
                        child.Scope = WebTaskScope.File;
                        child.ParentId = task.Id;
                        task.ChildTasks.Add(child.Id);
                    }
                }
                return task;
            }
        }

        private WebTask NewTask(ProjectRecord project, ScheduleRecord schedule, CreateTaskModel request, UserRecord user, string target)
        {
            var task = new WebTask
            {
                Id = Tasks.Count == 0 ? 1 : Tasks.Max(t => t.Id) + 1,
                TypeName = schedule.TaskType,
                Status = WebTaskStatus.New,
                Target = target,
                // The model's path: the project's model of that name.
                AbsoluteTarget = project.Models.FirstOrDefault(m => string.Equals(Path.GetFileName(m), target, StringComparison.OrdinalIgnoreCase)),
                Project = project.Id,
                RevitUserId = user.Id,
                Username = user.UserName,
                DateCreated = DateTime.UtcNow
            };
            foreach (LaunchableTaskParameterModel parameter in schedule.InputParameters.Select(p => new LaunchableTaskParameterModel(p, schedule.Schedule)))
            {
                string value = parameter.ParameterDefault;
                if (request?.TaskParameterOverrides != null && request.TaskParameterOverrides.ContainsKey(parameter.Name))
                    value = request.TaskParameterOverrides[parameter.Name];
                task.TaskParameters.Add(new WebTaskParameter { Name = parameter.Name, Value = value });
            }
            // Parameters that the caller adds beyond the schedule's (a sub-task's items) are kept too.
            foreach (KeyValuePair<string, string> added in request?.TaskParameterOverrides ?? new Dictionary<string, string>())
            {
                if (!task.TaskParameters.Any(p => p.Name == added.Key))
                    task.TaskParameters.Add(new WebTaskParameter { Name = added.Key, Value = added.Value });
            }
            Tasks.Add(task);
            return task;
        }
    }
}
