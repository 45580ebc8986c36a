/*
 * Converts CMYK image data into RGB pixels of a PixelImage. With predictor 2, the samples are
 * split into four channel planes, each row is rebuilt from horizontal differences by a running
 * sum, and the result is then converted. Otherwise each pixel is either a one-byte index into a
 * four-byte CMYK palette or four inline CMYK bytes. Every path uses red = 255·(1−C)·(1−K), and
 * forms green and blue the same way from M and Y.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using ImageLoading;
using System;

namespace ImageCodecs
{
	internal class PredictedCmykDecoder : ImageDecoderBase
	{
		private PixelImage image;

		private byte[] imageData;

		private byte[] palette;

		private int width;

		private int height;

		private int predictor;

		internal override void Decode(PdfImage source)
		{
			width = source.Width;
			height = source.Height;
			imageData = source.ImageData;
			palette = source.HashData;
			predictor = source.Predictor;
			image = new PixelImage(height, width, FormatCode.Rgba32);
			int offset = 0;
			if (predictor == 2)
			{
				byte[,] cyans = new byte[height, width];
				byte[,] magentas = new byte[height, width];
				byte[,] yellows = new byte[height, width];
				byte[,] blacks = new byte[height, width];
				for (int i = 0; i < image.Height; i++)
				{
					for (int j = 0; j < image.Width; j++)
					{
						// Interleaved C, M, Y, K bytes are split into planes, so the buffer must
						// hold at least width*height*4 bytes.
						cyans[i, j] = imageData[offset];
						offset++;
						magentas[i, j] = imageData[offset];
						offset++;
						yellows[i, j] = imageData[offset];
						offset++;
						blacks[i, j] = imageData[offset];
						offset++;
					}
				}
				for (int k = 0; k < image.Height; k++)
				{
					for (int l = 0; l < image.Width - 1; l++)
					{
						// Each sample is added to its right neighbour, left to right, in byte
						// arithmetic, so sums wrap: deltas 250 and 10 become 250 and 4.
						cyans[k, l + 1] += cyans[k, l];
						magentas[k, l + 1] += magentas[k, l];
						yellows[k, l + 1] += yellows[k, l];
						blacks[k, l + 1] += blacks[k, l];
					}
				}
				for (int m = 0; m < image.Height; m++)
				{
					for (int n = 0; n < image.Width; n++)
					{
						float cyan = cyans[m, n] / 255f;
						float magenta = magentas[m, n] / 255f;
						float yellow = yellows[m, n] / 255f;
						float black = blacks[m, n] / 255f;
						// Convert.ToInt32 rounds to the nearest integer. For example, cyan 0 with
						// black 128 gives 255·(127/255) = 127.
						byte red = (byte)Convert.ToInt32(255f * (1f - cyan) * (1f - black));
						byte green = (byte)Convert.ToInt32(255f * (1f - magenta) * (1f - black));
						byte blue = (byte)Convert.ToInt32(255f * (1f - yellow) * (1f - black));
						image.SetPixel(new ColorBrush(red, green, blue), n, m);
					}
				}
				return;
			}
			for (int row = 0; row < image.Height; row++)
			{
				for (int col = 0; col < image.Width; col++)
				{
					if (palette != null)
					{
						// Each palette entry holds C, M, Y, K in four bytes, so index 3 reads
						// palette[12] to palette[15]. One data byte is used per pixel.
						int paletteIndex = imageData[offset] * 4;
						float cyan = palette[paletteIndex] / 255f;
						float magenta = palette[paletteIndex + 1] / 255f;
						float yellow = palette[paletteIndex + 2] / 255f;
						float black = palette[paletteIndex + 3] / 255f;
						byte red = (byte)Convert.ToInt32(255f * (1f - cyan) * (1f - black));
						byte green = (byte)Convert.ToInt32(255f * (1f - magenta) * (1f - black));
						byte blue = (byte)Convert.ToInt32(255f * (1f - yellow) * (1f - black));
						image.SetPixel(new ColorBrush(red, green, blue), col, row);
						offset++;
					}
					else if (offset + 3 <= imageData.Length)
					{
						// Reached only without a palette. A pixel that fails the length check is
						// left unset, and offset stops moving, so every later pixel also stays
						// unset.
						float cyan = imageData[offset] / 255f;
						float magenta = imageData[offset + 1] / 255f;
						float yellow = imageData[offset + 2] / 255f;
						float black = imageData[offset + 3] / 255f;
						byte red = (byte)Convert.ToInt32(255f * (1f - cyan) * (1f - black));
						byte green = (byte)Convert.ToInt32(255f * (1f - magenta) * (1f - black));
						byte blue = (byte)Convert.ToInt32(255f * (1f - yellow) * (1f - black));
						image.SetPixel(new ColorBrush(red, green, blue), col, row);
						offset += 4;
					}
				}
			}
		}

		internal override PixelImage Image => image;

		internal override ImageDataKind Type => ImageDataKind.CMYK;
	}
}
