/*
 * Encodes an image of 16-bit three-channel pixels for PNG output, supplying scanlines either for
 * the whole image or for one of the seven Adam7 interlace passes. The constructor keeps its own
 * row-by-row copy of the source pixels. For each pass, GetScanlineCount must be called first. It
 * stores the rows to emit in currentScanlines, which is the full pixel grid when not interlaced
 * and otherwise a freshly sampled sub-image, and it returns how many rows there are. GetScanline
 * then reads one of those stored rows and turns it into big-endian 16-bit channel bytes, while
 * WriteImageData emits a tRNS chunk when transparency bytes are present.
 */
using System;
using System.IO;
using Graphics;
using PngEncoding;

namespace App.Imaging {
    /// <summary>
    /// Every pixel is emitted as six bytes, so a scanline's byte length is always six times the
    /// pixel count of the row chosen by the most recent GetScanlineCount call.
    /// </summary>
    internal class Adam7Image : PngEncoder {
        /// <summary>
        /// Holds the rows of the pass chosen by the last GetScanlineCount call. It is null until
        /// that call, so GetScanline before it throws a NullReferenceException, and it is also null
        /// after a pass that has no pixels. When not interlaced it refers to pixels itself rather
        /// than to a copy.
        /// </summary>
        private UShortTriple[][] currentScanlines;
        /// <summary>
        /// The full image as rows of pixels, indexed [y][x]. ExtractPass reads it assuming Height
        /// rows of at least Width pixels each; otherwise sampling indexes past the end of an array.
        /// </summary>
        private UShortTriple[][] pixels;

        /// <summary>
        /// Header fields and transparency go to the base encoder; only the pixel grid is kept in
        /// this class.
        /// </summary>
        internal Adam7Image(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, UShortTriple[][] sourcePixels, byte[] transparency)
            : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, transparency) {
            // Because of the copy, replacing entries or rows in the caller's arrays after
            // construction does not change what gets encoded.
            this.pixels = this.CopyPixels(sourcePixels);
        }

        /// <summary>
        /// Builds a new outer array and new row arrays, then assigns each element across. Each row
        /// keeps its own length, so ragged input stays ragged. A null source or a null row throws a
        /// NullReferenceException when its Length is read.
        /// </summary>
        private UShortTriple[][] CopyPixels(UShortTriple[][] source) {
            UShortTriple[][] copy = new UShortTriple[source.Length][];
            // Walking backwards does not affect the result, since each cell is written exactly
            // once.
            for (int row = source.Length - 1; row >= 0; --row) {
                copy[row] = new UShortTriple[source[row].Length];
                for (int column = source[row].Length - 1; column >= 0; --column)
                    copy[row][column] = source[row][column];
            }
            return copy;
        }

        /// <summary>
        /// Returns row `row` of currentScanlines as X, Y, Z for each pixel, each value high byte
        /// first, so a 4-pixel row gives 24 bytes. The array holds only channel bytes and no
        /// filter-type byte is added in front. `row` must be below the count returned by the
        /// preceding GetScanlineCount call.
        /// </summary>
        internal override byte[] GetScanline(int row) {
            byte[] numArray = new byte[this.currentScanlines[row].Length * 6];
            int length = this.currentScanlines[row].Length;
            int offset = 0;
            for (int index = 0; index < length; ++index) {
                UShortTriple pixel = this.currentScanlines[row][index];
                // Shifting right by 8 and then casting to byte keeps the high byte, and the next
                // cast truncates to the low byte. For example, X = 4660 yields 18 and then 52.
                numArray[offset++] = (byte)((int)pixel.X >> 8);
                numArray[offset++] = (byte)pixel.X;
                numArray[offset++] = (byte)((int)pixel.Y >> 8);
                numArray[offset++] = (byte)pixel.Y;
                numArray[offset++] = (byte)((int)pixel.Z >> 8);
                numArray[offset++] = (byte)pixel.Z;
            }
            return numArray;
        }

