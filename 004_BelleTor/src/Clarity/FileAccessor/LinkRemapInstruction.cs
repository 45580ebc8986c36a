/*
 * Holds one link remapping rule as settable properties: what to search for, its replacement, scope
 * strings, and three flags. The constructor sets all three flags to false, and the string
 * properties start null.
 */
namespace Clarity.FileAccessor
{
    public class LinkRemapInstruction
    {
        public string ProjectName { get; set; }
        public string LinkType { get; set; }
        public string PathType { get; set; }
        public string SearchFor { get; set; }
        public string ReplaceWith { get; set; }
        public bool FullReplacement { get; set; }
        public bool ForceUnload { get; set; }
        public bool ForceMakeRelative { get; set; }

        public LinkRemapInstruction()
        {
            FullReplacement = false;
            ForceUnload = false;
            ForceMakeRelative = false;
        }
    }
}
