/*
 * Holds one line of rule-check output for display, with the elements it refers to, the rule and
 * its result. A new row points at no element and is not clickable until a caller sets those
 * values. ToString returns Text, so list controls show that text.
 */
using Autodesk.Revit.DB;
using ClarityAPI.Space;
using ClarityClient.Objects.Space;

namespace ClarityClient.ViewModels
{
    public class RuleResultVM
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Text { get; set; }
        public ElementId ElementId { get; set; }
        public ElementId ComparedElementId { get; set; }
        public ActualRoom.CADTypeEnum CADType { get; set; }
        public AdjacencyRule Rule { get; set; }
        public RuleCheckResult RuleCheckResult { get; set; }
        public bool Clickable { get; set; }
        public RuleResultVM()
        {
            this.ElementId = ElementId.InvalidElementId;
            this.ComparedElementId = ElementId.InvalidElementId;
            this.Clickable = false;
        }
        public override string ToString()
        {
            return Text;
        }
    }
}
