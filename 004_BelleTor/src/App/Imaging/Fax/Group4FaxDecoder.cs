/*
 * Decodes a CCITT Group 4 (two-dimensional) fax stream line by line to find where its coded data
 * ends and to capture the run lengths of the first line. The constructor may decode the first
 * line. FindEnd then either matches one of several fixed byte patterns at the end of the buffer or
 * decodes every row, and the end it reaches is kept in endByte/endBit before the read cursor is
 * rewound. Each line is decoded against the previous one, both held as alternating white/black run
 * lengths: DecodeMode picks a mode, the mode methods move the coding position, and AddRun records
 * runs. ReadBits and CopyRemaining then read onward from the rewound cursor.
 */
using System;
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;

namespace App.Imaging.Fax {
    /// <summary>
    /// Holds one read cursor over the whole buffer. Decoding moves it, so the constructor saves the
    /// end it finds and then puts the cursor back where callers should start reading.
    /// </summary>
    internal class Group4FaxDecoder {
        /// <summary>
        /// Coded bytes, read most significant bit first; the decoder only reads from this array.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Byte index of the read cursor; CurrentBit throws once it reaches the end of the data.
        /// </summary>
        private int bytePosition;
        /// <summary>
        /// Bit within the current byte, 0 to 7, where 0 is the most significant bit (mask 0x80).
        /// </summary>
        private int bitPosition;
        /// <summary>
        /// Bits of the code being matched, gathered least significant first. The first bit read has
        /// weight 1, so the bits 0,0,1 give 4, and every case value reads as its bit pattern
        /// reversed.
        /// </summary>
        private int code;
        /// <summary>
        /// Weight the next bit adds to code; ResetCode sets it back to 1 and ReadBit doubles it.
        /// </summary>
        private int bitWeight = 1;
        /// <summary>
        /// Line width in pixels; the constructor always overwrites this default.
        /// </summary>
        private int columns = 1728;
        private int rows;
        /// <summary>
        /// Number of lines decoded so far; DecodeAllLines stops when it reaches rows.
        /// </summary>
        private int currentRow;
        /// <summary>
        /// Absolute column on the reference line of the changing element that vertical and pass
        /// modes measure from; AdvanceReference moves it forward.
        /// </summary>
        private int referenceChange;
        /// <summary>
        /// Column reached on the line being decoded; a line is complete when this equals columns.
        /// </summary>
        private int codingPosition;
        /// <summary>
        /// Line being built, stored as run lengths rather than positions, alternating white, black,
        /// white and starting with white.
        /// </summary>
        private int[] currentChanges;
        /// <summary>
        /// Previous line in the same run-length form; referenceIndex is the next entry to add to
        /// referenceChange.
        /// </summary>
        private int[] referenceChanges;
        /// <summary>
        /// Number of entries used in currentChanges; the array itself may be longer.
        /// </summary>
        private int currentCount;
        private int referenceIndex;
        /// <summary>
        /// Sum of the makeup codes read for the current run; AddRun adds it to the terminating
        /// code.
        /// </summary>
        private int runLength;
        /// <summary>
        /// Colour of the next run. It starts true, and DecodeLine's padding leaves it true after
        /// each line, so every line starts white.
        /// </summary>
        private bool isWhite = true;
        /// <summary>
        /// Run lengths of the first line with trailing zero pairs removed, exposed through Length
        /// and the indexer.
        /// </summary>
        private int[] firstLineChanges;
        private int firstLineCount;
        /// <summary>
        /// Cursor position just after the first line, recorded only when decodeFirstLine is set.
        /// Otherwise both stay 0 and the constructor rewinds to the start of the data.
        /// </summary>
        private int firstLineEndByte;
        private int firstLineEndBit;
        /// <summary>
        /// Pixels jumped over by pass modes since the last recorded run. AddRun folds them into the
        /// next run, so the stored length still spans from the previous change.
        /// </summary>
        private int passOffset;
        private bool decodeFirstLine = false;
        /// <summary>
        /// End of the coded data as found by FindEnd; CopyRemaining copies up to this position.
        /// </summary>
        private int endByte;
        private int endBit;
        /// <summary>
        /// Set when ten zero bits are read where a mode code was expected, which ends decoding
        /// early.
        /// </summary>
        private bool paddingNeeded = false;
        /// <summary>
        /// Value of currentRow at the moment that happened.
        /// </summary>
        private int lastRowParsed;
        /// <summary>
        /// When this is 1, FindEnd skips its trailer checks and always decodes every row.
        /// </summary>
        private int stripCount;

