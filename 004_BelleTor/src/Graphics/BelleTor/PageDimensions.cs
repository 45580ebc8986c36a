/*
 * Holds a page's geometry and writes its boxes into the page dictionary. PageDimensions keeps one
 * edge and one body, writes the edge as a media box anchored at the origin and the body as an art
 * box when the two differ, and refuses the other boxes. AutoPageDimensions keeps media, crop,
 * bleed, trim and art boxes plus four margins and a rotation; UpdateBounds derives its edge and
 * body from the crop box, swapping axes at 90 and 270, and caches the y origins that the anchored
 * lookups read. SetRotation reruns UpdateBounds, but some margin and edge changes rerun only
 * UpdateOrigins, so edge and body keep their last computed bounds until UpdateBounds runs again.
 */
using System;
using Core.BelleTor.IO;
using BelleTor.PageElements;

namespace Graphics.BelleTor
{
	/// <summary>
	/// Layout coordinates are read against the rotated edge and body, while Draw writes the boxes
	/// unrotated, so a rotated page keeps its boxes and only its content is turned.
	/// </summary>
	internal class AutoPageDimensions : PageDimensions
	{
		private static byte[] MediaBoxName;

		private static byte[] CropBoxName;

		private static byte[] BleedBoxName;

		private static byte[] TrimBoxName;

		private static byte[] ArtBoxName;

		private const float DefaultMargins = 50f;

		private const PageOrientation DefaultOrientation = PageOrientation.Portrait;

		/// <summary>
		/// Quarter turns in degrees; it starts at 0, and SetRotation lets in only 0, 90, 180 or
		/// 270.
		/// </summary>
		private int rotation;

		private ObservedPageBox media;

		/// <summary>
		/// The box that UpdateBounds turns into edge and body, and the one that Width and Height
		/// read and set.
		/// </summary>
		private CropBoxSettings crop;

		private InheritedCropBox bleed;

		private InheritedCropBox trim;

		private InheritedCropBox art;

		/// <summary>
		/// Margins are measured inward from the rotated edge; marginTop and marginBottom also feed
		/// the cached origins.
		/// </summary>
		private float marginLeft;

		private float marginTop;

		private float marginRight;

		private float marginBottom;

		/// <summary>
		/// Typed views of the base class's Edge and Body, kept so that SetBounds can be called on
		/// them without casting.
		/// </summary>
		private PageEdge edge;

		private PageBody body;

		/// <summary>
		/// Cached by UpdateOrigins as the PDF y of the body's top (edge.Bottom - marginTop) and of
		/// its bottom side (edge.Top + marginBottom); the anchored GetPdfY reads them.
		/// </summary>
		private float topOriginY;

		private float bottomOriginY;

		public AutoPageDimensions(PageSize size)
			: this(size, PageOrientation.Portrait, 50f)
		{
		}

		public AutoPageDimensions(PageSize size, PageOrientation orientation)
			: this(size, orientation, 50f)
		{
		}

		public AutoPageDimensions(PageSize size, float margins)
			: this(size, PageOrientation.Portrait, margins)
		{
		}

		public AutoPageDimensions(PageSize size, PageOrientation orientation, float margins)
			: base(new PageEdge(), new PageBody())
		{
			// Edge and body are attached before any box exists. UpdateBounds runs last because it
			// reads the crop box and the four margins set here.
			edge = (PageEdge)Edge;
			edge.Attach(this);
			body = (PageBody)Body;
			body.Attach(this);
			// All four margins take the one value; the shorter constructors pass 50 points.
			marginLeft = (marginTop = (marginRight = (marginBottom = margins)));
			media = new ObservedPageBox(this, size, orientation);
			crop = new CropBoxSettings(this);
			bleed = new InheritedCropBox(this);
			trim = new InheritedCropBox(this);
			art = new InheritedCropBox(this);
			UpdateBounds();
		}

		public AutoPageDimensions(float width, float height)
			: this(width, height, 50f)
		{
		}

