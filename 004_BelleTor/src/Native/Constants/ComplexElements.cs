/*
 * Builds six kinds of report element (image, label, line, barcode, URL link area and page break)
 * from a DlexReader positioned on an element tag. Each constructor loops while the reader is
 * inside the tag, switches on an integer attribute code, stores the value through the matching
 * typed read method and throws FormulaException for any code it does not list. Attributes that
 * never appear keep their field initializers. After the loop, an element whose tag is still open
 * is closed by two CloseTag calls. CreateLayoutElement hands the element itself to a layout
 * element, which reads these settings back through the internal read-only properties.
 */
using System;
using System.Xml.Serialization;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;
using BelleTor.PageElements;
using BelleTor.PageElements.BarCoding;
using Graphics.BelleTor.Imaging;
using DataBinding;
using Appearance;
using Units;

namespace Native.Constants
{
	/// <summary>
	/// Holds an image's placement, alignment, scaling flags and image source. A fixed path is
	/// resolved to ImageData2 while the element is parsed. A path read with the cached-stream flag
	/// is kept as a SegmentParser and not loaded here. When a data definition is present, no image
	/// is loaded or parsed from the path at all.
	/// </summary>
	internal class ImageElement2 : ReportElement
	{
		string id;
		float angle;
		Length2 height;
		Length2 width;
		Length2 x;
		Length2 y;
		/// <summary>
		/// Stays null unless a data definition attribute is read; any non-null value stops the
		/// constructor from resolving the raw path.
		/// </summary>
		VariableReference dataName = null;
		/// <summary>
		/// Assigned only when a path was given, no data definition was read and the cached-stream
		/// flag is true; otherwise it stays null.
		/// </summary>
		SegmentParser dynamicFilePath;
		HorizontalAlignment horizontalAlign = HorizontalAlignment.Center;
		VerticalAlign verticalAlign = VerticalAlign.Center;
		/// <summary>
		/// Assigned only on the branch that loads the image immediately; it stays null for
		/// data-bound images, cached-stream images and elements with no path.
		/// </summary>
		Graphics.BelleTor.Imaging.ImageData2 imageData;
		string alternateText;

		/// <summary>
		/// Both scale factors default to 1 and are replaced only when their own attributes appear.
		/// </summary>
		Length2 scaleX = new Length2(1);
		Length2 scaleY = new Length2(1);
		bool sharpenImage = true;
		bool shrinkToFit = true;
		bool useCachedStream;

