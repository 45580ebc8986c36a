namespace Barcodes
{
	/// <summary>
	/// Encodation modes of the DataMatrix encoders, as the int values EncoderBase switches on.
	/// </summary>
	internal static class Enumerations
	{
		internal static class ISO15434EncodationSchemes
		{
			internal const int Ascii = 1;
			/// <summary>C40 (latch code word 230), used by UpperCaseEncoder.</summary>
			internal const int Tencoded = 5;
			/// <summary>Text (latch code word 239), used by LowerCaseEncoder.</summary>
			internal const int Xencoded = 6;
			/// <summary>Base 256 (latch code word 231), used by ByteEncoder.</summary>
			internal const int Ebcdic = 9;
		}
	}
}
