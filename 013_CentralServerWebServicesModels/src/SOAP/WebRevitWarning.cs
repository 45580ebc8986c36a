namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// A Warning in a Revit File.
    /// </summary>
    [System.Serializable()]
    public class WebRevitWarning
    {
        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public WebRevitWarning()
        {
        }

        /// <summary>
        /// GUID of warning object.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Type of warning. (warning, error, modeling, etc)
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Name of warning. (ex: Revit Warning 1567)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Descriptin of warning.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Severity of Warning in Revit.
        /// </summary>
        public string RevitSeverity { get; set; }

        /// <summary>
        /// Custom Republic severity of Warning.
        /// </summary>
        public string ClaritySeverity { get; set; }

        /// <summary>
        /// Number of times warning appears in a Revit file.
        /// </summary>
        public int Encountered { get; set; }
    }
}
