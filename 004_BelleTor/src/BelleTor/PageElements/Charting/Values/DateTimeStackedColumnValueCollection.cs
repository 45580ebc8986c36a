using Graphics.BelleTor;
using System;


namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Provides internal members to the <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedColumnValueCollection"/> class.
	/// </summary>
	internal class DateTimeStackedColumnValueCollection : StackedColumnSeriesBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedColumnValueCollection">DateTimeStackedColumnValueCollection</see> class.
		/// </summary>
		/// <param name="dateTimeStackedColumnSeriesElement">The dateTime stacked column series element.</param>
		internal DateTimeStackedColumnValueCollection(BelleTor.PageElements.Charting.Series.DateTimeStackedColumnSeries dateTimeStackedColumnSeriesElement)
			: base(dateTimeStackedColumnSeriesElement)
		{ }
		/// <summary>
		/// Adds a value to a collection of values, and returns the <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedColumnValue2">DateTimeStackedColumnValue2</see> object.
		/// </summary>
		/// <param name="value1">The stacked column value.</param>
		/// <param name="position">The value <see cref="System.DateTime">DateTime</see> of the series.</param>
		/// <returns>Returns the <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedColumnValue2">DateTimeStackedColumnValue2</see> object.</returns>
		public DateTimeStackedColumnValue2 Add(float value1, System.DateTime position)
		{
            // A new value object is created on every call, so adding the same number and date
            // twice gives two separate entries.
            DateTimeStackedColumnValue2 dateTimeStackedColumnValue = new DateTimeStackedColumnValue2(value1, position);
			// The value is stored through the shared base collection with the rest of this series.
			// This method adds no ordering or duplicate check of its own.
			this.AddValue(dateTimeStackedColumnValue);
			// The stored instance itself is returned, so a color or label the caller sets on it
			// applies to the value in the collection.
			return dateTimeStackedColumnValue;
		}
		/// <summary>
		/// Adds a value into an existing collection of values.
		/// </summary>
		/// <param name="dateTimeStackedColumnValue">The <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedColumnValue2">DateTimeStackedColumnValue2</see> object to add.</param>
		public void Add(DateTimeStackedColumnValue2 dateTimeStackedColumnValue)
		{ this.AddValue(dateTimeStackedColumnValue); }
	}
}
