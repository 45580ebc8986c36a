/*
 * Byte classification helpers for PDF lexing, plus a wrapper exposing an ObjectHandle's document.
 */
using Core.BelleTor.Merger;

namespace Pdf.Parsing
{
	/// <summary>
	/// pdf file を DYNAMIC 用に読み込む際のユーティリティ関数
	/// </summary>
	internal class LexerHelpers
	{
		#region フィールド
		
		//pdf の要素の読み込み口
		private ObjectHandle handle;

		#endregion

		#region コンストラクタ
		
		internal LexerHelpers(ObjectHandle objectHandle)
		{
			handle = objectHandle;
		}

		#endregion

		#region プロパティ

		internal MergeDocument Document
		{
			get
			{
				return handle.Document;
			}
		}

		#endregion

		#region プライベートメソッド

		internal static bool IsDigit(byte value)
		{
			return value >= 48 && value <= 57;
		}
		//デリミタならtrue
		internal static bool IsDelimiter(byte value)
		{
			// Matches the PDF delimiters ( ) < > [ ] { } / and %.
			switch(value)
			{
				case 40:
					return true;
				case 41:
					return true;
				case 60:
					return true;
				case 62:
					return true;
				case 91:
					return true;
				case 93:
					return true;
				case 123:
					return true;
				case 125:
					return true;
				case 47:
					return true;
				case 37:
					return true;
				default:
					return false;
			}
		}

		//空白ならtrue
		internal static bool IsWhitespace(byte value)
		{
			// Every byte up to 32, including all control bytes, counts as whitespace.
			return value <= 32;
		}

		//通常文に出て来る文字ならtrue
		internal static bool IsRegularChar(byte value)
		{
			// Whatever is neither whitespace nor a delimiter counts as regular, so bytes above 127
			// qualify.
			return !IsWhitespace(value) && !IsDelimiter(value);
		}

		#endregion
	}
}
