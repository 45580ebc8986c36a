namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// System Setting Object.
    /// </summary>
    [System.Serializable]
    public class WebSystemSetting
    {
        /// <summary>
        /// One setting as a name and value pair, both strings.
        /// </summary>
        public WebSystemSetting()
        {
        }

        /// <summary>
        /// Name of system setting.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value of system settings.
        /// </summary>
        public string Value { get; set; }
    }
}
