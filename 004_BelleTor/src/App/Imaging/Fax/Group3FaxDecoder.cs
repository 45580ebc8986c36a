/*
 * Parses a bit stream of white and black run-length prefix codes row by row and writes each run
 * back out, as a code from its own tables, into a caller's byte array from a given bit offset. The
 * constructor runs Decode, which alternates white and black runs; the read methods assemble codes
 * bit by bit, and AddMakeupCode or AddTerminatingCode advance the row position and pass each run
 * to WriteWhiteCode or WriteBlackCode, which emit bits through WriteBits. All steps share the
 * instance fields for the read cursor, code accumulator, row position, pending makeup, colour and
 * write cursor. Afterwards the two getters report where writing stopped.
 */
namespace App.Imaging.Fax;

/// <summary>
/// Single-use: the constructor decodes once, and nothing rewinds the read cursor or the write
/// cursor for a second pass.
/// </summary>
internal class Group3FaxDecoder
{
    /// <summary>
    /// Encoded input; bits are taken from each byte starting at the most significant one, and
    /// positions past the end read as zero bits.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Read cursor: index of the byte holding the next input bit. It may pass data.Length, and
    /// Decode treats a value above data.Length as the end of input.
    /// </summary>
    private int inputByteIndex;
    /// <summary>
    /// Position of the next bit within that byte, 0 to 7, where 0 is the most significant bit (mask
    /// 0x80).
    /// </summary>
    private int inputBitIndex;
    /// <summary>
    /// Sum of the bits read since the last ResetCode, each weighted by its read order, so the first
    /// bit read is the least significant; the switch tables in ReadWhiteCode and ReadBlackCode are
    /// keyed by this value.
    /// </summary>
    private int code;
    private int codeLength;
    /// <summary>
    /// Weight the next bit read adds to code; starts at 1 and doubles with every bit, so after n
    /// bits it is 2 to the n.
    /// </summary>
    private int bitWeight = 1;
    /// <summary>
    /// Number of pixels each row must add up to; the constructor always replaces this initial
    /// value.
    /// </summary>
    private int lineWidth = 1728;
    /// <summary>
    /// Number of rows Decode reads or, once input runs out, fills with white rows.
    /// </summary>
    private int rows;
    /// <summary>
    /// Pixels accounted for so far in the current row; makeup lengths join it only when the
    /// terminating code that follows them is read.
    /// </summary>
    private int linePosition;
    /// <summary>
    /// Makeup lengths read since the last terminating code and not yet added to linePosition;
    /// AddMakeupCode checks them against the line width as they arrive.
    /// </summary>
    private int makeupLength;
    /// <summary>
    /// Write cursor: byte index of the next output bit, advanced by WriteOneBit and WriteZeroBit.
    /// </summary>
    private int outputByteIndex;
    /// <summary>
    /// Bit position within that byte, 0 for the most significant bit.
    /// </summary>
    private int outputBitIndex;
    /// <summary>
    /// Destination for the emitted codes. Zero bits are only skipped over, never written, so the
    /// caller's bytes from the start position on must already be zero for the result to read back
    /// as written.
    /// </summary>
    private byte[] output;
    /// <summary>
    /// Colour of the run being read; flipped by each terminating code and set back to white after
    /// each completed row.
    /// </summary>
    private bool isWhite = true;
    /// <summary>
    /// Set by AddMakeupCode so ContinueRun reads one more code of the same colour.
    /// </summary>
    private bool continueRun;

    /// <summary>
    /// Decoding happens inside the constructor, so construction either finishes all rows or throws
    /// FaxDecodeException; outputByteIndex and outputBitIndex give the first bit to write, in the
    /// same most-significant-first order used for reading.
    /// </summary>
    internal Group3FaxDecoder(byte[] data, int lineWidth, int rows, byte[] output, int outputByteIndex, int outputBitIndex)
    {
        this.output = output;
        this.outputByteIndex = outputByteIndex;
        this.outputBitIndex = outputBitIndex;
        this.data = data;
        this.lineWidth = lineWidth;
        this.rows = rows;
        // Decode runs last so every field above is set before the first bit is read.
        Decode();
    }

    /// <summary>
    /// Byte index of the next unwritten bit, read after construction together with
    /// GetOutputBitIndex to find where output ended.
    /// </summary>
    internal int GetOutputByteIndex()
    {
        return outputByteIndex;
    }

    /// <summary>
    /// Bit position within GetOutputByteIndex's byte where the next bit would go; 0 means writing
    /// stopped on a byte boundary.
    /// </summary>
    internal int GetOutputBitIndex()
    {
        return outputBitIndex;
    }

