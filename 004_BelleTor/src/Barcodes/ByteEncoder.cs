/*
 * Writes a byte array into a CodeWordBuffer as length-prefixed byte runs, where every codeword,
 * prefix included, is scrambled by a value derived from its position in the buffer. EncodeBytes
 * takes one of four paths: with or without tilde parsing, and either a direct write when the data
 * fits NoOfDCW (or size is not enforced) or a chunked write that calls MoveToOverflow between
 * chunks. In the tilde paths, "~1" and "~2" sequences split the input into runs, each written by
 * WriteByteRun. The plain chunked path recurses into EncodeBytes for every chunk. Scheme state
 * (CurrentEncoding, LatchEncoding, SwitchEncoding) and capacity state (IsCalculated, NoOfDCW,
 * IsBaseEncoding) come from EncoderBase and persist across calls.
 */
using System;

namespace Barcodes
{
    class ByteEncoder : EncoderBase
    {

        /// <summary>
        /// Forwards every argument to EncoderBase. The base takes them in a different order (size,
        /// encoding, calculated, baseEncoding, flag) from the one this constructor lists.
        /// </summary>
        internal ByteEncoder(int size, bool baseEncoding, bool calculated, int encoding, bool flag) : base(size, encoding, calculated, baseEncoding, flag)
        {
        }

