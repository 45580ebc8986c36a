/*
 * Wraps one parsed PDF object as a drawable resource of a given kind, Default when none is given;
 * Draw writes the wrapped object between the begin-object and end-object markers.
 */
using BelleTor.Merger.Forms;


namespace PdfMerging
{
	internal class PdfResource : Graphics.BelleTor.PdfObjectBase
	{
		private PdfObject2 wrappedObject;
		private Graphics.BelleTor.ResourceKind kind = Graphics.BelleTor.ResourceKind.Default;

		internal PdfResource(PdfObject2 contents) : this(contents, Graphics.BelleTor.ResourceKind.Default) 
		{
		}

		internal PdfResource(PdfObject2 pdfObject, Graphics.BelleTor.ResourceKind resourceType) 
		{
			wrappedObject = pdfObject;
			kind = resourceType;
		}

		public override void Draw(Core.BelleTor.IO.PdfWriter writer) 
		{
			writer.WriteBeginObject();
			wrappedObject.WriteTo(writer);
			writer.WriteEndObject();
		}

		/// <summary>
		/// Exactly one PDF object is needed, matching the single object Draw writes.
		/// </summary>
		public override int RequiredPdfObjects 
		{
			get 
			{
				return 1;
			}
		}

		public override Graphics.BelleTor.ResourceKind ResourceType 
		{ 
			get 
			{
				return kind;
			}
		}

		internal PdfObject2 PdfObject 
		{
			get 
			{
				return wrappedObject;
			}
		}
	}
}
