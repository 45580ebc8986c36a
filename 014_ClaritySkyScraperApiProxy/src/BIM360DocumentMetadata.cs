using System.Collections.Generic;

namespace Clarity.SkyScraperApiProxy
{
    /// <summary>
    /// Metadata of one document version, as the metadata API returns it.
    /// </summary>
    public class BIM360DocumentMetadata
    {
        public string urn { get; set; }
        public string itemUrn { get; set; }
        public string name { get; set; }
        public string title { get; set; }
        public List<BIM360CustomAttribute> customAttributes { get; set; }
        public BIM360ApprovalStatus approvalStatus { get; set; }
    }
}
