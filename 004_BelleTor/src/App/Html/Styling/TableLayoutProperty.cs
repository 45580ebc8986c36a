/*
 * Turns single style declarations into typed value objects for table layout, text alignment,
 * colour, text decoration, text indent, text transform, top offset, vertical alignment,
 * visibility, white space, column width and letter spacing. Every property class derives from
 * AttributeSource, and its constructor that takes a StyleBlock calls Apply, which reads the
 * block's current value through ReadValue, ReadRawValue, ReadToken or ReadKeywordHash and stores a
 * new value object. That object is exposed both through a typed property and through CssValue as a
 * ValueBase, and a fixed HashName integer identifies the property. Keyword properties either
 * switch on integer hashes returned by the block or compare lowercased strings. Numeric ones go
 * through ParseLength and Layout.UnitResolver.GetValueInPoints, so lengths are stored in points
 * while MetricType keeps the parsed unit. Inheritance is recorded by setting Inherited on the
 * stored value rather than by a separate kind.
 */
using System;

namespace App.Html.Styling {
    /// <summary>
    /// Holds one table layout keyword. Unlike the hash-based keyword properties in this file, it
    /// matches on the lowercased string.
    /// </summary>
    internal class TableLayoutProperty:AttributeSource{
        /// <summary>
        /// Stays null on an instance made with the parameterless constructor until Apply is called.
        /// </summary>
        private TableLayoutKeyword layout;
        /// <summary>
        /// Leaves layout null, so LayoutValue and CssValue return null until Apply runs.
        /// </summary>
        internal TableLayoutProperty(){
        }
        internal TableLayoutProperty(StyleBlock block){
            Apply(block);
        }
        /// <summary>
        /// Each call replaces layout with a new keyword object and drops the previous one.
        /// </summary>
        override internal void Apply(StyleBlock block){
            // The keyword is lowercased and trimmed before matching, so case and surrounding
            // spaces do not matter.
            string text=block.ReadValue().ToLower().Trim();
            switch(text)
                {
                // Both recognised keywords store the normalised text, so LayoutStyle is always
                // lowercase for them. For example, " Fixed " is stored as "fixed".
                case "auto":
                    layout=new TableLayoutKeyword(text);
                    break;
                case "fixed":
                    layout=new TableLayoutKeyword(text);
                    break;
                case "inherit":
                    layout=new TableLayoutKeyword(null);
                    layout.Inherited=true;
                    break;
                // An unknown keyword and inherit both store a null style. Only the Inherited flag
                // tells them apart.
                default:
                    layout=new TableLayoutKeyword(null);
                    break;
            }
        }
        internal TableLayoutKeyword LayoutValue {
            get {
                return layout;
            }
        }
        /// <summary>
        /// A constant number that identifies this property. Each property class in this file
        /// returns its own fixed value.
        /// </summary>
        override internal int HashName {
            get {
                return 1005822593;
            }
        }
        override internal ValueBase CssValue {
            get {
                return layout;
            }
        }
    }
    /// <summary>
    /// Carries the keyword string, or null when the declaration was inherit or unrecognised.
    /// </summary>
    internal class TableLayoutKeyword:ValueBase{
        private string layoutStyle;
        internal TableLayoutKeyword(string style){
            layoutStyle=style;
        }
        /// <summary>
        /// Null for the inherit and unknown cases, so callers must check Inherited before reading
        /// the string.
        /// </summary>
        internal string LayoutStyle {
            get {
                return layoutStyle;
            }
        }
    }
    /// <summary>
    /// Maps a text alignment keyword hash to one of the TextAlignKind values.
    /// </summary>
    internal class TextAlignStyle:AttributeSource{
        private TextAlignValue alignValue;
        internal TextAlignStyle(){
        }
        internal TextAlignStyle(StyleBlock block){
            Apply(block);
        }
        /// <summary>
        /// Cases compare the keyword hash returned by the block. The case that sets Inherited also
        /// stores Left as a placeholder.
        /// </summary>
        override internal void Apply(StyleBlock block){
            // Only the block's current keyword is read. Any further values in the block are not
            // consulted.
            switch(block.ReadKeywordHash())
                {
                case 141185593:{
                    alignValue=new TextAlignValue(TextAlignKind.Center);
                    break;
                }
                case 258612623:{
                    alignValue=new TextAlignValue(TextAlignKind.Justify);
                    break;
                }
                case 7021096:{
                    alignValue=new TextAlignValue(TextAlignKind.Left);
                    break;
                }
                case 448574430:{
                    alignValue=new TextAlignValue(TextAlignKind.Right);
                    break;
                }
                // This hash value appears with the Inherited flag in every hash-based switch in
                // this file.
                case 505607249:{
                    alignValue=new TextAlignValue(TextAlignKind.Left);
                    alignValue.Inherited=true;
                    break;
                }
                // Unrecognised keywords fall back to Left alignment.
                default:{
                    alignValue=new TextAlignValue(TextAlignKind.Left);
                    break;
                }
            }
        }
        /// <summary>
        /// The setter lets callers replace the value directly, for example on an instance built
        /// without a block. CssValue then returns the replaced object.
        /// </summary>
        internal TextAlignValue TextAlignValue {
            get {
                return alignValue;
            }
            set {
                alignValue=value;
            }
        }
        override internal int HashName {
            get {
                return 1982903832;
            }
        }
        override internal ValueBase CssValue {
            get {
                return alignValue;
            }
        }
    }
    /// <summary>
    /// Wraps a single alignment kind fixed at construction. Only the Inherited flag from ValueBase
    /// can change afterwards.
    /// </summary>
    internal class TextAlignValue:ValueBase{
        private TextAlignKind align;
        internal TextAlignValue(TextAlignKind align){
            this.align=align;
        }
        internal TextAlignKind Align {
            get {
                return align;
            }
        }
    }
    /// <summary>
    /// Reads a colour declaration given as a colour function, a plain name, or a '#' code. It keeps
    /// a validity flag alongside the stored ColorValue.
    /// </summary>
    internal class ColorAttribute:AttributeSource{
        private ColorValue colorValue;
        /// <summary>
        /// Starts true and is never reset at the start of Apply, so a false left by an earlier call
        /// persists until a later branch sets it again.
        /// </summary>
        private bool valid=true;
        internal ColorAttribute(){
        }
        internal ColorAttribute(StyleBlock block){
            Apply(block);
        }
        internal ColorValue Value {
            get {
                return colorValue;
            }
            set {
                colorValue=value;
            }
        }
        override internal int HashName {
            get {
                return 510035525;
            }
        }
        override internal ValueBase CssValue {
            get {
                return colorValue;
            }
        }
        /// <summary>
        /// Reports the result of the most recent Apply. It is false after a colour function failed
        /// IsValidColor or a '#' value had the wrong length, unless a later branch in the same
        /// Apply set it back.
        /// </summary>
        internal bool IsValidProperty {
            get {
                return valid;
            }
        }
        /// <summary>
        /// The first value is read before the loop. The loop then consumes every remaining value
        /// with MoveNext, so the block is left past its last token.
        /// </summary>
        override internal void Apply(StyleBlock block){
            // Stays null when the block holds only a colour function that ReadColorFunction cannot
            // read.
            string text=null;
            if(!block.IsColorFunction())
                text=block.ReadToken();
            else 
                if((text=block.ReadColorFunction())!=null)
                valid=block.IsValidColor(text);
            // Every later token overwrites the text read so far, so only the last token in the
            // block decides the colour. The valid flag is updated only when a token is a colour
            // function. A plain token leaves whatever validity an earlier function set.
            while(block.MoveNext())
                if(!block.IsColorFunction())
                text=block.ReadToken();
            else 
                if((text=block.ReadColorFunction())!=null)
                valid=block.IsValidColor(text);
            // When the text is null or the validity check failed, colorValue is left untouched. A
            // fresh instance then keeps a null value, and a reused one keeps its previous value.
            if((text!=null)&&(valid))
                if(text.ToLower().Trim()=="inherit")
                {
                    // An inherited colour gets a placeholder value. Consumers must check Inherited
                    // rather than the colour string.
                    colorValue=new ColorValue("null");
                    colorValue.Inherited=true;
                }
            else if(text!=string.Empty&&text[0]!='/')
            {
                // Text that is empty or starts with '/' reaches neither branch and leaves
                // colorValue unchanged. The '#' test uses the untrimmed text, so " #abc" starts
                // with a space, takes the name branch and is stored as "#abc" without expansion.
                if(text[0]!='#')
                {
                    // Anything that does not start with '#' is passed through as a trimmed name
                    // without further checks.
                    colorValue=new ColorValue(text.Trim());
                    // Setting valid here also clears a failure recorded by an earlier colour
                    // function in the same block.
                    valid=true;
                }
                else if(text[0]=='#')
                {
                    // Only lengths 4 and 7 are accepted, measured on the untrimmed text. Any other
                    // length marks the property invalid and keeps the old value.
                    if(text.Length==4 || text.Length==7)
                    {
                        // A seven-character value skips expansion and is stored exactly as
                        // written, letter case included.
                        if(text.Length==4)
                        {
                            // Expands the short hex form by writing each source digit twice. For
                            // example, "#abc" becomes "#aabbcc", so the colour value always gets
                            // the seven-character form.
                            char[] expanded=new char[7];
                            // Position in the source text. It starts at 1 because the '#' is
                            // copied before the loop.
                            int source=0;
                            expanded[0]=text[0];
                            source++;
                            // Trace for "#abc": i=1 writes text[1] 'a', i=2 writes 'a' and moves
                            // source to 2, i=3 and i=4 write 'b', and i=5 and i=6 write 'c'.
                            // Source reaches 4 only after the last write, so text[4] is never
                            // read.
                            for(int i=1;i < expanded.Length;i++)
                            {
                                if(i%2==0)
                                {
                                    expanded[i]=text[source];
                                    source++;
                                }
                                else 
                                    expanded[i]=text[source];
                            }
                            text=new string(expanded);
                        }
                        // The characters after '#' are not checked as hex digits. Any four- or
                        // seven-character text beginning with '#' is accepted.
                        valid=true;
                        colorValue=new ColorValue(text);
                    }
                    else 
                        valid=false;
                }
                else 
                    valid=false;
            }
        }
    }
    /// <summary>
    /// Collects several decoration keywords from one declaration into a fixed four-slot array. The
    /// hash for none restarts the list.
    /// </summary>
    internal class TextDecorationProperty:AttributeSource{
        /// <summary>
        /// Always length four after Apply. Slots beyond the last keyword written are null.
        /// </summary>
        private TextDecorationValue[] decorations;
        internal TextDecorationProperty(){
        }
        internal TextDecorationProperty(StyleBlock block){
            Apply(block);
        }
        internal TextDecorationValue[] DecorationValue {
            get {
                return decorations;
            }
            set {
                decorations=value;
            }
        }
        /// <summary>
        /// Fixed identifier for this property, used the same way as the other HashName values.
        /// </summary>
        override internal int HashName {
            get {
                return 633671921;
            }
        }
        override internal ValueBase CssValue {
            get {
                // Only the first decoration is exposed here. The full list is available through
                // DecorationValue.
                return decorations[0];
            }
        }
        /// <summary>
        /// Index is passed by ref because one keyword can reset the position where the next keyword
        /// will be stored.
        /// </summary>
        private void SetDecoration(int hash,ref int index)
        {
            // Each case overwrites decorations[index]. Apply advances index before every call
            // except the first, so consecutive keywords fill consecutive slots.
            switch(hash)
            {
                // This keyword allocates a new array and resets index to 0. Entries written before
                // it in the same declaration are dropped, and later keywords are stored after it.
                case 2250341:{
                    // Trace for "underline none overline": slot 0 gets Underline, then none builds
                    // a new array and writes None to slot 0, then index becomes 1 and Overline
                    // goes there. The result is [None, Overline, null, null].
                    decorations=new TextDecorationValue[4];
                    index=0;
                    decorations[index]=new TextDecorationValue(TextDecorationKind.None);
                    break;
                }
                case 2062126999:{
                    decorations[index]=new TextDecorationValue(TextDecorationKind.LineThrough);
                    break;
                }
                case 679057223:{
                    decorations[index]=new TextDecorationValue(TextDecorationKind.Overline);
                    break;
                }
                case 510131891:{
                    decorations[index]=new TextDecorationValue(TextDecorationKind.Underline);
                    break;
                }
                // The inherited entry is stored as None with the flag set, so Type alone cannot
                // tell it from a real none.
                case 505607249:{
                    decorations[index]=new TextDecorationValue(TextDecorationKind.None);
                    decorations[index].Inherited=true;
                    break;
                }
                // Unrecognised keywords are stored as LineThrough.
                default:{
                    decorations[index]=new TextDecorationValue(TextDecorationKind.LineThrough);
                    break;
                }
            }
        }
        /// <summary>
        /// Each call builds a new array, so decorations from an earlier Apply on the same instance
        /// are discarded.
        /// </summary>
        override internal void Apply(StyleBlock block){
            // The first hash is read before the array is created. SetDecoration then writes that
            // keyword into slot 0.
            int hash=block.ReadKeywordHash();
            // Each Apply starts a new four-slot array. Slots after the last keyword read stay
            // null.
            decorations=new TextDecorationValue[4];
            int index=0;
            SetDecoration(hash,ref index);
            // Each further value moves to the next slot, so a declaration holds at most four
            // keywords.
            while(block.HasValue()&&block.MoveNext())
            {
                hash=block.ReadKeywordHash();
                index++;
                SetDecoration(hash,ref index);
            }
        }
    }
    /// <summary>
    /// Holds one decoration kind. It is shared by every slot of the decorations array.
    /// </summary>
    internal class TextDecorationValue:ValueBase{
        private TextDecorationKind type;
        internal TextDecorationValue(TextDecorationKind type){
            this.type=type;
        }
        internal TextDecorationKind Type {
            get {
                return type;
            }
        }
    }
    /// <summary>
    /// Stores the indent as a RelativeLength in points, or as a zero length for keywords.
    /// </summary>
    internal class TextIndentProperty:AttributeSource{
        private RelativeLength indent;
        internal TextIndentProperty(){
        }
        internal TextIndentProperty(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            // The numeric branch parses the trimmed raw text with the block's own ParseLength and
            // then converts the result through the unit resolver.
            if(block.IsNumeric())
            {
                if((text=block.ReadRawValue().Trim())!=null)
                {
                    LengthValue2 length=block.ParseLength(text);
                    // The converted length is stored first. The unit and percentage flags are set
                    // on the same object afterwards.
                    indent=new RelativeLength(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                    // A percentage is flagged so that layout can resolve it against the containing
                    // width. MetricType records the unit in both branches.
                    if(length.PropertyUnit==LengthUnit.Percent)
                    {
                        indent.Percentage=true;
                        indent.MetricType=length.PropertyUnit;
                    }
                    else 
                        indent.MetricType=length.PropertyUnit;
                }
            }
            else 
            {
                // The keyword branch reads raw text too. Its value is trimmed before the
                // case-insensitive comparison, so " INHERIT " still counts as inherit.
                text=block.ReadRawValue().Trim();
                // Matching is case-insensitive. Any keyword other than inherit gives a zero
                // indent.
                if(String.Compare(text,"inherit",true)==0)
                {
                    indent=new RelativeLength(Units.Length2.FromSingle(0f));
                    indent.Inherited=true;
                }
                else 
                    indent=new RelativeLength(Units.Length2.FromSingle(0f));
            }
        }
        /// <summary>
        /// Null until Apply runs on an instance built with the parameterless constructor.
        /// </summary>
        internal RelativeLength Indent {
            get {
                return indent;
            }
        }
        override internal int HashName {
            get {
                return 1982853278;
            }
        }
        override internal ValueBase CssValue {
            get {
                return indent;
            }
        }
    }
    /// <summary>
    /// Has no parameterless constructor, so every instance comes from a block and transform is set
    /// once the constructor returns.
    /// </summary>
    internal class TextTransformProperty:AttributeSource{
        /// <summary>
        /// Stored as a DisplayTypeValue built from a TextTransformKind.
        /// </summary>
        private DisplayTypeValue transform;
        internal TextTransformProperty(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            switch(block.ReadKeywordHash())
                {
                // This case, the inherited case and the default all yield None. Only the Inherited
                // flag sets one of them apart.
                case 2250341:{
                    transform=new DisplayTypeValue(TextTransformKind.None);
                    break;
                }
                case 180347975:{
                    transform=new DisplayTypeValue(TextTransformKind.Capitalize);
                    break;
                }
                case 510027490:{
                    transform=new DisplayTypeValue(TextTransformKind.Lowercase);
                    break;
                }
                case 510007529:{
                    transform=new DisplayTypeValue(TextTransformKind.Uppercase);
                    break;
                }
                case 505607249:{
                    transform=new DisplayTypeValue(TextTransformKind.None);
                    transform.Inherited=true;
                    break;
                }
                // Unrecognised keywords give no transform.
                default:{
                    transform=new DisplayTypeValue(TextTransformKind.None);
                    break;
                }
            }
        }
        internal DisplayTypeValue TextTransformType {
            get {
                return transform;
            }
        }
        override internal int HashName {
            get {
                return 2098498396;
            }
        }
        override internal ValueBase CssValue {
            get {
                return transform;
            }
        }
    }
    /// <summary>
    /// Stores a top offset in points, with flags for auto, inherit and percentage. There is no
    /// parameterless constructor.
    /// </summary>
    internal class TopRule:AttributeSource{
        private LengthWithAuto top;
        internal TopRule(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            // The numeric branch trims the raw text before parsing, but the keyword branch below
            // uses ReadValue without trimming.
            if(block.IsNumeric()){
                text=block.ReadRawValue().Trim();
                LengthValue2 length=block.ParseLength(text);
                top=new LengthWithAuto(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                // MetricType keeps the original unit even though the length is stored in points.
                top.MetricType=length.PropertyUnit;
                if(length.PropertyUnit==LengthUnit.Percent)
                    top.Percentage=true;
            }else {
                // The keyword text is lowercased but not trimmed. " inherit " therefore misses the
                // inherit case, falls to default and becomes Auto.
                text=block.ReadValue();
                top=new LengthWithAuto(Units.Length2.FromSingle(0f));
                // A missing keyword, auto and any unknown keyword all give Auto. Only inherit
                // leaves Auto false, with a zero length.
                if(text!=null)
                    switch(text.ToLower())
                {
                    case "inherit":
                        top.Inherited=true;
                        break;
                    case "auto":
                        top.Auto=true;
                        break;
                    default:
                        top.Auto=true;
                        break;
                }
                else 
                    top.Auto=true;
            }
        }
        /// <summary>
        /// Returns the same object as CssValue, typed as LengthWithAuto.
        /// </summary>
        internal LengthWithAuto TopLength {
            get {
                return top;
            }
        }
        override internal int HashName {
            get {
                return 136794;
            }
        }
        override internal ValueBase CssValue {
            get {
                return top;
            }
        }
    }
    /// <summary>
    /// Pairs the unit with the number exactly as parsed. No conversion to points happens here.
    /// </summary>
    internal struct LengthValue2{
        private LengthUnit unit;
        private float value;
        /// <summary>
        /// The parameter order is unit first, then value.
        /// </summary>
        internal LengthValue2(LengthUnit unit,float value){
            // The fields are assigned in the reverse of the parameter order, which makes no
            // difference to the result.
            this.value=value;
            this.unit=unit;
        }
        internal float PropertyValue {
            get {
                return value;
            }
        }
        internal LengthUnit PropertyUnit {
            get {
                return unit;
            }
        }
    }
    /// <summary>
    /// Parses vertical alignment as either a measured offset or one of the keyword kinds. Each
    /// keyword kind carries a zero length.
    /// </summary>
    internal class AlignAttribute:AttributeSource{
        private VerticalAlignValue alignValue;
        internal AlignAttribute(){
        }
        internal AlignAttribute(StyleBlock block){
            Apply(block);
        }
        internal VerticalAlignValue AlignValue {
            get {
                return alignValue;
            }
            set {
                alignValue=value;
            }
        }
        override internal int HashName {
            get {
                return 202920309;
            }
        }
        override internal ValueBase CssValue {
            get {
                return alignValue;
            }
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            // The numeric branch parses the trimmed raw text. The unit decides whether the number
            // is kept raw or converted.
            if(block.IsNumeric()){
                text=block.ReadRawValue().Trim();
                LengthValue2 length=block.ParseLength(text);
                // A percentage keeps its raw number, so 50% is stored as 50. It is not converted
                // to points like other lengths.
                if(length.PropertyUnit==LengthUnit.Percent){
                    alignValue=new VerticalAlignValue(VerticalAlignKind.Percentage,Units.Length2.FromSingle(length.PropertyValue));
                }else {
                    // Every non-percentage unit goes through the unit resolver, so Length holds
                    // points for the Length kind.
                    alignValue=new VerticalAlignValue(VerticalAlignKind.Length,Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                }
            }else {
                // The keyword branch always stores a zero length, so Length is meaningful only for
                // the Length and Percentage kinds.
                switch(block.ReadKeywordHash())
                    {
                    case 673387239:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Baseline,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 235744:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Sub,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 505551072:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Super,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 136794:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Top,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 1013804718:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.TextTop,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 685200325:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Middle,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 426354259:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Bottom,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 247074557:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.TextBottom,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 505607249:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Baseline,Units.Length2.FromSingle(0f));
                        alignValue.Inherited=true;
                        break;
                    }
                    // Unrecognised keywords fall back to Baseline, the same as the inherited case
                    // but without the flag.
                    default:{
                        alignValue=new VerticalAlignValue(VerticalAlignKind.Baseline,Units.Length2.FromSingle(0f));
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pairs an alignment kind with a length. The length is a point value, a raw percentage number
    /// or zero, depending on the kind.
    /// </summary>
    internal class VerticalAlignValue:ValueBase{
        private VerticalAlignKind type;
        private Units.Length2 length;
        internal VerticalAlignValue(VerticalAlignKind type,Units.Length2 length){
            this.type=type;
            this.length=length;
        }
        internal Units.Length2 Length {
            get {
                return length;
            }
        }
        internal VerticalAlignKind Type {
            get {
                return type;
            }
        }
    }
    /// <summary>
    /// Maps a visibility keyword hash to a kind. There is no parameterless constructor.
    /// </summary>
    internal class VisibilityRule:AttributeSource{
        /// <summary>
        /// Stored as a BoxTypeValue built from a VisibilityKind.
        /// </summary>
        private BoxTypeValue visibility;
        internal VisibilityRule(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            switch(block.ReadKeywordHash())
                {
                case 27497991:{
                    visibility=new BoxTypeValue(VisibilityKind.Collapse);
                    break;
                }
                case 148329381:{
                    visibility=new BoxTypeValue(VisibilityKind.Hidden);
                    break;
                }
                case 960366471:{
                    visibility=new BoxTypeValue(VisibilityKind.Visible);
                    break;
                }
                // Inherited visibility is stored as Visible with the flag set, the same kind as
                // the default case.
                case 505607249:{
                    visibility=new BoxTypeValue(VisibilityKind.Visible);
                    visibility.Inherited=true;
                    break;
                }
                // Unrecognised keywords fall back to Visible.
                default:{
                    visibility=new BoxTypeValue(VisibilityKind.Visible);
                    break;
                }
            }
        }
        internal BoxTypeValue VisibilityValue {
            get {
                return visibility;
            }
        }
        override internal int HashName {
            get {
                return 1844443081;
            }
        }
        override internal ValueBase CssValue {
            get {
                return visibility;
            }
        }
    }
    /// <summary>
    /// Holds a white space handling mode chosen from a keyword hash.
    /// </summary>
    internal class WhiteSpaceProperty:AttributeSource{
        private WhiteSpaceValue space;
        internal WhiteSpaceProperty(){
        }
        internal WhiteSpaceProperty(StyleBlock block){
            Apply(block);
        }
        internal WhiteSpaceValue SpaceValue {
            get {
                return space;
            }
            set {
                space=value;
            }
        }
        override internal int HashName {
            get {
                return 40160150;
            }
        }
        override internal ValueBase CssValue {
            get {
                return space;
            }
        }
        override internal void Apply(StyleBlock block){
            // Only the block's current keyword is read. Later values in the block are ignored.
            switch(block.ReadKeywordHash())
                {
                case 24798759:{
                    space=new WhiteSpaceValue(WhiteSpaceKind.NoWrap);
                    break;
                }
                case 34721:{
                    space=new WhiteSpaceValue(WhiteSpaceKind.Pre);
                    break;
                }
                case 505607249:{
                    space=new WhiteSpaceValue(WhiteSpaceKind.Normal);
                    space.Inherited=true;
                    break;
                }
                // Only two keywords besides inherit are recognised. Everything else becomes
                // Normal.
                default:{
                    space=new WhiteSpaceValue(WhiteSpaceKind.Normal);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Holds one WhiteSpaceKind fixed at construction.
    /// </summary>
    internal class WhiteSpaceValue:ValueBase{
        private WhiteSpaceKind type;
        internal WhiteSpaceValue(WhiteSpaceKind type){
            this.type=type;
        }
        internal WhiteSpaceKind Type {
            get {
                return type;
            }
        }
    }
    /// <summary>
    /// Parses a column width as a length in points, or as auto or inherit.
    /// </summary>
    internal class ColumnWidth:AttributeSource{
        private LengthWithAuto width;
        internal ColumnWidth(){
        }
        internal ColumnWidth(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            // Reads the raw value and trims it in the next step. The first character of the
            // trimmed text then picks the branch.
            text=block.ReadRawValue();
            // Only a leading digit, '+' or '-' selects the length branch. The IsNumeric check used
            // by the other properties is not consulted.
            if((text=(text!=null)?text.Trim():null)!=null)
                if(Char.IsNumber(text[0]) || text[0]=='+' || text[0]=='-')
            {
                // A leading sign also selects parsing, so "-5" and "+2" are handed to ParseLength
                // like unsigned numbers.
                LengthValue2 length=block.ParseLength(text);
                // The length is converted before the unit is examined. MetricType below only
                // records how the number was written.
                width=new LengthWithAuto(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                // The value is already converted to points. Em and Ex keep their unit for later
                // font-relative resolution, and percentages are flagged.
                switch(length.PropertyUnit)
                {
                    case LengthUnit.Ems:
                    case LengthUnit.Exs:
                        width.MetricType=length.PropertyUnit;
                        break;
                    case LengthUnit.Percent:
                        width.Percentage=true;
                        width.MetricType=length.PropertyUnit;
                        break;
                    // Every other unit is recorded as Point, because the stored length is already
                    // in points.
                    default:
                        width.MetricType=LengthUnit.Points;
                        break;
                }
            }else {
                // Keywords other than auto and inherit leave width unchanged, which is null on a
                // fresh instance.
                switch(text.ToLower())
                    {
                    // Auto and inherit both store a zero length. Their flags are the only way to
                    // tell them apart.
                    case "auto":
                        width=new LengthWithAuto(Units.Length2.FromSingle(0f));
                        width.Auto=true;
                        break;
                    case "inherit":
                        width=new LengthWithAuto(Units.Length2.FromSingle(0f));
                        width.Inherited=true;
                        break;
                }
            }
        }
        /// <summary>
        /// The setter allows a caller to supply the width directly, for example when no block was
        /// applied.
        /// </summary>
        internal LengthWithAuto WidthValue {
            get {
                return width;
            }
            set {
                width=value;
            }
        }
        override internal int HashName {
            get {
                return 795562982;
            }
        }
        override internal ValueBase CssValue {
            get {
                return width;
            }
        }
    }
    /// <summary>
    /// Parses letter spacing as a length in points, or as the normal or inherit keywords. There is
    /// no parameterless constructor.
    /// </summary>
    internal class LetterSpacingProperty:AttributeSource{
        /// <summary>
        /// Stored as a LengthValue3 whose Normal and Inherited flags mark the keyword cases.
        /// </summary>
        private LengthValue3 spacing;
        internal LetterSpacingProperty(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            if(block.IsNumeric()){
                text=block.ReadRawValue().Trim();
                LengthValue2 length=block.ParseLength(text);
                // MetricType records the parsed unit for every unit, so a percentage can still be
                // recognised through it.
                spacing=new LengthValue3(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                spacing.MetricType=length.PropertyUnit;
            }else {
                // The keyword text is lowercased but not trimmed, so a padded " inherit " falls to
                // the default and becomes Normal.
                text=block.ReadValue();
                spacing=new LengthValue3(Units.Length2.FromSingle(0f));
                // A missing or unknown keyword gives Normal spacing with zero length. Percentages
                // are not flagged here, unlike in top and text-indent.
                if(text!=null)
                    switch(text.ToLower())
                {
                    case "inherit":
                        spacing.Inherited=true;
                        break;
                    case "normal":
                        spacing.Normal=true;
                        break;
                    default:
                        spacing.Normal=true;
                        break;
                }
                else 
                    spacing.Normal=true;
            }
        }
        /// <summary>
        /// Returns the same object as CssValue, typed as LengthValue3.
        /// </summary>
        internal LengthValue3 SpacingLength {
            get {
                return spacing;
            }
        }
        override internal int HashName {
            get {
                return 587060291;
            }
        }
        /// <summary>
        /// Exposes the spacing through the common ValueBase interface shared by all property
        /// classes here.
        /// </summary>
        override internal ValueBase CssValue {
            get {
                return spacing;
            }
        }
    }
}
