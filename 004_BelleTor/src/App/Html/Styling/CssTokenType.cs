/*
 * Defines small value holders used by the styling code, plus two helpers. Most ValueBase
 * subclasses wrap one enum, string or number passed to their constructor and expose it read-only;
 * LengthValue3 and LengthAutoValue add settable flags. IndexValue is an AttributeSource whose hash
 * is the integer it was built with. SelectorBinder walks a StyleBlock and gives every StyleEntry2
 * it is passed a CharSpan over the reader's buffer.
 */
using System;
using Units;

namespace App.Html.Styling
{
    /// <summary>
    /// Holds one PositionKind value fixed at construction. There is no setter, so a different type needs a
    /// new instance.
    /// </summary>
    internal class TypeValue2 : ValueBase
    {
        private PositionKind _type;
        internal TypeValue2(PositionKind type)
        {
            _type = type;
        }
        internal PositionKind Type
        {
            get { return _type; }
        }
    }

    /// <summary>
    /// HashName returns the index given to the constructor rather than a constant, and
    /// ImportantSeperator is always true.
    /// </summary>
    internal class IndexValue : AttributeSource
    {
        private int _index;
        internal IndexValue(int index)
        {
            _index = index;
        }
        internal int Index
        {
            get { return _index; }
        }
        internal override int HashName
        {
            get { return _index; }
        }

        internal override void Apply(StyleBlock reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override bool ImportantSeperator
        {
            get { return true; }
        }

        internal override ValueBase CssValue
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }

    internal abstract class SelectorBinder
    {
        internal static void BindSelectors(StyleBlock reader, StyleEntry2[] properties)
        {
            int start = 0;
            int length = 0;
            int nextstart = 0;
            // The loop test calls MoveNext before it checks start, so after a start of -1 the
            // reader advances once more before the loop stops. Pairs with a length of zero or less
            // are skipped.
            while (reader.MoveNext() && start != -1)
            {
                start = reader.ReadStartIndex();
                length = reader.ReadLength();
                if (start != -1 && length > 0)
                {
                    // The span count is length minus start. For example, a start of 4 and a length
                    // of 10 give a CharSpan with count 6 from index 4.
                    nextstart = length - start;
                    // Every property receives the same span, and each later valid pair overwrites
                    // it, so after the loop all entries hold the span from the last valid pair.
                    foreach (StyleEntry2 p in properties)
                    {
                        p.SelectorElement = new CharSpan(reader.Buffer, start, nextstart);
                    }
                }
            }
        }

    }
     
    #region BdrStType

    /// <summary>
    /// MetricType keeps the enum default until it is assigned.
    /// </summary>
    internal class LengthValue3 : ValueBase
    {
        private bool _normal;
        private Length2 _length;
        private LengthUnit _metricType;

        internal LengthValue3(Length2 length)
        {
            _length = length;
        }
        internal bool Normal
        {
            set { _normal = value; }
            get { return _normal; }
        }
        internal Length2 Length
        {
            get { return _length; }
        }
        internal LengthUnit MetricType
        {
            get { return _metricType; }
            set { _metricType = value; }
        }
    }
     
    /// <summary>
    /// The colour is kept exactly as the string passed in; nothing is parsed here.
    /// </summary>
    internal class ColorValue : ValueBase
    {
        private string _color;
        internal ColorValue(string color)
        {
            _color = color;
        }
        internal string Color
        {
            get { return _color; }
        }

    }

    internal class KeywordValue : ValueBase
    {
        private DirectionKind _value;
        internal KeywordValue(DirectionKind value)
        {
            _value = value;
        }
        internal DirectionKind Value
        {
            get { return _value; }
        }
    }

    internal class DisplayTypeValue : ValueBase
    {
        private TextTransformKind _type;

        internal DisplayTypeValue(TextTransformKind type)
        {
            _type = type;
        }

        internal TextTransformKind Type
        {
            get { return _type; }
        }
    }

    internal class BoxTypeValue : ValueBase
    {
        private VisibilityKind _type;

        internal BoxTypeValue(VisibilityKind type)
        {
            _type = type;
        }

        internal VisibilityKind Type
        {
            get { return _type; }
        }
    }

    #region BoxModelTypeProperty

    /// <summary>
    /// Stores a plain int length, unlike the Length2 used by the other length holders; Auto is
    /// false until it is set.
    /// </summary>
    internal class LengthAutoValue : ValueBase
    {
        private bool _auto;
        private int _length;

        internal LengthAutoValue(int length)
        {
            _length = length;
        }

        /// <summary>
        /// Gets or sets a flag saying to layout the columns with their auto-width
        /// </summary>
        internal bool Auto
        {
            get { return _auto; }
            set { _auto = value; }
        }

        internal int Length
        {
            get { return _length; }
        }
    }

    #endregion

    #region Direction, Size and Unicode Bidi Process

    internal class CellTypeValue : ValueBase
    {
        private EmptyCellsKind _type;
        internal CellTypeValue(EmptyCellsKind type)
        {
            _type = type;
        }
        internal EmptyCellsKind Type
        {
            get { return _type; }
        }
    }

    #endregion
    #endregion
}
