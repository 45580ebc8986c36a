using System;

namespace BelleTor.PageElements.Charting
{
	/// <summary>Thrown when a chart is built in a way it cannot be drawn, e.g. a value added twice.</summary>
	internal class ChartException : Exception
	{
		internal ChartException(string message) : base(message)
		{
		}
	}
}
