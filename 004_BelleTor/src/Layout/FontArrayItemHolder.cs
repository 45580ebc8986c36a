/*
 * Wraps a single FontSet so it can be stored and passed around as one object that exposes the
 * FontSet read-only.
 */
namespace Layout
{
	internal class FontArrayItemHolder
	{
		private FontSet fontArrayItem;
		internal FontArrayItemHolder(FontSet item)
		{
			this.fontArrayItem = item;
		}
		internal FontSet FontArrayItem
		{
			get{return fontArrayItem;}
		}
	}
}
