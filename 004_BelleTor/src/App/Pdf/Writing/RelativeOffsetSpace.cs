/*
 * Maps positions inside a rectangular sub-area of a page to PDF coordinates, and writes one text
 * box or image as a self-contained form stream with its own resources. RelativeOffsetSpace
 * computes its rectangle from a parent page and an anchor once, at construction. After that it
 * converts coordinates against its own edges and passes scale and page conversions up the parent
 * chain with its offsets added. ElementContentWriter fills the annotation content buffer through
 * WriteTextElement or WriteImageElement, collecting graphics states and XObjects as it goes. Draw
 * must come last: it writes those collected resources into the stream dictionary and then drops
 * the buffer.
 */
using System;
using System.Text;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using Core.BelleTor.Text;
using FormAppearance;

namespace App.Pdf.Writing
{
	/// <summary>
	/// A page-like area placed inside a parent PageBase; its Edge is fixed by CreateDimensions and
	/// it keeps the parent and raw offsets to delegate to.
	/// </summary>
	internal class RelativeOffsetSpace : PageBase
	{
		internal RelativeOffsetSpace(PageBase parent, float x, float y, float width, float height, RelativeAnchor relativeTo, bool ignoreMargins) : base(RelativeOffsetSpace.CreateDimensions(parent, x, y, width, height, relativeTo, ignoreMargins))
		{
			this.parent = parent;
			this.offsetX = x;
			this.offsetY = y;
		}

		public override float GetPdfY(float y)
		{
			return base.Edge.Bottom - y;
		}

		public override float GetPdfX(float x)
		{
			return base.Edge.Left + x;
		}

		/// <summary>
		/// Only the vertical bits of the anchor matter here; ignoreMargins is not used. If they are
		/// zero, y is measured down from the bottom edge, e.g. Bottom 650 and y 20 give 630;
		/// otherwise it is measured down from Top.
		/// </summary>
		public override float GetPdfY(float y, RelativeAnchor relativeTo, bool ignoreMargins)
		{
			if (((int)relativeTo & RelativeOffsetSpace.VerticalMask) == 0)
			{
				return base.Edge.Bottom - y;
			}
			return base.Edge.Top - y;
		}

		/// <summary>
		/// Picks the reference edge from the low four bits of the anchor: 1 gives the left edge, 2
		/// the midpoint, and any other value, including 0, the right edge. For example, Left 60,
		/// Right 160 and x 5 give 115 when centered.
		/// </summary>
		public override float GetPdfX(float x, RelativeAnchor relativeTo, bool ignoreMargins)
		{
			switch ((int)relativeTo & RelativeOffsetSpace.HorizontalMask)
			{
			case RelativeOffsetSpace.HorizontalLeft:
				return base.Edge.Left + x;
			case RelativeOffsetSpace.HorizontalCenter:
				return (base.Edge.Left + base.Edge.Right) / 2f + x;
			default:
				return base.Edge.Right + x;
			}
		}

		internal override float ScaleX
		{
			get
			{
				return this.parent.ScaleX;
			}
		}

		internal override float ScaleY
		{
			get
			{
				return this.parent.ScaleY;
			}
		}

		internal override PageBase Parent
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// Adds this area's x offset to the parent's result, so nested areas add up their offsets
		/// along the chain.
		/// </summary>
		internal override float ToPageX(float a)
		{
			return this.parent.ToPageX(a) + this.offsetX;
		}

		/// <summary>
		/// The y offset is subtracted, not added, matching the downward measurement used in
		/// GetPdfY.
		/// </summary>
		internal override float ToPageY(float a)
		{
			return this.parent.ToPageY(a) - this.offsetY;
		}

		/// <summary>
		/// The two-argument forms pass straight to the parent and apply no offset.
		/// </summary>
		internal override float ToPageX(float a, float b)
		{
			return this.parent.ToPageX(a, b);
		}

		internal override float ToPageY(float a, float b)
		{
			return this.parent.ToPageY(a, b);
		}

		/// <summary>
		/// This area emits nothing around its content; BeginWrite and EndWrite are empty.
		/// </summary>
		internal override void BeginWrite(ContentCanvas a)
		{
		}

		internal override void EndWrite(ContentCanvas a)
		{
		}

