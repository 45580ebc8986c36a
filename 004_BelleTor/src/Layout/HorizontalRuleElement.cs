/*
 * Lays out and draws a horizontal rule as a block box. Draw2 skips hidden or collapsed rules,
 * copies the border flags into the box style, and shifts x and y for margins, floating and text
 * alignment. It then draws the borders and fills the area inside them. The fill happens only when
 * the parent has no background color; it uses the rule's own background color, or else gray or
 * white chosen by the no-shade flag. Render wraps that drawing in a figure structure element with
 * generated alternate text.
 */
using System;
using System.Collections.Generic;
using Core.BelleTor.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Core.BelleTor.PageElements.Html;

namespace Layout
{
    internal class HorizontalRuleElement : BoxLayoutElement
    {
        #region Private
        private TextStyle styles = new TextStyle();
        /// <summary>
        /// Set through NoShadeEnable; when the rule has no background color of its own, this flag
        /// picks a gray fill instead of white.
        /// </summary>
        private bool noShade;
        private bool isBlockElement = true;
        #endregion

        #region Public-Properties

        internal override StyleBase Styles
        {
            get
            {
                return styles;
            }
            set
            {
                styles = (TextStyle)value;
            }
        }

        /// <summary>
        /// Returns the same fixed value for every rule.
        /// </summary>
        internal override int Id
        {
            get
            {
				return 1967;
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
                isBlockElement = value;
            }
        }
        /// <summary>
        /// Write-only; the flag is read back only by FillRule, GetSplittedElement and Clone.
        /// </summary>
        internal bool NoShadeEnable
        {
            set
            {
                noShade = value;
            }
        }

        /// <summary>
        /// A continuation fragment keeps only the no-shade flag.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get {

                HorizontalRuleElement temp = new HorizontalRuleElement();

                temp.NoShadeEnable=noShade;

