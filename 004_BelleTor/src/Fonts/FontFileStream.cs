/*
 * Accumulates a subset CFF font in a growable byte buffer, then emits it as a compressed PDF
 * stream object. Callers append bytes through WriteByte, WriteUInt16, WriteBytes and
 * WriteByteRange, each of which first calls EnsureCapacity so the buffer quadruples as needed.
 * m_iCurrentPosition is both the write cursor and the count of valid bytes, so WriteFontFileStream
 * must come after all writes.
 */
using System;
using System.Collections.Generic;
using Core.BelleTor.IO;

namespace Fonts
{
    internal class FontFileStream
    {
        private bool[] m_bUsed;
        private int[] m_iCid2Gid;
        private int m_iSubsetFontLength = SUBSET_FONT_LENGTH;
        private byte[] m_SubsetFont = new byte[SUBSET_FONT_LENGTH];
        private int m_iCurrentPosition = 0;
        /// <summary>
        /// GlyphList marks which glyphs the subset keeps; the same array is kept by reference and
        /// returned through GlyphsUsed.
        /// </summary>
        internal FontFileStream(bool[] GlyphList)
        {
            m_bUsed = GlyphList;
            m_iCid2Gid = new int[GlyphList.Length];
            for (ushort i = 0; i < m_iCid2Gid.Length; i++)
            {
                m_iCid2Gid[i] = -1;
            }
        }
        internal void WriteFontFileStream(PdfWriter oIndirect)
        {
            oIndirect.WriteBeginObject();
            oIndirect.WriteDictionaryOpen();
            // The Length entry is a reference to a separate object, because the compressed size is
            // known only after WriteStreamWithCompression returns. That size is then written as
            // its own object right after the stream.
            oIndirect.WriteName(Length);
            oIndirect.WriteReference(oIndirect.GetObjectNumber(1));
            oIndirect.WriteName(Filter);
            oIndirect.WriteName(FlateDecode);
            oIndirect.WriteName(Subtype);
            oIndirect.WriteName("CIDFontType0C");
            oIndirect.WriteDictionaryClose();
            int length = oIndirect.WriteStreamWithCompression(m_SubsetFont, m_iCurrentPosition);
            oIndirect.WriteEndObject();
            oIndirect.WriteBeginObject();
            oIndirect.WriteNumber(length);
            oIndirect.WriteEndObject();

        }
        private static int SUBSET_FONT_LENGTH = 32768;
        private static readonly byte[] Length = new byte[] { 0x4C, 0x65, 0x6E, 0x67, 0x74, 0x68 };
        private static readonly byte[] Filter = new byte[] { 0x46, 0x69, 0x6C, 0x74, 0x65, 0x72 };
        private static readonly byte[] FlateDecode = new byte[] { 0x46, 0x6C, 0x61, 0x74, 0x65, 0x44, 0x65, 0x63, 0x6F, 0x64, 0x65 };
        private static readonly byte[] Subtype = new byte[] { 0x53, 0x75, 0x62, 0x74, 0x79, 0x70, 0x65 };

        internal void Grow()
        {
            m_iSubsetFontLength *= 4;
            byte[] bTemp = new byte[m_iSubsetFontLength];
            m_SubsetFont.CopyTo(bTemp, 0);
            m_SubsetFont = bTemp;
        }
        internal void EnsureCapacity(int iLength)
        {
            // Grows until the free space fits the request. At position 32000, needing 1000 bytes,
            // only 768 remain, so one Grow makes the buffer 131072 bytes.
            while (m_iSubsetFontLength - m_iCurrentPosition < iLength)
            {
                Grow();
            }
        }
        internal void WriteUInt16(int iNum)
        {
            EnsureCapacity(2);
            // Big-endian, high byte first, as CFF expects. Only the low 16 bits of iNum survive,
            // so 0x1234 writes 0x12 then 0x34.
            m_SubsetFont[m_iCurrentPosition++] = (byte)(iNum >> 8);
            m_SubsetFont[m_iCurrentPosition++] = (byte)iNum;
        }
        internal void WriteByte(byte bByte)
        {
            EnsureCapacity(1);
            m_SubsetFont[m_iCurrentPosition++] = bByte;
        }
        internal void WriteBytes(byte[] bByte)
        {
            EnsureCapacity(bByte.Length);
            System.Array.Copy(bByte, 0, m_SubsetFont, m_iCurrentPosition, bByte.Length);
            m_iCurrentPosition += bByte.Length;
        }
        internal void WriteByteRange(byte[] bByte, int Index, int Length)
        {
            EnsureCapacity(Length);
            System.Array.Copy(bByte, Index, m_SubsetFont, m_iCurrentPosition, Length);
            m_iCurrentPosition += Length;
        }
        internal bool[] GlyphsUsed
        {
            get
            {
                return m_bUsed;
            }
        }

    }
}
