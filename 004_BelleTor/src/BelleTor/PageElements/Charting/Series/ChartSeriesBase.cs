using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Series
{
    /// <summary>
    /// A thin base that only passes name, color and legend through to ChartSeries.
    /// </summary>
    partial class ChartSeriesBase : ChartSeries
    {
        internal ChartSeriesBase(String name, Color2 color, Legend legend) : base(name, color, legend) { }
    }
}
