/*
 * Carries the settings for aligning spaces: two sort keys, a spacing amount with its unit, and an
 * alignment mode.
 */
namespace ClarityClient.Objects {
    public class AlignSpacesOptions {
        public string OrderBy { get; set; }

        public string ThenBy { get; set; }

        public float Spacing { get; set; }

        public Autodesk.Revit.DB.ForgeTypeId Unit { get; set; }

        public SpaceAlignment Alignment { get; set; }
    }
}
