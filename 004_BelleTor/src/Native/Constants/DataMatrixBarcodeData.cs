/*
 * Holds the parsed settings of one Data Matrix barcode and builds its layout element. The
 * constructor reads the same attribute set as the Aztec element, with the same codes, defaults and
 * XDIMENSION handling. Unknown attribute codes raise FormulaException, and an unclosed tag is
 * closed here. CreateLayoutElement passes this object to DataMatrixElement, which reads it through
 * the getters.
 */
using Units;
using DataBinding;
using Appearance;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// DataMatrixBarcodeData is used to represent a barcode element.
/// </summary>
internal class DataMatrixBarcodeData : ReportElement {
   
   string id;
   float angle;
   Length2 height;
   Length2 width;
   Length2 x;
   Length2 y;
   /// <summary>
   /// Set only from BARCODEVALUEREF through ReadSegmentParser; it is null if that attribute never
   /// appears.
   /// </summary>
   SegmentParser barcodeValue;
   ColorSource barColor = ColorSource.Black;
   Graphics.BelleTor.HorizontalAlignment align = Graphics.BelleTor.HorizontalAlignment.Center;
   Graphics.BelleTor.VerticalAlign vAlign = Graphics.BelleTor.VerticalAlign.Center;
   /// <summary>
   /// Null unless XDIMENSION was present and parsed as a float.
   /// </summary>
   float? xDimension;
   
   internal DataMatrixBarcodeData(DlexReader element) { 
		// The loop runs until the reader leaves the opening tag. Attribute order does not matter,
		// and a later duplicate replaces an earlier value.
		while(element.WithinTag) {
			switch(element.AttributeName) {
				case 2660 /*ID*/: {
					id = element.ReadString();
					break;   
				}
				case 565869349 /*ANGLE*/: {
					angle = element.ReadFloat();
					break;
				}
				case 680958428 /*HEIGHT*/: {
					height = Length2.FromSingle(element.ReadFloat());
					break;   
				}
				case 933645608 /*WIDTH*/: {
					width = Length2.FromSingle(element.ReadFloat());
					break;   
				}
				case 56 /*X*/: {
					x = Length2.FromSingle(element.ReadFloat());
					break;   
				}
				case 57 /*Y*/: {
					y = Length2.FromSingle(element.ReadFloat());
					break;   
				}
				case 914804069 /*BARCODEVALUEREF*/: {
					barcodeValue = element.ReadSegmentParser();
					break;   
				}
				case 383516811 /*XDIMENSION*/: {
					float f;
					// If TryParse fails, for example on "abc", the value is silently dropped
					// rather than reported.
					bool success = float.TryParse(element.ReadString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f);
					if(success) {
						xDimension = f;  
					}
					break;   
				}
				case 579201821 /*BARCOLOR*/: {
					barColor = element.ReadColor();
					break;   
				}
				case 565352942 /*ALIGN*/: {
					align = element.ReadHorizontalAlign();
					break;   
				}
				case 906414665 /*VALIGN*/: {
					vAlign = element.ReadVerticalAlign();
					break;   
				}
				default: {
					throw new FormulaException("Aztec element contains an invalid attribute.");
				}
			}
		}
		// If the open tag has not yet been closed by the parsing code, close it here.
		if(!element.TagClosed) {
			// Two CloseTag calls, the same pair a container makes around its child list, with no
			// children read between them.
			element.CloseTag();
			// The second call must stay paired with the first, because the container's
			// ParseElements issues one more CloseTag after this constructor returns.
			element.CloseTag();
		}
	}
	
	internal override string Id {
      get {
         return id;
      }
   }
	
	internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem bodyParser) {
       // Same dispatch as the other elements: the data object becomes the constructor argument of
       // its layout counterpart.
       return new BelleTor.LayoutEngine.LayoutElements.DataMatrixElement(bodyParser, this);
   }
	
	internal float Angle {
      get {
         return angle;
      }
   }
	
	internal Graphics.BelleTor.HorizontalAlignment Align {
      get {
         return align;
      }
   }
	
	internal Graphics.BelleTor.VerticalAlign VAlign {
      get {
         return vAlign;
      }
   }
	
	internal Length2 Height {
      get {
         return height;
      }
   }
	
	internal Length2 Width {
      get {
         return width;
      }
   }
	
	internal Length2 X {
      get {
         return x;
      }
   }
	
	internal Length2 Y {
      get {
         return y;
      }
   }
	
	internal SegmentParser BarcodeValue {
      get {
         return barcodeValue;
      }
   }
	
	internal ColorSource BarColor {
      get {
         return barColor;
      }
   }
	
	internal float? XDimension {
      get {
         return xDimension;
      }
   }
}
}
