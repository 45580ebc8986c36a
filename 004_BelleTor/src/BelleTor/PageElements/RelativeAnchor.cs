/*
 * Anchor values work as bits: 1, 2 and 4 mark left, center and right, and adding 32 marks bottom,
 * so BottomRight is 4 + 32 = 36.
 */
#pragma warning disable S1066
using System;

namespace BelleTor.PageElements
{
	#region Internal Enum
	internal enum RelativeAnchor {
		TopLeft = 1  ,
		TopCenter = 2,
		TopRight = 4,
		BottomLeft = 33,
		BottomCenter = 34,
		BottomRight = 36
	}
	#endregion
}
