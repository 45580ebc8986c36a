/*
 * Builds the cross-reference data for a PDF held entirely in a byte array. Parse reads the header
 * version. LocateXref then scans backwards for %%EOF and startxref, parses the last xref offset
 * and seeks there. After that, IndirectObjects.Load drives this object through its PdfObjectSource
 * members, which all share one cursor over data.
 */
using Core.BelleTor.Merger;

namespace Pdf.Parsing
{
	//メモリー読み込み時の xref 作成リーダー
	internal class DocumentParser : PdfObjectSource
	{
		#region フィールド

		private InMemoryTokenReader reader;
		/// <summary>
		/// Shared cursor into data. Most members start reading here and many advance it, so calls
		/// must follow the order of the file's structure.
		/// </summary>
		private int position;
		private byte[] data;
		/// <summary>
		/// Offset parsed after startxref. LocateXref sets it once, and LastXRefPosition exposes it.
		/// </summary>
		private int lastXrefPosition;

		#endregion

		#region コンストラクタ

		internal DocumentParser(InMemoryTokenReader tokenReader)
		{
			reader = tokenReader;

			data = tokenReader.Data;
		}

		#endregion

		#region パブリックメソッド

		//pdf の xref テーブルをメモリー上に構築する
		internal override void Parse()
		{
			//pdf version を取得
			reader.Document.SetVersion(ReadVersion());

			//XRef を参照
			LocateXref();

			//全オブジェクトを読み込み XRef を作成する
			reader.Document.IndirectObjects.Load(this);
		}

		internal override int ReadCount()
		{
			return -1;
		}

		//オブジェクト番号を所得したポイントから取得
		internal override bool IsXrefStream
		{
			get
			{
				// Looks for digits, space, digits, space, obj, as in "12 0 obj", which marks a
				// cross-reference stream rather than the xref keyword. Position is restored on
				// every path, so the check consumes nothing.
				int start = position;

				while(LexerHelpers.IsDigit(data[position]))
				{
					position ++;
				}

				if(data[position] == 32)
				{
					//スペース

					position ++;

					while(LexerHelpers.IsDigit(data[position]))
					{
						position ++;
					}

					if(data[position] == 32)
					{
						//スペース

						position ++;

						if(data[position] == (byte)'o'
							&& data[position + 1] == (byte)'b'
							&& data[position + 2] == (byte)'j')
						{
							//"obj" であれば
					
							position = start;

							return true;
						}

						position = start;
			
						return false;
					}

					position = start;
			
					return false;
				}

				position = start;
			
				return false;
			}
		}

		internal override bool PeekXrefEntry(bool isStream)
		{
			if(isStream)
			{
				//xref ストリームの場合

				int index = position;
				
				// Skips to the first space after the cursor and reports whether a digit follows
				// it.
				while(data[index] != 32)
				{
					index ++;
				}

				index ++;

				return data[index] >= 48 && data[index] <= 57;
			}

			return data[position + 1] == (byte)'r' && data[position + 2] >= (byte)'e' && data[position + 3] <= (byte)'f';
		}

		internal override long ReadXrefOffset(bool isStream)
		{
			// A classic xref entry is ten offset digits, a space, five generation digits, a space
			// and a type byte at offset 17. Any type but 'n' returns -1, and only non-stream input
			// is skipped past.
			if(data[position + 17] != (byte)'n')
			{
				if(!isStream)
				{
					SkipXrefEntry();
				}

				return -1;
			}

			long offset = 0;
			
			// After parsing, the cursor jumps to byte 19 and past the line-end bytes below '0' to
			// the next entry. For "0000012345 00000 n" the zeros are skipped and 12345 is
			// returned.
			int next = position + 19;

			while(data[position] == 48)
			{
				position ++;
			}

			while(data[position] >= 48 && data[position] <= 57)
			{
				offset = offset * 10 + data[position] - 48;
				position ++;
			}

			position = next;
			
			while(data[position] < 48)
			{
				position ++;
			}
			
			return offset;
		}

		internal override void SkipXrefEntry()
		{
			position += 19;
			
			while(data[position] < 48)
			{
				position ++;
			}
		}

		internal override void SkipKeyword()
		{
			position += 4;
		}

