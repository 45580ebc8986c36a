/*
 * Decodes 16-bit RGB data six bytes per pixel into an Rgb48 image, taking the bytes at offsets 0,
 * 2 and 4 as red, green and blue.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using ImageLoading;
using System;

namespace ImageCodecs
{
	internal class SixteenBitRgbDecoder : ImageDecoderBase
	{
		private PixelImage image;

		private byte[] imageData;

		private int width;

		private int height;

		internal override PixelImage Image => image;

		internal override ImageDataKind Type => ImageDataKind.RGB2Bit;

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
					// Pixels with fewer than six bytes left are skipped. Offset still advances, so
					// the later positions stay aligned.
					if (offset + 5 < imageData.Length)
					{
						image.SetPixel(new ColorBrush(imageData[offset], imageData[offset + 2], imageData[offset + 4]), j, i);
					}
					offset += 6;
				}
			}
		}
	}
}
