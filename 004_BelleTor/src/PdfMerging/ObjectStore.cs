/*
 * Holds one indirect object of a parsed document by number and loads it on demand through the
 * subclass's Load. Most accessors wrap the loaded object in a wrapper cached in reference and
 * reuse it on later calls, so whichever accessor runs first decides the wrapper's kind.
 * CreatePage, GetPageAnnotation and CreateWidget replace that wrapper with page, annotation or
 * form-field wrappers, and GetObjectStream caches an object-stream reader. GetFieldInfo always
 * calls Load again, and GetStream does so whenever no wrapper holds a stream.
 */
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using BelleTor.Merger.Forms;
using ceTe.BelleTor.Merger.Parser;
using ImageCodecs;

namespace PdfMerging
{
	internal abstract partial class ObjectStore
	{
		private Pdf.Parsing.ObjectHandle handle;
		private int number;
		/// <summary>
		/// Null until an accessor loads the object; its concrete type records which role the object
		/// was loaded for.
		/// </summary>
		private PdfObjectWrapper reference;
		private bool fieldLoaded=false;
		private bool incrementalUpdate=false;

		internal abstract PdfObject2 Load();

		internal ObjectStore(Pdf.Parsing.ObjectHandle reader, int objectNumber)
		{
			handle=reader;
			number=objectNumber;
		}

		internal virtual long GetStreamLength()
		{
			// Base default of 0, returned unless a subclass overrides it.
			return 0L;
		}

		/// <summary>
		/// Position of the object in the file; 0 for an object stored in an object stream.
		/// </summary>
		internal virtual long GetOffset()
		{
			return 0L;
		}

		internal virtual StreamObject GetStreamObject()
		{
			if (reference == null) 
			{
				reference=new ResourceWrapper(Load());
			}
			// Throws InvalidCastException when the cached object is not a stream, for example when
			// it was loaded as a dictionary.
			return (StreamObject)reference.PdfObject;
		}

		internal Graphics.BelleTor.PdfObjectBase GetResource()
		{
			if (reference == null) 
			{
				reference=new ResourceWrapper(Load());
			}
			return reference.Resource;
		}

		internal void WriteValue(Core.BelleTor.IO.PdfWriter writer)
		{
			if (reference == null) 
			{
				reference=new ResourceWrapper(Load());
			}
			// A Load that yielded null is written as a PDF null instead of going through the
			// wrapper.
			if (reference.PdfObject == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				reference.WriteFull(writer);
			}
		}

		internal void WriteExtra(Core.BelleTor.IO.PdfWriter writer)
		{
			if (reference == null) 
			{
				reference=new ResourceWrapper(Load());
			}
			// Unlike WriteValue there is no null-object check here; the wrapper's WriteShallow
			// decides the output, and the base wrapper writes nothing.
			reference.WriteShallow(writer);
		}

		internal PdfObjectWrapper Reference
		{
			get
			{
				return reference;
			}
		}

		internal bool FieldLoaded
		{
			get
			{
				return fieldLoaded;
			}
			set
			{
				fieldLoaded=value;
			}
		}

		internal bool IncrementalUpdate
		{
			get
			{
				return incrementalUpdate;
			}
			set
			{
				incrementalUpdate=value;
			}
		}

		internal Core.BelleTor.Merger.ConditionalPdfPage CreatePage(int currentPageNumber, ImageCodecs.MergedResourceNode virtualPage)
		{
			// Reads reference.PdfObject, so the object must already be loaded, e.g. through
			// GetPdfObject; the page then replaces the cached wrapper and later GetPage calls
			// return it.
			Core.BelleTor.Merger.ConditionalPdfPage retVal=new Core.BelleTor.Merger.ConditionalPdfPage((PdfDictionary)reference.PdfObject, number, currentPageNumber, virtualPage);
			reference=new PageEntry(retVal);
			return retVal;
		}

