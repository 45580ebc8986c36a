/*
 * Builds a form XObject that holds the text lines of a box which, judging by the casts in
 * BeginText, is an input field, an input button or a text area. WriteLineContent draws the
 * background, moves the pen inside border and padding, clips to the box and opens a text object.
 * It then writes each line's glyph runs with alignment applied, closes the text and restores the
 * graphics state. Draw later serialises the form dictionary, with a font resource for the last
 * font set and the element's size as bounding box, then releases the buffer. Fonts are shared by
 * hash through the document writer's tracker.
 */
using System;
using System.Text;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Core.BelleTor.PageElements.Html;

namespace Layout
{
	internal class LineContentForm : ContentCanvas{

		#region Private
		/// <summary>
		/// The last font set; Draw lists only this one font in the resources.
		/// </summary>
		private FontSet font;
		private float fontSize;
		/// <summary>
		/// Pen position inside the form, moved by PrepareBox and AlignLine and reset to the padded
		/// start after each line.
		/// </summary>
		private Units.Length2 currentX;
		private Units.Length2 currentY;
		
		private BoxLayoutElement element;
		#endregion


		#region Constructor
		/// <summary>
		/// The form takes the element's width and height in points, and its content goes to the
		/// document's annotation content buffer.
		/// </summary>
		internal LineContentForm(BoxLayoutElement elm, ContentWriter writer) : base(writer.DocumentWriter, writer.DocumentWriter.AnnotationContentBuffer, new FormAppearance.AppearanceStreamDimensions((float)Units.Length2.ToPoints(elm.Width),(float)Units.Length2.ToPoints(elm.Height))){
			element=elm;
		}
		#endregion

		#region Private

		void AlignLine(Units.Length2 lineWidth){

			Units.Length2 offset = lineWidth;
			Units.Length2 elementWidth = element.Width;
			App.Html.Styling.TextAlignKind textAlign =((TextStyle)element.Styles).TextAlign;
			
			switch (textAlign) {
				case App.Html.Styling.TextAlignKind.Center:	// element is center aligned
					offset = Units.Length2.Subtract(Units.Length2.Subtract(elementWidth, element.BoxAreaWidth), offset); 

					if (Units.Length2.GreaterThan(offset, Units.Length2.Zero)) {	
						// Half of the remaining space goes on each side.
						offset = Units.Length2.Divide(offset, 2);
						currentX = Units.Length2.Add(currentX,offset); 
					}

					break;

				case App.Html.Styling.TextAlignKind.Right: // element is right aligned
					// Right alignment requires the element to be wider than the line and moves the
					// pen by the whole slack; a slack of zero or less leaves the pen where it is.
					if (Units.Length2.GreaterThan(elementWidth, offset)) {
						offset = Units.Length2.Subtract(Units.Length2.Subtract(elementWidth, element.BoxAreaWidth), offset);               
						if (Units.Length2.GreaterThan(offset, Units.Length2.Zero)) {
							currentX = Units.Length2.Add(currentX, offset); 
						}
					}

					break;
			}
			
		}


		/// <summary>
		/// For each node, finds the text element by Id and adds its X to the running x. It then
		/// writes each non-null glyph run at that x and the line's Y, using the run's font and the
		/// element's style.
		/// </summary>
		void WriteLineGlyphs(LayoutLine line,float wordSpace){
			
			ElementNode temNode=line.Elements.Head;
			Units.Length2 x=currentX;
			HtmlTextElement wobj=null;
			// The baseline is the line's Y, which WriteLineContent has already increased by the
			// line height.
			Units.Length2 ltrs=line.Y;
			OpenTypeLayout.GlyphBuffer gpi=null;
			FontSet currentFont=null;
			int startIndex=0;
			int contentLength=0;

			for(; temNode !=null && temNode.Element !=null; temNode= temNode.Next){
				switch(temNode.Element.Id)
				{
					case 100:
						wobj = (HtmlTextElement)temNode.Element;
						break;
					case 101:
					case 102:
						wobj = ((TextSplitElement)temNode.Element).Element;
						break;
				}
				x = Units.Length2.Add(x, wobj.X);

				// Cleared slots of the glyph run buffer are null and are skipped.
				for(int ss=0;ss<wobj.HtmlContentGlyphInformation.GlypInformationList.Length;ss++){
					gpi=wobj.HtmlContentGlyphInformation.GlypInformationList[ss];
					if(gpi!=null){
						currentFont=wobj.HtmlContentGlyphInformation.FontList[ss];
						startIndex=wobj.HtmlContentGlyphInformation.ScriptStartIndexs[ss];
						contentLength=wobj.HtmlContentGlyphInformation.ScriptLengths[ss];
						TextStyle s1=(TextStyle)element.Styles;
						
						// The first FontSet registered for a hash is reused for later runs with
						// that hash, so they share one font resource.
						if (DocumentWriter.HtmlFontResourceTracker.ContainsKey(currentFont.FontHash)){
							currentFont = DocumentWriter.HtmlFontResourceTracker[currentFont.FontHash];
						}else{
							DocumentWriter.HtmlFontResourceTracker.Add(currentFont.FontHash, currentFont);
						}
						font = currentFont;
						fontSize = (float)Units.Length2.ToPoints(s1.Font.FontSize);
                        Color2 fillColor = s1.TextColor;
						float characterSpace = (float)Units.Length2.ToPoints(s1.LetterSpace.Value);
						// The wordSpace argument is replaced by the style's value before use.
						wordSpace=(float)Units.Length2.ToPoints(s1.WordSpace.Value);

						// Each run opens its own text state with font, color, character spacing
						// and a matrix that places it at x and the line's Y.
						Write_BT();
						SetFont(font.Font, fontSize);                                                                                                                                                   
						SetFillColor(fillColor);
						SetCharacterSpacing(characterSpace);
						Write_Tm((float)Units.Length2.ToPoints(x),(float)Units.Length2.ToPoints(ltrs));
						writeGlyphInfoLine(gpi, startIndex, contentLength,wordSpace);
					}
				}
			}
			
		}
		