		internal ImageElement2(DlexReader state)
		{
			// Held in a local rather than a field because it is consumed once after the loop and
			// not exposed afterwards.
			string imageRawPath = null;
			while (state.WithinTag)
			{
				switch (state.AttributeName)
				{
					case 2660:
						id = state.ReadString();
						break;
					case 565869349:
						angle = state.ReadFloat();
						break;
					case 680958428:
						height = Length2.FromSingle(state.ReadFloat());
						break;
					case 933645608:
						width = Length2.FromSingle(state.ReadFloat());
						break;
					case 56:
						x = Length2.FromSingle(state.ReadFloat());
						break;
					case 57:
						y = Length2.FromSingle(state.ReadFloat());
						break;
					case 12721448:
						imageRawPath = state.ReadString();
						break;
					case 565398289:
						alternateText = state.ReadString();
						break;
					case 565352942:
						horizontalAlign = state.ReadHorizontalAlign();
						break;
					case 906414665:
						verticalAlign = state.ReadVerticalAlign();
						break;
					case 612717355:
						dataName = state.ReadDataDefinition();
						break;
					case 28441075:
						shrinkToFit = state.ReadBoolean();
						break;
					case 864951101:
						scaleX = Length2.FromSingle(state.ReadFloat());
						break;
					case 864951100:
						scaleY = Length2.FromSingle(state.ReadFloat());
						break;
					case 418503667:
						sharpenImage = state.ReadBoolean();
						break;
					case 225173553:
						useCachedStream = state.ReadBoolean();
						break;
					default:
						// Any attribute code not listed in this switch throws, including codes
						// that other element types here accept, such as the one the label reads
						// into rightToLeft.
						throw new FormulaException("An image element contains an invalid attribute.");
				}
			}

			// This runs after the loop because attributes may arrive in any order: the
			// cached-stream flag or a data definition can follow the path, so the branch can only
			// be chosen once every attribute has been read.
			if (dataName == null && imageRawPath != null)
			{
				// By default useCachedStream is false, so an element without that attribute takes
				// this branch and loads its image while the document is being parsed.
				if (!useCachedStream)
				{
					// A resource provider on the DLEX file takes precedence; the raw path is
					// passed to it unchanged and it supplies the image data.
					if (state.DlexFile.ResourceProvider != null)
					{
						imageData = state.DlexFile.ResourceProvider.GetImageData(imageRawPath);
					}
					else
					{
						// A null path never reaches this point, so the only path that throws here
						// is an empty string, and it throws before any load is attempted.
						if ((imageRawPath == null) || (imageRawPath == string.Empty))
							throw new FormulaException("Image path not specified.");
						// Without a provider, the raw path goes straight to ImageData2.GetImage.
						imageData = Graphics.BelleTor.Imaging.ImageData2.GetImage(imageRawPath);
					}
					
				}
				else
				{
					// With the cached-stream flag set, the raw path is stored as a SegmentParser
					// and nothing is loaded at parse time.
					dynamicFilePath = new SegmentParser(imageRawPath);
					// The base path is copied only when the provider is a ResourceLocator; with
					// any other provider, or none, BasePath is left as the SegmentParser sets it.
					if (state.DlexFile.ResourceProvider is BelleTor.LayoutEngine.ResourceLocator)
					{
						dynamicFilePath.BasePath = ((BelleTor.LayoutEngine.ResourceLocator)state.DlexFile.ResourceProvider).BasePath;
					}
				}
			}

			// The two CloseTag calls run only when the reader reports the tag as still open, and
			// every constructor in this file uses the same sequence, so a change to how elements
			// are closed has to be made in all six.
			if (!state.TagClosed)
			{
				state.CloseTag();
				state.CloseTag();
			}
		}

		internal override string Id => id;

        #region Internal methods

		/// <summary>
		/// The layout element receives this instance and reads its settings through the properties
		/// below.
		/// </summary>
		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem layoutItem)
        {
            return new ImageLayoutElement(layoutItem, this);
        }

        internal HorizontalAlignment Align => horizontalAlign;

        internal VerticalAlign VAlign => verticalAlign;
		
		internal VariableReference DataName => dataName;

		internal bool ExpandToFit => shrinkToFit;

		internal bool ShrinkToFit => sharpenImage;

		internal Length2 ScaleX => scaleX;

		internal Length2 ScaleY => scaleY;

		internal float Angle => angle;

		internal Length2 Height => height;
		
		internal Length2 Width => width;

		internal Length2 X => x;

		internal Length2 Y => y;

		/// <summary>
		/// Non-null only for the cached-stream case described above; callers must check for null
		/// before using it.
		/// </summary>
		internal SegmentParser DynamicFilePath => dynamicFilePath;

		/// <summary>
		/// Null whenever the image was not loaded at parse time, that is for data-bound images,
		/// cached-stream images and elements with no path.
		/// </summary>
		internal ImageData2 ImageData => imageData;

		internal string AlternateText => alternateText;

