namespace PdfMerging;

/// <summary>
/// The values are explicit and unordered, so they are not bit flags; combining them with | yields
/// no defined member.
/// </summary>
internal enum ProcessFlagCode
{
	/// <summary>
	/// Zero is the default, so an unset field reads as None.
	/// </summary>
	None = 0,
	Flag1 = 59196299,
	Flag2 = 87121142,
	Flag3 = 1768372,
	Flag4 = 227890501,
	Flag5 = 260744409,
	Flag6 = 4332005,
	Flag7 = 277248371,
	Flag8 = 406725201,
	Flag9 = 6367590,
}
