/*
 * Reads one directory of a TIFF file. The entry count and the table of 12-byte entries are loaded
 * once, and a cursor (currentIndex, currentTag) marks the single entry that every value reader
 * works on. Callers first move the cursor with FindTag or FindTagDescending, then call a reader
 * such as ReadUnsignedValue, ReadIntArray or ReadBytes. Each reader reads either the entry's own
 * value bytes or data at the offset the entry holds, through the shared TiffReader. Lookups scan
 * linearly while tags ascend; otherwise a hash index is built at construction. GetNextDirectory
 * follows the chain to the next directory.
 */
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;
using System.Collections;

namespace App.Imaging.Fax
{
    internal class TiffDirectory
    {
        /// <summary>
        /// File offset of the directory's two-byte entry count. The entries start 2 bytes after it,
        /// and the next-directory offset follows them.
        /// </summary>
        private uint offset;
        private ushort entryCount;
        private TiffReader reader;
        /// <summary>
        /// Each 12-byte entry holds the tag at byte 0, the field type at 2, the count at 4, and a
        /// value or data offset at 8.
        /// </summary>
        private byte[] entries;
        private uint currentTag;
        private ushort currentIndex;
        /// <summary>
        /// Null while the tags are in ascending order. BuildTagIndex sets it otherwise, and once it
        /// is set every lookup goes through it instead of scanning.
        /// </summary>
        private Hashtable tagIndex;

        internal TiffDirectory(TiffReader reader, uint offset)
        {
            this.offset = offset;
            this.reader = reader;
            this.entryCount = reader.ReadUInt16(offset);
            this.entries = reader.ReadBytes(offset + 2U, (uint)this.entryCount * 12U);
            this.ResetToFirstEntry();
            // ResetToFirstEntry must run first, because CheckTagOrder starts comparing from the
            // tag it loads.
            this.CheckTagOrder();
        }

        /// <summary>
        /// Walks the tags from the second entry on. The first tag lower than the one before it
        /// builds the hash index and stops the walk. Equal neighbouring tags do not count as out of
        /// order, and a directory with zero or one entry is never indexed.
        /// </summary>
        internal void CheckTagOrder()
        {
            uint previousTag = this.currentTag;
            for (int i = 1; i < (int)this.entryCount; i++)
            {
                uint tag = this.reader.ReadUInt16(this.entries, 12U * (uint)i);
                if (tag < previousTag)
                {
                    this.BuildTagIndex();
                    return;
                }
                previousTag = tag;
            }
        }

        /// <summary>
        /// Maps each tag to its entry index. Hashtable.Add throws on a key that is already present,
        /// so a tag listed twice makes this throw.
        /// </summary>
        internal void BuildTagIndex()
        {
            this.tagIndex = new Hashtable((int)this.entryCount);
            for (ushort index = 0; index < this.entryCount; index += 1)
            {
                uint key = this.reader.ReadUInt16(this.entries, (uint)index * 12U);
                this.tagIndex.Add(key, index);
            }
        }

        internal TiffDirectory GetNextDirectory()
        {
            // Example: offset 8 with 10 entries puts the next-directory offset at 8 + 2 + 120 =
            // 130. A zero offset, an offset at or past the end of the stream, or a target whose
            // entry count is zero ends the chain with null.
            uint nextOffset = this.reader.ReadUInt32((uint)(this.offset + 2U + (uint)this.entryCount * 12U));
            if (nextOffset != 0U && nextOffset < this.reader.Stream.Length && this.reader.ReadUInt16(nextOffset) > 0)
            {
                return new TiffDirectory(this.reader, nextOffset);
            }
            return null;
        }

        private void ResetToFirstEntry()
        {
            this.currentIndex = 0;
            this.currentTag = this.reader.ReadUInt16(this.entries, 0U);
        }

        /// <summary>
        /// On a miss the cursor is left where it was.
        /// </summary>
        internal bool SeekTag(uint tag)
        {
            object index = this.tagIndex[tag];
            if (index == null)
            {
                return false;
            }
            this.currentIndex = (ushort)index;
            this.currentTag = tag;
            return true;
        }

        internal bool FindTag(uint tag)
        {
            if (this.tagIndex != null)
            {
                return this.SeekTag(tag);
            }
            // The entries are sorted: a tag below the current one is looked for from the start.
            if (tag < this.currentTag)
            {
                this.ResetToFirstEntry();
            }
            // Stops at the first tag not below the wanted one, or at the last entry. The result is
            // true only on an exact match, and the cursor stays there for the next, higher lookup.
            while (this.currentTag < tag && this.currentIndex < this.entryCount - 1)
            {
                this.currentIndex += 1;
                this.currentTag = this.reader.ReadUInt16(this.entries, (uint)this.currentIndex * 12U);
            }
            return this.currentTag == tag;
        }

        /// <summary>
        /// Works like FindTag for callers that ask in descending tag order. It never resets, so
        /// asking for a tag above the current one returns false unless it is the current one.
        /// </summary>
        internal bool FindTagDescending(uint tag)
        {
            if (this.tagIndex != null)
            {
                return this.SeekTag(tag);
            }
            while (this.currentTag > tag && this.currentIndex > 0)
            {
                this.currentIndex -= 1;
                this.currentTag = this.reader.ReadUInt16(this.entries, (uint)this.currentIndex * 12U);
            }
            return this.currentTag == tag;
        }

        internal ushort ReadShortValue()
        {
            return this.reader.ReadUInt16(this.entries, (uint)this.currentIndex * 12U + 8U);
        }

