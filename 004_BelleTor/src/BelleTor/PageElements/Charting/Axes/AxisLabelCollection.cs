using System.Collections;
using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>
	/// The labels of one axis with the style they fall back to, and the largest measured label
	/// box, which the axis uses to reserve room beside the plot area.
	/// </summary>
	internal class AxisLabelCollection
	{
		private ArrayList labels = new ArrayList();
		private ChartAxis axis;
		private PdfFont font;
		private float fontSize;
		private Color2 textColor;
		private float width = float.MinValue;
		private bool wrapText;
		private float maximumLabelWidth = float.MinValue;
		private float maxLabelWidth;
		private float maxLabelHeight;

		internal ArrayList AxisLabels
		{
			get { return labels; }
			set { labels = value; }
		}

		internal int Count => labels.Count;

		internal AxisLabel GetLabel(int index)
		{
			return (AxisLabel)labels[index];
		}

		/// <summary>The text of the label at index, or an empty string past the last label.</summary>
		internal string GetText(int index)
		{
			if (index < 0 || index >= labels.Count)
			{
				return string.Empty;
			}
			return GetLabel(index).Text;
		}

		internal void Add(AxisLabel label)
		{
			labels.Add(label);
		}

		internal ChartAxis Axis
		{
			get { return axis; }
			set { axis = value; }
		}

		public PdfFont Font
		{
			get { return font; }
			set { font = value; }
		}

		public float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		public Color2 TextColor
		{
			get { return textColor; }
			set { textColor = value; }
		}

		/// <summary>Fixed label box width; float.MinValue leaves each label its own width.</summary>
		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		public bool WrapText
		{
			get { return wrapText; }
			set { wrapText = value; }
		}

		/// <summary>Upper limit of a label's width; float.MinValue means no limit.</summary>
		public float MaximumLabelWidth
		{
			set { maximumLabelWidth = value; }
		}

		internal float GetMaximumLabelWidth => maximumLabelWidth;

		internal float MaxLabelWidth
		{
			get { return maxLabelWidth; }
			set { maxLabelWidth = value; }
		}

		internal float MaxLabelHeight
		{
			get { return maxLabelHeight; }
			set { maxLabelHeight = value; }
		}

		/// <summary>
		/// Measures every label that has text, giving it the collection's style where it has none,
		/// and keeps the widest and the tallest box. A fixed Width, else the maximum width, caps the
		/// label width.
		/// </summary>
		internal void Measure()
		{
			maxLabelWidth = 0f;
			maxLabelHeight = 0f;
			float limit = width != float.MinValue ? width : maximumLabelWidth;
			for (int i = 0; i < labels.Count; i++)
			{
				AxisLabel label = GetLabel(i);
				if (string.IsNullOrEmpty(label.Text))
				{
					continue;
				}
				if (label.Font == null)
				{
					label.Font = font;
				}
				if (label.FontSize <= 0f)
				{
					label.FontSize = fontSize;
				}
				if (label.TextColor == null)
				{
					label.TextColor = textColor;
				}
				label.Width = 0f;
				label.Height = 0f;
				float w = label.MeasureWidth(true, limit);
				float h = label.MeasureHeight(true, limit);
				if (w > maxLabelWidth)
				{
					maxLabelWidth = w;
				}
				if (h > maxLabelHeight)
				{
					maxLabelHeight = h;
				}
			}
		}
	}

	/// <summary>Axis labels drawn turned by Angle degrees.</summary>
	internal class RotatedAxisLabelList : AxisLabelCollection
	{
		private int angle;

		public int Angle
		{
			get { return angle; }
			set { angle = value; }
		}
	}
}
