/*
 * Rebuilds a standard TrueType glyf table and its matching loca offsets from the WOFF2 transformed
 * glyf data passed to the constructor. The constructor reads the header counts and seven stream
 * sizes, checks them against the data length, slices out the streams and runs ReconstructGlyphs,
 * so GlyphData, LocalTableData and NumGlyphs are ready once construction returns.
 * ReconstructGlyphs walks the glyphs in order with a separate cursor for each stream. It decodes
 * each glyph as composite, simple or empty and writes it big-endian into a growing output buffer.
 * Simple glyphs pass through DecodeGlyphPoints to absolute points, then WritePointData re-encodes
 * them as glyf flags and coordinate deltas, and BuildLocaTable turns the collected end offsets
 * into loca bytes.
 */
using System;
using System.Collections.Generic;
using App.Imaging.Fax;

namespace TextLayout
{
    /// <summary>
    /// Each instance decodes one table inside its constructor; the fields hold header values and
    /// results, not state for later calls.
    /// </summary>
    class GlyfTableDecoder
    {
        byte[] contourCountStream;
        /// <summary>
        /// Output buffer: allocated at the input's length, grown by CopyToLength when a glyph would
        /// not fit, and trimmed to the written length at the end of ReconstructGlyphs.
        /// </summary>
        byte[] glyphData;
        byte[] locaData;
        /// <summary>
        /// Header cursor used only by the constructor; each read names its offset explicitly and
        /// the cursor is then advanced by that field's width.
        /// </summary>
        uint offset;
        ushort numGlyphs;
        /// <summary>
        /// Selects the loca format in BuildLocaTable: 0 writes halved offsets in two bytes, and any
        /// other value writes full offsets in four bytes.
        /// </summary>
        ushort indexFormat;
        /// <summary>
        /// Byte sizes of the seven streams that follow the header, declared in the order the
        /// streams appear in the data.
        /// </summary>
        uint contourCountStreamSize;
        uint pointCountStreamSize;
        uint flagStreamSize;
        uint glyphStreamSize; 
        uint compositeStreamSize;
        uint bboxStreamSize;
        uint instructionStreamSize;

        /// <summary>
        /// Absolute offset of the glyph stream within the table data, computed as a running sum of
        /// the preceding stream sizes.
        /// </summary>
        long glyphStreamOffset;

        /// <summary>
        /// Lead bytes of the 255UInt16 encoding decoded by Read255UInt16: 255 and 254 take one more
        /// byte with a base of 253 or 506, and 253 introduces a two-byte value.
        /// </summary>
        private const byte OneMoreByteCode1 = 255; //255
        private const byte OneMoreByteCode2 = 254; //254                       
        private const byte LowestUCode = 253; //253
        private const byte WordCode = 253;

        /// <summary>
        /// Bits of a simple glyph's flag byte as written by WritePointData.
        /// </summary>
        private const int OnCurvePoint = 0x01;
        private const int XShortVector = 0x02;
        private const int YShortVector = 0x04;
        private const int RepeatFlag = 0x08;
        private const int XIsSameOrPositive = 0x10;
        private const int YIsSameOrPositive = 0x20;

        /// <summary>
        /// Bits of a composite component's flags word; WeHaveInstructions is tested by
        /// ReadCompositeGlyphSize on the final component's flags.
        /// </summary>
        private const int ArgsAreWords = 0x01;
        private const int WeHaveAScale = 0x08;
        private const int MoreComponents = 0x20;
        private const int WeHaveAnXAndYScale = 0x40;
        private const int WeHaveATwoByTwo = 0x80;
        private const int WeHaveInstructions = 0x0100;