		public AutoPageDimensions(float width, float height, float margins)
			: base(new PageEdge(), new PageBody())
		{
			edge = (PageEdge)Edge;
			edge.Attach(this);
			body = (PageBody)Body;
			body.Attach(this);
			marginLeft = (marginTop = (marginRight = (marginBottom = margins)));
			media = new ObservedPageBox(this, width, height);
			crop = new CropBoxSettings(this);
			bleed = new InheritedCropBox(this);
			trim = new InheritedCropBox(this);
			art = new InheritedCropBox(this);
			UpdateBounds();
		}

		internal AutoPageDimensions(Dimensions2 mediaBox, Dimensions2 cropBox, Dimensions2 trimBox, Dimensions2 bleedBox, Dimensions2 artBox)
			: base(new PageEdge(), new PageBody())
		{
			edge = (PageEdge)Edge;
			edge.Attach(this);
			body = (PageBody)Body;
			body.Attach(this);
			// Boxes read from an existing page get zero margins. Each optional box that is null is
			// built from this page alone rather than from given bounds.
			marginLeft = (marginTop = (marginRight = (marginBottom = 0f)));
			media = new ObservedPageBox(this, mediaBox);
			if (cropBox == null)
			{
				crop = new CropBoxSettings(this);
			}
			else
			{
				crop = new CropBoxSettings(this, cropBox);
			}
			if (bleedBox == null)
			{
				bleed = new InheritedCropBox(this);
			}
			else
			{
				bleed = new InheritedCropBox(this, bleedBox);
			}
			if (trimBox == null)
			{
				trim = new InheritedCropBox(this);
			}
			else
			{
				trim = new InheritedCropBox(this, trimBox);
			}
			if (artBox == null)
			{
				art = new InheritedCropBox(this);
			}
			else
			{
				art = new InheritedCropBox(this, artBox);
			}
			UpdateBounds();
		}

		public override Dimensions2 MediaBox
		{
			get
			{
				return media;
			}
		}

		public override BoxBase CropBox
		{
			get
			{
				return crop;
			}
		}

		public override BoxBase BleedBox
		{
			get
			{
				return bleed;
			}
		}

		public override BoxBase TrimBox
		{
			get
			{
				return trim;
			}
		}

		public override BoxBase ArtBox
		{
			get
			{
				return art;
			}
		}

		/// <summary>
		/// Width and Height come from the crop box, not from the rotated edge, so at 90 or 270 they
		/// are not swapped; setting them changes the crop box.
		/// </summary>
		public override float Width
		{
			get
			{
				return crop.Width;
			}
			set
			{
				crop.Width = value;
			}
		}

		public override float Height
		{
			get
			{
				return crop.Height;
			}
			set
			{
				crop.Height = value;
			}
		}

		/// <summary>
		/// Writes the media box every time, then the crop, bleed, trim and art boxes, each only
		/// when it does not inherit. Every array is in unrotated page space, in the order Left,
		/// Top, Right, Bottom.
		/// </summary>
		public override void Draw(PdfWriter writer)
		{
			writer.WriteName(MediaBoxName);
			writer.WriteArrayOpen();
			writer.WriteNumber(media.Left);
			writer.WriteNumber(media.Top);
			writer.WriteNumber(media.Right);
			writer.WriteNumber(media.Bottom);
			writer.WriteArrayClose();
			if (!crop.Inherit)
			{
				writer.WriteName(CropBoxName);
				writer.WriteArrayOpen();
				writer.WriteNumber(crop.Left);
				writer.WriteNumber(crop.Top);
				writer.WriteNumber(crop.Right);
				writer.WriteNumber(crop.Bottom);
				writer.WriteArrayClose();
			}
			if (!bleed.Inherit)
			{
				writer.WriteName(BleedBoxName);
				writer.WriteArrayOpen();
				writer.WriteNumber(bleed.Left);
				writer.WriteNumber(bleed.Top);
				writer.WriteNumber(bleed.Right);
				writer.WriteNumber(bleed.Bottom);
				writer.WriteArrayClose();
			}
			if (!trim.Inherit)
			{
				writer.WriteName(TrimBoxName);
				writer.WriteArrayOpen();
				writer.WriteNumber(trim.Left);
				writer.WriteNumber(trim.Top);
				writer.WriteNumber(trim.Right);
				writer.WriteNumber(trim.Bottom);
				writer.WriteArrayClose();
			}
			if (!art.Inherit)
			{
				writer.WriteName(ArtBoxName);
				writer.WriteArrayOpen();
				writer.WriteNumber(art.Left);
				writer.WriteNumber(art.Top);
				writer.WriteNumber(art.Right);
				writer.WriteNumber(art.Bottom);
				writer.WriteArrayClose();
			}
		}

