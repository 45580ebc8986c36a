using System.Text;

namespace TextLayout
{
	/// <summary>
	/// Code-page encodings by number (1252, 437, 65001 …), as the framework supplies them.
	/// </summary>
	internal static class EncodingCatalog
	{
		internal static Encoding GetEncoding(int codePage)
		{
			return Encoding.GetEncoding(codePage);
		}
	}
}
