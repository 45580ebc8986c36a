/*
 * Adapts a form field's annotation so it can sit among page annotations. It wraps the field's
 * dictionary and acts as its own annotation info, always reporting a widget and never a note or 3D
 * annotation. Writing creates the annotation from the writer document's form fields with page
 * number 0 and writes a reference to it.
 */
using BelleTor.Merger.Forms;

using System.Collections.Generic;

namespace PdfMerging
{
	internal class FormFieldAnnotation : PdfObjectWrapper, ceTe.BelleTor.Merger.Parser.IAnnotationInfo
	{
		private BelleTor.Merger.Forms.AnnotationField annotationField;

		internal FormFieldAnnotation(BelleTor.Merger.Forms.AnnotationField formField) : 
			base(formField.Dictionary) 
		{
			annotationField = formField;
		}

		internal override ceTe.BelleTor.Merger.Parser.IAnnotationInfo PageAnnotation 
		{ 
			get 
			{
				return this;
			}
		}

		internal override void WriteFull(Core.BelleTor.IO.PdfWriter writer) 
		{
			writer.WriteReference((Graphics.BelleTor.PdfObjectBase) annotationField.CreateAnnotation(writer.Document.Form.Fields, writer.Document, 0));
		}

		internal BelleTor.Merger.Forms.AnnotationField FormField 
		{
			get 
			{
				return annotationField;
			}
		}

		int ceTe.BelleTor.Merger.Parser.IAnnotationInfo.OriginalObjectNumber 
		{
			get 
			{
				return annotationField.ObjectNumber;
			}
		}

		bool ceTe.BelleTor.Merger.Parser.IAnnotationInfo.IsWidgetAnnotation
		{
			get 
			{
				return true;
			}
		}

		bool ceTe.BelleTor.Merger.Parser.IAnnotationInfo.IsNoteAnnotation 
		{ 
			get 
			{
				return false;
			}
		}

		bool ceTe.BelleTor.Merger.Parser.IAnnotationInfo.Is3DAnnotation
		{
			get 
			{
				return false;
			}
		}

		/// <summary>
		/// Creates the annotation for the given page and records include on the field. Tagging is
		/// turned off unless acroFormsOnly is set and the form field has a struct parent. The
		/// annotation is always created but is returned only when include is true.
		/// </summary>
		Graphics.BelleTor.PdfObjectBase ceTe.BelleTor.Merger.Parser.IAnnotationInfo.ParseAnnotation(Graphics.BelleTor.PdfResources document, BelleTor.Forms.FieldCollection form, bool include, bool copyAnnotsOnly, int pgNo, bool acroFormsOnly) 
		{
            BelleTor.Forms.Annotation formMerge = annotationField.CreateAnnotation(form, document, pgNo);
			
			annotationField.IncludeWidget = include;
			if (!acroFormsOnly || !formMerge.PdfFormField.HasStructParent) 
			{
				formMerge.SetTagged(false);
			}

			if (include) 
			{
				return formMerge;
			} 
			
			return null;
		}

		Graphics.BelleTor.PdfObjectBase ceTe.BelleTor.Merger.Parser.IAnnotationInfo.ParseAnnotation(bool include, int pgNo, bool copyAnnotsOnly) 
		{
			return null;
		}
	}
}