		public override float GetPdfX(float x)
		{
			return body.Left + x;
		}

		/// <summary>
		/// The low four bits pick the column: 1 is the left side, 2 the centre, and any other value
		/// the right side. ignoreMargins measures from the edge instead of the body. With body 50
		/// to 562 and a centre anchor, x = 10 gives 306 + 10 = 316.
		/// </summary>
		public override float GetPdfX(float x, RelativeAnchor relativeTo, bool ignoreMargins)
		{
			int horizontal = (int)(relativeTo & (RelativeAnchor)15);
			if (horizontal == 1)
			{
				if (ignoreMargins)
				{
					return edge.Left + x;
				}
				return body.Left + x;
			}
			if (horizontal == 2)
			{
				if (ignoreMargins)
				{
					return (edge.Left + edge.Right) / 2f + x;
				}
				return (body.Left + body.Right) / 2f + x;
			}
			if (ignoreMargins)
			{
				return edge.Right + x;
			}
			return body.Right + x;
		}

		/// <summary>
		/// Uses marginTop directly instead of the body: edge.Bottom 792, marginTop 50 and y 100
		/// give 642.
		/// </summary>
		public override float GetPdfY(float y)
		{
			return Edge.Bottom - marginTop - y;
		}

		public override float GetPdfY(float y, RelativeAnchor relativeTo, bool ignoreMargins)
		{
			// When the high four bits are zero, y is measured down from the top; otherwise it is
			// measured from the cached bottom origin or, when margins are ignored, from edge.Top.
			if ((relativeTo & (RelativeAnchor)240) == 0)
			{
				if (ignoreMargins)
				{
					return edge.Bottom - y;
				}
				return topOriginY - y;
			}
			if (ignoreMargins)
			{
				return edge.Top - y;
			}
			return bottomOriginY - y;
		}

		/// <summary>
		/// Maps a point through the page rotation using the rotated edge. At 90 with edge (0, 0,
		/// 792, 612), (100, 50) becomes (612 - 50, 100) = (562, 100). At 270 it becomes (50, 0 +
		/// 792 - 100) = (50, 692). The default arm serves 270, since no other value can be stored.
		/// </summary>
		internal override float ToPdfX(float x, float y)
		{
			return rotation switch
			{
				0 => x, 
				90 => Edge.Bottom + Edge.Top - y, 
				180 => Edge.Left + Edge.Right - x, 
				_ => y, 
			};
		}

		internal override float ToPdfY(float x, float y)
		{
			// The y half of the same mapping; call both halves with the same pair.
			return rotation switch
			{
				0 => y, 
				90 => x, 
				180 => Edge.Bottom + Edge.Top - y, 
				_ => Edge.Left + Edge.Right - x, 
			};
		}

