/*
 * Holds where a text segment starts and how long it is, together with the placeholder text object
 * it refers to.
 */
namespace Layout
{
	internal class TextSegmentInfo
	{
		internal int startIndex;
		internal int segmentLength;
		internal App.Tables.PlaceholderText textSegment;
		internal int StartIndexInHtmlText{get{return startIndex;}
			set{startIndex = value;}}
		internal int Length{get{return segmentLength;}
			set{segmentLength = value;}}
		internal App.Tables.PlaceholderText TextSegment{get{return textSegment;}
			set{textSegment = value;}}
	}
}