        /// <summary>
        /// Appends the encoded form of data to codeWords and returns the buffer to keep using.
        /// After an overflow, that is the buffer returned by MoveToOverflow or FlushToOverflow
        /// rather than the one passed in, so callers must continue with the return value. flush is
        /// only consulted on the direct path without tilde parsing.
        /// </summary>
        internal CodeWordBuffer EncodeBytes(byte[] data, bool flush, bool parseTilde, CodeWordBuffer codeWords, int option)
        {
          
            // positionOffset shifts the position term of the scrambling formula: 5 when
            // IsCalculated, 1 otherwise. Only the non-tilde direct path below reads it; tilde runs
            // go through WriteByteRun with their own flag.
            int positionOffset = 0;
            if (IsCalculated)
                positionOffset = 5;
            else
                positionOffset = 1;

            if (parseTilde)
            {

                // The direct path applies when size is not enforced, or when the data plus six
                // reserve codewords fits under NoOfDCW - 4. Example: NoOfDCW 44 with 4 codewords
                // used and 30 bytes gives 30 + 6 + 4 = 40 <= 40, so it fits; 31 bytes would take
                // the chunked branch.
                if (!IsCalculated || data.Length + 2 + 1 + 3 + codeWords.Count <= NoOfDCW - 4)
                {

                    // start marks the first byte not yet written. The bytes from start up to a
                    // tilde sequence form the next byte run.
                    int start = 0;
                   
                    for (int index = 0; index < data.Length; index++)
                    {
                        // "~1" (bytes 126 then 49) becomes codeword 232. Example: "AB~1CD" writes
                        // a run of "AB", then 232, then a run of "CD", each run with its own
                        // length prefix.
                        if (data[index] == 126 && index < data.Length - 1 && data[index + 1] == 49)
                        {
                            // Nothing is pending, because the sequence is at the front or directly
                            // after another sequence, so only 232 is added and start skips the two
                            // tilde bytes.
                            if (index == 0 || start == index)
                            {
                                if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                    LatchEncoding(CurrentEncoding, codeWords);

                                codeWords.Add(232);

                                // Together with the loop increment, this moves past both bytes of
                                // "~1".
                                index++;
                                start += 2;
                            }

                            else
                            {
                                byte[] segment = new byte[index - start];

                                if (segment.Length > 0)
                                {
                                    Array.Copy(data, start, segment, 0, index - start);
                                    // Pending bytes before the sequence are written first so the
                                    // data keeps its order around the 232.
                                    WriteByteRun(segment, false, codeWords);
                                }

                                if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                    LatchEncoding(CurrentEncoding, codeWords);
                         

                                codeWords.Add(232);
                         
                                // Resume right after the two-byte sequence.
                                start = index + 2;
                                index++;
                            }
                        }

                        else if (data[index] == 126 && index < data.Length - 1 && data[index + 1] == 50 && index + 8 <= data.Length)
                        {
                            // "~2" needs six more bytes (index + 8 <= length); a shorter tail is
                            // left in place and later written as ordinary bytes. Here no bytes are
                            // pending, so only the scheme is settled before the six bytes go to
                            // AppendEci.
                            if (index == 0 || index == start)
                            {
                                if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                    LatchEncoding(CurrentEncoding, codeWords);

                            }
                            else
                            {
                                byte[] segment = new byte[index - start];

                                if (segment.Length > 0)
                                {
                                    Array.Copy(data, start, segment, 0, index - start);
                                    WriteByteRun(segment, false, codeWords);
                                }

                                if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                    LatchEncoding(CurrentEncoding, codeWords);

                            }

                            // The six bytes after "~2", positions index + 2 up to index + 8, are
                            // handed to AppendEci and are not written as data.
                            AppendEci(data, index + 2, index + 8, codeWords);

                            // start jumps past all eight bytes, and index += 7 plus the loop
                            // increment lands on the same place. Example: a sequence at 3 resumes
                            // at 11.
                            start = index + 8;
                            index += 7;
                        }
                    }

                    // Writes whatever follows the last tilde sequence, or the whole input when
                    // none was found.
                    if (start < data.Length)
                    {
                        byte[] rest = new byte[data.Length - start];

                        Array.Copy(data, start, rest, 0, data.Length - start);
                        WriteByteRun(rest, false, codeWords);
                    }

                    // In the tilde paths, the buffer is flushed whenever IsBaseEncoding is set,
                    // regardless of flush.
                    if (IsBaseEncoding)
                        codeWords = FlushToOverflow(codeWords);
                }
                else
                {
                    // Chunk size is the free space minus 11 reserved codewords. Example: NoOfDCW
                    // 44 with 4 used gives 29 bytes per chunk. A size below one means not even the
                    // first chunk fits.
                    int maxLength = NoOfDCW - codeWords.Count - 3 - 4 - 4;
                  

                    if(maxLength <= 0)
                    {
                        throw new BarcodeException("Invalid symbol size for overflow.");
                      
                    }
                    // sizeleft starts one chunk above the data length because the loop subtracts
                    // maxLength before its first use, so on each pass it equals the bytes not yet
                    // taken. Example: 70 bytes with maxLength 29 give chunks of 29 from 0, 29 from
                    // 29, then 12 from 58; level then reaches 87 and the loop stops.
                    int sizeleft = data.Length + maxLength;
                    // level is the offset in data where the next chunk starts.
                    int level = 0;

                    do
                    {
                        // Every chunk after the first goes into the buffer returned by
                        // MoveToOverflow. An empty buffer at this point raises the overflow error
                        // instead.
                        if (level != 0)
                        {
                            if (codeWords.Count == 0)
                            {
                                throw new BarcodeException("Invalid symbol size for overflow.");
                        
                            }
                            codeWords = MoveToOverflow(codeWords);
                        }
                        sizeleft = sizeleft - maxLength;

                        byte[] chunk;

                        // A full chunk of maxLength bytes; the else branch takes the shorter
                        // remainder. maxLength stays as computed from the buffer before the loop,
                        // so later chunks keep that size even when the new buffer has more room.
                        if (sizeleft >= maxLength)
                        {
                            chunk = new byte[maxLength];
                            Array.Copy(data, level, chunk, 0, maxLength);

                            int start = 0;
                            // bresult is passed as the calculated flag of WriteByteRun, so runs
                            // written from chunks use a position offset of 5.
                            bool bresult = true;
                           
                            for (int index = 0; index < chunk.Length; index++)
                            {
                                // Same "~1" handling as the direct path, applied to indices within
                                // the chunk.
                                if (chunk[index] == 126 && index < chunk.Length - 1 && chunk[index + 1] == 49)
                                {
                                    if (index == 0 || start == index)
                                    {
                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);

                                        codeWords.Add(232);

                                        index++;
                                        start += 2;
                                    }
                                    else
                                    {
                                        byte[] segment = new byte[index - start];

                                        if (segment.Length > 0)
                                        {
                                            Array.Copy(chunk, start, segment, 0, index - start);
                                            WriteByteRun(segment, bresult, codeWords);
                                        }

                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);
                 

                                        codeWords.Add(232);
            

                                        start = index + 2;
                                        index++;
                                    }
                                }
                                else if (chunk[index] == 126 && index < chunk.Length - 1 && chunk[index + 1] == 50 && index + 7 <= chunk.Length)
                                {
                                    if (index == 0 || index == level)
                                    {
                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);

                                    }
                                    else
                                    {
                                        byte[] segment = new byte[index - start];

                                        if (segment.Length > 0)
                                        {
                                            Array.Copy(chunk, start, segment, 0, index - start);
                                            WriteByteRun(segment, bresult, codeWords);
                                        }

                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);

                                    }
                    
                                    // When the chunk ends before the six bytes do, only the bytes
                                    // up to the chunk end go to AppendEci. start still moves eight
                                    // past the sequence, so the chunk's tail write below is
                                    // skipped.
                                    if (chunk.Length > index + 7)
                                    {
                                        AppendEci(chunk, index + 2, index + 8, codeWords);

                                        start = index + 8;
                                        index += 7;
                                    }
                                    else
                                    {

                                        AppendEci(chunk, index + 2, chunk.Length, codeWords);

                                        start = index + 8;
                                        index += 7;
                                    }
                                    
                                }
                            }

                            // Writes the part of the chunk after its last tilde sequence.
                            if (start < chunk.Length)
                            {
                                byte[] rest = new byte[chunk.Length - start];

                                Array.Copy(chunk, start, rest, 0, chunk.Length - start);
                                WriteByteRun(rest, bresult, codeWords);
                            }

                        }
                        else
                        {
                            // Last, shorter chunk: sizeleft holds the number of bytes left after
                            // level.
                            chunk = new byte[sizeleft];
                            Array.Copy(data, level, chunk, 0, sizeleft);

                            int start = 0;
                            bool bresult = true;

                            for (int index = 0; index < chunk.Length; index++)
                            {
                                if (chunk[index] == 126 && index < chunk.Length - 1 && chunk[index + 1] == 49)
                                {
                                    if (index == 0 || start == index)
                                    {
                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);

                                        codeWords.Add(232);

                                        index++;
                                        start += 2;
                                    }
                                    else
                                    {
                                        byte[] segment = new byte[index - start];

                                        if (segment.Length > 0)
                                        {
                                            Array.Copy(chunk, start, segment, 0, index - start);
                                            WriteByteRun(segment, bresult, codeWords);
                                        }

                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);


                                        codeWords.Add(232);


                                        start = index + 2;
                                        index++;
                                    }
                                }
                                else if (chunk[index] == 126 && index < chunk.Length - 1 && chunk[index + 1] == 50 && index + 7 <= chunk.Length)
                                {   
                                    if (index == 0 || index == level)
                                    {
                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);

                                    }
                                    else
                                    {
                                        byte[] segment = new byte[index - start];

                                        if (segment.Length > 0)
                                        {
                                            Array.Copy(chunk, start, segment, 0, index - start);
                                            WriteByteRun(segment, bresult, codeWords);
                                        }

                                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ascii)
                                            LatchEncoding(CurrentEncoding, codeWords);

                                    }

