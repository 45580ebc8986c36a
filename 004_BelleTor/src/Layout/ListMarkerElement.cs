/*
 * Measures and draws the marker in front of a list item: a bullet glyph, a numbered text ending in
 * a dot, or an image. Split must run first. It sets the font size, font set, marker text, Width
 * and Height that Draw2 and Render read later. Draw2 writes the marker as plain content. Render
 * wraps it in a Label structure element, or in artifact marked content when there is no parent.
 */
using System;
using App.Html.Styling;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;
using HtmlElements;
using Units;

namespace Layout
{
    internal class ListMarkerElement : LayoutElement
    {
        private ListMarkerStyle listStyleType=ListMarkerStyle.NotSet;

        private string imageUrl;

        private string baseHref;

        /// <summary>
        /// When IsNotLiTag is set, Draw2 and Render draw nothing, though Render still creates the
        /// Label element.
        /// </summary>
        private bool isNotLiTag;

        private char[] styleText;

        private float fontSize;

        private bool includeStyleElement;

        private StyleContext context;

        private TextStyle textStyle;

        private FontSet fontSet;

        private HtmlImageElement imageElement;

        private Length2 paddingValue=Length2.Zero;

        /// <summary>
        /// Split sets laidOut in every case except style None without an image URL.
        /// </summary>
        private bool laidOut;
        /// <summary>
        /// Split always returns null. Font sizes above 12 are scaled by 0.75, so 16 becomes 12.
        /// With an image URL, the image is created and split only once; if it gives nothing to
        /// draw, a "● " bullet is measured instead. Disc and NotSet both give "● ". Circle and
        /// Square use their own glyphs, each followed by a space. The symbol cases measure width
        /// with GetTextWidth, and height is the font ascender. Other styles use the Symbol font for
        /// WingDing, reread the unscaled size (12 if zero) and append a dot, so "3" becomes "3.".
        /// </summary>
        internal override StyleBase Styles{get{return textStyle;}set{textStyle= (TextStyle)value;}}internal override int Id{get{return 1201;}}internal char[] StyleText{get{return styleText;}set{styleText= value;}}internal ListMarkerStyle ListStyleType{get{return listStyleType;}set{listStyleType= value;}}internal bool IsNotLiTag{get{return isNotLiTag;}set{isNotLiTag= value;}}internal string ImageUrl{set{imageUrl=value;}}internal string BaseHref{set{baseHref= value;}}internal bool IncludeStyleElement{get{return includeStyleElement;}set{includeStyleElement=value;}}internal bool LaidOut{get{return laidOut;}set{laidOut= value;}}internal Length2 PaddingValue{get{return paddingValue;}set{paddingValue= value;}}internal ListMarkerElement(StyleContext context){this.context=context;}internal override LayoutElement Split(Length2 width,Length2 height){fontSize = (float)Length2.Convert(((TextStyle) Styles).Font.FontSize);if(fontSize>12f){fontSize*=0.75f;}fontSet=context.FontList.GetFont(( TextStyle)Styles,context);if(imageUrl!=null){ if(imageElement==null){imageElement=new HtmlImageElement (context,imageUrl,baseHref);imageElement.Split(width,height);}if(imageElement.ImageToDrawInformation==null){styleText="● ".ToCharArray();fontSet=SelectFont('●',fontSet);Width=Length2.Convert(fontSet.Font.GetTextWidth( styleText,fontSize));Height=Length2.Convert(fontSet.Font.GetAscender(fontSize));}else{Width=imageElement.Width;Height=imageElement.Height;}laidOut=true;}else{switch(listStyleType){case ListMarkerStyle.None:break;case ListMarkerStyle.Circle:styleText="○ ".ToCharArray();fontSet=SelectFont('○',fontSet);Width=Length2.Convert(fontSet.Font.GetTextWidth(styleText,fontSize));Height=Length2.Convert(fontSet.Font.GetAscender(fontSize));this.laidOut=true;break;case ListMarkerStyle.Disc:case ListMarkerStyle.NotSet:styleText="● ".ToCharArray();fontSet=SelectFont('●',fontSet);this.Width=Length2.Convert(fontSet.Font.GetTextWidth(styleText,fontSize));this.Height=Length2.Convert(fontSet.Font.GetAscender(fontSize));laidOut=true;break;case ListMarkerStyle.Square:styleText="■ ".ToCharArray();fontSet=SelectFont('■',fontSet);this.Width=Length2.Convert(fontSet.Font.GetTextWidth( styleText,fontSize));this.Height=Length2.Convert(fontSet.Font.GetAscender(fontSize));laidOut=true;break;default:if(listStyleType==ListMarkerStyle.WingDing){fontSet=FontSet.Symbol;}else{fontSet=context.FontList.GetFont (textStyle,context);}if(styleText!=null){fontSize=(float)Length2.Convert( textStyle.Font.FontSize);if(fontSize==0){fontSize=12;}int length=styleText.Length;char[]numberedText=new char[length+1];Array.Copy( styleText,numberedText,length);numberedText[length]='.';styleText=numberedText;


// For numbered text, the width covers the whole text including the added dot. SelectFont keeps the
// given font only if it is a TrueType font whose cmap has a glyph index above 0 for the character;
// otherwise it uses the default font. When IncludeStyleElement is false and x is positive, Draw2
// moves left by padding/5 plus Width before adding AlignX. For example, x 100, padding 20 and
// width 10 give 86.
Width=TextLayoutHelper.MeasureTextWidth(styleText,0,styleText.Length,0,0,fontSet.Font,fontSize);Height=Length2.Convert(fontSet.Font.GetAscender( fontSize));}laidOut=true;break;}}return null;}private FontSet SelectFont(char character,FontSet font){if(font.Font is TrueTypeFont && (( TrueTypeFont)font.Font).OutLineData.CmapTable.GetGlyphIndex(character)>0){return font;}else{return context.FontList.DefaultFont;}}internal override void Draw2(ContentWriter writer,Length2 x,Length2 y){if(!isNotLiTag){float left=(float)Length2.Convert(x);if(!IncludeStyleElement&&left>0){left-=(float)Length2.Convert(Length2.Add(Length2.Divide(paddingValue,5),Width));}left+=(float)Length2.Convert(AlignX);writer.SetTextMode();if(imageUrl!=null&&imageElement!=null&&imageElement.ImageToDrawInformation!=null){imageElement.Draw2( writer,Length2.Convert(left),y);}else{switch(listStyleType){case ListMarkerStyle.Disc:case ListMarkerStyle.Square:case ListMarkerStyle.Circle:if(fontSet!=null&&styleText!=null){writer.SetStrokeColor( textStyle.TextColor);writer.SetFillColor(textStyle.TextColor);writer.SetFont(fontSet.Font,fontSize);writer.Write_Tm(left,(float)Length2.Convert(y));writer.ShowText(styleText,0,styleText.Length,false);}break;case ListMarkerStyle.None:if(imageUrl!=null){imageElement.Draw2(writer,Length2.Convert(left),Length2.Subtract(y,Height));}break;default:if(styleText!=null){writer.SetFont(fontSet.Font,fontSize);writer.SetFillColor(textStyle.TextColor);writer.Write_Tm(left,(float)Length2.Convert(y));writer.ShowText(styleText,0,styleText.Length,false);}break;}}}}internal override void Render(ContentWriter writer,Length2 x,Length2 y,StructureElement parent){ StructureElement label=new StructureElement(StructureTagType.Label,true);
label.Parent=parent;
// Render computes the same left position as Draw2. An image marker is rendered under the Label.
// Otherwise DrawOrder goes up by one and the text goes into marked content, tagged as an artifact
// when parent is null or as the Label otherwise.
if(!isNotLiTag){float left=(float)Length2.Convert(x);if(!IncludeStyleElement &&left>0){left-=(float)Length2.Convert(Length2.Add(Length2.Divide(PaddingValue,5),Width));}left+=(float)Length2.Convert(AlignX);writer.SetTextMode();if(imageUrl!=null&&imageElement!=null){imageElement.Render(writer,Length2.Convert(left),y,label);


}else{writer.DocumentWriter.DrawOrder+=1;if(parent==null){ArtifactElement.BeginMarkedContent(writer);


}else{label.BeginMarkedContent(writer);}switch(listStyleType){case ListMarkerStyle.Disc:case ListMarkerStyle.Square:case ListMarkerStyle.Circle:if(fontSet!=null&&styleText!=null){writer.SetStrokeColor(textStyle.TextColor);
// Render sets the font three units smaller than Draw2 does, so a stored size of 12 is drawn at 9.
writer.SetFillColor(textStyle.TextColor);writer.SetFont(fontSet.Font,fontSize-3);writer.Write_Tm(left,(float)Length2.Convert(y));


writer.ShowText(styleText,0,styleText.Length,false);}break;case ListMarkerStyle.None:if(imageUrl!=null){imageElement.Draw2(writer,Length2.Convert(left),Length2.Subtract(y,
Height));}break;default:if(styleText!=null){writer.SetFont(fontSet.Font,fontSize-3);writer.SetFillColor(textStyle.TextColor);


writer.Write_Tm(left,(float)Length2.Convert(y));writer.ShowText(styleText,0,styleText.Length,false);}break;}PdfDocumentHelper.EndMarkedContent(writer);}}}
/// <summary>
/// The clone shares the style context and copies styles, text, marker style, image URL and base
/// href. The font set, font size, image element and laidOut stay at their defaults.
/// </summary>
internal override LayoutElement Clone(){ListMarkerElement copy=new ListMarkerElement(context);
copy.ParentLayoutElement=ParentLayoutElement;
copy.Styles=Styles.Clone();
copy.BoxStyles= (BoxStyle)BoxStyles.Clone();
copy.StyleText=styleText;
copy.ListStyleType=listStyleType;
copy.ImageUrl=imageUrl;
copy.BaseHref=baseHref;
return copy;
}}

}
