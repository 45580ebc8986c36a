/*
 * Lays out and paints an HTML image as a replaced box whose size comes from its bitmap and its CSS
 * width, height, offsets and margins. The constructor or LoadImage fetches the bitmap through
 * ImageCache into an ImageClipData. CalculateContentWidth and ResolveDimensions then turn auto,
 * percent or fixed sizes into Width and Height, including border widths, and Split checks the
 * result against the space left. When an image must break, CloneWithHeight cuts it into an upper
 * and a lower part that share one bitmap and differ only in their clip window. Draw2 writes
 * borders, background and image to the content stream, and Render does the same inside a tagged
 * Figure element; both draw a placeholder icon and alt text when no bitmap is loaded.
 */
using System;

namespace Layout
{
	internal class HtmlImageElement : LayoutElement
	{
		/// <summary>
		/// Painter for a CSS background image, set only through BackgroundImageResource; while it
		/// is null, only the background colour is drawn.
		/// </summary>
		private BackgroundImagePainter backgroundImage;

		/// <summary>
		/// Kept with source and styleContext so that CloneWithHeight can carry the location of the
		/// image over to the lower part.
		/// </summary>
		private string basePath;

		private string source;

		/// <summary>
		/// Null when the constructor could not load anything. LoadImage always sets it, with a null
		/// SourceImageData when the cache returns no image. After a split, ClipStartY and
		/// ClipedImageHeight describe the visible slice of the bitmap.
		/// </summary>
		private ImageClipData imageData;

		/// <summary>
		/// Height of the whole image before any split, captured on the first draw or split and then
		/// copied to the lower part. Each part scales the full bitmap to this height and shifts it
		/// so that only its own slice lands in its box.
		/// </summary>
		private float? originalImageHeight;

		private App.Html.Styling.StyleContext styleContext;

		/// <summary>
		/// Bitmap size times 0.75, or 30 for a missing image; the base for the scale of a side that
		/// is derived from the other.
		/// </summary>
		private float naturalWidth;

		private float naturalHeight;

		/// <summary>
		/// Ratio of the set side to the matching natural side, written by CalculateContentWidth and
		/// ResolveDimensions and copied to a lower part.
		/// </summary>
		private float scale;

		/// <summary>
		/// Set on the part that CloneWithHeight returns. It clears the edge at the cut on the
		/// border, the placeholder outline and the icon.
		/// </summary>
		private bool isLowerPart;

		/// <summary>
		/// Set on the element that CloneWithHeight cuts down; it clears the edge at the cut on its
		/// border and placeholder outline.
		/// </summary>
		private bool isUpperPart;

		private bool isBlockElement;

		/// <summary>
		/// Width of the alt text, measured in Split and used in drawing as the width of its clip
		/// rectangle.
		/// </summary>
		private float altTextWidth;

		/// <summary>
		/// Concrete style object; the Styles setter casts to ImageElement, so assigning any other
		/// StyleBase throws InvalidCastException.
		/// </summary>
		private ImageElement styles = new ImageElement();

		internal override int Id => 46415;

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

		internal override StyleBase Styles
		{
			get
			{
				return styles;
			}
			set
			{
				styles = (ImageElement)value;
			}
		}

		internal BackgroundImagePainter BackgroundImageResource
		{
			set
			{
				backgroundImage = value;
			}
		}

		internal override bool IsNonRepleacedElement => false;

		/// <summary>
		/// May be null when the constructor failed to load the image.
		/// </summary>
		internal ImageClipData ImageToDrawInformation => imageData;

		/// <summary>
		/// Used by CloneWithHeight and Clone, which fill in the fields themselves; imageData stays
		/// null until then.
		/// </summary>
		internal HtmlImageElement()
		{
		}

