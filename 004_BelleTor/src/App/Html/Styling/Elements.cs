/*
 * Represents parsed CSS property values as small typed objects, one class per kind of value,
 * mostly derived from ValueBase. Each font class overrides one accessor of FontValueBase to return
 * itself. Each list-style class overrides one of ListStyleBase's three accessors, which return
 * null by default. A caller holding a base reference can therefore ask for a specific kind and get
 * either the object or null, without casting. Length-bearing classes pair a Length2 quantity with
 * boolean flags and a LengthUnit that say how to read it. The flags start false and are set after
 * construction, so the constructor argument alone does not say which reading applies.
 */
using Core.BelleTor.PageElements.Html;
using HtmlElements;
using Units;

namespace App.Html.Styling
{
    /// <summary>
    /// A line-height value whose Length2 can be read as a length in the given unit, a percentage or
    /// a plain number, or is overridden by the normal keyword; setting one flag does not clear the
    /// others, so readers must pick an order in which to test them.
    /// </summary>
    internal class LineHeightValue : FontValueBase
    {
        private bool percentage = false;

        private bool number = false;

        /// <summary>
        /// Set only by the constructor; later changes go through the flags and Length, never
        /// through this quantity.
        /// </summary>
        private Length2 value;

        private bool normal = false;

        /// <summary>
        /// Holds the default LengthUnit value until the Length setter is called.
        /// </summary>
        private LengthUnit length;

        internal LineHeightValue(Length2 value)
        {
            this.value = value;
        }

        internal bool Normal
        {
            get
            {
                return normal;
            }
            set
            {
                normal = value;
            }
        }

        internal Length2 Value
        {
            get
            {
                return value;
            }
        }

