/*
 * One point of a stacked line: its raw value, an optional data label, the owning series and the
 * page position computed when it is drawn. DrawLine and DrawClippedLine map the stacked sums for
 * this point and the next one onto the plot area. They store both positions on the two objects and
 * write path operators to the content writer. The clipped variant cuts the segment at the top and
 * bottom edges of the value axis range.
 */
using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents value of any series
	/// </summary>
	internal class StackedLineValue
	{
		#region Fields

		private float value;
		private DataLabel dataLabel;
		private BelleTor.PageElements.Charting.Series.LineSeriesBase3 stackedLineSeries;
		/// <summary>
		/// Page coordinates set by DrawLine or DrawClippedLine; both stay 0 until then, and
		/// DrawMarkers reads that as never positioned.
		/// </summary>
		float yPos = 0;
		float xPos = 0;
		/// <summary>
		/// Slot number given by ArrangeValues to values without their own position; FindValue
		/// matches on it.
		/// </summary>
		int index = 0;

		#endregion
		
		#region Methods
		
		internal StackedLineValue(float value1)
		{
			this.value = value1;
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// This propery is used to get data label.
		/// </summary>
		public DataLabel DataLabel
		{
			get {return dataLabel;}
			set {dataLabel = value;}
		}

		internal int Index
		{
			get {return index;}
			set {index = value;}
		}
		
		/// <summary>
		/// This propery is used to get value.
		/// </summary>
		public float Value
		{
			get {return value;}
		}
		
		internal float YPos
		{
			get {return yPos;}
		}
		
		internal float XPos
		{
			get {return xPos;}
		}
		
		internal BelleTor.PageElements.Charting.Series.LineSeriesBase3 StackedLineSeries
		{
			get 
			{ 
				if (stackedLineSeries != null)
				{
					return stackedLineSeries;
				}
				else
				{
					return null;
				}
			}
			set {stackedLineSeries = value;}
		}

		#endregion

		/// <summary>
		/// Solves the line through (x1, y1) and (x2, y2) for the x at height y; the incoming x is
		/// ignored. Example: (0, 0) to (10, 20) at y = 5 gives slope 2 and x = 2.5. Equal y1 and y2
		/// make the slope 0, so float division gives an infinite or NaN result instead of throwing.
		/// </summary>
		private float GetXAtY(float x1, float y1, float x2, float y2, float x, float y)
		{
			float slope;

			slope = (y2 - y1) / (x2 - x1);
			x = ((y - y1) / slope) + x1;

			return x;
		}

		/// <summary>
		/// This value sits at slot position and the parameter value at position + 1; preValue and
		/// curValue are the stacked sums for those two slots. Needs StackedLineSeries, which
		/// AddValue sets.
		/// </summary>
		internal void DrawLine(Core.BelleTor.IO.ContentWriter writer, int position, StackedLineValue previousLineValue, float preValue, float curValue, bool shouldMoveToInitialPos)
		{
			float curXPos = 0; 
			float curYPos = 0; 
			float preXPos = 0;
			float preYPos = 0;
			PlotArea chartArea = stackedLineSeries.PlotArea;
			BelleTor.PageElements.Charting.Axes.CategoryAxis prevXAxis = stackedLineSeries.XAxis;
			BelleTor.PageElements.Charting.Axes.ValueAxis prevYAxis = stackedLineSeries.YAxis;

			// x = X + Partition * BaseAxisPaddingInterval + position * Partition; y = Height + Y -
			// (value - Minimum) * Partition / BaseInterval, so larger values sit higher. Example:
			// Partition 20, Minimum 0, BaseInterval 10, Height 200, Y 50 and value 30 give y =
			// 190.
			float mappedXValue = position * prevXAxis.Partition;
			float mappedYValue = (preValue - prevYAxis.Minimum) * prevYAxis.Partition / prevYAxis.BaseInterval;
			curYPos = chartArea.Height +  chartArea.Y - mappedYValue;
			curXPos = chartArea.X + prevXAxis.Partition * prevXAxis.BaseAxisPaddingInterval + mappedXValue;
			this.yPos = curYPos;
			this.xPos = curXPos;
				
			if (previousLineValue != null)
			{
				float mappedXValue1 = (position + 1) * prevXAxis.Partition;
				float mappedYValue1 = (curValue - prevYAxis.Minimum) * prevYAxis.Partition / prevYAxis.BaseInterval;
				preYPos = chartArea.Height + chartArea.Y - mappedYValue1;
				preXPos = chartArea.X + prevXAxis.Partition * prevXAxis.BaseAxisPaddingInterval + mappedXValue1;
				previousLineValue.yPos = preYPos;
				previousLineValue.xPos = preXPos;
				// With line style None the positions are still stored, but nothing is written.
				if(this.stackedLineSeries.LineStyle != Graphics.BelleTor.DashPattern.None) 
				{
					if(shouldMoveToInitialPos) 
					{
						writer.Write_m_(curXPos, curYPos);
					}
					writer.Write_l_(preXPos, preYPos);
				}
				
			}

		}

	/// <summary>
	/// Works like DrawLine, but writes only the part of the segment inside the value axis range
	/// from Minimum to Maximum; preChar and curChar are the path codes of the two slots and pick
	/// move or line at each end.
	/// </summary>
	internal void DrawClippedLine(Core.BelleTor.IO.ContentWriter writer, int position, StackedLineValue previousLineValue, float preValue, float curValue, bool shouldMoveToInitialPos, char preChar, char curChar)
		{
			float curXPos = 0; 
			float curYPos = 0; 
			float preXPos = 0;
			float preYPos = 0;
			float curXPos2 = 0;
			float curYPos2 = 0;
			float xPos1 = 0;
			float yPos2 = 0;

			int condition = 0;

			PlotArea chartArea = stackedLineSeries.PlotArea;
			BelleTor.PageElements.Charting.Axes.CategoryAxis prevXAxis = stackedLineSeries.XAxis;
			BelleTor.PageElements.Charting.Axes.ValueAxis prevYAxis = stackedLineSeries.YAxis;

			float yAxisMin = prevYAxis.Minimum;
			float yAxisMax = prevYAxis.Maximum;

			float mappedXValue = position * prevXAxis.Partition;
			float mappedYValue = (preValue - prevYAxis.Minimum) * prevYAxis.Partition / prevYAxis.BaseInterval;
			curYPos = chartArea.Height +  chartArea.Y - mappedYValue;
			curXPos = chartArea.X + prevXAxis.Partition * prevXAxis.BaseAxisPaddingInterval + mappedXValue;
			this.yPos = curYPos;
			this.xPos = curXPos;
				
			if (previousLineValue != null)
			{
				float mappedXValue1 = (position + 1) * prevXAxis.Partition;
				float mappedYValue1 = (curValue - prevYAxis.Minimum) * prevYAxis.Partition / prevYAxis.BaseInterval;
				preYPos = chartArea.Height + chartArea.Y - mappedYValue1;
				preXPos = chartArea.X + prevXAxis.Partition * prevXAxis.BaseAxisPaddingInterval + mappedXValue1;
				previousLineValue.yPos = preYPos;
				previousLineValue.xPos = preXPos;
				// curXPos2 and curYPos2 mark where the segment crosses the plot bottom; xPos1 and
				// yPos2 mark where it crosses the plot top.
				curYPos2 = chartArea.Height + chartArea.Y;
				yPos2 = chartArea.Y;
				curXPos2 = GetXAtY(curXPos, curYPos, preXPos, preYPos, curXPos2, curYPos2);
				// The cases are exclusive: 1 enters from below, 2 lies inside, 3 leaves downward,
				// 4 crosses upward through both edges, 7 downward through both, 5 leaves upward, 6
				// enters from above. With both ends below or both above, no case is set and
				// nothing is written. Example: range 0 to 100, start 50 and end 150 give case 5, a
				// line from the start to the top crossing.
				if (preValue < yAxisMin && curValue >= yAxisMin && curValue <= yAxisMax)
				{
					condition = 1;
				}
				if (preValue >= yAxisMin && preValue <= yAxisMax && curValue >= yAxisMin && curValue <= yAxisMax)
				{
					condition = 2;
				}
				if (preValue >= yAxisMin && preValue <= yAxisMax && curValue < yAxisMin)
				{
					condition = 3;
				}
				if (preValue < yAxisMin && curValue > yAxisMax)
				{
					condition = 4;
					xPos1 = GetXAtY(curXPos, curYPos, preXPos, preYPos, xPos1, yPos2);
				}
				if (preValue > yAxisMax && curValue < yAxisMin)
				{
					condition = 7;
					xPos1 = GetXAtY(curXPos, curYPos, preXPos, preYPos, xPos1, yPos2);
				}
				if (preValue >= yAxisMin && preValue <= yAxisMax && curValue > yAxisMax)
				{
					xPos1 = GetXAtY(curXPos, curYPos, preXPos, preYPos, xPos1, yPos2);
					condition = 5;
				}
				if (preValue > yAxisMax && curValue >= yAxisMin && curValue <= yAxisMax)
				{
					xPos1 = GetXAtY(curXPos, curYPos, preXPos, preYPos, xPos1, yPos2);
					condition = 6;
				}
				if(this.stackedLineSeries.LineStyle != Graphics.BelleTor.DashPattern.None) 
				{
					if (condition == 1)
					{
						shouldMoveToInitialPos = true;
						// An end exactly on Minimum leaves a zero-length piece, so only the move
						// is written.
						if (curValue == yAxisMin)
						{
							writer.Write_m_(curXPos2, curYPos2);	
						}
						else
						{
							writer.Write_m_(curXPos2, curYPos2);
							writer.Write_l_(preXPos, preYPos);
						}
					}
					else if (condition == 2)
					{
						if (shouldMoveToInitialPos)
						{
							if (preChar == 'm')
							{
								writer.Write_m_(curXPos, curYPos);
							}
							else
							{
								writer.Write_l_(curXPos, curYPos);
							}
						}
						// A slot coded 'm' starts a fresh subpath instead of extending the current
						// one.
						if (curChar == 'm')
						{
							writer.Write_m_(preXPos, preYPos);
						}
						else
						{
							writer.Write_l_(preXPos, preYPos);
						}
					}
					else if (condition == 3)
					{
						if (shouldMoveToInitialPos)
						{
							if (preChar == 'm')
							{
								writer.Write_m_(curXPos, curYPos);
							}
							else
							{
								writer.Write_l_(curXPos, curYPos);
							}
						}
						if (curChar == 'm')
						{
							writer.Write_m_(curXPos2, curYPos2);
						}
						else
						{
							writer.Write_l_(curXPos2, curYPos2);
						}
					}
					else if (condition == 4)
					{
						writer.Write_m_(curXPos2, curYPos2);	
						writer.Write_l_(xPos1, yPos2);	
					}
					else if (condition == 7)
					{
						writer.Write_m_(xPos1, yPos2);	
						writer.Write_l_(curXPos2, curYPos2);	
					}
					else if (condition == 5)
					{
						if (shouldMoveToInitialPos)
						{
							if (preChar == 'm')
							{
								writer.Write_m_(curXPos, curYPos);
							}
							else
							{
								writer.Write_l_(curXPos, curYPos);
							}
						}
						if (curChar == 'm'){
							writer.Write_m_(xPos1, yPos2);
						}
						else
						{
							writer.Write_l_(xPos1, yPos2);
						}
					}
					else if (condition == 6)
					{
					
						// An end exactly on Maximum leaves a zero-length piece, so only the move
						// to the top crossing is written.
						if (curValue == yAxisMax)
						{		
							writer.Write_m_(xPos1, yPos2);
						}
						else
						{
							writer.Write_m_(xPos1, yPos2);
							writer.Write_l_(preXPos, preYPos);
						}
					}
				}
			}
		}
	}
}