    /// <summary>
    /// Reads rows one at a time. A row is finished only when linePosition equals lineWidth exactly;
    /// codes that add no run, such as the 12-bit value 2048 or an unmatched pattern, leave the row
    /// open and reading goes on. If input runs out, the remaining rows are written as white rows
    /// and decoding stops without a width check.
    /// </summary>
    private void Decode()
    {
        for (int i = 0; i < rows; i++)
        {
            // Each row's width is counted from zero.
            linePosition = 0;
            // A row always opens with a white code. If that code adds no run, isWhite stays true
            // and the loop below reads white again, so leading codes of that kind are passed over.
            DecodeWhiteRun();
            // Each pass reads a pair of runs, starting with whichever colour is due, and the width
            // test after the first run keeps a full row from reading into the next one.
            while (linePosition < lineWidth)
            {
                if (isWhite)
                {
                    DecodeWhiteRun();
                    // A white run that completes the row ends it here; isWhite is now false but is
                    // set back to white after the loop.
                    if (linePosition == lineWidth)
                    {
                        break;
                    }
                    // Reached only when the white run left room; if this black run completes the
                    // row, the loop condition ends it.
                    DecodeBlackRun();
                }
                else
                {
                    DecodeBlackRun();
                    // A black run that fills the line ends the row, so the next row's leading
                    // white code is left unread.
                    if (linePosition == lineWidth)
                    {
                        break;
                    }
                    DecodeWhiteRun();
                }
                // Input counts as exhausted only after at least one whole byte of the zero bits
                // returned past the end has been consumed; a row ending exactly on the last real
                // bit is not exhausted.
                if (inputByteIndex > data.Length)
                {
                    break;
                }
            }
            // When input ran out, this path writes white rows and returns, so no width exception
            // is raised for the unfinished row. The inner check on i cannot be met while the for
            // loop is running.
            if (inputByteIndex > data.Length)
            {
                if (i >= rows)
                {
                    break;
                }
                // j starts at i, so with rows 10 and input ending during row index 7, three white
                // rows follow whatever codes row 7 already emitted.
                for (int j = i; j < rows; j++)
                {
                    // For a width of 64 or more only the makeup code for lineWidth / 64 is
                    // written, then WriteWhiteCode(0) adds a zero-length terminating code; with
                    // 1728 that is the makeup for quotient 27 followed by terminating 0.
                    WriteWhiteCode(lineWidth);
                    WriteWhiteCode(0);
                }
                return;
            }
            else
            {
                // The next row must start white even though the last terminating code of this row
                // may have flipped the colour to black.
                isWhite = true;
                // On reaching here linePosition is at least lineWidth, so this rejects a row whose
                // final terminating code overshot the width, which AddTerminatingCode does not
                // check.
                if (linePosition != lineWidth)
                {
                    throw new Graphics.BelleTor.Imaging.FaxDecodeException("Invalid Group3 Fax Line. Invalid line width.");
                }
            }
        }
    }

    /// <summary>
    /// Reads one white code and, if it was a makeup code, the further white codes that finish the
    /// run.
    /// </summary>
    private void DecodeWhiteRun()
    {
        ReadWhiteCode();
        ContinueRun();
    }

    /// <summary>
    /// Reads one black code and, if it was a makeup code, the further black codes that finish the
    /// run.
    /// </summary>
    private void DecodeBlackRun()
    {
        ReadBlackCode();
        ContinueRun();
    }

    /// <summary>
    /// Loops while the last code was a makeup code: AddMakeupCode sets continueRun and leaves
    /// isWhite unchanged, so the next code comes from the same colour's table. A terminating code
    /// ends the loop, and so does a code that adds nothing, which leaves the run without a
    /// terminating length.
    /// </summary>
    private void ContinueRun()
    {
        while (continueRun)
        {
            // Cleared before reading so only a further makeup code can set it again; otherwise the
            // loop would never end.
            continueRun = false;
            if (isWhite)
            {
                ReadWhiteCode();
            }
            else
            {
                ReadBlackCode();
            }
        }
    }