        /// <summary>
        /// Writes one complete tRNS chunk into the stream: a 4-byte length of 6, then the 4-byte
        /// type with six transparency bytes, then a CRC over those ten bytes.
        /// </summary>
        internal override void WriteImageData(MemoryStream stream) {
            // With no transparency bytes no chunk is written and the stream is left untouched.
            if (this.Trns == null)
                return;
            // The buffer holds the type in bytes 0–3 and the data in bytes 4–9. Keeping them
            // together lets one CRC call cover both type and data, as a PNG chunk CRC must. Trns
            // needs at least six bytes, or the indexing below throws an IndexOutOfRangeException.
            byte[] numArray = new byte[10];
            // The chunk type is converted and copied to the start of the buffer, ahead of the data
            // that begins at index 4.
            Quantization.ByteConverter.ToBytes("tRNS".ToCharArray()).CopyTo((Array)numArray, 0);
            numArray[4] = this.Trns[0];
            numArray[5] = this.Trns[1];
            numArray[6] = this.Trns[2];
            numArray[7] = this.Trns[3];
            numArray[8] = this.Trns[4];
            numArray[9] = this.Trns[5];
            // The length field counts only the six data bytes, not the type or the CRC. Only the
            // first four bytes of the converted value are written.
            stream.Write(Quantization.ByteConverter.ToBytes(6U), 0, 4);
            stream.Write(numArray, 0, numArray.Length);
            // The CRC covers all ten buffer bytes and is written after them, which completes the
            // chunk in the order length, type, data, CRC.
            stream.Write(Quantization.Crc32.Compute(numArray, numArray.Length), 0, 4);
        }

        /// <summary>
        /// Must run before any GetScanline call for a pass, because it replaces currentScanlines.
        /// When interlaced is false the pass number is ignored and every image row is used; when it
        /// is true the pass's sub-image is built. It returns 0 when that sub-image is null, so
        /// callers then have no rows to request.
        /// </summary>
        internal override int GetScanlineCount(int pass, bool interlaced) {
            // Non-interlaced rows share the pixels arrays directly, and no copy is made on each
            // call.
            this.currentScanlines = !interlaced ? this.pixels : this.ExtractPass(pass);
            return this.currentScanlines != null ? this.currentScanlines.Length : 0;
        }

