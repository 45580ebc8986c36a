/*
 * Inline fixed-size buffers for JPEG decoding, with the contracts for a decoded frame, which has
 * to be disposed, and for its components' blocks, sampling values and quantization table index.
 */
namespace Imaging.Jpeg.Decoding
{
    /// <summary>
    /// Five blocks held inline in one value; their declared sizes add to 256 + 144 + 76 + 256 + 256
    /// = 988 bytes, and Length is a separate constant.
    /// </summary>
    internal struct JpegBuffers
    {
        public const int Length = 1024;

        public BufferDataA BufferA;

        public BufferDataB BufferB;

        public BufferDataC BufferC;

        public BufferDataD BufferD;

        public BufferDataE BufferE;

        /// <summary>
        /// StructLayout Size reserves 256 bytes although only Element is declared; the bytes after
        /// Element are reached only through its address, and UnsafeValueType marks the struct as
        /// holding an array that can be overrun.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 256)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct BufferDataD
        {
            public byte Element;
        }

        /// <summary>
        /// Same 256-byte layout as BufferDataD.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 256)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct BufferDataE
        {
            public byte Element;
        }

        /// <summary>
        /// 144 bytes with a ulong Element, room for 18 ulongs (144 / 8).
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 144)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct BufferDataB
        {
            public ulong Element;
        }

        /// <summary>
        /// 76 bytes with an int Element, room for 19 ints (76 / 4).
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 76)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct BufferDataC
        {
            public int Element;
        }

        /// <summary>
        /// Same 256-byte layout as BufferDataD and BufferDataE.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 256)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct BufferDataA
        {
            public byte Element;
        }
    }

    internal interface IJpegComponent
    {
        int Index { get; }

        Imaging.Core.gvd SizeInBlocks { get; }

        Imaging.Core.gvd SamplingFactors { get; }

        Imaging.Core.gvd SubSamplingDivisors { get; }

        int QuantizationTableIndex { get; }

        Buffers.hve<ev.ild> SpectralBlocks { get; }
    }

    /// <summary>
    /// A frame is IDisposable, so whoever holds it disposes it once its components and tables are
    /// no longer read.
    /// </summary>
    internal interface IJpegFrame : System.IDisposable
    {
        SixLabors.ImageSharp.Formats.Jpeg.Components.Decoder.imq ColorSpace { get; }

        IJpegComponent[] Components { get; }

        ev.ilf[] QuantizationTables { get; }
    }
}
