using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TextShaping;

/// <summary>
/// Reads the Unicode Character Database files that BelleTor.csproj embeds from Debian's
/// unicode-data package (/usr/share/unicode): one record per data line, comments dropped,
/// fields trimmed.
/// </summary>
internal static class UnicodeDataFiles
{
	internal static IEnumerable<string[]> Read(string name)
	{
		Stream stream = typeof(UnicodeDataFiles).Assembly.GetManifestResourceStream("Unicode." + name);
		if (stream == null)
		{
			throw new InvalidOperationException("Unicode data file " + name + " is not embedded.");
		}
		using (StreamReader reader = new StreamReader(stream))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				int hash = line.IndexOf('#');
				if (hash >= 0)
				{
					line = line.Substring(0, hash);
				}
				if (line.Trim().Length == 0)
				{
					continue;
				}
				string[] fields = line.Split(';');
				for (int i = 0; i < fields.Length; i++)
				{
					fields[i] = fields[i].Trim();
				}
				yield return fields;
			}
		}
	}

	/// <summary>
	/// First and last code point of a "XXXX" or "XXXX..YYYY" field.
	/// </summary>
	internal static void ParseRange(string field, out int first, out int last)
	{
		int dots = field.IndexOf("..", StringComparison.Ordinal);
		if (dots < 0)
		{
			first = last = ParseCodePoint(field);
			return;
		}
		first = ParseCodePoint(field.Substring(0, dots));
		last = ParseCodePoint(field.Substring(dots + 2));
	}

	internal static int ParseCodePoint(string text)
	{
		return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}
}
