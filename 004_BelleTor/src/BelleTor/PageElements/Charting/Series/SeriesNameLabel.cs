using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// <para>Represents a name for the <see cref="PieChartSeries"/> class.</para>
	/// </summary>
	internal class SeriesNameLabel 
	{
		/// <summary>
		/// Any of font, size and color may be left unset; ApplyDefaults fills them from the chart
		/// element before drawing.
		/// </summary>
		private string caption;
		private PdfFont font;
		private float fontSize;
		private Color2 textColor;
		private SeriesNameDisplay displayPosition;
		/// <summary>
		/// <para>Initializes a SeriesNameLabel object.</para>
		/// </summary>
		/// <param name="text">A <see cref="string" /> value.</param>
		public  SeriesNameLabel(string text)
		{
			this.caption = text;
		}

		/// <summary>
		/// <para>Initializes a SeriesNameLabel object.</para>
		/// </summary>
		/// <param name="text">A <see cref="string" /> value.</param>
		/// <param name="seriesNameDisplay">A <see cref="SeriesNameDisplay"/> value.</param>
		public SeriesNameLabel(string text, SeriesNameDisplay seriesNameDisplay)
		{
			this.caption = text;
			this.displayPosition = seriesNameDisplay;
		}

		/// <summary>
		/// <para>Initializes a SeriesNameLabel object.</para>
		/// </summary>
		/// <param name="text">A <see cref="string" /> value.</param>
		/// <param name="font">A <see cref="PdfFont" /> object.</param>
		/// <param name="seriesNameDisplay">A <see cref="SeriesNameDisplay"/> value.</param>
		public  SeriesNameLabel(string text, PdfFont font, SeriesNameDisplay seriesNameDisplay)
		{
			this.caption = text;
			this.font = font;
			this.displayPosition = seriesNameDisplay;
		}
		/// <summary>
		/// <para>Initializes a SeriesNameLabel object.</para>
		/// </summary>
		/// <param name="text">The data used to fill the SeriesNameLabel.</param>
		/// <param name="textColor">A <see cref="Color2"/> value.</param>
		/// <param name="font">A <see cref="PdfFont" /> object.</param>
		/// <param name="fontSize">A <see cref="float" /> value.</param>
		public SeriesNameLabel(string text, Color2 textColor, PdfFont font, float fontSize)
		{
			this.caption = text;
			this.textColor = textColor;
			this.font = font;
			this.fontSize = fontSize;
		}

		/// <summary>
		/// <para>Initializes a SeriesNameLabel object.</para>
		/// </summary>
		/// <param name="text">A <see cref="string" /> value.</param>
		/// <param name="textColor">A <see cref="Color2"/> value.</param>
		/// <param name="font">A <see cref="PdfFont" /> object.</param>
		/// <param name="fontSize">A <see cref="float" /> value.</param>
		/// <param name="seriesNameDisplay">A <see cref="SeriesNameDisplay"/> value.</param>
		public SeriesNameLabel(string text, Color2 textColor, PdfFont font, float fontSize,SeriesNameDisplay seriesNameDisplay)
		{
			this.caption = text;
			this.textColor = textColor;
			this.font = font;
			this.fontSize = fontSize;
			this.displayPosition = seriesNameDisplay;
		}

		/// <summary>
		/// <para>Gets or sets the data used to fill the SeriesNameLabel.</para>
		/// </summary>
		public string Text
		{
			get { return caption; }
			set { caption = value; }
		}
		/// <summary>
		/// <para>Gets or sets the font to draw text with.</para>
		/// </summary>
		public PdfFont Font
		{
			get { return font; }
			set { font = value; }
		}
		/// <summary>
		/// <para>Gets or sets the font size of the text drawn.</para>
		/// </summary>
		public float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}
		/// <summary>
		/// <para>Gets or sets the color of the text drawn.</para>
		/// </summary>
		public Color2 TextColor
		{
			get { return textColor; }
			set { textColor = value; }
		}
		/// <summary>
		/// <para>Gets or sets the series name display position.</para>
		/// </summary>
		public SeriesNameDisplay DisplayPosition
		{
			get { return this.displayPosition; }
			set { this.displayPosition = value; }
		}
		#region internal methods
		/// <summary>
		/// A size of zero or less counts as unset, so it is replaced by the element's size.
		/// </summary>
		internal void ApplyDefaults(BelleTor.PageElements.Charting.ChartElement fs)
		{
			if(this.font == null)
			{
				this.font = fs.Font;
			}
			if(this.fontSize <= 0)
			{
				this.fontSize = fs.FontSize;
			}
			if(this.textColor == null)
			{
				this.textColor = fs.TextColor;
			}
		}

        /// <summary>
        /// Measures with unlimited height, so the text wraps only at maxWidth. Font must be set, so
        /// ApplyDefaults must run first.
        /// </summary>
        internal float MeasureHeight(float maxWidth)
		{
			TextLayout2 line = 
				this.font.GetTextLines(caption.ToCharArray(), maxWidth, float.MaxValue, fontSize);

			return line.GetTextHeight();
			
		}

		/// <summary>
		/// Below puts the text bottom on the bottom edge of the given box; Above puts it at the
		/// top. Any other position draws nothing.
		/// </summary>
		internal void Draw(ContentWriter stream, float left, float top, float maxWidth,float height)
		{
			TextLayout2 line = 
				this.font.GetTextLines(caption.ToCharArray(), maxWidth, MeasureHeight(maxWidth), fontSize);
			switch(this.displayPosition)
			{
				case SeriesNameDisplay.Below:
					line.DrawTextLines(stream, left, top  + height - MeasureHeight(maxWidth),TextAlignment.Center, textColor, null, 0, false, false, false);
					break;

				case SeriesNameDisplay.Above:
					line.DrawTextLines(stream, left, top, TextAlignment.Center, textColor, null, 0, false, false, false);
					break;
			}
		}
		#endregion
	}
}
