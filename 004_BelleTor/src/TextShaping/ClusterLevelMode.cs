namespace TextShaping
{
	/// <summary>
	/// How glyph clusters are merged: MonotoneGraphemes (the default a buffer starts with) and
	/// MonotoneCharacters keep cluster values in order; Characters leaves each character its own
	/// cluster.
	/// </summary>
	internal enum ClusterLevelMode
	{
		MonotoneGraphemes = 0,
		MonotoneCharacters = 1,
		Characters = 2,
	}
}
