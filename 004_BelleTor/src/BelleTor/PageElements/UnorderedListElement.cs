using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A bulleted list page element (a BulletList, Helvetica 12, disc bullets) in the box X, Y,
	/// Width, Height; it flows over pages in a PageLayout.
	/// </summary>
	internal class UnorderedListElement : ListElementBase
	{
		public UnorderedListElement(float x, float y, float width, float height)
			: this(new BulletList(width, height, PdfFont.Helvetica, 12f, Bullet.Disc, false), null, x, y, height)
		{
		}

		private UnorderedListElement(ListContainer list, LineSequence start, float x, float y, float height) : base(list, start, x, y, height)
		{
		}

		protected override ListElementBase CreateOverflow(ListContainer list, LineSequence start, float x, float y, float width, float height)
		{
			list.Width = width;
			return new UnorderedListElement(list, start, x, y, height);
		}
	}
}
