using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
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

		private static MergeDocument OpenWithTrailer(string trailer, string resources, params string[] objects) =>
			new MergeDocument(Write(trailer, resources, objects));

		private static string Write(string trailer, string resources, params string[] objects)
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
			return path;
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

		// A Type1 font given directly in the page's font dictionary, whose ToUnicode maps a range to an array of
		// two-unit targets (a ligature, and a pair whose joined decimal values pass Int32).
		[Fact]
		public void ExtractText_DirectFontWithMultiUnitToUnicodeRange_GivesThePairs()
		{
			var cmap = "/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n1 begincodespacerange\n<00> <FF>\nendcodespacerange\n"
				+ "1 beginbfrange\n<01> <02> [<00660069> <6C347A0B>]\nendbfrange\nendcmap\nend\nend";
			var doc = Open("<</Font 4 0 R>>", "<</F1<</Type/Font/Subtype/Type1/BaseFont/Helvetica/ToUnicode 5 0 R>>>>", Stream("", Latin1.GetBytes(cmap)));
			var extractor = new PageTextExtractor(1);
			extractor.RegisterPageFonts(new[] { "Helvetica" }, (PdfMerging.PdfDictionary)doc.IndirectObjects[4].GetPdfObject(), 0);
			extractor.TextContentList[0].TextContents.Add(new TextSegment { Content = new byte[] { 1, 2 }, PositionX = 72, PositionY = 700, FontReference = "F1", FontSize = 12 });
			Assert.Equal("fi\u6C34\u7A0B", extractor.ExtractText(0, -1, -1, -1, -1, new TextVisibleOption()));
		}

		private static byte[] Rc4(byte[] key, byte[] data)
		{
			var box = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
			for (int i = 0, j = 0; i < 256; i++)
			{
				j = (j + box[i] + key[i % key.Length]) & 255;
				var t = box[i]; box[i] = box[j]; box[j] = t;
			}
			var result = new byte[data.Length];
			for (int k = 0, i = 0, j = 0; k < data.Length; k++)
			{
				i = (i + 1) & 255; j = (j + box[i]) & 255;
				var t = box[i]; box[i] = box[j]; box[j] = t;
				result[k] = (byte)(data[k] ^ box[(box[i] + box[j]) & 255]);
			}
			return result;
		}

		private static byte[] Rc4Rounds(byte[] key, byte[] data)
		{
			for (int round = 0; round < 20; round++) data = Rc4(key.Select(b => (byte)(b ^ round)).ToArray(), data);
			return data;
		}

		private static string Hex(byte[] bytes) => "<" + string.Concat(bytes.Select(b => b.ToString("X2"))) + ">";

		// A file encrypted by the standard handler, revision 3, with the default 40-bit key (no /Length), an owner
		// password and an empty user password, opens without a password.
		[Fact]
		public void Open_Rc4FortyBitRevision3File_WithEmptyUserPassword()
		{
			var md5 = MD5.Create();
			var pad = new byte[] { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
				0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };
			var id = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
			var ownerPad = Encoding.ASCII.GetBytes("owner").Concat(pad).Take(32).ToArray();
			var hash = md5.ComputeHash(ownerPad);
			for (int i = 0; i < 50; i++) hash = md5.ComputeHash(hash);
			var owner = Rc4Rounds(hash.Take(5).ToArray(), pad);
			hash = md5.ComputeHash(pad.Concat(owner).Concat(BitConverter.GetBytes(-4)).Concat(id).ToArray());
			for (int i = 0; i < 50; i++) hash = md5.ComputeHash(hash, 0, 5);
			var user = Rc4Rounds(hash.Take(5).ToArray(), md5.ComputeHash(pad.Concat(id).ToArray())).Concat(new byte[16]).ToArray();

			var doc = OpenWithTrailer("/Encrypt 4 0 R/ID[" + Hex(id) + Hex(id) + "]", "<<>>",
				"<</Filter/Standard/V 1/R 3/O " + Hex(owner) + "/U " + Hex(user) + "/P -4>>");
			Assert.Equal(1, doc.Pages.Count);
		}

		// A revision 2 file (owner "owner", user "user", copying allowed) opens with either password and refuses
		// a wrong one; asked only for the level, the user password is User and a wrong one None.
		[Fact]
		public void Rc4Revision2File_UserPasswordIsChecked()
		{
			var md5 = MD5.Create();
			var pad = SecurityHandler.Filler;
			var id = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
			byte[] Padded(string password) => Encoding.ASCII.GetBytes(password).Concat(pad).Take(32).ToArray();
			var owner = Rc4(md5.ComputeHash(Padded("owner")).Take(5).ToArray(), Padded("user"));
			var key = md5.ComputeHash(Padded("user").Concat(owner).Concat(BitConverter.GetBytes(-4)).Concat(id).ToArray()).Take(5).ToArray();
			var encrypt = "<</Filter/Standard/V 1/R 2/O " + Hex(owner) + "/U " + Hex(Rc4(key, pad)) + "/P -4>>";
			var path = Write("/Encrypt 4 0 R/ID[" + Hex(id) + Hex(id) + "]", "<<>>", encrypt);

			Assert.Equal(1, new MergeDocument(path, "user").Pages.Count);
			Assert.Equal(1, new MergeDocument(path, "owner").Pages.Count);
			Assert.Throws<MergeStateException>(() => new MergeDocument(path, "wrong"));
			var doc = Open("<<>>", encrypt, Hex(id));
			var dictionary = (PdfMerging.PdfDictionary)doc.IndirectObjects[4].GetPdfObject();
			var idString = (PdfMerging.StringObjectBase)doc.IndirectObjects[5].GetPdfObject();
			Assert.Equal(KindLevel.User, SecurityHandler.Create(dictionary, "user", idString, true).PasswordInformation);
			Assert.Equal(KindLevel.None, SecurityHandler.Create(dictionary, "wrong", idString, true).PasswordInformation);
		}

		// A stream handed over right after it was written, its position at the end, opens from its start.
		[Fact]
		public void Open_StreamPositionedAtItsEnd_ReadsFromTheStart()
		{
			var stream = new MemoryStream();
			var bytes = File.ReadAllBytes(Write("", "<<>>"));
			stream.Write(bytes, 0, bytes.Length);
			Assert.Equal(1, new MergeDocument(stream).Pages.Count);
		}

		// A trailer or cross-reference stream whose /Prev leads back to a section already read (here its own) is
		// reported as a damaged file.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Open_PrevLinkBackToASectionRead_IsReported(bool xrefStream)
		{
			var path = xrefStream ? Path.GetTempFileName() : Write("", "<<>>");
			if (xrefStream) PdfSamples.WithObjectStream(path, "A");
			var text = File.ReadAllText(path, Latin1);
			var section = text.Substring(text.LastIndexOf("startxref\n", StringComparison.Ordinal) + 10).Split('\n')[0];
			File.WriteAllText(path, text.Replace("/Root 1 0 R", "/Root 1 0 R/Prev " + section), Latin1);
			Assert.Throws<MergeException>(() => new MergeDocument(path));
		}

		// A cross-reference stream pointing to a stream section (/XRefStm, here with the catalog, pages and page) and
		// to a previous section (/Prev, here only the free entry) reads both.
		[Fact]
		public void Open_XRefStreamWithXRefStmAndPrev_ReadsBothSections()
		{
			var pdf = new StringBuilder("%PDF-1.5\n");
			var offsets = new List<int>();
			void Add(string obj) { offsets.Add(pdf.Length); pdf.Append(offsets.Count + " 0 obj\n" + obj + "\nendobj\n"); }
			string Row(int type, int offset) => Latin1.GetString(new[] { (byte)type, (byte)(offset >> 24), (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, (byte)0, (byte)0 });
			string Section(string index, string rows, string more) => Stream("/Type/XRef/Size 7/Index[" + index + "]/W[1 4 2]" + more, Latin1.GetBytes(rows));
			Add("<</Type/Catalog/Pages 2 0 R>>");
			Add("<</Type/Pages/Kids[3 0 R]/Count 1>>");
			Add("<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]>>");
			Add(Section("1 3", Row(1, offsets[0]) + Row(1, offsets[1]) + Row(1, offsets[2]), ""));
			Add(Section("0 1", Row(0, 0), ""));
			Add(Section("4 2", Row(1, offsets[3]) + Row(1, offsets[4]), "/Root 1 0 R/Prev " + offsets[4] + "/XRefStm " + offsets[3]));
			pdf.Append("startxref\n" + offsets[5] + "\n%%EOF\n");
			var path = Path.Combine(Path.GetTempPath(), "pdfreading-" + Guid.NewGuid().ToString("N") + ".pdf");
			File.WriteAllBytes(path, Latin1.GetBytes(pdf.ToString()));

			Assert.Equal(1, new MergeDocument(path).Pages.Count);
		}

		/// <summary>A stream object of the given length, which pushes what follows it along or makes the file
		/// larger than 128 KB, so that it is read in 32 KB segments.</summary>
		private static string Padding(int length) => Stream("", Enumerable.Repeat((byte)32, length).ToArray());

		// A hex string with an odd number of digits ends as if a 0 followed its last digit, from a small file and
		// from a large one.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void HexStringWithOddDigits_LastDigitIsAHighNibble(bool large)
		{
			var doc = Open("<<>>", "<414>", large ? Padding(140000) : "null");
			Assert.Equal(new byte[] { 0x41, 0x40 }, ((PdfMerging.StringObjectBase)doc.IndirectObjects[4].GetPdfObject()).GetRawBytes());
		}

		// The document security store's certificate and revocation list streams, compressed as usual, read as their
		// decoded bytes.
		[Fact]
		public void DocumentSecurityStore_CompressedStreams_ReadDecoded()
		{
			var certificate = Enumerable.Range(0, 300).Select(i => (byte)(i * 3)).ToArray();
			var revocationList = Enumerable.Range(0, 200).Select(i => (byte)(i * 5)).ToArray();
			var doc = Open("<<>>", "<</Certs[5 0 R]/CRLs[6 0 R]>>", Stream("/Filter/FlateDecode", Zlib(certificate)), Stream("/Filter/FlateDecode", Zlib(revocationList)));
			var store = new DocumentSecurityStore((PdfMerging.PdfDictionary)doc.IndirectObjects[4].GetPdfObject());
			Assert.Equal(new[] { certificate }, store.Certificates);
			Assert.Equal(new[] { revocationList }, store.CertificateRevocationLists);
		}

		/// <summary>LZW with literal codes only, 9 bits wide: a clear code before every 250 bytes, then the end code.</summary>
		private static byte[] Lzw(byte[] data)
		{
			var codes = new List<int>();
			for (int i = 0; i < data.Length; i++)
			{
				if (i % 250 == 0) codes.Add(256);
				codes.Add(data[i]);
			}
			codes.Add(257);
			var result = new byte[(codes.Count * 9 + 7) / 8];
			for (int bit = 0; bit < codes.Count * 9; bit++)
				if ((codes[bit / 9] >> (8 - bit % 9) & 1) != 0) result[bit / 8] |= (byte)(0x80 >> bit % 8);
			return result;
		}

		// Filtered streams of a file read in segments: LZW data that crosses the first 32 KB boundary, ASCII85 made
		// of zero groups ("z", four bytes each), and ASCIIHex then LZW (also from a small file).
		[Theory]
		[InlineData("/LZWDecode", true)]
		[InlineData("/ASCII85Decode", true)]
		[InlineData("[/ASCIIHexDecode/LZWDecode]", true)]
		[InlineData("[/ASCIIHexDecode/LZWDecode]", false)]
		public void FilteredStream_DecodesToItsData(string filter, bool large)
		{
			var data = Enumerable.Range(0, 2000).Select(i => (byte)(i * 7)).ToArray();
			var encoded = Lzw(data);
			if (filter == "/ASCII85Decode")
			{
				data = new byte[400];
				encoded = Latin1.GetBytes(new string('z', 100) + "~>");
			}
			else if (filter.StartsWith("[/ASCIIHex"))
				encoded = Latin1.GetBytes(string.Concat(encoded.Select(b => b.ToString("X2"))) + ">");
			var doc = Open("<<>>", large ? Padding(32000) : "null", Stream("/Filter" + filter, encoded), large ? Padding(100000) : "null");
			Assert.Equal(data, doc.IndirectObjects[5].GetStream().GetRawData());
		}
	}
}
