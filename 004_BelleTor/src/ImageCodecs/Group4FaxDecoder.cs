/*
 * Decodes CCITT Group 4 two-dimensional fax data into an RGB PixelImage in which the decoded
 * pixels are black or white. Decode sizes the picture and a one-flag-per-pixel BitArray, has
 * DecodeRows decode every coded line into those flags, and then paints the flagged pixels. Each
 * line is coded against the previous line's run lengths. DecodeMode reads a mode code bit by bit
 * and hands off to vertical, pass, horizontal or extension handling, and AdvanceReference then
 * moves the reference position past the new coding position. All these steps share the instance
 * fields as one cursor: the bit reader, the current colour, the coding and reference positions,
 * and the pending pass and makeup lengths. Malformed or truncated input raises FaxDecodeException.
 */
using System;
using System.Collections;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.Merger;
using Drawing;
using ImageLoading;

namespace ImageCodecs
{
    /// <summary>
    /// Every decoding step reads and writes the instance fields instead of passing values, so the
    /// methods below only work in the order Decode sets up. Bits are never returned from the
    /// helpers; they reach the picture through the shared flag array.
    /// </summary>
    internal class Group4FaxDecoder : ImageDecoderBase
    {
        /// <summary>
        /// Result built by Decode; it is null until Decode runs and is then returned by Image.
        /// </summary>
        private PixelImage image;
        /// <summary>
        /// Coded bytes taken from the source; CurrentBit reads each byte from its highest bit to
        /// its lowest.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Read cursor: the byte in data that the next bit comes from. bitIndex selects the bit
        /// within it.
        /// </summary>
        private int byteIndex = 0;
        /// <summary>
        /// Bit within the current byte, 0 for the highest through 7 for the lowest; ReadBit wraps
        /// it back to 0 after 7 and moves byteIndex on.
        /// </summary>
        private int bitIndex = 0;
        /// <summary>
        /// Bits of the code being matched, packed so that the first bit read is the lowest bit:
        /// reading 0, 1, 1 gives 0 + 2 + 4 = 6.
        /// </summary>
        private int code = 0;
        /// <summary>
        /// Number of bits read into code since the last ResetCode.
        /// </summary>
        private int codeLength = 0;
        /// <summary>
        /// Place value that the next bit adds to code; it starts at 1 and doubles with each
        /// ReadBit, so later bits weigh more.
        /// </summary>
        private int bitWeight = 1;
        /// <summary>
        /// Coded line width in pixels; the runs of every line must add up to exactly this many.
        /// Decode replaces 0 with the image width.
        /// </summary>
        private int columns = 1728;
        /// <summary>
        /// One flag per pixel, row after row; AddRun sets the flags of white runs to true and
        /// leaves black runs false.
        /// </summary>
        private BitArray bits;
        /// <summary>
        /// Next flag index in bits. AddRun advances it while decoding, and Decode then resets it
        /// and reuses it as the read index while painting.
        /// </summary>
        private int bitPosition = 0;
        /// <summary>
        /// Colour of the run that will be added next; it starts white and flips after every AddRun,
        /// zero-length runs included.
        /// </summary>
        private bool isWhite = true;
        /// <summary>
        /// Number of coded lines to decode; Decode sets it to the image height.
        /// </summary>
        private int rowCount = 0;
        /// <summary>
        /// Lines decoded so far; DecodeLine bumps it and DecodeRows stops when it reaches rowCount.
        /// </summary>
        private int rowIndex = 0;
        /// <summary>
        /// Column on the reference line that the modes measure from: vertical mode ends the run
        /// relative to it, and pass mode jumps to the end of the reference run that starts there.
        /// </summary>
        private int referencePosition = 0;
        /// <summary>
        /// Column in the current line where the next run begins; the line is done once it reaches
        /// columns.
        /// </summary>
        private int codingPosition = 0;
        /// <summary>
        /// Run lengths of the line being decoded, white first and then alternating black and white;
        /// a length may be 0 to keep that order.
        /// </summary>
        private int[] currentRuns;
        /// <summary>
        /// Run lengths of the previous line, in the same white-first order; AdvanceReference,
        /// VerticalMode and PassMode read it.
        /// </summary>
        private int[] referenceRuns;
        /// <summary>
        /// Number of entries in use in currentRuns; the array may be longer.
        /// </summary>
        private int runCount;
        /// <summary>
        /// Index in referenceRuns of the run that starts at referencePosition, so adding that entry
        /// moves referencePosition one run forward.
        /// </summary>
        private int referenceIndex;
        /// <summary>
        /// Sum of the makeup codes read so far for the run now being decoded; AddRun adds it to the
        /// terminating length and then clears it.
        /// </summary>
        private int makeupLength = 0;
        /// <summary>
        /// Runs of the first decoded line; once it is non-null, InitializeReferenceLine returns
        /// without doing anything.
        /// </summary>
        private int[] firstLineRuns;
        /// <summary>
        /// Pixels skipped by pass mode since the last run was added. They keep the current colour,
        /// so AddRun folds them into the next run it writes.
        /// </summary>
        private int passLength = 0;
        /// <summary>
        /// Image width from the source; bits and the picture are sized from it together with
        /// height.
        /// </summary>
        private int width = 0;
        /// <summary>
        /// Image height from the source; it also sets how many coded lines are decoded.
        /// </summary>
        private int height = 0;
        /// <summary>
        /// When set, painting shows the black runs as white instead of the white runs.
        /// </summary>
        private bool inverted;

        /// <summary>
        /// Takes the coded line width and the painting polarity; a width of 0 makes Decode fall
        /// back to the image width.
        /// </summary>
        internal Group4FaxDecoder(int columns, bool inverted)
        {
            this.columns = columns;
            this.inverted = inverted;
        }

