using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A rectangular area of the page (page-element kind 53), measured unrotated. With an action it
	/// is a link: drawing puts a borderless link annotation over the area that runs the action
	/// when clicked. In a flow layout (PageLayout) it takes its height; GetRemainingHeight and
	/// SetRemainingHeight are the hooks by which subclasses such as LabeledTextElement fit and place
	/// themselves.
	/// </summary>
	internal class RectangleElement : PageElement, IAnnotationDrawer
	{
		private static readonly byte[] SubtypeKey = new byte[] { 0x53, 0x75, 0x62, 0x74, 0x79, 0x70, 0x65 };
		private static readonly byte[] LinkName = new byte[] { 0x4C, 0x69, 0x6E, 0x6B };
		private static readonly byte[] BorderKey = new byte[] { 0x42, 0x6F, 0x72, 0x64, 0x65, 0x72 };
		private static readonly byte ActionKey = 0x41;

		private float x;
		private float y;
		private float width;
		private float height;
		private readonly PdfObject action;

		public RectangleElement(float x, float y, float width, float height) : this(x, y, width, height, null)
		{
		}

		public RectangleElement(float x, float y, float width, float height, PdfObject action)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.action = action;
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

		internal PdfObject Action
		{
			get { return action; }
		}

		internal override Units.Length2 Top
		{
			get { return Units.Length2.FromSingle(y); }
		}

		internal override Units.Length2 Bottom
		{
			get { return Units.Length2.FromSingle(y + height); }
		}

		internal override byte PageElementType
		{
			get { return 53; }
		}

		public override void Draw(ContentWriter writer)
		{
			if (action == null)
			{
				return;
			}
			writer.SetRelativeToState(RelativeTo, IgnoreMargins);
			float left = writer.Dimensions.GetPdfX(x, RelativeTo, IgnoreMargins);
			float top = writer.Dimensions.GetPdfY(y, RelativeTo, IgnoreMargins);
			float right = writer.Dimensions.GetPdfX(x + width, RelativeTo, IgnoreMargins);
			float bottom = writer.Dimensions.GetPdfY(y + height, RelativeTo, IgnoreMargins);
			writer.Annotations.Add(new PdfAnnotation(System.Math.Min(left, right), System.Math.Min(top, bottom), System.Math.Max(left, right), System.Math.Max(top, bottom), this));
		}

		/// <summary>Writes the link entries of the annotation.</summary>
		public void DrawAnnotation(PdfWriter writer)
		{
			WriteLink(writer, action);
		}

		/// <summary>Writes the entries of a link annotation: subtype, no border, the action or destination.</summary>
		internal static void WriteLink(PdfWriter writer, PdfObject action)
		{
			writer.WriteName(SubtypeKey);
			writer.WriteName(LinkName);
			writer.WriteName(BorderKey);
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteArrayClose();
			// Destinations write their own /Dest key; actions write only their dictionary, under /A.
			if (action.Identifier != Outline.DestinationMarker)
			{
				writer.WriteName(ActionKey);
			}
			action.Draw(writer);
		}

		/// <summary>
		/// The height the element takes when placed with its top at bottom's flow position: its own
		/// height.
		/// </summary>
		internal override float GetRemainingHeight(float bottom)
		{
			return height;
		}

		/// <summary>Places the element at the left of the flow, with its top at y.</summary>
		internal override void SetRemainingHeight(float y)
		{
			Y = y;
			X = 0f;
		}
	}
}
