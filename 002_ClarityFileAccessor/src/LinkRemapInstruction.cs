/*
 * A settable record of one link-rewrite instruction, passed in lists to
 * IFileDependencies.RemapLinks.
 */
namespace Clarity.FileAccessor
{
	public class LinkRemapInstruction
	{
		/// <summary>
		/// The three flags are set false explicitly; the string properties stay null until
		/// assigned.
		/// </summary>
		public LinkRemapInstruction()
		{
			this.FullReplacement = false;
			this.ForceUnload = false;
			this.ForceMakeRelative = false;
		}

		public string ProjectName { get; set; }
		public string LinkType { get; set; }
		public string PathType { get; set; }
		public string SearchFor { get; set; }
		public string ReplaceWith { get; set; }
		public bool FullReplacement { get; set; }
		public bool ForceUnload { get; set; }
		public bool ForceMakeRelative { get; set; }
	}
}
