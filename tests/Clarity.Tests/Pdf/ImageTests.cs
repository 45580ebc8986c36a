using System.IO;
using System.Linq;
using System.Text;
using Core.BelleTor.Merger;
using Drawing;
using ImageModels;
using PngEncoding;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>PNG decoding (PngEncoder.ConvertImage and the PngDecoding scanline decoders), and CCITT fax decoding
	/// (ImageCodecs.CcittFaxDecoder and Group4FaxDecoder).</summary>
	public class ImageTests
	{
		/// <summary>A PNG file: IHDR, the optional PLTE and tRNS, one IDAT holding the given filtered rows, IEND
		/// (the reader checks no CRC, so zeros stand in).</summary>
		internal static byte[] Png(int width, int height, int bitDepth, int colorType, bool interlaced, byte[] rows, byte[] palette = null, byte[] transparency = null)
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

		// The bits after a row's last pixel are padding and may hold anything: a one-pixel palette image whose
		// padding bits are all set decodes like one whose padding is clear, though they name no palette entry.
		[Theory]
		[InlineData(1, 0x7F)]
		[InlineData(2, 0x3F)]
		[InlineData(4, 0x0F)]
		public void PaletteImage_PaddingBitsAfterTheLastPixel_AreIgnored(int bitDepth, byte padded)
		{
			var palette = new byte[] { 10, 20, 30 };
			var expected = PngEncoder.ConvertImage(Png(1, 1, bitDepth, 3, false, new byte[] { 0, 0 }, palette), FormatCode.Default);
			var actual = PngEncoder.ConvertImage(Png(1, 1, bitDepth, 3, false, new byte[] { 0, padded }, palette), FormatCode.Default);
			Assert.Equal(Pixels(expected), Pixels(actual));
		}

		// Two palette images, one red and one blue, saved in turn with one SaveOptions that names no palette: each
		// gets its own palette, so the blue image still comes back blue.
		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		[InlineData(4)]
		[InlineData(8)]
		public void PaletteImages_SavedWithSharedOptions_KeepTheirOwnColours(int bitDepth)
		{
			var red = PngEncoder.ConvertImage(Png(1, 1, bitDepth, 3, false, new byte[] { 0, 0 }, new byte[] { 255, 0, 0 }), FormatCode.Default);
			var blue = PngEncoder.ConvertImage(Png(1, 1, bitDepth, 3, false, new byte[] { 0, 0 }, new byte[] { 0, 0, 255 }), FormatCode.Default);
			var options = new SaveOptions(false, 6);
			PngEncoder.ToBytes(red, options);
			Assert.Equal(Pixels(blue), Pixels(PngEncoder.ConvertImage(PngEncoder.ToBytes(blue, options), FormatCode.Default)));
		}

		/// <summary>Decodes a one-row CCITT fax image of object 4 in a one-page PDF and gives its pixels, 1 for white and
		/// 0 for black.</summary>
		private static string FaxRow(string decodeParms, byte[] data)
		{
			var latin1 = Encoding.GetEncoding(28591);
			var objects = new[] { "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>", "<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]>>",
				"<</Type/XObject/Subtype/Image/Width 8/Height 1/BitsPerComponent 1/ColorSpace/DeviceGray/Filter/CCITTFaxDecode/DecodeParms<<"
				+ decodeParms + "/Columns 8>>/Length " + data.Length + ">>stream\n" + latin1.GetString(data) + "\nendstream" };
			var pdf = new StringBuilder("%PDF-1.4\n");
			var offsets = objects.Select((o, i) => { int at = pdf.Length; pdf.Append(i + 1 + " 0 obj\n" + o + "\nendobj\n"); return at; }).ToList();
			int xref = pdf.Length;
			pdf.Append("xref\n0 5\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => o.ToString("D10") + " 00000 n \n")));
			pdf.Append("trailer\n<</Size 5/Root 1 0 R>>\nstartxref\n" + xref + "\n%%EOF\n");
			var image = new PdfImage(new MergeDocument(latin1.GetBytes(pdf.ToString())).IndirectObjects[4].GetStream());
			Assert.True(image.TryCreateExtractor());
			image.ImageExtractor.Decode(image);
			var pixels = image.ImageExtractor.Image.PixelData;
			return string.Concat(Enumerable.Range(0, 8).Select(x => pixels is RgbImage rgb ? rgb.ImageData[0][x].X / 65535 : ((IndexedImage)pixels).ImageData[0][x].First / 255));
		}

		// Eight pixels, a white run of 4 then a black run of 4: coded as a Group 4 horizontal mode (001 1011 011) and
		// as a one-dimensional Group 3 line (1011 011). BlackIs1 shows the runs the other way round.
		[Theory]
		[InlineData("/K -1", new byte[] { 0x36, 0xC0, 0, 0 }, "11110000")]
		[InlineData("/K -1/BlackIs1 true", new byte[] { 0x36, 0xC0, 0, 0 }, "00001111")]
		[InlineData("/K 0", new byte[] { 0xB6, 0, 0, 0 }, "11110000")]
		public void FaxImage_WhiteAndBlackRuns_DecodeToWhiteAndBlackPixels(string decodeParms, byte[] data, string pixels)
		{
			Assert.Equal(pixels, FaxRow(decodeParms, data));
		}
	}
}