		//pdf の最終 xref に移行
		internal override void SeekTo(long target)
		{
			position = (int)target;

			reader.Document.IndirectObjects.XrefPositions.Add(target);

			position = reader.SkipWhitespaceAndComments(position);
		}

		//コンストラクトに使用する trailer dictionary 取得用 xrefposition
		internal override long LastXRefPosition
		{
			get
			{
				return lastXrefPosition;
			}
		}

		//数値ならばtrue
		internal override bool IsNumber
		{
			get
			{
				return data[position] >= 48 && data[position] <= 57;
			}
		}

		internal override PdfMerging.TrailerDictionary ReadObject(PdfMerging.CrossReferenceTable table, PdfMerging.DocumentReaderBase documentReader)
		{
			return reader.ReadObject(position, table, documentReader);
		}

		internal override PdfMerging.StreamObject ReadStream(PdfMerging.DocumentReaderBase documentReader)
		{
			return reader.ReadStream(position, documentReader);
		}

		//数値を取得
		internal override int ReadInt()
		{
			int value = 0;

			// Skips bytes below 33, then leading zeros. For example, "  0042" gives 42 and leaves
			// the cursor after the 2.
			while(data[position] < 33)
			{
				position ++;
			}

			while(data[position] == 48)
			{
				position ++;
			}

			while(data[position] >= 48 && data[position] <= 57)
			{
				value = value * 10 + data[position] - 48;	
				position ++;
			}
			
			return value;
		}

		//次の数値へ移行
		internal override void SkipWhitespace()
		{
			while(data[position] <= 32)
			{
				position ++;
			}
		}

		#endregion

		#region プロパティ

		internal override ObjectHandle Reader
		{
			get
			{
				return reader;
			}
		}

		#endregion

		#region プライベートメソッド

		//xref を参照
		private void LocateXref()
		{
			// Searches backwards from five bytes before the end for %%EOF. Reaching index 10
			// counts as not found.
			int index = data.Length - 5;

			while((data[index] != (byte)'%' || data[index + 1] != (byte)'%' || data[index + 2] != (byte)'E' || data[index + 3] != (byte)'O' || data[index + 4] != (byte)'F') && index > 10)
			{
				index --;
			}

			if(index == 10)
			{
				throw new MergeException("Invalid PDF File. %%EOF not found.");
			}

			reader.Document.IndirectObjects.LastEofPosition = index;

			//"%%EOF" からオフセット 12 の位置に "startxref"で始まる行がある
			index -= 12;

			// Starting 12 bytes before %%EOF, scans back for the nine-byte startxref keyword, with
			// index 5 counting as not found. The keyword's position is recorded in XrefPositions.
			while((data[index] != (byte)'s' || data[index + 1]!=(byte)'t' || data[index + 2] != (byte)'a' || data[index + 3] != (byte)'r' || data[index + 4] != (byte)'t'|| data[index + 5] != (byte)'x' || data[index + 6] != (byte)'r' || data[index + 7] != (byte)'e' || data[index + 8] != (byte)'f') && index > 5)
			{
				index --;
			}

			if(index == 5)
			{
				throw new MergeException("Invalid PDF File. Cross-reference table not found.");
			}

			reader.Document.IndirectObjects.XrefPositions.Add(index);
			
			// Moves past the keyword and any whitespace or comments to the decimal offset. An
			// offset beyond the data length is rejected.
			index += 9;

			index = reader.SkipWhitespaceAndComments(index);

			lastXrefPosition = reader.ParseInt(index);

			if(lastXrefPosition > reader.Length)
			{
				throw new MergeException("Invalid PDF File. Xref position invalid.");
			}

			//全体に渡る Xref テーブルを作成

			//pdf の最後の Xref table 位置へ移行
			SeekTo(lastXrefPosition);
		}

		//pdf の version を取得			
		private int ReadVersion()
		{
						//"%PDF-n.n" ?
			if(data[0] == (byte)'%' && data[1] == (byte)'P' && data[2] == (byte)'D' && data[3] == (byte)'F' && data[4] == (byte)'-' && data[6] == (byte)'.')
			{
				// Bytes 5 and 7 form major*10+minor, so "%PDF-1.7" yields 17. A missing header
				// falls back to 14.
				return ((data[5] - 48) * 10) + data[7] - 48;
			}

			return 14;
		}

		#endregion
	}
}
