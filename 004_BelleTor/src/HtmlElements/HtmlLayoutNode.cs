/*
 * Base for HTML nodes that produce layout elements. It holds the child list, flags set while
 * parsing (container, pre text, hard return, marquee) and the routines that turn children into
 * LayoutLines on a BoxLayoutElement. Subclasses override BuildLayoutElement and call LayoutElement
 * or LayoutContainerElement. These copy marquee settings from the parent and then choose
 * LayoutChildren for one inline line or LayoutInlineChildren for stacked lines, based on position,
 * float and display. Both routines call InitExtractedLines first and then build each child through
 * its own BuildLayoutElement, so layout recurses down the tree. The StackTableExtractedLines
 * overloads place positioned children and merge child boxes with the parent.
 */
using System.Collections.Generic;

using Layout;
using App.Html.Styling;
using Units;

namespace HtmlElements
{
	/// <summary>
	/// Represents the root class for HTML Objects
	/// </summary>
	abstract class HtmlLayoutNode
	{
		private ElementList2 _TagLists=null;
		private ElementList _Contents;
		private HtmlTagBase _TagName;
		/// <summary>
		/// LayoutChildren overwrites this from each child it builds inline, so afterwards it holds
		/// the value of the last such child.
		/// </summary>
		private bool _IsEndsWithHardReturn=false;
		/// <summary>
		/// Copied onto every child before the child is built and onto the layout element in
		/// LayoutChildren, so the pre-text state flows down the tree.
		/// </summary>
		private bool _IsContainsPreText=false;
		private bool _MarqueeEnable=false;
		/// <summary>
		/// The layout methods assign the virtual IsContainer property: LayoutChildren clears it,
		/// while LayoutContainerElement and block display in LayoutElement set it, so an overriding
		/// subclass receives these values in its own field.
		/// </summary>
		private bool _IsContainer=false;
		private bool _IsValidContent=true;

		#region HTMLCONTAINER

		internal HtmlLayoutNode()
		{

		}

		internal HtmlLayoutNode(ElementList2 tagList)
		{
			this._TagLists=tagList;
		}

		internal ElementList2 TagList
		{
			set{this._TagLists=value;}
			get{return(this._TagLists);}
		}

		internal virtual bool IsContainer
		{
			set{_IsContainer=value;}
			get{return(_IsContainer);}
		}

		internal virtual bool IsInlineContent
		{
			get{return(false);}
		}

		internal virtual bool IsEndsWithHardReturn
		{
			set{this._IsEndsWithHardReturn=value;}
			get{return(this._IsEndsWithHardReturn);}
		}

		internal virtual bool IsValidContent
		{
			get{return(this._IsValidContent);}
			set{this._IsValidContent=true;}
		}

		internal virtual bool IsPreTextContent
		{
			set{this._IsContainsPreText=value;}
			get{return(this._IsContainsPreText);}
		}

		/// <summary>
		/// Subclasses such as AnchorElement override this to return their parsed children, which
		/// every layout method here walks by index.
		/// </summary>
		internal virtual ElementList Contents
		{
			get{return(_Contents);}
		}

		internal virtual HtmlTagBase HtmlTag
		{
			get{return(this._TagName);}
		}

		/// <summary>
		/// The layout loops compare this with LineBreak to skip or remove break nodes, so Undefined
		/// means the node is never treated as a break.
		/// </summary>
		internal virtual HtmlContentKind ContentID
		{
			get
			{
				return HtmlContentKind.Undefined;
			}
		}

		internal virtual bool MarqueeEnable
		{
			get{return this._MarqueeEnable;}
			set{this._MarqueeEnable=value;}
		}

		#endregion

		/// <summary>
		/// A null result means nothing is added for this node; the layout loops check for null
		/// before using a built child.
		/// </summary>
		internal virtual LayoutElement BuildLayoutElement(StyleContext pageLayout,LayoutElement ParentLayoutElement)
		{
			return null;
		}

		/// <summary>
		/// Tests whether the current child's box can merge with the parent's, reports the answer
		/// through IsNoNewElementListToEstablish, and on a merge collapses the parent's top and
		/// bottom margins with the child's.
		/// </summary>
		private void StackTableExtractedLines(BoxLayoutElement LayoutNode,ref bool IsNoNewElementListToEstablish,
			LayoutElement LayoutElement,ref BoxStyle nodeBoxStyles)
		{
			// nodeBoxStyles is replaced by the current child's styles before the merge, so the
			// merge test, the collapse and the assignment below use this element's styles, not the
			// previous child's.
			nodeBoxStyles=LayoutElement.BoxStyles;
			IsNoNewElementListToEstablish=LayoutNode.BoxStyles.CanMergeWith(nodeBoxStyles);

			if(IsNoNewElementListToEstablish)
			{
				LayoutNode.BoxStyles.CollapseMargin(MarginCollapseKind.Both, nodeBoxStyles);
				LayoutElement.BoxStyles=nodeBoxStyles;
			}
		}

		/// <summary>
		/// Used only for the first child when it is relative, or absolute without a vertical or
		/// horizontal offset. It puts a DivisionElement with no lines into the parent's current
		/// extracted line to stand in the flow, makes the pending line the start of
		/// ExtractedLineList and clears the pending line.
		/// </summary>
		private void StackTableExtractedLines(BoxLayoutElement LayoutNode, ref LayoutLine ExtractedLine,
			ref LineList ExtractedLineList, LayoutElement LayoutElement)
		{
			DivisionElement layoutElementHolder=new DivisionElement();
			// The chained assignment marks both the placeholder and the real child as in flow; the
			// placeholder shares the child's BoxStyles object.
			layoutElementHolder.IsInFlowElementHolder=LayoutElement.IsInFlowElement=true;
			layoutElementHolder.BoxStyles=LayoutElement.BoxStyles;
			layoutElementHolder.Lines=null;
			LayoutNode.ExtractedLines.Current.Line.Elements.Append(layoutElementHolder);

			ExtractedLineList=new LineList(ExtractedLine);
			ExtractedLine=null;
		}

