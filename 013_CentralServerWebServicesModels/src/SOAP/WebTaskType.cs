namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Metadata describing a task type.
    /// </summary>
    [System.Serializable()]
    public class WebTaskType
    {
        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public WebTaskType()
        {
        }

        /// <summary>
        /// Name of task type.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Display name of task type.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Scopes supported by plugin.
        /// </summary>
        public string Scopes { get; set; }
        
        /// <summary>
        /// Category of task. (Static Report, Data Extraction, BIM, Space Planning, etc).  
        /// If provided, can be used to nest task types on front-end.
        /// </summary>
        public string Category { get; set; }
        
        /// <summary>
        /// Platforms supported by this plugin.
        /// </summary>
        public string Platforms { get; set; }
        
        /// <summary>
        /// Supported extensions by this plugin. (Ex: .rvt)
        /// </summary>
        public string Extensions { get; set; }

        /// <summary>
        /// HTML that helps user define arguments.
        /// </summary>
        public string ConfigHeader { get; set; }
    }
}
