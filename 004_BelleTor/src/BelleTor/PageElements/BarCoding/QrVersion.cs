namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// QR Code symbol versions (sizes): Auto picks the smallest that holds the value; V1 to V40
	/// are the versions of the standard, 21 to 177 modules square (version n is 17 + 4n). A DLEX
	/// layout names them by these names.
	/// </summary>
	internal enum QrVersion
	{
		Auto,
		V1, V2, V3, V4, V5, V6, V7, V8, V9, V10,
		V11, V12, V13, V14, V15, V16, V17, V18, V19, V20,
		V21, V22, V23, V24, V25, V26, V27, V28, V29, V30,
		V31, V32, V33, V34, V35, V36, V37, V38, V39, V40
	}
}