    /// <summary>
    /// Matches a white code by reading bits in growing lengths (4, 5, 6, 7, 8, 9, then 11 and 12)
    /// and testing code after each step against that length's table; a match calls
    /// AddTerminatingCode for runs 0 to 63 or AddMakeupCode for multiples of 64. Because zero bits
    /// leave code unchanged, a string whose extra bits are zero keeps the value of its shorter
    /// prefix, so the order of the tables decides which string matches and each case must stay in
    /// the table of its own length.
    /// </summary>
    private void ReadWhiteCode()
    {
        ResetCode();
        ReadBit();
        ReadBit();
        ReadBit();
        ReadBit();
        // Example: bits read in the order 0, 1, 1, 1 give code 0 + 2 + 4 + 8 = 14, so case 14 adds
        // a white terminating run of 2.
        switch (code)
        {
            case 1: AddTerminatingCode(3); return;
            case 3: AddTerminatingCode(5); return;
            case 7: AddTerminatingCode(6); return;
            case 13: AddTerminatingCode(4); return;
            case 14: AddTerminatingCode(2); return;
            case 15: AddTerminatingCode(7); return;
        }

        // Each further ReadBit extends the same code by one bit of double weight, so the value
        // tested before stays as its low bits.
        ReadBit();
        switch (code)
        {
            case 2: AddTerminatingCode(11); return;
            case 5: AddTerminatingCode(9); return;
            // Makeup entries call AddMakeupCode, which makes ContinueRun read another white code
            // for the same run.
            case 9: AddMakeupCode(128); return;
            case 25: AddTerminatingCode(8); return;
            case 27: AddMakeupCode(64); return;
            case 28: AddTerminatingCode(10); return;
        }

        ReadBit();
        switch (code)
        {
            case 4: AddTerminatingCode(12); return;
            case 6: AddMakeupCode(1664); return;
            case 11: AddTerminatingCode(14); return;
            case 21: AddTerminatingCode(16); return;
            case 43: AddTerminatingCode(15); return;
            case 48: AddTerminatingCode(13); return;
            case 53: AddTerminatingCode(17); return;
            case 56: AddTerminatingCode(1); return;
            case 58: AddMakeupCode(192); return;
        }

        ReadBit();
        switch (code)
        {
            case 8: AddTerminatingCode(20); return;
            case 10: AddTerminatingCode(24); return;
            case 12: AddTerminatingCode(28); return;
            case 16: AddTerminatingCode(23); return;
            case 18: AddTerminatingCode(27); return;
            case 24: AddTerminatingCode(19); return;
            case 96: AddTerminatingCode(22); return;
            case 100: AddTerminatingCode(26); return;
            case 106: AddTerminatingCode(25); return;
            case 114: AddTerminatingCode(18); return;
            case 116: AddTerminatingCode(21); return;
            case 118: AddMakeupCode(256); return;
        }

        ReadBit();
        switch (code)
        {
            case 20: AddTerminatingCode(39); return;
            case 22: AddMakeupCode(576); return;
            case 26: AddTerminatingCode(55); return;
            case 32: AddTerminatingCode(45); return;
            case 36: AddTerminatingCode(53); return;
            case 38: AddMakeupCode(448); return;
            case 40: AddTerminatingCode(35); return;
            case 42: AddTerminatingCode(51); return;
            case 44: AddTerminatingCode(63); return;
            case 52: AddTerminatingCode(43); return;
            case 64: AddTerminatingCode(29); return;
            case 72: AddTerminatingCode(33); return;
            case 74: AddTerminatingCode(49); return;
            case 76: AddTerminatingCode(61); return;
            case 80: AddTerminatingCode(47); return;
            case 82: AddTerminatingCode(59); return;
            case 84: AddTerminatingCode(41); return;
            case 88: AddTerminatingCode(31); return;
            case 90: AddTerminatingCode(57); return;
            case 104: AddTerminatingCode(37); return;
            case 108: AddMakeupCode(320); return;
            case 148: AddTerminatingCode(40); return;
            case 154: AddTerminatingCode(56); return;
            case 160: AddTerminatingCode(46); return;
            case 164: AddTerminatingCode(54); return;
            case 166: AddMakeupCode(512); return;
            case 168: AddTerminatingCode(36); return;
            case 170: AddTerminatingCode(52); return;
            case 172: AddTerminatingCode(0); return;
            case 180: AddTerminatingCode(44); return;
            case 192: AddTerminatingCode(30); return;
            case 200: AddTerminatingCode(34); return;
            case 202: AddTerminatingCode(50); return;
            case 204: AddTerminatingCode(62); return;
            case 208: AddTerminatingCode(48); return;
            case 210: AddTerminatingCode(60); return;
            case 212: AddTerminatingCode(42); return;
            case 216: AddTerminatingCode(32); return;
            case 218: AddTerminatingCode(58); return;
            case 230: AddMakeupCode(640); return;
            case 232: AddTerminatingCode(38); return;
            case 236: AddMakeupCode(384); return;
        }

        ReadBit();
        switch (code)
        {
            case 50: AddMakeupCode(1472); return;
            case 54: AddMakeupCode(1216); return;
            case 86: AddMakeupCode(960); return;
            case 102: AddMakeupCode(704); return;
            case 150: AddMakeupCode(832); return;
            case 178: AddMakeupCode(1600); return;
            case 182: AddMakeupCode(1344); return;
            case 214: AddMakeupCode(1088); return;
            case 306: AddMakeupCode(1536); return;
            case 310: AddMakeupCode(1280); return;
            case 342: AddMakeupCode(1024); return;
            case 358: AddMakeupCode(768); return;
            case 406: AddMakeupCode(896); return;
            case 434: AddMakeupCode(1728); return;
            case 438: AddMakeupCode(1408); return;
            case 470: AddMakeupCode(1152); return;
        }

        // Two bits are read here, so no 10-bit white code is tested.
        ReadBit();
        ReadBit();
        switch (code)
        {
            case 128: AddMakeupCode(1792); return;
            case 384: AddMakeupCode(1856); return;
            case 1408: AddMakeupCode(1920); return;
        }

        ReadBit();
        switch (code)
        {
            // The 12-bit value 2048 means eleven zeros and then a one, since only the last bit
            // carries weight 2048; it returns without adding a run, so neither linePosition nor
            // isWhite changes.
            case 2048: return;
            case 640: AddMakeupCode(2112); return;
            case 896: AddMakeupCode(2368); return;
            case 1152: AddMakeupCode(1984); return;
            case 1664: AddMakeupCode(2240); return;
            case 1920: AddMakeupCode(2496); return;
            case 2688: AddMakeupCode(2176); return;
            case 2944: AddMakeupCode(2432); return;
            case 3200: AddMakeupCode(2048); return;
            case 3712: AddMakeupCode(2304); return;
            case 3968: AddMakeupCode(2560); return;
        }

        // Unmatched after 12 bits: if those bits were all zero, this consumes further zero bits up
        // to and including the first one bit, at most 11 more. Since code sums every bit read, it
        // equals bitWeight >> 1, the weight of the bit just read, only when that bit is the only
        // one set. Example: 12 zeros then 0, 0, 1 end on the third pass with code 16384 and
        // bitWeight 32768, after 15 bits.
        for (int i = 0; i < 11; i++)
        {
            ReadBit();
            if (code == bitWeight >> 1)
            {
                return;
            }
        }
        // If no such one bit turned up, one more bit is consumed and the method returns with no
        // run added; over nothing but zeros, such as past the end of data, a white read therefore
        // uses 24 bits (12 + 11 + 1).
        ReadBit();
    }

