using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	/// <summary>
	/// The 'CFF ' table of an OpenType font with PostScript outlines: the font program that a
	/// PDF embeds as FontFile3. It is embedded whole, with its glyph numbers unchanged, whether
	/// or not the font is marked for subsetting, so the glyph indices of the text stay valid.
	/// </summary>
	internal class CffFontProgram : LayoutTable
	{
		internal CffFontProgram(Stream stream, byte[] tableEntry, int offset) : base(stream, tableEntry, offset)
		{
		}

		internal CffFontProgram(FontStreamReader reader, byte[] tableEntry, int offset) : base(reader, tableEntry, offset)
		{
		}

		internal CffFontProgram(Stream stream, byte[] tableEntry, int offset, int length) : base(stream, tableEntry, offset, length)
		{
		}

		/// <summary>
		/// Writes the font program into the font file stream.
		/// </summary>
		internal void WriteProgram(FontFileStream fontFile, bool subset)
		{
			fontFile.WriteBytes(Data);
		}
	}
}
