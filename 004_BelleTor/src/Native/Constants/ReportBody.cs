using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// ReportBody holds the page areas of a layout.
/// </summary>
internal class ReportBody {
   
   PageItem head;
   PageItem tail;
   int count;
   
   internal ReportBody() {
      
   }
   
   internal void ParseItems(DlexReader layout) {
		// Reads page areas until the reader reaches tag 616326873. The column case moves the
		// reader only through bgvc, while the page case ends with two CloseTag calls.
		while(layout.TagName != 616326873) {
			int tagName = layout.TagName;
			switch(tagName) {
				case 12720613: {
					ColumnLayout columnLayout = new ColumnLayout();
					columnLayout.Read(layout);
					Add(columnLayout);
					break;
				}
				case 848759750: {
					PageLayout pageLayout = new PageLayout();
					pageLayout.Read(layout);
					Add(pageLayout);
					//end processing of open tag
					layout.CloseTag();
					layout.CloseTag();
					break;
				}
				default:
					throw new FormulaException("Invalid document part.");
			}
		}      
   }
   
   internal void Render(BelleTor.LayoutEngine.LayoutSectionList driver) {
      for(PageItem pageAreaElement = head; pageAreaElement != null; pageAreaElement = pageAreaElement.Next) {
         pageAreaElement.Render(driver);
      } 
      // Runs once, after every page area has rendered, so aggregates cover all areas.
      driver.ApplyAggregates();
   }
   
   internal int Count {
      get {
         return count;
      }
   }
   
   /// <summary>
   /// Appends at the tail, so Render visits areas in document order.
   /// </summary>
   void Add(PageItem element) {
      if(head == null) {
         head = tail = element;
      }
      else {
         tail = tail.Next = element;
      }  
      count++;
   }
}
}
