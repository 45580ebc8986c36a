using System;

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>An axis label standing for a numeric value.</summary>
	internal class NumberLabel : AxisLabel
	{
		private float value;

		internal NumberLabel(string text, float value) : base(text)
		{
			this.value = value;
		}

		public float Value => value;
	}

	/// <summary>An axis label standing for a date.</summary>
	internal class DateLabel : AxisLabel
	{
		private DateTime value;

		internal DateLabel(string text, DateTime value) : base(text)
		{
			this.value = value;
		}

		public DateTime Value => value;
	}

	/// <summary>An axis label standing for a time of day.</summary>
	internal class TimeLabel : AxisLabel
	{
		private DateTime value;

		internal TimeLabel(string text, DateTime value) : base(text)
		{
			this.value = value;
		}

		public DateTime Value => value;
	}

	/// <summary>An axis label standing for a length of time.</summary>
	internal class DurationLabel : AxisLabel
	{
		private TimeSpan value;

		internal DurationLabel(string text, TimeSpan value) : base(text)
		{
			this.value = value;
		}

		public TimeSpan Value => value;
	}

	/// <summary>An axis label standing for a whole number.</summary>
	internal class IntegerLabel : AxisLabel
	{
		private int value;

		internal IntegerLabel(string text, int value) : base(text)
		{
			this.value = value;
		}

		public int Value => value;
	}

	/// <summary>An axis label standing for a category slot of an indexed axis.</summary>
	internal class IndexLabel : AxisLabel
	{
		private int value;

		internal IndexLabel(string text, int value) : base(text)
		{
			this.value = value;
		}

		public int Value => value;
	}

	/// <summary>An axis label taken from a data field: the field's slot and its value.</summary>
	internal class ObjectFieldLabel : AxisLabel
	{
		private int field;
		private object value;

		internal ObjectFieldLabel(string text, int field, object value) : base(text)
		{
			this.field = field;
			this.value = value;
		}

		public int Field => field;

		public object Value => value;
	}

	/// <summary>An axis label taken from a data field that spans a range of slots.</summary>
	internal class ObjectFieldRangeLabel : AxisLabel
	{
		private int field;
		private object value;

		internal ObjectFieldRangeLabel(string text, int field, object value) : base(text)
		{
			this.field = field;
			this.value = value;
		}

		public int Field => field;

		public object Value => value;
	}
}
