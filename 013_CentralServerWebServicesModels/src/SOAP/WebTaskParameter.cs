namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// A runtime parameter for a WebTask. 
    /// </summary>
    [System.Serializable()]
    public class WebTaskParameter
    {
        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public WebTaskParameter()
        {
        }

        /// <summary>
        /// Name of Parameter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value of Parameter.
        /// </summary>
        public string Value { get; set; }
    }
}
