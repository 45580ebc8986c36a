/*
 * Decodes 16-bit grayscale data two bytes per pixel. The first byte of each pair is used as the
 * level for all three channels, and an optional soft mask supplies one alpha byte per pixel.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using ImageLoading;
using System;

namespace ImageCodecs
{
	internal class SixteenBitGrayDecoder : ImageDecoderBase
	{
		private PixelImage image;

		private byte[] imageData;

		private byte[] softmask;

		private int width;

		private int height;

		internal override PixelImage Image => image;

		internal override ImageDataKind Type => ImageDataKind.GrayScaleRaw;

		internal override void Decode(PdfImage source)
		{
			width = source.Width;
			height = source.Height;
			imageData = source.ImageData;
			softmask = source.Softmask;
			// A soft mask selects GrayAlpha16, and its absence selects Gray16.
			if (softmask != null)
			{
				image = new PixelImage(height, width, FormatCode.GrayAlpha16);
			}
			else
			{
				image = new PixelImage(height, width, FormatCode.Gray16);
			}
			int offset = 0;
			int maskIndex = 0;
			for (int i = 0; i < image.Height; i++)
			{
				for (int j = 0; j < image.Width; j++)
				{
					// Alpha defaults to 255 when there is no mask or the mask runs out before the
					// pixels do.
					int alpha = 255;
					if (softmask != null && maskIndex < softmask.Length)
					{
						alpha = softmask[maskIndex];
						maskIndex++;
					}
					// There is no length check here, so imageData must hold at least
					// width*height*2 bytes.
					image.SetPixel(new LuminanceBrush(imageData[offset], imageData[offset], imageData[offset], alpha / 255f), j, i);
					offset += 2;
				}
			}
		}
	}
}
