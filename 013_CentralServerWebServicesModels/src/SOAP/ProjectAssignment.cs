namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Assignment of a user to a project.
    /// </summary>
    [System.Serializable()]
    public class ProjectAssignment
    {
        /// <summary>
        /// Plain holder; setters store values without checks.
        /// </summary>
        private string projectId;
        private string userId;
        private ProjectUserRole projectRole;

        /// <summary>
        /// External ID of project.
        /// </summary>
        public string ProjectId
        {
            get { return projectId; }
            set { projectId = value; }
        }

        /// <summary>
        /// User you would like to assign to the project.
        /// </summary>
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// Project user role.
        /// </summary>
        public ProjectUserRole ProjectRole
        {
            // ProjectRole defaults to the enum's first member when never set.
            get { return projectRole; }
            set { projectRole = value; }
        }
    }
}
