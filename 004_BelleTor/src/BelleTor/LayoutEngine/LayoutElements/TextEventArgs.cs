/*
 * Event data holding one text string, which handlers may replace through the setter.
 */
using System;

namespace BelleTor.LayoutEngine.LayoutElements
{
	class TextEventArgs : EventArgs
	{
		private string text;
		internal TextEventArgs(string text)
		{
			this.text = text;
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				this.text =value;
			}
		}
	}
}
