using System.IO;
using System.IO.Compression;
using BrotliSharpLib;

namespace Fonts
{
	/// <summary>
	/// Inflates the Brotli-compressed table data of a WOFF2 web font, over the BrotliSharpLib
	/// package's decoder.
	/// </summary>
	internal class DecompressionStream
	{
		private readonly BrotliStream brotli;

		internal DecompressionStream(Stream compressed)
		{
			brotli = new BrotliStream(compressed, CompressionMode.Decompress, true);
		}

		/// <summary>
		/// Up to count decompressed bytes; 0 at the end of the data.
		/// </summary>
		internal int ReadDecompressed(byte[] buffer, int offset, int count)
		{
			return brotli.Read(buffer, offset, count);
		}

		internal void Finish()
		{
			brotli.Dispose();
		}
	}
}
