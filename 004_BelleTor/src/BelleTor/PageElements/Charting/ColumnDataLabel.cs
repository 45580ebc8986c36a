/*
 * Column data label whose constructors all pass straight through to DataLabel. Its one added
 * property, Location, holds a ChartTextBaseline that starts at Default.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting
{
	/// <summary>
	/// A DataLabel that adds a
	/// baseline location and has no percentage constructor.
	/// </summary>
	internal class ColumnDataLabel : DataLabel
	{
		/// <summary>
		/// DrawLabel takes a baseline of this type, and Middle there centres a vertical Above label
		/// on its point.
		/// </summary>
		private ChartTextBaseline location = ChartTextBaseline.Default;

		public ColumnDataLabel(bool showValue)
			: base(showValue)
		{
		}

		public ColumnDataLabel(bool showValue, bool showSeries)
			: base(showValue, showSeries)
		{
		}

		public ColumnDataLabel(bool showValue, bool showPosition, bool showSeries)
			: base(showValue, showPosition, showSeries)
		{
		}

		public ColumnDataLabel(PdfFont font, float fontSize, Color2 color, bool showValue)
			: base(font, fontSize, color, showValue)
		{
		}

		public ChartTextBaseline Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}
	}
}