                                    // Same handling of the bytes after "~2" as in the full-chunk
                                    // branch, bounded by the chunk end.
                                    if (chunk.Length >= index + 7)
                                    {

                                        AppendEci(chunk, index + 2, index + 8, codeWords);
                                        start = index + 8;
                                        index += 7;
                                    }
                                    else
                                    {
                                        AppendEci(chunk, index + 2, chunk.Length, codeWords);
                                        start = index + 8;
                                        index += 7;
                                    }
                                    
                                }
                            }

                            if (start < chunk.Length)
                            {
                                byte[] rest = new byte[chunk.Length - start];

                                Array.Copy(chunk, start, rest, 0, chunk.Length - start);
                                WriteByteRun(rest, bresult, codeWords);
                            }

                        }
                    // Advance to the next chunk; the loop ends once the offset reaches or passes
                    // the end of data.
                    level +=maxLength;

                    if (level >= data.Length)
                        break;
                    } while (true) ;

                    // Only the buffer holding the last chunk is flushed here, and only when
                    // IsBaseEncoding is set.
                    if (IsBaseEncoding)
                        codeWords = FlushToOverflow(codeWords);
                }
            }
            else
            {
                // Without tilde parsing, the reserve is three codewords. Example: NoOfDCW 44 with
                // 4 used allows up to 33 bytes, since 33 + 3 + 4 = 40.
                if (!IsCalculated || data.Length + 2 + 1 + codeWords.Count <= NoOfDCW - 4)
                {

                    // The scheme calls are skipped when the current scheme is already Ebcdic.
                    if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ebcdic)
                    {
                        LatchEncoding(CurrentEncoding, codeWords);
                        SwitchEncoding(Enumerations.ISO15434EncodationSchemes.Ebcdic, codeWords);
                    }

                    int length = data.Length;

                    // Lengths below 250 take one prefix codeword; longer ones take two: length /
                    // 250 + 249 and length % 250. Example: 600 bytes give 251 and 100 before
                    // scrambling.
                    if (length < 250)
                    {
                        // Scrambling: 149 times the position, modulo 255, plus 1 gives a value
                        // from 1 to 255 that is added to the plain value. Example: with 3
                        // codewords used and offset 1, 149 * 4 = 596, 596 % 255 = 86, plus 1 is
                        // 87. A length of 10 is then written as 97, while a byte of 200 gives 287
                        // - 256 = 31.
                        int value = 149 * (codeWords.Count + positionOffset) % 255 + 1;
                        value = value + length;
                        if (value <= 255)
                            codeWords.Add((byte)value);
                        else
                            codeWords.Add((byte)(value - 256));

                    }
                    else
                    {
                        int prefix = (int)(length / 250) + 249;
                        int value = 149 * (codeWords.Count + positionOffset) % 255 + 1;

                        value = value + prefix;
                        if (value <= 255)
                            codeWords.Add((byte)value);
                        else
                            codeWords.Add((byte)(value - 256));

                        prefix = length % 250;
                        // Recomputed because the first prefix codeword moved the position on by
                        // one.
                        value = 149 * (codeWords.Count + positionOffset) % 255 + 1;

                        value = value + prefix;
                        if (value <= 255)
                            codeWords.Add((byte)value);
                        else
                            codeWords.Add((byte)(value - 256));
                    }

                    // Each data byte is scrambled against its own position, since Count grows with
                    // every Add.
                    for (int index = 0; index < length; index++)
                    {
                        int value = 149 * (codeWords.Count + positionOffset) % 255 + 1;
                        value = value + data[index];
                        if (value <= 255)
                            codeWords.Add((byte)value);
                        else
                            codeWords.Add((byte)(value - 256));
                    }

                    // Only this path checks flush. The chunked branch below passes false to its
                    // recursive calls and flushes once at the end.
                    if (IsBaseEncoding && flush)
                        codeWords = FlushToOverflow(codeWords);
                }
                else
                {
                    // Chunk size is the free space minus 7 reserved codewords. Example: NoOfDCW 44
                    // with 4 used gives 33 bytes per chunk; a value of zero or less means not even
                    // one chunk fits.
                    int maxLength = NoOfDCW - codeWords.Count - 3 - 4;

                    if (maxLength <= 0)
                    {
                        throw new BarcodeException("Invalid symbol size for overflow.");
                    }

                    // Same chunk bookkeeping as the tilde branch: after each subtraction, sizeleft
                    // is the number of bytes not yet taken.
                    int sizeleft = data.Length + maxLength;

                    int level = 0;

                    do
                    {

                        if (level != 0)
                        {
                            if (codeWords.Count == 0)
                            {
                                throw new BarcodeException("Invalid symbol size for overflow.");
                            }
                            codeWords = MoveToOverflow(codeWords);
                        }
                        sizeleft = sizeleft - maxLength;
                        byte[] chunk;

                        if (sizeleft >= maxLength)
                        {
                            chunk = new byte[maxLength];
                            Array.Copy(data, level, chunk, 0, maxLength);

                            // Each chunk is encoded by a recursive call with flush false, so it
                            // passes the capacity check again against the buffer it now writes to.
                            codeWords = EncodeBytes(chunk, false, parseTilde, codeWords, option);
                        }
                        else
                        {
                            chunk = new byte[sizeleft];
                            Array.Copy(data, level, chunk, 0, sizeleft);

                            codeWords = EncodeBytes(chunk, false, parseTilde, codeWords, option);
                        }
                        level += maxLength;

                    } while (level < data.Length);
                    
                    // The final buffer is flushed once, after all chunks are written.
                    if (IsBaseEncoding)
                        codeWords = FlushToOverflow(codeWords);
                }
            }

            return codeWords;
        }

        /// <summary>
        /// Writes one length-prefixed, scrambled byte run, entering Ebcdic first if needed. It uses
        /// the same arithmetic as the non-tilde direct path, without a capacity check or flush.
        /// calculated, rather than IsCalculated, picks the position offset of 5 or 1.
        /// </summary>
        private void WriteByteRun(byte[] data, bool calculated, CodeWordBuffer codeWords)
        {
            int positionOffset = 0;
            if (calculated)
                positionOffset = 5;
            else
                positionOffset = 1;

            if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Ebcdic)
            {
                LatchEncoding(CurrentEncoding, codeWords);
                SwitchEncoding(Enumerations.ISO15434EncodationSchemes.Ebcdic, codeWords);
            }

            int length = data.Length;

            // Example: 300 bytes give prefix codewords 250 and 50 before scrambling.
            if (length < 250)
            {
                int value = 149 * (codeWords.Count + positionOffset) % 255 + 1;
                value = value + length;
                if (value <= 255)
                    codeWords.Add((byte)value);
                else
                    codeWords.Add((byte)(value - 256));
            }
            else
            {
                int prefix = (int)(length / 250) + 249;
                int value = 149 * (codeWords.Count + positionOffset) % 255 + 1;

                value = value + prefix;
                if (value <= 255)
                    codeWords.Add((byte)value);
                else
                    codeWords.Add((byte)(value - 256));

                prefix = length % 250;
                value = 149 * (codeWords.Count + positionOffset) % 255 + 1;

                value = value + prefix;
                if (value <= 255)
                    codeWords.Add((byte)value);
                else
                    codeWords.Add((byte)(value - 256));
            }

            for (int index = 0; index < length; index++)
            {
                int value = 149 * (codeWords.Count + positionOffset) % 255 + 1;

                value = value + data[index];
                // The sum is at most 510, so subtracting 256 keeps every written value in 0 to 254
                // when it passes 255.
                if (value <= 255)
                    codeWords.Add((byte)value);
                else
                    codeWords.Add((byte)(value - 256));
            }
        }
    }
}
