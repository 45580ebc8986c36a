/*
 * Box layout element with text styles and a settable HasEntity flag, whose layout and drawing all
 * come from BoxLayoutElement. Widths are computed on demand through the Ensure calls, Split sizes
 * the box against the available space, and GetContinuation breaks off the first word. Render
 * places the drawing under a paragraph structure element and logs a relation entry for it.
 */
namespace Layout
{
	internal class EntityElement : BoxLayoutElement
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

		/// <summary>
		/// Stored and exposed only; no method in this class reads it.
		/// </summary>
		private bool hasEntity;

		internal bool HasEntity
		{
			get
			{
				return hasEntity;
			}
			set
			{
				hasEntity = value;
			}
		}

		internal override int Id
		{
			get
			{
				return 9705568;
			}
		}

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				// Every read returns a new element, so a caller must keep the instance it
				// receives.
				return new EntityElement();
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

		internal override LayoutElement GetContinuation()
		{
		  return SplitFirstWord();
		}

		internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
		{
		  DrawBox(writer, x, y);
		}

		internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parent, ref System.Collections.Generic.List<RelationEntry> relations)
		{
		  Graphics.BelleTor.StructureElement paragraph = null;

		  // A parent that is already a paragraph is reused; any other parent, including one with a
		  // null tag type, gets a new paragraph child that wraps this content.
		  if (parent.TagType == null || parent.TagType != Graphics.BelleTor.StructureTagType.Paragraph) {
			paragraph = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Paragraph, true);
			paragraph.Parent = parent;
		  }
		  else {
			paragraph = parent;
		  }

		  // Relation entries come only from an unsplit element or the first piece of a split,
		  // keyed by the object's hash code.
		  if (Relation == ResultKind.None || Relation == ResultKind.First) {
			relations.Add(new RelationEntry(GetHashCode(), paragraph));
		  }

		  DrawWithRelations(writer, x, y, paragraph, ref relations);
		}

		internal override LayoutElement Clone()
		{
		  EntityElement clone = new EntityElement();
		  // The parent link is shared, while styles and box styles are cloned; Lines is cloned
		  // only when it exists.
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
