/*
 * Paints a box's background image into a PDF content canvas, converting the image's pixel size to
 * points at 0.75 and tiling it according to the style's repeat and position settings.
 * PaintBackground or PaintWithGraphicsState store the style, skip zero-sized boxes, and hand the
 * work to the block or inline dispatcher, which first normalizes the position in ResolvePosition
 * and then picks a routine for the repeat kind. Those routines work out which source offset of the
 * image lands on the box's left and top edges, then pass slices to PaintTiles, DrawTileRow or
 * DrawTile, which emit clipped image draws. For inline elements painted in several fragments, the
 * instance keeps source offsets and a remaining-width counter between calls, so SetProgressStep
 * must give each fragment's width and one instance must see all fragments of an element in order.
 */
using System;
using App.Html.Styling;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout;
#nullable disable
/// <summary>
/// One instance serves one image; its fields carry state from one paint call to the next, so calls
/// on it are not independent of each other.
/// </summary>
internal class BackgroundImagePainter
{
    /// <summary>
    /// Threshold in source pixels, compared with the raw image width and height before the 0.75
    /// conversion; a repeated axis at or below it sets hasSmallImage.
    /// </summary>
    internal const uint MinimumTileSize = 5;
    /// <summary>
    /// The image each slice is cut from; when it is null both dispatchers draw nothing.
    /// </summary>
    private ImageData2 imageData;
    /// <summary>
    /// Replaced on each PaintBackground call and read by the draw routines; ResolvePosition writes
    /// normalized offsets, units and position type back into its Background.
    /// </summary>
    private BoxStyle style;
    /// <summary>
    /// Width of the inline fragment being painted, set through SetProgressStep; the repeat routines
    /// subtract it from remainingProgress, and the inline paths also use it as the width to cover.
    /// </summary>
    private Length2 progressStep;
    /// <summary>
    /// Source offsets inside the image where the next inline fragment resumes, saved at the end of
    /// one call and read back as the clip start while isInlineBackgroundProcessDone is true.
    /// </summary>
    private Length2 offsetX;
    private Length2 offsetY;
    /// <summary>
    /// Width of the element still to be painted: set to the full width on the first fragment and
    /// reduced by progressStep on each call.
    /// </summary>
    private Length2 remainingProgress;
    /// <summary>
    /// True between the first and last fragment of an inline element; while set, the routines reuse
    /// offsetX and offsetY instead of recomputing the position.
    /// </summary>
    private bool isInlineBackgroundProcessDone = false;
    /// <summary>
    /// Selects the block dispatcher over the inline one and, when true, stops the repeat routines
    /// from saving offsets for later fragments.
    /// </summary>
    private bool isBlockElementResource = false;
    /// <summary>
    /// Set by MarkSmallImage when a repeated axis of the image is at most MinimumTileSize pixels.
    /// </summary>
    private bool hasSmallImage = false;

    /// <summary>
    /// The image is fixed for the instance's life; the style arrives with each paint call and the
    /// block flag through its property.
    /// </summary>
    internal BackgroundImagePainter(ImageData2 imageData)
    {
        this.imageData = imageData;
    }

    internal ImageData2 ImageData
    {
        get { return imageData; }
    }

    internal bool IsBlockElementResource
    {
        get { return isBlockElementResource; }
        set { isBlockElementResource = value; }
    }

    /// <summary>
    /// Write-only, so a caller can clear the fragment state before painting a new element.
    /// </summary>
    internal bool IsInlineBackgroundProcessDone
    {
        set { isInlineBackgroundProcessDone = value; }
    }

    /// <summary>
    /// Fills a width by height area at x, y with tiles in rows, left to right and top to bottom.
    /// Each row's first tile starts at source column clipX and later tiles at column zero; the
    /// first row uses source row clipY and later rows row zero, so the pattern continues
    /// seamlessly. Example: a 40-pixel image is 30 points; with clipX 10 and width 70 a row gets
    /// tiles 20, 30 and 20 wide, the last cut by ClipWidth to the 20 that remain.
    /// </summary>
    internal void PaintTiles(ContentCanvas canvas, Length2 clipX, Length2 clipY, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        ImageClipData slice = null;

        // The source x moves horizontally as tiles are drawn.
        // The source y moves vertically as tiles are drawn.
        Length2 sourceX = clipX;
        Length2 sourceY = clipY;

        Length2 drawnWidth = Length2.Zero;
        Length2 drawnHeight = Length2.Zero;
        // Width of the tile drawn most recently; zero at a row start so the first tile may use the
        // whole width.
        Length2 lastWidth = Length2.Zero;
        // Height of the row just drawn; zero before the first row, so the first row stays at y.
        Length2 rowHeight = Length2.Zero;

        // The image size is given in pixels, so convert it to points.
        Length2 imageWidth = (Length2)(this.imageData.Width * .75f);
        Length2 imageHeight = (Length2)(this.imageData.Height * .75f);

        Length2 sliceWidth;
        Length2 sliceHeight;

        Length2 destinationX = x;
        Length2 destinationY = y;

        while (drawnHeight < height)
        {
            // Moving the destination before computing the new row height places each row directly
            // under the previous one.
            destinationY = destinationY + rowHeight;

            Length2 firstWidth = this.ClipWidth(imageWidth, sourceX, width - lastWidth);
            sliceWidth = firstWidth;
            lastWidth = firstWidth;
            drawnWidth = firstWidth;

            // The row is as tall as what remains of the image below sourceY, but never taller than
            // the area still to fill.
            rowHeight = sliceHeight = this.ClipHeight(imageHeight, sourceY, height - drawnHeight);

            slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

            DrawTile(canvas, slice, destinationX, destinationY);

            // After the first tile the row continues from the image's left edge.
            sourceX = Length2.Zero;

            destinationX = destinationX + lastWidth;

            // Ends once the drawn width reaches the area width; ClipWidth cuts the last tile so it
            // does not run past it.
            while (drawnWidth < width)
            {
                sliceWidth = this.ClipWidth(imageWidth, sourceX, width - drawnWidth);

                slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

                DrawTile(canvas, slice, destinationX, destinationY);
                lastWidth = sliceWidth;

                destinationX = destinationX + lastWidth;

                drawnWidth = drawnWidth + lastWidth;
            }

            drawnHeight = drawnHeight + rowHeight;

            // Reset for the next row: destination back to the left edge, first tile again starting
            // at clipX, and the row starting at the top of the image.
            destinationX = x;

            lastWidth = Length2.Zero;

            sourceX = clipX;
            sourceY = Length2.Zero;
        }
    }

