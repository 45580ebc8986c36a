namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Project object.
    /// </summary>
    [System.Serializable()]
    public class WebProject
    {
        /// <summary>
        /// Plain holder for the project id, name and database name.
        /// </summary>
        private string id;
        private string name;
        private string projectDatabase;

        /// <summary>
        /// External ID of project.
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Name of project.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Database name of the project.
        /// </summary>
        public string ProjectDatabase
        {
            get { return projectDatabase; }
            set { projectDatabase = value; }
        }
    }
}
