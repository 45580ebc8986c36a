using System;
using System.Text;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Only Stacked is numbered; the rest follow as 1, 2 and 3 (GS1-128 with a CC-C composite
	/// component, whose third row is drawn 2 points taller).
	/// </summary>
	internal enum StackedGS1DataBarType
	{
		Stacked = 0,
		StackedOmnidirectional,
		ExpandedStacked,
		GS1128_CC_C,
	}

	internal enum ChecksumOption
	{
		Yes,
		No,
		Auto
	}

	internal enum DataEncodingMode
	{
		Byte,
		Text,
		Numeric,
		Automatic
	}

	internal enum DataMatrixEncodingType
	{
		Auto,
		AutoAscii,
		Ascii,
		ExtendedAscii,
		DoubleDigit,
		C40,
		Text,
		AnsiX12,
		Edifact,
		Base256
	}

	internal enum DataMatrixFunctionCharacter
	{
		Macro05,
		Macro06,
		ReaderProgramming,
		FNC1,
		None
	}

	internal enum GS1DataBarType
	{
		Omnidirectional,
		Limited,
		Expanded
	}

	internal enum PostalLength
	{
		Length6,
		Length9
	}

	/// <summary>
	/// None is 0 and so the default value; the other algorithms must be set explicitly.
	/// </summary>
	internal enum CheckDigitAlgorithm
	{
		None,
		Mod10,
		Mod11,
		Mod1010,
		Mod1110
	}
}
