/*
 * Contract for capturing filter output: begin a capture, feed it output, finish it, then produce a
 * source for the captured bytes.
 */
namespace App.Pdf.Writing
{
internal abstract class StreamFilter
{
	internal abstract void CollectOutput(Compression.Filters.ByteAccumulator accumulator);

	internal abstract void Finish(Compression.Filters.ByteAccumulator accumulator);

	internal abstract StreamSource CreateSource();

	internal virtual void BeginCapture()
	{
	}
}
}