    /// <summary>
    /// Black counterpart of ReadWhiteCode, testing every length from 2 through 13 with the same
    /// low-bit-first keys. A string that matches no table by 13 bits returns after consuming all 13
    /// with nothing added and the colour unchanged; there is no further scan for zero bits as in
    /// the white reader.
    /// </summary>
    private void ReadBlackCode()
    {
        ResetCode();
        ReadBit();
        ReadBit();
        // Example: reading 1 then 0 gives 1 + 0 = 1, case 1, a black terminating run of 3; reading
        // 1, 1 gives 3 and a run of 2.
        switch (code)
        {
            case 1: AddTerminatingCode(3); return;
            case 3: AddTerminatingCode(2); return;
        }

        ReadBit();
        switch (code)
        {
            case 2: AddTerminatingCode(1); return;
            case 6: AddTerminatingCode(4); return;
        }

        ReadBit();
        switch (code)
        {
            case 4: AddTerminatingCode(6); return;
            case 12: AddTerminatingCode(5); return;
        }

        ReadBit();
        if (code == 24)
        {
            AddTerminatingCode(7);
            return;
        }

        ReadBit();
        switch (code)
        {
            case 8: AddTerminatingCode(9); return;
            case 40: AddTerminatingCode(8); return;
        }

        ReadBit();
        switch (code)
        {
            case 16: AddTerminatingCode(10); return;
            case 80: AddTerminatingCode(11); return;
            case 112: AddTerminatingCode(12); return;
        }

        ReadBit();
        switch (code)
        {
            case 32: AddTerminatingCode(13); return;
            case 224: AddTerminatingCode(14); return;
        }

        ReadBit();
        if (code == 48)
        {
            AddTerminatingCode(15);
            return;
        }

        ReadBit();
        switch (code)
        {
            case 64: AddTerminatingCode(18); return;
            case 96: AddTerminatingCode(17); return;
            case 928: AddTerminatingCode(16); return;
            case 944: AddTerminatingCode(0); return;
            case 960: AddMakeupCode(64); return;
        }

        ReadBit();
        switch (code)
        {
            case 128: AddMakeupCode(1792); return;
            case 160: AddTerminatingCode(23); return;
            case 176: AddTerminatingCode(20); return;
            case 192: AddTerminatingCode(25); return;
            case 384: AddMakeupCode(1856); return;
            case 432: AddTerminatingCode(21); return;
            case 1408: AddMakeupCode(1920); return;
            case 1840: AddTerminatingCode(19); return;
            case 1856: AddTerminatingCode(24); return;
            case 1888: AddTerminatingCode(22); return;
        }

        ReadBit();
        switch (code)
        {
            // Same 12-bit value as in ReadWhiteCode: no run is added and the colour stays black.
            case 2048: return;
            case 304: AddMakeupCode(128); return;
            case 320: AddTerminatingCode(56); return;
            case 352: AddTerminatingCode(30); return;
            case 416: AddTerminatingCode(57); return;
            case 448: AddTerminatingCode(54); return;
            case 576: AddTerminatingCode(52); return;
            case 608: AddTerminatingCode(48); return;
            case 640: AddMakeupCode(2112); return;
            case 672: AddTerminatingCode(44); return;
            case 688: AddTerminatingCode(36); return;
            case 704: AddMakeupCode(384); return;
            case 816: AddTerminatingCode(28); return;
            case 832: AddTerminatingCode(60); return;
            case 864: AddTerminatingCode(40); return;
            case 896: AddMakeupCode(2368); return;
            case 1152: AddMakeupCode(1984); return;
            case 1184: AddTerminatingCode(50); return;
            case 1200: AddTerminatingCode(34); return;
            case 1328: AddTerminatingCode(26); return;
            case 1376: AddTerminatingCode(32); return;
            case 1440: AddTerminatingCode(61); return;
            case 1456: AddTerminatingCode(42); return;
            case 1632: AddTerminatingCode(62); return;
            case 1664: AddMakeupCode(2240); return;
            case 1696: AddTerminatingCode(46); return;
            case 1712: AddTerminatingCode(38); return;
            case 1920: AddMakeupCode(2496); return;
            case 2352: AddMakeupCode(192); return;
            case 2400: AddTerminatingCode(31); return;
            case 2464: AddTerminatingCode(58); return;
            case 2656: AddTerminatingCode(49); return;
            case 2688: AddMakeupCode(2176); return;
            case 2720: AddTerminatingCode(45); return;
            case 2736: AddTerminatingCode(37); return;
            case 2752: AddMakeupCode(448); return;
            case 2864: AddTerminatingCode(29); return;
            case 2912: AddTerminatingCode(41); return;
            case 2944: AddMakeupCode(2432); return;
            case 3200: AddMakeupCode(2048); return;
            case 3232: AddTerminatingCode(51); return;
            case 3248: AddTerminatingCode(35); return;
            case 3264: AddMakeupCode(320); return;
            case 3376: AddTerminatingCode(27); return;
            case 3392: AddTerminatingCode(59); return;
            case 3424: AddTerminatingCode(33); return;
            case 3488: AddMakeupCode(256); return;
            case 3504: AddTerminatingCode(43); return;
            case 3648: AddTerminatingCode(55); return;
            case 3680: AddTerminatingCode(63); return;
            case 3712: AddMakeupCode(2304); return;
            case 3744: AddTerminatingCode(47); return;
            case 3760: AddTerminatingCode(39); return;
            case 3776: AddTerminatingCode(53); return;
            case 3968: AddMakeupCode(2560); return;
        }

        ReadBit();
        switch (code)
        {
            case 1216: AddMakeupCode(1664); return;
            case 1344: AddMakeupCode(1408); return;
            case 1472: AddMakeupCode(1024); return;
            case 1600: AddMakeupCode(768); return;
            case 1728: AddMakeupCode(512); return;
            case 2368: AddMakeupCode(1280); return;
            case 2496: AddMakeupCode(896); return;
            case 2624: AddMakeupCode(640); return;
            case 2880: AddMakeupCode(1536); return;
            case 3520: AddMakeupCode(1152); return;
            case 5312: AddMakeupCode(1728); return;
            case 5440: AddMakeupCode(1472); return;
            case 5568: AddMakeupCode(1088); return;
            case 5696: AddMakeupCode(832); return;
            case 5824: AddMakeupCode(576); return;
            case 6464: AddMakeupCode(1344); return;
            case 6592: AddMakeupCode(960); return;
            case 6720: AddMakeupCode(704); return;
            case 6976: AddMakeupCode(1600); return;
            case 7616: AddMakeupCode(1216); return;
        }
    }

