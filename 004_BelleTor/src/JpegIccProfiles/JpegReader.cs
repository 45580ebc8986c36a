/*
 * Reads a byte buffer through one shared cursor. ReadMarker hops from one length-prefixed segment
 * to the next and records where each segment starts and how long it is, while the other Read
 * methods and Skip consume big- or little-endian numbers at the cursor. ReadMarker recomputes the
 * cursor from that record, so reads made inside a segment never shift where the next marker is
 * found.
 */
using System;

namespace JpegIccProfiles
{
    internal class JpegReader
    {
        internal JpegReader(byte[] jpg2KimageBuffer)
        {
            this.buffer = jpg2KimageBuffer;
        }

        internal int ReadMarker()
        {
            // Jumps past the previous segment, whose length counts its own two length bytes, and
            // one more byte; e.g. segmentStart 4 and length 16 give position 20, then 21. Fill
            // bytes 0xFF and 0x00 are then skipped before the marker byte is read.
            this.position = this.segmentStart + this.segmentLength;
            this.position++;
            while (this.buffer[this.position] == 255 || this.buffer[this.position] == 0)
            {
                this.position++;
            }
            byte result = this.buffer[this.position++];
            this.segmentStart = this.position;
            this.segmentLength = this.ReadUInt16();
            return (int)result;
        }

        internal int ReadUInt16()
        {
            return (int)this.buffer[this.position++] << 8 | (int)this.buffer[this.position++];
        }

        internal byte ReadByte()
        {
            return this.buffer[this.position++];
        }

        internal void Skip(int num)
        {
            this.position += num;
        }

        internal int ReadInt32BigEndian()
        {
            return this.buffer[this.position++] << 24 | this.buffer[this.position++] << 16 | this.buffer[this.position++] << 8 | this.buffer[this.position++];
        }

        internal int ReadUInt16LittleEndian()
        {
            return (int)(this.buffer[this.position++] & byte.MaxValue | (int)(this.buffer[this.position++] & byte.MaxValue) << 8);
        }

        internal int ReadInt32LittleEndian()
        {
            return (int)(this.buffer[this.position++] & byte.MaxValue | (int)(this.buffer[this.position++] & byte.MaxValue) << 8 | (int)(this.buffer[this.position++] & byte.MaxValue) << 16 | (int)(this.buffer[this.position++] & byte.MaxValue) << 24);
        }

        internal byte[] ConcatenateSegments(uint length, JpegSegment[] jp2cBoxLocArr)
        {
            if (length > (uint)this.buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            // Bytes past the summed segment payloads stay zero, and the payloads must fit in
            // length; e.g. segments of lengths 40 and 30 copy 24 bytes at offset 0 and 14 bytes at
            // offset 24.
            byte[] array = new byte[(int)length];
            int num = 0;
            for (int i = 0; i < jp2cBoxLocArr.Length; i++)
            {
                Array.Copy(this.buffer, jp2cBoxLocArr[i].StartIndex + 16, array, num, jp2cBoxLocArr[i].Length - 16);
                num += jp2cBoxLocArr[i].Length - 16;
            }
            return array;
        }

        internal byte[] ReadEntries(int length, bool isXLboxValue)
        {
            int num = this.position;
            int num2 = 0;
            this.position += length;
            if (isXLboxValue)
            {
                num2 = this.ReadUInt16LittleEndian();
            }
            else
            {
                num2 = this.ReadUInt16();
            }
            // Entries are 12 bytes each, counted from just after the count field; a count of 3
            // copies 36 bytes. The cursor is then put back where it was.
            byte[] array = new byte[num2 * 12];
            Array.Copy(this.buffer, this.position, array, 0, array.Length);
            this.position = num;
            return array;
        }

        internal int SegmentLength
        {
            get
            {
                return this.segmentLength;
            }
        }

        internal int SegmentStartPosition
        {
            get
            {
                return this.segmentStart;
            }
        }

        internal int Position
        {
            get
            {
                return this.position;
            }
        }

        private byte[] buffer;

        private int position;

        private int segmentLength;

        /// <summary>
        /// Starts at 2 so the first ReadMarker begins at index 3.
        /// </summary>
        private int segmentStart = 2;
    }
}
