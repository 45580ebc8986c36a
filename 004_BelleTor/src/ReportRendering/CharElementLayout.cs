/*
 * Lays out a label's characters. The label element may rewrite the text before the base text area
 * lays it out, and afterwards it receives the laid-out text and this layout.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.Layout;
using BelleTor.LayoutEngine.LayoutElements;

namespace ReportRendering
{
	internal class CharElementLayout : BelleTor.LayoutEngine.Layout.TextArea
	{
		private BelleTor.LayoutEngine.LayoutElements.LabelLayoutElement _element;

		#region constructors

		internal CharElementLayout(BelleTor.LayoutEngine.LayoutElements.LabelLayoutElement element, char[] text, LayoutContext metrics) : base(element, text, metrics)
		{
			this._element = element;
		}

		#endregion constructors

		internal override void LayoutText(char[] text)
		{
			// Without an element, the text is used unchanged and no callback happens.
			if(this._element != null)
				text = this._element.PrepareText(text);

			base.LayoutText (text);
			if(this._element != null)
				this._element.OnTextLaidOut(text, this);
		}
	}
}