		internal void UpdateBounds()
		{
			// At 0 and 180 the edge copies the crop box. At 90 and 270 the axes swap, so the
			// edge's width is the crop height, and the margins are applied to the swapped bounds.
			// Example: crop (0, 0, 612, 792) at 90 with 50 margins gives edge (0, 0, 792, 612) and
			// body (50, 50, 742, 562).
			switch (rotation)
			{
			case 0:
				edge.SetBounds(crop.Left, crop.Top, crop.Right, crop.Bottom);
				body.SetBounds(crop.Left + marginLeft, crop.Top + marginTop, crop.Right - marginRight, crop.Bottom - marginBottom);
				break;
			case 90:
				edge.SetBounds(crop.Top, crop.Left, crop.Bottom, crop.Right);
				body.SetBounds(crop.Top + marginLeft, crop.Left + marginTop, crop.Bottom - marginRight, crop.Right - marginBottom);
				break;
			case 180:
				edge.SetBounds(crop.Left, crop.Top, crop.Right, crop.Bottom);
				body.SetBounds(crop.Left + marginLeft, crop.Top + marginTop, crop.Right - marginRight, crop.Bottom - marginBottom);
				break;
			default:
				edge.SetBounds(crop.Top, crop.Left, crop.Bottom, crop.Right);
				body.SetBounds(crop.Top + marginLeft, crop.Left + marginTop, crop.Bottom - marginRight, crop.Right - marginBottom);
				break;
			}
			UpdateOrigins();
		}

		internal override void SetRotation(int degrees)
		{
			// Any other angle throws ColorException and leaves the rotation and the bounds
			// unchanged.
			switch (degrees)
			{
			case 0:
			case 90:
			case 180:
			case 270:
				rotation = degrees;
				UpdateBounds();
				break;
			default:
				throw new ColorException("Page rotation must be either 0, 90, 180 or 270.");
			}
		}

		internal void IncreaseMarginLeft(float amount)
		{
			// The left and right margins feed neither cached origin, so these two methods only
			// store the value; the body takes it at the next UpdateBounds.
			marginLeft += amount;
		}

		internal void IncreaseMarginTop(float amount)
		{
			// The top and bottom margins feed topOriginY and bottomOriginY, which are refreshed
			// here; the body bounds still wait for UpdateBounds.
			marginTop += amount;
			UpdateOrigins();
		}

		internal void IncreaseMarginRight(float amount)
		{
			marginRight += amount;
		}

		internal void IncreaseMarginBottom(float amount)
		{
			marginBottom += amount;
			UpdateOrigins();
		}

		internal override void WriteRotationMatrix(ContentCanvas canvas)
		{
			// Writes nothing at 0. Otherwise it opens a state with q and writes two cm steps:
			// first the two-value form with the edge sums, then the four-value turn. This places
			// content laid out on the rotated edge onto the unrotated page. Pair it with
			// WriteRestoreRotation, which likewise writes Q only when rotation is not 0.
			if (rotation != 0)
			{
				switch (rotation)
				{
				case 90:
					canvas.Write_q_(padding: false);
					canvas.Write_cm(Edge.Bottom + Edge.Top, 0f);
					canvas.Write_cm(0f, 1f, -1f, 0f);
					break;
				case 180:
					canvas.Write_q_(padding: false);
					canvas.Write_cm(Edge.Left + Edge.Right, Edge.Bottom + Edge.Top);
					canvas.Write_cm(-1f, 0f, 0f, -1f);
					break;
				default:
					canvas.Write_q_(padding: false);
					canvas.Write_cm(0f, Edge.Left + Edge.Right);
					canvas.Write_cm(0f, -1f, 1f, 0f);
					break;
				}
			}
		}

		internal override void WriteSaveRotation(ContentCanvas canvas)
		{
			// Unlike WriteRotationMatrix, this opens a state even at 0. Pair it with
			// WriteRestoreState, which always writes Q.
			switch (rotation)
			{
			case 0:
				canvas.Write_q_(padding: false);
				break;
			case 90:
				canvas.Write_q_(padding: false);
				canvas.Write_cm(Edge.Bottom + Edge.Top, 0f);
				canvas.Write_cm(0f, 1f, -1f, 0f);
				break;
			case 180:
				canvas.Write_q_(padding: false);
				canvas.Write_cm(Edge.Left + Edge.Right, Edge.Bottom + Edge.Top);
				canvas.Write_cm(-1f, 0f, 0f, -1f);
				break;
			default:
				canvas.Write_q_(padding: false);
				canvas.Write_cm(0f, Edge.Left + Edge.Right);
				canvas.Write_cm(0f, -1f, 1f, 0f);
				break;
			}
		}

