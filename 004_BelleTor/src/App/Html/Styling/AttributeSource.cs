/*
 * Maps an integer name hash to a concrete style attribute handler and defines the contract every
 * handler implements. A caller passes a hash together with the StyleBlock it belongs to, and
 * Create constructs the matching subclass around that block, or yields null when the hash is not
 * recognized. Each handler then reports its own integer name through HashName, exposes its value
 * through CssValue and writes its effect into a block through Apply. Two flags, IsSetProperty and
 * ImportantSeperator, read false unless a subclass overrides them.
 */
namespace App.Html.Styling
{
    /// <summary>
    /// Abstract, so every instance is one of its subclasses; only the two flag properties carry a
    /// shared implementation here.
    /// </summary>
    internal abstract class AttributeSource
    {
        /// <summary>
        /// Read-only integer identifying the attribute; each subclass supplies its own value, and
        /// the base class holds no field behind it.
        /// </summary>
        internal abstract int HashName
        {
            get;
        }
        /// <summary>
        /// Writes this source's effect into the given block; there is no default body, so every
        /// concrete subclass must define how its value lands in the block.
        /// </summary>
        internal abstract void Apply(StyleBlock block);
        /// <summary>
        /// Read-only access to the value as a ValueBase; each subclass decides what it returns.
        /// </summary>
        internal abstract ValueBase CssValue
        {
            get;
        }
        /// <summary>
        /// Chooses the subclass purely by the hash. The switch has no default branch, so any hash
        /// outside the listed cases returns null, and callers must check for that before calling
        /// Apply or reading CssValue. C# rejects duplicate constant case labels, so each listed
        /// hash selects exactly one type. Example: 510035525 yields a new ColorAttribute wrapping
        /// block, while 0, which matches no case, yields null. A fresh instance is built on every
        /// call and nothing is cached.
        /// </summary>
        internal static AttributeSource Create(int hash, StyleBlock block)
        {
            // Stays null unless a case below assigns it, which is how an unrecognized hash reaches
            // the return.
            AttributeSource source = null;
            // Every branch passes the same block into the constructor, so the new handler is tied
            // to the block the caller supplied; the branches differ only in which class is
            // constructed.
            switch (hash)
            {
                case 1617181893:
                    {
                        // Each case body follows the same construct-then-break pattern, and break
                        // leaves the switch so the assigned source is what gets returned.
                        source = new BackgroundRule(block);
                        break;
                    }
                case 510035525:
                    {
                        source = new ColorAttribute(block);
                        break;
                    }
                case 67814465:
                    {
                        source = new TextDirectionProperty(block);
                        break;
                    }
                case 633671921:
                    {
                        source = new TextDecorationProperty(block);
                        break;
                    }
                case 189525969:
                    {
                        source = new SpacingProperty(block);
                        break;
                    }
                case 1982903832:
                    {
                        source = new TextAlignStyle(block);
                        break;
                    }
                case 1982853278:
                    {
                        source = new TextIndentProperty(block);
                        break;
                    }
                case 2098498396:
                    {
                        source = new TextTransformProperty(block);
                        break;
                    }
                case 40160150:
                    {
                        source = new WhiteSpaceProperty(block);
                        break;
                    }
                case 587060291:
                    {
                        source = new LetterSpacingProperty(block);
                        break;
                    }
                case 6968946:
                    {
                        source = new ResourceReference(block);
                        break;
                    }
                case 1688661191:
                    {
                        source = new SizeAdjustProperty(block);
                        break;
                    }
                case 136941815:
                    {
                        source = new StretchProperty(block);
                        break;
                    }
                case 148235845:
                    {
                        source = new BorderDeclaration(block);
                        break;
                    }
                case 254664735:
                    {
                        source = new MarginArrayRule(block);
                        break;
                    }
                case 265770411:
                    {
                        source = new PaddingArrayRule(block);
                        break;
                    }
                case 791474715:
                    {
                        source = new HeightRule(block);
                        break;
                    }
                case 445330501:
                    {
                        source = new MinHeightRule(block);
                        break;
                    }
                case 445130693:
                    {
                        source = new MaxHeightRule(block);
                        break;
                    }
                case 795562982:
                    {
                        source = new ColumnWidth(block);
                        break;
                    }
                case 663292235:
                    {
                        source = new MinWidthRule(block);
                        break;
                    }
                case 663362251:
                    {
                        source = new MaxWidthRule(block);
                        break;
                    }
                case 1652275116:
                    {
                        source = new HeightProperty(block);
                        break;
                    }
                case 440052479:
                    {
                        source = new PositionProperty(block);
                        break;
                    }
                case 8714757:
                    {
                        source = new ClipDeclaration(block);
                        break;
                    }
                case 847005961:
                    {
                        source = new VisibilityProperty(block);
                        break;
                    }
                case 136794:
                    {
                        source = new TopRule(block);
                        break;
                    }
                case 448574430:
                    {
                        source = new LengthProperty(block);
                        break;
                    }
                case 426354259:
                    {
                        source = new BottomLengthDeclaration(block);
                        break;
                    }
                case 7021096:
                    {
                        source = new OffsetProperty(block);
                        break;
                    }
                case 202920309:
                    {
                        source = new AlignAttribute(block);
                        break;
                    }
                case 898954496:
                    {
                        source = new ZIndexRule(block);
                        break;
                    }
                case 6947816:
                    {
                        source = new ListMarker(block);
                        break;
                    }
                case 1352615981:
                    {
                        source = new CollapseDeclaration(block);
                        break;
                    }
                case 200780672:
                    {
                        source = new SpacingDeclaration(block);
                        break;
                    }
                case 275611842:
                    {
                        source = new BoxSideDeclaration(block);
                        break;
                    }
                case 2066421648:
                    {
                        source = new CellValueProperty(block);
                        break;
                    }
                case 1005822593:
                    {
                        source = new TableLayoutProperty(block);
                        break;
                    }
                case 503613957:
                    {
                        source = new ClearDeclaration(block);
                        break;
                    }
                case 427944185:
                    {
                        source = new NoneValue(block);
                        break;
                    }
                case 679876343:
                    {
                        source = new DisplayRule(block);
                        break;
                    }
                case 436574770:
                    {
                        source = new FloatRule(block);
                        break;
                    }
                case 1844443081:
                    {
                        source = new VisibilityRule(block);
                        break;
                    }
                case 272801619:
                    {
                        source = new DisplayProperty(block);
                        break;
                    }
                case 31536467:
                    {
                        source = new BorderStyleProperty(block);
                        break;
                    }
                case 397142149:
                    {
                        source = new BorderWidthProperty(block);
                        break;
                    }
            }
            // Null here means no case matched the hash.
            return source;
        }
        /// <summary>
        /// The base getter always returns false and the base setter discards what it is given, so
        /// assigning true on a subclass that does not override it leaves the property reading
        /// false.
        /// </summary>
        internal virtual bool IsSetProperty
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        /// <summary>
        /// Read-only flag that is false in the base class; only subclasses that override it can
        /// report true.
        /// </summary>
        internal virtual bool ImportantSeperator
        {
            get
            {
                return false;
            }
        }
    }
}
