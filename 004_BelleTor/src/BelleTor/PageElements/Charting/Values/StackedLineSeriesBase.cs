/*
 * Holds the values of one line in a stacked line chart and draws it. AddValue stores values in
 * insertion order, then ArrangeValues spreads them into a slot array indexed by x position, with
 * float.MaxValue marking an empty slot, and BuildPathOps derives move and line codes from that
 * array. DrawLines stacks this series on top of the earlier ones in the shared series list, writes
 * the segments and records each value's page coordinates. DrawDataLabels and DrawMarkers then read
 * those coordinates, so ArrangeValues must run before any drawing and DrawLines before labels.
 */
using Graphics.BelleTor;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
    /// <summary>
    /// Base collection of stacked line values.
    /// </summary>
	internal abstract class StackedLineSeriesBase
	{       
		#region Fields

		/// <summary>
		/// Created by the first AddValue call; null means no value has been added yet.
		/// </summary>
		ArrayList lineValues;

		BelleTor.PageElements.Charting.Series.LineSeriesBase3 stackedLineSeries;
		/// <summary>
		/// One slot per x position after ArrangeValues; float.MaxValue marks a position with no
		/// value, and the array stays null until ArrangeValues runs.
		/// </summary>
		float[] positionValues;
		/// <summary>
		/// Per-slot path codes from BuildPathOps: 'x' for an empty slot, 'm' starts a run, 'l'
		/// continues one; only the clipped drawing branch reads them.
		/// </summary>
		char[] pathOps;

		#endregion
		
		#region Methods
		
		internal StackedLineSeriesBase(LineSeriesBase3 stackedLineSeries)
		{
			this.stackedLineSeries = stackedLineSeries;
		}
		
		#endregion

		#region Properties
		
		internal LineSeriesBase3 StackedLineSeriesElement
		{
			get {return stackedLineSeries;}
		}
		
		#endregion

		/// <summary>
		/// Links the value to this series, then appends it; adding the same object twice throws
		/// ChartException. The link is set before the check, so a rejected value is still linked.
		/// </summary>
		internal void AddValue(StackedLineValue value) 
		{ 
			value.StackedLineSeries = stackedLineSeries;
			if (lineValues != null)
			{
				if (!lineValues.Contains(value))
				{
					lineValues.Add(value);
				}
				else 
				{
					throw new ChartException("Same LineValue object can't be added more than once.");
				}
			}
			else
			{
				lineValues = new ArrayList();
				lineValues.Add(value);
			}
		}

		/// <summary>
		/// Must follow ArrangeValues. A filled slot at index 0 or after an empty slot becomes 'm',
		/// a filled slot after a filled one becomes 'l', and empty slots stay 'x'. Example: slots
		/// [5, empty, 3, 4] give m, x, m, l.
		/// </summary>
		internal void BuildPathOps()
		{
			pathOps = new char[positionValues.Length];
			for (int i = 0; i < pathOps.Length; i++)
			{
				pathOps[i] = 'x';
			}

			for (int i = 0;i < pathOps.Length; i++)
			{
				if (i == 0)
				{
					if (positionValues[i] != float.MaxValue)
					{
						pathOps[i] = 'm';
					}
				}
				else
				{
					if (positionValues[i] != float.MaxValue)
					{
						if (pathOps[i - 1] == 'm')
						{
							pathOps[i] = 'l';
						}
						else if (pathOps[i - 1] == 'x')
						{
							pathOps[i] = 'm';
						}
						else if (pathOps[i - 1] == 'l')
						{
							pathOps[i] = 'l';
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the slot array from all added values; needs at least one AddValue call first,
		/// since lineValues is read without a null check.
		/// </summary>
		internal void ArrangeValues()
		{
			positionValues = new float[lineValues.Count];
			for (int i = 0; i < lineValues.Count; i++)
			{
				positionValues[i] = float.MaxValue;
			}
			StackedLineValue lv = null;
			DateLineValue sltlv = null;
			IndexedStackedLineValue stlv = null;
			// Indexed values go to their Position, date values to their Indexed slot, and plain
			// values to their list index, which is also stored in Index for FindValue. A later
			// value for the same slot overwrites an earlier one.
			for (int i = 0; i < lineValues.Count; i++)
			{
				lv = (StackedLineValue)lineValues[i];
				if (lv is IndexedStackedLineValue)
				{
					stlv = (IndexedStackedLineValue)lv;
					if (stlv.Position < positionValues.Length)
					{
						positionValues[stlv.Position] = stlv.Value;
					}
					else
					{
						// Example: three values, one of them at position 5, grow the array from 3
						// to 6 slots, leaving slots 3 and 4 empty unless another value fills them.
						ExpandValues(stlv.Position);
						positionValues[stlv.Position] = stlv.Value;
					}
				}
				else if (lv is DateLineValue)
				{
					sltlv = (DateLineValue)lv;
					int pos = sltlv.Indexed;
					if (pos < positionValues.Length)
					{
						positionValues[pos] = sltlv.Value;
					}
					else
					{
						ExpandValues(pos);
						positionValues[pos] = sltlv.Value;
					}
				}
				else
				{
					positionValues[i] = lv.Value;
					lv.Index = i;
				}
			}
		}

		/// <summary>
		/// Grows the slot array to pos + 1 entries with the new slots empty and the existing slots
		/// kept; callers pass only a pos at or past the current length.
		/// </summary>
		private void ExpandValues(int pos)
		{
			float[] temp = new float[pos + 1];
			for (int j = 0; j < temp.Length; j++)
			{
				temp[j] = float.MaxValue;
			}
			Array.Copy(positionValues, 0, temp, 0, positionValues.Length);
			positionValues = temp;
		}

		public int Count
		{
			get
			{
				if (this.lineValues == null)
				{
					return 0;
				}
				return lineValues.Count;
			}
		}

		/// <summary>
		/// An index at or past Count, or an empty collection, yields null instead of an exception.
		/// </summary>
		public StackedLineValue this[int index]
		{
			get
			{
				if ((this.lineValues != null) && (index < this.lineValues.Count))
				{
					return (StackedLineValue)this.lineValues[index];
				}
				return null;
			}
		}

		/// <summary>
		/// Returns float.MaxValue when the array is not built yet or the slot is out of range, the
		/// same as the empty-slot marker, so callers treat both as missing.
		/// </summary>
		internal float GetValueAt(int lvIndex2)
		{
			if (positionValues != null)
			{
				if (lvIndex2 < positionValues.Length)
				{
					return positionValues[lvIndex2];
				}
			}
			return float.MaxValue;
		}

		/// <summary>
		/// Same lookup as GetValueAt, but a missing slot is reported as 0.
		/// </summary>
		internal float GetValueOrZero(int lvIndex)
		{
			if (positionValues != null)
			{
				if (lvIndex < positionValues.Length)
				{
					if (positionValues[lvIndex] != float.MaxValue)
					{
						return positionValues[lvIndex];
					}
					else
					{
						return 0;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Maps a slot back to its value object by matching both the slot number and the exact
		/// float; the match key depends on the value's type, mirroring ArrangeValues. The exact
		/// compare works because the slot holds a copy of that same Value. Returns the first match
		/// or null.
		/// </summary>
		internal StackedLineValue FindValue(float value1, int index)
		{
			for (int i = 0; i < lineValues.Count; i++)
			{
				StackedLineValue lv1 = (StackedLineValue)lineValues[i];
				if (lv1 is DateLineValue)
				{
					DateLineValue sltlv = (DateLineValue)lv1;
					if (sltlv.Indexed == index && sltlv.Value == value1)
					{
						return lv1;
					}
				}
				else if (lv1 is IndexedStackedLineValue)
				{
					IndexedStackedLineValue stlv = (IndexedStackedLineValue)lv1;
					if (stlv.Position == index && stlv.Value == value1)
					{
						return lv1;
					}
				}
				else 
				{
					if (lv1.Index == index && lv1.Value == value1)
					{
						return lv1;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Number of slots after ArrangeValues, empty ones included; 0 before it runs.
		/// </summary>
		internal int MaxPosition
		{
			get 
			{
				if (positionValues != null)
				{
					return positionValues.Length;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// First slot holding exactly this value, or int.MaxValue when none does; when a value
		/// repeats, the earliest slot wins.
		/// </summary>
		internal int IndexOfValue(float value1)
		{
			for (int i = 0; i < positionValues.Length; i++)
			{
				if (value1 == positionValues[i])
				{
					return i;
				}
			}
			return int.MaxValue;
		}

		/// <summary>
		/// Stacked height at one slot: adds that slot across series 0 through index of
		/// seriesCollection inclusive, skipping empty slots. Example: slot values 4, empty, 3 with
		/// index 2 give 7. Every element must be a LineSeriesBase3.
		/// </summary>
		internal float SumValuesUpTo(int index, int position, ArrayList seriesCollection)
		{
			float stackedValue = 0;
			float preStackedValue = 0;

			for (int k = 0; k <= index; k++)
			{
                preStackedValue = ((LineSeriesBase3)seriesCollection[k]).StackedLineValues.GetValueAt(position);
				if (preStackedValue != float.MaxValue)
				{
					stackedValue += preStackedValue;
				}
			}

			return stackedValue;
		}

		/// <summary>
		/// Draws nothing until ArrangeValues has run; the clipped branch also needs BuildPathOps,
		/// because it reads pathOps.
		/// </summary>
		internal void DrawLines(ContentWriter writer, int index, ArrayList seriesCollection)
		{
			PlotArea chartArea = stackedLineSeries.PlotArea;
			bool condition = false;
			if (this.positionValues != null)
			{
				if (this.positionValues.Length != 0)
				{
					writer.SetGraphicsMode();

					writer.SetLineWidth(this.stackedLineSeries.Width);
					writer.SetStrokeColor(this.stackedLineSeries.Color);
					writer.SetLineStyle(this.stackedLineSeries.LineStyle);
					writer.SetLineCap(this.stackedLineSeries.LineCapStyle);
					writer.SetLineJoin(this.stackedLineSeries.LineJoinStyle);

					// Only the first drawn segment starts with a move; later segments continue the
					// same path with line operators.
					StackedLineValue previousLineValue = null;
					StackedLineValue lv = null;
					float previousValue = 0;
					float currentValue = 0;
					bool shouldMoveToInitialPos = true;

					if (this.positionValues != null)
					{
						if (this.positionValues.Length != 0)
						{
							if (chartArea.ClipToPlotArea)
							{
								// When clipping is on, the loop is bounded by the axis tick count
								// as well as by the array length.
								for (int i = 0; i < this.stackedLineSeries.XAxis.Tick - 1 && i < this.positionValues.Length - 1; i++)
								{
									// A segment needs both ends filled, so a gap leaves those
									// positions undrawn.
									if (this.positionValues[i] != float.MaxValue && this.positionValues[i+1] != float.MaxValue)
									{
										previousLineValue = this.FindValue(this.positionValues[i], i);
										lv = this.FindValue(this.positionValues[i+1], i+1);
										if (previousLineValue != null && lv != null)
										{
											condition = true;
											// Both ends use cumulative sums, so this line sits on
											// top of the series before it in seriesCollection.
											previousValue = this.SumValuesUpTo(index, i, seriesCollection);
											currentValue = this.SumValuesUpTo(index, i+1, seriesCollection);
											// The value at slot i draws toward the value at i + 1
											// and records the page position of both.
											previousLineValue.DrawClippedLine(writer, i, lv, previousValue, currentValue, shouldMoveToInitialPos, pathOps[i], pathOps[i+1]);
											shouldMoveToInitialPos = false;
										}
									}
								}
							}
							else
							{
								for (int i = 0; i < this.positionValues.Length - 1; i++)
								{
									if (this.positionValues[i] != float.MaxValue && this.positionValues[i+1] != float.MaxValue)
									{
										previousLineValue = this.FindValue(this.positionValues[i], i);
										lv = this.FindValue(this.positionValues[i+1], i+1);
										if (previousLineValue != null && lv != null)
										{
											condition = true;
											previousValue = this.SumValuesUpTo(index, i, seriesCollection);
											currentValue = this.SumValuesUpTo(index, i+1, seriesCollection);
											previousLineValue.DrawLine(writer, i, lv, previousValue, currentValue, shouldMoveToInitialPos);
											shouldMoveToInitialPos = false;
										}
									}
								}
							}
						}
					}
					// Strokes once for the whole path, and only when a segment was written and the
					// line style is not None; markers are drawn either way.
					if (condition && this.stackedLineSeries.LineStyle != Graphics.BelleTor.DashPattern.None)
					{
						writer.Write_S();
					}
					this.DrawMarkers(chartArea, writer);
				}
			}
		}

		/// <summary>
		/// Reads the XPos and YPos set while drawing lines, so call it after DrawLines; the slot
		/// array must also be built.
		/// </summary>
		internal void DrawDataLabels(ContentWriter writer)
		{
			// A per-value label replaces the series default for that position only.
			DataLabel _defaultDataLabel = null;
			if (this.stackedLineSeries.DataLabel != null)
			{
				_defaultDataLabel = this.stackedLineSeries.DataLabel;
			}
			PlotArea chartArea = this.stackedLineSeries.PlotArea;
			for (int i = 0; i < this.positionValues.Length ; i++)
			{
				if (this.positionValues[i] != float.MaxValue)
				{
					StackedLineValue lv = this.FindValue(this.positionValues[i], i);
					if (lv != null)
					{
						float xPos = lv.XPos;
						float yPos = lv.YPos;
						if (lv.DataLabel != null)
						{
							_defaultDataLabel = lv.DataLabel;
						}
						else
						{
							_defaultDataLabel = this.stackedLineSeries.DataLabel;
						}
						if (_defaultDataLabel != null)
						{
							float tolerance = 0.001f;
							// The small tolerance keeps labels that lie on a plot edge from being
							// dropped by float rounding when clipping is on.
							if (!chartArea.ClipToPlotArea || (chartArea.ClipToPlotArea && yPos + tolerance >= chartArea.Y && yPos + tolerance <= chartArea.Y + chartArea.Height))							
							{
								_defaultDataLabel.ApplyDefaults(chartArea.Chart);
								// Text is Prefix, then the optional value, the x axis label for
								// the slot and the series name joined by Separator, then Suffix.
								// Because Prefix goes in first, a non-empty prefix with a hidden
								// value puts a separator right after the prefix.
								StringBuilder builder = new StringBuilder();
								builder.Append(_defaultDataLabel.Prefix);
								if ( _defaultDataLabel.ShowValue)
								{
									builder.Append(lv.Value.ToString(this.stackedLineSeries.ValueFormat));
								}
								if (_defaultDataLabel.ShowPosition)
								{
									if (builder.Length > 0)
									{
										builder.Append(_defaultDataLabel.Separator + this.stackedLineSeries.XAxis.AxisLabels.GetText(i));
									}
									else 
									{
										builder.Append(this.stackedLineSeries.XAxis.AxisLabels.GetText(i));
									}
								}

								if (_defaultDataLabel.ShowSeries)
								{
									if (builder.Length > 0)
									{
										builder.Append(_defaultDataLabel.Separator + this.stackedLineSeries.Name);
									}
									else
									{
										builder.Append(this.stackedLineSeries.Name);
									}
								}
								builder.Append(_defaultDataLabel.Suffix);
								_defaultDataLabel.DrawLabel(writer, xPos, yPos, builder.ToString(), false, false, false, ChartTextBaseline.Default);
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Takes the series color when the marker has none; this changes the shared Marker object
        /// for later drawing too.
        /// </summary>
        internal void DrawMarkers(PlotArea chartArea, ContentWriter writer)
		{
			if (this.stackedLineSeries.Marker != null)
			{
				if (this.stackedLineSeries.Marker.Color == null)
				{
					this.stackedLineSeries.Marker.Color = this.stackedLineSeries.Color;
				}
				StackedLineValue lv;
				for (int i = 0; i < this.positionValues.Length; i++)
				{
					if (this.positionValues[i] != float.MaxValue)
					{
						lv = this.FindValue(this.positionValues[i], i);
						if (lv != null)
						{
							float xPos = lv.XPos;
							float yPos = lv.YPos;
							// Both coordinates at zero mean no segment recorded a position for
							// this value, e.g. an isolated point between gaps. The position is
							// then computed from the value's own Value and the first slot holding
							// that value, with axis padding on both axes.
							if(xPos == 0 && yPos == 0)
							{
								float value1 = lv.Value;
								xPos = this.IndexOfValue(lv.Value) * this.stackedLineSeries.XAxis.Partition;						
								yPos = (value1 - this.stackedLineSeries.YAxis.Minimum) * this.stackedLineSeries.YAxis.Partition / 
									this.stackedLineSeries.YAxis.BaseInterval + (this.stackedLineSeries.YAxis.Partition * this.stackedLineSeries.YAxis.BaseAxisPaddingInterval);
								yPos = chartArea.Height + chartArea.Y - yPos;
								xPos = chartArea.X + (this.stackedLineSeries.XAxis.Partition * this.stackedLineSeries.XAxis.BaseAxisPaddingInterval) + xPos;
							}
							// With clipping on, markers outside the plot's vertical range are
							// skipped; && binds tighter than ||, so without clipping every marker
							// is drawn.
							if (chartArea.ClipToPlotArea && (yPos <= (chartArea.Y + chartArea.Height) && yPos >= chartArea.Y) || !chartArea.ClipToPlotArea)
							{
								this.stackedLineSeries.Marker.Draw(writer, xPos, yPos);
							}
						}
					}
				}
			}
		}

	}

}