        /// <summary>
        /// Decoded picture; only Decode assigns it.
        /// </summary>
        internal override PixelImage Image => this.image;

        /// <summary>
        /// Reads the size and bytes from the source, decodes every line into bits, and then paints
        /// the picture from bits. Painting walks bits in the same row-major order that AddRun
        /// filled it, one flag per pixel. The bit reader starts at the first byte, and columns must
        /// be settled before DecodeRows, because every line is checked against it.
        /// </summary>
        internal override void Decode(PdfImage source)
        {
            this.width = source.Width;
            this.height = source.Height;
            this.data = source.ImageData;
            // Zero columns means no separate line width was given, so the image width is used.
            if (this.columns == 0)
            {
                this.columns = this.width;
            }

            // The constructor takes the height first and then the width.
            this.image = new PixelImage(this.height, this.width, FormatCode.Rgb);
            // Sized for every pixel. AddRun rejects any run longer than the flags left, so
            // decoding stops with an exception instead of writing past the last pixel.
            this.bits = new BitArray(this.width * this.height);
            // One coded line per image row.
            this.rowCount = this.height;
            // Fills bits and advances bitPosition to the end of the decoded flags.
            this.DecodeRows();
            // DecodeRows left bitPosition at the end of the decoded flags, so it is rewound to
            // read them from the first pixel.
            this.bitPosition = 0;
            int row = 0;
            // A new image is all black, so only the pixels that show white are painted: the white
            // runs, or with the inverted flag the black runs.
            while (row < this.image.Height)
            {
                int column = 0;
                while (column < this.image.Width)
                {
                    // Full intensity on all three channels, which is white.
                    byte shade = byte.MaxValue;
                    if (!this.inverted)
                    {
                        // Flags were set true only for pixels of white runs, in AddRun.
                        if (this.bits[this.bitPosition])
                        {
                            this.image.SetPixel(new ColorBrush(shade, shade, shade), column, row);
                        }
                    }
                    else if (!this.bits[this.bitPosition])
                    {
                        this.image.SetPixel(new ColorBrush(byte.MaxValue, byte.MaxValue, byte.MaxValue), column, row);
                    }

                    // There is one flag per pixel, so the flag index moves in step with the column
                    // and carries on from row to row.
                    ++this.bitPosition;
                    ++column;
                }

                ++row;
            }
        }

        /// <summary>
        /// Decodes the first line against an imaginary all-white reference line: one white run the
        /// full width, then an empty black run. Example with columns 8: the reference is {8, 0}, so
        /// referencePosition starts at 8, and a single V0 code gives one white run of 8, after
        /// which DecodeLine adds a black run of 0. Trailing pairs of zero runs are then trimmed
        /// from the first line's run list.
        /// </summary>
        private void InitializeReferenceLine()
        {
            if (this.firstLineRuns != null)
                return;
            // The imaginary line goes into currentRuns because DecodeLine takes the previous line
            // from there.
            this.currentRuns = new int[2];
            this.runCount = 2;
            this.currentRuns[0] = this.columns;
            this.currentRuns[1] = 0;
            // Decodes the first real line and counts it in rowIndex.
            this.DecodeLine();
            // Drops a trailing white-and-black pair when both lengths are 0, repeating while such
            // pairs remain; runCount shrinks but the array keeps its values.
            while (this.currentRuns[this.runCount - 1] == 0 && this.currentRuns[this.runCount - 2] == 0)
                this.runCount -= 2;
            this.firstLineRuns = this.currentRuns;
        }

        /// <summary>
        /// Decodes lines until rowCount of them are done. The first line comes from
        /// InitializeReferenceLine, so the loop continues from rowIndex 1.
        /// </summary>
        private void DecodeRows()
        {
            this.InitializeReferenceLine();
            while (this.rowIndex < this.rowCount)
                this.DecodeLine();
        }

        /// <summary>
        /// Decodes one coded line. The line just finished becomes the reference and a fresh run
        /// list is started. Modes are then read until the coding position reaches the line width,
        /// and after each mode AdvanceReference moves the reference past the new coding position.
        /// The reader position, colour and pending pass length carry over from the line before.
        /// </summary>
        private void DecodeLine()
        {
            // This must come first: the previous line's runs are saved before currentRuns is
            // replaced.
            this.referenceRuns = this.currentRuns;
            // The list starts with room for 16 runs, and AddRun grows it when it is full.
            this.currentRuns = new int[16];
            this.runCount = 0;
            // The first reference change is the end of the reference line's first white run;
            // referenceIndex 1 points at the black run that follows it.
            this.referencePosition = this.referenceRuns[0];
            this.referenceIndex = 1;
            this.codingPosition = 0;
            // Stops at the first mode that brings codingPosition to or beyond the line width.
            while (this.codingPosition < this.columns)
            {
                // Each mode may add zero, one or two runs, or only move codingPosition as in pass
                // mode.
                this.DecodeMode();
                // Done after every mode, so the next mode measures from a reference change that
                // lies right of codingPosition.
                this.AdvanceReference();
            }

            // If the line ended after a white run, a zero-length black run is added, so the list
            // stays in white-black pairs. The next line then starts with white again, because
            // isWhite is not reset between lines in any other way.
            if (!this.isWhite)
                this.AddRun(0);
            // The runs must add up to exactly the line width, or the data is rejected.
            if (this.codingPosition != this.columns)
                throw new FaxDecodeException("Invalid Group4 Fax Line. Invalid line width.");
            // The line is counted only after it has passed the width check.
            ++this.rowIndex;
        }

