/*
 * Carries the state of one signature while a document is written: the length reserved for its
 * contents, fixed at construction, plus an object number, two file offsets, timestamp options and
 * a timestamp-only flag that callers set and read.
 */
using Graphics.BelleTor;

namespace App.Pdf.Writing
{
	internal class SignatureInfo
	{
		/// <summary>
		/// Being private, this constructor leaves the length-taking one as the only way to create
		/// an instance from outside; ContentLength has no setter, so that length stays as
		/// constructed.
		/// </summary>
		private SignatureInfo()
		{
		}

		internal SignatureInfo(int contentLength)
		{
			this.contentLength = contentLength;
		}

		internal int ObjectNumber
		{
			get
			{
				return this.objectNumber;
			}
			set
			{
				this.objectNumber = value;
			}
		}

		internal long SigStartOffset
		{
			get
			{
				return this.sigStartOffset;
			}
			set
			{
				this.sigStartOffset = value;
			}
		}

		internal long ByteRangeStartOffset
		{
			get
			{
				return this.byteRangeStartOffset;
			}
			set
			{
				this.byteRangeStartOffset = value;
			}
		}

		internal TimestampOptions TimestampServer
		{
			get
			{
				return this.timestampServer;
			}
			set
			{
				this.timestampServer = value;
			}
		}

		internal int ContentLength
		{
			get
			{
				return this.contentLength;
			}
		}

		internal bool DocumentTimestampingOnly
		{
			get
			{
				return this.documentTimestampingOnly;
			}
			set
			{
				this.documentTimestampingOnly = value;
			}
		}

		private int objectNumber;

		private long sigStartOffset;

		private long byteRangeStartOffset;

		private TimestampOptions timestampServer;

		private int contentLength;

		private bool documentTimestampingOnly;
	}
}
