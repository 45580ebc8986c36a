/*
 * Converts 16-bit-per-channel CMYK data into RGB pixels, eight bytes per pixel. Only the bytes at
 * offsets 0, 2, 4 and 6 are read, and they go through the same (1−C)·(1−K) formula as the 8-bit
 * paths.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using ImageLoading;
using System;

namespace ImageCodecs
{
	internal class SixteenBitCmykDecoder : ImageDecoderBase
	{
		private PixelImage image;

		private byte[] imageData;

		private int width;

		private int height;

		internal override void Decode(PdfImage source)
		{
			width = source.Width;
			height = source.Height;
			imageData = source.ImageData;
			image = new PixelImage(height, width, FormatCode.Rgb48);
			int offset = 0;
			for (int i = 0; i < image.Height; i++)
			{
				for (int j = 0; j < image.Width; j++)
				{
					// When the check fails, offset stops advancing, so this pixel and every later
					// one stay unset.
					if (offset + 6 <= imageData.Length)
					{
						float cyan = imageData[offset] / 255f;
						float magenta = imageData[offset + 2] / 255f;
						float yellow = imageData[offset + 4] / 255f;
						float black = imageData[offset + 6] / 255f;
						byte red = (byte)Convert.ToInt32(255f * (1f - cyan) * (1f - black));
						byte green = (byte)Convert.ToInt32(255f * (1f - magenta) * (1f - black));
						byte blue = (byte)Convert.ToInt32(255f * (1f - yellow) * (1f - black));
						image.SetPixel(new ColorBrush(red, green, blue), j, i);
						offset += 8;
					}
				}
			}
		}

		internal override PixelImage Image => image;

		internal override ImageDataKind Type => ImageDataKind.CMYK2Bit;
	}
}