		/// <summary>
		/// Walks up the parent chain, adding this area's offsets at each level, until the parent is
		/// a PageDimensions. There it shifts by Body.Left minus the page's left margin, e.g.
		/// Body.Left 72, LeftMargin 36 and x 10 give 46.
		/// </summary>
		internal override float AdjustX(PageBase page, float x, float y)
		{
			if (this.Parent is PageDimensions)
			{
				return x += base.Body.Left - page.LeftMargin;
			}
			return this.Parent.AdjustX(page, this.offsetX + x, this.offsetY + y);
		}

		/// <summary>
		/// Same walk as AdjustX. At the top, y is shifted by page height minus top margin minus
		/// Body.Bottom, e.g. 792 - 36 - 600 with y 10 gives 166.
		/// </summary>
		internal override float AdjustY(PageBase page, float x, float y)
		{
			if (this.Parent is PageDimensions)
			{
				return y += page.Height - page.TopMargin - base.Body.Bottom;
			}
			return this.Parent.AdjustY(page, this.offsetX + x, this.offsetY + y);
		}

		/// <summary>
		/// Anchors the top-left corner at the parent's PDF position and extends right by width and
		/// down by height. For example, a parent result of (60, 700) with width 100 and height 50
		/// gives left 60, bottom 650, right 160 and top 700.
		/// </summary>
		private static Dimensions2 CreateDimensions(PageBase parent, float x, float y, float width, float height, RelativeAnchor relativeTo, bool ignoreMargins)
		{
			float pdfX = parent.GetPdfX(x, relativeTo, ignoreMargins);
			float pdfY = parent.GetPdfY(y, relativeTo, ignoreMargins);
			float bottom = pdfY - height;
			float right = pdfX + width;
			return new Dimensions2(pdfX, bottom, right, pdfY);
		}

		/// <summary>
		/// Bit masks splitting RelativeAnchor into a horizontal part (low four bits) and a vertical
		/// part (next four bits).
		/// </summary>
		private const int HorizontalMask = 15;

		private const int VerticalMask = 240;

		private const int HorizontalLeft = 1;

		private const int HorizontalCenter = 2;

		private PageBase parent;

		private float offsetX;

		private float offsetY;
	}

	/// <summary>
	/// Content canvas for a single text box or image; each constructor sets one of the two, and
	/// width and height size both the canvas and the BBox.
	/// </summary>
	internal class ElementContentWriter : ContentCanvas
	{
		internal ElementContentWriter(TextBox textBox, PdfWriter writer, float width, float height) : base(writer, writer.AnnotationContentBuffer, new AppearanceStreamDimensions(width, height))
		{
			this.textBox = textBox;
			this.width = width;
			this.height = height;
		}

		internal ElementContentWriter(ImageElement2 image, PdfWriter writer, float width, float height) : base(writer, writer.AnnotationContentBuffer, new AppearanceStreamDimensions(width, height))
		{
			this.image = image;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Writes the form dictionary and stream. XObject and graphics-state resources appear only
		/// if writes registered them. The font subdictionary is added only for a text box with
		/// non-empty text, which is why the ProcSet array and Resources dictionary are closed in
		/// two separate branches. Setting Buffer to null afterwards makes the content single-use.
		/// </summary>
		public override void Draw(PdfWriter writer)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.SubtypeKey);
			writer.WriteName(PdfObjectBase.FormName);
			writer.WriteName(ElementContentWriter.ResourcesName);
			writer.WriteDictionaryOpen();
			if (this.xObjects != null)
			{
				this.xObjects.WriteTo(writer);
			}
			if (this.graphicsStates != null)
			{
				this.graphicsStates.WriteTo(writer);
			}
			writer.WriteName(ElementContentWriter.ProcSetName);
			writer.WriteArrayOpen();
			writer.WriteName(ElementContentWriter.PdfName);
			if (this.xObjects != null)
			{
				writer.WriteName(ElementContentWriter.ImageProcSetNames);
			}
			if (this.textBox != null && this.textBox.Text != "")
			{
				writer.WriteName(ElementContentWriter.TextName);
				writer.WriteArrayClose();
				writer.WriteName(PdfObjectBase.Font);
				writer.WriteDictionaryOpen();
				writer.WriteName(this.textBox.Font.BaseFontName);
				writer.WriteReference(this.textBox.Font);
				writer.WriteDictionaryClose();
				writer.WriteDictionaryClose();
			}
			else
			{
				writer.WriteArrayClose();
				writer.WriteDictionaryClose();
			}
			writer.WriteName(PdfObjectBase.TypeKey);
			writer.WriteName(PdfObjectBase.XObjectName);
			writer.WriteName(ElementContentWriter.BBoxName);
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber(this.width);
			writer.WriteNumber(this.height);
			writer.WriteArrayClose();
			writer.WriteName(ElementContentWriter.FormTypeName);
			writer.WriteNumber1();
			if (base.Contents.Compressed)
			{
				writer.WriteName(PdfObjectBase.FilterKey);
				writer.WriteName(PdfObjectBase.FlateDecodeName);
			}
			writer.WriteName(PdfObjectBase.LengthKey);
			writer.WriteStreamLength(base.Contents.Length);
			writer.WriteDictionaryClose();
			writer.WriteStream(base.Contents);
			writer.WriteEndObject();
			base.Buffer = null;
		}

