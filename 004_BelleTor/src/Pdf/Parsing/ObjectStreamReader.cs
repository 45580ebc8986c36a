/*
 * Reads objects packed in a PDF object stream. The constructor takes the count and first-object
 * offset from the stream dictionary, decodes the stream, wraps the bytes in an InMemoryTokenReader
 * and parses the header pairs into offsets. ReadObjectAt then parses one object at its offset plus
 * firstOffset.
 */
using Core.BelleTor.Merger;

namespace Pdf.Parsing
{
	//stm を読み込む場合のリーダー
	internal class ObjectStreamReader : PdfMerging.DocumentScopedBase
	{
		#region フィールド

		//stm の親
		private PdfMerging.StreamObject stream;

		//stm をパースする場合のリーダー
		private InMemoryTokenReader reader;

		//stm 中のオブジェクトの数
		private int count;

		//stm 中オブジェクトの xref テーブル
		private int[] offsets;

		//stm のデータ
		private byte[] data;

		private int position;

		//最初のオブジェクトのオフセット
		private int firstOffset = -1;

		#endregion

		#region コンストラクタ

		//パースするためメモリーに読み込んで作成
		internal ObjectStreamReader(MergeDocument document, PdfMerging.StreamObject streamObject) : base(document)
		{
			stream = streamObject;

			PdfMerging.EntryNode entry = streamObject.Head;

			while(entry != null)
			{
				// Entries are matched by name hash: one hash sets count, the other sets
				// firstOffset, and other keys are ignored.
				switch(entry.Key.GetNameHash())
				{
					case 14:
			
						count = ((PdfMerging.NumberObjectBase)entry.Value).GetIntValue();
			
						break;
			
					case 111619316:

						firstOffset = ((PdfMerging.NumberObjectBase)entry.Value).GetIntValue();
			
						break;
				}

				entry = entry.Next;
			}

			data = streamObject.GetDecodedData();

			//各エントリはオブジェクト番号とオフセットの最低 2 バイトを要する
			if(count < 0 || count > data.Length / 2)
			{
				throw new MergeException("Invalid PDF File. Object stream count invalid.");
			}

			offsets = new int[count];

			reader = new InMemoryTokenReader(document, data);

			ReadOffsets();
		}

		#endregion

		#region プロパティ

		internal override ObjectHandle GetManagerState()
		{
			return reader;
		}

		#endregion

		#region パブリックメソッド

		internal override void SetManagerState(ObjectHandle handle)
		{
			return;
		}

		#endregion

		#region プロパティ

		internal PdfMerging.StreamObject Stream
		{
			get
			{
				return stream;
			}
		}

		#endregion

		#region プライベートメソッド

		internal PdfMerging.PdfObject2 ReadObjectAt(PdfMerging.DocumentReaderBase documentReader, int objectIndex)
		{
			if(objectIndex < 0 || objectIndex >= offsets.Length)
			{
				throw new MergeException("Invalid PDF File. Object stream index invalid.");
			}

			// Header offsets are relative to firstOffset. With offsets [0, 25] and firstOffset 12,
			// index 1 reads from byte 37. If firstOffset was never set it stays -1, so offset 0
			// gives -1 and is rejected.
			int index = offsets[objectIndex] + firstOffset;

			if(index < 0 || index >= data.Length)
			{
				throw new MergeException("Invalid PDF File. Object stream offset invalid.");
			}

			return reader.ObjectReader.ReadObject(ref index, documentReader, false);
		}

		#endregion
		
		#region プライベートメソッド

		//パースした結果から xref テーブルを取得
		private void ReadOffsets()
		{
			if(data.Length > 0 && data[0] == (byte)' ')
			{
				position ++;
			}

			// Each header pair is an object number followed by an offset, and only the offset is
			// kept. Reads stop at the data end, so a short header leaves the remaining offsets at
			// 0.
			for(int i = 0 ; i < offsets.Length ; i ++)
			{
				SkipNumber();
				offsets[i] = ReadNumber();
			}
		}

		private int ReadNumber()
		{
			int value = 0;

			while(position < data.Length && data[position]== 48)
			{
				position ++;
			}

			while(position < data.Length && data[position] >= 48 && data[position] <= 57)
			{
				value = value * 10 + data[position] - 48;
				
				position ++;
			}

			while(position < data.Length && data[position] <= 32)
			{
				position ++;
			}
			
			return value;
		}

		private void SkipNumber()
		{
			// Every byte from '0' upward is treated as part of the number being skipped.
			while(position < data.Length && data[position] >= 48)
			{
				position ++;
			}

			while(position < data.Length && data[position] <= 32)
			{
				position ++;
			}
		}

		#endregion
	}
}
