using ClarityAPI.Space;
using ClarityClient.Helpers;
using ClarityClient.ViewModels;

namespace ClarityClient.Objects.Space
{
    /// <summary>
    /// Result of one adjacency rule check, made on either a single element or a pair of elements.
    /// </summary>
    public class RuleCheckResult
    {
        public long ElementId { get; set; }
        public long ElementId2 { get; set; }
        public ActualRoom.CADTypeEnum CADType { get; set; }
        public string RequirementId { get; set; }
        public string CADIdentifier { get; set; }
        public string Name { get; set; }
        public AdjacencyRule Rule { get; set; }
        public AdjacencyRuleVM RuleVM { get; set; }
        public bool Passed { get; set; }
        public string Message { get; set; }
        public double Distance { get; internal set; }
        public RoomCheckResult RoomCheckResult { get; internal set; }
        
        public RuleCheckResult()
        {
            // -1 means no second element, as in single-element door or window checks. Code reading
            // ElementId2 must treat -1 as absent.
            ElementId2 = -1; // Initialize to -1 for cases where this is a single element test on a Door Window. For these tests, no second element is available.
        }
    }
}
