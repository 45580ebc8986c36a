using Graphics.BelleTor;
using System.Collections;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;

/// <summary>
/// The base of every stacked series: one series on the plot area that holds member series drawn
/// on top of one another. Series.ChartSeriesCollection (the plot area's own list) names it
/// global::ChartSeriesCollection; it adds it with Add(global::ChartSeriesCollection), gives it
/// axes through CreateIndexedXAxis/CreateIndexedYAxis/SetAxis and then calls AggregateValues.
/// </summary>
internal abstract class ChartSeriesCollection : SeriesBase
{
	private readonly ArrayList seriesLists = new ArrayList();

	/// <summary>True for the stacked layouts (StackedSeriesLayout), which also have a percent minimum.</summary>
	private readonly bool percentLayout;

	internal ChartSeriesCollection(CategoryAxis xAxis, ValueAxis yAxis, bool percentLayout) : base(xAxis, yAxis)
	{
		this.percentLayout = percentLayout;
	}

	/// <summary>The member series, in the order they were added (bottom of the stack first).</summary>
	internal ArrayList SeriesLists
	{
		get { return seriesLists; }
	}

	public int Count
	{
		get { return seriesLists.Count; }
	}

	public ChartElement this[int index]
	{
		get { return base_Get(index); }
	}

	internal ChartElement base_Get(int index)
	{
		return (ChartElement)seriesLists[index];
	}

	internal void base_Add(ChartElement element)
	{
		if (seriesLists.Contains(element))
		{
			throw new ColorException("Same Series can't be added more than once.");
		}
		seriesLists.Add(element);
	}

	internal abstract void ComputeMinValue();

	internal abstract void ComputeMaxValue();

	/// <summary>
	/// The members share the collection's plot area and legend and get their own legend entry
	/// and a colour from the plot area's cycle.
	/// </summary>
	internal override void AssignPlotArea(PlotArea plotArea)
	{
		base.AssignPlotArea(plotArea);
		for (int i = 0; i < seriesLists.Count; i++)
		{
			ChartElement element = (ChartElement)seriesLists[i];
			if (element.Legend == null)
			{
				element.Legend = Legend;
			}
			element.AssignPlotArea(plotArea);
			if (element.Legend != null)
			{
				plotArea.Series.AddLegendLabel(element);
			}
			plotArea.Series.AssignColorAndMarker(element);
		}
	}

	/// <summary>
	/// The plot area's shared category axis for this kind of stacked series: bars run along a
	/// numeric X axis (percent bars along the indexed one), the others are placed by date or index.
	/// </summary>
	internal void CreateIndexedXAxis()
	{
		if (this is StackedBarPlotBase)
		{
			XAxis = PlotArea.XAxes.NumericXAxis;
		}
		else if (this is IndexedBarSeriesCollectionBase || !PlotArea.Series.UsesDateTimeAxis(this))
		{
			XAxis = PlotArea.XAxes.IndexedXAxis;
		}
		else
		{
			XAxis = PlotArea.XAxes.DateTimeXAxis;
		}
	}

	/// <summary>
	/// Bars are placed by date or index along Y; the other percent layouts get a percentage axis of
	/// their own, and the rest the shared numeric axis.
	/// </summary>
	internal void CreateIndexedYAxis()
	{
		if (this is StackedBarPlotBase || this is IndexedBarSeriesCollectionBase)
		{
			YAxis = PlotArea.Series.UsesDateTimeAxis(this) ? PlotArea.YAxes.DateTimeYAxis : PlotArea.YAxes.IndexedYAxis;
		}
		else if (this is StackedSeriesLayout)
		{
			YAxis = new CategoryYAxis();
			PlotArea.YAxes.Add(YAxis);
		}
		else
		{
			YAxis = PlotArea.YAxes.NumericYAxis;
		}
	}

	/// <summary>Hands the collection's axes down to the member series.</summary>
	internal void SetAxis()
	{
		for (int i = 0; i < seriesLists.Count; i++)
		{
			if (seriesLists[i] is ChartSeriesBase)
			{
				((ChartSeriesBase)seriesLists[i]).XAxis = XAxis;
				((ChartSeriesBase)seriesLists[i]).YAxis = YAxis;
				((ChartSeriesBase)seriesLists[i]).Owner = this;
			}
			else if (seriesLists[i] is SeriesBase)
			{
				((SeriesBase)seriesLists[i]).XAxis = XAxis;
				((SeriesBase)seriesLists[i]).YAxis = YAxis;
			}
		}
	}

	/// <summary>
	/// Widens the position (or date) range to the members' and the value range to the stacked
	/// totals, after the axes are set; stacked layouts also take the percent minimum.
	/// </summary>
	internal void AggregateValues()
	{
		for (int i = 0; i < seriesLists.Count; i++)
		{
			if (seriesLists[i] is ChartSeriesBase)
			{
				ChartSeriesBase member = (ChartSeriesBase)seriesLists[i];
				MaxPosition = member.MaxPosition;
				MinPosition = member.MinPosition;
				if (member.MaxDate != System.DateTime.MinValue)
				{
					MaxDate = member.MaxDate;
					MinDate = member.MinDate;
				}
			}
		}
		ComputeMinValue();
		ComputeMaxValue();
		if (percentLayout)
		{
			((StackedSeriesLayout)this).ComputeMinPercentValue();
		}
	}
}
