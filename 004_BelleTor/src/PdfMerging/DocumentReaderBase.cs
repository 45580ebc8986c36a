namespace PdfMerging
{
	/// <summary>
	/// In this base class no data is read (Decrypt returns 0) and data is reported as unencrypted.
	/// </summary>
	internal class DocumentReaderBase
	{
		private Core.BelleTor.Merger.MergeDocument ownerDocument;

		internal DocumentReaderBase(Core.BelleTor.Merger.MergeDocument document)
		{
			ownerDocument=document;
		}

		internal Core.BelleTor.Merger.MergeDocument Document
		{
			get
			{
				return ownerDocument;
			}
		}

		internal virtual int Decrypt(byte[] buffer, int position, int length)
		{
			return 0;
		}

		internal virtual bool DataEncrypted
		{
			get
			{
				return false;
			}
		}
	}
}
