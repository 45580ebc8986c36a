using Graphics.BelleTor;
namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// A value of a line series (LineValueCollection). Without a position of its own it is
	/// placed in add order.
	/// </summary>
	internal class IndexedLineValueBase
	{
		private float value;
		private DataLabel dataLabel;
		private float xPos;
		private float yPos;

		internal IndexedLineValueBase(float value1)
		{
			this.value = value1;
		}

		public float Value
		{
			get { return value; }
		}

		/// <summary>Label of this value; it replaces the series' DataLabel from here on.</summary>
		public DataLabel DataLabel
		{
			get { return dataLabel; }
			set { dataLabel = value; }
		}

		/// <summary>The point of this value on the page, set when the line is laid out.</summary>
		internal float XPos
		{
			get { return xPos; }
		}

		internal float YPos
		{
			get { return yPos; }
		}

		internal void SetPoint(float x, float y)
		{
			xPos = x;
			yPos = y;
		}
	}
}
