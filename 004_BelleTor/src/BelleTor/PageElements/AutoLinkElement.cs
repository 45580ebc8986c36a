using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// Link text: a text area (typically a URL) with a borderless link annotation over the part of
	/// the box its text takes up, which runs the action (or goes to the destination) when clicked.
	/// </summary>
	internal class AutoLinkElement : TextArea, IAnnotationDrawer
	{
		private readonly LinkAction action;

		public AutoLinkElement(string urlText, float x, float y, float width, float height, LinkAction action) : base(urlText, x, y, width, height)
		{
			this.action = action;
		}

		public LinkAction Action
		{
			get { return action; }
		}

		internal override byte PageElementType
		{
			get { return (byte)PageElementKind.Link; }
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			base.DrawRotated(writer);
			if (action == null)
			{
				return;
			}
			float textHeight = System.Math.Min(GetRequiredHeight(), Height);
			float left = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
			float top = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
			float right = writer.Dimensions.GetPdfX(X + Width, RelativeTo, IgnoreMargins);
			float bottom = writer.Dimensions.GetPdfY(Y + textHeight, RelativeTo, IgnoreMargins);
			writer.Annotations.Add(new PdfAnnotation(System.Math.Min(left, right), System.Math.Min(top, bottom), System.Math.Max(left, right), System.Math.Max(top, bottom), this));
		}

		/// <summary>Writes the link entries of the annotation: subtype, no border, the action or destination.</summary>
		public void DrawAnnotation(PdfWriter writer)
		{
			RectangleElement.WriteLink(writer, action);
		}
	}
}
