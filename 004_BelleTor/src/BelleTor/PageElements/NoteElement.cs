using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A sticky note (page-element kind StickyNote): a text annotation over the box X, Y, Width,
	/// Height that shows its text when opened, drawn with the viewer's Comment icon.
	/// </summary>
	internal class NoteElement : PageElementBase, ISizedElement, IAnnotationDrawer
	{
		private static readonly byte[] SubtypeKey = System.Text.Encoding.ASCII.GetBytes("Subtype");
		private static readonly byte[] TextName = System.Text.Encoding.ASCII.GetBytes("Text");
		private static readonly byte[] ContentsKey = System.Text.Encoding.ASCII.GetBytes("Contents");
		private static readonly byte[] NameKey = System.Text.Encoding.ASCII.GetBytes("Name");

		private string text;
		private float width;
		private NoteIcon icon = NoteIcon.Comment;

		public NoteElement(string text, float x, float y, float width, float height) : base(x, y, height)
		{
			this.text = text;
			this.width = width;
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		internal override byte PageElementType
		{
			get { return (byte)PageElementKind.StickyNote; }
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			float left = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
			float top = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
			float right = writer.Dimensions.GetPdfX(X + width, RelativeTo, IgnoreMargins);
			float bottom = writer.Dimensions.GetPdfY(Y + Height, RelativeTo, IgnoreMargins);
			writer.Annotations.Add(new PdfAnnotation(System.Math.Min(left, right), System.Math.Min(top, bottom), System.Math.Max(left, right), System.Math.Max(top, bottom), this));
		}

		/// <summary>Writes the text annotation's entries: subtype, text and (unless None) icon.</summary>
		public void DrawAnnotation(PdfWriter writer)
		{
			writer.WriteName(SubtypeKey);
			writer.WriteName(TextName);
			writer.WriteName(ContentsKey);
			writer.WriteString(text ?? string.Empty);
			if (icon != NoteIcon.None)
			{
				writer.WriteName(NameKey);
				writer.WriteName(icon.ToString());
			}
		}
	}
}
