/*
 * Event data that pairs a text string with its layout text area; the internal constructor fixes
 * both and they are read-only afterwards.
 */
using System;
namespace BelleTor.LayoutEngine.LayoutElements
{
	class TextAreaEventArgs : EventArgs
	{
		private string text;
		private Layout.TextArea layoutTextArea;
		internal TextAreaEventArgs(string text, Layout.TextArea layoutTextArea)
		{
			this.text = text;
			this.layoutTextArea = layoutTextArea;
		}

		public Layout.TextArea LayoutTextArea
		{
			get
			{
				return layoutTextArea;
			}
		}
		public string Text
		{
			get
			{
				return text;
			}
		}

	}
}
