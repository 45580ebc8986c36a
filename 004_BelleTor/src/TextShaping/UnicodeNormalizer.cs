/*
 * Looks up Unicode normalization data for code points in static tables, which must be filled
 * before any call. A fixed three-level trie maps a code point to an entry holding its canonical
 * class and flags. A second trie, with shifts held in fields, maps it to a header in
 * decompositionData, from which TryDecompose reads up to two code points. TryCompose joins a pair
 * through sorted packed-key tables, and Hangul syllables are split and joined by arithmetic
 * instead.
 */
using System;

namespace TextShaping;

internal partial class UnicodeNormalizer {
	const uint SBase = 44032;
	const uint LBase = 4352;
	const uint VBase = 4449;
	const uint TBase = 4519;
	const uint SCount = 11172;
	const uint LCount = 19;
	const uint VCount = 21;
	const uint TCount = 28;
	static byte wideBlockShift;
	static byte wideEntryShift;
	static SixBytes[] entries;
	static UShortPair[] compositions;
	static byte[] index1;
	static ushort[] index2;
	static ushort[] index3;
	static ushort[] decompositionData;
	static byte[] wideIndex1;
	static ushort[] wideIndex2;
	static ushort[] wideIndex3;
	static uint[] pairCompositions;
	static ulong[] widePairCompositions;
	/// <summary>
	/// Splits a into bits 8 and up, bits 3 to 7, and bits 0 to 2, each level picking a block in the
	/// next; values from 1114112 up map to entry 0. For 233, index1[0] picks the block, then
	/// offsets 29 and 1.
	/// </summary>
	internal static int GetEntryIndex(int a)
	{
		int b;
		if(a >= 1114112) {
			b = 0;
		} else {
			b = (int)index1[a >> 8] << 5;
			var c = (int)a >> 3 & 31;
			b = (int)index2[b + c] << 3;
			c = (int)a & 7;
			b = (int)index3[b + c];
		}
		return b;
	}
	internal static int GetWideEntryIndex(int a)
	{
		int b;
		if(a >= 1114112) {
			b = 0;
		} else {
			// Same walk, but the bits per level come from wideBlockShift and wideEntryShift; the
			// result is an offset into decompositionData.
			b = (int) wideIndex1[a >> (int)(wideBlockShift + wideEntryShift)] << (int)wideBlockShift;
			int c = a >> wideEntryShift & (1 << (int)wideBlockShift) - 1;
			b = (int)wideIndex2[b + c] << (int)wideEntryShift;
			c = (int)a & (1 << (int)wideEntryShift) - 1;
			b = (int)wideIndex3[b + c];
		}
		return b;
	}
	/// <summary>
	/// Returns 0 outside the syllable block. With a trailing consonant it returns 3, splitting into
	/// LV syllable plus trailing jamo (44033 gives 44032 and 4520); otherwise 2, with leading and
	/// vowel jamo.
	/// </summary>
	internal static int DecomposeHangulSyllable(int a, ref int b, ref int c)
	{
		var d = (int)(a - (int)SBase);
		if(d < 0 || d >= (int)SCount) {
			return 0;
		}
		if(d % (int)TCount > 0) {
			b = (int)((long)SBase + (long)(d / (int)TCount * (int)TCount));
			c = (int)((long)TBase + (long)(d % (int)TCount));
			return 3;
		}
		b = (int) LBase + d / (int)NCount;
		c = (int) (VBase + d % (int)NCount / (int)TCount);
		return 2;
	}
	internal static int ReadCodePoint(ref int a)
	{
		var b = a;
		// Values 55296 through 56320 start a two-unit pair: 55349 then 56320 gives 65536 + 0 + (53
		// << 10) = 119808.
		if(decompositionData[b] < 55296 || decompositionData[b] > 56320) {
			a = a + 1;
			return (int)decompositionData[b];
		}
		a = a + 2;
		return 65536 + (int) (decompositionData[b + 1] - 56320) + (int) (decompositionData[b] - 55296 << 10);
	}
	internal static int GetCanonicalClass(int a)
	{
		return entries[GetEntryIndex(a)].Second;
	}
	internal static int GetNormalizationFlags(int a)
	{
		return entries[GetEntryIndex(a)].First;
	}
	/// <summary>
	/// The binary search needs compositions sorted by first value; a missing key returns a
	/// unchanged.
	/// </summary>
	internal static int FindCompositionMapping(int a)
	{
		var d = new UShortPair((ushort)a, 0);
		var c = System.Array.BinarySearch(compositions, d, new FirstValueComparer());
		if(c < 0) {
			return a;
		}
		return (int)compositions[c].Second;
	}
	internal static bool TryDecompose(int a, ref int b, ref int c)
	{
		if(DecomposeHangulSyllable(a, ref b, ref c) > 0)
			return true;
		byte e;
		var d = GetWideEntryIndex(a);
		// In the header unit, the high byte counts code points and the low byte must be zero; on
		// false, b and c keep their values.
		e = (byte) (decompositionData[d] >> 8);
		if((decompositionData[d] & 255) != 0 || e == 0)
			return false;
		d++;
		b = ReadCodePoint(ref d);
		if(e > 1)
			c = ReadCodePoint(ref d);
		else
			c = 0;
		return true;
	}
	static bool ComposeHangul(uint a, uint b, ref int c)
	{
		// Adds a trailing jamo to a syllable lacking one (44032 and 4520 give 44033), or joins
		// leading and vowel jamo, 588 syllables per leading jamo (4352 and 4449 give 44032).
		if(a >= SBase && a < 55204 && b > TBase && b < TBase + TCount && (a - SBase) % TCount != 0) {
			c = (int)a + ((int)b - (int)TBase);
			return true;
		}
		if(a >= LBase && a < LBase + LCount && b >= VBase && b < VBase + VCount) {
			var d = a - LBase;
			var e = b - VBase;
			c = (int)SBase + (int)d * 588 + (int)e * (int)TCount;
			return true;
		}
		return false;
	}
	internal static bool TryCompose(ref int a, uint b, uint c)
	{
		if(ComposeHangul(b, c, ref a))
			return true;
		ulong d = 0;
		// The narrow table is used when b is below 2048 and c is in 768..895: b fills bits 21 to
		// 31, c's low 7 bits fill bits 14 to 20, and an entry's low 14 bits hold the result. A
		// miss returns -1, which casts to MaxValue.
		if((b & 4294965248) == 0 && (c & 4294967168) == 768) {
			uint e = (b & 2047) << 21 | (c & 127) << 14 | 0;
			uint f = (uint)BinarySearch(pairCompositions, e);
			if(uint.MaxValue == f)
				return false;
			if(0 <= f && f < pairCompositions.Length)
				d = pairCompositions[f] & 16383;
			else
				d = 0;
		} else {
			var e = (ulong)b << 42 | (ulong)c << 21 | 0;
			ulong f = (ulong)BinarySearch(widePairCompositions, e);
			if(ulong.MaxValue == f)
				return false;
			if(0 <= f && f < (ulong)widePairCompositions.Length)
				d = widePairCompositions[f] & 2097151;
			else
				d = 0;
		}

		if(d == 0)
			return false;
		a = (int)d;
		return true;
	}
	static int CompareWideKey(ulong a, ulong b)
	{
		var d = a;
		// Masks off the entry's result bits so the search key, whose low bits are zero, matches
		// the key part alone.
		var e = b & 9223372036852678656;
		if(d >= e) {
			if(d <= e) {
				return 0;
			}
			return 1;
		}
		return -1;
	}
	static int CompareKey(uint a, uint b)
	{
		var d = a;
		var e = b & 4294950912;
		if(d >= e) {
			if(d <= e) {
				return 0;
			}
			return 1;
		}
		return -1;
	}
	public static int BinarySearch(ulong[] a, ulong b)
	{
		int c = 0;
		int d = a.Length - 1;
		while(c <= d) {
			int e = (c + d) / 2;
			int f = CompareWideKey(b, a[e]);
			if(f == 0) {
				return e;
			} else if(f == -1) {
				d = e - 1;
			} else {
				c = e + 1;
			}
		}
		return -1;
	}
	public static int BinarySearch(uint[] a, uint b)
	{
		int c = 0;
		int d = a.Length - 1;
		while(c <= d) {
			int e = (c + d) / 2;
			int f = CompareKey(b, a[e]);
			if(f == 0) {
				return e;
			} else if(f == -1) {
				d = e - 1;
			} else {
				c = e + 1;
			}
		}
		return -1;
	}
	internal static bool IsIgnorable(int a)
	{
		// Planes 1 and 14 are answered by one range each; otherwise the 256-code-point block picks
		// the ranges to test, and unlisted blocks give false.
		switch (a >> 16) {
		case 1:
			return InRange(a, 119155, 119162);
		case 14:
			return InRange(a, 917504, 921599);
		}
		switch (a >> 8) {
		case 0:
			return a == 173;
		case 3:
			return a == 847;
		case 6:
			return a == 1564;
		case 23:
			return InRange(a, 6068, 6069);
		case 24:
			return InRange(a, 6155, 6158);
		case 32:
			return InRange(a, 8203, 8207) || InRange(a, 8234, 8238) || InRange(a, 8288, 8303);
		case 254:
			return InRange(a, 65024, 65039) || a == 65279;
		case 255:
			return InRange(a, 65520, 65528);
		}
		return false;
	}
	internal static bool InRange(int a, int b, int c, int d, int e)
	{
		return InRange(a, b, c) || InRange(a, d, e);
	}
	internal static bool InRange(int a, int b, int c, int d, int e, int f, int g)
	{
		return InRange(a, b, c) || InRange(a, d, e) || InRange(a, f, g);
	}
	internal static bool InRange(int a, int b, int c)
	{
		// Both bounds are inclusive.
		return a >= b && !(a > c);
	}
	static uint NCount {
		get {
			return VCount * TCount;
		}
	}
}