        /// <summary>
        /// The order of steps is required: the first line must be decoded before FindEnd moves the
        /// cursor to the end, and the cursor is restored last.
        /// </summary>
        internal Group4FaxDecoder(byte[] data, int columns, int rows, bool decodeFirstLine, int stripCount) {
            this.data = data;
            this.columns = columns;
            this.rows = rows;
            this.decodeFirstLine = decodeFirstLine;
            this.stripCount = stripCount;
            // Decoding here, while the cursor is still at the start, is what lets DecodeFirstLine
            // record firstLineEndByte/firstLineEndBit.
            if (decodeFirstLine) {
                DecodeFirstLine();
            }
            // FindEnd leaves the cursor at the end of the coded data, either at a matched trailer
            // or where full decoding stopped.
            FindEnd();
            endByte = bytePosition;
            endBit = bitPosition;
            // Rewind so ReadBits and CopyRemaining start just after the first line, or at the
            // start of the data when that line was not decoded here.
            bytePosition = firstLineEndByte;
            bitPosition = firstLineEndBit;
        }

        /// <summary>
        /// Number of first-line run-length entries. It stays 0 when the first line was never
        /// decoded, as when decodeFirstLine is false and FindEnd matches a trailer.
        /// </summary>
        internal int Length => firstLineCount;

        /// <summary>
        /// One first-line run length; valid indices are 0 to Length - 1.
        /// </summary>
        internal int this[int index] => firstLineChanges[index];

        /// <summary>
        /// True once decoding met ten zero bits where a mode code should be; LastRowParsed then
        /// gives the row it was on.
        /// </summary>
        internal bool PadddingNeeded => paddingNeeded;

        internal int LastRowParsed => lastRowParsed;

        /// <summary>
        /// Byte of the read cursor; right after construction this is where the first line ends, or
        /// 0.
        /// </summary>
        internal int Position => bytePosition;

        /// <summary>
        /// Byte index of the end found by FindEnd; the bit within it is kept in endBit.
        /// </summary>
        internal int EndPosition => endByte;

        /// <summary>
        /// Returns the next count bits (1 to 8), most significant first, as the low bits of a byte,
        /// and advances the cursor; a read may straddle two bytes. Example: at bit 6, count 4 moves
        /// the cursor to bit 2 of the next byte and joins the old byte's last two bits (shifted
        /// left 2) with the new byte's first two (shifted right 6).
        /// </summary>
        internal byte ReadBits(int count) {
            bitPosition += count;
            int value;
            // The read ends exactly at the byte's last bit, so the wanted bits are the bottom
            // count bits of this byte and the cursor moves to the next byte.
            if (bitPosition == 8) {
                value = data[bytePosition];
                bitPosition = 0;
                bytePosition++;
            } else if (bitPosition < 8) {
                // Still inside one byte: shift the wanted bits down to the bottom; the final mask
                // drops the bits before them.
                value = data[bytePosition] >> 8 - bitPosition;
            } else {
                // Crossing into the next byte: bitPosition becomes the number of bits taken from
                // that byte.
                bitPosition -= 8;
                bytePosition++;
                int low = data[bytePosition] >> 8 - bitPosition;
                int high = data[bytePosition - 1] << bitPosition;
                value = low | high;
            }
            // Keep only the low count bits; for example, count 3 masks with 255 >> 5 = 7.
            return (byte)(value & (255 >> 8 - count));
        }

        /// <summary>
        /// Copies the bits from the read cursor to the saved end into target at offset, starting at
        /// a byte's top bit, and returns how many bits it copied. The caller's target must have
        /// room for them.
        /// </summary>
        internal int CopyRemaining(byte[] target, int offset) {
            int count;
            // Byte-aligned cursor: whole bytes copy straight across and only the final partial
            // byte needs masking.
            if (bitPosition == 0) {
                count = endByte - bytePosition;
                if (count > 0) {
                    Array.Copy(data, bytePosition, target, offset, count);
                    offset += count;
                }
                // The end falls inside a byte, so its top endBit bits are copied and the rest
                // cleared; for example, endBit 3 keeps 255 << 5 = 0xE0.
                if (endBit != 0) {
                    // If the cursor already lies past endByte but still inside the buffer, the
                    // partial byte is taken from the cursor's byte instead.
                    if (bytePosition > endByte && bytePosition < data.Length) {
                        endByte = bytePosition;
                    }
                    target[offset++] = (byte)(data[endByte] & (255 << 8 - endBit));
                }
                // Whole bytes plus the partial bits; for example, 3 bytes with endBit 5 give 29.
                return count * 8 + endBit;
            }
            // Unaligned cursor: each output byte takes the current byte shifted left by
            // bitPosition, combined with the next byte's top bits shifted right by 8 -
            // bitPosition.
            int byteCount = endByte - bytePosition;
            int leftShift = bitPosition;
            int rightShift = 8 - bitPosition;
            int index;
            for (index = bytePosition; index < endByte; index++) {
                target[offset++] = (byte)((data[index] << leftShift) | ((data[index + 1] & 0xFF) >> rightShift));
            }
            // The last source byte's remaining bits go into one final byte, if target has space
            // for it.
            if (offset < target.Length) {
                target[offset++] = (byte)(data[index] << leftShift);
            }
            // Equals byteCount * 8 + endBit - bitPosition. For example, a cursor at byte 2 bit 3
            // and an end at byte 5 bit 4 give 24 + 4 - 3 = 25 bits.
            return byteCount * 8 + endBit + rightShift - 8;
        }

