/*
 * Lays out a single list entry and tags it as a ListItem that holds a ListBody. The relations list
 * points to the body, and child content is drawn against it. The entry keeps its marker element
 * and a count, and both are passed to split pieces and clones.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class ListItemElement : BoxLayoutElement
    {
        private TextStyle textStyle = new TextStyle();

        /// <summary>
        /// StyleCount starts at int.MinValue and is copied unchanged into split pieces and clones.
        /// </summary>
        private int styleCount = int.MinValue;

        private bool isBlockElement = true;
        internal override StyleBase Styles{get{return textStyle;}set{textStyle= (TextStyle)value;}}internal override int Id{get{return 1000;}}

        private ListMarkerElement styleElement;

        /// <summary>
        /// GetSplittedElement hands the same marker object to the new piece, while Clone makes an
        /// independent copy of it. Draw2 always uses DrawBlock, whatever IsBlockElement holds.
        /// </summary>
        internal ListMarkerElement StyleElement{get{return styleElement;}set{styleElement= value;}}internal int StyleCount{get{return styleCount;}set{styleCount= value;}}internal override bool IsBlockElement{get{return isBlockElement;}set{isBlockElement= value;}}internal override BoxLayoutElement GetSplittedElement{get {ListItemElement element=new ListItemElement();element.StyleCount=styleCount;element.StyleElement=styleElement;element.MarqueeDirection=MarqueeDirection;element.MarqueeEnable=MarqueeEnable;return element;}}internal override Length2 GetMaxNonBreakableContentWidth(){ EnsureMaxNonBreakableWidth();return MaxNonBreakableContentWidth;
}internal override void Arrange(){ EnsureMaximumContentWidth();
}internal override LayoutElement Split(Length2 width,Length2 height){ if(IsBlockElement){return  LayoutBlockBox(width,height);      }
return LayoutWithSizing(width,height);
}internal override void Draw2(ContentWriter writer,Length2 x,Length2 y){ DrawBlock(writer,x,y);
}internal override void Render(ContentWriter writer,Length2 x,Length2 y,StructureElement parent,ref List<RelationEntry>relations){ StructureElement listItem=new StructureElement(StructureTagType.ListItem,true);
listItem.Parent=parent;
// The border rectangle is given the sum of the top and bottom margins as its height and the
// element Width as its width, all converted to float.
listItem.ApplyBorder(writer,(float)Length2.Convert(x),(float)Length2.Convert(y),(float)Length2.Convert(Length2.Add(BoxStyles.Margin.Top,BoxStyles.Margin.Bottom)),(float)Length2.Convert(Width));
StructureElement listBody=new StructureElement(StructureTagType.ListBody,true);
listBody.Parent=listItem;
// Only a Relation of None or First registers the ListBody, so other Relation values add no entry.
if(Relation==ResultKind.None||Relation==ResultKind.First){relations.Add( new RelationEntry(GetHashCode(),listBody));
}
DrawInlineAnnotated(writer,x,y,listBody,ref relations);
}internal override LayoutElement Clone(){ ListItemElement  copy=new ListItemElement();
copy.ParentLayoutElement=ParentLayoutElement;
copy.Styles=Styles.Clone();
copy.BoxStyles= (BoxStyle)BoxStyles.Clone();
copy.IsBlockElement=isBlockElement;
copy.StyleCount=styleCount;
if(styleElement!=null){copy.StyleElement= (ListMarkerElement)styleElement.Clone();
}
if(Lines!=null){copy.Lines=Lines.Clone();
}
return copy;
}}

}
