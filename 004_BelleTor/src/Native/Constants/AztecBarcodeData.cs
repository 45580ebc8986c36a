/*
 * Builds an immutable description of one Aztec barcode from the layout reader, then turns it into
 * a layout-engine element. The constructor walks the open tag's attributes, maps each integer
 * attribute code to a field, and throws FormulaException on any code it does not know. If the tag
 * was not self-closed, it closes it itself. The getters expose the parsed values, and
 * CreateLayoutElement hands this object to AztecBarcodeElement, which reads them through those
 * getters.
 */
using Units;
using DataBinding;
using Appearance;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// AztecBarcodeData represents the AZTEC element in a layout.
/// </summary>
internal class AztecBarcodeData : ReportElement {
   
   /// <summary>
   /// Stays null when the tag carries no ID attribute; Id returns it unchanged.
   /// </summary>
   string id;
   float angle;
   Length2 height;
   Length2 width;
   Length2 x;
   Length2 y;
   SegmentParser barcodeValue;
   /// <summary>
   /// Nullable so that "no usable XDIMENSION" (null) stays distinct from an explicit 0.
   /// </summary>
   float? xDimension;
   /// <summary>
   /// These defaults (black, centred both ways) apply whenever the matching attribute is absent.
   /// </summary>
   ColorSource barColor = ColorSource.Black;
   Graphics.BelleTor.HorizontalAlignment align = Graphics.BelleTor.HorizontalAlignment.Center;
   Graphics.BelleTor.VerticalAlign vAlign = Graphics.BelleTor.VerticalAlign.Center;
   
   
   internal AztecBarcodeData(DlexReader element) {
      // Each pass consumes one attribute. A repeated attribute simply overwrites the field, so the
      // last occurrence wins.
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
               // Parsed with the invariant culture and NumberStyles.Float: "0.5" and "2e-1" give
               // 0.5 and 0.2 on any machine locale, while "1,5" fails. On failure the field keeps
               // its earlier value, null if none, and no error is raised.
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
            // Any attribute code not listed aborts the whole parse, including the parse of the
            // enclosing container.
            default: {
               throw new FormulaException("Aztec element contains an invalid attribute.");
            }
         }
      }
      // If the open tag has not yet been closed by the parsing code, close it here.
      if(!element.TagClosed) {
         // These are the same two CloseTag calls that ContentGroupData makes around its child list,
         // here with nothing read between them.
         element.CloseTag();
         element.CloseTag();
      }
   }
   
   internal override string Id {
      get {
         return id;
      }
   }
   
   internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem bodyParser) {
       // The data object is passed as-is; the layout element gets its geometry, value and colours
       // from the properties below.
       return new BelleTor.LayoutEngine.LayoutElements.AztecBarcodeElement(bodyParser, this);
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
   
   internal float Angle {
      get {
         return angle;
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
