/*
 * Describes a connection to a hub-based project: a ProjectConnection that also carries a hub name
 * and id, a region and a model identifier. The constructor is private, so instances come only from
 * the three static factories. Each factory builds the same base object and then sets one extra
 * field: ModelId, ModelTarget or RevitModelsOnly.
 */
namespace Clarity.FileAccessor
{
    internal class BIM360Connection : ProjectConnection
    {
        public string HubName { get; set; }
        public string ModelId { get; private set; }
        public string HubId { get; set; }
        public string Region { get; private set; }

        /// <summary>
        /// The platform project id goes into PlatFormProjectId, while clarityProjectId goes to the
        /// base. ModelId and ModelTarget start empty, and the base constructor leaves
        /// RevitModelsOnly true.
        /// </summary>
        private BIM360Connection(string projectName, string projectId, string region, string hubName, string hubId, string clarityProjectId, string server) : base(projectName, clarityProjectId)
        {
            this.ModelId = "";
            this.ModelTarget = "";
            this.PlatFormProjectId = projectId;
            this.Region = region;
            this.HubId = hubId;
            this.HubName = hubName;
            this.Server = server;
        }

        public static ProjectConnection getDataForBIM360ConnectionModelId(string projName, string projectId, string projectRegion, string hubName, string hubId, string clarityProjectId, string centralServer, string modelId)
        {
            var pl = new BIM360Connection(projName, projectId, projectRegion, hubName, hubId, clarityProjectId, centralServer);
            pl.ModelId = modelId;
            return pl;
        }

        public static ProjectConnection getDataForBIM360ConnectionTarget(string projName, string projectId, string projectRegion, string hubName, string hubId, string clarityProjectId, string centralServer, string modelTarget)
        {
            var pl = new BIM360Connection(projName, projectId, projectRegion, hubName, hubId, clarityProjectId, centralServer);
            pl.ModelTarget = modelTarget;
            return pl;
        }

        /// <summary>
        /// Only this factory can turn RevitModelsOnly off; the other two keep the base default of
        /// true.
        /// </summary>
        public static ProjectConnection getDataForBIM360ConnectionNew(string projName, string projectId, string projectRegion, string hubName, string hubId, string clarityProjectId, string centralServer, bool revitModelsOnly)
        {
            var pl = new BIM360Connection(projName, projectId, projectRegion, hubName, hubId, clarityProjectId, centralServer);
            pl.RevitModelsOnly = revitModelsOnly;
            return pl;
        }
    }
}
