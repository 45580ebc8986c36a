/*
 * Abstract base for page areas. Next links instances into the singly linked chain that ReportBody
 * walks when rendering. PageSizeFromCode maps an integer code to a PageSize value, and any
 * unrecognised code falls back to Letter.
 */
using Graphics.BelleTor;
using BelleTor.LayoutEngine;


namespace Native.Constants {
/// <summary>
/// PageItem is the base class for the page areas of a layout.
/// </summary>
internal abstract class PageItem {
   /// <summary>
   /// Null for the last item in the chain.
   /// </summary>
   PageItem next;

   internal PageItem Next {
      get {
         return next;
      }
      set {
         next = value;
      }
   }
   
		internal abstract void Render(BelleTor.LayoutEngine.LayoutSectionList driver);
	
		/// <summary>
		/// Twenty-four codes map to named sizes. Any other code, including 0, returns
		/// PageSize.Letter, the same value that code 748113175 returns.
		/// </summary>
		internal PageSize PageSizeFromCode(int chsum) {
			switch(chsum)
			{

			case 2163:
				return PageSize.A3;

			case 2164:
				return PageSize.A4;

			case 2165:
				return PageSize.A5;

			case 2166:
				return PageSize.A6;

			case 2227:
				return PageSize.B3;

			case 2228:
				return PageSize.B4;

			case 2229:
				return PageSize.B5;

			case 584362611:
				return PageSize.B5JIS;

			case 24361212:
				return PageSize.DoublePostcard;

			case 175715612:
				return PageSize.Envelope10;

			case 175716825:
				return PageSize.EnvelopeB5;

			case 175716761:
				return PageSize.EnvelopeC5;

			case 175716448:
				return PageSize.EnvelopeDL;

			case 620630763:
				return PageSize.EnvelopeMonarch;

			case 623953232:
				return PageSize.Executive;

			case 650037871:
				return PageSize.Folio;

			case 748058732:
				return PageSize.Legal;

			case 748113175:
				return PageSize.Letter;

			case 817701255:
				return PageSize.Postcard;

			case 818560125:
				return PageSize.PRC16K;

			case 818560249:
				return PageSize.PRC32K;

			case 836115741:
				return PageSize.Quatro;

			case 862209681:
				return PageSize.Statement;

			case 881205579:
				return PageSize.Tabloid;

			default:
				return PageSize.Letter;
			}
		}
}
}
