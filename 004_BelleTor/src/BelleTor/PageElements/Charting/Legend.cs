using System.Collections;
using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting
{
	/// <summary>
	/// A chart legend: the text style its entries take and the entries themselves, one per
	/// series, in the order the series were added.
	/// </summary>
	internal class Legend
	{
		private PdfFont font;
		private float fontSize;
		private Color2 textColor;
		private Graphics.BelleTor.HorizontalAlignment align = Graphics.BelleTor.HorizontalAlignment.Left;
		private LegendLabelList legendLabelList = new LegendLabelList();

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

		public Graphics.BelleTor.HorizontalAlignment Align
		{
			get { return align; }
			set { align = value; }
		}

		internal LegendLabelList LegendLabelList => legendLabelList;
	}

	/// <summary>One legend entry: the series name in the legend's style, and the series.</summary>
	internal class LegendLabel
	{
		private string text;
		private PdfFont font;
		private float fontSize;
		private Color2 textColor;
		private Graphics.BelleTor.HorizontalAlignment align;
		private object series;

		internal LegendLabel(string text, PdfFont font, float fontSize, Color2 textColor, Graphics.BelleTor.HorizontalAlignment align)
		{
			this.text = text;
			this.font = font;
			this.fontSize = fontSize;
			this.textColor = textColor;
			this.align = align;
		}

		public string Text => text;

		public PdfFont Font => font;

		public float FontSize => fontSize;

		public Color2 TextColor => textColor;

		public Graphics.BelleTor.HorizontalAlignment Align => align;

		/// <summary>The series the entry stands for.</summary>
		internal object Series
		{
			get { return series; }
			set { series = value; }
		}
	}

	/// <summary>The entries of a legend in the order they were added.</summary>
	internal class LegendLabelList
	{
		private ArrayList labels = new ArrayList();

		internal void BackAdd(LegendLabel label)
		{
			labels.Add(label);
		}

		internal int Count => labels.Count;

		internal LegendLabel this[int index] => (LegendLabel)labels[index];
	}

	/// <summary>The legends of a chart. Add makes a new legend in the chart's text style.</summary>
	internal class LegendCollection
	{
		private ArrayList legends = new ArrayList();
		private ChartElement chart;

		internal LegendCollection(ChartElement chart)
		{
			this.chart = chart;
		}

		public Legend Add()
		{
			Legend legend = new Legend();
			legend.Font = chart.Font;
			legend.FontSize = chart.FontSize;
			legend.TextColor = chart.TextColor;
			legends.Add(legend);
			return legend;
		}

		public int Count => legends.Count;

		public Legend this[int index] => (Legend)legends[index];
	}
}
