// Central server stand-in, task-server side: what the task servers leave with the central server
// (registrations, alerts, uploaded artifacts, metrics) beside the queued tasks of ServerState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CentralServerWebServices.Models.SOAP;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn.TaskServer
{
    public class TaskServerState
    {
        public TaskServerState(ServerState state, string host, string artifactFolder)
        {
            State = state;
            Host = host;
            ArtifactFolder = artifactFolder;
        }

        /// <summary>This server's address as the task servers reach it (host:port): the Server of the tasks that it hands out.</summary>
        public string Host { get; }

        /// <summary>The task server machine that claimed each task.</summary>
        public Dictionary<int, string> ClaimedBy { get; } = new Dictionary<int, string>();

        public ServerState State { get; }

        /// <summary>Where uploaded files are kept: {folder}/{Artifacts|Backups}/{location}.</summary>
        public string ArtifactFolder { get; }

        /// <summary>Registered task servers (ProcessorServerDetails as they were posted), each with its Id.</summary>
        public List<JObject> TaskServers { get; } = new List<JObject>();

        public List<JObject> Alerts { get; } = new List<JObject>();
        public List<JObject> Metrics { get; } = new List<JObject>();
        public List<string> DisabledPostTaskActions { get; } = new List<string>();
        public Dictionary<int, WebTaskPostAction> PostActions { get; } = new Dictionary<int, WebTaskPostAction>();
        public Dictionary<int, string> OutputRootFolders { get; } = new Dictionary<int, string>();

        /// <summary>Resumable artifact uploads: session id to its destination and location.</summary>
        internal Dictionary<string, KeyValuePair<string, string>> UploadSessions { get; } = new Dictionary<string, KeyValuePair<string, string>>();

        /// <summary>A field of a posted JSON object, whatever the case of its name (the clients send camelCase or PascalCase).</summary>
        public static JToken Field(JObject o, string name) => o.GetValue(name, StringComparison.OrdinalIgnoreCase);

        /// <summary>The latest registration of a task server and processor.</summary>
        public JObject Registration(string server, string processor)
            => TaskServers.LastOrDefault(r => string.Equals((string)Field(r, "ServerName"), server, StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)Field(r, "ProcessorType"), processor, StringComparison.OrdinalIgnoreCase));

        public WebTask Task(int id) => State.Tasks.FirstOrDefault(t => t.Id == id);

        /// <summary>
        /// A task server's service token: base64 of {"Token": UTC time, "Version": 1.0}; it holds
        /// for a quarter of an hour either side of now.
        /// </summary>
        public static bool IsServiceToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                return false;
            try
            {
                var json = JObject.Parse(Encoding.UTF8.GetString(System.Convert.FromBase64String(token)));
                var stamp = DateTime.Parse((string)json["Token"], null, System.Globalization.DateTimeStyles.RoundtripKind).ToUniversalTime();
                return Math.Abs((DateTime.UtcNow - stamp).TotalMinutes) <= 15;
            }
            catch (Exception ex) when (ex is FormatException || ex is JsonException || ex is ArgumentException || ex is InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>A file that a task server uploaded, stored under the destination's folder.</summary>
        public string Store(string destination, string location, byte[] contents, long offset = 0)
        {
            var relative = (location ?? "").Replace('\\', '/').TrimStart('/');
            if (relative.Split('/').Any(p => p == ".."))
                throw new ArgumentException("The upload location may not leave the destination: " + location);
            var path = Path.Combine(ArtifactFolder, destination, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var fs = new FileStream(path, offset == 0 ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.Write))
            {
                fs.Position = offset;
                fs.Write(contents, 0, contents.Length);
            }
            return path;
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Converters = { new StringEnumConverter() }, NullValueHandling = NullValueHandling.Ignore };

        /// <summary>Copies between the stand-in's tasks and the task service's types, which have the same fields.</summary>
        public static T Convert<T>(object value) => value == null ? default(T) : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, Settings), Settings);
    }
}
