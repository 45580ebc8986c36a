namespace Pdf.Parsing
{
	//メモリーを読み込んで xref テーブルを作成するためのクラス
	internal abstract class PdfObjectSource
	{
		#region パブリックメソッド

		//pdf の xref テーブルをメモリー上に構築する
		internal abstract void Parse();
		//コンストラクトに使用する trailer dictionary 取得用 xrefposition
		internal abstract long LastXRefPosition
		{
			get;
		}
		/// <summary>
		/// In DocumentParser this peeks and restores the read position.
		/// </summary>
		internal abstract bool IsXrefStream
		{
			get;
		}
		internal abstract bool PeekXrefEntry(bool isStream);
		/// <summary>
		/// DocumentParser returns -1 for a free entry, and for a table entry also moves past it.
		/// </summary>
		internal abstract long ReadXrefOffset(bool isStream);
		internal abstract void SkipXrefEntry();
		internal abstract void SkipKeyword();
		//pdf の最終 xref に移行
		internal abstract void SeekTo(long target);
		/// <summary>
		/// DocumentParser always returns -1 here.
		/// </summary>
		internal abstract int ReadCount();
		internal abstract PdfMerging.StreamObject ReadStream(PdfMerging.DocumentReaderBase documentReader);
		//trailer 辞書を取得する
		internal abstract PdfMerging.TrailerDictionary ReadObject(PdfMerging.CrossReferenceTable table, PdfMerging.DocumentReaderBase documentReader);
		internal abstract ObjectHandle Reader
		{
			get;
		}
		//数値ならばtrue
		internal abstract bool IsNumber
		{
			get;
		}
		//数値を取得
		internal abstract int ReadInt();
		//次の数値へ移行
		internal abstract void SkipWhitespace();

		#endregion
	}
}
