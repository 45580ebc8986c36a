/*
 * Holds a parsed PDF boolean and writes it unless the object has been excluded through Include.
 */
using System;


namespace PdfMerging
{
	internal class PdfBoolean: PdfObject2
	{
		private bool value;

		internal PdfBoolean(bool boolValue): base()
		{
			value=boolValue;
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.Boolean;
			}
		}

		internal bool GetValue()
		{
			return value;
		}

		internal override void WriteTo(Core.BelleTor.IO.PdfWriter writer)
		{
			if (Include) 
			{
				writer.WriteBoolean(value);
			}
		}
	}
}
