/*
 * Serves named values as a data source: keys match case-insensitively, a missing key reads as
 * null, and adding a duplicate key throws.
 */
using System.Collections.Specialized;

namespace BelleTor.LayoutEngine
{

	internal class ObjectDictionary : Data.DataSource
	{
		private HybridDictionary items = new HybridDictionary(caseInsensitive: true);

		public ObjectDictionary()
		{
		}

		public override object this[string key] => items[key];

		internal override bool HasData(string key)
		{
			return items.Contains(key);
		}

		public void Add(string key, object value)
		{
			items.Add(key, value);
		}
	}

}
