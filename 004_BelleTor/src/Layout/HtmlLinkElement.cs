/*
 * Lays out and draws an HTML link or named anchor as a box element. Split sizes the box and, for a
 * named anchor, records its X and Y in the area's AnchorNameList entry while that entry has no
 * area yet. Draw2 and Render both read the first element of the first line to set linkWidth and
 * adjust x and y. They then place an anchor annotation for hrefs that start with "#", or a link
 * annotation for any other href. Render also wraps its output in a Link structure element and
 * registers that element in the relation list.
 */
namespace Layout
{
	internal class HtmlLinkElement : BoxLayoutElement
	{
		/// <summary>
		/// Link target; a value starting with "#" is handled as an in-document anchor and anything
		/// else as an external link; Draw2 may replace it with the URI resolved against the area
		/// base.
		/// </summary>
		string href=null;
		LinkAnnotation linkAnnotation=null;
		string anchorName=null;
		AnchorLinkAnnotation anchorLink=null;
		/// <summary>
		/// Area passed to the constructor; Draw2 uses it to resolve relative hrefs, and it is the
		/// fallback area for anchor links when base.HtmlAreaRef is null.
		/// </summary>
		Core.BelleTor.PageElements.Html.HtmlArea htmlArea=null;
		bool isBlockElement=false;
		TextStyle styles=new TextStyle();
		/// <summary>
		/// Width of the first line's first element, set by Draw2 or Render; stays zero until one of
		/// them runs.
		/// </summary>
		Units.Length2 linkWidth=Units.Length2.Zero;

		internal HtmlLinkElement()
		{
		}

		internal HtmlLinkElement(string uri, Core.BelleTor.PageElements.Html.HtmlArea htmlAreaRef)
		{
			href=uri;
			htmlArea=htmlAreaRef;
		}

		internal override StyleBase Styles
		{
			get
			{
				return styles;
			}
			set
			{
				styles=(TextStyle) value;
			}
		}

		internal Units.Length2 LinkWidth
		{
			get
			{
				return linkWidth;
			}
		}

		internal string Href
		{
			set
			{
				href=value;
			}
		}