		/// <summary>
		/// Saves state, sets opacity, then applies page rotation and element rotation. Afterwards
		/// it undoes them in reverse order so each save pairs with its restore. The text is laid
		/// out within the box's width and height and drawn left-aligned at X and Y.
		/// </summary>
		public void WriteTextElement()
		{
			BlendMode blendMode = BlendMode.Normal;
			this.Write_q_(true);
			this.WriteGraphicsState(new GraphicsState.OpacityState(this.textBox.Opacity, this.textBox.Opacity, blendMode));
			if (this.textBox.PageAngle != 0)
			{
				this.WritePageRotation(this.textBox);
			}
			if (this.textBox.Angle != 0f)
			{
				this.SetDimensionsSimpleRotate(this.textBox.X, this.textBox.Y, this.textBox.Angle);
			}
			if (this.textBox.Text != "")
			{
				this.textLayout = this.textBox.Font.GetTextLines(this.textBox.Text.ToCharArray(), this.textBox.Width, this.textBox.Height, this.textBox.FontSize);
				this.textLayout.Draw(this, this.textBox.X, this.textBox.Y, TextAlignment.Left, this.textBox.TextColor, this.textBox.TextOutlineColor, this.textBox.TextOutlineWidth, this.textBox.Underline, false, this.textBox.Strikethrough);
			}
			if (this.textBox.Angle != 0f)
			{
				base.ResetDimensions();
			}
			if (this.textBox.PageAngle != 0)
			{
				this.EndPageRotation();
			}
			this.Write_Q(true);
		}

		/// <summary>
		/// Same bracketing as WriteTextElement; the image is drawn only when ImageData is present.
		/// </summary>
		public void WriteImageElement()
		{
			BlendMode blendMode = BlendMode.Normal;
			this.Write_q_(true);
			this.WriteGraphicsState(new GraphicsState.OpacityState(this.image.Opacity, this.image.Opacity, blendMode));
			if (this.image.PageAngle != 0)
			{
				this.WritePageRotation(this.image);
			}
			if (this.image.Angle != 0f)
			{
				this.SetDimensionsSimpleRotate(this.image.X, this.image.Y, this.image.Angle);
			}
			if (this.image.ImageData != null)
			{
				this.DrawImageData();
			}
			if (this.image.Angle != 0f)
			{
				base.ResetDimensions();
			}
			if (this.image.PageAngle != 0)
			{
				this.EndPageRotation();
			}
			this.Write_Q(true);
		}

		/// <summary>
		/// With an element rotation, X and Y were already passed to SetDimensionsSimpleRotate, so
		/// the image is drawn at 0 and minus its height rather than at X and Y.
		/// </summary>
		private void DrawImageData()
		{
			float x = 0f;
			float y;
			if (this.image.Angle != 0f)
			{
				x = 0f;
				y = -this.image.Height;
			}
			else
			{
				x = this.image.X;
				y = this.image.Y;
			}
			this.image.ImageData.Draw(this, x, y, this.image.Width, this.image.Height);
		}

		/// <summary>
		/// Registers font resources with the document's subsetter before use. Fifteen spare bytes
		/// beyond the name cover the separators, the two-decimal size and the trailing operator
		/// bytes. Font and FontSize are kept as canvas state.
		/// </summary>
		public override void Write_Tf(PdfFont font, float fontSize)
		{
			if (font is IFontResource)
			{
				base.DocumentWriter.SetFontSubsetter((IFontResource)font);
			}
			string text = "";
			text = "/" + font.BaseFontName;
			byte[] array = new byte[text.Length];
			BufferChunk chunk = base.Buffer.ReserveSpace(array.Length + 15);
			Encoding.ASCII.GetBytes(text, 0, text.Length, array, 0);
			chunk.WriteBytes(array);
			chunk.WriteByte(32);
			chunk.WriteFloatTwoDecimals(fontSize);
			chunk.WriteByte(32);
			chunk.WriteByte(84);
			chunk.WriteByte(102);
			chunk.WriteByte(10);
			base.Font = font;
			base.FontSize = fontSize;
		}

