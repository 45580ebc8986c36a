using System.IO;
using System.Text;

namespace Fonts
{
	/// <summary>
	/// The names FontRegistry indexes fonts by, read from a font's name table: family (name 1),
	/// full name (4), PostScript name (6) and preferred family (16). Windows (platform 3)
	/// UTF-16 strings are preferred, Macintosh (platform 1) Roman strings are the fallback; a
	/// name the table lacks is empty. Names are kept without spaces, the form FontRegistry looks
	/// them up by ("LiberationSans").
	/// </summary>
	internal class RegistryNameTable : LayoutTable
	{
		internal RegistryNameTable(Stream stream, byte[] directory, int offset) : base(stream, directory, offset)
		{
			FontFamilyName = FindName(1);
			FullFontName = FindName(4);
			PostScriptName = FindName(6);
			FontPreferredFamilyName = FindName(16);
		}

		internal string FontFamilyName { get; }

		internal string FullFontName { get; }

		internal string PostScriptName { get; }

		internal string FontPreferredFamilyName { get; }

		private string FindName(int nameId)
		{
			if (Data == null || Data.Length < 6)
			{
				return string.Empty;
			}
			int stringArea = ReadUInt16(4);
			int limit = System.Math.Min(6 + ReadUInt16(2) * 12, Data.Length - 11);
			string macName = null;
			for (int record = 6; record < limit; record += 12)
			{
				if (ReadUInt16(record + 6) != nameId)
				{
					continue;
				}
				int platform = ReadUInt16(record);
				int offset = stringArea + ReadUInt16(record + 10);
				int length = ReadUInt16(record + 8);
				if (offset + length > Data.Length)
				{
					continue;
				}
				if (platform == 3)
				{
					return Encoding.BigEndianUnicode.GetString(Data, offset, length).Replace(" ", string.Empty);
				}
				if (platform == 1 && macName == null)
				{
					macName = Encoding.ASCII.GetString(Data, offset, length).Replace(" ", string.Empty);
				}
			}
			return macName ?? string.Empty;
		}
	}
}
