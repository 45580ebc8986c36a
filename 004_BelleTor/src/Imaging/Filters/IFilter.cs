/*
 * Filter contracts: a filter with a radius and a value at a position that it applies to a pixel
 * sink, a sink that takes a struct filter by read-only reference, and a destination that gives a
 * size and maps points.
 */
using System;

namespace Imaging.Filters
{
    internal interface IFilter
    {
        float Radius { get; }

        float GetValue(float x);

        void ApplyTo<TPixel>(IFilterSink<TPixel> sink) where TPixel : unmanaged, Pixels.IPixel<TPixel>;
    }

    internal interface IFilterSink<TPixel> : System.IDisposable, Disposal.IDisposableSource<TPixel>
        where TPixel : unmanaged, Pixels.IPixel<TPixel>
    {
        void ApplyTo<TFilter>(in TFilter filter) where TFilter : struct, IFilter;
    }

    internal interface IFilterDestination
    {
        Imaging.Core.gvd DestinationSize { get; }

        Imaging.Core.gux Transform(Imaging.Core.gux point);
    }
}
