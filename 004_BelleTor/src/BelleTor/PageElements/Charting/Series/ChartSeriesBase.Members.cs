using System;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// What a member of a stacked series carries: the axes handed down by its collection
	/// (SetAxis), its value range along the axis, and the formats of its value labels.
	/// </summary>
	partial class ChartSeriesBase
	{
		private CategoryAxis xAxis;

		private ValueAxis yAxis;

		private SeriesBase owner;

		private string valueFormat = "#.##";

		private string percentageFormat = "0%";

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

		/// <summary>The stacked series this member was handed its axes by.</summary>
		internal SeriesBase Owner
		{
			get { return owner; }
			set { owner = value; }
		}

		/// <summary>
		/// The slot of a date along the stack's date-time axis: the Y axis for bars, else the X axis.
		/// </summary>
		internal int GetIndexedPosition(DateTime position)
		{
			if (owner.YAxis is DateTimeYAxis)
			{
				return owner.CalculateYDateIndex(position);
			}
			return owner.CalculateXDateIndex(position);
		}

		public string ValueFormat
		{
			get { return valueFormat; }
			set { valueFormat = value; }
		}

		/// <summary>Format of a share label; without a '%' in it the share is written times 100.</summary>
		public string PercentageFormat
		{
			get { return percentageFormat; }
			set { percentageFormat = value; }
		}

		/// <summary>The defaults report an empty range, as in SeriesBase; members with values override them.</summary>
		internal virtual float MaxPosition
		{
			get { return int.MinValue; }
			set { }
		}

		internal virtual float MinPosition
		{
			get { return int.MaxValue; }
			set { }
		}

		internal virtual DateTime MaxDate
		{
			get { return DateTime.MinValue; }
			set { }
		}

		internal virtual DateTime MinDate
		{
			get { return DateTime.MinValue; }
			set { }
		}
	}
}
