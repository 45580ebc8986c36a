/*
 * Performs the box-model part of laying out one element. It turns percentage and auto widths,
 * heights, margins and paddings into points, clamps sizes to their min and max bounds, applies
 * positioning offsets and auto margins, and adds margins, borders and padding into the element's
 * Width and Height. The same instance also walks table line lists: it collects row heights into a
 * Hashtable keyed by row index, then grows rows, row groups and cells so that row spans and
 * explicit table heights fit. LayoutBox runs at most once per instance, guarded by a flag, while
 * the table helpers share two running offset fields across their recursive calls.
 */
using System.Collections;
using System.Collections.Generic;

using App.Html.Styling;
using Units;

namespace Layout
{
	// Box model contain a common logic related to all the box.
	internal class BoxLayout
	{
		/// <summary>
		/// Element kind identifiers, compared against Id in every switch below. Each value must
		/// equal the Id that elements of that kind carry, so changing a constant changes which
		/// branch every such element takes.
		/// </summary>
		private const int RootElementId = 1;
		private const int BodyElementId = 11228793;
		private const int TableElementId = 144937050;
		private const int TableRowElementId = 1946;
		private const int TableHeadElementId = 442866842;
		private const int TableBodyElementId = 718642778;
		private const int TableFootElementId = 889490394;
		private const int TableCellElementId = 3034;
		private const int TableHeaderCellElementId = 3418;
		private const int ImageElementId = 46415;
		private const int LabelElementId = 1977;
		private const int ListItemElementId = 100;
		private const int OrderedListElementId = 101;
		private const int UnorderedListElementId = 102;
		private const int EmbeddedElementId = 86163053;

		/// <summary>
		/// The element whose box this object lays out. Every method reads and writes its styles,
		/// sizes and flags, so all results land on this one element or on its children.
		/// </summary>
		private BoxLayoutElement _element;
		/// <summary>
		/// Set on the first LayoutBox call so that later calls return at once. Without it, a second
		/// pass would add the margin, border and padding area to Width and Height again and grow
		/// the box each time.
		/// </summary>
		private bool _layoutDone;
		/// <summary>
		/// Running downward shift shared by ExpandLinesEvenly across its recursive calls, so rows
		/// in nested groups keep moving by the total added above them. LayoutRow resets it to zero
		/// before it handles each table element.
		/// </summary>
		private Length2 _accumulatedRowOffset = Length2.Zero;
		/// <summary>
		/// Running total of the height that ExpandLinesProportionally adds to rows after the first.
		/// Each such row stores the total reached so far in its AdjustedHeight.
		/// </summary>
		private Length2 _accumulatedSpanHeight = Length2.Zero;

		/// <summary>
		/// Binds the layout logic to one element. Every method dereferences the element, so it must
		/// not be null.
		/// </summary>
		internal BoxLayout(BoxLayoutElement element)
		{
			_element = element;
		}

		/// <summary>
		/// Clamps the style width and height against their min and max bounds and writes the
		/// results back to BoxStyles; width also goes to the element's Width. When width, height, a
		/// width bound and both height bounds are all given, clamping one side rescales the other
		/// by the original height/width ratio. Otherwise each axis is clamped on its own.
		/// </summary>
		private void AdjustMinMaxDimensions()
		{
			// Working copies of the six style values and the two results. Zero also stands for a
			// value that was not given, which is why several tests below also require a bound to
			// be greater than zero.
			Length2 CssValueWidth = Length2.Zero,
				CssValueMinWidth = Length2.Zero,
				CssValueMaxWidth = Length2.Zero,
				CssValueHeight = Length2.Zero,
				CssValueMinHeight = Length2.Zero,
				CssValueMaxHeight = Length2.Zero,
				CSSValueAdjWidth = Length2.Zero,
				CSSValueAdjHeight = Length2.Zero;
			// One flag per style, because a zero Length2 alone cannot tell an unset value from an
			// explicit zero.
			bool isWidthSet = false;
			bool isMinWidthSet = false;
			bool isMaxWidthSet = false;
			bool isHeightSet = false;
			bool isMinHeightSet = false;
			bool isMaxHeightSet = false;
			bool isHeightAdjusted = false;
			bool isWidthAdjusted = false;

			//Getting the values for the each styles.
			if(_element.BoxStyles.Width.HasValue)
			{
				CssValueWidth = _element.BoxStyles.Width.Value;
				isWidthSet = true;
			}
			if(_element.BoxStyles.IsMinwidthSet)
			{
				CssValueMinWidth = _element.BoxStyles.MinWidth;
				isMinWidthSet = true;
			}
			if(_element.BoxStyles.IsMaxwidthSet)
			{
				CssValueMaxWidth = _element.BoxStyles.MaxWidth;
				isMaxWidthSet = true;
			}
			if(_element.BoxStyles.Height.HasValue)
			{
				CssValueHeight = _element.BoxStyles.Height.Value;
				isHeightSet = true;
			}
			if(_element.BoxStyles.IsMinHeightSet)
			{
				CssValueMinHeight = _element.BoxStyles.MinHeight;
				isMinHeightSet = true;
			}
			if(_element.BoxStyles.IsMaxHeightSet)
			{
				CssValueMaxHeight = _element.BoxStyles.MaxHeight;
				isMaxHeightSet = true;
			}
	
			// Checking that whether height and width are set or not.
			if(isWidthSet && isHeightSet && (isMinWidthSet || isMaxWidthSet) && (isMinHeightSet && isMaxHeightSet))
			{
				// Ratio-keeping path: it is entered only when width, height, at least one width
				// bound and both height bounds are given. The cases below are tested in order, so
				// when several match, a later case overwrites the earlier result.
				isHeightAdjusted=true;
				isWidthAdjusted = true;
				// If the height and width are set in their own value
				if(Length2.GreaterThan(CssValueWidth,CssValueMaxWidth) && Length2.GreaterThan(CssValueMaxWidth,Length2.Zero))
				{
					// Width above max-width: width takes the maximum and height is scaled by the
					// same factor. Example: width 200, height 100, max-width 150 gives height 150
					// × (100/200) = 75, which is then raised to min-height if 75 is smaller.
					CSSValueAdjWidth=CssValueMaxWidth;
					Length2 adjHeightFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMaxWidth))*((float)(Length2.FromSingle(CssValueHeight))/(float)(Length2.FromSingle(CssValueWidth))));			
					CSSValueAdjHeight=(Length2.GreaterThan(adjHeightFinal,CssValueMinHeight))? adjHeightFinal : CssValueMinHeight;
				}
	