		internal override void WriteRestoreRotation(ContentCanvas canvas)
		{
			if (rotation != 0)
			{
				canvas.Write_Q(padding: false);
			}
		}

		internal void ShiftLeftEdge(float amount)
		{
			// Moves the left side of the media box and of every box that does not inherit. At 90
			// and 270 the layout's left side is the stored Top, because UpdateBounds swaps the
			// axes. Edge and body are not recomputed here.
			if (rotation % 180 == 0)
			{
				media.Left += amount;
				if (!crop.Inherit)
				{
					crop.Left += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Left += amount;
				}
				if (!trim.Inherit)
				{
					trim.Left += amount;
				}
				if (!art.Inherit)
				{
					art.Left += amount;
				}
			}
			else
			{
				media.Top += amount;
				if (!crop.Inherit)
				{
					crop.Top += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Top += amount;
				}
				if (!trim.Inherit)
				{
					trim.Top += amount;
				}
				if (!art.Inherit)
				{
					art.Top += amount;
				}
			}
		}

		internal void ShiftTopEdge(float amount)
		{
			// The same pattern for the top side, which maps to the stored Left when the page is
			// rotated; the cached origins are refreshed afterwards.
			if (rotation % 180 == 0)
			{
				media.Top += amount;
				if (!crop.Inherit)
				{
					crop.Top += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Top += amount;
				}
				if (!trim.Inherit)
				{
					trim.Top += amount;
				}
				if (!art.Inherit)
				{
					art.Top += amount;
				}
			}
			else
			{
				media.Left += amount;
				if (!crop.Inherit)
				{
					crop.Left += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Left += amount;
				}
				if (!trim.Inherit)
				{
					trim.Left += amount;
				}
				if (!art.Inherit)
				{
					art.Left += amount;
				}
			}
			UpdateOrigins();
		}

		internal void ShiftRightEdge(float amount)
		{
			// Moves the right side, or the stored Bottom when the page is rotated; this method
			// leaves the origins as they are.
			if (rotation % 180 == 0)
			{
				media.Right += amount;
				if (!crop.Inherit)
				{
					crop.Right += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Right += amount;
				}
				if (!trim.Inherit)
				{
					trim.Right += amount;
				}
				if (!art.Inherit)
				{
					art.Right += amount;
				}
			}
			else
			{
				media.Bottom += amount;
				if (!crop.Inherit)
				{
					crop.Bottom += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Bottom += amount;
				}
				if (!trim.Inherit)
				{
					trim.Bottom += amount;
				}
				if (!art.Inherit)
				{
					art.Bottom += amount;
				}
			}
		}

		internal void ShiftBottomEdge(float amount)
		{
			// Moves the bottom side, or the stored Right when the page is rotated, then refreshes
			// the origins.
			if (rotation % 180 == 0)
			{
				media.Bottom += amount;
				if (!crop.Inherit)
				{
					crop.Bottom += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Bottom += amount;
				}
				if (!trim.Inherit)
				{
					trim.Bottom += amount;
				}
				if (!art.Inherit)
				{
					art.Bottom += amount;
				}
			}
			else
			{
				media.Right += amount;
				if (!crop.Inherit)
				{
					crop.Right += amount;
				}
				if (!bleed.Inherit)
				{
					bleed.Right += amount;
				}
				if (!trim.Inherit)
				{
					trim.Right += amount;
				}
				if (!art.Inherit)
				{
					art.Right += amount;
				}
			}
			UpdateOrigins();
		}

		private void UpdateOrigins()
		{
			// Reads the current edge, so it must run after the edge bounds change. With edge (0,
			// 0, 612, 792) and 50 margins, topOriginY is 742 and bottomOriginY is 50.
			topOriginY = edge.Bottom - marginTop;
			bottomOriginY = edge.Top + marginBottom;
		}

