/*
 * Holds three independent flags that choose whether the X value, the Y value and the series name
 * are shown. Each constructor sets only the flags it takes, and any other flag stays false, so
 * ValueDisplayOptions(true) shows only the Y value.
 */
using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting;

/// <summary>
/// This class defines which values are shown.
/// </summary>
internal class ValueDisplayOptions : ChartLabelBase
{
    public ValueDisplayOptions(bool yValue)
    {
        showYValue = yValue;
    }

    #region "Constructors"

    public ValueDisplayOptions(bool yValue, bool series)
    {
        showYValue = yValue;
        showSeries = series;
    }

    /// <summary>
    /// Unlike the two-argument form, which starts with the Y flag, this one takes X, then Y, then
    /// series.
    /// </summary>
    public ValueDisplayOptions(bool xValue, bool yValue, bool series)
    {
        showXValue = xValue;
        showYValue = yValue;
        showSeries = series;
    }

    #endregion "Constructors"

    #region "Public Properties"

    public bool ShowXValue
    {
        set => showXValue = value;
        get => showXValue;
    }

    public bool ShowYValue
    {
        set => showYValue = value;
        get => showYValue;
    }

    public bool Series
    {
        set => showSeries = value;
        get => showSeries;
    }

    #endregion "Public Properties"

    #region "Private Variables"

    private bool showSeries;
    private bool showXValue;
    private bool showYValue;

    #endregion "Private Variables"
}