        internal bool Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                percentage = value;
            }
        }

        internal bool Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        internal LengthUnit Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        /// <summary>
        /// Returning this lets code holding a FontValueBase obtain the line-height part directly.
        /// </summary>
        internal override LineHeightValue CssFontLineHeight
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// A length that may instead be the keyword none; when None is true, Length still returns
    /// whatever the constructor was given, so callers must test None first.
    /// </summary>
    internal class LengthWithNone : ValueBase
    {
        private bool none = false;

        private Length2 length;

        internal LengthWithNone(Length2 length)
        {
            this.length = length;
        }

        internal bool None
        {
            get
            {
                return none;
            }
            set
            {
                none = value;
            }
        }

        internal Length2 Length
        {
            get
            {
                return length;
            }
        }
    }

    /// <summary>
    /// A font size held either as an absolute Size with a MetricType unit or as a PercentageValue,
    /// with the Percentage flag telling which one applies.
    /// </summary>
    internal class FontSizeValue : FontValueBase
    {
        private bool percentage = false;

        private Length2 size;

        private Length2 percentageValue;

        private LengthUnit metricType;

        internal FontSizeValue(Length2 size)
        {
            this.size = size;
        }

        internal bool Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                percentage = value;
            }
        }

        internal Length2 Size
        {
            get
            {
                return size;
            }
        }

        /// <summary>
        /// Setting this clears Size to Length2.Zero but leaves the Percentage flag unchanged, so
        /// callers set that flag separately. For example, after constructing with a size of 12 and
        /// then assigning a percentage of 150, Size reads Length2.Zero and PercentageValue reads
        /// 150.
        /// </summary>
        internal Length2 PercentageValue
        {
            get
            {
                return percentageValue;
            }
            set
            {
                size = Length2.Zero;
                percentageValue = value;
            }
        }

        internal LengthUnit MetricType
        {
            get
            {
                return metricType;
            }
            set
            {
                metricType = value;
            }
        }

        /// <summary>
        /// Returning this lets a FontValueBase reference yield its font-size part without a cast.
        /// </summary>
        internal override FontSizeValue CssFontSize
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Wraps a single FontStyleKind, fixed at construction.
    /// </summary>
    internal class FontStyleValue : FontValueBase
    {
        private FontStyleKind style;

        internal FontStyleValue(FontStyleKind style)
        {
            this.style = style;
        }

        internal FontStyleKind Style
        {
            get
            {
                return style;
            }
        }

        /// <summary>
        /// Exposes this object through FontValueBase's font-style accessor.
        /// </summary>
        internal override FontStyleValue CssFontStyle
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Wraps a single FontVariantKind, fixed at construction.
    /// </summary>
    internal class FontVariantValue : FontValueBase
    {
        private FontVariantKind fontVariant;

        internal FontVariantValue(FontVariantKind fontVariant)
        {
            this.fontVariant = fontVariant;
        }

        internal FontVariantKind FontVariant
        {
            get
            {
                return fontVariant;
            }
        }

        internal override FontVariantValue CssFontVariant
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Wraps a single FontWeightKind, fixed at construction.
    /// </summary>
    internal class FontWeightValue : FontValueBase
    {
        private FontWeightKind fontWeight;

        internal FontWeightValue(FontWeightKind fontWeight)
        {
            this.fontWeight = fontWeight;
        }

        internal FontWeightKind FontWeight
        {
            get
            {
                return fontWeight;
            }
        }

        internal override FontWeightValue CssFontWeight
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Holds a list marker image as a URL string, stored exactly as passed, including null or
    /// empty.
    /// </summary>
    internal class ListStyleImageValue : ListStyleBase
    {
        private string imageUrl;

        internal ListStyleImageValue(string imageUrl)
        {
            this.imageUrl = imageUrl;
        }

        internal string ImageUrl
        {
            get
            {
                return imageUrl;
            }
        }

        internal override ListStyleImageValue CssListStyleImage
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Each accessor returns null unless a subclass overrides it; the three list-style classes
    /// below each override exactly one, so at most one of the three returns non-null for a given
    /// object.
    /// </summary>
    internal abstract class ListStyleBase : ValueBase
    {
        internal virtual ListStyleImageValue CssListStyleImage
        {
            get
            {
                return null;
            }
        }

        internal virtual ListStylePositionValue CssListStylePosition
        {
            get
            {
                return null;
            }
        }

        internal virtual ListStyleTypeValue CssListStyleType
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Wraps a ListStylePositionKind given at construction; the value cannot change afterwards.
    /// </summary>
    internal class ListStylePositionValue : ListStyleBase
    {
        private ListStylePositionKind position = ListStylePositionKind.Outside;

        internal ListStylePositionValue(ListStylePositionKind position)
        {
            this.position = position;
        }

        internal ListStylePositionKind Position
        {
            get
            {
                return position;
            }
        }

        internal override ListStylePositionValue CssListStylePosition
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Wraps the ListMarkerStyle used for list item markers, fixed at construction.
    /// </summary>
    internal class ListStyleTypeValue : ListStyleBase
    {
        private ListMarkerStyle listType = ListMarkerStyle.None;

        internal ListStyleTypeValue(ListMarkerStyle listType)
        {
            this.listType = listType;
        }

        internal ListMarkerStyle ListType
        {
            get
            {
                return listType;
            }
        }

        internal override ListStyleTypeValue CssListStyleType
        {
            get
            {
                return this;
            }
        }
    }

    /// <summary>
    /// A length that may instead be the keyword auto. Unlike the other length classes, all of its
    /// fields are mutable, including Length, so one instance can be updated in place.
    /// </summary>
    internal class LengthWithAuto : ValueBase
    {
        private bool percentage = false;

        private bool auto = false;

        private Length2 length;

        private LengthUnit metricType;

        internal LengthWithAuto(Length2 length)
        {
            this.length = length;
        }

        internal bool Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                percentage = value;
            }
        }

        /// <summary>
        /// When true, Length and MetricType carry no meaning for the reader, although they keep
        /// their values.
        /// </summary>
        internal bool Auto
        {
            get
            {
                return auto;
            }
            set
            {
                auto = value;
            }
        }

        internal Length2 Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        internal LengthUnit MetricType
        {
            get
            {
                return metricType;
            }
            set
            {
                metricType = value;
            }
        }
    }

    /// <summary>
    /// Returns null unless a derived class overrides it, so callers must check for null before use.
    /// </summary>
    internal abstract class LengthHolder : ValueBase
    {
        internal virtual AbsoluteLength LengthValue
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Same pattern as LengthHolder but for a RelativeLength; null means the holder carries no such
    /// length.
    /// </summary>
    internal abstract class AlternateLengthHolder : ValueBase
    {
        internal virtual RelativeLength LengthValue
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Returns null by default, so a null Type means no keyword was supplied.
    /// </summary>
    internal abstract class TypeHolder : ValueBase
    {
        internal virtual KeywordValue2 Type
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A length fixed at construction whose meaning comes from the Percentage flag and MetricType
    /// set afterwards; for example, Percentage true with a Length2 of 50 is read as a percentage
    /// rather than as 50 in the given unit.
    /// </summary>
    internal class MetricLength : ValueBase
    {
        private Length2 length;

        private bool percentage = false;

        private LengthUnit metricType;

        internal MetricLength(Length2 length)
        {
            this.length = length;
        }

        internal Length2 Length
        {
            get
            {
                return length;
            }
        }

        internal bool Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                percentage = value;
            }
        }

        internal LengthUnit MetricType
        {
            get
            {
                return metricType;
            }
            set
            {
                metricType = value;
            }
        }
    }

    /// <summary>
    /// Carries no data; it stands for a style value that is present but empty, which callers can
    /// tell apart from null.
    /// </summary>
    internal class EmptyStyle : ValueBase
    {
        internal EmptyStyle()
        {
        }
    }

    /// <summary>
    /// Wraps a PageBreakKind that is fixed at construction and exposed read-only.
    /// </summary>
    internal class PageBreakValue : ValueBase
    {
        private PageBreakKind pageBreak;

        internal PageBreakValue(PageBreakKind pageBreak)
        {
            this.pageBreak = pageBreak;
        }

        internal PageBreakKind PageBreak
        {
            get
            {
                return pageBreak;
            }
        }
    }
}
