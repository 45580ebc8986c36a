/*
 * Opens a font collection from a path, falling back to a file of the same name in the fonts
 * resource directory, or from a caller-supplied stream. The constructors read the table of
 * per-font offsets and the font names once and keep them. GetFont then builds a TrueTypeFont at
 * one of those offsets, reopening and closing the file each time when the collection came from a
 * path. A name lookup is turned into an index first.
 */
using Fonts;
using Graphics.BelleTor;
using System;
using System.IO;
namespace Core.BelleTor.Text
{
	internal class TrueTypeCollection
	{
		private Stream stream;
		private string[] fontNames;
		private int[] fontOffsets;
		private string filePath;
		public TrueTypeCollection(string filePath)
		{
			this.filePath = filePath;
			if (File.Exists(filePath))
			{
				stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			else
			{
				string fileName = Path.GetFileName(filePath);
				string resourcePath = Path.Combine(PageSettings.PathToFontsResourceDirectory, fileName);
				if (File.Exists(resourcePath))
				{
					stream = new FileStream(resourcePath, FileMode.Open, FileAccess.Read, FileShare.Read);
				}
			}
			// Neither the given path nor the resource fallback exists, so there is nothing to
			// read.
			if (stream == null)
			{
				throw new WebFontException("True type font collection file could not be found.");
			}
			fontOffsets = ReadFontOffsets(stream);
			fontNames = OpenTypeFont.ReadFontNames(stream, fontOffsets);
			// The path-based instance closes its file here; GetFont reopens it on demand.
			stream.Close();
		}
		/// <summary>
		/// The caller's stream is kept open and reused by every GetFont call.
		/// </summary>
		public TrueTypeCollection(Stream stream)
		{
			this.stream = stream;
			fontOffsets = ReadFontOffsets(stream);
			fontNames = OpenTypeFont.ReadFontNames(stream, fontOffsets);
		}
		public TrueTypeFont GetFont(int index)
		{
			TrueTypeFont result = null;
			if (fontOffsets == null)
			{
				throw new WebFontException("True type font collection not available");
			}
			// Reopen by path, with the same fallback as the constructor, because the stream closed
			// after construction.
			if (filePath != null)
			{
				if (File.Exists(filePath))
				{
					stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
				}
				else
				{
					string fileName = Path.GetFileName(filePath);
					string resourcePath = Path.Combine(PageSettings.PathToFontsResourceDirectory, fileName);
					if (File.Exists(resourcePath))
					{
						stream = new FileStream(resourcePath, FileMode.Open, FileAccess.Read, FileShare.Read);
					}
				}
			}
			if (stream == null)
			{
				throw new WebFontException("True type font collection file could not be found.");
			}
			if (index < fontOffsets.Length)
			{
				result = new TrueTypeFont(stream, fontOffsets[index]);
			}
			else
			{
				throw new WebFontException("Font index is out side the bounds of the true type font collection length");
			}
			// Only streams this class opened are closed; a caller's stream stays open.
			if (filePath != null)
			{
				stream.Close();
			}
			return result;
		}
		public TrueTypeFont GetFont(string fontName)
		{
			int index = -1;
			if (fontNames == null)
			{
				throw new WebFontException("True type font collection not available");
			}
			// The loop does not stop at a match, so with duplicate names the last index wins;
			// Equals is an ordinal, case-sensitive comparison.
			for (int i = 0; i < fontNames.Length; i++)
			{
				if (fontName.Equals(fontNames[i]))
				{
					index = i;
				}
			}
			if (index != -1)
			{
				return GetFont(index);
			}
			throw new WebFontException("Font name not present in the true type font collection");
		}
		public string[] GetFontNames()
		{
			return fontNames;
		}
		/// <summary>
		/// Returns one big-endian 32-bit font offset for each font listed in the header.
		/// </summary>
		private static int[] ReadFontOffsets(Stream stream)
		{
			stream.Seek(0L, SeekOrigin.Begin);
			byte[] buffer = new byte[4];
			stream.Read(buffer, 0, 4);
			int[] offsets = null;
			// The first four bytes must match the collection signature, otherwise the format is
			// rejected.
			if (buffer[0] == 116 && buffer[1] == 116 && buffer[2] == 99 && buffer[3] == 102)
			{
				stream.Seek(5L, SeekOrigin.Begin);
				stream.ReadByte();
				stream.Seek(11L, SeekOrigin.Begin);
				// The count comes from the single byte at offset 11, so it ranges from 0 to 255.
				int count = stream.ReadByte();
				offsets = new int[count];
				// The offset table starts at byte 12, with four bytes per entry, so entry 2 is at
				// byte 20.
				stream.Seek(12L, SeekOrigin.Begin);
				for (int i = 0; i < count; i++)
				{
					buffer = new byte[4];
					stream.Read(buffer, 0, 4);
					offsets[i] = OpenTypeFont.ReadUInt32BigEndian(buffer, 0);
				}
			}
			else
			{
				throw new WebFontException("Invalid file format");
			}
			return offsets;
		}
	}
}
