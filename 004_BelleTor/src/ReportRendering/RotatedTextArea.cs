using BelleTor.PageElements;
using Graphics.BelleTor;

namespace ReportRendering
{
	/// <summary>
	/// A text area of a report that may be turned and show page numbers: the page number and
	/// the page total shown are offset by PageOffset and PageTotalOffset (for reports whose
	/// numbering continues another document).
	/// </summary>
	internal class RotatedTextArea : TextArea
	{
		private int pageOffset;
		private int pageTotalOffset;

		internal RotatedTextArea(string text, float x, float y, float width, float height, PdfFont font, float fontSize, TextAlignment align, Color2 textColor, bool rightToLeft)
			: base(text, x, y, width, height, font, fontSize, align, textColor)
		{
			RightToLeft = rightToLeft;
		}

		internal int PageOffset
		{
			get { return pageOffset; }
			set { pageOffset = value; }
		}

		internal int PageTotalOffset
		{
			get { return pageTotalOffset; }
			set { pageTotalOffset = value; }
		}
	}
}
