/*
 * Parses a header or footer part: attributes first (AUTOSPLIT, HEIGHT, ID), then, unless the tag
 * is self-closed, its child elements. ParseElements remembers the opening tag name, dispatches
 * each child tag to the matching element constructor, and calls CloseTag after each child until
 * that name comes round again. Page aggregate functions are switched off on the reader while the
 * children are read. The results are exposed through the ReportPartBase overrides.
 */
using Units;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// HeaderFooterPart represents a header or footer part of a layout.
/// </summary>
internal class HeaderFooterPart : ReportPartBase {
   
   string id;
   Length2 height;
   bool autoSplit;
   /// <summary>
   /// Created up front, so Elements returns an empty list rather than null for a self-closed tag.
   /// </summary>
   ElementList2 elements = new ElementList2();
   
   
   internal HeaderFooterPart(DlexReader element) { 
		while(element.WithinTag) {
			switch(element.AttributeName) {
				case 555057575 /*AUTOSPLIT*/: {
					// AutoSplit keeps this value; it is false when the attribute is missing.
					autoSplit = element.ReadBoolean();     
					break;   
				}
				case 680958428 /*HEIGHT*/: {
					height = Length2.FromSingle(element.ReadFloat());
					break;   
				}
				case 2660 /*ID*/: {
					id = element.ReadString();
					break;   
				}
				default: {
					throw new FormulaException("A report part element (header or footer) contains an invalid attribute.");
				}
			}
		}
		// If the open tag has not yet been closed by the parsing code, read the child elements and close it here.
		if(!element.TagClosed) {
			ParseElements(element);
			element.CloseTag();
		}
	}
	
	void ParseElements(DlexReader elementParser) { 
		// Children parsed from here on see the reader flag as false, so any behaviour tied to it
		// is off while header or footer content is read.
		elementParser.AllowPageAggregateFunctions = false;

		// Captured before CloseTag advances the reader. The loop ends when the reader is back at a
		// tag with this same name.
		int terminator = elementParser.TagName;
		//end processing of open tag
		elementParser.CloseTag();
		// If the first tag after the opening tag already matches the terminator, no child is read
		// and the list stays empty.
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
				case 810295593: {
					elements.Add(new PageBreakElement2(elementParser));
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
                // Two codes, 857004049 and 857002001, both build a FieldElement.
                case 857002001: {
                        elements.Add(new FieldElement(elementParser));
                        break;
                    }
				case 403493362: {
					elements.Add(new PlaceHolderElement(elementParser));  
					break;
				}
                case 863253865: {
                    elements.Add(new PageBreakElement3(elementParser));
                    break;
                }
				case 870766723: {
					elements.Add(new SymbolElement2(elementParser));  
					break;
				}
				case 124557287: {
					elements.Add(new PageBreakElement(elementParser));  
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
				default: {
					throw new FormulaException("Invalid layout element.");
				}
			}
			// Runs once after every child, whatever its type, so each child constructor must leave
			// the reader where this call expects it.
			elementParser.CloseTag();
		}
		// Set to true on normal exit whatever its value was before this method was called.
		elementParser.AllowPageAggregateFunctions = true;
	}
	
	internal override string Id {
      get {
         return id;
      }
   }
	
	internal bool AutoSplit {
      get {
         return autoSplit;
      }
   }
	
	internal override ElementList2 Elements {
      get {
         return elements;
      }
   }
	
	internal override Length2 Height {
      get {
         return height;
      }
   }
}
}
