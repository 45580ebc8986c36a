using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="StackedLineValue"/> objects
	/// </summary>
	internal class IndexedStackedLineSeries : StackedLineSeriesBase
	{
		#region Methods
		
		internal IndexedStackedLineSeries(BelleTor.PageElements.Charting.Series.IndexedStackedLineSeriesElement lineSeries) : base(lineSeries) {}

		/// <summary>
		/// Adds <see cref="StackedLineValue"/> object to list with defined field
		/// </summary>
		public void Add(IndexedStackedLineValue lineValue)
		{
			this.AddValue(lineValue);
			this.SetPositionRange(lineValue.Position);
		}

		/// <summary>
		/// Adds <see cref="StackedLineValue"/> object to list based on specified values
		/// </summary>
		public StackedLineValue Add(float value1)
		{
			StackedLineValue lv;
			
			// A plain value takes its slot from its add order in ArrangeValues.
			lv = new StackedLineValue(value1);
			this.AddValue(lv);
			UpdateMaxPosition();
			return lv;
		}
		
		/// <summary>
		/// Adds array of <see cref="StackedLineValue"/> objects to list based on specified values
		/// </summary>
		public StackedLineValue[] Add(float[] value1)
		{
			StackedLineValue lv;
			StackedLineValue[] values = new StackedLineValue[value1.Length];
			for (int count = 0; count < value1.Length; count++)
			{
				lv = new StackedLineValue(value1[count]);
				this.AddValue(lv);
				UpdateMaxPosition();
				values[count] = lv;
			}

			return values;
		}

		public StackedLineValue Add(float value1, int position)
		{
			IndexedStackedLineValue lv = new IndexedStackedLineValue(value1, position);
			AddValue(lv);
			SetPositionRange(position);
			return lv;
		}

		/// <summary>
		/// The first value sets the range to 0, and later adds raise MaxPosition by one while the
		/// count exceeds it, mixing with any indexed positions.
		/// </summary>
		private void UpdateMaxPosition()
		{			
			if (this.Count == 1)
			{
				this.SetPositionRange(0);
			}
			else if (this.Count > this.StackedLineSeriesElement.MaxPosition)
			{
				StackedLineSeriesElement.MaxPosition = StackedLineSeriesElement.MaxPosition + 1;
			}
		}
		
		#endregion

		internal void SetPositionRange(int position)
		{
			StackedLineSeriesElement.MaxPosition = position;
			StackedLineSeriesElement.MinPosition = position;
		}
	}
}