        #endregion
	}

    /// <summary>
    /// Holds one line of label text with its font, color, alignment, rotation and position. Unset
    /// attributes fall back to Helvetica at size 12, black text, left and top alignment, no
    /// underline and left-to-right direction.
    /// </summary>
    internal class LabelElement : ReportElement
    {
        string id;
        TextAlignment align = TextAlignment.Left;
        FontSource font = FontSource.Helvetica;
        float fontSize = 12;
        string text;
        ColorSource textColor = ColorSource.Black;
        bool underline;
        VerticalAlign vAlign = VerticalAlign.Top;
        float angle;
        Length2 height;
        Length2 width;
        Length2 x;
        Length2 y;
		bool rightToLeft;

        /// <summary>
        /// Reads label attributes in any order; repeating an attribute keeps the last value read.
        /// </summary>
        internal LabelElement(DlexReader state)
        {
            while (state.WithinTag)
            {
                switch (state.AttributeName)
                {
                    case 2660:
                        id = state.ReadString();
                        break;
                    case 565352942:
                        align = state.ReadTextAlignment();
                        break;
                    case 10156980:
                        font = state.ReadFont();
                        break;
                    case 649884598:
                        fontSize = state.ReadFloat();
                        break;
                    case 13786676:
                        text = state.ReadString();
                        break;
                    case 875120369:
                        textColor = state.ReadColor();
                        break;
                    case 889770711:
                        underline = state.ReadBoolean();
                        break;
                    case 906414665:
                        vAlign = state.ReadVerticalAlign();
                        break;
                    case 565869349:
                        angle = state.ReadFloat();
                        break;
                    case 680958428:
                        height = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 933645608:
                        width = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 56:
                        x = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 57:
                        y = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 639284070:
                        rightToLeft = state.ReadBoolean();
                        break;
                    default:
                        // Unknown attribute codes abort parsing of the whole element instead of
                        // being skipped.
                        throw new FormulaException("A label element contains an invalid attribute.");
                }
            }

            if (!state.TagClosed)
            {
                state.CloseTag();
                state.CloseTag();
            }
        }
		
		/// <summary>
		/// Returns a LabelLayoutElement that reads this instance's settings through its properties.
		/// </summary>
		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem layoutItem)
        {
            return new LabelLayoutElement(layoutItem, this);
        }
		
		internal override string Id => id;

        #region Internal methods

        internal TextAlignment Align => align;

		internal FontSource Font => font;
		
        internal float FontSize => fontSize;

        internal string Text => text;
		
        internal ColorSource TextColor => textColor;
		
        internal bool Underline => underline;
		
        internal VerticalAlign VAlign => vAlign;

        internal float Angle => angle;
		
        internal Length2 Height => height;
		
        internal Length2 Width => width;

        internal Length2 X => x;

        internal Length2 Y => y;
		
		internal bool RightToLeft => rightToLeft;

        #endregion
    }

    /// <summary>
    /// Describes a straight line from (x1, y1) to (x2, y2) with a width, cap style, color and dash
    /// pattern. The width defaults to 1, the cap to ProjectedSquare, the color to black and the
    /// dash pattern to solid.
    /// </summary>
    internal class LineElement : ReportElement
    {
        string id;
        Length2 x1;
        Length2 x2;
        Length2 y1;
        Length2 y2;
        /// <summary>
        /// Built with Length2.FromSingle, like every parsed length in this file, so the default
        /// goes through the same conversion as a width of 1 read from the document.
        /// </summary>
        Length2 lineWidth = Length2.FromSingle(1);
        LineCapStyle cap = LineCapStyle.ProjectedSquare;
        ColorSource color = ColorSource.Black;
        DashPattern dashStyle = DashPattern.Solid;

        internal LineElement(DlexReader state)
        {
            while (state.WithinTag)
            {
                switch (state.AttributeName)
                {
                    case 2660:
                        id = state.ReadString();
                        break;
                    case 3633:
                        x1 = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 3634:
                        x2 = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 3697:
                        y1 = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 3698:
                        y2 = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 933645608:
                        // The attribute code that the other elements here read into width fills
                        // the stroke width on a line.
                        lineWidth = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 145520:
                        cap = state.ReadLineCap();
                        break;
                    case 599706610:
                        color = state.ReadColor();
                        break;
                    case 869505829:
                        dashStyle = state.ReadDashStyle();
                        break;
                    default:
                        throw new FormulaException("A line element contains an invalid attribute.");
                }

            }

            if (!state.TagClosed)
            {
                state.CloseTag();
                state.CloseTag();
            }
        }

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem layoutItem)
        {
            // Returns a LineLayoutElement that reads this instance's settings through its
            // properties.
            return new LineLayoutElement(layoutItem, this);
        }
		
		internal override string Id => id;
	
		internal DashPattern Style => dashStyle;

		internal Length2 X1 => x1;
		
		internal Length2 X2 => x2;

		internal Length2 Y1 => y1;

		internal Length2 Y2 => y2;

		internal Length2 Width => lineWidth;

		internal LineCapStyle Cap => cap;

		internal ColorSource Color => color;
    }

    /// <summary>
    /// Holds a barcode's symbology, its value and optional supplement as SegmentParser instances,
    /// bar and text colors, text visibility, alignment, an optional X dimension and a GS1 DataBar
    /// type.
    /// </summary>
    internal class BarcodeElementInfo : ReportElement
    {
        string id;
        float angle;
        Length2 height;
        Length2 width;
        Length2 x;
        Length2 y;
        SegmentParser barcodeValue;
        BarcodeSymbology barcodeType;
        /// <summary>
        /// Nullable, so "not given" stays distinct from any number; it stays null when the
        /// attribute is absent or its text does not parse.
        /// </summary>
        System.Nullable<float> xDimension;
        ColorSource barColor = ColorSource.Black;
        ColorSource textColor = ColorSource.Black;
        bool showText;
        HorizontalAlignment horizontalAlign = HorizontalAlignment.Center;
        SegmentParser supplementValue;
	    /// <summary>
	    /// Left at the enum's default value when the attribute is absent; only a value that fails
	    /// Enum.TryParse throws.
	    /// </summary>
	    GS1DataBarType gs1dataBarType;
		
        internal BarcodeElementInfo(DlexReader state)
        {
            while (state.WithinTag)
            {
                switch (state.AttributeName)
                {
                    case 2660:
                        id = state.ReadString();
                        break;
                    case 565869349:
                        angle = state.ReadFloat();
                        break;
                    case 680958428:
                        height = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 933645608:
                        width = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 56:
                        x = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 57:
                        y = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 13868069:
                        barcodeType = state.ReadBarcodeType();
                        break;
                    case 914804069:
                        // The value is kept as a SegmentParser rather than a plain string; the
                        // layout element reads it through BarcodeValue.
                        barcodeValue = state.ReadSegmentParser();
                        break;
                    // Text that does not parse as a float leaves xDimension null instead of
                    // throwing, unlike the other attributes. Single.TryParse uses the invariant
                    // culture, as the other attributes do.
                    case 383516811:
                        float xdim;
                        if (Single.TryParse(state.ReadString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out xdim))
                        {
                            xDimension = xdim;
                        }
                        break;
                    case 579201821:
                        barColor = state.ReadColor();
                        break;
                    case 875120369:
                        textColor = state.ReadColor();
                        break;
                    case 866165728:
                        showText = state.ReadBoolean();
                        break;
                    case 565352942:
                        horizontalAlign = state.ReadHorizontalAlign();
                        break;
                    case 15178493:
                        supplementValue = state.ReadSegmentParser();
                        break;
	                case 320382326:
		                // This Enum.TryParse overload compares names case-sensitively and also
		                // accepts numeric strings, including numbers that match no named member.
		                if (!Enum.TryParse<GS1DataBarType>(state.ReadString(), out gs1dataBarType))
		                {
			                throw new FormulaException("Invalid or unsupported GS1DataBar type specified.");
		                }
		                break;
	                default:
                        // The message speaks of a LinearBarcode element, and it is the one thrown
                        // for any unrecognized attribute code on this element.
                        throw new FormulaException("LinearBarcode element contains an invalid attribute.");
                }
            }

            if (!state.TagClosed)
            {
                state.CloseTag();
                state.CloseTag();
            }
        }
		
		internal override string Id => id;

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem layoutItem)
        {
            // Returns a BarcodeLayoutElement that reads this instance's settings through its
            // properties.
            return new BarcodeLayoutElement(layoutItem, this);
        }
		
		internal float Angle => angle;

        internal Length2 Height => height;
		
		internal Length2 Width => width;

		internal Length2 X => x;

        internal Length2 Y => y;

		internal SegmentParser BarcodeValue => barcodeValue;

        internal BarcodeSymbology BarcodeSymbology => barcodeType;

		internal ColorSource BarColor => barColor;

		internal ColorSource TextColor => textColor;

		internal bool ShowText => showText;

		internal HorizontalAlignment Align => horizontalAlign;

		internal SegmentParser SupplementValue => supplementValue;

		internal System.Nullable<float> XDimension => xDimension;

	    internal GS1DataBarType GS1DataBarType => gs1dataBarType;
    }

    /// <summary>
    /// Holds a rectangle (x, y, width, height) and a URL kept as a SegmentParser; its layout
    /// counterpart is a UrlLinkElement.
    /// </summary>
    internal class SymbolElement : ReportElement
    {
        string id;
        Length2 x;
        Length2 y;
        Length2 width;
        Length2 height;
        SegmentParser url;

        internal SymbolElement(DlexReader state)
        {
            while (state.WithinTag)
            {
                switch (state.AttributeName)
                {
                    case 56:
                        x = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 57:
                        y = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 2660:
                        id = state.ReadString();
                        break;
                    case 933645608:
                        width = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 680958428:
                        height = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 220332:
                        // The URL is read with the same SegmentParser reader that the barcode uses
                        // for its value.
                        url = state.ReadSegmentParser();
                        break;
                    default:
                        // As in the other constructors, an unlisted attribute code throws
                        // FormulaException.
                        throw new FormulaException("The symbol element contains an invalid attribute.");
                }
            }

            if (!state.TagClosed)
            {
                state.CloseTag();
                state.CloseTag();
            }
        }

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem layoutItem)
        {
            // Produces a URL link layout element and no drawn symbol of its own.
            return new UrlLinkElement(layoutItem, this);
        }

		internal override string Id => id;

        internal SegmentParser Url => url;

        internal Length2 Height => height;

        internal Length2 Width => width;
		
        internal Length2 X => x;
		
        internal Length2 Y => y;
    }

    /// <summary>
    /// Holds two minimum heights, one for the content before the break and one for the element
    /// after it, and is laid out as a NoSplitZoneElement.
    /// </summary>
    internal class PageBreakElement : ReportElement
    {
        string id;
        Length2 predecessorMinimumHeight;
        Length2 successorElementMinimumHeight;

        /// <summary>
        /// Both heights stay at Length2's default value when their attributes are absent.
        /// </summary>
        internal PageBreakElement(DlexReader state)
        {
            while (state.WithinTag)
            {
                switch (state.AttributeName)
                {
                    case 2660:
                        id = state.ReadString();
                        break;
                    case 216048:
                        predecessorMinimumHeight = Length2.FromSingle(state.ReadFloat());
                        break;
                    case 582962434:
                        successorElementMinimumHeight = Length2.FromSingle(state.ReadFloat());
                        break;
                    default:
                        throw new FormulaException("A pageBreak element contains an invalid attribute.");
                }
            }

            if (!state.TagClosed)
            {
                state.CloseTag();
                state.CloseTag();
            }
        }

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem layoutItem)
        {
            // The layout counterpart is a NoSplitZoneElement and not a forced break, so these
            // heights reach layout through Top and Bottom.
            return new NoSplitZoneElement(layoutItem, this);
        }

		/// <summary>
		/// Top exposes the predecessor's minimum height and Bottom the successor's; the names
		/// differ from the fields, so map them with care when changing either.
		/// </summary>
		internal Length2 Top => predecessorMinimumHeight;

		internal Length2 Bottom => successorElementMinimumHeight;

		internal override string Id => id;
    }
}
