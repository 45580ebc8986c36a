using Units;

namespace App.Pagination
{
	/// <summary>
	/// The split-action codes that page elements return from AdjustHeight. The splitting itself is
	/// in LayoutPartBuilder.cs.
	/// </summary>
	internal partial class LayoutPartBuilder
	{
		/// <summary>
		/// Action codes lie just above the minimum length, so they cannot be mistaken for real
		/// positions.
		/// </summary>
		internal static readonly Length2 SplitActionUnsupported = Length2.Add(Length2.MinValue, Length2.FromSingle(1f));

		internal static readonly Length2 SplitActionRelocate = Length2.Add(Length2.MinValue, Length2.FromSingle(2f));

		internal static readonly Length2 SplitActionSplit = Length2.Add(Length2.MinValue, Length2.FromSingle(3f));

		internal static readonly Length2 SplitActionDefer = Length2.Add(Length2.MinValue, Length2.FromSingle(4f));

		internal static readonly Length2 SplitActionColumnBreak = Length2.Add(Length2.MinValue, Length2.FromSingle(5f));
	}
}
