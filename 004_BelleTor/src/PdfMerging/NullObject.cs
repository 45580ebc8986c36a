/*
 * PDF null value: it writes null when Include is set, and Resolve returns a C# null reference
 * rather than the object itself.
 */
namespace PdfMerging
{
	internal class NullObject : PdfObject2
	{
		internal NullObject()
		{
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.Null;
			}
		}

		internal override void WriteTo(Core.BelleTor.IO.PdfWriter writer)
		{
			if (Include)
			{
				writer.WriteNull();
			}
		}

		internal override PdfObject2 Resolve()
		{
			return null;
		}
	}
}