        /// <summary>
        /// Triplet table indexed by the low seven bits of each point flag, 128 entries in all.
        /// DecodeGlyphPoints reads ByteCount, XBits and YBits from the chosen entry to learn how
        /// many glyph-stream bytes follow the flag and how they split into x and y fields, then
        /// passes those fields to the entry's TransformX and TransformY.
        /// </summary>
        private List<GlyphEncodingEntry> encodingTable = new List<GlyphEncodingEntry>
        {
            new GlyphEncodingEntry(2, 0, 8, 0, 0,     0, -1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0,     0,  1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x100, 0, -1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x100, 0,  1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x200, 0, -1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x200, 0,  1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x300, 0, -1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x300, 0,  1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x400, 0, -1),
            new GlyphEncodingEntry(2, 0, 8, 0, 0x400, 0,  1),

            new GlyphEncodingEntry(2, 8, 0,     0, 0, -1, 0),
            new GlyphEncodingEntry(2, 8, 0,     0, 0,  1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x100, 0, -1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x100, 0,  1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x200, 0, -1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x200, 0,  1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x300, 0, -1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x300, 0,  1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x400, 0, -1, 0),
            new GlyphEncodingEntry(2, 8, 0, 0x400, 0,  1, 0),

            new GlyphEncodingEntry(2, 4, 4,    1,    1, -1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1,    1,  1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1,    1, -1,  1),
            new GlyphEncodingEntry(2, 4, 4,    1,    1,  1,  1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x11, -1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x11,  1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x11, -1,  1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x11,  1,  1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x21, -1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x21,  1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x21, -1,  1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x21,  1,  1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x31, -1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x31,  1, -1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x31, -1,  1),
            new GlyphEncodingEntry(2, 4, 4,    1, 0x31,  1,  1),

            new GlyphEncodingEntry(2, 4, 4, 0x11,    1, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11,    1,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11,    1, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x11,    1,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x11, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x11,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x11, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x11,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x21, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x21,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x21, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x21,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x31, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x31,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x31, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x11, 0x31,  1,  1),

            new GlyphEncodingEntry(2, 4, 4, 0x21,    1, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21,    1,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21,    1, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x21,    1,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x11, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x11,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x11, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x11,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x21, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x21,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x21, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x21,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x31, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x31,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x31, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x21, 0x31,  1,  1),

            new GlyphEncodingEntry(2, 4, 4, 0x31,    1, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31,    1,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31,    1, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x31,    1,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x11, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x11,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x11, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x11,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x21, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x21,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x21, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x21,  1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x31, -1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x31,  1, -1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x31, -1,  1),
            new GlyphEncodingEntry(2, 4, 4, 0x31, 0x31,  1,  1),

            new GlyphEncodingEntry(3, 8, 8,    1,    1, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,    1,    1,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,    1,    1, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,    1,    1,  1,  1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x101, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x101,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x101, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x101,  1,  1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x201, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x201,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x201, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,    1,0x201,  1,  1),

            new GlyphEncodingEntry(3, 8, 8,0x101,    1, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x101,    1,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x101,    1, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x101,    1,  1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x101, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x101,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x101, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x101,  1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x201, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x201,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x201, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x101,0x201,  1,  1),

            new GlyphEncodingEntry(3, 8, 8,0x201,    1, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x201,    1,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x201,    1, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x201,    1,  1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x101, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x101,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x101, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x101,  1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x201, -1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x201,  1, -1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x201, -1,  1),
            new GlyphEncodingEntry(3, 8, 8,0x201,0x201,  1,  1),

            new GlyphEncodingEntry(4,12,12, 0, 0,-1,-1),
            new GlyphEncodingEntry(4,12,12, 0, 0, 1,-1),
            new GlyphEncodingEntry(4,12,12, 0, 0,-1, 1),
            new GlyphEncodingEntry(4,12,12, 0, 0, 1, 1),

            new GlyphEncodingEntry(5,16,16, 0, 0,-1,-1),
            new GlyphEncodingEntry(5,16,16, 0, 0, 1,-1),
            new GlyphEncodingEntry(5,16,16, 0, 0,-1, 1),
            new GlyphEncodingEntry(5,16,16, 0, 0, 1, 1)

        };

