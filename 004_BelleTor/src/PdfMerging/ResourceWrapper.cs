/*
 * Turns a parsed object into a resource the writer can reference, creating it only when first
 * needed. Resource builds a font or plain resource once and caches it. The write methods instead
 * create a plain resource when nothing is cached yet, so a later Resource read returns that plain
 * one.
 */
using BelleTor.Forms;
using BelleTor.Merger.Forms;
namespace PdfMerging {
	internal class ResourceWrapper : PdfObjectWrapper 
	{
		private Graphics.BelleTor.PdfObjectBase resource;

		internal ResourceWrapper(PdfObject2 pdfObject) : base(pdfObject) 
		{
		}

		internal override Graphics.BelleTor.PdfObjectBase Resource
		{ 
			get 
			{
				if (resource == null) 
				{
					resource = CreateResource();
				}
				return resource;
			}
		}

		/// <summary>
		/// A dictionary whose entry keyed 5479461 holds the Font name becomes a FontResource. The
		/// first such entry decides, and anything else becomes a plain PdfResource.
		/// </summary>
		private PdfResource CreateResource()
		{
			if (PdfObject is PdfDictionary) 
			{
				PdfDictionary dict = (PdfDictionary) PdfObject;

				for (EntryNode item = dict.Head; item != null; item = item.Next)
				{
					if (item.Key.GetObjectNumber() == 5479461)
					{
						if (((NameObjectBase) item.Value).GetObjectNumber() == 1768372)	// Font
						{
							return new FontResource(dict);
						}

						return new PdfResource(PdfObject);
					}
				}
			}

			return new PdfResource(PdfObject);
		}

		internal override void WriteFull(Core.BelleTor.IO.PdfWriter writer) 
		{
			if (resource == null) 
			{
				resource = new PdfResource(PdfObject);
			}
			writer.WriteReference(resource);
		}

		internal override void WriteShallow(Core.BelleTor.IO.PdfWriter writer) 
		{
			if (resource == null) 
			{
				resource = new PdfResource(PdfObject);
			}
			writer.WriteReferenceShallow(resource);
		}
	}
}
