/*
 * Drives a deflate compressor as a small state machine. Input goes to the DeflaterEngine, whose
 * output collects in a shared PendingBuffer that Deflate copies into the caller's array. Unless
 * raw mode is chosen, the first Deflate call writes a two-byte zlib header, and finishing appends
 * the input's Adler-32 big-endian. The expected order is SetInput, repeated Deflate calls, then
 * RequestFinish or Finish followed by more Deflate calls. Reset returns the writer to its starting
 * state for reuse.
 */
namespace Compression
{
    using System;

    internal class DeflateWriter
    {
        internal DeflateWriter(int level) : this(level, false)
        {
        }

        internal DeflateWriter(int level, bool noZlibHeaderOrFooter)
        {
            // Level -1 maps to 6; anything else outside 0 to 9 throws.
            if (level == DefaultLevel)
            {
                level = 6;
            }
            else if (level < MinLevel || level > MaxLevel)
            {
                throw new ArgumentOutOfRangeException("lvl");
            }
            // The buffer and engine must exist before SetStrategy and SetLevel run, because both
            // forward to the engine.
            pending = new PendingBuffer();
            engine = new DeflaterEngine(pending);
            this.noZlibHeaderOrFooter = noZlibHeaderOrFooter;
            SetStrategy(DeflateStrategy.Default);
            SetLevel(level);
            Reset();
        }

        internal void Reset()
        {
            // Raw mode starts in BusyState, so Deflate skips the header.
            state = (noZlibHeaderOrFooter ? BusyState : InitState);
            totalOut = 0;
            pending.Reset();
            engine.Reset();
        }

        internal void RequestFinish()
        {
            // Sets only the flushing bit. The next Deflate call drains the engine and pads the
            // output, then drops back to BusyState.
            state |= IsFlushing;
        }

        internal void Finish()
        {
            // Sets both bits. From then on SetInput throws, and Deflate ends the stream with the
            // trailer.
            state |= (IsFlushing | IsFinishing);
        }

        internal void SetInput(byte[] input, int offset, int count)
        {
            if ((state & IsFinishing) != 0)
            {
                throw new InvalidOperationException("finish()/end() already called");
            }
            engine.SetInput(input, offset, count);
        }

        internal void SetLevel(int level)
        {
            if (level == DefaultLevel)
            {
                level = 6;
            }
            else if (level < MinLevel || level > MaxLevel)
            {
                throw new ArgumentOutOfRangeException("lvl");
            }
            // The engine is told only when the level actually changes.
            if (this.level != level)
            {
                this.level = level;
                engine.SetLevel(level);
            }
        }

        internal void SetStrategy(DeflateStrategy strategy)
        {
            engine.Strategy = strategy;
        }

        internal int Deflate(byte[] output)
        {
            return Deflate(output, 0, output.Length);
        }

        internal int Deflate(byte[] output, int offset, int length)
        {
            int num = length;
            if (state == ClosedState)
            {
                throw new InvalidOperationException("Deflater closed");
            }
            // Any state below BusyState means the header is still unwritten. Flag bits 4 and 8 may
            // already be set, and the assignment after the header keeps them.
            if (state < BusyState)
            {
                // (8 + 112) << 8 puts 0x78 in the high byte. For level 6 the flags are (6 - 1) >>
                // 1 = 2, giving 0x7880 = 30848. Since 30848 % 31 = 3, adding 28 yields 0x789C.
                int header = Deflated + 112 << 8;
                // Level 0 gives -1 and level 9 gives 4; both clamp to 3.
                int levelFlags = level - 1 >> 1;
                if (levelFlags < 0 || levelFlags > 3)
                {
                    levelFlags = 3;
                }
                header |= levelFlags << 6;
                if ((state & IsSetDict) != 0)
                {
                    header |= 32;
                }
                // Raises the header to the next multiple of 31, as the zlib check bits require.
                header += 31 - header % 31;
                pending.WriteShortMsb(header);
                if ((state & IsSetDict) != 0)
                {
                    int adler = engine.Adler;
                    engine.ResetAdler();
                    pending.WriteShortMsb(adler >> 16);
                    pending.WriteShortMsb(adler & 65535);
                }
                state = BusyState | (state & (IsFlushing | IsFinishing));
            }
            // Each pass first copies whatever is pending into output. It stops when output is full
            // or the stream is finished, and otherwise asks the engine for more.
            while (true)
            {
                int count = pending.Flush(output, offset, length);
                offset += count;
                totalOut += count;
                length -= count;
                if (length == 0 || state == FinishedState)
                {
                    break;
                }
                // When the engine returns false, the state picks the next step; in BusyState
                // control goes back to the caller for more input.
                if (!engine.Deflate((state & IsFlushing) != 0, (state & IsFinishing) != 0))
                {
                    if (state == BusyState)
                    {
                        break;
                    }
                    if (state == FlushingState)
                    {
                        if (level != MinLevel)
                        {
                            // Writes the 10-bit value 2 enough times to cover 8 bits plus the
                            // padding to the next byte. With 3 bits pending, -3 & 7 = 5, so i
                            // starts at 13 and two writes run. This is skipped at level 0.
                            for (int i = 8 + (-pending.BitCount & 7); i > 0; i -= 10)
                            {
                                pending.WriteBits(2, 10);
                            }
                        }
                        // Clearing the flush bit means each RequestFinish causes one flush.
                        state = BusyState;
                    }
                    else if (state == FinishingState)
                    {
                        // The trailer must start on a byte boundary.
                        pending.AlignToByte();
                        if (!noZlibHeaderOrFooter)
                        {
                            int adler = engine.Adler;
                            pending.WriteShortMsb(adler >> 16);
                            pending.WriteShortMsb(adler & 65535);
                        }
                        // The next loop pass still copies the trailer out before the FinishedState
                        // check breaks. If output fills first, later calls keep draining it.
                        state = FinishedState;
                    }
                }
            }
            // num - length is the number of bytes written into output.
            return num - length;
        }

        internal static int MaxLevel = 9;

        internal static int DefaultLevel = -1;

        internal static int MinLevel = 0;

        internal static int Deflated = 8;

        private static int IsSetDict = 1;

        private static int IsFlushing = 4;

        private static int IsFinishing = 8;

        /// <summary>
        /// State values combine flags: FlushingState is BusyState | IsFlushing (20), FinishingState
        /// adds IsFinishing (28), and FinishedState adds 2 more (30).
        /// </summary>
        private static int InitState = 0;

        private static int BusyState = 16;

        private static int FlushingState = 20;

        private static int FinishingState = 28;

        private static int FinishedState = 30;

        private static int ClosedState = 127;

        private int level;

        private bool noZlibHeaderOrFooter;

        private int state;

        private int totalOut;

        private PendingBuffer pending;

        private DeflaterEngine engine;
    }
}