        /// <summary>
        /// Parses the header, validates the sizes and slices out the streams, then rebuilds every
        /// glyph at once. A header whose streams run past the data, or whose contour stream holds
        /// fewer than two bytes per glyph, throws InvalidDataException before any stream is read.
        /// </summary>
        internal GlyfTableDecoder(byte[] data)
        {
            glyphData = new byte[data.Length];
            FontStreamReader reader = new FontStreamReader(new System.IO.MemoryStream(data));

            long contourCountOffset;
            offset = 0;
            // The first four bytes are skipped; the glyph count follows at offset 4 and the index
            // format at offset 6.
            offset = offset + 4;
            numGlyphs = reader.ReadUInt16(offset);
            offset = offset + 2;
            indexFormat = reader.ReadUInt16(offset);
            offset = offset + 2;
            contourCountStreamSize = reader.ReadUInt32(offset);
            offset = offset + 4;
            pointCountStreamSize = reader.ReadUInt32(offset);
            offset = offset + 4;
            flagStreamSize = reader.ReadUInt32(offset);
            offset = offset + 4;
            glyphStreamSize = reader.ReadUInt32(offset);
            offset = offset + 4;
            compositeStreamSize = reader.ReadUInt32(offset);
            offset = offset + 4;
            bboxStreamSize = reader.ReadUInt32(offset);
            offset = offset + 4;
            instructionStreamSize = reader.ReadUInt32(offset);
            offset = offset + 4;
            // Taken from the reader's position after the header reads, which is where the first
            // stream begins.
            contourCountOffset = reader.Stream.Position;
            // Summed as long so the seven uint sizes cannot wrap before the comparison. Example:
            // 100 glyphs need at least 200 contour-count bytes, and the header plus all streams
            // must end within data.
            long streamsLength = (long)contourCountStreamSize + pointCountStreamSize + flagStreamSize + glyphStreamSize
                + compositeStreamSize + bboxStreamSize + instructionStreamSize;
            if (contourCountOffset + streamsLength > data.Length || contourCountStreamSize < (uint)numGlyphs * 2)
                throw new System.IO.InvalidDataException("The glyf table stream sizes do not match the table data.");
            // Each stream starts where the previous one ends, so every offset is the sum of the
            // sizes before it, taken in header order.
            contourCountStream = reader.ReadBytes((uint)contourCountOffset, contourCountStreamSize);
            long pointCountOffset = contourCountOffset + contourCountStreamSize;
            byte[] pointCountStream = reader.ReadBytes((uint)pointCountOffset, pointCountStreamSize);
            long flagOffset = pointCountOffset + pointCountStreamSize;
            byte[] flagStream = reader.ReadBytes((uint)flagOffset, flagStreamSize);
            glyphStreamOffset = flagOffset + flagStreamSize;
            byte[] glyphStream = reader.ReadBytes((uint)glyphStreamOffset, glyphStreamSize);
            long compositeOffset = glyphStreamOffset + glyphStreamSize;
            byte[] compositeStream = reader.ReadBytes((uint)compositeOffset, compositeStreamSize);
            long bboxOffset = compositeOffset + compositeStreamSize;
            byte[] bboxStream = reader.ReadBytes((uint)bboxOffset, bboxStreamSize);
            long instructionOffset = bboxOffset + bboxStreamSize;
            byte[] instructionStream = reader.ReadBytes((uint)instructionOffset, instructionStreamSize);
            // The same reader is passed on so its array-based ReadUInt16 overload can read from
            // the sliced streams.
            ReconstructGlyphs(reader, contourCountStream, pointCountStream, flagStream,
                glyphStream, compositeStream, bboxStream, instructionStream);
        }