        /// <summary>
        /// Moves the cursor to the end of the coded data. It first looks for a trailer at the end
        /// of the buffer; when none matches, or stripCount is 1, it decodes every row, so the
        /// cursor stops where decoding stopped.
        /// </summary>
        private void FindEnd() {
            // Skip zero bytes at the end of the buffer; last becomes the index of the last nonzero
            // byte.
            int last = data.Length - 1;
            while (last >= 0 && data[last] == 0) {
                last--;
            }
            // Every byte is zero, or the buffer is empty, so there is nothing to decode.
            if (last < 0) {
                throw new FaxDecodeException("Invalid Group4 Fax Data. No coded data found.");
            }
            // In each case the last nonzero byte has a single set bit. On a match, the cursor goes
            // 24 bits before the bit just after that set bit. For value 8, bit 5 of byte last - 3
            // leaves 3 bits there, plus 16 bits in the next two bytes, plus 5 bits of the last
            // byte through its set bit: 24 in all.
            switch (data[last]) {
                case 1:
                    // Here the set bit is the buffer's final bit, so the 24 bits are exactly bytes
                    // last - 2 to last, and the cursor goes to bit 0 of last - 2.
                    if (last > 2 && (data[last - 1] == 16 || data[last - 2] == 0) && stripCount != 1) {
                        bitPosition = 0;
                        bytePosition = last - 2;
                        return;
                    }
                    break;
                case 2:
                    // The mask test on byte last - 3 requires the bits from the new cursor onward
                    // to be zero; for value 2 that is only the lowest bit, which is bit 7 where
                    // the cursor goes.
                    if (last > 3 && (data[last - 1] == 32 || data[last - 2] == 0) && (data[last - 3] | 0xFE) == 254 && stripCount != 1) {
                        bitPosition = 7;
                        bytePosition = last - 3;
                        return;
                    }
                    break;
                case 4:
                    if (last > 3 && (data[last - 1] == 64 || data[last - 2] == 0) && (data[last - 3] | 0xFC) == 252 && stripCount != 1) {
                        bitPosition = 6;
                        bytePosition = last - 3;
                        return;
                    }
                    break;
                case 8:
                    if (last > 3 && (data[last - 1] == 128 || data[last - 2] == 0) && (data[last - 3] | 0xF8) == 248 && stripCount != 1) {
                        bitPosition = 5;
                        bytePosition = last - 3;
                        return;
                    }
                    break;
                case 16:
                    if (last > 3 && (data[last - 1] == 0 || data[last - 2] == 1) && (data[last - 3] | 0xF0) == 240 && stripCount != 1) {
                        bitPosition = 4;
                        bytePosition = last - 3;
                        return;
                    }
                    break;
                case 32:
                    if (last > 3 && (data[last - 1] == 0 || data[last - 2] == 2) && (data[last - 3] | 0xE0) == 224 && stripCount != 1) {
                        bitPosition = 3;
                        bytePosition = last - 3;
                        return;
                    }
                    break;
                case 64:
                    if (last > 3 && (data[last - 1] == 0 || data[last - 2] == 4) && (data[last - 3] | 0xC0) == 192 && stripCount != 1) {
                        bitPosition = 2;
                        bytePosition = last - 3;
                        return;
                    }
                    break;
                case 128:
                    if (last > 3 && (data[last - 1] == 0 || data[last - 2] == 8) && (data[last - 3] | 0x80) == 128 && stripCount != 1) {
                        bitPosition = 1;
                        bytePosition = last - 3;
                        return;
                    }
                    break;
            }
            // No trailer matched, or stripCount is 1: decode everything, which throws
            // FaxDecodeException on malformed data.
            DecodeAllLines();
        }

