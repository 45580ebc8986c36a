/*
 * Holds what every chart series shares: its X and Y axes, a running value range, and default
 * position and date ranges that subclasses override. ChartElement's Draw pass is routed to
 * RenderForeground and its Render pass to RenderBackground, so subclasses override only those two
 * hooks. CalculateXDateIndex and CalculateYDateIndex map a date to a slot on a date-time axis.
 * They count whole units from a start date and divide by a step, and GetIntervalPower supplies
 * that step when the axis gives none.
 */
using Graphics.BelleTor;
using System;
using Imaging.Ico.Options;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	internal abstract class SeriesBase : ChartElement
	{
		/// <summary>
		/// base_GetXAxis and XAxis both read and write this same field, and yAxis below is shared
		/// the same way.
		/// </summary>
		private CategoryAxis xAxis;

		private ValueAxis yAxis;

		/// <summary>
		/// Starts at the opposite extremes so that the first ordinary value assigned through
		/// MinValue or MaxValue replaces it. Until then MinValue is greater than MaxValue.
		/// </summary>
		private float minValue = float.MaxValue;

		private float maxValue = float.MinValue;

		internal SeriesBase(CategoryAxis xAxis, ValueAxis yAxis)
		{
			this.xAxis = xAxis;
			this.yAxis = yAxis;
		}

		internal CategoryAxis base_GetXAxis
		{
			get
			{
				return xAxis;
			}
			set
			{
				xAxis = value;
			}
		}

		internal ValueAxis base_GetYAxis
		{
			get
			{
				return yAxis;
			}
			set
			{
				yAxis = value;
			}
		}

		/// <summary>The category (X) axis; set by ChartSeriesCollection.ConfigureAxes when left null.</summary>
		internal CategoryAxis XAxis
		{
			get { return xAxis; }
			set { xAxis = value; }
		}

		internal ValueAxis YAxis
		{
			get { return yAxis; }
			set { yAxis = value; }
		}

		/// <summary>The series' shapes (ChartElement.Draw pass).</summary>
		internal virtual void RenderForeground(ContentWriter writer)
		{
		}

		/// <summary>The series' labels, drawn after every series and the axes (ChartElement.Render pass).</summary>
		internal virtual void RenderBackground(ContentWriter writer)
		{
		}

		internal override void Draw(ContentWriter writer)
		{
			RenderForeground(writer);
		}

		internal override void Render(ContentWriter writer)
		{
			RenderBackground(writer);
		}


		internal float MaxValue
		{	
			get
			{
				return maxValue;
			}
			set
			{
				// Only widens the range: assigning 5 and then 3 leaves MaxValue at 5, so callers
				// can assign every value they see.
				if (value > maxValue)
				{
					maxValue = value;
				}
			}
		}

		internal float MinValue
		{
			get
			{
				return minValue;
			}
			set
			{
				if (value < minValue)
				{
					minValue = value;
				}
			}
		}

		/// <summary>
		/// By default the position properties report an empty range (int.MinValue as max,
		/// int.MaxValue as min) and ignore assignments. Subclasses that track positions override
		/// them.
		/// </summary>
		internal virtual float MaxPosition
		{	
			get
			{
				return int.MinValue;
			}
			set
			{
				//read only property 
			}
		}

		internal virtual float MinPosition
		{
			get
			{
				return int.MaxValue;
			}
			set
			{
				//read only property 
			}
		}

		/// <summary>
		/// Both date defaults return DateTime.MinValue and ignore assignments. DateTimeSeriesGroup
		/// overrides them to record a real range, and the date-index methods below read them when
		/// the axis has no Min.
		/// </summary>
		internal virtual DateTime MaxDate
		{	
			get
			{
				return System.DateTime.MinValue;
			}
			set
			{
				//read only property 
			}
		}

		internal virtual DateTime MinDate
		{
			get
			{
				return System.DateTime.MinValue;
			}
			set
			{
				//read only property 
			}
		}

		internal int CalculateXDateIndex(System.DateTime dt)
		{
			int iInterval = 0;

			DateTimeUnit lMyDateTimeType = DateTimeUnit.Undefined;
			// Requires xAxis to be a DateTimeXAxis; the cast here throws otherwise.
			DateLabelCalculator lAxisLabelData = ((DateTimeXAxis)xAxis).AxisLabelData;

			// When the axis has a Min, the date's distance from it is counted in whole units of
			// the axis DateTimeType. Ticks / 10000 converts to milliseconds, and a year counts as
			// 360 days and a month as 30. Example: on a Day axis, a date 10 days and 5 hours after
			// Min gives 10.
			if (xAxis is DateTimeXAxis && ((DateTimeXAxis)xAxis).Min != DateTime.MinValue)
			{
				System.TimeSpan lDiff = dt - ((DateTimeXAxis)xAxis).Min;
				if (((DateTimeXAxis)xAxis).DateTimeType == DateTimeUnit.Undefined || ((DateTimeXAxis)xAxis).DateTimeType == DateTimeUnit.Year)
				{
					// Undefined is counted in years here. The else-if chain below matches neither
					// Undefined nor Year, so those axes keep this value.
					iInterval = (int) (lDiff.Ticks / 10000 / 31104000000);
				}
				if (((DateTimeXAxis)xAxis).DateTimeType == DateTimeUnit.Month)
				{
					// Only months are rounded rather than truncated: 44 days gives 44 / 30 = 1.47,
					// so 1, and 46 days gives 1.53, so 2.
					iInterval = (int) Math.Round(lDiff.Ticks / 10000 / 2592000000.0);
				}
				else if (((DateTimeXAxis)xAxis).DateTimeType == DateTimeUnit.Day)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 86400000);
				}
				else if (((DateTimeXAxis)xAxis).DateTimeType == DateTimeUnit.Hour)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 3600000);
				}
				else if (((DateTimeXAxis)xAxis).DateTimeType == DateTimeUnit.Minute)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 60000);
				}
				else if (((DateTimeXAxis)xAxis).DateTimeType == DateTimeUnit.Second)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 1000);
				}
			}
			else
			{
				// Without an axis Min, the series' own MinDate is the origin. The unit is the axis
				// DateTimeType, or one picked by the label calculator from the series' date span;
				// if it is still Undefined, iInterval stays 0.
				lMyDateTimeType = ((DateTimeXAxis)xAxis).DateTimeType;

				if (lMyDateTimeType == DateTimeUnit.Undefined)
				{
					lMyDateTimeType = lAxisLabelData.GetUnitForSpan(MaxDate, MinDate);
				}

				if (lMyDateTimeType != DateTimeUnit.Undefined)
				{
					System.TimeSpan diff = dt - MinDate;
					switch (lMyDateTimeType)
					{
						case DateTimeUnit.Year:
							iInterval = (int) (diff.Ticks / 10000 / 31104000000);
							break;
						case DateTimeUnit.Month:
							iInterval = (int) Math.Round(diff.Ticks / 10000 / 2592000000.0);
							break;
						case DateTimeUnit.Day:
							iInterval = (int) (diff.Ticks / 10000 / 86400000);
							break;
						case DateTimeUnit.Hour:
							iInterval = (int) (diff.Ticks / 10000 / 3600000);
							break;
						case DateTimeUnit.Minute:
							iInterval =( int) (diff.Ticks / 10000 / 60000);
							break;
						case DateTimeUnit.Second:
							iInterval = (int) (diff.Ticks / 10000 / 1000);
							break;
					}
				}
			}

			int lPosition = 0;

			// Integer division by a step turns the interval count into a slot index. The step is
			// the axis BaseInterval when positive, else GetIntervalPower over the axis range when
			// Max and Min are both set, else GetIntervalPower over the series' date range.
			// Example: 10 days with BaseInterval 5 gives slot 2, and 12 days also gives 2.
			if (xAxis.BaseInterval > 0)
			{
				lPosition = iInterval / (int) xAxis.BaseInterval;
			}
			else if (((DateTimeXAxis)xAxis).Max != DateTime.MinValue && ((DateTimeXAxis)xAxis).Min != DateTime.MinValue)
			{
				if (((DateTimeXAxis)xAxis).DateTimeType != DateTimeUnit.Undefined)
				{
					lMyDateTimeType = ((DateTimeXAxis)xAxis).DateTimeType;
				}
				else
				{
					lMyDateTimeType = lAxisLabelData.GetUnitForSpan(((DateTimeXAxis)xAxis).Max, ((DateTimeXAxis)xAxis).Min);
				}

				lPosition = iInterval / (int) GetIntervalPower(((DateTimeXAxis)xAxis).Max, ((DateTimeXAxis)xAxis).Min, lMyDateTimeType, lAxisLabelData);
			}
			else
			{
				lMyDateTimeType = lAxisLabelData.GetUnitForSpan(MaxDate, MinDate);
				lPosition = iInterval / (int) GetIntervalPower(MaxDate, MinDate, lMyDateTimeType, lAxisLabelData);
			}
			return lPosition;
		}

		/// <summary>
		/// Same computation as CalculateXDateIndex, applied to yAxis, which must be a
		/// DateTimeYAxis.
		/// </summary>
		internal int CalculateYDateIndex(System.DateTime dt)
		{
			int iInterval = 0;

			DateTimeUnit lMyDateTimeType = DateTimeUnit.Undefined;
			DateLabelCalculator lAxisLabelData = ((DateTimeYAxis)yAxis).AxisLabelData;

			if (yAxis is DateTimeYAxis && ((DateTimeYAxis)yAxis).Min != DateTime.MinValue)
			{
				System.TimeSpan lDiff = dt - ((DateTimeYAxis)yAxis).Min;
				if (((DateTimeYAxis)yAxis).DateTimeType == DateTimeUnit.Undefined || ((DateTimeYAxis)yAxis).DateTimeType == DateTimeUnit.Year)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 31104000000);
				}
				if (((DateTimeYAxis)yAxis).DateTimeType == DateTimeUnit.Month)
				{
					iInterval = (int) Math.Round(lDiff.Ticks / 10000 / 2592000000.0);
				}
				else if (((DateTimeYAxis)yAxis).DateTimeType == DateTimeUnit.Day)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 86400000);
				}
				else if (((DateTimeYAxis)yAxis).DateTimeType == DateTimeUnit.Hour)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 3600000);
				}
				else if (((DateTimeYAxis)yAxis).DateTimeType == DateTimeUnit.Minute)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 60000);
				}
				else if (((DateTimeYAxis)yAxis).DateTimeType == DateTimeUnit.Second)
				{
					iInterval = (int) (lDiff.Ticks / 10000 / 1000);
				}
			}
			else
			{
				lMyDateTimeType = ((DateTimeYAxis)yAxis).DateTimeType;

				if (lMyDateTimeType == DateTimeUnit.Undefined)
				{
					lMyDateTimeType = lAxisLabelData.GetUnitForSpan(MaxDate, MinDate);
				}

				if (lMyDateTimeType != DateTimeUnit.Undefined)
				{
					System.TimeSpan diff = dt - MinDate;
					switch (lMyDateTimeType)
					{
						case DateTimeUnit.Year:
							iInterval = (int) (diff.Ticks / 10000 / 31104000000);
							break;
						case DateTimeUnit.Month:
							iInterval = (int) Math.Round(diff.Ticks / 10000 / 2592000000.0);
							break;
						case DateTimeUnit.Day:
							iInterval = (int) (diff.Ticks / 10000 / 86400000);
							break;
						case DateTimeUnit.Hour:
							iInterval = (int) (diff.Ticks / 10000 / 3600000);
							break;
						case DateTimeUnit.Minute:
							iInterval = (int) (diff.Ticks / 10000 / 60000);
							break;
						case DateTimeUnit.Second:
							iInterval = (int) (diff.Ticks / 10000 / 1000);
							break;
					}
				}
			}

			int lPosition = 0;

			if (yAxis.BaseInterval > 0)
			{
				lPosition = iInterval / (int) yAxis.BaseInterval;
			}
			else if (((DateTimeYAxis)yAxis).Max != DateTime.MinValue && ((DateTimeYAxis)yAxis).Min != DateTime.MinValue)
			{
				if (((DateTimeYAxis)yAxis).DateTimeType != DateTimeUnit.Undefined)
				{
					lMyDateTimeType = ((DateTimeYAxis)yAxis).DateTimeType;
				}
				else
				{
					lMyDateTimeType = lAxisLabelData.GetUnitForSpan(((DateTimeYAxis)yAxis).Max, ((DateTimeYAxis)yAxis).Min);
				}

				lPosition = iInterval / (int) GetIntervalPower(((DateTimeYAxis)yAxis).Max, ((DateTimeYAxis)yAxis).Min, lMyDateTimeType, lAxisLabelData);
			}
			else
			{
				lMyDateTimeType = lAxisLabelData.GetUnitForSpan(MaxDate, MinDate);
				lPosition = iInterval / (int) GetIntervalPower(MaxDate, MinDate, lMyDateTimeType, lAxisLabelData);
			}
			return lPosition;
		}

		/// <summary>
		/// Returns 1 unless the unit is defined and the chosen date field of maxDate exceeds that
		/// of minDate by at least 10; then the step is the label calculator's nice number for that
		/// difference. Only the fields are compared, not the whole span: Day fields 3 and 28 give
		/// GetNiceNumber(25) even when the dates fall in different months.
		/// </summary>
		private float GetIntervalPower(System.DateTime maxDate, System.DateTime minDate, DateTimeUnit dateTimeUnit, DateLabelCalculator labelCalculator)
		{
			float lPower = 1;

			if (dateTimeUnit != DateTimeUnit.Undefined)
			{
				float lMin = 0,
					lMax = 0;

				switch (dateTimeUnit)
				{
					case DateTimeUnit.Year:
						lMax = maxDate.Year;
						lMin = minDate.Year;
						break;
					case DateTimeUnit.Month:
						lMax = maxDate.Month;
						lMin = minDate.Month;
						break;
					case DateTimeUnit.Day:
						lMax = maxDate.Day;
						lMin = minDate.Day;
						break;
					case DateTimeUnit.Hour:
						lMax = maxDate.Hour;
						lMin = minDate.Hour;
						break;
					case DateTimeUnit.Minute:
						lMax = maxDate.Minute;
						lMin = minDate.Minute;
						break;
					case DateTimeUnit.Second:
						lMax = maxDate.Second;
						lMin = minDate.Second;
						break;
				}

				if (lMax - lMin >= 10)
				{
					lPower = labelCalculator.GetNiceNumber(lMax - lMin);
				}
			}
			return lPower;
		}
	}
}
