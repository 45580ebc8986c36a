// Central server stand-in: the space-planning routes (/REST/SpacePlanning/{projectId}/...) that the
// add-in's IClaritySpaceAPI calls. Each project keeps its program as lists of JSON objects by name
// (Departments, RoomTypes, FunctionalAreas, Levels, RoomRequirements, AdjacencyRules, Scenarios,
// CustomParameters, Actuals, ActualsFFE, CADModels), its settings and the FFE items of each room type,
// seeded from CentralServer.json and changed by the add-in's adds, updates and deletes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CentralServerStandIn
{
    public class SpaceProgramRecord
    {
        public Dictionary<string, List<JObject>> Lists { get; set; } = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        public JObject Settings { get; set; } = new JObject { ["Units"] = "Imperial" };
        /// <summary>The FFE items that each room type (by RoomTypeId) requires.</summary>
        public Dictionary<string, List<JObject>> RoomTypeFFEItems { get; set; } = new Dictionary<string, List<JObject>>();
    }

    public static class SpacePlanningRoutes
    {
        private static readonly Regex _route = new Regex(@"/REST/SpacePlanning/([^/]+)/(\w+)(?:/([^/]+))?(/FFEItems)?$", RegexOptions.IgnoreCase);

        /// <summary>The id field of a list's items; the rest use ExternalId.</summary>
        private static string idField(string list)
        {
            switch (list.ToLowerInvariant())
            {
                case "roomtypes": return "RoomTypeId";
                case "cadmodels": return "Id";
                default: return "ExternalId";
            }
        }

        public static bool TryHandle(ServerState state, string method, string path, string body, out HttpStatusCode status, out object reply)
        {
            status = HttpStatusCode.NotFound;
            reply = null;
            var m = _route.Match(path);
            if (!m.Success)
                return false;

            var project = state.FindProject(Uri.UnescapeDataString(m.Groups[1].Value));
            if (project == null)
            {
                reply = "Unknown project.";
                return true;
            }
            string name = m.Groups[2].Value;
            string id = m.Groups[3].Success ? Uri.UnescapeDataString(m.Groups[3].Value) : null;

            lock (state.Lock)
            {
                var program = project.SpacePlanning;
                if (name.Equals("Settings", StringComparison.OrdinalIgnoreCase) && method == "GET")
                {
                    status = HttpStatusCode.OK;
                    reply = program.Settings;
                    return true;
                }
                if (m.Groups[4].Success && method == "GET")
                {
                    List<JObject> items;
                    status = HttpStatusCode.OK;
                    reply = id != null && program.RoomTypeFFEItems.TryGetValue(id, out items) ? items : new List<JObject>();
                    return true;
                }

                List<JObject> list;
                if (!program.Lists.TryGetValue(name, out list))
                    program.Lists[name] = list = new List<JObject>();
                string key = idField(name);

                switch (method)
                {
                    case "GET":
                        status = HttpStatusCode.OK;
                        reply = list;
                        return true;
                    case "POST":
                    {
                        var item = JObject.Parse(body);
                        if (key != "Id")
                            set(item, key, Guid.NewGuid().ToString());
                        if (name.Equals("RoomRequirements", StringComparison.OrdinalIgnoreCase))
                            set(item, "ReqId", list.Select(r => (int?)get(r, "ReqId") ?? 0).DefaultIfEmpty(0).Max() + 1);
                        list.Add(item);
                        status = HttpStatusCode.OK;
                        reply = item;
                        return true;
                    }
                    case "PUT":
                    {
                        var update = JObject.Parse(body);
                        var existing = list.FirstOrDefault(i => (string)get(i, key) == (string)get(update, key));
                        if (existing == null)
                        {
                            reply = "No such item.";
                            return true;
                        }
                        foreach (var p in update.Properties())
                            set(existing, p.Name, p.Value);
                        status = HttpStatusCode.OK;
                        reply = existing;
                        return true;
                    }
                    case "DELETE":
                    {
                        int removed = list.RemoveAll(i => (string)get(i, key) == id);
                        status = removed > 0 ? HttpStatusCode.OK : HttpStatusCode.NotFound;
                        reply = removed > 0 ? "Deleted" : "No such item.";
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Property names are matched without case: the add-in sends camelCase, the data file PascalCase.</summary>
        private static JToken get(JObject o, string name)
        {
            return o.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        private static void set(JObject o, string name, JToken value)
        {
            var p = o.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (p != null) p.Value = value;
            else o[name] = value;
        }
    }
}