    /// <summary>
    /// Entry point for one box or fragment: keeps the style for the draw routines and does nothing
    /// further for a zero width or height.
    /// </summary>
    internal void PaintBackground(BoxStyle boxStyle, ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        style = boxStyle;

        if (width != Length2.Zero && height != Length2.Zero)
        {
            if (this.IsBlockElementResource)
            {
                this.DrawBlockBackground(canvas, x, y, width, height);
            }
            else
            {
                this.DrawInlineBackground(canvas, x, y, width, height);
            }
        }
    }

    /// <summary>
    /// Same as PaintBackground, but it first switches the canvas to graphics mode (the tagged
    /// path, where text mode may still be open).
    /// </summary>
    internal void PaintWithGraphicsState(BoxStyle boxStyle, ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Graphics mode is set before the style and size checks, so the switch happens even when
        // nothing is then painted.
        canvas.SetGraphicsMode();

        style = boxStyle;

        if (width != Length2.Zero && height != Length2.Zero)
        {
            if (this.IsBlockElementResource)
            {
                this.DrawBlockBackground(canvas, x, y, width, height);
            }
            else
            {
                this.DrawInlineBackground(canvas, x, y, width, height);
            }
        }

    }

    // Draws a single image tile.
    private static void DrawTile(ContentCanvas canvas, ImageClipData slice, Length2 x, Length2 y)
    {
        // The whole image is placed so that the slice's clip start lands on x and y: the draw
        // origin moves left and up by ClipStartX and ClipStartY, and the clip rectangle hides
        // everything outside the slice. Sizes are the full image in points, pixels times 0.75.
        float imageWidth = slice.SourceImageData.Width * .75f;
        float imageHeight = slice.SourceImageData.Height * .75f;
        float pdfX = canvas.Dimensions.GetPdfX((float)(x - slice.ClipStartX), canvas.CurrentRelativeTo, canvas.CurrentIgnoreMargins);
        float pdfY = canvas.Dimensions.GetPdfY((float)(y - slice.ClipStartY), canvas.CurrentRelativeTo, canvas.CurrentIgnoreMargins);

        // Saves the graphics state so the clip set below applies only to this tile and is dropped
        // again by the matching Write_Q.
        canvas.Write_q_(false);

        // The clip rectangle is the slice's area at x and y, given in layout space like the
        // other path operators, which turn it into PDF space.
        canvas.SetClipRectangle((float)x, (float)y,
        (float)slice.ClipedImageWidth, (float)slice.ClipedImageHeight);

        // PDF paints an image into the unit square, so this matrix scales it to the image size in
        // points; the y translation is pdfY minus the height because PDF's y axis points up and
        // pdfY marks the image's top.
        canvas.Write_cm(imageWidth, 0, 0, imageHeight, pdfX, pdfY - imageHeight);

        // Paints the image XObject through the matrix and clip set above.
        canvas.Write_Do(slice.SourceImageData);

        canvas.Write_Q(false);
    }

    /// <summary>
    /// Draws one row of tiles across remainingWidth, starting at source column sourceX and wrapping
    /// to the image's left edge whenever the source reaches the image width. With isRowStart false
    /// the first tile goes one sliceWidth right of x, after a piece the caller already drew. Only
    /// lastWidth reaches the caller: it holds the final tile's width, and the inline callers pass
    /// their sourceX there. Example: imageWidth 30, sourceX 20, remainingWidth 45 draws widths 10,
    /// 30 and 5.
    /// </summary>
    private void DrawTileRow(ContentCanvas canvas, Length2 imageWidth, ref ImageClipData slice, Length2 sliceWidth, Length2 sliceHeight, Length2 remainingWidth, Length2 x, ref Length2 y, Length2 sourceX, ref Length2 sourceY, bool isRowStart, ref Length2 lastWidth)
    {
        int count = 0;

        while (remainingWidth != Length2.Zero)
        {
            // x advances by the width of the previous tile; the first tile of a starting row stays
            // at x.
            if (count != 0 || !isRowStart)
            {
                x = x + sliceWidth;
            }

            count++;

            sliceWidth = imageWidth - sourceX;

            if (sliceWidth > remainingWidth)
            {
                sliceWidth = remainingWidth;
            }

            slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

            if (slice != null)
            {
                DrawTile(canvas, slice, x, y);
            }

            sourceX = sourceX + sliceWidth;

            // Wrap: the next tile restarts at the image's left edge.
            if (sourceX >= imageWidth)
            {
                sourceX = Length2.Zero;
            }

            // The loop stops at exactly zero because the last slice is cut to what remains.
            remainingWidth = remainingWidth - sliceWidth;

            lastWidth = sliceWidth;
        }
    }

    // Draws the background of a block element.
    private void DrawBlockBackground(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // With no image nothing is drawn. The position is normalized first because the repeat
        // routines below act only on a Specified position type.
        if (this.imageData != null)
        {
            canvas.SetGraphicsMode();

            this.ResolvePosition();

            switch (style.Background.Repeat)
            {
                case BackgroundRepeatKind.Repeat:
                    // Repeating on both axes: a side at or below MinimumTileSize pixels on either
                    // axis marks the image as small before tiling.
                    if (this.imageData.Width <= MinimumTileSize || this.imageData.Height <= MinimumTileSize)
                    {
                        this.MarkSmallImage();
                    }

                    this.DrawRepeatBoth(canvas, x, y, width, height);

                    break;
                case BackgroundRepeatKind.NoRepeat:
                    this.DrawNoRepeat(canvas, x, y, width, height);

                    break;
                case BackgroundRepeatKind.RepeatX:
                    if (this.imageData.Width <= MinimumTileSize)
                    {
                        this.MarkSmallImage();
                    }

                    this.DrawRepeatX(canvas, x, y, width, height);

                    break;
                case BackgroundRepeatKind.RepeatY:
                    if (this.imageData.Height <= MinimumTileSize)
                    {
                        this.MarkSmallImage();
                    }

                    this.DrawRepeatY(canvas, x, y, width, height);

                    break;
                // Any other repeat value is handled like Repeat.
                default:
                    if (this.imageData.Width <= MinimumTileSize || this.imageData.Height <= MinimumTileSize)
                    {
                        this.MarkSmallImage();
                    }

                    this.DrawRepeatBoth(canvas, x, y, width, height);
                    break;
            }
        }
    }

