using Units;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// ContentGroupData represents the RECTANGLE element in a layout.
/// </summary>
internal class ContentGroupData : ReportElement {
   
   string id;
   Length2 height;
   Length2 width;
   Length2 x;
   Length2 y;
   bool splittable;
   /// <summary>
   /// Created here, so Elements is never null, even for a group whose tag closes inline.
   /// </summary>
   ElementList2 elements = new ElementList2();
   
   
   /// <summary>
   /// Only ID, SPLITTABLE, HEIGHT, WIDTH, X and Y are accepted, and any other attribute throws.
   /// Without SPLITTABLE the group is not splittable.
   /// </summary>
   internal ContentGroupData(DlexReader element) {
		while(element.WithinTag) {
			switch(element.AttributeName) {
				case 2660 /*ID*/: {
					id = element.ReadString();
					break;   
				}
				case 121954641 /*SPLITTABLE*/: {
					splittable = element.ReadBoolean();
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
				default: {
					throw new FormulaException("A rectangle element contains an invalid attribute.");
				}
			}
		}
	   // If the open tag has not yet been closed by the parsing code, read the child elements and close it here.
		if(!element.TagClosed) {
			// Children are read only when the open tag was not closed inline. A self-closed group
			// keeps an empty list.
			ParseElements(element);
			element.CloseTag();
		}
   }
   
   internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem bodyParser)  {
      return new BelleTor.LayoutEngine.LayoutElements.ContentGroupElement(bodyParser, this);
   }
   
   void ParseElements(DlexReader elementParser) { 
      // The name of the open tag is captured before CloseTag moves the reader on, and the loop ends
      // when that name comes round again.
      int terminator = elementParser.TagName;
      //end processing of open tag
      elementParser.CloseTag();
      // CloseTag runs once after every child, whatever its type, before the tag name is compared
      // again, so each child constructor must leave the reader where that call expects it.
      while(elementParser.TagName != terminator) {
         switch(elementParser.TagName) {
            case 225352954 /*RECTANGLE*/: { 
               elements.Add(new ContentGroupData(elementParser));  
               break;
            }
            case 937732022: {
               elements.Add(new ImageElement2(elementParser));
               break;
            }
            case 699800037: {
               elements.Add(new ImageElement2(elementParser));  
               break;
            }
            case 746989932: {
               elements.Add(new LabelElement(elementParser));  
               break;
            }
            case 11705253: {
               elements.Add(new LineElement(elementParser));  
               break;
            }
            case 11705259: {
               elements.Add(new SymbolElement(elementParser));
               break;
            }
            case 747113073: {
               elements.Add(new PageNumberingLabelElement(elementParser));
               break;
            }
            case 378606227: {
               elements.Add(new RecordAreaElement(elementParser));
               break;
            }
            case 839258122: {
               elements.Add(new RecordBoxElement(elementParser));
               break;
            }
            case 841762308: {
               elements.Add(new RectangleElement(elementParser));
               break;
            }
            case 857004049: {
               elements.Add(new FieldElement(elementParser));
               break;
            }
            case 403493362: {
               elements.Add(new PlaceHolderElement(elementParser));  
               break;
            }
            case 870766723: {
               elements.Add(new SymbolElement2(elementParser));  
               break;
            }
            case 514723047: {
               elements.Add(new BarcodeElementInfo(elementParser));
               break;
            }
            case 594307241 /*AZTEC*/: {
               elements.Add(new AztecBarcodeData(elementParser)); 
               break;
            }
            case 127568055: {
               elements.Add(new AztecElement(elementParser));  
               break;
            }
            case 835206081: {
               elements.Add(new QrCodeElement(elementParser)); 
               break;
            }
            case 131286015: {
               elements.Add(new DataMatrixBarcodeData(elementParser)); 
               break;
            }
            // Any unlisted tag aborts the whole layout. Unlike the header and footer lists, this
            // one has no page-break types, so those are rejected inside a group.
            default: {
               throw new FormulaException("Invalid layout element.");
            }
         }
         elementParser.CloseTag();
      }
   }
   
   internal override string Id {
      get {
         return id;
      }
   }
   
   internal Length2 Height {
      get {
         return height;
      }
   }
   
   internal bool Splittable {
      get {
         return splittable;
      }
   }
   
   internal ElementList2 Elements {
      get {
         return elements;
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
}
}
