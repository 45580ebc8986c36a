using BelleTor.PageElements;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	/// <summary>
	/// The tag of a page element or annotation in a tagged document: either a structure element
	/// (StructureElement) or an artifact (ArtifactElement). Drawing an element opens its tag as
	/// marked content on the page; EndMarkedContent closes it.
	/// </summary>
	internal abstract class PdfDocumentHelper
	{
		/// <summary>
		/// Default tags that PageElement.ApplyTagging picks by element kind. Each read gives a new
		/// element, because the caller sets its order and parent.
		/// </summary>
		internal static StructureElement Paragraph
		{
			get { return new StructureElement(StructureTagType.Paragraph); }
		}

		internal static StructureElement Figure
		{
			get { return new StructureElement(StructureTagType.Figure); }
		}

		internal static StructureElement Table
		{
			get { return new StructureElement(StructureTagType.Table); }
		}

		internal static StructureElement Form
		{
			get { return new StructureElement(StructureTagType.Form); }
		}

		internal static StructureElement Note
		{
			get { return new StructureElement(StructureTagType.Note); }
		}

		internal static StructureElement Link
		{
			get { return new StructureElement(StructureTagType.Link); }
		}

		internal static StructureElement Html
		{
			get { return new StructureElement(StructureTagType.Html); }
		}

		/// <summary>
		/// Content that is not part of the document's logical structure (repeated fragments).
		/// </summary>
		internal static PdfDocumentHelper Artifact
		{
			get { return new ArtifactElement(); }
		}

		public abstract StructureTagType TagType { get; }

		/// <summary>
		/// Opens this tag as marked content for a page element.
		/// </summary>
		internal abstract void BeginMarkedContent(ContentWriter writer, PageElement element);

		/// <summary>
		/// Opens this tag as marked content for a list item laid out at x, y.
		/// </summary>
		internal abstract void BeginMarkedContent(ContentWriter writer, ListItemLayout layout, float x, float y);

		/// <summary>
		/// Tags an annotation drawn for a page element; the annotation is referenced as an object,
		/// so nothing goes into the content stream. Artifacts leave annotations untagged.
		/// </summary>
		internal virtual void BeginMarkedContent(ContentWriter writer, PageElement element, PdfObjectBase annotation)
		{
		}

		/// <summary>
		/// Writes the tag's own object (a structure element dictionary); artifacts have none.
		/// </summary>
		public virtual void Draw(PdfWriter writer)
		{
		}

		internal abstract PdfDocumentHelper Clone();

		internal bool IsStructureElement()
		{
			return this is StructureElement;
		}

		/// <summary>
		/// Closes the marked content that the last BeginMarkedContent opened.
		/// </summary>
		internal static void EndMarkedContent(ContentWriter writer)
		{
			writer.EndTaggedContent();
		}
	}

	/// <summary>
	/// The artifact tag: its content is marked /Artifact and stays out of the structure tree.
	/// </summary>
	internal class ArtifactElement : PdfDocumentHelper
	{
		private static readonly StructureTagType ArtifactTag = new StructureTagName("Artifact");

		public override StructureTagType TagType
		{
			get { return ArtifactTag; }
		}

		internal static void BeginMarkedContent(ContentWriter writer)
		{
			writer.BeginArtifact();
		}

		internal override void BeginMarkedContent(ContentWriter writer, PageElement element)
		{
			writer.BeginArtifact();
		}

		internal override void BeginMarkedContent(ContentWriter writer, ListItemLayout layout, float x, float y)
		{
			writer.BeginArtifact();
		}

		internal override PdfDocumentHelper Clone()
		{
			return new ArtifactElement();
		}
	}
}
