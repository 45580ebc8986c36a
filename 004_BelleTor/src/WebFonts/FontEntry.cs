using System;
using System.Collections.Generic;
using System.Globalization;

namespace WebFonts
{
	/// <summary>
	/// One family of the web-font manifest: its name and the file of each of its styles, a path
	/// below the manifest's URL base for a weight, upright or italic. A manifest line holds the name
	/// and then one "weight:path" token per style ("700i:path" for an italic), separated by '|'.
	/// Entries sort by name, ordinally, so that FontManifest can search them.
	/// </summary>
	internal class FontEntry : IComparable<FontEntry>
	{
		internal static readonly string ExpectedUrlBase = "https://fonts.gstatic.com/s/";

		private readonly List<int> weights = new List<int>();
		private readonly List<bool> italics = new List<bool>();
		private readonly List<string> paths = new List<string>();

		internal FontEntry(string name)
		{
			Name = name;
		}

		internal string Name { get; set; }

		internal static FontEntry Parse(string line)
		{
			string[] parts = line.Split('|');
			FontEntry entry = new FontEntry(parts[0]);
			for (int i = 1; i < parts.Length; i++)
			{
				int colon = parts[i].IndexOf(':');
				string style = parts[i].Substring(0, colon);
				bool italic = style.EndsWith("i", StringComparison.Ordinal);
				entry.weights.Add(int.Parse(italic ? style.Substring(0, style.Length - 1) : style, CultureInfo.InvariantCulture));
				entry.italics.Add(italic);
				entry.paths.Add(parts[i].Substring(colon + 1));
			}
			return entry;
		}

		/// <summary>
		/// The path, relative to the manifest's URL base, of the style nearest the one asked for:
		/// the same slant if the family has it, then the closest weight (the heavier of two equally
		/// close ones).
		/// </summary>
		internal string GetUrl(int weight, bool italic)
		{
			int best = -1;
			for (int i = 0; i < paths.Count; i++)
			{
				if (best < 0 || Better(i, best, weight, italic))
				{
					best = i;
				}
			}
			if (best < 0)
			{
				throw new Exception($"{Name} font has no files.");
			}
			return paths[best];
		}

		private bool Better(int candidate, int current, int weight, bool italic)
		{
			if ((italics[candidate] == italic) != (italics[current] == italic))
			{
				return italics[candidate] == italic;
			}
			int candidateDistance = Math.Abs(weights[candidate] - weight);
			int currentDistance = Math.Abs(weights[current] - weight);
			return candidateDistance < currentDistance || candidateDistance == currentDistance && weights[candidate] > weights[current];
		}

		public int CompareTo(FontEntry other)
		{
			return string.CompareOrdinal(Name, other.Name);
		}
	}
}
