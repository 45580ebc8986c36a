/*
 * Box layout element with text styles that relies on BoxLayoutElement for measuring, splitting and
 * drawing, and hands the marquee settings on to the piece made when it is split. Cached widths
 * come from the Ensure calls, Split sizes the box against the available space, and GetContinuation
 * breaks off the first word. Render wraps the drawing in a paragraph structure element and records
 * a relation entry.
 */
namespace Layout
{
	internal class MarqueeElement : BoxLayoutElement
	{
		private TextStyle style = new TextStyle();

		internal override StyleBase Styles
		{
			get
			{
				return style;
			}
			set
			{
				style = (TextStyle)value;
			}
		}

		private bool isBlockElement;

		internal override bool IsBlockElement
		{
			get
			{
				return isBlockElement;
			}
			set
			{
				isBlockElement = value;
			}
		}

		internal override int Id
		{
			get
			{
				return 627435190;
			}
		}

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
			  // Unlike a bare new instance, the split piece gets MarqueeDirection and
			  // MarqueeEnable copied, so both halves keep the same marquee setting.
			  MarqueeElement element = new MarqueeElement();
		  	  element.MarqueeDirection = MarqueeDirection;
		  	  element.MarqueeEnable = MarqueeEnable;
			  return element;
			}
		}

		internal override Units.Length2 GetMaxNonBreakableContentWidth()
		{
		  EnsureMaxNonBreakableWidth();
		  // Returns the cached width only after EnsureMaxNonBreakableWidth has filled it.
		  return MaxNonBreakableContentWidth;
		}

		internal override void Arrange()
		{
		  EnsureMaximumContentWidth();
		}

		internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
		{
		  return LayoutWithSizing(availableWidth, availableHeight);
		}

		internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
		{
		  DrawBox(writer, x, y);
		}

		internal override LayoutElement GetContinuation()
		{
		  return SplitFirstWord();
		}

		internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, ref System.Collections.Generic.List<RelationEntry> relations)
		{
		  Graphics.BelleTor.StructureElement paragraph = null;

		  // A parent that is not a paragraph, including one whose tag type is null, gets a new
		  // paragraph child; a paragraph parent is reused.
		  if (parent.TagType == null || parent.TagType != Graphics.BelleTor.StructureTagType.Paragraph) {
			paragraph = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
			paragraph.Parent = parent;
		  }
		  else {
			paragraph = parent;
		  }

		  // Only the whole element or the first piece of a split records its hash code against the
		  // paragraph.
		  if (Relation == ResultKind.None || Relation == ResultKind.First) {
			relations.Add(new RelationEntry(GetHashCode(), paragraph));
		  }

		  DrawWithRelations(writer, x, y, paragraph, ref relations);
		}

		internal override LayoutElement Clone()
		{
		  MarqueeElement clone = new MarqueeElement();
		  clone.ParentLayoutElement = ParentLayoutElement;
		  // Styles.Clone() must yield a TextStyle because the Styles setter casts it.
		  clone.Styles = Styles.Clone();
		  clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
		  clone.IsBlockElement = isBlockElement;

		  if (Lines != null) {
			clone.Lines = Lines.Clone();
		  }

		  return clone;
		}
	}
}
