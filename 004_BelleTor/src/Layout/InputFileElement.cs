/*
 * Lays out and draws an input field as a block box built from a list of laid-out lines, and emits
 * a Figure structure tag for it. Split checks the fixed height and width against the space offered
 * and hands the rest to LayoutBlockBox, then copies the first laid-out element's ascender and
 * descender. Draw2 and Render use those values and the Lines list. Both shift the origin by
 * alignment, float and margin offsets before drawing each line. Render also builds the tag, names
 * it from the attributes and registers it once in the caller's relation list.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;

namespace Layout { 
    internal class InputFileElement: BoxLayoutElement { 
		/// <summary>
		/// The setter casts, so assigning any StyleBase that is not a TextStyle throws
		/// InvalidCastException.
		/// </summary>
		internal override StyleBase Styles { get { return textStyle; } set { textStyle = (TextStyle)value; } }
		internal override int Id { get { return 445520207; } }
		internal override bool IsBlockElement { get { return isBlockElement; } set { isBlockElement = value; } }
		/// <summary>
		/// Each read returns a new, empty element with no styles, lines or attributes copied.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement { get { return new InputFileElement(); } }
		#region Public Properties
		internal FontSet TextFont {
			set {
				textFont = value;
			}
		}
		internal List<string> Attributes {
			set {
				attributes = value;
			}
		}
		#endregion
		#region Public Methods
		internal override Length2 GetMaxNonBreakableContentWidth() {
			EnsureMaxNonBreakableWidth();
			return MaxNonBreakableContentWidth;
		}
		internal override void Arrange() {
			EnsureMaximumContentWidth();
		}
		/// <summary>
		/// When a fixed height is set, the box counts as height plus TopHeight plus BottomHeight;
		/// for example 20 + 3 + 3 = 26 against 24 available fails, flags the element as not fitting
		/// and returns it whole.
		/// </summary>
		internal override LayoutElement Split(Length2 availableWidth, Length2 availableHeight) {
			if (this.BoxStyles.Height.HasValue) {
				if (Length2.GreaterThan(Length2.Add(Length2.Add(this.BoxStyles.Height.Value, this.BoxStyles.TopHeight), this.BoxStyles.BottomHeight), availableHeight)) {
					IsHeightFit = false;
					IsSplittedElement = false;
					return this;
				}
			}
			// A fixed width wider than the space returns the element unchanged, leaving
			// IsHeightFit and IsSplittedElement as they were.
			if (this.BoxStyles.Width.HasValue && Length2.GreaterThan(this.BoxStyles.Width.Value, availableWidth)) {
				return this;
			}

			BoxLayoutElement elementSplit = LayoutBlockBox(availableWidth, availableHeight);
			// The first element of the first laid-out line supplies Ascender and Descender, which
			// the Y adjustment in Draw2 and Render subtracts.
			Ascender = Lines.Head.Line.Elements.Head.Element.Ascender;
			Descender = Lines.Head.Line.Elements.Head.Element.Descender;
			return elementSplit;
		}
		internal override void Draw2(ContentWriter drawingContext
			, Length2 elementX, Length2 elementY) {
			// This element's edge flags are written into its border style on every draw, so the
			// border reflects which edges this piece owns.
			BoxStyles.Border.IsRightBorder = IsRightBorder;
			BoxStyles.Border.IsLeftBorder = IsLeftBorder;
			BoxStyles.Border.IsTopBorder = IsTopBorder;
			BoxStyles.Border.IsBottomBorder = IsBottomBorder;
			elementX = Length2.Add(elementX, Length2.Add(AlignX, BoundX));
			if (IsFloatEnable) {
				elementX = Length2.Add(elementX, X);
			}
			// The left margin is added only when this piece does not own the left border, and the
			// top margin likewise.
			if (!IsLeftBorder) {
				elementX = Length2.Add(elementX, BoxStyles.Margin.Left);
			}
			if (!IsTopBorder) {
				elementY = Length2.Add(elementY, BoxStyles.Margin.Top);
			}
			LineNode currentLine = Lines.Head;
			LayoutLine line = currentLine.Line;
			// The origin moves by TextY plus the line ascender, minus Ascender, top padding and
			// any drawn top border; for example TextY 2, line ascender 12, Ascender 10 and padding
			// 1 give +3.
			if (NeedElementYAdjustment) {
				if (currentLine != null && currentLine.Line != null) {
					line = currentLine.Line;
					elementY = Length2.Add(Length2.Add(elementY, TextY), line.Ascender);
					elementY = Length2.Subtract(Length2.Subtract(elementY, Ascender), BoxStyles.Padding.Top);
					if (BoxStyles.BorderGiven && BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.None) {
						elementY = Length2.Subtract(elementY, BoxStyles.Border.TopWidth);
					}
				}
			}
			while (currentLine != null && currentLine.Line != null) {
				line = currentLine.Line;
				// Visible and Inherit show the line; every other visibility value hides it, but
				// the line is still passed to DrawElements.
				switch (BoxStyles.Visibility) {
					case VisibilityKind.Visible:
					case VisibilityKind.Inherit:
						line.Visibility = true;
						break;
					default:
						line.Visibility = false;
						break;
				}
				if (line != null && line.Elements != null) {
					//We render the line on page
					line.DrawElements(drawingContext, elementX, elementY);
				}
				currentLine = currentLine.Next;
			}
		}

		internal override void Render(ContentWriter drawingContext
			, Length2 elementX, Length2 elementY, StructureElement imageTag, ref List<RelationEntry> headerAndFooterAreaImages) {
			// A new Figure tag is parented to the caller's tag, and every line of this element is
			// drawn under it.
			var imageTagPdf = new StructureElement(StructureTagType.Figure, true);
			
			imageTagPdf.Parent = imageTag;
			// Attributes are read as key=value strings; the first key equal to name, ignoring
			// case, supplies the alternate text.
			if (attributes != null) {
				foreach (var item in attributes) {
					var attributeInfo = item.Split('=');
					if (attributeInfo[0].ToLower().Equals("name")) {
						imageTagPdf.AlternateText = attributeInfo[1];
						break;
					}
				}
			}
			// With no name attribute the alternate text is made from a fixed prefix and
			// HtmlArea.GetNextId(12), so the tag never lacks alternate text.
			if (imageTagPdf.AlternateText == null) {
				imageTagPdf.AlternateText = "InputFile" + HtmlArea.GetNextId(12);
			}
			BoxStyles.Border.IsRightBorder = IsRightBorder;
			BoxStyles.Border.IsLeftBorder = IsLeftBorder;
			BoxStyles.Border.IsTopBorder = IsTopBorder;
			BoxStyles.Border.IsBottomBorder = IsBottomBorder;
			elementX = Length2.Add(elementX, Length2.Add(AlignX, BoundX));
			if (IsFloatEnable) {
				elementX = Length2.Add(elementX, X);
			}
			if (!IsLeftBorder) {
				elementX = Length2.Add(elementX, BoxStyles.Margin.Left);
			}
			if (!IsTopBorder) {
				elementY = Length2.Add(elementY, BoxStyles.Margin.Top);
			}
			LineNode currentLine = Lines.Head;
			LayoutLine line = currentLine.Line;
			if (NeedElementYAdjustment) {
				if (currentLine != null && currentLine.Line != null) {
					line = currentLine.Line;
					elementY = Length2.Add(Length2.Add(elementY, TextY), line.Ascender);
					elementY = Length2.Subtract(Length2.Subtract(elementY, Ascender), BoxStyles.Padding.Top);
					if (BoxStyles.BorderGiven && BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.None) {
						elementY = Length2.Subtract(elementY, BoxStyles.Border.TopWidth);
					}
				}
			}

			// Only the first piece of a split element, or an unsplit one, records the tag under
			// its hash code, so continuation pieces do not add a second entry.
			if (Relation == ResultKind.None || Relation == ResultKind.First) {
				headerAndFooterAreaImages.Add(new RelationEntry(GetHashCode(), imageTagPdf));
			}

			while (currentLine != null && currentLine.Line != null) {
				line = currentLine.Line;
				switch (BoxStyles.Visibility) {
					case VisibilityKind.Visible:
					case VisibilityKind.Inherit:
						line.Visibility = true;
						break;
					default:
						line.Visibility = false;
						break;
				}
				if (line != null && line.Elements != null) {
					//We render the line on page
					line.DrawElementsWithPosition(drawingContext, elementX, elementY, imageTagPdf, ref headerAndFooterAreaImages);
				}
				currentLine = currentLine.Next;
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Styles and box styles are cloned, the parent and font are shared, lines are copied
		/// through Lines.Clone, and attributes are not carried over.
		/// </summary>
		internal override LayoutElement Clone() {
			InputFileElement newElement = new InputFileElement();
			newElement.ParentLayoutElement = this.ParentLayoutElement;
			newElement.Styles = this.Styles.Clone();
			newElement.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
			newElement.IsBlockElement = isBlockElement;
			newElement.TextFont = textFont;

			if (Lines != null) {
				newElement.Lines = Lines.Clone();
			}
			return newElement;
		}
		#endregion
		#region Private members
		TextStyle textStyle = new TextStyle();
		FontSet textFont;
		bool isBlockElement;
		/// <summary>
		/// Holds the key=value strings read by Render; Clone does not copy it.
		/// </summary>
		List<string> attributes;
		#endregion		
	}
}
