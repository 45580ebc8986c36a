/*
 * One dictionary entry, held in a singly linked list through Next; dictionaries and their readers
 * walk from Head along Next. Both WriteEntry overloads write the key and then the value only while
 * Include is true, which is how the catalog and stream readers drop entries from output.
 */
namespace PdfMerging
{
	internal class EntryNode
	{
		private NameObjectBase entryKey;
		private PdfObject2 entryValue;
		private bool include = true;
		private EntryNode next;

		internal EntryNode(NameObjectBase key, PdfObject2 value)
		{
			entryKey = key;
			entryValue = value;
		}

		internal NameObjectBase Key
		{
			get
			{
				return entryKey;
			}
		}

		internal bool Include
		{
			get
			{
				return include;
			}
			set
			{
				include = value;
			}
		}

		internal PdfObject2 Value
		{
			get
			{
				return entryValue;
			}
		}

		internal EntryNode Next
		{
			get
			{
				return next;
			}
			set
			{
				next = value;
			}
		}

		internal void WriteEntry(Core.BelleTor.IO.PdfWriter writer) 
		{
			if (Include)
			{
				entryKey.WriteTo(writer);
				entryValue.WriteTo(writer);
			}
		}

		internal void WriteEntry(Pdf.Parsing.PdfStreamParser manager, Core.BelleTor.IO.PdfWriter writer) 
		{
			if (Include)
			{
				entryKey.WriteTo(manager, writer);
				entryValue.WriteTo(manager, writer);
			}
		}
	}
}