		internal ceTe.BelleTor.Merger.Parser.IAnnotationInfo GetPageAnnotation(ImageCodecs.PageAnnotations document, int pageNumber, Core.BelleTor.Merger.ConditionalPdfPage parentPage)
		{
			// A form-field wrapper installed by CreateWidget is kept, so a widget is not rebuilt
			// as a second annotation.
			if (reference is FormFieldAnnotation) 
			{
				return reference.PageAnnotation;
			}
			else if (reference == null || reference.PageAnnotation == null) 
			{
				// Reloads rather than using the cache; a dictionary with no entries counts as no
				// annotation and nothing is cached.
				PdfDictionary nextAnnotation=(PdfDictionary)Load();
				if (nextAnnotation.Head != null) 
				{
					Core.BelleTor.Merger.MergedAnnotation annot=null;
					// Dictionaries that IsAlternateAnnotation accepts get the MergedAnnotation2
					// variant; all others get the plain MergedAnnotation.
					if (Core.BelleTor.Merger.ConditionalPdfPage.IsAlternateAnnotation(nextAnnotation)) 
					{
						annot=new MergedAnnotation2(document, pageNumber, nextAnnotation, parentPage);
					}
					else 
					{
						annot=new Core.BelleTor.Merger.MergedAnnotation(document, pageNumber, nextAnnotation, parentPage);
					}
					// Records this store's current number on the annotation as its source object.
					annot.SetOriginalObjectNumber(number);
					reference=new AnnotationObject(annot);
				}
				else 
				{
					return null;
				}
			}
			return reference.PageAnnotation;
		}

		internal BelleTor.Merger.Forms.AnnotationField CreateFormField(IndirectReference fieldReference, BelleTor.Merger.Forms.AcroForm form)
		{
			PdfDictionary dict=(PdfDictionary)Load();
			// Flags the referenced store as loaded as a field.
			fieldReference.IndirectObject.FieldLoaded=true;
			return BelleTor.Merger.Forms.AnnotationField.Create(form, fieldReference.ObjectNumber, null, dict);
		}

		internal BelleTor.Merger.Forms.AnnotationField CreateWidget(IndirectReference fieldReference, BelleTor.Merger.Forms.AcroForm form, BelleTor.Merger.Forms.AnnotationField parent)
		{
			// A null object yields no field; otherwise only widgets replace the cached wrapper, so
			// plain fields leave reference as it was.
			if (Load().PdfObjectType != PdfObjectKind.Null) 
			{
				PdfDictionary dict=(PdfDictionary)Load();
				fieldReference.IndirectObject.FieldLoaded=true;
				BelleTor.Merger.Forms.AnnotationField field=BelleTor.Merger.Forms.AnnotationField.Create(form, fieldReference.ObjectNumber, parent, dict);
				if (field.IsWidget) 
				{
					reference=new FormFieldAnnotation(field);
				}
				return field;
			}
			else 
			{
				return null;
			}
		}

		internal ImageCodecs.ArticleBead GetFieldInfo()
		{
			// A new ArticleBead is built from a fresh Load on every call; only when nothing is
			// cached yet is it stored as the wrapper.
			ImageCodecs.ArticleBead retVal=new ImageCodecs.ArticleBead((PdfDictionary)Load(), this);
			if (reference == null) 
			{
				reference=new ReferenceEntry(retVal);
			}
			return retVal;
		}

		internal Core.BelleTor.Merger.ConditionalPdfPage GetPage()
		{
			if (reference != null) 
			{
				// Non-null only when the cached wrapper overrides Page, as the page entry does;
				// the base wrapper returns null.
				return reference.Page;
			}
			else 
			{
				return null;
			}
		}

		internal PdfObject2 GetPdfObject()
		{
			if (reference == null) 
			{
				reference=new ResourceWrapper(Load());
			}
			return reference.PdfObject;
		}

		internal StreamObject GetStream()
		{
			// With no stream in the wrapper, the stream is loaded and passed through a
			// StreamDrawable without caching, so each such call loads again; objects that are not
			// streams give null.
			if (reference == null || reference.Stream == null) 
			{
				PdfObject2 mm=Load();
				if (mm != null && mm.PdfObjectType == PdfObjectKind.Stream) 
				{
					StreamObject data=(StreamObject)mm;
					return new StreamDrawable(data).Stream;
				}
				return null;
			}
			return reference.Stream;
		}

		internal Pdf.Parsing.ObjectStreamReader GetObjectStream()
		{
			// The first call builds an ObjectStreamReader over the loaded stream and caches it,
			// which is the reader CompressedObject reads contained objects from; if another
			// wrapper was cached first, its ObjectStream (null in the base wrapper) is returned.
			if (reference == null) 
			{
				PdfObject2 mm=Load();
				if (mm != null) 
				{
					Pdf.Parsing.ObjectStreamReader objectStream=new Pdf.Parsing.ObjectStreamReader(handle.Document, (StreamObject)mm);
					reference=new ObjectStreamEntry(objectStream);
				}
				else 
				{
					return null;
				}
			}
			return reference.ObjectStream;
		}

		internal int ObjectNumber
		{
			get
			{
				return number;
			}
			// The number can be reassigned; CreatePage and GetPageAnnotation use whatever value is
			// current.
			set
			{
				number=value;
			}
		}

		internal Pdf.Parsing.ObjectHandle Reader
		{
			get
			{
				return handle;
			}
		}
	}
}
