/*
 * Lays out and draws an input element whose single laid-out content sits centred inside a styled
 * box, and emits a Figure structure tag for it. Split rejects a fixed height that cannot fit and
 * marks the parent too. Otherwise it forces the line height to the box's top extent and lays out
 * through LayoutBlockBox. Draw2 and Render share one origin calculation: relative or absolute
 * offsets, then alignment and float offsets. The background is drawn inside the margins, then the
 * content is centred before each line is drawn. Render additionally names the tag from the
 * attributes and records it once in the caller's relation list. Split must run first, since
 * drawing reads Lines.Head and its first element.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;

namespace Layout { 
    internal class RadioButtonElement: BoxLayoutElement { 
		internal override StyleBase Styles { get { return textStyle; } set { textStyle = (TextStyle)value; } }
		internal override int Id { get { return 445520207; } }
		internal override bool IsBlockElement { get { return isBlockElement; } set { isBlockElement = value; } }
		internal override BoxLayoutElement GetSplittedElement { get { return new RadioButtonElement(); } }
		#region Public Properties
		internal FontSet TextFont {
			set {
				textFont = value;
			}
		}
		/// <summary>
		/// Determines whether the this Input Radio button is disabled or not.
		/// </summary>
		internal bool IsDisabled {
			get {
				return isDisabled;
			}
			set {
				isDisabled = value;
			}
		}
		/// <summary>
		/// Determines whether this Input Radio button is pre checked or not.
		/// </summary>
		internal bool IsChecked {
			get {
				return isChecked;
			}
			set {
				isChecked = value;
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
		/// With a fixed height the box needs height plus TopHeight plus BottomHeight; 13 + 4 + 4 =
		/// 21 against 20 available returns the element unsplit.
		/// </summary>
		internal override LayoutElement Split(Length2 availableWidth, Length2 availableHeight) {
			if (this.BoxStyles.Height.HasValue) {
				if (Length2.GreaterThan(Length2.Add(Length2.Add(this.BoxStyles.Height.Value, this.BoxStyles.TopHeight), this.BoxStyles.BottomHeight), availableHeight)) {
					IsHeightFit = false;
					// The parent is also marked as not fitting, so the container does not treat
					// its own height check as satisfied.
					ParentLayoutElement.IsHeightFit = false;
					IsSplittedElement = false;
					return this;
				}
			}
			// The forced line height is height plus top margin, top padding and top border width;
			// for example 13 + 3 + 1 + 1 = 18, used as MaxAscender, default line height and
			// Ascender.
			if (BoxStyles.Height.HasValue) {
				AssignedAdjustableLineHeight = Length2.Add(Length2.Add(BoxStyles.Height.Value, BoxStyles.Margin.Top), BoxStyles.Padding.Top);
				if (BoxStyles.BorderGiven) {
					AssignedAdjustableLineHeight = Length2.Add(AssignedAdjustableLineHeight, BoxStyles.Border.TopWidth);
				}
				MaxAscender = AssignedAdjustableLineHeight;
				DefaultLineHeight = AssignedAdjustableLineHeight;
				Ascender = AssignedAdjustableLineHeight;
			}
			return LayoutBlockBox(availableWidth, availableHeight);
		}
		internal override void Draw2(ContentWriter drawingContext
			, Length2 elementX, Length2 elementY) {
			this.BoxStyles.Border.IsRightBorder = this.IsRightBorder;
			this.BoxStyles.Border.IsLeftBorder = this.IsLeftBorder;
			this.BoxStyles.Border.IsTopBorder = this.IsTopBorder;
			this.BoxStyles.Border.IsBottomBorder = this.IsBottomBorder;
			// Relative Left is added when a z-index is set, otherwise only when it is zero or
			// more. A non-zero Right then replaces X with MaximumWidth minus Right, so Right wins
			// over Left.
			switch (BoxStyles.Position) {
				case PositionKind.Relative:
					if (BoxStyles.IsZindex && BoxStyles.Left != null) {
						elementX = Length2.Add(elementX, BoxStyles.Left.Value);
					} else if (BoxStyles.Left != null && Length2.GreaterThanOrEqual(BoxStyles.Left.Value, Length2.Zero)) {
						elementX = Length2.Add(elementX, BoxStyles.Left.Value);
					}
					if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
						elementX = Length2.Subtract(MaximumWidth, BoxStyles.Right.Value);
					}
					// Under relative positioning Top replaces Y outright rather than offsetting
					// it. A non-zero Bottom then sets Y to ActualPageHeight minus Bottom.
					if (BoxStyles.Top != null) {
						elementY = BoxStyles.Top.Value;
					}
					if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
						elementY = Length2.Subtract(ActualPageHeight, BoxStyles.Bottom.Value);
					}
					break;
				// Absolute Left and Top are added to the origin and Bottom is subtracted. A
				// non-zero Right replaces X with Width minus Right.
				case PositionKind.Absolute:
					if (BoxStyles.Left != null) {
						elementX = Length2.Add(elementX, BoxStyles.Left.Value);
					}
					if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
						elementX = Length2.Subtract(Width, BoxStyles.Right.Value);
					}
					if (BoxStyles.Top != null) {
						elementY = Length2.Add(elementY, BoxStyles.Top.Value);
					}
					if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
						elementY = Length2.Subtract(elementY, BoxStyles.Bottom.Value);
					}
					break;
			}
			// The margin sums shrink the background; for example a width of 20 with 2 px left and
			// right margins gives a background 16 wide.
			var mainTableMarginHeight = Length2.Add(BoxStyles.Margin.Top, BoxStyles.Margin.Bottom);
			var mainTableMarginWidth = Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
			elementX = Length2.Add(elementX, Length2.Add(AlignX, BoundX));
			if (IsFloatEnable) {
				elementX = Length2.Add(elementX, X);
			}
			var mainTableX = elementX;
			mainTableX = Length2.Add(mainTableX, BoxStyles.Margin.Left);
			LineNode currentLine = Lines.Head;
			LayoutLine line = currentLine.Line;
			var mainTableY = elementY;
			// The background top sits at Y plus line ascender minus Height plus BottomHeight plus
			// top margin, placing the box relative to the line's baseline.
			mainTableY = Length2.Add(mainTableY, Length2.Add(Length2.Add(Length2.Subtract(line.Ascender, this.Height), BoxStyles.BottomHeight), BoxStyles.Margin.Top));

			// With a fixed width the background starts after the left margin; without one it
			// starts at the unshifted X.
			if (this.BoxStyles.Width != null) {
				DrawBackground(drawingContext, mainTableX, mainTableY, Length2.Subtract(this.Width, mainTableMarginWidth), Length2.Subtract(this.Height, mainTableMarginHeight));
			} else {
				DrawBackground(drawingContext, elementX, mainTableY, Length2.Subtract(this.Width, mainTableMarginWidth), Length2.Subtract(this.Height, mainTableMarginHeight));
			}

			// If the gap Height minus BoxAreaHeight plus TopHeight is below the line ascender, Y
			// drops by the difference. For example Height 20, BoxAreaHeight 6 and TopHeight 2 give
			// 16; against ascender 18 that is +2. Otherwise Y moves by half the gap minus half the
			// content height; a gap of 14 with content 8 gives +3.
			var vclx1 = Length2.Subtract(this.Height, this.BoxAreaHeight);
			var vcly1 = Lines.Head.Line.Elements.Head.Element.Height;
			var vcly2 = Lines.Head.Line.Elements.Head.Element.Width;
			if (Length2.LessThan((Length2.Add(vclx1, this.BoxStyles.TopHeight)), line.Ascender)) {
				elementY = Length2.Add(elementY, Length2.Subtract(line.Ascender, Length2.Add(vclx1, this.BoxStyles.TopHeight)));
			} else {
				elementY = Length2.Add(elementY, Length2.Subtract(Length2.Divide(vclx1, 2), Length2.Divide(vcly1, 2)));
			}
			// When the spare width exceeds the content width, the line is centred: Width 20 and
			// line width 10 give +5. Otherwise only the left box width is added.
			if (Length2.GreaterThan(Length2.Subtract(this.Width, this.BoxAreaWidth), vcly2)) {
				elementX = Length2.Add(elementX, Length2.Subtract(Length2.Divide(this.Width, 2), Length2.Divide(line.Width, 2)));
			} else {
				elementX = Length2.Add(elementX, this.BoxStyles.LeftWidth);
			}
			while (currentLine != null && currentLine.Line != null) {
				line = currentLine.Line;
				// Visible and Inherit show the line; all other visibility values hide it while
				// still passing it to DrawElements.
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
			// A new Figure tag is parented to the caller's tag, and the lines are drawn under it.
			var imageTagPdf = new StructureElement(StructureTagType.Figure, true);
			imageTagPdf.Parent = imageTag;
			// Attributes are read as key=value strings; the first key equal to name, ignoring
			// case, becomes the alternate text.
			if (attributes != null) {
				foreach (var item in attributes) {
					var attributeInfo = item.Split('=');
					if (attributeInfo[0].ToLower().Equals("name")) {
						imageTagPdf.AlternateText = attributeInfo[1];
						break;
					}
				}
			}
			if (imageTagPdf.AlternateText == null) {
				// A made-up name from a fixed prefix and HtmlArea.GetNextId(10) is used when the input
				// has no name attribute.
				imageTagPdf.AlternateText = "InputRadio" + HtmlArea.GetNextId(10);
			}
			// The steps up to the centring repeat Draw2 so the tagged content lands where Draw2
			// would draw it; the background is drawn through DrawBackgroundAtPosition instead.
			this.BoxStyles.Border.IsRightBorder = this.IsRightBorder;
			this.BoxStyles.Border.IsLeftBorder = this.IsLeftBorder;
			this.BoxStyles.Border.IsTopBorder = this.IsTopBorder;
			this.BoxStyles.Border.IsBottomBorder = this.IsBottomBorder;
			switch (BoxStyles.Position) {
				case PositionKind.Relative:
					if (BoxStyles.IsZindex && BoxStyles.Left != null) {
						elementX = Length2.Add(elementX, BoxStyles.Left.Value);
					} else if (BoxStyles.Left != null && Length2.GreaterThanOrEqual(BoxStyles.Left.Value, Length2.Zero)) {
						elementX = Length2.Add(elementX, BoxStyles.Left.Value);
					}
					if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
						elementX = Length2.Subtract(MaximumWidth, BoxStyles.Right.Value);
					}
					if (BoxStyles.Top != null) {
						elementY = BoxStyles.Top.Value;
					}
					if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
						elementY = Length2.Subtract(ActualPageHeight, BoxStyles.Bottom.Value);
					}
					break;
				case PositionKind.Absolute:
					if (BoxStyles.Left != null) {
						elementX = Length2.Add(elementX, BoxStyles.Left.Value);
					}
					if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
						elementX = Length2.Subtract(Width, BoxStyles.Right.Value);
					}
					if (BoxStyles.Top != null) {
						elementY = Length2.Add(elementY, BoxStyles.Top.Value);
					}
					if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
						elementY = Length2.Subtract(elementY, BoxStyles.Bottom.Value);
					}
					break;
			}
			var mainTableMarginHeight = Length2.Add(BoxStyles.Margin.Top, BoxStyles.Margin.Bottom);
			var mainTableMarginWidth = Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
			// The float offset is applied here, as in Draw2, so a floated radio button is
			// tagged at the same X as the one it is drawn at.
			elementX = Length2.Add(elementX, Length2.Add(AlignX, BoundX));
			if (IsFloatEnable) {
				elementX = Length2.Add(elementX, X);
			}
			var mainTableX = elementX;
			mainTableX = Length2.Add(mainTableX, BoxStyles.Margin.Left);
			LineNode currentLine = Lines.Head;
			LayoutLine line = currentLine.Line;
			var mainTableY = elementY;
			mainTableY = Length2.Add(mainTableY, Length2.Add(Length2.Add(Length2.Subtract(line.Ascender, this.Height), BoxStyles.BottomHeight), BoxStyles.Margin.Top));
			if (BoxStyles.Width != null) {
				DrawBackgroundAtPosition(drawingContext, mainTableX, mainTableY, Length2.Subtract(Width, mainTableMarginWidth), Length2.Subtract(Height, mainTableMarginHeight));
			} else {
				DrawBackgroundAtPosition(drawingContext, elementX, mainTableY, Length2.Subtract(Width, mainTableMarginWidth), Length2.Subtract(Height, mainTableMarginHeight));
			}

			var vclx1 = Length2.Subtract(this.Height, this.BoxAreaHeight);
			var vcly1 = Lines.Head.Line.Elements.Head.Element.Height;
			var vcly2 = Lines.Head.Line.Elements.Head.Element.Width;
			if (Length2.LessThan((Length2.Add(vclx1, this.BoxStyles.TopHeight)), line.Ascender)) {
				elementY = Length2.Add(elementY, Length2.Subtract(line.Ascender, Length2.Add(vclx1, this.BoxStyles.TopHeight)));
			} else {
				elementY = Length2.Add(elementY, Length2.Subtract(Length2.Divide(vclx1, 2), Length2.Divide(vcly1, 2)));
			}
			if (Length2.GreaterThan(Length2.Subtract(this.Width, this.BoxAreaWidth), vcly2)) {
				elementX = Length2.Add(elementX, Length2.Subtract(Length2.Divide(this.Width, 2), Length2.Divide(line.Width, 2)));
			} else {
				elementX = Length2.Add(elementX, this.BoxStyles.LeftWidth);
			}

			// Only the first piece of a split element, or an unsplit one, records the tag under
			// its hash code, which avoids duplicate entries for continuation pieces.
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
		/// Copies the disabled and checked flags along with styles, font and lines. The parent is
		/// shared, and attributes are not carried over.
		/// </summary>
		internal override LayoutElement Clone() {
			RadioButtonElement newElement = new RadioButtonElement();
			newElement.ParentLayoutElement = this.ParentLayoutElement;
			newElement.Styles = this.Styles.Clone();
			newElement.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
			newElement.IsBlockElement = isBlockElement;
			newElement.TextFont = textFont;
			newElement.IsDisabled = isDisabled;
			newElement.IsChecked = isChecked;
			if (Lines != null) {
				newElement.Lines = Lines.Clone();
			}
			return newElement;
		}
		#endregion
		#region Private members
		TextStyle textStyle = new TextStyle();
		FontSet textFont;
		bool isDisabled;
		bool isChecked;
		bool isBlockElement;
		/// <summary>
		/// Holds the key=value strings read by Render.
		/// </summary>
		List<string> attributes;
		#endregion		
	}
}