        /// <summary>
        /// Rebuilds every glyph in index order. Each stream has its own cursor that advances only
        /// as that stream is consumed, so glyphs must be handled strictly in sequence. glyphOffset
        /// is shared by point triplets and instruction lengths, both taken from the glyph stream in
        /// the order they are read here. glyphStart marks where the current glyph begins in output,
        /// and position is the write cursor within it.
        /// </summary>
        void ReconstructGlyphs(FontStreamReader reader, byte[] contourCounts, byte[] pointCounts, byte[] flagStream, byte[] glyphStream, byte[] compositeStream, byte[] bboxStream, byte[] instructionStream)
        {
            int glyphOffset = 0;
            int compositeOffset = 0;
            int flagOffset = 0;
            int instructionOffset = 0;
            int bboxOffset = 0;
            uint contourCountOffset = 0;
            // Separate reader over the glyph stream for DecodeGlyphPoints, addressed through
            // glyphOffset.
            FontStreamReader glyphReader = new FontStreamReader(new System.IO.MemoryStream(glyphStream));

            byte[] output = glyphData;

            // Entry 0 stays 0 and entry i+1 receives the end offset of glyph i, so numGlyphs + 1
            // entries describe every glyph's span.
            int[] locaOffsets = new int[numGlyphs + 1];

            int glyphStart = 0;
            int position = 0;
            int pointCountOffset = 0;

            // Bitmap size in bytes, rounded up to whole 32-bit words: 100 glyphs give (100 + 31)
            // >> 5 = 4 words, so 16 bytes covering 128 bits.
            int bboxBitmapLength = (numGlyphs + (32 - 1)) >> 5 << 2;
            if (bboxBitmapLength > bboxStream.Length)
                throw new System.IO.InvalidDataException("The glyf table bounding box stream is too short.");
            byte[] bboxBitmap = new byte[bboxBitmapLength];

            Array.Copy(bboxStream, 0, bboxBitmap, 0, bboxBitmapLength);
            // Expanded to one byte per bit, most significant bit first, so bboxBitmap[glyphIndex]
            // is 1 when that glyph's bounding box is stored explicitly.
            bboxBitmap = ToBitArray(bboxBitmap);

            // The explicit boxes follow the bitmap at eight bytes each and are consumed in glyph
            // order through bboxOffset.
            byte[] bboxValues = new byte[bboxStream.Length - bboxBitmapLength];
            Array.Copy(bboxStream, bboxBitmapLength, bboxValues, 0, bboxValues.Length);

            for (uint glyphIndex = 0; glyphIndex < numGlyphs; glyphIndex++)
            {
                short contourCount = 0;
                bool hasBoundingBox = false;
                List<int> pointsPerContour = new List<int>();
                if (bboxBitmap[glyphIndex] == 1)
                {
                    hasBoundingBox = true;
                }

                // Contour counts are signed 16-bit values at two bytes per glyph; the
                // constructor's size check ensures this stream covers every glyph.
                contourCount = (short)reader.ReadUInt16(contourCounts, contourCountOffset);

                contourCountOffset += 2;

                // A count of -1 marks a composite glyph, whose component records are copied byte
                // for byte from the composite stream.
                if (contourCount == -1)
                {
                    position = glyphStart;
                    bool hasInstructions = false;
                    int instructionLength = 0;
                    int compositeLength = 0;

                    // Measures the component records without moving compositeOffset; the copy loop
                    // below advances it. The instruction length, when present, is read from the
                    // glyph stream.
                    hasInstructions = ReadCompositeGlyphSize(reader, compositeStream, out compositeLength, compositeOffset);
                    if (hasInstructions)
                    {
                        instructionLength = Read255UInt16(glyphStream, ref glyphOffset);
                    }

                    // Room for the 10-byte header, the components, the two-byte instruction length
                    // and the instructions, plus a margin of four for padding.
                    int requiredSize = 12 + compositeLength + instructionLength + 4;
                    if (position + requiredSize > output.Length)
                    {
                        output = CopyToLength(output, position + requiredSize);
                    }

                    position = glyphStart;
                    position = WriteInt16(output, position, contourCount);

                    // A composite glyph takes up to the next eight bytes of the bounding box
                    // values, whatever its bitmap bit says.
                    for (int i = 0; i < 8 && bboxOffset < bboxValues.Length; bboxOffset++, i++)
                    {
                        output[position] = bboxValues[bboxOffset];
                        position++;
                    }

                    for (int i = 0; i < compositeLength && compositeOffset < compositeStream.Length; compositeOffset++, i++)
                    {
                        output[position] = compositeStream[compositeOffset];
                        position++;
                    }

                    if (hasInstructions)
                    {
                        position = WriteInt16(output, position, instructionLength);

                        for (int i = 0; i < instructionLength && instructionOffset < instructionStream.Length; instructionOffset++, i++)
                        {
                            output[position] = instructionStream[instructionOffset];
                            position++;
                        }
                    }
                }
                else if (contourCount > 0)
                {
                    // Simple glyph: each contour's point count comes from the point count stream
                    // as a 255UInt16, and their sum is the glyph's point count.
                    position = glyphStart;
                    pointsPerContour.Clear();
                    int pointCount = 0;
                    for (int contour = 0; contour < contourCount; contour++)
                    {
                        int contourPoints = Read255UInt16(pointCounts, ref pointCountOffset);
                        pointsPerContour.Add(contourPoints);
                        pointCount += contourPoints;
                    }

                    // Each point consumes exactly one flag byte, so a point count larger than the
                    // remaining flags cannot be decoded.
                    if (pointCount > flagStream.Length - flagOffset)
                        throw new System.IO.InvalidDataException("The glyf table point count exceeds the flag stream.");

                    GlyphPoint[] points = DecodeGlyphPoints(glyphReader, flagStream, pointCount, ref flagOffset, ref glyphOffset);
                    // The instruction length follows the glyph's point triplets in the glyph
                    // stream, so it must be read after DecodeGlyphPoints has advanced glyphOffset.
                    int instructionLength = Read255UInt16(glyphStream, ref glyphOffset);
                    // Worst case: 10-byte header, two bytes per end point, two for the instruction
                    // length, the instructions, one flag and four coordinate bytes per point, and
                    // three more for padding.
                    int requiredSize = 12 + (2 * contourCount) + (5 * pointCount) + instructionLength + 3;
                    if (position + requiredSize > output.Length)
                    {
                        output = CopyToLength(output, position + requiredSize);
                    }

                    position = WriteInt16(output, position, contourCount);
                    // A glyph without a stored box gets one computed from its decoded points.
                    if (hasBoundingBox)
                    {
                        for (int i = 0; i < 8 && bboxOffset < bboxValues.Length; bboxOffset++, i++)
                        {
                            output[position] = bboxValues[bboxOffset];
                            position++;
                        }
                    }
                    else
                    {
                        position = WriteBoundingBox(pointCount, points, output, position);
                    }

                    // End points are cumulative last point indices: contours of 4 and 3 points
                    // give 3 and 6.
                    int endPoint = -1;
                    for (int contour = 0; contour < contourCount; contour++)
                    {
                        endPoint = endPoint + pointsPerContour[contour];

                        position = WriteInt16(output, position, endPoint);
                    }

                    position = WriteInt16(output, position, instructionLength);

                    for (int i = 0; i < instructionLength && instructionOffset < instructionStream.Length; instructionOffset++, i++)
                    {
                        output[position] = instructionStream[instructionOffset];
                        position++;
                    }

                    // Flags and coordinates are written last and leave position just after the
                    // final y byte.
                    WritePointData(pointCount, points, output, ref position);
                }
                else
                {
                    // Zero, and any negative count other than -1, is treated as an empty glyph:
                    // nothing is written and position is still 0.
                    contourCount = 0;
                }

                // position is 0 only for empty glyphs, which take no bytes. Otherwise zero bytes
                // are appended, as many as the glyph length's remainder modulo 4, inside the
                // margin reserved by requiredSize.
                if (position > 0)
                {
                    int padding = (position - glyphStart) % 4;
                    if (padding > 0)
                    {
                        for (int i = 0; i < padding; i++)
                        {
                            output[position] = 0;
                            position++;
                        }
                    }
                }
    
                // A glyph with data ends at position, which becomes the next glyph's start; an
                // empty glyph repeats the previous offset, so loca gives it zero length.
                if (contourCount != 0)
                {
                    locaOffsets[glyphIndex + 1] = glyphStart + (position - glyphStart);
                    glyphStart += position - glyphStart;
                }
                else
                {
                    locaOffsets[glyphIndex + 1] = glyphStart;
                }

                // Reset so that an empty glyph in the next iteration leaves position at 0 and
                // skips padding.
                position = 0;
            }

            // Drops the spare capacity so GlyphData holds exactly the written glyphs.
            Array.Resize(ref output, glyphStart);
            glyphData = output;
            BuildLocaTable(locaOffsets);
        }