				// Width below min-width: width takes the minimum and height is scaled up by the
				// same factor, capped at max-height. Example: width 50, height 40, min-width 100
				// gives height 100 × (40/50) = 80.
				if(Length2.LessThan(CssValueWidth,CssValueMinWidth) && Length2.GreaterThan(CssValueMinWidth,Length2.Zero))
				{
					CSSValueAdjWidth=CssValueMinWidth;
					Length2 adjHeightFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMinWidth))*((float)(Length2.FromSingle(CssValueHeight))/(float)(Length2.FromSingle(CssValueWidth))));			
					CSSValueAdjHeight=(Length2.LessThan(adjHeightFinal,CssValueMaxHeight))? adjHeightFinal : CssValueMaxHeight;
				}
	
				// Height above max-height: height takes the maximum and width is scaled by
				// width/height, but never below min-width. Example: 300 × 200 with max-height 100
				// gives width 100 × 1.5 = 150.
				if(Length2.GreaterThan(CssValueHeight,CssValueMaxHeight) && Length2.GreaterThan(CssValueMaxHeight,Length2.Zero))
				{
					CSSValueAdjHeight=CssValueMaxHeight;
					Length2 adjWidthFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMaxHeight))*((float)(Length2.FromSingle(CssValueWidth))/(float)(Length2.FromSingle(CssValueHeight))));			
					CSSValueAdjWidth=(Length2.GreaterThan(adjWidthFinal,CssValueMinWidth))? adjWidthFinal : CssValueMinWidth;
				}
	
				// Height below min-height: height takes the minimum and width is scaled up by the
				// same factor, capped at max-width.
				if(Length2.LessThan(CssValueHeight,CssValueMinHeight) && Length2.GreaterThan(CssValueMinHeight,Length2.Zero))
				{
					CSSValueAdjHeight=CssValueMinHeight;
					Length2 adjWidthFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMinHeight))*((float)(Length2.FromSingle(CssValueWidth))/(float)(Length2.FromSingle(CssValueHeight))));			
					CSSValueAdjWidth=(Length2.LessThan(adjWidthFinal,CssValueMaxWidth))? adjWidthFinal : CssValueMaxWidth;
				}
	
				// Both sides above their maximums: the side that needs the larger reduction,
				// meaning the smaller max/value ratio, decides, and the other side is scaled with
				// it. Example: 400 × 200 with maximums 300 × 180 gives ratios 0.75 and 0.9, so
				// width becomes 300 and height 300 × (200/400) = 150.
				if(Length2.GreaterThan(CssValueWidth,CssValueMaxWidth) && Length2.GreaterThan(CssValueHeight,CssValueMaxHeight) && Length2.GreaterThan(CssValueMaxWidth,Length2.Zero) && Length2.GreaterThan(CssValueMaxHeight,Length2.Zero))
				{
					if((float)(Length2.FromSingle(CssValueMaxWidth))/(float)(Length2.FromSingle(CssValueWidth)) <= (float)(Length2.FromSingle(CssValueMaxHeight))/(float)(Length2.FromSingle(CssValueHeight)))
					{
						CSSValueAdjWidth=CssValueMaxWidth;
						Length2 adjHeightFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMaxWidth))*((float)(Length2.FromSingle(CssValueHeight))/(float)(Length2.FromSingle(CssValueWidth))));			
						CSSValueAdjHeight=(Length2.GreaterThan(adjHeightFinal,CssValueMinHeight))? adjHeightFinal : CssValueMinHeight;
					}
					if((float)(Length2.FromSingle(CssValueMaxWidth))/(float)(Length2.FromSingle(CssValueWidth)) > (float)(Length2.FromSingle(CssValueMaxHeight))/(float)(Length2.FromSingle(CssValueHeight)))
					{
						CSSValueAdjHeight=CssValueMaxHeight;
						Length2 adjWidthFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMaxHeight))*((float)(Length2.FromSingle(CssValueWidth))/(float)(Length2.FromSingle(CssValueHeight))));			
						CSSValueAdjWidth=(Length2.GreaterThan(adjWidthFinal,CssValueMinWidth))? adjWidthFinal : CssValueMinWidth;
					}
				}
	
				// Both sides below their minimums: the ratio comparison picks which minimum drives
				// the scaling, and the scaled side is capped at its maximum. Example: 50 × 40 with
				// minimums 100 × 60 gives ratios 2 and 1.5; since 2 > 1.5, width becomes 100 and
				// height 100 × (40/50) = 80.
				if(Length2.LessThan(CssValueWidth,CssValueMinWidth) && Length2.LessThan(CssValueHeight,CssValueMinHeight) && Length2.GreaterThan(CssValueMinWidth,Length2.Zero) && Length2.GreaterThan(CssValueMinHeight,Length2.Zero))
				{
					if((float)(Length2.FromSingle(CssValueMinWidth))/(float)(Length2.FromSingle(CssValueWidth)) <= (float)(Length2.FromSingle(CssValueMinHeight))/(float)(Length2.FromSingle(CssValueHeight)))
					{
						CSSValueAdjHeight=CssValueMinHeight;
						Length2 adjWidthFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMinHeight))*((float)(Length2.FromSingle(CssValueWidth))/(float)(Length2.FromSingle(CssValueHeight))));			
						CSSValueAdjWidth=(Length2.LessThan(CssValueMaxWidth,adjWidthFinal))? CssValueMaxWidth : adjWidthFinal;
					}
					if((float)(Length2.FromSingle(CssValueMinWidth))/(float)(Length2.FromSingle(CssValueWidth)) > (float)(Length2.FromSingle(CssValueMinHeight))/(float)(Length2.FromSingle(CssValueHeight)))
					{
						CSSValueAdjWidth=CssValueMinWidth;
						Length2 adjHeightFinal=Length2.FromSingle((float)(Length2.FromSingle(CssValueMinWidth))*((float)(Length2.FromSingle(CssValueHeight))/(float)(Length2.FromSingle(CssValueWidth))));			
						CSSValueAdjHeight=(Length2.LessThan(CssValueMaxHeight,adjHeightFinal))? CssValueMaxHeight : adjHeightFinal;
					}
				}
	
				// Width below its minimum while height is above its maximum: a single ratio cannot
				// satisfy both, so each side simply takes the bound it violates.
				if(Length2.LessThan(CssValueWidth,CssValueMinWidth) && Length2.GreaterThan(CssValueHeight,CssValueMaxHeight) && Length2.GreaterThan(CssValueMinWidth,Length2.Zero) && Length2.GreaterThan(CssValueMaxHeight,Length2.Zero))
				{
					CSSValueAdjWidth=CssValueMinWidth;
					CSSValueAdjHeight=CssValueMaxHeight;	
				}
	
				// The mirror case: width above its maximum and height below its minimum take
				// max-width and min-height directly, without scaling.
				if(Length2.GreaterThan(CssValueWidth,CssValueMaxWidth) && Length2.LessThan(CssValueHeight,CssValueMinHeight) && Length2.GreaterThan(CssValueMaxWidth,Length2.Zero) && Length2.GreaterThan(CssValueMinHeight,Length2.Zero))
				{
					CSSValueAdjWidth=CssValueMaxWidth;
					CSSValueAdjHeight=CssValueMinHeight;	
				}				
			}
			else
			{
				// Independent path for width. Max-width is tested before min-width, so when a
				// width exceeds a max-width that is itself smaller than min-width, the maximum
				// wins.
				if(isWidthSet)
				{
					if(isMaxWidthSet && Length2.LessThan(CssValueMaxWidth,CssValueWidth))
					{
						CSSValueAdjWidth=CssValueMaxWidth;
					}
					else if(isMinWidthSet && Length2.GreaterThan(CssValueMinWidth,CssValueWidth))
					{
						CSSValueAdjWidth=CssValueMinWidth;
					}
					else
					{
						CSSValueAdjWidth=CssValueWidth;
					}
					isWidthAdjusted = true;
				}
				else if(!isWidthSet && isMaxWidthSet)
				{
					// With no width, a max-width alone becomes the width. Min-width is used only
					// when neither width nor max-width is given.
					CSSValueAdjWidth=CssValueMaxWidth;
					isWidthAdjusted = true;
				}			
				else if(!isWidthSet && !isMaxWidthSet && isMinWidthSet)
				{
					CSSValueAdjWidth=CssValueMinWidth;		
					isWidthAdjusted = true;		
				}
	
				if(isHeightSet)
				{
					// For height the order differs from width: when min-height exceeds both the
					// height and max-height, the minimum wins. Example: height 50, max 40, min 60
					// gives 60, where width with the same numbers would give 40.
					if(isMaxHeightSet && isMinHeightSet && Length2.GreaterThan(CssValueMinHeight,CssValueHeight) && Length2.GreaterThan(CssValueMinHeight,CssValueMaxHeight))
					{
						CSSValueAdjHeight=CssValueMinHeight;
					}
					else if(isMaxHeightSet && Length2.LessThan(CssValueMaxHeight,CssValueHeight) && Length2.GreaterThan(CssValueMaxHeight,Length2.Zero))
					{
						// A max-height applies only when it is greater than zero, so a zero bound
						// never shrinks the height to nothing.
						CSSValueAdjHeight=CssValueMaxHeight;
					}
					else if(isMinHeightSet && Length2.GreaterThan(CssValueMinHeight,CssValueHeight))
					{
						CSSValueAdjHeight=CssValueMinHeight;
					}
					else
					{
						CSSValueAdjHeight=CssValueHeight;		
					}
					isHeightAdjusted = true;		
				}
				else if(!isHeightSet && isMaxHeightSet)
				{
					// The no-height fallbacks follow the width rules: max-height first, then
					// min-height.
					CSSValueAdjHeight=CssValueMaxHeight;
					isHeightAdjusted = true;		
				}			
				else if(!isHeightSet && !isMaxHeightSet && isMinHeightSet)
				{
					CSSValueAdjHeight=CssValueMinHeight;		
					isHeightAdjusted = true;		
				}
			}
			// Updating the value.
			if(_element.BoxStyles.Width.HasValue || isWidthAdjusted)
			{
				// Written back only when the style had a width or one of the branches above set
				// isWidthAdjusted. Only the style height is changed for the vertical axis; the
				// element's Height is left as it is here.
				_element.BoxStyles.Width = CSSValueAdjWidth;
				_element.Width =  CSSValueAdjWidth;
			}
	
			if(_element.BoxStyles.Height.HasValue || isHeightAdjusted)
			{
				_element.BoxStyles.Height = CSSValueAdjHeight;
			}
		}
	
		/// <summary>
		/// Converts percentage width, min-width and max-width into points against the reference
		/// width from GetPercentageWidthReference. In each branch the passed availableWidth is
		/// replaced by that reference. The ref flags report whether a percentage width was resolved
		/// and whether an auto width was met.
		/// </summary>
		private void ResolvePercentageWidths(Length2 availableWidth, ref bool isWidthChanged, ref bool isWidthAuto)
		{
			BoxStyle boxStyles = _element.BoxStyles;

			// An auto width qualifies even without a Width value, as long as WidthAuto is also
			// set.
			if(boxStyles.Width.HasValue || (boxStyles.WidthMetricType == LengthUnit.Auto && boxStyles.WidthAuto))
			{
				switch(boxStyles.WidthMetricType)
				{
					case LengthUnit.Percent:
						availableWidth = GetPercentageWidthReference(_element);
						// Example: a reference of 500 and a width of 40 percent give 500 × 40/100
						// = 200 points.
						Length2 widthFinalValue = Length2.FromSingle((float)(Length2.FromSingle(availableWidth))*((float)(Length2.FromSingle(boxStyles.Width.Value))/100));
						boxStyles.Width = widthFinalValue;
						// Changing the unit to points marks the value as resolved, so a later pass
						// will not read 200 as a percentage again.
						boxStyles.WidthMetricType = LengthUnit.Points;
						boxStyles.WidthPercentage = false;
						isWidthChanged = true;
					break;
						
					case LengthUnit.Auto:
						// Auto width: the child content widths are measured and kept on the
						// element, and the unit becomes points. isWidthAuto lets LayoutBox shrink
						// Width by non-auto left and right offsets afterwards.
						_element.GetMaxNonBreakableContentWidth();
						boxStyles.WidthMetricType = LengthUnit.Points;
						isWidthAuto = true;
					break;
				}
			}
	
			// Bounds are converted separately with the same reference, so AdjustMinMaxDimensions
			// later compares values that are all in points.
			if(boxStyles.IsMinwidthSet && boxStyles.MinWidthMetricType == LengthUnit.Percent)
			{
				availableWidth = GetPercentageWidthReference(_element);
				Length2 minWidthFinalValue = Length2.FromSingle((float)(Length2.FromSingle(availableWidth))*((float)(Length2.FromSingle(boxStyles.MinWidth))/100));
				boxStyles.MinWidth = minWidthFinalValue;
				boxStyles.MinWidthMetricType = LengthUnit.Points;
			}
			if(boxStyles.IsMaxwidthSet && boxStyles.MaxWidthMetricType == LengthUnit.Percent)
			{
				availableWidth = GetPercentageWidthReference(_element);
				Length2 maxWidthFinalValue = Length2.FromSingle((float)(Length2.FromSingle(availableWidth))*((float)(Length2.FromSingle(boxStyles.MaxWidth))/100));
				boxStyles.MaxWidth = maxWidthFinalValue;
				boxStyles.MaxWidthMetricType = LengthUnit.Points;
			}
		}
		
		// Return the available width in case of percentage width
		private Length2 GetPercentageWidthReference(BoxLayoutElement element)
		{
			// The body uses its own MaximumWidth. Other elements use the parent's Width when
			// relatively positioned, otherwise the parent's MaximumWidth, in both cases minus the
			// parent's margin, border and padding width. Example: parent MaximumWidth 600 and
			// parent BoxAreaWidth 40 give a reference of 560.
			Length2 tempWidth;
			if(_element.Id == BodyElementId)
			{
				tempWidth = element.MaximumWidth;
			}
			else
			{
				if(element.BoxStyles.Position == PositionKind.Relative) 
				{
					tempWidth = element.ParentLayoutElement.Width;
				}
				else
				{
					tempWidth = element.ParentLayoutElement.MaximumWidth;
				}
				// The cast requires the parent layout element to be a BoxLayoutElement.
				tempWidth = Length2.Subtract(tempWidth, ((BoxLayoutElement)element.ParentLayoutElement).BoxAreaWidth);
			}
			return tempWidth;
		}
		
		/// <summary>
		/// Height counterpart of ResolvePercentageWidths. A percentage height whose parent offers
		/// no usable reference is turned back into auto by clearing the value. A percentage
		/// min-height or max-height with no reference is left unconverted.
		/// </summary>
		private void ResolvePercentageHeights(Length2 availableHeight, ref bool isHeightSet)
		{
			BoxStyle boxStyles = _element.BoxStyles;
			// Set only by GetPercentageHeightReference. Once true in this call it stays true for
			// the min-height and max-height checks below.
			bool isParentRefAvail=false;

			if(boxStyles.Height.HasValue)
			{
				switch(boxStyles.HeightMetricType)
				{
					case LengthUnit.Percent:
						availableHeight = GetPercentageHeightReference(_element, ref isParentRefAvail);
						if(isParentRefAvail)
						{
							Length2 heightFinalValue = Length2.FromSingle((float)(Length2.FromSingle(availableHeight))*((float)(Length2.FromSingle(boxStyles.Height.Value))/100));
							boxStyles.Height = heightFinalValue;
							boxStyles.HeightMetricType = LengthUnit.Points;
						}
						else
						{
							// Without a reference the percentage cannot be resolved, so the height
							// becomes auto and no points value is stored.
							boxStyles.Height = null;
							boxStyles.HeightMetricType = LengthUnit.Auto;
						}
						boxStyles.HeightPercentage = false;
					break;
						
					case LengthUnit.Auto:
						// An auto height that has a value takes the available height in points,
						// and the flag tells LayoutBox to shrink Height by any non-auto top and
						// bottom offsets.
						boxStyles.Height = availableHeight;
						boxStyles.HeightMetricType = LengthUnit.Points;
						isHeightSet = true;
					break;
				}
			}
		
			if(boxStyles.IsMinHeightSet && boxStyles.MinHeightMetricType == LengthUnit.Percent)
			{
				availableHeight = GetPercentageHeightReference(_element, ref isParentRefAvail);
				if(isParentRefAvail)
				{
					Length2 minHeightFinalValue = Length2.FromSingle((float)(Length2.FromSingle(availableHeight))*((float)(Length2.FromSingle(boxStyles.MinHeight))/100));
					boxStyles.MinHeight = minHeightFinalValue;
					boxStyles.MinHeightMetricType = LengthUnit.Points;
				}
			}
			if(boxStyles.IsMaxHeightSet && boxStyles.MaxHeightMetricType == LengthUnit.Percent)
			{
				availableHeight = GetPercentageHeightReference(_element, ref isParentRefAvail);
				if(isParentRefAvail)
				{
					Length2 maxHeightFinalValue = Length2.FromSingle((float)(Length2.FromSingle(availableHeight))*((float)(Length2.FromSingle(boxStyles.MaxHeight))/100));
					boxStyles.MaxHeight = maxHeightFinalValue;
					boxStyles.MaxHeightMetricType = LengthUnit.Points;
				}
			}
		}
			
		// Return the available height in case of percentage height
		private Length2 GetPercentageHeightReference(BoxLayoutElement element, ref bool isReferenceSet)
		{
			// Reference order: the body's MaximumHeight; else the parent's explicit positive
			// height, returned unchanged; else page height minus the parent's top and total bottom
			// when both are positive, or the parent's MaximumHeight, then minus the parent's box
			// area height. isReferenceSet becomes true only in the first two cases, so a parent
			// without an explicit height leaves a percentage child height as auto.
			Length2 height;
			if(_element.Id == BodyElementId)
			{
				height = element.MaximumHeight;
				isReferenceSet = true;
			}
			else
			{
				BoxStyle parentBoxStyles = element.ParentLayoutElement.BoxStyles;

				if(parentBoxStyles.Height.HasValue && Length2.GreaterThan(parentBoxStyles.Height.Value,Length2.Zero))
				{
					height = parentBoxStyles.Height.Value;
					isReferenceSet=true;
					return height;
				}
				Length2 parentTop = (element.ParentLayoutElement.BoxStyles.Top.HasValue) ? element.ParentLayoutElement.BoxStyles.Top.Value : Length2.Zero;
				Length2 parentBottom = (element.ParentLayoutElement.BoxStyles.TotalBottom.HasValue) ? element.ParentLayoutElement.BoxStyles.TotalBottom.Value : Length2.Zero;
				
				if(Length2.GreaterThan(parentTop,Length2.Zero) && Length2.GreaterThan(parentBottom,Length2.Zero))
				{
					// Example: page height 800 with parent top 50 and total bottom 30 gives 720,
					// before the parent's box area height is taken off.
					height = Length2.Subtract(Length2.Subtract(element.ActualPageHeight,parentTop),parentBottom);
				}
				else
				{
					height = element.ParentLayoutElement.MaximumHeight;
				}
				height = Length2.Subtract(height, ((BoxLayoutElement)element.ParentLayoutElement).BoxAreaHeight);
			}
			return height;
		}
		
		/// <summary>
		/// Resolves a block's given height into points, converts percentage spacing against the
		/// parent width, applies vertical offsets by position and refreshes BoxAreaHeight. For a
		/// fixed height, table parts then add their margins and other elements the whole box area
		/// to Height. After a percentage height the method returns early and Height stays the
		/// content height. An auto height gets only spacing, offsets and the box area.
		/// </summary>
		internal void ApplyBlockHeight(Length2 parentWidth, Length2 parentHeight)
		{
			BoxStyle boxStyles = _element.BoxStyles;
			bool isPercentageHeight = false;

			// To Convert into pt.
			if(boxStyles.Height.HasValue && 
				boxStyles.HeightMetricType != LengthUnit.Auto)
			{
				if(boxStyles.HeightMetricType == LengthUnit.Percent)
				{
					// Percentages here refer to the nearest ancestor with a non-zero style height,
					// or to the page height. Example: an ancestor height of 400 and 25 percent
					// give 100.
					Length2 percentageHeight = GetAncestorHeight();
					_element.Height = Length2.FromSingle((float)(Length2.FromSingle(percentageHeight))*((float)(Length2.FromSingle(boxStyles.Height.Value))/100));
					boxStyles.Height = _element.Height;
					boxStyles.HeightMetricType = LengthUnit.Points;
					isPercentageHeight = true;
				}
				else if(Length2.NotEqual(boxStyles.Height.Value,Length2.Zero))
				{
					// A zero non-auto height leaves the element's current Height untouched.
					_element.Height = boxStyles.Height.Value;
				}

				ResolvePercentageSpacing(parentWidth);

				// Relative boxes pass isRelative, which keeps auto vertical margins from being
				// centred. Static and absolute boxes get no offset handling here.
				switch(boxStyles.Position)
				{
					case PositionKind.Relative:
						ApplyVerticalOffsets(_element.Height, _element.Height, true, false);
					break;
					case PositionKind.Static:
					case PositionKind.Absolute:
					break;
					default :
						ApplyVerticalOffsets(_element.Height, _element.Height, false, false);
					break;					
				}
				_element.BoxAreaHeight = GetBoxAreaHeight();
	
				// Table parts add only top and bottom margin to Height; every other element adds
				// the full box area height computed just above.
				switch(_element.Id)
				{
					case TableRowElementId:
					case TableCellElementId:
					case TableHeaderCellElementId:
					case TableElementId:
					case TableHeadElementId:
					case TableBodyElementId:
					case TableFootElementId:
						if(isPercentageHeight) return;

						_element.Height = Length2.Add(_element.Height, Length2.Add(boxStyles.Margin.Top, boxStyles.Margin.Bottom));
					break;
					default :
						if(isPercentageHeight) return;

						_element.Height = Length2.Add(_element.Height, _element.BoxAreaHeight);
						break;
				}
			}
			else if(boxStyles.Height.HasValue && 
					boxStyles.HeightMetricType == LengthUnit.Auto)
			{
				ResolvePercentageSpacing(parentWidth);

				switch(boxStyles.Position)
				{
					case PositionKind.Relative:
						// With an auto height, the relative case measures against the parent
						// height and shrinks the element by its offsets, since adjustSize is true.
						ApplyVerticalOffsets(parentHeight, _element.Height, true, true);
					break;
					case PositionKind.Static:
					case PositionKind.Absolute:
					break;
					default :
						ApplyVerticalOffsets(_element.Height, _element.Height, false, true);
					break;					
				}
				_element.BoxAreaHeight = GetBoxAreaHeight();
			}
		}

		/// <summary>
		/// Copies line index, maximum height, float margins, the clear flag and the table index
		/// values from this element to a child, so the child is laid out under the same constraints
		/// as its parent.
		/// </summary>
		private void CopyCommonSettings(int lineIndex, LayoutElement child)
		{
			child.LineCount = lineIndex;
			child.MaximumHeight = _element.MaximumHeight;
			child.LeftMargin = _element.LeftMargin;
			child.RightMargin = _element.RightMargin;
			child.BothMargin = _element.BothMargin;
			child.IsClearNeedsToConsider = _element.IsClearNeedsToConsider;
			child.IndexValueForTd = _element.IndexValueForTd;
			child.IndexVariableForTd = _element.IndexVariableForTd;
		}

		/// <summary>
		/// The child inherits this element's ParentBoundingElement when SharesParentBoundingElement
		/// holds, otherwise it gets this element's own structure. For positioning, the root passes
		/// its inherited element through, a box with z-index or a non-static position hands over
		/// its own, and otherwise the inherited one passes on.
		/// </summary>
		private void AssignBoundingElements(LayoutElement child)
		{
			if(SharesParentBoundingElement())
			{
				child.ParentBoundingElement = _element.ParentBoundingElement;
			}
			else
			{
				child.ParentBoundingElement = _element.OwnBoundingStructure;
			}
			
			if(_element.Id == RootElementId)
			{
				child.PositionBoundingElement = _element.PositionBoundingElement;
			}
			else
			{
				if(_element.BoxStyles.IsZindex)
				{
					child.PositionBoundingElement = _element.OwnPositionBoundingElement;
				}
				else
				{
					// Both static cases end with the inherited element; only a non-static parent
					// substitutes its own position bounding element.
					if(child.BoxStyles.Position == PositionKind.Static && _element.BoxStyles.Position == PositionKind.Static)
					{
						child.PositionBoundingElement = _element.PositionBoundingElement;
					}
					else if(_element.BoxStyles.Position != PositionKind.Static)
					{
						child.PositionBoundingElement = _element.OwnPositionBoundingElement;
					}
					else 
					{
						child.PositionBoundingElement = _element.PositionBoundingElement;
					}
				}
			}
		}
	
		/// <summary>
		/// True when this element does not open its own bounding structure: it is not floated, not
		/// relatively positioned, and not a table cell or header cell.
		/// </summary>
		private bool SharesParentBoundingElement()
		{
			return (_element.BoxStyles.Float == FloatKind.None && 
				_element.BoxStyles.Position != PositionKind.Relative && 
				_element.Id != TableCellElementId && 
				_element.Id != TableHeaderCellElementId);
		}

		/// <summary>
		/// Builds this element's FirstWordWidth from its children while they stay joined without
		/// spaces. The first child sets the starting width and the leading space flag. Each later
		/// inline, non-floated child extends the width when no space separates it, and the return
		/// value tells the caller whether the next child may still join. Images add their full
		/// width, but not past an explicit element width.
		/// </summary>
		private bool TrackFirstWordWidth(LayoutElement child, Length2 childWidth, bool isJoined, int position)
		{			
			if(position == 0)
			{
				_element.StartWithSpace = child.StartWithSpace;
				if(child.Id == ImageElementId)
				{
					_element.FirstWordWidth = childWidth;
				}
				else
				{
					_element.FirstWordWidth = child.FirstWordWidth;
				}
				// At the first position the caller's flag is handed back unchanged.
				return isJoined;
			}

			if(child.BoxStyles.DisplayGiven
				&& child.BoxStyles.Display == DisplayKind.Inline 
				&& child.BoxStyles.Float == FloatKind.None)
			{
				if(child.Id == ImageElementId)
				{
					if(_element.BoxStyles.Width.HasValue)
					{
						// Example: a first word of 30 and an image of 50 against a width of 70
						// give 80 > 70, so joining stops and FirstWordWidth stays 30.
						Length2 iteratedValue = Length2.Add(_element.FirstWordWidth, childWidth);

						if(_element.BoxStyles.Width.HasValue && Length2.GreaterThan(iteratedValue, _element.BoxStyles.Width.GetValueOrDefault()))
						{
							return false;
						}
					}
					
					_element.FirstWordWidth = Length2.Add(_element.FirstWordWidth, childWidth);
					return true;
				}
				if(!child.StartWithSpace)
				{
					_element.FirstWordWidth = Length2.Add(_element.FirstWordWidth, child.FirstWordWidth);
					// A child that ends with a space ends the word, so the next child must not be
					// joined.
					return !child.EndWithSpace;
				}
				return false;
			}
			return false;
		}
	
		/// <summary>
		/// Tracks the widest unbreakable run across inline children: currentWidth is the run in
		/// progress and totalWidth the widest finished run. A child that touches the previous
		/// inline one with no space on either side continues the run; otherwise the run is closed
		/// and a new one starts at the child's width.
		/// </summary>
		private Length2 AccumulateInlineWidth(LayoutElement child, Length2 childWidth, Length2 currentWidth, ref Length2 totalWidth, bool isPreviousInline, bool previousEndsWithSpace)
		{
			if(isPreviousInline && !previousEndsWithSpace && !child.StartWithSpace)
			{
				// Images glued to the run add their width; other glued children only raise the run
				// to their own width when they are wider.
				if(child.Id == ImageElementId)
				{
					currentWidth = Length2.Add(currentWidth, childWidth);
				}
				else if(Length2.LessThan(currentWidth, childWidth))
				{
					currentWidth=childWidth;
				}
			}
			else
			{
				// The finished run is kept only if it is wider than both the new child and the
				// best so far. Example: run 120, child 80 and best 100 make the best 120 and start
				// a new run at 80.
				if(Length2.GreaterThan(currentWidth, childWidth) && Length2.GreaterThan(currentWidth, totalWidth))
				{
					totalWidth = currentWidth;
				}
				currentWidth = childWidth;
			}
			return currentWidth;
		}

		/// <summary>
		/// CloneStylesTo uses this so the copy gets this element's table styles, column widths and
		/// row index.
		/// </summary>
		private void CopyTableSettings(LayoutElement target)
		{
			target.TableStyles = _element.TableStyles;
			target.ColumnWidths = _element.ColumnWidths;
			target.RowIndex = _element.RowIndex;
		}

		/// <summary>
		/// Sums left and right padding, counting each side only when it was given explicitly.
		/// </summary>
		private Length2 GetHorizontalPadding()
		{
			Length2 totalPadding=Length2.Zero;
			if(_element.BoxStyles.Padding.LeftGiven)
			{
				totalPadding = _element.BoxStyles.Padding.Left;
			}
			if(_element.BoxStyles.Padding.RightGiven)
			{
				totalPadding = Length2.Add(totalPadding,_element.BoxStyles.Padding.Right);
			}
			return totalPadding;
		}

		/// <summary>
		/// Grows the rows of a row group to fill the group's height. It sums the collected row
		/// heights plus the vertical spacing between rows. If that is less than the group height,
		/// the difference is spread evenly over all rows, or over rows without an explicit height
		/// when only some qualify. Row heights are then collected again.
		/// </summary>
		private void ExpandRowGroupRows(Hashtable rowHeights, BoxLayoutElement rowGroup)	
		{
			Length2 accumRowHeight = Length2.Zero;
			Length2 entireTableHeight = rowGroup.Height;
			LineList lines = rowGroup.Lines;

			TableStyleSet tableStyles = rowGroup.TableStyles;

			float verticalBorderSpace = 0;

			if(tableStyles.VerticalBorderSpacing.HasValue)
				verticalBorderSpace = (float)(Length2.FromSingle(tableStyles.VerticalBorderSpacing.Value));

			Length2 totalVerticalBorderSpace = Length2.Zero;

			// Separated borders put spacing only between rows, so n lines give n − 1 gaps;
			// collapsed borders add none. Example: spacing 2 and 4 lines give 6.
			if(tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
				totalVerticalBorderSpace = Length2.FromSingle( verticalBorderSpace * (lines.LineCount - 1));

			// Hashtable order does not matter here because only the sum is taken.
			foreach(DictionaryEntry entry in rowHeights)
			{
				accumRowHeight = Length2.Add(accumRowHeight, (Length2)entry.Value);
			}

			accumRowHeight = Length2.Add(accumRowHeight, totalVerticalBorderSpace);

			if(Length2.LessThan(accumRowHeight, entireTableHeight))
			{
				Length2 heightToBeAdded = Length2.Subtract(entireTableHeight,accumRowHeight);

				if(Length2.GreaterThan(heightToBeAdded,Length2.Zero))
				{
					int totalHeightUsed = CountAutoHeightLines(rowGroup.Lines);

					// CountAutoHeightLines counts lines inside rows or groups without an explicit
					// height. When none or all rows qualify, every row gets an equal share;
					// otherwise the counted rows share the extra. Example: 60 to add over 3 rows
					// gives 20 each.
					if(totalHeightUsed == 0 || totalHeightUsed == rowHeights.Count)
					{
						Length2 existingHeightAddedToRow = Length2.Divide(heightToBeAdded,rowHeights.Count);
						ExpandLinesEvenly(lines,existingHeightAddedToRow);
					}
					else
					{
						Length2 existingHeightAddedToRow = Length2.Divide(heightToBeAdded,totalHeightUsed);
						int lineNo=0;
						ExpandLinesPartially(lines,existingHeightAddedToRow,ref lineNo);
					}
					// Refreshes rowHeights with the grown heights so that later steps read the new
					// values.
					CollectRowHeights(rowGroup,rowHeights);
				}
			}
		}

		/// <summary>
		/// Makes a table's rows fill the table's height. The room for rows is the table height
		/// minus borders and padding, plus vertical spacing when borders are separate. With
		/// row-spanned cells, rows grow in proportion to their heights; if the rows already exceed
		/// the table, the table and its line grow instead. Without spans the gap, further reduced
		/// by the two totals from GetRowHeightTotals, is spread evenly or over auto-height rows.
		/// </summary>
		private void ExpandTableRows(Hashtable rowHeights, BoxLayoutElement table, LayoutLine line)
		{
			Length2 accumRowHeight = Length2.Zero;
			Length2 entireTableHeight = table.Height;
			LineList lines = table.Lines;

			TableStyleSet tableStyles = table.TableStyles;
			BoxStyle currentBoxStyle = table.BoxStyles;
			// Two totals from the table, both subtracted from the extra height in the path without
			// spans.
			Length2[] marginValues = ((TableElement2)table).GetRowHeightTotals();

			float verticalBorderSpace = 0;

			if(tableStyles.VerticalBorderSpacing.HasValue)
				verticalBorderSpace = (float)(Length2.FromSingle(tableStyles.VerticalBorderSpacing.Value));

			Length2 totalVerticalBorderSpace = Length2.Zero;

			// Separated borders have spacing above, between and below the rows, so n rows give n +
			// 1 gaps. Example: spacing 2 and 3 rows give 8.
			if(tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
				totalVerticalBorderSpace = Length2.FromSingle( verticalBorderSpace * (rowHeights.Count+1));

			foreach(DictionaryEntry entry in rowHeights)
			{
				accumRowHeight = Length2.Add(accumRowHeight, (Length2)entry.Value);
			}

			Length2 paddingMargin = Length2.Zero;
			// Collapsed tables use the collapsed top and bottom border heights and no spacing;
			// separated tables use the full top and bottom heights plus the spacing.
			if(tableStyles.BorderCollapse == BorderCollapseKind.Collapse)
			{
				paddingMargin = Length2.Add(paddingMargin,Length2.Add(currentBoxStyle.CollapsedTopHeight,currentBoxStyle.CollapsedBottomHeight));
			}
			else
			{
				paddingMargin = Length2.Add(paddingMargin,Length2.Add(currentBoxStyle.TopHeight,currentBoxStyle.BottomHeight));
				paddingMargin = Length2.Add(paddingMargin, totalVerticalBorderSpace);
			}
			
			if(table.HasRowSpannedCell)
			{
				if(Length2.LessThan(accumRowHeight, entireTableHeight))
				{
					// Example: a table of 300 with 20 of borders and padding and rows summing 200
					// leaves 80 to add.
					Length2 heightToBeAdded = Length2.Subtract(Length2.Subtract(entireTableHeight,paddingMargin),accumRowHeight);

					if(Length2.GreaterThan(heightToBeAdded,Length2.Zero))
					{
						ExpandLinesProportionally(lines,accumRowHeight,heightToBeAdded,verticalBorderSpace);
					}
				}
				else if(Length2.GreaterThan(accumRowHeight,entireTableHeight))
				{
					// New total line height
					entireTableHeight  = Length2.Add(accumRowHeight,paddingMargin);

					// Layout Lines being adjusted with the new total line height
					line.Height = entireTableHeight;
					// The table and its line grow to fit the rows, and the method returns without
					// changing any row.
					table.Height = entireTableHeight;
					return;
				}
			}
			else if(Length2.LessThan(accumRowHeight, entireTableHeight))
			{
				Length2 heightToBeAdded = Length2.Subtract(Length2.Subtract(Length2.Subtract(Length2.Subtract(entireTableHeight,paddingMargin),accumRowHeight),marginValues[0]),marginValues[1]);
	
				if(Length2.GreaterThan(heightToBeAdded,Length2.Zero))
				{
					int totalHeightUsed = CountAutoHeightLines(table.Lines);

					if(totalHeightUsed == 0 || totalHeightUsed == rowHeights.Count)
					{
						Length2 existingHeightAddedToRow = Length2.Divide(heightToBeAdded,rowHeights.Count);
						ExpandLinesEvenly(lines,existingHeightAddedToRow);
					}
					else
					{
						Length2 existingHeightAddedToRow = Length2.Divide(heightToBeAdded,totalHeightUsed);
						int lineNo=0;
						ExpandLinesPartially(lines,existingHeightAddedToRow,ref lineNo);
					}
				}
			}
		}	

		/// <summary>
		/// Counts, among the direct elements of the given lines, the lines held by rows and row
		/// groups that have no explicit height. ExpandRowGroupRows and ExpandTableRows use this
		/// count as the divisor for partial expansion. Null lines give 0.
		/// </summary>
		private int CountAutoHeightLines(LineList lines)
		{
			int lineHeight= 0;
			if(lines!=null)
			{	
				LineNode activeElementLinelist = lines.Head;
				LayoutLine activeElementsLine = null;
				while(activeElementLinelist != null && activeElementLinelist.Line != null)
				{
					activeElementsLine = activeElementLinelist.Line;
					if(activeElementsLine.Elements != null )
					{
						ElementNode activeListLineElements = activeElementsLine.Elements.Head;
						BoxLayoutElement cellElement = null;
						while(activeListLineElements != null&& activeListLineElements.Element != null)
						{
							cellElement = ((BoxLayoutElement)activeListLineElements.Element);
							switch(cellElement.Id)
							{
								case TableRowElementId:
								case TableHeadElementId:
								case TableBodyElementId:
								case TableFootElementId:
									if(!cellElement.BoxStyles.Height.HasValue && cellElement.Lines != null)
									{
										lineHeight+= cellElement.Lines.LineCount;
									}
									break;
							}
							activeListLineElements = activeListLineElements.Next;
						}
					}
					activeElementLinelist = activeElementLinelist.Next;			
				}
			}
			return lineHeight;
		}

		/// <summary>
		/// Adds heightToAdd to each row without an explicit height, moves later lines down, and
		/// recurses into the row with its new height so its cells take it. Row groups without an
		/// explicit height are recursed into and grow by heightToAdd per line. Every cell met takes
		/// the passed value. expandedCount is shared by reference across the whole recursion.
		/// </summary>
		private void ExpandLinesPartially(LineList lines, Length2 heightToAdd, ref int expandedCount)
		{
			if(lines!=null)
			{	
				// Local to this call, so the downward shift restarts for each line list, unlike
				// the shared counter.
				Length2 totalPreHeight = Length2.Zero;
				LineNode activeElementLinelist = lines.Head;
				LayoutLine activeElementsLine = null;
				while(activeElementLinelist != null && activeElementLinelist.Line != null)
				{
					activeElementsLine = activeElementLinelist.Line;
					if(activeElementsLine.Elements != null )
					{
						ElementNode activeListLineElements = activeElementsLine.Elements.Head;
						BoxLayoutElement cellElement = null;
						while(activeListLineElements != null&& activeListLineElements.Element != null)
						{
							cellElement = (BoxLayoutElement)activeListLineElements.Element;
							switch(cellElement.Id)
							{
								case TableRowElementId:
									if(!cellElement.BoxStyles.Height.HasValue)
									{
										cellElement.Height = Length2.Add(cellElement.Height,heightToAdd);

										// A row's Y is moved only once an earlier row has been
										// expanded; the counter counts the rows expanded so far.
										if(((TableBox)cellElement).RowIndex > 0 && expandedCount > 0)
										{
											// Example: with 10 added per row, the second moved
											// line shifts by 10 and the third by 20, because the
											// shift accumulates.
											totalPreHeight = Length2.Add(totalPreHeight,heightToAdd);
											activeElementsLine.Y = Length2.Add(activeElementsLine.Y,totalPreHeight);
										}
										expandedCount = expandedCount+1;
										ExpandLinesPartially(cellElement.Lines,cellElement.Height, ref expandedCount);
									}
									break;
									
								case TableHeadElementId:
								case TableBodyElementId:
								case TableFootElementId:
									if(!cellElement.BoxStyles.Height.HasValue && cellElement.Lines != null)
									{
										ExpandLinesPartially(cellElement.Lines,heightToAdd, ref expandedCount);
										// Example: a group with 3 lines and 10 added per line
										// grows by 30.
										cellElement.Height = Length2.Add(cellElement.Height,Length2.FromSingle(cellElement.Lines.LineCount*(float)(Length2.FromSingle(heightToAdd))));
									}
									break;
								case TableCellElementId:
								case TableHeaderCellElementId:
									// A cell takes exactly the value passed; on the recursive call
									// from a row, that value is the row's new height.
									cellElement.Height = heightToAdd;
								break;
							}
							activeListLineElements = activeListLineElements.Next;
						}
					}
					activeElementLinelist = activeElementLinelist.Next;	
				}
			}
		}

		/// <summary>
		/// Like ExpandLinesPartially but grows every row whether or not it has an explicit height.
		/// Lines are shifted through the shared _accumulatedRowOffset, so the shift carries across
		/// nested calls until LayoutRow resets it.
		/// </summary>
		private void ExpandLinesEvenly(LineList lines, Length2 heightToAdd)
		{
			if(lines!=null)
			{	
				LineNode activeElementLinelist = lines.Head ;
				LayoutLine activeElementsLine = null;
				while(activeElementLinelist != null && activeElementLinelist.Line != null)
				{
					activeElementsLine = activeElementLinelist.Line;
					if(activeElementsLine.Elements != null )
					{
						ElementNode activeListLineElements = activeElementsLine.Elements.Head ;
						BoxLayoutElement cellElement = null;
						while(activeListLineElements != null&& activeListLineElements.Element != null)
						{
							cellElement = (BoxLayoutElement)activeListLineElements.Element;
							switch(cellElement.Id)
							{
								case TableRowElementId:
									cellElement.Height = Length2.Add(cellElement.Height,heightToAdd);

									// The row at index 0 stays in place; each later row is pushed
									// down by the total added so far.
									if(((TableBox)cellElement).RowIndex > 0)
									{
										_accumulatedRowOffset = Length2.Add(_accumulatedRowOffset,heightToAdd);
										activeElementsLine.Y = Length2.Add(activeElementsLine.Y,_accumulatedRowOffset);
									}
									// Passing the row's new height makes each of its cells take
									// that full height.
									ExpandLinesEvenly(cellElement.Lines,cellElement.Height);
									break;
									
								case TableHeadElementId:
								case TableBodyElementId:
								case TableFootElementId:
									if(cellElement.Lines != null)
									{
										ExpandLinesEvenly(cellElement.Lines,heightToAdd);
										cellElement.Height = Length2.Add(cellElement.Height,Length2.FromSingle(cellElement.Lines.LineCount*(float)(Length2.FromSingle(heightToAdd))));
									}
									break;
								case TableCellElementId:
								case TableHeaderCellElementId:
									cellElement.Height = heightToAdd;
									break;
							}
							activeListLineElements = activeListLineElements.Next;
						}
					}
					activeElementLinelist = activeElementLinelist.Next;	
				}
			}	
		}

		/// <summary>
		/// Grows each row by its share of heightToAdd, sized by the row's fraction of
		/// totalRowHeight, and recurses with the row's height so its cells see that height.
		/// Single-row cells take the total passed down; cells spanning rows gain the vertical
		/// spacing they cross.
		/// </summary>
		private void ExpandLinesProportionally(LineList lines, Length2 totalRowHeight, Length2 heightToAdd, float verticalBorderSpace)
		{
			if(lines!=null)
			{	
				LineNode activeElementLinelist = lines.Head ;
				LayoutLine activeElementsLine = null;
				while(activeElementLinelist != null && activeElementLinelist.Line != null)
				{
					activeElementsLine = activeElementLinelist.Line;
					if(activeElementsLine.Elements != null )
					{
						ElementNode activeListLineElements = activeElementsLine.Elements.Head ;
						BoxLayoutElement cellElement = null;
						while(activeListLineElements != null&& activeListLineElements.Element != null)
						{
							cellElement = (BoxLayoutElement)activeListLineElements.Element;
							switch(cellElement.Id)
							{
								case TableRowElementId:
									// Example: a row of 50 in a total of 200 is 25 percent, so
									// with 80 to add it grows by 20.
									float percentageAdded = (float)Length2.FromSingle(cellElement.Height)*(100/(float)Length2.FromSingle(totalRowHeight));
									Length2 addedHeight = Length2.FromSingle((float)Length2.FromSingle(heightToAdd)*(percentageAdded/100));

									cellElement.Height = Length2.Add(cellElement.Height,addedHeight);
	
									if(((TableBox)cellElement).RowIndex > 0)
									{
										_accumulatedSpanHeight = Length2.Add(_accumulatedSpanHeight,addedHeight);
										((TableBox)cellElement).AdjustedHeight = _accumulatedSpanHeight;
									}
									// Inside the row, totalRowHeight becomes the row's own new
									// height.
									ExpandLinesProportionally(cellElement.Lines,cellElement.Height,heightToAdd,verticalBorderSpace);
								break;
									
								case TableHeadElementId:
								case TableBodyElementId:
								case TableFootElementId:
									ExpandLinesProportionally(cellElement.Lines,totalRowHeight,heightToAdd,verticalBorderSpace);
								break;

								case TableCellElementId:
								case TableHeaderCellElementId:
									int rowspan = ((TextStyle)(cellElement.Styles)).RowSpan;
	
									// For a single-row cell the multiplier is 1, so the cell takes
									// the row height passed down.
									if(rowspan == 1)
									{
										cellElement.Height = Length2.FromSingle((float)Length2.FromSingle(totalRowHeight)*rowspan);
									}
									// Example: a cell spanning 3 rows with spacing 2 gains 2 × 2 =
									// 4 for the gaps it covers.
									if(rowspan > 1)
									{
										cellElement.Height = Length2.Add(cellElement.Height,Length2.FromSingle(verticalBorderSpace*(rowspan-1)));
									}
								break;
							}
							activeListLineElements = activeListLineElements.Next;
						}
					}
					activeElementLinelist = activeElementLinelist.Next;	
				}
			}
		}

		/// <summary>
		/// Fills rowHeights with each row's current height keyed by RowIndex, recursing into row
		/// groups. An existing key is overwritten, so calling it again refreshes the heights after
		/// expansion. Elements that are neither rows nor groups are skipped.
		/// </summary>
		private void CollectRowHeights(BoxLayoutElement container, Hashtable rowHeights)
		{
			LineList lines = container.Lines;
			if(lines != null)
			{
				LineNode stackLines = lines.Head;
				LayoutLine line = null;
				for(; stackLines != null && stackLines.Line != null; stackLines = stackLines.Next)
				{
					line = stackLines.Line;
					if(line.Elements != null)
					{
						for(ElementNode elements = line.Elements.Head; elements != null && elements.Element != null; elements = elements.Next)
						{
							switch(elements.Element.Id)
							{
								case TableRowElementId:
									if(rowHeights.ContainsKey(elements.Element.RowIndex))
									{
										rowHeights[elements.Element.RowIndex] = elements.Element.Height;
									}
									else
									{
										rowHeights.Add(elements.Element.RowIndex,elements.Element.Height);
									}
									break;

								case TableHeadElementId:
								case TableBodyElementId:
								case TableFootElementId:
									CollectRowHeights((BoxLayoutElement)elements.Element, rowHeights);
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks lines from last to first. For each row, DistributeCellHeights makes room for that
		/// row's spanning cells. Row groups that are not split are recursed into, and any group
		/// grows to the sum of its rows' heights when that sum is larger.
		/// </summary>
		private void DistributeRowSpanHeights(LineList lines, Hashtable rowHeights)
		{
			LayoutLine line = null;
			if(lines!=null)
			{	
				// Lines are visited backwards through Previous links, starting at the last node.
				for(LineNode activeElementLinelist = lines.GetNodeAt(lines.LineCount-1) ; activeElementLinelist != null && activeElementLinelist.Line != null; activeElementLinelist = activeElementLinelist.Previous)
				{
					line = activeElementLinelist.Line;
					if(line.Elements != null)
					{
						ElementNode activeListLineElements = line.Elements.Head;
						BoxLayoutElement cellElement = null;
						while(activeListLineElements != null && activeListLineElements.Element != null)
						{
							cellElement = (BoxLayoutElement)activeListLineElements.Element;
							switch(cellElement.Id)
							{
								case TableRowElementId:
									List<TableCellPosition> currCells = ((TableBox)cellElement).GetRowSpanElements();
									// lines.Head is passed so that heights are added by scanning
									// from the first line of this list.
									DistributeCellHeights(rowHeights, cellElement, currCells, lines.Head);
									break;
								
								case TableHeadElementId:
								case TableBodyElementId:
								case TableFootElementId:
									if(!cellElement.IsSplittedElement)
									{
										DistributeRowSpanHeights(cellElement.Lines,rowHeights);
									}

									// Example: a group of height 100 whose rows now sum to 130
									// grows to 130.
									Length2 tempHeight = SumRowHeights(cellElement.Lines);
									if(Length2.GreaterThan(tempHeight,cellElement.Height))
									{
										cellElement.Height = tempHeight;
									}
									break;
							}
							activeListLineElements = activeListLineElements.Next;
					    }
					}
				}
			}
		}

		/// <summary>
		/// Sums the heights of lines whose first element is a row. Only the first element of each
		/// line is examined.
		/// </summary>
		private Length2 SumRowHeights(LineList lines)
		{
			Length2 rowSpannedHeight = Length2.Zero;

			if(lines != null)
			{	
				for(LineNode activeElementLinelist = lines.Head; activeElementLinelist != null && activeElementLinelist.Line != null; activeElementLinelist = activeElementLinelist.Next)
				{
					LayoutLine line = activeElementLinelist.Line;
					if(line.Elements != null)
					{
						ElementNode activeListLineElements = line.Elements.Head;
						BoxLayoutElement cellElement = null;

						if(activeListLineElements != null && activeListLineElements.Element != null)
						{
							cellElement = (BoxLayoutElement)activeListLineElements.Element;
							if(cellElement.Id == TableRowElementId)
							{
								rowSpannedHeight = Length2.Add(rowSpannedHeight, cellElement.Height);
							}
						}
					}
				}
			}

			return rowSpannedHeight;
		}

		/// <summary>
		/// For each row-spanning cell, compares the cell height with the rows it spans. If the rows
		/// plus any pending float height are taller, the cell is stretched to match. Otherwise the
		/// surplus cell height is divided among the spanned rows that are present and added to
		/// them.
		/// </summary>
		private void DistributeCellHeights(Hashtable rowHeights, BoxLayoutElement row, List<TableCellPosition> cells, LineNode firstLine)
		{
			Length2 verticalBorderSpace = Length2.Zero;
			if(row.TableStyles.VerticalBorderSpacing.HasValue)
				verticalBorderSpace = row.TableStyles.VerticalBorderSpacing.Value;

			foreach (TableCellPosition item in cells)
			{
				int rowSpan = item.RowSpan;

				//height is the sum of each of the individual rows in cell
				Length2 accumHeight = SumSpannedRowHeights(rowHeights, item.RowIndex, rowSpan, verticalBorderSpace); 

				// Height still pending in the row's bounding structures, added to the rows' total
				// before comparing.
				Length2 currentRowHeight = GetBoundingAdjustment(row, item.Height); 

				if(Length2.LessThan(item.Height, Length2.Add(accumHeight, currentRowHeight)))
				{
					// Both the position record and the cell element take the new height; nothing
					// is added to rows in this case.
					item.Height = Length2.Add(accumHeight, currentRowHeight); 
					item.CellElement.Height = Length2.Add(accumHeight, currentRowHeight); 
					continue;
				}

				// Example: a cell of 150 over two rows summing 110 leaves 40, so each row gets 20.
				Length2 tempHeight = Length2.Subtract(item.Height, accumHeight);

				if(Length2.GreaterThan(tempHeight, Length2.Zero))
				{
					// When the last spanned row exists, the surplus is divided by the full span;
					// otherwise by the number of consecutive rows present from the start row.
					if(rowSpan <= rowHeights.Count && rowHeights.ContainsKey(item.RowIndex+rowSpan-1))
					{
						tempHeight = Length2.FromSingle((float)(Length2.FromSingle(tempHeight)) / rowSpan);
					}
					else
					{
						int numRows = 0;
						for(int i=item.RowIndex; i<item.RowIndex+rowSpan; i++)
						{
							if(!rowHeights.ContainsKey(i)) break; 
							numRows++;
						}

						// Keeps the divisor at one when even the start row has no entry.
						if(numRows == 0)
						{
							numRows = 1;
						}

						tempHeight = Length2.FromSingle((float)(Length2.FromSingle(tempHeight)) / numRows);
					}

					AddHeightToSpannedRows(rowHeights, tempHeight, firstLine, item.RowIndex, rowSpan, item.ColumnIndex);
				}
			}
		}

		/// <summary>
		/// Uses the row's own bounding structure when it holds elements, else the parent bounding
		/// element when it holds elements, else zero.
		/// </summary>
		private Length2 GetBoundingAdjustment(BoxLayoutElement row, Length2 height)
		{
			Length2 result = Length2.Zero;
			if(row.OwnBoundingStructure.BoundingElementList.Count > 0)
			{
				result = row.OwnBoundingStructure.GetPendingHeight(height);
			}
			else if(row.ParentBoundingElement.BoundingElementList.Count > 0)
			{
				result = row.ParentBoundingElement.GetPendingHeight(height);
			}
			return result;
		}

		/// <summary>
		/// Adds each spanned row found in rowHeights plus one spacing, then removes the last
		/// spacing so only the gaps between rows count. Example: rows 40 and 50 with spacing 5 give
		/// 40 + 5 + 50 + 5 − 5 = 95.
		/// </summary>
		private Length2 SumSpannedRowHeights(Hashtable rowHeights, int startRow, int rowSpan, Length2 verticalBorderSpace)
		{
			Length2 accumHeight = Length2.Zero;
			for(int j=startRow; j<startRow+rowSpan; j++)
			{
				if(rowHeights.ContainsKey(j))
				{
					accumHeight = Length2.Add(accumHeight, Length2.Add((Length2)rowHeights[j], verticalBorderSpace));
				}
			}

			accumHeight = Length2.Subtract(accumHeight, verticalBorderSpace);
			return accumHeight;
		}

		/// <summary>
		/// Adds heightToAdd to every row in the spanned range, updating rowHeights and the row
		/// element and recursing into rows and groups. Lines of later rows in the range move down.
		/// Other cells are resized: single-row cells take their row's new height; multi-row cells
		/// grow by heightToAdd, except ones starting in the same row whose span is equal or larger.
		/// </summary>
		private void AddHeightToSpannedRows(Hashtable rowHeights, Length2 heightToAdd, LineNode lineNode, int startRow, int rowSpan, int columnIndex)
		{
			LayoutLine line = null;
			BoxLayoutElement cellElement = null;

			// Exclusive end of the range: start row 2 and span 3 cover rows 2, 3 and 4.
			int rowIdx =  startRow + rowSpan;

			for(; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
			{
				line = lineNode.Line;
				if(line.Elements != null)
				{
					for(ElementNode activeListLineElements = line.Elements.Head; activeListLineElements != null && activeListLineElements.Element != null; activeListLineElements = activeListLineElements.Next)
					{
						cellElement = (BoxLayoutElement)activeListLineElements.Element;
						switch(cellElement.Id)
						{
							case TableRowElementId:
								if(cellElement.RowIndex >= startRow && cellElement.RowIndex < rowIdx)
								{
									if(cellElement.RowIndex > startRow)
									{
										// Example: 20 added at row index 3 moves the line down by
										// 60.
										float tempVar = (float)(Length2.FromSingle(heightToAdd))*cellElement.RowIndex;
										line.Y = Length2.Add(line.Y, Length2.FromSingle(tempVar));
									}

									// rowHeights must hold this row's index, since the unboxing
									// cast needs a stored Length2.
									Length2 afterModify = Length2.Add(heightToAdd, (Length2)rowHeights[cellElement.RowIndex]);
									rowHeights[cellElement.RowIndex] = afterModify;
									cellElement.Height = afterModify;

									AddHeightToSpannedRows(rowHeights,heightToAdd, cellElement.Lines.Head, startRow, rowSpan,columnIndex);
								}
								break;
														
							case TableHeadElementId:
							case TableBodyElementId:
							case TableFootElementId:
								AddHeightToSpannedRows(rowHeights,heightToAdd,cellElement.Lines.Head, startRow, rowSpan,columnIndex);
								break;
							case TableCellElementId:
							case TableHeaderCellElementId:
								// The spanning cell itself, matched by start row and column, is
								// skipped.
								if(cellElement.RowIndex != startRow || ((TableCellElement)cellElement).ColumnIndex != columnIndex)
								{
									int cellRowSpan = ((TextStyle)(cellElement.Styles)).RowSpan;
									if(cellRowSpan == 1)
									{
										activeListLineElements.Element.Height = (Length2)rowHeights[cellElement.RowIndex];
									}
									else if(cellElement.RowIndex == startRow) 
									{
										if(cellRowSpan < rowSpan)
										{
											activeListLineElements.Element.Height = Length2.Add(activeListLineElements.Element.Height, heightToAdd);
										}
									}
									else
									{
										activeListLineElements.Element.Height = Length2.Add(activeListLineElements.Element.Height, heightToAdd);
									}
								}
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the left and right offsets. When adjustSize is set, as for an auto width, the
		/// non-auto offsets are subtracted from Width. Both values then go to
		/// ApplyAutoHorizontalMargins. With both offsets auto, a relative box is flagged so that it
		/// is not centred.
		/// </summary>
		private void ApplyHorizontalOffsets(Length2 width, Length2 availableWidth, bool isRelative, bool adjustSize)
		{			
			BoxStyle boxStyles = _element.BoxStyles;

			Length2? leftWidth = boxStyles.Left;
			Length2? rightWidth = boxStyles.Right;

			bool addedToUnMarginedBox = false;

			if(boxStyles.LeftMetricType == LengthUnit.Auto) 
			{
				if(boxStyles.RightMetricType == LengthUnit.Auto) 
				{
					boxStyles.Left = leftWidth;
					boxStyles.Right = rightWidth;
					addedToUnMarginedBox = isRelative;
				}
				else
				{
					boxStyles.Left = leftWidth;
					// .Value requires a right offset to exist whenever its unit is not auto.
					rightWidth = boxStyles.Right.Value;

					if(adjustSize && rightWidth.HasValue)
					{
						_element.Width = Length2.Subtract(_element.Width, rightWidth.Value);
					}
				}
			}
			else if(boxStyles.RightMetricType == LengthUnit.Auto) 
			{
				leftWidth = boxStyles.Left.Value;

				if(adjustSize && leftWidth.HasValue)
				{
					_element.Width = Length2.Subtract(_element.Width, leftWidth.Value);
				}

				boxStyles.Right = rightWidth;
			}
			else
			{
				leftWidth = boxStyles.Left.Value;
				rightWidth = boxStyles.Right.Value;

				if(adjustSize)
				{
					if(leftWidth.HasValue)
					{
						_element.Width = Length2.Subtract(_element.Width, leftWidth.Value);
					}

					if(rightWidth.HasValue)
					{
						_element.Width = Length2.Subtract(_element.Width, rightWidth.Value);
					}
				}
			}

			ApplyAutoHorizontalMargins(width, availableWidth, leftWidth, rightWidth, addedToUnMarginedBox);
		}

		/// <summary>
		/// Vertical counterpart. It resolves a percentage bottom against the style height or
		/// availableHeight, records the bottom as TotalBottom, shrinks Height by the given offsets
		/// when adjustSize is set, and finishes with ApplyAutoVerticalMargins. Relative boxes with
		/// an auto top skip auto-margin centring.
		/// </summary>
		private void ApplyVerticalOffsets(Length2 height, Length2 availableHeight, bool isRelative, bool adjustSize)
		{
			BoxStyle boxStyles = _element.BoxStyles;

			Length2? topHeight = boxStyles.Top;
			Length2? bottomHeight = boxStyles.Bottom;

			bool addedToUnMarginedBox = false;

			if(boxStyles.TopMetricType == LengthUnit.Auto) 
			{
				if(boxStyles.BottomMetricType == LengthUnit.Auto) 
				{
					boxStyles.Top = topHeight;
					boxStyles.Bottom = bottomHeight;
					addedToUnMarginedBox = isRelative;
				}
				else
				{
					if(boxStyles.BottomMetricType == LengthUnit.Percent)
					{
						if(boxStyles.Height.HasValue)
						{
							// Example: a height of 200 and a bottom of 10 percent give 20 points.
							boxStyles.Bottom = PercentOf((float)(Length2.FromSingle(boxStyles.Height.Value)), boxStyles.Bottom.Value, boxStyles.BottomMetricType);
						}
						else
						{
							boxStyles.Bottom = PercentOf((float)(Length2.FromSingle(availableHeight)), boxStyles.Bottom.Value, boxStyles.BottomMetricType);
						}
						boxStyles.BottomMetricType = LengthUnit.Points;
					}

					boxStyles.Top = topHeight;
					bottomHeight = boxStyles.Bottom;
					// TotalBottom is what GetPercentageHeightReference reads from a parent when
					// sizing its children.
					boxStyles.TotalBottom = bottomHeight;

					if(adjustSize && bottomHeight.HasValue)
					{
						_element.Height = Length2.Subtract(_element.Height, bottomHeight.Value);
					}
					addedToUnMarginedBox = isRelative;
				}
			}
			else if(boxStyles.BottomMetricType == LengthUnit.Auto) 
			{
				topHeight = boxStyles.Top;
				
				if(adjustSize && topHeight.HasValue)
				{
					_element.Height = Length2.Subtract(_element.Height, topHeight.Value);
				}
				boxStyles.Bottom = bottomHeight;
				addedToUnMarginedBox = isRelative;
			}
			else
			{
				topHeight = boxStyles.Top;
				bottomHeight = boxStyles.Bottom;

				// With both offsets given, Height shrinks by their sum, and only when both have
				// values.
				if(adjustSize && topHeight.HasValue && bottomHeight.HasValue)
				{
					_element.Height = Length2.Subtract(_element.Height, Length2.Add(topHeight.Value, bottomHeight.Value));
				}
			}

			// A percentage top is passed on as stored, without conversion here.
			if(boxStyles.TopMetricType == LengthUnit.Percent)
			{
				topHeight = boxStyles.Top;
			}

			ApplyAutoVerticalMargins(height, availableHeight, topHeight, bottomHeight, addedToUnMarginedBox);
		}

		/// <summary>
		/// Converts every percentage margin and padding side into points against one width,
		/// vertical sides included, as CSS does, and marks each side as points so a later call
		/// leaves it alone. Example: a width of 400 and a margin-top of 5 percent give 20.
		/// </summary>
		private void ResolvePercentageSpacing(Length2 referenceWidth)
		{
			BoxMetrics margin = _element.BoxStyles.Margin;
			BoxSpacing padding = _element.BoxStyles.Padding;

			float percentageReference = (float)Length2.FromSingle(referenceWidth);

			if(margin.LeftMetricType == LengthUnit.Percent)
			{
				margin.Left = PercentOf(percentageReference, margin.Left);
				margin.LeftMetricType = LengthUnit.Points;
			}
			if(margin.RightMetricType == LengthUnit.Percent)
			{
				margin.Right = PercentOf(percentageReference, margin.Right);
				margin.RightMetricType = LengthUnit.Points;
			}
			if(margin.TopMetricType == LengthUnit.Percent)
			{
				margin.Top = PercentOf(percentageReference, margin.Top);
				margin.TopMetricType = LengthUnit.Points;
			}
			if(margin.BottomMetricType == LengthUnit.Percent)
			{
				margin.Bottom = PercentOf(percentageReference, margin.Bottom);
				margin.BottomMetricType = LengthUnit.Points;
			}

			if(padding.LeftMetricType == LengthUnit.Percent)
			{
				padding.Left = PercentOf(percentageReference, padding.Left);
				padding.LeftMetricType = LengthUnit.Points;
			}
			if(padding.RightMetricType == LengthUnit.Percent)
			{
				padding.Right = PercentOf(percentageReference, padding.Right);
				padding.RightMetricType = LengthUnit.Points;
			}
			if(padding.TopMetricType == LengthUnit.Percent)
			{
				padding.Top = PercentOf(percentageReference, padding.Top);
				padding.TopMetricType = LengthUnit.Points;
			}
			if(padding.BottomMetricType == LengthUnit.Percent)
			{
				padding.Bottom = PercentOf(percentageReference, padding.Bottom);
				padding.BottomMetricType = LengthUnit.Points;
			}
		}

		/// <summary>
		/// reference × percentage / 100, with no check of the unit.
		/// </summary>
		private Length2 PercentOf(float reference, Length2 percentage)
		{
			return Length2.FromSingle(reference*((float)Length2.FromSingle(percentage)/100f));
		}

		/// <summary>
		/// Converts only when metricType is percent; any other value is returned unchanged.
		/// </summary>
		private Length2 PercentOf(float reference, Length2 value, LengthUnit metricType)
		{
			Length2 result = value;
			if(metricType == LengthUnit.Percent)
			{
				result = Length2.FromSingle(reference*((float)Length2.FromSingle(value)/100f));
			}
			return result;
		}

		/// <summary>
		/// Resolves auto horizontal margins. With both margins auto, a non-floated box of non-zero
		/// width that is not flagged is centred by splitting the leftover width, applied only when
		/// positive. With one side auto, that side takes all space left after the width and the
		/// side box widths, or zero when nothing is left.
		/// </summary>
		private void ApplyAutoHorizontalMargins(Length2 width, Length2 availableWidth, Length2? left, Length2? right, bool addedToUnMarginedBox)
		{
			Length2 marginValue = Length2.Zero;

			BoxMetrics margin = _element.BoxStyles.Margin;

			Length2 leftBoxWidth = _element.BoxStyles.LeftWidth;
			Length2 rightBoxWidth = _element.BoxStyles.RightWidth;

			Length2 leftWidthMargin = (left.HasValue) ? left.Value : Length2.Zero, rightWidthMargin = (right.HasValue) ? right.Value : Length2.Zero;

			if(margin.LeftMetricType == LengthUnit.Auto) 
			{
				if(margin.RightMetricType == LengthUnit.Auto) 
				{
					if(_element.BoxStyles.Float == FloatKind.None && Length2.NotEqual(width,Length2.Zero) && !addedToUnMarginedBox)
					{
						// Example: available 600, width 400 and offsets 0 and 40 leave 160, so
						// each margin becomes 80.
						marginValue = Length2.Subtract(availableWidth, Length2.Add(Length2.Add(width, leftWidthMargin), rightWidthMargin));
						marginValue = Length2.Divide(marginValue, 2);
						if(Length2.GreaterThan(marginValue,Length2.Zero))
						{
							margin.Left = marginValue;
							margin.Right = marginValue;
						}
					}
				}
				else
				{
					if(_element.BoxStyles.Float == FloatKind.None && Length2.GreaterThan(availableWidth,Length2.Add(Length2.Add(width,leftBoxWidth),rightBoxWidth)))
					{
						// Example: available 500, width 300 and side widths 20 and 30 give a left
						// margin of 150.
						margin.Left = Length2.Subtract(availableWidth, Length2.Add(Length2.Add(width,leftBoxWidth),rightBoxWidth));
					}
					else
					{
						margin.Left = Length2.Zero;
					}
				}
			}
			else if(margin.RightMetricType == LengthUnit.Auto && _element.BoxStyles.Float == FloatKind.None) 
			{
				if(Length2.GreaterThan(availableWidth,Length2.Add(Length2.Add(width,leftBoxWidth),rightBoxWidth)))
				{
					margin.Right = Length2.Subtract(availableWidth, Length2.Add(Length2.Add(width,leftBoxWidth),rightBoxWidth));
				}
				else
				{
					margin.Right = Length2.Zero;
				}
			}
		}

		/// <summary>
		/// Both vertical auto margins centre the box within availableHeight when the share is
		/// positive; a single auto vertical margin is set to zero.
		/// </summary>
		private void ApplyAutoVerticalMargins(Length2 height, Length2 availableHeight, Length2? top, Length2? bottom, bool addedToUnMarginedBox)
		{
			Length2 marginValue = Length2.Zero;
			BoxMetrics margin = _element.BoxStyles.Margin;
			Length2 topWidthMargin = (top.HasValue) ? top.Value : Length2.Zero, bottomWidthMargin = (bottom.HasValue) ? bottom.Value : Length2.Zero;

			if(margin.TopMetricType == LengthUnit.Auto) 
			{
				if(margin.BottomMetricType == LengthUnit.Auto) 
				{
					if(Length2.NotEqual(height,Length2.Zero) && !addedToUnMarginedBox)
					{
						// Example: available 300, height 200 and no offsets give margins of 50
						// each.
						marginValue = Length2.Subtract(availableHeight, Length2.Add(Length2.Add(height, topWidthMargin), bottomWidthMargin));
						marginValue = Length2.Divide(marginValue, 2);
						if(Length2.GreaterThan(marginValue,Length2.Zero))
						{
							margin.Top = marginValue;
							margin.Bottom = marginValue;
						}
					}
				}
				else
				{
					margin.Top = Length2.Zero;
				}
			}
			else if(margin.BottomMetricType == LengthUnit.Auto) 
			{
				margin.Bottom = Length2.Zero;
			}
		}

		/// <summary>
		/// Walks up the parents until one has a non-zero style height, and falls back to the page
		/// height when none does.
		/// </summary>
		private Length2 GetAncestorHeight()
		{
			Length2 height = Length2.Zero;

			for (LayoutElement current = _element.ParentLayoutElement; Length2.Equal(height, Length2.Zero) && current != null; current = current.ParentLayoutElement)
			{
				height = current.BoxStyles.Height.HasValue ? current.BoxStyles.Height.Value : Length2.Zero;
			}

			if(Length2.Equal(height, Length2.Zero)) height = _element.ActualPageHeight;

			return height;
		}

		/// <summary>
		/// Main entry for an element's box, run at most once per instance. Order matters:
		/// percentages are resolved first so AdjustMinMaxDimensions compares points, spacing is
		/// resolved against the element's width once known, offsets and auto margins follow for
		/// block elements, and only then are the box areas measured and added to Width and Height.
		/// </summary>
		internal void LayoutBox(Length2 availableWidth, Length2 availableHeight)
		{
			if(!_layoutDone)
			{
				_layoutDone = true;
				bool isPercentageWidth = false;
				bool isAutoWidth = false;
				bool isAutoHeight = false;

				BoxStyle boxStyles = _element.BoxStyles;

				ResolvePercentageWidths(availableWidth, ref isPercentageWidth, ref isAutoWidth);
				ResolvePercentageHeights(availableHeight, ref isAutoHeight);
				AdjustMinMaxDimensions();

				// Spacing uses the element's own width when it is set, else the width offered by
				// the caller.
				if(Length2.NotEqual(_element.Width, Length2.Zero))
				{
					ResolvePercentageSpacing(_element.Width);
				}
				else
				{
					ResolvePercentageSpacing(availableWidth);
				}

				if(_element.IsBlockElement)
				{
					switch(boxStyles.Position)
					{
						case PositionKind.Absolute:
						break;
						case PositionKind.Relative :						
							// Relative boxes measure auto margins against the full MaximumWidth;
							// other non-absolute blocks subtract their box area first.
							ApplyHorizontalOffsets(_element.Width, _element.MaximumWidth, true, isAutoWidth);
							ApplyVerticalOffsets(_element.Height, _element.Height, true, isAutoHeight);
						break;
						default :
							ApplyHorizontalOffsets(_element.Width,Length2.Subtract(_element.MaximumWidth,_element.BoxAreaWidth),false,isAutoWidth);
							ApplyVerticalOffsets(_element.Height, _element.Height, false, isAutoHeight);
						break;					
					}
				}
				// Measured after offsets and auto margins have been resolved.
				_element.BoxAreaWidth = GetBoxAreaWidth();
				_element.BoxAreaHeight = GetBoxAreaHeight();

				switch(_element.Id)
				{
					// Labels keep their measured size unchanged.
					case LabelElementId:
						break;
					case TableRowElementId:
					case TableCellElementId:
					case TableHeaderCellElementId:
					case TableElementId:
					case TableHeadElementId:
					case TableBodyElementId:
					case TableFootElementId:
						_element.Height = Length2.Add(_element.Height, Length2.Add(boxStyles.Margin.Top, boxStyles.Margin.Bottom));
						break;
					default:
						// A width resolved from a percentage is not widened by the box area,
						// though the height still is.
						if(!isPercentageWidth)
						{
							_element.Width = Length2.Add(_element.Width, _element.BoxAreaWidth);
						}
						_element.Height = Length2.Add(_element.Height, _element.BoxAreaHeight);
						break;
				}
			}
		}

		/// <summary>
		/// Measures the box areas first so that the offset step inside LayoutBox subtracts a
		/// current BoxAreaWidth from MaximumWidth.
		/// </summary>
		internal void LayoutBoxWithAreas(Length2 availableWidth, Length2 availableHeight)
		{
			_element.BoxAreaWidth = GetBoxAreaWidth();
			_element.BoxAreaHeight = GetBoxAreaHeight();
			LayoutBox(availableWidth,availableHeight);
		}

		/// <summary>
		/// Sets Height to a content height and adds whichever top and bottom box parts fit within
		/// totalHeight. Tables and cells choose parts by the IsTopBorder and IsBottomBorder flags
		/// and by border collapse. Rows and groups add margins and given padding. Other elements
		/// add the top edge, and the bottom edge only when it still fits.
		/// </summary>
		internal void ApplyElementHeight(Length2 height, Length2 totalHeight)
		{
			Length2 tempPheight = Length2.Zero;
			if(!_element.IsFloatEnable)
			{
				height = Length2.NotEqual(height, Length2.Zero) ? height : tempPheight;
			}
			BoxStyle boxStyles = _element.BoxStyles;
			_element.Height = height;
			// Space left within totalHeight after the content; used to decide whether the bottom
			// parts still fit.
			Length2 remainingHeight = Length2.Subtract(totalHeight, height);
			Length2 tempHeight = Length2.Zero;

			switch(_element.Id)
			{
				case TableCellElementId:
				case TableHeaderCellElementId:
				case TableElementId:
					bool isCollpase = (_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse);

					if(Length2.GreaterThan(height,Length2.Zero) && _element.Lines.SplittedLineList != null)
					{
						// Exactly one flag set: only the opposite side's border is added, plus
						// that side's padding for cells when it was not given explicitly.
						if(_element.IsTopBorder != _element.IsBottomBorder)
						{
							if(_element.IsTopBorder)
							{
								if(isCollpase)
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedBottomHeight);
								}
								else
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.BottomHeight);
								}
								if(_element.Id!=TableElementId && !boxStyles.Padding.BottomGiven)
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Bottom);
								}
							}
							else if(_element.IsBottomBorder)
							{
								if(isCollpase)
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedTopHeight);
								}
								else
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.TopHeight);
								}
								if(_element.Id!=TableElementId && !boxStyles.Padding.TopGiven)
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Top);
								}
							}
						}
						else
						{ 
							if(isCollpase)
							{
								tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedTopHeight);
								// The bottom border is added only while top border, content and
								// bottom border stay below totalHeight. Example: total 100,
								// content 90 and borders of 4 each give 98 < 100, so both borders
								// are added.
								if(Length2.LessThan(Length2.Add(Length2.Add(tempHeight,height),boxStyles.CollapsedBottomHeight),totalHeight))
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedBottomHeight);
								}
							}
							else
							{
								tempHeight=Length2.Add(tempHeight,boxStyles.TopHeight);
								if(Length2.LessThan(Length2.Add(Length2.Add(tempHeight,height),boxStyles.BottomHeight),totalHeight))
								{
									tempHeight=Length2.Add(tempHeight,boxStyles.BottomHeight);
								}
							}
							if(_element.Id!=TableElementId && !_element.BoxStyles.PaddingGiven)
							{
								tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Top);
								tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Bottom);
							}
						}
					}
					else if(_element.IsTopBorder)
					{
						if(isCollpase)
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedBottomHeight);
						}
						else
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.BottomHeight);
						}
						if(_element.Id!=TableElementId && !boxStyles.Padding.BottomGiven)
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Bottom);
						}
					}
					else if(_element.IsBottomBorder)
					{
						if(isCollpase)
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedTopHeight);
						}
						else
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.TopHeight);
						}
						if(_element.Id!=TableElementId && !boxStyles.Padding.TopGiven)
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Top);
						}
					}
					else if(Length2.GreaterThan(height,Length2.Zero))
					{
						if(isCollpase)
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedTopHeight);
							if(Length2.LessThan(Length2.Add(Length2.Add(tempHeight,height),boxStyles.CollapsedBottomHeight),totalHeight))
							{
								tempHeight=Length2.Add(tempHeight,boxStyles.CollapsedBottomHeight);
							}
						}
						else
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.TopHeight);
							if(Length2.LessThan(Length2.Add(Length2.Add(tempHeight,height),boxStyles.BottomHeight),totalHeight))
							{
								tempHeight=Length2.Add(tempHeight,boxStyles.BottomHeight);
							}
						}
						if(_element.Id!=TableElementId && !_element.BoxStyles.PaddingGiven)
						{
							tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Top);
							tempHeight=Length2.Add(tempHeight,boxStyles.Padding.Bottom);
						}
					}
				break;
				
				case TableRowElementId:
				case TableHeadElementId:
				case TableBodyElementId:
				case TableFootElementId:
					// Rows and groups add margins and given padding under the same flag rules as
					// GetBoxAreaHeight uses for them.
					tempHeight = Length2.Add(tempHeight,Length2.Add(GetTopMarginSpace(),GetBottomPaddingSpace()));
				break;

				default:	
					// The top edge is also taken from the remaining space before the bottom is
					// tested.
					tempHeight = Length2.Add(tempHeight, GetTopEdge());
					remainingHeight = Length2.Subtract(remainingHeight, GetTopEdge());
					if(_element.Lines.SplittedLineList == null)
					{				
						Length2 bottomExtra = Length2.Zero;
				
						if(boxStyles.Border  !=null)
							bottomExtra = Length2.Add(bottomExtra,boxStyles.Border.BottomWidth);
						if(boxStyles.Padding.BottomGiven)
							bottomExtra = Length2.Add(bottomExtra,boxStyles.Padding.Bottom);
						// Example: remaining 20 with a bottom border of 2 and padding of 5 leaves
						// 13, so the bottom margin is added too. A negative result adds nothing
						// and clears IsBottomBorder.
						if(Length2.GreaterThanOrEqual(Length2.Subtract(remainingHeight,bottomExtra),Length2.Zero))
						{
							bottomExtra = Length2.Add(bottomExtra,boxStyles.Margin.Bottom);
							tempHeight = Length2.Add(tempHeight,bottomExtra);
						}
						else
						{
							_element.IsBottomBorder = false;
						}
					}
					else if(Length2.LessThan(Length2.Add(Length2.Add(tempHeight,GetBottomEdge()),height),totalHeight))
					{
						tempHeight = Length2.Add(tempHeight,GetBottomEdge());
					}
				break;
			}
			_element.Height = Length2.Add(_element.Height,tempHeight);
		}

		/// <summary>
		/// Top margin unless IsTopBorder is set, plus bottom margin when IsBottomBorder is clear
		/// and the lines are not split.
		/// </summary>
		internal Length2 GetTopMarginSpace()
		{
			Length2 tempHeight = Length2.Zero;

			BoxMetrics margin = _element.BoxStyles.Margin;
			if(!_element.IsTopBorder)
			{
				tempHeight=Length2.Add(tempHeight,margin.Top);
			}
			if(!_element.IsBottomBorder && _element.Lines!=null && _element.Lines.SplittedLineList==null)
			{
				tempHeight=Length2.Add(tempHeight,margin.Bottom);
			}
			return tempHeight;
		}

		/// <summary>
		/// Given top and bottom padding, under the same flag and split conditions as
		/// GetTopMarginSpace.
		/// </summary>
		internal Length2 GetBottomPaddingSpace()
		{
			BoxSpacing padding = _element.BoxStyles.Padding;
			Length2 tempHeight = Length2.Zero;
			if(!_element.IsTopBorder && padding.TopGiven)
			{
				tempHeight = padding.Top;
			}
			if(!_element.IsBottomBorder && padding.BottomGiven && _element.Lines!=null && _element.Lines.SplittedLineList==null)
			{
				tempHeight = Length2.Add(tempHeight,padding.Bottom);
			}
			return tempHeight;
		}

		/// <summary>
		/// Zero when IsTopBorder is set, else the style's top margin.
		/// </summary>
		internal Length2 GetTopMargin()
		{
			if(_element.IsTopBorder == false)
				return _element.BoxStyles.Margin.Top;
			else 
				return Length2.Zero;
		}

		/// <summary>
		/// Horizontal space taken by margins, borders and padding, by element kind. Collapsed
		/// tables and cells use the original border widths. A separated table adds horizontal
		/// spacing once per column plus one. Rows and groups count only non-auto margins and given
		/// padding; other elements use LeftWidth plus RightWidth.
		/// </summary>
		internal Length2 GetBoxAreaWidth()
		{
			BoxStyle boxStyles = _element.BoxStyles;
			Length2 leftRightWidth = Length2.Zero;

			// Margins whose unit is auto are left out of the sum.
			if(boxStyles.Margin.LeftMetricType != LengthUnit.Auto)
			{
				leftRightWidth = Length2.Add(leftRightWidth, boxStyles.Margin.Left);
			}
			if(boxStyles.Margin.RightMetricType != LengthUnit.Auto)
			{
				leftRightWidth = Length2.Add(leftRightWidth, boxStyles.Margin.Right);
			}

			Length2 totalPadding = Length2.Add(boxStyles.Padding.Left,boxStyles.Padding.Right);

			switch(_element.Id)
			{
				case TableElementId:
					Length2 totalBorder;

					if(_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
					{
						totalBorder=Length2.Add(boxStyles.Border.OriginalLeftWidth,boxStyles.Border.OriginalRightWidth);
						// The collapsed table sum includes both margins whatever their unit.
						return  Length2.Add(Length2.Add(Length2.Add(boxStyles.Margin.Left,boxStyles.Margin.Right),totalBorder),GetHorizontalPadding());
					}
					else
					{
						// Example: spacing 2 and 4 columns give 2 × 5 = 10.
						Length2 totalCellSpacing = (_element.TableStyles.HorizontalBorderSpacing.HasValue) ? _element.TableStyles.HorizontalBorderSpacing.Value : Length2.Zero;
						if(_element.TableStructure != null)
							totalCellSpacing =  Length2.FromSingle((float)(Length2.FromSingle(totalCellSpacing))* ( _element.TableStructure.GetColumnCount() + 1));
						if(boxStyles.Border!=null)
							return Length2.Add(Length2.Add(Length2.Add(Length2.Add(boxStyles.Border.LeftWidth,boxStyles.Border.RightWidth),leftRightWidth), GetHorizontalPadding()),totalCellSpacing);
						else
							return Length2.Add(Length2.Add(leftRightWidth,GetHorizontalPadding()),totalCellSpacing);
					}

				case TableCellElementId:
				case TableHeaderCellElementId:
					if(_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
					{
						totalBorder=Length2.Add(boxStyles.Border.OriginalLeftWidth,boxStyles.Border.OriginalRightWidth);
						return  Length2.Add(Length2.Add(Length2.Add(boxStyles.Margin.Left,boxStyles.Margin.Right),totalPadding),totalBorder);
					}
					else
					{
						if(boxStyles.PaddingGiven)
							return Length2.Add(boxStyles.LeftWidth,boxStyles.RightWidth);
						else
							return Length2.Add(totalPadding,leftRightWidth);
					}

				case TableRowElementId:
				case TableHeadElementId:
				case TableBodyElementId:
				case TableFootElementId:
					return Length2.Add(leftRightWidth,GetHorizontalPadding());

				default:
					return Length2.Add(boxStyles.LeftWidth,boxStyles.RightWidth);
			}
		}

		/// <summary>
		/// Vertical counterpart of GetBoxAreaWidth. With collapsed borders, the spread between the
		/// largest and smallest shared top border is added when both have moved from their MaxValue
		/// and MinValue starting values. A separated table adds two vertical spacings.
		/// </summary>
		internal Length2 GetBoxAreaHeight()
		{
			BoxStyle boxStyles = _element.BoxStyles;
			CssBorder border = boxStyles.Border; 

			switch(_element.Id)
			{
				case TableElementId:
					if(_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
					{
						Length2 totalBorderCollapse = Length2.Add(border.OriginalTopWidth,border.OriginalBottomWidth);
						// Example: shared top widths ranging from 1 to 3 add 2.
						if(Length2.NotEqual(border.MinimumSharedTopBorderWidth, Length2.MaxValue) && Length2.NotEqual(border.MaximumSharedTopBorderWidth, Length2.MinValue))
							totalBorderCollapse = Length2.Add(totalBorderCollapse, Length2.Subtract(border.MaximumSharedTopBorderWidth,border.MinimumSharedTopBorderWidth));
				
						if(boxStyles.PaddingGiven)
							return Length2.Add(Length2.Add(GetTopMarginSpace(),GetBottomPaddingSpace()),totalBorderCollapse);
						else
							return Length2.Add(GetTopMarginSpace(), totalBorderCollapse);
					}
					else
					{
						Length2 totalCellSpacing = (_element.TableStyles.VerticalBorderSpacing.HasValue) ? _element.TableStyles.VerticalBorderSpacing.Value : Length2.Zero;
						// One spacing above the rows and one below: spacing 3 gives 6.
						totalCellSpacing = Length2.FromSingle((float)(Length2.FromSingle(totalCellSpacing))*(2));
						return  Length2.Add(Length2.Add(boxStyles.TopHeight, boxStyles.BottomHeight),totalCellSpacing);
					}
				
				case TableCellElementId:
				case TableHeaderCellElementId:
					if(_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
					{
						Length2 totalBorderCollapse = Length2.Add(border.OriginalTopWidth,border.OriginalBottomWidth);
						if(Length2.NotEqual(border.MinimumSharedTopBorderWidth, Length2.MaxValue) && Length2.NotEqual(border.MaximumSharedTopBorderWidth, Length2.MinValue))
							totalBorderCollapse = Length2.Add(totalBorderCollapse, Length2.Subtract(border.MaximumSharedTopBorderWidth,border.MinimumSharedTopBorderWidth));
						
						return Length2.Add(Length2.Add(Length2.Add(GetTopMarginSpace(), boxStyles.Padding.Top),  boxStyles.Padding.Bottom),totalBorderCollapse);
					}
					else
					{
						if(!boxStyles.PaddingGiven)
							return Length2.Add(Length2.Add(Length2.Add(boxStyles.TopHeight,boxStyles.BottomHeight),     boxStyles.Padding.Top),  boxStyles.Padding.Bottom);
						else
							return Length2.Add(boxStyles.TopHeight,boxStyles.BottomHeight);
					}
				case TableRowElementId:
				case TableHeadElementId:
				case TableBodyElementId:
				case TableFootElementId:
					return Length2.Add(GetTopMarginSpace(), GetBottomPaddingSpace());
				default:
					return Length2.Add(GetTopEdge(),GetBottomEdge());
			}
		}

		/// <summary>
		/// Top margin unless IsIgnoreTopMargin is set, plus top border and given top padding; the
		/// whole edge is zero when IsTopBorder is set. Collapsed tables and cells use the original
		/// border width.
		/// </summary>
		internal Length2 GetTopEdge()
		{
			Length2 tempHeight = Length2.Zero;
			BoxStyle boxStyles = _element.BoxStyles;
			if(!_element.IsTopBorder)
			{
				if(!_element.IsIgnoreTopMargin)
				{
					tempHeight=Length2.Add(tempHeight,boxStyles.Margin.Top);
				}
				if(boxStyles.Border !=null)
				{
					switch(_element.Id)
					{
						case TableCellElementId:
						case TableHeaderCellElementId:
						case TableElementId:
							if(_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
							{
								tempHeight = Length2.Add(tempHeight,boxStyles.Border.OriginalTopWidth);
							}
							else
							{
								tempHeight = Length2.Add(tempHeight,boxStyles.Border.TopWidth);
							}
							break;
						default:
							tempHeight = Length2.Add(tempHeight,boxStyles.Border.TopWidth);
							break;
					}
					
				}
				if(boxStyles.Padding.TopGiven)
				{
					tempHeight = Length2.Add(tempHeight,boxStyles.Padding.Top);
				}
			}
			return tempHeight;
		}

		/// <summary>
		/// Bottom margin, bottom border and given bottom padding, or zero when IsBottomBorder is
		/// set; there is no ignore flag on this side.
		/// </summary>
		internal Length2 GetBottomEdge()
		{
			Length2 tempHeight = Length2.Zero;
			BoxStyle boxStyles = _element.BoxStyles;
			if(!_element.IsBottomBorder)
			{
				tempHeight=Length2.Add(tempHeight,boxStyles.Margin.Bottom);
				if(boxStyles.Border !=null)
				{
					switch(_element.Id)
					{
						case TableCellElementId:
						case TableHeaderCellElementId:
						case TableElementId:
							if(_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
							{
								tempHeight = Length2.Add(tempHeight,boxStyles.Border.OriginalBottomWidth);
							}
							else
							{
								tempHeight = Length2.Add(tempHeight,boxStyles.Border.BottomWidth);
							}
							break;
						default:
							tempHeight = Length2.Add(tempHeight,boxStyles.Border.BottomWidth);
							break;
					}
				}
				if(boxStyles.Padding.BottomGiven)
				{
					tempHeight = Length2.Add(tempHeight,boxStyles.Padding.Bottom);
				}
			}
			return tempHeight;
		}

		internal void LayoutChildElement(ElementNode node, int lineIndex, Length2 offsetY, ref bool isBlockStarted, int paragraphCount, Length2 availableWidth, Length2 availableHeight)
		{
			// Local Copies Of Elements
			LayoutElement objectToBeEvaluvated = node.Element;
			// Prepares one child for its own layout: passes down line height, bounding elements,
			// common settings, marquee data and table data, and sets its Y from offsetY. It then
			// updates block and paragraph state by the child's kind, picks the width offered to
			// it, and sizes it: cells against their column width, images through
			// ResolveDimensions, and other boxes through width constraints, inherited side widths
			// and a resolved text indent.
			TextStyle stylesToBeEvaluvated = (TextStyle)_element.Styles;
			TextStyle tempStyle = null;

			if(_element.Id!=ImageElementId)
			{
				// ParentLineHeight is assigned several times; the assignment after the LineHeight
				// null check below is the one that remains.
				objectToBeEvaluvated.ParentLineHeight = stylesToBeEvaluvated.LineHeight.LineHeight;
			}
			if(objectToBeEvaluvated.Id != ImageElementId)
			{
				// tempStyle stays null for images, so only the list branches below read it.
				tempStyle = (TextStyle)objectToBeEvaluvated.Styles;
			}
			if(_element.Id!=EmbeddedElementId)
			{
				objectToBeEvaluvated.ParentLineHeight = stylesToBeEvaluvated.LineHeight.LineHeight;
			}
			AssignBoundingElements(objectToBeEvaluvated);
			CopyCommonSettings(lineIndex,objectToBeEvaluvated);

			if(objectToBeEvaluvated.MarqueeDirection || objectToBeEvaluvated.MarqueeEnable) 
			{
			    // A marquee's height is at least the parent's default height, raised to its own
			    // style height when that is larger, and becomes the default for its own children.
			    if (objectToBeEvaluvated.Id != BodyElementId)
			    {
			        objectToBeEvaluvated.MarqueeHeight = objectToBeEvaluvated.ParentLayoutElement.MarqueeDefaultHeight;
			        if (objectToBeEvaluvated.BoxStyles.Height.HasValue && Length2.GreaterThan(objectToBeEvaluvated.BoxStyles.Height.GetValueOrDefault(), objectToBeEvaluvated.MarqueeHeight))
			        {
			            objectToBeEvaluvated.MarqueeHeight = objectToBeEvaluvated.BoxStyles.Height.Value;
			        }
			        objectToBeEvaluvated.MarqueeDefaultHeight = objectToBeEvaluvated.MarqueeHeight;
			    }
			}

			if(objectToBeEvaluvated.MarqueeEnable)
			{
				// A marquee without a width takes this element's style width; a zero width is
				// treated as none.
				if(!objectToBeEvaluvated.BoxStyles.Width.HasValue)
				{
					objectToBeEvaluvated.BoxStyles.Width = _element.BoxStyles.Width;
					if(objectToBeEvaluvated.BoxStyles.Width.HasValue && Length2.Equal(objectToBeEvaluvated.BoxStyles.Width.Value, Length2.Zero))
						objectToBeEvaluvated.BoxStyles.Width = null;
				}
			}

			// Lists and images are not given the area reference and width flag; the cast in the
			// default branch needs a BoxLayoutElement.
			switch(objectToBeEvaluvated.Id)
			{
				case ListItemElementId:
				case OrderedListElementId:
				case UnorderedListElementId:
				case ImageElementId:
					break;
				default:
					((BoxLayoutElement) node.Element).HtmlAreaRef = _element.HtmlAreaRef;
					((BoxLayoutElement) node.Element).IsBoxStyleWidthAssigned = _element.IsBoxStyleWidthAssigned;
					break;
			}

			if(stylesToBeEvaluvated.LineHeight != null) 
			{
				objectToBeEvaluvated.ParentLineHeight = stylesToBeEvaluvated.LineHeight.LineHeight;
				// Records whether the inherited line height is a plain number rather than a
				// length.
				objectToBeEvaluvated.IsLineHeightNumber = (stylesToBeEvaluvated.LineHeight.LineHeightMetricType == ResultCode.Number);
			}
			else
			{
				objectToBeEvaluvated.ParentLineHeight = _element.ParentLineHeight;
				objectToBeEvaluvated.IsLineHeightNumber = _element.IsLineHeightNumber;
			}

			// LIST STYLE
			if(objectToBeEvaluvated.Id == ListItemElementId || objectToBeEvaluvated.Id == OrderedListElementId)
			{
				// A list child with normal line height and no line height of its own takes the
				// inherited value.
				if(tempStyle.LineHeight.LineHeightMetricType == ResultCode.Normal)
				{
					if(!objectToBeEvaluvated.OwnLineHeightStyle)
					{
						tempStyle.LineHeight.LineHeight = objectToBeEvaluvated.ParentLineHeight;
					}
				}
			}

			if(Length2.GreaterThan(_element.ClearY, Length2.Zero))
			{
				objectToBeEvaluvated.ClearY = _element.ClearY;
			}

			// Inside a float area, non-floated children are placed relative to this element's Y,
			// while floated children take offsetY alone.
			if(_element.IsFloatEnable)
			{
				if(objectToBeEvaluvated.BoxStyles.Float == FloatKind.None)
				{
					objectToBeEvaluvated.Y = Length2.Add(offsetY, _element.Y);
				}
				else
				{
					objectToBeEvaluvated.Y = offsetY;
				}
			}
			else
			{
				objectToBeEvaluvated.Y = Length2.Add(_element.Y, offsetY);
			}

			// Children with positioned offsets or fixed position are reparented to this element
			// and placed at offsetY, or at their top when relative.
			if(objectToBeEvaluvated.BoxStyles.PositionOffset == PositionedOffsets.Horizontal || objectToBeEvaluvated.BoxStyles.PositionOffset == PositionedOffsets.Vertical)
			{
				objectToBeEvaluvated.ParentLayoutElement = _element;
				if(objectToBeEvaluvated.BoxStyles.Position == PositionKind.Relative)
				{
					objectToBeEvaluvated.Y = (objectToBeEvaluvated.BoxStyles.Top.HasValue)? objectToBeEvaluvated.BoxStyles.Top.Value : Length2.Zero;
				}
				else 
				{
					objectToBeEvaluvated.Y = offsetY;
				}
			}
			else if(objectToBeEvaluvated.BoxStyles.Position == PositionKind.Fixed)
			{
				objectToBeEvaluvated.Y = offsetY;
				objectToBeEvaluvated.ParentLayoutElement = _element;
			}

			// Every branch sets isBlockStarted; the kinds differ only in how they change the
			// paragraph count. paragraphCount is passed by value, so these changes do not reach
			// the caller.
			switch(objectToBeEvaluvated.Id)
			{
				case 95221:
				case 5629554:
				case 23684646:
				case 142298369:
				case 445520207:
				case 594666565:
					isBlockStarted = true;
					// These kinds receive the count gathered so far before it is reset.
					objectToBeEvaluvated.ParagraphCount = paragraphCount;
					paragraphCount = 0;
				break;
				case 33:
				case 431:
				case 687:
				case 879:
				case 3119:
				case 3375:
				case 3567:
					isBlockStarted = true;
					paragraphCount++;
				break;
				case 34721:
					isBlockStarted = true;
					paragraphCount++;
				break;
				case 2585:
				case 2595:
				case 2613:
				case 46574465:
					isBlockStarted = true;
					paragraphCount = 0;
				break;
				case 1000:
				case 1717:
				case 3445:
					isBlockStarted = true;
					paragraphCount = 0;
				break;
				case 141185593:
					isBlockStarted = true;
					paragraphCount = 0;
					// This kind is placed at this element's Y plus offsetY, replacing any Y chosen
					// above.
					objectToBeEvaluvated.Y = Length2.Add(_element.Y, offsetY);
				break;
				case ListItemElementId:
				case OrderedListElementId:
				case UnorderedListElementId:
					isBlockStarted = true;
				break;
				case ImageElementId:
				case EmbeddedElementId:
					isBlockStarted = true;
				break;
				case TableRowElementId:
				case TableCellElementId:
				case TableHeaderCellElementId:
				case TableHeadElementId:
				case TableBodyElementId:
				case TableFootElementId:
					isBlockStarted = true;
					// Table parts share this element's column widths and table styles.
					objectToBeEvaluvated.ColumnWidths = _element.ColumnWidths;
					objectToBeEvaluvated.TableStyles = _element.TableStyles;
				break;
				case 258605815:
					isBlockStarted = true;
					// A child of this kind without its own width takes this element's width in
					// points when column widths are known.
					if(!node.Element.BoxStyles.Width.HasValue && _element.ColumnWidths.Count > 0)
					{
						node.Element.BoxStyles.Width = _element.Width;
						node.Element.BoxStyles.WidthMetricType = LengthUnit.Points;
					}
				break;
				case LabelElementId:
					isBlockStarted = true;
				break;
				default :
					isBlockStarted = true; 
					paragraphCount = 0;
				break;
			}

			// Floated children are offered the full MaximumWidth; in-flow children take it as
			// their own MaximumWidth.
			if(objectToBeEvaluvated.BoxStyles.Float != FloatKind.None)
			{
				availableWidth = _element.MaximumWidth;
			}
			else
			{
				node.Element.MaximumWidth = _element.MaximumWidth;
			}

			switch(objectToBeEvaluvated.Id)
			{
				case TableCellElementId:
				case TableHeaderCellElementId:
					// A cell is laid out against its column width only when that column exists;
					// afterwards its Width becomes its MaximumWidth.
					if(((TableCellElement)objectToBeEvaluvated).ColumnIndex < _element.ColumnWidths.Count)
					{
						availableWidth = (Length2)_element.ColumnWidths[((TableCellElement)objectToBeEvaluvated).ColumnIndex];
						((BoxLayoutElement)node.Element).BoxModel.LayoutBox(availableWidth,availableHeight);
					}
					objectToBeEvaluvated.MaximumWidth = objectToBeEvaluvated.Width;
					break;
				case ImageElementId:
					// Images are bounded by the width inside this element's box area.
					objectToBeEvaluvated.MaximumWidth = Length2.Subtract(_element.MaximumWidth,_element.BoxAreaWidth);
					((HtmlImageElement)objectToBeEvaluvated).ResolveDimensions(availableWidth);
					break;
				case ListItemElementId:
				case OrderedListElementId:
				case UnorderedListElementId:
					break;
				default:
				{
					((BoxLayoutElement)node.Element).SetWidthConstraints(availableWidth, availableHeight);
					// Children record this element's side widths and add them, with those
					// inherited from ancestors, to their running totals. Example: a parent left
					// width of 10 with 15 inherited adds 25 to the child.
					objectToBeEvaluvated.ImmediateParentLeftBoxAreaWidth = _element.BoxStyles.LeftWidth; 
					objectToBeEvaluvated.ImmediateParentRightBoxAreaWidth = _element.BoxStyles.RightWidth; 
					objectToBeEvaluvated.ParentLeftBoxAreaWidth = Length2.Add(objectToBeEvaluvated.ParentLeftBoxAreaWidth, Length2.Add(_element.BoxStyles.LeftWidth, _element.ParentLeftBoxAreaWidth));
					objectToBeEvaluvated.ParentRightBoxAreaWidth = Length2.Add(objectToBeEvaluvated.ParentRightBoxAreaWidth, Length2.Add(_element.BoxStyles.RightWidth, _element.ParentRightBoxAreaWidth));
					Length2 paddingLeftnRight = Length2.Add(objectToBeEvaluvated.BoxStyles.LeftWidth,objectToBeEvaluvated.BoxStyles.RightWidth);
					if(objectToBeEvaluvated.BoxStyles.Width.HasValue && Length2.NotEqual(objectToBeEvaluvated.BoxStyles.Width.Value, Length2.Zero))
					{
						// An explicit width grows by the child's own side widths: width 200 with
						// sides of 10 and 10 gives 220.
						objectToBeEvaluvated.Width = Length2.Add(objectToBeEvaluvated.BoxStyles.Width.Value, paddingLeftnRight);
						if(objectToBeEvaluvated.BoxStyles.Position == PositionKind.Relative)
						{
							objectToBeEvaluvated.MaximumWidth = _element.MaximumWidth;
						}
						else
						{
							objectToBeEvaluvated.MaximumWidth = Length2.Add(objectToBeEvaluvated.BoxStyles.Width.Value,paddingLeftnRight);
						}
					}		
					else	
					{						
						// Without a width the child fits inside this element's box area, and a
						// percentage text indent is resolved against availableWidth and copied to
						// the first line's indent.
						objectToBeEvaluvated.MaximumWidth = Length2.Subtract(_element.MaximumWidth,_element.BoxAreaWidth);
						TextStyle childTextStyle = (TextStyle)objectToBeEvaluvated.Styles;
						if(childTextStyle.TextIndentMetricType == LengthUnit.Percent)
						{
							childTextStyle.TextIndent = Length2.FromSingle((float)(Length2.FromSingle(availableWidth))*((float)(Length2.FromSingle(childTextStyle.TextIndent.Value))/100));
							childTextStyle.TextIndentMetricType = LengthUnit.Points;
							if(objectToBeEvaluvated.Id != ImageElementId && !objectToBeEvaluvated.IsSplittedElement)
							{
								LineList lines = ((BoxLayoutElement)objectToBeEvaluvated).Lines;
								if(lines != null && lines.Head != null)
								{
									lines.Head.Line.Indent = childTextStyle.TextIndent.Value;
								}
							}
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Gives a copy its own cloned styles. With doBoxRelatedOperations, the copy's style height
		/// is reduced by the height already used here; non-table copies also get border flags, and
		/// this element's bottom flag is set when height remains or no height was given.
		/// Background, parent and table data are then passed to the copy.
		/// </summary>
		internal void CloneStylesTo(BoxLayoutElement copy, bool doBoxRelatedOperations)
		{
			copy.Styles = _element.Styles.Clone();
			copy.BoxStyles = (BoxStyle)_element.BoxStyles.Clone();
			if(doBoxRelatedOperations)
			{
				switch(copy.Id)
				{
					case TableRowElementId:
					case TableCellElementId:
					case TableHeaderCellElementId:
					case TableElementId:
					case TableHeadElementId:
					case TableBodyElementId:
						if(copy.BoxStyles.Height.HasValue)
						{
							// Example: a style height of 300 with 120 used here leaves 180 for the
							// copy.
							Length2 UpdatedHeight = Length2.Subtract(copy.BoxStyles.Height.Value,_element.Height);
							copy.BoxStyles.Height = UpdatedHeight;
						}
						break;
					default:
						if(copy.BoxStyles.Height.HasValue)
						{
							Length2 UpdatedHeight = Length2.Subtract(copy.BoxStyles.Height.Value,_element.Height);
							// A negative remainder is clamped to zero, and the copy's left, right
							// and bottom border flags are set.
							if(Length2.LessThan(UpdatedHeight,Length2.Zero))
							{
								UpdatedHeight = Length2.Zero;
								copy.IsLeftBorder = true;
								copy.IsRightBorder = true;
								copy.IsBottomBorder = true;
							}
							else
							{
								_element.IsBottomBorder = true;
							}
							copy.BoxStyles.Height = UpdatedHeight;
						}
						else
						{
							_element.IsBottomBorder = true;
							if(doBoxRelatedOperations)
							{
								copy.IsTopBorder = true;
							}
						}
						break;
				}
			}
			copy.BackgroundImageResource = _element.BackgroundImageResource;
			copy.ParentLayoutElement = _element.ParentLayoutElement;
			switch(copy.Id)
			{
				case TableElementId:
					((TableElement2)copy).ColGroupElements = ((TableElement2)_element).ColGroupElements;
					CopyTableSettings(copy);
					copy.TableStructure = _element.TableStructure;
					// When the source table has a head element, the copy's IsTopBorder is cleared.
					if(((TableElement2)_element).TheadElement != null)
					{
						copy.IsTopBorder = false;
					}
					break;
				case TableRowElementId:
				case TableHeadElementId:
				case TableBodyElementId:
				case TableFootElementId:
					CopyTableSettings(copy);
					copy.TableStructure = _element.TableStructure;
					break;
				case TableCellElementId:
				case TableHeaderCellElementId:
					CopyTableSettings(copy);
					break;
			}
		}

		/// <summary>
		/// Preferred content width when no fixed width applies. Each child's unbreakable width is
		/// measured, inline runs are joined through AccumulateInlineWidth, and the widest block
		/// child is kept. The result is the larger of the widest run and the widest block, plus
		/// margins and padding. A fixed non-percentage width returns that width plus the same
		/// extras.
		/// </summary>
		internal Length2 ComputeAutoWidth()
		{
			BoxStyle boxStyles = _element.BoxStyles;
			Length2 totalWidth = Length2.Zero;
			Length2 totalMargin = Length2.Add(Length2.Add(Length2.Add(boxStyles.Margin.Left,boxStyles.Margin.Right),boxStyles.Padding.Left),boxStyles.Padding.Right);
			bool prevBlock = true;
			bool prevEndwithSpace = false;
			Length2 previousLineMaxWidth=Length2.Zero, currentElementMaxWidth=Length2.Zero;
			Length2 temp=Length2.Zero;
			int wordCount = 0;
			bool isInFloatArea = false;
			
			if(!boxStyles.Width.HasValue || boxStyles.WidthMetricType == LengthUnit.Percent)
			{
				if(_element.Lines != null)
				{
					LineNode stackLines = _element.Lines.Head;
					ElementNode elements = null;
					LayoutElement currentElement = null;
					while(stackLines != null && stackLines.Line != null)
					{
						elements = stackLines.Line.Elements.Head;
						while(elements != null && elements.Element != null)
						{
							currentElement = elements.Element;
							currentElement.PreviousElementEndWithSpace = prevEndwithSpace;
							currentElement.GetMaxNonBreakableContentWidth();
							currentElementMaxWidth = currentElement.MaxNonBreakableContentWidth;
							// Also builds this element's FirstWordWidth from the children as they
							// are met.
							isInFloatArea = TrackFirstWordWidth(currentElement, currentElementMaxWidth, isInFloatArea, wordCount);
							wordCount++;
							if(currentElement.BoxStyles.DisplayGiven)
							{
								if(currentElement.BoxStyles.Display == DisplayKind.Inline)
								{
									temp = AccumulateInlineWidth(currentElement, currentElementMaxWidth, temp, ref totalWidth, prevBlock,prevEndwithSpace);
									prevBlock = true;
								}
								else
								{
									if(Length2.LessThan(previousLineMaxWidth,currentElementMaxWidth))
									{
										previousLineMaxWidth = currentElementMaxWidth;
									}
									prevBlock=false;
								}
							}
							else if(prevBlock)
							{
								if(!currentElement.IsBlockElement)
								{
									temp = AccumulateInlineWidth(currentElement,currentElementMaxWidth,temp, ref totalWidth, prevBlock,prevEndwithSpace);
								}
								else
								{
									if(Length2.LessThan(previousLineMaxWidth,currentElementMaxWidth))
									{
										previousLineMaxWidth = currentElementMaxWidth;
									}
									prevBlock=false;
								}
							}
							else
							{
								if(!currentElement.IsBlockElement)
								{
									if(Length2.GreaterThan(temp,currentElementMaxWidth) && Length2.GreaterThan(temp,totalWidth))
									{
										totalWidth=temp;
									}
									temp=currentElementMaxWidth;
									prevBlock = true;
								}
								else
								{
									if(Length2.LessThan(previousLineMaxWidth,currentElementMaxWidth))
									{
										previousLineMaxWidth = currentElementMaxWidth;
									}
									prevBlock= false;
								}
							}
							prevEndwithSpace = currentElement.EndWithSpace;
							elements = elements.Next;
						}
						stackLines = stackLines.Next;
						// A new line ends joining, and every line after the first counts as
						// starting after a space.
						isInFloatArea = false ;
						if(stackLines !=null)
						{
							prevEndwithSpace = true;
						}
					}
				}
				// A trailing space on the last child is passed up to this element.
				if(prevEndwithSpace)
				{
					_element.EndWithSpace = true;
				}
				if(Length2.GreaterThan(temp, totalWidth))
				{
					totalWidth = temp;
				}
				
				if(Length2.GreaterThan(previousLineMaxWidth,totalWidth))
				{
					return Length2.Add(previousLineMaxWidth, totalMargin);
				}
				else
				{
					return Length2.Add(totalWidth, totalMargin);
				}
			}
			else
			{
				return Length2.Add(boxStyles.Width.Value,totalMargin);
			}
		}

		/// <summary>
		/// Measures like ComputeAutoWidth but calls Arrange on each child first and uses its
		/// MaximumContentWidth, with side extras from GetHorizontalExtras. Cells always measure
		/// their content, even with a width. In a single-line container, block children extend the
		/// running width instead of breaking it, and labels start a new run.
		/// </summary>
		internal Length2 ComputeInlineWidth()
		{
			Length2 currentElementMaxWidth=Length2.Zero;
			Length2 tempCurrent=Length2.Zero;
			Length2 prevCurrent=Length2.Zero;
			Length2 tempPrev=Length2.Zero;
			Length2 totalMargin = GetHorizontalExtras();
			bool prevEndwithSpace = _element.PreviousElementEndWithSpace;
			bool prevBlock = true;
			bool isInFloatArea = _element.BoxStyles.Float != FloatKind.None || _element.IsFloatEnable;
			Length2 totalLineWidth = Length2.Zero;

			if(!_element.BoxStyles.Width.HasValue || _element.BoxStyles.WidthMetricType == LengthUnit.Percent || _element.Id == TableHeaderCellElementId || _element.Id == TableCellElementId)
			{
				if(_element.Lines != null)
				{
					LineNode stackLines = _element.Lines.Head;
					int lineCount = _element.Lines.LineCount;

					LayoutLine line = null;
					ElementNode elements = null;
					LayoutElement currentElement = null;

					for(; stackLines != null && stackLines.Line != null; stackLines = stackLines.Next)
					{
						line = stackLines.Line;
						int indexValue = 0;
						if (line != null && line.Elements != null)
						{
							elements = line.Elements.Head;
							indexValue = 1;
							while (elements != null && elements.Element != null)
							{
								currentElement = elements.Element;
								// Index is the 1-based position of the child within its line.
								currentElement.Index = indexValue;
								currentElement.IsFloatEnable = isInFloatArea;
								currentElement.PreviousElementEndWithSpace = prevEndwithSpace;
								currentElement.Arrange();
								currentElementMaxWidth = currentElement.MaximumContentWidth;
								// Word widths and word count are overwritten by each child, so the
								// last child's values remain.
								_element.FirstWordWidth = currentElement.FirstWordWidth;
								_element.LastWordWidth = currentElement.LastWordWidth;
								_element.WordCount = currentElement.WordCount;
								if(currentElement.BoxStyles.DisplayGiven)
								{
									if(currentElement.BoxStyles.Display == DisplayKind.Inline)
									{
										if(prevBlock)
										{
											tempPrev = Length2.Add(tempPrev, currentElementMaxWidth);
										}
										else
										{
											if(Length2.GreaterThan(tempPrev,currentElementMaxWidth) && Length2.GreaterThan(tempPrev,prevCurrent))
											{
												prevCurrent = tempPrev;
											}
											tempPrev = currentElementMaxWidth;
											prevBlock=true;
										}		
									}
									else
									{
										if(Length2.LessThan(tempCurrent,currentElementMaxWidth))
										{
											tempCurrent = currentElementMaxWidth;
										}
										prevBlock=false;
									}
								}
								else if(prevBlock)
								{
									if((!currentElement.IsBlockElement && !currentElement.IsFloatEnable) || currentElement.BoxStyles.Float != FloatKind.None)
									{
										tempPrev = Length2.Add(tempPrev,currentElementMaxWidth);
									}
									else if(currentElement.ParentLayoutElement != null && currentElement.ParentLayoutElement.Id == 5629554)
									{
										// Reached when the child's parent has Id 5629554; its
										// width is added to the run like inline content.
										tempPrev = Length2.Add(tempPrev,currentElementMaxWidth);
									}
									else if(lineCount == 1)
									{
										// Example: a run of 60 followed by a label of 40 records
										// 60 as a line width and starts a new run at 40.
										if(currentElement.Id == LabelElementId)
										{
											if(Length2.GreaterThan(tempPrev,totalLineWidth))
												totalLineWidth=tempPrev;
											tempPrev = currentElementMaxWidth;
										}
										else if(Length2.GreaterThan(totalLineWidth,Length2.Zero))
										{
											tempPrev = currentElementMaxWidth;
										}
										else
										{
											tempPrev =Length2.Add(tempPrev,currentElementMaxWidth);
										}
									}
									else
									{
										if(Length2.LessThan(tempCurrent,currentElementMaxWidth))
										{
											tempCurrent = currentElementMaxWidth;
										}
										prevBlock=false;
									}
								}
								else
								{
									if((!currentElement.IsBlockElement && !currentElement.IsFloatEnable)  || currentElement.BoxStyles.Float != FloatKind.None)
									{
										if(Length2.GreaterThan(tempPrev,currentElementMaxWidth) && Length2.GreaterThan(tempPrev,prevCurrent))
										{
											prevCurrent=tempPrev;
										}
										tempPrev = currentElementMaxWidth;
										prevBlock=true;
									}
									else if(lineCount == 1)
									{
										tempPrev = Length2.Add(tempPrev,currentElementMaxWidth);
									}
									else
									{
										if(Length2.LessThan(tempCurrent,currentElementMaxWidth))
										{
											tempCurrent = currentElementMaxWidth;
										}
										prevBlock=false;
									}
								}
								prevEndwithSpace = currentElement.EndWithSpace;
								elements = elements.Next;
								indexValue++;
							}
							indexValue = 0;
						}
					}
				}
				else
				{
					// Without lines only the side extras are returned.
					return totalMargin;
				}
				if(prevEndwithSpace)
				{
					_element.EndWithSpace = prevEndwithSpace;
				}
				// The widest of the recorded line width, the current run, earlier runs and block
				// children wins.
				if(Length2.GreaterThan(totalLineWidth, Length2.Zero) && Length2.GreaterThan(totalLineWidth,tempPrev))
				{
					tempPrev = totalLineWidth;
				}
				if(Length2.GreaterThan(tempPrev,prevCurrent))
				{
					prevCurrent = tempPrev;
				}
				if(Length2.GreaterThan(tempCurrent,prevCurrent))
				{
					return Length2.Add(tempCurrent,totalMargin);
				}
				else
				{
					return Length2.Add(prevCurrent,totalMargin);
				}
			}
			else
			{
				return Length2.Add(_element.BoxStyles.Width.Value, totalMargin);
			}
		}

		/// <summary>
		/// Horizontal borders, positive margins and padding. Collapsed tables and cells use
		/// original border widths; tables add padding only when it was given. Negative margins are
		/// left out, and Border must be non-null.
		/// </summary>
		internal Length2 GetHorizontalExtras()
		{
			BoxStyle boxStyles = _element.BoxStyles;
			Length2 tempPWidth = Length2.Zero;
			bool isCollapse = false;
			switch(_element.Id)
			{
				case TableCellElementId:
				case TableHeaderCellElementId:
				case TableElementId:
					if(_element.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)
					{
						tempPWidth = Length2.Add(tempPWidth,boxStyles.Border.OriginalLeftWidth);
						tempPWidth = Length2.Add(tempPWidth,boxStyles.Border.OriginalRightWidth);
						isCollapse = true;
					}
					break;
			}
			if(!isCollapse)
			{
				tempPWidth = Length2.Add(tempPWidth,boxStyles.Border.LeftWidth);
				tempPWidth = Length2.Add(tempPWidth,boxStyles.Border.RightWidth);
			}
			if(Length2.GreaterThan(boxStyles.Margin.Left, Length2.Zero))
			{
				tempPWidth = Length2.Add(tempPWidth,boxStyles.Margin.Left);
			}
			if(Length2.GreaterThan(boxStyles.Margin.Right, Length2.Zero))
			{
				tempPWidth = Length2.Add(tempPWidth,boxStyles.Margin.Right);
			}
			if(_element.Id == TableElementId)
			{
				if(boxStyles.PaddingGiven)
				{
					tempPWidth = Length2.Add(tempPWidth,Length2.Add(boxStyles.Padding.Left,boxStyles.Padding.Right));
				}
			}
			else
			{
				tempPWidth = Length2.Add(tempPWidth,Length2.Add(boxStyles.Padding.Left,boxStyles.Padding.Right));
			}
			return tempPWidth;
		}

		/// <summary>
		/// Lets each row, including rows inside groups, update the shared widths and lengths arrays
		/// through ResolveColumnWidths; columnCount and availableWidth are only passed on.
		/// </summary>
		internal void CollectColumnWidths(ref Length2[] widths, ref LengthWithAuto[] lengths, int columnCount, Length2 availableWidth, LineList lines)
		{	
			if(lines !=null)
			{
				for(LineNode child =lines.Head; child != null && child.Line != null; child = child.Next)
				{
					for(ElementNode el = child.Line.Elements.Head; el != null && el.Element != null; el = el.Next)
					{
						switch(el.Element.Id)
						{
							case TableRowElementId:
							((TableBox)el.Element).ResolveColumnWidths(ref widths, ref lengths);
							break;

							case TableHeadElementId:
							case TableBodyElementId:
							case TableFootElementId:
							CollectColumnWidths(ref widths, ref lengths, columnCount, availableWidth, ((BoxLayoutElement)el.Element).Lines);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds vertical spacing to a table (lines + 1 gaps) or to a row group (lines − 1 gaps,
		/// only when its lines plus spacing exceed its height). Example: spacing 4 and 3 lines add
		/// 16 to a table and 8 to a group.
		/// </summary>
		internal void AddSpacingToHeight()
		{
			Length2 totalCellSpaceForHeight = Length2.Zero;
			int lineCount = 0;
			Length2? tempHeight = null;

			switch(_element.Id)
			{
				case TableElementId:
				{
					if(_element.Lines != null)
					{
						lineCount = _element.Lines.LineCount;
					}

					tempHeight = _element.TableStyles.VerticalBorderSpacing;
					if(tempHeight.HasValue)
					{
						totalCellSpaceForHeight = Length2.Multiply(tempHeight.Value, lineCount + 1);
					}

					_element.Height = Length2.Add(_element.Height, totalCellSpaceForHeight);

					break;
				}
				case TableHeadElementId:
				case TableBodyElementId:
				case TableFootElementId:
				{
					if(_element.Lines != null)
					{
						lineCount = _element.Lines.LineCount;
					}

					tempHeight = _element.TableStyles.VerticalBorderSpacing;
					if(tempHeight.HasValue)
					{
						totalCellSpaceForHeight = Length2.Multiply(tempHeight.Value, lineCount - 1);
					}

					if(Length2.GreaterThan(Length2.Add(_element.Lines.Height, totalCellSpaceForHeight), _element.Height))
					{
						_element.Height = Length2.Add(_element.Height, totalCellSpaceForHeight);
					}
					break;
				}
			}
		}

		//Updates Row Element
		internal void LayoutRow(LineNode lineNode, Length2 rowHeight)
		{
			// Gives the line its row height and then handles each child: images take it as maximum
			// height, single-row cells as height, and lists are skipped. Nested tables and row
			// groups have their row heights collected, their spans distributed and their rows
			// expanded to fit.
			LayoutLine line = lineNode.Line;
			
			line.Height = rowHeight;
			if(line != null && line.Elements != null)
			{
				BoxLayoutElement currEle=null;
				LineList currEleLines;

				for(ElementNode childEle = line.Elements.Head; childEle != null && childEle.Element != null; childEle = childEle.Next)
				{
					switch(childEle.Element.Id)
					{
						case ImageElementId:
							childEle.Element.MaximumHeight = rowHeight;
							continue;
						case TableCellElementId:
						case TableHeaderCellElementId:
							// Cells spanning several rows keep their own height here.
							if(((TextStyle)childEle.Element.Styles).RowSpan != 1) 
							{
								continue;
							}
							childEle.Element.Height = rowHeight;
							continue;
						case ListItemElementId:
						case OrderedListElementId:
						case UnorderedListElementId:
							continue;
					}

					currEle = ((BoxLayoutElement) childEle.Element);
					currEleLines = currEle.Lines;
					switch(currEle.Id)
					{
						case TableElementId:		
							// Reset so ExpandLinesEvenly shifts this table's rows from zero.
							_accumulatedRowOffset = Length2.Zero;
							Hashtable rowHeightCollection = new Hashtable();
							CollectRowHeights(currEle,rowHeightCollection);
							if(rowHeightCollection.Count >=1)
							{
								if(currEle.HasRowSpannedCell)
								{
									// Span heights are distributed first so ExpandTableRows starts
									// from the adjusted rows; split tables skip the expansion.
									DistributeRowSpanHeights(currEleLines, rowHeightCollection);
									if(!currEle.IsSplittedElement)
									{
										ExpandTableRows(rowHeightCollection, currEle,line);
									}
								}
								else
								{
									ExpandTableRows(rowHeightCollection, currEle,line);
								}
							}
							break;
						case TableHeadElementId:
						case TableBodyElementId:
						case TableFootElementId:
							Hashtable rowGroupHeightCollection = new Hashtable();
							CollectRowHeights(currEle,rowGroupHeightCollection);
							if(currEle.HasRowSpannedCell)
							{
								if(!currEle.IsSplittedElement)
								{
									DistributeRowSpanHeights(currEleLines,rowGroupHeightCollection);
								}

								Length2 sumHeight = Length2.Zero;
								
								foreach(Length2 val in rowGroupHeightCollection.Values)
								{
									sumHeight = Length2.Add(sumHeight, val);
								}					

								Length2 totalVertBorderHeight = Length2.Zero;
							
								if(currEle.TableStyles.VerticalBorderSpacing.HasValue)
									totalVertBorderHeight = Length2.Multiply(currEle.TableStyles.VerticalBorderSpacing.Value, rowGroupHeightCollection.Count+1);

								// Example: rows of 40 and 60 with spacing 5 give 100 + 15 = 115.
								sumHeight = Length2.Add(sumHeight, totalVertBorderHeight);

								if(Length2.LessThan(currEle.Height, sumHeight))
								{
									currEle.Height = sumHeight;
								}
							}
							else if(rowGroupHeightCollection.Count > 1)
							{
								// Groups with a single row are not expanded.
								ExpandRowGroupRows(rowGroupHeightCollection, currEle);
							}

							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns the height of the first row found in line order, descending into the first row
		/// group met, even when that group yields zero; zero when there are no rows.
		/// </summary>
		internal Length2 GetFirstCellHeight(LineList lines)
		{
			if(lines!=null)
			{	
				LineNode activeElementLinelist = lines.Head ;
				LayoutLine activeElementsLine = null;
				while(activeElementLinelist != null && activeElementLinelist.Line != null)
				{
					activeElementsLine = activeElementLinelist.Line;
					if(activeElementsLine.Elements != null )
					{
						ElementNode activeListLineElements = activeElementsLine.Elements.Head ;
						BoxLayoutElement cellElement = null;
						while(activeListLineElements != null && activeListLineElements.Element != null)
						{
							switch(activeListLineElements.Element.Id)
							{
								case TableRowElementId:
									return activeListLineElements.Element.Height;
								case TableHeadElementId:
								case TableBodyElementId:
								case TableFootElementId:
									cellElement = ((BoxLayoutElement)activeListLineElements.Element);
									return GetFirstCellHeight(cellElement.Lines);
							}
							activeListLineElements = activeListLineElements.Next;
						}
					}
					activeElementLinelist = activeElementLinelist.Next;
				}
			}
			return Length2.Zero;
		}

		//Called from post lay out while setting up the real y value.
		internal void AttachChildElements(BoxLayoutElement blockElement)
		{
			// Sets blockElement as the parent of every element on its lines and marks each as
			// height-fitted; blockElement.Lines must not be null.
			for(LineNode headLines = blockElement.Lines.Head; headLines != null && headLines.Line != null ; headLines = headLines.Next)
			{
				ElementList headElements = headLines.Line.Elements;
				ElementNode childEle = null;
				if(headElements != null)
				{
					childEle = headElements.Head;
					while(childEle != null && childEle.Element != null)
					{
						childEle.Element.ParentLayoutElement = blockElement;
						childEle.Element.IsHeightFit = true;
						childEle = childEle.Next;
					}
				}
			}
		}
	}
}
