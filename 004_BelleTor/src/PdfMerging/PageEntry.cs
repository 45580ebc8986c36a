/*
 * Wrapper for a ConditionalPdfPage that wraps the page's Dictionary. Shallow and full writes do
 * the same thing: both hand the whole page to the writer's WritePage.
 */
using Core.BelleTor.Merger;

namespace PdfMerging
{
	internal class PageEntry : PdfObjectWrapper
	{
		private ConditionalPdfPage conditionalPage;

		internal override ConditionalPdfPage Page
		{
			get
			{
				return conditionalPage;
			}
		}

		internal PageEntry(ConditionalPdfPage page)
			: base(page.Dictionary)
		{
			conditionalPage = page;
		}

		internal override void WriteShallow(Core.BelleTor.IO.PdfWriter writer)
		{
			writer.WritePage(conditionalPage);
		}

		internal override void WriteFull(Core.BelleTor.IO.PdfWriter writer)
		{
			writer.WritePage(conditionalPage);
		}
	}
}
