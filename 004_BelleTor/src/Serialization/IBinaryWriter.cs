/*
 * Writes raw bytes, a long, or an offset-and-count slice of a buffer.
 */
namespace Serialization;

internal interface IBinaryWriter
{
	void WriteBytes(byte[] data);

	void WriteInt64(long value);

	void WriteAll(byte[] buffer);

	void WriteSegment(byte[] buffer, int offset, int count);
}
