/*
 * Keeps one chart axis's value range, tick interval, tick count and labels, and turns them into
 * spacing on the page. Bound series set the range through the abstract BindSeries and ResetState.
 * RoundRange then snaps that range to whole intervals, choosing the interval with
 * ComputeBaseInterval unless BaseInterval was set. PrepareTicks needs the rounded range, and
 * PrepareLabels needs the tick count plus a PlotArea whose Chart supplies the default label style.
 * ComputePartition converts the range plus padding into points per interval, and generated labels
 * are merged with user labels so that user text and style win where values match.
 */
using Graphics.BelleTor;
using System;
using System.Collections;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting
{
	internal abstract class ChartAxis
	{
		private float baseAxisPaddingInterval;

		private float labelOffset;

		internal AxisLabelCollection labelCollection;

		internal float baseInterval;

		internal string labelFormat;

		internal float offsetAmount;

		private PlotArea plotArea;

		/// <summary>
		/// True once BaseInterval is assigned through its setter; RoundRange then keeps that
		/// interval instead of choosing its own.
		/// </summary>
		internal bool intervalSet;

		/// <summary>
		/// Minimum starts at float.MaxValue and Maximum at float.MinValue, so the first data value
		/// sets both; while Minimum is still above Maximum, RoundRange treats the axis as having no
		/// data.
		/// </summary>
		internal float minimumValue = 3.4028235E+38f;

		internal float maximumValue = -3.4028235E+38f;

		internal DateTime minimumDate = DateTime.MinValue;

		internal DateTime maximumDate = DateTime.MinValue;

		private Color2 lineColor = GrayColor.Black;

		private DashPattern lineStyle = DashPattern.Solid;

		private float lineWidth = 1f;

		private bool visible = true;

		/// <summary>Length of a tick mark, outside the plot area.</summary>
		internal const float TickLength = 3f;

		/// <summary>
		/// Series tied to this axis; DetachSeries removes one and then calls ResetState.
		/// </summary>
		private ArrayList boundSeries = new ArrayList();

		private float partition;

		private float zeroPosition;

		private int tick;

		internal AxisLabelCollection AxisLabels => labelCollection;

		public float Offset
		{
			get
			{
				return offsetAmount;
			}
			set
			{
				offsetAmount = value;
			}
		}

		public Color2 LineColor
		{
			get
			{
				return lineColor;
			}
			set
			{
				lineColor = value;
			}
		}

		public DashPattern LineStyle
		{
			get
			{
				return lineStyle;
			}
			set
			{
				lineStyle = value;
			}
		}

		public float LineWidth
		{
			get
			{
				return lineWidth;
			}
			set
			{
				lineWidth = value;
			}
		}

		internal float BaseAxisPaddingInterval
		{
			get
			{
				return baseAxisPaddingInterval;
			}
			set
			{
				baseAxisPaddingInterval = value;
			}
		}

		public float LabelOffset
		{
			get
			{
				return labelOffset;
			}
			set
			{
				labelOffset = value;
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		internal float BaseInterval
		{
			get
			{
				return baseInterval;
			}
			set
			{
				baseInterval = value;
				intervalSet = true;
			}
		}

		public string LabelFormat
		{
			get
			{
				return labelFormat;
			}
			set
			{
				labelFormat = value;
			}
		}

		internal PlotArea PlotArea
		{
			get
			{
				return plotArea;
			}
			set
			{
				plotArea = value;
			}
		}

		/// <summary>
		/// Before RoundRange these are the raw data extremes; after it they are whole multiples of
		/// BaseInterval.
		/// </summary>
		internal float Minimum => minimumValue;

		internal float Maximum => maximumValue;

		internal ChartAxis()
		{
			labelCollection = new AxisLabelCollection();
		}

		internal ChartAxis(float offset)
		{
			labelCollection = new AxisLabelCollection();
			offsetAmount = offset;
		}

		internal abstract void BindSeries(SeriesBase series);

		/// <summary>Points on the page per BaseInterval along the axis; set by the layout.</summary>
		internal float Partition
		{
			get { return partition; }
			set { partition = value; }
		}

		/// <summary>
		/// Number of BaseIntervals from the axis start (less the padding) to the value 0, so a value
		/// v lies (ZeroPosition + BaseAxisPaddingInterval + v / BaseInterval) * Partition from the
		/// start. -Minimum / BaseInterval.
		/// </summary>
		internal float ZeroPosition
		{
			get { return zeroPosition; }
			set { zeroPosition = value; }
		}

		/// <summary>Number of ticks (and labels) along the axis.</summary>
		internal int Tick
		{
			get { return tick; }
			set { tick = value; }
		}

		internal ArrayList BoundSeries => boundSeries;

		/// <summary>Forgets the series and recomputes the range from the series still bound.</summary>
		internal void DetachSeries(SeriesBase series)
		{
			boundSeries.Remove(series);
			ResetState();
		}

		/// <summary>
		/// Rounds the range out to whole intervals, choosing the interval first unless one was set.
		/// With no data the range is 0 to 1.
		/// </summary>
		internal void RoundRange()
		{
			// Example: a minimum of 3 and a maximum of 76 give a range of 73 and an interval of
			// 10, so the rounded range is 0 to 80.
			if (minimumValue > maximumValue)
			{
				minimumValue = 0f;
				maximumValue = 1f;
			}
			if (!intervalSet)
			{
				ComputeBaseInterval(maximumValue - minimumValue);
			}
			// Guards the divisions below: a set interval of zero or less becomes 1.
			if (baseInterval <= 0f)
			{
				baseInterval = 1f;
			}
			minimumValue = (float)Math.Floor(minimumValue / baseInterval) * baseInterval;
			maximumValue = (float)Math.Ceiling(maximumValue / baseInterval) * baseInterval;
			// A single data value floors and ceils to the same number, for example 5 to 5 at
			// interval 1, so one interval is added to give 5 to 6.
			if (maximumValue <= minimumValue)
			{
				maximumValue = minimumValue + baseInterval;
			}
		}

		/// <summary>
		/// The distance between ticks in axis values: BaseInterval, except on date axes, whose
		/// values are already slot numbers (one slot per BaseInterval of the date unit).
		/// </summary>
		internal virtual float ScaleInterval => baseInterval;

		/// <summary>One tick per interval between Minimum and Maximum, both ends included.</summary>
		internal void PrepareTicks()
		{
			// For 0 to 80 at interval 10 this gives 80 / 10 + 1 = 9 ticks; the rounding absorbs
			// float error in the division.
			tick = (int)Math.Round((maximumValue - minimumValue) / ScaleInterval) + 1;
		}

		/// <summary>Category series (columns, bars) sit between ticks: half an interval of padding.</summary>
		internal void AdjustRange()
		{
			EnsureBaseAxisPadding();
		}

		/// <summary>
		/// Sets Partition and ZeroPosition for an axis of the given length on the page, and gives the
		/// labels their slot width.
		/// </summary>
		internal void ComputePartition(float length)
		{
			// Padding counts at both ends: 0 to 80 at interval 10 with padding 0.5 gives 9
			// intervals, so a 450-point axis gets 50 points per interval. A total of zero or less
			// falls back to the whole length.
			float intervals = (maximumValue - minimumValue) / ScaleInterval + 2f * baseAxisPaddingInterval;
			partition = intervals > 0f ? length / intervals : length;
			zeroPosition = -minimumValue / ScaleInterval;
			// Only labels already in the collection receive this value, so labels built by a later
			// PrepareLabels do not get it here.
			for (int i = 0; i < labelCollection.Count; i++)
			{
				labelCollection.GetLabel(i).Partition = partition;
			}
		}

		/// <summary>
		/// Fills the label collection with one number label per tick unless the user gave labels,
		/// then applies the label style and measures the labels.
		/// </summary>
		internal void PrepareLabels()
		{
			bool userLabels = false;
			// Any label not flagged LabelInternal came from the user, and a single one is enough
			// to skip generation.
			for (int i = 0; i < labelCollection.Count; i++)
			{
				if (!labelCollection.GetLabel(i).LabelInternal)
				{
					userLabels = true;
				}
			}
			if (!userLabels)
			{
				AxisLabelCollection labels = new AxisLabelCollection();
				// Tick must already be set by PrepareTicks; at zero, no labels are generated.
				for (int i = 0; i < tick; i++)
				{
					labels.Add(CreateLabel(i));
				}
				MergeAxisLabels(labels);
			}
			else
			{
				// User labels are kept as given and only have missing font, size and colour filled
				// in; ApplyLabelDefaults also drops any generated labels left alongside them.
				ApplyLabelDefaults();
			}
			labelCollection.Measure();
		}

		/// <summary>The label of tick i: its value in LabelFormat.</summary>
		internal virtual AxisLabel CreateLabel(int index)
		{
			// Tick i shows Minimum + i × BaseInterval, so tick 3 on an axis starting at 0 with
			// interval 10 reads 30. Without a LabelFormat, the float's default ToString is used.
			float value = minimumValue + index * baseInterval;
			string text = labelFormat == null ? value.ToString() : value.ToString(labelFormat);
			return new NumberLabel(text, value);
		}

		internal abstract void ResetState();

		internal void EnsureBaseAxisPadding()
		{
			// A padding that is already non-zero is left as it is.
			if (baseAxisPaddingInterval == 0f)
			{
				baseAxisPaddingInterval = 0.5f;
			}
		}

		/// <summary>
		/// Picks a step of 10^(d−1), 5·10^(d−2) or 2·10^(d−2), where d is the digit count of the
		/// rounded range, choosing whichever splits the range into a count nearest ten. Ties prefer
		/// 10, then 5, then 2. Example: a range of 73 gives d = 2, steps 10, 5 and 2, and counts
		/// 7.3, 14.6 and 36.5, so the interval is 10.
		/// </summary>
		internal void ComputeBaseInterval(float range)
		{
			int digitCount = 0;
			float originalRange = range;
			// A range below 1 is scaled up by 10 to the number of decimals in its 7-decimal text.
			// For example, 0.37 becomes 37, which picks 5, and that result is scaled back down to
			// 0.05.
			if (range > 0f && range < 1f)
			{
				range *= (int)Math.Pow(10.0, range.ToString("#.#######").Substring(range.ToString("#.#######").IndexOf('.') + 1).Length);
			}
			// A zero range leaves d at 0, so every count is 10 and the interval becomes 0.1.
			if (range > 0f)
			{
				digitCount = Convert.ToString(Math.Round(range)).Length;
			}
			float tenStep = (float)Math.Pow(10.0, digitCount - 1);
			float fiveStep = 5f * (float)Math.Pow(10.0, digitCount - 2);
			float twoStep = 2f * (float)Math.Pow(10.0, digitCount - 2);
			float tenDistance = Math.Abs(range / tenStep - 10f);
			float fiveDistance = Math.Abs(range / fiveStep - 10f);
			float twoDistance = Math.Abs(range / twoStep - 10f);
			float closestDistance = Math.Min(Math.Min(tenDistance, fiveDistance), twoDistance);
			if (closestDistance == tenDistance)
			{
				baseInterval = tenStep;
			}
			else if (closestDistance == fiveDistance)
			{
				baseInterval = fiveStep;
			}
			else if (closestDistance == twoDistance)
			{
				baseInterval = twoStep;
			}
			if (originalRange > 0f && originalRange < 1f)
			{
				baseInterval /= (float)Math.Pow(10.0, originalRange.ToString("#.#######").Substring(originalRange.ToString("#.#######").IndexOf('.') + 1).Length);
			}
		}

		/// <summary>
		/// Builds the final collection from the new labels, after style defaults are applied to
		/// both sets. Each current user label copies its text, font, size, colour and flag onto the
		/// first new label it matches, and user labels that match nothing are appended. The new
		/// collection then takes over the width, wrapping and maximum label width, and replaces
		/// labelCollection.
		/// </summary>
		internal void MergeAxisLabels(AxisLabelCollection labels)
		{
			AxisLabel currentLabel = null;
			AxisLabel newLabel = null;
			ApplyLabelDefaults();
			ApplyLabelDefaults(labels);
			ArrayList remainingLabels = new ArrayList();
			bool matched = false;
			for (int i = 0; i < labelCollection.Count; i++)
			{
				currentLabel = labelCollection.GetLabel(i);
				for (int j = 0; j < labels.Count; j++)
				{
					newLabel = labels.GetLabel(j);
					matched = LabelsMatch(currentLabel, newLabel);
					if (!currentLabel.LabelInternal && matched)
					{
						newLabel.Text = currentLabel.Text;
						newLabel.Font = currentLabel.Font;
						newLabel.FontSize = currentLabel.FontSize;
						newLabel.TextColor = currentLabel.TextColor;
						newLabel.LabelInternal = currentLabel.LabelInternal;
					}
					if (matched)
					{
						break;
					}
				}
				if (!currentLabel.LabelInternal && !matched)
				{
					remainingLabels.Add(currentLabel);
				}
			}
			for (int k = 0; k < remainingLabels.Count; k++)
			{
				currentLabel = (AxisLabel)remainingLabels[k];
				if (!labels.AxisLabels.Contains(currentLabel))
				{
					labels.AxisLabels.Add(currentLabel);
				}
			}
			// The angle carries over only when the new list is a RotatedAxisLabelList, and in that
			// case the current collection is cast to the same type.
			if (labels is RotatedAxisLabelList)
			{
				RotatedAxisLabelList rotatedLabels = (RotatedAxisLabelList)labels;
				RotatedAxisLabelList currentRotatedLabels = (RotatedAxisLabelList)labelCollection;
				rotatedLabels.Angle = currentRotatedLabels.Angle;
			}
			labels.Width = labelCollection.Width;
			labels.WrapText = labelCollection.WrapText;
			labels.MaximumLabelWidth = labelCollection.GetMaximumLabelWidth;
			labelCollection = labels;
		}

		/// <summary>
		/// Fills missing collection style from plotArea.Chart, so PlotArea must be set first, and
		/// then fills each user label's missing style from the collection. When any user label
		/// exists, the collection is narrowed to user labels only and generated ones are discarded.
		/// </summary>
		internal void ApplyLabelDefaults()
		{
			AxisLabel label = null;
			labelCollection.Axis = this;
			if (labelCollection.TextColor == null)
			{
				labelCollection.TextColor = plotArea.Chart.TextColor;
			}
			if (labelCollection.Font == null)
			{
				labelCollection.Font = plotArea.Chart.Font;
			}
			if (labelCollection.FontSize <= 0f)
			{
				labelCollection.FontSize = plotArea.Chart.FontSize;
			}
			ArrayList userLabels = new ArrayList();
			for (int i = 0; i < labelCollection.Count; i++)
			{
				label = labelCollection.GetLabel(i);
				if (!label.LabelInternal)
				{
					if (label.Font == null)
					{
						label.Font = labelCollection.Font;
					}
					if (label.FontSize <= 0f)
					{
						label.FontSize = labelCollection.FontSize;
					}
					if (label.TextColor == null)
					{
						label.TextColor = labelCollection.TextColor;
					}
					userLabels.Add(label);
				}
			}
			if (userLabels.Count != 0)
			{
				labelCollection.AxisLabels = userLabels;
			}
		}

		/// <summary>
		/// Gives a new collection its style from the current one, then overwrites every label's
		/// font, size and colour and marks each as generated.
		/// </summary>
		private void ApplyLabelDefaults(AxisLabelCollection labels)
		{
			labels.Axis = this;
			if (labels.TextColor == null)
			{
				labels.TextColor = labelCollection.TextColor;
			}
			if (labels.Font == null)
			{
				labels.Font = labelCollection.Font;
			}
			if (labels.FontSize <= 0f)
			{
				labels.FontSize = labelCollection.FontSize;
			}
			labels.MaxLabelWidth = labelCollection.MaxLabelWidth;
			labels.MaxLabelHeight = labelCollection.MaxLabelHeight;
			for (int i = 0; i < labels.Count; i++)
			{
				AxisLabel label = labels.GetLabel(i);
				label.Font = labels.Font;
				label.FontSize = labels.FontSize;
				label.TextColor = labels.TextColor;
				label.LabelInternal = true;
			}
		}

		/// <summary>
		/// Labels of different kinds never match. Number, date, time and duration labels need equal
		/// values. Field and range labels need an equal Value with fields less than BaseInterval
		/// apart. Integer and index labels match within BaseInterval, so 12 and 14 match at
		/// interval 5.
		/// </summary>
		private bool LabelsMatch(AxisLabel first, AxisLabel second)
		{
			bool result = false;
			if (first is NumberLabel && second is NumberLabel)
			{
				if (((NumberLabel)first).Value == ((NumberLabel)second).Value)
				{
					result = true;
				}
			}
			else if (first is DateLabel && second is DateLabel)
			{
				if (((DateLabel)first).Value == ((DateLabel)second).Value)
				{
					result = true;
				}
			}
			else if (first is ObjectFieldLabel && second is ObjectFieldLabel)
			{
				int secondField = ((ObjectFieldLabel)second).Field;
				int firstField = ((ObjectFieldLabel)first).Field;
				bool sameValue = ((ObjectFieldLabel)second).Value.Equals(((ObjectFieldLabel)first).Value);
				if (firstField == secondField && sameValue)
				{
					result = true;
				}
				else if (Math.Abs(firstField - secondField) < baseInterval && sameValue)
				{
					result = true;
				}
			}
			else if (first is ObjectFieldRangeLabel && second is ObjectFieldRangeLabel)
			{
				int secondField = ((ObjectFieldRangeLabel)second).Field;
				int firstField = ((ObjectFieldRangeLabel)first).Field;
				bool sameValue = ((ObjectFieldRangeLabel)second).Value.Equals(((ObjectFieldRangeLabel)first).Value);
				if (firstField == secondField && sameValue)
				{
					result = true;
				}
				else if (Math.Abs(firstField - secondField) < baseInterval && sameValue)
				{
					result = true;
				}
			}
			else if (first is TimeLabel && second is TimeLabel)
			{
				if (((TimeLabel)first).Value == ((TimeLabel)second).Value)
				{
					result = true;
				}
			}
			else if (first is DurationLabel && second is DurationLabel)
			{
				if (((DurationLabel)first).Value == ((DurationLabel)second).Value)
				{
					result = true;
				}
			}
			else if (first is IntegerLabel && second is IntegerLabel)
			{
				int firstValue = ((IntegerLabel)first).Value;
				int secondValue = ((IntegerLabel)second).Value;
				if (firstValue == secondValue)
				{
					result = true;
				}
				else if (Math.Abs(firstValue - secondValue) < baseInterval)
				{
					result = true;
				}
			}
			else if (first is IndexLabel && second is IndexLabel)
			{
				int firstIndex = ((IndexLabel)first).Value;
				int secondIndex = ((IndexLabel)second).Value;
				if (firstIndex == secondIndex)
				{
					result = true;
				}
				else if (Math.Abs(firstIndex - secondIndex) < baseInterval)
				{
					result = true;
				}
			}
			return result;
		}
	}
}