        /// <summary>
        /// Decodes the first line against an all-white reference line and keeps its run lengths.
        /// The early return makes a second call do nothing, such as the one from DecodeAllLines
        /// after the constructor has already decoded the line, so that line is never decoded twice.
        /// </summary>
        private void DecodeFirstLine() {
            if (firstLineChanges != null) {
                return;
            }
            // Reference for the first line: one white run of the full width and a zero-length
            // black run, so AdvanceReference stops at columns.
            currentChanges = new int[2];
            currentCount = 2;
            currentChanges[0] = columns;
            currentChanges[1] = 0;
            DecodeLine();
            // Drop trailing pairs in which both runs are zero; the count stays even.
            while (currentChanges[currentCount - 1] == 0 && currentChanges[currentCount - 2] == 0) {
                currentCount -= 2;
            }
            firstLineChanges = currentChanges;
            firstLineCount = currentCount;
            // Record where the line ended only when the constructor asked for it; a call from
            // FindEnd's full decode leaves the rewind target at the start of the data.
            if (decodeFirstLine) {
                firstLineEndByte = bytePosition;
                firstLineEndBit = bitPosition;
            }
        }

        /// <summary>
        /// Decodes from the first line to the last row. DecodeMode's end-of-data case sets
        /// currentRow to rows, which stops this loop early.
        /// </summary>
        private void DecodeAllLines() {
            DecodeFirstLine();
            while (currentRow < rows) {
                DecodeLine();
            }
        }

        /// <summary>
        /// Decodes one line into currentChanges, using the previous line's runs as the reference,
        /// and raises currentRow.
        /// </summary>
        private void DecodeLine() {
            // The line just finished becomes the reference; referenceChange starts at its first
            // entry, the end of its first white run.
            referenceChanges = currentChanges;
            referenceIndex = 1;
            referenceChange = referenceChanges[0];
            // Fresh array for the new line; AddRun enlarges it when it fills.
            currentChanges = new int[16];
            currentCount = 0;
            referenceChange = referenceChanges[0];
            referenceIndex = 1;
            codingPosition = 0;
            // Each mode moves codingPosition forward; after it, the reference change is moved past
            // the new position.
            while (codingPosition < columns) {
                DecodeMode();
                AdvanceReference();
            }
            // A line whose last run is white gets a zero-length black run, so the run count is
            // even and the next line starts white.
            if (!isWhite) {
                AddRun(0);
            }
            // Runs that overshoot the width are rejected; for example, columns 1728 with runs
            // totalling 1730 throw here.
            if (codingPosition != columns) {
                throw new FaxDecodeException("Invalid Group4 Fax Line. Invalid line width.");
            }
            currentRow++;
        }

        /// <summary>
        /// Moves referenceChange to the first change beyond codingPosition, adding two runs at a
        /// time so it keeps landing on changes of the same kind, and stops once it reaches columns.
        /// For example, with reference runs 10, 5, 20, a value of 0 and codingPosition 10, it
        /// becomes 0 + 10 + 5 = 15.
        /// </summary>
        private void AdvanceReference() {
            while (referenceChange <= codingPosition && referenceChange < columns) {
                referenceChange += referenceChanges[referenceIndex++];
                if (referenceChange < columns) {
                    referenceChange += referenceChanges[referenceIndex++];
                }
            }
        }

        /// <summary>
        /// Reads the mode code one bit at a time, checking after 1, 3, 4, 6, 7 and 10 bits, and
        /// runs the matching mode. With the bits reversed: 1 is the one-bit code 1, 4 is 001, 2 is
        /// 010, 6 is 011 and 8 is 0001.
        /// </summary>
        private void DecodeMode() {
            ResetCode();
            ReadBit();
            if (code == 1) {
                VerticalMode(0);
                return;
            }
            ReadBit();
            ReadBit();
            // Horizontal mode, or a vertical mode with the change one pixel left or right of the
            // reference change.
            switch (code) {
                case 4: HorizontalMode(); return;
                case 2: VerticalMode(-1); return;
                case 6: VerticalMode(1); return;
                default:
                    ReadBit();
                    if (code == 8) {
                        PassMode();
                        return;
                    }
                    ReadBit();
                    ReadBit();
                    // After six bits, 16 is 000010 and 48 is 000011: two pixels left or right.
                    switch (code) {
                        case 16: VerticalMode(-2); return;
                        case 48: VerticalMode(2); return;
                        default:
                            ReadBit();
                            // After seven bits, 32 is 0000010 and 96 is 0000011: three pixels left
                            // or right.
                            switch (code) {
                                case 32: VerticalMode(-3); return;
                                case 96: VerticalMode(3); return;
                                default:
                                    ReadBit();
                                    ReadBit();
                                    ReadBit();
                                    // After ten bits, 960 is the pattern 0000001111, which
                                    // SkipLine handles.
                                    if (code == 960) {
                                        SkipLine();
                                        return;
                                    }
                                    // Ten zero bits are treated as the end of the data. Recording
                                    // the row, then forcing currentRow and codingPosition to their
                                    // limits, ends both the line loop and DecodeAllLines.
                                    if (code == 0) {
                                        paddingNeeded = true;
                                        lastRowParsed = currentRow;
                                        currentRow = rows;
                                        codingPosition = columns;
                                        return;
                                    }
                                    throw new FaxDecodeException("Invalid Group4 Fax Mode Mark");
                            }
                    }
            }
        }

