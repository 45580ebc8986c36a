using System.Text.RegularExpressions;
using App.Tables;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The text area of a report's page-numbering label, which may be turned: PageOffset and
	/// PageTotalOffset are added to the page number and page total it is given (for reports whose
	/// numbering continues another document).
	/// </summary>
	internal class PageNumberingLabelElement : TextArea
	{
		private int pageOffset;
		private int pageTotalOffset;

		internal PageNumberingLabelElement(string text, float x, float y, float width, float height, PdfFont font, float fontSize, TextAlignment align, Color2 textColor, bool rightToLeft)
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

		/// <summary>
		/// Draws the text with its page-number tokens (%%CP%%, %%TP%%, %%SP%%, %%ST%%) replaced by
		/// the numbers of the page being written, the offsets added; the text is kept as it was.
		/// </summary>
		protected override void DrawRotated(ContentWriter writer)
		{
			string text = Text;
			Text = Regex.Replace(text, "%%[^%]*%%", token =>
			{
				int length = 0;
				return new string(new PlaceholderText(token.Value.ToCharArray(), 0, ' ').GetText(writer.DocumentWriter.CurrentSection, ref length,
					writer.PageNumber + pageOffset, writer.PageCount + pageTotalOffset, writer.SectionPageNumber));
			});
			base.DrawRotated(writer);
			Text = text;
		}
	}
}
