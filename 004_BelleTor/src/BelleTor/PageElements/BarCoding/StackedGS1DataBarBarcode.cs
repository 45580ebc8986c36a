/*
 * Places a stacked GS1 DataBar symbol on a page as a positioned element. The constructor stores
 * the value, position, row height, module width (XDimension), text settings and symbol type.
 * RowCount, GetSymbolWidth, GetSymbolHeight and Draw each build a new DataBarEncoder from those
 * fields, so a property change takes effect on the next call. Draw encodes the value into an array
 * of bit rows and draws each row as an image stripe, advancing a running y, then writes the
 * human-readable text beneath in lines wrapped by WrapText and Wrap. Encoder exceptions are
 * rethrown as this library's barcode exception types.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Barcodes;
using BarcodeExceptions;


namespace BelleTor.PageElements.BarCoding
{
	internal class StackedGS1DataBarBarcode : PageElement, IPositionedElement
	{
		#region Fields
	
		private float x;
		private float y;
		private float angle;
		private float xDimension;
		/// <summary>
		/// Sent to the encoder as its segment count on every call; it has an effect only as far as
		/// the encoder uses it for the chosen symbol type.
		/// </summary>
		private int stackedSegmentCount = 4;
		private float rowHeight;
		private bool showText;
		private Color2 textColor = GrayColor.Black;
		private PdfFont font = PdfFont.Helvetica;
		private HorizontalAlignment textAlign = HorizontalAlignment.Center;
		private float fontSize = 12;
		private Color2 color = GrayColor.Black;
		/// <summary>
		/// Horizontal pixels per module in the generated bitmaps, and also vertical pixels per
		/// module for separator rows; it sets bitmap resolution only, since drawn sizes come from
		/// XDimension and row heights.
		/// </summary>
		private int pixelsPerXDimension = 3;
		/// <summary>
		/// Cast to int when it is passed to the encoder and when the GS1128_CC_C case is checked in
		/// Draw.
		/// </summary>
		private StackedGS1DataBarType gs1type;
		private string value;
		#endregion

		#region Constructors
		
		/// <summary>
		/// Every public overload calls the private constructor and fills in any setting it leaves
		/// out: XDimension 1.5, text shown, and 12-point Helvetica.
		/// </summary>
		public StackedGS1DataBarBarcode(string value, float x, float y, float rowHeight, StackedGS1DataBarType gs1type):this(value, x, y, rowHeight, 1.5f, true, PdfFont.Helvetica, 12, gs1type){}

		public StackedGS1DataBarBarcode(string value, float x, float y, float rowHeight, StackedGS1DataBarType gs1type, bool showText):this(value, x, y, rowHeight, 1.5f, showText, PdfFont.Helvetica, 12, gs1type){}

		public StackedGS1DataBarBarcode(string value, float x, float y, float rowHeight, StackedGS1DataBarType gs1type, PdfFont font, float fontSize):this(value, x, y, rowHeight, 1.5f, true, font, fontSize, gs1type){}
		
		public StackedGS1DataBarBarcode(string value, float x, float y, float rowHeight, StackedGS1DataBarType gs1type, float xDimension):this(value, x, y, rowHeight, xDimension, true, PdfFont.Helvetica, 12, gs1type){}

		public StackedGS1DataBarBarcode(string value, float x, float y, float rowHeight, StackedGS1DataBarType gs1type, float xDimension, bool showText):this(value, x, y, rowHeight, xDimension, showText, PdfFont.Helvetica, 12, gs1type){}

		public StackedGS1DataBarBarcode(string value, float x, float y, float rowHeight, StackedGS1DataBarType gs1type, float xDimension, PdfFont font, float fontSize):this(value, x, y, rowHeight, xDimension, true, font, fontSize, gs1type){}
		
		private StackedGS1DataBarBarcode(string value, float x, float y, float rowHeight, float xDimension, bool showText, PdfFont font, float fontSize, StackedGS1DataBarType gs1type)
		{
			// Sets 3 pixels per module before the other fields are assigned; PixelsPerXDimension
			// can change it after construction.
			SetStrokeWidth(3);
			this.value = value;
			this.gs1type = gs1type;
			this.showText = showText;
			this.font = font;
			this.fontSize = fontSize;
			this.x = x;
			this.y = y;
			this.rowHeight = rowHeight;
			this.xDimension = xDimension;
	

		}
		
		#endregion
		
		#region Properties
		
		public int PixelsPerXDimension
		{
			get { return pixelsPerXDimension; }
			set { pixelsPerXDimension = value; }
		
		}

		public float X
		{
			get{return x;}
			set{x = value;}
		}

		public float Y
		{
			get {return y;}
			set{y = value;}
		}

		public float Angle
		{
			get{return angle;}
			set{angle = value;}
		}

        /// ----------------------------------------------------------------------------------------
        /// <property>XDimension</property>
        /// 
        /// <summary>
        /// Get or set the X dimension of the barcode
        /// </summary>
        /// ----------------------------------------------------------------------------------------
        public float XDimension
        {
            get{return xDimension;}
			set{xDimension = value;}
        }

        /// ----------------------------------------------------------------------------------------
        /// <property>ExpandedStackedSegmentCount</property>
        /// 
        /// <summary>
        /// Get or set the StackedSegmentCount of the barcode
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public int ExpandedStackedSegmentCount
        {
            get{return stackedSegmentCount;}
			set{stackedSegmentCount = value;}
        }

		/// <summary>
		/// Encodes the value again on each read; this getter has no try block, so encoder
		/// exceptions reach the caller in their original type.
		/// </summary>
		public int RowCount
		{
			get
			{
				DataBarEncoder code = new DataBarEncoder(value, (int)gs1type, false, stackedSegmentCount, true);
				return code.RowCount;
			}

		}

        /// ----------------------------------------------------------------------------------------
        /// <property>RowHeight</property>
        /// 
        /// <summary>
        /// Get or set the RowHeight of the barcode
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public float RowHeight
        {
            get{return rowHeight;}
			set{rowHeight = value;}
        }

        /// ----------------------------------------------------------------------------------------
        /// <property>ShowText</property>
        /// 
        /// <summary>
        /// Get or set whether text is shown
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public bool ShowText
        {
            get{return showText;}
			set{showText = value;}
        }

        /// ----------------------------------------------------------------------------------------
        /// <property>TextColor</property>
        /// 
        /// <summary>
        /// Get or set the color of the text
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public Color2 TextColor
        {
            get{return textColor;}
			set{textColor = value;}
        }

        /// ----------------------------------------------------------------------------------------
        /// <property>Color</property>
        /// 
        /// <summary>
        /// Get or set the color of the bars
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public Color2 Color
        {
            get{return color;}
			set{color = value;}
        }

        /// ----------------------------------------------------------------------------------------
        /// <property>Font</property>
        /// 
        /// <summary>
        /// Get or set the Font used for the text
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public PdfFont Font
        {
            get{return font;}
			set{font = value;}
        }

        /// ----------------------------------------------------------------------------------------
        /// <property>TextAlign</property>
        /// 
        /// <summary>
        /// Get or set the alignment of the text
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public HorizontalAlignment TextAlign
        {
            get{return textAlign;}
			set{textAlign = value;}
        }

        /// ----------------------------------------------------------------------------------------
        /// <property>FontSize</property>
        /// 
        /// <summary>
        /// Get or set the Font size of the text
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public float FontSize
        {
            get{return fontSize;}
			set{fontSize = value;}
        }		
		#endregion

		#region Methods

        /// ----------------------------------------------------------------------------------------
        /// <method>GetSymbolWidth</method>
        /// 
        /// <summary>
        /// Get the width for the bar code
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public float GetSymbolWidth()
		{	
			// The specific encoder exceptions are caught ahead of the general Exception clause, so
			// each maps to its own library exception and anything else becomes a plain
			// BarcodeException.
			try
			{
				DataBarEncoder code = new DataBarEncoder(value, (int)gs1type, false, stackedSegmentCount, true);
				// The encoder reports width in modules, which is scaled to page units; for
				// example, 50 modules at an XDimension of 1.5 give 75.
				return code.GetSymbolWidth() * XDimension;
			}
			catch(BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Barcodes.BarcodeException e)
			{
				throw new InvalidBarcodeSizeException(e.Message);
			}
			catch(EciFormatException e)
			{
				throw new InvalidBarcodeDataFormatException(e.Message);
			}
			catch(Exception e)
			{
				throw new BarcodeException(e.Message);
			}
		}

        /// ----------------------------------------------------------------------------------------
        /// <method>GetSymbolHeight</method>
        /// 
        /// <summary>
        /// Get the height for the bar code
        /// </summary>
        /// ----------------------------------------------------------------------------------------
		public float GetSymbolHeight()
		{
		
			try
			{
				DataBarEncoder gs1Code = new DataBarEncoder(value, (int)gs1type, false, stackedSegmentCount, true);
				// Uses the module count of the first encoded row, the same width Draw uses for its
				// text, so the text lines measured here match the lines drawn.
				float width = gs1Code.Encode()[0].Length * XDimension;
				List<string> lines = new List<string>();
				float unwrappedLineHeight = 0.0f;
				float lineHeight = WrapText(gs1Code.Value, width, out lines, out unwrappedLineHeight);
				// Bar rows plus the separators between them plus the wrapped text height; RowCount
				// 3, rowHeight 10, SeperatorHeight 3 and XDimension 1.5 give 30 + 2 × 3 × 1.5 = 39
				// before the text. With ShowText off, WrapText returns 0 and adds nothing.
				return gs1Code.RowCount * rowHeight + (gs1Code.RowCount -1) * gs1Code.SeperatorHeight * XDimension +  lineHeight;
			}
			catch(BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Barcodes.BarcodeException e)
			{
				throw new InvalidBarcodeSizeException(e.Message);
			}
			catch(EciFormatException e)
			{
				throw new InvalidBarcodeDataFormatException(e.Message);
			}
			catch(Exception e)
			{
				throw new BarcodeException(e.Message);
			}
		}

		public override void Draw(ContentWriter writer)
		{
			writer.SetRelativeToState(RelativeTo, IgnoreMargins);
			writer.SetGraphicsMode();

			// When the document is tagged, this opens marked content, and the matching
			// EndMarkedContent call comes after the text.
			if(writer.Document.Tag != null)
			{
				DrawTag(writer);
			}

			writer.SetFillColor(Color);

			// Both variables are assigned inside the try; every catch rethrows, so code after the
			// try always sees them set.
			BitArray[] code;
			DataBarEncoder gs1Code;
			
			//Write barcode
			try
			{
				gs1Code = new DataBarEncoder(value, (int)gs1type, false, stackedSegmentCount, true);
				code  = gs1Code.Encode();
			}
			catch(BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Barcodes.BarcodeException e)
			{
				throw new InvalidBarcodeSizeException(e.Message);
			}
			catch(EciFormatException e)
			{
				throw new InvalidBarcodeDataFormatException(e.Message);
			}
			catch(Exception e)
			{
				throw new BarcodeException(e.Message);
			}

			// Every row is stretched to the width of row 0, except bar rows of an ExpandedStacked
			// symbol.
			float width = code[0].Length * XDimension;
			float rowHeight;
			List<string> lines = new List<string>();
			float unwrappedLineHeight = 0.0f;
			// Called only for the wrapped lines and the per-line advance; the total text height it
			// returns is used by GetSymbolHeight, not here.
			WrapText(gs1Code.Value, width, out lines, out unwrappedLineHeight);
			// currentY is increased by a row's height before that row is drawn, so each stripe is
			// placed at Y plus the heights of all rows up to and including itself.
			float currentY = Y;
			// Rotation is set up around X, Y before any drawing and undone at the end of the
			// method.
			if(Angle != 0)
				writer.SetDimensionsSimpleRotate(X, Y, Angle);
				
			for(int i=0; i < code.Length; i++)
			{
				float tmpWidth = width;
				// Even indexes are bar rows and odd indexes are separators. A bar row becomes a
				// bitmap one pixel tall with PixelsPerXDimension pixels per module, stretched to
				// rowHeight.
				if(i%2 == 0)
				{
					int SymbolWidth = code[i].Length * PixelsPerXDimension;
					int SymbolHeight = 1;
					// For GS1128_CC_C, the bar row at index 2 is drawn 2 units taller than
					// RowHeight.
					if ((int)gs1type == (int)StackedGS1DataBarType.GS1128_CC_C && i == 2)
						rowHeight = RowHeight + 2;
					else
						rowHeight = RowHeight;
					byte[] imgdata = BarCodeElement.GetPixelData(code[i], PixelsPerXDimension, 1, code[i].Length, SymbolHeight);
					// For ExpandedStacked, each bar row is drawn at its own module count times
					// XDimension instead of being stretched to the width of row 0.
					if (gs1type == StackedGS1DataBarType.ExpandedStacked)
						tmpWidth = code[i].Length * XDimension;
					writer.DrawImageStripe(X, currentY += rowHeight, tmpWidth, rowHeight, SymbolWidth, SymbolHeight, imgdata);

				}
				else
				{
					// A separator entry is read as SeperatorHeight rows of modules, so its length
					// divided by that height gives the modules per row. For example, length 150
					// and height 3 give 50 modules, a 150 × 9 pixel bitmap at 3 pixels per module,
					// drawn 3 × XDimension tall.
					rowHeight = gs1Code.SeperatorHeight * XDimension;
					int SymbolWidth = code[i].Length/ gs1Code.SeperatorHeight;
					int SymbolHeight = gs1Code.SeperatorHeight;
					byte[] imgdata = BarCodeElement.GetPixelData(code[i], PixelsPerXDimension, PixelsPerXDimension, code[i].Length/ gs1Code.SeperatorHeight, SymbolHeight);
					writer.DrawImageStripe(X, currentY += rowHeight, width, rowHeight, SymbolWidth* PixelsPerXDimension, SymbolHeight * PixelsPerXDimension, imgdata);
				}
			}

			// The text starts one baseline below the last stripe. Lines are laid out inside the
			// symbol width: Left starts at X, Center at X + (width − text width) / 2, and any
			// other alignment ends at X + width. For example, a 45-wide line in a 75-wide symbol
			// is centered at X + 15.
			if(ShowText)
			{
				writer.SetTextMode();
				writer.SetTextDefaults();
				writer.SetFont(Font, FontSize);
				writer.SetFillColor(TextColor);
				currentY += Font.GetBaseLine(FontSize, Font.GetDefaultLeading(FontSize));
				foreach(string line in lines)
				{
					switch(TextAlign)
					{
						case HorizontalAlignment.Left:
							writer.Write_Tm(X, currentY );
						break;

						case HorizontalAlignment.Center:
							writer.Write_Tm(X + (width - Font.GetTextWidth(line, FontSize)) / 2, currentY );
							break;

						default:
							writer.Write_Tm(X + width - Font.GetTextWidth(line, FontSize), currentY );
							break;
					}
					writer.ShowText(line.ToCharArray(), false );
					// Each wrapped line moves down by one single-line height.
					currentY +=  unwrappedLineHeight;
				}
			}

			// Closes the marked content opened by DrawTag.
			if(writer.Document.Tag != null)
			{
				writer.SetGraphicsMode();
				PdfDocumentHelper.EndMarkedContent(writer);
			}
			
			if(Angle != 0)
				writer.ResetDimensions();
		}
		/// <summary>
		/// With ShowText on, the text is split into pieces by CreateLines and Wrap regroups them
		/// into chunks that fit the width. The method returns the chunk count times the line
		/// height, or one line height if that total is 0, and replaces lines with the chunks. With
		/// ShowText off, lines stays null and both heights are 0; Draw only loops over lines when
		/// ShowText is true.
		/// </summary>
		internal float WrapText(string text, float width, out List<string> lines, out float unwrappedLineHeight)
		{

			lines = null;
			if(ShowText)
			{
				lines = BarCodeElement.CreateLines(text);
				List<string> chunks = new List<string>();
				float totalCharWidth = 0.0f;
				unwrappedLineHeight = BarCodeElement.GetLineHeight(FontSize, Font);
				Wrap(lines, ref chunks, text, unwrappedLineHeight, width, ref totalCharWidth);
				if(totalCharWidth == 0)
					totalCharWidth = unwrappedLineHeight;

				lines = chunks;
				return totalCharWidth;
			}
			unwrappedLineHeight = 0;
			return 0;
		}
		/// <summary>
		/// Recursive greedy wrap; it needs value to be the concatenation of lines, because it cuts
		/// value by piece lengths. While value is too wide, it moves the last piece to the front of
		/// chars. Once value fits, it becomes a chunk and adds one line height, and the leftover
		/// pieces are joined and wrapped again. For example, with pieces "AB", "CD", "EF" where
		/// only "ABCD" fits, the chunks are "ABCD" and then "EF".
		/// </summary>
		private void Wrap(List<string> lines, ref List<string> chunks, string value, float lineHeight, float imageWidth, ref float textHeight)
		{
			float width;
			int i = lines.Count - 1;
			List<string> chars = new List<string>();
			do
			{
				width = Font.GetTextWidth(value, FontSize);
				if( width > imageWidth)
				{
					chars.Insert(0, lines[i]);
					value = value.Substring(0, value.Length - lines[i--].Length);
				}
			}while( width > imageWidth);


			// If no piece fits, the first piece is taken alone even though it is too wide, so each
			// call uses up at least one piece.
			if(value.Length == 0)
			{
				value = lines[0];
				chars.RemoveAt(0);
			}
			chunks.Add(value);
			textHeight += lineHeight;
			if(chars.Count > 0)
			{
				value = "";
				for(int j =0; j < chars.Count; j++)
				{
					value += chars[j];
				}
				Wrap(chars, ref chunks, value, lineHeight, imageWidth, ref textHeight);
			}
		
		}
		#endregion

		/// <summary>
		/// Sets the pixels per module of the generated bitmaps (PixelsPerXDimension); a
		/// separator's bitmap has as many rows as the encoder's separator height, 3.
		/// </summary>
		private void SetStrokeWidth(int pixelsPerModule)
		{
			pixelsPerXDimension = pixelsPerModule;
		}

		#region PageElement methods and properties
		
		/// <summary>
		/// On the first tagged draw, creates a Figure structure element with this element's
		/// TagOrder and keeps it for later draws, then begins marked content for this element.
		/// </summary>
		internal void DrawTag(ContentWriter writer)
		{
			if(Tag == null)
			{
				Tag = new StructureElement(StructureTagType.Figure, true);
				((StructureElement)Tag).Order = TagOrder;
			}
			Tag.BeginMarkedContent(writer, this);
		}
		#endregion

		#region PageElement methods and properties

		
		internal override byte PageElementType
		{
			get	{return 34;}
		}

		/// <summary>
		/// Ignores the container width and reports the full symbol height, text included.
		/// </summary>
		internal override float GetRemainingHeight(float containerWidth)
		{
			return GetSymbolHeight();
		}

		/// <summary>
		/// Moves the element to the given y and resets X to 0.
		/// </summary>
		internal override void SetRemainingHeight(float y)
		{
			this.Y = y;
			this.X = 0;
		}

		#endregion
	} // End of StackedGS1DataBarBarcode

} // End of Namespace
