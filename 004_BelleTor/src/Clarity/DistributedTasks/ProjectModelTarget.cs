/*
 * Holds one model to work on, with its identifiers and storage kind, and turns a JSON array into a
 * list of them.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Clarity.DistributedTasks
{
    internal class ProjectModelTarget
    {
        public string Name { get; set; }
        public string ExternalId { get; set; }
        public string Guid { get; set; }
        public string ModelType { get; set; }
        public EFileType FileType { get; set; }

        public enum EFileType
        {
            File, RevitServer, C4R, C4RNextGen, ProjectWise
        }

        public static List<ProjectModelTarget> DeserializeProjectModelTargets(string json)
        {
            // Default options apply: property names must match exactly in case, and FileType is
            // read as a number, e.g. 1 for RevitServer.
            return JsonSerializer.Deserialize<List<ProjectModelTarget>>(json);
        }
    }
}
