/*
 * Adds to ChartLabelBase's style four flags that choose what a data label shows: value,
 * percentage, position and series. All four start false, and each constructor sets only the ones
 * it takes.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting
{
	internal class DataLabel : ChartLabelBase
	{
		private bool showValue;

		private bool showPercentage;

		private bool showPosition;

		private bool showSeries;

		public DataLabel(bool showValue)
		{
			this.showValue = showValue;
		}

		public DataLabel(bool showValue, bool showSeries)
		{
			this.showValue = showValue;
			this.showSeries = showSeries;
		}

		public DataLabel(bool showValue, bool showPosition, bool showSeries)
		{
			this.showValue = showValue;
			this.showPosition = showPosition;
			this.showSeries = showSeries;
		}

		public DataLabel(bool showValue, bool showPercentage, bool showPosition, bool showSeries)
		{
			this.showValue = showValue;
			this.showPercentage = showPercentage;
			this.showPosition = showPosition;
			this.showSeries = showSeries;
		}

		/// <summary>
		/// Font, size and colour given here count as set. A null font or colour, or a size of zero
		/// or less, is later filled from the chart by ApplyDefaults.
		/// </summary>
		public DataLabel(PdfFont font, float fontSize, Color2 color, bool showValue)
		{
			base.Font = font;
			base.FontSize = fontSize;
			base.Color = color;
			this.showValue = showValue;
		}

		public bool ShowValue
		{
			get
			{
				return showValue;
			}
			set
			{
				showValue = value;
			}
		}

		public bool ShowPercentage
		{
			get
			{
				return showPercentage;
			}
			set
			{
				showPercentage = value;
			}
		}

		public bool ShowPosition
		{
			get
			{
				return showPosition;
			}
			set
			{
				showPosition = value;
			}
		}

		public bool ShowSeries
		{
			get
			{
				return showSeries;
			}
			set
			{
				showSeries = value;
			}
		}
	}
}
