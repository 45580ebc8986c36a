/*
 * Stores the points of one XYScatterSeries and draws their lines, markers and data labels. Each
 * added point is tied to the series, and its X and Y are pushed into the series' position and
 * value ranges. DrawLines sets the stroke state, draws segments with or without clipping, strokes
 * them and then draws the markers; DrawDataLabels is a separate call.
 */
using System;
using System.Text;
using System.Collections;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	internal class ScatterValues
	{
		/// <summary>
		/// Created on the first Add; Count and the indexer treat null as empty.
		/// </summary>
		private ArrayList values = null;

		private XYScatterSeries series;

		internal ScatterValues(XYScatterSeries series)
		{
			this.series = series;
		}

		/// <summary>
		/// val is the Y value and position is the X value; they feed the value and position ranges
		/// respectively. Throws ChartException when the list already contains an equal value, which
		/// ArrayList.Contains checks with Equals.
		/// </summary>
		public ScatterValue Add(float val, float position)
		{
			ScatterValue value = new ScatterValue(val, position);
			value.ScatterSeries = this.series;

			if (values != null)
			{
				if ( !(values.Contains(value)) )
				{
					values.Add(value);	
				}
				else
				{
					throw new ChartException("Same XYScatterValue object can't be added more than once.");
				}
			}
			else
			{
				values = new ArrayList();
				values.Add(value);
			}
			// The range updates come after the duplicate check, so a rejected value leaves the
			// series ranges untouched.
			UpdatePositionRange(position);
			UpdateValueRange(val);

			return value;
		}

		public void Add(ScatterValue val)
		{
			val.ScatterSeries = this.series;

			if (values != null)
			{
				if ( !(values.Contains(val)) )
				{
					values.Add(val);	
				}
				else
				{
					throw new ChartException("Same XYScatterValue object can't be added more than once.");
				}
			}
			else
			{
				values = new ArrayList();
				values.Add(val);
			}
			UpdatePositionRange(val.ScatterXValue);
			UpdateValueRange(val.ScatterYValue);
		}

		/// <summary>
		/// Assigns the value to both extremes of the series; the series' own setters decide whether
		/// its range widens.
		/// </summary>
		internal void UpdateValueRange(float value)
		{
			series.MaxValue = value;
			series.MinValue = value;
		}

		internal void UpdatePositionRange(float position)
		{
			series.MaxPosition = position;
			series.MinPosition = position;
		}

		public int Count
		{
			get
			{
				if (values != null)
				{
					return values.Count;
				}
				else
				{
					return 0;
				}
			}
		}

		public ScatterValue this[int index]
		{
			get
			{
				// An index at or beyond Count, or an empty list, yields null instead of an
				// exception.
				if (values != null && index < values.Count)
				{
					return (ScatterValue)values[index];
				}
				else
				{
					return null;
				}
			}
		}

		internal void DrawDataLabels(ContentWriter writer)
		{
			ValueDisplayOptions lChartLabel = null;

			if (series.DataLabel != null)
			{
				lChartLabel = series.DataLabel;
			}

			PlotArea lPlotArea = series.PlotArea;

			for (int iLoop = 0; iLoop < values.Count; iLoop++)
			{
				ScatterValue lScatterValue = (ScatterValue)values[iLoop];
				float lXPos = lScatterValue.XPos;
				float lYPos = lScatterValue.YPos;


				// A point's own label replaces the series label for that point only.
				if (lScatterValue.DataLabel != null)
				{
					lChartLabel = lScatterValue.DataLabel;
				}
				else
				{
					lChartLabel = series.DataLabel;
				}

				if (lChartLabel != null)
				{
					// With clipping on, only the Y position is tested against the plot area, with
					// 0.001 of slack, so points outside it horizontally are still labelled.
					if (!lPlotArea.ClipToPlotArea || (lPlotArea.ClipToPlotArea && lYPos + 0.001f >= lPlotArea.Y && lYPos + 0.001f <= lPlotArea.Y + lPlotArea.Height))
					{
						lChartLabel.ApplyDefaults(lPlotArea.Chart);

						StringBuilder lLabelText = new StringBuilder();
						lLabelText.Append(lChartLabel.Prefix);

						if (lChartLabel.ShowYValue)
						{
							lLabelText.Append(lScatterValue.ScatterYValue.ToString(series.YValueFormat));
						}

						// The separator is added whenever the text is non-empty, even when only
						// Prefix is there. Example: Y 4.5 and X 2 give the formatted Y, then
						// Separator, then 2 unformatted.
						if (lChartLabel.ShowXValue)
						{
							if (lLabelText.Length > 0)
							{
								lLabelText.Append(lChartLabel.Separator + lScatterValue.ScatterXValue.ToString());
							}
							else
							{
								lLabelText.Append(lScatterValue.ScatterXValue);
							}
						}

						if (lChartLabel.Series)
						{
							if (lLabelText.Length > 0)
							{
								lLabelText.Append(lChartLabel.Separator + series.Name);
							}
							else
							{
								lLabelText.Append(series.Name);
							}
						}
						lLabelText.Append(lChartLabel.Suffix);
						lChartLabel.DrawRotatedLabel(writer, lXPos, lYPos, lLabelText.ToString());
					}
				}
			}
		}

		internal void DrawMarkers(PlotArea plotArea, ContentWriter writer)
		{
			if (series.Marker != null)
			{
				for (int iLoop = 0; iLoop < values.Count; iLoop++)
				{
					ScatterValue lScatterValue = (ScatterValue)values[iLoop];
					// A marker without a color takes the series color; this assignment changes the
					// shared Marker itself.
					if (series.Marker.Color == null)
					{
						series.Marker.Color = series.Color;
					}
					float lXPos = lScatterValue.XPos;
					float lYPos = lScatterValue.YPos;

					if (!plotArea.ClipToPlotArea || (plotArea.ClipToPlotArea && lYPos + 0.001f >= plotArea.Y && lYPos + 0.001f <= plotArea.Y + plotArea.Height))
					{
						series.Marker.Draw(writer, lXPos, lYPos);
					}
					
				}
			}
		}

		internal void DrawLines(ContentWriter writer, bool connectPoints)
		{
			PlotArea lPlotArea = series.PlotArea;

			if (values != null && values.Count > 0)
			{
				writer.SetGraphicsMode();
				writer.SetLineWidth(series.Width);
				writer.SetStrokeColor(series.Color);
				writer.SetLineStyle(series.LineStyle);
				writer.SetLineCap(series.LineCap);
				writer.SetLineJoin(series.LineJoin);

				if (lPlotArea.ClipToPlotArea)
				{
					// When connecting, each point draws the clipped segment to its successor, so n
					// points make n - 1 calls. Otherwise each point is drawn alone, with index 0
					// and no successor.
					if (connectPoints)
					{
						for (int iLoop = 0; iLoop < values.Count - 1; iLoop++)
						{
							ScatterValue lFromScatterValue = (ScatterValue)values[iLoop];
							ScatterValue lToScatterValue = (ScatterValue)values[iLoop + 1];

							lFromScatterValue.DrawClippedSegment(writer, iLoop, connectPoints, lToScatterValue);
						}
					}
					else
					{
						for ( int iLoop = 0; iLoop <= values.Count - 1; iLoop++ )
						{
							((ScatterValue)values[iLoop]).DrawClippedSegment(writer, 0, connectPoints, null);
						}
					}
				}
				else
				{
					// Without clipping, every point draws its own segment and passes its index.
					for (int iLoop = 0; iLoop <= values.Count - 1; iLoop++)
					{
						((ScatterValue)values[iLoop]).DrawSegment(writer, iLoop, connectPoints);
					}
				}

				// The path is stroked only when the points are connected and the dash pattern is
				// not None.
				if (connectPoints && series.LineStyle != DashPattern.None)
				{
					writer.Write_S();
				}

				// The line style is reset to solid before the markers are drawn over the line, so
				// the line's dash pattern does not apply to them.
				writer.SetLineStyle(DashPattern.Solid);
				DrawMarkers(lPlotArea, writer);
			}
		}
	}
}
