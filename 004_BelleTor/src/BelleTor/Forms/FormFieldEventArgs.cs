using System;

namespace BelleTor.Forms
{
	/// <summary>
	/// The event data that a FormEventHandler receives.
	/// </summary>
	internal class FormFieldEventArgs : EventArgs
	{
	}
}
