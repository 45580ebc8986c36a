/*
 * An ExpandableRecord that always reports itself as a split record.
 */
namespace ReportRendering
{
	internal class ElementFragment : ExpandableRecord
	{
		internal ElementFragment(Units.Length2 height) : base(height)
		{
		}

		internal override bool SplitedRecord
		{
			get{ return true; }
		}
	}
}