                return temp;
            }
        }
        #endregion

        #region Internal-Methods
        public HorizontalRuleElement() : base()
        {
        }
      

        /// <summary>
        /// Shrinks the box by each border whose style is not None, moving the origin for the left
        /// and top borders, so the fill sits inside the drawn borders. Example: x 10, width 100,
        /// and left and right borders of 2 give x 12 and width 96.
        /// </summary>
        private void DrawWithinBorder(ContentWriter writer,Units.Length2 x,Units.Length2 y,Units.Length2 width,Units.Length2 height)
        {
            Units.Length2 tempx = x;
            Units.Length2 tempy = y;

            Units.Length2 tempwidth = width;
            Units.Length2 tempheight = height;

            if (BoxStyles.Border.LeftStyle != App.Html.Styling.BorderStyleKind.None)
            {
              tempx=Units.Length2.Add(tempx,BoxStyles.Border.LeftWidth);
              tempwidth=Units.Length2.Subtract(tempwidth,BoxStyles.Border.LeftWidth);
            }

            if (BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.None) 
          {
            tempy = Units.Length2.Add(tempy,BoxStyles.Border.TopWidth); 
            tempheight=Units.Length2.Subtract(tempheight,BoxStyles.Border.TopWidth);
          }

            if (BoxStyles.Border.RightStyle != App.Html.Styling.BorderStyleKind.None)
            {
                tempwidth = Units.Length2.Subtract(tempwidth,BoxStyles.Border.RightWidth);
            }

            if (BoxStyles.Border.BottomStyle != App.Html.Styling.BorderStyleKind.None)
            {
                tempheight = Units.Length2.Subtract(tempheight,BoxStyles.Border.BottomWidth);
            }
         
           FillRule(writer, tempx, tempy, tempwidth, tempheight);

        }

        /// <summary>
        /// Draw Hr-Start
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void FillRule(ContentWriter writer,Units.Length2 x,Units.Length2 y,Units.Length2 width,Units.Length2 height)
        {
            // The two fallback fill colors for a rule that has no background color of its own.
            Color2 grayColor = new RgbColor((byte)128, (byte)128, (byte)128);
            Color2 whiteColor = new RgbColor((byte)255, (byte)255, (byte)255);

            writer.SetGraphicsMode();

            // Nothing is filled when the parent box has a background color; the rule then shows
            // only the borders drawn by Draw2.
            if (ParentLayoutElement.BoxStyles.Background.Color == null)
            {

             //if no background defined for the body, get the background color defined for the hr element else from the hr element background property
              if (BoxStyles.Background.Color == null)
              {
                 // Without a background color, no-shade rules fill gray and the others fill white.
                 if (noShade)
                 {
                    writer.SetFillColor(grayColor);
                 }
                 else
                 {
                    writer.SetFillColor(whiteColor);
                 }
              }
              else
              {
                writer.SetFillColor(BoxStyles.Background.Color);
              }

              // Fills the rectangle, converted to points, with the chosen color.
              writer.Write_re((float)Units.Length2.ToPoints(x), (float)Units.Length2.ToPoints(y), (float)Units.Length2.ToPoints(width), (float)Units.Length2.ToPoints(height));
              writer.Write_f();
            }
      
        }

      
        /// <summary>
        /// The layout takes the block-box path whatever IsBlockElement holds.
        /// </summary>
        internal override LayoutElement Split(Units.Length2 availableWidth, Units.Length2 availableHeight)
        {
                return LayoutBlockBox(availableWidth, availableHeight);
        }

        internal override void Draw2(ContentWriter writer, Units.Length2 x, Units.Length2 y)
        {


            // Hidden and collapsed rules draw nothing, not even borders.
            if (BoxStyles.Visibility.Equals(App.Html.Styling.VisibilityKind.Hidden))
            {
                return;
            }
            if (BoxStyles.Visibility.Equals(App.Html.Styling.VisibilityKind.Collapse))
            {
                return;
            }

            // Copies the element's per-side border flags into the box style's border so that
            // DrawBorders sees them.
            BoxStyles.Border.IsRightBorder=IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;

            // The left margin is added only when there is no left border and the margin is greater
            // than BoundX.
            if (!IsLeftBorder && Units.Length2.GreaterThan(BoxStyles.Margin.Left, BoundX))
            {
                x = Units.Length2.Add(x,BoxStyles.Margin.Left);
            }
          
            // Floated rules are also shifted by their own X.
            if (IsFloatEnable)
            {
                x = Units.Length2.Add(x,X);
            }

            if (!IsTopBorder)
            {
                //if the y adjustment is with the top margin then report as it is
                y = Units.Length2.Add(y,BoxStyles.Margin.Top);
            }
            // The vertical margins are subtracted from Height for the border and fill boxes below.
            Units.Length2 verticalMargin = Units.Length2.Add(BoxStyles.Margin.Top,BoxStyles.Margin.Bottom); 
            // The starting offset is the slack between the maximum width and the box width; the
            // alignment cases below rework it.
            Units.Length2 offset = Units.Length2.Subtract(MaximumWidth,BoxAreaWidth);
            App.Html.Styling.TextAlignKind textAlign = styles.TextAlign;

            // Left alignment, and any alignment other than center or right, leaves x unchanged.
            switch (textAlign)
            {
                case App.Html.Styling.TextAlignKind.Center:
                    // Center: offset becomes half of (page width - box width) - (max width - box
                    // width). For example, with page 500, max 400 and box 100, that is
                    // (400 - 300) / 2 = 50.
                    offset = Units.Length2.Subtract(Units.Length2.Subtract(ActualPageWidth,BoxAreaWidth),offset);
                    offset = Units.Length2.Divide(offset, 2);
                    x = Units.Length2.Add(x,offset);
                    break;
                case App.Html.Styling.TextAlignKind.Right:
                    // Right: when the width is zero, or the parent has this Id, the page width is
                    // the reference; otherwise the maximum width is.
                    if ((BoxStyles.Width.HasValue && Units.Length2.Equal(BoxStyles.Width.Value, Units.Length2.Zero)) || this.ParentLayoutElement.Id == 11228793)
                    {
                        offset = Units.Length2.Subtract(Units.Length2.Subtract(ActualPageWidth, BoxAreaWidth), offset);
                    }
                    else
                    {
                        offset = Units.Length2.Subtract(Units.Length2.Subtract(MaximumWidth, BoxAreaWidth), offset);
                    }
                    x = Units.Length2.Add(x,offset);
                    break;
            }

            // Borders and fill share the same origin and use MaximumWidth as their width.
            BoxStyles.Border.DrawBorders(writer, x, y, MaximumWidth, Units.Length2.Subtract(Height,verticalMargin));


            DrawWithinBorder(writer, x, y , MaximumWidth, Units.Length2.Subtract(Height,verticalMargin));


        }

        /// <summary>
        /// Advances the draw order, then brackets Draw2 in marked content for a figure tag labelled
        /// HR. Unlike BlockContainerElement, it adds no relation entry.
        /// </summary>
        internal override void Render(ContentWriter writer, Units.Length2 x, Units.Length2 y,StructureElement parent,ref List<RelationEntry> relations){

			StructureElement tstruct = new StructureElement(new StructureTagElement("HR", StructureTagType.Figure), true);
			// The alternate text is the prefix followed by the next id from HtmlArea.
			tstruct.AlternateText="Hr"+HtmlArea.GetNextId(13);
			tstruct.Parent = parent;
			writer.DocumentWriter.DrawOrder ++;
			tstruct.BeginMarkedContent(writer);

			Draw2(writer,x, y);

			PdfDocumentHelper.EndMarkedContent(writer);
		}

		/// <summary>
		/// Copies the parent, cloned styles and box styles, the block and no-shade flags, and
		/// cloned lines.
		/// </summary>
		internal override LayoutElement Clone()
		{
			HorizontalRuleElement temp= new HorizontalRuleElement();
			temp.ParentLayoutElement=ParentLayoutElement;
			temp.Styles=Styles.Clone();
			temp.BoxStyles = (BoxStyle)BoxStyles.Clone();
			temp.IsBlockElement=isBlockElement;
			temp.NoShadeEnable=noShade;
			if(Lines!=null)
			{
				temp.Lines = Lines.Clone();
			}
			return temp;
		}

        #endregion
    }
}
