namespace TextShaping
{
	/// <summary>
	/// Direction of a run. The values carry the tests the shaper makes on them: bit 1 clear for
	/// the horizontal pair (value &amp; ~1 is 4), bit 0 set for the backward one of each pair
	/// (value &amp; ~2 is 4 for a forward direction), and XOR with 1 reverses a direction.
	/// </summary>
	internal enum TextDirection
	{
		Invalid = 0,
		LeftToRight = 4,
		RightToLeft = 5,
		TopToBottom = 6,
		BottomToTop = 7,
	}
}
