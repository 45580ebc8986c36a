/*
 * Plain data holders with no logic of their own. TextSegment carries one piece of text as bytes
 * together with its position, font and spacing values, and TextSegmentCollection keeps an ordered
 * list of such segments.
 */
using System.Collections.Generic;

namespace ImageCodecs
{
    class TextSegment
    {

        byte[] content;
        float positionX;
        /// <summary>
        /// Nullable, so a segment can have no vertical position at all, unlike positionX, which
        /// defaults to 0.
        /// </summary>
        float? positionY;
        string fontReference;
        float fontSize;
        /// <summary>
        /// The only field with an initializer: a new segment counts as literal until a caller sets
        /// LiteralString to false.
        /// </summary>
        bool literalString = true;
        float kerningValue;
        float charSpace;
        float wordSpace;
        string xObjectName;
        bool splitedTJTextContent;
        
        internal bool SplitedTJTextContent
        {
            get { return this.splitedTJTextContent; }
            set { this.splitedTJTextContent = value; }
        }

        /// <summary>
        /// Returns and stores the array reference itself, so later changes to that array show up in
        /// the segment.
        /// </summary>
        internal byte[] Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        internal float PositionX
        {
            get { return this.positionX; }
            set { this.positionX = value; }
        }

        internal float? PositionY 
        { 
            get { return this.positionY; } 
            set { this.positionY = value;} 
        }

        internal string FontReference
        { 
            get { return this.fontReference;} 
            set { this.fontReference = value; } 
        }

        internal float FontSize
        { 
            get {return this.fontSize;} 
            set { this.fontSize = value; } 
        }

        internal bool LiteralString
        { 
            get { return this.literalString;} 
            set { this.literalString = value; } 
        }

        internal float KerningValue
        {
            get {return this.kerningValue;}
            set { this.kerningValue = value; }
        }

        internal float CharSpace {
            get { return this.charSpace; }
            set { this.charSpace = value; }
        }
        internal float WordSpace {
            get { return this.wordSpace; }
            set { this.wordSpace = value; }
        }

        internal string XObjectName { 
            get { return this.xObjectName; } 
            set { this.xObjectName = value; } 
        }

    }
    class TextSegmentCollection
    {

        internal List<TextSegment> TextContents {
            get {
                return textContents;
            }
        }

        /// <summary>
        /// Created together with the collection, so TextContents never returns null. With no
        /// setter, callers add and remove segments through the returned list.
        /// </summary>
        private List<TextSegment> textContents = new List<TextSegment>(); 

                     
    }
}
