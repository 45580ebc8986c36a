/*
 * Box layout element that carries text styles and a stored baseline shift amount, and hands
 * sizing, splitting and drawing to the shared BoxLayoutElement routines. Layout calls
 * GetMaxNonBreakableContentWidth and Arrange to fill cached widths, then Split to size against the
 * available area; Render then places the output under a paragraph structure element before
 * drawing.
 */
namespace Layout
{
	internal class BaselineShiftElement : BoxLayoutElement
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
				// The cast throws InvalidCastException for any style that is not a TextStyle, so
				// Clone relies on Styles.Clone() returning one.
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
				return 235744;
			}
		}

		private float baselineShift;

		internal float BaselineShift
		{
			get
			{
				return baselineShift;
			}
			set
			{
				baselineShift = value;
			}
		}

		internal override Units.Length2 GetMaxNonBreakableContentWidth()
		{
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

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				// Each read builds a new, empty element that receives the second half of a split;
				// nothing from this instance is copied into it.
				return new BaselineShiftElement();
			}
		}

		internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
		{
		  DrawBox(writer, x, y);
		}

		internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, ref System.Collections.Generic.List<RelationEntry> relations)
		{
		  Graphics.BelleTor.StructureElement paragraph = null;

		  // A null tag type counts as not a paragraph; in that case a new paragraph node is
		  // created under the parent, so the content ends up inside a paragraph either way.
		  if (parent.TagType == null || parent.TagType != Graphics.BelleTor.StructureTagType.Paragraph) {
			paragraph = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
			paragraph.Parent = parent;
		  }
		  else {
			paragraph = parent;
		  }

		  // Only an unsplit element or the first piece of a split records a relation entry, keyed
		  // by this object's hash code.
		  if (Relation == ResultKind.None || Relation == ResultKind.First) {
			relations.Add(new RelationEntry(GetHashCode(), paragraph));
		  }

		  DrawWithRelations(writer, x, y, paragraph, ref relations);
		}

		internal override LayoutElement Clone()
		{
		  BaselineShiftElement clone = new BaselineShiftElement();
		  // The parent reference is shared, while both style objects are cloned and Lines is
		  // cloned only when present.
		  clone.ParentLayoutElement = ParentLayoutElement;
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
