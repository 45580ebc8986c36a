/*
 * Box layout element with text styles whose measuring, splitting and drawing all run through
 * BoxLayoutElement helpers. Cached widths are filled by the Ensure calls in
 * GetMaxNonBreakableContentWidth and Arrange, Split sizes the box in the available area, and
 * GetContinuation splits off the first word. Render ties the drawn content to a paragraph
 * structure element through the shared relations list.
 */
namespace Layout
{
	internal class GroupElement : BoxLayoutElement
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
				return 306046640;
			}
		}

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				// Returns a fresh, empty instance on each read for the part of the content that
				// moves on after a split.
				return new GroupElement();
			}
		}

		internal override Units.Length2 GetMaxNonBreakableContentWidth()
		{
		  EnsureMaxNonBreakableWidth();
		  // EnsureMaxNonBreakableWidth must run first so the property read next holds a computed
		  // value.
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

		  // A non-paragraph parent, or one with a null tag type, gets a new paragraph node beneath
		  // it; a paragraph parent is used directly.
		  if (parent.TagType == null || parent.TagType != Graphics.BelleTor.StructureTagType.Paragraph) {
			paragraph = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
			paragraph.Parent = parent;
		  }
		  else {
			paragraph = parent;
		  }

		  // Only an unsplit element or the first split piece adds an entry, so each element
		  // appears once in the relations list.
		  if (Relation == ResultKind.None || Relation == ResultKind.First) {
			relations.Add(new RelationEntry(GetHashCode(), paragraph));
		  }

		  DrawWithRelations(writer, x, y, paragraph, ref relations);
		}

		internal override LayoutElement Clone()
		{
		  GroupElement clone = new GroupElement();
		  clone.ParentLayoutElement = ParentLayoutElement;
		  // The setter casts the cloned style to TextStyle, which throws if Clone returns another
		  // type.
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