        /// <summary>
        /// Vertical mode: the next change lies offset pixels from the reference change. The
        /// recorded run is the distance from codingPosition to that change, so codingPosition lands
        /// on referenceChange + offset. For example, referenceChange 10, codingPosition 0 and
        /// offset -1 record a run of 9 and set codingPosition to 9.
        /// </summary>
        private void VerticalMode(int offset) {
            int position = referenceChange - codingPosition + offset;
            // Subtracting runLength cancels AddRun adding it back, so the run passed on equals
            // position.
            AddRun(position - runLength);
            if (referenceIndex > 0) {
                // Step referenceChange back one run so AdvanceReference can carry it forward again
                // for the new position and colour; with reference runs 10 and 5, it goes back from
                // 10 to 0 and then advances to 15.
                referenceChange -= referenceChanges[--referenceIndex];
            } else {
                referenceChange += referenceChanges[referenceIndex++];
            }
        }

        /// <summary>
        /// Horizontal mode: two run codes follow, the first in the current colour and the second in
        /// the other; AddRun flips isWhite between them.
        /// </summary>
        private void HorizontalMode() {
            if (isWhite) {
                ReadWhiteRun();
                ReadBlackRun();
            } else {
                ReadBlackRun();
                ReadWhiteRun();
            }
        }

