/*
 * Display row for an element that could not be paired with a requirement, holding its numeric
 * element id, element type text, requirement id and an issue description. The constructor only
 * copies its four arguments.
 */
using ClarityAPI.Space;
using System.Reflection;

namespace ClarityClient.ViewModels
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class UnmatchedRequirementVM
    {
        private ActualRoom _actualRoom { get; set; }
        public string ActualElementType { get; set; }
        public long ElementId { get; set; }
        public string RequirementId { get; set; }
        public string Issue { get; set; }

        public UnmatchedRequirementVM(long elementId, string elementType, string requirementId, string issue)
        {
            ElementId = elementId;
            RequirementId = requirementId;
            Issue = issue;
            ActualElementType = elementType;
        }
        public ActualRoom GetActualRoom()
        {
            return _actualRoom;
        }
    }
}
