/*
 * Parses report elements from a DlexReader into definition objects: a text area with inline text,
 * a data-bound text box, a rectangle, a page break and a symbol. Each one later builds its
 * matching layout element through CreateLayoutElement, and ElementList2 chains such elements into
 * a singly linked list that can be appended to. Each constructor loops while the reader is still
 * inside the opening tag, switches on an integer attribute code, reads the value with a typed
 * reader method, and throws FormulaException for any code it has no case for. After the
 * attributes, a tag that is not self-closed is stepped past with CloseTag calls. Attributes that
 * are absent keep the field initializers.
 */
using System;
using IOLayoutEngine = BelleTor.LayoutEngine;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;
using Units;

namespace Native.Constants
{
    /// <summary>
    /// Holds a text area's formatting, its placement and its inline text content; the TextArea
    /// layout element gets this object and reads it through the getters below.
    /// </summary>
    internal class RecordAreaElement : ReportElement
    {
        private string id;
        /// <summary>
        /// When the matching attribute is absent, these defaults apply: left alignment, auto
        /// leading and clean paragraph breaks on, neither expandable nor splittable, Helvetica at
        /// size 12 with leading 14, no indent or spacing, black text, no underline, top alignment,
        /// no rotation and left-to-right.
        /// </summary>
        private global::Graphics.BelleTor.TextAlignment textAlign = global::Graphics.BelleTor.TextAlignment.Left;
        private bool autoLeading = true;
        private bool cleanParagraphbreaks = true;
        private bool expandable = false;
        private bool splittable = false;
        private global::Appearance.FontSource font = global::Appearance.FontSource.Helvetica;
        private float fontSize = 12;
        private float leading = 14;
        private float paragraphIndent = 0;
        private float paragraphSpacing = 0;
        /// <summary>
        /// Set only when a non-self-closed element has a child whose tag code is the one commented
        /// as text; otherwise it stays null.
        /// </summary>
        private global::DataBinding.SegmentParser text;
        private global::Appearance.ColorSource textColor = global::Appearance.ColorSource.Black;
        private bool underline = false;
        private global::Graphics.BelleTor.VerticalAlign vAlign = global::Graphics.BelleTor.VerticalAlign.Top;
        private float angle = 0;
        /// <summary>
        /// These four fields are assigned only from their attributes through Length2.FromSingle;
        /// when the attribute is missing they keep the field default.
        /// </summary>
        private Length2 height;
        private Length2 width;
        private Length2 x;
        private Length2 y;
        private bool rightToLeft = false;

        /// <summary>
        /// Reads attributes until the reader leaves the opening tag. Each case consumes one typed
        /// value, so the order of attributes in the source does not matter. When the reader reports
        /// the same attribute twice, the later value overwrites the earlier one.
        /// </summary>
        internal RecordAreaElement(DlexReader parser)
        {
            while (parser.WithinTag)
            {
                // AttributeName gives an integer code, and each case label carries a comment
                // naming the attribute it stands for.
                switch (parser.AttributeName)
                {
                    case 2660: // id
                        this.id = parser.ReadString();
                        break;
                    case 565352942: // textAlign
                        this.textAlign = parser.ReadTextAlignment();
                        break;
                    case 72417669: // autoLeading
                        this.autoLeading = parser.ReadBoolean();
                        break;
                    case 858022136: // cleanParagraphbreaks
                        this.cleanParagraphbreaks = parser.ReadBoolean();
                        break;
                    case 23405387: // expandable
                        this.expandable = parser.ReadBoolean();
                        break;
                    case 121954641: // splittable
                        this.splittable = parser.ReadBoolean();
                        break;
                    case 10156980: // font
                        this.font = parser.ReadFont();
                        break;
                    case 649884598: // fontSize
                        this.fontSize = parser.ReadFloat();
                        break;
                    case 748032654: // leading
                        this.leading = parser.ReadFloat();
                        break;
                    case 747796954: // paragraphIndent
                        this.paragraphIndent = parser.ReadFloat();
                        break;
                    case 847648829: // paragraphSpacing
                        this.paragraphSpacing = parser.ReadFloat();
                        break;
                    case 875120369: // textColor
                        this.textColor = parser.ReadColor();
                        break;
                    case 889770711: // underline
                        this.underline = parser.ReadBoolean();
                        break;
                    case 906414665:  // vAlign
                        this.vAlign = parser.ReadVerticalAlign();
                        break;
                    case 565869349: // angle
                        this.angle = parser.ReadFloat();
                        break;
                    case 680958428: // height
                        // Size and position floats are wrapped as Length2, while fontSize,
                        // leading, indent, spacing and angle stay plain floats.
                        this.height = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 933645608: // width
                        this.width = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 56: // x
                        this.x = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 57: // y
                        this.y = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 639284070: //RightToLeft
                        this.rightToLeft = parser.ReadBoolean();
                        break;
                    // Any attribute code without a case stops the whole parse, so a new attribute
                    // needs a case here or documents that use it will fail to load.
                    default:
                        throw new FormulaException("A recordArea element contains an invalid attribute.");
                }
            }

            // A self-closed tag has no body and nothing more is read; otherwise the body is walked
            // below.
            if (!parser.TagClosed)
            {
                // Moves off the opening tag before TagName is tested for an optional child.
                parser.CloseTag();

                // Only this one child kind is recognised; for any other tag no text is read and
                // only the final CloseTag runs.
                if (parser.TagName == 13786676) // text
                {
                    // ReadText turns the child's content into the SegmentParser that the Text
                    // property exposes.
                    this.text = parser.ReadText();
                    parser.CloseTag(); // <text>
                }

                parser.CloseTag(); // </TextArea>
            }
        }

