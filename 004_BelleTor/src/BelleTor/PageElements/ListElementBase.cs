using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A list as a page element that flows over pages in a PageLayout: its items (a ListContainer)
	/// drawn in the box X, Y, Width, Height from the point Start names (null: from the first item).
	/// What does not fit the height is the overflow, an element of the same kind over the same
	/// list that starts where this part broke off.
	/// </summary>
	internal abstract class ListElementBase : PageElementBase, FlowableElement, ISizedElement
	{
		private readonly ListContainer list;
		private readonly LineSequence start;

		protected ListElementBase(ListContainer list, LineSequence start, float x, float y, float height) : base(x, y, height)
		{
			this.list = list;
			this.start = start;
		}

		/// <summary>
		/// An element of the same kind over list that starts at start, in the box at x, y.
		/// </summary>
		protected abstract ListElementBase CreateOverflow(ListContainer list, LineSequence start, float x, float y, float width, float height);

		internal ListContainer List
		{
			get { return list; }
		}

		public ListItemCollection Items
		{
			get { return list.Items; }
		}

		public float Width
		{
			get { return list.Width; }
			set { list.Width = value; }
		}

		/// <summary>
		/// A reader of the start point of its own, since measuring and drawing read it.
		/// </summary>
		private LineSequence ReadStart()
		{
			return start == null ? null : start.Copy();
		}

		public float GetRequiredHeight()
		{
			return list.MeasureItems(ReadStart());
		}

		void FlowableElement.Resize(float height, float width)
		{
			Height = height;
			list.Width = width;
		}

		void FlowableElement.SetY(float y)
		{
			Y = y;
		}

		DocumentElement FlowableElement.GetElement()
		{
			return this;
		}

		FlowableElement FlowableElement.GetOverflow()
		{
			return ((FlowableElement)this).GetOverflow(Height);
		}

		/// <summary>
		/// The items after the part that fits this element's height, in a box of the given height
		/// at 0, 0; null when everything fits.
		/// </summary>
		FlowableElement FlowableElement.GetOverflow(float height)
		{
			if (GetRequiredHeight() <= Height)
			{
				return null;
			}
			list.BaseHeight = Height;
			list.SplitItems(ReadStart(), new LineSequence(), Height);
			LineSequence rest = list.ReAssignedQOut;
			if (rest == null || rest.GetCount() == 0)
			{
				return null;
			}
			return CreateOverflow(list, rest, 0f, 0f, list.Width, height);
		}

		/// <summary>
		/// True when not even one line of the list fits the height.
		/// </summary>
		bool FlowableElement.LeadingExceeds(float height)
		{
			return list.Leading > height;
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			list.BaseHeight = Height;
			list.DrawItems(writer, X, Y, ReadStart(), Height);
		}
	}
}