    /// <summary>
    /// Handles a makeup code: the length goes into makeupLength rather than linePosition, so the
    /// row position only moves once the terminating code arrives. The bound check uses the row so
    /// far plus every makeup read for this run; with lineWidth 1728, linePosition 100 and a makeup
    /// of 1664, the sum 1764 throws before anything is written.
    /// </summary>
    private void AddMakeupCode(int runLength)
    {
        makeupLength += runLength;
        // Computed in long so the sum cannot wrap around int before the comparison.
        if ((long)linePosition + makeupLength > lineWidth)
        {
            throw new Graphics.BelleTor.Imaging.FaxDecodeException("Invalid Group3 Fax Line. Invalid line width.");
        }
        if (isWhite)
        {
            WriteWhiteCode(runLength);
        }
        else
        {
            WriteBlackCode(runLength);
        }
        // Clears code for the next read and asks ContinueRun for another code of the same colour;
        // isWhite is left unchanged because the run is not finished.
        ResetCode();
        continueRun = true;
    }

    /// <summary>
    /// Finishes a run: the pending makeup total and this length move into linePosition together, so
    /// makeup 64 plus terminating 5 adds 69. No width check is made here; an overshoot is rejected
    /// by Decode at the end of the row unless input runs out first.
    /// </summary>
    private void AddTerminatingCode(int runLength)
    {
        linePosition += makeupLength + runLength;
        if (isWhite)
        {
            WriteWhiteCode(runLength);
        }
        else
        {
            WriteBlackCode(runLength);
        }
        // Resetting makeupLength and flipping the colour must follow the write, since the write
        // method was chosen by the colour of the run just finished.
        makeupLength = 0;
        isWhite = !isWhite;
    }

    /// <summary>
    /// Adds the bit at the read cursor to code with the current bitWeight, then moves the cursor to
    /// the next bit and doubles the weight. Reads never fail at the end of data: IsCurrentBitSet
    /// returns false there and inputByteIndex keeps counting past data.Length.
    /// </summary>
    private void ReadBit()
    {
        if (IsCurrentBitSet())
        {
            code += bitWeight;
        }
        inputBitIndex++;
        // After bit 7 the cursor moves to bit 0 of the next byte.
        if (inputBitIndex == 8)
        {
            inputBitIndex = 0;
            inputByteIndex++;
        }
        bitWeight <<= 1;
        codeLength++;
    }

    /// <summary>
    /// Starts a new code; each read method calls this first, and AddMakeupCode calls it before the
    /// next code of a run.
    /// </summary>
    private void ResetCode()
    {
        code = 0;
        codeLength = 0;
        bitWeight = 1;
    }

    /// <summary>
    /// Tests the bit at the read cursor with a mask from 0x80 down to 1, so bit index 0 is the most
    /// significant bit; the default branch covers index 7.
    /// </summary>
    private bool IsCurrentBitSet()
    {
        if (inputByteIndex < data.Length)
        {
            switch (inputBitIndex)
            {
                case 0:
                    return (data[inputByteIndex] & 0x80) == 128;
                case 1:
                    return (data[inputByteIndex] & 0x40) == 64;
                case 2:
                    return (data[inputByteIndex] & 0x20) == 32;
                case 3:
                    return (data[inputByteIndex] & 0x10) == 16;
                case 4:
                    return (data[inputByteIndex] & 8) == 8;
                case 5:
                    return (data[inputByteIndex] & 4) == 4;
                case 6:
                    return (data[inputByteIndex] & 2) == 2;
                default:
                    return (data[inputByteIndex] & 1) == 1;
            }
        }
        // Positions at or beyond data.Length read as zero, which lets the readers run off the end
        // without an exception and lets Decode detect exhaustion from inputByteIndex.
        return false;
    }

