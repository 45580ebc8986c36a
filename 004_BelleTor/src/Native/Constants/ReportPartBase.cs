using Units;
using Graphics.BelleTor;
using BelleTor.LayoutEngine;

namespace Native.Constants {
/// <summary>
/// ReportPartBase is the base class for report parts such as headers and footers.
/// </summary>
internal abstract class ReportPartBase
{
   
   /// <summary>
   /// Lets callers read Id, Height and Elements from any header or footer without knowing the
   /// concrete type.
   /// </summary>
   internal abstract string Id {
      get;
      
   }
   
   internal abstract Length2 Height {
      get;
      
   }
   
   internal abstract ElementList2 Elements {
      get;
      
   }
}
}