		/// <summary>
		/// Picks the font from the element's concrete type and opens a text object, returning the
		/// style's word spacing for the lines.
		/// </summary>
		private float BeginText()
		{
			TextStyle s1=(TextStyle)element.Styles;
			
			// The drawn boxes: a textarea, an input field or an input button.
			font=element is FormInputElement ? ((FormInputElement)element).TextFont : element is HtmlInputButtonElement ? ((HtmlInputButtonElement)element).TextFont : ((TextAreaElement)element).TextFont;
			fontSize = (float)Units.Length2.ToPoints(s1.Font.FontSize);
            Color2 fillColor = s1.TextColor;
			float characterSpace = (float)Units.Length2.ToPoints(s1.LetterSpace.Value);
			float wordSpace=(float)Units.Length2.ToPoints(s1.WordSpace.Value);
			
			Write_BT();
			SetFont(font.Font, fontSize);                                                                                                                                                   
			SetFillColor(fillColor);
			SetCharacterSpacing(characterSpace);
			return wordSpace;

		}

		/// <summary>
		/// Closes the text object, then restores the graphics state saved by ClipToBox, so each
		/// call must pair with one ClipToBox.
		/// </summary>
		private void EndText()
		{
			Write_ET();
			Write_Q();
		}
		
		/// <summary>
		/// Saves the graphics state and clips to the box style's Width and Height at the current
		/// pen position; both are read through Value.
		/// </summary>
		private void ClipToBox()
		{
			Write_q_();
			Write_re((float)Units.Length2.ToPoints(currentX), (float)Units.Length2.ToPoints(currentY),(float)Units.Length2.ToPoints(element.BoxStyles.Width.Value), (float)Units.Length2.ToPoints(element.BoxStyles.Height.Value));
			Write_W();
			Write_n();
		}

		/// <summary>
		/// Draws the background over the element size less the margins, then moves the pen past the
		/// left border, left padding, top padding and top border. Left padding is applied only when
		/// PaddingGiven is set, the top border only when BorderGiven is set, and top padding in
		/// every case.
		/// </summary>
		void PrepareBox(BoxStyle box, Units.Length2 horizontalMargin, Units.Length2 verticalMargin)
		{
			Units.Length2 tempWidth = Units.Length2.Subtract(element.Width,horizontalMargin);
			Units.Length2 tempHeight = Units.Length2.Subtract(element.Height,verticalMargin);
			element.DrawBackground(this, Units.Length2.Zero, Units.Length2.Zero, tempWidth, tempHeight);
			if(box.Border.LeftStyle != App.Html.Styling.BorderStyleKind.None)
			{
				currentX = Units.Length2.Add(currentX, box.Border.LeftWidth);
			}
			
			if(box.PaddingGiven)
			{
				currentX = Units.Length2.Add(currentX,box.Padding.Left);
			}
			
			currentY = Units.Length2.Add(currentY,box.Padding.Top);
			
			if(box.BorderGiven && box.Border.TopStyle != App.Html.Styling.BorderStyleKind.None){
				currentY = Units.Length2.Add(currentY, box.Border.TopWidth);
			}
		}

		#endregion

