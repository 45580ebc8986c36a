namespace PdfMerging
{
	/// <summary>
	/// Dictionary keys as the hash that NameObjectBase.GetObjectNumber gives for them (six bits a
	/// character, folded every five characters).
	/// </summary>
	internal enum NameKey
	{
		S = 19,
		JS = 659
	}
}
