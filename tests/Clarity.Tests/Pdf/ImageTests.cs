using System.IO;
using System.Linq;
using Drawing;
using ImageModels;
using PngEncoding;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>PNG decoding (PngEncoder.ConvertImage and the PngDecoding scanline decoders).</summary>
	public class ImageTests
	{
		/// <summary>A PNG file: IHDR, the optional PLTE and tRNS, one IDAT holding the given filtered rows, IEND
		/// (the reader checks no CRC, so zeros stand in).</summary>
		private static byte[] Png(int width, int height, int bitDepth, int colorType, bool interlaced, byte[] rows, byte[] palette = null, byte[] transparency = null)
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			void Chunk(string type, byte[] data)
			{
				png.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
				png.Write(type.Select(c => (byte)c).ToArray(), 0, 4);
				png.Write(data, 0, data.Length);
				png.Write(new byte[4], 0, 4);
			}
			Chunk("IHDR", new byte[] { 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, (byte)bitDepth, (byte)colorType, 0, 0, (byte)(interlaced ? 1 : 0) });
			if (palette != null) Chunk("PLTE", palette);
			if (transparency != null) Chunk("tRNS", transparency);
			Chunk("IDAT", PdfSamples.Zlib(rows));
			Chunk("IEND", new byte[0]);
			return png.ToArray();
		}

		private static object Pixels(PixelImage image)
		{
			switch (image.PixelData)
			{
				case RgbaImage rgba: return rgba.ImageData;
				case GrayImage gray: return gray.ImageData;
				default: return image.PixelData;
			}
		}

		// A 3x1 interlaced image leaves Adam7 passes 2, 3, 5 and 7 empty: they hold no scanline and no filter byte,
		// so the image decodes like the same pixels (1, 0, 1) stored plainly. Pixels 0, 2 and 1 come in passes 1, 4
		// and 6.
		[Theory]
		[InlineData(1, 3)]
		[InlineData(8, 0)]
		public void InterlacedImageWithEmptyPasses_DecodesLikePlainImage(int bitDepth, int colorType)
		{
			var palette = colorType == 3 ? new byte[] { 0, 0, 0, 255, 255, 255 } : null;
			byte on = (byte)(bitDepth == 1 ? 0x80 : 255);
			var plain = bitDepth == 1 ? new byte[] { 0, 0xA0 } : new byte[] { 0, 255, 0, 255 };
			var interlaced = new byte[] { 0, on, 0, on, 0, 0 };
			var expected = PngEncoder.ConvertImage(Png(3, 1, bitDepth, colorType, false, plain, palette), FormatCode.Default);
			var actual = PngEncoder.ConvertImage(Png(3, 1, bitDepth, colorType, true, interlaced, palette), FormatCode.Default);
			Assert.Equal(Pixels(expected), Pixels(actual));
		}
	}
}
