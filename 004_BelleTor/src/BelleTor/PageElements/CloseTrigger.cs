using System;

namespace BelleTor.PageElements
{
	#region Event Trigger Enum
	/// <summary>
	/// Specifies the event that triggers the sound playback.
	/// </summary>
    internal enum CloseTrigger
    {
		/// <summary>
		/// Causes the sound to play back when the mouse button 
		/// is released while the page annotation is active.
		/// </summary>
		OnClick = 0,

		/// <summary>
		/// Causes the sound to play back when the page is closed.
		/// </summary>
		OnPageClose = 1,

		/// <summary>
		/// Causes the sound to play back when the page is no longer visible on the viewer app.
		/// </summary>
		OnPageInvisible = 2,

		Explicit = 3
	}
	#endregion
}
