using System;
using System.Collections.Generic;

namespace TextShaping;

/// <summary>
/// Loads the normalizer's tables from the Unicode Character Database (UnicodeData.txt,
/// CompositionExclusions.txt, BidiMirroring.txt): combining classes and flags (entries, through a
/// three-level trie), canonical decompositions (decompositionData, through the wide trie), the
/// canonical composition pairs and the mirroring pairs (compositions).
/// </summary>
internal partial class UnicodeNormalizer
{
	/// <summary>Flag bit of an entry: the character is a mark (general category M*).</summary>
	internal const int MarkFlag = 1;

	/// <summary>Flag bit of an entry: the character never results from composition.</summary>
	internal const int CompositionExcludedFlag = 2;

	static UnicodeNormalizer()
	{
		Dictionary<int, SixBytes> props = new Dictionary<int, SixBytes>();
		Dictionary<int, int[]> decompositions = new Dictionary<int, int[]>();
		foreach (string[] f in UnicodeDataFiles.Read("UnicodeData.txt"))
		{
			if (f[1].EndsWith("First>", StringComparison.Ordinal) || f[1].EndsWith("Last>", StringComparison.Ordinal))
			{
				continue;
			}
			int codePoint = UnicodeDataFiles.ParseCodePoint(f[0]);
			byte combiningClass = byte.Parse(f[3]);
			byte flags = (byte)(f[2].StartsWith("M", StringComparison.Ordinal) ? MarkFlag : 0);
			if (combiningClass != 0 || flags != 0)
			{
				props[codePoint] = new SixBytes(flags, combiningClass, 0, 0, 0, 0);
			}
			if (f[5].Length != 0 && f[5][0] != '<')
			{
				string[] parts = f[5].Split(' ');
				int[] mapping = new int[parts.Length];
				for (int i = 0; i < parts.Length; i++)
				{
					mapping[i] = UnicodeDataFiles.ParseCodePoint(parts[i]);
				}
				decompositions[codePoint] = mapping;
			}
		}

		// Full composition exclusion: the listed exclusions, singletons and non-starter
		// decompositions.
		HashSet<int> excluded = new HashSet<int>();
		foreach (string[] f in UnicodeDataFiles.Read("CompositionExclusions.txt"))
		{
			excluded.Add(UnicodeDataFiles.ParseCodePoint(f[0]));
		}
		List<uint> pairs = new List<uint> { 0 };
		List<ulong> widePairs = new List<ulong> { 0 };
		foreach (KeyValuePair<int, int[]> d in decompositions)
		{
			if (d.Value.Length == 1 || GetClass(props, d.Key) != 0 || GetClass(props, d.Value[0]) != 0)
			{
				excluded.Add(d.Key);
			}
			if (excluded.Contains(d.Key))
			{
				continue;
			}
			uint first = (uint)d.Value[0];
			uint second = (uint)d.Value[1];
			if ((first & 4294965248) == 0 && (second & 4294967168) == 768)
			{
				pairs.Add((first & 2047) << 21 | (second & 127) << 14 | (uint)d.Key);
			}
			else
			{
				widePairs.Add((ulong)first << 42 | (ulong)second << 21 | (ulong)d.Key);
			}
		}
		foreach (int codePoint in excluded)
		{
			SixBytes entry;
			props.TryGetValue(codePoint, out entry);
			entry.First |= CompositionExcludedFlag;
			props[codePoint] = entry;
		}
		pairs.Sort();
		widePairs.Sort();
		pairCompositions = pairs.ToArray();
		widePairCompositions = widePairs.ToArray();

		BuildEntryTrie(props);
		BuildDecompositionTrie(decompositions);

		List<UShortPair> mirrors = new List<UShortPair>();
		foreach (string[] f in UnicodeDataFiles.Read("BidiMirroring.txt"))
		{
			mirrors.Add(new UShortPair((ushort)UnicodeDataFiles.ParseCodePoint(f[0]), (ushort)UnicodeDataFiles.ParseCodePoint(f[1])));
		}
		mirrors.Sort(new FirstValueComparer());
		compositions = mirrors.ToArray();
	}