		/// <summary>
		/// Any exception from loading is swallowed. When loading fails or returns null, imageData,
		/// basePath, source and styleContext all stay unset, so Clone will not try to reload the
		/// image later.
		/// </summary>
		internal HtmlImageElement(App.Html.Styling.StyleContext context, string source, string basePath)
		{
			try
			{
				BackgroundImagePainter image = ImageCache.LoadImage(context, source, basePath);
				if (image != null)
				{
					imageData = new ImageClipData(image.ImageData, Units.Length2.Zero, Units.Length2.Zero, Units.Length2.Zero, Units.Length2.Zero);
					this.basePath = basePath;
					this.source = source;
					styleContext = context;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Walks up the ancestors to find a non-zero explicit height for percent heights. Each pass
		/// reads the current parent's height and then steps to the grandparent. The walk stops
		/// early when that next ancestor has Id 1946, so that ancestor's own height is never read.
		/// Example: the parent has no height and the grandparent is 200pt, so the result is 200 and
		/// a 50% image gets 100pt.
		/// </summary>
		private Units.Length2 GetContainingHeight(Units.Length2 fallbackHeight)
		{
			Units.Length2 height = Units.Length2.Zero;
			LayoutElement parent = ParentLayoutElement;
			bool stoppedAtContainer = false;
			while (Units.Length2.Equal(height, Units.Length2.Zero) && parent != null)
			{
				if (parent.BoxStyles.Height.HasValue)
				{
					height = parent.BoxStyles.Height.Value;
				}
				else
				{
					height = Units.Length2.Zero;
				}
				parent = parent.ParentLayoutElement;
				if (parent != null && parent.Id == 1946)
				{
					stoppedAtContainer = true;
					break;
				}
			}
			// With nothing found, the page height is used, unless the walk stopped at the Id 1946
			// ancestor; then the caller's fallback is used, which every caller here passes as the
			// natural height.
			if (Units.Length2.Equal(height, Units.Length2.Zero))
			{
				height = ((!stoppedAtContainer) ? ActualPageHeight : fallbackHeight);
			}
			return height;
		}

		/// <summary>
		/// Paints the background colour over the given box, then the background image. For any
		/// repeat kind, the tiling area widens to the element's full Width and Height, margins
		/// included. For no-repeat it keeps the box that was passed in, which Draw2 already insets
		/// by margins and borders.
		/// </summary>
		private void PaintBackground(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Units.Length2 width, Units.Length2 height)
		{
			BoxStyles.Background.DrawBackground(writer, x, y, width, height);
			if (backgroundImage == null)
			{
				return;
			}
			switch (BoxStyles.Background.Repeat)
			{
			case App.Html.Styling.BackgroundRepeatKind.Repeat:
			case App.Html.Styling.BackgroundRepeatKind.RepeatX:
			case App.Html.Styling.BackgroundRepeatKind.RepeatY:
				width = Width;
				height = Height;
				break;
			case App.Html.Styling.BackgroundRepeatKind.NoRepeat:
				break;
			}
			backgroundImage.PaintBackground(BoxStyles, writer, x, y, width, height);
		}

		/// <summary>
		/// Same steps as PaintBackground, but the image goes through PaintWithGraphicsState; Render
		/// uses this one.
		/// </summary>
		private void PaintBackgroundWithState(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Units.Length2 width, Units.Length2 height)
		{
			BoxStyles.Background.DrawBackground(writer, x, y, width, height);
			if (backgroundImage == null)
			{
				return;
			}
			switch (BoxStyles.Background.Repeat)
			{
			case App.Html.Styling.BackgroundRepeatKind.Repeat:
			case App.Html.Styling.BackgroundRepeatKind.RepeatX:
			case App.Html.Styling.BackgroundRepeatKind.RepeatY:
				width = Width;
				height = Height;
				break;
			case App.Html.Styling.BackgroundRepeatKind.NoRepeat:
				break;
			}
			backgroundImage.PaintWithGraphicsState(BoxStyles, writer, x, y, width, height);
		}

		/// <summary>
		/// Resolves the CSS left and right offsets. An auto side becomes zero, and a single set
		/// side is subtracted from Width when adjustWidth is true. When both sides are set,
		/// percentages are first turned into points. For a centre-floated image it then spreads the
		/// leftover space through CenterHorizontally, using the width that was passed in, before
		/// any subtraction.
		/// </summary>
		private void ResolveHorizontalOffsets(Units.Length2 width, Units.Length2 availableWidth, bool isRelative, bool adjustWidth)
		{
			Units.Length2 left = Units.Length2.Zero;
			Units.Length2 right = Units.Length2.Zero;
			bool skipCentering = false;
			if (BoxStyles.LeftMetricType == App.Html.Styling.LengthUnit.Auto && BoxStyles.RightMetricType == App.Html.Styling.LengthUnit.Auto)
			{
				BoxStyles.Left = left;
				BoxStyles.Right = right;
				// When both offsets are auto, a relatively positioned image is not centred,
				// because skipCentering carries isRelative.
				skipCentering = isRelative;
			}
			else if (BoxStyles.LeftMetricType != App.Html.Styling.LengthUnit.Auto && BoxStyles.RightMetricType == App.Html.Styling.LengthUnit.Auto)
			{
				left = BoxStyles.Left.Value;
				if (adjustWidth)
				{
					// Example: Width 150 and left 20 give Width 130; only the offset that was
					// actually set is subtracted.
					Width = Units.Length2.Subtract(Width, left);
				}
				BoxStyles.Right = right;
			}
			else if (BoxStyles.LeftMetricType == App.Html.Styling.LengthUnit.Auto && BoxStyles.RightMetricType != App.Html.Styling.LengthUnit.Auto)
			{
				BoxStyles.Left = left;
				right = BoxStyles.Right.Value;
				if (adjustWidth)
				{
					Width = Units.Length2.Subtract(Width, right);
				}
			}
			else
			{
				// Both offsets are set here, so the percent values become points of availableWidth
				// before they are read as lengths.
				ResolvePercentOffsets(availableWidth);
				left = BoxStyles.Left.Value;
				right = BoxStyles.Right.Value;
			}
			if (BoxStyles.Float == App.Html.Styling.FloatKind.Center)
			{
				CenterHorizontally(width, availableWidth, left, right, skipCentering);
			}
		}

		/// <summary>
		/// Handles auto horizontal margins for a centre-floated image. With both margins auto, each
		/// gets half of the leftover space, (availableWidth - (width + left + right)) / 2. Example:
		/// 400 available and width 150 with zero offsets gives 125 on each side. Nothing happens
		/// for a zero width, when skipCentering is set, or when the half is not positive. With one
		/// margin auto, that margin is set to zero.
		/// </summary>
		private void CenterHorizontally(Units.Length2 width, Units.Length2 availableWidth, Units.Length2 left, Units.Length2 right, bool skipCentering)
		{
			Units.Length2 margin = Units.Length2.Zero;
			if (BoxStyles.Margin.LeftMetricType == App.Html.Styling.LengthUnit.Auto && BoxStyles.Margin.RightMetricType == App.Html.Styling.LengthUnit.Auto)
			{
				if (!Units.Length2.NotEqual(width, Units.Length2.Zero) || skipCentering)
				{
					return;
				}
				margin = Units.Length2.Subtract(availableWidth, Units.Length2.Add(Units.Length2.Add(width, left), right));
				margin = Units.Length2.Divide(margin, 2);
				if (Units.Length2.GreaterThan(margin, Units.Length2.Zero))
				{
					BoxStyles.Margin.Left = margin;
					BoxStyles.Margin.Right = margin;
				}
			}
			else if (BoxStyles.Margin.LeftMetricType != App.Html.Styling.LengthUnit.Auto && BoxStyles.Margin.RightMetricType == App.Html.Styling.LengthUnit.Auto)
			{
				BoxStyles.Margin.Right = Units.Length2.Zero;
			}
			else if (BoxStyles.Margin.LeftMetricType == App.Html.Styling.LengthUnit.Auto && BoxStyles.Margin.RightMetricType != App.Html.Styling.LengthUnit.Auto)
			{
				BoxStyles.Margin.Left = Units.Length2.Zero;
			}
		}

		/// <summary>
		/// Turns each percent offset into points of availableWidth; for example 10% of 500 becomes
		/// 50. A side that is not a percentage is left alone. The metric type is not changed by
		/// this method.
		/// </summary>
		private void ResolvePercentOffsets(Units.Length2 availableWidth)
		{
			if (BoxStyles.LeftMetricType == App.Html.Styling.LengthUnit.Percent && BoxStyles.RightMetricType == App.Html.Styling.LengthUnit.Percent)
			{
				BoxStyles.Left = Units.Length2.FromSingle((float)Units.Length2.ToDouble(availableWidth) * (float)Units.Length2.ToDouble(BoxStyles.Left.Value) / 100f);
				BoxStyles.Right = Units.Length2.FromSingle((float)Units.Length2.ToDouble(availableWidth) * (float)Units.Length2.ToDouble(BoxStyles.Right.Value) / 100f);
			}
			else if (BoxStyles.LeftMetricType == App.Html.Styling.LengthUnit.Percent && BoxStyles.RightMetricType != App.Html.Styling.LengthUnit.Percent)
			{
				BoxStyles.Left = Units.Length2.FromSingle((float)Units.Length2.ToDouble(availableWidth) * (float)Units.Length2.ToDouble(BoxStyles.Left.Value) / 100f);
			}
			else if (BoxStyles.LeftMetricType != App.Html.Styling.LengthUnit.Percent && BoxStyles.RightMetricType == App.Html.Styling.LengthUnit.Percent)
			{
				BoxStyles.Right = Units.Length2.FromSingle((float)Units.Length2.ToDouble(availableWidth) * (float)Units.Length2.ToDouble(BoxStyles.Right.Value) / 100f);
			}
		}

		/// <summary>
		/// Unlike the constructor, this records source, basePath and context even when loading
		/// fails. It always leaves imageData non-null, with a null SourceImageData for a missing
		/// image, so Split and the draw methods take the placeholder path. Exceptions from
		/// ImageCache are not caught here.
		/// </summary>
		internal void LoadImage(App.Html.Styling.StyleContext context, string source, string basePath)
		{
			BackgroundImagePainter image = ImageCache.LoadImage(context, source, basePath);
			this.basePath = basePath;
			this.source = source;
			styleContext = context;
			if (image != null)
			{
				imageData = new ImageClipData(image.ImageData, Units.Length2.Zero, Units.Length2.Zero, Units.Length2.Zero, Units.Length2.Zero);
				return;
			}
			imageData = new ImageClipData(null, Units.Length2.Zero, Units.Length2.Zero, Units.Length2.Zero, Units.Length2.Zero);
		}

		internal override void Arrange()
		{
			// An image cannot wrap, so its full content width serves as the maximum content width.
			MaximumContentWidth = CalculateContentWidth();
		}

		internal override Units.Length2 GetMaxNonBreakableContentWidth()
		{
			// StartWithSpace is cleared first, so no leading space counts toward the minimum
			// width.
			StartWithSpace = false;
			MaxNonBreakableContentWidth = CalculateContentWidth();
			return MaxNonBreakableContentWidth;
		}

		/// <summary>
		/// Estimates the width without changing Width or Height. An explicit BoxStyles.Width is
		/// returned as it stands, with no border added. With no width and a bitmap, the natural
		/// size is used, plus the left and right border widths. With no width and no bitmap, the
		/// result is 30. With a null imageData and no width, it is zero.
		/// </summary>
		internal Units.Length2 CalculateContentWidth()
		{
			Units.Length2? width = BoxStyles.Width;
			if (imageData != null)
			{
				if (imageData.SourceImageData != null && !width.HasValue)
				{
					// Example: a 400x300 bitmap gives 300x225 as natural width and height.
					naturalWidth = imageData.SourceImageData.Width * 0.75f;
					naturalHeight = imageData.SourceImageData.Height * 0.75f;
					width = Units.Length2.FromSingle(naturalWidth);
					if (BoxStyles.WidthMetricType != App.Html.Styling.LengthUnit.Percent)
					{
						if (BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Auto)
						{
							// A fixed height with an auto width scales the width to keep the
							// aspect ratio. Example: a natural size of 300x225 and a height of
							// 112.5 give a scale of 0.5 and a width of 150. A percent height keeps
							// the natural width.
							if (BoxStyles.HeightMetricType != App.Html.Styling.LengthUnit.Auto && BoxStyles.HeightMetricType != App.Html.Styling.LengthUnit.Percent)
							{
								Units.Length2? styleHeight = BoxStyles.Height;
								float heightPoints = (float)Units.Length2.ToDouble(styleHeight.Value);
								scale = heightPoints / naturalHeight;
								width = Units.Length2.FromSingle(naturalWidth * scale);
							}
						}
						else if (BoxStyles.WidthMetricType != App.Html.Styling.LengthUnit.Auto && BoxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Auto)
						{
							Units.Length2? styleWidth = BoxStyles.Width;
							width = styleWidth.Value;
						}
					}
					// Borders are added only on this bitmap path; the fixed 30 below has none.
					Units.Length2 borderWidth = Units.Length2.Add(BoxStyles.LeftWidth, BoxStyles.RightWidth);
					Units.Length2? contentWidth = width;
					width = ((!contentWidth.HasValue) ? ((Units.Length2?)null) : new Units.Length2?(Units.Length2.Add(contentWidth.GetValueOrDefault(), borderWidth)));
				}
				else if (imageData.SourceImageData == null && !width.HasValue)
				{
					// Placeholder width for a missing image when no width is styled.
					naturalWidth = 30f;
					width = Units.Length2.FromSingle(naturalWidth);
				}
			}
			return width ?? Units.Length2.Zero;
		}

		internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
		{
			// Width and Height must be resolved before the fit tests below, which compare them
			// with the space left.
			ResolveDimensions(availableWidth);
			if (imageData != null && imageData.SourceImageData != null)
			{
				// The line box metrics take the whole image height, so the line grows to hold the
				// image.
				AssignedAdjustableLineHeight = Height;
				MaxAscender = Height;
				DefaultLineHeight = Height;
				// Inside a marquee taller than its default height, this element is cut down to
				// MarqueeDefaultHeight through CloneWithHeight. That call marks it as the upper
				// part and sets IsHeightFit and IsSplittedElement. The line metrics are then taken
				// again from the reduced Height. A zero default height leaves the image untouched.
				if (MarqueeDirection && Units.Length2.LessThan(MarqueeDefaultHeight, Height))
				{
					if (Units.Length2.NotEqual(MarqueeDefaultHeight, Units.Length2.Zero))
					{
						CloneWithHeight(MarqueeDefaultHeight);
						AssignedAdjustableLineHeight = Height;
						MaxAscender = Height;
						DefaultLineHeight = Height;
					}
				}
				else
				{
					// Too tall for the space left. IsHeightFit is cleared, and ValuesUpdated is
					// cleared so that ResolveDimensions recomputes on the next pass. The method
					// returns this when the width fits and null when it does not.
					if (Units.Length2.GreaterThan(Height, availableHeight))
					{
						IsSplittedElement = false;
						IsHeightFit = false;
						styles.ValuesUpdated = false;
						if (Units.Length2.GreaterThan(Width, availableWidth))
						{
							return null;
						}
						styles.ValuesUpdated = false;
						return this;
					}
					// The height fits but the width does not: null is returned with ForcedOverflow
					// and IsSplittedElement cleared.
					if (Units.Length2.GreaterThan(Width, availableWidth))
					{
						IsSplittedElement = false;
						ForcedOverflow = false;
						return null;
					}
				}
			}
			else
			{
				// Placeholder path: the alt text is measured with AltTextFont at size 11, and
				// Height becomes one line of that font.
				if (styles.Alt != null)
				{
					altTextWidth = (float)Units.Length2.ToDouble(TextLayoutHelper.MeasureTextWidth(styles.Alt.ToCharArray(), 0, styles.Alt.Length, 0f, 0f, styles.AltTextFont, 11f));
					Height = TextLayoutHelper.ComputeLineHeight(styles.AltTextFont, 11f, null, ResultCode.Normal);
				}
				// Width and Height fall back to 10 only when the styles give no value; these
				// assignments run after the alt text line height and take its place.
				Units.Length2? width = BoxStyles.Width;
				if (!width.HasValue)
				{
					Width = Units.Length2.FromSingle(10f);
				}
				Units.Length2? height = BoxStyles.Height;
				if (!height.HasValue)
				{
					Height = Units.Length2.FromSingle(10f);
				}
				AssignedAdjustableLineHeight = Height;
				MaxAscender = Height;
				DefaultLineHeight = Height;
				if (Units.Length2.GreaterThan(Height, availableHeight))
				{
					IsSplittedElement = false;
					IsHeightFit = false;
					styles.ValuesUpdated = false;
					return this;
				}
				if (Units.Length2.GreaterThan(Width, availableWidth))
				{
					ForcedOverflow = false;
					IsSplittedElement = false;
					return null;
				}
			}
			// Null is also the result when the whole image fits.
			return null;
		}

		/// <summary>
		/// Paints the image without tagging. Hidden or collapsed images draw nothing. Otherwise the
		/// steps are: borders, then background, then the bitmap or placeholder, with coordinates
		/// turned into PDF space through writer.Dimensions and the writer's current relative-to and
		/// ignore-margins settings.
		/// </summary>
		internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
		{
			if (BoxStyles.Visibility.Equals(App.Html.Styling.VisibilityKind.Hidden) || BoxStyles.Visibility.Equals(App.Html.Styling.VisibilityKind.Collapse))
			{
				return;
			}
			writer.SetGraphicsMode();
			// Only a static, centre-floated image whose float handling is off is shifted by AlignX
			// and BoundX.
			if (BoxStyles.Float == App.Html.Styling.FloatKind.Center && !IsFloatEnable && BoxStyles.Position == App.Html.Styling.PositionKind.Static)
			{
				x = Units.Length2.Add(x, AlignX);
				x = Units.Length2.Add(x, BoundX);
			}
			Units.Length2 verticalMargin = Units.Length2.Add(BoxStyles.Margin.Top, BoxStyles.Margin.Bottom);
			Units.Length2 horizontalMargin = Units.Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
			Units.Length2 borderY = y;
			// When y - Height is not negative, the border starts at y - Height plus half the top
			// border height; otherwise at y. Example: y 500, Height 100 and TopHeight 4 give 402.
			borderY = ((!Units.Length2.GreaterThanOrEqual(Units.Length2.Subtract(y, Height), Units.Length2.Zero)) ? y : Units.Length2.Add(Units.Length2.Subtract(y, Height), Units.Length2.FromSingle((float)Units.Length2.ToDouble(BoxStyles.TopHeight) / 2f)));
			Units.Length2 backgroundX = x;
			if (BoxStyles.Position == App.Html.Styling.PositionKind.Relative)
			{
				backgroundX = Units.Length2.Add(x, RelativeX);
			}
			// A split part drops the border edge at the cut: an upper part has no bottom border,
			// and a lower part has no top border.
			BoxStyles.Border.IsBottomBorder = isUpperPart;
			BoxStyles.Border.IsTopBorder = isLowerPart;
			BoxStyles.Border.DrawBorders(writer, x, borderY, Units.Length2.Subtract(Width, horizontalMargin), Units.Length2.Subtract(Height, verticalMargin));
			// The background is inset by the left and top margins and border widths, and uses the
			// size minus margins.
			PaintBackground(writer, Units.Length2.Add(Units.Length2.Add(backgroundX, BoxStyles.Margin.Left), BoxStyles.Border.LeftWidth), Units.Length2.Add(Units.Length2.Add(borderY, BoxStyles.Margin.Top), BoxStyles.Border.TopWidth), Units.Length2.Subtract(Width, horizontalMargin), Units.Length2.Subtract(Height, verticalMargin));
			switch (BoxStyles.Position)
			{
			case App.Html.Styling.PositionKind.Relative:
			case App.Html.Styling.PositionKind.Absolute:
				y = Units.Length2.Subtract(y, BoxStyles.TopHeight);
				break;
			}
			float pdfX = 0f;
			float pdfY = 0f;
			float bottomHeight = (float)Units.Length2.ToDouble(BoxStyles.BottomHeight);
			// The image origin moves inside the border: by the right border width for a right
			// float, otherwise by the left border width. The bottom border height is then taken
			// off y in PDF space.
			if (BoxStyles.Float == App.Html.Styling.FloatKind.Right)
			{
				x = Units.Length2.Add(x, BoxStyles.RightWidth);
			}
			else
			{
				x = Units.Length2.Add(x, BoxStyles.LeftWidth);
			}
			y = Units.Length2.Add(y, BoxStyles.TopHeight);
			pdfX = writer.Dimensions.GetPdfX((float)Units.Length2.ToDouble(x), writer.CurrentRelativeTo, writer.CurrentIgnoreMargins);
			pdfY = writer.Dimensions.GetPdfY((float)Units.Length2.ToDouble(y) - bottomHeight, writer.CurrentRelativeTo, writer.CurrentIgnoreMargins);
			Core.BelleTor.IO.ImageResourceList resources = new Core.BelleTor.IO.ImageResourceList();
			float width = (float)Units.Length2.ToDouble(Width);
			float height = (float)Units.Length2.ToDouble(Height);
			// Bitmap path: Width and Height shrink to the content box. The first draw fixes
			// originalImageHeight, and visibleHeight is the clipped slice height, or the full
			// height when there is no slice.
			if (imageData != null && imageData.SourceImageData != null)
			{
				width -= (float)Units.Length2.ToDouble(Units.Length2.Add(BoxStyles.LeftWidth, BoxStyles.RightWidth));
				height -= (float)Units.Length2.ToDouble(Units.Length2.Add(BoxStyles.TopHeight, BoxStyles.BottomHeight));
				if (!originalImageHeight.HasValue)
				{
					originalImageHeight = height;
				}
				float visibleHeight = (Units.Length2.GreaterThan(imageData.ClipedImageHeight, Units.Length2.Zero) ? ((float)Units.Length2.ToDouble(imageData.ClipedImageHeight)) : originalImageHeight.Value);
				resources.Add(imageData.SourceImageData);
				// The q/Q pair keeps the clip rectangle and transform below from leaking into
				// later drawing.
				writer.Write_q_(false);
				if (BoxStyles.Clip != null)
				{
					// CSS clip. The clip height is Clip.Bottom - Clip.Top, capped to height -
					// Clip.Top when it exceeds the content height. Example: Clip top 10, bottom
					// 60, left 5 and right 105 with visibleHeight 200 give a rectangle at pdfX+5,
					// pdfY+140, 100 wide and 50 high. When the clip height does not exceed
					// ClipStartY, a zero-size rectangle is set and nothing of the image shows.
					float clipHeight = (float)Units.Length2.ToDouble(Units.Length2.Subtract(BoxStyles.Clip.Bottom, BoxStyles.Clip.Top));
					if (clipHeight > (float)Units.Length2.ToDouble(imageData.ClipStartY))
					{
						if (clipHeight > height)
						{
							clipHeight = height - (float)Units.Length2.ToDouble(BoxStyles.Clip.Top);
						}
						writer.SetClipRectangle(pdfX + (float)Units.Length2.ToDouble(BoxStyles.Clip.Left), pdfY + (visibleHeight - clipHeight - (float)Units.Length2.ToDouble(BoxStyles.Clip.Top)), (float)Units.Length2.ToDouble(Units.Length2.Subtract(BoxStyles.Clip.Right, BoxStyles.Clip.Left)), clipHeight);
					}
					else
					{
						writer.SetClipRectangle(pdfX + (float)Units.Length2.ToDouble(BoxStyles.Clip.Left), pdfY + (visibleHeight - clipHeight - (float)Units.Length2.ToDouble(BoxStyles.Clip.Top)), 0f, 0f);
					}
				}
				// Scales the unit image to the content width and the full original height, then
				// shifts it down by the part that is not visible and up by ClipStartY. Example:
				// original height 200, ClipedImageHeight 120 and ClipStartY 0 place the image 80
				// below pdfY.
				writer.Write_cm(width, 0f, 0f, originalImageHeight.Value, pdfX, pdfY - (originalImageHeight.Value - visibleHeight) + (float)Units.Length2.ToDouble(imageData.ClipStartY));
				writer.Write_Do(imageData.SourceImageData);
				writer.Write_Q(false);
				return;
			}
			// Placeholder path: y moves up by the height, and the icon is 28x30 pixels converted
			// to points. The outline is a 0.5 wide dark grey solid line around the box minus
			// margins.
			y = Units.Length2.Subtract(y, Units.Length2.FromSingle(height));
			Units.Length2 iconWidth = UnitResolver.GetValueInPoints(new App.Html.Styling.StyleValueHolder(new App.Html.Styling.LengthValue2(App.Html.Styling.LengthUnit.Pixel, 28f)));
			Units.Length2 iconHeight = UnitResolver.GetValueInPoints(new App.Html.Styling.StyleValueHolder(new App.Html.Styling.LengthValue2(App.Html.Styling.LengthUnit.Pixel, 30f)));
			writer.SetLineWidth(0.5f);
			writer.SetLineStyle(Graphics.BelleTor.DashPattern.Solid);
			writer.SetStrokeColor(Graphics.BelleTor.GrayColor.DarkGray);
			height -= (float)Units.Length2.ToDouble(verticalMargin);
			width -= (float)Units.Length2.ToDouble(horizontalMargin);
			// An unsplit element gets a full rectangle. A split part always gets both side edges,
			// but no edge at y when it is the lower part and no edge at y+height when it is the
			// upper part.
			if (!isLowerPart && !isUpperPart)
			{
				writer.Write_re((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), width, height);
				writer.Write_S();
			}
			else
			{
				if (!isLowerPart)
				{
					writer.Write_m_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y));
					writer.Write_l_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y));
				}
				writer.Write_m_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y));
				writer.Write_l_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y) + height);
				if (!isUpperPart)
				{
					writer.Write_m_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y) + height);
					writer.Write_l_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y) + height);
				}
				writer.Write_m_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y));
				writer.Write_l_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y) + height);
				writer.Write_S();
			}
			// The icon is drawn only on a part that is not the lower one and that is at least as
			// tall as the icon. It is a square inset by 5, crossed by two red round-capped
			// diagonals inset by 8. Those colour, cap and width settings stay in effect afterward.
			if (!isLowerPart && Units.Length2.GreaterThanOrEqual(Units.Length2.FromSingle(height), iconHeight))
			{
				writer.Write_re((float)Units.Length2.ToDouble(x) + 5f, (float)Units.Length2.ToDouble(y) + 5f, (float)Units.Length2.ToDouble(iconWidth) - 10f, (float)Units.Length2.ToDouble(iconHeight) - 10f);
				writer.Write_S();
				writer.SetStrokeColor(Graphics.BelleTor.RgbColor.Red);
				writer.SetLineCap(Graphics.BelleTor.LineCapStyle.Round);
				writer.SetLineWidth(2f);
				writer.Write_m_((float)Units.Length2.ToDouble(x) + 8f, (float)Units.Length2.ToDouble(y) + 8f);
				writer.Write_l_((float)Units.Length2.ToDouble(Units.Length2.Add(x, iconWidth)) - 8f, (float)Units.Length2.ToDouble(Units.Length2.Add(y, iconHeight)) - 8f);
				writer.Write_S();
				writer.Write_m_((float)Units.Length2.ToDouble(Units.Length2.Add(x, iconWidth)) - 8f, (float)Units.Length2.ToDouble(y) + 8f);
				writer.Write_l_((float)Units.Length2.ToDouble(x) + 8f, (float)Units.Length2.ToDouble(Units.Length2.Add(y, iconHeight)) - 8f);
				writer.Write_S();
			}
			// The alt text starts to the right of the icon. It is clipped to altTextWidth by
			// height with W n inside q/Q, and drawn black and left-aligned.
			x = Units.Length2.Add(x, iconWidth);
			if (styles.Alt != null)
			{
				writer.Write_q_();
				writer.Write_re((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), altTextWidth, height);
				writer.Write_W();
				writer.Write_n();
				styles.AltTextFont.GetTextLines(styles.Alt.ToCharArray(), altTextWidth, height, 10f).Draw(writer, (float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), Graphics.BelleTor.TextAlignment.Left, Graphics.BelleTor.RgbColor.Black, false, false);
				writer.Write_Q();
			}
		}

		/// <summary>
		/// Tagged version of Draw2. The drawing is wrapped in a Figure structure element: the
		/// parent tag is reused when it already is a Figure, otherwise a new child Figure is made.
		/// Unlike Draw2, PDF coordinates are taken without the writer's relative-to and
		/// ignore-margins arguments, and the background goes through PaintBackgroundWithState.
		/// Hidden or collapsed images begin no marked content.
		/// </summary>
		internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parentTag, ref System.Collections.Generic.List<RelationEntry> relations)
		{
			writer.SetGraphicsMode();
			Graphics.BelleTor.StructureElement figure;
			if (parentTag.TagType == Graphics.BelleTor.StructureTagType.Figure)
			{
				figure = parentTag;
			}
			else
			{
				figure = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Figure, true);
				figure.Parent = parentTag;
			}
			if (!BoxStyles.Visibility.Equals(App.Html.Styling.VisibilityKind.Hidden) && !BoxStyles.Visibility.Equals(App.Html.Styling.VisibilityKind.Collapse))
			{
				writer.SetGraphicsMode();
				if (BoxStyles.Float == App.Html.Styling.FloatKind.Center && !IsFloatEnable && BoxStyles.Position == App.Html.Styling.PositionKind.Static)
				{
					// Render offsets a centred image by AlignX, as Draw2 does.
					x = Units.Length2.Add(x, AlignX);
					x = Units.Length2.Add(x, BoundX);
				}
				Units.Length2 verticalMargin = Units.Length2.Add(BoxStyles.Margin.Top, BoxStyles.Margin.Bottom);
				Units.Length2 horizontalMargin = Units.Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
				Units.Length2 borderY = y;
				borderY = ((!Units.Length2.GreaterThanOrEqual(Units.Length2.Subtract(y, Height), Units.Length2.Zero)) ? y : Units.Length2.Add(Units.Length2.Subtract(y, Height), Units.Length2.FromSingle((float)Units.Length2.ToDouble(BoxStyles.TopHeight) / 2f)));
				Units.Length2 backgroundX = x;
				if (BoxStyles.Position == App.Html.Styling.PositionKind.Relative)
				{
					backgroundX = Units.Length2.Add(x, RelativeX);
				}
				BoxStyles.Border.IsBottomBorder = isUpperPart;
				BoxStyles.Border.IsTopBorder = isLowerPart;
				BoxStyles.Border.DrawBorders(writer, x, borderY, Units.Length2.Subtract(Width, horizontalMargin), Units.Length2.Subtract(Height, verticalMargin));
				PaintBackgroundWithState(writer, Units.Length2.Add(Units.Length2.Add(backgroundX, BoxStyles.Margin.Left), BoxStyles.Border.LeftWidth), Units.Length2.Add(Units.Length2.Add(borderY, BoxStyles.Margin.Top), BoxStyles.Border.TopWidth), Units.Length2.Subtract(Width, horizontalMargin), Units.Length2.Subtract(Height, verticalMargin));
				switch (BoxStyles.Position)
				{
				case App.Html.Styling.PositionKind.Relative:
				case App.Html.Styling.PositionKind.Absolute:
					y = Units.Length2.Subtract(y, BoxStyles.TopHeight);
					break;
				}
				float pdfX = 0f;
				float pdfY = 0f;
				float bottomHeight = (float)Units.Length2.ToDouble(BoxStyles.BottomHeight);
				if (BoxStyles.Float == App.Html.Styling.FloatKind.Right)
				{
					x = Units.Length2.Add(x, BoxStyles.RightWidth);
				}
				else
				{
					x = Units.Length2.Add(x, BoxStyles.LeftWidth);
				}
				y = Units.Length2.Add(y, BoxStyles.TopHeight);
				pdfX = writer.Dimensions.GetPdfX((float)Units.Length2.ToDouble(x));
				pdfY = writer.Dimensions.GetPdfY((float)Units.Length2.ToDouble(y) - bottomHeight);
				Core.BelleTor.IO.ImageResourceList resources = new Core.BelleTor.IO.ImageResourceList();
				float width = (float)Units.Length2.ToDouble(Width);
				float height = (float)Units.Length2.ToDouble(Height);
				// DrawOrder is bumped and marked content begins before any image operators, so
				// they all fall inside the Figure.
				writer.DocumentWriter.DrawOrder++;
				figure.BeginMarkedContent(writer);
				if (imageData != null && imageData.SourceImageData != null)
				{
					width -= (float)Units.Length2.ToDouble(Units.Length2.Add(BoxStyles.LeftWidth, BoxStyles.RightWidth));
					height -= (float)Units.Length2.ToDouble(Units.Length2.Add(BoxStyles.TopHeight, BoxStyles.BottomHeight));
					if (!originalImageHeight.HasValue)
					{
						originalImageHeight = height;
					}
					float visibleHeight = (Units.Length2.GreaterThan(imageData.ClipedImageHeight, Units.Length2.Zero) ? ((float)Units.Length2.ToDouble(imageData.ClipedImageHeight)) : originalImageHeight.Value);
					resources.Add(imageData.SourceImageData);
					writer.Write_q_(false);
					if (BoxStyles.Clip != null)
					{
						float clipHeight = (float)Units.Length2.ToDouble(Units.Length2.Subtract(BoxStyles.Clip.Bottom, BoxStyles.Clip.Top));
						if (clipHeight > (float)Units.Length2.ToDouble(imageData.ClipStartY))
						{
							if (clipHeight > height)
							{
								clipHeight = height - (float)Units.Length2.ToDouble(BoxStyles.Clip.Top);
							}
							writer.SetClipRectangle(pdfX + (float)Units.Length2.ToDouble(BoxStyles.Clip.Left), pdfY + (visibleHeight - clipHeight - (float)Units.Length2.ToDouble(BoxStyles.Clip.Top)), (float)Units.Length2.ToDouble(Units.Length2.Subtract(BoxStyles.Clip.Right, BoxStyles.Clip.Left)), clipHeight);
						}
						else
						{
							writer.SetClipRectangle(pdfX + (float)Units.Length2.ToDouble(BoxStyles.Clip.Left), pdfY + (visibleHeight - clipHeight - (float)Units.Length2.ToDouble(BoxStyles.Clip.Top)), 0f, 0f);
						}
					}
					writer.Write_cm(width, 0f, 0f, originalImageHeight.Value, pdfX, pdfY - (originalImageHeight.Value - visibleHeight) + (float)Units.Length2.ToDouble(imageData.ClipStartY));
					writer.Write_Do(imageData.SourceImageData);
					writer.Write_Q(false);
				}
				else
				{
					y = Units.Length2.Subtract(y, Units.Length2.FromSingle(height));
					Units.Length2 iconWidth = UnitResolver.GetValueInPoints(new App.Html.Styling.StyleValueHolder(new App.Html.Styling.LengthValue2(App.Html.Styling.LengthUnit.Pixel, 28f)));
					Units.Length2 iconHeight = UnitResolver.GetValueInPoints(new App.Html.Styling.StyleValueHolder(new App.Html.Styling.LengthValue2(App.Html.Styling.LengthUnit.Pixel, 30f)));
					writer.SetLineWidth(0.5f);
					writer.SetLineStyle(Graphics.BelleTor.DashPattern.Solid);
					writer.SetStrokeColor(Graphics.BelleTor.GrayColor.DarkGray);
					height -= (float)Units.Length2.ToDouble(verticalMargin);
					width -= (float)Units.Length2.ToDouble(horizontalMargin);
					if (!isLowerPart && !isUpperPart)
					{
						writer.Write_re((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), width, height);
						writer.Write_S();
					}
					else
					{
						if (!isLowerPart)
						{
							writer.Write_m_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y));
							writer.Write_l_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y));
						}
						writer.Write_m_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y));
						writer.Write_l_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y) + height);
						if (!isUpperPart)
						{
							writer.Write_m_((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y) + height);
							writer.Write_l_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y) + height);
						}
						writer.Write_m_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y));
						writer.Write_l_((float)Units.Length2.ToDouble(x) + width, (float)Units.Length2.ToDouble(y) + height);
						writer.Write_S();
					}
					if (!isLowerPart && Units.Length2.GreaterThanOrEqual(Units.Length2.FromSingle(height), iconHeight))
					{
						writer.Write_re((float)Units.Length2.ToDouble(x) + 5f, (float)Units.Length2.ToDouble(y) + 5f, (float)Units.Length2.ToDouble(iconWidth) - 10f, (float)Units.Length2.ToDouble(iconHeight) - 10f);
						writer.Write_S();
						writer.SetStrokeColor(Graphics.BelleTor.RgbColor.Red);
						writer.SetLineCap(Graphics.BelleTor.LineCapStyle.Round);
						writer.SetLineWidth(2f);
						writer.Write_m_((float)Units.Length2.ToDouble(x) + 8f, (float)Units.Length2.ToDouble(y) + 8f);
						writer.Write_l_((float)Units.Length2.ToDouble(Units.Length2.Add(x, iconWidth)) - 8f, (float)Units.Length2.ToDouble(Units.Length2.Add(y, iconHeight)) - 8f);
						writer.Write_S();
						writer.Write_m_((float)Units.Length2.ToDouble(Units.Length2.Add(x, iconWidth)) - 8f, (float)Units.Length2.ToDouble(y) + 8f);
						writer.Write_l_((float)Units.Length2.ToDouble(x) + 8f, (float)Units.Length2.ToDouble(Units.Length2.Add(y, iconHeight)) - 8f);
						writer.Write_S();
					}
					x = Units.Length2.Add(x, iconWidth);
					if (styles.Alt != null)
					{
						writer.Write_q_();
						writer.Write_re((float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), altTextWidth, height);
						writer.Write_W();
						writer.Write_n();
						styles.AltTextFont.GetTextLines(styles.Alt.ToCharArray(), altTextWidth, height, 10f).Draw(writer, (float)Units.Length2.ToDouble(x), (float)Units.Length2.ToDouble(y), Graphics.BelleTor.TextAlignment.Left, Graphics.BelleTor.RgbColor.Black, false, false);
						writer.Write_Q();
					}
				}
				// The alt attribute becomes the Figure's alternate text. An image input with no
				// alt gets a generated "InputImage" name with the next id from HtmlArea.
				if (styles.Alt != null)
				{
					figure.AlternateText = styles.Alt;
				}
				if (InputElementType == HtmlElements.InputKind.Image && styles.Alt == null)
				{
					figure.AlternateText = "InputImage" + Core.BelleTor.PageElements.Html.HtmlArea.GetNextId(11);
				}
				// The width and height passed here are the values reduced above: the content box
				// for a bitmap, or the size minus margins for the placeholder.
				figure.ApplyPadding(writer, (float)Units.Length2.ToDouble(backgroundX), (float)Units.Length2.ToDouble(Y), width, height);
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

		/// <summary>
		/// Places a floated image on its line. A left float sits at currentX and pushes currentX
		/// past its Width. A right float ends at the left edge of the right floats already at y, or
		/// at rightEdge when that edge comes back as zero. Example: rightEdge 500 and Width 150
		/// give X 350. Any other float kind leaves X as it was. In every case Y is set and the
		/// image is registered with ParentBoundingElement, and currentX is returned unchanged
		/// except for a left float.
		/// </summary>
		internal override Units.Length2 AdjustWidth(Units.Length2 rightEdge, Units.Length2 currentX, Units.Length2 y)
		{
			switch (BoxStyles.Float)
			{
			case App.Html.Styling.FloatKind.Left:
				X = currentX;
				currentX = Units.Length2.Add(currentX, Width);
				break;
			case App.Html.Styling.FloatKind.Right:
			{
				if (ParentBoundingElement.BoundingRightElementList.Count >= 1)
				{
					Units.Length2 boundary = ParentBoundingElement.GetRightFloatLeftEdge(y, rightEdge);
					if (Units.Length2.Equal(boundary, Units.Length2.Zero))
					{
						boundary = rightEdge;
					}
					X = Units.Length2.Subtract(boundary, Width);
				}
				else
				{
					X = Units.Length2.Subtract(rightEdge, Width);
				}
				break;
			}
			}
			Y = y;
			ParentBoundingElement.AddElement(this);
			return currentX;
		}

		internal override void Reset()
		{
			// These Id values are compared with this element's own Id. That branch copies
			// IsHeightFit to the parent only when the TextStyle row span is 1.
			if (Id == 3034 || Id == 3418)
			{
				if (((TextStyle)Styles).RowSpan == 1)
				{
					ParentLayoutElement.IsHeightFit = IsHeightFit;
				}
			}
			else
			{
				// The parent must be a BoxLayoutElement, or the cast throws. IsHeightFit is passed
				// up when the image is at least as wide as the parent's width minus its box area,
				// when it is not a block, or when floating is off.
				BoxLayoutElement parent = (BoxLayoutElement)ParentLayoutElement;
				if (Units.Length2.LessThanOrEqual(Units.Length2.Subtract(parent.Width, parent.BoxAreaWidth), Width) || !IsBlockElement || !IsFloatEnable)
				{
					ParentLayoutElement.IsHeightFit = IsHeightFit;
				}
			}
		}

		/// <summary>
		/// Cuts this image at splitHeight. This element keeps the first splitHeight as the upper
		/// part, and a new element with the rest is returned. Example: Height 200 split at 120
		/// leaves this at 120 with its ClipStartY unchanged. The lower part gets Height 80,
		/// ClipStartY raised by 120, and sizes fixed in points. imageData must not be null here.
		/// </summary>
		internal HtmlImageElement CloneWithHeight(Units.Length2 splitHeight)
		{
			HtmlImageElement lowerPart = new HtmlImageElement();
			lowerPart.Styles = Styles.Clone();
			lowerPart.BoxStyles = (BoxStyle)BoxStyles.Clone();
			lowerPart.ParentLayoutElement = ParentLayoutElement;
			lowerPart.styleContext = styleContext;
			// After this assignment the lower part holds the same ImageElement object as this
			// element, so a ValuesUpdated change on one is seen by the other.
			lowerPart.Styles = styles;
			lowerPart.basePath = basePath;
			// For a relative or absolute image with vertical or horizontal offsets and a set Top,
			// the lower part's Top is zeroed, so the offset is not applied a second time.
			switch (BoxStyles.Position)
			{
			case App.Html.Styling.PositionKind.Relative:
			case App.Html.Styling.PositionKind.Absolute:
				switch (BoxStyles.PositionOffset)
				{
				case App.Html.Styling.PositionedOffsets.Vertical:
				case App.Html.Styling.PositionedOffsets.Horizontal:
					if (BoxStyles.Top.HasValue)
					{
						lowerPart.BoxStyles.Top = Units.Length2.Zero;
					}
					break;
				}
				break;
			}
			// The full height is captured before Height is cut, so both parts scale the bitmap to
			// the same original height.
			if (!originalImageHeight.HasValue)
			{
				originalImageHeight = (float)Units.Length2.ToDouble(Height);
			}
			lowerPart.imageData = new ImageClipData(imageData.SourceImageData, Units.Length2.Zero, Units.Length2.Add(imageData.ClipStartY, splitHeight), Width, Units.Length2.Subtract(Height, splitHeight));
			lowerPart.originalImageHeight = originalImageHeight;
			lowerPart.BoxStyles.Width = (lowerPart.Width = Width);
			lowerPart.BoxStyles.WidthMetricType = App.Html.Styling.LengthUnit.Points;
			lowerPart.BoxStyles.Height = (lowerPart.Height = Units.Length2.Subtract(Height, splitHeight));
			lowerPart.BoxStyles.HeightMetricType = App.Html.Styling.LengthUnit.Points;
			lowerPart.naturalWidth = naturalWidth;
			lowerPart.naturalHeight = naturalHeight;
			lowerPart.scale = scale;
			Height = splitHeight;
			imageData = new ImageClipData(imageData.SourceImageData, imageData.ClipStartX, imageData.ClipStartY, Width, Height);
			lowerPart.source = source;
			lowerPart.isLowerPart = true;
			isUpperPart = true;
			IsHeightFit = true;
			IsSplittedElement = true;
			return lowerPart;
		}

		/// <summary>
		/// Computes Width and Height from the styles and the bitmap, then adds border widths to
		/// both. It returns at once when ValuesUpdated is set, or when imageData is null, provided
		/// Height is already non-zero. Results are therefore computed once, until something clears
		/// ValuesUpdated, as Split does on overflow.
		/// </summary>
		internal void ResolveDimensions(Units.Length2 availableWidth)
		{
			if ((styles.ValuesUpdated || imageData == null) && !Units.Length2.Equal(Height, Units.Length2.Zero))
			{
				return;
			}
			if (imageData != null && imageData.SourceImageData != null)
			{
				naturalWidth = imageData.SourceImageData.Width * 0.75f;
				naturalHeight = imageData.SourceImageData.Height * 0.75f;
				// Both sides auto: the natural size is used, and the metric types become Points,
				// so later passes treat the size as fixed.
				if (BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Auto && BoxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Auto)
				{
					Width = Units.Length2.FromSingle(naturalWidth);
					Height = Units.Length2.FromSingle(naturalHeight);
					if (BoxStyles.Position == App.Html.Styling.PositionKind.Relative)
					{
						ResolveHorizontalOffsets(Width, availableWidth, isRelative: true, adjustWidth: true);
					}
					else
					{
						ResolveHorizontalOffsets(Width, availableWidth, isRelative: false, adjustWidth: true);
					}
					BoxStyles.WidthMetricType = App.Html.Styling.LengthUnit.Points;
					BoxStyles.HeightMetricType = App.Html.Styling.LengthUnit.Points;
				}
				else if (BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Auto && BoxStyles.HeightMetricType != App.Html.Styling.LengthUnit.Auto)
				{
					if (BoxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Percent)
					{
						Units.Length2 containingHeight = GetContainingHeight(Units.Length2.FromSingle(naturalHeight));
						Height = Units.Length2.FromSingle((float)Units.Length2.ToDouble(containingHeight) * ((float)Units.Length2.ToDouble(BoxStyles.Height.Value) / 100f));
						BoxStyles.Height = Height;
						BoxStyles.HeightMetricType = App.Html.Styling.LengthUnit.Points;
					}
					else if (BoxStyles.Height.HasValue)
					{
						Height = BoxStyles.Height.Value;
					}
					float heightPoints = 0f;
					if (BoxStyles.Height.HasValue)
					{
						heightPoints = (float)Units.Length2.ToDouble(BoxStyles.Height.Value);
					}
					scale = heightPoints / naturalHeight;
					Width = Units.Length2.FromSingle(naturalWidth * scale);
				}
				else if (BoxStyles.WidthMetricType != App.Html.Styling.LengthUnit.Auto && BoxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Auto)
				{
					if (BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent)
					{
						Width = Units.Length2.FromSingle((float)Units.Length2.ToDouble(MaximumWidth) * ((float)Units.Length2.ToDouble(BoxStyles.Width.Value) / 100f));
						BoxStyles.Width = Width;
						BoxStyles.WidthMetricType = App.Html.Styling.LengthUnit.Points;
					}
					else
					{
						Width = BoxStyles.Width.Value;
					}
					float widthPoints = (float)Units.Length2.ToDouble(BoxStyles.Width.Value);
					scale = widthPoints / naturalWidth;
					Height = Units.Length2.FromSingle(naturalHeight * scale);
					Width = BoxStyles.Width.Value;
					if (BoxStyles.Position == App.Html.Styling.PositionKind.Relative)
					{
						ResolveHorizontalOffsets(Width, availableWidth, isRelative: true, adjustWidth: true);
					}
					else
					{
						ResolveHorizontalOffsets(Width, availableWidth, isRelative: false, adjustWidth: true);
					}
				}
				else
				{
					// Both sides set: a percent width uses MaximumWidth and a percent height uses
					// GetContainingHeight, with no aspect scaling.
					if (BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent && BoxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Percent)
					{
						Width = Units.Length2.FromSingle((float)Units.Length2.ToDouble(MaximumWidth) * (float)Units.Length2.ToDouble(BoxStyles.Width.Value) / 100f);
						Units.Length2 containingHeight = GetContainingHeight(Units.Length2.FromSingle(naturalHeight));
						Height = Units.Length2.FromSingle((float)Units.Length2.ToDouble(containingHeight) * (float)Units.Length2.ToDouble(BoxStyles.Height.Value) / 100f);
					}
					else if (BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent && BoxStyles.HeightMetricType != App.Html.Styling.LengthUnit.Percent)
					{
						Width = Units.Length2.FromSingle((float)Units.Length2.ToDouble(MaximumWidth) * (float)Units.Length2.ToDouble(BoxStyles.Width.Value) / 100f);
						Height = BoxStyles.Height.Value;
					}
					else if (BoxStyles.WidthMetricType != App.Html.Styling.LengthUnit.Percent && BoxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Percent)
					{
						Width = BoxStyles.Width.Value;
						Units.Length2 containingHeight = GetContainingHeight(Units.Length2.FromSingle(naturalHeight));
						Height = Units.Length2.FromSingle((float)Units.Length2.ToDouble(containingHeight) * (float)Units.Length2.ToDouble(BoxStyles.Height.Value) / 100f);
					}
					else
					{
						// Both sides fixed. The width comes from its own non-zero value, or else
						// from the height scaled by the aspect ratio, or else the natural width.
						// The height follows the same order.
						if (BoxStyles.Width.HasValue && Units.Length2.NotEqual(BoxStyles.Width.Value, Units.Length2.Zero))
						{
							Width = BoxStyles.Width.Value;
						}
						else if (BoxStyles.Height.HasValue && Units.Length2.NotEqual(BoxStyles.Height.Value, Units.Length2.Zero))
						{
							float heightScale = (float)Units.Length2.ToDouble(BoxStyles.Height.Value) / naturalHeight;
							Width = Units.Length2.FromSingle(naturalWidth * heightScale);
						}
						else
						{
							Width = Units.Length2.FromSingle(naturalWidth);
						}
						if (BoxStyles.Height.HasValue && Units.Length2.NotEqual(BoxStyles.Height.Value, Units.Length2.Zero))
						{
							Height = BoxStyles.Height.Value;
						}
						else if (BoxStyles.Width.HasValue && Units.Length2.NotEqual(BoxStyles.Width.Value, Units.Length2.Zero))
						{
							float widthScale = (float)Units.Length2.ToDouble(Width) / naturalWidth;
							Height = Units.Length2.FromSingle(naturalHeight * widthScale);
						}
						else
						{
							Height = Units.Length2.FromSingle(naturalHeight);
						}
					}
					if (BoxStyles.Position == App.Html.Styling.PositionKind.Relative)
					{
						ResolveHorizontalOffsets(Width, availableWidth, isRelative: true, adjustWidth: true);
					}
					else
					{
						ResolveHorizontalOffsets(Width, availableWidth, isRelative: false, adjustWidth: true);
					}
				}
				// Borders are added after every bitmap case, so Width and Height here are the
				// outer border-box sizes that Split and the draw methods expect.
				Width = Units.Length2.Add(Width, Units.Length2.Add(BoxStyles.LeftWidth, BoxStyles.RightWidth));
				Height = Units.Length2.Add(Height, Units.Length2.Add(BoxStyles.TopHeight, BoxStyles.BottomHeight));
			}
			else if (BoxStyles.Width.HasValue && Units.Length2.NotEqual(BoxStyles.Width.Value, Units.Length2.Zero))
			{
				if (BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent)
				{
					Width = Units.Length2.FromSingle((float)Units.Length2.ToDouble(MaximumWidth) * ((float)Units.Length2.ToDouble(BoxStyles.Width.Value) / 100f));
					BoxStyles.Width = Width;
					BoxStyles.WidthMetricType = App.Html.Styling.LengthUnit.Points;
				}
				else
				{
					Width = BoxStyles.Width.Value;
				}
				if (!BoxStyles.Height.HasValue && BoxStyles.WidthMetricType != App.Html.Styling.LengthUnit.Percent)
				{
					BoxStyles.Height = Width;
					BoxStyles.HeightMetricType = App.Html.Styling.LengthUnit.Points;
				}
				Height = BoxStyles.Height.Value;
			}
			else if (BoxStyles.Height.HasValue && Units.Length2.NotEqual(BoxStyles.Height.Value, Units.Length2.Zero))
			{
				if (BoxStyles.HeightMetricType == App.Html.Styling.LengthUnit.Percent)
				{
					Height = Units.Length2.FromSingle((float)Units.Length2.ToDouble(MaximumHeight) * ((float)Units.Length2.ToDouble(BoxStyles.Height.Value) / 100f));
					BoxStyles.Height = Height;
					BoxStyles.HeightMetricType = App.Html.Styling.LengthUnit.Points;
				}
				else
				{
					Height = BoxStyles.Height.Value;
				}
				if (!BoxStyles.Width.HasValue && BoxStyles.HeightMetricType != App.Html.Styling.LengthUnit.Percent)
				{
					BoxStyles.Width = Height;
					BoxStyles.WidthMetricType = App.Html.Styling.LengthUnit.Points;
				}
				Width = BoxStyles.Width.Value;
			}
			else
			{
				// Missing bitmap with no size: a 30 by 30 box.
				naturalWidth = 30f;
				naturalHeight = 30f;
				Width = Units.Length2.FromSingle(naturalWidth);
				Height = Units.Length2.FromSingle(naturalHeight);
			}
			styles.ValuesUpdated = true;
		}

		/// <summary>
		/// When the image was loaded, the clone reloads it through the cache rather than sharing imageData. Split state
		/// and any computed size are not copied.
		/// </summary>
		internal override LayoutElement Clone()
		{
			HtmlImageElement clone = new HtmlImageElement();
			if (styleContext != null)
			{
				// The base path comes from the context's BaseHtmlPath, not from the stored
				// basePath field.
				clone.LoadImage(styleContext, source, styleContext.BaseHtmlPath);
			}
			clone.Styles = Styles.Clone();
			clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
			clone.ParentLayoutElement = ParentLayoutElement;
			return clone;
		}
	}
}
