/*
 * Plain data rows for furniture and equipment checks: required against placed quantities per room,
 * requirement entries whose family is missing, and placed families that could not be identified.
 * Nothing here computes values; callers fill every property.
 */
using Autodesk.Revit.DB;

namespace ClarityClient.ViewModels
{
    public class FFEActualRequirementVM
    {
        public string Room { get; set; }
        public string FFECode { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public int QuantityRequired { get; set; }
        public int ActualQuantity { get; set; }
        /// <summary>
        /// Filled by the caller; nothing here keeps it equal to QuantityRequired minus
        /// ActualQuantity.
        /// </summary>
        public int QuantityDifference { get; set; }
        /// <summary>
        /// Internal setters let only this assembly attach the Revit objects behind a row.
        /// </summary>
        public FamilySymbol Symbol { get; internal set; }
        public Element RoomElement { get; internal set; }
        public string FamilyFileName { get; internal set; }
    }
    public class FFEMissingFamilyVM
    {
        public string FFECode { get; set; }
        public string Name { get; set; }
        public string RevitFamily { get; set; }
        public string Status { get; set; }
    }
    public class FFEUnidentifiedFamilyVM
    {
        public string Room { get; set; }
        public string Family { get; set; }
        public string Category { get; set; }
        public string TypeName { get; set; }
        public long Id { get; set; }
        public string FFECode { get; set; }
        public string Reason { get; set; }
    }
}