		static AutoPageDimensions()
		{
			// Fills the key names that Draw writes.
			MediaBoxName = new byte[8] { 77, 101, 100, 105, 97, 66, 111, 120 };
			CropBoxName = new byte[7] { 67, 114, 111, 112, 66, 111, 120 };
			BleedBoxName = new byte[8] { 66, 108, 101, 101, 100, 66, 111, 120 };
			TrimBoxName = new byte[7] { 84, 114, 105, 109, 66, 111, 120 };
			ArtBoxName = new byte[6] { 65, 114, 116, 66, 111, 120 };
		}
	}
	internal class PageDimensions : PageBase
	{
		private static byte[] MediaBoxName;

		private static byte[] ArtBoxName;

		private const float DefaultMargins = 50f;

		private const PageOrientation DefaultOrientation = PageOrientation.Portrait;

		/// <summary>
		/// This space is not scaled: one layout unit is one point.
		/// </summary>
		internal override float ScaleX
		{
			get
			{
				return 1f;
			}
		}

		internal override float ScaleY
		{
			get
			{
				return 1f;
			}
		}

		public virtual Dimensions2 MediaBox
		{
			get
			{
				return Edge;
			}
		}

		public virtual BoxBase CropBox
		{
			get
			{
				// Only the media box, which is the edge itself, is available here; the crop,
				// bleed, trim and art boxes throw ColorException.
				throw new ColorException("Use the AutoPageDimensions class for this functionality.");
			}
		}

		public virtual BoxBase BleedBox
		{
			get
			{
				throw new ColorException("Use the AutoPageDimensions class for this functionality.");
			}
		}

		public virtual BoxBase TrimBox
		{
			get
			{
				throw new ColorException("Use the AutoPageDimensions class for this functionality.");
			}
		}

		public virtual BoxBase ArtBox
		{
			get
			{
				throw new ColorException("Use the AutoPageDimensions class for this functionality.");
			}
		}

		public PageDimensions(float width, float height)
			: this(CreateDimensions(width, height), 50f)
		{
		}

		public PageDimensions(float width, float height, float margins)
			: this(CreateDimensions(width, height), margins)
		{
		}

		public PageDimensions(PageSize size)
			: this(CreateDimensions(size, PageOrientation.Portrait), 50f)
		{
		}

		public PageDimensions(PageSize size, PageOrientation orientation)
			: this(CreateDimensions(size, orientation), 50f)
		{
		}

		public PageDimensions(PageSize size, float margins)
			: this(CreateDimensions(size, PageOrientation.Portrait), margins)
		{
		}

		public PageDimensions(PageSize size, PageOrientation orientation, float margins)
			: this(CreateDimensions(size, orientation), margins)
		{
		}

		public PageDimensions(Dimensions2 edgeDimensions)
			: this(edgeDimensions, 50f)
		{
		}

		/// <summary>
		/// The body is built from the edge and the margin width. The float and PageSize
		/// constructors all end here, with 50 points unless margins are given.
		/// </summary>
		public PageDimensions(Dimensions2 edgeDimensions, float margins)
			: base(edgeDimensions, new Dimensions2(edgeDimensions, margins))
		{
		}

		public PageDimensions(Dimensions2 edgeDimensions, Dimensions2 marginDimensions)
			: base(edgeDimensions, marginDimensions)
		{
		}

		public virtual void Draw(PdfWriter writer)
		{
			// The media box is written as 0 0 Right Bottom, so an edge not starting at (0, 0)
			// throws ColorException. An art box from the body follows only when Body.Equals(Edge)
			// is false.
			if (Edge.Left != 0f || Edge.Top != 0f)
			{
				throw new ColorException("Left and top edge of page must be 0. Use ExtendedPageDimensions if this is required.");
			}
			writer.WriteName(MediaBoxName);
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber(Edge.Right);
			writer.WriteNumber(Edge.Bottom);
			writer.WriteArrayClose();
			if (!Body.Equals(Edge))
			{
				writer.WriteName(ArtBoxName);
				writer.WriteArrayOpen();
				writer.WriteNumber(Body.Left);
				writer.WriteNumber(Body.Top);
				writer.WriteNumber(Body.Right);
				writer.WriteNumber(Body.Bottom);
				writer.WriteArrayClose();
			}
		}

