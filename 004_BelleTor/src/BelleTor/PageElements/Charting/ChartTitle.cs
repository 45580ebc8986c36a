/*
 * Lays out and draws one title string for a chart, a plot area or an axis, either straight or
 * turned 270 degrees. Width and height start at 1000000, which the code treats as "not set": an
 * unset width falls back to the space the caller offers, and an unset height is measured from the
 * wrapped text the first time it is needed and then kept. Font, size and color left unset are
 * filled from the chart by ApplyChartDefaults, which must run before any measuring or drawing
 * because each of those calls the font. Each Draw method works out a start point from the plot
 * area, the axis placement and an adjustment from the caller, then hands off to DrawHorizontal or
 * DrawVertical.
 */
using Graphics.BelleTor;
using Core.BelleTor.Text;
using Core.BelleTor.IO;


using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;
using Levels;
namespace BelleTor.PageElements.Charting{
	/// <summary>Specifies the title information for Chart and PlotArea</summary>
	/// <seealso cref='BelleTor.PageElements.Charting.PlotArea'>PlotArea</seealso>
	  internal class ChartTitle{

		string text;
	
		PdfFont font;

		float fontSize;

		Color2 textColor=null;

        /// <summary>
        /// Wrapped lines from the latest layout; every draw or measure replaces them.
        /// </summary>
        Core.BelleTor.Text.TextLayout2 textLines;

		/// <summary>
		/// Rotated block made by DrawVertical for value-axis titles; each call builds a new one.
		/// </summary>
		TextBlockElement textBlock;

		/// <summary>
		/// 1000000 means no width was set, so the layout width comes from the caller's chart or
		/// plot area.
		/// </summary>
		float elementWidth=1000000.0f;

		/// <summary>
		/// 1000000 means not yet measured; TitleHeight and DrawChartTitle replace it with a
		/// measured value.
		/// </summary>
		float elementHeight=1000000.0f;

		Graphics.BelleTor.HorizontalAlignment align=Graphics.BelleTor.HorizontalAlignment.Center;

		/// <summary>
		/// The top and bottom paddings add 2 to each measured title; the left and right paddings
		/// shorten its layout width.
		/// </summary>
		float topPadding=2;

		float bottomPadding=2;

		float rightPadding=0;

		float leftPadding=0;

		/// <summary>
		/// Initalizes an instance of the ChartTitle class using specified value.
		/// </summary>
		/// <param name="title">Title</param>
		public ChartTitle(string title){
			text=title;
		}

		/// <summary>
		/// Initalizes an instance of the ChartTitle class using specified value.
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="textColor">Color of the title.</param>
		public ChartTitle(string title, Color2 textColor){
			text=title;
			this.textColor=textColor;
		}

		/// <summary>
		/// Initalizes an instance of the ChartTitle class using specified value.
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="font">Font to use to draw title.</param>
		/// <param name="fontSize">Font size.</param>
		public ChartTitle(string title, PdfFont font, float fontSize){
			text=title;
			this.font=font;
			this.fontSize=fontSize;
		}

		/// <summary>
		/// Initalizes an instance of the ChartTitle class using specified value.
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="font">Font to use to draw title.</param>
		/// <param name="fontSize">Font size.</param>
		/// <param name="textColor">Color of the title.</param>
		public ChartTitle(string title, PdfFont font, float fontSize,Color2 textColor){
			text=title;
			this.font=font;
			this.fontSize=fontSize;
			this.textColor=textColor;
		}
		/// <summary>
		/// Gets or sets the Title of the Chart or PlotArea.
		/// </summary>
		public string Titles{
			get{
				return text;
			}
			set{
				text=value;
			}

		}

		/// <summary>
		/// Gets or sets the alignment of the Title.
		/// </summary>
		public Graphics.BelleTor.HorizontalAlignment Align{
			get{
				return align;
			}
			set{
				align=value;
			}
		}

		/// <summary>
		/// Gets or sets the font that is used to draw the Title.
		/// </summary>
		public PdfFont Font{
			get{
				return font;
			}
			set{
				font=value;
			}
		}
		