		/// <summary>
		/// Builds the piece that continues after a split: only href and the marquee settings are
		/// copied, so the piece has default styles, no anchor name and no constructor area.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				HtmlLinkElement link=new HtmlLinkElement();
				link.href=href;
				link.MarqueeDirection=base.MarqueeDirection;
				link.MarqueeEnable=base.MarqueeEnable;
				return link;
			}
		}

		internal string AnchorName
		{
			set
			{
				anchorName=value;
			}
		}

		internal override bool IsBlockElement
		{
			get
			{
				return isBlockElement;
			}
			set
			{
				isBlockElement=value;
			}
		}

		internal override int Id
		{
			get
			{
				return 1;
			}
		}

		internal override Units.Length2 GetMaxNonBreakableContentWidth()
		{
			EnsureMaxNonBreakableWidth();
			return base.MaxNonBreakableContentWidth;
		}

		internal override void Arrange()
		{
			EnsureMaximumContentWidth();
		}

		internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
		{
			LayoutElement returnValue = LayoutWithSizing(availableWidth, availableHeight);

			// Only the first layout of a named anchor is recorded: once the AnchorTarget has an
			// area, later splits of the same link leave its position as it was. X and Y are read
			// after LayoutWithSizing has sized the box.
			if(anchorName!=null && base.HtmlAreaRef!=null && base.HtmlAreaRef.AnchorNameList.Contains(anchorName) && ((AnchorTarget)base.HtmlAreaRef.AnchorNameList[anchorName]).HtmlAreaRef==null)
			{
				((AnchorTarget)base.HtmlAreaRef.AnchorNameList[anchorName]).Left=X;
				((AnchorTarget)base.HtmlAreaRef.AnchorNameList[anchorName]).Top=Y;
				((AnchorTarget)base.HtmlAreaRef.AnchorNameList[anchorName]).HtmlAreaRef=base.HtmlAreaRef;
			}

			return returnValue;
		}

		#region Draw

		internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
		{
			// AlignX is read before DrawBox runs, and that value is what offsets x for element Ids
			// 100 to 102.
			Units.Length2 oldX=base.AlignX;
			DrawBox(writer, x, y);

			if(base.Lines!=null)
			{
				LineNode firstEleLine=base.Lines.Head;
				if(firstEleLine!=null && firstEleLine.Line!=null)
				{
					LayoutLine firstLine=firstEleLine.Line;
					if(firstLine.Elements!=null)
					{
						ElementNode firstElement=firstLine.Elements.Head;
						if(firstElement!=null && firstElement.Element!=null)
						{
							LayoutElement element=firstElement.Element;
							// The first element decides placement. For example, with
							// DefaultLineHeight 14 and Height 10, y grows by 4. Id 46415 keeps x
							// and y as they are, and the default case also takes the element's
							// Height when this box's Height is zero.
							switch(element.Id)
							{
								case 100:
								case 101: 
								case 102: 
									linkWidth=element.Width;
									y=Units.Length2.Add(y, Units.Length2.Subtract(element.DefaultLineHeight, Height));
									x=Units.Length2.Add(x, oldX);
									break;
								case 46415:
									linkWidth=element.Width;
									break;
								default:
									linkWidth=element.Width;
									y=Units.Length2.Add(y, Units.Length2.Subtract(element.DefaultLineHeight, Height));
									if(Units.Length2.Equal(Height, Units.Length2.Zero))
										Height=element.Height;
									break;
							}
						}
					}
				}
			
			}
			
			if(href!=null)
			{
				// Anchor annotations are resolved against base.HtmlAreaRef, or against the
				// constructor area when that is null.
				if(href.StartsWith("#"))
				{
					if(base.HtmlAreaRef==null)
						anchorLink=new AnchorLinkAnnotation(href, htmlArea);
					else
						anchorLink=new AnchorLinkAnnotation(href, base.HtmlAreaRef);

					anchorLink.SetBounds(writer, (float) Units.Length2.FromSingle(x), (float) Units.Length2.FromSingle(y), this);
				}
				else
				{
					// When CombineUri returns null, href stays as given. A resolved value replaces
					// href in the field, so later draws and renders use the resolved form.
					if(htmlArea!=null && htmlArea.BaseRef!=null)
					{
						System.Uri uri=ResourceUriHelper.CombineUri(htmlArea.BaseRef.OriginalString, href);
						if(uri!=null)
						{
							href=uri.OriginalString;
						}
					}

					linkAnnotation=new LinkAnnotation(href);
					linkAnnotation.PlaceAnnotation(writer, (float) Units.Length2.FromSingle(x), (float) Units.Length2.FromSingle(y), this);
				}
			}
		}

		#endregion


		#region PDF

		internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement l, ref System.Collections.Generic.List<RelationEntry> annots)
		{
			// Each render creates a new Link structure element under l. Only a piece whose
			// Relation is None or First registers it in annots, keyed by this object's hash code.
			Graphics.BelleTor.StructureElement link=new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Link, true);
			link.Parent=l;

			if(base.Relation == ResultKind.None || base.Relation == ResultKind.First)
				annots.Add(new RelationEntry(GetHashCode(), link));

			DrawWithRelations(writer, x, y, link, ref annots);

			if(base.Lines!=null)
			{
				LineNode firstEleLine=base.Lines.Head;
				if(firstEleLine!=null && firstEleLine.Line!=null)
				{
					LayoutLine firstLine=firstEleLine.Line;
					if(firstLine.Elements!=null)
					{
						ElementNode firstElement=firstLine.Elements.Head;

						if(firstElement!=null && firstElement.Element!=null)
						{
							LayoutElement element=firstElement.Element;
							switch(element.Id)
							{
								case 100:
								case 101: 
								case 102: 
									linkWidth=element.Width;
									y=Units.Length2.Add(y, Units.Length2.Subtract(element.DefaultLineHeight, Height));
									x=Units.Length2.Add(x, AlignX);
									break;
								case 46415:
									linkWidth=element.Width;
									break;
								default:
									linkWidth=element.Width;
									
									y=Units.Length2.Add(y, Units.Length2.Subtract(element.DefaultLineHeight, Height));
									if(Units.Length2.Equal(Height, Units.Length2.Zero))
										Height=element.Height;
									break;
							}
						}
					}
				}
			}
			else
			{
				// With no lines, DrawOrder is advanced and an empty marked-content span is emitted
				// for the link element.
				writer.DocumentWriter.DrawOrder += 1;
				link.BeginMarkedContent(writer);
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}

			if(href!=null)
			{
				if(href.StartsWith("#"))
				{
					if(base.HtmlAreaRef==null)
						anchorLink=new AnchorLinkAnnotation(href, htmlArea);
					else
						anchorLink=new AnchorLinkAnnotation(href, base.HtmlAreaRef);

					anchorLink.AddTaggedAnnotation(writer, (float) Units.Length2.FromSingle(x), (float) Units.Length2.FromSingle(y), this, link);
					// Each tagged annotation is followed by closing the current marked-content
					// span.
					Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);

				}
				else
				{
					// href is used as stored here; if Draw2 ran before, it may already hold the
					// resolved URI.
					linkAnnotation=new LinkAnnotation(href);
					linkAnnotation.PlaceTaggedAnnotation(writer, (float) Units.Length2.FromSingle(x), (float) Units.Length2.FromSingle(y), this, link);
					Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
				}
			}
		}

		#endregion


		internal override LayoutElement GetContinuation()
		{
			return SplitFirstWord();
		}

		/// <summary>
		/// Styles and box styles are copied through Clone, and lines are copied only when Lines is
		/// non-null. The copy's base HtmlAreaRef is set from this object's constructor area, while
		/// the copy's own htmlArea stays null and linkWidth is not carried over.
		/// </summary>
		internal override LayoutElement Clone()
		{
			HtmlLinkElement link=new HtmlLinkElement();
		
			link.ParentLayoutElement=base.ParentLayoutElement;
			link.Styles=Styles.Clone();
			link.BoxStyles=(BoxStyle) BoxStyles.Clone();
			link.HtmlAreaRef=this.htmlArea;
			link.Href=this.href;
			link.AnchorName=this.anchorName;
			link.IsBlockElement=this.isBlockElement;
			link.IsFloatEnable=this.IsFloatEnable;
			link.IsInFlowElement=this.IsInFlowElement;
			link.IsInFlowElementHolder=this.IsInFlowElementHolder;

			if(base.Lines!=null)
			{
				if(ExtractedLines!=null)
					link.ExtractedLines=ExtractedLines.Clone();

				link.Lines=base.Lines.Clone();
			}
			
			return link;
		}
	}
}
