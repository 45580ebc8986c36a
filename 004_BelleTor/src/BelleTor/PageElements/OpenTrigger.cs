using System;

namespace BelleTor.PageElements
{
	#region OnEvent Trigger Enum
	/// <summary>
	/// Specifies when the animation will play.
	/// </summary>
	internal enum OpenTrigger
	{
		/// <summary>
		/// On Mouse click while the annotation is visible on the viewer app.
		/// </summary>
		OnClick,

		/// <summary>
		/// On Page open action.
		/// </summary>
		OnPageOpen,

		/// <summary>
		/// On Page visiblity action.
		/// </summary>
		OnPageVisible,

		None
	}
	#endregion
}
