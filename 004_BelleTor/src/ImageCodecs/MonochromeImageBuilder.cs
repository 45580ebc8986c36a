/*
 * Turns packed one-bit-per-pixel data into a monochrome pixel image. Decode takes the size and
 * bytes from the PDF image and walks the pixels row by row. It reads bits through a byte cursor
 * and a bit cursor, from the most significant bit down, and sets each pixel to black or white. The
 * two cursors are fields that IsBitSet reads, so they are shared state between the two methods.
 */
namespace ImageCodecs
{
	internal class MonochromeImageBuilder : ImageDecoderBase
	{
		private Drawing.PixelImage image;

		private int bitIndex = 0;

		private int byteIndex = 0;

		private byte[] data;

		private int width;

		private int height;

		/// <summary>
		/// When true, a 1 bit gives a black pixel and a 0 bit gives white; when false, the mapping
		/// is reversed.
		/// </summary>
		private bool setBitIsBlack;

		internal MonochromeImageBuilder(bool setBitIsBlack)
		{
			this.setBitIsBlack = setBitIsBlack;
		}

		internal override void Decode(Core.BelleTor.Merger.PdfImage pdfImage)
		{
			this.width = pdfImage.Width;
			this.height = pdfImage.Height;
			this.data = pdfImage.ImageData;
			// A new image is all black, so each pixel is set black or white from its bit.
			this.image = new Drawing.PixelImage(this.height, this.width, Drawing.FormatCode.Monochrome);
			for (int row = 0; row < this.image.Height; row++)
			{
				for (int column = 0; column < this.image.Width; column++)
				{
					// Pixels past the end of the data, or every pixel when there is no data, are
					// left unset, while the cursors still advance.
					bool hasData = this.data != null && this.byteIndex < this.data.Length;
					if (hasData)
					{
						// Black is chosen when the flag equals the bit, so level 0 is black and
						// 255 is white.
						bool black = this.setBitIsBlack == this.IsBitSet();
						byte level = black ? (byte)0 : byte.MaxValue;
						this.image.SetPixel(new ImageLoading.ColorBrush(level, level, level), column, row);
					}
					this.bitIndex++;
					if (this.bitIndex == 8)
					{
						this.byteIndex++;
						this.bitIndex = 0;
					}
				}
				// Each row starts on a fresh byte. With width 10, the row uses byte 0 and two bits
				// of byte 1, and this step moves the cursor on to byte 2.
				if (this.bitIndex != 0)
				{
					this.byteIndex++;
					this.bitIndex = 0;
				}
			}
		}

		/// <summary>
		/// Bit index 0 tests mask 128 and index 7 tests mask 1. The caller must first check that
		/// byteIndex is within the data.
		/// </summary>
		private bool IsBitSet()
		{
			bool result;
			switch (this.bitIndex)
			{
			case 0:
				result = ((this.data[this.byteIndex] & 128) == 128);
				break;
			case 1:
				result = ((this.data[this.byteIndex] & 64) == 64);
				break;
			case 2:
				result = ((this.data[this.byteIndex] & 32) == 32);
				break;
			case 3:
				result = ((this.data[this.byteIndex] & 16) == 16);
				break;
			case 4:
				result = ((this.data[this.byteIndex] & 8) == 8);
				break;
			case 5:
				result = ((this.data[this.byteIndex] & 4) == 4);
				break;
			case 6:
				result = ((this.data[this.byteIndex] & 2) == 2);
				break;
			default:
				result = ((this.data[this.byteIndex] & 1) == 1);
				break;
			}
			return result;
		}

		internal override Drawing.PixelImage Image
		{
			get
			{
				return this.image;
			}
		}

		internal override ImageDataKind Type
		{
			get
			{
				return ImageDataKind.Monochrome;
			}
		}
	}
}
