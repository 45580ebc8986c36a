/*
 * Holds a span of a character array and turns it into a layout element that takes its parent's
 * styles. A lone space becomes a space element, and any other span becomes a text element marked
 * as pre-text.
 */
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class TextNode : HtmlLayoutNode
	{
		private char[] text;

		private int start;

		private int length;

		/// <summary>
		/// Stays false until set through IsEndsWithHardReturn. PreBlock.LayoutLines reads it to
		/// close lines.
		/// </summary>
		private bool endsWithHardReturn;

		/// <summary>
		/// Keeps a reference to the array together with the span's start and length.
		/// </summary>
		internal TextNode(char[] text, int start, int length, ElementList2 tagList) : base(tagList)
		{
			this.text = text;
			this.start = start;
			this.length = length;
		}

		internal char[] Text
		{
			get
			{
				return this.text;
			}
		}

		internal int Start
		{
			get
			{
				return this.start;
			}
		}

		internal int Length
		{
			get
			{
				return this.length;
			}
		}

		internal override bool IsEndsWithHardReturn
		{
			get
			{
				return this.endsWithHardReturn;
			}

			set
			{
				this.endsWithHardReturn = value;
			}
		}

		internal override Layout.LayoutElement BuildLayoutElement(StyleContext context, Layout.LayoutElement parent)
		{
			// A single space becomes a space element; this checks text[start].
			if (this.length == 1 && this.text[this.start] == ' ')
			{
				Layout.SpaceElement space = new Layout.SpaceElement();
				space.ParentLayoutElement = parent;
				space.Styles = parent.Styles;
				return space;
			}
			Layout.HtmlTextElement element = new Layout.HtmlTextElement(this.text, this.start, this.length, context);
			element.ParentLayoutElement = parent;
			element.Styles = parent.Styles;
			element.IsPreText = true;
			// A parent with Id 23684646 is cast to TextAreaElement and given this text's font. The
			// text then loses its pre-text mark, and this node stops being a container.
			if (parent.Id == 23684646)
			{
				((Layout.TextAreaElement) parent).TextFont = element.TextFont;
				element.IsPreText = false;
				this.IsContainer = false;
			}
			return element;
		}
	}
}
