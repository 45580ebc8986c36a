/*
 * Builds the byte content of a content entry on first use and caches two copies: the plain bytes
 * and a Flate-compressed copy. The entry is either an array of indirect references, whose streams
 * are joined, or a single indirect reference, whose stream data is used as is. GetDecodedBytes and
 * GetCompressedBytes both call Load, and Load does its work only once. A null or Null-kind entry
 * leaves both results null, so Load runs again on every later call.
 */
using System;

namespace PdfMerging
{
	internal class ContentStreamData
	{
		private PdfObject2 contents;

		private byte[] decodedBytes;

		private byte[] compressedBytes;

		internal ContentStreamData(PdfObject2 value)
		{
			contents = value;
		}

		private void Load()
		{
			if (decodedBytes != null)
			{
				return;
			}
			if (contents != null && contents.PdfObjectType != PdfObjectKind.Null)
			{
				if (contents.PdfObjectType == PdfObjectKind.Array)
				{
					// Any kind other than Array is cast to IndirectReference, so the entry must be
					// an array or an indirect reference.
					LoadArray((PdfArray)(object)contents);
				}
				else
				{
					LoadReference((IndirectReference)(object)contents);
				}
			}
		}

		private void LoadArray(PdfArray streams)
		{
			byte[][] array = new byte[streams.Length][];
			int num = 0;
			for (int i = 0; i < streams.Length; i++)
			{
				byte[] array2 = GetStream((IndirectReference)(object)streams[i]).GetRawData();
				array[i] = array2;
				num += array2.Length;
			}
			// One extra byte per stream holds a newline (10) after that stream's data. Example:
			// streams of 3 and 5 bytes give a 10-byte buffer with newlines at indexes 3 and 9.
			decodedBytes = new byte[num + streams.Length];
			int num2 = 0;
			for (int j = 0; j < array.Length; j++)
			{
				Array.Copy(array[j], 0, decodedBytes, num2, array[j].Length);
				num2 += array[j].Length;
				decodedBytes[num2++] = 10;
			}
		}

		private StreamObject GetStream(IndirectReference reference)
		{
			if (reference != null)
			{
				return reference.Document.IndirectObjects[reference].GetStream();
			}
			return null;
		}

		private void LoadReference(IndirectReference reference)
		{
			StreamObject stream = GetStream(reference);
			if (stream != null)
			{
				decodedBytes = stream.GetRawData();
			}
		}

		internal byte[] GetCompressedBytes()
		{
			if (compressedBytes != null)
			{
				return compressedBytes;
			}
			Load();
			if (decodedBytes != null)
			{
				Compression.Filters.FlateEncoder encoder = new Compression.Filters.FlateEncoder();
				encoder.Write(decodedBytes, 0, decodedBytes.Length);
				encoder.Finish();
				// The output buffer is sized at length × 1.002 + 12, truncated, so 1000 input
				// bytes give 1014. Only the count returned by ReadOutput is copied into
				// compressedBytes.
				byte[] array = new byte[(int)((float)decodedBytes.Length * 1.002f + 12f)];
				int num = encoder.ReadOutput(array);
				compressedBytes = new byte[num];
				Array.Copy(array, 0, compressedBytes, 0, num);
			}
			return compressedBytes;
		}

		internal byte[] GetDecodedBytes()
		{
			if (decodedBytes != null)
			{
				return decodedBytes;
			}
			Load();
			return decodedBytes;
		}
	}
}