		#region Internal-Methods
		/// <summary>
		/// Does the box setup in every case. When there are lines, it clips, sets up the text and
		/// makes one pass over the lines, moving each line's Y and aligning it before writing its
		/// glyphs.
		/// </summary>
		internal void WriteLineContent()
		{
			BoxStyle box = element.BoxStyles;
			Units.Length2 horizontalMargin = Units.Length2.Add(box.Margin.Left , box.Margin.Right);
			Units.Length2 verticalMargin = Units.Length2.Add(box.Margin.Top , box.Margin.Bottom);
			PrepareBox(box, horizontalMargin, verticalMargin);
			if(element.Lines!=null){
				LineNode temp=element.Lines.Head;
				// When the first line starts with an element whose Id is 102, that line is
				// skipped.
				if(temp!=null && temp.Line.Elements!=null && temp.Line.Elements.Head.Element.Id==102 ){
					temp=temp.Next;
				}

				LayoutLine line=null;

				if(temp!=null){
                    bool ignoreY = false;
					// Lines ignore their Y unless IsContainsPreText or IsFloatEnable is set.
					if(!element.IsContainsPreText && !element.IsFloatEnable)
                    {
                        ignoreY = true;
					}

					ClipToBox();			
					Units.Length2 orgX=currentX;

					float wordSpace=BeginText();
					Units.Length2 lineHeight= Units.Length2.Zero;

					for(; temp!=null && temp.Line!=null; temp=temp.Next)
					{
						line = temp.Line;
						if(line.Elements != null)
						{
							lineHeight = line.Height;
							// This changes the line's own Y, not a local copy.
							line.Y = Units.Length2.Add(line.Y , lineHeight);
							line.ApplyWordSpacing(element);
							line.IgnoreYvalue= ignoreY;
							AlignLine(line.Width);
							WriteLineGlyphs(line, wordSpace);
							currentX = orgX;
						}
					}
					EndText();
				}
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Does nothing, so no XObject is drawn into this form.
		/// </summary>
		public override void Write_Do(PdfObjectBase xObject)
		{
		}

		/// <summary>
		/// Writes the form dictionary: type and subtype, a resources dictionary with a proc set
		/// and, if a font was set, one font entry. It also writes a bounding box from zero to the
		/// element's size in points, a filter when the contents are compressed, and the stream
		/// length, followed by the stream itself; Buffer is cleared at the end.
		/// </summary>
		public override void Draw(PdfWriter writer)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();

			writer.WriteName(PdfObjectBase.TypeName);
			writer.WriteName(PdfObjectBase.XObjectName);

			writer.WriteName(resourcesName);
			writer.WriteDictionaryOpen();
			writer.WriteName(procSetName);
			writer.WriteArrayOpen();
			writer.WriteName(pdfName);
			writer.WriteName(textName);
			writer.WriteArrayClose();
			if(font!=null){
				writer.WriteName(PdfObjectBase.FontName);
				writer.WriteDictionaryOpen();
				writer.WriteName(font.Font.BaseFontName);
				writer.WriteReference(font.Font);
				writer.WriteDictionaryClose();
			}

			writer.WriteDictionaryClose();



			writer.WriteName(PdfObjectBase.SubtypeName);
			writer.WriteName(PdfObjectBase.FormName);

			writer.WriteName(bBoxName);
			writer.WriteArrayOpen();
			writer.WriteNumber0();
			writer.WriteNumber0();
			writer.WriteNumber((float)Units.Length2.ToPoints(element.Width));
			writer.WriteNumber((float)Units.Length2.ToPoints(element.Height));
			writer.WriteArrayClose();

			if(Contents.Compressed)
			{
				writer.WriteName(PdfObjectBase.FilterName);
				writer.WriteName(PdfObjectBase.FlateDecodeName);
			}

			writer.WriteName(PdfObjectBase.LengthName);
			writer.WriteNumber(Contents.Length);
			writer.WriteDictionaryClose();
			writer.WriteStream(Contents);
			writer.WriteEndObject();
			Buffer = null;
		}


		/// <summary>
		/// Registers font resources with the subsetter, then writes the font name, size and
		/// operator bytes straight into a reserved chunk, and records the font and size as current.
		/// </summary>
		public override void Write_Tf(PdfFont font, float fontSize)
		{

			if(font is IFontResource)
			{
				DocumentWriter.SetFontSubsetter((IFontResource)font);
			}

			string temp="";
			temp="/"+font.BaseFontName;
			byte[] data=new byte[temp.Length];
			// The ten bytes reserved beyond the name cover everything written after it.
			App.Pdf.Writing.BufferChunk chunk= Buffer.ReserveSpace(data.Length + 10);
			// ASCII encoding gives one byte per character, which matches the length of data.
			System.Text.Encoding.ASCII.GetBytes(temp, 0, temp.Length, data, 0);
			chunk.WriteBytes(data);
			chunk.WriteByte(32);
			chunk.WriteFloatTwoDecimals(fontSize);
			chunk.WriteByte(32);
			chunk.WriteByte(84);
			chunk.WriteByte(102);
			chunk.WriteByte(10);

			Font=font;
			this.fontSize=fontSize;
		}
		#endregion

		/// <summary>
		/// Name tokens written by Draw.
		/// </summary>
		private static byte[] resourcesName = new byte[]{0x52, 0x65, 0x73, 0x6F, 0x75, 0x72, 0x63, 0x65, 0x73};
		private static byte[] procSetName = new byte[]{0x50, 0x72, 0x6F, 0x63, 0x53, 0x65, 0x74};
		private static byte[] pdfName = new byte[]{0x50, 0x44, 0x46};
		private static byte[] textName = new byte[]{0x54, 0x65, 0x78, 0x74};
		private static byte[] bBoxName = new byte[]{0x42, 0x42, 0x6F, 0x78};
	}
}
