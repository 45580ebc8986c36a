/*
 * Adds an abstract ComputeMinPercentValue to the series collection and passes true as its base
 * constructor's third argument.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	internal abstract class StackedSeriesLayout : global::ChartSeriesCollection
	{
		internal abstract void ComputeMinPercentValue();
		internal StackedSeriesLayout(CategoryAxis xAxis, ValueAxis yAxis) : base(xAxis, yAxis, true)
		{
		}
	}
}
