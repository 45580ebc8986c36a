using System.Collections;
using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Base of the barcode page elements: the value, the module width (XDimension), the bar
	/// colour, and the bar stripes drawn as image masks in the fill colour.
	/// </summary>
	internal abstract class BarCodeElement : PageElementBase
	{
		private string value;

		private float xDimension;

		private Color2 color = GrayColor.Black;

		private bool isEndTag;

		protected BarCodeElement(string value, float x, float y, float height, float xDimension) : base(x, y, height)
		{
			this.value = value;
			this.xDimension = xDimension;
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Width in points of one narrow module.
		/// </summary>
		public float XDimension
		{
			get { return xDimension; }
			set { xDimension = value; }
		}

		public Color2 Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// The stripes are image masks that the content matrix scales to XDimension, so one
		/// image pixel per module is enough.
		/// </summary>
		internal int PixelsPerXDimension
		{
			get { return 1; }
		}

		/// <summary>
		/// Set by a subclass that draws more content after the bars and closes the marked content
		/// itself.
		/// </summary>
		internal bool IsEndTag
		{
			get { return isEndTag; }
			set { isEndTag = value; }
		}

		/// <summary>
		/// A barcode, as StackedGS1DataBarBarcode reports too; tagged as a figure by default.
		/// </summary>
		internal override byte PageElementType
		{
			get { return (byte)PageElementKind.BarcodeXL; }
		}

		public abstract float GetSymbolWidth();

		protected abstract void DrawBarCode(ContentWriter writer);

		protected override void DrawRotated(ContentWriter writer)
		{
			DrawBarCode(writer);
		}

		/// <summary>
		/// Opens the marked content of the barcode's structure tag; without a tag of its own the
		/// barcode becomes a figure in its tag order, as an image does. PdfDocumentHelper's
		/// EndMarkedContent closes it.
		/// </summary>
		internal void MarkAsBarcode(ContentWriter writer)
		{
			if (Tag == null)
			{
				Tag = new StructureElement(StructureTagType.Figure, true);
				((StructureElement)Tag).Order = TagOrder;
			}
			Tag.BeginMarkedContent(writer, this);
		}

		/// <summary>
		/// Packs encoded modules into 1-bit image rows: a false module (a bar) becomes 0, which an
		/// image mask paints; each module is pixelsPerModule pixels wide and each of the moduleRows
		/// rows of modulesPerRow modules is repeated pixelRows times. Rows are padded to whole
		/// bytes.
		/// </summary>
		internal static byte[] GetPixelData(BitArray modules, int pixelsPerModule, int moduleRows, int modulesPerRow, int pixelRows)
		{
			int rowBits = modulesPerRow * pixelsPerModule;
			int rowBytes = (rowBits + 7) / 8;
			byte[] data = new byte[rowBytes * moduleRows * pixelRows];
			int offset = 0;
			for (int row = 0; row < moduleRows; row++)
			{
				for (int repeat = 0; repeat < pixelRows; repeat++)
				{
					for (int module = 0; module < modulesPerRow; module++)
					{
						if (!modules[row * modulesPerRow + module])
						{
							continue;
						}
						for (int p = 0; p < pixelsPerModule; p++)
						{
							int bit = module * pixelsPerModule + p;
							data[offset + bit / 8] |= (byte)(0x80 >> (bit % 8));
						}
					}
					offset += rowBytes;
				}
			}
			return data;
		}
	
		/// <summary>
		/// The pieces a barcode's text wraps between: each GS1 element string "(AI)data", or
		/// without application identifiers each word with the space after it.
		/// </summary>
		internal static List<string> CreateLines(string text)
		{
			List<string> pieces = new List<string>();
			int start = 0;
			for (int i = 1; i <= text.Length; i++)
			{
				bool split = i == text.Length || (text[i] == '(' ? true : text.IndexOf('(') < 0 && text[i - 1] == ' ');
				if (split)
				{
					pieces.Add(text.Substring(start, i - start));
					start = i;
				}
			}
			return pieces;
		}

		/// <summary>
		/// Height of a line of barcode text: the font's default leading.
		/// </summary>
		internal static float GetLineHeight(float fontSize, PdfFont font)
		{
			return font.GetDefaultLeading(fontSize);
		}
	}
}
