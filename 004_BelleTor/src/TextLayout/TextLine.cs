namespace TextLayout
{
	/// <summary>
	/// One laid-out line: its character range, width in glyph units (1/1000 em), top offset and
	/// space count, and whether it starts a paragraph or ends with a hard return. Glyph-based
	/// layouts keep the line's glyphs too.
	/// </summary>
	internal class TextLine
	{
		internal TextLine(int start, int length, int width, float yOffset, int spaceCount, bool newParagraph, bool hardReturn, bool hyphenate)
		{
			Start = start;
			Length = length;
			MWidth = width;
			YOffset = yOffset;
			SpaceCount = spaceCount;
			NewParagraph = newParagraph;
			HardReturn = hardReturn;
			Hyphenate = hyphenate;
		}

		internal TextLine(OpenTypeLayout.GlyphBuffer glyphs)
		{
			GlyphInformationList = glyphs;
		}

		internal int Start { get; set; }
		internal int Length { get; set; }
		internal int MWidth { get; set; }
		internal float YOffset { get; set; }
		internal int SpaceCount { get; set; }
		internal bool NewParagraph { get; set; }
		internal bool HardReturn { get; set; }
		internal bool Hyphenate { get; set; }
		internal OpenTypeLayout.GlyphBuffer GlyphInformationList { get; set; }

		/// <summary>
		/// The line's pieces in the order they are shown; null while it has none.
		/// </summary>
		internal System.Collections.Generic.List<LineSegment> Items { get; private set; }

		/// <summary>
		/// Appends a piece of the glyph buffer to the line and returns its advance (1/1000 em).
		/// </summary>
		internal int AddSegment(LineSegment segment)
		{
			if (Items == null)
			{
				Items = new System.Collections.Generic.List<LineSegment>();
			}
			Items.Add(segment);
			int width = 0;
			for (int i = segment.Start; i <= segment.End && i < GlyphInformationList.Length; i++)
			{
				width += GlyphInformationList[i].x_advance;
			}
			return width;
		}

		internal float GetWidth(float fontSize)
		{
			return MWidth * fontSize / 1000f;
		}
	}
}