        /// <summary>
        /// Binds a new TextArea layout element to the given layout item and to this definition;
        /// nothing is copied here, so the layout side reads values through the properties.
        /// </summary>
        internal override IOLayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layout)
        {
            return new IOLayoutEngine.LayoutElements.TextArea(layout,this);
        }

        /// <summary>
        /// Null when the source had no id attribute.
        /// </summary>
        internal override string Id
        {
            get 
            { return id;}
        }

        internal global::Graphics.BelleTor.TextAlignment Align
        {
            get 
            { return textAlign;}
        }

        internal bool AutoLeading
        {
            get 
            { return autoLeading;}
        }

        internal bool CleanParagraphBreaks
        {
            get 
            { return cleanParagraphbreaks;}
        }

        internal bool Expandable
        {
            get 
            { return expandable;}
        }

        internal bool Splittable
        {
            get 
            { return splittable;}
        }

        internal global::Appearance.FontSource Font
        {
            get 
            { return font;}
        }

        internal float FontSize
        {
            get 
            { return fontSize;}
        }

        internal float Leading
        {
            get 
            { return leading;}
        }

        internal float ParagraphIndent
        {
            get 
            { return paragraphIndent;}
        }

        internal float ParagraphSpacing
        {
            get 
            { return paragraphSpacing;}
        }

        /// <summary>
        /// Callers must allow for null, which covers both a self-closed element and a body without
        /// a text child.
        /// </summary>
        internal global::DataBinding.SegmentParser Text
        {
            get 
            { return text;}
        }

        internal global::Appearance.ColorSource TextColor
        {
            get 
            { return textColor;}
        }

        internal bool Underline
        {
            get 
            { return underline;}
        }

        internal global::Graphics.BelleTor.VerticalAlign VAlign
        {
            get 
            { return vAlign;}
        }

        internal float Angle
        {
            get { return this.angle; }
        }

        /// <summary>
        /// Height, Width, X and Y return the Length2 values built from the parsed floats, or the
        /// defaults when absent.
        /// </summary>
        internal Length2 Height
        {
            get { return height; }
        }

        internal Length2 Width
        {
            get { return width; }
        }

        internal Length2 X
        {
            get { return x; }
        }

        internal Length2 Y
        {
            get { return y; }
        }