		/// <summary>
		/// Places a positioned or block child and may give it the caller's PositionIdentifier. An
		/// absolute child with a vertical or horizontal offset goes into the parent's current
		/// extracted line and, unless child and parent form a stacking pair, also into the pending
		/// line, with flags so that it is drawn once and takes no layout space. Other absolute
		/// children and relative ones get a placeholder in the parent's line and are finished on a
		/// block line of their own in ExtractedLineStringList. A static child replaces the pending
		/// line with a new line holding only itself.
		/// </summary>
		private void StackTableExtractedLines(BoxLayoutElement LayoutNode, ref LayoutLine ExtractedLine,
			ref LineList ExtractedLineStringList,LayoutElement LayoutElement, int PositionIdentifier)
		{
			//Set a boolean, that will be used to determine if a super-imposed table needs to
			//be placed in a new page
			bool IsTableToBeSuperimposed=false;

			//first check to see if the incoming table has its position holder set
			if(LayoutElement.BoxStyles.Position==PositionKind.Absolute)
			{
				// PositionIdentifier is assigned only on this offset path; children placed
				// elsewhere keep whatever identifier they had.
				if(LayoutElement.BoxStyles.PositionOffset==PositionedOffsets.Vertical ||
					LayoutElement.BoxStyles.PositionOffset==PositionedOffsets.Horizontal)
				{
					LayoutElement.PositionIdentifier=PositionIdentifier;

					// A stacking child inside a stacking parent goes only into the parent's
					// extracted line, and the pending line and its flags are left as they were.
					if(LayoutElement.BoxStyles.IsStackingChild && LayoutNode.BoxStyles.IsStackingParent)
					{
						LayoutNode.ExtractedLines.Current.Line.Elements.Append(LayoutElement);
					}
					else
					{
						if(LayoutNode.BoxStyles.Position==PositionKind.Static)
						{
							LayoutNode.ExtractedLines.Current.Line.Elements.Append(LayoutElement);
						}
						else
						{
							LayoutNode.ExtractedLines.Current.Line.Elements.Append(LayoutElement);
						}
						//We need to set the above property to prevent the current line from being drawn
						//twice, the first drawing because the Table containing this absolutely positoned
						//Table will extract it and then draw it, and the second will be when the absolutely
						//positioned Table is extracted.
						LayoutNode.ExtractedLines.Current.Line.IsContainsPositionNoNeedToDraw=true;

						//check to see if this is the first Table to contain this position holder
						if(ExtractedLine==null)
						{
							ExtractedLine=new LayoutLine(LayoutElement);
						}
						else
						{
							ExtractedLine.Elements.Append(LayoutElement);
						}
						//We need to set the above property to prevent the current line from being considdered
						//in the layout. We want the line to be extracted because we want to draw it
						ExtractedLine.IsContainsPositionNoNeedToLayout=true;
					}
				}
				else
				{
					IsTableToBeSuperimposed=true;	//Force a nodeBoxStyles in the else clause to execute
				}
			}
			else
			{
				if(LayoutElement.BoxStyles.Position==PositionKind.Relative)
				{
					IsTableToBeSuperimposed=true;	//Force a nodeBoxStyles in the else clause to execute
				}
				else
				{
					ExtractedLine=new LayoutLine(LayoutElement);
				}
			}

			if(IsTableToBeSuperimposed)	//This is cuz the nodeBoxStyles is undefined or relative
			{
				//We want to push the super-imposed Table to its own page, so create a dummy
				//LayoutElement to push this line to the next page, not the super-imposed Table
				DivisionElement layoutElementHolder=new DivisionElement();
				layoutElementHolder.IsInFlowElementHolder=LayoutElement.IsInFlowElement=true;
				layoutElementHolder.BoxStyles=LayoutElement.BoxStyles;
				layoutElementHolder.Lines=null;
				LayoutNode.ExtractedLines.Current.Line.Elements.Append(layoutElementHolder);

				// A new line is started when nothing is pending or the child is a block element;
				// any pending line is first moved into the list so it is kept ahead of the
				// positioned one.
				if(ExtractedLine==null || LayoutElement.IsBlockElement)
				{
					// This is the case where the Table already contained an extracted element
					if(ExtractedLine!=null)
					{
						if(ExtractedLineStringList==null)
						{
							ExtractedLineStringList=new LineList(ExtractedLine);
						}
						else
						{
							ExtractedLineStringList.AppendLine(ExtractedLine);
						}
					}
					ExtractedLine=new LayoutLine(LayoutElement);
				}
				else	//This Table is inline with other elements, so just add it to the list
				{
					ExtractedLine.Elements.Append(LayoutElement);
				}

				//We need to set the line containing the super-imposed Table to be a block element
				ExtractedLine.IsContainBlockElement=true;
				ExtractedLine.IsContainPositionElement=true;

				if(ExtractedLineStringList!=null)
				{
					//add the super-imposed Table to the list
					ExtractedLineStringList.AppendLine(ExtractedLine);
				}
				else
				{
					ExtractedLineStringList=new LineList(ExtractedLine);
				}

				//now set it to null so that we don't add elements to a super-imposed Table
				ExtractedLine=null;
			}
		}


