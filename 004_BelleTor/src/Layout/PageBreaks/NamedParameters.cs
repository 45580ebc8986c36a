/*
 * Wraps a case-insensitive dictionary of named values, optionally copied from a
 * NameValueCollection, where a key with several values arrives as one comma-joined string.
 */
using System.Collections.Specialized;

namespace Layout.PageBreaks
{

	internal class NamedParameters
	{
		private HybridDictionary parameters;

		internal NamedParameters(NameValueCollection parameterCollection)
		{
			if (parameterCollection.Count > 0)
			{
				parameters = new HybridDictionary(parameterCollection.Count, caseInsensitive: true);
				for (int i = 0; i < parameterCollection.Count; i++)
				{
					parameters.Add(parameterCollection.Keys[i], parameterCollection[i]);
				}
			}
			else
			{
				parameters = new HybridDictionary(caseInsensitive: true);
			}
		}

		public NamedParameters()
		{
			parameters = new HybridDictionary(caseInsensitive: true);
		}

		public void Add(string paramName, object paramValue)
		{
			// Add throws on a duplicate name, while the indexer setter replaces the value; reading
			// a missing name gives null.
			parameters.Add(paramName, paramValue);
		}

		public object this[string paramName]
		{
			get
			{
				return parameters[paramName];
			}
			set
			{
				parameters[paramName] = value;
			}
		}
	}

}
