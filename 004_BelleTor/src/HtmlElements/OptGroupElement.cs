using App.Html.Styling;
using Units;

namespace HtmlElements
{
	/// <summary>
	/// An optgroup of a select: the options inside it (and its label attribute). Its layout
	/// element is a FormControlElement with one line per option; the select box lays those lines
	/// out with its own.
	/// </summary>
	internal class OptGroupElement : HtmlLayoutNode
	{
		private readonly OptGroupTag groupTag;
		private readonly OptGroupContents contents;
		private bool isMultiple;
		private int size = 1;

		/// <summary>
		/// Parses the group's options at once, so the tokenizer is left past the group when this
		/// returns.
		/// </summary>
		internal OptGroupElement(OptGroupTag tag, ElementList2 tagList, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2) null)
		{
			this.groupTag = tag;
			this.contents = new OptGroupContents(tokenizer, tagList, context);
			this.contents.ParseContents();
		}

		internal override ElementList Contents
		{
			get { return this.contents; }
		}

		internal override HtmlTagBase HtmlTag
		{
			get { return this.groupTag; }
		}

		/// <summary>
		/// Whether the select takes several values; passed on to the options.
		/// </summary>
		internal bool MultipleValue
		{
			set { this.isMultiple = value; }
		}

		/// <summary>
		/// The visible line count of the select; passed on to the options.
		/// </summary>
		internal int Size
		{
			set { this.size = value; }
		}

		internal override Layout.LayoutElement BuildLayoutElement(StyleContext context, Layout.LayoutElement parent)
		{
			Layout.FormControlElement element = new Layout.FormControlElement();
			context.PushElement(this.HtmlTag);
			context.ApplyStyles(element);
			context.ApplyBoxStyles(element);
			element.ParentLayoutElement = parent;
			element.IsDisabled = this.groupTag.Disabled;
			Layout.LineList lines = null;
			// The select reads a group as its options' lines (the first one stands for the group),
			// so the lines hold only the options, at most Size of them (the lines the select shows);
			// unless the select takes several values, a selected option past them starts the lines
			// afresh, so it is the one shown. The group is as wide as its widest option.
			Length2 width = Length2.Zero;
			for (int index = 0; index < this.contents.Count; index++)
			{
				OptionBlock option = this.contents[index] as OptionBlock;
				if (option == null)
				{
					continue;
				}
				option.MultipleValue = this.isMultiple;
				option.Size = this.size;
				Layout.LayoutElement optionElement = option.BuildLayoutElement(context, element);
				if (optionElement == null)
				{
					continue;
				}
				Layout.BoxLayoutElement optionBox = (Layout.BoxLayoutElement) optionElement;
				Length2 optionWidth = Length2.Add(Length2.Add(optionBox.BoxStyles.Width.Value, optionBox.BoxStyles.LeftWidth), optionBox.BoxStyles.RightWidth);
				if (Length2.LessThan(width, optionWidth))
				{
					width = optionWidth;
				}
				if (((Layout.SelectableElement) optionElement).IsSelected)
				{
					element.HasSelected = true;
				}
				Layout.LayoutLine line = new Layout.LayoutLine(optionElement);
				if (lines == null || (((Layout.SelectableElement) optionElement).IsSelected && !this.isMultiple && lines.LineCount >= this.size))
				{
					lines = new Layout.LineList(line);
				}
				else if (lines.LineCount < this.size)
				{
					lines.AppendLine(line);
				}
			}
			element.Lines = lines;
			element.BoxStyles.Width = new Length2?(width);
			// Pops the style level pushed above, so styles do not leak into sibling elements.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber -= 1;
			}
			return element;
		}
	}

	/// <summary>
	/// Content parser for an optgroup: its options, up to the optgroup's end tag (or the end or a
	/// new start of the select or of another group, which are left for the select).
	/// </summary>
	internal class OptGroupContents : ElementList
	{
		private static readonly int OptionHash = ElementList.Hash("option");
		private static readonly int OptGroupHash = ElementList.Hash("optgroup");
		private static readonly int SelectHash = ElementList.Hash("select");

		private readonly StyleContext styleContext;

		internal OptGroupContents(HtmlTokenizer tokenizer, ElementList2 tagList, StyleContext context) : base(tokenizer, tagList, context)
		{
			this.styleContext = context;
		}

		protected internal override void ParseContents()
		{
			while (!this.Parser.IsEmpty)
			{
				int position = this.Parser.Position;
				this.Parser.ReadNextToken();
				if (this.Parser.StartTag)
				{
					if (this.Parser.TagName == OptionHash)
					{
						this.Add(new OptionBlock(new OptionTag(this.Parser, this.styleContext), this.TagList, this.Parser, this.styleContext));
						continue;
					}
					if (this.Parser.TagName == OptGroupHash || this.Parser.TagName == SelectHash)
					{
						this.Parser.SetPosition(position);
						return;
					}
					this.Parser.SkipToTagClose();
				}
				else if (this.Parser.TagClosed)
				{
					if (this.Parser.TagName == OptGroupHash)
					{
						this.Parser.SkipToTagClose();
						return;
					}
					if (this.Parser.TagName == SelectHash)
					{
						this.Parser.SetPosition(position);
						return;
					}
					this.Parser.SkipToTagClose();
				}
				else if (this.Parser.TextContent)
				{
					this.Parser.SkipText();
				}
				else
				{
					return;
				}
			}
		}
	}
}
