/*
 * Point mapping contracts: a provider exposes a mapper and whether it is efficient, and a
 * transformer also splits a scalar into an array of scalars.
 */
using App.Operations;

namespace Imaging.PointMapping
{
    internal interface IPointMapProvider
    {
        IPointMapper PointMap { get; }

        bool HasEfficientPointMap { get; }
    }

    internal interface IPointMapTransformer : IPointMapProvider
    {
        Org.BouncyCastle.Math.anj[] DecomposeScalar(Org.BouncyCastle.Math.anj k);
    }
}