        /// <summary>
        /// Reads one white run code bit by bit, with the case values being the bits reversed as in
        /// DecodeMode. Terminating codes go to AddRun with 0 to 63, and makeup codes go to
        /// AddMakeup with multiples of 64. For example, the bits 0111 give 2 + 4 + 8 = 14, which is
        /// a run of 2.
        /// </summary>
        private void ReadWhiteRun() {
            ResetCode();
            ReadBit();
            ReadBit();
            ReadBit();
            ReadBit();
            switch (code) {
                case 1: AddRun(3); return;
                case 3: AddRun(5); return;
                case 7: AddRun(6); return;
                case 13: AddRun(4); return;
                case 14: AddRun(2); return;
                case 15: AddRun(7); return;
                default:
                    // Five-bit codes; the makeup codes among them add 64 or 128 and are followed
                    // by another white code.
                    ReadBit();
                    switch (code) {
                        case 2: AddRun(11); return;
                        case 5: AddRun(9); return;
                        case 9: AddMakeup(128); return;
                        case 25: AddRun(8); return;
                        case 27: AddMakeup(64); return;
                        case 28: AddRun(10); return;
                        default:
                            ReadBit();
                            switch (code) {
                                case 4: AddRun(12); return;
                                case 6: AddMakeup(1664); return;
                                case 11: AddRun(14); return;
                                case 21: AddRun(16); return;
                                case 43: AddRun(15); return;
                                case 48: AddRun(13); return;
                                case 53: AddRun(17); return;
                                case 56: AddRun(1); return;
                                case 58: AddMakeup(192); return;
                                default:
                                    ReadBit();
                                    switch (code) {
                                        case 8: AddRun(20); return;
                                        case 10: AddRun(24); return;
                                        case 12: AddRun(28); return;
                                        case 16: AddRun(23); return;
                                        case 18: AddRun(27); return;
                                        case 24: AddRun(19); return;
                                        case 96: AddRun(22); return;
                                        case 100: AddRun(26); return;
                                        case 106: AddRun(25); return;
                                        case 114: AddRun(18); return;
                                        case 116: AddRun(21); return;
                                        case 118: AddMakeup(256); return;
                                        default:
                                            ReadBit();
                                            switch (code) {
                                                case 20: AddRun(39); return;
                                                case 22: AddMakeup(576); return;
                                                case 26: AddRun(55); return;
                                                case 32: AddRun(45); return;
                                                case 36: AddRun(53); return;
                                                case 38: AddMakeup(448); return;
                                                case 40: AddRun(35); return;
                                                case 42: AddRun(51); return;
                                                case 44: AddRun(63); return;
                                                case 52: AddRun(43); return;
                                                case 64: AddRun(29); return;
                                                case 72: AddRun(33); return;
                                                case 74: AddRun(49); return;
                                                case 76: AddRun(61); return;
                                                case 80: AddRun(47); return;
                                                case 82: AddRun(59); return;
                                                case 84: AddRun(41); return;
                                                case 88: AddRun(31); return;
                                                case 90: AddRun(57); return;
                                                case 104: AddRun(37); return;
                                                case 108: AddMakeup(320); return;
                                                case 148: AddRun(40); return;
                                                case 154: AddRun(56); return;
                                                case 160: AddRun(46); return;
                                                case 164: AddRun(54); return;
                                                case 166: AddMakeup(512); return;
                                                case 168: AddRun(36); return;
                                                case 170: AddRun(52); return;
                                                // A white run of length 0 lets a horizontal mode
                                                // record an empty white run before its black run.
                                                case 172: AddRun(0); return;
                                                case 180: AddRun(44); return;
                                                case 192: AddRun(30); return;
                                                case 200: AddRun(34); return;
                                                case 202: AddRun(50); return;
                                                case 204: AddRun(62); return;
                                                case 208: AddRun(48); return;
                                                case 210: AddRun(60); return;
                                                case 212: AddRun(42); return;
                                                case 216: AddRun(32); return;
                                                case 218: AddRun(58); return;
                                                case 230: AddMakeup(640); return;
                                                case 232: AddRun(38); return;
                                                case 236: AddMakeup(384); return;
                                                default:
                                                    // Nine-bit codes, all makeup values from 704 to
                                                    // 1728.
                                                    ReadBit();
                                                    switch (code) {
                                                        case 50: AddMakeup(1472); return;
                                                        case 54: AddMakeup(1216); return;
                                                        case 86: AddMakeup(960); return;
                                                        case 102: AddMakeup(704); return;
                                                        case 150: AddMakeup(832); return;
                                                        case 178: AddMakeup(1600); return;
                                                        case 182: AddMakeup(1344); return;
                                                        case 214: AddMakeup(1088); return;
                                                        case 306: AddMakeup(1536); return;
                                                        case 310: AddMakeup(1280); return;
                                                        case 342: AddMakeup(1024); return;
                                                        case 358: AddMakeup(768); return;
                                                        case 406: AddMakeup(896); return;
                                                        case 434: AddMakeup(1728); return;
                                                        case 438: AddMakeup(1408); return;
                                                        case 470: AddMakeup(1152); return;
                                                        default:
                                                            // Eleven- and twelve-bit makeup codes for 1792 to
                                                            // 2560; the black table uses the same code values
                                                            // for them.
                                                            ReadBit();
                                                            ReadBit();
                                                            switch (code) {
                                                                case 128: AddMakeup(1792); return;
                                                                case 384: AddMakeup(1856); return;
                                                                case 1408: AddMakeup(1920); return;
                                                                default:
                                                                    ReadBit();
                                                                    switch (code) {
                                                                        case 640: AddMakeup(2112); return;
                                                                        case 896: AddMakeup(2368); return;
                                                                        case 1152: AddMakeup(1984); return;
                                                                        case 1664: AddMakeup(2240); return;
                                                                        case 1920: AddMakeup(2496); return;
                                                                        case 2688: AddMakeup(2176); return;
                                                                        case 2944: AddMakeup(2432); return;
                                                                        case 3200: AddMakeup(2048); return;
                                                                        case 3712: AddMakeup(2304); return;
                                                                        case 3968: AddMakeup(2560); return;
                                                                    }
                                                                    // A code still unmatched after twelve bits returns
                                                                    // without adding a run or moving codingPosition.
                                                                    return;
                                                            }
                                                    }
                                            }
                                    }
                            }
                    }
            }
        }