	static int GetClass(Dictionary<int, SixBytes> props, int codePoint)
	{
		SixBytes entry;
		return props.TryGetValue(codePoint, out entry) ? entry.Second : 0;
	}

	/// <summary>
	/// Rows of 8 code points in index3 (entry numbers), rows of 32 of those in index2, one index1
	/// byte per 256 code points; identical rows are stored once.
	/// </summary>
	static void BuildEntryTrie(Dictionary<int, SixBytes> props)
	{
		List<SixBytes> entryList = new List<SixBytes> { default(SixBytes) };
		Dictionary<long, int> entryIndex = new Dictionary<long, int> { { 0, 0 } };
		List<ushort> level3 = new List<ushort>();
		List<ushort> level2 = new List<ushort>();
		Dictionary<string, int> rows3 = new Dictionary<string, int>();
		Dictionary<string, int> rows2 = new Dictionary<string, int>();
		index1 = new byte[1114112 >> 8];
		ushort[] row3 = new ushort[8];
		ushort[] row2 = new ushort[32];
		for (int block = 0; block < index1.Length; block++)
		{
			for (int r = 0; r < 32; r++)
			{
				for (int k = 0; k < 8; k++)
				{
					SixBytes entry;
					int number = 0;
					if (props.TryGetValue((block << 8) | (r << 3) | k, out entry))
					{
						long key = entry.First | entry.Second << 8;
						if (!entryIndex.TryGetValue(key, out number))
						{
							number = entryList.Count;
							entryList.Add(entry);
							entryIndex[key] = number;
						}
					}
					row3[k] = (ushort)number;
				}
				row2[r] = (ushort)AddRow(rows3, level3, row3);
			}
			index1[block] = checked((byte)AddRow(rows2, level2, row2));
		}
		entries = entryList.ToArray();
		index2 = level2.ToArray();
		index3 = level3.ToArray();
	}

	/// <summary>
	/// decompositionData[0] is the empty record; each decomposition is a header (count in the high
	/// byte) and its code points in UTF-16. The wide trie maps code points to the header.
	/// </summary>
	static void BuildDecompositionTrie(Dictionary<int, int[]> decompositions)
	{
		wideBlockShift = 5;
		wideEntryShift = 5;
		List<ushort> data = new List<ushort> { 0 };
		Dictionary<int, int> offsets = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int[]> d in decompositions)
		{
			offsets[d.Key] = data.Count;
			data.Add((ushort)(d.Value.Length << 8));
			foreach (int codePoint in d.Value)
			{
				foreach (char unit in char.ConvertFromUtf32(codePoint))
				{
					data.Add(unit);
				}
			}
		}
		decompositionData = data.ToArray();
		List<ushort> level3 = new List<ushort>();
		List<ushort> level2 = new List<ushort>();
		Dictionary<string, int> rows3 = new Dictionary<string, int>();
		Dictionary<string, int> rows2 = new Dictionary<string, int>();
		wideIndex1 = new byte[1114112 >> 10];
		ushort[] row3 = new ushort[32];
		ushort[] row2 = new ushort[32];
		for (int block = 0; block < wideIndex1.Length; block++)
		{
			for (int r = 0; r < 32; r++)
			{
				for (int k = 0; k < 32; k++)
				{
					int offset;
					offsets.TryGetValue((block << 10) | (r << 5) | k, out offset);
					row3[k] = checked((ushort)offset);
				}
				row2[r] = (ushort)AddRow(rows3, level3, row3);
			}
			wideIndex1[block] = checked((byte)AddRow(rows2, level2, row2));
		}
		wideIndex2 = level2.ToArray();
		wideIndex3 = level3.ToArray();
	}

	/// <summary>
	/// Number of the row (in row units) in level, appending it when not stored yet.
	/// </summary>
	static int AddRow(Dictionary<string, int> rows, List<ushort> level, ushort[] row)
	{
		string key = string.Join(",", row);
		int number;
		if (!rows.TryGetValue(key, out number))
		{
			number = level.Count / row.Length;
			level.AddRange(row);
			rows[key] = number;
		}
		return number;
	}
}