    /// <summary>
    /// Only sets the flag; nothing in this class clears it.
    /// </summary>
    private void MarkSmallImage()
    {
        if (!this.hasSmallImage)
        {
            this.hasSmallImage = true;
        }
    }

    /// <summary>
    /// Width of a tile starting at sourceX: the rest of the image to its right, limited to the
    /// available width. Example: imageWidth 30, sourceX 10, available 15 gives 15.
    /// </summary>
    private Length2 ClipWidth(Length2 imageWidth, Length2 sourceX, Length2 available)
    {
        Length2 clipped = imageWidth - sourceX;
        if (clipped > available)
        {
            clipped = available;
        }
        return clipped;
    }

    /// <summary>
    /// Same rule vertically: what remains of the image below sourceY, limited to the available
    /// height.
    /// </summary>
    private Length2 ClipHeight(Length2 imageHeight, Length2 sourceY, Length2 available)
    {
        Length2 clipped = imageHeight - sourceY;
        if (clipped > available)
        {
            clipped = available;
        }
        return clipped;
    }

    /// <summary>
    /// Turns keyword positions into numeric offsets on style.Background, 0, 50 or 100 per axis for
    /// start, center and end, then marks the type Specified and changes Auto units to Percent.
    /// Specified and Custom keep the offsets they already have. Both dispatchers run this before
    /// any repeat routine, so the later checks for a Specified type pass.
    /// </summary>
    private void ResolvePosition()
    {
        switch (style.Background.PositionType)
        {
            case BackgroundPositionKind.LeftTop:
                style.Background.OffsetX = (Length2)0f;
                style.Background.OffsetY = (Length2)0f;
                break;
            case BackgroundPositionKind.CenterTop:
                style.Background.OffsetX = (Length2)50f;
                style.Background.OffsetY = (Length2)0f;
                break;
            case BackgroundPositionKind.RightTop:
                style.Background.OffsetX = (Length2)100f;
                style.Background.OffsetY = (Length2)0f;
                break;
            case BackgroundPositionKind.LeftBottom:
                style.Background.OffsetX = (Length2)0f;
                style.Background.OffsetY = (Length2)100f;
                break;
            case BackgroundPositionKind.RightBottom:
                style.Background.OffsetX = (Length2)100f;
                style.Background.OffsetY = (Length2)100f;
                break;
            case BackgroundPositionKind.CenterBottom:
                style.Background.OffsetX = (Length2)50f;
                style.Background.OffsetY = (Length2)100f;
                break;
            case BackgroundPositionKind.LeftCenter:
                style.Background.OffsetX = (Length2)0f;
                style.Background.OffsetY = (Length2)50f;
                break;
            case BackgroundPositionKind.RightCenter:
                style.Background.OffsetX = (Length2)100f;
                style.Background.OffsetY = (Length2)50f;
                break;
            case BackgroundPositionKind.CenterCenter:
                style.Background.OffsetX = (Length2)50f;
                style.Background.OffsetY = (Length2)50f;
                break;
            case BackgroundPositionKind.Specified: // user specifies a position
                break;
            case BackgroundPositionKind.Custom:
                break;
        }

        // Set after the switch, so a later call on the same style no longer sees the keyword and
        // keeps the offsets written here.
        style.Background.PositionType = BackgroundPositionKind.Specified;

        // Auto units become Percent so the routines below read the offsets as percentages.
        if (style.Background.Position.XUnit == LengthUnit.Auto)
        {
            style.Background.Position.XUnit = LengthUnit.Percent;
        }

        if (style.Background.Position.YUnit == LengthUnit.Auto)
        {
            style.Background.Position.YUnit = LengthUnit.Percent;
        }
    }

    /// <summary>
    /// For each axis whose unit is Percent, stores Position.X or Position.Y as a percentage of the
    /// given width or height; an axis with another unit leaves its result untouched, so the
    /// caller's starting value stands. Example: Position.X 50 and width 200 give 100.
    /// </summary>
    private void ComputePercentOffsets(ref Length2 resultX, ref Length2 resultY, LengthUnit xUnit, LengthUnit yUnit, Length2 width, Length2 height)
    {
        if (xUnit == LengthUnit.Percent)
        {
            resultX = (Length2)((float)(style.Background.Position.X / 100) * (float)width);
        }

        if (yUnit == LengthUnit.Percent)
        {
            resultY = (Length2)((float)(style.Background.Position.Y / 100) * (float)height);
        }
    }

    /// <summary>
    /// Finds, for one axis, the source offset inside the image that lands on the box's start edge
    /// and writes it to clipOffset. Callers pass the same variable as position and offset; position
    /// is read before offset is written, so reading the percentage is not affected.
    /// </summary>
    private void ComputeAxisOffset(ref Length2 size, ref Length2 imageSize, ref Length2 position, ref Length2 offset, ref Length2 clipOffset, LengthUnit unit)
    {
        if (unit == LengthUnit.Percent)
        {
            Length2 percent;

            // A negative percentage is used by its magnitude: 100 minus -20 minus 100 gives 20.
            if (position < Length2.Zero)
            {
                percent = ((Length2)100f - position) - (Length2)100f;
            }
            else
            {
                percent = position;
            }

            // offset is the percentage point in the box and clipOffset the same point in the
            // image; the tiling has to put those two points together.
            offset = (Length2)((float)size * (float)percent) / 100;
            clipOffset = (Length2)((float)imageSize * (float)percent) / 100;

            // Steps clipOffset up by whole images until it reaches offset, then subtracts, leaving
            // where the image is entered at the box's start. Example: size 200, image 30, 50
            // percent: offset 100, clipOffset 15 grows to 105, giving 5; box point 100 then shows
            // image point 15.
            if (offset >= clipOffset)
            {
                while (clipOffset < offset)
                {
                    clipOffset = clipOffset + imageSize;
                }

                clipOffset = clipOffset - offset;
            }
            else
            {
                // Image larger than the box: clipOffset minus offset is the part cut off at the
                // start. Example: size 20, image 30, 50 percent gives 15 - 10 = 5.
                clipOffset = clipOffset - offset;
            }
        }
        else if (offset < Length2.Zero)
        {
            // Negative fixed offset: the image is shifted left, so its magnitude, reduced by whole
            // image sizes, is how far into the image the box starts. Example: -40 with image 30
            // gives 10.
            offset = -offset;
            while (offset > imageSize)
            {
                offset = offset - imageSize;
            }
            clipOffset = offset;
        }
        else
        {
            while (offset > imageSize) offset = offset - imageSize;
            // Positive fixed offset: after reducing by whole images, the box starts at imageSize
            // minus offset into the tile to its left. Example: 40 with image 30 reduces to 10 and
            // gives 20.
            clipOffset = imageSize - offset;
        }
    }

