/*
 * Holds a PDF dictionary as a linked list of key-value entry nodes and provides lookups and
 * writing. Keys are matched by the number their GetObjectNumber returns rather than by text, apart
 * from the inner lookup in GetFontName. Type and Subtype come from one lazy scan that is then
 * remembered, and subclasses can set them directly with SetTypeEntries. Writing walks the list in
 * order, optionally placing font resources ahead of the entries.
 */
using System;
using System.Collections.Generic;
using Core.BelleTor.Merger;
using Core.BelleTor.IO;

namespace PdfMerging
{
	internal class PdfDictionary: PdfObject2
	{
		/// <summary>
		/// Null for an empty dictionary, in which case every lookup returns null and ShiftOffsets
		/// returns its input unchanged.
		/// </summary>
		private EntryNode head;
		private DocumentReaderBase dataReader;
		private NameObjectBase typeName;
		private NameObjectBase subtypeName;
		private bool typesLoaded;
		private ImageCodecs.FontBase font;

		internal PdfDictionary(DocumentReaderBase reader, EntryNode itemHead)
		{
			dataReader=reader;
			head=itemHead;
		}

		/// <summary>
		/// Builds one "/Key N 0 R " fragment per entry whose value is a reference, always with
		/// generation 0: an entry Font pointing to object 12 gives "/Font 12 0 R ". Other entries
		/// are skipped, and no references give an empty string.
		/// </summary>
		internal string GetResourceReferences()
		{
			string retVal=string.Empty;
			for (EntryNode current=head; current != null; current=current.Next) 
			{
				if (current.Value.PdfObjectType == PdfObjectKind.Reference) 
				{
					IndirectReference reference=(IndirectReference)current.Value;
					retVal+="/"+current.Key.GetName()+" "+reference.ObjectNumber.ToString()+" 0 R ";
				}
			}
			return retVal;
		}

		internal ImageCodecs.FontBase Font
		{
			get
			{
				return font;
			}
			set
			{
				font=value;
			}
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.Dictionary;
			}
		}

		internal DocumentReaderBase DataReader
		{
			get
			{
				return dataReader;
			}
		}

		internal EntryNode Head
		{
			get
			{
				return head;
			}
		}

		private void LoadTypeEntries()
		{
			// The scan runs only once, so entries changed afterwards are not seen; a repeated key
			// lets the last entry win, while FindValue stops at the first.
			if (typesLoaded == false) 
			{
				for (EntryNode current=Head; current != null; current=current.Next) 
				{
					switch (current.Key.GetObjectNumber()) 
					{
						case 5479461:
							// The cast throws if the matched value is not a name object.
							typeName=(NameObjectBase)current.Value;
							break;
						case 332800284:
							subtypeName=(NameObjectBase)current.Value;
							break;
						default:
							break;
					}
				}
				typesLoaded=true;
			}
		}

		protected void SetTypeEntries(NameObjectBase typeValue, NameObjectBase subtypeValue)
		{
			typeName=typeValue;
			subtypeName=subtypeValue;
			typesLoaded=true;
		}

		internal PdfDictionaryType Type
		{
			get
			{
				LoadTypeEntries();
				if (typeName == null) 
				{
					return PdfDictionaryType.None;
				}
				else 
				{
					// The name's number is cast straight to the enum, so a number with no matching
					// member still comes back as that raw value.
					return (PdfDictionaryType)typeName.GetObjectNumber();
				}
			}
		}

		internal PdfDictionarySubtype Subtype
		{
			get
			{
				LoadTypeEntries();
				if (subtypeName == null) 
				{
					return PdfDictionarySubtype.None;
				}
				else 
				{
					return (PdfDictionarySubtype)subtypeName.GetObjectNumber();
				}
			}
		}

