/*
 * A BitWriter with a 65536-byte buffer, the type DeflateEncoder writes into.
 */
namespace PngEncoding
{
	internal class OutputBuffer : BitWriter
	{
		internal OutputBuffer()
			: base(65536)
		{
		}
	}
}
