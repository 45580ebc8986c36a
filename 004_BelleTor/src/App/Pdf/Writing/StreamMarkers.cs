/*
 * Holds two static byte arrays, StreamKeyword and EndStreamKeyword, for output as raw bytes; the
 * class has no other state.
 */
namespace App.Pdf.Writing
{
	internal class StreamMarkers
	{
		public StreamMarkers()
		{
		}

		internal static byte[] StreamKeyword = new byte[]
		{
			115,
			116,
			114,
			101,
			97,
			109,
			10
		};

		internal static byte[] EndStreamKeyword = new byte[]
		{
			10,
			101,
			110,
			100,
			115,
			116,
			114,
			101,
			97,
			109
		};
	}
}