        /// <summary>
        /// Encodes points as glyf flags, then all x bytes, then all y bytes. A first pass builds
        /// and writes the flags while counting coordinate bytes, which fixes where the y bytes
        /// begin; a second pass writes the deltas. Each delta is taken from the previous point,
        /// starting from (0, 0).
        /// </summary>
        void WritePointData(int pointCount, GlyphPoint[] points, byte[] output, ref int position)
        {
            int flagPosition = position;

            int lastFlag = -1;
            int repeatCount = 0;
            int lastX = 0;
            int lastY = 0;

            int xBytes = 0;
            int yBytes = 0;

            for (int i = 0; i < pointCount; i++)
            {
                GlyphPoint point = points[i];
                int flag = point.OnCurve ? 1 : 0;

                int dx = point.X - lastX;
                int dy = point.Y - lastY;

                // A zero delta sets the same-or-positive bit and needs no bytes; a delta within
                // ±255 takes one byte with its sign carried in the flag; anything larger takes two
                // bytes and sets neither bit.
                if (dx == 0)
                    flag |= XIsSameOrPositive;
                else if (dx > -256 && dx < 256)
                {
                    flag |= XShortVector | (dx > 0 ? XIsSameOrPositive : 0);
                    xBytes++;
                }
                else
                {
                    xBytes += 2;
                }

                if (dy == 0)
                    flag |= YIsSameOrPositive;
                else if (dy > -256 && dy < 256)
                {
                    flag |= YShortVector | (dy > 0 ? YIsSameOrPositive : 0);
                    yBytes++;
                }
                else
                {
                    yBytes += 2;
                }

                // A flag equal to the last one sets RepeatFlag on the last written flag byte
                // instead of writing another, for up to 255 repeats. That byte is still the flag
                // because a run's count is written only when the run ends. Example: three
                // identical flags F produce F|0x08 followed by a count of 2.
                if (flag == lastFlag && repeatCount != 255)
                {
                    output[flagPosition - 1] |= RepeatFlag;
                    repeatCount++;
                }
                else
                {
                    // A finished run writes its count byte after the flag it repeats and before
                    // the new flag.
                    if (repeatCount != 0)
                    {
                        output[flagPosition] = (byte)repeatCount; flagPosition++;
                    }

                    output[flagPosition] = (byte)flag; flagPosition++;
                    repeatCount = 0;
                }
                lastX = point.X;
                lastY = point.Y;
                lastFlag = flag;
            }

            // Closes a run that is still open after the last point.
            if (repeatCount != 0)
            {
                output[flagPosition] = (byte)repeatCount; flagPosition++;
            }

            int xPosition = flagPosition;
            // The y bytes begin after all x bytes, using the byte count from the first pass.
            int yPosition = flagPosition + xBytes;
            lastX = 0;
            lastY = 0;

            for (int i = 0; i < pointCount; i++)
            {
                int dx = points[i].X - lastX;
                if (dx != 0)
                {
                    if (dx > -256 && dx < 256)
                    {
                        // Short deltas are stored as magnitudes, because the first pass already
                        // put the sign in the flag.
                        if (dx < 0)
                        {
                            output[xPosition] = (byte)(-dx);
                        }
                        else
                        {
                            output[xPosition] = (byte)dx;
                        }
                        xPosition++;
                    }
                    else
                    {
                        // Long deltas are written as signed big-endian 16-bit values.
                        xPosition = WriteInt16(output, xPosition, dx);
                    }
                }
                // lastX becomes this point's x, the same reference the first pass used.
                lastX += dx;

                int dy = points[i].Y - lastY;
                if (dy != 0)
                {
                    if (dy > -256 && dy < 256)
                    {
                        if (dy < 0)
                        {
                            output[yPosition] = (byte)(-dy);
                        }
                        else
                        {
                            output[yPosition] = (byte)dy;
                        }
                        yPosition++;
                    }
                    else
                    {
                        yPosition = WriteInt16(output, yPosition, dy);
                    }
                }

                lastY += dy;
            }

            position = yPosition;
        }

