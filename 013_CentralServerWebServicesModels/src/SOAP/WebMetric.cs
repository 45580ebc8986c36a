namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Metric object.
    /// </summary>
    [System.Serializable()]
    public class WebMetric
    {
        public WebMetric()
        {
            // Guidance starts empty rather than null.
            Guidance = "";
        }

        /// <summary>
        /// Name of metric.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value of metric.
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// [OPTIONAL] Guidance (Deprecated)
        /// </summary>
        public string Guidance { get; set; }
    }
}