    // Draws a background that repeats in both directions.
    private void DrawRepeated(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Position is computed and tiles are painted only while isInlineBackgroundProcessDone is
        // false; otherwise the offsets saved by the previous call are loaded into clipX and clipY.
        Length2 imageWidth = (Length2)(imageData.Width * .75f);
        Length2 imageHeight = (Length2)(imageData.Height * .75f);

        Length2 positionY = style.Background.OffsetY;
        Length2 positionX = style.Background.OffsetX;

        Length2 clipX = Length2.Zero;
        Length2 clipY = Length2.Zero;

        if (!this.isInlineBackgroundProcessDone)
        {
            // The element's full width, counted down by progressStep at the end of each call.
            this.remainingProgress = width;

            // computes the offsets for the box size
            this.ComputeAxisOffset(ref width, ref imageWidth, ref positionX, ref positionX, ref clipX, style.Background.Position.XUnit);
            // positionX and positionY serve as both position and output offset here, and clipX and
            // clipY receive the source offsets that PaintTiles starts from.
            this.ComputeAxisOffset(ref height, ref imageHeight, ref positionY, ref positionY, ref clipY, style.Background.Position.YUnit);

            // Block elements never set the flag here, so each block call recomputes its position.
            if (!this.isBlockElementResource)
            {
                isInlineBackgroundProcessDone = true;
            }

            this.PaintTiles(canvas, clipX, clipY, x, y, width, height);
        }
        else
        {
            clipX = offsetX;
            clipY = offsetY;
        }

        // Inline elements save the offsets for the next fragment, reduced by one image size when
        // they reach it.
        if (!this.IsBlockElementResource)
        {
            offsetX = clipX;
            offsetY = clipY;

            if (offsetX >= imageWidth)
            {
                offsetX = offsetX - imageWidth;
            }

            if (offsetY >= imageHeight)
            {
                offsetY = offsetY - imageHeight;
            }
        }

        // Example: width 100 and progressStep 40 leave 60, 20 and then -20; at or below 0.01 the
        // flag clears, so the next call starts a new element.
        remainingProgress = remainingProgress - progressStep;

        if (remainingProgress <= (Length2)0.01)
        {
            isInlineBackgroundProcessDone = false;
        }
    }

    /// <summary>
    /// Paints only a Specified position, the type ResolvePosition leaves for both dispatchers.
    /// </summary>
    private void DrawRepeatBoth(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        if (style.Background.PositionType == BackgroundPositionKind.Specified)
        {
            this.DrawRepeated(canvas, x, y, width, height);
        }
    }

    // Draws a background that repeats horizontally at a given position.
    private void DrawRepeatXPositioned(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Repeats along x only: the vertical position places one band of image rows, and the
        // horizontal offset picks where each row enters the image.
        Length2 imageWidth = (Length2)(imageData.Width * .75f);
        Length2 imageHeight = (Length2)(imageData.Height * .75f);
        Length2 sliceWidth = imageWidth;
        Length2 sliceHeight = imageHeight;

        Length2 clipX = Length2.Zero;
        Length2 clipY = Length2.Zero;

        Length2 positionY = style.Background.OffsetY;
        Length2 positionX = style.Background.OffsetX;

        // cleared when the offset leaves nothing of the image to draw.
        bool canDraw = true;

        if (!this.isInlineBackgroundProcessDone)
        {
            this.remainingProgress = width;

            // For Percent, OffsetY is a percentage: the box point and the image point at that
            // percentage are computed and their difference kept so the two points line up.
            // Example: height 100, image 30, 50 percent gives 50 and 15, leaving positionY 35 and
            // clipY 0.
            if (style.Background.Position.YUnit == LengthUnit.Percent)
            {
                // computes yOffset before subtracting from new height
                positionY = (Length2)((float)height * (float)style.Background.OffsetY) / 100;
                clipY = (Length2)((float)sliceHeight * (float)style.Background.OffsetY) / 100;

                if (positionY >= clipY)
                {
                    positionY = positionY - clipY;
                    clipY = Length2.Zero;
                }
                else
                {
                    positionY = clipY - positionY;
                }
            }

            // Non-negative: the band moves down by positionY and starts at the image's top; with
            // the example above y moves down 35.
            if (positionY >= clipY)
            {
                positionY = positionY - clipY;
                clipY = Length2.Zero;

                y = y + positionY;
            }
            else
            {
                // A negative fixed offset pushes the top of the image above the box; adding one
                // image height gives how much is still visible, and clipY the rows hidden above.
                // Example: -10 with image 30 gives positionY 20 and clipY 10. If even that is
                // negative, nothing is drawn.
                if (positionY < Length2.Zero)
                {
                    positionY = positionY + imageHeight;
                }

                if (positionY < Length2.Zero)
                {
                    canDraw = false;
                }
                else if (positionY > Length2.Zero)
                {
                    clipY = imageHeight - positionY;
                }
                else
                {
                    clipY = positionY;
                }
            }

            // process x axis background calculations
            if (canDraw)
            {
                // Same percentage step for x; after it positionX is the box distance to the
                // aligned point.
                if (style.Background.Position.XUnit == LengthUnit.Percent)
                {
                    // computes xOffset before subtracting from new width
                    positionX = (Length2)((float)width * (float)style.Background.OffsetX) / 100;
                    clipX = (Length2)((float)sliceWidth * (float)style.Background.OffsetX) / 100;

                    if (positionX >= clipX)
                    {
                        positionX = positionX - clipX;
                        clipX = Length2.Zero;
                    }
                    else
                    {
                        positionX = clipX - positionX;
                    }
                }

                // As in ComputeAxisOffset, whole image widths are added to clipX until it passes
                // positionX, and the excess is the source column at the box's left edge. Example:
                // width 200, image 30, 50 percent: positionX 85 and clipX 0 give 90 - 85 = 5.
                if (positionX >= clipX)
                {
                    while (clipX < positionX)
                    {
                        clipX = clipX + imageWidth;
                    }

                    clipX = clipX - positionX;
                }
                else
                {
                    // Negative offsets are first raised by whole image widths; example: -40 with
                    // image 30 becomes 20, giving clipX 10.
                    while (positionX < Length2.Zero)
                    {
                        positionX = positionX + imageWidth;
                    }

                    clipX = imageWidth - positionX;
                }
            }

            // Set whether the element is block or inline, unlike DrawRepeated.
            this.isInlineBackgroundProcessDone = true;
        }
        else
        {
            clipX = offsetX;
            clipY = offsetY;
        }

        if (canDraw)
        {
            // The band's height: cut to the box when the image is taller, otherwise the image rows
            // below clipY, limited to what remains of the box under positionY.
            if (sliceHeight > height)
            {
                sliceHeight = height;
            }
            else
            {
                sliceHeight = sliceHeight - clipY;

                if (sliceHeight > height - positionY)
                {
                    sliceHeight = height - positionY;
                }
            }
        }

        if (!this.isBlockElementResource)
        {
            // Inline fragments cover only their own width, so the tiling stops at the fragment's
            // right edge.
            width = progressStep;
        }

        if (canDraw)
        {
            // The band height is passed as the area height so PaintTiles covers that strip rather
            // than the whole box.
            this.PaintTiles(canvas, clipX, clipY, x, y, width, sliceHeight);
        }

        if (!this.IsBlockElementResource)
        {
            offsetX = clipX;
            offsetY = clipY;

            if (offsetX >= imageWidth)
            {
                offsetX = offsetX - imageWidth;
            }

            if (offsetY >= imageHeight)
            {
                offsetY = offsetY - imageHeight;
            }
        }

        remainingProgress = remainingProgress - progressStep;

        if (remainingProgress <= (Length2)0.01)
        {
            isInlineBackgroundProcessDone = false;
        }
    }

