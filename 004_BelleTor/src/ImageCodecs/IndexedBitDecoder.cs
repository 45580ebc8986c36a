/*
 * Decodes packed 2-bit samples, high bit first, into a PixelImage in indexed-2 format. Decode
 * walks the pixels row by row and calls ReadTwoBitValue, which reads two bits through ReadBit and
 * moves the shared bitPosition and byteIndex cursor. Palette entries are three bytes per index.
 * Without a palette, the value 0–3 is used for all three channels.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using ImageLoading;
using System;

namespace ImageCodecs
{
	internal class IndexedBitDecoder : ImageDecoderBase
	{
		private PixelImage image;

		private byte[] imageData;

		private byte[] palette;

		private int width;

		private int height;

		private int bitPosition;

		private int byteIndex;

		internal override PixelImage Image => image;

		internal override ImageDataKind Type => ImageDataKind.BlackWhite;

		internal override void Decode(PdfImage source)
		{
			width = source.Width;
			height = source.Height;
			imageData = source.ImageData;
			palette = source.HashData;
			image = new PixelImage(height, width, FormatCode.Indexed2);
			int value = 0;
			for (int i = 0; i < image.Height; i++)
			{
				// When the buffer holds exactly one byte per row more than width*height/4, a byte
				// is skipped at each row start. For example, width 8 and height 2 expect 4 bytes,
				// so 6 bytes trigger the skip.
				if (imageData.Length - width * height / 4 == height)
				{
					byteIndex++;
				}
				for (int j = 0; j < image.Width; j++)
				{
					if (palette != null)
					{
						value = ReadTwoBitValue() * 3;
						image.SetPixel(new ColorBrush(palette[value], palette[value + 1], palette[value + 2]), j, i);
					}
					else
					{
						value = ReadTwoBitValue();
						image.SetPixel(new ColorBrush(value, value, value), j, i);
					}
				}
			}
		}

		private bool ReadBit()
		{
			switch (bitPosition)
			{
			case 0:
				return (imageData[byteIndex] & 0x80) == 128;
			case 1:
				return (imageData[byteIndex] & 0x40) == 64;
			case 2:
				return (imageData[byteIndex] & 0x20) == 32;
			case 3:
				return (imageData[byteIndex] & 0x10) == 16;
			case 4:
				return (imageData[byteIndex] & 8) == 8;
			case 5:
				return (imageData[byteIndex] & 4) == 4;
			case 6:
				return (imageData[byteIndex] & 2) == 2;
			default:
				return (imageData[byteIndex] & 1) == 1;
			}
		}

		/// <summary>
		/// Builds a value from two bits with the high bit worth 2: 1,0 gives 2; 1,1 gives 3; 0,1
		/// gives 1; and 0,0 falls through to return 0.
		/// </summary>
		private int ReadTwoBitValue()
		{
			int highBit = Convert.ToInt16(ReadBit());
			bitPosition++;
			int lowBit = Convert.ToInt16(ReadBit());
			bitPosition++;
			// Each call consumes two bits, so bitPosition goes 0, 2, 4, 6 and reaches exactly 8
			// after four calls. At that point the byte advances.
			if (bitPosition == 8)
			{
				bitPosition = 0;
				byteIndex++;
			}
			switch (highBit)
			{
			case 1:
				if (lowBit == 0)
				{
					return 2;
				}
				if (lowBit == 1)
				{
					return 3;
				}
				break;
			case 0:
				if (lowBit == 1)
				{
					return 1;
				}
				break;
			}
			return highBit;
		}
	}
}
