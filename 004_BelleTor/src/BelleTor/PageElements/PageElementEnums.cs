/*
 * Enumerates page element options: whether spacing is measured from margins or edges, how an
 * animation repeats, border weights, and list numbering styles.
 */
namespace BelleTor.PageElements
{
    internal enum SpacingBasis
    {
        Margins,
        Edges
    }

    internal enum AnimationLoop
    {
        None,
        Loop,
        Bounce
    }

    internal enum BorderWeight
    {
        None,
        Thin,
        Medium,
        Thick
    }

    internal enum ListNumberingStyle
    {
        Numeric,
        AlphabeticLowerCase,
        AlphabeticUpperCase,
        ShortenedAlphabeticLowerCase,
        ShortenedAlphabeticUpperCase,
        RomanLowerCase,
        RomanUpperCase,
        None
    }
}