    private void DrawRepeatX(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Paints only for Specified or Custom position types, both through the same routine.
        BackgroundPositionKind positionType = style.Background.PositionType;
        switch (positionType)
        {
            case BackgroundPositionKind.Specified:
                DrawRepeatXPositioned(canvas, x, y, width, height);
                break;
            case BackgroundPositionKind.Custom:
                DrawRepeatXPositioned(canvas, x, y, width, height);
                break;
        }
    }

    // Draws a background that repeats vertically at a given position.
    private void DrawRepeatYPositioned(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Mirror of DrawRepeatXPositioned with the axes swapped: the horizontal position places
        // one column of the image and the vertical offset chooses where each tile enters the
        // image.
        Length2 imageWidth = (Length2)(imageData.Width * .75f);
        Length2 imageHeight = (Length2)(imageData.Height * .75f);
        Length2 sliceWidth = imageWidth;
        Length2 sliceHeight = imageHeight;

        Length2 clipX = Length2.Zero;
        Length2 clipY = Length2.Zero;

        Length2 positionY = style.Background.OffsetY;
        Length2 positionX = style.Background.OffsetX;

        // cleared when the offset leaves nothing of the image to draw.
        bool canDraw = true;

        if (!this.isInlineBackgroundProcessDone)
        {
            this.remainingProgress = width;

            // process x axis background calculations
            if (style.Background.Position.XUnit == LengthUnit.Percent)
            {
                // computes xOffset before subtracting from new width
                positionX = (Length2)((float)width * (float)style.Background.OffsetX) / 100;
                clipX = (Length2)((float)sliceWidth * (float)style.Background.OffsetX) / 100;

                if (positionX >= clipX)
                {
                    positionX = positionX - clipX;
                    clipX = Length2.Zero;
                }
                else
                {
                    positionX = clipX - positionX;
                }
            }

            // Non-negative: the column moves right by positionX and starts at the image's left
            // edge; a negative fixed offset is raised by one image width, with clipX as the
            // columns hidden to the left.
            if (positionX >= clipX)
            {
                positionX = positionX - clipX;
                clipX = Length2.Zero;

                x = x + positionX;
            }
            else
            {
                if (positionX < Length2.Zero)
                {
                    positionX = positionX + imageWidth;
                }

                if (positionX < Length2.Zero)
                {
                    canDraw = false;
                }
                else if (positionX > Length2.Zero)
                {
                    clipX = imageWidth - positionX;
                }
                else
                {
                    clipX = positionX;
                }
            }

            if (canDraw)
            {
                // process y axis background calculations
                if (style.Background.Position.YUnit == LengthUnit.Percent)
                {
                    // computes yOffset before subtracting from new height
                    positionY = (Length2)((float)height * (float)style.Background.OffsetY) / 100;
                    clipY = (Length2)((float)sliceHeight * (float)style.Background.OffsetY) / 100;

                    if (positionY >= clipY)
                    {
                        positionY = positionY - clipY;
                        clipY = Length2.Zero;
                    }
                    else
                    {
                        positionY = clipY - positionY;
                    }
                }

                // Tiles repeat downwards, so clipY is reduced to the source row at the box's top
                // edge the same way clipX is in DrawRepeatXPositioned.
                if (positionY >= clipY)
                {
                    while (clipY < positionY)
                    {
                        clipY = clipY + imageHeight;
                    }

                    clipY = clipY - positionY;
                }
                else
                {
                    while (positionY < Length2.Zero)
                    {
                        positionY = positionY + imageHeight;
                    }

                    clipY = imageHeight - positionY;
                }
            }

            if (canDraw)
            {
                // Column width: the box width when the image is wider, otherwise the image columns
                // right of clipX. This is computed only on the first call; later fragments keep
                // the full image width.
                if (sliceWidth > width)
                {
                    sliceWidth = width;
                }
                else
                {
                    sliceWidth = sliceWidth - clipX;
                }
            }

            // Set for block and inline elements alike.
            this.isInlineBackgroundProcessDone = true;
        }
        else
        {
            clipX = offsetX;
            clipY = offsetY;
        }

        if (canDraw)
        {
            // Unlike DrawRepeatXPositioned, the width passed on is not replaced by progressStep.
            this.PaintTiles(canvas, clipX, clipY, x, y, sliceWidth, height);
        }

        if (!this.IsBlockElementResource)
        {
            offsetX = clipX;
            offsetY = clipY;

            if (offsetX >= imageWidth)
            {
                offsetX = offsetX - imageWidth;
            }

            if (offsetY >= imageHeight)
            {
                offsetY = offsetY - imageHeight;
            }
        }

        remainingProgress = remainingProgress - progressStep;

        if (remainingProgress <= (Length2)0.01)
        {
            isInlineBackgroundProcessDone = false;
        }
    }

