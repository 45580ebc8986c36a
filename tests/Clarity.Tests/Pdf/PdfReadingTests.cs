using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Core.BelleTor.Merger;
using ImageCodecs;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>Reading existing PDFs: image extraction (PdfImage and the ImageCodecs decoders) and text
	/// extraction (PageTextExtractor) over files opened by MergeDocument.</summary>
	public class PdfReadingTests
	{
		private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

		/// <summary>Writes a one-page PDF with the given objects from number 4 on (1 catalog, 2 pages, 3 page with
		/// the given resources) and opens it.</summary>
		private static MergeDocument Open(string resources, params string[] objects) => OpenWithTrailer("", resources, objects);

		private static MergeDocument OpenWithTrailer(string trailer, string resources, params string[] objects)
		{
			var all = new List<string> { "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>",
				"<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]/Resources" + resources + ">>" };
			all.AddRange(objects);
			var pdf = new StringBuilder("%PDF-1.4\n");
			var offsets = new List<int>();
			for (int i = 0; i < all.Count; i++)
			{
				offsets.Add(pdf.Length);
				pdf.Append((i + 1) + " 0 obj\n" + all[i] + "\nendobj\n");
			}
			int xref = pdf.Length;
			pdf.Append("xref\n0 " + (all.Count + 1) + "\n0000000000 65535 f \n");
			foreach (var o in offsets) pdf.Append(o.ToString("D10") + " 00000 n \n");
			pdf.Append("trailer\n<</Size " + (all.Count + 1) + "/Root 1 0 R" + trailer + ">>\nstartxref\n" + xref + "\n%%EOF\n");
			var path = Path.Combine(Path.GetTempPath(), "pdfreading-" + Guid.NewGuid().ToString("N") + ".pdf");
			File.WriteAllBytes(path, Latin1.GetBytes(pdf.ToString()));
			return new MergeDocument(path);
		}

		private static string Stream(string dictionary, byte[] data) =>
			"<<" + dictionary + "/Length " + data.Length + ">>stream\n" + Latin1.GetString(data) + "\nendstream";

		private static byte[] Zlib(byte[] data)
		{
			var ms = new MemoryStream();
			ms.WriteByte(0x78); ms.WriteByte(0x9C);
			using (var deflate = new DeflateStream(ms, CompressionLevel.Optimal, true)) deflate.Write(data, 0, data.Length);
			uint a = 1, b = 0;
			foreach (var x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
			foreach (var s in new[] { 24, 16, 8, 0 }) ms.WriteByte((byte)(((b << 16) | a) >> s));
			return ms.ToArray();
		}

		/// <summary>Decodes the image stream of object 4 the way the extraction does and returns the PNG written.</summary>
		private static byte[] ExtractImage(MergeDocument doc)
		{
			var image = new PdfImage(doc.IndirectObjects[4].GetStream());
			Assert.True(image.TryCreateExtractor());
			return image.GetImage().Data;
		}

		// Predictor 15 rows of an indexed image may use any PNG filter; a Sub-filtered image decodes to the same
		// picture as the unfiltered one.
		[Fact]
		public void IndexedImage_PngSubFilteredRows_DecodeLikeUnfilteredRows()
		{
			string Indexed(byte[] rows) => Stream("/Type/XObject/Subtype/Image/Width 2/Height 2/BitsPerComponent 8/ColorSpace[/Indexed/DeviceRGB 1 5 0 R]"
				+ "/Filter/FlateDecode/DecodeParms<</Predictor 15/Colors 1/Columns 2>>", Zlib(rows));
			var palette = Stream("", new byte[] { 255, 0, 0, 0, 255, 0 });
			var none = ExtractImage(Open("<<>>", Indexed(new byte[] { 0, 0, 1, 0, 1, 0 }), palette));
			var sub = ExtractImage(Open("<<>>", Indexed(new byte[] { 1, 0, 1, 1, 1, 255 }), palette));
			Assert.Equal(none, sub);
		}

		// An RGB image with a soft mask whose rows each carry one leading byte decodes like the same image without
		// those bytes.
		[Fact]
		public void SoftMaskedRgbImage_RowPrefixBytes_DecodeLikePlainRows()
		{
			string Rgb(byte[] data) => Stream("/Type/XObject/Subtype/Image/Width 2/Height 2/BitsPerComponent 8/ColorSpace/DeviceRGB/SMask 5 0 R", data);
			var mask = Stream("/Type/XObject/Subtype/Image/Width 2/Height 2/BitsPerComponent 8/ColorSpace/DeviceGray", new byte[] { 255, 128, 64, 255 });
			var plain = ExtractImage(Open("<<>>", Rgb(new byte[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 }), mask));
			var prefixed = ExtractImage(Open("<<>>", Rgb(new byte[] { 0, 10, 20, 30, 40, 50, 60, 0, 70, 80, 90, 100, 110, 120 }), mask));
			Assert.Equal(plain, prefixed);
		}
	}
}
