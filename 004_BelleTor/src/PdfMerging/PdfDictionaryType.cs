namespace PdfMerging;

/// <summary>
/// The /Type of a dictionary, as the hash of the name (NameObjectBase.ComputeKey), so the values
/// are not bit flags; combining them with | yields no defined member.
/// </summary>
internal enum PdfDictionaryType
{
	/// <summary>
	/// Zero is the default, so an unset field reads as None.
	/// </summary>
	None = 0,
	Catalog = 59196299,
	ExtGState = 87121142,
	Font = 1768372,
	Metadata = 227890501,
	ObjStm = 260744409,
	Page = 4332005,
	Pages = 277248371,
	XObject = 406725201,
	XRef = 6367590,
}