    private void DrawRepeatY(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Paints only a Specified position type.
        if (style.Background.PositionType == BackgroundPositionKind.Specified)
        {
            this.DrawRepeatYPositioned(canvas, x, y, width, height);
        }
    }

    // Draws a single, non-repeated image clipped to the box.
    private void DrawNoRepeat(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // If a background position was not set,
        // draw a full background.
        Length2 imageWidth = (Length2)(imageData.Width * .75f);
        Length2 imageHeight = (Length2)(imageData.Height * .75f);

        // Starts from a slice of the whole image at the origin; the branches below may replace it
        // with a cut-down slice.
        ImageClipData slice = this.CreateImageSlice(Length2.Zero, Length2.Zero, imageWidth, imageHeight);
        Length2 sliceWidth = imageWidth;
        Length2 sliceHeight = imageHeight;

        Length2 positionX = Length2.Zero, positionY = Length2.Zero;

        // With a Specified type the image is placed once at its position and cut to the box on the
        // sides where it would overflow.
        if (style.Background.PositionType == BackgroundPositionKind.Specified)
        {
            Length2 clipX = Length2.Zero;
            Length2 clipY = Length2.Zero;
            Length2 boxOffsetX = Length2.Zero;
            Length2 boxOffsetY = Length2.Zero;

            positionY = style.Background.OffsetY;
            positionX = style.Background.OffsetX;

            // cache new width and height values
            sliceWidth = imageWidth;
            sliceHeight = imageHeight;

            // For Percent units the box point and the image point at the percentage are computed;
            // for fixed units both stay zero and the position keeps the raw offset.
            this.ComputePercentOffsets(ref boxOffsetX, ref boxOffsetY, style.Background.Position.XUnit, style.Background.Position.YUnit, width, height);
            this.ComputePercentOffsets(ref clipX, ref clipY, style.Background.Position.XUnit, style.Background.Position.YUnit, imageWidth, imageHeight);

            // Aligns the percentage point of the image with the same point of the box. Example:
            // box width 200, image 30, 50 percent: 100 - 15 = 85, so x moves right 85 and the
            // slice keeps its 30.
            if (style.Background.Position.YUnit == LengthUnit.Percent)
            {
                positionY = boxOffsetY - clipY;
            }
            if (style.Background.Position.XUnit == LengthUnit.Percent)
            {
                positionX = boxOffsetX - clipX;
            }

            // An offset past the box's right edge skips this block, leaving the full image width
            // and clipX as computed above.
            if (positionX <= width)
            {
                if (positionX < Length2.Zero)
                {
                    // Example: positionX -10 with image 30 leaves 20 visible, starting 10 into the
                    // image.
                    sliceWidth = positionX + imageWidth;
                    clipX = imageWidth - sliceWidth;

                    // ensure that the new width is not greater than the one specified in the css
                    if (sliceWidth > width)
                    {
                        sliceWidth = width;
                    }
                }
                // new x is positive
                else
                {
                    // this has the effect of shifting the image to the right.
                    x = x + positionX;

                    // so, shrink the width to accommodate the shift
                    sliceWidth = width - positionX;

                    // ensure that the new width is not greater than the size of the image
                    if (sliceWidth > imageWidth)
                    {
                        sliceWidth = imageWidth;
                    }

                    clipX = Length2.Zero;
                }
            }

            // Same rules vertically, shifting y down for a positive offset or clipping rows off
            // the top for a negative one.
            if (positionY <= height)
            {
                // new y is negative
                if (positionY < Length2.Zero)
                {
                    // new height = the image's height augmented by the negative y
                    sliceHeight = positionY + imageHeight;
                    clipY = imageHeight - sliceHeight;

                    // ensure that the new height is not greater than the one specified in css
                    if (sliceHeight > height)
                    {
                        sliceHeight = height;
                    }
                }
                // new y is positive
                else
                {
                    // this has the effect of shifting the image down by the positive amount of y
                    y = y + positionY;

                    // so, shrink the height accordingly
                    sliceHeight = height - positionY;

                    // ensure that the new height is not greater than the size of the image
                    if (sliceHeight > imageHeight)
                    {
                        sliceHeight = imageHeight;
                    }

                    clipY = Length2.Zero;
                }
            }

            slice = this.CreateImageSlice(clipX, clipY, sliceWidth, sliceHeight);
        }
        else if (imageHeight > height || imageWidth > width)
        {
            // The box is smaller than the image on at least one axis: the slice is cut to the box
            // on that axis.
            if (imageWidth > width)
            {
                sliceWidth = width;
            }
            else
            {
                sliceWidth = imageWidth;
            }

            if (imageHeight > height)
            {
                sliceHeight = height;
            }
            else
            {
                sliceHeight = imageHeight;
            }

            // The slice is replaced only when both its width and the box height exceed one point;
            // otherwise the full-image slice from above is drawn.
            if (sliceWidth > (Length2)1f && height > (Length2)1f)
            {
                slice = CreateImageSlice(Length2.Zero, Length2.Zero, sliceWidth, height);
            }
        }

        if (slice != null)
        {
            DrawTile(canvas, slice, x, y);
        }
    }

    // Draws the background of an inline element.
    private void DrawInlineBackground(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Same dispatch as DrawBlockBackground except that Repeat goes to DrawInlineRepeat, which
        // continues the pattern across fragments, and no image is marked small.
        if (this.imageData != null)
        {
            canvas.SetGraphicsMode();

            this.ResolvePosition();

            switch (style.Background.Repeat)
            {
                case BackgroundRepeatKind.Repeat:
                    this.DrawInlineRepeat(canvas, x, y, width, height);
                    break;
                case BackgroundRepeatKind.NoRepeat:
                    this.DrawNoRepeat(canvas, x, y, width, height);
                    break;
                case BackgroundRepeatKind.RepeatX:
                    this.DrawRepeatX(canvas, x, y, width, height);
                    break;
                case BackgroundRepeatKind.RepeatY:
                    this.DrawRepeatY(canvas, x, y, width, height);
                    break;
                default:
                    this.DrawRepeatBoth(canvas, x, y, width, height);
                    break;
            }
        }
    }

    private void DrawInlineRepeat(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Paints only a Specified position type, which ResolvePosition sets before the dispatchers
        // call in.
        if (style.Background.PositionType == BackgroundPositionKind.Specified)
        {
            DrawInlineRepeatPositioned(canvas, x, y, width, height);
        }
    }

