/*
 * Decodes 16-bit RGB data six bytes per pixel into an Rgba64 image, reading the bytes at offsets
 * 0, 2 and 4. Alpha comes from one soft-mask byte per pixel.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using ImageLoading;
using System;

namespace ImageCodecs
{
	internal class SixteenBitRgbaDecoder : ImageDecoderBase
	{
		private PixelImage image;

		private byte[] imageData;

		private byte[] softmask;

		private int width;

		private int height;

		internal override PixelImage Image => image;

		internal override ImageDataKind Type => ImageDataKind.RGBA2Bit;

		internal override void Decode(PdfImage source)
		{
			width = source.Width;
			height = source.Height;
			imageData = source.ImageData;
			softmask = source.Softmask;
			image = new PixelImage(height, width, FormatCode.Rgba64);
			int offset = 0;
			int maskIndex = 0;
			for (int i = 0; i < image.Height; i++)
			{
				for (int j = 0; j < image.Width; j++)
				{
					if (offset + 5 <= imageData.Length)
					{
						// softmask is indexed with no null or length check, so it must be non-null
						// and hold at least width*height bytes. maskIndex advances even for
						// skipped pixels.
						image.SetPixel(new LuminanceBrush(imageData[offset], imageData[offset + 2], imageData[offset + 4], softmask[maskIndex] / 255f), j, i);
					}
					offset += 6;
					maskIndex++;
				}
			}
		}
	}
}