		/// <summary>
		/// Gets or sets the size of the font that is used to draw the Title.
		/// </summary>
		public float FontSize{
			get{
				return fontSize;
			}
			set{
				fontSize=value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the Title text.
		/// </summary>
		public Color2 TextColor{
			get{
				return textColor;
			}
			set{
				textColor=value;
			}
		}

		/// <summary>
		/// Gets or sets Width of the Title element. Use this property to wrap the Title in case it has a long text.
		/// Default value is 1000000 (an arbitry large value).
		/// </summary>
		public float Width{
			get{
				return elementWidth;
			}
			set{
				elementWidth=value;
			}
		}


		/// <summary>
		/// Gets a value indicating the Height of the Title element.Use this value to layout the elements of the chart.
		/// </summary>
		public float Height{
			get{
				return elementHeight;
			}
			set{
				elementHeight=value;
			}
		}

		/// <summary>
		/// Measures only while the height still holds the 1000000 mark, then keeps the result in
		/// elementHeight, so later calls skip the layout. The returned value adds both paddings: a
		/// 12-point-high text gives 16.
		/// </summary>
		internal float TitleHeight{
			get{
				if(this.elementHeight==1000000.0f)
				{					
					// When no width was set, elementWidth is still 1000000 here, so the text is
					// laid out with almost no limit on width.
					this.textLines=this.font.GetTextLines(this.text.ToCharArray(),this.elementWidth, this.elementHeight, fontSize);
					this.elementHeight=this.textLines.GetRequiredHeight(0);
					return this.elementHeight+this.topPadding+this.bottomPadding;
				}
				return this.elementHeight+this.topPadding+this.bottomPadding;
			}
		}

		/// <summary>
		/// Fills only what the title lacks: a null font, a size of zero or less, a null color.
		/// Values set on the title itself are kept.
		/// </summary>
		internal void ApplyChartDefaults(ChartElement a){

			if(this.font==null)
				this.font=a.Font;

			if(this.fontSize<=0)
				this.fontSize=a.FontSize;

			if(this.textColor==null)
				this.textColor=a.TextColor;

		}

		/// <summary>
		/// Draws a title relative to the chart c rather than a plot area. With IsMeasuring true,
		/// the title's own top or bottom padding is left out of the y position.
		/// </summary>
		internal void DrawTitleText(Core.BelleTor.IO.ContentWriter writer,ChartElement c,TitlePlacement location,float topFromChart,bool IsMeasuring){

			float availableWidth=0;

			// With no width set, the chart's width is the starting point. Example: chart width
			// 400, chart left and right padding 10 each, title padding 0, giving 380.
			if(elementWidth==1000000.0f){
				availableWidth=c.Width-c.LeftPadding-c.RightPadding-leftPadding-rightPadding;
			}
			else{
				availableWidth=this.elementWidth-c.LeftPadding-c.RightPadding-leftPadding-rightPadding;
			}

            textLines=this.font.GetTextLines(this.text.ToCharArray(),availableWidth, this.elementHeight, fontSize);


			// All three branches start at the same x, the chart's left edge plus both left
			// paddings; only the TextAlignment passed to the layout changes. An align value
			// outside these three cases draws nothing.
			switch(align){

				case Graphics.BelleTor.HorizontalAlignment.Left:{
								  // ChartTop counts topFromChart down from the chart's top
								  // padding; any other placement counts it up from the chart's
								  // bottom, less the title height and the bottom padding.
								  if(location==TitlePlacement.ChartTop)
								  {

									  if(IsMeasuring){
										  textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.TopPadding+topFromChart,TextAlignment.Left,textColor,null,0,false,false,false);
									  }
									  else{
										  textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.TopPadding+topFromChart+this.topPadding,TextAlignment.Left,textColor,null,0,false,false,false);

									  }
								  }
								  else{

									  if(IsMeasuring){
										  textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.Height-(topFromChart+elementHeight+c.BottomPadding),
											  TextAlignment.Left,textColor,null,0,false,false,false);
									  }
									  else{

										  textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.Height-(topFromChart+elementHeight+c.BottomPadding+this.bottomPadding),
											  TextAlignment.Left,textColor,null,0,false,false,false);
									  }
								  }

								  break;
							  }
				case Graphics.BelleTor.HorizontalAlignment.Center:{

									if(location==TitlePlacement.ChartTop)
									{
										if(IsMeasuring){
											textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.TopPadding+topFromChart,TextAlignment.Center,textColor,null,0,false,false,false);
										}
										else{
											textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.TopPadding+topFromChart+this.topPadding,TextAlignment.Center,textColor,null,0,false,false,false);

										}
									}										
									else{
										if(IsMeasuring){
											textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.Height-(topFromChart+elementHeight+c.BottomPadding),
												TextAlignment.Center,textColor,null,0,false,false,false);
										}
										else{

											textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.Height-(topFromChart+elementHeight+c.BottomPadding+this.bottomPadding),
												TextAlignment.Center,textColor,null,0,false,false,false);
										}
									}

									break;
								}
				case Graphics.BelleTor.HorizontalAlignment.Right:{

								   if(location==TitlePlacement.ChartTop)
								   {
									   if(IsMeasuring){
										   textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.TopPadding+topFromChart,TextAlignment.Right,textColor,null,0,false,false,false);
									   }
									   else{
										   textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.TopPadding+topFromChart+this.topPadding,TextAlignment.Right,textColor,null,0,false,false,false);

									   }
								   }										
								   else{

									   if(IsMeasuring){
										   textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.Height-(topFromChart+elementHeight+c.BottomPadding),
											   TextAlignment.Right,textColor,null,0,false,false,false);
									   }
									   else{

										   textLines.Draw(writer,c.X+c.LeftPadding+leftPadding,c.Y+c.Height-(topFromChart+elementHeight+c.BottomPadding+this.bottomPadding),
											   TextAlignment.Right,textColor,null,0,false,false,false);
									   }
								   }

								   break;
							   }
			}
		}

		/// <summary>
		/// Lays out the text and draws it level with the page at (x, y). The width is the caller's
		/// width, or elementWidth once set, each less the left and right padding.
		/// </summary>
		void DrawHorizontal(Core.BelleTor.IO.ContentWriter writer,float x, float y,float width){
			TextAlignment textAlign=TextAlignment.Center;

			if(elementWidth==1000000.0f){
				textLines=this.font.GetTextLines(this.text.ToCharArray(),width-leftPadding-rightPadding, this.elementHeight, fontSize);
			}
			else{
				textLines=this.font.GetTextLines(this.text.ToCharArray(),this.elementWidth-leftPadding-rightPadding, this.elementHeight, fontSize);
			}

			// The align value whose underlying integer is 0 maps to Left unless the Right or
			// Center test after it also matches. Any value matched by none of the three tests
			// stays Center.
			if((int)align==0)
				textAlign=TextAlignment.Left;
			if(align==Graphics.BelleTor.HorizontalAlignment.Right)
				textAlign=TextAlignment.Right;
			if(align==Graphics.BelleTor.HorizontalAlignment.Center)
				textAlign=TextAlignment.Center;

			textLines.Draw(writer,x,y,textAlign,textColor,null,0,false,false,false);
		}


		/// <summary>
		/// Draws the title turned 270 degrees, so the text runs up the page. The plot area's height
		/// acts as the block's width, and elementHeight becomes its thickness across the page.
		/// </summary>
		void DrawVertical(Core.BelleTor.IO.ContentWriter writer,float x, float y,float height)
		{
			TextAlignment textAlign=TextAlignment.Center;

			if((int)align==0)
				textAlign=TextAlignment.Left;

			if(align==Graphics.BelleTor.HorizontalAlignment.Right)
				textAlign=TextAlignment.Right;

			if(align==Graphics.BelleTor.HorizontalAlignment.Center)
				textAlign=TextAlignment.Center;

			if(elementWidth==1000000.0f){
				textBlock=new TextBlockElement(text,x,y,height-leftPadding-rightPadding,elementHeight,font,fontSize,textAlign,textColor);
			}
			else{
				textBlock=new TextBlockElement(text,x,y,elementWidth-leftPadding-rightPadding,elementHeight,font,fontSize,textAlign,textColor);
			}

			// Takes the writer's current reference frame and margin setting, so the rotated block
			// is placed in the same coordinates as the level text.
			textBlock.RelativeTo=writer.CurrentRelativeTo;
			textBlock.IgnoreMargins=writer.CurrentIgnoreMargins;
			textBlock.Angle=270;
			textBlock.Draw(writer);

		}

		/// <summary>
		/// Places a plot-area title above or below the plot area. titleAdjustment moves it further
		/// out, past the space the caller has already set aside. Placements other than Top and
		/// Bottom draw nothing.
		/// </summary>
		internal void DrawChartTitle(Core.BelleTor.IO.ContentWriter writer,PlotArea plotArea, TitlePlacement location,float labelAdjustment,float titleAdjustment){

			float fromX=0.0f;
			float fromY=0.0f;

			// TitleHeight returns the height including both paddings, and that sum is stored here.
			// A 12-point text leaves elementHeight at 16 for the y arithmetic below.
			if(elementHeight==1000000.0f){
				elementHeight=this.TitleHeight;
			}

			switch(location){


				case TitlePlacement.Top:{

								 fromX=plotArea.X+leftPadding;

								 // Y grows downward here, so a top title is pushed up past the
								 // axis labels, its own height and its bottom padding. Example:
								 // plot Y 100, labels 20, height 16, padding 2, adjustment 0,
								 // giving fromY 62.
								 fromY=plotArea.Y-labelAdjustment-elementHeight-bottomPadding;

								 fromY-=titleAdjustment;

								 DrawHorizontal(writer,fromX,fromY,plotArea.Width);
								 break;
							 }
				case TitlePlacement.Bottom:{

									fromX=plotArea.X+leftPadding;

									// A bottom title starts below the plot area's bottom edge, the
									// labels and its top padding.
									fromY=plotArea.Y+plotArea.Height+labelAdjustment+topPadding;

									fromY+=titleAdjustment;

									DrawHorizontal(writer,fromX,fromY,plotArea.Width);

									break;
								}
			}
		}

		internal void DrawXAxisTitle(Core.BelleTor.IO.ContentWriter writer,PlotArea plotArea, BelleTor.PageElements.Charting.Axes.CategoryAxis axis,float titleAdjustment){
			float fromX=plotArea.X+leftPadding;
			float fromY=0.0f;

			// Picks a vertical start for the category-axis title. Positions above the area or axis
			// subtract the title height or padding. Positions below add the top padding.
			// titleAdjustment always moves the title away from the plot area.
			switch(axis.TitlePosition){
				case BelleTor.PageElements.Charting.Axes.CategoryAxisTitlePosition.BelowPlotArea:

					fromY=plotArea.Y+plotArea.Height+axis.BottomLabelsAdjust+topPadding;
					fromY+=titleAdjustment;
					break;

				case BelleTor.PageElements.Charting.Axes.CategoryAxisTitlePosition.AbovePlotArea:
					fromY=plotArea.Y-axis.TopLabelsAdjust-elementHeight-bottomPadding;
					fromY-=titleAdjustment;
					break;

				case BelleTor.PageElements.Charting.Axes.CategoryAxisTitlePosition.BelowXAxis:
					fromY=GetXAxisBottom(plotArea,axis)+topPadding;
					fromY+=titleAdjustment;
					break;

				case BelleTor.PageElements.Charting.Axes.CategoryAxisTitlePosition.AboveXAxis:
					fromY=GetXAxisTop(plotArea,axis)-bottomPadding;
					fromY-=titleAdjustment;
					break;

				// Automatic follows the axis anchor: a Top-anchored axis puts the title above, and
				// every other anchor puts it below.
				case BelleTor.PageElements.Charting.Axes.CategoryAxisTitlePosition.Automatic:
					fromY=this.GetTopLocation(plotArea,axis);

					if(axis.AnchorType==BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Top){
						fromY=fromY-titleAdjustment-bottomPadding;
					}
					else {
						fromY=fromY+titleAdjustment+topPadding;
					}

					break;
			}
            

			DrawHorizontal(writer,fromX,fromY,plotArea.Width);
		}


		internal void DrawYAxisTitle(Core.BelleTor.IO.ContentWriter writer,PlotArea plotArea, BelleTor.PageElements.Charting.Axes.ValueAxis axis,float titleAdjustment){

			float fromX=0.0f;
			// The rotated text starts at the plot area's bottom edge and runs upward, so
			// leftPadding, measured along the text, is taken off y.
			float fromY=plotArea.Y+plotArea.Height-leftPadding;

			// Picks a horizontal start for the value-axis title. Because the text is turned,
			// elementHeight is its width across the page and bottomPadding is the gap beside it.
			// Positions left subtract, and positions right add.
			switch(axis.TitlePosition){
				case BelleTor.PageElements.Charting.Axes.ValueAxisTitlePosition.LeftOfPlotArea:
					fromX=plotArea.X-axis.LeftLabelsAdjust-elementHeight-bottomPadding;
					fromX-=titleAdjustment;
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisTitlePosition.RightOfPlotArea:
					fromX=plotArea.X+plotArea.Width+axis.RightLabelsAdjust+bottomPadding;
					fromX+=titleAdjustment;
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisTitlePosition.LeftOfYAxis:
					fromX=GetYAxisLeft(plotArea,axis)-bottomPadding;
					fromX-=titleAdjustment;
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisTitlePosition.RightOfYAxis:
					fromX=GetYAxisRight(plotArea,axis)+bottomPadding;
					fromX+=titleAdjustment;
					break;
				// Automatic puts the title to the right of a Right-anchored axis and to the left
				// for every other anchor.
				case BelleTor.PageElements.Charting.Axes.ValueAxisTitlePosition.Automatic:
					fromX=this.GetLeftLocation(plotArea,axis); 

					if(axis.AnchorType==BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Right){
						fromX=fromX+titleAdjustment+bottomPadding;
					}                                       
					else{
						fromX=fromX-titleAdjustment-bottomPadding;
					}

					break;
			}

			DrawVertical(writer,fromX,fromY,plotArea.Height);
		}

		/// <summary>
		/// Gives the title's y edge for Automatic placement. Bottom and Floating axes put it past
		/// the bottom labels; a Top axis puts it above the top labels, leaving room for the title
		/// height. Any other anchor returns 0.
		/// </summary>
		float GetTopLocation(PlotArea plotArea,BelleTor.PageElements.Charting.Axes.CategoryAxis axis)
		{
			float retVal=0.0f;
			switch (axis.AnchorType){
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Bottom:
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Floating:
					retVal=plotArea.Y+plotArea.Height+axis.BottomLabelsAdjust;
					break;
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Top:
					retVal=plotArea.Y-axis.TopLabelsAdjust -elementHeight;
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Gives the y just past an axis's labels: the plot area's bottom for Bottom, its top for
		/// Top. The axis Offset is subtracted in both cases.
		/// </summary>
		float GetXAxisBottom(PlotArea plotArea,BelleTor.PageElements.Charting.Axes.CategoryAxis axis)
		{
			float retVal=0.0f;

			switch(axis.AnchorType){
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Bottom:
					retVal=plotArea.Y+plotArea.Height+axis.RequiredLabelsHeight-axis.Offset;
					break;
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Top:
					retVal=plotArea.Y+axis.RequiredLabelsHeight-axis.Offset;
					break;
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Floating:
					// A floating axis sits on the y-axis scale. Offset is scaled by
					// Partition/BaseInterval, and ZeroPosition and BaseAxisPaddingInterval by
					// Partition. Example: Y 100, Height 200, Offset 10, Partition 20, BaseInterval
					// 5, ZeroPosition 2, padding interval 0, label height 15, giving 300-40-40+15
					// = 235.
					retVal=plotArea.Y+plotArea.Height-axis.Offset*(plotArea.YAxis.Partition/ plotArea.YAxis.BaseInterval)-plotArea.YAxis.ZeroPosition*plotArea.YAxis.Partition-plotArea.YAxis.BaseAxisPaddingInterval*plotArea.YAxis.Partition+axis.RequiredLabelsHeight;
					break;
			}

			return	retVal;

		}

		/// <summary>
		/// Like GetXAxisBottom, but moves up by the label height and the title's own height, so the
		/// title ends just above the labels.
		/// </summary>
		float GetXAxisTop(PlotArea plotArea,BelleTor.PageElements.Charting.Axes.CategoryAxis axis)
		{
			float retVal=0.0f;

			switch(axis.AnchorType){
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Bottom:
					retVal=plotArea.Y+plotArea.Height-axis.RequiredLabelsHeight-this.elementHeight-axis.Offset;
					break;
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Top:
					retVal=plotArea.Y-axis.RequiredLabelsHeight-this.elementHeight -axis.Offset;
					break;
				case BelleTor.PageElements.Charting.Axes.CategoryAxisAnchorType.Floating:
					retVal=plotArea.Y+plotArea.Height-axis.Offset*(plotArea.YAxis.Partition/ plotArea.YAxis.BaseInterval)-plotArea.YAxis.ZeroPosition*plotArea.YAxis.Partition-plotArea.YAxis.BaseAxisPaddingInterval*plotArea.YAxis.Partition-axis.RequiredLabelsHeight-this.elementHeight;
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Gives the title's x edge for Automatic placement. Left and Floating axes put it left of
		/// the labels by the title thickness; a Right axis puts it past the right labels. Any other
		/// anchor returns 0.
		/// </summary>
		float GetLeftLocation(PlotArea plotArea,BelleTor.PageElements.Charting.Axes.ValueAxis axis)
		{
			float retVal=0.0f;

			switch(axis.AnchorType){
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Left:
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Floating:
					retVal=plotArea.X-axis.LeftLabelsAdjust-elementHeight;
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Right:
					retVal=plotArea.X+plotArea.Width+axis.RightLabelsAdjust;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Gives the x that leaves room for the title and the label band to the left of the axis
		/// line. Left and Right anchors start from the matching plot-area edge plus Offset.
		/// </summary>
		float GetYAxisLeft(PlotArea plotArea,BelleTor.PageElements.Charting.Axes.ValueAxis axis){
			float retVal=0.0f;

			switch(axis.AnchorType){
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Left:
					retVal=plotArea.X+axis.Offset-(this.elementHeight+axis.RequiredLabelsHeight);
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Right:
					retVal=plotArea.X+plotArea.Width+axis.Offset-(this.elementHeight+axis.RequiredLabelsHeight);
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Floating:
					// A floating value axis is placed on the category-axis scale, the same way
					// GetXAxisBottom uses the y-axis scale. The sum is positive because x grows to
					// the right.
					retVal=plotArea.X+axis.Offset*(plotArea.XAxis.Partition/ plotArea.XAxis.BaseInterval)+plotArea.XAxis.ZeroPosition*plotArea.XAxis.Partition + plotArea.XAxis.BaseAxisPaddingInterval*plotArea.XAxis.Partition-(this.elementHeight+axis.RequiredLabelsHeight);
					break;
			}

			return retVal;
		}

		/// <summary>
		/// Mirrors GetYAxisLeft: the x just right of the axis labels, without the title thickness,
		/// since the title starts there.
		/// </summary>
		float GetYAxisRight(PlotArea plotArea,BelleTor.PageElements.Charting.Axes.ValueAxis axis){
			float retVal=0.0f;

			switch(axis.AnchorType){
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Left:
					retVal=plotArea.X+axis.Offset+axis.RequiredLabelsHeight;
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Right:
					retVal=plotArea.X+plotArea.Width+axis.Offset+axis.RequiredLabelsHeight;
					break;
				case BelleTor.PageElements.Charting.Axes.ValueAxisAnchorType.Floating:
					retVal=plotArea.X+axis.Offset*(plotArea.XAxis.Partition/ plotArea.XAxis.BaseInterval)+plotArea.XAxis.ZeroPosition*plotArea.XAxis.Partition + plotArea.XAxis.BaseAxisPaddingInterval*plotArea.XAxis.Partition+axis.RequiredLabelsHeight;
					break;
			}

			return retVal;

		}
	}
}