    private void DrawInlineRepeatPositioned(ContentCanvas canvas, Length2 x, Length2 y, Length2 width, Length2 height)
    {
        // Tiles both axes for one fragment of an inline element. The first fragment computes the
        // source offsets from the position; later fragments start from offsetX and offsetY. A
        // fragment wider than the image is drawn as a first piece plus rows from DrawTileRow, a
        // narrower one as one or two pieces.
        Length2 imageWidth = (Length2)(imageData.Width * .75f);
        Length2 imageHeight = (Length2)(imageData.Height * .75f);
        ImageClipData slice;

        Length2 sliceWidth = imageWidth;
        Length2 sliceHeight = imageHeight;

        Length2 positionY = style.Background.OffsetY;
        Length2 positionX = style.Background.OffsetX;
        // Starting values for axes whose unit is not Percent, since ComputePercentOffsets only
        // overwrites Percent axes.
        Length2 boxOffsetX = height;
        Length2 boxOffsetY = width;

        if (!this.isInlineBackgroundProcessDone)
        {
            this.remainingProgress = width;

            // boxOffsetX and boxOffsetY become the percentage points in the box, positionX and
            // positionY the same points in the image.
            this.ComputePercentOffsets(ref boxOffsetX, ref boxOffsetY, style.Background.Position.XUnit, style.Background.Position.YUnit, width, height);
            this.ComputePercentOffsets(ref positionX, ref positionY, style.Background.Position.XUnit, style.Background.Position.YUnit, imageWidth, imageHeight);

            // path of repetitions when the destination is wider than the image.
            if (width > imageWidth)
            {
                // get the left side of the widest clipping rectangle.
                Length2 sourceX = positionX, sourceY = positionY;

                // Same alignment as ComputeAxisOffset: whole images are added until the image
                // point reaches the box point, and the excess is the source column at the
                // fragment's left edge. Example: box 200, image 30, 50 percent: 15 grows to 105,
                // giving sourceX 5.
                while (sourceX < boxOffsetX)
                {
                    sourceX = sourceX + imageWidth;
                }
                sourceX = sourceX - boxOffsetX;

                // Kept so later rows restart at the same source column as the first.
                Length2 startSourceX = sourceX;

                while (sourceY < boxOffsetY)
                {
                    sourceY = sourceY + imageHeight;
                }
                sourceY = sourceY - boxOffsetY;

                //cache this
                Length2 totalWidth = progressStep;
                //cache this
                Length2 totalHeight = height;

                // A box shorter than the image needs one row cut to the box height; otherwise the
                // first row holds the image rows below sourceY. Rows span progressStep, the
                // fragment's own width.
                if (height < imageHeight)
                {
                    sliceHeight = height;
                }
                else
                {
                    sliceHeight = imageHeight - sourceY;
                }

                // The first piece runs from sourceX to the image's right edge.
                sliceWidth = imageWidth - sourceX;

                slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

                //draw first piece
                if (slice != null)
                {
                    DrawTile(canvas, slice, x, y);
                }

                Length2 remainingWidth, remainingHeight;
                Length2 rowX = x;
                Length2 rowY = y;

                // What the rows still have to cover after the first piece.
                remainingWidth = totalWidth - sliceWidth;
                remainingHeight = totalHeight - sliceHeight;

                Length2 rowSourceX = Length2.Zero;
                Length2 rowSourceY = sourceY;

                int rowCount = 0;

                // One row only: the rest starts right of the first piece, so isRowStart is true
                // and DrawTileRow does not shift x again. The caller's sourceX receives the final
                // tile's width through lastWidth.
                if (remainingHeight == Length2.Zero)
                {
                    rowX = x + sliceWidth;

                    //draw the rest of the only row
                    this.DrawTileRow(canvas, imageWidth, ref slice, sliceWidth, sliceHeight, remainingWidth, rowX, ref rowY, rowSourceX, ref rowSourceY, true, ref sourceX);
                }

                // If we have more clipping region, lay it down.
                while (remainingHeight != Length2.Zero)
                {
                    // The first pass finishes the top row: isRowStart false makes DrawTileRow step
                    // right by the first piece's width before drawing. remainingHeight is not
                    // reduced on this pass, so the loop goes on to the next rows.
                    if (rowCount++ == 0)
                    {
                        //draw the rest of the top row
                        this.DrawTileRow(canvas, imageWidth, ref slice, sliceWidth, sliceHeight, remainingWidth, rowX, ref rowY, rowSourceX, ref rowSourceY, false, ref sourceX);
                    }
                    else
                    {
                        //reset x offset values for new row
                        remainingWidth = totalWidth;
                        rowX = x;

                        // The new row goes below the previous one by the previous row's height,
                        // before sliceHeight is recomputed below.
                        rowY = rowY + sliceHeight;

                        rowSourceX = startSourceX;
                        // The source row advances by the same height and wraps to the image's top
                        // when it reaches the image height exactly.
                        rowSourceY = rowSourceY + sliceHeight;

                        //rebase the height if over the edge
                        if (rowSourceY == imageHeight)
                        {
                            rowSourceY = Length2.Zero;
                        }

                        // Each later row is a full image height, cut to what remains; since the
                        // last row takes exactly remainingHeight, the loop ends at zero. Example:
                        // height 70, image 30, sourceY 10: rows of 20, 30 and 20.
                        sliceHeight = sliceHeight + imageHeight;

                        if (sliceHeight > imageHeight)
                        {
                            sliceHeight = imageHeight;
                        }

                        //if its almost over, limit the height
                        if (sliceHeight >= remainingHeight)
                        {
                            sliceHeight = remainingHeight;
                        }

                        this.DrawTileRow(canvas, imageWidth, ref slice, sliceWidth, sliceHeight, remainingWidth, rowX, ref rowY, rowSourceX, ref rowSourceY, true, ref sourceX);
                        remainingHeight = remainingHeight - sliceHeight;
                    }
                }
                // Saved for the next fragment: sourceX now holds the width of the last tile drawn,
                // from DrawTileRow's lastWidth, and sourceY the first row's source offset.
                this.offsetX = sourceX;
                this.offsetY = sourceY;
                // Set only on this wide path; the narrow path below leaves the flag as it was.
                this.isInlineBackgroundProcessDone = true;
            }
            else
            {
                // Fragment no wider than the image: the same alignment gives the source point, and
                // one tile of the fragment's width is drawn.
                Length2 sourceX = positionX, sourceY = positionY;

                while (sourceX < boxOffsetX)
                {
                    sourceX = sourceX + imageWidth;
                }
                sourceX = sourceX - boxOffsetX;

                while (sourceY < boxOffsetY)
                {
                    sourceY = sourceY + imageHeight;
                }
                sourceY = sourceY - boxOffsetY;

                if (height < imageHeight)
                {
                    sliceHeight = height;
                }
                else
                {
                    sliceHeight = imageHeight - sourceY;
                }

                sliceWidth = width;

                slice = CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

                DrawTile(canvas, slice, x, y);
            }
        }
        else
        {
            // Later fragments: the source offsets saved by the previous fragment take the place of
            // the position.
            positionX = offsetX;
            positionY = offsetY;
            //if the destination size is bigger than the image
            if (width > imageWidth)
            {
                // get the left side of the widest clipping rectangle.
                Length2 sourceX = positionX, sourceY = positionY;
                // Same row layout as on the first fragment, but without the alignment step.
                Length2 startSourceX = sourceX;

                //cache this
                Length2 totalWidth = progressStep;
                //cache this
                Length2 totalHeight = height;

                if (height < imageHeight)
                {
                    sliceHeight = height;
                }
                else
                {
                    sliceHeight = imageHeight - sourceY;
                }

                sliceWidth = imageWidth - sourceX;

                slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

                //draw first piece
                if (slice != null)
                {
                    DrawTile(canvas, slice, x, y);
                }

                Length2 remainingWidth, remainingHeight;
                Length2 rowX = x;
                Length2 rowY = y;

                Length2 rowSourceX = Length2.Zero;
                Length2 rowSourceY = sourceY;

                remainingWidth = totalWidth - sliceWidth;
                remainingHeight = totalHeight - sliceHeight;

                int rowCount = 0;

                if (remainingHeight == Length2.Zero)
                {
                    rowX = x + sliceWidth;

                    //draw the rest of the only row
                    this.DrawTileRow(canvas, imageWidth, ref slice, sliceWidth, sliceHeight, remainingWidth, rowX, ref rowY, rowSourceX, ref rowSourceY, true, ref sourceX);
                }

                // if we have more clipping region, lay it down
                while (remainingHeight != Length2.Zero)
                {
                    if (rowCount++ == 0)
                    {
                        //draw the rest of the top row
                        this.DrawTileRow(canvas, imageWidth, ref slice, sliceWidth, sliceHeight, remainingWidth, rowX, ref rowY, rowSourceX, ref rowSourceY, false, ref sourceX);
                    }
                    else
                    {
                        //reset x offset values for new row
                        remainingWidth = totalWidth;
                        rowX = x;

                        rowY = rowY + sliceHeight;

                        rowSourceX = startSourceX;
                        rowSourceY = rowSourceY + sliceHeight;

                        //rebase the height if over the edge
                        if (rowSourceY == imageHeight)
                        {
                            rowSourceY = Length2.Zero;
                        }

                        sliceHeight = sliceHeight + imageHeight;

                        if (sliceHeight > imageHeight)
                        {
                            sliceHeight = imageHeight;
                        }

                        //if its almost over, limit the height
                        if (sliceHeight >= remainingHeight)
                        {
                            sliceHeight = remainingHeight;
                        }

                        this.DrawTileRow(canvas, imageWidth, ref slice, sliceWidth, sliceHeight, remainingWidth, rowX, ref rowY, rowSourceX, ref rowSourceY, true, ref sourceX);
                        remainingHeight = remainingHeight - sliceHeight;
                    }
                }
                // Saved for the following fragment, as on the first fragment's wide path.
                this.offsetX = sourceX;
                this.offsetY = sourceY;
            }
            else
            {
                // Narrow later fragment: if the source point plus the fragment width stays within
                // the image, one tile is enough; otherwise the tile to the image's right edge is
                // followed by the remainder from the image's left edge. Example: image 30, sourceX
                // 20, width 25: 45 exceeds 30, so a 10-wide tile is drawn, the loop test 10 + 30
                // <= 25 fails, x moves 10 and the last tile is 25 - 10 = 15 wide from source 0.
                Length2 sourceX = positionX;
                Length2 sourceY = positionY;

                if (height < imageHeight)
                {
                    sliceHeight = height;
                }
                else
                {
                    sliceHeight = imageHeight - sourceY;
                }

                // Rounding to a whole point means a sum such as 30.3 counts as 30 and takes the
                // one-tile path.
                Length2 rightEdge = (Length2)Math.Round((double)(float)(sourceX + width));

                if (rightEdge <= imageWidth)
                {
                    sliceWidth = width;

                    slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

                    DrawTile(canvas, slice, x, y);
                }
                else
                {
                    sliceWidth = imageWidth - sourceX;

                    slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);

                    DrawTile(canvas, slice, x, y);
                    sourceX = Length2.Zero;
                    while (sliceWidth + imageWidth <= width)
                    {
                        x = x + sliceWidth;
                        sliceWidth = sliceWidth + imageWidth;

                        slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);
                        DrawTile(canvas, slice, x, y);
                    }
                    x = x + sliceWidth;
                    if (sliceWidth + imageWidth > width)
                    {
                        sliceWidth = width - sliceWidth;
                    }

                    slice = this.CreateImageSlice(sourceX, sourceY, sliceWidth, sliceHeight);
                    DrawTile(canvas, slice, x, y);
                }
            }
        }

        // Counts this fragment off the element's width; once it is used up, the next call starts a
        // new element.
        remainingProgress = remainingProgress - progressStep;

        if (remainingProgress <= (Length2)0.01)
        {
            isInlineBackgroundProcessDone = false;
        }
    }

    /// <summary>
    /// Describes a region of the image, starting at clipX and clipY inside it and width by height
    /// in points; DrawTile reads the clip start and size from it to place and clip the draw.
    /// </summary>
    internal ImageClipData CreateImageSlice(Length2 clipX, Length2 clipY, Length2 width, Length2 height)
    {
        return new ImageClipData(imageData, clipX, clipY, width, height);
    }

    /// <summary>
    /// The fragment width must be set before painting a fragment, since the repeat routines
    /// subtract it from remainingProgress and the inline paths paint that width.
    /// </summary>
    internal void SetProgressStep(Length2 step)
    {
        progressStep = step;
    }
}
