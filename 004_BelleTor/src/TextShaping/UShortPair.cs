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

/// <summary>
/// Orders pairs by their first value only (the composition table is sorted by code point).
/// </summary>
internal class FirstValueComparer : System.Collections.Generic.IComparer<UShortPair>
{
	public int Compare(UShortPair x, UShortPair y)
	{
		return x.First.CompareTo(y.First);
	}
}