    /// <summary>
    /// Emits the white code for a run. Lengths below 64 use the terminating table and return; 64
    /// and above use only the makeup table indexed by runLength / 64. Each entry passes WriteBits a
    /// value whose first code bit sits at weight 4096, plus the number of bits to take from the
    /// top.
    /// </summary>
    private void WriteWhiteCode(int runLength)
    {
        if (runLength < 64)
        {
            switch (runLength)
            {
                case 0:
                    WriteBits(1696, 8);
                    return;
                case 1:
                    WriteBits(896, 6);
                    return;
                case 2:
                    WriteBits(3584, 4);
                    return;
                case 3:
                    WriteBits(4096, 4);
                    return;
                case 4:
                    WriteBits(5632, 4);
                    return;
                case 5:
                    WriteBits(6144, 4);
                    return;
                case 6:
                    WriteBits(7168, 4);
                    return;
                case 7:
                    WriteBits(7680, 4);
                    return;
                case 8:
                    WriteBits(4864, 5);
                    return;
                case 9:
                    WriteBits(5120, 5);
                    return;
                case 10:
                    WriteBits(1792, 5);
                    return;
                case 11:
                    WriteBits(2048, 5);
                    return;
                case 12:
                    WriteBits(1024, 6);
                    return;
                case 13:
                    WriteBits(384, 6);
                    return;
                case 14:
                    WriteBits(6656, 6);
                    return;
                case 15:
                    WriteBits(6784, 6);
                    return;
                case 16:
                    WriteBits(5376, 6);
                    return;
                case 17:
                    WriteBits(5504, 6);
                    return;
                case 18:
                    WriteBits(2496, 7);
                    return;
                case 19:
                    WriteBits(768, 7);
                    return;
                case 20:
                    WriteBits(512, 7);
                    return;
                case 21:
                    WriteBits(1472, 7);
                    return;
                case 22:
                    WriteBits(192, 7);
                    return;
                case 23:
                    WriteBits(256, 7);
                    return;
                case 24:
                    WriteBits(2560, 7);
                    return;
                case 25:
                    WriteBits(2752, 7);
                    return;
                case 26:
                    WriteBits(1216, 7);
                    return;
                case 27:
                    WriteBits(2304, 7);
                    return;
                case 28:
                    WriteBits(1536, 7);
                    return;
                case 29:
                    WriteBits(64, 8);
                    return;
                case 30:
                    WriteBits(96, 8);
                    return;
                case 31:
                    WriteBits(832, 8);
                    return;
                case 32:
                    WriteBits(864, 8);
                    return;
                case 33:
                    WriteBits(576, 8);
                    return;
                case 34:
                    WriteBits(608, 8);
                    return;
                case 35:
                    WriteBits(640, 8);
                    return;
                case 36:
                    WriteBits(672, 8);
                    return;
                case 37:
                    WriteBits(704, 8);
                    return;
                case 38:
                    WriteBits(736, 8);
                    return;
                case 39:
                    WriteBits(1280, 8);
                    return;
                case 40:
                    WriteBits(1312, 8);
                    return;
                case 41:
                    WriteBits(1344, 8);
                    return;
                case 42:
                    WriteBits(1376, 8);
                    return;
                case 43:
                    WriteBits(1408, 8);
                    return;
                case 44:
                    WriteBits(1440, 8);
                    return;
                case 45:
                    WriteBits(128, 8);
                    return;
                case 46:
                    WriteBits(160, 8);
                    return;
                case 47:
                    WriteBits(320, 8);
                    return;
                case 48:
                    WriteBits(352, 8);
                    return;
                case 49:
                    WriteBits(2624, 8);
                    return;
                case 50:
                    WriteBits(2656, 8);
                    return;
                case 51:
                    WriteBits(2688, 8);
                    return;
                case 52:
                    WriteBits(2720, 8);
                    return;
                case 53:
                    WriteBits(1152, 8);
                    return;
                case 54:
                    WriteBits(1184, 8);
                    return;
                case 55:
                    WriteBits(2816, 8);
                    return;
                case 56:
                    WriteBits(2848, 8);
                    return;
                case 57:
                    WriteBits(2880, 8);
                    return;
                case 58:
                    WriteBits(2912, 8);
                    return;
                case 59:
                    WriteBits(2368, 8);
                    return;
                case 60:
                    WriteBits(2400, 8);
                    return;
                case 61:
                    WriteBits(1600, 8);
                    return;
                case 62:
                    WriteBits(1632, 8);
                    return;
                // Among run lengths 0 to 63, only 63 reaches the default.
                default:
                    WriteBits(1664, 8);
                    return;
            }
        }
        // Only the quotient selects the code, so any remainder below 64 is not written here;
        // makeup lengths from the readers are multiples of 64, while the white rows in Decode pass
        // the full line width.
        switch (runLength / 64)
        {
            case 1:
                WriteBits(6912, 5);
                break;
            case 2:
                WriteBits(4608, 5);
                break;
            case 3:
                WriteBits(2944, 6);
                break;
            case 4:
                WriteBits(3520, 7);
                break;
            case 5:
                WriteBits(1728, 8);
                break;
            case 6:
                WriteBits(1760, 8);
                break;
            case 7:
                WriteBits(3200, 8);
                break;
            case 8:
                WriteBits(3232, 8);
                break;
            case 9:
                WriteBits(3328, 8);
                break;
            case 10:
                WriteBits(3296, 8);
                break;
            case 11:
                WriteBits(3264, 9);
                break;
            case 12:
                WriteBits(3280, 9);
                break;
            case 13:
                WriteBits(3360, 9);
                break;
            case 14:
                WriteBits(3376, 9);
                break;
            case 15:
                WriteBits(3392, 9);
                break;
            case 16:
                WriteBits(3408, 9);
                break;
            case 17:
                WriteBits(3424, 9);
                break;
            case 18:
                WriteBits(3440, 9);
                break;
            case 19:
                WriteBits(3456, 9);
                break;
            case 20:
                WriteBits(3472, 9);
                break;
            case 21:
                WriteBits(3488, 9);
                break;
            case 22:
                WriteBits(3504, 9);
                break;
            case 23:
                WriteBits(2432, 9);
                break;
            case 24:
                WriteBits(2448, 9);
                break;
            case 25:
                WriteBits(2464, 9);
                break;
            case 26:
                WriteBits(3072, 6);
                break;
            case 27:
                WriteBits(2480, 9);
                break;
            case 28:
                WriteBits(32, 11);
                break;
            case 29:
                WriteBits(48, 11);
                break;
            case 30:
                WriteBits(52, 11);
                break;
            case 31:
                WriteBits(36, 12);
                break;
            case 32:
                WriteBits(38, 12);
                break;
            case 33:
                WriteBits(40, 12);
                break;
            case 34:
                WriteBits(42, 12);
                break;
            case 35:
                WriteBits(44, 12);
                break;
            case 36:
                WriteBits(46, 12);
                break;
            case 37:
                WriteBits(56, 12);
                break;
            case 38:
                WriteBits(58, 12);
                break;
            case 39:
                WriteBits(60, 12);
                break;
            // Covers quotient 40 and any larger one, so a longer run is written with the quotient
            // 40 code.
            default:
                WriteBits(62, 12);
                break;
        }
    }

