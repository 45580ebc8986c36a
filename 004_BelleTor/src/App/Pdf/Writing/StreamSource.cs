/*
 * Abstract stream content that reports its length and compression, writes itself plainly or
 * through an encryption object, or copies itself into a buffer.
 */
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
internal abstract class StreamSource
{
	internal abstract bool Compressed
	{
		get;
	}

	internal abstract int Length
	{
		get;
	}

	internal abstract void WriteTo(System.IO.Stream stream);

	internal abstract void WriteTo(System.IO.Stream stream, Rc4Encryption encryption);

	internal abstract void ReadInto(byte[] buffer, int offset);
}
}