		public override float GetPdfY(float y)
		{
			// Example: edge bottom 792, body top 50 and y 100 give 642.
			return Edge.Bottom - Body.Top - y;
		}

		public override float GetPdfY(float y, RelativeAnchor relativeTo, bool ignoreMargins)
		{
			if ((relativeTo & (RelativeAnchor)240) == 0)
			{
				if (ignoreMargins)
				{
					return Edge.Bottom - y;
				}
				return Edge.Bottom - Body.Top - y;
			}
			if (ignoreMargins)
			{
				return Edge.Top - y;
			}
			// A bottom-anchored y without ignoreMargins is reflected through the body bottom: edge
			// (0, 0, 612, 792) with body bottom 742 gives 0 + 792 - 742 - y = 50 - y.
			return Edge.Top + Edge.Bottom - Body.Bottom - y;
		}

		public void SetMargins(float margins)
		{
			// Each margin setter moves one side of the body relative to the edge, so the body
			// follows the edge as it stands at the time of the call.
			LeftMargin = margins;
			TopMargin = margins;
			RightMargin = margins;
			BottomMargin = margins;
		}

		public void SetMargins(float leftAndRight, float topAndBottom)
		{
			LeftMargin = leftAndRight;
			TopMargin = topAndBottom;
			RightMargin = leftAndRight;
			BottomMargin = topAndBottom;
		}

		public void SetMargins(float leftMargin, float topMargin, float rightMargin, float bottomMargin)
		{
			LeftMargin = leftMargin;
			TopMargin = topMargin;
			RightMargin = rightMargin;
			BottomMargin = bottomMargin;
		}

		internal override float ToPdfX(float x)
		{
			return GetPdfX(x);
		}

		internal override float ToPdfY(float y)
		{
			return GetPdfY(y);
		}

		internal override float ToParentPdfX(PageBase parent, float x, float y)
		{
			// Re-expresses x in an enclosing space by subtracting that space's left margin.
			return ToPdfX(x) - parent.LeftMargin;
		}

		internal override float ToParentPdfY(PageBase parent, float x, float y)
		{
			// Flips y against the parent's height and top margin: height 792, top margin 50 and
			// ToPdfY 600 give 792 - 50 - 600 = 142.
			return parent.Height - parent.TopMargin - ToPdfY(y);
		}

		internal override PageBase Parent
		{
			// A page is the root of the chain of spaces, so code that walks Parent must stop at
			// the page; GetTransformationGroupAngle does this by returning 0 here.
			get
			{
				throw new ColorException("PageDimensions do not have a Parent.");
			}
		}

		/// <summary>
		/// The page itself lies in no transformation group.
		/// </summary>
		internal override int GetTransformationGroupAngle()
		{
			return 0;
		}

		internal override void WriteRotationMatrix(ContentCanvas canvas)
		{
		}

		internal virtual void WriteSaveRotation(ContentCanvas canvas)
		{
			// Opens a state with no turn, which WriteRestoreState closes; the rotation pair writes
			// nothing for a plain page.
			canvas.Write_q_(padding: false);
		}

		internal override void WriteRestoreRotation(ContentCanvas canvas)
		{
		}

		internal void WriteRestoreState(ContentCanvas canvas)
		{
			canvas.Write_Q(padding: false);
		}

		/// <summary>
		/// A plain page ignores rotation; only AutoPageDimensions stores and applies it.
		/// </summary>
		internal virtual void SetRotation(int degrees)
		{
		}

		private static Dimensions2 CreateDimensions(PageSize size, PageOrientation orientation)
		{
			return new Dimensions2(size, orientation);
		}

		private static Dimensions2 CreateDimensions(float width, float height)
		{
			return new Dimensions2(width, height);
		}

		static PageDimensions()
		{
			// Fills the two key names that Draw writes here.
			MediaBoxName = new byte[8] { 77, 101, 100, 105, 97, 66, 111, 120 };
			ArtBoxName = new byte[6] { 65, 114, 116, 66, 111, 120 };
		}
	}
}
