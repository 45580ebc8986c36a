using System.Collections;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>
	/// The X axes of a plot area. Series without an axis of their own share the one axis of each
	/// kind that the collection makes on first use.
	/// </summary>
	internal class XAxisCollection
	{
		private ArrayList axes = new ArrayList();
		private PlotArea plotArea;
		private NumericXAxis numericXAxis;
		private IndexedXAxis indexedXAxis;
		private DateTimeXAxis dateTimeXAxis;

		internal XAxisCollection(PlotArea plotArea)
		{
			this.plotArea = plotArea;
		}

		/// <summary>Adds the axis once and ties it to this plot area.</summary>
		public void Add(CategoryAxis axis)
		{
			if (!axes.Contains(axis))
			{
				axis.PlotArea = plotArea;
				axes.Add(axis);
			}
		}

		public int Count => axes.Count;

		public CategoryAxis this[int index] => (CategoryAxis)axes[index];

		/// <summary>The first axis added, or null while there is none.</summary>
		internal CategoryAxis DefaultXAxis => axes.Count > 0 ? (CategoryAxis)axes[0] : null;

		internal NumericXAxis NumericXAxis
		{
			get
			{
				if (numericXAxis == null)
				{
					numericXAxis = new NumericXAxis();
					Add(numericXAxis);
				}
				return numericXAxis;
			}
		}

		internal IndexedXAxis IndexedXAxis
		{
			get
			{
				if (indexedXAxis == null)
				{
					indexedXAxis = new IndexedXAxis();
					Add(indexedXAxis);
				}
				return indexedXAxis;
			}
		}

		internal DateTimeXAxis DateTimeXAxis
		{
			get
			{
				if (dateTimeXAxis == null)
				{
					dateTimeXAxis = new DateTimeXAxis();
					Add(dateTimeXAxis);
				}
				return dateTimeXAxis;
			}
		}

		internal void PrepareLayout()
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].PrepareLayout();
			}
		}

		/// <summary>Axis lines and ticks, drawn under the series.</summary>
		internal void DrawBackLayer(ContentWriter writer)
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].DrawLine(writer);
			}
		}

		/// <summary>Axis labels, drawn between the series behind and in front of the axes.</summary>
		internal void DrawXAxes(ContentWriter writer)
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].DrawLabels(writer);
			}
		}

		/// <summary>Axis titles, drawn over everything else.</summary>
		internal void DrawFrontLayer(ContentWriter writer)
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].DrawTitles(writer);
			}
		}

		internal float FirstLabelHalfWidth
		{
			get
			{
				float value = 0f;
				for (int i = 0; i < axes.Count; i++)
				{
					if (value < this[i].FirstLabelHalfWidth)
					{
						value = this[i].FirstLabelHalfWidth;
					}
				}
				return value;
			}
		}

		internal float LastLabelHalfWidth
		{
			get
			{
				float value = 0f;
				for (int i = 0; i < axes.Count; i++)
				{
					if (value < this[i].LastLabelHalfWidth)
					{
						value = this[i].LastLabelHalfWidth;
					}
				}
				return value;
			}
		}
	}

	/// <summary>
	/// The Y axes of a plot area. Series without an axis of their own share the one axis of each
	/// kind that the collection makes on first use.
	/// </summary>
	internal class YAxisCollection
	{
		private ArrayList axes = new ArrayList();
		private PlotArea plotArea;
		private NumericYAxis numericYAxis;
		private IndexedYAxis indexedYAxis;
		private DateTimeYAxis dateTimeYAxis;

		internal YAxisCollection(PlotArea plotArea)
		{
			this.plotArea = plotArea;
		}

		/// <summary>Adds the axis once and ties it to this plot area.</summary>
		public void Add(ValueAxis axis)
		{
			if (!axes.Contains(axis))
			{
				axis.PlotArea = plotArea;
				axes.Add(axis);
			}
		}

		public int Count => axes.Count;

		public ValueAxis this[int index] => (ValueAxis)axes[index];

		/// <summary>The first axis added, or null while there is none.</summary>
		internal ValueAxis DefaultYAxis => axes.Count > 0 ? (ValueAxis)axes[0] : null;

		internal NumericYAxis NumericYAxis
		{
			get
			{
				if (numericYAxis == null)
				{
					numericYAxis = new NumericYAxis();
					Add(numericYAxis);
				}
				return numericYAxis;
			}
		}

		internal IndexedYAxis IndexedYAxis
		{
			get
			{
				if (indexedYAxis == null)
				{
					indexedYAxis = new IndexedYAxis();
					Add(indexedYAxis);
				}
				return indexedYAxis;
			}
		}

		internal DateTimeYAxis DateTimeYAxis
		{
			get
			{
				if (dateTimeYAxis == null)
				{
					dateTimeYAxis = new DateTimeYAxis();
					Add(dateTimeYAxis);
				}
				return dateTimeYAxis;
			}
		}

		internal void PrepareLayout()
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].PrepareLayout();
			}
		}

		/// <summary>Axis lines and ticks, drawn under the series.</summary>
		internal void DrawBackLayer(ContentWriter writer)
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].DrawLine(writer);
			}
		}

		/// <summary>Axis labels, drawn between the series behind and in front of the axes.</summary>
		internal void DrawYAxes(ContentWriter writer)
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].DrawLabels(writer);
			}
		}

		/// <summary>Axis titles, drawn over everything else.</summary>
		internal void DrawFrontLayer(ContentWriter writer)
		{
			for (int i = 0; i < axes.Count; i++)
			{
				this[i].DrawTitles(writer);
			}
		}
	}
}
