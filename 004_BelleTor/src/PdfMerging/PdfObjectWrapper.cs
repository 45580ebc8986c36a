/*
 * Base for the wrappers an ObjectStore caches around a loaded object: it keeps the object and
 * offers role-specific views (resource, page annotation, page, object stream, stream) that return
 * null unless a subclass provides them, so callers test for null to learn the role. WriteFull must
 * be implemented, while WriteShallow does nothing by default.
 */
using Core.BelleTor.Merger;
using ceTe.BelleTor.Merger.Parser;
using BelleTor.Merger.Forms;
using Graphics.BelleTor;
using ImageCodecs;
using Pdf.Parsing;
using PdfMerging;
using Core.BelleTor.IO;

namespace PdfMerging
{
	internal abstract class PdfObjectWrapper
	{
		private PdfObject2 wrappedObject;

		internal abstract void WriteFull(Core.BelleTor.IO.PdfWriter writer);

		internal PdfObjectWrapper(PdfObject2 pdfObject)
		{
			wrappedObject=pdfObject;
		}

		internal PdfObject2 PdfObject
		{
			get
			{
				return wrappedObject;
			}
		}

		internal virtual Graphics.BelleTor.PdfObjectBase Resource
		{
			get
			{
				return null;
			}
		}

		internal virtual ceTe.BelleTor.Merger.Parser.IAnnotationInfo PageAnnotation
		{
			get
			{
				return null;
			}
		}

		internal virtual Core.BelleTor.Merger.ConditionalPdfPage Page
		{
			get
			{
				return null;
			}
		}

		internal virtual Pdf.Parsing.ObjectStreamReader ObjectStream
		{
			get
			{
				return null;
			}
		}

		internal virtual StreamObject Stream
		{
			get
			{
				return null;
			}
		}

		internal virtual void WriteShallow(Core.BelleTor.IO.PdfWriter writer)
		{
		}
	}
}
