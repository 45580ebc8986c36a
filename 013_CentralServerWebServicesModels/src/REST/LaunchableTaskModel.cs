namespace CentralServerWebServices.Models.REST
{
    /// <summary>
    /// Contains all necessary data to serialize a response containing a list of available tasks.
    /// </summary>
    public class LaunchableTaskModel
    {
        /// <summary>
        /// Task Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Name of task
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// True if task only to be initiated from single project file
        /// </summary>
        public bool FileScoped { get; set; }
        /// <summary>
        /// True if task has customizable parameters
        /// </summary>
        public bool IsCustomizable { get; set; }
        /// <summary>
        /// Task Type
        /// </summary>
        public string TaskType { get; set; }
        /// <summary>
        /// True if target of task can be customized from user
        /// </summary>
        public bool IsTargetCustomizable { get; set; }


        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public LaunchableTaskModel()
        {

        }
    }
}
