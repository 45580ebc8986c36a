using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Values of a line series on a date-time X axis (LineSeries2).
	/// </summary>
	internal class LineValues : LineValueCollection
	{
		internal LineValues(LineSeries2 lineSeries) : base(lineSeries) {}
	}
}
