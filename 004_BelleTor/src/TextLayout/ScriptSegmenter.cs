using System;
using System.Collections.Generic;
using System.Globalization;
using Bidi;

namespace TextLayout
{
	/// <summary>
	/// A span of a line between a bidi isolate initiator (LRI, RLI, FSI) and its matching pop
	/// (PDI), or the end of the line when none matches; ordered by start.
	/// </summary>
	internal class RunSpan : IComparable<RunSpan>
	{
		internal RunSpan(int start, int end)
		{
			Start = start;
			End = end;
		}

		internal int Start { get; }

		internal int End { get; }

		public int CompareTo(RunSpan other)
		{
			int byStart = Start.CompareTo(other.Start);
			return byStart != 0 ? byStart : End.CompareTo(other.End);
		}
	}

	/// <summary>
	/// Splits text into the lines (bidi paragraphs) WebFontEncoder shapes one by one, and finds
	/// the isolate spans of each line.
	/// </summary>
	internal static class ScriptSegmenter
	{
		private const int FirstIsolateInitiator = 0x2066;

		private const int LastIsolateInitiator = 0x2068;

		private const int PopDirectionalIsolate = 0x2069;

		internal static List<int[]> Segment(int[] codePoints, int start, int length, out List<SortedSet<RunSpan>> isolates)
		{
			List<int[]> lines;
			List<bool> rightToLeft;
			BidiClassifier.SplitIntoRuns(codePoints, start, length, out lines, out rightToLeft);
			isolates = new List<SortedSet<RunSpan>>(lines.Count);
			foreach (int[] line in lines)
			{
				isolates.Add(FindIsolates(line));
			}
			return lines;
		}

		private static SortedSet<RunSpan> FindIsolates(int[] line)
		{
			SortedSet<RunSpan> spans = new SortedSet<RunSpan>();
			Stack<int> open = new Stack<int>();
			for (int i = 0; i < line.Length; i++)
			{
				if (line[i] >= FirstIsolateInitiator && line[i] <= LastIsolateInitiator)
				{
					open.Push(i);
				}
				else if (line[i] == PopDirectionalIsolate && open.Count > 0)
				{
					spans.Add(new RunSpan(open.Pop(), i));
				}
			}
			while (open.Count > 0)
			{
				spans.Add(new RunSpan(open.Pop(), line.Length));
			}
			return spans;
		}
	}

	/// <summary>
	/// Bidi bracket type of a character: 1 for an opening, 2 for a closing punctuation mark, 0
	/// otherwise (from the framework's general categories).
	/// </summary>
	internal static class EastAsianWidthClass
	{
		internal static int GetBracketType(int codePoint)
		{
			if (codePoint < 0 || codePoint > 0x10FFFF || (codePoint >= 0xD800 && codePoint <= 0xDFFF))
			{
				return 0;
			}
			switch (CharUnicodeInfo.GetUnicodeCategory(char.ConvertFromUtf32(codePoint), 0))
			{
				case UnicodeCategory.OpenPunctuation:
					return 1;
				case UnicodeCategory.ClosePunctuation:
					return 2;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The opening bracket that a closing one pairs with: the ASCII pairs, else the opening
		/// punctuation just before it in the code chart, which is where Unicode puts the pairs.
		/// </summary>
		internal static int GetPairedBracket(int codePoint)
		{
			switch (codePoint)
			{
				case ')':
					return '(';
				case ']':
					return '[';
				case '}':
					return '{';
			}
			return GetBracketType(codePoint - 1) == 1 ? codePoint - 1 : codePoint;
		}
	}
}