        /// <summary>
        /// Moves referencePosition forward two runs at a time until it lies right of codingPosition
        /// or reaches the line end. Stepping in pairs keeps it on a change of the same kind, so it
        /// stays paired with the colour in isWhite. Example: reference runs {4, 3, 5}, columns 12,
        /// referencePosition 0 at index 0, codingPosition 3: adding 4 and then 3 gives 7 at index
        /// 2, which is past 3, so the loop stops.
        /// </summary>
        private void AdvanceReference()
        {
            // A reference change exactly at codingPosition also counts as behind, because it must
            // lie strictly to the right.
            while (this.referencePosition <= this.codingPosition && this.referencePosition < this.columns)
            {
                // The first step of the pair crosses to a change of the other kind.
                this.referencePosition += this.referenceRuns[this.referenceIndex++];
                // The second step is skipped once the line end is reached, so no run beyond the
                // end is added.
                if (this.referencePosition < this.columns)
                    this.referencePosition += this.referenceRuns[this.referenceIndex++];
            }
        }

        /// <summary>
        /// Reads a mode code one bit at a time and branches as soon as the value matches a known
        /// code, so shorter codes are matched first. Values hold the bits in reading order with the
        /// first bit lowest: 001 reads as 4 for horizontal, 010 as 2 and 011 as 6 for vertical
        /// offsets -1 and +1, and 0001 as 8 for pass. The fields referencePosition and
        /// codingPosition must already be current when it is called.
        /// </summary>
        private void DecodeMode()
        {
            // Weights restart at 1 so that the first bit of this code is worth 1.
            this.ResetCode();
            this.ReadBit();
            // A single 1 bit: vertical mode with offset 0, so the run ends right at
            // referencePosition.
            if (this.code == 1)
                this.VerticalMode(0);
            else
            {
                // Three bits in all. The first was 0, so the values 4, 2 and 6 come from the
                // second and third bits, worth 2 and 4.
                this.ReadBit();
                this.ReadBit();
                if (this.code == 4)
                    this.HorizontalMode();
                else if (this.code == 2)
                {
                    this.VerticalMode(-1);
                }
                else if (this.code == 6)
                {
                    this.VerticalMode(1);
                }
                else
                {
                    // Fourth bit, worth 8: only 0001, value 8, is pass mode.
                    this.ReadBit();
                    if (this.code == 8)
                        this.PassMode();
                    else
                    {
                        // Six bits: 000010 gives 16 and 000011 gives 16 + 32 = 48, for vertical
                        // offsets -2 and +2.
                        this.ReadBit();
                        this.ReadBit();
                        if (this.code == 16)
                            this.VerticalMode(-2);
                        else if (this.code == 48)
                        {
                            this.VerticalMode(2);
                        }
                        else
                        {
                            // Seven bits: 0000010 gives 32 and 0000011 gives 32 + 64 = 96, for
                            // vertical offsets -3 and +3.
                            this.ReadBit();
                            if (this.code == 32)
                                this.VerticalMode(-3);
                            else if (this.code == 96)
                            {
                                this.VerticalMode(3);
                            }
                            else
                            {
                                // Ten bits: 960 is 64 + 128 + 256 + 512, which is the bits
                                // 0000001111 in reading order. Any other value stops decoding with
                                // an exception.
                                this.ReadBit();
                                this.ReadBit();
                                this.ReadBit();
                                if (this.code == 960)
                                    this.ExtensionMode();
                                else
                                    throw new FaxDecodeException("Invalid Group4 Fax Mode Mark");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends the current run at referencePosition + offset. AddRun adds makeupLength back, so
        /// makeupLength is subtracted from the length handed to it. AddRun also adds any pending
        /// passLength, so after a pass the written run covers the skipped pixels too, while
        /// codingPosition moves only by the vertical distance. Example: codingPosition 2,
        /// referencePosition 6, offset -1: num is 3 and the run ends at column 5.
        /// </summary>
        private void VerticalMode(int offset)
        {
            // Distance from the coding position to the new change; a negative result means the
            // change would lie left of the coding position, which AddRun rejects.
            int num = this.referencePosition - this.codingPosition + offset;
            this.AddRun(num - this.makeupLength);
            // The colour has flipped, so the reference steps back one run to a change of the other
            // kind, and AdvanceReference walks forward from there. Example: reference runs {4, 3},
            // index 1, referencePosition 4: stepping back gives index 0 and position 0, and
            // AdvanceReference next adds 4 and 3 to reach 7.
            if (this.referenceIndex > 0)
            {
                --this.referenceIndex;
                this.referencePosition -= this.referenceRuns[this.referenceIndex];
            }
            else
                this.referencePosition += this.referenceRuns[this.referenceIndex++];
        }

        /// <summary>
        /// Reads two runs coded directly by length, the current colour first. Each AddRun flips
        /// isWhite, so the second run is read from the other colour's table and the colour after
        /// the mode is the one it started with. The reference line plays no part in the lengths.
        /// </summary>
        private void HorizontalMode()
        {
            if (this.isWhite)
            {
                this.DecodeWhiteRun();
                this.DecodeBlackRun();
            }
            else
            {
                this.DecodeBlackRun();
                this.DecodeWhiteRun();
            }
        }

        /// <summary>
        /// Matches a white run code of 4 to 12 bits, reading one or two more bits per level and
        /// testing the value after each. A terminating code calls AddRun with its length, which
        /// writes the run and flips the colour. A makeup code calls AddMakeup, which adds a
        /// multiple of 64 and reads another white code. Values are in reading order with the first
        /// bit lowest: case 14 at four bits is 2 + 4 + 8, the bits 0111, for a run of 2.
        /// </summary>
        private void DecodeWhiteRun()
        {
            this.ResetCode();
            this.ReadBit();
            this.ReadBit();
            this.ReadBit();
            this.ReadBit();
            // Four bits: these six values are complete codes for runs 2 to 7.
            switch (this.code)
            {
                case 1:
                    this.AddRun(3);
                    break;
                case 3:
                    this.AddRun(5);
                    break;
                case 7:
                    this.AddRun(6);
                    break;
                case 13:
                    this.AddRun(4);
                    break;
                case 14:
                    this.AddRun(2);
                    break;
                case 15:
                    this.AddRun(7);
                    break;
                default:
                    // Fifth bit, worth 16: runs 8 to 11 and makeups 64 and 128 end here.
                    this.ReadBit();
                    switch (this.code)
                    {
                        case 2:
                            this.AddRun(11);
                            break;
                        case 5:
                            this.AddRun(9);
                            break;
                        case 9:
                            this.AddMakeup(128);
                            break;
                        case 25:
                            this.AddRun(8);
                            break;
                        case 27:
                            this.AddMakeup(64);
                            break;
                        case 28:
                            this.AddRun(10);
                            break;
                        default:
                            // Sixth bit, worth 32: runs 1 and 12 to 17 and makeups 192 and 1664.
                            this.ReadBit();
                            switch (this.code)
                            {
                                case 4:
                                    this.AddRun(12);
                                    break;
                                case 6:
                                    this.AddMakeup(1664);
                                    break;
                                case 11:
                                    this.AddRun(14);
                                    break;
                                case 21:
                                    this.AddRun(16);
                                    break;
                                case 43:
                                    this.AddRun(15);
                                    break;
                                case 48:
                                    this.AddRun(13);
                                    break;
                                case 53:
                                    this.AddRun(17);
                                    break;
                                case 56:
                                    this.AddRun(1);
                                    break;
                                case 58:
                                    this.AddMakeup(192);
                                    break;
                                default:
                                    // Seventh bit, worth 64: runs 18 to 28 and makeup 256.
                                    this.ReadBit();
                                    switch (this.code)
                                    {
                                        case 8:
                                            this.AddRun(20);
                                            break;
                                        case 10:
                                            this.AddRun(24);
                                            break;
                                        case 12:
                                            this.AddRun(28);
                                            break;
                                        case 16:
                                            this.AddRun(23);
                                            break;
                                        case 18:
                                            this.AddRun(27);
                                            break;
                                        case 24:
                                            this.AddRun(19);
                                            break;
                                        case 96:
                                            this.AddRun(22);
                                            break;
                                        case 100:
                                            this.AddRun(26);
                                            break;
                                        case 106:
                                            this.AddRun(25);
                                            break;
                                        case 114:
                                            this.AddRun(18);
                                            break;
                                        case 116:
                                            this.AddRun(21);
                                            break;
                                        case 118:
                                            this.AddMakeup(256);
                                            break;
                                        default:
                                            // Eighth bit, worth 128: the remaining terminating
                                            // lengths 0 and 29 to 63, plus makeups 320 to 640.
                                            this.ReadBit();
                                            switch (this.code)
                                            {
                                                case 20:
                                                    this.AddRun(39);
                                                    break;
                                                case 22:
                                                    this.AddMakeup(576);
                                                    break;
                                                case 26:
                                                    this.AddRun(55);
                                                    break;
                                                case 32:
                                                    this.AddRun(45);
                                                    break;
                                                case 36:
                                                    this.AddRun(53);
                                                    break;
                                                case 38:
                                                    this.AddMakeup(448);
                                                    break;
                                                case 40:
                                                    this.AddRun(35);
                                                    break;
                                                case 42:
                                                    this.AddRun(51);
                                                    break;
                                                case 44:
                                                    this.AddRun(63);
                                                    break;
                                                case 52:
                                                    this.AddRun(43);
                                                    break;
                                                case 64:
                                                    this.AddRun(29);
                                                    break;
                                                case 72:
                                                    this.AddRun(33);
                                                    break;
                                                case 74:
                                                    this.AddRun(49);
                                                    break;
                                                case 76:
                                                    this.AddRun(61);
                                                    break;
                                                case 80:
                                                    this.AddRun(47);
                                                    break;
                                                case 82:
                                                    this.AddRun(59);
                                                    break;
                                                case 84:
                                                    this.AddRun(41);
                                                    break;
                                                case 88:
                                                    this.AddRun(31);
                                                    break;
                                                case 90:
                                                    this.AddRun(57);
                                                    break;
                                                case 104:
                                                    this.AddRun(37);
                                                    break;
                                                case 108:
                                                    this.AddMakeup(320);
                                                    break;
                                                case 148:
                                                    this.AddRun(40);
                                                    break;
                                                case 154:
                                                    this.AddRun(56);
                                                    break;
                                                case 160:
                                                    this.AddRun(46);
                                                    break;
                                                case 164:
                                                    this.AddRun(54);
                                                    break;
                                                case 166:
                                                    this.AddMakeup(512);
                                                    break;
                                                case 168:
                                                    this.AddRun(36);
                                                    break;
                                                case 170:
                                                    this.AddRun(52);
                                                    break;
                                                case 172:
                                                    // Case 172 is 4 + 8 + 32 + 128, the bits 00110101: a
                                                    // white run of length 0, which still flips the
                                                    // colour so the second run of a horizontal mode
                                                    // becomes black.
                                                    this.AddRun(0);
                                                    break;
                                                case 180:
                                                    this.AddRun(44);
                                                    break;
                                                case 192:
                                                    this.AddRun(30);
                                                    break;
                                                case 200:
                                                    this.AddRun(34);
                                                    break;
                                                case 202:
                                                    this.AddRun(50);
                                                    break;
                                                case 204:
                                                    this.AddRun(62);
                                                    break;
                                                case 208:
                                                    this.AddRun(48);
                                                    break;
                                                case 210:
                                                    this.AddRun(60);
                                                    break;
                                                case 212:
                                                    this.AddRun(42);
                                                    break;
                                                case 216:
                                                    this.AddRun(32);
                                                    break;
                                                case 218:
                                                    this.AddRun(58);
                                                    break;
                                                case 230:
                                                    this.AddMakeup(640);
                                                    break;
                                                case 232:
                                                    this.AddRun(38);
                                                    break;
                                                case 236:
                                                    this.AddMakeup(384);
                                                    break;
                                                default:
                                                    // Ninth bit: makeups 704 to 1728, except 1664, which
                                                    // matched at six bits.
                                                    this.ReadBit();
                                                    switch (this.code)
                                                    {
                                                        case 50:
                                                            this.AddMakeup(1472);
                                                            break;
                                                        case 54:
                                                            this.AddMakeup(1216);
                                                            break;
                                                        case 86:
                                                            this.AddMakeup(960);
                                                            break;
                                                        case 102:
                                                            this.AddMakeup(704);
                                                            break;
                                                        case 150:
                                                            this.AddMakeup(832);
                                                            break;
                                                        case 178:
                                                            this.AddMakeup(1600);
                                                            break;
                                                        case 182:
                                                            this.AddMakeup(1344);
                                                            break;
                                                        case 214:
                                                            this.AddMakeup(1088);
                                                            break;
                                                        case 306:
                                                            this.AddMakeup(1536);
                                                            break;
                                                        case 310:
                                                            this.AddMakeup(1280);
                                                            break;
                                                        case 342:
                                                            this.AddMakeup(1024);
                                                            break;
                                                        case 358:
                                                            this.AddMakeup(768);
                                                            break;
                                                        case 406:
                                                            this.AddMakeup(896);
                                                            break;
                                                        case 434:
                                                            this.AddMakeup(1728);
                                                            break;
                                                        case 438:
                                                            this.AddMakeup(1408);
                                                            break;
                                                        case 470:
                                                            this.AddMakeup(1152);
                                                            break;
                                                        default:
                                                            // Two more bits, eleven in all: makeups 1792, 1856
                                                            // and 1920. These and the twelve-bit makeups below
                                                            // match the same values with the same lengths in
                                                            // DecodeBlackRun.
                                                            this.ReadBit();
                                                            this.ReadBit();
                                                            switch (this.code)
                                                            {
                                                                case 128:
                                                                    this.AddMakeup(1792);
                                                                    break;
                                                                case 384:
                                                                    this.AddMakeup(1856);
                                                                    break;
                                                                case 1408:
                                                                    this.AddMakeup(1920);
                                                                    break;
                                                                default:
                                                                    // Twelfth bit: makeups 1984 to 2560 in steps of 64.
                                                                    this.ReadBit();
                                                                    switch (this.code)
                                                                    {
                                                                        case 640:
                                                                            this.AddMakeup(2112);
                                                                            break;
                                                                        case 896:
                                                                            this.AddMakeup(2368);
                                                                            break;
                                                                        case 1152:
                                                                            this.AddMakeup(1984);
                                                                            break;
                                                                        case 1664:
                                                                            this.AddMakeup(2240);
                                                                            break;
                                                                        case 1920:
                                                                            this.AddMakeup(2496);
                                                                            break;
                                                                        case 2688:
                                                                            this.AddMakeup(2176);
                                                                            break;
                                                                        case 2944:
                                                                            this.AddMakeup(2432);
                                                                            break;
                                                                        case 3200:
                                                                            this.AddMakeup(2048);
                                                                            break;
                                                                        case 3712:
                                                                            this.AddMakeup(2304);
                                                                            break;
                                                                        case 3968:
                                                                            this.AddMakeup(2560);
                                                                            break;
                                                                    }
                                                                    break;
                                                            }
                                                            break;
                                                    }
                                                    break;
                                            }
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Matches a black run code of 2 to 13 bits in the same way as DecodeWhiteRun, with the
        /// same first-bit-lowest values. It calls AddRun for terminating lengths, and AddMakeup for
        /// makeups, which then reads another black code. Black codes start shorter: the bits 11,
        /// value 1 + 2 = 3, are a run of 2.
        /// </summary>
        private void DecodeBlackRun()
        {
            this.ResetCode();
            this.ReadBit();
            this.ReadBit();
            // Two bits: runs 2 and 3.
            switch (this.code)
            {
                case 1:
                    this.AddRun(3);
                    break;
                case 3:
                    this.AddRun(2);
                    break;
                default:
                    // Three bits: runs 1 and 4.
                    this.ReadBit();
                    switch (this.code)
                    {
                        case 2:
                            this.AddRun(1);
                            break;
                        case 6:
                            this.AddRun(4);
                            break;
                        default:
                            // Four bits: runs 5 and 6.
                            this.ReadBit();
                            switch (this.code)
                            {
                                case 4:
                                    this.AddRun(6);
                                    break;
                                case 12:
                                    this.AddRun(5);
                                    break;
                                default:
                                    this.ReadBit();
                                    // Five bits: only value 24, the bits 00011, is complete here,
                                    // a run of 7; any other value goes on to a sixth bit.
                                    if (this.code == 24)
                                    {
                                        this.AddRun(7);
                                        break;
                                    }

                                    this.ReadBit();
                                    // Six bits: runs 8 and 9.
                                    switch (this.code)
                                    {
                                        case 8:
                                            this.AddRun(9);
                                            break;
                                        case 40:
                                            this.AddRun(8);
                                            break;
                                        default:
                                            this.ReadBit();
                                            // Seven bits: runs 10, 11 and 12.
                                            switch (this.code)
                                            {
                                                case 16:
                                                    this.AddRun(10);
                                                    break;
                                                case 80:
                                                    this.AddRun(11);
                                                    break;
                                                case 112:
                                                    this.AddRun(12);
                                                    break;
                                                default:
                                                    this.ReadBit();
                                                    // Eight bits: runs 13 and 14.
                                                    switch (this.code)
                                                    {
                                                        case 32:
                                                            this.AddRun(13);
                                                            break;
                                                        case 224:
                                                            this.AddRun(14);
                                                            break;
                                                        default:
                                                            this.ReadBit();
                                                            // Nine bits: only value 48 is complete, a run of 15.
                                                            if (this.code == 48)
                                                            {
                                                                this.AddRun(15);
                                                                break;
                                                            }

                                                            this.ReadBit();
                                                            // Ten bits: runs 0, 16, 17 and 18 and makeup 64.
                                                            switch (this.code)
                                                            {
                                                                case 64:
                                                                    this.AddRun(18);
                                                                    break;
                                                                case 96:
                                                                    this.AddRun(17);
                                                                    break;
                                                                case 928:
                                                                    this.AddRun(16);
                                                                    break;
                                                                case 944:
                                                                    // Value 944 is the bits 0000110111, a black run of
                                                                    // 0, which still flips the colour back to white.
                                                                    this.AddRun(0);
                                                                    break;
                                                                case 960:
                                                                    this.AddMakeup(64);
                                                                    break;
                                                                default:
                                                                    this.ReadBit();
                                                                    // Eleven bits: runs 19 to 25, plus makeups 1792,
                                                                    // 1856 and 1920, which carry the same values as in
                                                                    // the white table.
                                                                    switch (this.code)
                                                                    {
                                                                        case 128:
                                                                            this.AddMakeup(1792);
                                                                            break;
                                                                        case 160:
                                                                            this.AddRun(23);
                                                                            break;
                                                                        case 176:
                                                                            this.AddRun(20);
                                                                            break;
                                                                        case 192:
                                                                            this.AddRun(25);
                                                                            break;
                                                                        case 384:
                                                                            this.AddMakeup(1856);
                                                                            break;
                                                                        case 432:
                                                                            this.AddRun(21);
                                                                            break;
                                                                        case 1408:
                                                                            this.AddMakeup(1920);
                                                                            break;
                                                                        case 1840:
                                                                            this.AddRun(19);
                                                                            break;
                                                                        case 1856:
                                                                            this.AddRun(24);
                                                                            break;
                                                                        case 1888:
                                                                            this.AddRun(22);
                                                                            break;
                                                                        default:
                                                                            this.ReadBit();
                                                                            // Twelve bits: runs 26 to 63, makeups 128 to 448,
                                                                            // and the shared makeups 1984 to 2560.
                                                                            switch (this.code)
                                                                            {
                                                                                case 304:
                                                                                    this.AddMakeup(128);
                                                                                    break;
                                                                                case 320:
                                                                                    this.AddRun(56);
                                                                                    break;
                                                                                case 352:
                                                                                    this.AddRun(30);
                                                                                    break;
                                                                                case 416:
                                                                                    this.AddRun(57);
                                                                                    break;
                                                                                case 448:
                                                                                    this.AddRun(54);
                                                                                    break;
                                                                                case 576:
                                                                                    this.AddRun(52);
                                                                                    break;
                                                                                case 608:
                                                                                    this.AddRun(48);
                                                                                    break;
                                                                                case 640:
                                                                                    this.AddMakeup(2112);
                                                                                    break;
                                                                                case 672:
                                                                                    this.AddRun(44);
                                                                                    break;
                                                                                case 688:
                                                                                    this.AddRun(36);
                                                                                    break;
                                                                                case 704:
                                                                                    this.AddMakeup(384);
                                                                                    break;
                                                                                case 816:
                                                                                    this.AddRun(28);
                                                                                    break;
                                                                                case 832:
                                                                                    this.AddRun(60);
                                                                                    break;
                                                                                case 864:
                                                                                    this.AddRun(40);
                                                                                    break;
                                                                                case 896:
                                                                                    this.AddMakeup(2368);
                                                                                    break;
                                                                                case 1152:
                                                                                    this.AddMakeup(1984);
                                                                                    break;
                                                                                case 1184:
                                                                                    this.AddRun(50);
                                                                                    break;
                                                                                case 1200:
                                                                                    this.AddRun(34);
                                                                                    break;
                                                                                case 1328:
                                                                                    this.AddRun(26);
                                                                                    break;
                                                                                case 1376:
                                                                                    this.AddRun(32);
                                                                                    break;
                                                                                case 1440:
                                                                                    this.AddRun(61);
                                                                                    break;
                                                                                case 1456:
                                                                                    this.AddRun(42);
                                                                                    break;
                                                                                case 1632:
                                                                                    this.AddRun(62);
                                                                                    break;
                                                                                case 1664:
                                                                                    this.AddMakeup(2240);
                                                                                    break;
                                                                                case 1696:
                                                                                    this.AddRun(46);
                                                                                    break;
                                                                                case 1712:
                                                                                    this.AddRun(38);
                                                                                    break;
                                                                                case 1920:
                                                                                    this.AddMakeup(2496);
                                                                                    break;
                                                                                case 2352:
                                                                                    this.AddMakeup(192);
                                                                                    break;
                                                                                case 2400:
                                                                                    this.AddRun(31);
                                                                                    break;
                                                                                case 2464:
                                                                                    this.AddRun(58);
                                                                                    break;
                                                                                case 2656:
                                                                                    this.AddRun(49);
                                                                                    break;
                                                                                case 2688:
                                                                                    this.AddMakeup(2176);
                                                                                    break;
                                                                                case 2720:
                                                                                    this.AddRun(45);
                                                                                    break;
                                                                                case 2736:
                                                                                    this.AddRun(37);
                                                                                    break;
                                                                                case 2752:
                                                                                    this.AddMakeup(448);
                                                                                    break;
                                                                                case 2864:
                                                                                    this.AddRun(29);
                                                                                    break;
                                                                                case 2912:
                                                                                    this.AddRun(41);
                                                                                    break;
                                                                                case 2944:
                                                                                    this.AddMakeup(2432);
                                                                                    break;
                                                                                case 3200:
                                                                                    this.AddMakeup(2048);
                                                                                    break;
                                                                                case 3232:
                                                                                    this.AddRun(51);
                                                                                    break;
                                                                                case 3248:
                                                                                    this.AddRun(35);
                                                                                    break;
                                                                                case 3264:
                                                                                    this.AddMakeup(320);
                                                                                    break;
                                                                                case 3376:
                                                                                    this.AddRun(27);
                                                                                    break;
                                                                                case 3392:
                                                                                    this.AddRun(59);
                                                                                    break;
                                                                                case 3424:
                                                                                    this.AddRun(33);
                                                                                    break;
                                                                                case 3488:
                                                                                    this.AddMakeup(256);
                                                                                    break;
                                                                                case 3504:
                                                                                    this.AddRun(43);
                                                                                    break;
                                                                                case 3648:
                                                                                    this.AddRun(55);
                                                                                    break;
                                                                                case 3680:
                                                                                    this.AddRun(63);
                                                                                    break;
                                                                                case 3712:
                                                                                    this.AddMakeup(2304);
                                                                                    break;
                                                                                case 3744:
                                                                                    this.AddRun(47);
                                                                                    break;
                                                                                case 3760:
                                                                                    this.AddRun(39);
                                                                                    break;
                                                                                case 3776:
                                                                                    this.AddRun(53);
                                                                                    break;
                                                                                case 3968:
                                                                                    this.AddMakeup(2560);
                                                                                    break;
                                                                                default:
                                                                                    // Thirteen bits: makeups 512 to 1728 in steps of 64.
                                                                                    this.ReadBit();
                                                                                    switch (this.code)
                                                                                    {
                                                                                        case 1216:
                                                                                            this.AddMakeup(1664);
                                                                                            break;
                                                                                        case 1344:
                                                                                            this.AddMakeup(1408);
                                                                                            break;
                                                                                        case 1472:
                                                                                            this.AddMakeup(1024);
                                                                                            break;
                                                                                        case 1600:
                                                                                            this.AddMakeup(768);
                                                                                            break;
                                                                                        case 1728:
                                                                                            this.AddMakeup(512);
                                                                                            break;
                                                                                        case 2368:
                                                                                            this.AddMakeup(1280);
                                                                                            break;
                                                                                        case 2496:
                                                                                            this.AddMakeup(896);
                                                                                            break;
                                                                                        case 2624:
                                                                                            this.AddMakeup(640);
                                                                                            break;
                                                                                        case 2880:
                                                                                            this.AddMakeup(1536);
                                                                                            break;
                                                                                        case 3520:
                                                                                            this.AddMakeup(1152);
                                                                                            break;
                                                                                        case 5312:
                                                                                            this.AddMakeup(1728);
                                                                                            break;
                                                                                        case 5440:
                                                                                            this.AddMakeup(1472);
                                                                                            break;
                                                                                        case 5568:
                                                                                            this.AddMakeup(1088);
                                                                                            break;
                                                                                        case 5696:
                                                                                            this.AddMakeup(832);
                                                                                            break;
                                                                                        case 5824:
                                                                                            this.AddMakeup(576);
                                                                                            break;
                                                                                        case 6464:
                                                                                            this.AddMakeup(1344);
                                                                                            break;
                                                                                        case 6592:
                                                                                            this.AddMakeup(960);
                                                                                            break;
                                                                                        case 6720:
                                                                                            this.AddMakeup(704);
                                                                                            break;
                                                                                        case 6976:
                                                                                            this.AddMakeup(1600);
                                                                                            break;
                                                                                        case 7616:
                                                                                            this.AddMakeup(1216);
                                                                                            break;
                                                                                    }
                                                                                    break;
                                                                            }
                                                                            break;
                                                                    }
                                                                    break;
                                                            }
                                                            break;
                                                    }
                                                    break;
                                            }
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a makeup length and reads the next code of the same colour. isWhite has not
        /// flipped, so the same table is chosen again. Makeups can chain this way, each adding to
        /// makeupLength, until a terminating code reaches AddRun. Example: white makeup 64 followed
        /// by a terminating 5 gives AddRun(5) with makeupLength 64, a run of 69.
        /// </summary>
        private void AddMakeup(int length)
        {
            this.makeupLength += length;
            // Clears the matched makeup bits so the next code's value starts from 0.
            this.ResetCode();
            if (this.isWhite)
                this.DecodeWhiteRun();
            else
                this.DecodeBlackRun();
        }

        /// <summary>
        /// Writes one run into bits and records it. The written length is passLength + makeupLength
        /// + length, while codingPosition moves only by makeupLength + length, since PassMode has
        /// already moved it over the pass distance. Afterwards the pass and makeup totals clear and
        /// the colour flips, so every call, even with length 0, ends the current colour's run.
        /// </summary>
        private void AddRun(int length)
        {
            int num = this.passLength + this.makeupLength + length;
            // Rejects a negative total, a negative run measured from the coding position, as a
            // vertical offset left of it gives, a run ending past the line width, and a run longer
            // than the flags left in bits.
            if (num < 0 || this.makeupLength + length < 0 || this.codingPosition + this.makeupLength + length > this.columns || num > this.bits.Length - this.bitPosition)
                throw new FaxDecodeException("Invalid Group4 Fax Line. Invalid run length.");
            // White pixels are set to true one by one; black ones keep the false value a new
            // BitArray starts with, so only the position moves.
            if (this.isWhite)
            {
                for (int index = 0; index < num; ++index)
                {
                    this.bits[this.bitPosition] = true;
                    ++this.bitPosition;
                }
            }
            else
                this.bitPosition += num;

            // When the list is full it grows to four times its length, keeping the runs so far,
            // for example from 16 to 64.
            if (this.runCount >= this.currentRuns.Length)
            {
                int[] numArray = new int[this.currentRuns.Length * 4];
                this.currentRuns.CopyTo(numArray, 0);
                this.currentRuns = numArray;
            }

            // The recorded length matches the pixels written, pass distance included, so the
            // positions derived from it on the next line line up with the flags.
            this.currentRuns[this.runCount++] = this.passLength + this.makeupLength + length;
            // Pass distance is left out here because PassMode already added it to codingPosition.
            this.codingPosition += this.makeupLength + length;
            this.passLength = 0;
            this.makeupLength = 0;
            // The colour flips here and nowhere else in the decoder.
            this.isWhite = !this.isWhite;
        }

        /// <summary>
        /// Moves the coding position to the end of the reference run that starts at
        /// referencePosition, without ending the current run or changing colour. The skipped
        /// distance builds up in passLength, and the next AddRun writes it as part of its run.
        /// Example: codingPosition 2, referencePosition 5, referenceRuns[referenceIndex] 3: the new
        /// position is 8 and passLength grows by 6.
        /// </summary>
        private void PassMode()
        {
            int num = this.referencePosition + this.referenceRuns[this.referenceIndex];
            // The target must lie between the current position and the line end, or the data is
            // rejected.
            if (num < this.codingPosition || num > this.columns)
                throw new FaxDecodeException("Invalid Group4 Fax Line. Invalid run length.");
            // Added rather than assigned, so two passes in a row both end up in the next run.
            this.passLength += num - this.codingPosition;
            this.codingPosition = num;
        }

        /// <summary>
        /// Handles the extension code by moving the bit reader back to the first byte of data and
        /// pushing codingPosition forward by a whole line width, which stops the DecodeLine loop.
        /// </summary>
        private void ExtensionMode()
        {
            this.byteIndex = 0;
            this.bitIndex = 0;
            this.codingPosition += this.columns;
        }

        /// <summary>
        /// Adds the bit under the cursor to code at the current weight, then moves the cursor and
        /// doubles the weight. Bits come from each byte high to low but land in code low to high,
        /// so a code read as 1, 1, 0 has the value 1 + 2 = 3. At the end of data, CurrentBit throws
        /// before any field changes.
        /// </summary>
        private void ReadBit()
        {
            if (this.CurrentBit())
                this.code += this.bitWeight;
            ++this.bitIndex;
            // After the lowest bit of a byte, reading moves to the highest bit of the next byte.
            if (this.bitIndex == 8)
            {
                this.bitIndex = 0;
                ++this.byteIndex;
            }

            this.bitWeight *= 2;
            ++this.codeLength;
        }

        /// <summary>
        /// Starts a new code. It must run before each code, or earlier bits would stay in the value
        /// and new bits would get the wrong weights.
        /// </summary>
        private void ResetCode()
        {
            this.code = 0;
            this.codeLength = 0;
            this.bitWeight = 1;
        }

        /// <summary>
        /// Returns the bit at byteIndex and bitIndex, with bitIndex 0 the highest bit, mask 128,
        /// and 7 the lowest, mask 1. Reading past the last byte raises FaxDecodeException, which is
        /// how truncated data reaches the caller.
        /// </summary>
        private bool CurrentBit()
        {
            // Checked on every bit, so a code cut off at the end of data fails here instead of
            // reading outside the array.
            if (this.byteIndex >= this.data.Length)
                throw new FaxDecodeException("Invalid Group4 Fax Data. Unexpected end of data.");
            switch (this.bitIndex)
            {
                case 0:
                    return (this.data[this.byteIndex] & 128) == 128;
                case 1:
                    return (this.data[this.byteIndex] & 64) == 64;
                case 2:
                    return (this.data[this.byteIndex] & 32) == 32;
                case 3:
                    return (this.data[this.byteIndex] & 16) == 16;
                case 4:
                    return (this.data[this.byteIndex] & 8) == 8;
                case 5:
                    return (this.data[this.byteIndex] & 4) == 4;
                case 6:
                    return (this.data[this.byteIndex] & 2) == 2;
                // bitIndex stays between 0 and 7, so the default arm handles bit 7.
                default:
                    return (this.data[this.byteIndex] & 1) == 1;
            }
        }

        /// <summary>
        /// Reports the kind of image data this decoder handles, CCITT Group 4.
        /// </summary>
        internal override ImageDataKind Type => ImageDataKind.CcittGroup4;
    }
}
