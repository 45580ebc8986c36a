/*
 * Singly linked list of ElementNode, built eagerly in the constructor from consecutive sibling
 * tags that share one tag name. Add appends at the tail in constant time and keeps the count.
 */
using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// ElementList is used to hold a list of layout elements.
/// </summary>
internal class ElementList {
   
   ElementNode head;
   ElementNode tail;
   int count;
   
   
   internal ElementList(DlexReader document, int terminator) {
      do {
         // The do-while adds one node before the first check, so the list is never empty. The bool
         // passed on is true only for that one terminator code.
         Add(new ElementNode(document, terminator == 1006130397));
      }
      while(document.TagName == terminator);
   }
   
   internal int Count {
      get {
         return count;
      }
   }
   
   internal ElementNode Head {
      get {
         return head;
      }
   }
   
   void Add(ElementNode element) {
      if(head == null) {
         head = tail = element;
      }
      else {
         // The chained assignment links the old tail to the new node and then moves tail forward.
         tail = tail.Next = element;
      }
      count++;
   }
}
}
