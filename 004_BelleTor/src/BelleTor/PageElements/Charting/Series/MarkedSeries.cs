/*
 * Draws a named series as a filled area with an optional marker and data label. The foreground
 * pass builds and draws the area from its AreaValueCollection, and the background pass draws that
 * collection's data labels.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	internal abstract class MarkedSeries : NamedSeries
	{
		/// <summary>
		/// Set through AreaValues; both render passes dereference it, so it must be assigned before
		/// the series is drawn.
		/// </summary>
		private AreaValueCollection areaValues;
		private DataLabel dataLabel;
		private Marker marker;

		private string valueFormat = "#.##";

		internal MarkedSeries(string name, CategoryAxis xAxis, NumericYAxis yAxis, Color2 color, Marker marker, Legend legend) : base(name, xAxis, yAxis, color)
		{
			base.DrawBehindAxis = true;
			if (legend != null)
			{
				this.Legend = legend;
			}

			this.marker = marker;
		}

		/// <summary>
		/// Gets or sets how the value is output.
		/// </summary>
		public string ValueFormat
		{
			get
			{
				return valueFormat;
			}
			set
			{
				valueFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets how the data label will appear.
		/// </summary>
		public DataLabel DataLabel
		{
			get
			{
				return dataLabel;
			}
			set
			{
				dataLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets how the marker will appear.
		/// </summary>
		public Marker Marker
		{
			get
			{
				return marker;
			}
			set
			{
				marker = value;
			}
		}

		internal AreaValueCollection AreaValues
		{
			get
			{
				return areaValues;
			}
			set
			{
				areaValues = value;
			}
		}

		internal override void RenderBackground(ContentWriter writer)
		{
			areaValues.DrawAreaDataLabels(writer);
		}

		internal override void RenderForeground(ContentWriter writer)
		{
			// An empty collection draws no area. Otherwise the value array and points are rebuilt
			// on every call, in this order, before the area is drawn.
			if (areaValues.Count > 0)
			{
				areaValues.BuildAreaValueArray();
				areaValues.BuildPoints();
				areaValues.DrawArea(writer);
			}
		}
	}
}
