using System.Collections.Generic;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A box (page-element kind 52) whose elements are placed relative to its top-left corner;
	/// drawing moves the drawing space to (X, Y), unrotated, draws them and moves it back.
	/// </summary>
	internal class ShapeBoxElement : PageElement
	{
		private float x;
		private float y;
		private float width;
		private float height;
		private readonly List<PageElement> elements = new List<PageElement>();

		public ShapeBoxElement(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float X
		{
			get { return x; }
			set { x = value; }
		}

		public float Y
		{
			get { return y; }
			set { y = value; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		public float Height
		{
			get { return height; }
			set { height = value; }
		}

		public List<PageElement> Elements
		{
			get { return elements; }
		}

		internal override byte PageElementType
		{
			get { return 52; }
		}

		public override void Draw(ContentWriter writer)
		{
			if (elements.Count == 0)
			{
				return;
			}
			writer.SetRelativeToState(RelativeTo, IgnoreMargins);
			writer.SetDimensionsShift(x, y, width, height);
			foreach (PageElement element in elements)
			{
				element.Draw(writer);
			}
			writer.ResetDimensions();
		}
	}
}
