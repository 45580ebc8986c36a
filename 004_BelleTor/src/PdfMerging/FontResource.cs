/*
 * Wraps a font dictionary as a Font-kind resource and excludes its first entry keyed 3808101 from
 * output; other entries are untouched.
 */
using BelleTor.Merger.Forms;


namespace PdfMerging
{
	internal class FontResource : PdfResource
	{
		internal FontResource(PdfDictionary font) : 
			base(font, Graphics.BelleTor.ResourceKind.Font) 
		{
			for (EntryNode item = font.Head; item != null; item = item.Next) 
			{
                    if (item.Key.GetObjectNumber() == 3808101)
				{
					item.Include = false;
					return;
				}
			}
		}
	}
}
