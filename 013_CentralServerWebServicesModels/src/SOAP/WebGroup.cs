namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Group object.
    /// </summary>
    [System.Serializable()]
    public class WebGroup
    {
        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public WebGroup()
        {
        }

        /// <summary>
        /// External ID of group.
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Name of group.
        /// </summary>
        public string Name { get; set; }
    }

}
