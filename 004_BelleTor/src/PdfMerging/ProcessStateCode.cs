namespace PdfMerging;

/// <summary>
/// Each member is identified by its explicit number, so changing a number changes what any stored
/// or exchanged value means.
/// </summary>
internal enum ProcessStateCode
{
	/// <summary>
	/// Zero is the default of an unset field, so None is what an uninitialised value reads as.
	/// </summary>
	None = 0,
	Code1 = 1768621,
	Code2 = 162929125,
	Code3 = 221595393,
	Code4 = 350685552,
	Code5 = 350685553,
	Code6 = 350685554,
	Code7 = 350685555,
	Code8 = 348702065,
}
