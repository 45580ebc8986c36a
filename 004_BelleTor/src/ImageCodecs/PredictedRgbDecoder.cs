/*
 * Decodes 8-bit RGB data into an Rgb24 PixelImage, choosing the path by predictor value. Predictor
 * 2 splits the samples into channel planes and undoes horizontal differencing with a running sum
 * per row. Predictor 15 reads each row as a PNG-style filter byte followed by width*3 sample
 * bytes. It rebuilds them in place in imageData, so later pixels and rows predict from bytes that
 * are already decoded; the Paeth case uses PaethPredictor from the base class. Any other predictor
 * reads plain triples.
 */
using Core.BelleTor.Merger;
using Drawing;
using ImageCodecs;
using ImageLoading;
using System;

namespace ImageCodecs
{
	internal class PredictedRgbDecoder : ImageDecoderBase
	{
		private PixelImage image;

		private byte[] imageData;

		private int width;

		private int height;

		private int predictor;

		internal override PixelImage Image => image;

		internal override ImageDataKind Type => ImageDataKind.RGBRaw;

		internal override void Decode(PdfImage source)
		{
			width = source.Width;
			height = source.Height;
			imageData = source.ImageData;
			predictor = source.Predictor;
			image = new PixelImage(height, width, FormatCode.Rgb24);
			int offset = 0;
			if (predictor == 2)
			{
				byte[,] reds = new byte[height, width];
				byte[,] greens = new byte[height, width];
				byte[,] blues = new byte[height, width];
				for (int i = 0; i < image.Height; i++)
				{
					for (int j = 0; j < image.Width; j++)
					{
						reds[i, j] = imageData[offset];
						offset++;
						greens[i, j] = imageData[offset];
						offset++;
						blues[i, j] = imageData[offset];
						offset++;
					}
				}
				for (int k = 0; k < image.Height; k++)
				{
					// Adds each sample to its right neighbour in byte arithmetic: deltas 10, 5, 3
					// become 10, 15, 18, and sums past 255 wrap.
					for (int l = 0; l < image.Width - 1; l++)
					{
						reds[k, l + 1] += reds[k, l];
						greens[k, l + 1] += greens[k, l];
						blues[k, l + 1] += blues[k, l];
					}
				}
				for (int m = 0; m < image.Height; m++)
				{
					for (int n = 0; n < image.Width; n++)
					{
						image.SetPixel(new ColorBrush(reds[m, n], greens[m, n], blues[m, n]), n, m);
					}
				}
				return;
			}
			if (predictor == 15)
			{
				for (int row = 0; row < image.Height; row++)
				{
					// The running channel values start at zero for each row and are only set
					// inside the filter branches.
					byte red = 0;
					byte green = 0;
					byte blue = 0;
					// The first byte of each row picks the filter: 0 none, 1 left, 2 above, 3
					// average, 4 Paeth. Each branch steps offset past it before reading samples.
					if (imageData[offset] == 0)
					{
						offset++;
						for (int col = 0; col < image.Width; col++)
						{
							// Pixels that fail the length check are left unset, but offset still
							// advances by 3, so the row stays aligned.
							if (offset + 2 <= imageData.Length)
							{
								image.SetPixel(new ColorBrush(imageData[offset], imageData[offset + 1], imageData[offset + 2]), col, row);
							}
							offset += 3;
						}
					}
					else if (imageData[offset] == 1)
					{
						offset++;
						for (int col = 0; col < image.Width; col++)
						{
							if (col == 0)
							{
								red = imageData[offset];
								offset++;
								green = imageData[offset];
								offset++;
								blue = imageData[offset];
								offset++;
							}
							else
							{
								// offset-3 is the same channel of the pixel to the left, which is
								// already rebuilt. The sum is written back so that the next pixel
								// and the next row see decoded values.
								red = (imageData[offset] += imageData[offset - 3]);
								offset++;
								green = (imageData[offset] += imageData[offset - 3]);
								offset++;
								blue = (imageData[offset] += imageData[offset - 3]);
								offset++;
							}
							image.SetPixel(new ColorBrush(red, green, blue), col, row);
						}
					}
					else if (imageData[offset] == 2)
					{
						offset++;
						for (int col = 0; col < image.Width; col++)
						{
							if (row == 0)
							{
								red = imageData[offset];
								offset++;
								green = imageData[offset];
								offset++;
								blue = imageData[offset];
								offset++;
							}
							else
							{
								// width*3+1 is one row's stride including its filter byte, so this
								// reaches the same channel one row up. For example, width 4 gives
								// a stride of 13.
								red = (imageData[offset] += imageData[offset - (width * 3 + 1)]);
								offset++;
								green = (imageData[offset] += imageData[offset - (width * 3 + 1)]);
								offset++;
								blue = (imageData[offset] += imageData[offset - (width * 3 + 1)]);
								offset++;
							}
							image.SetPixel(new ColorBrush(red, green, blue), col, row);
						}
					}
					else if (imageData[offset] == 3)
					{
						offset++;
						for (int col = 0; col < image.Width; col++)
						{
							if (row == 0)
							{
								if (col == 0)
								{
									red = imageData[offset];
									offset++;
									green = imageData[offset];
									offset++;
									blue = imageData[offset];
									offset++;
								}
								else
								{
									// Average adds half the sum of left and above, rounded down,
									// with a missing neighbour taken as 0. On the first row only
									// left counts: left 100 adds 50.
									red = (imageData[offset] += (byte)(imageData[offset - 3] / 2));
									offset++;
									green = (imageData[offset] += (byte)(imageData[offset - 3] / 2));
									offset++;
									blue = (imageData[offset] += (byte)(imageData[offset - 3] / 2));
									offset++;
								}
							}
							else if (col == 0)
							{
								// In column 0 only the pixel above counts. Above 51 adds 25.
								red = (imageData[offset] += (byte)(imageData[offset - (width * 3 + 1)] / 2));
								offset++;
								green = (imageData[offset] += (byte)(imageData[offset - (width * 3 + 1)] / 2));
								offset++;
								blue = (imageData[offset] += (byte)(imageData[offset - (width * 3 + 1)] / 2));
								offset++;
							}
							else
							{
								// Left 100 and above 51 add (151)/2 = 75 before the byte wraps.
								red = (imageData[offset] += (byte)((imageData[offset - (width * 3 + 1)] + imageData[offset - 3]) / 2));
								offset++;
								green = (imageData[offset] += (byte)((imageData[offset - (width * 3 + 1)] + imageData[offset - 3]) / 2));
								offset++;
								blue = (imageData[offset] += (byte)((imageData[offset - (width * 3 + 1)] + imageData[offset - 3]) / 2));
								offset++;
							}
							image.SetPixel(new ColorBrush(red, green, blue), col, row);
						}
					}
					else
					{
						// An unknown filter byte leaves the row unset and does not advance offset,
						// so the next row starts reading at that same byte.
						if (imageData[offset] != 4)
						{
							continue;
						}
						offset++;
						for (int col = 0; col < image.Width; col++)
						{
							if (row == 0)
							{
								if (col == 0)
								{
									red = imageData[offset];
									offset++;
									green = imageData[offset];
									offset++;
									blue = imageData[offset];
									offset++;
								}
								else
								{
									// With above and upper-left at 0 the estimate equals left, so
									// PaethPredictor returns left.
									red = (imageData[offset] += PaethPredictor(imageData[offset - 3], 0, 0));
									offset++;
									green = (imageData[offset] += PaethPredictor(imageData[offset - 3], 0, 0));
									offset++;
									blue = (imageData[offset] += PaethPredictor(imageData[offset - 3], 0, 0));
									offset++;
								}
							}
							else if (col == 0)
							{
								// With left and upper-left at 0 the estimate equals above, so the
								// predictor always yields above.
								red = (imageData[offset] += PaethPredictor(0, imageData[offset - (width * 3 + 1)], 0));
								offset++;
								green = (imageData[offset] += PaethPredictor(0, imageData[offset - (width * 3 + 1)], 0));
								offset++;
								blue = (imageData[offset] += PaethPredictor(0, imageData[offset - (width * 3 + 1)], 0));
								offset++;
							}
							else
							{
								// The upper-left neighbour sits one stride up and three bytes to
								// the left.
								red = (imageData[offset] += PaethPredictor(imageData[offset - 3], imageData[offset - (width * 3 + 1)], imageData[offset - (width * 3 + 1) - 3]));
								offset++;
								green = (imageData[offset] += PaethPredictor(imageData[offset - 3], imageData[offset - (width * 3 + 1)], imageData[offset - (width * 3 + 1) - 3]));
								offset++;
								blue = (imageData[offset] += PaethPredictor(imageData[offset - 3], imageData[offset - (width * 3 + 1)], imageData[offset - (width * 3 + 1) - 3]));
								offset++;
							}
							image.SetPixel(new ColorBrush(red, green, blue), col, row);
						}
					}
				}
				return;
			}
			for (int row = 0; row < image.Height; row++)
			{
				// Skips one byte at each row start when the buffer has exactly one extra byte per
				// row beyond width*3*height. For example, width 2 and height 3 expect 18 bytes, so
				// 21 trigger the skip.
				if (imageData.Length - width * 3 * height == height)
				{
					offset++;
				}
				for (int col = 0; col < image.Width; col++)
				{
					// A triple that would run past the end is left unset, while offset keeps
					// advancing by 3.
					if (offset + 2 < imageData.Length)
					{
						image.SetPixel(new ColorBrush(imageData[offset], imageData[offset + 1], imageData[offset + 2]), col, row);
					}
					offset += 3;
				}
			}
		}
	}
}
