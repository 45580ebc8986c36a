/*
 * One project filter rule with ids, an Include flag that chooses include or exclude, a filter type
 * and its text.
 */
namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Project Include/Exclude Filters
    /// </summary>
    [System.Serializable]
    public class ProjectFilter
    {
        public string ExternalId { get; set; }

        public string ProjectId { get; set; }

        public bool Include { get; set; }

        public string FilterType { get; set; }

        public string Text { get; set; }
    }
}