        /// <summary>
        /// Field type 3 is read as the 16-bit value at byte 8. Any other type returns the 32-bit
        /// word at byte 8 as is.
        /// </summary>
        internal uint ReadUnsignedValue()
        {
            if (this.GetFieldType() == 3U)
            {
                return this.ReadShortValue();
            }
            return this.GetValueOffset();
        }

        internal ushort GetFieldType()
        {
            return this.reader.ReadUInt16(this.entries, (uint)this.currentIndex * 12U + 2U);
        }

        internal uint GetCount()
        {
            return this.reader.ReadUInt32(this.entries, (uint)this.currentIndex * 12U + 4U);
        }

        internal uint GetValueOffset()
        {
            return this.reader.ReadUInt32(this.entries, (uint)this.currentIndex * 12U + 8U);
        }

        /// <summary>
        /// The 8 bytes at the entry's offset hold the numerator, then the denominator. A zero in
        /// either gives 0; otherwise, for example, 300 and 1 give 300f.
        /// </summary>
        internal float ReadRational()
        {
            byte[] buffer = new byte[8];
            this.ReadBytesInto(this.GetValueOffset(), buffer, 0, 8);
            uint denominator = this.reader.ReadUInt32(buffer, 4U);
            if (denominator == 0U)
            {
                return 0f;
            }
            uint numerator = this.reader.ReadUInt32(buffer, 0U);
            if (numerator == 0U)
            {
                return 0f;
            }
            return (float)numerator / denominator;
        }

        internal uint[] ReadIntArray()
        {
            if (this.GetFieldType() == 3U)
            {
                return this.ReadShortArray();
            }
            return this.ReadLongArray();
        }

        internal void ReadBytesInto(uint offset, byte[] buffer, int index, int count)
        {
            this.reader.ReadBytes(offset, buffer, index, count);
        }

        /// <summary>
        /// Up to two 16-bit values fit in the entry's own value bytes, at bytes 8 and 10. More
        /// values are read from the data offset, two bytes each.
        /// </summary>
        internal uint[] ReadShortArray()
        {
            uint count = this.GetCount();
            uint[] values = new uint[count];
            if (count <= 2U)
            {
                values[0] = this.ReadShortValue();
                if (count == 2U)
                {
                    values[1] = this.reader.ReadUInt16(this.entries, (uint)this.currentIndex * 12U + 10U);
                }
            }
            else
            {
                byte[] data = this.reader.ReadBytes(this.GetValueOffset(), count * 2U);
                for (int i = 0; i < count; i += 1)
                {
                    values[i] = this.reader.ReadUInt16(data, (uint)(i * 2));
                }
            }
            return values;
        }

        internal byte[] ReadBytes()
        {
            uint size = this.GetCount();
            return this.reader.ReadBytes(this.GetValueOffset(), size);
        }

        /// <summary>
        /// The count covers three equal runs of two-byte values (red, green, then blue), so green
        /// starts at count / 3 * 2 bytes and blue at twice that. Example: count 768 puts green at
        /// 512 and blue at 1024 within the 1536 bytes read, and 256 interleaved triples are written
        /// out. One byte of each two-byte value is kept: the first byte for other readers, the
        /// second when the reader is a TiffLittleEndianReader.
        /// </summary>
        internal byte[] ReadRgbBytes()
        {
            uint count = this.GetCount();
            uint red = 0U;
            uint green = count / 3U * 2U;
            uint blue = green * 2U;
            if (this.reader is TiffLittleEndianReader)
            {
                red += 1U;
                green += 1U;
                blue += 1U;
            }
            byte[] colors = new byte[count];
            byte[] data = this.reader.ReadBytes(this.GetValueOffset(), count * 2U);
            int position = 0;
            while (position < count)
            {
                colors[position++] = data[(int)red];
                colors[position++] = data[(int)green];
                colors[position++] = data[(int)blue];
                red += 2U;
                green += 2U;
                blue += 2U;
            }
            return colors;
        }

        /// <summary>
        /// A single value is taken from the entry's own value word. More values are read as 4-byte
        /// values from the data offset.
        /// </summary>
        internal uint[] ReadLongArray()
        {
            int count = (int)this.GetCount();
            uint[] values = new uint[count];
            if (count == 1)
            {
                values[0] = this.GetValueOffset();
            }
            else
            {
                byte[] data = this.reader.ReadBytes(this.GetValueOffset(), (uint)(count * 4));
                for (int i = 0; i < count; i++)
                {
                    values[i] = this.reader.ReadUInt32(data, (uint)(i * 4));
                }
            }
            return values;
        }

        internal int FileLength
        {
            get
            {
                return (int)this.reader.Stream.Length;
            }
        }

        /// <summary>
        /// Scans the 12-byte entries of the directory at exifOffset for the tag whose first two
        /// bytes are 1,160 or 160,1. Its 16-bit value is read from bytes 8 and 9, in the byte order
        /// that matched. Returns 0 when no entry matches.
        /// </summary>
        internal int ReadColorSpaceTag(uint exifOffset)
        {
            int colorSpace = 0;
            uint count = this.reader.ReadUInt16(exifOffset);
            byte[] exifEntries = this.reader.ReadBytes(exifOffset + 2U, count * 12U);
            for (int i = 0; i < exifEntries.Length; i += 12)
            {
                if (exifEntries[i] == 1 && exifEntries[i + 1] == 160)
                {
                    colorSpace = (exifEntries[i + 8] | exifEntries[i + 9] << 8);
                    break;
                }
                if (exifEntries[i] == 160 && exifEntries[i + 1] == 1)
                {
                    colorSpace = (exifEntries[i + 8] << 8 | exifEntries[i + 9]);
                    break;
                }
            }
            return colorSpace;
        }
    }
}
