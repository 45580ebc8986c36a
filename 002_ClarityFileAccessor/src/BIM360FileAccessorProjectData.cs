/*
 * Holds connection details for one hub-hosted project, and the only way to build it is through
 * three static factories, since the constructor is private. Each factory passes the same hub,
 * region, server and project identifiers to the constructor. The constructor forwards the name and
 * Clarity project id to the base and stores the rest. The factory then sets exactly one extra
 * field by object initializer: a model id, a model target, or the Revit-only flag for a new
 * connection. Fields a factory does not set keep the constructor's empty-string defaults or the
 * base's values.
 */
namespace Clarity.FileAccessor
{
    public class BIM360FileAccessorProjectData : FileAccessorProjectData
    {
        private BIM360FileAccessorProjectData(string projectName, string projectId, string region, string hubName, string hubId, string clarityProjectId, string server)
            : base(projectName, clarityProjectId)
        {
            // Empty strings rather than null, so an object built for one mode still has these two
            // fields blank but non-null.
            ModelId = "";
            ModelTarget = "";

            PlatFormProjectId = projectId;
            Region = region;
            HubId = hubId;
            HubName = hubName;
            Server = server;

        }

        public string HubName { get; set; }
        public string ModelId { get; private set; }
        public string HubId { get; set; }
        public string Region { get; private set; }

        /// <summary>
        /// The return type is the base class, so callers that need HubId, HubName or Region must
        /// cast back to this type.
        /// </summary>
        public static FileAccessorProjectData getDataForBIM360ConnectionModelId(
            string projName,
            string projectId,
            string projectRegion,
            string hubName,
            string hubId,
            string clarityProjectId,
            string centralServer,
            string modelId)
        {
            return new BIM360FileAccessorProjectData(projName, 
                projectId, 
                projectRegion,
                hubName, 
                hubId, 
                clarityProjectId, 
                centralServer)
            { ModelId = modelId };
        }
        public static FileAccessorProjectData getDataForBIM360ConnectionTarget(
            string projName,
            string projectId,
            string projectRegion,
            string hubName,
            string hubId,
            string clarityProjectId,
            string centralServer,
            string modelTarget)
        {
            return new BIM360FileAccessorProjectData(projName,
                projectId,
                projectRegion,
                hubName,
                hubId,
                clarityProjectId,
                centralServer)
            { ModelTarget = modelTarget };
        }
        public static FileAccessorProjectData getDataForBIM360ConnectionNew(
            string projName,
            string projectId,
            string projectRegion,
            string hubName,
            string hubId,
            string clarityProjectId,
            string centralServer,
            bool revitModelsOnly)
        {
            return new BIM360FileAccessorProjectData(projName,
                 projectId,
                 projectRegion,
                 hubName,
                 hubId,
                 clarityProjectId,
                 centralServer)
            { RevitModelsOnly = revitModelsOnly };
        }
    }
}