        /// <summary>
        /// Writes the low 16 bits of value big-endian and returns the position after them; negative
        /// values come out in two's complement.
        /// </summary>
        int WriteInt16(byte[] output, int position, int value)
        {
            output[position] = (byte)(value >> 8);
            output[position + 1] = (byte)value;

            return position + 2;
        }

        /// <summary>
        /// Writes xMin, yMin, xMax and yMax as 16-bit values from the points' extremes; with no
        /// points all four are 0.
        /// </summary>
        int WriteBoundingBox(int pointCount, GlyphPoint[] points, byte[] output, int position)
        {
            int xMin = 0;
            int yMin = 0;
            int xMax = 0;
            int yMax = 0;

            if (pointCount > 0)
            {
                xMin = points[0].X;
                xMax = points[0].X;

                yMin = points[0].Y;
                yMax = points[0].Y;
            }

            for (int i = 1; i < pointCount; i++)
            {
                int x = points[i].X;
                int y = points[i].Y;

                if (x < xMin) xMin = x;
                if (x > xMax) xMax = x;

                if (y < yMin) yMin = y;
                if (y > yMax) yMax = y;
            }

            int result = position;

            result = WriteInt16(output, result, xMin);
            result = WriteInt16(output, result, yMin);
            result = WriteInt16(output, result, xMax);
            result = WriteInt16(output, result, yMax);

            return result;
        }

