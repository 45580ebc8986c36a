/*
 * Shared imaging core types: small numbered enums, delegates that act on two or three pixel
 * accessors at once, factory contracts, a configuration visitor, a byte-span block processor and
 * basic image info.
 */
using System;

namespace Imaging.Core
{
    internal enum CoreKindA
    {
        Value0 = 0,

        Value1 = 1
    }

    /// <summary>
    /// Each pixel type must be an unmanaged struct that implements IPixel of itself, and the two
    /// accessors may use different pixel types.
    /// </summary>
    internal delegate void PixelAction2<TPixel1, TPixel2>(
        guo<TPixel1> pixelAccessor1,
        guo<TPixel2> pixelAccessor2)
        where TPixel1 : unmanaged, Pixels.IPixel<TPixel1>
        where TPixel2 : unmanaged, Pixels.IPixel<TPixel2>;

    internal delegate void PixelAction3<TPixel1, TPixel2, TPixel3>(
        guo<TPixel1> pixelAccessor1,
        guo<TPixel2> pixelAccessor2,
        guo<TPixel3> pixelAccessor3)
        where TPixel1 : unmanaged, Pixels.IPixel<TPixel1>
        where TPixel2 : unmanaged, Pixels.IPixel<TPixel2>
        where TPixel3 : unmanaged, Pixels.IPixel<TPixel3>;

    internal enum CoreKindB
    {
        Value0 = 0,

        Value1 = 1,

        Value2 = 2,

        Value3 = 3
    }

    /// <summary>
    /// IFactory is covariant in T, so a factory of a derived class can stand where a factory of its
    /// base class is expected.
    /// </summary>
    internal interface IFactory<out T>
        where T : class
    {
        T Create();
    }

    internal interface IFactoryBase
    {
        IFactoryBase Create();
    }

    internal interface IVisitor
    {
        void Configure(gse configuration);
    }

    internal interface IBlockSource
    {
        byte Control { get; }

        void Process(System.ReadOnlySpan<byte> source, System.Span<byte> destination);
    }

    internal interface IImageInfo
    {
        Media.hxo PixelType { get; }

        int Width { get; }

        int Height { get; }

        Imaging.Metadata.Modes.hoq Metadata { get; }
    }

    internal enum CoreKindC
    {
        Value0 = 0,

        Value1 = 1
    }
}