    /// <summary>
    /// Black counterpart of WriteWhiteCode, with the same split at 64: terminating codes below it,
    /// makeup codes chosen by runLength / 64 from 64 up.
    /// </summary>
    private void WriteBlackCode(int runLength)
    {
        if (runLength < 64)
        {
            switch (runLength)
            {
                case 0:
                    WriteBits(440, 10);
                    break;
                case 1:
                    WriteBits(2048, 3);
                    break;
                case 2:
                    WriteBits(6144, 2);
                    break;
                case 3:
                    WriteBits(4096, 2);
                    break;
                case 4:
                    WriteBits(3072, 3);
                    break;
                case 5:
                    WriteBits(1536, 4);
                    break;
                case 6:
                    WriteBits(1024, 4);
                    break;
                case 7:
                    WriteBits(768, 5);
                    break;
                case 8:
                    WriteBits(640, 6);
                    break;
                case 9:
                    WriteBits(512, 6);
                    break;
                case 10:
                    WriteBits(256, 7);
                    break;
                case 11:
                    WriteBits(320, 7);
                    break;
                case 12:
                    WriteBits(448, 7);
                    break;
                case 13:
                    WriteBits(128, 8);
                    break;
                case 14:
                    WriteBits(224, 8);
                    break;
                case 15:
                    WriteBits(384, 9);
                    break;
                case 16:
                    WriteBits(184, 10);
                    break;
                case 17:
                    WriteBits(192, 10);
                    break;
                case 18:
                    WriteBits(64, 10);
                    break;
                case 19:
                    WriteBits(412, 11);
                    break;
                case 20:
                    WriteBits(416, 11);
                    break;
                case 21:
                    WriteBits(432, 11);
                    break;
                case 22:
                    WriteBits(220, 11);
                    break;
                case 23:
                    WriteBits(160, 11);
                    break;
                case 24:
                    WriteBits(92, 11);
                    break;
                case 25:
                    WriteBits(96, 11);
                    break;
                case 26:
                    WriteBits(404, 12);
                    break;
                case 27:
                    WriteBits(406, 12);
                    break;
                case 28:
                    WriteBits(408, 12);
                    break;
                case 29:
                    WriteBits(410, 12);
                    break;
                case 30:
                    WriteBits(208, 12);
                    break;
                case 31:
                    WriteBits(210, 12);
                    break;
                case 32:
                    WriteBits(212, 12);
                    break;
                case 33:
                    WriteBits(214, 12);
                    break;
                case 34:
                    WriteBits(420, 12);
                    break;
                case 35:
                    WriteBits(422, 12);
                    break;
                case 36:
                    WriteBits(424, 12);
                    break;
                case 37:
                    WriteBits(426, 12);
                    break;
                case 38:
                    WriteBits(428, 12);
                    break;
                case 39:
                    WriteBits(430, 12);
                    break;
                case 40:
                    WriteBits(216, 12);
                    break;
                case 41:
                    WriteBits(218, 12);
                    break;
                case 42:
                    WriteBits(436, 12);
                    break;
                case 43:
                    WriteBits(438, 12);
                    break;
                case 44:
                    WriteBits(168, 12);
                    break;
                case 45:
                    WriteBits(170, 12);
                    break;
                case 46:
                    WriteBits(172, 12);
                    break;
                case 47:
                    WriteBits(174, 12);
                    break;
                case 48:
                    WriteBits(200, 12);
                    break;
                case 49:
                    WriteBits(202, 12);
                    break;
                case 50:
                    WriteBits(164, 12);
                    break;
                case 51:
                    WriteBits(166, 12);
                    break;
                case 52:
                    WriteBits(72, 12);
                    break;
                case 53:
                    WriteBits(110, 12);
                    break;
                case 54:
                    WriteBits(112, 12);
                    break;
                case 55:
                    WriteBits(78, 12);
                    break;
                case 56:
                    WriteBits(80, 12);
                    break;
                case 57:
                    WriteBits(176, 12);
                    break;
                case 58:
                    WriteBits(178, 12);
                    break;
                case 59:
                    WriteBits(86, 12);
                    break;
                case 60:
                    WriteBits(88, 12);
                    break;
                case 61:
                    WriteBits(180, 12);
                    break;
                case 62:
                    WriteBits(204, 12);
                    break;
                // Among run lengths 0 to 63, only 63 reaches the default.
                default:
                    WriteBits(206, 12);
                    break;
            }
            return;
        }
        // The entries for quotients 28 and up, including the default, use the same values as in
        // WriteWhiteCode, so these makeup codes do not depend on colour.
        switch (runLength / 64)
        {
            case 1:
                WriteBits(120, 10);
                break;
            case 2:
                WriteBits(400, 12);
                break;
            case 3:
                WriteBits(402, 12);
                break;
            case 4:
                WriteBits(182, 12);
                break;
            case 5:
                WriteBits(102, 12);
                break;
            case 6:
                WriteBits(104, 12);
                break;
            case 7:
                WriteBits(106, 12);
                break;
            case 8:
                WriteBits(108, 13);
                break;
            case 9:
                WriteBits(109, 13);
                break;
            case 10:
                WriteBits(74, 13);
                break;
            case 11:
                WriteBits(75, 13);
                break;
            case 12:
                WriteBits(76, 13);
                break;
            case 13:
                WriteBits(77, 13);
                break;
            case 14:
                WriteBits(114, 13);
                break;
            case 15:
                WriteBits(115, 13);
                break;
            case 16:
                WriteBits(116, 13);
                break;
            case 17:
                WriteBits(117, 13);
                break;
            case 18:
                WriteBits(118, 13);
                break;
            case 19:
                WriteBits(119, 13);
                break;
            case 20:
                WriteBits(82, 13);
                break;
            case 21:
                WriteBits(83, 13);
                break;
            case 22:
                WriteBits(84, 13);
                break;
            case 23:
                WriteBits(85, 13);
                break;
            case 24:
                WriteBits(90, 13);
                break;
            case 25:
                WriteBits(91, 13);
                break;
            case 26:
                WriteBits(100, 13);
                break;
            case 27:
                WriteBits(101, 13);
                break;
            case 28:
                WriteBits(32, 11);
                break;
            case 29:
                WriteBits(48, 11);
                break;
            case 30:
                WriteBits(52, 11);
                break;
            case 31:
                WriteBits(36, 12);
                break;
            case 32:
                WriteBits(38, 12);
                break;
            case 33:
                WriteBits(40, 12);
                break;
            case 34:
                WriteBits(42, 12);
                break;
            case 35:
                WriteBits(44, 12);
                break;
            case 36:
                WriteBits(46, 12);
                break;
            case 37:
                WriteBits(56, 12);
                break;
            case 38:
                WriteBits(58, 12);
                break;
            case 39:
                WriteBits(60, 12);
                break;
            default:
                WriteBits(62, 12);
                break;
        }
    }

