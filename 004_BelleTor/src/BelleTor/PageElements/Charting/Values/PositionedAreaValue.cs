using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// A stacked area value placed by date; its slot is the date's index along the stack's date
	/// axis (StackedAreaSeriesBase._FindSlopes).
	/// </summary>
	internal class PositionedAreaValue : StackedAreaValueBase
	{
		private DateTime position;

		public PositionedAreaValue(float value1, DateTime position) : base(value1)
		{
			this.position = position;
		}

		public DateTime Position
		{
			get { return position; }
		}
	}
}
