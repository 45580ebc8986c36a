namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>Where the titles of an X axis are placed.</summary>
	internal enum CategoryAxisTitlePosition
	{
		Automatic,
		BelowPlotArea,
		AbovePlotArea,
		BelowXAxis,
		AboveXAxis
	}

	/// <summary>Where the titles of a Y axis are placed.</summary>
	internal enum ValueAxisTitlePosition
	{
		Automatic,
		LeftOfPlotArea,
		RightOfPlotArea,
		LeftOfYAxis,
		RightOfYAxis
	}

	/// <summary>Left is 0 and so the default anchor of a Y axis.</summary>
	internal enum ValueAxisAnchorType
	{
		Left,
		Right,
		Floating,
		Origin
	}
}
