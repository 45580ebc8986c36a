using Units;

namespace ReportRendering;

/// <summary>
/// A record's place in its chain and its height. The elements it holds, and cloning and split
/// heights over them, are in RecordBase.cs (with its ElementCollection base).
/// </summary>
internal abstract partial class RecordBase
{
	private Length2 height;

	private RecordBase next;

	internal abstract int IndexNumber { get; set; }

	internal Length2 Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	internal RecordBase Next
	{
		get
		{
			return this.next;
		}
		set
		{
			this.next = value;
		}
	}

	internal virtual bool SplitedRecord => false;

	internal RecordBase(Length2 height)
	{
		this.height = height;
	}
}
