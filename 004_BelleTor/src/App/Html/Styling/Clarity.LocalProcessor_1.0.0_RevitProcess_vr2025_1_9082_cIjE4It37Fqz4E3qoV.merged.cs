using System;

namespace App.Html.Styling {
    internal class TableLayoutProperty:AttributeSource{
        private TableLayoutKeyword layout;
        internal TableLayoutProperty(){
        }
        internal TableLayoutProperty(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            // The keyword is lowercased and trimmed before matching, so case and surrounding
            // spaces do not matter.
            string text=block.ReadKeyword().ToLower().Trim();
            switch(text)
                {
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
    internal class TableLayoutKeyword:ValueBase{
        private string layoutStyle;
        internal TableLayoutKeyword(string style){
            layoutStyle=style;
        }
        internal string LayoutStyle {
            get {
                return layoutStyle;
            }
        }
    }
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
            switch(block.ReadKeywordHash())
                {
                case 141185593:{
                    alignValue=new TextAlignValue(EnumAa.Right);
                    break;
                }
                case 258612623:{
                    alignValue=new TextAlignValue(EnumAa.Justify);
                    break;
                }
                case 7021096:{
                    alignValue=new TextAlignValue(EnumAa.Left);
                    break;
                }
                case 448574430:{
                    alignValue=new TextAlignValue(EnumAa.Center);
                    break;
                }
                case 505607249:{
                    alignValue=new TextAlignValue(EnumAa.Left);
                    alignValue.Inherited=true;
                    break;
                }
                // Unrecognised keywords fall back to Left alignment.
                default:{
                    alignValue=new TextAlignValue(EnumAa.Left);
                    break;
                }
            }
        }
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
    internal class TextAlignValue:ValueBase{
        private EnumAa align;
        internal TextAlignValue(EnumAa align){
            this.align=align;
        }
        internal EnumAa Align {
            get {
                return align;
            }
        }
    }
    internal class ColorAttribute:AttributeSource{
        private ColorValue colorValue;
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
        internal bool IsValidProperty {
            get {
                return valid;
            }
        }
        override internal void Apply(StyleBlock block){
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
                if(text[0]!='#')
                {
                    // Anything that does not start with '#' is passed through as a trimmed name
                    // without further checks.
                    colorValue=new ColorValue(text.Trim());
                    valid=true;
                }
                else if(text[0]=='#')
                {
                    // Only lengths 4 and 7 are accepted, measured on the untrimmed text. Any other
                    // length marks the property invalid and keeps the old value.
                    if(text.Length==4 || text.Length==7)
                    {
                        if(text.Length==4)
                        {
                            // Expands the short hex form by writing each source digit twice. For
                            // example, "#abc" becomes "#aabbcc", so the colour value always gets
                            // the seven-character form.
                            char[] expanded=new char[7];
                            int source=0;
                            expanded[0]=text[0];
                            source++;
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
    internal class TextDecorationProperty:AttributeSource{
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
            switch(hash)
            {
                // This keyword allocates a new array and resets index to 0. Entries written before
                // it in the same declaration are dropped, and later keywords are stored after it.
                case 2250341:{
                    decorations=new TextDecorationValue[4];
                    index=0;
                    decorations[index]=new TextDecorationValue(EnumN.None);
                    break;
                }
                case 2062126999:{
                    decorations[index]=new TextDecorationValue(EnumN.LineThrough);
                    break;
                }
                case 679057223:{
                    decorations[index]=new TextDecorationValue(EnumN.Overline);
                    break;
                }
                case 510131891:{
                    decorations[index]=new TextDecorationValue(EnumN.Underline);
                    break;
                }
                case 505607249:{
                    decorations[index]=new TextDecorationValue(EnumN.None);
                    decorations[index].Inherited=true;
                    break;
                }
                // Unrecognised keywords are stored as LineThrough.
                default:{
                    decorations[index]=new TextDecorationValue(EnumN.LineThrough);
                    break;
                }
            }
        }
        override internal void Apply(StyleBlock block){
            int hash=block.ReadKeywordHash();
            // Each Apply starts a new four-slot array. Slots after the last keyword read stay
            // null.
            decorations=new TextDecorationValue[4];
            int index=0;
            SetDecoration(hash,ref index);
            // Each further value moves to the next slot, so a declaration holds at most four
            // keywords.
            while(block.HasMoreValues()&&block.MoveNext())
            {
                hash=block.ReadKeywordHash();
                index++;
                SetDecoration(hash,ref index);
            }
        }
    }
    internal class TextDecorationValue:ValueBase{
        private EnumN type;
        internal TextDecorationValue(EnumN type){
            this.type=type;
        }
        internal EnumN Type {
            get {
                return type;
            }
        }
    }
    internal class TextIndentProperty:AttributeSource{
        private RelativeLength indent;
        internal TextIndentProperty(){
        }
        internal TextIndentProperty(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            if(block.IsNumeric())
            {
                if((text=block.ReadRawValue().Trim())!=null)
                {
                    LengthValue2 length=block.ParseLength(text);
                    indent=new RelativeLength(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                    // A percentage is flagged so that layout can resolve it against the containing
                    // width. MetricType records the unit in both branches.
                    if(length.PropertyUnit==EnumH.Percent)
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
    internal class TextTransformProperty:AttributeSource{
        private DisplayTypeValue transform;
        internal TextTransformProperty(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            switch(block.ReadKeywordHash())
                {
                case 2250341:{
                    transform=new DisplayTypeValue(EnumF.None);
                    break;
                }
                case 180347975:{
                    transform=new DisplayTypeValue(EnumF.Capitalize);
                    break;
                }
                case 510027490:{
                    transform=new DisplayTypeValue(EnumF.Lowercase);
                    break;
                }
                case 510007529:{
                    transform=new DisplayTypeValue(EnumF.Uppercase);
                    break;
                }
                case 505607249:{
                    transform=new DisplayTypeValue(EnumF.None);
                    transform.Inherited=true;
                    break;
                }
                // Unrecognised keywords give no transform.
                default:{
                    transform=new DisplayTypeValue(EnumF.None);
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
    internal class TopRule:AttributeSource{
        private LengthWithAuto top;
        internal TopRule(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            if(block.IsNumeric()){
                text=block.ReadRawValue().Trim();
                LengthValue2 length=block.ParseLength(text);
                top=new LengthWithAuto(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                // MetricType keeps the original unit even though the length is stored in points.
                top.MetricType=length.PropertyUnit;
                if(length.PropertyUnit==EnumH.Percent)
                    top.Percentage=true;
            }else {
                text=block.ReadKeyword();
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
    internal struct LengthValue2{
        private EnumH unit;
        private float value;
        /// <summary>
        /// The parameter order is unit first, then value.
        /// </summary>
        internal LengthValue2(EnumH unit,float value){
            this.value=value;
            this.unit=unit;
        }
        internal float PropertyValue {
            get {
                return value;
            }
        }
        internal EnumH PropertyUnit {
            get {
                return unit;
            }
        }
    }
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
            if(block.IsNumeric()){
                text=block.ReadRawValue().Trim();
                LengthValue2 length=block.ParseLength(text);
                // A percentage keeps its raw number, so 50% is stored as 50. It is not converted
                // to points like other lengths.
                if(length.PropertyUnit==EnumH.Percent){
                    alignValue=new VerticalAlignValue(EnumE.Percentage,Units.Length2.FromSingle(length.PropertyValue));
                }else {
                    alignValue=new VerticalAlignValue(EnumE.Length,Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                }
            }else {
                switch(block.ReadKeywordHash())
                    {
                    case 673387239:{
                        alignValue=new VerticalAlignValue(EnumE.Baseline,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 235744:{
                        alignValue=new VerticalAlignValue(EnumE.Sub,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 505551072:{
                        alignValue=new VerticalAlignValue(EnumE.Super,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 136794:{
                        alignValue=new VerticalAlignValue(EnumE.Top,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 1013804718:{
                        alignValue=new VerticalAlignValue(EnumE.TextTop,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 685200325:{
                        alignValue=new VerticalAlignValue(EnumE.Middle,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 426354259:{
                        alignValue=new VerticalAlignValue(EnumE.Bottom,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 247074557:{
                        alignValue=new VerticalAlignValue(EnumE.TextBottom,Units.Length2.FromSingle(0f));
                        break;
                    }
                    case 505607249:{
                        alignValue=new VerticalAlignValue(EnumE.Baseline,Units.Length2.FromSingle(0f));
                        alignValue.Inherited=true;
                        break;
                    }
                    // Unrecognised keywords fall back to Baseline, the same as the inherited case
                    // but without the flag.
                    default:{
                        alignValue=new VerticalAlignValue(EnumE.Baseline,Units.Length2.FromSingle(0f));
                        break;
                    }
                }
            }
        }
    }
    internal class VerticalAlignValue:ValueBase{
        private EnumE type;
        private Units.Length2 length;
        internal VerticalAlignValue(EnumE type,Units.Length2 length){
            this.type=type;
            this.length=length;
        }
        internal Units.Length2 Length {
            get {
                return length;
            }
        }
        internal EnumE Type {
            get {
                return type;
            }
        }
    }
    internal class VisibilityRule:AttributeSource{
        private BoxTypeValue visibility;
        internal VisibilityRule(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            switch(block.ReadKeywordHash())
                {
                case 27497991:{
                    visibility=new BoxTypeValue(EnumB.Collapse);
                    break;
                }
                case 148329381:{
                    visibility=new BoxTypeValue(EnumB.Hidden);
                    break;
                }
                case 960366471:{
                    visibility=new BoxTypeValue(EnumB.Visible);
                    break;
                }
                case 505607249:{
                    visibility=new BoxTypeValue(EnumB.Visible);
                    visibility.Inherited=true;
                    break;
                }
                // Unrecognised keywords fall back to Visible.
                default:{
                    visibility=new BoxTypeValue(EnumB.Visible);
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
            switch(block.ReadKeywordHash())
                {
                case 24798759:{
                    space=new WhiteSpaceValue(EnumG.NoWrap);
                    break;
                }
                case 34721:{
                    space=new WhiteSpaceValue(EnumG.Pre);
                    break;
                }
                case 505607249:{
                    space=new WhiteSpaceValue(EnumG.Normal);
                    space.Inherited=true;
                    break;
                }
                // Only two keywords besides inherit are recognised. Everything else becomes
                // Normal.
                default:{
                    space=new WhiteSpaceValue(EnumG.Normal);
                    break;
                }
            }
        }
    }
    internal class WhiteSpaceValue:ValueBase{
        private EnumG type;
        internal WhiteSpaceValue(EnumG type){
            this.type=type;
        }
        internal EnumG Type {
            get {
                return type;
            }
        }
    }
    internal class ColumnWidth:AttributeSource{
        private LengthWithAuto width;
        internal ColumnWidth(){
        }
        internal ColumnWidth(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            text=block.ReadRawValue();
            // Only a leading digit, '+' or '-' selects the length branch. The IsNumeric check used
            // by the other properties is not consulted.
            if((text=(text!=null)?text.Trim():null)!=null)
                if(Char.IsNumber(text[0]) || text[0]=='+' || text[0]=='-')
            {
                LengthValue2 length=block.ParseLength(text);
                width=new LengthWithAuto(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                // The value is already converted to points. Em and Ex keep their unit for later
                // font-relative resolution, and percentages are flagged.
                switch(length.PropertyUnit)
                {
                    case EnumH.Em:
                    case EnumH.Ex:
                        width.MetricType=length.PropertyUnit;
                        break;
                    case EnumH.Percent:
                        width.Percentage=true;
                        width.MetricType=length.PropertyUnit;
                        break;
                    // Every other unit is recorded as Point, because the stored length is already
                    // in points.
                    default:
                        width.MetricType=EnumH.Point;
                        break;
                }
            }else {
                // Keywords other than auto and inherit leave width unchanged, which is null on a
                // fresh instance.
                switch(text.ToLower())
                    {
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
    internal class LetterSpacingProperty:AttributeSource{
        private LengthValue3 spacing;
        internal LetterSpacingProperty(StyleBlock block){
            Apply(block);
        }
        override internal void Apply(StyleBlock block){
            string text=null;
            if(block.IsNumeric()){
                text=block.ReadRawValue().Trim();
                LengthValue2 length=block.ParseLength(text);
                spacing=new LengthValue3(Layout.UnitResolver.GetValueInPoints(new StyleValueHolder(length)));
                spacing.MetricType=length.PropertyUnit;
            }else {
                text=block.ReadKeyword();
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
        override internal ValueBase CssValue {
            get {
                return spacing;
            }
        }
    }
}
namespace RichText {
    internal class EmbeddedFont:Graphics.BelleTor.PdfFont{
        private Core.BelleTor.Text.TrueTypeFont font;
        private Core.BelleTor.Text.FontEmbedOptions lineBreaker;
        private static byte[] length1Key=new byte[]{76,101,110,103,116,104,49};
        private static byte[] fontFile2Key=new byte[]{70,111,110,116,70,105,108,101,50};
        private static byte[] fontFile3Key=new byte[]{70,111,110,116,70,105,108,101,51};
        private static byte[] trueTypeName=new byte[]{84,114,117,101,84,121,112,101};
        private static byte[] openTypeName=new byte[]{79,112,101,110,84,121,112,101};
        private static byte[] winAnsiEncodingName=new byte[]{87,105,110,65,110,115,105,69,110,99,111,100,105,110,103};
        /// <summary>
        /// The base class receives the font's own encoder, so character encoding follows the
        /// wrapped TrueType font.
        /// </summary>
        internal EmbeddedFont(Core.BelleTor.Text.TrueTypeFont font,Core.BelleTor.Text.FontEmbedOptions lineBreaker):base(font.Encoder){
            this.font=font;
            this.lineBreaker=lineBreaker;
        }
        override public short Descender{
            get {
                return font.Descender;
            }
        }
        override public short Ascender{
            get {
                return font.Ascender;
            }
        }
        /// <summary>
        /// The strikeout and underline metrics are all reported as 0 for embedded fonts.
        /// </summary>
        internal override short StrikeOutSize {
            get{
                return 0;
            }
        }
        internal override short StrikeOutPosition {
            get{
                return 0;
            }
        }
        internal override short UnderlinePosition {
            get{
                return 0;
            }
        }
        internal override short UnderlineThickness {
            get{
                return 0;
            }
        }
        override public Core.BelleTor.Text.FontEmbedOptions LineBreaker{
            get {
                return lineBreaker;
            }
        }
        override public string Name{
            get {
                return font.OutLineData.NameTable.Name;
            }
        }
        /// <summary>
        /// Maps the character to a glyph index through cmap and reads that glyph's advance width
        /// from hmtx.
        /// </summary>
        override public short GetGlyphWidth(char glyph)
        {
            return font.OutLineData.HmtxTable.GlyphWidths[(int)font.OutLineData.CmapTable.GetGlyphIndex(glyph)];
        }
        /// <summary>
        /// Must match the number of objects that Draw writes: font dictionary, descriptor, font
        /// stream and length object.
        /// </summary>
        override public int RequiredPdfObjects{
            get {
                return 4;
            }
        }
        internal override string BaseFontName {
            get{
                return Name;
            }
        }
        internal override short BoundingBoxTop {
            get{
                return font.BoundingBoxTop;
            }
        }
        internal override short BoundingBoxBottom {
            get{
                return font.BoundingBoxBottom;
            }
        }
        override public void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            DrawFontDictionary(writer);
            DrawFontDescriptor(writer);
            // The stream object is written third, after the font dictionary and the descriptor.
            // Each of the four objects points with GetObjectNumber(1) to the object written right
            // after it, so this write order must stay as it is.
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.LengthKey);
            // The stream length is only known after compression. For that reason Length refers to
            // a separate object that is written after the stream.
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterKey);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FlateDecodeName);
            // The length1Key entry carries the uncompressed byte count of the font data, not the
            // compressed count that Length resolves to.
            writer.WriteName(length1Key);
            writer.WriteInteger(font.OutLineData.FontContents.Length);
            // Only PostScript outlines add a subtype name to the stream dictionary. TrueType
            // outlines write none.
            if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.PostScriptOutLine)
            {
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.SubtypeKey);
                writer.WriteName(openTypeName);
            }
            writer.WriteDictionaryClose();
            // Returns the number of compressed bytes. That number becomes the content of the
            // fourth object.
            int streamLength=writer.WriteStreamWithCompression(font.OutLineData.FontContents,font.OutLineData.FontContents.Length);
            writer.WriteEndObject();
            // This is the fourth object that RequiredPdfObjects counts. It holds only the
            // compressed stream length.
            writer.WriteBeginObject();
            writer.WriteNumber(streamLength);
            writer.WriteEndObject();
        }
        private void DrawFontDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FontTypeName);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.SubtypeKey);
            if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.TrueTypeOutLine)
                writer.WriteName(trueTypeName);
            else if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.PostScriptOutLine)
                writer.WriteName(Graphics.BelleTor.PdfFont.Type1Name);
            writer.WriteName(Graphics.BelleTor.PdfFont.BaseFontKey);
            writer.WriteName(font.OutLineData.NameTable.Name);
            writer.WriteName(Graphics.BelleTor.PdfFont.FirstCharKey);
            writer.WriteNumber0();
            writer.WriteName(Graphics.BelleTor.PdfFont.LastCharKey);
            writer.WriteNumber(255);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontDescriptorName);
            // Points to the descriptor, which Draw writes immediately after this dictionary.
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteName(Graphics.BelleTor.PdfFont.EncodingKey);
            writer.WriteName(winAnsiEncodingName);
            writer.WriteName(Graphics.BelleTor.PdfFont.WidthsKey);
            writer.WriteArrayOpen();
            // The 256 entries must line up with FirstChar 0 and LastChar 255 written above.
            short[] widths=new short[256];
            for(int code=0;code < 256;code++)
            {
                // Searches all glyphs linearly for one whose mapped code equals this code, and the
                // first match wins. The cost is 256 times the glyph count.
                for(int glyph=0;glyph < font.OutLineData.CmapTable.GlyphIndexToUnicodes.Length;glyph++)
                    if(font.OutLineData.CmapTable.GlyphIndexToUnicodes[glyph]==code)
                {
                    widths[code]=font.OutLineData.HmtxTable.GlyphWidths[glyph];
                    break;
                }
                // A code with no matching glyph, or a glyph of zero width, takes the width of code
                // 0 instead. Code 0 itself keeps whatever it found.
                if(code > 0 && widths[code]==0)
                    widths[code]=widths[0];
                writer.WriteNumber(widths[code]);
            }
            writer.WriteArrayClose();
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
        private void DrawFontDescriptor(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontDescriptorName);
            writer.WriteName(Graphics.BelleTor.PdfFont.FlagsKey);
            writer.WriteNumber(32);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontNameKey);
            writer.WriteName(font.OutLineData.NameTable.Name);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontBBoxKey);
            writer.WriteArrayOpen();
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxLeft);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxBottom);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxRight);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxTop);
            writer.WriteArrayClose();
            writer.WriteName(Graphics.BelleTor.PdfFont.ItalicAngleKey);
            writer.WriteNumber(font.OutLineData.PostTable.ItalicAngle);
            writer.WriteName(Graphics.BelleTor.PdfFont.AscentKey);
            // Ascent and Descent are taken from the head table bounding box, not from the font's
            // Ascender and Descender properties.
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxTop);
            writer.WriteName(Graphics.BelleTor.PdfFont.DescentKey);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxBottom);
            writer.WriteName(Graphics.BelleTor.PdfFont.CapHeightKey);
            writer.WriteNumber(font.OutLineData.CapHeight);
            writer.WriteName(Graphics.BelleTor.PdfFont.StemVKey);
            writer.WriteNumber0();
            if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.TrueTypeOutLine)
                writer.WriteName(fontFile2Key);
            else if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.PostScriptOutLine)
                writer.WriteName(fontFile3Key);
            // Points to the font stream, which Draw writes immediately after this descriptor. The
            // key before it depends on the outline kind.
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
    }
}
namespace BelleTor.PageElements.Forms {
    internal class CheckBoxField:FormElement{
        private TextBlockElement label;
        private float labelOffset=10f;
        internal CheckBoxField(string name,float x,float y,float width,float height,string labelText):base(name,x,y,width,height){
            label=new TextBlockElement(labelText,x,y,width,height);
        }
        public TextBlockElement Label {
            get {
                return label;
            }
        }
        public float LabelOffset {
            get {
                return labelOffset;
            }
            set {
                labelOffset=value;
            }
        }
        /// <summary>
        /// The box is drawn before its label.
        /// </summary>
        override public void Draw(Core.BelleTor.IO.ContentWriter writer)
        {
            base.Draw(writer);
            label.Draw(writer);
        }
        internal override float ComputeHeight(float maxHeight)
        {
            // Places the label to the right of the box. For example, with X 50, Width 12 and an
            // offset of 10, the label starts at 72. Label width shrinks by Width plus offset on
            // every call.
            label.X=X+Width+labelOffset;
            label.Width-=Width+labelOffset;
            label.Height=label.GetRemainingHeight(maxHeight);
            // The row height is the larger of the label height and the box height.
            if(label.Height > Height)
                return label.Height;
            return Height;
        }
        /// <summary>
        /// After the base move, the label takes the field's new Y. The field's X is reset to 0.
        /// </summary>
        internal override void Reposition(float offset)
        {
            base.Reposition(offset);
            label.Y=Y;
            X=0f;
        }
    }
}
