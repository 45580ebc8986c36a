/*
 * Turns an anchor tag into a layout node. The constructor parses the anchor's children at once
 * through ChildContentBuilder, and BuildLayoutElement later turns the tag into an HtmlLinkElement.
 * Building pushes the tag onto the StyleContext and applies text and box styles. It drops the
 * element when display is none, gives links blue underlined defaults and non-links black
 * undecorated ones, then resolves font size, line height and units before laying out the children
 * through the base class. When the StackList level number is above zero it removes one level at
 * the end, including when display is none.
 */
using System.Drawing;
using System.IO;

using Layout;
using App.Html.Styling;
using Graphics.BelleTor;

namespace HtmlElements
{
	/// <summary>
	/// Represents the &lt;A&gt; tag.
	/// </summary>
	class AnchorElement:HtmlLayoutNode
	{
		private AnchorTag _HtmlTag;
		private ChildContentBuilder _Contents;
		private bool _IsContainer=false;
		private bool _IsValidContent=true;

		/// <summary>
		/// Passing null leaves the base TagList unset; the parsed children live in _Contents, which
		/// the Contents override returns for the base layout methods to walk.
		/// </summary>
		internal AnchorElement(AnchorTag tag,ElementList2 tagList,HtmlTokenizer xmlParser,StyleContext layout):base(null)
		{
			_HtmlTag=tag;
			// Parsing runs inside the constructor, so the tokenizer has moved past the anchor's
			// children before the constructor returns.
			_Contents=new ChildContentBuilder(xmlParser,tagList,layout);
			this._Contents.ParseContents();
		}

		internal override ElementList Contents
		{
			get{return(this._Contents);}
		}

		internal override HtmlTagBase HtmlTag
		{
			get{return(this._HtmlTag);}
		}

		internal override bool IsContainer
		{
			set{this._IsContainer=value;}
			get{return(this._IsContainer);}
		}

		internal override bool IsInlineContent
		{
			get{return(true);}
		}

		internal override bool IsValidContent
		{
			set{this._IsValidContent=value;}
			get{return(this._IsValidContent);}
		}

		internal override LayoutElement BuildLayoutElement(StyleContext pageLayout,LayoutElement ParentLayoutElement)
		{
			HtmlLinkElement localLayoutElement=new HtmlLinkElement(this._HtmlTag.Href,
				this._Contents.Parser.HtmlAreaRef);

			// The tag is pushed before ApplyStyles so its own rules take part in styling this
			// element; the StackList check at the end of the method takes a level off again.
			pageLayout.PushElement(this.HtmlTag);
			pageLayout.ApplyStyles(localLayoutElement);

			TextStyle localStyles=(TextStyle)localLayoutElement.Styles;
			// The border's text colour is set to the text colour just resolved for the link.
			localLayoutElement.BoxStyles.Border.TextColor=localStyles.TextColor;

			// Box styles are applied only while the node is still marked as valid content;
			// otherwise the element keeps the box styles it was created with.
			if(this._IsValidContent)
			{
				pageLayout.ApplyBoxStyles(localLayoutElement);
			}

			bool isConstructLayout=true;
			bool isAnchorDisplayInline=false;
			if(localLayoutElement.BoxStyles.Display !=null)
			{
				DisplayKind? display=localLayoutElement.BoxStyles.Display;
				switch ((DisplayKind)display)
				{
					case DisplayKind.None:
						// Returning null tells callers such as LayoutChildren to add nothing for
						// this anchor, and the layout steps below are skipped.
						localLayoutElement=null;
						isConstructLayout=false;
						// Something is erroring out in the StackList because the start tags were not
						// properly addded so we will set it back to false
						pageLayout.LevelAdded=false;
						break;
					case DisplayKind.Inline:
						// This flag is passed to ResolveAllUnits so units are resolved for an
						// inline box.
						isAnchorDisplayInline=true;
						break;
				}
			}

			if(isConstructLayout)
			{
				localLayoutElement.ParentLayoutElement=ParentLayoutElement;
				if(this._HtmlTag.AnchorName!=null)
					localLayoutElement.AnchorName=this._HtmlTag.AnchorName;
				if(localLayoutElement.BoxStyles.Background.ImageUrl!=null)
				{
					localLayoutElement.BackgroundImageResource=ImageCache.LoadImage(pageLayout,
						localLayoutElement.BoxStyles.Background.ImageUrl,pageLayout.BaseHtmlPath);
				}
				if(this._HtmlTag.Href!=null)
				{
					// LevelAdded stays true while the link's children are laid out and is cleared
					// once LayoutElement returns.
					pageLayout.LevelAdded=true;
					localStyles.Href=this._HtmlTag.Href;
					// The defaults are written straight into this element's TextStyle; the pushes
					// below also add them as style entries under the tag's hash.
					if(localStyles.IsDefaultTextDecoration)
						localStyles.TextDecoration[0]=TextDecorationKind.Underline;
					if(localStyles.IsDefaultColor)
						localStyles.TextColor=Color2.ParseColor("blue");
					if(this._HtmlTag.Href!=null && localStyles.IsDefaultColor)
					{
						ColorAttribute Color=new ColorAttribute();
						Color.Value=new ColorValue("Blue");

						//Here is a trick to call a method that does the work but since it
						//was private I wanted a way to get to it.
						StyleEntry2 AnchorStyles=new StyleEntry2(new StyleEntry[]{
																 new StyleEntry(510035525,Color)});
						pageLayout.PushElement(this.HtmlTag.HashName,AnchorStyles);
					}
					if(((TextStyle)localLayoutElement.Styles).IsDefaultTextDecoration)
					{
						TextDecorationProperty DecorationStyles=new TextDecorationProperty();
						DecorationStyles.DecorationValue=new TextDecorationValue[]{
																  new TextDecorationValue(TextDecorationKind.Underline)};
						StyleEntry2 AnchorDecoration=new StyleEntry2(new StyleEntry[]{
																	new StyleEntry(633671921,
																	DecorationStyles)});
						pageLayout.PushElement(this.HtmlTag.HashName,AnchorDecoration);
					}
				}
				else
				{
					// Without an href, a default colour falls back to black and a default
					// decoration to none.
					if(localStyles.IsDefaultColor)
						localStyles.TextColor=Color2.ParseColor("black");
					if(localStyles.IsDefaultTextDecoration)
						localStyles.TextDecoration[0]=TextDecorationKind.None;
				}
				// Font size and line height are adjusted after the colour and decoration defaults
				// are settled and before units are resolved.
				StyleResolver.AdjustFontSize(localLayoutElement);
				StyleResolver.UpdateLineHeight(localLayoutElement,pageLayout);

				UnitResolver.ResolveAllUnits(localStyles,localLayoutElement.BoxStyles,isAnchorDisplayInline);

				// Lays the children out into the link element using the base-class rules for
				// position, float and display.
				this.LayoutElement(localLayoutElement, pageLayout);

				pageLayout.LevelAdded=false;
			}

			// Check to see if we need to pop off the styles
			// Remove the element from the stack list
			if(pageLayout.StackList.LevelNumber>0)
			{
				// One level is popped from both the element stack and the StackList, and the level
				// counter is decremented.
				pageLayout.ElementStackList.Pop(pageLayout.StackList.LevelNumber,pageLayout);
				pageLayout.StackList.PopLevel(pageLayout.StackList.LevelNumber);
				pageLayout.StackList.LevelNumber-=1;
			}			
			return(localLayoutElement);
		}
	}//End of Class AnchorElement
}