        /// <summary>
        /// Measures the component records starting at compositeOffset without moving it, and
        /// reports whether the last component's flags carry WeHaveInstructions. Each record has
        /// flags and glyph index (4 bytes), then arguments of 4 bytes if bit 0x0001 is set or 2
        /// otherwise, then 2, 4 or 8 bytes for the 0x0008, 0x0040 or 0x0080 bits, with the first
        /// match winning. Records continue while 0x0020 is set. Example: one record with flags
        /// 0x0001 gives 2 + 2 + 4 = 8.
        /// </summary>
        bool ReadCompositeGlyphSize(FontStreamReader reader, byte[] compositeStream, out int length, int compositeOffset)
        {
            short arg_flag_word_0x0001 = 0x0001;
            short arg_flag_word_0x0008 = 0x0008;
            short arg_more_comp_word_0x0020 = 0x0020;
            short arg_do_scale_word_0x0040 = 0x0040;
            short arg_comp_with_xy_scale_word_0x0080 = unchecked((short)0x0080);

            short componentFlags;
            int size = 0;
            do
            {
                componentFlags = (short)reader.ReadUInt16(compositeStream, (uint)(compositeOffset + size));
                size = size + 2;
                size = size + 2;
                if ((componentFlags & arg_flag_word_0x0001) == arg_flag_word_0x0001)
                {
                    size = size + 4;
                }
                else
                {
                    size = size + 2;
                }

                if ((componentFlags & arg_flag_word_0x0008) == arg_flag_word_0x0008)
                {
                    size = size + 2;
                }
                else if ((componentFlags & arg_do_scale_word_0x0040) == arg_do_scale_word_0x0040)
                {
                    size = size + 4;
                }
                else if ((componentFlags & arg_comp_with_xy_scale_word_0x0080) == arg_comp_with_xy_scale_word_0x0080)
                {
                    size = size + 8;
                }
            } while ((componentFlags & arg_more_comp_word_0x0020) == arg_more_comp_word_0x0020);

            length = size;
            if ((componentFlags & WeHaveInstructions) == WeHaveInstructions)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decodes pointCount points, each from one flag byte and ByteCount - 1 glyph-stream bytes,
        /// advancing both caller cursors. A set high bit in the flag marks an off-curve point, and
        /// the low seven bits choose the encoding table entry. Deltas accumulate into absolute
        /// coordinates starting at (0, 0) for each glyph.
        /// </summary>
        internal GlyphPoint[] DecodeGlyphPoints(FontStreamReader reader, byte[] flags, int pointCount, ref int flagOffset, ref int glyphOffset)
        {
            int x = 0;
            int y = 0;

            GlyphPoint[] points = new GlyphPoint[pointCount];

            for (int i = 0; i < points.Length; i++)
            {
                byte flag = flags[flagOffset];
                flagOffset = flagOffset + 1;

                int index = flag & unchecked((byte)0x7f);

                GlyphEncodingEntry entry = encodingTable[index];

                byte[] data = reader.ReadBytes((uint)glyphOffset, (uint)(entry.ByteCount - 1));
                int dx = 0;
                int dy = 0;

                // XBits selects how the data bytes split: one byte for y alone, two nibbles, a
                // byte for x and optionally one for y, two 12-bit fields over three bytes, or two
                // 16-bit fields over four bytes.
                switch (entry.XBits)
                {
                    case 0:
                        dx = 0;
                        dy = entry.TransformY(data[0]);
                        break;
                    case 4:
                        dx = entry.TransformX(data[0] >> 4);
                        dy = entry.TransformY(data[0] & 0xf);
                        break;
                    case 8:
                        dx = entry.TransformX(data[0]);
                        dy = (entry.YBits == 8) ?
                            entry.TransformY(data[1]) : 0;
                        break;
                    case 12:
                        dx = entry.TransformX((data[0] << 4) | (data[1] >> 4));
                        dy = entry.TransformY(((data[1] & 0xf) << 8) | data[2]);
                        break;
                    case 16:
                        dx = entry.TransformX((data[0] << 8) | data[1]);
                        dy = entry.TransformY((data[2] << 8) | data[3]);
                        break;
                }

                // x and y are updated in place, so each point's coordinates are the running sums
                // of all deltas so far.
                points[i] = new GlyphPoint(x = x + dx, y = y + dy, (flag >> 7) == 0);
                glyphOffset = glyphOffset + (entry.ByteCount - 1);
            }

            return points;
        }

        /// <summary>
        /// Expands each byte to eight bytes holding 0 or 1, most significant bit first: 0xA0
        /// becomes 1,0,1,0,0,0,0,0.
        /// </summary>
        internal byte[] ToBitArray(byte[] bytes)
        {
            byte[] store = new byte[bytes.Length * 8];

            int index = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte arg = bytes[i];
                store[index] = (byte)((arg >> 7) & 1); index++;
                store[index] = (byte)((arg >> 6) & 1); index++;
                store[index] = (byte)((arg >> 5) & 1); index++;
                store[index] = (byte)((arg >> 4) & 1); index++;
                store[index] = (byte)((arg >> 3) & 1); index++;
                store[index] = (byte)((arg >> 2) & 1); index++;
                store[index] = (byte)((arg >> 1) & 1); index++;
                store[index] = (byte)((arg >> 0) & 1); index++;
            }
            return store;
        }