    /// <summary>
    /// Writes count bits of value, most significant first, treating value as a 13-bit field whose
    /// top bit has weight 4096; subtracting each weight in turn tests that bit. Example:
    /// WriteBits(6144, 2) gives 6144 - 4096 = 2048, a one, then 2048 - 2048 = 0, a one;
    /// WriteBits(2048, 3) gives zero, one, zero. Bits below the ones taken are ignored, and beyond
    /// 13 bits num reaches 0, so every further bit would come out as a one.
    /// </summary>
    private void WriteBits(int value, int count)
    {
        // Weight of the first bit to emit; it halves after each bit.
        int num = 4096;
        for (int i = 0; i < count; i++)
        {
            int num2 = value - num;
            if (num2 >= 0)
            {
                value = num2;
                WriteOneBit();
            }
            else
            {
                WriteZeroBit();
            }
            num >>= 1;
        }
    }

    /// <summary>
    /// Sets the bit at the write cursor by OR-ing a mask from 0x80 down to 1 and then advances.
    /// Other bits of the byte are kept, which is why zero bits can simply be skipped.
    /// </summary>
    private void WriteOneBit()
    {
        // Raises FaxDecodeException when the cursor is outside output, so a buffer too small for
        // the codes stops decoding at the first one bit that does not fit.
        if (outputByteIndex < 0 || outputByteIndex >= output.Length)
        {
            throw new Graphics.BelleTor.Imaging.FaxDecodeException("Invalid Group3 Fax Data. Output buffer too small.");
        }
        switch (outputBitIndex)
        {
            case 0:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 0x80);
                outputBitIndex++;
                break;
            case 1:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 0x40);
                outputBitIndex++;
                break;
            case 2:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 0x20);
                outputBitIndex++;
                break;
            case 3:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 0x10);
                outputBitIndex++;
                break;
            case 4:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 8);
                outputBitIndex++;
                break;
            case 5:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 4);
                outputBitIndex++;
                break;
            case 6:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 2);
                outputBitIndex++;
                break;
            // Bit 7 fills the byte, so the cursor moves to bit 0 of the next one.
            default:
                output[outputByteIndex] = (byte)(output[outputByteIndex] | 1);
                outputByteIndex++;
                outputBitIndex = 0;
                break;
        }
    }

    /// <summary>
    /// Writes a zero by moving the cursor only; the target bit keeps whatever value output already
    /// held there.
    /// </summary>
    private void WriteZeroBit()
    {
        outputBitIndex++;
        if (outputBitIndex == 8)
        {
            outputBitIndex = 0;
            outputByteIndex++;
        }
    }
}