        /// <summary>
        /// False unless the attribute commented as RightToLeft set it.
        /// </summary>
        internal bool RightToLeft
        {
            get { return this.rightToLeft; }
        }
    }

    /// <summary>
    /// Uses the same attribute set and defaults as RecordAreaElement but has no inline text; it
    /// adds a data format string and a data-name reference, and it produces a TextBox layout
    /// element.
    /// </summary>
    internal class RecordBoxElement : ReportElement
    {
        private string id;
        private global::Graphics.BelleTor.TextAlignment textAlign = global::Graphics.BelleTor.TextAlignment.Left;
        private bool autoLeading = true;
        private bool cleanParagraphbreaks = true;
        private bool expandable = false;
        private bool splittable = false;
        private global::Appearance.FontSource font = global::Appearance.FontSource.Helvetica;
        private float fontSize = 12;
        private float leading = 14;
        private float paragraphIndent = 0;
        private float paragraphSpacing = 0;
        private global::Appearance.ColorSource textColor = global::Appearance.ColorSource.Black;
        private bool underline = false;
        private global::Graphics.BelleTor.VerticalAlign vAlign = global::Graphics.BelleTor.VerticalAlign.Top;
        private float angle = 0;
        private Length2 height;
        private Length2 width;
        private Length2 x;
        private Length2 y;
        /// <summary>
        /// Null when absent; it is passed on unchanged through DataFormat.
        /// </summary>
        private string dataFormat;
        /// <summary>
        /// Filled by ReadDataDefinition; null when the element has no dataName attribute.
        /// </summary>
        private global::DataBinding.VariableReference dataName;
        private bool rightToLeft = false;


        /// <summary>
        /// Dispatches like RecordAreaElement with the same codes in a different case order, and
        /// also accepts the two data attributes.
        /// </summary>
        internal RecordBoxElement(DlexReader parser)
        {
            while (parser.WithinTag)
            {
                switch (parser.AttributeName)
                {
                    case 2660: // id
                        this.id = parser.ReadString();
                        break;
                    case 565352942: // textAlign
                        this.textAlign = parser.ReadTextAlignment();
                        break;
                    case 72417669: // autoLeading
                        this.autoLeading = parser.ReadBoolean();
                        break;
                    case 858022136: // cleanParagraphbreaks
                        this.cleanParagraphbreaks = parser.ReadBoolean();
                        break;
                    case 10156980: // font
                        this.font = parser.ReadFont();
                        break;
                    case 23405387: // expandable
                        this.expandable = parser.ReadBoolean();
                        break;
                    case 649884598: // fontSize
                        this.fontSize = parser.ReadFloat();
                        break;
                    case 748032654: // leading
                        this.leading = parser.ReadFloat();
                        break;
                    case 747796954: // paragraphIndent
                        this.paragraphIndent = parser.ReadFloat();
                        break;
                    case 847648829: // paragraphSpacing
                        this.paragraphSpacing = parser.ReadFloat();
                        break;
                    case 121954641: // splittable
                        this.splittable = parser.ReadBoolean();
                        break;
                    case 875120369: // textColor
                        this.textColor = parser.ReadColor();
                        break;
                    case 889770711: // underline
                        this.underline = parser.ReadBoolean();
                        break;
                    case 906414665:  // vAlign
                        this.vAlign = parser.ReadVerticalAlign();
                        break;
                    case 565869349: // angle
                        this.angle = parser.ReadFloat();
                        break;
                    case 680958428: // height
                        this.height = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 933645608: // width
                        this.width = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 56: // x
                        this.x = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 57: // y
                        this.y = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 189632562: // dataFormat
                        this.dataFormat = parser.ReadString();
                        break;
                    case 612717355: // dataName
                        this.dataName = parser.ReadDataDefinition();
                        break;
                    case 639284070: //RightToLeft
                        this.rightToLeft = parser.ReadBoolean();
                        break;
                    // An unknown code throws here too, so the text area's and the box's attribute
                    // lists have to be kept in step by hand.
                    default:
                        throw new FormulaException("A recordBox element contains an invalid attribute.");
                }
            }

            // The body is not inspected here: two CloseTag calls move past the opening tag and
            // then the closing tag.
            if (!parser.TagClosed)
            {
                parser.CloseTag();
                parser.CloseTag();
            }
        }

        /// <summary>
        /// Produces a TextBox layout element bound to this definition and layout item.
        /// </summary>
        internal override IOLayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layout)
        {
            return new IOLayoutEngine.LayoutElements.TextBox(layout,this);
        }

        internal override string Id
        {
            get 
            { return id;}
        }

        internal global::Graphics.BelleTor.TextAlignment Align
        {
            get 
            { return textAlign;}
        }

        internal float Angle
        {
            get 
            { return angle;}
        }

        internal bool AutoLeading
        {
            get 
            { return autoLeading;}
        }

        internal bool CleanParagraphBreaks
        {
            get 
            { return cleanParagraphbreaks;}
        }

        /// <summary>
        /// Null when the source gave no dataName, so callers must check it before resolving a
        /// value.
        /// </summary>
        internal global::DataBinding.VariableReference DataName
        {
            get 
            { return dataName;}
        }

        internal bool Expandable
        {
            get 
            { return expandable;}
        }

        internal global::Appearance.FontSource Font
        {
            get 
            { return font;}
        }

        internal float FontSize
        {
            get 
            { return fontSize;}
        }

        internal float Leading
        {
            get 
            { return leading;}
        }

        internal float ParagraphIndent
        {
            get 
            { return paragraphIndent;}
        }

        internal float ParagraphSpacing
        {
            get 
            { return paragraphSpacing;}
        }

        internal bool Splittable
        {
            get 
            { return splittable;}
        }

        internal global::Appearance.ColorSource TextColor
        {
            get 
            { return textColor;}
        }

        internal bool Underline
        {
            get 
            { return underline;}
        }

        internal global::Graphics.BelleTor.VerticalAlign VAlign
        {
            get 
            { return this.vAlign;}
        }

        /// <summary>
        /// The raw format string from the source; it is not parsed or checked here.
        /// </summary>
        internal string DataFormat
        {
            get
            { return this.dataFormat;}
        }

        internal Length2 Height
        {
            get
            { return height;}
        }

        internal Length2 Width
        {
            get
            { return width;}
        }

        internal Length2 X
        {
            get
            { return x;}
        }

        internal Length2 Y
        {
            get
            { return y;}
        }

        internal bool RightToLeft
        {
            get { return this.rightToLeft; }
        }
    }

    /// <summary>
    /// Describes a rectangle's border, fill, corner radius, rotation, placement and alternate-row
    /// setting; the corner radius is clamped against the rectangle's size when the layout element
    /// is built.
    /// </summary>
    internal class RectangleElement : ReportElement
    {
        private string id;
        private global::Appearance.ColorSource borderColor = global::Appearance.ColorSource.Black;
        private global::Graphics.BelleTor.DashPattern borderStyle = global::Graphics.BelleTor.DashPattern.Solid;
        /// <summary>
        /// Border defaults are black, solid and width 1; the corner radius defaults to 0.
        /// </summary>
        private float borderWidth = 1;
        private float cornerRadius = 0;
        /// <summary>
        /// Has no initializer, so it keeps the type's default unless a fillColor attribute is
        /// given.
        /// </summary>
        private global::Appearance.ColorSource fillColor;
        private float angle = 0;
        private Length2 height;
        private Length2 width;
        private Length2 x;
        private Length2 y;
        /// <summary>
        /// Keeps the type's default unless it is read from its attribute or forced by the
        /// two-argument constructor.
        /// </summary>
        private IOLayoutEngine.AlternateRowKind showAlternateRow;

        /// <summary>
        /// Parses with the same loop and close-tag handling as the text elements; only the
        /// attribute set differs.
        /// </summary>
        internal RectangleElement(DlexReader parser)
        {
            while (parser.WithinTag)
            {
                switch (parser.AttributeName)
                {
                    case 2660: // id
                        this.id = parser.ReadString();
                        break;
                    case 280089144: // borderColor
                        this.borderColor = parser.ReadColor();
                        break;
                    case 284190572: // borderStyle
                        this.borderStyle = parser.ReadDashStyle();
                        break;
                    case 283226169: // borderWidth
                        this.borderWidth = parser.ReadFloat();
                        break;
                    case 301285375: // cornerRadius
                        this.cornerRadius = parser.ReadFloat();
                        break;
                    case 639107313: // fillColor
                        this.fillColor = parser.ReadColor();
                        break;
                    case 1050867191: // showAlternateRow
                        this.showAlternateRow = parser.ReadShowAlternateRow();
                        break;
                    case 565869349: // angle
                        this.angle = parser.ReadFloat();
                        break;
                    case 680958428: // height
                        this.height = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 933645608: // width
                        this.width = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 56: // x
                        this.x = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 57: // y
                        this.y = Length2.FromSingle(parser.ReadFloat());
                        break;
                    default:
                        throw new FormulaException("A rectangle element contains an invalid attribute.");
                }
            }

            if (!parser.TagClosed)
            {
                parser.CloseTag();
                parser.CloseTag();
            }
        }

        /// <summary>
        /// Runs the normal parse first. Then, if the caller passes the code commented as
        /// showAlternateRow, it sets All whatever was parsed. Any other value of one leaves the
        /// parsed result as it was.
        /// </summary>
        internal RectangleElement(DlexReader parser, int one) : this(parser)
        {
            if (one == 1050867191) //"showAlternateRow"
            {
                this.showAlternateRow = IOLayoutEngine.AlternateRowKind.All;
            }
        }

        /// <summary>
        /// Clamps the corner radius to half the smaller side before building, so rounded corners
        /// never exceed the box. For example, height 40 and width 100 give a limit of 20, so a
        /// radius of 30 becomes 20 while 15 stays. The clamp writes the field, so later reads of
        /// CornerRadius return the clamped value.
        /// </summary>
        internal override IOLayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layout)
        {
            // Height and Width go through Length2's explicit conversion to float before the
            // smaller one is halved.
            float newLength = Math.Min((float)this.Height, (float)this.Width) / 2;

            // This only shrinks the radius; a radius already within the limit, including 0, is
            // left as it is.
            if (this.CornerRadius > newLength) 
                this.cornerRadius = newLength;

            // The Rectangle layout element is built after the clamp, so it sees the adjusted
            // radius.
            return new IOLayoutEngine.LayoutElements.Rectangle(layout,this);
        }

        internal override string Id
        {
            get 
            { return id;}
        }

        internal global::Appearance.ColorSource BorderColor
        {
            get 
            { return borderColor;}
        }

        internal global::Graphics.BelleTor.DashPattern BorderStyle
        {
            get 
            { return borderStyle;}
        }

        internal float BorderWidth
        {
            get 
            { return borderWidth;}
        }

        /// <summary>
        /// After CreateLayoutElement has run, this returns the clamped radius, not necessarily the
        /// parsed one.
        /// </summary>
        internal float CornerRadius
        {
            get 
            { return cornerRadius;}
        }

        internal global::Appearance.ColorSource FillColor
        {
            get 
            { return fillColor;}
        }

        /// <summary>
        /// All when the two-argument constructor was given the showAlternateRow code; otherwise the
        /// parsed or default value.
        /// </summary>
        internal IOLayoutEngine.AlternateRowKind ShowAlternateRow
        {
            get { return this.showAlternateRow; }
        }

        internal float Angle
        {
            get 
            { return angle;}
        }

        internal Length2 Height
        {
            get
            { return height;}
        }

        internal Length2 Width
        {
            get
            { return width;}
        }

        internal Length2 X
        {
            get
            { return x;}
        }

        internal Length2 Y
        {
            get
            { return y;}
        }
    }

    /// <summary>
    /// Appends ReportElements into a singly linked chain through each element's Next property,
    /// keeping head, tail and a count; readers walk the chain from First.
    /// </summary>
    internal class ElementList2
    {
        /// <summary>
        /// First and last are both null until the first Add; after that last always points to the
        /// most recently added element.
        /// </summary>
        private ReportElement first;
        private ReportElement last;
        private int count;

        internal ElementList2()
        {
        }

        /// <summary>
        /// Appends in constant time: the first element becomes both head and tail, and each later
        /// one is linked from the current tail, which then moves to it.
        /// </summary>
        internal void Add(ReportElement element)
        {
            if (first == null)
            {
                first = last = element;
            }
            else
            {
                // The assignment first sets the old tail's Next to the new element and then makes
                // the new element the tail; the old tail has to be linked before it is replaced.
                last = last.Next = element;
            }
            // Incremented on every call, so Count equals the number of Add calls.
            count++;
        }

        internal int Count
        {
            get
            { return count; }
        }

        /// <summary>
        /// Null until something has been added; follow Next from here to visit the elements in the
        /// order they were added.
        /// </summary>
        internal ReportElement First
        {
            get
            { return first; }
        }
    }

    /// <summary>
    /// A page break definition that has only an id and a vertical position, and builds a
    /// PageBreakElement layout element.
    /// </summary>
    internal class PageBreakElement3 : ReportElement
    {
        private string id;
        private Length2 y;

        /// <summary>
        /// Accepts only the y and id codes and throws on anything else; without a y attribute, y
        /// keeps its field default.
        /// </summary>
        internal PageBreakElement3(DlexReader parser)
        {
            while (parser.WithinTag)
            {
                switch (parser.AttributeName)
                {
                    case 57: // y
                        this.y = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 2660: // id
                        this.id = parser.ReadString();
                        break;
                    default:
                        throw new FormulaException("A pageBreak element contains an invalid attribute.");
                }
            }

            // Handled like the other elements: a non-self-closed tag is stepped past with two
            // CloseTag calls, and its body is not read.
            if (!parser.TagClosed)
            {
                parser.CloseTag();
                parser.CloseTag();
            }
        }

        /// <summary>
        /// Creates the PageBreakElement layout element bound to this definition.
        /// </summary>
        internal override IOLayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layout)
        {
            return new IOLayoutEngine.LayoutElements.PageBreakElement(layout,this);
        }

        internal Length2 Y
        {
            get
            { return y; }
        }

        internal override string Id
        {
            get
            { return id; }
        }
    }

    /// <summary>
    /// A symbol definition: a symbol type, an optional custom character, a font that defaults to
    /// ZapfDingbats, size 12, black color, box placement and an optional visibility condition,
    /// built into a Symbol layout element.
    /// </summary>
    internal class SymbolElement2 : ReportElement
    {
        private string id;
        private global::Appearance.FontSource font = global::Appearance.FontSource.ZapfDingbats;
        private float size = 12;
        private global::Appearance.ColorSource color = global::Appearance.ColorSource.Black;
        /// <summary>
        /// The custom character used when the attribute is absent.
        /// </summary>
        private string customCharacter = "A";
        private Length2 height;
        private Length2 width;
        private Length2 x;
        private Length2 y;
        /// <summary>
        /// Keeps the type's default unless the symbolType attribute is present.
        /// </summary>
        private IOLayoutEngine.CheckMarkStyle symbolType;
        /// <summary>
        /// Holds the expression read by ReadScripting, exposed as VisibilityCondition; null when
        /// the attribute is absent.
        /// </summary>
        private global::Layout.PageBreaks.ExpressionEvaluator scripting;

        internal SymbolElement2(DlexReader parser)
        {
            // Attributes are read here. As with the other elements, the reader is advanced past
            // a non-self-closed tag after the loop.
            while (parser.WithinTag)
            {
                switch (parser.AttributeName)
                {
                    case 2660: // id
                        this.id = parser.ReadString();
                        break;
                    case 477746588: // visiblityCondition
                        // The parsed expression goes into the scripting field, which the
                        // VisibilityCondition property exposes.
                        this.scripting = parser.ReadScripting();
                        break;
                    case 531973258: // symbolType
                        this.symbolType = parser.ReadSymbolType();
                        break;
                    // This code has no name comment; its value is read with ReadFont into the font
                    // field, replacing the ZapfDingbats default.
                    case 248366747:
                        this.font = parser.ReadFont();
                        break;
                    case 794229807: // customCharacter
                        this.customCharacter = parser.ReadString();
                        break;
                    case 13541029: // size
                        // A plain float, unlike the four placement values, which are wrapped as
                        // Length2.
                        this.size = parser.ReadFloat();
                        break;
                    case 599706610: // color
                        this.color = parser.ReadColor();
                        break;
                    case 680958428: // height
                        this.height = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 933645608: // width
                        this.width = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 56: // x
                        this.x = Length2.FromSingle(parser.ReadFloat());
                        break;
                    case 57: // y
                        this.y = Length2.FromSingle(parser.ReadFloat());
                        break;
                    default:
                        throw new FormulaException("The symbol element contains an invalid attribute.");
                }
            }

            if (!parser.TagClosed)
            {
                parser.CloseTag();
                parser.CloseTag();
            }
        }

        /// <summary>
        /// Creates the Symbol layout element bound to this definition and layout item.
        /// </summary>
        internal override IOLayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layout)
        {
            return new IOLayoutEngine.LayoutElements.Symbol(layout,this);
        }

        internal override string Id
        {
            get 
            { return id;}
        }

        /// <summary>
        /// Returns the source value, or "A" when the attribute was absent, whatever SymbolType
        /// holds.
        /// </summary>
        internal string CustomCharacter
        {
            get
            { return customCharacter; }
        }

        internal IOLayoutEngine.CheckMarkStyle SymbolType
        {
            get
            { return symbolType; }
        }

        /// <summary>
        /// Null when no visibility condition was given, so callers must handle that case.
        /// </summary>
        internal global::Layout.PageBreaks.ExpressionEvaluator VisibilityCondition
        {
            get
            { return scripting; }
        }

        internal global::Appearance.FontSource Font
        {
            get
            { return font; }
        }

        internal float Size
        {
            get
            { return size; }
        }

        internal global::Appearance.ColorSource Color
        {
            get
            { return color; }
        }

        /// <summary>
        /// Height, Width, X and Y return values set only from their attributes.
        /// </summary>
        internal Length2 Height
        {
            get
            { return height; }
        }

        internal Length2 Width
        {
            get
            { return width; }
        }

        internal Length2 X
        {
            get
            { return x; }
        }

        internal Length2 Y
        {
            get
            { return y; }
        }
    }
}
