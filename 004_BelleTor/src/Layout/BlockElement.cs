/*
 * Lays out and tags a generic block of content. Split and Draw2 pick the block-box path or the
 * sized path from IsBlockElement. Render nests a Caption and then a Paragraph structure element
 * under the given parent and draws the content against the Paragraph. Id is the same fixed value
 * for every instance.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class BlockElement : BoxLayoutElement
    {
        private TextStyle textStyle = new TextStyle();

        private bool isBlockElement = true;

        /// <summary>
        /// GetSplittedElement returns a new BlockElement with default styles and IsBlockElement
        /// true, not a copy of this one.
        /// </summary>
        internal override StyleBase Styles{get{return textStyle;}set{textStyle= (TextStyle)value;}}internal override int Id{get{return 622899778;}}internal override BoxLayoutElement GetSplittedElement{get{return new BlockElement();}}internal override bool IsBlockElement{get{return isBlockElement;}set{isBlockElement= value;}}

        /// <summary>
        /// EnsureMaxNonBreakableWidth runs before the cached MaxNonBreakableContentWidth is read,
        /// so the value is filled in on first use; Arrange likewise only ensures the maximum
        /// content width.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth(){ EnsureMaxNonBreakableWidth();return MaxNonBreakableContentWidth;
}internal override void Arrange(){ EnsureMaximumContentWidth();
}internal override LayoutElement Split(Length2 width,Length2 height){ if(IsBlockElement){return  LayoutBlockBox(width,height);      }
// Reached only when IsBlockElement is false, so inline-style elements are sized with
// LayoutWithSizing instead of LayoutBlockBox.
return LayoutWithSizing(width,height);
}internal override void Draw2(ContentWriter writer,Length2 x,Length2 y){ if(IsBlockElement)
{DrawBlock(writer,x,y);
return;
}
 DrawBox(writer,x,y);
}internal override void Render(ContentWriter writer,Length2 x,Length2 y,StructureElement parent,ref List<RelationEntry>relations){ StructureElement captionElement=new StructureElement(StructureTagType.Caption,true);
// The Caption sits under the caller's parent and the Paragraph under the Caption, and both drawing
// paths tag content against the Paragraph.
captionElement.Parent=parent;
StructureElement paragraphElement=new StructureElement(StructureTagType.Paragraph,true);
paragraphElement.Parent=captionElement;
if(IsBlockElement){DrawInlineAnnotated(writer,x,y,paragraphElement,ref relations);
}
else{DrawWithRelations(writer,x,y,paragraphElement,ref relations);
}
}internal override LayoutElement Clone(){ BlockElement  copy=new BlockElement();
// The clone shares the parent element but gets its own copies of the text and box styles, and of
// the laid-out lines when there are any.
copy.ParentLayoutElement=ParentLayoutElement;
copy.Styles=Styles.Clone();
copy.BoxStyles= (BoxStyle)BoxStyles.Clone();
copy.IsBlockElement=isBlockElement;
if(Lines!=null){copy.Lines=Lines.Clone();
}
return copy;
}}

}
