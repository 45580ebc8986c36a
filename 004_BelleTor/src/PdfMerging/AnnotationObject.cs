/*
 * Adapts a merged annotation into the wrapper an object store caches, so the store can return it
 * as page-annotation info and write it as a direct reference, a mapped reference or null.
 */
using System.Collections.Generic;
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
	internal class AnnotationObject: PdfObjectWrapper
	{
		private Core.BelleTor.Merger.MergedAnnotation annotation;

		internal AnnotationObject(Core.BelleTor.Merger.MergedAnnotation annotations): base (annotations.Dictionary)
		{
			annotation=annotations;
		}

		internal override ceTe.BelleTor.Merger.Parser.IAnnotationInfo PageAnnotation
		{
			get
			{
				return annotation;
			}
		}

		internal override void WriteFull(Core.BelleTor.IO.PdfWriter writer)
		{
			// An active annotation list on the writer takes precedence over the parent mapping,
			// and with neither a PDF null is written in place of the annotation.
			if (writer.CurrentAnnotationList != null) 
			{
				annotation.WriteObjectReference(writer);
			}
			else if (annotation.HasParent) 
			{
				annotation.WriteMappedReference(writer);
			}
			else 
			{
				writer.WriteNull();
			}
		}

	}
}
