using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;
using Levels;
using System;
using System.Collections;

namespace BelleTor.PageElements.Charting;

/// <summary>
/// This class represents a collection of Title objects for Charting.
/// </summary>
internal class ChartTitleCollection
{
    #region "Constructors"

    /// <summary>
    /// Initializes a new instance of the Titles class with the  specified Chart Object.
    /// </summary>
    /// <param name="chart">The Chart Object with which this Title collection will be associated.</param>
    internal ChartTitleCollection(ChartElement chart)
    {
        // The chart may be null here; Add then stores titles without binding them, and the Chart
        // setter can supply it later.
        parentChart = chart;
        titles = new ArrayList();
    }

    #endregion "Constructors"

    #region "Public Methods"

    /// <summary>
    /// Adds the specified Title to the collection of Titles.
    /// </summary>
    /// <param name="title">Title object to add.</param>
    public void Add(ChartTitle title)
    {
        // The title is stored before the null check, so a null entry is kept and later casts in
        // the layout loops will fail on it.
        titles.Add(title);

        // If parentChart is not null it indicates titles collection is added as a Chart object's Properties.
        if (parentChart != null && title != null && parentChart != null)
        {
            title.ApplyChartDefaults(parentChart);
        }
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1; the cast fails if
    /// the stored item is not a ChartTitle.
    /// </summary>
    public ChartTitle this[int index] => (ChartTitle)titles[index];

    #endregion "Public Methods"

    #region "Public Properties"

    public int Count => titles.Count;

    #endregion "Public Properties"

    #region "Internal Methods"

    /// <summary>
    /// Method is used to call AddTitle for each Title object in this collection.
    /// </summary>
    /// <param name="cos">Canvas object.</param>
    /// <param name="plotArea">PlotArea object.</param>
    /// <param name="axis">YAxis object.</param>
    internal void LayoutYAxisTitles(ContentWriter cos, PlotArea plotArea, ValueAxis axis)
    {
        // Running offset handed to each title: the sum of TitleHeight of the titles already drawn,
        // so each one is placed past the previous ones.
        float titleHeight = 0f;
        ValueAxisTitlePosition axisTitlePosition = axis.TitlePosition;

        // The loop direction decides which title sits nearest the axis: in forward order the first
        // title gets offset 0, in reverse order the last one does.
        switch (axisTitlePosition)
        {
            // Reverse order: with titles A, B of heights 10 and 12, B is drawn at offset 0 and A
            // at 12.
            case ValueAxisTitlePosition.LeftOfPlotArea:
                {
                    //Draw starting from reverse direction
                    for (int i = titles.Count - 1; i >= 0; i--)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawYAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }

                    break;
                }
            case ValueAxisTitlePosition.RightOfPlotArea:
                {
                    //Draw starting from forward direction
                    for (int i = 0; i < titles.Count; i++)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawYAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }

            case ValueAxisTitlePosition.LeftOfYAxis:
                {
                    //Draw starting from reverse direction
                    for (int i = titles.Count - 1; i >= 0; i--)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawYAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }
            case ValueAxisTitlePosition.RightOfYAxis:
                {
                    //Draw starting from forward direction
                    for (int i = 0; i < titles.Count; i++)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawYAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }
            // Automatic picks the order from the anchor type: Floating and Origin use reverse
            // order, any other anchor uses forward order.
            case ValueAxisTitlePosition.Automatic:
                {
                    if (axis.AnchorType == ValueAxisAnchorType.Floating || axis.AnchorType == ValueAxisAnchorType.Origin)
                    {
                        //Draw starting from reverse direction
                        for (int i = titles.Count - 1; i >= 0; i--)
                        {
                            ChartTitle title = (ChartTitle)titles[i];
                            title.DrawYAxisTitle(cos, plotArea, axis, titleHeight);
                            titleHeight += title.TitleHeight;
                        }
                    }
                    else
                    {
                        //Draw starting from forward direction
                        for (int i = 0; i < titles.Count; i++)
                        {
                            ChartTitle title = (ChartTitle)titles[i];
                            title.DrawYAxisTitle(cos, plotArea, axis, titleHeight);
                            titleHeight += title.TitleHeight;
                        }
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Method is used to call AddTitle for each Title object in this collection for the specified XAxis.
    /// </summary>
    /// <param name="cos">Canvas object.</param>
    /// <param name="plotArea">PlotArea object.</param>
    /// <param name="axis">XAxis object.</param>
    internal void LayoutXAxisTitles(ContentWriter cos, PlotArea plotArea, CategoryAxis axis)
    {
        float titleHeight = 0f;
        CategoryAxisTitlePosition axisTitlePosition = axis.TitlePosition;

        // Same offset scheme as the Y axis; below-axis positions use forward order and above-axis
        // positions use reverse order.
        switch (axisTitlePosition)
        {
            case CategoryAxisTitlePosition.BelowPlotArea:
                {
                    //Draw starting from forward direction
                    for (int i = 0; i < titles.Count; i++)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawXAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }

            case CategoryAxisTitlePosition.AbovePlotArea:
                {
                    //Draw starting from reverse direction
                    for (int i = titles.Count - 1; i >= 0; i--)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawXAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }
            case CategoryAxisTitlePosition.BelowXAxis:
                {
                    //Draw starting from forward direction
                    for (int i = 0; i < titles.Count; i++)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawXAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }
            case CategoryAxisTitlePosition.AboveXAxis:
                {
                    //Draw starting from reverse direction
                    for (int i = titles.Count - 1; i >= 0; i--)
                    {
                        ChartTitle title = (ChartTitle)titles[i];
                        title.DrawXAxisTitle(cos, plotArea, axis, titleHeight);
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }

            // For the X axis the Automatic rule is the opposite of the Y axis: Origin and Floating
            // use forward order, others use reverse order.
            case CategoryAxisTitlePosition.Automatic:
                {
                    if (axis.AnchorType == CategoryAxisAnchorType.Origin || axis.AnchorType == CategoryAxisAnchorType.Floating)
                    {
                        //Draw starting from forward direction
                        for (int i = 0; i < titles.Count; i++)
                        {
                            ChartTitle title = (ChartTitle)titles[i];
                            title.DrawXAxisTitle(cos, plotArea, axis, titleHeight);
                            titleHeight += title.TitleHeight;
                        }
                    }
                    else
                    {
                        //Draw starting from reverse direction
                        for (int i = titles.Count - 1; i >= 0; i--)
                        {
                            ChartTitle title = (ChartTitle)titles[i];
                            title.DrawXAxisTitle(cos, plotArea, axis, titleHeight);
                            titleHeight += title.TitleHeight;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Method is used to call AddTitle for each Title object in this collection, starting from the last one.
    /// </summary>
    /// <param name="cos">Canvas object.</param>
    /// <param name="plotArea">PlotArea object.</param>
    /// <param name="axis">Level of the titles.</param>
    /// <param name="outerRadius">Outer radius of the polar plotArea</param>
    internal void DrawTitlesReversed(ContentWriter cos, PlotArea plotArea, TitlePlacement axis, float outerRadius)
    {
        // Offsets start at 0 for the last title and grow toward the first one.
        float titleHeight = 0f;
        //Draw starting from reverse direction

        for (int i = titles.Count - 1; i >= 0; i--)
        {
            ChartTitle title = (ChartTitle)titles[i];
            title.DrawChartTitle(cos, plotArea, axis, outerRadius, titleHeight);
            titleHeight += title.TitleHeight;
        }
    }

    /// <summary>
    /// Forward counterpart of DrawTitlesReversed: the first title gets offset 0.
    /// </summary>
    internal void DrawTitles(ContentWriter cos, PlotArea plotArea, TitlePlacement axis, float outerRadius)
    {
        float titleHeight = 0f;
        //Draw starting from forward direction

        for (int i = 0; i < titles.Count; i++)
        {
            ChartTitle title = (ChartTitle)titles[i];
            title.DrawChartTitle(cos, plotArea, axis, outerRadius, titleHeight);
            titleHeight += title.TitleHeight;
        }
    }

    #endregion "Internal Methods"

    #region "Internal Properties"

    /// <summary>
    /// Total of all title heights, recomputed on each read; 0 for an empty collection.
    /// </summary>
    internal float TitlesHeight
    {
        get
        {
            float thght = 0f;
            ChartTitle et = null;

            for (int i = 0; i < titles.Count; i++)
            {
                et = (ChartTitle)titles[i];
                thght += et.TitleHeight;
            }

            return thght;
        }
    }

    internal ChartElement Chart
    {
        set => parentChart = value;
    }

    #endregion "Internal Properties"

    #region "Private/Protected Methods"

    #region "AddTitle Methods of Radar Chart"

    /// <summary>
    /// Only Top and Bottom draw anything; any other position leaves the titles undrawn.
    /// </summary>
    internal void DrawRotatedTitles(ContentWriter cos, TitlePlacement radarPosition)
    {
        ChartTitle title = null;

        float titleHeight = 0;
        bool isFirstTitle = true;

        switch (radarPosition)
        {
            case TitlePlacement.Top:
                {
                    //Draw starting from forward direction
                    for (int i = 0; i < titles.Count; i++)
                    {
                        title = (ChartTitle)titles[i];
                        title.DrawTitleText(cos, parentChart, radarPosition, titleHeight, isFirstTitle);
                        // Only the first title drawn gets isFirstTitle true; for Bottom that is
                        // the last title in the list.
                        isFirstTitle = false;
                        titleHeight += title.TitleHeight;
                    }
                    break;
                }
            case TitlePlacement.Bottom:
                {
                    //Draw starting from reverse direction
                    for (int i = titles.Count - 1; i >= 0; i--)
                    {
                        title = (ChartTitle)titles[i];
                        title.DrawTitleText(cos, parentChart, radarPosition, titleHeight, isFirstTitle);
                        isFirstTitle = false;
                        titleHeight += title.TitleHeight;
                    }

                    break;
                }
        }
    }

    #endregion "AddTitle Methods of Radar Chart"

    #endregion "Private/Protected Methods"

    #region "Private Variables"

    private ArrayList titles;
    private ChartElement parentChart;

    #endregion "Private Variables"
}