        /// <summary>
        /// Black counterpart of ReadWhiteRun; black codes are 2 to 13 bits long. For example, the
        /// bits 11 give 1 + 2 = 3, which is a run of 2.
        /// </summary>
        private void ReadBlackRun() {
            ResetCode();
            ReadBit();
            ReadBit();
            switch (code) {
                case 1: AddRun(3); return;
                case 3: AddRun(2); return;
                default:
                    ReadBit();
                    switch (code) {
                        case 2: AddRun(1); return;
                        case 6: AddRun(4); return;
                        default:
                            ReadBit();
                            switch (code) {
                                case 4: AddRun(6); return;
                                case 12: AddRun(5); return;
                                default:
                                    ReadBit();
                                    if (code == 24) {
                                        AddRun(7);
                                        return;
                                    }
                                    ReadBit();
                                    switch (code) {
                                        case 8: AddRun(9); return;
                                        case 40: AddRun(8); return;
                                        default:
                                            ReadBit();
                                            switch (code) {
                                                case 16: AddRun(10); return;
                                                case 80: AddRun(11); return;
                                                case 112: AddRun(12); return;
                                                default:
                                                    ReadBit();
                                                    switch (code) {
                                                        case 32: AddRun(13); return;
                                                        case 224: AddRun(14); return;
                                                        default:
                                                            ReadBit();
                                                            if (code == 48) {
                                                                AddRun(15);
                                                                return;
                                                            }
                                                            ReadBit();
                                                            switch (code) {
                                                                case 64: AddRun(18); return;
                                                                case 96: AddRun(17); return;
                                                                case 928: AddRun(16); return;
                                                                // The zero-length black run, whose code is ten bits
                                                                // long.
                                                                case 944: AddRun(0); return;
                                                                // The first black makeup code, for 64, is also ten
                                                                // bits long.
                                                                case 960: AddMakeup(64); return;
                                                                default:
                                                                    ReadBit();
                                                                    switch (code) {
                                                                        case 128: AddMakeup(1792); return;
                                                                        case 160: AddRun(23); return;
                                                                        case 176: AddRun(20); return;
                                                                        case 192: AddRun(25); return;
                                                                        case 384: AddMakeup(1856); return;
                                                                        case 432: AddRun(21); return;
                                                                        case 1408: AddMakeup(1920); return;
                                                                        case 1840: AddRun(19); return;
                                                                        case 1856: AddRun(24); return;
                                                                        case 1888: AddRun(22); return;
                                                                        default:
                                                                            ReadBit();
                                                                            switch (code) {
                                                                                // Twelve-bit codes mix terminating runs from 26 to
                                                                                // 63 with makeup values.
                                                                                case 304: AddMakeup(128); return;
                                                                                case 320: AddRun(56); return;
                                                                                case 352: AddRun(30); return;
                                                                                case 416: AddRun(57); return;
                                                                                case 448: AddRun(54); return;
                                                                                case 576: AddRun(52); return;
                                                                                case 608: AddRun(48); return;
                                                                                case 640: AddMakeup(2112); return;
                                                                                case 672: AddRun(44); return;
                                                                                case 688: AddRun(36); return;
                                                                                case 704: AddMakeup(384); return;
                                                                                case 816: AddRun(28); return;
                                                                                case 832: AddRun(60); return;
                                                                                case 864: AddRun(40); return;
                                                                                case 896: AddMakeup(2368); return;
                                                                                case 1152: AddMakeup(1984); return;
                                                                                case 1184: AddRun(50); return;
                                                                                case 1200: AddRun(34); return;
                                                                                case 1328: AddRun(26); return;
                                                                                case 1376: AddRun(32); return;
                                                                                case 1440: AddRun(61); return;
                                                                                case 1456: AddRun(42); return;
                                                                                case 1632: AddRun(62); return;
                                                                                case 1664: AddMakeup(2240); return;
                                                                                case 1696: AddRun(46); return;
                                                                                case 1712: AddRun(38); return;
                                                                                case 1920: AddMakeup(2496); return;
                                                                                case 2352: AddMakeup(192); return;
                                                                                case 2400: AddRun(31); return;
                                                                                case 2464: AddRun(58); return;
                                                                                case 2656: AddRun(49); return;
                                                                                case 2688: AddMakeup(2176); return;
                                                                                case 2720: AddRun(45); return;
                                                                                case 2736: AddRun(37); return;
                                                                                case 2752: AddMakeup(448); return;
                                                                                case 2864: AddRun(29); return;
                                                                                case 2912: AddRun(41); return;
                                                                                case 2944: AddMakeup(2432); return;
                                                                                case 3200: AddMakeup(2048); return;
                                                                                case 3232: AddRun(51); return;
                                                                                case 3248: AddRun(35); return;
                                                                                case 3264: AddMakeup(320); return;
                                                                                case 3376: AddRun(27); return;
                                                                                case 3392: AddRun(59); return;
                                                                                case 3424: AddRun(33); return;
                                                                                case 3488: AddMakeup(256); return;
                                                                                case 3504: AddRun(43); return;
                                                                                case 3648: AddRun(55); return;
                                                                                case 3680: AddRun(63); return;
                                                                                case 3712: AddMakeup(2304); return;
                                                                                case 3744: AddRun(47); return;
                                                                                case 3760: AddRun(39); return;
                                                                                case 3776: AddRun(53); return;
                                                                                case 3968: AddMakeup(2560); return;
                                                                                default:
                                                                                    ReadBit();
                                                                                    // Thirteen-bit makeup codes; a code still unmatched
                                                                                    // returns without a run.
                                                                                    switch (code) {
                                                                                        case 1216: AddMakeup(1664); return;
                                                                                        case 1344: AddMakeup(1408); return;
                                                                                        case 1472: AddMakeup(1024); return;
                                                                                        case 1600: AddMakeup(768); return;
                                                                                        case 1728: AddMakeup(512); return;
                                                                                        case 2368: AddMakeup(1280); return;
                                                                                        case 2496: AddMakeup(896); return;
                                                                                        case 2624: AddMakeup(640); return;
                                                                                        case 2880: AddMakeup(1536); return;
                                                                                        case 3520: AddMakeup(1152); return;
                                                                                        case 5312: AddMakeup(1728); return;
                                                                                        case 5440: AddMakeup(1472); return;
                                                                                        case 5568: AddMakeup(1088); return;
                                                                                        case 5696: AddMakeup(832); return;
                                                                                        case 5824: AddMakeup(576); return;
                                                                                        case 6464: AddMakeup(1344); return;
                                                                                        case 6592: AddMakeup(960); return;
                                                                                        case 6720: AddMakeup(704); return;
                                                                                        case 6976: AddMakeup(1600); return;
                                                                                        case 7616: AddMakeup(1216); return;
                                                                                    }
                                                                                    return;
                                                                            }
                                                                    }
                                                            }
                                                    }
                                            }
                                    }
                            }
                    }
            }
        }

