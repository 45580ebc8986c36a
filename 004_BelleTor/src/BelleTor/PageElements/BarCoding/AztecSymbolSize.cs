namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Aztec symbol sizes: Auto picks the smallest symbol that holds the value with the default
	/// error correction; the others fix the symbol, compact (1 to 4 data layers) or full-range
	/// (1 to 32 layers), named by their width in modules.
	/// </summary>
	internal enum AztecSymbolSize
	{
		Auto,
		Compact15x15, Compact19x19, Compact23x23, Compact27x27,
		Full19x19, Full23x23, Full27x27, Full31x31, Full37x37, Full41x41, Full45x45, Full49x49,
		Full53x53, Full57x57, Full61x61, Full67x67, Full71x71, Full75x75, Full79x79, Full83x83,
		Full87x87, Full91x91, Full95x95, Full101x101, Full105x105, Full109x109, Full113x113, Full117x117,
		Full121x121, Full125x125, Full131x131, Full135x135, Full139x139, Full143x143, Full147x147, Full151x151
	}
}