		/// <summary>
		/// Creates the collection on first use so Draw can skip it when empty. The chunk is
		/// reserved before the state is added, and the fixed operator bytes are written into it
		/// afterwards.
		/// </summary>
		internal void WriteGraphicsState(PdfObjectBase state)
		{
			if (this.graphicsStates == null)
			{
				this.graphicsStates = new GraphicsStateCollection();
			}
			BufferChunk chunk = base.Buffer.ReserveSpace(27);
			this.graphicsStates.Add(state, this);
			chunk.WriteByte(32);
			chunk.WriteByte(103);
			chunk.WriteByte(115);
			chunk.WriteByte(10);
		}

		/// <summary>
		/// Opens a nested save and applies a translation plus a quarter or half turn matrix based
		/// on PageAngle; any angle other than 90 or 180 takes the default branch. EndPageRotation
		/// must follow to close the save.
		/// </summary>
		internal void WritePageRotation(RotatableElement element)
		{
			switch (element.PageAngle)
			{
			case 90:
				this.Write_q_(false);
				this.Write_cm(base.Dimensions.Edge.Bottom + base.Dimensions.Edge.Top, 0f);
				this.Write_cm(0f, 1f, -1f, 0f);
				return;
			case 180:
				this.Write_q_(false);
				this.Write_cm(base.Dimensions.Edge.Left + base.Dimensions.Edge.Right, base.Dimensions.Edge.Bottom + base.Dimensions.Edge.Top);
				this.Write_cm(-1f, 0f, 0f, -1f);
				return;
			default:
				this.Write_q_(false);
				this.Write_cm(0f, base.Dimensions.Edge.Left + base.Dimensions.Edge.Right);
				this.Write_cm(0f, -1f, 1f, 0f);
				return;
			}
		}

		internal void EndPageRotation()
		{
			this.Write_Q();
		}

		/// <summary>
		/// Same pattern as WriteGraphicsState: a lazily created collection, a chunk reserved before
		/// the object is added, then fixed operator bytes.
		/// </summary>
		public override void Write_Do(PdfObjectBase xObject)
		{
			if (this.xObjects == null)
			{
				this.xObjects = new XObjectCollection();
			}
			BufferChunk chunk = base.Buffer.ReserveSpace(26);
			this.xObjects.Add(xObject, this);
			chunk.WriteByte(32);
			chunk.WriteByte(68);
			chunk.WriteByte(111);
			chunk.WriteByte(10);
		}

		private XObjectCollection xObjects;

		private GraphicsStateCollection graphicsStates;

		private TextBox textBox;

		private ImageElement2 image;

		/// <summary>
		/// Kept from the last WriteTextElement call; it is null for image elements.
		/// </summary>
		private TextLayout2 textLayout;

		private float width;

		private float height;

		/// <summary>
		/// Name tables passed to WriteName by Draw when building the form dictionary.
		/// </summary>
		private static byte[] ResourcesName = new byte[]
		{
			82,
			101,
			115,
			111,
			117,
			114,
			99,
			101,
			115
		};

		private static byte[] BBoxName = new byte[]
		{
			66,
			66,
			111,
			120
		};

		private static byte[] ProcSetName = new byte[]
		{
			80,
			114,
			111,
			99,
			83,
			101,
			116
		};

		private static byte[] PdfName = new byte[]
		{
			80,
			68,
			70
		};

		private static byte[] TextName = new byte[]
		{
			84,
			101,
			120,
			116
		};

		private static byte[] FormTypeName = new byte[]
		{
			70,
			111,
			114,
			109,
			84,
			121,
			112,
			101
		};

		private static byte[] ImageProcSetNames = new byte[]
		{
			73,
			109,
			97,
			103,
			101,
			67,
			47,
			73,
			109,
			97,
			103,
			101,
			73,
			47,
			73,
			109,
			97,
			103,
			101,
			66
		};
	}
}
