using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting
{
	/// <summary>
	/// The chart-wide text settings that labels, titles and series names fall back to when they
	/// leave their own font, size or colour unset (see ChartLabelBase.ApplyDefaults).
	/// </summary>
	internal partial class ChartElement
	{
		private const float DefaultFontSize = 12f;

		private PdfFont font = PdfFont.Helvetica;

		private float fontSize = DefaultFontSize;

		private Color2 textColor = RgbColor.Black;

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
	}
}
