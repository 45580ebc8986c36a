namespace App.Pagination
{
	/// <summary>
	/// Which part of a related element a no-split zone keeps together: its top, the whole
	/// element (the default), or its bottom.
	/// </summary>
	internal enum ElementRelationship
	{
		Top,
		Center,
		Bottom
	}
}
