/*
 * Gives random access to PDF syntax in a byte array held in memory. Parse hands the bytes to a
 * DocumentParser to build the cross-reference data. ResolveObject later turns a reference into a
 * parsed object: it finds the "obj" keyword at the recorded offset and passes the index to the
 * shared ByteSource, with decryption chosen by the document's security.
 */
using Core.BelleTor.Merger;

namespace Pdf.Parsing
{
	/// <summary>
	/// メモリーから直接 pdf の要素にアクセスするリーダー。
	/// </summary>
	internal class InMemoryTokenReader : ObjectHandle
	{
		#region フィールド

		//pdf の全データ
		private byte[] data;
		//data のサイズ
		private int length;
		//メモリーからオブジェクトを読み込む口
		private ByteSource objectReader;

		#endregion

		#region コンストラクタ

		//メモリから読み込む場合のコンストラクタ
		internal InMemoryTokenReader(MergeDocument document, byte[] bytes) : base(document)
		{
			data = bytes;

			length = bytes.Length;

			// One ByteSource serves every read. ResolveObject changes its EncryptedDataReader,
			// which is why that method locks.
			objectReader = new ByteSource(this, bytes);			
		}

		#endregion

		#region 初期化処理

		//pdf の xref テーブルをメモリー上に構築する
		internal override void Parse()
		{
			DocumentParser parser = new DocumentParser(this);
			parser.Parse();
		}

		#endregion

		#region プロパティ

		internal ByteSource ObjectReader
		{
			get
			{
				return objectReader;
			}
		}

		//pdf リーダーへのキャストを提供する必要がある
		internal override InMemoryTokenReader MemReader
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region パブリックメソッド

		internal PdfMerging.TrailerDictionary ReadObject(long position, PdfMerging.CrossReferenceTable table, PdfMerging.DocumentReaderBase reader)
		{
			int index = (int)position;

			// Scans forward to the first '<' so the dictionary reader starts at the opening
			// bracket.
			while(data[index] != 60)
			{
				index ++;
			}

			PdfMerging.PdfDictionary dictionary = objectReader.ReadDictionary(ref index, reader, 0);

			PdfMerging.TrailerDictionary trailer = new PdfMerging.TrailerDictionary();

			trailer.Load(dictionary, table);
			
			return trailer;
		}

		internal PdfMerging.StreamObject ReadStream(long position, PdfMerging.DocumentReaderBase reader)
		{
			int index = (int)position;

			while(data[index] != 60)
			{
				index ++;
			}

			// Uses the same scan as ReadObject. The result is cast to StreamObject, so any other
			// dictionary type throws here.
			return (PdfMerging.StreamObject)objectReader.ReadDictionary(ref index, reader, int.MaxValue);			
		}

		#endregion

		#region プライベートメソッド

		//オブジェクト番号と位置より間接オブジェクトを返す
		internal override PdfMerging.PdfObject2 ResolveObject(PdfMerging.ObjectReference reference)
		{
			lock(this)
			{
				int index = (int)reference.Offset;

				PdfMerging.PdfObject2 result = null;

				// Without security, the index moves past the 'j' of "obj" and any whitespace. The
				// object is then read with MaximumLength as its limit.
				if(Document.Security == null)
				{
					//暗号化されていない場合
					while(data[index] != 106)
					{
						index ++;
					}

					//'j'
					index ++;

					index = SkipWhitespaceAndComments(index);

					result = objectReader.ReadObject(ref index, new PdfMerging.DocumentReaderBase(Document), (int)reference.MaximumLength);
				}
				else if(reference.MaximumLength > 0)
				{
					//暗号化されている場合

					while(data[index] < 48)
					{
						index ++;
					}

					// With security, the object number is skipped and the generation parsed,
					// because both key the DecryptingReader. A reference with MaximumLength of
					// zero or less yields null.
					index = SkipDigits(index);

					while(data[index] < 48)
					{
						index ++;
					}

					int generation = 0;
					
					while(LexerHelpers.IsDigit(data[index]))
					{
						generation *= 10;
						generation += data[index++] - 48;
					}

					index = SkipWhitespaceAndComments(index);
										
					while(data[index] != 106)
					{
						index ++;
					}

					index ++;
										
					PdfMerging.DecryptingReader decryptingReader = new PdfMerging.DecryptingReader(Document, reference.ObjectNumber, generation);
					
					// For incremental input, the shared reader decrypts only references marked
					// IncrementalUpdate. The decrypter is always attached to the result, and the
					// shared reader is cleared afterwards.
					if(Document.InputFromIncremental)
					{
						if(reference.IncrementalUpdate)
						{
							objectReader.EncryptedDataReader = decryptingReader;
						}
						
						result = objectReader.ReadObject(ref index, new PdfMerging.DocumentReaderBase(Document), (int)reference.MaximumLength);

						result.EncryptedDataReader = decryptingReader;

						objectReader.EncryptedDataReader = null;
					}
					else
					{
						result = objectReader.ReadObject(ref index, decryptingReader, (int)reference.MaximumLength);
					}
				}

				if(result != null)
				{
					result.ObjectNumber = reference.ObjectNumber;
				}

				return result;
			}
		}

		#endregion

		#region プロパティ

		internal override long Length
		{
			get
			{
				return length;
			}
		}

		internal byte[] Data
		{
			get
			{
				return data;
			}
		}

		#endregion

		#region パブリックメソッド

		internal int ParseInt(int index)
		{
			int value = 0;

			// Skips leading zeros, then accumulates digits. For example, "0123" gives 123, and no
			// digits gives 0.
			while(data[index]== 48)
			{
				index ++;
			}

			while(LexerHelpers.IsDigit(data[index]))
			{
				value = value * 10 + data[index] - 48;

				index ++;
			}

			return value;
		}

		#endregion

		#region プライベートメソッド

		private int SkipDigits(int index)
		{
			while(LexerHelpers.IsDigit(data[index]))
			{
				index ++;
			}

			return index;
		}

		internal int SkipWhitespaceAndComments(int index)
		{
			// Skips bytes up to 32 and any '%' comment to its line end, repeatedly. For example, "
			// %c\n 12" returns the index of '1'.
			while(data[index] <= 32)
			{
				index ++;
			}

			if(data[index] == 37)
			{
								//'%' コメント行の場合

				index ++;

				while(data[index] != '\n' && data[index] != '\r')
				{
					index++;
				}

				return SkipWhitespaceAndComments(index);
			}

			return index;
		}

		#endregion
	}
}
