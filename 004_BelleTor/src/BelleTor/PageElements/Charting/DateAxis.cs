namespace BelleTor.PageElements.Charting
{
	#region Enums
	/// <summary>
	/// Represents the unit of interval.
	/// </summary>
internal enum DateTimeUnit { Year, Month, Day, Hour, Minute, Second, Undefined }
	#endregion
}

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>
	/// Bottom is 0 and so the default anchor; Floating and Origin must be set explicitly.
	/// </summary>
	internal enum CategoryAxisAnchorType
	{
		Bottom,
		Top,
		Floating,
		Origin
	}
}
