/*
 * Box layout element with text styles that leaves all measuring, splitting and drawing to
 * BoxLayoutElement. The layout pass fills cached widths through GetMaxNonBreakableContentWidth and
 * Arrange, sizes the box in Split and can return a continuation made by splitting off the first
 * word. Render then wraps the drawing in a paragraph structure element and records which structure
 * element the content belongs to.
 */
namespace Layout
{
	internal class ContainerElement3 : BoxLayoutElement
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
				return 681579872;
			}
		}

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				// A new, empty instance is made on every read to take the content that moves past
				// a split.
				return new ContainerElement3();
			}
		}

		internal override Units.Length2 GetMaxNonBreakableContentWidth()
		{
		  // The Ensure call computes the cached width first; without it the property may not yet
		  // hold a value.
		  EnsureMaxNonBreakableWidth();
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

		  // If the parent is not a paragraph, a fresh paragraph node is created and attached
		  // beneath it; otherwise the parent is reused.
		  if (parent.TagType == null || parent.TagType != Graphics.BelleTor.StructureTagType.Paragraph) {
			paragraph = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
			paragraph.Parent = parent;
		  }
		  else {
			paragraph = parent;
		  }

		  // Entries are added only for None or First, so a split element is registered once, by
		  // its first piece.
		  if (Relation == ResultKind.None || Relation == ResultKind.First) {
			relations.Add(new RelationEntry(GetHashCode(), paragraph));
		  }

		  DrawWithRelations(writer, x, y, paragraph, ref relations);
		}

		internal override LayoutElement Clone()
		{
		  ContainerElement3 clone = new ContainerElement3();
		  clone.ParentLayoutElement = ParentLayoutElement;
		  // The setter casts to TextStyle, so Styles.Clone() must return one.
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
