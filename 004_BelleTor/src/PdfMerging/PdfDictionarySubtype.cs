namespace PdfMerging;

/// <summary>
/// The /Subtype of a dictionary, as the hash of the name (NameObjectBase.ComputeKey); changing a
/// number changes which name it matches.
/// </summary>
internal enum PdfDictionarySubtype
{
	/// <summary>
	/// Zero is the default of an unset field, so None is what an uninitialised value reads as.
	/// </summary>
	None = 0,
	Form = 1768621,
	Image = 162929125,
	MMType1 = 221595393,
	Type0 = 350685552,
	Type1 = 350685553,
	Type1C = 350685554,
	Type3 = 350685555,
	TrueType = 348702065,
	CIDFontType0 = 771032751,
	CIDFontType2 = 771032749,
}
