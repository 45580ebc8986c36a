/*
 * Parses a header or footer section with the same attribute set and child-dispatch loop as
 * HeaderFooterPart. The accepted child tags differ: codes 857002001 and 124557287 are not listed
 * here, so either one throws "Invalid layout element." As in the part class, the reader's
 * AllowPageAggregateFunctions flag is false while children are read and true afterwards. Parsed
 * values are exposed through the ReportPartBase overrides.
 */
using Units;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// HeaderFooterSection represents a header or footer section of a layout.
/// </summary>
internal class HeaderFooterSection : ReportPartBase {
   string id;
   Length2 height;
   bool autoSplit;
   /// <summary>
   /// Left unassigned until ParseElements runs, so Elements returns null when the tag is
   /// self-closed and no child list was read.
   /// </summary>
   ElementList2 elements;
   
   internal HeaderFooterSection(DlexReader element) {
		while(element.WithinTag) {
			switch(element.AttributeName) {
				case 555057575 /*AUTOSPLIT*/: {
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
			// Reached only when the opening tag is still open. Afterwards the final CloseTag
			// consumes the closing tag, whose name matched the terminator.
			ParseElements(element);
			element.CloseTag();
		}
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
   
   void ParseElements(DlexReader elementParser) { 
		elementParser.AllowPageAggregateFunctions = false;
		// Each call starts a fresh list, replacing any earlier one.
		elements = new ElementList2();
		// This name marks the end of the child list; the loop ends when the reader reaches a tag
		// with the same name again.
		int terminator = elementParser.TagName;
		//end processing of open tag
		elementParser.CloseTag();
		// CloseTag follows every child before the tag name is compared again with the terminator.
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
			// Follows every child before the tag name is compared with the terminator again.
			elementParser.CloseTag();
		}
		elementParser.AllowPageAggregateFunctions = true;
	}
}
}