		/// <summary>
		/// Must run before any child is built, because a non-positioned child copies its parent's
		/// ExtractedLines while initialising its own.
		/// </summary>
		internal void InitExtractedLines(LayoutElement LayoutElement)
		{
			// IF this is not the root Page element, then we need to construct a new
			// element list because we want the Pages contents to maintain its own element
			// list in the case of PositionAbsolute and PositionRelative.  BoxStyles.Position elements
			// always needs the element List from the parent because it could be
			// inline with other text elements.

			// Also position element should be maintained in its separate line so that it
			// won't mess with the current elements layout
			if(LayoutElement.Id!=11228793)
			{
				if(LayoutElement.BoxStyles.Position==PositionKind.Absolute ||LayoutElement.BoxStyles.Position==PositionKind.Relative)
				{
					BoxLayoutElement localNode=(BoxLayoutElement)LayoutElement;
					if(localNode.ExtractedLines==null)
					{
						// The list starts with one line whose element is null, and an existing
						// list is kept, so repeated layout of the same element reuses it.
						localNode.ExtractedLines=new LineList(new LayoutLine((LayoutElement)null),true);
					}
				}
				else
				{
					BoxLayoutElement localNode=(BoxLayoutElement)LayoutElement;
					BoxLayoutElement parentLocalNode=(BoxLayoutElement)LayoutElement.ParentLayoutElement;
					// The parent's list object is shared, so children of static elements append to
					// the list of the nearest ancestor that created one. Both this element and its
					// parent must be BoxLayoutElements for the casts to succeed.
					localNode.ExtractedLines=parentLocalNode.ExtractedLines;
				}
			}
			else
			{
				// Need to create a global element because it can be positioned anywhere i.e. use
				// "<span style="position:relative">BelleTor</span>" as example
				BoxLayoutElement localNode=(BoxLayoutElement)LayoutElement;
				localNode.ExtractedLines=new LineList(new LayoutLine((LayoutElement)null),true);
			}
		}

		/// <summary>
		/// Merges a pending clear value from an earlier child into this element's Clear, then sets
		/// the ref to null so it is applied only once. Left with Right in either order gives Both;
		/// any other pair takes the pending value, for example element Both with pending Left
		/// becomes Left.
		/// </summary>
		internal void ApplyClearStyle(LayoutElement LayoutElement,ref ClearKind? Clear)
		{
			if(Clear!=null)
			{
				if(LayoutElement.BoxStyles.Clear.HasValue==false)
				{
					LayoutElement.BoxStyles.Clear=Clear;
				}
				else
				{
					switch (LayoutElement.BoxStyles.Clear)
					{
						case ClearKind.Left:
							if(Clear.Value==ClearKind.Right)
							{
								LayoutElement.BoxStyles.Clear=ClearKind.Both;
							}
							else 
							{
								LayoutElement.BoxStyles.Clear=Clear;
							}
							break;
						case ClearKind.Right:
							if(Clear.Value==ClearKind.Left)
							{
								LayoutElement.BoxStyles.Clear=ClearKind.Both;
							}
							else 
							{
								LayoutElement.BoxStyles.Clear=Clear;
							}
							break;
						default:
							LayoutElement.BoxStyles.Clear=Clear;
							break;
					}
				}
				Clear=null;
			}
		}

