using System.Collections;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Base of the two-dimensional barcodes (QR, Aztec, Data Matrix, PDF417): a matrix of square
	/// (or, for PDF417, row-high) modules whose size follows from the value, so the element has no
	/// height of its own; the bounds come from GetSymbolWidth and GetSymbolHeight.
	/// </summary>
	internal abstract class BarCode2DElement : BarCodeElement
	{
		protected BarCode2DElement(string value, float x, float y, float xDimension) : base(value, x, y, 0f, xDimension)
		{
		}

		public abstract float GetSymbolHeight();

		/// <summary>
		/// Draws a module matrix with its top left corner at X, Y: rows of columns modules, each
		/// XDimension wide and moduleHeight high; a false module is dark, as GetPixelData reads it.
		/// </summary>
		internal void DrawModules(ContentWriter writer, BitArray modules, int rows, int columns, float moduleHeight)
		{
			writer.SetGraphicsMode();
			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}
			writer.SetFillColor(Color);
			byte[] pixels = BarCodeElement.GetPixelData(modules, PixelsPerXDimension, rows, columns, 1);
			float height = rows * moduleHeight;
			writer.DrawImageStripe(X, Y + height, columns * XDimension, height,
				columns * PixelsPerXDimension, rows, pixels);
			if (writer.Document.Tag != null)
			{
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
