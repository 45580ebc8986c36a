/*
 * Holds the fixed number of records placed in one column.
 */
namespace ReportRendering;

internal class ColumnReference
{
	private int recordCount;

	internal int RecordCount => this.recordCount;

	internal ColumnReference(int recordCount)
	{
		this.recordCount = recordCount;
	}
}
