namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// What the series collection needs of anything it holds: the legend the series is listed in
	/// and the plot area it is drawn in.
	/// </summary>
	internal interface ISeries
	{
		Legend Legend { get; set; }

		PlotArea PlotArea { get; }
	}
}
