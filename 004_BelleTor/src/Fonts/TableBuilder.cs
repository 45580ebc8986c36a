/*
 * Assembles an OpenType font file in memory: a 12-byte offset table, then a directory of 16-byte
 * table records, then table data appended at a moving position. The result is written out as a
 * compressed PDF stream. Each table writer pads to four bytes, records its tag, offset and length
 * in its directory slot, then appends or reserves its bytes, and the buffer grows as needed. For
 * subsetting, the builder also carries the used-glyph flags and a per-glyph location array, filled
 * with -1 at the start, which the loca writers read back.
 */
using System;

using Core.BelleTor.IO;

namespace Fonts
{
	internal class TableBuilder
	{
		private static byte[] headerTemplate =
		{ 
			0,
			1,
			0,
			0,
			0,
			11,
			0,
			0,
			0,
			0,
			0,
			0
		};

		private static int initialCapacity = 32 * 1024;
		private int glyphEndLocation;
		/// <summary>
		/// 188 = 12 header bytes + 11 records of 16 bytes, matching the table count that the first
		/// constructor keeps from the template.
		/// </summary>
		private int position = 188;
		private int capacity = initialCapacity;
		private bool[] glyphsUsed;
		private int[] glyphLocations;

		private byte[] data = new byte[initialCapacity];

		internal TableBuilder(bool[] used)
		{
			glyphsUsed = used;
			// -1 marks a glyph with no location yet; ShortLocaTable treats such a glyph as empty.
			glyphLocations = new int[used.Length];
			for(ushort i = 0; i < glyphLocations.Length; i++)
			{
				glyphLocations[i] = -1;
			}
			headerTemplate.CopyTo(data,0);
			// Directory search fields for 11 tables: searchRange 8 * 16 = 128, entrySelector 3,
			// rangeShift 11 * 16 - 128 = 48.
			short range = (short)(8 * 16);
			short selector = 3;
			short rangeShift = (short)(11 * 16 - range);
			data[6] = (byte)(range >> 8);
			data[7] = (byte)(range);
			data[8] = (byte)(selector >> 8);
			data[9] = (byte)(selector);
			data[10] = (byte)(rangeShift >> 8);
			data[11] = (byte)(rangeShift);
		}

		internal TableBuilder(int tableCount)
		{
			headerTemplate.CopyTo(data,0);
			data[5] = (byte)(tableCount);
			// The cast truncates log2, so 9 tables give selector 3, range 128 and rangeShift 16,
			// and table data starts at 9 * 16 + 12 = 156.
			short selector = (short)(Math.Log(tableCount, 2));
			short range = (short)((1 << selector) * 16);
			short rangeShift = (short)(tableCount * 16 - range);
			data[6] = (byte)(range >> 8);
			data[7] = (byte)(range);
			data[8] = (byte)(selector >> 8);
			data[9] = (byte)(selector);
			data[10] = (byte)(rangeShift >> 8);
			data[11] = (byte)(rangeShift);
			position = tableCount * 16 + 12;
		}

		internal void WriteStreamObject(PdfWriter writer)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			// Length refers to a separate object that holds the compressed size and is written
			// after the stream; Length1 is the uncompressed size, which equals position.
			writer.WriteName( lengthName);
			writer.WriteReference(writer.GetObjectNumber(1));
			writer.WriteName( filterName);
			writer.WriteName( flateDecodeName);
			writer.WriteName( length1Name);
			writer.WriteNumber(position);
			writer.WriteDictionaryClose();
			// Only the first position bytes are written; the rest of the buffer is spare capacity.
			int lengthObject = writer.WriteStreamWithCompression(data, position);
			writer.WriteEndObject();
			writer.WriteBeginObject();
			writer.WriteNumber(lengthObject);
			writer.WriteEndObject();
		}