		/// <summary>
		/// A left or right float counts as floating only with no Clear or Clear None; for example
		/// Float Left with Clear Left returns false, so the line logic treats that element like a
		/// non-floating one.
		/// </summary>
		internal static bool IsFloatingElement(LayoutElement LayoutElement)
		{
			FloatKind flt=LayoutElement.BoxStyles.Float;
			if(flt==FloatKind.Left || flt==FloatKind.Right)
			{
				if(LayoutElement.BoxStyles.Clear!=null)
				{
					if(LayoutElement.BoxStyles.Clear.Value==ClearKind.None)
					{
						return true;		// default
					}
					return false;
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares the child's tag hash with a fixed set of hashes; a child without an HtmlTag is
		/// never line breaking. LayoutInlineChildren uses the result to decide whether to insert
		/// style content before a child and whether to keep a line-break node.
		/// </summary>
		internal bool IsLineBreakingTag(int NodeIndex)
		{
			if(this.Contents[NodeIndex].HtmlTag!=null)
			{
				switch (this.Contents[NodeIndex].HtmlTag.HashName)
				{
					case 33:
					case 431:
					case 687:
					case 879:
					case 1000:
					case 1717:
					case 1946:
					case 2585:
					case 2595:
					case 2613:
					case 3119:
					case 3375:
					case 3445:
					case 3567:
					case 34721:
					case 95221:
					case 5629554:
					case 46574465:
					case 141185593:
					case 142298369:
					case 144937050:
					case 442866842:
					case 594666565:
					case 622899778:
					case 718642778:
					case 889490394:
					case 899925938:
					case 1106840163:
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies this element's height, metric type and percentage to each child in its lines that
		/// has no Height, recursing into children with Id 1946. Both loops stop at the first node
		/// whose Line or Element is null.
		/// </summary>
		internal void PropagateHeight(BoxLayoutElement LayoutElement)
		{
			if(LayoutElement.Lines!=null)
			{
				for(LineNode Lines=LayoutElement.Lines.Head;Lines!=null && Lines.Line!=null;Lines=Lines.Next)
				{
					if(Lines.Line.Elements!=null)
					{
						for(ElementNode Elements=Lines.Line.Elements.Head;Elements!=null && Elements.Element!=null;Elements=Elements.Next)
						{
							if(Elements.Element.BoxStyles.Height==null)
							{
								Elements.Element.BoxStyles.Height=LayoutElement.BoxStyles.Height;
								Elements.Element.BoxStyles.HeightMetricType=LayoutElement.BoxStyles.HeightMetricType;
								Elements.Element.BoxStyles.HeightPercentage=LayoutElement.BoxStyles.HeightPercentage;
							}
							if(Elements.Element.Id==1946)
							{
								PropagateHeight((BoxLayoutElement)Elements.Element);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only when the previous child is neither a container nor a line break and the
		/// current child is not a line break. It then inserts a StyleContextElement into Contents,
		/// builds the node at curIndex, gives it this parent and appends it to Line. A true result
		/// tells the caller that Contents grew by one, so the caller moves its index and count on
		/// by one.
		/// </summary>
		internal bool TryAppendContent(int curIndex,LayoutLine Line,LayoutElement LayoutElement,StyleContext pageLayout)
		{
			bool status=false;
			
			if(Contents[curIndex-1].IsContainer==false && Contents[curIndex-1].ContentID!=HtmlContentKind.LineBreak)
			{
				if(Contents[curIndex].ContentID!=HtmlContentKind.LineBreak)
				{
					StyleContextElement styleElement=new StyleContextElement();
					Contents.AddBefore(styleElement,curIndex);
					LayoutElement layoutElement=Contents[curIndex].BuildLayoutElement(pageLayout,LayoutElement);
					layoutElement.ParentLayoutElement=LayoutElement;
					Line.Elements.Append(layoutElement);
					status=true;
				}
			}
			return status;
		}

		/// <summary>
		/// Chooses the layout path for an inline-level node. Absolute, left-floated and
		/// right-floated elements are stacked through LayoutInlineChildren and marked block.
		/// Otherwise display block does the same and also marks the node a container, and
		/// everything else flows through LayoutChildren. ParentLayoutElement must already be set,
		/// because marquee settings are read from it first.
		/// </summary>
		internal void LayoutElement(BoxLayoutElement LayoutElement,StyleContext pageLayout)
		{
			// Direction, width and default height are copied only when the parent has marquee
			// enabled; otherwise they keep their current values.
			LayoutElement.MarqueeEnable=LayoutElement.ParentLayoutElement.MarqueeEnable;

			if(LayoutElement.MarqueeEnable)
			{
				LayoutElement.MarqueeDirection=LayoutElement.ParentLayoutElement.MarqueeDirection;
				LayoutElement.MarqueeWidth=LayoutElement.ParentLayoutElement.MarqueeWidth;
				LayoutElement.MarqueeDefaultHeight=LayoutElement.ParentLayoutElement.MarqueeDefaultHeight;
			}

			if(LayoutElement.BoxStyles.Position==PositionKind.Absolute)
			{
				this.LayoutInlineChildren(LayoutElement,pageLayout);
				LayoutElement.IsBlockElement=true;
			}
			else
			{
				switch (LayoutElement.BoxStyles.Float)
				{
					case FloatKind.Left:
					{
						this.LayoutInlineChildren(LayoutElement,pageLayout);
						LayoutElement.IsBlockElement=true;
						return;
					}
					case FloatKind.Right:
					{
						this.LayoutInlineChildren(LayoutElement,pageLayout);
						LayoutElement.IsBlockElement=true;
						return;
					}
					default:
						break;
				}

				if(LayoutElement.BoxStyles.DisplayGiven)
				{
					// now that we have the display attribute defined, we attempt to convert the cuurent
					// inline element into a block element
					DisplayKind? displayVal=LayoutElement.BoxStyles.Display;
					if(displayVal!=null && (DisplayKind)displayVal==DisplayKind.Block)
					{
						this.LayoutInlineChildren(LayoutElement,pageLayout);
						LayoutElement.IsBlockElement=true;
						IsContainer=true;
					}
					else
					{
						this.LayoutChildren(this._IsContainsPreText,LayoutElement,pageLayout);
					}
				}
				else
				{
					this.LayoutChildren(this._IsContainsPreText,LayoutElement,pageLayout);
				}
			}
		}

		/// <summary>
		/// Block-level counterpart of LayoutElement. Text indent is resolved before any branch, so
		/// it applies on every path. Absolute, relative and floated elements are stacked and return
		/// without changing IsContainer. Display inline flows through LayoutChildren with top and
		/// bottom margins zeroed, and everything else is stacked as a container. An element with Id
		/// 426354867 and no display value is marked non-container and non-block again after
		/// stacking.
		/// </summary>
		internal void LayoutContainerElement(BoxLayoutElement LayoutElement,StyleContext pageLayout)
		{
			BoxStyle BoxStyles=LayoutElement.BoxStyles;
			LayoutElement.MarqueeEnable=LayoutElement.ParentLayoutElement.MarqueeEnable;

			if(LayoutElement.MarqueeEnable)
			{
				LayoutElement.MarqueeDirection=LayoutElement.ParentLayoutElement.MarqueeDirection;
				LayoutElement.MarqueeWidth=LayoutElement.ParentLayoutElement.MarqueeWidth;
				LayoutElement.MarqueeDefaultHeight=LayoutElement.ParentLayoutElement.MarqueeDefaultHeight;
			}

			UnitResolver.ResolveTextIndent((TextStyle)LayoutElement.Styles,LayoutElement.BoxStyles);
			PositionKind BoxStylesPosition=BoxStyles.Position;
			switch(BoxStylesPosition)
			{
				case PositionKind.Absolute:
				case PositionKind.Relative:
				{
					LayoutInlineChildren(LayoutElement,pageLayout);
					return;
				}
				default:
				{
					break;
				}
			}

			FloatKind tableStyleFloat=BoxStyles.Float;
			switch(tableStyleFloat)
			{
				case FloatKind.Left:
				{
					LayoutInlineChildren(LayoutElement,pageLayout);
					return;
				}
				case FloatKind.Right:
				{
					LayoutInlineChildren(LayoutElement,pageLayout);
					return;
				}
				default:
				{
					break;
				}
			}

			DisplayKind? displayVal=BoxStyles.Display;
			if(displayVal!=null)
			{
				switch ((DisplayKind)displayVal)
				{
					case DisplayKind.Inline:
					{
						// Vertical margins are dropped for inline display. IsBlockElement is
						// cleared afterwards because LayoutChildren sets it when it meets a
						// container child.
						BoxStyles.Margin.Top=Length2.Zero;
						BoxStyles.Margin.Bottom=Length2.Zero;
						LayoutChildren(this._IsContainsPreText,
							LayoutElement,pageLayout);
						LayoutElement.IsBlockElement=false;
						return;
					}
				}
			}

			IsContainer=true;
			LayoutInlineChildren(LayoutElement,pageLayout);

			if(LayoutElement.Id==426354867)
			{
				if(LayoutElement.BoxStyles.Display==null)
				{
					IsContainer=false;
					LayoutElement.IsBlockElement=false;
				}
			}
		}

		/// <summary>
		/// Tries to put every child on one inline line and make it the element's only line. As soon
		/// as a container child appears, or the element's display is not null, inline or
		/// inline-block, the element is marked block and LayoutInlineChildren lays out the list
		/// again from the first child, leaving the inline line unused. isPreTextContent is stamped
		/// on built children, and together with a child's hard return it sets IsEndsWithBreak; the
		/// node's own pre-text flag is what is copied onto children before they build.
		/// </summary>
		internal void LayoutChildren(bool isPreTextContent,
			BoxLayoutElement LayoutElement,StyleContext pageLayout)
		{
			IsContainer=false;
			LayoutElement.IsBlockElement=false;
			LayoutElement.IsContainsPreText=this._IsContainsPreText;

			bool isNextNodeBreak=false;
			int count=this.Contents.Count;
			bool isFloatEncountered=false;

			// Called before Contents is checked, so the element has an ExtractedLines list even
			// when it has no children.
			InitExtractedLines(LayoutElement);
			if(Contents!=null && count>0)
			{
				Contents[0].IsPreTextContent=this._IsContainsPreText;
				LayoutLine ExtractedLines=null;

				if(!Contents[0].IsContainer &&(LayoutElement.BoxStyles.Display==null ||
					LayoutElement.BoxStyles.Display.Value==DisplayKind.Inline ||
					LayoutElement.BoxStyles.Display.Value==DisplayKind.InlineBlock))
				{
					Layout.LayoutElement layoutComponent=null;
					layoutComponent=Contents[0].BuildLayoutElement(pageLayout,LayoutElement);
					_IsEndsWithHardReturn=Contents[0].IsEndsWithHardReturn;
					if(layoutComponent!=null)
					{
						layoutComponent.IsContainsPreText=isPreTextContent;

						if(LayoutElement.Id==673419368 && layoutComponent.Id==100)
						{
							layoutComponent.IsLabelTextContent=true;
						}

						if(isPreTextContent && _IsEndsWithHardReturn)
						{
							layoutComponent.IsEndsWithBreak=true;
						}
						ExtractedLines=new LayoutLine(layoutComponent);

						//Need to check if first layout node is a floating element
						if(layoutComponent.Id==1977)
						{
							((TextElement)layoutComponent).IsHeightNeedsToBeConsider=true;
							isFloatEncountered=true;
						}
					}
					for(int NodeIndex=1;NodeIndex<count;NodeIndex++)
					{
						Contents[NodeIndex].IsPreTextContent=this._IsContainsPreText;
						Layout.LayoutElement layoutComponentSecond=null;
						if(!Contents[NodeIndex].IsContainer && (LayoutElement.BoxStyles.Display==null ||
							LayoutElement.BoxStyles.Display.Value==DisplayKind.Inline ||
							LayoutElement.BoxStyles.Display.Value==DisplayKind.InlineBlock))
						{
							layoutComponentSecond=Contents[NodeIndex].BuildLayoutElement(pageLayout,
								LayoutElement);
							_IsEndsWithHardReturn=Contents[NodeIndex].IsEndsWithHardReturn;
							if(layoutComponentSecond!=null)
							{
								layoutComponentSecond.IsContainsPreText=isPreTextContent;
								if(isPreTextContent && _IsEndsWithHardReturn)
								{
									layoutComponentSecond.IsEndsWithBreak=true;
								}

								// Id 1977 elements get IsHeightNeedsToBeConsider true only when
								// the previous built child was also 1977, or when the first child
								// was; for children 1977, 1977, text, 1977 the three 1977 elements
								// get true, true and false. Children that build to null do not
								// reset the flag, and the cast requires Id 1977 elements to be
								// TextElements.
								if(layoutComponentSecond.Id!=1977)
								{
									isFloatEncountered=false;
								}
								else
								{
									if(isFloatEncountered)
									{
										((TextElement)layoutComponentSecond).IsHeightNeedsToBeConsider=true;
									}
									else
									{
										((TextElement)layoutComponentSecond).IsHeightNeedsToBeConsider=false;
									}
									isFloatEncountered=true;
								}

								if(LayoutElement.Id==673419368 &&
									layoutComponentSecond.Id==100)
								{
									layoutComponentSecond.IsLabelTextContent=true;
								}

								if(ExtractedLines!=null)
								{
									ExtractedLines.Elements.Append(layoutComponentSecond);
								}
								else
								{
									ExtractedLines=new LayoutLine(layoutComponentSecond);
								}
							}
						}
						else
						{
							// The break stops the inline pass; the element's lines now come only
							// from LayoutInlineChildren.
							isNextNodeBreak=true;
							LayoutElement.IsBlockElement=true;
							LayoutInlineChildren(LayoutElement,pageLayout);
							break;
						}
					}
				}
				else
				{
					isNextNodeBreak=true;
					LayoutElement.IsBlockElement=true;
					LayoutInlineChildren(LayoutElement,pageLayout);
				}

				if(!isNextNodeBreak)
				{
					// Lines is replaced only when every child stayed inline; if all children built
					// to null, ExtractedLines is null here and so is the one line.
					LayoutElement.Lines=new LineList(ExtractedLines);
				}
			}

			// For every Id except the two listed, Width is cleared when the element is neither
			// absolute nor floated, and this also happens after the stacked path.
			switch(LayoutElement.Id)
			{
				case 86163053:
				case 445520207:
					break;
				default:
					if(LayoutElement.BoxStyles.Position!=PositionKind.Absolute &&
						LayoutElement.BoxStyles.Float==FloatKind.None)
					{
						LayoutElement.BoxStyles.Width=null;
					}
					break;
			}
		}

		/// <summary>
		/// Stacks children into lines. ExtractedLine is the line being filled,
		/// ExtractedLineStringList collects finished lines, and the list becomes Lines at the end,
		/// with the text indent on its first line. Inline children join the pending line and
		/// container children finish it and take a line of their own. Absolute and relative
		/// children go through StackTableExtractedLines with identifiers counted from 100.
		/// Line-break nodes right after a container are removed from Contents, so this method
		/// changes the child list.
		/// </summary>
		internal void LayoutInlineChildren(BoxLayoutElement LayoutElement,StyleContext pageLayout)
		{
			LayoutElement.IsBlockElement=true;
			LayoutLine ExtractedLine=null;
			LineList ExtractedLineStringList=null;
			Length2? localIndent=((TextStyle)LayoutElement.Styles).TextIndent;
			// True after a floating child was placed, which lets a following container or 1977
			// child join the float's line.
			bool isFloatLine=false;
			// True after a non-floating child was placed; only then does a later absolute or
			// relative child go to the positioning overload while a line is pending.
			bool isNewLayoutNeeded=false;
			int count=this.Contents.Count;
			// Holds the CanMergeWith result and then serves as the out flag of the merge overload.
			bool isPositionHolderElement=false;
			// Set when the first child floats, or builds to null with more children following; the
			// first container child after that merges its box with the parent.
			bool isTableContent=false;

			InitExtractedLines(LayoutElement);

			// Identifiers go up by one per positioned child handled, so siblings get distinct
			// values starting at 100.
			int PositionIdentifierCount=100;

			//Check to make sure there are nodes to parse
			if(Contents!=null && count>0)
			{
				Layout.LayoutElement layoutElement=Contents[0].BuildLayoutElement(pageLayout,LayoutElement);
				BoxStyle nodeBoxStyles=null;

				if(layoutElement!=null)
				{
					nodeBoxStyles=layoutElement.BoxStyles;
				}

				if(layoutElement!=null)
				{
					// For a container, positioned or floated first child, the line is marked
					// block. A plain container finishes the line at once and leaves nothing
					// pending. An absolute child with an offset goes into the parent's extracted
					// line with the next identifier, and other absolute and relative children get
					// a placeholder. A float stays pending so inline siblings can join it.
					ExtractedLine=new LayoutLine(layoutElement);

					//The class needs to be a container or the tag
					//itself need to explicitly be a tag that
					//stack the text
					if(Contents[0].IsContainer || layoutElement.BoxStyles.Position==PositionKind.Absolute ||
						layoutElement.BoxStyles.Position==PositionKind.Relative ||
						layoutElement.BoxStyles.Float!=FloatKind.None)
					{
						ExtractedLine.IsContainBlockElement=true;

						// Check to see if it has a Position value
						if(layoutElement.BoxStyles.Position!=PositionKind.Absolute &&
							layoutElement.BoxStyles.Position!=PositionKind.Relative &&
							layoutElement.BoxStyles.Float==FloatKind.None)
						{
							ExtractedLineStringList=new LineList(ExtractedLine);
							ExtractedLine=null;
						}
						else if(layoutElement.BoxStyles.Position==PositionKind.Absolute)
						{
							if(layoutElement.BoxStyles.PositionOffset==PositionedOffsets.Vertical ||
								layoutElement.BoxStyles.PositionOffset==PositionedOffsets.Horizontal)
							{
								layoutElement.PositionIdentifier=PositionIdentifierCount;
								// need to account for stacking in the manner by which it was recieved/drawn
								// from the parent
								LayoutElement.ExtractedLines.Current.Line.Elements.Append(layoutElement);
								LayoutElement.ExtractedLines.Current.Line.IsContainsPositionNoNeedToDraw=true;
								ExtractedLine.IsContainsPositionNoNeedToLayout=true;

								PositionIdentifierCount+=1;
							}
							else
							{
								ExtractedLine.IsContainPositionElement=true;
								StackTableExtractedLines(LayoutElement,ref ExtractedLine,
									ref ExtractedLineStringList, layoutElement);
							}
						}
						else if(layoutElement.BoxStyles.Position==PositionKind.Relative)
						{
							StackTableExtractedLines(LayoutElement,ref ExtractedLine,
								ref ExtractedLineStringList, layoutElement);
						}
					}

					if(!IsFloatingElement(layoutElement))
					{
						isNewLayoutNeeded=true;
					}
					else
					{
						isTableContent=true;
					}

					// The parent's margins collapse with a mergeable first child: top and bottom
					// when it is the only child, only the top when siblings follow and it does not
					// float. For example, two children with a non-floating mergeable first child
					// collapse Top only.
					isPositionHolderElement=LayoutElement.BoxStyles.CanMergeWith(nodeBoxStyles);
					if(count==1)
					{
						if(isPositionHolderElement==true)
						{
							LayoutElement.BoxStyles.CollapseMargin(MarginCollapseKind.Both, nodeBoxStyles);
						}
					}
					else if(isPositionHolderElement==true && isTableContent==false)
					{
						LayoutElement.BoxStyles.CollapseMargin(MarginCollapseKind.Top, nodeBoxStyles);
					}
					layoutElement.BoxStyles=nodeBoxStyles;
					//Clear flag
					isPositionHolderElement=false;
				}
				else if(count>1)
				{
					// Reached when the first child built to null and others follow.
					isTableContent=true;
				}

				// A clear value taken from an Id 1977 child and applied to the next non-1977 child
				// through ApplyClearStyle, which then resets it.
				ClearKind? fltClear;
				fltClear=null;

				for(int NodeIndex=1;NodeIndex<count;NodeIndex++)
				{
					// A break node is judged by the previous built element. With no pending line,
					// or after an absolute element, the index jumps past the break, so for
					// [absolute div, br, span] the span is built in the pass for index 1. After a
					// floated element the break is skipped with continue, which also skips the
					// last-child check below.
					if(Contents[NodeIndex].ContentID==HtmlContentKind.LineBreak && layoutElement!=null)
					{
						if(ExtractedLine==null || layoutElement.BoxStyles.Position==PositionKind.Absolute)
						{
							NodeIndex+=1;
						}
						else if(layoutElement.BoxStyles.Float!=FloatKind.None)
						{
							continue;
						}
					}

					// After that jump the index can equal count, in which case nothing is built in
					// this pass.
					if(NodeIndex<count)
					{
						layoutElement=Contents[NodeIndex].BuildLayoutElement(pageLayout,LayoutElement);
					}
					else
					{
						layoutElement=null;
					}

					if(layoutElement!=null)
					{
						// A block child marks the pending line as ending with a break before
						// anything else is decided.
						if(layoutElement.IsBlockElement && ExtractedLine!=null)
						{
							ExtractedLine.IsLineEndWithBreak=true;
						}

						if(layoutElement.Id==1977)
						{
							if(ExtractedLine!=null)
							{
								if(layoutElement.BoxStyles.Clear!=null &&
									layoutElement.BoxStyles.Clear!=ClearKind.None)
								{
									fltClear=layoutElement.BoxStyles.Clear;
								}

								// The 1977 child joins the pending line only when that line holds
								// a float; otherwise the line is just marked as ending with a
								// break.
								if(isFloatLine)
								{
									ExtractedLine.Elements.Append(layoutElement);
									ExtractedLine.HasFloatElement=isFloatLine;
								}
								else
								{
									ExtractedLine.IsLineEndWithBreak=true;
								}
							}
							else
							{
								ExtractedLine=new LayoutLine(layoutElement);
							}

							// The pending line, or a new line holding only the 1977 child when
							// none was pending, is finished here, and both flags reset so the next
							// child starts a fresh line.
							if(ExtractedLineStringList==null)
							{
								ExtractedLineStringList=new LineList(ExtractedLine);
							}
							else
							{
								ExtractedLineStringList.AppendLine(ExtractedLine);
							}

							isNewLayoutNeeded=false;
							ExtractedLine=null;
							isFloatLine=false;
						}
						else
						{
							// Clear Both stops the current float line from taking in this child.
							if(layoutElement.BoxStyles.Clear!=null &&
								layoutElement.BoxStyles.Clear==ClearKind.Both)
							{
								isFloatLine=false;
							}

							ApplyClearStyle(layoutElement,ref fltClear);

							// Non-container children and any positioned or floated child are
							// placed as line content; a plain container child takes the else
							// branch and gets a line of its own.
							if(Contents[NodeIndex].IsContainer==false ||
								layoutElement.BoxStyles.Position==PositionKind.Absolute ||
								layoutElement.BoxStyles.Position==PositionKind.Relative ||
								layoutElement.BoxStyles.Float!=FloatKind.None)
							{
								if(ExtractedLine!=null)
								{
									// After a float, isNewLayoutNeeded is false, so a positioned
									// child is appended to the float's line instead of being sent
									// to the positioning overload.
									if((layoutElement.BoxStyles.Position==PositionKind.Absolute ||
										layoutElement.BoxStyles.Position==PositionKind.Relative) &&
										isNewLayoutNeeded)
									{
										StackTableExtractedLines(LayoutElement,ref ExtractedLine, ref ExtractedLineStringList,
											layoutElement,PositionIdentifierCount);
										PositionIdentifierCount+=1;
									}
									else
									{
										bool isPositionHolderSet=false;
										// For a line-breaking tag other than Id 34721, a relative
										// child goes to the positioning overload instead of the
										// line; otherwise TryAppendContent may build an extra
										// element into the line and move NodeIndex and count on by
										// one.
										if(IsLineBreakingTag(NodeIndex) && layoutElement.Id!=34721)
										{
											if(layoutElement.BoxStyles.Position==PositionKind.Relative)
											{
												StackTableExtractedLines(LayoutElement,ref ExtractedLine,
													ref ExtractedLineStringList, layoutElement,PositionIdentifierCount);
												PositionIdentifierCount+=1;
												isPositionHolderSet=true;
											}
											else if(TryAppendContent(NodeIndex,ExtractedLine,LayoutElement,pageLayout))
											{
												NodeIndex+=1;
												count+=1;
											}
										}

										// The child is appended unless the positioning overload
										// already placed it or it is a LineBreak node whose next
										// sibling is a line-breaking tag.
										if((Contents[NodeIndex].ContentID!=HtmlContentKind.LineBreak ||
											(NodeIndex+1)>=count || !IsLineBreakingTag(NodeIndex+1)) &&
											isPositionHolderSet==false)
										{
											ExtractedLine.Elements.Append(layoutElement);
										}
									}
								}
								else
								{
									// With no line pending, a block child, or an Id 46415 child
									// that is not static, goes through the positioning overload;
									// any other child starts a new pending line.
									if(layoutElement.IsBlockElement || (layoutElement.Id==46415 &&
										layoutElement.BoxStyles.Position!=PositionKind.Static))
									{
										StackTableExtractedLines(LayoutElement, ref ExtractedLine,
											ref ExtractedLineStringList,
											layoutElement, PositionIdentifierCount);
										PositionIdentifierCount+=1;
									}
									else
									{
										ExtractedLine=new LayoutLine(layoutElement);
									}
								}

								//Important to set this before the code below because it will help
								//determine if the line will have an increased height using the
								//values contained in isFloatLine below
								isFloatLine=IsFloatingElement(layoutElement);

								if(ExtractedLine!=null)
								{
									if(isFloatLine)
									{
										ExtractedLine.HasFloatElement=isFloatLine;
									}

									if(layoutElement.Id!=1967)
									{
										ExtractedLine.IsContainBlockElement=true;
									}
								}

								// A floating child keeps isNewLayoutNeeded false so the positioned
								// and container siblings after it join its line; any other child
								// sets it to true.
								if(isFloatLine)
								{
									isNewLayoutNeeded=false;
								}
								else
								{
									isNewLayoutNeeded=true;
								}
							}
							else
							{
								// A container after a float line joins that line, which is marked
								// HasFloatElement; otherwise the pending line is finished and the
								// container starts a new one. Either way that line is finished at
								// once, so the container never shares a line with later siblings.
								if(isFloatLine && isNewLayoutNeeded==false)
								{
									if(ExtractedLine!=null)
									{
										ExtractedLine.Elements.Append(layoutElement);
									}
									else
									{
										ExtractedLine=new LayoutLine(layoutElement);
									}
									ExtractedLine.HasFloatElement=true;
								}
								else
								{
									if(ExtractedLine!=null)
									{
										if(ExtractedLineStringList==null)
										{
											ExtractedLineStringList=new LineList(ExtractedLine);
										}
										else
										{
											ExtractedLineStringList.AppendLine(ExtractedLine);
										}
										ExtractedLine=null;
									}
									ExtractedLine=new LayoutLine(layoutElement);
								}

								if(layoutElement.Id!=1967)
								{
									ExtractedLine.IsContainBlockElement=true;
								}
								if(ExtractedLineStringList==null)
								{
									ExtractedLineStringList=new LineList(ExtractedLine);
								}
								else
								{
									ExtractedLineStringList.AppendLine(ExtractedLine);
								}
								ExtractedLine=null;

								// Only the first container child after a floating or null first
								// child is offered to the merge overload, because the flag is
								// cleared here.
								if(isTableContent)
								{
									StackTableExtractedLines(LayoutElement,ref isPositionHolderElement,
										layoutElement,ref nodeBoxStyles);
									isTableContent=false;
								}

								isFloatLine=false;
								isNewLayoutNeeded=false;

								// A LineBreak node right after a container is removed from
								// Contents and count is reduced, so that node is not laid out in
								// this or any later pass.
								if((NodeIndex+1)<count)
								{
									if(Contents[NodeIndex+1].ContentID==HtmlContentKind.LineBreak)
									{
										Contents.RemoveAt(NodeIndex+1);
										count-=1;
									}
								}
							}
						}
					}

					// On the last index the last built element is offered to the merge overload,
					// which collapses the parent's margins with it when CanMergeWith allows.
					if(NodeIndex==(count-1))
					{
						if(layoutElement!=null)
						{
							StackTableExtractedLines(LayoutElement,ref isPositionHolderElement,layoutElement,ref nodeBoxStyles);
						}
						isPositionHolderElement=false;
					}
				}

				//To prevent floating child elements from being left behind from the parent
				//instead adding the left over line to the main content list
				if(ExtractedLine!=null)
				{
					if(ExtractedLineStringList==null)
					{
						ExtractedLineStringList=new LineList(ExtractedLine);
					}
					else
					{
						ExtractedLineStringList.AppendLine(ExtractedLine);
					}
					isNewLayoutNeeded=false;
				}

				// The indent goes onto the first line only; when no lines were produced, Lines
				// becomes null.
				if(ExtractedLineStringList!=null && localIndent!=null)
				{
					ExtractedLineStringList.Head.Line.Indent=(Length2)localIndent;
				}

				LayoutElement.Lines=ExtractedLineStringList;
			}
		}
	}
}
