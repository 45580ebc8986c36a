/*
 * Lays out and tags a list container. Split and Draw2 choose between block-box and sized layout
 * from IsBlockElement. Render wraps the content in a List structure element whose tag name depends
 * on the id given at construction. It records that element in the shared relations list and then
 * draws the children against it. Clone and GetSplittedElement both keep the id.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using HtmlElements;
using Units;

namespace Layout
{
    internal class ListElement : BoxLayoutElement
    {
        private TextStyle textStyle = new TextStyle();

        private HtmlListKind listType = HtmlListKind.Definition;

        private ListMarkerStyle listStyleType = ListMarkerStyle.None;

        private int styleListCount = 1;

        private bool isBlockElement = true;

        private bool isIgnoreTopMargin;

        /// <summary>
        /// GetSplittedElement copies only the id and marquee settings into the new element. There,
        /// list type, marker style and count start from their defaults. Clone, by contrast, copies
        /// type, marker style and the top-margin flag.
        /// </summary>
        private int id;internal ListElement(int id){this.id=id;}internal override StyleBase Styles{get{return textStyle;}set{textStyle= (TextStyle)value;}}internal override int Id{get{return id;}}internal override bool IsBlockElement{get{return isBlockElement;}set{isBlockElement= value;}}internal HtmlListKind ListType{get{return listType;}set{listType= value;}}internal ListMarkerStyle ListStyleType{get{return listStyleType;}set{listStyleType= value;}}internal int StyleListCount{get{return styleListCount;}set{styleListCount= value;}}internal override BoxLayoutElement GetSplittedElement{get {ListElement element=new ListElement(id);element.MarqueeDirection=MarqueeDirection;element.MarqueeEnable=MarqueeEnable;return element;}}internal override bool IsIgnoreTopMargin{get{return isIgnoreTopMargin;}set{isIgnoreTopMargin= value;}}internal override Length2 GetMaxNonBreakableContentWidth(){ EnsureMaxNonBreakableWidth();return MaxNonBreakableContentWidth;
}internal override void Arrange(){ EnsureMaximumContentWidth();
}internal override LayoutElement Split(Length2 width,Length2 height){ if(IsBlockElement){return  LayoutBlockBox(width,height);      }
return LayoutWithSizing(width,height);
}internal override void Draw2(ContentWriter writer,Length2 x,Length2 y){ if(IsBlockElement)
{DrawBlock(writer,x,y);
return;
}
 DrawBox(writer,x,y);
}internal override void Render(ContentWriter writer,Length2 x,Length2 y,StructureElement parent,ref List<RelationEntry>relations){ StructureElement listElement;
// Ids 2585, 2595 and 2613 give the tag names OL, UL and DL. Any other id gets a List element
// without a name.
if(Id==2585){listElement=new StructureElement(new StructureTagElement("OL",StructureTagType.List),true);
}else if(Id==2595){listElement=new StructureElement(new StructureTagElement("UL",StructureTagType.List),true);
}else if(Id==2613){listElement=new StructureElement(new StructureTagElement("DL",StructureTagType.List),true);
}else{listElement=new StructureElement(StructureTagType.List,true);
}
listElement.Parent=parent;
// Only a Relation of None or First adds an entry mapping this element's hash code to its structure
// element; other Relation values add nothing.
if(Relation==ResultKind.None||Relation==ResultKind.First){relations.Add(new RelationEntry(GetHashCode(),listElement));
}
// With no laid-out lines, DrawOrder is still raised by one and an empty marked-content sequence is
// written for the list element before drawing.
if(Lines==null){writer.DocumentWriter.DrawOrder+=1;
listElement.BeginMarkedContent(writer);
PdfDocumentHelper.EndMarkedContent(writer);
}
if(isBlockElement)
{DrawInlineAnnotated(writer,x,y,listElement,ref relations);
return;
}
 DrawWithRelations(writer,x,y,listElement,ref relations);
}internal override LayoutElement Clone(){ ListElement  copy=new ListElement(id);
// The clone shares the parent element but gets its own style copies and, when present, cloned
// lines.
copy.ParentLayoutElement=ParentLayoutElement;
copy.Styles=Styles.Clone();
copy.BoxStyles= (BoxStyle)BoxStyles.Clone();
copy.IsBlockElement=isBlockElement;
copy.ListStyleType=listStyleType;
copy.ListType=listType;
copy.IsIgnoreTopMargin=isIgnoreTopMargin;
if( Lines!=null){copy.Lines=Lines.Clone();
}
return copy;
}}

}
