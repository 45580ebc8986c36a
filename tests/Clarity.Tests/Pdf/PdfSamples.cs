using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Clarity.Tests.Pdf
{
	/// <summary>Writes small PDF files for the combine and split tests: a classic cross-reference table, or an
	/// object stream with a cross-reference stream (PDF 1.5).</summary>
	internal static class PdfSamples
	{
		private static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

		private static string Content(string text) => "BT /F1 24 Tf 72 700 Td (" + text + ") Tj ET";

		/// <summary>One page per text; objects 1 catalog, 2 pages, 3 font, then a page and its content per text.</summary>
		internal static void Classic(string path, params string[] pageTexts)
		{
			var objects = new List<string> { "<</Type/Catalog/Pages 2 0 R>>", null, "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>" };
			var kids = new List<string>();
			foreach (var text in pageTexts)
			{
				kids.Add((objects.Count + 1) + " 0 R");
				objects.Add("<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]/Resources<</Font<</F1 3 0 R>>>>/Contents " + (objects.Count + 2) + " 0 R>>");
				var content = Content(text);
				objects.Add("<</Length " + content.Length + ">>stream\n" + content + "\nendstream");
			}
			objects[1] = "<</Type/Pages/Kids[" + string.Join(" ", kids) + "]/Count " + kids.Count + ">>";
			Write(path, objects);
		}

		/// <summary>One page with a signature field per name, each field its own widget, listed in the page's
		/// annotations and in the catalog's AcroForm (objects 6, 7 …).</summary>
		internal static void WithSignatureFields(string path, string pageText, params string[] fieldNames)
		{
			WithFields(path, pageText, fieldNames.Select(n => "/FT/Sig/T(" + n + ")").ToArray());
		}

		/// <summary>As WithSignatureFields, each field's own entries (/FT, /T, /V …) given.</summary>
		internal static void WithFields(string path, string pageText, params string[] fieldEntries)
		{
			var fields = string.Join(" ", fieldEntries.Select((n, i) => (i + 6) + " 0 R"));
			var content = Content(pageText);
			var objects = new List<string> { "<</Type/Catalog/Pages 2 0 R/AcroForm<</Fields[" + fields + "]>>>>", "<</Type/Pages/Kids[4 0 R]/Count 1>>",
				"<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>",
				"<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]/Resources<</Font<</F1 3 0 R>>>>/Contents 5 0 R/Annots[" + fields + "]>>",
				"<</Length " + content.Length + ">>stream\n" + content + "\nendstream" };
			objects.AddRange(fieldEntries.Select((n, i) => "<</Type/Annot/Subtype/Widget" + n + "/F 4/P 4 0 R/Rect[72 " + (600 - 80 * i) + " 272 " + (650 - 80 * i) + "]>>"));
			Write(path, objects);
		}

		private static void Write(string path, List<string> objects)
		{
			var pdf = new MemoryStream();
			pdf.Write(Ascii("%PDF-1.4\n"), 0, 9);
			var offsets = new List<long>();
			for (int i = 0; i < objects.Count; i++)
			{
				offsets.Add(pdf.Position);
				var bytes = Ascii((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
				pdf.Write(bytes, 0, bytes.Length);
			}
			var xref = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
			foreach (var o in offsets) xref.Append(o.ToString("D10") + " 00000 n \n");
			xref.Append("trailer\n<</Size " + (objects.Count + 1) + "/Root 1 0 R>>\nstartxref\n" + pdf.Position + "\n%%EOF\n");
			var tail = Ascii(xref.ToString());
			pdf.Write(tail, 0, tail.Length);
			File.WriteAllBytes(path, pdf.ToArray());
		}

		/// <summary>One page whose catalog, pages, page and font objects sit in a compressed object stream,
		/// found through a cross-reference stream (with an /Index of its one subsection when indexed is set).</summary>
		internal static void WithObjectStream(string path, string pageText, bool indexed = false)
		{
			var inner = new[] { "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>",
				"<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]/Resources<</Font<</F1 4 0 R>>>>/Contents 5 0 R>>",
				"<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>" };
			var header = new StringBuilder();
			var body = new StringBuilder();
			for (int i = 0; i < inner.Length; i++)
			{
				header.Append((i + 1) + " " + body.Length + " ");
				body.Append(inner[i] + "\n");
			}
			var packed = Zlib(Ascii(header.ToString() + body));
			var content = Content(pageText);
			var pdf = new MemoryStream();
			void Put(byte[] b) => pdf.Write(b, 0, b.Length);
			Put(Ascii("%PDF-1.5\n"));
			long content5 = pdf.Position;
			Put(Ascii("5 0 obj\n<</Length " + content.Length + ">>stream\n" + content + "\nendstream\nendobj\n"));
			long stream6 = pdf.Position;
			Put(Ascii("6 0 obj\n<</Type/ObjStm/N 4/First " + header.Length + "/Filter/FlateDecode/Length " + packed.Length + ">>stream\n"));
			Put(packed);
			Put(Ascii("\nendstream\nendobj\n"));
			long xref7 = pdf.Position;
			var rows = new (int Type, long Field2, int Field3)[] { (0, 0, 65535), (2, 6, 0), (2, 6, 1), (2, 6, 2), (2, 6, 3), (1, content5, 0), (1, stream6, 0), (1, xref7, 0) };
			var table = rows.SelectMany(r => new[] { (byte)r.Type, (byte)(r.Field2 >> 24), (byte)(r.Field2 >> 16), (byte)(r.Field2 >> 8), (byte)r.Field2, (byte)(r.Field3 >> 8), (byte)r.Field3 }).ToArray();
			Put(Ascii("7 0 obj\n<</Type/XRef/Size 8" + (indexed ? "/Index[0 8]" : "") + "/W[1 4 2]/Root 1 0 R/Length " + table.Length + ">>stream\n"));
			Put(table);
			Put(Ascii("\nendstream\nendobj\nstartxref\n" + xref7 + "\n%%EOF\n"));
			File.WriteAllBytes(path, pdf.ToArray());
		}

		/// <summary>zlib format (RFC 1950): header, deflate data, Adler-32 of the input.</summary>
		internal static byte[] Zlib(byte[] data)
		{
			var ms = new MemoryStream();
			ms.WriteByte(0x78); ms.WriteByte(0x9C);
			using (var deflate = new DeflateStream(ms, CompressionLevel.Optimal, true)) deflate.Write(data, 0, data.Length);
			uint a = 1, b = 0;
			foreach (var x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
			uint adler = (b << 16) | a;
			ms.WriteByte((byte)(adler >> 24)); ms.WriteByte((byte)(adler >> 16)); ms.WriteByte((byte)(adler >> 8)); ms.WriteByte((byte)adler);
			return ms.ToArray();
		}
	}
}
