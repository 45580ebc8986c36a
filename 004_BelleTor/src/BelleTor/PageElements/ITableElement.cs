/*
 * Enumerates which size dimension or bound a constraint applies to.
 */
#pragma warning disable CA1416

namespace BelleTor.PageElements
{
	#region Enums
	internal enum SizeConstraint
	{
		Width,
		Height,
		Min,
		Max,
		Absoulte
	}
	internal enum SizeDimension
	{
		Width,
		Height,
		Min,
		Max
	}
	#endregion Enums
}