		private static byte[] lengthName = 
		{ 
			76,
			101,
			110,
			103,
			116,
			104
		},
		filterName =
		{
			70,
			105,
			108,
			116,
			101,
			114
		},
		flateDecodeName =
		{
			70,
			108,
			97,
			116,
			101,
			68,
			101,
			99,
			111,
			100,
			101
		},
		length1Name =
		{
			76,
			101,
			110,
			103,
			116,
			104,
			49
		};

		internal void Grow()
		{
			// Each growth multiplies capacity by four, and the old contents are copied to the
			// front of the new buffer.
			capacity *= 4;
			byte[] b = new byte[capacity];
			data.CopyTo(b,0);
			data = b;
		}

		internal void EnsureCapacity(int count)
		{
			// Loops because a single growth may not be enough for a large count.
			while(capacity - position < count)
			{
				Grow();
			}
		}

		internal void PadToFourBytes()
		{
			// Moves position to the next multiple of four without writing anything: 190 gives i =
			// 2 and moves to 192, while 192 gives i = 4 and stays.
			int i = 4 - position % 4;
			if (i < 4)
			{
				position += i;
			}
		}

		internal void WriteTableRecord(int tableIndex, int length, byte[] tag)
		{
			WriteTableRecordWithOffset(tableIndex, position, length, tag);
		}

		internal void WriteTableRecordWithOffset(int tableIndex, int offset, int length, byte[] tag)
		{
			// Records sit after the 12-byte header, 16 bytes each: tag at 0, offset at 8 and
			// length at 12, big-endian; bytes 4 to 7 of the record are not written here.
			int i = tableIndex * 16 + 12;
			Array.Copy(tag, 0, data, i, tag.Length);
			data[i + 8] = (byte)(offset >> 24);
			data[i + 9] = (byte)(offset >> 16);
			data[i + 10] = (byte)(offset >> 8);
			data[i + 11] = (byte)(offset);
			data[i + 12] = (byte)(length >> 24);
			data[i + 13] = (byte)(length >> 16);
			data[i + 14] = (byte)(length >> 8);
			data[i + 15] = (byte)(length);
		}

		/// <summary>
		/// Copies a whole prepared record into the directory slot for tableIndex.
		/// </summary>
		internal void WriteTableData(int tableIndex, byte[] record)
		{
			int i = tableIndex * 16 + 12;
			Array.Copy(record, 0, data, i, record.Length);
		}

		/// <summary>
		/// These write big-endian values into space the caller has already reserved; they neither
		/// check capacity nor move position.
		/// </summary>
		internal void WriteInt32At(int offset, int value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)(value);
		}

		internal void WriteUInt16At(int offset, int value)
		{
			data[offset] = (byte)(value >> 8);
			data[offset + 1] = (byte)(value);
		}

		internal void AppendBytes(byte[] bytes)
		{
			EnsureCapacity(bytes.Length);
			Array.Copy(bytes, 0, data, position, bytes.Length);
			position += bytes.Length;
		}

		internal void AppendBytesRange(byte[] bytes, int start, int count)
		{
			EnsureCapacity(count);
			Array.Copy(bytes, start, data, position, count);
			position += count;
		}
		
		/// <summary>
		/// Reserves space without writing, so a caller can fill it afterwards with WriteUInt16At or
		/// WriteInt32At, as the subset loca table does.
		/// </summary>
		internal void AdvancePosition(int count)
		{
			EnsureCapacity(count);
			position += count;
		}

		internal byte[] Data
		{
			get
			{
				return data;
			}
		}
		
		internal bool[] GlyphsUsed
		{
			get
			{
				return glyphsUsed;
			}
		}

		internal int[] GlyphLocations
		{
			set
			{
				glyphLocations = value;
			}
			get
			{
				return glyphLocations;
			}
		}

		internal int Position
		{
			get
			{
				return position;
			}
		}

		internal int GlyphEndLocation
		{
			set
			{
				glyphEndLocation = value;
			}
			get
			{
				return glyphEndLocation;
			}
		}
	}
}
