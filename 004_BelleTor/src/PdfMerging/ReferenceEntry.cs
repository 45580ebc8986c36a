/*
 * Wrapper with no wrapped object of its own. It holds the given object and hands it to the
 * writer's WriteReferenceShallow for shallow writes or WriteReference for full writes.
 */
using Graphics.BelleTor;
using ImageCodecs;

namespace PdfMerging
{
	internal class ReferenceEntry : PdfObjectWrapper
	{
		private PdfObjectBase target;

		internal ReferenceEntry(ArticleBead bookmark)
			: base(null)
		{
			target = bookmark;
		}

		internal override void WriteShallow(Core.BelleTor.IO.PdfWriter writer)
		{
			writer.WriteReferenceShallow(target);
		}

		internal override void WriteFull(Core.BelleTor.IO.PdfWriter writer)
		{
			writer.WriteReference(target);
		}
	}
}
