using System.IO;
using App.Imaging.Fax;
using System.Text;

namespace Fonts
{
	/// <summary>
	/// This class represents the name table of a TrueType font.
	/// </summary>
	internal class NameTable : LayoutTable
	{
		/// <summary>
		/// Constructs new instance of the name table.
		/// </summary>
		/// <param name="stream">Data stream.</param>
		/// <param name="buffer">Buffer containing data.</param>
		/// <param name="seekPtr">Stream pointer.</param>
		/// <param name="charData">Character data.</param>
		internal NameTable(Stream stream, byte[] buffer, 
				     int seekPtr, byte[] charData) 
				     : base(stream, buffer, seekPtr)
		{
			// With no stream position the table bytes come from charData, so Data is replaced
			// before any record is read.
			if(seekPtr == -1)
			{
				Data = charData;
			}

			// Offset of the string storage from the table start; each name record's own offset is
			// added to it.
			int stringAreaPos = ReadUInt16(4);
			// Name records start after the 6-byte header and are 12 bytes each: platform,
			// encoding, language, name ID, length, offset.
			int pos = 6;
			int pos1 = RecordLimit();

			// Lookups run in order of preference, each pass only if the previous found nothing:
			// Unicode PostScript name, then symbol PostScript name, then Unicode full name.
			for (int i = pos; i < pos1; i += 12)
			{
				if (ReadUInt16(i + 6) == 6)
				{
					// Microsoft Unicode string, PostScript name
					if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 1)
					{
						postScriptName = ReadName(stringAreaPos, i);
						break;
					}
                }
			}

			// An empty result also covers a record whose string lay outside the data, so the next
			// pass still runs.
			if(postScriptName.Length == 0)
			{
				for (int i = pos; i < pos1; i += 12)
				{
					if (ReadUInt16(i + 6) == 6)
					{
						// Microsoft symbol string, PostScript name
						if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 0)
						{
							postScriptName = ReadName(stringAreaPos, i);
							break;
						}
					}
				}
			}

			if(postScriptName.Length == 0)
			{
				for (int i = pos; i < pos1; i += 12)
				{
					if (ReadUInt16(i + 6) == 4)
					{
						// Microsoft Unicode string, full name
						if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 1)
						{
							postScriptName = ReadName(stringAreaPos, i);
							break;
						}
					}
                }
			}
		}
		
		/// <summary>
		/// Same name lookup as the stream constructors, reading through a FontStreamReader.
		/// </summary>
		internal NameTable (FontStreamReader sr, byte[] buffer, int seekPtr)
					 : base(sr, buffer, seekPtr)
		{
			int stringAreaPos = ReadUInt16(4);
			int pos = 6;
			int pos1 = RecordLimit();

			for (int i = pos; i < pos1; i += 12)
			{
				if (ReadUInt16(i + 6) == 6)
				{
					// Microsoft Unicode string, PostScript name
					if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 1)
					{
						postScriptName = ReadName(stringAreaPos, i);
						break;
					}
                }
			}

			if(postScriptName.Length == 0)
			{
				for (int i = pos; i < pos1; i += 12)
				{
					if (ReadUInt16(i + 6) == 6)
					{
						// Microsoft symbol string, PostScript name
						if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 0)
						{
							postScriptName = ReadName(stringAreaPos, i);
							break;
						}
					}
				}
			}

			if(postScriptName.Length == 0)
			{
				for (int i = pos; i < pos1; i += 12)
				{
					if (ReadUInt16(i + 6) == 4)
					{
						// Microsoft Unicode string, full name
						if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 1)
						{
							postScriptName = ReadName(stringAreaPos, i);
							break;
						}
					}
                }
			}
		}
		
		/// <summary>
		/// Constructs new instance of the name table.
		/// </summary>
		/// <param name="stream">Data stream.</param>
		/// <param name="buffer">Buffer containing data.</param>
		/// <param name="seekPtr">Stream pointer.</param>
		/// <param name="charDataSize">Character data size.</param>
		internal NameTable(Stream stream, byte[] buffer, 
					 int seekPtr, int charDataSize) : base(stream, buffer, seekPtr, charDataSize)
		{
			// Same lookup order as the first constructor; the base constructor is given the
			// character data size.
			int stringAreaPos = ReadUInt16(4);
			int pos = 6;
			int pos1 = RecordLimit();

			for (int i = pos; i < pos1; i += 12)
			{
				if (ReadUInt16(i + 6) == 6)
				{
					// Microsoft Unicode string, PostScript name
					if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 1)
					{
						postScriptName = ReadName(stringAreaPos, i);
						break;
					}
                }
			}

			if(postScriptName.Length == 0)
			{
				for (int i = pos; i < pos1; i += 12)
				{
					if (ReadUInt16(i + 6) == 6)
					{
						// Microsoft symbol string, PostScript name
						if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 0)
						{
							postScriptName = ReadName(stringAreaPos, i);
							break;
						}
					}
				}
			}

			if(postScriptName.Length == 0)
			{
				for (int i = pos; i < pos1; i += 12)
				{
					if (ReadUInt16(i + 6) == 4)
					{
						// Microsoft Unicode string, full name
						if (ReadUInt16(i) == 3 && ReadUInt16(i + 2) == 1)
						{
							postScriptName = ReadName(stringAreaPos, i);
							break;
						}
					}
                }
			}
		}

		/// <summary>
		/// Returns the end of the name records, limited to the records that fit in the table data.
		/// </summary>
		private int RecordLimit()
		{
			// The header count can claim more records than the data holds. Limiting to Data.Length
			// - 11 keeps bytes i to i + 11 of every visited record inside the data. Example: 3
			// records give 36, so records at 6, 18 and 30 are read.
			return System.Math.Min(ReadUInt16(2) * 12, Data.Length - 11);
		}

		/// <summary>
		/// Reads the string of the name record at the given position, or an empty string if it lies outside the table data.
		/// </summary>
		private string ReadName(int stringAreaPos, int record)
		{
			// Offset and length are both 16-bit values read from the record, so a bad record can
			// point beyond the table.
			int offset = stringAreaPos + ReadUInt16(record + 10);
			int length = ReadUInt16(record + 8);
			// Out-of-range strings yield an empty name rather than a read past the buffer.
			if (offset + length > Data.Length)
			{
				return string.Empty;
			}
			// Platform 3 strings are UTF-16 big-endian. Spaces are removed so a full name used as
			// a fallback has the same space-free form as a PostScript name.
			return enc.GetString(Data, offset, length).Trim().Replace(" ",string.Empty);
		}

		/// <summary>
		/// Writes the table data to the table builder.
		/// </summary>
		/// <param name="writer">Table builder.</param>
		/// <param name="length">Length of data.</param>
		internal void WriteTable(TableBuilder writer, int length)
		{
			// Table data starts on a four-byte boundary in the rebuilt font.
			writer.PadToFourBytes();
			writer.WriteTableRecord(length, Data.Length, nameTag);
			writer.AppendBytes(Data);
		}

		internal string Name
		{
			get 
			{
				return postScriptName;
			}
		}

        private static Encoding enc = Encoding.BigEndianUnicode;

        string postScriptName = string.Empty;

        private static byte[] nameTag = {0x6e, 0x61, 0x6d, 0x65};
	}
}
