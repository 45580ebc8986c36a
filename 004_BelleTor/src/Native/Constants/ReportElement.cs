using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// ReportElement is the root element for all layout elements.
/// </summary>
internal abstract class ReportElement
{
   ReportElement next;
   
   internal abstract string Id {
      get;
      
   }
   
   /// <summary>
   /// Next chains elements into a singly linked list. With only one link field, an element can sit
   /// in only one chain at a time.
   /// </summary>
   internal ReportElement Next {
      get {
         return next;
      }
      
      set {
         next = value;
      }
      
   }
   
   internal abstract BelleTor.LayoutEngine.ReportElement CreateLayoutElement(BelleTor.LayoutEngine.ILayoutItem bodyParser);
}
}
