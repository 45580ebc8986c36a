using System;
using System.Text;
using System.Collections;


namespace ImageCodecs
{
	/// <summary>
	/// Splits a dotted field path into segments, adding one to each bracketed integer index along
	/// the way.
	/// </summary>
	internal class PathEnumerator: IEnumerator
	{
		private string[] segments;
		private int currentIndex=-1;

		public PathEnumerator()
		{
		}

		/// <summary>
		/// Example: "a.b[0].c" gives "a", "b[1]", "c". An empty string gives one empty segment.
		/// </summary>
		internal void Parse(string text)
		{
			char[] p_Buffer=text.ToCharArray();
			StringBuilder word=new StringBuilder();
			PathParserState State=PathParserState.Default;
			int index=0;
			int keyEnd=-1;
			while (index<p_Buffer.Length) 
			{
				switch (State) 
				{
					case PathParserState.Default:
						if (p_Buffer[index]=='.') 
						{
							// A '.' followed by '#' starts a skipped part. The jump passes the
							// '.', the '#' and one more character, then Skip drops everything
							// through the next ']'. For example, "a.#0[3].b" gives "a.b".
							if ((index != p_Buffer.Length-1) && (p_Buffer[index+1]=='#')) 
							{
								State=PathParserState.Skip;
								index=index + 3;
							}
							else 
							{
								word.Append(p_Buffer[index]);
								index++;
							}
						}
						else if (p_Buffer[index] == '[') 
						{
							// The '[' is kept, but the index text after it is not copied until ']'
							// is reached. If the ']' never comes, the rest of the text is dropped.
							word.Append(p_Buffer[index++]);
							State=PathParserState.Index;
							keyEnd=index;
						}
						else 
						{
							word.Append(p_Buffer[index++]);
						}
						break;
					case PathParserState.Skip:
						if (p_Buffer[index++]==']') 
						{
							State=PathParserState.Default;
						}
						break;
					case PathParserState.Index:
						if ((p_Buffer[index]==']') && (keyEnd!=-1)) 
						{
							char[] tempArr=IncrementIndex(p_Buffer, keyEnd, index);
							if (tempArr!=null) 
							{
								word.Append(tempArr);
							}
							word.Append(p_Buffer[index]);
							State=PathParserState.Default;
							keyEnd=-1;
						}
						index++;
						break;
				}
			}
			segments=word.ToString().Split(new char[] {'.'});
			// After Parse, MoveNext must be called before Current is read.
			Reset();
		}

		/// <summary>
		/// The index text runs from keyStart up to keyEnd, not including keyEnd. Empty or
		/// non-integer text returns null, so only "[]" is kept.
		/// </summary>
		private char[] IncrementIndex(char[] text, int keyStart, int keyEnd)
		{
			int indexPos;
			if (keyEnd > keyStart) 
			{
				if (int.TryParse(new string(text, keyStart, keyEnd-keyStart), out indexPos)) 
				{
					indexPos++;
					return indexPos.ToString().ToCharArray();
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		object IEnumerator.Current
		{
			get
			{
				return segments[currentIndex];
			}
		}

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
		public bool MoveNext()
		{
			currentIndex++;
			if (currentIndex > segments.Length-1) 
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
		public void Reset()
		{
			currentIndex=-1;
		}
	}
}
