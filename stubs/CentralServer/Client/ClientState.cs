// Central server stand-in, Revit add-in side: what the add-in leaves with the central server
// (change-request updates, open/sync times, metrics, warnings met, CAD info, journals, REST
// sign-ins) beside ServerState, seeded from CentralServer.Client.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CentralServerWebServices.Models.SOAP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn.Client
{
    /// <summary>One timed open or sync, or one metric value, as the health service received it.</summary>
    public class RevitMeasure
    {
        public string User { get; set; }
        public string ModelIdentifier { get; set; }
        public string RevitVersion { get; set; }
        public string Operation { get; set; }
        public string Machine { get; set; }
        public string Accelerator { get; set; }
        public long FileSize { get; set; }
        public float Value { get; set; }
        public DateTime Date { get; set; }
    }

    public class ClientState
    {
        public const string DataFileName = "CentralServer.Client.json";

        /// <summary>The pass phrase that clients encrypt a transmitted password with.</summary>
        public string TransmitKey { get; set; }

        /// <summary>The latest version of each client application, served as {Updates}/{name}.txt.</summary>
        public Dictionary<string, string> ClientVersions { get; set; } = new Dictionary<string, string>();

        /// <summary>Change requests; the model name is the model's identifier.</summary>
        public List<ChangeRequest> ChangeRequests { get; set; } = new List<ChangeRequest>();

        /// <summary>The warnings that the server rates (ClaritySeverity), and those that clients met.</summary>
        public List<WebRevitWarning> RevitWarnings { get; set; } = new List<WebRevitWarning>();

        public List<RevitMeasure> Performance { get; set; } = new List<RevitMeasure>();
        public List<RevitMeasure> Metrics { get; set; } = new List<RevitMeasure>();
        public List<JObject> CADInfos { get; set; } = new List<JObject>();

        /// <summary>Uploaded journals by file name.</summary>
        public Dictionary<string, byte[]> Journals { get; } = new Dictionary<string, byte[]>();

        /// <summary>Resumable journal uploads: session id to the parts received so far.</summary>
        internal Dictionary<string, MemoryStream> UploadSessions { get; } = new Dictionary<string, MemoryStream>();

        /// <summary>REST access tokens: token to user name.</summary>
        public Dictionary<string, string> RestTokens { get; } = new Dictionary<string, string>();

        [JsonIgnore]
        public ServerState State { get; private set; }

        /// <summary>The seed beside the stand-in's assembly (CentralServer.Client.json).</summary>
        public static ClientState Load(ServerState state)
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(ClientState).Assembly.Location), DataFileName);
            var client = JsonConvert.DeserializeObject<ClientState>(File.ReadAllText(path));
            client.State = state;
            return client;
        }

        public object Lock { get { return State.Lock; } }

        /// <summary>Writes what the stand-in took on its console, so that a user sees it stored.</summary>
        internal static void Stored(string what)
        {
            Console.WriteLine("[stored] " + what);
        }
    }
}
