namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Details of a Task Plugin.
    /// </summary>
    [System.Serializable()]
    public class Plugin
    {
        /// <summary>
        /// Type of plugin.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Version of plugin.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Configuration pf plugin.
        /// </summary>
        public string Configuration { get; set; }

        /// <summary>
        /// List of parameters supported by plugin.
        /// </summary>
        public string PlatformParameters { get; set; }

        /// <summary>
        /// List of scopes supported by plugin.
        /// </summary>
        public string Scopes { get; set; }

        /// <summary>
        /// Header to be shown in config area.
        /// </summary>
        public string ConfigHeader { get; set; }

        /// <summary>
        /// URL to online help/documentation for plugin.
        /// </summary>
        public string HelpURL { get; set; }

        /// <summary>
        /// True if plugin supports post actions.
        /// </summary>
        public bool SupportsPostAction { get; set; }

        /// <summary>
        /// True if plugin uses user specific resources.
        /// </summary>
        public string HasUserSpecificResources { get; set; }

        /// <summary>
        /// List of supported platforms.
        /// </summary>
        public string Platforms { get; set; }

        /// <summary>
        /// Name of category this plugin should be grouped in (in UI)
        /// </summary>
        public string Category { get; set; }
    }
}