        /// <summary>
        /// Adds a makeup length, then reads the code that follows in the same colour, which may
        /// itself be another makeup; the recursion ends at a terminating code. For example, white
        /// 1728 followed by 2 records one run of 1730.
        /// </summary>
        private void AddMakeup(int length) {
            runLength += length;
            ResetCode();
            if (isWhite) {
                ReadWhiteRun();
            } else {
                ReadBlackRun();
            }
        }

        /// <summary>
        /// Records one run that includes any pending makeup total and pass offset. It advances
        /// codingPosition by the run without the pass offset, which PassMode already covered,
        /// clears both and flips the colour.
        /// </summary>
        private void AddRun(int length) {
            // When the array is full, replace it with one four times as long; for example, 16
            // entries become 64.
            if (currentCount >= currentChanges.Length) {
                int[] array = new int[currentChanges.Length * 4];
                currentChanges.CopyTo(array, 0);
                currentChanges = array;
            }
            // For example, passOffset 6, runLength 64 and length 3 store 73 and move
            // codingPosition on by 67.
            currentChanges[currentCount++] = passOffset + runLength + length;
            codingPosition += runLength + length;
            passOffset = 0;
            runLength = 0;
            isWhite = !isWhite;
        }

        /// <summary>
        /// Pass mode jumps codingPosition to the reference change after referenceChange, without
        /// recording a run or changing colour. The distance joins passOffset so the next recorded
        /// run still measures from the last change. For example, codingPosition 4, referenceChange
        /// 10 and a next reference run of 5 give codingPosition 15 and passOffset 11.
        /// </summary>
        private void PassMode() {
            int position = referenceChange + referenceChanges[referenceIndex];
            passOffset += position - codingPosition;
            codingPosition = position;
        }

        /// <summary>
        /// Rewinds the bit cursor to the start of the data and moves codingPosition on by a whole
        /// width, which ends the line loop; the width check then passes only if codingPosition was
        /// 0.
        /// </summary>
        private void SkipLine() {
            bytePosition = 0;
            bitPosition = 0;
            codingPosition += columns;
        }

        /// <summary>
        /// Adds the bit at the cursor to code with the current weight, moves the cursor on
        /// (crossing to the next byte after bit 7) and doubles the weight.
        /// </summary>
        private void ReadBit() {
            if (CurrentBit()) {
                code += bitWeight;
            }
            bitPosition++;
            if (bitPosition == 8) {
                bitPosition = 0;
                bytePosition++;
            }
            bitWeight *= 2;
        }

        private void ResetCode() {
            code = 0;
            bitWeight = 1;
        }

        /// <summary>
        /// Tests the cursor's bit, with bit 0 being the most significant. Reading past the buffer
        /// throws FaxDecodeException, which is how truncated data is reported.
        /// </summary>
        private bool CurrentBit() {
            if (bytePosition >= data.Length) {
                throw new FaxDecodeException("Invalid Group4 Fax Data. Unexpected end of data.");
            }
            switch (bitPosition) {
                case 0: return (data[bytePosition] & 0x80) == 128;
                case 1: return (data[bytePosition] & 0x40) == 64;
                case 2: return (data[bytePosition] & 0x20) == 32;
                case 3: return (data[bytePosition] & 0x10) == 16;
                case 4: return (data[bytePosition] & 8) == 8;
                case 5: return (data[bytePosition] & 4) == 4;
                case 6: return (data[bytePosition] & 2) == 2;
                default: return (data[bytePosition] & 1) == 1;
            }
        }
    }
}
