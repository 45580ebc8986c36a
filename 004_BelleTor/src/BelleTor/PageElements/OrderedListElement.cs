using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A numbered list page element (a SubList, Helvetica 12, numbers 1., 2., 3. ...) in the box
	/// X, Y, Width, Height; it flows over pages in a PageLayout.
	/// </summary>
	internal class OrderedListElement : ListElementBase
	{
		public OrderedListElement(float x, float y, float width, float height)
			: this(new SubList(width, height, PdfFont.Helvetica, 12f, SectionNumberStyle.Numeric, false), null, x, y, height)
		{
		}

		private OrderedListElement(ListContainer list, LineSequence start, float x, float y, float height) : base(list, start, x, y, height)
		{
		}

		protected override ListElementBase CreateOverflow(ListContainer list, LineSequence start, float x, float y, float width, float height)
		{
			list.Width = width;
			return new OrderedListElement(list, start, x, y, height);
		}
	}
}