		internal long ShiftOffsets(long fieldLength)
		{
			EntryNode current=head;
			while (current != null) 
			{
				// The running value passes through each key's GetAtLeast in list order and the
				// final result is returned.
				fieldLength=current.Key.GetAtLeast(fieldLength);
				current=current.Next;
			}
			return fieldLength;
		}

		internal void WriteEntries(Core.BelleTor.IO.PdfWriter writer)
		{
			EntryNode current=head;
			while (current != null) 
			{
				current.WriteEntry(writer);
				current=current.Next;
			}
		}

		internal void WriteEntries(Pdf.Parsing.PdfStreamParser parser, Core.BelleTor.IO.PdfWriter writer)
		{
			EntryNode current=head;
			while (current != null) 
			{
				current.WriteEntry(parser, writer);
				current=current.Next;
			}
		}

		internal override void WriteTo(Core.BelleTor.IO.PdfWriter writer)
		{
			if (Include) 
			{
				writer.WriteDictionaryOpen();
				WriteEntries(writer);
				writer.WriteDictionaryClose();
			}
		}

		internal void Write(Core.BelleTor.IO.PdfWriter writer, ImageCodecs.FontCollection fonts, Core.BelleTor.IO.ResourceContext resources)
		{
			if (Include) 
			{
				writer.WriteDictionaryOpen();
				// Font resources are written first, inside the same dictionary as the existing
				// entries.
				fonts.WriteFontResources(writer, resources);
				WriteEntries(writer);
				writer.WriteDictionaryClose();
			}
		}

		/// <summary>
		/// Gets the dictionary object.
		/// </summary>
		internal PdfDictionary FindDictionary(int nameHash)
		{
			EntryNode current=Head;
			PdfDictionary retVal=null;
			while (current != null) 
			{
				// Only the first entry with the matching key counts; if its value is not a
				// dictionary the search stops and returns null rather than looking further.
				if (current.Key.GetObjectNumber() == nameHash) 
				{
					if (current.Value.PdfObjectType == PdfObjectKind.Dictionary) 
					{
						retVal=(PdfDictionary)current.Value;
					}
					break;
				}
				current=current.Next;
			}
			return retVal;
		}

		internal PdfObject2 FindValue(int nameHash)
		{
			EntryNode current=Head;
			PdfObject2 retVal=null;
			while (current != null) 
			{
				if (current.Key.GetObjectNumber() == nameHash) 
				{
					retVal=current.Value;
					break;
				}
				current=current.Next;
			}
			return retVal;
		}

		internal IndirectReference FindReference(int nameHash)
		{
			EntryNode current=Head;
			IndirectReference retVal=null;
			while (current != null) 
			{
				if (current.Key.GetObjectNumber() == nameHash) 
				{
					// Same first-match rule: a matching key whose value is not a reference gives
					// null.
					if (current.Value.PdfObjectType == PdfObjectKind.Reference) 
					{
						retVal=(IndirectReference)current.Value;
					}
					break;
				}
				current=current.Next;
			}
			return retVal;
		}

		internal string GetFontName()
		{
			EntryNode current=Head;
			while (current != null) 
			{
				// Takes an array under the key with this number, then the first dictionary element
				// holding a key whose text is "Name", and returns that name's text; null if
				// nothing matches.
				if (current.Key.GetObjectNumber() == 567551866 && current.Value.PdfObjectType == PdfObjectKind.Array) 
				{
					PdfArray arr=(PdfArray)current.Value;
					for (int i=0; i < arr.Length; i++) 
					{
						if (arr[i].PdfObjectType == PdfObjectKind.Dictionary) 
						{
							EntryNode currentDestKey=((PdfDictionary)arr[i]).head;
							while (currentDestKey != null) 
							{
								if (currentDestKey.Key.GetName() == "Name") 
								{
									return ((NameObjectBase)currentDestKey.Value).GetName();
								}
								currentDestKey=currentDestKey.Next;
							}
						}
					}
				}
				current=current.Next;
			}
			return null;
		}
	}
}
