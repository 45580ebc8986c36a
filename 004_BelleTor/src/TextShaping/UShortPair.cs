namespace TextShaping;

/// <summary>
/// Two ushort values kept as a pair.
/// </summary>
internal struct UShortPair
{
	internal ushort First;

	internal ushort Second;

	internal UShortPair(ushort first, ushort second)
	{
		First = first;
		Second = second;
	}
}
