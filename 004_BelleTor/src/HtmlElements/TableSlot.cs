/*
 * An empty marker type: a non-null slot in the column-count grid marks an occupied cell position.
 */
namespace HtmlElements
{
	internal class TableSlot
	{
		public TableSlot()
		{
		}
	}
}
