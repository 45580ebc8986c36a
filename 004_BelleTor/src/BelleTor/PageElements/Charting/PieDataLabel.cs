/*
 * Pie data label that, like ColumnDataLabel, adds a Location baseline starting at Default. It also
 * offers the four-flag constructor, so percentage display can be switched on at construction, and
 * all constructors pass straight through to DataLabel.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting
{
	internal class PieDataLabel : DataLabel
	{
		private ChartTextBaseline location = ChartTextBaseline.Default;

		public PieDataLabel(bool showValue)
			: base(showValue)
		{
		}

		public PieDataLabel(bool showValue, bool showSeries)
			: base(showValue, showSeries)
		{
		}

		public PieDataLabel(bool showValue, bool showPosition, bool showSeries)
			: base(showValue, showPosition, showSeries)
		{
		}

		public PieDataLabel(bool showValue, bool showPercentage, bool showPosition, bool showSeries)
			: base(showValue, showPercentage, showPosition, showSeries)
		{
		}

		public PieDataLabel(PdfFont font, float fontSize, Color2 color, bool showValue)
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