        /// <summary>
        /// Serializes the loca offsets big-endian. With indexFormat 0 each offset is halved and
        /// stored in two bytes, so 1000 becomes 500, written as 0x01 0xF4; any other format stores
        /// the offset unchanged in four bytes.
        /// </summary>
        void BuildLocaTable(int[] loca)
        {
            int index = 0;

            int value = 0;
            if (indexFormat == 0)
            {
                locaData = new byte[(numGlyphs + 1) * 2];
                for (int i = 0; i < loca.Length; i++)
                {
                    value = loca[i] >> 1;
                    locaData[index] = (byte)(value >> 8);
                    index++;
                    locaData[index] = (byte)(value);
                    index++;
                }
            }
            else if (indexFormat != 0)
            {
                locaData = new byte[(numGlyphs + 1) * 4];
                for (int i = 0; i < loca.Length; i++)
                {
                    value = loca[i];
                    locaData[index] = (byte)(value >> 24);
                    index++;
                    locaData[index] = (byte)(value >> 16);
                    index++;
                    locaData[index] = (byte)(value >> 8);
                    index++;
                    locaData[index] = (byte)value;
                    index++;
                }
            }
        }

        /// <summary>
        /// Returns a new array of newSize with the old contents at the start; callers only grow the
        /// buffer, since a smaller size could not hold the copy.
        /// </summary>
        internal byte[] CopyToLength(byte[] destinationArray, int newSize)
        {
            byte[] targetArray = new byte[newSize];
            destinationArray.CopyTo(targetArray, 0);

            return targetArray;
        }

        /// <summary>
        /// Decodes a 255UInt16 and moves offset past it. A lead byte below 253 is the value itself;
        /// 255 adds 253 to the next byte, so 255, 10 gives 263; 254 adds 506 to the next byte; 253
        /// reads the next two bytes big-endian.
        /// </summary>
        ushort Read255UInt16(byte[] data, ref int offset)
        {
            int result;

            byte code = data[offset];
            offset = offset + 1;

            if (code == WordCode)
            {
                result = data[offset];
                offset = offset + 1;

                result = result << 8;
                result = result & 0xffff00;

                int tmp = data[offset];
                offset = offset + 1;

                result = result | tmp & 0xff;
            }
            else if (code == OneMoreByteCode1)
            {
                result = data[offset];
                offset = offset + 1;

                result = result + 253;
            }
            else if (code == OneMoreByteCode2)
            {
                result = data[offset];
                offset = offset + 1;

                result = result + 506;
            }
            else
            {
                result = code;
            }

            return (ushort)result;
        }

        /// <summary>
        /// Loca bytes from BuildLocaTable, sized for numGlyphs + 1 entries.
        /// </summary>
        internal byte[] LocalTableData { get { return locaData; } }
        internal ushort NumGlyphs { get { return numGlyphs; } }
        internal byte[] GlyphData { get { return glyphData; } }
    }

    /// <summary>
    /// One decoded outline point in absolute font units, with its on-curve state.
    /// </summary>
    struct GlyphPoint
    {
        int x;
        int y;
        bool onCurve;

        internal GlyphPoint(int x, int y, bool onCurve)
        {
            this.x = x;
            this.y = y;
            this.onCurve = onCurve;
        }

        internal int X { get { return x; } }
        internal int Y { get { return y; } }
        internal bool OnCurve { get { return onCurve; } }
    }
}
