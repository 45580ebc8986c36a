using Core.BelleTor.IO;

namespace Core.BelleTor.Merger
{

    /// <summary>
    /// None is 0, so an unset PortfolioMode means None.
    /// </summary>
    internal enum PortfolioMode { None, Package, AdobePortfolio }

    internal enum ThreeDFormat
    {
        /// <summary>
        /// Indicates the PRC 3D embedding format.
        /// </summary>
        Prc,

        /// <summary>
        /// Indicates the U3D 3D embeddng format.
        /// </summary>
        U3D
    }

    internal enum ImageFormat
    {
        Jpeg,
        Png
    }

    /// <summary>
    /// Unknown is last, so default(FontKind) is TrueType; an unset value must not be read as
    /// Unknown.
    /// </summary>
    internal enum FontKind
    {
        TrueType,
        Type0,
        Type1,
        Type3,
        Unknown
    }

    internal enum ColorMode
    {
        Mono,
        GrayScale,
        Rgb,
        Indexed,
        Cmyk
    }
}