        /// <summary>
        /// Builds the sub-image for Adam7 pass 1–7 by sampling pixels at that pass's row and column
        /// offsets within each 8x8 block. It returns null when the pass has no rows or no columns
        /// for this image size, and also for a pass number outside 1–7, because no case matches.
        /// Each case first computes rowCount and columnCount from whole blocks plus the leftover
        /// rows or columns (Height % 8, Width % 8). It then fills the result block by block and
        /// guards each write that would fall past the counted size in a partial last block.
        /// </summary>
        private UShortTriple[][] ExtractPass(int pass) {
            UShortTriple[][] source = this.pixels;
            UShortTriple[][] result = (UShortTriple[][])null;
            int height = this.Height;
            int width = this.Width;
            uint rowCount;
            uint columnCount;
            // Sampling offsets as (row, column) within each 8x8 block: pass 1 uses (0,0) and pass
            // 2 uses (0,4). Pass 3 uses (4,0) and (4,4), and pass 4 uses rows 0 and 4 with columns
            // 2 and 6. Pass 5 uses rows 2 and 6 with columns 0, 2, 4 and 6, pass 6 uses rows 0, 2,
            // 4 and 6 with columns 1, 3, 5 and 7, and pass 7 uses rows 1, 3, 5 and 7 with every
            // column.
            switch (pass) {
                // Pass 1 takes one pixel per block, so both counts round up. A 10x10 image gives 2
                // rows and 2 columns, sampling (0,0), (0,8), (8,0) and (8,8).
                case 1: {
                    int blockRows = height / 8;
                    int extraRow;
                    // Any leftover rows mean a partial block that still contains row offset 0, so
                    // one more sampled row is added.
                    if (height % 8 < 1) {
                        extraRow = 0;
                    }
                    else {
                        extraRow = 1;
                    }
                    rowCount = (uint)(blockRows + extraRow);
                    int blockColumns = width / 8;
                    int extraColumn;
                    if (width % 8 < 1) {
                        extraColumn = 0;
                    }
                    else {
                        extraColumn = 1;
                    }
                    columnCount = (uint)(blockColumns + extraColumn);
                    // A zero dimension leaves result null, which GetScanlineCount reports as 0
                    // scanlines.
                    if (rowCount == 0U || columnCount == 0U)
                        return result;
                    result = new UShortTriple[(int)rowCount][];
                    for (int row = 0; (long)row < (long)rowCount; ++row) {
                        result[row] = new UShortTriple[(int)columnCount];
                        for (int column = 0; (long)column < (long)columnCount; ++column)
                            result[row][column] = source[row * 8][column * 8];
                    }
                    break;
                }
                // Rows are counted as in pass 1, but a partial block contains column offset 4 only
                // when at least 5 columns are left over. Width 3 gives 0 columns, so the pass
                // returns null. Width 13 gives 13/8 + 1 = 2 columns, at x 4 and x 12.
                case 2: {
                    int blockRows = height / 8;
                    int extraRow;
                    if (height % 8 < 1) {
                        extraRow = 0;
                    }
                    else {
                        extraRow = 1;
                    }
                    rowCount = (uint)(blockRows + extraRow);
                    int blockColumns = width / 8;
                    int extraColumn;
                    if (width % 8 < 5) {
                        extraColumn = 0;
                    }
                    else {
                        extraColumn = 1;
                    }
                    columnCount = (uint)(blockColumns + extraColumn);
                    if (rowCount == 0U || columnCount == 0U)
                        return result;
                    result = new UShortTriple[(int)rowCount][];
                    for (int row = 0; (long)row < (long)rowCount; ++row) {
                        result[row] = new UShortTriple[(int)columnCount];
                        for (int column = 0; (long)column < (long)columnCount; ++column)
                            result[row][column] = source[row * 8][column * 8 + 4];
                    }
                    break;
                }
                // Pass 3 needs at least 5 leftover rows to reach row offset 4. Its columns are
                // every fourth pixel, two per full block.
                case 3: {
                    int blockRows = height / 8;
                    int extraRow;
                    if (height % 8 < 5) {
                        extraRow = 0;
                    }
                    else {
                        extraRow = 1;
                    }
                    rowCount = (uint)(blockRows + extraRow);
                    int blockColumns = width / 8;
                    int extraColumn;
                    if (width % 8 < 5) {
                        extraColumn = 0;
                    }
                    else {
                        extraColumn = 1;
                    }
                    // Each whole block counts two columns, at offsets 0 and 4, and the next line
                    // adds only the offset-0 column for a leftover of 1–4 columns. Width 10 gives
                    // 1*2 + 1 = 3 columns at x 0, 4 and 8. Width 13 gives 2*2 = 4 columns at x 0,
                    // 4, 8 and 12.
                    columnCount = (uint)((blockColumns + extraColumn) * 2);
                    columnCount += width % 8 < 1 || width % 8 >= 5 ? 0U : 1U;
                    // Besides leaving result null, this check ensures that columnCount - 1U in the
                    // bounds tests below cannot wrap around as an unsigned value.
                    if (rowCount == 0U || columnCount == 0U)
                        return result;
                    result = new UShortTriple[(int)rowCount][];
                    for (int row = 0; (long)row < (long)rowCount; ++row) {
                        result[row] = new UShortTriple[(int)columnCount];
                        int outColumn = 0;
                        int blockColumn = 0;
                        // Each step reads one source block and fills two output columns. When
                        // columnCount is odd, the second write is skipped on the last step.
                        while ((long)outColumn < (long)columnCount) {
                            result[row][outColumn] = source[row * 8 + 4][blockColumn * 8];
                            if ((long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[row][outColumn + 1] = source[row * 8 + 4][blockColumn * 8 + 4];
                            outColumn += 2;
                            ++blockColumn;
                        }
                    }
                    break;
                }
                // Pass 4 uses rows at offsets 0 and 4 and columns at offsets 2 and 6, so each
                // block fills up to a 2x2 patch of the output.
                case 4: {
                    int blockRows = height / 8;
                    int extraRow;
                    if (height % 8 < 5) {
                        extraRow = 0;
                    }
                    else {
                        extraRow = 1;
                    }
                    // The rows at offsets 0 and 4 number ceil(Height / 4): whole blocks give two
                    // each, and a leftover of 1–4 rows adds one more below. Height 10 gives 1*2 +
                    // 1 = 3 rows, at y 0, 4 and 8.
                    rowCount = (uint)((blockRows + extraRow) * 2);
                    int blockColumns = width / 8;
                    int extraColumn;
                    if (width % 8 < 7) {
                        extraColumn = 0;
                    }
                    else {
                        extraColumn = 1;
                    }
                    columnCount = (uint)((blockColumns + extraColumn) * 2);
                    rowCount += height % 8 < 1 || height % 8 >= 5 ? 0U : 1U;
                    // A leftover of 3–6 columns reaches offset 2 but not offset 6, so it adds one
                    // column, while a leftover of 7 was already counted as a full pair. Width 11
                    // gives 1*2 + 1 = 3 columns at x 2, 6 and 10, and width 10 gives 2 columns at
                    // x 2 and 6.
                    columnCount += width % 8 < 3 || width % 8 >= 7 ? 0U : 1U;
                    if (rowCount == 0U || columnCount == 0U)
                        return result;
                    result = new UShortTriple[(int)rowCount][];
                    int outRow = 0;
                    int blockRow = 0;
                    while ((long)outRow < (long)rowCount) {
                        result[outRow] = new UShortTriple[(int)columnCount];
                        // The second output row is created only if rowCount allows it. Later
                        // writes to it use the same test, so an odd rowCount never touches a row
                        // that doesn't exist.
                        if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                            result[outRow + 1] = new UShortTriple[(int)columnCount];
                        int outColumn = 0;
                        int blockColumn = 0;
                        while ((long)outColumn < (long)columnCount) {
                            result[outRow][outColumn] = source[blockRow * 8][blockColumn * 8 + 2];
                            if ((long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 1] = source[blockRow * 8][blockColumn * 8 + 6];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                                result[outRow + 1][outColumn] = source[blockRow * 8 + 4][blockColumn * 8 + 2];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 1] = source[blockRow * 8 + 4][blockColumn * 8 + 6];
                            outColumn += 2;
                            ++blockColumn;
                        }
                        outRow += 2;
                        ++blockRow;
                    }
                    break;
                }
                // Pass 5 uses rows at offsets 2 and 6 and every even column offset, so each block
                // fills up to a 2x4 patch of the output.
                case 5: {
                    int blockRows = height / 8;
                    int extraRow;
                    if (height % 8 < 7) {
                        extraRow = 0;
                    }
                    else {
                        extraRow = 1;
                    }
                    rowCount = (uint)((blockRows + extraRow) * 2);
                    int blockColumns = width / 8;
                    int extraColumn;
                    if (width % 8 < 7) {
                        extraColumn = 0;
                    }
                    else {
                        extraColumn = 1;
                    }
                    // The columns are every even x, which gives ceil(Width / 2) of them: four per
                    // full block, plus 3, 2 or 1 more for a leftover of 5–6, 3–4 or 1–2 columns.
                    // Width 13 gives 1*4 + 3 = 7 columns, at x 0, 2, 4, 6, 8, 10 and 12.
                    columnCount = (uint)((blockColumns + extraColumn) * 4);
                    rowCount += height % 8 < 3 || height % 8 >= 7 ? 0U : 1U;
                    columnCount += (uint)(width % 8 < 5 || width % 8 >= 7 ? 0 : 3) + (uint)(width % 8 < 3 || width % 8 >= 5 ? 0 : 2);
                    columnCount += width % 8 < 1 || width % 8 >= 3 ? 0U : 1U;
                    if (rowCount == 0U || columnCount == 0U)
                        return result;
                    result = new UShortTriple[(int)rowCount][];
                    int outRow = 0;
                    int blockRow = 0;
                    while ((long)outRow < (long)rowCount) {
                        result[outRow] = new UShortTriple[(int)columnCount];
                        if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                            result[outRow + 1] = new UShortTriple[(int)columnCount];
                        int outColumn = 0;
                        int blockColumn = 0;
                        while ((long)outColumn < (long)columnCount) {
                            // The guarded writes stop at columnCount, so a partial last block
                            // fills only the columns that were counted.
                            result[outRow][outColumn] = source[blockRow * 8 + 2][blockColumn * 8];
                            if ((long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 1] = source[blockRow * 8 + 2][blockColumn * 8 + 2];
                            if ((long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 2] = source[blockRow * 8 + 2][blockColumn * 8 + 4];
                            if ((long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 3] = source[blockRow * 8 + 2][blockColumn * 8 + 6];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                                result[outRow + 1][outColumn] = source[blockRow * 8 + 6][blockColumn * 8];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 1] = source[blockRow * 8 + 6][blockColumn * 8 + 2];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 2] = source[blockRow * 8 + 6][blockColumn * 8 + 4];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 3] = source[blockRow * 8 + 6][blockColumn * 8 + 6];
                            outColumn += 4;
                            ++blockColumn;
                        }
                        outRow += 2;
                        ++blockRow;
                    }
                    break;
                }
                // Pass 6 uses every even y and every odd x, so each block fills up to a 4x4 patch
                // of the output.
                case 6: {
                    int blockRows = height / 8;
                    int extraRow;
                    if (height % 8 < 7) {
                        extraRow = 0;
                    }
                    else {
                        extraRow = 1;
                    }
                    rowCount = (uint)((blockRows + extraRow) * 4);
                    int blockColumns = width / 8;
                    int extraColumn;
                    // Width % 8 is always 0–7, so extraColumn stays 0 and full blocks give four
                    // columns each. Leftovers of 6–7, 4–5 or 2–3 columns then add 3, 2 or 1. Width
                    // 7 gives 0 + 3 = 3 columns, at x 1, 3 and 5.
                    if (width % 8 < 8) {
                        extraColumn = 0;
                    }
                    else {
                        extraColumn = 1;
                    }
                    columnCount = (uint)((blockColumns + extraColumn) * 4);
                    // The rows are every even y, which gives ceil(Height / 2) of them. Full
                    // blocks, and a leftover of 7 through extraRow, give four each, and leftovers
                    // of 5–6, 3–4 or 1–2 rows add 3, 2 or 1. Height 10 gives 4 + 1 = 5 rows, at y
                    // 0, 2, 4, 6 and 8.
                    rowCount += (uint)(height % 8 < 5 || height % 8 >= 7 ? 0 : 3) + (uint)(height % 8 < 3 || height % 8 >= 5 ? 0 : 2);
                    rowCount += height % 8 < 1 || height % 8 >= 3 ? 0U : 1U;
                    columnCount += (uint)(width % 8 < 6 || width % 8 >= 8 ? 0 : 3) + (uint)(width % 8 < 4 || width % 8 >= 6 ? 0 : 2);
                    columnCount += width % 8 < 2 || width % 8 >= 4 ? 0U : 1U;
                    if (rowCount == 0U || columnCount == 0U)
                        return result;
                    result = new UShortTriple[(int)rowCount][];
                    int outRow = 0;
                    int blockRow = 0;
                    while ((long)outRow < (long)rowCount) {
                        result[outRow] = new UShortTriple[(int)columnCount];
                        if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                            result[outRow + 1] = new UShortTriple[(int)columnCount];
                        if ((long)(outRow + 2) <= (long)(rowCount - 1U))
                            result[outRow + 2] = new UShortTriple[(int)columnCount];
                        if ((long)(outRow + 3) <= (long)(rowCount - 1U))
                            result[outRow + 3] = new UShortTriple[(int)columnCount];
                        int outColumn = 0;
                        int blockColumn = 0;
                        while ((long)outColumn < (long)columnCount) {
                            // Output row outRow + k takes source row blockRow*8 + 2k, and output
                            // column outColumn + j takes source column blockColumn*8 + 2j + 1.
                            result[outRow][outColumn] = source[blockRow * 8][blockColumn * 8 + 1];
                            if ((long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 1] = source[blockRow * 8][blockColumn * 8 + 3];
                            if ((long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 2] = source[blockRow * 8][blockColumn * 8 + 5];
                            if ((long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 3] = source[blockRow * 8][blockColumn * 8 + 7];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                                result[outRow + 1][outColumn] = source[blockRow * 8 + 2][blockColumn * 8 + 1];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 1] = source[blockRow * 8 + 2][blockColumn * 8 + 3];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 2] = source[blockRow * 8 + 2][blockColumn * 8 + 5];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 3] = source[blockRow * 8 + 2][blockColumn * 8 + 7];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U))
                                result[outRow + 2][outColumn] = source[blockRow * 8 + 4][blockColumn * 8 + 1];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 1] = source[blockRow * 8 + 4][blockColumn * 8 + 3];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 2] = source[blockRow * 8 + 4][blockColumn * 8 + 5];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 3] = source[blockRow * 8 + 4][blockColumn * 8 + 7];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U))
                                result[outRow + 3][outColumn] = source[blockRow * 8 + 6][blockColumn * 8 + 1];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 1] = source[blockRow * 8 + 6][blockColumn * 8 + 3];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 2] = source[blockRow * 8 + 6][blockColumn * 8 + 5];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 3] = source[blockRow * 8 + 6][blockColumn * 8 + 7];
                            outColumn += 4;
                            ++blockColumn;
                        }
                        outRow += 4;
                        ++blockRow;
                    }
                    break;
                }
                // Pass 7 takes the odd rows with every column, so its output is Width wide and
                // each block fills up to a 4x8 patch.
                case 7: {
                    // Height % 8 is never 8, so only full blocks count on this line, four odd rows
                    // each. The next two lines add 3, 2 or 1 for a leftover of 6–7, 4–5 or 2–3
                    // rows. Height 7 gives 3 rows, at y 1, 3 and 5.
                    rowCount = (uint)((height / 8 + (height % 8 == 8 ? 1 : 0)) * 4);
                    columnCount = (uint)((width / 8 + (width % 8 == 8 ? 1 : 0)) * 8);
                    rowCount += (uint)(height % 8 < 6 || height % 8 >= 8 ? 0 : 3) + (uint)(height % 8 < 4 || height % 8 >= 6 ? 0 : 2);
                    rowCount += height % 8 < 2 || height % 8 >= 4 ? 0U : 1U;
                    // At most one of these seven terms is nonzero, and it equals the leftover, so
                    // columnCount ends up equal to Width.
                    columnCount += width % 8 == 7 ? 7U : 0U;
                    columnCount += width % 8 == 6 ? 6U : 0U;
                    columnCount += width % 8 == 5 ? 5U : 0U;
                    columnCount += width % 8 == 4 ? 4U : 0U;
                    columnCount += width % 8 == 3 ? 3U : 0U;
                    columnCount += width % 8 == 2 ? 2U : 0U;
                    columnCount += width % 8 == 1 ? 1U : 0U;
                    if (rowCount == 0U || columnCount == 0U)
                        return result;
                    result = new UShortTriple[(int)rowCount][];
                    int outRow = 0;
                    int blockRow = 0;
                    while ((long)outRow < (long)rowCount) {
                        result[outRow] = new UShortTriple[(int)columnCount];
                        if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                            result[outRow + 1] = new UShortTriple[(int)columnCount];
                        if ((long)(outRow + 2) <= (long)(rowCount - 1U))
                            result[outRow + 2] = new UShortTriple[(int)columnCount];
                        if ((long)(outRow + 3) <= (long)(rowCount - 1U))
                            result[outRow + 3] = new UShortTriple[(int)columnCount];
                        int outColumn = 0;
                        int blockColumn = 0;
                        while ((long)outColumn < (long)columnCount) {
                            // Output row outRow + k takes source row blockRow*8 + 2k + 1, and
                            // output column outColumn + j takes source column blockColumn*8 + j.
                            result[outRow][outColumn] = source[blockRow * 8 + 1][blockColumn * 8];
                            if ((long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 1] = source[blockRow * 8 + 1][blockColumn * 8 + 1];
                            if ((long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 2] = source[blockRow * 8 + 1][blockColumn * 8 + 2];
                            if ((long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 3] = source[blockRow * 8 + 1][blockColumn * 8 + 3];
                            if ((long)(outColumn + 4) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 4] = source[blockRow * 8 + 1][blockColumn * 8 + 4];
                            if ((long)(outColumn + 5) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 5] = source[blockRow * 8 + 1][blockColumn * 8 + 5];
                            if ((long)(outColumn + 6) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 6] = source[blockRow * 8 + 1][blockColumn * 8 + 6];
                            if ((long)(outColumn + 7) <= (long)(columnCount - 1U))
                                result[outRow][outColumn + 7] = source[blockRow * 8 + 1][blockColumn * 8 + 7];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U))
                                result[outRow + 1][outColumn] = source[blockRow * 8 + 3][blockColumn * 8];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 1] = source[blockRow * 8 + 3][blockColumn * 8 + 1];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 2] = source[blockRow * 8 + 3][blockColumn * 8 + 2];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 3] = source[blockRow * 8 + 3][blockColumn * 8 + 3];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 4) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 4] = source[blockRow * 8 + 3][blockColumn * 8 + 4];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 5) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 5] = source[blockRow * 8 + 3][blockColumn * 8 + 5];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 6) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 6] = source[blockRow * 8 + 3][blockColumn * 8 + 6];
                            if ((long)(outRow + 1) <= (long)(rowCount - 1U) && (long)(outColumn + 7) <= (long)(columnCount - 1U))
                                result[outRow + 1][outColumn + 7] = source[blockRow * 8 + 3][blockColumn * 8 + 7];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U))
                                result[outRow + 2][outColumn] = source[blockRow * 8 + 5][blockColumn * 8];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 1] = source[blockRow * 8 + 5][blockColumn * 8 + 1];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 2] = source[blockRow * 8 + 5][blockColumn * 8 + 2];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 3] = source[blockRow * 8 + 5][blockColumn * 8 + 3];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 4) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 4] = source[blockRow * 8 + 5][blockColumn * 8 + 4];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 5) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 5] = source[blockRow * 8 + 5][blockColumn * 8 + 5];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 6) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 6] = source[blockRow * 8 + 5][blockColumn * 8 + 6];
                            if ((long)(outRow + 2) <= (long)(rowCount - 1U) && (long)(outColumn + 7) <= (long)(columnCount - 1U))
                                result[outRow + 2][outColumn + 7] = source[blockRow * 8 + 5][blockColumn * 8 + 7];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U))
                                result[outRow + 3][outColumn] = source[blockRow * 8 + 7][blockColumn * 8];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 1) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 1] = source[blockRow * 8 + 7][blockColumn * 8 + 1];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 2) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 2] = source[blockRow * 8 + 7][blockColumn * 8 + 2];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 3) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 3] = source[blockRow * 8 + 7][blockColumn * 8 + 3];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 4) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 4] = source[blockRow * 8 + 7][blockColumn * 8 + 4];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 5) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 5] = source[blockRow * 8 + 7][blockColumn * 8 + 5];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 6) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 6] = source[blockRow * 8 + 7][blockColumn * 8 + 6];
                            if ((long)(outRow + 3) <= (long)(rowCount - 1U) && (long)(outColumn + 7) <= (long)(columnCount - 1U))
                                result[outRow + 3][outColumn + 7] = source[blockRow * 8 + 7][blockColumn * 8 + 7];
                            outColumn += 8;
                            ++blockColumn;
                        }
                        outRow += 4;
                        ++blockRow;
                    }
                    break;
                }
            }
            // A null result, from an empty pass or an unknown pass number, becomes a count of 0 in
            // GetScanlineCount.
            return result;
        }

        /// <summary>
        /// Returns Width unchanged for every pass. The width of a pass's rows shows only as the
        /// length of the currentScanlines rows that GetScanline reads.
        /// </summary>
        internal override int ActualWidth {
            get {
                return this.Width;
            }
        }
    }
}
